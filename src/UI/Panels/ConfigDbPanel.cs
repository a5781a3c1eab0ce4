/*
 * Collects the SQL Server host, database name and authentication choice for the installer, checks
 * them against the server and copies the results into shared Config variables and Global fields.
 * The Load handler fills the fields from saved variables, ActivatePanel may call HidePanel or
 * toggle the red required-field markers, and the Test button runs a connection check on demand.
 * FinishPanel runs ValidateDialog, then reads the host database structure and checks locks,
 * licences, permissions and companion components, writing connection strings and host names as it
 * goes. The _connection field carries the generated connection string between these steps, and
 * AcceptSkipPanel lets a failed connection be accepted without the later checks.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using SourceCode.Configuration.Authoring;
using SourceCode.Install.Windows;
using SourceCode.Install.Common.Classes;
using static SourceCode.Install.Common.Classes.ProductConfig;
using System.Security.Cryptography.X509Certificates;
using SourceCode.Install.Common;
using SourceCode.SetupManager.Panels;
using SourceCode.SetupManager.UI.Common;

namespace SourceCode.SetupManager.UI.Panels
{
	/// <summary>
	/// Installer panel for the host server database settings; its base class supplies lblHeading,
	/// lblInfo, the help fields and the ActivatePanel/FinishPanel/HidePanel hooks used here.
	/// </summary>
	public class ConfigDbPanel : ContentBasePanel
	{
		/// <summary>
		/// Set to true only in ValidateDialog, when the user answers Yes to continuing after a
		/// failed connection on an upgrade or add/remove. FinishPanel then returns true straight
		/// after validation, and ActivatePanel resets it to false each time the panel is shown.
		/// </summary>
		public bool AcceptSkipPanel = false;

		private TextBox txtPass;
		private RadioButton rbSQL;
		private Label lblPass;
		private TextBox txtName;
		private Label lblName;
		private RadioButton rbWIN;
		private Label lblDBname;
		private TextBox txtDBname;
		private Label lblHostSQLName;
		private TextBox txtHostSQLName;
		private Label lblHS;
		private Label lblSQL;
		private Label lblap;
		private Label lblau;
		/// <summary>
		/// Public so other code can reach the Test button; its click event is wired to LblTestClick
		/// in InitializeComponent.
		/// </summary>
		public ImageButton.ImageButton btnTest;
		private Label lblExample;
		private readonly string _additionArgs = string.Empty;

		/// <summary>
		/// Last connection string built from the fields; refreshed by CheckSQLConnection and
		/// FinishPanel and read by later steps, so its value depends on which of those ran most
		/// recently.
		/// </summary>
		private string _connection = string.Empty;
		/// <summary>
		/// Error text from the last failed TestServerConnection, appended to the Test button's
		/// failure message.
		/// </summary>
		private string _dbConnectionException = string.Empty;

		public ConfigDbPanel()
		{
			// Builds the child controls and hooks the radio, button and Load events; rbWIN starts
			// checked.
			InitializeComponent();
		}
		/// <summary>
		/// Runs from the Load handler before any saved credentials are applied, so its font, text
		/// and field defaults are in place first. Saved database and server names come from Config
		/// variables; an empty database name gets a fixed default, and a machine outside a domain
		/// starts with SQL authentication selected.
		/// </summary>
		protected override void LocalizePanel()
		{
			string fontType = Global.GetString("FONTTYPE");
			lblName.Font = new Font(fontType, lblName.Font.Size, lblName.Font.Style);
			lblPass.Font = new Font(fontType, lblPass.Font.Size, lblPass.Font.Style);
			rbWIN.Font = new Font(fontType, rbWIN.Font.Size, rbWIN.Font.Style);
			rbSQL.Font = new Font(fontType, rbSQL.Font.Size, rbSQL.Font.Style);
			lblHostSQLName.Font = new Font(fontType, lblHostSQLName.Font.Size, lblHostSQLName.Font.Style);
			lblDBname.Font = new Font(fontType, lblDBname.Font.Size, lblDBname.Font.Style);
			txtDBname.Font = new Font(fontType, txtDBname.Font.Size, txtDBname.Font.Style);
			txtHostSQLName.Font = new Font(fontType, txtHostSQLName.Font.Size, txtHostSQLName.Font.Style);

			lblInfo.Text = Global.GetString("CDB_INFO");
			lblHeading.Text = Global.GetString("CDB_HEADING");
			lblDBname.Text = Global.GetString("CDB_DBNAME");
			lblHostSQLName.Text = Global.GetString("CDB_SQLSERVER");
			lblName.Text = Global.GetString("SQLSERVER_NAME");
			lblPass.Text = Global.GetString("SQLSERVER_PASS");
			rbWIN.Text = Global.GetString("SQLSERVER_WIN");
			rbSQL.Text = Global.GetString("SQLSERVER_SQL");
			txtDBname.Text = Config.GetVariable("[HOSTSERVERDBNAME]");
			txtHostSQLName.Text = Config.GetVariable("[HOSTSERVERDBSQLSERVER]");
			btnTest.text = Global.GetString("BTN_TEST");

			// Only fills the default when no saved name exists, so a value read from Config is
			// never replaced.
			if (string.IsNullOrEmpty(txtDBname.Text))
				txtDBname.Text = "K2";

			// Outside a domain, Windows authentication to a remote server is unlikely to apply, so
			// SQL authentication is preselected; ConfigDbPanelLoad may still change this from the
			// saved connection string.
			if (!Network.IsInDomain())
				rbSQL.Checked = true;

			_helpIndex = Global.GetString("CDB_INDEX");
			_helpTopic = Global.GetString("CDB_HELP");
		}

		/// <summary>
		/// Returns true as soon as one selected component has the Server setup type without the
		/// Client type; components that are both server and client, or not selected, are ignored.
		/// An empty component list gives false.
		/// </summary>
		private bool AreServerComponents()
		{
			foreach (SC_Component cmp in Global.ProductConfig.Components)
			{
				if (AinB(SetupTypes.Server, cmp.SetupType) && !AinB(SetupTypes.Client, cmp.SetupType))
				{
					if (cmp.ComponentSelected)
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Enables or disables the user name and password boxes and shows their labels in the
		/// normal dark colour or a grey one to match.
		/// </summary>
		private void GrpUser(bool bVisible)
		{
			if (bVisible)
			{
				lblName.ForeColor = Color.FromArgb(51, 63, 76);
				lblPass.ForeColor = Color.FromArgb(51, 63, 76);
			}
			else
			{
				lblName.ForeColor = Color.FromArgb(150, 156, 162);
				lblPass.ForeColor = Color.FromArgb(150, 156, 162);
			}
			txtName.Enabled = bVisible;
			txtPass.Enabled = bVisible;
		}

		/// <summary>
		/// Fires on both check and uncheck; acting only when rbSQL becomes unchecked (Windows
		/// chosen) disables the credential fields.
		/// </summary>
		private void RbSQLCheckedChanged(object sender, EventArgs e)
		{
			if (rbSQL.Checked == false) { GrpUser(false); }
		}

		/// <summary>
		/// Counterpart of RbSQLCheckedChanged: when rbWIN becomes unchecked (SQL chosen) the
		/// credential fields are enabled.
		/// </summary>
		private void RbWinCheckedChanged(object sender, EventArgs e)
		{
			if (rbWIN.Checked == false) { GrpUser(true); }
		}

		/// <summary>
		/// Rebuilds _connection from the current fields and tests it with the product's SQL
		/// timeout. On success the string is also published to Global.sDbConnectionString before
		/// the version check, so it stays published even when the version is then rejected.
		/// </summary>
		private bool CheckSQLConnection()
		{
			_connection = GetDBConnectionString();
			DatabaseFunctions dbFunctions = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);
			if (dbFunctions.TestServerConnection(_connection))
			{
				Global.sDbConnectionString = _connection;
				string version = DatabaseFunctions.GetSQLVersion(_connection);
				// Keeps only the first four-part dotted number; for example "9.00.5000.00 extra"
				// becomes "9.00.5000.00". If no such number is found the result is empty and the
				// version check is skipped.
				version = Regex.Match(version, @"\d+\.\d+\.\d+\.\d+").ToString(); //SQL Management function has extra version numbers at the end, remove them.
				if (!string.IsNullOrEmpty(version))
				{
					SC_Trace.Write("Detected SQL version: {0}", version);
					// The major part decides: "9.00.5000.00" splits to "9", which is below 10, so
					// the server is rejected with a message naming the version.
					if (int.Parse(version.Split('.')[0]) < 10)
					{
						Global.MsgBox(ParentForm, string.Format(Global.GetString("SQLSERVER_2005_FAIL"), version), MsgBoxType.Failure);
						return false;
					}
				}
				return true;
			}

			// Only reached when the connection test fails; the stored text is shown by
			// LblTestClick.
			_dbConnectionException = dbFunctions.Dbexception;
			return false;

		}
		/// <summary>
		/// Handler for the Test button. Connections that IsAzure reports as such only get the input
		/// checks of CheckEnteredInformationForAzure; others must pass CheckSQLConnection. For
		/// upgrades and add/remove, the structure read from the database is also validated and
		/// DisplayDatabaseResults decides whether the success message appears.
		/// </summary>
		private void LblTestClick(object sender, EventArgs e)
		{
			if (DatabaseFunctions.IsAzure(GetDBConnectionString(), false))
			{
				string message = string.Empty;
				ProductConfig.StructureType detectedStructure = ProductConfig.StructureType.NotDetected;
				if (!CheckEnteredInformationForAzure(out message, ref detectedStructure))
				{
					Global.MsgBox(ParentForm, message, MsgBoxType.Failure);
					return;
				}
				Global.MsgBox(ParentForm, Global.GetString("SQLSERVER_TESTPASS"), MsgBoxType.Success);
				return;
			}
			else if (!CheckSQLConnection())
			{
				Global.MsgBox(ParentForm, Global.GetString("SQLSERVER_TESTFAIL") + ":" + _dbConnectionException, MsgBoxType.Failure);
				return;
			}

			if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ADD_REMOVE)
			{
				// The structure type is read from the database behind _connection and used as the
				// key into the product's data structure table.
				CfgDataStructure detectedStructure = Global.ProductConfig.DataModel.DataStructures[Config.GetDataStructure(_connection)];
				DatabaseFunctions.CONNECTION result = DatabaseFunctions.ValidDBconnections(detectedStructure, _connection);
				if (Common.Database.DisplayDatabaseResults(result, ParentForm, _connection))
					Global.MsgBox(ParentForm, Global.GetString("SQLSERVER_TESTPASS"), MsgBoxType.Success);
			}
			else
				Global.MsgBox(ParentForm, Global.GetString("SQLSERVER_TESTPASS"), MsgBoxType.Success);
		}
		private bool CheckDatabaseVersion()
		{
			Version version = GetK2Version();
			bool validVersion = false;
			if (version != null)
			{
				SC_Trace.Write("String got version: {0}", version.ToString());
				if (version == new Version("0.0.0.0"))
				{
					SC_Trace.Write("Empty version found, db does not exist.");
					validVersion = true; //this means DB does not exist.
				}

				if (version >= new Version(Global.ProductConfig.MinimumVersion))
					validVersion = true;

				if (DatabaseFunctions.IsAzure(GetDBConnectionString(), false))
					validVersion = true;
			}
			return validVersion;

		}
		/// <summary>
		/// Checks run in a fixed order and the first failure stops with a message: database
		/// version, the product-specific upgrade version, the interim version, the connection for
		/// modeler-only installs, database connections, and the subscription licence count.
		/// </summary>
		private bool ValidateDialog()
		{
			if (!CheckDatabaseVersion())
			{
				Global.MsgBox(ParentForm, "Your database is out of date please update to at least version " + Global.ProductConfig.MinimumVersion, MsgBoxType.Failure);
				return false;
			}

			//minimum SF version to upgrade
			if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2ForSharePoint)))
			{
				// Only applies to the license type compared above; the version is read from the
				// database behind _connection as last built.
				var minVersion = new Version(Global.ProductConfig.MinimumSfVersion);
				var version = DatabaseFunctions.GetSFVersion(_connection, "SF_VERSION");
				if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE && !Global.ProductConfig.Upgrade105bNode)
				{
					Global.MsgBox(ParentForm, string.Format(Global.GetString("SF_WRONG_VERSION"), version, Global.ProductConfig.MinimumSfVersion), MsgBoxType.Failure);
					return false;
				}

				if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE && !Global.ProductConfig.Upgrade467Node && version.Major != 0 && version < minVersion)
				{
					Global.MsgBox(ParentForm, string.Format(Global.GetString("SF_WRONG_VERSION"), version, Global.ProductConfig.MinimumSfVersion), MsgBoxType.Failure);
					return false;
				}
			}


			// Connections that IsAzure accepts pass even when ValidateIntermVersion returns false.
			if (!ValidateIntermVersion() && !DatabaseFunctions.IsAzure(GetDBConnectionString(), false))
			{
				return false;
			}
			// CheckSQLConnection runs only when IsStudioOrVisioOnly is true because of the
			// short-circuit. On upgrade or add/remove the user may accept the failure, which sets
			// AcceptSkipPanel and ends validation with success; for other install types it falls
			// through to the checks below.
			if (IsStudioOrVisioOnly() && !CheckSQLConnection())
			{
				if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ADD_REMOVE)
				{
					DialogResult result = Global.MsgBox(ParentForm, Global.GetString("SQLSERVER_SQLSTUDIOCONTITLE"), Global.GetString("SQLSERVER_STUDIOSQLCONFAIL"), MessageBoxButtons.YesNo);
					if (result == DialogResult.Yes)
					{
						AcceptSkipPanel = true;
						return true;
					}
					return false;
				}
			}
			// CheckSQLConnection always runs here first and refreshes _connection, so the
			// structure check below uses the current fields. The body is skipped only for a failed
			// connection on a LAUNCH_MODELER install.
			if (CheckSQLConnection() || Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.LAUNCH_MODELER)
			{
                // The structure's database connections are checked only when none of these server
                // components is present.
                if (!Global.AnyComponentPresent("SERVER", "SERVER_SF", "SP15_SERVER", "CP_SERVER"))
                {
                    DatabaseFunctions.CONNECTION result = DatabaseFunctions.ValidDBconnections(Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType], _connection);
                    if (!Common.Database.DisplayDatabaseResults(result, ParentForm, _connection))
                    {
                        return false;
                    }
                }
			}
			if (Global.ScenarioHandler.AppArgs != null && Global.ScenarioHandler.AppArgs.Command != CommandSwitch.GenerateSilentXML)
			{
				if (rbSQL.Checked)
				{
					Global.MsgBox(ParentForm, Global.GetString("SQLSERVER_SQLCONFAIL").Replace("[SQLSERVERNAME]", txtHostSQLName.Text).Replace("[USERNAME]", txtName.Text), MsgBoxType.Failure);
				}
				else
				{
					Global.MsgBox(ParentForm, Global.GetString("SQLSERVER_WINCONFAIL").Replace("[SQLSERVERNAME]", txtHostSQLName.Text), MsgBoxType.Failure);
				}
			}

			// Subscription licences are counted only when the license type variable is
			// SUBSCRIPTION and one of these components is present.
			string[] subProduct = new string[] { "SERVER", "MOSS", "WEBDESIGNER", "MOSS2010", "WEBDESIGNER2010", "MOSS2013", "WORKSPACE", "REPORTS" };
			if (Config.GetVariable("[LICENSETYPE]") == "SUBSCRIPTION" && Global.AnyComponentPresent(subProduct))
			{
				if (!global::SourceCode.Install.Common.Classes.SC_Licensing.ValidNumberOfSubscriptionLicenses(Global.SubscriptionLicenseLimit, Global.LicenseFolderPath, Global.sProductType, Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]")))
				{
					Global.MsgBox(ParentForm, Global.GetString("LIC_SUBSCRIPTION_INVALID_CAPTION"), Global.GetString("LIC_SUBSCRIPTION_INVALID"), MessageBoxButtons.OK);
					return false;
				}
			}
            return true;
		}

		/// <summary>
		/// Reads the VERSION value from every database of the current data structure, using each
		/// one's connection string token. Databases reporting exactly the version string below are
		/// collected, but the panel only fails when EnforceDbVersionNode is set; otherwise they are
		/// just traced.
		/// </summary>
		public bool ValidateIntermVersion()
		{
			SC_Trace.Write("Validate interm version");
			List<string> invalidDbs = new List<string>();
			foreach (CfgDatabaseInfo db in Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases)
			{
				Version version = DatabaseFunctions.GetDbVersion(Config.GetVariable(db.MainConnection.ConnectionStringToken), "VERSION");
				if (version != null && version.ToString().Equals("4.10100.1420.0"))
				{
					string dbName = Config.GetVariable(db.MainConnection.DbNameToken);
					SC_Trace.Write("Database in invalid state found: {0}", dbName);
					invalidDbs.Add(dbName);
				}
			}

			if (Global.ProductConfig.EnforceDbVersionNode && invalidDbs.Count > 0)
			{
				Global.MsgBox(ParentForm, string.Format(Global.GetString("INVALIDDBVERSIONDETECTED"), "4.10100.1420.0"), MsgBoxType.Failure);
				return false;
			}
			SC_Trace.Write("Db state valid, EnforceDbVersionNode ={0}", Global.ProductConfig.EnforceDbVersionNode);
			return true;
		}

		/// <summary>
		/// True for LAUNCH_MODELER. On an upgrade a selected server-only component gives false, and
		/// on any install type an installed server-only component gives false; with neither present
		/// the install counts as client-only.
		/// </summary>
		private bool IsStudioOrVisioOnly()
		{
			//end workflow modelling installation
			if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.LAUNCH_MODELER)
				return true;

			if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE)
			{
				foreach (SC_Component cmp in Global.ProductConfig.Components)
				{
					if (AinB(SetupTypes.Server, cmp.SetupType) && !AinB(SetupTypes.Client, cmp.SetupType) && cmp.ComponentSelected)
						return false;
				}
			}

			foreach (SC_Component cmp in Global.ProductConfig.Components)
			{
				if (AinB(SetupTypes.Server, cmp.SetupType) && !AinB(SetupTypes.Client, cmp.SetupType) && cmp.ComponentInstalled)
					return false;
			}

			return true;
		}
		/// <summary>
		/// Load handler. LocalizePanel runs first so that the saved user name and authentication
		/// mode below override its defaults.
		/// </summary>
		private void ConfigDbPanelLoad(object sender, EventArgs e)
		{
			LocalizePanel();
			txtName.Text = Global.sSQLUser;
			// An empty server name falls back to this machine's DNS host name.
			if (string.IsNullOrEmpty(txtHostSQLName.Text))
				txtHostSQLName.Text = Dns.GetHostName();

			// The saved host connection string decides the radio button; with SQL authentication
			// its user name and password are copied into the boxes and Global.bWinAuth records the
			// mode.
			DatabaseFunctions.DBConnection dbInfo = DatabaseFunctions.GetDBConnectionInfo(Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"));
			Global.bWinAuth = dbInfo.WinAuth;
			if (dbInfo.WinAuth)
			{
				rbWIN.Checked = true;
				GrpUser(false);
			}
			else
			{
				rbSQL.Checked = true;
				txtName.Text = dbInfo.Username;
				txtPass.Text = dbInfo.Password;
				GrpUser(true);
			}
		}

		/// <summary>
		/// For the product name checked below, a database that already carries a SharePoint version
		/// at or above the minimum, in a structure other than AppFarmNew, has its variables loaded
		/// and the panel hidden. Otherwise the required-field markers are shown unless this is an
		/// upgrade with no selected server-only component.
		/// </summary>
		public override void ActivatePanel()
		{
			base.ActivatePanel();
			if (Global.ProductConfig.Name.Equals("K2 for SharePoint Application Catalog Deployment"))
			{
				var sharepointVersion = DatabaseFunctions.GetDbVersion(Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"), "SP2013_VERSION");
				// The version is read from the saved host connection string, not from the panel's
				// fields.
				if (sharepointVersion >= new Version(Global.ProductConfig.MinimumSpVersion) && Global.ProductConfig.DataStructureType != ProductConfig.StructureType.AppFarmNew)
				{
					//structure is already deployed.
					Config.GetVarsFromDb(Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"));
					HidePanel("HOSTSERVERDATABASE");
					return;
				}
			}

			if (AreServerComponents() || Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.UPGRADE)
			{
				lblSQL.Visible = true;
				lblHS.Visible = true;
			}
			else
			{
				lblSQL.Visible = false;
				lblHS.Visible = false;
			}
			// Cleared on every activation so an earlier Yes to skipping does not carry over.
			AcceptSkipPanel = false;
		}
		/// <summary>
		/// Returns false to keep the user on the panel. On success it leaves the host connection
		/// string, server name, load-balanced host names and authentication mode in Config and
		/// Global. Some branches return true early: silent XML generation after failed validation,
		/// an accepted skip, or Yes to creating missing databases.
		/// </summary>
		public override bool FinishPanel()
		{
			if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.LICENSE_UPDATE)
			{
				// A license update is refused unless the farm is load balanced both in the
				// database value and in the local boolean variable.
				if (Config.GetVariableFromDb("[ISNLB]").EqualsIgnoreCase("false") || !Config.GetBoolVariable("[ISNLB]"))
				{
					Global.MsgBox(ParentForm, Global.GetString("FARM_CONFIGURE_NOT_ALOWED"), MsgBoxType.Failure);
					return false;
				}
			}

			Global.sSqlServer = txtHostSQLName.Text;
			// During silent XML generation a failed validation is not fatal; the answers are
			// written from the fields without reading a database.
			if (!ValidateDialog())
			{
				if (Global.ScenarioHandler.AppArgs != null && Global.ScenarioHandler.AppArgs.Command == CommandSwitch.GenerateSilentXML)
				{
					SetSilentNoDbProperties();
					return true;
				}
				return false;
			}

			if (AcceptSkipPanel)
				return true;

			// Rebuilt here because ValidateDialog may have skipped every connection test, leaving
			// _connection stale.
			_connection = GetDBConnectionString();

			if (Global.ProductConfig.BlackpearlLicense && !Global.IsDBVersionAllowed(_connection))
			{
				Global.MsgBox(null, Global.GetString("BP_RC_UPGRADE_HEADER"), Global.GetString("BP_RC_WRONG_UPGRADE"), MessageBoxButtons.OK);
				return false;
			}

			Version sharePointVersion = DatabaseFunctions.GetDbVersion(_connection, "SP2013_VERSION");
			//Only do this check if we are upgrading the SP2013 farm.
			if (Global.ProductConfig.Name.Equals("K2 for SharePoint Application Catalog Deployment"))
			{
				// Requires an exact version match, not a minimum, for that product; connections
				// that IsAzure accepts skip the check.
				if (!sharePointVersion.Equals(new Version(Global.ProductConfig.MinimumSpVersion)) && !DatabaseFunctions.IsAzure(GetDBConnectionString(), false))
				{
					Global.MsgBox(ParentForm, "The K2 server has not yet been updated with K2 for SharePoint, run the K2 for SharePoint Installer first and then try again.", MsgBoxType.Failure);
					return false;
				}
			}

			SC_Trace.Write("Connection to server: {0}, database: {1}", txtHostSQLName.Text, txtDBname.Text);
			// Assigns Global.bDBInfoChanged and the local in one step; true when the entered
			// connection differs from the stored one for the current structure.
			bool hasDbInfoChanged = Global.bDBInfoChanged = _connection != Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].ConnectionString;
			SC_Trace.Write("DB info changed: {0}", Global.bDBInfoChanged);
			// PREPARE installs skip everything that reads the host database.
			if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.PREPARE)
			{
				// When the target is not recognised as a host server database the panel fails,
				// except during silent XML generation, where it continues to the settings below.
				if (DatabaseFunctions.IsHostServerDatabase(_connection))
				{
					// A lock recorded by another machine's running install stops the panel;
					// CheckInstallRunning has already shown the message.
					bool busy = CheckInstallRunning(_connection);
					if (busy)
						return false;

					Config.SetVariable("[HOSTSERVERDBNAME]", txtDBname.Text);

					Global.bUpdatesilentXmlDictionary = false;
					// The structure type must be set from the database before GetVarsFromDb,
					// because the loop below looks up databases by that type.
					Global.ProductConfig.DataStructureType = Config.GetDataStructure(_connection);
					SC_Trace.Write("Loaded DB structure from database: {0}", Global.ProductConfig.DataStructureType);

					Config.GetVarsFromDb(_connection);


					//check if databases all exist
					string dbNotFounds = string.Empty;
					DatabaseFunctions databaseFunctions = new DatabaseFunctions();
					// Only when the connection changed: each database in the structure gets a
					// connection string built from the new server and credentials. Both outcomes
					// store the same server and string; a failed test only records the name when
					// the database has an AltGuid. For example, two unreachable databases give
					// "-A\n-B\n".
					if (hasDbInfoChanged)
					{
						SC_Trace.Write("DB Info changed, updating connection strings to point to new database.");
						//this sets the connection strings to reflect the correct database names, mainly for Enterprise and DW structures.
						CfgDataStructure structure = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
						foreach (CfgDatabaseInfo db in structure.Databases)
						{
							var dbName = Config.GetVariable(db.MainConnection.DbNameToken);
							var connStr = GetDBConnectionString(dbName);
							Config.SetVariable(db.MainConnection.ConnectionStringToken, connStr);
							if (databaseFunctions.TestDBConnection(dbName, connStr))
							{
								Config.SetVariable(db.MainConnection.ServerToken, txtHostSQLName.Text);
								Config.SetVariable(db.MainConnection.ConnectionStringToken, connStr);
							}
							else
							{
								Config.SetVariable(db.MainConnection.ServerToken, txtHostSQLName.Text);
								Config.SetVariable(db.MainConnection.ConnectionStringToken, connStr);
								if (!string.IsNullOrEmpty(db.AltGuid))
									dbNotFounds = dbNotFounds + "-" + dbName + "\n";
							}
						}
					}

					if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.LICENSE_UPDATE)
					{
						// On a license update with SERVER present and a connection that IsAzure
						// accepts, the encryption certificate named by the stored thumbprint must
						// be in the local machine store and pass IsValidEncryptionCert.
						if (Global.AnyComponentPresent("SERVER") && DatabaseFunctions.IsAzure(GetDBConnectionString(), false))
						{
							var thumprint = Config.GetVariable("[AZURE_THUMBPRINT]");
							var cert = Certificates.FindCertificate(thumprint, StoreLocation.LocalMachine);
							if (cert == null)
							{
								Global.MsgBox(ParentForm, "Encryption certificate not found", "Could not find certificate for encryption, ensure the certificate selected on the first node is present in the Local Machine\\Personal store on this server.", MessageBoxButtons.OK);
								return false;
							}
							else
							{
								string errorMessage;
								if (!Certificates.IsValidEncryptionCert(cert, out errorMessage))
								{
									Global.MsgBox(ParentForm, "Current encryption certificate is not valid for encryption: " + errorMessage, MsgBoxType.Failure);
									return false;
								}
							}
						}
					}



					// Yes returns true at once, so the database list sync and every later step,
					// including writing the host connection string, do not run on that path.
					if (!string.IsNullOrEmpty(dbNotFounds))
					{
						var msg = string.Format("The following databases could not be reached on the server {0}: \n\n{1}\n\nDo you wish to continue and create these databases?", txtHostSQLName.Text, dbNotFounds);
						DialogResult rslt = Global.MsgBox(ParentForm, "Databases not found", msg, MessageBoxButtons.YesNo);
						if (rslt == DialogResult.Yes)
						{
							return true;
						}
						return false;
					}

					Config.GetDbListEx();

					Global.syncDbs();
					// Turned off above while database variables were reloaded and turned back on
					// once syncDbs has run.
					Global.bUpdatesilentXmlDictionary = true;
				}
				else
				{
					if (Global.ScenarioHandler.AppArgs == null || Global.ScenarioHandler.AppArgs.Command != CommandSwitch.GenerateSilentXML)
					{
						Global.MsgBox(ParentForm, Global.GetString("SQLSERVER_TYPE_TESTFAIL"), MsgBoxType.Failure);
						return false;
					}

				}
			}

			Global.sSQLUser = txtName.Text;
			Config.SetVariable("[HOSTSERVERCONNECTIONSTRING]", _connection);
			Config.SetVariable("[HOSTSERVERDBNAME]", txtDBname.Text);
			SourceCodeLog.LogMsg(ToString(), "Host Server database found");
			// If MachineKey was already set, don't overwrite it because we'll use what's in the DB (although specified by user) for selling purpose.
			string machineKey = Config.GetVariable("[MACHINEKEY]");

			// In a server farm with SERVER selected, the host names are set to this machine while
			// the machine key is written back unchanged.
			if (Global.bServerFarm && Global.ProductConfig.GetComponent("SERVER").ComponentSelected)
			{
				Config.SetVariable("[HOSTSERVERNAME]", Environment.MachineName);
				Config.SetVariable("[HOSTSERVERFQDN]", string.Format("{0}.{1}", Environment.MachineName, Config.GetVariable("[FQDN]")));
				Config.SetVariable("[MACHINEKEY]", machineKey);
			}
			// Captured after the farm override so it can be written back at the end of the license
			// block when SERVER is already installed.
			var hostserverName = Config.GetVariable("[HOSTSERVERNAME]");

			// License type checks are skipped for the three license types named here. For others,
			// a selected component of category 1 is rejected unless the type is ENTERPRISE, the
			// product type without spaces matches the fixed name, it is a license update, a
			// Partner license, or SERVER is already installed.
			if (!Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2ForSharePoint))
				&& !Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2ForPowerPlatfromWorkflow))
				&& !Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2ForPowerPlatformWorkflow)))
			{
				Global.SetLicenseType(Config.GetVariable("[LICENSETYPE]"));
				if ((!Config.GetVariable("[LICENSETYPE]").Equals("ENTERPRISE") && !Global.sProductType.Replace(" ", "").Equals("K2BLACKPEARL", StringComparison.OrdinalIgnoreCase)) &&
					!Global.bLicenseUpdate && Global.liccenseType != LicenseType.Partner && !Global.ProductConfig.GetComponent("SERVER").ComponentInstalled)
				{
					foreach (SC_Component cmp in Global.ProductConfig.Components)
					{
						if (cmp.ComponentSelected)
						{
							if (cmp.ComponentCategory.Equals(1))
							{
								SourceCodeLog.LogMsg(ToString(), Global.GetString("LIC_WRONGTYPEE"));
								Global.MsgBox(ParentForm, Global.GetString("LIC_WRONGTYPEE"), MsgBoxType.Failure);
								return false;
							}
						}
					}
				}
			}

			//Reset variable to "proper" computer name
			if (Global.ProductConfig.GetComponent("SERVER").ComponentInstalled)
				Config.SetVariable("[HOSTSERVERNAME]", hostserverName);

			//See if "we" have the permissions to create a DB, without being an SQL admin, ONLY run if creating DB!
			SC_Component sPortalCmp = Global.ProductConfig.GetComponent("SERVER");
			// Products without a WORKSPACE component fall back to RWS for the permission checks.
			SC_Component sWorkCmp = Global.ProductConfig.GetComponent("WORKSPACE");
			if (sWorkCmp == null)
				sWorkCmp = Global.ProductConfig.GetComponent("RWS");
			// Swapping this text for master only takes effect when the connection string contains
			// it exactly; otherwise the permission tests run against the string unchanged.
			string strDB = "Initial Catalog=" + txtDBname.Text;

			// Server roles are tested only when SERVER or the workspace component is selected but
			// not yet installed, which is when databases will be created: securityadmin first,
			// then dbcreator.
			if ((!sPortalCmp.ComponentInstalled && sPortalCmp.ComponentSelected) || (!sWorkCmp.ComponentInstalled && sWorkCmp.ComponentSelected))
			{
				if (!DatabaseFunctions.TestServerPermissions(_connection.Replace(strDB, "Initial Catalog=master"), "securityadmin"))
				{
					Global.MsgBox(ParentForm, Global.GetString("SQLSERVER_SECURITY_TESTFAIL") + ": " + Global.GetString("SECURITY_ADMIN_ERROR"), MsgBoxType.Failure);
					return false;
				}
			}
			if ((!sPortalCmp.ComponentInstalled && sPortalCmp.ComponentSelected) || (!sWorkCmp.ComponentInstalled && sWorkCmp.ComponentSelected))
			{
				if (!DatabaseFunctions.TestServerPermissions(_connection.Replace(strDB, "Initial Catalog=master"), "dbcreator"))
				{
					Global.MsgBox(ParentForm, Global.GetString("SQLSERVER_CREATOR_TESTFAIL") + ": " + Global.GetString("DATABASE_CREATOR_ERROR"), MsgBoxType.Failure);
					return false;
				}
			}

			Global.sHostServerDbConnectionString = _connection;
			Config.SetVariable("[HOSTSERVERDBSQLSERVER]", txtHostSQLName.Text);

			// When the farm is not load balanced, or the flag is empty, the load-balanced name is
			// the host name; for example ISNLB "" and host HOST1 give HOST1.
			if (Config.GetVariable("[ISNLB]").ToLower() == "false" || string.IsNullOrEmpty(Config.GetVariable("[ISNLB]")))
				Config.SetVariable("[LBHOSTSERVERNAME]", Config.GetVariable("[HOSTSERVERNAME]"));
			if (string.IsNullOrEmpty(Config.GetVariable("[LBHOSTSERVERNAME]")))
				Config.SetVariable("[LBHOSTSERVERNAME]", Config.GetVariable("[HOSTSERVERNAME]"));

			Global.sDbConnectionString = _connection;

			if (string.IsNullOrEmpty(Config.GetVariable("[LBHOSTSERVERNAME]").Trim()))
			{
				Global.sHostServer = Config.GetVariable("[HOSTSERVERNAME]");
				Config.SetVariable("[LBHOSTSERVERNAME]", Global.sHostServer);
			}
			// Host and workflow connection strings are filled from variables only the first time;
			// an existing value is kept.
			if (string.IsNullOrEmpty(Config.GetVariable("[K2HOSTCONNECTIONSTRING]")))
			{
				Config.SetVariable("[K2HOSTCONNECTIONSTRING]", Config.ReplaceVars("Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;Host=[LBHOSTSERVERNAME];Port=[HOSTSERVERPORT]"));
				Config.SetVariable("[K2WFCONNECTIONSTRING]", Config.ReplaceVars("Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;Host=[LBHOSTSERVERNAME];Port=[WORKFLOWSERVERPORT]"));
			}

			// For a load-balanced farm the FQDN is the load-balanced name as entered; otherwise it
			// is built from host and domain, for example HOST1 and example.local give
			// HOST1.example.local.
			if (Config.GetVariable("[ISNLB]").Equals("true", StringComparison.OrdinalIgnoreCase))
			{
				Config.SetVariable("[LBHOSTSERVERFQDN]", Config.GetVariable("[LBHOSTSERVERNAME]"));
			}
			else
			{
				Config.SetVariable("[LBHOSTSERVERFQDN]", Config.GetVariable("[HOSTSERVERNAME]") + "." + Config.GetVariable("[FQDN]"));
			}

			//Setup DB connection type authentication
			Global.bWinAuth = rbWIN.Checked;

			#region SharePoint related.
			// Everything below only checks companion components; no further variables are written.
			SC_Trace.Write("Web, Selected: {0} Installed: {1}", Global.ProductConfig.GetComponent("WEB_SF").ComponentSelected, Global.ProductConfig.GetComponent("WEB_SF").ComponentInstalled);
			var webSfCmp = Global.ProductConfig.GetComponent("WEB_SF");
			var runtimeSfCmp = Global.ProductConfig.GetComponent("RUNTIME_SF");
			var clientSfCmp = Global.ProductConfig.GetComponent("CLIENT_SF");
			var spSfCmp = Global.ProductConfig.GetComponent("SHAREPOINT_SF");

			//if SF Site was not detected, only show the error in this case if users is installing clients only, else we want to continue troubleshooting via webform
			if (!(webSfCmp.ComponentSelected || webSfCmp.ComponentInstalled || runtimeSfCmp.ComponentSelected || runtimeSfCmp.ComponentInstalled))
			{
				SC_Trace.Write("SP, Selected: {0} Installed: {1}", spSfCmp.ComponentSelected, spSfCmp.ComponentInstalled);
				SC_Trace.Write("Client, Selected: {0} Installed: {1}", clientSfCmp.ComponentSelected, clientSfCmp.ComponentInstalled);
				// Applies only when neither the web nor the runtime component is selected or
				// installed; selecting the client or SharePoint component then requires a designer
				// or runtime web server URL, and the message lists which of the two is selected.
				if ((clientSfCmp.ComponentSelected && !clientSfCmp.ComponentInstalled) || (spSfCmp.ComponentSelected && !spSfCmp.ComponentInstalled))
				{
					SC_Trace.Write("Designer: {0}", Config.GetVariable("[SF_WEBSERVER]"));
					SC_Trace.Write("Runtime: {0}", Config.GetVariable("[RUNTIME_WEBSERVER]"));
					if (string.IsNullOrEmpty(Config.GetVariable("[SF_WEBSERVER]")) && string.IsNullOrEmpty(Config.GetVariable("[RUNTIME_WEBSERVER]")))
					{
						string msg = Global.GetString("SF_SITE_URL_NOT_FOUND") + "\n\n";
						if (clientSfCmp.ComponentSelected)
							msg += "\t" + clientSfCmp.Name + "\n";
						if (spSfCmp.ComponentSelected)
							msg += "\t" + spSfCmp.Name;

						Global.MsgBox(ParentForm, msg, MsgBoxType.Failure);
						return false;
					}
				}

			}
			#endregion

			// When either web component is present, the host database must already hold at least
			// one claims issuer; silent XML generation skips the query.
			if (webSfCmp.ComponentPresent || runtimeSfCmp.ComponentPresent)
			{
				if (Global.ScenarioHandler.AppArgs == null || (Global.ScenarioHandler.AppArgs != null && Global.ScenarioHandler.AppArgs.Command != CommandSwitch.GenerateSilentXML))
				{
					//Verify that claims issuers are configured
					var sqlExecuter = new SQLExecuter();
					try
					{
						// An empty Name result and any exception both end in the same failure
						// message; the exception is only traced.
						if (string.IsNullOrEmpty(sqlExecuter.ExecuteSQLScriptWithOutput("SELECT Name FROM [Identity].[ClaimIssuer]", Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"), "Name")))
						{
							Global.MsgBox(ParentForm, "No valid claims issuers found. Ensure that K2 Workspace 4.6.7 or higher is installed in the K2 environment.", MsgBoxType.Failure);
							return false;
						}
					}
					catch (Exception ex)
					{
						SC_Trace.Write("Exception while checking issuers: {0}", ex.ToString());
						Global.MsgBox(ParentForm, "No valid claims issuers found. Ensure that K2 Workspace 4.6.7 or higher is installed in the K2 environment.", MsgBoxType.Failure);
						return false;
					}
				}
				else
				{
					SC_Trace.Write("Silent xml generation selected, skip check for workspace issuer");
				}
			}

			//CRM 2011 integration requires the server to run in .NET 4.0 mode
			if (Global.ProductConfig.GetComponent("SERVER").ComponentPresent && Config.GetVariable("[CRMVERSION]") == "CRM 2011" && !Global.Net4)
			{
				// Reached only when SERVER is present, the CRM version variable is "CRM 2011" and
				// Global.Net4 is false.
				Global.MsgBox(ParentForm, "CRM 2011 has been detected in the environment.  CRM 2011 integration requires the K2 server to run in Microsoft .NET Framework 4.0 mode but this server does not support it. Upgrade the Microsoft .NET Framework version to at least 4.0 to continue.", MsgBoxType.Failure);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Attempts to get a connection string for the entered database.
		/// </summary>
		private string GetDBConnectionString(string dbName = "")
		{
			// An empty dbName means the database name box is used; Windows authentication omits
			// the user name and password.
			if (!rbSQL.Checked)
				return DatabaseFunctions.GenerateConnectionString(txtHostSQLName.Text, dbName == string.Empty ? txtDBname.Text : dbName);
			return DatabaseFunctions.GenerateConnectionString(txtHostSQLName.Text, dbName == string.Empty ? txtDBname.Text : dbName, txtName.Text, txtPass.Text);
		}

		/// <summary>
		/// Builds a server-level string with no database, used to probe the server itself.
		/// </summary>
		private string GetSQLServerConnectionString()
		{
			if (!rbSQL.Checked)
				return DatabaseFunctions.GenerateConnectionString(txtHostSQLName.Text);
			return DatabaseFunctions.GenerateConnectionString(txtHostSQLName.Text, txtName.Text, txtPass.Text);
		}

		/// <summary>
		/// Checks some of the entered information to determine if it's for an Azure database or a Non-Azure database.
		/// </summary>
		private bool CheckEnteredInformationForAzure(out string errorMessage, ref ProductConfig.StructureType detectedDatabaseStructure)
		{
			// Only the field checks of ValidateDialog(out) run; no connection is opened before the
			// IsAzure call.
			string errorMessage_internal = string.Empty;
			//First check the integrity of the entered information to make sure there are no missing elements.
			if (!ValidateDialog(out errorMessage_internal))
			{
				errorMessage = errorMessage_internal;
				return false;
			}

			if (DatabaseFunctions.IsAzure(GetDBConnectionString(), false))
			{
				detectedDatabaseStructure = ProductConfig.StructureType.Azure;
			}
			else
			{
				//Further check to see if we really aren't able to find the Azure SQL server.
				if (DatabaseFunctions.TestConnection(GetSQLServerConnectionString()))
				{
					detectedDatabaseStructure = ProductConfig.StructureType.Azure;
				}
			}

			errorMessage = string.Empty;
			return true;
		}

		/// <summary>
		/// Field checks in order, each focusing the offending box: empty name, more than 128
		/// characters, the name master in any case, a reserved character, then an empty user name
		/// or password with SQL authentication. Both credential failures use the same message.
		/// </summary>
		private bool ValidateDialog(out string errorMessage)
		{
			if (string.IsNullOrEmpty(txtDBname.Text.Trim()))
			{
				errorMessage = Global.GetString("SQLSERVER_EMPTY_DATABASE_NAME");
				txtDBname.Focus();
				return false;
			}
			if (txtDBname.Text.Length > 128)
			{
				errorMessage = Global.GetString("SQLSERVER_INVALIDLENGTH");
				txtDBname.Focus();
				return false;
			}

			if (txtDBname.Text.Equals("master", StringComparison.OrdinalIgnoreCase))
			{
				errorMessage = Global.GetString("SQLSERVER_INVALIDMASTER");
				txtDBname.Focus();
				return false;
			}

			if (HasInvalidChars(txtDBname.Text))
			{
				errorMessage = Global.GetString("SQLSERVER_INVALIDCHAR");
				txtDBname.Focus();
				return false;
			}

			if (rbSQL.Checked)
			{
				if (string.IsNullOrEmpty(txtName.Text.Trim()))
				{
					errorMessage = Global.GetString("SQLSERVER_SQLCONFAIL").Replace("[SQLSERVERNAME]", txtHostSQLName.Text).Replace("[USERNAME]", txtName.Text);
					txtName.Focus();
					return false;
				}
				if (string.IsNullOrEmpty(txtPass.Text.Trim()))
				{
					errorMessage = Global.GetString("SQLSERVER_SQLCONFAIL").Replace("[SQLSERVERNAME]", txtHostSQLName.Text).Replace("[USERNAME]", txtName.Text);
					txtPass.Focus();
					return false;
				}
			}
			errorMessage = string.Empty;
			return true;
		}

		/// <summary>
		/// True when any listed character appears; for example "Sales;DB" fails on the semicolon,
		/// while spaces and hyphens pass.
		/// </summary>
		private bool HasInvalidChars(string str)
		{
			string[] invalidChars = { "\"", ";", "\\", "/", ":", "*", "?", "<", ">", "|", "&", "'", "=", "," };
			foreach (string invalidChar in invalidChars)
			{
				if (str.Contains(invalidChar))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Checks the database to see if there is an installation already running
		/// </summary>
		private bool CheckInstallRunning(string connectionString)
		{
			// Returns true when at least one component lock is held, after showing one message
			// listing every busy component; the IgnoreDistributedLocks setting disables the check.
			SC_Trace.WriteIndent("Start CheckInstallRunning");
			bool result = false;

			if (!Global.ProductConfig.IgnoreDistributedLocks)
			{
				//key value pair:
				//key: component name
				//value: component lock variable name. 
				//this is being used as key to retrieve variable value, to get machine name where running install.
				Dictionary<string, string> busyComponentVarList = new Dictionary<string, string>()
				{
					{"SERVER", "[SERVER_BUSY]"},
					{"WORKSPACE", "[WORKSPACE_BUSY]"}
				};
				string errorMessage = string.Empty;
				foreach (KeyValuePair<string, string> component in busyComponentVarList)
				{
					string busyInfo;
					if (ComponentBusy(component.Key, component.Value, connectionString, out busyInfo))
					{
						SC_Trace.Write("Add {0} to busy list", component.Key);
						// The lock value is pipe-separated and its first part is shown as the
						// machine running the install.
						string[] info = busyInfo.Split(new[] { '|' });
						SC_Trace.Write(busyInfo);
						errorMessage += "\n\t" + Global.ProductConfig.GetComponent(component.Key).Name + " on machine: " + info[0] + "\n";
					}
				}

				if (!string.IsNullOrEmpty(errorMessage))
				{
					errorMessage = Global.GetString("INSTALL_BUSY") + errorMessage;
					Global.MsgBox(ParentForm, "Distributed install in progress", errorMessage, MessageBoxButtons.OK,
						MsgBoxType.Failure, true, string.Empty);
					result = true;
				}
			}
			else
			{
				SC_Trace.Write("Distributed install locks set to ignore");
			}

			SC_Trace.WriteUnindent("End CheckInstallRunning, result: {0}", result);
			return result;
		}

		/// <summary>
		/// Checks the component to see if a lock is present and returns it.
		/// </summary>
		/// <param name="busyInfo">Returns the lock information</param>
		private bool ComponentBusy(string componentName, string busyVariable, string connectionString, out string busyInfo)
		{
			// busyInfo stays empty when the component is not present, so callers read it only
			// after a true result.
			busyInfo = string.Empty;
			SC_Trace.Write("Check component busy: {0}", componentName);
			if (Global.AnyComponentPresent(componentName))
			{
				return global::SourceCode.Configuration.Authoring.Common.ComponentBusy(busyVariable, connectionString, out busyInfo);
			}
			else
			{
				SC_Trace.Write("Component: {0} not present, skip busy check", componentName);
				return false;
			}
		}
		/// <summary>
		/// Writes the answers into Config without any database access, for silent XML generation
		/// after validation failed. The connection string is formatted from the fields; the Windows
		/// form ignores the user name and password. Host name variables are set when SERVER is
		/// present, whether or not it is selected.
		/// </summary>
		private void SetSilentNoDbProperties()
		{
			//generate the connection string
			string dbConnectionString = "Data Source={0};Initial Catalog={1};integrated security=sspi;Pooling=True";
			if (rbSQL.Checked)
			{
				dbConnectionString = "Data Source={0};Initial Catalog={1};uid={2};pwd={3};Pooling=True";
			}

			// For example server S1, database DB1, user u and password p give "Data
			// Source=S1;Initial Catalog=DB1;uid=u;pwd=p;Pooling=True".
			var connectionString = string.Format(dbConnectionString, txtHostSQLName.Text, txtDBname.Text, txtName.Text, txtPass.Text);
			Config.SetVariable("[HOSTSERVERCONNECTIONSTRING]", connectionString);

			Config.SetVariable("[HOSTSERVERDBNAME]", txtDBname.Text);
			SourceCodeLog.LogMsg(ToString(), "Host Server database found");
			// If MachineKey was already set, don't overwrite it because we'll use what's in the DB (although specified by user) for selling purpose.
			string machineKey = Config.GetVariable("[MACHINEKEY]");

			if (Global.bServerFarm && Global.ProductConfig.GetComponent("SERVER").ComponentPresent)
			{
				Config.SetVariable("[HOSTSERVERNAME]", Environment.MachineName);
				Config.SetVariable("[HOSTSERVERFQDN]", string.Format("{0}.{1}", Environment.MachineName, Config.GetVariable("[FQDN]")));
				Config.SetVariable("[MACHINEKEY]", machineKey);
			}

			if (Global.ProductConfig.GetComponent("SERVER").ComponentPresent)
			{
				// Uses _connection as it stands, which is the last string built by
				// CheckSQLConnection, not the one written above.
				Global.sHostServerDbConnectionString = _connection;
				Config.SetVariable("[HOSTSERVERDBSQLSERVER]", txtHostSQLName.Text);

				if (Config.GetVariable("[ISNLB]").ToLower() == "false" || string.IsNullOrEmpty(Config.GetVariable("[ISNLB]")))
					Config.SetVariable("[LBHOSTSERVERNAME]", Config.GetVariable("[HOSTSERVERNAME]"));
				if (string.IsNullOrEmpty(Config.GetVariable("[LBHOSTSERVERNAME]")))
					Config.SetVariable("[LBHOSTSERVERNAME]", Config.GetVariable("[HOSTSERVERNAME]"));

				Global.sDbConnectionString = _connection;

				if (string.IsNullOrEmpty(Config.GetVariable("[LBHOSTSERVERNAME]").Trim()))
				{
					Global.sHostServer = Config.GetVariable("[HOSTSERVERNAME]");
					Config.SetVariable("[LBHOSTSERVERNAME]", Global.sHostServer);
				}
				if (string.IsNullOrEmpty(Config.GetVariable("[K2HOSTCONNECTIONSTRING]")))
				{
					Config.SetVariable("[K2HOSTCONNECTIONSTRING]", Config.ReplaceVars("Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;Host=[LBHOSTSERVERNAME];Port=[HOSTSERVERPORT]"));
					Config.SetVariable("[K2WFCONNECTIONSTRING]", Config.ReplaceVars("Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;Host=[LBHOSTSERVERNAME];Port=[WORKFLOWSERVERPORT]"));
				}

				if (Config.GetVariable("[ISNLB]").Equals("true", StringComparison.OrdinalIgnoreCase))
				{
					Config.SetVariable("[LBHOSTSERVERFQDN]", Config.GetVariable("[LBHOSTSERVERNAME]"));
				}
				else
				{
					Config.SetVariable("[LBHOSTSERVERFQDN]", Config.GetVariable("[HOSTSERVERNAME]") + "." + Config.GetVariable("[FQDN]"));
				}
			}
		}

		/// <summary>
		/// Flag test: true when every bit set in a is also set in b, so Server in Server|Client
		/// passes while Client in Server fails.
		/// </summary>
		private bool AinB(SetupTypes a, SetupTypes b)
		{
			if (a.GetType() != b.GetType())
				return false;

			return (a & b) == a;
		}
		#region Dispose code
		/// <summary>
		/// Designer container for components; stays null here unless the designer adds one, and
		/// Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Releases the container and then the base panel's resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Designer Code
		/// <summary>
		/// Designer layout; it also wires the radio buttons' CheckedChanged handlers, the Test
		/// button click to LblTestClick and Load to ConfigDbPanelLoad, and starts with Windows
		/// authentication checked.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigDbPanel));
			this.txtPass = new System.Windows.Forms.TextBox();
			this.rbSQL = new System.Windows.Forms.RadioButton();
			this.lblPass = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblName = new System.Windows.Forms.Label();
			this.rbWIN = new System.Windows.Forms.RadioButton();
			this.lblDBname = new System.Windows.Forms.Label();
			this.txtDBname = new System.Windows.Forms.TextBox();
			this.lblHostSQLName = new System.Windows.Forms.Label();
			this.txtHostSQLName = new System.Windows.Forms.TextBox();
			this.lblHS = new System.Windows.Forms.Label();
			this.lblSQL = new System.Windows.Forms.Label();
			this.lblap = new System.Windows.Forms.Label();
			this.lblau = new System.Windows.Forms.Label();
			this.btnTest = new ImageButton.ImageButton();
			this.lblExample = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblHeading
			// 
			this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
			this.lblHeading.Location = new System.Drawing.Point(21, 24);
			// 
			// lblInfo
			// 
			this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblInfo.Location = new System.Drawing.Point(22, 318);
			this.lblInfo.MaximumSize = new System.Drawing.Size(0, 0);
			this.lblInfo.MinimumSize = new System.Drawing.Size(0, 0);
			this.lblInfo.Size = new System.Drawing.Size(510, 51);
			// 
			// txtPass
			// 
			this.txtPass.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtPass.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.txtPass.Location = new System.Drawing.Point(190, 233);
			this.txtPass.Name = "txtPass";
			this.txtPass.PasswordChar = '●';
			this.txtPass.Size = new System.Drawing.Size(333, 22);
			this.txtPass.TabIndex = 6;
			// 
			// rbSQL
			// 
			this.rbSQL.AutoSize = true;
			this.rbSQL.BackColor = System.Drawing.Color.Transparent;
			this.rbSQL.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbSQL.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbSQL.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.rbSQL.Location = new System.Drawing.Point(25, 176);
			this.rbSQL.Name = "rbSQL";
			this.rbSQL.Size = new System.Drawing.Size(144, 18);
			this.rbSQL.TabIndex = 4;
			this.rbSQL.Text = "SQL Authentication";
			this.rbSQL.UseVisualStyleBackColor = false;
			this.rbSQL.CheckedChanged += new System.EventHandler(this.RbSQLCheckedChanged);
			// 
			// lblPass
			// 
			this.lblPass.AutoSize = true;
			this.lblPass.BackColor = System.Drawing.Color.Transparent;
			this.lblPass.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblPass.Location = new System.Drawing.Point(22, 235);
			this.lblPass.Name = "lblPass";
			this.lblPass.Size = new System.Drawing.Size(69, 14);
			this.lblPass.TabIndex = 38;
			this.lblPass.Text = "Password";
			// 
			// txtName
			// 
			this.txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtName.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.txtName.Location = new System.Drawing.Point(190, 201);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(333, 22);
			this.txtName.TabIndex = 5;
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.BackColor = System.Drawing.Color.Transparent;
			this.lblName.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblName.Location = new System.Drawing.Point(22, 203);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(43, 14);
			this.lblName.TabIndex = 37;
			this.lblName.Text = "Name";
			// 
			// rbWIN
			// 
			this.rbWIN.AutoSize = true;
			this.rbWIN.BackColor = System.Drawing.Color.Transparent;
			this.rbWIN.Checked = true;
			this.rbWIN.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbWIN.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbWIN.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.rbWIN.Location = new System.Drawing.Point(25, 151);
			this.rbWIN.Name = "rbWIN";
			this.rbWIN.Size = new System.Drawing.Size(177, 18);
			this.rbWIN.TabIndex = 3;
			this.rbWIN.TabStop = true;
			this.rbWIN.Text = "Windows Authentication";
			this.rbWIN.UseVisualStyleBackColor = false;
			this.rbWIN.CheckedChanged += new System.EventHandler(this.RbWinCheckedChanged);
			// 
			// lblDBname
			// 
			this.lblDBname.AutoSize = true;
			this.lblDBname.BackColor = System.Drawing.Color.Transparent;
			this.lblDBname.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblDBname.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblDBname.Location = new System.Drawing.Point(22, 108);
			this.lblDBname.Name = "lblDBname";
			this.lblDBname.Size = new System.Drawing.Size(108, 14);
			this.lblDBname.TabIndex = 35;
			this.lblDBname.Text = "Database Name";
			// 
			// txtDBname
			// 
			this.txtDBname.BackColor = System.Drawing.Color.White;
			this.txtDBname.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDBname.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtDBname.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.txtDBname.Location = new System.Drawing.Point(190, 106);
			this.txtDBname.Name = "txtDBname";
			this.txtDBname.Size = new System.Drawing.Size(333, 22);
			this.txtDBname.TabIndex = 2;
			// 
			// lblHostSQLName
			// 
			this.lblHostSQLName.AutoSize = true;
			this.lblHostSQLName.BackColor = System.Drawing.Color.Transparent;
			this.lblHostSQLName.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblHostSQLName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblHostSQLName.Location = new System.Drawing.Point(22, 62);
			this.lblHostSQLName.Name = "lblHostSQLName";
			this.lblHostSQLName.Size = new System.Drawing.Size(77, 14);
			this.lblHostSQLName.TabIndex = 32;
			this.lblHostSQLName.Text = "SQL Server";
			// 
			// txtHostSQLName
			// 
			this.txtHostSQLName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtHostSQLName.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtHostSQLName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.txtHostSQLName.Location = new System.Drawing.Point(190, 60);
			this.txtHostSQLName.Name = "txtHostSQLName";
			this.txtHostSQLName.Size = new System.Drawing.Size(260, 22);
			this.txtHostSQLName.TabIndex = 1;
			// 
			// lblHS
			// 
			this.lblHS.AutoSize = true;
			this.lblHS.BackColor = System.Drawing.Color.Firebrick;
			this.lblHS.Location = new System.Drawing.Point(186, 106);
			this.lblHS.MaximumSize = new System.Drawing.Size(3, 22);
			this.lblHS.MinimumSize = new System.Drawing.Size(3, 22);
			this.lblHS.Name = "lblHS";
			this.lblHS.Size = new System.Drawing.Size(3, 22);
			this.lblHS.TabIndex = 65;
			// 
			// lblSQL
			// 
			this.lblSQL.AutoSize = true;
			this.lblSQL.BackColor = System.Drawing.Color.Firebrick;
			this.lblSQL.Location = new System.Drawing.Point(186, 60);
			this.lblSQL.MaximumSize = new System.Drawing.Size(3, 22);
			this.lblSQL.MinimumSize = new System.Drawing.Size(3, 22);
			this.lblSQL.Name = "lblSQL";
			this.lblSQL.Size = new System.Drawing.Size(3, 22);
			this.lblSQL.TabIndex = 64;
			// 
			// lblap
			// 
			this.lblap.AutoSize = true;
			this.lblap.BackColor = System.Drawing.Color.Firebrick;
			this.lblap.Location = new System.Drawing.Point(186, 233);
			this.lblap.MaximumSize = new System.Drawing.Size(3, 22);
			this.lblap.MinimumSize = new System.Drawing.Size(3, 22);
			this.lblap.Name = "lblap";
			this.lblap.Size = new System.Drawing.Size(3, 22);
			this.lblap.TabIndex = 63;
			// 
			// lblau
			// 
			this.lblau.AutoSize = true;
			this.lblau.BackColor = System.Drawing.Color.Firebrick;
			this.lblau.Location = new System.Drawing.Point(186, 201);
			this.lblau.MaximumSize = new System.Drawing.Size(3, 22);
			this.lblau.MinimumSize = new System.Drawing.Size(3, 22);
			this.lblau.Name = "lblau";
			this.lblau.Size = new System.Drawing.Size(3, 22);
			this.lblau.TabIndex = 62;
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
			this.btnTest.Font = new System.Drawing.Font("Verdana", 9F);
			this.btnTest.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.btnTest.HasBorder = true;
			this.btnTest.imagePadding = new System.Windows.Forms.Padding(0);
			this.btnTest.Location = new System.Drawing.Point(455, 60);
			this.btnTest.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(68, 22);
			this.btnTest.TabIndex = 7;
			this.btnTest.text = "&Test";
			this.btnTest.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.LblTestClick);
			// 
			// lblExample
			// 
			this.lblExample.AutoSize = true;
			this.lblExample.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
			this.lblExample.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Italic);
			this.lblExample.ForeColor = System.Drawing.Color.DarkGray;
			this.lblExample.Location = new System.Drawing.Point(190, 83);
			this.lblExample.Name = "lblExample";
			this.lblExample.Size = new System.Drawing.Size(126, 13);
			this.lblExample.TabIndex = 66;
			this.lblExample.Text = "Server\\Instance,Port";
			// 
			// ConfigDbPanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
			this.Controls.Add(this.lblHS);
			this.Controls.Add(this.lblSQL);
			this.Controls.Add(this.txtDBname);
			this.Controls.Add(this.lblExample);
			this.Controls.Add(this.btnTest);
			this.Controls.Add(this.lblap);
			this.Controls.Add(this.lblau);
			this.Controls.Add(this.txtPass);
			this.Controls.Add(this.rbSQL);
			this.Controls.Add(this.lblPass);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.rbWIN);
			this.Controls.Add(this.lblDBname);
			this.Controls.Add(this.lblHostSQLName);
			this.Controls.Add(this.txtHostSQLName);
			this.Name = "ConfigDbPanel";
			this.Load += new System.EventHandler(this.ConfigDbPanelLoad);
			this.Controls.SetChildIndex(this.lblHeading, 0);
			this.Controls.SetChildIndex(this.lblInfo, 0);
			this.Controls.SetChildIndex(this.txtHostSQLName, 0);
			this.Controls.SetChildIndex(this.lblHostSQLName, 0);
			this.Controls.SetChildIndex(this.lblDBname, 0);
			this.Controls.SetChildIndex(this.rbWIN, 0);
			this.Controls.SetChildIndex(this.lblName, 0);
			this.Controls.SetChildIndex(this.txtName, 0);
			this.Controls.SetChildIndex(this.lblPass, 0);
			this.Controls.SetChildIndex(this.rbSQL, 0);
			this.Controls.SetChildIndex(this.txtPass, 0);
			this.Controls.SetChildIndex(this.lblau, 0);
			this.Controls.SetChildIndex(this.lblap, 0);
			this.Controls.SetChildIndex(this.btnTest, 0);
			this.Controls.SetChildIndex(this.lblExample, 0);
			this.Controls.SetChildIndex(this.txtDBname, 0);
			this.Controls.SetChildIndex(this.lblSQL, 0);
			this.Controls.SetChildIndex(this.lblHS, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
