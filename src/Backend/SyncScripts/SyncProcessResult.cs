namespace Fashionista.Syncing
{
    /// <summary>
    /// The outcome of processing a sync result.
    /// </summary>
    public enum SyncProcessResult
    {
        /// <summary>
        /// Everything was applied.
        /// </summary>
        Ok,
        /// <summary>
        /// Some purchases were outdated; they are sent again.
        /// </summary>
        OutdatedResources,
        ErrorsOccured = OutdatedResources,
        /// <summary>
        /// The result conflicts with the local data; a restore was triggered.
        /// </summary>
        RestoreTriggered,
        /// <summary>
        /// The result could not be processed.
        /// </summary>
        Error
    }
}
