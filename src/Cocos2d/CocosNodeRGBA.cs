/*
 * Contract for nodes with a settable color and a float opacity.
 */
using System.Drawing;

namespace Cocos2d
{
    internal interface CocosNodeRGBA
    {
        Color Color { get; set; }
        float Opacity { get; set; }
    }
}
