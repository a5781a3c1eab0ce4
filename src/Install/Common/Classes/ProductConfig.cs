using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using SourceCode.Install.Common;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The parts of the product model that the product file describes besides the components:
    /// the database layout (data structures, databases, their connections and upgrade scripts),
    /// Windows features, registry entries owned by components and obsolete components. SC_Product
    /// derives from this class, so the nested types read as CfgDataStructure too.
    /// </summary>
    public class ProductConfig
    {
        #region Data model

        /// <summary>
        /// The database layouts the product knows. The product file names the one a new install
        /// uses; Config.GetInstalledStructureType finds the one an installed system has.
        /// </summary>
        public enum StructureType
        {
            NotSet = 0,
            Unknown,
            NotDetected,
            New,
            Consolidated,
            Legacy,
            Clean,
            Composite,
            Idp,
            Custom,
            Full,
            Azure,
            AzureHostServer,
            OnPremise,
            AppFarmNew
        }

        /// <summary>How a connection string signs in to SQL Server.</summary>
        public enum ConnectionStringAuthType
        {
            Sql = 0,
            Windows
        }

        /// <summary>
        /// The data model of the product file: &lt;datamodel&gt; with one &lt;structure type="..."&gt;
        /// per layout.
        /// </summary>
        public class CfgDataModel
        {
            private readonly Dictionary<StructureType, CfgDataStructure> _dataStructures = new Dictionary<StructureType, CfgDataStructure>();

            public Dictionary<StructureType, CfgDataStructure> DataStructures
            {
                get { return _dataStructures; }
            }

            internal void Load(XmlNode dataModelNode)
            {
                _dataStructures.Clear();
                if (dataModelNode == null)
                {
                    return;
                }
                foreach (XmlNode node in dataModelNode.SelectNodes("structure"))
                {
                    CfgDataStructure structure = new CfgDataStructure(node);
                    _dataStructures[structure.Type] = structure;
                }
            }
        }

        /// <summary>
        /// One database layout: the master connection string the databases are made from and the
        /// databases in it, in file order.
        /// </summary>
        public class CfgDataStructure
        {
            private readonly CfgDatabaseInfoList _databases = new CfgDatabaseInfoList();

            public CfgDataStructure()
            {
                ConnectionString = string.Empty;
            }

            public CfgDataStructure(XmlNode node) : this()
            {
                Type = (StructureType)Enum.Parse(typeof(StructureType), Attr(node, "type", "NotSet"), true);
                ConnectionString = Attr(node, "connectionString", "Data Source=(local);Initial Catalog=master;Integrated Security=True");
                foreach (XmlNode dbNode in node.SelectNodes("database"))
                {
                    _databases.Add(new CfgDatabaseInfo(dbNode, ConnectionString));
                }
            }

            public StructureType Type { get; private set; }

            /// <summary>The connection string to the master database of the server.</summary>
            public string ConnectionString { get; set; }

            public CfgDatabaseInfoList Databases
            {
                get { return _databases; }
            }
        }

        /// <summary>
        /// The databases of a structure in file order, also found by the variable token of their
        /// name (Databases["[HOSTSERVERDBNAME]"]).
        /// </summary>
        public class CfgDatabaseInfoList : List<CfgDatabaseInfo>
        {
            /// <summary>The database whose main connection names it with this token; an unknown token throws.</summary>
            public CfgDatabaseInfo this[string dbNameToken]
            {
                get
                {
                    CfgDatabaseInfo database = Find(d => d.MainConnection.DbNameToken.Equals(dbNameToken, StringComparison.OrdinalIgnoreCase));
                    if (database == null)
                    {
                        throw new KeyNotFoundException("No database of the structure has the name token " + dbNameToken + ".");
                    }
                    return database;
                }
            }
        }

        /// <summary>
        /// One database: its name, the guid its upgrade scripts are recorded under (and the guid
        /// of an older database it replaces), its main connection, the connections other parts of
        /// the product use to reach it, and the upgrade scripts by version.
        /// </summary>
        public class CfgDatabaseInfo
        {
            private readonly CfgAltConnectionInfo _mainConnection;
            private readonly Dictionary<string, CfgAltConnectionInfo> _altConnections = new Dictionary<string, CfgAltConnectionInfo>();
            private readonly SortedCfgScriptInfoList _scripts = new SortedCfgScriptInfoList();

            public CfgDatabaseInfo(XmlNode node, string masterConnectionString)
            {
                Name = Attr(node, "name", string.Empty);
                DbGuid = Attr(node, "guid", string.Empty);
                AltGuid = Attr(node, "altGuid", string.Empty);

                XmlNode main = node.SelectSingleNode("connection");
                _mainConnection = new CfgAltConnectionInfo(main);
                // The runtime connection starts as the master connection pointed at this database;
                // the wizard and the saved variables replace it later.
                string dbName = Attr(main, "database", Name);
                _mainConnection.RuntimeDbInfo = DatabaseFunctions.GetDBConnectionInfo(
                    ReplaceDatabase(masterConnectionString, dbName));

                foreach (XmlNode alt in node.SelectNodes("altConnection"))
                {
                    _altConnections[Attr(alt, "type", Name)] = new CfgAltConnectionInfo(alt);
                }

                foreach (XmlNode script in node.SelectNodes("scripts/script"))
                {
                    Version version = new Version(Attr(script, "version", "0.0.0.0"));
                    List<CfgScriptInfo> list;
                    if (!_scripts.TryGetValue(version, out list))
                    {
                        list = new List<CfgScriptInfo>();
                        _scripts.Add(version, list);
                    }
                    list.Add(new CfgScriptInfo(Attr(script, "file", string.Empty)));
                }
            }

            public string Name { get; private set; }

            public string DbGuid { get; private set; }

            public string AltGuid { get; private set; }

            public CfgAltConnectionInfo MainConnection
            {
                get { return _mainConnection; }
            }

            public Dictionary<string, CfgAltConnectionInfo> AltConnections
            {
                get { return _altConnections; }
            }

            /// <summary>Upgrade scripts by the database version they bring it to, lowest first.</summary>
            public SortedCfgScriptInfoList Scripts
            {
                get { return _scripts; }
            }

            private static string ReplaceDatabase(string connectionString, string database)
            {
                try
                {
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
                    builder.InitialCatalog = database;
                    return builder.ConnectionString;
                }
                catch (ArgumentException)
                {
                    return connectionString.Replace("master", database);
                }
            }
        }

        /// <summary>
        /// The variable tokens that carry one connection to a database ([HOSTSERVERDBNAME] and the
        /// like), and the connection in use at run time.
        /// </summary>
        public class CfgAltConnectionInfo
        {
            public CfgAltConnectionInfo(XmlNode node)
            {
                DbNameToken = Attr(node, "dbNameToken", string.Empty);
                ServerToken = Attr(node, "serverToken", string.Empty);
                ConnectionStringToken = Attr(node, "connectionStringToken", string.Empty);
            }

            public string DbNameToken { get; private set; }

            public string ServerToken { get; private set; }

            public string ConnectionStringToken { get; private set; }

            public DatabaseFunctions.DBConnection RuntimeDbInfo { get; set; }

            /// <summary>The connection to the master database of the server in use.</summary>
            public string MasterConnectionStr
            {
                get { return RuntimeDbInfo == null ? string.Empty : RuntimeDbInfo.MasterConnectionString; }
            }
        }

        /// <summary>One upgrade script, a path relative to the setup folder.</summary>
        public class CfgScriptInfo
        {
            public CfgScriptInfo(string file)
            {
                File = file;
            }

            public string File { get; private set; }
        }

        /// <summary>Upgrade scripts by database version, in version order.</summary>
        public class SortedCfgScriptInfoList : SortedDictionary<Version, List<CfgScriptInfo>>
        {
        }

        #endregion

        #region Connection strings

        /// <summary>Reads connection strings the way the wizard stores them.</summary>
        public static class ConnectionString
        {
            /// <summary>
            /// Windows sign-in when the string asks for integrated security, SQL sign-in otherwise
            /// (an empty or unreadable string counts as Windows, the wizard's own default).
            /// </summary>
            public static ConnectionStringAuthType GetConnectionStringAuthType(string connectionString)
            {
                if (string.IsNullOrEmpty(connectionString))
                {
                    return ConnectionStringAuthType.Windows;
                }
                try
                {
                    SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
                    return builder.IntegratedSecurity || string.IsNullOrEmpty(builder.UserID)
                        ? ConnectionStringAuthType.Windows
                        : ConnectionStringAuthType.Sql;
                }
                catch (ArgumentException ex)
                {
                    SC_Trace.Write("Could not read the connection string: {0}", ex.Message);
                    return ConnectionStringAuthType.Windows;
                }
            }
        }

        #endregion

        #region Windows features

        /// <summary>
        /// A Windows feature the product needs (&lt;windowsFeature name="..." components="SERVER,WEB"
        /// minOsVersion="6.1"/&gt;), installed through DISM as on any Windows machine.
        /// </summary>
        public class WindowsFeature
        {
            public WindowsFeature(XmlNode node)
            {
                Name = Attr(node, "name", string.Empty);
                Components = Attr(node, "components", string.Empty);
                MinOsVersion = Attr(node, "minOsVersion", "6.0");
                ServerOnly = Attr(node, "serverOnly", "false").Equals("true", StringComparison.OrdinalIgnoreCase);
            }

            public string Name { get; private set; }

            /// <summary>The component types that need the feature, comma separated.</summary>
            public string Components { get; private set; }

            public string MinOsVersion { get; private set; }

            public bool ServerOnly { get; private set; }

            /// <summary>
            /// The feature applies to this machine: a Windows at or above the minimum version, and a
            /// server edition when the feature is a server feature.
            /// </summary>
            public bool IsRelevant()
            {
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    return false;
                }
                if (Environment.OSVersion.Version < new Version(MinOsVersion))
                {
                    return false;
                }
                if (ServerOnly)
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                    {
                        string installationType = key == null ? null : key.GetValue("InstallationType") as string;
                        return installationType != null && installationType.StartsWith("Server", StringComparison.OrdinalIgnoreCase);
                    }
                }
                return true;
            }

            /// <summary>DISM reports the feature as enabled.</summary>
            public bool IsInstalled()
            {
                string output;
                if (RunDism("/Online /English /Get-FeatureInfo /FeatureName:" + Name, out output) != 0)
                {
                    return false;
                }
                foreach (string line in output.Split('\n'))
                {
                    string trimmed = line.Trim();
                    if (trimmed.StartsWith("State", StringComparison.OrdinalIgnoreCase))
                    {
                        return trimmed.EndsWith("Enabled", StringComparison.OrdinalIgnoreCase);
                    }
                }
                return false;
            }

            /// <summary>
            /// Enables the feature with its parents. A failure is thrown so the caller's own error
            /// handling reports it.
            /// </summary>
            public void Install()
            {
                SC_Trace.Write("Enabling Windows feature {0}", Name);
                string output;
                int exitCode = RunDism("/Online /English /Enable-Feature /FeatureName:" + Name + " /All /NoRestart", out output);
                // 3010: enabled, a restart is needed to finish.
                if (exitCode != 0 && exitCode != 3010)
                {
                    throw new InvalidOperationException("Enabling the Windows feature " + Name + " failed with exit code " + exitCode + ": " + output);
                }
            }

            private static int RunDism(string arguments, out string output)
            {
                string dism = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "dism.exe");
                ProcessStartInfo info = new ProcessStartInfo(dism, arguments);
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                info.RedirectStandardOutput = true;
                try
                {
                    using (Process process = Process.Start(info))
                    {
                        output = process.StandardOutput.ReadToEnd();
                        process.WaitForExit();
                        return process.ExitCode;
                    }
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Could not run DISM: {0}", ex.Message);
                    output = ex.Message;
                    return -1;
                }
            }
        }

        #endregion

        #region Component registry entries and obsolete components

        /// <summary>
        /// A registry key or value a component writes and that is removed with it
        /// (&lt;registry hive="HKLM" key="SOFTWARE\..." value="..."/&gt;; no value removes the key).
        /// </summary>
        public class ComponentRegistry
        {
            public ComponentRegistry(XmlNode node)
            {
                Hive = Attr(node, "hive", "HKLM");
                Key = Attr(node, "key", string.Empty);
                Value = Attr(node, "value", null);
            }

            public string Hive { get; private set; }

            public string Key { get; private set; }

            public string Value { get; private set; }

            /// <summary>
            /// Removes the entry; [INSTALLDIR] in the key stands for the install folder. An entry
            /// that is already gone is not an error.
            /// </summary>
            public void UninstallKey(string installDir)
            {
                string key = Key.Replace("[INSTALLDIR]", installDir ?? string.Empty);
                RegistryKey root = Hive.Equals("HKCU", StringComparison.OrdinalIgnoreCase) || Hive.Equals("HKEY_CURRENT_USER", StringComparison.OrdinalIgnoreCase)
                    ? Registry.CurrentUser
                    : Hive.Equals("HKCR", StringComparison.OrdinalIgnoreCase) || Hive.Equals("HKEY_CLASSES_ROOT", StringComparison.OrdinalIgnoreCase)
                        ? Registry.ClassesRoot
                        : Registry.LocalMachine;

                if (string.IsNullOrEmpty(Value))
                {
                    SC_Trace.Write("Removing registry key {0}\\{1}", Hive, key);
                    root.DeleteSubKeyTree(key, false);
                    return;
                }
                using (RegistryKey regKey = root.OpenSubKey(key, true))
                {
                    if (regKey != null)
                    {
                        SC_Trace.Write("Removing registry value {0}\\{1}\\{2}", Hive, key, Value);
                        regKey.DeleteValue(Value, false);
                    }
                }
            }
        }

        /// <summary>
        /// A component of an older release that setup removes, and the component types that
        /// replace it (&lt;obsolete guid="{...}" replacedBy="VS2010,VS2012"/&gt;).
        /// </summary>
        public class ObsoleteComponent
        {
            private readonly List<string> _replacedBy = new List<string>();

            public ObsoleteComponent(XmlNode node)
            {
                Guid = Attr(node, "guid", string.Empty);
                foreach (string type in Attr(node, "replacedBy", string.Empty).Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    _replacedBy.Add(type.Trim());
                }
            }

            public string Guid { get; private set; }

            public List<string> ReplacedBy
            {
                get { return _replacedBy; }
            }
        }

        #endregion

        #region Version of the product database

        /// <summary>The product model loaded last (set by SC_Product).</summary>
        protected static SC_Product CurrentProduct { get; set; }

        /// <summary>The product model loaded last, or null.</summary>
        public static SC_Product Loaded
        {
            get { return CurrentProduct; }
        }

        /// <summary>
        /// The product version recorded in the main database of the structure in use, through the
        /// connection the wizard holds for it. 0.0.0.0 when the database does not exist or can't
        /// be read; null when no product model is loaded or the structure has no database.
        /// </summary>
        public static Version GetK2Version()
        {
            SC_Product product = CurrentProduct;
            CfgDataStructure structure;
            if (product == null || !product.DataModel.DataStructures.TryGetValue(product.DataStructureType, out structure) || structure.Databases.Count == 0)
            {
                SC_Trace.Write("No database to read the product version from.");
                return null;
            }
            DatabaseFunctions.DBConnection connection = structure.Databases[0].MainConnection.RuntimeDbInfo;
            if (connection == null)
            {
                return null;
            }
            return DatabaseFunctions.GetDbVersion(connection.ConnectionString, "VERSION");
        }

        #endregion

        #region XML entries kept over an upgrade

        /// <summary>
        /// A part of a component's XML file that an upgrade must not lose
        /// (&lt;entry file="[INSTALLDIR]Host Server\Bin\K2HostServer.exe.config" node="/configuration/appSettings"/&gt;).
        /// </summary>
        public class PreserveEntry
        {
            public PreserveEntry(XmlNode node)
            {
                File = Attr(node, "file", string.Empty);
                XPath = Attr(node, "node", string.Empty);
            }

            public string File { get; private set; }

            public string XPath { get; private set; }
        }

        /// <summary>
        /// Saves the preserved parts of the components' XML files before an upgrade replaces the
        /// files, and puts them back afterwards.
        /// </summary>
        public static class XMLPreserve
        {
            private static readonly List<KeyValuePair<string, KeyValuePair<string, string>>> _saved = new List<KeyValuePair<string, KeyValuePair<string, string>>>();

            /// <summary>Saved entries: the file, and the node path with the node's XML.</summary>
            public static List<KeyValuePair<string, KeyValuePair<string, string>>> Saved
            {
                get { return _saved; }
            }

            /// <summary>
            /// Reads and keeps every preserved node of the given components. [VARIABLE] tokens in
            /// the file paths are replaced from the variables. A file that is missing or unreadable
            /// is skipped with a trace line: there is nothing of it to keep.
            /// </summary>
            public static void PreserveComponentsXMLFileEntries(IEnumerable<SC_Component> components, Dictionary<string, string> variables)
            {
                _saved.Clear();
                foreach (SC_Component component in components)
                {
                    foreach (PreserveEntry entry in component.PreserveEntries)
                    {
                        string file = ReplaceVariables(entry.File, variables);
                        try
                        {
                            if (!System.IO.File.Exists(file))
                            {
                                SC_Trace.Write("Nothing to preserve, file not found: {0}", file);
                                continue;
                            }
                            XmlDocument doc = new XmlDocument();
                            doc.XmlResolver = null;
                            doc.Load(file);
                            foreach (XmlNode node in doc.SelectNodes(entry.XPath))
                            {
                                _saved.Add(new KeyValuePair<string, KeyValuePair<string, string>>(file, new KeyValuePair<string, string>(entry.XPath, node.OuterXml)));
                            }
                            SC_Trace.Write("Preserved {0} in {1}", entry.XPath, file);
                        }
                        catch (Exception ex)
                        {
                            SC_Trace.WriteWarning("Could not preserve {0} in {1}: {2}", entry.XPath, file, ex.Message);
                        }
                    }
                }
            }

            /// <summary>
            /// Writes the saved nodes back over the nodes the upgrade left at the same path (or
            /// adds them to the parent when the upgrade removed them), and forgets them.
            /// </summary>
            public static void RestoreComponentsXMLFileEntries()
            {
                Dictionary<string, XmlDocument> docs = new Dictionary<string, XmlDocument>(StringComparer.OrdinalIgnoreCase);
                foreach (KeyValuePair<string, KeyValuePair<string, string>> saved in _saved)
                {
                    try
                    {
                        XmlDocument doc;
                        if (!docs.TryGetValue(saved.Key, out doc))
                        {
                            doc = new XmlDocument();
                            doc.XmlResolver = null;
                            doc.Load(saved.Key);
                            docs.Add(saved.Key, doc);
                        }
                        XmlDocumentFragment fragment = doc.CreateDocumentFragment();
                        fragment.InnerXml = saved.Value.Value;
                        XmlNode current = doc.SelectSingleNode(saved.Value.Key);
                        if (current != null)
                        {
                            current.ParentNode.ReplaceChild(fragment, current);
                        }
                        else
                        {
                            int slash = saved.Value.Key.LastIndexOf('/');
                            XmlNode parent = slash > 0 ? doc.SelectSingleNode(saved.Value.Key.Substring(0, slash)) : doc.DocumentElement;
                            if (parent == null)
                            {
                                SC_Trace.WriteWarning("Could not restore {0} in {1}: its parent is gone", saved.Value.Key, saved.Key);
                                continue;
                            }
                            parent.AppendChild(fragment);
                        }
                    }
                    catch (Exception ex)
                    {
                        SC_Trace.WriteWarning("Could not restore {0} in {1}: {2}", saved.Value.Key, saved.Key, ex.Message);
                    }
                }
                foreach (KeyValuePair<string, XmlDocument> doc in docs)
                {
                    doc.Value.Save(doc.Key);
                }
                _saved.Clear();
            }

            private static string ReplaceVariables(string text, Dictionary<string, string> variables)
            {
                if (variables != null)
                {
                    foreach (KeyValuePair<string, string> variable in variables)
                    {
                        if (!string.IsNullOrEmpty(variable.Key) && variable.Value != null)
                        {
                            text = text.Replace(variable.Key, variable.Value);
                        }
                    }
                }
                return text;
            }
        }

        #endregion

        #region Helpers

        /// <summary>An attribute's value, or the fallback when the node or attribute is missing.</summary>
        internal static string Attr(XmlNode node, string name, string fallback)
        {
            if (node == null || node.Attributes == null)
            {
                return fallback;
            }
            XmlAttribute attribute = node.Attributes[name];
            return attribute == null ? fallback : attribute.Value;
        }

        #endregion
    }
}
