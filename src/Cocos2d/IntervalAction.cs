/*
 * Timed actions. FiniteTimeAction only carries a duration. IntervalAction and Delay turn the dt
 * passed to each Step into a 0..1 progress value that drives Update, and they report done once
 * elapsed time reaches the duration.
 */
using System;

namespace Cocos2d
{
	internal class FiniteTimeAction : Action
	{
		public FiniteTimeAction (float duration)
		{
			Duration = duration;
		}

		public FiniteTimeAction()
		{
			// for call function action
		}

		public float Duration {
			get;
			set;
		}
	}

	internal class IntervalAction : FiniteTimeAction
	{
		private float elapsed;
		private bool firstTick;

		public IntervalAction (float duration) : base (duration)
		{
			// A zero duration is replaced by a tiny one so elapsed / Duration never divides by
			// zero. Such an action reaches progress 1 on its second step given any positive dt.
			if (Duration == 0)
				Duration = 0.000000001f;
			elapsed = 0;
			firstTick = true;
		}
		
		public float Elapsed {
			get { return elapsed; }
		}

		public override bool IsDone ()
		{
			return elapsed >= Duration;
		}
		
		public override void Step (float dt)
		{
			// The first step after Start ignores dt and updates at progress 0, so the start state
			// is shown before time advances. Progress is then clamped to at most 1.
			if (firstTick) {
				firstTick = false;
				elapsed = 0;
			} else
				elapsed += dt;
				
			this.Update (Math.Min (1, elapsed / Duration));
		}
		
		public override void Start ()
		{
			elapsed = 0;
			firstTick = true;
		}
		
		public virtual IntervalAction Reverse ()
		{
			// Actions that can run backwards override this; the base version throws.
			throw new NotImplementedException ("Reverse action is not implemented.");
		}
	}

	/// <summary>
	/// Delay an action for a certain amount of seconds
	/// </summary>
	internal class Delay : FiniteTimeAction
	{
		private float elapsed;
		private bool firstTick;

		public Delay (float duration) : base (duration)
		{
			this.firstTick = true;
		}

		public float Elapsed
		{
			get { return elapsed; }
		}

		public override bool IsDone ()
		{
			return elapsed >= Duration;
		}

		public override void Start ()
		{
			this.elapsed = 0;
			this.firstTick = true;
		}

		/// <summary>
		/// Delay steps the same way as IntervalAction, but Update stays the inherited no-op, so
		/// this action only uses up time.
		/// </summary>
		public override void Step (float dt)
		{
			if( firstTick ) {
				firstTick=false;
				this.elapsed = 0;
			} else
				this.elapsed += dt;
			
			this.Update( Math.Min( 1, elapsed/Duration  ) ); 
		}

		public virtual IntervalAction Reverse ()
		{
			throw new NotImplementedException ("Reverse action is not implemented.");
		}
	}
}
