using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Configuration.Authoring
{
    /// <summary>
    /// Puts this machine's configuration values into the texts a configuration step works on:
    /// every [NAME] that VarArray holds is replaced by its value, [INSTALLDIR] by InstallDirectory
    /// when VarArray has no value for it. Unknown variables stay as written.
    /// </summary>
    public class ConfigureBase
    {
        public string InstallDirectory { get; set; }

        public Dictionary<string, string> VarArray { get; set; }

        public string ReplaceVars(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return Regex.Replace(text, @"\[[^\[\]]+\]", delegate(Match m)
            {
                string value;
                if (VarArray != null && VarArray.TryGetValue(m.Value, out value) && value != null)
                {
                    return value;
                }
                if (m.Value.Equals("[INSTALLDIR]", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(InstallDirectory))
                {
                    return InstallDirectory;
                }
                return m.Value;
            });
        }

        /// <summary>
        /// Resolves the file's path and the values of each of its entries.
        /// </summary>
        public void ReplaceVars(ConfigUpdateSettings settings)
        {
            settings.FileName = ReplaceVars(settings.FileName);
            foreach (ConfigUpdateEntry entry in settings.ConfigEntries)
            {
                entry.XPath = ReplaceVars(entry.XPath);
                entry.AttributeValue = ReplaceVars(entry.AttributeValue);
                entry.NodeValue = ReplaceVars(entry.NodeValue);
            }
        }

        /// <summary>
        /// The id of the environment field of the view that already holds the site's address
        /// (its current or its previous one, over https when ssl is set). When no field holds it, a
        /// new id is returned each call, so two calls that give the same id mean the field exists.
        /// </summary>
        public static string GetFieldId(string value, string oldValue, string viewId, string connectionString, bool ssl)
        {
            if (ssl)
            {
                value = ToHttps(value);
                oldValue = ToHttps(oldValue);
            }
            try
            {
                using (var connection = new SqlConnection(connectionString))
                using (var command = new SqlCommand("SELECT TOP 1 [FieldId] FROM [Environment].[Field] WHERE [ViewId] = @viewId AND ([FieldValue] = @value OR [FieldValue] = @oldValue)", connection))
                {
                    command.Parameters.AddWithValue("@viewId", viewId);
                    command.Parameters.AddWithValue("@value", value ?? string.Empty);
                    command.Parameters.AddWithValue("@oldValue", oldValue ?? string.Empty);
                    connection.Open();
                    object id = command.ExecuteScalar();
                    if (id != null && id != DBNull.Value)
                    {
                        return id.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.WriteError("Environment field lookup failed: {0}", ex.Message);
            }
            return Guid.NewGuid().ToString();
        }

        private static string ToHttps(string url)
        {
            if (url != null && url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                return "https://" + url.Substring("http://".Length);
            }
            return url;
        }
    }
}
