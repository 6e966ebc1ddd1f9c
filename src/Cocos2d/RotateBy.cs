/*
 * Turns a node by a relative angle over time, added to the rotation it had at Start. Reverse turns
 * by the negated angle.
 */
using Cocos2d;

namespace Cocos2d
{
	internal class RotateBy : IntervalAction
	{
		private float angle;
		private float startAngle;
		
		public RotateBy (float duration, float a) : base (duration)
		{
			this.angle = a;
		}

		public override void Start ()
		{
			base.Start ();
			startAngle = Target.Rotation;
		}
		
		public override void Update (float time)
		{
			Target.Rotation = startAngle + this.angle * time;
		}

		public override IntervalAction Reverse ()
		{
			return new RotateBy (Duration, -angle);
		}
	}
}
