using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using Microsoft.Win32;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// The product model: what setup installs, read from the product file (Product.Config, or
    /// Patch.Product.config and the standalone files), together with what this machine has of it.
    ///
    /// The file is plain XML:
    /// <code>
    /// &lt;config&gt;
    ///   &lt;settings&gt;&lt;setting key="languageResource" value="..."/&gt; ...&lt;/settings&gt;
    ///   &lt;product name="..." licenseType="..." version="..." ...&gt;
    ///     &lt;components&gt;&lt;component type="SERVER" name="..." guid="..." msi="..." .../&gt;&lt;/components&gt;
    ///     &lt;categories/&gt; &lt;services/&gt; &lt;processes/&gt; &lt;windowsFunctions/&gt; &lt;windowsFeatures/&gt;
    ///     &lt;redistributables/&gt; &lt;upgrades/&gt; &lt;obsoleteComponents/&gt; &lt;dialogs/&gt;
    ///   &lt;/product&gt;
    ///   &lt;datamodel default="Consolidated"&gt;&lt;structure type="..."&gt;&lt;database .../&gt;&lt;/structure&gt;&lt;/datamodel&gt;
    /// &lt;/config&gt;
    /// </code>
    /// A missing file or malformed XML throws (FileNotFoundException, XmlException), and so does
    /// a product element or a component that lacks what every run needs; Global wraps that into
    /// its "could not load the product model" error.
    /// </summary>
    public class SC_Product : ProductConfig
    {
        #region Install types

        /// <summary>
        /// What a run does. The value doubles as the index into each dialog's levels (the
        /// &lt;dialog levels="..."/&gt; digits of the product file), so the dialog scenarios come
        /// first, in that order.
        /// </summary>
        public enum INSTALLTYPE
        {
            INSTALL = 0,
            NEWK2 = 1,
            NEWK2_SQLAUTH = 2,
            NEWK2_ADAUTH = 3,
            NEWK2_SITEWORKER = 4,
            NEWK2_USEEXISTINGAUTHSQL = 5,
            CONFIGURE = 6,
            MODIFY = 7,
            COMPONENTMODIFY = 8,
            REPAIR = 9,
            REPAIRK2 = 10,
            COMPONENTREPAIR = 11,
            UPDATE = 12,
            UPDATEK2 = 13,
            PATCH = 14,
            UNINSTALL = 15,
            AUTH = 16,
            SITEWORKER = 17,
            TRY_ACTIVATE_SMARTACT = 18,
            INTERACTIVE = 19,
            // Modes the panels set and that no scenario stands for; they use the levels of the last
            // scenario above.
            Update = INTERACTIVE + 1, Add, Data, Reinstall, ReinstallRemove, CreatePortal, InPlaceUpgrade,
            Development, DeveloperRedist, Runtime, Management, AdvancedProgramming, SmartObjectService,
            SmartObjectServiceExtensions, End_User_RDP, VSReinstall, KepMigration,
            UNINSTALLONLY, INVALIDSTATE, Unknown, NewInstall, PatchInstall, ServerInstall,
            ServerOnly, WebOnly, ADDON, SPWEB, WEBAPITFM, USER,
            ADD_REMOVE, LAUNCH_MODELER, PREPARE,
            CLOUD, HOSTED, NOINSTALL,
            APPDATABASEONLY, FULL, INCREMENTAL,
            K2cf, K2cfpe, O365, SMIO,
            // Routes are scenarios under the names the start and the panels give them: Config.GetDialogs
            // builds the panels of the scenarios above, whose value is also the column of each
            // panel's levels. The install route is the install scenario, and a custom install the
            // interactive one. A command-line run (ApplicationArgs) is a custom install:
            // ExecScenarioHandler runs its switches silently only for Custom.
            Install = INSTALL,
            Typical = INSTALL,
            NEW = NEWK2,
            COMPLETE = NEWK2,
            configureFarm = NEWK2,
            standalone = NEWK2,
            NOPERMISSIONS = NEWK2_USEEXISTINGAUTHSQL,
            addToFarm = NEWK2_SITEWORKER,
            // An installed product opens in maintenance on the configure path; /configcomps and the
            // limited UI of a patch configure the components they list.
            Maintenance = CONFIGURE,
            Configure = CONFIGURE,
            RECONFIGURE = CONFIGURE,
            I_CONFIGURE = CONFIGURE,
            LimitedUi = CONFIGURE,
            Modify = MODIFY,
            // Components not yet installed that are no add-on (UIDecisionMaker.setCustomInstallPath).
            CUSTOM = MODIFY,
            ALLREMOVE = COMPONENTMODIFY,
            Repair = REPAIR,
            I_REINSTALL = REPAIRK2,
            InPlace = UPDATEK2,
            Upgrade = UPDATEK2,
            UPGRADE = UPDATEK2,
            Patch = PATCH,
            PATCHONLY = PATCH,
            Remove = UNINSTALL,
            REMOVE = UNINSTALL,
            LICENSEUPDATE = AUTH,
            LICENSE_UPDATE = AUTH,
            licenseUpdate = AUTH,
            Custom = INTERACTIVE,
            I_COMPLETE = Custom
        }

        #endregion

        /// <summary>
        /// The wizard's panels: the master list (panel, UITYPE name) in display order, and the
        /// panels of each component type with their levels.
        /// </summary>
        public class ProductDialogs
        {
            private readonly Dictionary<string, string> _masterDialogList = new Dictionary<string, string>();
            private readonly Dictionary<string, SC_DialogList> _componentDialogList = new Dictionary<string, SC_DialogList>();

            public Dictionary<string, string> MasterDialogList
            {
                get { return _masterDialogList; }
            }

            public Dictionary<string, SC_DialogList> ComponentDialogList
            {
                get { return _componentDialogList; }
            }
        }

        #region Static lists of variables

        /// <summary>
        /// The variable that holds this machine's own variables (those on XmlVariables) as an XML
        /// blob in the saved configuration: one per machine of a farm, named after the machine.
        /// </summary>
        public static string MachineVariable
        {
            get { return "[MACHINE_" + Environment.MachineName.ToUpperInvariant() + "]"; }
        }

        private static readonly List<string> _xmlVariables = new List<string>();
        private static readonly List<string> _encryptedVariables = new List<string>();

        /// <summary>
        /// Variables whose values belong to one machine (folders, mostly): they are kept in the
        /// machine's XML blob (MachineVariable) rather than as variables of their own (from the
        /// product file).
        /// </summary>
        public static List<string> XmlVariables
        {
            get { return _xmlVariables; }
        }

        /// <summary>Variables stored encrypted (passwords and keys, from the product file).</summary>
        public static List<string> EncryptedVariables
        {
            get { return _encryptedVariables; }
        }

        public static bool VariableOnXmlList(string variable)
        {
            return variable != null && _xmlVariables.Contains(variable);
        }

        /// <summary>Visual Studio 2012 is installed (its setup records the install folder).</summary>
        public static bool studioRegistry12()
        {
            foreach (string key in new string[] { @"SOFTWARE\Microsoft\VisualStudio\11.0", @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\11.0" })
            {
                using (RegistryKey vs = Registry.LocalMachine.OpenSubKey(key))
                {
                    if (vs != null && !string.IsNullOrEmpty(vs.GetValue("InstallDir") as string))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region Private fields

        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _productAttributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<SC_Component> _components = new List<SC_Component>();
        private readonly List<string> _componentTypes = new List<string>();
        private readonly Dictionary<int, string> _categories = new Dictionary<int, string>();
        private readonly List<SC_Services> _services = new List<SC_Services>();
        private readonly List<SC_Processes> _processes = new List<SC_Processes>();
        private readonly List<SC_WindowsFunctions> _windowsFunctions = new List<SC_WindowsFunctions>();
        private readonly List<WindowsFeature> _windowsFeatures = new List<WindowsFeature>();
        private readonly Dictionary<string, string[]> _redistributables = new Dictionary<string, string[]>();
        private readonly List<string[]> _upgradeItems = new List<string[]>();
        private readonly List<ObsoleteComponent> _obsoleteComponents = new List<ObsoleteComponent>();
        private readonly List<string> _oldNames = new List<string>();
        private readonly List<string> _previousGuids = new List<string>();
        private readonly List<string> _disallowedDbVersions = new List<string>();
        private readonly CfgDataModel _dataModel = new CfgDataModel();
        private readonly ProductDialogs _dialogs = new ProductDialogs();
        private readonly Dictionary<string, string> _componentHashes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private XmlNode _dialogsNode;

        #endregion

        #region Constructor

        /// <summary>Loads the product file (a path, relative to the working folder or full).</summary>
        public SC_Product(string file)
        {
            FileName = Path.GetFullPath(file);
            SC_Trace.Write("Loading product model from {0}", FileName);

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(FileName);

            XmlNode product = doc.DocumentElement.SelectSingleNode("product");
            if (product == null)
            {
                throw new XmlException("The product file " + FileName + " has no <product> element.");
            }
            SetupDir = Path.GetDirectoryName(FileName);

            foreach (XmlNode setting in doc.DocumentElement.SelectNodes("settings/setting"))
            {
                _settings[Attr(setting, "key", string.Empty)] = Attr(setting, "value", string.Empty);
            }
            foreach (XmlAttribute attribute in product.Attributes)
            {
                _productAttributes[attribute.Name] = attribute.Value;
            }
            Name = ProductAttribute("name", null);
            if (string.IsNullOrEmpty(Name))
            {
                throw new XmlException("The product in " + FileName + " has no name.");
            }
            Version = ProductAttribute("version", "0.0.0.0");
            new System.Version(Version); // a version the comparisons can read, or the load fails here

            foreach (XmlNode node in product.SelectNodes("components/component"))
            {
                SC_Component component = new SC_Component(node, SetupDir);
                _components.Add(component);
                _componentTypes.Add(component.ComponentType);
                string hash = Attr(node, "sha256", null);
                if (!string.IsNullOrEmpty(hash))
                {
                    _componentHashes[component.ComponentType] = hash;
                }
            }
            foreach (XmlNode node in product.SelectNodes("categories/category"))
            {
                _categories[int.Parse(Attr(node, "id", "0"), CultureInfo.InvariantCulture)] = Attr(node, "name", string.Empty);
            }
            foreach (XmlNode node in product.SelectNodes("services/service"))
            {
                _services.Add(new SC_Services(node));
            }
            foreach (XmlNode node in product.SelectNodes("processes/process"))
            {
                _processes.Add(new SC_Processes(node));
            }
            foreach (XmlNode node in product.SelectNodes("windowsFunctions/function"))
            {
                _windowsFunctions.Add(new SC_WindowsFunctions(node));
            }
            foreach (XmlNode node in product.SelectNodes("windowsFeatures/windowsFeature"))
            {
                _windowsFeatures.Add(new WindowsFeature(node));
            }
            foreach (XmlNode node in product.SelectNodes("redistributables/redist"))
            {
                // Four fields: installer, the components (or "prelaunch" / AND(...)), product codes, minimum version.
                _redistributables[Attr(node, "name", string.Empty)] = new string[]
                {
                    Attr(node, "source", string.Empty), Attr(node, "components", string.Empty),
                    Attr(node, "guids", string.Empty), Attr(node, "version", string.Empty)
                };
            }
            foreach (XmlNode node in product.SelectNodes("obsoleteComponents/obsolete"))
            {
                _obsoleteComponents.Add(new ObsoleteComponent(node));
            }
            AddTexts(product, "oldNames/name", _oldNames);
            AddTexts(product, "previousGuids/guid", _previousGuids);
            AddTexts(product, "disallowedDbVersions/version", _disallowedDbVersions);
            AddTexts(product, "xmlVariables/variable", _xmlVariables);
            AddTexts(product, "encryptedVariables/variable", _encryptedVariables);

            // Earlier products this one upgrades, when they are on this machine:
            // { product code, component type of its configuration, component type to unconfigure }.
            foreach (XmlNode node in product.SelectNodes("upgrades/upgrade"))
            {
                string guid = Attr(node, "guid", string.Empty);
                if (InstallChecker.IsProductInstalledByGUID(guid))
                {
                    _upgradeItems.Add(new string[] { guid, Attr(node, "type", string.Empty), Attr(node, "unconfigure", string.Empty) });
                }
            }

            // &lt;datamodel default="..."&gt;&lt;structure type="..."&gt; sits beside the product: the
            // installed copy of the file marks the structure it installed (installed="true"),
            // which Config.GetInstalledStructureType reads.
            XmlNode dataModel = doc.DocumentElement.SelectSingleNode("datamodel");
            _dataModel.Load(dataModel);
            DataStructureType = (StructureType)Enum.Parse(typeof(StructureType), Attr(dataModel, "default", "NotSet"), true);

            _dialogsNode = product.SelectSingleNode("dialogs");
            LoadDialogs();

            InstallType = INSTALLTYPE.INSTALL;
            InstallRoute = INSTALLTYPE.Install;
            UItype = UITYPE.INSTALL;
            SilentConfigFilePath = Setting("silentConfigFile", string.Empty);

            // Installed state: the folder and version of the installed release, if any.
            DefaultPath = ExpandFolders(Setting("installDir", "[PROGRAMFILESFOLDER]" + Name + "\\"));
            string installed = InstalledDirectory();
            UpdateConfigPaths(string.IsNullOrEmpty(installed) ? DefaultPath : installed);

            CurrentProduct = this;
            SC_Trace.Write("Product {0} {1}: {2} components, installed: {3}", Name, Version, _components.Count, ProductInstalled);
        }

        #endregion

        #region From the product file

        public string FileName { get; private set; }

        /// <summary>The folder the setup runs from, where the product file and the MSIs are.</summary>
        public string SetupDir { get; private set; }

        public string Name { get; private set; }

        public string Version { get; private set; }

        public string LicenseType
        {
            get { return ProductAttribute("licenseType", string.Empty); }
        }

        public string BuildNumber
        {
            get { return ProductAttribute("buildNumber", Version); }
        }

        public string InstallerName
        {
            get { return ProductAttribute("installerName", Name); }
        }

        public string AppId
        {
            get { return ProductAttribute("appId", string.Empty); }
        }

        public string AppName
        {
            get { return ProductAttribute("appName", Name); }
        }

        public string AppTitle
        {
            get { return ProductAttribute("appTitle", Name); }
        }

        /// <summary>The lowest version an existing database may have to be taken over.</summary>
        public string MinimumVersion
        {
            get { return ProductAttribute("minimumVersion", "0.0.0.0"); }
        }

        public string MinimumSfVersion
        {
            get { return ProductAttribute("minimumSfVersion", "0.0.0.0"); }
        }

        public string MinimumSpVersion
        {
            get { return ProductAttribute("minimumSpVersion", "15.0.0.0"); }
        }

        /// <summary>The database version this release brings its databases to.</summary>
        public string CurrentDBVersion
        {
            get { return ProductAttribute("dbVersion", Version); }
        }

        /// <summary>The base name of the resource class with the wizard's texts.</summary>
        public string ResourceString
        {
            get { return Setting("languageResource", string.Empty); }
        }

        public List<SC_Component> Components
        {
            get { return _components; }
        }

        /// <summary>The component types in file order.</summary>
        public List<string> ComponentTypes
        {
            get { return _componentTypes; }
        }

        public Dictionary<int, string> Categories
        {
            get { return _categories; }
        }

        public List<SC_Services> ProductServices
        {
            get { return _services; }
        }

        public List<SC_Processes> ProductProcesses
        {
            get { return _processes; }
        }

        public List<SC_WindowsFunctions> ProductWindowsFunctions
        {
            get { return _windowsFunctions; }
        }

        public List<WindowsFeature> WindowsFeatures
        {
            get { return _windowsFeatures; }
        }

        public Dictionary<string, string[]> Redistributables
        {
            get { return _redistributables; }
        }

        public List<string[]> UpgradeItems
        {
            get { return _upgradeItems; }
        }

        public List<ObsoleteComponent> ObsoleteComponents
        {
            get { return _obsoleteComponents; }
        }

        /// <summary>Names the product had in earlier releases, newest first.</summary>
        public List<string> OldNames
        {
            get { return _oldNames; }
        }

        /// <summary>Product codes of earlier setups of the product, removed when found.</summary>
        public List<string> PreviousGuids
        {
            get { return _previousGuids; }
        }

        /// <summary>Database versions this release can not upgrade from.</summary>
        public List<string> DisallowedDBVersionNode
        {
            get { return _disallowedDbVersions; }
        }

        public CfgDataModel DataModel
        {
            get { return _dataModel; }
        }

        public ProductDialogs Dialogs
        {
            get { return _dialogs; }
        }

        #endregion

        #region Settings

        public string ConfigDirectory { get { return Setting("configDirectory", "Configuration"); } }
        public string ConfigApp { get { return Setting("configApp", string.Empty); } }
        public string LogDirectory { get { return ExpandFolders(Setting("logDirectory", Path.Combine(Path.GetTempPath(), Name))); } }
        public string AllUsers { get { return Setting("allUsers", "1"); } }
        public string MailServer { get { return Setting("mailServer", string.Empty); } }
        public string EmailAddresses { get { return Setting("emailAddresses", string.Empty); } }
        public int SqlTimeout { get { return IntSetting("sqlTimeout", 600); } }
        /// <summary>Milliseconds a started process is waited for.</summary>
        public int ProcessTimeout { get { return IntSetting("processTimeout", 600000); } }
        /// <summary>Seconds the version check may take; 0 turns it off.</summary>
        public int VersionCheckTimeout { get { return IntSetting("versionCheckTimeout", 0); } }
        public int SMTPTimeout { get { return IntSetting("smtpTimeout", 5000); } }
        public int DefaultMetaDataDocHostPort { get { return IntSetting("metaDataDocHostPort", 8888); } }
        public bool BlackpearlLicense { get { return BoolSetting("blackpearlLicense"); } }
        public bool SmartFormsLicense { get { return BoolSetting("smartFormsLicense"); } }
        public bool SP2013License { get { return BoolSetting("sp2013License"); } }
        public bool AllowFixedLicenseKey { get { return BoolSetting("allowFixedLicenseKey"); } }
        public bool Domainusercheck { get { return BoolSetting("domainUserCheck"); } }
        public bool EnforceDbVersionNode { get { return BoolSetting("enforceDbVersion"); } }
        public bool Upgrade105bNode { get { return BoolSetting("upgrade105b"); } }
        public bool Upgrade467Node { get { return BoolSetting("upgrade467"); } }
        public bool MessageboxNotification { get { return BoolSetting("messageBoxNotification"); } }
        public bool EmailNotification { get { return BoolSetting("emailNotification"); } }
        public bool Restart { get { return BoolSetting("restart"); } }
        public bool AlwaysExitUnattended { get { return BoolSetting("alwaysExitUnattended"); } }
        public bool ExportStrucutre { get { return BoolSetting("exportStructure"); } }
        public bool FixMachineConfig { get { return BoolSetting("fixMachineConfig"); } }
        public bool HideUserManager { get { return BoolSetting("hideUserManager"); } }
        public bool IgnoreDistributedLocks { get { return BoolSetting("ignoreDistributedLocks"); } }
        public bool InstallOnly { get { return BoolSetting("installOnly"); } }
        public bool OnlineApp { get { return BoolSetting("onlineApp"); } }
        public bool ShowPath { get { return BoolSetting("showPath"); } }
        public bool SilentConfigFileCreate { get { return BoolSetting("silentConfigFileCreate"); } }
        public bool SkipRebootCheck { get { return BoolSetting("skipRebootCheck"); } }

        #endregion

        #region State of this run

        public INSTALLTYPE InstallType { get; set; }

        /// <summary>The route the install run takes (Install, Update, Patch, InPlace ...).</summary>
        public INSTALLTYPE InstallRoute { get; set; }

        public UITYPE UItype { get; set; }

        public StructureType DataStructureType { get; set; }

        public string InstallDir { get; set; }

        /// <summary>The install folder the product proposes (the installDir setting, folders expanded).</summary>
        public string DefaultPath { get; set; }

        public string SilentConfigFilePath { get; set; }

        /// <summary>The configuration tool in the install folder.</summary>
        public string ConfigAppPath { get; private set; }

        /// <summary>The saved configuration of the installed release.</summary>
        public string OldConfigurationConfig { get; private set; }

        /// <summary>Points the install folder, and the paths under it, at a folder.</summary>
        public void UpdateConfigPaths(string installDir)
        {
            InstallDir = installDir ?? string.Empty;
            string configFolder = Path.Combine(InstallDir, ConfigDirectory);
            ConfigAppPath = Path.Combine(configFolder, ConfigApp);
            OldConfigurationConfig = Path.Combine(configFolder, "Configuration.config");
        }

        #endregion

        #region This machine

        /// <summary>Some component of the product is installed.</summary>
        public bool ProductInstalled
        {
            get { return _components.Exists(c => c.ComponentPresent); }
        }

        /// <summary>The installed version: that of the first installed component in file order, or empty.</summary>
        public string InstalledVersion
        {
            get
            {
                SC_Component component = _components.Find(c => c.ComponentPresent);
                return component == null ? string.Empty : component.CurrentInstalledVersion;
            }
        }

        /// <summary>The name the installed release registered, or this product's name when none is installed.</summary>
        public string CurrentInstalledProduct
        {
            get
            {
                SC_Component component = _components.Find(c => c.ComponentPresent);
                string name = component == null ? null : InstallChecker.GetNamefromGUID(component.CurrentInstalledGUID);
                return string.IsNullOrEmpty(name) ? Name : name;
            }
        }

        /// <summary>Windows 7 (6.1, a workstation).</summary>
        public bool Windows7
        {
            get
            {
                Version os = Environment.OSVersion.Version;
                if (Environment.OSVersion.Platform != PlatformID.Win32NT || os.Major != 6 || os.Minor != 1)
                {
                    return false;
                }
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    string installationType = key == null ? null : key.GetValue("InstallationType") as string;
                    return installationType == null || installationType.Equals("Client", StringComparison.OrdinalIgnoreCase);
                }
            }
        }

        /// <summary>
        /// A redistributable is installed when one of its product codes is, at the minimum
        /// version or above (any version when none is given).
        /// </summary>
        public bool RedistInstalled(string[] guids, string source, string minimumVersion)
        {
            foreach (string entry in guids)
            {
                string guid = entry.Trim();
                if (!guid.StartsWith("{") || !InstallChecker.IsProductInstalledByGUID(guid))
                {
                    continue;
                }
                System.Version minimum;
                System.Version installed;
                if (string.IsNullOrEmpty(minimumVersion) || !System.Version.TryParse(minimumVersion, out minimum))
                {
                    return true;
                }
                if (System.Version.TryParse(InstallChecker.GetInstallVersionByGUID(guid), out installed) && installed >= minimum)
                {
                    return true;
                }
            }
            SC_Trace.Write("Redistributable {0} is not installed", source);
            return false;
        }

        /// <summary>
        /// Every component MSI that is here and has a hash in the product file matches it
        /// (SHA-256, hex). A corrupt download fails this.
        /// </summary>
        public bool ComponentHashesValid()
        {
            foreach (SC_Component component in _components)
            {
                string expected;
                if (!_componentHashes.TryGetValue(component.ComponentType, out expected) || !File.Exists(component.Msi))
                {
                    continue;
                }
                using (SHA256 sha = SHA256.Create())
                using (FileStream stream = File.OpenRead(component.Msi))
                {
                    string actual = BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", string.Empty);
                    if (!actual.Equals(expected, StringComparison.OrdinalIgnoreCase))
                    {
                        SC_Trace.Write("Hash of {0} does not match the product file", component.Msi);
                        return false;
                    }
                }
            }
            return true;
        }

        private string InstalledDirectory()
        {
            foreach (SC_Component component in _components)
            {
                if (component.ComponentPresent)
                {
                    string folder = InstallChecker.GetInstallDirectoryByGUID(component.CurrentInstalledGUID);
                    if (!string.IsNullOrEmpty(folder))
                    {
                        return folder;
                    }
                }
            }
            return null;
        }

        #endregion

        #region Components

        /// <summary>The component of a type (case ignored), or null.</summary>
        public SC_Component GetComponent(string componentType)
        {
            return _components.Find(c => c.ComponentType.Equals(componentType, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The component of a name, or null.</summary>
        public SC_Component GetComponentFromName(string name)
        {
            return _components.Find(c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        public List<SC_Component> GetSelectedComponents()
        {
            return _components.FindAll(c => c.ComponentSelected);
        }

        public void SetInstalledComponent(string componentType, bool installed)
        {
            SC_Component component = GetComponent(componentType);
            if (component != null)
            {
                component.ComponentInstalled = installed;
            }
        }

        public string GetCategory(int id)
        {
            string name;
            return _categories.TryGetValue(id, out name) ? name : string.Empty;
        }

        #endregion

        #region Dialogs

        /// <summary>Puts every dialog's levels back to those of the product file.</summary>
        public void ResetDialogLevels()
        {
            LoadDialogs();
        }

        /// <summary>
        /// &lt;dialogs&gt;&lt;master&gt;&lt;panel name="WELCOME" uitype="MESSAGE_ONLY"/&gt;...&lt;/master&gt;
        /// &lt;panels type="SERVER"&gt;&lt;dialog name="WELCOME" levels="2222..." dontShow="false"/&gt;
        /// ...&lt;/panels&gt;&lt;/dialogs&gt; (not "component": Config.GetExeParams reads every
        /// component element of the file as a component). The levels are one digit (UILEVEL) per install type in
        /// INSTALLTYPE order; a shorter list repeats its last digit for the rest.
        /// </summary>
        private void LoadDialogs()
        {
            _dialogs.MasterDialogList.Clear();
            _dialogs.ComponentDialogList.Clear();
            if (_dialogsNode == null)
            {
                return;
            }
            foreach (XmlNode panel in _dialogsNode.SelectNodes("master/panel"))
            {
                string uiType = Attr(panel, "uitype", UITYPE.MESSAGE_ONLY.ToString());
                Enum.Parse(typeof(UITYPE), uiType); // Config.GetPanelUiLevel parses it again
                _dialogs.MasterDialogList[Attr(panel, "name", string.Empty)] = uiType;
            }
            int count = Enum.GetValues(typeof(INSTALLTYPE)).Length;
            foreach (XmlNode componentNode in _dialogsNode.SelectNodes("panels"))
            {
                SC_DialogList list = new SC_DialogList();
                foreach (XmlNode dialog in componentNode.SelectNodes("dialog"))
                {
                    string digits = Attr(dialog, "levels", "0");
                    UILEVEL[] levels = new UILEVEL[count];
                    for (int i = 0; i < count; i++)
                    {
                        char digit = digits[Math.Min(i, digits.Length - 1)];
                        if (!char.IsDigit(digit))
                        {
                            throw new XmlException("Dialog levels must be digits: '" + digits + "'.");
                        }
                        levels[i] = (UILEVEL)(digit - '0');
                    }
                    list.DialogList[Attr(dialog, "name", string.Empty)] = new SC_Dialog(levels, Attr(dialog, "dontShow", "false").Equals("true", StringComparison.OrdinalIgnoreCase));
                }
                _dialogs.ComponentDialogList[Attr(componentNode, "type", string.Empty)] = list;
            }
        }

        #endregion

        #region Helpers

        private string ProductAttribute(string name, string fallback)
        {
            string value;
            return _productAttributes.TryGetValue(name, out value) ? value : fallback;
        }

        private string Setting(string key, string fallback)
        {
            string value;
            return _settings.TryGetValue(key, out value) ? value : fallback;
        }

        private int IntSetting(string key, int fallback)
        {
            int value;
            return int.TryParse(Setting(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        private bool BoolSetting(string key)
        {
            return Setting(key, "false").Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        private static void AddTexts(XmlNode node, string xpath, List<string> list)
        {
            foreach (XmlNode child in node.SelectNodes(xpath))
            {
                string text = child.InnerText.Trim();
                if (text.Length > 0 && !list.Contains(text))
                {
                    list.Add(text);
                }
            }
        }

        /// <summary>
        /// [PROGRAMFILESFOLDER] and [TEMP] in a setting stand for this machine's folders. Where the
        /// machine has no Program Files folder the token stays, for the configuration variables
        /// (Config.ReplaceVars) to fill.
        /// </summary>
        private static string ExpandFolders(string path)
        {
            string programFiles = Environment.GetEnvironmentVariable("ProgramFiles");
            if (string.IsNullOrEmpty(programFiles))
            {
                programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
            if (!string.IsNullOrEmpty(programFiles))
            {
                path = path.Replace("[PROGRAMFILESFOLDER]", programFiles.TrimEnd('\\') + "\\");
            }
            return path.Replace("[TEMP]", Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar));
        }

        #endregion
    }
}
