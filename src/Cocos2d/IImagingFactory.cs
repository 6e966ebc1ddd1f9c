using System;
using System.Runtime.InteropServices;

namespace Cocos2d
{
    /// <summary>
    /// imaging.h's IImagingFactory. COM calls these by vtable slot after IUnknown's, so the
    /// earlier slots are declared to keep the order. Each returns a raw HRESULT.
    /// </summary>
    [ComVisible(true), ComImport,
    Guid("327ABDA7-072B-11D3-9D7B-0000F81EF32E"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IImagingFactory
    {
        uint GetInstalledDecoders(out uint count, out IntPtr decoders);

        uint GetInstalledEncoders(out uint count, out IntPtr encoders);

        uint InstallImageCodec(IntPtr codecInfo);

        uint UninstallImageCodec([MarshalAs(UnmanagedType.LPWStr)] string codecName, uint flags);

        uint CreateImageFromStream(IntPtr stream, out IImage image);

        uint CreateImageFromFile([MarshalAs(UnmanagedType.LPWStr)] string fileName, out IImage image);

        uint CreateImageFromBuffer(byte[] buffer, uint size, BufferDisposalFlag disposalFlag,
            out IImage image);

        uint CreateNewBitmap(uint width, uint height, PixelFormatID pixelFormat,
            out IBitmapImage bitmap);

        uint CreateBitmapFromImage(IImage image, uint width, uint height,
            PixelFormatID pixelFormat, InterpolationHint hints, out IBitmapImage bitmap);
    }
}
