/*
 * Holds one four-component vector per glyph corner, stored bottom-left, top-left, bottom-right,
 * top-right.
 */
using System.Runtime.InteropServices;

namespace Cocos2d
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct GlyphColors
    {
        public Vector4f BottomLeft;
        public Vector4f TopLeft;
        public Vector4f BottomRight;
        public Vector4f TopRight;
    }
}
