/*
 * Named COM HRESULT codes; zero means success, and codes with the top bit set mean failure.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Cocos2d
{
    public enum HResultValues : uint
    {
        Ok = 0x00000000,
        NotImplemented = 0x80004001,
        Fail = 0x80004005,
        InvalidArgument = 0x80070057,
        DeviceNotConnected = 0x8018048F
    }
}
