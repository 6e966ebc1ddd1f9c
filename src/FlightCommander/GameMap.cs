/*
 * Holds the single game map node: its planes and its background, explosion and HP sprites. Planes
 * join through AddAirCraft and leave through RemoveAirCraft, which keep the plane list and the
 * child nodes in step. The per-frame checks all walk that list. CheckPlaneSelect picks a touched
 * plane, CheckPlaneDanger pairs close planes for warnings or a crash, and Draw paints every
 * plane's path.
 */
using System;
using System.Collections.Generic;
using Cocos2d;

namespace FlightCommander
{
	/// <summary>
	/// 游戏地图
	/// </summary>
	class GameMap : CocosNode
	{
		static GameMap instance = new GameMap();
		public static GameMap Instance
		{
			get { return instance; }
		}
		private GameMap()
		{
		}
		private List<Plane> myPlaneList = new List<Plane>();
		public List<Plane> PlaneList
		{
			get { return myPlaneList; }
			set { myPlaneList = value; }
		}

		public void ResetMapPlane()
		{
			// Removes planes from the front until the list is empty. Each removal goes through
			// RemoveAirCraft, so LandNum also grows by one for every plane cleared here.
			while (myPlaneList.Count != 0)
			{
				RemoveAirCraft(myPlaneList[0]);
			}
			myPlaneList.Clear();
		}
		Sprite mapTexture;
	    Sprite expTexture;
        Sprite hpUI;
		public void ResetMapTex()
		{
			// Each old sprite is detached and sent OnExit before its replacement is loaded, so
			// repeated calls do not pile up copies.
			if (mapTexture != null)
			{
				mapTexture.Parent = null;
				Children.Remove(mapTexture);
				mapTexture.OnExit();
			}
			mapTexture = Sprite.SpriteWithFile(GameSetting.Instance.MapImageFile);

			mapTexture.Position = new CGPoint(GameEngine.mapWidth / 2, GameEngine.mapHeight / 2);
			// Z order -1 keeps the map behind the explosion sprite, which is added at 1.
			AddChild(mapTexture, -1);

		    if (expTexture != null)
		    {
                expTexture.Parent = null;
                Children.Remove(expTexture);
                expTexture.OnExit();
		    }
		    expTexture = Sprite.SpriteWithFile("Resource\\ui\\MainUI\\boom0.png");
            expTexture.Visible = false;
            AddChild(expTexture,1);

		    if (hpUI != null)
		    {
		        hpUI.Parent = null;
		        Children.Remove(hpUI);
		        hpUI.OnExit();
		    }
            hpUI = Sprite.SpriteWithFile("Resource\\ui\\MainUI\\hp.png");
            // The HP sprite sits 20 units in from the right edge and is vertically centred.
            hpUI.Position = new CGPoint(GameEngine.mapWidth-20, GameEngine.mapHeight/2);
            AddChild(hpUI);
		}



		/// <summary>
		/// 加入
		/// </summary>
		public void AddAirCraft(Plane plane)
		{
			myPlaneList.Add(plane);
			AddChild(plane);
		}

		/// <summary>
		/// 删除
		/// </summary>
		public void RemoveAirCraft(Plane removePlane)
		{
			// Every plane that leaves the map this way is counted in LandNum.
			myPlaneList.Remove(removePlane);
			removePlane.Parent = null;
			Children.Remove(removePlane);

		    GameModeManager.Instance.JamMgr.LandNum++;
		}

		public Plane CheckPlaneSelect(CGPoint pos)
		{
			// The first plane in list order whose select range contains pos wins, and the plane
			// currently targeted is deselected first. Returns null when no plane is hit.
			foreach (Plane curPlane in PlaneList)
			{
				if (curPlane.CheckIsSelectRange(pos))
				{
					if (PathManager.Instance.Target != null)
					{
						PathManager.Instance.Target.IsSelect = false;
					}
					curPlane.IsSelect = true;
					HSSManager.Instance.Play(SoundId.ControlBegin);
					return curPlane;
				}
			}
			return null;
		}

		public void CheckPlaneDanger()
		{
			for (int i = 0; i < PlaneList.Count; i++)
			{
				Plane curPlane = PlaneList[i];
				// Each unordered pair is checked once, since j starts at i + 1. The outer plane is
				// skipped while landing or crashed, and the inner one is considered only while
				// under control.
				if (curPlane.PlaneState == ePlaneState.eLanding || curPlane.PlaneState == ePlaneState.eCrashed)
				{
					continue;
				}

				for (int j = i + 1; j < PlaneList.Count; j++)
				{
					if (PlaneList[j].PlaneState == ePlaneState.eControlFly)
					{
						// The false check gates the true one: passing both counts as a collision,
						// while passing only the false check counts as a near miss.
						if (curPlane.CheckIsHitOn(false, PlaneList[j].Position))
						{
							if (curPlane.CheckIsHitOn(true, PlaneList[j].Position))
							{
								HSSManager.Instance.Play(SoundId.Collision);

								// One life is lost, both planes are marked crashed and the method
								// returns, so at most one collision is handled per call.
								GameEngine.Instance.GameLevelData.gameLife--;
								MessageRender.Instance.BaseLife = GameEngine.Instance.GameLevelData.gameLife;
							    ShowExp(PlaneList[j].Position);
								PlaneList[j].PlaneState = ePlaneState.eCrashed;
								curPlane.PlaneState = ePlaneState.eCrashed;
								return;
							}
							else
							{
								curPlane.SetDangerAlarm(true);
								PlaneList[j].SetDangerAlarm(true);
								// Near lists are kept symmetric, and the warning sound plays only
								// when a pair first becomes near.
								if (!curPlane.NearPlaneList.Contains(PlaneList[j]))
								{
									curPlane.NearPlaneList.Add(PlaneList[j]);
									PlaneList[j].NearPlaneList.Add(curPlane);
									HSSManager.Instance.Play(SoundId.Warning);
								}
							}
						}
						else
						{
							curPlane.NearPlaneList.Remove(PlaneList[j]);
							PlaneList[j].NearPlaneList.Remove(curPlane);
						}

						// A plane's alarm is cleared only once it has no near neighbour left.
						if (curPlane.NearPlaneList.Count == 0)
						{
							curPlane.SetDangerAlarm(false);
						}
						if (PlaneList[j].NearPlaneList.Count == 0)
						{
							PlaneList[j].SetDangerAlarm(false);
						}
					}

				}
			}
		}

	    private void ShowExp(CGPoint pos)
	    {
            // Frames boom0 to boom2 play on the one shared explosion sprite, and then HideExp
            // hides it. A new explosion moves and reuses that same sprite.
            Animation animation = new Animation("exp",0.2f);
	        int i;
            for (i = 0; i <= 2; i++)
            {
                animation.AddFrameWithFileName("Resource\\ui\\MainUI\\boom" + i+".png");
            }

	        expTexture.Visible = true;
	        expTexture.Position = pos;
            Sequence seq = Sequence.Actions(new Animate(animation), new CallFunction(this.HideExp));
	        expTexture.RunAction(seq);
	    }

	    private void HideExp(CocosNode node)
	    {
            expTexture.Visible = false;
	    }

	    public void DrawPathOfPlane()
		{
			for (int i = 0; i < PlaneList.Count; i++)
			{
				PlaneList[i].DrawPathOnMap();
			}
		}
		/// <summary>
		/// Draw renders every plane's path each frame.
		/// </summary>
		public override void Draw()
		{
			DrawPathOfPlane();
		}

	}

}
