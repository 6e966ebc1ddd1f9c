/*
 * Combinable bit flags; each value is a single distinct bit, so bitwise OR keeps them apart.
 */
using System;

namespace Cocos2d
{
    [Flags]
    enum CDSFlags : int
    {
        CDS_TEST        = 0x00000002,
        CDS_VIDEOPARAMETERS = 0x00000020,
        CDS_RESET           = 0x40000000
    }

}
