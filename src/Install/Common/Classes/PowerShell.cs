using System;
using Microsoft.Win32;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Whether Windows PowerShell can run the commands setup needs: the WMI service it relies on,
    /// the engine version installed, and a test command.
    /// </summary>
    public static class PowerShell
    {
        private const string WmiServiceName = "Winmgmt";

        public static bool CheckWmiServiceRunning()
        {
            return Services.IsServiceRunning(Environment.MachineName, WmiServiceName);
        }

        public static bool TryStartWmiService()
        {
            return Services.StartService(Environment.MachineName, WmiServiceName, TimeSpan.FromSeconds(60));
        }

        /// <summary>Runs Get-ExecutionPolicy; true when PowerShell answers it without errors.</summary>
        public static bool CanExecutePowersShell()
        {
            try
            {
                using (System.Management.Automation.PowerShell ps = System.Management.Automation.PowerShell.Create())
                {
                    ps.AddCommand("Get-ExecutionPolicy");
                    var result = ps.Invoke();
                    SC_Trace.Write("Execution policy: {0}", result.Count > 0 ? result[0].ToString() : string.Empty);
                    return !ps.HadErrors;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not run PowerShell: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The engine version Windows PowerShell's setup records
        /// (HKLM\SOFTWARE\Microsoft\PowerShell\3\PowerShellEngine, or \1\ for 1.0 and 2.0),
        /// as major.minor; 0.0 when none is installed.
        /// </summary>
        public static Version GetInstalledPowerShellVersion()
        {
            foreach (string key in new string[] { @"SOFTWARE\Microsoft\PowerShell\3\PowerShellEngine", @"SOFTWARE\Microsoft\PowerShell\1\PowerShellEngine" })
            {
                try
                {
                    using (RegistryKey engine = Registry.LocalMachine.OpenSubKey(key))
                    {
                        object value = engine == null ? null : engine.GetValue("PowerShellVersion");
                        Version version;
                        if (value != null && Version.TryParse(value.ToString(), out version))
                        {
                            return new Version(version.Major, version.Minor);
                        }
                    }
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Could not read {0}: {1}", key, ex.Message);
                }
            }
            return PowerShellVersion.None;
        }
    }
}
