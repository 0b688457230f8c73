using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>Polls a condition, pumping the Windows Forms message loop, until it holds or the time runs out.</summary>
    static class Wait
    {
        public static bool Until(Func<bool> condition, int milliseconds = 10000)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > milliseconds)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }
    }
}
