/*
 * Models a helicopter-style plane whose constructor builds nothing. LoadTex must run after
 * TexIndex is set and before any Tick, because it creates every sprite the base class uses.
 * MoveIntoMap and resuming from pause both start a looping three-frame animation. The plane flies
 * the player's drawn path. When it takes the last waypoint of an airport path, it stops with Speed
 * 0, scores and switches to eLanding. In eLanding it keeps rotating and fades out through the base
 * MoveOnLandPath.
 */
using System;
using System.Collections.Generic;
using Cocos2d;

namespace FlightCommander
{
    // 直升机 切换图片为旋转帧动画
    class ParkingPlane : Plane
    {
        /// <summary>
        /// sTex is ignored. The parameterless base constructor runs, so mySprite and the other
        /// sprites stay null until LoadTex.
        /// </summary>
        public ParkingPlane(string sTex)
        {
        }

        private string sAniName;
        public int TexIndex
        {
            get;
            set;
        }

        public void LoadTex()
        {
            string s;
            if(TexIndex == 2)
            {
                // With TexIndex 2 the texture is chosen at random. r is 0 or 1 and is written
                // back, so later reads of TexIndex report the actual choice. Any value other than
                // 1 or 2 uses the Helicopter texture.
                int r = PlaneManager.Instance.random.Next(2);
                if (r == 1)
                {
                    s = "military_heli0";
                }
                else
                {
                    s = "Helicopter0";
                }
                TexIndex = r;
            }else if(TexIndex == 1)
            {
                s = "military_heli0";
            }else
            {
                s = "Helicopter0";
            }
            //飞机图片
            mySprite = Sprite.SpriteWithFile("Resource\\plane\\" + s + ".png");
            AddChild(mySprite, 1);
            mySprite.Visible = false;

            // contentSize feeds selection, hit tests and the warning's scale, so it must be set
            // before myWarnTex is scaled below.
            contentSize = new CGSize(mySprite.Rect.Width, mySprite.Rect.Height);

            // 等待动画
            myArrivalSprite = Sprite.SpriteWithFile("Resource\\plane\\arrival.png");
            myArrivalSprite.Position = new CGPoint(0, -20);
            AddChild(myArrivalSprite);
            myArrivalSprite.Visible = false;

            // 当me选中时，有范围标志
            myRange.RangeSize = mySprite.Rect.Width;
            myRange.Visible = false;
            AddChild(myRange);
            // 飞机警告
            myWarnTex = Sprite.SpriteWithFile("Resource\\plane\\warning.png");
            myWarnTex.Scale = 2f * (contentSize.Width / myWarnTex.ContentSize.Width);
            AddChild(myWarnTex, -1);
            myWarnTex.Visible = false;

            // Drops the trailing character of s. Animation frames are then loaded as sAniName
            // followed by 0, 1 and 2.
            sAniName = s.Substring(0, s.Length - 1);
        }

        public override void MoveIntoMap()
        {
            PlaneState = ePlaneState.eControlFly;
            myArrivalSprite.StopAllActions();
            myArrivalSprite.Visible = false;
            myArrivalSprite.Parent = null;
            Children.Remove(myArrivalSprite);
            mySprite.Visible = true;
            // Three frames at 0.05 s each make a 0.15 s loop that repeats forever.
            Animation animation2 = new Animation("move", 0.05f);
            for (int i = 0; i <= 2; ++i)
            {
                animation2.AddFrameWithFileName("Resource\\plane\\" + sAniName + i + ".png");
            }
            mySprite.RunAction(new RepeatForever(new Animate(animation2)));
        }

        public override void Pause(bool bPause)
        {
            base.Pause(bPause);
            if (bPause)
            {
                // Stopping all actions discards the animation, so resuming has to build a new one.
                mySprite.StopAllActions();
            }else
            {
                Animation animation2 = new Animation("move", 0.05f);
                for (int i = 0; i <= 2; ++i)
                {
                    animation2.AddFrameWithFileName("Resource\\plane\\" + sAniName + i + ".png");
                }
                mySprite.RunAction(new RepeatForever(new Animate(animation2)));
            }
        }

        public override void Tick(float dt)
        {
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
                        // No MovePosition call is made in eLanding; Speed is 0 after landing
                        // anyway, so the helicopter fades where it stopped.
                        MoveOnLandPath(dt);
                        RotateAngle(dt);
                    }
                    break;
            }
        }

        protected override void MoveOnPath(float dt)
        {
            // 路径已经为空默认飞机自动跳转
            if (PathList.Count == 0)
            {
                return;
            }

            if (myNextPos.X == -1)
            {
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
                if (PathList.Count < 1 && IsPathToAirPort)
                {
                    myWarnTex.Visible = false;
                    HSSManager.Instance.Play(SoundId.PlaneLanded);
                    Speed = 0;
                    PlaneState = ePlaneState.eLanding;
                    GameEngine.Instance.GameLevelData.gameScore++;
                    foreach (Plane plane in GameMap.Instance.PlaneList)
                    {
                        plane.NearPlaneList.Remove(this);
                    }
                }
            }
        }
    }
}
