using System;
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
        /// StartLayer, as GameForm's Load handler does; later calls leave a game as a player does,
        /// or replace the menu's scene.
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
            else if (GameLayer.Instance.IsRunning)
            {
                // Leave the game the way a player does: through the name entry and the table,
                // then the game-over or pause overlay's main-menu button.
                if (MessageRender.Instance.RenderState == eRenderState.eInputName) Tap(KeyOk);
                if (MessageRender.Instance.RenderState == eRenderState.eTopScore) Tap(240, 400);
                if (GameEngine.Instance.GameState != eGameState.Over && !GameEngine.Instance.IsPauseGame)
                {
                    Tap(PauseButton);
                }
                Tap(OverlaySecond);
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
                frameStart = Environment.TickCount;
                Director.Instance.MainLoop();
            }
        }

        // Game time one frame of Run and RunUntil advances.
        const float Step = 0.05f;
        static int frameStart;

        /// <summary>
        /// A frame that advances the game by Step: the scheduler's time scale turns the frame's
        /// real time into that step, so a slow frame never makes a plane jump past a waypoint.
        /// </summary>
        static void StepFrame()
        {
            Thread.Sleep(2);
            Application.DoEvents();
            int elapsed = Math.Max(1, Environment.TickCount - frameStart);
            Scheduler.Instance.TimeScale = Step * 1000f / elapsed;
            frameStart = Environment.TickCount;
            Director.Instance.MainLoop();
            Scheduler.Instance.TimeScale = 1;
        }

        /// <summary>
        /// Runs frames for this much game time.
        /// </summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += Step)
            {
                StepFrame();
            }
        }

        /// <summary>
        /// Runs frames until the condition holds, failing after this much game time.
        /// </summary>
        public static void RunUntil(Func<bool> done, float seconds = 20)
        {
            for (float t = 0; !done(); t += Step)
            {
                Assert.True(t < seconds, "timed out");
                StepFrame();
            }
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
        /// Whether HSSManager's speaker is playing the sound file of that name.
        /// </summary>
        public static bool Playing(string soundFile)
        {
            foreach (hssNET.Sound sound in HSSManager.Instance.Speaker.PlayingSounds)
            {
                if (sound.FileName.EndsWith(soundFile)) return true;
            }
            return false;
        }

        // Centres of the main menu's entries and of the level select's controls, from their
        // rectangles around the window's centre, in GL coordinates.
        public static readonly PointF MenuHighScore = new PointF(285, 666);
        public static readonly PointF MenuTutorial = new PointF(206, 597);
        public static readonly PointF MenuResume = new PointF(124, 502);
        public static readonly PointF MenuStart = new PointF(95, 283);
        public static readonly PointF MenuQuit = new PointF(451, 106);
        public static readonly PointF LevelBack = new PointF(68, 271);
        public static readonly PointF LevelStart = new PointF(169, 219);
        public static readonly PointF LevelMap = new PointF(289, 514);
        public static readonly PointF LevelEmergency = new PointF(457, 104);
        public static readonly PointF LevelAirJam = new PointF(387, 104);
        public static readonly PointF LevelLifeUp = new PointF(325, 96);
        public static readonly PointF LevelLifeDown = new PointF(245, 96);
        // The pause and speed buttons and the overlays' two buttons (first, second).
        public static readonly PointF PauseButton = new PointF(43, 44);
        public static readonly PointF SpeedButton = new PointF(43, 764);
        public static readonly PointF OverlayFirst = new PointF(288, 480);
        public static readonly PointF OverlaySecond = new PointF(336, 480);

        public static void Tap(PointF point)
        {
            Tap(point.X, point.Y);
        }

        /// <summary>
        /// From a fresh main menu through the level select, with these settings, to a running
        /// game, before its first plane.
        /// </summary>
        public static void NewGame(int lives = 1, bool airJam = false, bool emergency = false, bool dustMap = false)
        {
            Menu();
            Tap(MenuStart);
            if (dustMap)
            {
                // The map answers once the opening shuffle is over.
                Run(4);
                Tap(LevelMap);
                Run(1);
            }
            if (airJam) Tap(LevelAirJam);
            if (emergency) Tap(LevelEmergency);
            for (int i = 1; i < lives; i++) Tap(LevelLifeUp);
            Tap(LevelStart);
            Frames(1);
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

        /// <summary>
        /// A plane made by PlaneManager and put on the map as GameModeManager does.
        /// </summary>
        public static Plane ArrivingPlane(ePortType type, Direction from)
        {
            Plane plane = PlaneManager.Instance.CreatePlane(type, from);
            GameMap.Instance.AddAirCraft(plane);
            return plane;
        }

        /// <summary>
        /// A plane made by PlaneManager and put on the map as an arrival is, already flying at
        /// this place and heading.
        /// </summary>
        public static Plane FlyingPlane(ePortType type, float x, float y, float heading)
        {
            Plane plane = ArrivingPlane(type, Direction.eDown);
            plane.MoveIntoMap();
            plane.Position = new CGPoint(x, y);
            plane.Rotation = plane.NextRot = heading;
            return plane;
        }

        /// <summary>
        /// The map's airport for this kind of plane.
        /// </summary>
        public static AirPort Port(ePortType type)
        {
            foreach (AirPort port in AirPortManager.Instance.PortList)
            {
                if (port.PortType == type) return port;
            }
            throw new ArgumentException("no airport for " + type);
        }

        /// <summary>
        /// Drags a path from the plane to a point 60 before its airport along the landing
        /// direction (above it for a helipad), then into the airport's range.
        /// </summary>
        public static void DrawToAirport(Plane plane)
        {
            AirPort port = Port(plane.PortType);
            float dx = port.PortDir.X, dy = port.PortDir.Y;
            if (dx == 0 && dy == 0) dy = -1;
            PointF start = new PointF(plane.Position.X, plane.Position.Y);
            Drag(start, start,
                new PointF(port.PortPos.X - dx * 60, port.PortPos.Y - dy * 60),
                new PointF(port.PortPos.X - dx * 10, port.PortPos.Y - dy * 10));
        }

        /// <summary>
        /// Takes the planes off the map and holds back new ones for a normal game.
        /// </summary>
        public static void ClearSky()
        {
            GameMap.Instance.ResetMapPlane();
            GameModeManager.Instance.NorMgr.PlaneNum = 0;
            GameModeManager.Instance.NorMgr.AddTime = 1000;
        }

        /// <summary>
        /// A score above every entry of the table.
        /// </summary>
        public static int TopScore(System.Collections.Generic.List<ScoreAndName> table)
        {
            int top = 1000;
            foreach (ScoreAndName score in table) top = Math.Max(top, score.nScore + 1);
            return top;
        }

        /// <summary>
        /// Ends the running game with this score: the next tick finds no lives left.
        /// </summary>
        public static void GameOver(int score)
        {
            GameEngine.Instance.GameLevelData.gameScore = score;
            GameEngine.Instance.GameLevelData.gameLife = 0;
            Frames(2);
            Assert.Equal(eGameState.Over, GameEngine.Instance.GameState);
        }

        /// <summary>
        /// Where the name keyboard's key for the letter is, in GL coordinates: three columns of
        /// 47-point keys beside the window's centre (rows of the landscape keyboard).
        /// </summary>
        public static PointF Key(char letter)
        {
            string[] rows = { "POIUYTREWQ", "LKJHGFDSA", "MNBVCXZ" };
            float[] x = { 278, 227, 182 }, y = { 178, 205, 293 };
            for (int row = 0; row < 3; row++)
            {
                int d = rows[row].IndexOf(letter);
                if (d >= 0) return new PointF(x[row], y[row] + 47 * d);
            }
            throw new ArgumentException("no key " + letter);
        }

        public static readonly PointF KeyBack = new PointF(175, 226);
        public static readonly PointF KeyOk = new PointF(112, 404);

        /// <summary>
        /// How many pixels of the last frame pass the test, in an area of the text canvas (the
        /// landscape view: x along the window's height from the top, y from its right edge).
        /// </summary>
        public static int CountPixels(RectangleF canvas, Func<Color, bool> test)
        {
            int x = 480 - (int)canvas.Bottom, y = 800 - (int)canvas.Right;
            int width = (int)canvas.Height, height = (int)canvas.Width;
            byte[] rgba = new byte[width * height * 4];
            glReadPixels(x, y, width, height, 0x1908, 0x1401, rgba);
            int count = 0;
            for (int i = 0; i < rgba.Length; i += 4)
            {
                if (test(Color.FromArgb(rgba[i], rgba[i + 1], rgba[i + 2]))) count++;
            }
            return count;
        }

        /// <summary>
        /// Pixels of white text; no art is pure white.
        /// </summary>
        public static int WhiteText(RectangleF canvas)
        {
            return CountPixels(canvas, c => c.R >= 250 && c.G >= 250 && c.B >= 250);
        }

        public static int YellowText(RectangleF canvas)
        {
            return CountPixels(canvas, c => c.R >= 250 && c.G >= 250 && c.B <= 60);
        }
    }
}
