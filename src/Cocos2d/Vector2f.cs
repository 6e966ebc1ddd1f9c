/*
 * Two-float vector with sequential layout and no padding, eight bytes.
 */
using System.Runtime.InteropServices;

namespace Cocos2d
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct Vector2f
    {
        public float X;
        public float Y;
    }
}
