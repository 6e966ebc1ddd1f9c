/*
 * Batches textured, colored quads from one texture into a single indexed triangle-strip draw.
 * Quads are written by index into a fixed-capacity array. A matching index array is built once per
 * capacity, and it links every quad into one strip with repeated indices. TotalQuads tracks the
 * highest slot written plus one, and DrawQuads draws that many.
 */
using System;

namespace Cocos2d
{
     class TextureAtlas
    {
        private ccV3F_C4F_Quad[] quads;

        private ushort[] indices;

        public TextureAtlas(string file,int capacity)
        {
            InitWithFile(file,capacity);
        }

        public Texture2D Texture
        {
            get;
            set;
        }
        public float Capacity
        {
            get;
            set;
        }
        public int TotalQuads
        {
            get;
            set;
        }

        /// <summary>
        /// The index must be below Capacity, or the array store throws. Writing slots 0 and 5
        /// leaves TotalQuads at 6, and slots 1 to 4 are drawn as whatever they hold.
        /// </summary>
        public void UpdateQuad(ref ccV3F_C4F_Quad quad,int index)
        {
            TotalQuads = Math.Max(index + 1, TotalQuads);

            quads[index] = quad;
        }
        public unsafe void  DrawQuads()
        {
             DrawNumberOfQuads(TotalQuads);
        }
        /// <summary>
        /// n must not exceed Capacity, because the index array holds only Capacity*6 entries.
        /// </summary>
        public unsafe void DrawNumberOfQuads(int n)
        {
            gl.BindTexture(gl.TEXTURE_2D, Texture.Name);
            fixed (ccV3F_C4F_Quad* pquad = quads)
            {
                fixed (ushort* pindice=indices)
                {

                    // All three pointers share the stride of one vertex, offset to position (3
                    // floats), color (4 floats) and texture coordinate (2 floats). This relies on
                    // each quad being four of those vertices packed in order.
                    gl.VertexPointer(3, gl.FLOAT, sizeof(ccV3F_C4F_T2F), (IntPtr)pquad);
                    gl.ColorPointer(4, gl.FLOAT, sizeof(ccV3F_C4F_T2F), (IntPtr)((byte*)pquad + sizeof(ccVertex3F)));
                    gl.TexCoordPointer(2, gl.FLOAT, sizeof(ccV3F_C4F_T2F), (IntPtr)((byte*)pquad + sizeof(ccVertex3F) + sizeof(ccColor4F)));

                    // Six indices per quad, so 3 quads use 18.
                    gl.DrawElements(gl.TRIANGLE_STRIP, n * 6, gl.UNSIGNED_SHORT, (IntPtr)(pindice));
                    
                
                }
            }
        }

        /// <summary>
        /// Capacity is a float, so an int capacity is compared with it after conversion.
        /// </summary>
        public void ResizeCapacity(int newCapacity)
        {
            if (newCapacity == Capacity)
            {
                return;
            }

            TotalQuads = Math.Min(TotalQuads, newCapacity);
            Capacity = newCapacity;

            // Both arrays are replaced with new zeroed ones, so quads written before the resize
            // are gone.
            quads = new ccV3F_C4F_Quad[newCapacity];
            indices = new ushort[newCapacity * 6];

            InitIndices();
        }
        #region Private Method

        private void InitWithFile(string file, int capacity)
        {
            Texture = TextureManager.Instance.Load(file);
            Capacity = capacity;

            quads = new ccV3F_C4F_Quad[capacity];
            indices = new ushort[capacity * 6];
            
            InitIndices();
        }

        /// <summary>
        /// For quad i the indices are 4i, 4i, 4i+2, 4i+1, 4i+3, 4i+3. Corners are strip-ordered as
        /// 0,2,1,3. The repeated first and last index form zero-area triangles that join
        /// neighbouring quads within one strip. For i = 1 they are 4,4,6,5,7,7.
        /// </summary>
        private void InitIndices()
        {
            for (ushort i = 0; i < Capacity; ++i)
            {
                indices[i * 6] = (ushort)(i * 4);
                indices[i *6 + 1] =(ushort)(i * 4);
                indices[i * 6 + 2] = (ushort)(i * 4 + 2);
                indices[i * 6 + 3] = (ushort)( i * 4 + 1);
                indices[i * 6 + 4] = (ushort)(i * 4 + 3);
                indices[i * 6 + 5] = (ushort)(i * 4 + 3);
            }
        }
        #endregion

    }
}
