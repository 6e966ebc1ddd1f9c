/*
 * Parameterless callback delegates for item select and unselect, plus a layout direction enum.
 */
namespace Cocos2d
{
	internal delegate void MenuItemSelecthandler();

	internal delegate void MenuItemUnSelecthandler();

	internal enum MenuAlignment
	{
		Vertical = 0,
		Horizontal = 1
	}
}
