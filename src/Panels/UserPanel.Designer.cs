using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Security.Principal;

using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;


namespace SourceCode.SetupManager.Panels{
    public class UserPanel : ContentBasePanel
    {
        private bool serviceUserChangedPopupHasShown  = false;
        private System.ComponentModel.IContainer components;
        private UI.Controls.UserLogon adminUser;
        private UI.Controls.UserLogon serviceUser;
        private UI.Controls.SC_SPNcheckbox cbSPN;

        #region Constructor
        public UserPanel()
        {
            InitializeComponent();
            adminUser.reportSizes();
            serviceUser.reportSizes();
        }
        #endregion

		#region Local Public Methods

		protected override void LocalizePanel() 
		{
            adminUser.ExistingLabel = Global.GetString("ADIR_EXISTINGLABEL");
			lblHeading.Text = Global.GetString("ADIR_HEADING");
			lblInfo.Text    = Global.GetString("ADIR_INFO");

			adminUser.UserLabel     = Global.GetString("ADIR_SERVICENAME");
			adminUser.PasswordLabel = Global.GetString("ADIR_SERVICEPASS");

            if (Global.UType == Network.UserManagerType.SQL)
            {
                Config.SetVariable("[ADMINUSER]", "K2Admin");
                adminUser.btnTest.Enabled = false;
                adminUser.User = "K2Admin";
                adminUser.SQLUM = true;
            }
            else
            {
                adminUser.User = System.Environment.UserDomainName + @"\" + System.Environment.UserName;
            }

			adminUser.Title                = Global.GetString("ADIR_ADMINLABEL");
            adminUser.ButtonText           = Global.GetString("ADIR_ADMINTEST");
			adminUser.TestMessageSuccess   = Global.GetString("ADIR_ADMINTEST_SUCCEEDED");
			adminUser.TestInvalidUser      = Global.GetString("ADIR_ADMININVALID_USER");
			adminUser.TestIncorrectPassword= Global.GetString("ADIR_ADMININVALID_PASS");
            
			serviceUser.ExistingLabel		= Global.GetString("ADIR_EXISTINGLABEL");
			serviceUser.UserLabel			= Global.GetString("ADIR_SERVICENAME");
			serviceUser.PasswordLabel		= Global.GetString("ADIR_SERVICEPASS");
            serviceUser.User = System.Environment.UserDomainName + @"\" + System.Environment.UserName;
			if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.USER)
			{
                serviceUser.Title				= Global.GetString("ADIR_USERLABEL");
			}
			else
			{
				serviceUser.Title				= Global.GetString("ADIR_SERVICELABEL");
			}
            serviceUser.ButtonText = "T&est";
			serviceUser.TestMessageSuccess	= Global.GetString("ADIR_SVCTEST_SUCCEEDED");
			serviceUser.TestInvalidUser		= Global.GetString("ADIR_SVCINVALID_USER");
			serviceUser.TestIncorrectPassword = Global.GetString("ADIR_SVCINVALID_PASS");

            

			this._helpIndex   = Global.GetString("ADIR_INDEX");
			this._helpTopic   = Global.GetString("ADIR_HELP");

            if (!Global.bLimitedUI || !Global.bFirstNode)
            {
                if (!Global.bSPNShown && Config.GetVariable("[ISNLB]").Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    cbSPN.Visible = false;
                }
            }

            if (Global.bReconfigure)
            {
                cbSPN.Checked = false;
            }

            string notDomainMsg = Global.GetString("WELCOME_NOT_ADMIN_HEADING");
            cbSPN.Msg = Global.GetString("SPN_NOT_DOMAINUSER");
            cbSPN.ParentForm = this; //For a MessageBox
		}
		#endregion
	
        #region Local Event Handlers
        private void SharepointUserPanel_Load_1(object sender, EventArgs e)
        {
            LocalizePanel();

            Global.sAdminUser = Config.GetVariable("[ADMINUSER]");
            Global.sServUser = Config.GetVariable("[USERSNAME]");

            if (Global.sAdminUser != "")
            {
                adminUser.User = Global.sAdminUser;
                serviceUser.User = Global.sServUser;
                
            }
            else
            {
                adminUser.User = System.Environment.UserDomainName + @"\" + System.Environment.UserName;
                serviceUser.User = System.Environment.UserDomainName + @"\" + System.Environment.UserName;
            }

            adminUser.Password = Config.GetVariable("[ADMINPASS]");
            serviceUser.Password = Config.GetVariable("[USERSPASS]");
            
            string SPNFile = SourceCode.Install.Common.SystemTools.GetSetSPNPath();
            if (!File.Exists(SPNFile))
            {
                cbSPN.enabled = false;
                cbSPN.Checked = false;
                cbSPN.Visible = true;
            }
            else if (Config.GetVariable("[ISNLB]").ToLower() == "true" && !Global.bSPNShown)
            {
                if (cbSPN.Enabled)
                {
                        cbSPN.enabled = true;
                        cbSPN.Checked = true;
                    cbSPN.Visible = true;
                }
            }
            else
            {
                cbSPN.enabled = false;
                cbSPN.Checked = false;
                cbSPN.Visible = false;
            }

            if (Global.bSPNShown)
            {
                cbSPN.Checked = Global.bSetSPN;
            }
        }

        #endregion

        #region Override Methods
        public override bool FinishPanel()
        {
            if (Global.bReconfigure ||
                Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCH)
            {
                if (!serviceUser.User.Equals(Config.GetVariable("[USERSNAME]"), StringComparison.InvariantCultureIgnoreCase) &&
                    Config.GetVariable("[PTA_OPTION]").Equals("ClientKerberos", StringComparison.OrdinalIgnoreCase))
                {
                    DialogResult dlgresult = Global.MsgBox(ParentForm, Global.GetString("SERVER_SERVICE_ACCOUNT_CHANGED_HEADING"), Global.GetString("SERVER_SERVICE_ACCOUNT_CHANGED_WARNING"), MessageBoxButtons.YesNo);

                    if (dlgresult == DialogResult.No)
                    {   // The YES button was NOT clicked
                        return false;
                    }
                }
            }

            if (adminUser.Visible)
            {
                adminUser.SQLUM = Global.UType == Network.UserManagerType.SQL;
                if (!adminUser.ValidateUser())
                {
                    return false;
                }
                else
                {
                    Global.sAdminUser = adminUser.User;
                    Global.sAdminPass = adminUser.Password;
                }                      
            }

            if(!serviceUser.ValidateUser())
            {
                return false;
            }

            if (adminUser.ShowExistingCheckbox && adminUser.UseExistingCredentials && Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Upgrade)
            {
                Global.bAdminUserChanged = false;
            }
            else
            {
                Global.bAdminUserChanged = true;
            }

            if (serviceUser.ShowExistingCheckbox && serviceUser.UseExistingCredentials && Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Upgrade)
            {
                Global.bServiceUserChanged = false;
            }
            else
            {
                Global.bServiceUserChanged = true;
                Global.bRegisterService = true;
            }

            //No Admin user control? Set admin user to the service user.
            if (!adminUser.Visible)
            {
                Global.sAdminUser = serviceUser.User;
                Global.sAdminPass = serviceUser.Password;
            }

            Global.sServUser = serviceUser.User;
            Global.sServPass = serviceUser.Password;
            
            if (String.IsNullOrEmpty(Config.GetVariable("[WORKSUSER]")))
            {
                Config.SetVariable("[WORKSUSER]", Global.sAdminUser);
                Config.SetVariable("[WORKSPASS]", Global.sAdminPass); 
            }

            Config.SetVariable("[ADMINUSER]", Global.sAdminUser);
            Config.SetVariable("[ADMINPASS]", Global.sAdminPass);
            
            Config.SetVariable("[USERSNAME]", Global.sServUser);
            Config.SetVariable("[USERSPASS]", Global.sServPass);
            
            Config.SetVariable("[FULLUSERSNAME]", SourceCode.Install.Common.Classes.UserAccounts.GetValidUser(Global.sServUser));

            if (cbSPN.Checked && Global.ProductConfig.GetComponent("SERVER").ComponentSelected && cbSPN.Visible == true)
            {
                WindowsPrincipal userPrincipal = Global.CurrentWindowsPrincipal;
                //Check if user is an AD Admin
                if (!userPrincipal.IsInRole(new SecurityIdentifier("DA")))
                {
                    Global.MsgBox(ParentForm, Global.GetString("WELCOME_NOT_ADMIN_HEADING"), Global.GetString("SPN_NOT_DOMAINUSER"), MessageBoxButtons.OK);
                    cbSPN.Checked = false;
                    Global.bSetSPN = false;
                    return false;
                }

                DialogResult spnDlgresult = Global.MsgBox(ParentForm, Global.GetString("HOSTSERVER_SPN_WARN_TITLE"), Global.GetString("HOSTSERVER_SPN_WARN"), MessageBoxButtons.YesNo);
                if (spnDlgresult == DialogResult.No)
                {   // The YES button was NOT clicked
                    cbSPN.Checked = false;
                    Global.bSetSPN = false;
                }
                else
                {
                    SourceCodeLog.LogMsg(this.ToString(), "Host server SPN's will be set", SourceCodeLog.MSG_ID.Trace);
                    Global.bSetSPN = true;
                }
            }
            else
            {
                if (cbSPN.Visible == true)
                {
                    Global.bSetSPN = false;
                }
            }

            SourceCode.Install.Common.DatabaseFunctions.GetDBConnectionInfo(Global.sDbConnectionString);

            if (Global.UType == Network.UserManagerType.SQL)
            {
                Config.SetVariable("[INST_Label]", "K2SQL");

                Config.SetVariableIfEmpty("[CUSTOMUM_USER_DESCRIPTION]",  string.Empty);
                Config.SetVariableIfEmpty("[CUSTOMUM_USER_EMAIL]",        string.Empty);
                Config.SetVariableIfEmpty("[CUSTOMUM_USER_MANAGERID]",    string.Empty);

                if (!adminUser.UseExistingCredentials && Global.bAdminUserChanged)
                {
                    if (String.IsNullOrEmpty(adminUser.User))
                    {
                        Global.MsgBox(ParentForm, Global.GetString("WELCOME_NOT_ADMIN_HEADING"), Global.GetString("ADIR_ADMININVALID_USER"), MessageBoxButtons.OK);
                        adminUser.Focus();
                        return false;
                    }
                    string password = string.Empty;

                    try
                    {
                        password = Encryption.Decrypt(adminUser.Password).Substring(8);
                    }
                    catch
                    {
                        password = adminUser.Password;
                    }
                    Config.SetVariable("[K2HOSTCONNECTIONSTRING]", Config.ReplaceVars("Integrated=False;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;SecurityLabelName=K2SQL;Host=[LBHOSTSERVERNAME];Port=[HOSTSERVERPORT];UserID=[ADMINUSER];Password=" + password));
                    Config.SetVariable("[K2WFCONNECTIONSTRING]", Config.ReplaceVars("Integrated=False;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;SecurityLabelName=K2SQL;Host=[LBHOSTSERVERNAME];Port=[WORKFLOWSERVERPORT];UserID=[ADMINUSER];Password=" + password));
                }
                Config.SetVariable("[K2ADMINFQN]","K2SQL:" + Config.GetVariable("[ADMINUSER]"));
            }
            else
            {
                Config.SetVariable("[K2HOSTCONNECTIONSTRING]", Config.ReplaceVars("Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;Host=[LBHOSTSERVERNAME];Port=[HOSTSERVERPORT]"));
                Config.SetVariable("[K2WFCONNECTIONSTRING]", Config.ReplaceVars("Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;Host=[LBHOSTSERVERNAME];Port=[WORKFLOWSERVERPORT]"));
                Config.SetVariable("[K2ADMINFQN]", string.Empty);
            }

            #region Azure Related

            if (SourceCode.Install.Common.DatabaseFunctions.IsAzure(Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"), false))
            {
                if (!SourceCode.SetupManager.UI.Popups.AzureCerrtificatePopup.Show(ParentForm))
                {
                    return false;
                }

                Config.SetVariable("[METADATADOC_HOSTURL]", Config.GetVariable("[METADATADOC_HOSTURL]").Replace("http:", "https:"));
            }

            #endregion Azure Related

            return true;
        }

        private bool ValidateSQLUsers(string sUser)
        {
            ProductConfig.CfgDatabaseInfo dbInfo = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases["[HOSTSERVERDBNAME]"];

            SourceCode.Install.Common.DatabaseFunctions.DBConnection dbConnection = dbInfo.MainConnection.RuntimeDbInfo;
            string connectionString = dbConnection.MasterConnectionString;
            Boolean validUser = false;

            try
            {
                if (sUser.Split('\\').Length > 1)
                {
                    sUser = sUser.Split('\\')[1];
                }
                string sSQL = "SELECT sid FROM master.dbo.syslogins WHERE loginname = @loginName";
                SourceCode.Install.Common.SQLExecuter sqlExecuter = new SourceCode.Install.Common.SQLExecuter();

                try
                {
                    using (System.Data.SqlClient.SqlConnection connection = new System.Data.SqlClient.SqlConnection(connectionString))
                    {
                        connection.Open();
                        System.Data.SqlClient.SqlCommand sqlCommand = connection.CreateCommand();
                        sqlCommand.Connection = connection;
                        sqlCommand.CommandText = sSQL;
                        sqlCommand.Parameters.AddWithValue("@loginName", sUser);

                        System.Data.SqlClient.SqlDataReader reader = sqlCommand.ExecuteReader();

                        int count = 0;
                        while (reader.Read())
                            count++;

                        if (count >= 1)
                            validUser = true;
                    }
                }
                catch { }
            }
            catch { }
            if (validUser)
            {
                return true;
            }
            else
            {
                Global.MsgBox(ParentForm, Global.GetString("SQL_INVALID_USER"), String.Format(Global.GetString("SQL_USER_NOT_FOUND"), sUser, dbInfo.MainConnection.RuntimeDbInfo.Server), MessageBoxButtons.OK);
                return false;
            }
        }

        public override void ActivatePanel()
        {
            base.ActivatePanel();

            if (Global.SkipPanels)
            {
                if (Global.UType == Network.UserManagerType.ActiveDirectory)
                {
                    if (!Config.VariableEmpty("[WORKSUSER]")
                      && !Config.VariableEmpty("[USERSNAME]")
                      && !Config.VariableEmpty("[FULLUSERSNAME]"))
                    {
                        string hostServerExe = Path.Combine(Global.ProductConfig.InstallDir, "Host Server\\Bin\\K2HostServer.exe");
                        string serviceName = Global.sProductType + " Server";

                        if (Services.Exists(System.Environment.MachineName, serviceName) && File.Exists(hostServerExe))
                        {
                            SC_Trace.Write("{0} service exists, skipping register and file exists: {1} skipping panel.", serviceName, hostServerExe);
                            Global.bRegisterService = false;

                            HidePanel("ADUSER");
                        }
                        else
                        {
                            SC_Trace.Write("Service {0} does not exist or exe is not in expected location: {1}.  Panel not skipped.", serviceName, hostServerExe);
                        }
                    }
                }
                else
                {
                    SC_Trace.Write("Do not skip panel on non-ad");
                }
            }

            serviceUserChangedPopupHasShown = false;

            if ((Global.bReconfigure && Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Install) ||
                Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPDATE) // Handle Reconfiguration
            {
                if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.PATCH && Global.bVarsFromDBExist && !Global.bSilentInstall)
                {
                    adminUser.ShowExistingCheckbox = true;
                    serviceUser.ShowExistingCheckbox = true;
                }
                else
                {
                    Global.bServiceUserChanged = true;
                    Global.bAdminUserChanged = true;
                }
            }
            else
            {
                adminUser.ShowExistingCheckbox = false;
                serviceUser.ShowExistingCheckbox = false;
            }

            if (Config.GetVariable("[ADMINUSER]").Equals(String.Empty) == false)
            {
                adminUser.User = Config.GetVariable("[ADMINUSER]");
                adminUser.Password = Config.GetVariable("[ADMINPASS]");
            }

            if (Config.GetVariable("[USERSNAME]").Equals(String.Empty) == false)
            {
                serviceUser.User = Config.GetVariable("[USERSNAME]");
                serviceUser.Password = Config.GetVariable("[USERSPASS]");
            }
            else
            {
                serviceUser.User = System.Environment.UserDomainName + @"\" + System.Environment.UserName;
            }

            if (!Global.bLimitedUI || !Global.bFirstNode)
            {
                if (!Global.bSPNShown && Config.GetVariable("[ISNLB]").Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    cbSPN.Checked = false;
                    cbSPN.Enabled = false;
                }
            }
            if (Global.bSPNShown)
            {
                cbSPN.Visible = false;
            }
            //Move service controls all the way up for Basic environments
            if (DialogLevel == UILEVEL.BASIC)
            {
                adminUser.Visible = false;
                serviceUser.Top = adminUser.Top;
            }


            string oldLicense = string.Empty;
            if (Global.aOldConfigVariables.ContainsKey("[LICENSETYPE]"))
            {
                oldLicense = Global.aOldConfigVariables["[LICENSETYPE]"];
            }

            //Show Existing user/pass checkboxes only on some scenerios
            if (Config.GetVariable("[LICENSETYPE]").Equals("DEVELOPER") || oldLicense.Equals("DEVELOPER")) // Handle Developer (Don't show options)
            {
                adminUser.ShowExistingCheckbox = false;
                serviceUser.ShowExistingCheckbox = false;
            }
            else if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Configure && Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.UPDATE)
            {
                adminUser.ShowExistingCheckbox = false;
                serviceUser.ShowExistingCheckbox = false;
            }
            else
            {
                if (Global.bVarsFromDBExist && !Global.bSilentInstall)
                {
                    adminUser.ShowExistingCheckbox = true;
                    serviceUser.ShowExistingCheckbox = true;
                }
            }


            //NLB unable to change host server service principal name problem
            if(!(Network.IsInDomain()))
            {
                cbSPN.Visible = false;
                cbSPN.Checked = false;
            }

            if (Global.UType != Network.UserManagerType.ActiveDirectory)
            {
                adminUser.ShowExistingCheckbox = false;
                serviceUser.ShowExistingCheckbox = false;
            }
        }
        #endregion

        #region InitializeComponent

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.adminUser = new SourceCode.SetupManager.UI.Controls.UserLogon();
            this.serviceUser = new SourceCode.SetupManager.UI.Controls.UserLogon();
            this.cbSPN = new SourceCode.SetupManager.UI.Controls.SC_SPNcheckbox();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(21, 23);
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(22, 318);
            this.lblInfo.MaximumSize = new System.Drawing.Size(520, 51);
            this.lblInfo.MinimumSize = new System.Drawing.Size(520, 51);
            this.lblInfo.Size = new System.Drawing.Size(520, 51);
            // 
            // adminUser
            // 
            this.adminUser.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.adminUser.ButtonText = null;
            this.adminUser.Evaluate = true;
            this.adminUser.ExistingLabel = null;
            this.adminUser.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.adminUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.adminUser.Location = new System.Drawing.Point(-20, 56);
            this.adminUser.Name = "adminUser";
            this.adminUser.Password = "e//VWH+nvsGWloloCI4khw==";
            this.adminUser.PasswordLabel = "Password:";
            this.adminUser.PwdLabelLocation = new System.Drawing.Point(42, 72);
            this.adminUser.ShowExistingCheckbox = false;
            this.adminUser.Size = new System.Drawing.Size(544, 125);
            this.adminUser.TabIndex = 1;
            this.adminUser.TestIncorrectPassword = "Incorrect Password, please enter a valid Password.";
            this.adminUser.TestInvalidUser = "Incorrect User Name, please enter a valid User Name.";
            this.adminUser.TestMessageSuccess = "User Name and Password is correct.";
            this.adminUser.Text = "adminUser";
            this.adminUser.Title = "Admin Title Test";
            this.adminUser.UseExistingCredentials = false;
            this.adminUser.User = null;
            this.adminUser.UserLabel = "User Name:";
            this.adminUser.UserLabelLocation = new System.Drawing.Point(42, 40);
            // 
            // serviceUser
            // 
            this.serviceUser.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.serviceUser.ButtonText = null;
            this.serviceUser.Evaluate = true;
            this.serviceUser.ExistingLabel = null;
            this.serviceUser.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.serviceUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.serviceUser.Location = new System.Drawing.Point(-20, 155);
            this.serviceUser.Name = "serviceUser";
            this.serviceUser.Password = "e//VWH+nvsGWloloCI4khw==";
            this.serviceUser.PasswordLabel = "Password:";
            this.serviceUser.PwdLabelLocation = new System.Drawing.Point(42, 72);
            this.serviceUser.ShowExistingCheckbox = false;
            this.serviceUser.Size = new System.Drawing.Size(544, 117);
            this.serviceUser.TabIndex = 2;
            this.serviceUser.TestIncorrectPassword = "Incorrect Password, please enter a valid Password.";
            this.serviceUser.TestInvalidUser = "Incorrect User Name, please enter a valid User Name.";
            this.serviceUser.TestMessageSuccess = "Admin User Name and Password is correct.";
            this.serviceUser.Text = "serviceUser";
            this.serviceUser.Title = "Service Test Title";
            this.serviceUser.UseExistingCredentials = false;
            this.serviceUser.User = null;
            this.serviceUser.UserLabel = "User Name:";
            this.serviceUser.UserLabelLocation = new System.Drawing.Point(42, 40);
            // 
            // cbSPN
            // 
            this.cbSPN.AutoSize = true;
            this.cbSPN.BackColor = System.Drawing.Color.Transparent;
            this.cbSPN.Enabled = false;
            this.cbSPN.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbSPN.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbSPN.Location = new System.Drawing.Point(176, 255);
            this.cbSPN.Name = "cbSPN";
            this.cbSPN.Size = new System.Drawing.Size(160, 17);
            this.cbSPN.TabIndex = 3;
            this.cbSPN.Text = "Set CALRELIO Host Server SPN";
            this.cbSPN.UseVisualStyleBackColor = false;
            // 
            // UserPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.cbSPN);
            this.Controls.Add(this.serviceUser);
            this.Controls.Add(this.adminUser);
            this.Name = "UserPanel";
            this.Load += new System.EventHandler(this.SharepointUserPanel_Load_1);
            this.Controls.SetChildIndex(this.adminUser, 0);
            this.Controls.SetChildIndex(this.serviceUser, 0);
            this.Controls.SetChildIndex(this.cbSPN, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
