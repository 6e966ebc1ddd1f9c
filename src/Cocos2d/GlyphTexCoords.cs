namespace Cocos2d
{
    /// <summary>
    /// A glyph's cell in the font texture, from (U1, V1) at its top left to (U2, V2) at its
    /// bottom right, each 0 to 1.
    /// </summary>
    internal struct GlyphTexCoords
    {
        public float U1;
        public float V1;
        public float U2;
        public float V2;

        public GlyphTexCoords(float u1, float v1, float u2, float v2)
        {
            U1 = u1;
            V1 = v1;
            U2 = u2;
            V2 = v2;
        }
    }
}
