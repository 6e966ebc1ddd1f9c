/*
 * Names the ways to release a buffer, numbered 0 to 3.
 */
namespace Cocos2d
{
    enum BufferDisposalFlag
    {
        BufferDisposalFlagNone = 0,
        BufferDisposalFlagGlobalFree,
        BufferDisposalFlagCoTaskMemFree,
        BufferDisposalFlagUnmapView,
    }
}
