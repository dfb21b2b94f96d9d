/*
 * Builds and maintains a scrollable shop list of purchase buttons: gem packs bought through in-app
 * purchase, optional VIP packs and cash packs paid for with gems, and a rewarded-ad button that
 * grants free gems. Setup spawns the rows in a fixed order (gem packs, VIP packs, ad button, cash
 * packs) and then sizes the scroll content, while Shutdown despawns every row and clears the
 * lookup tables. A spawned limited or first-time offer can hide a regular gem pack that matches
 * it. Once per second Update drops offer rows whose offer is no longer spawned and restores the
 * hidden pack in the same row. A "DisplayStatChange" subscription maps positive cash or gem gains
 * back to a package, marks matching offers purchased and fires a particle effect from that
 * package's row.
 */
namespace Fashionista.GUI.Widgets
{
    using System;
    using System.Collections.Generic;
    using Fashionista.Events;
    using Fashionista.Game;
    using Fashionista.GUI.Buttons;
    using Fashionista.GUI.Helpers;
    using Fashionista.GUI.Popups;
    using Fashionista.Helpers;
    using Fashionista.Metrics;
    using Fashionista.Offer;
    using Fashionista.Onboarding;
    using Fashionista.Packages;
    using Fashionista.Users;
    using Foundation.Events;
    using Foundation.GUI;
    using I2.Loc;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// Shop widget whose rows are pooled BuyResourceButtons parented under ButtonGrid; row order
    /// equals spawn order, since each button is appended as the last child.
    /// </summary>
    public class GUIBuyResourcesWidget : GUIWidgetBase
    {
        public RectTransform ButtonGrid;
        public ScrollRect ScrollRect;
        public Button BackgroundButton;
        /// <summary>
        /// Inspector list copied into iconByPackageId by Setup; duplicate Ids make Dictionary.Add
        /// throw there.
        /// </summary>
        public ResourceIcons[] Icons;

        /// <summary>
        /// Package id to icon; packages without an entry get a null icon in SetupButton.
        /// </summary>
        public Dictionary<int, WebpAsset> iconByPackageId = new Dictionary<int, WebpAsset>();
        /// <summary>
        /// Row transform per package, used by OnStatChange as the particle origin; SetupButton uses
        /// Add, so the same package cannot hold two rows at once.
        /// </summary>
        private Dictionary<PackageTemplate, Transform> packagePositions = new Dictionary<PackageTemplate, Transform>();
        /// <summary>
        /// Rows that show a limited offer, polled by UpdateLimitedOffers to remove them once the
        /// offer leaves the Spawned state.
        /// </summary>
        private Dictionary<BuyResourceButton, LimitedOffer> limitedOffers = new Dictionary<BuyResourceButton, LimitedOffer>();
        private Dictionary<BuyResourceButton, FirstTimeOffer> firstTimeOffers = new Dictionary<BuyResourceButton, FirstTimeOffer>();
        /// <summary>
        /// Key is the offer's package and value is the regular gem pack it hid; a limited-offer row
        /// displays the hidden pack's price.
        /// </summary>
        private Dictionary<PackageTemplate, PackageTemplate> replacementByLimitedOffer = new Dictionary<PackageTemplate, PackageTemplate>();
        /// <summary>
        /// Same pairing for first-time offers; here the row displays the hidden pack's gem quantity
        /// instead of its price.
        /// </summary>
        private Dictionary<PackageTemplate, PackageTemplate> replacementByFirstTimeOffer = new Dictionary<PackageTemplate, PackageTemplate>();
        /// <summary>
        /// Every row this widget spawned, so Shutdown can return them to the GUIManager pool.
        /// </summary>
        private List<BuyResourceButton> spawnedButtons = new List<BuyResourceButton>();
        private Player player;
        private float scrollViewWidth;
        /// <summary>
        /// Preferred height of the most recently spawned row; CalculateScrollRectSize assumes every
        /// row has this height.
        /// </summary>
        private float scrollviewItemHeight;
        /// <summary>
        /// Seconds accumulated since the last offer check in Update.
        /// </summary>
        private float timer;

        /// <summary>
        /// Rows are added in call order, so gem packs come first, then VIP packs if showVIP is set,
        /// then the ad button, then cash packs; vipCallback is passed on to SetupVIPButton.
        /// </summary>
        public void Setup(Action<User, string, UnityAction> vipCallback, bool showVIP)
        {
            player = UserManager.LocalPlayer;

            // Read before any row exists and passed to every SetButton call as the row width.
            scrollViewWidth = ScrollRect.content.rect.width;

            // Icons for purchased packages
            for (int i = 0; i < Icons.Length; i++)
            {
                ResourceIcons spec = Icons[i];
                this.iconByPackageId.Add(spec.Id, spec.Asset);
            }

            // Gem packs go first, and their filter fills both replacement tables before any gem
            // row is set up, so offer rows can already show the hidden pack's price or quantity.
            SetupGemPackButtons();

            if (showVIP)
            {
                PackageTemplate[] vipPacks = PackageManager.Instance.PackagesByType(PackageType.VIP);
                // VIP packs are listed from cheapest to most expensive, and inactive ones are
                // skipped.
                Array.Sort(vipPacks, (x, y) => x.CostInCents.CompareTo(y.CostInCents));
                for (int i = 0; i < vipPacks.Length; ++i)
                {
                    PackageTemplate vipPack = vipPacks[i];
                    if (vipPack.IsInactive)
                    {
                        continue;
                    }
                    SetupVIPButton(vipPack, this.TryBuyVIP, vipCallback, vipPack.IsPopular, vipPack.IsOnSale);
                }
            }

            // Ad button
            this.SetupAdButton();

            PackageTemplate[] cashPacks = PackageManager.Instance.PackagesByType(PackageType.CashPack);
            // Cash packs are ordered by amount, not by cost, ascending.
            Array.Sort(cashPacks, (x, y) => x.Quantity.CompareTo(y.Quantity));

            for (int i = 0; i < cashPacks.Length; ++i)
            {
                PackageTemplate cashPack = cashPacks[i];
                if (cashPack.IsInactive)
                {
                    continue;
                }
                this.AddButton(cashPack, this.TryBuyCash, cashPack.IsPopular, cashPack.IsOnSale);
            }

            // Content height is computed once every row has been parented to ButtonGrid.
            CalculateScrollRectSize();

            // Paired with the Unsubscribe in Shutdown, so gain effects are only produced while the
            // widget is set up.
            EventManager.Instance.Subscribe("DisplayStatChange", this.OnStatChange);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetEnter, WidgetName));
        }

        /// <summary>
        /// Returns every recorded row to the pool and empties the offer, replacement and position
        /// tables before the base shutdown runs.
        /// </summary>
        public override void Shutdown()
        {
            var l = spawnedButtons.Count;
            for (int i = 0; i < l; i++)
            {
                GUIManager.Instance.DespawnResetable(spawnedButtons[i]);
            }
            spawnedButtons.Clear();
            limitedOffers.Clear();
            replacementByLimitedOffer.Clear();
            firstTimeOffers.Clear();
            replacementByFirstTimeOffer.Clear();
            packagePositions.Clear();

            EventManager.Instance.Unsubscribe("DisplayStatChange", this.OnStatChange);
            EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetExit, WidgetName));
            base.Shutdown();
        }

        /// <summary>
        /// Throttles offer checks to about once per second; the timer resets to zero rather than
        /// subtracting, so frames of 0.6 s and 0.6 s trigger a check at 1.2 s and the next one
        /// comes a full second later.
        /// </summary>
        private void Update()
        {
            timer += Time.deltaTime;
            if (timer < 1.0f) return;
            timer = 0;

            this.UpdateLimitedOffers();
            this.UpdateFirstTimeOffers();
        }

        /// <summary>
        /// Offer rows are first collected into a list because removing entries from limitedOffers
        /// while enumerating it would throw.
        /// </summary>
        private void UpdateLimitedOffers()
        {
            // Remove expired or purchased limited offer buttons, spawn already known ones in replacement dict, update timers
            List<KeyValuePair<BuyResourceButton, LimitedOffer>> toRemove = new List<KeyValuePair<BuyResourceButton, LimitedOffer>>();
            foreach (var limitedOffer in limitedOffers)
            {
                if (limitedOffer.Value.State != LimitedOfferState.Spawned)
                {
                    toRemove.Add(limitedOffer);
                }
                else
                {
                    // Still-spawned offers only get their countdown display refreshed.
                    limitedOffer.Key.LimitedOffer.UpdateTimeleft();
                }
            }

            if (toRemove.Count > 0)
            {
                for (int i = toRemove.Count - 1; i >= 0; i--)
                {
                    KeyValuePair<BuyResourceButton, LimitedOffer> offer = toRemove[i];
                    BuyResourceButton button = offer.Key;
                    PackageTemplate package = offer.Value.Package;

                    // check if used for replacement
                    PackageTemplate replacement;
                    // If this offer had hidden a regular pack, that pack gets a fresh plain gem
                    // row. The new row is appended last and then moved to the offer row's sibling
                    // index, taking over its slot.
                    if (replacementByLimitedOffer.TryGetValue(package, out replacement))
                    {
                        var newButton = this.AddButton(replacement, this.BuyGems, replacement.IsPopular, replacement.IsOnSale);
                        // The index is read from the old row before it is despawned further down.
                        newButton.transform.SetSiblingIndex(button.transform.GetSiblingIndex());
                        replacementByLimitedOffer.Remove(package);
                    }

                    spawnedButtons.Remove(button);
                    limitedOffers.Remove(button);
                    // The offer package's position entry goes away; the replacement's own entry
                    // was just added by AddButton.
                    packagePositions.Remove(package);

                    GUIManager.Instance.DespawnResetable(button);
                }

                // Rows may have been removed or swapped, so the content height is recomputed once
                // per batch.
                CalculateScrollRectSize();
            }
        }

        /// <summary>
        /// Mirrors UpdateLimitedOffers for first-time offers, except that spawned first-time offers
        /// have no countdown to refresh.
        /// </summary>
        private void UpdateFirstTimeOffers()
        {
            // Remove expired or purchased first time offer buttons
            List<KeyValuePair<BuyResourceButton, FirstTimeOffer>> toRemove = new List<KeyValuePair<BuyResourceButton, FirstTimeOffer>>();
            foreach (var firstTimeOffer in firstTimeOffers)
            {
                if (firstTimeOffer.Value.State != FirstTimeOfferState.Spawned)
                {
                    toRemove.Add(firstTimeOffer);
                }
            }

            if (toRemove.Count > 0)
            {
                for (int i = toRemove.Count - 1; i >= 0; i--)
                {
                    KeyValuePair<BuyResourceButton, FirstTimeOffer> offer = toRemove[i];
                    BuyResourceButton button = offer.Key;
                    PackageTemplate package = offer.Value.Package;

                    // check if used for replacement
                    PackageTemplate replacement;
                    // A hidden regular pack returns at the same position, as for limited offers.
                    if (replacementByFirstTimeOffer.TryGetValue(package, out replacement))
                    {
                        var newButton = this.AddButton(replacement, this.BuyGems, replacement.IsPopular, replacement.IsOnSale);
                        newButton.transform.SetSiblingIndex(button.transform.GetSiblingIndex());
                        replacementByFirstTimeOffer.Remove(package);
                    }

                    spawnedButtons.Remove(button);
                    firstTimeOffers.Remove(button);
                    packagePositions.Remove(package);

                    GUIManager.Instance.DespawnResetable(button);
                }

                CalculateScrollRectSize();
            }
        }

        /// <summary>
        /// Only the height changes: (row height + spacing) × child count + top padding. For
        /// example, rows of 120, spacing 10, 8 children and padding 20 give 130 × 8 + 20 = 1060.
        /// </summary>
        private void CalculateScrollRectSize()
        {
            var layoutGroup = this.ButtonGrid.GetComponent<VerticalLayoutGroup>();
            this.ScrollRect.content.sizeDelta = 
                new Vector2(this.ScrollRect.content.sizeDelta.x,
                            (this.scrollviewItemHeight + layoutGroup.spacing)*this.ButtonGrid.childCount + layoutGroup.padding.top);
        }

        /// <summary>
        /// Spawns a row from the pool, parents it without keeping world position so the vertical
        /// layout places it, then fills it; the row is returned so callers can reorder it.
        /// </summary>
        private BuyResourceButton AddButton(PackageTemplate package, UnityAction<PackageTemplate> callback, bool popular, bool special = false)
        {
            BuyResourceButton newRButton = GUIManager.Instance.SpawnResourceButton();
            spawnedButtons.Add(newRButton);
            scrollviewItemHeight = newRButton.LayoutElement.preferredHeight;
            newRButton.transform.SetParent(ButtonGrid, false);
            SetupButton(newRButton, package, callback, popular, special);
            return newRButton;
        }

        /// <summary>
        /// Registers the row's position, picks the label text for gem or cash packs, and wires the
        /// click to callback plus a ButtonClicked event.
        /// </summary>
        private void SetupButton(BuyResourceButton button, PackageTemplate package, UnityAction<PackageTemplate> callback, bool popular, bool special)
        {
            this.packagePositions.Add(package, button.transform);
            // Used only for non-gem packs, where the price label is this value in gems.
            int packagePrice = PackageManager.Instance.CostByPackage(package);
            int quantity = package.Quantity;

            WebpAsset icon = null;
            this.iconByPackageId.TryGetValue(package.PackageId, out icon);

            if (package.Type == PackageType.GemPack)
            {
                // Gem packs show the store IAP price string instead of a gem cost.
                string priceStr = PackageManager.Instance.PackageIAPCost(package);

                if (package.IsLimitedOffer)
                {
                    var offers = OfferManager.Instance.LimitedOffers;
                    // The offer is matched by PackageId; if none is found, the row is shown as an
                    // ordinary gem pack with no offer tracking.
                    var offer = Array.Find(offers, x => x.PackageId == package.PackageId);

                    if (offer != null)
                    {
                        this.limitedOffers.Add(button, offer);
                        button.LimitedOffer.SetupLimited(offer.PackageId, priceStr, offer.DespawnTime);
                        // Visited is called each time an offer row is set up, including when a
                        // widget is opened again.
                        offer.Visited();

                        // if is used as a replacement than we need to print its price instead
                        PackageTemplate replacement;
                        if (this.replacementByLimitedOffer.TryGetValue(package, out replacement))
                        {
                            // The row shows the hidden regular pack's price in the main price
                            // slot, while SetupLimited receives the offer's own price.
                            priceStr = PackageManager.Instance.PackageIAPCost(replacement);
                        }
                    }
                }
                else if (package.IsFirstTimeOffer)
                {
                    var offers = OfferManager.Instance.FirstTimeOffers;
                    var offer = Array.Find(offers, x => x.PackageId == package.PackageId);

                    if (offer != null)
                    {
                        this.firstTimeOffers.Add(button, offer);
                        // The offer's own quantity goes to the first-time overlay, while the main
                        // label may be switched to the hidden pack's quantity below.
                        button.FirstTimeOffer.SetupFirstTime(offer.PackageId, package.Quantity.ToString(), offer.DespawnTime);
                        offer.Visited();

                        // if is used as a replacement than we need to print its number of gems
                        PackageTemplate replacement;
                        if (this.replacementByFirstTimeOffer.TryGetValue(package, out replacement))
                        {
                            quantity = replacement.Quantity;
                        }
                    }
                }

                // The label is the quantity followed by the gems markup tag, for example "500 x"
                // plus the tag when quantity is 500.
                button.SetButton(icon, quantity + " x <quad class=\"gems\">", priceStr, ScriptLocalization.GUIGenericText.gui_t_buy, () =>
                    {
                        callback(package);
                        // Gem rows report the BuyResource click with the Gold parameter.
                        EventManager.Instance.Trigger(new ButtonClicked(ButtonType.BuyResource, (int)ButtonTypeParams.ButtonParamsBuyResource.Gold));
                    }, scrollViewWidth, popular, special);
            }
            else
            {
                // Cash rows are priced in gems, using the cost from CostByPackage.
                string label = packagePrice + "<quad class=\"gems\">";
                button.SetButton(icon, quantity + " x <quad class=\"cash\">", label, ScriptLocalization.GUIGenericText.gui_t_buy, () =>
                    {
                        callback(package);
                        EventManager.Instance.Trigger(new ButtonClicked(ButtonType.BuyResource, (int)ButtonTypeParams.ButtonParamsBuyResource.Cash));
                    }, scrollViewWidth, popular, special);
            }
        }

        /// <summary>
        /// A childIndex of 0 means "append last", because CreateAdButton only moves the row for
        /// non-zero values. The daily placement is preferred over the small one, and no row is
        /// created when neither is ready.
        /// </summary>
        private void SetupAdButton(int childIndex = 0)
        {
            if (!AdHelper.RewardedAdsAvailable)
            {
                return;
            }

            if (AdHelper.IsPlacementReady(AdHelper.DailyPlacementName))
            {
                this.CreateAdButton(AdHelper.DailyPlacementReward, AdHelper.DailyPlacementName, childIndex);
            }
            else if (AdHelper.IsPlacementReady(AdHelper.SmallPlacementName))
            {
                this.CreateAdButton(AdHelper.SmallPlacementReward, AdHelper.SmallPlacementName, childIndex);
            }
        }

        /// <summary>
        /// The ad row has no icon, shows the placement's gem reward with the "free" price text, and
        /// is never marked popular.
        /// </summary>
        private void CreateAdButton(int gems, string placementName, int childIndex)
        {
            BuyResourceButton adButton = GUIManager.Instance.SpawnAdButton();
            spawnedButtons.Add(adButton);
            scrollviewItemHeight = adButton.LayoutElement.preferredHeight;
            adButton.transform.SetParent(this.ButtonGrid, false);
            if (childIndex != 0)
            {
                adButton.transform.SetSiblingIndex(childIndex);
            }

            adButton.SetButton(null,  gems + " x <quad class=\"gems\">", ScriptLocalization.GUIGenericText.gui_t_free, ScriptLocalization.GUIGenericText.gui_t_ad, () => this.PlayAdForGems(adButton, placementName), scrollViewWidth, false);
        }

        /// <summary>
        /// Readiness is checked again at click time; if the placement is not ready, an alert opens
        /// and the row stays as it is.
        /// </summary>
        private void PlayAdForGems(BuyResourceButton button, string placementName)
        {
            if (!AdHelper.IsPlacementReady(placementName))
            {
                var popup = PopupManager.Instance.CreatePopup(PopupType.Alert);
                popup.MainText.text = ScriptLocalization.GUI___Popups.gui_p_adError;
                return;
            }

            // After the ad, CheckAdButton decides whether this row can stay.
            AdHelper.SetupAndShowPlacement(placementName, () => this.CheckAdButton(button, placementName), true);
        }

        /// <summary>
        /// A row whose placement is still ready is kept. Otherwise it is replaced at the same
        /// sibling index by whichever placement is ready, or removed if none is. A row at index 0
        /// is respawned last, because 0 means append.
        /// </summary>
        private void CheckAdButton(BuyResourceButton button, string placement)
        {
            bool notReady = !AdHelper.IsPlacementReady(placement);
            if (notReady)
            {
                int childIndex = button.transform.GetSiblingIndex();
                GUIManager.Instance.DespawnResetable(button);
                this.SetupAdButton(childIndex);

                CalculateScrollRectSize();
            }
        }

        /// <summary>
        /// Filters the gem pack list into visible rows and records which regular packs are hidden
        /// behind offers, then adds the rows ordered by cost.
        /// </summary>
        private void SetupGemPackButtons()
        {
            List<PackageTemplate> packages = new List<PackageTemplate>();
            PackageTemplate[] gemPacks = PackageManager.Instance.PackagesByType(PackageType.GemPack);
            packages.AddRange(gemPacks);

            // These locals hide the fields of the same name; they are the OfferManager arrays, not
            // the widget's row tables.
            var limitedOffers = OfferManager.Instance.LimitedOffers;
            var firstTimeOffers = OfferManager.Instance.FirstTimeOffers;
            packages.RemoveAll(gemPack =>
            {
                // remove inactive packages
                if (gemPack.IsInactive)
                {
                    return true;
                }
                // remove time offers that is not spawned
                else if (gemPack.IsLimitedOffer)
                {
                    // An offer pack is kept only when an offer with the same package id exists and
                    // is in the Spawned state.
                    var offer = Array.Find(limitedOffers, offer2 => offer2.Package.PackageId == gemPack.PackageId);
                    if (offer == null || offer.State != LimitedOfferState.Spawned)
                    {
                        return true;
                    }
                }
                // remove first time offers that is not spawned
                else if (gemPack.IsFirstTimeOffer)
                {
                    var offer = Array.Find(firstTimeOffers, offer2 => offer2.Package.PackageId == gemPack.PackageId);
                    if (offer == null || offer.State != FirstTimeOfferState.Spawned)
                    {
                        return true;
                    }
                }
                else
                {
                    // check for limited and first time offers and replace the package with an existing offer
                    LimitedOffer limitedOffer =
                        Array.Find(limitedOffers, offer => !offer.Package.IsInactive && offer.State == LimitedOfferState.Spawned && offer.PackageId != gemPack.PackageId && offer.Package.Quantity == gemPack.Quantity);
                    if (limitedOffer != null)
                    {
                        // The indexer overwrites, so if two regular packs match one offer, only
                        // the later one is recorded for restoring, and the earlier one stays
                        // hidden.
                        replacementByLimitedOffer[limitedOffer.Package] = gemPack;
                        return true;
                    }

                    FirstTimeOffer firstTimeOffer =
                        Array.Find(firstTimeOffers, offer => offer.Package != null && !offer.Package.IsInactive && offer.State == FirstTimeOfferState.Spawned && offer.Package.AndroidProductId == gemPack.AndroidProductId);
                    if (firstTimeOffer != null)
                    {
                        replacementByFirstTimeOffer[firstTimeOffer.Package] = gemPack;
                        return true;
                    }
                }

                return false;
            });

            // order by cost
            packages.Sort((x, y) => x.CostInCents.CompareTo(y.CostInCents));

            // Rows are appended in cost order, after RemoveAll has already filled the replacement
            // tables.
            for (int i = 0; i < packages.Count; ++i)
            {
                PackageTemplate gemPack = packages[i];
                this.AddButton(gemPack, this.BuyGems, gemPack.IsPopular, gemPack.IsOnSale);
            }
        }

        /// <summary>
        /// Only starts the in-app purchase; this method changes no widget state.
        /// </summary>
        private void BuyGems(PackageTemplate package)
        {
            PackageManager.Instance.PurchaseIAPPackage(package);
        }

        /// <summary>
        /// The row label is "+" followed by the VIP badge text, priced in gems; the click passes
        /// this pack and its row to tryBuyVIP.
        /// </summary>
        private void SetupVIPButton(PackageTemplate vipPack, Action<PackageTemplate, BuyResourceButton> tryBuyVIP, Action<User, string, UnityAction> previewWidget, bool isPopular, bool isOnSale)
        {
            BuyResourceButton vipButton = GUIManager.Instance.SpawnVIPButton();
            spawnedButtons.Add(vipButton);
            vipButton.transform.SetParent(this.ButtonGrid, false);
            vipButton.SetButton(null, "+" + ScriptLocalization.GUIGenericText.gui_t_vip_badge, vipPack.CostGems + "<quad class=\"gems\">", ScriptLocalization.GUIGenericText.gui_t_buy, () => tryBuyVIP(vipPack, vipButton), scrollViewWidth, false);
            var modelAvatar = vipButton.GetComponentInChildren<ModelAvatar>();
            // The avatar child is optional; Unity's object-to-bool conversion treats a missing or
            // destroyed component as false.
            if (modelAvatar)
            {
                modelAvatar.SetPicture(UserManager.LocalPlayer);
            }
        }

        /// <summary>
        /// The gem balance is checked when the prompt opens; the confirm handler deducts gemCost
        /// without checking again.
        /// </summary>
        private void TryBuyVIP(PackageTemplate vipPack, BuyResourceButton button)
        {
            int gemCost = vipPack.CostGems;
            if (player.HasGems(gemCost))
            {
                int amount = vipPack.Quantity;
                BasicPopup popup = PromptPopup.Create(string.Format("{0} VIP {1} {2}", ScriptLocalization.GUIGenericText.gui_t_buy, ScriptLocalization.GUIGenericText.gui_t_for, gemCost + "<quad class=\"gems\">"),
                    ScriptLocalization.GUIGenericText.gui_t_buy,
                    null,
                    true);
                popup.Button1.onClick.AddListener(() =>
                    {
                        EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Customization, (int)ButtonTypeParams.ButtonParamsCustomization.Buy));
                        // The presentation change is queued before the player's gems are removed
                        // and VIP is added.
                        PresentationManager.Instance.Enqueue(PlayerDataStat.Gems, -gemCost);
                        player.RemoveGems(gemCost);
                        player.AddVIP(amount);
                        PackageManager.Instance.PurchasePackage(vipPack);
                        // A bought VIP row is despawned right away and the content height
                        // recomputed.
                        GUIManager.Instance.DespawnResetable(button);
                        CalculateScrollRectSize();
                    });
            }
            else
            {
                var popUp = OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_VIP);
                // The list scrolls to normalized (0, 0), its bottom-left end.
                popUp.Button1.onClick.AddListener(() => ScrollRect.normalizedPosition = Vector2.zero);
            }
        }

        private void TryBuyCash(PackageTemplate cashPack)
        {
            int gemCost = cashPack.CostGems;
            if (player.HasGems(gemCost))
            {
                int amount = cashPack.Quantity;
                // The localized format receives the cash amount as {0} and the gem cost as {1}.
                BasicPopup popup = PromptPopup.Create(string.Format(ScriptLocalization.GUI___Popups.gui_p_gemsToCash, amount, gemCost),
                    ScriptLocalization.GUIGenericText.gui_t_buy,
                    null,
                    true);

                popup.Button1.onClick.AddListener(() =>
                    {
                        EventManager.Instance.Trigger(new ButtonClicked(ButtonType.Customization, (int)ButtonTypeParams.ButtonParamsCustomization.Buy));
                        PresentationManager.Instance.Enqueue(PlayerDataStat.Gems, -gemCost);
                        // Gem loss and cash gain are both queued for presentation before the
                        // player data changes.
                        PresentationManager.Instance.Enqueue(PlayerDataStat.Cash, amount);
                        player.RemoveGems(gemCost);
                        player.AddCash(amount);
                        PackageManager.Instance.PurchasePackage(cashPack);
                    });
            }
            else
            {
                var popUp = OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_CashPack);
                popUp.Button1.onClick.AddListener(() => ScrollRect.normalizedPosition = Vector2.zero);
            }
        }

        /// <summary>
        /// Reacts to positive stat gains by finding a package whose quantity equals the gained
        /// value, so any gain of exactly that size matches the first such pack, whatever caused it.
        /// </summary>
        private void OnStatChange(EventBase eventInstance)
        {
            DisplayStatChange statChange = eventInstance as DisplayStatChange;
            // Zero or negative changes are spending or no-ops and produce no effect.
            if (statChange.Value <= 0)
            {
                return;
            }
            PackageTemplate package = null;
            TriggerParticle.Effects particleEffect;
            switch (statChange.Stat)
            {
                case PlayerDataStat.Cash:
                {
                    PackageTemplate[] packages = PackageManager.Instance.PackagesByType(PackageType.CashPack);
                    package = Array.Find(packages, x => x.Quantity == statChange.Value);
                    particleEffect = TriggerParticle.Effects.CashGain;
                    if (package == null) return;
                    break;
                }
                case PlayerDataStat.Gems:
                {
                    PackageTemplate[] packages = PackageManager.Instance.PackagesByType(PackageType.GemPack);
                    package = Array.Find(packages, x => x.Quantity == statChange.Value);
                    particleEffect = TriggerParticle.Effects.GemsGain;
                    if (package == null) return;

                    // if this is a limited offer than we need to mark it as Purchased
                    var offers = OfferManager.Instance.LimitedOffers;
                    // The matching offer is marked purchased; Update removes offer rows whose
                    // state is no longer Spawned.
                    var offer = Array.Find(offers, x => x.PackageId == package.PackageId);
                    if (offer != null)
                    {
                        offer.Purchased();
                    }

                    // if this is a first time offer than disable it
                    var firstTimeOffers = OfferManager.Instance.FirstTimeOffers;
                    var firstTimeOffer = Array.Find(firstTimeOffers, x => x.PackageId == package.PackageId);
                    if (firstTimeOffer != null)
                    {
                        firstTimeOffer.Purchased();
                    }
                    break;
                }
                default:
                    return;
            }

            Transform pos;
            Vector3 particleStartPos = Vector3.zero;
            // The particle starts at the package's row when one is shown, otherwise at
            // Vector3.zero.
            if (packagePositions.TryGetValue(package, out pos))
            {
                particleStartPos = pos.position;
            }

            EventManager.Instance.Trigger(new TriggerParticle(particleEffect, particleStartPos));
        }

        [Serializable]
        public class ResourceIcons
        {
            public int Id;
            public WebpAsset Asset;
        }
    }
}
