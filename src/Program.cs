using System;
using System.Windows.Forms;

namespace Robo08Test
{
    /// <summary>
    /// Instances of classes in a STA thread cannot receive calls from the outside!
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // Visual styles must be enabled before the first form is created, otherwise controls
            // keep the classic look.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Runs the message loop on this STA thread until the Robo08 window closes.
            Application.Run(new Robo08());
        }
    }
}
