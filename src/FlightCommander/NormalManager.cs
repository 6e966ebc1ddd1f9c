/*
 * Value type bundling float timing values, integer counts and a port type; assignments copy it.
 */
namespace FlightCommander {
    public struct NormalManager {
        public float PassTime;
        public float AddTime;
        public float AddTimeLow;
        public int LowNum;
        public ePortType portTypeNum;
        public int PlaneNum;
        public int PlaneAddNum;
    }
}
