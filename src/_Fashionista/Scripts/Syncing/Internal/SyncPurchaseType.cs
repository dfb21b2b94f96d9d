namespace Fashionista.Syncing.Internal
{
    /// <summary>
    /// What a SyncPurchase bought.
    /// </summary>
    public enum SyncPurchaseType
    {
        Item,
        LookSlot,
        CollectionSlot,
        LookPreset,
        Apartment,
        ApartmentBackground,
        Booster,
        Package
    }
}
