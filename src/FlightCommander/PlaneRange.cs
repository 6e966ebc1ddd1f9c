/*
 * Draws an outline circle of radius RangeSize at the node's Position in the colour r, g, b, which
 * starts as red. The colour is then reset to white so later drawing is not tinted.
 */
using Cocos2d;

namespace FlightCommander
{
    class PlaneRange : CocosNode
    {
        public float r;
        public float g;
        public float b;

        public PlaneRange()
        {
            r = 1f;
            g = b = 0f;
        }

        public float RangeSize { get; set; }

        public override void Draw()
        {
            gl.Color4f(r, g, b, 1);

            DrawingPrimitive.DrawCircle(Position, RangeSize, 0, 15, false);

            gl.Color4f(1, 1, 1, 1);
        }

    }
}
