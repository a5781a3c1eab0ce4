/*
 * Runs a setup wizard panel where the user either picks an existing IIS website or names a new
 * one, and writes that choice into installer configuration variables. ActivatePanel either skips
 * the panel on an upgrade whose custom config URL still matches a stored site URL, or prepares the
 * controls: it defaults the name and checks the radio button that fits whether that name already
 * exists. FinishPanel validates the choice and stores the site name and ID. Unless the user
 * already opened the bindings dialog, it also runs URL binding, then calls
 * SetDesignerRuntimeField, which resolves the runtime field name and the primary runtime URL.
 * _newsite, _bindingPanelShown, _doNotSkip and _firstActivation carry state between these calls.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Panels;
using SourceCode.SetupManager.UI.Common;
using SourceCode.SetupManager.UI.Popups;

namespace SourceCode.SetupManager.UI.Panels
{
    public class SmartFormsWebsitePanel : ContentBasePanel
    {
        /// <summary>
        /// Passed to both the field-ID lookup and the default-field lookup in
        /// SetDesignerRuntimeField, so both searches target the same view.
        /// </summary>
        private const string SiteCommandViewId = "EC07ABC1-259D-40CE-9485-04EEB3E5DCF0";

        private bool _panelShown;
        /// <summary>
        /// Set when the user opens the bindings dialog with the button; FinishPanel then leaves out
        /// its own binding call.
        /// </summary>
        private bool _bindingPanelShown;
        /// <summary>
        /// Set on every activation that reaches normal display, so a later activation never
        /// auto-skips the panel, even if the upgrade conditions still hold.
        /// </summary>
        private bool _doNotSkip;
        private IContainer components;
        private Label lblWebsites;
        private Label lblSiteUrl;
        private ImageButton.ImageButton btnRefresh;
        private TextBox txtSite;
        private RadioButton rbExisting;
        public RadioButton rbNew;
        private Label label1;
        private Label label2;
        private Panel panel1;
        private ComboBox cbSites;
        private ImageButton.ImageButton bindingInfo;
        /// <summary>
        /// Last new-site name that passed validation in FinishPanel; it lets an unchanged name skip
        /// revalidation, and RbCheckedChanged restores it into the text box.
        /// </summary>
        private string _newsite = string.Empty;
        /// <summary>
        /// Makes ActivatePanel copy the current site URLs into the OLD_ variables only once.
        /// </summary>
        private bool _firstActivation = true;

        /// <summary>
        /// Holds the variable names and custom config details for the designer site, used by the
        /// skip check and by URL binding.
        /// </summary>
        private readonly VariableBundle _variableBundle = Website.GetVariableBundle(SitePanels.Designer);
        public SmartFormsWebsitePanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false to keep the wizard on this panel when the name is empty, already taken or
        /// has disallowed characters, and true once every variable is written.
        /// </summary>
        public override bool FinishPanel()
        {
            Global.bNewSite = false;

            DialogShown = true;
            // The IIS7 tools flag is passed in here; this instance is only used further down to
            // resolve the site ID.
            var tmpWeb = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());
            // The existing-site branch needs the combo to be visible and enabled; otherwise the
            // new-site branch is considered.
            if (cbSites.Visible && cbSites.Enabled && rbExisting.Checked)
            {
                //We got a website from the dropdown so just set the variable
                try
                {
                    Config.SetVariable("[K2SFSITENNAME]", cbSites.Text);
                }
                catch
                {
                    // A failure here is only traced; the name is written again further down
                    // whenever rbExisting is checked.
                    SC_Trace.Write("Unable to get site Name", SourceCodeLog.MSG_ID.Error);
                }
            }
            else if (rbNew.Checked && txtSite.Visible)
            {
                //Need to check if name is correct
                if (String.IsNullOrEmpty(txtSite.Text))
                {
                    Global.MsgBox(ParentForm, "",
                                                 Global.GetString("SF_WEBSITE_SITEEMPTY"),
                                                 MessageBoxButtons.OK);
                    return false;
                }

                Global.bNewSite = true;

                //If user has changed Site name, validate again
                if (txtSite.Visible && !_newsite.Equals(txtSite.Text))
                {
                    if (Website.ValidSiteName(txtSite.Text, ParentForm, cbSites))
                    {
                        _newsite = txtSite.Text;
                    }
                    else
                    {
                        Global.MsgBox(ParentForm, "",
                                                 Global.GetString("SF_WEBSITE_SITEEXISTS"),
                                                 MessageBoxButtons.OK);
                        return false;
                    }
                }
            }

            // The site ID is looked up for the name in whichever control the radio selection makes
            // active.
            if (txtSite.Visible)
            {
                //Get the Site ID and set K2SFSITEID
                Config.SetVariable("[K2SFSITEID]", tmpWeb.GetSiteID(rbExisting.Checked ? cbSites.Text : txtSite.Text));
                Config.SetVariable("[K2SFSITENAME]", txtSite.Text);
            }

            // Comes after the block above so that, for an existing site, the combo text replaces
            // the text-box name just stored; the special-character check applies only to a new
            // site.
            if (rbExisting.Checked)
            {
                Config.SetVariable("[K2SFSITENAME]", cbSites.Text);
            }
            else if (!Website.CheckSpecialCharacters(txtSite, ParentForm))
            {
                return false;
            }

            if (!_panelShown)
            {
                _panelShown = true;
            }

            // When the user already configured bindings through the button, this call is left out
            // so their choices are not redone.
            if (!_bindingPanelShown)
            {
                Website.DoUrlBinding(ParentForm, _variableBundle, Config.GetVariable("[K2SFSITENAME]"), false, false, null);
            }

            // Runs after binding, so it reads whatever site URL variables are in configuration at
            // that point.
            SetDesignerRuntimeField();

            return true;
        }

        /// <summary>
        /// This method will set the [DE_FIELDNAME_RUNTIME] variable to the correct name based on the [K2SFSITEURL] variable and existing field name if found.
        /// It will also set [PRIMARY_RUNTIME]
        /// </summary>
        public void SetDesignerRuntimeField()
        {
            // We need the site command view ID to get the field content as we might already have a field with same value
            SC_Trace.WriteIndent("Start SetDesignerRuntimeField");

            // start with a default value for first install
            var fieldName = Config.GetVariable("[DE_FIELDNAME]");
            // Fallback name: every occurrence of "Designer" gains " Runtime", e.g. "X Designer"
            // becomes "X Designer Runtime".
            fieldName = fieldName.Replace("Designer", "Designer Runtime");
            var fieldValue = string.Empty;
            if (!string.IsNullOrEmpty(Config.GetVariable("[K2SFSITEURL]")))
            {
                fieldValue = Config.GetVariable("[K2SFSITEURL]") + "/Designer/Runtime";
            }
            else
            {
                fieldValue = Config.GetVariable("[K2SFSITEURL_SSL]") + "/Designer/Runtime";
            }
            var fieldValueSSL = Config.GetVariable("[K2SFSITEURL_SSL]") + "/Designer/Runtime";
            // Built from the URL captured on first activation; if that variable is empty, this is
            // just "/Designer/Runtime".
            var oldValue = Config.GetVariable("[OLD_K2SFSITEURL]") + "/Designer/Runtime";
            try
            {
                SC_Trace.Write("value: {0}", fieldValue);
                SC_Trace.Write("oldvalue: {0}", oldValue);
                var existingField = false;
                // The last argument is false here and true in the retry below; the traces call
                // these the non-SSL and SSL checks.
                var existingSiteViewFieldId = SourceCode.Configuration.Authoring.ConfigureBase.GetFieldId(fieldValue, oldValue, SiteCommandViewId, Config.GetVariable("[ENVIRONMENTLIBRARYCONNECTIONSTRING]"), false);
                if (string.IsNullOrEmpty(existingSiteViewFieldId))
                {
                    SC_Trace.Write("Non-ssl check does not return existing fieldId");
                    existingSiteViewFieldId = SourceCode.Configuration.Authoring.ConfigureBase.GetFieldId(fieldValue, oldValue, SiteCommandViewId, Config.GetVariable("[ENVIRONMENTLIBRARYCONNECTIONSTRING]"), true);
                    if (!string.IsNullOrEmpty(existingSiteViewFieldId))
                    {
                        SC_Trace.Write("Found existing field: {0}", existingSiteViewFieldId);
                        existingField = true;
                    }
                    else
                    {
                        SC_Trace.Write("Ssl check does not return existing fieldId");
                    }
                }
                else
                {
                    SC_Trace.Write("Found existing field: {0}", existingSiteViewFieldId);
                    existingField = true;
                }

                SC_Trace.Write("Value in case no value was discovered from database: {0}", fieldName);
                if (existingField)
                {
                    // Single quotes are doubled before the ID goes inside the SQL literal, e.g.
                    // ab'c becomes ab''c.
                    var safeFieldId = (existingSiteViewFieldId ?? string.Empty).Replace("'", "''");
                    // FirstResult is the first value returned; an empty result falls back to the
                    // derived name.
                    var configValue = DBQuery.RunQuery(string.Format("SELECT [FieldName] FROM [Environment].[Field] WHERE [FieldId]='{0}'", safeFieldId), Config.GetVariable("[ENVIRONMENTLIBRARYCONNECTIONSTRING]"), true).FirstResult;
                    if (!string.IsNullOrEmpty(configValue))
                    {
                        // We found an existing field id with a value
                        SC_Trace.Write("Value found from database: {0}", configValue);
                        Config.SetVariable("[DE_FIELDNAME_RUNTIME]", configValue);
                    }
                    else
                    {
                        SC_Trace.Write("No existing field value found using fallback");
                        Config.SetVariable("[DE_FIELDNAME_RUNTIME]", fieldName);
                    }
                }
                else
                {
                    SC_Trace.Write("No existing field value found using fallback");
                    Config.SetVariable("[DE_FIELDNAME_RUNTIME]", fieldName);
                }
            }
            catch (Exception ex)
            {
                // Every path through the lookup, including this catch, sets DE_FIELDNAME_RUNTIME,
                // so later steps always find a value.
                SC_Trace.Write("Could not get Designer Runtime ID, exception: {0}", ex.ToString());
                Config.SetVariable("[DE_FIELDNAME_RUNTIME]", fieldName);
            }

            try
            {
                // The current default field value is compared, ignoring case, with both candidate
                // URLs to decide which site URL becomes PRIMARY_RUNTIME; with no match the
                // variable is left as it was.
                var selectedFieldName = SiteUrls.GetDefualtField(SiteCommandViewId).ToString();
                SC_Trace.Write("Checking current default: {0}", selectedFieldName);
                SC_Trace.Write("Value: {0}", fieldValue);
                SC_Trace.Write("ValueSSL: {0}", fieldValueSSL);
                if (selectedFieldName.Equals(fieldValue, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Set intallation variable so that it can be re-used
                    Config.SetVariable("[PRIMARY_RUNTIME]", Config.GetVariable("[K2SFSITEURL]"));
                }
                else if (selectedFieldName.Equals(fieldValueSSL, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Set intallation variable so that it can be re-used
                    Config.SetVariable("[PRIMARY_RUNTIME]", Config.GetVariable("[K2SFSITEURL_SSL]"));
                }
                else
                {
                    SC_Trace.Write("No match on normal variable, try denormalized version");
                    var oldUri = new Uri(fieldValue);
                    var deNormalizedField = fieldValue.Replace(oldUri.Host, oldUri.Host.Split('.')[0]);
                    var deNormalizedFieldSSL = fieldValueSSL.Replace(oldUri.Host, oldUri.Host.Split('.')[0]);
                    SC_Trace.Write("DeNormalized url: {0}", deNormalizedField);
                    SC_Trace.Write("DeNormalized ss url: {0}", deNormalizedFieldSSL);
                    if (selectedFieldName.Equals(deNormalizedField, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Set intallation variable so that it can be re-used
                        Config.SetVariable("[PRIMARY_RUNTIME]", Config.GetVariable("[K2SFSITEURL]"));
                    }
                    else if (selectedFieldName.Equals(deNormalizedFieldSSL, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Set intallation variable so that it can be re-used
                        Config.SetVariable("[PRIMARY_RUNTIME]", Config.GetVariable("[K2SFSITEURL_SSL]"));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors land here, including new Uri rejecting a relative fieldValue such as
                // "/Designer/Runtime" when both URLs are empty; PRIMARY_RUNTIME then keeps its
                // earlier value.
                SC_Trace.Write("Unable to get default field {0}", ex.ToString());
            }

            SC_Trace.Write("Current [PRIMARY_RUNTIME]: {0} ", Config.GetVariable("[PRIMARY_RUNTIME]"));
            SC_Trace.WriteUnindent("End SetDesignerRuntimeField");
        }

        public override void ActivatePanel()
        {
            // On upgrade, claims and environment fields are preserved by default, and the panel is
            // skipped when the custom config URL equals either stored site URL.
            if (Website.SkipPanelForUpgrade())
            {
                // We need to preserve claims and environmentfields on upgrade
                Config.SetVariable("[PRESERVE_CLAIMS_DE]", true);
                Config.SetVariable("[PRESERVE_ENVIRONMENTFIELDS_DE]", true);

                // Let's check whether or not we have to skip this panel
                string currentCustomConfigPath = SiteUrls.GetConfigFileURL(_variableBundle.CustomConfigFile, _variableBundle.CustomConfigFileXPath);

                SC_Trace.Write("Current NonSSL variable: {0}", Config.GetVariable(_variableBundle.SslVariable));
                SC_Trace.Write("Current SSL variable: {0}", Config.GetVariable(_variableBundle.NonSslVariable));
                bool noCustomChangesMade = currentCustomConfigPath.Equals(Config.GetVariable(_variableBundle.SslVariable), StringComparison.OrdinalIgnoreCase)
                                           || currentCustomConfigPath.Equals(Config.GetVariable(_variableBundle.NonSslVariable), StringComparison.OrdinalIgnoreCase);

                SC_Trace.Write("noCustomChangesMade : {0}", noCustomChangesMade);
                // _doNotSkip blocks this auto-skip once the panel has been displayed.
                if (noCustomChangesMade && !_doNotSkip)
                {
                    Website.EnsurePanelSkip(_variableBundle);
                    // Computes the runtime field variables on the skip path too, before the panel
                    // is hidden.
                    SetDesignerRuntimeField();
                    HidePanel("SF_WEBSITE", -1);
                    return;
                }
            }

            _doNotSkip = true;
            // Displaying the panel turns preservation off, reversing the upgrade defaults set
            // above.
            Config.SetVariable("[PRESERVE_CLAIMS_DE]", false);
            Config.SetVariable("[PRESERVE_ENVIRONMENTFIELDS_DE]", false);
            Focus();
            DialogLevel = UILEVEL.High;

            // Brings the enabled controls and info text in line with the radio state before
            // localization fills in the names.
            RbCheckedChanged(this, new EventArgs());
            LocalizePanel();

            //Default site name if not named yet
            if (string.IsNullOrEmpty(_newsite) && string.IsNullOrEmpty(txtSite.Text))
            {
                // Default name used when neither a validated name nor any text is present.
                txtSite.Text = "K2";
            }

            base.ActivatePanel();

            var tmpWeb = new WebFunctions();
            // The radio choice follows whether the current name already exists; setting Checked
            // raises RbCheckedChanged.
            if (tmpWeb.SiteNameExists(txtSite.Text))
            {
                rbExisting.Checked = true;
                cbSites.Text = txtSite.Text;
            }
            else
            {
                rbNew.Checked = true;
            }

            // Capturing only on the first activation keeps the original URLs that
            // SetDesignerRuntimeField uses as old values, even after later visits.
            if (_firstActivation)
            {
                if (!Config.VariableEmpty("[K2SFSITEURL]"))
                {
                    Config.SetVariable("[OLD_K2SFSITEURL]", Config.GetVariable("[K2SFSITEURL]"));
                }

                if (!Config.VariableEmpty("[K2SFSITEURL_SSL]"))
                {
                    Config.SetVariable("[OLD_K2SFSITEURL_SSL]", Config.GetVariable("[K2SFSITEURL_SSL]"));
                }

                _firstActivation = false;
            }
        }

        /// <summary>
        /// Localizes the fields in this control using resource strings from the current language file.
        /// </summary>
        protected override void LocalizePanel()
        {
            lblInfo.Text = Global.GetString("SF_WEBSITE_INFO1");
            lblHeading.Text = Global.GetString("SF_WEBSITE_HEADING");

            btnRefresh.text = Global.GetString("SF_WEBSITE_BTN_REFRESH");
            lblWebsites.Text = Global.GetString("SF_WEBSITE_NAME");
            lblSiteUrl.Text = Global.GetString("SF_WEBSITE_NAME");
            rbExisting.Text = Global.GetString("SF_WEBSITE_USE_EXISTING");
            rbNew.Text = Global.GetString("SF_WEBSITE_CREATE_NEW");

            _helpIndex = "0705";
            _helpTopic = "smartforms Web Site";
            var tmpWeb = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());
            // Prefers the stored site name, otherwise the main site name; the combo is set only if
            // that site exists, but the text box always takes the name.
            if (!String.IsNullOrEmpty(Config.GetVariable("[K2SFSITENAME]")))
            {
                if (tmpWeb.SiteNameExists(Config.GetVariable("[K2SFSITENAME]")))
                {
                    cbSites.Text = Config.GetVariable("[K2SFSITENAME]");
                }
                txtSite.Text = Config.GetVariable("[K2SFSITENAME]");
            }
            else
            {
                if (tmpWeb.SiteNameExists(Config.GetVariable("[K2SITENAME]")))
                {
                    cbSites.Text = Config.GetVariable("[K2SITENAME]");
                }
                txtSite.Text = Config.GetVariable("[K2SITENAME]");
            }

            try
            {
                // PopulateSites also makes the site controls visible again.
                var siteArray = PopulateSites();
                if (siteArray.Count == 0)
                {
                    // With no sites, the combo shows a message instead of a name.
                    cbSites.Text = Global.GetString("SF_WEBSITE_NOSITES");
                }
                else
                {
                    // If the combo is still empty, the first listed site is used; otherwise the
                    // main site name variable is shown.
                    cbSites.Text = String.IsNullOrEmpty(cbSites.Text) ? siteArray[0].ToString() : Config.GetVariable("[K2SITENAME]");
                }
            }
            catch (Exception e)
            {
                // Failures are only traced, so the panel still displays.
                SC_Trace.Write("Exception when trying to populate site names: " + e.Message, SourceCodeLog.MSG_ID.Info);
            }

            // Records the main site name as it stood when the panel was localized.
            Config.SetVariable("[PREVK2SITENAME]", Config.GetVariable("[K2SITENAME]"));
        }

        private void bindingInfo_ImageButton_Clicked(object sender, EventArgs e)
        {
            // Opens the binding dialog for the name in whichever control is active and records
            // that it was shown.
            var siteName = rbExisting.Checked ? cbSites.Text : txtSite.Text;
            Website.DoUrlBinding(ParentForm, _variableBundle, siteName, false, true, null);
            _bindingPanelShown = true;
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Reloads the site list, which also makes the site controls visible again.
            PopulateSites();
        }

        private void cbSites_EnabledChanged(object sender, EventArgs e)
        {
            // The panel border around the combo follows its enabled state.
            if (cbSites.Enabled)
            {
                panel1.BorderStyle = BorderStyle.FixedSingle;
            }
            else if (!cbSites.Enabled)
            {
                panel1.BorderStyle = BorderStyle.None;
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // Forwards to RbCheckedChanged; SmartFormSiteUiToggle uses it to resync controls after
            // showing them.
            RbCheckedChanged(sender, e);
        }

        private ArrayList PopulateSites()
        {
            // The list comes from Website.PopulateSites, which receives the combo, the current
            // text and rbExisting.
            var siteArray = Website.PopulateSites(cbSites, txtSite.Text, rbExisting);
            SmartFormSiteUiToggle(false);

            return siteArray;
        }

        /// <summary>
        /// Both radio buttons are wired here, so one switch raises it twice; each call reads the
        /// current state, so both calls give the same result.
        /// </summary>
        private void RbCheckedChanged(object sender, EventArgs e)
        {
            if (rbExisting.Checked)
            {
                lblInfo.Text = Global.GetString("SF_WEBSITE_INFO5");
                lblInfo.Refresh();

                //Use old site or new site?
                cbSites.Enabled = true;
                txtSite.Enabled = false;
            }
            else
            {
                // On upgrade, the new-site info text is not replaced, keeping whatever lblInfo
                // already shows.
                if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Upgrade)
                {
                    lblInfo.Text = Global.GetString("SF_WEBSITE_INFO6");
                }
                lblInfo.Refresh();

                txtSite.Enabled = true;
                cbSites.Enabled = false;

                //Set site name if not named yet
                if (!string.IsNullOrEmpty(_newsite))
                {
                    txtSite.Text = _newsite;
                }
            }
        }

        private void SmartFormsWebsitePanel_Load(object sender, EventArgs e)
        {
            LocalizePanel();

            Global.bWebsitePanelLoaded = true;

            // Overrides the designer default, where rbExisting starts checked, so the panel opens
            // on the new-site option.
            rbNew.Checked = true;
            panel1.BorderStyle = BorderStyle.None;
            Global.sDesign = true;
        }

        private void SmartFormSiteUiToggle(bool bSiteInfo)
        {
            // True hides all site selection controls; false shows them, defaults an empty name and
            // resyncs enabled states.
            if (bSiteInfo)
            {
                rbExisting.Visible = false;
                rbNew.Visible = false;
                txtSite.Visible = false;
                cbSites.Visible = false;
                btnRefresh.Visible = false;
                lblWebsites.Visible = false;
            }
            else
            {
                rbExisting.Visible = true;
                rbNew.Visible = true;
                txtSite.Visible = true;
                if (String.IsNullOrEmpty(txtSite.Text))
                {
                    txtSite.Text = "K2";
                }
                cbSites.Visible = true;
                btnRefresh.Visible = true;
                lblWebsites.Visible = true;
                checkBox1_CheckedChanged(this, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer container's components before the base class disposes.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; label1 and label2 are 3-pixel Firebrick bars placed at the left edge of
        /// the text box and the combo panel.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SmartFormsWebsitePanel));
            lblWebsites = new Label();
            lblSiteUrl = new Label();
            btnRefresh = new ImageButton.ImageButton();
            txtSite = new TextBox();
            rbExisting = new RadioButton();
            rbNew = new RadioButton();
            label1 = new Label();
            label2 = new Label();
            panel1 = new Panel();
            cbSites = new ComboBox();
            bindingInfo = new ImageButton.ImageButton();
            panel1.SuspendLayout();
            SuspendLayout();
            //
            // lblHeading
            //
            lblHeading.Font = new Font("Verdana", 12F);
            lblHeading.Location = new Point(20, 21);
            //
            // lblInfo
            //
            lblInfo.Font = new Font("Verdana", 8.25F);
            lblInfo.ForeColor = Color.FromArgb(51, 63, 76);
            lblInfo.Location = new Point(22, 318);
            lblInfo.MaximumSize = new Size(520, 51);
            lblInfo.MinimumSize = new Size(509, 51);
            lblInfo.Size = new Size(509, 51);
            //
            // lblWebsites
            //
            lblWebsites.AutoSize = true;
            lblWebsites.BackColor = Color.Transparent;
            lblWebsites.Font = new Font("Verdana", 9F);
            lblWebsites.ForeColor = Color.FromArgb(51, 63, 76);
            lblWebsites.Location = new Point(41, 137);
            lblWebsites.Name = "lblWebsites";
            lblWebsites.Size = new Size(145, 14);
            lblWebsites.TabIndex = 63;
            lblWebsites.Text = "K2 BlackPearl website";
            lblWebsites.Visible = false;
            //
            // lblSiteUrl
            //
            lblSiteUrl.AutoSize = true;
            lblSiteUrl.BackColor = Color.Transparent;
            lblSiteUrl.Font = new Font("Verdana", 9F);
            lblSiteUrl.ForeColor = Color.FromArgb(51, 63, 76);
            lblSiteUrl.Location = new Point(41, 83);
            lblSiteUrl.Name = "lblSiteUrl";
            lblSiteUrl.Size = new Size(106, 14);
            lblSiteUrl.TabIndex = 75;
            lblSiteUrl.Text = "Web site name:";
            //
            // btnRefresh
            //
            btnRefresh.BackColor = Color.Transparent;
            btnRefresh.BackgroundImageLayout = ImageLayout.Stretch;
            btnRefresh.ButtonBorderMask = null;
            btnRefresh.ButtonDownBottomColour = Color.FromArgb(206, 231, 247);
            btnRefresh.ButtonDownTopColour = Color.FromArgb(206, 231, 247);
            btnRefresh.ButtonFocusImage = (Image)resources.GetObject("btnRefresh.ButtonFocusImage");
            btnRefresh.ButtonImage = null;
            btnRefresh.ButtonImageAlign = ContentAlignment.MiddleLeft;
            btnRefresh.ButtonPressedBottomColour = Color.FromArgb(232, 239, 229);
            btnRefresh.ButtonPressedTopColour = Color.FromArgb(232, 239, 229);
            btnRefresh.ButtonUpBottomColour = Color.White;
            btnRefresh.ButtonUpTopColour = Color.White;
            btnRefresh.cursor = Cursors.Hand;
            btnRefresh.Cursor = Cursors.Hand;
            btnRefresh.DialogResult = DialogResult.None;
            btnRefresh.disabledFontForeColor = Color.Gray;
            btnRefresh.enabled = true;
            btnRefresh.enabledFontForeColor = Color.FromArgb(51, 63, 76);
            btnRefresh.Font = new Font("Verdana", 9F, FontStyle.Bold);
            btnRefresh.ForeColor = Color.FromArgb(51, 63, 76);
            btnRefresh.HasBorder = true;
            btnRefresh.imagePadding = new Padding(0);
            btnRefresh.Location = new Point(443, 133);
            btnRefresh.Margin = new Padding(0);
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Size = new Size(82, 23);
            btnRefresh.TabIndex = 7;
            btnRefresh.text = "";
            btnRefresh.Visible = false;
            btnRefresh.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(btnRefresh_Click);
            //
            // txtSite
            //
            txtSite.BorderStyle = BorderStyle.FixedSingle;
            txtSite.Enabled = false;
            txtSite.Font = new Font("Verdana", 9F);
            txtSite.Location = new Point(208, 79);
            txtSite.Name = "txtSite";
            txtSite.Size = new Size(317, 22);
            txtSite.TabIndex = 4;
            //
            // rbExisting
            //
            rbExisting.AutoSize = true;
            rbExisting.BackColor = Color.Transparent;
            rbExisting.Checked = true;
            rbExisting.FlatStyle = FlatStyle.Flat;
            rbExisting.Font = new Font("Verdana", 9F);
            rbExisting.ForeColor = Color.FromArgb(51, 63, 76);
            rbExisting.Location = new Point(25, 107);
            rbExisting.Name = "rbExisting";
            rbExisting.Size = new Size(176, 18);
            rbExisting.TabIndex = 5;
            rbExisting.TabStop = true;
            rbExisting.Text = "Use an existing Website";
            rbExisting.UseVisualStyleBackColor = false;
            rbExisting.CheckedChanged += new EventHandler(RbCheckedChanged);
            //
            // rbNew
            //
            rbNew.AutoSize = true;
            rbNew.BackColor = Color.Transparent;
            rbNew.FlatStyle = FlatStyle.Flat;
            rbNew.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rbNew.ForeColor = Color.FromArgb(51, 63, 76);
            rbNew.Location = new Point(25, 53);
            rbNew.Name = "rbNew";
            rbNew.Size = new Size(165, 18);
            rbNew.TabIndex = 3;
            rbNew.Text = "Create a new Website";
            rbNew.UseVisualStyleBackColor = false;
            rbNew.CheckedChanged += new EventHandler(RbCheckedChanged);
            //
            // label1
            //
            label1.AutoSize = true;
            label1.BackColor = Color.Firebrick;
            label1.Location = new Point(204, 79);
            label1.MaximumSize = new Size(3, 22);
            label1.MinimumSize = new Size(3, 22);
            label1.Name = "label1";
            label1.Size = new Size(3, 22);
            label1.TabIndex = 76;
            //
            // label2
            //
            label2.AutoSize = true;
            label2.BackColor = Color.Firebrick;
            label2.Font = new Font("Verdana", 9F);
            label2.Location = new Point(204, 133);
            label2.MaximumSize = new Size(3, 23);
            label2.MinimumSize = new Size(3, 23);
            label2.Name = "label2";
            label2.Size = new Size(3, 23);
            label2.TabIndex = 77;
            //
            // panel1
            //
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(cbSites);
            panel1.Location = new Point(208, 133);
            panel1.Name = "panel1";
            panel1.Size = new Size(228, 23);
            panel1.TabIndex = 80;
            //
            // cbSites
            //
            cbSites.Dock = DockStyle.Fill;
            cbSites.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSites.FlatStyle = FlatStyle.Flat;
            cbSites.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            cbSites.ForeColor = Color.FromArgb(51, 63, 76);
            cbSites.FormattingEnabled = true;
            cbSites.ItemHeight = 14;
            cbSites.Location = new Point(0, 0);
            cbSites.Name = "cbSites";
            cbSites.Size = new Size(226, 22);
            cbSites.TabIndex = 6;
            cbSites.Visible = false;
            cbSites.EnabledChanged += new EventHandler(cbSites_EnabledChanged);
            //
            // bindingInfo
            //
            bindingInfo.BackColor = Color.Transparent;
            bindingInfo.BackgroundImageLayout = ImageLayout.Stretch;
            bindingInfo.ButtonBorderMask = null;
            bindingInfo.ButtonDownBottomColour = Color.FromArgb(206, 231, 247);
            bindingInfo.ButtonDownTopColour = Color.FromArgb(206, 231, 247);
            bindingInfo.ButtonFocusImage = (Image)resources.GetObject("bindingInfo.ButtonFocusImage");
            bindingInfo.ButtonImage = null;
            bindingInfo.ButtonImageAlign = ContentAlignment.MiddleLeft;
            bindingInfo.ButtonPressedBottomColour = Color.FromArgb(232, 239, 229);
            bindingInfo.ButtonPressedTopColour = Color.FromArgb(232, 239, 229);
            bindingInfo.ButtonUpBottomColour = Color.White;
            bindingInfo.ButtonUpTopColour = Color.White;
            bindingInfo.cursor = Cursors.Hand;
            bindingInfo.Cursor = Cursors.Hand;
            bindingInfo.DialogResult = DialogResult.None;
            bindingInfo.disabledFontForeColor = Color.Gray;
            bindingInfo.enabled = true;
            bindingInfo.enabledFontForeColor = Color.FromArgb(51, 63, 76);
            bindingInfo.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            bindingInfo.ForeColor = Color.FromArgb(51, 63, 76);
            bindingInfo.HasBorder = true;
            bindingInfo.imagePadding = new Padding(0);
            bindingInfo.Location = new Point(443, 165);
            bindingInfo.Margin = new Padding(0);
            bindingInfo.Name = "bindingInfo";
            bindingInfo.Size = new Size(82, 22);
            bindingInfo.TabIndex = 83;
            bindingInfo.text = "B&indings";
            bindingInfo.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(bindingInfo_ImageButton_Clicked);
            //
            // SmartFormsWebsitePanel
            //
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(249, 250, 248);
            Controls.Add(bindingInfo);
            Controls.Add(panel1);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(rbNew);
            Controls.Add(rbExisting);
            Controls.Add(txtSite);
            Controls.Add(btnRefresh);
            Controls.Add(lblSiteUrl);
            Controls.Add(lblWebsites);
            Name = "SmartFormsWebsitePanel";
            Load += new EventHandler(SmartFormsWebsitePanel_Load);
            Controls.SetChildIndex(lblWebsites, 0);
            Controls.SetChildIndex(lblSiteUrl, 0);
            Controls.SetChildIndex(btnRefresh, 0);
            Controls.SetChildIndex(txtSite, 0);
            Controls.SetChildIndex(rbExisting, 0);
            Controls.SetChildIndex(rbNew, 0);
            Controls.SetChildIndex(label1, 0);
            Controls.SetChildIndex(label2, 0);
            Controls.SetChildIndex(panel1, 0);
            Controls.SetChildIndex(bindingInfo, 0);
            Controls.SetChildIndex(lblHeading, 0);
            Controls.SetChildIndex(lblInfo, 0);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
