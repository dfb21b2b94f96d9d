/*
 * Lists the outcomes of a block compression step, from needing more input to finish done.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum BlockState
    {
        NeedMore = 0,
        BlockDone,
        FinishStarted,
        FinishDone
    }
}
