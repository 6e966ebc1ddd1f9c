/*
 * Models a plane that crosses the map and leaves it. It cannot be selected and follows no drawn
 * path. The constructor replaces the base warning sprite with a blue one, which becomes visible
 * once the plane enters the map and then pulses every tick. Tick runs the arrival countdown and
 * then flies straight along NextRot. The overridden CheckOutSide turns reaching an edge into an
 * exit rather than a bounce, and that exit scores a point. The next tick then removes the plane
 * through the eLanding case.
 */
using System;
using System.Collections.Generic;
using Cocos2d;

namespace FlightCommander
{
    class CrossPlane : Plane
    {
        public CrossPlane(string texName)
            : base(texName)
        {
            // Drops the last character of texName, so a five-character name keeps its first four;
            // an empty texName would make Substring throw.
            sAniName = texName.Substring(0, texName.Length - 1);
            // The base warning sprite is detached from the node and from Children before the
            // replacement is made, so the old one is no longer drawn.
            myWarnTex.Parent = null;
            Children.Remove(myWarnTex);
            myWarnTex = Sprite.SpriteWithFile("Resource\\plane\\warning_blue.png");
            // Sizes the warning to twice the plane's width, whatever the size of the warning
            // image.
            myWarnTex.Scale = 2f * (contentSize.Width / myWarnTex.ContentSize.Width);
            // The z-order -1 places the warning below the plane sprite, which the base constructor
            // adds at z 1.
            AddChild(myWarnTex, -1);
            myWarnTex.Visible = false;
        }

        private string sAniName;

        // 越境飞机不可以选择
        public override bool CheckIsSelectRange(CGPoint pos)
        {
            return false;
        }

        public override void MoveIntoMap()
        {
            base.MoveIntoMap();
            myWarnTex.Visible = true;
        }

        /// <summary>
        /// Direction flag for the warning pulse; false means opacity is falling.
        /// </summary>
        private bool bFadeOut;

        public override void Tick(float dt)
        {
            if (!bFadeOut)
            {
                // Opacity changes by 0.5 per second, so going from 1.0 to just under 0.3 takes
                // about 1.4 s. It then rises until it passes 1.0, so it can briefly exceed 1.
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
                        MovePosition(dt);
                    }
                    break;
                case ePlaneState.eCrashed:
                    {
                        MoveOnDisapear(dt);
                    }
                    break;
                case ePlaneState.eLanding:
                    {
                        // Landing state is set only by CheckOutSide when the plane leaves the map,
                        // so removal happens on the tick after that exit.
                        GameMap.Instance.RemoveAirCraft(this);
                    }
                    break;
            }
        }

        protected override void MovePosition(float dt)
        {
            // Heading is in degrees: 0 moves toward -Y and 90 toward -X. For example, Speed 60, dt
            // 0.5 and NextRot 0 give dx 0 and dy -30.
            float dx = -Speed * dt * (float)Math.Sin(NextRot / 180 * Math.PI);
            float dy = -Speed * dt * (float)Math.Cos(NextRot / 180 * Math.PI);
            // This class's CheckOutSide never calls the bounce methods that set fRotTime, so
            // movement normally goes through CheckOutSide.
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

        /// <summary>
        /// A plane within 5 units of an edge and still heading outward is not bounced. Instead it
        /// is marked landed, removed from every plane's NearPlaneList and scores one point, and the
        /// return skips the final move. X is tested before Y, so at most one exit is counted per
        /// call.
        /// </summary>
        protected override void CheckOutSide(float dx, float dy)
        {
            CGPoint nowPos = Position;
            if (nowPos.X > GameEngine.mapWidth - 5)
            {
                // Outward means the step increases X at the right edge; the left and bottom/top
                // tests below mirror this.
                if (nowPos.X + dx > nowPos.X)
                {
                    PlaneState = ePlaneState.eLanding;
                    foreach (Plane plane in GameMap.Instance.PlaneList)
                    {
                        plane.NearPlaneList.Remove(this);                        
                    }
                    GameEngine.Instance.GameLevelData.gameScore++;                   
                    return;
                }
            }
            else if (nowPos.X < 5)
            {
                if (nowPos.X + dx < nowPos.X)
                {
                    PlaneState = ePlaneState.eLanding;
                    foreach (Plane plane in GameMap.Instance.PlaneList)
                    {
                        plane.NearPlaneList.Remove(this);
                    }
                    GameEngine.Instance.GameLevelData.gameScore++; 
                    return;
                }
            }

            if (nowPos.Y > GameEngine.mapHeight - 5)
            {
                if (nowPos.Y + dy > nowPos.Y)
                {
                    PlaneState = ePlaneState.eLanding;
                    foreach (Plane plane in GameMap.Instance.PlaneList)
                    {
                        plane.NearPlaneList.Remove(this);
                    }
                    GameEngine.Instance.GameLevelData.gameScore++; 
                    return;
                }
            }
            else if (nowPos.Y < 5)
            {
                if (nowPos.Y + dy < nowPos.Y)
                {
                    PlaneState = ePlaneState.eLanding;
                    foreach (Plane plane in GameMap.Instance.PlaneList)
                    {
                        plane.NearPlaneList.Remove(this);
                    }
                    GameEngine.Instance.GameLevelData.gameScore++; 
                    return;
                }
            }

            position.X += dx;
            position.Y += dy;
        }

        /// <summary>
        /// The empty overrides turn off the danger warning and all path following for this plane
        /// type.
        /// </summary>
        public override void SetDangerAlarm(bool bDanger)
        {

        }

        protected override void MoveOnPath(float dt)
        {

        }

        protected override void MoveOnLandPath(float dt)
        {

        }
    }
}
