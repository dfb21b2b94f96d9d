namespace Backend.Requests
{
    /// <summary>
    /// Which enlistments a lookup accepts.
    /// </summary>
    public enum RequestFilterType
    {
        /// <summary>
        /// Enlistments that their owner has confirmed.
        /// </summary>
        Confirmed
    }
}
