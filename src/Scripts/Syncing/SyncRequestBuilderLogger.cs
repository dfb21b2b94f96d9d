/*
 * Wraps another ISyncRequestBuilder and, for each notification, writes one Debug.LogFormat line
 * tagged "[SyncRequestBuilder]" before forwarding the same arguments to the wrapped builder. All
 * real effects on the request therefore come from the inner builder, and this class only adds the
 * console trace. CurrentRequest is copied from the inner builder once, at construction. NewLogger
 * returns the wrapper typed as the interface, so callers can put it wherever a plain builder is
 * expected.
 */
using Fashionista.Collections;
using Fashionista.Packages;
using Fashionista.PlayerResources;
using Fashionista.Syncing.Internal;
using UnityEngine;

namespace Fashionista.Syncing
{
    public class SyncRequestBuilderLogger : ISyncRequestBuilder
    {
        /// <summary>
        /// Reference taken from the wrapped builder when the logger is built; it is not read again,
        /// so it matches the inner builder only while that builder keeps the same request object.
        /// </summary>
        private SyncRequest currentRequest;
        /// <summary>
        /// Every notification is forwarded here after logging; the constructor dereferences it, so
        /// it must not be null.
        /// </summary>
        private ISyncRequestBuilder builder;

        public SyncRequest CurrentRequest
        {
            get { return currentRequest; }
        }

        /// <summary>
        /// Protected, so outside code goes through NewLogger while subclasses can still derive from
        /// the logger.
        /// </summary>
        protected SyncRequestBuilderLogger(ISyncRequestBuilder builder)
        {
            this.builder = builder;
            currentRequest = builder.CurrentRequest;
        }

        public static ISyncRequestBuilder NewLogger(ISyncRequestBuilder builder)
        {
            return new SyncRequestBuilderLogger(builder);
        }

        #region ISyncRequestBuilder Members
        /// <summary>
        /// Non-virtual, like most forwarders here; only ActiveLookSlotChanged,
        /// CollectionStatusChanged and ApartmentBackgroundChange can be overridden by a subclass.
        /// </summary>
        public void LookSlotOutfitChanged(int lookSlotID, int lookOutfitID)
        {
            // Logging comes before forwarding, so the line still appears even if the inner builder
            // throws.
            Debug.LogFormat("[SyncRequestBuilder]: LookOutfitChanged: LookSlotID {0} LookOutfitID {1}", lookSlotID, lookOutfitID);
            builder.LookSlotOutfitChanged(lookSlotID, lookOutfitID);
        }

        public virtual void ActiveLookSlotChanged(int lookSlotID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: ActiveLookSlotChanged: LookSlotID {0}", lookSlotID);
            builder.ActiveLookSlotChanged(lookSlotID);
        }

        public void PresetChanged(int lookSlotID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: PresetChanged: LookSlotID {0}", lookSlotID);
            builder.PresetChanged(lookSlotID);
        }

        public virtual void CollectionStatusChanged(int collectionID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: CollectionChanged: CollectionID {0}", collectionID);
            builder.CollectionStatusChanged(collectionID);
        }

        public void PoseChanged(int lookSlotID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: PresetChanged: PoseChanged {0}", lookSlotID);
            builder.PoseChanged(lookSlotID);
        }

        public void CollectionOutfitChanged(int collectionID, int outfitID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: CollectionOutfitChanged: CollectionID {0} OutfitID {1}", collectionID, outfitID);
            builder.CollectionOutfitChanged(collectionID, outfitID);
        }

        public virtual void ApartmentBackgroundChange(int id)
        {
            Debug.LogFormat("[SyncRequestBuilder]: ApartmentBackgroundChange: ApartmentId: {0}", id);
            builder.ApartmentBackgroundChange(id);
        }

        public void PurchaseLookSlot(int lookSlotID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: PurchaseLookSlot: LookSlotID {0}", lookSlotID);
            builder.PurchaseLookSlot(lookSlotID);
        }

        public void PurchaseItem(int itemID, int wardrobeID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: PurchaseItem: ItemID {0} WardrobeID {1}", itemID, wardrobeID);
            builder.PurchaseItem(itemID, wardrobeID);
        }

        public void PurchaseCollectionSlot(int collectionID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: PurchaseCollectionSlot: CollectionID {0}", collectionID);
            builder.PurchaseCollectionSlot(collectionID);
        }

        public void PurchaseLookPreset(int presetID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: PurchaseLookPreset: PresetID {0}", presetID);
            builder.PurchaseLookPreset(presetID);
        }

        public void PurchaseApartment(int tier, int cityID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: PurchaseApartment: Tier {0}   CityID {1}", tier, cityID);
            builder.PurchaseApartment(tier, cityID);
        }

        public void PurchaseApartmentBackground(int id)
        {
            Debug.LogFormat("[SyncRequestBuilder]: PurchaseApartmentBackground: Id {0}", id);
            builder.PurchaseApartmentBackground(id);
        }

        public void PurchaseBooster(int boosterID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: PurchaseBooster: BoosterType {0}", boosterID);
            builder.PurchaseBooster(boosterID);
        }

        public void PurchasePackage(int packageID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: PurchasePackage: PackageID {0}", packageID);
            builder.PurchasePackage(packageID);
        }


        /// <summary>
        /// The log line shows only the collection ID, size and backend ID, but all five arguments,
        /// including the outfit client ID array, are passed on unchanged.
        /// </summary>
        public void CollectionCreated(int collectionID, int collectionSlotClientID, int collectionSize, int[] outfitClientIDs, int backendID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: CollectionCreated: CollectionID {0}   CollectionSize {1}   BackendID {2}", collectionID, collectionSize, backendID);
            builder.CollectionCreated(collectionID, collectionSlotClientID, collectionSize, outfitClientIDs, backendID);
        }

        /// <summary>
        /// Logs under the label CollectionRemoved, then forwards both IDs as given.
        /// </summary>
        public void RemoveCollection(int collectionID, int backendID)
        {
            Debug.LogFormat("[SyncRequestBuilder]: CollectionRemoved: CollectionID {0}   BackendID {1}", collectionID, backendID);
            builder.RemoveCollection(collectionID, backendID);
        }

        #endregion
        private SyncRequest GetCurrentRequest()
        {
            return currentRequest;
        }
    }
}
