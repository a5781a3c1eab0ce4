/*
 * Runs one whole install, upgrade, update, repair, modify or remove pass on the installer worker
 * thread, using shared state in Global, Global_Setup and Config. It records build and path
 * variables, then captures state from the existing installation so it survives the MSI operations:
 * authentication types, trust flags, claims and web security nodes, component XML entries,
 * connection strings, logging nodes and plug-in nodes. It then adjusts services, Windows features
 * and redistributables, unconfigures and backs up, and moves each component through pending,
 * in-progress and final SetupState values while calling MSI install, repair or patch. Afterwards
 * it restores the captured data, repairs and cleans up. Anything preserved must be captured before
 * the MSI steps overwrite the files, and restored only after them.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using Microsoft.Win32;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using static SourceCode.Install.Common.Classes.ProductConfig;
using SourceCode.Install.Package;
using SourceCode.Install.Windows;
using System.Text.RegularExpressions;
using Microsoft.Web.Administration;
using System.Xml;
using SourceCode.SharePoint2013.Common;

namespace SourceCode.SetupManager
{
    internal partial class Install
    {
        /// <summary>
        /// Walks the caller's ordered components list through the state machine below, reporting
        /// each one through the CurrentComp and CompleteComp events and ProgressUpdate ticks. The
        /// instWkr argument is only handed to RunUnconfigures. Global flags such as bAlowUpdate,
        /// bModify and bRepair, together with ExecutionPath and InstallType, choose which blocks
        /// run. Most failures are logged and set Global_Setup.bErrors rather than stopping the
        /// pass. Any exception escaping the body skips every remaining step and goes straight to
        /// the final catch and SetupComplete.
        /// </summary>
        public void install(InstallerWorker instWkr, List<SourceCode.Install.Common.SC_Component> components)
        {
            // Turns off InstallChecker caching for this run. The component loop asks whether a
            // product GUID is registered both before and after MSI calls, so those answers have to
            // reflect the changes made in between rather than earlier results.
            InstallChecker.CachingEnabled = false;
            SC_Trace.WriteIndent("Starting main installer thread...");
            try
            {
                #region Main Install

                // LICENSEDPRODUCT is only filled when it is still empty, so a value supplied
                // earlier wins. Only the two license types tested here produce a value, which is
                // the license string with its spaces removed; for example "A B" becomes "AB".
                if (Config.VariableEmpty("[LICENSEDPRODUCT]"))
                {
                    if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpearl)) ||
                        Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpoint)))
                    {
                        Config.SetVariable("[LICENSEDPRODUCT]", Global.ProductConfig.LicenseType.Replace(" ", string.Empty));
                    }
                }

                // These three variables are rewritten on every run. Later variable substitution
                // therefore sees the current build, version and execution path name, not values
                // left by a previous run.
                Config.SetVariable("[BUILDNUMBER]", Global.ProductConfig.BuildNumber);
                Config.SetVariable("[PRODUCTVERSION]", Global.ProductConfig.Version);
                Config.SetVariable("[CURRENT_INSTALL_STATE]", Global.ScenarioHandler.ExecutionPath.ToString());

                RegistryKey GACregKey;

                // GAC cleanup for the WebForms license runs on every path except Configure. Values
                // under the installer's global assembly key whose names contain the assembly name
                // are deleted first, so that RemoveGACFiles can then remove the assemblies
                // themselves.
                if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.WebForms)) && Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Configure)
                {
                    SC_Trace.Write("Remove gac files.");
                    // Remove gacutil locked files
                    GACregKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Installer\\Assemblies\\Global", true);
                    // GetValueNames returns an array that is fully built before the loop starts,
                    // so calling DeleteValue inside the loop does not disturb the enumeration.
                    foreach (string valName in GACregKey.GetValueNames())
                    {
                        if (valName.Contains("SourceCode.WebDesigner.WebForms"))
                        {
                            GACregKey.DeleteValue(valName);
                            SC_Trace.Write("Remove file installer gac lock");
                        }
                    }
                    FileRegister.RemoveGACFiles("SourceCode.WebDesigner.WebForms");

                }
                else
                {
                    SC_Trace.Write("Do not remove gac files.");
                }

                // On upgrade, records the authentication type each existing site uses so it can be
                // carried across. Each variable is set only when it is still empty and the owning
                // component is present. When the Designer or Runtime site no longer exists, the
                // value falls back to "Windows" on a domain-joined machine and "Forms" otherwise.
                if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Upgrade)
                {
                    if (Config.VariableEmpty("[VIEWFLOW_LEGACY_AUTH]") && Global.ProductConfig.GetComponent("WORKSPACE").ComponentPresent)
                    {
                        Config.SetVariable("[VIEWFLOW_LEGACY_AUTH]", IIS7WebFunctions.GetAuthTypeSingle(Config.GetVariable("[K2SITENAME]"), "ViewFlow"));
                    }
                    if (Config.VariableEmpty("[DESIGNER_LEGACY_AUTH]") && Global.ProductConfig.GetComponent("WEB_SF").ComponentPresent)
                    {
                        if (IIS7WebFunctions.SiteNameExists(Config.GetVariable("[K2SFSITENAME]")))
                            Config.SetVariable("[DESIGNER_LEGACY_AUTH]", IIS7WebFunctions.GetAuthTypeSingle(Config.GetVariable("[K2SFSITENAME]"), "Designer"));
                        else
                            Config.SetVariable("[DESIGNER_LEGACY_AUTH]", Network.IsInDomain() ? "Windows" : "Forms");
                    }
                    if (Config.VariableEmpty("[RUNTIME_LEGACY_AUTH]") && Global.ProductConfig.GetComponent("RUNTIME_SF").ComponentPresent)
                    {
                        if (IIS7WebFunctions.SiteNameExists(Config.GetVariable("[K2RUNTIMESITENAME]")))
                            Config.SetVariable("[RUNTIME_LEGACY_AUTH]", IIS7WebFunctions.GetAuthTypeSingle(Config.GetVariable("[K2RUNTIMESITENAME]"), "Runtime"));
                        else
                            Config.SetVariable("[RUNTIME_LEGACY_AUTH]", Network.IsInDomain() ? "Windows" : "Forms");
                    }
                }

                // The current database version is read from the host server database using the
                // "VERSION" key for the LicenseType.K2blackpearl license and the "SF_VERSION" key
                // for every other license.
                if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpearl)))
                {
                    Config.SetVariable("[CURRENTDBVERSION]", DatabaseFunctions.GetDbVersion(Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"), "VERSION").ToString());
                }
                else
                {
                    Config.SetVariable("[CURRENTDBVERSION]", DatabaseFunctions.GetDbVersion(Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"), "SF_VERSION").ToString());
                }

                // Detect trust settings of the existing web sites
                bool trustFound;
                // Each trust flag is stored as a lowercase string; for example true becomes "True"
                // and then "true". A flag is written only when its component is present, so an
                // absent component leaves any earlier value of that variable in place.
                if (Global.AnyComponentPresent("WEB_SF"))
                {
                    trustFound = GetTrust(Path.Combine(Global.ProductConfig.InstallDir, @"K2 smartforms Designer\Web.config"));
                    Config.SetVariable("[TRUSTFOUND_DESIGNER]", trustFound.ToString().ToLower());
                }
                if (Global.AnyComponentPresent("RUNTIME_SF"))
                {
                    trustFound = GetTrust(Path.Combine(Global.ProductConfig.InstallDir, @"K2 smartforms Runtime\Web.config"));
                    Config.SetVariable("[TRUSTFOUND_RUNTIME]", trustFound.ToString().ToLower());
                }
                if (Global.AnyComponentPresent("WORKSPACE"))
                {
                    trustFound = GetTrust(Path.Combine(Global.ProductConfig.InstallDir, @"WebServices\ViewFlow\Web.config"));
                    Config.SetVariable("[TRUSTFOUND_VIEWFLOW]", trustFound.ToString().ToLower());
                }

                // The progress maximum gets one extra unit per upgrade item, because each upgrade
                // item removed later calls ProgressUpdate with 1. For example, iTotalProgress 10
                // with 2 upgrade items gives a maximum of 12.
                SetProgressMax(iTotalProgress + Global.ProductConfig.UpgradeItems.Count);

                // POINTTOPEARLUPGRADE is set to "true" only when upgrade items exist under the
                // LicenseType.K2blackpearl license. Nothing in this method sets it back to false.
                if (Global.ProductConfig.UpgradeItems.Count > 0 && Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpearl)))
                {
                    Config.SetVariable("[POINTTOPEARLUPGRADE]", "true");
                }

                Config.StartLogging();

                // Claims conversion of the Runtime and Designer web.config files happens only on
                // the Upgrade path. A conversion that returns false is logged as an error, and the
                // install carries on with the next step.
                if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Upgrade)
                {
                    if (Global.ProductConfig.GetComponent("RUNTIME_SF").ComponentPresent)
                    {
                        SC_Trace.Write("Do runtime conversion");
                        if (!ConvertClaimsConfig.ConvertWebConfigClaims(Path.Combine(Global.ProductConfig.InstallDir, @"K2 SmartForms Runtime\Web.config"), Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]")))
                        {
                            SourceCodeLog.LogMsg(this.ToString(), "Unable to Convert Web Config Claims", SourceCodeLog.MSG_ID.ERROR);
                        }
                    }
                    if (Global.ProductConfig.GetComponent("WEB_SF").ComponentPresent)
                    {
                        SC_Trace.Write("Do designer conversion");
                        if (!ConvertClaimsConfig.ConvertWebConfigClaims(Path.Combine(Global.ProductConfig.InstallDir, @"K2 SmartForms Designer\Web.config"), Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]")))
                        {
                            SourceCodeLog.LogMsg(this.ToString(), "Unable to Convert Web Config Claims", SourceCodeLog.MSG_ID.ERROR);
                        }
                    }
                }
                else
                {
                    SC_Trace.Write("Skip claims converison");
                }

                // sConfigPath starts empty and is filled by the update, remove, repair and modify
                // block further down. If it still names no existing file when the component loop
                // runs, that loop falls back to ConfigAppPath.
                string sConfigPath = string.Empty;
                string installParentDir = Path.GetDirectoryName(Global.ProductConfig.InstallDir);
                if (!string.IsNullOrEmpty(installParentDir) && !installParentDir.EndsWith(@"\"))
                {
                    installParentDir += @"\";
                }

                cleanupKeysIterator();
                ensureTempPathExists();

                // GAC maintenance runs only when update is allowed and the path is not Remove. The
                // progress maximum grows by one and one tick is reported for this step. The two
                // pearl and point license types remove the general GAC set and SmartForms removes
                // its own set. Every branch stops the timer, so StartProgTimer and StopProgTimer
                // stay paired.
                if (Global_Setup.bAlowUpdate && Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Remove)
                {
                    SetProgressMax(iTotalProgress + Global.ProductConfig.UpgradeItems.Count + 1);
                    ProgressUpdate(new ProgressUpdateEventHandlerArgs(1));
                    StartProgTimer();
                    SafeUpdateStatus("Global Assembly Cache Maintenance ");
                    if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpearl)) ||
                        Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpoint)))
                    {
                        string removedGacFiles = FileRegister.RemoveGACFiles();
                        StopProgTimer();
                        SourceCodeLog.LogMsg(this.ToString(), "GAC files removed: " + removedGacFiles, SourceCodeLog.MSG_ID.INFORMATION);
                    }
                    else if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SmartForms)))
                    {
                        string removedSmartFormsGacFiles = FileRegister.RemoveSmartFormsGACFiles();
                        StopProgTimer();
                        SourceCodeLog.LogMsg(this.ToString(), "GAC files removed: " + removedSmartFormsGacFiles, SourceCodeLog.MSG_ID.INFORMATION);
                    }
                    else
                    {
                        StopProgTimer();
                    }
                }

                // Only an upgrade under the two pearl and point license types backs up the desktop
                // icon before components are replaced.
                if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Upgrade)
                {
                    if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpearl)) ||
                        Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpoint)))
                    {
                        BackupDesktopIcon();
                    }
                }

                // Preserve claims configuration of the web sites
                if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.KepMigration)
                {
                    // Each entry is a node path relative to the config root, and some carry a
                    // suffix after '|' such as First or After:connectionStrings;
                    // PreserveConfigNodes interprets that format. The captured nodes go into
                    // Global fields through out parameters, so they outlive this method. None of
                    // this runs for KepMigration installs.
                    List<string> claimsNodes = new List<string>()
                    {
                        "configSections|First",
                        "appSettings/add[@key='FederationMetadataLocation']",
                        "location[@path='FederationMetadata']|After:connectionStrings",
                        "system.webServer/modules/add[@name='WSFederationAuthenticationModule']",
                        "system.webServer/modules/add[@name='SessionAuthenticationModule']",
                        "system.web/httpModules/add[@name='WSFederationAuthenticationModule']",
                        "system.web/httpModules/add[@name='SessionAuthenticationModule']",
                        "microsoft.identityModel",
                        "system.identityModel.services|After:configSections",
                        "system.identityModel|After:configSections"
                    };
                    if (Global.ProductConfig.GetComponent("WEB_SF").ComponentPresent)
                    {
                        string designerConfig = Path.Combine(Global.ProductConfig.InstallDir, @"K2 smartforms Designer\web.config");
                        string workflowConfig = Path.Combine(Global.ProductConfig.InstallDir, @"K2 smartforms Designer\Workflow\web.config");
                        // The Designer site and its Workflow sub-application have separate
                        // web.config files, so their claims nodes are kept in two separate Global
                        // fields.
                        PreserveConfigNodes(claimsNodes, designerConfig, out Global.DesignerClaimsNodes);
                        PreserveConfigNodes(claimsNodes, workflowConfig, out Global.WebDesignerClaimsNodes);
                    }
                    if (Global.ProductConfig.GetComponent("RUNTIME_SF").ComponentPresent)
                    {
                        string runtimeConfig = Path.Combine(Global.ProductConfig.InstallDir, @"K2 smartforms Runtime\web.config");
                        PreserveConfigNodes(claimsNodes, runtimeConfig, out Global.RuntimeClaimsNodes);
                    }
                }

                // Security claims are preserved only when the SERVER_SF component is present and
                // the install is not a KepMigration, the same exclusion used for the web-site
                // claims above.
                if (Global.ProductConfig.GetComponent("SERVER_SF").ComponentPresent && Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.KepMigration)
                {
                    preserveSecurityClaims();
                }

                // Collects the web.config paths whose security settings are captured on upgrade.
                // Unlike the checks above, these tests use ComponentInstalled. ViewFlow is added
                // only when the previous version passes the LargerThanNotFix comparison against
                // its threshold, and the smartforms sites use a different threshold.
                List<string> TheseFiles = new List<string>();

                if (Global.ProductConfig.GetComponent("WORKSPACE").ComponentInstalled)
                {
                    TheseFiles.Add(Path.Combine(Global.ProductConfig.InstallDir, @"WorkSpace\Site\web.config"));
                    TheseFiles.Add(Path.Combine(Global.ProductConfig.InstallDir, @"WebServices\RuntimeServices\web.config"));
                    TheseFiles.Add(Path.Combine(Global.ProductConfig.InstallDir, @"Webservices\K2Services\Web.config"));
                    if (VersionChecker.IsUpgrading(Config.GetVariable("[PREVIOUS_INSTALLED_VERSION]"), VersionChecker.VersionCompare.LargerThanNotFix, "4.12060.1580.0"))
                    {
                        TheseFiles.Add(Path.Combine(Global.ProductConfig.InstallDir, @"Webservices\ViewFlow\Web.config"));
                    }
                }
                if (Global.ProductConfig.GetComponent("WEB_SF").ComponentInstalled && VersionChecker.IsUpgrading(Config.GetVariable("[PREVIOUS_INSTALLED_VERSION]"), VersionChecker.VersionCompare.LargerThanNotFix, "4.12165.1615.0"))
                {
                    TheseFiles.Add(Path.Combine(Global.ProductConfig.InstallDir, @"K2 smartforms Designer\web.config"));
                    TheseFiles.Add(Path.Combine(Global.ProductConfig.InstallDir, @"K2 smartforms Designer\Workflow\web.config"));
                    TheseFiles.Add(Path.Combine(Global.ProductConfig.InstallDir, @"K2 smartforms Designer\Workflow\EventWeb\web.config"));
                    
                }

                if (Global.ProductConfig.GetComponent("RUNTIME_SF").ComponentInstalled && VersionChecker.IsUpgrading(Config.GetVariable("[PREVIOUS_INSTALLED_VERSION]"), VersionChecker.VersionCompare.LargerThanNotFix, "4.12165.1615.0")) {
                    
                    TheseFiles.Add(Path.Combine(Global.ProductConfig.InstallDir, @"K2 smartforms Runtime\web.config"));
                }
                // Starts as an empty dictionary rather than null, so RestoreWebSecuritySettings
                // further down always receives a dictionary. On non-upgrade paths that dictionary
                // stays empty.
                Dictionary<string, List<XmlNode>> webpreserve = new Dictionary<string, List<XmlNode>>();

                if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Upgrade)
                    webpreserve = PreserveWebSecuritySettings(TheseFiles);
                else
                    SC_Trace.Write("Skip preserve web security settings, execution path not upgrade: {0}", Global.ScenarioHandler.ExecutionPath);
                
                // Component XML file entries are captured only for present components, into
                // Global.ConfigVariables. They are put back by
                // Configuration.RestoreComponentXMLFileEntries after the MSI work.
                SourceCode.Install.Common.Classes.ProductConfig.XMLPreserve.PreserveComponentsXMLFileEntries(Global.ProductConfig.Components.Where(com => com.ComponentPresent), Global.ConfigVariables);


                // copy Connectionstrings to new dictionary so we can preserve connection strings throughout the upgrade process

                Global.PreservedConnectionstrings = new List<Dictionary<string, string>>();
                // Connection strings are captured here, before any MSI step can overwrite the
                // config files that hold them.
                Global.PreservedConnectionstrings = Global.GetPreservedConnectionStrings();

                // save blocks
                if ((Global_Setup.bAlowUpdate || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update)
                    && Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Remove
                        || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Repair)
                {
                    // The enclosing condition groups as (update allowed or Update install type)
                    // and not Remove, OR Repair. Because && binds tighter than ||, a Repair
                    // install type enters this block even on the Remove path. Each preserve step
                    // is wrapped in a progress timer and a status message.
                    if (Global.ProductConfig.GetComponent("WORKSPACE").ComponentInstalled)
                    {
                        StartProgTimer();
                        SafeUpdateStatus("Preserving Workspace Settings");
                        PreserveWorkspaceCustomEntries();
                        StopProgTimer();
                    }

                    // Mail templates and host server settings are captured only when SERVER is
                    // installed. They are restored near the end, through RestoreMailTemplate and
                    // RenameHostServerConfig, when update is allowed or the install type is
                    // Update.
                    if (Global.ProductConfig.GetComponent("SERVER").ComponentInstalled)
                    {
                        StartProgTimer();
                        SafeUpdateStatus("Preserving Server Settings");
                        //Preserve added mail templates
                        PreserveMailTemplate();
                        PreserveHostServerConfig();
                        StopProgTimer();
                    }

                    if (Global.ProductConfig.GetComponent("WORKSPACE").ComponentInstalled)
                    {
                        StartProgTimer();
                        SafeUpdateStatus("Preserving K2Services Settings");
                        PreserveK2ServicesCustomEntries();
                        StopProgTimer();
                    }

                    // The Visual Studio toolbox registry is captured whenever this block runs,
                    // independent of which components are installed. RestoreVSToolboxRegistry puts
                    // it back after the upgrade.
                    PreserveVSToolboxRegistry();

                }

                //preserve hostserverlogging.config
                string hostServerLoggingFile = Path.Combine(CommonPaths.GetHostServerBinDirectory(Global.ProductConfig.InstallDir), "HostserverLogging.config");
                // Starts empty and is filled only when SERVER_SF is present and the logging file
                // exists. The restore step further down runs whenever SERVER_SF is present and the
                // path is not Remove, so it may receive this empty dictionary.
                Dictionary<string, XmlNode> loggingConfigBackup = new Dictionary<string, XmlNode>();

                if (Global.ProductConfig.GetComponent("SERVER_SF").ComponentPresent && File.Exists(hostServerLoggingFile))
                {
                    loggingConfigBackup = BackupLoggingNodes(hostServerLoggingFile);
                }
                else
                    SC_Trace.Write("Skip logging backup");

                // save DeployedPluginsfile
                XmlNodeList PluginsNodes = null;


                // Order by version if using 2012
                string path = CommonPaths.K2ForSharepoint12;
                // The plug-in list file is taken from the 12 path when it exists, otherwise from
                // the 14 path. If neither file exists, PluginsNodes stays null and the restore
                // step at the end is skipped.
                if (!File.Exists(path))
                {
                    SC_Trace.Write("12 path does not exist, using 14 path.");
                    path = CommonPaths.K2ForSharepoint14;
                }


                if (File.Exists(path))
                {
                    SC_Trace.Write("File found to preserve: {0}.", path);
                    XmlDocument doc = new XmlDocument();
                    doc.Load(path);
                    // "//Solution" selects Solution elements at any depth. The returned list still
                    // belongs to this loaded document, which is why the restore step further down
                    // has to import each node into the freshly loaded file.
                    PluginsNodes = doc.SelectNodes("//Solution");
                    SC_Trace.Write("Flagged {0} nodes to preserve.", PluginsNodes.Count);
                }
                else
                    SC_Trace.Write("{0} file does not exists, will not preserve.", path);

                // Begin Upgrade Fixes - Cleanup

                if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Remove)
                {
                    // Folder cleanup of the install directory runs before any component work on
                    // every path except Remove.
                    StartProgTimer();
                    SafeUpdateStatus("Folder Cleanup");
                    Global_Setup.RunFolderCleanup(Global.ProductConfig.InstallDir);
                    StopProgTimer();
                }

                SC_Trace.WriteIndent("Start Silent Service Stop/Start");
                // For each product service, the first of its component types that is present
                // decides the action: start with a 60-second timeout when RunningState is true,
                // otherwise stop. Any exception is traced and the loop moves on, so one failing
                // service does not block the others.
                foreach (SC_Services service in Global.ProductConfig.ProductServices)
                {
                    try
                    {
                        foreach (string comptype in service.ComponentType)
                        {
                            if (Global.ProductConfig.GetComponent(comptype).ComponentPresent)
                            {
                                // start or stop service
                                if (service.RunningState)
                                    Services.StartService(Environment.MachineName, service.ServiceName, new TimeSpan(0, 0, 60));
                                else
                                    Services.StopService(Environment.MachineName, service.ServiceName, 60);
                                // Stops checking further component types once one has matched, so
                                // each service is started or stopped at most once even when
                                // several of its types are present.
                                break;
                            }
                        }
                    }
                    catch
                    {
                        SC_Trace.Write("Could not start/stop service: {0}", service.ServiceName);
                    }
                }
                SC_Trace.WriteUnindent("End Silent Service Stop/Start");

                SC_Trace.WriteIndent("Start Silent Feature Install");
                // Windows features are installed silently before any MSI runs, based on the same
                // component selection the action panel uses.
                foreach (ProductConfig.WindowsFeature feature in Global.ProductConfig.WindowsFeatures)
                {
                    // A feature's Components value is a comma-separated list, and the feature is
                    // considered when any entry passes ActionOk. For example, "A,B" qualifies if
                    // only B passes. It is then installed only when IsRelevant is true and it is
                    // not already installed.
                    if (!feature.Components.Split(',').Any(Panels.Actions.ActionOk))
                        SC_Trace.Write("No compatible components selected for feature, Components: {0}", feature.Components);
                    else
                    {
                        SC_Trace.Write("Feature required. Checking state.");
                        if (feature.IsRelevant() && !feature.IsInstalled())
                        {
                            SC_Trace.Write("State check passed, installing.");
                            feature.Install();
                        }
                        else
                            SC_Trace.Write("Skipping install, feature not relevant or already installed");
                    }
                }
                SC_Trace.WriteUnindent("End Silent Feature Install");

                SC_Trace.WriteIndent("Start Silent Redist Install");
                //install ma redist manually
                foreach (KeyValuePair<string, string[]> redist in Global.ProductConfig.Redistributables)
                {
                    // Value[1] holds the condition. Entries marked "prelaunch" are skipped in this
                    // loop. A plain list such as "A,B" installs when any entry passes ActionOk. A
                    // list wrapped as "AND(A,B)" is stripped to "A,B", and every entry must pass.
                    if (!redist.Value[1].Equals("prelaunch"))
                    {
                        SC_Trace.Write("Installing {0}", redist.Key);
                        //determin wether we need to install this version
                        bool install = false;
                        if (!redist.Value[1].StartsWith("AND("))
                        {
                            if (redist.Value[1].Split(',').Any(Panels.Actions.ActionOk))
                                install = true;
                        }
                        else
                        {
                            //reconstruct deny clause
                            string t = redist.Value[1].Replace("AND(", string.Empty).TrimEnd(')').Trim();
                            install = t.Split(',').All(Panels.Actions.ActionOk);
                        }

                        if (install)
                        {
                            // The array layout depends on its length. With more than three
                            // elements, Value[2] supplies the comma-separated GUIDs and Value[3]
                            // the last argument. Otherwise Value[0] supplies the GUIDs and
                            // Value[2] the last argument. Value[0] is also what
                            // InstallRedistibutable receives.
                            string[] arrPrereqGUIDs = ( redist.Value.Length > 3 ) ? redist.Value[2].Split(',') : redist.Value[0].Split(',');
                            if (!Global.ProductConfig.RedistInstalled(arrPrereqGUIDs, redist.Value[0], redist.Value.Length > 3 ? redist.Value[3] : redist.Value[2]))
                            {
                                // A failed redistributable only produces a warning in the log. The
                                // run continues, and bErrors is not set for it.
                                if (!Program.InstallRedistibutable(redist.Key, redist.Value[0]))
                                    SourceCodeLog.LogMsg(this.ToString(), "The redistributable " + redist.Key + " failed to install. Please install this manually to ensure that K2 functions correctly", SourceCodeLog.MSG_ID.WARNING);
                            }
                        }
                    }
                }
                SC_Trace.WriteUnindent("End Silent Redist Install");

                // The old install path and Configuration.config location are needed when updating,
                // removing, repairing or modifying. For non-SmartForms licenses, the lowercased
                // directory also has ConfigDirectory removed. For example, "C:\P\Setup\app.exe"
                // with ConfigDirectory "Setup" gives "c:\p\setup", which becomes "c:\p\".
                if (Global_Setup.bAlowUpdate || Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Remove || Global_Setup.bRepair || Global_Setup.bAlowModify)
                {
                    if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SmartForms)))
                    {
                        sOldInstallPath = Path.GetDirectoryName(Global.ProductConfig.ConfigAppPath).ToLower().Replace(@"\\", @"\");
                    }
                    else
                    {
                        // Replace removes every occurrence of the lowercased config directory
                        // name, not just a trailing one, and the result keeps its trailing
                        // backslash.
                        sOldInstallPath = Path.GetDirectoryName(Global.ProductConfig.ConfigAppPath).ToLower().Replace(Global.ProductConfig.ConfigDirectory.ToLower(), "").Replace(@"\\", @"\");
                    }

                    // lets find the configuration.config file
                    sConfigPath = Path.Combine(sOldInstallPath, "Configuration.config");
                    SC_Trace.Write("Using configuration.config file: {0}", sConfigPath);
                    // if we don't find it lets find the GUID path
                    if (!File.Exists(sConfigPath))
                    {
                        SC_Trace.Write("Using configuration.config file: {0}", sConfigPath);
                        // The fallback order is: Configuration.config in the old install path,
                        // then OldConfigurationConfig, then a search of the paths recorded for the
                        // CONFIGURATION upgrade item.
                        sConfigPath = Global.ProductConfig.OldConfigurationConfig;
                        if (!File.Exists(sConfigPath))
                        {
                            SC_Trace.Write("Using configuration.config file: {0}", sConfigPath);
                            ProgressFloater(2, 100, 1);
                            // Only the first upgrade item of type CONFIGURATION is searched,
                            // because of the outer break. Within its paths, a directory that
                            // contains Configuration.config is accepted, and so is a path that is
                            // itself that file. When nothing matches, sConfigPath keeps the
                            // OldConfigurationConfig value.
                            foreach (string[] item in Global.ProductConfig.UpgradeItems)
                            {
                                if (item[1].Equals("CONFIGURATION"))
                                {
                                    ArrayList arrPath = InstallChecker.GetProductComponentPaths(item[0]);
                                    foreach (string path1 in arrPath)
                                    {
                                        if (File.Exists(Path.Combine(path1, "Configuration.config")))
                                        {
                                            sConfigPath = Path.Combine(path1, "Configuration.config");
                                            break;
                                        }
                                        else if (File.Exists(path1) && path1.EndsWith("Configuration.config", StringComparison.OrdinalIgnoreCase))
                                        {
                                            sConfigPath = path1;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    // Only emptiness is tested here. The host server connection string is read
                    // from the file only on paths other than Remove and Upgrade; it feeds
                    // Global.sDbConnectionString, which is written back into Configuration.config
                    // near the end.
                    if (!string.IsNullOrEmpty(sConfigPath))
                    {
                        SC_Trace.Write("Using configuration.config file: {0}", sConfigPath);
                        if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Remove && Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Upgrade)
                        {
                            XmlDocument xdcfg = new XmlDocument();
                            xdcfg.Load(sConfigPath);
                            XmlNode configuration = xdcfg.DocumentElement;
                            XmlNode configdb = configuration.SelectSingleNode("configurationdatabase");
                            XmlNode connectionstring = configdb.SelectSingleNode("add [@key = 'connectionString']");
                            XmlNode configconstring = connectionstring.Attributes.GetNamedItem("value");
                            // When the connectionString entry has no value attribute, a local
                            // default connection string is used instead.
                            Global.sDbConnectionString = configconstring != null ? configconstring.Value : "Data Source=localhost;Initial Catalog=HostServer;integrated security=sspi";
                            // The regular expression masks credentials before logging. For
                            // example, "Server=x;Password=abc;Db=y" is logged as
                            // "Server=x;Password=******;Db=y", matching "password" or "pwd" in any
                            // letter case.
                            SourceCodeLog.LogMsg(ToString(), "Host Server Connection: " + Regex.Replace(Global.sDbConnectionString ?? string.Empty, @"(?i)(password|pwd)\s*=[^;]*", "$1=******"), SourceCodeLog.MSG_ID.INFORMATION, true);
                        }

                    }
                }

                if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Remove)
                    SourceCodeLog.LogMsg(this.ToString(), "Remove start time: " + DateTime.Now.ToString(), SourceCodeLog.MSG_ID.INFORMATION);
                else
                    SourceCodeLog.LogMsg(this.ToString(), "Installation start time: " + DateTime.Now.ToString(), SourceCodeLog.MSG_ID.INFORMATION);

                ProgressUpdate(new ProgressUpdateEventHandlerArgs(1));

                // The MSI wrapper is created here, before the first SetInstallLevel, Install or
                // repair call below, and every later MSI step depends on it. Its log output is
                // routed to Log.
                Msi = new MsiAccess();
                Msi.Init(new MsiAccess.LogHandler(Log), 2);

                // Removes the two Start-menu shortcuts named here. The three placeholders in the
                // format string are filled in by GenericDeleteShortcut.
                Files.UnInstall.GenericDeleteShortcut(@"{0}\{1}\{2}", @"K2 for Visual Studio 2012\K2 for Visual Studio 2012.lnk", false);
                Files.UnInstall.GenericDeleteShortcut(@"{0}\{1}\{2}", @"K2 for Visual Studio 2012\K2 for Visual Studio 2012 Setup Manager.lnk", false);

                // ONLY FOR REMOVE OR IF WE ARE MODIFY  THE CONFIGURATION NEEDS TO BE EDITED
                if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Remove || Global_Setup.bModify)
                {
                    // Configuration removal runs only for Remove or modify. A full remove sets the
                    // flags to unconfigure everything. Modify rebuilds aSmartUnconfigure so only
                    // the chosen components are unconfigured, and does so silently. A failure is
                    // logged as an error, skips StartServerControlPack, and does not stop the
                    // install.
                    SourceCodeLog.LogMsg(this.ToString(), "Removing configuration settings", SourceCodeLog.MSG_ID.INFORMATION);
                    SafeUpdateStatus(Global.Language.GetVariable("PROGRESS_REMOVE_START"));
                    try
                    {
                        SafeUpdateStatus("Removing configuration settings");
                        if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Remove)
                        {
                            Global.bRemove = true;
                            Global.bUnconfigureAll = true;
                        }
                        else
                        {
                            // All we need to do here is rebuild the aSmartUnconfigure array, so that we only unconfigure the selected components
                            Global.aSmartUnconfigure.Clear();
                            Global.bUnconfigureSilently = true;
                            // A component is queued for unconfigure only when it is both selected
                            // and installed. A selected component that is not yet installed has
                            // nothing to unconfigure and is skipped.
                            foreach (SC_Component c in Global.ProductConfig.Components)
                            {
                                if (c.ComponentSelected && c.ComponentInstalled) Global.aSmartUnconfigure.Add(c.ComponentType);
                            }
                        }
                        Files.UnInstall.RunUnconfigures(instWkr);
                        SourceCodeLog.LogMsg(this.ToString(), "Configuration settings removed successfully", SourceCodeLog.MSG_ID.INFORMATION);
                        StartServerControlPack();
                    }
                    catch (Exception err)
                    {
                        SourceCodeLog.LogMsg(this.ToString(), "Configuration settings failed to remove: " + err.Message, SourceCodeLog.MSG_ID.ERROR);
                    }
                }
                else
                {
                    // Config removal done already - in install mode
                    if (!Global.ProductConfig.ProductInstalled)
                    {
                        // On paths that are neither Remove nor modify, a product that is not
                        // installed gets a folder cleanup of the path stored in the RunOnce
                        // registry value read here.
                        Global_Setup.RunFolderCleanup(Global.ReadLocalMachine(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce\", "RemoveK2Folder"));
                    }
                }

                // Backup Configuration before uninstalling components
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Upgrade || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Repair)
                {
                    // Upgrade, Update and Repair back up configuration before any component is
                    // uninstalled, and the backup location is kept in Global.sBackupPath. For
                    // Repair, the modify backup block further down runs as well, and its
                    // assignment replaces this one.
                    Files.ConfigurationBackup ConigBackup = new Files.ConfigurationBackup();
                    //Call the backup events so that backup fileanames are set correctly.
                    Global.sBackupPath = ConigBackup.Backup();
                }

                // If User Updating or Upgrading then do the backup
                bool u = false;
                // u becomes true when a component is removed during modify or installed as a
                // customized or Update component. repairRequired narrows the final modify repair
                // to CORE setup-type components.
                bool repairRequired = false;

                RemoveObsoleteComponents();

                // On upgrade, each distinct non-empty custom type in upgradeItem[2] is
                // unconfigured once; for example, the values "A", "A" and "" unconfigure A a
                // single time. aSmartUnconfigure is cleared afterwards so these entries do not
                // leak into later unconfigure calls.
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Upgrade)
                {
                    List<string> sUpgradedItems = new List<string>(); // to fix BTN25231
                    if (Global.ProductConfig.UpgradeItems.Count > 0)
                    {
                        Global.aSmartUnconfigure.Clear();
                        foreach (string[] upgradeItem in Global.ProductConfig.UpgradeItems)
                        {
                            // sUpgradedItems removes duplicates, so a custom type shared by
                            // several upgrade items is unconfigured only once.
                            if (!upgradeItem[2].Equals(string.Empty) && !sUpgradedItems.Contains(upgradeItem[2]))
                            {
                                sUpgradedItems.Add(upgradeItem[2]);
                                Global.aSmartUnconfigure.Add(upgradeItem[2]);
                            }
                        }
                    }
                    foreach (string sUpgradeType in sUpgradedItems)
                    {
                        SC_Trace.WriteIndent("Unconfiguring custom upgrade component: {0}", sUpgradeType);
                        SafeUpdateStatus("Removing " + Global.ProductConfig.GetComponent(sUpgradeType).Name + " settings");
                        Files.UnInstall.RunUnconfigure(sUpgradeType);
                        SC_Trace.WriteUnindent("Finished unconfiguring custom upgrade component: {0}", sUpgradeType);
                    }
                    Global.aSmartUnconfigure.Clear();

                    if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Update && Global.ProductConfig.UpgradeItems.Count > 0)
                    {
                        foreach (string[] upgradeItem in Global.ProductConfig.UpgradeItems)
                        {
                            string name = InstallChecker.GetNamefromGUID(upgradeItem[0]);
                            SC_Trace.WriteIndent("Uninstalling custom upgrade component: {0}", name);
                            SafeUpdateStatus("Removing " + name + " files");
                            // Each upgrade item's product GUID is set to ABSENT, which uninstalls
                            // the older product. Each removal uses one of the progress units
                            // reserved earlier for upgrade items.
                            Msi.SetInstallLevel(upgradeItem[0], 0, INSTALLSTATE.INSTALLSTATE_ABSENT, string.Empty);
                            ProgressUpdate(new ProgressUpdateEventHandlerArgs(1));
                            SC_Trace.WriteUnindent("Finished uninstalling custom upgrade component: {0}", name);
                        }
                    }
                }


                // Repair, VSReinstall, End_User_RDP and modify back up config files before
                // components change. This sets the Global.sBackupPath that the modify restore step
                // reads later.
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Repair || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.VSReinstall || Global_Setup.bModify || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.End_User_RDP)
                {
                    SC_Trace.WriteIndent("Backing up config files for modify scenario...");
                    Files.ConfigurationBackup icf = new Files.ConfigurationBackup();
                    //Call the backup events so that backup fileanames are set correctly.
                    Global.sBackupPath = icf.Backup();
                    SC_Trace.WriteIndent("Finished backing up config files for modify scenario.");
                }
                //Now that server option is unchecked by default when we modify an instal, and it's already installed, we need to make sure that we do NOT overwrite logging with the default version
                if (Global.ProductConfig.GetComponent("SERVER_SF").ComponentSelected && !Global.ProductConfig.GetComponent("SERVER_SF").ComponentInstalled)
                {
                    // The freshly laid-down logging file is copied to the backup name only when no
                    // backup exists yet, so an earlier backup is never overwritten. The
                    // KepMigration and VSReinstall restore step further down copies it back.
                    string newLogging = Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"Host Server\Bin\HostServerLogging.config");
                    string backupLogging = Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"K2 smartforms Setup\ConfigurationBackup\HostServerLogging.config_pre-K2 Forms");
                    if (!File.Exists(backupLogging))
                    {
                        SC_Trace.Write("Backed up hostserverlogging.config file");
                        IO.CopyFile(newLogging, backupLogging, true);
                    }
                }

                // Remove SQL Reporting services
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Upgrade && Global.ProductConfig.UpgradeItems.Count == 0)
                {
                    // We need to remove the RTM version of SQL Reporting if present before starting the install. We also need to unconfigure this version.
                    try
                    {
                        // This block is entered only when UpgradeItems is empty. REPORTS is added
                        // as an upgrade item with its current GUID and an empty custom type only
                        // when both it and CONFIGURATION are installed in different directories.
                        // Its install directory is then aligned with CONFIGURATION's.
                        SC_Component Reporting = Global.ProductConfig.GetComponent("REPORTS");

                        SC_Component SQL = Global.ProductConfig.GetComponent("CONFIGURATION");

                        if (SQL.ComponentInstalled && Reporting.ComponentInstalled && !Reporting.ComponentInstallDirectory.Equals(SQL.ComponentInstallDirectory, StringComparison.OrdinalIgnoreCase))
                        {
                            SourceCodeLog.LogMsg(this.ToString(), "Detected blackpearl RTM base msi upgrade for K2 for SQL Reporting Services.", SourceCodeLog.MSG_ID.INFORMATION);
                            Global.ProductConfig.UpgradeItems.Add(new string[] { Reporting.CurrentInstalledGUID, "REPORTS", string.Empty });
                            Reporting.ComponentInstallDirectory = SQL.ComponentInstallDirectory;
                        }

                        // Since the list was empty on entry, this loop can only see the REPORTS
                        // item just added. Any exception in the block is swallowed, so a failed
                        // removal does not stop the install.
                        if (Global.ProductConfig.UpgradeItems.Count > 0)
                        {
                            SC_Trace.WriteIndent("Uninstalling blackpearl RTM base msi for K2 for SQL Reporting Services...");
                            SourceCodeLog.LogMsg(this.ToString(), "Uninstalling blackpearl RTM base msi for K2 for SQL Reporting Services.", SourceCodeLog.MSG_ID.INFORMATION);
                            foreach (string[] upgradeItem in Global.ProductConfig.UpgradeItems)
                            {
                                string name = InstallChecker.GetNamefromGUID(upgradeItem[0]);
                                SC_Trace.WriteIndent("Uninstalling component: {0}", name);
                                SafeUpdateStatus("Removing " + name + " files");
                                Msi.SetInstallLevel(upgradeItem[0], 0, INSTALLSTATE.INSTALLSTATE_ABSENT, string.Empty);
                                ProgressUpdate(new ProgressUpdateEventHandlerArgs(1));
                                SC_Trace.WriteUnindent("Finished uninstalling component: {0}", name);
                            }
                            SC_Trace.WriteUnindent("Finished uninstalling blackpearl RTM base msi for K2 for SQL Reporting Services.");
                        }

                        // We need to clear the upgrade items otherwise these entries will be uninstalled later.
                        Global.ProductConfig.UpgradeItems.Clear();
                    }
                    catch
                    {
                        // Fail quietly
                    }
                }


                // we need to remove the ado.net SC_Component with the low codegroup settings
                foreach (SC_Component Comp in Global.ProductConfig.Components)
                {
                    // Removes, by GUID, components whose setup type passes AinB against CORE, that
                    // have updates and the Update custom type, when the overall install type is
                    // not Update.
                    if (Files.UIDecisionMaker.AinB(SetupTypes.CORE, Comp.SetupType) &&
                        Comp.Updates.Count > 0 &&
                        Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Update &&
                        Comp.CustomType == CustomInstallLevel.Update)
                    {
                        RemoveComponent(Comp.Guid, false);
                    }
                }



                // step 1. set the pending state of the components to be processed
                foreach (SC_Component comp in components)
                {
                    // Sets the pending state. Example: not installed and its MSI exists gives
                    // InstallPending. Installed or selected with updates, or already in Update
                    // state, gives UpdatePending. Installed with state Repair gives RepairPending.
                    // Any other combination keeps its current state and is routed to removal
                    // further down.
                    if (!comp.ComponentInstalled && File.Exists(comp.Msi))
                    {
                        comp.SetupState = SetupStates.InstallPending;
                    }
                    else if (comp.ComponentInstalled || comp.ComponentSelected)
                    {
                        if (comp.Updates.Count > 0 || comp.SetupState == SetupStates.Update)
                        {
                            comp.SetupState = SetupStates.UpdatePending;
                        }
                        else if (comp.SetupState == SetupStates.Repair)
                        {
                            comp.SetupState = SetupStates.RepairPending;
                        }
                    }
                }
                // Starts at -1 so the increment at the top of each iteration makes the first
                // component index 0. The index is copied into the iInstallingItem field and passed
                // in every event.
                int iInstalling = -1;

                // Install/Upgrade/Repair
                // Install Sequence for selected items (product components)
                foreach (SC_Component comp in components)
                {
                    iInstalling++; // The iterator

                    if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Remove)
                    {

                        SC_Trace.WriteIndent("Start of region: NOT Remove");
                        iInstallingItem = iInstalling;
                        SC_Trace.Write("Installing component: {0}", iInstalling);
                        SC_Trace.Write("Global.ProductConfig.InstallType: {0}", Global.ProductConfig.InstallType.ToString());

                        // Picks the status text. Under Update, a component that cannot be
                        // installed is switched to Removing; that state fails the pending check
                        // further down, so the component goes to RemoveComponent instead of an MSI
                        // install.
                        if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Repair || Global_Setup.bRepair)
                        {
                            UpdateInstallStatus(Global.Language.GetVariable("PROGRESS_REPAIRING"));
                            SC_Trace.Write("Repair");
                        }
                        else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update && !comp.CanInstall)
                        {
                            UpdateInstallStatus(Global.Language.GetVariable("PROGRESS_REMOVING"));
                            comp.SetupState = SetupStates.Removing;
                            SC_Trace.Write("Remove");
                        }
                        else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update && comp.SetupState == SetupStates.UpdatePending)
                        {
                            UpdateInstallStatus(Global.Language.GetVariable("CONFIG_UPDATING"));
                            SC_Trace.Write("Update");
                        }
                        else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Upgrade)
                        {
                            UpdateInstallStatus(Global.Language.GetVariable("CONFIG_UPGRADING"));
                            SC_Trace.Write("Upgrade");
                        }
                        else
                        {
                            SC_Trace.Write("Other");

                            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.VSReinstall && comp.ComponentType.Equals("CORE"))
                            {
                                UpdateInstallStatus(Global.Language.GetVariable("PROGRESS_REPAIRING"));
                                SC_Trace.Write("Modify so Core: Repair");
                            }
                            else if (comp.NewComponent)
                            {
                                //Install/Reinstall or modify scenario.
                                UpdateInstallStatus(Global.Language.GetVariable("PROGRESS_INSTALLING"));
                                SC_Trace.Write("Installing");
                            }
                            else if (!comp.CanInstall && comp.ComponentInstalled && comp.AlternateComponents.Count > 0 || comp.SetupState == SetupStates.RemovePending)
                            {
                                // The condition groups as (cannot install, installed and has
                                // alternates) or RemovePending. Either case is switched to
                                // Removing so the component takes the removal branch further down.
                                UpdateInstallStatus(Global.Language.GetVariable("PROGRESS_REMOVING"));
                                comp.SetupState = SetupStates.Removing;
                                SC_Trace.Write("Remove");
                            }
                            else
                            {
                                UpdateInstallStatus(Global.Language.GetVariable("CONFIG_UPDATING"));
                                SC_Trace.Write("Update");
                            }
                        }

                        SC_Trace.Write("SetupState: {0}", comp.SetupState.ToString());
                        // Only pending states go through the MSI branch. The switch turns each
                        // pending state into its in-progress form; for example, UpdatePending
                        // becomes Updating. The completion switch further down relies on those
                        // in-progress values.
                        if ((comp.SetupState == SetupStates.InstallPending)
                            || (comp.SetupState == SetupStates.RepairPending)
                            || (comp.SetupState == SetupStates.RemovePending)
                            || (comp.SetupState == SetupStates.UpdatePending))
                        {
                            SC_Trace.Write("SetupState: {0}", comp.SetupState.ToString());
                            switch (comp.SetupState)
                            {
                                case SetupStates.InstallPending:
                                    comp.SetupState = SetupStates.Installing;
                                    break;
                                case SetupStates.RepairPending:
                                    comp.SetupState = SetupStates.Repairing;
                                    break;
                                case SetupStates.UpdatePending:
                                    comp.SetupState = SetupStates.Updating;
                                    break;
                                case SetupStates.RemovePending:
                                    comp.SetupState = SetupStates.Removing;
                                    break;
                            }
                            SC_Trace.Write("SetupState: {0}", comp.SetupState.ToString());

                            // Notify application that the install has started
                            SC_Trace.Write("Notify process start.");
                            // The start-event text follows the same order of checks as the status
                            // text above: repair first, then Update, Upgrade, VSReinstall of CORE,
                            // and finally new versus existing components.
                            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Repair || Global_Setup.bRepair)
                            {
                                CurrentComp(new ComponentEventHandlerArgs(comp, iInstalling, Global.Language.GetVariable("PROGRESS_REPAIRING")));
                                SC_Trace.Write("Start repair");
                            }
                            else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update && comp.SetupState == SetupStates.Updating)
                            {
                                CurrentComp(new ComponentEventHandlerArgs(comp, iInstalling, Global.Language.GetVariable("CONFIG_UPDATING")));
                                SC_Trace.Write("Start update");
                            }
                            else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Upgrade)
                            {
                                CurrentComp(new ComponentEventHandlerArgs(comp, iInstalling, Global.Language.GetVariable("CONFIG_UPGRADING")));
                                SC_Trace.Write("Start upgrade");
                            }
                            else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.VSReinstall && comp.ComponentType.Equals("CORE"))
                            {
                                CurrentComp(new ComponentEventHandlerArgs(comp, iInstalling, Global.Language.GetVariable("PROGRESS_REPAIRING")));
                                SC_Trace.Write("Start repair");
                            }
                            else
                            {
                                if (comp.NewComponent)
                                {
                                    //Install/Reinstall or modify scenario.
                                    CurrentComp(new ComponentEventHandlerArgs(comp, iInstalling, Global.Language.GetVariable("PROGRESS_INSTALLING")));
                                }
                                else
                                {
                                    //Normal scenario...
                                    CurrentComp(new ComponentEventHandlerArgs(comp, iInstalling, Global.Language.GetVariable("CONFIG_UPDATING")));
                                }
                                SC_Trace.Write("comp.NewComponent: {0}", comp.NewComponent);
                            }

                            SC_Trace.Write("Chekc MSI");

                            if (File.Exists(comp.Msi))
                            {
                                SC_Trace.Write("MSI Found");
                                SourceCodeLog.LogMsg(this.ToString(), "Component - " + comp.Name, SourceCodeLog.MSG_ID.INFORMATION);
                                SourceCodeLog.LogMsg(this.ToString(), @"Install -------------------------------------------------", SourceCodeLog.MSG_ID.INFORMATION);
                            }
                            else if (!File.Exists(comp.Msi) && comp.Updates.Count > 0)
                            {
                                SC_Trace.Write("MSI not Found");
                                SourceCodeLog.LogMsg(this.ToString(), "Component - " + comp.Name, SourceCodeLog.MSG_ID.INFORMATION);
                                SourceCodeLog.LogMsg(this.ToString(), @"Update -------------------------------------------------", SourceCodeLog.MSG_ID.INFORMATION);
                            }
                            else
                            {
                                SourceCodeLog.LogMsg(this.ToString(), "File " + comp.Msi + " Not Found", SourceCodeLog.MSG_ID.INFORMATION);
                            }
                            // Builds the Windows directory with a trailing backslash, for example
                            // "C:\Windows\", and passes it as the WINDIR property.
                            string systemroot = @Environment.GetEnvironmentVariable("windir") + @"\";
                            SourceCodeLog.LogMsg(this.ToString(), "Windows Directory: " + systemroot, SourceCodeLog.MSG_ID.INFORMATION);
                            string finalDir = string.Empty;
                            string flags = string.Empty;
                            string sFlags = string.Empty;
                            //64 bit fixes

                            //Get list of selected components
                            if (comp.ComponentType == "K2X64")
                            {
                                // For the K2X64 component, one property per other selected and
                                // installed component is appended. For example, the types SERVER
                                // and WORKSPACE give ' K2BPSERVER="1" K2BPWORKSPACE="1"', so those
                                // components are reinstalled together.
                                sFlags = string.Empty;
                                //iterate through list and add to "K2XXXXX=1" to sFlags variable - need to reinstall all selected KepCentral components.
                                foreach (SC_Component kComp in Global.ProductConfig.Components)
                                {
                                    if (kComp.ComponentSelected && kComp.ComponentInstalled && kComp.ComponentType != "K2X64")
                                    {
                                        sFlags += " K2BP" + kComp.ComponentType + "=\"1\"";
                                    }
                                }
                                SourceCodeLog.LogMsg(this.ToString(), "64 bit Flags - " + sFlags, SourceCodeLog.MSG_ID.INFORMATION);
                            }

                            // Common properties are appended to every component's flags: K2X64 and
                            // K2NET4 as "1" or "0", MOSSINSTALLED "0" when WSS is present and "1"
                            // otherwise, and PEARL only for the two pearl and point licenses.
                            // Example: ' K2X64="1" K2NET4="1" MOSSINSTALLED="0" PEARL="1"'.
                            SC_Trace.Write("Global.bK264bit: {0}", Global.bK264bit);
                            if (Global.bK264bit)
                            {
                                sFlags += " K2X64=\"1\"";
                            }
                            else
                            {
                                sFlags += " K2X64=\"0\"";
                            }
                            if (Global.Net4)
                            {
                                sFlags += " K2NET4=\"1\"";
                            }
                            else
                            {
                                sFlags += " K2NET4=\"0\"";
                            }
                            if (Global.ProductConfig.GetComponent("WSS").ComponentPresent)
                            {
                                sFlags += " MOSSINSTALLED=\"0\"";
                            }
                            else
                            {
                                sFlags += " MOSSINSTALLED=\"1\"";
                            }
                            if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpoint)))
                            {
                                sFlags += " PEARL=\"0\"";
                            }
                            else if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpearl)))
                            {
                                sFlags += " PEARL=\"1\"";
                            }
                            SC_Trace.Write("sHotFixFlags: {0}", sFlags);

                            // If no existing Configuration.config was found earlier, the path is
                            // taken from ConfigAppPath instead.
                            if (!File.Exists(sConfigPath))
                                sConfigPath = Global.ProductConfig.ConfigAppPath;

                            // The Replace is case-sensitive. For example,
                            // "C:\P\configuration\Configuration.config" gives the directory
                            // "C:\P\configuration" and then "C:\P\".
                            sOldInstallPath = Path.GetDirectoryName(sConfigPath).Replace("configuration", "").Replace(@"\\", @"\");

                            // A component whose product GUID is already registered is repaired in
                            // place when update is not allowed: from its MSI file if one exists,
                            // otherwise by GUID. Everything else takes the install or upgrade
                            // branch.
                            if (InstallChecker.IsProductInstalledByGUID(comp.Guid) && finalDir == "" && !Global_Setup.bAlowUpdate)
                            {
                                string compName = InstallChecker.GetNamefromGUID(comp.Name);
                                SC_Trace.WriteIndent("Start of repair scenario for component: {0}", compName);
                                if (File.Exists(comp.Msi))
                                {
                                    SafeUpdateStatus("Repairing " + compName + " ");
                                    repair(comp.Msi, sOldInstallPath, true, false);
                                }
                                else
                                {
                                    SafeUpdateStatus("Repairing " + compName + " ");
                                    repair(comp.Guid, sOldInstallPath, true, false);
                                }
                                SC_Trace.WriteUnindent("End of repair scenario for component: {0}", compName);
                            }
                            else
                            {
                                string compName = InstallChecker.GetNamefromGUID(comp.Name);
                                SC_Trace.WriteIndent("Start of install or upgrade scenario for component {0}", compName);
                                // Outside Update installs, an installed component has its old
                                // product, CurrentInstalledGUID, set to ABSENT before the new MSI
                                // runs. Under Update only the status text changes, and patches are
                                // applied further down.
                                if (comp.ComponentInstalled && Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Update) // If command line has specified this is an upgraded scenario where to remove the old version
                                {
                                    SC_Trace.WriteIndent("Removing previously installed component: {0}", compName);
                                    SafeUpdateStatus("Removing " + compName + " ");
                                    Msi.SetInstallLevel(comp.CurrentInstalledGUID, 0, INSTALLSTATE.INSTALLSTATE_ABSENT, string.Empty);
                                    SafeUpdateStatus("Installing " + compName + " ");
                                    SC_Trace.WriteUnindent("Finished removing previously installed component: {0}", compName);
                                }
                                else if (comp.ComponentInstalled && Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update)
                                {
                                    SafeUpdateStatus("Updating " + compName + " ");
                                }
                                // The target directory comes from the INSTALLDIR variable rather
                                // than from ProductConfig.InstallDir.
                                string ipath = Config.GetVariable("[INSTALLDIR]");

                                if (!string.IsNullOrEmpty(ipath))
                                {
                                    // Builds the MSI property string. Semicolons in comp.Flags
                                    // become spaces, so "A=1;B=2" becomes "A=1 B=2".
                                    // REBOOT="ReallySuppress" keeps Windows Installer from
                                    // restarting the machine. The exit code is only traced;
                                    // success is judged afterwards by whether the GUID is
                                    // registered.
                                    flags = "INSTALLDIR=\"" + ipath + "\" ALLUSERS=\"" + Global_Setup.sUsers + "\" VS10DEVEXE=\"" + Global_Setup.sVS10DIR + "\" VS11DEVEXE=\"" + Global_Setup.sVS11DIR + "\" VS12DEVEXE=\"" + Global_Setup.sVS12DIR + "\" WINDIR=\"" + systemroot + "\"" + sFlags + " " + comp.Flags.Replace(";", " ") + " REBOOT=\"ReallySuppress\"";

                                    SC_Trace.Write("sArguments: {0}", flags);
                                    if (File.Exists(comp.Msi))
                                    {
                                        SC_Trace.WriteIndent("Installing component: {0}", compName);
                                        int installcode = Msi.Install(comp.Msi, flags);
                                        SC_Trace.Write("Exit code: {0}", installcode);
                                        SC_Trace.WriteUnindent("Finished installing component: {0}", compName);
                                    }
                                    else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update)
                                    {
                                        // the is just a update release and setup should not have any msi path on the component object we are really just applying a patch here. to premote a update release to a full installation best to use an arp update.
                                        SourceCodeLog.LogMsg(this.ToString(), @"Patching " + comp.Name, SourceCodeLog.MSG_ID.INFORMATION);
                                    }
                                }
                                else if (finalDir == "")
                                {
                                    flags = "INSTALLDIR=\"" + ipath + "\" ALLUSERS=\"" + Global_Setup.sUsers + "\" VS10DEVEXE=\"" + Global_Setup.sVS10DIR + "\" VS11DEVEXE=\"" + Global_Setup.sVS11DIR + "\" VS12DEVEXE=\"" + Global_Setup.sVS12DIR + "\" WINDIR=\"" + systemroot + "\"" + sFlags + " " + comp.Flags.Replace(";", " ") + " REBOOT=\"ReallySuppress\"";
                                    if (File.Exists(comp.Msi))
                                    {
                                        SC_Trace.WriteIndent("Installing component: {0}", compName);
                                        int installcode = Msi.Install(comp.Msi, flags);
                                        SC_Trace.Write("Exit code: {0}", installcode);
                                        SC_Trace.WriteUnindent("Finished installing component: {0}", compName);
                                    }
                                    else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update)
                                    {
                                        // the is just a update release and setup should not have any msi path on the component object we are really just applying a patch here. to premote a update release to a full installation best to use an arp update.
                                        SourceCodeLog.LogMsg(this.ToString(), @"Patching " + comp.Name, SourceCodeLog.MSG_ID.INFORMATION);
                                    }
                                }
                                else
                                {
                                    flags = "INSTALLDIR=\"" + finalDir + "\" ALLUSERS=\"" + Global_Setup.sUsers + "\" VS10DEVEXE=\"" + Global_Setup.sVS10DIR + "\" VS11DEVEXE=\"" + Global_Setup.sVS11DIR + "\" VS12DEVEXE=\"" + Global_Setup.sVS12DIR + "\" WINDIR=\"" + systemroot + "\"" + sFlags + " " + comp.Flags.Replace(";", " ") + " REBOOT=\"ReallySuppress\"";
                                    if (File.Exists(comp.Msi))
                                    {
                                        SC_Trace.WriteIndent("Installing component: {0}", compName);
                                        int installcode = Msi.Install(comp.Msi, flags);
                                        SC_Trace.Write("Exit code: {0}", installcode);
                                        SC_Trace.WriteUnindent("Finished installing component: {0}", compName);
                                    }
                                    else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update)
                                    {
                                        // the is just a update release and setup should not have any msi path on the component object we are really just applying a patch here. to premote a update release to a full installation best to use an arp update.
                                        SourceCodeLog.LogMsg(this.ToString(), @"Patching " + comp.Name, SourceCodeLog.MSG_ID.INFORMATION);
                                    }
                                }
                                // for customized component we can only unconfigure them on upgrade - meaning execute the unconfigure script just like in remove, else abort
                                // for those components (4) we always need a repair to ensure DD is lit
                                if (comp.CustomType == CustomInstallLevel.Update || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update)
                                {
                                    // Customized components and Update installs set both flags.
                                    // The modify completion step then repairs only CORE setup-type
                                    // components instead of every component.
                                    u = true;
                                    repairRequired = true;
                                }
                                SC_Trace.WriteUnindent("End of install or upgrade scenario for component: {0}", compName);
                            } // end skipping msix

                            ComponentEventHandlerArgs compEvt;

                            // update install info
                            if (InstallChecker.IsProductInstalledByGUID(comp.Guid))
                            {
                                // Success is judged by whether the product GUID is now registered.
                                // The install directory is read back from that registration, and
                                // ComponentInstalled is set to true.
                                comp.ComponentInstallDirectory = InstallChecker.GetInstallDirectoryByGUID(comp.Guid);
                                comp.ComponentInstalled = true;
                                bool updatesucceeded = true;
                                // Each patch is applied only when its target version is newer than
                                // the installed one. For example, patch 4.2 against installed 4.1
                                // is applied, while an equal version is skipped. The installed
                                // version is read again for every patch, so a patch applied
                                // earlier raises the baseline for the next.
                                foreach (KeyValuePair<string, string> update in comp.Updates)
                                {
                                    string updatePath = update.Value;
                                    // each patch is qualified by target version number and must be smaller than the highest requested version to be applied
                                    string updateVersion = InstallChecker.GetmspUpdatedVersion(update.Value);
                                    // A version string that Version cannot parse throws, and that
                                    // exception goes to the method's outer catch.
                                    Version updateversionnumber = new Version(updateVersion);
                                    Version updateCurrentversion = new Version(InstallChecker.GetInstallVersionByGUID(comp.Guid));
                                    SourceCodeLog.LogMsg(this.ToString(), comp.Name + " - Installed version is " + updateCurrentversion, SourceCodeLog.MSG_ID.INFORMATION);
                                    SourceCodeLog.LogMsg(this.ToString(), comp.Name + " - Patch version is " + updateversionnumber, SourceCodeLog.MSG_ID.INFORMATION);
                                    if (updateversionnumber.CompareTo(updateCurrentversion) > 0)
                                    {
                                        SourceCodeLog.LogMsg(this.ToString(), comp.Name + " - " + "Attempting to run the update " + updatePath, SourceCodeLog.MSG_ID.INFORMATION);
                                        // Builds the patch arguments from the component flags,
                                        // with semicolons turned into spaces, followed by sFlags.
                                        // For example, "A=1;B=2" with ' K2X64="1"' gives ' A=1 B=2
                                        // K2X64="1"'. The VS2005, VS2008 and VS2010 types also
                                        // receive the Visual Studio directory properties.
                                        string updateFlags = comp.Flags.Replace(';', ' ');
                                        string args = " " + updateFlags + sFlags;
                                        if (comp.ComponentType.Equals("VS2005", StringComparison.OrdinalIgnoreCase) || comp.ComponentType.Equals("VS2008", StringComparison.OrdinalIgnoreCase) || comp.ComponentType.Equals("VS2010", StringComparison.OrdinalIgnoreCase))
                                        {
                                            args += " VS10DEVEXE=\"" + Global_Setup.sVS10DIR + "\" VS11DEVEXE=\"" + Global_Setup.sVS11DIR + "\" VS12DEVEXE=\"" + Global_Setup.sVS12DIR + "\"" + args;
                                        }
                                        // The patch is pointed at ProductConfig.InstallDir, and
                                        // REBOOT=ReallySuppress is added so Windows Installer does
                                        // not restart the machine.
                                        args = " INSTALLDIR=\"" + Global.ProductConfig.InstallDir + "\" REBOOT=ReallySuppress " + args;
                                        SC_Trace.WriteIndent("Applying update for component: {0}", comp.Name);
                                        if (RunUpdate(updatePath, comp.Guid, args))
                                        {
                                            SourceCodeLog.LogMsg(this.ToString(), comp.Name + " update install success - " + update.Value.Substring(update.Value.LastIndexOf('\\')), SourceCodeLog.MSG_ID.INFORMATION);
                                            SC_Trace.WriteUnindent("Successfully applied update for component: {0}", comp.Name);
                                        }
                                        else
                                        {
                                            // A failed patch sets bErrors and marks the component
                                            // as failed, but the loop still tries the remaining
                                            // patches.
                                            Global_Setup.bErrors = true;
                                            SourceCodeLog.LogMsg(this.ToString(), comp.Name + " update install failed - " + update.Value.Substring(update.Value.LastIndexOf('\\')), SourceCodeLog.MSG_ID.INFORMATION);
                                            updatesucceeded = false;
                                            SC_Trace.WriteUnindent("Failed to apply update for component: {0}", comp.Name);
                                        }
                                    }
                                    else
                                    {
                                        SourceCodeLog.LogMsg(this.ToString(), comp.Name + " - " + "Skipping update " + update.Value, SourceCodeLog.MSG_ID.INFORMATION);
                                    }
                                }

                                // The uninstall registry key is added after the patch loop whether
                                // or not the patches succeeded.
                                addUninstallKeyToRegistry(comp.Guid);

                                // Chooses the completion text with the same order of checks as the
                                // start event. The flag passed to ComponentEventHandlerArgs tells
                                // the listener whether every patch succeeded.
                                if (updatesucceeded)
                                {
                                    // determine I did not fail
                                    string varContent = string.Empty;
                                    SafeUpdateStatus(InstallChecker.GetNamefromGUID(comp.Name) + " Installed");

                                    if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Repair || Global_Setup.bRepair)
                                    {
                                        varContent = Global.Language.GetVariable("CONFIG_REPAIRED");
                                    }
                                    else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update && comp.SetupState == SetupStates.Updating)
                                    {
                                        varContent = Global.Language.GetVariable("CONFIG_UPDATED");
                                    }
                                    else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Upgrade)
                                    {
                                        varContent = Global.Language.GetVariable("CONFIG_UPGRADED");
                                    }
                                    else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.VSReinstall && comp.ComponentType.Equals("CORE"))
                                    {
                                        varContent = Global.Language.GetVariable("CONFIG_REPAIRED");
                                    }
                                    else if (comp.NewComponent)
                                    {
                                        varContent = Global.Language.GetVariable("CONFIG_INSTALLED");
                                    }
                                    else
                                    {
                                        varContent = Global.Language.GetVariable("CONFIG_UPDATED");
                                    }


                                    compEvt = new ComponentEventHandlerArgs(comp, iInstalling, varContent, true);
                                    SourceCodeLog.LogMsg(this.ToString(), "Component install success - " + comp.Name, SourceCodeLog.MSG_ID.INFORMATION);
                                    SourceCodeLog.LogMsg(this.ToString(), "-------------------------------------------------", SourceCodeLog.MSG_ID.INFORMATION);
                                    SC_Trace.Write("All components successfully achieved status: {0}", varContent);
                                }
                                else
                                {
                                    string varContent = string.Empty;
                                    SafeUpdateStatus(InstallChecker.GetNamefromGUID(comp.Name) + " update install failed!");
                                    if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Repair || Global_Setup.bRepair)
                                    {
                                        varContent = Global.Language.GetVariable("CONFIG_REPAIRED");
                                    }
                                    else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update && comp.SetupState == SetupStates.Updating)
                                    {
                                        varContent = Global.Language.GetVariable("CONFIG_UPDATED");
                                    }
                                    else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Upgrade)
                                    {
                                        varContent = Global.Language.GetVariable("CONFIG_UPGRADED");
                                    }
                                    else if (comp.NewComponent)
                                    {
                                        varContent = Global.Language.GetVariable("CONFIG_INSTALLED");
                                    }
                                    else
                                    {
                                        varContent = Global.Language.GetVariable("CONFIG_UPDATED");
                                    }

                                    compEvt = new ComponentEventHandlerArgs(comp, iInstalling, varContent, false);
                                    SourceCodeLog.LogMsg(this.ToString(), "Component install failed - " + comp.Name, SourceCodeLog.MSG_ID.ERROR);
                                    SourceCodeLog.LogMsg(this.ToString(), "-------------------------------------------------", SourceCodeLog.MSG_ID.INFORMATION);
                                    SC_Trace.Write("At least one component failed to achieve status: {0}", varContent);
                                }
                            }
                            else // False
                            {
                                // When the product GUID is not registered after the MSI work, the
                                // component is marked not installed, bErrors is set and a failure
                                // event is built.
                                SafeUpdateStatus(InstallChecker.GetNamefromGUID(comp.Name) + " install failed!");
                                // we have  a convenient flag here that being ComponentInstalled we can use and just put into our gui
                                comp.ComponentInstalled = false;
                                Global_Setup.bErrors = true;
                                compEvt = new ComponentEventHandlerArgs(comp, iInstalling, Global.Language.GetVariable("PROGRESS_INSTALL_FAILED"), false);
                                SourceCodeLog.LogMsg(this.ToString(), "Component install failed - " + comp.Name, SourceCodeLog.MSG_ID.ERROR);
                                SourceCodeLog.LogMsg(this.ToString(), "-------------------------------------------------", SourceCodeLog.MSG_ID.INFORMATION);
                                SC_Trace.Write("Component install failed: {0}", comp.Name);
                            }

                            // CompleteComp is raised exactly once for every component that went
                            // through the pending branch, success or failure.
                            CompleteComp(compEvt);

                            // Moves in-progress states to their final values. States without a
                            // case, such as Removing, are left unchanged. A component that is not
                            // installed is marked Failed whatever its state.
                            if (comp.ComponentInstalled)
                            {
                                switch (comp.SetupState)
                                {
                                    case SetupStates.Installing:
                                        comp.SetupState = SetupStates.Installed;
                                        break;
                                    case SetupStates.Updating:
                                        comp.SetupState = SetupStates.Updated;
                                        break;
                                    case SetupStates.Repairing:
                                        comp.SetupState = SetupStates.Repaired;
                                        break;
                                }
                            }
                            else
                            {
                                comp.SetupState = SetupStates.Failed;
                            }
                        } // SetupStatePending
                        else
                        {
                            // Components not in a pending state are removed during modify. u is
                            // set so that the modify completion block repairs the remaining
                            // components.
                            SC_Trace.WriteIndent("Starting scenario: Remove on modify");
                            u = true;
                            iInstallingItem = iInstalling;
                            RemoveComponent(comp, iInstalling);
                            SC_Trace.WriteUnindent("Finished scenario: Remove on modify");
                        }
                        // One progress tick per component on non-remove paths, matching the tick
                        // on the Remove path.
                        ProgressUpdate(new ProgressUpdateEventHandlerArgs());
                        SC_Trace.WriteUnindent("End of region: NOT Remove");
                    }
                    else
                    {
                        SC_Trace.WriteIndent("Starting scenario: Remove all");
                        iInstallingItem = iInstalling;
                        RemoveComponent(comp, iInstalling);
                        ProgressUpdate(new ProgressUpdateEventHandlerArgs()); // VERY IMPORTANT TO UPDATE THE PROGRESS BAR
                        SC_Trace.WriteUnindent("Finished scenario: Remove all");
                    }
                    // After each component, whatever branch it took, its recorded installed state
                    // is refreshed from the live product registration.
                    Global.ProductConfig.SetInstalledComponent(comp.ComponentType, InstallChecker.IsProductInstalledByGUID(comp.Guid));
                }

                // This section is designed to only trigger on Remove all and no skipping - 
                // so upon remove we need to get rid of all K2 smwrt GUIDS before finishing
                if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Remove && Global.ProductConfig.UpgradeItems.Count > 0)
                {
                    // On a full remove, upgrade items, which are legacy products outside the
                    // current component list, are removed by GUID after the main loop.
                    SC_Trace.WriteIndent("Removing legacy components not in current product model...");
                    SafeUpdateStatus(Global.Language.GetVariable("PROGRESS_REMOVE_LEGACY"));
                    foreach (string[] upgradeItem in Global.ProductConfig.UpgradeItems)
                    {
                        RemoveComponent(upgradeItem[0], false);
                    }
                    SC_Trace.WriteIndent("Finished removing legacy components not in current product model.");
                }


                // FileCheck points to Configuration.config under the install directory's config
                // folder, or is empty when no folder name is set. An empty or missing path falls
                // through to the CONFIGURATION component's registered directory; if that lookup
                // throws, the exception is ignored.
                string FileCheck = string.Empty;
                if (string.IsNullOrEmpty(Global_Setup.sConfigFolder))
                {
                    FileCheck = string.Empty;
                }
                else
                {
                    // after install/ or Upgrade or repair
                    FileCheck = Path.Combine(Global.ProductConfig.InstallDir, Global_Setup.sConfigFolder + @"\Configuration.config");
                }

                // Some VS modes like modify result in a false install path so we to revert to the more trust worthy uninstall key contents
                try
                {
                    // File.Exists returns false for an empty string, so an empty FileCheck always
                    // takes the fallback.
                    if (!File.Exists(FileCheck))
                        FileCheck = Path.Combine(InstallChecker.GetInstallDirectoryByGUID(Global.ProductConfig.GetComponent("CONFIGURATION").Guid), Global_Setup.sConfigFolder + @"\Configuration.Config");
                }
                catch
                {
                    //BTN22830: remove/uninstall exception in SetupStates.STATE_REMOVING switch statement - if nothing is installed so no Configuration.config exists
                }


                // Modify using Files.Restore
                if (Global_Setup.bModify) // make sure we finish the recorded scenario!
                {
                    // Modify completion runs only when u was set by a removal or a customized
                    // install; without it, no repair or config restore happens here.
                    if (u)
                    {
                        SourceCodeLog.LogMsg(this.ToString(), "bModify == true && repairRequired == true", SourceCodeLog.MSG_ID.INFORMATION);

                        SC_Trace.WriteIndent("Flagging components for modify scenario...");
                        // With repairRequired set, only CORE setup-type components are queued for
                        // repair; otherwise every component is queued. Only those still installed
                        // are actually repaired.
                        List<SC_Component> reinstall = new List<SC_Component>();
                        // flag all pre-removed components to the gui
                        foreach (SC_Component comp in Global.ProductConfig.Components)
                        {
                            if (repairRequired)
                            {
                                if (comp.SetupType == SetupTypes.CORE)
                                {
                                    reinstall.Add(comp);
                                    SC_Trace.Write("Flagged: {0}", comp.Name);
                                }
                            }
                            else
                            {
                                reinstall.Add(comp);
                                SC_Trace.Write("Flagged: {0}", comp.Name);
                            }
                        }
                        SC_Trace.WriteUnindent("Finished flagging components for modify scenario.");

                        SourceCodeLog.LogMsg(this.ToString(), "repairOnlyRequiredComponents == " + repairRequired.ToString().ToLower(), SourceCodeLog.MSG_ID.INFORMATION);

                        // The floater total is the queue size plus one, so 5 queued components
                        // give 6, and the final call fills it completely.
                        int tree = reinstall.Count + 1;
                        ProgressFloater(-1, tree, 0);
                        SC_Trace.WriteIndent("Repairing components for modify scenario...");
                        foreach (SC_Component comp in reinstall)
                        {
                            if (comp.ComponentInstalled)
                            {
                                SafeUpdateStatus(Global.Language.GetVariable("PROGRESS_FINALIZE"));
                                ProgressFloater(0, tree, 1);
                                if (File.Exists(comp.Msi))
                                {
                                    repair(comp.Msi, string.Empty, false, repairRequired);
                                }
                                else
                                {
                                    repair(comp.Guid, string.Empty, false, repairRequired);
                                }
                            }
                        }
                        ProgressFloater(0, tree, tree);
                        SC_Trace.WriteUnindent("Finished repairing components for modify scenario.");
                        SC_Trace.WriteIndent("Restoring backed up config files for modify-remove scenario...");

                        Config.SetConfigFiles2();
                        if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.VSReinstall || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.End_User_RDP || Global_Setup.bModify)
                        {
                            bool removecomp = false;
                            // Config files are restored from backup only when at least one
                            // selected component is no longer registered, which means something
                            // was actually removed.
                            for (int i = 0; i < Global.ProductConfig.Components.Count; i++)
                            {
                                SC_Component comp = Global.ProductConfig.Components[i];
                                if (comp.ComponentSelected && !InstallChecker.IsProductInstalledByGUID(comp.Guid))
                                {
                                    removecomp = true;
                                    break;
                                }
                            }
                            if (removecomp)
                            {
                                SourceCodeLog.LogMsg("Installer", "Modify scenario: At least one component was removed. Starting to restore config files from backup folder " + Global.sBackupPath + " ...", SourceCodeLog.MSG_ID.INFORMATION);
                                if (Directory.Exists(Global.sBackupPath))
                                {
                                    // build list of files that need to be restored
                                    List<string> cfgFiles = new List<string>();
                                    SourceCodeLog.LogMsg("Installer", "Building config file restore list...", SourceCodeLog.MSG_ID.INFORMATION);
                                    // The restore list holds config files from cfgFilesSettings
                                    // whose expanded path exists and whose MsiForceOverwrite flag
                                    // is set. Each file appears once.
                                    foreach (string key in Global.cfgFilesSettings.Keys)
                                    {
                                        ComponentConfigFiles ccf = Global.cfgFilesSettings[key];
                                        foreach (string configFile in ccf.ConfigFiles.Keys)
                                        {
                                            ConfigUpdateSettings cus = ccf.ConfigFiles[configFile];
                                            string fullPath = Config.ReplaceVars(cus.FileName);
                                            if (File.Exists(fullPath) && cus.MsiForceOverwrite && !cfgFiles.Contains(fullPath))
                                            {
                                                cfgFiles.Add(fullPath);
                                                SourceCodeLog.LogMsg("Installer", fullPath + " added to config file restore list.", SourceCodeLog.MSG_ID.INFORMATION);
                                            }
                                        }
                                    }

                                    DirectoryInfo dir = new DirectoryInfo(Global.sBackupPath);
                                    DirectoryInfo[] dirFiles = dir.GetDirectories();
                                    foreach (string cfg in cfgFiles)
                                    {
                                        // The part up to the first backslash is dropped, so
                                        // "C:\P\web.config" becomes "P\web.config". Each top-level
                                        // folder under the backup path is searched for that
                                        // relative path.
                                        string relPath = cfg.Substring(cfg.IndexOf(@"\") + 1);
                                        foreach (DirectoryInfo di in dirFiles)
                                        {
                                            string backup = Path.Combine(di.FullName, relPath);
                                            if (File.Exists(backup))
                                            {
                                                SourceCodeLog.LogMsg("Installer", "Backup file for " + cfg + " located in " + backup, SourceCodeLog.MSG_ID.INFORMATION);
                                                // Every matching backup is copied with overwrite, so
                                                // when several backup folders hold the same file,
                                                // the last folder enumerated wins.
                                                File.Copy(backup, cfg, true);
                                                SourceCodeLog.LogMsg("Installer", backup + " successfully restored to " + cfg, SourceCodeLog.MSG_ID.INFORMATION);
                                                SC_Trace.Write(backup + " successfully restored to " + cfg);
                                            }
                                        }
                                    }
                                }
                                else
                                    SC_Trace.Write("Skipping config file backup restore, backup directory does not exist.");
                            }
                        }
                        SC_Trace.WriteIndent("Finished restoring backed up config files for modify-remove scenario.");
                    }
                }

                // These restores mirror the earlier preserve steps and must come after all MSI
                // work: backup files, web security nodes from webpreserve, then component XML
                // entries for the UpgradePre window.
                RestoreBackupFiles();

                RestoreWebSecuritySettings(webpreserve);

                Configuration.RestoreComponentXMLFileEntries(RestorationWindow.UpgradePre);

                // Special case for SFv.4 on Sharepoint upgrade of previous install of SF v3 - due to disparities in OOB methods and overwriting of hostserver bin per config page component which could be un-selected the PluginsNodes are always lost.
                // Rather than some sort of case check for presence - simply ensure the preserved ones are re-inserted, that preserve takes placed before a potential overwrite of the config file.
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Upgrade &&
                    !Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SmartForms)) &&
                    PluginsNodes != null)
                {
                    // Runs only for non-SmartForms upgrades that captured plug-in nodes. Entries
                    // are matched by their Name attribute. For example, saved A, B and C against
                    // current A and C means only B is appended.
                    SC_Trace.Write("Found {0} candidate nodes to preserve {0}", PluginsNodes.Count);
                    if (File.Exists(path))
                    {
                        SC_Trace.Write("Found K2ForSharePoint.config file");

                        XmlDocument xdPlugin = new XmlDocument();
                        xdPlugin.Load(path);
                        XmlNode pluginsParent = xdPlugin.SelectSingleNode("//Solutions");
                        // Collects the Name attribute of every Solution element already in the
                        // file, and each saved node is checked against this list.
                        List<string> currentNodeNames = xdPlugin.SelectNodes("//Solution").Cast<XmlNode>().Select(node => node.Attributes["Name"].Value).ToList();
                        SC_Trace.Write("There are currently: {0} nodes in the file and {1} on the preserve list", currentNodeNames.Count, PluginsNodes.Count);
                        foreach (XmlNode savedPlugin in PluginsNodes)
                        {
                            string pluginName = savedPlugin.Attributes["Name"].Value;
                            if (!currentNodeNames.Contains(pluginName))
                            {
                                SC_Trace.Write("Node {0} not on the present list, restoring...", pluginName);
                                // ImportNode copies the saved node, with its children, into this
                                // document first, because a node that belongs to the earlier
                                // document cannot be appended here directly.
                                pluginsParent.AppendChild(xdPlugin.ImportNode(savedPlugin, true));
                            }
                            else
                            {
                                SC_Trace.Write("Node {0} is on the present list, ignored.", pluginName);
                            }
                        }
                        xdPlugin.Save(path);
                        SC_Trace.Write("Done updating nodes.");
                    }
                    else
                    {
                        SC_Trace.Write("{0} file no longer exists, will not restore.", path);
                    }
                }

                if ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.KepMigration &&
                     Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SmartForms))) ||
                    (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.VSReinstall &&
                     Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SmartForms)) &&
                     Global.ProductConfig.GetComponent("SERVER_SF").ComponentSelected))
                {
                    // We also need to restore the HostServerLogging.config
                    string loggingFile = Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"Host Server\Bin\HostServerLogging.config");
                    // For SmartForms KepMigration, or SmartForms VSReinstall with SERVER_SF
                    // selected, the logging file saved under the backup name earlier replaces the
                    // one the MSI laid down. Nothing changes if no backup exists.
                    string backupLogging = Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"K2 smartforms Setup\ConfigurationBackup\HostServerLogging.config_pre-K2 Forms");
                    if (File.Exists(backupLogging))
                    {
                        if (File.Exists(loggingFile))
                        {
                            IO.DeleteFile(loggingFile, false);
                        }
                        IO.CopyFile(backupLogging, loggingFile, true);
                        SC_Trace.Write("Restored backup Hostserverlogging.config");
                    }
                }

                // final repair would be required upon upgrade
                if (Global_Setup.bAlowUpdate)
                {
                    // After an upgrade, every installed component is repaired from its MSI path.
                    // The floater total is the component count plus one.
                    int iTree = Global.ProductConfig.Components.Count + 1;
                    ProgressFloater(-1, iTree, 0);
                    int c = 0;
                    SC_Trace.WriteIndent("Repairing after upgrade...");
                    foreach (SC_Component comp in Global.ProductConfig.Components)
                    {
                        // c counts every component, including ones skipped because they are not
                        // installed, so the floater position follows the list index.
                        c++;
                        if (comp.ComponentInstalled)
                        {
                            SafeUpdateStatus(Global.Language.GetVariable("PROGRESS_FINALIZE"));
                            ProgressFloater(c, Global.ProductConfig.Components.Count, 1);
                            SC_Trace.WriteIndent("Repairing component: {0}", comp.Name);
                            repairOnUpgrade(comp.Msi, string.Empty, false);
                            SC_Trace.WriteUnindent("Finished repairing component: {0}", comp.Name);
                        }
                    }
                    ProgressFloater(0, iTree, iTree);
                    SC_Trace.WriteUnindent("Finished repairing after upgrade.");

                    // Builds a comma-separated list of component types to unconfigure on upgrade,
                    // including only components that are both installed and selected. Each type
                    // carries a trailing comma, so "A,B," splits into A, B and an empty last
                    // entry.
                    string sComponentConfigs = string.Empty;
                    foreach (SC_Component comp in Global.ProductConfig.Components)
                    {
                        if (comp.ComponentInstalled && comp.ComponentSelected && comp.UnconfigureOnUpgrade)
                        {
                            sComponentConfigs += comp.ComponentType + ",";
                        }
                    }
                    if (!String.IsNullOrEmpty(sComponentConfigs))
                    {
                        SourceCodeLog.LogMsg(this.ToString(), "Removing configuration settings", SourceCodeLog.MSG_ID.INFORMATION);
                        try
                        {
                            SafeUpdateStatus("Removing shortcuts");
                            Global.bRemoveShortcuts = true;
                            Global.aSmartConfigure.Clear();
                            // The split keeps empty entries, so RemoveIcons receives the trailing
                            // empty string too. A failure here is logged only as a warning.
                            string[] split = sComponentConfigs.Trim().Split(new[] { @"," }, StringSplitOptions.None);
                            Files.UnInstall.RemoveIcons(split);
                        }
                        catch (Exception uiErr)
                        {
                            SourceCodeLog.LogMsg(this.ToString(), "Shortcut removal failed: " + uiErr.Message, SourceCodeLog.MSG_ID.WARNING);
                        }
                    }
                }
                // Configure other features

                if (Global_Setup.bAlowUpdate || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update)
                {
                    // Restore Mail Templates
                    if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Remove)
                    {
                        // Settings captured before the MSI work are restored here, and only when
                        // not removing: mail template and host server config when SERVER is
                        // installed, K2Services entries when WORKSPACE is installed, and the
                        // toolbox registry.
                        if (Global.ProductConfig.GetComponent("SERVER").ComponentInstalled)
                        {
                            SC_Trace.WriteIndent("Restoring mail template...");
                            RestoreMailTemplate();
                            SC_Trace.WriteUnindent("Finished restoring mail template.");
                            RenameHostServerConfig();
                        }

                        if (Global.ProductConfig.GetComponent("WORKSPACE").ComponentInstalled)
                        {
                            SC_Trace.WriteIndent("Restoring custom K2Services entries...");
                            RestoreK2ServicesCustomEntries();
                            SC_Trace.WriteIndent("Finished restoring custom K2Services entries.");
                        }

                        RestoreVSToolboxRegistry();
                    }
                }

                //restore logging blocks
                if (Global.ProductConfig.GetComponent("SERVER_SF").ComponentPresent && Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Remove)
                {
                    // Restores the logging nodes captured earlier; the dictionary may be empty if
                    // the file did not exist at that time.
                    RestoreLoggingNodes(hostServerLoggingFile, loggingConfigBackup);
                }
                else
                    SC_Trace.Write("Skip logging restore");

                EnsureGSG();


                // For the Designer and Runtime licenses, the BaseUrl node in HelpTopics.xml is
                // rewritten to a help location joined to the install directory. The Runtime
                // license picks one help file and Designer the other, and Remove uses a fixed
                // online page.
                if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Designer)) ||
                    Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Runtime)))
                {
                    // We need to edit the HelpTopics.xml file to point to the correct help. 
                    string HelpTopics = Path.Combine(Global.ProductConfig.InstallDir, @"Bin\HelpTopics.xml");
                    if (File.Exists(HelpTopics))
                    {
                        XmlDocument HelpTopicsDoc = new XmlDocument();
                        HelpTopicsDoc.Load(HelpTopics);
                        XmlNode node = HelpTopicsDoc.DocumentElement.SelectSingleNode("BaseUrl");
                        if (node != null)
                        {
                            string relPath = string.Empty;
                            if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Remove)
                            {
                                // This will only be used when we uninstall using Setup.exe
                                relPath = @"http://help.product.example/en/UserGuide.aspx?page";
                            }
                            else
                            {
                                // The chosen relative path is joined to InstallDir. For example,
                                // "C:\P" becomes "C:\P\Help\" followed by the file name.
                                relPath = Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Runtime)) ? @"Help\K2blackpearl.chm" : @"Help\K2blackpoint.chm";
                            }
                            node.InnerText = Path.Combine(Global.ProductConfig.InstallDir, relPath);
                            HelpTopicsDoc.Save(HelpTopics);
                        }
                    }
                }

                // Shortcuts are recreated after the install work on every path except Remove: the
                // pearl and point licenses get setup shortcuts and SmartForms gets its own set.
                if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Remove)
                {
                    if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpearl)) ||
                        Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpoint)))
                    {
                        EnsureSetupShortcuts();
                    }
                    else if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SmartForms)))
                    {
                        EnsureSFShortcuts();
                    }
                }



                // Config file updates
                // 1. Insert server connection info

                if (File.Exists(FileCheck))
                {
                    // Writes the install's connection string back into Configuration.config.
                    // XmlAttributeCollection.Append replaces an attribute that already has the
                    // same name, so the existing value attribute is overwritten rather than
                    // duplicated.
                    XmlDocument xdcfg = new XmlDocument();
                    xdcfg.Load(FileCheck);
                    XmlNode configuration = xdcfg.DocumentElement;
                    XmlNode configdb = configuration.SelectSingleNode("configurationdatabase");
                    XmlNode connectionstring = configdb.SelectSingleNode("add [@key = 'connectionString']");
                    XmlAttribute value = xdcfg.CreateAttribute("value");
                    value.Value = Global.sDbConnectionString;
                    // The same replacement applies to each database/add node below. They receive
                    // the master connection string derived from the install's connection string,
                    // because the node needs master database access.
                    connectionstring.Attributes.Append(value);

                    //Update the Connectionstring value in the database node to be the same as was used during the install
                    XmlNodeList databaseNodeList = configuration.SelectNodes("database/add");
                    // the connectionstring is for the user, this requires master db access
                    DatabaseFunctions.DBConnection dbInfo = DatabaseFunctions.GetDBConnectionInfo(Global.sDbConnectionString);

                    // Every database/add node gets the same master connection string; an empty
                    // node list leaves the file unchanged apart from the value attribute.
                    foreach (XmlNode configNode in databaseNodeList)
                    {
                        XmlAttribute connectionstringAttribute = xdcfg.CreateAttribute("connectionstring");
                        connectionstringAttribute.Value = dbInfo.MasterConnectionString;
                        configNode.Attributes.Append(connectionstringAttribute);
                    }
                    xdcfg.Save(FileCheck);
                    SourceCodeLog.LogMsg(this.ToString(), "K2 Database connectionstring updated.", SourceCodeLog.MSG_ID.INFORMATION);
                }


                // update machine.config file
                if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Remove && Global_Setup.bFixMachineConfig)
                {
                    // Runs only on Remove when the machine-config flag is set. It deletes leftover
                    // layout and product folders under the common program files directory and, on
                    // 64-bit, also under its x86 counterpart.
                    string sProgramFilesDir = Environment.GetEnvironmentVariable("CommonProgramFiles");

                    if (Global.bK264bit)
                    {
                        // Derives the x86 folder by swapping the ProgramFiles prefix. For example,
                        // "C:\Program Files\Common Files" becomes "C:\Program Files (x86)\Common
                        // Files".
                        string sProgramFilesX86Dir =
                            sProgramFilesDir.Replace(@Environment.GetEnvironmentVariable("ProgramFiles"),

                                                     @Environment.GetEnvironmentVariable("ProgramFiles(x86)"));
                        //remove files and folders
                        Global_Setup.DeleteFolderStructure(Global_Setup.sPath, sProgramFilesX86Dir + @"\Microsoft Shared\web server extensions\12\TEMPLATE\LAYOUTS\k2blackpearlpages",
                                                           sProgramFilesX86Dir + @"\Microsoft Shared\web server extensions\12\TEMPLATE\LAYOUTS\webworkflow",
                                                           sProgramFilesX86Dir + @"\Microsoft Shared\web server extensions\14\TEMPLATE\LAYOUTS\k2blackpearlpages",
                                                           sProgramFilesX86Dir + @"\Microsoft Shared\web server extensions\14\TEMPLATE\LAYOUTS\webworkflow",
                                                           sProgramFilesX86Dir + @"\K2 BlackPearl",
                                                           sProgramFilesDir + @"\Microsoft Shared\web server extensions\12\TEMPLATE\LAYOUTS\k2blackpearlpages",
                                                           sProgramFilesDir + @"\Microsoft Shared\web server extensions\12\TEMPLATE\LAYOUTS\webworkflow",
                                                           sProgramFilesDir + @"\Microsoft Shared\web server extensions\14\TEMPLATE\LAYOUTS\k2blackpearlpages",
                                                           sProgramFilesDir + @"\Microsoft Shared\web server extensions\14\TEMPLATE\LAYOUTS\webworkflow",
                                                           sProgramFilesDir + @"\K2 BlackPearl");
                    }
                    else
                    {
                        Global_Setup.DeleteFolderStructure(Global_Setup.sPath, sProgramFilesDir + @"\Microsoft Shared\web server extensions\12\TEMPLATE\LAYOUTS\k2blackpearlpages", sProgramFilesDir + @"\Microsoft Shared\web server extensions\12\TEMPLATE\LAYOUTS\webworkflow", sProgramFilesDir + @"\Microsoft Shared\web server extensions\14\TEMPLATE\LAYOUTS\k2blackpearlpages", sProgramFilesDir + @"\Microsoft Shared\web server extensions\14\TEMPLATE\LAYOUTS\webworkflow", sProgramFilesDir + @"\K2 BlackPearl");
                    }
                    //Clean up GACs

                    if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpearl)) ||
                        Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpoint)))
                    {
                        // The pearl and point licenses also remove machine.config entries after
                        // clearing their GAC files, while SmartForms only clears its own GAC set.
                        FileRegister.RemoveGACFiles();
                        // remove the config entries
                        RemoveMachingConfigEntries();
                    }
                    else if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SmartForms)))
                    {
                        FileRegister.RemoveSmartFormsGACFiles();
                    }
                }


                // The cleanup steps from here to the end run on every path. Errors while removing
                // P&D remnants are traced and do not stop the later steps.
                removeOrphanShortcuts();

                // Cleanup P&D remnants 
                try
                {
                    if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpearl)))
                    {
                        // remove any downstream P&D Beta remnants
                        RemovePandDBetaRemnants();
                        // remove P&D remnants uninstall is expected to be via Setup.exe
                        RemovePandDRemnants();
                        // The folder path is built by plain concatenation, so InstallDir is
                        // expected to have no trailing backslash.
                        string pd = Global.ProductConfig.InstallDir + @"\K2 Package and Deploy Setup";
                        IO.DeleteFolder(pd);
                    }
                }
                catch (Exception e)
                {
                    SC_Trace.Write("Unable to remove P&D remnants: {0}", e.ToString());
                }

                // check for K2 For Visual Studio Beta2 remnants and remove
                RemoveBeta2Remnants();

                SC_Trace.Write("Start remove old SP Configuration wizard");
                // Remove old K2 Configuration exe since just see the folder second time round
                if (Global.AnyComponentPresent("MOSS2010") && Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2blackpearl)) && Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Upgrade)
                {
                    SC_Trace.Write("Remove old SP Configuration wizard");
                    RemoveOldK2ConfigurationWizard();
                    SC_Trace.Write("Successfully removed SP Configuration wizard");
                }

                RemovePointKeys();

                RemoveSIPShortcut();

                // patch the registry keys with out dirname framwework stuff.
                FixRegistryInstallDirs();

                RemoveAnyRemainingOldComponents();

                //If user is removing blackpearl then we need to remove registry and start menu entries, files are already removed by remove scenario
                if (Global.ProductConfig.BlackpearlLicense && Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Remove)
                {
                    // On a full remove under the blackpearl license, registry and Start-menu
                    // entries are cleared here, since the files were already removed by the
                    // component loop.
                    Files.UnInstall.RemoveSourceCodeRegistryNodes();
                }

                CopyRedist();

                #endregion
                SC_Trace.WriteUnindent("Finished with main installer thread.");
            }
            catch (Exception err)
            {
                // Any exception skips every remaining step, sets bErrors, and logs the message
                // together with the stack trace. Components may be left in an in-progress
                // SetupState.
                Global_Setup.bErrors = true;
                SourceCodeLog.LogMsg(this.ToString(), "Exception occurred in main install() method: " + err.Message, SourceCodeLog.MSG_ID.ERROR);
                SC_Trace.WriteUnindent("Exception occurred in main installer thread: {0} StackTrace: {1}", err.Message, err.StackTrace);
            }

            // SetupComplete sits after the try/catch, so it runs whether the body finished or an
            // exception was caught.
            SetupComplete();
        }

    }
}
