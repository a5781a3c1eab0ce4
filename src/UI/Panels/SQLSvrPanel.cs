/*
 * Runs the SQL Server page of the setup wizard: it collects a server name, an authentication mode
 * with credentials, and either one database name or a name prefix and postfix. It tests the
 * connection, then writes the result into the shared Global and Config state and the product's
 * data-structure model. Load seeds the fields from Global.sDbConnectionString, and
 * SetSqlServerInfo, SetDBName and SetSqlConfigAll let the host prefill them before the page is
 * shown. The Test button and FinishPanel both use CheckSqlConnection, which rebuilds the master
 * connection string in _connection. FinishPanel then derives per-database connections from that
 * string, so the order of its steps matters.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;

using Microsoft.Win32;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

using SourceCode.SetupManager.Properties;
using SourceCode.SetupManager.Panels;
#endregion

namespace SourceCode.SetupManager.UI.Panels
{
	/// <summary>
	/// Wizard page whose state lives in its controls plus a few fields shared between validation,
	/// testing and FinishPanel.
	/// </summary>
	public class SQLSvrPanel : ContentBasePanel
    {
        /// <summary>
        /// Connection info for the chosen database, filled only when FinishPanel succeeds.
        /// </summary>
        public DatabaseFunctions.DBConnection DBConnection;

        #region SetControls

        /// <summary>
        /// Extra connection arguments from SetSqlServerInfo, stored with a leading ';' so they can
        /// be appended directly; used only by GetSqlConnectionFailInfo.
        /// </summary>
        private string _additionArgs = string.Empty;
        /// <summary>
        /// Last connection string built by CheckSqlConnection or GetSqlConnectionFailInfo; each
        /// call overwrites it, and FinishPanel publishes it to Global.sDbConnectionString.
        /// </summary>
        private string _connection = string.Empty;
        /// <summary>
        /// Database name last committed, compared case-insensitively in FinishPanel to detect a
        /// rename.
        /// </summary>
        private string _dbName = string.Empty;
        /// <summary>
        /// Key used both to index structure.Databases and as the Config variable name for the
        /// database name.
        /// </summary>
        private string _dbToken = string.Empty;
        /// <summary>
        /// True shows the prefix/postfix mode instead of a single database name; changed only
        /// through SetSqlConfigAll.
        /// </summary>
        private bool _configuratAll = true;
        public string DBType = string.Empty;
        public string Type = string.Empty;
        /// <summary>
        /// Error text from the last failed connection test, shown to the user by FinishPanel.
        /// </summary>
        public string _dbException = string.Empty;
        private IContainer components;
        private Label lblSN;
        private Label lblap;
        private Label lblau;
        private TextBox txtSqlServer;
        private TextBox txtPass;
        private RadioButton rbSQL;
        private Label lblPass;
        private TextBox txtName;
        private Label lblName;
        private RadioButton rbWIN;
        private Label lblServerName;
        private ComboBox cbServer;
        public ImageButton.ImageButton btnTest;
        private Label lblDBN;
        private TextBox txtDBName;
        private Label lblDBname;
        private TextBox txtPrefix;
        private Label lblPreFix;
        private TextBox txtPostfix;
        private Label lblPostFix;
        private Label lblType;
        private Label lblTypeName;
        private Label lblExample;


		/// <summary>
		/// 
		/// </summary>
		public SQLSvrPanel()
		{
			// The InitializeComponent() call is required for Windows Forms designer support.
			InitializeComponent();
        }


		#endregion

		

		#region Configure UI

		/// <summary>
		/// Localize panel
		/// </summary>
		protected override void LocalizePanel()
		{
			// Every font is rebuilt with the localized family while keeping each control's
			// existing size and style.
			string f = Global.GetString("FONTTYPE");
			
			lblName.Font = new Font(f, lblName.Font.Size, lblName.Font.Style);    
			lblPass.Font = new Font(f, lblPass.Font.Size, lblPass.Font.Style);    
			rbWIN.Font  = new Font(f, rbWIN.Font.Size, rbWIN.Font.Style);   
			rbSQL.Font = new Font(f, rbSQL.Font.Size, rbSQL.Font.Style ); 
			lblServerName.Font = new Font(f, lblServerName.Font.Size, lblServerName.Font.Style);
			
			lblServerName.Text = (Global.GetString("SQLSERVER_SVRNAME"));
			lblDBname.Text = (Global.GetString("CDB_DBNAME"));
			lblName.Text = (Global.GetString("SQLSERVER_NAME"));
			lblPass.Text = (Global.GetString("SQLSERVER_PASS"));
			rbWIN.Text = (Global.GetString("SQLSERVER_WIN"));
			rbSQL.Text = (Global.GetString("SQLSERVER_SQL"));
			
			lblInfo.Font   = new Font(f, lblInfo.Font.Size, lblInfo.Font.Style);
			lblHeading.Font = new Font(f, lblHeading.Font.Size, lblHeading.Font.Style);

			lblHeading.Text  = Global.GetString("SQLSERVER_HEADING");

			lblInfo.Text = Global.GetString("SQLSERVER_INFO");
			lblType.Text = Global.GetString("SQLSERVER_DBTYPE");
			btnTest.text = Global.GetString("BTN_TEST");

			this._helpIndex = Global.GetString("SQLSERVER_INDEX");
			this._helpTopic = Global.GetString("SQLSERVER_HELP");

			// The method called here has an empty body.
			CheckForSqlDmoRedist();

			// STANDARD level switches the page to prefix/postfix mode and prefills credentials
			// from the [SQLNAME] and [SQLPASS] config variables.
			if (DialogLevel == UILEVEL.STANDARD)
			{
                this.SetSqlConfigAll(true);
				lblInfo.Text = Global.GetString("SQLSERVER_INFO2");
				 txtName.Text = Config.GetVariable("[SQLNAME]");				
				 txtPass.Text = Config.GetVariable("[SQLPASS]");
            }
		}

        /// <summary>
		/// Load the dialog
		/// </summary>
		private void SQLSvrPanelLoad(object sender, EventArgs e)
		{
            // Localizing first means STANDARD level has already filled the credentials, which the
            // SQL-auth branch below may overwrite from the stored connection string.
            LocalizePanel();
            try
            {
                // The server field defaults to the local host name only when neither
                // Global.sSqlServer nor a prefilled value exists; a value already set by
                // SetSqlServerInfo is kept.
                if (Global.sSqlServer == string.Empty && string.IsNullOrEmpty(txtSqlServer.Text))
                {
                    txtSqlServer.Text = System.Net.Dns.GetHostName();
                    cbServer.Text = System.Net.Dns.GetHostName();
                }
                else if (string.IsNullOrEmpty(txtSqlServer.Text))
                {
                    txtSqlServer.Text = Global.sSqlServer;
                    cbServer.Text = Global.sSqlServer;
                }
                // The authentication mode is read back from the saved connection string, so
                // reopening the page restores the earlier choice.
                Global.bWinAuth = ProductConfig.ConnectionString.GetConnectionStringAuthType(Global.sDbConnectionString) == ProductConfig.ConnectionStringAuthType.Windows;
                if (Global.bWinAuth)
                {
                    rbWIN.Checked = true;
                    GrpUser(false);
                }
                else
                {
                    // For SQL authentication the stored user name and password are parsed out of
                    // the same connection string.
                    DatabaseFunctions.DBConnection con = DatabaseFunctions.GetDBConnectionInfo(Global.sDbConnectionString);
                    rbSQL.Checked = true;
                    txtName.Text = con.Username;
                    txtPass.Text = con.Password;
                    GrpUser(true);
                }
            }
            catch (Exception ex)
            {
                // Any failure here is only logged; the page still opens with whatever values were
                // set.
                SourceCodeLog.LogMsg(this.ToString(), ex.Message, SourceCodeLog.MSG_ID.ERROR);
            }
		}


		/// <summary>
		/// The two radio buttons change together, so this handler sees rbSQL turn off whenever
		/// Windows auth is picked and disables the credential fields.
		/// </summary>
		private void RbSQLCheckedChanged(object sender, EventArgs e)
		{
			if(!rbSQL.Checked) 
			{
				GrpUser(false);
			}

		}

		/// <summary>
		/// Mirror of the SQL handler: when rbWIN turns off, SQL auth has been chosen and the
		/// credential fields are enabled.
		/// </summary>
		private void RbWinCheckedChanged(object sender, EventArgs e)
		{
			if(!rbWIN.Checked) 
			{
				GrpUser(true);
			}

		}

		// Toggle users/groups on and off
		private void GrpUser(bool bVisible)
		{
			// The enabled colour matches the one the designer gives the labels; the disabled one
			// is lighter so the labels look greyed out with their text boxes.
			if(bVisible) 
			{
				lblName.ForeColor    = Color.FromArgb(51, 63, 76);
				lblPass.ForeColor    = Color.FromArgb(51, 63, 76);
	
			}
			else	//disable
			{
				lblName.ForeColor    = Color.FromArgb(150, 156, 162);
				lblPass.ForeColor    = Color.FromArgb(150, 156, 162);
			}

			txtName.Enabled  = bVisible;
			txtPass.Enabled = bVisible;
    }

        /// <summary>
        /// Masks password values before connection strings are traced. For example
        /// "uid=sa;pwd=abc;Pooling=True" becomes "uid=sa;pwd=*****;Pooling=True", and "Password =
        /// x" becomes "Password=*****", because $1 keeps the key as written. Null or empty input is
        /// returned unchanged.
        /// </summary>
        private static string HidePassword(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return connectionString;
            }
            return Regex.Replace(connectionString, @"(pwd|password)\s*=[^;]*", "$1=*****", RegexOptions.IgnoreCase);
        }

        private bool CheckSqlConnection()
        {
            // Setting txtSqlServer fires TxtSqlServerTextChanged, which copies the text into
            // cbServer before cbServer.Text is read below. So "srv;1433" becomes "srv,1433" and
            // cannot split the connection string.
            txtSqlServer.Text = txtSqlServer.Text.Replace(';', ',');
            // The test always targets the master catalog so the server and credentials can be
            // checked before the chosen database exists.
            if (rbSQL.Checked)
            {
                _connection = "Data Source=" + cbServer.Text + ";Initial Catalog=master"
                    + ";uid=" + txtName.Text + ";pwd=" + txtPass.Text + ";Pooling=True";
            }
            else
            {
                 _connection = "Data Source=" + cbServer.Text + ";Initial Catalog=master"
                    + ";integrated security=sspi;Pooling=True";
            }
            // The trace is written before the ':' replacement, so the log shows the server name as
            // typed.
            SC_Trace.Write("Check connection for {0}", HidePassword(_connection));
            // A "host:port" form is rewritten to "host,port", so "srv:1433" becomes "Data
            // Source=srv,1433;".
            _connection = _connection.Replace("Data Source=" + cbServer.Text + ";", "Data Source=" + cbServer.Text.Replace(':', ',') + ";");
            ProductConfig.CfgDataStructure structure = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
            DatabaseFunctions dbFunctions = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);

            if (dbFunctions.TestServerConnection(_connection))
            {
                // On success the tested master connection string is stored on the structure for
                // the current data-structure type, which later steps read.
                structure.ConnectionString = _connection;
                SC_Trace.Write("Connection successful");
                return true;
            }
            _dbException = dbFunctions.Dbexception;
            SC_Trace.Write("Connection failed, exception: {0}", _dbException);
            return false;
        }

        /// <summary>
        /// Rebuilds the master connection with any additional arguments and without Pooling, only
        /// to ask DatabaseFunctions why it fails. It overwrites _connection as a side effect.
        /// </summary>
        private string GetSqlConnectionFailInfo()
        {
            if (rbSQL.Checked)
            {
                _connection = "Data Source=" + cbServer.Text + ";Initial Catalog=master"
                    + ";uid=" + txtName.Text + ";pwd=" + txtPass.Text + _additionArgs;
            }
            else
            {
                _connection = "Data Source=" + cbServer.Text + ";Initial Catalog=master"
                    + ";integrated security=sspi" + _additionArgs;
            }
            DatabaseFunctions dbFunctions = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);

            return dbFunctions.ServerConnectionFailInfo(_connection);
        }

        /// <summary>
        /// Runs the live connection test first, then checks names. QUICK level checks the single
        /// database name; every other level checks only the prefix and postfix.
        /// </summary>
        private bool ValidateDialog()
        {
            if (CheckSqlConnection())
            {
                if (DialogLevel == UILEVEL.QUICK)
                {
					// The limit of 128 characters is SQL Server's limit for identifiers.
					if (txtDBName.Text.Length > 128)
					{
						Global.MsgBox(this.ParentForm, Global.GetString("SQLSERVER_INVALIDLENGTH"), MsgBoxType.Failure);
						txtDBName.Focus();
						return false;
					}
					if (txtDBName.Text.Equals("master", StringComparison.OrdinalIgnoreCase))
					{
						Global.MsgBox(this.ParentForm, Global.GetString("SQLSERVER_INVALIDMASTER"), MsgBoxType.Failure);
						txtDBName.Focus();
						return false;
					}
					if (HasInvalidChars(txtDBName.Text))
					{
						Global.MsgBox(this.ParentForm, Global.GetString("SQLSERVER_INVALIDCHAR"), MsgBoxType.Failure);
						txtDBName.Focus();
						return false;
					}
                    _dbName = txtDBName.Text;
                    return true;
                }
				else
				{
					
					if (HasInvalidChars(txtPrefix.Text))
					{
						Global.MsgBox(this.ParentForm, Global.GetString("SQLSERVER_POSTFIX_INVALIDCHAR"), MsgBoxType.Failure);
						txtPrefix.Focus();
						return false;
					}
					if (HasInvalidChars(txtPostfix.Text))
					{
						Global.MsgBox(this.ParentForm, Global.GetString("SQLSERVER_PREFIX_INVALIDCHAR"), MsgBoxType.Failure);
						txtPostfix.Focus();
						return false;
					}

                    return true;
                }
            }
            else
            {
                if (rbSQL.Checked)
                {
                    Global.MsgBox(this.ParentForm, Global.GetString("SQLSERVER_SQLCONFAIL").Replace("[SQLSERVERNAME]", cbServer.Text).Replace("[USERNAME]", txtName.Text), MsgBoxType.Failure);
                }
                else
                {
                    Global.MsgBox(this.ParentForm, Global.GetString("SQLSERVER_WINCONFAIL").Replace("[SQLSERVERNAME]", cbServer.Text), MsgBoxType.Failure);
                }
                return false;
            }


        }

		/// <summary>
		/// Plain substring search, case-sensitive; an empty string contains none of the characters
		/// and passes. These characters would break a connection string or a file path, e.g.
		/// "My;DB" and "a=b" are rejected.
		/// </summary>
		private bool HasInvalidChars(string str)
		{
       		string[] invalidchars = {"\"",";","\\","/",":","*","?","<",">","|","&","'", "=",","};
					
			foreach ( string s in invalidchars )
			{
				if(str.Contains(s))
				{
					return true;
				}
			}
			return false;
		}


        /// <summary>
        /// Connection string for the chosen database, with SQL credentials only when SQL auth is
        /// selected.
        /// </summary>
        private string GetDBConnectionString()
        {
            if (rbSQL.Checked)
            {
                return DatabaseFunctions.GenerateConnectionString(cbServer.Text, txtDBName.Text, txtName.Text, txtPass.Text);
            }
            else
            {
                return DatabaseFunctions.GenerateConnectionString(cbServer.Text, txtDBName.Text);
            }
        }

        /// <summary>
        /// Same as GetDBConnectionString but without a database name, used to reach the server
        /// itself.
        /// </summary>
        private string GetSQLServerConnectionString()
        {
            if (rbSQL.Checked)
            {
                return DatabaseFunctions.GenerateConnectionString(cbServer.Text, txtName.Text, txtPass.Text);
            }
            else
            {
                return DatabaseFunctions.GenerateConnectionString(cbServer.Text);
            }
        }

        /// <summary>
        /// Passes when the server connection opens, or when the database connection string is
        /// recognised as Azure even if the server connection test failed.
        /// </summary>
        private bool CheckSqlServerConnection()
        {
            DatabaseFunctions dbFunctions = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);
            // check connection for master database 
            string connectionMaster = GetSQLServerConnectionString();


            if (dbFunctions.TestServerConnection(connectionMaster) || DatabaseFunctions.IsAzure(GetDBConnectionString(), false))
            {
                SC_Trace.Write(string.Format("Connection successful: {0}", HidePassword(connectionMaster)));

                return true;
            }
            _dbException = dbFunctions.Dbexception;
            SC_Trace.Write("Connection failed, exception: {0}, connection string: {1}", _dbException, HidePassword(connectionMaster));

            return false;
        }

        /// <summary>
        /// Offline check with no connection attempt: database name first (empty or whitespace,
        /// length, "master", characters), then non-blank user and password for SQL auth. Focus
        /// moves to the field that failed.
        /// </summary>
        private bool ValidateDialog(out string errorMessage)
        {
			if (string.IsNullOrEmpty (txtDBName.Text.Trim()))
			{
				errorMessage = Global.GetString ("SQLSERVER_EMPTY_DATABASE_NAME");
				txtDBName.Focus ();
                return false;
			}
			if (txtDBName.Text.Length > 128)
			{
				errorMessage = Global.GetString("SQLSERVER_INVALIDLENGTH");
				txtDBName.Focus();
				return false;
			}
			if (txtDBName.Text.Equals("master", StringComparison.OrdinalIgnoreCase))
			{
				errorMessage = Global.GetString("SQLSERVER_INVALIDMASTER");
				txtDBName.Focus();
				return false;
			}
			if (HasInvalidChars(txtDBName.Text))
			{
				errorMessage = Global.GetString("SQLSERVER_INVALIDCHAR");
				txtDBName.Focus();
				return false;
			}
			if (rbSQL.Checked)
			{
				if (string.IsNullOrEmpty (txtName.Text.Trim()))
				{
					errorMessage = Global.GetString("SQLSERVER_SQLCONFAIL").Replace("[SQLSERVERNAME]", cbServer.Text).Replace("[USERNAME]", txtName.Text);
					txtName.Focus ();
                    return false;
				}
                if (string.IsNullOrEmpty (txtPass.Text.Trim()))
				{
					errorMessage = Global.GetString("SQLSERVER_SQLCONFAIL").Replace("[SQLSERVERNAME]", cbServer.Text).Replace("[USERNAME]", txtName.Text);
					txtPass.Focus ();
                    return false;
				}
			}
			errorMessage = String.Empty;
			return true;
        }

        /// <summary>
        /// detectedDatabaseStructure is changed only when Azure is detected or the server
        /// connection opens; otherwise the caller's value, Unknown in both callers, stays. The
        /// method still returns true in that case.
        /// </summary>
        private bool CheckEnteredInformation(out string errorMessage, ref ProductConfig.StructureType detectedDatabaseStructure)
        {
            string strError = string.Empty;
            if (!ValidateDialog(out strError))
            {
                errorMessage = strError;
                return false;
            }

            if (DatabaseFunctions.IsAzure(GetDBConnectionString(), false))
			{
				detectedDatabaseStructure = ProductConfig.StructureType.AzureHostServer;
			}
			else if (DatabaseFunctions.TestConnection(GetSQLServerConnectionString()))
            {
				detectedDatabaseStructure = ProductConfig.StructureType.OnPremise;
            }

            errorMessage = String.Empty;
            return true;
        }

		/// <summary>
		/// Check Test button
		/// </summary>
		private void BtnTestClick(object sender, EventArgs e)
		{
		    // Azure targets skip the master-database test and use only the offline validation plus
		    // structure detection.
		    if (DatabaseFunctions.IsAzure(GetDBConnectionString(), false))
		    {
		        string errMsg = string.Empty;
		        var type = ProductConfig.StructureType.Unknown;
		        if (!CheckEnteredInformation(out errMsg, ref type))
		        {
		            Global.MsgBox(this.ParentForm, errMsg, MsgBoxType.Failure);
                    return;
		        }
                Global.MsgBox(this.ParentForm, Global.GetString("SQLSERVER_TESTPASS"), MsgBoxType.Success);
                return;
		    }

			// An empty database name falls back to the [HOSTSERVERDBNAME] config value so a full
			// connection can still be tried.
			string dbName = string.IsNullOrEmpty(txtDBName.Text) ? Config.GetVariable("[HOSTSERVERDBNAME]") : txtDBName.Text;

	        // CheckSqlConnection also refreshes _connection with the master connection string,
	        // which is copied below.
	        if (this.CheckSqlConnection())
            {
				string connectionFull = "Data Source=" + cbServer.Text + ";Initial Catalog=" + dbName + ";integrated security=sspi;Pooling=True";
				if (rbSQL.Checked)
				{
					connectionFull = "Data Source=" + cbServer.Text + ";Initial Catalog=" + dbName + ";uid=" + txtName.Text + ";pwd=" + txtPass.Text + ";Pooling=True";
				}
			    var connectionString = _connection;
				ProductConfig.CfgDataStructure structure = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
				// The database connection is validated first. The master connection is checked
				// only if that did not FAIL, and its result replaces the first, so the user sees
				// one combined outcome.
				DatabaseFunctions.CONNECTION con = DatabaseFunctions.ValidDBconnections(structure, connectionFull);
				if (con != DatabaseFunctions.CONNECTION.FAILED)
				{
					con = DatabaseFunctions.ValidDBconnections(structure, connectionString);
				}
		        // The success box appears only when DisplayDatabaseResults reports true; that
		        // method handles the other messages.
		        if (SourceCode.SetupManager.UI.Common.Database.DisplayDatabaseResults(con, this.ParentForm, connectionFull))
		        {
		            Global.MsgBox(this.ParentForm, Global.GetString("SQLSERVER_TESTPASS"), MsgBoxType.Success);
		        }
	        }
			else
			{
			    Global.MsgBox(this.ParentForm, Global.GetString("SQLSERVER_TESTFAIL") + ":" + this.GetSqlConnectionFailInfo(), MsgBoxType.Failure);
			}
		}

        /// <summary>		
		/// Check Server Change		
		/// </summary>		
		private void CbServerSelectedIndexChanged(object sender, EventArgs e)
		{
            // This handler and TxtSqlServerTextChanged keep the hidden combo box and the visible
            // text box in step; later code reads the server name from cbServer.
            txtSqlServer.Text = cbServer.Text;
        }

        private void TxtSqlServerTextChanged(object sender, EventArgs e)
        {
            cbServer.Text = txtSqlServer.Text;
        }

        

        #endregion

        #region Private methods

        #endregion

        #region Panel methods

        /// <summary>
        /// Activate the panel
        /// </summary>
        public override void ActivatePanel()
        {
            // The page expects its parent form to be Main, since it moves that form's buttons.
            Main m = this.ParentForm as Main;

            // OK takes the Next button's place, and Next is hidden. OK is shown only for install
            // types other than REPAIR, FULL and INCREMENTAL.
            m.btnOk.Location = m.btnNext.Location;
            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.REPAIR || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.FULL || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.INCREMENTAL)
            {
                m.btnOk.Visible  = false;
            }
            else
            {
                m.btnOk.Visible  = true;
            }
            m.btnOk.ButtonBorderMask = SourceCode.SetupManager.Properties.Resources.middle;
            m.btnNext.Visible = false;

            // For a database-only install at QUICK level with SQL auth, the fields are refilled
            // from the saved connection string each time the page is shown.
            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.APPDATABASEONLY && DialogLevel == UILEVEL.QUICK && rbSQL.Checked)
            {
                DatabaseFunctions.DBConnection DBConnection = DatabaseFunctions.GetDBConnectionInfo(Global.sDbConnectionString);
                this.SetSqlServerInfo(DBConnection);
                 txtName.Text = DBConnection.Username;
                 txtPass.Text = DBConnection.Password;

               
            }
            base.ActivatePanel();
        }

        /// <summary>
        /// Desactivate the panel
        /// </summary>
        public override void PanelDeActivate()
        {

            // Undoes ActivatePanel: Next is shown again and OK is hidden.
            Main m = this.ParentForm as Main;
            m.btnOk.ButtonBorderMask = SourceCode.SetupManager.Properties.Resources.middle;
            m.btnNext.Visible = true;
            m.btnOk.Visible = false;


            


            base.PanelDeActivate();
        }

        #endregion

        #region public methods

        public void CheckForSqlDmoRedist()
        {
		}

        /// <summary>		
        /// Set SQL Server Info		
        /// </summary>		
        public void SetSqlServerInfo(DatabaseFunctions.DBConnection con)
        {
                // The database name and type label are overwritten only when not in prefix/postfix
                // mode.
                txtSqlServer.Text = con.Server ;
            if (!_configuratAll)
            {
                lblTypeName.Text = Type;
                    txtDBName.Text = con.DatabaseName;
            }
            cbServer.Text = con.Server;

            // Changing the radio buttons fires the CheckedChanged handlers, which enable or
            // disable the credential fields.
            SetWinAuth(con.WinAuth);

            if(!con.WinAuth)
            {
                 txtName.Text = con.Username;
                 txtPass.Text = con.Password;
            }

            // An empty AdditionalArgs leaves any earlier _additionArgs in place.
            if (!string.IsNullOrEmpty(con.AdditionalArgs))
            {
                _additionArgs = ";" + con.AdditionalArgs;
            }
        }

		/// <summary>
		/// Set windows authentication to true
		/// </summary>
		/// <param name="auth">true (Win Auth) / false (outher method)</param>
		public void SetWinAuth(bool auth)
		{
			// Checking one radio button unchecks the other, and the CheckedChanged handlers then
			// set whether the credential fields are enabled.
			if(auth)
			{
				 rbWIN.Checked = true;
			}
			else
			{
				rbSQL.Checked = true;
			}
		}

		/// <summary>
		/// Set the database name
		/// </summary>
		/// <param name="dbname">the name of the database</param>
		/// <param name="dbtoken">the database token from the config file</param>
		public void SetDBName(string dbname, string dbtoken)
		{
			// Both the text box and _dbName get the name, so FinishPanel sees no rename until the
			// user edits the field.
			txtDBName.Text = dbname;
			_dbName = dbname;
			_dbToken = dbtoken;
			
		}

		/// <summary>
		/// Configure all SQL instances
		/// </summary>
		/// <param name="configall">true / false</param>
		public void SetSqlConfigAll(bool configall)
		{
			// This method sets text and hides controls but never makes the prefix and postfix
			// controls visible; the designer starts them hidden.
			_configuratAll = configall;

			if (_configuratAll)
			{
				this.lblPreFix.Text = Global.GetString("SQLSERVER_PREFIX");
				this.lblPostFix.Text = Global.GetString("SQLSERVER_POSTFIX");

                this.lblDBname.Visible = false;
                this.lblDBN.Visible = false;
                this.txtDBName.Visible = false;

                this.lblType.Visible = false;
                this.lblTypeName.Visible = false;
                // The prefix and postfix come from the [DBPREFIX] and [DBPOSTFIX] config variables
                // when set, else from localized defaults.
                if (string.IsNullOrEmpty(Config.GetVariable("[DBPREFIX]")))
				{
					this.txtPrefix.Text = Global.GetString("SQLSERVER_PREFIX_VAL");
				}
				else
				{
					this.txtPrefix.Text = Config.GetVariable("[DBPREFIX]");
				}

				if (string.IsNullOrEmpty(Config.GetVariable("[DBPOSTFIX]")))
				{
					this.txtPostfix.Text = Global.GetString("SQLSERVER_POSTFIX_VAL");
				}
				else
				{
					this.txtPostfix.Text = Config.GetVariable("[DBPOSTFIX]");
				}

				this._helpIndex = Global.GetString("SQLSERVER_INDEX");
			}
			else
			{
                // Single-database mode hides the prefix and postfix inputs and shows the database
                // name.
                this.lblPreFix.Visible = false;
                this.lblPostFix.Visible = false;
                this.txtPrefix.Visible = false;
                this.txtPostfix.Visible = false;
                
                
                this.lblDBname.Visible = true;
                this.lblDBN.Visible = true;
                this.txtDBName.Visible = true;

                

                this._helpIndex = Global.GetString("SQLSERVER_INDEX");
			}
		}

        /// <summary>
		/// Finish the panel, here you need to validate the information entered
		/// </summary>
		public override bool FinishPanel()
		{
            // Azure path: offline validation only, then it records the connection on the first
            // database of the AzureHostServer structure, syncs, publishes globals and switches the
            // structure type.
            if (DatabaseFunctions.IsAzure(GetDBConnectionString(), false))
            {
                string errorMessage = string.Empty;
                var type = ProductConfig.StructureType.Unknown;
                if (!CheckEnteredInformation(out errorMessage, ref type))
                {
                    Global.MsgBox(this.ParentForm, errorMessage, MsgBoxType.Failure);
                    return false;
                }
                ProductConfig.CfgDataStructure structure = Global.ProductConfig.DataModel.DataStructures[ProductConfig.StructureType.AzureHostServer];
                structure.Databases[0].MainConnection.RuntimeDbInfo = rbSQL.Checked ? DatabaseFunctions.GetDBConnectionInfo(txtDBName.Text, cbServer.Text, txtName.Text, txtPass.Text) :
                                    DatabaseFunctions.GetDBConnectionInfo(txtDBName.Text, cbServer.Text);
                Global.syncDbs();
                Global.sSqlServer = cbServer.Text;
                Global.sSQLUser = txtName.Text;
                Global.sSQLPass = txtPass.Text;
                Global.sDbConnectionString = GetDBConnectionString();
                Global.dbCurrentConnection = DatabaseFunctions.GetDBConnectionInfo(GetSQLServerConnectionString());
                DBConnection = DatabaseFunctions.GetDBConnectionInfo(GetDBConnectionString());
                Global.ProductConfig.DataStructureType = ProductConfig.StructureType.AzureHostServer;
                return true;
            }

            // At QUICK level a database name is required when its field is visible. A name already
            // used by a database with a different token is rejected; the same token is allowed,
            // since that is this database.
            if (DialogLevel == UILEVEL.QUICK)
            {
				if (txtDBName.Visible && string.IsNullOrEmpty(txtDBName.Text.Trim()))
				{
					Global.MsgBox(this.ParentForm, Global.GetString("SQLSERVER_EMPTY_DATABASE_NAME"), MsgBoxType.Failure);
                    return false;
                }
                foreach (ProductConfig.CfgDatabaseInfo obj in Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases)
                {
                    DatabaseFunctions.DBConnection con = obj.MainConnection.RuntimeDbInfo;
                    if (con.DatabaseName.Equals(txtDBName.Text, StringComparison.OrdinalIgnoreCase))
                    {
                        if (!obj.MainConnection.DbNameToken.Equals(_dbToken, StringComparison.OrdinalIgnoreCase))
                        {
                            Global.MsgBox(this.ParentForm, Global.GetString("SQLSERVER_DUPLICATE_DATABASE_NAME1"), MsgBoxType.Failure);
                            return false;
                        }
                    }
                }

            }

            // The server and credentials go into Global before the connection test, so they stay
            // there even if the test fails.
            Global.sSqlServer = cbServer.Text;
            Global.sSQLUser = txtName.Text;
            Global.sSQLPass = txtPass.Text;

            // The remaining steps run only when the master connection opens; otherwise the error
            // captured in _dbException is shown.
            if (this.CheckSqlConnection())
            {
				string connectionString = "Data Source=" + cbServer.Text + ";Initial Catalog=" + txtDBName.Text + ";integrated security=sspi;Pooling=True";
				if (rbSQL.Checked)
				{
					connectionString = "Data Source=" + cbServer.Text + ";Initial Catalog=" + txtDBName.Text + ";uid=" + txtName.Text + ";pwd=" + txtPass.Text + ";Pooling=True";
				}
				SC_Trace.Write("Using connection string: {0}", HidePassword(connectionString));
                // The structure type is detected from the database connection. Unknown falls back
                // to the current type.
                ProductConfig.StructureType currentStructure = Config.GetDataStructure(connectionString);
                if (currentStructure == ProductConfig.StructureType.Unknown)
                {
                    SC_Trace.Write("The databases structure type could not be determined, using the current type.");
                    currentStructure = Global.ProductConfig.DataStructureType;
                }

                ProductConfig.CfgDataStructure structure = Global.ProductConfig.DataModel.DataStructures[currentStructure];
				Config.SetVariable("[DBPREFIX]", txtPrefix.Text);
				Config.SetVariable("[DBPOSTFIX]", txtPostfix.Text);
				if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.REPAIR)
				{
					Global.SetALLDBs();
				}

				// The first database of the detected structure gets the entered name and
				// credentials before syncDbs runs.
				structure.Databases[0].MainConnection.RuntimeDbInfo = rbSQL.Checked ? DatabaseFunctions.GetDBConnectionInfo(txtDBName.Text, cbServer.Text, txtName.Text, txtPass.Text) :
					DatabaseFunctions.GetDBConnectionInfo(txtDBName.Text, cbServer.Text);
                Global.syncDbs();

                    // Calling this again rebuilds _connection as the master connection string and
                    // stores it on the structure, after syncDbs has run.
                    CheckSqlConnection();
					DatabaseFunctions.CONNECTION con;
					// Any result other than VALID goes to DisplayDatabaseResults. Finishing stops
					// only when that returns false, so some non-valid results can still proceed.
					if ((con = DatabaseFunctions.ValidDBconnections(structure, GetDBConnectionString())) != DatabaseFunctions.CONNECTION.VALID)
					{
						if (!SourceCode.SetupManager.UI.Common.Database.DisplayDatabaseResults(con, this.ParentForm, GetDBConnectionString()))
						{
							return false;
						}
						
					}

                    // ValidateDialog repeats the connection test and then the name checks for the
                    // current level.
                    if (!ValidateDialog())
                        return false;
                    SourceCodeLog.LogMsg("SQLSERVER", "SQL server set to " + Global.sSqlServer, SourceCodeLog.MSG_ID.INFO);

                    Global.sDbConnectionString = this._connection;

                    // On a rename, the database behind _dbToken gets its master connection string
                    // with "master" replaced by the new name, e.g. "Initial Catalog=master"
                    // becomes "Initial Catalog=Sales". The config variable named by the token is
                    // updated too.
                    if (_dbName.ToLower() != txtDBName.Text.ToLower())
                    {

                        ProductConfig.CfgDatabaseInfo db = structure.Databases[_dbToken];
                        db.MainConnection.RuntimeDbInfo = DatabaseFunctions.GetDBConnectionInfo(db.MainConnection.RuntimeDbInfo.MasterConnectionString.Replace("master", txtDBName.Text));
						SourceCodeLog.LogMsg(this.ToString(), this._dbName + " database info changed", SourceCodeLog.MSG_ID.INFO);
                        _dbName = txtDBName.Text;

						
						Config.SetVariable(_dbToken, txtDBName.Text);
                    }

                    // At STANDARD level the [SETPREFIX]/[SETPOSTFIX] flags record whether a prefix
                    // or postfix was entered; empty values keep the old [DBPREFIX]/[DBPOSTFIX]
                    // from being rewritten here.
                    if (DialogLevel == UILEVEL.STANDARD)
                    {
                            if (string.IsNullOrEmpty(txtPrefix.Text))
                            {
								Config.SetVariable("[SETPREFIX]", "false");
							}
							else
							{
								Config.SetVariable("[SETPREFIX]", "true");
								Config.SetVariable("[DBPREFIX]", txtPrefix.Text);
							}

                            if (string.IsNullOrEmpty(txtPostfix.Text))
                            {
								Config.SetVariable("[SETPOSTFIX]", "false");
							}
							else
							{
								Config.SetVariable("[SETPOSTFIX]", "true");
                                Config.SetVariable("[DBPOSTFIX]", txtPostfix.Text);
							}
                    }
                    // DBConnection points at the committed database by substituting its name for
                    // "master" in the master connection string, or at master when no name is set.
                    if (!string.IsNullOrEmpty(_dbName))
                        DBConnection = DatabaseFunctions.GetDBConnectionInfo(_connection.Replace("master", _dbName));
                    else
                        DBConnection = DatabaseFunctions.GetDBConnectionInfo(_connection);

                    Global.dbCurrentConnection = DatabaseFunctions.GetDBConnectionInfo(_connection);

				// The detected structure type is committed last, after all other state has been
				// written.
				Global.ProductConfig.DataStructureType = currentStructure;
                    return true;


  
            }
            else
            {
				Global.MsgBox(this.ParentForm, _dbException, MsgBoxType.Failure);
                return false;
            }
        }

        #endregion

        #region initialization

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed components are released, and only on an explicit Dispose.
            if( disposing )
            {
            	//dispose managed resources
                if(components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SQLSvrPanel));
            this.lblSN = new System.Windows.Forms.Label();
            this.lblap = new System.Windows.Forms.Label();
            this.lblau = new System.Windows.Forms.Label();
            this.txtSqlServer = new System.Windows.Forms.TextBox();
            this.txtPass = new System.Windows.Forms.TextBox();
            this.rbSQL = new System.Windows.Forms.RadioButton();
            this.lblPass = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.rbWIN = new System.Windows.Forms.RadioButton();
            this.lblServerName = new System.Windows.Forms.Label();
            this.cbServer = new System.Windows.Forms.ComboBox();
            this.btnTest = new ImageButton.ImageButton();
            this.lblDBN = new System.Windows.Forms.Label();
            this.txtDBName = new System.Windows.Forms.TextBox();
            this.lblDBname = new System.Windows.Forms.Label();
            this.txtPrefix = new System.Windows.Forms.TextBox();
            this.lblPreFix = new System.Windows.Forms.Label();
            this.txtPostfix = new System.Windows.Forms.TextBox();
            this.lblPostFix = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.lblTypeName = new System.Windows.Forms.Label();
            this.lblExample = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(22, 25);
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(23, 318);
            this.lblInfo.MaximumSize = new System.Drawing.Size(520, 51);
            this.lblInfo.MinimumSize = new System.Drawing.Size(510, 51);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            // 
            // lblSN
            // 
            this.lblSN.AutoSize = true;
            this.lblSN.BackColor = System.Drawing.Color.Firebrick;
            this.lblSN.Location = new System.Drawing.Point(146, 64);
            this.lblSN.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblSN.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblSN.Name = "lblSN";
            this.lblSN.Size = new System.Drawing.Size(3, 22);
            this.lblSN.TabIndex = 76;
            // 
            // lblap
            // 
            this.lblap.AutoSize = true;
            this.lblap.BackColor = System.Drawing.Color.Firebrick;
            this.lblap.Location = new System.Drawing.Point(146, 261);
            this.lblap.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblap.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblap.Name = "lblap";
            this.lblap.Size = new System.Drawing.Size(3, 22);
            this.lblap.TabIndex = 75;
            // 
            // lblau
            // 
            this.lblau.AutoSize = true;
            this.lblau.BackColor = System.Drawing.Color.Firebrick;
            this.lblau.Location = new System.Drawing.Point(146, 229);
            this.lblau.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblau.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblau.Name = "lblau";
            this.lblau.Size = new System.Drawing.Size(3, 22);
            this.lblau.TabIndex = 74;
            // 
            // txtSqlServer
            // 
            this.txtSqlServer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSqlServer.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtSqlServer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtSqlServer.Location = new System.Drawing.Point(150, 64);
            this.txtSqlServer.Name = "txtSqlServer";
            this.txtSqlServer.Size = new System.Drawing.Size(290, 26);
            this.txtSqlServer.TabIndex = 1;
            this.txtSqlServer.TextChanged += new System.EventHandler(this.TxtSqlServerTextChanged);
            // 
            // txtPass
            // 
            this.txtPass.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPass.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtPass.Location = new System.Drawing.Point(150, 261);
            this.txtPass.Name = "txtPass";
            this.txtPass.PasswordChar = '●';
            this.txtPass.Size = new System.Drawing.Size(372, 26);
            this.txtPass.TabIndex = 6;
            // 
            // rbSQL
            // 
            this.rbSQL.AutoSize = true;
            this.rbSQL.BackColor = System.Drawing.Color.Transparent;
            this.rbSQL.Checked = true;
            this.rbSQL.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbSQL.Font = new System.Drawing.Font("Verdana", 9F);
            this.rbSQL.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.rbSQL.Location = new System.Drawing.Point(25, 203);
            this.rbSQL.Name = "rbSQL";
            this.rbSQL.Size = new System.Drawing.Size(169, 22);
            this.rbSQL.TabIndex = 4;
            this.rbSQL.TabStop = true;
            this.rbSQL.Text = "SQL Authentication";
            this.rbSQL.UseVisualStyleBackColor = false;
            this.rbSQL.CheckedChanged += new System.EventHandler(this.RbSQLCheckedChanged);
            // 
            // lblPass
            // 
            this.lblPass.AutoSize = true;
            this.lblPass.BackColor = System.Drawing.Color.Transparent;
            this.lblPass.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblPass.Location = new System.Drawing.Point(41, 265);
            this.lblPass.Name = "lblPass";
            this.lblPass.Size = new System.Drawing.Size(87, 18);
            this.lblPass.TabIndex = 66;
            this.lblPass.Text = "Password:";
            // 
            // txtName
            // 
            this.txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtName.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtName.Location = new System.Drawing.Point(150, 229);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(372, 26);
            this.txtName.TabIndex = 5;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            this.lblName.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblName.Location = new System.Drawing.Point(41, 233);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(59, 18);
            this.lblName.TabIndex = 63;
            this.lblName.Text = "Name:";
            // 
            // rbWIN
            // 
            this.rbWIN.AutoSize = true;
            this.rbWIN.BackColor = System.Drawing.Color.Transparent;
            this.rbWIN.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbWIN.Font = new System.Drawing.Font("Verdana", 9F);
            this.rbWIN.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.rbWIN.Location = new System.Drawing.Point(25, 181);
            this.rbWIN.Name = "rbWIN";
            this.rbWIN.Size = new System.Drawing.Size(206, 22);
            this.rbWIN.TabIndex = 3;
            this.rbWIN.Text = "Windows Authentication";
            this.rbWIN.UseVisualStyleBackColor = false;
            this.rbWIN.CheckedChanged += new System.EventHandler(this.RbWinCheckedChanged);
            // 
            // lblServerName
            // 
            this.lblServerName.AutoSize = true;
            this.lblServerName.BackColor = System.Drawing.Color.Transparent;
            this.lblServerName.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblServerName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblServerName.Location = new System.Drawing.Point(23, 68);
            this.lblServerName.Name = "lblServerName";
            this.lblServerName.Size = new System.Drawing.Size(99, 18);
            this.lblServerName.TabIndex = 64;
            this.lblServerName.Text = "SQL Server:";
            // 
            // cbServer
            // 
            this.cbServer.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbServer.FormattingEnabled = true;
            this.cbServer.Location = new System.Drawing.Point(150, 64);
            this.cbServer.Name = "cbServer";
            this.cbServer.Size = new System.Drawing.Size(290, 26);
            this.cbServer.Sorted = true;
            this.cbServer.TabIndex = 2;
            this.cbServer.Visible = false;
            this.cbServer.SelectedIndexChanged += new System.EventHandler(this.CbServerSelectedIndexChanged);
            // 
            // btnTest
            // 
            this.btnTest.BackColor = System.Drawing.Color.White;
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
            this.btnTest.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTest.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTest.HasBorder = true;
            this.btnTest.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnTest.Location = new System.Drawing.Point(445, 64);
            this.btnTest.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(77, 22);
            this.btnTest.TabIndex = 2;
            this.btnTest.text = "";
            this.btnTest.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.BtnTestClick);
            // 
            // lblDBN
            // 
            this.lblDBN.AutoSize = true;
            this.lblDBN.BackColor = System.Drawing.Color.Firebrick;
            this.lblDBN.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDBN.Location = new System.Drawing.Point(146, 113);
            this.lblDBN.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblDBN.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblDBN.Name = "lblDBN";
            this.lblDBN.Size = new System.Drawing.Size(3, 22);
            this.lblDBN.TabIndex = 79;
            this.lblDBN.Visible = false;
            // 
            // txtDBName
            // 
            this.txtDBName.BackColor = System.Drawing.Color.White;
            this.txtDBName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtDBName.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtDBName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtDBName.Location = new System.Drawing.Point(150, 113);
            this.txtDBName.Name = "txtDBName";
            this.txtDBName.Size = new System.Drawing.Size(372, 26);
            this.txtDBName.TabIndex = 9;
            // 
            // lblDBname
            // 
            this.lblDBname.AutoSize = true;
            this.lblDBname.BackColor = System.Drawing.Color.Transparent;
            this.lblDBname.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblDBname.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblDBname.Location = new System.Drawing.Point(23, 116);
            this.lblDBname.Name = "lblDBname";
            this.lblDBname.Size = new System.Drawing.Size(127, 18);
            this.lblDBname.TabIndex = 78;
            this.lblDBname.Text = "Database Name";
            this.lblDBname.Visible = false;
            // 
            // txtPrefix
            // 
            this.txtPrefix.BackColor = System.Drawing.Color.White;
            this.txtPrefix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPrefix.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtPrefix.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtPrefix.Location = new System.Drawing.Point(150, 113);
            this.txtPrefix.Name = "txtPrefix";
            this.txtPrefix.Size = new System.Drawing.Size(98, 26);
            this.txtPrefix.TabIndex = 7;
            this.txtPrefix.Visible = false;
            // 
            // lblPreFix
            // 
            this.lblPreFix.AutoSize = true;
            this.lblPreFix.BackColor = System.Drawing.Color.Transparent;
            this.lblPreFix.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblPreFix.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblPreFix.Location = new System.Drawing.Point(23, 116);
            this.lblPreFix.Name = "lblPreFix";
            this.lblPreFix.Size = new System.Drawing.Size(98, 18);
            this.lblPreFix.TabIndex = 81;
            this.lblPreFix.Text = "Name Prefix";
            this.lblPreFix.Visible = false;
            // 
            // txtPostfix
            // 
            this.txtPostfix.BackColor = System.Drawing.Color.White;
            this.txtPostfix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPostfix.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtPostfix.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtPostfix.Location = new System.Drawing.Point(405, 113);
            this.txtPostfix.Name = "txtPostfix";
            this.txtPostfix.Size = new System.Drawing.Size(98, 26);
            this.txtPostfix.TabIndex = 8;
            this.txtPostfix.Visible = false;
            // 
            // lblPostFix
            // 
            this.lblPostFix.AutoSize = true;
            this.lblPostFix.BackColor = System.Drawing.Color.Transparent;
            this.lblPostFix.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblPostFix.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblPostFix.Location = new System.Drawing.Point(287, 117);
            this.lblPostFix.Name = "lblPostFix";
            this.lblPostFix.Size = new System.Drawing.Size(107, 18);
            this.lblPostFix.TabIndex = 83;
            this.lblPostFix.Text = "Name Postfix";
            this.lblPostFix.Visible = false;
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.BackColor = System.Drawing.Color.Transparent;
            this.lblType.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblType.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblType.Location = new System.Drawing.Point(23, 150);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(125, 18);
            this.lblType.TabIndex = 86;
            this.lblType.Text = "Database Type:";
            // 
            // lblTypeName
            // 
            this.lblTypeName.AutoSize = true;
            this.lblTypeName.BackColor = System.Drawing.Color.Transparent;
            this.lblTypeName.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblTypeName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblTypeName.Location = new System.Drawing.Point(149, 150);
            this.lblTypeName.Name = "lblTypeName";
            this.lblTypeName.Size = new System.Drawing.Size(172, 18);
            this.lblTypeName.TabIndex = 87;
            this.lblTypeName.Text = "Host Server Database";
            // 
            // lblExample
            // 
            this.lblExample.AutoSize = true;
            this.lblExample.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.lblExample.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblExample.ForeColor = System.Drawing.Color.DarkGray;
            this.lblExample.Location = new System.Drawing.Point(148, 89);
            this.lblExample.Name = "lblExample";
            this.lblExample.Size = new System.Drawing.Size(155, 17);
            this.lblExample.TabIndex = 88;
            this.lblExample.Text = "Server\\Instance,Port";
            // 
            // SQLSvrPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.lblExample);
            this.Controls.Add(this.lblTypeName);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.txtPostfix);
            this.Controls.Add(this.lblPostFix);
            this.Controls.Add(this.txtPrefix);
            this.Controls.Add(this.lblPreFix);
            this.Controls.Add(this.lblDBN);
            this.Controls.Add(this.txtDBName);
            this.Controls.Add(this.lblDBname);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.lblSN);
            this.Controls.Add(this.lblap);
            this.Controls.Add(this.lblau);
            this.Controls.Add(this.txtPass);
            this.Controls.Add(this.rbSQL);
            this.Controls.Add(this.lblPass);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.rbWIN);
            this.Controls.Add(this.lblServerName);
            this.Controls.Add(this.txtSqlServer);
            this.Controls.Add(this.cbServer);
            this.Name = "SQLSvrPanel";
            this.Load += new System.EventHandler(this.SQLSvrPanelLoad);
            this.Controls.SetChildIndex(this.cbServer, 0);
            this.Controls.SetChildIndex(this.txtSqlServer, 0);
            this.Controls.SetChildIndex(this.lblServerName, 0);
            this.Controls.SetChildIndex(this.rbWIN, 0);
            this.Controls.SetChildIndex(this.lblName, 0);
            this.Controls.SetChildIndex(this.txtName, 0);
            this.Controls.SetChildIndex(this.lblPass, 0);
            this.Controls.SetChildIndex(this.rbSQL, 0);
            this.Controls.SetChildIndex(this.txtPass, 0);
            this.Controls.SetChildIndex(this.lblau, 0);
            this.Controls.SetChildIndex(this.lblap, 0);
            this.Controls.SetChildIndex(this.lblSN, 0);
            this.Controls.SetChildIndex(this.btnTest, 0);
            this.Controls.SetChildIndex(this.lblDBname, 0);
            this.Controls.SetChildIndex(this.txtDBName, 0);
            this.Controls.SetChildIndex(this.lblDBN, 0);
            this.Controls.SetChildIndex(this.lblPreFix, 0);
            this.Controls.SetChildIndex(this.txtPrefix, 0);
            this.Controls.SetChildIndex(this.lblPostFix, 0);
            this.Controls.SetChildIndex(this.txtPostfix, 0);
            this.Controls.SetChildIndex(this.lblType, 0);
            this.Controls.SetChildIndex(this.lblTypeName, 0);
            this.Controls.SetChildIndex(this.lblExample, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion
    }
}
