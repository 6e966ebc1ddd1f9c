/*
 * Axis-aligned rectangle stored as an origin and a size.
 */
namespace Cocos2d
{
    struct CGRect
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public CGRect(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Points on the edges count as inside. With X 0 and Width 10, x = 10 is contained.
        /// </summary>
        public bool ContainPoint(CGPoint point)
        {
            return point.X >= X && point.X <= X + Width &&
                   point.Y >= Y && point.Y <= Y + Height;
        }
    }
}
