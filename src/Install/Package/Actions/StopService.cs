using System;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Package.Actions
{
    /// <summary>
    /// Stops the Windows service named by the target's value on this machine, so that the files it
    /// holds can be replaced. A service that is not installed is nothing to stop.
    /// </summary>
    public class StopService : InstallAction
    {
        /// <summary>
        /// Seconds to wait for the service to reach Stopped.
        /// </summary>
        public int Timeout { get; set; }

        public StopService()
        {
            Timeout = 60;
        }

        protected override bool ExecuteTarget(ITarget target, string value)
        {
            if (!Services.Exists(Environment.MachineName, value))
            {
                SC_Trace.Write("Service {0} is not installed, nothing to stop", value);
                return true;
            }
            if (!Services.IsServiceRunning(Environment.MachineName, value))
            {
                SC_Trace.Write("Service {0} is not running", value);
                return true;
            }
            bool stopped = Services.StopService(Environment.MachineName, value, Timeout);
            if (!stopped)
            {
                SC_Trace.WriteWarning("Service {0} did not stop within {1} seconds", value, Timeout);
            }
            return stopped;
        }
    }
}
