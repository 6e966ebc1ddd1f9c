/*
 * Tag enum whose only named value, -1, marks an invalid tag.
 */
namespace Cocos2d
{
    internal enum ActionTag
    {
        kActionTagInvalid = -1
    }
}
