namespace Cocos2d
{
    /// <summary>
    /// One glyph of a drawn string, as VertexShaderHandler receives it. No caller reads a member
    /// of it yet.
    /// </summary>
    internal struct GlyphPosition
    {
    }
}
