/*
 * Turns game actions into entries on one wrapped SyncRequest. Change actions add SyncChange
 * values, purchase actions add SyncPurchase or SyncApartmentPurchase values, and collection
 * actions keep the creation and removal registrations in step. Instances come from NewRequest,
 * which starts a fresh request, or FromRequest, which keeps adding to an existing one. Active look
 * slot and apartment background changes first remove any earlier change of the same type, so only
 * the latest stays queued. Every action method is virtual, so a subclass can change what gets
 * queued.
 */
namespace Fashionista.Syncing
{
    using System;
    using UnityEngine;
    using Backend.Requests;
    using Backend.Serialization;
    using Helpers;
    using Internal;

    public class SyncRequestBuilder : ISyncRequestBuilder
    {
        SyncRequest currentRequest;

        /// <summary>
        /// Protected, so instances come from the two factory methods or from subclasses.
        /// </summary>
        protected SyncRequestBuilder(SyncRequest request)
        {
            currentRequest = request;
        }

        public static SyncRequestBuilder NewRequest(int requestID)
        {
            return new SyncRequestBuilder(new SyncRequest(requestID));
        }

        /// <summary>
        /// Wraps the given instance itself, so every later action adds to that same request.
        /// </summary>
        public static SyncRequestBuilder FromRequest(SyncRequest request)
        {
            return new SyncRequestBuilder(request);
        }

        public SyncRequest CurrentRequest { get { return currentRequest; } }


        #region ActionMethods
        public virtual void LookSlotOutfitChanged(int lookSlotID, int lookOutfitID)
        {
            var request = this.GetCurrentRequest();
            request.AddChange(new SyncChange(SyncChangesType.LookSlotOutfit, lookSlotID, lookOutfitID));
        }

        /// <summary>
        /// Every earlier ActiveLookSlot change is removed first. Switching to slot 2 and then to
        /// slot 5 leaves only the change for 5.
        /// </summary>
        public virtual void ActiveLookSlotChanged(int lookSlotID)
        {
            var request = this.GetCurrentRequest();
            request.RemoveChanges((a) => a.Type == SyncChangesType.ActiveLookSlot);
            request.AddChange(new SyncChange(SyncChangesType.ActiveLookSlot, lookSlotID, 0));
        }

        public virtual void PresetChanged(int lookSlotID)
        {
            var request = this.GetCurrentRequest();
            request.AddChange(new SyncChange(SyncChangesType.LookSlotPreset, lookSlotID, 0));
        }

        public virtual void CollectionStatusChanged(int collectionID)
        {
            var request = this.GetCurrentRequest();
            request.AddChange(new SyncChange(SyncChangesType.Collection, collectionID, 0));
        }

        public virtual void PoseChanged(int lookSlotID)
        {
            var request = this.GetCurrentRequest();
            request.AddChange(new SyncChange(SyncChangesType.Pose, lookSlotID, 0));
        }    

        public virtual void CollectionOutfitChanged(int collectionID, int outfitID)
        {
            var request = this.GetCurrentRequest();
            request.AddChange(new SyncChange(SyncChangesType.CollectionOutfit, collectionID, outfitID));
        }

        /// <summary>
        /// As with the active look slot, only the most recent background change stays queued.
        /// </summary>
        public virtual void ApartmentBackgroundChange(int id)
        {
            var request = this.GetCurrentRequest();
            request.RemoveChanges((a) => a.Type == SyncChangesType.ApartmentBackground);
            request.AddChange(new SyncChange(SyncChangesType.ApartmentBackground, id, 0));
        }




        public virtual void PurchaseLookSlot(int lookSlotID)
        {
            var request = this.GetCurrentRequest();
            request.AddPurchase(new SyncPurchase(SyncPurchaseType.LookSlot, lookSlotID));
        }

        /// <summary>
        /// The purchase is keyed on wardrobeID, so PurchaseData's duplicate check works on that
        /// value. itemID does not go into the request.
        /// </summary>
        public virtual void PurchaseItem(int itemID, int wardrobeID)
        {
            var request = this.GetCurrentRequest();
            request.AddPurchase(new SyncPurchase(SyncPurchaseType.Item, wardrobeID));
        }

        public virtual void PurchaseCollectionSlot(int collectionID)
        {
            var request = this.GetCurrentRequest();
            request.AddPurchase(new SyncPurchase(SyncPurchaseType.CollectionSlot, collectionID));
        }

        public virtual void PurchaseLookPreset(int presetID)
        {
            var request = this.GetCurrentRequest();
            request.AddPurchase(new SyncPurchase(SyncPurchaseType.LookPreset, presetID));
        }

        [Obsolete("Not used anymore")]
        public virtual void PurchaseApartment(int tier, int cityID)
        {
            var request = this.GetCurrentRequest();
            request.AddPurchase(new SyncApartmentPurchase(tier, cityID));
        }
        public virtual void PurchaseApartmentBackground(int id)
        {
            var request = this.GetCurrentRequest();
            request.AddPurchase(new SyncPurchase(SyncPurchaseType.ApartmentBackground, id));
        }
        public virtual void PurchaseBooster(int boosterID)
        {
			var request = this.GetCurrentRequest();
			request.AddPurchase(new SyncPurchase(SyncPurchaseType.Booster, boosterID));
		}
		public virtual void PurchasePackage(int packageID)
		{
            var request = this.GetCurrentRequest();
            request.AddPurchase(new SyncPurchase(SyncPurchaseType.Package, packageID));
        }



        /// <summary>
        /// When backendID is 0, any queued removal under collectionClientID is dropped before the
        /// creation is added. The creation is then registered with its slot, size and outfit client
        /// IDs.
        /// </summary>
        public virtual void CollectionCreated(int collectionClientID, int collectionSlotID, int collectionSize, int[] outfitClientIDs, int backendID)
        {
            var request = this.GetCurrentRequest();

            if (backendID == 0)
            {
                request.RemoveRegistration(SyncRegistrationType.RemoveCollection, collectionClientID);
            }

            request.AddRegistration(new SyncCollectionRegistration(collectionClientID, collectionSlotID, collectionSize, outfitClientIDs));
        }

        /// <summary>
        /// Drops the collection's queued status and outfit changes and its pending creation. A
        /// removal is queued only when backendID is nonzero, so a collection created and deleted
        /// before it reached the backend leaves no trace in the request.
        /// </summary>
        public virtual void RemoveCollection(int collectionID, int backendID)
        {
            var request = this.GetCurrentRequest();
            request.RemoveChanges(a => a.Type == SyncChangesType.Collection && a.ObjectID == collectionID);
            request.RemoveChanges(a => a.Type == SyncChangesType.CollectionOutfit && a.ObjectID == collectionID);
            request.RemoveRegistration(SyncRegistrationType.CreateCollection, collectionID);

            if (backendID != 0)
            {
                request.AddRegistration(new SyncCollectionRemoval(backendID));
            }
        }
        #endregion

        /// <summary>
        /// Every action goes through here and gets the single request passed in at construction.
        /// </summary>
        SyncRequest GetCurrentRequest()
        {
            return this.CurrentRequest;
        }
    }
}
