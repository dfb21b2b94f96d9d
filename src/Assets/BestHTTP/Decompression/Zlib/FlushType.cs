namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Describes how to flush the current deflate operation.
    /// </summary>
    /// <remarks>
    /// The different FlushType values are useful when using a Deflate in a streaming application.
    /// </remarks>
    public enum FlushType
    {
        /// <summary>
        /// None is 0 and later members count up from it, from Partial at 1 to Finish at 4.
        /// </summary>
        None = 0,
        Partial,
        Sync,
        Full,
        Finish,
    }
}
