using System;
using System.EnterpriseServices;
using System.IO;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Windows
{
    /// <summary>COM+ registration of serviced components (as regsvcs does it).</summary>
    public static class ServiceRegister
    {
        /// <summary>
        /// Registers the assembly's serviced components in COM+, creating or updating their
        /// application. Returns false when the assembly is missing or COM+ refuses it.
        /// </summary>
        public static bool RegisterServicedComponent(string assemblyPath)
        {
            if (!File.Exists(assemblyPath))
            {
                SC_Trace.Write("{0} does not exist, not registered in COM+", assemblyPath);
                return false;
            }
            try
            {
                string application = null;
                string typeLibrary = null;
                RegistrationHelper helper = new RegistrationHelper();
                helper.InstallAssembly(assemblyPath, ref application, ref typeLibrary, InstallationFlags.FindOrCreateTargetApplication | InstallationFlags.ReconfigureExistingApplication);
                SC_Trace.Write("Registered {0} in COM+ application {1}", assemblyPath, application);
                return true;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not register {0} in COM+: {1}", assemblyPath, ex.Message);
                return false;
            }
        }
    }
}
