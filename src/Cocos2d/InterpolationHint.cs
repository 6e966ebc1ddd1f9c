/*
 * Interpolation choices numbered 0 to 4, with the default first.
 */
namespace Cocos2d
{
    enum InterpolationHint
    {
        InterpolationHintDefault = 0,
        InterpolationHintNearestNeighbor,
        InterpolationHintBilinear,
        InterpolationHintAveraging,
        InterpolationHintBicubic
    }
}
