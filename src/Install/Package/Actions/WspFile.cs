using System;
using System.Diagnostics;
using System.IO;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Package.Actions
{
    /// <summary>
    /// Updates a SharePoint solution (.wsp, the target's value) already deployed to the farm with
    /// the file from the package, through stsadm; a patch with such a target also asks for the
    /// SharePoint configuration wizard to be run. Without SharePoint there is no stsadm, which
    /// fails the step.
    /// </summary>
    public class WspFile : InstallAction
    {
        protected override bool ExecuteTarget(ITarget target, string value)
        {
            string stsadm = CommonPaths.StsAdmExe();
            if (String.IsNullOrEmpty(stsadm) || !File.Exists(stsadm))
            {
                SC_Trace.WriteWarning("SharePoint is not installed, the solution {0} can not be updated", value);
                return false;
            }
            if (!File.Exists(value))
            {
                SC_Trace.WriteWarning("Solution file not found: {0}", value);
                return false;
            }

            string name = Path.GetFileName(value);
            // A solution not in the store yet is added; one already there is upgraded in place.
            string arguments = SharePoint.IsSolutionInStore(name)
                ? "-o upgradesolution -name \"" + name + "\" -filename \"" + value + "\" -immediate -allowgacdeployment"
                : "-o addsolution -filename \"" + value + "\"";

            var startInfo = new ProcessStartInfo(stsadm, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                SC_Trace.Write("stsadm {0}: {1}", arguments, output.Trim());
                return process.ExitCode == 0;
            }
        }
    }
}
