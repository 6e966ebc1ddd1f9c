/*
 * Keeps the airports of a level in one shared list and decides when a drawn flight path ends on
 * one. Path drawing passes the previous and newest points to CheckLandOnAirPort. There, the first
 * airport of the plane's type whose range holds the new point decides the result: if the approach
 * side fits, three final points are appended and the path is flagged as leading to an airport.
 * ShowAttention pulses or hides the markers of one airport type, Pause stops or restarts the pulse
 * on visible markers, and ClearAll detaches every marker from the map.
 */
using System.Collections.Generic;
using Cocos2d;

namespace FlightCommander
{
	class AirPort
	{
		public ePortType PortType;
		public Sprite PortTex;
		public CGPoint PortPos;
		public CGPoint PortDir; 
		public float PortRange;

		public void Pause(bool bPause)
		{
			if (bPause)
			{
				if (PortTex.Visible)
				{
					PortTex.StopAllActions();
				}
			}
			else
			{
				if (PortTex.Visible)
				{
					RepeatForever Repeat = new RepeatForever(Sequence.Actions( 
						new ScaleTo(0.5f, 1.3f),
						new ScaleTo(0.5f, 0.7f)));
					PortTex.Visible = true;
					PortTex.RunAction(Repeat);
				}
			}
		}
	}

	class AirPortManager
	{
		static AirPortManager instance = new AirPortManager();

		AirPortManager() { }

		public static AirPortManager Instance
		{
			get { return instance; }
		}

		List<AirPort> portList = new List<AirPort>();

		public List<AirPort> PortList
		{
			get { return portList; }
			set { portList = value; }
		}

		public void InitAirPortData()
		{
		}

		public bool CheckLandOnAirPort(CGPoint lastPos, CGPoint newPos, Plane target)
		{
			foreach (AirPort port in portList)
			{
				if (port.PortType == target.PortType
					&& newPos.IsInRange(port.PortRange, port.PortPos))
				{
					// The previous point, nudged one step along the port direction, must not lie
					// past the port on either axis, so with a port at (100,100) facing (1,0) a
					// previous point of (95,100) passes but (105,100) fails.
					lastPos.Offset(port.PortDir.X, port.PortDir.Y);
					if (port.PortDir.X > 0)
					{
						if (lastPos.X > port.PortPos.X)
						{
							return false;
						}
					}
					else if (port.PortDir.X < 0 && lastPos.X < port.PortPos.X)
					{
						return false;
					}

					if (port.PortDir.Y > 0)
					{
						if (lastPos.Y > port.PortPos.Y)
						{
							return false;
						}
					}
					else if (port.PortDir.Y < 0 && lastPos.Y < port.PortPos.Y)
					{
						return false;
					}

					// The path ends with the port point and then points 5 and 10 direction units
					// beyond it.
					target.PathList.Add(port.PortPos);
					target.PathList.Add(new CGPoint(port.PortPos.X + port.PortDir.X * 5
						, port.PortPos.Y + port.PortDir.Y * 5));
					target.PathList.Add(new CGPoint(port.PortPos.X + port.PortDir.X * 10
						, port.PortPos.Y + port.PortDir.Y * 10));

					target.IsPathToAirPort = true;
					HSSManager.Instance.Play(SoundId.ControlEnd);

					return true;
				}
			}
			return false;
		}

		public void ShowAttention(ePortType PortType, bool bShow)
		{
			foreach (AirPort port in portList)
			{
				if (port.PortType == PortType)
				{
					if (bShow)
					{
						RepeatForever Repeat = new RepeatForever(Sequence.Actions( 
						new ScaleTo(0.5f, 1.3f),
						new ScaleTo(0.5f, 0.7f)));
						port.PortTex.Visible = true;
						port.PortTex.RunAction(Repeat);
					}
					else
					{
						port.PortTex.Visible = false;
						port.PortTex.StopAllActions();
					}
				}
			}
		}

		public void ClearAll()
		{
			while(portList.Count > 0)
			{
				portList[0].PortTex.Parent = null;
				GameMap.Instance.Children.Remove(portList[0].PortTex);
				portList.RemoveAt(0);
			}
		}
	}
}
