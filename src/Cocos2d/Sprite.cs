/*
 * Draws one texture and can swap it for a frame taken from named animations. Frames are looked up
 * by animation name and index and assigned to the inherited Texture. The texture the sprite was
 * created with is remembered separately so it can be handed back to TextureManager when the node
 * exits.
 */
using System;
using System.Collections.Generic;

namespace Cocos2d
{
    class Sprite:TextureNode,CocosNodeFrames
    {
        /// <summary>
        /// Created on first use by either SetDisplayFrame or AddAnimation.
        /// </summary>
        Dictionary<string, CocosAnimation> animations;
        Texture2D fileTexture;
        public Sprite(Texture2D texture):base(texture)
        {
            // Kept apart from Texture, which changes whenever a frame is displayed.
            fileTexture = texture;
        }

        public static Sprite SpriteWithFile(string imageFile)
        {
            
            Texture2D tex = TextureManager.Instance.Load(imageFile);
            return new Sprite(tex);
        }

        public Texture2D DisplayFrame
        {
            set
            {
                Texture = value;
            }

            get
            {
                return Texture; 
            }
        }

        /// <summary>
        /// An unknown animation name makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public void SetDisplayFrame(string animationName, int frameIndex)
        {
            if (animations == null)
            {
                InitAnimationDictionary();
            }

            CocosAnimation a = animations[animationName];
            Texture2D frame = a.Frames[frameIndex];
            Texture = frame;
        }
       
        public void AddAnimation(CocosAnimation anim)
        {
            if (anim == null)
            {
                throw new ArgumentNullException("anim");

            }
            if (animations == null)
            {
                InitAnimationDictionary();
            }

            // Keyed by the animation's Name, so adding a second animation with the same name
            // replaces the first.
            animations[anim.Name] = anim;
            
        }

        public bool IsFrameDisplayed(Texture2D frame)
        {

            // Texture2D defines no equality of its own here, so this compares references.
            return Texture == frame;
        }

        public override void OnExit()
        {
            base.OnExit();
            // Releases the texture the sprite was made with; frames swapped in through animations
            // are not released here.
            if(fileTexture!=null)
                TextureManager.Instance.Release(fileTexture); 

        }

        private void InitAnimationDictionary()
        {
            animations = new Dictionary<string, CocosAnimation>();

        }
      
    }
}
