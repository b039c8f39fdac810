/*
 * Enables visual styles and GDI+ text rendering, then runs an ApplicationTree window as the main
 * form.
 */
using System;
using System.Windows.Forms;

namespace UserInterface.GUI
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ApplicationTree());
        }
    }
}
