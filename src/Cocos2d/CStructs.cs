/*
 * Wraps display, context, surface, config, client-buffer and pixmap handles in distinct structs,
 * each holding a single pointer, so the type system keeps them apart while each keeps the layout
 * of a bare pointer for native calls.
 */
using System;
using System.Runtime.InteropServices;

namespace Cocos2d
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct EGLDisplay
    {
        internal IntPtr Pointer;
        /// <summary>
        /// Default-initialized, so Pointer is IntPtr.Zero, as in any default instance.
        /// </summary>
        public static readonly EGLDisplay Null = new EGLDisplay();
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct EGLContext
    {
        internal IntPtr Pointer;
        public static readonly EGLContext None = new EGLContext();
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct EGLSurface
    {
        internal IntPtr Pointer;
        public static readonly EGLSurface None = new EGLSurface();
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct EGLConfig
    {
        internal IntPtr Pointer;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct EGLClientBuffer
    {
        internal IntPtr Pointer;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct EGLNativePixmapType
    {
        internal IntPtr Pointer;
    }
}
