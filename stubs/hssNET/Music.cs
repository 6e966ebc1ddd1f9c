// Stand-in for hssNET's Music (see Speaker.cs): nothing the game calls loads one.
using System;

namespace hssNET
{
    public class Music : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
