using System;
using System.IO;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// Windows tools the setup starts.
    /// </summary>
    public static class SystemTools
    {
        /// <summary>
        /// setspn.exe in the system folder. A 32-bit process on 64-bit Windows sees the 32-bit
        /// System32, which has no setspn, so the real one is reached through Sysnative. The caller
        /// checks that the file exists (older servers don't ship it).
        /// </summary>
        public static string GetSetSPNPath()
        {
            string windows = Environment.GetEnvironmentVariable("windir");
            if (string.IsNullOrEmpty(windows))
            {
                windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            }

            if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
            {
                string sysnative = Path.Combine(windows, @"Sysnative\setspn.exe");
                if (File.Exists(sysnative))
                {
                    return sysnative;
                }
            }
            return Path.Combine(windows, @"System32\setspn.exe");
        }
    }
}
