using System;
using System.Collections.Generic;
using Cocos2d;
using Xunit;

namespace FlightCommander.Tests
{
    /// <summary>
    /// The rules that flying, drawing, landing and the score tables rest on. The window is opened
    /// first because the engine's singletons read the Director's window size when they are built.
    /// </summary>
    public class RuleTests
    {
        public RuleTests()
        {
            Game.Menu();
        }

        [Fact]
        public void HeadingsPointTheWayMovementGoes()
        {
            Assert.Equal(-45f, Plane.GetRotation(1, -1), 3);
            Assert.Equal(225f, Plane.GetRotation(1, 1), 3);
            Assert.Equal(180f, Plane.GetRotation(0, 5));
            Assert.Equal(0f, Plane.GetRotation(0, -5));
            Assert.Equal(90f, Plane.GetRotation(-3, 0));
            Assert.Equal(-90f, Plane.GetRotation(3, 0));
        }

        [Fact]
        public void PlaneBouncesOffTheEdgeItFliesAt()
        {
            Plane plane = new Plane { Speed = 30, RotateSpeed = 160, PlaneState = ePlaneState.eControlFly };
            plane.Position = new CGPoint(GameEngine.mapWidth - 2, 400);
            plane.Rotation = plane.NextRot = 270;

            plane.Tick(0.1f);

            // The tick that meets the edge turns the plane instead of moving it.
            Assert.Equal(GameEngine.mapWidth - 2, plane.Position.X);
            Assert.True(Math.Sin(plane.NextRot / 180 * Math.PI) > 0.99, "now heads left");
            for (int i = 0; i < 10; i++)
            {
                plane.Tick(0.05f);
            }
            Assert.True(plane.Position.X < GameEngine.mapWidth - 5);
            Assert.Equal(400, plane.Position.Y, 1);

            // Away from the edges it just flies on.
            plane.Position = new CGPoint(240, 400);
            plane.Rotation = plane.NextRot = 180;
            plane.Tick(0.1f);
            Assert.Equal(403, plane.Position.Y, 3);
        }

        [Fact]
        public void DrawnPathIsFilledEveryMinDisAndCapped()
        {
            Plane plane = PlaneManager.Instance.CreatePlane(ePortType.eLand);
            PathManager.Instance.Target = plane;
            PathManager.Instance.ActiveOrStop(true);
            try
            {
                Assert.True(PathManager.Instance.CheckNewPoint(new CGPoint(100, 100)));
                // Closer than MinDis to the last point: ignored.
                Assert.False(PathManager.Instance.CheckNewPoint(new CGPoint(103, 100)));
                // 30 away: four points between, then the point itself.
                Assert.True(PathManager.Instance.CheckNewPoint(new CGPoint(130, 100)));
                Assert.Equal(new[] { 100f, 106, 112, 118, 124, 130 }, plane.PathList.ConvertAll(p => p.X));

                // A long stroke past MaxPathNum points stops the drawing.
                Assert.True(PathManager.Instance.CheckNewPoint(new CGPoint(130, 1400)));
                Assert.False(PathManager.Instance.CheckNewPoint(new CGPoint(140, 1400)));
                Assert.False(PathManager.Instance.IsBeginDraw);
                Assert.Null(PathManager.Instance.Target);
                // The trail drawn on the map takes every second point.
                Assert.Equal((plane.PathList.Count + 1) / 2, plane.DrawPathList.Count);
            }
            finally
            {
                PathManager.Instance.ActiveOrStop(false);
            }
        }

        [Fact]
        public void PathLandsOnlyOnItsKindOfAirportFromItsApproachSide()
        {
            List<AirPort> ports = AirPortManager.Instance.PortList;
            AirPortManager.Instance.PortList = new List<AirPort>
            {
                new AirPort { PortType = ePortType.eLand, PortPos = new CGPoint(300, 430), PortDir = new CGPoint(0, -1), PortRange = 30 }
            };
            try
            {
                Plane land = new Plane { PortType = ePortType.eLand };
                Plane water = new Plane { PortType = ePortType.eWater };

                // From behind the runway, against its direction.
                Assert.False(AirPortManager.Instance.CheckLandOnAirPort(new CGPoint(300, 390), new CGPoint(300, 420), land));
                // Out of the port's range.
                Assert.False(AirPortManager.Instance.CheckLandOnAirPort(new CGPoint(300, 500), new CGPoint(300, 470), land));
                // Another kind of plane.
                Assert.False(AirPortManager.Instance.CheckLandOnAirPort(new CGPoint(300, 470), new CGPoint(300, 440), water));
                Assert.Empty(land.PathList);

                Assert.True(AirPortManager.Instance.CheckLandOnAirPort(new CGPoint(300, 470), new CGPoint(300, 440), land));
                Assert.True(land.IsPathToAirPort);
                // The path runs on down the runway.
                Assert.Equal(new[] { 430f, 425, 420 }, land.PathList.ConvertAll(p => p.Y));
            }
            finally
            {
                AirPortManager.Instance.PortList = ports;
            }
        }

        [Fact]
        public void SharedTextureIsFreedOnlyByItsLastRelease()
        {
            // A name no other code loads, so the test holds every reference.
            const string file = "Resource\\ui\\MainUI\\rule-test.png";
            TextureManager textures = TextureManager.Instance;
            System.IO.File.Copy(textures.BasePath + "Resource\\ui\\MainUI\\boom2.png", textures.BasePath + file, true);
            int cached = textures.GetNumberOfTex();

            Texture2D first = textures.Load(file);
            Texture2D second = textures.Load(file);
            Assert.Same(first, second);
            // Width and height are the image's, not the power-of-two texture's.
            Assert.Equal(64, first.Width);
            Assert.True(first.IsTransparent);

            textures.Release(first);
            Assert.Equal(cached + 1, textures.GetNumberOfTex());
            textures.Release(file);
            Assert.Equal(cached, textures.GetNumberOfTex());
            Assert.NotSame(first, textures.Load(file));
            textures.Release(file);

            // A sprite releases the texture it was made with, whatever frame it shows at its exit.
            Texture2D frame = textures.Load("Resource\\ui\\MainUI\\boom1.png");
            cached = textures.GetNumberOfTex();
            Sprite sprite = Sprite.SpriteWithFile(file);
            sprite.DisplayFrame = frame;
            sprite.OnExit();
            Assert.Equal(cached, textures.GetNumberOfTex());
            Assert.Same(frame, textures.Load("Resource\\ui\\MainUI\\boom1.png"));
            textures.Release(frame);
            textures.Release(frame);
            System.IO.File.Delete(textures.BasePath + file);
        }

        [Fact]
        public void NewScoreTakesItsRankAndPushesOutTheFifth()
        {
            GameLevelStruct level = GameEngine.Instance.GameLevelData;
            try
            {
                List<ScoreAndName> table = new List<ScoreAndName>();
                foreach (int score in new[] { 50, 40, 30, 20, 10 })
                {
                    table.Add(new ScoreAndName("P" + score, "grassMap", score, false, false, 1));
                }
                GameEngine.Instance.GameLevelData.mapIndex = 1;
                GameEngine.Instance.GameLevelData.gameScore = 35;

                int rank = GameEngine.Instance.AddTopScore("NEW", table);

                Assert.Equal(2, rank);
                Assert.Equal(new[] { 50, 40, 35, 30, 20 }, table.ConvertAll(s => s.nScore));
                Assert.Equal("dustMap", table[2].sMap);

                // An equal score does not pass the one already there.
                table.RemoveRange(1, 4);
                GameEngine.Instance.GameLevelData.gameScore = 50;
                Assert.Equal(1, GameEngine.Instance.AddTopScore("TIE", table));
                Assert.Equal("P50", table[0].sName);
            }
            finally
            {
                GameEngine.Instance.GameLevelData = level;
            }
        }
    }
}
