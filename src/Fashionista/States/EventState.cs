/*
 * Runs the screen that lists showcase events, from opening through leaving toward the city. On
 * entry it builds the events widget and hands it an attend handler and a hurry handler, picking
 * the hurry handler from the A/B type. It builds a bottom bar and subscribes to showcase events so
 * the list stays current. OnExit undoes each of these steps. Attending sends the player into
 * ShowcaseState, while hurrying opens a gem prompt that can also offer an ad.
 */
using Foundation.Events;
using Foundation.GUI;
using Foundation.States;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game.Showcase;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Widgets;
using Fashionista.Helpers;
using Fashionista.Users;
using Fashionista.Metrics;
using I2.Loc;
using UnityEngine;

namespace Fashionista.States
{
    /// <summary>
    /// StateMechine fot Events
    /// </summary>
    public class EventState : LocationState
    {
        /// <summary>
        /// Made in OnEnter; the showcase event handlers call Setup and UpdateEventOrder on it, so
        /// it must exist before those subscriptions are made.
        /// </summary>
        Widgets.GUIEventsWidget eventsWidget;
        BottombarScrollView bottombar;
        /// <summary>
        /// Basic construcotr
        /// </summary>
        public EventState() { }

        public override void OnEnter(StateParams stateParams)
        {

            eventsWidget = WidgetManager.CreateWidget(
                "Events",
                2) as Widgets.GUIEventsWidget;


            // A/B type 1 offers a gem-only hurry and type 2 adds a watch-ad choice; any other
            // value skips Setup here.
            if(ABTesting.Instance.GetABType() == 1) 
            {
                eventsWidget.Setup(AttendEvent, HurryEvent);
            }
            else if(ABTesting.Instance.GetABType() == 2)
            {
                eventsWidget.Setup(AttendEvent, HurryEventWithAd);
            }
         
            SetupBottombar();

            // These handlers are removed in OnExit, so every entry must be matched by an exit or
            // the handlers would stack.
            EventManager.Instance.Subscribe(ShowcaseUpdate.Name, OnShowcaseUpdate);
            EventManager.Instance.Subscribe(ShowcasesUpdated.Name, OnShowcasesUpdated);

            // Dispatch
            EventManager.Instance.Trigger(
                new OnboardingEvent(Onboarding.NodeConditionType.OnStateEnter, StateName));
        }

        public override void OnExit()
        {
            // Dispatch
            EventManager.Instance.Trigger(
                new OnboardingEvent(Onboarding.NodeConditionType.OnStateExit, StateName));

            EventManager.Instance.Unsubscribe(ShowcaseUpdate.Name, OnShowcaseUpdate);
            EventManager.Instance.Unsubscribe(ShowcasesUpdated.Name, OnShowcasesUpdated);
            // The bottom bar is taken from a pool keyed by this gameObject in SetupBottombar and
            // handed back here.
            BottombarScrollView.ReturnBottombar(gameObject);
            WidgetManager.DestroyAllWidgets(string.Empty);
        }

        void SetupBottombar()
        {
            // Asks the pool for a bar at depth 2, the same value used for the events widget. It
            // adds a single EVENTS button, and its back button leads to WorldState.
            bottombar = BottombarScrollView.GetBottombar(gameObject, 2);
            bottombar.Initialize(false);
            bottombar.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), "EVENTS", null, 0);
            bottombar.AddBackButtonSoundCallback();
            bottombar.BackButton.onClick.AddListener(GoToCity);
        }

        void AttendEvent(ShowcaseEvent showcase)
        {
            
            // Marks the showcase as being prepared and starts its preparation before changing
            // state, so ShowcaseState opens on an event that has already begun.
            ShowcaseManager.Instance.SetPreparingEvent(showcase, true);

            ShowcaseManager.Instance.PreparationManager.OnPreparationBegin(showcase);

            CreateAndChangeState(
                "ShowcaseState",
                new ShowcaseState.Params(showcase));
        }

        void HurryEvent(ShowcaseEvent showcase)
        {
            // The cost is worked out once, when the prompt opens, and the confirm callback checks
            // against this same number.
            int gem_cost = ShowcaseHelper.CalculateHurryGemCost(showcase);
            string gems_str = gem_cost.ToString();
            string text = string.Format(ScriptLocalization.GUIGenericText.gui_t_finishEvent_desc, gems_str);

            UnityEngine.Events.UnityAction callback = () =>
            {
                Fashionista.Users.Player player = UserManager.LocalPlayer;
                // With enough gems the event's reward is collected at once. Without them, the
                // out-of-gems popup opens and nothing is collected.
                if (player.HasGems(gem_cost))
                {
                    ShowcaseManager.Instance.CollectRewardOnEvent(showcase.EventId, true, false);
                }

                else
                {
                    OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_Hurry);
                }
            };
            

            // Spawn a popup
            PromptPopup.Create(text, callback);
        }

        void HurryEventWithAd(ShowcaseEvent showcase)
        {
            int gem_cost = ShowcaseHelper.CalculateHurryGemCost(showcase);
            string gems_str = gem_cost.ToString();
            string text = string.Format(ScriptLocalization.GUIGenericText.gui_t_finishEvent_desc, gems_str);

            UnityEngine.Events.UnityAction callback = () =>
            {
                Fashionista.Users.Player player = UserManager.LocalPlayer;
                if (player.HasGems(gem_cost))
                {
                    ShowcaseManager.Instance.CollectRewardOnEvent(showcase.EventId, true, false);
                }
                else
                {
                    OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_Hurry);
                }
            };

            string placementName = AdHelper.WatchAdToFinishEvent;
            // Ad readiness is checked once, when the prompt is built. The ad choice is disabled if
            // no ad was ready then, and its callback does nothing in that case.
            bool availableAds = AdHelper.IsPlacementReady(placementName);
            UnityEngine.Events.UnityAction secondCallback = () => {
                if (availableAds)
                {
                    // The reward is collected only after the ad placement reports it was watched,
                    // through AdWatched. The third argument set to true marks it as an ad-paid
                    // collection.
                    AdHelper.SetupAndShowPlacement(placementName, () => { AdWatched(showcase); });
                }
            };

            PromptChoicesPopup.Create(text, callback, secondCallback, !availableAds);
        }

        void AdWatched(ShowcaseEvent showcase)
        {
            ShowcaseManager.Instance.CollectRewardOnEvent(showcase.EventId, true, true);
        }

        void OnShowcaseUpdate(EventBase e)
        {
            ShowcaseUpdate update = e as ShowcaseUpdate;

            ShowcaseEvent showcase = update.Showcase;

            // An Unlock or Remove changes which events are in the list, so the whole widget is set
            // up again with the same handler choice as OnEnter. Other update types are ignored.
            if (update.Type == ShowcaseUpdate.UpdateType.Unlock || update.Type == ShowcaseUpdate.UpdateType.Remove)
            {
                if (ABTesting.Instance.GetABType() == 1)
                {
                    eventsWidget.Setup(AttendEvent, HurryEvent);
                }
                else if (ABTesting.Instance.GetABType() == 2)
                {
                    eventsWidget.Setup(AttendEvent, HurryEventWithAd);
                }
            }
        }

        void OnShowcasesUpdated(EventBase e)
        {
            // Fired when the set of showcases changes as a whole. Here the existing entries are
            // only reordered and the widget is not rebuilt.
            eventsWidget.UpdateEventOrder();
        }

        void GoToCity()
        {
            CreateAndChangeState("WorldState");
        }
    }
}
