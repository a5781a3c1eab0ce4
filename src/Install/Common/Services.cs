using System;
using System.Collections.Generic;
using System.ServiceProcess;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// Windows services through the service control manager. Every call goes to the SCM of the
    /// machine named; where the SCM can not be reached (or the service does not exist) the check
    /// answers false and a start or stop reports failure, so the caller never sees a service
    /// that is not there as running or stopped.
    /// </summary>
    public static class Services
    {
        #region Queries

        public static bool Exists(string machineName, string serviceName)
        {
            try
            {
                using (ServiceController sc = new ServiceController(serviceName, MachineOrLocal(machineName)))
                {
                    // Reading the status makes the SCM resolve the name; a missing service throws.
                    ServiceControllerStatus status = sc.Status;
                    return true;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Service {0} on {1} not found: {2}", serviceName, machineName, ex.Message);
                return false;
            }
        }

        public static bool IsServiceRunning(string serviceName)
        {
            return IsServiceRunning(Environment.MachineName, serviceName);
        }

        public static bool IsServiceRunning(string machineName, string serviceName)
        {
            return HasStatus(machineName, serviceName, ServiceControllerStatus.Running);
        }

        public static bool IsServiceStopped(string machineName, string serviceName)
        {
            return HasStatus(machineName, serviceName, ServiceControllerStatus.Stopped);
        }

        /// <summary>
        /// The services whose service name (or, when bContains is set, part of it) matches.
        /// SQL Server Reporting Services instances are named ReportServer or ReportServer$INSTANCE.
        /// </summary>
        public static List<ServiceController> GetServices(string serviceName, bool bContains)
        {
            List<ServiceController> found = new List<ServiceController>();
            try
            {
                foreach (ServiceController sc in ServiceController.GetServices())
                {
                    bool match = bContains
                        ? sc.ServiceName.IndexOf(serviceName, StringComparison.OrdinalIgnoreCase) >= 0
                        : sc.ServiceName.Equals(serviceName, StringComparison.OrdinalIgnoreCase);
                    if (match)
                    {
                        found.Add(sc);
                    }
                    else
                    {
                        sc.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not list the services: {0}", ex.Message);
            }
            return found;
        }

        #endregion

        #region Start / Stop

        public static bool StartService(string machineName, string serviceName, TimeSpan timeout)
        {
            return ChangeStatus(machineName, serviceName, ServiceControllerStatus.Running, timeout);
        }

        public static bool StopService(string serviceName)
        {
            return StopService(Environment.MachineName, serviceName, 30);
        }

        /// <summary>
        /// Stops the service and waits up to iTimeoutSeconds; dependent services are stopped by the
        /// SCM along with it.
        /// </summary>
        public static bool StopService(string machineName, string serviceName, int iTimeoutSeconds)
        {
            return ChangeStatus(machineName, serviceName, ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(iTimeoutSeconds));
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Starts or stops the service unless it is in the wanted status or on its way there
        /// already, then waits for the status up to the timeout.
        /// </summary>
        private static bool ChangeStatus(string machineName, string serviceName, ServiceControllerStatus wanted, TimeSpan timeout)
        {
            bool start = wanted == ServiceControllerStatus.Running;
            try
            {
                using (ServiceController sc = new ServiceController(serviceName, MachineOrLocal(machineName)))
                {
                    if (sc.Status == wanted)
                    {
                        return true;
                    }
                    if (sc.Status != (start ? ServiceControllerStatus.StartPending : ServiceControllerStatus.StopPending))
                    {
                        SC_Trace.Write("{0} service {1}", start ? "Starting" : "Stopping", serviceName);
                        if (start)
                        {
                            sc.Start();
                        }
                        else
                        {
                            sc.Stop();
                        }
                    }
                    sc.WaitForStatus(wanted, timeout);
                    return sc.Status == wanted;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not {0} service {1}: {2}", start ? "start" : "stop", serviceName, ex.Message);
                return false;
            }
        }

        private static bool HasStatus(string machineName, string serviceName, ServiceControllerStatus wanted)
        {
            try
            {
                using (ServiceController sc = new ServiceController(serviceName, MachineOrLocal(machineName)))
                {
                    return sc.Status == wanted;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not query service {0}: {1}", serviceName, ex.Message);
                return false;
            }
        }

        // The local machine is addressed as "." so that no remote SCM connection is made for it.
        private static string MachineOrLocal(string machineName)
        {
            if (string.IsNullOrEmpty(machineName)
                || machineName.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || machineName.Equals(System.Net.Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
            {
                return ".";
            }
            return machineName;
        }

        #endregion
    }
}
