/*
 * Layer whose children are MenuDragItem objects. It lays them out in a column or a row and turns
 * left-button presses into drags. The selectedItem field carries the drag between the handlers:
 * mouse down picks the item under the pointer, each mouse move calls Activate on it again, and
 * mouse up stops it and clears the selection. Setting Alignment or Padding redoes the layout at
 * once. Items added after that keep their positions until one of the two is set again.
 */
using System.Windows.Forms;

namespace Cocos2d
{
    class CocosDragMenu : Layer
    {
        private MenuDragItem selectedItem;
        private MenuAlignment alignment;
        private CGPoint uiPosition;
        private float myOpacity = 1;
        private float padding = 5;

        public CocosDragMenu()
        {
            IsInputEnabled = true;
        }

        public override int Priority
        {
            get
            {
                return 1;
            }
        }

        public override float Opacity
        {
            get
            {
                return myOpacity;
            }
            set
            {
                myOpacity = value;

                // Every child is treated as a MenuDragItem, and the new opacity is pushed to each
                // of them.
                foreach (CocosNode node in Children)
                {
                    MenuDragItem item = node as MenuDragItem;

                    item.Opacity = myOpacity;
                }

            }
        }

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

        public CGPoint UIPos
        {
            get
            {
                return uiPosition;
            }
            set
            {
                uiPosition = value;
            }
        }

        public static CocosDragMenu InitWithDragItems(params MenuDragItem[] items)
        {
            CocosDragMenu menu = new CocosDragMenu();

            foreach (MenuDragItem item in items)
            {
                menu.AddChild(item);
            }

            return menu;
        }

        /// <summary>
        /// Any alignment other than Vertical or Horizontal leaves the item positions as they are.
        /// </summary>
        private void AlignMenuItems()
        {
            switch (alignment)
            {
                case MenuAlignment.Vertical:
                    AlignItemsVertically();
                    break;
                case MenuAlignment.Horizontal:
                    AlignItemsHorizontally();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Positions are item centres. The column starts at y = 0 and grows upward by each scaled
        /// height plus padding. Example: two items 20 high at scale 1 with padding 5 sit at y = 10
        /// and y = 35.
        /// </summary>
        private void AlignItemsVertically()
        {
            float yCoord = 0;

            foreach (MenuDragItem item in Children)
            {
                item.Position = new CGPoint(0f, yCoord + item.ContentSize.Height * item.ScaleY / 2);
                yCoord += item.ContentSize.Height * item.ScaleY + padding;
            }
        }

        /// <summary>
        /// This works like the vertical layout along x, using each item's scaled width.
        /// </summary>
        private void AlignItemsHorizontally()
        {
            float xCoord = 0;

            foreach (MenuDragItem item in Children)
            {
                item.Position = new CGPoint(xCoord + item.ContentSize.Width * item.ScaleX / 2, 0f);
                xCoord += item.ContentSize.Width * item.ScaleX + padding;
            }
        }

        /// <summary>
        /// The hit is stored even when it is null or disabled. Only an enabled item is marked
        /// selected and activated.
        /// </summary>
        private void DragItemBegin(MenuDragItem item)
        {
            selectedItem = item;
            if (null != item)
            {
                if (item.IsEnabled)
                {
                    item.IsSelected = true;
                    item.Activate();
                }
            }
        }

        /// <summary>
        /// Callers check selectedItem for null first, because this dereferences it straight away.
        /// </summary>
        private void DragItemEnd()
        {
            selectedItem.Stop();
            selectedItem.IsSelected = false;
            selectedItem = null;
        }

        public override EventHandleValue OnMouseDown(System.Windows.Forms.MouseEventArgs args)
        {
            if (!Visible)
            {
                return EventHandleValue.EventIgnore;
            }

            if (args.Button == System.Windows.Forms.MouseButtons.Left)
            {
                MenuDragItem item = ItemForPoint(args.X, args.Y);
                DragItemBegin(item);

                // The press is claimed only when it hits a visible item. Otherwise EventIgnore
                // lets the event go on to other handlers.
                if (null != selectedItem)
                {
                    if (selectedItem.Visible)
                    {
                        return EventHandleValue.EventHandled;
                    }
                }
            }

            return EventHandleValue.EventIgnore;
        }

        public override EventHandleValue OnMouseMove(System.Windows.Forms.MouseEventArgs args)
        {
            if (!Visible)
            {
                return EventHandleValue.EventIgnore;
            }

            // While the button is held, each move calls Activate on the item again. Moves are
            // still reported as ignored.
            if (null != selectedItem)
            {
                if (selectedItem.Visible)
                {
                    selectedItem.Activate();
                }
            }

            return EventHandleValue.EventIgnore;
        }

        public override EventHandleValue OnMouseUp(System.Windows.Forms.MouseEventArgs args)
        {
            if (!Visible)
            {
                return EventHandleValue.EventIgnore;
            }

            if (args.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (null != selectedItem)
                {
                    if (selectedItem.Visible)
                    {
                        DragItemEnd();
                        return EventHandleValue.EventHandled;
                    }
                }
            }

            return EventHandleValue.EventIgnore;
        }

        private MenuDragItem ItemForPoint(int x, int y)
        {
            // Window coordinates have y growing downward. They are converted to GL coordinates,
            // with y growing upward, before the hit test.
            CGPoint vec = Director.Instance.ConvertCoordinate(x, y);

            foreach (MenuDragItem node in Children)
            {
                CGPoint selfPoint = node.ConvertToSelfSpace(vec);

                CGRect rect = node.Rect;
                // The point is already in the node's own space, so the rectangle is moved to the
                // origin. The first child in order that contains the point wins.
                rect = new CGRect(0, 0, rect.Width, rect.Height);
                if (rect.ContainPoint(selfPoint))
                {
                    return node;
                }

            }

            return null;
        }
    }
}
