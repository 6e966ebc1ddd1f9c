/*
 * A menu layer that lays out MenuItemImage children in a row or column and turns left-button
 * presses into item activation. Layout runs whenever items are added or Alignment or Padding
 * changes, stacking children from offset zero in child order. A press selects and highlights the
 * enabled, visible item under the cursor. Move events are consumed while that selection is held,
 * and a release activates the item only if the cursor is still over the same item. The selection
 * lives in selectedItem and is cleared on every left release that had one.
 */
namespace Cocos2d
{
    using System.Windows.Forms;

    class CocosMenu : Layer
    {
        #region Constructors (1)

        /// <summary>
        /// Every menu takes input from the moment it is constructed.
        /// </summary>
        public CocosMenu()
        {
            IsInputEnabled = true;
        }

        #endregion Constructors

        /// <summary>
        /// Returns 1. InputDispatcher orders handlers by ascending Priority, so the menu is asked
        /// before any handler with a higher value.
        /// </summary>
        public override int Priority
        {
            get
            {
                return 1;
            }
        }

        #region Properties (2)

        protected MenuAlignment alignment = MenuAlignment.Horizontal;
        public MenuAlignment Alignment 
        {
            get
            {
                return alignment;
            }
            set
            {
                alignment = value;
                AlignMenuItems();
            }
        }

        protected float padding;
        public float Padding 
        {
            get
            {
                return padding;
            }
            set
            {
                padding = value;
                AlignMenuItems();
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds a menu and adds the items in argument order, which is also their layout order.
        /// </summary>
        public static CocosMenu InitWithItems(params MenuItemImage[] items)
        {
            CocosMenu cocosmenu = new CocosMenu();
            cocosmenu.AddItems(items);
            return cocosmenu;
        }

        /// <summary>
        /// Adds the items in order and lays them out.
        /// </summary>
        protected void AddItems(params MenuItemImage[] items)
        {
            foreach (var item in items)
            {
                AddChild(item);
            }
            AlignMenuItems();
        }

        /// <summary>
        /// Any alignment value other than Vertical or Horizontal leaves positions as they are.
        /// </summary>
        public void AlignMenuItems()
        {
            switch (alignment)
            {
                case MenuAlignment.Vertical:
                    AlignItemsVertically();
                    break;
                case MenuAlignment.Horizontal:
                    AlignItemsHorizontally();
                    break;
            }
        }

        protected void AlignItemsVertically()
        {
            float y = 0f;
            // Every child is cast to MenuItemImage here, so adding any other node type makes
            // layout throw InvalidCastException. Each item is centred on its slot. With scale 1,
            // padding 10 and heights 40 then 60, the centres fall at y 20 and y 50 + 30 = 80.
            foreach (MenuItemImage item in Children)
            {
                item.Position = new CGPoint(
                    0, y + item.ContentSize.Height * item.ScaleY / 2);

                y += item.ContentSize.Height * item.ScaleY + padding;
            }
        }

        protected void AlignItemsHorizontally()
        {
            float x = 0f;
            // Same stacking along x: the row starts at x 0 with increasing x, and y stays fixed at
            // 0.
            foreach (MenuItemImage item in Children)
            {
                item.Position = new CGPoint(
                    x + item.ContentSize.Width * item.ScaleX / 2, 0);

                x += item.ContentSize.Width * item.ScaleX + padding;
            }
        }

        #endregion Methods

        #region Variables Declaration (2)

        /// <summary>
        /// The item currently pressed, or null. It is set on a left press and cleared on a left
        /// release.
        /// </summary>
        protected MenuItemImage selectedItem;

        protected float myOpacity = 1f;

        #endregion Variables Declaration

        public override float Opacity
        {
            get
            {
                return myOpacity;
            }
            set
            {
                myOpacity = value;
                // Pushes the menu's opacity down to each child.
                foreach (CocosNode item in Children)
                {
                    MenuItemImage child = item as MenuItemImage;
                    child.Opacity = myOpacity;
                }
            }
        }

        /// <summary>
        /// Clears the previous item's highlight before switching. Passing the already selected item
        /// returns early and keeps it. A null or disabled item leaves nothing selected. The caller
        /// sets IsSelected on the new item.
        /// </summary>
        protected void SelectItem(MenuItemImage item)
        {
            if (selectedItem != null)
            {
                if (selectedItem == item)
                {
                    return;
                }
                selectedItem.IsSelected = false;
                selectedItem = null;
            }
            if ((item != null) && (item.IsEnabled))
            {
                selectedItem = item;
            }
        }

        protected MenuItemImage ItemForPoint(int x, int y)
        {
            // Window coordinates go through the Director, then into each item's own space. There
            // the hit box runs from 0 to the item's unscaled width and height. When items overlap,
            // the first child in order that contains the point wins.
            CGPoint touchLocation = Director.Instance.ConvertCoordinate(x, y);
            foreach (MenuItemImage item in Children)
            {
                CGPoint local = item.ConvertToSelfSpace(touchLocation);

                CGRect r = item.Rect;
                r = new CGRect(0, 0, r.Width, r.Height);

                if (r.ContainPoint(local))
                {
                    return item;
                }
            }
            return null;
        }

        #region InputHandler implementation

        public override EventHandleValue OnMouseDown(MouseEventArgs args)
        {
            if (!Visible) return EventHandleValue.EventIgnore;

            if (args.Button == MouseButtons.Left)
            {
                MenuItemImage item = ItemForPoint(args.X, args.Y);
                SelectItem(item);
                // An invisible item is not highlighted, and the selection is dropped so the press
                // falls through to other handlers.
                if (selectedItem != null && selectedItem.Visible)
                {
                    selectedItem.IsSelected = true;

                    return EventHandleValue.EventHandled;
                }
                selectedItem = null;
            }
            return EventHandleValue.EventIgnore;
        }

        public override EventHandleValue OnMouseMove(MouseEventArgs args)
        {
            if (!Visible) return EventHandleValue.EventIgnore;

            // While a press is held on an item, moves are consumed so lower-ranked handlers don't
            // react to the drag.
            if (selectedItem != null)
            {
                return EventHandleValue.EventHandled;
            }
            return EventHandleValue.EventIgnore;
        }

        public override EventHandleValue OnMouseUp(MouseEventArgs args)
        {
            if (!Visible) return EventHandleValue.EventIgnore;

            if (args.Button == MouseButtons.Left)
            {
                if (selectedItem != null)
                {
                    selectedItem.IsSelected = false;

                    // Activation needs the release to land on the same item that was pressed;
                    // releasing elsewhere only removes the highlight. The event is consumed either
                    // way.
                    MenuItemImage item = ItemForPoint(args.X, args.Y);
                    if (item == selectedItem && selectedItem.Visible)
                    {
                        selectedItem.Activate();
                    }
                    selectedItem = null;

                    return EventHandleValue.EventHandled;
                }
            }
            return EventHandleValue.EventIgnore;
        }

        #endregion InputHandler implementation
    }
}
