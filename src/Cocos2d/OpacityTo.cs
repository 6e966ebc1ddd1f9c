/*
 * Fades a node's opacity linearly from its value at Start to a fixed target.
 */
namespace Cocos2d
{
	internal class OpacityTo : IntervalAction
	{
		float startOpacity;
		float opacity;
		
		public OpacityTo (float duration, float opacity) : base (duration)
		{
			this.opacity = opacity;
		}
		
		public override void Start ()
		{
			base.Start ();
			startOpacity = Target.Opacity;
		}

		public override void Update (float time)
		{
			base.Update (time);
			Target.Opacity = startOpacity + (opacity - startOpacity) * time;
		}

		public override IntervalAction Reverse ()
		{
			// Fades back to the opacity captured by the last Start, so this is only meaningful
			// after the action has started.
			return new OpacityTo (Duration, startOpacity);
		}
	}
}
