namespace SourceCode.SetupManager.UI.Panels.Simple
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using SourceCode.Install.Common;
    using SourceCode.Install.Common.Classes;
    using SourceCode.SetupManager.Panels;
    using SourceCode.SetupManager.UI.Controls;
    using AppPoolCheck = SourceCode.SetupManager.UI.Common.AppPool;

    /// <summary>
    /// The application pool of the workspace site: a new pool by name or one that exists in IIS,
    /// and the account it runs as. On Next the pool goes to [K2APPPOOL] and the account to
    /// [WORKSUSER]/[WORKSPASS], which the summary and the configuration read. The smartforms
    /// designer and runtime pool panels are this panel with their own variables and texts.
    /// </summary>
    /// <remarks>
    /// It lives in this namespace, which Global imports, rather than beside WebsitePanel, so that
    /// WebsitePanel's own "AppPool" still means the static checks in UI.Common.
    /// </remarks>
    public class AppPool : ContentBasePanel
    {
        private readonly string _poolKeys;
        private readonly string _siteKeys;
        private readonly string _poolVariable;
        private readonly string _userVariable;
        private readonly string _passwordVariable;
        private readonly string _siteNameVariable;
        private readonly string _emptyPoolKey;

        private RadioButton rbNew;
        private RadioButton rbExisting;
        private Label lblNew;
        private TextBox txtAppPool;
        private ComboBox cbPools;
        private UserLogon poolLogon;

        public AppPool()
            : this("APPPOOL", "WEBSITE", "[K2APPPOOL]", "[WORKSUSER]", "[WORKSPASS]", "[K2SITENAME]", "WEBSITE_APPPOOL_ERROR")
        {
        }

        /// <param name="poolKeys">Prefix of the panel's language keys (APPPOOL_HEADING ...).</param>
        /// <param name="siteKeys">Prefix of the site's account test texts (WEBSITE_INVALID_USER ...).</param>
        /// <param name="siteNameVariable">The site whose name a new pool takes by default.</param>
        /// <param name="emptyPoolKey">The message for an empty pool name.</param>
        protected AppPool(string poolKeys, string siteKeys, string poolVariable, string userVariable, string passwordVariable, string siteNameVariable, string emptyPoolKey)
        {
            _poolKeys = poolKeys;
            _siteKeys = siteKeys;
            _poolVariable = poolVariable;
            _userVariable = userVariable;
            _passwordVariable = passwordVariable;
            _siteNameVariable = siteNameVariable;
            _emptyPoolKey = emptyPoolKey;
            InitializeComponent();
        }

        #region Panel

        public override void ActivatePanel()
        {
            LocalizePanel();
            base.ActivatePanel();
        }

        protected override void LocalizePanel()
        {
            lblHeading.Text = Global.GetString(_poolKeys + "_HEADING");
            lblInfo.Text = Global.GetString(_poolKeys + "_INFO1");
            rbNew.Text = Global.GetString(_poolKeys + "_CREATENEW");
            rbExisting.Text = Global.GetString(_poolKeys + "_USEEXISTING");
            lblNew.Text = Global.GetString(_poolKeys + "_LABEL");

            poolLogon.Title = Global.GetString(_poolKeys + "_SUBHEADING");
            poolLogon.UserLabel = Global.GetString(_poolKeys + "_USER");
            poolLogon.PasswordLabel = Global.GetString(_poolKeys + "_PASSWORD");
            poolLogon.ButtonText = Global.GetString(_siteKeys + "_BTN_TEST");
            poolLogon.TestInvalidUser = Global.GetString(_siteKeys + "_INVALID_USER");
            poolLogon.TestIncorrectPassword = Global.GetString(_siteKeys + "_INVALID_PASS");
            poolLogon.TestMessageSuccess = Global.GetString(_siteKeys + "_TEST_SUCCEEDED");

            _helpIndex = Global.GetString(_poolKeys + "_INDEX");
            _helpTopic = Global.GetString(_poolKeys + "_HELP");

            try
            {
                AppPoolCheck.PopulatePools(cbPools);
            }
            catch (Exception ex)
            {
                // Without IIS there is no pool to pick; a new pool can still be named.
                SC_Trace.Write("Unable to list application pools: {0}", ex.Message);
                cbPools.Items.Clear();
            }

            // A stored pool is shown as it was chosen; otherwise a new pool named after its site.
            string pool = Config.GetVariable(_poolVariable);
            if (!string.IsNullOrEmpty(pool) && ContainsPool(pool))
            {
                rbExisting.Checked = true;
                cbPools.Text = pool;
            }
            else
            {
                rbNew.Checked = true;
                if (string.IsNullOrEmpty(txtAppPool.Text))
                {
                    txtAppPool.Text = !string.IsNullOrEmpty(pool) ? pool
                        : (!Config.VariableEmpty(_siteNameVariable) ? Config.GetVariable(_siteNameVariable) : Global.sProductType);
                }
            }
            rbExisting.Enabled = cbPools.Items.Count > 0;
            RbCheckedChanged(this, EventArgs.Empty);

            if (string.IsNullOrEmpty(poolLogon.User))
            {
                poolLogon.User = Config.GetVariable(_userVariable);
                poolLogon.Password = Config.GetVariable(_passwordVariable);
            }
        }

        /// <summary>
        /// Refuses an empty pool name, a new pool that already exists (unless the user takes it
        /// over), a name IIS cannot take, and an account that does not validate. Only then are
        /// the pool and the account handed on.
        /// </summary>
        public override bool FinishPanel()
        {
            string pool = rbNew.Checked ? txtAppPool.Text.Trim() : cbPools.Text.Trim();
            if (pool.Length == 0)
            {
                Global.MsgBox(ParentForm, Global.GetString(_emptyPoolKey), MsgBoxType.Failure);
                return false;
            }

            if (rbNew.Checked && ContainsPool(pool))
            {
                if (Global.MsgBox(ParentForm, Global.GetString(_poolKeys + "_EXISTS_HEADING"), Global.GetString(_poolKeys + "_EXISTS"), MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return false;
                }
            }

            if (!ValidPool(pool))
            {
                return false;
            }

            if (rbNew.Checked)
            {
                // Stores the name in the pool variable once it has passed.
                txtAppPool.Text = pool;
                if (!AppPoolCheck.CheckSpecialCharacters(txtAppPool, ParentForm, _poolVariable))
                {
                    return false;
                }
            }
            else
            {
                Config.SetVariable(_poolVariable, pool);
            }

            if (!poolLogon.ValidateUser())
            {
                return false;
            }
            if (!AppPoolCheck.IsUserDomainAdminOrUser(poolLogon.User, ParentForm))
            {
                return false;
            }

            Config.SetVariable(_userVariable, Global.EnsureDomain(ParentForm, poolLogon.User));
            Config.SetVariable(_passwordVariable, poolLogon.Password);
            SC_Trace.Write("Application pool {0} = {1}, account {2}", _poolVariable, Config.GetVariable(_poolVariable), Config.GetVariable(_userVariable));

            DialogShown = true;
            return true;
        }

        /// <summary>
        /// Further rules a pool of this panel must meet; the message is shown by the rule.
        /// </summary>
        protected virtual bool ValidPool(string pool)
        {
            return true;
        }

        #endregion

        private bool ContainsPool(string pool)
        {
            foreach (object item in cbPools.Items)
            {
                if (string.Equals(item.ToString(), pool, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private void RbCheckedChanged(object sender, EventArgs e)
        {
            txtAppPool.Enabled = rbNew.Checked;
            cbPools.Enabled = rbExisting.Checked;
        }

        private void InitializeComponent()
        {
            this.rbNew = new RadioButton();
            this.rbExisting = new RadioButton();
            this.lblNew = new Label();
            this.txtAppPool = new TextBox();
            this.cbPools = new ComboBox();
            this.poolLogon = new UserLogon();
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
            this.rbNew.TabIndex = 1;
            this.rbNew.TabStop = true;
            this.rbNew.Text = "Create a new application pool";
            this.rbNew.UseVisualStyleBackColor = false;
            this.rbNew.CheckedChanged += new EventHandler(this.RbCheckedChanged);
            // 
            // lblNew
            // 
            this.lblNew.AutoSize = true;
            this.lblNew.BackColor = Color.Transparent;
            this.lblNew.Font = new Font("Verdana", 9F);
            this.lblNew.ForeColor = Color.FromArgb(51, 63, 76);
            this.lblNew.Location = new Point(41, 83);
            this.lblNew.Name = "lblNew";
            this.lblNew.Text = "Application pool:";
            // 
            // txtAppPool
            // 
            this.txtAppPool.BorderStyle = BorderStyle.FixedSingle;
            this.txtAppPool.Font = new Font("Verdana", 9F);
            this.txtAppPool.Location = new Point(208, 79);
            this.txtAppPool.Name = "txtAppPool";
            this.txtAppPool.Size = new Size(317, 22);
            this.txtAppPool.TabIndex = 2;
            // 
            // rbExisting
            // 
            this.rbExisting.AutoSize = true;
            this.rbExisting.BackColor = Color.Transparent;
            this.rbExisting.FlatStyle = FlatStyle.Flat;
            this.rbExisting.Font = new Font("Verdana", 9F);
            this.rbExisting.ForeColor = Color.FromArgb(51, 63, 76);
            this.rbExisting.Location = new Point(25, 111);
            this.rbExisting.Name = "rbExisting";
            this.rbExisting.TabIndex = 3;
            this.rbExisting.Text = "Use an existing application pool";
            this.rbExisting.UseVisualStyleBackColor = false;
            this.rbExisting.CheckedChanged += new EventHandler(this.RbCheckedChanged);
            // 
            // cbPools
            // 
            this.cbPools.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPools.FlatStyle = FlatStyle.Flat;
            this.cbPools.Font = new Font("Verdana", 9F);
            this.cbPools.ForeColor = Color.FromArgb(51, 63, 76);
            this.cbPools.Location = new Point(208, 137);
            this.cbPools.Name = "cbPools";
            this.cbPools.Size = new Size(317, 22);
            this.cbPools.TabIndex = 4;
            // 
            // poolLogon
            // 
            this.poolLogon.BackColor = Color.FromArgb(249, 250, 248);
            this.poolLogon.Evaluate = true;
            this.poolLogon.Location = new Point(0, 175);
            this.poolLogon.Name = "poolLogon";
            this.poolLogon.ShowExistingCheckbox = false;
            this.poolLogon.Size = new Size(532, 105);
            this.poolLogon.TabIndex = 5;
            this.poolLogon.UseExistingCredentials = false;
            // 
            // AppPool
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.rbNew);
            this.Controls.Add(this.lblNew);
            this.Controls.Add(this.txtAppPool);
            this.Controls.Add(this.rbExisting);
            this.Controls.Add(this.cbPools);
            this.Controls.Add(this.poolLogon);
            this.Name = "AppPool";
            this.Controls.SetChildIndex(this.rbNew, 0);
            this.Controls.SetChildIndex(this.lblNew, 0);
            this.Controls.SetChildIndex(this.txtAppPool, 0);
            this.Controls.SetChildIndex(this.rbExisting, 0);
            this.Controls.SetChildIndex(this.cbPools, 0);
            this.Controls.SetChildIndex(this.poolLogon, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
