using System;
using System.Diagnostics;
using System.IO;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Package.Actions
{
    /// <summary>
    /// Restarts IIS (iisreset) so that the web sites load the assemblies a package replaced. Without
    /// IIS there is no iisreset, which fails the step.
    /// </summary>
    public class DoIISReset : InstallAction
    {
        /// <summary>
        /// Seconds iisreset may take to stop and start the services.
        /// </summary>
        public int Timeout { get; set; }

        public DoIISReset()
        {
            Timeout = 300;
        }

        protected override bool ExecuteTarget(ITarget target, string value)
        {
            string iisReset = Path.Combine(Environment.SystemDirectory, "iisreset.exe");
            if (String.IsNullOrEmpty(Environment.SystemDirectory) || !File.Exists(iisReset))
            {
                SC_Trace.WriteWarning("IIS is not installed, {0} not found", iisReset);
                return false;
            }

            var startInfo = new ProcessStartInfo(iisReset, "/timeout:" + Timeout)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                // iisreset honours its own timeout; the extra minute is for starting the process.
                if (!process.WaitForExit((Timeout + 60) * 1000))
                {
                    SC_Trace.WriteWarning("iisreset did not finish within {0} seconds", Timeout + 60);
                    return false;
                }
                SC_Trace.Write("iisreset: {0}", output.Trim());
                return process.ExitCode == 0;
            }
        }
    }
}
