/*
 * Wraps an interval action and runs it over and over. Start and Step are passed on to it, and it
 * is started again each time it finishes. IsDone always returns false, so the wrapper keeps
 * running until something stops it.
 */
namespace Cocos2d
{
    class RepeatForever : Action
    {
        private IntervalAction other;

        public RepeatForever(IntervalAction action)
        {
            other = action;
        }

        public override void Start()
        {
            base.Start();
            // The target is copied before Start so the inner action works on the same node.
            other.Target = Target;
            other.Start();
        }

        public override void Step(float dt)
        {
            other.Step(dt);
            if (other.IsDone())
            {
                other.Start();
            }
        }
        public override bool IsDone()
        {
            return false;
        }

        public virtual RepeatForever Reverse()
        {
            return new RepeatForever(other.Reverse());
        }
    }
}
