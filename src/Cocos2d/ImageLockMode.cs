/*
 * Combinable bit flags; read and write together give 0x0003.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Cocos2d
{
    [Flags]
    enum ImageLockMode
    {
        ImageLockModeRead = 0x0001,
        ImageLockModeWrite         = 0x0002,
        ImageLockModeUserInputBuf  = 0x0004
    }
}
