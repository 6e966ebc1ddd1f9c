/*
 * Callback delegate given an integer type code, returning nothing.
 */
namespace Cocos2d
{
	internal delegate void DragActivehandler(int eType);
}
