/*
 * Drives the speed button and the pause and game-over overlays with taps at Game's fixed button
 * points. It then checks engine state, plane positions, the save file and colours read back from
 * the frame. Each test starts its own game through Game.NewGame. Several clear the sky and place
 * planes with Game.FlyingPlane, so their movement and collisions are known.
 */
using System.IO;
using System.Linq;
using Cocos2d;
using Xunit;

namespace FlightCommander.Tests
{
    /// <summary>
    /// The speed button and the pause and game-over overlays, clicked through the form.
    /// </summary>
    public class OverlayTests
    {
        [Fact]
        public void SpeedButtonDoublesGameTimeAndTheNextClickRestoresIt()
        {
            Game.NewGame();

            // Released off the button: no change.
            Game.Press(Game.SpeedButton.X, Game.SpeedButton.Y);
            // The press lands on the button but the release is elsewhere, so FastTime stays 1.
            Game.Release(240, 400);
            Assert.Equal(1f, GameEngine.Instance.FastTime);

            Game.Tap(Game.SpeedButton);
            Assert.Equal(2f, GameEngine.Instance.FastTime);
            // The selected image stays while the speed-up is on.
            Assert.Equal(255, Game.Pixel(43, 764).B);
            Game.Tap(Game.SpeedButton);
            Assert.Equal(1f, GameEngine.Instance.FastTime);
            // The blue channel at the button tells its images apart: 255 while the speed-up is on,
            // 200 once it is off.
            Assert.Equal(200, Game.Pixel(43, 764).B);
        }

        [Fact]
        public void PauseFreezesTheGameUntilResume()
        {
            Game.NewGame();
            Game.ClearSky();
            // This plane has heading 180; the check after resume expects its y to grow.
            Plane plane = Game.FlyingPlane(ePortType.eLand, 240, 400, 180);

            Game.Tap(Game.PauseButton);
            Assert.True(GameEngine.Instance.IsPauseGame);
            // This position is compared after one second of paused game time.
            CGPoint held = plane.Position;
            Game.Run(1);
            Assert.Equal(held, plane.Position);
            // The overlay takes presses; the map under it does not.
            Game.Press(240, 400);
            // No path target means the map under the overlay did not take the press.
            Assert.Null(PathManager.Instance.Target);
            Game.Release(240, 400);

            Game.Tap(Game.OverlayFirst);
            Assert.False(GameEngine.Instance.IsPauseGame);
            Game.Run(1);
            Assert.True(plane.Position.Y > held.Y);
            // After resume the pixel at the pause button reads red 150 again.
            Assert.Equal(150, Game.Pixel(43, 44).R);
        }

        [Fact]
        public void PauseThenMainMenuSavesAndResumeRestoresThePlanesPaused()
        {
            // The save file is deleted first, so File.Exists below shows that this run wrote it.
            File.Delete(GameEngine.GameSaveFile);
            Game.NewGame(lives: 3);
            Game.ClearSky();
            // Two planes that collide come first, so the game is saved with them crashed.
            Plane crashing = Game.FlyingPlane(ePortType.eLand, 400, 250, 180);
            Game.FlyingPlane(ePortType.eWater, 400, 420, 0);
            Game.FlyingPlane(ePortType.eWater, 100, 300, 90);
            Game.FlyingPlane(ePortType.eRound, 300, 500, 0);
            GameEngine.Instance.GameLevelData.gameScore = 7;
            // Waits at most five seconds of game time for the collision.
            Game.RunUntil(() => crashing.PlaneState == ePlaneState.eCrashed, 5);
            // Pressed and released before the next frame, which would take the crashed planes off.
            Game.Form.Mouse(System.Windows.Forms.MouseButtons.Left, "down", (int)Game.PauseButton.X, 800 - (int)Game.PauseButton.Y);
            Game.Form.Mouse(System.Windows.Forms.MouseButtons.Left, "up", (int)Game.PauseButton.X, 800 - (int)Game.PauseButton.Y);
            Game.Frames(1);
            // Each plane is recorded as type, state and position, to compare against the planes
            // restored by resume.
            string[] planes = GameMap.Instance.PlaneList.Select(p => p.PortType + " " + p.PlaneState + " " + p.Position.X + " " + p.Position.Y).ToArray();
            // All four planes are still listed, the two crashed ones included.
            Assert.Equal(4, planes.Length);
            Game.Tap(Game.OverlaySecond);
            Game.Frames(1);
            Assert.True(File.Exists(GameEngine.GameSaveFile));
            Assert.NotNull(Game.Layer<StartLayer>());
            // Leaving for the main menu puts the engine back in Init.
            Assert.Equal(eGameState.Init, GameEngine.Instance.GameState);

            Game.Tap(Game.MenuResume);
            Game.Frames(1);
            Assert.Same(GameLayer.Instance, Game.Layer<GameLayer>());
            Assert.Equal(planes, GameMap.Instance.PlaneList.Select(p => p.PortType + " " + p.PlaneState + " " + p.Position.X + " " + p.Position.Y).ToArray());
            Assert.Equal(7, GameEngine.Instance.GameLevelData.gameScore);
            // The game started with three lives; two are restored here.
            Assert.Equal(2, GameEngine.Instance.GameLevelData.gameLife);
            // Resume restores the game still paused, so the first overlay button is needed to
            // carry on.
            Assert.True(GameEngine.Instance.IsPauseGame);

            Game.Tap(Game.OverlayFirst);
            Assert.False(GameEngine.Instance.IsPauseGame);
        }

        [Fact]
        public void GameOverThenNewGameStartsAFreshGameWithTheSameSettings()
        {
            Game.NewGame(lives: 2, dustMap: true);
            Game.Run(4);
            // A score of 0 is not expected to enter the table, so the render state stays
            // eGamePlaying and the overlay shows.
            Game.GameOver(0);
            Assert.Equal(eRenderState.eGamePlaying, MessageRender.Instance.RenderState);

            // The game-over overlay's first button starts a new game.
            Game.Tap(Game.OverlayFirst);
            Assert.Equal(eGameState.Playing, GameEngine.Instance.GameState);
            Assert.Equal(0, GameEngine.Instance.GameLevelData.gameScore);
            Assert.Equal(2, GameEngine.Instance.GameLevelData.gameLife);
            // Map index 1 is kept from the dust map chosen at the level select.
            Assert.Equal(1, GameEngine.Instance.GameLevelData.mapIndex);
            // In the fresh game no plane has yet moved beyond arriving.
            Assert.True(GameMap.Instance.PlaneList.All(p => p.PlaneState == ePlaneState.eArrivaling));
            Assert.Equal(150, Game.Pixel(43, 44).R);
        }

        [Fact]
        public void GameOverThenMainMenuLeavesNoOverlayBehind()
        {
            Game.NewGame();
            Game.GameOver(0);
            Game.Tap(Game.OverlaySecond);
            Game.Frames(1);
            Assert.NotNull(Game.Layer<StartLayer>());
            Assert.Equal(eGameState.Init, GameEngine.Instance.GameState);

            // In the next game a plane where the overlay's button was can be picked up.
            Game.NewGame();
            Game.ClearSky();
            // A plane placed where the game-over overlay's second button stood shows whether
            // anything of the old overlay still takes presses there.
            Plane plane = Game.FlyingPlane(ePortType.eLand, Game.OverlaySecond.X, Game.OverlaySecond.Y, 0);
            Game.Press(Game.OverlaySecond.X, Game.OverlaySecond.Y);
            Assert.Same(plane, PathManager.Instance.Target);
            Game.Release(Game.OverlaySecond.X, Game.OverlaySecond.Y);
        }
    }
}
