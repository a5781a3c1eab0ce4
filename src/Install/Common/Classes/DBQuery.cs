using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Runs SQL text against a connection and hands back every row it returns as strings.
    /// </summary>
    public static class DBQuery
    {
        // A batch separator is a line that holds only GO (any case), optionally followed by a
        // comment, the way the SQL tools read it. GO inside a line is part of the SQL.
        private static readonly Regex GoLine = new Regex(@"^[ \t]*GO[ \t]*(?:--.*)?$", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

        /// <summary>
        /// Runs one batch. A failure is traced and thrown to the caller.
        /// </summary>
        /// <param name="writeTrace">False for the queries that run in bulk (scripts, the
        /// structure export), so that the trace holds only their failures.</param>
        public static DBQueryResultList RunQuery(string query, string connectionString, bool writeTrace)
        {
            return RunQuery(new List<string> { query }, connectionString, writeTrace);
        }

        /// <summary>
        /// Runs the batches of a script one after the other on one connection. The rows of every
        /// batch are returned together. The first failing batch stops the script.
        /// </summary>
        public static DBQueryResultList RunQuery(IList<string> sections, string connectionString, bool writeTrace)
        {
            DBQueryResultList results = new DBQueryResultList();
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    foreach (string section in sections)
                    {
                        if (string.IsNullOrEmpty(section) || section.Trim().Length == 0)
                        {
                            continue;
                        }
                        if (writeTrace)
                        {
                            SC_Trace.Write("Run query: {0}", section);
                        }
                        using (SqlCommand command = connection.CreateCommand())
                        {
                            command.CommandText = section;
                            command.CommandTimeout = 0;
                            using (SqlDataReader reader = command.ExecuteReader())
                            {
                                // A batch can hold several statements; the rows of each result set
                                // are kept.
                                do
                                {
                                    while (reader.Read())
                                    {
                                        DBQueryResultRow row = new DBQueryResultRow();
                                        for (int i = 0; i < reader.FieldCount; i++)
                                        {
                                            string value = reader.IsDBNull(i) ? string.Empty : Convert.ToString(reader.GetValue(i));
                                            row.Add(new DBQueryResult(reader.GetName(i), value));
                                        }
                                        results.Add(row);
                                    }
                                }
                                while (reader.NextResult());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Traced as a plain line: the callers decide whether a failed query is an error.
                SC_Trace.Write("Query failed: {0}", ex.Message);
                throw;
            }

            if (writeTrace)
            {
                SC_Trace.Write("Rows returned: {0}", results.Count);
            }
            return results;
        }

        /// <summary>
        /// The batches of a script file, split on its GO lines. A file that isn't there gives no
        /// batches: the error is traced and the caller's connection still runs.
        /// </summary>
        public static List<string> GetScriptSectionsFromFile(string path)
        {
            // The scripts are named with backslashes; Mono maps them when a file is opened, not
            // in File.Exists.
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path))
            {
                SC_Trace.WriteError("Script file not found: {0}", path);
                return new List<string>();
            }
            return GetScriptSections(File.ReadAllText(path, Encoding.UTF8));
        }

        /// <summary>
        /// The batches of a script split on its GO lines, without the GO lines and without empty
        /// batches.
        /// </summary>
        public static List<string> GetScriptSections(string script)
        {
            List<string> sections = new List<string>();
            if (string.IsNullOrEmpty(script))
            {
                return sections;
            }
            foreach (string section in GoLine.Split(script.Replace("\r\n", "\n")))
            {
                if (section.Trim().Length > 0)
                {
                    sections.Add(section.Trim('\n'));
                }
            }
            return sections;
        }
    }
}
