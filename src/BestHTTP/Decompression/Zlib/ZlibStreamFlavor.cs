/*
 * Stream framings with fixed codes 1950, 1951 and 1952 for ZLIB, DEFLATE and GZIP.
 */
namespace BestHTTP.Decompression.Zlib
{
    enum ZlibStreamFlavor
    {
        ZLIB    = 1950,
        DEFLATE = 1951,
        GZIP    = 1952
    }
}
