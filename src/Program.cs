/*
 * Runs FormStartup as the main form of an STA message loop; the static Config supplies the flags
 * that choose which tasks run.
 */
using System;
using System.Windows.Forms;
using WindowsStartupUtility.Tasks;

namespace WindowsStartupUtility
{
    static class Program {
		public static WSUConfig Config = new WSUConfig ();
       [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormStartup());
        }
    }
}
