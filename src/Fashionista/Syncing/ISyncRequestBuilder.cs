namespace Fashionista.Syncing
{
    using Internal;

    /// <summary>
    /// Records the player's changes, purchases and registrations into the current sync request.
    /// </summary>
    public interface ISyncRequestBuilder
    {
        SyncRequest CurrentRequest { get; }

        #region ActionMethods
        void LookSlotOutfitChanged(int lookSlotID, int lookOutfitID);
        void ActiveLookSlotChanged(int lookSlotID);
        void PresetChanged(int lookSlotID);
        void CollectionStatusChanged(int collectionID);
        void PoseChanged(int lookSlotID);
        void CollectionOutfitChanged(int collectionID, int outfitID);
        void ApartmentBackgroundChange(int id);

        void PurchaseLookSlot(int lookSlotID);
        void PurchaseItem(int itemID, int wardrobeID);
        void PurchaseCollectionSlot(int collectionID);
        void PurchaseLookPreset(int presetID);
        void PurchaseApartment(int tier, int cityID);
        void PurchaseApartmentBackground(int id);
        void PurchaseBooster(int boosterID);
        void PurchasePackage(int packageID);

        void CollectionCreated(int collectionClientID, int collectionSlotID, int collectionSize, int[] outfitClientIDs, int backendID);
        void RemoveCollection(int collectionID, int backendID);
        #endregion
    }
}
