/*
 * A setup wizard panel that turns incoming mail actions on or off and decides which mailbox
 * account they use: the service account's own address, a separately validated account, or the
 * Exchange Online mailbox. The constructor records baseline control positions and applies
 * localized text. Load captures the previous run's Exchange connection string, SMTP connection
 * string and SMTP user. ActivatePanel either hides the panel (skip mode, or no Exchange) or fills
 * the controls from Config. The checkbox, radio and logon-validation handlers then reshape the UI
 * and reload the address list. FinishPanel validates the address, writes the credential,
 * connection-string and notify-address variables, and compares them with the captured originals to
 * set the changed flag.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.UI.Controls;

namespace SourceCode.SetupManager.UI.Panels
{
    /// <summary>
    /// Relies on the base panel for lblHeading, lblInfo, HidePanel and the help fields, none of
    /// which are declared in this class.
    /// </summary>
    public class IncomingMailPanel : SourceCode.SetupManager.Panels.ContentBasePanel
    {
        #region Member Variables

        /// <summary>
        /// Set the first time ActivatePanel actually shows the panel, so later activations no
        /// longer auto-hide it even when panel skipping is on.
        /// </summary>
        private bool _doNotSkip;
        /// <summary>
        /// Starts true so the combo's SelectedIndexChanged warning stays silent until
        /// LoadServiceAccEmailAddresses has filled the list with aliases at least once; after that
        /// it stays false.
        /// </summary>
        private bool _disableValidation = true;
        /// <summary>
        /// These three hold values from the previous configuration, read in Load, and stay empty
        /// when a lookup fails; FinishPanel compares the current variables against them.
        /// </summary>
        private string _origExchConnStr = string.Empty;
        private string _origSmtpConnStr = string.Empty;
        private string _origSmtpUsr = string.Empty;
        /// <summary>
        /// Design-time Top values captured right after InitializeComponent, so SetAlternateEmailUi
        /// offsets from fixed baselines rather than from wherever the controls currently sit.
        /// </summary>
        private readonly int _origTopPnl;
        private readonly int _origTopLblEmail;
        private readonly int _origTopLabel3;
        private readonly int _origTopCbEmail;
        private readonly int _origTopPnlEmail;

        #endregion

        #region Windows Forms Designer Variables

        private System.Windows.Forms.CheckBox cbEnableSA;
        private System.Windows.Forms.Panel pnlEnabled;
        private System.Windows.Forms.Panel pnlDiffEmail;
        private System.Windows.Forms.RadioButton rbDiffEmail;
        private System.Windows.Forms.RadioButton rbK2SvcEmail;
        private System.Windows.Forms.Label lblNoteHeading;
        private System.Windows.Forms.Label lblNote;
        private System.Windows.Forms.ComboBox cbEmail;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblEmail;
        private SourceCode.SetupManager.UI.Controls.UserLogon usrLogon;
        private System.Windows.Forms.Panel pnlEmailContainer;

        #endregion
        /// <summary>
        /// The Top values can only be read after InitializeComponent, because before it the
        /// designer fields are null.
        /// </summary>
        public IncomingMailPanel()
        {
            InitializeComponent();

            _origTopPnl = this.usrLogon.Top;
            _origTopLblEmail = this.lblEmail.Top;
            _origTopLabel3 = this.label3.Top;
            _origTopCbEmail = this.cbEmail.Top;
            _origTopPnlEmail = this.pnlEmailContainer.Top;

            LocalizePanel();
        }

        /// <summary>
        /// Returns false only when the on-premises address check fails; every other path writes its
        /// variables and returns true.
        /// </summary>
        public override bool FinishPanel()
        {
            if (cbEnableSA.Checked)
            {

                // Exchange Online skips the check because the stored online mailbox address is
                // used later anyway; on premises the combo text must exactly match,
                // case-sensitively, an address known for the chosen account.
                if (!Config.GetBoolVariable("[EXCHANGEONLINE]") && !this.ValidAdEmailAddress(cbEmail.Text))
                {
                    Global.MsgBox(ParentForm, "Email address is not valid", MsgBoxType.Failure);
                    return false;
                }

                // One builder per call; each branch adds Autodiscover, URL, User ID and Password,
                // and its ConnectionString joins them as key=value pairs separated by semicolons.
                var connBuilder = new DbConnectionStringBuilder();

                // Separate account: its own credentials become the SMTP user and password and also
                // log on to Exchange.
                if (rbDiffEmail.Checked)
                {
                    //using custom e-mail address
                    Config.SetVariable("[SMTPUSER]", usrLogon.User);
                    Config.SetVariable("[SMTPUSERPASS]", usrLogon.GetDecryptedPassword());

                    //set K2 FQN for the user running SmartActions
                    Config.SetVariable("[SERVICEACCOUNTK2FQN]", string.Format("{0}:{1}", Config.GetVariable("[INST_Label]"), usrLogon.User));

                    //set the actual account to be used to connect to Exchange
                    connBuilder.Add("Autodiscover", Config.GetVariable("[USEAUTODISCOVER]"));
                    connBuilder.Add("URL", Config.GetVariable("[EWSURL]"));
                    connBuilder.Add("User ID", usrLogon.User);
                    connBuilder.Add("Password", usrLogon.GetDecryptedPassword());
                    Config.SetVariable("[EXCHANGECONNECTIONSTRING]", connBuilder.ConnectionString);

                }
                else
                {
                    //using K2 Service Account address
                    Config.SetVariable("[SMTPUSER]", Config.GetVariable("[USERSNAME]"));
                    // Service-account path: the SMTP credentials copy the stored service account
                    // name and password unchanged.
                    Config.SetVariable("[SMTPUSERPASS]", Config.GetVariable("[USERSPASS]"));

                    //set K2 FQN for the user running SmartActions
                    Config.SetVariable("[SERVICEACCOUNTK2FQN]", string.Format("{0}:{1}", Config.GetVariable("[INST_Label]"), Global.sServUser));

                    //set the actual user to be used to connect to Exchange
                    if (Config.GetBoolVariable("[EXCHANGEONLINE]"))
                    {
                        // Online uses the stored online mailbox credentials rather than the
                        // service account.
                        connBuilder.Add("Autodiscover", Config.GetVariable("[USEAUTODISCOVER]"));
                        connBuilder.Add("URL", Config.GetVariable("[EWSURL]"));
                        connBuilder.Add("User ID", Config.GetVariable("[EXCHANGEEMAIL]"));
                        connBuilder.Add("Password", Config.GetVariable("[EXCHANGEPASS]"));
                        Config.SetVariable("[EXCHANGECONNECTIONSTRING]", connBuilder.ConnectionString);
                    }
                    else
                    {
                        //on-prem exchange
                        SC_Trace.Write("Not online");
                        // The stored service password may be encrypted or plain; a
                        // CryptographicException from Decrypt is taken to mean it is plain, so the
                        // raw value is used.
                        string password;
                        try
                        {
                            password = Encryption.Decrypt(Config.GetVariable("[USERSPASS]"));
                        }
                        catch (System.Security.Cryptography.CryptographicException)
                        {
                            password = Config.GetVariable("[USERSPASS]");
                        }
                        // Drops an 8-character prefix, for example "PASSWORDabc" becomes "abc"; a
                        // value without the prefix is kept whole.
                        if (password.StartsWith("PASSWORD"))
                        {
                            password = password.Substring(8);
                        }
                        // Only the user name is traced, not the password.
                        SC_Trace.Write("Using service account credentials: {0}", Config.GetVariable("[USERSNAME]"));
                        connBuilder.Add("Autodiscover", Config.GetVariable("[USEAUTODISCOVER]"));
                        connBuilder.Add("URL", Config.GetVariable("[EWSURL]"));
                        connBuilder.Add("User ID", Config.GetVariable("[USERSNAME]"));
                        connBuilder.Add("Password", password);
                        Config.SetVariable("[EXCHANGECONNECTIONSTRING]", connBuilder.ConnectionString);
                    }
                }

                //warn if escalations notify email should be updated
                if (!cbEmail.Text.Trim().Equals(Config.GetVariable("[NOTIFYEMAIL]"), StringComparison.OrdinalIgnoreCase))
                {
                    // Only a warning: the comparison trims the combo text and ignores case, and
                    // the finish still proceeds.
                    Global.MsgBox(ParentForm, Global.GetString("SMARTACT_UPDATE_NOTIFYEMAIL"), MsgBoxType.Warning);
                }

                // With Exchange Online or a full data structure, both notify variables take the
                // stored online mailbox address and the combo text is ignored; otherwise both get
                // the trimmed combo text.
                if (Config.GetBoolVariable("[EXCHANGEONLINE]") || Global.ProductConfig.DataStructureType == ProductConfig.StructureType.Full)
                {
                    Config.SetVariable("[INCOMINGNOTIFYEMAIL]", Config.GetVariable("[EXCHANGEEMAIL]"));
                    Config.SetVariable("[NOTIFYEMAIL]", Config.GetVariable("[EXCHANGEEMAIL]"));
                }
                else
                {
                    Config.SetVariable("[INCOMINGNOTIFYEMAIL]", cbEmail.Text.Trim());
                    Config.SetVariable("[NOTIFYEMAIL]", cbEmail.Text.Trim());
                }
                Config.SetVariable("[SMARTACTIONSENABLED]", "True");
            }
            else
            {
                // Disabling clears the incoming server settings, notify address, SMTP credentials
                // and account name; the Exchange connection string and NOTIFYEMAIL keep their
                // values.
                Config.SetVariable("[INCOMING_EXCH_SVR]", string.Empty);
                Config.SetVariable("[INCOMING_EXCH_PORT]", string.Empty);
                Config.SetVariable("[INCOMING_EXCH_TLS]", string.Empty);
                Config.SetVariable("[SMARTACTIONSENABLED]", "false");
                Config.SetVariable("[INCOMINGNOTIFYEMAIL]", string.Empty);
                Config.SetVariable("[SMTPUSER]", string.Empty);
                Config.SetVariable("[SMTPUSERPASS]", string.Empty);
                Config.SetVariable("[SERVICEACCOUNTK2FQN]", string.Empty);
            }

            // The flag is false only if all three variables equal the originals from Load; for
            // example, switching from the service account to another account changes SMTPUSER and
            // yields "true".
            if (Config.VariableEquals("[EXCHANGECONNECTIONSTRING]", _origExchConnStr) &&
                Config.VariableEquals("[SMTPCONNECTIONSTRING]", _origSmtpConnStr) &&
                Config.VariableEquals("[SMTPUSER]", _origSmtpUsr))
            {
                Config.SetVariable("[SMARTACTIONSCHANGED]", "false");
            }
            else
            {
                Config.SetVariable("[SMARTACTIONSCHANGED]", "true");
            }

            return true;
        }

        public override void ActivatePanel()
        {
            base.ActivatePanel();

            // In skip mode, once the enabled variable has any value, the panel is hidden before it
            // is shown and reports no change; _doNotSkip stops this after the first real display.
            if (!_doNotSkip && Global.SkipPanels && !Config.VariableEmpty("[SMARTACTIONSENABLED]"))
            {
                HidePanel("INCOMINGMAIL", -1);
                Config.SetVariable("[SMARTACTIONSCHANGED]", "false");
                return;
            }

            // Without Exchange the feature is forced off and the same variables as a disabled
            // finish are cleared, plus the changed flag.
            if (!Config.GetBoolVariable("[USEEXCHANGE]"))
            {
                HidePanel("INCOMINGMAIL", -1);
                Config.SetVariable("[INCOMING_EXCH_SVR]", string.Empty);
                Config.SetVariable("[INCOMING_EXCH_PORT]", string.Empty);
                Config.SetVariable("[INCOMING_EXCH_TLS]", string.Empty);
                Config.SetVariable("[SMARTACTIONSENABLED]", "false");
                Config.SetVariable("[INCOMINGNOTIFYEMAIL]", string.Empty);
                Config.SetVariable("[SMTPUSER]", string.Empty);
                Config.SetVariable("[SMTPUSERPASS]", string.Empty);
                Config.SetVariable("[SERVICEACCOUNTK2FQN]", string.Empty);
                Config.SetVariable("[SMARTACTIONSCHANGED]", "false");
                return;
            }

            _doNotSkip = true;

            // An empty variable, as on a first run, defaults the checkbox to checked.
            cbEnableSA.Checked = Config.VariableEmpty("[SMARTACTIONSENABLED]") || Config.GetBoolVariable("[SMARTACTIONSENABLED]");
            // Kept disabled until SetAlternateEmailUi or the radio handler enables it.
            usrLogon.Enabled = false;

            if (string.IsNullOrEmpty(usrLogon.User))
            {
                usrLogon.User = Environment.UserDomainName + "\\" + Environment.UserName;
            }

            // The service-account option is the default; the on-premises branch below may switch
            // to the separate account.
            rbK2SvcEmail.Checked = true;

            bool isOnline = Config.GetBoolVariable("[EXCHANGEONLINE]");

            //ui checks for exchange online email settings
            if (isOnline)
            {
                // Online mode locks the choice: the label names the mailbox, the combo shows it,
                // the separate option is disabled and the user is cleared.
                rbK2SvcEmail.Text = string.Format("Use Exchange Online account ({0})", Config.GetVariable("[EXCHANGEEMAIL]"));
                cbEmail.Text = Config.GetVariable("[EXCHANGEEMAIL]");
                rbDiffEmail.Enabled = false;
                usrLogon.User = string.Empty;
            }

            if (!isOnline)
            {
                // Chooses the separate account only when a stored SMTP user exists and differs
                // from the service account name ignoring case, so "DOM\svc" against "dom\SVC"
                // stays on the service account.
                if ((string.Compare(Config.GetVariable("[USERSNAME]"), Config.GetVariable("[SMTPUSER]"), true) != 0) && (!string.IsNullOrEmpty(Config.GetVariable("[SMTPUSER]"))))
                {
                    rbDiffEmail.Checked = true;
                }
                rbK2SvcEmail.Text = string.Format(Global.GetString("SMARTACT_RADIO_SVCACC"), Config.GetVariable("[USERSNAME]"));
                // May show a failure message when the directory returns no address for the
                // account.
                LoadServiceAccEmailAddresses(Config.GetVariable("[USERSNAME]"));
                rbDiffEmail.Enabled = true;
            }

            if (rbDiffEmail.Checked)
            {
                SetAlternateEmailUi();
            }

            //make sure none of the dropdown list items are selected
            cbEmail.Select(0, 0);

            //try and set the Email combo address to what is already set in the installer
            var incomingNotifyEmail = Config.GetVariable("[INCOMINGNOTIFYEMAIL]");
            // A previously saved address wins: it is selected if listed, otherwise appended and
            // selected. Selecting raises SelectedIndexChanged, which can show the notify warning
            // once _disableValidation is false.
            if (!string.IsNullOrEmpty(incomingNotifyEmail))
            {
                if (cbEmail.Items.Contains(incomingNotifyEmail))
                {
                    cbEmail.SelectedIndex = cbEmail.Items.IndexOf(incomingNotifyEmail);
                }
                else
                {
                    cbEmail.Items.Add(incomingNotifyEmail);
                    cbEmail.SelectedIndex = cbEmail.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// Sets the ALternate Email UI.
        /// </summary>
        private void SetAlternateEmailUi()
        {
            // On reconfigure, the existing-credentials checkbox appears and the controls move 14
            // pixels below their recorded baselines, so a baseline Top of 61 becomes 75.
            if (Global.bReconfigure)
            {
                usrLogon.ShowExistingCheckbox = true;
                //move the controls down a bit to account for the 'existing checkbox'
                usrLogon.Top = _origTopPnl + 14;
                lblEmail.Top = _origTopLblEmail + 14;
                label3.Top = _origTopLabel3 + 14;
                cbEmail.Top = _origTopCbEmail + 14;
                pnlDiffEmail.Height += 16;
                pnlEmailContainer.Top = _origTopPnlEmail + 14;
            }
            else
            {
                usrLogon.ShowExistingCheckbox = false;
            }
            if (!Config.VariableEmpty("[SMTPUSER]"))
            {
                usrLogon.User = Config.GetVariable("[SMTPUSER]");

                //Try get the SMTP user password
                if (string.IsNullOrEmpty(usrLogon.GetDecryptedPassword()))
                {
                    var pairs = Config.GetVariable("[SMTPCONNECTIONSTRING]").Split(';');
                    foreach (var pair in pairs)
                    {
                        //should always be uppercase, but check to be safe
                        if (pair.ToUpper().StartsWith("PASSWORD"))
                        {
                            usrLogon.Password = pair.Substring(pair.IndexOf("=", StringComparison.Ordinal) + 1);
                            break;
                        }
                    }
                }
            }
            else
            {
                //username/ to current user
                usrLogon.User = Environment.UserDomainName + "\\" + Environment.UserName;
            }

            // Enables the control here because ActivatePanel disables it first.
            usrLogon.Enabled = true;
        }

        /// <summary>
        /// Loads the Email and Aliases into the Email Combo
        /// </summary>
        /// <param name="user">The user.</param>
        private void LoadServiceAccEmailAddresses(string user)
        {
            // Cleared first so repeated calls don't add the same addresses twice.
            cbEmail.Items.Clear();

            // The primary address is lowercased and put first unless the alias list already holds
            // that lowercase form; the Contains check is case-sensitive.
            var originalEmail = UserAccounts.GetEmailAddress(user);
            var emailAliases = UserAccounts.GetEmailAliases(user);

            if (!string.IsNullOrEmpty(originalEmail) && !emailAliases.Contains(originalEmail.ToLower()))
            {
                emailAliases.Insert(0, originalEmail.ToLower());
            }

            if (emailAliases.Count > 0)
            {
                cbEmail.Items.AddRange(emailAliases.ToArray());
                //not an escalation alert
                _disableValidation = true;
                // Setting the index raises SelectedIndexChanged; the flag mutes that one warning
                // and is left false so later user choices warn.
                cbEmail.SelectedIndex = 0;
                _disableValidation = false;
            }
            else
            {
                // With no addresses, the list stays empty and only the text is set, so the
                // service-account check in ValidAdEmailAddress, which searches the list items,
                // finds no match.
                Global.MsgBox(ParentForm, Global.GetString("SMARTACT_NO_EMAIL_ADDRESS"), MsgBoxType.Failure);
                cbEmail.Text = "system@k2.local";
            }
        }

        #region Event Handlers

        /// <summary>
        /// Each old-variable lookup has its own try, so a missing one leaves its original empty
        /// without stopping the others.
        /// </summary>
        private void IncomingMailPanelLoad(object sender, EventArgs e)
        {
            // Need to fetch the old variables to see if anything was changed.
            try
            {
                SC_Trace.Write("Set old: {0}", "[EXCHANGECONNECTIONSTRING]");
                _origExchConnStr = Global.aOldConfigVariables["[EXCHANGECONNECTIONSTRING]"];
            }
            catch (Exception)
            {
                SC_Trace.Write("Could not set var from old connection variables");
            }
            try
            {
                SC_Trace.Write("Set old: {0}", "[SMTPCONNECTIONSTRING]");
                _origSmtpConnStr = Global.aOldConfigVariables["[SMTPCONNECTIONSTRING]"];
            }
            catch (Exception)
            {
                SC_Trace.Write("Could not set var from old connection variables");
            }
            try
            {
                SC_Trace.Write("Set old: {0}", "[SMTPUSER]");
                _origSmtpUsr = Global.aOldConfigVariables["[SMTPUSER]"];
            }
            catch (Exception)
            {
                SC_Trace.Write("Could not set var from old connection variables");
            }

            // With the AD user manager, the service-account option is selected and the separate
            // option disabled.
            if (Global.UType == Network.UserManagerType.AD)
            {
                rbK2SvcEmail.Checked = true;
                rbK2SvcEmail.Enabled = true;
                rbDiffEmail.Enabled = false;
            }
        }

        /// <summary>
        /// The checkbox gates the whole options panel; the inner panel still follows the
        /// separate-account radio.
        /// </summary>
        private void CbEnableSaCheckedChanged(object sender, EventArgs e)
        {
            pnlEnabled.Enabled = cbEnableSA.Checked;
            pnlDiffEmail.Enabled = rbDiffEmail.Checked;
        }

        /// <summary>
        /// CheckedChanged fires both when this radio is checked and when it is unchecked, so this
        /// also runs on a switch back to the service account.
        /// </summary>
        private void RbDiffEmailCheckedChanged(object sender, EventArgs e)
        {
            pnlDiffEmail.Enabled = rbDiffEmail.Checked;
            pnlEnabled.Enabled = cbEnableSA.Checked;
            pnlDiffEmail.Enabled = rbDiffEmail.Checked;
            usrLogon.Enabled = rbDiffEmail.Checked;

            // A separate user other than the service user starts with an empty list and text until
            // UsrLogonUserValidated reloads it; every other case reloads the service account
            // addresses.
            if (rbDiffEmail.Checked && !usrLogon.User.ToLower().Equals(Global.sServUser.ToLower()))
            {
                cbEmail.Items.Clear();
                cbEmail.Text = string.Empty;
            }
            else LoadServiceAccEmailAddresses(Config.GetVariable("[USERSNAME]"));
        }

        /// <summary>
        /// Handles the UserValidated event of the userLogon control
        /// Test the credentials of the user, set the appropriate variables and update the UI as necessary.
        /// </summary>
        /// <param name="args">The <see cref="SourceCode.SetupManager.UI.Controls.UserValidatedEventHandlerArgs" /> instance containing the event data.</param>
        private void UsrLogonUserValidated(UserValidatedEventHandlerArgs args)
        {
            //only populate these fields if the credentials provided are valid
            if (!args.IsValid)
                return;

            //User and Password is valid -> fill the user combo box
            LoadServiceAccEmailAddresses(usrLogon.User);
        }

        /// <summary>
        /// Validate if email belongs for the email server.
        /// If it is in the drop down list of AD, it must be legit email. No further check is required.
        /// </summary>
        /// <param name="emailAddress">Email</param>
        private bool ValidAdEmailAddress(string emailAddress)
        {
            // Returns false for empty input. A match is exact and case-sensitive against the combo
            // items in service-account mode, or against a fresh directory lookup for the logon
            // user built the same way as LoadServiceAccEmailAddresses.
            var isValid = false;
            if (!string.IsNullOrEmpty(emailAddress))
            {
                // Validation for Escalation Alert
                // Validate Default Service Account Email
                if (rbK2SvcEmail.Checked)
                {
                    foreach (string item in cbEmail.Items)
                    {
                        if (emailAddress.Equals(item))
                        {
                            isValid = true;
                            break;
                        }
                    }
                }
                else
                {
                    // Validate Diff Email Account
                    var strUserName = usrLogon.User;
                    var originalEmail = UserAccounts.GetEmailAddress(strUserName);
                    var emailAliases = UserAccounts.GetEmailAliases(strUserName);

                    if (!string.IsNullOrEmpty(originalEmail) && !emailAliases.Contains(originalEmail.ToLower()))
                    {
                        emailAliases.Insert(0, originalEmail.ToLower());
                    }
                    // An empty directory result leaves isValid false.
                    if (emailAliases.Count > 0)
                    {
                        foreach (string item in emailAliases)
                        {
                            if (emailAddress.Equals(item))
                            {
                                isValid = true;
                                break;
                            }
                        }
                    }
                }
            }
            
            return isValid;
        }

        /// <summary>
        /// User has changed the email address, so warn the user to change the notification email in the escalations panel.
        /// Disabled during auto-populate.
        /// </summary>
        private void CbEmailSelectedIndexChanged(object sender, EventArgs e)
        {

            // Only user-driven selections warn; the same trimmed, case-insensitive comparison as
            // FinishPanel is used.
            if (!_disableValidation)
            {
                if (!cbEmail.Text.Trim().Equals(Config.GetVariable("[NOTIFYEMAIL]"), StringComparison.OrdinalIgnoreCase))
                {
                    Global.MsgBox(ParentForm, Global.GetString("SMARTACT_UPDATE_NOTIFYEMAIL"), MsgBoxType.Warning);
                }
            }
        }

        /// <summary>
        /// With the combo enabled, its container shows a single border. Disabled, the border goes,
        /// and the combo gets a 9.4-point font and fills the container. Select(0, 0) clears the
        /// text highlight in both cases.
        /// </summary>
        private void cbEmail_EnabledChanged_1(object sender, EventArgs e)
        {
            pnlDiffEmail.Controls.Add(pnlEmailContainer);
            if (cbEmail.Enabled)
            {
                pnlEmailContainer.BorderStyle = BorderStyle.FixedSingle;
                cbEmail.Select(0, 0);
            }
            else
            {
                pnlEmailContainer.BorderStyle = BorderStyle.None;
                cbEmail.Font = new Font("Verdana", 9.4F);
                cbEmail.Dock = DockStyle.Fill;
                cbEmail.Select(0, 0);
            }
        }

        private void usrLogon_Click(object sender, EventArgs e)
        {
        }

        #endregion

        #region Localization

        /// <summary>
        /// Called from the constructor. It also subscribes UserValidated, so calling it a second
        /// time would add a second handler.
        /// </summary>
        protected sealed override void LocalizePanel()
        {
            lblHeading.Text = Global.GetString("SMARTACT_TITLE");
            lblInfo.Text = Global.GetString("SMARTACT_INFO");
            lblNoteHeading.Text = Global.GetString("SMARTACT_NOTEHEADING");
            lblNote.Text = Global.GetString("SMARTACT_NOTE");

            cbEnableSA.Text = Global.GetString("SMARTACT_CHECKBOX_ENABLE");
            // Formatted with the service account name known at construction; ActivatePanel
            // rewrites this text each time the panel is shown.
            rbK2SvcEmail.Text = string.Format(Global.GetString("SMARTACT_RADIO_SVCACC"), Config.GetVariable("[USERSNAME]"));
            rbDiffEmail.Text = Global.GetString("SMARTACT_RADIO_DIFF");
            lblEmail.Text = Global.GetString("SMARTACT_EMAIL");

            usrLogon.Title = string.Empty;
            usrLogon.UserLabel = Global.GetString("ADIR_SERVICENAME");
            usrLogon.PasswordLabel = Global.GetString("ADIR_SERVICEPASS");
            usrLogon.TestIncorrectPassword = Global.GetString("ADIR_SMTPINVALID_PASS");
            usrLogon.TestInvalidUser = Global.GetString("ADIR_SMTPINVALID_USER");
            usrLogon.TestMessageSuccess = Global.GetString("ADIR_SMTPTEST_SUCCEEDED");
            usrLogon.ButtonText = Global.GetString("SMARTACT_TEST_USR");
            usrLogon.ExistingLabel = Global.GetString("SMARTACT_EXISTINGLABEL");

            //Moving the controls a little bit to accomadate translated strings.
            usrLogon.UseExistingLocation = new Point(57, 20);
            usrLogon.UserLabelLocation = new Point(55, 40);
            usrLogon.UserTextLocation = new Point(189, 38);
            usrLogon.UserRibbonLocation = new Point(185, 38);
            usrLogon.PwdLabelLocation = new Point(55, 72);
            usrLogon.PwdTextLocation = new Point(189, 70);
            usrLogon.PwdRibbonLocation = new Point(185, 70);
            usrLogon.TestBtnLocation = new Point(422, 38);
            // Both text boxes widen by 24 pixels and the test button moves right by 24 so it stays
            // beside them.
            usrLogon.txtPass.Width = usrLogon.txtPass.Width + 24;
            usrLogon.txtName.Width = usrLogon.txtName.Width + 24;
            usrLogon.btnTest.Left = usrLogon.btnTest.Left + 24;
            // Help topic id and localized title used by the base panel's help.
            _helpIndex = "0632";
            _helpTopic = Global.GetString("SMARTACT_HELP");
            usrLogon.UserValidated += UsrLogonUserValidated;
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes designer components before the base panel releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbEnableSA = new System.Windows.Forms.CheckBox();
            this.pnlEnabled = new System.Windows.Forms.Panel();
            this.pnlDiffEmail = new System.Windows.Forms.Panel();
            this.lblEmail = new System.Windows.Forms.Label();
            this.pnlEmailContainer = new System.Windows.Forms.Panel();
            this.cbEmail = new System.Windows.Forms.ComboBox();
            this.usrLogon = new SourceCode.SetupManager.UI.Controls.UserLogon();
            this.label3 = new System.Windows.Forms.Label();
            this.rbDiffEmail = new System.Windows.Forms.RadioButton();
            this.rbK2SvcEmail = new System.Windows.Forms.RadioButton();
            this.lblNoteHeading = new System.Windows.Forms.Label();
            this.lblNote = new System.Windows.Forms.Label();
            this.pnlEnabled.SuspendLayout();
            this.pnlDiffEmail.SuspendLayout();
            this.pnlEmailContainer.SuspendLayout();
            this.SuspendLayout();

            // lblHeading
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(21, 21);
            this.lblHeading.Size = new System.Drawing.Size(232, 18);
            this.lblHeading.Text = "SmartActions Configuration";
            // lblInfo
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblInfo.Location = new System.Drawing.Point(23, 318);
            this.lblInfo.MaximumSize = new System.Drawing.Size(520, 51);
            this.lblInfo.MinimumSize = new System.Drawing.Size(509, 51);
            this.lblInfo.Size = new System.Drawing.Size(509, 51);
            this.lblInfo.Text = "Configure SmartActions to action tasks via e-mail and other messaging systems. The default Exchange e-mail address is based on the configured K2 Service Account, but any valid user account can be used";
            // 
            // cbEnableSA
            // 
            this.cbEnableSA.AutoSize = true;
            this.cbEnableSA.BackColor = System.Drawing.Color.Transparent;
            this.cbEnableSA.Checked = true;
            this.cbEnableSA.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnableSA.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbEnableSA.Font = new System.Drawing.Font("Verdana", 9F);
            this.cbEnableSA.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.cbEnableSA.Location = new System.Drawing.Point(25, 52);
            this.cbEnableSA.Name = "cbEnableSA";
            this.cbEnableSA.Size = new System.Drawing.Size(152, 18);
            this.cbEnableSA.TabIndex = 1;
            this.cbEnableSA.Text = "Enable SmartActions";
            this.cbEnableSA.UseVisualStyleBackColor = false;
            this.cbEnableSA.CheckedChanged += new System.EventHandler(this.CbEnableSaCheckedChanged);
            // 
            // pnlEnabled
            // 
            this.pnlEnabled.BackColor = System.Drawing.Color.Transparent;
            this.pnlEnabled.Controls.Add(this.pnlDiffEmail);
            this.pnlEnabled.Controls.Add(this.rbDiffEmail);
            this.pnlEnabled.Controls.Add(this.rbK2SvcEmail);
            this.pnlEnabled.Location = new System.Drawing.Point(-3, 71);
            this.pnlEnabled.Name = "pnlEnabled";
            this.pnlEnabled.Size = new System.Drawing.Size(547, 198);
            this.pnlEnabled.TabIndex = 2;
            // 
            // pnlDiffEmail
            // 
            this.pnlDiffEmail.BackColor = System.Drawing.Color.Transparent;
            this.pnlDiffEmail.Controls.Add(this.lblEmail);
            this.pnlDiffEmail.Controls.Add(this.pnlEmailContainer);
            this.pnlDiffEmail.Controls.Add(this.usrLogon);
            this.pnlDiffEmail.Controls.Add(this.label3);
            this.pnlDiffEmail.Enabled = false;
            this.pnlDiffEmail.Location = new System.Drawing.Point(12, 51);
            this.pnlDiffEmail.Name = "pnlDiffEmail";
            this.pnlDiffEmail.Size = new System.Drawing.Size(535, 86);
            this.pnlDiffEmail.TabIndex = 7;
            // 
            // lblEmail
            // 
            this.lblEmail.AutoSize = true;
            this.lblEmail.BackColor = System.Drawing.Color.Transparent;
            this.lblEmail.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblEmail.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblEmail.Location = new System.Drawing.Point(13, 65);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(105, 14);
            this.lblEmail.TabIndex = 100;
            this.lblEmail.Text = "E-mail address:";
            // 
            // pnlEmailContainer
            // 
            this.pnlEmailContainer.Controls.Add(this.cbEmail);
            this.pnlEmailContainer.Location = new System.Drawing.Point(182, 61);
            this.pnlEmailContainer.Name = "pnlEmailContainer";
            this.pnlEmailContainer.Size = new System.Drawing.Size(334, 24);
            this.pnlEmailContainer.TabIndex = 98;
            // 
            // cbEmail
            // 
            this.cbEmail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbEmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbEmail.Font = new System.Drawing.Font("Verdana", 9.75F);
            this.cbEmail.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.cbEmail.FormattingEnabled = true;
            this.cbEmail.ItemHeight = 16;
            this.cbEmail.Location = new System.Drawing.Point(0, 0);
            this.cbEmail.Name = "cbEmail";
            this.cbEmail.Size = new System.Drawing.Size(334, 24);
            this.cbEmail.TabIndex = 10;
            this.cbEmail.SelectedIndexChanged += new System.EventHandler(this.CbEmailSelectedIndexChanged);
            this.cbEmail.EnabledChanged += new System.EventHandler(this.cbEmail_EnabledChanged_1);
            // 
            // usrLogon
            // 
            this.usrLogon.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            this.usrLogon.ButtonText = null;
            this.usrLogon.Evaluate = true;
            this.usrLogon.ExistingLabel = null;
            this.usrLogon.Font = new System.Drawing.Font("Verdana", 9F);
            this.usrLogon.Location = new System.Drawing.Point(-7, -38);
            this.usrLogon.Name = "usrLogon";
            this.usrLogon.Password = "e//VWH+nvsGWloloCI4khw==";
            this.usrLogon.PasswordLabel = "Password:";
            this.usrLogon.PwdLabelLocation = new System.Drawing.Point(42, 72);
            this.usrLogon.ShowExistingCheckbox = false;
            this.usrLogon.Size = new System.Drawing.Size(549, 98);
            this.usrLogon.TabIndex = 98;
            this.usrLogon.TestIncorrectPassword = "Incorrect Password, please enter a valid Password.";
            this.usrLogon.TestInvalidUser = "Incorrect User Name, please enter a valid User Name.";
            this.usrLogon.TestMessageSuccess = "User Name and Password is correct.";
            this.usrLogon.Text = "userLogon1";
            this.usrLogon.Title = null;
            this.usrLogon.UseExistingCredentials = false;
            this.usrLogon.User = global::SourceCode.SetupManager.Configs.K2_Forms.forms.SQLSERVER_PREFIX_VAL;
            this.usrLogon.UserLabel = "User Name:";
            this.usrLogon.UserLabelLocation = new System.Drawing.Point(42, 40);
            this.usrLogon.Click += new System.EventHandler(this.usrLogon_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Firebrick;
            this.label3.Location = new System.Drawing.Point(178, 61);
            this.label3.MaximumSize = new System.Drawing.Size(3, 24);
            this.label3.MinimumSize = new System.Drawing.Size(3, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(3, 24);
            this.label3.TabIndex = 101;
            // 
            // rbDiffEmail
            // 
            this.rbDiffEmail.AutoSize = true;
            this.rbDiffEmail.BackColor = System.Drawing.Color.Transparent;
            this.rbDiffEmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbDiffEmail.Font = new System.Drawing.Font("Verdana", 9F);
            this.rbDiffEmail.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.rbDiffEmail.Location = new System.Drawing.Point(28, 25);
            this.rbDiffEmail.Name = "rbDiffEmail";
            this.rbDiffEmail.Size = new System.Drawing.Size(202, 18);
            this.rbDiffEmail.TabIndex = 6;
            this.rbDiffEmail.Text = "Use different e-mail address";
            this.rbDiffEmail.UseVisualStyleBackColor = false;
            this.rbDiffEmail.CheckedChanged += new System.EventHandler(this.RbDiffEmailCheckedChanged);
            // 
            // rbK2SvcEmail
            // 
            this.rbK2SvcEmail.AutoSize = true;
            this.rbK2SvcEmail.BackColor = System.Drawing.Color.Transparent;
            this.rbK2SvcEmail.Checked = true;
            this.rbK2SvcEmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbK2SvcEmail.Font = new System.Drawing.Font("Verdana", 9F);
            this.rbK2SvcEmail.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.rbK2SvcEmail.Location = new System.Drawing.Point(28, 3);
            this.rbK2SvcEmail.Name = "rbK2SvcEmail";
            this.rbK2SvcEmail.Size = new System.Drawing.Size(267, 18);
            this.rbK2SvcEmail.TabIndex = 5;
            this.rbK2SvcEmail.TabStop = true;
            this.rbK2SvcEmail.Text = "Use K2 Service Account e-mail address";
            this.rbK2SvcEmail.UseVisualStyleBackColor = false;
            // 
            // lblNoteHeading
            // 
            this.lblNoteHeading.AutoSize = true;
            this.lblNoteHeading.BackColor = System.Drawing.Color.Transparent;
            this.lblNoteHeading.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNoteHeading.Location = new System.Drawing.Point(25, 274);
            this.lblNoteHeading.Name = "lblNoteHeading";
            this.lblNoteHeading.Size = new System.Drawing.Size(43, 14);
            this.lblNoteHeading.TabIndex = 96;
            this.lblNoteHeading.Text = "Note:";
            // 
            // lblNote
            // 
            this.lblNote.BackColor = System.Drawing.Color.Transparent;
            this.lblNote.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblNote.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblNote.Location = new System.Drawing.Point(23, 274);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(509, 43);
            this.lblNote.TabIndex = 97;
            this.lblNote.Text = "It is strongly recommended that the e-mail address used to send and receive SmartA" +
    "ction messages is a dedicated address used only for SmartActions\r\n";
            // 
            // IncomingMailPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.lblNoteHeading);
            this.Controls.Add(this.pnlEnabled);
            this.Controls.Add(this.cbEnableSA);
            this.Name = "IncomingMailPanel";
            this.Load += new System.EventHandler(this.IncomingMailPanelLoad);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.cbEnableSA, 0);
            this.Controls.SetChildIndex(this.pnlEnabled, 0);
            this.Controls.SetChildIndex(this.lblNoteHeading, 0);
            this.Controls.SetChildIndex(this.lblNote, 0);
            this.pnlEnabled.ResumeLayout(false);
            this.pnlEnabled.PerformLayout();
            this.pnlDiffEmail.ResumeLayout(false);
            this.pnlDiffEmail.PerformLayout();
            this.pnlEmailContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
