/*
 * Holds a named, ordered list of frame textures and a delay value. Each frame added by file name
 * goes through the shared TextureManager, so a file that is already loaded gets one more reference
 * instead of being read again.
 */
using System;
using System.Collections.Generic;

namespace Cocos2d
{
    class Animation:CocosAnimation
    {
        IList<Texture2D> frames = new List<Texture2D>();

        public Animation(string n,float delay)
        {
            Name = n;
            Delay = delay;
        }

        public void AddFrameWithFileName(string fileName)
        {
            // Null and empty names are both rejected with the same exception type.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");
            Texture2D tex = TextureManager.Instance.Load(fileName);
            Frames.Add(tex);

        }

        public float Delay
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
        public IList<Texture2D> Frames
        {
            get
            {
                return frames;
            }

            set
            {
                frames = value;
            }
        }
    }
}
