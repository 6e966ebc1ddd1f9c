/*
 * Moves a node by a fixed offset over time, measured from wherever the node was at Start.
 */
namespace Cocos2d
{
	internal class MoveBy : IntervalAction
	{
		CGPoint deltaPosition;
		CGPoint startPosition;
		
		public MoveBy (float duration, CGPoint delta) : base (duration)
		{
			this.deltaPosition = delta;
		}

		public override void Start ()
		{
			base.Start ();
			startPosition = Target.Position;
		}
		
		public override void Update (float time)
		{
			// Movement is linear: start (10,20) with delta (100,0) at time 0.5 gives (60,20).
			Target.Position = new CGPoint (startPosition.X + deltaPosition.X * time, 
			                              startPosition.Y + deltaPosition.Y * time);
		}

		public override IntervalAction Reverse ()
		{
			// The reverse uses the same duration with the delta negated on both axes.
			return new MoveBy (Duration, 
			                   new CGPoint (-deltaPosition.X, -deltaPosition.Y));
		}
	}
}
