/*
 * Full-window node that can receive input. It sizes itself to the window and centres its anchor
 * without applying the anchor relatively. While running, it registers with InputDispatcher if
 * IsInputEnabled is set. Its input handlers ignore every event until a subclass overrides them.
 */
namespace Cocos2d
{
    class Layer : CocosNode, InputHandler
    {
        public Layer()
        {
            this.ContentSize = Director.Instance.WindowSize;
            // ContentSize is already set, so TransformAnchor becomes the window centre; for
            // example, 1024 x 768 gives (512, 384).
            this.AnchorPoint = new CGPoint(0.5f, 0.5f);
            this.RelativeAnchorPoint = false;

            this.IsInputEnabled = false;
        }

        public bool IsInputEnabled
        {
            get;
            set;
        }

        public virtual EventHandleValue OnMouseDown(System.Windows.Forms.MouseEventArgs args)
        {
            return EventHandleValue.EventIgnore;
        }

        public virtual EventHandleValue OnMouseMove(System.Windows.Forms.MouseEventArgs args)
        {
            return EventHandleValue.EventIgnore;
        }

        public virtual EventHandleValue OnMouseUp(System.Windows.Forms.MouseEventArgs args)
        {
            return EventHandleValue.EventIgnore;
        }

        public virtual EventHandleValue OnKeyDown(System.Windows.Forms.KeyEventArgs args)
        {
            return EventHandleValue.EventIgnore;
        }

        public virtual int Priority
        {
            // Fixed priority of 2 reported to the dispatcher, unless a subclass overrides it.
            get { return 2; }
        }

        public override void OnEnter()
        {
            base.OnEnter();

            if (this.IsInputEnabled)
            {
                // Registration follows base.OnEnter, so children have already entered. OnExit
                // likewise unregisters only after its children have exited.
                InputDispatcher.Instance.AddHandler(this);
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            if (this.IsInputEnabled)
            {
                InputDispatcher.Instance.RemoveHandler(this);
            }
        }

        public void SetInputHanderEnable(bool bEnable)
        {
            // Unlike OnEnter, this registers or unregisters immediately, whether or not the layer
            // is running.
            this.IsInputEnabled = bEnable;

            if (bEnable)
            {
                InputDispatcher.Instance.AddHandler(this);
            }
            else
            {
                InputDispatcher.Instance.RemoveHandler(this);
            }
        }
    }
}
