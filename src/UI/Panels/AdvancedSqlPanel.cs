/*
 * Lists every database of the active data structure in a grid and shows, for each one, whether its
 * server answers, whether the database exists, has the expected type and is current. The user can
 * reconfigure one database through a row link (AClick) or all of them at once (BtnAllClick); both
 * show the embedded SQLSvrPanel and swap the host form's buttons. PanelOkAction then applies the
 * sub-panel result through SetDBs or SetAllDBs and restores the buttons. FinishPanel runs the exit
 * checks in a fixed order: permissions, connections, collation, structure-type detection and
 * version. All of this reads and writes shared state in Global.ProductConfig, the Config variables
 * and Global.sDbConnectionString.
 */
namespace SourceCode.SetupManager.UI.Panels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Linq;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;
    using System.Security.Principal;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using SourceCode.Install.Common;
    using SourceCode.Install.Common.Classes;
    using SourceCode.SetupManager.Panels;

    /// <summary>
    /// A wizard page built on ContentBasePanel. It overrides LocalizePanel, PanelOkAction,
    /// FinishPanel, PanelDeActivate and ActivatePanel so the host form can drive it.
    /// </summary>
    public class AdvancedSqlPanel : ContentBasePanel
    {
        /// <summary>
        /// Server names, compared without case, whose rows PopulateListView marks as unreachable
        /// without testing them again.
        /// </summary>
        private readonly List<string> _sqlServerConnectionsFailed = new List<string>();
        /// <summary>
        /// Created in LocalizePanel and used for grid text and labels. LocalizePanel must run
        /// before PopulateListView builds any label.
        /// </summary>
        private Font _font;
        /// <summary>
        /// Smaller underlined font, used for the per-row link label in the fourth column.
        /// </summary>
        private Font _smfont;
        /// <summary>
        /// Created once in the constructor and added as the only child of dbPanel. AClick and
        /// BtnAllClick reach it again as dbPanel.Controls[0], so it must stay the first child.
        /// </summary>
        private readonly SQLSvrPanel _sql;
        /// <summary>
        /// True while the sub-panel is on screen. PanelDeActivate uses it to close the sub-panel
        /// instead of deactivating the page.
        /// </summary>
        private bool _subPanelActive;
        /// <summary>
        /// Chooses the apply path in PanelOkAction. BtnAllClick sets it to true, AClick sets it to
        /// false, and SetAllDBs clears it again.
        /// </summary>
        private bool _configureAll;
        /// <summary>
        /// Grid row whose link was clicked last; SetDBs writes its result back to this row.
        /// </summary>
        private int _row;

        public AdvancedSqlPanel()
        {
            // Creates dbPanel, so it must run before the sub-panel is added to dbPanel.Controls.
            this.InitializeComponent();
            this._sql = new SQLSvrPanel { Visible = true };
            this.dbPanel.Controls.Add(this._sql);
        }

        /// <summary>
        /// Rebuilds the whole grid from the active data structure and tests each database live to
        /// set its status. As a side effect it can switch DataStructureType between Clean and
        /// Consolidated.
        /// </summary>
        private void PopulateListView()
        {
            // Composite has no grid of its own here and is turned into Clean before the dictionary
            // lookup below.
            if (Global.ProductConfig.DataStructureType == ProductConfig.StructureType.Composite)
                Global.ProductConfig.DataStructureType = ProductConfig.StructureType.Clean;

            var datastructure = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
            var sLastMasterCon = string.Empty;

            // alCur holds one object[] of four labels per database, in column order. Its index
            // matches the row index in rows, and the embedding loop at the end relies on that
            // pairing.
            this.lstDBcons.Rows.Clear();
            ArrayList alCur = new ArrayList();

            // Sized to the database count and filled through j, so all rows are added in one
            // AddRange call.
            var rows = new DataGridViewRow[datastructure.Databases.Count];
            int j = 0;

            // Counts databases whose server answered but whose database does not exist. If it
            // equals the total at the end, the structure is treated as a fresh install.
            var DBcountToCreate = 0;

            foreach (var dbInfo in datastructure.Databases)
            {
                var paddingNone = new Padding(0, 0, 0, 0);
                var dBConnection = dbInfo.MainConnection.RuntimeDbInfo;
                // Starts from the runtime connection. A non-empty stored value under the
                // connection-string token takes precedence, and the result is written back to
                // RuntimeDbInfo, so later steps and other methods see the chosen connection.
                DatabaseFunctions.DBConnection conInfo = DatabaseFunctions.GetDBConnectionInfo(dBConnection.ConnectionString);

                if (!string.IsNullOrEmpty(Config.GetVariable(dbInfo.MainConnection.ConnectionStringToken)))
                    conInfo = DatabaseFunctions.GetDBConnectionInfo(Config.GetVariable(dbInfo.MainConnection.ConnectionStringToken));

                dbInfo.MainConnection.RuntimeDbInfo = conInfo;
                var dbname = dbInfo.MainConnection.RuntimeDbInfo.DatabaseName;

                // When the connection string carries no database name, the database's own
                // configured name is shown instead.
                if (string.IsNullOrEmpty(dbname))
                    dbname = dbInfo.Name;

                // Tag holds the database name token. AClick, SetDBs, SetAllDBs and the validation
                // loops later read it back as the key into DataStructures[...].Databases.
                var lblDBName = new Label { Font = this._font, Text = dbname, Tag = dbInfo.MainConnection.DbNameToken, Padding = new Padding(5, 0, 0, 0) };

                var lblInstanceName = new Label { Text = dbInfo.MainConnection.RuntimeDbInfo.Server, Font = this._font, Padding = new Padding(5, 0, 0, 0) };

                // Link label for the fourth column. Its colour matches the one ALeave restores,
                // and TabIndex follows the row number.
                var lblAdvanced = new Label { ForeColor = Color.FromArgb(0, 113, 198), FlatStyle = FlatStyle.Flat, Padding = paddingNone,
                            Font = this._smfont, TextAlign = ContentAlignment.MiddleLeft, Tag = true, TabIndex = j
                        };

                var lblValid = new Label { Font = this._font };
                var dbFunc = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);

                // Seeds the name and server variables only when they are empty, so values set
                // earlier are kept.
                if (String.IsNullOrEmpty(Config.GetVariable(dbInfo.MainConnection.DbNameToken)))
                {
                    Config.SetVariable(dbInfo.MainConnection.DbNameToken, dbname);
                }

                if (String.IsNullOrEmpty(Config.GetVariable(dbInfo.MainConnection.ServerToken)))
                {
                    Config.SetVariable(dbInfo.MainConnection.ServerToken, dbInfo.MainConnection.RuntimeDbInfo.Server);
                }

                var failedPreviousTest = false;
                // Scans the whole list without breaking out early; any match makes the row skip
                // all live tests below.
                foreach (var sqlServer in this._sqlServerConnectionsFailed)
                {
                    if (conInfo.Server.Equals(sqlServer, StringComparison.OrdinalIgnoreCase))
                    {
                        failedPreviousTest = true;
                    }
                }

                var sMasterCon = dbInfo.MainConnection.RuntimeDbInfo.MasterConnectionString;
                // The default status is "no connect". It stays when the server is in the failed
                // list.
                var sValid = Global.GetString("ADVSQLSERVER_NOCONNECT");

                // Tests run in order: supported SQL version, server reachable, database present,
                // database type matching either DbGuid or AltGuid, then schema version. The first
                // test that fails picks the status text.
                if (!failedPreviousTest){
                    if (DatabaseFunctions.CheckSqlVersion(sMasterCon)){
                        if (!sLastMasterCon.Equals(dbInfo.MainConnection.MasterConnectionStr, StringComparison.OrdinalIgnoreCase) && dbFunc.TestServerConnection(sMasterCon))
                        {
                            if (dbFunc.TestDBConnection(dbname, sMasterCon))
                            {
                                if (Config.ValidDBType(dbname, sMasterCon, dbInfo.DbGuid) ||
                                    Config.ValidDBType(dbname, sMasterCon, dbInfo.AltGuid))
                                {
                                    // A database of the right type already exists, so a Clean
                                    // install cannot apply. Switching to Consolidated here also
                                    // prevents the Clean reset after the loop.
                                    if (Global.ProductConfig.DataStructureType == ProductConfig.StructureType.Clean)
                                    {
                                        SC_Trace.Write(
                                            "Structure type detected as clean, this is impossible as the DB already exists, setting type to consolidated");
                                        Global.ProductConfig.DataStructureType = ProductConfig.StructureType.Consolidated;
                                    }

                                    // Up to date when the stored version is at least
                                    // CurrentDBVersion; otherwise the row only reports that the
                                    // database exists.
                                    if (this.ValidDBVersion(dbname, sMasterCon, dbInfo.Scripts))
                                    {
                                        sValid = Global.GetString("ADVSQLSERVER_DBUPTOTADE");
                                    }
                                    else
                                        sValid = Global.GetString("ADVSQLSERVER_DBEXISTS");
                                }
                                else
                                    sValid = Global.GetString("ADVSQLSERVER_DBINVALID");
                            }
                            else
                            {
                                // Reachable server but no database: the row is marked for creation
                                // and counted toward the all-missing check.
                                sValid = Global.GetString("ADVSQLSERVER_DBCREATE");
                                DBcountToCreate++;
                            }

                            sMasterCon = String.Empty;
                        }
                        else
                            sValid = Global.GetString("ADVSQLSERVER_NOCONNECT");
                    }
                    else
                        sValid = Global.GetString("ADVSQLSERVER_INVALID_VERSION");
                }

                lblValid.Text = sValid;
                lblAdvanced.Text = " " + Global.GetString("ADVSQLSERVER_ADVANCED");

                var row = new DataGridViewRow
                {
                    Height = 20
                };
                // The cells hold plain text: the name, the server as resolved by GetSQLserver, the
                // status and the link text. The labels collected in alCur are overlaid on these
                // cells afterwards.
                row.CreateCells(this.lstDBcons, dbname, this.GetSQLserver(dbInfo.MainConnection.RuntimeDbInfo.ConnectionString), lblValid.Text, lblAdvanced.Text);
                rows[j] = row;
                alCur.Add(new object[] {lblDBName, lblInstanceName, lblValid, lblAdvanced});

                // Unlike the seeding above, this runs for every row, so the token always ends up
                // holding the displayed name.
                Config.SetVariable(dbInfo.MainConnection.DbNameToken, dbname);
                j++;
            }

            // Example: three databases, all three counted for creation while the type is
            // Consolidated, so the type becomes Clean. If even one existed or could not be
            // reached, the count falls short and the type is kept.
            if (DBcountToCreate == datastructure.Databases.Count && Global.ProductConfig.DataStructureType == ProductConfig.StructureType.Consolidated)
            {
                //if we don't find any database that exist we set the type to clean
                Global.ProductConfig.DataStructureType = ProductConfig.StructureType.Clean;
                SC_Trace.Write("Detected that all databases do not exist. Setting typte to clean.");
            }

            // Rows must be in the grid before labels can be embedded at their indices. Only column
            // 3 gets click, enter and leave handlers, which is what makes it act as a link into
            // AClick.
            this.lstDBcons.Rows.AddRange(rows);
            for (var i = 0; i < this.lstDBcons.Rows.Count; i++)
            {
                this.lstDBcons.AddEmbeddedControl(((object[]) alCur[i])[0] as Label, 0, i, 0, ((object[]) alCur[i])[0] as Label, null, null, null, false);
                this.lstDBcons.AddEmbeddedControl(((object[]) alCur[i])[1] as Label, 1, i, 0, ((object[]) alCur[i])[1] as Label, null, null, null, false);
                this.lstDBcons.AddEmbeddedControl(((object[]) alCur[i])[2] as Label, 2, i, 0, ((object[]) alCur[i])[2] as Label, null, null, null, false);
                this.lstDBcons.AddEmbeddedControl(((object[]) alCur[i])[3] as Label, 3, i, 0, ((object[]) alCur[i])[3] as Label, this.AClick, this.AEnter, this.ALeave, false);
            }
        }

        /// <summary>
        /// Defines the four columns with widths 150, 115, 115 and 85. It runs from the Load
        /// handler; each call appends columns, so it is not meant to be called twice.
        /// </summary>
        private void PrepareListView()
        {
            this.lstDBcons.Font = this._font;

            DataGridViewColumn dataBaseInstance = DetailList.CreateColumn(Global.GetString("ADVSQLSERVER_DBNAME"), DetailList.DataGridViewColumnTypes.Text, 150);
            DataGridViewColumn sqlServer = DetailList.CreateColumn(Global.GetString("ADVSQLSERVER_SQLNAME"), DetailList.DataGridViewColumnTypes.Text, 115);
            DataGridViewColumn valid = DetailList.CreateColumn(Global.GetString("ADVSQLSERVER_STATUS"), DetailList.DataGridViewColumnTypes.Text, 115);
            DataGridViewColumn configure = DetailList.CreateLastColumn(Global.GetString("ADVSQLSERVER_TEST"), DetailList.DataGridViewColumnTypes.Text, 85);

            this.lstDBcons.Columns.AddRange(dataBaseInstance, sqlServer, valid, configure);
        }

        /// <summary>
        /// Opens the sub-panel for one row. It resolves the setup database from the name label's
        /// Tag, then fills the sub-panel with the server from Global.sDbConnectionString and with
        /// the row's own database name, token and authentication mode.
        /// </summary>
        private void AClick(int rowIndex, int columnIndex)
        {
            this._row = rowIndex;
            this._configureAll = false;
            string dbName = (this.lstDBcons.GetEmbeddedControl(0, rowIndex) as Label).Tag.ToString();
            var setupDb = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases[dbName];
            var dBConInfo = setupDb.MainConnection.RuntimeDbInfo;

            // The server side comes from the shared current connection, not from this row. The
            // database name and authentication mode below do come from the row.
            DatabaseFunctions.DBConnection dBCon = DatabaseFunctions.GetDBConnectionInfo(Global.sDbConnectionString);
            var panel = this.dbPanel.Controls[0] as SQLSvrPanel;

            if (panel != null)
            {
                panel.SetSqlConfigAll(false);
                panel.Type = setupDb.Name;
                panel.SetSqlServerInfo(dBCon);

                panel.SetDBName(dBConInfo.DatabaseName, setupDb.MainConnection.DbNameToken);
                panel.SetWinAuth(dBConInfo.WinAuth);
                panel.DBType = (this.lstDBcons.GetEmbeddedControl(0, rowIndex) as Label).Tag.ToString();
                // Database level here; BtnAllClick uses the IIS level for the change-all dialog.
                panel.DialogLevel = UILEVEL.Database;
            }
            else
            {
                throw new Exception("Could not populate control");
            }

            // BringToFront is needed because InitializeComponent leaves dbPanel behind the grid
            // and the labels in z-order.
            this.dbPanel.BringToFront();
            this.dbPanel.Visible = true;
            Main main = this.ParentForm as Main;

            if (main != null)
            {
                // Puts OK where Next was and hides Next and Back. The two flags tell the host form
                // to hold back navigation until PanelOkAction undoes all of this. The border mask
                // is set twice, so it ends as left.
                main.btnOk.Location = main.btnNext.Location;
                main.btnOk.ButtonBorderMask = Properties.Resources.middle;
                main.btnOk.Visible = true;
                main.btnNext.Visible = false;
                this._subPanelActive = true;

                main.CancelBackNavEvent = true;
                main.AwaitingPanelOK = true;
                main.btnBack.Visible = false;
                main.btnOk.ButtonBorderMask = Properties.Resources.left;
            }
            else
            {
                throw new Exception("Could not populate control");
            }
        }

        /// <summary>
        /// Hover highlight for the link cell. ALeave puts back the link colour used for the label
        /// in PopulateListView.
        /// </summary>
        private void AEnter(int rowIndex, int columnIndex)
        {
            this.lstDBcons.Rows[rowIndex].Cells[columnIndex].Style.ForeColor = Color.Blue;
        }

        private void ALeave(int rowIndex, int columnIndex)
        {
            this.lstDBcons.Rows[rowIndex].Cells[columnIndex].Style.ForeColor = Color.FromArgb(0, 113, 198);
        }

        /// <summary>
        /// Only for a Consolidated structure. It counts databases that are missing while their
        /// server's master database still answers. When every database is missing, it copies them
        /// into the Clean structure and switches to Clean; a server that does not answer produces a
        /// permission message instead.
        /// </summary>
        public void CheckIfCreate()
        {
            SC_Trace.WriteIndent("Start check if DB create");
            if (Global.ProductConfig.DataStructureType == ProductConfig.StructureType.Consolidated)
            {
                SC_Trace.Write("Scanning..");
                // Despite its name, this counts databases found missing, not present ones.
                var dbExists = 0;
                var datastructure = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
                DatabaseFunctions dbFunc = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);

                foreach (var dbInfo in datastructure.Databases)
                {
                    var master = dbInfo.MainConnection.RuntimeDbInfo;
                    var connectionInfo = DatabaseFunctions.GetDBConnectionInfo(Global.sDbConnectionString);
                    // Builds a master connection by taking the master connection string from
                    // Global.sDbConnectionString and replacing each occurrence of this database's
                    // name with "master".
                    master = DatabaseFunctions.GetDBConnectionInfo(connectionInfo.MasterConnectionString.Replace(master.DatabaseName, "master"));

                    // An existing database is skipped and not counted, so a single existing
                    // database keeps the type Consolidated.
                    if (dbFunc.TestDBConnection(dbInfo.MainConnection.RuntimeDbInfo.DatabaseName, dbInfo.MainConnection.RuntimeDbInfo.MasterConnectionString))
                        continue;

                    if (dbFunc.TestDBConnection(master.DatabaseName, master.MasterConnectionString))
                    {
                        SC_Trace.Write("Database does not exist: {0}", dbInfo.Name);
                        dbExists++;
                    }
                    else
                    {
                        // The server answered the earlier tests but master could not be opened,
                        // which this code reports as missing security-admin rights. The database
                        // is then not counted.
                        Global.MsgBox(this.ParentForm, Global.GetString("ADVSQLSERVER_NOT_SECURITYADMIN"), MsgBoxType.Failure);

                        SourceCodeLog.LogMsg("AdvancedSQLPanel", Global.GetString("ADVSQLSERVER_NOT_SECURITYADMIN"));
                    }
                }

                if (dbExists == datastructure.Databases.Count && Global.ProductConfig.DataStructureType == ProductConfig.StructureType.Consolidated)
                {
                    //if we don't find any database that exist we set the type to clean
                    Global.ProductConfig.DataModel.DataStructures[ProductConfig.StructureType.Clean].Databases.Clear();
                    // Clears the Clean structure first so it does not keep databases from an
                    // earlier run, then refills it from the Consolidated list and copies that
                    // structure's connection string before switching.
                    foreach (var dbInfo in datastructure.Databases)
                    {
                        Global.ProductConfig.DataModel.DataStructures[ProductConfig.StructureType.Clean].Databases.Add(dbInfo);
                        SC_Trace.Write("Db: {0}, Connection: {1}", dbInfo.Name, dbInfo.MainConnection);
                    }

                    Global.ProductConfig.DataModel.DataStructures[ProductConfig.StructureType.Clean].ConnectionString = datastructure.ConnectionString;

                    Global.ProductConfig.DataStructureType = ProductConfig.StructureType.Clean;
                    SC_Trace.Write("Detected that all databases do not exist. Setting type to clean.");
                }
                else
                {
                    SC_Trace.Write("At least 1 database exists, will not set to clean install mode.");
                }
            }
            else
            {
                SC_Trace.Write("Database type == legacy, will not scan");
            }

            SC_Trace.WriteUnindent("End check if DB create");
        }

        /// <summary>
        /// Builds both fonts from the localized font family name and re-creates the heading and
        /// info fonts in that family while keeping their size and style.
        /// </summary>
        protected override void LocalizePanel()
        {
            var fontType = Global.GetString("FONTTYPE");
            this._font = new Font(fontType, 9.75f);
            this._smfont = new Font(fontType, 8, FontStyle.Underline);
            this.lblInfo.Font = new Font(fontType, this.lblInfo.Font.Size, this.lblInfo.Font.Style);
            this.lblHeading.Font = new Font(fontType, this.lblHeading.Font.Size, this.lblHeading.Font.Style);
            this.lblHeading.Text = Global.GetString("ADVSQLSERVER_HEADING");
            this.lblInfo.Text = Global.GetString("ADVSQLSERVER_INFO");
            this.btnAll.text = Global.GetString("ADVSQLSERVER_BTN_ALL");
            this._helpIndex = Global.GetString("ADVSQLSERVER_INDEX");
            this._helpTopic = Global.GetString("ADVSQLSERVER_HELP");
        }

        /// <summary>
        /// Validates the Versions of two Strings. sVer1 needs to be equal or greater than sVer2
        /// </summary>
        private bool ValidateVersion(string sVer1, string sVer2)
        {
            // System.Version compares numerically component by component. For example "4.10" is
            // greater than "4.9", which plain string order would get wrong. A malformed string
            // throws, and ValidDBVersion's inner catch turns that into false.
            Version v1 = new Version(sVer1);
            Version v2 = new Version(sVer2);

            SC_Trace.Write("Version 1: {0}", sVer1);
            SC_Trace.Write("Version 2: {0}", sVer2);

            return v1 >= v2;
        }

        /// <summary>
        /// Returns true when any value stored under the version setting in the database's _setting
        /// table is at least CurrentDBVersion. Azure connections skip the query and count as valid.
        /// Connection or query errors are logged as warnings and yield false.
        /// </summary>
        private bool ValidDBVersion(string sDataBase, string sConnection, ProductConfig.SortedCfgScriptInfoList scripts)
        {
            if (DatabaseFunctions.IsAzure(sConnection))
            {
                return true;
            }
            var sLatestVer = Global.ProductConfig.CurrentDBVersion;
            // One license type stores its version under "SF_Version"; every other type uses
            // "Version".
            var columnName = Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Serenity)) ? "SF_Version" : "Version";


            using (var connection = new SqlConnection(sConnection))
            {
                try
                {
                    connection.Open();
                    var command = connection.CreateCommand();
                    command.Connection = connection;
                    try
                    {
                        // The name is put in double quotes with any embedded quote doubled, so
                        // my"db becomes "my""db". USE switches databases in the same batch, and
                        // the setting name goes in as a parameter.
                        var sCommand = string.Format("USE \"{0}\" SELECT [Value] FROM _setting WHERE Name=@name", (sDataBase ?? string.Empty).Replace("\"", "\"\""));
                        command.CommandText = sCommand;
                        command.Parameters.AddWithValue("@name", columnName);
                        var reader = command.ExecuteReader();
                        // Returns on the first row that passes; if no row passes, the method falls
                        // through to the false result.
                        while (reader.Read())
                        {
                            if (this.ValidateVersion(reader[0].ToString(), sLatestVer))
                            {
                                SC_Trace.Write("DB version valild");
                                return true;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        SourceCodeLog.LogMsg(ToString(), "Query error: " + e.Message, SourceCodeLog.MSG_ID.Warning);
                    }
                }
                catch (Exception e)
                {
                    SourceCodeLog.LogMsg(ToString(), "Connection error: " + e.Message, SourceCodeLog.MSG_ID.Warning);
                }
            }

            SC_Trace.Write("DB version not valild");
            return false;
        }

        /// <summary>
        /// Takes the value of the first key=value segment as the server. For example "Data
        /// Source=localhost;Initial Catalog=X" gives the machine's host name, "Data
        /// Source=SQL01,1433;..." gives "SQL01,1433", and an empty value falls back to the
        /// [HOSTSERVERDBSQLSERVER] variable. A first segment without '=' makes data[1] throw.
        /// </summary>
        private string GetSQLserver(string sConnectionstring)
        {
            var parts = sConnectionstring.Split(';');
            var data = parts[0].Split('=');

            if (data[1].Trim().ToLower() == "localhost")
                return System.Net.Dns.GetHostName();

            return String.IsNullOrEmpty(data[1].Trim()) ? Config.GetVariable("[HOSTSERVERDBSQLSERVER]") : data[1].Trim();
        }

        /// <summary>
        /// Used only for log and trace output. A null input is treated as empty, a password is
        /// replaced by five asterisks, and a string the builder cannot parse yields an empty
        /// string, so the raw text is not returned.
        /// </summary>
        private static string MaskPassword(string connectionString)
        {
            try
            {
                var builder = new SqlConnectionStringBuilder(connectionString ?? string.Empty);
                if (!string.IsNullOrEmpty(builder.Password))
                    builder.Password = "*****";
                return builder.ConnectionString;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks that every distinct SQL Server instance behind the grid uses a case-insensitive
        /// collation. Each DataSource is tested once, with the two hashtables recording failures
        /// and passes. If any instance fails, one message lists the failing ones.
        /// </summary>
        private bool AllSqlServersCaseInsensitive()
        {
            var valid = true;
            var message = "";
            var hashtable = new Hashtable();
            var valid_hashtable = new Hashtable();

            for (var i = 0; i < this.lstDBcons.Rows.Count; i++)
            {
                var list = this.lstDBcons.GetEmbeddedControl(0, i);
                var trd = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases[list.Tag.ToString()];

                // When the row's token is not a key in the structure, non-Idp and non-Composite
                // structures fall back to their first database.
                if (trd == null && Global.ProductConfig.DataStructureType != ProductConfig.StructureType.Idp && Global.ProductConfig.DataStructureType != ProductConfig.StructureType.Composite)
                    trd = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases.First();

                var connectioninfo = new SqlConnectionStringBuilder(trd.MainConnection.RuntimeDbInfo.MasterConnectionString);

                var tDbFunc = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);

                if (!hashtable.Contains(connectioninfo.DataSource) && !valid_hashtable.Contains(connectioninfo.DataSource))
                {
                    if (!tDbFunc.SqlSvrIsCaseInsensitive(trd.MainConnection.RuntimeDbInfo.MasterConnectionString))
                        hashtable.Add(connectioninfo.DataSource, null);
                    else
                        valid_hashtable.Add(connectioninfo.DataSource, null);
                }
                if (hashtable.Keys.Count > 0)
                    valid = false;
            }

            // Joins the failing servers: the first one follows the heading and the rest follow
            // commas. For example B and C give "heading:\n\nB, C". Hashtable key order is not
            // defined, so the listed order may vary.
            var i2 = 0;
            foreach (var key in hashtable.Keys)
            {
                if (i2 == 0)
                {
                    message = Global.GetString("ADVSQLSERVER_NOT_CASE_INSENSITIVE") + ":\n\n" + key;
                }
                else
                    message = message + ", " + key;
                i2++;
            }

            if (!valid)
                Global.MsgBox(this.ParentForm, message, MsgBoxType.Failure);

            return valid;
        }

        /// <summary>
        /// For each row it validates the database connections, normalises the runtime connection
        /// info, writes it into the Config variables and tests the server through
        /// CheckSQLconnection. With showMessage false, failures are not shown in a message box,
        /// which PanelDeActivate uses to refresh the variables without prompting.
        /// </summary>
        private bool SqlConnectionsValid(bool showMessage = true)
        {
            var valid = true;
            var message = "";

            for (var i = 0; i < this.lstDBcons.Rows.Count; i++)
            {
                var list = this.lstDBcons.GetEmbeddedControl(0, i);

                var trd2 = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases[list.Tag.ToString()];
                if (trd2 == null && Global.ProductConfig.DataStructureType != ProductConfig.StructureType.Idp && Global.ProductConfig.DataStructureType != ProductConfig.StructureType.Composite)
                    trd2 = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases.First();

                var connections = DatabaseFunctions.ValidDBconnections(Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType], trd2.MainConnection.RuntimeDbInfo.ConnectionString);
                // A failure reported through DisplayDatabaseResults ends the method at once with
                // false; the message handling below is skipped.
                if (!Common.Database.DisplayDatabaseResults(connections, this.ParentForm, trd2.MainConnection.RuntimeDbInfo.ConnectionString))
                    return false;

                if (DatabaseFunctions.CheckSqlVersion(trd2.MainConnection.RuntimeDbInfo.ConnectionString))
                {
                    // Rebuilds the runtime info from the name and server only, adding the user
                    // name and password for SQL authentication, so the stored connection string is
                    // regenerated in the form GetDBConnectionInfo produces.
                    if (trd2.MainConnection.RuntimeDbInfo.WinAuth)
                        trd2.MainConnection.RuntimeDbInfo = DatabaseFunctions.GetDBConnectionInfo(trd2.MainConnection.RuntimeDbInfo.DatabaseName, trd2.MainConnection.RuntimeDbInfo.Server);
                    else
                        trd2.MainConnection.RuntimeDbInfo = DatabaseFunctions.GetDBConnectionInfo(trd2.MainConnection.RuntimeDbInfo.DatabaseName, trd2.MainConnection.RuntimeDbInfo.Server, trd2.MainConnection.RuntimeDbInfo.Username, trd2.MainConnection.RuntimeDbInfo.Password);

                    Config.SetVariable(trd2.MainConnection.DbNameToken, list.Text);
                    Config.SetVariable(trd2.MainConnection.ServerToken, trd2.MainConnection.RuntimeDbInfo.Server);
                    Config.SetVariable(trd2.MainConnection.ConnectionStringToken, trd2.MainConnection.RuntimeDbInfo.ConnectionString);
                    // The parsed server variable swaps the port comma for a colon, so "SQL01,1433"
                    // is stored as "SQL01:1433".
                    Config.SetVariable("[K2SQLUMDBSQLSERVERPARSED]", trd2.MainConnection.RuntimeDbInfo.Server.Replace(',', ':'));

                    if (!this.CheckSQLconnection(trd2.MainConnection.RuntimeDbInfo.MasterConnectionString))
                    {
                        // The first failure starts the message with its heading and later failures
                        // append ", name", building a single list of the databases that could not
                        // connect.
                        if (valid)
                            message = Global.GetString("ADVSQLSERVER_CONNECTION_FAIL") + ":\n\n" + list.Text;
                        else
                            message = message + ", " + list.Text;

                        valid = false;
                    }
                    else
                    {
                        SourceCodeLog.LogMsg(ToString(), list.Text + " connection success");
                    }
                }
                else
                {
                    // A version failure replaces the message text built so far.
                    message = Global.GetString("SQLSERVER_2005_FAIL");
                    SourceCodeLog.LogMsg(ToString(), list.Text + " invalid DB version detected.");
                    valid = false;
                }
            }

            if (!valid && showMessage)
                Global.MsgBox(this.ParentForm, message, MsgBoxType.Failure);

            return valid;
        }

        /// <summary>
        /// Returns true when the server answers and, if a four-part version number can be found,
        /// its major part is 10 or higher. Reaching the server also makes this connection the
        /// shared Global.sDbConnectionString, which later steps read.
        /// </summary>
        private bool CheckSQLconnection(string sCon)
        {
            var tDbFunc = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);
            if (tDbFunc.TestServerConnection(sCon))
            {
                Global.sDbConnectionString = sCon;

                string s = DatabaseFunctions.GetSQLVersion(sCon);
                // Keeps only the first four-part number in the version text. For example
                // "10.50.1600.1" has major 10 and passes, while "9.00.5000.00" has major 9 and is
                // refused. When no such number is found, no version check is made.
                s = Regex.Match(s, @"\d+\.\d+\.\d+\.\d+").ToString();

                if (!string.IsNullOrEmpty(s))
                {
                    SC_Trace.Write("Detected SQL version: {0}", s);

                    if (int.Parse(s.Split('.')[0]) < 10)
                    {
                        Global.MsgBox(this.ParentForm, string.Format(Global.GetString("SQLSERVER_2005_FAIL"), s), MsgBoxType.Failure);
                        return false;
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Called by the host form when OK is pressed while the sub-panel is open. If the
        /// sub-panel's own FinishPanel refuses, false is returned and the sub-panel stays up.
        /// Otherwise the result is applied and the button changes made in AClick or BtnAllClick are
        /// undone.
        /// </summary>
        public override bool PanelOkAction()
        {
            if (this._sql.FinishPanel())
            {
                SC_Trace.Write("Sub panel done, ConfigureAll: {0}",
                    this._configureAll);

                if (this._configureAll)
                {
                    SC_Trace.Write("Configure all");
                    this.SetAllDBs();
                }
                else
                {
                    SC_Trace.Write("Configure one");
                    this.SetDBs(this._sql.DBConnection);
                }

                this.dbPanel.Visible = false;
                Main main = this.ParentForm as Main;

                if (main != null)
                {
                    main.btnOk.Visible = false;
                    main.btnNext.Visible = true;
                    main.btnNext.Focus();
                    this._subPanelActive = false;

                    main.CancelBackNavEvent = false;
                    main.AwaitingPanelOK = false;
                    main.btnBack.Visible = true;
                    main.btnOk.ButtonBorderMask = Properties.Resources.middle;
                }
                else
                {
                    throw new Exception("Could not populate control");
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the server chosen in the change-all dialog to every row. For each row it adjusts
        /// the database name for the prefix and postfix settings, builds a new connection from the
        /// initial master connection, stores it everywhere and recomputes the row status. At the
        /// end it rebuilds the grid.
        /// </summary>
        private void SetAllDBs()
        {
            SC_Trace.WriteIndent("Start Set all dbs");
            this._configureAll = false;
            var datastructure = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
            // Captured once before the loop, because each pass overwrites
            // Global.sDbConnectionString with the row's own connection.
            var initialConnection = DatabaseFunctions.GetDBConnectionInfo(Global.sDbConnectionString); //We need to refresh since we're going to edit the connection string

            for (var i = 0; i < this.lstDBcons.Rows.Count; i++)
            {
                var rowDBname = this.lstDBcons.GetEmbeddedControl(0, i);
                var rowInstancename = this.lstDBcons.GetEmbeddedControl(1, i);
                var rowValid = this.lstDBcons.GetEmbeddedControl(2, i);

                rowInstancename.Text = Global.sSqlServer;

                var setupDB = datastructure.Databases[rowDBname.Tag.ToString()];
                var dbConnection = setupDB.MainConnection.RuntimeDbInfo;

                var prefix = Config.GetVariable("[DBPREFIX]");
                // With both [SETPREFIX] and [DBPREFIX] empty, [SETPREFIX] is set to "false" so
                // that Convert.ToBoolean below gets a valid value. Any text other than true or
                // false would make it throw.
                if (Config.GetVariable("[SETPREFIX]").Equals(String.Empty) && prefix.Equals(String.Empty))
                {
                    Config.SetVariable("[SETPREFIX]", "false");
                }
                // Adds or strips the prefix without regard to case. With prefix "Dev_": if
                // SETPREFIX is true, "AppDb" becomes "Dev_AppDb"; if it is false, "Dev_AppDb"
                // becomes "AppDb". Names already in the wanted form are left alone.
                if (Convert.ToBoolean(Config.GetVariable("[SETPREFIX]")) && !dbConnection.DatabaseName.ToLower().StartsWith(prefix.ToLower()))
                { dbConnection.DatabaseName = prefix + dbConnection.DatabaseName; }
                else if (!Convert.ToBoolean(Config.GetVariable("[SETPREFIX]")) && dbConnection.DatabaseName.ToLower().StartsWith(prefix.ToLower()))
                {
                    dbConnection.DatabaseName = dbConnection.DatabaseName.Substring(prefix.Length);
                }

                var postfix = Config.GetVariable("[DBPOSTFIX]");
                if (Config.GetVariable("[SETPREFIX]").Equals(String.Empty) && prefix.Equals(String.Empty))
                {
                    Config.SetVariable("[SETPOSTFIX]", "false");
                }
                // The postfix rule applies only when [SETPOSTFIX] has a value. With postfix
                // "_Test": "AppDb" becomes "AppDb_Test" when it is true, and "AppDb_Test" becomes
                // "AppDb" when it is false.
                if (!Config.VariableEmpty("[SETPOSTFIX]"))
                {
                    if (Convert.ToBoolean(Config.GetVariable("[SETPOSTFIX]")) && !dbConnection.DatabaseName.ToLower().EndsWith(postfix.ToLower()))
                    { dbConnection.DatabaseName = dbConnection.DatabaseName + postfix; }
                    else if (!Convert.ToBoolean(Config.GetVariable("[SETPOSTFIX]")) && dbConnection.DatabaseName.ToLower().EndsWith(postfix.ToLower()))
                    {
                        dbConnection.DatabaseName = dbConnection.DatabaseName.Substring(0, dbConnection.DatabaseName.Length - postfix.Length);
                    }
                }

                // Replaces every occurrence of "master" in the initial master string with the
                // row's database name. For example "Data Source=srv;Initial Catalog=master"
                // becomes "Data Source=srv;Initial Catalog=Dev_AppDb".
                dbConnection = DatabaseFunctions.GetDBConnectionInfo(initialConnection.MasterConnectionString.Replace("master", dbConnection.DatabaseName));
                Global.sDbConnectionString = dbConnection.MasterConnectionString;
                datastructure.ConnectionString = dbConnection.MasterConnectionString;
                setupDB.MainConnection.RuntimeDbInfo = dbConnection;
                Config.SetVariable(setupDB.MainConnection.DbNameToken, dbConnection.DatabaseName);
                Config.SetVariable(setupDB.MainConnection.ConnectionStringToken, dbConnection.ConnectionString);
                Config.SetVariable(setupDB.MainConnection.ServerToken, dbConnection.Server);

                var dbClass = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);

                SourceCodeLog.LogMsg(ToString(), "ConnectionString: " + MaskPassword(Global.sDbConnectionString));

                SourceCodeLog.LogMsg(ToString(), "Database: " + dbConnection.DatabaseName);

                if (dbClass.TestDBConnection(dbConnection.DatabaseName, dbConnection.ConnectionString))
                {
                    SourceCodeLog.LogMsg(ToString(), dbConnection.DatabaseName + " database exists");

                    // Only DbGuid is accepted here; PopulateListView and DoDBsExist also accept
                    // AltGuid.
                    if (Config.ValidDBType(dbConnection.DatabaseName, dbConnection.ConnectionString, setupDB.DbGuid))
                    {
                        rowValid.Text = Global.GetString(this.ValidDBVersion(dbConnection.DatabaseName, dbConnection.ConnectionString, setupDB.Scripts) ? "ADVSQLSERVER_DBUPTOTADE" : "ADVSQLSERVER_DBEXISTS");
                        SC_Trace.Write("Set DB label to : {0}", rowValid.Text);
                    }
                    else
                    {
                        rowValid.Text = Global.GetString("ADVSQLSERVER_DBINVALID");
                        SC_Trace.Write("Set DB label to : {0}", rowValid.Text);
                    }

                    this.lstDBcons.Refresh();
                }
                else
                {
                    rowValid.Text = Global.GetString("ADVSQLSERVER_DBCREATE");
                    SC_Trace.Write("Set DB label to : {0}", rowValid.Text);
                }

                this.lstDBcons.UpdateCell(i, 1, rowInstancename.Text);
                this.lstDBcons.UpdateCell(i, 2, rowValid.Text);
                this.lstDBcons.UpdateCell(i, 0, rowDBname.Text);
            }

            // Rebuilds the grid from the updated model, which re-tests every database and replaces
            // the cell values written above.
            this.PopulateListView();

            // Clears the stored prefix and postfix once they have been applied as "false", so the
            // next run starts without them.
            if (Config.GetVariable("[SETPREFIX]").Equals("false"))
                Config.SetVariable("[DBPREFIX]", string.Empty);
            if (Config.GetVariable("[SETPOSTFIX]").Equals("false"))
                Config.SetVariable("[DBPOSTFIX]", string.Empty);

            SC_Trace.WriteUnindent("End Set all dbs");
        }

        /// <summary>
        /// Applies the sub-panel's connection to the selected row. If an existing database turns
        /// out to belong to another data structure type, it switches to that type, reloads the
        /// variables from the database and rebuilds every runtime connection of that type.
        /// </summary>
        private void SetDBs(DatabaseFunctions.DBConnection dbConnection)
        {
            var rowDBname = this.lstDBcons.GetEmbeddedControl(0, this._row);
            var rowInstancename = this.lstDBcons.GetEmbeddedControl(1, this._row);
            var rowValid = this.lstDBcons.GetEmbeddedControl(2, this._row);

            var ds = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
            var setupDb = ds.Databases[rowDBname.Tag.ToString()];

            // For structures other than Idp and Composite, the first database of the structure is
            // the one updated, whichever row was clicked.
            if (Global.ProductConfig.DataStructureType != ProductConfig.StructureType.Idp && Global.ProductConfig.DataStructureType != ProductConfig.StructureType.Composite)
                setupDb = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases.First();

            setupDb.MainConnection.RuntimeDbInfo = dbConnection;

            rowDBname.Text = dbConnection.DatabaseName;
            rowInstancename.Text = dbConnection.Server;

            Config.SetVariable(setupDb.MainConnection.DbNameToken, dbConnection.DatabaseName);
            Config.SetVariable(setupDb.MainConnection.ConnectionStringToken, dbConnection.ConnectionString);
            Config.SetVariable(setupDb.MainConnection.ServerToken, dbConnection.Server);

            var dbClas = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);

            SC_Trace.Write("AFIX");
            if (dbClas.TestDBConnection(dbConnection.DatabaseName, dbConnection.ConnectionString))
            {
                SC_Trace.Write("DB exists, checking type");
                // An Azure database is accepted without the type check.
                if (Config.ValidDBType(dbConnection.DatabaseName, dbConnection.ConnectionString, setupDb.DbGuid) || DatabaseFunctions.IsAzure(dbConnection.ConnectionString))
                {
                    SC_Trace.Write("DB type already correct, no fix required");
                    rowValid.Text = Global.GetString("ADVSQLSERVER_DBEXISTS");
                    SC_Trace.Write("Set DB label to : {0}", rowValid.Text);

                    this.PopulateListView();
                }
                else
                {
                    SC_Trace.Write("DB type not correct, AFIX required");

                    // Reads the structure type from the database itself. Composite, or the type
                    // already in use, falls through to the "invalid" status.
                    var dstype = Config.GetDataStructure(dbConnection.ConnectionString);
                    if (dstype != Global.ProductConfig.DataStructureType && dstype != ProductConfig.StructureType.Composite)
                    {
                        SC_Trace.Write("Detected change in datastructure type.");

                        Global.ProductConfig.DataStructureType = dstype;
                        Global.dbCurrentConnection = dbConnection;
                        Config.GetVarsFromDb(dbConnection.ConnectionString, true);

                        // Snapshots the variables just loaded from the database into
                        // aOldConfigVariables, replacing any earlier snapshot.
                        Global.aOldConfigVariables.Clear();
                        foreach (var entry in Global.ConfigVariables)
                        {
                            Global.aOldConfigVariables.Add(entry.Key, entry.Value);
                        }

                        Global.bDBInfoChanged = true;

                        Global.ProductConfig.DataModel.DataStructures[dstype].ConnectionString = dbConnection.ConnectionString;

                        #region Handle runtime connection strings

                        // Update the runtime connection strings of the detected datastructure type
                        try
                        {
                            foreach (var dbInfo in Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases)
                            {
                                var csToken = Config.GetVariable(dbInfo.MainConnection.ConnectionStringToken);
                                var dbName = Config.GetVariable(dbInfo.MainConnection.DbNameToken);
                                var serverName = dbConnection.Server;
                                SC_Trace.Write("Update connection string for database: {0}", dbName);
                                // Each database keeps its stored name but moves to the newly
                                // chosen server. Integrated security is the default; if the stored
                                // string contains ";pwd=", its third and fourth segments are
                                // copied in instead. For example "Data Source=a;Initial
                                // Catalog=b;uid=u;pwd=p" supplies "uid=u" and "pwd=p".
                                var newC = string.Format("Data Source={0};Initial Catalog={1};integrated security=sspi;Pooling=True", serverName, dbName);

                                if (csToken.Contains(";pwd="))
                                {
                                    var parts = csToken.Split(';');
                                    newC = string.Format("Data Source={0};Initial Catalog={1};{2};{3};Pooling=True", serverName, dbName, parts[2], parts[3]);
                                }

                                dbInfo.MainConnection.RuntimeDbInfo = DatabaseFunctions.GetDBConnectionInfo(newC);

                                Config.SetVariable(dbInfo.MainConnection.ConnectionStringToken, dbInfo.MainConnection.RuntimeDbInfo.ConnectionString);
                                Config.SetVariable(dbInfo.MainConnection.ServerToken, dbInfo.MainConnection.RuntimeDbInfo.Server);
                                Config.SetVariable(dbInfo.MainConnection.DbNameToken, dbInfo.MainConnection.RuntimeDbInfo.DatabaseName);
                                SC_Trace.Write("Set internal connection to: {0}", MaskPassword(newC));
                            }

                        }
                        catch (Exception e)
                        {
                            // A failure here is only traced; the variables keep whatever was
                            // written before the exception.
                            SC_Trace.Write("Could not update existing connection strings: {0}", e.ToString());
                        }
                        #endregion

                        this.PopulateListView();
                        // Returns before the cell updates below, because PopulateListView has
                        // already rebuilt all rows.
                        return;
                    }

                    rowValid.Text = Global.GetString("ADVSQLSERVER_DBINVALID");
                    SC_Trace.Write("Set DB label to : {0}", rowValid.Text);
                }
            }
            else
                rowValid.Text = Global.GetString("ADVSQLSERVER_DBCREATE");

            // A failure to update a cell is traced and otherwise ignored.
            try
            {
                this.lstDBcons.UpdateCell(this._row, 1, rowInstancename.Text);
                this.lstDBcons.UpdateCell(this._row, 2, rowValid.Text);
                this.lstDBcons.UpdateCell(this._row, 0, rowDBname.Text);
            }
            catch (Exception)
            {
                SC_Trace.Write("Could not update cell");
            }
        }

        /// <summary>
        /// Opens the sub-panel in change-all mode. The server defaults to the
        /// [HOSTSERVERDBSQLSERVER] variable, or to the machine's host name when that is empty, and
        /// the dialog is filled from the shared connection and the [HOSTSERVERDBNAME] database
        /// name.
        /// </summary>
        private void BtnAllClick(object sender, EventArgs e)
        {
            //Update to server before populate SqlSvrfunc 
            Global.sSqlServer = Config.GetVariable("[HOSTSERVERDBSQLSERVER]");
            if (String.IsNullOrEmpty(Global.sSqlServer))
                Global.sSqlServer = System.Net.Dns.GetHostName();

            this._configureAll = true;
            this.dbPanel.Visible = true;
            this.dbPanel.BringToFront();
            var datastructure = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];

            if (string.IsNullOrEmpty(Global.sDbConnectionString)) //Fix launch panel and when pressing next on BasicSQl when AN credentials fail this will fix that, when going back to re-enter password
                Global.sDbConnectionString = datastructure.ConnectionString;

            DatabaseFunctions.DBConnection dBCon = DatabaseFunctions.GetDBConnectionInfo(Global.sDbConnectionString);

            var panel = this.dbPanel.Controls[0] as SQLSvrPanel;
            if (panel != null)
            {
                panel.SetSqlConfigAll(true);
                panel.SetSqlServerInfo(dBCon);
                panel.DialogLevel = UILEVEL.IIS;
                panel.SetDBName(Config.GetVariable("[HOSTSERVERDBNAME]"), "[HOSTSERVERDBNAME]");
            }
            else
            {
                throw new Exception("Could not populate control");
            }

            // Same button swap as in AClick, except that a missing host form is ignored here
            // instead of throwing.
            Main main = this.ParentForm as Main;

            if (main != null)
            {
                main.btnOk.Location = main.btnNext.Location;
                main.btnOk.ButtonBorderMask = Properties.Resources.middle;
                main.btnOk.Visible = true;
                main.btnNext.Visible = false;
                this._subPanelActive = true;

                main.CancelBackNavEvent = true;
                main.AwaitingPanelOK = true;
                main.btnBack.Visible = false;
                main.btnOk.ButtonBorderMask = Properties.Resources.left;
            }
        }

        /// <summary>
        /// Returns true to mean "stop" and false to mean "go on"; FinishPanel aborts on true. It
        /// first checks the dbcreator and then the securityadmin server role through the
        /// [HOSTSERVERDBNAME] database's master connection. Then every existing database must match
        /// DbGuid or AltGuid. Missing databases are skipped.
        /// </summary>
        private bool DoDBsExist()
        {
            var datastructure = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
            var dbinfo = datastructure.Databases["[HOSTSERVERDBNAME]"];
            DatabaseFunctions dbFunc = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);

            var dBConnection = dbinfo.MainConnection.RuntimeDbInfo;
            if (!DatabaseFunctions.TestServerPermissions(dBConnection.MasterConnectionString, "dbcreator"))
            {
                SourceCodeLog.LogMsg("AdvancedSQLPanel", Global.GetString("ADVSQLSERVER_NOT_OWNER"));
                Global.MsgBox(this.ParentForm, Global.GetString("ADVSQLSERVER_NOT_OWNER"), MsgBoxType.Failure);
                return true;
            }

            dBConnection = dbinfo.MainConnection.RuntimeDbInfo;
            if (!DatabaseFunctions.TestServerPermissions(dBConnection.MasterConnectionString, "securityadmin"))
            {
                SourceCodeLog.LogMsg("AdvancedSQLPanel", Global.GetString("ADVSQLSERVER_NOT_SECURITYADMIN"));
                Global.MsgBox(this.ParentForm, Global.GetString("ADVSQLSERVER_NOT_SECURITYADMIN"), MsgBoxType.Failure);
                return true;
            }

            foreach (var dbInfo in datastructure.Databases)
            {
                var db = dbInfo.MainConnection.RuntimeDbInfo.DatabaseName;

                if (!dbFunc.TestDBConnection(db, dbInfo.MainConnection.RuntimeDbInfo.MasterConnectionString))
                    continue;

                if (!Config.ValidDBType(db, dbInfo.MainConnection.RuntimeDbInfo.MasterConnectionString, dbInfo.DbGuid))
                {
                    if (!Config.ValidDBType(db, dbInfo.MainConnection.RuntimeDbInfo.MasterConnectionString, dbInfo.AltGuid))
                    {
                        SourceCodeLog.LogMsg("AdvancedSQLPanel", Global.GetString("ADVSQLSERVER_DBWRONGTYPE"));
                        Global.MsgBox(this.ParentForm, db + Global.GetString("ADVSQLSERVER_DBWRONGTYPE"), MsgBoxType.Failure);
                        return true;
                    }
                }

                SourceCodeLog.LogMsg("AdvancedSQLPanel", db + " exists");

                // When the [HOSTSERVERDBNAME] database exists, its connection becomes the shared
                // Global.sDbConnectionString.
                if (dbInfo.MainConnection.DbNameToken.Equals("[HOSTSERVERDBNAME]"))
                    Global.sDbConnectionString = dbInfo.MainConnection.RuntimeDbInfo.ConnectionString;
            }
            return false;
        }

        /// <summary>
        /// Runs only when the machine is in a domain and the product config asks for the check. The
        /// current user must hold at least one of the two roles given by the SecurityIdentifier
        /// strings; otherwise a message is shown and false is returned.
        /// </summary>
        public bool DomainFixes()
        {
            if (Network.IsInDomain() && Global.ProductConfig.Domainusercheck)
            {
                WindowsPrincipal principal = Global.CurrentWindowsPrincipal;
                if (!principal.IsInRole(new SecurityIdentifier("DU")) && !principal.IsInRole(new SecurityIdentifier("DA")))
                {
                    SourceCodeLog.LogMsg("AdvancedSQLPanel", Global.GetString("WELCOME_NOT_DOMAINUSER"));
                    Global.MsgBox(this.ParentForm, Global.GetString("WELCOME_NOT_ADMIN_HEADING"), Global.GetString("WELCOME_NOT_DOMAINUSER"),
                        MessageBoxButtons.OK);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Azure-only validation. It treats the first database's connection string as the master
        /// string, requires a case-insensitive collation, then requires every database to accept a
        /// connection. The first failure fills errorMessage and returns false; on success the
        /// structure's connection string is set to the master string.
        /// </summary>
        private bool ValidateDatabase(out string errorMessage)
        {
            errorMessage = string.Empty;
            var databaseFunctions = new DatabaseFunctions();
            var ds = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
            var connection = ds.Databases.First().MainConnection.RuntimeDbInfo;
            var masterConnectionString = connection.ConnectionString;

            if (!databaseFunctions.SqlSvrIsCaseInsensitive(masterConnectionString))
            {
                errorMessage = Global.GetString("ADVSQLSERVER_NOT_CASE_INSENSITIVE") + string.Format(": {0}", masterConnectionString);
                return false;
            }

            foreach (var dbInfo in Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases)
            {
                var dbConnInfo = dbInfo.MainConnection.RuntimeDbInfo;
                if (!DatabaseFunctions.TestConnection(dbConnInfo.ConnectionString))
                {
                    errorMessage = Global.GetString("ADVSQLSERVER_CONNECTION_FAIL") +
                    string.Format(": {0}", dbInfo.MainConnection.RuntimeDbInfo.DatabaseName);
                    return false;
                }
            }
            ds.ConnectionString = masterConnectionString;
            return true;
        }

        /// <summary>
        /// Exit gate for the page, returning false to keep the user here. Azure connections take a
        /// shorter path using DomainFixes and ValidateDatabase. Other servers go through
        /// DoDBsExist, SqlConnectionsValid and AllSqlServersCaseInsensitive, in that order.
        /// SqlConnectionsValid must precede CheckIfCreate because it sets the shared connection
        /// string that CheckIfCreate reads.
        /// </summary>
        public override bool FinishPanel()
        {
            var masterConnectionString = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases.First().MainConnection.RuntimeDbInfo.ConnectionString;

            // For one license flag, an upgrade from a database version that
            // Global.IsDBVersionAllowed rejects is refused before any other check.
            if (Global.ProductConfig.BlackpearlLicense)
            {
                if (!Global.IsDBVersionAllowed(masterConnectionString))
                {
                    Global.MsgBox(null,
                        Global.GetString("BP_RC_UPGRADE_HEADER"),
                        Global.GetString("BP_RC_WRONG_UPGRADE"),
                        MessageBoxButtons.OK);

                    return false;
                }
            }

            if (DatabaseFunctions.IsAzure(masterConnectionString))
            {
                //do extra's for Azure here.
                if (!this.DomainFixes())
                    return false;

                string errorMessage;
                if(!this.ValidateDatabase(out errorMessage))
                {
                    Global.MsgBox(this.ParentForm, errorMessage, MsgBoxType.Failure);
                    return false;
                }
                // Fills the load-balanced host name only when it is blank. With [ISNLB] true, the
                // cluster host name is used for both name and FQDN; otherwise the local host name
                // is used, and the FQDN is that name, a dot, then the [FQDN] variable.
                if (string.IsNullOrEmpty(Config.GetVariable("[LBHOSTSERVERNAME]").Trim()))
                {
                    if (Config.GetVariable("[ISNLB]").Equals("true", StringComparison.OrdinalIgnoreCase))
                    {
                        Config.SetVariable("[LBHOSTSERVERNAME]", Global.sLBHostServer);
                        Config.SetVariable("[LBHOSTSERVERFQDN]", Global.sLBHostServer);
                    }
                    else
                    {
                        Config.SetVariable("[LBHOSTSERVERNAME]", Global.sHostServer);
                        Config.SetVariable("[LBHOSTSERVERFQDN]", Global.sHostServer + "." + Config.GetVariable("[FQDN]"));
                    }
                }

                // Placed after the host name defaults because ReplaceVars substitutes
                // [LBHOSTSERVERNAME] into both host and workflow connection strings. Both strings
                // are set only when the host one is empty.
                if (String.IsNullOrEmpty(Config.GetVariable("[K2HOSTCONNECTIONSTRING]")))
                {
                    //setup the connections strings from our own users so we can control it
                    Config.SetVariable("[K2HOSTCONNECTIONSTRING]",
                        Config.ReplaceVars("Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;"
                                           + "Host=[LBHOSTSERVERNAME];Port=[HOSTSERVERPORT]"));

                    Config.SetVariable("[K2WFCONNECTIONSTRING]",
                        Config.ReplaceVars("Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;"
                                           + "Host=[LBHOSTSERVERNAME];Port=[WORKFLOWSERVERPORT]"));
                }

                this.CheckIfCreate();

                //check for interm version in DB
                if (!this.ValidateIntermVersion())
                    return false;

                return true;
            }

            // The same domain role check as DomainFixes, written inline for the non-Azure path.
            if (Network.IsInDomain() && Global.ProductConfig.Domainusercheck)
            {
                WindowsPrincipal principal = Global.CurrentWindowsPrincipal;
                if (!principal.IsInRole(new SecurityIdentifier("DU")) && !principal.IsInRole(new SecurityIdentifier("DA")))
                {
                    SourceCodeLog.LogMsg("AdvancedSQLPanel", Global.GetString("WELCOME_NOT_DOMAINUSER"));
                    Global.MsgBox(this.ParentForm, Global.GetString("WELCOME_NOT_ADMIN_HEADING"), Global.GetString("WELCOME_NOT_DOMAINUSER"),
                        MessageBoxButtons.OK);
                    return false;
                }
            }

            if (this.DoDBsExist())
                return false;

            if (!this.SqlConnectionsValid())
                return false;

            if (!this.AllSqlServersCaseInsensitive())
                return false;

            // Same load-balanced host name defaults as the Azure path above.
            if (string.IsNullOrEmpty(Config.GetVariable("[LBHOSTSERVERNAME]").Trim()))
            {
                if (Config.GetVariable("[ISNLB]").Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    Config.SetVariable("[LBHOSTSERVERNAME]", Global.sLBHostServer);
                    Config.SetVariable("[LBHOSTSERVERFQDN]", Global.sLBHostServer);
                }
                else
                {
                    Config.SetVariable("[LBHOSTSERVERNAME]", Global.sHostServer);
                    Config.SetVariable("[LBHOSTSERVERFQDN]", Global.sHostServer + "." + Config.GetVariable("[FQDN]"));
                }
            }
            // Same connection-string defaults as the Azure path, again after the host name is
            // settled.
            if (String.IsNullOrEmpty(Config.GetVariable("[K2HOSTCONNECTIONSTRING]")))
            {
                //setup the connections strings from our own users so we can control it
                Config.SetVariable("[K2HOSTCONNECTIONSTRING]",
                    Config.ReplaceVars("Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;"
                                       + "Host=[LBHOSTSERVERNAME];Port=[HOSTSERVERPORT]"));

                Config.SetVariable("[K2WFCONNECTIONSTRING]",
                    Config.ReplaceVars("Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;"
                                       + "Host=[LBHOSTSERVERNAME];Port=[WORKFLOWSERVERPORT]"));
            }
            this.CheckIfCreate();

            //check for interm version in DB
            if (!this.ValidateIntermVersion())
                return false;

            return true;
        }

        /// <summary>
        /// While the sub-panel is open, leaving the page only closes the sub-panel and restores OK
        /// and Next, without calling the base deactivation. Otherwise the connection checks run
        /// silently to push the runtime info into the Config variables before the base
        /// deactivation.
        /// </summary>
        public override void PanelDeActivate()
        {
            if (this._subPanelActive)
            {
                this.dbPanel.SendToBack();
                this.dbPanel.Visible = false;
                (this.ParentForm as Main).btnOk.Visible = false;
                (this.ParentForm as Main).btnNext.Visible = true;
                this._subPanelActive = false;
                return;
            }

            this.SqlConnectionsValid(false);
            base.PanelDeActivate();
        }

        /// <summary>
        /// Rebuilds the grid on every activation, so statuses reflect any change made on other
        /// pages.
        /// </summary>
        public override void ActivatePanel()
        {
            base.ActivatePanel();
            this.PopulateListView();
            if ((this.ParentForm as Main).btnNext.Visible)
                (this.ParentForm as Main).btnNext.Focus();
        }

        /// <summary>
        /// Reads the VERSION value of each database through its stored connection-string variable
        /// and collects those equal to the one listed version. A database with no readable version
        /// is ignored. The page is blocked only when EnforceDbVersionNode is on; otherwise the
        /// finding is only traced.
        /// </summary>
        public bool ValidateIntermVersion()
        {
            SC_Trace.Write("Validate interm version");
            List<string> dbs = new List<string>();
            foreach (var dbinfo in Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType].Databases)
            {
                var cur = DatabaseFunctions.GetDbVersion(Config.GetVariable(dbinfo.MainConnection.ConnectionStringToken), "VERSION");
                if (cur != null && cur.ToString().Equals("4.10100.1420.0"))
                {
                    var dbName = Config.GetVariable(dbinfo.MainConnection.DbNameToken);
                    SC_Trace.Write("Database in invalid state found: {0}", dbName);
                    dbs.Add(dbName);
                }
            }
            if (Global.ProductConfig.EnforceDbVersionNode && dbs.Count > 0)
            {
                Global.MsgBox(this.ParentForm, string.Format(Global.GetString("INVALIDDBVERSIONDETECTED"), "4.10100.1420.0"), MsgBoxType.Failure);
                return false;
            }
            SC_Trace.Write("Db state valid, EnforceDbVersionNode ={0}", Global.ProductConfig.EnforceDbVersionNode);
            return true;
        }

        /// <summary>
        /// Disposes the designer container together with the base panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Docked to fill the page and hidden at start; holds the SQL server sub-panel and covers
        /// the grid while it is shown.
        /// </summary>
        private System.Windows.Forms.Panel dbPanel;
        /// <summary>
        /// Change-all button whose click event runs BtnAllClick.
        /// </summary>
        public ImageButton.ImageButton btnAll;
        /// <summary>
        /// Read-only grid with one row per database and labels embedded over its cells.
        /// </summary>
        private DetailList lstDBcons;

        /// <summary>
        /// Designer layout. Each SetChildIndex(x, 0) call moves x to the front, so the final order
        /// from front to back is lblInfo, lblHeading, lstDBcons, dbPanel and btnAll. That is why
        /// AClick and BtnAllClick bring dbPanel to the front.
        /// </summary>
        private void InitializeComponent()
        {
            this.dbPanel = new System.Windows.Forms.Panel();
            this.btnAll = new ImageButton.ImageButton();
            this.lstDBcons = new SourceCode.SetupManager.DetailList();
            ((System.ComponentModel.ISupportInitialize)(this.lstDBcons)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblHeading.Location = new System.Drawing.Point(20, 23);
            // 
            // lblInfo
            // 
            this.lblInfo.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblInfo.Location = new System.Drawing.Point(22, 327);
            this.lblInfo.MaximumSize = new System.Drawing.Size(498, 46);
            this.lblInfo.MinimumSize = new System.Drawing.Size(498, 40);
            this.lblInfo.Size = new System.Drawing.Size(498, 40);
            // 
            // dbPanel
            // 
            this.dbPanel.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            this.dbPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dbPanel.Location = new System.Drawing.Point(0, 0);
            this.dbPanel.Name = "dbPanel";
            this.dbPanel.Size = new System.Drawing.Size(551, 370);
            this.dbPanel.TabIndex = 19;
            this.dbPanel.Visible = false;
            // 
            // btnAll
            // 
            this.btnAll.BackColor = System.Drawing.Color.White;
            this.btnAll.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnAll.ButtonBorderMask = null;
            this.btnAll.ButtonDownBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnAll.ButtonDownTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnAll.ButtonFocusImage = null;
            this.btnAll.ButtonImage = null;
            this.btnAll.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAll.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnAll.ButtonPressedTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnAll.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnAll.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnAll.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAll.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAll.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnAll.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnAll.enabled = true;
            this.btnAll.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnAll.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnAll.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnAll.HasBorder = true;
            this.btnAll.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnAll.Location = new System.Drawing.Point(429, 293);
            this.btnAll.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnAll.Name = "btnAll";
            this.btnAll.Size = new System.Drawing.Size(94, 29);
            this.btnAll.TabIndex = 83;
            this.btnAll.text = "Change &All";
            this.btnAll.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.BtnAllClick);
            // 
            // lstDBcons
            // 
            this.lstDBcons.AllowUserToAddRows = false;
            this.lstDBcons.AllowUserToDeleteRows = false;
            this.lstDBcons.AllowUserToResizeRows = false;
            this.lstDBcons.BackgroundColor = System.Drawing.Color.White;
            this.lstDBcons.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.lstDBcons.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.lstDBcons.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.lstDBcons.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.lstDBcons.Location = new System.Drawing.Point(25, 59);
            this.lstDBcons.Name = "lstDBcons";
            this.lstDBcons.ReadOnly = true;
            this.lstDBcons.RowHeadersVisible = false;
            this.lstDBcons.RowTemplate.Height = 16;
            this.lstDBcons.Size = new System.Drawing.Size(498, 227);
            this.lstDBcons.StandardTab = true;
            this.lstDBcons.TabIndex = 1;
            this.lstDBcons.TabStop = false;
            // 
            // AdvancedSqlPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.lstDBcons);
            this.Controls.Add(this.dbPanel);
            this.Controls.Add(this.btnAll);
            this.Name = "AdvancedSqlPanel";
            this.Load += new System.EventHandler(this.AdvancedSqlPanel_Load);
            this.Controls.SetChildIndex(this.btnAll, 0);
            this.Controls.SetChildIndex(this.dbPanel, 0);
            this.Controls.SetChildIndex(this.lstDBcons, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            ((System.ComponentModel.ISupportInitialize)(this.lstDBcons)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// LocalizePanel creates the fonts that PrepareListView and PopulateListView use, so it
        /// runs first.
        /// </summary>
        private void AdvancedSqlPanel_Load(object sender, EventArgs e)
        {
            this.LocalizePanel();
            this.PrepareListView();
        }
    }
}
