using System;
using System.DirectoryServices;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>Paths into Active Directory for the current user and the entries behind them.</summary>
    public static class AdTools
    {
        /// <summary>
        /// The global catalog path of the current user's forest (GC://forest.example.com); empty
        /// when the user's forest can't be found.
        /// </summary>
        public static string GetGcPathForCurrentUser()
        {
            try
            {
                using (System.DirectoryServices.ActiveDirectory.Forest forest = System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest())
                {
                    return "GC://" + forest.Name;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not find the current user's forest: {0}", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// The directory entry of an LDAP or GC path, bound with the current user's credentials;
        /// null when the path is empty or can't be bound.
        /// </summary>
        public static DirectoryEntry GetActiveDirectoryEntryForLDAP(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            DirectoryEntry entry = null;
            try
            {
                entry = new DirectoryEntry(path);
                entry.AuthenticationType = AuthenticationTypes.Secure;
                // Reading the native object forces the bind, so a bad path fails here and not
                // in the caller's search.
                object native = entry.NativeObject;
                return entry;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not bind to {0}: {1}", path, ex.Message);
                if (entry != null)
                {
                    entry.Dispose();
                }
                return null;
            }
        }
    }
}
