/*
 * Selects whether a stream compresses or decompresses; Compress is 0 and Decompress is 1.
 */
namespace BestHTTP.Decompression.Zlib
{
    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1,
    }
}
