/*
 * Two-valued result that mouse and input handlers return to say whether they consumed or ignored
 * an event.
 */
using System.Windows.Forms;

namespace Cocos2d
{
    internal enum EventHandleValue
    {
        EventIgnore,
        EventHandled
    }
}
