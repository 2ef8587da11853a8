using System;
using System.Runtime.InteropServices;

namespace Saturn
{
    /// <summary>
    /// The shell32.dll call that opens web addresses in the desktop's browser.
    /// </summary>
    public static class Win32
    {
        public enum ShowCommands : int
        {
            SW_SHOWMAXIMIZED = 3
        }

        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);
    }
}
