/*
 * In-game screen: a single GameLayer owns the map, the pause and speed menus, and the overlays for
 * pause, game over, name entry and high scores. While the engine reports Playing and is not
 * paused, mouse input is converted to map coordinates and drives PathManager. A press picks a
 * plane and starts a path, moves add points, and a release ends it. Each overlay is added centred
 * on the map and hides the playing menus through EnablePlayingInput. Closing an overlay detaches
 * it by clearing Parent and removing it from the child list directly.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Cocos2d;

namespace FlightCommander
{
    class GameLayer : Layer
    {
        /// <summary>
        /// Built the first time the type is used, so the map, airport data and menus are
        /// initialized at that moment.
        /// </summary>
        static GameLayer instance = new GameLayer();

        ClickMenu gameSpeedMenu;
        CocosMenu gamePauseMenu;

        GameOverMenu gameOverLayer;
        GamePauseMenu gamePauseLayer;
        InputNameLayer inputLayer;
        ShowTopScoreLayer highLayer;
        private GameLayer()
        {
            this.AddChild(GameMap.Instance);

            AirPortManager.Instance.InitAirPortData();

            LoadMenu();

            // Set as the last step, so registration with the dispatcher happens in OnEnter when
            // the layer joins a running scene.
            this.IsInputEnabled = true;
        }

        public static GameLayer Instance
        {
            get { return instance; }
        }

        public void ResetLayerData()
        {
            GameLayer.Instance.EnablePlayingInput(true);
            GameMap.Instance.ResetMapPlane();
        }

        public void ReLoadTex()
        {
            LoadMenu();
            GameMap.Instance.ResetMapTex();
        }

        public void Tick(float fTime)
        {

        }

        public override EventHandleValue OnMouseDown(System.Windows.Forms.MouseEventArgs args)
        {
            if ( (GameEngine.Instance.IsPauseGame == true ) || ( GameEngine.Instance.GameState != eGameState.Playing ) )
            {
                // While paused or not playing, the event is still returned as handled rather than
                // ignored.
                return EventHandleValue.EventHandled;
            }
            CGPoint PointInMap = Director.Instance.ConvertCoordinate(args.X, args.Y);

            // Target is overwritten on every press and becomes null when no plane is hit; only a
            // hit starts the path.
            PathManager.Instance.Target = GameMap.Instance.CheckPlaneSelect(PointInMap);
            if( PathManager.Instance.Target != null )
            {
                PathManager.Instance.ActiveOrStop(true);
            }

            return EventHandleValue.EventHandled;
        }

        public override EventHandleValue OnMouseMove(System.Windows.Forms.MouseEventArgs args)
        {
            if ((GameEngine.Instance.IsPauseGame == true) || (GameEngine.Instance.GameState != eGameState.Playing))
            {
                return EventHandleValue.EventHandled;
            }

            CGPoint PointInMap = Director.Instance.ConvertCoordinate(args.X, args.Y);

            PathManager.Instance.CheckNewPoint(PointInMap);

            return EventHandleValue.EventHandled;
        }

        public override EventHandleValue OnMouseUp(System.Windows.Forms.MouseEventArgs args)
        {
            if ((GameEngine.Instance.IsPauseGame == true) || (GameEngine.Instance.GameState != eGameState.Playing))
            {
                return EventHandleValue.EventHandled;
            }

            // A release stops path input whether or not a plane was selected.
            PathManager.Instance.ActiveOrStop(false);

            return EventHandleValue.EventHandled;
        }

        void LoadMenu()
        {
            // Existing menus are detached first, so ReLoadTex can call LoadMenu again without
            // leaving duplicates.
            if (gamePauseMenu != null)
            {
                gamePauseMenu.Parent = null;
                children.Remove(gamePauseMenu);
            }

            MenuItemImage PauseButton = MenuItemImage.InitWithImages("Resource\\ui\\MainUI\\pause.png", "Resource\\ui\\MainUI\\pauseSelect.png", "",
                    new MenuItemSelecthandler(PauseGame), null);
            gamePauseMenu = CocosMenu.InitWithItems(PauseButton);
            gamePauseMenu.Position = new CGPoint(-5, 20);
            gamePauseMenu.Alignment = MenuAlignment.Horizontal;
            AddChild(gamePauseMenu);

            if (gameSpeedMenu != null )
            {
                gameSpeedMenu.Parent = null;
                children.Remove(gameSpeedMenu);
            }
            // Selecting this item switches the engine to fast speed, and unselecting it returns
            // the engine to normal speed.
            MenuItemImage SpeedButton = MenuItemImage.InitWithImages("Resource\\ui\\MainUI\\gameFast.png", "Resource\\ui\\MainUI\\gameFastSelect.png", "",
                    new MenuItemSelecthandler(GameEngine.Instance.SetGameFastSpeed), new MenuItemUnSelecthandler(GameEngine.Instance.SetGameNormalSpeed));
            gameSpeedMenu = ClickMenu.InitWithClickItems(SpeedButton);
            // Sits 60 units below the window height: with a height of 768 it is at y 708, while
            // the pause menu stays at y 20.
            gameSpeedMenu.Position = new CGPoint(-5, Director.Instance.WindowSize.Height - 60);
            gameSpeedMenu.Alignment = MenuAlignment.Horizontal;
            AddChild(gameSpeedMenu);
        }

        public void ShowGameOverUI(bool bShow)
        {
            if (bShow)
            {
                this.EnablePlayingInput(false);
                gameOverLayer = new GameOverMenu();
                gameOverLayer.Position = new CGPoint(GameEngine.mapWidth / 2, GameEngine.mapHeight / 2);
                // At z 2, Visit reaches the overlay after any children with lower z.
                AddChild(gameOverLayer, 2);
            }
            else
            {
                this.EnablePlayingInput(true);
                // Relies on an earlier ShowGameOverUI(true) having created gameOverLayer. The
                // field still refers to the removed layer afterwards.
                gameOverLayer.Visible = false;
                gameOverLayer.Parent = null;
                children.Remove(gameOverLayer);
               
            }
        }
        
        public void ShowGamePauseUI(bool bShow)
        {
            if (bShow)
            {
                // The sound plays only when the pause overlay opens.
                HSSManager.Instance.Play(SoundId.ControlEnd);
                this.EnablePlayingInput(false);
                gamePauseLayer = new GamePauseMenu();
                gamePauseLayer.Position = new CGPoint(GameEngine.mapWidth / 2, GameEngine.mapHeight / 2);
                AddChild(gamePauseLayer, 2);
            }
            else
            {
                this.EnablePlayingInput(true);
                gamePauseLayer.Visible = false;
                gamePauseLayer.Parent = null;
                children.Remove(gamePauseLayer);
                // Hiding the pause overlay is what clears IsPauseGame; PauseGame sets it before
                // showing the overlay.
                GameEngine.Instance.IsPauseGame = false;
            }
        }

        public void ShowInputLayer()
        {
            this.EnablePlayingInput(false);
            inputLayer = new InputNameLayer();
            inputLayer.Position = new CGPoint((GameEngine.mapWidth / 2), GameEngine.mapHeight / 2);
            // The name-entry overlay uses z 1 and is removed by QuitToMainMenu.
            AddChild(inputLayer, 1);
        }

        public void ShowHighScoreLay(bool bShow)
        {
            if (bShow)
            {
                this.EnablePlayingInput(false);
                // MessageRender gets the render state and both score lists before the overlay is
                // created.
                MessageRender.Instance.RenderState = eRenderState.eTopScore;
                MessageRender.Instance.NormalScoreList = GameEngine.Instance.NormalScoreList;
                MessageRender.Instance.AirJamScoreList = GameEngine.Instance.AirJamScoreList;
                highLayer = new ShowTopScoreLayer();
                highLayer.Position = new CGPoint(GameEngine.mapWidth / 2, GameEngine.mapHeight / 2);
                AddChild(highLayer, 2);
            }
            else
            {
                MessageRender.Instance.RenderState = eRenderState.eNone;
                highLayer.Parent = null;
                this.Children.Remove(highLayer);
                // Closing the high-score overlay goes back to the game-over overlay, not to play.
                ShowGameOverUI(true);
            }
           
        }

        public void QuitToMainMenu()
        {
            MessageRender.Instance.RenderState = eRenderState.eNone;
            // An overlay field may still refer to a layer that was already removed; List.Remove
            // then returns false and leaves the list unchanged.
            if (gamePauseLayer != null)
            {
                gamePauseLayer.Parent = null;
                this.Children.Remove(gamePauseLayer);
            }
            if (gameOverLayer != null)
            {
                gameOverLayer.Parent = null;
                this.Children.Remove(gameOverLayer);
            }
            if (inputLayer != null)
            {
                inputLayer.Parent = null;
                this.Children.Remove(inputLayer);
            }
            if (highLayer != null)
            {
                highLayer.Parent = null;
                this.Children.Remove(highLayer);
            }
            Cocos2d.Scene scene = new Cocos2d.Scene();
            StartLayer HomeLayer = new StartLayer();
            scene.AddChild(HomeLayer);
            Cocos2d.Director.Instance.ReplaceScene(scene);
            // The singleton itself is not rebuilt. After the new scene is in place, its menus are
            // hidden and the engine state is set to Init.
            this.EnablePlayingInput(false);
            GameEngine.Instance.GameState = eGameState.Init;
        }

        public void EnablePlayingInput(bool bInput)
        {
            // Relies on LoadMenu having created both menus, which the constructor does.
            gamePauseMenu.Visible = bInput;
            gameSpeedMenu.Visible = bInput;
        }

        public void PauseGame()
        {
            GameEngine.Instance.IsPauseGame = true;
            ShowGamePauseUI(true);
        }

        public void OnAppExit()
        {
            // Scores are saved before the attached form is closed.
            GameEngine.Instance.SaveTopScore();
            Director.Instance.AttachForm.Close();
        }
    }
}
