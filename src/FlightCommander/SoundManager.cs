/*
 * Identifiers for sound effects and background music; SoundCount equals the number of effect IDs
 * before it.
 */
using hssNET;

namespace FlightCommander
{
    enum SoundId
    {
        PlaneArrive,
        ControlBegin,
        ControlEnd,
        PlaneLanded,
        Warning,
        Collision,
        SoundCount
    }
    enum MusicId
    {
        Background
    }
}
