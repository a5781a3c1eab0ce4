using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;

using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// Connection strings and connection checks against the SQL Server that holds the product
    /// databases. Every check opens its own connection and closes it again, so nothing is held
    /// between the wizard panels.
    /// </summary>
    public class DatabaseFunctions
    {
        #region Constants
        // Azure SQL servers are recognised by the DNS suffix of their data source.
        private const string AzureServerSuffix = ".database.windows.net";
        // SQL Server 2008 (major version 10) is the oldest server the databases are created on.
        private const int MinimumSqlMajorVersion = 10;
        #endregion

        #region Types
        /// <summary>
        /// Result of ValidDBconnections. OK, Valid and VALID are the same value: the callers use
        /// all three names for the passed check.
        /// </summary>
        public enum CONNECTION
        {
            OK = 0,
            Valid = OK,
            VALID = OK,
            // The check itself could not be run (for example a malformed connection string).
            FAILED,
            // The server could not be reached or the login was refused.
            CONNECTION,
            // A database of the structure exists but is not a database of this product.
            TYPE,
            // The SQL Server is older than the oldest supported version.
            VERSION,
            // A database of the structure exists but is read-only.
            READ_ONLY,
            // A database must be created and the login is not a dbcreator.
            CREATOR,
            // The login is not a securityadmin, so logins and users can't be added.
            SECURITY
        }

        /// <summary>
        /// One database connection: the connection string and the parts the panels show.
        /// </summary>
        public class DBConnection
        {
            private string _connectionString = string.Empty;

            public DBConnection()
            {
                DatabaseName = string.Empty;
            }

            /// <summary>
            /// The database this connection is for. It starts as the initial catalog of the
            /// connection string but is kept apart from it: the callers put it in place of
            /// "master" to get the database connection back from the master one.
            /// </summary>
            public string DatabaseName { get; set; }

            public string ConnectionString
            {
                get { return _connectionString; }
                set { _connectionString = value ?? string.Empty; }
            }

            public string Server
            {
                get { return Parts().DataSource; }
            }

            public bool WinAuth
            {
                get { return Parts().IntegratedSecurity; }
            }

            public string Username
            {
                get { return Parts().UserID; }
            }

            public string Password
            {
                get { return Parts().Password; }
            }

            /// <summary>
            /// The same connection pointed at the master database.
            /// </summary>
            public string MasterConnectionString
            {
                get { return ToMaster(_connectionString); }
            }

            /// <summary>
            /// Every keyword of the connection string other than the server, the database and
            /// the login, as keyword=value pairs joined by semicolons (no leading semicolon).
            /// </summary>
            public string AdditionalArgs
            {
                get
                {
                    SqlConnectionStringBuilder builder = Parts();
                    List<string> args = new List<string>();
                    foreach (string key in builder.Keys)
                    {
                        object value;
                        if (!builder.ShouldSerialize(key) || IsLoginKeyword(key) || !builder.TryGetValue(key, out value))
                        {
                            continue;
                        }
                        args.Add(key + "=" + Convert.ToString(value));
                    }
                    return string.Join(";", args.ToArray());
                }
            }

            /// <summary>
            /// The parts of the connection string; none when it can't be read (a value typed
            /// into a panel that isn't a connection string yet).
            /// </summary>
            private SqlConnectionStringBuilder Parts()
            {
                try
                {
                    return Builder(_connectionString);
                }
                catch (ArgumentException)
                {
                    return new SqlConnectionStringBuilder();
                }
            }

            private static bool IsLoginKeyword(string key)
            {
                switch (key.ToLowerInvariant())
                {
                    case "data source":
                    case "initial catalog":
                    case "integrated security":
                    case "user id":
                    case "password":
                        return true;
                    default:
                        return false;
                }
            }
        }
        #endregion

        #region Fields
        private readonly int _timeout;
        private string _dbexception = string.Empty;
        #endregion

        #region Constructors
        /// <summary>
        /// Checks keep the command timeout of SqlCommand.
        /// </summary>
        public DatabaseFunctions()
            : this(0)
        {
        }

        /// <param name="timeout">Command timeout in seconds for every query a check of this
        /// instance runs; 0 or less keeps SqlCommand's. The connect timeout stays the connection
        /// string's: the product's sqlTimeout (600) bounds its SQL, and as a connect timeout it
        /// kept every check of an unreachable server waiting ten minutes.</param>
        public DatabaseFunctions(int timeout)
        {
            _timeout = timeout;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The error text of the last failed check of this instance.
        /// </summary>
        public string Dbexception
        {
            get { return _dbexception; }
        }
        #endregion

        #region Connection strings
        /// <summary>
        /// Master database, integrated login.
        /// </summary>
        public static string GenerateConnectionString(string server)
        {
            return GenerateConnectionString(server, "master");
        }

        /// <summary>
        /// Given database, integrated login.
        /// </summary>
        public static string GenerateConnectionString(string server, string database)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = server ?? string.Empty;
            builder.InitialCatalog = string.IsNullOrEmpty(database) ? "master" : database;
            builder.IntegratedSecurity = true;
            return builder.ConnectionString;
        }

        /// <summary>
        /// Master database, SQL login.
        /// </summary>
        public static string GenerateConnectionString(string server, string user, string password)
        {
            return GenerateConnectionString(server, "master", user, password);
        }

        /// <summary>
        /// Given database, SQL login. Azure SQL only takes SQL logins and encrypted connections.
        /// </summary>
        public static string GenerateConnectionString(string server, string database, string user, string password)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = server ?? string.Empty;
            builder.InitialCatalog = string.IsNullOrEmpty(database) ? "master" : database;
            builder.IntegratedSecurity = false;
            builder.UserID = user ?? string.Empty;
            builder.Password = password ?? string.Empty;
            if (IsAzureServer(builder.DataSource))
            {
                builder.Encrypt = true;
                builder.TrustServerCertificate = false;
            }
            return builder.ConnectionString;
        }

        public static DBConnection GetDBConnectionInfo(string connectionString)
        {
            DBConnection connection = new DBConnection();
            try
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString ?? string.Empty);
                connection.ConnectionString = builder.ConnectionString;
                connection.DatabaseName = builder.InitialCatalog;
            }
            catch (Exception ex)
            {
                // Kept as given, so that the panels still show what was entered; the connection
                // checks then report it as failed.
                SC_Trace.Write("Could not read connection string: {0}", ex.Message);
                connection.ConnectionString = connectionString;
            }
            return connection;
        }

        public static DBConnection GetDBConnectionInfo(string database, string server)
        {
            return GetDBConnectionInfo(GenerateConnectionString(server, database));
        }

        public static DBConnection GetDBConnectionInfo(string database, string server, string user, string password)
        {
            return GetDBConnectionInfo(GenerateConnectionString(server, database, user, password));
        }

        /// <summary>
        /// True when the connection string points at an Azure SQL server.
        /// </summary>
        /// <param name="writeTrace">False for the checks the panels repeat on every field change.</param>
        public static bool IsAzure(string connectionString, bool writeTrace = true)
        {
            bool azure = false;
            try
            {
                azure = IsAzureServer(Builder(connectionString).DataSource);
            }
            catch (Exception ex)
            {
                if (writeTrace)
                {
                    SC_Trace.Write("Could not read connection string: {0}", ex.Message);
                }
            }
            if (writeTrace)
            {
                SC_Trace.Write("Connection is Azure: {0}", azure);
            }
            return azure;
        }
        #endregion

        #region Connection tests
        /// <summary>
        /// True when the server of the connection can be opened.
        /// </summary>
        public bool TestServerConnection(string connectionString)
        {
            return Open(connectionString, null);
        }

        /// <summary>
        /// True when the server can be reached and the database exists on it.
        /// </summary>
        public bool TestDBConnection(string database, string connectionString)
        {
            SC_Trace.Write("Test if database {0} exists.", database);
            if (string.IsNullOrEmpty(database))
            {
                return false;
            }

            try
            {
                if (IsAzure(connectionString, false))
                {
                    // An Azure login may have no access to master: the database is opened itself.
                    return Open(connectionString, database);
                }

                bool exists = Convert.ToInt32(Scalar(WithCatalog(connectionString, "master"), _timeout,
                    "SELECT COUNT(*) FROM sys.databases WHERE [name] = @name", "@name", database)) > 0;
                SC_Trace.Write("Database {0} exists: {1}", database, exists);
                return exists;
            }
            catch (Exception ex)
            {
                _dbexception = ex.Message;
                SC_Trace.Write("Could not test database {0}: {1}", database, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The reason the connection fails, or an empty string when it opens.
        /// </summary>
        public string ServerConnectionFailInfo(string connectionString)
        {
            if (Open(connectionString, null))
            {
                return string.Empty;
            }
            return _dbexception;
        }

        public static bool TestConnection(string connectionString)
        {
            return new DatabaseFunctions().TestServerConnection(connectionString);
        }

        /// <summary>
        /// True when the login of the connection is a member of the fixed server role, or a
        /// sysadmin (who holds every server permission).
        /// </summary>
        public static bool TestServerPermissions(string connectionString, string serverRole)
        {
            SC_Trace.Write("Test server role {0}.", serverRole);
            try
            {
                bool member = Convert.ToInt32(Scalar(connectionString, 0,
                    "SELECT CASE WHEN IS_SRVROLEMEMBER(@role) = 1 OR IS_SRVROLEMEMBER('sysadmin') = 1 THEN 1 ELSE 0 END", "@role", serverRole ?? string.Empty)) == 1;
                SC_Trace.Write("Member of {0}: {1}", serverRole, member);
                return member;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not test server role {0}: {1}", serverRole, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// True when the server collation ignores case: the product's SQL compares names without
        /// regard to case.
        /// </summary>
        public bool SqlSvrIsCaseInsensitive(string connectionString)
        {
            try
            {
                string collation = Convert.ToString(Scalar(connectionString, _timeout, "SELECT CONVERT(nvarchar(128), SERVERPROPERTY('Collation'))"));
                SC_Trace.Write("Server collation: {0}", collation);
                return collation.IndexOf("_CI", StringComparison.OrdinalIgnoreCase) >= 0;
            }
            catch (Exception ex)
            {
                _dbexception = ex.Message;
                SC_Trace.Write("Could not read the server collation: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// True when the database of the connection holds the host server's configuration.
        /// </summary>
        public static bool IsHostServerDatabase(string connectionString)
        {
            try
            {
                bool hostServer = Convert.ToInt32(Scalar(connectionString, 0,
                    "IF OBJECT_ID(N'HostServer.Configuration', N'U') IS NOT NULL OR OBJECT_ID(N'dbo.Configuration', N'U') IS NOT NULL SELECT 1 ELSE SELECT 0")) == 1;
                SC_Trace.Write("Host server database: {0}", hostServer);
                return hostServer;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not check for a host server database: {0}", ex.Message);
                return false;
            }
        }
        #endregion

        #region Versions
        /// <summary>
        /// The product version of the server ("10.50.1600.1"), or an empty string when it can't
        /// be read.
        /// </summary>
        public static string GetSQLVersion(string connectionString)
        {
            try
            {
                return Convert.ToString(Scalar(connectionString, 0, "SELECT CONVERT(nvarchar(128), SERVERPROPERTY('ProductVersion'))"));
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read the SQL Server version: {0}", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// False only when the server's version is read and is older than the oldest supported
        /// version. A server that can't be reached is left to the connection test that follows.
        /// </summary>
        public static bool CheckSqlVersion(string connectionString)
        {
            if (IsAzure(connectionString, false))
            {
                return true;
            }
            string version = Regex.Match(GetSQLVersion(connectionString), @"\d+\.\d+\.\d+\.\d+").ToString();
            if (string.IsNullOrEmpty(version))
            {
                return true;
            }
            SC_Trace.Write("Detected SQL version: {0}", version);
            return int.Parse(version.Split('.')[0]) >= MinimumSqlMajorVersion;
        }

        /// <summary>
        /// The version setting of the database ("VERSION", "SF_VERSION", "SP2013_VERSION"), read
        /// from HostServer.HostServerSetting, or from _Setting in databases made before the
        /// schemas. 0.0.0.0 when the database has no such setting or can't be read: the panels
        /// take that version for a database that does not exist yet.
        /// </summary>
        public static Version GetDbVersion(string connectionString, string settingName)
        {
            Version version = new Version(0, 0, 0, 0);
            try
            {
                object value = Scalar(connectionString, 0,
                    "IF OBJECT_ID(N'HostServer.HostServerSetting', N'U') IS NOT NULL " +
                    "SELECT [Value] FROM [HostServer].[HostServerSetting] WHERE [Name] = @name " +
                    "ELSE IF OBJECT_ID(N'dbo._Setting', N'U') IS NOT NULL " +
                    "SELECT [Value] FROM [_Setting] WHERE [Name] = @name", "@name", settingName ?? string.Empty);
                if (value != null && value != DBNull.Value)
                {
                    string text = Regex.Match(value.ToString(), @"\d+(\.\d+){1,3}").ToString();
                    if (!string.IsNullOrEmpty(text))
                    {
                        version = new Version(text);
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read {0} from the database: {1}", settingName, ex.Message);
            }
            SC_Trace.Write("{0} of the database: {1}", settingName, version);
            return version;
        }

        /// <summary>
        /// The forms version ("SF_VERSION") is one more setting of the same table.
        /// </summary>
        public static Version GetSFVersion(string connectionString, string settingName)
        {
            return GetDbVersion(connectionString, settingName);
        }
        #endregion

        #region Structure check
        /// <summary>
        /// Checks the server of the connection for every database of the structure: reachable,
        /// a supported version, existing databases of this product and writable, and the server
        /// roles needed to create the missing databases and their logins.
        /// </summary>
        public static CONNECTION ValidDBconnections(ProductConfig.CfgDataStructure structure, string connectionString)
        {
            SC_Trace.WriteIndent("Validate database connections");
            CONNECTION result = CONNECTION.OK;
            try
            {
                DatabaseFunctions dbFunctions = new DatabaseFunctions();
                string master = ToMaster(connectionString);
                bool azure = IsAzure(connectionString, false);

                if (!dbFunctions.TestServerConnection(azure ? connectionString : master))
                {
                    result = CONNECTION.CONNECTION;
                }
                else if (!azure && !CheckSqlVersion(master))
                {
                    result = CONNECTION.VERSION;
                }
                else
                {
                    bool createNeeded = false;
                    if (structure != null)
                    {
                        foreach (ProductConfig.CfgDatabaseInfo database in structure.Databases)
                        {
                            string name = database.MainConnection.RuntimeDbInfo == null ? string.Empty : database.MainConnection.RuntimeDbInfo.DatabaseName;
                            if (string.IsNullOrEmpty(name))
                            {
                                continue;
                            }
                            string dbConnection = WithCatalog(connectionString, name);
                            if (!dbFunctions.TestDBConnection(name, azure ? dbConnection : master))
                            {
                                createNeeded = true;
                                continue;
                            }
                            if (IsReadOnly(dbConnection, name))
                            {
                                result = CONNECTION.READ_ONLY;
                                break;
                            }
                            if (!HasGuid(dbConnection, database.DbGuid, database.AltGuid))
                            {
                                result = CONNECTION.TYPE;
                                break;
                            }
                        }
                    }

                    // Azure databases are made by the portal and their logins per database, so
                    // the server roles are not asked for there.
                    if (result == CONNECTION.OK && !azure)
                    {
                        if (createNeeded && !TestServerPermissions(master, "dbcreator"))
                        {
                            result = CONNECTION.CREATOR;
                        }
                        else if (!TestServerPermissions(master, "securityadmin"))
                        {
                            result = CONNECTION.SECURITY;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not validate database connections: {0}", ex.Message);
                result = CONNECTION.FAILED;
            }
            SC_Trace.WriteUnindent("Validate database connections: " + result);
            return result;
        }
        #endregion

        #region Private
        private bool Open(string connectionString, string database)
        {
            try
            {
                string cs = connectionString;
                if (!string.IsNullOrEmpty(database))
                {
                    cs = WithCatalog(cs, database);
                }
                using (SqlConnection connection = new SqlConnection(cs))
                {
                    connection.Open();
                }
                return true;
            }
            catch (Exception ex)
            {
                _dbexception = ex.Message;
                SC_Trace.Write("Connection failed: {0}", ex.Message);
                return false;
            }
        }

        private static bool IsReadOnly(string connectionString, string database)
        {
            return Convert.ToInt32(Scalar(connectionString, 0,
                "SELECT CASE WHEN DATABASEPROPERTYEX(@name, 'Updateability') = 'READ_ONLY' THEN 1 ELSE 0 END", "@name", database)) == 1;
        }

        /// <summary>
        /// True when the database's Guid setting is one of the structure's GUIDs. A database with
        /// no settings table yet is still empty and counts as this product's.
        /// </summary>
        private static bool HasGuid(string connectionString, string guid, string altGuid)
        {
            object value = Scalar(connectionString, 0,
                "IF OBJECT_ID(N'HostServer.HostServerSetting', N'U') IS NOT NULL " +
                "SELECT [Value] FROM [HostServer].[HostServerSetting] WHERE [Name] = 'Guid' " +
                "ELSE IF OBJECT_ID(N'dbo._Setting', N'U') IS NOT NULL " +
                "SELECT [Value] FROM [_Setting] WHERE [Name] = 'Guid' " +
                "ELSE SELECT NULL");
            if (value == null || value == DBNull.Value)
            {
                return true;
            }
            string found = value.ToString();
            return (!string.IsNullOrEmpty(guid) && found.Equals(guid, StringComparison.OrdinalIgnoreCase))
                || (!string.IsNullOrEmpty(altGuid) && found.Equals(altGuid, StringComparison.OrdinalIgnoreCase));
        }

        private static SqlConnectionStringBuilder Builder(string connectionString)
        {
            return new SqlConnectionStringBuilder(connectionString ?? string.Empty);
        }

        private static bool IsAzureServer(string dataSource)
        {
            if (string.IsNullOrEmpty(dataSource))
            {
                return false;
            }
            // "tcp:name.database.windows.net,1433" is the portal's form of the data source.
            string host = dataSource.Trim();
            if (host.StartsWith("tcp:", StringComparison.OrdinalIgnoreCase))
            {
                host = host.Substring(4);
            }
            int port = host.IndexOf(',');
            if (port >= 0)
            {
                host = host.Substring(0, port);
            }
            return host.TrimEnd('.').EndsWith(AzureServerSuffix, StringComparison.OrdinalIgnoreCase);
        }

        private static string ToMaster(string connectionString)
        {
            try
            {
                return WithCatalog(connectionString, "master");
            }
            catch (Exception)
            {
                return connectionString;
            }
        }

        private static string WithCatalog(string connectionString, string database)
        {
            SqlConnectionStringBuilder builder = Builder(connectionString);
            builder.InitialCatalog = database;
            return builder.ConnectionString;
        }

        /// <summary>
        /// The first value a query returns, on a connection of its own. A timeout of 0 keeps the
        /// command's default; the query's one parameter, if any, is passed by name.
        /// </summary>
        private static object Scalar(string connectionString, int timeout, string commandText, string parameterName = null, object parameterValue = null)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    if (timeout > 0)
                    {
                        command.CommandTimeout = timeout;
                    }
                    command.CommandText = commandText;
                    if (parameterName != null)
                    {
                        command.Parameters.AddWithValue(parameterName, parameterValue);
                    }
                    return command.ExecuteScalar();
                }
            }
        }
        #endregion
    }
}
