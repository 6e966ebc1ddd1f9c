using Cocos2d;

namespace FlightCommander
{
    /// <summary>
    /// Overlay shown when the game is over: a new game with the same settings, or the main menu.
    /// As a menu it is asked before GameLayer, which takes every press while the overlay is up.
    /// </summary>
    class GameOverMenu : CocosMenu
    {
        public GameOverMenu()
        {
            AddItems(
                MenuItemImage.InitWithImages("Resource\\ui\\MainUI\\newGame.png", "Resource\\ui\\MainUI\\newGameSelect.png", "",
                    new MenuItemSelecthandler(NewGame), null),
                MenuItemImage.InitWithImages("Resource\\ui\\MainUI\\mainMenu.png", "Resource\\ui\\MainUI\\mainMenuSelect.png", "",
                    new MenuItemSelecthandler(QuitToMainMenu), null));
        }

        // GameLayer only detaches the overlay, so it stops taking input itself.
        void NewGame()
        {
            SetInputHanderEnable(false);
            GameLayer.Instance.ShowGameOverUI(false);
            GameEngine.Instance.StartGame();
        }

        void QuitToMainMenu()
        {
            SetInputHanderEnable(false);
            GameLayer.Instance.QuitToMainMenu();
        }
    }
}
