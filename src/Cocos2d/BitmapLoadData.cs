/*
 * Groups a bitmap object with its pixel data, pixel size and transparency flag.
 */
using System.Drawing;

namespace Cocos2d
{
    struct BitmapLoadData
    {
        internal IBitmapImage Bitmap;
        internal BitmapImageData Data;

        public int Width;

        public int Height;

        internal bool IsTransparent;
    }
}
