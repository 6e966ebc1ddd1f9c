/*
 * Turns the points of a drawing gesture into the flight path of one target plane.
 * ActiveOrStop(true) starts drawing, clearing the target's path and highlighting airports of its
 * type. CheckNewPoint then takes each new point, keeping the first as is and later ones only once
 * they are at least MinDis away. Drawing stops when the path tops MaxPathNum points or reaches an
 * airport. ActiveOrStop(false) copies every second point for display, hides the airport cues and
 * drops the target.
 */
using System;
using Cocos2d;

namespace FlightCommander
{
	class PathManager
	{
		static PathManager instance = new PathManager();

		private PathManager() { }

		public static PathManager Instance
		{
			get { return instance; }
		}

		public static float MinDis = 6.0f;
		public static float MaxPathNum = 200.0f;

		public bool IsBeginDraw { get; set; }
		public bool IsFirstPos { get; set; }
		public CGPoint LastPos { get; set; }
		public Plane Target { get; set; }

		public bool CheckNewPoint(CGPoint newPos)
		{
			if (!IsBeginDraw)
			{
				return false;
			}

			if (IsFirstPos)
			{
				if (Target != null)
				{
					IsFirstPos = false;				
					LastPos = newPos;
					Target.PathList.Add(LastPos);
					Target.IsPathToAirPort = false;
					return true;
				}
				else
				{
					IsFirstPos = false;
					return false;
				}
			}

			if (Target.PathList.Count > MaxPathNum)
			{
				ActiveOrStop(false);
				return false;
			}

			if (!LastPos.IsInRange(MinDis, newPos))
			{
				if (AirPortManager.Instance.CheckLandOnAirPort(LastPos, newPos, Target))
				{
					ActiveOrStop(false);
					return true;
				}
				InsertNewPoint(newPos);
				return true;
			}

			return false;
		}

		private bool CheckOnAirPort(CGPoint pos)
		{
			bool bRet = false;
			return bRet;
		}

		void InsertNewPoint(CGPoint newPos)
		{
			// The distance is compared with MinDis squared, so it is treated as squared: at a
			// distance of 20, 400 / 36 gives nNum 3, adding points a third and two thirds of the
			// way before newPos.
			float fDis = LastPos.GetDisToPos(newPos);
			float fDisMin = MinDis * MinDis;
			if (fDis > fDisMin)
			{
				int nNum = (int)Math.Sqrt(fDis / fDisMin);
				float fAddX = (newPos.X - LastPos.X) / nNum;
				float fAddY = (newPos.Y - LastPos.Y) / nNum;
				for (int i = 1; i < nNum; i++)
				{
					CGPoint pos = new CGPoint(LastPos.X + fAddX * i, LastPos.Y + fAddY * i);
					Target.PathList.Add(pos);
				}
			}
			Target.PathList.Add(newPos);
			LastPos = newPos;
		}

		public void ActiveOrStop(bool bActive)
		{
			if (Target == null)
			{
				return;
			}

			Target.IsSelect = bActive;

			IsBeginDraw = bActive;
			IsFirstPos = bActive;

			if (bActive)
			{
				Target.ClearPath();
				Target.IsPathToAirPort = false;
				AirPortManager.Instance.ShowAttention(Target.PortType, true);
			}
			else
			{
				if (Target != null)
				{
					for(int i=0;i<Target.PathList.Count;i+=2)
					{
						Target.DrawPathList.Add(Target.PathList[i]);
					}
					AirPortManager.Instance.ShowAttention(Target.PortType, false);
					Target = null;
				}
			}
		}
	}
}
