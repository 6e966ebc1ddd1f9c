/*
 * Holds a 2D affine transform as six floats; ApplyPoint maps (x, y) to (a·x + b·y + tx, c·x + d·y
 * + ty). Factories build translation, rotation and scale, Concat chains two transforms and Invert
 * reverses one. Two pointer methods copy the six values to and from a sixteen-float matrix.
 */
using System;

namespace Cocos2d
{
    internal class CGAffineTransform
    {
        public float a;
        public float b;
        public float c;
        public float d;
        public float tx;
        public float ty;

        /// <summary>
        /// Leaves all six fields zero, mapping every point to the origin.
        /// </summary>
        public CGAffineTransform ()
        {
        }

        public CGAffineTransform(float _a, float _b, float _c, float _d, float _tx, float _ty)
        {
            a = _a; b = _b; c = _c; d = _d; tx = _tx; ty = _ty;
        }

        public static CGAffineTransform Translate (float dx, float dy)
        {
            return new CGAffineTransform () { 
                a = 1f,
                d = 1f,
                tx = dx,
                ty = dy};
        }

        /// <summary>
        /// For π/2: a and d are about 0, b is 1 and c is -1, so (1, 0) maps to about (0, -1).
        /// </summary>
        public static CGAffineTransform Rotate (float radians)
        {
            return new CGAffineTransform () { 
                a = (float)Math.Cos (radians),
                d = (float)Math.Cos (radians),
                c = -(float)Math.Sin (radians),
                b = (float)Math.Sin (radians) };
        }

        public static CGAffineTransform Scale (float scaleX, float scaleY)
        {
            return new CGAffineTransform () { 
                a = scaleX,
                d = scaleY };
        }

        public static readonly CGAffineTransform AffineTransformIdentify = new CGAffineTransform(1.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f);

        public CGPoint ApplyPoint (CGPoint point)
        {
            float resX = ((point.X * a) + (point.Y * b) + tx);
            float resY = ((point.X * c) + (point.Y * d) + ty);
            return new CGPoint (resX, resY);
        }

        /// <summary>
        /// The result applies this transform first, then t1.
        /// </summary>
        public CGAffineTransform Concat(CGAffineTransform t1)
        {
            // Example: Translate(1, 0).Concat(Scale(2, 2)) gives tx = 2·1 = 2, sending the origin
            // to (2, 0).
            float newa = a * t1.a + c * t1.b;
            float newb = b * t1.a + d * t1.b;
            float newc = a * t1.c + c * t1.d;
            float newd = b * t1.c + d * t1.d;
            float newtx = t1.a * tx + t1.b * ty + t1.tx;
            float newty = t1.c * tx + t1.d * ty + t1.ty;

            return new CGAffineTransform(newa, newb, newc, newd, newtx, newty);
        }

        public CGAffineTransform Invert()
        {
            // A zero determinant, as from Scale(0, 1), yields infinity or NaN components rather
            // than an exception.
            float det = this.a * this.d - this.b * this.c;
            float newa = this.d / det;
            float newb = -this.b / det;
            float newc = -this.c / det;
            float newd = this.a / det;
            float newtx = -(newa * this.tx + newb * this.ty);
            float newty = -(newc * this.tx + newd * this.ty);

            return new CGAffineTransform(newa, newb, newc, newd, newtx, newty);
        }

        public unsafe static CGAffineTransform GLToCGAffine(float* m)
        {
            // Reads floats 0, 1, 4, 5, 12 and 13 as a, b, c, d, tx and ty.
            return new CGAffineTransform (*(m+0), *(m+1), *(m+4), *(m + 5), *(m + 12), *(m + 13));
        }

        /// <summary>
        /// Writes all sixteen floats at m: the six values go to the slots GLToCGAffine reads, 1
        /// into slots 10 and 15, and 0 everywhere else.
        /// </summary>
        public unsafe void CGAffineToGL (float* m)
        {
            *(m+2) = *(m+3) = *(m+6) = *(m+7) = *(m+8) = *(m+9) = *(m+11) = *(m+14) = 0.0f;
            *(m + 10) = *(m + 15) = 1.0f;

            *(m+0) = a; *(m + 4) = c; *(m + 12) = tx;
            *(m+1) = b; *(m + 5) = d; *(m + 13) = ty;
        }
    }
}
