/*
 * Four movement directions; eDirCount equals four, the number of real directions before it.
 */
namespace FlightCommander {
    public enum Direction {
        eUp,
        eDown,
        eLeft,
        eRight,
        eDirCount
    }
}
