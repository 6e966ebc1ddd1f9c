/*
 * Builds a font atlas for OpenGL text. It measures the printable ASCII characters from space to
 * tilde through GDI, packs them left to right in rows inside a square bitmap, and uploads each
 * pixel's luminance as an alpha texture. The constructor does all the work. Afterwards, callers
 * read the texture name, character widths, pixel locations and normalized texture coordinates to
 * draw text. A static 1x1 bitmap and its Graphics supply the device context used for measuring,
 * and every instance shares it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;

namespace Cocos2d
{
    /// <summary>
    /// This class is a helper for the text display of the screen
    /// </summary>
    internal class OpenGLFont : IDisposable
    {
        const char myFirstCharacterOfInterest = ' ';
        const char myLastCharacterOfInterest = '~';
        static readonly Bitmap myTempBitmap;
        static readonly Graphics myTempGraphics;
        static readonly string myCharactersOfInterest;
        /// <summary>
        /// These tables are indexed by character code. The constructor fills only the entries from
        /// space to tilde; the rest keep their default values.
        /// </summary>
        internal GlyphTexCoords[] TextureCoordinates = new GlyphTexCoords[256];
        /// <summary>
        /// Holds the GDI advance widths for all 256 codes. After construction, entries in the
        /// printable range also include the leading and trailing space.
        /// </summary>
        internal int[] CharacterWidths = new int[256];
        internal Point[] CharacterLocations = new Point[256];
        internal int myLeadingSpace;
        internal int myTrailingSpace;
        /// <summary>
        /// OpenGL texture name generated for the atlas.
        /// </summary>
        internal uint myName;
        /// <summary>
        /// Side length, in pixels, of the square atlas texture.
        /// </summary>
        internal int mySquareDim;
        internal int myHeight;

        [DllImport("coredll")]
        static extern bool GetCharWidth32(IntPtr hdc, int iFirstChar, 
            int iLastChar, [Out] int[] lpBuffer);

        [DllImport("coredll")]
        static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

        [DllImport("coredll")]
        static extern bool GetTextMetrics(IntPtr hdc, 
            ref tagTEXTMETRIC lptm);

        [DllImport("coredll")]
        static extern bool DeleteObject(IntPtr obj);
        static readonly SolidBrush myWhiteBrush = new SolidBrush(Color.White);

        /// <summary>
        /// Builds the 95-character string from space (32) through tilde (126), which is later
        /// measured to get the line height.
        /// </summary>
        static OpenGLFont()
        {
            // This bitmap only provides a device context and a Graphics for MeasureString; nothing
            // is drawn into it.
            myTempBitmap = new Bitmap(1, 1,PixelFormat.Format32bppRgb);
            myTempGraphics = Graphics.FromImage(myTempBitmap);
            myCharactersOfInterest = string.Empty;
            
            for (char c = myFirstCharacterOfInterest;
                    c <= myLastCharacterOfInterest; c++)
            {
                myCharactersOfInterest += c;
            }
        }
        
        public OpenGLFont(System.Drawing.Font font)
        {
            IntPtr hdc = myTempGraphics.GetHdc();
            IntPtr hfont = font.ToHfont();
            // The font must be selected into the device context before GetCharWidth32 and
            // GetTextMetrics can measure it. The previous font is kept so it can be restored.
            IntPtr oldFont = SelectObject(hdc, hfont);

            // Starts at code 0 and fills all 256 slots, so array indices match character codes.
            if (!GetCharWidth32(hdc, 0, 255, CharacterWidths))
            {
                throw new SystemException(
                    "Unable to measure character widths.");
            }
            tagTEXTMETRIC tm = new tagTEXTMETRIC();
            GetTextMetrics(hdc, ref tm);
            myLeadingSpace = tm.tmInternalLeading;
            myTrailingSpace = tm.tmExternalLeading;
            // Restores the previous font before the context is released. The HFONT is then deleted
            // because ToHfont leaves ownership of that GDI object with the caller.
            SelectObject(hdc, oldFont);
            myTempGraphics.ReleaseHdc(hdc);
            DeleteObject(hfont);

            int totalWidth = 0;

            for (int i = (int)myFirstCharacterOfInterest; 
                    i <= (int)myLastCharacterOfInterest; i++)
            {
                // Each glyph cell is widened by internal plus external leading, so a 7-pixel glyph
                // with leading 2 and 1 gets a 10-pixel cell. totalWidth is the width of one row
                // holding every character.
                CharacterWidths[i] += myLeadingSpace + myTrailingSpace;
                totalWidth += CharacterWidths[i];
            }

            myHeight = (int)System.Math.Round(
                myTempGraphics.MeasureString(myCharactersOfInterest, font).Height);

            // Sizes a square whose area equals one row of all glyphs times the line height. For
            // example, a total width of 950 and a height of 16 give sqrt(15200) ≈ 123.3, rounded
            // up to 124 before Texture2D adjusts it.
            mySquareDim = (int)System.Math.Ceiling(
                System.Math.Sqrt(totalWidth * myHeight));

            mySquareDim = Texture2D.GetValidTextureDimensionFromSize(mySquareDim);
            // A float copy, so the texture coordinate divisions below are not integer divisions.
            float squareDim = mySquareDim;

            using (Bitmap bitmap = new Bitmap(mySquareDim,
                    mySquareDim, PixelFormat.Format32bppRgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    int x = 0, y = 0;

                    for (char c = myFirstCharacterOfInterest; 
                            c <= myLastCharacterOfInterest; c++)
                    {
                        // Starts a new row when the glyph would reach or pass the right edge.
                        // Because the test is >=, a glyph ending exactly at mySquareDim also
                        // wraps.
                        if (x + CharacterWidths[c] >= mySquareDim)
                        {
                            y += myHeight;
                            x = 0;
                        }

                        CharacterLocations[c] = new Point(x, y);

                        // Converts pixel bounds into 0..1 texture coordinates. In a 128-pixel
                        // atlas, a 10-pixel glyph at x 32 gives u1 0.25 and u2 0.328.
                        float u1 = x / squareDim;
                        float u2 = (x + CharacterWidths[c]) / squareDim;
                        float v1 = y / squareDim;
                        float v2 = (y + myHeight) / squareDim;

                        TextureCoordinates[c] = 
                            new GlyphTexCoords(u1, v1, u2, v2);

                        graphics.DrawString(Convert.ToString(c), font, 
                            myWhiteBrush, x, y);

                        x += CharacterWidths[c];
                    }
                }

                // One byte per pixel, filled row by row from the top, matching the single-channel
                // upload below.
                byte[] pixels = new byte[bitmap.Width * bitmap.Height];
                int index = 0;

                BitmapData data = bitmap.LockBits(new Rectangle(0, 0,
                    bitmap.Width, bitmap.Height),
                        System.Drawing.Imaging.ImageLockMode.ReadOnly,
                        PixelFormat.Format32bppRgb);

                for (int y = 0; y < bitmap.Height; y++)
                {
                    unsafe
                    {
                        // Each row starts at Stride bytes from the previous one, which can exceed
                        // Width * 4.
                        int* pixelPtr = (int*)(void*)((long)data.Scan0 +
                                    data.Stride * y);

                        for (int x = 0; x < bitmap.Width; x++)
                        {
                            int w = *(pixelPtr + x);

                            // Blue, green and red are the low three bytes; white averages to 255.
                            byte blue = (byte)(w & 0xff);
                            byte green = (byte)((w >> 8) & 0xff);
                            byte red = (byte)((w >> 16) & 0xff);
                            // Averages the three channels into one byte, which becomes the texel's
                            // alpha value when uploaded.
                            byte lum = (byte)((red + blue + green) / 3);
                            pixels[index++] = lum;
                        }
                    }
                }
                bitmap.UnlockBits(data);

                uint tempName = 0;
                
                unsafe
                {
                    // GenTextures needs an address, so it writes into a local instead of the
                    // field, which lives in a movable object.
                    gl.GenTextures(1, &tempName);
                    myName = tempName;
                    gl.BindTexture(gl.TEXTURE_2D, myName);
                    
                    // Pins the array so the garbage collector cannot move it while TexImage2D
                    // reads through the pointer.
                    fixed (byte* pixPtr = pixels)
                    {
                        // Uploads the luminance bytes as a single-channel ALPHA texture that is
                        // mySquareDim pixels on each side.
                        gl.TexImage2D(gl.TEXTURE_2D, 0, gl.ALPHA,
                            mySquareDim, mySquareDim, 0, gl.ALPHA, 
                            gl.UNSIGNED_BYTE, (IntPtr)pixPtr);
                    }
                    
                    gl.TexParameteri(gl.TEXTURE_2D, 
                        gl.TEXTURE_MIN_FILTER, gl.LINEAR);
                    gl.TexParameteri(gl.TEXTURE_2D, 
                        gl.TEXTURE_MAG_FILTER, gl.LINEAR);
                    // Clamping stops linear filtering at the atlas edges from sampling the
                    // opposite side.
                    gl.TexParameteri(gl.TEXTURE_2D, 
                        gl.TEXTURE_WRAP_S, gl.CLAMP_TO_EDGE);
                    gl.TexParameteri(gl.TEXTURE_2D, 
                        gl.TEXTURE_WRAP_T, gl.CLAMP_TO_EDGE);
                }
                bitmap.Dispose();
            }
        }

        public void Dispose()
        {
        }
    }
}
