using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Windows accounts: whether a name is an account, whether a password is right for it, and
    /// what Active Directory holds for it (mail addresses).
    /// </summary>
    public static class UserAccounts
    {
        #region Native

        private const int LOGON32_LOGON_NETWORK = 3;
        internal const int LOGON32_PROVIDER_DEFAULT = 0;

        // ImpersonationUtil logs on through these declarations as well.
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);

        #endregion

        #region Names

        /// <summary>Splits DOMAIN\user or user@domain; a bare name belongs to the user's own domain.</summary>
        internal static void SplitUser(string user, out string domain, out string name)
        {
            user = (user ?? string.Empty).Trim();
            int slash = user.IndexOf('\\');
            int at = user.IndexOf('@');
            if (slash >= 0)
            {
                domain = user.Substring(0, slash);
                name = user.Substring(slash + 1);
            }
            else if (at >= 0)
            {
                domain = user.Substring(at + 1);
                name = user.Substring(0, at);
            }
            else
            {
                domain = Environment.UserDomainName;
                name = user;
            }
            if (domain == ".")
            {
                domain = Environment.MachineName;
            }
        }

        /// <summary>The name is a Windows account (it maps to a security identifier).</summary>
        public static bool IsValidUserName(string user)
        {
            if (string.IsNullOrEmpty(user) || user.Trim().Length == 0)
            {
                return false;
            }
            try
            {
                string domain, name;
                SplitUser(user, out domain, out name);
                if (name.Length == 0)
                {
                    return false;
                }
                new NTAccount(domain, name).Translate(typeof(SecurityIdentifier));
                return true;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("{0} is not an account: {1}", user, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The account as Windows names it (DOMAIN\user, in the account's own case), or the name as
        /// given when Windows can not resolve it.
        /// </summary>
        public static string GetValidUser(string user)
        {
            try
            {
                string domain, name;
                SplitUser(user, out domain, out name);
                SecurityIdentifier sid = (SecurityIdentifier)new NTAccount(domain, name).Translate(typeof(SecurityIdentifier));
                return ((NTAccount)sid.Translate(typeof(NTAccount))).Value;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not resolve account {0}: {1}", user, ex.Message);
                return user;
            }
        }

        /// <summary>The password logs the account on (a network logon, as a service account would use it).</summary>
        public static bool IsValidPassword(string user, string password)
        {
            string domain, name;
            SplitUser(user, out domain, out name);
            IntPtr token = IntPtr.Zero;
            try
            {
                if (LogonUser(name, domain, password ?? string.Empty, LOGON32_LOGON_NETWORK, LOGON32_PROVIDER_DEFAULT, out token))
                {
                    return true;
                }
                SC_Trace.Write("Logon of {0} failed: error {1}", user, Marshal.GetLastWin32Error());
                return false;
            }
            catch (Exception ex)
            {
                // No Windows logon service to ask.
                SC_Trace.Write("Could not log on {0}: {1}", user, ex.Message);
                return false;
            }
            finally
            {
                if (token != IntPtr.Zero)
                {
                    try
                    {
                        CloseHandle(token);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        #endregion

        #region Domain

        public static bool IsOnDomain()
        {
            return Network.IsInDomain();
        }

        /// <summary>The account is a user object of Active Directory.</summary>
        public static bool IsValidDomainUser(string user)
        {
            return FindUser(user, "distinguishedName") != null;
        }

        /// <summary>
        /// The LDAP form of a domain (DC=corp,DC=example,DC=com) from its friendly name, resolved
        /// through the domain's directory; the name as given when the domain can't be reached.
        /// </summary>
        public static string FriendlyDomainToLdapDomain(string friendlyDomainName)
        {
            try
            {
                System.DirectoryServices.ActiveDirectory.DirectoryContext context = new System.DirectoryServices.ActiveDirectory.DirectoryContext(System.DirectoryServices.ActiveDirectory.DirectoryContextType.Domain, friendlyDomainName);
                using (System.DirectoryServices.ActiveDirectory.Domain domain = System.DirectoryServices.ActiveDirectory.Domain.GetDomain(context))
                {
                    return domain.Name;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not resolve domain {0}: {1}", friendlyDomainName, ex.Message);
                return friendlyDomainName;
            }
        }

        /// <summary>The user's primary mail address in Active Directory (mail); empty if none.</summary>
        public static string GetEmailAddress(string user)
        {
            SearchResult result = FindUser(user, "mail");
            if (result != null && result.Properties["mail"].Count > 0)
            {
                return result.Properties["mail"][0].ToString();
            }
            return string.Empty;
        }

        /// <summary>The user's SMTP addresses (proxyAddresses), lower case, without the smtp: prefix.</summary>
        public static List<string> GetEmailAliases(string user)
        {
            List<string> aliases = new List<string>();
            SearchResult result = FindUser(user, "proxyAddresses");
            if (result == null)
            {
                return aliases;
            }
            foreach (object address in result.Properties["proxyAddresses"])
            {
                string a = address.ToString();
                if (a.StartsWith("smtp:", StringComparison.OrdinalIgnoreCase))
                {
                    string alias = a.Substring(5).ToLowerInvariant();
                    if (!aliases.Contains(alias))
                    {
                        aliases.Add(alias);
                    }
                }
            }
            return aliases;
        }

        private static SearchResult FindUser(string user, string property)
        {
            try
            {
                string domain, name;
                SplitUser(user, out domain, out name);
                using (DirectoryEntry root = new DirectoryEntry("LDAP://" + domain))
                using (DirectorySearcher searcher = new DirectorySearcher(root))
                {
                    searcher.Filter = "(&(objectCategory=person)(objectClass=user)(sAMAccountName=" + EscapeLdap(name) + "))";
                    searcher.PropertiesToLoad.Add(property);
                    return searcher.FindOne();
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not look up {0} in the directory: {1}", user, ex.Message);
                return null;
            }
        }

        // RFC 4515 escaping, so that a name can't change the filter.
        private static string EscapeLdap(string value)
        {
            return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        #endregion
    }
}
