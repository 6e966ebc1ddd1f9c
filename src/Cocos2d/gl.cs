/*
 * Platform-invoke bindings for the fixed-function pipeline. Every call acts on the context that
 * egl.MakeCurrent made current on the calling thread, so each call must run on that thread and
 * after MakeCurrent. Enums are declared uint to match GLenum, and the class is unsafe because the
 * texture-name and matrix calls take raw pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace Cocos2d
{
    /// <summary>
    /// OpenGL ES 1.1, the calls and constants the engine uses. Each function is the gl-prefixed
    /// one of the same name; values are the Khronos header's.
    /// </summary>
    internal static unsafe class gl
    {
        private const string Library = "libGLESv1_CM.so.1";

        /// <summary>
        /// Primitive modes for DrawArrays and DrawElements; a TRIANGLE_STRIP of four vertices draws
        /// one quad as two triangles.
        /// </summary>
        public const uint POINTS = 0x0000;
        public const uint LINES = 0x0001;
        public const uint LINE_LOOP = 0x0002;
        public const uint LINE_STRIP = 0x0003;
        public const uint TRIANGLE_STRIP = 0x0005;

        /// <summary>
        /// Clear takes these OR'd together, so COLOR_BUFFER_BIT | DEPTH_BUFFER_BIT clears both
        /// buffers in one call.
        /// </summary>
        public const uint DEPTH_BUFFER_BIT = 0x00000100;
        public const uint COLOR_BUFFER_BIT = 0x00004000;

        public const uint LEQUAL = 0x0203;
        /// <summary>
        /// With BlendFunc(SRC_ALPHA, ONE_MINUS_SRC_ALPHA) a pixel becomes src·a + dst·(1−a): white
        /// at alpha 0.25 over black gives 0.25.
        /// </summary>
        public const uint SRC_ALPHA = 0x0302;
        public const uint ONE_MINUS_SRC_ALPHA = 0x0303;

        /// <summary>
        /// Capabilities toggled by Enable and Disable; each stays set until changed, so one left
        /// enabled affects every later draw.
        /// </summary>
        public const uint DEPTH_TEST = 0x0B71;
        public const uint BLEND = 0x0BE2;
        public const uint PERSPECTIVE_CORRECTION_HINT = 0x0C50;
        public const uint TEXTURE_2D = 0x0DE1;
        public const uint NICEST = 0x1102;

        public const uint UNSIGNED_BYTE = 0x1401;
        public const uint UNSIGNED_SHORT = 0x1403;
        public const uint FLOAT = 0x1406;

        /// <summary>
        /// MatrixMode picks the stack that later LoadIdentity, Translatef, PushMatrix and similar
        /// calls act on.
        /// </summary>
        public const uint MODELVIEW = 0x1700;
        public const uint PROJECTION = 0x1701;

        public const uint ALPHA = 0x1906;
        public const uint RGB = 0x1907;
        public const uint RGBA = 0x1908;
        public const uint SMOOTH = 0x1D01;

        public const uint LINEAR = 0x2601;
        public const uint TEXTURE_MAG_FILTER = 0x2800;
        public const uint TEXTURE_MIN_FILTER = 0x2801;
        public const uint TEXTURE_WRAP_S = 0x2802;
        public const uint TEXTURE_WRAP_T = 0x2803;

        /// <summary>
        /// Client states for EnableClientState; draws read an array only while its state is
        /// enabled.
        /// </summary>
        public const uint VERTEX_ARRAY = 0x8074;
        public const uint TEXTURE_COORD_ARRAY = 0x8078;
        public const uint CLAMP_TO_EDGE = 0x812F;
        /// <summary>
        /// Packs one pixel into 16 bits, 5 red, 6 green and 5 blue, and pairs with the RGB format
        /// in TexImage2D.
        /// </summary>
        public const uint UNSIGNED_SHORT_5_6_5 = 0x8363;

        [DllImport(Library, EntryPoint = "glBindTexture")]
        public static extern void BindTexture(uint target, uint texture);

        [DllImport(Library, EntryPoint = "glBlendFunc")]
        public static extern void BlendFunc(uint sfactor, uint dfactor);

        [DllImport(Library, EntryPoint = "glClear")]
        public static extern void Clear(uint mask);

        [DllImport(Library, EntryPoint = "glClearColor")]
        public static extern void ClearColor(float red, float green, float blue, float alpha);

        [DllImport(Library, EntryPoint = "glClearDepthf")]
        public static extern void ClearDepthf(float depth);

        /// <summary>
        /// Sets the current colour; under the default modulate texture mode it multiplies each
        /// texel, which is how text colour and node opacity tint textures.
        /// </summary>
        [DllImport(Library, EntryPoint = "glColor4f")]
        public static extern void Color4f(float red, float green, float blue, float alpha);

        [DllImport(Library, EntryPoint = "glColorPointer")]
        public static extern void ColorPointer(int size, uint type, int stride, IntPtr pointer);

        /// <summary>
        /// Reads n texture names through the pointer; a managed array must be pinned, as with
        /// fixed, for the call.
        /// </summary>
        [DllImport(Library, EntryPoint = "glDeleteTextures")]
        public static extern void DeleteTextures(int n, uint* textures);

        [DllImport(Library, EntryPoint = "glDepthFunc")]
        public static extern void DepthFunc(uint func);

        [DllImport(Library, EntryPoint = "glDisable")]
        public static extern void Disable(uint cap);

        [DllImport(Library, EntryPoint = "glDisableClientState")]
        public static extern void DisableClientState(uint array);

        [DllImport(Library, EntryPoint = "glDrawArrays")]
        public static extern void DrawArrays(uint mode, int first, int count);

        [DllImport(Library, EntryPoint = "glDrawElements")]
        public static extern void DrawElements(uint mode, int count, uint type, IntPtr indices);

        [DllImport(Library, EntryPoint = "glEnable")]
        public static extern void Enable(uint cap);

        [DllImport(Library, EntryPoint = "glEnableClientState")]
        public static extern void EnableClientState(uint array);

        [DllImport(Library, EntryPoint = "glFrustumf")]
        public static extern void Frustumf(float left, float right, float bottom, float top,
            float zNear, float zFar);

        /// <summary>
        /// Writes n new texture names through the pointer, which must point at room for n values.
        /// </summary>
        [DllImport(Library, EntryPoint = "glGenTextures")]
        public static extern void GenTextures(int n, uint* textures);

        [DllImport(Library, EntryPoint = "glHint")]
        public static extern void Hint(uint target, uint mode);

        [DllImport(Library, EntryPoint = "glLineWidth")]
        public static extern void LineWidth(float width);

        [DllImport(Library, EntryPoint = "glLoadIdentity")]
        public static extern void LoadIdentity();

        [DllImport(Library, EntryPoint = "glMatrixMode")]
        public static extern void MatrixMode(uint mode);

        /// <summary>
        /// Reads 16 floats in column-major order and multiplies them onto the current matrix.
        /// </summary>
        [DllImport(Library, EntryPoint = "glMultMatrixf")]
        public static extern void MultMatrixf(float* m);

        [DllImport(Library, EntryPoint = "glOrthof")]
        public static extern void Orthof(float left, float right, float bottom, float top,
            float zNear, float zFar);

        [DllImport(Library, EntryPoint = "glPointSize")]
        public static extern void PointSize(float size);

        [DllImport(Library, EntryPoint = "glPopMatrix")]
        public static extern void PopMatrix();

        [DllImport(Library, EntryPoint = "glPushMatrix")]
        public static extern void PushMatrix();

        [DllImport(Library, EntryPoint = "glRotatef")]
        public static extern void Rotatef(float angle, float x, float y, float z);

        [DllImport(Library, EntryPoint = "glScalef")]
        public static extern void Scalef(float x, float y, float z);

        [DllImport(Library, EntryPoint = "glShadeModel")]
        public static extern void ShadeModel(uint mode);

        /// <summary>
        /// The pointer is kept and read at each later draw, not copied here, so the array must stay
        /// pinned until the last DrawArrays that uses it.
        /// </summary>
        [DllImport(Library, EntryPoint = "glTexCoordPointer")]
        public static extern void TexCoordPointer(int size, uint type, int stride, IntPtr pointer);

        /// <summary>
        /// Pixels are read during the call; ES 1.1 requires internalformat to equal format and, in
        /// its core, power-of-two width and height.
        /// </summary>
        [DllImport(Library, EntryPoint = "glTexImage2D")]
        public static extern void TexImage2D(uint target, int level, uint internalformat,
            int width, int height, int border, uint format, uint type, IntPtr pixels);

        [DllImport(Library, EntryPoint = "glTexParameteri")]
        public static extern void TexParameteri(uint target, uint pname, uint param);

        [DllImport(Library, EntryPoint = "glTranslatef")]
        public static extern void Translatef(float x, float y, float z);

        /// <summary>
        /// As with TexCoordPointer, the memory is read at draw time; size 2 gives x, y pairs, with
        /// z taken as 0.
        /// </summary>
        [DllImport(Library, EntryPoint = "glVertexPointer")]
        public static extern void VertexPointer(int size, uint type, int stride, IntPtr pointer);

        [DllImport(Library, EntryPoint = "glViewport")]
        public static extern void Viewport(int x, int y, int width, int height);
    }
}
