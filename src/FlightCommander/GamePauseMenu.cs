using Cocos2d;

namespace FlightCommander
{
    /// <summary>
    /// Overlay shown while the game is paused: resume, or save the game and go to the main menu.
    /// As a menu it is asked before GameLayer, which takes every press while the overlay is up.
    /// </summary>
    class GamePauseMenu : CocosMenu
    {
        public GamePauseMenu()
        {
            AddItems(
                MenuItemImage.InitWithImages("Resource\\ui\\MainUI\\resume.png", "Resource\\ui\\MainUI\\resumeSelect.png", "",
                    new MenuItemSelecthandler(Resume), null),
                MenuItemImage.InitWithImages("Resource\\ui\\MainUI\\mainMenu.png", "Resource\\ui\\MainUI\\mainMenuSelect.png", "",
                    new MenuItemSelecthandler(SaveAndQuit), null));
        }

        // GameLayer only detaches the overlay, so it stops taking input itself.
        void Resume()
        {
            SetInputHanderEnable(false);
            GameLayer.Instance.ShowGamePauseUI(false);
        }

        void SaveAndQuit()
        {
            SetInputHanderEnable(false);
            GameEngine.Instance.SaveGame();
            GameLayer.Instance.QuitToMainMenu();
        }
    }
}
