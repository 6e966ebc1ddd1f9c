/*
 * Single shared object that binds EGL rendering to a form, sets up the GL projections, and runs
 * the scene loop. AttachWindow has to run first: it creates the display, surface and context,
 * makes them current, sets the GL state and hooks up input. Run starts the first scene. Push,
 * Replace and Pop only set nextScene, and the switch happens inside the next MainLoop call. Each
 * MainLoop call measures the elapsed time, ticks the scheduler unless paused, swaps to any pending
 * scene, visits the running scene, draws the message overlay and swaps buffers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Cocos2d
{
    class Director : IDisposable
    {
        public const string GameDataFile =
            @"\Application Data\SynoMex\FlightCommander\";

        private const string GameSnapFile =
            @"\My Documents\My Pictures";

        private static Director director;

        private int myLastFrame;
        /// <summary>
        /// Ring of tick counts for the last 30 frames, read by CountFps.
        /// </summary>
        private int[] myFrameTracker = new int[30];
        private float myFps;

        private System.Windows.Forms.Form attachForm;

        private EGLDisplay eglDisplay;
        private EGLSurface eglSurface;
        private EGLContext eglContext;

        private Scene runningScene = null;
        private Scene nextScene = null;

        private Stack<Scene> sceneStack = new Stack<Scene>();

        private int lastUpdateTick;
        /// <summary>
        /// Set by Run so that the first frame reports zero elapsed time and time spent before the
        /// scene started is not counted.
        /// </summary>
        private bool nextDeltaTimeZero = false;
        private float elapsedTime;

        private bool isPaused = false;

        private CGSize winSize;

        private GlyphColors colors;

        private Director()
        {
        }

        public static Director Instance
        {
            get
            {
                // The instance is created on first access and reused after that.
                if (director == null)
                    director = new Director();

                return director;
            }
        }


        public bool IsPaused
        {
            get
            {
                return isPaused;
            }
            set
            {
                isPaused = value;
            }
        }

        public bool IsVGA
        {
            get;
            set;
        }

        public System.Windows.Forms.Form AttachForm
        {
            get
            {
                return attachForm;
            }
            set
            {
                attachForm = value;
            }
        }

        public CGSize WindowSize
        {
            get
            {
                return winSize;
            }
        }

        public int LastUpdate
        {
            get;
            set;
        }


        public void AttachWindow(System.Windows.Forms.Form form)
        {
            attachForm = form;
            // The size is read once here. WindowSize and the 2D projections do not follow later
            // resizes of the form.
            winSize = new CGSize(attachForm.ClientSize.Width, attachForm.ClientSize.Height);

            eglDisplay = egl.GetDisplay(new EGLNativeDisplayType(form));
            int major;
            int minor;

            egl.Initialize(eglDisplay, out major, out minor);

            EGLConfig[] configs = new EGLConfig[10];
            // Name and value pairs ending in NONE: 5-6-5 colour bits, a 16-bit depth buffer and a
            // window surface.
            int[] attributes = new int[] {
                egl.RED_SIZE, 5,
                egl.GREEN_SIZE, 6,
                egl.BLUE_SIZE, 5,
                egl.DEPTH_SIZE, 16,
                egl.SURFACE_TYPE, egl.WINDOW_BIT,
                egl.STENCIL_SIZE, egl.DONT_CARE,
                egl.NONE, egl.NONE
            };

            int numConfigs;
            // Up to 10 matching configs are asked for, and only the first is used. If none match,
            // an exception is thrown.
            if (!egl.ChooseConfig(eglDisplay, attributes,
                configs, configs.Length, out numConfigs) || numConfigs < 1)
            {
                throw new System.InvalidOperationException("Unable to choose config.");
            }

            EGLConfig config = configs[0];
            eglSurface = egl.CreateWindowSurface(eglDisplay, config, form.Handle, null);
            eglContext = egl.CreateContext(eglDisplay, config, EGLContext.None, null);

            // The context must be current before any gl call, which is why ClearColor and InitGL
            // come after MakeCurrent.
            egl.MakeCurrent(eglDisplay, eglSurface, eglSurface, eglContext);

            gl.ClearColor(0, 0, 0, 0);
            InitGL();

            InputDispatcher.Instance.AttachWindow(attachForm);
        }

        public void Set2DProjection()
        {
            gl.MatrixMode(gl.PROJECTION);
            gl.LoadIdentity();

            // Bottom-left origin with y up and one unit per pixel, matching what ConvertCoordinate
            // returns.
            gl.Orthof(0, WindowSize.Width, 0, WindowSize.Height, -1, 1);

            gl.MatrixMode(gl.MODELVIEW);
            gl.LoadIdentity();
        }

        public void Set3DProjection()
        {
            var clientRec = AttachForm.ClientRectangle;
            gl.Viewport(clientRec.Left, AttachForm.ClientRectangle.Top,
                        AttachForm.ClientRectangle.Width, AttachForm.ClientRectangle.Height);
            gl.MatrixMode(gl.PROJECTION);
            gl.LoadIdentity();
            // 60-degree vertical field of view, aspect ratio from the client size, and depth range
            // 0.5 to 1500.
            glu.Perspective(60.0f, (float)AttachForm.ClientSize.Width / AttachForm.ClientSize.Height, 0.5f, 1500);

            gl.MatrixMode(gl.MODELVIEW);
            gl.LoadIdentity();

            // The eye sits above the window centre at height Camera.ZEye and looks straight down
            // at the z = 0 plane, with y up.
            glu.LookAt(attachForm.ClientSize.Width / 2.0f, attachForm.ClientSize.Height / 2.0f, Camera.ZEye,
                        attachForm.ClientSize.Width / 2.0f, attachForm.ClientSize.Height / 2.0f, 0,
                       0f, 1.0f, 0);
        }

        public void SetTextProjection()
        {
            gl.MatrixMode(gl.PROJECTION);
            gl.LoadIdentity();

            // The y axis is flipped so that 0 is the top. The view is then turned a quarter turn
            // about the window centre, and the half-sizes are swapped so a Height-by-Width area
            // fills the window.
            gl.Orthof(0, WindowSize.Width, WindowSize.Height, 0, -10, 10);

            gl.MatrixMode(gl.MODELVIEW);
            gl.LoadIdentity();

            gl.Translatef(WindowSize.Width / 2, WindowSize.Height / 2, 0);
            gl.Rotatef(90, 0, 0, 1);
            gl.Translatef(-WindowSize.Height / 2, -WindowSize.Width / 2, 0);
        }

        /// <summary>
        /// Teardown runs only after a window has been attached. The first EGL call that fails
        /// throws, and attachForm is left set.
        /// </summary>
        public void Dispose()
        {
            if (attachForm != null)
            {
                if (!egl.DestroySurface(eglDisplay, eglSurface))
                {
                    throw new Exception("Error while destroying surface.");
                }

                if (!egl.DestroyContext(eglDisplay, eglContext))
                {
                    throw new Exception("Error while destroying context.");
                }

                if (!egl.Terminate(eglDisplay))
                {
                    throw new Exception("Error while terminating display.");
                }

                attachForm = null;
            }
        }

        public void Run(Scene s)
        {
            // Run starts the scene at once but does not push it onto sceneStack.
            nextDeltaTimeZero = true;

            runningScene = s;
            s.OnEnter();
        }

        public void PushScene(Scene scene)
        {
            // The scene currently running gets OnExit when the switch happens in MainLoop.
            sceneStack.Push(scene);
            nextScene = scene;
        }

        public void ReplaceScene(Scene scene)
        {
            nextScene = scene;
        }

        public void PopScene(Scene scene)
        {
            // Stack.Pop throws InvalidOperationException on an empty stack. After the last pop no
            // scene is scheduled, and the running scene stays.
            sceneStack.Pop();

            if (sceneStack.Count > 0)
                nextScene = sceneStack.Peek();
        }

        public void MainLoop()
        {
            CalculateDeltaTime();

            if (!IsPaused)
            {
                // While paused, the scheduler is skipped but the scene is still drawn.
                Scheduler.Instance.Tick(elapsedTime);
            }

            gl.Clear(gl.COLOR_BUFFER_BIT | gl.DEPTH_BUFFER_BIT);

            gl.PushMatrix();

            // The switch comes after the scheduler tick, so the new scene is visited in this same
            // frame.
            if (nextScene != null)
            {
                SetNextScene();
            }


            if (runningScene != null)
            {
                runningScene.Visit();
            }

            gl.PopMatrix();

            // The overlay is drawn after PopMatrix with its own projection, which then goes back
            // to 2D.
            ShowMessage();

            egl.SwapBuffers(eglDisplay, eglSurface);
        }

        public CGPoint ConvertCoordinate(float x, float y)
        {
            // Flips y for the window. In a 480-high window, y = 100 becomes 380.
            return new CGPoint(x, winSize.Height - y);
        }


        /// <summary>
        /// This needs runningScene to be set, so Run must come before any Push or Replace takes
        /// effect.
        /// </summary>
        private void SetNextScene()
        {
            runningScene.OnExit();
            runningScene = nextScene;
            nextScene = null;
            runningScene.OnEnter();
        }

        private void CalculateDeltaTime()
        {
            var now = System.Environment.TickCount;

            if (nextDeltaTimeZero)
            {
                elapsedTime = 0;
                nextDeltaTimeZero = false;
            }
            else
            {
                // TickCount is in milliseconds. A negative difference, such as after the counter
                // wraps, is clamped to 0.
                elapsedTime = (now - lastUpdateTick) / 1000.0f;
                elapsedTime = Math.Max(0, elapsedTime);
            }
            lastUpdateTick = now;
        }

        private void CountFps()
        {
            var t = System.Environment.TickCount;
            // The slot after the last one holds the tick from 30 frames ago. Dividing that span by
            // 30 gives the average frame length, so 30 frames over 1000 ms gives 30 fps. Until the
            // ring fills, the oldest entries are still 0.
            var frame = (myLastFrame + 1) % myFrameTracker.Length;
            var len = (t - myFrameTracker[frame]) / 1000.0f;
            var averageLen = len / myFrameTracker.Length;

            myFps = 1f / averageLen;

            myLastFrame = frame;
            myFrameTracker[frame] = t;
        }

        private void ShowMessage()
        {
            SetTextProjection();
            MessageRender.Instance.RenderMessage();

            Set2DProjection();
        }

        private void InitGL()
        {
            gl.Viewport(0, 0, (int)WindowSize.Width, (int)WindowSize.Height);

            gl.ShadeModel(gl.SMOOTH);

            gl.ClearColor(0, 0, 0, 1);
            gl.ClearDepthf(1);

            gl.Enable(gl.DEPTH_TEST);

            gl.Enable(gl.BLEND);
            gl.BlendFunc(gl.SRC_ALPHA, gl.ONE_MINUS_SRC_ALPHA);
            gl.DepthFunc(gl.LEQUAL);

            gl.Hint(gl.PERSPECTIVE_CORRECTION_HINT, gl.NICEST);

            Set2DProjection();

            colors = new GlyphColors();
            // All four corners are white at 0.8 alpha.
            colors.TopLeft = new Vector4f(1, 1, 1, 0.8f);
            colors.BottomLeft = new Vector4f(1, 1, 1, 0.8f);
            colors.TopRight = new Vector4f(1, 1, 1, 0.8f);
            colors.BottomRight = new Vector4f(1, 1, 1, 0.8f);
        }

        private void ApplyLandscape()
        {
            gl.Translatef(240f, 400, 0);
            gl.Rotatef(-90, 0, 0, 1);
            gl.Translatef(-400f, -240f, 0);
        }

    }

}
