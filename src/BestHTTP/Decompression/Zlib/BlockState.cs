/*
 * Result of a compression step: needs more input, block done, or finishing.
 */
namespace BestHTTP.Decompression.Zlib
{
    enum BlockState
    {
        NeedMore,  
        BlockDone, 
        FinishStarted, 
        FinishDone 
    }
}
