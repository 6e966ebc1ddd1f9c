/*
 * Layout mirror for platform invoke: CharSet.Unicode marshals each char field as a 2-byte WCHAR,
 * so the fields must keep this order and these types to line up with the native struct.
 */
using System.Runtime.InteropServices;

namespace Cocos2d
{
    /// <summary>
    /// Win32 TEXTMETRIC in its wide-character layout, filled by GetTextMetrics.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct tagTEXTMETRIC
    {
        /// <summary>
        /// In logical units, tmHeight equals tmAscent plus tmDescent.
        /// </summary>
        public int tmHeight;
        public int tmAscent;
        public int tmDescent;
        public int tmInternalLeading;
        public int tmExternalLeading;
        public int tmAveCharWidth;
        public int tmMaxCharWidth;
        public int tmWeight;
        public int tmOverhang;
        public int tmDigitizedAspectX;
        public int tmDigitizedAspectY;
        public char tmFirstChar;
        public char tmLastChar;
        public char tmDefaultChar;
        public char tmBreakChar;
        /// <summary>
        /// Nonzero means set.
        /// </summary>
        public byte tmItalic;
        public byte tmUnderlined;
        public byte tmStruckOut;
        public byte tmPitchAndFamily;
        public byte tmCharSet;
    }
}
