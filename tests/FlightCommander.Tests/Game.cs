using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Cocos2d;
using FlightCommander;
using Xunit;

// GL calls must stay on the thread where the EGL context is current.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FlightCommander.Tests
{
    /// <summary>
    /// The window the tests play in. GameForm closes itself without its licence value, which no
    /// test sets, so the tests do what its Load handler does on this form of their own.
    /// </summary>
    class TestForm : Form
    {
        public TestForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 0);
            ClientSize = new Size(480, 800);
        }

        public CloseReason? CloseRequest { get; set; }

        /// <summary>
        /// The tests share the window, so a close the game asks for is recorded and refused.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            CloseRequest = e.CloseReason;
            e.Cancel = true;
        }

        public void Mouse(MouseButtons button, string what, int x, int y)
        {
            MouseEventArgs args = new MouseEventArgs(button, 1, x, y, 0);
            if (what == "down") OnMouseDown(args);
            else if (what == "move") OnMouseMove(args);
            else OnMouseUp(args);
        }
    }

    static class Game
    {
        [DllImport("libGLESv1_CM.so.1")]
        static extern void glReadPixels(int x, int y, int width, int height, uint format, uint type, byte[] pixels);

        public static TestForm Form { get; private set; }

        /// <summary>
        /// A fresh main menu. The first call attaches the Director and runs a Scene holding a
        /// StartLayer, as GameForm's Load handler does; later calls leave a game the way the game
        /// does, or replace the menu's scene.
        /// </summary>
        public static StartLayer Menu()
        {
            Scheduler.Instance.TimeScale = 1;
            if (Form == null)
            {
                // Mono's COM wrappers post their last release to the context they were made in;
                // WinForms' one is gone when the test process ends.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                Form = new TestForm();
                Form.Show();
                Application.DoEvents();
                Director.Instance.AttachWindow(Form);
                Scene first = new Scene();
                first.AddChild(new StartLayer());
                Director.Instance.Run(first);
            }
            else if (GameLayer.Instance.Parent != null && GameLayer.Instance.IsRunning)
            {
                GameLayer.Instance.QuitToMainMenu();
            }
            else
            {
                Scene scene = new Scene();
                scene.AddChild(new StartLayer());
                Director.Instance.ReplaceScene(scene);
            }
            Frames(2);
            return Layer<StartLayer>();
        }

        /// <summary>
        /// The running scene's layer of the given type, or null.
        /// </summary>
        public static T Layer<T>() where T : CocosNode
        {
            // The Director keeps its running scene to itself.
            Scene scene = (Scene)typeof(Director).GetField("runningScene",
                BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Director.Instance);
            foreach (CocosNode node in scene.Children)
            {
                if (node is T) return (T)node;
            }
            return null;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Application.DoEvents();
                Director.Instance.MainLoop();
            }
        }

        /// <summary>
        /// Runs frames until this much game time has passed, at the given speed-up.
        /// </summary>
        public static void Run(float seconds, float timeScale = 4)
        {
            Scheduler.Instance.TimeScale = timeScale;
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds * timeScale < seconds)
            {
                Thread.Sleep(8);
                Frames(1);
            }
            Scheduler.Instance.TimeScale = 1;
        }

        /// <summary>
        /// Runs frames until the condition holds, failing after this much game time.
        /// </summary>
        public static void RunUntil(Func<bool> done, float seconds = 20, float timeScale = 4)
        {
            Scheduler.Instance.TimeScale = timeScale;
            Stopwatch clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds * timeScale < seconds, "timed out");
                Thread.Sleep(8);
                Frames(1);
            }
            Scheduler.Instance.TimeScale = 1;
        }

        /// <summary>
        /// A press and release at a point in the window's GL coordinates (y up), then a frame.
        /// </summary>
        public static void Tap(float x, float y)
        {
            Press(x, y);
            Release(x, y);
        }

        public static void Press(float x, float y)
        {
            Form.Mouse(MouseButtons.Left, "down", (int)x, 800 - (int)y);
            Frames(1);
        }

        public static void Release(float x, float y)
        {
            Form.Mouse(MouseButtons.Left, "up", (int)x, 800 - (int)y);
            Frames(1);
        }

        /// <summary>
        /// A press at the first point, moves through the others, a release at the last.
        /// </summary>
        public static void Drag(params PointF[] points)
        {
            Press(points[0].X, points[0].Y);
            for (int i = 1; i < points.Length; i++)
            {
                Form.Mouse(MouseButtons.Left, "move", (int)points[i].X, 800 - (int)points[i].Y);
            }
            Release(points[points.Length - 1].X, points[points.Length - 1].Y);
        }

        /// <summary>
        /// The last frame drawn, read back from GL; x and y in the window's GL coordinates.
        /// </summary>
        public static Color Pixel(int x, int y)
        {
            byte[] rgba = new byte[4];
            glReadPixels(x, y, 1, 1, 0x1908, 0x1401, rgba);
            return Color.FromArgb(rgba[0], rgba[1], rgba[2]);
        }

        public static Bitmap Screenshot()
        {
            byte[] rgba = new byte[480 * 800 * 4];
            glReadPixels(0, 0, 480, 800, 0x1908, 0x1401, rgba);
            Bitmap bitmap = new Bitmap(480, 800);
            for (int y = 0; y < 800; y++)
                for (int x = 0; x < 480; x++)
                {
                    int i = ((799 - y) * 480 + x) * 4;
                    bitmap.SetPixel(x, y, Color.FromArgb(rgba[i], rgba[i + 1], rgba[i + 2]));
                }
            return bitmap;
        }
    }
}
