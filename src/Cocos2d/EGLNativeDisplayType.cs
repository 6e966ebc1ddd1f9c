using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Cocos2d
{
    internal struct EGLNativeDisplayType
    {
        // We should use Graphics.GetHdc() when the owner de drawing is the drawing
        // group function, some others cases should use GetDC see online table:
        // http://msdn.microsoft.com/en-us/library/ff503426(v=VS.85).aspx
        [DllImport("coredll", EntryPoint = "GetDC")]
        private extern static IntPtr GetDC(IntPtr hwnd);

        /// <summary>
        /// Taken once at type initialization with a null window handle, so Default shares one
        /// device context for the whole process.
        /// </summary>
        private static readonly IntPtr myHdc = GetDC(IntPtr.Zero);

        public static readonly EGLNativeDisplayType Default = new EGLNativeDisplayType(myHdc);

        internal IntPtr Pointer;


        public EGLNativeDisplayType(IntPtr hdc)
        {
            this.Pointer = hdc;
        }

        /// <summary>
        /// Each call fetches a new device context for the form's window; the handle must already
        /// exist.
        /// </summary>
        public EGLNativeDisplayType(Form form)
        {
            Pointer = GetDC(form.Handle);
        }
    }
}
