/*
 * Level data held as a value type, so each assignment copies every field.
 */
using hssNET;

namespace FlightCommander
{
    // 游戏的数据
    public struct GameLevelStruct
    {
        public int mapIndex;
        public int gameLife;
        public int gameScore;
        public bool bAirJam;
        public bool bEmegence;
    }
}
