/*
 * Drives the choice of IIS bindings (URLs) for the Workspace, Designer and Runtime sites and
 * writes that choice into setup configuration variables. GetVariableBundle maps a panel to the set
 * of variable names for one site. DoUrlBinding or DoUpgradeBinding then build a SiteUrls dialog
 * from that bundle, and SetBindingVariables copies the selected non-SSL and SSL bindings, field
 * names, default URL and certificate values into Config. NeedsStsResolution compares the claim
 * issuer URIs in the host server database with the configured URLs to decide whether the
 * StsResolver dialog is needed, and SkipPanelForUpgrade also uses this result. The remaining
 * helpers fill the site list and validate site names.
 */
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.UI.Popups;
using System;
using System.Drawing;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using SourceCode.Install;
using Trace = SourceCode.Install.Common.Classes.SC_Trace;

namespace SourceCode.SetupManager.UI.Common
{
    /// <summary>
    ///     Helper class for dialogs that create and set URLs and SPNs for SmartForms sites.
    /// </summary>
    public static class Website
    {
        /// <summary>
        /// Builds the dialog without ever showing it, so the binding selection the dialog works out
        /// from the current configuration is what gets saved. The site name comes from the config
        /// variable named by the bundle, not from a caller argument.
        /// </summary>
        public static void DoUpgradeBinding(VariableBundle variableBundle, bool mustHaveDefault = false)
        {
            Trace.WriteIndent("Start set upgrade binding");
            var urlDialog = new SiteUrls(
                Config.GetVariable(variableBundle.SiteNameVariable),
                variableBundle.Template,
                variableBundle.NonSslVariable,
                variableBundle.SslVariable,
                variableBundle.FieldTypeId,
                variableBundle.DefaultUrlVariable,
                mustHaveDefault,
                customConfigFile: variableBundle.CustomConfigFile,
                customConfigFileXpath: variableBundle.CustomConfigFileXPath);

            // The dialog's SiteName is passed here, and the default flag is true only when the
            // dialog's binding list found a default.
            SetBindingVariables(
                variableBundle,
                urlDialog.SiteName,
                urlDialog.BindingInfoList.CurrentSelected,
                urlDialog.BindingInfoList.CurrentSelectedSSL,
                urlDialog.BindingInfoList.Default != null);
            Trace.WriteUnindent("End set upgrade binding");
        }

        /// <summary>
        /// Returns the variable names for one site panel, with arguments in VariableBundle
        /// constructor order: SSL URL, non-SSL URL, thumbprint, password, field type id, template,
        /// default URL, the non-SSL and SSL field-name variables, site name, config file and XPath.
        /// Any other panel value returns null.
        /// </summary>
        public static VariableBundle GetVariableBundle(SitePanels panel)
        {
            Trace.Write("Load variable bundle for: {0}", panel);

            switch (panel)
            {
                case SitePanels.Workspace:
                    // Unlike the Designer and Runtime bundles, this XPath prefixes each step with
                    // ns:.
                    return new VariableBundle(
                        "[K2SITEURL_SSL]",
                        "[K2SITEURL]",
                        "[SP_CERT_THUMBPRINT_WS]",
                        "[SP_GENERATE_CERT_PASS_WS]",
                        "EE44826F-FD7D-470B-BC60-80EDD0FFC09D",
                        "Web Service URL",
                        "[PRIMARY_WORKSPACE]",
                        "[WS_FIELDNAME]",
                        "[WS_FIELDNAME_SSL]",
                        "[K2SITENAME]",
                        "[INSTALLDIR]WorkSpace\\Site\\Web.config",
                        "ns:appSettings/ns:add[@key='WebServiceServerURL']/@value");

                case SitePanels.Designer:
                    return new VariableBundle(
                        "[K2SFSITEURL_SSL]",
                        "[K2SFSITEURL]",
                        "[SP_CERT_THUMBPRINT_DE]",
                        "[SP_GENERATE_CERT_PASS_DE]",
                        "34214DE3-C34F-430C-A547-EA60F7CEE448",
                        "SmartForms Designer",
                        "[PRIMARY_DESIGNER]",
                        "[DE_FIELDNAME]",
                        "[DE_FIELDNAME_SSL]",
                        "[K2SFSITENAME]",
                        "[INSTALLDIR]\\K2 smartforms Designer\\Web.Config",
                        "system.identityModel.services/federationConfiguration/wsFederation/@realm");

                case SitePanels.Runtime:
                    return new VariableBundle(
                        "[K2RUNTIMESITEURL_SSL]",
                        "[K2RUNTIMESITEURL]",
                        "[SP_CERT_THUMBPRINT_RT]",
                        "[SP_GENERATE_CERT_PASS_RT]",
                        "EC07ABC1-259D-40CE-9485-04EEB3E5DCF0",
                        "SmartForms Runtime",
                        "[PRIMARY_RUNTIME]",
                        "[RT_FIELDNAME]",
                        "[RT_FIELDNAME_SSL]",
                        "[K2RUNTIMESITENAME]",
                        "[INSTALLDIR]\\K2 smartforms Runtime\\Web.Config",
                        "system.identityModel.services/federationConfiguration/wsFederation/@realm");
            }

            return null;
        }

        /// <summary>
        ///     Populates the Sites dropdown
        /// </summary>
        /// <param name="cbSites">Combobox to fill</param>
        /// <param name="siteName">Current sitename.</param>
        /// <param name="rbExisting">Existing K2 site radio button object.</param>
        /// <returns></returns>
        public static System.Collections.ArrayList PopulateSites(ComboBox cbSites, string siteName, RadioButton rbExisting)
        {
            // Existing items are cleared first so repeated calls do not add duplicate entries.
            cbSites.Items.Clear();

            // The list is built by a WebFunctions created with the IIS 7 management tools flag,
            // and each site object is added through its ToString.
            var webfuncs = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());
            var siteList = webfuncs.GetWebsites();
            foreach (object site in siteList)
            {
                cbSites.Items.Add(site.ToString());
            }

            // The existence check uses a separate WebFunctions built with the parameterless
            // constructor.
            var iisfuncs = new WebFunctions();
            // When the current name already exists, the existing-site radio button is checked and
            // the name is put in the combo box; otherwise neither control is changed. The raw site
            // list is returned, not the combo box items.
            if (iisfuncs.SiteNameExists(siteName))
            {
                rbExisting.Checked = true;
                cbSites.Text = siteName;
            }

            return siteList;
        }

        /// <summary>
        ///     Set the global variables from the url dialog
        /// </summary>
        /// <param name="variableBundle"></param>
        /// <param name="siteName"></param>
        /// <param name="nonSslBinding">Non-SSL binding info.</param>
        /// <param name="sslBinding">SSL binding info.</param>
        /// <param name="isDefaultSelected">Default selected in bindings selection panel or not.</param>
        public static void SetBindingVariables(VariableBundle variableBundle, string siteName, BindingInfo nonSslBinding, BindingInfo sslBinding, bool isDefaultSelected)
        {
            Trace.Write("Set binding variables");
            Trace.Write("nonSslVariable: {0}", variableBundle.NonSslVariable);
            Trace.Write("sslVariable: {0}", variableBundle.SslVariable);
            Trace.Write("template: {0}", variableBundle.Template);

            // Non-SSL is written before SSL. Both calls write the default URL variable when their
            // binding is marked default, so if both are marked, the SSL binding's URL is the one
            // kept.
            SetVariablesForBinding(
                variableBundle.NonSslVariable,
                variableBundle.EnvironmentFieldNameNonSSLVariable,
                variableBundle.DefaultUrlVariable,
                nonSslBinding);

            SetVariablesForBinding(
                variableBundle.SslVariable,
                variableBundle.EnvironmentFieldNameSSLVariable,
                variableBundle.DefaultUrlVariable,
                sslBinding);

            // compensate fieldname counterpart for sites which only defines non-ssl or only defines ssl address
            if (String.IsNullOrEmpty(Config.GetVariable(variableBundle.EnvironmentFieldNameNonSSLVariable)))
            {
                // Derives the missing name from the SSL one. "Designer SSL" becomes "Designer",
                // and the double-space replace tidies names where SSL sat in the middle: "My SSL
                // Site" becomes "My Site".
                Config.SetVariable(
                    variableBundle.EnvironmentFieldNameNonSSLVariable,
                    Config.GetVariable(variableBundle.EnvironmentFieldNameSSLVariable).Replace("SSL", String.Empty).Replace("  ", " ").Trim());
            }

            // Checked after the fill above, so it sees the value just written; "Runtime" becomes
            // "Runtime SSL". If both names started empty, the non-SSL name stays empty and the SSL
            // name becomes " SSL".
            if (String.IsNullOrEmpty(Config.GetVariable(variableBundle.EnvironmentFieldNameSSLVariable)))
            {
                Config.SetVariable(
                    variableBundle.EnvironmentFieldNameSSLVariable,
                    Config.GetVariable(variableBundle.EnvironmentFieldNameNonSSLVariable) + " SSL");
            }

            // Next, if no default is selected, we need to clear the Primary/Default URLs.
            if (!isDefaultSelected)
            {
                Trace.Write("No defualt selected on bindings panel. Set Primary/Defualt URL to Empty.");
                // This runs after the per-binding writes, so it overrides any default URL they
                // stored.
                Config.SetVariable(variableBundle.DefaultUrlVariable, string.Empty);
            }

            // Setup thumbprint variables.
            if (sslBinding != null)
            {
                if (sslBinding.Existing)
                {
                    // For a binding that already exists on the site, the certificate thumbprint is
                    // read from IIS and the password variable is cleared.
                    Config.SetVariable(variableBundle.ThumprintVariable, IIS7WebFunctions.GetCertificateHashForBinding(siteName, sslBinding.Binding));
                    Config.SetVariable(variableBundle.PasswordVariable, string.Empty);
                }
                else
                {
                    Config.SetVariable(variableBundle.ThumprintVariable, string.Empty);
                    // For a new SSL binding the thumbprint is cleared and the password variable
                    // gets a fixed non-empty value, so EnsurePanelSkip no longer finds both of
                    // them empty.
                    Config.SetVariable(variableBundle.PasswordVariable, "CERTIFICATE_PASSWORD_PLACEHOLDER");
                }
            }
            else
            {
                // With no SSL binding, the thumbprint and password variables keep whatever values
                // they already had.
                Trace.Write("No ssl binding info. Variables not being set.");
            }
        }

        /// <summary>
        ///     Real "entry" point for URL binding popup.
        /// </summary>
        /// <param name="mustHaveDefault">If true, a default URL/SSL URL binding pair is always required.</param>
        /// <param name="parentForm">Parent form object.</param>
        /// <param name="variableBundle">Override variable bundle object to specify target site.</param>
        /// <param name="siteName">IIS site name.</param>
        /// <param name="alwaysShow">If true, always shows the dialog popup and does not skip it, if we can.</param>
        /// <param name="reservedPorts">List of ports reserved specifically for K2 site bindings.</param>
        public static void DoUrlBinding(Form parentForm, VariableBundle variableBundle, string siteName, bool mustHaveDefault, bool alwaysShow = false, System.Collections.Generic.List<int> reservedPorts = null)
        {
            Trace.Write("Start DoUrlBinding");
            Trace.Write("nonSslVariable: {0}", variableBundle.NonSslVariable);
            Trace.Write("sslVariable: {0}", variableBundle.SslVariable);
            Trace.Write("template: {0}", variableBundle.Template);

            if (alwaysShow)
            {
                // The busy window is opened here only when the dialog is forced; the StopBusy and
                // ShowBusy calls below pair around each modal dialog.
                Global_Setup.ShowBusy(parentForm, "K2 Setup Manager", "Retrieving bindings. Please wait.");
            }

            // Note that the dialog checks if current selected is null. If it is, it sets either Default or FirstItem. It'll always have a selected property set.
            var urlDialog = new SiteUrls(siteName, variableBundle.Template, variableBundle.NonSslVariable, variableBundle.SslVariable, variableBundle.FieldTypeId, variableBundle.DefaultUrlVariable, mustHaveDefault, reservedPorts: reservedPorts, customConfigFile: variableBundle.CustomConfigFile, customConfigFileXpath: variableBundle.CustomConfigFileXPath) { Location = parentForm.Location + new Size(0, 48) };

            // Gets a string for the bundle's config file and XPath. When that string is null or
            // empty, the host comparison below is skipped and host stays true.
            var siteHasCustomFields = SiteUrls.GetConfigFileURL(variableBundle.CustomConfigFile, variableBundle.CustomConfigFileXPath);

            // A new site never counts as having multiple bindings, however many entries the list
            // holds.
            var multipleBindings = urlDialog.BindingInfoList.Count > 1 && !urlDialog.NewSite;
            Trace.Write("Has multiple bindings, but not a new site: {0}", multipleBindings);

            var noBindingSelected = urlDialog.BindingInfoList.CurrentSelected == null && urlDialog.BindingInfoList.CurrentSelectedSSL == null;
            Trace.Write("No binding selected currently: {0}", noBindingSelected);

            // A default counts as missing only when neither the binding list nor the dialog's
            // DefaultFieldUrl supplies one.
            var noDefaultSelected = urlDialog.BindingInfoList.Default == null && string.IsNullOrEmpty(urlDialog.DefaultFieldUrl);
            Trace.Write("Nothing selected as default and no default found in environment library: {0}", noDefaultSelected);

            var noDefaultAndMustHaveDefault = urlDialog.BindingInfoList.Default == null && urlDialog.BindingInfoList.MustHaveDefault;
            Trace.Write("No default selected, site set to MUST have default: {0}", noDefaultAndMustHaveDefault);

            // This is queried against the IIS site itself, whatever the dialog has selected.
            var hasWildcardHost = IIS7WebFunctions.SiteHasWildcardBindingWithNoHostheader(siteName);
            Trace.Write("Wildcard binding with no header: {0}", hasWildcardHost);

            // Check if we can skip url page because the host name is ok, or should be ok
            var host = true;
            if (!String.IsNullOrEmpty(siteHasCustomFields))
            {
                // The config value must equal, ignoring case, either the selected non-SSL binding
                // or the selected SSL binding. A null selection is compared as an empty string, so
                // it never matches the non-empty value that reaches this line.
                host = siteHasCustomFields.EqualsIgnoreCase(urlDialog.BindingInfoList.CurrentSelected != null ? urlDialog.BindingInfoList.CurrentSelected.Binding : String.Empty) || siteHasCustomFields.EqualsIgnoreCase(urlDialog.BindingInfoList.CurrentSelectedSSL != null ? urlDialog.BindingInfoList.CurrentSelectedSSL.Binding : String.Empty);
                Trace.Write("Custom changes made: {0}", !host);
            }

            // Computed before SetBindingVariables runs, so it reflects the URL variables as they
            // stood before this dialog.
            var stsResolveRequired = NeedsStsResolution();
            Trace.Write("Needs STS Resolution: {0}", stsResolveRequired);

            // Show it if something has changed, else skip for upgrade
            var showPopup = alwaysShow || multipleBindings || noBindingSelected || noDefaultSelected || noDefaultAndMustHaveDefault || hasWildcardHost || !host || stsResolveRequired;
            // Any one condition forces the dialog. With alwaysShow false, a site with a single
            // selected default binding that matches its config value, no wildcard binding and a
            // resolvable STS skips it.
            Trace.Write("Show popup: {0}", showPopup);
            if (showPopup)
            {
                Global_Setup.StopBusy(parentForm);
                // ShowDialog blocks until the user closes the dialog, and its selection is then
                // read below.
                urlDialog.ShowDialog(parentForm);
                Global_Setup.ShowBusy(parentForm);
            }

            // Setup the global variables
            SetBindingVariables(variableBundle, siteName, urlDialog.BindingInfoList.CurrentSelected, urlDialog.BindingInfoList.CurrentSelectedSSL, urlDialog.BindingInfoList.Default != null);

            if (showPopup)
            {
                Global_Setup.StopBusy(parentForm);
                // The STS check runs after the variables are saved because NeedsStsResolution
                // reads [K2SITEURL] and [K2SITEURL_SSL], which SetBindingVariables writes when the
                // bundle is the Workspace one. It is reached only when the URL dialog was shown.
                ShowStsResolver(parentForm);
                Global_Setup.ShowBusy(parentForm);
            }

            // This closes the busy window whichever path was taken. The dialog is disposed
            // explicitly because a form shown with ShowDialog is not disposed when it closes.
            Global_Setup.StopBusy(parentForm);
            urlDialog.Dispose();
        }

        /// <summary>
        /// Re-runs the issuer check and shows the modal StsResolver, offset 48 pixels below the
        /// parent's location, only when no match is found.
        /// </summary>
        public static void ShowStsResolver(Form parentForm)
        {
            if (NeedsStsResolution())
            {
                var stsResolver = new StsResolver { Location = parentForm.Location + new Size(0, 48) };
                stsResolver.ShowDialog(parentForm);
                stsResolver.Dispose();
            }
        }

        /// <summary>
        /// Returns false when the host server's [Identity].[ClaimIssuer] table has no rows, or when
        /// any non-blank issuer URI, after Helper.RemoveAbsolutePathFromUri, equals a target URL
        /// ignoring case; otherwise it returns true. If [STS_ISSUER_URL] is set, it is the only
        /// target; if not, [K2SITEURL] and [K2SITEURL_SSL] are.
        /// </summary>
        public static bool NeedsStsResolution()
        {
            Trace.WriteIndent("Start Check if STS resolution can be completed");
            var needsResolution = true;
            var urlResult = DBQuery.RunQuery(
                "SELECT [Uri] FROM [Identity].[ClaimIssuer]",
                Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"),
                true);

            // With no rows the result is false at once. A table whose rows are all blank ends as
            // true instead, because every row is skipped and needsResolution keeps its initial
            // value.
            if (urlResult.Count == 0)
            {
                needsResolution = false;
            }
            else
            {
                // Check if STS URL is set
                var k2SiteUrl = Config.GetVariable("[K2SITEURL]");
                var k2SiteUrlSSL = Config.GetVariable("[K2SITEURL_SSL]");
                var stsIssuerUrl = Config.GetVariable("[STS_ISSUER_URL]");

                Trace.Write("k2SiteUrl: {0}", k2SiteUrl);
                Trace.Write("k2SiteUrlSSL: {0}", k2SiteUrlSSL);

                foreach (var result in urlResult)
                {
                    var uriString = result[0].Value;

                    if (string.IsNullOrEmpty(uriString))
                    {
                        Trace.Write("STS URL is blank, will not be added");
                        continue;
                    }

                    var uri = Helper.RemoveAbsolutePathFromUri(uriString);
                    Trace.Write("Current issuer: {0}", uri);

                    // Once an issuer URL is preselected, the site URLs are ignored, and rows are
                    // compared only against [STS_ISSUER_URL].
                    if (!Config.VariableEmpty("[STS_ISSUER_URL]"))
                    {
                        if (uri.Equals(stsIssuerUrl, StringComparison.OrdinalIgnoreCase))
                        {
                            Trace.Write("Found preselected STS resolver: {0}", stsIssuerUrl);
                            needsResolution = false;
                            break;
                        }
                    }
                    else if (uri.Equals(k2SiteUrl, StringComparison.OrdinalIgnoreCase) ||
                        uri.Equals(k2SiteUrlSSL, StringComparison.OrdinalIgnoreCase))
                    {
                        Trace.WriteIndent("Found matching issuer.");
                        needsResolution = false;
                        break;
                    }
                }
            }

            Trace.WriteUnindent("End Check if STS resolution can be completed: Needs Resolution {0}", needsResolution);
            return needsResolution;
        }

        /// <summary>
        /// Avoid this panel if its an upgrade - 4.7+ and URLS are in the env library
        /// </summary>
        /// <returns>True if the panel should be skipped for upgrade.</returns>
        public static bool SkipPanelForUpgrade()
        {
            var version = new Version("4.12060.1580.0");
            // A Premium licence raises the version threshold the previous install must reach.
            if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Premium)))
            {
                version = new Version("4.12165.1615.0");
            }

            try
            {
                // Only in-place upgrades can skip the panel; any other install type falls through
                // to false.
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.InPlaceUpgrade)
                {
                    var prevInstalledProductVersion = Config.GetVariable("[PREVIOUS_INSTALLED_VERSION]");
                    // An empty or malformed previous version makes the Version constructor throw,
                    // and the catch logs it and shows the panel. Example: 4.12100.0.0 is at or
                    // above the non-Premium threshold, so the panel is skipped unless STS still
                    // needs resolving; with Premium it is below the threshold and the panel is
                    // shown.
                    var upgradeVersion = new Version(prevInstalledProductVersion);
                    Trace.Write("expectedVersion: {0}", version.ToString());
                    Trace.Write("version: {0}", upgradeVersion.ToString());

                    if (upgradeVersion >= version)
                    {
                        // Even at or above the threshold, an unresolved issuer keeps the panel so
                        // the resolver screen can be reached.
                        if (NeedsStsResolution())
                        {
                            Trace.Write("STS cannot be resolved, needs to show the STS resolution screen");
                            return false;
                        }

                        Trace.Write("Skip panel for upgrade.");
                        return true;
                    }

                    Trace.Write("Do not skip panel for upgrade.");
                }
            }
            catch (Exception ex)
            {
                Trace.Write("Exception detecting panel skip: {0}", ex.ToString());
            }

            Trace.Write("Do not skip panel for upgrade.");
            return false;
        }

        public static bool ValidAuthenticationMode(Form parentForm, ComboBox cbSites)
        {
            var webfuncs = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());

            // Get parent web path in metabase & check if anonymous access is enabled
            if (SC_WindowsFunctions.IsIIS7ManagementToolsInstalled())
            {
                // The site is checked only when the IIS 7 management tools are present. The
                // metabase path is built from the site ID of the name in the combo box, and
                // enabled anonymous access fails with a message.
                var entry = new System.DirectoryServices.DirectoryEntry("IIS://localhost/W3SVC/" + webfuncs.GetSiteID(cbSites.Text) + "/Root");

                if (webfuncs.IsSiteAnonomousAuth(entry, cbSites.Text))
                {
                    Global.MsgBox(parentForm, Global.GetString("WEBSITE_AUTH_ERROR"), MsgBoxType.Failure);
                    return false;
                }
            }

            return true;
        }

        public static bool ValidSiteName(string sSiteName, Form parentForm, ComboBox cbSites)
        {
            Trace.Write("Check if site name is valid");
            Trace.Write("sSiteName: {0}", sSiteName);

            var webfunc = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());
            // A name not yet present in IIS is always accepted.
            if (!webfunc.SiteNameExists(sSiteName))
            {
                return true;
            }

            // An existing name passes only when not creating a new site and its authentication
            // check passes. When a new site is being created, ValidAuthenticationMode is not
            // called, no message is shown, and false is returned.
            if (!Global.bNewSite && ValidAuthenticationMode(parentForm, cbSites))
            {
                return true;
            }

            return false;
        }

        internal static void EnsurePanelSkip(VariableBundle variableBundle)
        {
            // Re-runs the silent binding step when any of three groups is empty: both field names,
            // the default URL, or both the certificate password and thumbprint.
            if ((Config.VariableEmpty(variableBundle.EnvironmentFieldNameSSLVariable) && Config.VariableEmpty(variableBundle.EnvironmentFieldNameNonSSLVariable))
                || Config.VariableEmpty(variableBundle.DefaultUrlVariable)
                || (Config.VariableEmpty(variableBundle.PasswordVariable) && Config.VariableEmpty(variableBundle.ThumprintVariable)))
            {
                DoUpgradeBinding(variableBundle, mustHaveDefault: false);

                // Runs only after the binding step, and only when the runtime primary variable is
                // empty while the designer one is set.
                if (Config.VariableEmpty("[PRIMARY_RUNTIME]") && !Config.VariableEmpty("[PRIMARY_DESIGNER]"))
                {
                    Trace.Write("No primary runtime site set yet, setting runtime = designer");
                    Config.SetVariable("[PRIMARY_RUNTIME]", "[PRIMARY_DESIGNER]");
                }
            }
        }

        private static void SetVariablesForBinding(string bindingVariable, string environmentFieldVariable, string defaultVariable, BindingInfo info)
        {
            Trace.Write("Set binding variable");
            // A null binding clears the URL and field-name variables but leaves the default URL
            // variable untouched.
            if (info != null)
            {
                Config.SetVariable(bindingVariable, info.Binding);
                // A space is put before SSL, so "RuntimeSSL" becomes "Runtime SSL", the same form
                // as the " SSL" suffix that SetBindingVariables adds.
                Config.SetVariable(environmentFieldVariable, info.FieldName.Replace("RuntimeSSL", "Runtime SSL").Replace("DesignerSSL", "Designer SSL"));

                if (info.Default)
                {
                    Config.SetVariable(defaultVariable, info.Binding);
                }
            }
            else
            {
                Config.SetVariable(bindingVariable, string.Empty);
                Config.SetVariable(environmentFieldVariable, string.Empty);
            }
        }

        /// <summary>
        ///     Checks whether or not the new name of the site being created contains any unsupported special characters.
        /// </summary>
        /// <param name="txtSite"></param>
        /// <param name="ParentForm"></param>
        /// <returns></returns>
        public static bool CheckSpecialCharacters(TextBox txtSite, Form ParentForm)
        {
            Trace.Write("Check if new site name contains any special characters");
            var r = new Regex(@"([@|/|$||\\|,|+|=|;|[|]|]|:|<|>|\*|\?|&|"")");
            if (r.IsMatch(txtSite.Text))
            {
                Trace.Write("Special characters found in new site name");
                // The AllowRestrictedChars value under the HTTP service parameters decides whether
                // the matched characters are accepted: empty or "0" rejects, and any other value
                // accepts. A missing key also throws inside the try and ends in the same error.
                var reg = Registry.LocalMachine.OpenSubKey("System\\CurrentControlSet\\services\\HTTP\\Parameters");
                try
                {
                    Trace.Write("Check to see if special characters are allowed");
                    var chars = reg.GetValue("AllowRestrictedChars").ToString();
                    if (string.IsNullOrEmpty(chars) || chars == "0")
                    {
                        Trace.Write("Special characters not allowed in sitename");
                        Global.MsgBox(ParentForm, Global.GetString("SITE_SPECIAL_ERROR"), MsgBoxType.Failure);
                        return false;
                    }
                }
                catch (Exception) // If the AllowRestricterChar value doesnt exist, we should catch it here.
                {
                    Global.MsgBox(ParentForm, Global.GetString("SITE_SPECIAL_ERROR"), MsgBoxType.Failure);
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Immutable set of configuration variable names, plus one config file path and XPath, that
    /// tells the binding code where one site's URLs, field names, default URL and certificate
    /// settings are read and written. It holds names, not values.
    /// </summary>
    public class VariableBundle
    {
        // Environment field variables
        public readonly string DefaultUrlVariable;
        public readonly string EnvironmentFieldNameNonSSLVariable;
        public readonly string EnvironmentFieldNameSSLVariable;
        public readonly string FieldTypeId;
        public readonly string NonSslVariable;
        public readonly string PasswordVariable;
        public readonly string SiteNameVariable;
        public readonly string SslVariable;
        public readonly string Template;    // actually 'header'
        public readonly string ThumprintVariable;
        public readonly string CustomConfigFile;
        public readonly string CustomConfigFileXPath;

        /// <summary>
        /// Parameter order differs from field order: the SSL variable comes before the non-SSL one,
        /// and thumbprint and password precede field type id and template, so positional calls must
        /// follow this order exactly.
        /// </summary>
        public VariableBundle(string sslVariable, string nonSslVariable, string thumbPrintVariable, 
            string passwordVariable, string fieldTypeId, string template, string defaultUrlVariable, 
            string environmentFieldNameNonSSLVariable, string environmentFieldNameSSLVariable,
            string siteNameVariable, string customConfigFile, string customConfigFileXpath)
        {
            SslVariable = sslVariable;
            NonSslVariable = nonSslVariable;
            ThumprintVariable = thumbPrintVariable;
            PasswordVariable = passwordVariable;
            Template = template;
            FieldTypeId = fieldTypeId;
            DefaultUrlVariable = defaultUrlVariable;
            EnvironmentFieldNameNonSSLVariable = environmentFieldNameNonSSLVariable;
            EnvironmentFieldNameSSLVariable = environmentFieldNameSSLVariable;
            SiteNameVariable = siteNameVariable;
            CustomConfigFile = customConfigFile;
            CustomConfigFileXPath = customConfigFileXpath;
        }
    }
}
