/*
 * Runs the item store screen: it builds the store widget and bottom bar, lists the current store's
 * items by category, and sends the player out to dress-up, the wardrobe or the world. FillCategory
 * filters the cached storeItems and pushes them into the scroll view. It runs again with
 * forceUpdate when the store or the priority stat changes. ExitState picks the exit by whether the
 * widget holds showcase params, and then by the ExitToWardrobe flag.
 */
namespace Fashionista.States
{
    using System.Collections.Generic;
    using System.Linq;
    using Backend.Assets;
    using Fashionista.Collections;
    using Fashionista.Events;
    using Fashionista.GUI;
    using Fashionista.GUI.Widgets;
    using Fashionista.Game;
    using Fashionista.Game.Audio;
    using Fashionista.Helpers;
    using Fashionista.Onboarding;
    using Fashionista.Stores;
    using Fashionista.Users;
    using Foundation.Events;
    using Foundation.GUI;
    using Foundation.States;
    using Metrics;
    using UnityEngine;

    public class StoreState : LocationState
    {
        /// <summary>
        /// Contains all the starting params to this state.
        /// </summary>
        public class Params : StateParams
        {
            public ItemStore Store;
            public ShowcaseParams ShowcaseParams;
            /// <summary>
            /// When set and no showcase params are present, leaving the store opens dress-up in
            /// apartment mode instead of the world.
            /// </summary>
            public bool ExitToWardrobe;

            public Params(ItemStore store, ShowcaseParams showcaseParams = null, bool exitToWardrobe = false)
            {
                this.Store = store;
                this.ShowcaseParams = showcaseParams;
                this.ExitToWardrobe = exitToWardrobe;
            }
        }

        private GUIStoreWidget storeWidget = null;

        /// <summary>
        /// None means nothing is shown yet, so the first FillCategory call is never skipped as a
        /// repeat; OnExit resets it to None.
        /// </summary>
        private ItemType currentCategory = ItemType.None;
        private ItemStore currentStore;

        [SerializeField]
        private GameObject updateBanner;

        /// <summary>
        /// Local copy of the current store's items, sorted by StoreHelper and filtered for each
        /// category.
        /// </summary>
        private List<UserItem> storeItems;
        private bool ExitToWardrobe;
        private int currentSubCategory = 0;
        /// <summary>
        /// Stat whose items are listed first; None keeps the filter's order.
        /// </summary>
        private StatType priorityStat = StatType.None;

        /// <summary>
        /// Refills the current category only when the stat actually changes. The widget calls this
        /// through the callback passed in Setup.
        /// </summary>
        public void SetPriorityStat(StatType stat)
        {
            if (this.priorityStat == stat)
            {
                return;
            }
            this.priorityStat = stat;

            this.FillCategory(this.currentCategory, true);
        }

        /// <summary>
        /// Setup runs before ExitToWardrobe is assigned; the flag is only read later, when the
        /// player exits.
        /// </summary>
        public override void OnEnter(StateParams stateParams)
        {
            EventManager.Instance.Trigger(new ScreenChange(Screens.NY_Store));

            StoreState.Params param = stateParams as StoreState.Params;
            if (param != null)
            {
                this.Setup(param.Store, param.ShowcaseParams);
                this.ExitToWardrobe = param.ExitToWardrobe;
            }
            else
            {
                ExitToWardrobe = false;
            }

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateEnter, this.StateName));
        }

        public override void OnExit()
        {
            // Resetting the category lets the first FillCategory after re-entry run instead of
            // being skipped as a repeat.
            this.currentCategory = ItemType.None;
            AudioManager.Instance.StopClip(SoundType.Music);

            BottombarScrollView.ReturnBottombar(this.gameObject);

            // Make sure that we tell our ui to reset itself so that returning does not show already bought items.
            this.storeWidget.ButtonScrollView.Reset();
            EventManager.Instance.Trigger(new ButtonClicked(ButtonType.ScrollView, 0));

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateExit, this.StateName));

            WidgetManager.DestroyAllWidgets(string.Empty);
        }

        /// <summary>
        /// Clears the priority stat and creates the store widget, wiring it to ExitState,
        /// SetPriorityStat and InspectItem; then it loads the banner, the switching buttons and the
        /// categories. Here the update banner is only ever switched on, and only for exclusive
        /// stores.
        /// </summary>
        private void Setup(ItemStore store, ShowcaseParams showcaseParams)
        {
            this.priorityStat = StatType.None;

            this.currentStore = store;

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStoreEnter, (int)this.currentStore.StoreType));

            if ((currentStore.StoreType == StoreType.Exclusive) && this.updateBanner)
            {
                ActiveGameObjectManager.Instance.SetActive(this.updateBanner, true);
            }

            StoreHelper.PlaySoundEvent(currentStore.Name);
            Player user = UserManager.LocalPlayer;

            this.storeWidget = WidgetManager.CreateWidget("Store") as GUIStoreWidget;
            BottombarScrollView bottombar = BottombarScrollView.GetBottombar(this.gameObject);
            this.storeWidget.Setup(bottombar, this.ExitState, showcaseParams, this.SetPriorityStat);
            this.storeWidget.SetupScrollViewHandling(this.InspectItem, false);

            StoreInfo storeInfo = CityManager.Instance.FindStore(store.Name);
            this.storeWidget.SetupBanner(storeInfo.Banner);
            this.storeWidget.SetupSwitchingButtons(store, this.ChangeStore);

            this.AddCategories();
        }

        /// <summary>
        /// Switches to another store without rebuilding the widget. The banner is shown or hidden
        /// by store type, the items are reloaded and sorted, the current category is refilled with
        /// forceUpdate, and the scroll jumps to the top (normalized y of 1).
        /// </summary>
        private void ChangeStore(ItemStore store, ShowcaseParams showcaseParams)
        {
            AudioManager.Instance.StopClip(SoundType.Music);
            this.priorityStat = StatType.None;

            this.currentStore = store;
            if (this.updateBanner)
            {
                ActiveGameObjectManager.Instance.SetActive(this.updateBanner, (this.currentStore.StoreType == StoreType.Exclusive));
            }

            StoreHelper.PlaySoundEvent(this.currentStore.Name);

            StoreInfo storeInfo = CityManager.Instance.FindStore(this.currentStore.Name);
            this.storeWidget.SetupBanner(storeInfo.Banner);
            this.storeWidget.SetupSwitchingButtons(this.currentStore, this.ChangeStore);

            this.storeItems = this.currentStore.Items.ToList();
            StoreHelper.GetStoreCategoriesAndSort(this.storeItems);
            this.FillCategory(this.currentCategory, true);

            this.storeWidget.scrollRect.normalizedPosition = new Vector2(0.0f, 1.0f);
        }

        /// <summary>
        /// Builds the sorted item list and the categories it contains; the view starts on All.
        /// </summary>
        private void AddCategories()
        {
            this.storeItems = this.currentStore.Items.ToList();
            ItemType[] allCategories = StoreHelper.GetStoreCategoriesAndSort(this.storeItems);
            this.storeWidget.SetupCategories(this.FillCategory, allCategories);
            this.FillCategory(ItemType.All, false);
        }
		
        /// <summary>
        /// Skips a repeated category unless forced. A forced refill keeps the scroll position,
        /// while a category switch stops any drag and jumps to normalized (0, 0).
        /// </summary>
        private void FillCategory(ItemType category, bool forceUpdate = false)
        {
            if (this.currentCategory == category &&
                !forceUpdate)
            {
                return;
            }

            Player user = UserManager.LocalPlayer;
            int userLevel = user.Stats.FameLevel;

            // Reset drag
            if (!forceUpdate)
            {
                this.storeWidget.scrollRect.StopMovement();
                this.storeWidget.scrollRect.normalizedPosition = Vector2.zero;
            }

            List<UserItem> filteredList = StoreHelper.FilterStoreItems(this.storeItems, category, this.currentStore);

            // Stable partition: items whose main stat matches priorityStat come first and the rest
            // follow, each group keeping the filter's order. With priority stat S and items A
            // (other), B (S), C (S), the result is B, C, A.
            if (this.priorityStat != StatType.None)
            {
                List<UserItem> priorityList = new List<UserItem>();
                List<UserItem> secondaryList = new List<UserItem>();
                for (int i = 0; i < filteredList.Count; i++)
                {
                    if (filteredList[i].ItemTemplate.MainStat == this.priorityStat)
                    {
                        // Inserting at Count appends, just as Add does.
                        int priorityIndex = priorityList.Count;
                        priorityList.Insert(priorityIndex, filteredList[i]);
                    }
                    else
                    {
                        secondaryList.Add(filteredList[i]);
                    }
                }

                filteredList.Clear();
                filteredList.AddRange(priorityList);
                filteredList.AddRange(secondaryList);
            }

            this.storeWidget.ButtonScrollView.ChangeItems(filteredList, category);
            this.currentCategory = category;
        }

        /// <summary>
        /// Ignores taps while the widget or its model holder is missing, or while a buy popup is
        /// open.
        /// </summary>
        private void InspectItem(UserItem item)
        {
            if (!this.storeWidget || !this.storeWidget.ModelHolder || this.storeWidget.IsBuyPopupOpen)
            {
                return;
            }

            this.storeWidget.InspectItem(item);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "InspectItem"));

            EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Store, 1));
        }

        /// <summary>
        /// Any move except to dress-up resets the showcase the store was opened for; going to
        /// dress-up keeps it for GoToDressup's params.
        /// </summary>
        public override void OnLeaving(string newState)
        {
            if (newState != "DressUpState")
            {
                if (this.storeWidget.HasShowcaseParams)
                {
                    this.storeWidget.ShowcaseParams.ResetShowcase();
                }
            }
            
        }

        /// <summary>
        /// Does nothing while a buy popup is open. Otherwise it exits to showcase dress-up first,
        /// then to the wardrobe, then to the world.
        /// </summary>
        private void ExitState()
        {
            if (this.storeWidget != null &&
                this.storeWidget.IsBuyPopupOpen)
            {
                return;
            }

            if (this.storeWidget.HasShowcaseParams)
            {
                this.GoToDressup();
            }
            else if (this.ExitToWardrobe)
            {
                this.GoToWardrobe();
            }
            else
            {
                this.GoToCity();
            }
        }

        /// <summary>
        /// A store of any type other than None returns with WorldState.Params(true); a store of
        /// type None passes null.
        /// </summary>
        private void GoToCity()
        {
            WorldState.Params worldParams;
            if (currentStore.StoreType != StoreType.None)
            {
                worldParams = new WorldState.Params(true);
            }
            else
            {
                worldParams = null;
            }

            this.CreateAndChangeState("WorldState", worldParams);
        }

        /// <summary>
        /// Hands the showcase params and the widget's QuickshoppedItems to dress-up.
        /// </summary>
        private void GoToDressup()
        {
            var param = new DressUpState.Params(this.storeWidget.ShowcaseParams, this.storeWidget.QuickshoppedItems);
            this.CreateAndChangeState("DressUpState", param);
        }

        /// <summary>
        /// Opens dress-up in apartment mode with no collection, models or showcase.
        /// </summary>
        private void GoToWardrobe()
        {
            var param = new DressUpState.Params(DressupType.Apartment, null, null, null);
            this.CreateAndChangeState("DressUpState", param);
        }
    }
}
