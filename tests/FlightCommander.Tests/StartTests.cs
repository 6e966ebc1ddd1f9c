/*
 * Drives the front end: a GameForm without its licence value, the main menu, the tutorial and the
 * level select. Each test opens the menu with Game.Menu, acts through taps, presses and releases
 * at the helper's entry positions, and checks the result through layer children and sampled screen
 * pixels. AssertColor compares those pixels with a tolerance for 16-bit backgrounds.
 */
using System;
using System.Drawing;
using System.Linq;
using Cocos2d;
using Xunit;

namespace FlightCommander.Tests
{
    /// <summary>
    /// The start behind the licence check, the main menu and its tutorial, and the level select.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Each channel may differ by up to 8. For expected (20, 40, 90), (24, 36, 97) passes and
        /// (30, 40, 90) fails.
        /// </summary>
        static void AssertColor(int r, int g, int b, Color actual)
        {
            // Opaque backgrounds load as 16-bit RGB 565 textures.
            Assert.True(Math.Abs(r - actual.R) <= 8 && Math.Abs(g - actual.G) <= 8 && Math.Abs(b - actual.B) <= 8,
                string.Format("expected ({0},{1},{2}), got {3}", r, g, b, actual));
        }

        [Fact]
        public void WithoutItsLicenceValueGameFormClosesAtOnce()
        {
            // The form is already disposed when its constructor returns.
            using (GameForm form = new GameForm())
            {
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void MainMenuDrawsItsArtAtTheLayoutsSizes()
        {
            StartLayer menu = Game.Menu();
            Game.Frames(3);

            Sprite[] sprites = menu.Children.OfType<Sprite>().ToArray();
            // The background covers the full 480 by 800 layout, and the second sprite is 64 by 64.
            Assert.Equal(new CGSize(480, 800), sprites[0].ContentSize);
            Assert.Equal(new CGSize(64, 64), sprites[1].ContentSize);
            // The centre and two points near opposite corners all show the background colour.
            AssertColor(20, 40, 90, Game.Pixel(240, 400));
            AssertColor(20, 40, 90, Game.Pixel(2, 2));
            AssertColor(20, 40, 90, Game.Pixel(477, 797));
        }

        [Fact]
        public void MenuEntryActsOnReleaseOverTheEntryPressed()
        {
            StartLayer menu = Game.Menu();

            // The highlight shows at the entry while it is pressed.
            Game.Press(Game.MenuTutorial.X, Game.MenuTutorial.Y);
            // While the press lasts, the highlight raises the red channel above 100 at the
            // tutorial entry.
            Assert.True(Game.Pixel(197, 590).R > 100);
            // Released elsewhere, or over another entry: nothing opens and the highlight goes.
            Game.Release(400, 300);
            Assert.Empty(menu.Children.OfType<TutorLayer>());
            AssertColor(20, 40, 90, Game.Pixel(197, 590));
            Game.Press(Game.MenuTutorial.X, Game.MenuTutorial.Y);
            Game.Release(Game.MenuHighScore.X, Game.MenuHighScore.Y);
            // A press on one entry released over another opens nothing, so the menu keeps its two
            // children.
            Assert.Equal(2, menu.Children.Count);

            Game.Tap(Game.MenuTutorial);
            Assert.Single(menu.Children.OfType<TutorLayer>());
        }

        [Fact]
        public void TutorialOpensFromTheMenuAndATapClosesIt()
        {
            StartLayer menu = Game.Menu();

            Game.Tap(Game.MenuTutorial);
            // The open tutorial shows grey at the screen's centre and plays the control-end sound.
            AssertColor(60, 60, 60, Game.Pixel(240, 400));
            Assert.True(Game.Playing("controlEnd.wav"));

            // A tap anywhere closes it, and the menu background shows again.
            Game.Tap(100, 700);
            Assert.Empty(menu.Children.OfType<TutorLayer>());
            AssertColor(20, 40, 90, Game.Pixel(240, 400));
            // The menu takes presses again.
            Game.Press(Game.MenuHighScore.X, Game.MenuHighScore.Y);
            Assert.True(Game.Pixel(287, 645).R > 100);
            Game.Release(400, 300);
        }

        [Fact]
        public void LevelSelectControlsSetTheGameThatStartStarts()
        {
            StartLayer menu = Game.Menu();
            Game.Tap(Game.MenuStart);
            Assert.Single(menu.Children.OfType<LevelSelectLayer>());

            // The map does not switch while the opening shuffle runs.
            Game.Tap(Game.LevelMap);
            // The first map tap, made during the shuffle, is ignored. Only the tap after Run(4)
            // switches the map, which gives mapIndex 1 and the dust map.
            Game.Run(4);
            Game.Tap(Game.LevelMap);
            Game.Run(1);
            Game.Tap(Game.LevelAirJam);
            Game.Tap(Game.LevelEmergency);
            Game.Tap(Game.LevelEmergency);
            // An odd number of emergency taps leaves it on.
            Game.Tap(Game.LevelEmergency);
            // Lives stop at 4, so five taps up reach 4 and one tap down leaves 3.
            for (int i = 0; i < 5; i++) Game.Tap(Game.LevelLifeUp);
            Game.Tap(Game.LevelLifeDown);
            Game.Tap(Game.LevelStart);

            GameLevelStruct level = GameEngine.Instance.GameLevelData;
            Assert.Equal(1, level.mapIndex);
            Assert.True(level.bAirJam);
            Assert.True(level.bEmegence);
            Assert.Equal(3, GameEngine.Instance.BaseLife);
            Assert.Equal(3, level.gameLife);
            Game.Frames(1);
            Assert.Same(GameLayer.Instance, Game.Layer<GameLayer>());
            Assert.Equal("Resource\\map\\dustMap.jpg", GameSetting.Instance.MapImageFile);
            // Air jam with emergency on runs as eAirJamWithTraffic.
            Assert.Equal(eGameMode.eAirJamWithTraffic, GameModeManager.Instance.GameMode);
        }

        [Fact]
        public void LevelSelectLivesStayBetweenOneAndFourAndBackReturns()
        {
            StartLayer menu = Game.Menu();
            Game.Tap(Game.MenuStart);
            LevelSelectLayer levels = menu.Children.OfType<LevelSelectLayer>().Single();

            // One tap down from the start already reaches the floor of 1, and six taps up stop at
            // 4.
            Game.Tap(Game.LevelLifeDown);
            Assert.Equal(1, levels.HpCount);
            for (int i = 0; i < 6; i++) Game.Tap(Game.LevelLifeUp);
            Assert.Equal(4, levels.HpCount);

            // Back removes the level select and brings the menu background back.
            Game.Tap(Game.LevelBack);
            Assert.Empty(menu.Children.OfType<LevelSelectLayer>());
            AssertColor(20, 40, 90, Game.Pixel(240, 400));
        }
    }
}
