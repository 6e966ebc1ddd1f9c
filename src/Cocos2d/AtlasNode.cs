/*
 * Draws a row of cells cut from one texture grid. The constructor loads the texture into a
 * TextureAtlas, counts how many whole cells fit across and down, and stores each cell's size as a
 * share of the texture. Subclasses fill the atlas quads from these values, and Draw sends them all
 * to GL at once.
 */
namespace Cocos2d
{
    class AtlasNode : CocosNode
    {
        protected TextureAtlas textureAtlas;
        protected int itemsPerRow;
        protected int itemsPerColumn;
        protected float texSepX;
        protected float texStepY;

        protected int itemWidth;
        protected int itemHeight;

        public AtlasNode(string tile, int tileWidth, int tileHeight, int itemsToRender)
        {
            InitWidthTileFile(tile, tileWidth, tileHeight, itemsToRender);
        }

        public TextureAtlas TextureAtlas
        {
            get
            {
                return textureAtlas;
            }
        }

        public override void Draw()
        {
            if (textureAtlas != null)
            {
                // The client states and texturing are turned on only for DrawQuads and off again
                // afterwards, so later nodes start from the same GL state.
                gl.EnableClientState(gl.VERTEX_ARRAY);
                gl.EnableClientState(gl.TEXTURE_COORD_ARRAY);

                gl.Enable(gl.TEXTURE_2D);

                textureAtlas.DrawQuads();
                   
                gl.Disable(gl.TEXTURE_2D);

                gl.DisableClientState(gl.VERTEX_ARRAY);
                gl.DisableClientState(gl.TEXTURE_COORD_ARRAY);
            }

        }

        private void InitWidthTileFile(string tile, int tileWidth, int tileHeight, int itemsToRender)
        {
            itemWidth = tileWidth;
            itemHeight = tileHeight;

            textureAtlas = new TextureAtlas(tile, itemsToRender);

            CalculateMaxItems();
            CalculateTexCoordsSteps();
        }

        private void CalculateMaxItems()
        {
            // Integer division counts only whole cells. A 256-wide texture with 30-wide cells
            // gives 8 per row, and the last 16 pixels go unused. A zero tile size throws
            // DivideByZeroException here.
            itemsPerColumn = textureAtlas.Texture.Height / itemHeight;
            itemsPerRow = textureAtlas.Texture.Width / itemWidth;
        }

        private void CalculateTexCoordsSteps()
        {
            // Each step is a texture-coordinate span. A 16-wide cell in a 256-wide texture gives
            // 0.0625.
            texSepX = (float)itemWidth / textureAtlas.Texture.Width;
            texStepY = (float)itemHeight / textureAtlas.Texture.Height;
        }
    }
}
