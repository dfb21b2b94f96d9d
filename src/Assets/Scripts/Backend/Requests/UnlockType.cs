namespace Backend.Requests
{
    /// <summary>
    /// How an enlisted model is unlocked for the player.
    /// </summary>
    public enum UnlockType
    {
        /// <summary>
        /// The model can be hired without paying.
        /// </summary>
        Free
    }
}
