/*
 * Runs an on-screen letter keyboard for entering a high-score name. A mouse press maps the point
 * into layer space, works out which letter row, backspace or OK area it lands in, and shows a
 * highlight sprite there. The release then applies that choice to the shared MessageRender name.
 * OK submits the name to the score list for the current mode, hides the layer, and asks GameLayer
 * to show the high scores.
 */
using Cocos2d;
using System.Windows.Forms;

namespace FlightCommander
{
    class InputNameLayer:Layer
    {
        /// <summary>
        /// All rectangles are in this layer's local space, and each key's highlight is centered by
        /// adding half of its 44-unit width.
        /// </summary>
        private CGRect closeRect;
        private CGRect okRect;
        private CGRect line1Rect;
        private CGRect line2Rect;
        private CGRect line3Rect;
        private CGRect backRect;
        private Sprite okButton;
        private Sprite backButton;
        private Sprite charButton;
        /// <summary>
        /// Letters are indexed from the lowest Y upward within each row rectangle, one letter per
        /// 47 units.
        /// </summary>
        char[] line1Table = new char[10] { 'P','O','I','U','Y','T','R','E','W','Q'};
        char[] line2Table = new char[9] { 'L', 'K', 'J', 'H', 'G', 'F', 'D', 'S', 'A' };
        char[] line3Table = new char[7] { 'M', 'N', 'B', 'V', 'C', 'X', 'Z' };
        /// <summary>
        /// A space means that no letter key is held.
        /// </summary>
        char inputChar;
        bool backSpacePressed;
        bool okPressed;

        public InputNameLayer()
        {
            closeRect = new CGRect(158, 247, 40, 40);
            okRect = new CGRect(-150, -62, 44, 132);
            line1Rect = new CGRect(16, -245, 44, 467);
            line2Rect = new CGRect(-35, -218, 44, 410);
            line3Rect = new CGRect(-80, -130, 44, 326);
            backRect = new CGRect(-83, -204, 36, 60);

            Sprite back = Sprite.SpriteWithFile("Resource\\ui\\input\\inputBk.png");
            AddChild(back);

            okButton = Sprite.SpriteWithFile("Resource\\ui\\input\\char.png");
            okButton.Position = new CGPoint(-124,-4);
            okButton.Visible = false;
            AddChild(okButton);

            backButton = Sprite.SpriteWithFile("Resource\\ui\\input\\char.png");
            backButton.Position = new CGPoint(backRect.X+22, backRect.Y+34);
            backButton.Visible = false;
            AddChild(backButton);

            charButton = Sprite.SpriteWithFile("Resource\\ui\\input\\char.png");
            charButton.Position = new CGPoint(line1Rect.X+22,line1Rect.Y+22);
            charButton.Visible = false;
            AddChild(charButton);

            IsInputEnabled = true;
            Visible = true;
            // The name and render mode are shared through MessageRender, and entry starts from an
            // empty name.
            MessageRender.Instance.InputName = "";
            MessageRender.Instance.RenderState = eRenderState.eInputName;
        }

        public override int Priority
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The press only records what was hit. Nothing changes in the name until OnMouseUp.
        /// </summary>
        public override EventHandleValue OnMouseDown(MouseEventArgs args)
        {
            if(!Visible)
                return EventHandleValue.EventIgnore;
            CGPoint pos = Director.Instance.ConvertCoordinate(args.X, args.Y);
            CGPoint pos1 = ConvertToSelfSpace(pos);
            // The previous press's letter is cleared, so a press outside every row adds nothing.
            inputChar = ' ';
            if(line1Rect.ContainPoint(pos1))
            {
                charButton.Visible = true;
                int d = (int)((pos1.Y - line1Rect.Y) / 47f);
                charButton.Position = new CGPoint(line1Rect.X+22, line1Rect.Y + d * 47 + 22);
                inputChar = line1Table[d];
            }
            if (line2Rect.ContainPoint(pos1))
            {
                charButton.Visible = true;
                int d = (int)((pos1.Y - line2Rect.Y) / 47f);
                charButton.Position = new CGPoint(line2Rect.X+22, line2Rect.Y + d * 47 + 22);
                inputChar = line2Table[d];
            }
            if (line3Rect.ContainPoint(pos1))
            {
                charButton.Visible = true;
                int d = (int)((pos1.Y - line3Rect.Y) / 47f);
                charButton.Position = new CGPoint(line3Rect.X + 22, line3Rect.Y + d * 47 + 22);
                inputChar = line3Table[d];
            }
            // Both flags are cleared on every press, so only the latest press counts.
            backSpacePressed = false;
            okPressed = false;
            // Backspace is checked first, so a point inside both areas counts as backspace.
            if(backRect.ContainPoint(pos1))
            {
                backSpacePressed = true;
                backButton.Visible = true;
            }
            else if(okRect.ContainPoint(pos1))
            {
                okPressed = true;
                okButton.Visible = true;
            }
            return EventHandleValue.EventHandled;
        }
        /// <summary>
        /// The release position is not checked, so letting go anywhere applies the key that was
        /// pressed.
        /// </summary>
        public override EventHandleValue OnMouseUp(MouseEventArgs args)
        {
            if(!Visible)
                return EventHandleValue.EventIgnore;
            // n is the length before this release makes any change.
            int n = MessageRender.Instance.InputName.Length;
            // Names are capped at five letters, because appending happens only while the length is
            // below 5.
            if(inputChar!=' '&&n<5)
            {
                MessageRender.Instance.InputName += inputChar;
            }
            charButton.Visible = false;
            okButton.Visible = false;
            backButton.Visible = false;
            // Uses the length from before any append on this release.
            if(backSpacePressed&&n>0)
            {
                MessageRender.Instance.InputName = MessageRender.Instance.InputName.Substring(0, n-1);
            }
            // A name of zero or one letters gets "player" appended, so "A" is submitted as
            // "Aplayer". The list is the air-jam one when GameLevelData.bAirJam is set, and the
            // normal one otherwise.
            if(okPressed)
            {
                if (MessageRender.Instance.InputName.Length > 1)
                    MessageRender.Instance.CurScoreIndex =
                        GameEngine.Instance.AddTopScore(MessageRender.Instance.InputName,
                            GameEngine.Instance.GameLevelData.bAirJam ? GameEngine.Instance.AirJamScoreList : GameEngine.Instance.NormalScoreList); 
                else
                    MessageRender.Instance.CurScoreIndex = GameEngine.Instance.AddTopScore(MessageRender.Instance.InputName+"player",
                        GameEngine.Instance.GameLevelData.bAirJam ? GameEngine.Instance.AirJamScoreList : GameEngine.Instance.NormalScoreList); 
                Visible = false;
                // The layer turns off its own input handling after submitting, so a later release
                // cannot submit again.
                SetInputHanderEnable(false);
                GameLayer.Instance.ShowHighScoreLay(true);
            }
            return EventHandleValue.EventHandled;
        }
    }
}
