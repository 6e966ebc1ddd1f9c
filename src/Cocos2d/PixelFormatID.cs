namespace Cocos2d
{
    /// <summary>
    /// imaging.h pixel formats: the index in the low byte, bits per pixel in the next, then the
    /// GDI (0x20000), alpha (0x40000) and canonical (0x200000) flags.
    /// </summary>
    enum PixelFormatID : int
    {
        PixelFormatUndefined = 0,
        PixelFormat16bppRGB565 = 0x00021005,
        PixelFormat32bppARGB = 0x0026200A
    }
}
