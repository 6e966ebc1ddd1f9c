/*
 * Wraps an interval action and runs it at a different rate by scaling each step's dt by Speed.
 * Speed 2 with dt 0.1 moves the inner action 0.2, so a one-second action ends after 0.5 seconds.
 * Done, Stop and Reverse follow the inner action, and Reverse keeps the same Speed.
 */
namespace Cocos2d
{
    class Speeding : Action
    {
        private IntervalAction other;

        public Speeding(IntervalAction action, float speed)
        {
            other = action;
            Speed = speed;
        }

        public float Speed
        {
            get;
            set;
        }

        public override void Start()
        {
            base.Start();
            other.Target = Target;
            other.Start();
        }

        public override void Stop()
        {
            other.Stop();
            base.Stop();
        }

        public override void Step(float dt)
        {
            other.Step(Speed * dt);
        }

        public override bool IsDone()
        {
            return other.IsDone();
        }

        public Speeding Reverse()
        {
            return new Speeding(other.Reverse(), Speed);
        }

    }
}
