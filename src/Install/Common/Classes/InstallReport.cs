/*
 * Builds a plain-text install report and writes it into the folder of the setup log, or the
 * product's log directory when that log has no folder. WriteInstallReport gathers the product
 * settings, machine facts, each component's selection, install and setup state, and whether the
 * trace logged errors or warnings, then writes the text in one call. An exception while building
 * or writing is caught and traced as a warning instead of reaching the caller.
 */
using System;
using System.IO;
using System.Text;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Writes InstallReport.log beside the setup log: what the run did to each component, and the
    /// machine it ran on. The finished panel reads it back to post the report with the setup log.
    /// </summary>
    public static class InstallReport
    {
        public const string ReportFileName = "InstallReport.log";

        public static void WriteInstallReport(SC_Product product, SysInfo sysInfo)
        {
            // Starts empty so the warning in the catch has a value even when the failure comes
            // before the path is known.
            string file = string.Empty;
            try
            {
                // The ?? keeps a null log name out of GetDirectoryName; a bare file name with no
                // folder gives an empty result, which the next check sends to the product's log
                // directory.
                string folder = Path.GetDirectoryName(SourceCodeLog.LogFileName ?? string.Empty);
                if (string.IsNullOrEmpty(folder))
                {
                    folder = product.LogDirectory;
                }
                // Does nothing when the folder already exists, and creates a missing log folder
                // before the write.
                Directory.CreateDirectory(folder);
                file = Path.Combine(folder, ReportFileName);

                StringBuilder report = new StringBuilder();
                report.AppendLine("Install report " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                report.AppendLine();
                report.AppendLine("Product: " + product.Name);
                report.AppendLine("Version: " + product.Version + " (build " + product.BuildNumber + ")");
                report.AppendLine("License: " + product.LicenseType);
                report.AppendLine("Install type: " + product.InstallType);
                report.AppendLine("Install folder: " + product.InstallDir);
                report.AppendLine();
                report.AppendLine("Machine: " + Environment.MachineName);
                report.AppendLine("Operating system: " + Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " (64-bit)" : " (32-bit)"));
                report.AppendLine(".NET 4: " + SysInfo.Net4);
                report.AppendLine();
                report.AppendLine("Components:");
                foreach (SC_Component component in product.Components)
                {
                    report.AppendLine(String.Format("  {0} [{1}] selected: {2}, installed: {3}, state: {4}",
                        component.Name, component.ComponentType, component.ComponentSelected, component.ComponentInstalled, component.SetupState));
                }
                report.AppendLine();
                report.AppendLine("Errors logged: " + SC_Trace.HasLoggedError + ", warnings logged: " + SC_Trace.HasLoggedWarning);

                // Replaces any earlier report of the same name in that folder.
                File.WriteAllText(file, report.ToString());
                SC_Trace.Write("Install report written: {0}", file);
            }
            catch (Exception ex)
            {
                // The report is an extra; failing to write it does not fail the run.
                SC_Trace.WriteWarning("Could not write install report {0}: {1}", file, ex.Message);
            }
        }
    }
}
