using System;

namespace Cocos2d
{
    /// <summary>
    /// Specifies screen orientation
    /// </summary>
    [Flags]
    enum DMD : int
    {
        DMDO_0 = 0,
        DMDO_90 = 1,
        DMDO_180 = 2,
        DMDO_270 = 4
    }
    /// <summary>
    /// Places an orientation information
    /// </summary>
    enum DM_Orient
    {
        DMORIENT_PORTRAIT = 1,
        DMORIENT_LANDSCAPE = 2
    }
}
