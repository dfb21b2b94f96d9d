/*
 * Runs the HUD store for buying gems and cash, with an optional VIP section. On entry it starts a
 * sync of pending changes behind a loading popup and builds the buy widget and a bottom bar with
 * one button per category. After that it listens for sync results and for ChangeResource requests.
 * Scrolling the store moves the bar's focus, and pressing a bar button scrolls the store.
 * CurrentFocus is the shared link, and GetCurrentState saves it so the state can be restored.
 */
using Backend.Requests;
using Foundation.Events;
using Foundation.GUI;
using Foundation.States;
using Fashionista.Events;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Widgets;
using Fashionista.Helpers;
using Fashionista.Syncing;
using Fashionista.Users;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Fashionista.States
{
    /// <summary>
    /// HUD state representing the store used to buy Resources (Cash and Gems).
    /// </summary>
    public class HUDBuyResourcesState : HUDStateBase
    {
        /// <summary>
        /// Index is the category to focus on entry, using the same numbering as the bottom-bar
        /// buttons.
        /// </summary>
        public class Params : StateParams
        {
            public int Index;
            public Params(int index)
            {
                Index = index;
            }
        }

        BottombarScrollView hudScrollWidget;
        GUIBuyResourcesWidget buyResourcesWidget;
        /// <summary>
        /// Set when the bar is built, and read by OnScrollChange to decide how many scroll bands
        /// exist.
        /// </summary>
        bool hasVIPbutton;
        LoadingPopup loadingPopup;
        int syncRequestID;

        public int CurrentFocus { get; private set; }

        public override void OnEnter(StateParams stateParams)
        {
            Params bfsParams = stateParams as Params;
            // The loading popup appears only if a sync actually started and none is showing yet.
            if(SyncManager.HasAnyChange())
            {
                if (SyncManager.SyncChanges(out syncRequestID) && loadingPopup == null)
                {
                    // Create a loading screen
                    loadingPopup = LoadingPopup.Create(false);
                }
            }
            int index = 0;
            if(bfsParams != null)
            {
                index = bfsParams.Index; 
            }
            // Setup runs before the subscriptions, so no ChangeResource is handled until the
            // widgets exist.
            Setup(index);

            EventManager.Instance.Subscribe("SyncComplete", OnSyncComplete);
            EventManager.Instance.Subscribe("ChangeResource", SetCategory);
        }

        void OnSyncComplete(EventBase eventInstance)
        {
            SyncComplete syncComplete = eventInstance as SyncComplete;
            // Remove Loading Screen to Server Request.
            if (loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(loadingPopup, false);
                loadingPopup = null;
            }

            // The popup closes on any sync result, but errors are shown only for the sync this
            // state started. Timeouts and request errors get their own popups, and other error
            // results show nothing.
            if (syncComplete.RequestID != syncRequestID)
                return;

            if (syncComplete.HasError)
            {
                if (syncComplete.Result == SyncResult.Timeout)
                {
                    RequestErrorPopups.CreateRequestErrorPopup(RequestError.Timeout);
                }
                else if (syncComplete.Result == SyncResult.RequestError)
                {
                    RequestErrorPopups.CreateRequestErrorPopup((RequestError)syncComplete.ErrorCode);
                }
            }

        }

        public override void OnExit()
        {
            BottombarScrollView.ReturnBottombar(gameObject);

            EventManager.Instance.Unsubscribe("SyncComplete", OnSyncComplete);

            EventManager.Instance.Unsubscribe("ChangeResource", SetCategory);


            WidgetManager.DestroyAllWidgets(string.Empty);
        }

        public override StateParams GetCurrentState()
        {
            // Saves the focused line so that re-entering with these Params scrolls back to the
            // same category.
            return new Params(CurrentFocus);
        }

        public void Setup(int index)
        {
            IngameState hud = ParentStateAs<IngameState>();
            hudScrollWidget = BottombarScrollView.GetBottombar(gameObject, 4);
            buyResourcesWidget = WidgetManager.CreateWidget("BuyResources", 3) as GUIBuyResourcesWidget;

            // The VIP section is shown only when the feature is on and the player is not yet VIP.
            bool usingVIP = DynamicGameSettings.Features.VIP && !UserManager.LocalPlayer.Stats.IsVIP;
            buyResourcesWidget.Setup(CreateVIPWidget, usingVIP);

            buyResourcesWidget.ScrollRect.onValueChanged.AddListener(OnScrollChange);
            buyResourcesWidget.BackgroundButton.onClick.AddListener(hud.CloseHUDState);

            SetupBottomScrollView(usingVIP);

            // Reset to -1 so that SetFocusLine never skips the first focus as unchanged.
            CurrentFocus = -1;
            SetCategorySelection(index);
        }

        void CreateVIPWidget(User user, string cost, UnityAction callback)
        {

            GUIVIPPreviewWidget vipPrewiewWidget = WidgetManager.CreateWidget("vipwidget", 3) as GUIVIPPreviewWidget;
            vipPrewiewWidget.Setup(user, cost, callback);
            // The preview takes over the bottom bar. DestroyPreview resets that bar and rebuilds
            // its buttons.
            vipPrewiewWidget.SetupBottombar(DestroyPreview, hudScrollWidget);
        }

        void DestroyPreview()
        {
            WidgetManager.DestroyWidget("vipwidget");
            hudScrollWidget.Reset();
            SetupBottomScrollView(!UserManager.LocalPlayer.Stats.IsVIP);
        }

        void OnScrollChange(Vector2 position)
        {
            if (position.y >= 0.6f)
                SetFocusLine(0);
            else if (!hasVIPbutton || (hasVIPbutton && position.y >= 0.4f))
                SetFocusLine(1);
            else
                SetFocusLine(2);
        }

        void SetFocusLine(int index)
        {
            // Indices past the bar's buttons are ignored, as is a repeat of the current focus,
            // which avoids redrawing the bar on every scroll tick.
            if (CurrentFocus == index || index >= hudScrollWidget.NumberOfButtons)
                return;

            CurrentFocus = index;
            hudScrollWidget.SetFocusLine(CurrentFocus, true);
        }

        void SetCategory(EventBase eventInstance)
        {
            ChangeResource resourceEvent = eventInstance as ChangeResource;
            if (resourceEvent == null)
            {
                return;
            }
            // A ChangeResource request while the VIP preview is open closes the preview first, so
            // the normal bar is back before scrolling.
            if (WidgetManager.WidgetExists("vipwidget"))
            {
                DestroyPreview();
            }
            SetCategorySelection(resourceEvent.Index);
        }

        public void SetCategorySelection(int index)
        {
            SetFocusLine(index);

            int buttonCount = hudScrollWidget.NumberOfButtons;
            float accordingNumber = 0f;

            // Index 0 scrolls to the top (1). Index 1 scrolls to the middle (0.5) only when the
            // bar has three buttons. Any other case scrolls to the bottom (0), so with two buttons
            // index 1 means cash at the bottom.
            if(index == 0)
            {
                accordingNumber = 1f;
            }
            else if (buttonCount == 3 && index == 1)
            {
                accordingNumber = 0.5f;
            }
            Vector2 position = new Vector2(0f, accordingNumber);
            buyResourcesWidget.ScrollRect.normalizedPosition = position;
        }

        void OnSnapUpdate(int previous, int newIndex)
        {
            hudScrollWidget.SetFocusLine(newIndex,true);
        }

        void SetupBottomScrollView(bool showVIP)
        {
            //Basic Close state button
            AddCloseStateToBottombar(hudScrollWidget);

            hudScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), I2.Loc.ScriptLocalization.GUI___Resources.gui_r_gems.ToUpper(),() => SetCategorySelection(0), 0);
            
            // The cash button's index is 1 without VIP and 2 with it. The lambda captures that
            // value, so the button scrolls to the matching category.
            int index = 1;
            if (showVIP)
            {
                hasVIPbutton = true;
                hudScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), "VIP", () => SetCategorySelection(1), 1);
                index = 2;
            }
            else
            {
                hasVIPbutton = false;
            }

            hudScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), I2.Loc.ScriptLocalization.GUI___Resources.gui_r_cash.ToUpper(), () => SetCategorySelection(index), index);
            
        }
    }
}
