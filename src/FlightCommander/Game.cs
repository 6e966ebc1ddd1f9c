/*
 * Enumerations for the four selectable game modes and three game states, Init through Over.
 */
using hssNET;
namespace FlightCommander {
    public enum eGameMode {
        eNormal,
        eNormalWithTraffic,
        eAirJam,
        eAirJamWithTraffic,
    }
    enum eGameState {
        Init, // 游戏刚刚开始的状态
        Playing, //  游戏进行
        Over,// 游戏结束
    }
}
