/*
 * Mouse callback that returns whether it handled the event or ignored it.
 */
using System.Windows.Forms;

namespace Cocos2d
{
	internal delegate EventHandleValue MouseHandler(MouseEventArgs e);
}
