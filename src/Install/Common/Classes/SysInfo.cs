using System;
using Microsoft.Win32;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>What the machine runs: the OS and the .NET Framework versions installed.</summary>
    public class SysInfo
    {
        public SysInfo()
        {
            SC_Trace.Write("System: {0} on {1}, 64-bit OS: {2}, .NET 4: {3}", Environment.OSVersion.VersionString, Environment.MachineName, Environment.Is64BitOperatingSystem, Net4);
        }

        /// <summary>
        /// The .NET Framework 4 (full) is installed: its setup sets Install=1 under
        /// HKLM\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full. Where that key is not kept
        /// (a runtime that does not write it), the runtime this process runs on answers.
        /// </summary>
        public static bool Net4
        {
            get
            {
                try
                {
                    using (RegistryKey full = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
                    {
                        if (full != null)
                        {
                            return Convert.ToInt32(full.GetValue("Install", 0)) == 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Could not read the .NET Framework setup key: {0}", ex.Message);
                }
                return Environment.Version.Major >= 4;
            }
        }
    }
}
