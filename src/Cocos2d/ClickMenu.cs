using System.Windows.Forms;

namespace Cocos2d
{
    /// <summary>
    /// Menu whose items toggle: a click (press and release over the same item) selects the item
    /// and calls its Activate, the next click unselects it and calls its UnActivate. An item shows
    /// its selected image while it is selected.
    /// </summary>
    class ClickMenu : CocosMenu
    {
        public static ClickMenu InitWithClickItems(params MenuItemImage[] items)
        {
            ClickMenu clickMenu = new ClickMenu();
            clickMenu.AddItems(items);
            return clickMenu;
        }

        public override EventHandleValue OnMouseUp(MouseEventArgs args)
        {
            if (!Visible) return EventHandleValue.EventIgnore;

            if (args.Button == MouseButtons.Left && selectedItem != null)
            {
                MenuItemImage item = ItemForPoint(args.X, args.Y);
                if (item == selectedItem && selectedItem.Visible)
                {
                    selectedItem.IsActive = !selectedItem.IsActive;
                    if (selectedItem.IsActive)
                    {
                        selectedItem.Activate();
                    }
                    else
                    {
                        selectedItem.UnActivate();
                    }
                }

                // The press showed the selected image; an active item keeps it.
                selectedItem.IsSelected = selectedItem.IsActive;
                selectedItem = null;
                return EventHandleValue.EventHandled;
            }
            return EventHandleValue.EventIgnore;
        }
    }
}
