/*
 * Runs one wizard panel that picks the web site for a workspace: an existing IIS site, a new named
 * site, or only a site URL. On load, LocalizePanel fills the controls from Config variables and
 * ActivatePanel runs. During an upgrade, ActivatePanel may hide the panel when the URL in the
 * custom config file still matches the stored URLs and the stored app pool exists. Otherwise it
 * lays out the controls through LocalizePanel, WorkspaceSiteInfo and RbCheckedChanged. FinishPanel
 * validates the choice and writes the site name, URLs, cluster flag, app pool, credentials and
 * connection strings back into Config, returning false to keep the user here. The private flags
 * carry state between activations and finishes.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Panels;
using SourceCode.SetupManager.UI.Common;
using SourceCode.SetupManager.UI.Controls;
using Trace = SourceCode.Install.Common.Classes.SC_Trace;


#endregion

namespace SourceCode.SetupManager.UI.Panels
{
    public class WebsitePanel : ContentBasePanel
    {
        /// <summary>
        /// Variable bundle for the workspace site. It is passed to Website.DoUrlBinding, and
        /// ActivatePanel uses its custom config file, XPath, SSL and non-SSL variable names and
        /// field type for the skip test.
        /// </summary>
        private readonly VariableBundle _variableBundle = Website.GetVariableBundle(SitePanels.Workspace);
        /// <summary>
        /// Set when the user opens the bindings dialog through bindingInfo. FinishPanel then does
        /// not open that dialog again by itself.
        /// </summary>
        private bool _bindingPanelShown;
        /// <summary>
        /// Set the first time ActivatePanel shows the panel. After that the upgrade skip is not
        /// taken again, so coming back to this panel keeps it visible.
        /// </summary>
        private bool _doNotSkip;
        /// <summary>
        /// Mirrors cbCluster. LocalizePanel sets it from [IS_CLUSTERED_WS] and
        /// checkBox1_CheckedChanged keeps it in step. FinishPanel empties [LBSITENAME] only when
        /// both this field and the checkbox are false.
        /// </summary>
        private bool _isCluster = true;
        /// <summary>
        /// Last new site name that Website.ValidSiteName accepted. FinishPanel revalidates only
        /// when txtSite differs from it, and RbCheckedChanged puts it back into txtSite when the
        /// user returns to the new-site option.
        /// </summary>
        private string _newsite = string.Empty;
        /// <summary>
        /// Set by the first FinishPanel that gets past the logon check. Later finishes then leave
        /// [K2APPPOOL] alone, and LocalizePanel stops forcing the new-site option.
        /// </summary>
        private bool _panelShown;
        private IContainer components;
        private Label lblCL;
        private Label lblExisting;
        private Label lblSiteUrl;
        private Label lblURL;
        private Label lblWebsites;
        private RadioButton rbExisting;
        private RadioButton rbNew;
        private TextBox txtSite;
        private TextBox txtSiteURL;
        private CheckBox cbCluster;
        private ImageButton.ImageButton btnRefresh;
        private ComboBox cbSites;
        private Panel panel1;
        private UserLogon WebUserLogon;
        private ImageButton.ImageButton bindingInfo;
        public WebsitePanel()
        {
            InitializeComponent();
        }


        /// <summary>
        ///     Checks whether the user can proceed to the Next Panel.
        /// </summary>
        /// <returns>true if the panel is valid and the next panel can be shown, false if not</returns>
        public override bool FinishPanel()
        {
            Trace.WriteIndent("Start Website Panel Finish");
            // Cleared on every finish; only the new-site branch sets it again, once the name is
            // non-empty.
            Global.bNewSite = false;
            DialogShown = true;
            var webFunctions = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());

            // Set Site name: 
            if (cbSites.Visible && cbSites.Enabled && rbExisting.Checked)
            {
                // Existing-site branch. It needs the combo visible and enabled and rbExisting
                // checked. If writing the variable throws, the error is logged and the finish
                // continues.
                Trace.Write("Using Existing site");
                try
                {
                    Config.SetVariable("[K2SITENAME]", cbSites.Text);
                }
                catch
                {
                    SourceCodeLog.LogMsg(ToString(), "Unable to get site Name", SourceCodeLog.MSG_ID.ERROR);
                }
            }
            else if (rbNew.Checked && txtSite.Visible)
            {
                Trace.Write("Create / Update Site");

                // An empty new-site name shows a message and keeps the user on the panel.
                if (string.IsNullOrEmpty(txtSite.Text))
                {
                    Global.MsgBox(ParentForm, string.Empty,
                        Global.GetString("WEBSITE_SITEEMPTY"), MessageBoxButtons.OK);

                    return false;
                }

                Global.bNewSite = true;

                // A name already accepted is not checked again. For example, if "SiteA" was
                // accepted earlier and is unchanged, no check runs; if it is edited to "SiteB",
                // the new name is checked, and a rejection blocks the finish.
                if (txtSite.Visible && !_newsite.Equals(txtSite.Text))
                {
                    if (Website.ValidSiteName(txtSite.Text, ParentForm, cbSites))
                    {
                        _newsite = txtSite.Text;
                    }
                    else
                    {
                        Global.MsgBox(ParentForm, string.Empty,
                            Global.GetString("WEBSITE_SITEEXISTS"), MessageBoxButtons.OK);

                        return false;
                    }
                }
            }
            else
            {
                Trace.Write("URL Only");

                //validate url
                if (!ValidURL(txtSiteURL.Text))
                {
                    Trace.Write("Not a valid url");

                    Global.MsgBox(ParentForm, string.Empty, Global.GetString("WEBSITEURL_ERROR"), MessageBoxButtons.OK);

                    return false;
                }

                Trace.Write("Url valid");

                if (txtSiteURL.Text.Trim().Equals("http://localhost", StringComparison.OrdinalIgnoreCase) ||
                    txtSiteURL.Text.Trim().Equals("https://localhost", StringComparison.OrdinalIgnoreCase) ||
                    txtSiteURL.Text.Trim().StartsWith("http://localhost/", StringComparison.OrdinalIgnoreCase) ||
                    txtSiteURL.Text.Trim().StartsWith("https://localhost/", StringComparison.OrdinalIgnoreCase) ||
                    txtSiteURL.Text.Trim().StartsWith("http://localhost:", StringComparison.OrdinalIgnoreCase) ||
                    txtSiteURL.Text.Trim().StartsWith("https://localhost:", StringComparison.OrdinalIgnoreCase))
                {
                    Config.SetVariable("[K2SITEURL]",
                        txtSiteURL.Text.Trim().ToLower().Replace("localhost", Dns.GetHostName()));
                    txtSiteURL.Text = Config.GetVariable("[K2SITEURL]");
                }

                // In URL-only mode, the typed URL also becomes the load-balanced site name.
                Config.SetVariable("[LBSITENAME]", txtSiteURL.Text);
            }

            if (rbNew.Checked)
            {
                // The special-character check runs for a new site in every branch, after the name
                // checks above.
                if (!Website.CheckSpecialCharacters(txtSite, ParentForm))
                    return false;

                Config.SetVariable("[K2SITENAME]", txtSite.Text);
                SourceCodeLog.LogMsg(ToString(), txtSite.Text + " to be created.", SourceCodeLog.MSG_ID.INFO);
            }

            if (txtSiteURL.Enabled && txtSiteURL.Visible)
            {
                // Whenever the URL box is editable and shown, its text overrides [LBSITENAME].
                Config.SetVariable("[LBSITENAME]", txtSiteURL.Text);
            }

            if (!_isCluster && !cbCluster.Checked)
            {
                // Non-clustered means no separate load-balanced name. The step near the end that
                // copies [K2SITEURL] or [K2SITEURL_SSL] can fill it again.
                Config.SetVariable("[LBSITENAME]", "");
            }


            // Validate Logon
            if (WebUserLogon.Visible && !CheckWebUserLogon())
            {
                // The logon is checked only when its control is shown. On success
                // CheckWebUserLogon also stores [WORKSUSER] and [WORKSPASS].
                return false;
            }

            if (txtSite.Visible && (string.IsNullOrEmpty(Config.GetVariable("[K2SITENAME]")) || rbNew.Checked))
            {
                // Rewrites the site name from the text box when nothing is stored yet or a new
                // site was chosen.
                Config.SetVariable("[K2SITENAME]", txtSite.Text);
            }

            if (DialogLevel == UILEVEL.SIMPLE)
            {
                // At SIMPLE level the URL box alone drives both the site URL and the load-balanced
                // name.
                Config.SetVariable("[K2SITEURL]", txtSiteURL.Text);
                Config.SetVariable("[LBSITENAME]", txtSiteURL.Text);
            }

            if (WebUserLogon.Visible)
            {
                // For COMPLETE or CLOUD installs, this block and the next two store the same logon
                // as the admin account, the service account and the share account. Each block
                // repeats the visibility and install-type test.
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.COMPLETE ||
                    Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.CLOUD)
                {
                    Global.bAdminUserChanged = true;
                    Config.SetVariable("[ADMINUSER]", Global.EnsureDomain(ParentForm, WebUserLogon.User));
                    Config.SetVariable("[ADMINPASS]", WebUserLogon.Password);
                    Global.sAdminUser = Config.GetVariable("[ADMINUSER]");
                    Global.sAdminPass = Config.GetVariable("[ADMINPASS]");

                    if (Global.UType == Network.UserManagerType.SQLONLY)
                    {
                        // With a SQL-only user manager, the connection strings carry an explicit
                        // user ID and the value that Encryption.Decrypt returns for the logon
                        // password. Otherwise they use integrated security with no credentials.
                        // Config.ReplaceVars fills in the bracketed host, port and user
                        // placeholders.
                        string pass = Encryption.Decrypt(WebUserLogon.Password);
                        Config.SetVariable("[K2HOSTCONNECTIONSTRING]",
                            Config.ReplaceVars(
                                "Integrated=False;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;SecurityLabelName=K2SQL;Host=[LBHOSTSERVERNAME];Port=[HOSTSERVERPORT];UserID=[ADMINUSER];Password=" +
                                pass));
                        Config.SetVariable("[K2WFCONNECTIONSTRING]",
                            Config.ReplaceVars(
                                "Integrated=False;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;SecurityLabelName=K2SQL;Host=[LBHOSTSERVERNAME];Port=[WORKFLOWSERVERPORT];UserID=[ADMINUSER];Password=" +
                                pass));
                    }
                    else
                    {
                        Config.SetVariable("[K2HOSTCONNECTIONSTRING]",
                            Config.ReplaceVars(
                                "Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;Host=[LBHOSTSERVERNAME];Port=[HOSTSERVERPORT]"));
                        Config.SetVariable("[K2WFCONNECTIONSTRING]",
                            Config.ReplaceVars(
                                "Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;Host=[LBHOSTSERVERNAME];Port=[WORKFLOWSERVERPORT]"));
                    }

                }
            }
            if (WebUserLogon.Visible)
            {
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.COMPLETE ||
                    Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.CLOUD)
                {
                    Global.bServiceUserChanged = true;
                    Config.SetVariable("[USERSNAME]", Global.EnsureDomain(ParentForm, WebUserLogon.User));
                    Config.SetVariable("[USERSPASS]", WebUserLogon.Password);
                    Global.sServUser = Config.GetVariable("[USERSNAME]");
                    Global.sServPass = Config.GetVariable("[USERSPASS]");
                }
            }

            if (WebUserLogon.Visible)
            {
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.COMPLETE ||
                    Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.CLOUD)
                {
                    Global.bSharepointUserChanged = true;
                    Global.bXML_SHAREPOOLUserChanged = true;
                    Config.SetVariable("[XML_SHAREUSER]", Global.EnsureDomain(ParentForm, WebUserLogon.User));
                    Config.SetVariable("[SHAREPASS]", WebUserLogon.Password);
                }
            }



            if (WebUserLogon.Visible)
            {
                // Stores the name returned by UserAccounts.GetValidUser for the domain-qualified
                // logon user.
                Config.SetVariable("[FULLUSERSNAME]",
                    UserAccounts.GetValidUser(Global.EnsureDomain(ParentForm, WebUserLogon.User)));
            }

            //IIS7
            if ((string.IsNullOrEmpty(Config.GetVariable("[K2APPPOOL]")) ||
                 webFunctions.SiteNameExists(Config.GetVariable("[K2SITENAME]")) || rbNew.Checked) && !_panelShown)
            {
                // The app pool is chosen only before the first finish, and only when [K2APPPOOL]
                // is empty, the site exists or a new site is requested. A new site always uses
                // Global.sProductType. An existing site reads its pool from IIS through its site
                // ID, and any exception falls back to sProductType. If the site is not found, the
                // variable stays as it was.
                if (!rbNew.Checked)
                {
                    try
                    {
                        if (webFunctions.SiteNameExists(Config.GetVariable("[K2SITENAME]")))
                        {
                            Config.SetVariable("[K2APPPOOL]",
                                webFunctions.GetAppPoolId(
                                    Convert.ToInt32(webFunctions.GetSiteID(Config.GetVariable("[K2SITENAME]"))),
                                    string.Empty));
                        }
                    }
                    catch
                    {
                        Config.SetVariable("[K2APPPOOL]", Global.sProductType);
                    }
                }
                else
                {
                    Config.SetVariable("[K2APPPOOL]", Global.sProductType);
                }

            }

            //If the password is provided - then the app pool password is changed
            Global.bAppPoolUserChanged = !string.IsNullOrEmpty(WebUserLogon.Password);
            // Any non-empty password counts as an app pool credential change, even when it matches
            // the stored one.
            Trace.Write("App pool user changed: {0}", Global.bAppPoolUserChanged);

            if (string.IsNullOrEmpty(Config.GetVariable("[XML_SHAREPOOL]")))
            {
                // A default share pool name is written only when none is set.
                Config.SetVariable("[XML_SHAREPOOL]", "CALRELIO for SharePoint");
            }

            if (!_panelShown)
            {
                _panelShown = true;
            }

            // LocalizePanel saved the site name in [PREVK2SITENAME]. Clearing it here when the
            // name is unchanged leaves it non-empty only after a rename.
            if (Config.GetVariable("[PREVK2SITENAME]").Equals(Config.GetVariable("[K2SITENAME]")))
            {
                Config.SetVariable("[PREVK2SITENAME]", string.Empty);
            }

            // Opens the URL binding dialog automatically unless the user already opened it with
            // the bindings button.
            if (Global.AnyComponentPresent("WORKSPACE") && !_bindingPanelShown)
                Website.DoUrlBinding(ParentForm, _variableBundle, Config.GetVariable("[K2SITENAME]"), true, false);

            if (!Config.VariableEmpty("[K2SITEURL]"))
            {
                // The load-balanced name ends as [K2SITEURL], or the SSL URL when that is empty.
                // When both are empty, it keeps its earlier value.
                Config.SetVariable("[LBSITENAME]", Config.GetVariable("[K2SITEURL]"));
            }
            else if (!Config.VariableEmpty("[K2SITEURL_SSL]"))
            {
                Config.SetVariable("[LBSITENAME]", Config.GetVariable("[K2SITEURL_SSL]"));
            }



            // Saved so that LocalizePanel restores the checkbox on the next visit instead of
            // deriving it again.
            Config.SetVariable("[IS_CLUSTERED_WS]", cbCluster.Checked);

            Trace.WriteUnindent("End Website Panel Finish");

            return true;
        }

        private bool CheckWebUserLogon()
        {
            // The logon must pass its own validation and the AppPool account check. Only then are
            // the workspace credentials stored, with the domain added by Global.EnsureDomain.
            if (!WebUserLogon.ValidateUser())
            {
                Trace.Write("Invalid user");

                return false;
            }

            if (!AppPool.IsUserDomainAdminOrUser(WebUserLogon.User, ParentForm))
                return false;

            Config.SetVariable("[WORKSUSER]", Global.EnsureDomain(ParentForm, WebUserLogon.User));
            Config.SetVariable("[WORKSPASS]", WebUserLogon.Password);
            return true;
        }


        /// <summary>
        ///     This function should detect if the panel
        ///     needs to be SKIPPED or NOT for optimum
        ///     wizard user experience
        /// </summary>
        public override void ActivatePanel()
        {
            //SkipPanel, would be a method of skipping panels for the optimum wizard user experience.
            if (Common.Website.SkipPanelForUpgrade())
            {
                // Upgrade path. The preserve flags are set here and reset to false below whenever
                // the panel is actually shown.
                Config.SetVariable("[PRESERVE_CLAIMS_WS]", true);
                Config.SetVariable("[PRESERVE_ENVIRONMENTFIELDS_WS]", true);

                // Fills the primary workspace URL only if it is unset: first the default field for
                // the bundle's field type, then [K2SITEURL].
                if (Config.VariableEmpty("[PRIMARY_WORKSPACE]"))
                {
                    var primaryUrl = Popups.SiteUrls.GetDefualtField(_variableBundle.FieldTypeId);
                    if (primaryUrl != null)
                    {
                        Config.SetVariable("[PRIMARY_WORKSPACE]", primaryUrl.OriginalString);
                    }
                    else
                    {
                        Config.SetVariable("[PRIMARY_WORKSPACE]", Config.GetVariable("[K2SITEURL]"));
                    }
                }

                // check the custom config not pointing to ssl or non-ssl workspace urls
                var fileURL =
                    Popups.SiteUrls.GetConfigFileURL(_variableBundle.CustomConfigFile,
                        _variableBundle.CustomConfigFileXPath);
                // Looks for custom edits: if the URL read from the custom config file matches
                // either the SSL or the non-SSL variable, no custom change was made.
                Trace.Write("Current NonSSL variable: {0}", Config.GetVariable(_variableBundle.SslVariable));
                Trace.Write("Current SSL variable: {0}", Config.GetVariable(_variableBundle.NonSslVariable));

                var noCustomChangesMade =
                    fileURL.Equals(Config.GetVariable(_variableBundle.SslVariable), StringComparison.OrdinalIgnoreCase) ||
                    fileURL.Equals(Config.GetVariable(_variableBundle.NonSslVariable), StringComparison.OrdinalIgnoreCase);

                Trace.Write("noCustomChangesMade : {0}", noCustomChangesMade);

                // Skipping needs three things: no custom change, no earlier showing in this
                // session, and [K2APPPOOL_NET4] naming a pool that IIS7WebFunctions.GetAppPools
                // returns. The return after HidePanel stops the layout code below from running.
                if (noCustomChangesMade && !_doNotSkip)
                {
                    if (!Config.VariableEmpty("[K2APPPOOL_NET4]") && 
                        IIS7WebFunctions.GetAppPools().Contains(Config.GetVariable("[K2APPPOOL_NET4]")))
                    {
                        Website.EnsurePanelSkip(_variableBundle);
                        HidePanel("WORKSPACE", -1);
                        return;
                    }                    
                }
                else
                {
                    Trace.Write("Do not skip panel, custom changes detected");
                }
            }

            // From here on the panel is shown, so later activations never take the skip path.
            _doNotSkip = true;
            Config.SetVariable("[PRESERVE_CLAIMS_WS]", false);
            Config.SetVariable("[PRESERVE_ENVIRONMENTFIELDS_WS]", false);

            Focus();

            // MEDIUM makes LocalizePanel build the full site-selection layout; any other level
            // gets the URL-only layout from WorkspaceSiteInfo(true).
            if (Global.ProductConfig.GetComponent("RWS").ComponentSelected ||
                Global.ProductConfig.GetComponent("WORKSPACE").ComponentSelected)
                DialogLevel = UILEVEL.MEDIUM;

            // Syncs enabled states and info text for the current radio choice before LocalizePanel
            // loads values.
            RbCheckedChanged(this, new EventArgs());

            LocalizePanel();

            if (string.IsNullOrEmpty(_newsite) && string.IsNullOrEmpty(txtSite.Text))
            {
                // A fixed default site name is used only when neither the accepted name nor the
                // box has one.
                txtSite.Text = "CALRELIO";
            }

            txtSiteURL.Focus();

            base.ActivatePanel();

            // Chooses the radio option by whether txtSite names an existing IIS site. Changing
            // Checked fires RbCheckedChanged again.
            if (new WebFunctions().SiteNameExists(txtSite.Text))
            {
                rbExisting.Checked = true;
                cbSites.Text = txtSite.Text;
            }
            else
            {
                rbNew.Checked = true;
            }

            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.HOSTED)
            {
                // HOSTED installs offer only the stored existing site. The combo and refresh
                // button are locked, and only the logon password stays editable.
                rbNew.Visible = false;
                lblURL.Visible = false;
                lblExisting.Visible = false;
                txtSite.Visible = false;
                lblCL.Visible = false;
                cbCluster.Visible = false;
                txtSiteURL.Visible = false;
                lblURL.Visible = false;

                rbExisting.Checked = true;
                rbExisting.Enabled = false;

                cbSites.Enabled = false;
                btnRefresh.enabled = false;

                WebUserLogon.Visible = true;
                WebUserLogon.txtName.Enabled = false;
                WebUserLogon.Enabled = true;

                cbSites.Text = Config.GetVariable("[K2SITENAME]");

                cbSites.SelectedItem = Config.GetVariable("[K2SITENAME]");
            }

            // The bindings button appears only when a WORKSPACE component is present.
            bindingInfo.Visible = Global.AnyComponentPresent("WORKSPACE");

            // Snapshots both URLs before the user edits anything on the panel.
            Config.SetVariable("[OLD_K2SITEURL]", Config.GetVariable("[K2SITEURL]"));
            Config.SetVariable("[OLD_K2SITEURL_SSL]", Config.GetVariable("[K2SITEURL_SSL]"));
        }

        /// <summary>
        ///     This Function should be used to
        ///     provide all the localization
        ///     operations of this panel go in here
        /// </summary>
        protected override void LocalizePanel()
        {
            // These install types use the logon as the service account; all other types hide the
            // logon control.
            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.COMPLETE ||
                Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.CLOUD ||
                Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NOINSTALL)
            {
                WebUserLogon.Title = Global.GetString("ADIR_USERLABEL");
                WebUserLogon.UserLabel = Global.GetString("ADIR_SERVICENAME");
                WebUserLogon.PasswordLabel = Global.GetString("ADIR_SERVICEPASS");
                lblInfo.Text = Global.GetString("WEBSITE_INFO4");
                WebUserLogon.TestIncorrectPassword = Global.GetString("ADIR_SVCINVALID_PASS");
                WebUserLogon.TestInvalidUser = Global.GetString("ADIR_SVCINVALID_USER");
                WebUserLogon.TestMessageSuccess = Global.GetString("ADIR_SVCTEST_SUCCEEDED");
            }
            else
            {
                lblInfo.Text = Global.GetString("WEBSITE_INFO1");
                WebUserLogon.Visible = false;
            }

            lblHeading.Text = Global.GetString("WEBSITE_HEADING");

            WebUserLogon.ButtonText = Global.GetString("WEBSITE_BTN_TEST");
            btnRefresh.text = Global.GetString("WEBSITE_BTN_REFRESH");

            lblWebsites.Text = Global.GetString("WEBSITE_NAME");
            lblSiteUrl.Text = Global.GetString("WEBSITE_URL");

            rbExisting.Text = Global.GetString("WEBSITE_USE_EXISTING");
            rbNew.Text = Global.GetString("WEBSITE_CREATE_NEW");

            // Restores the last entered values from Config on every call.
            WebUserLogon.User = Config.GetVariable("[WORKSUSER]");
            WebUserLogon.Password = Config.GetVariable("[WORKSPASS]");
            txtSiteURL.Text = Config.GetVariable("[LBSITENAME]");
            cbCluster.Text = Global.GetString("WEBSITE_CLUSTER_CHECKBOX");

            lblExisting.Text = Global.GetString("WEBSITE_NAME");

            if (!Network.IsInDomain())
            {
                // Outside a domain the marker label beside the URL box is hidden, and lblCL
                // follows the visibility of txtSite.
                lblURL.Visible = false;
                lblCL.Visible = txtSite.Visible;
            }

            _helpIndex = Global.GetString("WEBSITE_INDEX");
            _helpTopic = Global.GetString("WEBSITE_HELP");

            var webFunctions = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());

            // At MEDIUM level, values are loaded into the site-selection controls; otherwise the
            // panel switches to URL-only mode.
            if (DialogLevel == UILEVEL.MEDIUM)
            {
                // With no stored site name, the new-site option is forced on until the first
                // finish, and the site is derived from [K2SITEURL]. A negative site ID falls back
                // to the first ID in IIS. Any exception picks the first combo item.
                if (string.IsNullOrEmpty(Config.GetVariable("[K2SITENAME]")))
                {
                    try
                    {
                        if (!_panelShown)
                        {
                            rbNew.Checked = true;
                        }

                        if (!string.IsNullOrEmpty(Config.GetVariable("[K2SITEURL]")))
                        {
                            var siteID = Convert.ToInt32(webFunctions.GetSiteIDfromURL(Config.GetVariable("[K2SITEURL]")));

                            if (siteID < 0)
                            {
                                siteID = Convert.ToInt32(webFunctions.GetSiteIDList()[0]);
                            }

                            cbSites.Text = webFunctions.GetSiteName(siteID);

                            Config.SetVariable("[K2SITENAME]", cbSites.Text);
                        }
                    }
                    catch
                    {
                        if (cbSites.Items.Count > 0)
                        {
                            cbSites.Text = cbSites.Items[0].ToString();
                        }
                    }
                }
                else
                {
                    // With a stored name, the combo shows it only if IIS has that site, while the
                    // text box always gets it.
                    if (webFunctions.SiteNameExists(Config.GetVariable("[K2SITENAME]")))
                    {
                        cbSites.Text = Config.GetVariable("[K2SITENAME]");
                    }

                    //IIS7
                    txtSite.Text = Config.GetVariable("[K2SITENAME]");
                }

                // The URL box is filled by a fallback chain: load-balanced name, then site URL,
                // then a localized default.
                if (txtSiteURL.Enabled && txtSiteURL.Visible && !string.IsNullOrEmpty(Config.GetVariable("[LBSITENAME]")))
                {
                    txtSiteURL.Text = Config.GetVariable("[LBSITENAME]");
                }

                if (string.IsNullOrEmpty(txtSiteURL.Text))
                {
                    txtSiteURL.Text = Config.GetVariable("[K2SITEURL]");
                }

                if (string.IsNullOrEmpty(txtSiteURL.Text))
                {
                    txtSiteURL.Text = Global.GetString("WEBSITE_DEFAULT_URL");
                }

                if (Config.VariableEmpty("[IS_CLUSTERED_WS]"))
                {
                    var isClustered = !Config.GetVariable("[K2SITEURL]").EqualsIgnoreCase(Config.GetVariable("[LBSITENAME]")) &&
                                      !Config.GetVariable("[K2SITEURL_SSL]").EqualsIgnoreCase(Config.GetVariable("[LBSITENAME]"));

                    Config.SetVariable("[IS_CLUSTERED_WS]", isClustered);
                }

                // Changing cbCluster.Checked fires checkBox1_CheckedChanged, which sets whether
                // the URL box is editable and refreshes the info text.
                if (!Config.GetBoolVariable("[IS_CLUSTERED_WS]"))
                {
                    _isCluster = false;
                    cbCluster.Checked = false;
                }
                else
                {
                    _isCluster = true;
                    cbCluster.Checked = true;
                }

                if (string.IsNullOrEmpty(WebUserLogon.User) && WebUserLogon.Visible)
                {
                    WebUserLogon.User = Environment.UserDomainName + "\\" + Environment.UserName;
                }

                try
                {
                    // PopulateSites also calls WorkspaceSiteInfo(false) to show the site controls.
                    // Text already in the combo is replaced by the stored name; otherwise the
                    // first site is shown, or a localized message if there are none. Failures are
                    // only logged.
                    ArrayList sites = PopulateSites();

                    if (sites.Count != 0)
                    {
                        if (!string.IsNullOrEmpty(cbSites.Text))
                        {
                            cbSites.Text = Config.GetVariable("[K2SITENAME]");
                        }
                        else
                        {
                            cbSites.Text = sites[0].ToString();
                        }
                    }
                    else
                    {
                        cbSites.Text = Global.GetString("WEBSITE_NOSITES");
                    }
                }
                catch (Exception ex)
                {
                    SourceCodeLog.LogMsg(ToString(), "Exception when trying to populate site names: " + ex.Message, SourceCodeLog.MSG_ID.INFO);
                }
            }
            else
            {
                WorkspaceSiteInfo(true);
                RbCheckedChanged(this, new EventArgs());
            }

            if (!Network.IsInDomain())
            {
                // Outside a domain the cluster option is disabled and greyed out.
                cbCluster.Enabled = false;
                cbCluster.ForeColor = Color.FromArgb(150, 156, 162);
                lblCL.Visible = txtSite.Visible;
            }

            // Saves the site name that FinishPanel compares with to detect a rename.
            Config.SetVariable("[PREVK2SITENAME]", Config.GetVariable("[K2SITENAME]"));

            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.HOSTED)
            {
                // HOSTED layout moves the remaining controls up into the space left by the hidden
                // ones.
                rbExisting.Location = cbCluster.Location;
                lblWebsites.Top = cbCluster.Top + 27;
                lblWebsites.Left = 39;

                cbSites.Left = panel1.Top = lblWebsites.Top;
                panel1.Left = 197;

                btnRefresh.Top = lblWebsites.Top;

                lblSiteUrl.Visible = false;

                WebUserLogon.Top = btnRefresh.Top + 27;

                WebUserLogon.User = Config.GetVariable("[WORKSUSER]");
                WebUserLogon.Title = "Application pool credentials:";


                //Changing font of the label
                WebUserLogon.lblAdminAcc.Font = lblHeading.Font;
                WebUserLogon.lblAdminAcc.Font = new Font("Verdana", 9);
                WebUserLogon.lblAdminAcc.ForeColor = Color.FromArgb(0, 106, 113);
                WebUserLogon.lblName.Left = 20;
                WebUserLogon.lblPass.Left = 20;
                WebUserLogon.lblAdminAcc.Left = 20;

                bindingInfo.Top = WebUserLogon.Top + WebUserLogon.Height + 7;
                bindingInfo.Left = 430;
                bindingInfo.Width = 77;
            }


        }

        private void bindingInfo_Clicked(object sender, EventArgs e)
        {
            // Uses the site from whichever option is selected, so the bindings dialog shows the
            // name that is about to be used.
            string tempSite = rbExisting.Checked ? cbSites.Text : txtSite.Text;
            Website.DoUrlBinding(ParentForm, _variableBundle, tempSite, true, true);
            _bindingPanelShown = true;
        }


        private void btnRefresh_Click(object sender, EventArgs e)
        {
            PopulateSites();
        }


        private void cbSites_EnabledChanged_1(object sender, EventArgs e)
        {
            // Enabled shows a bordered white combo. Disabled drops the border, makes the panel
            // taller and fills it with a grey combo.
            if (cbSites.Enabled)
            {
                panel1.BorderStyle = BorderStyle.FixedSingle;
                panel1.Size = new Size(227, 22);
                cbSites.BackColor = Color.White;
                return;
            }


            if (cbSites.Enabled == false)
            {
                panel1.BorderStyle = BorderStyle.None;
                panel1.Size = new Size(227, 30);
                cbSites.Font = new Font("Verdana", 9.25f);

                cbSites.BackColor = Color.FromArgb(240, 240, 240);
                cbSites.Dock = DockStyle.Fill;
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // The URL box is editable only in clustered mode.
            txtSiteURL.Enabled = cbCluster.Checked;
            _isCluster = cbCluster.Checked;
            RbCheckedChanged(sender, e);


        }

        private void lblWebsites_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Refills the combo through Website.PopulateSites and then switches to the site-selection
        /// layout. The returned list lets LocalizePanel tell whether any sites exist.
        /// </summary>
        private ArrayList PopulateSites()
        {
            var ar = Website.PopulateSites(cbSites, txtSite.Text, rbExisting);
            WorkspaceSiteInfo(false);
            return ar;
        }


        /// <summary>
        /// Both radio buttons are wired here, so one switch can run it twice. Existing enables the
        /// combo; new enables the text box and restores _newsite.
        /// </summary>
        private void RbCheckedChanged(object sender, EventArgs e)
        {
            if (rbExisting.Checked)
            {
                if (cbCluster.Checked)
                {
                    lblInfo.Text = Global.GetString("WEBSITE_INFO1") + ": " + Global.GetString("WEBSITE_INFO5");
                }
                else
                {
                    lblInfo.Text = Global.GetString("WEBSITE_INFO5");
                }

                lblInfo.Refresh();

                cbSites.Enabled = true;
                txtSite.Enabled = false;

                lblWebsites.ForeColor = Color.FromArgb(51, 63, 76);
                lblExisting.ForeColor = Color.FromArgb(150, 156, 162);

                WebUserLogon.Enabled = true;
            }
            else
            {
                // With the cluster option off and a COMPLETE install, the info text is left as it
                // was.
                if (cbCluster.Checked)
                {
                    lblInfo.Text = Global.GetString("WEBSITE_INFO1") + @" " + Global.GetString("WEBSITE_INFO6");
                }
                else if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.COMPLETE)
                {
                    lblInfo.Text = Global.GetString("WEBSITE_INFO6");
                }

                lblInfo.Refresh();

                txtSite.Enabled = true;
                cbSites.Enabled = false;
                if (!string.IsNullOrEmpty(_newsite))
                {
                    txtSite.Text = _newsite;
                }

                lblWebsites.ForeColor = Color.FromArgb(150, 156, 162);
                lblExisting.ForeColor = Color.FromArgb(51, 63, 76);
            }

            // Choosing an existing site disables the logon unless the current install type is
            // COMPLETE.
            if (rbExisting.Checked && Global.CurrentInstallType != SC_Product.INSTALLTYPE.COMPLETE)
            {
                WebUserLogon.Enabled = false;
            }
        }

        private bool ValidURL(string sSiteName)
        {
            if ((sSiteName.ToLower().Contains("http://")) || (sSiteName.ToLower().Contains("https://")))
            {
                return true;
            }
            return false;
        }


        private bool ValidUser()
        {
            return WebUserLogon.ValidateUser();
        }

        private void WebsitePanel_New_Load(object sender, EventArgs e)
        {
            // Load order: localize first, then activate only when the logon has a user. The user
            // is written to the per-user application registry value and read back from there.
            LocalizePanel();
            BringToFront();
            Focus();
            Global.bWebsitePanelLoaded = true;

            if (WebUserLogon.User != null)
            {
                ActivatePanel();

                if (Application.UserAppDataRegistry != null)
                {
                    Application.UserAppDataRegistry.SetValue(
                        "Default", Global.EnsureDomain(ParentForm, WebUserLogon.User));

                    WebUserLogon.User = Application.UserAppDataRegistry.GetValue(
                        "Default", Global.EnsureDomain(ParentForm, WebUserLogon.User)).ToString();
                }
            }
        }

        private void WorkspaceSiteInfo(bool bSiteInfo)
        {
            // true gives URL-only mode with the site and logon controls hidden. false shows site
            // selection, where COMPLETE, CLOUD and NOINSTALL put the logon below the bindings
            // button and other types show the URL box and cluster option.
            if (bSiteInfo)
            {
                rbExisting.Visible = false;
                rbNew.Visible = false;
                lblExisting.Visible = false;
                lblCL.Visible = false;
                txtSite.Visible = false;
                cbSites.Visible = false;
                panel1.Visible = false;
                btnRefresh.Visible = false;
                lblWebsites.Visible = false;

                lblSiteUrl.Left = lblHeading.Left;
                lblSiteUrl.Visible = true;
                txtSiteURL.Visible = true;
                WebUserLogon.Visible = false;
                lblURL.Visible = true;
            }
            else
            {
                lblSiteUrl.Left = lblURL.Left;
                rbExisting.Visible = true;
                rbNew.Visible = true;
                lblExisting.Visible = true;
                lblCL.Visible = true;
                txtSite.Visible = true;
                if(string.IsNullOrEmpty(txtSite.Text))
                    txtSite.Text = "CALRELIO";
                cbSites.Visible = true;

                btnRefresh.Visible = true;
                lblWebsites.Visible = true;
                lblSiteUrl.Visible = false;
                lblURL.Visible = false;

                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.COMPLETE |
                    Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.CLOUD ||
                    Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NOINSTALL)
                {
                    lblURL.Visible = false;
                    cbCluster.Visible = false;
                    lblSiteUrl.Visible = false;

                    WebUserLogon.Visible = true;
                    txtSiteURL.Visible = false;
                    cbCluster.Visible = false;
                    WebUserLogon.lblAdminAcc.Visible = true;
                    WebUserLogon.Location = new Point(2, bindingInfo.Top + bindingInfo.Height + 5);
                }
                else
                {
                    txtSiteURL.Visible = true;
                    cbCluster.Visible = true;
                }

                // Reapplies the cluster state so the URL box and info text match the new layout.
                checkBox1_CheckedChanged(this, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on an explicit dispose, then lets the base class
            // clean up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebsitePanel));
            this.lblURL = new System.Windows.Forms.Label();
            this.txtSiteURL = new System.Windows.Forms.TextBox();
            this.lblWebsites = new System.Windows.Forms.Label();
            this.lblSiteUrl = new System.Windows.Forms.Label();
            this.cbSites = new System.Windows.Forms.ComboBox();
            this.btnRefresh = new ImageButton.ImageButton();
            this.lblCL = new System.Windows.Forms.Label();
            this.txtSite = new System.Windows.Forms.TextBox();
            this.cbCluster = new System.Windows.Forms.CheckBox();
            this.rbExisting = new System.Windows.Forms.RadioButton();
            this.rbNew = new System.Windows.Forms.RadioButton();
            this.WebUserLogon = new SourceCode.SetupManager.UI.Controls.UserLogon();
            this.lblExisting = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.bindingInfo = new ImageButton.ImageButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(20, 23);
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInfo.Location = new System.Drawing.Point(23, 318);
            this.lblInfo.MaximumSize = new System.Drawing.Size(510, 51);
            this.lblInfo.MinimumSize = new System.Drawing.Size(498, 51);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            // 
            // lblURL
            // 
            this.lblURL.AutoSize = true;
            this.lblURL.BackColor = System.Drawing.Color.Firebrick;
            this.lblURL.Location = new System.Drawing.Point(195, 59);
            this.lblURL.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblURL.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblURL.Name = "lblURL";
            this.lblURL.Size = new System.Drawing.Size(3, 22);
            this.lblURL.TabIndex = 74;
            // 
            // txtSiteURL
            // 
            this.txtSiteURL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSiteURL.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtSiteURL.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.txtSiteURL.Location = new System.Drawing.Point(199, 59);
            this.txtSiteURL.Name = "txtSiteURL";
            this.txtSiteURL.Size = new System.Drawing.Size(310, 22);
            this.txtSiteURL.TabIndex = 2;
            // 
            // lblWebsites
            // 
            this.lblWebsites.AutoSize = true;
            this.lblWebsites.BackColor = System.Drawing.Color.Transparent;
            this.lblWebsites.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblWebsites.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblWebsites.Location = new System.Drawing.Point(43, 170);
            this.lblWebsites.Name = "lblWebsites";
            this.lblWebsites.Size = new System.Drawing.Size(145, 14);
            this.lblWebsites.TabIndex = 63;
            this.lblWebsites.Text = "CALRELIO blackpearl website";
            this.lblWebsites.Visible = false;
            this.lblWebsites.Click += new System.EventHandler(this.lblWebsites_Click);
            // 
            // lblSiteUrl
            // 
            this.lblSiteUrl.AutoSize = true;
            this.lblSiteUrl.BackColor = System.Drawing.Color.Transparent;
            this.lblSiteUrl.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblSiteUrl.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblSiteUrl.Location = new System.Drawing.Point(38, 60);
            this.lblSiteUrl.Name = "lblSiteUrl";
            this.lblSiteUrl.Size = new System.Drawing.Size(80, 14);
            this.lblSiteUrl.TabIndex = 75;
            this.lblSiteUrl.Text = "Website Url";
            // 
            // cbSites
            // 
            this.cbSites.BackColor = System.Drawing.SystemColors.Window;
            this.cbSites.CausesValidation = false;
            this.cbSites.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSites.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbSites.Font = new System.Drawing.Font("Verdana", 9.75F);
            this.cbSites.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.cbSites.FormattingEnabled = true;
            this.cbSites.ItemHeight = 16;
            this.cbSites.Location = new System.Drawing.Point(0, 0);
            this.cbSites.Name = "cbSites";
            this.cbSites.Size = new System.Drawing.Size(226, 24);
            this.cbSites.TabIndex = 6;
            this.cbSites.Visible = false;
            this.cbSites.EnabledChanged += new System.EventHandler(this.cbSites_EnabledChanged_1);
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackColor = System.Drawing.Color.Transparent;
            this.btnRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnRefresh.ButtonBorderMask = null;
            this.btnRefresh.ButtonDownBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnRefresh.ButtonDownTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnRefresh.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnRefresh.ButtonFocusImage")));
            this.btnRefresh.ButtonImage = null;
            this.btnRefresh.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRefresh.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnRefresh.ButtonPressedTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnRefresh.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnRefresh.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnRefresh.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRefresh.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRefresh.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnRefresh.enabled = true;
            this.btnRefresh.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnRefresh.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRefresh.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnRefresh.HasBorder = true;
            this.btnRefresh.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnRefresh.Location = new System.Drawing.Point(431, 165);
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(0);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(78, 22);
            this.btnRefresh.TabIndex = 7;
            this.btnRefresh.text = "&";
            this.btnRefresh.Visible = false;
            this.btnRefresh.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnRefresh_Click);
            // 
            // lblCL
            // 
            this.lblCL.AutoSize = true;
            this.lblCL.BackColor = System.Drawing.Color.Firebrick;
            this.lblCL.Location = new System.Drawing.Point(195, 112);
            this.lblCL.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblCL.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblCL.Name = "lblCL";
            this.lblCL.Size = new System.Drawing.Size(3, 22);
            this.lblCL.TabIndex = 78;
            // 
            // txtSite
            // 
            this.txtSite.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSite.Enabled = false;
            this.txtSite.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtSite.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.txtSite.Location = new System.Drawing.Point(199, 112);
            this.txtSite.Name = "txtSite";
            this.txtSite.Size = new System.Drawing.Size(310, 22);
            this.txtSite.TabIndex = 4;
            // 
            // cbCluster
            // 
            this.cbCluster.AutoSize = true;
            this.cbCluster.BackColor = System.Drawing.Color.Transparent;
            this.cbCluster.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbCluster.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbCluster.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.cbCluster.Location = new System.Drawing.Point(25, 61);
            this.cbCluster.Name = "cbCluster";
            this.cbCluster.Size = new System.Drawing.Size(158, 18);
            this.cbCluster.TabIndex = 1;
            this.cbCluster.Text = "Clustered Workspace";
            this.cbCluster.UseVisualStyleBackColor = false;
            this.cbCluster.Visible = false;
            this.cbCluster.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // rbExisting
            // 
            this.rbExisting.AutoSize = true;
            this.rbExisting.BackColor = System.Drawing.Color.Transparent;
            this.rbExisting.Checked = true;
            this.rbExisting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbExisting.Font = new System.Drawing.Font("Verdana", 9F);
            this.rbExisting.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.rbExisting.Location = new System.Drawing.Point(25, 140);
            this.rbExisting.Name = "rbExisting";
            this.rbExisting.Size = new System.Drawing.Size(177, 18);
            this.rbExisting.TabIndex = 5;
            this.rbExisting.TabStop = true;
            this.rbExisting.Text = "Use an existing Website";
            this.rbExisting.UseVisualStyleBackColor = false;
            this.rbExisting.CheckedChanged += new System.EventHandler(this.RbCheckedChanged);
            // 
            // rbNew
            // 
            this.rbNew.AutoSize = true;
            this.rbNew.BackColor = System.Drawing.Color.Transparent;
            this.rbNew.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbNew.Font = new System.Drawing.Font("Verdana", 9F);
            this.rbNew.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.rbNew.Location = new System.Drawing.Point(25, 87);
            this.rbNew.Name = "rbNew";
            this.rbNew.Size = new System.Drawing.Size(166, 18);
            this.rbNew.TabIndex = 3;
            this.rbNew.Text = "Create a new Website";
            this.rbNew.UseVisualStyleBackColor = false;
            this.rbNew.CheckedChanged += new System.EventHandler(this.RbCheckedChanged);
            // 
            // WebUserLogon
            // 
            this.WebUserLogon.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.WebUserLogon.ButtonText = null;
            this.WebUserLogon.Evaluate = true;
            this.WebUserLogon.ExistingLabel = null;
            this.WebUserLogon.Location = new System.Drawing.Point(0, 205);
            this.WebUserLogon.Name = "WebUserLogon";
            this.WebUserLogon.Password = "ENCRYPTED_PASSWORD_PLACEHOLDER";
            this.WebUserLogon.PasswordLabel = "Password:";
            this.WebUserLogon.PwdLabelLocation = new System.Drawing.Point(42, 72);
            this.WebUserLogon.ShowExistingCheckbox = false;
            this.WebUserLogon.Size = new System.Drawing.Size(532, 105);
            this.WebUserLogon.TabIndex = 8;
            this.WebUserLogon.TestIncorrectPassword = "Incorrect Password, please enter a valid Password.";
            this.WebUserLogon.TestInvalidUser = "Incorrect User Name, please enter a valid User Name.";
            this.WebUserLogon.TestMessageSuccess = "User Name and Password is correct.";
            this.WebUserLogon.Text = "userLogon1";
            this.WebUserLogon.Title = SourceCode.SetupManager.Configs.blackpearl_docs.blackpearl_docs.EXCHANGE_INDEX;
            this.WebUserLogon.UseExistingCredentials = false;
            this.WebUserLogon.User = SourceCode.SetupManager.Configs.blackpearl_docs.blackpearl_docs.EXCHANGE_INDEX;
            this.WebUserLogon.UserLabel = "User Name:";
            this.WebUserLogon.UserLabelLocation = new System.Drawing.Point(42, 40);
            // 
            // lblExisting
            // 
            this.lblExisting.AutoSize = true;
            this.lblExisting.BackColor = System.Drawing.Color.Transparent;
            this.lblExisting.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblExisting.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblExisting.Location = new System.Drawing.Point(39, 116);
            this.lblExisting.Name = "lblExisting";
            this.lblExisting.Size = new System.Drawing.Size(107, 14);
            this.lblExisting.TabIndex = 80;
            this.lblExisting.Text = "Web site name:";
            this.lblExisting.Visible = false;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.cbSites);
            this.panel1.Location = new System.Drawing.Point(199, 165);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(228, 22);
            this.panel1.TabIndex = 81;
            // 
            // bindingInfo
            // 
            this.bindingInfo.BackColor = System.Drawing.Color.Transparent;
            this.bindingInfo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.bindingInfo.ButtonBorderMask = null;
            this.bindingInfo.ButtonDownBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.bindingInfo.ButtonDownTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.bindingInfo.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("bindingInfo.ButtonFocusImage")));
            this.bindingInfo.ButtonImage = null;
            this.bindingInfo.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bindingInfo.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.bindingInfo.ButtonPressedTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.bindingInfo.ButtonUpBottomColour = System.Drawing.Color.White;
            this.bindingInfo.ButtonUpTopColour = System.Drawing.Color.White;
            this.bindingInfo.cursor = System.Windows.Forms.Cursors.Hand;
            this.bindingInfo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.bindingInfo.DialogResult = System.Windows.Forms.DialogResult.None;
            this.bindingInfo.disabledFontForeColor = System.Drawing.Color.Gray;
            this.bindingInfo.enabled = true;
            this.bindingInfo.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.bindingInfo.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bindingInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.bindingInfo.HasBorder = true;
            this.bindingInfo.imagePadding = new System.Windows.Forms.Padding(0);
            this.bindingInfo.Location = new System.Drawing.Point(431, 196);
            this.bindingInfo.Margin = new System.Windows.Forms.Padding(0);
            this.bindingInfo.Name = "bindingInfo";
            this.bindingInfo.Size = new System.Drawing.Size(78, 22);
            this.bindingInfo.TabIndex = 82;
            this.bindingInfo.text = "B&indings";
            this.bindingInfo.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.bindingInfo_Clicked);
            // 
            // WebsitePanel
            // 
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.TitleBar;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.bindingInfo);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblExisting);
            this.Controls.Add(this.rbNew);
            this.Controls.Add(this.rbExisting);
            this.Controls.Add(this.cbCluster);
            this.Controls.Add(this.lblCL);
            this.Controls.Add(this.txtSite);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.lblSiteUrl);
            this.Controls.Add(this.lblURL);
            this.Controls.Add(this.txtSiteURL);
            this.Controls.Add(this.lblWebsites);
            this.Controls.Add(this.WebUserLogon);
            this.Name = "WebsitePanel";
            this.Load += new System.EventHandler(this.WebsitePanel_New_Load);
            this.Controls.SetChildIndex(this.WebUserLogon, 0);
            this.Controls.SetChildIndex(this.lblWebsites, 0);
            this.Controls.SetChildIndex(this.txtSiteURL, 0);
            this.Controls.SetChildIndex(this.lblURL, 0);
            this.Controls.SetChildIndex(this.lblSiteUrl, 0);
            this.Controls.SetChildIndex(this.btnRefresh, 0);
            this.Controls.SetChildIndex(this.txtSite, 0);
            this.Controls.SetChildIndex(this.lblCL, 0);
            this.Controls.SetChildIndex(this.cbCluster, 0);
            this.Controls.SetChildIndex(this.rbExisting, 0);
            this.Controls.SetChildIndex(this.rbNew, 0);
            this.Controls.SetChildIndex(this.lblExisting, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.bindingInfo, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
