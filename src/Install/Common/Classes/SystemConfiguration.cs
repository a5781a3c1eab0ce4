using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Machine state that affects whether installing now is wise, such as a restart Windows is
    /// waiting for.
    /// </summary>
    public static class SystemConfiguration
    {
        private const string SessionManagerKey = @"SYSTEM\CurrentControlSet\Control\Session Manager";
        private const string ServicingRebootKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Component Based Servicing\RebootPending";
        private const string WindowsUpdateRebootKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update\RebootRequired";

        /// <summary>
        /// What QueryPendingRestarts found waiting for a restart: the files Windows will replace
        /// or delete at the next start, and the servicing or update restarts it has flagged. Empty
        /// until queried, and when nothing waits.
        /// </summary>
        public static List<string> pendingRebootOperations = new List<string>();

        /// <summary>
        /// Reads the pending restart operations from the registry into pendingRebootOperations.
        /// </summary>
        public static void QueryPendingRestarts()
        {
            SC_Trace.WriteIndent("Start query pending restarts");
            List<string> pending = new List<string>();
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SessionManagerKey))
                {
                    string[] renames = key == null ? null : key.GetValue("PendingFileRenameOperations") as string[];
                    if (renames != null)
                    {
                        // The value pairs each source with its target (empty target = delete).
                        for (int i = 0; i < renames.Length; i += 2)
                        {
                            string source = renames[i];
                            if (string.IsNullOrEmpty(source))
                            {
                                continue;
                            }
                            string target = i + 1 < renames.Length ? renames[i + 1] : string.Empty;
                            pending.Add(string.IsNullOrEmpty(target)
                                ? "Delete " + source
                                : "Rename " + source + " to " + target);
                        }
                    }
                }

                if (KeyExists(ServicingRebootKey))
                {
                    pending.Add("Component based servicing restart pending");
                }
                if (KeyExists(WindowsUpdateRebootKey))
                {
                    pending.Add("Windows Update restart required");
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not query pending restarts: {0}", ex.Message);
            }

            pendingRebootOperations = pending;
            foreach (string operation in pending)
            {
                SC_Trace.Write(operation);
            }
            SC_Trace.WriteUnindent("End query pending restarts: " + pending.Count + " found");
        }

        private static bool KeyExists(string path)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
            {
                return key != null;
            }
        }
    }
}
