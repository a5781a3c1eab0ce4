/*
 * Collects the outgoing SMTP host, port, TLS choice and notification sender address for a setup
 * wizard, checks them, and stores them as installer config variables. ActivatePanel either hides
 * the panel or prepares it: it fills the server list once and prefills the sender address.
 * FinishPanel probes the server through ValidateSmtp and ValidateTypedSmtp, checks the sender with
 * ValidateEmail, then writes the connection strings. The Load handler records the connection
 * string as it stood at load, and FinishPanel compares against that value to set [SMTPCHANGED].
 * GetSelectedSmtp can rewrite the server and port controls, so every caller may change what the
 * user sees.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.UI.Panels
{
    public class SmtpServer : SourceCode.SetupManager.Panels.ContentBasePanel
    {
        private System.ComponentModel.IContainer components;
		/// <summary>
		/// Set once the panel has really been shown, so later activations never auto-skip it, even
		/// when SkipPanels is on and both connection strings are filled.
		/// </summary>
		private bool _doNotSkip = false;
		/// <summary>
		/// Guards the one-time server discovery and default selection in ActivatePanel, so coming
		/// back to the panel keeps the current list and choice.
		/// </summary>
		bool _shownOnce = false;
		/// <summary>
		/// Captured in SMTPSvrPanel_Load and compared in FinishPanel to decide [SMTPCHANGED].
		/// </summary>
		private string _originalConnectionString;  // Original SMTP connection string.
        /// <summary>
        /// Read only in ValidateTypedSmtp: with [EXCHANGEONLINE] set, server text equal to this
        /// value passes without a network probe.
        /// </summary>
        private string _onlineSmtp;

        public SmtpServer()
		{
			// Sets the probe timeout from product configuration before any control exists.
			SmtpValidator.TcpTimeOut = Global.ProductConfig.SMTPTimeout;
			InitializeComponent();
        }

        System.Windows.Forms.Label lblau;
        ImageButton.ImageButton btnTest;
        System.Windows.Forms.ComboBox cbSmtpServer;
        System.Windows.Forms.Label lblServerName;
        System.Windows.Forms.ComboBox cbServer;
        System.Windows.Forms.Panel panel1;
        System.Windows.Forms.Panel panel2;
        System.Windows.Forms.Label lblFrom;
        System.Windows.Forms.TextBox txtFromEmail;
        System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtPort;
        private CheckBox cbTls;
        private Label lblPort;
        private Panel pnlControls;

        /// <summary>
        /// Returns true only after every config variable has been written. ValidateSmtp runs before
        /// the empty-text check, so an empty server shows its own message and then returns false. A
        /// failed probe can still be accepted if the user answers Yes.
        /// </summary>
        public override bool FinishPanel()
		{

			// ping the smtp server
            bool bOk = ValidateSmtp();
            if (string.IsNullOrEmpty(cbSmtpServer.Text))
                return false;

            if (bOk || Global.MsgBox(ParentForm, "Unable to verify SMTP", Global.GetString("MAILSERVER_UNABLETOCONNECT"),
                    MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // GetSelectedSmtp may move a typed ":port" into txtPort; the result is "host" or
                // "host:port", and an empty result blocks the panel.
                Global.sSmtp = GetSelectedSmtp();
                if (Global.sSmtp == string.Empty)
                {
                    Global.MsgBox(ParentForm, Global.GetString("MAILSERVER_ERROR"), MsgBoxType.Failure);
                    cbSmtpServer.Focus();
                    return false;
                }

                if (string.IsNullOrEmpty(txtFromEmail.Text.Trim()))
                {
                    Global.MsgBox(ParentForm, Global.GetString("MAILSERVER_ERROR_FROM"), MsgBoxType.Failure);
                    txtFromEmail.Focus();
                    return false;
                }

                SC_Trace.Write("SMTP server set to " + Global.sSmtp, default(SourceCodeLog.MSG_ID));
                SC_Trace.Write("NOTIFYEMAIL server set to " + txtFromEmail.Text.Trim(), default(SourceCodeLog.MSG_ID));

                // Repeats the empty check and also rejects input that parses with a display name.
                if (!ValidateEmail()) return false;

                Config.SetVariable("[NOTIFYEMAIL]", txtFromEmail.Text.Trim());
                Config.SetVariable("[SMTP]", Global.sSmtp);
                // This parsed server supplies the port, DNS name and TLS value used below.
                var mailSvr = new MailServer(Global.sSmtp);

                if (Config.GetBoolVariable("[EXCHANGEONLINE]"))
                {

                    // For Exchange Online both strings share the EWS URL and credentials and
                    // differ only in their Authentication suffix.
                    string user = Config.GetVariable("[EXCHANGEEMAIL]");
                    string pass = Config.GetVariable("[EXCHANGEPASS]");
                    string connectionString = $@"URL={Config.GetVariable("[EWSURL]")};User ID={user};Password={pass}";
                    Config.SetVariable("[SMTPCONNECTIONSTRING]", connectionString + ";Authentication=Windows");
                    Config.SetVariable("[SMTPCONNECTIONSTRINGANONYMOUS]", connectionString + ";Authentication=Anonymous");

                }
                else
                {
                    // With Port 25, DnsName mail.local and TLS unchecked this gives
                    // "Port=25;TLS=None;Host Name=mail.local"; both variables then get the
                    // Anonymous suffix.
                    string connVar =
                        $@"Port={mailSvr.Port};TLS={(cbTls.Checked ? "BootTls" : "None")};Host Name={mailSvr.DnsName}";
                    Config.SetVariable("[SMTPCONNECTIONSTRING]", connVar + ";Authentication=Anonymous");
                    Config.SetVariable("[SMTPCONNECTIONSTRINGANONYMOUS]", connVar + ";Authentication=Anonymous");

                }

                Config.SetVariable("[INCOMING_EXCH_SVR]", mailSvr.DnsName);
                Config.SetVariable("[INCOMING_EXCH_PORT]", mailSvr.Port);
                Config.SetVariable("[INCOMING_EXCH_TLS]", mailSvr.SmtpTls);
                Config.SetVariable("[SMTPPORT]", txtPort.Text);
                Config.SetVariable("[SMTPSERVER]", cbSmtpServer.Text);
                // True when the new connection string differs from the one seen at load.
                Config.SetVariable("[SMTPCHANGED]", !Config.VariableEquals("[SMTPCONNECTIONSTRING]", _originalConnectionString));

                return true;
            }

			return false;
		}


        /// <summary>
        /// Fired when the panel is activated
        /// </summary>
		public override void ActivatePanel()
		{
			base.ActivatePanel();

            // User selected to use Exchange so skip any special processing for SMTP
            if (Config.GetBoolVariable("[USEEXCHANGE]"))
            {
                Config.SetVariable("[SMTPCHANGED]", false);
                HidePanel("MAILSERVER", -1);
                return;
            }

            // Auto-skip is allowed only before the panel has first been shown, and only when both
            // connection strings already hold values.
            if (!_doNotSkip && Global.SkipPanels && !Config.VariableEmpty("[SMTPCONNECTIONSTRINGANONYMOUS]") && !Config.VariableEmpty("[SMTPCONNECTIONSTRING]"))
            {
                Config.SetVariable("[SMTPCHANGED]", false);
                HidePanel("MAILSERVER", -1);
                return;
            }

            _doNotSkip = true;

            if (!_shownOnce)
            {
                if (!Config.GetBoolVariable("[EXCHANGEONLINE]") && cbSmtpServer.Items.Count == 0 )
                {
                    // Try to locate SMTP servers in this domain via Active Directory.
                    foreach (var server in Network.GetAllSMTPServers(Config.GetVariable("[FQDN]")))
                    {
                        cbSmtpServer.Items.Add(server);
                    }
                }

                // Selecting the first item fires cbSmtpServer_SelectedIndexChanged, which fills
                // port and TLS only if the item is a MailServer.
                if (cbSmtpServer.Items.Count > 0)
                    cbSmtpServer.SelectedItem = cbSmtpServer.Items[0];

                _shownOnce = true;
            }

            try
            {
                // Sender precedence: [EXCHANGEEMAIL], then a persisted [NOTIFYEMAIL], then the
                // email of the domain account named by [USERSNAME].
                if (Config.VariableEmpty("[EXCHANGEEMAIL]"))
                {

                    string mail = Config.GetVariable("[NOTIFYEMAIL]");
                    if (!string.IsNullOrEmpty(mail))
                    {
                        txtFromEmail.Text = Config.GetVariable("[NOTIFYEMAIL]");
                    }
                    else
                    {
                        SC_Trace.Write("No persisted email found, get mail from domain context for the service account.");
                        txtFromEmail.Text = System.DirectoryServices.AccountManagement.UserPrincipal.FindByIdentity(
                            new System.DirectoryServices.AccountManagement.PrincipalContext(
                                System.DirectoryServices.AccountManagement.ContextType.Domain),
                            System.DirectoryServices.AccountManagement.IdentityType.SamAccountName,
                            Config.GetVariable("[USERSNAME]")).EmailAddress;
                    }
                }
                else
                {
                    txtFromEmail.Text = Config.GetVariable("[EXCHANGEEMAIL]");
                }

            }
            catch (Exception)
            {
                // Any failure in the lookups above, such as no domain or no matching account,
                // falls back to this fixed address.
                txtFromEmail.Text = "system@notify.example";
            }


            if (!Config.VariableEmpty("[SMTPSERVER]"))
            {
                // The saved server is added as a plain string and selected, so the change handler
                // leaves the port alone; the saved port is restored next, or cleared if none was
                // saved.
                var index = cbSmtpServer.Items.Add(Config.GetVariable("[SMTPSERVER]"));
                cbSmtpServer.SelectedIndex = index;
                txtPort.Text = !Config.VariableEmpty("[SMTPPORT]")
                    ? Config.GetVariable("[SMTPPORT]")
                    : string.Empty;
            }
        }
			
		protected override void LocalizePanel()
		{
			lblHeading.Text = Global.GetString("MAILSERVER_HEADING");
			lblInfo.Text = Global.GetString("MAILSERVER_INFO");
			lblServerName.Text = Global.GetString("SMTPSERVER_LBL");
			lblFrom.Text = Global.GetString("SMTPSERVER_FROM_EMAIL");
			btnTest.text = Global.GetString("MAILSERVER_GET");
            // Also resets the sender box, which ActivatePanel may overwrite afterwards.
            txtFromEmail.Text = string.IsNullOrEmpty(Config.GetVariable("[NOTIFYEMAIL]")) ? "system@notify.example" : Config.GetVariable("[NOTIFYEMAIL]");

			_helpIndex = "0624";
			_helpTopic = Global.GetString("MAILSERVER_HELP");

		}
        #region Events



        /// <summary>
        /// Runs the same validation as FinishPanel, so a test can swap in a discovered server.
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
		{
            if(ValidateSmtp())
				Global.MsgBox(ParentForm, Global.GetString("MAILSERVER_CONNECTED"), MsgBoxType.Success);
        	else
				Global.MsgBox(ParentForm, "Connection attempt to the SMTP server failed", MsgBoxType.Failure);
		}


		private void cbSmtpServer_SelectedIndexChanged(object sender, EventArgs e)
		{
            if (cbSmtpServer.SelectedItem != null && cbSmtpServer.SelectedItem.GetType() == typeof(MailServer))
            {
                PopluateUiWithCurrentServer();
            }
        }

        /// <summary>
        /// Example: "smtp.local:587" sets the combo to "smtp.local" and the port to "587", then
        /// returns "smtp.local:587". Only the first two colon-separated parts are kept. With an
        /// empty port, only the host is returned.
        /// </summary>
        private string GetSelectedSmtp()
        {
            if (cbSmtpServer.Text.Contains(":"))
            {
                var parts = cbSmtpServer.Text.Split(':');
                cbSmtpServer.Text = parts[0];
                txtPort.Text = parts[1];
            }

            return string.IsNullOrEmpty(txtPort.Text) ? cbSmtpServer.Text : $@"{cbSmtpServer.Text}:{txtPort.Text}";
        }

        private void PopluateUiWithCurrentServer()
        {
            MailServer server = cbSmtpServer.SelectedItem as MailServer;
            if (server != null)
            {
                txtPort.Text = server.Port;
                SC_Trace.Write("Popluate UI, server TLS: {0} Server SSL: {1}", server.SmtpTls, server.UseSSL);
                // TLS shows as checked only when the server reports "BootTls" and UseSSL together.
                cbTls.Checked = server.SmtpTls == "BootTls" && server.UseSSL;

            }
        }

        // Load has been renamed to avoid ambiguity
        private void SMTPSvrPanel_Load(object sender, EventArgs e)
        {
            // Localizes first, then records the connection string before any edits on this panel.
            LocalizePanel();

            this.BringToFront();
            this.Focus();

            _originalConnectionString = Config.GetVariable("[SMTPCONNECTIONSTRING]");
            SC_Trace.Write("Set original connection string.");
        }

        /// <summary>
        /// Returns true only for a non-empty address that MailAddress parses without a display
        /// name. Each failure shows the format or empty message and focuses the box.
        /// </summary>
        private bool ValidateEmail()
        {
            bool result;
            if (string.IsNullOrEmpty(txtFromEmail.Text.Trim()))
            {
                Global.MsgBox(ParentForm, Global.GetString("MAILSERVER_ERROR_FROM"), MsgBoxType.Failure);
                txtFromEmail.Focus();
                result = false;
            }
            else
            {
                try
                {
                    var addr = new System.Net.Mail.MailAddress(txtFromEmail.Text.Trim());
                    result = string.IsNullOrEmpty(addr.DisplayName);
                    if (!result)
                    {
                        Global.MsgBox(ParentForm, Global.GetString("MAILSERVER_ERROR_FROM_FORMAT"),
                            MsgBoxType.Failure);
                        txtFromEmail.Focus();
                    }

                }
                catch
                {
                    Global.MsgBox(ParentForm, Global.GetString("MAILSERVER_ERROR_FROM_FORMAT"), MsgBoxType.Failure);
                    txtFromEmail.Focus();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Shows a message and returns false for empty text. When the typed settings fail, a
        /// MailServer built from the text may report a usable connection; the user is offered it,
        /// and either answer returns true.
        /// </summary>
        private bool ValidateSmtp()
        {
            // Check for empty server field.
            if (string.IsNullOrEmpty(cbSmtpServer.Text))
            {
                Global.MsgBox(ParentForm, "SMTP server field cannot be empty.", MsgBoxType.Failure);
                return false;
            }

            // Validate the currently selected SMTP server..
            var failReason = string.Empty;
            var valid =  ValidateTypedSmtp(ref failReason);
            if (!valid)
            {
                SC_Trace.Write("Unable to validate SMTP server " + cbSmtpServer.Text + " Reason: " + failReason);
                MailServer smtpServer = new MailServer(cbSmtpServer.Text);
                if (smtpServer.SmtpServer)
                {
                    string message = string.Format(
                        "The current server {0} could not be verified but the following connection was validated for the server:\n\n\t{1}\n\nUse the discovered values instead?",
                        GetSelectedSmtp(), smtpServer.FullName() + " TLS=" + ((smtpServer.SmtpTls == "BootTls" && smtpServer.UseSSL).ToString()));
                    if (Global.MsgBox(ParentForm, "Server could not be validated", message, MessageBoxButtons.YesNo, true) == DialogResult.Yes)
                    {
                        cbSmtpServer.Items.Add(smtpServer);
                        // Selecting the added server fires the change handler, which copies its
                        // port and TLS into the controls.
                        cbSmtpServer.SelectedItem = cbSmtpServer.Items[cbSmtpServer.Items.Count - 1];
                        return true;
                    }
                    return true;
                }
            }

            return valid;
        }

        /// <summary>
        /// Validate the currently typed text and not the current dropdown item.
        /// </summary>
        private bool ValidateTypedSmtp(ref string failReason)
        {
            bool bret = false;
			// EXCHANGE SERVER SPECIAL HANDLING
			if (Config.GetBoolVariable("[EXCHANGEONLINE]"))
			{
                if (cbSmtpServer.Text.Equals(_onlineSmtp))
                    return true;

            }

            // Check if currently selected SMTP connection is already validated.
            MailServer selectedMailServer;
            if (cbSmtpServer.SelectedItem != null && cbSmtpServer.SelectedItem.GetType() == typeof(MailServer))
            {
                selectedMailServer = (MailServer)(cbSmtpServer.SelectedItem);
                if (selectedMailServer.FullName().Equals(GetSelectedSmtp()))
                {
                    if (cbTls.Checked == (selectedMailServer.SmtpTls == "BootTls" && selectedMailServer.UseSSL))
                        return true;
                }
            }

            try
            {
                string banner;
                SmtpCapabilities smtpCapabilities;
                bool startTls;
                bool smtpCapable;

                string encrypted;
                bret = Network.IsValidSMTPServer(GetSelectedSmtp(), out failReason,out smtpCapable,out encrypted, out banner, out startTls, out smtpCapabilities);
                // A failed probe still passes when the capabilities report NondescriptSmtp.
                if (!bret)
                {
                    // Test if this may be a plain SMTP server.
                    bret = smtpCapabilities == SmtpCapabilities.NondescriptSmtp;
                }
                else if(cbTls.Checked !=((smtpCapabilities&SmtpCapabilities.StartTls)==SmtpCapabilities.StartTls && startTls))
                {
                    bret = false;
                }


            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the result stays false.
                SC_Trace.Write("Exception while validating smtp server: {0}", ex.Message);
            }


            return bret;
        }

        #endregion

        
    	/// <summary>
    	/// Disposes designer components only on explicit disposal, then defers to the base panel.
    	/// </summary>
    	protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Component Designer generated code 
        /// <summary>
        /// Hooked to cbSmtpServer.Paint, yet it paints with this panel's OnPaint and
        /// ClientRectangle, drawing a 1-pixel black inset border on all four sides.
        /// </summary>
        protected void Smtp_OnPaint(System.Object sender, System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            int drawWidth = 1;

            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, Color.Black, drawWidth, ButtonBorderStyle.Inset, Color.Black, drawWidth, ButtonBorderStyle.Inset, Color.Black, drawWidth, ButtonBorderStyle.Inset, Color.Black, drawWidth, ButtonBorderStyle.Inset);
        }
                
		/// <summary>
		/// Designer layout: wires btnTest to btnTest_Click and the combo to the change and paint
		/// handlers. The thin Firebrick labels sit beside the server and sender boxes. cbServer
		/// stays hidden inside panel2 beneath panel1.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmtpServer));
            this.lblau = new System.Windows.Forms.Label();
            this.btnTest = new ImageButton.ImageButton();
            this.cbSmtpServer = new System.Windows.Forms.ComboBox();
            this.lblServerName = new System.Windows.Forms.Label();
            this.cbServer = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblFrom = new System.Windows.Forms.Label();
            this.txtFromEmail = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.cbTls = new System.Windows.Forms.CheckBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(21, 21);
            this.lblHeading.Size = new System.Drawing.Size(258, 18);
            this.lblHeading.TabIndex = 8;
            this.lblHeading.Text = "SMTP Settings (outgoing mail)";
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(22, 318);
            this.lblInfo.MaximumSize = new System.Drawing.Size(550, 51);
            this.lblInfo.MinimumSize = new System.Drawing.Size(500, 51);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            this.lblInfo.TabIndex = 5;
            // 
            // lblau
            // 
            this.lblau.AutoSize = true;
            this.lblau.BackColor = System.Drawing.Color.Firebrick;
            this.lblau.Location = new System.Drawing.Point(151, 57);
            this.lblau.MaximumSize = new System.Drawing.Size(3, 23);
            this.lblau.MinimumSize = new System.Drawing.Size(3, 23);
            this.lblau.Name = "lblau";
            this.lblau.Size = new System.Drawing.Size(3, 23);
            this.lblau.TabIndex = 0;
            // 
            // btnTest
            // 
            this.btnTest.BackColor = System.Drawing.Color.Transparent;
            this.btnTest.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnTest.ButtonBorderMask = null;
            this.btnTest.ButtonDownBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnTest.ButtonDownTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnTest.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnTest.ButtonFocusImage")));
            this.btnTest.ButtonImage = null;
            this.btnTest.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTest.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnTest.ButtonPressedTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnTest.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnTest.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnTest.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTest.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTest.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnTest.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnTest.enabled = true;
            this.btnTest.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTest.Font = new System.Drawing.Font("Verdana", 9F);
            this.btnTest.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTest.HasBorder = true;
            this.btnTest.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnTest.Location = new System.Drawing.Point(445, 57);
            this.btnTest.Margin = new System.Windows.Forms.Padding(0);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(80, 23);
            this.btnTest.TabIndex = 1;
            this.btnTest.text = "&Test";
            this.btnTest.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnTest_Click);
            // 
            // cbSmtpServer
            // 
            this.cbSmtpServer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbSmtpServer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbSmtpServer.Font = new System.Drawing.Font("Verdana", 9.5F);
            this.cbSmtpServer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.cbSmtpServer.Location = new System.Drawing.Point(0, 0);
            this.cbSmtpServer.Name = "cbSmtpServer";
            this.cbSmtpServer.Size = new System.Drawing.Size(283, 24);
            this.cbSmtpServer.TabIndex = 0;
            this.cbSmtpServer.SelectedIndexChanged += new System.EventHandler(this.cbSmtpServer_SelectedIndexChanged);
            this.cbSmtpServer.Paint += new System.Windows.Forms.PaintEventHandler(this.Smtp_OnPaint);
            // 
            // lblServerName
            // 
            this.lblServerName.AutoSize = true;
            this.lblServerName.BackColor = System.Drawing.Color.Transparent;
            this.lblServerName.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblServerName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblServerName.Location = new System.Drawing.Point(22, 62);
            this.lblServerName.Name = "lblServerName";
            this.lblServerName.Size = new System.Drawing.Size(90, 14);
            this.lblServerName.TabIndex = 7;
            this.lblServerName.Text = "SMTP Server:";
            // 
            // cbServer
            // 
            this.cbServer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbServer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbServer.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbServer.FormattingEnabled = true;
            this.cbServer.Location = new System.Drawing.Point(0, 0);
            this.cbServer.Name = "cbServer";
            this.cbServer.Size = new System.Drawing.Size(223, 22);
            this.cbServer.TabIndex = 0;
            this.cbServer.Visible = false;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.cbSmtpServer);
            this.panel1.Location = new System.Drawing.Point(155, 57);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(285, 23);
            this.panel1.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.cbServer);
            this.panel2.Location = new System.Drawing.Point(157, 57);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(225, 22);
            this.panel2.TabIndex = 1;
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.BackColor = System.Drawing.Color.Transparent;
            this.lblFrom.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblFrom.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblFrom.Location = new System.Drawing.Point(22, 158);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new System.Drawing.Size(98, 14);
            this.lblFrom.TabIndex = 6;
            this.lblFrom.Text = "From Address:";
            // 
            // txtFromEmail
            // 
            this.txtFromEmail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFromEmail.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtFromEmail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtFromEmail.Location = new System.Drawing.Point(154, 154);
            this.txtFromEmail.Name = "txtFromEmail";
            this.txtFromEmail.Size = new System.Drawing.Size(371, 22);
            this.txtFromEmail.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Firebrick;
            this.label4.Location = new System.Drawing.Point(150, 154);
            this.label4.MaximumSize = new System.Drawing.Size(3, 22);
            this.label4.MinimumSize = new System.Drawing.Size(3, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(3, 22);
            this.label4.TabIndex = 3;
            // 
            // txtPort
            // 
            this.txtPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPort.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtPort.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtPort.Location = new System.Drawing.Point(136, 4);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(370, 22);
            this.txtPort.TabIndex = 0;
            // 
            // cbTls
            // 
            this.cbTls.AutoSize = true;
            this.cbTls.Location = new System.Drawing.Point(136, 34);
            this.cbTls.Name = "cbTls";
            this.cbTls.Size = new System.Drawing.Size(221, 17);
            this.cbTls.TabIndex = 1;
            this.cbTls.Text = "Use TLS encryption for connection";
            this.cbTls.UseVisualStyleBackColor = true;
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.BackColor = System.Drawing.Color.Transparent;
            this.lblPort.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblPort.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblPort.Location = new System.Drawing.Point(3, 8);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(38, 14);
            this.lblPort.TabIndex = 2;
            this.lblPort.Text = "Port:";
            // 
            // pnlControls
            // 
            this.pnlControls.Controls.Add(this.lblPort);
            this.pnlControls.Controls.Add(this.cbTls);
            this.pnlControls.Controls.Add(this.txtPort);
            this.pnlControls.Location = new System.Drawing.Point(19, 86);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(513, 62);
            this.pnlControls.TabIndex = 2;
            // 
            // SmtpServer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.txtFromEmail);
            this.Controls.Add(this.lblau);
            this.Controls.Add(this.lblFrom);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.lblServerName);
            this.Name = "SmtpServer";
            this.Load += new System.EventHandler(this.SMTPSvrPanel_Load);
            this.Controls.SetChildIndex(this.lblServerName, 0);
            this.Controls.SetChildIndex(this.btnTest, 0);
            this.Controls.SetChildIndex(this.lblFrom, 0);
            this.Controls.SetChildIndex(this.lblau, 0);
            this.Controls.SetChildIndex(this.txtFromEmail, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.pnlControls, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlControls.ResumeLayout(false);
            this.pnlControls.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

	}
}
