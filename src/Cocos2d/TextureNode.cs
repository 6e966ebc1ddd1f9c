namespace Cocos2d
{
    /// <summary>
    /// Node showing one texture, centred on its position and drawn with the node's opacity, which
    /// starts at 1.
    /// </summary>
    class TextureNode : CocosNode
    {
        private Texture2D texture;

        public TextureNode(Texture2D texture)
        {
            Texture = texture;
            AnchorPoint = new CGPoint(0.5f, 0.5f);
            Opacity = 1f;
        }

        /// <summary>
        /// Setting the texture gives the node the texture's size.
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
            set
            {
                texture = value;
                ContentSize = new CGSize(value.Width, value.Height);
            }
        }

        /// <summary>
        /// Draws the texture from the node's origin. Within Visit the anchor step of Transform puts
        /// its centre on the position; a caller that draws the node directly gets it at its origin.
        /// </summary>
        public override void Draw()
        {
            gl.Enable(gl.TEXTURE_2D);
            gl.Color4f(1, 1, 1, Opacity);
            texture.DrawAtPoint(CGPoint.Empty);
            gl.Color4f(1, 1, 1, 1);
            gl.Disable(gl.TEXTURE_2D);
        }
    }
}
