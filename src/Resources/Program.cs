/*
 * Entry point that sets up Windows Forms rendering and runs MainWindow as the main form until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace Resources
{
    static class Bootstrap
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            // Must run before any window is created, or Windows Forms throws.
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.Run(new WelneLix.MainWindow());
        }
    }
}
