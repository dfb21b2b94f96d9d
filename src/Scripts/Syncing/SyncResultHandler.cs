/*
 * Applies the server's answer to a sync request to the local player's state. ProcessSyncResult
 * walks each purchase list in turn, then registered collections, then removed ones. Where the
 * server accepted a change, it records server IDs or fires purchase events; where it rejected one,
 * it undoes the local change and refunds gems, stars or cash. Results flagged
 * ResourceVersionOutdated are taken out of their list and queued in outdatedItems instead. That
 * queue lives on the handler across calls until ClearOutdatedItems is called, and its size decides
 * whether ProcessSyncResult reports Ok or ErrorsOccured.
 */
using System;
using System.Collections.Generic;
using Backend.Assets;
using Backend.Requests;
using Backend.Serialization;
using Foundation.Events;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Packages;
using Fashionista.PlayerResources;
using Fashionista.Syncing.Internal;
using Fashionista.Users;
using UnityEngine;
using Apartment = Backend.Requests.UserSyncResultData.PlayerPurchases.Apartment;
using ApartmentBackground = Backend.Requests.UserSyncResultData.PlayerPurchases.ApartmentBackground;
using Booster = Backend.Requests.UserSyncResultData.PlayerPurchases.Booster;
using CollectionSlot = Backend.Requests.UserSyncResultData.PlayerPurchases.CollectionSlot;
using Item = Backend.Requests.UserSyncResultData.PlayerPurchases.Item;
using LookSlot = Backend.Requests.UserSyncResultData.PlayerPurchases.LookSlot;
using Package = Backend.Requests.UserSyncResultData.PlayerPurchases.Package;
using Preset = Backend.Requests.UserSyncResultData.PlayerPurchases.Preset;
using PresetTemplate = Fashionista.Assets.PresetTemplate;
using OutfitCollectionSlot = Fashionista.Collections.PlayerCollectionSlot;


namespace Fashionista.Syncing
{
    public class SyncResultHandler : ISyncResultModule
    {
        /// <summary>
        /// Outdated purchases from every ProcessSyncResult call are added here and kept until
        /// ClearOutdatedItems runs, so a later call still reports ErrorsOccured if the queue was
        /// not cleared.
        /// </summary>
        private List<SyncPurchaseBase> outdatedItems = new List<SyncPurchaseBase>();

        #region Public API
        public SyncResultHandler()
        {
        }

        /// <summary>
        /// Returns the live list, not a copy; changes the caller makes to it affect the handler's
        /// own queue.
        /// </summary>
        public List<SyncPurchaseBase> GetOutdatedItems()
        {
            return this.outdatedItems;
        }

        public void ClearOutdatedItems()
        {
            outdatedItems.Clear();
        }
        #endregion

        #region Private API
        /// <summary>
        /// Loops backwards because outdated entries are removed from the caller's list with
        /// RemoveAt; going from the end means that removal never shifts an entry that has not been
        /// visited yet.
        /// </summary>
        private void ProcessItems(List<Item> items, Player player)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var result = items[i];
                // The lookup runs before the error check, so an outdated result for an item
                // missing from the wardrobe is only logged and stays in the list.
                var playerItem = player.Wardrobe.GetItem(result.ClientId);
                if (playerItem == null)
                {
                    Debug.LogErrorFormat("[SyncResultHandler:ProcessSyncResult]: Could not find wardrobe item with ClientID: {0}", result.ClientId);
                    continue;
                }

                // Success only copies the server ID onto the local item data; nothing else
                // changes.
                if (result.Error == BackendError.None)
                {
                    playerItem.ItemData.ServerID = result.ServerId;
                    continue;
                }

                // Outdated items are queued by their client ID and dropped from the result list,
                // so they are neither confirmed nor rolled back here.
                if (result.Error == BackendError.ResourceVersionOutdated)
                {
                    outdatedItems.Add(new SyncPurchase(SyncPurchaseType.Item, playerItem.ItemData.ClientID));
                    items.RemoveAt(i);
                    continue;
                }
                // Any other error rolls the purchase back: the item leaves the wardrobe and its
                // template's cash and gem prices are paid back, each only when positive.
                if (playerItem != null)
                {
                    player.Wardrobe.RemoveItem(playerItem);
                    var itemTemplate = playerItem.ItemTemplate;
                    if (itemTemplate.Cash > 0)
                        player.AddCash(itemTemplate.Cash);
                    if (itemTemplate.Gems > 0)
                        player.AddGems(itemTemplate.Gems);
                }
            }
        }

        /// <summary>
        /// Loops forwards with a cached count because nothing is removed from the look slot list.
        /// </summary>
        private void ProcessLookSlots(List<LookSlot> lookSlots, Player player)
        {
            for (int i = 0, count = lookSlots.Count; i < count; ++i)
            {
                var result = lookSlots[i];
                var playerLookSlot = player.GetLookSlot(result.SlotId) as PlayerLookSlot;
                if (playerLookSlot == null)
                {
                    Debug.LogErrorFormat("[SyncResultHandler:ProcessSyncResult]: Could not find LookSlot with ClientID: {0}", result.SlotId);
                    continue;
                }

                // AlreadyOwned means the player really has the slot, so it is kept or unlocked;
                // any other error resets and relocks it.
                if (result.Error != BackendError.None)
                {
                    // If already owned, just restore it
                    if (result.Error == BackendError.AlreadyOwned)
                    {
                        if (playerLookSlot.IsLocked)
                            playerLookSlot.Unlock();
                    }
                    // Else, revert the changes
                    else
                        playerLookSlot.ResetAndLock();
                    
                    // The gem cost is refunded on every error, including AlreadyOwned, whenever it
                    // is positive.
                    if (playerLookSlot.GemCost > 0)
                        player.AddGems(playerLookSlot.GemCost);
                }
            }
        }

        /// <summary>
        /// Same scheme as look slots, but unlocking an AlreadyOwned slot is done through
        /// ClearSlot(false) and any other error resets and relocks the slot.
        /// </summary>
        private void ProcessCollectionSlots(List<CollectionSlot> collectionSlots, Player player)
        {
            for (int i = 0, c = collectionSlots.Count; i < c; ++i)
            {
                var result = collectionSlots[i];
                var playerCollectionSlot = player.GetCollectionSlot(result.SlotId) as PlayerCollectionSlot;
                if (playerCollectionSlot == null)
                {
                    Debug.LogErrorFormat("[SyncResultHandler:ProcessSyncResult]: Could not find CollectionSlot with ClientID: {0}", result.SlotId);
                    continue;
                }

                if (result.Error != BackendError.None)
                {
                    if (result.Error == BackendError.AlreadyOwned)
                    {
                        if (playerCollectionSlot.IsLocked)
                            playerCollectionSlot.ClearSlot(false);
                    }
                    else
                        playerCollectionSlot.ResetAndLock();

                    if (playerCollectionSlot.GemCost > 0)
                        player.AddGems(playerCollectionSlot.GemCost);
                }
            }
        }

        /// <summary>
        /// Boosters have no outdated handling: any error just deactivates the booster, whose int
        /// type from the result is cast straight to BoosterType.
        /// </summary>
        private void ProcessBoosters(List<Booster> boosters, Player player)
        {
            for (int i = 0, c = boosters.Count; i < c; ++i)
            {
                var result = boosters[i];
                var boosterManager = player.Boosters;
                if (result.Error != BackendError.None)
                    boosterManager.DeactivateBooster((BoosterType)result.BoosterType);
            }
        }

        /// <summary>
        /// Iterates backwards for the same reason as ProcessItems; outdated presets are removed
        /// from the caller's list.
        /// </summary>
        private void ProcessPresets(List<Preset> presets, Player player)
        {
            for (int i = presets.Count - 1; i >= 0; i--)
            {
                var result = presets[i];
                var wardrobe = player.Wardrobe;
                PresetTemplate preset;
                // The template lookup comes first, so a preset ID unknown to AssetPresetsManager
                // is logged and skipped even if it is outdated.
                if (!AssetPresetsManager.Instance.TryGetPresetItem(result.PresetID, out preset))
                {
                    Debug.LogErrorFormat("[SyncResultHandler:ProcessSyncResult]: Could not find preset with ID: {0}", result.PresetID);
                    continue;
                }

                if (result.Error == BackendError.ResourceVersionOutdated)
                {
                    outdatedItems.Add(new SyncPurchase(SyncPurchaseType.LookPreset, result.PresetID));
                    presets.RemoveAt(i);
                    continue;
                }

                // A rejected preset is taken back out of the wardrobe through the color or the
                // item removal path, depending on the template's kind, with the template's Type
                // and SubType.
                if (result.Error != BackendError.None)
                {
                    if (preset.IsAColorPreset())
                        wardrobe.RemoveColorPreset(preset.Type, preset.SubType, result.PresetID);
                    else
                        wardrobe.RemoveItemPreset(preset.Type, preset.SubType, result.PresetID);
                }
            }
        }

        /// <summary>
        /// Apartment results are queued as SyncApartmentPurchase, which carries both tier and city,
        /// rather than the single-ID SyncPurchase.
        /// </summary>
        private void ProcessApartments(List<Apartment> apartments, Player player)
        {
            for (int i = apartments.Count - 1; i >= 0; i--)
            {
                var result = apartments[i];

                if (result.Error == BackendError.ResourceVersionOutdated)
                {
                    outdatedItems.Add(new SyncApartmentPurchase(result.ApartmentTier, result.CityId));
                    apartments.RemoveAt(i);
                    continue;
                }
                
                // A rejected upgrade drops the player one tier below the reported one, never below
                // zero: a failed tier 3 sets tier 2, and a failed tier 0 stays 0.
                if (result.Error != BackendError.None)
                    player.SetApartmentTier(Math.Max(0, result.ApartmentTier - 1));

            }
        }

        /// <summary>
        /// Backwards loop again, because outdated backgrounds are removed from the caller's list.
        /// </summary>
        private void ProcessApartmentBackgrounds(List<ApartmentBackground> apartments, Player player)
        {
            for (int i = apartments.Count - 1; i >= 0; i--)
            {
                var result = apartments[i];

                if (result.Error == BackendError.ResourceVersionOutdated)
                {
                    outdatedItems.Add(new SyncPurchase(SyncPurchaseType.ApartmentBackground, result.Id));
                    apartments.RemoveAt(i);
                    continue;
                }

                // The rejected background is removed and the player is switched back to
                // PreviousApartmentId as the apartments object reports it after that removal.
                if (result.Error != BackendError.None)
                {
                    var playerApartments = player.Apartments;
                    playerApartments.RemoveApartment(result.Id);
                    player.SetApartmentBackground(playerApartments.PreviousApartmentId);
                }

            }
        }

        /// <summary>
        /// Package info is looked up before the outdated check, so results for unknown packages
        /// only log a warning and stay in the list.
        /// </summary>
        private void ProcessPackages(List<Package> packages, Player player)
        {
            for (int i = packages.Count - 1; i >= 0; i--)
            {
                var result = packages[i];
                var packageInfo = PackageManager.Instance.PackageById(result.PackageID);
                if (packageInfo == null)
                {
                    Debug.LogWarning("[SyncResultHandler] Failed to find package");
                    continue;
                }

                if (result.Error == BackendError.ResourceVersionOutdated)
                {
                    outdatedItems.Add(new SyncPurchase(SyncPurchaseType.Package, result.PackageID));
                    packages.RemoveAt(i);
                    continue;
                }

                // A rejected package refunds its price and takes back the granted quantity: cash
                // and energy packs return CostGems, runway tickets return CostStars. Other package
                // types are left untouched.
                if (result.Error != BackendError.None)
                {
                    if (packageInfo.Type == PackageType.CashPack)
                    {
                        player.AddGems(packageInfo.CostGems);
                        player.RemoveCash(packageInfo.Quantity);
                    }
                    else if (packageInfo.Type == PackageType.EnergyPack)
                    {
                        player.AddGems(packageInfo.CostGems);
                        player.RemoveEnergyRefills(packageInfo.Quantity);
                    }
                    else if (packageInfo.Type == PackageType.RunwayTicket)
                    {
                        player.AddStars(packageInfo.CostStars);
                        player.RemoveRunwayTickets(packageInfo.Quantity);
                    }
                }
                else
                {
                    // On success only a ResourcePurchase event is fired with the package quantity;
                    // the resources themselves are not granted here.
                    if (packageInfo.Type == PackageType.CashPack)
                    {
                        EventManager.Instance.Trigger(new ResourcePurchase(Metrics.PlayerResource.Cash, packageInfo.Quantity));
                    }
                    else if (packageInfo.Type == PackageType.EnergyPack)
                    {
                        EventManager.Instance.Trigger(new ResourcePurchase(Metrics.PlayerResource.EnergyRefill, packageInfo.Quantity));
                    }
                    else if (packageInfo.Type == PackageType.RunwayTicket)
                    {
                        EventManager.Instance.Trigger(new ResourcePurchase(Metrics.PlayerResource.RunwayTicket, packageInfo.Quantity));
                    }
                }

            }
        }

        /// <summary>
        /// A null array means there is nothing to register and returns at once.
        /// </summary>
        private void ProcessRegisteredCollections(UserSyncResultData.PlayerRegistrations.Collection[] collections, Player player)
        {
            if (collections == null)
                return;

            for (int i = 0; i < collections.Length; i++)
            {
                var collection = collections[i];
                var collectionSlot = player.GetCollectionByClientId(collection.ClientId) as PlayerCollectionSlot;
                if (collectionSlot == null)
                {
                    Debug.LogErrorFormat("[SyncResultHandler:ProcessSyncResult]: Could not find Collection with ClientID: {0}", collection.ClientId);
                    continue;
                }

                // On success each returned outfit that can be found by client ID in the slot gets
                // its server ID, then the collection gets its own; outfits not found are skipped.
                if(collection.Error == BackendError.None)
                {
                    var outfitsInCollection = collection.Outfits;

                    for (int j = 0; j < outfitsInCollection.Length; j++)
                    {
                        var outfit = collectionSlot.GetOutfitByClientID(outfitsInCollection[j].ClientId) as PlayerOutfit;
                        if (outfit != null)
                            outfit.SetServerID(outfitsInCollection[j].ServerId);
                    }

                    collectionSlot.SetCollectionServerID(collection.ServerId);
                }
                else
                {
                    // A failed registration clears the slot with ClearSlot(false), discarding the
                    // locally created collection.
                    collectionSlot.ClearSlot(false);
                }
            }
        }

        /// <summary>
        /// Matches by server ID and, only when the server confirms the removal, clears that ID to
        /// 0; errors and unknown IDs leave the slot unchanged.
        /// </summary>
        private void ProcessRemovedCollections(Backend.Requests.UserSyncResultData.PlayerRemovals.Collection[] collections, Player player)
        {
            if (collections == null)
                return;

            for (int i = 0; i < collections.Length; i++)
            {
                var collection = collections[i];
                var collectionSlot = player.GetCollectionByServerId(collection.ServerID) as PlayerCollectionSlot;

                if (collectionSlot == null)
                    continue;

                if (collection.Error != BackendError.None)
                    continue;

                collectionSlot.SetCollectionServerID(0);
            }
        }
        #endregion

        #region ISyncResultModule
        /// <summary>
        /// Always works on UserManager.LocalPlayer. The purchase lists are processed in a fixed
        /// order and are edited in place, since outdated entries are removed from result.Purchases.
        /// </summary>
        public SyncProcessResult ProcessSyncResult(UserSyncResultData result)
        {
            var player = UserManager.LocalPlayer;
            var purchaseData = result.Purchases;
            var registrationData = result.Registrations;
            var removalData = result.Removals;


            // Update purchases
            ProcessItems(purchaseData.Items, player);
            // Each purchase kind has its own handler; only items, presets, apartments, backgrounds
            // and packages can add to the outdated queue.
            ProcessLookSlots(purchaseData.LookSlots, player);
            ProcessCollectionSlots(purchaseData.CollectionSlots, player);
            ProcessBoosters(purchaseData.Boosters, player);
            ProcessPresets(purchaseData.Presets, player);
            ProcessApartments(purchaseData.Apartments, player);
            ProcessApartmentBackgrounds(purchaseData.ApartmentBackgrounds, player);
            ProcessPackages(purchaseData.Packages, player);

            // Update registration data
            ProcessRegisteredCollections(registrationData.Collections, player);

            // Handle removed collections
            ProcessRemovedCollections(removalData.Collections, player);

            // Return the process result
            return outdatedItems.Count == 0 ? SyncProcessResult.Ok : SyncProcessResult.ErrorsOccured;
        }
        #endregion
    }
}
