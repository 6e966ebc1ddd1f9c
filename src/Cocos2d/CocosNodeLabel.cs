/*
 * Contract for a node exposing its text as a readable, writable string.
 */
namespace Cocos2d
{
    internal interface CocosNodeLabel
    {
        string Label { get; set; }
    }
}
