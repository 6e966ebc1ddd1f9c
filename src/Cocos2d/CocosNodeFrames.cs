/*
 * Contract for nodes showing a texture frame, set directly or picked by animation name and frame
 * index.
 */
using System;

namespace Cocos2d
{
    internal interface CocosNodeFrames
    {
        Texture2D DisplayFrame { get; set; }
        void SetDisplayFrame(String animationName, int frameIndex);
        bool IsFrameDisplayed(Texture2D frame);
        void AddAnimation(CocosAnimation animation);
    }
}
