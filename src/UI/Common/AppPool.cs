/*
 * Static helpers that setup screens use to validate and inspect IIS application pools. They check
 * a pool name for restricted characters against an HTTP.sys registry setting, fill a combo box
 * with the existing pools, and prompt for the pool account's password and keep it encrypted in a
 * Config variable. They also reject the pool of the SharePoint admin site, query pipeline mode,
 * framework version and identity through WebFunctions, find applications bound to a pool, and
 * check an account's Windows role. Validators report failure with Global.MsgBox and return false.
 */
using SourceCode.SetupManager.UI.Controls;
using SourceCode.Install.Common.Classes;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ServiceProcess;
using System.DirectoryServices;
using System.IO;
using System.Threading;
using System.Web.Services.Discovery;

using System.Security.Principal;
using SourceCode.Install.Common;
using SourceCode.Install.Package;

namespace SourceCode.SetupManager.UI.Common
{
    public static class AppPool
    {
        /// <summary>
        /// Shows SPECIALCHAR_ERROR and returns false when the text box holds any character the
        /// pattern matches (such as @, /, $, backslash, comma, +, =, ;, brackets, colon, angle
        /// brackets, *, ?, &amp; or a quote) and HTTP.sys does not allow restricted characters.
        /// Otherwise it stores the text in the Config variable named by appPool and returns true.
        /// </summary>
        public static bool CheckSpecialCharacters(TextBox txtAppPool, Form ParentForm, string appPool)
        {
            System.Text.RegularExpressions.Regex objMyRegExp = new System.Text.RegularExpressions.Regex(@"([@|/|$||\\|,|+|=|;|[|]|]|:|<|>|\*|\?|&|"")");

            if (objMyRegExp.IsMatch(txtAppPool.Text))
            {
                Microsoft.Win32.RegistryKey regKey;

                // If the key or the AllowRestrictedChars value is missing, the null that results
                // makes the ToString call below throw, and the catch treats that as not allowed.
                regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\services\HTTP\Parameters");
                try
                {
                    string strAllowSpecialChars = regKey.GetValue("AllowRestrictedChars").ToString();
                    // Only a registry value that is neither empty nor 0 lets a name with special
                    // characters through.
                    if (strAllowSpecialChars == string.Empty || strAllowSpecialChars == "0")
                    {
                        Global.MsgBox(ParentForm, Global.GetString("SPECIALCHAR_ERROR"), MsgBoxType.Failure);
                        return false;
                    }
                }
                catch (Exception)
                {
                    Global.MsgBox(ParentForm, Global.GetString("SPECIALCHAR_ERROR"), MsgBoxType.Failure);
                    return false;
                }
            }

            // Reached both for names with no special characters and for names the registry setting
            // permits.
            Config.SetVariable(appPool, txtAppPool.Text);
            SC_Trace.Write(txtAppPool.Text + " to be created.");

            return true;
        }

        /// <summary>
        /// Refills the combo box with the pool names WebFunctions returns, using IIS 7 handling
        /// when Global.bIIS7 is set, and preselects the first entry; when the list is empty the
        /// text is not set.
        /// </summary>
        public static void PopulatePools(System.Windows.Forms.ComboBox cbSites)
        {
            cbSites.Items.Clear();

            WebFunctions webFunctions = new WebFunctions(Global.bIIS7);
            ArrayList arrSites = new ArrayList();

            arrSites = webFunctions.GetAppPools();

            for (int i = 0; i < arrSites.Count; i++)
            {
                cbSites.Items.Add(arrSites[i].ToString());
            }

            if (cbSites.Items.Count > 0)
            {
                cbSites.Text = cbSites.Items[0].ToString();
            }
        }

        /// <summary>
        /// Makes sure the Config variable named by passwordVariable holds an encrypted password for
        /// the account in useraccountVariable. If it is empty the user is prompted: leaving both
        /// fields blank returns false, invalid credentials show an error and prompt again by
        /// recursion, and valid ones are stored encrypted. If it is present it is decrypted to
        /// check that it is not blank.
        /// </summary>
        public static bool EnsurePassword(string useraccountVariable, string passwordVariable, Form ParentForm, Control Parent)
        {
            if (Config.VariableEmpty(passwordVariable))
            {
                SC_Trace.Write("Password not found, prompting user");
                UserCredentials uc = SignIn.Show(Parent, "Application pool account password required:", Config.GetVariable(useraccountVariable), true);
                if (string.IsNullOrEmpty(uc.UserName) && string.IsNullOrEmpty(uc.Password))
                {
                    return false;
                }
                else
                {
                    if (!uc.IsValid)
                    {
                        MsgBox.Show(ParentForm, Global.GetString("WEBSITE_INVALID_USER"), MsgBoxType.Failure);
                        return EnsurePassword(useraccountVariable, passwordVariable, ParentForm, Parent);
                    }
                    else
                    {
                        // The plaintext gets the marker PASSWORD in front before encryption, and
                        // the decrypt branch strips those eight characters, so a password abc is
                        // stored as the encryption of PASSWORDabc.
                        string pwd = "PASSWORD" + uc.Password;
                        string encryptedPwd = Encryption.Encrypt(pwd);
                        Config.SetVariable(passwordVariable, encryptedPwd);
                    }
                }
            }
            else
            {
                try
                {
                    // A CryptographicException is swallowed, so a value that cannot be decrypted
                    // stays stored and the method returns true.
                    string decryptPwd = Encryption.Decrypt(Config.GetVariable(passwordVariable));
                    if (decryptPwd.StartsWith("PASSWORD"))
                        decryptPwd = decryptPwd.Substring(8);

                    // A blank result, such as an encrypted bare marker, clears the variable and
                    // re-enters this method, which then takes the prompting branch.
                    if (string.IsNullOrEmpty(decryptPwd))
                    {
                        Config.SetVariable(passwordVariable, string.Empty);
                        EnsurePassword(useraccountVariable, passwordVariable, ParentForm, Parent);
                    }
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                }

            }

            return true;
        }

        /// <summary>
        /// Rejects an empty name, and rejects a name that matches, ignoring case, the pool of the
        /// site whose URL SharePoint.GetAdminSite returns. If looking up that pool throws, the
        /// exception is ignored and the name is accepted.
        /// </summary>
        public static bool ValidAppPool(string sAppPool, Form parentForm)
        {
            if (String.IsNullOrEmpty(sAppPool))
            {
                Global.MsgBox(parentForm, Global.GetString("WEBSITE_SF_APPPOOL_ERROR"), MsgBoxType.Failure);
                return false;
            }
            try
            {
                WebFunctions wFunc = new WebFunctions();
                // The admin site URL is mapped to an IIS site ID, which is converted to int before
                // that site's pool is read; an ID that is not numeric makes Convert.ToInt32 throw
                // into the empty catch.
                string strAppPool = wFunc.GetAppPoolId(Convert.ToInt32(wFunc.GetSiteIDfromURL(SourceCode.Install.Common.Classes.SharePoint.GetAdminSite())), "");

                if (sAppPool.Equals(strAppPool, StringComparison.OrdinalIgnoreCase))
                {
                    Global.MsgBox(parentForm, Global.GetString("WEBSITE_ADMINSF_APPPOOL_ERROR"), MsgBoxType.Failure);
                    return false;
                }
            }
            catch
            {
            }
            return true;
        }

        public static Microsoft.Web.Administration.ManagedPipelineMode GetPipeLineMode(string appPool)
        {
            // Here and in the methods below, WebFunctions runs in IIS 7 mode only when the IIS 7
            // management tools are installed.
            WebFunctions wFunc = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());
            Microsoft.Web.Administration.ManagedPipelineMode pMode = wFunc.GetPipeLineMode(appPool);

            return pMode;
        }

        public static string GetNetFrameworkVersion(string appPool)
        {
            WebFunctions wFunc = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());
            string frameworkVersion = wFunc.GetAppPoolNetFrameworkVersion(appPool);

            return frameworkVersion;
        }


        /// <summary>
        /// Passes only when WebFunctions reports Classic pipeline mode for the given name;
        /// otherwise it shows APPPOOL_PIPE_ERROR and returns false.
        /// </summary>
        public static bool ValidPipeLineMode(string site, Form ParentForm)
        {
            WebFunctions wf = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());

            //check pipelinemode
            if (!wf.IsAppPoolPipelineModeClassic(site))
            {
                SourceCode.SetupManager.Global.MsgBox(ParentForm, SourceCode.SetupManager.Global.GetString("APPPOOL_PIPE_ERROR"), MsgBoxType.Failure);
                return false;
            }

            return true;
        }

        public static bool ValidAuthenticationMode(string site, Form ParentForm)
        {
            var wf = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());
            // The pools container is opened through the ADSI IIS provider path and passed to
            // WebFunctions, which decides whether the identity is a predefined one; if it is not,
            // APPPOOL_AUTH_ERROR is shown.
            DirectoryEntry appPools = new DirectoryEntry("IIS://localhost/w3svc/AppPools");

            //check identitytype
            if (!wf.IsAppPoolUserPredefined(site, appPools))
            {
                SourceCode.SetupManager.Global.MsgBox(ParentForm, SourceCode.SetupManager.Global.GetString("APPPOOL_AUTH_ERROR"), MsgBoxType.Failure);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks every application in every IIS site through ServerManager and collects the paths
        /// of those whose pool name matches appPool, ignoring case, with leading and trailing
        /// slashes trimmed. For example /Designer becomes Designer and the root application /
        /// becomes an empty string.
        /// </summary>
        public static IEnumerable<string> GetVirtualDirectoriesForAppPool(string appPool)
        {
            WebFunctions wf = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());

            var vDirs = new System.Collections.Generic.List<string>();

            using (Microsoft.Web.Administration.ServerManager serverManager = new Microsoft.Web.Administration.ServerManager())
            {
                foreach (Microsoft.Web.Administration.Site site in serverManager.Sites)
                {
                    SourceCode.Install.Common.Classes.SC_Trace.Write("Checking site: {0}", site);
                    foreach (Microsoft.Web.Administration.Application application in site.Applications)
                    {
                        if (application.ApplicationPoolName.Equals(appPool, StringComparison.OrdinalIgnoreCase))
                        {
                            vDirs.Add(application.Path.Trim(new char[] { '/' }));
                        }
                    }
                }
                SourceCode.Install.Common.Classes.SC_Trace.Write("Done adding vdirs, count: {0}", vDirs.Count);
            }

            return vDirs;
        }

        /// <summary>
        /// Returns true as soon as one application on the pool is neither a root application nor
        /// listed in ignoredVdirs, and false otherwise. List.Contains compares strings
        /// case-sensitively, so an ignored entry must match the trimmed path's casing: designer
        /// does not exclude Designer.
        /// </summary>
        internal static bool VirtualDirectoriesAssociatedWithAppPool(string appPool, System.Collections.Generic.List<string> ignoredVdirs)
        {
            foreach (string vDir in GetVirtualDirectoriesForAppPool(appPool))
            {
                // Root applications come back as empty strings and never count as an association.
                if (String.IsNullOrEmpty(vDir.Trim(new char[] { '/' })))
                {
                    SourceCode.Install.Common.Classes.SC_Trace.Write("Skipped vdir: {0}", vDir);
                    continue;
                }

                if (!ignoredVdirs.Contains(vDir))
                {
                    SourceCode.Install.Common.Classes.SC_Trace.Write("Vdir not accepted: {0}", vDir);

                    return true;
                }
            }
            return false;
        }
        //http://blogs.technet.com/b/meamcs/archive/2011/09/08/getting-your-username-domain-or-workgroup.aspx
        public static string GetWellFormedDomainUser(string userName)
        {
            if (userName.Split(new char[] { '\\' }).Length > 1)
            {
                string format = "{0}@{1}";
                string user = userName.Split(new char[] { '\\' })[1];
                return string.Format(format, user, userName.Split(new char[] { '\\' })[0]);
            }
            else
            {
                return userName;
            }
        }

        /// <summary>
        /// Returns true when the account may be used. In a domain, and only when Domainusercheck is
        /// set, an identity built from the user@domain form must be in the built-in Administrators
        /// or Users role. Outside a domain, Global.CurrentWindowsPrincipal rather than userName is
        /// checked, and it must be an Administrator. Any exception, such as an identity that cannot
        /// be created, shows the not-admin message and returns false.
        /// </summary>
        public static bool IsUserDomainAdminOrUser(string userName, Form messageForm)
        {
            try
            {
                AppDomain myDomain = Thread.GetDomain();
                SC_Trace.Write("AppDomain: {0}", myDomain.FriendlyName);
                // This sets the principal policy for the whole current AppDomain, not just this
                // call; the domain branch checks an explicitly built principal instead.
                myDomain.SetPrincipalPolicy(PrincipalPolicy.NoPrincipal);

                var wellFormedUser = GetWellFormedDomainUser(userName);
                SC_Trace.Write("WellFormedUser: {0}", wellFormedUser);

                if (Network.IsInDomain())
                {
                    SC_Trace.Write("In domain");
                    if (Global.ProductConfig.Domainusercheck)
                    {
                        WindowsIdentity wiPrincipal = new WindowsIdentity(wellFormedUser);
                        WindowsPrincipal wpPrincipal = new WindowsPrincipal(wiPrincipal);

                        // Administrators is checked first only to pick the trace message; either
                        // role lets the user through.
                        if (wpPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
                        {
                            SC_Trace.Write("User in role: DA");
                        }
                        else if (wpPrincipal.IsInRole(WindowsBuiltInRole.User))
                        {
                            SC_Trace.Write("User in role DU");
                        }
                        else
                        {
                            Global.MsgBox(messageForm, Global.GetString("WELCOME_NOT_ADMIN_HEADING"), Global.GetString("WEBSITE_USER_NOT_ADMIN"), MessageBoxButtons.OK);
                            return false;
                        }
                    }
                    else
                    {
                        SC_Trace.Write("Domain user check skipped (as set in product.config).");
                    }
                }
                else
                {
                    SC_Trace.Write("Not in domain");
                    WindowsPrincipal principal = Global.CurrentWindowsPrincipal;
                    if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        Global.MsgBox(messageForm, Global.GetString("WELCOME_NOT_ADMIN_HEADING"), Global.GetString("WELCOME_NOT_ADMIN_USER"), MessageBoxButtons.OK);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Exception while trying to get AD user info: {0}", ex.ToString());
                Global.MsgBox(messageForm, Global.GetString("WELCOME_NOT_ADMIN_HEADING"), Global.GetString("WEBSITE_USER_NOT_ADMIN"), MessageBoxButtons.OK);
                return false;
            }

            return true;
        }
    }
}
