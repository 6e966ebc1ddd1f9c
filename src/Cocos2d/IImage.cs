/*
 * COM interface bound by GUID; every method returns a uint status comparable with HResultValues.
 * Keep the method order, since IUnknown interop binds methods by vtable slot.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Cocos2d
{
    [ComVisible(true), ComImport,
    Guid("327ABDA9-072B-11D3-9D7B-0000F81EF32E"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IImage
    {
        uint GetPhysicalDimension(out Size size);

        uint GetImageInfo(out ImageInfo info);

        uint SetImageFlags(uint flags);

        uint Draw(IntPtr hdc, ref RECT dstRect, IntPtr srcRect);

        uint PushIntoSink();

        uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);
    }
}
