/*
 * A clickable menu node that draws one of three sprites, depending on whether it is enabled and
 * selected, and runs a callback when activated. The factory loads the sprites and takes the node's
 * size from the normal image. A menu then toggles IsSelected on press and calls Activate on
 * release. Opacity is read from the normal sprite and written to the normal and select sprites.
 */
using System;

namespace Cocos2d
{
    internal class MenuItemImage 
        : CocosNode
    {
        #region Constructors (1)

        public MenuItemImage()
        {
            IsSelected = false;
            IsEnabled = true;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The normal and select images are required: an empty name or a failed load throws. The
        /// disabled image is optional and is skipped when its name is null or empty. Both handlers
        /// may be null.
        /// </summary>
        public static MenuItemImage InitWithImages(string normalImgName, string selectImgName,
                                    string disableImgName,
                                    MenuItemSelecthandler selecthandler,
                                    MenuItemUnSelecthandler unSelecthandler)
        {
            // instantiate the object
            MenuItemImage menuItemImage = new MenuItemImage();
            // Initial Sprites
            
            // normal
            if (string.IsNullOrEmpty(normalImgName))
            {
                throw new ArgumentNullException("normalImgName");
            }
            menuItemImage.normalImage = Sprite.SpriteWithFile(normalImgName);
            if (menuItemImage.normalImage == null)
            {
                throw new ArgumentNullException("NormalImg");
            }
            // select
            if (string.IsNullOrEmpty(selectImgName))
            {
                throw new ArgumentNullException("selectImgName");
            }
            menuItemImage.selectImage = Sprite.SpriteWithFile(selectImgName);
            if (menuItemImage.selectImage == null)
            {
                throw new ArgumentNullException("SelectImg");
            }
            // disable
            if (!string.IsNullOrEmpty(disableImgName))
            {
                menuItemImage.disableImage = Sprite.SpriteWithFile(disableImgName);
                if (menuItemImage.disableImage == null)
                {
                    throw new ArgumentNullException("DisableImg");
                }
            }
            // Content size comes from the normal sprite, so layout and hit testing use that size
            // for every state.
            menuItemImage.ContentSize = menuItemImage.normalImage.ContentSize;
            menuItemImage.SelectHandler = selecthandler;
            menuItemImage.UnSelectHandler = unSelecthandler;
            return menuItemImage;
        }

        public bool IsActive { get; set; }

        private bool isSelected;
        public bool IsSelected 
        {
            get
            {
                
                return isSelected;
            }
            set
            {
                
                isSelected = value;
            }
        }

        private bool isEnable;
        public bool IsEnabled
        {
            get
            {
                return isEnable;
            }
            set
            {
                isEnable = value;
            }
        }

        public MenuItemSelecthandler SelectHandler { get; set; }

        public MenuItemUnSelecthandler UnSelectHandler { get; set; }

        /// <summary>
        /// Offsets the position by the anchor's share of the unscaled size. Position (100, 50),
        /// size 40 by 20 and anchor (0.5, 0.5) give a rect starting at (80, 40) that is 40 by 20.
        /// </summary>
        public override CGRect Rect
        {
            get
            {
                CGPoint pos = Position;
                return new CGRect(pos.X - ContentSize.Width * AnchorPoint.X,
                        Position.Y - ContentSize.Height * AnchorPoint.Y,
                        ContentSize.Width,
                        ContentSize.Height);
            }
        }

        /// <summary>
        /// A disabled item ignores activation even when a handler is set. UnActivate follows the
        /// same rule for the unselect handler.
        /// </summary>
        public void Activate()
        {
            if (IsEnabled)
            {
                if (SelectHandler != null)
                {
                    SelectHandler.Invoke();
                }
            }
        }

        public void UnActivate()
        {
            if (IsEnabled)
            {
                if (UnSelectHandler != null)
                {
                    UnSelectHandler.Invoke();
                }
            }
        }

        /// <summary>
        /// A disabled item falls back to the normal image when no disabled image was loaded.
        /// </summary>
        public override void Draw()
        {
            if (IsEnabled)
            {
                if (IsSelected)
                {
                    selectImage.Draw();
                }
                else
                {
                    normalImage.Draw();
                }
            }
            else if (disableImage != null)
            {
                disableImage.Draw();
            }
            else if (normalImage != null)
            {
                normalImage.Draw();
            }
        }

        Sprite normalImage,
                selectImage,
                disableImage;

        public override float Opacity
        {
            get
            {
                // The getter reports only the normal sprite's opacity.
                return normalImage.Opacity;
            }
            set
            {
                normalImage.Opacity = value;
                selectImage.Opacity = value;
            }
        }

        #endregion Methods
    }
}
