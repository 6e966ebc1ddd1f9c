/*
 * Tutorial overlay on the start screen. Pressing shows a highlight, and releasing turns off input
 * handling and asks the parent StartLayer to close the tutorial.
 */
using System.Windows.Forms;
using Cocos2d;

namespace FlightCommander
{
	/// <summary>
	/// 教程显示的层
	/// </summary>
	class TutorLayer : Layer
	{
		Sprite mySprite;
		Sprite mySelectTex;
		public TutorLayer()
		{
			mySprite = Sprite.SpriteWithFile("Resource\\ui\\StartLayer\\maptutorialt.jpg");
			AddChild(mySprite);

			mySelectTex = Sprite.SpriteWithFile("Resource\\ui\\MainUI\\selected.png");
			mySelectTex.Position = new CGPoint(-159,20);
			AddChild(mySelectTex);
			// The highlight starts hidden and is shown only between press and release.
			mySelectTex.Visible = false;

			IsInputEnabled = true;
		}

		public override int Priority
		{
			get { return 1; }
		}

		public override EventHandleValue OnMouseDown(MouseEventArgs args)
		{
			if (Visible)
			{
				mySelectTex.Visible = true;
				return EventHandleValue.EventHandled;
			}

			return EventHandleValue.EventIgnore;
		}

		public override EventHandleValue OnMouseUp(MouseEventArgs args)
		{
			if(Visible)
			{
				HSSManager.Instance.Play(SoundId.ControlEnd );
				// Unlike the score layer, this does not set Visible itself; it only turns input
				// handling off.
				SetInputHanderEnable(false);
				mySelectTex.Visible = false;
				StartLayer parent = Parent as StartLayer;
				parent.ShowTutorial(false);
				return EventHandleValue.EventHandled;
			}

			return EventHandleValue.EventIgnore;
		}
	}
}
