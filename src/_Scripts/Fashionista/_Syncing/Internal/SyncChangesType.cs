namespace Fashionista.Syncing.Internal
{
    /// <summary>
    /// What a SyncChange changed on the player's data.
    /// </summary>
    public enum SyncChangesType
    {
        LookSlotOutfit,
        ActiveLookSlot,
        LookSlotPreset,
        Pose,
        Collection,
        CollectionOutfit,
        ApartmentBackground
    }
}
