/*
 * Callback delegate with no arguments and no return value.
 */
namespace Cocos2d
{
	internal delegate void DragStophandler();
}
