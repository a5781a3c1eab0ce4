using System;
using System.Diagnostics;
using System.IO;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// SharePoint 2013 has no stsadm commands for the product's features, so its commands go
    /// through the SharePoint PowerShell snap-in in a separate powershell.exe (setup itself does not
    /// load SharePoint).
    /// </summary>
    public static class SharePoint2013QueryWrapper
    {
        private const string SnapIn = "Add-PSSnapin Microsoft.SharePoint.PowerShell -ErrorAction Stop; ";

        /// <summary>
        /// Runs the named command and returns what it printed. Empty when it could not run or
        /// failed, which the callers treat as failure.
        /// </summary>
        public static string SendSharepointCommand(string command)
        {
            string script;
            switch ((command ?? String.Empty).ToUpperInvariant())
            {
                case "DEACTIVATEALLFEATURES":
                    // Every activated feature whose receiver is one of the product's assemblies.
                    script = "Get-SPFeature | Where-Object { $_.ReceiverAssembly -like 'SourceCode.*' } | "
                        + "ForEach-Object { Disable-SPFeature -Identity $_ -Confirm:$false -Force -ErrorAction SilentlyContinue; 'Deactivated ' + $_.DisplayName }; 'Done'";
                    break;
                default:
                    SC_Trace.Write("Unknown SharePoint 2013 command: {0}", command);
                    return String.Empty;
            }

            string output;
            string error;
            if (!TryRunScript(script, out output, out error))
            {
                SC_Trace.Write("SharePoint command {0} failed: {1}", command, error);
                return String.Empty;
            }
            return output;
        }

        /// <summary>
        /// Runs a script with the SharePoint snap-in loaded. False with the error text when
        /// PowerShell is not there or the script failed.
        /// </summary>
        internal static bool TryRunScript(string script, out string output, out string error)
        {
            output = String.Empty;
            string powerShell = Path.Combine(Environment.SystemDirectory, @"WindowsPowerShell\v1.0\powershell.exe");
            try
            {
                var startInfo = new ProcessStartInfo(powerShell, "-NoProfile -NonInteractive -Command \"" + (SnapIn + script).Replace("\"", "\\\"") + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                using (Process process = Process.Start(startInfo))
                {
                    output = process.StandardOutput.ReadToEnd().Trim();
                    error = process.StandardError.ReadToEnd().Trim();
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                error = "Could not start " + powerShell + ": " + ex.Message;
                return false;
            }
        }
    }
}
