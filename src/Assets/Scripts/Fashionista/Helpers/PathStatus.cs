namespace Fashionista.Helpers
{
    /// <summary>
    /// The storage path statuses.
    /// </summary>
    public enum PathStatus
    {
        /// <summary>
        /// The path is ok.
        /// </summary>
        OK,
        /// <summary>
        /// The storage path is not valid.
        /// </summary>
        Invalid,
        /// <summary>
        /// The storage path is not writeable.
        /// </summary>
        NotWritable,
        /// <summary>
        /// The storage path doesn't provide enough free space.
        /// </summary>
        NotEnoughFreeSpace,
    }
}
