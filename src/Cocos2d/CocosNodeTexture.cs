/*
 * Contract for nodes with a texture and a blend function pair.
 */
namespace Cocos2d
{
	internal interface CocosNodeTexture
	{
		Texture2D Texture { get; set; }
		ccBlendFunc BlendFunc { get; set; }
	}
}
