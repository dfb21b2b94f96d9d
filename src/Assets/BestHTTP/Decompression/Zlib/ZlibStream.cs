/*
 * Tags the three stream formats, zlib, raw deflate and gzip, with distinct values starting at
 * 1950.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum ZlibStreamFlavor
    {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952
    }     
}
