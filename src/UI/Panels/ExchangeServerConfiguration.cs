/*
 * Runs a setup wizard panel where the user chooses SMTP or Exchange mail integration and, for
 * Exchange, either on-premises or online. For Exchange it collects an account email, a password
 * and an EWS URL, and writes the resulting config variables and connection strings. The Load
 * handler fills the controls from config variables, and ActivatePanel then either skips the panel
 * (writing recovery values) or shows it. The UI handlers enable and disable the sub-panels and
 * switch the EWS button between Discover and Test. FinishPanel calls ValidateSettings, which
 * rebuilds the shared _exchangeApi, and only then reads SMTP data from that object, so the two
 * must run in that order.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Windows.Forms;
using System.Net.Mail;

using SourceCode.Install.Common.Classes;
using Net = SourceCode.Install.Common.Classes.Network;
using Enc = SourceCode.Install.Common.Encryption;
using uc = SourceCode.SetupManager.UI.Controls.UserCredentials;

using SourceCode.SetupManager.Panels;
using SourceCode.Install.Common;
using SourceCode.Install.Windows;

namespace SourceCode.SetupManager.UI.Panels
{
    public partial class ExchangeServerConfiguration : ContentBasePanel
    {
        /// <summary>
        /// Only DiscoverMode is initialised to true here; _doNotSkip starts false. DiscoverMode
        /// mirrors "EWS URL box is empty", which matches the empty box at startup. _doNotSkip
        /// becomes true once the panel has been shown, and from then on it is never skipped again.
        /// </summary>
        bool _doNotSkip, DiscoverMode = true;
        /// <summary>
        /// Rebuilt by TestEwsClicked and by ValidateSettings. FinishPanel reads it only after
        /// ValidateSettings returned true, which guarantees it was just constructed from the
        /// current email, password and online choice.
        /// </summary>
        ExchangeManagedApi _exchangeApi;
        /// <summary>
        /// _useExchangeInitially holds whether [USEEXCHANGE] was exactly "True" at load time;
        /// FinishPanel compares it with the checkbox to decide on [EXCHANGE_CHANGED].
        /// _autodiscoverSucceeded is true when the last GetEws call returned a URL, and while it is
        /// true the explicit EWS connection test is bypassed.
        /// </summary>
        bool _useExchangeInitially, _autodiscoverSucceeded;
    
        public ExchangeServerConfiguration()
        {
            InitializeComponent();
            // Runs after the designer layout so that the localized info text replaces whatever the
            // designer left in lblInfo.
            LocalizePanel();
        }

        public static bool ValidEmail(string email)
        {
            try
            {
                MailAddress ma = new MailAddress(email);
                if (string.IsNullOrEmpty(ma.DisplayName))
                    return true;

            }
            catch (Exception e)
            {
                SC_Trace.Write("Could not validate email address: {0} Exception: {1}", email, e.ToString());            
            }

            return false;
        }

        /// <summary>
        /// Returns false to keep the wizard on this panel whenever validation fails. On success it
        /// writes every mail-related config variable for the chosen mode, and it also unhides the
        /// follow-up panels that match the choice.
        /// </summary>
        public override bool FinishPanel()
        {
            // unhide panels
            if (!cbUseExchange.Checked)
            {
                // Without Exchange only the SMTP server panel is needed; with Exchange the
                // incoming-mail and Exchange panels are unhidden instead.
                UnhidePanel("SmtpServer", "EXCHANGECONFIG", "MAILSERVER");
            }
            else
            {
                UnhidePanel("IncomingMailPanel", "EXCHANGECONFIG", "INCOMINGMAIL");
                UnhidePanel("Exchange", "EXCHANGECONFIG", "EXCHANGE");
            }

            if (cbUseExchange.Checked)
            {
                // Get the user info if on premise
                if (rbOnPremise.Checked)
                {
                    // For on-premises the account email is replaced by the AD email of the service
                    // account [USERSNAME]. When the lookup returns no principal, the email already
                    // in the text box is kept.
                    UserPrincipal up = UserPrincipal.FindByIdentity(new PrincipalContext(ContextType.Domain), IdentityType.SamAccountName, Config.GetVariable("[USERSNAME]"));

                    if (up != null)
                    {
                        txtEmail.Text = up.EmailAddress;
                    }                 
                }

                // Check email address  
                if (pnlFromAdress.Enabled)
                {
                    // pnlFromAdress is enabled only in on-premises mode, so there the From address
                    // is checked; otherwise (online) the account email is checked with the same
                    // rule.
                    if (!ValidEmail(txtFromEmail.Text))
                    {
                        Global.MsgBox(this.ParentForm, Global.GetString("MAILSERVER_ERROR_FROM_FORMAT"), MsgBoxType.Failure);
                        txtFromEmail.Focus();
                        return false;
                    }
                }
                else if (!ValidEmail(txtEmail.Text))
                {
                    Global.MsgBox(this.ParentForm, Global.GetString("MAILSERVER_ERROR_FROM_FORMAT"), MsgBoxType.Failure);
                    txtEmail.Focus();
                    return false;
                }

                // Ensure we have a password
                if (rbOnPremise.Checked && !EnsurePassword()) return false;

                // The user must validate the settings for the exchange api
                if (!ValidateSettings(true))
                {
                    // Both paths return false; online mode shows an extra message on top of any
                    // message ValidateSettings already displayed.
                    if (rbOnline.Checked)
                    {
                        MsgBox.Show(ParentForm, "Unable to get autodiscover information for the given Email and Password.  For Exchange Online to work autodiscover must be validated.", MsgBoxType.Failure);
                        return false;
                    }
                    return false;
                }

                // Saved only after validation because ValidateSettings may have replaced the box
                // with the discovered URL.
                Config.SetVariable("[EWSURL]", txtEwsUrl.Text);

                if (rbOnline.Checked)
                {
                    // For online, the SMTP host is taken from the external mailbox server setting,
                    // then from the internal one. If neither yields a non-empty string, it falls
                    // back to the fixed Office 365 host on port 587.
                    string server = _exchangeApi.GetExchangeUserSetting("ExternalMailboxServer") as string;
                    if (string.IsNullOrEmpty(server))
                        server = _exchangeApi.GetExchangeUserSetting("InternalMailboxServer") as string;

                    if (!string.IsNullOrEmpty(server))
                        Config.SetVariable("[SMTP]", server);
                    else
                        Config.SetVariable("[SMTP]", "smtp.outlook.office365.com:587");
                }
                else
                {
                    // For on-premises, the first server in the list wins. An empty list falls back
                    // to the EWS URL's host.
                    List<string> smtpServers = _exchangeApi.GetMailServersSmtpVar();

                    if (smtpServers.Count > 0)
                        Config.SetVariable("[SMTP]", smtpServers[0]);
                    else
                    {
                        // last try to get a valid smtp, will pick the first EWS url, (will use https if that was validated)
                        try
                        {
                            SC_Trace.Write("Could not get any SMTP server, using EWS url value.");
                            // Uri.Host drops the scheme, port and path, keeping only the host
                            // name. If the stored URL is empty or unparsable, the constructor
                            // throws and the catch below uses the local machine on port 25
                            // instead.
                            Uri uri = new Uri(Config.GetVariable("[EWSURL]"));
                            Config.SetVariable("[SMTP]", uri.Host);
                        }
                        catch (Exception)
                        {
                            Config.SetVariable("[SMTP]", Environment.MachineName + ":25");
                        }
                    }
                }

                // Notification mail goes out from the account email for online, and from the
                // separate From address for on-premises.
                if (rbOnline.Checked)
                    Config.SetVariable("[NOTIFYEMAIL]", txtEmail.Text);
                else
                    Config.SetVariable("[NOTIFYEMAIL]", txtFromEmail.Text);

                // if useExchange initially, no change.  
                if (!_useExchangeInitially)
                {
                    // Marks a change only when Exchange was not in use at load and now is; if it
                    // was already in use, the variable is left as it was.
                    Config.SetVariable("[EXCHANGE_CHANGED]", "True");
                }

                // these are always good receovery variables, we'll fix the install to make sure
                Config.SetVariable("[USEEXCHANGE]", "True");
                // Takes the email held by the API object built during validation, not the text box
                // directly, so it matches the account that was actually validated.
                Config.SetVariable("[EXCHANGEEMAIL]", _exchangeApi.Email);
                // The password is stored exactly as it appears in the text box at this point.
                Config.SetVariable("[EXCHANGEPASS]", txtPassword.Text);

                // Changes required to install exchange online
                Config.SetVariable("[EXCHANGEONLINE]", rbOnline.Checked.ToString());

                // Once this is set, NeedsPassword returns false on later passes, so the
                // legacy-cluster password prompt is not triggered again.
                Config.SetVariable("[EXCHANGE_CREDENTIALS_UPDATED]", true);

                // Build the connection strings
                System.Data.Common.DbConnectionStringBuilder cb = new System.Data.Common.DbConnectionStringBuilder();
                // Reads back the value just written from rbOnline, so this branch is taken exactly
                // when Online is selected.
                if (Config.GetBoolVariable("[EXCHANGEONLINE]"))
                {
                    // DbConnectionStringBuilder joins the pairs as "URL=...;User
                    // ID=...;Password=..." and quotes values that contain separators. The
                    // authentication suffix is appended afterwards as raw text.
                    cb.Add("URL", Config.GetVariable("[EWSURL]"));
                    cb.Add("User ID", Config.GetVariable("[EXCHANGEEMAIL]"));
                    cb.Add("Password", Config.GetVariable("[EXCHANGEPASS]"));
                    Config.SetVariable("[SMTPCONNECTIONSTRING]", cb.ConnectionString + ";Authentication=Windows");
                    Config.SetVariable("[SMTPCONNECTIONSTRINGANONYMOUS]", cb.ConnectionString + ";Authentication=Anonymous");
                    // Cleared so that the Exchange connection string is built fresh, with
                    // Autodiscover as its first key and no SMTP pairs carried over.
                    cb.Clear();

                    // [USEAUTODISCOVER] holds "True" or "False", as written by ValidateSettings
                    // during this same FinishPanel call.
                    cb.Add("Autodiscover", Config.GetVariable("[USEAUTODISCOVER]"));
                    cb.Add("URL", Config.GetVariable("[EWSURL]"));
                    cb.Add("User ID", Config.GetVariable("[EXCHANGEEMAIL]"));
                    cb.Add("Password", Config.GetVariable("[EXCHANGEPASS]"));
                    Config.SetVariable("[EXCHANGECONNECTIONSTRING]", cb.ConnectionString);
                }
                else
                {
                    // On-premises uses the service account password from [USERSPASS], not the text
                    // box.
                    string password;
                    try
                    {
                        // A value that is not encrypted makes Decrypt throw
                        // CryptographicException, and the raw stored value is used instead.
                        password = Enc.Decrypt(Config.GetVariable("[USERSPASS]"));
                    }
                    catch (System.Security.Cryptography.CryptographicException)
                    {
                        password = Config.GetVariable("[USERSPASS]");
                    }
                    // Stored passwords carry an 8-character "PASSWORD" tag; for example,
                    // "PASSWORDabc" becomes "abc".
                    if (password.StartsWith("PASSWORD"))
                        password = password.Substring(8);

                    cb.Add("Autodiscover", Config.GetVariable("[USEAUTODISCOVER]"));
                    cb.Add("URL", Config.GetVariable("[EWSURL]"));
                    cb.Add("User ID", Config.GetVariable("[EXCHANGEEMAIL]"));
                    cb.Add("Password", password);
                    Config.SetVariable("[EXCHANGECONNECTIONSTRING]", cb.ConnectionString);
                }

                // SMTP is switched off whenever Exchange is chosen; the SMTP host above is still
                // recorded in [SMTP].
                Config.SetVariable("[USESMTP]", "False");

            }
            else
            {
                // if useExchange initially, no change.  
                if (_useExchangeInitially)
                {
                    // The mirror case: Exchange was in use at load and is now turned off.
                    Config.SetVariable("[EXCHANGE_CHANGED]", "True");
                }

                // Resets every Exchange variable so that no credentials or connection string
                // survive once SMTP is chosen.
                Config.SetVariable("[USESMTP]", "True");
                Config.SetVariable("[USEEXCHANGE]", "False");
                Config.SetVariable("[EXCHANGEONLINE]", "False");
                Config.SetVariable("[USEAUTODISCOVER]", "False");
                Config.SetVariable("[EXCHANGEEMAIL]", string.Empty);
                Config.SetVariable("[EXCHANGEPASS]", string.Empty);
                Config.SetVariable("[EXCHANGECONNECTIONSTRING]", string.Empty);
            }

            return true;
        }

        /// <summary>
        /// Returns true only when credentials were never updated, the machine is an NLB cluster,
        /// and the previous installed version equals one specific build. Any exception also yields
        /// true; for example, new Version on an empty or malformed value throws, and that is caught
        /// here.
        /// </summary>
        private bool NeedsPassword()
        {
            SC_Trace.WriteIndent("Start check if NeedsPassword");
            bool needsPassword = false;

            try
            {
                if (!Config.GetBoolVariable("[EXCHANGE_CREDENTIALS_UPDATED]"))
                {
                    if (Config.GetBoolVariable("[ISNLB]"))
                    {
                        SC_Trace.Write("Cluster detected");

                        // no password was ever stored due to a bug in this versino of the SM.
                        Version version = new Version(Config.GetVariable("[PREVIOUS_INSTALLED_VERSION]"));
                        // Version equality compares all four components, so only that exact build
                        // triggers the password prompt.
                        if (version == new Version("4.12060.1590.0"))
                        {
                            SC_Trace.Write("Coming from 4.6.7, potential password issue detected");
                            needsPassword = true;
                        }
                        else
                        {
                            SC_Trace.Write("Coming from a diffirent version than 4.6.7: {0}", version);
                        }
                    }
                    // on single box this will work fine always. Since we don't overwrite PREVIOUS_INSTALLED_VERSION in 
                    // those cases. A password is always supplied
                }
                else
                {
                    SC_Trace.Write("Exchange password already updated");
                }
            }
            catch (Exception)
            {
                // do not mask exceptions here, we want to get the password to be safe, even if the password is perhaps not required.
                SC_Trace.Write("Issue getting password data, need password = true");
                needsPassword = true;
            }

            SC_Trace.WriteUnindent("End check if NeedsPassword. Result: {0}", needsPassword.ToString());
            return needsPassword;
        }

        /// <summary>
        /// True only when upgrading from a version lower than the build named in the check and an
        /// EWS URL is already stored, meaning Exchange was configured before.
        /// </summary>
        private bool IsPre465Upgrade()
        {
            SC_Trace.Write("Start determining if pre-4.6.5 upgrade with exchange");
            if (VersionChecker.IsUpgrading(Config.GetVariable("[PREVIOUS_INSTALLED_VERSION]"), VersionChecker.VersionCompare.LessThan, "4.12060.1550.0") 
                && !Config.VariableEmpty("[EWSURL]"))
            {
                SC_Trace.Write("Is pre-4.6.5 upgrade with exchange.");
                return true;
            }
            else
            {
                SC_Trace.Write("Is not a pre-4.6.5 uprgrade with exchange");
                return false;
            }
        }

        public override void ActivatePanel()
        {
            base.ActivatePanel();

            // The panel is skipped only when all four hold: no password is needed, this is not
            // that older upgrade, the panel has not been shown before, and global skipping is on.
            if (!NeedsPassword() && !IsPre465Upgrade() && !_doNotSkip && Global.SkipPanels)
            {
                // Recovery values are written only when [USEEXCHANGE] was never set. When it is
                // already set, the existing settings are kept and the panel is simply hidden.
                if (Config.VariableEmpty("[USEEXCHANGE]"))
                {
                    SC_Trace.Write("Skip exchange Configuration...");

                    // recovers
                    Config.SetVariable("[USEEXCHANGE]", !Config.VariableEmpty("[EWSURL]"));

                    try
                    {
                        // If the lookup finds no principal, reading EmailAddress throws
                        // NullReferenceException. Domain errors also throw, and both fall back to
                        // the notification email.
                        Config.SetVariable("[EXCHANGEEMAIL]", UserPrincipal.FindByIdentity(new PrincipalContext(ContextType.Domain), IdentityType.SamAccountName, Config.GetVariable("[USERSNAME]")).EmailAddress);
                    }
                    catch (Exception)
                    {
                        Config.SetVariable("[EXCHANGEEMAIL]", Config.GetVariable("[NOTIFYEMAIL]"));
                    }

                    // Autodiscover follows [SMARTACTIONSENABLED], and Exchange Online is forced
                    // off in this recovery path.
                    Config.SetVariable("[USEAUTODISCOVER]", Config.GetBoolVariable("[SMARTACTIONSENABLED]"));
                    Config.SetVariable("[EXCHANGEONLINE]", false);
                    Config.SetVariable("[USESMTP]", "True");
                    // Keeps an existing connection string. Only an empty one gets, for example,
                    // "Autodiscover=True;URL=" followed by the stored EWS URL.
                    Config.SetVariableIfEmpty("[EXCHANGECONNECTIONSTRING]", string.Format("Autodiscover={0};URL={1}", Config.GetVariable("[USEAUTODISCOVER]"), Config.GetVariable("[EWSURL]")));
                    Config.SetVariable("[EXCHANGEPASS]", string.Empty);

                    // this is a recovery change, so, 
                    Config.SetVariable("[EXCHANGE_CHANGED]", true);
                }

                // Hides this panel and re-enables Next, because a skipped panel must not leave the
                // wizard blocked.
                HidePanel("EXCHANGECONFIG", -1);
                (ParentForm as Main).btnNext.Enabled = true;
                return;
            }

            // From here on ActivatePanel never takes the skip branch again.
            _doNotSkip = true;

            // at this point we know we got to this panel and will not be skipped, lets fill in all the data and 
            // let the user make all the changes.
            if (!Config.VariableEmpty("[USEEXCHANGE]"))
                cbUseExchange.Checked = Config.GetBoolVariable("[USEEXCHANGE]");

            // Non-LDAP user managers cannot use on-premises, so Online is forced and selected.
            if (Global.UType != Net.UserManagerType.LDAP)
            {
                rbOnPremise.Enabled = false;
                rbOnline.Enabled = true;
                rbOnline.Checked = true;
            }

            // get data from config
            if (cbUseExchange.Checked)
            {
                pnlRadioButton.Enabled = true;
            }

            // Credentials are editable only for Exchange Online with Exchange enabled; on-premises
            // takes them from the service account.
            pnlCredentials.Enabled = (rbOnline.Checked & cbUseExchange.Checked);
            pnlFromAdress.Enabled = rbOnPremise.Checked;

            try
            {
                // Looks up the service account's AD email when nothing is persisted or when the
                // stored value equals the fallback address used in the catch below.
                if (Config.VariableEmpty("[NOTIFYEMAIL]") || Config.VariableEquals("[NOTIFYEMAIL]","system@mailhost.example"))
                {
                    SC_Trace.Write("No persisted email found, get mail from domain context for the service account.");
                    // A missing principal throws on EmailAddress, which lands in the catch and
                    // sets the fallback address.
                    txtFromEmail.Text = UserPrincipal.FindByIdentity(new PrincipalContext(ContextType.Domain), IdentityType.SamAccountName, Config.GetVariable("[USERSNAME]")).EmailAddress;
                }
                else
                    txtFromEmail.Text = Config.GetVariable("[NOTIFYEMAIL]");
            }
            catch (Exception)
            {
                txtFromEmail.Text = "system@mailhost.example";
            }

            // Only on-premises fills the email and password from the service account; online keeps
            // what Load restored.
            if(!Config.GetBoolVariable("[EXCHANGEONLINE]"))
                PopulateServiceAccount();
        }

        /// <summary>
        /// Fills txtEmail from AD for [USERSNAME], and txtPassword from [USERSPASS] when that
        /// variable is set. Both steps share one try block, so an AD failure also skips the
        /// password step.
        /// </summary>
        private void PopulateServiceAccount()
        {
            try
            {
                UserPrincipal up = UserPrincipal.FindByIdentity(new PrincipalContext(ContextType.Domain), IdentityType.SamAccountName, Config.GetVariable("[USERSNAME]"));
                if (up != null)
                {
                    txtEmail.Text = up.EmailAddress;
                    if (string.IsNullOrEmpty(txtEmail.Text))
                    {
                        txtEmail.Text = up.EmailAddress;
                    }
                    if (string.IsNullOrEmpty(txtEmail.Text))
                    {
                        // Builds a fallback from the name after any backslash plus the current
                        // domain. For example, "DOMAIN\svc" becomes "svc" followed by "@" and
                        // Environment.UserDomainName.
                        string userName = Config.GetVariable("[USERSNAME]");
                        string[] split = userName.Split('\\');
                        userName = split.Length > 1 ? split[1] : split[0];
                        txtEmail.Text = userName + "@" + Environment.UserDomainName;
                    }
                }
                else
                {
                    // Traces whatever txtEmail held before, since it was not changed in this
                    // branch.
                    SC_Trace.Write("Unable to find user email from AD for: {0}",txtEmail.Text);
                }
                if (!Config.VariableEmpty("[USERSPASS]"))
                {
                    // The text box is filled only when the decrypted value has the 8-character
                    // tag; an untagged value leaves it unchanged.
                    string passwordPlusTag = Enc.Decrypt(Config.GetVariable("[USERSPASS]"));
                    if (passwordPlusTag.StartsWith("PASSWORD"))
                        txtPassword.Text = passwordPlusTag.Substring(8);
                }
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                // An undecryptable value is treated as a plain password and shown as is.
                txtPassword.Text = Config.GetVariable("[USERSPASS]");
            }
            catch // obfusticate the AD error, best effort
            {
                SC_Trace.Write("Could not locate email for current user: {0}", Environment.UserName);
            }
        }

        #region localize
        protected sealed override void LocalizePanel()
        {
            // Shows the on-premises info text; RadioButtonChanged swaps it for the online text
            // when Online is selected.
            lblInfo.Text = Global.GetString("EXCHANGE_CONFIG_INFO");
            _helpIndex = "0635";
        }
        #endregion localize

        #region UI Events
        /// <summary>
        /// The Test button in the credentials panel is enabled only while an EWS URL is present
        /// (see txtEwsUrl_TextChanged).
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
        {
            // Check email address  
            if (!ValidEmail(txtEmail.Text))
            {
                Global.MsgBox(this.ParentForm, Global.GetString("MAILSERVER_ERROR_FROM_FORMAT"), MsgBoxType.Failure);
                txtEmail.Focus();
                return;
            }

            // Passing false lets ValidateSettings show its own success message. On failure, this
            // message appears in addition to any message ValidateSettings already showed.
            if (!ValidateSettings(false))
            {
                MsgBox.Show(ParentForm, "Unable to get autodiscover information for the given Email and Password.  For Exchange Online to work autodiscover must be validated.", MsgBoxType.Failure);
            }
        }

        /// <summary>
        /// Runs on every toggle, including the assignments made in Load and ActivatePanel.
        /// </summary>
        private void cbUseExchange_CheckedChanged(object sender, EventArgs e)
        {
            // if online, dont enable control, if not checked, do not check credential box
            if (cbUseExchange.Checked)
            {
                // Credentials stay disabled for on-premises even when Exchange is on.
                pnlCredentials.Enabled = rbOnline.Checked;
            }
            else
            {
                pnlCredentials.Enabled = false;
            }
            pnlRadioButton.Enabled = cbUseExchange.Checked;
            pnlEwsUrl.Enabled = cbUseExchange.Checked;

            // With Exchange off, Next is always allowed. With it on, Next is allowed only once an
            // EWS URL is present (DiscoverMode false).
            if (!cbUseExchange.Checked)
            {
                // End the warning page, these are valid options
                (this.ParentForm as Main).btnNext.Enabled = true;
            }
            else
            {
                (this.ParentForm as Main).btnNext.Enabled = !DiscoverMode;
            }

            // Records the checkbox state immediately, before FinishPanel runs.
            Config.SetVariable("[EXCHANGEINT]", cbUseExchange.Checked);
        }
        #endregion

        #region Logic Region
        /// <summary>
        /// Ensures [USERSPASS] holds a tagged, encrypted service account password and shows it in
        /// txtPassword. It first promotes a stored [EXCHANGEPASS] if that value validates for
        /// [USERSNAME]. If [USERSPASS] is still empty, it prompts the user. It returns false only
        /// when the user leaves both the user name and the password empty in the prompt.
        /// </summary>
        bool EnsurePassword()
        {
            // if no password is known we always check in the on premise
            if (!Config.VariableEmpty("[EXCHANGEPASS]"))
            {
                // we restore the password to the error we stored this in the installer because we did not have exchange on that box
                // we restored the stored value back into exchanges, but we must verify that it is infact the right thing
                string exchangePass = Config.GetVariable("[EXCHANGEPASS]");
                if (UserAccounts.IsValidPassword(Config.GetVariable("[USERSNAME]"), exchangePass))
                {
                    // Stored with the "PASSWORD" tag so that the decrypt-and-strip code elsewhere
                    // recognises it.
                    Config.SetVariable("[USERSPASS]", Enc.Encrypt("PASSWORD" + exchangePass));
                }
            }
            
            // if that fails we attempt to use stored password
            if (Config.VariableEmpty("[USERSPASS]"))
            {
                // or prompt.
                SC_Trace.Write("Password not found, prompting user");
                uc userInfo = SignIn.Show(this.Parent, Global.GetString("SERVICE_ACCOUNT_CRED"), Config.GetVariable("[USERSNAME]"), true);

                // Both fields empty is treated as a cancelled prompt.
                if (string.IsNullOrEmpty(userInfo.UserName) && string.IsNullOrEmpty(userInfo.Password))
                {
                    return false;
                }

                if (!userInfo.IsValid)
                {
                    MsgBox.Show(ParentForm, Global.GetString("WEBSITE_INVALID_PASS"), MsgBoxType.Failure);
                    // Prompts again after each invalid entry, and returns the nested result so
                    // that a cancel further down still reaches the caller.
                    return EnsurePassword();
                }

                // The password is tagged before encryption, matching the format the readers strip.
                string tempPass = Enc.Encrypt("PASSWORD" + userInfo.Password);
                Config.SetVariable("[USERSPASS]", tempPass);
                txtPassword.Text = userInfo.Password;
            }
            else
            {
                // we know the deobfusicator will work here one way or the other
                try
                {
                    string passWordPlusTag = Enc.Decrypt(Config.GetVariable("[USERSPASS]"));
                    if (passWordPlusTag.StartsWith("PASSWORD"))
                        passWordPlusTag = passWordPlusTag.Substring(8);
                    txtPassword.Text = passWordPlusTag;
                    // An empty decrypted password is discarded; clearing [USERSPASS] makes the
                    // nested call take the prompt branch.
                    if (string.IsNullOrEmpty(txtPassword.Text))
                    {
                        Config.SetVariable("[USERSPASS]", string.Empty);
                        EnsurePassword();
                    }
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    // An unencrypted stored value is used as the plain password.
                    txtPassword.Text = Config.GetVariable("[USERSPASS]");
                }
            }
            
            return true;
        }

        /// <summary>
        /// Restores the controls from config when the panel loads. It then records the initial
        /// Exchange state and may force [EXCHANGE_CHANGED]. ActivatePanel later overrides parts of
        /// this state each time the panel is shown.
        /// </summary>
        private void ExchangeServerConfiguration_Load(object sender, EventArgs e)
        {
            if (Config.GetBoolVariable("[EXCHANGEONLINE]"))
            {
                // Inside this branch [EXCHANGEONLINE] is true, so this always unchecks
                // On-Premises.
                rbOnPremise.Checked = !Config.GetBoolVariable("[EXCHANGEONLINE]");
                cbUseExchange.Checked = Config.GetBoolVariable("[USEEXCHANGE]");
                pnlCredentials.Enabled = rbOnline.Checked;
                txtEmail.Text = Config.GetVariable("[EXCHANGEEMAIL]");

                // decrypt email password
                string tempPassword = Enc.DecryptVariable("[EXCHANGEPASS]", Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"));

                // Ignore a failed decryption if the value is not empty
                if (!String.IsNullOrEmpty(tempPassword))
                {
                    txtPassword.Text = tempPassword;
                }
                else
                {
                    txtPassword.Text = Config.GetVariable("[EXCHANGEPASS]");
                }
            }
            else
            {
                // Without a stored online setting, the defaults are Exchange on and on-premises
                // selected, with credentials locked.
                cbUseExchange.Checked = true;
                pnlCredentials.Enabled = false;
                rbOnPremise.Checked = true;                
            }

            // An empty [EXCHANGEONLINE] reads as false here, which selects On-Premises.
            if (Config.VariableEmpty("[EXCHANGEONLINE]"))
                rbOnPremise.Checked = !Config.GetBoolVariable("[EXCHANGEONLINE]");

            // Set explicitly so the two radio buttons are always opposite after load.
            rbOnline.Checked = !rbOnPremise.Checked;
            // Setting this text raises TextChanged only when the value differs. An empty stored
            // URL therefore leaves the initial DiscoverMode of true in place.
            txtEwsUrl.Text = Config.GetVariable("[EWSURL]");

          
            // Fills only the missing email or password, using the same AD and [USERSPASS] steps as
            // PopulateServiceAccount.
            if (string.IsNullOrEmpty(txtEmail.Text)
                || string.IsNullOrEmpty(txtPassword.Text))
            {
                try
                {
                    UserPrincipal up = UserPrincipal.FindByIdentity(new PrincipalContext(ContextType.Domain), IdentityType.SamAccountName, Config.GetVariable("[USERSNAME]"));
                    if (up != null)
                    {
                        txtEmail.Text = up.EmailAddress;
                    }
                    else
                    {
                        SC_Trace.Write("Unable to find user email from AD for: {0}", txtEmail.Text);
                    }
                    if (!Config.VariableEmpty("[USERSPASS]"))
                    {
                        string passWordPlusTag = Enc.Decrypt(Config.GetVariable("[USERSPASS]"));
                        if (passWordPlusTag.StartsWith("PASSWORD"))
                            txtPassword.Text = passWordPlusTag.Substring(8);
                    }
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    txtPassword.Text = Config.GetVariable("[USERSPASS]");
                }
                catch // obfusticate the AD error, best effort
                {
                    SC_Trace.Write("Could not locate email for current user: {0}", Environment.UserName);
                }
            }
            

            // The comparison is exact and case-sensitive: "True" counts, while "true" or an empty
            // value count as not used.
            if (Config.GetVariable("[USEEXCHANGE]") == "True")
            {
                _useExchangeInitially = true;
            }
            else
            {
                _useExchangeInitially = false;
            }

            // Fresh installs, repairs, and a newly selected SERVER component always mark the
            // Exchange settings as changed, whatever the user picks.
            if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Install 
                || Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Repair
                || (!Global.ProductConfig.GetComponent("SERVER").ComponentInstalled && 
                    Global.ProductConfig.GetComponent("SERVER").ComponentSelected))
            {
                Config.SetVariable("[EXCHANGE_CHANGED]", "True");
            }
        }

        /// <summary>
        /// Wired to both radio buttons, so it runs for the button losing the check and for the one
        /// gaining it. pnlCredentials follows the sender, while pnlFromAdress follows rbOnPremise's
        /// current state.
        /// </summary>
        private void RadioButtonChanged(object sender, EventArgs e)
        {
            RadioButton clickedButton = sender as RadioButton;

            pnlCredentials.Enabled = clickedButton != rbOnPremise;
            pnlFromAdress.Enabled = rbOnPremise.Checked;

            if (rbOnPremise.Checked)
            {
                // Switching to on-premises refreshes the email and password from the service
                // account.
                PopulateServiceAccount();
                lblInfo.Text = Global.GetString("EXCHANGE_CONFIG_INFO");
            }
            else
                lblInfo.Text = Global.GetString("EXCHANGE_CONFIG_INFO_ONLINE");
        }

        /// <summary>
        /// In on-premises mode it first makes sure the service account password is available and
        /// returns quietly if the user cancels. It then either discovers an EWS URL or tests the
        /// typed one, depending on DiscoverMode. Both branches catch all exceptions, so the busy
        /// indicator is always stopped once it has been started.
        /// </summary>
        private void TestEwsClicked(object sender, EventArgs e)
        {
            if (rbOnPremise.Checked)
            {
                if (!EnsurePassword())
                {
                    SC_Trace.Write("Need password to discover/test");
                    return;
                }
                if (string.IsNullOrEmpty(txtEmail.Text))
                {
                    PopulateServiceAccount();
                }
            
            }

            Global_Setup.ShowBusy(this.ParentForm, true);

            if (DiscoverMode)
            {
                try
                {
                    _exchangeApi = new ExchangeManagedApi(txtEmail.Text, txtPassword.Text, rbOnline.Checked);
                    // A non-empty result raises TextChanged, which switches the button to Test and
                    // enables Next and the credentials Test button.
                    txtEwsUrl.Text = _exchangeApi.GetEws();
                    
                    if (string.IsNullOrEmpty(txtEwsUrl.Text))
                    {
                        _autodiscoverSucceeded = false;
                        MsgBox.Show(this.ParentForm, "Could not discover an EWS URL for the given credentials.  Supply a value for the EWS URL.", MsgBoxType.Failure);
                    }
                    else
                    {
                        _autodiscoverSucceeded = true;
                    }
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Exception while discovering EWS: {0}", ex.ToString());
                    MsgBox.Show(this.ParentForm, "Could not discover an EWS URL for the given credentials.  Supply a value for the EWS URL.", MsgBoxType.Failure);
                }
            }
            else
            {
                try
                {
                    _exchangeApi = new ExchangeManagedApi(txtEmail.Text, txtPassword.Text, rbOnline.Checked);

                    string ewsFullUri;
                    // ValidateEwsConnection returns an empty string on failure and puts the
                    // details in ewsFullUri. When an earlier discovery succeeded, the test is
                    // bypassed and the URL is reported as valid.
                    if (!_autodiscoverSucceeded && string.IsNullOrEmpty(_exchangeApi.ValidateEwsConnection(txtEwsUrl.Text, out ewsFullUri)))
                    {
                        MsgBox.Show(this.ParentForm, "The EWS URL could not be validated. \n\n" + ewsFullUri, MsgBoxType.Failure);
                    }
                    else
                    {
                        MsgBox.Show(this.ParentForm, "EWS URL is valid", MsgBoxType.Success);
                    }
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Exception while testing EWS: {0}", ex.ToString());
                    MsgBox.Show(this.ParentForm, "The EWS URL could not be validated.", MsgBoxType.Failure);
                }
            }

            Global_Setup.StopBusy(this.ParentForm);
        }

        /// <summary>
        /// Drives the Discover/Test mode from whether the box is empty. Next is set from that mode
        /// whatever the checkbox state is.
        /// </summary>
        private void txtEwsUrl_TextChanged(object sender, EventArgs e)
        {
            // Logic to set the appropriate button text
            if (string.IsNullOrEmpty(txtEwsUrl.Text))
            {
                DiscoverMode = true;
                btnTestEws.text = "&Discover";
                btnTest.Enabled = false;
            }
            else
            {
                DiscoverMode = false;
                btnTestEws.text = "&Test";
                btnTest.Enabled = true;
            }

            (ParentForm as Main).btnNext.Enabled = !DiscoverMode;
        }
        #endregion

        #region logic

        /// <summary>
        /// Validates the autodiscover and EWS settings
        /// </summary>
        /// <param name="save">True when called while finishing the panel; no success message is shown then.</param>
        /// <returns>True if the settings can be used, false otherwise</returns>
        bool ValidateSettings(bool save)
        {
            // Both the email and the password are required before any Exchange call is made.
            if (!string.IsNullOrEmpty(txtEmail.Text)
                && !string.IsNullOrEmpty(txtPassword.Text))
            {
                _exchangeApi = new ExchangeManagedApi(txtEmail.Text, txtPassword.Text, rbOnline.Checked);

                // Discovery is always re-run, even when the URL box is already filled, so
                // [USEAUTODISCOVER] reflects the current credentials.
                string ewsUri = _exchangeApi.GetEws();

                // false means not supplied
                if (string.IsNullOrEmpty(ewsUri))
                {
                    _autodiscoverSucceeded = false;
                    Config.SetVariable("[USEAUTODISCOVER]", bool.FalseString);
                }
                else
                {
                    _autodiscoverSucceeded = true;
                    Config.SetVariable("[USEAUTODISCOVER]", bool.TrueString);
                }

                // if ews url is empty
                if (string.IsNullOrEmpty(txtEwsUrl.Text))
                {
                    MsgBox.Show(this.ParentForm, "Could not discover an EWS URL for the given credentials.  Supply a value for the EWS URL.", MsgBoxType.Failure);
                    return false;
                }

                // if the urls deviate
                if (!string.IsNullOrEmpty(ewsUri)
                    && !txtEwsUrl.Text.Equals(ewsUri, StringComparison.OrdinalIgnoreCase))
                {
                    // and the user says yes, change it
                    if (MsgBox.Show(this.ParentForm, "EWS URL not validated", "The EWS URL discovered for the given credentials does not match the supplied URL.  Do you want to use the discovered EWS URL instead?\n\n" + ewsUri, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        txtEwsUrl.Text = ewsUri;
                    }
                    // if No is chosen, use the user supplied Url, in this case, no change is necesary
                }

                // Test the url regardless of the source, if there still is a failure ask
                string failedMessage;
                // When discovery succeeded, the connection test is bypassed even if the user kept
                // a different URL. Otherwise a failed test asks the user, and only a No answer
                // fails validation.
                if (!_autodiscoverSucceeded && string.IsNullOrEmpty(_exchangeApi.ValidateEwsConnection(txtEwsUrl.Text, out failedMessage))) // the result should be the same as before if the user did not change the url
                {
                    if (MsgBox.Show(this.ParentForm, "The EWS URL could not be validated", "EWS URL could not be validated.  Do you want to continue with this URL?\n\n" + failedMessage, MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return false;
                    }
                }
                else if (!save)
                {
                    // Reached when discovery succeeded or the test passed; the message is
                    // suppressed when called from FinishPanel.
                    MsgBox.Show(this.ParentForm, "Autodiscover is valid and working: " + txtEwsUrl.Text, MsgBoxType.Success);
                }


                // All is well!
                return true;
            }
            else
            {
                // Either field being empty fails validation without creating an API object, which
                // leaves _exchangeApi as it was.
                MsgBox.Show(this.ParentForm, "Username and password must be entered", MsgBoxType.Failure);
                return false;
            }

            
        }
        #endregion
    }
}
