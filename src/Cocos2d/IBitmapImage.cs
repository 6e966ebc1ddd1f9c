using System.Drawing;
using System.Runtime.InteropServices;

namespace Cocos2d
{
    /// <summary>
    /// imaging.h's IBitmapImage; keep the member order, which is the vtable order after
    /// IUnknown's. Each returns a raw HRESULT.
    /// </summary>
    [ComVisible(true), ComImport,
    Guid("327ABDAA-072B-11D3-9D7B-0000F81EF32E"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IBitmapImage
    {
        uint GetSize(out Size size);

        uint GetPixelFormatID(out PixelFormatID pixelFormat);

        uint LockBits(ref RECT rect, ImageLockMode flags, PixelFormatID pixelFormat,
            out BitmapImageData lockedBitmapData);

        uint UnlockBits(ref BitmapImageData lockedBitmapData);
    }
}
