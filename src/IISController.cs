using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Web.Administration;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager
{
    /// <summary>
    /// Resets IIS after files it serves were replaced, and registers ASP.NET with it. Both are
    /// best effort: a machine without IIS (or without the management API) only gets a trace
    /// line, because callers run them at the end of a job that has already succeeded, some on a
    /// thread of their own.
    /// </summary>
    public static class IISController
    {
        /// <summary>
        /// Does what iisreset does to the web applications: every started application pool is
        /// recycled, so its worker processes load the new files, and every started site is
        /// stopped and started again. Stopped pools and sites stay stopped.
        /// </summary>
        public static void IISReset()
        {
            SC_Trace.WriteIndent("IISController.IISReset()");
            try
            {
                using (ServerManager serverManager = new ServerManager())
                {
                    foreach (ApplicationPool pool in serverManager.ApplicationPools)
                    {
                        if (pool.State == ObjectState.Started)
                        {
                            SC_Trace.Write("Recycling application pool {0}", pool.Name);
                            pool.Recycle();
                        }
                    }

                    foreach (Site site in serverManager.Sites)
                    {
                        if (site.State == ObjectState.Started)
                        {
                            SC_Trace.Write("Restarting site {0}", site.Name);
                            site.Stop();
                            site.Start();
                        }
                    }

                    serverManager.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                SC_Trace.WriteWarning("Could not reset IIS: {0}", ex.Message);
            }
            finally
            {
                SC_Trace.WriteUnindent("Done IISController.IISReset()");
            }
        }

        /// <summary>
        /// Registers the running framework's ASP.NET with IIS (aspnet_regiis -iru: install, and
        /// update the script maps only where they point at an older version), as the forms
        /// components need it after a repair.
        /// </summary>
        public static void RegIIS()
        {
            SC_Trace.WriteIndent("IISController.RegIIS()");
            try
            {
                string regiis = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "aspnet_regiis.exe");
                if (!File.Exists(regiis))
                {
                    SC_Trace.WriteWarning("ASP.NET is not registered with IIS: {0} was not found", regiis);
                    return;
                }

                ProcessStartInfo info = new ProcessStartInfo(regiis, "-iru");
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                info.RedirectStandardOutput = true;
                using (Process process = Process.Start(info))
                {
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    SC_Trace.Write("aspnet_regiis -iru exited with {0}: {1}", process.ExitCode, output);
                }
            }
            catch (Exception ex)
            {
                SC_Trace.WriteWarning("Could not register ASP.NET with IIS: {0}", ex.Message);
            }
            finally
            {
                SC_Trace.WriteUnindent("Done IISController.RegIIS()");
            }
        }
    }
}
