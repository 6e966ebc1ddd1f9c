/*
 * Runs a game session as a single shared engine. Construction makes the save folders, loads the
 * score tables, schedules Tick with the scheduler and takes the window size as the map size. Each
 * Tick first advances GameLayer and HSSManager. Then, unless the game is paused, it scales the
 * step by FastTime and either runs a gameplay step or, once lives run out, ends the game.
 * StartGame sets up a fresh level, ResumeGame rebuilds one from the save file, and GameOver
 * chooses between name entry and the game-over screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cocos2d;

namespace FlightCommander
{
	partial class GameEngine
	{
		static GameEngine instance = new GameEngine();
		public static GameEngine Instance
		{
			get { return instance; }
		}

		public const string GameSaveFile = @"\Application Data\SynoMex\FlightCommander\Game.dat";
		const string GameScoreFile = @"\Application Data\SynoMex\FlightCommander\TopScore.dat";

		List<ScoreAndName> myNormalScoreList = new List<ScoreAndName>();
		List<ScoreAndName> myAirJamScoreList = new List<ScoreAndName>();

		CocosTimer tickTimer;
		public static int mapWidth, mapHeight;
		bool bPauseGame = false;

		private GameEngine()
		{
			CreateDirectory();
			LoadTopScore();

			tickTimer = new CocosTimer(this, new TimerHandler(Tick));
			Scheduler.Instance.ScheduleTimer(tickTimer);

			mapWidth = (int)Director.Instance.WindowSize.Width;
			mapHeight = (int)Director.Instance.WindowSize.Height;
		}

		public eGameState GameState { get; set; }

		public bool IsPauseGame
		{
			get { return bPauseGame; }
			set
			{
				// Every assignment, even of the same value, pauses or resumes all planes and
				// airports.
				bPauseGame = value;
				PauseGame(bPauseGame);
			}
		}
		public float FastTime { get; set; }
		public GameLevelStruct GameLevelData = new GameLevelStruct();
		public int BaseLife { get; set; }

		public void PauseGame(bool bPause)
		{
			foreach (Plane plane in GameMap.Instance.PlaneList)
			{
				plane.Pause(bPause);
			}

			foreach (AirPort port in AirPortManager.Instance.PortList)
			{
				port.Pause(bPause);
			}
		}

		public void StartGame()
		{
			//游戏开始时停止游戏中的背景音乐
			SoundManager.Instance.StopAllSounds();

			AirPortManager.Instance.ClearAll();

			GameSetting.Instance.LoadLevelData(GameLevelData.mapIndex);

			ResetGameData();
			GameLayer.Instance.ReLoadTex();

			MessageRender.Instance.RenderState = eRenderState.eGamePlaying;
			GameState = eGameState.Playing;
			IsPauseGame = false;

			GameModeManager.Instance.InitGameModeData();
			GameLevelData.gameScore = 0;
			GameLevelData.gameLife = BaseLife;
			MessageRender.Instance.BaseLife = Instance.GameLevelData.gameLife;
		}

		public void ResumeGame()
		{
			//游戏开始时停止游戏中的背景音乐
			SoundManager.Instance.StopAllSounds();

			AirPortManager.Instance.ClearAll();

			ResetGameData();
			
			// LoadGame runs before LoadLevelData because the map index to load comes from the save
			// file.
			LoadGame();

			GameSetting.Instance.LoadLevelData(GameLevelData.mapIndex);

			GameLayer.Instance.ReLoadTex();
			GameLayer.Instance.PauseGame();

			GameState = eGameState.Playing;
			MessageRender.Instance.RenderState = eRenderState.eGamePlaying;
			MessageRender.Instance.BaseLife = Instance.GameLevelData.gameLife;
			FastTime = 1f;
		}

		public void ResetGameData()
		{
			FastTime = 1.0f;

			foreach (AirPort port in AirPortManager.Instance.PortList)
			{
				port.Pause(true);
			}

			GameLayer.Instance.ResetLayerData();
		}

		void GameOver()
		{
			GameState = eGameState.Over;

			bool isNewHighScore;
			if (GameLevelData.bAirJam)
			{
				isNewHighScore = JudgeNewHighScore(AirJamScoreList);
			}
			else
			{
				isNewHighScore = JudgeNewHighScore(NormalScoreList);
			}
			if (isNewHighScore)
			{
				GameLayer.Instance.ShowInputLayer();
			}
			else
			{
				GameLayer.Instance.ShowGameOverUI(true);
			}
		}

		bool JudgeNewHighScore(List<ScoreAndName> ScoreList)
		{
			// A score of zero never qualifies, and with fewer than five entries any other score
			// does; otherwise the score must beat the entry at index 4, so against 120 there, 120
			// fails and 121 passes.
			if (GameLevelData.gameScore == 0)
			{
				return false;
			}
			if (ScoreList.Count < 5)
			{
				return true;
			}
			else
			{
				if (GameLevelData.gameScore > ScoreList[4].nScore)
				{
					return true;
				}
				return false;
			}
		}

		void Tick(float dt)
		{
			//notify all layers to tick
			GameLayer.Instance.Tick(dt);
			HSSManager.Instance.Tick(dt);


			// GameLayer and HSSManager above keep ticking with unscaled time even while the game
			// is paused.
			if (IsPauseGame)
			{
				return;
			}

			// With FastTime 2, a 0.016 s frame advances gameplay by 0.032 s.
			dt *= FastTime;

			switch (GameState)
			{
				case eGameState.Init:
					break;
				case eGameState.Playing:
					if (GameLevelData.gameLife <= 0)
					{
						// GameOver sets the state to Over, so it runs once and later ticks do
						// nothing.
						GameOver();
					}
					else
					{
						GamePlayTick(dt);
					}
					break;
				case eGameState.Over:
					break;				
			}
		}

		void GamePlayTick(float dt)
		{		
			// An index loop re-reads Count each pass, so the list may change during a plane's tick
			// without the exception foreach would raise.
			for (int i = 0; i < GameMap.Instance.PlaneList.Count; i++)
			{
				GameMap.Instance.PlaneList[i].Tick(dt);
			}
			MessageRender.Instance.PlayerScore = GameLevelData.gameScore;

			GameModeManager.Instance.GamePlayTick(dt);
			GameMap.Instance.CheckPlaneDanger();
		}

		public void SetGameFastSpeed()
		{
			FastTime = 2.0f;
		}

		public void SetGameNormalSpeed()
		{
			FastTime = 1.0f;
		}

		void CreateDirectory()
		{
			string Application_Date = @"\Application Data";
			string SynoMexDir = @"\Application Data\SynoMex";
			string FlightCommanderDir = @"\Application Data\SynoMex\FlightCommander";

			// Each level of the folder chain is created in turn, starting from the file-system
			// root.
			if (!System.IO.Directory.Exists(Application_Date))
			{
				System.IO.Directory.CreateDirectory(Application_Date);
			}

			if (!System.IO.Directory.Exists(SynoMexDir))
			{
				System.IO.Directory.CreateDirectory(SynoMexDir);
			}

			if (!System.IO.Directory.Exists(FlightCommanderDir))
			{
				System.IO.Directory.CreateDirectory(FlightCommanderDir);
			}
		}
	}
}
