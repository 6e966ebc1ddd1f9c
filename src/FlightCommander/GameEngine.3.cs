/*
 * Saves an unfinished game to the save file and rebuilds it from there. SaveGame writes the level
 * data, the game mode, and counters for either the normal or the air-jam mode manager, then a
 * plane count and one record per plane. LoadGame reads the same sequence back, recreating each
 * plane through PlaneManager and adding it to the map before filling it in. Each plane record
 * starts with its port type and then varies by port type and plane state. The file has no markers,
 * so writer and reader must agree field for field or every later value is misread.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using Cocos2d;

namespace FlightCommander
{
	partial class GameEngine
	{
		/// <summary>
		/// True whenever a save file exists, which also selects open versus create mode when
		/// saving.
		/// </summary>
		public bool IsSaveFile
		{
			get
			{
				return System.IO.File.Exists(GameSaveFile);
			}
		}

		public void SaveGame()
		{
			try
			{
				using (FileStream files = new FileStream(GameSaveFile, IsSaveFile ? FileMode.Open : FileMode.Create))
				{
					BinaryWriter writer = new BinaryWriter(files);
					//Game Data
					writer.Write(BaseLife);
					// bAirJam is written before the mode block so the loader knows which of the
					// two blocks follows.
					writer.Write(GameLevelData.bAirJam);
					writer.Write(GameLevelData.bEmegence);
					writer.Write(GameLevelData.gameLife);
					writer.Write(GameLevelData.gameScore);
					writer.Write(GameLevelData.mapIndex);

					writer.Write((int)GameModeManager.Instance.GameMode);

					//Mode
					if (!GameLevelData.bAirJam)
					{
						// The branch follows bAirJam rather than GameMode; the loader reads
						// AddTime, AddTimeLow and PassTime as floats and the rest as ints, so
						// changing any of these property types changes the byte layout.
						writer.Write(GameModeManager.Instance.NorMgr.AddTime);
						writer.Write(GameModeManager.Instance.NorMgr.AddTimeLow);
						writer.Write(GameModeManager.Instance.NorMgr.LowNum);
						writer.Write(GameModeManager.Instance.NorMgr.PassTime);
						writer.Write(GameModeManager.Instance.NorMgr.PlaneAddNum);
						writer.Write(GameModeManager.Instance.NorMgr.PlaneNum);
						writer.Write((int)GameModeManager.Instance.NorMgr.portTypeNum);
					}
					else
					{
						writer.Write(GameModeManager.Instance.JamMgr.LandAddNum); 
						writer.Write(GameModeManager.Instance.JamMgr.LandNum);
						writer.Write(GameModeManager.Instance.JamMgr.LastLandNum);
						writer.Write((int)GameModeManager.Instance.JamMgr.portTypeNum); 
					}

					//Plane Data
					writer.Write(GameMap.Instance.PlaneList.Count);

					foreach (Plane plane in GameMap.Instance.PlaneList)
					{
						SavePlaneByPortType(writer, plane);
					}
					writer.Close();
					files.Close();
				}
			}
			catch (System.IO.IOException)
			{
				return;
			}
		}

		/// <summary>
		/// Writes one plane record: port type, then position, rotation and next rotation, then
		/// fields that depend on port type and state. Land, water and round planes write their
		/// state before any extra data, and round planes add a texture index right after the state.
		/// Fix-path planes write their land rotation and full path before the state.
		/// </summary>
		void SavePlaneByPortType(BinaryWriter writer, Plane plane)
		{
			writer.Write((int)plane.PortType);
			switch (plane.PortType)
			{
				case ePortType.eLand:
				case ePortType.eWater:
				case ePortType.eRound:
					{
						writer.Write(plane.Position.X);
						writer.Write(plane.Position.Y);
						writer.Write(plane.Rotation);
						writer.Write(plane.NextRot);
						writer.Write((int)plane.PlaneState);
						if (plane.PortType == ePortType.eRound)
						{
							writer.Write(((ParkingPlane)plane).TexIndex);
						}
						switch (plane.PlaneState)
						{
							// Landing stores opacity, arriving stores the arrival time, and
							// crashed stores nothing more.
							case ePlaneState.eLanding:
								{
									//PlaneOpacity
									writer.Write(plane.PlaneOpacity);
								}
								break;
							case ePlaneState.eArrivaling:
								{
									//Arrivaling
									writer.Write(plane.ArrivalTime);
								}
								break;
							case ePlaneState.eCrashed:
								{
								}
								break;
							// Any state other than landing, crashed or arriving stores the path
							// only when it leads to an airport; half-drawn paths are not kept.
							default:
								{
									writer.Write(plane.IsPathToAirPort);
									if (plane.IsPathToAirPort)
									{
										writer.Write(plane.PathList.Count);
										foreach (CGPoint pos in plane.PathList)
										{
											writer.Write(pos.X);
											writer.Write(pos.Y);
										}
									}
								}
								break;
						}
						break;
					}
				case ePortType.eFixPath:
					{
						writer.Write(plane.Position.X);
						writer.Write(plane.Position.Y);
						writer.Write(plane.Rotation);
						writer.Write(plane.NextRot);
						// Fix-path planes keep their whole path in every state, not only when it
						// ends at an airport.
						writer.Write(((FixPathPlane)plane).LandRot);
						writer.Write(plane.PathList.Count);
						foreach (CGPoint pos in plane.PathList)
						{
							writer.Write(pos.X);
							writer.Write(pos.Y);
						}
						writer.Write((int)plane.PlaneState);
						switch (plane.PlaneState)
						{
							case ePlaneState.eLanding:
								{
									//PlaneOpacity
									writer.Write(plane.PlaneOpacity);
								}
								break;
							case ePlaneState.eCrashed:
								{
								}
								break;
							case ePlaneState.eArrivaling:
								{
									//Arrivaling
									writer.Write(plane.ArrivalTime);
								}
								break;						
						}
						break;
					}
				case ePortType.eCross:
					{
						writer.Write(plane.Position.X);
						writer.Write(plane.Position.Y);
						writer.Write(plane.Rotation);
						writer.Write(plane.NextRot);
						writer.Write((int)plane.PlaneState);
						// Cross planes store extra data only while arriving.
						switch (plane.PlaneState)
						{
							case ePlaneState.eCrashed:
								{
								}
								break;
							case ePlaneState.eArrivaling:
								{
									//Arrivaling
									writer.Write(plane.ArrivalTime);
								}
								break;
							case ePlaneState.eControlFly:
								{
									//ControlFly
								}
								break;
						}
						break;
					}
			}
		}
		
		public void LoadGame()
		{
			// Without a save file the current game data is left untouched.
			if(!IsSaveFile)
				return;
			try
			{

				using (FileStream files = new FileStream(GameSaveFile, FileMode.Open))
				{
					BinaryReader reader = new BinaryReader(files);
					//Game Data
					BaseLife = reader.ReadInt32();
					GameLevelData.bAirJam = reader.ReadBoolean();
					GameLevelData.bEmegence = reader.ReadBoolean();
					GameLevelData.gameLife = reader.ReadInt32();
					GameLevelData.gameScore = reader.ReadInt32();
					GameLevelData.mapIndex = reader.ReadInt32();

					GameModeManager.Instance.GameMode = (eGameMode)reader.ReadInt32();

					//Mode
					if (!GameLevelData.bAirJam)
					{
						// Which block is read depends on the bAirJam value just loaded.
						GameModeManager.Instance.NorMgr.AddTime = reader.ReadSingle();
						GameModeManager.Instance.NorMgr.AddTimeLow = reader.ReadSingle();
						GameModeManager.Instance.NorMgr.LowNum = reader.ReadInt32();
						GameModeManager.Instance.NorMgr.PassTime = reader.ReadSingle();
						GameModeManager.Instance.NorMgr.PlaneAddNum = reader.ReadInt32();
						GameModeManager.Instance.NorMgr.PlaneNum = reader.ReadInt32();
						GameModeManager.Instance.NorMgr.portTypeNum = (ePortType)reader.ReadInt32();
					}
					else
					{
						GameModeManager.Instance.JamMgr.LandAddNum = reader.ReadInt32();
						GameModeManager.Instance.JamMgr.LandNum = reader.ReadInt32();
						GameModeManager.Instance.JamMgr.LastLandNum = reader.ReadInt32();
						GameModeManager.Instance.JamMgr.portTypeNum = (ePortType)reader.ReadInt32(); 
					}
					
					//Plane Data
					int nPlaneNum = reader.ReadInt32();				
					for (int i = 0; i < nPlaneNum; i++)
					{
						// The port type is consumed here, so LoadPlaneByPortType starts at the
						// position fields.
						ePortType portType = (ePortType)reader.ReadInt32();	
						LoadPlaneByPortType(reader, portType);	
					}
					reader.Close();
					files.Close();
				}
			}
			catch (System.IO.IOException)
			{
				// An EndOfStreamException from a short file is an IOException too, so loading
				// stops there and planes already added stay on the map.
				return;
			}
		}

		/// <summary>
		/// Creates the plane for the given port type and adds it to the map first, then reads the
		/// rest of its record; the switch then uses the created plane's own PortType.
		/// </summary>
		void LoadPlaneByPortType(BinaryReader reader, ePortType portType)
		{		
			Plane plane;
			plane = PlaneManager.Instance.CreatePlane(portType); 
			GameMap.Instance.AddAirCraft(plane);

			switch (plane.PortType)
			{
				case ePortType.eLand:
				case ePortType.eWater:
				case ePortType.eRound:
					{
						float x = reader.ReadSingle();
						float y = reader.ReadSingle();
						plane.Position = new CGPoint(x, y);
						plane.Rotation = reader.ReadSingle();
						plane.NextRot = reader.ReadSingle();
						plane.PlaneState = (ePlaneState)(reader.ReadInt32());
						// A round plane's texture index is read right after the state, and its
						// texture is reloaded before any state data.
						if (plane.PortType == ePortType.eRound)
						{
							((ParkingPlane)plane).TexIndex = reader.ReadInt32();
							((ParkingPlane)plane).LoadTex();
						}
						switch (plane.PlaneState)
						{
							// Landing and controlled planes are moved into the map and their
							// arrival time is zeroed; a landing plane then reads its opacity.
							case ePlaneState.eLanding:
								{
									//Move Plane into Map
									plane.MoveIntoMap();
									plane.ArrivalTime = 0.0f;

									//PlaneOpacity
									plane.PlaneOpacity = reader.ReadSingle();

									plane.PlaneState = ePlaneState.eLanding;
								}
								break;
							case ePlaneState.eCrashed:
								{
								}
								break;
							case ePlaneState.eArrivaling:
								{
									//Arrivaling
									plane.ArrivalTime = reader.ReadSingle();
								}
								break;
							case ePlaneState.eControlFly:
								{
									//Move Plane into Map
									plane.MoveIntoMap();
									plane.ArrivalTime = 0.0f;

									// Only a controlled plane reads the path flag, and it reads
									// path points only when the flag is set.
									plane.IsPathToAirPort = reader.ReadBoolean();
									if (plane.IsPathToAirPort)
									{
										int nPathNum = reader.ReadInt32();
										for (int i = 0; i < nPathNum; i++)
										{
											float x1 = reader.ReadSingle();
											float y1 = reader.ReadSingle();
											CGPoint pos = new CGPoint(x1, y1);
											plane.PathList.Add(pos);
										}

										// Every second path point is drawn, as when drawing ends
										// in PathManager: 7 points give indices 0, 2, 4 and 6.
										for (int i=0; i < nPathNum; i += 2)
										{
											plane.DrawPathList.Add(plane.PathList[i]);
										}

										if (nPathNum > 0)
										{
											// The plane heads for the first path point; an empty
											// path leaves NextPos as it was.
											plane.NextPos = plane.PathList[0];
										}

										plane.GetBack(0.4f);
									}
								}
								break;
						}
						break;
					}
				case ePortType.eFixPath:
					{
						float x = reader.ReadSingle();
						float y = reader.ReadSingle();
						plane.Position = new CGPoint(x, y);
						plane.Rotation = reader.ReadSingle();
						plane.NextRot = reader.ReadSingle();
						((FixPathPlane)plane).LandRot = reader.ReadSingle(); 
						// Unlike the other types, the path count and points come before the state.
						int pathNum = reader.ReadInt32();
						for (int i = 0; i < pathNum; i++)
						{
							float x1 = reader.ReadSingle();
							float y1 = reader.ReadSingle();
							CGPoint pos = new CGPoint(x1, y1);
							plane.PathList.Add(pos);
						}

						// Fix-path planes draw every fifth point, so 12 points give indices 0, 5
						// and 10.
						for (int i = 0; i < pathNum; i += 5)
						{
							plane.DrawPathList.Add(plane.PathList[i]);
						}

						if (pathNum > 0)
						{
							plane.NextPos = plane.PathList[0];
						}

						plane.PlaneState = (ePlaneState)(reader.ReadInt32());
						switch (plane.PlaneState)
						{
							case ePlaneState.eLanding:
								{
									//Move Plane into Map
									plane.MoveIntoMap();
									plane.ArrivalTime = 0.0f;

									plane.PlaneState = ePlaneState.eLanding;

									//PlaneOpacity
									plane.PlaneOpacity = reader.ReadSingle();
								}
								break;
							case ePlaneState.eCrashed:
								{
								}
								break;
							case ePlaneState.eArrivaling:
								{
									//Arrivaling
									plane.ArrivalTime = reader.ReadSingle();
								}
								break;
							// A controlled fix-path plane reads nothing further, since its path
							// was already loaded above.
							case ePlaneState.eControlFly:
								{
									//Move Plane into Map
									plane.MoveIntoMap();
									plane.ArrivalTime = 0.0f;

									//ControlFly
									plane.GetBack(0.7f);
								}
								break;
						}
						break;
					}
				case ePortType.eCross:
					{
						float x = reader.ReadSingle();
						float y = reader.ReadSingle();
						plane.Position = new CGPoint(x, y);
						plane.Rotation = reader.ReadSingle();
						plane.NextRot = reader.ReadSingle();
						plane.PlaneState = (ePlaneState)(reader.ReadInt32());
						switch (plane.PlaneState)
						{
							case ePlaneState.eArrivaling:
								{
									//Arrivaling
									plane.ArrivalTime = reader.ReadSingle();
								}
								break;
							// Every cross state except arriving, crashed included, is placed on
							// the map with arrival time zero.
							default:
								{
									//Move Plane into Map
									plane.MoveIntoMap();
									plane.ArrivalTime = 0.0f;
								}
								break;
						}
						break;
					}
			}
		}
	}
}
