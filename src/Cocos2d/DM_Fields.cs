/*
 * Two distinct single-bit values, so they can be combined with bitwise OR.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Cocos2d
{
    enum DM_Fields
    {
        DM_DISPLAYORIENTATION = 0x00800000,
        DM_DISPLAYQUERYORIENTATION = 0x1000000
    }
}
