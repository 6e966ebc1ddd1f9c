/*
 * Plays whole games through the shared Game helper and checks what the player would meet by
 * reading the engine's singletons: GameMap for planes, GameEngine for score, lives and tables,
 * GameModeManager for spawning, PathManager for drawing, MessageRender for the overlay and
 * HSSManager for sound. Each test first calls Game.NewGame or Game.Menu. It then places or waits
 * for planes and moves time forward with Frames, Run or RunUntil, whose second argument is the
 * limit of the wait. The score tables live in GameEngine across tests, so a test that rewrites one
 * keeps a copy and puts it back in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cocos2d;
using Xunit;

namespace FlightCommander.Tests
{
    /// <summary>
    /// The play jobs as a player meets them: spawning in every mode, drawing and landing,
    /// collisions, game over with and without a new high score, and the sounds of each moment.
    /// </summary>
    public class PlayTests
    {
        /// <summary>
        /// A plane counts as flying only in controlled flight, the state it reaches once its
        /// arrival phase ends, so waits on this skip planes still entering.
        /// </summary>
        static bool Flying(Plane plane)
        {
            return plane.PlaneState == ePlaneState.eControlFly;
        }

        [Fact]
        public void NormalGameBringsTwoPlanesThenOneAtATime()
        {
            // With four lives in normal mode, a single frame is enough for the opening pair of
            // planes to appear.
            Game.NewGame(lives: 4);
            Game.Frames(1);

            List<Plane> planes = GameMap.Instance.PlaneList;
            Assert.Equal(2, planes.Count);
            Assert.All(planes, p => Assert.Equal(ePlaneState.eArrivaling, p.PlaneState));
            // The two opening planes come in from different edges, as sorted by Edge.
            Assert.NotEqual(Edge(planes[0]), Edge(planes[1]));
            Assert.True(Game.Playing("arrive.wav"));
            // The arrival marker pulses just inside the edge.
            Assert.Contains(planes[0].Children.OfType<Sprite>(), s => s.Visible && s.Texture.TextureName.EndsWith("arrival.png"));

            // Entry positions are taken once both planes fly, so the later comparison proves the
            // first plane went on moving rather than just entering.
            Game.RunUntil(() => planes.All(Flying), 5);
            CGPoint[] entered = planes.Select(p => p.Position).ToArray();
            // The next spawn adds exactly one plane, giving three, not another pair.
            Game.RunUntil(() => planes.Count == 3, 9);
            Assert.NotEqual(entered[0], planes[0].Position);
            // Flying planes stay on the 480 by 800 map, with one unit of slack on each side.
            Assert.All(planes.Where(Flying), p => Assert.InRange(p.Position.X, -1, 481));
            Assert.All(planes.Where(Flying), p => Assert.InRange(p.Position.Y, -1, 801));
        }

        /// <summary>
        /// Sorts a plane by exact coordinates: X 0 is left, X 480 is right, Y 0 is bottom, and
        /// anything else is top, so it only works for planes spawned exactly on an edge. For
        /// example, (0, 300) gives left, (200, 800) gives top, and the corner (0, 0) gives left
        /// because X is checked first.
        /// </summary>
        static string Edge(Plane plane)
        {
            return plane.Position.X == 0 ? "left" : plane.Position.X == 480 ? "right" : plane.Position.Y == 0 ? "bottom" : "top";
        }

        [Fact]
        public void DrawnPathToItsAirportLandsThePlaneAndScores()
        {
            Game.NewGame();
            Game.ClearSky();
            // A land plane at (300, 650) with heading 90 is the one that is pressed, drawn and
            // landed.
            Plane plane = Game.FlyingPlane(ePortType.eLand, 300, 650, 90);

            // A press on the plane's own position makes it the drawing target and plays the begin
            // sound. The release then ends the press, DrawToAirport lays the path, and the target
            // is cleared once the path reaches the airport.
            Game.Press(300, 650);
            Assert.Same(plane, PathManager.Instance.Target);
            Assert.True(Game.Playing("controlBegin.wav"));
            Game.Release(300, 650);
            Game.DrawToAirport(plane);
            Assert.True(plane.IsPathToAirPort);
            Assert.True(Game.Playing("controlEnd.wav"));
            Assert.Null(PathManager.Instance.Target);

            // It lands once it turns onto the runway's last points.
            Game.RunUntil(() => plane.PlaneState == ePlaneState.eLanding, 20);
            // The score is already 1 when landing starts, while the plane still glides to the
            // port's position as its NextPos. The displayed PlayerScore is checked only after the
            // plane leaves the list.
            Assert.Equal(1, GameEngine.Instance.GameLevelData.gameScore);
            Assert.True(Game.Playing("landed.wav"));
            Assert.Equal(Game.Port(ePortType.eLand).PortPos, plane.NextPos);
            Game.RunUntil(() => !GameMap.Instance.PlaneList.Contains(plane), 5);
            Assert.Equal(1, MessageRender.Instance.PlayerScore);
        }

        [Fact]
        public void PathThatEndsAwayFromAnAirportIsFollowedWithoutLanding()
        {
            Game.NewGame();
            Game.ClearSky();
            // A water plane is drawn into range of the land runway and onto it. The end point ten
            // units above the port is where its path stops.
            Plane plane = Game.FlyingPlane(ePortType.eWater, 240, 600, 0);
            AirPort land = Game.Port(ePortType.eLand);

            // Into the runway's range, but the water plane does not land there.
            Game.Drag(new System.Drawing.PointF(240, 600), new System.Drawing.PointF(240, 600),
                new System.Drawing.PointF(land.PortPos.X, land.PortPos.Y + 60), new System.Drawing.PointF(land.PortPos.X, land.PortPos.Y + 10));
            Assert.False(plane.IsPathToAirPort);
            // The wait ends within MinDis of the last drawn point. One more Run lets the plane use
            // up that point, leaving it in controlled flight with an empty path and no score.
            CGPoint end = new CGPoint(land.PortPos.X, land.PortPos.Y + 10);
            Game.RunUntil(() => plane.Position.IsInRange(PathManager.MinDis, end), 20);
            Game.Run(1);
            Assert.Equal(ePlaneState.eControlFly, plane.PlaneState);
            Assert.Empty(plane.PathList);
            Assert.Equal(0, GameEngine.Instance.GameLevelData.gameScore);
        }

        [Fact]
        public void HelicopterLandsOnItsPadAndStops()
        {
            Game.NewGame();
            Game.ClearSky();
            // A helicopter uses the round pad and, unlike a runway plane, ends its landing within
            // MinDis of the pad with speed 0.
            Plane heli = Game.FlyingPlane(ePortType.eRound, 150, 740, 0);
            Game.DrawToAirport(heli);

            Game.RunUntil(() => heli.PlaneState == ePlaneState.eLanding, 20);
            Assert.Equal(0, heli.Speed);
            Assert.True(heli.Position.IsInRange(PathManager.MinDis, Game.Port(ePortType.eRound).PortPos));
            Assert.Equal(1, GameEngine.Instance.GameLevelData.gameScore);
        }

        [Fact]
        public void AirJamBringsAPlaneForEachLandingAndTwoEveryLandAddNum()
        {
            // Air jam mode starts with one plane rather than a pair.
            Game.NewGame(airJam: true);
            Game.Frames(1);
            Assert.Equal(eGameMode.eAirJam, GameModeManager.Instance.GameMode);
            Assert.Single(GameMap.Instance.PlaneList);
            Plane first = GameMap.Instance.PlaneList[0];

            // Bring the first plane in beside its airport and land it.
            Game.RunUntil(() => Flying(first), 5);
            AirPort port = Game.Port(first.PortType);
            // The plane is set 120 units back from the port against its direction. For PortDir (0,
            // -1) it sits at (PortPos.X, PortPos.Y + 120). A zero direction falls back to dy = -1,
            // which gives the same placement above the port.
            float dx = port.PortDir.X, dy = port.PortDir.X == 0 && port.PortDir.Y == 0 ? -1 : port.PortDir.Y;
            first.Position = new CGPoint(port.PortPos.X - dx * 120, port.PortPos.Y - dy * 120);
            Game.DrawToAirport(first);
            Game.RunUntil(() => !GameMap.Instance.PlaneList.Contains(first), 20);
            // One frame after the landed plane is removed, a single replacement takes its place.
            Game.Frames(1);
            Assert.Single(GameMap.Instance.PlaneList);
            Assert.NotSame(first, GameMap.Instance.PlaneList[0]);

            // Every LandAddNum landings, two come at once and the next batch needs one more.
            int addNum = GameModeManager.Instance.JamMgr.LandAddNum;
            // Planes are removed directly with RemoveAirCraft, which is expected to advance
            // JamMgr.LandNum. The frame after each removal lets the mode manager answer.
            while (GameModeManager.Instance.JamMgr.LandNum < addNum)
            {
                Plane landed = GameMap.Instance.PlaneList[0];
                GameMap.Instance.RemoveAirCraft(landed);
                Game.Frames(1);
            }
            // At LandAddNum landings, two planes arrive together and the threshold rises by one.
            Assert.Equal(2, GameMap.Instance.PlaneList.Count);
            Assert.Equal(addNum + 1, GameModeManager.Instance.JamMgr.LandAddNum);
        }

        [Fact]
        public void EmergencyAddsFixedPathAndCrossingPlanesOneAtATime()
        {
            // Normal mode never sends them.
            Game.NewGame(lives: 4);
            // Both spawn intervals drop to 0.05 so that twenty planes pile up within the wait. In
            // plain normal mode none of them is a fixed-path or crossing plane.
            GameModeManager.Instance.NorMgr.AddTime = GameModeManager.Instance.NorMgr.AddTimeLow = 0.05f;
            Game.RunUntil(() => GameMap.Instance.PlaneList.Count >= 20, 3);
            Assert.DoesNotContain(GameMap.Instance.PlaneList, Special);

            // Normal mode with emergency turned on runs as eNormalWithTraffic.
            Game.NewGame(lives: 4, emergency: true);
            Assert.Equal(eGameMode.eNormalWithTraffic, GameModeManager.Instance.GameMode);
            GameModeManager.Instance.NorMgr.AddTime = GameModeManager.Instance.NorMgr.AddTimeLow = 0.05f;
            Game.RunUntil(() =>
            {
                // The check inside the predicate runs on every step of the wait, so at no moment
                // are two special planes in the air. By the end exactly one has come.
                Assert.True(GameMap.Instance.PlaneList.Count(Special) <= 1);
                return GameMap.Instance.PlaneList.Count >= 20;
            }, 3);
            Assert.Single(GameMap.Instance.PlaneList, Special);
        }

        /// <summary>
        /// Special covers the fixed-path and crossing kinds, the two that the emergency option
        /// adds.
        /// </summary>
        static bool Special(Plane plane)
        {
            return plane.PortType == ePortType.eFixPath || plane.PortType == ePortType.eCross;
        }

        [Fact]
        public void FixedPathPlaneFollowsItsBezierAndLandsByItself()
        {
            Game.NewGame(emergency: true);
            Game.ClearSky();
            // A fixed-path plane entering from Direction.eDown already holds its whole path.
            Plane plane = Game.ArrivingPlane(ePortType.eFixPath, Direction.eDown);

            // The path is the Bezier from the entry point through one of the map's control
            // points to its landing point.
            CGPoint start = plane.Position;
            // Finds the one control entry whose curve, sampled at t = 0.51, lies within 1 unit of
            // some path point. The path must end within 15 units of that entry's pos2.
            GameSetting.ControlPos control = GameSetting.Instance.ControlPosList.Single(c =>
                plane.PathList.Any(p => p.IsInRange(1, Bezier(start, c, 0.51f))));
            Assert.True(plane.PathList.Last().IsInRange(15, control.pos2), "ends at " + plane.PathList.Last().X + "," + plane.PathList.Last().Y);
            // The player cannot select this plane at its own position, so it cannot be redrawn.
            Assert.False(plane.CheckIsSelectRange(plane.Position));

            Game.RunUntil(() => plane.PlaneState == ePlaneState.eLanding, 30);
            Assert.Equal(1, GameEngine.Instance.GameLevelData.gameScore);
            Assert.True(plane.Position.IsInRange(30, control.pos2), "lands at " + plane.Position.X + "," + plane.Position.Y);
            // It lands facing the way from pos1 to pos2.
            Assert.Equal(Plane.GetRotation(control.pos2.X - control.pos1.X, control.pos2.Y - control.pos1.Y), plane.NextRot);
            Game.RunUntil(() => !GameMap.Instance.PlaneList.Contains(plane), 5);
        }

        /// <summary>
        /// Quadratic Bezier (1-t)²·start + 2t(1-t)·pos1 + t²·pos2. For start (0,0), pos1 (100,0),
        /// pos2 (100,100) and t = 0.5, X = 0 + 50 + 25 = 75 and Y = 0 + 0 + 25 = 25.
        /// </summary>
        static CGPoint Bezier(CGPoint start, GameSetting.ControlPos control, float t)
        {
            return new CGPoint(
                (1 - t) * (1 - t) * start.X + 2 * t * (1 - t) * control.pos1.X + t * t * control.pos2.X,
                (1 - t) * (1 - t) * start.Y + 2 * t * (1 - t) * control.pos1.Y + t * t * control.pos2.Y);
        }


        [Fact]
        public void CrossingPlaneFliesStraightAndScoresWhenItLeaves()
        {
            Game.NewGame(emergency: true);
            Game.ClearSky();
            // A crossing plane from Direction.eRight enters at X 0 and flies straight on. The
            // heading kept at entry is unchanged when it leaves at the right edge, between X 475
            // and 481, and its exit scores 1.
            Plane plane = Game.ArrivingPlane(ePortType.eCross, Direction.eRight);
            Assert.Equal(0, plane.Position.X);

            Game.RunUntil(() => Flying(plane), 5);
            Assert.False(plane.CheckIsSelectRange(plane.Position));
            float heading = plane.NextRot;
            Game.RunUntil(() => !GameMap.Instance.PlaneList.Contains(plane), 30);
            Assert.Equal(heading, plane.NextRot);
            Assert.InRange(plane.Position.X, 475, 481);
            Assert.Equal(1, GameEngine.Instance.GameLevelData.gameScore);
        }

        [Fact]
        public void ClosePlanesWarnAndACollisionCostsALifeUntilNoneAreLeft()
        {
            Game.NewGame(lives: 2);
            Game.ClearSky();
            // Heading 180 moves toward larger Y and heading 0 toward smaller Y, so the planes at Y
            // 250 and 420 fly head-on, 170 apart.
            Plane up = Game.FlyingPlane(ePortType.eLand, 240, 250, 180);
            Plane down = Game.FlyingPlane(ePortType.eWater, 240, 420, 0);

            // Both planes warn while still apart, and no life is lost yet.
            Game.RunUntil(() => up.IsAlarmState, 5);
            Assert.True(down.IsAlarmState);
            Assert.True(Game.Playing("warn.wav"));
            Assert.Equal(2, GameEngine.Instance.GameLevelData.gameLife);

            // The crash takes both planes and one life, both in GameEngine and in MessageRender's
            // BaseLife, and shows a boom sprite.
            Game.RunUntil(() => up.PlaneState == ePlaneState.eCrashed, 5);
            Assert.Equal(ePlaneState.eCrashed, down.PlaneState);
            Assert.True(Game.Playing("collision.wav"));
            Assert.Equal(1, GameEngine.Instance.GameLevelData.gameLife);
            Assert.Equal(1, MessageRender.Instance.BaseLife);
            Assert.Contains(GameMap.Instance.Children.OfType<Sprite>(), s => s.Visible && s.Texture.TextureName.Contains("boom"));
            // Two frames later the wrecks are gone and play continues with one life.
            Game.Frames(2);
            Assert.Empty(GameMap.Instance.PlaneList);
            Assert.Equal(eGameState.Playing, GameEngine.Instance.GameState);

            // Two planes only 10 apart collide within three frames, using the last life and ending
            // the game.
            Game.FlyingPlane(ePortType.eLand, 100, 300, 0);
            Game.FlyingPlane(ePortType.eLand, 100, 310, 0);
            Game.Frames(3);
            Assert.Equal(0, GameEngine.Instance.GameLevelData.gameLife);
            Assert.Equal(eGameState.Over, GameEngine.Instance.GameState);
        }

        [Fact]
        public void NewHighScoreTakesANameOfUpToFiveLettersThenShowsTheTable()
        {
            Game.NewGame();
            int score = Game.TopScore(GameEngine.Instance.NormalScoreList);
            // A score from Game.TopScore for the normal table leads straight to name entry.
            Game.GameOver(score);
            Assert.Equal(eRenderState.eInputName, MessageRender.Instance.RenderState);

            foreach (char c in "ACE") Game.Tap(Game.Key(c));
            Assert.Equal("ACE", MessageRender.Instance.InputName);
            Game.Tap(Game.KeyBack);
            Assert.Equal("AC", MessageRender.Instance.InputName);
            // The name holds five letters: after "AC", the keys X, Y and Z fill it and Q is
            // dropped.
            foreach (char c in "XYZQ") Game.Tap(Game.Key(c));
            Assert.Equal("ACXYZ", MessageRender.Instance.InputName);

            Game.Tap(Game.KeyOk);
            Assert.Equal(eRenderState.eTopScore, MessageRender.Instance.RenderState);
            // CurScoreIndex 0 marks the new top row. Game.YellowText finds more than 50 in that
            // row's rectangle, so the row is drawn highlighted.
            Assert.Equal(0, MessageRender.Instance.CurScoreIndex);
            Assert.Equal("ACXYZ", GameEngine.Instance.NormalScoreList[0].sName);
            Assert.Equal(score, GameEngine.Instance.NormalScoreList[0].nScore);
            Assert.True(Game.YellowText(new System.Drawing.RectangleF(55, 145, 330, 30)) > 50);

            // A tap on the table brings the game-over overlay.
            Game.Tap(240, 400);
            // The tap clears the highlighted row with -1 and adds one GameOverMenu.
            Assert.Equal(-1, MessageRender.Instance.CurScoreIndex);
            Assert.Single(GameLayer.Instance.Children.OfType<GameOverMenu>());

            // A name under two letters gets "player".
            Game.NewGame(airJam: true);
            // A single letter is kept, and "player" is appended to it in the air jam table.
            Game.GameOver(Game.TopScore(GameEngine.Instance.AirJamScoreList));
            Game.Tap(Game.Key('Q'));
            Game.Tap(Game.KeyOk);
            Assert.Equal("Qplayer", GameEngine.Instance.AirJamScoreList[0].sName);
            Assert.True(MessageRender.Instance.CurAirJam);
        }

        [Fact]
        public void OnlyAScoreThatBeatsTheFifthAsksForAName()
        {
            // A copy of the shared table is kept so the finally block can restore it for other
            // tests.
            List<ScoreAndName> saved = new List<ScoreAndName>(GameEngine.Instance.NormalScoreList);
            try
            {
                GameEngine.Instance.NormalScoreList.Clear();
                // No score never counts, even with room in the table.
                Game.NewGame();
                // A score of 0 goes straight to the GameOverMenu and the overlay stays in its
                // playing state.
                Game.GameOver(0);
                Assert.Single(GameLayer.Instance.Children.OfType<GameOverMenu>());
                Assert.Equal(eRenderState.eGamePlaying, MessageRender.Instance.RenderState);

                for (int i = 0; i < 5; i++)
                {
                    // This fills the table with 50, 40, 30, 20 and 10.
                    GameEngine.Instance.NormalScoreList.Add(new ScoreAndName("P", "grassMap", 50 - i * 10, false, false, 1));
                }
                Game.NewGame();
                // A score of 10 only ties the fifth entry, so it is not asked for a name.
                Game.GameOver(10);
                Assert.Single(GameLayer.Instance.Children.OfType<GameOverMenu>());

                Game.NewGame();
                // A score of 11 beats the fifth entry. After OK it replaces the 10, and the other
                // four keep their order.
                Game.GameOver(11);
                Assert.Equal(eRenderState.eInputName, MessageRender.Instance.RenderState);
                Assert.Empty(GameLayer.Instance.Children.OfType<GameOverMenu>());
                Game.Tap(Game.KeyOk);
                Assert.Equal(new[] { 50, 40, 30, 20, 11 }, GameEngine.Instance.NormalScoreList.Select(s => s.nScore));
            }
            finally
            {
                // The menu is shown again before the table is restored.
                Game.Menu();
                GameEngine.Instance.NormalScoreList.Clear();
                GameEngine.Instance.NormalScoreList.AddRange(saved);
            }
        }

        [Fact]
        public void QuitSavesTheTopScoresThatTheNextRunLoads()
        {
            // The file is deleted first so that its existence afterwards proves that Quit wrote
            // it.
            string scoreFile = @"\Application Data\SynoMex\FlightCommander\TopScore.dat";
            File.Delete(scoreFile);
            // The dust map makes the saved row's map name "dustMap".
            Game.NewGame(dustMap: true);
            int score = Game.TopScore(GameEngine.Instance.NormalScoreList);
            Game.GameOver(score);
            foreach (char c in "BOB") Game.Tap(Game.Key(c));
            Game.Tap(Game.KeyOk);

            Game.Menu();
            // CloseRequest is reset so that only this quit's request is seen.
            Game.Form.CloseRequest = null;
            Game.Tap(Game.MenuQuit);
            Assert.Equal(System.Windows.Forms.CloseReason.UserClosing, Game.Form.CloseRequest);
            Assert.True(File.Exists(scoreFile));

            // Each row is flattened to name, map and score. The table is cleared and reloaded from
            // the file, and equal arrays prove the save and load round trip.
            string[] before = GameEngine.Instance.NormalScoreList.Select(s => s.sName + s.sMap + s.nScore).ToArray();
            GameEngine.Instance.NormalScoreList.Clear();
            GameEngine.Instance.LoadTopScore();
            Assert.Equal(before, GameEngine.Instance.NormalScoreList.Select(s => s.sName + s.sMap + s.nScore).ToArray());
            Assert.Equal("BOBdustMap" + score, before[0]);
        }

        /// <summary>
        /// GameForm never gets past its licence check here; its key handler is called on the
        /// closed form.
        /// </summary>
        class KeyedGameForm : GameForm
        {
            public void Key(System.Windows.Forms.Keys key)
            {
                OnKeyDown(new System.Windows.Forms.KeyEventArgs(key));
            }
        }

        [Fact]
        public void EscapeAsksTheProgramToExit()
        {
            Game.Menu();
            Game.Form.CloseRequest = null;
            using (KeyedGameForm form = new KeyedGameForm())
            {
                // Space asks for nothing. Escape sets ApplicationExitCall, which is checked after
                // the form is disposed.
                form.Key(System.Windows.Forms.Keys.Space);
                Assert.Null(Game.Form.CloseRequest);
                form.Key(System.Windows.Forms.Keys.Escape);
            }
            Assert.Equal(System.Windows.Forms.CloseReason.ApplicationExitCall, Game.Form.CloseRequest);
        }

        [Fact]
        public void WarningSoundsAtMostOnceASecond()
        {
            Game.Menu();
            HSSManager sounds = HSSManager.Instance;
            // Five seconds on the sound clock put the last warning well in the past, so the first
            // Play is heard.
            sounds.Tick(5);
            sounds.Speaker.stopSounds();

            sounds.Play(SoundId.Warning);
            Assert.True(Game.Playing("warn.wav"));
            sounds.Speaker.stopSounds();
            sounds.Play(SoundId.Warning);
            Assert.False(Game.Playing("warn.wav"));
            // A warning 0.6 s after the last one is silent, while 0.6 + 0.4 = 1.0 s lets the next
            // one sound.
            sounds.Tick(0.6f);
            sounds.Play(SoundId.Warning);
            Assert.False(Game.Playing("warn.wav"));
            sounds.Tick(0.4f);
            sounds.Play(SoundId.Warning);
            Assert.True(Game.Playing("warn.wav"));

            // The music plays by its id.
            sounds.Play(MusicId.Background);

            // A collision cuts off what plays and sounds alone.
            sounds.Play(SoundId.PlaneLanded);
            sounds.Play(SoundId.Collision);
            // Backslashes become slashes before GetFileName, so the file name comes out whichever
            // separator the path uses. Only collision.wav remains.
            Assert.Equal(new[] { "collision.wav" }, sounds.Speaker.PlayingSounds.Select(s => Path.GetFileName(s.FileName.Replace('\\', '/'))));
        }
    }
}
