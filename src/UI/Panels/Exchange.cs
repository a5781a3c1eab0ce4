/*
 * A setup wizard panel that collects Exchange integration choices and writes them into
 * configuration variables. The choices are whether to enable standard and administrative
 * integration, the user name for each, and the Exchange version. ActivatePanel runs when the panel
 * is shown. It may skip the panel in skip mode, or hide it and write defaults when Exchange is not
 * used; otherwise it builds the managed API object and fills the controls from stored variables.
 * The Load handler sets the checkboxes and only then attaches the handler that keeps the boxes and
 * the version panel consistent. FinishPanel validates the input and writes the variables back,
 * using the API object that ActivatePanel stored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Panels;
using SourceCode.Install.Common;
using SourceCode.SetupManager.UI.Common;
using System.Net;

namespace SourceCode.SetupManager.UI.Panels
{
    /// <summary>
    /// Wizard panel whose controls and variables are shared among ActivatePanel, the checkbox
    /// handler and FinishPanel, so a change to one often needs a matching change in the others.
    /// </summary>
    public class Exchange : ContentBasePanel
    {
        /// <summary>
        /// This boolean determines whether or not we should check if we want to skip this panel.
        /// </summary>
        bool _doNotSkip = false;
        /// <summary>
        /// Set in ActivatePanel and left null when construction throws. The checkbox handler reads
        /// it to decide whether the version panel needs enabling, and FinishPanel uses it to
        /// re-detect the version.
        /// </summary>
        ExchangeManagedApi _exchangeManagedApi = null;
        /// <summary>
        /// Constructor of the panel.
        /// </summary>
        public Exchange()
        {
            SC_Trace.WriteIndent("Starting ExchangePanel() Constructor");
            // Controls must exist before LocalizePanel, because LocalizePanel writes label text
            // and adds the version items to the combobox.
            InitializeComponent();

            //setup language support for the panel..
            LocalizePanel();

            //Refresh the form.
            if (this.ParentForm is Main) {
                ((ParentForm as Main)).Refresh();
            }

            SC_Trace.WriteUnindent("Done in ExchangePanel() Constructor");
        }

        /// <summary>
        /// Finishes the panel and sets the appropriate variables using the configuration class.
        /// </summary>
        public override bool FinishPanel()
        {
            // Both branches write the user and flag variables, so the configuration always
            // reflects the current state of the boxes.
            if (cbStandard.Checked || cbAdmin.Checked) {
                // A version is demanded only while the version panel is enabled, which happens
                // when no version could be detected.
                if (pnlExchangeVersion.Enabled && cbExchangeVersion.SelectedItem == null) {
                    MsgBox.Show(ParentForm, "No exchange version selected.", MsgBoxType.Failure);
                    return false;
                }
                // ValidateUser returns false both for an unchecked box and for a failed check. A
                // failed check keeps the panel open; an unchecked box stores "false" and an empty user.
                if (ValidateUser(cbAdmin, txtAdminUser.Text, "Administrative user")) {
                    Config.SetVariable("[EXCH_ADMINISTRATION]", "true");
                    Config.SetVariable("[EXCHANGEADMINUSER]", txtAdminUser.Text);
                } else {
                    if (cbAdmin.Checked) { return false; }
                    //since the box is unchecked, the input needs to be cleared.
                    Config.SetVariable("[EXCH_ADMINISTRATION]", "false");
                    Config.SetVariable("[EXCHANGEADMINUSER]", string.Empty);
                }

                // Same pattern as the administrative user, checked after it, so an invalid
                // administrative user is reported first.
                if (ValidateUser(cbStandard, txtStandardUser.Text, "Standard user")) {
                    Config.SetVariable("[EXCH_MANAGEMENT]", "true");
                    Config.SetVariable("[EXCHANGESTANDARDUSER]", txtStandardUser.Text);
                } else {
                    if (cbStandard.Checked) { return false; }
                    Config.SetVariable("[EXCH_MANAGEMENT]", "false");
                    Config.SetVariable("[EXCHANGESTANDARDUSER]", string.Empty);
                }

                //let's try looking at the EWS url and grabbing the server directly from it.
                //first let's try the ews url
                string exchangeHost = string.Empty;
                // Takes the host of the EWS URL and resolves it through DNS to its full host name.
                // If the URL cannot be parsed, the host stays empty and that empty value is
                // stored.
                try
                {
                    exchangeHost = new Uri(Config.GetVariable("[EWSURL]")).Host;
                    SC_Trace.Write("Temp server from EWS url: {0}", exchangeHost);
                    // If this lookup throws, the catch keeps the bare host taken from the URL.
                    exchangeHost = System.Net.Dns.GetHostEntry(exchangeHost).HostName;
                    SC_Trace.Write("Server from DNS entry: {0}", exchangeHost);
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Could not do DNS lookup on {0}.  Keeping value from URL.  Exception: {1}", exchangeHost, ex.ToString());
                }

                //now we can set the default host -- the panel before this one already verified all the users.
                Config.SetVariable("[EXCHANGEDEFAULTSERVER]", exchangeHost);
                // The autodiscover choice is copied into the variable that enables the
                // autodiscover actions.
                Config.SetVariable("[EXCHANGEAUTODISCOVERENABLE]", Config.GetVariable("[USEAUTODISCOVER]"));
                // Exchange Online always stores "Exchange2013", whatever the combobox shows.
                if (Config.GetBoolVariable("[EXCHANGEONLINE]"))
                {
                    Config.SetVariable("[ExchangeVersion]", "Exchange2013");
                }
                else
                {
                    // A control reports Enabled as false while its parent panel is disabled, so
                    // this follows pnlExchangeVersion. SelectExchange disables that panel when
                    // detection found a version.
                    if (cbExchangeVersion.Enabled)
                    {
                        //user selected an actual Exchange version. Set it directly.
                        Config.SetVariable("[ExchangeVersion]",
                                                ((SupportedExchange)cbExchangeVersion.SelectedItem).ActualName);
                    }
                    else
                    {
                        //user didn't select an Exchange version.  This means that we detected it automatically.  
                        //Get the current detected version in case is has changed.
                        Config.SetVariable("[ExchangeVersion]",
                                            _exchangeManagedApi.ValidateEwsConnection(Config.GetVariable("[EWSURL]")));
                    }
                }
            } else {
                // No integration chosen: defaults fill only empty values, while the user and flag
                // variables are always reset. This mirrors the "Exchange not used" branch of
                // ActivatePanel.
                Config.SetVariableIfEmpty("[EXCHANGEDEFAULTSERVER]", string.Empty);
                Config.SetVariableIfEmpty("[EWSURL]", string.Empty);
                Config.SetVariableIfEmpty("[ExchangeVersion]", "Exchange2007_SP1");

                //trigger the exchange verification action AND clear the inputs.
                Config.SetVariable("[EXCHANGEADMINUSER]", string.Empty);
                Config.SetVariable("[EXCHANGESTANDARDUSER]", string.Empty);
                Config.SetVariable("[EXCH_MANAGEMENT]", "false");
                Config.SetVariable("[EXCH_ADMINISTRATION]", "false");
                Config.SetVariable("[EXCHANGEAUTODISCOVERENABLE]", "false");
            }

            return true;
        }

        /// <summary>
        /// Activates the panel. Is being called whenever this panel is trying to Activate itself.
        /// </summary>
        public override void ActivatePanel()
        {
            // The base activation runs first, before this panel decides whether to hide itself.
            base.ActivatePanel();

            //we don't want to continue unless powershell is working, because right now exchange WILL fail.
            PowerShellChecks.PowershellWorkingExchange(ParentForm);

            // Skipping is considered only on the first activation in skip mode; once _doNotSkip is
            // set below, later activations always show the panel.
            if (!_doNotSkip && Global.SkipPanels)
            {
                //if the value for any of the exchange variables is set.
                //this is already testing at least one of the users.
                if (!((Config.VariableEmpty("[EXCH_ADMINISTRATION]")) &&
                    (Config.VariableEmpty("[EXCH_MANAGEMENT]"))))
                {
                    //if the parameter for the exch_* users is set, then the autodiscover exists.
                    //in silent mode, use this parameter to enable Exchange Auto discovery action lists.
                    if (Config.VariableEmpty("[EXCHANGEAUTODISCOVERENABLE]"))
                    {
                        // Autodiscover is only filled in when empty, taking its value from the
                        // smart actions setting.
                        Config.SetVariable("[EXCHANGEAUTODISCOVERENABLE]", Config.GetBoolVariable("[SMARTACTIONSENABLED]"));
                    }
                    //ok, so we're ready to skip this panel.
                    HidePanel("EXCHANGE", -1);
                    return;
                }
            }
            // Set before the Exchange check, so even a hidden panel is not considered for skipping
            // again.
            _doNotSkip = true;

            // When Exchange is not used, the panel hides itself and writes the same defaults and
            // resets as FinishPanel's unchecked branch.
            if (!Config.GetBoolVariable("[USEEXCHANGE]")) {
                HidePanel("EXCHANGE", -1);
                Config.SetVariableIfEmpty("[EXCHANGEDEFAULTSERVER]", string.Empty);
                Config.SetVariableIfEmpty("[EWSURL]", string.Empty);
                Config.SetVariableIfEmpty("[ExchangeVersion]", "Exchange2007_SP1");

                //trigger the exchange verification action AND clear the inputs.
                Config.SetVariable("[EXCHANGEADMINUSER]", string.Empty);
                Config.SetVariable("[EXCHANGESTANDARDUSER]", string.Empty);
                Config.SetVariable("[EXCH_MANAGEMENT]", "false");
                Config.SetVariable("[EXCH_ADMINISTRATION]", "false");
                Config.SetVariable("[EXCHANGEAUTODISCOVERENABLE]", "false");
                return;
            }

            #region validate exchange managed api
            // This always holds here, because the false case returned above.
            if (Config.GetBoolVariable("[USEEXCHANGE]"))
            {
                try
                {
                    // A failure is only traced; a null API makes the version panel manual instead.
                    _exchangeManagedApi = ExchangeManagedApi.GetExchangeManagedApiFromVars(Global.ConfigVariables);
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Exchange Managed API could not be constructed. Exception: {0}", ex.ToString());
                    _exchangeManagedApi = null;
                }
            #endregion

                //activate this panel.
                if (Config.GetBoolVariable("[EXCHANGEONLINE]"))
                {
                    // For Exchange Online, both user boxes take the configured email and the
                    // version panel is locked showing "Exchange Online".
                    txtAdminUser.Text = Config.GetVariable("[EXCHANGEEMAIL]");
                    txtStandardUser.Text = txtAdminUser.Text;
                    cbExchangeVersion.Text = "Exchange Online";
                    pnlExchangeVersion.Enabled = false;
                }
                else
                {
                    //populate the values
                    txtAdminUser.Text = !Config.VariableEmpty("[EXCHANGEADMINUSER]")
                        ? Config.GetVariable("[EXCHANGEADMINUSER]")
                        : Config.GetVariable("[USERSNAME]");
                    txtStandardUser.Text = !Config.VariableEmpty("[EXCHANGESTANDARDUSER]")
                        ? Config.GetVariable("[EXCHANGESTANDARDUSER]")
                        : Config.GetVariable("[USERSNAME]");

                    // The detected version string goes to SelectExchange. A matching item locks
                    // the panel; no match enables it for a manual choice.
                    if (_exchangeManagedApi != null)
                    {
                        //do not mark version as unknown here
                        SelectExchange(_exchangeManagedApi.ValidateEwsConnection(Config.GetVariable("[EWSURL]")));
                    }
                    else
                    {
                        SelectExchange(string.Empty);
                    }
                }

                //in silent mode default these values to the same values.
                //in manual mode this allows us to uncheck the box.
                cbStandard.Checked = Config.GetBoolVariable("[EXCH_MANAGEMENT]");
                cbAdmin.Checked = Config.GetBoolVariable("[EXCH_ADMINISTRATION]");
                // Online mode keeps both user boxes editable whatever the checkboxes say;
                // otherwise each box follows its checkbox.
                if (Config.GetBoolVariable("[EXCHANGEONLINE]"))
                {
                    txtAdminUser.Enabled = true;
                    txtStandardUser.Enabled = true;
                } 
                else
                {
                    txtAdminUser.Enabled = cbAdmin.Checked;
                    txtStandardUser.Enabled = cbStandard.Checked;
                }
            }
        }

        /// <summary>
        /// Sets up language suppoort for all strings in this panel.
        /// </summary>
        protected override sealed void LocalizePanel()
        {
            SC_Trace.Write("Starting ExchangePanel() LocalizePanel");
            lblHeading.Text = Global.GetString("EXCHANGE_TITLE");
            lblInfo.Text = Global.GetString("EXCHANGE_INFO");
            // Help settings are stored in base class fields alongside the localized strings.
            _helpIndex = "0630";
            _helpTopic = Global.GetString("EXCHANGE_HELP");
            
            // Items are added on every call, so this method is expected to run once, from the
            // constructor.
            foreach (SupportedExchange exchangeVersion in ExchangeManagedApi.SupportedExchangeVersions)
            {
                cbExchangeVersion.Items.Add(exchangeVersion);
            }
        }

        /// <summary>
        /// Updates the standard and admin textboxes. Mutual exclusivity of checkboxes.
        /// </summary>
        private void CbExchangeCheckedChanged(object sender, EventArgs e)
        {
            // In online mode the text boxes stay enabled, so only on-premises mode ties them to
            // the checkboxes.
            if (!Config.GetBoolVariable("[EXCHANGEONLINE]"))
            {
                txtStandardUser.Enabled = cbStandard.Checked;
                txtAdminUser.Enabled = cbAdmin.Checked;
            }

            // Administrative integration implies standard. Checking admin checks standard, and
            // unchecking standard while admin is on clears admin. Each of these assignments raises
            // this handler again on the new state.
            if (cbAdmin.Checked)
            {
                if ((sender as CheckBox) == cbAdmin)
                {
                    if (cbAdmin.Checked) { cbStandard.Checked = true; }
                }
                else
                {
                    if (!cbStandard.Checked) { cbAdmin.Checked = false; }
                }
            }

            // The version panel is disabled here when both boxes are cleared. It is re-enabled here
            // only when no API is available for detection; otherwise enabling happens in SelectExchange.
            if (!cbAdmin.Checked && !cbStandard.Checked)
            {
                // With nothing checked, no version is needed, so the panel is locked.
                pnlExchangeVersion.Enabled = false;
            }
            else if (_exchangeManagedApi == null && !Config.GetBoolVariable("[EXCHANGEONLINE]"))
            {
                // With an API present, enabling is left to SelectExchange so a detected version
                // stays locked.
                pnlExchangeVersion.Enabled = true;
            }
        }

        /// <summary>
        /// Setups up the form with extra data from varibles.
        /// </summary>
        private void ExchangeLoad(object sender, EventArgs e)
        {
            PopulateControls();
        }

        /// <summary>
        /// Populates all the controls with values from variables.
        /// </summary>
        private void PopulateControls()
        {
            SC_Trace.Write("ExchangePanel() populateControls: Setting radio buttons");

            SC_Trace.Write("ExchangePanel() populateControls: Done setting radio buttons");
            //Populate the exchange info if exchange is enabled
            cbStandard.Checked = !Config.VariableEmpty("[EXCHANGEADMINUSER]");
            cbAdmin.Checked = !Config.VariableEmpty("[EXCHANGESTANDARDUSER]");

            SC_Trace.Write("Done in ExchangePanel() populateControls");

            //Add event handlers to the radiobuttons after all other controls are setup
            cbStandard.CheckedChanged += new EventHandler(CbExchangeCheckedChanged);
            cbAdmin.CheckedChanged += new EventHandler(CbExchangeCheckedChanged);
        }

        /// <summary>
        /// Selects the exchange version in the combobox.
        /// </summary>
        /// <param name="version">The version to set.</param>
        private void SelectExchange(string version)
        {
            // Whether an item matches is decided by SupportedExchange.Equals on the version
            // string.
            foreach (SupportedExchange exchange in cbExchangeVersion.Items)
            {
                if (exchange.Equals(version))
                {
                    cbExchangeVersion.SelectedItem = exchange;
                    pnlExchangeVersion.Enabled = false;
                    // The combobox text is synced to the chosen item's display string.
                    cbExchangeVersion.Text = cbExchangeVersion.SelectedItem.ToString();
                    return;
                }
            }
            // When nothing matches, the panel is enabled, and FinishPanel then requires a
            // selection.
            pnlExchangeVersion.Enabled = true;
        }

        /// <summary>
        /// Validates the user's domain account.
        /// </summary>
        /// <param name="box">The checbox that was checked.</param>
        /// <param name="user">The username to verify.</param>
        /// <param name="name">The name of the user type for the error message.</param>
        /// <returns></returns>
        bool ValidateUser(CheckBox box, string user, string name)
        {
            // Result table: unchecked gives false; checked in online mode gives true without
            // inspecting the name; checked on-premises gives true only for a non-empty valid
            // domain user. For example, a checked box with "" shows "Standard user cannot be
            // empty." and returns false.
            bool result = true;
            if (box.Checked)
            {
                if (Config.GetBoolVariable("[EXCHANGEONLINE]"))
                {
                    result = true;
                }
                else if (string.IsNullOrEmpty(user))
                {
                    MsgBox.Show(this, string.Format("{0} cannot be empty.", name), MsgBoxType.Failure);
                    result = false;
                }
                else if (!UserAccounts.IsValidDomainUser(user))
                {
                    // This message shows the entered user name, whereas the empty case shows the
                    // label passed as name.
                    MsgBox.Show(this, string.Format("{0} is not a valid domain user.", user), MsgBoxType.Failure);
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        #region Dispose / Initialize

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing only touches the container when it exists, then defers to the base panel.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }




        /// <summary>
        /// Designer layout. lblHeading and lblInfo are inherited and only restyled here, and both
        /// checkboxes start checked until PopulateControls overrides them.
        /// </summary>
        private void InitializeComponent() {
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cbExchangeVersion = new System.Windows.Forms.ComboBox();
            this.cbAdmin = new System.Windows.Forms.CheckBox();
            this.cbStandard = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtAdminUser = new System.Windows.Forms.TextBox();
            this.lblSQL = new System.Windows.Forms.Label();
            this.lblHostSQLName = new System.Windows.Forms.Label();
            this.txtStandardUser = new System.Windows.Forms.TextBox();
            this.pnlExchangeVersion = new System.Windows.Forms.Panel();
            this.pnlExchangeVersion.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(20, 21);
            this.lblHeading.Size = new System.Drawing.Size(183, 18);
            this.lblHeading.Text = "Exchange Integration";
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(22, 318);
            this.lblInfo.MaximumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.MinimumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Firebrick;
            this.label6.Location = new System.Drawing.Point(159, 3);
            this.label6.MaximumSize = new System.Drawing.Size(3, 23);
            this.label6.MinimumSize = new System.Drawing.Size(3, 23);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(3, 23);
            this.label6.TabIndex = 110;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Verdana", 9F);
            this.label4.Location = new System.Drawing.Point(7, 6);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(123, 14);
            this.label4.TabIndex = 109;
            this.label4.Text = "Exchange Version:";
            // 
            // cbExchangeVersion
            // 
            this.cbExchangeVersion.Font = new System.Drawing.Font("Verdana", 9.5F);
            this.cbExchangeVersion.FormattingEnabled = true;
            this.cbExchangeVersion.Location = new System.Drawing.Point(163, 3);
            this.cbExchangeVersion.Name = "cbExchangeVersion";
            this.cbExchangeVersion.Size = new System.Drawing.Size(347, 24);
            this.cbExchangeVersion.TabIndex = 108;
            this.cbExchangeVersion.Text = "< Select Version >";
            // 
            // cbAdmin
            // 
            this.cbAdmin.AutoSize = true;
            this.cbAdmin.BackColor = System.Drawing.Color.Transparent;
            this.cbAdmin.Checked = true;
            this.cbAdmin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAdmin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbAdmin.Font = new System.Drawing.Font("Verdana", 9F);
            this.cbAdmin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.cbAdmin.Location = new System.Drawing.Point(25, 103);
            this.cbAdmin.Name = "cbAdmin";
            this.cbAdmin.Size = new System.Drawing.Size(358, 18);
            this.cbAdmin.TabIndex = 3;
            this.cbAdmin.Text = "Enable administrative Exchange integration (Mailbox)";
            this.cbAdmin.UseVisualStyleBackColor = false;
            // 
            // cbStandard
            // 
            this.cbStandard.AutoSize = true;
            this.cbStandard.BackColor = System.Drawing.Color.Transparent;
            this.cbStandard.Checked = true;
            this.cbStandard.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbStandard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbStandard.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbStandard.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.cbStandard.Location = new System.Drawing.Point(25, 52);
            this.cbStandard.Name = "cbStandard";
            this.cbStandard.Size = new System.Drawing.Size(392, 18);
            this.cbStandard.TabIndex = 1;
            this.cbStandard.Text = "Enable standard Exchange integration (Calendar, Meeting)";
            this.cbStandard.UseVisualStyleBackColor = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Firebrick;
            this.label1.Location = new System.Drawing.Point(174, 127);
            this.label1.MaximumSize = new System.Drawing.Size(3, 22);
            this.label1.MinimumSize = new System.Drawing.Size(3, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(3, 22);
            this.label1.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Verdana", 9F);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.label2.Location = new System.Drawing.Point(43, 129);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 14);
            this.label2.TabIndex = 97;
            this.label2.Text = "User Name:";
            // 
            // txtAdminUser
            // 
            this.txtAdminUser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtAdminUser.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtAdminUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtAdminUser.Location = new System.Drawing.Point(178, 127);
            this.txtAdminUser.Name = "txtAdminUser";
            this.txtAdminUser.Size = new System.Drawing.Size(346, 22);
            this.txtAdminUser.TabIndex = 4;
            // 
            // lblSQL
            // 
            this.lblSQL.AutoSize = true;
            this.lblSQL.BackColor = System.Drawing.Color.Firebrick;
            this.lblSQL.Location = new System.Drawing.Point(175, 76);
            this.lblSQL.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblSQL.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblSQL.Name = "lblSQL";
            this.lblSQL.Size = new System.Drawing.Size(3, 22);
            this.lblSQL.TabIndex = 2;
            // 
            // lblHostSQLName
            // 
            this.lblHostSQLName.AutoSize = true;
            this.lblHostSQLName.BackColor = System.Drawing.Color.Transparent;
            this.lblHostSQLName.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblHostSQLName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblHostSQLName.Location = new System.Drawing.Point(43, 78);
            this.lblHostSQLName.Name = "lblHostSQLName";
            this.lblHostSQLName.Size = new System.Drawing.Size(81, 14);
            this.lblHostSQLName.TabIndex = 94;
            this.lblHostSQLName.Text = "User Name:";
            // 
            // txtStandardUser
            // 
            this.txtStandardUser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtStandardUser.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtStandardUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtStandardUser.Location = new System.Drawing.Point(179, 76);
            this.txtStandardUser.Name = "txtStandardUser";
            this.txtStandardUser.Size = new System.Drawing.Size(346, 22);
            this.txtStandardUser.TabIndex = 2;
            // 
            // pnlExchangeVersion
            // 
            this.pnlExchangeVersion.Controls.Add(this.label6);
            this.pnlExchangeVersion.Controls.Add(this.cbExchangeVersion);
            this.pnlExchangeVersion.Controls.Add(this.label4);
            this.pnlExchangeVersion.Location = new System.Drawing.Point(15, 159);
            this.pnlExchangeVersion.Name = "pnlExchangeVersion";
            this.pnlExchangeVersion.Size = new System.Drawing.Size(517, 42);
            this.pnlExchangeVersion.TabIndex = 107;
            // 
            // Exchange
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.pnlExchangeVersion);
            this.Controls.Add(this.cbAdmin);
            this.Controls.Add(this.cbStandard);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtAdminUser);
            this.Controls.Add(this.lblSQL);
            this.Controls.Add(this.lblHostSQLName);
            this.Controls.Add(this.txtStandardUser);
            this.Name = "Exchange";
            this.Load += new System.EventHandler(this.ExchangeLoad);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.txtStandardUser, 0);
            this.Controls.SetChildIndex(this.lblHostSQLName, 0);
            this.Controls.SetChildIndex(this.lblSQL, 0);
            this.Controls.SetChildIndex(this.txtAdminUser, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.cbStandard, 0);
            this.Controls.SetChildIndex(this.cbAdmin, 0);
            this.Controls.SetChildIndex(this.pnlExchangeVersion, 0);
            this.pnlExchangeVersion.ResumeLayout(false);
            this.pnlExchangeVersion.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        


        #endregion

        private System.ComponentModel.IContainer components;

        private CheckBox cbAdmin;
        private CheckBox cbStandard;
        private Label label1;
        private Label label2;
        private TextBox txtAdminUser;
        private Label lblSQL;
        private Label lblHostSQLName;
        private TextBox txtStandardUser;
        private Label label4;
        private ComboBox cbExchangeVersion;
        private Label label6;
        private Panel pnlExchangeVersion;
    }
}
