/*
 * Shows a string as one textured quad per character, taken from a character-map image. A
 * character's index is its code minus mapStartchar, and that index picks a cell in the grid set up
 * by AtlasNode. Characters are placed left to right, each itemWidth apart. Setting Label resizes
 * the atlas to the new length and rebuilds every quad.
 */
using Cocos2d;

namespace Cocos2d
{
    class LabelAtlas : AtlasNode
    {
        private char mapStartchar;
        private string label;

        public LabelAtlas(string label, string charMapFile,
            int itemWidth, int itemHeight, char c) :
            base(charMapFile, itemWidth, itemHeight, label.Length)
        {
            mapStartchar = c;
            // Going through the property builds the quads in the constructor.
            Label = label;
        }

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
                textureAtlas.ResizeCapacity(Label.Length);
                UpdateAtlasValues();
            }
        }

        private void UpdateAtlasValues()
        {
            int labelLength = Label.Length;

            // One quad is reused for all characters. Its colours are set once to opaque white, and
            // only the texture and vertex fields change in the loop before each UpdateQuad.
            ccV3F_C4F_Quad quad = new ccV3F_C4F_Quad();

            quad.tl.colors.r = 1;
            quad.tl.colors.g = 1;
            quad.tl.colors.b = 1;
            quad.tl.colors.a = 1;

            quad.tr.colors.r = 1;
            quad.tr.colors.g = 1;
            quad.tr.colors.b = 1;
            quad.tr.colors.a = 1;

            quad.bl.colors.r = 1;
            quad.bl.colors.g = 1;
            quad.bl.colors.b = 1;
            quad.bl.colors.a = 1;

            quad.br.colors.r = 1;
            quad.br.colors.g = 1;
            quad.br.colors.b = 1;
            quad.br.colors.a = 1;

            for (int n = 0; n < labelLength; ++n)
            {
                // With mapStartchar '0', the character '7' and 4 cells per row, a = 7, so row = 3
                // and cow = 1. The cell then starts at u = 3 * texSepX and v = texStepY.
                int a = Label[n] - mapStartchar;

                float row = a % itemsPerRow;
                float cow = a / itemsPerRow;

                float left = (float)row * texSepX;
                float top = (float)cow * texStepY;

                // The top corners take the lower v, so grid rows are counted down from the top of
                // the image.
                quad.tl.texCoords.u = left;
                quad.tl.texCoords.v = top;

                quad.tr.texCoords.u = left + texSepX;
                quad.tr.texCoords.v = top;

                quad.bl.texCoords.u = left;
                quad.bl.texCoords.v = top + texStepY;

                quad.br.texCoords.u = left + texSepX;
                quad.br.texCoords.v = top + texStepY;

                // Character n covers x from n * itemWidth to (n + 1) * itemWidth, with its bottom
                // at y = 0 and its top at itemHeight.
                quad.bl.vertices.x = n * itemWidth;
                quad.bl.vertices.y = 0;
                quad.bl.vertices.z = 0;

                quad.br.vertices.x = n * itemWidth + itemWidth;
                quad.br.vertices.y = 0;
                quad.br.vertices.z = 0;

                quad.tl.vertices.x = n * itemWidth;
                quad.tl.vertices.y = itemHeight;
                quad.tl.vertices.z = 0;

                quad.tr.vertices.x = n * itemWidth + itemWidth;
                quad.tr.vertices.y = itemHeight;
                quad.tr.vertices.z = 0;

                textureAtlas.UpdateQuad(ref quad, n);
            }
        }
    }
}
