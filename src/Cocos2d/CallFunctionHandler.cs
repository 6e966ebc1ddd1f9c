/*
 * Callback delegate that receives the target node and returns nothing.
 */
namespace Cocos2d
{
	internal delegate void CallFunctionHandler(CocosNode target);
}
