/*
 * Keeps two score tables, one for normal games and one for air-jam games, adds the finished game's
 * result to one of them, and stores both in the score file. For each table in turn, the file holds
 * an entry count followed by name, map, score, hp and two flags per entry, so LoadTopScore must
 * read fields in exactly the order SaveTopScore writes them. IO errors during either are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace FlightCommander
{
	partial class GameEngine
	{
		public List<Cocos2d.ScoreAndName> NormalScoreList
		{
			get
			{
				return myNormalScoreList;
			}
		}
		public List<Cocos2d.ScoreAndName> AirJamScoreList
		{
			get
			{
				return myAirJamScoreList;
			}
		}
		public int AddTopScore(string name, List<Cocos2d.ScoreAndName> ScoreList)
		{
			// A full table loses its last entry before the new one is added, so a table of five
			// stays at five; the order after Sort comes from ScoreAndName's own comparison.
			if (ScoreList.Count >= 5)
			{
				ScoreList.RemoveAt(ScoreList.Count - 1);
			}
			Cocos2d.ScoreAndName ScoreInfo = new Cocos2d.ScoreAndName(name, GameSetting.Instance.MapSettingFile[GameLevelData.mapIndex]
				, GameLevelData.gameScore, GameLevelData.bAirJam, GameLevelData.bEmegence, BaseLife);
			ScoreList.Add(ScoreInfo);
			ScoreList.Sort();
			Cocos2d.MessageRender.Instance.CurAirJam = ScoreInfo.bAirJam;
			// The returned index is the new entry's rank after sorting.
			return ScoreList.IndexOf(ScoreInfo);
		}

		public void SaveTopScore()
		{
			bool bFileExists = System.IO.File.Exists(GameScoreFile);
			try
			{
				using (FileStream files = new FileStream(GameScoreFile, bFileExists ? FileMode.Open : FileMode.Create))
				{
					BinaryWriter writer = new BinaryWriter(files);

					//Normal
					writer.Write(myNormalScoreList.Count);
					foreach (Cocos2d.ScoreAndName score in myNormalScoreList)
					{
						writer.Write(score.sName);
						writer.Write(score.sMap);
						writer.Write(score.nScore);
						writer.Write(score.nHp);
						writer.Write(score.bAirJam);
						writer.Write(score.bEmegence);
					}

					//AirJam
					writer.Write(myAirJamScoreList.Count);
					foreach (Cocos2d.ScoreAndName score in myAirJamScoreList)
					{
						writer.Write(score.sName);
						writer.Write(score.sMap);
						writer.Write(score.nScore);
						writer.Write(score.nHp);
						writer.Write(score.bAirJam);
						writer.Write(score.bEmegence);
					}

					writer.Flush();
					writer.Close();
				}
			}
			catch (System.IO.IOException)
			{
			}
		}

		public void LoadTopScore()
		{
			if (!System.IO.File.Exists(GameScoreFile))
			{
				return;
			}

			// The tables are cleared only once the file is known to exist, so a missing file
			// leaves the current scores in place.
			NormalScoreList.Clear();
			AirJamScoreList.Clear();

			try
			{
				using (FileStream files = new FileStream(GameScoreFile, FileMode.Open))
				{
					BinaryReader reader = new BinaryReader(files);

					//Normal
					int nNormalNum = reader.ReadInt32();
					for (int i = 0; i < nNormalNum; i++)
					{
						string sName = reader.ReadString();
						string sMap = reader.ReadString();
						int nScore = reader.ReadInt32();
						int nHp = reader.ReadInt32();
						bool bAirJam = reader.ReadBoolean();
						bool bEmegence = reader.ReadBoolean();
						NormalScoreList.Add(new Cocos2d.ScoreAndName(sName, sMap, nScore, bAirJam, bEmegence, nHp));
					}

					//AirJam
					int nAirJamNum = reader.ReadInt32();
					for (int i = 0; i < nAirJamNum; i++)
					{
						string sName = reader.ReadString();
						string sMap = reader.ReadString();
						int nScore = reader.ReadInt32();
						int nHp = reader.ReadInt32();
						bool bAirJam = reader.ReadBoolean();
						bool bEmegence = reader.ReadBoolean();
						AirJamScoreList.Add(new Cocos2d.ScoreAndName(sName, sMap, nScore, bAirJam, bEmegence, nHp));
					}

					reader.Close();
				}
			}
			catch (System.IO.IOException)
			{
			}

			// A truncated file raises EndOfStreamException, which is an IOException, so entries
			// read before the break are kept and still sorted here.
			NormalScoreList.Sort();
			AirJamScoreList.Sort();
		}
	}
}
