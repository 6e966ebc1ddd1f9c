/*
 * A zero-duration action. It always reports itself done, and any step jumps straight to the final
 * progress value of 1.
 */
namespace Cocos2d
{
    class InstantAction:FiniteTimeAction
    {
        public InstantAction()
            : base(0)
        {
        }

        public override bool IsDone()
        {
            return true;
        }

        public override void Step(float dt)
        {
            Update(1f);
        }

        public override void Update(float time)
        {
        }
    }
}
