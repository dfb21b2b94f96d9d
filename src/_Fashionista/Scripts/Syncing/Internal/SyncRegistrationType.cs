namespace Fashionista.Syncing.Internal
{
    /// <summary>
    /// What a SyncRegistration registers with the backend.
    /// </summary>
    public enum SyncRegistrationType
    {
        CreateCollection,
        RemoveCollection
    }
}
