/*
 * A root node sized to the director's window, anchored at its centre, with relative anchoring
 * turned off.
 */
namespace Cocos2d
{
    class Scene:CocosNode
    {
        public Scene()
        {
            CGSize winSize = Director.Instance.WindowSize;
            ContentSize = winSize;
            RelativeAnchorPoint = false;
            AnchorPoint = new CGPoint(0.5f, 0.5f);
        }
    }
}
