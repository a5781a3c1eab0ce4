using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Files;
using SourceCode.SetupManager.Panels;

namespace SourceCode.SetupManager
{
    partial class Config
    {
        /// <summary>
        /// Backing field for MainForm. It is static, so one form reference is shared by every
        /// caller of the class, and it stays null until MainForm is assigned.
        /// </summary>
        static Form _mainForm;

        /// <summary>
        /// Win32 import used by CheckDiskSpace. Its three out values are the bytes available to the
        /// caller, the total bytes and the total free bytes of the volume that holds the given
        /// folder. CheckDiskSpace reads only the last of these. CharSet.Auto selects the
        /// wide-character entry point, and SetLastError lets a failure be read afterwards through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetDiskFreeSpaceEx", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

        public static Form MainForm
        {
            get { return _mainForm; }
            set { _mainForm = value; }
        }

        /// <summary>
        /// Check if you can connect to the database
        /// </summary>
        /// <returns>true if you can connect, else returns false</returns>
        public static bool CheckDBConnection()
        {
            bool exist = false;
            string conStr = "";
            // The connection string is looked for in three places, in this order:
            // Configuration.config in the setup folder, then the older configuration path, then a
            // file named Configuration.config relative to the current working directory. The third
            // candidate is picked without checking that it exists. The existence test below then
            // decides whether any connection is attempted.
            string configFile = Path.Combine(Global.ProductConfig.SetupDir, "Configuration.config");

            SC_Trace.Write("Using config file: {0}", configFile);

            if (!File.Exists(configFile))
            {
                SC_Trace.Write("Config file does not exist using alternate");
                if (File.Exists(Global.ProductConfig.OldConfigurationConfig))
                {
                    configFile = Global.ProductConfig.OldConfigurationConfig;
                }
                else
                {
                    configFile = "Configuration.config";
                }
            }
            else
            {
                SC_Trace.Write("Config file exists");
            }

            // When no candidate file exists, the method traces this and returns false without
            // trying to connect.
            if (File.Exists(configFile))
			{
				var cfgDoc = new XmlDocument();
				cfgDoc.XmlResolver = null;
				// Loading the XML and finding the node happen outside the try block. Errors from a
				// malformed file or a missing configurationdatabase element therefore reach the
				// caller instead of turning into false.
				cfgDoc.Load(configFile);

				var rootNode = cfgDoc.DocumentElement;
				var node = (XmlElement)rootNode.SelectSingleNode("configurationdatabase");
				// The value is read from configurationdatabase/add[@key='connectionString'] under
				// the document root, which is the same element that GetInstalledConnectionStr and
				// GetDbConnectionString read.
				var connectionNode = (XmlElement)node.SelectSingleNode("add [@key = 'connectionString']");
				conStr = connectionNode.GetAttribute("value").ToString();

				try
				{
					SC_Trace.Write("Try opening connection to sql server.");
					// The connection is opened and closed again only to test that the server can
					// be reached. Any exception from assigning the string or opening it, such as a
					// malformed string, a bad login or an unreachable server, gives false.
					SqlConnection con = new SqlConnection();
					con.ConnectionString = conStr;
					con.Open();
					con.Close();
					exist = true;
				}
				catch
				{
					exist = false;
				}
			}
			else
			{
				SC_Trace.Write("Found not config file to check connection strings");
			}
            
            SC_Trace.Write("Connection Exist: {0}", exist);
            return exist;
        }

        #region DB Connection
        /// <summary>
        /// Reads one value from [HostServer].[Configuration] through DBQuery, using the installed
        /// connection string. When no row matches, FirstResult is null and the method returns an
        /// empty string, so callers cannot tell a missing row from an empty value.
        /// </summary>
        public static string GetVariableFromDb(string token)
        {
            string result = string.Empty;
            // The token goes into a string literal with each single quote doubled, so a token such
            // as [A'B] becomes '[A''B]'. A null token is treated as an empty one.
            string query = string.Format("SELECT [VariableValue] FROM [HostServer].[Configuration] WHERE [VariableToken] = '{0}'", (token ?? string.Empty).Replace("'", "''"));

            // GetInstalledConnectionStr is evaluated on every call, so each lookup reads the setup
            // configuration file again.
            DBQueryResultList list = DBQuery.RunQuery(query, GetInstalledConnectionStr(), true);
            if (list.FirstResult != null)
            {
                result = list.FirstResult.ToString();
            }

            return result;
        }

        /// <summary>
        /// Loads the variables when no connection string is given. For an installed product it
        /// reads the database only while Global.bLoadedVarsFromDB is false. For a product that is
        /// not installed it detects the structure, seeds the database tokens and applies both
        /// default sets. On either path it then makes sure a fixed group of mail, SMTP, domain and
        /// flag tokens exists, reloads the license keys and rechecks the structure type.
        /// </summary>
        public static void GetVarsFromDb()
        {
            // No reason to get variables when product not installed.
            if (Global.ProductConfig.ProductInstalled)
            {
                if (!Global.bLoadedVarsFromDB)
                {
                    SC_Trace.Write("Variables not loaded from DB yet.");
                    try
                    {
                        // GetVarsFromDb(string) first runs detection and then a non-forced load.
                        // Any exception is only logged as information, and the method carries on
                        // with whatever variables are already in memory.
                        GetVarsFromDb(GetInstalledConnectionStr());
                    }
                    catch
                    {
                        SourceCodeLog.LogMsg("Config.cs", "Unable to retrieve variables.", SourceCodeLog.MSG_ID.INFORMATION);
                    }
                }
            }
            else
            {
                // Detection runs first because it sets the structure type only while none is
                // chosen. InitDbVariables then seeds the connection, name and server tokens from
                // that structure's databases. After that, the no-database defaults run before the
                // general defaults and machine paths.
                DetectDataStructure(GetInstalledConnectionStr());
                InitDbVariables();
                setDefaultVariablesNoDb();
                setDefaultVariables();
            }

            //Check exchange variables
            if (!Global.ConfigVariables.ContainsKey("[EXCHANGEDEFAULTSERVER]"))
            {
                // These four tokens are created empty only when [EXCHANGEDEFAULTSERVER] has no key
                // at all. A key that exists with an empty value leaves all four untouched.
                Config.SetVariable("[EXCHANGEDEFAULTSERVER]", string.Empty);
                Config.SetVariable("[EXCHANGEDEFAULTSTORAGEGROUP]", string.Empty);
                Config.SetVariable("[EXCHANGEDEFAULTMAILBOXDATABASE]", string.Empty);
                Config.SetVariable("[EWSURL]", string.Empty);
            }

            // [ISNLB] becomes the text "false" when it is missing or empty. GetBoolVariable later
            // reads that text as false.
            if (string.IsNullOrEmpty(GetVariable("[ISNLB]")))
            {
                Config.SetVariable("[ISNLB]", "false");
            }

	    // The anonymous SMTP string is built only when [SMTP] has a value and [EXCHANGEONLINE] is
	    // not true. MailServer parses [SMTP] into a port, a TLS flag and a DNS name. For example,
	    // port 25, TLS False and host mail1 give "Port=25;TLS=False;Host
	    // Name=mail1;Authentication=Anonymous". SetVariableIfEmpty keeps any value that is already
	    // stored.
	    if (!Config.VariableEmpty("[SMTP]") && !GetBoolVariable("[EXCHANGEONLINE]"))
            {
                MailServer mailServer = new MailServer(Config.GetVariable("[SMTP]"));
                Config.SetVariableIfEmpty("[SMTPCONNECTIONSTRINGANONYMOUS]", "Port=" + mailServer.Port + ";TLS=" + mailServer.SmtpTls + ";Host Name=" + mailServer.DnsName + ";Authentication=Anonymous");
            }
            else
            {
                Config.SetVariableIfEmpty("[SMTPCONNECTIONSTRINGANONYMOUS]", "");
            }

            // [SMTPCONNECTIONSTRING] falls back to the anonymous string only when it has no value
            // of its own. This line must therefore come after the two branches above, which settle
            // [SMTPCONNECTIONSTRINGANONYMOUS].
            Config.SetVariableIfEmpty("[SMTPCONNECTIONSTRING]", Config.GetVariable("[SMTPCONNECTIONSTRINGANONYMOUS]"));
            
            Config.SetVariableIfEmpty("[SMTPUSER]", string.Empty);
            Config.SetVariableIfEmpty("[SMTPUSERPASS]", string.Empty);

            Config.SetVariableIfEmpty("[SERVICEACCOUNTK2FQN]", string.Empty);

            //Check notify mail variable
            if (VariableEmpty("[NOTIFYEMAIL]"))
            {
                // When [NOTIFYEMAIL] is empty, the sender is taken from the first sendmailfrom
                // element of the event bus server config under the install folder. A missing file,
                // a missing element or a parse error all fall back to a fixed placeholder address.
                SC_Trace.Write("Attempt to populate [NOTIFYEMAIL] empty variable");
                string notifyMail;
                try
                {
                    string eventBusServerConfig = Path.Combine(Global.ProductConfig.InstallDir, @"Host Server\Bin\SourceCode.EventBus.Server.config");
                    var cfgDoc = new XmlDocument();
                    cfgDoc.XmlResolver = null;
                    cfgDoc.Load(eventBusServerConfig);
                    notifyMail = cfgDoc.SelectSingleNode("//sendmailfrom").InnerText;
                }
                catch
                {
                    SC_Trace.Write("Could not load notify mail from eventbus.server.config file, defaulting to system@mail.example");
                    notifyMail = "system@mail.example";
                }
                SetVariable("[NOTIFYEMAIL]", notifyMail);
            }
            else
            {
                // When [NOTIFYEMAIL] already has a value, it is copied to [OLDNOTIFYEMAIL], so the
                // earlier address stays available next to any change made later.
                SetVariable("[OLDNOTIFYEMAIL]", GetVariable("[NOTIFYEMAIL]"));
            }

            // A non-empty [POINTTOPEARLUPGRADE] is reset to "false" here, whatever its previous
            // text. An empty one stays empty.
            if (!VariableEmpty("[POINTTOPEARLUPGRADE]"))
                SetVariable("[POINTTOPEARLUPGRADE]", "false");

            // Flags if we are connecting to new exchange integration
            SetVariable("[EXCHANGE_CHANGED]", "False");

            // [SKIP_PANELS] defaults to "False" only when it is empty, whereas [EXCHANGE_CHANGED]
            // above is reset on every call.
            if (VariableEmpty("[SKIP_PANELS]"))
                SetVariable("[SKIP_PANELS]", "False");

            // EnsureDomainVariables fills only LDAP tokens that are empty, so running it again
            // after other default passes leaves existing values as they are.
            EnsureDomainVariables();

            SC_Trace.Write("DB connection updated, get license keys from DB");

            // The license keys are reloaded and the structure type rechecked last, after the
            // connection string and variables above are in place.
            Global.GetLicenseKey();

            EnsureDataStructureTypeIsSet();
        }

        /// <summary>
        /// Re-runs structure detection with force against [HOSTSERVERCONNECTIONSTRING], but only
        /// when the type is NotSet or New and the install type is UPDATEK2 or INTERACTIVE. In every
        /// other case it only writes a trace line. Forced detection overwrites the type unless the
        /// database cannot be read, in which case GetDataStructure returns Unknown and the current
        /// type is kept.
        /// </summary>
        private static void EnsureDataStructureTypeIsSet()
        {
            if (Global.ProductConfig.DataStructureType == ProductConfig.StructureType.NotSet || Global.ProductConfig.DataStructureType == ProductConfig.StructureType.New)
            {
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPDATEK2 || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.INTERACTIVE)
                {
                    SC_Trace.Write("Datastructe type: {0} and InstallType is {1}", Global.ProductConfig.DataStructureType, Global.ProductConfig.InstallType);
                    SC_Trace.Write("Run database structure detection again to make sure the connected database is valid.");
                    // Datastructure type is updated as part of the check
                    DetectDataStructure(GetVariable("[HOSTSERVERCONNECTIONSTRING]"), true);
                    return;
                }
            }

            SC_Trace.Write("No need to re-detect data strucutre");
        }

        /// <summary>
        /// Get variables from the database
        /// </summary>
        /// <param name="sConnection">connectionstring to the database</param>
        /// <remarks>In the configuration table some configurations are saved for example workspace url</remarks>
        public static void GetVarsFromDb(string sConnection, bool forceReload)
        {
            SC_Trace.WriteIndent("Start Get Vars From DB");
            SC_Trace.Write("Connectionstring populated: {0}", !string.IsNullOrEmpty(sConnection));

            // Counts the Configuration rows read in this call, including the obsolete ones. It
            // decides below whether the database counts as the source of values or the no-database
            // defaults are applied instead.
            int variablesRetrieved = 0;

			if (forceReload)
			{
				SC_Trace.Write("Flagged to force reload.");
				// Clearing the flag makes the block below read the table again, even after an
				// earlier successful load.
				Global.bLoadedVarsFromDB = false;
			}

			// The connection is stored before loading. SetEncryptedVariable prefers it over
			// [HOSTSERVERCONNECTIONSTRING] when the two differ and this one points at a host
			// server database.
			Global.sHostServerDbConnectionString = sConnection;

			if (!Global.bLoadedVarsFromDB)
            {
                // Init Connection
                var dsConnection = (ProductConfig.CfgDataStructure)Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
                // The structure is looked up by the current DataStructureType, so that type
                // decides which database definitions, default name and GUIDs are used.
                var dbHostServer = dsConnection.Databases["[HOSTSERVERDBNAME]"];
                // The database name is the [HOSTSERVERDBNAME] token, or the data model's default
                // runtime name when that token is empty.
                string sDataBase = GetVariable("[HOSTSERVERDBNAME]");
                if (string.IsNullOrEmpty(sDataBase)) {
                    sDataBase = dbHostServer.MainConnection.RuntimeDbInfo.DatabaseName;
				}

				//If the configured DB Name does not match the initial catalog of the connectionstring, we use the initial catalog instead.
				var b = new System.Data.SqlClient.SqlConnectionStringBuilder(sConnection);
				var initialCatalog = b.InitialCatalog;
				var sGuid = string.Empty;
                bool exist = false;

				// Example: with [HOSTSERVERDBNAME] set to DbA and a connection string with Initial
				// Catalog=DbB, the name becomes DbB. With Initial Catalog=master, or dba in any
				// letter case, DbA is kept.
				if (!(sDataBase.Equals(initialCatalog, StringComparison.OrdinalIgnoreCase) || initialCatalog.Equals("master", StringComparison.OrdinalIgnoreCase)))
				{
				    sDataBase = initialCatalog;
				}

                DatabaseFunctions db = new DatabaseFunctions(Global.ProductConfig.SqlTimeout);
                // DatabaseFunctions is built with the product's SQL timeout. TestDBConnection
                // checks the chosen database name on the server of this connection string.
                exist = db.TestDBConnection(sDataBase, sConnection);

                // Get the setup GUID
                sGuid = dbHostServer.DbGuid;
                // A database is accepted if its stored setup GUID matches either the model's main
                // GUID or its alternate GUID. Both are tried below.
                string altGuid = dbHostServer.AltGuid;

                if (exist)
                {
                    // If the database exists, make sure it's the correct setup database type
                    if (ValidDBType(sDataBase, sConnection, sGuid) || ValidDBType(sDataBase, sConnection, altGuid))
                    {
                        SC_Trace.WriteIndent("Retrieving variables...");
                        // [HOSTSERVERCONNECTIONSTRING] and [AZURE_THUMBPRINT] are read before the
                        // full table scan. Once [AZURE_THUMBPRINT] holds a value, SetVariable no
                        // longer passes encrypted tokens to SetEncryptedVariable, so the matching
                        // rows below are stored exactly as read.
                        var hostServerConnection = GetVariableFromDb("[HOSTSERVERCONNECTIONSTRING]");
                        if (!string.IsNullOrEmpty(hostServerConnection))
                        {
                            SetVariable("[HOSTSERVERCONNECTIONSTRING]", hostServerConnection);
                        }

                        var remoteThumbprint = GetVariableFromDb("[AZURE_THUMBPRINT]");
                        if (!string.IsNullOrEmpty(remoteThumbprint))
                        {
                            SetVariable("[AZURE_THUMBPRINT]", remoteThumbprint);
                        }

                        using (SqlConnection SQLConnection = new SqlConnection(sConnection))
                        {
                            try
                            {
                                // A failure to open the connection is swallowed by the empty outer
                                // catch. No variables are set and the count stays zero, so the
                                // no-database defaults run further down.
                                SQLConnection.Open();
                                SqlCommand SQLCommand = SQLConnection.CreateCommand();
                                SQLCommand.Connection = SQLConnection;
                                try
                                {
                                    SQLCommand.CommandText = "Select * from Configuration";
                                    SqlDataReader sqlReader = SQLCommand.ExecuteReader();
                                    // Obsolete rows are collected by token. Add throws on a
                                    // repeated token, and the inner catch then ends the read with
                                    // a logged failure.
                                    Dictionary<string, string> obsoleteVariables = new Dictionary<string, string>();
                                    while (sqlReader.Read())
                                    {
                                        variablesRetrieved++;
                                        string token = sqlReader["VariableToken"].ToString();
                                        // Tokens in SC_Product.XmlVariables are held back.
                                        // AddMissingObsoleteVaraiables applies them after the
                                        // loop, and only when the machine XML has no entry for
                                        // them. All other tokens are set as they are read.
                                        if (SC_Product.XmlVariables.Contains(token))
                                        {
                                            // Collect obsolete variables to be added later if needed (none exist)
                                            SC_Trace.Write("Potential obsolete variable found: {0}", token);
                                            obsoleteVariables.Add(token, sqlReader["VariableValue"].ToString());
                                        }
                                        else
                                        {
                                            //Prevent some variables from being overridden by the DB variables while working with exchange
                                            if (!VariableOnIgnoreList(sqlReader["VariableToken"].ToString()))
                                            {
                                                // Tokens on the ignore list keep their in-memory
                                                // values. forceDecrypt is true here, so
                                                // SetEncryptedVariable queries the decrypted value
                                                // even when the token is already in memory, unless
                                                // [AZURE_THUMBPRINT] is set.
                                                SetVariable(token, sqlReader["VariableValue"].ToString(), true, true);
                                            }

                                            // Outside a domain, the [USRMGRTYPE] row also sets
                                            // Global.UType, which later chooses [INST_Label]. Any
                                            // value other than the three listed leaves UType
                                            // unchanged.
                                            if (sqlReader["VariableToken"].ToString() == "[USRMGRTYPE]" && !Network.IsInDomain())
                                            {
                                                switch (sqlReader["VariableValue"].ToString())
                                                {
                                                    case "UMTYPE_SQLUM":
                                                        Global.UType = Network.UserManagerType.SQL;
                                                        break;
                                                    case "UMTYPE_ADUM":
                                                        Global.UType = Network.UserManagerType.AD;
                                                        break;
                                                    case "UMTYPE_NONE":
                                                        Global.UType = Network.UserManagerType.None;
                                                        break;
                                                }
                                            }
                                        }
                                    }

                                    // Obsolete tokens are applied after every regular row, so the
                                    // machine XML variable from the table is already in memory
                                    // when they are checked against it.
                                    AddMissingObsoleteVaraiables(obsoleteVariables);
                                    Global.bLoadedVarsFromDB = true;
                                    SourceCodeLog.LogMsg("Config.cs", variablesRetrieved + " variables set", SourceCodeLog.MSG_ID.INFORMATION);

                                    // write variables to log file.
                                    SourceCodeLog.LogMsg("Database Variables", "                     Database Variables                 ", SourceCodeLog.MSG_ID.INFORMATION);
                                    SourceCodeLog.LogMsg("Database Variables", "--------------------------------------------------------", SourceCodeLog.MSG_ID.INFORMATION);
                                    foreach (KeyValuePair<string, string> pair in Global.ConfigVariables)
                                    {
                                        // Keys containing "PASS]" are left out of the log, so
                                        // password tokens such as [SMTPUSERPASS] are not written
                                        // there.
                                        if (pair.Key.Contains("PASS]") == false)
                                            SourceCodeLog.LogMsg("Database Variables", pair.Key + ": " + pair.Value + "               ", SourceCodeLog.MSG_ID.INFORMATION);
                                    }
                                    SourceCodeLog.LogMsg("Database Variables", "-------------------------------------------------------", SourceCodeLog.MSG_ID.INFORMATION);
                                }
                                catch (Exception E)
                                {
                                    // A failure part-way through the read leaves the loaded flag
                                    // false. The count still includes the rows read so far, so a
                                    // partial read is still treated as values from the database
                                    // below.
                                    SC_Trace.Write("Unable to retrieve Database variable set: " + E.Message);
                                    SourceCodeLog.LogMsg("Config.cs", "Unable to retrieve Database variable set: " + E.Message, SourceCodeLog.MSG_ID.INFORMATION);
                                }
                                finally
                                {
                                    // The command is disposed and the connection closed on success
                                    // and on failure alike, before the pause noted below.
                                    SQLCommand.Dispose();
                                    SQLConnection.Close();
                                    //needs this to give enough time for the connection to the db to close itself.
                                    Thread.Sleep(500);
                                }
                            }
                            catch
                            {
                            }
                        }

                        // With a server license, [LICENSEUSER] and [LICENSEDATA] are blanked after
                        // the load, replacing whatever the table held.
                        if (Global.ServerLicense)
                        {
                            SetVariable("[LICENSEUSER]", string.Empty);
                            SetVariable("[LICENSEDATA]", string.Empty);
                        }
                        SC_Trace.WriteUnindent("Finished retrieving variables.");
                    }
                    else 
                    {
						// If the Consolidated model's GUIDs do not match, the type is switched to
						// Legacy and the whole load runs again with Legacy's database definitions
						// and GUIDs. Because the type is now Legacy, a second mismatch takes the
						// else branch, so there is no further retry.
						if (Global.ProductConfig.DataStructureType == ProductConfig.StructureType.Consolidated)
						{
							SC_Trace.Write("Could not get variables from Consolidated database, attempt to get variables from Legacy Database...");

							//Reset the datastructure type since we are swithcing to legacy
							Global.ProductConfig.DataStructureType = ProductConfig.StructureType.Legacy;
							GetVarsFromDb(sConnection, forceReload);
						}
						else
						{
							SC_Trace.Write("Database type validation failed. Could not proceed to retrieve variables from datavase " + sDataBase + " on connection " + sConnection);
						}
                    }
                }
                else
                {
                    // When the database cannot be reached, the connection, name and server tokens
                    // are seeded from the data model instead.
                    InitDbVariables();
                }
            }

            //if we got some variables from the db don't use the default values
            if (variablesRetrieved > 0)
            {
                // This branch needs at least one row read in this call. When variables were
                // already loaded and no reload was forced, the count stays zero and the else
                // branch applies setDefaultVariablesNoDb.
                Global.bVarsFromDBExist = true;

                //stick the new values right into the old variables to use (leave the old ones for information)
                foreach (KeyValuePair<string, string> pair in Global.ConfigVariables)
                {
                    string key = pair.Key;
                    string value = pair.Value;
                    // Only keys not yet present are copied into aOldConfigVariables, so the first
                    // value recorded for each token survives later reloads.
                    if (!Global.aOldConfigVariables.ContainsKey(key))
                        Global.aOldConfigVariables.Add(key, value);
                }

                SourceCodeLog.LogMsg("Config.cs", "Reconfigure Variables successfully recieved", SourceCodeLog.MSG_ID.INFORMATION);

                // [LASTUPDATE] is today's date at midnight, formatted by DateTime.ToString in the
                // current culture.
                Config.SetVariable("[LASTUPDATE]", new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).ToString());
            }
            else
            {
                setDefaultVariablesNoDb();
            }

            // setDefaultVariables runs on both paths and rewrites the path and machine tokens with
            // values taken from this machine.
            setDefaultVariables();

            // [INST_Label] follows Global.UType: SQL gives one label, while AD and None share the
            // other. Any other value leaves the token as it was.
            switch (Global.UType)
            {
                case Network.UserManagerType.SQL:
                    SetVariable("[INST_Label]", "K2SQL");
                    break;

                case Network.UserManagerType.AD:
                case Network.UserManagerType.None:
                    SetVariable("[INST_Label]", "CALRELIO");
                    break;
            }

            SC_Trace.Write("DB connection updated, get license keys from DB");
            Global.GetLicenseKey();
            
            EnsureDataStructureTypeIsSet();

            SC_Trace.WriteUnindent("End Get Vars From DB");
		
		}

        /// <summary>
        /// Applies the obsolete tokens held back from the Configuration table. The per-machine XML
        /// is read from the token made of this computer's name in brackets, for example [SRV01]. An
        /// obsolete token is applied only when that XML has no Var element with the same Name. If
        /// the machine token is empty, the document stays empty, SelectSingleNode finds nothing and
        /// every obsolete value is applied. An error such as malformed XML stops the loop and is
        /// traced; tokens applied before it stay set.
        /// </summary>
        private static void AddMissingObsoleteVaraiables(Dictionary<string, string> obsoleteVariables)
        {
            SC_Trace.Write("Check all missing obsolete variables");

            try
            {
                if (obsoleteVariables.Count > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    string machineVariable = GetVariable("[" + Environment.MachineName + "]");
                    if (string.IsNullOrEmpty(machineVariable))
                    {
                        SC_Trace.Write("No existing XML variable found for machine: {0}", Environment.MachineName);
                    }
                    else
                    {
                        doc.LoadXml(machineVariable);
                    }

                    foreach (KeyValuePair<string, string> obsolete in obsoleteVariables)
                    {
                        var existingNode = doc.SelectSingleNode("//Var[@Name='" + obsolete.Key + "']");
                        if (existingNode == null)
                        {
                            SC_Trace.Write("No existing variable found for: {0}, using obsolete value: {1}", obsolete.Key, obsolete.Value);
                            SetVariable(obsolete.Key, obsolete.Value);
                        }
                        else
                        {
                            SC_Trace.Write("Obsolete variable ignored: {0}", obsolete.Key);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                SC_Trace.Write("Could not set all obsolete variables: {0}", error.ToString());
            }
        }

        /// <summary>
        /// Returns true for license-related tokens only while the SERVER or SERVER_SF component is
        /// selected, so on such installs the in-memory values win over the database copies.
        /// Matching is exact and case-sensitive: [LICENSEKEY] is skipped, but [licensekey] would be
        /// loaded. With neither component selected, every token is loaded.
        /// </summary>
        private static bool VariableOnIgnoreList(string tokenName)
        {
            if (Global.ProductConfig.GetComponent("SERVER").ComponentSelected || Global.ProductConfig.GetComponent("SERVER_SF").ComponentSelected)
            {
                List<string> ignoreList = new List<string>{"[MACHINEKEY]", "[LICENSEKEY]", "[LICENSEUSER]", "[LICENSEPASS]", "[PROCESSORS]", "[USERS]", "[EXPIREDATE]", "[EXPIRES]", "[LICENSETYPE]", "[MACHINEKEY]", "[LICENSEDPRODUCT]", "[RUNTIME_PROCESSORS]", "[RUNTIME_USERS]", "[RUNTIME_EXPIREDATE]", "[RUNTIME_EXPIRES]", "[RUNTIME_LICENSEKEY]", "[RUNTIME_LICENSETYPE]", 
                    "[RUNTIME_MACHINEKEY]", "[RUNTIME_LICENSEDPRODUCT]", "[RUNTIME_WFENAME]", "[FORMS_PROCESSORS]", "[FORMS_USERS]", "[FORMS_EXPIREDATE]", "[FORMS_EXPIRES]", "[FORMS_LICENSEKEY]", "[FORMS_LICENSETYPE]", "[FORMS_MACHINEKEY]", "[FORMS_LICENSEDPRODUCT]", "[FORMS_WFENAME]"};

                foreach (string s in ignoreList)
                {
                    if (tokenName.Equals(s))
                    {
                        SC_Trace.Write("Skipping variable load: {0}", tokenName);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs detection first, which changes the type only while it is NotSet. It then loads
        /// without forcing, so a call after a successful load skips the table read and only
        /// reapplies the defaults and license keys.
        /// </summary>
        public static void GetVarsFromDb(string sConnection)
        {
            //When calling this function when no connection string has been set
            //we want to make sure to run the detection so people don't encounter issues.
            DetectDataStructure(sConnection);
            GetVarsFromDb(sConnection, false);
        }

        public static void DetectDataStructure(string connectionstring)
        {
            DetectDataStructure(connectionstring, false);
        }

        /// <summary>
        /// Sets the product's data structure type from the database of the connection. Without
        /// force a type that is already set is kept, because the database panels set it from the
        /// user's choices; a database that can't be read leaves the type as it is.
        /// </summary>
        public static void DetectDataStructure(string connectionstring, bool force)
        {
            if (!force && Global.ProductConfig.DataStructureType != ProductConfig.StructureType.NotSet)
            {
                return;
            }

            ProductConfig.StructureType detected = GetDataStructure(connectionstring);
            if (detected != ProductConfig.StructureType.Unknown)
            {
                Global.ProductConfig.DataStructureType = detected;
            }
        }

        /// <summary>
        /// The structure of the database the connection names: Unknown when it can't be reached,
        /// New when it holds no host server configuration yet, and otherwise Legacy or
        /// Consolidated by its version, with the same dividing version as GetInstalledStructureType.
        /// </summary>
        public static ProductConfig.StructureType GetDataStructure(string connectionstring)
        {
            ProductConfig.StructureType detected = ProductConfig.StructureType.Unknown;
            // An empty connection string or a failed TestConnection leaves the result Unknown,
            // which DetectDataStructure does not store.
            if (!string.IsNullOrEmpty(connectionstring) && DatabaseFunctions.TestConnection(connectionstring))
            {
                if (!DatabaseFunctions.IsHostServerDatabase(connectionstring))
                {
                    detected = ProductConfig.StructureType.New;
                }
                else if (DatabaseFunctions.GetDbVersion(connectionstring, "VERSION").CompareTo(new Version(4, 12059, 1, 0)) < 0)
                {
                    detected = ProductConfig.StructureType.Legacy;
                }
                else
                {
                    detected = ProductConfig.StructureType.Consolidated;
                }
            }
            SC_Trace.Write("Detected data structure: {0}", detected);
            return detected;
        }

        /// <summary>
        /// Works out the structure type without forced detection. For an installed product it
        /// trusts the structure marked as installed in Product.Config, checks a New entry against
        /// the database version, and otherwise falls back to a connection test and the installed
        /// version. For a new install it decides by license type alone.
        /// </summary>
        public static ProductConfig.StructureType GetInstalledStructureType()
        {
            SC_Trace.WriteIndent("Determining installed StructureType...");

			ProductConfig.StructureType cfgDS = ProductConfig.StructureType.NotSet;

            if (Global.ProductConfig.ProductInstalled)
            {
                SC_Trace.Write("Product is installed.");

                // Installed product
                string cfgFile = Path.Combine(Global.ProductConfig.SetupDir, "Product.Config");

                if (File.Exists(cfgFile))
                {
                    SC_Trace.Write(cfgFile + " exists.");

                    try
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(cfgFile);

                        // Only the structure with installed='true' is read. Its type attribute
                        // must be an exact StructureType name; otherwise Enum.Parse throws into
                        // the empty catch below and the type stays NotSet.
                        var node = xmlDoc.DocumentElement.SelectSingleNode("datamodel/structure[@installed='true']");
                        if (node != null)
                        {
                            SC_Trace.Write("Node datamodel/structure[@installed='true'] detected.");

                            XmlAttribute att = node.Attributes["type"];
                            cfgDS = (ProductConfig.StructureType)Enum.Parse(typeof(ProductConfig.StructureType), att.Value);

                            // If the structure is marked as clean, but a database exists, default to consolidated.
                            if (cfgDS == ProductConfig.StructureType.New)
                            {
                                // If the database version exists, it's consolidated
                                if(DatabaseFunctions.GetDbVersion(GetInstalledConnectionStr(), "VERSION").Major != 0)
                                {
                                    // A New entry becomes Consolidated when the installed database
                                    // reports a VERSION whose major part is not 0. A major part of
                                    // 0 keeps New.
                                    SC_Trace.Write("Database exists, cannot be clean, default to Consolidated");
                                    cfgDS = ProductConfig.StructureType.Consolidated;
                                }
                                else
                                {
                                    SC_Trace.Write("No database exists, clean type is valid");
                                }
                            }
                        }
                        else
                        {
                            SC_Trace.Write("Node \"datamodel/structure[@installed='true']\" not detected.");
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    SC_Trace.Write(cfgFile + " does not exist.");
                }

                // NotSet at this point means Product.Config was missing, unreadable or had no
                // installed structure.
                if (cfgDS == ProductConfig.StructureType.NotSet)
                {
                    DatabaseFunctions dbFunc = new DatabaseFunctions(30);
                    // The probe uses the [HOSTSERVERDBNAME] and [HOSTSERVERCONNECTIONSTRING]
                    // tokens. If the database cannot be reached, the three listed license types
                    // map to Consolidated and every other type to New.
                    if (!dbFunc.TestDBConnection(GetVariable("[HOSTSERVERDBNAME]"), GetVariable("[HOSTSERVERCONNECTIONSTRING]")))
                    {
                        SC_Trace.Write("Db does not exist.");
                        if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SKATPlatform)) ||
                            Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.WorkflowOnly)) ||
                            Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.MassTransit)))
                        {
                            cfgDS = ProductConfig.StructureType.Consolidated;
                        }
                        else
                        {
                            cfgDS = ProductConfig.StructureType.New;
                        }
                    }
                    else
                    {
                        // Example: an InstalledVersion of 4.12059.0.0 compares below the base and
                        // gives Legacy, while 4.12059.1.0 gives Consolidated. A string that is not
                        // a valid version makes the Version constructor throw, outside any catch
                        // in this method.
                        Version currentVersion = new Version(Global.ProductConfig.InstalledVersion);
                        SC_Trace.Write("Installed product version: " + currentVersion);
                        Version baseVersion = new Version(4, 12059, 1, 0);
                        SC_Trace.Write("Base version: " + baseVersion);

                        int result = currentVersion.CompareTo(baseVersion);
                        if (result < 0)
                        {
                            SC_Trace.Write(currentVersion + " < " + baseVersion);
                            cfgDS = ProductConfig.StructureType.Legacy;
                        }
                        else
                        {
                            SC_Trace.Write(currentVersion + " >= " + baseVersion);
                            cfgDS = ProductConfig.StructureType.Consolidated;
                        }
                    }
                }
            }
            else
            {
                SC_Trace.Write("Product is not installed.");

                // New install
                if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SKATPlatform)) ||
                    Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.WorkflowOnly)) ||
                    Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.MassTransit)))
                {
                    // A product that is not installed is decided by license type only: the same
                    // three license types give Consolidated and all others New.
                    cfgDS = ProductConfig.StructureType.Consolidated;
                }
                else
                {
                    cfgDS = ProductConfig.StructureType.New;
                }
            }

            SC_Trace.WriteUnindent("Finished determining the installed StructureType. StructureType = " + cfgDS.ToString());
            return cfgDS;
        }

        /// <summary>
        /// Reads the host server connection string from Setup\Configuration.config under
        /// CommonPaths.GetInstallDir(). If that file is missing, it falls back to the older
        /// configuration path and then to Configuration.config relative to the current directory.
        /// When no file or value is found, the method logs it and returns an empty string.
        /// </summary>
        public static string GetInstalledConnectionStr()
        {
            SC_Trace.Write("Try to detect installed connection string.");

            string sCon = String.Empty;
            string cfgFile = Path.Combine(Path.Combine(CommonPaths.GetInstallDir(), "Setup"), "Configuration.config");
            SC_Trace.Write("Detecting connection string from: {0}", cfgFile);

            if (!File.Exists(cfgFile))
            {
                SC_Trace.Write("File does not exist, defaulting value.");
                // Old style config files
                cfgFile = File.Exists(Global.ProductConfig.OldConfigurationConfig) ? Global.ProductConfig.OldConfigurationConfig : "Configuration.config";
                SC_Trace.Write("Detecting connection string from: {0}", cfgFile);
            }

            SC_Trace.Write("Get connection string from file: {0}", cfgFile);
            if (File.Exists(cfgFile))
            {
                XmlDocument cfgDoc = new XmlDocument();
                cfgDoc.XmlResolver = null;
                cfgDoc.Load(cfgFile);

                var rootNode = cfgDoc.DocumentElement;
                var node = rootNode.SelectSingleNode("configurationdatabase");
                var connectionNode = node.SelectSingleNode("add [@key = 'connectionString']");

                try
                {
                    // A missing value attribute makes GetNamedItem return null. The exception that
                    // follows is caught, so the method returns an empty string.
                    sCon = connectionNode.Attributes.GetNamedItem("value").Value.ToString();
                }
                catch
                {
                    SourceCodeLog.LogMsg("Config.cs", "Unable to get HostServer connectionstring.", SourceCodeLog.MSG_ID.INFORMATION);
                }
            }
            else
            {
                SourceCodeLog.LogMsg("Config.cs", "Unable to get HostServer connectionstring. File does not exist: " + cfgFile, SourceCodeLog.MSG_ID.INFORMATION);
            }

            SC_Trace.Write("Detected connection string: {0}", sCon);
            return sCon;
        }
        #endregion
        #region Variables
        /// <summary>
        /// Does nothing unless Global_Setup.bLog is set. Logging is started only if it is not
        /// already on. The folder is SetupDir\Log, or InstallDir\&lt;folder&gt;\Log when
        /// Global_Setup.sConfigFolder is set; for example a folder name of Cfg gives
        /// InstallDir\Cfg\Log. The file is named after the product, and GetLogFileName and
        /// DumpCachedLog run whether or not logging was already on.
        /// </summary>
        public static void StartLogging()
        {
            if (Global_Setup.bLog)
            {
                if (SourceCodeLog.IsLoggingOn() == false)
                {
                    string logFolder = string.Empty;
                    if (string.IsNullOrEmpty(Global_Setup.sConfigFolder)) {
                        logFolder = Path.Combine(Global.ProductConfig.SetupDir, "Log");
					}
					else {
                        logFolder = Path.Combine(Global.ProductConfig.InstallDir, Global_Setup.sConfigFolder + @"\Log");
					}
					SourceCodeLog.StartLogging(logFolder, Global.ProductConfig.Name + " Install.Log");
                }

                SourceCodeLog.GetLogFileName();
                SourceCodeLog.DumpCachedLog();
            }
        }

        /// <summary>
        /// Sets the default variables
        /// </summary>
        /// <remarks>If component in database not installed set the default variables</remarks>  
        private static void setDefaultVariables()
        {
            // Runs after every load. It sets [OOBREPORTSFQN] to a fixed assembly-qualified type
            // name and recomputes [HOSTSERVERNAME] and the machine paths. For each component type
            // present, it copies the current user token into the matching PREVIOUS_ token, so the
            // value from before any panel edit remains readable next to the new one.
            SC_Trace.WriteIndent("Setting default variables...");

            SetVariable("[OOBREPORTSFQN]", "SourceCode.Workspace.OOBReports.ReportServerConnection, SourceCode.Workspace.OOBReports, Version=4.0.0.0, Culture=neutral, PublicKeyToken=16a2c5aaaa1b130d");

            // Path-related variables are set before the machine-specific ones.
            // setMachineSpecificVariables builds [HOSTSERVERFQDN] from [HOSTSERVERNAME] when that
            // FQDN is empty, so the host name must already be settled.
            setPathRelatedVariables();
            setMachineSpecificVariables();

            if (Global.AnyComponentPresent("WORKSPACE"))
            {
                SetVariable("[PREVIOUS_WORKSUSER]", GetVariable("[WORKSUSER]"));
            }

            if (Global.AnyComponentPresent("WEB_SF"))
            {
                SetVariable("[PREVIOUS_SFUSER]", GetVariable("[SFUSER]"));
            }

            if (Global.AnyComponentPresent("RUNTIME_SF"))
            {
                SetVariable("[PREVIOUS_RUNTIMEUSER]", GetVariable("[RUNTIMEUSER]"));
            }

            SC_Trace.WriteUnindent("Finished setting default variables.");
        }

        /// <summary>
        /// Sets the default variables when their is no database
        /// </summary>
        /// <remarks>If database not present set the default variables</remarks>
        private static void setDefaultVariablesNoDb()
        {
            // Seeds defaults when the values did not come from the database. Most tokens are
            // written only when they are empty, so values from files or overrides survive. The
            // change flags, Global.dtLastUpdate, [LASTUPDATE] and the saved old license key are
            // reset on every call.
            SC_Trace.WriteIndent("Setting default variables when no DB exists...");

			// Update, configure and modify runs use the limited UI; every other install type
			// clears it.
			if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPDATEK2 ||
                Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.CONFIGURE ||
                Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.MODIFY)
            {
                Global.bLimitedUI = true;
            }
            else
            {
                Global.bLimitedUI = false;
            }

            EnsureDomainVariables();

            if (string.IsNullOrEmpty(GetVariable("[NETBIOSNAME]")))
            {
                SetVariable("[NETBIOSNAME]", Environment.UserDomainName);
            }

            if (string.IsNullOrEmpty(GetVariable("[FQDN]")))
            {
                // [FQDN] comes from resolving the user's domain through Active Directory. On
                // failure it is the short domain name itself.
                SetVariable("[FQDN]", FriendlyDomainToLdapDomain(Environment.UserDomainName));
            }

            //Setup Admin, Service & Workspace Paths
            if (string.IsNullOrEmpty(GetVariable("[URMsvcHostServer]")))
            {
                SetVariable("[URMsvcHostServer]", Dns.GetHostName());
            }

            if (string.IsNullOrEmpty(GetVariable("[URMsvcHostPort]")))
            {
                // The service port tokens copy [HOSTSERVERPORT]. If that token is still empty
                // here, they are stored empty, because its 5555 default is only set later by
                // setMachineSpecificVariables.
                SetVariable("[URMsvcHostPort]", GetVariable("[HOSTSERVERPORT]"));
            }

            if (string.IsNullOrEmpty(GetVariable("[SFsvcHostServer]")))
            {
                SetVariable("[SFsvcHostServer]", Dns.GetHostName());
            }

            if (string.IsNullOrEmpty(GetVariable("[SFsvcHostPort]")))
            {
                SetVariable("[SFsvcHostPort]", GetVariable("[HOSTSERVERPORT]"));
            }

            if (string.IsNullOrEmpty(GetVariable("[WorkflowServer]")))
            {
                SetVariable("[WorkflowServer]", Dns.GetHostName());
            }

            if (string.IsNullOrEmpty(GetVariable("[WorkflowDBConnString]")))
            {
                SetVariable("[WorkflowDBConnString]", GetVariable("[K2CONNECTIONSTRING]"));
            }

            if (string.IsNullOrEmpty(GetVariable("[WorkflowLogDBConnString]")))
            {
                SetVariable("[WorkflowLogDBConnString]", GetVariable("[K2LOGCONNECTIONSTRING]"));
            }

            if (string.IsNullOrEmpty(GetVariable("[INST_Label]")))
            {
                SetVariable("[INST_Label]", "CALRELIO");
            }

            if (string.IsNullOrEmpty(GetVariable("[SmartboxDBConnString]")))
            {
                SetVariable("[SmartboxDBConnString]", GetVariable("[SMARTBOXCONNECTIONSTRING]"));
            }

            //SmartBox Paths
            if (string.IsNullOrEmpty(GetVariable("[HOSTSERVERNAME]")))
            {
                SetVariable("[HOSTSERVERNAME]", Environment.MachineName);
            }
            if (string.IsNullOrEmpty(GetVariable("[LBHOSTSERVERNAME]")))
            {
                SetVariable("[LBHOSTSERVERNAME]", Environment.MachineName);
            }
            if (string.IsNullOrEmpty(GetVariable("[LBDISCOVERYPORT]")))
            {
                // 49600 is the default discovery port used when none is stored.
                SetVariable("[LBDISCOVERYPORT]", "49600");
            }

			// Example: machine SRV01 with [FQDN] a.b gives SRV01.a.b. With an empty [FQDN] the
			// value is "SRV01.". Any value already stored is kept.
			SetVariableIfEmpty("[LBHOSTSERVERFQDN]", Environment.MachineName + "." + GetVariable("[FQDN]"));
            
            // Interactive runs default [PTA_OPTION] to ClientKerberos and all other runs to
            // ClientWindows. A stored value is kept in both cases.
            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.INTERACTIVE)
            {
                if (string.IsNullOrEmpty(GetVariable("[PTA_OPTION]")))
                {
                    SetVariable("[PTA_OPTION]", "ClientKerberos");
                }
            }
            else
            {
                if (string.IsNullOrEmpty(GetVariable("[PTA_OPTION]")))
                {
                    SetVariable("[PTA_OPTION]", "ClientWindows");
                }
            }

            //Check exchange variables
            if (string.IsNullOrEmpty(GetVariable("[EXCHANGEDEFAULTSERVER]")))
            {
                Config.SetVariable("[EXCHANGEDEFAULTSERVER]", string.Empty);
                Config.SetVariable("[EXCHANGEDEFAULTSTORAGEGROUP]", string.Empty);
                Config.SetVariable("[EXCHANGEDEFAULTMAILBOXDATABASE]", string.Empty);
                Config.SetVariable("[EWSURL]", string.Empty);
            }

            // Every change-tracking flag starts false, so the flags only reflect changes made
            // after this point.
            Global.bAdminUserChanged = false;
            Global.bServiceUserChanged = false;
            Global.bDBInfoChanged = false;
            Global.bHostServerPortChanged = false;
            Global.bWorkFlowServerPortChanged = false;
            Global.bDiscoveryServicePortChanged = false;
            Global.bHostServerNameChanged = false;
            Global.bLicenseKeyChanged = false;
            Global.bLicensedUserChanged = false;
            Global.bReportSiteURLChanged = false;
            Global.bSMTPServerChanged = false;
            Global.bWorkspaceURLChanged = false;
            Global.bWorkspaceSiteChanged = false;
            Global.bAppPoolUserChanged = false;
            Global.bSharepointUserChanged = false;

            Global.dtLastUpdate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            Global.bSetClientUpdateFlag = false;
            Global.bRunConfigFileUpdates = false;
            Global.bRunDBscripts = false;
            // The current license key is saved as the old one before any panel can change it.
            Global.sOldLisenceKey = GetVariable("[LICENSEKEY]");

            SetVariable("[LASTUPDATE]", Global.dtLastUpdate.ToString());

            SC_Trace.WriteUnindent("Finished setting default variables when no DB exists.");
        }

		/// <summary>
		/// Resolves a domain name through Active Directory and returns the domain's Name, which is
		/// its DNS name. Any failure, including a machine outside a domain, returns the input
		/// unchanged. The method is public and is also used to fill [FQDN].
		/// </summary>
		public static string FriendlyDomainToLdapDomain(string friendlyDomainName)
        {
            SC_Trace.WriteIndent("Getting LDAP domain for friendly name " + friendlyDomainName + "...");
            string ldapDomainName = null;

            try
            {
                var context = new System.DirectoryServices.ActiveDirectory.DirectoryContext(System.DirectoryServices.ActiveDirectory.DirectoryContextType.Domain, friendlyDomainName);
                var domain = System.DirectoryServices.ActiveDirectory.Domain.GetDomain(context);
                ldapDomainName = domain.Name;
            }
            catch
            {
                ldapDomainName = friendlyDomainName;
            }

            SC_Trace.WriteUnindent("Finished getting LDAP domain for friendly name " + friendlyDomainName + ". LDAP Domain: " + ldapDomainName);
            return ldapDomainName;
        }

        private static void InitDbVariables()
        {
            // For each database of the current structure, fills its connection string, database
            // name and server tokens from the model's runtime info, but only where a token is
            // empty. When no data structures are loaded, it only writes a trace line.
            SC_Trace.WriteIndent("Start Init Db Variables");
            
            if (Global.ProductConfig.DataModel.DataStructures.Count > 0)
            {
                ProductConfig.CfgDataStructure cfgDataStructure = (ProductConfig.CfgDataStructure)Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];

                foreach (ProductConfig.CfgDatabaseInfo cfgDatabaseInfo in cfgDataStructure.Databases)
                {
                    if (string.IsNullOrEmpty(GetVariable(cfgDatabaseInfo.MainConnection.ConnectionStringToken)))
                    {
                        SetVariable(cfgDatabaseInfo.MainConnection.ConnectionStringToken, cfgDatabaseInfo.MainConnection.RuntimeDbInfo.ConnectionString);
                    }

                    if (string.IsNullOrEmpty(GetVariable(cfgDatabaseInfo.MainConnection.DbNameToken)))
                    {
                        SetVariable(cfgDatabaseInfo.MainConnection.DbNameToken, cfgDatabaseInfo.MainConnection.RuntimeDbInfo.DatabaseName);
                    }

                    if (string.IsNullOrEmpty(GetVariable(cfgDatabaseInfo.MainConnection.ServerToken)))
                    {
                        SetVariable(cfgDatabaseInfo.MainConnection.ServerToken, cfgDatabaseInfo.MainConnection.RuntimeDbInfo.Server);
                    }
                }
            }
            else 
            {
                SC_Trace.Write("No data model found, skipping Db variable Init.");
            }

            SC_Trace.WriteUnindent("End Init Db Variables");
        }

        	/// <summary>
	/// Determine if the install variables are stored within the newly schematized tables, by default it will look for the tables in the HOSTSERVER schema
	/// </summary>
	/// <param name="connection">The connection string of the database to check</param>
	/// <returns>True | False</returns>
	public static bool Schematized(string connection)
	{
		// Check whether the HostServerSetting table exists in the HostServer schema
		string query = @"IF OBJECT_ID (N'Hostserver.HostServerSetting', N'U') IS NOT NULL SELECT 1 ELSE SELECT 0";
		return DBQuery.RunQuery(query, connection, true).FirstResult == "1";
	}


        public static bool ValidDBType(string sDataBase, string sConnection, string sGuid)
        {
			// The connection is pointed at sDataBase by exact text replacement: "Initial
			// Catalog=master" becomes "Initial Catalog=DbA". Other spacing or letter case leaves
			// the string unchanged.
			sConnection = sConnection.Replace("Initial Catalog=master", "Initial Catalog=" + sDataBase);

            SC_Trace.WriteIndent(string.Format("Validating DB Types. Database: {0} Connectionstring: {1} Guid: {2}", sDataBase, sConnection, sGuid));
            bool bInstallDB = false;
			using (SqlConnection SQLConnection = new SqlConnection(sConnection))
			{
				try
				{
					SQLConnection.Open();
					SqlCommand command = SQLConnection.CreateCommand();
					command.Connection = SQLConnection;
					try
					{
					    // The GUID is read from HostServer.HostServerSetting when that table
					    // exists. Otherwise it is read from the older _Setting table. Schematized
					    // runs on the rewritten connection string.
					    string query = "SELECT [Value] FROM [HostServer].[HostServerSetting] WHERE Name='Guid'";
					    if (!Schematized(sConnection))
					    {
					        query = "SELECT [Value] FROM [_Setting] WHERE Name='Guid'";
					    }


					    // An Azure database is accepted without reading the GUID. The using block
					    // still disposes the connection on this early return.
					    if (DatabaseFunctions.IsAzure(sConnection, false))
					    {
							return true;
					    }
					    command.CommandText = query;
						SqlDataReader sqlReader = command.ExecuteReader();
						string sEntry;
						// Only the first row is examined: a match gives true, anything else gives
						// false, and either way the loop stops. With no rows the result stays
						// false.
						while (sqlReader.Read())
						{
							sEntry = sqlReader[0].ToString();
							if (sEntry == sGuid)
							{
								bInstallDB = true;
								SC_Trace.Write("DB Type validation succeeded. Matching record found for guid " + sGuid);
								break;
							}
							else
							{
								bInstallDB = false;
								SC_Trace.Write("DB Type validation succeeded. No matching record returned for guid " + sGuid);
								break;
							}
						}
					}
					catch (Exception E)
					{
						// Query and connection errors are traced and logged as errors, and the
						// method returns false.
						SQLConnection.Close();
						SC_Trace.Write("DB Type validation failed. Exception: " + E.Message);
						SourceCodeLog.LogMsg("Config.cs", "Query error: " + E.Message, SourceCodeLog.MSG_ID.ERROR);
					}
				}
				catch (Exception E)
				{
					SQLConnection.Close();
					SC_Trace.Write("DB Type validation failed. Exception: " + E.Message);
					SourceCodeLog.LogMsg("Config.cs", "Connection error: " + E.Message, SourceCodeLog.MSG_ID.ERROR);
				}
			}

			SC_Trace.WriteUnindent("Finished validating DB Types.");
            return bInstallDB;
        }

        /// <summary>
        /// Sets the variables that are based on a path
        /// </summary>
		private static void setPathRelatedVariables()
        {
            // [HOSTSERVERNAME] is overwritten with this machine's DNS host name when the SERVER
            // component is installed, or is selected and marked LatestVersion. In any other case
            // the stored name is kept.
            if (Global.ProductConfig.GetComponent("SERVER") != null)
            {
                if (Global.ProductConfig.GetComponent("SERVER").ComponentInstalled || (Global.ProductConfig.GetComponent("SERVER").ComponentSelected && Global.ProductConfig.GetComponent("SERVER").LatestVersion))
                {
                    SetVariable("[HOSTSERVERNAME]", Dns.GetHostName());
                }
            }
        }

        public static void removeMachineSpecificVariablesForSilentConfig()
        {
            // Machine-bound tokens are removed from both the live and the silent dictionaries.
            // CreateConfigurationVariableXML writes Global.aSilentVariables, so a silent
            // configuration generated afterwards leaves these tokens out.
            removeVariable("[EXPIRES]");
            removeVariable("[EXPIREDATE]");
            removeVariable("[USERS]");
            removeVariable("[PROCESSORS]");
            removeVariable("[OOBREPORTSFQN]");
            removeVariable("[LASTUPDATE]");
            removeVariable("[SmartboxDBConnString]");
            removeVariable("[WorkflowLogDBConnString]");
            removeVariable("[WorkflowDBConnString]");
            removeVariable("[WorkflowServer]");
            removeVariable("[SFsvcHostPort]");
            removeVariable("[SFsvcHostServer]");
            removeVariable("[URMsvcHostPort]");
            removeVariable("[URMsvcHostServer]");
            removeVariable("[FQDN]");
            removeVariable("[NETBIOSNAME]");
            removeVariable("[SMARTLDAP]");
            removeVariable("[COMLDAP]");
            removeVariable("[NETLDAP]");
            removeVariable("[SYSTEMROOT]");
            removeVariable("[COMMONFILESFOLDER]");
            removeVariable("[COMMONFILESFOLDER86]");
            removeVariable("[PLATFORMDIR]");
            removeVariable("[PRODUCTFOLDER]");
            removeVariable("[PROGRAMFILESFOLDER]");
            removeVariable("[SYSTEMDRIVE]");
            removeVariable("[WINDOWSDIRECTORY]");
            removeVariable("[DESKTOPDIRECTORY]");
            removeVariable("[PROGRAMMENUFOLDER]");
            removeVariable("[VS9DIR]");
            removeVariable("[DBPREFIX]");
            removeVariable("[DBPOSTFIX]");
            removeVariable("[SETPREFIX]");
            removeVariable("[SETPOSTFIX]");
            removeVariable("[CURRENTINSTALLTYPE]");
        }

        private static void removeVariable(string sToken)
        {
            // Missing keys are ignored, and a null aSilentVariables is skipped.
            if (Global.ConfigVariables.ContainsKey(sToken))
            {
                Global.ConfigVariables.Remove(sToken);
            }

            if (Global.aSilentVariables != null)
            {
                if (Global.aSilentVariables.ContainsKey(sToken))
                {
                    Global.aSilentVariables.Remove(sToken);
                }
            }
        }

        public static void setMachineSpecificVariables()
        {
            // Recomputes tokens that depend on this machine: Windows folders, platform, install
            // folder, site names, ports, IDE folders, the installing user and domain names. Folder
            // tokens end with a backslash. Many tokens are overwritten on each call, while the
            // site, port, FQDN, NetBIOS and PTA tokens are set only when empty.
            SC_Trace.WriteIndent("Setting machine specific variables...");
            string allUsersProfile = Environment.GetEnvironmentVariable("AllUsersProfile");
            string userProfile = Environment.GetEnvironmentVariable("UserProfile");
            string desktopF = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\";
            string programsF = Environment.GetFolderPath(Environment.SpecialFolder.Programs) + "\\";
            SetVariable("[SYSTEMROOT]", Environment.GetEnvironmentVariable("SystemRoot") + "\\");

            SetVariable("[COMMONFILESFOLDER]", Environment.GetEnvironmentVariable("CommonProgramFiles") + "\\");

            if (Global.bK264bit)
            {
                string programFilesFolder = Environment.GetEnvironmentVariable("ProgramFiles");
                string programFilesFolder86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                string commonprogfiles = Environment.GetEnvironmentVariable("CommonProgramFiles");
                // Example: with CommonProgramFiles C:\Program Files\Common Files and ProgramFiles
                // C:\Program Files, the x86 common folder becomes C:\Program Files (x86)\Common
                // Files.
                string commonprogfiles86 = commonprogfiles.Replace(programFilesFolder, programFilesFolder86);

                SetVariable("[COMMONFILESFOLDER86]", commonprogfiles86 + "\\");
                SetVariable("[PLATFORMDIR]", "x64");
            }
            else
            {
                SetVariable("[PLATFORMDIR]", "x86");
            }

            // [PROGRAMFILESFOLDER] prefers the x86 Program Files folder and falls back to
            // ProgramFiles on a system that lacks it.
            string sTemp = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            if (String.IsNullOrEmpty(sTemp))
            {
                sTemp = Environment.GetEnvironmentVariable("ProgramFiles");
            }

            SetVariable("[PRODUCTFOLDER]", Global.ProductConfig.Name);
            SetVariable("[PROGRAMFILESFOLDER]", sTemp + "\\");

            SetVariable("[SYSTEMDRIVE]", Environment.GetEnvironmentVariable("SystemDrive") + "\\");
            SetVariable("[WINDOWSDIRECTORY]", Environment.GetEnvironmentVariable("windir") + "\\");
            SetVariable("[DESKTOPDIRECTORY]", desktopF.Replace(userProfile, allUsersProfile));
            SetVariable("[PROGRAMMENUFOLDER]", programsF.Replace(userProfile, allUsersProfile));

            // The install folder comes from CommonPaths, or from the product config when that is
            // empty. Tokens and %NAME% variables are expanded before it is handed to
            // UpdateConfigPaths, and [INSTALLDIR] is read back from ProductConfig.InstallDir
            // afterwards.
            string sDirToUse = CommonPaths.GetInstallDir();
            if (string.IsNullOrEmpty(sDirToUse)) {
                sDirToUse = Global.ProductConfig.InstallDir;
			}
			sDirToUse = ReplaceVars(sDirToUse);
            SC_Trace.Write("InstallDir: {0}", sDirToUse);

            Global.ProductConfig.UpdateConfigPaths(sDirToUse);

            SetVariable("[INSTALLDIR]", Global.ProductConfig.InstallDir);
            SetVariable("[CONFIGURATIONFOLDER]", Path.Combine(GetVariable("[INSTALLDIR]"), "Configuration"));
            
            // [K2SITEURL] and [LBSITENAME] fill each other when one of them is empty. If both are
            // empty, both stay empty.
            string K2SiteURL = GetVariable("[K2SITEURL]");
            if (string.IsNullOrEmpty(K2SiteURL))
            {
               SetVariable("[K2SITEURL]", GetVariable("[LBSITENAME]"));
            }

            if (string.IsNullOrEmpty(GetVariable("[LBSITENAME]")))
            {
                SetVariable("[LBSITENAME]", GetVariable("[K2SITEURL]"));
            }

            // 5252 and 5555 are the defaults for the workflow and host server ports when none is
            // stored.
            if (String.IsNullOrEmpty(GetVariable("[WORKFLOWSERVERPORT]")))
            {
                SetVariable("[WORKFLOWSERVERPORT]", "5252");
            }
            if (String.IsNullOrEmpty(GetVariable("[HOSTSERVERPORT]")))
            {
                SetVariable("[HOSTSERVERPORT]", "5555");
            }

            // The IDE folders for the three versions are looked up again on each call. They are
            // stored both in Global_Setup and in the [VS10DIR], [VS11DIR] and [VS12DIR] tokens.
            Global_Setup.sVS10DIR = getVSDevenvPath(VSVersion.VS2010);
            Global_Setup.sVS11DIR = getVSDevenvPath(VSVersion.VS2012);
            Global_Setup.sVS12DIR = getVSDevenvPath(VSVersion.VS2013);

            SetVariable("[VS10DIR]", Global_Setup.sVS10DIR);
            SetVariable("[VS11DIR]", Global_Setup.sVS11DIR);
            SetVariable("[VS12DIR]", Global_Setup.sVS12DIR);

            SetVariable("[INSTALLUSER]", WindowsIdentity.GetCurrent().Name);
            if (String.IsNullOrEmpty(GetVariable("[FQDN]")))
            {
                SetVariable("[FQDN]", FriendlyDomainToLdapDomain(Environment.UserDomainName));
            }

            EnsureDomainVariables();
            if (String.IsNullOrEmpty(GetVariable("[HOSTSERVERFQDN]")))
            {
				// Example: [HOSTSERVERNAME] SRV01 with [FQDN] a.b gives SRV01.a.b.
				SetVariable("[HOSTSERVERFQDN]", string.Format("{0}.{1}", GetVariable("[HOSTSERVERNAME]"), GetVariable("[FQDN]")));
            }

            // [HOSTSERVERARGS] is copied only on a non-silent UPDATEK2 run whose license type is
            // not the one excluded here.
            if (!Global.bSilentInstall && Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPDATEK2 && !Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SKATPlatform)))
            {
                SetVariable("[HOSTSERVERARGS]", Global.sHostServerArgs);
            }

            // For every install type except INTERACTIVE, the license keys are reloaded here until
            // one has come from the database.
            if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.INTERACTIVE && !Global.bLoadedLicenseKeyFromDB)
            {
				Global.GetLicenseKey();
            }

            if (string.IsNullOrEmpty(GetVariable("[LBSITENAME]")))
            {
                SetVariable("[LBSITENAME]", GetVariable("[K2SITEURL]"));
            }

            if (string.IsNullOrEmpty(GetVariable("[NETBIOSNAME]")))
            {
                SetVariable("[NETBIOSNAME]", Environment.UserDomainName);
            }

            // [WORKSPACEDISTRIBUTED] is "false" only on a node outside a cluster whose
            // [HOSTSERVERNAME] is this machine and whose [LBSITENAME] equals [K2SITEURL], both
            // compared without regard to case. Every other combination gives "true".
            if (!Network.IsClusterNode() && GetVariable("[HOSTSERVERNAME]").Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase) &&
                GetVariable("[LBSITENAME]").Equals(GetVariable("[K2SITEURL]"), StringComparison.OrdinalIgnoreCase))
            {
                SetVariable("[WORKSPACEDISTRIBUTED]", "false");
            }
            else
            {
                SetVariable("[WORKSPACEDISTRIBUTED]", "true");
            }

            if (string.IsNullOrEmpty(GetVariable("[PTA_OPTION]")))
            {
                SetVariable("[PTA_OPTION]", "ClientKerberos");
            }

            SC_Trace.WriteUnindent("Finished setting machine specific variables.");
        }

        private static void EnsureDomainVariables()
        {
            SC_Trace.WriteIndent("Start ensure that domain variables exist");

            try
            {
                string userDomainName = Environment.GetEnvironmentVariable("USERDNSDOMAIN");
                string ldapPath = "LDAP://" + userDomainName;
                string dcString = GetDC(userDomainName);
                string ldap = string.Format("LDAP://{0}", dcString);

                if (string.IsNullOrEmpty(GetVariable("[NETLDAP]")))
                {
                    SetVariable("[NETLDAP]", ldap);
                }

                if (string.IsNullOrEmpty(GetVariable("[COMLDAP]")))
                {
                    SetVariable("[COMLDAP]", ldapPath);
                }

                if (string.IsNullOrEmpty(GetVariable("[SMARTLDAP]")))
                {
                    SetVariable("[SMARTLDAP]", ldap.ToUpper().Replace("LDAP://", ""));
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not set default domain variables: {0}", ex.ToString());
            }

            SC_Trace.WriteUnindent("End ensure that domain variables exist");
        }
        /// <summary>
        /// Get the path of the directory of Visual Studio
        /// </summary>
        /// <param name="vsVersion">VS version to get the dir from</param>
        /// <returns>The path to the Visual Studio IDE directory</returns>
        private static string getVSDevenvPath(VSVersion vsVersion)
        {
            // Finds an IDE version's folder in three steps. First it takes the version's COMNTOOLS
            // environment variable with tools replaced by IDE. Next, for the three oldest versions
            // only, it tries a fixed folder under [PROGRAMFILESFOLDER]. Last, it scans the
            // component paths of installed products whose name contains the version's product name
            // for devenv.exe. It returns the first folder that exists, otherwise the last
            // candidate tried, which may be empty.
            SC_Trace.WriteIndent("Getting VS devenv path for " + vsVersion.ToString() + "...");
            string VSIDEPath = String.Empty;

            try
            {
                // A missing environment variable makes ToLower throw, and the empty catch leaves
                // the path empty. Example: c:\vs\common7\tools\ becomes c:\vs\common7\IDE\,
                // because the whole value is lower-cased first.
                if (vsVersion == VSVersion.VS2005)
                    VSIDEPath = Environment.GetEnvironmentVariable("VS80COMNTOOLS").ToLower().Replace(@"tools", @"IDE");
                else if (vsVersion == VSVersion.VS2008)
                    VSIDEPath = Environment.GetEnvironmentVariable("VS90COMNTOOLS").ToLower().Replace(@"tools", @"IDE");
                else if (vsVersion == VSVersion.VS2010)
                    VSIDEPath = Environment.GetEnvironmentVariable("VS100COMNTOOLS").ToLower().Replace(@"tools", @"IDE");
                else if (vsVersion == VSVersion.VS2012)
                    VSIDEPath = Environment.GetEnvironmentVariable("VS110COMNTOOLS").ToLower().Replace(@"tools", @"IDE");
                else if (vsVersion == VSVersion.VS2013)
                    VSIDEPath = Environment.GetEnvironmentVariable("VS120COMNTOOLS").ToLower().Replace(@"tools", @"IDE");

                if (!VSIDEPath.EndsWith(@"\"))
                {
                    VSIDEPath += @"\";
                }
            }
            catch { }


            if (!Directory.Exists(VSIDEPath))
            {
                if (vsVersion == VSVersion.VS2005)
                    VSIDEPath = Path.Combine(GetVariable("[PROGRAMFILESFOLDER]"), @"Microsoft Visual Studio 8\Common7\IDE") + @"\";
                else if (vsVersion == VSVersion.VS2008)
                    VSIDEPath = Path.Combine(GetVariable("[PROGRAMFILESFOLDER]"), @"Microsoft Visual Studio 9.0\Common7\IDE") + @"\";
                else if (vsVersion == VSVersion.VS2010)
                    VSIDEPath = Path.Combine(GetVariable("[PROGRAMFILESFOLDER]"), @"Microsoft Visual Studio 10.0\Common7\IDE") + @"\";
            }
            else
            {
                SC_Trace.WriteUnindent("Finished getting VS devenv path for " + vsVersion.ToString() + ". IDE Path: " + VSIDEPath);
                return VSIDEPath;
            }

            if (Directory.Exists(VSIDEPath))
            {
                SC_Trace.WriteUnindent("Finished getting VS devenv path for " + vsVersion.ToString() + ". IDE Path: " + VSIDEPath);
                return VSIDEPath;
            }

            ArrayList productsList = null;

            if (vsVersion == VSVersion.VS2005)
                productsList = InstallChecker.ListProductGUIDsfromNamePart("Microsoft Visual Studio 2005");
            else if (vsVersion == VSVersion.VS2008)
                productsList = InstallChecker.ListProductGUIDsfromNamePart("Microsoft Visual Studio 2008");
            else if (vsVersion == VSVersion.VS2010)
                productsList = InstallChecker.ListProductGUIDsfromNamePart("Microsoft Visual Studio 2010");
            else if (vsVersion == VSVersion.VS2012)
                productsList = InstallChecker.ListProductGUIDsfromNamePart("Microsoft Visual Studio 2012");
            else if (vsVersion == VSVersion.VS2013)
                productsList = InstallChecker.ListProductGUIDsfromNamePart("Microsoft Visual Studio 2013");

            SC_Trace.Write("Retrieved list of installed products. List Count: " + productsList.Count);

            for (int ix = 0; ix < productsList.Count; ix++)
            {
                ArrayList componentList = InstallChecker.GetProductComponentPaths(productsList[ix].ToString());

                for (int iy = 0; iy < componentList.Count; iy++)
                {
                    // Paths are compared in lower case. The returned folder is the lower-cased
                    // component path with devenv.exe removed, for example c:\x\ide\.
                    if (componentList[iy].ToString().ToLower().EndsWith("devenv.exe"))
                    {
                        VSIDEPath = componentList[iy].ToString().ToLower().Replace(@"devenv.exe", string.Empty);
                        SC_Trace.WriteUnindent("Finished getting VS devenv path for " + vsVersion.ToString() + ". IDE Path: " + VSIDEPath);
                        return VSIDEPath;
                    }
                }
            }

            SC_Trace.WriteUnindent("Finished getting VS devenv path for " + vsVersion.ToString() + ". IDE Path: " + VSIDEPath);
            return VSIDEPath;
        }

        /// <summary>
        /// Replaces variables within an expression
        /// <example>path\[WINDOWSDIRECTORY]</example>
        /// </summary>
        /// <param name="sVars">The full expression</param>
        /// <returns>The path with all the tags replaced for real values</returns>
        public static string ReplaceVars(String sVars)
        {
            // Replaces each token in dictionary enumeration order and then expands %NAME%
            // environment variables. Example: "[WINDOWSDIRECTORY]app" with [WINDOWSDIRECTORY] set
            // to C:\Windows\ gives C:\Windows\app. A value that itself contains a token is
            // expanded only if that token comes later in the enumeration.
            foreach (KeyValuePair<string, string> pair in Global.ConfigVariables)
            {
                sVars = sVars.Replace(pair.Key, pair.Value);
            }

            sVars = Environment.ExpandEnvironmentVariables(sVars);
            return sVars;
        }

        /// <summary>
        /// Gets the DC - Used for active directory
        /// </summary>
        /// <param name="sDomainName">domain name to convert</param>
        /// <returns>The DC for a domain</returns>
        private static string GetDC(string sDomainName)
        {
            // Example: a.b.c becomes DC=a,DC=b,DC=c. A null name gives DC=, because the
            // StringBuilder starts empty.
            StringBuilder dc = new StringBuilder(sDomainName);
            dc.Replace(".", ",DC=");
            dc.Insert(0, "DC=");
            return dc.ToString();
        }

        /// <summary>
        /// Update the database instance info in the DialogList.
        /// </summary>
        public static void UpdateDBlistEx()
        {
			ProductConfig.CfgDataStructure cfgDataStructure = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
			foreach (ProductConfig.CfgDatabaseInfo cfgDatabaseInfo in cfgDataStructure.Databases)
			{
				DatabaseFunctions.DBConnection sqlConnectionInfo = cfgDatabaseInfo.MainConnection.RuntimeDbInfo;
				// Every occurrence of "master" in each runtime connection string is replaced with
				// the database name and the result is parsed again. For example, Initial
				// Catalog=master becomes Initial Catalog=DbA.
				DatabaseFunctions.DBConnection updatedConnectionInfo = DatabaseFunctions.GetDBConnectionInfo(sqlConnectionInfo.ConnectionString.Replace("master", cfgDatabaseInfo.MainConnection.RuntimeDbInfo.DatabaseName));
				cfgDatabaseInfo.MainConnection.RuntimeDbInfo = updatedConnectionInfo;
			}
        }

        /// <summary>
        /// Get the database instance info from string.
        /// </summary>
        public static void GetDbListEx()
        {
            // Rebuilds Global.aDBs with one entry per database of the current structure. Each
            // entry is a two-element list: a six-string item (name, connection string, master
            // connection string, name token, server token, connection token) and the list of that
            // database's setup scripts. Along the way it fills missing name, server and connection
            // tokens. It may also run GetVarsFromDb for a database whose connection is borrowed
            // from another.
            SC_Trace.WriteIndent("Start get DB List EX");
            // Set by the first database found with a stored name. Later databases without a stored
            // connection string then build theirs from innerSetupConStr, the master connection
            // string taken while dbVisitIdx is 1.
            bool isReferToOtherDB = false;
            int dbVisitIdx = 0;
            string innerSetupConStr = "";

            // aDBs is cleared first, so after a full run it holds only the databases of the
            // current structure type.
            Global.aDBs.Clear();

			ProductConfig.CfgDataStructure cfgDataStructure = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
			foreach (ProductConfig.CfgDatabaseInfo cfgDatabaseInfo in cfgDataStructure.Databases)
			{
				ArrayList setupItems = new ArrayList();
				ArrayList dbList = new ArrayList();

				string[] item = new string[6];

				if (string.IsNullOrEmpty(GetVariable(cfgDatabaseInfo.MainConnection.DbNameToken)))
				{
					item[0] = cfgDatabaseInfo.MainConnection.RuntimeDbInfo.DatabaseName;
				}
				else
				{
					item[0] = GetVariable(cfgDatabaseInfo.MainConnection.DbNameToken);
				}

				if (string.IsNullOrEmpty(GetVariable(cfgDatabaseInfo.MainConnection.ConnectionStringToken)))
				{
					item[1] = cfgDatabaseInfo.MainConnection.RuntimeDbInfo.ConnectionString;
				}
				else
				{
					item[1] = GetVariable(cfgDatabaseInfo.MainConnection.ConnectionStringToken);
				}

				// RuntimeDbInfo is replaced with the parsed form of the chosen connection string,
				// and item[2] takes the master connection string derived from it.
				cfgDatabaseInfo.MainConnection.RuntimeDbInfo = DatabaseFunctions.GetDBConnectionInfo(item[1]);
				item[2] = cfgDatabaseInfo.MainConnection.RuntimeDbInfo.MasterConnectionString;
				item[3] = cfgDatabaseInfo.MainConnection.DbNameToken;
				item[4] = cfgDatabaseInfo.MainConnection.ServerToken;
				item[5] = cfgDatabaseInfo.MainConnection.ConnectionStringToken;

				SC_Trace.Write("{0} {1} {2} {3} {4} {5}", item[0], item[1], item[2], item[3], item[4], item[5]);

				// An empty server token defaults to this machine's DNS host name.
				if (string.IsNullOrEmpty(GetVariable(item[4])))
				{
					SetVariable(item[4], Dns.GetHostName());
				}

				// A stored name replaces item[0] and counts as a visit. Otherwise the model's name
				// is stored in the token.
				if (!string.IsNullOrEmpty(GetVariable(item[3])))
				{
					if (dbVisitIdx == 0)
					{
						isReferToOtherDB = true;
					}

					item[0] = GetVariable(item[3]);
					dbVisitIdx++;
				}
				else
				{
					SetVariable(item[3], item[0]);
				}

				if (string.IsNullOrEmpty(GetVariable(item[5])))
				{
					// With a borrowed server, the token gets the master connection string, and
					// item[1] gets the same string with "master" replaced by the name. That
					// database is then loaded through GetVarsFromDb(string). innerSetupConStr is
					// still empty if no earlier database supplied it.
					if (isReferToOtherDB)
					{
						item[2] = innerSetupConStr;
						item[1] = innerSetupConStr.Replace("master", item[0]);
						SetVariable(item[5], item[2]);

						Config.GetVarsFromDb(item[1]);
					}
					else
					{
						// Otherwise the token gets the model's string with this machine's host
						// name replaced by the server token's value. For example, Data
						// Source=HOST1 becomes Data Source=SQL1 when the server token holds SQL1.
						SetVariable(item[5], item[1].Replace(Dns.GetHostName(), GetVariable(item[4])));
					}
				}
				else
				{
					item[1] = GetVariable(item[5]);
					var innerDB = "Initial Catalog=" + item[0];
					// Example: Data Source=S;Initial Catalog=DbA with the name DbA gives the
					// master string Data Source=S;Initial Catalog=master. The match is on exact
					// text, so other spacing or case leaves the string unchanged.
					item[2] = item[1].Replace(innerDB, "Initial Catalog=master");
					if (dbVisitIdx == 1)
					{
						innerSetupConStr = item[2];
					}

					SC_Trace.Write("Updated secondary connection string: {0}", innerSetupConStr);
				}

				// A stored connection string that still references master is pointed at the actual database
				if (GetVariable(item[5]).Contains("master"))
				{
					SetVariable(item[5], GetVariable(item[5]).Replace("master", item[0]));
				}

				string sSetupDir = Global.ProductConfig.SetupDir;

				// Each script of each version adds a five-string entry: its full path under the
				// setup folder, the database GUID, the version text, "false" and "1".
				foreach (Version version in cfgDatabaseInfo.Scripts.Keys)
				{
					List<ProductConfig.CfgScriptInfo> list = cfgDatabaseInfo.Scripts[version];
					foreach (ProductConfig.CfgScriptInfo script in list)
					{
						string[] sqlFileItem = new string[5];
						sqlFileItem[0] = Path.Combine(sSetupDir, script.File);
						sqlFileItem[1] = cfgDatabaseInfo.DbGuid;
						sqlFileItem[2] = version.ToString();
						sqlFileItem[3] = "false";
						sqlFileItem[4] = @"1";
						setupItems.Add(sqlFileItem);
					}
				}

				SC_Trace.Write("{0} {1} {2} {3} {4} {5}", item[0], item[1], item[2], item[3], item[4], item[5]);
				dbList.Add(item);
				SC_Trace.Write("Updated DB settings for: {0}, Primary Connection: {1}, Secondary Connection: {2}", item[0], item[1], item[2]);
				dbList.Add(setupItems);
				Global.aDBs.Add(dbList);
			}

            SC_Trace.WriteUnindent("End get DB List EX");
        }
        /// <summary>
        /// Gets the databases from the setup configuration file.
        /// </summary>
        public static void GetDbConnectionString()
        {
            // Sets Global.sDbConnectionString and Global.sBatchFile from the setup configuration
            // file. The file is looked for in the setup folder, then at the older path, then in
            // the current directory.
            string cfgFile = Path.Combine(Global.ProductConfig.SetupDir, "Configuration.config");
            if (!File.Exists(cfgFile))
            {
                cfgFile = Global.ProductConfig.OldConfigurationConfig;
                if (!File.Exists(cfgFile))
                {
                    cfgFile = Path.Combine(Environment.CurrentDirectory, @"Configuration.config");
                }

            }
            SC_Trace.Write("Getting connection string from: {0}", cfgFile);

            if (File.Exists(cfgFile))
            {
                XmlDocument cfgDoc = new XmlDocument();
                cfgDoc.XmlResolver = null;
                cfgDoc.Load(cfgFile);

                var rootNode = cfgDoc.DocumentElement;
                var node = rootNode.SelectSingleNode("configurationdatabase");
                var connectionNode = node.SelectSingleNode("add [@key = 'connectionString']");
                try
                {
                    Global.sDbConnectionString = connectionNode.Attributes.GetNamedItem("value").Value.ToString();
                    SourceCodeLog.LogMsg("Config.cs", "Host Server Connection: " + Global.sDbConnectionString, SourceCodeLog.MSG_ID.INFORMATION, true);
                }
                catch
                {
                    SourceCodeLog.LogMsg("Config.cs", "Unable to retrieve hostserver connection string.", SourceCodeLog.MSG_ID.WARNING, true);
                }

                try
                {
                    var batchNode = node.SelectSingleNode("add [@name = 'batchfile']");
                    Global.sBatchFile = batchNode.Attributes.GetNamedItem("file").Value.ToString();
                }
                catch
                {
                    // Batchfile stuff might not be existing in the file, so we simply avoid this.
                }
            }
            // A non-empty [HOSTSERVERCONNECTIONSTRING] then replaces whatever connection string
            // was read from the file.
            if (!VariableEmpty("[HOSTSERVERCONNECTIONSTRING]")) {
                Global.sDbConnectionString = GetVariable("[HOSTSERVERCONNECTIONSTRING]");
                SourceCodeLog.LogMsg("Config.cs", "Host Server Connection from variable: " + Global.sDbConnectionString, SourceCodeLog.MSG_ID.INFORMATION, true);
			}
		}

        /// <summary>
        /// Get the value of an existing variable in the ConfigVariables list
        /// <para>Used for variables which are no strings, like bool variables</para>
        /// </summary>
        /// <param name="variableName">The name of the token</param>
        /// <returns>The bool value of the token</returns>
        public static bool GetBoolVariable(string variableName)
        {
            // Returns true only for the text true in any letter case, such as "True" from
            // SetVariable(name, true). An empty value, "1" or "yes" all give false.
            return (!VariableEmpty(variableName) && GetVariable(variableName, false).Equals("True", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets the value of an existing variable in the ConfigVariables list
        /// </summary>
        /// <param name="sToken">The name of the token</param>
        /// <returns>The value of the token</returns>
        public static string GetVariable(string sToken)
        {
            return GetVariable(sToken, false);
        }

        /// <summary>
        /// Gets the value of an existing variable in the ConfigVariables list, optional parameter to ignore variables which
        /// are stored in XML for the machine
        /// </summary>
        /// <param name="sToken">The name of the token</param>
        /// <param name="ignoreXml">True to ignore variables stored in XML for the machine. False otherwise.</param>
        /// <returns>The value of the token</returns>
        public static string GetVariable(string sToken, bool ignoreXml)
        {
            // Lookup order: first the override list, then the per-machine XML for tokens on the
            // XML list, then Global.ConfigVariables. The override list is a '|'-separated string
            // of token&value pairs; for example "[A]&1|[B]&2" makes [B] read as 2 whatever is
            // stored. Contains is only a substring pre-check. The loop compares whole tokens
            // without regard to case and falls through when none matches.
            if (!string.IsNullOrEmpty(Global.OverrideVariables))
            {
                if (Global.OverrideVariables.Contains(sToken))
                {
                    SC_Trace.Write("Returning found variable on override list {0}", sToken);
                    string[] pairs = Global.OverrideVariables.Split(new char[] { '|' });
                    for (int iCount = 0; iCount < pairs.Length; iCount++)
                    {
                        string sPair = pairs[iCount];
                        string[] splitItems = sPair.Split(new char[] { '&' });
                        if (splitItems.Length > 1 && splitItems[0].Equals(sToken, StringComparison.OrdinalIgnoreCase))
                        {
                            string sValue = splitItems[1];
                            return sValue;
                        }
                    }
                }
            }
            // Tokens on the XML list are read only from the machine variable, a <Vars> document of
            // <Var Name Value> elements. If that variable is empty or has no such element, the
            // result is empty, with no fallback to the dictionary.
            if (SC_Product.VariableOnXmlList(sToken))
            {
                string sValue = GetVariable(SC_Product.MachineVariable);
                if (!string.IsNullOrEmpty(sValue))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(sValue);
                    XmlNode resultNode = doc.SelectSingleNode("//Var[@Name='" + sToken + "']");
                    if (resultNode != null)
                    {
                        return resultNode.Attributes["Value"].Value;
                    }
                }
            }
            else
            {
                if (Global.ConfigVariables.ContainsKey(sToken))
                {
                    return Global.ConfigVariables[sToken];
                }

                // Something went wrong finding the variable, default to original token.
                if (sToken.StartsWith("[XML_") && !ignoreXml)
                {
                    // A missing [XML_NAME] token is retried as [NAME] unless ignoreXml is set. For
                    // example, [XML_PORT] falls back to [PORT].
                    return GetVariable(sToken.Replace("[XML_", "["));
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the token given a value
        /// </summary>
        /// <param name="sVariable">The value of the token</param>
        /// <returns>The token of the value, returns an empty string if not found</returns>
        public static string GetToken(string sVariable)
        {
            // Returns the first key whose value equals the argument exactly, in dictionary
            // enumeration order. When several tokens share the value, the first one enumerated
            // wins. No match gives an empty string.
            foreach (KeyValuePair<string, string> pair in Global.ConfigVariables)
            {
                if (pair.Value == sVariable)
                {
                    return pair.Key;
                }
            }
            return "";
        }
        #endregion

        #region from setup common
        /// <summary>
        /// Gets the Component Types from the Configuration file
        /// </summary>
        public static void GetComponentTypes()
        {
            // Appends each configured component type to aSmartConfigure. The list is not cleared
            // first.
            foreach (string sType in Global.ProductConfig.ComponentTypes) {
                Global.aSmartConfigure.Add(sType);
            }
        }

        /// <summary>
        /// Gets the dialogs from the Configuration file
        /// </summary>
        public static void GetDialogs()
        {
            GetDialogs(0, UITYPE.MODIFY);
        }

        /// <summary>
        /// Gets the dialogs from the Configuration file
        /// </summary>
        /// <param name="iDialogLevelIndex">The index of the dialog</param>
        /// <param name="sType">In what UI mode</param>
        public static void GetDialogs(int iDialogLevelIndex, UITYPE sType)
        {
            //check if patch was changed to modify by a user
            if (Global.bIsPatchChangedtoModify == true)
            {
                // A patch switched to modify uses level index 7 and runs the filter as MODIFY. The
                // install type is set to COMPONENTMODIFY again at the end of the method.
                iDialogLevelIndex = 7;   //7 is the MOdify scenario
                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.MODIFY;
            }

            // Dispose old dialog definitions
            disposeDialogs();

            // Create new dialog definitions
            Global.aSummary.Clear();
            Global.ProductConfig.ResetDialogLevels();

            // Temporary storage for dialog definition objects
            SC_DialogList TempDialogList = new SC_DialogList();

            // Read back the available list of panels and exclude panels not required for selected components
            foreach (KeyValuePair<string, SC_DialogList> kvp in Global.ProductConfig.Dialogs.ComponentDialogList)
            {
                // Dialog lists are considered only for components that the product config knows.
                // The same panel can come from several components and is kept only once below.
                if (Global.ProductConfig.GetComponent(kvp.Key) != null)
                {
                    SC_DialogList temp = kvp.Value;
                    foreach (KeyValuePair<string, SC_Dialog> de in temp.DialogList)
                    {
                        // Assume the worst
                        bool displayDialog = false;
                        // The panel's UI type comes from the master list, or is MESSAGE_ONLY when
                        // the panel is not listed. The install type then decides, from this
                        // component's installed and selected state, whether the panel is shown.
                        UITYPE u = GetPanelUiLevel(de.Key.ToString());
                        SC_Component component = Global.ProductConfig.GetComponent(kvp.Key);
                        // generateSilent is true only while silent XML is being generated. In the
                        // UPDATE, REPAIR and NEWK2 cases a silent run shows panels only then, and
                        // only for selected components.
                        bool generateSilent = Global.bSilentInstall && Global.ScenarioHandler.AppArgs.Command == CommandSwitch.GenerateSilentXML;

                        switch (Global.ProductConfig.InstallType)
                        {
                            case SC_Product.INSTALLTYPE.AUTH:
                                if (u == UITYPE.MESSAGE_ONLY
                                    || (u == UITYPE.INSTALL && component.ComponentSelected)
                                    || (u == UITYPE.INSTALL && component.ComponentInstalled))
                                {
                                    // AUTH passes selectedOnly. As a side effect, showDialog can
                                    // reset the component's selection to its installed state.
                                    displayDialog = showDialog(u, kvp, true);
                                }
                                break;

                            case SC_Product.INSTALLTYPE.UPDATE:
                                if (Global.bSilentInstall)
                                {
                                    if (generateSilent && component.ComponentSelected)
                                    {
                                        displayDialog = showDialog(u, kvp);
                                    }
                                }
                                else if (u == UITYPE.MESSAGE_ONLY
                                    || (u == UITYPE.MODIFY && !component.ComponentInstalled && component.ComponentSelected)
                                    || (u == UITYPE.INSTALL && component.ComponentSelected && !component.ComponentInstalled)
                                    || (u == UITYPE.INSTALL && component.ComponentInstalled))
                                {
                                    displayDialog = showDialog(u, kvp);
                                }
                                break;

                            case SC_Product.INSTALLTYPE.REPAIR:
                            case SC_Product.INSTALLTYPE.REPAIRK2:
                                if (Global.bSilentInstall)
                                {
                                    if (generateSilent && component.ComponentSelected)
                                    {
                                        displayDialog = showDialog(u, kvp);
                                    }
                                }
                                else if (u == UITYPE.MESSAGE_ONLY
                                    || (u == UITYPE.MODIFY && !component.ComponentInstalled && component.ComponentSelected)
                                    || (u == UITYPE.MODIFY && component.ComponentInstalled && component.ComponentSelected && Global_Setup.bRepair) // Used for show worker service panel
                                    || (u == UITYPE.INSTALL && component.ComponentSelected && !component.ComponentInstalled)
                                    || (u == UITYPE.INSTALL && component.ComponentSelected && component.ComponentInstalled && (Global.bConfigurationOnly || Global_Setup.bRepair)))
                                {
                                    displayDialog = showDialog(u, kvp);
                                }
                                break;

                            case SC_Product.INSTALLTYPE.NEWK2_SQLAUTH:
                            case SC_Product.INSTALLTYPE.NEWK2:
                                if (Global.bSilentInstall)
                                {
                                    if (generateSilent && component.ComponentSelected)
                                    {
                                        displayDialog = showDialog(u, kvp);
                                    }
                                }
                                else if (u == UITYPE.MESSAGE_ONLY
                                    || (u == UITYPE.MODIFY && !component.ComponentInstalled && component.ComponentSelected)
                                    || (u == UITYPE.INSTALL && component.ComponentSelected && !component.ComponentInstalled)
                                    || (u == UITYPE.INSTALL && component.ComponentInstalled && Global.ProductConfig.UItype == UITYPE.INSTALL))
                                {
                                    displayDialog = showDialog(u, kvp);
                                }

                                // A SQL-auth new install outside a domain hides the host server
                                // database panel, even after the checks above chose to show it.
                                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NEWK2_SQLAUTH && de.Key == "HOSTSERVERDATABASE" && !Network.IsInDomain())
                                {
                                    displayDialog = false;
                                }
                                break;

                            case SC_Product.INSTALLTYPE.CONFIGURE:
                                if (u == UITYPE.MESSAGE_ONLY || (u == UITYPE.INSTALL && component.ComponentSelected && component.ComponentInstalled))
                                {
                                    displayDialog = showDialog(u, kvp);
                                }
                                break;

                            case SC_Product.INSTALLTYPE.COMPONENTMODIFY:
                                if (de.Key == "CONFIGPROGRESS")
                                {
                                    displayDialog = showDialog(u, kvp);
                                }
                                else if (u == UITYPE.MESSAGE_ONLY
                                    || (u == UITYPE.INSTALL && component.ComponentSelected && !component.ComponentInstalled)
                                    || (u == UITYPE.MODIFY && component.ComponentSelected && !component.ComponentInstalled)
                                    || (u == UITYPE.MODIFY && !component.ComponentSelected && component.ComponentInstalled))
                                {
                                    displayDialog = showDialog(u, kvp);
                                }
                                break;

                            case SC_Product.INSTALLTYPE.MODIFY:
                                if (u == UITYPE.MESSAGE_ONLY
                                    || (u == UITYPE.MODIFY && component.ComponentSelected && !component.ComponentInstalled)
                                    || (u == UITYPE.INSTALL && component.ComponentSelected && !component.ComponentInstalled)
                                    || (component.ComponentInstalled && component.Updates.Count > 0))
                                {
                                    // In MODIFY, an installed component with pending updates shows
                                    // its panels whatever their UI type.
                                    displayDialog = showDialog(u, kvp);
                                }
                                break;

                            case SC_Product.INSTALLTYPE.COMPONENTREPAIR:
                                if (u == UITYPE.MESSAGE_ONLY || u == UITYPE.MODIFY)
                                {
                                    if (component.ComponentInstalled && component.ComponentSelected)
                                    {
                                        displayDialog = showDialog(u, kvp);
                                    }
                                }
                                break;

                            case SC_Product.INSTALLTYPE.TRY_ACTIVATE_SMARTACT:
                                if (u == UITYPE.MESSAGE_ONLY || u == UITYPE.MODIFY)
                                {
                                    if (component.ComponentInstalled)
                                    {
                                        displayDialog = showDialog(u, kvp);
                                    }
                                }
                                break;

                            case SC_Product.INSTALLTYPE.PATCH:
                            case SC_Product.INSTALLTYPE.UPDATEK2:
                                if (u == UITYPE.MESSAGE_ONLY
                                    || (u == UITYPE.MODIFY && component.ComponentInstalled)
                                    || (u == UITYPE.INSTALL && component.ComponentInstalled))
                                {
                                    displayDialog = showDialog(u, kvp);
                                }
                                break;

                            case SC_Product.INSTALLTYPE.SITEWORKER:
                            case SC_Product.INSTALLTYPE.INSTALL:
                            case SC_Product.INSTALLTYPE.NEWK2_SITEWORKER:
                            case SC_Product.INSTALLTYPE.NEWK2_USEEXISTINGAUTHSQL:
                            case SC_Product.INSTALLTYPE.NEWK2_ADAUTH:
                                if (u == UITYPE.MESSAGE_ONLY
                                    || (u == UITYPE.MODIFY && !component.ComponentInstalled)
                                    || (u == UITYPE.INSTALL && component.ComponentSelected)
                                    || (u == UITYPE.INSTALL && component.ComponentInstalled))
                                {
                                    displayDialog = showDialog(u, kvp);
                                }
                                break;

                            case SC_Product.INSTALLTYPE.UNINSTALL:
                                if (u == UITYPE.MESSAGE_ONLY || (u == UITYPE.INSTALL && component.ComponentInstalled))
                                {
                                    displayDialog = showDialog(u, kvp);
                                }
                                break;
                        }

                        UIDecisionMaker.setVersionCheckShowLogic();

                        if (displayDialog == true && Global.ProductConfig.GetComponent(kvp.Key) != null)
                        {
                            SC_Dialog newObj;
                            // The first component that shows a panel adds it. Later components
                            // rebuild the panel's level string by joining the numeric UILEVEL
                            // values; for example, levels 1, 0, 2 give "102". That string is
                            // passed to setPanelInfo.
                            if (!TempDialogList.DialogList.TryGetValue(de.Key.ToString(), out newObj))
                            {
                                TempDialogList.DialogList.Add(de.Key, de.Value);
                            }
                            else
                            {
                                UILEVEL[] iLvl = de.Value.DialogLevel;

                                string newLevel = String.Empty;

                                foreach (UILEVEL level in iLvl)
                                {
                                    newLevel = newLevel + Convert.ToUInt32(level).ToString();
                                }
                                SourceCode.Install.Common.SC_Dialogs.setPanelInfo(TempDialogList, de.Key, newLevel);
                            }
                        }
                    }
                }
            }

            // Remove skipped panels
            var panelsToRemove = new List<string>();
            foreach (KeyValuePair<string, SC_Dialog> de in TempDialogList.DialogList)
            {
                //remove "NO" level panels
                try
                {
                    // A panel is dropped when its level at the current install type's index is NO
                    // or it is marked DontShow. POINTLICENSE is also dropped on UPDATEK2 when the
                    // license is skipped. Removal waits until after the loop because a dictionary
                    // cannot change while it is being enumerated. A failing check, such as an
                    // index past the end of the level array, keeps the panel.
                    if (de.Value.DialogLevel[(int)Global.ProductConfig.InstallType] == UILEVEL.NO || de.Value.DontShow)
                    {
                        panelsToRemove.Add(de.Key);
                    }
                    else if (de.Key == "POINTLICENSE" && Global.SkipLicense && Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPDATEK2)
                    {
                        panelsToRemove.Add(de.Key);
                    }
                }
                catch { }
            }
            foreach (string de in panelsToRemove)
            {
                TempDialogList.DialogList.Remove(de);
            }

            // Populate local dictionary from retained panels
            foreach (KeyValuePair<string, SC_Dialog> de in TempDialogList.DialogList)
            {
                // A zero level at iDialogLevelIndex marks the panel NO in the UI level map instead
                // of adding it.
                if (de.Value.DialogLevel[iDialogLevelIndex] != 0)
                {
                    ArrayList item = new ArrayList();
                    ArrayList summaryItem = new ArrayList();
                    string sPanel = string.Empty;

                    try
                    {
                        sPanel = de.Key.ToString();
                        item.Add(sPanel);
                        // item holds the name, the panel instance, a keep flag that starts false,
                        // the heading and a final flag. summaryItem holds the name, a flag and the
                        // heading. The switch adds these same fields for every panel name it
                        // lists.
                        item.Add(Global.GetPanel(sPanel, de.Value.DialogLevel[iDialogLevelIndex]));
                        summaryItem.Add(sPanel);

                        switch (sPanel)
                        {
                            case "WELCOME":
                                summaryItem.Add(false);
                                summaryItem.Add(String.Empty);
                                item.Add(false);
                                item.Add(String.Empty);
                                item.Add(false);
                                break;
                            case "MAINTENANCE":
                                summaryItem.Add(false);
                                summaryItem.Add(String.Empty);
                                item.Add(false);
                                item.Add(String.Empty);
                                item.Add(false);
                                break;
                            case "VERSIONCHECK":
                                summaryItem.Add(false);
                                summaryItem.Add(String.Empty);
                                item.Add(false);
                                item.Add(String.Empty);
                                item.Add(false);
                                break;
                            case "EULA":
                                summaryItem.Add(false);
                                summaryItem.Add(String.Empty);
                                item.Add(false);
                                item.Add(String.Empty);
                                item.Add(false);
                                break;
                            case "DESTINATIONONLY":
                                summaryItem.Add(false);
                                summaryItem.Add(String.Empty);
                                item.Add(false);
                                item.Add(String.Empty);
                                item.Add(false);
                                break;
                            case "DESTINATION":
                                summaryItem.Add(false);
                                summaryItem.Add(String.Empty);
                                item.Add(false);
                                item.Add(String.Empty);
                                item.Add(false);
                                break;
                            case "POINTLICENSE":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("LIC_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("LIC_HEADING"));
                                item.Add(false);
                                break;
                            case "PTA":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("PTA_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("PTA_HEADING"));
                                item.Add(true);
                                break;
                            case "COMPONENTS":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("CONFIG_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("CONFIG_HEADING"));
                                item.Add(false);
                                break;
                            case "UPGRADES":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("CONFIG_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("CONFIG_HEADING"));
                                item.Add(false);
                                break;
                            case "CLIENT":
                                summaryItem.Add(false);
                                summaryItem.Add(Global.GetString("CLIENT_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("CLIENT_HEADING"));
                                item.Add(false);
                                break;
                            case "FARM":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("FARM_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("FARM_HEADING"));
                                item.Add(true);
                                break;
                            case "HOSTSERVERDATABASE":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("CDB_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("CDB_HEADING"));
                                item.Add(true);
                                break;
                            case "HOSTSERVER":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("HOSTSERVER_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("HOSTSERVER_HEADING"));
                                item.Add(true);
                                break;
                            case "HOSTSERVERPORTS":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("HOSTSERVER_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("HOSTSERVER_HEADING"));
                                item.Add(true);
                                break;
                            case "CRM":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("CRM_TITLE"));
                                item.Add(false);
                                item.Add(Global.GetString("CRM_TITLE"));
                                item.Add(true);
                                break;
                            case "INCOMINGMAIL":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("SMARTACT_TITLE_NO_OPTIONAL"));
                                item.Add(false);
                                item.Add(Global.GetString("SMARTACT_TITLE_NO_OPTIONAL"));
                                item.Add(true);
                                break;
                            case "EXCHANGE":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("EXCHANGE_TITLE"));
                                item.Add(false);
                                item.Add(Global.GetString("EXCHANGE_TITLE"));
                                item.Add(true);
                                break;
                            case "EXCHANGECONFIG":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("EXCHANGECONFIG_TITLE"));
                                item.Add(false);
                                item.Add(Global.GetString("EXCHANGECONFIG_TITLE"));
                                item.Add(true);
                                break;
                            case "RWS":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("WEBSITE_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("WEBSITE_HEADING"));
                                item.Add(true);
                                break;
                            case "SERVERRWS":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("WEBSITE_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("WEBSITE_HEADING"));
                                item.Add(true);
                                break;
                            case "APPPOOL":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("APPPOOL_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("APPPOOL_HEADING"));
                                item.Add(true);
                                break;
                            case "WORKSPACE":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("WEBSITE_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("WEBSITE_HEADING"));
                                item.Add(true);
                                break;
                            case "SERVERWORKSPACE":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("WEBSITE_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("WEBSITE_HEADING"));
                                item.Add(true);
                                break;
                            case "MAILSERVER":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("MAILSERVER_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("MAILSERVER_HEADING"));
                                item.Add(true);
                                break;
                            case "REPORTS":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("REPORTSITE_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("REPORTSITE_HEADING"));
                                item.Add(true);
                                break;
                            case "DATABASECONFIG":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("ADVSQLSERVER_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("ADVSQLSERVER_HEADING"));
                                item.Add(true);
                                break;
                            case "SQLSCREEN":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("SQLSERVER_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("SQLSERVER_HEADING"));
                                item.Add(true);
                                break;
                            case "ADUSER":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("ADIR_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("ADIR_HEADING"));
                                item.Add(true);
                                break;
                            case "OOFSERVER":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("OOF_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("OOF_HEADING"));
                                item.Add(true);
                                break;
                            case "REPORTSITE":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("REPORTSITE_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("REPORTSITE_HEADING"));
                                item.Add(true);
                                break;
                            case "MOSSREPORTS":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("REPORTSITE_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("REPORTSITE_HEADING"));
                                item.Add(true);
                                break;
                            case "SUMMARY":
                                summaryItem.Add(false);
                                summaryItem.Add(Global.GetString("MAILSERVER_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("MAILSERVER_HEADING"));
                                item.Add(true);
                                break;
                            case "ACTION":
                                summaryItem.Add(false);
                                summaryItem.Add(Global.GetString("ACTION_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("ACTION_HEADING"));
                                item.Add(true);
                                break;
                            case "SETUPPROGRESS":
                                summaryItem.Add(false);
                                summaryItem.Add(Global.GetString("ADVSQLSERVER_HEADING"));
                                item.Add(false);
                                item.Add(String.Empty);
                                item.Add(false);
                                break;
							case "CONFIGPROGRESS":
								summaryItem.Add(false);
								summaryItem.Add(Global.GetString("ADVSQLSERVER_HEADING"));
								item.Add(false);
								item.Add(String.Empty);
								item.Add(false);
								break;
							case "FINISH":
                                summaryItem.Add(false);
                                summaryItem.Add(String.Empty);
                                item.Add(false);
                                item.Add(String.Empty);
                                item.Add(false);
                                break;
                            case "CMD":
                                summaryItem.Add(false);
                                summaryItem.Add(String.Empty);
                                item.Add(false);
                                item.Add(String.Empty);
                                item.Add(false);
                                break;
                            case "SF_APPPOOL":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("SF_APPPOOL_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("SF_APPPOOL_HEADING"));
                                item.Add(true);
                                break;
                            case "SF_WEBSITE":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("SF_WEBSITE_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("SF_WEBSITE_HEADING"));
                                item.Add(true);
                                break;
                            case "SF_RUNTIMESITE":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("RUNTIME_APPPOOL_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("RUNTIME_APPPOOL_HEADING"));
                                item.Add(true);
                                break;
                            case "SF_RUNTIMEAPPPOOL":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("RUNTIME_WEBSITE_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("RUNTIME_WEBSITE_HEADING"));
                                item.Add(true);
                                break;
                            case "SPAPPDEPLOYMENT":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("RUNTIME_WEBSITE_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("RUNTIME_WEBSITE_HEADING"));
                                item.Add(true);
                                break;
                            case "SPINTEGRATION":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("RUNTIME_WEBSITE_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("RUNTIME_WEBSITE_HEADING"));
                                item.Add(true);
                                break;
                            case "METADATADOCURL":
                                summaryItem.Add(true);
                                summaryItem.Add(Global.GetString("METADATADOC_URL_PANEL_HEADING"));
                                item.Add(false);
                                item.Add(Global.GetString("METADATADOC_URL_PANEL_HEADING"));
                                item.Add(true);
                                break;
                            case "PATCH":
                                summaryItem.Add(true);
                                summaryItem.Add("Patch");
                                item.Add(false);
                                item.Add("Patch");
                                item.Add(true);
                                break;
                            case "FIRSTPANEL":
                                summaryItem.Add(false);
                                summaryItem.Add(String.Empty);
                                item.Add(false);
                                item.Add(string.Empty);
                                item.Add(false);
                                break;
                            case "WORKERPANEL":
                                summaryItem.Add(true);
                                summaryItem.Add("Patch");
                                item.Add(false);
                                item.Add("Patch");
                                item.Add(true);
                                break;
                            case "LASTPANEL":
                                summaryItem.Add(true);
                                summaryItem.Add("Patch");
                                item.Add(false);
                                item.Add("Patch");
                                item.Add(true);
                                break;
                        }
                        bool bAddPanel = true;
                        // Summary entries are de-duplicated by heading, not by name, so panels
                        // that share a heading, such as the website panels, produce a single
                        // summary line.
                        foreach (ArrayList sPanels in Global.aSummary)
                        {
                            if (sPanels[2].ToString().Equals(summaryItem[2].ToString()))
                            {
                                bAddPanel = false;
                                break;
                            }
                        }
                        if (bAddPanel)
                            Global.aSummary.Add(summaryItem);

                        // An exception from GetPanel or from the summary check is logged as
                        // information, and the panel is left out of aDialogs.
                        Global.aDialogs.Add(item);
                    } catch (Exception E) {
                        SourceCodeLog.LogMsg("Config.cs", "Unable to get panel " + sPanel + ": " + (E.InnerException == null ? E.Message : E.InnerException.Message), SourceCodeLog.MSG_ID.INFORMATION);
                    }
                }
                else
                {
                    Global.SetUILevel(de.Key.ToString(), UILEVEL.NO);
                }
            }

            // Sort the dialog list based on masterlist index
            SortDialogs();

            //reset the installType to 13, just incase we are doing a repair
            if (Global.bIsPatchChangedtoModify == true)
            {
                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.COMPONENTMODIFY;
            }
        }

		private static bool showDialog(UITYPE u, KeyValuePair<string, SC_DialogList> kvp)
		{
			return showDialog(u, kvp, false);
		}

        /// <summary>
        /// Decides whether a panel passes the command-line filter. With no command-line arguments,
        /// or for any command other than ComponentConfigure, it returns true; if selectedOnly is
        /// set, it also sets the component's selection to its installed state. Under
        /// ComponentConfigure, only INSTALL panels of selected components and MESSAGE_ONLY panels
        /// pass, and the selection is left as it is.
        /// </summary>
        private static bool showDialog(UITYPE u, KeyValuePair<string, SC_DialogList> kvp, bool selectedOnly)
        {
            bool bShowPanel = false;

            if (Global.ScenarioHandler.AppArgs != null)
            {
                if (Global.ScenarioHandler.AppArgs.Command != CommandSwitch.ComponentConfigure)
                {
                    bShowPanel = true;

					if (selectedOnly)
					{
					    Global.ProductConfig.GetComponent(kvp.Key).ComponentSelected = Global.ProductConfig.GetComponent(kvp.Key).ComponentInstalled;
					}
                }
                else if (u == UITYPE.INSTALL && Global.ProductConfig.GetComponent(kvp.Key).ComponentSelected)
                {
                    bShowPanel = true;
                }
                else if (u == UITYPE.MESSAGE_ONLY)
                {
                    bShowPanel = true;
                }
            }
            else
            {
                bShowPanel = true;

				if (selectedOnly)
				{
				    Global.ProductConfig.GetComponent(kvp.Key).ComponentSelected = Global.ProductConfig.GetComponent(kvp.Key).ComponentInstalled;
				}
            }

            return bShowPanel;
        }

        /// <summary>
        /// Clears the dialog list
        /// </summary>
        private static void disposeDialogs()
        {
            Global.aDialogs.Clear();
        }

        /// <summary>
        /// Get the UI Level for a panel
        /// </summary>
        /// <param name="sPanel">Name of the panel</param>
        /// <returns>The UI Level</returns>
        public static UITYPE GetPanelUiLevel(string sPanel)
        {
            string uiType;

            // Unknown panels default to MESSAGE_ONLY. A master-list value that is not a UITYPE
            // name makes Enum.Parse throw.
            if (Global.ProductConfig.Dialogs.MasterDialogList.TryGetValue(sPanel, out uiType))
            {
                return (UITYPE)Enum.Parse(typeof(UITYPE), uiType);
            }
            return UITYPE.MESSAGE_ONLY;
        }

        /// <summary>
        /// Set the panel list
        /// </summary>
        /// <returns>A list of panels</returns>
        public static ArrayList SetPanels()
        {
            // With no dialogs, an INTERACTIVE run gets a single command console panel, and every
            // other run gets a welcome panel showing the no-configuration text with its log
            // checkbox hidden. Otherwise each dialog whose second element is a BasePanel is
            // returned, in aDialogs order.
            ArrayList panelList = new ArrayList();

            //
            // Verify the dialog information
            //

            // No panels to display
            if (Global.aDialogs.Count == 0)
            {
                // Command console panel is special
                if(Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.INTERACTIVE)
                {
                    CommandConsole console = new CommandConsole();
                    panelList.Add(console);
                }
                else
                {
                    WelcomePanel wp = new WelcomePanel();
                    wp.cbLog.Visible = false;
                    wp.lblWelcome.Text = Global.GetString("WELCOME_NO_CONFIG");
                    wp.SetInfo(String.Empty);
                    panelList.Add(wp);
                }
            }
            // Panels found
            else
            {
                // Load the panels
                foreach (ArrayList item in Global.aDialogs)
                {
                    try
                    {
                        if (item[1] is BasePanel)
                        {
                            panelList.Add(item[1]);
                        }
                    }
                    catch { }
                }
            }

            return panelList;
        }

        /// <summary>
        /// Sort the list of dialogs
        /// </summary>
        private static void SortDialogs()
        {
            // Rebuilds aDialogs in master-list order. A dialog whose name is not in the master
            // list is dropped, and when names repeat only the first dialog is kept.
            ArrayList tmp = new ArrayList();

            //
            // Place panels into the correct order
            //

            // Iterate masterlist of panels to guarantee ordering
            foreach (KeyValuePair<string, string> MasterIndex in Global.ProductConfig.Dialogs.MasterDialogList)
            {
                // Find panel described in install scenario that needs to be displayed
                for (int i = 0; i < Global.aDialogs.Count; i++)
                {
                    ArrayList item = (ArrayList)Global.aDialogs[i];
                    if (item[0].ToString() == MasterIndex.Key)
                    {
                        tmp.Add(Global.aDialogs[i]);
                        break;
                    }
                }
            }

            ArrayList ar = null;
            ArrayList finalAr = new ArrayList();

            // For SQL-auth new installs the host server database panel is moved to right after
            // FARM.
            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NEWK2_SQLAUTH)
            {
                // For NEWK2_SQLAUTH, HOSTSERVERDATABASE is found up front so that it can follow
                // FARM even when it sorted after it. It is skipped at its own position, and
                // without a FARM entry it does not appear in the result.
                ar = tmp.Cast<ArrayList>().FirstOrDefault(a => a[0].ToString().Equals("HOSTSERVERDATABASE"));
                for (int i = 0; i < tmp.Count; i++)
                {
                    ArrayList artemp = (ArrayList)tmp[i];
                    if (artemp[0].ToString().Equals("HOSTSERVERDATABASE"))
                    {
                        ar = (ArrayList)tmp[i];
                    }
                    else if (artemp[0].ToString().Equals("FARM"))
                    {
                        finalAr.Add(artemp);
                        if (ar != null)
                            finalAr.Add(ar);
                    }
                    else
                    {
                        finalAr.Add(artemp);
                    }
                }

                tmp = finalAr;
            }

            Global.aDialogs = tmp;
        }
        #endregion
        #region Config File Update Settings
        private static SC_DialogList getDialogList(string sKey)
        {
            SC_DialogList dialogList;
            // Returns null when the key has no dialog list.
            Global.ProductConfig.Dialogs.ComponentDialogList.TryGetValue(sKey, out dialogList);
            return dialogList;
        }

        /// <summary>
        /// Logs and sets the dialogs to display
        /// </summary>
        public static void SetDialogs()
        {
            // A header is written before the kept dialogs are listed.
            SourceCodeLog.LogMsg("Config.cs", "Dialogs", SourceCodeLog.MSG_ID.INFORMATION, true);
            SourceCodeLog.LogMsg("Config.cs", "---------------------------------------", SourceCodeLog.MSG_ID.INFORMATION, true);
            SetDialogs(0, UITYPE.MODIFY);
        }

        /// <summary>
        /// Keeps only the flagged dialogs in the dialog list
        /// </summary>
        /// <param name="sDialogType">The dialog type</param>
        /// <param name="uType">In what UI mode</param>
        public static void SetDialogs(int sDialogType, UITYPE uType)
        {
            // Keeps only the dialogs whose third element is true, in their existing order. Each
            // kept name is logged unless the limited UI is on.
            ArrayList dialogs = new ArrayList();
            for (int iCount = 0; iCount < Global.aDialogs.Count; iCount++)
            {
                ArrayList item = (ArrayList)Global.aDialogs[iCount];
                if ((bool)item[2])
                {
                    dialogs.Add(item);
                    if (!Global.bLimitedUI)
                    {
                        SourceCodeLog.LogMsg("Config.cs", item[0].ToString(), SourceCodeLog.MSG_ID.INFORMATION, true);
                    }
                }
            }
            Global.aDialogs = dialogs;
        }

        /// <summary>
        /// Sets the Panels for configurationa files to be update
        /// </summary>
        public static void SetConfigFiles()
        {
            // Adds a ComponentConfigFiles entry, keyed by component name, for each selected
            // component that has at least one config file.
            foreach(var component in Global.ProductConfig.Components)
            {
                ComponentConfigFiles newEntry = new ComponentConfigFiles(component.Name);
                if ((newEntry.ConfigFiles.Count > 0) && Global.ProductConfig.GetComponentFromName(component.Name).ComponentSelected)
                {
                    Global.cfgFilesSettings.Add(component.Name, newEntry);
                }
            }
            SourceCodeLog.LogMsg("Config.cs", "Configuration File Update list set", SourceCodeLog.MSG_ID.INFORMATION, true);
        }

        public static void SetConfigFiles2()
        {
            // Rebuilds Global.cfgFilesSettings from Product.config. For each installed or selected
            // component, each current/configs/file element becomes a ConfigUpdateSettings. A
            // second copy for the 32-bit path is added when duplicate64 is true and the process is
            // 64-bit. Each child element becomes a ConfigUpdateEntry in both. Any exception stops
            // the rebuild and is logged; the components added before it stay in the list.
            Global.cfgFilesSettings.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            try
            {
                // The relative name resolves against the current working directory.
                xmlDoc.Load("Product.config");

                var temp = xmlDoc.DocumentElement;

                var xmlCompNodes = temp.SelectNodes("product/components/component");

                foreach (XmlNode compNode in xmlCompNodes)
                {
                    // The product component is found by the type attribute, while the name
                    // attribute keys the result.
                    var component = Global.ProductConfig.GetComponent(compNode.Attributes.GetNamedItem("type").Value.ToString());
                    if (component.ComponentInstalled || component.ComponentSelected)
                    {
                        var xmlFileNodes = compNode.SelectNodes("current/configs/file");
                        string sComponentName = compNode.Attributes.GetNamedItem("name").Value;
                        ComponentConfigFiles componentEntry = new ComponentConfigFiles(sComponentName);

                        foreach (XmlNode fileNode in xmlFileNodes)
                        {
                            string sFile = fileNode.Attributes.GetNamedItem("name").Value;
                            // A missing msiForceOverwrite counts as "false". An unparseable value
                            // also leaves bForce false.
                            string sForce = GetAttributeNamedItem(fileNode, "msiForceOverwrite");
                            if (String.IsNullOrEmpty(sForce))
                                sForce = "false";

                            bool bForce = false;
                            if (sForce != null)
                            {
                                Boolean.TryParse(sForce, out bForce);
                            }
							string duplicate64 = GetAttributeNamedItem(fileNode, "duplicate64");
							bool bDuplicate64 = false;
							if (duplicate64 != null)
							{
								Boolean.TryParse(duplicate64, out bDuplicate64);
							}
							ConfigUpdateSettings settings = null;
							ConfigUpdateSettings settings64 = null;


							// The 32-bit copy's name: the x86 common files token and the x86 program
							// files folder.
							string machineFile = sFile.Replace(@"[COMMONFILESFOLDER]", @"[COMMONFILESFOLDER86]").Replace("[PROGRAMFILES]", Environment.GetEnvironmentVariable("ProgramFiles(x86)"));
							// Example: [COMMONFILESFOLDER]\App\app.config becomes
							// [COMMONFILESFOLDER86]\App\app.config, and a [PROGRAMFILES] token
							// becomes the x86 Program Files folder.
							if (componentEntry.ConfigFiles.ContainsKey(sFile))
							{
                                //Updating Settings for the file stipulated
                                settings = componentEntry.ConfigFiles[sFile];
							}
							else if (componentEntry.ConfigFiles.ContainsKey(machineFile))
							{
								settings64 = componentEntry.ConfigFiles[machineFile];
							}
							else
							{
								settings = new ConfigUpdateSettings(sFile, bDuplicate64, bForce);
								componentEntry.ConfigFiles.Add(sFile, settings);
								// IntPtr.Size is 8 only in a 64-bit process, so a 32-bit setup
								// never creates the duplicate.
								if (bDuplicate64 && IntPtr.Size == 8)
								{
									settings64 = new ConfigUpdateSettings(machineFile, bDuplicate64, bForce);
									componentEntry.ConfigFiles.Add(machineFile, settings64);
								}
							}
							foreach (XmlNode xmlNode in fileNode.ChildNodes)
							{
								ConfigUpdateEntry updateEntry = new ConfigUpdateEntry();
								// Attributes map one to one: node to XPath, then att, attval,
								// newatt, nodeval, actions and condition. create and
								// ignoreIfExists are parsed as booleans. A missing or unparseable
								// create gives false, and a missing ignoreIfExists leaves the
								// entry's own default.
								updateEntry.XPath = GetAttributeNamedItem(xmlNode, "node");
								updateEntry.Attribute = GetAttributeNamedItem(xmlNode, "att");
								updateEntry.AttributeValue = GetAttributeNamedItem(xmlNode, "attval");
								updateEntry.NewAttribute = GetAttributeNamedItem(xmlNode, "newatt");
								updateEntry.NodeValue = GetAttributeNamedItem(xmlNode, "nodeval");
								updateEntry.SetNodeActions(GetAttributeNamedItem(xmlNode, "actions"));
								updateEntry.Condition = GetAttributeNamedItem(xmlNode, "condition");
								bool doCreate = false;
								bool.TryParse(GetAttributeNamedItem(xmlNode, "create"), out doCreate);
								updateEntry.Create = doCreate;
								bool val = false;
								string item = GetAttributeNamedItem(xmlNode, "ignoreIfExists");
                                if (!String.IsNullOrEmpty(item))
                                {
                                    Boolean.TryParse(item, out val);
                                    updateEntry.IgnoreIfExists = val;
                                }
                                settings.ConfigEntries.Add(updateEntry);
								if (bDuplicate64 && IntPtr.Size == 8)
								{
									// The duplicate is a separate object built from the same
									// attributes, so changing one file's entries does not touch
									// the other's.
									ConfigUpdateEntry duplicateEntry = new ConfigUpdateEntry();
									duplicateEntry.XPath = GetAttributeNamedItem(xmlNode, "node");
									duplicateEntry.Attribute = GetAttributeNamedItem(xmlNode, "att");
									duplicateEntry.AttributeValue = GetAttributeNamedItem(xmlNode, "attval");
									duplicateEntry.NewAttribute = GetAttributeNamedItem(xmlNode, "newatt");
									duplicateEntry.NodeValue = GetAttributeNamedItem(xmlNode, "nodeval");
									duplicateEntry.SetNodeActions(GetAttributeNamedItem(xmlNode, "actions"));
									duplicateEntry.Condition = GetAttributeNamedItem(xmlNode, "condition");
									bool.TryParse(GetAttributeNamedItem(xmlNode, "create"), out doCreate);
									duplicateEntry.Create = doCreate;
                                    item = GetAttributeNamedItem(xmlNode, "ignoreIfExists");
                                    if (!String.IsNullOrEmpty(item))
                                    {
                                        Boolean.TryParse(item, out val);
                                        duplicateEntry.IgnoreIfExists = val;
                                    }
                                    settings64.ConfigEntries.Add(duplicateEntry);
								}
							}
                        }

                        // Components without any file elements are not added.
                        if (componentEntry.ConfigFiles.Count > 0)
                        {
                            Global.cfgFilesSettings.Add(sComponentName, componentEntry);
                        }
                    }
                }
                SourceCodeLog.LogMsg("SetConfigFiles", "Configuration File Update list set", SourceCodeLog.MSG_ID.INFORMATION, true);
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("SetConfigFiles", "Failed to set Configuration File Update list: " + ex.Message, SourceCodeLog.MSG_ID.ERROR, true);
            }
        }
		/// <summary>
		/// Wrapper around the ugly function GetNamedItem from the XMLNode
		/// </summary>
		/// <param name="node">The node for which the attribute is returned</param>
		/// <param name="item">The item to retrieve the value for</param>
		/// <returns>The value or null if no value was found</returns>
		static string GetAttributeNamedItem(XmlNode node, string item)
		{
			XmlNode attributeNode = node.Attributes.GetNamedItem(item);
			if (attributeNode != null)
			{
				return attributeNode.Value;
			}
			return null;
		}
        #endregion
        #region Configuration Settings
		/// <summary>
		/// Get the features in a component defined in the configuration file
		/// </summary>
		/// <param name="sComponent">Component to retrieve the features for</param>
		/// <returns>List of features</returns>
		public static ArrayList GetFeatures(string sComponent)
        {
            return Global.ProductConfig.GetComponent(sComponent).Features;
        }

        /// <summary>
        /// Get the Solutions features in a component defined in the configuration file
        /// </summary>
        /// <param name="sComponent">Component to retrieve the Solutions for</param>
        /// <returns>List of solutions</returns>
        public static ArrayList GetWebParts(string sComponent)
        {
            return Global.ProductConfig.GetComponent(sComponent).Solutions;
        }

        /// <summary>
        /// Get the Exe Params
        /// </summary>
        public static void GetExeParams()
        {
            // Runs only when a product config file name is set. For each component element it
            // builds a seven-string record: [0] the assembly attribute, [1] the current/release
            // guid, [2] and [3] the name, [4] "false", and [5] and [6] the type. aconfigs is
            // cleared first, but aInstallItems and aSelectedItems are appended to.
            if (Global.ProductConfig.FileName != null)
            {
                Global.aconfigs.Clear();

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;

                xmlDoc.Load(Global.ProductConfig.FileName);

                foreach (XmlNode node in xmlDoc.DocumentElement.SelectNodes("//component"))
                {
                    ArrayList arColumns = new ArrayList();
                    ArrayList arComponents = new ArrayList();

                    string[] sComponent = new string[7];

                    XmlNode xmlAssemblies = node.SelectSingleNode("//assembly");
                    if (xmlAssemblies != null)
                    {
                        sComponent[0] = xmlAssemblies.Attributes["assembly"].Value;
                    }
                    else
                    {
                        sComponent[0] = string.Empty;
                    }

                    XmlNode xmlRelease = node.SelectSingleNode("current/release");
                    if (xmlRelease != null)
                    {
                        sComponent[1] = xmlRelease.Attributes["guid"].Value;
                    }
                    else
                    {
                        // A component without current/release stops the method with an exception,
                        // after the earlier components have already been added.
                        throw new Exception("GUID element not found");
                    }

                    sComponent[2] = node.Attributes["name"].Value;
                    sComponent[3] = node.Attributes["name"].Value;
                    sComponent[4] = "false";

                    sComponent[5] = node.Attributes["type"].Value;
                    sComponent[6] = node.Attributes["type"].Value;

                    arColumns.Add(sComponent);
                    Global.aInstallItems.Add(sComponent);
                    
                    foreach(string[] configFile in Global.ProductConfig.GetComponent(sComponent[5]).Assemblies)
                    {
                        string[] assembly = new string[3];
                        // Each assembly entry reorders the component's string array into [2], [0],
                        // [1].
                        assembly[0] = configFile[2];
                        assembly[1] = configFile[0];
                        assembly[2] = configFile[1];
                        arComponents.Add(assembly);
                    }

                    arColumns.Add(arComponents);
                    Global.aconfigs.Add(arColumns);
                    
                    ArrayList oItems = new ArrayList();
                    
                    // With [4] set to "false" above, the selected-items entry starts with true,
                    // followed by the name.
                    if (sComponent[4].ToLower() == "false")
                    {
                        oItems.Add(true);
                    }
                    else
                    {
                        oItems.Add(false);
                    }
                    oItems.Add(sComponent[3]);
                    Global.aSelectedItems.Add(oItems);
                }
            }
        }

        /// <summary>
        /// Sets a variable inside the list
        /// </summary>
        /// <param name="sVariableTag">The variable to set</param>
        /// <param name="sVariableValue">The value to set</param>
        public static void SetVariableIfEmpty(string sVariableTag, string sVariableValue)
        {
            // Checks Global.ConfigVariables directly rather than GetVariable, so an override or a
            // value held in the machine XML does not count as set. A key holding null or an empty
            // string counts as empty.
            if(!Global.ConfigVariables.ContainsKey(sVariableTag) || string.IsNullOrEmpty(Global.ConfigVariables[sVariableTag]))
            {
                SetVariable(sVariableTag, sVariableValue, false);
            }
        }
   
        /// <summary>
        /// Sets a variable inside the list
        /// </summary>
        /// <param name="variableName">The variablename to set</param>
        /// <param name="variableValue">The value to set</param>
        public static void SetVariable(string variableName, string variableValue)
        {
            SetVariable(variableName, variableValue, false, false);
        }

        /// <summary>
        /// Sets a bool variable inside the list
        /// </summary>
        /// <param name="variableName">The variablename to set</param>
        /// <param name="boolValue">The bool value to set</param>
        public static void SetVariable(string variableName, bool boolValue)
        {
            // bool.ToString gives "True" or "False", which GetBoolVariable reads back without
            // regard to case.
            SetVariable(variableName, boolValue.ToString(), false, false);
        }

        /// <summary>
        /// Sets a variable inside the list
        /// </summary>
        /// <param name="variableName">The variablename to set</param>
        /// <param name="variableValue">The value to set</param>
        /// <param name="ignoreXML">True to ignore any variables stored in XML for the machine. False otherwise.</param>
        public static void SetVariable(string variableName, string variableValue, bool ignoreXML, bool forceDecrypt = false)
        {

            // A token on the override list is stored in the dictionary as given, and nothing else
            // happens: no encryption, no machine XML and no silent dictionary update. GetVariable
            // keeps returning the override value. Example: with overrides "[A]&1",
            // SetVariable("[A]", "2") stores 2, yet GetVariable("[A]") returns 1.
            if (!string.IsNullOrEmpty(Global.OverrideVariables))
            {
                if (Global.OverrideVariables.Contains(variableName))
                {
                    SC_Trace.Write("Found variable on override list");
                    foreach (string overrideItem in Global.OverrideVariables.Split('|'))
                    {
                        string[] v = overrideItem.Split('&');
                        if (v[0].Equals(variableName, StringComparison.OrdinalIgnoreCase))
                        {
                            SC_Trace.Write("Variable overriden with force value");
                            if (Global.ConfigVariables.ContainsKey(variableName))
                            {
                                Global.ConfigVariables[variableName] = variableValue;
                            }
                            else
                            {
                                Global.ConfigVariables.Add(variableName, variableValue);
                            }
                            return;
                        }
                    }
                }
            }


			// While [AZURE_THUMBPRINT] holds a value, encrypted tokens take the normal path below
			// and are stored as given. Otherwise they go to SetEncryptedVariable.
			if (!string.IsNullOrEmpty(GetVariable("[AZURE_THUMBPRINT]"))) {
                // Continue with variable setting as override is being used
                SC_Trace.Write("Variable to be encrypted and updated as part of server");
            }
			else if (SC_Product.EncryptedVariables.Contains(variableName))
			{
				SetEncryptedVariable(variableName, variableValue, forceDecrypt);
				return;
			}

			SC_Trace.Write("Set Variable: {0}, Value: {1}", variableName, variableName.Contains("PASS") ? "*****" : variableValue);

			// A null value is stored as an empty string.
			variableValue = variableValue == null ? string.Empty : variableValue;
			// When the machine variable itself is set for the first time, the value is stored
			// whole. When one already exists, the new XML is not stored. Instead each of its Var
			// entries is applied through SetVariableIfEmpty, which checks only the dictionary key
			// of that name.
			if (variableName.Equals(SC_Product.MachineVariable))
			{
				SC_Trace.Write("Loading machine specific variables for: {0}", SC_Product.MachineVariable);
				if (Global.ConfigVariables.ContainsKey(SC_Product.MachineVariable))
				{
					SC_Trace.Write("Variables found, updating.");

					//Enumerate
					XmlDocument machineVariables = new XmlDocument();
					machineVariables.XmlResolver = null;
					machineVariables.LoadXml(variableValue);
					foreach (XmlNode variableNode in machineVariables.SelectNodes("//Var"))
					{
                        SetVariableIfEmpty(variableNode.Attributes["Name"].Value, variableNode.Attributes["Value"].Value);
                    }
				}
				else
				{
					SC_Trace.Write("No variables found, adding.");
					Global.ConfigVariables.Add(variableName, variableValue);
					return;
				}
			}
            else if (SC_Product.VariableOnXmlList(variableName))
            {
                // Tokens on the XML list live as <Var Name Value> elements inside the machine
                // variable, starting from <Vars /> when it is empty. The updated XML replaces the
                // machine variable in the dictionary and, when bUpdatesilentXmlDictionary is set,
                // in the silent dictionary as well.
                string key = SC_Product.MachineVariable;
                string existingValue = GetVariable(key);
                if (string.IsNullOrEmpty(existingValue))
                {
                    existingValue = "<Vars />";
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(existingValue);
                XmlNode resultNode = doc.SelectSingleNode("//Var[@Name='" + variableName + "']");
                if (resultNode == null)
                {
                    resultNode = doc.CreateElement("Var");
                    resultNode.Attributes.Append(doc.CreateAttribute("Name"));
                    resultNode.Attributes.Append(doc.CreateAttribute("Value"));
                    resultNode.Attributes["Name"].Value = variableName;
                    doc.DocumentElement.AppendChild(resultNode);
                }
                resultNode.Attributes["Value"].Value = variableValue;
                // GetVariable still returns the old value in this log line, because the dictionary
                // is updated only after it.
                SourceCodeLog.LogMsg("Config.cs", variableName + " changed from '" + GetVariable(variableName) + "' to '" + variableValue + "' for Machine: " + Environment.MachineName, SourceCodeLog.MSG_ID.INFORMATION);
                if (Global.ConfigVariables.ContainsKey(key))
                {
                    Global.ConfigVariables[key] = doc.InnerXml;
                }
                else
                {
                    Global.ConfigVariables.Add(key, doc.InnerXml);
                }

                if (Global.bUpdatesilentXmlDictionary)
                {
                    if (Global.aSilentVariables.ContainsKey(key))
                    {
                        Global.aSilentVariables[key] = doc.InnerXml;
                    }
                    else
                    {
                        Global.aSilentVariables.Add(key, doc.InnerXml);
                    }
                }
            }
            else
            {
                // Plain tokens go into the silent dictionary when bUpdatesilentXmlDictionary is
                // set. This happens before the change check, so the silent dictionary receives the
                // value even when the live value is unchanged.
                if (Global.bUpdatesilentXmlDictionary)
                {
                    if (Global.aSilentVariables.ContainsKey(variableName))
                    {
                        Global.aSilentVariables[variableName] = variableValue;
                    }
                    else
                    {
                        Global.aSilentVariables.Add(variableName, variableValue);
                    }
                }
                if (Global.ConfigVariables.ContainsKey(variableName))
                {
                    // Tokens whose names contain PASS are not logged. The two calls differ only in
                    // the extra flag passed when logging is off.
                    if (SourceCodeLog.IsLoggingOn())
                    {
                        if (variableName.Contains("PASS") == false)
                            SourceCodeLog.LogMsg("Config.cs", variableName + " changed from '" + Global.ConfigVariables[variableName] + "' to '" + variableValue + "'", SourceCodeLog.MSG_ID.INFORMATION);
                    }
                    else
                    {
                        if (variableName.Contains("PASS") == false)
                            SourceCodeLog.LogMsg("Config.cs", variableName + " changed from '" + Global.ConfigVariables[variableName] + "' to '" + variableValue + "'", SourceCodeLog.MSG_ID.INFORMATION, true);
                    }

                    // A non-empty value that equals the current one after trimming leaves the
                    // stored text untouched; for example, " x " stays when "x" is set. An empty
                    // value always replaces the current one.
                    if (!string.IsNullOrEmpty(variableValue))
                    {
                        if (Global.ConfigVariables[variableName].Trim() == variableValue.Trim())
                            return;
                    }

                    Global.ConfigVariables[variableName] = variableValue;
                    return;
                }
                Global.ConfigVariables.Add(variableName, variableValue);
            }
        }


		/// <summary>
		/// Special dectyption of encrypted variable values
		/// </summary>
		/// <param name="variableName">The variablename to set</param>
		/// <param name="variableValue">The value to set</param>
		private static void SetEncryptedVariable(string variableName, string variableValue, bool forceDecrypt = false)
		{
			// Stores an encrypted token, taking its decrypted value from the host server database
			// when possible. The connection is [HOSTSERVERCONNECTIONSTRING]; if that is empty and
			// forceDecrypt is set, the installed connection string is used.
			// Global.sHostServerDbConnectionString replaces it when the two differ and that one is
			// a host server database. Without forceDecrypt, a token already in memory is simply
			// replaced by the given value.
			SC_Trace.Write("Set encrypted variable: {0}", variableName);
			SC_Trace.Write("force Decrypt: {0}", forceDecrypt);
			string hostserverConnectionString = GetVariable("[HOSTSERVERCONNECTIONSTRING]");
			SC_Trace.Write("hostserverConnectionString populated: {0}", !string.IsNullOrEmpty(hostserverConnectionString));

			if (string.IsNullOrEmpty(hostserverConnectionString))
			{
				if (forceDecrypt)
				{
					SC_Trace.Write("Force decrypt set but no connection string found, getting last connection string.");
					hostserverConnectionString = GetInstalledConnectionStr();
				}
			}

			SC_Trace.Write("hostserverConnectionString: {0}", hostserverConnectionString);

			if (!string.IsNullOrEmpty(Global.sHostServerDbConnectionString) && !hostserverConnectionString.Equals(Global.sHostServerDbConnectionString, StringComparison.OrdinalIgnoreCase))
			{
				if (DatabaseFunctions.IsHostServerDatabase(Global.sHostServerDbConnectionString))
				{
					hostserverConnectionString = Global.sHostServerDbConnectionString;
				}
			}

			if (Global.ConfigVariables.ContainsKey(variableName) && !forceDecrypt)
			{
				SC_Trace.Write("Value already exists in variable list, updated with given value.");
				Global.ConfigVariables[variableName] = variableValue;
				return;
			}
			
			// The script opens the symmetric key through the certificate, decrypts VariableValue
			// for the token passed as a parameter, and then closes the key.
			string script = "OPEN SYMMETRIC KEY [SCSSOKey] " +
							"DECRYPTION BY CERTIFICATE [SCHostServerCert]; " +
							"SELECT CONVERT(NVARCHAR(MAX), DecryptByKey(VariableValue)) AS 'Decrypted' " +
							"FROM Configuration " +
							"WHERE [VariableToken]=@VariableToken " +
							"CLOSE SYMMETRIC KEY SCSSOKey; ";

			Version previousUpgrade;
			// On an UPDATEK2 run for [EXCHANGEPASS] with a previous version at or below
			// 4.12060.1560.0, the value is converted as VARCHAR instead of NVARCHAR. In both
			// sub-cases [ENCRYPTIONUPGRADED] is then set true, so later calls skip this check.
			if (!GetBoolVariable("[ENCRYPTIONUPGRADED]"))
			{
				if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPDATEK2 && variableName == "[EXCHANGEPASS]" && !Config.VariableEmpty("[PREVIOUS_INSTALLED_VERSION]"))
				{
					previousUpgrade = new Version(Config.GetVariable("[PREVIOUS_INSTALLED_VERSION]"));
					SC_Trace.Write("Previous upgrade version: {0}", previousUpgrade.ToString());

					if (previousUpgrade <= new Version("4.12060.1560.0"))
					{
						SC_Trace.Write("Old [EXCHANGEPASS] encryption detected, update type.");
						script = script.Replace("NVARCHAR", "VARCHAR");
					}
					else
					{
						SC_Trace.Write("Encryption upgrade");
					}
					
					SetVariable("[ENCRYPTIONUPGRADED]", true);
				}
			}
			else
			{
				SC_Trace.Write("Encryption upgraded");
			}

			using (SqlConnection SQLConnection = new SqlConnection(hostserverConnectionString))
			{
				try
				{
					SQLConnection.Open();
					SqlCommand command = SQLConnection.CreateCommand();
					command.Connection = SQLConnection;

					try
					{
						command.CommandText = script;
						command.Parameters.AddWithValue("@VariableToken", variableName);
						SqlDataReader sqlReader = command.ExecuteReader();
						// Each returned row replaces the stored value with the decrypted text,
						// trimmed of NUL characters at either end. A NULL result reads as an empty
						// string through DBNull.ToString.
						while (sqlReader.Read())
						{
							SC_Trace.Write("Set decrypted vale as value from DB");
							if (Global.ConfigVariables.ContainsKey(variableName))
							{
								SC_Trace.Write("Remove old variable from list");
								Global.ConfigVariables.Remove(variableName);
							}

							Global.ConfigVariables.Add(variableName, sqlReader[0].ToString().Trim('\0'));
						}
					}
					catch (Exception exception)
					{
						SC_Trace.Write("Exeception while executing script: {0}", exception.ToString());
					}
					finally
					{
						command.Dispose();
						SQLConnection.Close();
					}
				}
				catch (Exception exception)
				{
					// If the connection cannot be opened, the given value is stored instead.
					SC_Trace.Write("Exception while updating database: {0}", exception.ToString());
					Global.ConfigVariables[variableName] = variableValue;
				}
			}

			// When the query returned nothing and the token was not already present, the given
			// value is added.
			if(!Global.ConfigVariables.ContainsKey(variableName))
            {
				Global.ConfigVariables.Add(variableName, variableValue);
				SC_Trace.Write("Set given value, no value decrypted from DB");
			}
		}

     
        #endregion

        #region UI Level Functions
        /// <summary>
        /// Check the disk space
        /// </summary>
        /// <returns>A DiskSpace struct with the info</returns>
        public static DiskSpace CheckDiskSpace()
        {
            UInt64 FBA, TNOB, TNOFB;
            // Free space is read for the root of the install folder's drive.
            GetDiskFreeSpaceEx(Path.GetPathRoot(Global.ProductConfig.InstallDir), out FBA, out TNOB, out TNOFB);

            DiskSpace DS;
            //check that there is enough space on the drive for the installation

            double diskSpaceAvail = TNOFB / 1024 / 1000;

            double componentAddition = 0;
            double spaceNeeded = 0;

            // spaceNeeded adds the cost of each selected component that is not yet installed and
            // subtracts it for each selected component that is installed. The single largest cost
            // of any component is then added once as headroom. Example: costs of 200 (new), 50
            // (installed) and 30 (unselected) give 200 - 50 + 200 = 350.
            foreach(SC_Component component in Global.ProductConfig.Components)
            {
                if (component.MsiFileCost > componentAddition)
                {
                    componentAddition = component.MsiFileCost;
                }

                if (!component.ComponentInstalled && component.ComponentSelected)
                {
                    spaceNeeded += component.MsiFileCost;
                }
                else if (component.ComponentInstalled && component.ComponentSelected)
                {
                    //subtract the current install size from required space for a clean install
                    spaceNeeded -= component.MsiFileCost;
                }
            }

            spaceNeeded += componentAddition;

            // The available figure is the total free bytes divided by 1024 and then by 1000 in
            // integer arithmetic; for example, 10,240,000,000 bytes gives 10000.
            DS.AvailableSpace = diskSpaceAvail;
            DS.SpaceNeeded = spaceNeeded;

            // Equal values count as not enough space.
            if (spaceNeeded < diskSpaceAvail)
                DS.SpaceAvailable = true;
            else
                DS.SpaceAvailable = false;

            return DS;
        }

        /// <summary>
        /// Create the config xml which will be used for the silent install 
        /// </summary>
        /// <returns></returns>
        public static string CreateConfigurationVariableXML()
        {
            #region create and set XML for saving to Silent confiig writing
            // Builds <PRODUCT><COMPONENTS/><VARIABLES/></PRODUCT>, with one empty element named
            // after each selected component's type and one add element per silent variable.
            // ComponentType must be a valid XML name, or CreateElement throws.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml("<PRODUCT/>");
            XmlElement root = (XmlElement)doc.SelectSingleNode("PRODUCT");
            XmlElement components = doc.CreateElement("COMPONENTS");

            foreach (SC_Component component in Global.ProductConfig.Components)
            {
                if (component.ComponentSelected)
                {
                    XmlElement componentEntry = doc.CreateElement(component.ComponentType);
                    components.AppendChild(componentEntry);
                }
            }

            XmlElement addNode = doc.CreateElement("VARIABLES");
            XmlElement addKV;
            foreach (KeyValuePair<string, string> kvp in Global.aSilentVariables)
            {
                addKV = doc.CreateElement("add");
                // Keys are unescaped first because SetAttribute escapes them again on output. A
                // key held as [A&amp;B] becomes [A&B], is written as [A&amp;B] and reads back as
                // [A&B].
                addKV.SetAttribute("key", UnescapeXml(kvp.Key));
                // The value is written as escaped text, markup included, and read back whole
                // from the element's text.
                addKV.InnerText = kvp.Value;
                addNode.AppendChild(addKV);
            }

            root.AppendChild(components);
            root.AppendChild(addNode);

            #endregion
            return doc.OuterXml;
        }

        private static string UnescapeXml(string input)
        {
            SC_Trace.WriteIndent("Start UnescapeXml: {0}", input);

            // Only these five predefined entities are handled. Numeric references such as &#39;
            // pass through unchanged.
            Dictionary<string, string> mappings = new Dictionary<string, string>() {
                { "&apos;", "\'" },
                { "&quot;", "\"" },
                { "&amp;", "&" },
                { "&lt;", "<" },
                { "&gt;", ">" }
            };

            // "&amp;" is replaced before "&lt;", so "&amp;lt;" becomes "<" rather than "&lt;".
            foreach (KeyValuePair<string, string> pair in mappings)
            {
                input = input.Replace(pair.Key, pair.Value);
            }

            SC_Trace.WriteUnindent("End UnescapeXml: {0}", input);
            return input;
        }

        public static void ExportStructure()
        {
            // Runs only when the product config enables structure export. For each distinct
            // connection string among the fourteen tokens, it lists every table with its columns,
            // first three rows, index names and default-constraint rows, then the stored
            // procedures and synonyms. The text is compressed by ZipString.Zip, Base64-encoded and
            // traced between Datastructure tags. Any exception stops the export and is traced.
            if (!Global.ProductConfig.ExportStrucutre)
            {
                SC_Trace.Write("Structure export not enabled.");
                return;
            }

            SC_Trace.WriteIndent("Start ExportStructure");

            try
			{
				List<string> connections = new List<string>(){ 
					Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"), 
					Config.GetVariable("[SMARTBROKERCONNECTIONSTRING]"), 
					Config.GetVariable("[CATEGORIESCONNECTIONSTRING]"), 
					Config.GetVariable("[DEPENDANCIESCONNECTIONSTRING]"), 
					Config.GetVariable("[ENVIRONMENTLIBRARYCONNECTIONSTRING]"), 
					Config.GetVariable("[EVENTBUSCONNECTIONSTRING]"), 
					Config.GetVariable("[EVENTBUSSCHEDULERCONNECTIONSTRING]"), 
					Config.GetVariable("[K2CONNECTIONSTRING]"), 
					Config.GetVariable("[K2SQLUMCONNECTIONSTRING]"), 
					Config.GetVariable("[SMARTBOXCONNECTIONSTRING]"), 
					Config.GetVariable("[WEBDESIGNERCONNECTIONSTRING]"), 
					Config.GetVariable("[WORKSPACECONNECTIONSTRING]"), 
					Config.GetVariable("[K2LOGCONNECTIONSTRING]"), 
					Config.GetVariable("[WEBWORKFLOWCONNECTIONSTRING]") 
				};

				List<string> output = new List<string>();

				// Distinct drops repeated connection strings, so a database shared by several
				// tokens is exported only once.
				foreach (String connection in connections.Distinct())
				{
					foreach(DBQueryResultRow result in DBQuery.RunQuery("SELECT TABLE_SCHEMA, TABLE_NAME FROM information_schema.tables", connection, false))
					{
						output.Add("==============================");
						output.Add(string.Format("Schema: {0}   Table: {1}", result[0].Value, result[1].Value));
						output.Add("==============================");
						output.Add(string.Empty);

						string columns = string.Empty;
						// Schema and table names go into string literals with single quotes
						// doubled, and into bracketed identifiers with ] doubled; for example, a]b
						// becomes [a]]b].
						foreach (DBQueryResultRow column in DBQuery.RunQuery(string.Format("SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH FROM  INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = '{0}' AND TABLE_NAME = '{1}' ORDER BY ORDINAL_POSITION ASC;", result[0].Value.Replace("'", "''"), result[1].Value.Replace("'", "''")), connection, false))
						{
							// Each column is written as name type(length), with columns separated
							// by tabs.
							columns = columns + column[0].Value + " " + column[1].Value + "(" + column[2].Value + ")\t";
						}
						output.Add(columns);

						// Up to three rows per table are written, each as tab-separated values. A
						// table with no rows adds nothing here.
						foreach (DBQueryResultRow row in DBQuery.RunQuery(string.Format("SELECT TOP 3 * FROM [{0}].[{1}]", result[0].Value.Replace("]", "]]"), result[1].Value.Replace("]", "]]")), connection, false))
						{
							string rowdata = string.Empty;
							foreach (DBQueryResult r in row)
							{
								rowdata = rowdata + r.Value + "\t";
							}

							if (!string.IsNullOrEmpty(rowdata))
							{
								output.Add(rowdata.Trim());
							}
						}
						output.Add(string.Empty);

						output.Add("Table Indexes:");
						foreach (DBQueryResultRow row in DBQuery.RunQuery(string.Format("SELECT name FROM sys.indexes WHERE object_id = OBJECT_ID(N'[{0}].[{1}]')", result[0].Value.Replace("]", "]]").Replace("'", "''"), result[1].Value.Replace("]", "]]").Replace("'", "''")), connection, false))
						{
							output.Add(row[0].Value);
						}
						output.Add(string.Empty);

						output.Add("Keys:");
						foreach (DBQueryResultRow row in DBQuery.RunQuery(string.Format("SELECT TableName = t.Name, ColumnName = c.Name, dc.Name, dc.definition FROM sys.tables t INNER JOIN sys.default_constraints dc ON t.object_id = dc.parent_object_id INNER JOIN sys.columns c ON dc.parent_object_id = c.object_id AND c.column_id = dc.parent_column_id where  t.Name = 'ObjectACL'", result[1].Value), connection, false))
						{
							output.Add(row[0].Value + "\t" + row[1].Value + "\t" + row[2].Value + "\t" + row[3].Value);
						}
						output.Add(string.Empty);

						output.Add(string.Empty);
					}

					output.Add("Stored Procedures:");
					// Procedures and synonyms are listed once per connection, after all of its
					// tables.
					foreach (DBQueryResultRow row in DBQuery.RunQuery("SELECT sn.name, p.name from sys.procedures as [p] inner join sys.schemas as sn on p.schema_id = sn.schema_id order by sn.name, p.name", connection, false))
					{
						output.Add(row[0].Value + "\t" + row[1].Value);
					}

					output.Add(string.Empty);

					output.Add("Synonyms:");
					foreach (DBQueryResultRow row in DBQuery.RunQuery("SELECT name, base_object_name FROM sys.synonyms order by name", connection, false))
					{
						output.Add(row[0].Value + "\t" + row[1].Value);
					}

					output.Add(string.Empty);

					string finalOutput = string.Empty;
					foreach (string row in output)
					{
						finalOutput = finalOutput + row + "\n";
					}

					string encoded = Convert.ToBase64String(ZipString.Zip(finalOutput));
					SC_Trace.Write("<Datastructure>{0}</Datastructure>", encoded);
				}
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not export structure: {0}", ex.ToString());
            }

            SC_Trace.WriteUnindent("End ExportStructure");
        }

        #endregion

        /// <summary>
        /// Check to see if there is no value for the variablename
        /// </summary>
        /// <param name="variableName">Variable name to check</param>
        /// <returns>True if variable has no value</returns>
        public static bool VariableEmpty(string variableName)
        {
            SC_Trace.Write("Check if variable {0} is empty", variableName);
            // Empty means GetVariable returns null or an empty string, so override values and
            // machine XML values count as set.
            bool ret = string.IsNullOrEmpty(Config.GetVariable(variableName));
            SC_Trace.Write("VariableEmpty={0}", ret);
            return ret;
        }

        /// <summary>
        /// Checks if the value of the variable is the same as the input value.
        /// </summary>
        /// <param name="variableName">The name of the variable</param>
        /// <param name="value">The value it should have</param>
        /// <returns>True, if variable has required value. False otherwise</returns>
        public static bool VariableEquals(string variableName, string value)
        {
            SC_Trace.Write("Check if {0} equals the given value", variableName);
            // The comparison ignores case, so a token holding TRUE equals true.
            return Config.GetVariable(variableName).Equals(value, StringComparison.OrdinalIgnoreCase);
        }

        internal static void AddToXmlVariable(string variableName, params string[] properties)
        {
            // Appends one <Property> element to the XML stored in a token, starting from <Root/>
            // when the token is empty. Each "name|value" argument becomes an attribute, and an
            // argument without '|' becomes the element text; for example, ("Id|5", "hi") adds
            // <Property Id="5">hi</Property>. Only the first two parts of a split are used. The
            // whole document is then stored back through SetVariable.
            string xml = GetVariable(variableName);

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            if (string.IsNullOrEmpty(xml))
            {
                doc.LoadXml("<Root/>");
            }
            else
            {
                doc.LoadXml(xml);
            }

            XmlNode txn = doc.CreateElement("Property");
            foreach (string property in properties)
            {
                string[] keyValuePair = property.Split('|');
                if (keyValuePair.Length > 1)
                {
                    txn.Attributes.Append(doc.CreateAttribute(keyValuePair[0]));
                    txn.Attributes[txn.Attributes.Count - 1].Value = keyValuePair[1];
                }
                else
                {
                    txn.InnerText = keyValuePair[0];
                }
            }

            doc.DocumentElement.AppendChild(txn);
            SetVariable(variableName, doc.InnerXml);
        }

        /// <summary>
        /// Convert the machine variable to a dictionary
        /// </summary>
        /// <returns>Dictionary of all the variables in the machine variable</returns>
        public static Dictionary<string, string> GetVariablesFromMachineVariable()
        {
            // Turns the machine variable's <Var Name Value> children into a dictionary. Duplicate
            // names keep the first value, because ToLookup groups them and FirstOrDefault picks
            // one. An empty or malformed value, or a child missing either attribute, is traced,
            // and the method returns null rather than an empty dictionary.
            SC_Trace.Write("Start getting machine variables.");
            Dictionary<string, string> machineVars = null;
            string namedXmlSetting = GetVariable(SourceCode.Install.Common.SC_Product.MachineVariable);
            try
            {
                SC_Trace.Write("Parsing machine variable xml: {0}", namedXmlSetting);
                XElement dataSource = XElement.Parse(namedXmlSetting);

                SC_Trace.Write("Converting xml to a dictionary.");
                machineVars = dataSource.Elements()
                                        .ToLookup(element => element.Attribute("Name").Value,
                                                  element => element.Attribute("Value").Value)
                                        .ToDictionary(group => group.Key,
                                                      group => group.FirstOrDefault());
            }
            catch (Exception e)
            {
                SC_Trace.Write("Could not retrieve machine variables. Exception: {0}", e.Message);
            }

            SC_Trace.Write("Done getting machine variables");
            return machineVars;
        }
    }
}
