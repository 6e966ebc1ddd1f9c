namespace Cocos2d
{
    /// <summary>
    /// Results of ChangeDisplaySettingsEx; only SUCCESSFUL and RESTART mean the change was taken.
    /// </summary>
    enum CDSRet : int
    {
        DISP_CHANGE_SUCCESSFUL = 0,
        DISP_CHANGE_RESTART = 1,
        DISP_CHANGE_FAILED = -1,
        DISP_CHANGE_BADMODE = -2,
        DISP_CHANGE_NOTUPDATED = -3,
        DISP_CHANGE_BADFLAGS = -4,
        DISP_CHANGE_BADPARAM = -5,
        DISP_CHANGE_BADDUALVIEW = -6
    }
}
