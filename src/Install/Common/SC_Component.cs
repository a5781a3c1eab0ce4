using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// One installable component of the product, as one &lt;component&gt; of the product file
    /// describes it, with what setup knows of it on this machine (installed, selected, its state in
    /// the run). The wizard reads and changes the selection; the install run moves SetupState.
    /// </summary>
    public class SC_Component
    {
        #region Private fields

        private readonly List<string> _alternateComponents = new List<string>();
        private readonly List<string> _otherValidComponents = new List<string>();
        private readonly List<string> _previousGuids = new List<string>();
        private readonly Dictionary<string, string> _updates = new Dictionary<string, string>();
        private readonly List<string[]> _assemblies = new List<string[]>();
        private readonly List<ProductConfig.ComponentRegistry> _registryKeys = new List<ProductConfig.ComponentRegistry>();
        private readonly List<BackupFile> _backupFiles = new List<BackupFile>();
        private readonly List<Dependency> _dependancies = new List<Dependency>();
        private readonly List<string[]> _conflicts = new List<string[]>();
        private readonly List<PreservedHash> _preservedHashes = new List<PreservedHash>();
        private readonly List<ProductConfig.PreserveEntry> _preserveEntries = new List<ProductConfig.PreserveEntry>();
        private readonly ArrayList _features = new ArrayList();
        private readonly ArrayList _solutions = new ArrayList();

        private string _currentInstalledGuid = string.Empty;
        private string _currentInstalledVersion = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Reads a &lt;component&gt; of the product file. MSI and update paths in it are relative to
        /// the setup folder.
        /// </summary>
        public SC_Component(XmlNode node, string setupDir)
        {
            ComponentType = Attr(node, "type", string.Empty);
            if (ComponentType.Length == 0)
            {
                throw new XmlException("A component of the product file has no type.");
            }
            Name = Attr(node, "name", ComponentType);
            // The release this setup carries: &lt;current&gt;&lt;release guid="{...}" version="..."/&gt;.
            XmlNode release = node.SelectSingleNode("current/release");
            Guid = Attr(release, "guid", string.Empty);
            MsiVersion = Attr(release, "version", string.Empty);

            string msi = Attr(node, "msi", string.Empty);
            NoMsiComponent = msi.Length == 0;
            Msi = NoMsiComponent ? string.Empty : Path.Combine(setupDir, msi);

            MsiFileCost = double.Parse(Attr(node, "cost", "0"), System.Globalization.CultureInfo.InvariantCulture);
            // Case counts: Web and WEB are two different flags.
            SetupType = (SetupTypes)Enum.Parse(typeof(SetupTypes), Attr(node, "setupType", "None"));
            CustomType = ParseCustomType(Attr(node, "customType", "Unknown"));
            ComponentCategory = int.Parse(Attr(node, "category", "0"));
            DependantType = Attr(node, "dependantType", string.Empty);
            OneChildRequired = Flag(node, "oneChildRequired");
            Flags = Attr(node, "flags", string.Empty);
            ReConfigureOnUpgrade = Flag(node, "reconfigureOnUpgrade");
            UnconfigureOnUpgrade = Flag(node, "unconfigureOnUpgrade");
            ShowTool = Flag(node, "showTool");
            LatestVersion = Flag(node, "latestVersion");
            HostServerArgs = Attr(node, "hostServerArgs", string.Empty);
            ComponentInstallDirectory = Attr(node, "installDir", string.Empty);
            ComponentSelected = Flag(node, "selected");

            AddTypes(node, "alternates/alternate", _alternateComponents);
            AddTypes(node, "otherValid/valid", _otherValidComponents);
            AddTypes(node, "previousGuids/guid", _previousGuids);
            // The configuration classes: { method, assembly name, class }.
            foreach (XmlNode assembly in node.SelectNodes("assemblies/assembly"))
            {
                _assemblies.Add(new string[] { Attr(assembly, "method", "Configure"), Attr(assembly, "assembly", string.Empty), Attr(assembly, "class", string.Empty) });
            }

            foreach (XmlNode update in node.SelectNodes("updates/update"))
            {
                _updates[Attr(update, "guid", string.Empty)] = Path.Combine(setupDir, Attr(update, "file", string.Empty));
            }
            foreach (XmlNode registry in node.SelectNodes("registry"))
            {
                _registryKeys.Add(new ProductConfig.ComponentRegistry(registry));
            }
            foreach (XmlNode dependency in node.SelectNodes("dependencies/Dependency"))
            {
                _dependancies.Add(new Dependency(dependency));
            }
            foreach (XmlNode conflict in node.SelectNodes("conflicts/conflict"))
            {
                _conflicts.Add(new string[] { Attr(conflict, "guid", string.Empty), Attr(conflict, "name", string.Empty) });
            }
            foreach (XmlNode backup in node.SelectNodes("backupFiles/file"))
            {
                _backupFiles.Add(new BackupFile(Attr(backup, "source", string.Empty), Attr(backup, "destination", string.Empty), Flag(backup, "restore")));
            }
            // &lt;preservedHashes&gt;&lt;file name="..."&gt;&lt;hash version="..." value="..."/&gt;&lt;/file&gt;&lt;/preservedHashes&gt;
            foreach (XmlNode hashFile in node.SelectNodes("preservedHashes/file"))
            {
                PreservedHash preserved = new PreservedHash(Attr(hashFile, "name", string.Empty));
                foreach (XmlNode hash in hashFile.SelectNodes("hash"))
                {
                    preserved.AddHash(Attr(hash, "version", string.Empty), Attr(hash, "value", string.Empty));
                }
                _preservedHashes.Add(preserved);
            }
            foreach (XmlNode preserve in node.SelectNodes("preserve/entry"))
            {
                _preserveEntries.Add(new ProductConfig.PreserveEntry(preserve));
            }
            // Features: one string[] { id, name } each. Solutions: { string[] { file, name, url }, features }.
            foreach (XmlNode feature in node.SelectNodes("features/feature"))
            {
                _features.Add(new string[] { Attr(feature, "id", string.Empty), Attr(feature, "name", string.Empty) });
            }
            foreach (XmlNode solution in node.SelectNodes("solutions/solution"))
            {
                ArrayList item = new ArrayList();
                item.Add(new string[] { Attr(solution, "file", string.Empty), Attr(solution, "name", string.Empty), Attr(solution, "url", string.Empty) });
                ArrayList solutionFeatures = new ArrayList();
                foreach (XmlNode feature in solution.SelectNodes("feature"))
                {
                    solutionFeatures.Add(new string[] { Attr(feature, "id", string.Empty), Attr(feature, "name", string.Empty) });
                }
                item.Add(solutionFeatures);
                _solutions.Add(item);
            }

            SetupState = SetupStates.STATE;
            RefreshInstalledState();
        }

        #endregion

        #region Description from the product file

        /// <summary>The component's key (SERVER, WORKSPACE, SHAREPOINT_SF ...).</summary>
        public string ComponentType { get; private set; }

        public string Name { get; private set; }

        /// <summary>The Windows Installer product code of the component's MSI.</summary>
        public string Guid { get; private set; }

        /// <summary>Full path of the component's MSI in the setup folder.</summary>
        public string Msi { get; private set; }

        /// <summary>The version of the MSI that this setup carries.</summary>
        public string MsiVersion { get; private set; }

        /// <summary>Disk space the component takes, in MB.</summary>
        public double MsiFileCost { get; private set; }

        /// <summary>A component that has no MSI of its own (configuration only).</summary>
        public bool NoMsiComponent { get; private set; }

        public SetupTypes SetupType { get; set; }

        /// <summary>One of the CustomInstallLevel values.</summary>
        public int CustomType { get; set; }

        public int ComponentCategory { get; private set; }

        /// <summary>The component type this one needs, or empty.</summary>
        public string DependantType { get; private set; }

        public bool OneChildRequired { get; private set; }

        /// <summary>Extra MSI properties, separated by ';'.</summary>
        public string Flags { get; private set; }

        public bool ReConfigureOnUpgrade { get; private set; }

        public bool UnconfigureOnUpgrade { get; private set; }

        /// <summary>The configuration progress panel offers to start the component's tool.</summary>
        public bool ShowTool { get; private set; }

        public bool LatestVersion { get; private set; }

        public string HostServerArgs { get; private set; }

        public string ComponentInstallDirectory { get; set; }

        /// <summary>Component types that can stand in for this one.</summary>
        public List<string> AlternateComponents
        {
            get { return _alternateComponents; }
        }

        public List<string> OtherValidComponents
        {
            get { return _otherValidComponents; }
        }

        /// <summary>Product codes of earlier releases of this component.</summary>
        public List<string> PreviousGuids
        {
            get { return _previousGuids; }
        }

        /// <summary>The patch code of each update and its package (full path), which the callers read.</summary>
        public Dictionary<string, string> Updates
        {
            get { return _updates; }
        }

        /// <summary>The classes that configure the component: { method, assembly name, class } each.</summary>
        public List<string[]> Assemblies
        {
            get { return _assemblies; }
        }

        public List<ProductConfig.ComponentRegistry> RegistryKeys
        {
            get { return _registryKeys; }
        }

        /// <summary>Software the component needs (Product.Config &lt;dependencies&gt;&lt;Dependency&gt;).</summary>
        public List<Dependency> Dependancies
        {
            get { return _dependancies; }
        }

        /// <summary>
        /// The names of the products installed on this machine that the component can not be
        /// installed beside (&lt;conflicts&gt;&lt;conflict guid="{...}" name="..."/&gt;), read afresh each time.
        /// </summary>
        public List<string> Conflicts
        {
            get
            {
                List<string> installed = new List<string>();
                foreach (string[] conflict in _conflicts)
                {
                    if (InstallChecker.IsProductInstalledByGUID(conflict[0]))
                    {
                        installed.Add(conflict[1].Length > 0 ? conflict[1] : InstallChecker.GetNamefromGUID(conflict[0]));
                    }
                }
                return installed;
            }
        }

        /// <summary>Files copied aside before the component's MSI runs (ConfigurationBackup).</summary>
        public List<BackupFile> BackupFiles
        {
            get { return _backupFiles; }
        }

        /// <summary>Hashes of shipped files by earlier version: an unedited file may simply be replaced.</summary>
        public List<PreservedHash> PreservedHashes
        {
            get { return _preservedHashes; }
        }

        /// <summary>Entries of the component's XML files kept over an upgrade (ProductConfig.XMLPreserve).</summary>
        public List<ProductConfig.PreserveEntry> PreserveEntries
        {
            get { return _preserveEntries; }
        }

        public ArrayList Features
        {
            get { return _features; }
        }

        public ArrayList Solutions
        {
            get { return _solutions; }
        }

        #endregion

        #region State on this machine and in this run

        public bool ComponentInstalled { get; set; }

        public bool ComponentSelected { get; set; }

        public bool ComponentConfigured { get; set; }

        public bool NewComponent { get; set; }

        public SetupStates SetupState { get; set; }

        /// <summary>The product code (this release's or an earlier one's) installed on this machine.</summary>
        public string CurrentInstalledGUID
        {
            get { return _currentInstalledGuid; }
        }

        public string CurrentInstalledVersion
        {
            get { return _currentInstalledVersion; }
        }

        /// <summary>Some release of the component is installed on this machine now.</summary>
        public bool ComponentPresent
        {
            get { return _currentInstalledGuid.Length > 0; }
        }

        /// <summary>The component can be installed from this setup: its MSI is here, or it has none.</summary>
        public bool CanInstall
        {
            get { return NoMsiComponent || File.Exists(Msi); }
        }

        /// <summary>
        /// Reads again from the installed products which release of the component is installed.
        /// This release's product code wins over earlier ones.
        /// </summary>
        public void RefreshInstalledState()
        {
            _currentInstalledGuid = string.Empty;
            _currentInstalledVersion = string.Empty;

            List<string> guids = new List<string>();
            if (Guid.Length > 0)
            {
                guids.Add(Guid);
            }
            guids.AddRange(_previousGuids);
            foreach (string guid in guids)
            {
                if (InstallChecker.IsProductInstalledByGUID(guid))
                {
                    _currentInstalledGuid = guid;
                    _currentInstalledVersion = InstallChecker.GetInstallVersionByGUID(guid) ?? string.Empty;
                    break;
                }
            }
            ComponentInstalled = ComponentPresent;
        }

        #endregion

        #region Helpers

        private static int ParseCustomType(string value)
        {
            int level;
            if (int.TryParse(value, out level))
            {
                return level;
            }
            System.Reflection.FieldInfo field = typeof(CustomInstallLevel).GetField(value);
            if (field == null)
            {
                throw new XmlException("Unknown custom install level '" + value + "' in the product file.");
            }
            return (int)field.GetValue(null);
        }

        private static void AddTypes(XmlNode node, string xpath, List<string> list)
        {
            foreach (XmlNode child in node.SelectNodes(xpath))
            {
                string value = Attr(child, "type", null) ?? Attr(child, "name", null) ?? child.InnerText.Trim();
                if (value.Length > 0)
                {
                    list.Add(value);
                }
            }
        }

        private static bool Flag(XmlNode node, string name)
        {
            return Attr(node, name, "false").Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        private static string Attr(XmlNode node, string name, string fallback)
        {
            return ProductConfig.Attr(node, name, fallback);
        }

        #endregion
    }
}
