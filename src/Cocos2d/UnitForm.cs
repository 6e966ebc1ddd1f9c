/*
 * Contract for objects that receive mouse and key events, each returning whether the event was
 * handled, plus a priority. The priority enum numbers dialog 0, button 1 and layer 2.
 */
using System.Windows.Forms;

namespace Cocos2d
{
    interface InputHandler
    {
        EventHandleValue OnMouseDown(MouseEventArgs args);
        EventHandleValue OnMouseMove(MouseEventArgs args);
        EventHandleValue OnMouseUp(MouseEventArgs args);
        EventHandleValue OnKeyDown(KeyEventArgs args);
        int Priority {
            get;
        }
    }

    enum IputPriorityValue
    {
        Dialog = 0,
        Button = 1,
        Layer = 2,
    }
}
