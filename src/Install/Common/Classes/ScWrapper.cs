using System;
using System.Diagnostics;
using System.IO;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>Service registrations through the service control tool (sc.exe).</summary>
    public static class ScWrapper
    {
        /// <summary>
        /// Deletes the service from the service control manager (sc delete). The service should be
        /// stopped first: a running one is only marked for deletion. exePath is the service's
        /// program, traced so that a leftover registration can be told apart.
        /// </summary>
        public static bool UninstallService(string serviceName, string exePath)
        {
            SC_Trace.Write("Uninstalling service {0} ({1})", serviceName, exePath);
            if (!Services.Exists(Environment.MachineName, serviceName))
            {
                SC_Trace.Write("Service {0} is not installed", serviceName);
                return false;
            }
            try
            {
                using (Process p = new Process())
                {
                    p.StartInfo.FileName = "sc.exe";
                    p.StartInfo.Arguments = "delete \"" + serviceName + "\"";
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.Start();
                    string output = p.StandardOutput.ReadToEnd().Trim();
                    p.WaitForExit(60000);
                    SC_Trace.Write("sc delete {0}: exit code {1} {2}", serviceName, p.HasExited ? p.ExitCode : -1, output);
                    return p.HasExited && p.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not uninstall service {0}: {1}", serviceName, ex.Message);
                return false;
            }
        }
    }
}
