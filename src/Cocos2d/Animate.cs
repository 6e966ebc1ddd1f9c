/*
 * Plays a sprite's frames over time. Start remembers the frame being shown, Update maps progress
 * to a frame index, and Stop can put the remembered frame back. The target is always cast to
 * Sprite.
 */
namespace Cocos2d
{
	internal class Animate : IntervalAction
	{
		private CocosAnimation animation;
		private bool restoreOriginalFrame;
		private Texture2D origFrame;

		public Animate (CocosAnimation anim, bool restore) : base (0)
		{
			this.restoreOriginalFrame = restore; 
			this.animation = anim;
			// Total time is the per-frame delay times the frame count; for example, 0.2 s with 3
			// frames gives 0.6 s.
			Duration = animation.Delay * animation.Frames.Count;
		}

		public Animate(CocosAnimation anim) : this(anim, true)
		{
		}

		public override void Start ()
		{
			base.Start ();
			origFrame = ((Sprite)Target).DisplayFrame;
		}

		public override void Stop ()
		{
			if( restoreOriginalFrame )
				((Sprite)Target).DisplayFrame = origFrame;
			base.Stop ();
		}

		public override void Update (float time)
		{
			int frameIndex = 0;
			// Each frame gets an equal slice of progress. With 3 frames, time 0.5 gives index 1,
			// and time 1.0 gives 3, which is clamped to the last index, 2.
			float delay = 1f / animation.Frames.Count;
			if( time != 0 )
				frameIndex = (int)(time / delay);
			if( frameIndex >= animation.Frames.Count )
				frameIndex = animation.Frames.Count - 1;

			Sprite target = ((Sprite)Target);
			// The frame is assigned only when it differs from the one shown, so repeated updates
			// within one slice change nothing.
			if( !target.DisplayFrame.Equals(	animation.Frames[frameIndex] ) )
				target.DisplayFrame = animation.Frames[frameIndex];
		}
		
		public void Restore ()
		{
			((Sprite)Target).DisplayFrame = origFrame;
		}
	}
}
