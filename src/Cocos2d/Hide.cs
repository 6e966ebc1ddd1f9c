/*
 * An instant action that makes its target node invisible when it starts.
 */
namespace Cocos2d
{
    class Hide : InstantAction
    {
        public Hide()
        {
        }

        public override void Start()
        {
            base.Start();
            Target.Visible = false;
        }
    }
}
