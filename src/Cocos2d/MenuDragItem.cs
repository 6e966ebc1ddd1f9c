namespace Cocos2d
{
    /// <summary>
    /// Item of a CocosDragMenu. Activate fires ActiveHandler with the item's DragType while a drag
    /// goes on, and Stop fires StopHandler when it ends; a disabled item fires neither.
    /// </summary>
    class MenuDragItem : CocosNode
    {
        public MenuDragItem()
        {
            IsEnabled = true;
        }

        public bool IsEnabled { get; set; }

        public bool IsSelected { get; set; }

        public int DragType { get; set; }

        public DragActivehandler ActiveHandler { get; set; }

        public DragStophandler StopHandler { get; set; }

        public void Activate()
        {
            if (IsEnabled && ActiveHandler != null)
            {
                ActiveHandler(DragType);
            }
        }

        public void Stop()
        {
            if (IsEnabled && StopHandler != null)
            {
                StopHandler();
            }
        }
    }
}
