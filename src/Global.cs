/*
 * Holds the setup program's process-wide state and helpers as static members, which panels and
 * installer steps read and write. The static constructor runs first. It picks the product config
 * file from the executable name and from patch detection, loads SC_Product into ProductConfig,
 * builds Language from the product's resources and loads Configuration.Config into configDoc.
 * GetString, LicenseFolderPath and most helpers therefore depend on that step having succeeded.
 * Initialize must then be called with the command-line arguments before ScenarioHandler,
 * GeneratingSilentFile or the three-argument LogMsg are used. The other members cache panels in
 * DialogList for GetPanel, walk aDialogs for wizard navigation, and wrap registry, directory,
 * database, license and connection-string work for the wizard.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices;
using System.Net;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Text;

using SourceCode.Install.Common;
using SourceCode.Install.Windows;
using SourceCode.SetupManager.Files;
using System.Data.SqlClient;
using System.DirectoryServices.AccountManagement;
using SourceCode.SetupManager.Panels;
using SourceCode.SetupManager.UI;
using SourceCode.SetupManager.UI.Panels;
using SourceCode.SetupManager.UI.Panels.Simple;
using SourceCode.Install.Common.Classes;
using System.ComponentModel;
using System.ServiceProcess;
using System.Security.Authentication;
using System.Threading;
using System.Security.Cryptography;
using Microsoft.Web.Administration;

namespace SourceCode.SetupManager
{
    /// <summary>
    /// Every member is static, so a value written by one panel is seen by all later code in the
    /// process. A failure in the static constructor surfaces as a TypeInitializationException on
    /// the first member access and leaves the class unusable for the rest of the process.
    /// </summary>
    static public class Global
    {
        #region Properties

        #region Output Message Properties:

        /// <summary>
        /// Created only by Initialize; it stays null until then, and ScenarioHandler returns it
        /// without a null check.
        /// </summary>
        private static ExecScenarioHandler _execScenarioHandler = null;

        /// <summary>
        /// Indicates if the silent installer is being run to generate the silent xml. This is necessary for setting default values for the variables.
        /// </summary>
        public static bool GeneratingSilentFile
        {
            get
            {
                // Guards against a handler with no parsed arguments but not against a handler that
                // was never created, so Initialize must have run first. It is true only when the
                // command switch asks for the silent XML to be generated.
                return (ScenarioHandler.AppArgs != null && ScenarioHandler.AppArgs.Command == CommandSwitch.GenerateSilentXML);
            }
        }


        #endregion

        #region Silent Installer Variables and Properties
        public static System.Collections.Generic.Dictionary<string, string> aSilentVariables = new Dictionary<string, string>();
        #endregion

        /// <summary>
        /// Components whose packages get their variables refreshed by UpdateComponentVariables;
        /// several components may share one package, and that package is refreshed only once.
        /// </summary>
        public static System.Collections.Generic.List<SourceCode.Install.Package.Components.Component> UpdateComponents = new List<SourceCode.Install.Package.Components.Component>();
        /// <summary>
        /// Backing value for SubscriptionLicenseLimit, starting at 2 until something assigns it.
        /// </summary>
        private static int _subscriptionLicenseLimit = 2;


        /// <summary>
        /// Loaded by the static constructor from Configuration.Config, preferring the copy under
        /// the install's config directory; a load failure throws, so after type initialization it
        /// holds the loaded document.
        /// </summary>
        public static XmlDocument configDoc = null;
        #region Paneling?
        static public System.Collections.Generic.Dictionary<string, BasePanel> HiddenDialogList = new Dictionary<string, BasePanel>();
        /// <summary>
        /// Cache of panel instances keyed by the names handled in GetPanel. GetPanel creates and
        /// adds entries and may dispose and replace one; SetUILevel only changes levels of panels
        /// already cached here.
        /// </summary>
        static public System.Collections.Generic.Dictionary<string, BasePanel> DialogList = new Dictionary<string, BasePanel>();
        #endregion


        public static int SubscriptionLicenseLimit
        {
            get { return _subscriptionLicenseLimit; }
            set { _subscriptionLicenseLimit = value; }
        }

        /// <summary>
        /// Computed on each read from the [INSTALLDIR] variable. Without SmartFormsLicense it
        /// points into the host server bin folder, so "C:\Inst\" becomes "C:\Inst\host server\bin".
        /// With it the install folder itself is used, so "C:\Inst\" becomes "C:\Inst", because
        /// trailing backslashes are trimmed in both cases.
        /// </summary>
        public static string LicenseFolderPath
        {
            get
            {
                string licenseFolder = Config.GetVariable("[INSTALLDIR]");
                if (!ProductConfig.SmartFormsLicense)
                    licenseFolder = Path.Combine(licenseFolder, @"host server\bin");

                return licenseFolder.TrimEnd(new char[] { '\\' }); ;
            }
        }

        /// <summary>
        /// Assigned once in the static constructor; most helpers dereference it, so it is only null
        /// if type initialization failed.
        /// </summary>
        static public SC_Product ProductConfig = null;

        /// <summary>
        /// Wraps the resource manager built in the static constructor; GetString reads through it.
        /// </summary>
        static public Language Language = null;
        static public bool bK264bit = false;
        static bool _skipValidation = false;
        static public bool bVarsFromDBExist = false;
        static public bool bLoadedVarsFromDB = false;
        static public bool bLoadedLicenseKeyFromDB = false;
        static public bool bOS_WIN2008 = false;

        #region Version Control

        /// <summary>
        /// Set to true by the static constructor when the executable is not the main setup program,
        /// so it then loads its own product file.
        /// </summary>
        public static bool SkipPanels;
        public static bool SkipFlag;

        #endregion
        /// <summary>
        /// Default until SetLicenseType recognizes a product type string.
        /// </summary>
        public static LicenseType liccenseType = LicenseType.Evaluation;
        public static DatabaseFunctions.DBConnection dbCurrentConnection;
        public static string FolderCleanupFile = "";

        #region class level variables that override our "defaults"  and overall functionality of setup:
        static public bool bUpdatesilentXmlDictionary = false;

        /// <summary>
        /// Set by the static constructor from the product model; CheckRunningProcesses and
        /// GetLicenseKey read it.
        /// </summary>
        static public string sProductType = string.Empty;
        static public string sProductTag = string.Empty;

        static public string sHelpFile = string.Empty;

        static public string sAdminUser = string.Empty;
        static public string sAdminPass = string.Empty;
        static public string sServUser = string.Empty;
        static public string sServPass = string.Empty;
        static public string sSQLUser = string.Empty;
        static public string sSQLPass = string.Empty;

        static public string sHostServer = string.Empty;
        static public string sHostServerArgs = string.Empty;
        static public string sLBHostServer = string.Empty;
        static public string sSqlServer = string.Empty;
        static public string sSmtp = string.Empty;
        static public bool sDesign = false;

        static public string sElevationKey = string.Empty;
        static public string sCurrentConfig = string.Empty;

        /// <summary>
        /// Evaluated once during type initialization, so later changes to the IIS management tools
        /// in the same run are not reflected.
        /// </summary>
        static public bool bIIS7 = SC_WindowsFunctions.IsIIS7ManagementToolsInstalled();
        static public bool bSetSPN = false;
        static public bool bActivateFeatures = false;
        static public bool bActivateFeaturesOnSubSites = false;
        public static bool bXML_SHAREPOOLUserChanged = false;
        static public bool bFeaturePackComponentInstalled = false;
        static public bool bFeaturePackInstaller = false;

        //configuration checks
        static public bool bConfigChekPass = true;
        //end: configuration checkes

        static public bool bDistributed = false;
        static public bool bSetSiteSPN = false;
        static public bool bSetReportSPN = false;
        static public bool bWinAuth = true;
        static public bool bLog = true;

        static public bool bReconfigure = false;
        static public bool bProcessRunning = false;
        static public bool bConfigurationOnly = false;
        static public bool bNewSite = true;
        static public bool bLimitedUI = false;
        static public bool bReconfigureConfigFiles = true;
        static public bool bShowingWait = false;
        static public bool bRemoveShortcuts = false;

        static public bool ServerLicense = true;
        static public bool FormsLicense = false;

        static public bool bFirstNode = false;
        static public bool bServerFarm = false;
        static public bool bLicenseUpdate = false;
        static public bool bConfigureFarm = false;
        static public bool bClientExisting = true;
        static public bool bClientConfigure = false;
        static public bool bRemove = false;
        static public bool bSPNShown = false;

        static public bool bRegisterService = true;

        static public Form fParent = null;
        static public bool bShowBusyStop = false;

        public static string sHostServerDbConnectionString = string.Empty;
        /// <summary>
        /// Set by SetALLDBs to the master connection string of the last database it processes.
        /// </summary>
        public static string sDbConnectionString = string.Empty;
        static public XmlNode nPreserveClaims = null;
        static public XmlNode nPreserveK2Studio = null;

        // for output to file
        static public string sProcessOut = string.Empty;
        static public string sArgs = string.Empty;
        static public string sProcess = string.Empty;
        static public string sBatchFile = "Configure.Bat";

        static public string sLanguage = string.Empty;
        static public string sOldLisenceKey = string.Empty;
        static public ArrayList aSummary = new ArrayList();

        static public ArrayList aInstallItems = new ArrayList();

        // tracking the users selections:
        static public ArrayList aSelectedItems = new ArrayList();

        //database info and operation arrays / ints
        static public ArrayList aConfigList = new ArrayList();

        static public ArrayList aDBs = new ArrayList();

        static public ArrayList aAssemblies = new ArrayList();
        static public ArrayList aOldConfigs = new ArrayList();
        static public Dictionary<string, string> ConfigVariables = new Dictionary<string, string>();

        static public Dictionary<string, string> aOldConfigVariables = new Dictionary<string, string>();

        // end
        // component ID, filename used to hold config file (with ext)
        // p:\path + filename used to hold current config file (with ext)
        static public ArrayList aComponentConfigFiles = new ArrayList();
        #region Filesettings dictionary (for settings of config, login and web.config file encryption and xml elements to preserve

        static public Dictionary<string, ComponentConfigFiles> cfgFilesSettings = new Dictionary<string, ComponentConfigFiles>();
        static public List<string> claimskeys = new List<string>()
        {
            "configSections", "location", 
            "system.web/authorization", "system.web/authentication", 
            "system.webServer/modules", "system.web/httpModules",
            "microsoft.identityModel"
        };
        //for designer only
        static public Dictionary<string, XmlNode> DesignerClaimsNodes = null;
        //for runtime only
        static public Dictionary<string, XmlNode> RuntimeClaimsNodes = null;
        //for rwsweb only
        static public Dictionary<string, XmlNode> WebDesignerClaimsNodes = null;
        static public List<string> preserveElements = new List<string>();
        static public List<XmlNode> preserveElementsNodes = new List<XmlNode>();

        #endregion
        static public ArrayList aSmartConfigure = new ArrayList();
        static public ArrayList aSmartUnconfigure = new ArrayList();
        static public bool bUnconfigureAll = false;
        static public bool bUnconfigureSilently = false;

        /// <summary>
        /// Domain list cached by EnsureDomain; null means it has not been fetched yet in this
        /// process.
        /// </summary>
        static public List<string> lDomains = null;
        static public bool bWebsitePanelLoaded = false;

        static public int iUILevel = 3;

        static public bool bUsePreDefinedVariables = false;
        static public bool bSilentInstall = false;
        static public bool bSimpleInstall = false;
        static public bool bSimpleInstallFull = false;
        static public string sApplicationArgs = string.Empty;

        #region Patching

        static public bool LaunchedFromPatch = false;
        static public bool bPatchInstaller = false;
        public static string sBackupPath = string.Empty;
        public static bool bIsPatchChangedtoModify = false;
        public static bool ShowSPConfigWizardForPatch { get; set; }
        #endregion
        static public Network.UserManagerType UType = Network.UserManagerType.SourceCode;
        /// <summary>
        /// Backing field for CurrentInstallType, starting as a fresh install.
        /// </summary>
        static private SC_Product.INSTALLTYPE _currentInstallType = SC_Product.INSTALLTYPE.Install;
        static public string sConsoleText = "";
        static public string OverrideVariables = "";

        #endregion

        #region "Reconfigure only settings - these booleans are set as a result in changes to the wizard controlled variables"

        static public bool bAdminUserChanged = false;
        static public bool bServiceUserChanged = false;
        static public bool bRecreateSSOKey = false;
        static public bool bDBInfoChanged = false;
        static public bool bHostServerPortChanged = false;
        static public bool bWorkFlowServerPortChanged= false;
        static public bool bDiscoveryServicePortChanged = false;
        static public bool bHostServerNameChanged = false;
        static public bool bLicenseKeyChanged = false;
        static public bool bLicensedUserChanged = false;
        static public bool bReportSiteURLChanged = false;
        static public bool bSMTPServerChanged = false;
        static public bool bWorkspaceURLChanged = false;
        static public bool bWorkspaceSiteChanged = false; 
        static public bool bAppPoolUserChanged = false;
        static public bool bAppPoolChanged = false;
        static public bool bSharepointUserChanged = false;
        static public bool bLBHostServerNameChanged = false;
        
        #endregion

        #region Client Install properties
        /// <summary>
        /// Today's date with the time part at midnight, captured when the type is initialized.
        /// </summary>
        static public DateTime dtLastUpdate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        static public bool bSetClientUpdateFlag = false;
        static public bool bRunConfigFileUpdates = false;
        static public bool bRunDBscripts = false;
        #endregion

        // components selection
        static public ArrayList aComponents = new ArrayList();
        static public ArrayList aLanguageVars = new ArrayList();
        static public ArrayList aconfigs = new ArrayList();
        static public ArrayList aDialogs = new ArrayList();

        // user skipped past reporting warning (and not install because they did not see it), so no reconfigure either.
        public static bool SkipLicense = false;

        #endregion

        #region Utility Functions

        /// <summary>
        /// Runs once, before the first access to any member of Global, and does all product and
        /// configuration loading; an exception here is rethrown by the runtime as a
        /// TypeInitializationException.
        /// </summary>
        static Global()
        {
            loadConfigurationFiles();
        }

        /// <summary>
        /// Chooses and loads the product model, sets the application id and install type variables,
        /// builds the language resources and loads Configuration.Config, in that order. The
        /// resource name and the config directory both come from the product model, so
        /// ProductConfig must be loaded before either is used. Any load failure is logged and
        /// thrown.
        /// </summary>
        static void loadConfigurationFiles()
        {
            // Default product model file name; it also serves as the marker, checked below, that
            // the process is the main setup executable.
            string productConfig = "Product.Config";

            // For standalone installers, load the standalone product file
            string currentProcessName = System.IO.Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName).Split('.')[0];
            // The executable name is cut at its first dot before the comparison, which ignores
            // case. "Setup.exe" gives "Setup" and keeps the default file. "Tools.Setup.exe" gives
            // "Tools", which loads "Tools.Product.config" and sets SkipPanels.
            if (!currentProcessName.Equals("Setup", StringComparison.OrdinalIgnoreCase))
            {
                productConfig = currentProcessName + ".Product.config";
                SkipPanels = true;
            }
            
            // Patch detection only applies to the main setup executable; standalone installers
            // never switch to the patch product file.
            if (productConfig == "Product.Config")
            {
                // Patch detection runs unless an argument starts with /output or /upgrade and none
                // starts with /noui. For example "/output:a.xml" alone skips it, while
                // "/output:a.xml /noui" or no arguments at all run it. Arguments are lowered
                // before the prefix test, so case does not matter.
                if (!Program.InputArgs.Any((string arg) => arg.ToLower().StartsWith("/output") || arg.ToLower().StartsWith("/upgrade"))
                    || Program.InputArgs.Any((string arg) => arg.ToLower().StartsWith("/noui")))
                {
                    // IsPatching reads the default Product.Config; when it reports patch mode, the
                    // patch product file is loaded instead.
                    if (IsPatching(productConfig))
                    {
                        productConfig = "Patch.Product.config";
                        SC_Trace.Write("Request IIS warmup stop");
                        // Set before any web configuration work so that IIS warmup is stopped for
                        // the patch run.
                        IIS7WebFunctions.StopWarmup = true;
                        // The only place Patching is set; with its private setter it stays false
                        // unless this branch runs.
                        Patching = true;
                    }
                    else
                    {
                        SC_Trace.Write("Not patching, load normal product.config");
                    }
                }
                else
                {
                    SC_Trace.Write("Silent xml mode.  Skip switch to update.");
                }
            }

            try
            {
                ProductConfig = new SC_Product(productConfig); // validates and stores this
                // Published through Config so other variable consumers can read the application id
                // from the product model.
                Config.SetVariable("[APP_ID]", ProductConfig.AppId);

                // The license type from the product model wins; the product name is used only when
                // no license type is given. The value is later passed to license validation and
                // used to build running-service names.
                sProductType = (string.IsNullOrEmpty(ProductConfig.LicenseType) ? ProductConfig.Name : ProductConfig.LicenseType);
                // sProductTag keeps the first old name, if any; CheckRunningProcesses walks the
                // full old-name list itself.
                if(ProductConfig.OldNames.Count > 0)
                {
                    sProductTag = ProductConfig.OldNames[0];
                }
            }
            catch (InstallerApiException)
            {
                // Installer API errors pass through unchanged, while every other failure is
                // wrapped with the file name, logged and thrown.
                throw;
            }
            catch (Exception ex)
            {
                Exception wrappedException = new Exception(
                    "Exception occurred while trying to load the product model from file " + productConfig +
                    ". Make sure the file exists and the xml is well formed and valid.", ex);
                SourceCodeLog.LogMsg(wrappedException, true);
                throw wrappedException;
            }

            // Only fills in an install type that is not already set. It chooses between two fixed
            // values by whether DatabaseFunctions.IsAzure accepts the host server connection
            // string.
            if (Config.VariableEmpty("[INSTALLTYPE]"))
            {
                if (DatabaseFunctions.IsAzure(Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]")))
                    Config.SetVariable("[INSTALLTYPE]", "APPIT");
                else
                    Config.SetVariable("[INSTALLTYPE]", "blackpearl");
            }

            // GetEntryAssembly returns null when the process entry point is not managed code, so
            // the assembly holding Global is used in that case.
            System.Resources.ResourceManager sCodeResource =
                new System.Resources.ResourceManager(ProductConfig.ResourceString,
                Assembly.GetEntryAssembly() ?? typeof(Global).Assembly);

            Language = new Language(sCodeResource);

            // The installed copy under InstallDir and ConfigDirectory is preferred; otherwise the
            // bare file name is tried, resolved against the current directory.
            string configFile = Path.Combine(Path.Combine(ProductConfig.InstallDir, ProductConfig.ConfigDirectory), "Configuration.Config");
            if (!File.Exists(configFile))
            {
                configFile = "Configuration.Config";
            }
            try
            {
                configDoc = new XmlDocument();
                configDoc.Load(configFile);
            }
            catch (Exception ex)
            {
                Exception wrappedException = new Exception(
                    "Exception occurred while trying to load the file " + configFile +
                    ". Make sure the file exists and the xml is well formed and valid.", ex);
                SourceCodeLog.LogMsg(wrappedException, true);
                throw wrappedException;
            }
        }
        #region Patching

        /// <summary>
        /// Decides patch mode from the folder attribute of the settings/setting element with key
        /// 'config' in the given product file. Each known folder value checks whether an installed
        /// product's name contains a fixed text, and records which product is being patched; the
        /// value "Patch" always means patching. Any other folder leaves PatchingProduct untouched
        /// and returns false. A missing file, element or attribute throws inside the try, is logged
        /// as a warning and also yields false.
        /// </summary>
        private static bool IsPatching(string productConfig)
        {
            bool isPatching = false;
            try
            {
                XmlDocument productConfigXml = new XmlDocument();
                productConfigXml.Load(productConfig);
                // XPath relative to the document element; a missing element gives null, and the
                // attribute read on the next line then throws, which the catch turns into a false
                // result.
                XmlNode node = productConfigXml.DocumentElement.SelectSingleNode("settings/setting[@key='config']");
                string processFolder = node.Attributes["folder"].Value;
                SC_Trace.Write("Folder: {0}", processFolder);
                switch (processFolder)
                {
                    case @"Setup":
                        // PatchingProduct is set for this folder value even when the
                        // installed-product check returns false.
                        isPatching = InstallChecker.IsProductInstalledfromNamePart(@"CALRELIO blackpearl Setup Manager 4.6.9");
                        PatchingProduct = ProductType.Blackpearl;
                        break;

                    case @"CALRELIO smartforms Setup":
                        isPatching = InstallChecker.IsProductInstalledfromNamePart(@"CALRELIO smartforms Setup Manager 4.6.9");
                        PatchingProduct = ProductType.Smartforms;
                        break;

                    case @"CALRELIO smartforms Control Pack Setup":
                        isPatching = InstallChecker.IsProductInstalledfromNamePart(@"CALRELIO smartforms Control Pack Setup 4.6.9");
                        PatchingProduct = ProductType.SmartformsControlPack;
                        break;

                    case @"CALRELIO for SharePoint 2013 Setup":
                        isPatching = InstallChecker.IsProductInstalledfromNamePart(@"CALRELIO Setup Manager for SharePoint 2013 (4.13350.1660.1)", false, true);
                        PatchingProduct = ProductType.SharePoint2013; 
                        break;

                    // No installed-product lookup here: a product file whose folder is "Patch" is
                    // always treated as a patch.
                    case @"Patch":
                        isPatching = true;
                        PatchingProduct = ProductType.Patch;
                        break;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.WriteWarning("Could not determine if the installer should be in patch mode: {0}", ex.ToString());
            }

            return isPatching;
        }

        /// <summary>
        /// Set only by the static constructor, so it reflects the product file choice made at type
        /// initialization.
        /// </summary>
        public static bool Patching { get; private set; }
        /// <summary>
        /// Recorded by IsPatching for the matched folder value; it keeps its default when no folder
        /// value matched.
        /// </summary>
        public static ProductType PatchingProduct { get; private set; }

        #endregion
        /// <summary>
        /// Parses the command line into the scenario handler that ScenarioHandler,
        /// GeneratingSilentFile and LogMsg read, so it must run before those. With the components
        /// switch present, the dialog list is built from the product's install type and UI type
        /// here, before any panel is shown.
        /// </summary>
        public static void Initialize(string[] sArgs)
        {
            _execScenarioHandler = new ExecScenarioHandler(sArgs);
            if (_execScenarioHandler.AppArgs != null && _execScenarioHandler.AppArgs.Switches.ContainsKey(AdditionalSwitch.Components))
            {
                //If the CLI Component switch is specified, we must ensure to have all the dialogs available at this point, to check component sections
                Config.GetDialogs((int) ProductConfig.InstallType, ProductConfig.UItype);
            }
        }

        /// <summary>
        /// Returns whatever Initialize created, or null before Initialize is called.
        /// </summary>
        public static ExecScenarioHandler ScenarioHandler
        {
            get
            {
                return _execScenarioHandler;
            }
        }

        public static bool SkipValidation
        {
            get { return _skipValidation; }
            set { _skipValidation = value; }
        }
        #region Windows Principal
        public static SC_Product.INSTALLTYPE CurrentInstallType
        {
            get { return _currentInstallType; }
            set { _currentInstallType = value; }
        }

        /// <summary>
        /// Built on first read and cached for the rest of the process; later changes to the
        /// thread's identity are not reflected.
        /// </summary>
        public static WindowsPrincipal CurrentWindowsPrincipal
        {
            get
            {
                if (_currentWindowsPrincipal == null)
                {
                    _currentWindowsPrincipal = GetCurrentWindowsPrincipal();
                }
                return _currentWindowsPrincipal;
            }
        }

        static private WindowsPrincipal _currentWindowsPrincipal = null;

        /// <summary>
        /// First sets the app domain's principal policy to Windows principals, then reads
        /// Thread.CurrentPrincipal, which under that policy is a WindowsPrincipal for the current
        /// identity. If either step throws, a principal is built directly from
        /// WindowsIdentity.GetCurrent. That happens, for example, when the current principal is
        /// already some other type and the cast fails. Errors from the fallback reach the caller.
        /// </summary>
        static private WindowsPrincipal GetCurrentWindowsPrincipal()
        {
            try
            {
                try
                {
                    AppDomain currentDomain = Thread.GetDomain();
                    // The policy applies to principals later created for threads in this app
                    // domain, not only to this call.
                    currentDomain.SetPrincipalPolicy(System.Security.Principal.PrincipalPolicy.WindowsPrincipal);

                    return (WindowsPrincipal)Thread.CurrentPrincipal;
                }
                catch
                {
                    // Fallback
                    WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
                    return new WindowsPrincipal(windowsIdentity);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #endregion

        #region Messages

        /// <summary>
        /// Every MsgBox overload ends in the eight-parameter form. This one shows an OK box with no
        /// title; because MessageBoxButtons.OK is passed, it gets the warning icon from the
        /// overload that chooses the icon.
        /// </summary>
        static public DialogResult MsgBox(Form fParent, string sMessage)
        {
            return MsgBox(fParent, string.Empty, sMessage, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Shows the message with the given icon type, no title, an OK button and normal width.
        /// </summary>
        static public DialogResult MsgBox(Form fParent, string sMessage, MsgBoxType type)
        {
            return MsgBox(fParent, sMessage, type, false);
        }

        /// <summary>
        /// Without an icon type, the choice is left to the overload that derives it from the
        /// buttons: OK gives a warning icon, anything else a question icon.
        /// </summary>
        static public DialogResult MsgBox(Form fParent, string sTitle, string sMessage, MessageBoxButtons mOpts)
        {
            return MsgBox(fParent, sTitle, sMessage, mOpts, false);
        }

        static public DialogResult MsgBox(Form fParent, string sTitle, string sMessage, MessageBoxButtons mOpts, bool bWide)
        {
            return MsgBox(fParent, sTitle, sMessage, mOpts, bWide, string.Empty);
        }

        static public DialogResult MsgBox(Form fParent, string sMessage, MsgBoxType type, bool bWide)
        {
            return MsgBox(fParent, string.Empty, sMessage, MessageBoxButtons.OK, type, bWide, string.Empty);
        }

        /// <summary>
        /// Passes no link text and no link target.
        /// </summary>
        static public DialogResult MsgBox(Form fParent, string sTitle, string sMessage, MessageBoxButtons mOpts, MsgBoxType mType)
        {
            return MsgBox(fParent, sTitle, sMessage, mOpts, mType, false, string.Empty, null);
        }
        static public DialogResult MsgBox(Form fParent, string sTitle, string sMessage, MessageBoxButtons mOpts, MsgBoxType mType, bool bWide)
        {
            return MsgBox(fParent, sTitle, sMessage, mOpts, mType, bWide, string.Empty, null);
        }

        /// <summary>
        /// Pauses the busy popup, logs the message, then builds and positions the box. It sets the
        /// icon, buttons, texts and optional link, shows the box modally and logs the button
        /// chosen. The busy popup is shown again only if this call paused it. The result is
        /// whatever the box form returns.
        /// </summary>
        static public DialogResult MsgBox(Form fParent, string sTitle, string sMessage, MessageBoxButtons mOpts, MsgBoxType mType, bool bWide, string linkText, LinkLabel.Link linkData = null)
        {
            // Bring back busy and then stop it after the message box closes
            bool bKick = false;
            // The busy popup is only paused and restored when a parent form is given, since
            // StopBusy and ShowBusy are both called with that form.
            if (fParent != null && Global_Setup.BusyPopupShowing)
            {
                bKick = true;
                Global_Setup.StopBusy(fParent, 0);
            }

            SourceCodeLog.LogMsg("Messagebox Shown", sMessage , SourceCodeLog.MSG_ID.Debug);
            MsgBox oFMsg = new MsgBox();
            oFMsg.Wide = bWide;
            oFMsg.TopMost = true;
            if (fParent != null)
            {
                // Centers the box over the parent using integer division. A parent at Top 100 and
                // 600 high with a 200-high box gives 100 + (600 - 200) / 2 = 300. A box larger
                // than its parent ends up above or left of the parent's edge.
                oFMsg.Top = fParent.Top + ((fParent.Height - oFMsg.Height) / 2);
                oFMsg.Left = fParent.Left + ((fParent.Width - oFMsg.Width) / 2);
            }
            else
            {
                // Without a parent, the form positions itself in the center of the screen.
                oFMsg.StartPosition = FormStartPosition.CenterScreen;
            }
            // Question and Info share one image; a type not listed keeps whatever image the form
            // was designed with.
            switch (mType)
            {
                case MsgBoxType.Question:
                case MsgBoxType.Info:
                    oFMsg.pbImage.Image = Properties.Resources.InfoQuestion64;

                    break;
                case MsgBoxType.Warning:
                    oFMsg.pbImage.Image = Properties.Resources.Warning64x64;

                    break;
                case MsgBoxType.Failure:
                    oFMsg.pbImage.Image = Properties.Resources.decline48x48;

                    break;
                case MsgBoxType.Success:
                    oFMsg.pbImage.Image = Properties.Resources.Approve64;

                    break;
            }

            // Only OK shows the OK button. Every other button choice, including ones with a cancel
            // option, hides OK and relies on the form's yes and no buttons.
            if (mOpts == MessageBoxButtons.OK)
            {
                oFMsg.btnYes.Visible = false;
                oFMsg.btnNo.Visible = false;
            }
            else
            {
                oFMsg.btnOKl.Visible = false;
            }
            oFMsg.lblMessage.Text = sMessage;
            // The title is shown exactly as passed; GetHeading is not applied here, so an empty
            // title stays empty.
            oFMsg.lblTitle.Text = sTitle;

            // A link target takes precedence; with only link text, the label is shown but no link
            // entry is added to it here.
            if (linkData != null)
            {
                oFMsg.lnklblLink.Text = linkText;
                oFMsg.lnklblLink.Links.Add(linkData);
                oFMsg.lnklblLink.Visible = true;
                oFMsg.AlignLinkLabel();
            }
            else if (!string.IsNullOrEmpty(linkText))
            {
                oFMsg.lnklblLink.Text = linkText;
                oFMsg.lnklblLink.Visible = true;
                oFMsg.AlignLinkLabel();
            }

            DialogResult result = oFMsg.ShowDialog(fParent);
            // Logged after the earlier "Messagebox Shown" entry, so the log pairs each message
            // with the answer given.
            SourceCodeLog.LogMsg("Messagebox", result.ToString() + " selected", SourceCodeLog.MSG_ID.Debug);

            // Restored only when this call paused it, which leaves callers without a busy popup
            // unaffected.
            if (bKick)
            {
                Global_Setup.ShowBusy(fParent, true);
            }

            return result;
        }

        /// <summary>
        /// Picks the icon from the buttons: an OK-only box gets the warning icon, and any other
        /// button set gets the question icon.
        /// </summary>
        static public DialogResult MsgBox(Form fParent, string sTitle, string sMessage, MessageBoxButtons mOpts, bool bWide, string link)
        {
            if (mOpts == MessageBoxButtons.OK)
            {
                return MsgBox(fParent, sTitle, sMessage, mOpts, MsgBoxType.Warning, bWide, link);
            }

            return MsgBox(fParent, sTitle, sMessage, mOpts, MsgBoxType.Question, bWide, link);
        }

        /// <summary>
        /// Returns the title unchanged unless it is empty or whitespace. In that case the localized
        /// default heading for the box type is read from resources. A blank title with a type not
        /// listed is returned as it was, and a null title throws on Trim.
        /// </summary>
        static public string GetHeading(string title, MsgBoxType msgBoxType)
        {
            if (title.Trim().Equals(string.Empty))
            {
                switch (msgBoxType)
                {
                    case MsgBoxType.Failure:
                        return GetString("MSGBOX_FAILURE");

                    case MsgBoxType.Question:
                        return GetString("MSGBOX_QUESTION");

                    case MsgBoxType.Success:
                        return GetString("MSGBOX_SUCCESS");

                    case MsgBoxType.Warning:
                        return GetString("MSGBOX_WARNING");

                    case MsgBoxType.Info:
                        return GetString("MSGBOX_INFO");
                }
            }

            return title;
        }
#endregion

        #region Installer config Functions
        /// <summary>
        /// Resolves the help file and caches its path in sHelpFile. The resource name HELP is first
        /// tried as given, relative to the current directory, then under the Help folder of
        /// InstallDir. A PDF is opened by starting a browser process with a file URL whose fragment
        /// is sIndex; any other file goes through Help.ShowHelp. A file that cannot be found is
        /// only traced.
        /// </summary>
        static public void ShowHelp(Control c, string sIndex, string sSearchItem)
        {
            if (string.IsNullOrEmpty(sHelpFile))
            {
                sHelpFile = GetString("HELP");
            }
            // Also reached when sHelpFile was just read from resources, so a bare name not present
            // in the current directory is moved under InstallDir\Help.
            if (!File.Exists(sHelpFile))
            {
                sHelpFile = GetString("HELP");
                sHelpFile = Path.Combine(ProductConfig.InstallDir, "Help\\" + sHelpFile);
            }

            if (File.Exists(sHelpFile))
            {
                string helpDirectory = Path.GetDirectoryName(sHelpFile);
                // A bare file name has no directory part, so the current directory stands in for
                // the trace message.
                helpDirectory = string.IsNullOrEmpty(helpDirectory) ? Environment.CurrentDirectory : helpDirectory;
                string FileName = null;

                SC_Trace.Write("ShowHelp: Located the help file " + GetString("HELP") + " in " + helpDirectory);
                // Case-sensitive test: a name ending in ".PDF" takes the non-PDF path.
                if (sHelpFile.EndsWith(".pdf"))
                {
                    // The PDF name is chosen by SmartFormsLicense and ends with '#', so sIndex is
                    // appended as the URL fragment.
                    if (ProductConfig.SmartFormsLicense)
                    {
                        FileName = @"/CALRELIO smartforms ICG PDF.pdf#";
                    }
                    else
                    {
                        FileName = @"/CALRELIO for SharePoint ICG.pdf#";
                    }
                    SC_Trace.Write("PDF help");

                    string directory = helpDirectory.Replace("\\", "/");
                    Process IE = new System.Diagnostics.Process();
                    SC_Trace.Write("Directory: " + directory);
                    SC_Trace.Write("Index: " + sIndex);
                    IE.StartInfo.FileName = "iexplore.exe";
                    IE.StartInfo.Arguments = "file:///" + directory + FileName + sIndex;
                    IE.Start();
                    SC_Trace.Write(IE.StartInfo.Arguments.ToString());
                }
                else
                {
                    SC_Trace.Write("CHM help");
                    // The table of contents opens first with sSearchItem as its parameter; sIndex
                    // is used as the topic id in the follow-up call.
                    Help.ShowHelp(c, sHelpFile, HelpNavigator.TableOfContents, sSearchItem);
                    if (!sHelpFile.EndsWith(".html", StringComparison.OrdinalIgnoreCase)
                    || !sHelpFile.EndsWith(".htm", StringComparison.OrdinalIgnoreCase))
                    {
                        Help.ShowHelp(c, sHelpFile, HelpNavigator.TopicId, sIndex);
                    }
                }
            }
            else
            {
                SC_Trace.Write("ShowHelp", "Could not locate the help file " + GetString("HELP"));
            }
        }

        static public void ResetDialogs()
        {

        }
        /// <summary>
        /// Returns the configuration GUID for a given components index in the aconfigs ArrayList
        /// </summary>
        /// <returns>String</returns>
        static public string GetItemGuid(int iItem)
        {
            // Each aconfigs entry is an ArrayList. Its element 0 is a string array holding the
            // GUID at index 1, the description at 2 and the name at 3; its element 2 is the
            // component's assembly list. An index outside the list throws.
            ArrayList aItem = (ArrayList)aconfigs[iItem];
            string[] aConfigInfo = (string[])aItem[0];

            return aConfigInfo[1];
        }

        /// <summary>
        /// Searches aInstallItems, whose string-array entries use the same layout (GUID 1,
        /// description 2, name 3). The first exact, case-sensitive name match wins, and an empty
        /// string means no match.
        /// </summary>
        static public string GetItemGuid(string sName)
        {
            for (int x = 0; x < aInstallItems.Count; x++)
            {
                string[] item = (string[])aInstallItems[x];
                if (item[3] == sName)
                {
                    return item[1];
                }
            }

            return "";
        }
        /// <summary>
        /// Same linear search by name, returning the description; an unknown name gives an empty
        /// string.
        /// </summary>
        static public string GetItemDescFromName(string sName)
        {
            for (int x = 0; x < aInstallItems.Count; x++)
            {
                string[] item = (string[])aInstallItems[x];
                if (item[3] == sName)
                {
                    return item[2];
                }
            }

            return "";
        }
        /// <summary>
        /// Reverse lookup from description to name; the first match wins and no match gives an
        /// empty string.
        /// </summary>
        static public string GetItemNameFromDesc(string sDesc)
        {
            for (int x = 0; x < aInstallItems.Count; x++)
            {
                string[] item = (string[])aInstallItems[x];
                if (item[2] == sDesc)
                {
                    return item[3];
                }
            }

            return "";
        }

        /// <summary>
        /// Returns the configuration NAME for a given components index in the aconfigs ArrayList
        /// </summary>
        /// <returns>String</returns>
        static public string GetItemName(int iItem)
        {
            // Same aconfigs layout as GetItemGuid; the name sits at index 3 of the info array.
            ArrayList aItem = (ArrayList)aconfigs[iItem];
            string[] aConfigInfo = (string[])aItem[0];

            return aConfigInfo[3];
        }

        /// <summary>
        /// Returns the configuration DESCRIPTION for a given components index in the aconfigs ArrayList
        /// </summary>
        /// <returns>String</returns>
        static public string GetItemDesc(int iItem)
        {
            // Same aconfigs layout; the description sits at index 2 of the info array.
            ArrayList aItem = (ArrayList)aconfigs[iItem];
            string[] aConfigInfo = (string[])aItem[0];

            return aConfigInfo[2];
        }

        /// <summary>
        /// aSelectedItems entries are ArrayLists holding the checked state at index 0 and the
        /// component description at index 1, so the name is first mapped to its description through
        /// aInstallItems. An unknown name maps to an empty description, which can match an entry
        /// whose description is empty. If nothing matches, the result is false.
        /// </summary>
        static public bool IsSelectedComponent(string sName)
        {
            for (int x = 0; x < aSelectedItems.Count; x++)
            {
                ArrayList item = (ArrayList)aSelectedItems[x];
                if ((string)item[1] == Global.GetItemDescFromName(sName))
                {
                    return (bool)item[0];
                }
            }

            return false;
        }

        /// <summary>
        /// Searches all computers in the current user's domain and shows the large-list warning,
        /// going through the name-part overload with an empty name part.
        /// </summary>
        public static ArrayList GetNetworkComputers()
        {
            return GetNetworkComputers(string.Empty, true);
        }
        public static ArrayList GetNetworkComputers(string sNamePart)
        {
            return GetNetworkComputers(sNamePart, Environment.UserDomainName, true);
        }
        public static ArrayList GetNetworkComputers(string sNamePart, bool bShowLargeListError)
        {
            return GetNetworkComputers(sNamePart, Environment.UserDomainName, bShowLargeListError);
        }
        public static ArrayList GetNetworkComputers(string sNamePart, string sDomain, bool bShowLargeListError)
        {
            ArrayList rList = new ArrayList();
            try
            {
                DirectoryEntry entry = new DirectoryEntry("LDAP://" + sDomain);
                DirectorySearcher mySearcher = new DirectorySearcher(entry);

                // "ab" searches cn=*ab* on the server; "a" or "" fetches all computers and relies
                // on the client-side filter below.
                if (sNamePart.Length > 1)
                {
                    mySearcher.Filter = @"(&(objectClass=Computer)(cn=*" + sNamePart + "*))";
                }
                else
                {
                    mySearcher.Filter = @"(&(objectClass=Computer))";
                }
                SearchResultCollection results = mySearcher.FindAll();
                int i = 0;

                foreach (SearchResult result in results)
                {
                    i++;
                    string sItem = result.Properties["cn"][0].ToString();

                    // Case-insensitive filter; with a one-character name part this is the only
                    // filtering done.
                    if (sItem.ToLower().Contains(sNamePart.ToLower()))
                    {
                        rList.Add(sItem);
                    }
                }
                // The count includes entries dropped by the filter above, so it reflects how many
                // objects the directory returned. Above 999, LARGESEARCH is shown unless the
                // caller turned the warning off.
                if (i > 999)
                {
                    if (bShowLargeListError)
                    {
                        MsgBox(null, GetString("LARGESEARCH"));
                    }
                }
            }
            catch (Exception error)
            {
                throw new Exception("GetNetworkComputers threw and exception", error);
            }
            return rList;
        }

        static public string GetUserSID(string sUsername, string sPassword)
        {
            string[] aUserArry = sUsername.Split(new string[] { "\\" }, StringSplitOptions.None);
            string sPass = Encryption.Decrypt(sPassword).Substring(8);

            if (aUserArry.Length == 2)
            {
                return GetUserSID(aUserArry[1], sPass, aUserArry[0]);
            }
            else if (aUserArry.Length == 1)
            {
                return GetUserSID(sUsername, sPass, Environment.UserDomainName);
            }
            return "";
        }

        private static string GetUserSID(string sUsername, string sPassword, string sDomain)
        {
            DirectoryEntry de = null;
            try
            {
                de = new DirectoryEntry("LDAP://" + sDomain, sUsername, sPassword);
                return ConvertByteToStringSid((Byte[])de.Properties["objectSid"].Value);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Formats a binary SID in its standard layout. Byte 0 is the revision, byte 1 the
        /// sub-authority count, bytes 2 to 7 the big-endian identifier authority, followed by
        /// four-byte little-endian sub-authorities. For bytes 01 05 00 00 00 00 00 05 15 00 00 00
        /// the text starts "S-1-5-21". A truncated array throws and yields an empty string.
        /// </summary>
        static private string ConvertByteToStringSid(Byte[] sidBytes)
        {
            Int16 iSubAuthorityCount = 0;
            StringBuilder strSid = new StringBuilder();
            strSid.Append("S-");
            try
            {
                strSid.Append(sidBytes[0].ToString());
                iSubAuthorityCount = Convert.ToInt16(sidBytes[1]);
                string strIdAuthority;
                long iIdAuthority;
                if (sidBytes[2] != 0 || sidBytes[3] != 0)
                {
                    strIdAuthority = String.Format("0x{0:2x}{1:2x}{2:2x}{3:2x}{4:2x}{5:2x}", (Int16)sidBytes[2], (Int16)sidBytes[3], (Int16)sidBytes[4], (Int16)sidBytes[5], (Int16)sidBytes[6], (Int16)sidBytes[7]);
                    strSid.Append("-");
                    strSid.Append(strIdAuthority);
                }
                else
                {
                    // Only the low four authority bytes are combined here, which suffices because
                    // bytes 2 and 3 are zero on this branch; an authority of 5 appends "-5".
                    iIdAuthority = (Int64)(sidBytes[7] + (sidBytes[6] << 8) + (sidBytes[5] << 16) + (sidBytes[4] << 24));
                    strSid.Append("-");
                    strSid.Append(iIdAuthority.ToString());
                }
                int iSubAuthoritiesAdded = 0;
                // Add SubAuthorities by looping through the remaining 8-bit segments, 4 at a time
                for (int i = 0; i < iSubAuthorityCount; i++)
                {
                    // Sub-authority i starts at byte 8 + 4 * i: the first at 8, the second at 12,
                    // and so on up to the count read from byte 1.
                    iSubAuthoritiesAdded = 8 + (i * 4);
                    // BitConverter reads in the machine's byte order, which matches the SID's
                    // little-endian sub-authorities on little-endian hardware.
                    UInt32 intSubAuth = BitConverter.ToUInt32(sidBytes, iSubAuthoritiesAdded);
                    strSid.Append("-");
                    strSid.Append(intSubAuth.ToString());
                }
            }
            catch
            {
                return string.Empty;
            }
            return strSid.ToString();
        }

        /// <summary>
        /// Searches sDomain for person user objects whose account name contains the text after the
        /// last backslash of sUsername, ignoring case. Text longer than one character is also sent
        /// as a cn wildcard, and account names containing '$' are dropped. Each hit is returned as
        /// "sDomain\name". Over 999 directory results shows the LARGESEARCH warning. Errors are
        /// logged and whatever was collected so far is returned.
        /// </summary>
        static public ArrayList GetUsers(string sDomain, string sUsername)
        {
            ArrayList aNetworkUsers = new ArrayList();
            try
            {
                DirectoryEntry entry = new DirectoryEntry("LDAP://" + sDomain);
                string[] as_account = sUsername.Split('\\');
                DirectorySearcher mySearcher = new DirectorySearcher(entry);
                // Only the text after the last backslash is searched for, so "CORP\jo" searches
                // "jo" and a one-character remainder fetches all users.
                if ((as_account[as_account.Length - 1]).Length > 1)
                {
                    mySearcher.Filter = @"(&(objectClass=user)(objectCategory=person)(cn=*" + as_account[as_account.Length - 1] + "*))";
                }
                else
                {
                    mySearcher.Filter = @"(&(objectClass=user)(objectCategory=person))";
                }
                mySearcher.PropertiesToLoad.Add("SAMAccountName");
                SearchResultCollection results = mySearcher.FindAll();
                int i = 0;
                foreach (SearchResult result in results)
                {
                    i++;
                    // Entries without an account name are skipped but still counted toward the 999
                    // limit.
                    if (result.Properties["SAMAccountName"].Count > 0)
                    {
                        string sItem = result.Properties["SAMAccountName"][0].ToString();

                        if (sItem.ToLower().Contains(as_account[as_account.Length - 1].ToLower()) && !sItem.Contains("$"))
                        {
                            aNetworkUsers.Add(sDomain + "\\" + sItem);
                        }
                    }
                }
                SourceCodeLog.LogMsg("Global.cs", i.ToString() + " users found containing " + as_account[as_account.Length - 1], SourceCodeLog.MSG_ID.Debug);
                if (i > 999)
                {
                    MsgBox(null, Global.GetString("LARGESEARCH"));
                }
                return aNetworkUsers;
            }
            catch (Exception error)
            {
                SourceCodeLog.LogMsg("Global.cs", "Error getting user list containing " + sUsername + "[" + error.Message + "]", SourceCodeLog.MSG_ID.Debug);
                return aNetworkUsers;
            }
        }

        #region Local helper functions
        /// <summary>
        /// All language strings should be retrieved from the resource file store.
        /// </summary>
        static public string GetString(string sLanguageVariable)
        {
            // Needs Language from the static constructor; ResourceManager.GetString returns null
            // for a key not in the resources.
            return Language.Resource.GetString(sLanguageVariable);
        }

        /// <summary>
        /// Returns element 2 of the first aconfigs entry whose name, at index 3 of its info array,
        /// equals the component name exactly, or null when none does.
        /// </summary>
        static public ArrayList aComponentAssemblies(string sComponentName)
        {
            for (int x = 0; x < aconfigs.Count; x++)
            {
                ArrayList aConfigInfoAndAssemblies = (ArrayList)aconfigs[x];
                string[] aConfigInfo = (string[])aConfigInfoAndAssemblies[0];
                if (aConfigInfo[3] == sComponentName)
                {
                    return (ArrayList)aConfigInfoAndAssemblies[2];
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Passes through SysInfo.Net4 on every read; nothing is cached here.
        /// </summary>
        static public bool Net4
        {
            get
            {
                return SysInfo.Net4;
            }
        }

        /// <summary>
        /// Loads the dialog list when either aDialogs or aAssemblies is empty, then finds the entry
        /// whose form has the same type as the current one and returns the form after it. Matching
        /// is by type, not instance. If the scan reaches the last entry without an earlier match,
        /// the application is told to exit and null is returned; this happens whether the current
        /// dialog is last or not listed. With dialogs A, B, C, passing A gives B and passing C
        /// exits.
        /// </summary>
        static public Form GetNextDialog(Form fCurrentDialog)
        {
            if (aDialogs.Count == 0 || aAssemblies.Count == 0)
            {
                Config.GetDialogs();
                Config.SetDialogs();
            }
            for (int x = 0; x < aDialogs.Count; x++)
            {
                if (x == (aDialogs.Count - 1))
                {
                    System.Windows.Forms.Application.Exit();
                    return null;
                }
                else
                {
                    ArrayList aCurrentDialogItem = (ArrayList)aDialogs[x];
                    ArrayList aNextDialogItem = (ArrayList)aDialogs[x + 1];
                    Form fCurrentDialogAtIndex = (Form)aCurrentDialogItem[1];
                    Form fNextDialogAtIndex = (Form)aNextDialogItem[1];
                    if (fCurrentDialog.GetType() == fCurrentDialogAtIndex.GetType())
                    {
                        return fNextDialogAtIndex;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Panel version of the same forward walk. Each aDialogs entry holds its panel at index 1,
        /// and reaching the last entry calls Application.Exit and returns null.
        /// </summary>
        static public BasePanel GetNextDialog(BasePanel fCurrentPanel)
        {
            if (aDialogs.Count == 0 || aAssemblies.Count == 0)
            {
                Config.GetDialogs();
                Config.SetDialogs();
            }
            for (int x = 0; x < aDialogs.Count; x++)
            {
                if (x == (aDialogs.Count - 1))
                {
                    System.Windows.Forms.Application.Exit();
                    return null;
                }
                else
                {
                    ArrayList aCurrentDialogItem = (ArrayList)aDialogs[x];
                    ArrayList aNextDialogItem = (ArrayList)aDialogs[x + 1];

                    BasePanel bpCurrentPanel = (BasePanel)aCurrentDialogItem[1];
                    BasePanel bpNextPanel = (BasePanel)aNextDialogItem[1];
                    if (fCurrentPanel.GetType() == bpCurrentPanel.GetType())
                    {
                        return bpNextPanel;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks from the second entry and returns the entry before the one whose type matches. The
        /// first dialog or an unlisted one gives null, and unlike the forward walk this never
        /// exits.
        /// </summary>
        static public Form GetPrevDialog(Form fCurrentDialog)
        {
            if (aDialogs.Count == 0 || aAssemblies.Count == 0)
            {
                Config.GetDialogs();
                Config.SetDialogs();
            }
            for (int x = 1; x < aDialogs.Count; x++)
            {
                ArrayList aCurrentDialogItem = (ArrayList)aDialogs[x];
                ArrayList aNextDialogItem = (ArrayList)aDialogs[x - 1];
                Form fCurrentDialogAtIndex = (Form)aCurrentDialogItem[1];
                Form fNextDialogAtIndex = new Form();
                fNextDialogAtIndex = (Form)aNextDialogItem[1];

                if (fCurrentDialog.GetType() == fCurrentDialogAtIndex.GetType())
                {
                    return fNextDialogAtIndex;
                }
            }
            return null;
        }

        /// <summary>
        /// Panel version of the backward walk; null for the first panel or an unlisted type.
        /// </summary>
        static public BasePanel GetPrevDialog(BasePanel fCurrentPanel)
        {
            if (aDialogs.Count == 0 || aAssemblies.Count == 0)
            {
                Config.GetDialogs();
                Config.SetDialogs();
            }
            for (int x = 1; x < aDialogs.Count; x++)
            {
                ArrayList aCurrentDialogItem = (ArrayList)aDialogs[x];
                ArrayList aNextDialogItem = (ArrayList)aDialogs[x - 1];
                BasePanel bpCurrentPanel = (BasePanel)aCurrentDialogItem[1];
                BasePanel bpNextPanel = (BasePanel)aNextDialogItem[1];
                if (fCurrentPanel.GetType() == bpCurrentPanel.GetType())
                {
                    return bpNextPanel;
                }
            }
            return null;
        }

        /// <summary>
        /// Measures the control's text with a Graphics built from its background image and adds the
        /// padding. When that fails, for instance with no background image, the current width is
        /// used. The result is raised to iMinWidth and then capped at 150, so the cap wins when
        /// iMinWidth exceeds it. Text 90 wide with padding 20 and minimum 75 gives 110; text 200
        /// wide gives 150.
        /// </summary>
        static public int ReSizeControl(System.Windows.Forms.Control c, int iPadding, int iMinWidth)
        {
            int iWidth = 23;
            try
            {
                System.Drawing.Graphics oGraph = System.Drawing.Graphics.FromImage(c.BackgroundImage);
                iWidth = Convert.ToInt32(oGraph.MeasureString(c.Text, c.Font).Width) + iPadding;
            }
            catch
            {
                iWidth = c.Width;
            }

            if (iWidth < iMinWidth)
            {
                iWidth = iMinWidth;
            }

            if (iWidth > 150)
            {
                iWidth = 150;
            }

            return iWidth;
        }

        /// <summary>
        /// Only affects panels already cached in DialogList; an unknown name is ignored.
        /// </summary>
        static public void SetUILevel(string sPanelName, SourceCode.Install.Common.UILEVEL iDialogLevelIndex)
        {
            // get panel by name from dictionary
            BasePanel oPanel;

            if (DialogList.TryGetValue(sPanelName, out oPanel))
            {
                oPanel.DialogLevel = iDialogLevelIndex;
            }
        }

        /// <summary>
        /// Returns the cached panel or null; it never creates one.
        /// </summary>
        static public BasePanel GetPanel(string sPanelName)
        {
            // get panel by name from dictionary
            BasePanel oPanel;

            if (DialogList.TryGetValue(sPanelName, out oPanel))
            {
                return oPanel;
            }

            return oPanel;
        }

        /// <summary>
        /// Returns the cached panel unless the main form's active panel index is below the panel's
        /// CurrentIndex and the requested level differs. In that case the cached panel is disposed
        /// and removed so a fresh one is built. Unknown names throw. A new panel gets the requested
        /// level and DialogShown false, while a cached one is returned with its existing level.
        /// Several names build the same panel type, but each name keeps its own instance.
        /// </summary>
        static public BasePanel GetPanel(string sPanelName, SourceCode.Install.Common.UILEVEL iDialogLevelIndex)
        {
            // get panel by name from dictionary
            BasePanel oPanel;

            if (DialogList.TryGetValue(sPanelName, out oPanel))
            {
                // Only a panel not yet reached in the wizard is rebuilt for a new level; panels at
                // or behind the active index are returned as they are.
                if(Config.MainForm != null && ((Main)Config.MainForm)._activePanelIndex < oPanel.CurrentIndex &&
                    oPanel.DialogLevel != iDialogLevelIndex)
                {
                    oPanel.Dispose();
                    DialogList.Remove(sPanelName);
                }
                else
                    return oPanel;
            }

            SourceCode.Install.Common.Classes.SC_Trace.Write("Getting panel " + sPanelName);
            // or find correct one and add it
            switch (sPanelName)
            {
                // Each case adds the panel under the same key it matched, so the lookup after the
                // switch finds it. A name with no case adds nothing and ends in the exception
                // below.
                case "WELCOME":
                    {
                        DialogList.Add("WELCOME", new WelcomePanel());
                        break;
                    }

                case "MAINTENANCE":
                    {
                        DialogList.Add("MAINTENANCE", new MaintenancePanel());
                        break;
                    }

                case "VERSIONCHECK":
                    {
                        DialogList.Add("VERSIONCHECK", new VersionPanel());
                        break;
                    }

                case "EULA":
                    {
                        DialogList.Add("EULA", new AgreementPanel());
                        break;
                    }

                case "DESTINATIONONLY":
                    {
                        DialogList.Add("DESTINATIONONLY", new DestinationPanel());
                        break;
                    }

                case "DESTINATION":
                    {
                        DialogList.Add("DESTINATION", new DestinationPanel());
                        break;
                    }

                case "POINTLICENSE":
                    {
                        DialogList.Add("POINTLICENSE", new LicensePanel());
                        break;
                    }

                case "PTA":
                    {
                        DialogList.Add("PTA", new PTA());
                        break;
                    }

                case "UPGRADES":
                    {
                        DialogList.Add("UPGRADES", new ConfigListPanel());
                        break;
                    }

                case "COMPONENTS":
                    {
                        DialogList.Add("COMPONENTS", new ComponentsPanel());
                        break;
                    }

                case "CLIENT":
                    {
                        DialogList.Add("CLIENT", new ClientComponentPanel());
                        break;
                    }

                case "FARM":
                    {
                        DialogList.Add("FARM", new ConfigFarmPanel());
                        break;
                    }
                case "HOSTSERVERDATABASE":
                    {
                        DialogList.Add("HOSTSERVERDATABASE", new ConfigDbPanel());
                        break;
                    }   
                case "EXCHANGE":
                    {
                        DialogList.Add("EXCHANGE", new Exchange());
                        break;
                    }
                case "EXCHANGECONFIG":
                    {
                        DialogList.Add("EXCHANGECONFIG", new ExchangeServerConfiguration());
                        break;
                    }
                case "CRM":
                    {
                        DialogList.Add("CRM", new CRM());
                        break;
                    }

                case "INCOMINGMAIL":
                    {
                        DialogList.Add("INCOMINGMAIL", new IncomingMailPanel());
                        break;
                    }

                case "HOSTSERVERPORTS":
                    {
                        DialogList.Add("HOSTSERVERPORTS", new HostServerPanel());
                        break;
                    }

                case "HOSTSERVER":
                    {
                        DialogList.Add("HOSTSERVER", new HostServerPanel());
                        break;
                    }

                case "SERVERRWS":
                    {
                        DialogList.Add("SERVERRWS", new WebsitePanel());
                        break;
                    }

                case "RWS":
                    {
                        DialogList.Add("RWS", new WebsitePanel());
                        break;
                    }

                case "APPPOOL":
                    {
                        DialogList.Add("APPPOOL", new AppPool());
                        break;
                    }

                case "SERVERWORKSPACE":
                    {
                        DialogList.Add("SERVERWORKSPACE", new WebsitePanel());
                        break;
                    }

                case "WORKSPACE":
                    {
                        DialogList.Add("WORKSPACE", new WebsitePanel());
                        break;
                    }

                case "MAILSERVER":
                    {
                        DialogList.Add("MAILSERVER", new SmtpServer());
                        break;
                    }

                case "REPORTS":
                    {
                        DialogList.Add("REPORTS", new ReportSvcPanel());
                        break;
                    }

                case "DATABASECONFIG":
                    {
                        DialogList.Add("DATABASECONFIG", new AdvancedSqlPanel());
                        break;
                    }

                case "ADUSER":
                    {
                        DialogList.Add("ADUSER", new UserPanel());
                        break;
                    }

                case "SQLSCREEN":
                    {
                        DialogList.Add("SQLSCREEN", new SQLSvrPanel());
                        break;
                    }

                case "REPORTSITE":
                    {
                        DialogList.Add("REPORTSITE", new ReportSvcPanel());
                        break;
                    }

                case "MOSSREPORTS":
                    {
                        DialogList.Add("MOSSREPORTS", new ReportSvcPanel());
                        break;
                    }

                case "SUMMARY":
                    {
                        DialogList.Add("SUMMARY", new SummaryPanel());
                        break;
                    }

                case "ACTION":
                    {
                        DialogList.Add("ACTION", new Actions());
                        break;
                    }

                case "SETUPPROGRESS":
                    {
                        DialogList.Add("SETUPPROGRESS", new InstallProgressPanel());
                        break;
                    }

                case "CONFIGPROGRESS":
                    {
                        DialogList.Add("CONFIGPROGRESS", new ConfigProgressPanel());
                        break;
                    }
                case "SF_APPPOOL":
                    {
                        DialogList.Add("SF_APPPOOL", new SmartFormsAppPool());
                        break;
                    }

                case "SF_WEBSITE":
                    {
                        DialogList.Add("SF_WEBSITE", new SmartFormsWebsitePanel());
                        break;
                    }

                case "SF_RUNTIMESITE":
                    {
                        DialogList.Add("SF_RUNTIMESITE", new FormsRuntimeWebsite());
                        break;
                    }

                case "SF_RUNTIMEAPPPOOL":
                    {
                        DialogList.Add("SF_RUNTIMEAPPPOOL", new FormsRuntimeAppPool());
                        break;
                    }

                case "SPINTEGRATION":
                    {
                        DialogList.Add("SPINTEGRATION", new SPIntegration());
                        break;
                    }

                case "SPAPPDEPLOYMENT":
                    {
                        DialogList.Add("SPAPPDEPLOYMENT", new SPAppDeployment());
                        break;
                    }

                case "FINISH":
                    {
                        DialogList.Add("FINISH", new FinishedPanel());
                        break;
                    }

                case "CMD":
                    {
                        DialogList.Add("CMD", new CommandConsole());
                        break;
                    }

                case "METADATADOCURL":
                    {
                        DialogList.Add("METADATADOCURL", new MetaDataDocUrlPanel());
                        break;
                    }

                case "PATCH":
                    {
                        DialogList.Add("PATCH", new PatchPanel());
                        break;
                    }
                case "FIRSTPANEL":
                    {
                        DialogList.Add("FIRSTPANEL", new FirstPanel());
                        break;
                    }
                case "WORKERPANEL":
                    {
                        DialogList.Add("WORKERPANEL", new WorkerPanel());
                        break;
                    }
                case "LASTPANEL":
                    {
                        DialogList.Add("LASTPANEL", new LastPanel());
                        break;
                    }
            }

            // Only reached for a new or rebuilt panel, so only those get their level set and
            // DialogShown reset.
            if (DialogList.TryGetValue(sPanelName, out oPanel))
            {
                oPanel.DialogLevel = iDialogLevelIndex;
                oPanel.DialogShown = false;
                return oPanel;
            }
            else
            {
                throw new Exception("Error retrieving dialog: " + sPanelName);
            }
        }
        /// <summary>
        /// Writes a string value under HKLM, keeping the existing value's registry kind when
        /// possible. If the value does not exist or cannot be written with that kind, it is written
        /// with the default kind for a string. If the key is absent, OpenSubKey returns null and
        /// both writes throw. The outer handler then creates the key and writes the value there.
        /// Errors from that last attempt reach the caller.
        /// </summary>
        static public void WriteLocalMachine(string strPath, string sKey, string sValue)
        {
            try
            {
                RegistryKey key;
                key = Registry.LocalMachine.OpenSubKey(strPath, true);
                try
                {
                    key.SetValue(sKey, sValue, key.GetValueKind(sKey));
                }
                catch
                {
                    key.SetValue(sKey, sValue);
                }

            }
            catch
            {
                RegistryKey key;
                key = Registry.LocalMachine.CreateSubKey(strPath);
                key.SetValue(sKey, sValue);
            }
        }

        /// <summary>
        /// Returns the value's ToString form, or an empty string when the key or value is absent or
        /// the read fails; failures are only logged at debug level.
        /// </summary>
        static public string ReadLocalMachine(string strPath, string sKey)
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(strPath);
                if (rk != null)
                {
                    Object o = rk.GetValue(sKey);
                    if (o != null)
                    {
                        return o.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("ReadLocalMachine()", "HKLM read error: " + ex.Message, SourceCodeLog.MSG_ID.Debug);
            }
            return string.Empty;
        }

        /// <summary>
        /// CreateSubKey opens the key if it already exists, so an existing value is overwritten;
        /// any failure is wrapped and thrown.
        /// </summary>
        static public void WriteClassesRoot(string strPath, string sKey, string sValue)
        {
            try
            {
                RegistryKey key;
                // Create the new subkey with write access.
                key = Registry.ClassesRoot.CreateSubKey(strPath);
                key.SetValue(sKey, sValue);
            }
            catch (Exception error)
            {
                throw new Exception("HKCR write error:", error);
            }
        }

        /// <summary>
        /// Deletes the key and all its subkeys only when it exists. An absent key is silently
        /// ignored, while other failures are wrapped and thrown.
        /// </summary>
        static public void DeleteClassesRoot(string strPath)
        {
            try
            {
                RegistryKey rk = Registry.ClassesRoot.OpenSubKey(strPath);
                if (rk != null)
                {
                    Registry.ClassesRoot.DeleteSubKeyTree(strPath);
                }
            }
            catch (Exception error)
            {
                throw new Exception("HKCR delete error:", error);
            }
        }
        /// <summary>
        /// Same existence check and recursive delete for a key under HKLM.
        /// </summary>
        static public void DeleteLocalMachineTree(string strPath)
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(strPath);
                if (rk != null)
                {
                    Registry.LocalMachine.DeleteSubKeyTree(strPath);
                }
            }
            catch (Exception error)
            {
                throw new Exception("HKLM delete tree error:", error);
            }
        }
        /// <summary>
        /// Removes one value; an absent key or value throws inside the try and is only logged.
        /// </summary>
        static public void DeleteLocalMachine(string strPath, string strValue)
        {
            try
            {
                RegistryKey key;
                key = Registry.LocalMachine.OpenSubKey(strPath, true);
                key.DeleteValue(strValue);
            }
            catch (Exception error)
            {
                SourceCodeLog.LogMsg("ReadLocalMachine()", "HKLM delete error: " + error.Message, SourceCodeLog.MSG_ID.Debug);
            }
        }

        /// <summary>
        /// Deletes every subkey of strPath except those whose names exactly match an entry in
        /// excludeKeys, compared case-sensitively. If no excluded subkey was present, the whole key
        /// is removed. Otherwise the key and its excluded subkeys stay, and all values directly on
        /// the key are deleted. For subkeys A, B, C with B excluded, A and C are removed and the
        /// key keeps only B. An absent key does nothing.
        /// </summary>
        static public void DeleteLocalMachine(string strPath, string[] excludeKeys)
        {
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(strPath, RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (key != null)
                {
                    bool isExist = false;
                    foreach (string keyName in key.GetSubKeyNames())
                    {
                        bool SkipIt = false;
                        foreach (string s in excludeKeys)
                        {
                            if (keyName.Equals(s))
                            {
                                SkipIt = true;
                                break;
                            }
                        }

                        if (!SkipIt)
                        {
                            key.DeleteSubKeyTree(keyName);
                        }
                        else
                        {
                            isExist = true;
                        }
                    }
                    if (!isExist)
                    {
                        Registry.LocalMachine.DeleteSubKeyTree(strPath);
                    }
                    else
                    {
                        //delete all values
                        string[] Values = key.GetValueNames();
                        foreach (string value in Values)
                        {
                            key.DeleteValue(value);
                        }
                    }

                }
            }
            catch (Exception error)
            {
                throw new Exception("HKCR delete error:", error);
            }
        }

        /// <summary>
        /// Sends a GET with the process's default credentials and returns true only for a 200
        /// response. Error statuses, which GetResponse raises as WebException, other success codes,
        /// unreachable hosts and malformed URLs all return false.
        /// </summary>
        static public bool validateURL(string sUrl)
        {
            StringBuilder result = new StringBuilder();
            try
            {
                HttpWebRequest req = HttpWebRequest.Create(sUrl) as HttpWebRequest;
                req.UseDefaultCredentials = true;
                HttpWebResponse resp = null;
                try
                {
                    resp = req.GetResponse() as HttpWebResponse;
                }
                catch (WebException)
                {
                    return false;
                }
                if (resp.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Runs all three checks.
        /// </summary>
        static public string CheckRunningProcesses()
        {
            return CheckRunningProcesses(true, true, true);
        }

        /// <summary>
        /// Builds a text list of running items. Server processes are checked when bConsole is set
        /// and server services when bServer is set. The development environment is checked when
        /// bStudio is set and the designer component is selected. The first entry is preceded by
        /// two line breaks and later ones by one, so the text can be appended to a message. An
        /// empty string means nothing was found, and each check swallows its own errors.
        /// </summary>
        static public string CheckRunningProcesses(bool bStudio, bool bServer, bool bConsole)
        {
            if (!bStudio && !bServer && !bConsole)
            {
                //No checks were requested... Return
                return "";
            }

            string bRet = string.Empty;
            bool bServerRunning = false;
            if (bConsole)
            {
                try
                {
                    Process[] procs = Process.GetProcessesByName("K2BlackPearlServer", Environment.MachineName);
                    // The server is listed at most once: once either process name or a service is
                    // found, bServerRunning skips the remaining server checks.
                    if (procs.Length > 0 && !bServerRunning)
                    {
                        if (string.IsNullOrEmpty(bRet))
                            bRet = bRet + Environment.NewLine + Environment.NewLine + sProductType + " Server";
                        else
                            bRet = bRet + Environment.NewLine + sProductType + " Server";

                        bServerRunning = true;
                    }
                }
                catch { }
                try
                {
                    Process[] procs = Process.GetProcessesByName("K2HostServer", Environment.MachineName);
                    if (procs.Length > 0 && !bServerRunning)
                    {
                        if (string.IsNullOrEmpty(bRet))
                            bRet = bRet + Environment.NewLine + Environment.NewLine + sProductType + " Server";
                        else
                            bRet = bRet + Environment.NewLine + sProductType + " Server";

                        bServerRunning = true;
                    }
                }
                catch { }
            }
            if (bServer)
            {
                try
                {
                    if (!bServerRunning)
                    {
                        // Service names are tried in order: the fixed host service name, then
                        // "<sProductType> Server", then "<old name> Server" for each old product
                        // name. Unlike the first two, the old-name loop can add several lines.
                        if (Services.IsServiceRunning(Environment.MachineName, "K2HostServer"))
                        {
                            if (string.IsNullOrEmpty(bRet))
                                bRet = bRet + Environment.NewLine + Environment.NewLine + sProductType + " Server";
                            else
                                bRet = bRet + Environment.NewLine + sProductType + " Server";

                            bServerRunning = true;
                        }
                        else if (Services.IsServiceRunning(Environment.MachineName, sProductType + " Server"))
                        {
                            if (string.IsNullOrEmpty(bRet))
                                bRet = bRet + Environment.NewLine + Environment.NewLine + sProductType + " Server";
                            else
                                bRet = bRet + Environment.NewLine + sProductType + " Server";

                            bServerRunning = true;
                        }
                        else
                        {
                            foreach (string name in ProductConfig.OldNames)
                            {
                                if (Services.IsServiceRunning(Environment.MachineName, name + " Server"))
                                {
                                    if (string.IsNullOrEmpty(bRet))
                                        bRet = bRet + Environment.NewLine + Environment.NewLine + name + " Server";
                                    else
                                        bRet = bRet + Environment.NewLine + name + " Server";

                                    bServerRunning = true;
                                }
                            }

                        }
                    }
                }
                catch
                {
                }
            }

            if (bStudio)
            {
                // The process check only runs when the designer component is marked selected in
                // aSelectedItems.
                if (IsSelectedComponent("CALRELIO Studio Designer"))
                {
                    try
                    {
                        Process[] procs = Process.GetProcessesByName("devenv", Environment.MachineName);
                        if (procs.Length > 0)
                        {
                            string processName = "Microsoft Visual Studio";
                            if (string.IsNullOrEmpty(bRet))
                                bRet = bRet + Environment.NewLine + Environment.NewLine + processName;
                            else
                                bRet = bRet + Environment.NewLine + processName;
                        }

                    }
                    catch
                    {
                    }
                }
            }
            return bRet;
        }

        #region User validation

        /// <summary>
        /// Qualifies the user name with a domain through EnsureDomain, which may prompt for one,
        /// then checks the password. On success it optionally shows a success message and returns
        /// true. On failure it shows a failure message and returns false, distinguishing an empty
        /// or unknown account from a wrong password.
        /// </summary>
        public static bool userIsValid(Form parentForm, bool showSuccess, string sUser, string sPass)
        {
            bool bTurnOffBusy = !Global_Setup.BusyPopupShowing;
            if (bTurnOffBusy)
                Global_Setup.ShowBusy(parentForm, false);

            sUser = EnsureDomain(parentForm, sUser);
            bool bRet = true;

            if (!Classes.UserAccounts.IsValidPassword(sUser.Trim(), sPass))
            {
                bRet = false;
            }
            else
            {
                if (showSuccess)
                {
                    Global.MsgBox(parentForm, GetString("WEBSITE_TEST_SUCCEEDED"), MsgBoxType.Success);
                }

                return bRet;
            }

            // The name is only checked after the password test has failed, to decide which of the
            // two failure messages to show.
            if (string.IsNullOrEmpty(sUser) || !Classes.UserAccounts.IsValidUserName(sUser.Trim()))
            {
                Global.MsgBox(parentForm, GetString("WEBSITE_INVALID_USER"), MsgBoxType.Failure);
            }
            else
            {
                Global.MsgBox(parentForm, GetString("WEBSITE_INVALID_PASS"), MsgBoxType.Failure);
            }

            if (!bTurnOffBusy)
                Global_Setup.ShowBusy(parentForm, false);
            return bRet;
        }

        /// <summary>
        /// Ensures that a valid username is used and auto appends the domain name if not present.
        /// </summary>
        /// <param name="sUser">UserName to be checked</param>
        /// <returns>Username eg Domain\Username</returns>
        public static string EnsureDomain(Form parentForm, string sUser)
        {
            //add in domain name if username does not contain it already
            try
            {
                // Names that already carry a domain are returned untouched. Otherwise the domain
                // list is fetched once and cached in lDomains. With several domains the user picks
                // one in a dialog; with one, it is used directly; with none or on error, the
                // current user's domain is kept. Backslashes and '@' are then removed and the
                // domain prefixed, so "svc" with domains [CORP] becomes "CORP\svc". A null name
                // throws, is logged, and null is returned.
                if (!userNameContainsDomainName(sUser.Trim()))
                {

                    string sMachineDomain = Environment.UserDomainName;
                    try
                    {
                        //get list of available domains
                        if (lDomains == null)
                        {
                            lDomains = Classes.Network.GetDomainList();
                        }

                        if (lDomains.Count > 1)
                        {
                            //if so ask user to pick from that list <- for handling 2 same name service accounts across 2 domains
                            Domain domain = new Domain(lDomains);
                            domain.ShowDialog();
                            sMachineDomain = domain.SelectedDomain;
                        }
                        else if (lDomains.Count == 1)
                        {
                            sMachineDomain = lDomains[0];
                        }
                    }
                    catch (Exception efDomains)
                    {
                        SourceCodeLog.LogMsg("WebsitePanel", "Could not display domain prompt due to a problem getting the list of domains: " + efDomains.Message, SourceCodeLog.MSG_ID.Debug, true);
                    }
                    sUser = sUser.Trim().Replace("\\", string.Empty);
                    sUser = sUser.Replace("@", string.Empty);
                    sUser = sMachineDomain + "\\" + sUser;
                }
            }
            catch (Exception EFDom)
            {
                SourceCodeLog.LogMsg("Global.cs", "Problem encountered when trying to load list of domains: " + EFDom.Message, SourceCodeLog.MSG_ID.Debug, true);
            }

            return sUser;
        }

        public static bool userNameContainsDomainName(string username)
        {
            string[] delimiters = new string[1];
            if (username.Contains("@"))
            {
                delimiters[0] = "@";
                string[] elements = username.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                return elements.Length == 2;
            }
            else if (username.Contains("\\"))
            {
                delimiters[0] = "\\";
                string[] elements = username.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                return elements.Length == 2;
            }
            else
            {
                return false;
            }
        }

        #region Check Webservices Running
        /// <summary>
        /// Check webservices running.
        /// </summary>
        /// <param name="sUrl">the url to check</param>
        /// <returns>bool</returns>
        public static bool ReportWebServicesRunning(string sUrl, string user, string pass, out bool bUserAuthorised, out Exception ReportingSvcException)
        {
            SC_Trace.WriteIndent("Start check Webservices Running");
            string[] part = user.Split('\\');
            string domain = string.Empty;
            if (part.Length > 1)
            {
                user = part[1];
                domain = part[0];
            }

            SC_Trace.Write("URL: {0}", sUrl);
            SC_Trace.Write("User: {0}", user);
            SC_Trace.Write("Domain: {0}", domain);
            SC_Trace.Write("Current User: {0}", System.Security.Principal.WindowsIdentity.GetCurrent().Name);
            SourceCode.Install.Common.ImpersonationUtil imp = new SourceCode.Install.Common.ImpersonationUtil();
            // If impersonation fails, the calls still run, but as the current process identity.
            bool bCanImp = imp.Impersonate(user, pass, domain);
            SC_Trace.Write("Can impersonate: {0}", bCanImp);
            bool bRet = false;
            bUserAuthorised = true;
            ReportingSvcException = null;
            for (int x = 0; x < 3; x++)
            {
                SC_Trace.Write("Try {0}", x);
                try
                {
                    SourceCodeLog.LogMsg("ReportWebServicesRunning", "Connecting to : " + sUrl, SourceCodeLog.MSG_ID.Debug);
                    ReportingService2005Sub svc = new ReportingService2005Sub();

                    // While impersonation is active, the default credentials are those of the
                    // impersonated account.
                    svc.UseDefaultCredentials = true;
                    SC_Trace.Write("Current User: {0}", System.Security.Principal.WindowsIdentity.GetCurrent().Name);
                    svc.Url = sUrl;
                    svc.ListChildren("/", true);
                    SourceCodeLog.LogMsg("ReportWebServicesRunning", "Connection successful", SourceCodeLog.MSG_ID.Debug);
                    bRet = true;
                }
                catch (AuthenticationException authEx)
                {
                    SC_Trace.Write(authEx.ToString());
                    ReportingSvcException = authEx;
                    bRet = false;
                    bUserAuthorised = false;
                    SourceCodeLog.LogMsg("Report WebService connect error: ", authEx.Message, SourceCodeLog.MSG_ID.Debug);
                }
                catch (Exception ex)
                {
                    SC_Trace.Write(ex.ToString());
                    ReportingSvcException = ex;
                    // The user-name test is skipped for an empty user, since every message
                    // contains the empty string.
                    if (ex.Message.Contains("401") || (ex.Message.ToLower().Contains(user.ToLower()) && !string.IsNullOrEmpty(user)))
                    {
                        bUserAuthorised = false;
                        bRet = false;
                        SourceCodeLog.LogMsg("Report WebService connect error: ", ex.Message, SourceCodeLog.MSG_ID.Debug);
                        break;
                    }
                    SourceCodeLog.LogMsg("Report WebService connect error: ", ex.Message, SourceCodeLog.MSG_ID.Debug);
                    // Only unrecognized errors lead to another attempt; after the third, bRet
                    // stays false.
                    continue;
                }
                // Reached after a successful call or an authentication failure, both of which end
                // the attempts.
                break;
            }
            if (bCanImp)
            {
                SC_Trace.Write("Unimpersonate user: {0}", user);
                imp.UnImpersonate();
                SC_Trace.Write("Current User: {0}", System.Security.Principal.WindowsIdentity.GetCurrent().Name);
            }

            SC_Trace.WriteUnindent("End check Webservices Running");
            return bRet;
        }
        #endregion

        /// <summary>
        /// Checks that stopped related services are stopped by the installer, and warns in the case that they are running
        /// </summary>
        static public bool reportServicesOrProcessesRunning()
        {
            // Returns false when any selected component type asks for any configured service,
            // process or Windows function to be stopped, and true otherwise. The result depends
            // only on ComponentSelected and StopForComponent; nothing here checks live running
            // state.
            bool flag1 = false;
            bool flag2 = false;
            bool flag3 = false;

            string retMsg = string.Empty;
            //Check services
            foreach (SC_Services service in ProductConfig.ProductServices)
            {
                // For services, the break leaves the component loop, so each service is listed
                // once. For processes and functions the loops are nested the other way round, so
                // the break takes the first matching item per component.
                foreach (string ct in ProductConfig.ComponentTypes)
                {
                    if (ProductConfig.GetComponent(ct).ComponentSelected && service.StopForComponent(ct))
                    {
                        retMsg = retMsg + "\n" + service.DisplayName;
                        flag1 = true;
                        break;
                    }
                }
            }

            foreach (string ct in ProductConfig.ComponentTypes)
            {
                foreach (SC_Processes process in ProductConfig.ProductProcesses)
                {
                    if (ProductConfig.GetComponent(ct).ComponentSelected && process.StopForComponent(ct))
                    {
                        retMsg = retMsg + "\n" + process.DisplayName;
                        flag2 = true;
                        break;
                    }
                }
            }

            foreach (string ct in ProductConfig.ComponentTypes)
            {
                foreach (SC_WindowsFunctions function in ProductConfig.ProductWindowsFunctions)
                {
                    if (ProductConfig.GetComponent(ct).ComponentSelected && function.StopForComponent(ct))
                    {
                        retMsg = retMsg + "\n" + function.DisplayName;
                        flag3 = true;
                        break;
                    }
                }
            }
            // A match of any of the three kinds makes the result false.
            if (flag3 || flag2 || flag1)
                return false;
            else
                return true;
        }
        #endregion
        
        #endregion
        #region Utility functions

        /// <summary>
        /// Delegates to Dependency.ValidateVersion and returns its result unchanged.
        /// </summary>
        static public int CheckVersion(string leftVersion, string rightVersion)
        {
            return SourceCode.Install.Common.Dependency.ValidateVersion(leftVersion, rightVersion);
        }

        /// <summary>
        /// Refreshes each aDBs entry from its connection-string variable. Element 0 of each entry
        /// is a string array: index 5 names the variable holding the connection string, and index 3
        /// names the variable that receives the database name. Indexes 0 to 2 are overwritten with
        /// the database name, connection string and master connection string. For a non-custom data
        /// structure, each database's main and alternative tokens are then set from the main
        /// connection's runtime info, so alternative connections get the main values.
        /// </summary>
        static public void syncDbs()
        {
            for (int x = 0; x < aDBs.Count; x++)
            {
                ArrayList aDBArraylist = (ArrayList)aDBs[x];
                string[] dbinfo = (string[])aDBArraylist[0];
                string sDB = Config.GetVariable(dbinfo[5]);
                DatabaseFunctions.DBConnection conninfo = DatabaseFunctions.GetDBConnectionInfo(Config.GetVariable(dbinfo[5]));
                Config.SetVariable(dbinfo[3], conninfo.DatabaseName);
                dbinfo[0] = conninfo.DatabaseName;
                dbinfo[1] = conninfo.ConnectionString;
                dbinfo[2] = conninfo.MasterConnectionString;
                aDBArraylist[0] = dbinfo;
                aDBs[x] = aDBArraylist;
            }

            // Set the in process vars, because they aren't specified in config for wizards or prerequisites
            if (ProductConfig.DataStructureType != SC_Product.StructureType.Custom)
            {
                SC_Trace.Write("Set alternative connection strings");
                // Throws KeyNotFoundException if the data model has no structure for the current
                // structure type.
                SC_Product.CfgDataStructure ds = ProductConfig.DataModel.DataStructures[ProductConfig.DataStructureType];

                foreach (SC_Product.CfgDatabaseInfo db in ds.Databases)
                {
                    SC_Trace.Write("Setting: {0}", db.Name);
                    Config.SetVariable(db.MainConnection.DbNameToken, db.MainConnection.RuntimeDbInfo.DatabaseName);
                    Config.SetVariable(db.MainConnection.ServerToken, db.MainConnection.RuntimeDbInfo.Server);
                    Config.SetVariable(db.MainConnection.ConnectionStringToken, db.MainConnection.RuntimeDbInfo.ConnectionString);

                    foreach (string connType in db.AltConnections.Keys)
                    {
                        SC_Product.CfgAltConnectionInfo altConn = db.AltConnections[connType];
                        Config.SetVariable(altConn.DbNameToken, db.MainConnection.RuntimeDbInfo.DatabaseName);
                        Config.SetVariable(altConn.ServerToken, db.MainConnection.RuntimeDbInfo.Server);
                        Config.SetVariable(altConn.ConnectionStringToken, db.MainConnection.RuntimeDbInfo.ConnectionString);
                    }

                }
            }
        }

        /// <summary>
        /// Loads the database list when it is empty, then derives each database's runtime
        /// connection for the current data structure. The database name comes from substituting its
        /// runtime name for "master" in the structure's connection string. The user's prefix and
        /// postfix are applied. The result is stored on the database and in its name,
        /// connection-string and server variables.
        /// </summary>
        static public void SetALLDBs()
        {
            if (aDBs.Count == 0)
            {
                Config.GetDbListEx();
            }
            SC_Product.CfgDataStructure dataStructure = ProductConfig.DataModel.DataStructures[ProductConfig.DataStructureType];
            #region Set Defaults
            foreach (SC_Product.CfgDatabaseInfo db in dataStructure.Databases)
            {
                // Parses the structure's connection string with this database's runtime name in
                // place of "master", giving a name to decorate.
                DatabaseFunctions.DBConnection connInfo = DatabaseFunctions.GetDBConnectionInfo(dataStructure.ConnectionString.Replace("master", db.MainConnection.RuntimeDbInfo.DatabaseName));

                // Add in any prefixes or postfixes which the user has entered (values found in Product.Config)
                string prefix = Config.GetVariable("[DBPREFIX]");
                // [SETPREFIX] is rewritten before use: "false" only when both it and [DBPREFIX]
                // are empty, otherwise "true".
                if (Config.GetVariable("[SETPREFIX]").Equals(string.Empty) && prefix.Equals(string.Empty))
                {
                    Config.SetVariable("[SETPREFIX]", "false");
                }
                else
                {
                    Config.SetVariable("[SETPREFIX]", "true");
                }
                // Adds the prefix once, compared case-insensitively: prefix "Dev_" turns
                // "HostServer" into "Dev_HostServer" but leaves "dev_HostServer" as it is.
                if (Convert.ToBoolean(Config.GetVariable("[SETPREFIX]")) && !connInfo.DatabaseName.ToLower().StartsWith(prefix.ToLower()))
                {
                    connInfo.DatabaseName = prefix + connInfo.DatabaseName;
                }
                else if (!Convert.ToBoolean(Config.GetVariable("[SETPREFIX]")) && connInfo.DatabaseName.ToLower().StartsWith(prefix.ToLower())) // also remove if checkbox unchecked
                {
                    connInfo.DatabaseName = connInfo.DatabaseName.Substring(prefix.Length);
                }
                string postfix = Config.GetVariable("[DBPOSTFIX]");
                // The same rewrite rule applies to [SETPOSTFIX] and [DBPOSTFIX].
                if (Config.GetVariable("[SETPOSTFIX]").Equals(string.Empty) && postfix.Equals(string.Empty))
                {
                    Config.SetVariable("[SETPOSTFIX]", "false");
                }
                else
                {
                    Config.SetVariable("[SETPOSTFIX]", "true");
                }
                // Adds the postfix once: "_QA" turns "HostServer" into "HostServer_QA", and a name
                // already ending in "_qa" is kept.
                if (Convert.ToBoolean(Config.GetVariable("[SETPOSTFIX]")) && !connInfo.DatabaseName.ToLower().EndsWith(postfix.ToLower()))
                {
                    connInfo.DatabaseName = connInfo.DatabaseName + postfix;
                }
                else if (!Convert.ToBoolean(Config.GetVariable("[SETPOSTFIX]")) && connInfo.DatabaseName.ToLower().EndsWith(postfix.ToLower()))
                {
                    connInfo.DatabaseName = connInfo.DatabaseName.Substring(0, connInfo.DatabaseName.Length - postfix.Length);
                }
                // Parsed again so that ConnectionString and MasterConnectionString carry the
                // decorated name.
                connInfo = DatabaseFunctions.GetDBConnectionInfo(dataStructure.ConnectionString.Replace("master", connInfo.DatabaseName));
                // Overwritten for each database, so the last database's master connection string
                // is what remains.
                sDbConnectionString = connInfo.MasterConnectionString;
                db.MainConnection.RuntimeDbInfo = connInfo;
                Config.SetVariable(db.MainConnection.DbNameToken, connInfo.DatabaseName);
                Config.SetVariable(db.MainConnection.ConnectionStringToken, connInfo.ConnectionString);
                Config.SetVariable(db.MainConnection.ServerToken, connInfo.Server);
            }
            #endregion
        }

        /// <summary>
        /// Passes the cached flag straight through, with no silent-mode filtering.
        /// </summary>
        public static void LogMsg(string sSource, string sMsg, SourceCodeLog.MSG_ID iType, bool bCached)
        {
            SourceCodeLog.LogMsg(sSource, sMsg, iType, bCached);
        }

        /// <summary>
        /// Drops messages in silent mode when SourceCodeLog.iErrorLevel is 0. Initialize must have
        /// run and AppArgs must be set, since neither is null-checked here.
        /// </summary>
        public static void LogMsg(string sSource, string sMsg, SourceCodeLog.MSG_ID iType)
        {
            if (ScenarioHandler.AppArgs.Switches.ContainsKey(AdditionalSwitch.Silent) && SourceCodeLog.iErrorLevel == 0)
            {
                return;
            }

            SourceCodeLog.LogMsg(sSource, sMsg, iType);
        }
        #region LicenseInformation
        /// <summary>
        /// Maps product type strings to liccenseType with exact, case-sensitive matches. "11" and
        /// "ENTERPRISE" both give Enterprise, and an unlisted value leaves the current type
        /// unchanged.
        /// </summary>
        public static void SetLicenseType( string sProdType )
        {            
            switch( sProdType )
            {
                case "11":
                case "ENTERPRISE":
                    {
                        liccenseType = LicenseType.Enterprise;
                        break;
                    }
                case "TEAM":
                    {
                        liccenseType = LicenseType.Team;
                        break;
                    }
                case "STANDARD":
                    {
                        liccenseType = LicenseType.Standard;
                        break;
                    }
                case "EVALUATION":
                    {
                        liccenseType = LicenseType.Evaluation;
                        break;
                    }
                case "PARTNER":
                    {
                        liccenseType = LicenseType.Partner;
                        break;
                    }
                    
            }
        }

        /// <summary>
        /// Reads every license row for this machine's key from the host server database, then
        /// validates the rows in order and stores the first valid one in the license variables.
        /// Rows with empty LicenseData go through ValidPearlLicense for sProductType. Other rows go
        /// through ValidSavedPointLicense, with the text and data as user and password.
        /// bLoadedLicenseKeyFromDB is set once the query completes, even with no rows. Connection,
        /// query and validation errors are all swallowed.
        /// </summary>
        public static void GetLicenseKey()
        {
            SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Retrieving license key...");
            try
            {
                // The machine key comes from the licensing files in LicenseFolderPath, so the
                // query only returns keys recorded for this machine.
                string machineCode = new SC_Licensing(LicenseFolderPath).MachineKey;
                string sQry = @"SELECT [LicenseID], [LicenseKey], [LicenseText], [MachineCode], [LicenseData] " +
                    @" FROM [LicenseKeys] WHERE UPPER([MachineCode]) = UPPER(@MachineCode)";

                string serverConnection = Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]");

                string sLicenseID = string.Empty;
                string sLicenseKey = string.Empty;
                string sLicenseText = string.Empty;
                string sLicenseMachineCode = string.Empty;
                string sLicenseData = string.Empty;

                List<string[]> keys = new List<string[]>();

                SourceCode.Install.Common.Classes.SC_Trace.Write("Querying license key from database.");

                using (SqlConnection testConn = new SqlConnection(serverConnection))
                {
                    try
                    {
                        testConn.Open();
                        SqlCommand testSql = testConn.CreateCommand();
                        testSql.Connection = testConn;

                        try
                        {
                            testSql.CommandText = sQry;
                            // A null machine key is sent as empty text, which matches only rows
                            // with an empty machine code; UPPER on both sides makes the match
                            // case-insensitive.
                            testSql.Parameters.AddWithValue("@MachineCode", machineCode ?? string.Empty);
                            SqlDataReader rd = testSql.ExecuteReader();

                            int counter = 0;
                            while (rd.Read())
                            {
                                sLicenseID = rd[0].ToString();
                                sLicenseKey = rd[1].ToString();
                                sLicenseText = rd[2].ToString();
                                sLicenseMachineCode = rd[3].ToString();
                                sLicenseData = rd[4].ToString();
                                keys.Add(new string[] { sLicenseID, sLicenseKey, sLicenseText, sLicenseMachineCode, sLicenseData });
                                counter++;
                            }

                            if (counter > 0)
                            {
                                SourceCodeLog.LogMsg("GetLicenseKey", "License Keys found: " + counter, SourceCodeLog.MSG_ID.Debug);
                            }
                            else
                            {
                                sLicenseKey = string.Empty;
                                SourceCodeLog.LogMsg("GetLicenseKey", "No License Keys found ", SourceCodeLog.MSG_ID.Debug);
                            }

                            bLoadedLicenseKeyFromDB = true;
                        }
                        catch (Exception ex)
                        {
                            SourceCodeLog.LogMsg("GetLicenseKey", "Unable to retrieve LicenseKey: " + ex.Message, SourceCodeLog.MSG_ID.Debug);
                        }
                        finally
                        {
                            testSql.Dispose();
                            testConn.Close();
                            // Runs after both success and failure, once the command is disposed
                            // and the connection closed, and pauses for half a second.
                            System.Threading.Thread.Sleep(500);
                        }
                    }
                    catch { }
                }

                SourceCode.Install.Common.Classes.SC_Trace.Write("Finished querying license key from database.");

                SC_Licensing testLicense = new SC_Licensing(LicenseFolderPath);
                {
                    bool bValidLicenseKeyFound = false;

                    foreach (string[] key in keys)
                    {
                        sLicenseID = key[0];
                        sLicenseKey = key[1];
                        sLicenseText = key[2];
                        sLicenseMachineCode = key[3];
                        sLicenseData = key[4];

                        #region Debug Output
                        SourceCode.Install.Common.Classes.SC_Trace.Write("License ID: " + sLicenseID);
                        SourceCode.Install.Common.Classes.SC_Trace.Write("sLisenceKey: ******");
                        SourceCode.Install.Common.Classes.SC_Trace.Write("sLisenceText: " + sLicenseText);
                        SourceCode.Install.Common.Classes.SC_Trace.Write("sMacnineCode: " + sLicenseMachineCode);
                        SourceCode.Install.Common.Classes.SC_Trace.Write("sLisenceData: ******");
                        #endregion

                        // Cleared before each candidate, so after the loop it is empty unless the
                        // accepted row wrote it.
                        Config.SetVariable("[LICENSEID]", string.Empty);
                        if (string.IsNullOrEmpty(sLicenseData.Trim()))
                        {
                            testLicense.LicenseKey = sLicenseKey;
                            // Validity depends on the product type computed by the static
                            // constructor.
                            if (testLicense.ValidPearlLicense(sProductType))
                            {
                                SourceCode.Install.Common.Classes.SC_Trace.Write("License Key valid");
                                if (ProductConfig.SmartFormsLicense)
                                {
                                    Config.SetVariable("[FORMS_LICENSEID]", sLicenseID);
                                    Config.SetVariable("[RUNTIME_LICENSEID]", sLicenseID);
                                }
                                else
                                {
                                    Config.SetVariable("[LICENSEID]", sLicenseID);
                                }
                                bValidLicenseKeyFound = true;
                                break;
                            }
                        }
                        else
                        {
                            //Saved Point Product
                            testLicense.User = sLicenseText;
                            testLicense.Password = sLicenseData;
                            testLicense.LicenseKey = sLicenseKey;
                            if (testLicense.ValidSavedPointLicense())
                            {
                                Config.SetVariable("[LICENSEDATA]", sLicenseData);
                                Config.SetVariable("[LICENSEUSER]", sLicenseText);
                                Config.SetVariable("[LICENSEID]", sLicenseID);
                                bValidLicenseKeyFound = true;
                                break;
                            }
                        }
                    }
                    // The locals still hold the last row examined; they are written only when that
                    // row was accepted, which the break guarantees.
                    if (bValidLicenseKeyFound)
                    {
                        if (ProductConfig.SmartFormsLicense)
                        {
                            Config.SetVariable("[FORMS_LICENSEKEY]", sLicenseKey);
                            Config.SetVariable("[FORMS_MACHINEKEY]", sLicenseMachineCode);
                            Config.SetVariable("[RUNTIME_LICENSEKEY]", sLicenseKey);
                            Config.SetVariable("[RUNTIME_MACHINEKEY]", sLicenseMachineCode);
                        }
                        else
                        {
                            Config.SetVariable("[LICENSEKEY]", sLicenseKey);
                            Config.SetVariable("[MACHINEKEY]", sLicenseMachineCode);
                        }
                    }
                }
            }
            catch { }
            SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("Finished retrieving license key.");
        }
        #endregion

        #region System Restart/Reboot Support

        /// <summary>
        /// Warns with a fixed English message when pending reboot operations are recorded and the
        /// product does not skip the reboot check; otherwise it only traces.
        /// </summary>
        public static void ShowRestartMessage()
        {
            SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start ShowRestartMessage");
            if (SystemConfiguration.pendingRebootOperations.Count > 0)
            {
                SC_Trace.Write("System reboot required");
                if (!ProductConfig.SkipRebootCheck)
                    Global.MsgBox(null, "Restart Pending", "Warning: This computer is scheduled to restart soon. It is strongly recommended to restart the computer before proceeding with this installation.", MessageBoxButtons.OK, MsgBoxType.Warning);
            }
        }
        #endregion

        #region Invalid Installation Check

        /// <summary>
        /// Returns false only when Setup\DisallowedVersion.xml exists under InstallDir and a
        /// Version element anywhere in it has inner text exactly equal to ProductConfig.Version. An
        /// absent or unreadable file allows the version.
        /// </summary>
        public static bool IsVersionAllowed()
        {
            try
            {
                string versionfile = Path.Combine(ProductConfig.InstallDir, @"Setup\DisallowedVersion.xml");
                SC_Trace.Write("Looking for file at: {0}", versionfile);
                if (File.Exists(versionfile))
                {
                    XmlDocument xmlDisallowedVersionsFile = new XmlDocument();
                    xmlDisallowedVersionsFile.Load(versionfile);
                    foreach (XmlNode xmldisallowedVersion in xmlDisallowedVersionsFile.SelectNodes("//Version"))
                    {
                        string disallowedVersion = xmldisallowedVersion.InnerText;

                        // Ordinal, case-sensitive comparison without trimming, so whitespace
                        // around a version in the file prevents a match.
                        if (disallowedVersion.Equals(ProductConfig.Version))
                        {
                            SC_Trace.Write("Found current version on");
                            return false;
                        }
                    }
                }
                else
                {
                    SC_Trace.Write("File does not exist.");
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not determine allowed version from file: {0}", ex.ToString());
            }
            return true;
        }

        /// <summary>
        /// Reads the version setting from the database behind connectionString and compares it
        /// exactly against each entry in ProductConfig.DisallowedDBVersionNode. Schematized
        /// databases are read from HostServer.HostServerSetting, others from _Setting. The query
        /// runs once per database in the current data structure, always against the given
        /// connection string. Any error counts as allowed.
        /// </summary>
        public static bool IsDBVersionAllowed(string connectionString)
        {
            SC_Trace.Write("Determining if current version can upgrade from 4.6.7 RC");

            //assume that its allowed until we found that we should be disallowing it
            bool isDBRCVersionAllowed = true;
            try
            {
                List<string> DisallowedVersions = new List<string>();
                SC_Product.CfgDataStructure dataStructure = ProductConfig.DataModel.DataStructures[ProductConfig.DataStructureType];

                foreach (SC_Product.CfgDatabaseInfo db in dataStructure.Databases)
                {
                    string q = "SELECT Value FROM [HostServer].[HostServerSetting] WHERE Name='Version'";
                    if (!Config.Schematized(connectionString))
                        q = "SELECT [Value] FROM [_Setting] WHERE Name='Version'";

                    string dbVersion = DBQuery.RunQuery(q, connectionString, true).FirstResult;
                    foreach (string diallowedVersion in ProductConfig.DisallowedDBVersionNode)
                    {
                        if (dbVersion.Equals(diallowedVersion))
                        {
                            SC_Trace.Write("The detected version " + dbVersion + "can not upgrade from 4.6.7 RC");
                            isDBRCVersionAllowed = false;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                SC_Trace.Write("The following error occurred when attempting to determine if the current installation can upgrade from 4.6.7 RC: " + exp);
                isDBRCVersionAllowed = true;
            }
            return isDBRCVersionAllowed;
        }

        #endregion
        #endregion

        public static List<System.Collections.Generic.Dictionary<string, string>> PreservedConnectionstrings { get; set; }
        /// <summary>
        /// Collects connection strings to carry over from the host server config file when the
        /// SERVER component is present. Names in a blocked list are skipped: the fixed database
        /// entries, the host and workflow server entries when the load-balanced host name changed,
        /// and the messaging entries for the notification ID when those settings changed. Each kept
        /// entry becomes a dictionary with name, connectionString and providerName. Errors reading
        /// the file are traced, and the entries gathered so far are returned.
        /// </summary>
        public static List<System.Collections.Generic.Dictionary<string, string>> GetPreservedConnectionStrings()
        {
            System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> ret = new List<Dictionary<string, string>>();

            SC_Trace.WriteIndent("Start GetPreservedConnectionStrings");
            if (ProductConfig.GetComponent("SERVER").ComponentPresent)
            {
                List<string> blockedConnKeys = new List<string>()
                    {
                        "LocalSqlServer", "CategoryDB", "DependencyDB", "EnvironmentDB", 
                        "EventBusDB", "EventBusSchedulerDB", "HostserverDB", "WorkflowServerDB", 
                        "LogServerDB", "SmartBoxDB", "SmartBrokerDB", "SQLUMDB", 
                        "WebDesignerDB", "WebWorkflowDB", "WorkspaceDB"
                    };
                if (Global.bLBHostServerNameChanged)
                {
                    SourceCode.Install.Common.Classes.SC_Trace.Write("LBHOSTSERVERNAME variable changed, do not preserve HostServer and WorkflowServer connection strings.");
                    blockedConnKeys.Add("HostServer");
                    blockedConnKeys.Add("WorkflowServer");
                }

                // Exchange connections also need to match ID
                string notifyEmail = Config.GetVariable("[NOTIFYEMAIL]");
                if (Config.GetBoolVariable("[SMARTACTIONSCHANGED]"))
                {
                    // Blocks both the ID-specific and the generic destination entry, but only the
                    // ID-specific connection entry.
                    blockedConnKeys.Add("SourceCode.MessageBus.Ews.ExchangeWebServicesDestination:" + notifyEmail);
                    blockedConnKeys.Add("SourceCode.MessageBus.Ews.ExchangeWebServicesDestination");
                    blockedConnKeys.Add("SourceCode.MessageBus.Ews.ExchangeWebServicesConnection:" + notifyEmail);
                }
                // SMTP connections do not need to match, set value manually
                if (Config.GetBoolVariable("[SMTPCHANGED]"))
                {
                    blockedConnKeys.Add("SourceCode.Net.Mail.SmtpConnection:" + notifyEmail);
                    blockedConnKeys.Add("SourceCode.Net.Mail.SmtpConnection");
                }

                if (!Config.VariableEmpty("[OLDNOTIFYEMAIL]"))
                {
                    string oldNotifyEmail = Config.GetVariable("[OLDNOTIFYEMAIL]");
                    SourceCode.Install.Common.Classes.SC_Trace.Write("Potential old connection found to update."); 
                    // When the notification ID changed, each blocked name containing the new ID is
                    // added again with the old ID. Entries stored under the old ID are then not
                    // preserved either: with new "a@x" and old "b@x", "…Connection:a@x" also
                    // blocks "…Connection:b@x".
                    if (!Config.VariableEquals("[OLDNOTIFYEMAIL]", notifyEmail))
                    { 
                        SourceCode.Install.Common.Classes.SC_Trace.Write("ID does not match, replacing connections for {0} with {1}", oldNotifyEmail, notifyEmail);
                         List<string> connKeysQry = new List<string>();
                        foreach (string connKey in blockedConnKeys)
                        {
                            if (connKey.Contains(notifyEmail))
                            {
                                connKeysQry.Add(connKey.Replace(notifyEmail, oldNotifyEmail));
                            }
                        }
                        blockedConnKeys.AddRange(connKeysQry);
                    }
                    else
                    {
                        SourceCode.Install.Common.Classes.SC_Trace.Write("ID match, updating");
                    }
                }
                else
                {
                    SourceCode.Install.Common.Classes.SC_Trace.Write("No old connection found to update.");
                }

                SC_Trace.Write("There are {0} blocked connection names", blockedConnKeys.Count);
               
                //First Check the host server configuration config, since 2003 the connections strings are not stored in the host server config anymore, but keeping it for backward compatibility with older environments
                try
                {
                    string pathToHostServerConfigFile = CommonPaths.GetHostServerConfig(Global.ProductConfig.InstallDir);
                    // An empty path from CommonPaths skips the file, so nothing is preserved.
                    if (!String.IsNullOrEmpty(pathToHostServerConfigFile))
                    {
                        ExeConfigurationFileMap m_ConfigMap0 = new ExeConfigurationFileMap { ExeConfigFilename = pathToHostServerConfigFile };
                        System.Configuration.Configuration m_workflowServerConfigFile = ConfigurationManager.OpenMappedExeConfiguration(m_ConfigMap0, ConfigurationUserLevel.None);
                        foreach (ConnectionStringSettings css in (m_workflowServerConfigFile.GetSection("connectionStrings") as ConnectionStringsSection).ConnectionStrings)
                        {
                            // Name matches against the blocked list are exact and case-sensitive.
                            if (blockedConnKeys.Contains(css.Name))
                            {
                                SourceCode.Install.Common.Classes.SC_Trace.Write("Skipping connection: {0}, connection string name flagged to always overwrite", css.Name);
                                continue;
                            }

                            Dictionary<string, string> connInfoBLock = new Dictionary<string, string>()
                            {
                                {"name", css.Name},
                                {"connectionString", css.ConnectionString},
                                {"providerName", css.ProviderName}
                            };
                            ret.Add(connInfoBLock);
                            SourceCode.Install.Common.Classes.SC_Trace.Write("Preserve connection: {0}", css.Name);
                        }
                    }
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Excption trying to preserve connection string: {0}", ex.ToString());
                }
            }
            else
            {
                SourceCode.Install.Common.Classes.SC_Trace.Write("Connection Strings will not be preserved.");
            }
            // done
            SC_Trace.WriteUnindent("End GetPreservedConnectionStrings");
            return ret;
        }

        /// <summary>
        /// Checks if any of the specified components is present on the disk currently.
        /// </summary>
        /// <returns>True if any of them is present</returns>
        public static bool AnyComponentPresent(params string[] componentNames)
        {
            // Stops at the first component reported present; an empty argument list returns false.
            SC_Trace.Write("Check if any of multiple components is present");
            foreach (string cmp in componentNames)
            {
                SC_Trace.Write("Check {0}", cmp);
                if (Global.ProductConfig.GetComponent(cmp).ComponentPresent)
                {
                    SourceCode.Install.Common.Classes.SC_Trace.Write("Component found.");
                    return true;
                }
            }
            
            SC_Trace.Write("None of the supplied components are present on the system");
            return false;
        }

        /// <summary>
        /// Updates the variables for all updateable components with package data
        /// </summary>
        internal static void UpdateComponentVariables(VariableCollection variableCollection)
        {
            // Refreshes variables once per package name, using the first component seen for that
            // package; later components of the same package are skipped.
            List<string> updatedPackages = new List<string>();
            foreach (SourceCode.Install.Package.Components.Component component in UpdateComponents)
            {
                if (!updatedPackages.Contains(component.Package.Name))
                {
                    SourceCode.Install.Common.Classes.SC_Trace.Write("Update package variables: {0}", component.Package.Name);
                    updatedPackages.Add(component.Package.Name);
                    component.Package.UpdateVariables(variableCollection);
                }
            }
            SourceCode.Install.Common.Classes.SC_Trace.Write("Updated variables.");
        }
    }
}
