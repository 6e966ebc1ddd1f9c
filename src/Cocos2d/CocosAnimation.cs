/*
 * Contract for a named animation: a list of texture frames and a float delay.
 */
using System.Collections.Generic;

namespace Cocos2d
{
    internal interface CocosAnimation
    {
        IList<Texture2D> Frames { get; set; }
        float Delay { get; set; }

        string Name { get; set; }
    }
}
