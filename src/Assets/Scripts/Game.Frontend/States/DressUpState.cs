/*
 * Runs the dressing room screen, where the player puts wardrobe items on a single outfit
 * (Apartment and Onboarding) or on the outfits of a collection slot (Studio and Showcase). OnEnter
 * reads Params, then Setup builds the widgets and runs one setup per dressup type, and
 * AddCategories sorts the wardrobe, builds the category tabs and fills the first list. Item taps
 * reach AssignClothing, which adds or removes an item and calls UpdateOutfits to refresh the dolls
 * and the dresscode bar. Leaving goes through SyncCollection: when a sync request is sent,
 * OnDataSynced waits for the matching SyncComplete before GoToPreviousState picks the next state.
 * Recycling an item may also sync first, and OnExit tears everything down and resets the fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Foundation.Events;
using Foundation.GUI;
using Foundation.States;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Widgets;
using Fashionista.Helpers;
using Fashionista.Leveling;
using Fashionista.Onboarding;
using Fashionista.Game.Showcase;
using Fashionista.Stores;
using Fashionista.Syncing;
using Fashionista.Users;
using Backend.Assets;
using Backend.IO;
using Backend.Requests;

namespace Fashionista.States
{
    public class DressUpState : LocationState
    {
        private GUIDressingRoomWidget dressingRoomWidget;
        private BottombarScrollView bottomScrollView;

        /// <summary>
        /// Slot whose outfits are edited in Studio and Showcase. RemoveClothing, RemoveLastClothing
        /// and SyncCollection take the slot path when this is non-null, and ResetVariables uses
        /// null here to decide whether to unsubscribe from WardrobeUpdated.
        /// </summary>
        private PlayerCollectionSlot currentCollectionSlot = null;
        /// <summary>
        /// The active look's outfit, set only by ApartmentSetup and OnboardingSetup and used when
        /// no collection slot drives the edit.
        /// </summary>
        private PlayerOutfit currentOutfit = null;
        /// <summary>
        /// ItemType.None stands for the "wearing" tab and ItemType.All for the full list. Any other
        /// value filters by category in FillCategory.
        /// </summary>
        private ItemType currentCategory = ItemType.None;

        /// <summary>
        /// Built and sorted once per visit in AddCategories. Every tab is filtered from it, and
        /// ResetVariables sets it to null on exit.
        /// </summary>
        private List<UserItem> allWardrobeItems = new List<UserItem>();
        /// <summary>
        /// When not None, FillCategory moves items whose MainStat equals this stat to the front of
        /// the shown list.
        /// </summary>
        private StatType priorityStat = StatType.None;

        /// <summary>
        /// -1 means no subcategory filter in FillCategory.
        /// </summary>
        private int currentSubCategory;

        private EnlistedModel[] showcaseModels = null;
        private ShowcaseEvent showcaseEvent = null;
        /// <summary>
        /// Set only when a Showcase collection is completed. OnLeaving and GoToShowcase read it to
        /// tell a started showcase from a plain return.
        /// </summary>
        private bool startShowcase = false;

        private BasicPopup loadingPopup = null;
        /// <summary>
        /// Request IDs from SyncManager.SyncChanges. OnDataSynced compares them with each
        /// SyncComplete event to know which flow to continue.
        /// </summary>
        private int syncCollectionRequestID;
        private int syncRecycleRequestID;
        /// <summary>
        /// Item held while a pending sync runs before its recycle request is sent.
        /// </summary>
        private UserItem itemToRecycle = null;
        /// <summary>
        /// Items passed in through Params. The Showcase sort puts them first.
        /// </summary>
        List<UserItem> quickShopedItems;

        private DressupType currentDressup;
        /// <summary>
        /// Whether the store button panel is currently shown. ToggleStoreButtons flips it.
        /// </summary>
        private bool showingButtons;

        /// <summary>
        /// Passed to UpdateOutfits. There, only whether the value is None matters, as the flag
        /// given to Dresscode.SetDressupMatch.
        /// </summary>
        private enum OutfitUpdate
        {
            None,
            RemovedItem,
            AddedItem
        }

        public class Params : StateParams
        {
            public DressupType TypeOfDressup;
            public PlayerCollectionSlot CollectionSlot;
            public EnlistedModel[] ShowcaseModels;
            public ShowcaseEvent Showcase;
            public List<UserItem> QuickshopItems;

            /// <summary>
            /// QuickshopItems stays null with this constructor, so the Showcase sort skips the
            /// quickshop step.
            /// </summary>
            public Params(DressupType dressupType, PlayerCollectionSlot collectionSlot = null, EnlistedModel[] models = null, ShowcaseEvent showcase = null)
            {
                this.TypeOfDressup = dressupType;
                this.CollectionSlot = collectionSlot;
                this.ShowcaseModels = models;
                this.Showcase = showcase;
            }

            /// <summary>
            /// Copies the four showcase fields from a ShowcaseParams and adds the quickshop items.
            /// </summary>
            public Params(ShowcaseParams showcaseParams, List<UserItem> quickshopItems)
            {
                this.TypeOfDressup = showcaseParams.TypeOfDressup;
                this.CollectionSlot = showcaseParams.CollectionSlot;
                this.ShowcaseModels = showcaseParams.ShowcaseModels;
                this.Showcase = showcaseParams.Showcase;
                this.QuickshopItems = quickshopItems;
            }
        }

        public DressUpState() : base() { }

        /// <summary>
        /// Reads through dressingRoomWidget, so it is only usable between Setup and
        /// WidgetManager.DestroyAllWidgets in OnExit.
        /// </summary>
        ButtonScrollView scrollView { get { return dressingRoomWidget.ScrollView; } }

        public override void OnEnter(StateParams stateParams)
        {
            // Paired with the Unsubscribe in OnExit. It must be in place before any SyncCollection
            // call can wait for a SyncComplete.
            EventManager.Instance.Subscribe("SyncComplete", OnDataSynced);
            EventManager.Instance.Trigger(new ScreenChange(Metrics.Screens.Apartment_DressingRoom));

            var parameters = stateParams as Params;
            if (parameters != null)
            {
                currentDressup = parameters.TypeOfDressup;
                currentCollectionSlot = parameters.CollectionSlot;
                showcaseModels = parameters.ShowcaseModels;
                showcaseEvent = parameters.Showcase;
                if (parameters.QuickshopItems != null)
                {
                    quickShopedItems = parameters.QuickshopItems;
                }
            }
            else
            {
                Debug.Log("Not following new dressup flow, returning to worldstate");
                GoToWorld();
            }
            // Setup must run first because AddCategories uses bottomScrollView and, through
            // FillCategory, the scroll view inside the widget Setup creates.
            Setup();
            AddCategories();

            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateEnter, this.StateName));
        }

        /// <summary>
        /// Creates the dressing room widget and the bottom bar and routes the back button into
        /// SyncCollection. It then decides which store buttons are visible, configures the item
        /// scroll view, and hands off to the setup for the current dressup type.
        /// </summary>
        private void Setup()
        {
            priorityStat = StatType.None;

            dressingRoomWidget = WidgetManager.CreateWidget("DressingRoom", GUIDepth.INFRONT_OF_WORLD) as GUIDressingRoomWidget;
            bottomScrollView = BottombarScrollView.GetBottombar(this.gameObject, GUIDepth.INFRONT_OF_WIDGETS);
            bottomScrollView.Initialize();
            bottomScrollView.AddBackButtonSoundCallback();
            bottomScrollView.BackButton.onClick.AddListener(SyncCollection);

            // The Showcase store button needs fame level 2 or more, so a level-1 player in
            // Showcase sees no store button. The wardrobe variant is shown only in Apartment.
            bool showStores = UserManager.LocalPlayer.Stats.FameLevel >= 2 && currentDressup == DressupType.Showcase;
            ActiveGameObjectManager.Instance.SetActive(dressingRoomWidget.ShowStoresButton.gameObject, showStores);
            ActiveGameObjectManager.Instance.SetActive(dressingRoomWidget.ShowStoresButtonWardrobe.gameObject, currentDressup == DressupType.Apartment);

            // Must follow the SetActive calls above, because SetupScrollViewHandling checks
            // ShowStoresButton.IsActive() to choose its offset.
            SetupScrollViewHandling();
            ActiveGameObjectManager.Instance.SetActive(dressingRoomWidget.FinishCollectionButton.gameObject, false);

            switch (currentDressup)
            {
                case DressupType.Apartment:
                    ApartmentSetup();
                    break;
                case DressupType.Onboarding:
                    OnboardingSetup();
                    break;
                case DressupType.Studio:
                    StudioSetup();
                    break;
                case DressupType.Showcase:
                    ShowcaseSetup();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows one doll wearing the player's active look. It subscribes to WardrobeUpdated so the
        /// list refreshes when items change, and wires the wardrobe store button and blocker to the
        /// store panel.
        /// </summary>
        private void ApartmentSetup()
        {
            EventManager.Instance.Trigger(new UpdateBackground(dressingRoomWidget.ApartmentBackgroundAsset, 0));

            Player player = UserManager.LocalPlayer;

            dressingRoomWidget.SetupPlayer(OnModelSelected, 444.00003f, 1f, 60f, 0);

            currentOutfit = player.ActiveLookSlot.ClothOutfit as PlayerOutfit;
            EventManager.Instance.Subscribe("WardrobeUpdated", OnWardrobeUpdate);

            // The model index is ignored on the Apartment path of UpdateOutfits, so -1 is passed.
            UpdateOutfits(currentOutfit, OutfitUpdate.None, -1);

            dressingRoomWidget.ShowStoresButtonWardrobe.onClick.AddListener(ToggleStoreButtons);
            dressingRoomWidget.StoreBlocker.onClick.AddListener(ToggleStoreButtons);
            SetupStoreIcons();
        }

        /// <summary>
        /// Same doll and outfit as ApartmentSetup, but the back button loses its listeners and is
        /// hidden. The only way out is the onboarding flow that opens the username popup.
        /// </summary>
        private void OnboardingSetup()
        {
            EventManager.Instance.Trigger(new UpdateBackground(dressingRoomWidget.ApartmentBackgroundAsset, 0));

            Player player = UserManager.LocalPlayer;

            dressingRoomWidget.SetupPlayer(OnModelSelected, 444.00003f, 1f, 60f, 0);

            currentOutfit = player.ActiveLookSlot.ClothOutfit as PlayerOutfit;
            EventManager.Instance.Subscribe("WardrobeUpdated", OnWardrobeUpdate);
            dressingRoomWidget.SetUpOnboarding(true, CreateUsernamePopup);
            bottomScrollView.BackButton.onClick.RemoveAllListeners();
            ActiveGameObjectManager.Instance.SetActive(bottomScrollView.BackButton.gameObject, false);

            UpdateOutfits(currentOutfit, OutfitUpdate.None, -1);
        }

        private void CreateUsernamePopup()
        {
            InputPopup.Create(GoToStartState);
        }

        /// <summary>
        /// Clears the background before changing to FirstStartState, passing along the popup's
        /// chosen internal state and name.
        /// </summary>
        private void GoToStartState(FirstStartState.Params.InternalState state, string name = "")
        {
            //Close background before exiting dressup for apartment
            EventManager.Instance.Trigger(new UpdateBackground(null, 0));
            CreateAndChangeState("FirstStartState", new FirstStartState.Params(state, name));
        }

        private void StudioSetup()
        {
            dressingRoomWidget.SetupModels(null, OnModelSelected, 370f, 1.2f, 60f, 0);

            for (int i = 0; i < currentCollectionSlot.NumOutfits; i++)
            {
                UserOutfit outfit = currentCollectionSlot.AllOutfits[i];
                UpdateOutfits(outfit, OutfitUpdate.None, i);
            }

            // RemoveAllListeners runs before AddListener so the finish handler is attached only
            // once, even when the same widget button is reused.
            ActiveGameObjectManager.Instance.SetActive(dressingRoomWidget.FinishCollectionButton.gameObject, true);
            dressingRoomWidget.FinishCollectionButton.onClick.RemoveAllListeners();
            dressingRoomWidget.FinishCollectionButton.onClick.AddListener(() => { OnCompleteCollectionClick(); });
            EventManager.Instance.Trigger(new UpdateBackground(dressingRoomWidget.StudioBackgroundAsset, 0));
        }

        /// <summary>
        /// Callback from the dresscode bar. Choosing the stat already active does nothing.
        /// Otherwise the current category is refilled with forceFill and forceScrollReset set, and
        /// the subcategory filter is dropped by passing -1.
        /// </summary>
        void SetPriorityStat(StatType stat)
        {
            if (priorityStat == stat) return;
            priorityStat = stat;
            FillCategory(currentCategory, -1, true, true);
        }

        /// <summary>
        /// Builds one doll per enlisted model's user and shows the event dresscode and the Next
        /// button. Each slot outfit is pushed through UpdateOutfits so the dolls and dresscode
        /// match reflect saved items. The store panel is wired only at fame level 2 or more.
        /// </summary>
        private void ShowcaseSetup()
        {
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "EnteredShowcaseEvent"));
            // Cleared so that leaving without completing counts as abandoning preparation in
            // OnLeaving.
            startShowcase = false;

            // showcaseModels and showcaseEvent come from Params and must be non-null in Showcase
            // mode, since both are dereferenced here.
            User[] showcaseUsers = Array.ConvertAll(showcaseModels, x => x.User);
            dressingRoomWidget.SetupModels(showcaseUsers, OnModelSelected, 370f, 1.2f, 60f, -225);
            dressingRoomWidget.Dresscode.SetDresscode(showcaseEvent.DressCode, showcaseEvent.EventLevel, SetPriorityStat);
            ActiveGameObjectManager.Instance.SetActive(dressingRoomWidget.ShowcaseNextButton.gameObject, true);
            dressingRoomWidget.ShowcaseNextButton.onClick.AddListener(() => { OnCompleteCollectionClick(); });

            for (int i = 0; i < currentCollectionSlot.NumOutfits; i++)
            {
                UserOutfit outfit = currentCollectionSlot.AllOutfits[i];
                UpdateOutfits(outfit, OutfitUpdate.None, i);
            }

            ActiveGameObjectManager.Instance.SetActive(dressingRoomWidget.Dresscode.gameObject, true);
            bool showStores = UserManager.LocalPlayer.Stats.FameLevel >= 2;
            if (showStores)
            {
                dressingRoomWidget.ShowStoresButton.onClick.AddListener(ToggleStoreButtons);
                dressingRoomWidget.StoreBlocker.onClick.AddListener(ToggleStoreButtons);
                SetupStoreIcons();
            }

            EventManager.Instance.Trigger(new UpdateBackground(dressingRoomWidget.StudioBackgroundAsset, 0));
        }

        /// <summary>
        /// Shows or hides the store button panel with an animator crossfade. The blocker is active
        /// only while the panel is shown, and it is wired to this same method, so tapping outside
        /// closes the panel.
        /// </summary>
        private void ToggleStoreButtons()
        {
            showingButtons = !showingButtons;

            int param = showingButtons ? Animator.StringToHash("ButtonsIn") : Animator.StringToHash("ButtonsOut");
            ActiveGameObjectManager.Instance.SetActive(dressingRoomWidget.StoreBlocker.gameObject, showingButtons);
            dressingRoomWidget.Animator.CrossFade(param, 0.1f);

            if (!showingButtons)
            {
                //Reset store view
                dressingRoomWidget.StoreScroll.StopMovement();
                // On closing, the store list snaps back to horizontal position 0, while the
                // vertical value is taken from the item ScrollRect's current position.
                dressingRoomWidget.StoreScroll.normalizedPosition = new Vector2(0f, dressingRoomWidget.ScrollRect.normalizedPosition.y);
            }
        }

        /// <summary>
        /// Pooled buttons spawned by SetupStoreIcons. ResetVariables despawns them and clears the
        /// list.
        /// </summary>
        List<DressupStoreButton> storeButtons = new List<DressupStoreButton>();
        /// <summary>
        /// Spawns a tailor button, which has a null store, and one button per store in each city
        /// the player has unlocked. Locked entries are marked, the whole list is sorted with
        /// SortStoreButton, and the buttons are reparented under the widget in that order.
        /// </summary>
        private void SetupStoreIcons()
        {
            Player player = UserManager.LocalPlayer;
            CityInfo[] cities = CityManager.Instance.Cities();

            DressupStoreButton tailorButton = GUIManager.Instance.SpawnDressupStoreButton();
            storeButtons.Add(tailorButton);
            tailorButton.SetStore(null, OnStoreButtonCallback);
            tailorButton.SetLocked(!UnlockManager.Instance.IsButtonUnlocked(ButtonType.Tailor));

            for (int i = cities.Length - 1; i >= 0; i--)
            {
                CityInfo city = cities[i];
                City unlockedCity = player.GetUnlockedCity(city.Id);

                // Cities the player has not unlocked add no buttons at all, not even locked ones.
                if (unlockedCity == null) continue;

                var stores = StoreManager.Instance.AllCityStores(city);
                for (int j = 0; j < stores.Count; j++)
                {
                    ItemStore store = stores[j];
                    DressupStoreButton storeButton = GUIManager.Instance.SpawnDressupStoreButton();
                    storeButton.SetStore(store, OnStoreButtonCallback);

                    if (!unlockedCity.IsStoreUnlocked(store.Name))
                    {
                        storeButton.SetLocked(true);
                    }

                    storeButtons.Add(storeButton);
                }

            }

            storeButtons.Sort(SortStoreButton);
            for (int i = 0; i < storeButtons.Count; i++)
            {
                storeButtons[i].transform.SetParent(dressingRoomWidget.StoreButtonsParent, false);
            }
        }

        /// <summary>
        /// Orders the buttons with the tailor first if it is unlocked, then unlocked before locked.
        /// Unlocked buttons go by descending UnlockLevel and locked ones by ascending UnlockLevel.
        /// For example, unlocked levels 3 and 5 come out as 5 then 3, and locked levels 9 and 7
        /// come out as 7 then 9. List.Sort is unstable, so buttons that compare equal may end up in
        /// any order.
        /// </summary>
        int SortStoreButton(DressupStoreButton a, DressupStoreButton b)
        {
			int sort = b.IsTailorAndUnlocked.CompareTo(a.IsTailorAndUnlocked);
            if (sort != 0) return sort;

			sort = a.IsLocked.CompareTo(b.IsLocked);
            if (sort != 0) return sort;

            int aLevel = a.UnlockLevel;
            int bLevel = b.UnlockLevel;

            if (a.IsLocked && b.IsLocked)
            {
                sort = aLevel.CompareTo(bLevel);
            }
            else
            {
                sort = bLevel.CompareTo(aLevel);
            }

			return sort;
        }

        private DressupStoreButton selectedButton;
        /// <summary>
        /// Taps on locked buttons are ignored. Otherwise the button is remembered and
        /// SyncCollection runs, which ends in GoToPreviousState. Because selectedButton is now set,
        /// that leads to GoToStore.
        /// </summary>
        private void OnStoreButtonCallback(DressupStoreButton button)
        {
            if (button.IsLocked) return;

            selectedButton = button;
            SyncCollection();
        }

        /// <summary>
        /// When the widget's TrySetSelectedModel returns false, the tap instead removes the last
        /// item from the selected outfit.
        /// </summary>
        void OnModelSelected(MeshDollAsset doll, int index)
        {
            if (!dressingRoomWidget.TrySetSelectedModel(doll, index))
            {
                RemoveLastClothing();
            }
        }

        /// <summary>
        /// Clears the event's preparing flag only when moving to WorldState or ApartmentState, or
        /// to ShowcaseState without having completed the collection. Any other target, such as
        /// StoreState or TailorState, keeps the event marked as preparing.
        /// </summary>
        public override void OnLeaving(string newState)
        {
            switch (newState)
            {
                case "WorldState":
                case "ApartmentState":
                    break;
                case "ShowcaseState":
                    if (startShowcase) return;
                    break;
                default:
                    return;
            }

            if (currentDressup == DressupType.Showcase)
            {
                ShowcaseManager.Instance.SetPreparingEvent(showcaseEvent, false);
            }
        }

        /// <summary>
        /// The teardown order matters. The loading popup goes first, and the scroll view is reset
        /// while the widget still exists. Store buttons are despawned in ResetVariables before
        /// DestroyAllWidgets removes their parent, and the player is saved last.
        /// </summary>
        public override void OnExit()
        {
            EventManager.Instance.Unsubscribe("SyncComplete", OnDataSynced);

            if (loadingPopup)
            {
                PopupManager.Instance.RemovePopup(loadingPopup, true);
                loadingPopup = null;
            }

            // scrollView dereferences dressingRoomWidget, so this must come before
            // DestroyAllWidgets.
            scrollView.Reset();
            BottombarScrollView.ReturnBottombar(this.gameObject);

            ResetVariables();

            WidgetManager.DestroyAllWidgets();

            SaveManager.Instance.ManualSave(UserManager.LocalPlayer);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnStateExit, StateName));
        }

        /// <summary>
        /// Sizes scroll cells from the item button layout's preferred width and height. It
        /// registers AssignClothing for item taps and OpenItemInformation for item info, and passes
        /// the dressup type and event so the scroll view can adapt.
        /// </summary>
        void SetupScrollViewHandling()
        {
            LayoutElement buttonLayout = dressingRoomWidget.ItemButtonsLayout;

            ScrollViewSettings settings = new ScrollViewSettings(
                scrollView.transform as RectTransform,
                dressingRoomWidget.ScrollRect.transform as RectTransform,
                new Vector2(buttonLayout.preferredWidth, buttonLayout.preferredHeight),
                Vector2.zero,
                1, false);
            switch (currentDressup)
            {
                case DressupType.Showcase:
                    // In Showcase with the store button visible, that button's rect is used as the
                    // scroll view offset. Otherwise the widget's existing offset is kept.
                    if (dressingRoomWidget.ShowStoresButton.IsActive())
                    {
                        dressingRoomWidget.ScrollViewOffset = dressingRoomWidget.ShowStoresButton.GetComponent<RectTransform>();
                    }
                    break;
            }
            scrollView.SetupScrollViewHandling(dressingRoomWidget.ScrollRect, settings);
            scrollView.SetupScrollView(null, ItemType.None, 0, false, AssignClothing, null, false, OpenItemInformation, currentDressup, showcaseEvent, dressingRoomWidget.ScrollViewOffset);
        }

        /// <summary>
        /// Only item changes trigger a refill. It is forced and keeps the current category and
        /// subcategory. This handler is subscribed only in ApartmentSetup and OnboardingSetup.
        /// </summary>
        void OnWardrobeUpdate(EventBase e)
        {
            var updated = e as WardrobeUpdated;
            switch (updated.TypeOfChange)
            {
                case WardrobeChange.Items:
                    FillCategory(currentCategory, currentSubCategory, true);
                    break;
            }
        }

        //Category buttons are added and the initial category is filled
        private void AddCategories()
        {
            // Replaces the list reset in ResetVariables with a fresh one for this visit.
            allWardrobeItems = GUIHelper.PrepareClothItemScrollView(ItemType.All);

            if (currentDressup != DressupType.Showcase)
            {
                // Sorts by newest purchase first, and for equal purchase times by higher item
                // level.
                allWardrobeItems.Sort(delegate (UserItem x, UserItem y)
                    {
                        int compare = y.ItemData.TimeOfPurchase.CompareTo(x.ItemData.TimeOfPurchase);
                        if (compare != 0) return compare;

                        //If the purchase time is the same then compare item level
                        return y.ItemData.CurrentLevel.CompareTo(x.ItemData.CurrentLevel);
                    });
            }
            else
            {
                StatType[] dressCode = showcaseEvent.DressCode;
                // Sorts quickshop items first, newest purchase first among them. Next come items
                // whose MainStat is in the dresscode, then higher level, then the higher MainStat
                // enum value. For example, with a dresscode stat S, a non-quickshop level-2 item
                // with stat S comes before a level-5 item without it. If only one of x and y is a
                // quickshop item, the quickshop one wins outright.
                Comparison<UserItem> showcaseSortingComparer = delegate (UserItem x, UserItem y)
                {
                    //Bring quickshop items to front of list
                    if (quickShopedItems != null)
                    {
                        bool isXInQuickshopList = quickShopedItems.Contains(x);
                        bool isYInQuickshopList = quickShopedItems.Contains(y);

                        if (isXInQuickshopList || isYInQuickshopList)
                        {
                            int isInQuickshopList = isYInQuickshopList.CompareTo(isXInQuickshopList);
                            if (isInQuickshopList != 0) return isInQuickshopList;

                            int inQuickshopBoughtOrder = y.ItemData.TimeOfPurchase.CompareTo(x.ItemData.TimeOfPurchase);
                            if (inQuickshopBoughtOrder != 0) return inQuickshopBoughtOrder;
                        }
                    }

                    //Sort the list so the items which the user has in the event's dresscode are on top
                    bool isPresentInRequirements_x = System.Array.Exists(dressCode, requiredStat => requiredStat == x.ItemTemplate.MainStat);
                    bool isPresentInRequirements_y = System.Array.Exists(dressCode, requiredStat => requiredStat == y.ItemTemplate.MainStat);
                    int compareDressCodeRequirements = isPresentInRequirements_y.CompareTo(isPresentInRequirements_x);
                    if (compareDressCodeRequirements != 0) return compareDressCodeRequirements;

                    int compareLevel = y.ItemData.CurrentLevel.CompareTo(x.ItemData.CurrentLevel);
                    if (compareLevel != 0) return compareLevel;

                    return y.ItemTemplate.MainStat.CompareTo(x.ItemTemplate.MainStat);
                };
                allWardrobeItems.Sort(showcaseSortingComparer);
            }

            //Collects all finit types
            List<ItemType> categories = new List<ItemType>();
            // Collects each distinct category present in the wardrobe once.
            for (int i = 0; i < allWardrobeItems.Count; i++)
            {
                UserItem wardrobeItem = allWardrobeItems[i];
                ItemType currentItemType = wardrobeItem.ItemTemplate.Category;
                if (!categories.Exists(element => element == currentItemType)) categories.Add(currentItemType);
            }
            // Drops categories that GetItemTypeToUse maps to a different type, so they get no tab
            // of their own. FillCategory uses the same mapping, so their items appear under the
            // target type's tab.
            categories.RemoveAll(x => x != GUIHelper.GetItemTypeToUse(x));

            ItemType[] sortedCategories = GUIHelper.SortCategories(categories);

            int allSortIndex = GUIHelper.GetCategorySortingIndex(ItemType.All);
            // The All and Wearing tabs use the helper's sorting indices, while category tabs below
            // use i + 2.
            bottomScrollView.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), I2.Loc.ScriptLocalization.GUIGenericText.gui_t_all,
                delegate { FillCategory(ItemType.All); }, allSortIndex);

            int wearingSortIndex = GUIHelper.GetCategorySortingIndex(ItemType.None);
            bottomScrollView.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), I2.Loc.ScriptLocalization.GUIGenericText.gui_t_wearing,
                delegate { FillCategory(ItemType.None); }, wearingSortIndex);

            for (int i = 0; i < sortedCategories.Length; i++)
            {
                var category = sortedCategories[i];
                // category is declared inside the loop, so each delegate captures its own value
                // rather than a shared loop variable.
                bottomScrollView.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), I2.Loc.ScriptLocalization.Get("GUIGenericText/" + category.ToString()),
                delegate { FillCategory(category); }, i + 2);
            }

            // currentCategory and currentSubCategory survive from a previous visit. Setting None
            // here stops the early-return check from skipping FillCategory(All) when All was the
            // last tab shown.
            currentCategory = ItemType.None;
            FillCategory(ItemType.All);
        }

        //Fills the scrollview with the parts in the selected tab
        private void FillCategory(ItemType category, int subCategory = -1, bool forceFill = false, bool forceScrollReset = false)
        {
            if (currentCategory == category && currentSubCategory == subCategory && !forceFill)
                return;

            currentCategory = category;
            currentSubCategory = subCategory;

            if (currentCategory == ItemType.None)
            {
                if (currentDressup == DressupType.Apartment || currentDressup == DressupType.Onboarding)
                {
                    scrollView.ChangeItems(allWardrobeItems.FindAll(x => { return currentOutfit.Contains(x); }), currentCategory, currentSubCategory);
                }
                else
                {
                    scrollView.ChangeItems(allWardrobeItems.FindAll(x => { return currentCollectionSlot.HasWardrobeItem(x); }), currentCategory, currentSubCategory);
                }
            }
            else
            {
                List<UserItem> itemList;
                if (currentCategory == ItemType.All)
                {
                    // For All, itemList is the master list itself, so the priority reordering
                    // below rewrites allWardrobeItems, and later fills start from that order.
                    itemList = allWardrobeItems;
                }
                else
                {
                    itemList = allWardrobeItems.FindAll(x => { return GUIHelper.GetItemTypeToUse(x.ItemTemplate.Category) == currentCategory && (currentSubCategory == -1 || x.ItemTemplate.Subcategory == currentSubCategory); });
                }

                // A stable partition that keeps relative order within each group. For example, [A
                // Style, B Edgy, C Style] with priority Style becomes [A, C, B].
                if ((priorityStat != StatType.None))
                {
                    List<UserItem> tempList = new List<UserItem>();
                    List<UserItem> nonMatches = new List<UserItem>();
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        if (itemList[i].ItemTemplate.MainStat == priorityStat)
                        {
                            tempList.Insert(tempList.Count, itemList[i]);
                        }
                        else
                        {
                            nonMatches.Add(itemList[i]);
                        }
                    }
                    itemList.Clear();
                    itemList.AddRange(tempList);
                    itemList.AddRange(nonMatches);
                }

                // forceScrollReset is only forwarded on this path. The Wearing tab calls
                // ChangeItems without it.
                scrollView.ChangeItems(itemList, currentCategory, currentSubCategory, forceScrollReset);
            }
        }

        /// <summary>
        /// When an interstitial is ready and due, OnCompleteCallback runs only after the ad's
        /// callback. Otherwise it runs at once.
        /// </summary>
        private void OnCompleteCollectionClick()
        {
            if (AdHelper.IsInstertitialReady() && AdHelper.ShouldShowInterstitial())
            {
                AdHelper.ShowInterstitial(() => { OnCompleteCallback(); });
            }
            else
            {
                OnCompleteCallback();
            }
        }

        /// <summary>
        /// Stops with an animation if the dresscode is unfinished. The slot then needs three items
        /// per outfit in total, not per outfit. For example, 3 outfits need 9 items, so a 7/1/1
        /// split passes. Showcase marks the slot ready and syncs before moving on, while the other
        /// types mark it ready and leave without a sync.
        /// </summary>
        private void OnCompleteCallback()
        {
            if (!dressingRoomWidget.Dresscode.IsDressupComplete())
            {
                dressingRoomWidget.AnimateUnfinishedDresscodes();
                return;
            }

            int minimumItemsPerOutfit = currentCollectionSlot.NumOutfits * 3;
            bool playerHasPlacedMinimumItems = currentCollectionSlot.TotalNumberOfItems >= minimumItemsPerOutfit;

            if (playerHasPlacedMinimumItems)
            {
                if (currentDressup == DressupType.Showcase)
                {
                    startShowcase = true;
                    currentCollectionSlot.SetReady(true);
                    SyncCollection();
                }
                else
                {
                    currentCollectionSlot.SetReady(true);
                    GoToPreviousState();
                }
            }
            else
            {
                MessagePopup.Create(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_outfitNotFull);
            }
        }

        //Puts the wearing item to use
        private void AssignClothing(UserItem item)
        {
            bool playerOutfitHasWardrobeItem;
            PlayerOutfit playerOutfit;

            if (currentDressup == DressupType.Studio || currentDressup == DressupType.Showcase)
            {
                playerOutfitHasWardrobeItem = currentCollectionSlot.HasWardrobeItem(item);
                playerOutfit = (currentCollectionSlot.AllOutfits[dressingRoomWidget.GetOutfitIndex()] as PlayerOutfit);
            }
            else
            {
                playerOutfitHasWardrobeItem = currentOutfit.HasWardrobeItem(item);
                playerOutfit = currentOutfit;
            }

            if (!playerOutfitHasWardrobeItem)
            {
                // An outfit with 12 or more items refuses new items and shows the full-outfit
                // message instead.
                if (playerOutfit.Count < 12)
                {
                    if (playerOutfit.Replace(item))
                    {
                        EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Customization, 1));
                        EventManager.Instance.Trigger(new ItemEquipped(item, playerOutfit.Count));
                        UpdateOutfits(playerOutfit, OutfitUpdate.AddedItem, dressingRoomWidget.SelectedModelButton);

                        if (currentDressup == DressupType.Showcase)
                        {
                            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "UsedDressup"));
                            // Defaults to None when there is no event. An item whose MainStat is
                            // outside the dresscode counts as Low, and a Low or Good match fires
                            // an onboarding hint whose name depends on fame level being below 5.
                            DresscodeMatch match = DresscodeMatch.None;
                            if (showcaseEvent != null)
                            {
                                if (System.Array.Exists(showcaseEvent.DressCode, x => x == item.ItemTemplate.MainStat))
                                {
                                    match = ShowcaseHelper.GetMatch(item, showcaseEvent.EventLevel);
                                }
                                else
                                {
                                    match = DresscodeMatch.Low;
                                }
                            }


                            if (match == DresscodeMatch.Low || match == DresscodeMatch.Good)
                            {
                                EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, UserManager.LocalPlayer.Stats.FameLevel < 5 ? "LowDresscodeMatch" : "LowDresscodeMatchTailor"));
                            }
                        }
                    }
                }
                else
                {
                    MessagePopup.Create(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_outfitFull, 7f);
                }
            }
            else
            {
                EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Customization, 1));
                RemoveClothing(item.WardrobeID);
            }
            // Fires for every tap, including refusals and removals.
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnEvent, "WardrobeAssignment"));
        }

        private void OpenItemInformation(UserItem item)
        {
            BuyPopup.CreateRecyclePopup(item, RecycleItem);
        }

        /// <summary>
        /// Items worn in any outfit cannot be recycled. Otherwise a loading popup is shown. If
        /// local changes are pending they are synced first, and the recycle request is sent from
        /// OnDataSynced, so the server sees the latest wardrobe.
        /// </summary>
        private void RecycleItem(UserItem item)
        {
            if (UserManager.LocalPlayer.IsItemUsedInOutfit(item))
            {
                MessagePopup.Create(I2.Loc.ScriptLocalization.GUI___Popups.gui_p_itemBeingUsed);
                return;
            }

            if (loadingPopup == null)
            {
                loadingPopup = LoadingPopup.Create();
            }
            if (SyncManager.HasAnyChange())
            {
                SyncManager.SyncChanges(out syncRecycleRequestID);
                itemToRecycle = item;
                return;
            }

            RequestBuilder.ItemRecycle(new ItemRecycleSendData(item.ItemData.ServerID), OnItemRecycle);
        }

        /// <summary>
        /// Removes the loading popup and stops with a log on a request or backend error. On success
        /// it maps the returned server ID back to the local item, removes it, and credits cash and
        /// gems when positive. It also drops the item from the current outfit and the master list,
        /// then forces a refill of the current tab.
        /// </summary>
        private void OnItemRecycle(RequestResult result)
        {
            if (loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(loadingPopup);
                loadingPopup = null;
            }

            if (result.Error != RequestError.OK)
            {
                Debug.LogErrorFormat("[DressupState]: Request Error: {0}", result.Error);
                return;
            }

            ItemRecycleResultData data;
            BackendError error = RequestParser.ItemRecycle(result.Json, out data);

            if (error != BackendError.NONE)
            {
                Debug.LogErrorFormat("[DressupState]: Failed to recycle item. Backend Error: {0}", error);
                return;
            }

            Player player = UserManager.LocalPlayer;
            int wardrobeId = player.Wardrobe.GetWardrobeIdFromServerId(data.ServerId);
            UserItem userItem = player.Wardrobe.GetItem(wardrobeId);
            player.Wardrobe.RemoveItem(userItem);
            if (data.Cash > 0)
            {
                player.AddCash(data.Cash);
            }
            if (data.Gems > 0)
            {
                player.AddGems(data.Gems);
            }
            // currentOutfit is only set in Apartment and Onboarding, so the outfit update is
            // skipped in the other modes.
            if (currentOutfit != null && currentOutfit.Remove(userItem))
            {
                UpdateOutfits(currentOutfit, OutfitUpdate.RemovedItem, dressingRoomWidget.SelectedModelButton);
            }

            allWardrobeItems.Remove(userItem);
            FillCategory(currentCategory, currentSubCategory, true);
        }

        //Called when a clothing piece is removed from the selected slots by the user
        private void RemoveClothing(int wardrobeItemID)
        {
            PlayerOutfit outfit;
            if (currentCollectionSlot != null)
            {
                int index = dressingRoomWidget.GetOutfitIndex();
                outfit = currentCollectionSlot.AllOutfits[index] as PlayerOutfit;
            }
            else
            {
                outfit = currentOutfit;
            }

            if (outfit.ContainsWardrobeItem(wardrobeItemID))
            {
                if (outfit.Remove(wardrobeItemID))
                {
                    UpdateOutfits(outfit, OutfitUpdate.RemovedItem, dressingRoomWidget.SelectedModelButton);
                }
            }
        }

        /// <summary> Removes a clothing part from the current outfit </summary>
        void RemoveLastClothing()
        {
            PlayerOutfit outfit;
            if (currentCollectionSlot != null)
            {
                int index = dressingRoomWidget.GetOutfitIndex();
                outfit = currentCollectionSlot.AllOutfits[index] as PlayerOutfit;
            }
            else
            {
                outfit = currentOutfit;
            }

            if (outfit != null)
            {
                if (outfit.RemoveLastItem())
                {
                    UpdateOutfits(outfit, OutfitUpdate.RemovedItem, dressingRoomWidget.SelectedModelButton);
                    scrollView.UpdateSelected(null);
                }
            }
        }

        /// <summary>
        /// In Apartment and Onboarding, the current doll and the scroll view's worn markers follow
        /// the single outfit. In Showcase, the doll at modelIndex is redrawn, all slot outfits are
        /// marked, the dresscode match is recalculated, and the done state follows
        /// IsDressupComplete. Other types, including Studio, match neither branch.
        /// </summary>
        private void UpdateOutfits(UserOutfit outfit, OutfitUpdate outfitUpdate, int modelIndex)
        {
            if (currentDressup == DressupType.Apartment || currentDressup == DressupType.Onboarding)
            {
                dressingRoomWidget.CurrentSelectedModel.SetOutfit(outfit.ToArray());
                scrollView.SetOutfit(new UserOutfit[] { outfit });
            }
            else if (currentDressup == DressupType.Showcase)
            {
                dressingRoomWidget.UpdateDollAsset(modelIndex, outfit);
                scrollView.SetOutfit(currentCollectionSlot.AllOutfits);
                dressingRoomWidget.Dresscode.SetDressupMatch(outfitUpdate != OutfitUpdate.None, currentCollectionSlot.AllOutfits);
                bool playerIsReady = dressingRoomWidget.Dresscode.IsDressupComplete();
                dressingRoomWidget.SetDone(playerIsReady);
                // Sets the Next button's sibling index to the last child index of the Dresscode
                // transform.
                dressingRoomWidget.ShowcaseNextButton.transform.SetSiblingIndex(dressingRoomWidget.Dresscode.transform.childCount - 1);
            }
        }

        /// <summary>
        /// A null collection slot marks the modes that subscribed to WardrobeUpdated.
        /// currentCategory, currentSubCategory, priorityStat and currentDressup are not reset here;
        /// AddCategories and Setup set them again on the next enter.
        /// </summary>
        void ResetVariables()
        {
            if (currentCollectionSlot == null)
            {
                EventManager.Instance.Unsubscribe("WardrobeUpdated", OnWardrobeUpdate);
            }
            showingButtons = false;
            startShowcase = false;
            currentCollectionSlot = null;
            currentOutfit = null;
            showcaseModels = null;

            selectedButton = null;
            for (int i = 0; i < storeButtons.Count; i++)
            {
                GUIManager.Instance.DespawnResetable(storeButtons[i]);
            }
            storeButtons.Clear();

            if (allWardrobeItems != null)
            {
                allWardrobeItems.Clear();
                allWardrobeItems = null;
            }
        }

        private void GoToStudioState()
        {
            CreateAndChangeState("StudioState", null);
        }

        private void GoToApartment(bool firstStart)
        {
            CreateAndChangeState("ApartmentState", new ApartmentState.Params(firstStart ? ApartmentState.InternalState.FIRSTSTART : ApartmentState.InternalState.RANDOM));
        }

        /// <summary>
        /// The quickshop list is cleared only when the showcase actually starts. A plain return to
        /// ShowcaseState keeps it in this state.
        /// </summary>
        private void GoToShowcase()
        {
            if (startShowcase)
            {
                quickShopedItems = null;
            }
            CreateAndChangeState("ShowcaseState", new ShowcaseState.Params(showcaseModels, currentCollectionSlot, startShowcase));
        }

        private void GoToWorld()
        {
            CreateAndChangeState("WorldState", null);
        }

        /// <summary>
        /// Opens the tailor or the selected store. From Showcase, a ShowcaseParams built from this
        /// state's slot, models and event is passed along. A missing or locked button logs and
        /// stays in Apartment, but goes to WorldState in Showcase.
        /// </summary>
        private void GoToStore()
        {
            if (currentDressup == DressupType.Apartment)
            {
                // DressupStoreButton has a transform, so it is a Unity object, and this uses
                // Unity's bool conversion, which is also false for a destroyed object.
                if (!selectedButton || selectedButton.IsLocked)
                {
                    DevLog.Print("DressUpState:GoToStore", "Tried to enter store with null or locked button");
                    return;
                }

                if (selectedButton.IsTailor)
                {
                    TailorState.Params parameters = new TailorState.Params(null, true);
                    CreateAndChangeState("TailorState", parameters);
                }
                else
                {
                    CreateAndChangeState("StoreState", new StoreState.Params(selectedButton.Store, null, true));
                }
            }
            else if (currentDressup == DressupType.Showcase)
            {
                if (!selectedButton || selectedButton.IsLocked)
                {
                    GoToWorld();
                    DevLog.Print("DressUpState:GoToStore", "Tried to enter store with null or locked button");
                    return;
                }

                if (selectedButton.IsTailor)
                {
                    TailorState.Params tailorParams = new TailorState.Params(new ShowcaseParams(currentCollectionSlot, showcaseModels, showcaseEvent));
                    CreateAndChangeState("TailorState", tailorParams);
                }
                else
                {
                    StoreState.Params storeParams = new StoreState.Params(selectedButton.Store, new ShowcaseParams(currentCollectionSlot, showcaseModels, showcaseEvent));
                    CreateAndChangeState("StoreState", storeParams);
                }
            }
        }

        /// <summary>
        /// A selected store button diverts Apartment and Showcase to GoToStore. Otherwise Apartment
        /// returns to the apartment, Onboarding goes to the apartment in first-start mode, Studio
        /// goes back to the studio, and Showcase goes back to the showcase.
        /// </summary>
        private void GoToPreviousState()
        {
            switch (currentDressup)
            {
                case DressupType.Apartment:
                    if (selectedButton != null)
                        GoToStore();
                    else
                        GoToApartment(false);
                    break;
                case DressupType.Onboarding:
                    GoToApartment(true);
                    break;
                case DressupType.Studio:
                    GoToStudioState();
                    break;
                case DressupType.Showcase:
                    if (selectedButton != null)
                        GoToStore();
                    else
                        GoToShowcase();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only a collection slot triggers a sync. If SyncChanges reports a request, a loading
        /// popup is shown and OnDataSynced continues later. Otherwise, including every Apartment
        /// exit, the state changes at once.
        /// </summary>
        void SyncCollection()
        {
            if (currentCollectionSlot != null && SyncManager.SyncChanges(out syncCollectionRequestID))
            {
                if (loadingPopup == null)
                {
                    loadingPopup = LoadingPopup.Create();
                }
                return;
            }
            GoToPreviousState();
        }

        /// <summary>
        /// SyncComplete events for other request IDs are ignored. A finished collection sync
        /// removes the popup and moves on only without an error. A successful recycle sync sends
        /// the recycle request and keeps the popup up for OnItemRecycle. Matched errors show a
        /// popup for Timeout or RequestError results.
        /// </summary>
        private void OnDataSynced(EventBase e)
        {
            var data = e as SyncComplete;
            bool callback = false;
            if (data.RequestID == syncCollectionRequestID)
            {
                if (loadingPopup != null)
                {
                    PopupManager.Instance.RemovePopup(loadingPopup);
                    loadingPopup = null;
                }
                if (!data.HasError)
                {
                    GoToPreviousState();
                }
                callback = true;
            }
            else if (data.RequestID == syncRecycleRequestID)
            {
                if (data.HasError)
                {
                    if (loadingPopup != null)
                    {
                        PopupManager.Instance.RemovePopup(loadingPopup);
                        loadingPopup = null;
                    }
                }
                else
                {
                    ItemRecycleSendData itemData = new ItemRecycleSendData(itemToRecycle.ItemData.ServerID);
                    RequestBuilder.ItemRecycle(itemData, OnItemRecycle);
                }
                itemToRecycle = null;
                callback = true;
            }

            if (callback && data.HasError)
            {
                switch (data.Result)
                {
                    case SyncResult.Timeout:
                        RequestErrorPopups.CreateRequestErrorPopup(RequestError.Timeout);
                        break;
                    case SyncResult.RequestError:
                        RequestErrorPopups.CreateRequestErrorPopup((RequestError)data.ErrorCode);
                        break;
                    default:
                        break;
                }
            }
        }
    }

}
