using System;
using System.Diagnostics;
using System.IO;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// Finds running processes of the product that have to be closed before files are replaced.
    /// </summary>
    public static class Processes
    {
        /// <summary>
        /// True when a process of that name (with or without ".exe") runs on this machine.
        /// </summary>
        public static bool IsProcessRunning(string processName)
        {
            return IsProcessRunning(processName, null);
        }

        /// <summary>
        /// True when a process of that name runs and, when <paramref name="description"/> is given,
        /// its executable's file description matches it, so that another program's process with
        /// the same name is left alone. A process whose description can't be read (no access to
        /// its module) counts as running: asking the user to close it is safer than replacing
        /// files it holds.
        /// </summary>
        public static bool IsProcessRunning(string processName, string description)
        {
            if (string.IsNullOrEmpty(processName))
            {
                return false;
            }

            string name = processName.Trim();
            if (name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                name = Path.GetFileNameWithoutExtension(name);
            }

            Process[] processes = Process.GetProcessesByName(name);
            try
            {
                foreach (Process process in processes)
                {
                    if (string.IsNullOrEmpty(description))
                    {
                        SC_Trace.Write("Process running: {0}", name);
                        return true;
                    }

                    string fileDescription = null;
                    try
                    {
                        fileDescription = process.MainModule.FileVersionInfo.FileDescription;
                    }
                    catch (Exception ex)
                    {
                        SC_Trace.Write("Could not read the description of process {0}: {1}", name, ex.Message);
                        return true;
                    }

                    if (string.Equals((fileDescription ?? string.Empty).Trim(), description.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        SC_Trace.Write("Process running: {0} ({1})", name, description);
                        return true;
                    }
                }
            }
            finally
            {
                foreach (Process process in processes)
                {
                    process.Dispose();
                }
            }
            return false;
        }
    }
}
