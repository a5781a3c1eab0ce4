using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Panels;
using SourceCode.SetupManager.UI.Common;
using SourceCode.SetupManager.UI.Popups;

namespace SourceCode.SetupManager.UI.Panels
{
    /// <summary>
    /// The web site of the smartforms runtime, built like SmartFormsWebsitePanel: a new site by
    /// name or an existing IIS site, then its bindings. On Next the site goes to
    /// [K2RUNTIMESITENAME] and [K2RUNTIMESITEID], and the binding step fills the runtime URL
    /// variables ([K2RUNTIMESITEURL], [PRIMARY_RUNTIME]) the summary shows.
    /// </summary>
    public class FormsRuntimeWebsite : ContentBasePanel
    {
        /// <summary>
        /// Set once the Bindings button has opened the dialog and never cleared, so from then on
        /// FinishPanel does not open it again.
        /// </summary>
        private bool _bindingPanelShown;
        /// <summary>
        /// Set the first time the panel is really shown; after that the upgrade skip no longer
        /// applies, so going back shows it.
        /// </summary>
        private bool _doNotSkip;
        /// <summary>
        /// The last new-site name that passed ValidSiteName; empty until one has.
        /// </summary>
        private string _newsite = string.Empty;
        private Label lblSiteUrl;
        private Label lblWebsites;
        private TextBox txtSite;
        private RadioButton rbNew;
        private RadioButton rbExisting;
        private ComboBox cbSites;
        private ImageButton.ImageButton btnRefresh;
        private ImageButton.ImageButton bindingInfo;

        /// <summary>
        /// The runtime's config file and variable names, passed to each Website call that reads or
        /// writes them.
        /// </summary>
        private readonly VariableBundle _variableBundle = Website.GetVariableBundle(SitePanels.Runtime);

        public FormsRuntimeWebsite()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false, keeping the user here, when the name is empty, taken or has special
        /// characters; the config variables are written only after every check passes.
        /// </summary>
        public override bool FinishPanel()
        {
            // Reset on every call so the flag reflects only the choice finally accepted.
            Global.bNewSite = false;

            string siteName;
            if (rbExisting.Checked)
            {
                // cbSites is a drop-down list, so its text is a listed site, or empty when none is
                // selected.
                siteName = cbSites.Text.Trim();
                if (siteName.Length == 0)
                {
                    Global.MsgBox(ParentForm, string.Empty, Global.GetString("RUNTIME_WEBSITE_SITEEMPTY"), MessageBoxButtons.OK);
                    return false;
                }
            }
            else
            {
                siteName = txtSite.Text.Trim();
                if (siteName.Length == 0)
                {
                    Global.MsgBox(ParentForm, string.Empty, Global.GetString("RUNTIME_WEBSITE_SITEEMPTY"), MessageBoxButtons.OK);
                    return false;
                }

                Global.bNewSite = true;

                // A name already checked is not checked again.
                if (!_newsite.Equals(siteName))
                {
                    if (!Website.ValidSiteName(siteName, ParentForm, cbSites))
                    {
                        Global.MsgBox(ParentForm, string.Empty, Global.GetString("RUNTIME_WEBSITE_SITEEXISTS"), MessageBoxButtons.OK);
                        return false;
                    }
                    // Remembered only after it passes, so a rejected name is checked again next
                    // time.
                    _newsite = siteName;
                }

                // The trimmed name is written back so the special-character check reads the same
                // text that is stored.
                txtSite.Text = siteName;
                if (!Website.CheckSpecialCharacters(txtSite, ParentForm))
                {
                    return false;
                }
            }

            Config.SetVariable("[K2RUNTIMESITENAME]", siteName);
            var webFunctions = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());
            // A new site has no id until it is created; the summary then finds it by name.
            Config.SetVariable("[K2RUNTIMESITEID]", webFunctions.SiteNameExists(siteName) ? Convert.ToString(webFunctions.GetSiteID(siteName)) : string.Empty);

            // The binding dialog is opened here only when the Bindings button has not opened it.
            if (!_bindingPanelShown)
            {
                Website.DoUrlBinding(ParentForm, _variableBundle, siteName, false, false, null);
            }

            DialogShown = true;
            return true;
        }

        public override void ActivatePanel()
        {
            // On an upgrade the claims and environment fields are kept, and the panel is skipped
            // while the custom config still points at one of the stored runtime addresses.
            if (Website.SkipPanelForUpgrade())
            {
                // Set before the skip test; if the panel is shown after all, both are cleared
                // again below.
                Config.SetVariable("[PRESERVE_CLAIMS_RT]", true);
                Config.SetVariable("[PRESERVE_ENVIRONMENTFIELDS_RT]", true);

                string currentCustomConfigPath = SiteUrls.GetConfigFileURL(_variableBundle.CustomConfigFile, _variableBundle.CustomConfigFileXPath);
                bool noCustomChangesMade = currentCustomConfigPath.Equals(Config.GetVariable(_variableBundle.SslVariable), StringComparison.OrdinalIgnoreCase)
                                           || currentCustomConfigPath.Equals(Config.GetVariable(_variableBundle.NonSslVariable), StringComparison.OrdinalIgnoreCase);
                SC_Trace.Write("noCustomChangesMade : {0}", noCustomChangesMade);

                if (noCustomChangesMade && !_doNotSkip)
                {
                    Website.EnsurePanelSkip(_variableBundle);
                    // Returning here skips LocalizePanel and base activation, so the panel's
                    // fields are not set up.
                    HidePanel("SF_RUNTIMESITE", -1);
                    return;
                }
            }

            _doNotSkip = true;
            Config.SetVariable("[PRESERVE_CLAIMS_RT]", false);
            Config.SetVariable("[PRESERVE_ENVIRONMENTFIELDS_RT]", false);

            // Must come before the existence check below, because it fills in the default site
            // name that the check reads.
            LocalizePanel();
            base.ActivatePanel();

            // The radio choice follows the name: a site that exists is selected as existing.
            if (new WebFunctions().SiteNameExists(txtSite.Text))
            {
                rbExisting.Checked = true;
                cbSites.Text = txtSite.Text;
            }
            else
            {
                rbNew.Checked = true;
            }
            // Called directly because setting Checked to the value it already has raises no
            // CheckedChanged, yet the enabled states and info text must match.
            RbCheckedChanged(this, EventArgs.Empty);
        }

        protected override void LocalizePanel()
        {
            lblHeading.Text = Global.GetString("RUNTIME_WEBSITE_HEADING");
            lblInfo.Text = Global.GetString("RUNTIME_WEBSITE_INFO1");
            btnRefresh.text = Global.GetString("RUNTIME_WEBSITE_BTN_REFRESH");
            lblWebsites.Text = Global.GetString("RUNTIME_WEBSITE_NAME");
            lblSiteUrl.Text = Global.GetString("RUNTIME_WEBSITE_NAME");
            rbExisting.Text = Global.GetString("RUNTIME_WEBSITE_USE_EXISTING");
            rbNew.Text = Global.GetString("RUNTIME_WEBSITE_CREATE_NEW");

            _helpIndex = Global.GetString("RUNTIME_WEBSITE_INDEX");
            _helpTopic = Global.GetString("RUNTIME_WEBSITE_HELP");

            // The runtime usually shares the designer's site, so that name is the first default.
            if (string.IsNullOrEmpty(txtSite.Text))
            {
                if (!Config.VariableEmpty("[K2RUNTIMESITENAME]"))
                {
                    txtSite.Text = Config.GetVariable("[K2RUNTIMESITENAME]");
                }
                else if (!Config.VariableEmpty("[K2SFSITENAME]"))
                {
                    txtSite.Text = Config.GetVariable("[K2SFSITENAME]");
                }
                else
                {
                    txtSite.Text = Config.GetVariable("[K2SITENAME]");
                }
            }

            try
            {
                ArrayList sites = Website.PopulateSites(cbSites, txtSite.Text, rbExisting);
                // With no site listed, only a new site can be chosen.
                if (sites.Count == 0)
                {
                    rbExisting.Enabled = false;
                    rbNew.Checked = true;
                }
            }
            catch (Exception e)
            {
                // Without IIS there is no site to pick; a new site can still be named.
                SC_Trace.Write("Exception when trying to populate site names: " + e.Message, SourceCodeLog.MSG_ID.Info);
                rbExisting.Enabled = false;
                rbNew.Checked = true;
            }
        }

        private void RbCheckedChanged(object sender, EventArgs e)
        {
            // Only the control of the chosen option is editable; the other keeps its text.
            cbSites.Enabled = rbExisting.Checked;
            txtSite.Enabled = !rbExisting.Checked;
            lblInfo.Text = Global.GetString(rbExisting.Checked ? "RUNTIME_WEBSITE_INFO5" : "RUNTIME_WEBSITE_INFO6");
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            Website.PopulateSites(cbSites, txtSite.Text, rbExisting);
        }

        private void bindingInfo_ImageButton_Clicked(object sender, EventArgs e)
        {
            // The site whose bindings are edited follows the current radio choice.
            string siteName = rbExisting.Checked ? cbSites.Text : txtSite.Text;
            Website.DoUrlBinding(ParentForm, _variableBundle, siteName, false, true, null);
            _bindingPanelShown = true;
        }

        /// <summary>
        /// Gives both panel buttons the same look; only the name, place and tab order differ.
        /// </summary>
        private static ImageButton.ImageButton CreateButton(string name, Point location, int tabIndex)
        {
            ImageButton.ImageButton button = new ImageButton.ImageButton();
            button.BackColor = Color.Transparent;
            button.ButtonDownBottomColour = Color.FromArgb(206, 231, 247);
            button.ButtonDownTopColour = Color.FromArgb(206, 231, 247);
            button.ButtonPressedBottomColour = Color.FromArgb(232, 239, 229);
            button.ButtonPressedTopColour = Color.FromArgb(232, 239, 229);
            button.ButtonUpBottomColour = Color.White;
            button.ButtonUpTopColour = Color.White;
            button.cursor = Cursors.Hand;
            button.disabledFontForeColor = Color.Gray;
            button.enabled = true;
            button.enabledFontForeColor = Color.FromArgb(51, 63, 76);
            button.Font = new Font("Verdana", 9F, FontStyle.Bold);
            button.HasBorder = true;
            button.Location = location;
            button.Margin = new Padding(0);
            button.Name = name;
            button.Size = new Size(82, 23);
            button.TabIndex = tabIndex;
            return button;
        }

        private void InitializeComponent()
        {
            this.lblSiteUrl = new Label();
            this.lblWebsites = new Label();
            this.txtSite = new TextBox();
            this.rbNew = new RadioButton();
            this.rbExisting = new RadioButton();
            this.cbSites = new ComboBox();
            this.btnRefresh = CreateButton("btnRefresh", new Point(443, 133), 7);
            this.bindingInfo = CreateButton("bindingInfo", new Point(443, 165), 8);
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new Font("Verdana", 12F);
            this.lblHeading.Location = new Point(20, 21);
            // 
            // rbNew
            // 
            this.rbNew.AutoSize = true;
            this.rbNew.BackColor = Color.Transparent;
            this.rbNew.Checked = true;
            this.rbNew.FlatStyle = FlatStyle.Flat;
            this.rbNew.Font = new Font("Verdana", 9F);
            this.rbNew.ForeColor = Color.FromArgb(51, 63, 76);
            this.rbNew.Location = new Point(25, 53);
            this.rbNew.Name = "rbNew";
            this.rbNew.TabIndex = 3;
            this.rbNew.TabStop = true;
            this.rbNew.Text = "Create a new Website";
            this.rbNew.UseVisualStyleBackColor = false;
            this.rbNew.CheckedChanged += new EventHandler(this.RbCheckedChanged);
            // 
            // lblSiteUrl
            // 
            this.lblSiteUrl.AutoSize = true;
            this.lblSiteUrl.BackColor = Color.Transparent;
            this.lblSiteUrl.Font = new Font("Verdana", 9F);
            this.lblSiteUrl.ForeColor = Color.FromArgb(51, 63, 76);
            this.lblSiteUrl.Location = new Point(41, 83);
            this.lblSiteUrl.Name = "lblSiteUrl";
            this.lblSiteUrl.Text = "Web site name:";
            // 
            // txtSite
            // 
            this.txtSite.BorderStyle = BorderStyle.FixedSingle;
            this.txtSite.Font = new Font("Verdana", 9F);
            this.txtSite.Location = new Point(208, 79);
            this.txtSite.Name = "txtSite";
            this.txtSite.Size = new Size(317, 22);
            this.txtSite.TabIndex = 4;
            // 
            // rbExisting
            // 
            this.rbExisting.AutoSize = true;
            this.rbExisting.BackColor = Color.Transparent;
            this.rbExisting.FlatStyle = FlatStyle.Flat;
            this.rbExisting.Font = new Font("Verdana", 9F);
            this.rbExisting.ForeColor = Color.FromArgb(51, 63, 76);
            this.rbExisting.Location = new Point(25, 107);
            this.rbExisting.Name = "rbExisting";
            this.rbExisting.TabIndex = 5;
            this.rbExisting.Text = "Use an existing Website";
            this.rbExisting.UseVisualStyleBackColor = false;
            this.rbExisting.CheckedChanged += new EventHandler(this.RbCheckedChanged);
            // 
            // lblWebsites
            // 
            this.lblWebsites.AutoSize = true;
            this.lblWebsites.BackColor = Color.Transparent;
            this.lblWebsites.Font = new Font("Verdana", 9F);
            this.lblWebsites.ForeColor = Color.FromArgb(51, 63, 76);
            this.lblWebsites.Location = new Point(41, 137);
            this.lblWebsites.Name = "lblWebsites";
            this.lblWebsites.Text = "Web site name:";
            // 
            // cbSites
            // 
            this.cbSites.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbSites.FlatStyle = FlatStyle.Flat;
            this.cbSites.Font = new Font("Verdana", 9F);
            this.cbSites.ForeColor = Color.FromArgb(51, 63, 76);
            this.cbSites.Location = new Point(208, 133);
            this.cbSites.Name = "cbSites";
            this.cbSites.Size = new Size(228, 22);
            this.cbSites.TabIndex = 6;
            // 
            // btnRefresh, bindingInfo
            // 
            this.btnRefresh.text = "Refresh";
            this.btnRefresh.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnRefresh_Click);
            this.bindingInfo.text = "B&indings";
            this.bindingInfo.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.bindingInfo_ImageButton_Clicked);
            // 
            // FormsRuntimeWebsite
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.rbNew);
            this.Controls.Add(this.lblSiteUrl);
            this.Controls.Add(this.txtSite);
            this.Controls.Add(this.rbExisting);
            this.Controls.Add(this.lblWebsites);
            this.Controls.Add(this.cbSites);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.bindingInfo);
            this.Name = "FormsRuntimeWebsite";
            foreach (Control control in new Control[] { this.rbNew, this.lblSiteUrl, this.txtSite, this.rbExisting, this.lblWebsites, this.cbSites, this.btnRefresh, this.bindingInfo })
            {
                this.Controls.SetChildIndex(control, 0);
            }
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
