namespace Cocos2d
{
    /// <summary>
    /// Width and height in points.
    /// </summary>
    internal struct CGSize
    {
        public float Width;
        public float Height;

        public CGSize(float width, float height)
        {
            Width = width;
            Height = height;
        }
    }
}
