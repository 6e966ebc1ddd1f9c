/*
 * Caches textures by the file name given to Load and shares them through a single instance. Each
 * Load of a cached name raises that texture's reference count. Each Release lowers it, and once
 * the count reaches zero the entry is removed and its GL texture deleted. Files are read relative
 * to the folder of the running assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Cocos2d
{
    class TextureManager
    {
        string texBasePath;
        /// <summary>
        /// Keyed by the relative name passed to Load, not the full path, so different spellings of
        /// one file are cached separately.
        /// </summary>
        private Dictionary<string, Texture2D> texFactory = new Dictionary<string, Texture2D>();

        /// <summary>
        /// Created on first access to Instance, without any locking.
        /// </summary>
        private static TextureManager instance;

        TextureManager()
        {
            // CodeBase is a URI-style path of the executing assembly, turned into a plain path.
            // Files load relative to its folder.
            string assemPath = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
            texBasePath = Path.GetDirectoryName(assemPath) + "\\";
        }

        public static TextureManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TextureManager();
                    return instance;
                }
                else
                {
                    return instance;
                }
            }
        }

        public string BasePath
        {
            get
            {
                return texBasePath;
            }
        }

        /// <summary>
        /// Loading "a.png" twice returns the same texture with RefCount 2 and reads the file once.
        /// </summary>
        public Texture2D Load(string fileName)
        {
            Texture2D tex;
            if (texFactory.TryGetValue(fileName, out tex))
            {
                tex.AddRef();
                return tex;
            }
            // A failed load throws before anything is added to the cache.
            tex = Texture2D.LoadImage(texBasePath + fileName);
            tex.TextureName = fileName;
            tex.RefCount = 1;
            texFactory.Add(fileName, tex);

            return tex;
        }

        public int GetNumberOfTex()
        {
            return texFactory.Count();
        }

        /// <summary>
        /// Names not in the cache are ignored.
        /// </summary>
        public void Release(string fileName)
        {
            if(string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");

            Texture2D tex;
            if(texFactory.TryGetValue(fileName, out tex))
            {
                tex.Release();
                if(tex.RefCount<=0)
                {
                    texFactory.Remove(fileName);
                    tex.Dispose();
                }
            }
        }

        /// <summary>
        /// ContainsValue searches every entry. A texture not owned by this cache is ignored.
        /// </summary>
        public void Release(Texture2D tex)
        {
            if(texFactory.ContainsValue(tex))
            {
                tex.Release();
                if(tex.RefCount<=0)
                {
                    // This clamps the count to zero before the texture is dropped.
                    tex.RefCount = 0;
                    texFactory.Remove(tex.TextureName);
                    tex.Dispose();
                }
            }
        }
        /// <summary>
        /// Deletes every GL texture whatever its count. Any Texture2D still held elsewhere then
        /// refers to a deleted name.
        /// </summary>
        public void ReleaseAll()
        {
            foreach(var pair in texFactory.Values)
            {
                pair.Dispose();
                pair.RefCount = 0;
            }
            texFactory.Clear();
        }
    }
}
