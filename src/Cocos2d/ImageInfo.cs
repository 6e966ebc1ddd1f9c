using System;
using System.Runtime.InteropServices;

namespace Cocos2d
{
    /// <summary>
    /// imaging.h ImageInfo, filled by IImage.GetImageInfo; keep the field order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct ImageInfo
    {
        public Guid RawDataFormat;
        public PixelFormatID PixelFormat;
        public uint Width;
        public uint Height;
        public uint TileWidth;
        public uint TileHeight;
        public double Xdpi;
        public double Ydpi;
        public uint Flags;
    }
}
