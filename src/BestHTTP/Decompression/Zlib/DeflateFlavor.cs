/*
 * Deflate method variants, numbered 0 to 2: Store, Fast and Slow.
 */
namespace BestHTTP.Decompression.Zlib
{
    enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }
}
