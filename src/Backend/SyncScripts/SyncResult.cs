namespace Fashionista.Syncing
{
    /// <summary>
    /// How a sync request ended, as the sync events report it.
    /// </summary>
    public enum SyncResult
    {
        Ok,
        RequestError,
        Timeout,
        BackendError
    }
}
