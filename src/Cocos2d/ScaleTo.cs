/*
 * Scales a node linearly from its scale at Start to a fixed target. Reverse returns to the scale
 * captured by the last Start.
 */
namespace Cocos2d
{
	internal class ScaleTo : IntervalAction
	{
		float startScale;
		float scale;
		
		public ScaleTo (float duration, float scale) : base (duration)
		{
			this.scale = scale;
		}
		
		public override void Start ()
		{
			base.Start ();
			startScale = Target.Scale;
		}
		
		public override void Update (float time)
		{
			Target.Scale = startScale + (scale - startScale) * time;
		}

		public override IntervalAction Reverse ()
		{
			return new ScaleTo (Duration,  startScale);
		}
	}
}
