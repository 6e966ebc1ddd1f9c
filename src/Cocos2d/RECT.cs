/*
 * Stores a rectangle as its four edges, built from a System.Drawing.Rectangle, explicitly or by
 * implicit conversion, or from left, top, width and height.
 */
namespace Cocos2d
{
    internal struct RECT
    {
        public RECT(System.Drawing.Rectangle rect)
        {
            Left = rect.Left;
            Top = rect.Top;
            Right = rect.Right;
            Bottom = rect.Bottom;
        }

        public RECT(int left, int top, int width, int height)
        {
            Left = left;
            Top = top;
            Right = left + width;
            Bottom = top + height;
        }

        public static implicit operator RECT(System.Drawing.Rectangle rect)
        {
            return new RECT(rect);
        }

        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        /// <summary>
        /// The setters move only Right or Bottom and keep Left and Top fixed: Left 10 with Width
        /// set to 30 gives Right 40.
        /// </summary>
        public int Width { get { return Right - Left; } set { Right = Left + value; } }
        public int Height { get { return Bottom - Top; } set { Bottom = Top + value; } }
    }
}
