/*
 * Loads an image file into an OpenGL texture and draws it as a quad. Loading runs in three steps
 * that must happen in order. BeginLoadBitmap decodes the file through a COM imaging factory,
 * resamples it to power-of-two sides, and locks its pixels. LoadBitmap uploads the locked pixels
 * to a new GL texture. EndLoadBitmap unlocks and releases the bitmap. PNG files are kept as 32-bit
 * RGBA with alpha blending, and all other files become 16-bit RGB565. The reference count is only
 * stored here; TextureManager raises and lowers it and decides when to Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;

namespace Cocos2d
{
    class Texture2D: IDisposable
    {
        /// <summary>
        /// The texture coordinate extent, covering the whole texture because the bitmap is
        /// resampled to fill the power-of-two size.
        /// </summary>
        const float MaxS = 1.0f;
        const float MaxT = 1.0f;

        private uint myName;
        /// <summary>
        /// Changed only through AddRef, Release and RefCount. Nothing in this class acts on its
        /// value.
        /// </summary>
        private int myRef;
        private bool myIsTransparent;
        private string myTexName;
        private int myWidth;
        private int myHeight;
        /// <summary>
        /// Created on the first load and reused by every later load.
        /// </summary>
        private static IImagingFactory myImagingFactory;

        /// <summary>
        /// Paired in order with the four DrawAtPoint vertices. t runs opposite to y, so the first
        /// uploaded pixel row ends up at the larger y.
        /// </summary>
        private static readonly float[] TextureCoordinates = new float[8]
      {
         0.0f, Texture2D.MaxT,
         Texture2D.MaxS, Texture2D.MaxT,
         0.0f, 0.0f,
         Texture2D.MaxS, 0.0f
      };

        private Texture2D()
        {

        }

        public uint Name
        {
            get
            {
                return myName;
            }
        }
        public int Width
        {
            get
            {
                return myWidth;
            }
        }
        public int Height
        {
            get
            {
                return myHeight;
            }
        }
        public int RefCount
        {
            get
            {
                return myRef;
            }
            set
            {
                myRef = value;
            }
        }
        public string TextureName
        {
            get
            {
                return myTexName;
            }
            set
            {
                myTexName = value;
            }
        }
        public void AddRef()
        {
            myRef++;
        }

        public void Release()
        {
            myRef--;
        }
       
        public bool IsTransparent
        {
            get
            {
                return myIsTransparent;
            }

        }

        /// <summary>
        /// Rounds a positive size up to the next power of two. For 100, the loop halves it six
        /// times down to 1. Shifting back gives 64, which is below 100, so the result is 128. 64
        /// stays 64, and 1 stays 1.
        /// </summary>
        public static int GetValidTextureDimensionFromSize(int size)
        {
            int shiftCount = 0;
            int originalSize = size;
            while ((size >> 1) >= 1)
            {
                
                shiftCount++;
                size = size >> 1;
            }
            // This restores the highest set bit of the original size, with all lower bits cleared.
            size <<= shiftCount;
            if (size < originalSize)
                size <<= 1;
            return size;
        }

        /// <summary>
        /// The extension check ignores case, so .PNG also takes the transparent path.
        /// </summary>
        public static Texture2D LoadImage(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName"); 
            }
            bool isTransparent;

            string file = Path.GetExtension(fileName);
            if (string.Compare(file, ".png", true) == 0)
            {
                isTransparent = true;
                return LoadFile(fileName, isTransparent);
                
            }
            else
            {
                isTransparent = false;
            }

            return LoadFile(fileName, isTransparent);
        }

        /// <summary>
        /// Draws at the image's original Width and Height, not the power-of-two size of the GL
        /// texture. The vertices hold three floats each (z = 0) and form a triangle strip.
        /// </summary>
        public unsafe void DrawAtPoint(CGPoint point)
        {
            float widthInPixels = Width * MaxS;
            float heightInPixels = Height * MaxT;

            float[] vertex = new float[]{
                point.X, point.Y,  0.0f,
                widthInPixels+point.X, point.Y,  0.0f,
                point.X, heightInPixels + point.Y, 0.0f,
                widthInPixels + point.X, heightInPixels + point.Y, 0.0f};



            gl.BindTexture(gl.TEXTURE_2D, Name);
            // Opaque textures switch blending off, and blending stays off after this call.
            if (IsTransparent)
            {
                gl.Enable(gl.BLEND);
                gl.BlendFunc(gl.SRC_ALPHA, gl.ONE_MINUS_SRC_ALPHA);
            }
            else
            {
                gl.Disable(gl.BLEND);
            }

            fixed (float* pVertex=&vertex[0],pTexture=&TextureCoordinates[0])
            {
                gl.EnableClientState(gl.VERTEX_ARRAY);
                gl.EnableClientState(gl.TEXTURE_COORD_ARRAY);
                gl.VertexPointer(3, gl.FLOAT, 0, (IntPtr)pVertex);
                gl.TexCoordPointer(2, gl.FLOAT, 0, (IntPtr)pTexture);
                gl.DrawArrays(gl.TRIANGLE_STRIP, 0, 4);
                gl.DisableClientState(gl.VERTEX_ARRAY);
                gl.DisableClientState(gl.TEXTURE_COORD_ARRAY);
            }          

        }

        public unsafe void Dispose()
        {

            // The field is copied to a local so its address can be taken without pinning this
            // object.
            uint tempName = myName;
            gl.DeleteTextures(1, &tempName);
        }

        private static Texture2D LoadStream(Stream bitmapStream, bool isTransparent)
        {
            BitmapLoadData loadData = BeginLoadBitmap(bitmapStream, isTransparent);
            Texture2D texture = LoadBitmap(loadData);
            EndLoadBitmap(loadData);
           
            return texture;
        }

        /// <summary>
        /// The file stream is closed only after decoding, upload and unlock have all finished.
        /// </summary>
        private static Texture2D LoadFile(string fileName, bool isTransparent)
        {
            
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
             
                BitmapLoadData loadData = BeginLoadBitmap(fs, isTransparent);
                Texture2D texture = LoadBitmap(loadData);
                EndLoadBitmap(loadData);

                texture.myIsTransparent = isTransparent;

                return texture;
            }
        }

        /// <summary>
        /// The COM factory is created from its class id on the first call. The result keeps the
        /// bitmap locked, so it must be passed to LoadBitmap and then to EndLoadBitmap.
        /// </summary>
        private static unsafe BitmapLoadData BeginLoadBitmap(Stream bitmapStream, bool isTransparent)
        {

            if (myImagingFactory == null)
            {

                myImagingFactory = (IImagingFactory)
                   Activator.CreateInstance(
                      Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));
            }

            int streamLength;
            byte[] streamBuffer;
            // GetBuffer can return an array longer than the data, so the stream length is passed
            // explicitly as well.
            MemoryStream ms = bitmapStream as MemoryStream;
            if (ms != null)
            {
                streamLength = (int)ms.Length;
                streamBuffer = ms.GetBuffer();
            }
            else
            {
                streamLength = (int)bitmapStream.Length;
                streamBuffer = new byte[streamLength];
                bitmapStream.Read(streamBuffer, 0, streamLength);
            }

            IImage image;
            myImagingFactory.CreateImageFromBuffer(
              streamBuffer,
              (uint)streamLength,
              BufferDisposalFlag.BufferDisposalFlagNone,
              out image);

            ImageInfo info;
            image.GetImageInfo(out info);

            int width = (int)info.Width;
            int height = (int)info.Height;


            // The bitmap is built at these rounded sizes. The original info sizes are kept below
            // as the drawing size.
            width = GetValidTextureDimensionFromSize(width);
            height = GetValidTextureDimensionFromSize(height);

            IBitmapImage bitmap;

            myImagingFactory.CreateBitmapFromImage(
              image,
              (uint)width,
              (uint)height,
              PixelFormatID.PixelFormatUndefined,
              InterpolationHint.InterpolationHintDefault,
              out bitmap);

            // The decoded image is not needed once the bitmap exists.
            Marshal.FinalReleaseComObject(image);

            Size size;
            bitmap.GetSize(out size);

            RECT Bounds = new RECT(0, 0, size.Width, size.Height);

            BitmapImageData imageData;
            // The lock is read-write so channels can be swapped in place. In memory, 32bppARGB
            // stores each pixel as B,G,R,A, and swapping bytes 0 and 2 gives R,G,B,A, which is the
            // byte order GL_RGBA with UNSIGNED_BYTE expects.
            if (isTransparent)
            {
                bitmap.LockBits(
                    ref Bounds,
                    ImageLockMode.ImageLockModeRead |
                    ImageLockMode.ImageLockModeWrite,
                    PixelFormatID.PixelFormat32bppARGB,
                    out imageData);

                for (int i = 0; i < imageData.Height; ++i)
                {
                    // Steps 4 bytes, one pixel, at a time across the full stride of each row.
                    for (int j = 0; j < imageData.Stride; j += 4)
                    {
                        byte* pixel = (byte*)imageData.Scan0 + imageData.Stride * i + j;

                        byte tmp = *(pixel);
                        *(pixel) = *(pixel + 2);
                        *(pixel + 2) = tmp;
                    }
                }
            }
            else
            {
                // This format matches the RGB / UNSIGNED_SHORT_5_6_5 upload chosen in LoadBitmap.
                bitmap.LockBits(
               ref Bounds,
               ImageLockMode.ImageLockModeRead,
               PixelFormatID.PixelFormat16bppRGB565,
               out imageData);
            }

            BitmapLoadData ret;
            ret = new BitmapLoadData();
            ret.Data = imageData;
            ret.Bitmap = bitmap;
            // These are the decoded image's own sizes, which later become Width and Height for
            // drawing.
            ret.Width = (int)info.Width;
            ret.Height = (int)info.Height;
            ret.IsTransparent = isTransparent;

            return ret;


        }

        /// <summary>
        /// The GL format and type must match the pixel format used for the lock in BeginLoadBitmap.
        /// Scan0 is read here, so the bits must still be locked.
        /// </summary>
        private static unsafe Texture2D LoadBitmap(BitmapLoadData loadData)
        {
            IBitmapImage bitmap = loadData.Bitmap;
            bool isTransparent = loadData.IsTransparent;

            Size size;
            bitmap.GetSize(out size);

            RECT Bounds = new RECT(0, 0, size.Width, size.Height);

            uint glInternalFormat = gl.RGB;
            uint glType = gl.UNSIGNED_SHORT_5_6_5;
            if (isTransparent)
            {
                glInternalFormat = gl.RGBA;
                glType = gl.UNSIGNED_BYTE;
            }
            Texture2D ret = new Texture2D();

            uint texName;
            gl.GenTextures(1, &texName);
            ret.myName = texName;


            gl.BindTexture(gl.TEXTURE_2D, ret.myName);
           
            // The texture is uploaded at the locked bitmap's power-of-two size.
            gl.TexImage2D(gl.TEXTURE_2D, 0, glInternalFormat, size.Width, size.Height, 0, glInternalFormat, glType, loadData.Data.Scan0);

            // Only level 0 is uploaded, so both filters are LINEAR, which needs no mipmaps.
            gl.TexParameteri(gl.TEXTURE_2D, gl.TEXTURE_MIN_FILTER, gl.LINEAR);
            gl.TexParameteri(gl.TEXTURE_2D, gl.TEXTURE_MAG_FILTER, gl.LINEAR);

            gl.TexParameteri(gl.TEXTURE_2D, gl.TEXTURE_WRAP_S, gl.CLAMP_TO_EDGE);
            gl.TexParameteri(gl.TEXTURE_2D, gl.TEXTURE_WRAP_T, gl.CLAMP_TO_EDGE);

            ret.myWidth = loadData.Width;
            ret.myHeight = loadData.Height;
            ret.myIsTransparent = isTransparent;


            return ret;
        }

        private static void EndLoadBitmap(BitmapLoadData loadData)
        {
            // Scan0 stops being valid once the bits are unlocked, so this must run after
            // LoadBitmap.
            loadData.Bitmap.UnlockBits(ref loadData.Data);

            Marshal.FinalReleaseComObject(loadData.Bitmap);
        }

    }
   
}
