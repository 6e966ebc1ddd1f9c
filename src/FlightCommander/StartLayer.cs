/*
 * Runs the start menu: five hit rectangles for high scores, tutorial, resume, start and quit, plus
 * a highlight sprite. A press picks a choice and moves the highlight onto it. The release acts
 * only if it lands on that same choice, so sliding off cancels. Opening a tutorial, level-select
 * or score layer sets myOtherShow, and while it is set this layer ignores mouse events so the
 * child layer handles them. The matching Show call with false clears it.
 */
using Cocos2d;
using System.Windows.Forms;

namespace FlightCommander
{
    class StartLayer : Layer
    {
        /// <summary>
        /// Values 1 to 5 line up with selectRect and selecPos at index value-1: rectangle 0 is
        /// eHighScore and rectangle 4 is eQuit.
        /// </summary>
        private enum eSelection
        {
            eNone,
            eHighScore,
            eTutorial,
            eResume,
            eStart,
            eQuit,
            eSelectCount
        }

        private Sprite myBackBmp;
        private Sprite mySelectTex;

        private CGRect[] selectRect = new CGRect[5];
        private CGPoint[] selecPos = new CGPoint[5];

        private StartLayer.eSelection mySelection;
        /// <summary>
        /// True while a sub-layer is open or after resuming, and it blocks menu input.
        /// </summary>
        private bool myOtherShow = false;
        private TutorLayer myTutorLayer;
        private LevelSelectLayer myLevelLayer;
        private TopScoreLayer myTopScoreLay;

        public StartLayer()
        {
            // This layer is centered on the map.
            position = new CGPoint(GameEngine.mapWidth / 2, GameEngine.mapHeight / 2);

            myBackBmp = Sprite.SpriteWithFile("Resource\\ui\\StartLayer\\startLayerBack.jpg");
            AddChild(myBackBmp);
            mySelectTex = Sprite.SpriteWithFile("Resource\\ui\\MainUI\\selected.png");
            AddChild(mySelectTex);
            mySelectTex.Visible = false;

            mySelection = StartLayer.eSelection.eNone;
            IsInputEnabled = true;

            selectRect[0] = new CGRect(20, 206, 50, 120);
            selectRect[1] = new CGRect(-64, 127, 60, 140);
            selectRect[2] = new CGRect(-146, 20, 60, 165);
            selectRect[3] = new CGRect(-210, -232, 130, 230);
            selectRect[4] = new CGRect(191, -314, 40, 40);

            selecPos[0] = new CGPoint(47, 245);
            selecPos[1] = new CGPoint(-43, 190);
            selecPos[2] = new CGPoint(-112, 99);
            selecPos[3] = new CGPoint(-149, -122);
            selecPos[4] = new CGPoint(211, -289);

            HSSManager.Instance.Speaker.stopMusics();

            // Next(6) returns 0 to 5, so one of the sound files 1.wma to 6.wma plays.
            int n = PlaneManager.Instance.random.Next(6);
            SoundManager.Instance.PlaySound("Resource\\Sounds\\" + (n + 1) + ".wma");
        }

        public override int Priority
        {
            get
            {
                return 1;
            }
        }
        public override EventHandleValue OnMouseDown(MouseEventArgs args)
        {
            if (!myOtherShow)
            {
                CGPoint pos = Director.Instance.ConvertCoordinate(args.X, args.Y);
                CGPoint pos1 = ConvertToSelfSpace(pos);
                mySelection = GetSelection(pos1);
                DoWithMouseDown();
                return EventHandleValue.EventHandled;
            }
            else
                return EventHandleValue.EventIgnore;
        }
        /// <summary>
        /// A release while another layer is open clears the stored choice, so the next release on
        /// this menu cannot act on it.
        /// </summary>
        public override EventHandleValue OnMouseUp(MouseEventArgs args)
        {
            if (!myOtherShow)
            {
                mySelectTex.Visible = false;
                CGPoint pos = Director.Instance.ConvertCoordinate(args.X, args.Y);
                CGPoint pos1 = ConvertToSelfSpace(pos);
                // Matching the press and release choice also covers eNone, which does nothing in
                // DoWithMouseUp.
                if (mySelection == GetSelection(pos1))
                {
                    DoWithMouseUp();
                }
                return EventHandleValue.EventHandled;
            }
            else
            {
                mySelection = StartLayer.eSelection.eNone;
                return EventHandleValue.EventIgnore;
            }
        }

        private StartLayer.eSelection GetSelection(CGPoint pos)
        {
            // The loop checks eSelectCount-1 = 5 rectangles, and the first hit wins.
            for (int i = 0; i < (int)eSelection.eSelectCount-1; i++)
            {
                if (selectRect[i].ContainPoint(pos))
                    return (StartLayer.eSelection)(i+1);
            }
            return eSelection.eNone;
        }

        private void DoWithMouseDown()
        {
            if (mySelection != StartLayer.eSelection.eNone)
            {
                mySelectTex.Visible = true;
                // Choice values start at 1, so one is subtracted to index the positions.
                mySelectTex.Position = selecPos[(int)mySelection-1];
            }
        }
        private void DoWithMouseUp()
        {
            switch (mySelection)
            {
                case StartLayer.eSelection.eStart:
                    HSSManager.Instance.Play(SoundId.ControlEnd);
                    ShowMapSelect(true);
                    break;
                
                case StartLayer.eSelection.eTutorial:
                    HSSManager.Instance.Play(SoundId.ControlEnd);
                    ShowTutorial(true);
                    break;
                case StartLayer.eSelection.eResume:
                    // Resume does nothing unless GameEngine reports a save file.
                    if (GameEngine.Instance.IsSaveFile)
                    {
                        Visible = false;
                        ResumeGame(this);
                    }
                    break;
                case StartLayer.eSelection.eHighScore:
                    HSSManager.Instance.Play(SoundId.ControlEnd);
                    ShowScoreLay(true);
                    break;
                case StartLayer.eSelection.eQuit:
                    GameLayer.Instance.OnAppExit();
                    break;
            }

        }

        public void NewGame(CocosNode target)
        {
            myBackBmp.Visible = false;
            Scene sc = new Scene();
            GameEngine.Instance.StartGame();
            // GameLayer is a single shared node, so it is detached from its previous parent before
            // being added to the new scene.
            GameLayer.Instance.Parent = null;
            sc.AddChild(GameLayer.Instance);
            Director.Instance.ReplaceScene(sc);
        }

        /// <summary>
        /// The menu is locked first, so it takes no further input once the game scene replaces it.
        /// The engine resumes only after the new scene is in place.
        /// </summary>
        private void ResumeGame(CocosNode target)
        {
            myOtherShow = true;
            myBackBmp.Visible = false;
            Scene sc = new Scene();
            GameLayer.Instance.Parent = null;
            sc.AddChild(GameLayer.Instance);
            Director.Instance.ReplaceScene(sc);

            GameEngine.Instance.ResumeGame();
        }

        /// <summary>
        /// Calling with false requires an earlier call with true, because that branch uses the
        /// layer created there.
        /// </summary>
        public void ShowTutorial(bool bShow)
        {
            if (bShow)
            {
                myBackBmp.Visible = false;
                myOtherShow = true;
                myTutorLayer = new TutorLayer();
                AddChild(myTutorLayer);
            }
            else
            {
                myOtherShow = false;
                myBackBmp.Visible = true;
                myTutorLayer.Parent = null;
                children.Remove(myTutorLayer);
                myTutorLayer.Visible = false;
            }
        }

        public void ShowMapSelect(bool bShow)
        {
            if (bShow)
            {
                myBackBmp.Visible = false;
                myOtherShow = true;
                myLevelLayer = new LevelSelectLayer();
                // The level-select layer is added with an extra argument of 1 that the other
                // sub-layers do not pass.
                AddChild(myLevelLayer, 1);
            }
            else
            {
                myOtherShow = false;
                myBackBmp.Visible = true;
                myLevelLayer.Parent = null;
                children.Remove(myLevelLayer);
                myLevelLayer.Visible = false;
            }
        }

        /// <summary>
        /// The score lists are copied into MessageRender before the score layer is created. Hiding
        /// the layer resets the render state to eNone.
        /// </summary>
        public void ShowScoreLay(bool bShow)
        {
            if (bShow)
            {
                MessageRender.Instance.RenderState = Cocos2d.eRenderState.eTopScore;
                MessageRender.Instance.NormalScoreList = GameEngine.Instance.NormalScoreList;
                MessageRender.Instance.AirJamScoreList = GameEngine.Instance.AirJamScoreList;
                
                myOtherShow = true;
                myBackBmp.Visible = false;
                myTopScoreLay = new TopScoreLayer();
                AddChild(myTopScoreLay);
            }
            else
            {
                MessageRender.Instance.RenderState = eRenderState.eNone;
                myOtherShow = false;
                myBackBmp.Visible = true;
                myTopScoreLay.Parent = null;
                children.Remove(myTopScoreLay);
                myTopScoreLay.Visible = false;
            }
        }

    }
}
