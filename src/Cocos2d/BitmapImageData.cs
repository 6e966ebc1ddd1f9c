/*
 * Holds a bitmap's width, height, row stride, pixel format and pixel pointer, laid out
 * sequentially with 4-byte packing for native interop.
 */
using System;
using System.Runtime.InteropServices;

namespace Cocos2d
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    struct BitmapImageData
    {
        public uint Width;
        public uint Height;
        public int Stride;
        public PixelFormatID PixelFormat;
        public IntPtr Scan0;
        public IntPtr Reserved;
    }
}
