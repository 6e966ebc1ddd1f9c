/*
 * Port kinds; ePortCount is five, the number of kinds listed before it.
 */
namespace FlightCommander {
    public enum ePortType {
        eLand,
        eWater,
        eRound,
        eFixPath,
        eCross,
        ePortCount
    }
}
