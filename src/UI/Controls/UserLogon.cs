using System;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.UI.Controls
{
    /// <summary>
    /// Text set through the label and title properties is stored in a private field and pushed
    /// straight into the child control. The Location properties move child controls directly, and
    /// most of them have no getter.
    /// </summary>
    public class UserLogon : System.Windows.Forms.Control
    {
        #region Fields

        /// <summary>
        /// When true, ensureDomain leaves the name untouched, adminUserIsValid returns true without
        /// checking anything, and UseExistingCredentials keeps the test button disabled.
        /// </summary>
        public bool SQLUM;
        /// <summary>
        /// Set back to true on every text change and cleared only when ValidateUser succeeds;
        /// exposed through Evaluate.
        /// </summary>
        private bool _evaluate = true;
        private string _buttonText;
        private string _existingLabel;
        private string _password;
        private string _passwordLabel;
        private bool _showExistingCheckbox;
        /// <summary>
        /// Default texts for the boxes that adminUserIsValid shows; the Test* properties can
        /// replace them.
        /// </summary>
        private string _testIncorrectPassword = "Incorrect Password, please enter a valid Password.";
        private string _testInvalidUser = "Incorrect User Name, please enter a valid User Name.";
        private string _testMessageSuccess = "User Name and Password is correct.";
        private string _title;
        private bool _useExistingCredentials;
        private string _user = "";
        private string _userLabel;
        /// <summary>
        /// Cached result. While it is set, ValidateUser returns true at once. Any text change, a
        /// failed check or unchecking existing credentials clears it.
        /// </summary>
        private bool _valid;
        /// <summary>
        /// When true, ctrl_TextChanged leaves the edited box's colour and font alone.
        /// </summary>
        private bool internalChange;
        #endregion

        #region Events

        /// <summary>
        /// Raised only from the test button click, carrying the result of adminUserIsValid(true).
        /// </summary>
        public event UserValidatedEventHandler UserValidated;

        #endregion

        #region Properties

        public string ButtonText
        {
            set
            {
                _buttonText = value;
                btnTest.text = value;
            }

            get
            {
                return _buttonText;
            }
        }

        public bool Evaluate
        {
            get { return _evaluate; }
            set { _evaluate = value; }
        }

        public string ExistingLabel
        {
            get { return _existingLabel; }
            set
            {
                _existingLabel = value;
                cbExisting.Text = value;
            }
        }

        /// <summary>
        /// Reading and writing back round-trips. The getter returns the encrypted, prefixed form
        /// and never plain text, and the setter accepts either that form or plain text. Use
        /// GetDecryptedPassword for the plain value.
        /// </summary>
        public string Password
        {
            set
            {
                SetPassword(value);
                txtPass.Text = _password;
            }
            get
            {
                return GetEncryptedPassword();
            }
        }

        public string PasswordLabel
        {
            set
            {
                _passwordLabel = value;
                lblPass.Text = value;
            }

            get
            {
                return _passwordLabel;
            }
        }

        public Point PwdLabelLocation
        {
            set
            {
                lblPass.Location = value;
            }

            get
            {
                return lblPass.Location;
            }
        }

        /// <summary>
        /// lblap is the 3-pixel Firebrick strip beside the password box.
        /// </summary>
        public Point PwdRibbonLocation
        {
            set
            {
                lblap.Location = value;
            }
        }

        public Point PwdTextLocation
        {
            set
            {
                txtPass.Location = value;
            }
        }

        public bool ShowExistingCheckbox
        {
            get
            {
                return _showExistingCheckbox;
            }

            set
            {
                // Setting Checked raises CheckedChanged when the value differs, and
                // cbExisting_CheckedChanged then sets UseExistingCredentials. So showing the
                // checkbox also switches to existing credentials, and hiding it switches back.
                cbExisting.Checked = value;
                cbExisting.Visible = value;
                _showExistingCheckbox = value;
                if (!value)
                {
                    // Places the title at y 14 when the checkbox, which sits at y 19, is hidden,
                    // and at y 0 when it is shown.
                    lblAdminAcc.Top = 14;
                }
                else
                {
                    lblAdminAcc.Top = 0;
                }
            }
        }

        public Point TestBtnLocation
        {
            set
            {
                btnTest.Location = value;
            }
        }

        public string TestIncorrectPassword
        {
            get
            {
                return _testIncorrectPassword;
            }

            set
            {
                _testIncorrectPassword = value;
            }
        }

        public string TestInvalidUser
        {
            get
            {
                return _testInvalidUser;
            }

            set
            {
                _testInvalidUser = value;
            }
        }

        public string TestMessageSuccess
        {
            get
            {
                return _testMessageSuccess;
            }

            set
            {
                _testMessageSuccess = value;
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                lblAdminAcc.Text = value;
            }
        }

        /// <summary>
        /// When checked, both boxes and the test button are disabled and _valid is forced true, so
        /// ValidateUser passes without a check. When unchecked, _valid is cleared and, if a user
        /// name is already known, ValidateUser runs at once, which can show failure boxes.
        /// </summary>
        public bool UseExistingCredentials
        {
            get
            {
                return _useExistingCredentials;
            }

            set
            {
                txtName.Enabled = !value;
                txtPass.Enabled = !value;

                // With SQLUM the test button stays disabled in both states.
                if (SQLUM == false)
                {
                    btnTest.Enabled = !value;
                }
                else
                {
                    btnTest.Enabled = false;
                }

                _useExistingCredentials = value;

                if (value == true)
                {
                    _valid = true;
                }
                else
                {
                    _valid = false;
                    if (!string.IsNullOrEmpty(_user))
                    {
                        ValidateUser();
                    }
                }
            }
        }

        public Point UseExistingLocation
        {
            set
            {
                cbExisting.Location = value;
            }
        }

        public string User
        {
            get
            {
                return _user;
            }

            // Writing txtName.Text fires ctrl_TextChanged. That sets _user again, also re-reads
            // the password box into _password and clears _valid.
            set
            {
                _user = value;
                txtName.Text = value;
            }
        }

        public string UserLabel
        {
            get { return _userLabel; }
            set
            {
                _userLabel = value;
                lblName.Text = value;
            }
        }

        public Point UserLabelLocation
        {
            set
            {
                lblName.Location = value;
            }

            get
            {
                return lblName.Location;
            }
        }

        public Point UserRibbonLocation
        {
            set
            {
                lblau.Location = value;
            }
        }

        public Point UserTextLocation
        {
            set
            {
                txtName.Location = value;
            }
        }

        #endregion

        #region Constructors

        public UserLogon()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks the trimmed _user and _password. On success it shows the success box only when
        /// showSuccess is set, then returns true. On failure it checks the name alone to choose the
        /// message: an empty or unknown name focuses txtName, and otherwise the password box is
        /// focused. In either case it returns false.
        /// </summary>
        public bool adminUserIsValid(bool showSuccess)
        {
            SC_Trace.Write("Validate user");
            // ensureDomain may rewrite txtName. The TextChanged that follows refreshes _user
            // before the check below.
            ensureDomain(txtName);
            bool isValid = true;
            // Placed after ensureDomain, which returns at once under SQLUM, so nothing is checked
            // at all.
            if (SQLUM == true) return true;

            if (!UserAccounts.IsValidPassword(_user.Trim(), _password))
            {
                SC_Trace.Write("Invalid password");
                isValid = false;
                _valid = false;
            }
            else
            {
                if (showSuccess)
                {
                    MsgBox.Show(GetParent(), _testMessageSuccess, MsgBoxType.Success);
                }

                return isValid;
            }

            if (string.IsNullOrEmpty(txtName.Text) || !UserAccounts.IsValidUserName(txtName.Text.Trim()))
            {
                SC_Trace.Write("Invalid user: {0}", txtName.Text);
                txtName.Focus();
                txtName.SelectAll();
                MsgBox.Show(GetParent(), _testInvalidUser, MsgBoxType.Failure);
            }
            else
            {
                SC_Trace.Write("Incorrect password");
                txtPass.Focus();
                txtPass.SelectAll();
                MsgBox.Show(GetParent(), _testIncorrectPassword, MsgBoxType.Failure);
            }

            return isValid;
        }

        /// <summary>
        /// Walks upward until a Main is found, starting with the grandparent, so this.Parent itself
        /// is never tested. If a null parent is reached first, the dereference throws and the catch
        /// returns null.
        /// </summary>
        public Main GetParent()
        {
            Main M = null;
            try
            {
                Control C = this.Parent;
                while (M == null)
                {
                    C = C.Parent;
                    M = C as Main;
                }
            }
            catch (Exception)
            {
                return null;
            }

            return M;
        }

        /// <summary>
        /// Plain text as last typed or set.
        /// </summary>
        public string GetDecryptedPassword()
        {
            return _password;
        }

        /// <summary>
        /// The "PASSWORD" prefix is what SetPassword looks for to tell an encrypted value from
        /// plain text.
        /// </summary>
        public string GetEncryptedPassword()
        {
            return SourceCode.Install.Common.Encryption.Encrypt("PASSWORD" + _password);
        }

        /// <summary>
        /// Passing true enables the name box and false disables it.
        /// </summary>
        public void ReadOnlyUser(bool state)
        {
            txtName.Enabled = state;
        }

        /// <summary>
        /// Tries to decrypt the input. If the result starts with the prefix, the prefix is removed.
        /// Otherwise, or if Decrypt throws, the input is kept as is. For example, the getter's
        /// output for "abc" comes back as "abc", and a plain "abc" either fails to decrypt or lacks
        /// the prefix, so it also stays "abc".
        /// </summary>
        public void SetPassword(string sPassword)
        {
            try
            {
                string tempPwd = Encryption.Decrypt(sPassword);
                _password = tempPwd.StartsWith("PASSWORD") ? tempPwd.Replace("PASSWORD", string.Empty) : sPassword;
            }
            catch
            {
                _password = sPassword;
            }
            // Fires ctrl_TextChanged, which copies the box back into _password, re-reads _user
            // from txtName and clears _valid.
            txtPass.Text = _password;
        }

        public bool ValidateUser()
        {
            // Syncs _user from the box first, so a name entered since the last text event is the
            // one checked.
            _user = txtName.Text;

            // A cached success or existing credentials skip the check and any message box.
            if (_valid || _useExistingCredentials)
            {
                _evaluate = false;
                return true;
            }
            try
            {
                if (adminUserIsValid(false))
                {
                    _evaluate = false;
                    _valid = true;
                    return true;
                }
                else
                {
                    _valid = false;
                    return false;
                }
            }
            catch
            {
                _valid = false;
                return false;
            }
        }

        /// <summary>
        /// Compacts the layout. Inputs and ribbons shift 100 px left. The password box loses the
        /// button's width and the name box matches it. The button drops below the password box, and
        /// the title shrinks one point to regular. With the designer values, both boxes become
        /// 310-77=233 wide, btnTest.Left goes from 430 to 430-177=253, and btnTest.Top becomes
        /// 70+22+10=102.
        /// </summary>
        internal void SmallBox()
        {
            txtName.Left -= 100;
            txtPass.Left -= 100;
            lblap.Left -= 100;
            lblau.Left -= 100;
            txtPass.Width = txtPass.Width - btnTest.Width;
            txtName.Width = txtPass.Width;
            btnTest.Left -= 100 + btnTest.Width;
            btnTest.Top = txtPass.Top + txtPass.Height + 10;
            lblName.Left -= 40;
            lblPass.Left -= 40;
            lblAdminAcc.Left -= 40;
            lblAdminAcc.Top -= 5;
            lblAdminAcc.Font = new Font(lblAdminAcc.Font.FontFamily, lblAdminAcc.Font.Size - 1, FontStyle.Regular);
            btnTest.text = "&Test";
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        /// <summary>
        /// Fired when the test button is clicked. Validates the entered credentials and
        /// raises UserValidated with the result.
        /// </summary>
        private void btnAdminBrowse_Click(object sender, EventArgs e)
        {
            // With no subscriber the check still runs, so its message boxes appear either way.
            if (UserValidated != null)
            {
                UserValidated(new UserValidatedEventHandlerArgs(adminUserIsValid(true)));
            }
            else
            {
                adminUserIsValid(true);
            }
        }

        private void cbExisting_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the property in step with the checkbox, which also sets _valid as described on
            // UseExistingCredentials.
            UseExistingCredentials = cbExisting.Checked;
        }

        private void ctrl_GotFocus(object sender, EventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        /// <summary>
        /// Shared by both text boxes. Unless internalChange is set, the edited box turns black and
        /// gets a new font of the same family and size but regular style, so a bold red box becomes
        /// regular black.
        /// </summary>
        private void ctrl_TextChanged(object sender, EventArgs e)
        {
            _evaluate = true;
            Control C = (Control)sender;
            if (!internalChange)
            {
                C.ForeColor = Color.Black;
                C.Font = new Font(C.Font.FontFamily, C.Font.Size);
            }
            // Both fields are re-read whichever box changed, so they always mirror the boxes.
            // Clearing _valid forces a fresh check on the next ValidateUser.
            _user = txtName.Text;
            _password = txtPass.Text;
            _valid = false;
        }

        /// <summary>
        /// ensureDomain
        /// </summary>
        /// <param name="ctrl">TextBox</param>
        private void ensureDomain(TextBox ctrl)
        {
            //When using sql authentication the domain should not be added.
            if (SQLUM)
            {
                return;
            }
            try
            {
                //if the username dosent contain the domain name, add current domian.
                //We then want to prompt the user to pick the right domain
                if (!userNameContainsDomainName(ctrl.Text.Trim()))
                {
                    // Fallback domain of the current process user, kept when the lookup throws or
                    // returns no domains.
                    string domain = Environment.UserDomainName;
                    try
                    {
                        // Global.lDomains caches the domain list, so it is fetched only once per
                        // process.
                        if (Global.lDomains == null)
                        {
                            Global.lDomains = Network.GetDomainList();
                        }
                        //If the network has several domains , we want to prompt the user to pick the propper one.
                        if (Global.lDomains.Count > 1)
                        {
                            SetupManager.UI.Domain d = new SetupManager.UI.Domain(Global.lDomains);
                            d.ShowDialog();
                            domain = d.SelectedDomain;
                        }
                        //else we want to just add the required domain without leating the user any control
                        else if (Global.lDomains.Count == 1)
                        {
                            domain = Global.lDomains[0];
                        }
                
                    }
                    catch (Exception e)
                    {
                        // The error is shown only when the machine is in a domain. Otherwise the
                        // fallback domain is used silently.
                        if (Network.IsInDomain())
                        {
                            //show the error message , but keep the logon alive.
                            Error err = new Error(Global.GetString("DOMAIN_LOOKUP_FAILURE"), string.Empty, e);
                            err.ShowDialog();
                            err.Dispose();
                            SourceCodeLog.LogMsg(this.ToString(), "Could not display domain prompt due to a problem getting the list of domains: " + e.Message);
                        }
                    }
                    // Strips any backslash and "@" before adding the prefix. For example, "\bob"
                    // or "bob@" (one non-empty piece, so no domain found) becomes "DOM\bob" for
                    // domain DOM.
                    ctrl.Text = ctrl.Text.Trim().Replace("\\", string.Empty);
                    ctrl.Text = ctrl.Text.Replace("@", string.Empty);
                    ctrl.Text = domain + "\\" + ctrl.Text;
                }
                //else if the domain part is a dotted name, look for a domain in which the user name is valid.
                else if (ctrl.Text.Trim().Split('\\')[0].Contains("."))
                {
                    if (ctrl.Text.Trim().Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Length > 1)
                    {
                        string userName = ctrl.Text.Trim().Split('\\')[1];
                        foreach (string domain in Network.GetDomainList())
                        {
                            if (UserAccounts.IsValidUserName(domain + @"\" + userName))
                            {
                                ctrl.Text = domain + @"\" + userName;
                                _valid = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures outside the inner lookup, such as in the dotted-domain search, are
                // shown and logged, and the logon keeps running.
                Error err = new Error(Global.GetString("DOMAIN_LOOKUP_FAILURE"), string.Empty, e);
                err.ShowDialog();
                err.Dispose();
                SourceCodeLog.LogMsg(this.ToString(), "Problem encountered when trying to load list of domains: " + e.Message);
            }
        }

        /// <summary>
        /// Passes focus to the name box whenever the control itself gets focus.
        /// </summary>
        private void UserLogon_GotFocus(object sender, EventArgs e)
        {
            txtName.Focus();
        }

        /// <summary>
        /// True only when the name splits into exactly two non-empty pieces around "@", which is
        /// checked first, or, when there is no "@", around a backslash. For example, "bob@corp" and
        /// "corp\bob" are true, "corp\\bob" is true because empty pieces are dropped, and "a\b\c"
        /// and "bob" are false.
        /// </summary>
        private bool userNameContainsDomainName(string username)
        {
            string[] splitter = new string[1];
            if (username.Contains("@"))
            {
                splitter[0] = "@";
                string[] splitted = username.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                return splitted.Length == 2;
            }
            else if (username.Contains(@"\"))
            {
                splitter[0] = @"\";
                string[] splitted = username.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                return splitted.Length == 2;
            }
            else
            {
                return false;
            }
        }

        #endregion Methods

        #region Auto Generated Content

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblap;
        private System.Windows.Forms.Label lblau;
        public ImageButton.ImageButton btnTest;
        public System.Windows.Forms.Label lblAdminAcc;
        public System.Windows.Forms.TextBox txtPass;
        public System.Windows.Forms.TextBox txtName;
        public System.Windows.Forms.Label lblPass;
        public System.Windows.Forms.Label lblName;
        private System.Windows.Forms.CheckBox cbExisting;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblap = new System.Windows.Forms.Label();
            this.lblau = new System.Windows.Forms.Label();
            this.btnTest = new ImageButton.ImageButton();
            this.lblAdminAcc = new System.Windows.Forms.Label();
            this.txtPass = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblPass = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.cbExisting = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lblap
            // 
            this.lblap.AutoSize = true;
            this.lblap.BackColor = System.Drawing.Color.Firebrick;
            this.lblap.Location = new System.Drawing.Point(193, 70);
            this.lblap.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblap.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblap.Name = "lblap";
            this.lblap.Size = new System.Drawing.Size(3, 22);
            this.lblap.TabIndex = 73;
            // 
            // lblau
            // 
            this.lblau.AutoSize = true;
            this.lblau.BackColor = System.Drawing.Color.Firebrick;
            this.lblau.Location = new System.Drawing.Point(193, 38);
            this.lblau.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblau.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblau.Name = "lblau";
            this.lblau.Size = new System.Drawing.Size(3, 22);
            this.lblau.TabIndex = 72;
            // 
            // btnTest
            // 
            this.btnTest.BackColor = System.Drawing.Color.Transparent;
            this.btnTest.ButtonBorderMask = global::SourceCode.SetupManager.Properties.Resources.buttonEdgeWhite;
            this.btnTest.BackgroundImageLayout = ImageLayout.Stretch;
            this.btnTest.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTest.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTest.ForeColor = System.Drawing.Color.White;            
            this.btnTest.Location = new System.Drawing.Point(430, 38);
            this.btnTest.Margin = new System.Windows.Forms.Padding(0);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(77, 22);
            this.btnTest.TabIndex = 4;
            this.btnTest.Text = "&Search";
            this.btnTest.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnAdminBrowse_Click);
            // 
            // lblAdminAcc
            // 
            this.lblAdminAcc.AutoSize = true;
            this.lblAdminAcc.BackColor = System.Drawing.Color.Transparent;
            this.lblAdminAcc.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAdminAcc.Location = new System.Drawing.Point(42, 0);
            this.lblAdminAcc.Name = "lblAdminAcc";
            this.lblAdminAcc.Size = new System.Drawing.Size(240, 16);
            this.lblAdminAcc.TabIndex = 70;
            this.lblAdminAcc.Text = "CALRELIO BlackPoint Administrator Account";
            this.lblAdminAcc.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            // 
            // txtPass
            // 
            this.txtPass.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPass.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPass.Location = new System.Drawing.Point(197, 70);
            this.txtPass.Name = "txtPass";
            this.txtPass.PasswordChar = '●';
            this.txtPass.Size = new System.Drawing.Size(310, 22);
            this.txtPass.TabIndex = 3;
            this.txtPass.TextChanged += new System.EventHandler(this.ctrl_TextChanged);
            this.txtPass.GotFocus += new System.EventHandler(this.ctrl_GotFocus);
            this.txtPass.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            // 
            // txtName
            // 
            this.txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtName.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtName.Location = new System.Drawing.Point(197, 38);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(228, 22);
            this.txtName.TabIndex = 1;
            this.txtName.TextChanged += new System.EventHandler(this.ctrl_TextChanged);
            this.txtName.GotFocus += new System.EventHandler(this.ctrl_GotFocus);
            this.txtName.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            // 
            // lblPass
            // 
            this.lblPass.AutoSize = true;
            this.lblPass.BackColor = System.Drawing.Color.Transparent;
            this.lblPass.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblPass.Location = new System.Drawing.Point(42, 72);
            this.lblPass.Name = "lblPass";
            this.lblPass.Size = new System.Drawing.Size(63, 15);
            this.lblPass.TabIndex = 67;
            this.lblPass.Text = "Password";
            this.lblPass.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            this.lblName.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblName.Location = new System.Drawing.Point(42, 40);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(71, 15);
            this.lblName.TabIndex = 66;
            this.lblName.Text = "User Name";
            this.lblName.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            // 
            // cbExisting
            // 
            this.cbExisting.AutoSize = true;
            this.cbExisting.Location = new System.Drawing.Point(44, 19);
            this.cbExisting.Name = "cbExisting";
            this.cbExisting.Size = new System.Drawing.Size(139, 17);
            this.cbExisting.TabIndex = 0;
            this.cbExisting.Text = "Use Existing Credentials";
            this.cbExisting.UseVisualStyleBackColor = true;
            this.cbExisting.Visible = false;
            this.cbExisting.CheckedChanged += new System.EventHandler(this.cbExisting_CheckedChanged);
            // 
            // UserLogon
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblap);
            this.Controls.Add(this.lblau);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.lblAdminAcc);
            this.Controls.Add(this.txtPass);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblPass);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.cbExisting);
            this.GotFocus += new System.EventHandler(this.UserLogon_GotFocus);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Widens both boxes by 36 px and moves the button 36 px right from the designer values.
        /// The name box ends at 197+264=461, and the button starts at 466, keeping the 5 px gap
        /// from the designer layout (425 to 430). The password box ends at 197+346=543, flush with
        /// the button's right edge at 466+77.
        /// </summary>
        public void reportSizes()
        {
            txtPass.Size = new System.Drawing.Size(346, 22);
            btnTest.Location = new System.Drawing.Point(466, 38);
            txtName.Size = new System.Drawing.Size(264, 22);
        }
        #endregion
    }

    #region Classes

    /// <summary>
    /// Carries the result of adminUserIsValid to UserValidated handlers, which may also overwrite
    /// it through IsValid.
    /// </summary>
    public class UserValidatedEventHandlerArgs : EventArgs
    {
        #region Fields

        private bool _isValid;

        #endregion Fields

        #region Constructors

        public UserValidatedEventHandlerArgs(bool isValid)
        {
            _isValid = isValid;
        }

        #endregion Constructors

        #region Properties

        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        #endregion Properties
    }

    #endregion Classes
}
