/*
 * Render states numbered 0 to 3; eNone is zero and so the default value.
 */
namespace Cocos2d
{
    public enum eRenderState
    {
        eNone = 0,
        eGamePlaying = 1,
        eTopScore = 2,
        eInputName = 3
    }
}
