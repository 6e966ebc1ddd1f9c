/*
 * High-score overlay layers. Each shows a background and a hidden highlight, consumes mouse input
 * only while visible, and on release hides itself and tells its owner to close the score view.
 * TopScoreLayer reports to a parent StartLayer, while ShowTopScoreLayer reports to the GameLayer
 * singleton instead.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Cocos2d;

namespace FlightCommander
{
	/// <summary>
	/// 显示最高分数层
	/// </summary>
	class TopScoreLayer : Layer
	{
		Sprite myBackBmp;
		protected Sprite mySelected;

		public TopScoreLayer()
		{
			IsInputEnabled = true;
			ReLoadTex();
		}

		public override int Priority
		{
			get { return 1; }
		}

		public void ReLoadTex()
		{
			// The old sprites are detached before new ones are added.
			if(myBackBmp!=null)
			{
				myBackBmp.Parent=null;
				Children.Remove(myBackBmp);
			}
			if(mySelected!=null)
			{
				mySelected.Parent=null;
				Children.Remove(mySelected);
			}

			myBackBmp = Sprite.SpriteWithFile("Resource\\ui\\StartLayer\\highscore.jpg");
			AddChild(myBackBmp);

			mySelected = Sprite.SpriteWithFile("Resource\\ui\\MainUI\\selected.png");
			// The highlight starts hidden and is shown only between press and release.
			mySelected.Position = new CGPoint(-134, -220);
			mySelected.Visible = false;
			AddChild(mySelected);
		}

		public override EventHandleValue OnMouseDown(MouseEventArgs args)
		{
			// While the layer is invisible it returns EventIgnore, so the press is not consumed
			// here.
			if (Visible)
			{
				mySelected.Visible = true;
				return EventHandleValue.EventHandled;
			}
			return EventHandleValue.EventIgnore;
		}	

		public override EventHandleValue OnMouseUp(MouseEventArgs args)
		{
			if(Visible)
			{
				HSSManager.Instance.Play(SoundId.ControlEnd );
				Visible = false;
				mySelected.Visible = false;

				// Because of the as-cast, this works only when the parent is a StartLayer.
				StartLayer parent = Parent as StartLayer;
				parent.ShowScoreLay(false);
				return EventHandleValue.EventHandled;
			}
			return EventHandleValue.EventIgnore;
		}	
	}

	class ShowTopScoreLayer : TopScoreLayer
	{
		public ShowTopScoreLayer()
		{
			// This variant also switches its input handler on as soon as it is created.
			SetInputHanderEnable(true);
		}

		public override EventHandleValue OnMouseUp(MouseEventArgs args)
		{
			if (Visible)
			{
				HSSManager.Instance.Play(SoundId.ControlEnd );
				Visible = false;
				// The current score index is reset to -1 before the in-game score view is closed.
				MessageRender.Instance.CurScoreIndex = -1;
				mySelected.Visible = false;

				GameLayer gameLayer = GameLayer.Instance;
				gameLayer.ShowHighScoreLay(false);
				return EventHandleValue.EventHandled;
			}
			return EventHandleValue.EventIgnore;
		}
	}
}
