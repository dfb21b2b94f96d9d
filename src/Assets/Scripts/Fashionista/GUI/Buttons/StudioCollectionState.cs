namespace Fashionista.GUI.Buttons
{
    /// <summary>
    /// Values follow declaration order, from Locked at 0 to Finished at 5. Adding a member in the
    /// middle renumbers every later state.
    /// </summary>
    public enum StudioCollectionState
    {
        /// <summary>
        /// Locked collection.
        /// </summary>
        Locked,
        /// <summary>
        /// New collection.
        /// </summary>
        Empty,
        /// <summary>
        /// Work in progress.
        /// </summary>
        Ongoing,
        /// <summary>
        /// Ready to be used in a showcase.
        /// </summary>
        Selectable,
        /// <summary>
        /// Not ready to be used in a showcase.
        /// </summary>
        Unfinished,
        /// <summary>
        /// Finished and selected for showcase.
        /// </summary>
        Finished
    }
}
