/*
 * Entry point that runs the Windows Forms message loop with a GameForm window until that form
 * closes.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace FlightCommander
{
    static class Program
    {

        /// <summary>

        /// 应用程序的主入口点。

        /// </summary>

        [MTAThread]

        static void Main()
        {
            
            Application.Run(new GameForm());
        }
    }
}
