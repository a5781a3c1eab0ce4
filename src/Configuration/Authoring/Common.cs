using System.Collections.Generic;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Configuration.Authoring
{
    /// <summary>
    /// Checks shared by the configuration steps of several machines.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// A machine that configures a component sets the component's lock variable in the
        /// database to "machine|...". The component is busy while that variable has a value;
        /// busyInfo then holds it.
        /// </summary>
        public static bool ComponentBusy(string busyVariable, string connectionString, out string busyInfo)
        {
            busyInfo = string.Empty;
            Dictionary<string, string> variables = SourceCode.Install.DatabaseUpgrade.DatabaseUpgrade.GetVarsFromDB(connectionString);
            string value;
            if (variables != null && variables.TryGetValue(busyVariable, out value) && !string.IsNullOrEmpty(value))
            {
                busyInfo = value;
                SC_Trace.Write("{0} is set: {1}", busyVariable, value);
                return true;
            }
            return false;
        }
    }
}
