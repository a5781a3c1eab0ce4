/*
 * Runs netsh to change HTTP.sys settings. RemoveAclReservation builds the "http delete urlacl"
 * arguments and hands them to Run, which starts netsh without a window, captures its trimmed
 * standard output and returns its exit code. Run returns -1 when netsh can't be started or doesn't
 * exit within a minute.
 */
using System;
using System.Diagnostics;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>HTTP.sys settings through netsh.</summary>
    public static class Netsh
    {
        /// <summary>
        /// Deletes the URL reservation (netsh http delete urlacl). True when netsh removed it;
        /// false when there was none, or netsh could not be run.
        /// </summary>
        public static bool RemoveAclReservation(string url)
        {
            string output;
            int exitCode = Run("http delete urlacl url=" + url, out output);
            SC_Trace.Write("netsh http delete urlacl {0}: exit code {1} {2}", url, exitCode, output);
            // Any nonzero result counts as not removed, including Run's -1.
            return exitCode == 0;
        }

        internal static int Run(string arguments, out string output)
        {
            output = string.Empty;
            try
            {
                using (Process p = new Process())
                {
                    p.StartInfo.FileName = "netsh";
                    p.StartInfo.Arguments = arguments;
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.Start();
                    // The output is read to the end before waiting, so netsh can't block on a full
                    // output pipe while this waits for it to exit.
                    output = p.StandardOutput.ReadToEnd().Trim();
                    if (!p.WaitForExit(60000))
                    {
                        return -1;
                    }
                    return p.ExitCode;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not run netsh: {0}", ex.Message);
                return -1;
            }
        }
    }
}
