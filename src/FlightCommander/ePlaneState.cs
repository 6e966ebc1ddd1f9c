/*
 * Plane states; an unassigned ePlaneState defaults to eArrivaling, the zero value.
 */
using hssNET;

namespace FlightCommander {
    public enum ePlaneState {
        eArrivaling,
        eControlFly,
        eCrashed,
        eLanding
    }
}
