using System;
using System.Windows.Forms;

namespace Saturn
{
    static class Program
    {
        /// <summary>
        /// Puts the tray icon up and runs until "Exit Application" ends the message loop.
        /// </summary>
        [STAThread]
        static void Main()
        {
            NotifyIconApp app = new NotifyIconApp();
            app.Display();
            Application.Run();
            app.Dispose();
        }
    }
}
