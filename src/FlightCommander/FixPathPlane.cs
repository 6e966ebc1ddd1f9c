/*
 * Models a plane that is not selectable and flies a generated quadratic Bezier curve, then leaves
 * the map. InitControlPoint must be called once the position is set. It picks a random
 * control-point pair from GameSetting, and CreatePath samples the curve into PathList and aims the
 * plane at the first sample. In flight, Tick turns toward NextRot, moves straight and consumes
 * waypoints. When PathList runs out, the plane scores, snaps to LandRot and switches to eLanding,
 * where it keeps flying while fading out. The plane is removed when it has faded or once its
 * position leaves the map rectangle.
 */
using System;
using System.Collections.Generic;
using Cocos2d;

namespace FlightCommander
{
    // 有贝塞尔路径的飞机
    class FixPathPlane : Plane
    {
        public FixPathPlane(string texName)
            : base(texName)
        {
            // Drops the last character of texName; an empty name would make Substring throw.
            sAniName = texName.Substring(0, texName.Length - 1);
            // The base warning sprite is detached and replaced by a blue one at twice the plane's
            // width, drawn below the plane sprite.
            myWarnTex.Parent = null;
            Children.Remove(myWarnTex);
            myWarnTex = Sprite.SpriteWithFile("Resource\\plane\\warning_blue.png");
            myWarnTex.Scale = 2f * (contentSize.Width / myWarnTex.ContentSize.Width);
            AddChild(myWarnTex, -1);
            myWarnTex.Visible = false;
        }

        private string sAniName;

        // 贝塞尔飞机不可选择
        public override bool CheckIsSelectRange(CGPoint pos)
        {
            return false;
        }

        public override void ShowArrival()
        {
            myArrivalSprite.Visible = true;
            RepeatForever action = new RepeatForever(Sequence.Actions(
          new ScaleTo(0.6f, 1.5f),
              new ScaleTo(0.6f, 0.5f)
             ));
            myArrivalSprite.RunAction(action);
            // Gives a 4 s arrival countdown instead of the base 3 s; the rest matches the base
            // ShowArrival.
            ArrivalTime = 4f;
            HSSManager.Instance.Play(SoundId.PlaneArrive);
        }

        public override void MoveIntoMap()
        {
            base.MoveIntoMap();
            myWarnTex.Visible = true;
        }
        #region Path
        // 降落时飞机的角度
        public float LandRot
        {
            get;
            set;
        }
        
        /// <summary>
        /// Curve parameter step. The samples t = 0.03, 0.06, … stop before 1, giving about 33
        /// points. The t = 0 point, which is the current position, is skipped.
        /// </summary>
        private static float tBezier = 0.03f;
        /// <summary>
        /// ControlPosList must not be empty: Random.Next(0) returns 0, and indexing an empty list
        /// throws.
        /// </summary>
        public void InitControlPoint()
        {
            ControlPos[0] = position;
            int index = PlaneManager.Instance.random.Next(GameSetting.Instance.ControlPosList.Count);
            ControlPos[1] = GameSetting.Instance.ControlPosList[index].pos1;
            ControlPos[2] = GameSetting.Instance.ControlPosList[index].pos2;            
            CreatePath();
        }

        private CGPoint[] ControlPos = new CGPoint[3];

        // 创建寻路路径
        private void CreatePath()
        {
            PathList.Clear();
            // bezier路径
            float t = tBezier;
            while (t < 1f)
            {
                // Quadratic Bezier B(t) = (1-t)²P0 + 2t(1-t)P1 + t²P2. For example, t = 0.5 gives
                // 0.25·P0 + 0.5·P1 + 0.25·P2.
                float xt = (1 - t) * (1 - t) * ControlPos[0].X + 2 * t * (1 - t) * ControlPos[1].X + t * t * ControlPos[2].X;
                float yt = (1 - t) * (1 - t) * ControlPos[0].Y + 2 * t * (1 - t) * ControlPos[1].Y + t * t * ControlPos[2].Y;
                CGPoint p = new CGPoint(xt, yt);
                PathList.Add(p);
                t += tBezier;
            }

            // 计算降落角度
            float dx = ControlPos[2].X - ControlPos[1].X;
            float dy = ControlPos[2].Y - ControlPos[1].Y;
            
            LandRot = GetRotation(dx, dy);
            // 赋予初始方向
            myNextPos = PathList[0];
            PathList.RemoveAt(0);
            DrawPathList.Remove(myNextPos);
            Rotation = NextRot = GetRotation(myNextPos.X - position.X, myNextPos.Y - position.Y);
        }
        #endregion         

        /// <summary>
        /// Because waypoints are removed from PathList as they are reached, only the remaining
        /// route is drawn: dots while arriving and a green polyline while flying.
        /// </summary>
        public override void DrawPathOnMap()
        {
            switch (PlaneState)
            {
                case ePlaneState.eArrivaling:
                    {
                        gl.Color4f(1, 1, 1, 0.7f);
                        gl.PointSize(8);
                        for (int i = 0; i < PathList.Count; i++)
                        {
                            DrawingPrimitive.DrawPoint(PathList[i]);
                        }
                    }
                    break;
                case ePlaneState.eControlFly:
                    {
                        gl.Color4f(0, 1, 0, 0.7f);                        
                        CGPoint oldPoint = new CGPoint();
                        for (int i = 0; i < PathList.Count; i++)
                        {
                            if (i == 0)
                            {
                                oldPoint = PathList[i];
                            }
                            else
                            {
                                DrawingPrimitive.DrawLine(oldPoint, PathList[i]);
                                oldPoint = PathList[i];
                            }
                        }
                    }
                    break;
            }
        }

        private bool bFadeOut = false;
        /// <summary>
        /// The warning pulses the same way as in the other plane types, changing opacity by 0.5 per
        /// second between about 0.3 and 1.
        /// </summary>
        public override void Tick(float dt)
        {
            if (!bFadeOut)
            {
                myWarnTex.Opacity -= dt / 2;
                if (myWarnTex.Opacity < 0.3f)
                {
                    bFadeOut = true;
                }
            }
            else
            {
                myWarnTex.Opacity += dt / 2;
                if (myWarnTex.Opacity > 1.0f)
                {
                    bFadeOut = false;
                }
            }

            switch (PlaneState)
            {
                case ePlaneState.eArrivaling:
                    {
                        if (!myArrivalSprite.Visible)
                        {
                            ShowArrival();
                        }
                        else
                        {
                            ArrivalTime -= dt;
                            if (ArrivalTime < 0)
                            {
                                MoveIntoMap();
                            }
                        }
                    }
                    break;
                case ePlaneState.eControlFly:
                    {
                        RotateAngle(dt);
                        MovePosition(dt);
                        MoveOnPath(dt);
                    }
                    break;
                case ePlaneState.eCrashed:
                    {
                        MoveOnDisapear(dt);
                    }
                    break;
                case ePlaneState.eLanding:
                    {
                        // Landing keeps moving straight on LandRot while MoveOnLandPath fades the
                        // sprite.
                        MovePosition(dt);
                        MoveOnLandPath(dt);
                    }
                    break;
            }

            // Runs after every state's movement. A plane past any map edge is removed and dropped
            // from all near lists.
            if(CheckPlaneOutSide())
            {
                GameMap.Instance.RemoveAirCraft(this); 
                foreach (Plane plane in GameMap.Instance.PlaneList)
                {
                    plane.NearPlaneList.Remove(this);
                }
            }
        }

        private bool CheckPlaneOutSide()
        {
            if (Position.X > GameEngine.mapWidth || Position.X < 0 || Position.Y > GameEngine.mapHeight || Position.Y < 0)
            {
                return true;
            }
            return false;
        }

        protected override void MovePosition(float dt)
        {
            // Unlike the base, there is no edge check or bounce, which is what lets the plane
            // leave the map.
            float dx = -Speed * dt * (float)Math.Sin(NextRot / 180 * Math.PI);
            float dy = -Speed * dt * (float)Math.Cos(NextRot / 180 * Math.PI);
            position.X += dx;
            position.Y += dy;           
        }

        protected override void MoveOnPath(float dt)
        {
            // 路径已经为空默认飞机自动跳转
            if (PathList.Count == 0 && PlaneState == ePlaneState.eControlFly)
            {
                PlaneState = ePlaneState.eLanding;
                GameEngine.Instance.GameLevelData.gameScore++;
                HSSManager.Instance.Play(SoundId.PlaneLanded);
                NextRot = Rotation = LandRot;
                foreach (Plane plane in GameMap.Instance.PlaneList)
                {
                    plane.NearPlaneList.Remove(this);
                }
                return;
            }

            // X == -1 marks "no target". CreatePath normally sets a target, so this branch only
            // runs if the target was reset.
            if(myNextPos.X == -1)
            {
                myNextPos = PathList[0];
                PathList.RemoveAt(0);
                DrawPathList.RemoveAt(0);
                NextRot = GetRotation(myNextPos.X - position.X, myNextPos.Y - position.Y);
                return;
            }
            // Takes the next sample once the plane is within PathManager.MinDis of the current
            // one. PathList must still be non-empty here, which the landing branch above
            // guarantees.
            if (position.IsInRange(PathManager.MinDis, myNextPos))
            {
                myNextPos = PathList[0];
                PathList.RemoveAt(0);
                DrawPathList.Remove(myNextPos);
                NextRot = GetRotation(myNextPos.X - position.X, myNextPos.Y - position.Y);
            }
        }

        protected override void MoveOnLandPath(float dt)
        {
            myWarnTex.Visible = false;
            // Opacity falls by 1/3 per second, so the plane takes about 3 s to fade out from full
            // opacity before it is removed.
            mySprite.Opacity -= dt / 3;
            if (mySprite.Opacity < 0)
            {
                GameMap.Instance.RemoveAirCraft(this);                
            }
        }

        // 不需要反弹
        protected override void CheckOutSide(float dx, float dy)
        {
            
        }

        // 不需要警告
        public override void SetDangerAlarm(bool bDanger)
        {
            
        }
    }
}
