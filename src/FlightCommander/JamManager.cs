/*
 * Three integer counters and a port type, held as a mutable value type that is copied on
 * assignment.
 */
namespace FlightCommander {
    public struct JamManager {
        public int LastLandNum;
        public int LandNum;
        public int LandAddNum;
        public ePortType portTypeNum;
    }
}
