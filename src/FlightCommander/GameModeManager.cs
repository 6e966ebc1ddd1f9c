/*
 * Picks one of four game modes from the current level's flags, seeds the matching counters, and
 * spawns planes on the game map on each tick. Normal modes spawn on a timer that shortens as play
 * goes on. Jam modes spawn when the landing count rises, adding two planes and raising the
 * threshold each time it is reached. Both share one Random seeded from a cryptographic generator.
 * InitGameModeData must run before the first GamePlayTick so that the -1 start markers are in
 * place.
 */
namespace FlightCommander
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Security.Cryptography;

    class GameModeManager
    {
        private static GameModeManager instance = new GameModeManager();

        public static GameModeManager Instance
        {
            get
            {
                return instance;
            }
        }

        // mode setting
        // generate random with brand new seek
        Random random = new Random(GetRandomSeed());
        // Generates a random value.
        public static int GetRandomSeed()
        {
            // Draws four bytes from the cryptographic generator and reads them as an Int32, so the
            // seed can be any int, including negative values.
            byte[] bytes = new byte[4];
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            rng.GetBytes(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }

        GameModeManager()
        {
        }

        public eGameMode GameMode
        {
            get;
            set;
        }

        public JamManager JamMgr = new JamManager();
        public NormalManager NorMgr = new NormalManager();

        // direction of the last plane added in normal mode
        Direction eLastDir = Direction.eDirCount;

        /// <summary>
        /// bAirJam picks the jam family and bEmegence picks the traffic variant, giving four modes.
        /// The variants differ only in portTypeNum: eFixPath limits random port types to values
        /// below eFixPath, while ePortCount allows every type below ePortCount.
        /// </summary>
        public void InitGameModeData()
        {
            if (GameEngine.Instance.GameLevelData.bAirJam == true)
            {
                if (GameEngine.Instance.GameLevelData.bEmegence == true)
                {
                    GameMode = eGameMode.eAirJamWithTraffic;
                }
                else
                {
                    GameMode = eGameMode.eAirJam;
                }
            }
            else
            {
                if (GameEngine.Instance.GameLevelData.bEmegence == true)
                {
                    GameMode = eGameMode.eNormalWithTraffic;
                }
                else
                {
                    GameMode = eGameMode.eNormal;
                }
            }

            switch (GameMode)
            {
                case eGameMode.eAirJam:
                    {
                        JamMgr.LandNum = 0;
                        // -1 marks that no plane has been spawned yet; TickForJamMode spawns the
                        // first plane when it sees this value.
                        JamMgr.LastLandNum = -1;
                        JamMgr.LandAddNum = 4;
                        JamMgr.portTypeNum = (ePortType)(ePortType.eFixPath);

                        break;
                    }
                case eGameMode.eAirJamWithTraffic:
                    {
                        JamMgr.LandNum = 0;
                        JamMgr.LastLandNum = -1;
                        JamMgr.LandAddNum = 4;
                        JamMgr.portTypeNum = ePortType.ePortCount;

                        break;
                    }
                case eGameMode.eNormal:
                    {
                        // -1 makes the first normal tick spawn two opening planes. After that, a
                        // plane appears each time PassTime exceeds AddTime, which starts at 7.0.
                        NorMgr.PlaneNum = -1;
                        NorMgr.PlaneAddNum = 3;
                        NorMgr.portTypeNum = (ePortType)(ePortType.eFixPath);
                        NorMgr.AddTime = 7.0f;
                        NorMgr.PassTime = 0.0f;
                        NorMgr.AddTimeLow = 2.0f;

                        break;
                    }
                case eGameMode.eNormalWithTraffic:
                    {
                        NorMgr.PlaneNum = -1;
                        NorMgr.PlaneAddNum = 3;
                        NorMgr.portTypeNum = ePortType.ePortCount;
                        NorMgr.AddTime = 7.0f;
                        NorMgr.PassTime = 0.0f;
                        NorMgr.AddTimeLow = 2.0f;

                        break;
                    }
            }
        }


        public void GamePlayTick(float dt)
        {
            // Any mode other than the two normal ones takes the jam path.
            if (GameMode == eGameMode.eNormal || GameMode == eGameMode.eNormalWithTraffic)
            {
                TickForNormalMode(dt);
            }
            else
            {
                TickForJamMode(dt);
            }
        }

        // add a random plane to the game map from the given direction
        void AddPlaneInRandomToMap(Direction dir, ePortType portCount)
        {
            // Random.Next(n) yields 0 to n - 1, so only port types below portCount can be drawn.
            ePortType newPort = (ePortType)random.Next((int)portCount);
            
            bool bHasFixPath = false;
            foreach (Plane it in GameMap.Instance.PlaneList)
            {
                if (it.PortType == ePortType.eFixPath || it.PortType == ePortType.eCross)
                {
                    bHasFixPath = true;
                    break;
                }
            }

            // While any plane of type eFixPath or eCross is on the map, the draw is repeated until
            // neither type comes up. This method therefore adds no second such plane while one is
            // present.
            if (bHasFixPath == true)
            {
                while ((newPort == ePortType.eFixPath || newPort == ePortType.eCross))
                {
                    newPort = (ePortType)random.Next((int)portCount);
                }
            }
            GameMap.Instance.AddAirCraft(PlaneManager.Instance.CreatePlane(newPort, dir));
        }

        void TickForNormalMode(float dt)
        {
            if (NorMgr.PlaneNum == -1)
            {
                NorMgr.PlaneNum = 0;
                // Picks two distinct directions out of four. eLastDir is not updated for these
                // opening planes.
                Direction dir1 = (Direction)random.Next(4);
                Direction dir2 = (Direction)random.Next(4);
                while (dir2 == dir1)
                {
                    dir2 = (Direction)random.Next(4);
                }

                AddPlaneInRandomToMap(dir1, NorMgr.portTypeNum);
                AddPlaneInRandomToMap(dir2, NorMgr.portTypeNum);
            }
            else
            {
                NorMgr.PassTime += dt;
                if (NorMgr.PassTime > NorMgr.AddTime)
                {
                    // Any overshoot beyond AddTime is discarded rather than carried into the next
                    // interval.
                    NorMgr.PassTime = 0.0f;

                    // Re-draws until the direction differs from the last timed spawn, so two timed
                    // planes in a row never share a direction.
                    Direction dir = (Direction)random.Next(4);
                    while (dir == eLastDir)
                    {
                        dir = (Direction)random.Next(4);
                    }
                    eLastDir = dir;

                    AddPlaneInRandomToMap(dir, NorMgr.portTypeNum);

                    NorMgr.PlaneNum += 1;
                    // Every PlaneAddNum (3) timed spawns, the interval shrinks by 0.5, down to
                    // AddTimeLow. Starting from 7.0, it reaches 2.0 after 10 cuts, that is, after
                    // 30 timed planes.
                    if (NorMgr.PlaneNum >= NorMgr.PlaneAddNum)
                    {
                        NorMgr.PlaneNum = 0;
                        NorMgr.AddTime -= 0.5f;
                        if (NorMgr.AddTime < NorMgr.AddTimeLow)
                            NorMgr.AddTime = NorMgr.AddTimeLow;
                    }
                }
            }
        }

        void TickForJamMode(float dt)
        {
            // On the first tick after init, one plane spawns from a random direction, and setting
            // LastLandNum to 0 starts the comparison against LandNum.
            if (JamMgr.LastLandNum == -1)
            {
                // the first
                JamMgr.LastLandNum = 0;
                Direction dir = (Direction)random.Next(4);
                AddPlaneInRandomToMap(dir, JamMgr.portTypeNum);
            }
            else if (JamMgr.LandNum > JamMgr.LastLandNum)
            {
                Direction dir;
                // Nothing spawns until LandNum rises above the last recorded value. With
                // LandAddNum 4, the values 1 to 3 each add one plane. Reaching 4 resets both
                // counters, adds two planes from different directions and raises the threshold to
                // 5.
                if (JamMgr.LandNum >= JamMgr.LandAddNum)
                {
                    // add two plane
                    JamMgr.LandNum = 0;
                    JamMgr.LastLandNum = 0;
                    ++JamMgr.LandAddNum;
                    Direction dir1 = (Direction)random.Next(4);
                    Direction dir2 = (Direction)random.Next(4);
                    while (dir2 == dir1)
                    {
                        dir2 = (Direction)random.Next(4);
                    }

                    AddPlaneInRandomToMap(dir1, JamMgr.portTypeNum);
                    AddPlaneInRandomToMap(dir2, JamMgr.portTypeNum);
                }
                else
                {
                    JamMgr.LastLandNum = JamMgr.LandNum;
                    dir = (Direction)random.Next(4);
                    AddPlaneInRandomToMap(dir, JamMgr.portTypeNum);
                }
            }
        }
    }
}
