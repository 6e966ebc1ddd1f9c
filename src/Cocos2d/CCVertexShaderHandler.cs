/*
 * Generic delegate that turns one glyph position into a value of type T.
 */
namespace Cocos2d
{
	internal delegate T VertexShaderHandler<T>(GlyphPosition glyph);
}
