/*
 * Declares sequential vertex layouts: a position, an RGBA float color and a texture coordinate
 * make one vertex, and four vertices make a quad. The vertex fields are all four-byte floats, so
 * no padding arises: a vertex is 36 bytes and a quad 144.
 */
using System.Runtime.InteropServices;

namespace Cocos2d
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct ccColor4F
    {
        public float r;
        public float g;
        public float b;
        public float a;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    struct ccVertex3F
    {
        public float x;
        public float y;
        public float z;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    struct ccTex2F
    {
        public float u;
        public float v;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    struct ccV3F_C4F_T2F
    {
        public ccVertex3F vertices;
        public ccColor4F colors;
        public ccTex2F texCoords;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    struct ccV3F_C4F_Quad
    {
        /// <summary>
        /// Corners are stored top-left, bottom-left, top-right, bottom-right.
        /// </summary>
        public ccV3F_C4F_T2F tl;
        public ccV3F_C4F_T2F bl;
        public ccV3F_C4F_T2F tr;
        public ccV3F_C4F_T2F br;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct ccBlendFunc
    {
        public int src;
        public int dst;
    }
}
