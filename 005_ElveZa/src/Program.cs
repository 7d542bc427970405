/*
 * Starts the console: the main form runs the whole startup in its constructor, and closes itself
 * there when no system can be shown.
 */
using System;
using System.Windows.Forms;

namespace ElveZa
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            MainForm form = new MainForm(false);
            if (!form.IsDisposed)
            {
                Application.Run(form);
            }
        }
    }
}
