using System.Runtime.InteropServices;

namespace Cocos2d
{
    /// <summary>
    /// Four sequential floats, such as an RGBA colour.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct Vector4f
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4f(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }
}
