using System;
using System.Windows.Forms;

namespace VelbeTix
{
    static class Program
    {
        /// <summary>
        /// The manager's start: it opens the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }
    }
}
