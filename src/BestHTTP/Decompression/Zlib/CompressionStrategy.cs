/*
 * Deflate strategy choice, Default being zero, with Filtered and HuffmanOnly as alternatives.
 */
namespace BestHTTP.Decompression.Zlib
{
    public enum CompressionStrategy
    {
        Default,
        Filtered,
        HuffmanOnly
    }
}
