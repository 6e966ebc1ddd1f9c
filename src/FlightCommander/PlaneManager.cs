/*
 * Creates planes by port type and places new ones on a chosen map edge with a random position and
 * heading. One shared Random, seeded from cryptographic bytes, supplies every random choice.
 */
using System;
using Cocos2d;

namespace FlightCommander
{
	/// <summary>
	/// 飞机工厂
	/// </summary>
	class PlaneManager
	{
		public Random random = new Random(GetRandomSeed());

		#region 静态方法
		static PlaneManager instance = new PlaneManager();
		public static PlaneManager Instance
		{
			get { return instance; }
		}
		/// <summary>
		/// 得到随机种子
		/// </summary>
		public static int GetRandomSeed()
		{
			byte[] data = new byte[4];
			System.Security.Cryptography.RNGCryptoServiceProvider rngs = new System.Security.Cryptography.RNGCryptoServiceProvider();
			// Four random bytes become the seed, so each run starts a different sequence.
			rngs.GetBytes(data);
			return BitConverter.ToInt32(data, 0);
		}
		#endregion

		/// <summary>
		/// 创建一个飞机
		/// </summary>
		public Plane CreatePlane(ePortType PortType)
		{
			PlaneData pd = GameSetting.Instance.PlaneDataSet[PortType];

			// 创建不同类型的飞机
			Plane plane = null;
			// Land and water ports both produce RunwayPlane. Round planes load their texture name
			// with "0" appended.
			switch (PortType)
			{
			case ePortType.eLand:
				plane = new RunwayPlane(pd.TexName);
				break;
			case ePortType.eWater:
				plane = new RunwayPlane(pd.TexName);
				break;
			case ePortType.eRound:
				plane = new ParkingPlane(pd.TexName + "0");
				break;
			case ePortType.eCross:
				plane = new CrossPlane(pd.TexName);
				break;
			case ePortType.eFixPath:
				plane = new FixPathPlane(pd.TexName);
				break;
			}

			plane.PortType = PortType;
			plane.Speed = pd.Speed;
			plane.RotateSpeed = 160;

			return plane;
		}

		/// <summary>
		/// 创建一个飞机
		/// </summary>
		public Plane CreatePlane(ePortType PortType, Direction dir)
		{
			Plane plane = CreatePlane(PortType);
			// Round planes are switched to texture index 2 and have their texture reloaded.
			if(PortType==ePortType.eRound)
			{
				(plane as ParkingPlane).TexIndex = 2;
				(plane as ParkingPlane).LoadTex();
			}
			if (plane == null)
			{
				return null;
			}

			// Random.Next excludes its upper bound, so this offset runs from -70 to 69 degrees.
			float extraRot = random.Next(-70, 70);
			float dirRot = 0.0f;

			int xborder = 20;
			int yborder = 50;

			// Cross planes use wide borders, so they spawn near the middle of an edge; with a
			// width of 480, x falls between 190 and 289.
			if (plane.PortType == ePortType.eCross)
			{
				xborder = GameEngine.mapWidth / 2 - 50;
				yborder = GameEngine.mapHeight / 2 - 100;
			}
			CGPoint pos = new CGPoint();
			switch (dir)
			{
			// eDown spawns on the edge at y = mapHeight with heading 0. eUp spawns at y = 0 with
			// 180, eLeft at x = mapWidth with 90, and eRight at x = 0 with 270.
			case Direction.eDown:
				pos = new CGPoint(random.Next(xborder, GameEngine.mapWidth - xborder), GameEngine.mapHeight);
				break;
			case Direction.eUp:
				dirRot = 180;
				pos = new CGPoint(random.Next(xborder, GameEngine.mapWidth - xborder), 0);
				break;
			case Direction.eLeft:
				dirRot = 90;
				pos = new CGPoint(GameEngine.mapWidth, random.Next(yborder, GameEngine.mapHeight - yborder));
				break;
			case Direction.eRight:
				dirRot = 270;
				pos = new CGPoint(0, random.Next(yborder, GameEngine.mapHeight - yborder));
				break;
			}

			plane.Position = pos;

			switch (plane.PortType)
			{
			case ePortType.eFixPath:
				plane.Rotation = extraRot + dirRot;
				// Control points are set up only after the position and heading have been
				// assigned.
				FixPathPlane fixPathPlane = plane as FixPathPlane;
				fixPathPlane.InitControlPoint();
				break;
			case ePortType.eCross:
				float extraRot2 = random.Next(-15, 15);
				plane.Rotation = extraRot2 + dirRot;
				break;
			default:
				plane.Rotation = extraRot + dirRot;
				break;
			}
			// Headings range from -70 to 339 before this step, so one wrap keeps them between 0
			// and 359; for example, -30 becomes 330.
			if (plane.Rotation < 0)
			{
				plane.Rotation += 360;
			}
			plane.PlaneState = ePlaneState.eArrivaling;
			// The plane begins in the arriving state with NextRot equal to its spawn heading.
			plane.NextRot = plane.Rotation;
			return plane;
		}
	}
}
