/*
 * Runs the tailor store screen. It fills a store widget with the player's clothing items, lets the
 * user pick a category and a priority stat, and decides where to go when the store is closed.
 * AddCategories loads the items once per entry, and FillCategory then filters them by category and
 * the current outfit, moving items whose main stat matches the priority stat to the front. Entry
 * parameters can carry showcase data, which makes exit return to dress-up with the quick-shopped
 * items, or a flag to exit into the apartment wardrobe; with neither, exit goes to the world.
 * OnExit resets category and stat so the next entry starts fresh.
 */
using System.Collections.Generic;
using System.Linq;
using Backend.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.GUI;
using Fashionista.GUI.Widgets;
using Fashionista.Game.Audio;
using Fashionista.Game;
using Fashionista.Onboarding;
using Fashionista.Stores;
using Foundation.Events;
using Foundation.States;
using UnityEngine;

namespace Fashionista.States
{
    public class TailorState : LocationState
    {
        private GUIStoreWidget storeWidget;

        /// <summary>
        /// Entry parameters; ExitToWardrobe defaults to false, so callers can pass only showcase
        /// data.
        /// </summary>
        public class Params : StateParams
        {
            public ShowcaseParams ShowcaseParams;
            public bool ExitToWardrobe;

            public Params(ShowcaseParams showcaseParams, bool exitToWardrobe = false)
            {
                ShowcaseParams = showcaseParams;
                ExitToWardrobe = exitToWardrobe;
            }
        }

        /// <summary>
        /// Category last shown; FillCategory skips work for the same category unless forced.
        /// </summary>
        private ItemType currentCategory;

        private UserOutfit currentOutfit;

        private List<UserItem> wardrobeItems;

        private bool ExitToWardrobe;

        private int currentSubCategory = 0;


        private StatType priorityStat;

        /// <summary>
        /// Picking a new stat forces a refill of the current category without resetting scroll;
        /// picking the same stat does nothing.
        /// </summary>
        public void SetPriorityStat( StatType stat )
        {
            if( priorityStat == stat )
                return;

            priorityStat = stat;
            FillCategory( currentCategory, true );
        }

        public override void OnEnter(StateParams stateParams)
        {
            Params param = stateParams as Params;

            // Without Params, the previous ExitToWardrobe value is kept and Setup receives null
            // showcase data.
            if (param != null)
            {
                ExitToWardrobe = param.ExitToWardrobe;
            }

            Setup( param != null ? param.ShowcaseParams : null );

            EventManager.Instance.Trigger( new OnboardingEvent(NodeConditionType.OnStateEnter, StateName) );
        }

        public override void OnExit()
        {
            // Reset to None so the ItemType.All fill on the next entry is not skipped by the
            // same-category check, and the priority ordering does not carry over.
            currentCategory = ItemType.None;
            priorityStat = StatType.None;

            AudioManager.Instance.StopClip(SoundType.Music);
            BottombarScrollView.ReturnBottombar(gameObject);
            storeWidget.ButtonScrollView.Reset();
            EventManager.Instance.Trigger(new ButtonClicked(ButtonType.ScrollView, 0));
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateExit, StateName));
            WidgetManager.DestroyAllWidgets();
        }

        private void Setup( ShowcaseParams showcaseParams )
        {
            EventManager.Instance.Trigger( new TriggerSound(TriggerSound.SoundEvent.Studio) );


            storeWidget = WidgetManager.CreateWidget("Store") as GUIStoreWidget;

            BottombarScrollView bottombarView = BottombarScrollView.GetBottombar(this.gameObject, (int)ScrollViewType.Store_Tailor);
            // ExitState and SetPriorityStat are handed to the widget as callbacks, so leaving the
            // store and choosing a stat are driven from the store UI.
            storeWidget.Setup(bottombarView, ExitState, showcaseParams, SetPriorityStat );
            storeWidget.UpdateStoreText();
            storeWidget.SetupScrollViewHandling(InspectItem, true);

            if (showcaseParams != null)
            {
                // Only the slot's first outfit is used as filter context; it is null when the slot
                // has no outfits or no showcase was given.
                currentOutfit = showcaseParams.CollectionSlot.AllOutfits.FirstOrDefault();
            }
            else
            {
                currentOutfit = null;
            }

            AddCategories();
        }

        private void AddCategories()
        {
            // Loads every clothing item once; category changes filter this cached list instead of
            // reloading.
            wardrobeItems = GUIHelper.PrepareClothItemScrollView(ItemType.All, -1);

            ItemType[] slotTypes = StoreHelper.GetTailorCategoriesAndSort(wardrobeItems);
            storeWidget.SetupCategories(FillCategory, slotTypes);

            // Not forced, so this first fill also stops scrolling and resets the scroll position.
            FillCategory(ItemType.All, false);
        }

        /// <summary>
        /// With forceUpdate the list is rebuilt even for the same category and the scroll position
        /// is kept, which fits a change that only reorders items.
        /// </summary>
        private void FillCategory(ItemType category, bool forceUpdate = false )
        {
            if (currentCategory == category && !forceUpdate)
                return;

            if( !forceUpdate )
            {
                storeWidget.scrollRect.StopMovement();
                storeWidget.scrollRect.normalizedPosition = Vector2.zero;
            }

            List<UserItem> items = StoreHelper.FilterTailorItems(wardrobeItems, category, currentOutfit);

            // Stable partition: items whose main stat matches keep their relative order at the
            // front, and the rest follow. With priority S, [A(S), B(T), C(S)] becomes [A, C, B].
            if( priorityStat != StatType.None )
            {
                List<UserItem> statSorted = new List<UserItem>();
                List<UserItem> others = new List<UserItem>();

                for( int i = 0; i < items.Count; i++ )
                {
                    if( items[i].ItemTemplate.MainStat == priorityStat )
                    {
                        int index = statSorted.Count;
                        statSorted.Insert( index, items[i] );
                    }
                    else
                    {
                        others.Add( items[i] );
                    }
                }

                items.Clear();
                items.AddRange( statSorted );
                items.AddRange( others );
            }

            storeWidget.ButtonScrollView.ChangeItems(items, category, -1, false);
            currentCategory = category;
        }

        private void InspectItem( UserItem item )
        {
            // Unity's bool conversion also treats a destroyed widget or model holder as missing;
            // inspection is blocked while a buy popup is open.
            if (!storeWidget ||
                !storeWidget.ModelHolder ||
                storeWidget.IsBuyPopupOpen)
                return;

            storeWidget.InspectItem( item );

            EventManager.Instance.Trigger( new OnboardingEvent(NodeConditionType.OnEvent, "InspectItem") );
            EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Store, (int)ButtonSubTypeStore.Item));
        }

        /// <summary>
        /// Showcase data is reset on every transition except to dress-up, which receives it.
        /// </summary>
        public override void OnLeaving( string newState )
        {
            if( newState != "DressUpState" && storeWidget.HasShowcaseParams )
            {
                storeWidget.ShowcaseParams.ResetShowcase();
            }
        }

        /// <summary>
        /// Ignored while a buy popup is open; otherwise showcase data wins over the wardrobe flag,
        /// and the world is the fallback.
        /// </summary>
        private void ExitState()
        {
            if (storeWidget != null && storeWidget.IsBuyPopupOpen)
            {
                return;
            }

            if (storeWidget.HasShowcaseParams)
            {
                GoToDressup();
            }
            else if (ExitToWardrobe == true)
            {
                GoToWardrobe();
            }
            else
            {
                GoToCity();
            }
        }

        private void GoToCity()
        {
            CreateAndChangeState("WorldState");
        }

        private void GoToDressup()
        {
            // Hands the showcase data and the items bought during this visit back to dress-up.
            DressUpState.Params param =
                new DressUpState.Params(storeWidget.ShowcaseParams, storeWidget.QuickshoppedItems);

            CreateAndChangeState("DressUpState", param);
        }

        private void GoToWardrobe()
        {
            // The wardrobe is the dress-up state in Apartment mode.
            CreateAndChangeState("DressUpState", new DressUpState.Params(DressupType.Apartment, null));
        }
    }
}
