using System.Collections.Generic;
using System.Windows.Forms;
using Cocos2d;
using Xunit;

namespace FlightCommander.Tests
{
    /// <summary>
    /// The engine's actions, menus and drawing, on a scene of the test's own.
    /// </summary>
    public class EngineTests
    {
        public EngineTests()
        {
            Game.Menu();
        }

        /// <summary>
        /// Runs a scene holding one layer with these nodes.
        /// </summary>
        static void Show(params CocosNode[] nodes)
        {
            Layer layer = new Layer();
            foreach (CocosNode node in nodes) layer.AddChild(node);
            Scene scene = new Scene();
            scene.AddChild(layer);
            Director.Instance.ReplaceScene(scene);
            Game.Frames(2);
        }

        [Fact]
        public void EveryActionStepsOnTheTickAnotherFinishes()
        {
            CocosNode reference = new CocosNode(), first = new CocosNode(), done = new CocosNode(), after = new CocosNode();
            ActionManager.Instance.AddAction(new MoveBy(1, new CGPoint(100, 0)), reference, false);
            // An action of the base class finishes on its first tick.
            ActionManager.Instance.AddAction(new Action(), first, false);
            ActionManager.Instance.AddAction(new MoveBy(1, new CGPoint(100, 0)), first, false);
            ActionManager.Instance.AddAction(new Action(), done, false);
            ActionManager.Instance.AddAction(new MoveBy(1, new CGPoint(100, 0)), after, false);

            Game.Run(0.5f);
            Assert.True(reference.Position.X > 0);
            Assert.Equal(reference.Position, first.Position);
            Assert.Equal(reference.Position, after.Position);

            // A finished animation is stopped, and so puts back the frame shown before it.
            Sprite sprite = Sprite.SpriteWithFile("Resource\\ui\\MainUI\\selected.png");
            Texture2D own = sprite.Texture;
            Animation animation = new Animation("test", 0.2f);
            animation.AddFrameWithFileName("Resource\\ui\\MainUI\\boom1.png");
            ActionManager.Instance.AddAction(new Animate(animation), sprite, false);
            Game.Run(0.1f);
            Assert.NotSame(own, sprite.Texture);
            Game.Run(0.3f);
            Assert.Same(own, sprite.Texture);
        }

        [Fact]
        public void LinearAnimationEndsOnItsTargetAndStaysThere()
        {
            Vector3fAnimation move = new Vector3fAnimation { Current = new Vector3f(0, 0, 0), Target = new Vector3f(10, 0, 0), TimeLeft = 2 };
            Assert.Equal(2.5f, move.Animate(0.5f).X);
            Assert.Equal(10f, move.Animate(5).X);
            Assert.Equal(10f, move.Animate(1).X);
        }

        static MenuItemImage Item(string name, List<string> fired)
        {
            return MenuItemImage.InitWithImages("Resource\\ui\\MainUI\\resume.png", "Resource\\ui\\MainUI\\resumeSelect.png", "",
                () => fired.Add(name), null);
        }

        [Fact]
        public void ScaledOrTurnedMenuItemIsHitWhereItIsDrawn()
        {
            List<string> fired = new List<string>();
            // 48x160 items: the one in the menu scaled about the window's centre is drawn over
            // x 148..244, y 200..520, the turned one (a quarter turn clockwise) over x 124..284,
            // y 52..100.
            MenuItemImage big = Item("big", fired), turned = Item("turned", fired);
            turned.Rotation = 90;
            CocosMenu bigMenu = CocosMenu.InitWithItems(big), turnedMenu = CocosMenu.InitWithItems(turned);
            bigMenu.Scale = 2;
            bigMenu.Position = new CGPoint(340, 600);
            turnedMenu.Position = new CGPoint(100, 100);
            Show(bigMenu, turnedMenu);
            Assert.Equal(150, Game.Pixel(220, 450).G);
            Assert.Equal(150, Game.Pixel(264, 76).G);

            Game.Tap(220, 450);
            Game.Tap(264, 76);
            Game.Tap(270, 300);
            Assert.Equal(new[] { "big", "turned" }, fired);

            // With the mouse off, no menu hears a tap.
            InputDispatcher.Instance.MouseEnabled = false;
            try
            {
                Game.Tap(220, 450);
            }
            finally
            {
                InputDispatcher.Instance.MouseEnabled = true;
            }
            Assert.Equal(2, fired.Count);

            // A press on a hidden item is ignored, and leaves no press to take the move and release.
            big.Visible = false;
            MouseEventArgs at = new MouseEventArgs(MouseButtons.Left, 1, 220, 800 - 450, 0);
            Assert.Equal(EventHandleValue.EventIgnore, bigMenu.OnMouseDown(at));
            Assert.Equal(EventHandleValue.EventIgnore, bigMenu.OnMouseMove(at));
            Assert.Equal(EventHandleValue.EventIgnore, bigMenu.OnMouseUp(at));
        }

        [Fact]
        public void LabelAtlasDrawsItsCharactersFromTheMap()
        {
            // boom0.png as a map of 16x16 tiles from '0'.
            LabelAtlas label = new LabelAtlas("012", "Resource\\ui\\MainUI\\boom0.png", 16, 16, '0');
            label.Position = new CGPoint(200, 300);
            Show(label);
            Assert.Equal(200, Game.Pixel(240, 308).G);
            Assert.Equal(0, Game.Pixel(260, 308).G);
        }
    }
}
