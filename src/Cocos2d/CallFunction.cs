/*
 * An instant action that, when started, calls the stored handler once, passing the action's target
 * node.
 */
namespace Cocos2d
{
    class CallFunction:InstantAction
    {
        public CallFunction(CallFunctionHandler handler)
        {
            Handler = handler;
        }

        public CallFunctionHandler Handler { get; set; }

        public override void Start()
        {
            base.Start();
            Handler(Target);
        }
    }
}
