/*
 * Holds one player-owned collection slot: an array of numbered outfits plus the slot and
 * collection records from the base class, with each local change turned into a request on
 * SyncManager.RequestBuilder. CreateCollection builds the outfits and attaches
 * OnOutfitItemsChanged to each, so later item edits report the changed outfit by collection client
 * id. Status changes, clearing, removal and unlocking also queue requests. After loading,
 * Deserialize reattaches the outfit callbacks and Setup must then run: it rebuilds each outfit's
 * item info from the wardrobe, creates collection data if none was loaded and reapplies the
 * Inactive status. currentSetting supplies the gem cost and the inactive flag.
 */
namespace Fashionista.Collections
{
    using Backend.Collections;
    using Backend.Serialization;
    using Fashionista.Game;
    using static Fashionista.Game.GameSettings.PlayerSettings;
    using Fashionista.Syncing;
    using System;
    using UnityEngine;

    public class PlayerCollectionSlot : UserCollectionSlot, IJsonSerializable
    {
        /// <summary>
        /// The collection statuses under the names the restore uses.
        /// </summary>
        public static class CollectionStatusCode
        {
            public const CollectionStatus EMPTY = CollectionStatus.None;
        }

        private CollectionSlotSetting currentSetting;

        public PlayerCollectionSlot()
        {
        }

        /// <summary>
        /// A slot starts as Inactive when its setting says so and as Empty otherwise; the base
        /// constructor creates both the slot data and the collection data with clientId.
        /// </summary>
        public PlayerCollectionSlot(int clientId, CollectionSlotSetting slotSetting)
            : base(clientId, (slotSetting.Inactive) ? CollectionSlotStatus.Inactive : CollectionSlotStatus.Empty)
        {
            currentSetting = slotSetting;
        }

        public int GemCost
        {
            get { return currentSetting.Cost; }
        }

        /// <summary>
        /// Outfits loaded from JSON only carry the wardrobe mapping, so SetupFromWardrobe rebuilds
        /// their cached item info here; an inactive setting overrides whatever slot status was
        /// loaded.
        /// </summary>
        public void Setup(Wardrobe wardrobe)
        {
            if (outfits != null)
            {
                for (var i = 0; i < outfits.Length; i++)
                {
                    var outfit = (PlayerOutfit)outfits[i];
                    outfit.SetupFromWardrobe(wardrobe);
                }
            }

            // Collection data is null when the parameterless constructor was used and Deserialize
            // found no collection entry; it is created here with the slot id as its client id,
            // status 0 and progression 0.
            if (collectionData == null)
                collectionData = new CollectionData(collectionSlotData.SlotId, 0);

            if (currentSetting.Inactive)
            {
                SetCollectionSlotStatus(CollectionSlotStatus.Inactive);
            }
        }

        public void SetCollectionServerID(int id)
        {
            collectionData.ServerId = id;
        }

        public void SetCollectionClientID(int id)
        {
            collectionData.ClientId = id;
        }

        public void SetSlotSetting(CollectionSlotSetting slotSetting)
        {
            currentSetting = slotSetting;
        }

        private void SetCollectionSlotStatus(CollectionSlotStatus slotStatus)
        {
            collectionSlotData.Status = (int)slotStatus;
        }

        /// <summary>
        /// Only a change to Finished with shouldSync set queues a request; every other status is
        /// stored locally only. Launched and Showcased go through here too and are never sent by
        /// this method.
        /// </summary>
        public void SetCollectionStatus(CollectionStatus collectionStatus, bool shouldSync = true)
        {
            if (collectionStatus == CollectionStatus.Finished && shouldSync)
                SyncManager.RequestBuilder.CollectionStatusChanged(collectionData.ClientId);

            collectionData.Status = (int)collectionStatus;
        }

        /// <summary>
        /// A showcased collection is left as it is, so SetReady never moves it back to Finished.
        /// </summary>
        public void SetReady(bool shouldSync = true)
        {
            if (collectionData.Status == (int)CollectionStatus.Showcased)
                return;

            SetCollectionStatus(CollectionStatus.Finished, shouldSync);
        }

        public void SetLaunchable()
        {
            SetCollectionStatus(CollectionStatus.Launched);
        }

        public void SetShowcased()
        {
            SetCollectionStatus(CollectionStatus.Showcased);
        }

        /// <summary>
        /// Only an Empty slot accepts a collection, so Locked, Inactive and InUse slots all return
        /// false. The enum value is the outfit count: a value of 3 gives outfits with client IDs 1,
        /// 2 and 3, which GetOutfitByClientID maps back to indexes 0 to 2. The statuses are set
        /// before the CollectionCreated request is built, and that request reads the server id
        /// before it is zeroed.
        /// </summary>
        public bool CreateCollection(ClothCollectionSize collectionSize)
        {
            if (!IsEmpty)
            {
                Debug.LogWarning("[CollectionSlot:CreateCollection]: Could not create collection: Slot is not empty!");
                return false;
            }

            int size = (int)collectionSize;
            outfits = new PlayerOutfit[size];
            collectionData.Size = size;

            for (int i = 0; i < size; i++)
            {
                var outfit = new PlayerOutfit(i + 1); //Start at 1
                outfit.OnItemsChanged = OnOutfitItemsChanged;
                outfits[i] = outfit;
            }

            SetCollectionSlotStatus(CollectionSlotStatus.InUse);
            SetCollectionStatus(CollectionStatus.WorkInProgress);
            // The ids are read after the loop, so they are the 1-based client IDs assigned above,
            // in array order.
            var outfitIds = Array.ConvertAll(outfits, ((result) => result.ClientID));

            SyncManager.RequestBuilder.CollectionCreated(CollectionClientID, SlotID, size, outfitIds, CollectionServerID);

            //Only the first use of this collection should create a new collection, other times the server id should not be set
            SetCollectionServerID(0);

            return true;
        }

        /// <summary>
        /// The added and removed item ids are ignored; the server is only told which outfit of this
        /// collection changed.
        /// </summary>
        private void OnOutfitItemsChanged(int outfitID, int? addedItem, int? removedItem)
        {
            SyncManager.RequestBuilder.CollectionOutfitChanged(CollectionClientID, outfitID);
        }

        /// <summary>
        /// Only non-empty outfits of a collection that exists and is not showcased are emptied.
        /// Clear(false) keeps each outfit's callback attached and fires no change itself, so the
        /// explicit CollectionOutfitChanged call is the only report. With sync false, the work is
        /// bracketed by SyncManager.Deactivate and Activate.
        /// </summary>
        public void ClearOutfits(bool sync = true)
        {
            if (outfits == null)
            {
                return;
            }

            if (!sync)
                SyncManager.Deactivate();

            if (this.CollectionStatus != CollectionStatus.None && this.CollectionStatus != CollectionStatus.Showcased)
            {
                for (int i = 0; i < outfits.Length; i++)
                {
                    PlayerOutfit outfit = (PlayerOutfit)outfits[i];

                    if (outfit.Count == 0)
                        continue;

                    outfit.Clear(false);

                    SyncManager.RequestBuilder.CollectionOutfitChanged(CollectionClientID, outfit.ClientID);
                }
            }

            if (!sync)
                SyncManager.Activate();
        }

        /// <summary>
        /// RemoveCollection is queued only when a collection exists, and it is built before the
        /// statuses are reset. Outfits are then cleared with their callbacks dropped and the array
        /// is set to null. collectionData itself is kept, including its ids, with progression reset
        /// to 0. With syncRemoval false, the whole step runs while SyncManager is deactivated.
        /// </summary>
        public void ClearSlot(bool syncRemoval = true)
        {
            if (!syncRemoval)
                SyncManager.Deactivate();

            if (this.CollectionStatus != CollectionStatus.None)
            {
                SyncManager.RequestBuilder.RemoveCollection(CollectionClientID, CollectionServerID);
            }
            SetCollectionSlotStatus(CollectionSlotStatus.Empty);
            SetCollectionStatus(CollectionStatus.None);

            if (outfits != null)
            {
                for (int i = 0; i < outfits.Length; i++)
                {
                    PlayerOutfit outfit = (PlayerOutfit)outfits[i];
                    outfit.Clear();
                }

                outfits = null;
            }

            collectionData.Progression = 0;

            if (!syncRemoval)
                SyncManager.Activate();
        }

        /// <summary>
        /// Clearing always syncs here; the Locked status that follows is set locally and sends no
        /// request of its own.
        /// </summary>
        public void ResetAndLock()
        {
            ClearSlot();
            SetCollectionSlotStatus(CollectionSlotStatus.Locked);
        }

        /// <summary>
        /// Only a Locked slot can be unlocked: the purchase request is queued and the slot becomes
        /// Empty, ready for CreateCollection.
        /// </summary>
        public bool Unlock()
        {
            if (IsLocked)
            {
                SyncManager.RequestBuilder.PurchaseCollectionSlot(SlotID);
                SetCollectionSlotStatus(CollectionSlotStatus.Empty);
                return true;
            }

            Debug.LogWarning("[CollectionSlot:Unlock]: Called Unlock() on a slot that is not locked!");
            return false;
        }

        /// <summary>
        /// Searches every outfit by wardrobe id and returns false when the slot has no outfits.
        /// </summary>
        public bool HasWardrobeItem(int wardrobeItemId)
        {
            if (outfits == null)
                return false;

            for (int i = 0; i < outfits.Length; i++)
            {
                PlayerOutfit outfit = (PlayerOutfit)outfits[i];

                if (outfit.ContainsWardrobeItem(wardrobeItemId))
                    return true;
            }

            return false;
        }

        public bool HasWardrobeItem(UserItem item)
        {
            return HasWardrobeItem(item.WardrobeID);
        }

        /// <summary>
        /// Only the Launched status stops progress from building up. When the total reaches
        /// GetProgressionRequired, the status becomes Launched through SetCollectionStatus, which
        /// queues no request for that status.
        /// </summary>
        public void AddProgression(int progression)
        {
            //Already launched, return early
            if (this.CollectionStatus == CollectionStatus.Launched)
                return;

            collectionData.Progression += progression;
            if (IsLaunchable())
            {
                SetLaunchable();
            }
        }

        public override void Serialize(IJsonSerializer serializer)
        {
            base.Serialize(serializer);
        }

        /// <summary>
        /// Same as the base version, except that the outfits are read as PlayerOutfit so each one
        /// can get the change callback. When the collection entry is missing, the current
        /// collection data and outfits are left as they were.
        /// </summary>
        public override void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetObject(JsonFields.COLLECTION_SLOT_DATA, ref collectionSlotData, false);

            var jsonCollectionData = new CollectionSerializer<PlayerOutfit>();

            if (jsonObject.TrySetObject(JsonFields.COLLECTION_DATA, ref jsonCollectionData, false))
            {
                collectionData = jsonCollectionData.CollectionData;

                //Add OnOutfitItemsChanged
                for (int i = 0; i < jsonCollectionData.Outfits.Length; i++)
                {
                    PlayerOutfit outfit = jsonCollectionData.Outfits[i];
                    outfit.OnItemsChanged = OnOutfitItemsChanged;
                }

                outfits = jsonCollectionData.Outfits;
            }
        }
    }
}
