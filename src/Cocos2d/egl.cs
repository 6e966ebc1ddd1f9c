/*
 * Platform-invoke bindings for EGL, which ties an OpenGL ES context to a native window. EGL
 * expects GetDisplay, Initialize and ChooseConfig, then CreateWindowSurface and CreateContext,
 * then MakeCurrent before any gl call. SwapBuffers shows each frame, and DestroySurface,
 * DestroyContext and Terminate undo the setup.
 */
using System;
using System.Runtime.InteropServices;

namespace Cocos2d
{
    /// <summary>
    /// EGL 1.x, the calls and attributes the Director uses, with handles passed as the structs in
    /// CStructs.cs. Each function is the egl-prefixed one of the same name; values are the Khronos
    /// header's.
    /// </summary>
    internal static class egl
    {
        /// <summary>
        /// The library is resolved when a function is first called, so a missing library throws
        /// DllNotFoundException there rather than at startup.
        /// </summary>
        private const string Library = "libEGL.so.1";

        public const int DONT_CARE = -1;
        public const int WINDOW_BIT = 0x0004;
        public const int BLUE_SIZE = 0x3022;
        public const int GREEN_SIZE = 0x3023;
        public const int RED_SIZE = 0x3024;
        public const int DEPTH_SIZE = 0x3025;
        public const int STENCIL_SIZE = 0x3026;
        public const int SURFACE_TYPE = 0x3033;
        /// <summary>
        /// Attribute lists are name/value pairs and must end with NONE, for example { RED_SIZE, 5,
        /// GREEN_SIZE, 6, BLUE_SIZE, 5, NONE }.
        /// </summary>
        public const int NONE = 0x3038;

        [DllImport(Library, EntryPoint = "eglGetDisplay")]
        public static extern EGLDisplay GetDisplay(EGLNativeDisplayType display);

        /// <summary>
        /// EGLBoolean is a 32-bit int, which matches the default 4-byte marshalling of a bool
        /// return.
        /// </summary>
        [DllImport(Library, EntryPoint = "eglInitialize")]
        public static extern bool Initialize(EGLDisplay display, out int major, out int minor);

        /// <summary>
        /// Writes at most configSize matching configs into configs, which [Out] copies back, and
        /// the number found into numConfig; a true return with numConfig 0 means nothing matched.
        /// </summary>
        [DllImport(Library, EntryPoint = "eglChooseConfig")]
        public static extern bool ChooseConfig(EGLDisplay display, int[] attribList,
            [Out] EGLConfig[] configs, int configSize, out int numConfig);

        [DllImport(Library, EntryPoint = "eglCreateWindowSurface")]
        public static extern EGLSurface CreateWindowSurface(EGLDisplay display, EGLConfig config,
            IntPtr window, int[] attribList);

        [DllImport(Library, EntryPoint = "eglCreateContext")]
        public static extern EGLContext CreateContext(EGLDisplay display, EGLConfig config,
            EGLContext shareContext, int[] attribList);

        [DllImport(Library, EntryPoint = "eglMakeCurrent")]
        public static extern bool MakeCurrent(EGLDisplay display, EGLSurface draw,
            EGLSurface read, EGLContext context);

        [DllImport(Library, EntryPoint = "eglSwapBuffers")]
        public static extern bool SwapBuffers(EGLDisplay display, EGLSurface surface);

        [DllImport(Library, EntryPoint = "eglDestroySurface")]
        public static extern bool DestroySurface(EGLDisplay display, EGLSurface surface);

        [DllImport(Library, EntryPoint = "eglDestroyContext")]
        public static extern bool DestroyContext(EGLDisplay display, EGLContext context);

        [DllImport(Library, EntryPoint = "eglTerminate")]
        public static extern bool Terminate(EGLDisplay display);
    }
}
