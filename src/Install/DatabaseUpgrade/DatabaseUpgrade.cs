using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Xml;

using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.DatabaseUpgrade
{
    /// <summary>
    /// The database jobs of the command line (/DBCREATE, /DBUPGRADE, /UPGRADE) and of the patch
    /// panel: finding the installed connection, reading the stored variables, and creating or
    /// bringing up to date the databases the variables name.
    /// </summary>
    /// <remarks>
    /// The variables live in the host server database, in [HostServer].[Configuration]
    /// (VariableToken, VariableValue), or in [Configuration] in databases made before the
    /// schemas. Each database is named by a [...DBNAME] variable and reached through the
    /// [...CONNECTIONSTRING] variable of the same prefix.
    /// </remarks>
    public static class DatabaseUpgrade
    {
        private const string HostServerConnectionToken = "[HOSTSERVERCONNECTIONSTRING]";
        private const string HostServerDbNameToken = "[HOSTSERVERDBNAME]";
        private const string DbNameSuffix = "DBNAME]";
        private const string ConnectionSuffix = "CONNECTIONSTRING]";

        #region Connection
        /// <summary>
        /// The host server connection string kept in Configuration.config of the setup folder
        /// (configurationdatabase/add[@key='connectionString']/@value), or an empty string when
        /// the file or the entry is missing.
        /// </summary>
        public static string GetInstalledConnectionStr(string setupFolder)
        {
            string connection = string.Empty;
            string cfgFile = Path.Combine(setupFolder ?? string.Empty, "Configuration.config");
            SC_Trace.Write("Get connection string from file: {0}", cfgFile);

            if (!File.Exists(cfgFile))
            {
                SC_Trace.Write("File does not exist: {0}", cfgFile);
                return connection;
            }

            try
            {
                XmlDocument cfgDoc = new XmlDocument();
                cfgDoc.XmlResolver = null;
                cfgDoc.Load(cfgFile);
                XmlNode node = cfgDoc.DocumentElement.SelectSingleNode("configurationdatabase/add[@key = 'connectionString']");
                if (node != null && node.Attributes["value"] != null)
                {
                    connection = node.Attributes["value"].Value;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.WriteError("Could not read the connection string: " + ex.Message);
            }

            SC_Trace.Write("Connection string found: {0}", !string.IsNullOrEmpty(connection));
            return connection;
        }
        #endregion

        #region Variables
        /// <summary>
        /// The variables stored in the host server database. Empty when the database can't be
        /// reached or holds none; the failure is traced.
        /// </summary>
        public static Dictionary<string, string> GetVarsFromDB(string connectionString)
        {
            SC_Trace.WriteIndent("Get variables from database");
            Dictionary<string, string> variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (string.IsNullOrEmpty(connectionString))
            {
                SC_Trace.WriteError("No connection string to read the variables with.");
                SC_Trace.WriteUnindent("End get variables from database");
                return variables;
            }

            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.CommandText = "IF OBJECT_ID(N'HostServer.Configuration', N'U') IS NOT NULL " +
                            "SELECT [VariableToken], [VariableValue] FROM [HostServer].[Configuration] " +
                            "ELSE SELECT [VariableToken], [VariableValue] FROM [Configuration]";
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string token = reader.IsDBNull(0) ? string.Empty : reader[0].ToString();
                                if (token.Length == 0)
                                {
                                    continue;
                                }
                                // A token stored twice keeps its last value.
                                variables[token] = reader.IsDBNull(1) ? string.Empty : reader[1].ToString();
                            }
                        }
                    }
                }

                // The connection that answered is the one the jobs go on with.
                if (!variables.ContainsKey(HostServerConnectionToken) || string.IsNullOrEmpty(variables[HostServerConnectionToken]))
                {
                    variables[HostServerConnectionToken] = connectionString;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.WriteError("Could not read the variables from the database: " + ex.Message);
                variables.Clear();
            }

            SC_Trace.WriteUnindent("Variables read from database: " + variables.Count);
            return variables;
        }
        #endregion

        #region Execute
        /// <summary>
        /// Creates (when createDatabases) the databases the variables name, checks that each of
        /// them can be opened, and (when storeVariables) writes the variables into the host
        /// server database. A failure is traced as an error, sets the process exit code to 1 and
        /// stops the job.
        /// </summary>
        public static void Execute(Dictionary<string, string> variables, bool createDatabases, bool storeVariables)
        {
            SC_Trace.WriteIndent(createDatabases ? "Start database create" : "Start database upgrade");
            try
            {
                string hostConnection;
                if (variables == null || !variables.TryGetValue(HostServerConnectionToken, out hostConnection) || string.IsNullOrEmpty(hostConnection))
                {
                    Fail("No host server connection string (" + HostServerConnectionToken + ") in the variables.");
                    return;
                }

                foreach (KeyValuePair<string, string> database in GetDatabases(variables))
                {
                    if (!PrepareDatabase(database.Key, database.Value, createDatabases))
                    {
                        return;
                    }
                }

                if (storeVariables)
                {
                    StoreVariables(variables, hostConnection);
                }

                SC_Trace.Write(createDatabases ? "Databases created." : "Databases upgraded.");
            }
            catch (Exception ex)
            {
                Fail("The database job failed: " + ex.Message);
            }
            finally
            {
                SC_Trace.WriteUnindent(createDatabases ? "End database create" : "End database upgrade");
            }
        }

        /// <summary>
        /// Upgrades the databases named by the variables stored behind the connection.
        /// </summary>
        public static void ExecuteFromConnection(string connectionString)
        {
            Dictionary<string, string> variables = GetVarsFromDB(connectionString);
            if (variables.Count == 0)
            {
                Fail("Unable to retrieve the variables from the database. Ensure that the connection string is correct and that the connection is accessible.");
                return;
            }
            // The connection given is the one to go on with, whatever the stored value says.
            variables[HostServerConnectionToken] = connectionString;
            Execute(variables, false, true);
        }

        /// <summary>
        /// Upgrades the databases of the installation in the folder, found through its setup
        /// folder's Configuration.config.
        /// </summary>
        public static void ExecuteFromDirectory(string installDir)
        {
            string connectionString = GetInstalledConnectionStr(Path.Combine(installDir ?? string.Empty, "Setup"));
            if (string.IsNullOrEmpty(connectionString))
            {
                Fail("Could not find the connection string of the installation in: " + installDir);
                return;
            }
            ExecuteFromConnection(connectionString);
        }
        #endregion

        #region Private
        private static void Fail(string message)
        {
            SC_Trace.WriteError(message);
            Environment.ExitCode = 1;
        }

        /// <summary>
        /// Database name and connection string of every [...DBNAME] variable that has a
        /// [...CONNECTIONSTRING] variable of the same prefix. A database without its own
        /// connection is reached through the host server's.
        /// </summary>
        private static Dictionary<string, string> GetDatabases(Dictionary<string, string> variables)
        {
            Dictionary<string, string> databases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string hostConnection = variables[HostServerConnectionToken];
            foreach (KeyValuePair<string, string> variable in variables)
            {
                if (!variable.Key.EndsWith(DbNameSuffix, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(variable.Value))
                {
                    continue;
                }
                string connectionToken = variable.Key.Substring(0, variable.Key.Length - DbNameSuffix.Length) + ConnectionSuffix;
                string connection;
                if (!variables.TryGetValue(connectionToken, out connection) || string.IsNullOrEmpty(connection))
                {
                    connection = hostConnection;
                }
                databases[variable.Value] = connection;
            }

            if (databases.Count == 0)
            {
                // Only the host server connection is given: its initial catalog is the database.
                string name = new SqlConnectionStringBuilder(hostConnection).InitialCatalog;
                if (!string.IsNullOrEmpty(name) && !name.Equals("master", StringComparison.OrdinalIgnoreCase))
                {
                    databases[name] = hostConnection;
                }
            }
            return databases;
        }

        private static bool PrepareDatabase(string name, string connectionString, bool create)
        {
            SC_Trace.Write("Database: {0}", name);
            DatabaseFunctions dbFunctions = new DatabaseFunctions();
            SqlConnectionStringBuilder master = new SqlConnectionStringBuilder(connectionString);
            master.InitialCatalog = "master";

            if (!dbFunctions.TestServerConnection(master.ConnectionString))
            {
                Fail("Could not connect to SQL Server " + master.DataSource + ": " + dbFunctions.Dbexception);
                return false;
            }

            if (!dbFunctions.TestDBConnection(name, master.ConnectionString))
            {
                if (!create)
                {
                    Fail("The database " + name + " does not exist on " + master.DataSource + ".");
                    return false;
                }

                SC_Trace.Write("Create database: {0}", name);
                using (SqlConnection connection = new SqlConnection(master.ConnectionString))
                {
                    connection.Open();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        // CREATE DATABASE takes no parameter for the name, so the name is quoted
                        // on the server from a parameter.
                        command.CommandText = "DECLARE @sql nvarchar(max) = N'CREATE DATABASE ' + QUOTENAME(@name); EXEC (@sql);";
                        command.Parameters.AddWithValue("@name", name);
                        command.CommandTimeout = 0;
                        command.ExecuteNonQuery();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes every variable into the host server database's configuration table, adding
        /// the table (in the HostServer schema) when the database has none yet.
        /// </summary>
        private static void StoreVariables(Dictionary<string, string> variables, string hostConnection)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(hostConnection);
            string hostDb;
            if (variables.TryGetValue(HostServerDbNameToken, out hostDb) && !string.IsNullOrEmpty(hostDb))
            {
                builder.InitialCatalog = hostDb;
            }

            SC_Trace.Write("Store {0} variables in database {1}", variables.Count, builder.InitialCatalog);
            using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    string table = "[Configuration]";
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        command.CommandText = "IF OBJECT_ID(N'dbo.Configuration', N'U') IS NOT NULL AND OBJECT_ID(N'HostServer.Configuration', N'U') IS NULL SELECT 0 ELSE SELECT 1";
                        if (Convert.ToInt32(command.ExecuteScalar()) == 1)
                        {
                            table = "[HostServer].[Configuration]";
                            command.CommandText = "IF SCHEMA_ID(N'HostServer') IS NULL EXEC (N'CREATE SCHEMA [HostServer]');";
                            command.ExecuteNonQuery();
                            command.CommandText = "IF OBJECT_ID(N'HostServer.Configuration', N'U') IS NULL " +
                                "CREATE TABLE [HostServer].[Configuration] ([VariableToken] nvarchar(255) NOT NULL PRIMARY KEY, [VariableValue] nvarchar(max) NULL);";
                            command.ExecuteNonQuery();
                        }
                    }

                    foreach (KeyValuePair<string, string> variable in variables)
                    {
                        using (SqlCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = "UPDATE " + table + " SET [VariableValue] = @value WHERE [VariableToken] = @token; " +
                                "IF @@ROWCOUNT = 0 INSERT INTO " + table + " ([VariableToken], [VariableValue]) VALUES (@token, @value);";
                            command.Parameters.AddWithValue("@token", variable.Key);
                            command.Parameters.AddWithValue("@value", (object)variable.Value ?? DBNull.Value);
                            command.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                }
            }
        }
        #endregion
    }
}
