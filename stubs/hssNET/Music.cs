// Stand-in for hssNET's Music (see Speaker.cs): loads and checks a file as a Sound does.
namespace hssNET
{
    public class Music : Sound
    {
    }
}
