/*
 * Draws untextured points, lines, polygons, circles and quadratic Bezier curves through the
 * fixed-function vertex array path. Each method points gl at a block of two-float vertices,
 * enables the vertex array, draws, and disables it again, so no client state is left on for other
 * drawing. Because the stride is 0 with two FLOAT components, every CGPoint must be laid out as
 * exactly two packed floats.
 */
using System;

namespace Cocos2d
{
    class DrawingPrimitive
    {

        public static unsafe void DrawPoint(CGPoint point)
        {

            // The parameter is a local copy on the stack, so its address can be taken without a
            // fixed block.
            CGPoint* pPoint = &point;

            gl.VertexPointer(2, gl.FLOAT, 0, (IntPtr)pPoint);
            gl.EnableClientState(gl.VERTEX_ARRAY);
            gl.DrawArrays(gl.POINTS, 0, 1);
            gl.DisableClientState(gl.VERTEX_ARRAY);          
        }

        /// <summary>
        /// The caller must keep the block of at least numberOfPoints points pinned until the call
        /// returns, because only the raw pointer is handed to gl.
        /// </summary>
        public static unsafe void drawPoints(CGPoint *points, int numberOfPoints)
        {

            gl.VertexPointer(2, gl.FLOAT, 0, (IntPtr)points);
            gl.EnableClientState(gl.VERTEX_ARRAY);
            gl.DrawArrays(gl.POINTS, 0, numberOfPoints);
            gl.DisableClientState(gl.VERTEX_ARRAY);         
        }

        public static unsafe void DrawLine(CGPoint origin, CGPoint destination)
        {
            CGPoint[] data = { origin, destination };

            // The array is pinned only for the duration of the draw, which is all gl needs,
            // because DrawArrays reads the vertices before it returns.
            fixed (CGPoint* pdata=data)
            {
                gl.VertexPointer(2, gl.FLOAT, 0, (IntPtr)pdata);
                gl.EnableClientState(gl.VERTEX_ARRAY);
                gl.DrawArrays(gl.LINES, 0, 2);
                gl.DisableClientState(gl.VERTEX_ARRAY);
            }

           
        }

        public static unsafe void DrawPoly(CGPoint* poli, int points, bool closePolygon)
        {
            gl.VertexPointer(2, gl.FLOAT, 0, (IntPtr)poli);
            gl.EnableClientState(gl.VERTEX_ARRAY);

            // LINE_LOOP joins the last point back to the first, and LINE_STRIP leaves the shape
            // open.
            if (closePolygon)
            {
                gl.DrawArrays(gl.LINE_LOOP, 0, points);
            }
            else
            {
                gl.DrawArrays(gl.LINE_STRIP, 0, points);
            }
            gl.DisableClientState(gl.VERTEX_ARRAY);

        }

        public static unsafe void DrawCircle(CGPoint center, float r, float a, int segs, bool drawLineToCenter)
        {
            // One extra vertex closes the rim, and a second one adds a line from the rim to the
            // center.
            int additionalSegment = 1;
            if(drawLineToCenter)
                additionalSegment++;

            // This is the angle step between rim points, and a rotates every point. With segs = 4,
            // points fall every 90 degrees starting at angle a.
            float coef = 2.0f * (float)Math.PI / segs;

            // The buffer holds segs+1 rim points, the last one repeating the first angle, plus the
            // center. With segs = 4 that is 6 points, or 12 floats.
            int vertexcount = 2 * (segs + 2);
            float[] vertex = new float[vertexcount];

            for (int i = 0; i <= segs; i++)
            {
                float radians = i * coef;
                float j = r * (float)Math.Cos(radians + a) + center.X;
                float k = r * (float)Math.Sin(radians + a) + center.Y;

                vertex[i * 2] = j;
                vertex[i * 2 + 1] = k;
            }
            // The center always sits right after the rim, so it is included in the draw only when
            // the count below reaches segs+2.
            vertex[(segs + 1) * 2] = center.X;
            vertex[(segs + 1) * 2 + 1] = center.Y;

            fixed (float* pvertex = &vertex[0])
            {
                gl.VertexPointer(2, gl.FLOAT, 0, (IntPtr)pvertex);
                gl.EnableClientState(gl.VERTEX_ARRAY);
                // With segs = 4 this draws 5 vertices, a closed ring. With drawLineToCenter it
                // draws 6, and the strip then ends at the center.
                gl.DrawArrays(gl.LINE_STRIP, 0, segs + additionalSegment);
                gl.DisableClientState(gl.VERTEX_ARRAY);
            }
        }
        /// <summary>
        /// Samples B(t) = (1-t)^2*origin + 2(1-t)t*control + t^2*destination at segments evenly
        /// spaced steps of t. With segments = 2 it samples t = 0 and t = 0.5, giving origin and
        /// then (origin + 2*control + destination) / 4.
        /// </summary>
        public static unsafe void DrawQuadBezier(CGPoint origin,CGPoint control,CGPoint destination,int segments)
        {
            CGPoint[] vertex = new CGPoint[segments+1];

            float t = 0.0f;
            for (int i = 0; i < segments; i++)
            {
               
               float x=(float)Math.Pow(1-t,2)*origin.X+2*(1-t)*t*control.X+t*t*destination.X;
               float y=(float)Math.Pow(1-t,2)*origin.Y+2*(1-t)*t*control.Y+t*t*destination.Y;

               vertex[i] = new CGPoint(x, y);

               // t is built up by repeated addition, so float rounding can leave it short of an
               // exact fraction.
               t += 1.0f / segments;
            }

            // The last point is set to destination directly rather than computed, so the curve
            // ends exactly on it.
            vertex[segments] = destination;

            fixed (CGPoint* pVertex = &vertex[0])
            {
                gl.VertexPointer(2, gl.FLOAT, 0, (IntPtr)pVertex);
                gl.EnableClientState(gl.VERTEX_ARRAY);
                gl.DrawArrays(gl.LINE_STRIP, 0, segments+1);
                gl.DisableClientState(gl.VERTEX_ARRAY);
            }
        }

    }
}
