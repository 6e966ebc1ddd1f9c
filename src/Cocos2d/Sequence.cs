/*
 * Runs two timed actions one after the other as a single action, handing each one a local 0..1
 * time. Longer chains are built as nested pairs.
 */
using System;
using Cocos2d;

namespace Cocos2d
{

	internal class Sequence : IntervalAction
	{
		private float split;
		private int last;
		FiniteTimeAction[] actionList = new FiniteTimeAction[2];

		public Sequence (FiniteTimeAction action1, FiniteTimeAction action2)
			: base(action1.Duration + action2.Duration)
		{
			actionList[0]=action1;
			actionList[1]=action2;
		}

		public static Sequence Actions (params FiniteTimeAction[] actions)
		{
			if( actions.Length < 2 )
				throw new ArgumentException( "Action count must great that 2" );
			if( actions.Length == 2 )
				return new Sequence (actions[0], actions[1]);

			// Folds from the left: (a, b, c) becomes Sequence(Sequence(a, b), c). Fewer than two
			// actions throw.
			Sequence first = new Sequence (actions[0], actions[1]);
			for( int i=2; i < actions.Length; i ++ )
			{
				first = new Sequence(first, actions[i]);
			}
			return first;
		}

		public override void Start ()
		{
			base.Start ();
			foreach(FiniteTimeAction a in actionList )
			{
				a.Target = this.Target;
			}
			// This is the share of the total time given to the first action; durations 1 and 3
			// give 0.25.
			split = actionList[0].Duration / Duration;
			last = -1;
		}

		public override void Update (float t)
		{
			int found = 0;
			float new_t = 0.0f;

			// With split 0.25, t 0.5 picks the second action at local time (0.5 - 0.25) / 0.75 ≈
			// 0.33.
			if (t >= split)
			{
				found = 1;
				if (split == 1)
					new_t = 1;
				else
					new_t = (t - split) / (1 - split);
			} 
			else 
			{
				found = 0;
				if (split != 0)
					new_t = t / split;
				else
					new_t = 1;
			}
			
			// If the first update already lands in the second part, the first action is run to its
			// end state so its effect is not skipped.
			if (last == -1 && found == 1) 
			{
				actionList[0].Start();
				actionList[0].Update(1.0f);
				actionList[0].Stop();
			}
			
			// On a switch, the outgoing action is finished at time 1 and stopped before the
			// incoming one starts.
			if (last != found) 
			{
				if (last != -1) 
				{
					actionList[last].Update(1.0f);
					actionList[last].Stop();
				}
				actionList[found].Start();
			}

			actionList[found].Update(new_t);
			last = found;
		}
	}
}
