/*
 * Runs a store screen. It previews one item at a time on a spawned doll, offers buy or upgrade
 * popups for inspected items, and links the previous and next stores. Setup must run first: it
 * creates QuickshoppedItems, stores the optional showcase parameters, assigns CategoryWidget and
 * spawns the doll. ShowItem, ResetModelHolder and Shutdown all rely on that doll. InspectItem
 * chooses which item to offer and hands it to CreateBuyPopup, whose button listeners lead to
 * BuyItem or UpgradeItem. An upgrade finishes in UpgradeCallback once the server answers.
 * Successful buys and upgrades are collected in QuickshoppedItems.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Backend.Assets;
using Backend.Requests;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Popups;
using Fashionista.Helpers;
using Fashionista.Metrics;
using Fashionista.Onboarding;
using Fashionista.States;
using Fashionista.Stores;
using Fashionista.Syncing;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using Webp;

namespace Fashionista.GUI.Widgets
{
    public class GUIStoreWidget
        : GUIWidgetBase
    {
        public BottombarScrollView CategoryWidget { get; private set; }
        /// <summary>
        /// Reports whether CreateBuyPopup has assigned a buy popup.
        /// </summary>
        public bool IsBuyPopupOpen { get { return buyPopup != null; } }

        public Text StoreText;
        public Transform ModelHolder;

        public Webp.WebpSpriteRenderer Banner;

        public ButtonScrollView ButtonScrollView;
        public ScrollRect scrollRect;

        public GameObject ShowcaseInfo;
        public GUIEventDresscode EventDresscode;
        public Text DresscodeLevel;
        /// <summary>
        /// Null outside a showcase event. When set, it decides which user's look the doll uses,
        /// shows the dresscode panel and enables dresscode matching in popups.
        /// </summary>
        public ShowcaseParams ShowcaseParams { get; private set; }
        public bool HasShowcaseParams { get { return ShowcaseParams != null; } }
        /// <summary>
        /// Items bought or upgraded while this widget is open. The Contains checks before each Add
        /// keep entries unique.
        /// </summary>
        public List<UserItem> QuickshoppedItems { get; private set; }

        public RectTransform ScrollViewOffset;

        public Button PreviousStoreButton;
        public Button NextStoreButton;

        private MeshDollAsset dollAsset;
        private BuyPopup buyPopup;
        private LoadingPopup loadingPopup;

        private int dollPose = 1;


        public void Setup(BottombarScrollView bottomScrollWidget, Action cityCallback, ShowcaseParams showcaseParams, UnityEngine.Events.UnityAction<StatType> sortingCallback = null)
        {
            // Created before anything else so that BuyItem and UpgradeCallback can always add to
            // it.
            QuickshoppedItems = new List<UserItem>();
            ShowcaseParams = showcaseParams;

            if (HasShowcaseParams)
            {
                ShowcaseEvent showcaseEvent = ShowcaseParams.Showcase;
                EventDresscode.SetDresscode(showcaseEvent.DressCode, DresscodeMatch.None, sortingCallback);
                // Builds the level label from the localized level prefix, the event level and the
                // localized suffix, separated by spaces.
                DresscodeLevel.text = string.Format("{0} {1} {2}", ScriptLocalization.GUIGenericText.gui_t_lv, showcaseEvent.EventLevel, ScriptLocalization.GUIGenericText.gui_t_eventpref);
            }
            else
            {
                // With no showcase event, the dresscode info panel is hidden.
                ActiveGameObjectManager.Instance.SetActive(ShowcaseInfo.gameObject, false);
            }

            // CATEGORY BAR
            CategoryWidget = bottomScrollWidget;
            CategoryWidget.Initialize(false);
            CategoryWidget.AddBackButtonSoundCallback();

            CategoryWidget.BackButton.onClick.AddListener(() =>
            {
                cityCallback();
            });

            // The doll is spawned here and kept hidden until an item is inspected.
            SpawnModel();

            UpdateStoreText();

            // Paired with the OnWidgetExit event raised in Shutdown.
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetEnter, WidgetName));
        }

        public void SetupCategories(Action<ItemType, bool> fillCategory, ItemType[] categories)
        {
            // The All button gets the same sorting index scheme as the per-category buttons added
            // next, and it calls fillCategory with ItemType.All.
            int index = GUIHelper.GetCategorySortingIndex(ItemType.All);
            CategoryWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUIGenericText.gui_t_all, () =>
            {
                fillCategory(ItemType.All, false);
            }, index);

            GUIHelper.AddCategoriesToGenericScrollView(categories, CategoryWidget, fillCategory);
        }

        public void SetupScrollViewHandling(Action<UserItem> inspectItem, bool isTailor)
        {
            GridLayoutGroup grid = ButtonScrollView.GetComponent<GridLayoutGroup>();
            // The scroll settings take the grid's own cell size and spacing, so scrolling matches
            // the layout of the buttons.
            ScrollViewSettings settings = new ScrollViewSettings(ButtonScrollView.transform as RectTransform, scrollRect.transform as RectTransform, grid.cellSize, grid.spacing);

            ButtonScrollView.SetupScrollViewHandling(scrollRect, settings);
            // The same inspectItem delegate fills both callback slots. The current showcase event
            // is passed, or null when there is none.
            ButtonScrollView.SetupScrollView(null, ItemType.None, 0, true, inspectItem, inspectItem, isTailor, null, DressupType.None, ((HasShowcaseParams) ? ShowcaseParams.Showcase : null), ScrollViewOffset);
        }

        public void SetupSwitchingButtons(ItemStore currentStore, Action<ItemStore, ShowcaseParams> callback)
        {
            Player player = UserManager.LocalPlayer;

            // Get the ItemStore before the current store (if any)
            CityInfo[] cities = CityManager.Instance.Cities();
            ItemStore previousStore = null;
            ItemStore nextStore = null;
            bool nextItem = false;
            // Walks cities in order and skips any city the player has not unlocked. previousStore
            // ends as the last store seen before currentStore. For example, with unlocked cities A
            // (a1, a2) and B (b1, b2) and current a2, previous is a1; b1 becomes next if it is
            // unlocked. If currentStore is never found, previous is the last store overall and
            // next stays null.
            for (int i = 0; i < cities.Length; ++i)
            {
                CityInfo cityInfo = cities[i];
                City city = player.GetUnlockedCity(cityInfo.Id);

                if (city == null)
                {
                    continue;
                }

                // Stops scanning cities once a next store has been found.
                if (nextItem && nextStore != null)
                {
                    break;
                }

                ReadOnlyCollection<ItemStore> stores = StoreManager.Instance.AllCityStores(cityInfo);
                for (int j = 0; j < stores.Count; ++j)
                {
                    ItemStore itemStore = stores[j];

                    // After the current store, only one store per city is tested. That is the
                    // store right after it in the same city, or the first store of each later
                    // unlocked city, until one is unlocked.
                    if (nextItem)
                    {
                        if (city.IsStoreUnlocked(itemStore.Name))
                        {
                            nextStore = itemStore;
                        }
                        break;
                    }

                    if (itemStore == currentStore)
                    {
                        nextItem = true;
                    }
                    else if (!nextItem)
                    {
                        // The store's own unlock state is not checked for the previous link, only
                        // its city's.
                        previousStore = itemStore;
                    }
                }
            }

            // Listeners are cleared because this method can run again for another store. Otherwise
            // a click would fire both the old and the new callbacks.
            PreviousStoreButton.onClick.RemoveAllListeners();
            NextStoreButton.onClick.RemoveAllListeners();

            ActiveGameObjectManager.Instance.SetActive(PreviousStoreButton.gameObject, previousStore != null);
            ActiveGameObjectManager.Instance.SetActive(NextStoreButton.gameObject, nextStore != null);

            if (previousStore != null)
            {
                PreviousStoreButton.onClick.AddListener(delegate
                {
                    // ShowcaseParams is read when the button is clicked, so the current event is
                    // carried to the next store.
                    callback(previousStore, ShowcaseParams);
                });
            }

            if (nextStore != null)
            {
                NextStoreButton.onClick.AddListener(delegate
                {
                    callback(nextStore, ShowcaseParams);
                });
            }
        }

        public void UpdateStoreText()
        {
            StoreText.text = string.Empty;
        }

        private void SpawnModel()
        {
            // In a showcase, the doll takes the look of the first showcase model's user; otherwise
            // it uses the local player's active look.
            User user = HasShowcaseParams ? ShowcaseParams.ShowcaseModels[0].User : UserManager.LocalPlayer;
            UserLookSlot idle = user.ActiveLookSlot;

            dollAsset = AssetManager.Instance.SpawnDoll("StoreDoll", idle, true, false);
            // The outfit is cleared so the doll only ever wears the item being previewed.
            dollAsset.ClearOutfit();
            dollAsset.SetDollPose(dollPose);

            dollAsset.transform.SetParent(ModelHolder, false);

            float scale = 390.0f;
            float height = 205.0f;
            dollAsset.transform.localScale = new Vector3(scale, 1, scale);
            dollAsset.transform.localPosition = new Vector3(0.0f, height, 0.0f);

            dollAsset.PrepareForUI(6);

            // Kept hidden until ShowItem reveals it for an inspected item.
            ActiveGameObjectManager.Instance.SetActive(ModelHolder.gameObject, false);
        }

        private void ShowItem(UserItem item)
        {
            ActiveGameObjectManager.Instance.SetActive(ModelHolder.gameObject, true);

            // The outfit is cleared first so that successive previews do not stack items on the
            // doll.
            dollAsset.ClearOutfit();
            dollAsset.SetMeshItem(item, false);
        }

        private void ResetModelHolder()
        {
            // Unity's bool conversion also treats a destroyed ModelHolder as absent, so popup
            // callbacks that run late do nothing.
            if (ModelHolder)
            {
                ActiveGameObjectManager.Instance.SetActive(ModelHolder.gameObject, false);
            }
        }

        public void SetupBanner(WebpAsset banner)
        {
            Banner.ExternalSetImage(banner);
        }

        public override void Shutdown()
        {
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetExit, WidgetName));

            if (buyPopup != null)
            {
                PopupManager.Instance.RemovePopup(buyPopup);
            }

            // Skipped when the doll was never spawned or has already been destroyed.
            if (dollAsset)
            {
                AssetManager.Instance.DespawnAsset(dollAsset);
            }

            EventDresscode.Reset();

            base.Shutdown();
        }

        public void InspectItem(UserItem item)
        {
            ShowItem(item);

            Player player = UserManager.LocalPlayer;

            // An owned item is offered as it is. For a store template, the player's first owned
            // copy of that template is offered instead, if one exists, which routes the popup to
            // the upgrade path. Otherwise the template is offered for purchase.
            if (item.IsWardrobeItem)
            {
                CreateBuyPopup(item, player);

            }
            else
            {
                UserItem[] items = player.Wardrobe.GetItemsWithItemTemplate(item.ItemTemplate);
                int count = (items == null) ? 0 : items.Length;
                if (count == 0)
                {
                    CreateBuyPopup(item, player);
                }
                else
                {
                    CreateBuyPopup(items[0], player);
                }
            }
        }

        private void CreateBuyPopup(UserItem item, Player player)
        {
            DresscodeMatch match = DresscodeMatch.None;

            if (item.IsWardrobeItem)
            {
                // Upgrade is offered only if the item can be upgraded at the player's fame level.
                // Otherwise cost stays 0 and the popup just closes the preview.
                bool isUpgarde = item.IsUpgradable(player.Stats.FameLevel);
                int cost = isUpgarde ? ItemHelper.CalculateUpgradeCost(player.Stats.FameLevel, item.ItemData.CurrentLevel) : 0;

                // Stays -1 outside a showcase event. It is handed to the popup only on the upgrade
                // path.
                int eventLevel = -1;
                if (HasShowcaseParams)
                {
                    ShowcaseEvent showcaseEvent = ShowcaseParams.Showcase;

                    // check against dresscode if in event
                    if (Array.Exists(showcaseEvent.DressCode, delegate (StatType x) { return x == item.ItemTemplate.MainStat; }))
                    {
                        match = ShowcaseHelper.GetMatch(item.ItemData.CurrentLevel, showcaseEvent.EventLevel);
                    }

                    eventLevel = showcaseEvent.EventLevel;
                }

                buyPopup = BuyPopup.CreateBuyItemPopup(item, 1, cost, match);

                if (isUpgarde)
                {
                    buyPopup.CurrentEventLevel = eventLevel;
                    // The background button runs the upgrade for the number of levels chosen in
                    // the popup.
                    buyPopup.BackgroundButton.onClick.AddListener(delegate
                    {
                        UpgradeItem(item, buyPopup.LevelsToUpgrade, false);
                    });

                    // When the player cannot afford cost, Button1 routes to UpgradeItem with
                    // informNoCash set, which shows the out-of-cash popup instead of upgrading.
                    // When the player can afford it, Button1 gets no listener here.
                    if (!player.HasCash(cost))
                    {
                        buyPopup.Button1.onClick.AddListener(delegate
                        {
                            UpgradeItem(item, buyPopup.LevelsToUpgrade, true);
                        });
                    }
                }
                else
                {
                    // A non-upgradable owned item has nothing to buy, so closing the popup only
                    // hides the doll.
                    buyPopup.BackgroundButton.onClick.AddListener(ResetModelHolder);
                }
            }
            else
            {
                if (HasShowcaseParams)
                {
                    ShowcaseEvent showcaseEvent = ShowcaseParams.Showcase;

                    // check against dresscode if in event
                    if (Array.Exists(showcaseEvent.DressCode, delegate (StatType x) { return x == item.ItemTemplate.MainStat; }))
                    {
                        match = ShowcaseHelper.GetMatch(item.ItemTemplate.Level, showcaseEvent.EventLevel);
                    }
                }

                // For an unowned item, Button1 buys it. The background button calls BuyItem with
                // false, which only hides the doll.
                buyPopup = BuyPopup.CreateBuyItemPopup(item, 0, 0, match);
                buyPopup.Button1.onClick.AddListener(delegate
                {
                    BuyItem(item, true);
                });
                buyPopup.BackgroundButton.onClick.AddListener(delegate
                {
                    BuyItem(item, false);
                });
            }
        }

        /// <summary>
        /// Hides the doll first. It then either shows the out-of-cash popup or, for an owned item
        /// with a nonzero level count, sends the upgrade request. Any other input does nothing
        /// more.
        /// </summary>
        private void UpgradeItem(UserItem item, int levels, bool informNoCash)
        {
            ResetModelHolder();

            Player player = UserManager.LocalPlayer;

            if (informNoCash)
            {
                OutOfResourcesPopup.Create(OutOfResourceType.Cash, Spending.OutOfCash_Upgrade);
            }
            else if (item != null && item.IsWardrobeItem && levels != 0)
            {
                // The cost is computed before the request is sent and carried into UpgradeCallback
                // for the chosen number of levels.
                int cost = ItemHelper.CalculateUpgradeCostForLevels(player.Stats.FameLevel, item.ItemData.CurrentLevel, levels);

                RequestBuilder.ItemUpgrade(new ItemUpgradeSendData(item.ItemData.ServerID, levels), (x) =>
                {
                    UpgradeCallback(x, item, cost, levels);
                });
                // The loading popup is created after the request is issued. UpgradeCallback
                // removes it when the answer arrives.
                loadingPopup = LoadingPopup.Create(false);
            }
        }

        private void UpgradeCallback(RequestResult result, UserItem item, int cost, int levels)
        {
            if (loadingPopup != null)
            {
                PopupManager.Instance.RemovePopup(loadingPopup);
            }

            Player player = UserManager.LocalPlayer;

            // On a transport or parse error, the computed cost is added to the player's cash, the
            // error is logged and shown, and the wardrobe is left unchanged.
            if (result.Error != RequestError.OK)
            {
                player.AddCash(cost);

                Debug.LogErrorFormat("[StoreState:UpgradeCallback]: Request Error: {0}", result.Error);
                RequestErrorPopups.CreateRequestErrorPopup(result.Error);

                return;
            }

            ItemUpgradeResultData data;
            BackendError error = RequestParser.ItemUpgrade(result.Json, out data);

            if (error != BackendError.OK)
            {
                player.AddCash(cost);

                Debug.LogFormat("[StoreState:UpgradeCallback]: Error when upgrading item: {0} Json Result: {1}", error, result.Json);
                RequestErrorPopups.CreateBackendErrorPopup(error);

                return;
            }

            // The wardrobe is updated only after both the request and the parsed backend answer
            // report OK.
            player.Wardrobe.UpgradeItem(item, cost, levels);

            BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Banner);
            popup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_itemUpgraded;

            if (ButtonScrollView)
            {
                ButtonScrollView.UpdateButtonStoreInfo();
            }

            if (!QuickshoppedItems.Contains(item))
            {
                QuickshoppedItems.Add(item);
            }
        }

        private void BuyItem(UserItem item, bool buyItem)
        {
            ResetModelHolder();

            if (!buyItem)
            {
                return;
            }

            Player player = UserManager.LocalPlayer;

            // Buying needs at least one free wardrobe slot. For example, MaxSize 50 and Size 50
            // leave 0 free, so only the not-enough-room prompt is shown.
            if (player.Wardrobe.MaxSize - player.Wardrobe.Size <= 0)
            {
                BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Prompt);
                popup.MainText.text = ScriptLocalization.GUIGenericText.gui_t_notEnoughRoom;
                popup.Button1Text.text = ScriptLocalization.GUI___Buttons.gui_b_ok;
            }
            else
            {
                // Any nonzero gem price makes this a gem purchase, and the cash price is then
                // ignored. For example, Gems 5 and Cash 200 charges 5 gems.
                bool itemCostsGems = item.ItemTemplate.Gems != 0;
                bool playerHasResource;
                Action<int> removeResourceAction;
                int cost;

                if (itemCostsGems)
                {
                    removeResourceAction = player.RemoveGems;
                    cost = item.ItemTemplate.Gems;
                    playerHasResource = player.HasGems(cost);
                }
                else
                {
                    removeResourceAction = player.RemoveCash;
                    cost = item.ItemTemplate.Cash;
                    playerHasResource = player.HasCash(cost);
                }

                if (!playerHasResource)
                {
                    if (itemCostsGems)
                    {
                        OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_Item);
                    }
                    else
                    {
                        OutOfResourcesPopup.Create(OutOfResourceType.Cash, Spending.OutOfCash_Item);
                    }
                }
                else
                {
                    // The resource is removed, the item is added and changes are synced.
                    // GetLastItem is then read right after AddItem to obtain the newly bought copy
                    // for the purchase event and QuickshoppedItems.
                    removeResourceAction(cost);

                    player.Wardrobe.AddItem(item.ItemTemplate);
                    int queueSize;
                    SyncManager.SyncChanges(out queueSize);
                    UserItem boughtItem = player.Wardrobe.GetLastItem();
                    EventManager.Instance.Trigger(new ItemPurchase(boughtItem));

                    BasicPopup popup = PopupManager.Instance.CreatePopup(PopupType.Banner);
                    popup.MainText.text = string.Format(ScriptLocalization.GUI___Notifications.gui_n_itemBought);

                    // Refreshes the store buttons so they reflect the new purchase.
                    ButtonScrollView.UpdateButtonStoreInfo();

                    UpdateStoreText();

                    if (!QuickshoppedItems.Contains(boughtItem))
                    {
                        QuickshoppedItems.Add(boughtItem);
                    }

                    EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Store));
                }
            }
        }
    }
}
