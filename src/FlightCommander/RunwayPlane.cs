/*
 * A plane with no behaviour of its own, built from a texture name exactly like the base Plane.
 */
using Cocos2d;

namespace FlightCommander
{
    class RunwayPlane : Plane
    {
        public RunwayPlane(string texName)
            :base(texName)
        {

        }
    }
}
