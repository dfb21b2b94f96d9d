/*
 * Implements ISyncRequestBuilder with every change and purchase notification as an empty virtual
 * method, so calling any of them leaves the held SyncRequest untouched. Instances come only from
 * the two factories: one wraps an existing request, the other creates a fresh one from an ID.
 * CurrentRequest hands back that same object, and subclasses can override just the notifications
 * they want to record.
 */
using Fashionista.Syncing.Internal;

namespace Fashionista.Syncing
{
    public class SyncEmptyRequestBuilder : ISyncRequestBuilder
    {
        private SyncRequest currentRequest;

        public SyncRequest CurrentRequest
        {
            get { return currentRequest; }
        }

        /// <summary>
        /// Private, so FromRequest and NewRequest are the only ways to get an instance.
        /// </summary>
        private SyncEmptyRequestBuilder(SyncRequest request)
        {
            currentRequest = request;
        }

        /// <summary>
        /// Keeps the given request object itself, so a subclass that records changes adds them to
        /// that caller-owned request.
        /// </summary>
        public static SyncEmptyRequestBuilder FromRequest(SyncRequest request)
        {
            return new SyncEmptyRequestBuilder(request);
        }

        public static SyncEmptyRequestBuilder NewRequest(int requestID)
        {
            return new SyncEmptyRequestBuilder(new SyncRequest(requestID));
        }

        #region ISyncRequestBuilder Members
        /// <summary>
        /// Deliberately empty; each notification in this region does nothing unless a subclass
        /// overrides it.
        /// </summary>
        public virtual void LookSlotOutfitChanged(int lookSlotID, int lookOutfitID)
        {
        }

        public virtual void ActiveLookSlotChanged(int lookSlotID)
        {
        }

        public virtual void PresetChanged(int lookSlotID)
        {
        }

        public virtual void CollectionStatusChanged(int collectionID)
        {
        }

        public virtual void PoseChanged(int lookSlotID)
        {
        }

        public virtual void CollectionOutfitChanged(int collectionID, int outfitID)
        {
        }

        public virtual void ApartmentBackgroundChange(int id)
        {
        }

        public virtual void PurchaseLookSlot(int lookSlotID)
        {
        }

        public virtual void PurchaseItem(int itemID, int wardrobeID)
        {
        }

        public virtual void PurchaseCollectionSlot(int collectionID)
        {
        }

        public virtual void PurchaseLookPreset(int presetID)
        {
        }

        public virtual void PurchaseApartment(int tier, int cityID)
        {
        }

        public virtual void PurchaseApartmentBackground(int id)
        {
        }

        public virtual void PurchaseBooster(int boosterID)
        {
        }

        public virtual void PurchasePackage(int packageID)
        {
        }


        public virtual void CollectionCreated(int collectionID, int collectionSlotClientID, int collectionSize, int[] outfitClientIDs, int backendID)
        {
        }

        public virtual void RemoveCollection(int collectionID, int backendID)
        {
        }
        #endregion
    }
}
