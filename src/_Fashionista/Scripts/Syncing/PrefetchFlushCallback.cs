namespace Fashionista.Syncing
{
    /// <summary>
    /// Called when a flushed prefetch has come back (or failed).
    /// </summary>
    public delegate void PrefetchFlushCallback();
}
