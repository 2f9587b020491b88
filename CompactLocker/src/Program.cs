using System;
using System.Windows.Forms;

namespace CompactLocker
{
    /// <summary>
    /// Application entry point.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            MainForm AppMainForm = new MainForm();
            // A start that failed has closed the form in its constructor.
            if (!AppMainForm.IsDisposed)
            {
                Application.Run(AppMainForm);
            }
        }
    }
}
