/*
 * A setup wizard panel where the user picks a standalone server, a server farm (configuring the
 * first node or adding this machine to an existing farm) or a license-only update, and the choice
 * is written into shared Global fields and Config variables. The Load handler calls LocalizePanel,
 * which fills texts and sets the initial radio states from Config and Global. ActivatePanel
 * enables or hides options based on license type and execution path. The CheckedChanged handlers
 * keep the info label, the farm name box and _isDirty in step with the selection. FinishPanel runs
 * when the user leaves the panel: it checks the farm name, sets the install type and the
 * load-balancer host variables, and has the parent Main form rebuild the panels that follow.
 */
using System;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Windows;
using SourceCode.Install.Common.Classes;
using System.Text;
using System.Drawing;
using System.ServiceProcess;

namespace SourceCode.SetupManager.Panels
{
    /// <summary>
    /// lblHeading, lblInfo, _helpIndex and _helpTopic are not declared in this class and come from
    /// ContentBasePanel.
    /// </summary>
    public class ConfigFarmPanel : ContentBasePanel
    {
        #region Member Variables
        /// <summary>
        /// InitializeComponent never assigns this container, so the null check in Dispose normally
        /// skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// A 3-pixel-wide red bar placed directly left of txtlServer inside pnlFarm; nothing
        /// outside InitializeComponent touches it.
        /// </summary>
        private System.Windows.Forms.Label lblau;
        /// <summary>
        /// Holds the farm name; FinishPanel copies its text into Global.sLBHostServer and, for farm
        /// installs, into [LBHOSTSERVERNAME].
        /// </summary>
        private System.Windows.Forms.TextBox txtlServer;
        private System.Windows.Forms.Label lblServerName;
        /// <summary>
        /// rbFarm, rbAlone and rbUDT share this panel as their container, so WinForms keeps them
        /// mutually exclusive; rbConfigure and rbUpdate sit inside pnlFarm and form a second,
        /// separate group.
        /// </summary>
        private System.Windows.Forms.RadioButton rbFarm;
        private System.Windows.Forms.RadioButton rbAlone;
        private System.Windows.Forms.RadioButton rbConfigure;
        private System.Windows.Forms.RadioButton rbUpdate;
        /// <summary>
        /// Enabled only while farm mode is active; the help index and several handlers read its
        /// Enabled state.
        /// </summary>
        private Panel pnlFarm;
        private RadioButton rbUDT;

        /// <summary>
        /// Starts true, and every handler plus the Load handler sets it again. FinishPanel clears
        /// it only after the full path, so a later FinishPanel with no changes (and rbUDT
        /// unchecked) takes the lighter branch.
        /// </summary>
        private bool _isDirty = true;
        #endregion

        #region Properties

        #endregion

        #region Constructors

        public ConfigFarmPanel()
            : base()
        {
            // The text and checked states set here are overwritten by LocalizePanel when the Load
            // event fires.
            InitializeComponent();
        }

        #endregion

        #region Methods
        /// <summary>
        /// An existing load-balanced setup pre-fills the stored host name and forces
        /// Global.bServerFarm on. Otherwise the box gets the LDAP form of the user's domain, which
        /// validateCluster rejects, so a new farm needs a different name typed in.
        /// </summary>
        protected override void LocalizePanel()
        {
            if (true == Config.GetVariable("[ISNLB]").Equals("true", StringComparison.OrdinalIgnoreCase))
            {

                txtlServer.Text = Config.GetVariable("[LBHOSTSERVERNAME]");
                Global.bServerFarm = true;
            }
            else
            {
                txtlServer.Text = UserAccounts.FriendlyDomainToLdapDomain(System.Environment.UserDomainName);
            }
            // FONTTYPE supplies a font family name; each label gets a new Font with that family
            // but keeps its own size and style.
            String FontType = Global.GetString("FONTTYPE");

            this.lblInfo.Font = new System.Drawing.Font(FontType, this.lblInfo.Font.Size, this.lblInfo.Font.Style);
            this.lblHeading.Font = new System.Drawing.Font(FontType, this.lblHeading.Font.Size, this.lblHeading.Font.Style);
            this.lblHeading.Text = Global.GetString("FARM_HEADING");
            this.lblInfo.Text = Global.GetString("FARM_INFO");

            this.lblServerName.Font = new System.Drawing.Font(FontType, this.lblServerName.Font.Size, this.lblServerName.Font.Style);
            this.lblServerName.Text = Global.GetString("FARM_LBL");

            // Store the machine Name in the LoadBalanced server by default to help in updating & reconfigure scenario.

            Global.sLBHostServer = Config.GetVariable("[LBHOSTSERVERNAME]");

            this.rbFarm.Text = Global.GetString("FARM_FARM");
            this.rbAlone.Text = Global.GetString("FARM_ALONE");
            this.rbUDT.Text = Global.GetString("FARM_LICENSEUPDATE");
            _helpIndex = Global.GetString("FARM_INDEX");
            _helpTopic = Global.GetString("FARM_HELP");
           

            // Assigning Checked raises the CheckedChanged handlers, so these lines also update
            // pnlFarm, lblInfo and _isDirty.
            this.rbFarm.Checked = Global.bServerFarm;
            this.rbAlone.Checked = !Global.bServerFarm;

            // In a normal run rbConfigure mirrors Global.bConfigureFarm. In a reconfigure run the
            // mapping is reversed (bConfigureFarm true checks rbUpdate) and the reconfigure labels
            // are used.
            if (Global.bReconfigure == false)
            { 
                // ActivatePanel also sets rbUDT.Visible, so whichever of the two runs later
                // decides whether the option shows.
                if(Global.ProductConfig.UItype == UITYPE.advanced)
                {
                    this.rbUDT.Visible = false;
                }
                this.rbConfigure.Checked = Global.bConfigureFarm;
                this.rbUpdate.Checked = !Global.bConfigureFarm;

                this.rbConfigure.Text = Global.GetString("FARM_CONFIGURE");
                this.rbUpdate.Text = Global.GetString("FARM_UPDATE");
            }
            else {
                this.rbConfigure.Checked = !Global.bConfigureFarm;
                this.rbUpdate.Checked = Global.bConfigureFarm;

                this.rbConfigure.Text = Global.GetString("FARM_RECONFIGURE");
                this.rbUpdate.Text = Global.GetString("FARM_REUPDATE");

            }

        }

        /// <summary>
        /// The farm option is enabled when Config reports an ENTERPRISE or PARTNER license type
        /// (case-insensitive), when the licensed product variable matches one exact case-sensitive
        /// value, or when Global.liccenseType gives the same answer. Otherwise it is disabled.
        /// </summary>
        public override void ActivatePanel()
        {
            base.ActivatePanel();
            if (Config.GetVariable("[LICENSETYPE]").Equals("ENTERPRISE", StringComparison.OrdinalIgnoreCase) 
                || Config.GetVariable("[LICENSEDPRODUCT]").Equals("K2BLACKPEARL") || Config.GetVariable("[LICENSETYPE]").Equals("PARTNER", StringComparison.OrdinalIgnoreCase))
            {
                this.rbFarm.Enabled = true;
            }
            else if (Global.liccenseType.Equals(LicenseType.Enterprise) || Config.GetVariable("[LICENSEDPRODUCT]").Equals("K2BLACKPEARL") || Global.liccenseType.Equals(LicenseType.Partner))
            {
                this.rbFarm.Enabled = true;
            }
            else 
            {
                this.rbFarm.Enabled = false;
            }

            // Stays empty when the previous configuration has no license type, and then the
            // DEVELOPER test below simply fails.
            string sOldLicense = string.Empty;
            if (Global.aOldConfigVariables.ContainsKey("[LICENSETYPE]"))
            {
                sOldLicense = Global.aOldConfigVariables["[LICENSETYPE]"];
            }

            // if license is changed from developer to enterprise allow upgrad license
            if (Config.GetVariable("[LICENSETYPE]").Equals("DEVELOPER") || sOldLicense.Equals("DEVELOPER") || Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Configure)
            {
                // The license-update option is hidden when the current or previous license type is
                // exactly "DEVELOPER" (case-sensitive) or the run is not on the Configure
                // execution path; otherwise it is shown.
                this.rbUDT.Visible = false;
            }
            else 
            {
                this.rbUDT.Visible = true;
            }
        }

        /// <summary>
        /// Do the panel setup when leaving the panel.
        /// </summary>
        /// <returns></returns>
        public override bool FinishPanel()
        {
            // The CheckedChanged handlers restore Global.aSelectedItems from this saved value
            // while Global.bLicenseUpdate is set.
            saveSelectedItems();

            // The globals are updated before the checks below, so bFirstNode and the cluster check
            // see the new choice; they stay changed even if this method later returns false.
            Global.bServerFarm = rbFarm.Checked;
            Global.bConfigureFarm = rbConfigure.Checked;

            // Only farm plus configure marks a first node. Adding to a farm, standalone and
            // license update all clear bFirstNode.
            if (rbConfigure.Checked && rbFarm.Checked)
            {
                SourceCodeLog.LogMsg(this.ToString(), "Configure first farm node", SourceCodeLog.MSG_ID.DEBUG);
                Global.bFirstNode = true;
            }
            else
            {
                SourceCodeLog.LogMsg(this.ToString(), "Add node to farm", SourceCodeLog.MSG_ID.DEBUG);
                Global.bFirstNode = false;
            }

            // Only a new farm on a domain-joined machine is checked, and short-circuiting means
            // validateCluster (which pings) runs only in that case. Answering No keeps the user on
            // this panel; Yes continues despite the failed check.
            if (Global.bConfigureFarm && Global.bServerFarm && Network.IsInDomain() && validateCluster() == false)
            {
                if (Global.MsgBox(this.ParentForm, string.Empty, Global.GetString("FARM_ERROR_QUESTION"), MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    SourceCodeLog.LogMsg(this.ToString(), "Unable to validate cluster", SourceCodeLog.MSG_ID.DEBUG);
                    return false;
                }
            }

            // The full path runs when something changed or a license update is chosen. It writes
            // Config, sets the install type, rebuilds the dialog list and clears _isDirty.
            if (_isDirty || rbUDT.Checked)
            {
                Global.sLBHostServer = txtlServer.Text;
                // Reset here because only the license-update branch below sets it to true.
                Global.bLicenseUpdate = false;
                //Check the Farm or standalone
                if (rbFarm.Checked)
                {
                    if (rbConfigure.Checked)
                    {
                        // [PTA_OPTION] is written only when configuring a new farm; adding to a
                        // farm leaves it unchanged.
                        Config.SetVariable("[PTA_OPTION]", "ClientKerberos");
                        SourceCodeLog.LogMsg(this.ToString(), "Configure farm selected", SourceCodeLog.MSG_ID.DEBUG);

                        Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.configureFarm;
                    }
                    else
                    {
                        SourceCodeLog.LogMsg(this.ToString(), "Add to farm selected", SourceCodeLog.MSG_ID.DEBUG);
                        Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.addToFarm;
                    }

                    // Both the name and FQDN variables receive the text exactly as typed.
                    Config.SetVariable("[LBHOSTSERVERNAME]", Global.sLBHostServer);
                    Config.SetVariable("[LBHOSTSERVERFQDN]", Global.sLBHostServer);
                    Config.SetVariable("[ISNLB]", "true");
                }
                else if (rbUDT.Checked == true)
                {
                    // This branch points the LB host at the local host server and leaves [ISNLB]
                    // and [LBHOSTSERVERFQDN] as they were.
                    Config.SetVariable("[LBHOSTSERVERNAME]", Config.GetVariable("[HOSTSERVERNAME]"));
                    Global.bLicenseUpdate = true;
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.licenseUpdate;
                    SourceCodeLog.LogMsg(this.ToString(), "Update license selected", SourceCodeLog.MSG_ID.DEBUG);

                    // Uncheck all web components due to the uneeded reconfigure on the web component
                    foreach (SC_Component oComponent in Global.ProductConfig.Components)
                    {
                        // The type is compared case-sensitively against "SERVER"; matching
                        // components are selected and every other component is deselected.
                        if (oComponent.ComponentType == "SERVER")
                        {
                            oComponent.ComponentSelected = true;
                        }
                        else
                        {
                            oComponent.ComponentSelected = false;
                        }
                    }

                }
                else
                {
                    // A previous farm setup ([ISNLB] exactly "true" here) needs confirmation
                    // before it becomes standalone; No returns false and leaves Config untouched.
                    if (Config.GetVariable("[ISNLB]").Equals("true") == true)
                    {

                        if (Global.MsgBox(this.ParentForm, string.Empty, Global.GetString("FARM_DOWNGRADE_QUESTION"), MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            return false;
                        }
                        SourceCodeLog.LogMsg(this.ToString(), "Downgrading from farm", SourceCodeLog.MSG_ID.DEBUG);
                    }

                    // For standalone, the LB host name becomes the machine's own host name and the
                    // farm flag is cleared.
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.standalone;
                    Config.SetVariable("[LBHOSTSERVERNAME]", Config.GetVariable("[HOSTSERVERNAME]"));

                    Config.SetVariable("[ISNLB]", "false");

                }

                SourceCodeLog.LogMsg("FARM", "Load Balenced Server set to " + Global.sLBHostServer, SourceCodeLog.MSG_ID.DEBUG);

                Global.bServerFarm = rbFarm.Checked;
                Global.bConfigureFarm = rbConfigure.Checked;
                // ResetNextPanels below reads Global.aDialogs, so this call must come first, with
                // the install type passed as an int.
                Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);

                // Tell the parent to modify the dialog list based on selections from this dialog panel.
                ((Main)this.ParentForm).ResetNextPanels(this, Global.aDialogs);

                // Until a handler marks the panel dirty again, a later FinishPanel takes the
                // lighter path.
                this._isDirty = false;
            }
            // Update the LB host server.
            else
            {
                // The lighter path repeats the install-type and host-name choices, but without the
                // PTA option, component changes, downgrade prompt or logging.
                Global.sLBHostServer = txtlServer.Text;

                if (rbFarm.Checked)
                {
                    if (rbConfigure.Checked)
                    {
                        Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.configureFarm;
                    }
                    else
                    {
                        Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.addToFarm;
                    }
                    Config.SetVariable("[LBHOSTSERVERNAME]", Global.sLBHostServer);
                    Config.SetVariable("[ISNLB]", "true");

                }
                else if (rbUDT.Checked == true)
                {
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.licenseUpdate;
                    Config.SetVariable("[LBHOSTSERVERNAME]", Config.GetVariable("[HOSTSERVERNAME]"));
                    Config.SetVariable("[ISNLB]", "false");

                }
                else
                {
                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.standalone;
                    Config.SetVariable("[LBHOSTSERVERNAME]", Config.GetVariable("[HOSTSERVERNAME]"));
                    Config.SetVariable("[ISNLB]", "false");
                }

                SourceCodeLog.LogMsg("FARM", "Load Balenced Server set to " + Global.sLBHostServer, SourceCodeLog.MSG_ID.DEBUG);


                // For a farm, the FQDN is the LB name as typed. Otherwise it is built from host
                // and domain, e.g. host "srv1" and [FQDN] "corp.local" give "srv1.corp.local".
                if (Config.GetVariable("[ISNLB]").Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    Config.SetVariable("[LBHOSTSERVERFQDN]", Config.GetVariable("[LBHOSTSERVERNAME]"));
                }
                else
                {
                    Config.SetVariable("[LBHOSTSERVERFQDN]", Config.GetVariable("[HOSTSERVERNAME]") + "." + Config.GetVariable("[FQDN]"));
                }

                Global.bServerFarm = rbFarm.Checked;
                Global.bConfigureFarm = rbConfigure.Checked;
                Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);

                // Tell the parent to modify the dialog list based on selections from this dialog panel.
                ((Main)this.ParentForm).ResetNextPanels(this, Global.aDialogs);
            }

            // Returning true lets the wizard move past this panel.
            return true;
        }
        #endregion

        #region Events

        /// <summary>
        /// Get called when the form is loading.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigFarmPanel_Load(object sender, EventArgs e)
        {
            // The Checked assignments inside LocalizePanel already raise the handlers; the call
            // after it then sets pnlFarm from Global.bServerFarm.
            LocalizePanel();
            // Makes sure the first FinishPanel takes the full path.
            _isDirty = true;
            grpFarmEnabled(Global.bServerFarm, false);
        }

        /// <summary>
        /// Enabled the group box and move to the next screen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbFarm_CheckedChanged(object sender, EventArgs e)
        {
            //Set Previously Selected Components only when License is changed.
            if(Global.bLicenseUpdate)
            {
                // The handler runs when rbFarm is checked and when it is unchecked. After a
                // license update was chosen, this puts back the component selection saved by
                // saveSelectedItems.
                Global.aSelectedItems = Global.aOldConfigs;
            }
            _isDirty = true;
          
            // Passes true in both cases; grpFarmEnabled still shows the standalone text and
            // enables Next when rbFarm is not checked.
            grpFarmEnabled(true);

            // The help index follows pnlFarm: the custom farm topic while it is enabled, the
            // general topic otherwise.
            this._helpIndex = pnlFarm.Enabled ? Global.GetString("CUSTOM_FARM_INDEX") : Global.GetString("FARM_INDEX");
        }


        /// <summary>
        /// If alone was checked then disable farmname and go to the next screen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbAlone_CheckedChanged(object sender, EventArgs e)
        {
            //Set Previously Selected Components only when License is changed.
            if(Global.bLicenseUpdate)
            {
                Global.aSelectedItems = Global.aOldConfigs;
            }
            _isDirty = true;
            grpFarmEnabled(false);

            // On uncheck, both inner radios get back the designer text colour (51, 63, 76); the
            // text box ends up enabled in both branches.
            if (!rbAlone.Checked)
            {
                rbUpdate.ForeColor = Color.FromArgb(51, 63, 76); 
                rbConfigure.ForeColor = Color.FromArgb(51, 63, 76);
                txtlServer.Enabled = true;
            }
            else 
            {
                txtlServer.Enabled = true;
            }

            this._helpIndex = pnlFarm.Enabled ? Global.GetString("CUSTOM_FARM_INDEX") : Global.GetString("FARM_INDEX");
        }

        /// <summary>
        /// If the group box is not enabled than go to the next page since we are not going to configure a farm
        /// </summary>
        /// <param name="bEnabled"></param>
        private void grpFarmEnabled(bool bEnabled, bool validate)
        {
            // just to make it eaiser so that we do not have to check all the time.
            if (bEnabled == false || rbFarm.Checked == false)
            {
                ((Main)this.ParentForm).btnNext.Enabled = true;
                // Whenever farm mode is off, Next is always clickable and the standalone
                // explanation is shown.
                lblInfo.Text = Global.GetString("FARM_STANDALONE_INFO");
            }
            // When enabled, the inner radio choice decides the info text and whether the farm name
            // can be edited.
            pnlFarm.Enabled = bEnabled;

            if (bEnabled)
            {
                if (rbConfigure.Checked)
                {
                    grpFarmNameEnabled(true);
                }
                else
                {
                    grpFarmNameEnabled(false);
                }
            }
            _isDirty = true;
        }

        /// <summary>
        /// The shorter overload, used by the event handlers, passes true for validate.
        /// </summary>
        private void grpFarmEnabled(bool bEnabled)
        {
            grpFarmEnabled(bEnabled, true);
        }

        /// <summary>
        /// Enable the farm name textbox.
        /// </summary>
        /// <param name="bEnabled"></param>
        private void grpFarmNameEnabled(bool bEnabled)
        {
            // The info text depends on two things, creating a farm versus joining one, and whether
            // this is a reconfigure run.
            if (bEnabled)
            {
                if (Global.bReconfigure == false)
                {
                    lblInfo.Text = Global.GetString("FARM_CONFIGFARM_INFO");
                }
                else
                {
                    lblInfo.Text = Global.GetString("FARM_RECONFIGFARM_INFO");
                }
            }
            else
            {
                if (Global.bReconfigure == false)
                {
                    // The resource string gets the current farm name inserted through
                    // string.Format, so it reflects the box at the moment this runs.
                    lblInfo.Text = string.Format(Global.GetString("FARM_ADDFARM_INFO"), txtlServer.Text);
                }
                else
                {
                    lblInfo.Text = Global.GetString("FARM_RECONFIGSERVER_INFO");
                }
            }

            // The name box is editable only when creating a farm.
            txtlServer.Enabled = bEnabled;
        }

        /// <summary>
        /// Enable the group box when we want to configure the 
        /// first farm.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbConfigure_CheckedChanged(object sender, EventArgs e)
        {
            //Set Previously Selected Components only when License is changed.
            if(Global.bLicenseUpdate)
            {
                // Runs when rbConfigure is checked and when it is unchecked, and passes true both
                // times.
                Global.aSelectedItems = Global.aOldConfigs;
            }
            grpFarmNameEnabled(true);
            _isDirty = true;
        }

        /// <summary>
        /// Enable the textbox when the user wants to add to 
        /// an existing farm.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbUpdate_CheckedChanged(object sender, EventArgs e)
        {
            // Unlike the other handlers, this one does not restore Global.aSelectedItems.
            grpFarmNameEnabled(false);
            _isDirty = true;
        }


        private void rbUDT_CheckedChanged(object sender, EventArgs e)
        {
             // grpFarmEnabled(false) then leaves pnlFarm disabled and Next enabled, and the next
             // line replaces its standalone text with the license explanation.
             pnlFarm.Enabled = rbFarm.Checked;
             grpFarmEnabled(false);
            lblInfo.Text = Global.GetString("FARM_LICENSE_INFO");
            _isDirty = true;
        }

        private void saveSelectedItems()
        {
            // Only records Global.aSelectedItems; restoring it happens in the CheckedChanged
            // handlers.
            Global.aOldConfigs = Global.aSelectedItems;
        }

        private bool validateCluster()
        {
            // The pre-filled domain default fails without a ping. The empty test does not trim, so
            // whitespace-only text goes on to the ping.
            if (string.IsNullOrEmpty(txtlServer.Text) == true || txtlServer.Text.Trim().Equals(UserAccounts.FriendlyDomainToLdapDomain(System.Environment.UserDomainName)) == true)
            {
                return false;
            }

            // The untrimmed text is what gets pinged; a name that does not answer counts as
            // invalid.
            if (Network.PingSuccess(txtlServer.Text) == false)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // Releases designer-managed components before the base class cleans up the
                    // controls.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblau = new System.Windows.Forms.Label();
            this.txtlServer = new System.Windows.Forms.TextBox();
            this.lblServerName = new System.Windows.Forms.Label();
            this.rbFarm = new System.Windows.Forms.RadioButton();
            this.rbAlone = new System.Windows.Forms.RadioButton();
            this.rbConfigure = new System.Windows.Forms.RadioButton();
            this.rbUpdate = new System.Windows.Forms.RadioButton();
            this.pnlFarm = new System.Windows.Forms.Panel();
            this.rbUDT = new System.Windows.Forms.RadioButton();
            this.pnlFarm.SuspendLayout();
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
            this.lblInfo.Location = new System.Drawing.Point(22, 314);
            this.lblInfo.MaximumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.MinimumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            // 
            // lblau
            // 
            this.lblau.AutoSize = true;
            this.lblau.BackColor = System.Drawing.Color.Firebrick;
            this.lblau.Location = new System.Drawing.Point(252, 48);
            this.lblau.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblau.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblau.Name = "lblau";
            this.lblau.Size = new System.Drawing.Size(3, 22);
            this.lblau.TabIndex = 61;
            // 
            // txtlServer
            // 
            this.txtlServer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtlServer.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtlServer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtlServer.Location = new System.Drawing.Point(256, 48);
            this.txtlServer.Name = "txtlServer";
            this.txtlServer.Size = new System.Drawing.Size(267, 22);
            this.txtlServer.TabIndex = 7;
            // 
            // lblServerName
            // 
            this.lblServerName.AutoSize = true;
            this.lblServerName.BackColor = System.Drawing.Color.Transparent;
            this.lblServerName.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblServerName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblServerName.Location = new System.Drawing.Point(40, 52);
            this.lblServerName.Name = "lblServerName";
            this.lblServerName.Size = new System.Drawing.Size(197, 14);
            this.lblServerName.TabIndex = 58;
            this.lblServerName.Text = "CALRELIO Server Farm Name (FQDN):";
            // 
            // rbFarm
            // 
            this.rbFarm.AutoSize = true;
            this.rbFarm.BackColor = System.Drawing.Color.Transparent;
            this.rbFarm.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbFarm.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbFarm.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.rbFarm.Location = new System.Drawing.Point(25, 77);
            this.rbFarm.Name = "rbFarm";
            this.rbFarm.Size = new System.Drawing.Size(120, 18);
            this.rbFarm.TabIndex = 2;
            this.rbFarm.Text = "CALRELIO Server Farm";
            this.rbFarm.UseVisualStyleBackColor = false;
            this.rbFarm.CheckedChanged += new System.EventHandler(this.rbFarm_CheckedChanged);
            // 
            // rbAlone
            // 
            this.rbAlone.AutoSize = true;
            this.rbAlone.BackColor = System.Drawing.Color.Transparent;
            this.rbAlone.Checked = true;
            this.rbAlone.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbAlone.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbAlone.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.rbAlone.Location = new System.Drawing.Point(25, 55);
            this.rbAlone.Name = "rbAlone";
            this.rbAlone.Size = new System.Drawing.Size(141, 18);
            this.rbAlone.TabIndex = 1;
            this.rbAlone.TabStop = true;
            this.rbAlone.Text = "Standalone Server";
            this.rbAlone.UseVisualStyleBackColor = false;
            this.rbAlone.CheckedChanged += new System.EventHandler(this.rbAlone_CheckedChanged);
            // 
            // rbConfigure
            // 
            this.rbConfigure.AutoSize = true;
            this.rbConfigure.BackColor = System.Drawing.Color.Transparent;
            this.rbConfigure.Checked = true;
            this.rbConfigure.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbConfigure.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbConfigure.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.rbConfigure.Location = new System.Drawing.Point(43, 22);
            this.rbConfigure.Name = "rbConfigure";
            this.rbConfigure.Size = new System.Drawing.Size(120, 18);
            this.rbConfigure.TabIndex = 6;
            this.rbConfigure.TabStop = true;
            this.rbConfigure.Text = "Configure Farm";
            this.rbConfigure.UseVisualStyleBackColor = false;
            this.rbConfigure.CheckedChanged += new System.EventHandler(this.rbConfigure_CheckedChanged);
            // 
            // rbUpdate
            // 
            this.rbUpdate.AutoSize = true;
            this.rbUpdate.BackColor = System.Drawing.Color.Transparent;
            this.rbUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbUpdate.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbUpdate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.rbUpdate.Location = new System.Drawing.Point(43, 0);
            this.rbUpdate.Name = "rbUpdate";
            this.rbUpdate.Size = new System.Drawing.Size(153, 18);
            this.rbUpdate.TabIndex = 5;
            this.rbUpdate.Text = "Add to Existing Farm";
            this.rbUpdate.UseVisualStyleBackColor = false;
            this.rbUpdate.CheckedChanged += new System.EventHandler(this.rbUpdate_CheckedChanged);
            // 
            // pnlFarm
            // 
            this.pnlFarm.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.pnlFarm.Controls.Add(this.rbConfigure);
            this.pnlFarm.Controls.Add(this.rbUpdate);
            this.pnlFarm.Controls.Add(this.lblau);
            this.pnlFarm.Controls.Add(this.txtlServer);
            this.pnlFarm.Controls.Add(this.lblServerName);
            this.pnlFarm.Location = new System.Drawing.Point(0, 99);
            this.pnlFarm.Name = "pnlFarm";
            this.pnlFarm.Size = new System.Drawing.Size(532, 76);
            this.pnlFarm.TabIndex = 4;
            // 
            // rbUDT
            // 
            this.rbUDT.AutoSize = true;
            this.rbUDT.BackColor = System.Drawing.Color.Transparent;
            this.rbUDT.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbUDT.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbUDT.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.rbUDT.Location = new System.Drawing.Point(25, 174);
            this.rbUDT.Name = "rbUDT";
            this.rbUDT.Size = new System.Drawing.Size(166, 18);
            this.rbUDT.TabIndex = 3;
            this.rbUDT.Text = "Update Server License";
            this.rbUDT.UseVisualStyleBackColor = false;
            this.rbUDT.CheckedChanged += new System.EventHandler(this.rbUDT_CheckedChanged);
            // 
            // ConfigFarmPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.rbUDT);
            this.Controls.Add(this.rbAlone);
            this.Controls.Add(this.rbFarm);
            this.Controls.Add(this.pnlFarm);
            this.Name = "ConfigFarmPanel";
            this.Load += new System.EventHandler(this.ConfigFarmPanel_Load);
            this.Controls.SetChildIndex(this.pnlFarm, 0);
            this.Controls.SetChildIndex(this.rbFarm, 0);
            this.Controls.SetChildIndex(this.rbAlone, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.rbUDT, 0);
            this.pnlFarm.ResumeLayout(false);
            this.pnlFarm.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
