/*
 * Base aircraft node. It builds the plane sprite, the arrival marker, the range marker and the
 * warning sprite as children. Tick runs a state machine: eArrivaling counts down and then
 * MoveIntoMap; eControlFly turns toward NextRot at RotateSpeed, moves Speed along the heading
 * (bouncing off map edges) and consumes PathList waypoints. Reaching the end of an airport path
 * switches to eLanding, adds a point and removes the plane from every plane's NearPlaneList.
 * Landing fades and then removes the plane through GameMap, and eCrashed removes it at once.
 * Headings are in degrees, with 0 moving toward -Y and 90 toward -X, the same convention
 * GetRotation returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cocos2d;

namespace FlightCommander
{
    class Plane : CocosNode
    {

        /// <summary>
        /// Creates no sprites. Any code using this constructor must create mySprite,
        /// myArrivalSprite and myWarnTex before a method touches them.
        /// </summary>
        public Plane()
        {

        }

        public Plane(string texName)
        {
            TexName = texName;
            //飞机图片
            mySprite = Sprite.SpriteWithFile("Resource\\plane\\" + texName + ".png");
            AddChild(mySprite,1);
            // The plane stays hidden until MoveIntoMap runs.
            mySprite.Visible = false;

            contentSize = new CGSize(mySprite.Rect.Width, mySprite.Rect.Height);

            // 等待动画
            myArrivalSprite = Sprite.SpriteWithFile("Resource\\plane\\arrival.png");
            // Places the arrival marker 20 units below the plane's origin.
            myArrivalSprite.Position = new CGPoint(0, -20);
            AddChild(myArrivalSprite);
            myArrivalSprite.Visible = false;

            // 当me选中时，有范围标志
            myRange.RangeSize = mySprite.Rect.Width;
            myRange.Visible = false;
            AddChild(myRange);
            // 飞机警告
            myWarnTex = Sprite.SpriteWithFile("Resource\\plane\\warning.png");
            // Scales the warning to twice the plane's width; for example, a 40-wide plane and a
            // 20-wide image give scale 4, drawn 80 wide.
            myWarnTex.Scale = 2f*(contentSize.Width/myWarnTex.ContentSize.Width);
            AddChild(myWarnTex, -1);
            myWarnTex.Visible = false;
        }

        #region Plane Common Param
        /// <summary>
        /// Speed is in map units per second, because the movement methods multiply it by dt.
        /// </summary>
        public float Speed
        {
            get;
            set;
        }

        /// <summary>
        /// RotateSpeed is the turn rate in degrees per second, used by RotateAngle.
        /// </summary>
        public float RotateSpeed
        {
            get; 
            set;
        }

        public ePortType PortType
        {
            get;
            set;
        }

        /// <summary>
        /// NextRot is the target heading that movement uses at once, while Rotation turns toward it
        /// gradually.
        /// </summary>
        public float NextRot
        {
            get;
            set;
        }

        public CGPoint NextPos
        {
            get
            {
                return myNextPos;
            }
            set
            {
                myNextPos = value;
            }
        }

        public string TexName
        {
            get;
            set;
        }

        public bool IsSelect
        {
            get
            {
                return mySelect;
            }
            set
            {
                mySelect = value;
                if (mySelect)
                {
                    // A selected plane is dimmed to 0.3 opacity and restored to 1 when deselected.
                    mySprite.Opacity = 0.3f;
                }
                else
                {
                    mySprite.Opacity = 1f;
                }
            }
        }

        public float PlaneOpacity
        {
            get
            {
                return mySprite.Opacity;
            }
            set
            {
                mySprite.Opacity = value;
            }
        }

        // 用于判断是否需要绘制轨迹
        public bool IsPathToAirPort
        {
            get;
            set;
        }

        // 绘制的轨迹
        private List<CGPoint> myPathList = new List<CGPoint>();
        /// <summary>
        /// PathList holds the waypoints still ahead. They are consumed from the front by the MoveOn
        /// methods.
        /// </summary>
        public List<CGPoint> PathList
        {
            get
            {
                return myPathList;
            }
            set
            {
                myPathList = value;
            }
        }

        // 绘制所有轨迹
        private List<CGPoint> myDrawPathList = new List<CGPoint>();
        /// <summary>
        /// DrawPathList holds the points drawn as a line. Reached points are removed by value
        /// rather than by index.
        /// </summary>
        public List<CGPoint> DrawPathList
        {
            get
            {
                return myDrawPathList;
            }
            set
            {
                myDrawPathList = value;
            }
        }

        protected Sprite mySprite;
        protected Sprite myArrivalSprite;
        /// <summary>
        /// fRotTime is the number of seconds left after a bounce during which edge checks are
        /// skipped, so the plane can turn away before the next test.
        /// </summary>
        protected float fRotTime;
        protected bool mySelect;
        protected PlaneRange myRange = new PlaneRange();
        /// <summary>
        /// X == -1 means "no current target". MoveOnPath and ClearPath use it as a sentinel.
        /// </summary>
        protected CGPoint myNextPos = new CGPoint(-1f, -1f);
        protected Sprite myWarnTex;
        public float ArrivalTime
        {
            get;
            set;
        }

        public ePlaneState PlaneState
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// This class only removes itself from other planes' lists, when it leaves, lands or
        /// crashes.
        /// </summary>
        private List<Plane> myNearPlaneList = new List<Plane>();
        public List<Plane> NearPlaneList
        {
            get
            {
                return myNearPlaneList;
            }
            set
            {
                myNearPlaneList = value;
            }
        }

        #region Common Virtual Function
        public virtual void ShowArrival()
        {
            myArrivalSprite.Visible = true;
            // Pulses the marker between scale 1.5 and 0.5 every 0.6 s. It also starts a 3 s
            // countdown that Tick runs down.
            RepeatForever action = new RepeatForever(Sequence.Actions(
          new ScaleTo(0.6f,1.5f),
              new ScaleTo(0.6f, 0.5f)
             ));
            myArrivalSprite.RunAction(action);
            ArrivalTime = 3f;
            HSSManager.Instance.Play(SoundId.PlaneArrive);
        }

        public bool IsAlarmState
        {
            get
            {
                return myWarnTex.Visible;
            }
            set
            {
                myWarnTex.Visible = value;
            }
        }

        // 设置玩家警告
        public virtual void SetDangerAlarm(bool bDanger)
        {
            myWarnTex.Visible = bDanger;
        }

        public virtual void DrawPathOnMap()
        {
            switch (PlaneState)
            {
                case ePlaneState.eArrivaling:
                    break;
                case ePlaneState.eControlFly:
                    {
                        // 选中状态不绘制轨迹
                        if (IsSelect)
                        {
                            // 选中状态绘制我的范围
                            gl.PointSize(6f);
                            // A selected plane draws every third remaining waypoint (indices 1, 4,
                            // 7, …). No color is set first, so the last color set is used.
                            for (int i = 1; i < PathList.Count; i += 3)
                            {
                                DrawingPrimitive.DrawPoint(PathList[i]);
                            }
                        }
                        else
                        {
                            // 绘制到空港的轨迹
                            if (IsPathToAirPort)
                            {
                                // Airport-bound paths are drawn green, other paths white.
                                gl.Color4f(0f, 1f, 0f, 0.7f);
                            }
                            else
                            {
                                gl.Color4f(1f, 1f, 1f, 0.7f);
                            }

                            CGPoint oldPoint = new CGPoint();
                            for (int i = 0; i < DrawPathList.Count; i++)
                            {
                                if (i == 0)
                                {
                                    oldPoint = DrawPathList[i];
                                }
                                else
                                {
                                    gl.LineWidth(0.5f);
                                    DrawingPrimitive.DrawLine(oldPoint, DrawPathList[i]);
                                    oldPoint = DrawPathList[i];
                                }                                
                            }
                        }

                    }
                    break;
                case ePlaneState.eCrashed:
                    break;
                case ePlaneState.eLanding:
                    break;
            }
        }

        public virtual void MoveIntoMap()
        {
            PlaneState = ePlaneState.eControlFly;
            myArrivalSprite.StopAllActions();
            myArrivalSprite.Visible = false;
            // The arrival marker is detached for good, so it never shows again.
            myArrivalSprite.Parent = null;
            Children.Remove(myArrivalSprite);
            mySprite.Visible = true;
        }

        // 检查是否选中
        public virtual bool CheckIsSelectRange(CGPoint pos)
        {
            // Only flying planes can be selected. The hit box extends one full content width or
            // height on each side, so a 40-wide plane gives an 80-wide box.
            if (PlaneState != ePlaneState.eControlFly)
            {
                return false;
            }
            if (pos.X > position.X - contentSize.Width &&
                pos.X < position.X + contentSize.Width &&
                pos.Y > position.Y - contentSize.Height &&
                pos.Y < position.Y + contentSize.Height)
            {
                return true;
            }
            return false;
        }

        // 检查是否被命中
        public virtual bool CheckIsHitOn(bool bHit, CGPoint pos)
        {
            // With bHit true, the test radius is two-thirds of the plane's width; with false, it
            // is twice the width, a much wider ring.
            if (bHit)
            {
                return Position.IsInRange(contentSize.Width*2/3, pos);
            }
            else
            {
                return Position.IsInRange(contentSize.Width*2, pos);
            }
        }

        public virtual void Pause(bool bPause)
        {
            if (PlaneState == ePlaneState.eArrivaling)
            {
                if (!bPause)
                {
                    // Resuming calls ShowArrival, which resets ArrivalTime to 3 s and plays the
                    // arrival sound again, so a pause restarts the countdown.
                    ShowArrival();
                }
                else
                {
                    myArrivalSprite.StopAllActions();
                }
            }
        }

        public virtual void Tick(float dt)
        {
            switch (PlaneState)
            {
                case ePlaneState.eArrivaling:
                    {
                        // On the first arriving tick the marker is hidden, so that tick only
                        // starts it; the countdown begins on the next tick.
                        if (!myArrivalSprite.Visible)
                        {
                            ShowArrival();
                        }else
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
                        MovePosition(dt);
                        MoveOnLandPath(dt);
                        RotateAngle(dt);
                    }
                    break;
            }
        }

        protected virtual void MoveOnDisapear(float dt)
        {
            // A crash removes the plane at once, with no animation.
            PlaneCrashed(null);
        }
        #endregion

        #region Move Fun
        private void PlaneCrashed(CocosNode node)
        {
            GameMap.Instance.RemoveAirCraft(this);
            foreach (Plane plane in GameMap.Instance.PlaneList)
            {
                plane.NearPlaneList.Remove(this);
            }
        }

        protected virtual void MovePosition(float dt)
        {
            // For example, Speed 60, dt 0.5 and NextRot 90 give dx = -30 and dy ≈ 0.
            float dx = -Speed * dt * (float)Math.Sin(NextRot / 180 * Math.PI);
            float dy = -Speed * dt * (float)Math.Cos(NextRot/ 180 * Math.PI);
            // During the 0.2 s after a bounce, the plane moves without edge checks, so it is not
            // bounced again while still near the edge.
            if (fRotTime > 0f)
            {
                fRotTime -= dt;
                position.X += dx;
                position.Y += dy;
            }
            else
            {                
                CheckOutSide(dx, dy);
            }
        }

        public void GetBack(float dt)
        {
            // Uses the same step with the opposite sign, so calling this with the same dt and
            // NextRot undoes one MovePosition step.
            float dx = Speed * dt * (float)Math.Sin(NextRot / 180 * Math.PI);
            float dy = Speed * dt * (float)Math.Cos(NextRot / 180 * Math.PI);
            position.X += dx;
            position.Y += dy;
        }

        protected virtual void RotateAngle(float dt)
        {
            // An exact comparison is used; the snap below makes the two values equal once the
            // plane is close.
            if (Rotation == NextRot)
            {
                return;
            }

            // The plane turns in the shorter direction. More than 5° away, it turns
            // RotateSpeed·dt; within 5°, it snaps to NextRot. For example, Rotation 350 and
            // NextRot 10 give +20, so Rotation grows past 360 without being wrapped.
            float shortAngle = GetShortAngle(NextRot, Rotation);
            if (shortAngle > 5f)
            {
                Rotation += RotateSpeed * dt;
            }
            else if (shortAngle < -5f)
            {
                Rotation -= RotateSpeed * dt;
            }
            else
            {
                Rotation = NextRot;
            }
        }

        /// <summary>
        /// Both angles are brought into roughly 0–360 and the difference is folded into -180…180.
        /// For example, new 10 and old 350 give -340, which becomes +20.
        /// </summary>
        protected float GetShortAngle(float newAngle, float oldAngle)
        {
            if (newAngle > 360 || newAngle < -360)
            {
                newAngle %= 360;
            }
            if (oldAngle > 360 || oldAngle < -360)
            {
                oldAngle %= 360;
            }

            if (newAngle < 0)
            {
                newAngle += 360;
            }
            if (oldAngle < 0)
            {
                oldAngle += 360;
            }

            float t = newAngle - oldAngle;
            if (t > 180)
            {
                t -= 360;
            }else if (t < -180)
            {
                t += 360;
            }

            return t;
        }

        /// <summary>
        /// A plane within 5 units of an edge and moving outward bounces and does not move this
        /// tick; otherwise it moves by dx, dy. X is checked before Y, so a corner triggers only the
        /// side bounce in a given tick.
        /// </summary>
        protected virtual void CheckOutSide(float dx, float dy)
        {
            CGPoint nowPos = Position;
            if (nowPos.X > GameEngine.mapWidth - 5)
            {
                if (nowPos.X + dx > nowPos.X)
                {
                    RotateOnSideWidth();
                    return;
                }
            }
            else if (nowPos.X < 5)
            {
                if (nowPos.X + dx < nowPos.X)
                {
                    RotateOnSideWidth();
                    return;
                }
            }

            if (nowPos.Y > GameEngine.mapHeight - 5)
            {
                if (nowPos.Y + dy > nowPos.Y)
                {
                    RotateOnSideHeight();
                    return;
                }
            }
            else if (nowPos.Y < 5)
            {
                if (nowPos.Y + dy < nowPos.Y)
                {
                    RotateOnSideHeight();
                    return;
                }
            }

            position.X += dx;
            position.Y += dy;
        }

        // 地边上下 左右反弹
        protected virtual void RotateOnSideHeight()
        {
            // Sets NextRot to 180 − NextRot. For example, 30 becomes 150: cos changes sign, so dy
            // flips, while sin, and therefore dx, stays the same.
            float rotDis = 2 * (90 - NextRot);
            NextRot += rotDis;
            fRotTime = 0.2f;
        }

        /// <summary>
        /// Mirrors off a left or right edge. For example, NextRot 30 becomes -30: dx flips sign
        /// and dy is unchanged.
        /// </summary>
        protected virtual void RotateOnSideWidth()
        {
            float rotDis = 2 * (NextRot);
            NextRot -= rotDis;
            fRotTime = 0.2f;
        }

        protected virtual void MoveOnPath(float dt)
        {
            // 路径已经为空默认飞机自动跳转
            if (PathList.Count == 0)
            {
                // With no waypoints, the target is cleared and the plane keeps flying straight on
                // its current heading.
                myNextPos.X = -1;
                return;
            }

            if (myNextPos.X == -1)
            {
                // The first waypoint is only taken as the target on this tick; the distance check
                // starts on the next one.
                myNextPos = PathList[0];
                PathList.RemoveAt(0);
                NextRot = GetRotation(myNextPos.X - position.X, myNextPos.Y - position.Y);
                return;
            }

            if (position.IsInRange(PathManager.MinDis, myNextPos))
            {
                myNextPos = PathList[0];
                PathList.RemoveAt(0);
                DrawPathList.Remove(myNextPos);
                NextRot = GetRotation(myNextPos.X - position.X, myNextPos.Y - position.Y);
                // 如果是到机场的 则飞机就要降落啦，并且所有相关的飞机都不警告了
                if (PathList.Count < 3 && IsPathToAirPort)
                {
                    myWarnTex.Visible = false;
                    HSSManager.Instance.Play(SoundId.PlaneLanded);
                    PlaneState = ePlaneState.eLanding;
                    GameEngine.Instance.GameLevelData.gameScore++;
                    foreach (Plane plane in GameMap.Instance.PlaneList)
                    {
                        plane.NearPlaneList.Remove(this);                        
                    }
                }
            }
        }

        protected virtual void MoveOnLandPath(float dt)
        {
            // The sprite fades by 1/3 per second, about 3 s from full opacity, and the plane is
            // then removed.
            mySprite.Opacity -= dt / 3;
            if (mySprite.Opacity < 0)
            {
                GameMap.Instance.RemoveAirCraft(this);
                return;
            }

            if (myPathList.Count > 0)
            {
                // While fading, the plane still follows any waypoints left, but advances only
                // within 2 units of the current target.
                if (position.IsInRange(2, myNextPos))
                {
                    myNextPos = PathList[0];
                    PathList.RemoveAt(0);
                    DrawPathList.Remove(myNextPos);
                    NextRot = GetRotation(myNextPos.X - position.X, myNextPos.Y - position.Y);
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns the heading that makes MovePosition travel along (dx, dy). For example, (1, -1)
        /// gives atan(-1) = -45, and (1, 1) gives 45 + 180 = 225. Zero components give 0, 180, -90
        /// or 90 directly, and (0, 0) gives 0.
        /// </summary>
        public static float GetRotation(float dx, float dy)
        {
            float result = 0f;
            if (dx == 0)
            {
                if (dy > 0)
                {
                    result = 180;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            if (dy == 0)
            {
                if (dx > 0)
                {
                    result = -90;
                }
                else
                {
                    result = 90;
                }
                return result;
            }

            // Atan returns radians; multiplying by 2/π·90 is the same as multiplying by 180/π.
            result = (float)(Math.Atan(dx / dy) * 2 / Math.PI * 90);
            if (dy > 0)
            {
                result += 180;
            }
            return result;
        }

        public void ClearPath()
        {
            PathList.Clear();
            DrawPathList.Clear();
            // Resetting the sentinel makes MoveOnPath take the first waypoint of any new path as a
            // fresh target.
            myNextPos.X = -1;
        }
    }
}
