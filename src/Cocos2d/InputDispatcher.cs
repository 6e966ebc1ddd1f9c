/*
 * A single shared dispatcher hooks a form's mouse and key events. It offers each event to
 * registered handlers in ascending Priority order until one returns EventHandled. Mouse events are
 * skipped entirely when MouseEnabled is false, while key events ignore that flag.
 */
namespace Cocos2d
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    class InputDispatcher
    {
        private static InputDispatcher instance = new InputDispatcher();

        private InputDispatcher()
        {
            MouseEnabled = true;
        }

        public static InputDispatcher Instance
        {
            get
            {
                return instance;
            }
        }

        public bool MouseEnabled { get; set; }


        #region Event handling

        Form attachWindow;

        /// <summary>
        /// Handlers receive nothing until a window has been attached here, because dispatch is
        /// driven only by the form's events.
        /// </summary>
        public void AttachWindow(Form window)
        {
            if (window == null)
                throw new ArgumentNullException("window");

            attachWindow = window;
            window.MouseDown += OnMouseDown;
            window.MouseUp += OnMouseUp;
            window.MouseMove += OnMouseMove;
            window.KeyDown += OnKeyDown;
        }

        List<InputHandler> inputHandlers = new List<InputHandler>();
        public void AddHandler(InputHandler handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            // acsending
            int pos = 0;
	        // pos counts handlers with strictly lower Priority, so a new handler goes before
	        // existing ones of equal Priority. For example, priorities 0, 1, 1 plus a new handler
	        // of 1 gives pos 1, ahead of both 1s. A handler already in the list returns early and
	        // keeps its place.
	        foreach (InputHandler it in inputHandlers)
	        {
		        if(it.Priority < handler.Priority) pos++;
		        if(it == handler) return;
	        }
	
	        inputHandlers.Insert(pos, handler);
        }

        public void RemoveHandler(InputHandler handler)
        {
            inputHandlers.Remove(handler);
        }

        void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (!MouseEnabled) return;

            // Index 0 holds the lowest Priority, so it sees the event first. A handler that
            // returns EventHandled keeps all later handlers from seeing the event.
            for (int i = 0; i < inputHandlers.Count; i++)
            {
                if (inputHandlers[i].OnMouseDown(e) == EventHandleValue.EventHandled)
                {
                    return;
                }
            }
        }

        void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (!MouseEnabled) return;

            for (int i = 0; i < inputHandlers.Count; i++)
            {
                if (inputHandlers[i].OnMouseUp(e) == EventHandleValue.EventHandled)
                {
                    return;
                }
            }
        }

        void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!MouseEnabled) return;

            for (int i = 0; i < inputHandlers.Count; i++)
            {
                if (inputHandlers[i].OnMouseMove(e) == EventHandleValue.EventHandled)
                {
                    return;
                }
            }
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            for (int i = 0; i < inputHandlers.Count; i++)
            {
                if (inputHandlers[i].OnKeyDown(e) == EventHandleValue.EventHandled)
                {
                    return;
                }
            }
        }

        #endregion Event handling
    }
}
