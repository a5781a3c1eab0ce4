using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// Runs SQL scripts that may hold several batches separated by GO lines, the way the SQL
    /// tools run them. Failures are thrown to the caller, which decides what a failed script
    /// means.
    /// </summary>
    public class SQLExecuter
    {
        /// <summary>
        /// Runs every batch of the script in order on one connection, inside one transaction, so
        /// that a failing batch leaves the database as it was.
        /// </summary>
        public void ExecuteSQLScript(string script, string connectionString)
        {
            List<string> sections = DBQuery.GetScriptSections(script);
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    foreach (string section in sections)
                    {
                        using (SqlCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = section;
                            command.CommandTimeout = 0;
                            command.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                }
            }
            SC_Trace.Write("Script ran: {0} batch(es).", sections.Count);
        }

        /// <summary>
        /// Runs the script and returns the values of the named column from every row it returns,
        /// one a line, or an empty string when no row holds a value.
        /// </summary>
        public string ExecuteSQLScriptWithOutput(string script, string connectionString, string outputColumn)
        {
            List<string> values = new List<string>();
            foreach (DBQueryResultRow row in DBQuery.RunQuery(DBQuery.GetScriptSections(script), connectionString, false))
            {
                string value = row[outputColumn];
                if (!string.IsNullOrEmpty(value))
                {
                    values.Add(value);
                }
            }
            return string.Join(Environment.NewLine, values.ToArray());
        }
    }
}
