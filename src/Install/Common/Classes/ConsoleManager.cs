using System;
using System.Runtime.InteropServices;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Shows or hides the console window the process was started with. Started from a command
    /// prompt the wizard hides that window while its own forms run. Where the process has no
    /// console window (GetConsoleWindow gives zero) or no Windows console API at all, both calls
    /// do nothing.
    /// </summary>
    public static class ConsoleManager
    {
        private const int SW_HIDE = 0;
        private const int SW_SHOW = 5;

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        public static void Show()
        {
            SetVisible(SW_SHOW);
        }

        public static void Hide()
        {
            SetVisible(SW_HIDE);
        }

        private static void SetVisible(int nCmdShow)
        {
            try
            {
                IntPtr handle = GetConsoleWindow();
                if (handle != IntPtr.Zero)
                {
                    ShowWindow(handle, nCmdShow);
                }
            }
            catch (DllNotFoundException)
            {
                // No Windows console API on this system, so there is no console window to show or hide.
            }
            catch (EntryPointNotFoundException)
            {
            }
        }
    }
}
