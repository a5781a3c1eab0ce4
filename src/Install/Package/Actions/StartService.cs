using System;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Package.Actions
{
    /// <summary>
    /// Starts the Windows service named by the target's value on this machine. Unlike a stop, a
    /// service that is not installed is a failure: the component that asks for it needs it running.
    /// </summary>
    public class StartService : InstallAction
    {
        /// <summary>
        /// Seconds to wait for the service to reach Running.
        /// </summary>
        public int Timeout { get; set; }

        public StartService()
        {
            Timeout = 60;
        }

        protected override bool ExecuteTarget(ITarget target, string value)
        {
            if (!Services.Exists(Environment.MachineName, value))
            {
                SC_Trace.WriteWarning("Service {0} is not installed and can not be started", value);
                return false;
            }
            bool started = Services.StartService(Environment.MachineName, value, TimeSpan.FromSeconds(Timeout));
            if (!started)
            {
                SC_Trace.WriteWarning("Service {0} did not start within {1} seconds", value, Timeout);
            }
            return started;
        }
    }
}
