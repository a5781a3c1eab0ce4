/*
 * Removes the configuration that setup left on the machine when components are uninstalled. This
 * covers shortcuts, registry keys, Windows services, machine.config and devenv.exe.config nodes,
 * SharePoint features, web parts and solution files, IIS virtual directories and report server
 * settings. RunUnconfigures walks Global.aconfigs and passes each installed component's code to
 * RunUnconfigure. RunUnconfigure dispatches to the matching UnInstall* or Delete* helper, gated by
 * Global.aSmartUnconfigure or Global.bUnconfigureAll, and then removes the component's registered
 * registry keys. The class is static, so the optional progress worker and the last-read feature
 * and web part lists live in shared fields. Most helpers catch and log their own exceptions, so
 * one failed step rarely stops the rest of the uninstall.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Diagnostics;
using System.DirectoryServices;
using System.Net;
using System.Xml;
using Microsoft.Win32;
using SourceCode.Install.Common;
using SourceCode.Configuration.Authoring;
using SourceCode.Install.Common.Classes;
using static SourceCode.SetupManager.Configuration;

namespace SourceCode.SetupManager.Files
{
    /// <summary>
    /// Static helper, so every piece of state is held in the three static fields below and persists
    /// for the life of the process across separate uninstall runs.
    /// </summary>
    public static class UnInstall
    {
        /// <summary>
        /// Selects which SharePoint hive folder the DeleteSolutions overloads search; the member
        /// suffix is the folder number under Web Server Extensions (12, 14 or 15), as their switch
        /// cases show.
        /// </summary>
        enum SharepointVersion
        {
            SP12,
            SP14,
            SP15
        };

        /// <summary>
        /// Feature list loaded by UnregisterFeatures from Config.GetFeatures; it is overwritten on
        /// each call and read only inside that call.
        /// </summary>
        private static ArrayList _features;
        /// <summary>
        /// Progress sink set by RunUnconfigures(InstallerWorker). While it is null, RunUnconfigure
        /// and RunUnconfigures skip the progress events; once set it is never cleared, so later
        /// parameterless runs still report to the same worker.
        /// </summary>
        private static InstallerWorker _installWorker = null;
        /// <summary>
        /// Web part list shared by UnregisterFeatures and UnregisterWebParts; each method reassigns
        /// it from Config.GetWebParts before iterating, so neither depends on what the other left
        /// behind.
        /// </summary>
        private static ArrayList _webparts;

        /// <summary>
        /// Deletes one shortcut file and then its folder when that folder holds no files. A missing
        /// shortcut is logged, not treated as an error, and every exception is caught and logged
        /// here, so callers such as GenericDeleteShortcut never see a failure.
        /// </summary>
        public static void DeleteShortcut(string sName)
        {
            try
            {
                if (File.Exists(sName))
                {
                    File.Delete(sName);
                    SourceCodeLog.LogMsg("Uninstall", sName + " shortcut removed");
                }
                else
                {
                    SourceCodeLog.LogMsg("Uninstall", sName + " shortcut not found");
                }
                // Runs even when the shortcut was not found, so an empty leftover folder from an
                // earlier partial uninstall is still removed.
                string shortcutDirectory = Path.GetDirectoryName(sName);
                if (Directory.Exists(shortcutDirectory))
                {
                    // Only files are counted; a folder that still has subfolders passes this
                    // check, but the non-recursive Directory.Delete then throws for a non-empty
                    // directory and the catch logs it.
                    if (Directory.GetFiles(shortcutDirectory,"*.*").Length == 0)
                    {
                        Directory.Delete(shortcutDirectory);
                        SourceCodeLog.LogMsg("Uninstall", sName + " directory removed");
                    }
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "Unable to remove shortcut: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds candidate shortcut paths for every product tag and deletes whichever exists. The
        /// template is a composite format string with the slots {0} start menu or desktop root, {1}
        /// product tag, {2} shortcut name and {3} a fixed product folder name, so each caller
        /// chooses which parts appear and in what nesting. Per tag it formats one path under the
        /// newer root and one under the older Server 2003 root.
        /// </summary>
        public static void GenericDeleteShortcut(string template, string name, bool desktop = false)
        {
            SC_Trace.WriteIndent("Start Generic Delete Shortcut");

            // The tag list always starts with the product tag, product type and licence type. A
            // duplicate tag only causes a repeated delete attempt that logs "not found".
            List<string> productTags = new List<string>()
            {
                Global.sProductTag,
                Global.sProductType,
                Global.ProductConfig.LicenseType
            };

            // Community licences also try one extra folder name, so shortcuts filed under that
            // name are found.
            if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Community)))
            {
                productTags.Add("K2 smartforms");
            }

            // Full licences add five earlier folder-name variants; each one costs an extra
            // DeleteShortcut call for every template passed in.
            if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Full)))
            {
                productTags.Add("K2 Package and Deployment");
                productTags.Add("K2 Package and Deployment (Beta)");
                productTags.Add("K2 Package and Deployment (Beta 2)");
                productTags.Add("K2 Package and Deployment (Beta 2 TR)");
                productTags.Add("K2 Package and Deployment (Beta 2 TR2)");
            }

            string formattedShortcut, alternativeFormattedShortcut;
            foreach (string productTag in productTags)
            {
                // Reset per tag so that a documentation tag combined with a non-documentation
                // template ends with empty paths, rather than reusing the previous tag's paths.
                formattedShortcut = string.Empty;
                alternativeFormattedShortcut = string.Empty;

                // Documentation for engine has some other rules than for blackpoint
                if (productTag.ToLower().Contains("k2 blackpoint documentation") && Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Data)
                {
                    // Only documentation label has name2
                    if (template.Contains("Documentation"))
                    {
                        // For this documentation tag the newer path puts a fixed folder name in
                        // {1} instead of the tag, while the older Server 2003 path keeps the tag
                        // itself in {1}.
                        formattedShortcut = string.Format(template,
                                                          desktop ? Config.GetVariable("[DESKTOPDIRECTORY]") : CommonPaths.Server2008StartMenuPath,
                                                          "K2 blackpoint",
                                                          name,
                                                          "K2 blackpearl");

                        alternativeFormattedShortcut = string.Format(template,
                                                          desktop ? CommonPaths.Server2003DesktopPath : CommonPaths.Server2003StartMenuPath,
                                                          productTag,
                                                          name,
                                                          "K2 blackpearl");
                    }
                }
                else if (productTag.ToLower().Contains("k2 blackpearl documentation") && Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Data)
                {
                    // Only documentation has name2
                    if (template.Contains("Documentation"))
                    {
                        // Same split as the previous documentation branch, with the other fixed
                        // folder name in {1} of the newer path.
                        formattedShortcut = string.Format(template,
                                                          desktop ? Config.GetVariable("[DESKTOPDIRECTORY]") : CommonPaths.Server2008StartMenuPath,
                                                          "K2 blackpearl",
                                                          name,
                                                          "K2 blackpearl");

                        alternativeFormattedShortcut = string.Format(template,
                                                          desktop ? CommonPaths.Server2003DesktopPath : CommonPaths.Server2003StartMenuPath,
                                                          productTag,
                                                          name,
                                                          "K2 blackpearl");
                    }
                }
                else
                {
                    // Default case: the tag fills {1} in both paths. Example: template
                    // "{0}\\{1}\\{1} {2}", tag T and name "Server.lnk" give <root>\T\T Server.lnk.
                    formattedShortcut = string.Format(template,
                                                      desktop ? Config.GetVariable("[DESKTOPDIRECTORY]") : CommonPaths.Server2008StartMenuPath,
                                                      productTag,
                                                      name,
                                                      "K2 blackpearl");

                    alternativeFormattedShortcut = string.Format(template,
                                                      desktop ? CommonPaths.Server2003DesktopPath : CommonPaths.Server2003StartMenuPath,
                                                      productTag,
                                                      name,
                                                      "K2 blackpearl");
                }
                SC_Trace.Write("Delete shortcut: {0}", formattedShortcut);
                SC_Trace.Write("Or Delete shortcut: {0}", alternativeFormattedShortcut);

                // The existence of the newer path decides which one is deleted. When neither path
                // exists, DeleteShortcut receives the older path, logs "not found" and still
                // considers removing that path's empty folder.
                DeleteShortcut(File.Exists(formattedShortcut) ? formattedShortcut : alternativeFormattedShortcut);
            }

            SC_Trace.WriteUnindent("End Generic Delete Shortcut");
        }

        /// <summary>
        /// Removes shortcuts only, without the services, registry and config teardown that
        /// RunUnconfigure performs. Matching is case-sensitive, and codes not listed in the switch,
        /// such as VS2012 or WEB_SF, are ignored silently.
        /// </summary>
        public static void RemoveIcons(IEnumerable<string> componentNames)
        {
            //Delete shortcuts:
            foreach (string componentName in componentNames)
            {
                switch (componentName)
                {
                    case "SERVER":
                        DeleteServerShortcuts();
                        break;
                    case "STUDIO":
                        DeleteVsShortcuts();
                        break;
                    case "WORKSPACE":
                        DeleteWorkspaceShortcuts();
                        break;
                    case "CONFIGURATION":
                        DeleteConfigShortcuts();
                        break;
                    case "HELP":
                        DeleteHelpShortcuts();
                        break;
                }
            }
        }

        /// <summary>
        /// Unconfigures one component by its code. Each case acts only when the code is in
        /// Global.aSmartUnconfigure or Global.bUnconfigureAll is set. Afterwards, whatever the
        /// switch did, the component's registry keys from ProductConfig are uninstalled. Every
        /// exception is logged with its stack trace and swallowed, so RunUnconfigures moves on to
        /// the next component.
        /// </summary>
        public static void RunUnconfigure(string componentName)
        {
            SC_Trace.WriteIndent("Attempt to un-configure component: " + componentName);
            try
            {
                //Update the progress bar(s)
                if (_installWorker != null)
                {
                    // GetComponent(componentName).Name is read without a null check; an unknown
                    // code throws here, before any case runs, and the catch below logs it.
                    _installWorker.install_ProgressMessageUpdateEvent("Removing " + Global.ProductConfig.GetComponent(componentName).Name + " settings.");
                    // Sends (1, total configs, 1) for each component, against the (-1, total, 0)
                    // that RunUnconfigures sends once before its loop.
                    _installWorker.install_UpdateComponentProgressEvent(1, Global.aconfigs.Count, 1);
                }

                switch (componentName)
                {
                    #region Server
                    // Server teardown order: stop and unregister the services, then delete
                    // shortcuts, then remove the performance counters.
                    case "SERVER":
                        if (Global.aSmartUnconfigure.Contains("SERVER") || Global.bUnconfigureAll)
                        {
                            UnInstallServer();
                            DeleteServerShortcuts();
                            UnInstallServerCounters();
                        }
                        break;
                    #endregion
                    #region Studio
                    case "STUDIO":
                        // Removes file associations, the machine.config entry and shortcuts
                        // through UnInstallStudio.
                        if (Global.aSmartUnconfigure.Contains("STUDIO") || Global.bUnconfigureAll) UnInstallStudio();
                        break;
                    case "K2STUDIO":
                        // Deletes the studio shortcuts and then its shell registry keys; both
                        // helpers tolerate missing items.
                        if (Global.aSmartUnconfigure.Contains("K2STUDIO") || Global.bUnconfigureAll)
                        {
                            DeleteK2StudioShortcuts();
                            DeleteK2StudioRegistryKeys();
                        }
                        break;
                    #endregion
                    #region VisualStudio
                    case "VS2005":
                        if (Global.aSmartUnconfigure.Contains("VS2005") || Global.bUnconfigureAll) UninstallVS2005();
                        break;
                    case "VS2008":
                        if (Global.aSmartUnconfigure.Contains("VS2008") || Global.bUnconfigureAll) UninstallVS2008();
                        break;
                    case "VS2010":
                        if (Global.aSmartUnconfigure.Contains("VS2010") || Global.bUnconfigureAll) UninstallVS2010();
                        break;
                    case "VS2012":
                        // Unregisters the VS 2012 integration, deletes its shortcuts and then,
                        // when allowed, cleans the .NET 4 machine.config files.
                        if (Global.aSmartUnconfigure.Contains("VS2012") || Global.bUnconfigureAll)
                        {
                            UninstallVS2012();
                            DeleteVs2012Shortcuts();

                            // Only clean up the .NET 4.0 machine config when K2 for Visual Studio 2010 is not installed
                            if (!InstallChecker.IsProductInstalledfromNamePart("K2 for Visual Studio 2010"))
                            {
                                // The 32-bit framework machine.config is always listed;
                                // CleanupMachineConfig4 then decides per file which nodes to
                                // strip, based on bUnconfigureAll and which VS components remain.
                                List<string> machineConfigLocations = new List<string> 
                                {
                                    CommonPaths.GetFrameworkMachineConfig(CommonPaths.DotNetVersion.Clr4, false)
                                };
                                if (Global.bK264bit)
                                    machineConfigLocations.Add(CommonPaths.GetFrameworkMachineConfig(CommonPaths.DotNetVersion.Clr4, true));

                                CleanupMachineConfig4(machineConfigLocations);
                            }
                        }
                        break;
                    #endregion
                    #region Visio
                    case "VISIO":
                        if (Global.aSmartUnconfigure.Contains("VISIO") || Global.bUnconfigureAll) UnInstallVisio();
                        break;
                    #endregion // Visio

                    #region MOSS 2007
                    // Two independent checks. The first runs the MOSS-specific teardown; the
                    // second runs the shared SharePoint teardown and solution deletion, which also
                    // fires when only WSS is selected. With both MOSS and WSS selected, the WSS
                    // case repeats the shared part.
                    case "MOSS":
                        if (Global.aSmartUnconfigure.Contains("MOSS") || Global.bUnconfigureAll)
                        {
                            UnInstallMOSS();
                        }
                        if (Global.aSmartUnconfigure.Contains("MOSS") || Global.aSmartUnconfigure.Contains("WSS") || Global.bUnconfigureAll)
                        {
                            // Data installs skip the shared SharePoint teardown but still force
                            // admin jobs and delete solution files.
                            if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Data)
                                UnInstallSharePoint();

                            // Runs pending SharePoint admin service jobs first, so work queued by
                            // the feature and web part removal is processed before the .wsp files
                            // are deleted.
                            ForceAdminJobs();
                            // SP12 makes DeleteSolutions search the version 12 hive folders under
                            // both common files roots.
                            DeleteSolutions(SharepointVersion.SP12, componentName);
                        }
                        break;
                    #endregion // MOSS 2007
                    #region MOSS 2010
                    case "MOSS2010":
                        // Same shape as the MOSS case with the version 14 hive. The shared part
                        // here is gated on MOSS2010 or WSS rather than MOSS.
                        if (Global.aSmartUnconfigure.Contains("MOSS2010") || Global.bUnconfigureAll)
                        {
                            UnInstallMOSS2010();
                        }
                        if (Global.aSmartUnconfigure.Contains("MOSS2010") || Global.aSmartUnconfigure.Contains("WSS") || Global.bUnconfigureAll)
                        {
                            if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Data)
                                UnInstallSharePoint();

                            ForceAdminJobs();
                            DeleteSolutions(SharepointVersion.SP14, componentName);
                        }
                        break;
                    #endregion // MOSS 2010
                    #region WSS 3.0
                    case "WSS":
                        // The shared part uses the same MOSS-or-WSS gate as the MOSS case, so WSS
                        // alone triggers it from either case.
                        if (Global.aSmartUnconfigure.Contains("WSS") || Global.bUnconfigureAll)
                        {
                            UnInstallWSS();
                        }
                        if (Global.aSmartUnconfigure.Contains("MOSS") || Global.aSmartUnconfigure.Contains("WSS") || Global.bUnconfigureAll)
                        {
                            if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Data)
                                UnInstallSharePoint();

                            ForceAdminJobs();
                            DeleteSolutions(SharepointVersion.SP12, componentName);
                        }
                        break;
                    #endregion // WSS 3.0
                    #region WebDesigner
                    case "WEBDESIGNER":
                        // UnInstallWebDesigner decides for itself whether any SharePoint work is
                        // needed and always clears the configured flag.
                        if (Global.aSmartUnconfigure.Contains("WEBDESIGNER") || Global.bUnconfigureAll) UnInstallWebDesigner();
                        break;
                    #endregion // WebDesigner
                    #region WebDesigner2010
                    case "WEBDESIGNER2010":
                        if (Global.aSmartUnconfigure.Contains("WEBDESIGNER2010") || Global.bUnconfigureAll) UnInstallWebDesigner2010();
                        break;
                    #endregion // WebDesigner2010
                    #region Workspace
                    case "WORKSPACE":
                        // Removes the IIS virtual directory, then the shortcuts, then the token
                        // service if no remaining product needs it.
                        if (Global.aSmartUnconfigure.Contains("WORKSPACE") || Global.bUnconfigureAll)
                        {
                            UnInstallWorkspace();
                            DeleteWorkspaceShortcuts();
                            RemoveTokenService();
                        }
                        break;
                    #endregion // Workspace
                    #region SSRS
                    case "RWS":
                        // Only removes the runtime web services virtual directory and clears the
                        // flag.
                        if (Global.aSmartUnconfigure.Contains("RWS") || Global.bUnconfigureAll) UnInstallRWS();
                        break;
                    #endregion // SSRS
                    #region Reports
                    case "REPORTS":
                        if (Global.aSmartUnconfigure.Contains("REPORTS") || Global.bUnconfigureAll) UnInstallReports();
                        break;
                    #endregion // Reports
                    #region Documentation
                    case "HELP":
                        if (Global.aSmartUnconfigure.Contains("HELP") || Global.bUnconfigureAll) UnInstallDocumentation();
                        break;
                    #endregion // Documentation
                    #region Configuration
                    case "CONFIGURATION":
                        if (Global.aSmartUnconfigure.Contains("CONFIGURATION") || Global.bUnconfigureAll) DeleteConfigShortcuts();
                        break;
                    #endregion // Configuration
                    #region SharePoint_SF
                    case "SHAREPOINT_SF":
                        // Unregisters features and web parts, deletes only the .wsp files whose
                        // name contains the filter text, and then marks a designer wizard as
                        // excluded in the database. Failures inside the try are traced, not
                        // logged.
                        if (Global.aSmartUnconfigure.Contains("SHAREPOINT_SF") || Global.bUnconfigureAll)
                        {
                            SC_Component comp = Global.ProductConfig.GetComponent("SHAREPOINT_SF");
                            if (comp == null && (comp.ComponentSelected || comp.ComponentInstalled))
                            {
                                break;
                            }

                            try
                            {
                                UnregisterFeatures("SHAREPOINT_SF");
                                UnregisterWebParts("SHAREPOINT_SF");
                                // Uses the string overload, which chooses the SharePoint hive from
                                // which version's wizard config file exists instead of taking it
                                // as an argument.
                                DeleteSolutions(componentName, "smartforms");
                                // Runs only after the solution steps above succeed; an exception
                                // from any earlier call skips it.
                                SetWizardExclude();
                            }
                            catch (Exception ex)
                            {
                                SC_Trace.Write("Could not unconfigure sharepoint components: {0}", ex.ToString());
                            }
                        }
                        break;
                    #endregion // SharePoint_SF
                    #region Web_SF
                    case "WEB_SF":
                        if (Global.aSmartUnconfigure.Contains("WEB_SF") || Global.bUnconfigureAll)
                        {
                            // Deletes the designer shortcuts, then removes the token service if no
                            // product still needs it.
                            DeleteSFSiteShortcuts();
                            RemoveTokenService();
                        }
                        break;
                    #endregion // Web_SF
                    case "RUNTIME_SF":
                        // Gated on the WEB_SF code rather than RUNTIME_SF, so for this code the
                        // token service check runs only when WEB_SF is also selected or everything
                        // is being unconfigured.
                        if (Global.aSmartUnconfigure.Contains("WEB_SF") || Global.bUnconfigureAll)
                        {
                            RemoveTokenService();
                        }
                        break;
                    #region Configuration_SF
                    case "CONFIGURATION_SF":
                        if (Global.aSmartUnconfigure.Contains("CONFIGURATION_SF") || Global.bUnconfigureAll)
                        {
                            try
                            {
                                SC_Trace.Write("Remove configurationmanager.config entries");

                                // ConfigFunctions resolves variables from Global.ConfigVariables.
                                // Each UpdateConfig call below targets one node through a
                                // backslash-separated path with an XPath-style predicate, and
                                // passes the same action code "8" and a trailing true flag.
                                ConfigFunctions configFunctions = new ConfigFunctions(Global.ConfigVariables);
                                string configConfigurationManager = System.IO.Path.Combine(Config.GetVariable("[CONFIGURATIONFOLDER]"), "ConfigurationManager.config");
                                
                                // Eleven nodes are targeted in order: five appSettings keys, two
                                // property wizards, two toolbox items and two wizard entries. An
                                // exception stops the remaining calls in this try but not the
                                // shortcut removal after it.
                                configFunctions.UpdateConfig(configConfigurationManager, "appSettings\\add[@key='SmartObjectServerName']", string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, true);
                                configFunctions.UpdateConfig(configConfigurationManager, "appSettings\\add[@key='SmartObjectServerPort']", string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, true);
                                configFunctions.UpdateConfig(configConfigurationManager, "appSettings\\add[@key='SmartAppsServerName']", string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, true);
                                configFunctions.UpdateConfig(configConfigurationManager, "appSettings\\add[@key='SmartAppsServerPort']", string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, true);
                                configFunctions.UpdateConfig(configConfigurationManager, "appSettings\\add[@key='SmartFormsRuntimeURL']", string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, true);

                                configFunctions.UpdateConfig(configConfigurationManager, "propertyWizards\\propertyWizard[@text='SmartForms Integration']", string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, true);
                                configFunctions.UpdateConfig(configConfigurationManager, "propertyWizards\\propertyWizard[@text='SmartForms Client Event']", string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, true);

                                configFunctions.UpdateConfig(configConfigurationManager, "toolboxCategories\\toolboxCategory[@default='Default Process Wizard']\\toolboxItems\\add[@name='Forms Process Wizard']", string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, true);
                                configFunctions.UpdateConfig(configConfigurationManager, "toolboxCategories\\toolboxCategory[@default='Default Server Event Wizard']\\toolboxItems\\add[@name='Forms Client Event Wizard']", string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, true);

                                configFunctions.UpdateConfig(configConfigurationManager, "wizards\\wizard[@text='SmartForms Client Event']", string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, true);
                                configFunctions.UpdateConfig(configConfigurationManager, "wizards\\wizard[@text='SmartForms Integration']", string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, true);
                            }
                            catch (Exception ex)
                            {
                                SC_Trace.Write("Could not remove configurationmanager.config entries, exception: {0}", ex.ToString());
                            }


                            // Runs even when the config edits above failed.
                            DeleteSFShortcuts();

                            // The toolbox is also reset here when CLIENT_SF is selected; that
                            // code's own case then resets it again when it is processed.
                            if (Global.aSmartUnconfigure.Contains("CLIENT_SF") || Global.bUnconfigureAll)
                            {
                                VisualStudioToolbox.ResetToolBoxes();
                            }
                        }
                        break;
                    case "CLIENT_SF":
                        if (Global.aSmartUnconfigure.Contains("CLIENT_SF") || Global.bUnconfigureAll)
                        {
                            // Restores the Visual Studio toolboxes so items added for forms no
                            // longer appear.
                            VisualStudioToolbox.ResetToolBoxes();
                        }
                        break;
                    #endregion // SF_Config
                    #region MOSS2013
                    case "MOSS2013":
                        // Unlike the older SharePoint cases there is no separate shared-teardown
                        // check; admin jobs and version 15 solution deletion are gated on MOSS2013
                        // alone.
                        if (Global.aSmartUnconfigure.Contains("MOSS2013") || Global.bUnconfigureAll)
                        {
                            UnInstallMOSS2013();
                            ForceAdminJobs();
                            DeleteSolutions(SharepointVersion.SP15, componentName);
                        }
                        break;
                    #endregion // MOSS2013
                }



                // Cleanup all the registry keys for the component
                SC_Component component = Global.ProductConfig.GetComponent(componentName);
                // Runs for every code that reaches this point, including codes whose case did
                // nothing because they were not selected. Registry keys are therefore removed for
                // any component passed in, and a null component throws into the catch.
                foreach (SourceCode.Install.Common.Classes.ProductConfig.ComponentRegistry regKey in component.RegistryKeys)
                    regKey.UninstallKey(Global.ProductConfig.InstallDir);

                SC_Trace.Write("Successfully un-configured component: " + componentName);
            }
            catch (Exception ex)
            {
                // The final true argument is passed the same way as in other log calls in this
                // class, and the stack trace is included so the failing helper can be identified.
                SourceCodeLog.LogMsg("RunUninstall", "Exception occurred while trying to unconfigure component " + componentName + ". Exception: " + ex.Message + " StackTrace: " + ex.StackTrace, SourceCodeLog.MSG_ID.Standard, true);
            }
            SC_Trace.WriteUnindent("Finished attempt to unconfigure component: " + componentName);
        }

        /// <summary>
        /// The token service is shared between products. It is stopped, uninstalled and its Bin
        /// folder deleted only when no product that uses it is found installed. Community licences
        /// check one product name part; other licences check two, and both must be absent.
        /// </summary>
        private static void RemoveTokenService()
        {
            SC_Trace.WriteIndent("Start Check if K2TokenService should be removed");

            bool removeService;
            if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Community)))
            {
                removeService = !InstallChecker.IsProductInstalledfromNamePart("K2 Workspace");
            }
            else
            {
                removeService = !InstallChecker.IsProductInstalledfromNamePart("K2 Designer") &&
                !InstallChecker.IsProductInstalledfromNamePart("K2 smartforms Runtime");
            }

            SC_Trace.Write("Service should be uninstalled: {0}", removeService);

            if (removeService)
            {
                // Stops the service before it is uninstalled and its folder is deleted, so the
                // executable is not running when the files are removed.
                Services.StopService("K2WTS");
                string workflowBin = System.IO.Path.Combine(Global.ProductConfig.InstallDir,
                                                    "Token Service\\Bin\\");

                // The executable path is passed along with the service name so the wrapper can
                // unregister the service.
                ScWrapper.UninstallService("K2WTS",
                                           System.IO.Path.Combine(workflowBin, "K2TokenService.exe"));
                // Deletes the whole Bin folder under the token service directory, not just the
                // executable.
                IO.DeleteFolder(workflowBin);
            }

            SC_Trace.WriteUnindent("End Check if K2TokenService should be removed");
        }

        /// <summary>
        /// Stores the worker in the static field before delegating, so progress events reach it
        /// during this run and during any later run.
        /// </summary>
        public static void RunUnconfigures(InstallerWorker installWorker)
        {
            _installWorker = installWorker;
            RunUnconfigures();
        }

        /// <summary>
        /// Main uninstall entry point. It unconfigures every component found installed, then the
        /// configuration shortcuts on a full remove, and finally cleans machine.config for Full or
        /// Enterprise licences only.
        /// </summary>
        public static void RunUnconfigures()
        {
            SC_Trace.WriteIndent("Start un-configuring installed components...");

            //Ensure Setup Manager is logging
            if (!SourceCodeLog.IsLoggingOn())
            {
                // Logging is turned on first so every component's messages below are captured.
                SourceCodeLog.StartLogging();
            }
            
            //Update the progress bar
            if (_installWorker != null)
            {
                _installWorker.install_UpdateComponentProgressEvent(-1, Global.aconfigs.Count, 0);
            }

            bool serverUnconfigured = false;
            foreach (ArrayList arProduct in Global.aconfigs)
            {
                // Each aconfigs entry is an ArrayList whose first element is a string array. Index
                // 5 is the component code given to RunUnconfigure, index 3 the heading text, and
                // indexes 5 and 1 are what IsProductInstalled checks.
                string[] configArray = (string[])arProduct[0];

                // Falls back to the GUID recorded on the component. This loop has no catch, so a
                // code unknown to ProductConfig throws out of RunUnconfigures here.
                if (InstallChecker.IsProductInstalled(configArray[5], configArray[1]) || InstallChecker.IsProductInstalledByGUID(Global.ProductConfig.GetComponent(configArray[5]).CurrentInstalledGUID))
                {
                    // Writes a heading to the log so each component's messages are grouped under
                    // its name.
                    LogHeading(configArray[3]);

                    RunUnconfigure(configArray[5]);
                    if (configArray[5].Equals("SERVER") && !serverUnconfigured) serverUnconfigured = true;
                }
            }

            // On a full remove the configuration component is run here explicitly. RunUnconfigure
            // still acts on it only when it is selected or bUnconfigureAll is set.
            if (Global.bRemove)
                RunUnconfigure("CONFIGURATION");

            // Machine.config is cleaned once, after every component has run, so the shared-node
            // checks see the final selection.
            if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Full))
                || Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Enterprise)))
            {
                CleanupMachineConfig();
            }

            SC_Trace.WriteUnindent("Finished un-configuring installed components.");
        }

        /// <summary>
        /// Does nothing when devenv.exe is not found under the VS 8 IDE path. Otherwise it removes
        /// the report designer extensions, schedules devenv /Setup through RunOnce, deletes the
        /// package key and deletes the desktop shortcut. Any failure in these steps is traced and
        /// the remaining steps are skipped.
        /// </summary>
        public static void UninstallVS2005()
        {
            SC_Trace.Write("Unconfigure VS2005");
            string ideExe = Path.Combine(CommonPaths.GetIDE8path(), "devenv.exe");
            if (File.Exists(ideExe))
            {
                try
                {
                    RemoveReportDesignerSettings(VSVersion.VS2005);
                    // RunOnce entries execute once at the next logon; /Setup makes Visual Studio
                    // rebuild its package registration after the package key below is gone.
                    Global.WriteLocalMachine(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce\", "Reset Visual Studio 2005", "\"" + ideExe + "\" /Setup");
                    DeleteVSPackageRegistry(VSVersion.VS2005);
                    // With desktop set to true, {0} becomes the desktop folder and the template
                    // puts the .lnk file directly in it.
                    GenericDeleteShortcut("{0}\\{1}", "K2 Designer for Visual Studio 2005.lnk", true);
                }
                catch(Exception ex)
                {
                    SC_Trace.Write("Could not unconfiugre VS 2005: {0}", ex.ToString());
                }
            }
        }

        /// <summary>
        /// Same as UninstallVS2005 using the VS 9 paths, plus removal of the assembly binding from
        /// devenv.exe.config before the desktop shortcut is deleted.
        /// </summary>
        public static void UninstallVS2008()
        {
            SC_Trace.Write("Unconfigure VS2008");

            string ideExe = Path.Combine(CommonPaths.GetIDE9path(), "devenv.exe");
            if (File.Exists(ideExe))
            {
                try
                {
                    RemoveReportDesignerSettings(VSVersion.VS2008);
                    Global.WriteLocalMachine(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce\", "Reset Visual Studio 2008", "\"" + ideExe + "\" /Setup");
                    DeleteVSPackageRegistry(VSVersion.VS2008);
                    RemoveDevenvExeConfig9Entries();
                    GenericDeleteShortcut("{0}\\{1}", "K2 Designer for Visual Studio 2008.lnk", true);
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Could not unconfiugre VS 2008: {0}", ex.ToString());
                }
            }
        }

        #region Private Members
        /// <summary>
        /// Returns false when any other component in the list is installed and not being
        /// unconfigured, because that component still relies on the shared config nodes. The
        /// component being checked is skipped. Example: list {VS2010, VS2012}, component VS2010,
        /// VS2012 installed and not in aSmartUnconfigure gives false.
        /// </summary>
        private static bool CanRemoveSharedNodes(IEnumerable<string> dependentComponents, string component)
        {
            foreach (string dependentComponent in dependentComponents)
            {
                if (!dependentComponent.Equals(component))
                {
                    // Every component whose type equals the dependent code is checked, so one
                    // installed match is enough to keep the nodes.
                    foreach (SC_Component co in Global.ProductConfig.Components)
                    {
                        if (co.ComponentType.Equals(dependentComponent) && co.ComponentInstalled && !Global.aSmartUnconfigure.Contains(dependentComponent))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Cleans the .NET 2 machine.config files, then the .NET 4 ones. The 64-bit framework copy
        /// of each is added only when Global.bK264bit is set.
        /// </summary>
        private static void CleanupMachineConfig()
        {
            List<string> configFilesDotNet20 = new List<string> { CommonPaths.GetFrameworkMachineConfig(CommonPaths.DotNetVersion.Clr2, false) };
            if (Global.bK264bit)
            {
                configFilesDotNet20.Add(CommonPaths.GetFrameworkMachineConfig(CommonPaths.DotNetVersion.Clr2, true));
            }
            CleanupMachineConfig2(configFilesDotNet20);

            // Config files for .NET 4.0
            List<string> configFilesDotNet40 = new List<string> { CommonPaths.GetFrameworkMachineConfig(CommonPaths.DotNetVersion.Clr4, false) };
            if (Global.bK264bit)
            {
                configFilesDotNet40.Add(CommonPaths.GetFrameworkMachineConfig(CommonPaths.DotNetVersion.Clr4, true));
            }
            CleanupMachineConfig4(configFilesDotNet40);
        }

        /// <summary>
        /// For each file, builds a list of nodes to remove and applies it in one UpdateConfig call.
        /// With bUnconfigureAll six nodes are listed. Otherwise two server nodes are added when
        /// SERVER is selected. Shared configuration and provider nodes are added only when a
        /// dependent component is selected and no other dependent remains installed.
        /// </summary>
        private static void CleanupMachineConfig2(ICollection<string> files)
        {
            SC_Trace.Write("Start cleanup Machine Config 2");

            ConfigFunctions cf = new ConfigFunctions(Global.ConfigVariables);
            SC_Trace.Write("Found {0} files to clean", files.Count);

            ConfigUpdateSettings cus;
            foreach(string file in files)
            {
                SC_Trace.Write("Cleanup file: {0}", file);
                // New settings are created per file, so the entries gathered for one file never
                // carry over to the next.
                cus = new ConfigUpdateSettings(file);

                try
                {
                    if (Global.bUnconfigureAll)
                    {
                        SC_Trace.Write("Unconfigure all");
                        cus.ConfigEntries = new List<ConfigUpdateEntry>
                        {
                            new ConfigUpdateEntry("sourcecode.smartfunctions.configsections.managerconfigsection", new []{"8"}),
                            new ConfigUpdateEntry("sourcecode.configuration", new []{"8"}),
                            new ConfigUpdateEntry("system.data\\DbProviderFactories\\add[@name='K2 SmartObjects Data Provider']", new []{"8"}),
                            new ConfigUpdateEntry("configSections\\section[@name='sourcecode.smartfunctions.configsections.managerconfigsection']", new []{"8"}),
                            new ConfigUpdateEntry("configSections\\section[@name='sourcecode.configuration']", new []{"8"}),
                            new ConfigUpdateEntry("configSections\\section[@name='SourceCode.Data.SmartObjectsClient']", new []{"8"})
                        };
                    }
                    else
                    {
                        SC_Trace.Write("Not unconfigure all");

                        // When SERVER is not selected, ConfigEntries keeps whatever value
                        // ConfigUpdateSettings was built with, and the helpers below Add to it.
                        if (Global.aSmartUnconfigure.Contains("SERVER"))
                        {
                            SC_Trace.Write("Unconfigure server.");
                            cus.ConfigEntries = new List<ConfigUpdateEntry>
                            {
                                new ConfigUpdateEntry("sourcecode.smartfunctions.configsections.managerconfigsection", new []{"8"}),
                                new ConfigUpdateEntry("configSections\\section[@name='sourcecode.smartfunctions.configsections.managerconfigsection']", new []{"8"})
                            };
                        }

                        // Components that use the sourcecode.configuration section in the .NET 2
                        // machine.config.
                        string[] dependantComponents = new[] { "MOSS", "WSS", "VS2005", "VS2008", "VISIO", "ERRORREPAIR", "K2STUDIO", "MOSS2010"};
                        RemoveSourceCodeConfigurationNodes(cus, dependantComponents);

                        // Components that use the data provider registration; this list differs
                        // from the one above, so the two node groups can be kept or removed
                        // independently.
                        string[] dependantComponents2 = new[] { "MOSS", "WSS", "VS2005", "VS2008", "VISIO", "REPORTS", "WORKSPACE", "PROVIDER", "MOSS2010" };
                        RemoveSourceCodeProviderNodes(cus, dependantComponents2);
                    }

                    // Applies all gathered entries at once. Any exception is logged as a warning
                    // and the next file is still processed.
                    cf.UpdateConfig(cus);

                    SourceCodeLog.LogMsg("cleanupMachineConfig", "Successfully removed nodes from " + file, SourceCodeLog.MSG_ID.Standard, true);
                }
                catch (Exception ex)
                {
                    SourceCodeLog.LogMsg("cleanupMachineConfig", "Warning: Some nodes in Machine.Config may not have been removed. File: " + file + " Exception: " + ex.ToString(), SourceCodeLog.MSG_ID.Standard, true);
                }
            }
        }

        /// <summary>
        /// Same pattern as CleanupMachineConfig2 for the .NET 4 files. With bUnconfigureAll four
        /// nodes are removed; otherwise only the VS2010 and VS2012 components decide whether the
        /// shared nodes go.
        /// </summary>
        private static void CleanupMachineConfig4(IEnumerable<string> files)
        {
            ConfigFunctions cf = new ConfigFunctions(Global.ConfigVariables);

            ConfigUpdateSettings cus;
            foreach(string file in files)
            {
                cus = new ConfigUpdateSettings(file);

                try
                {
                    if (Global.bUnconfigureAll)
                    {
                        cus.ConfigEntries = new List<ConfigUpdateEntry>
                        {
                            new ConfigUpdateEntry("system.data\\DbProviderFactories\\add[@name='K2 SmartObjects Data Provider']", new []{"8"}),
                            new ConfigUpdateEntry("configSections\\section[@name='SourceCode.Data.SmartObjectsClient']", new []{"8"}),
                            new ConfigUpdateEntry("sourcecode.configuration", new []{"8"}),
                            new ConfigUpdateEntry("configSections\\section[@name='sourcecode.configuration']", new []{"8"})
                        };
                    }
                    else
                    {
                        string[] dependantComponents;

                        // When either VS component is installed, both codes are listed, and
                        // CanRemoveSharedNodes checks the other one. With neither installed the
                        // list holds a single empty code, which adds nothing unless
                        // aSmartUnconfigure contains an empty entry. GetComponent is dereferenced
                        // directly, so a missing component throws into the catch.
                        if (Global.ProductConfig.GetComponent("VS2010").ComponentInstalled || Global.ProductConfig.GetComponent("VS2012").ComponentInstalled)
                        {
                            dependantComponents = new[] { "VS2010", "VS2012" };
                        }
                        else if (Global.ProductConfig.GetComponent("VS2010").ComponentInstalled)
                        {
                            dependantComponents = new[] { "VS2010" };
                        }
                        else if (Global.ProductConfig.GetComponent("VS2012").ComponentInstalled)
                        {
                            dependantComponents = new[] { "VS2012" };
                        }
                        else
                        {
                            dependantComponents = new[] { "" };
                        }
                        
                        // Provider nodes are added first, then configuration nodes; each helper
                        // adds its two entries at most once per file.
                        RemoveSourceCodeProviderNodes(cus, dependantComponents);
                        RemoveSourceCodeConfigurationNodes(cus, dependantComponents);
                    }

                    cf.UpdateConfig(cus);

                    SourceCodeLog.LogMsg("cleanupMachineConfig", "Successfully removed nodes from " + file, SourceCodeLog.MSG_ID.Standard, true);
                }
                catch (Exception ex)
                {
                    SourceCodeLog.LogMsg("cleanupMachineConfig", "Warning: Some nodes in Machine.Config may not have been removed. File: " + file + " Exception: " + ex.ToString(), SourceCodeLog.MSG_ID.Standard, true);
                }
            }
        }

        /// <summary>
        /// Finds the first child element of the node that declares a default xmlns and maps that
        /// URI to prefix "a". It returns "a:" in prefix so callers can place it before element
        /// names in XPath. When no child declares one, prefix stays empty and the manager has no
        /// mapping. A null node throws.
        /// </summary>
        private static XmlNamespaceManager CreateNsMgr(XmlNode node, out string prefix)
        {
            prefix = string.Empty;

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);

            // Only direct children and their own attributes are scanned, so a namespace declared
            // deeper in the tree is not found.
            XmlNodeList list = node.SelectNodes("*"); // select everything
            bool hasXmlns = false;
            foreach (XmlNode elem in list)
            {
                foreach (XmlAttribute attr in elem.Attributes)
                {
                    if (attr.Name == "xmlns")
                    {
                        prefix = "a:";
                        // use something other than default for your prefix
                        nsmgr.AddNamespace("a", attr.Value);
                        hasXmlns = true;
                        // Stops at the first declaration found; later children with a different
                        // xmlns are ignored.
                        break;
                    }
                }
                if (hasXmlns)
                    break;
            }

            return nsmgr;
        }

        /// <summary>
        /// Wraps SharePoint.CustomDeactivateFeatures so a failure is logged as an error and the
        /// uninstall continues. The flag picks the 2007 or 2010 variant, as the log text shows.
        /// </summary>
        private static void CustomDeactivateFeatures(bool isSP2007)
        {
            SourceCodeLog.LogMsg("customDeactivateFeatures", isSP2007 ? "Attempting to deactivate custome features for SP2007..." : "Attempting to deactivate custome features for SP2010...");
            try
            {
                SharePoint.CustomDeactivateFeatures(isSP2007);
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("customDeactivateFeatures", "Exception occurred while trying to deactivate custom features: " + ex.Message, SourceCodeLog.MSG_ID.Error);
            }
        }

        /// <summary>
        /// Runs the legacy SharePoint utility with the DEACTIVATEFEATURES command. There is no
        /// catch here, so any exception goes to the SharePoint teardown that called it.
        /// </summary>
        private static void DeactivateFeatures()
        {
            SharePoint.ExecuteLegacyUtility("DEACTIVATEFEATURES");
        }

        /// <summary>
        /// With this template the shortcut sits in a folder named after the tag, and its file name
        /// is the tag, a space and the name.
        /// </summary>
        private static void DeleteConfigShortcuts()
        {
            GenericDeleteShortcut("{0}\\{1}\\{1} {2}", "Configuration Manager.lnk");
            GenericDeleteShortcut("{0}\\{1}\\{1} {2}", "Setup Manager.lnk");
            GenericDeleteShortcut("{0}\\{1}\\{1} {2}", "Configuration Analysis.lnk");
            SourceCodeLog.LogMsg("deleteConfigShortcuts", "Configuration Manager shortcuts removed", SourceCodeLog.MSG_ID.Standard, true);
        }
        /// <summary>
        /// For each reporting services instance, takes the folder of its PathName property and
        /// deletes two provider assemblies from its Bin subfolder. A single bare catch covers the
        /// whole loop, so an error on one instance skips the remaining instances.
        /// </summary>
        private static void DeleteDataProviderAssemblies()
        {
            try
            {
                ReportingSvc reportingSvc = new ReportingSvc();
                foreach (string instanceName in reportingSvc.Instances.Keys)
                {
                    // PathName is treated as a file path, so its directory is taken as the
                    // instance install folder that contains Bin.
                    string baseInstallFolder = Path.GetDirectoryName(reportingSvc.GetInstanceProperty(instanceName, "PathName"));

                    string file = Path.Combine(baseInstallFolder, Path.Combine("Bin", "SourceCode.SmartObjects.VisualStudio.DataSourceProvider.dll"));
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                        SourceCodeLog.LogMsg("deletDataProvider", "Removed file: " + file);
                    }
                    file = Path.Combine(baseInstallFolder, Path.Combine("Bin", "SourceCode.Data.SmartObjectsClient.dll"));
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                        SourceCodeLog.LogMsg("deletDataProvider", "Removed file: " + file);
                    }
                }
            }
            catch
            {
                SourceCodeLog.LogMsg("deletDataProvider", "Problem encountered while trying to remove data provider assemblies from reporting service folders");
            }
        }

        /// <summary>
        /// Each shortcut is looked for in a Documentation subfolder of the tag folder, and all five
        /// names are tried for every product tag GenericDeleteShortcut builds.
        /// </summary>
        public static void DeleteHelpShortcuts()
        {
            GenericDeleteShortcut("{0}\\{1}\\Documentation\\{1} {2}", "User Guide.lnk");
            GenericDeleteShortcut("{0}\\{1}\\Documentation\\{1} {2}", "Documentation.lnk");
            GenericDeleteShortcut("{0}\\{1}\\Documentation\\{1} {2}", "Documentation Setup Manager.lnk");
            GenericDeleteShortcut("{0}\\{1}\\Documentation\\{1} {2}", "Developer Reference.lnk");
            GenericDeleteShortcut("{0}\\{1}\\Documentation\\{1} {2}", "Getting Started GUide.lnk");
            SourceCodeLog.LogMsg("deleteHelpShortcuts", "Help shortcuts removed", SourceCodeLog.MSG_ID.Standard, true);
        }

        /// <summary>
        /// Deletes the shell subkey of two file associations only when its default value mentions
        /// the studio executable, so associations now pointing at another tool are kept. A missing
        /// key makes OpenSubKey return null and the dereference throws. DeleteSubKey also throws
        /// when the shell key has subkeys. The empty catches swallow all of these.
        /// </summary>
        private static void DeleteK2StudioRegistryKeys()
        {
            try
            {
                RegistryKey key = Registry.ClassesRoot.OpenSubKey("K2.Project\\shell");
                if (key.GetValue("").ToString().Contains("K2Studio.exe"))
                {
                    Registry.ClassesRoot.DeleteSubKey("K2.Project\\shell");
                }
            }
            catch (Exception) { }

            try
            {
                RegistryKey key = Registry.ClassesRoot.OpenSubKey(".k2proj\\shell");
                if (key.GetValue("").ToString().Contains("K2Studio.exe"))
                {
                    Registry.ClassesRoot.DeleteSubKey(".k2proj\\shell");
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Deletes the start menu copy under the tag folder, then the desktop copy placed directly
        /// on the desktop.
        /// </summary>
        private static void DeleteK2StudioShortcuts()
        {
            GenericDeleteShortcut("{0}\\{1}\\{2}", "K2 Studio.lnk");
            GenericDeleteShortcut("{0}\\{1}", "K2 Studio.lnk", true);
            SourceCodeLog.LogMsg("removeK2Studioshortcut", "K2Studio configuration shortcuts removed", SourceCodeLog.MSG_ID.Standard, true);
        }

        /// <summary>
        /// The first call removes the setup manager shortcut from a fixed documentation folder. The
        /// second call formats a path with no file name, so DeleteShortcut finds no file and only
        /// considers removing the containing folder if it holds no files.
        /// </summary>
        private static void DeletePointDox()
        {
            // Remove PointDox 
            GenericDeleteShortcut("{0}\\K2 blackpoint\\Documentation\\{2} ", "K2 blackpoint Documentation Setup Manager.lnk");
            GenericDeleteShortcut("{0}\\K2 blackpoint\\Documentation ", "");

            SourceCodeLog.LogMsg("deletePoint setup manager shortcut", "deletePoint setup manager shortcut removed", SourceCodeLog.MSG_ID.Standard, true);
        }

        /// <summary>
        /// Both the normal and the service-account server shortcuts are tried under every product
        /// tag.
        /// </summary>
        private static void DeleteServerShortcuts()
        {
            GenericDeleteShortcut("{0}\\{1}\\{1} {2}", "Server.lnk", false);
            GenericDeleteShortcut("{0}\\{1}\\{1} {2}", "Server (Service Account).lnk", false);


            SourceCodeLog.LogMsg("deleteServerShortcuts", "Server shortcuts removed", SourceCodeLog.MSG_ID.Standard, true);
        }

        /// <summary>
        /// This template uses {3}, the fixed product folder, as the outer folder, with the tag
        /// folder inside it. Beta 2 and final shortcut names are both tried, then the Feedback
        /// folder under the install directory is deleted recursively, with errors ignored.
        /// </summary>
        private static void DeleteSFShortcuts()
        {
            //beta 2
            GenericDeleteShortcut("{0}\\{3}\\{1}\\{1} {2}", "Setup Manager (beta 2).lnk");
            GenericDeleteShortcut("{0}\\{3}\\{1}\\{1} {2}", "Documentation (beta 2).lnk");
            GenericDeleteShortcut("{0}\\{3}\\{1}\\{1} {2}", "FeedBack (beta 2).lnk");

            GenericDeleteShortcut("{0}\\{3}\\{1}\\{1} {2}", "Setup Manager.lnk");
            GenericDeleteShortcut("{0}\\{3}\\{1}\\{1} {2}", "Documentation.lnk");
            GenericDeleteShortcut("{0}\\{3}\\{1}\\{1} {2}", "FeedBack.lnk");

            GenericDeleteShortcut("{0}\\{3}\\{1}\\{1} {2}", "Configuration Analysis.lnk");


            // Remove Feedback folder
            try
            {
                string fbFolder = Path.Combine(Global.ProductConfig.InstallDir,"Feedback");
                if (Directory.Exists(fbFolder))
                {
                    Directory.Delete(fbFolder, true);
                    SC_Trace.Write("Removed Feedback folder");
                }
            }
            catch
            { }

            SourceCodeLog.LogMsg("DeleteWorkspaceShortcuts", "Forms shortcuts removed", SourceCodeLog.MSG_ID.Standard, true);
        }

        /// <summary>
        /// Same nesting as DeleteSFShortcuts, but the file name is just {2} without the tag prefix.
        /// </summary>
        private static void DeleteSFSiteShortcuts()
        {
            //beta 2
            GenericDeleteShortcut("{0}\\{3}\\{1}\\{2}", "K2 Designer (beta 2).lnk");
            GenericDeleteShortcut("{0}\\{3}\\{1}\\{2}", "K2 Designer.lnk");

            SourceCodeLog.LogMsg("DeleteSFSiteShortcuts", "Forms shortcuts removed", SourceCodeLog.MSG_ID.Standard, true);
        }

        /// <summary>
        /// Deletes the component's .wsp files from the SharePoint CONFIG\\K2 folders when the file
        /// name contains specificSolution and matches a solution listed for the component, then
        /// cleans the wizard config in each searched folder. The hive is chosen from which
        /// version's wizard config file exists: 12 if present there, otherwise 14. Only versions 12
        /// and 14 have folders in this overload.
        /// </summary>
        private static void DeleteSolutions(string component, string specificSolution)
        {
            try
            {
                // The default of SP14 covers both the version 14 file existing and neither file
                // existing.
                SharepointVersion version = SharepointVersion.SP14;

                if (File.Exists(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER]"), "Microsoft Shared\\Web Server Extensions\\12\\CONFIG\\K2\\K2ForSharePoint.config")))
                {
                    version = SharepointVersion.SP12;
                }
                else if (File.Exists(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER]"), "Microsoft Shared\\Web Server Extensions\\14\\CONFIG\\K2\\K2ForSharePoint.config")))
                {
                    version = SharepointVersion.SP14;
                }

                SC_Trace.WriteIndent("Start Delete SP Solutions for: {0}", component);
                SC_Trace.Write("Delete solutions for version: {0}", version.ToString());

                List<string> solutionsToReMove = new List<string>();

                // Add solutions to remove
                foreach (ArrayList item in Global.ProductConfig.GetComponent(component).Solutions)
                {
                    // The first element of each Solutions item is a string array whose first entry
                    // is the .wsp path; [INSTALLDIR] is substituted and only the file name is
                    // kept, de-duplicated case-sensitively.
                    string wspFile = ((string[])item[0])[0].Replace("[INSTALLDIR]", Global.ProductConfig.InstallDir);

                    SC_Trace.Write("File: {0}", wspFile);

                    string solutionName = Path.GetFileName(wspFile);
                    if (!solutionsToReMove.Contains(solutionName))
                    {
                        SC_Trace.Write("Added solution to remove: {0}", wspFile);
                        solutionsToReMove.Add(solutionName);
                    }
                }

                List<string> configSearchDirs = new List<string>();
                switch (version)
                {
                    case SharepointVersion.SP12:
                        // GetDirectoryName strips the config file name from the constant, leaving
                        // the CONFIG\\K2 folder. Both the native and the x86 common files roots
                        // are searched.
                        configSearchDirs.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER]"),
                                                          Path.GetDirectoryName("Microsoft Shared\\Web Server Extensions\\12\\CONFIG\\K2\\K2ForSharePoint.config")));

                        configSearchDirs.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER86]"),
                                                          Path.GetDirectoryName("Microsoft Shared\\Web Server Extensions\\12\\CONFIG\\K2\\K2ForSharePoint.config")));
                        break;
                    case SharepointVersion.SP14:
                        configSearchDirs.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER]"),
                                                          Path.GetDirectoryName("Microsoft Shared\\Web Server Extensions\\14\\CONFIG\\K2\\K2ForSharePoint.config")));

                        configSearchDirs.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER86]"),
                                                          Path.GetDirectoryName("Microsoft Shared\\Web Server Extensions\\14\\CONFIG\\K2\\K2ForSharePoint.config")));
                        break;
                }
                
                // Remove solutions
                foreach (string configSearchDir in configSearchDirs)
                {
                    SC_Trace.Write("Remove solutions in: '{0}'", configSearchDir);

                    if (Directory.Exists(configSearchDir))
                    {
                        // Subfolders are searched too, so any .wsp below the folder can match.
                        string[] wspFiles = Directory.GetFiles(configSearchDir, "*.wsp", SearchOption.AllDirectories);
                        foreach (string currentWsp in wspFiles)
                        {
                            string solutionName = Path.GetFileName(currentWsp);

                            // The file name is lowered, but the filter text is not, so only
                            // lowercase filter text can match. The caller passes a lowercase term.
                            if (!solutionName.ToLower().Contains(specificSolution)) continue;

                            foreach (string solutionToRemove in solutionsToReMove)
                            {
                                if (solutionName.Equals(solutionToRemove, StringComparison.OrdinalIgnoreCase))
                                {
                                    SC_Trace.Write("Found solution to remove: {0}", solutionToRemove);

                                    try
                                    {
                                        // The break after a delete, or after a failed delete, ends
                                        // the inner loop for this file; the outer loop moves on to
                                        // the next .wsp.
                                        IO.DeleteFile(currentWsp, false);
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        SC_Trace.Write("Could not remove solution: {0}", currentWsp);
                                        SC_Trace.Write("Error: {0}", ex.ToString());
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        SC_Trace.Write("Could not remove solutions from '{0}' directory does not exist.", configSearchDir);
                    }
                    
                    // Runs for each folder whether or not it exists; RemoveSpWizardConfigNodes
                    // skips a missing config file itself.
                    RemoveSpWizardConfigNodes(configSearchDir, solutionsToReMove);
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Error while trying to delete solutions: {0}", ex.ToString()); 
            }

            SC_Trace.WriteUnindent("End Delete SP Solutions for component: {0}", component);
        }

        /// <summary>
        /// Same as the string overload, but the hive version is given by the caller and includes
        /// version 15, and there is no file-name filter: every .wsp matching a listed solution name
        /// is deleted. The folder strings end in a backslash rather than going through
        /// GetDirectoryName.
        /// </summary>
        private static void DeleteSolutions(SharepointVersion sharepointVersion, string component)
        {
            try
            {
                SC_Trace.WriteIndent("Start Delete SP Solutions for: {0}", component);
                SC_Trace.Write("Delete solutions for version: {0}", sharepointVersion.ToString());

                List<string> solutionsToReMove = new List<string>();

                // Add solutions to remove
                foreach (ArrayList item in Global.ProductConfig.GetComponent(component).Solutions)
                {
                    // Same extraction as the other overload: the first string of the first
                    // element, with [INSTALLDIR] replaced, reduced to its file name.
                    string wspFile = ((string[])item[0])[0].Replace("[INSTALLDIR]", Global.ProductConfig.InstallDir);

                    SC_Trace.Write("File: {0}", wspFile);

                    string solutionName = Path.GetFileName(wspFile);
                    if (!solutionsToReMove.Contains(solutionName))
                    {
                        SC_Trace.Write("Added solution to remove: {0}", wspFile);
                        solutionsToReMove.Add(solutionName);
                    }
                }

                List<string> configSearchDirs = new List<string>();
                switch (sharepointVersion)
                {
                    case SharepointVersion.SP12:
                        configSearchDirs.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER]"),
                                                          "Microsoft Shared\\Web Server Extensions\\12\\CONFIG\\K2\\"));

                        configSearchDirs.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER86]"),
                                                          "Microsoft Shared\\Web Server Extensions\\12\\CONFIG\\K2\\"));
                        break;
                    case SharepointVersion.SP14:
                        configSearchDirs.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER]"),
                                                          "Microsoft Shared\\Web Server Extensions\\14\\CONFIG\\K2\\"));

                        configSearchDirs.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER86]"),
                                                          "Microsoft Shared\\Web Server Extensions\\14\\CONFIG\\K2\\"));
                        break;
                    case SharepointVersion.SP15:
                        configSearchDirs.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER]"),
                                                          "Microsoft Shared\\Web Server Extensions\\15\\CONFIG\\K2\\"));

                        configSearchDirs.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER86]"),
                                                          "Microsoft Shared\\Web Server Extensions\\15\\CONFIG\\K2\\"));
                        break;
                }

                // Remove solutions
                foreach (string configSearchDir in configSearchDirs)
                {
                    SC_Trace.Write("Remove solutions in: '{0}'", configSearchDir);

                    if (Directory.Exists(configSearchDir))
                    {
                        string[] wspFiles = Directory.GetFiles(configSearchDir, "*.wsp", SearchOption.AllDirectories);
                        foreach (string currentWsp in wspFiles)
                        {
                            string solutionName = Path.GetFileName(currentWsp);
                            
                            foreach (string solutionToRemove in solutionsToReMove)
                            {
                                // The comparison ignores case, so a listed name in different case
                                // still matches the file on disk.
                                if (solutionName.Equals(solutionToRemove, StringComparison.OrdinalIgnoreCase))
                                {
                                    SC_Trace.Write("Found solution to remove: {0}", solutionToRemove);

                                    try
                                    {
                                        IO.DeleteFile(currentWsp, false);
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        SC_Trace.Write("Could not remove solution: {0}", currentWsp);
                                        SC_Trace.Write("Error: {0}", ex.ToString());
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        SC_Trace.Write("Could not remove solutions from '{0}' directory does not exist.", configSearchDir);
                    }

                    // The wizard config is cleaned in every searched folder, including folders
                    // that did not exist.
                    RemoveSpWizardConfigNodes(configSearchDir, solutionsToReMove);
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Error while trying to delete solutions: {0}", ex.ToString());
            }

            SC_Trace.WriteUnindent("End Delete SP Solutions for component: {0}", component);
        }

        private static void DeleteVs2012Shortcuts()
        {
            // {2} carries a subfolder as well as the file name, so the shortcut sits two levels
            // below the tag folder.
            GenericDeleteShortcut("{0}\\{1}\\{2}", "K2 for Visual Studio 2012\\K2 for Visual Studio 2012.lnk");
            GenericDeleteShortcut("{0}\\{1}\\{2}", "K2 for Visual Studio 2012\\K2 for Visual Studio 2012 Setup Manager.lnk");
            SourceCodeLog.LogMsg("deleteVsShortcuts", "Studio 2012 shortcuts removed", SourceCodeLog.MSG_ID.Standard, true);
        }

        /// <summary>
        /// Deletes the x86 hive .wsp copies: every .wsp directly in the version 12 folder and one
        /// named file in the version 14 folder. Both helpers already trace their own errors.
        /// </summary>
        public static void removeBackupFiles()
        {
            try
            {
                Remove32BitWSP();
                Remove32BitWSP2010();
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not remove WSP's : {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Deletes the product's root key under HKLM\\SOFTWARE and its Wow6432Node view, but only
        /// for Development installs with a Full licence; every other combination only opens the
        /// keys. The keys are opened writable first just to test whether they are present.
        /// </summary>
        public static void RemoveSourceCodeRegistryNodes()
        {
            SourceCodeLog.LogMsg("Uninstall", "Attempting to remove HKLM\\SOFTWARE\\SourceCode as well as HKLM\\SOFTWARE\\WOW6432Node\\SourceCode from the registry ...");

            RegistryKey regKeySoftware = Registry.LocalMachine.OpenSubKey("SOFTWARE", true); //Must be true to remove.
            RegistryKey regKeySourceCode = Registry.LocalMachine.OpenSubKey("SOFTWARE\\SourceCode", true); //Must be true to remove.
            RegistryKey regKeySourceCodeWow64 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\SourceCode", true); //Must be true to remove.

            //Check if full install and community are not been done, promote so that all components where removed:
            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Development &&
                Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Full)))
            {
                if (regKeySourceCode != null)
                {
                    // The delete goes through the SOFTWARE parent key; the child handle is then
                    // closed and cleared.
                    regKeySoftware.DeleteSubKeyTree("SourceCode"); //This will delete the key and any subkeys at the same time.
                    regKeySourceCode.Close();
                    regKeySourceCode = null;
                    SourceCodeLog.LogMsg("Uninstall", "Successfully removed HKLM\\SOFTWARE\\SourceCode.");
                }
                if (regKeySourceCodeWow64 != null)
                {
                    regKeySoftware.DeleteSubKeyTree(@"Wow6432Node\SourceCode"); //This will delete the key and any subkeys at the same time.
                    regKeySourceCodeWow64.Close();
                    regKeySourceCodeWow64 = null;
                    SourceCodeLog.LogMsg("Uninstall", "Successfully removed HKLM\\SOFTWARE\\Wow6432Node\\SourceCode.");
                }
            }
        }

        /// <summary>
        /// Deletes the Visual Studio package reference from the registry.
        /// Tell Visual Studio not to load the designer, read
        /// http://msdn.microsoft.com/en-us/library/bb165164.aspx for more information.
        /// </summary>
        private static void DeleteVSPackageRegistry(VSVersion vsVersion)
        {
            // Maps the VS version to its registry version (2005 to 8.0, 2008 to 9.0, 2010 to 10.0,
            // 2012 to 11.0) and deletes one fixed package GUID subkey under Packages. In a 64-bit
            // process the Wow6432Node copy is cleaned as well. Exceptions are logged with manual
            // steps.
            SourceCodeLog.LogMsg("Uninstall", "Attempting to remove Visual Studio Package registry key...");

            // {0} receives the version number in the switch below; a version not listed there
            // leaves the placeholder in the path, which is then reported as not existing.
            string regKey = @"SOFTWARE\Microsoft\VisualStudio\{0}\Packages";

            switch (vsVersion)
            {
                case VSVersion.VS2005:
                    regKey = string.Format(regKey, "8.0");
                    break;
                case VSVersion.VS2008:
                    regKey = string.Format(regKey, "9.0");
                    break;
                case VSVersion.VS2010:
                    regKey = string.Format(regKey, "10.0");
                    break;
                case VSVersion.VS2012:
                    regKey = string.Format(regKey, "11.0");
                    break;
            }
            try
            {
                RegistryKey regKeySourceCode;
                RegistryKey RegKeySourceCode;
                regKeySourceCode = Registry.LocalMachine.OpenSubKey(regKey, true);
                if (regKeySourceCode != null)
                {
                    // OpenSubKey is used only as an existence test before DeleteSubKeyTree.
                    if (regKeySourceCode.OpenSubKey("{ab85df7a-ee9a-42cb-877e-e96781a6e60e}") != null)
                    {
                        regKeySourceCode.DeleteSubKeyTree("{ab85df7a-ee9a-42cb-877e-e96781a6e60e}");
                        SourceCodeLog.LogMsg("Uninstall", "The registry key " + regKey + "\\{ab85df7a-ee9a-42cb-877e-e96781a6e60e} does not exists.");
                    }
                    regKeySourceCode.Close();
                    regKeySourceCode = null;
                    SourceCodeLog.LogMsg("Uninstall", "Successfully removed the registry key " + regKey + "\\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}.");
                }
                else
                {
                    SourceCodeLog.LogMsg("Uninstall", "Registry key " + regKey + " does not exist.");
                }

                // IntPtr.Size is 8 only in a 64-bit process, where 32-bit registrations are under
                // Wow6432Node; a 32-bit process sees only one view and skips this step.
                if (IntPtr.Size == 8)
                {
                    // Example: SOFTWARE\\Microsoft\\VisualStudio\\11.0\\Packages becomes
                    // SOFTWARE\\Wow6432Node\\Microsoft\\VisualStudio\\11.0\\Packages.
                    regKey = regKey.Replace(@"SOFTWARE\Microsoft\", @"SOFTWARE\Wow6432Node\Microsoft\");
                    RegKeySourceCode = Registry.LocalMachine.OpenSubKey(regKey, true);
                    if (RegKeySourceCode != null)
                    {
                        if (RegKeySourceCode.OpenSubKey("{ab85df7a-ee9a-42cb-877e-e96781a6e60e}") != null)
                        {
                            RegKeySourceCode.DeleteSubKeyTree("{ab85df7a-ee9a-42cb-877e-e96781a6e60e}");
                            SourceCodeLog.LogMsg("Uninstall", "The registry key " + regKey + "\\{ab85df7a-ee9a-42cb-877e-e96781a6e60e} does not exists.");
                        }
                        RegKeySourceCode.Close();
                        SourceCodeLog.LogMsg("Uninstall", "Successfully removed the registry key " + regKey + "\\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}.");
                    }
                    else
                    {
                        SourceCodeLog.LogMsg("Uninstall", "Registry key " + regKey + " does not exist.");
                    }
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "Could not remove the registry key " + regKey + "\\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}. Please manually remove this key and manually reset Visual Studio using the /setup flag for devenv.exe. Exception: " + ex.Message);
            }
        }

        private static void DeleteVsShortcuts()
        {
            GenericDeleteShortcut("{0}\\{1}\\{2}", "K2 Designer for Visual Studio.lnk");
            GenericDeleteShortcut("{0}\\{1}", "K2 Designer for Visual Studio.lnk", true);
            SourceCodeLog.LogMsg("deleteVsShortcuts", "Studio shortcuts removed", SourceCodeLog.MSG_ID.Standard, true);
        }
        /// <summary>
        /// Retracts and then deletes one SharePoint solution through stsadm, without first checking
        /// the solution store or whether this server hosts central admin as Deletewebpart does. The
        /// solution name is the last path segment of sWebPart. retractArgs holds ';'-separated
        /// stsadm argument templates whose {0} receives the quoted name.
        /// </summary>
        private static void Deletewebpart2013(String sWebPart, string retractArgs)
        {

            // Split on the platform separator; the last element is the file name, so C:\\x\\a.wsp
            // gives a.wsp.
            string[] webpartFilePath = sWebPart.Split(Path.DirectorySeparatorChar);
            // Empty entries are dropped, so an empty retractArgs skips retraction entirely and
            // goes straight to deleting the solution.
            string[] deleteRetractionArguments = retractArgs.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            string stsadm = CommonPaths.StsAdmExe();

            //Retract webpart for each retractarguments (one for remote server).
            foreach (string deleteRetractArgument in deleteRetractionArguments)
            {
                try
                {
                    // The file name is wrapped in quotes before substitution; for example, a
                    // template "-x {0}" becomes -x "a.wsp".
                    string deleteRetractArguments = String.Format(deleteRetractArgument, "\"" + webpartFilePath[webpartFilePath.Length - 1] + "\"");
                    SourceCodeLog.LogMsg("Uninstall", "Retracting Webpart: " + webpartFilePath[webpartFilePath.Length - 1] + " Retract Args: " + deleteRetractArguments);
                    Process DeleteWebpart = new Process();
                    DeleteWebpart.StartInfo.FileName = stsadm;
                    DeleteWebpart.StartInfo.Arguments = deleteRetractArguments;
                    DeleteWebpart.StartInfo.RedirectStandardOutput = true;
                    DeleteWebpart.StartInfo.CreateNoWindow = true;
                    DeleteWebpart.StartInfo.UseShellExecute = false;
                    DeleteWebpart.Start();
                    // Waits up to ProcessTimeout milliseconds, then reads the redirected output so
                    // it can be written to the log.
                    DeleteWebpart.WaitForExit(Global.ProductConfig.ProcessTimeout);
                    string DeleteOut = DeleteWebpart.StandardOutput.ReadToEnd().Trim();
                    SourceCodeLog.LogMsg("Uninstall", DeleteOut);
                }
                catch (Exception ex)
                {
                    SourceCodeLog.LogMsg("Uninstall", ex.Message, SourceCodeLog.MSG_ID.Error);
                }

                //Verify retract is complete
                ForceAdminJobs();
                bool WaitToRetract = true;
                int waitcount = 0;

                // Polls at most 10 times, 2 seconds apart, so about 20 seconds plus stsadm run
                // time. Retraction counts as done once the displaysolution XML has no
                // SolutionDeploymentJob whose Type is Retraction. Output that cannot be parsed
                // keeps the loop waiting.
                while (WaitToRetract && (waitcount < 10))
                {
                    waitcount++;
                    SourceCodeLog.LogMsg("Uninstall", "Wait for retraction to complete. Try : " + waitcount);
                    System.Threading.Thread.Sleep(2000);
                    try
                    {
                        Process sts_out2 = new Process();
                        sts_out2.StartInfo.FileName = stsadm;
                        sts_out2.StartInfo.Arguments = "-o displaysolution -name \"" + webpartFilePath[webpartFilePath.Length - 1] + "\"";
                        sts_out2.StartInfo.RedirectStandardOutput = true;
                        sts_out2.StartInfo.CreateNoWindow = true;
                        sts_out2.StartInfo.UseShellExecute = false;
                        sts_out2.Start();
                        sts_out2.WaitForExit(Global.ProductConfig.ProcessTimeout);
                        string sOut = sts_out2.StandardOutput.ReadToEnd().Trim();

                        SourceCodeLog.LogMsg("Uninstall", "Webpart information: " + sOut);
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(sOut);
                        XmlNode root = doc.DocumentElement;
                        XmlNode nRetraction = root.SelectSingleNode("SolutionDeploymentJob/Type[text()='Retraction']");
                        if (nRetraction == null)
                        {
                            WaitToRetract = false;
                        }
                    }
                    catch
                    {
                        SourceCodeLog.LogMsg("Uninstall", "Unable to determine retracting status");
                    }
                }

                // Logs the manual command only when all 10 tries still found a retraction job. The
                // delete below is attempted anyway.
                if (WaitToRetract && (waitcount == 10))
                {
                    SourceCodeLog.LogMsg("Uninstall", "Retraction timed out. Manually remove webpart by running following command: " + stsadm + " -o deletesolution -name \"" + webpartFilePath[webpartFilePath.Length - 1] + "\"");
                }
            }

            // Deletion from the solution store runs once, after every retraction argument has been
            // handled, even when retraction timed out.
            try
            {
                SourceCodeLog.LogMsg("Uninstall", "Deleting Webpart: " + webpartFilePath[webpartFilePath.Length - 1]);
                Process DeleteWPout = new Process();
                DeleteWPout.StartInfo.FileName = stsadm;
                DeleteWPout.StartInfo.Arguments = "-o deletesolution -name \"" + webpartFilePath[webpartFilePath.Length - 1] + "\"";
                DeleteWPout.StartInfo.RedirectStandardOutput = true;
                DeleteWPout.StartInfo.CreateNoWindow = true;
                DeleteWPout.StartInfo.UseShellExecute = false;
                DeleteWPout.Start();
                DeleteWPout.WaitForExit(Global.ProductConfig.ProcessTimeout);
                string sOut = DeleteWPout.StandardOutput.ReadToEnd().Trim();
                SourceCodeLog.LogMsg("Uninstall", sWebPart + " removed");
                SourceCodeLog.LogMsg("Uninstall", sOut);
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", ex.Message, SourceCodeLog.MSG_ID.Error);
            }
        }
        /// <summary>
        /// Pre-2013 removal of a solution. It does nothing when the solution is not in the store.
        /// Otherwise it starts SPAdmin if MOSS is selected and the service is stopped, retracts
        /// only on the server hosting central admin, and then deletes the solution from the store
        /// on any server.
        /// </summary>
        private static void Deletewebpart(String sWebPart, String retractArgs)
        {
            string[] deleteArgs;
            deleteArgs = sWebPart.Split(Path.DirectorySeparatorChar);
            string[] deleteRetractArgs;
            deleteRetractArgs = retractArgs.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            // Only the last path segment is the solution name used for the store check and for
            // every stsadm call below.
            bool solutionExists = SharePoint.IsSolutionInStore(deleteArgs[deleteArgs.Length - 1]);
            SC_Trace.Write("Solution is in the store: {0}", solutionExists);

            if (solutionExists)
            {
                SourceCodeLog.LogMsg("Uninstall", "Solution \"" + sWebPart + "\" exists in solution store. Preparing for retraction and removal...");

                // Start spadmin.
                if (Global.ProductConfig.GetComponent("MOSS").ComponentSelected)
                {
                    try
                    {
                        if (Services.Exists(Environment.MachineName, "SPAdmin") && !Services.IsServiceRunning("SPAdmin"))
                        {
                            // Waits up to 30 seconds for the start. Any failure, including a
                            // missing service, is logged as a warning and retraction still goes
                            // ahead.
                            Services.StartService(Environment.MachineName, "SPAdmin", new TimeSpan(0, 0, 30));
                            SourceCodeLog.LogMsg("Uninstall", "SPAdminn service started");
                        }
                    }
                    catch
                    {
                        SourceCodeLog.LogMsg("Uninstall", "The SPAdmin service could not be found. Solutions will have to be retracted and deleted manually", SourceCodeLog.MSG_ID.Warning);
                    }
                }

                string stsadm = CommonPaths.StsAdmExe();

                // Only retract on the server hosting central admin
                if (SharePoint.CurrentServerHasCentralAdminWebApp())
                {
                    //Retract webpart for each retractarguments (one for remote servers).
                    foreach (string deleteRetractArg in deleteRetractArgs)
                    {
                        try
                        {
                            // {0} receives the quoted solution file name, as in Deletewebpart2013.
                            string retractArguments = String.Format(deleteRetractArg, "\"" + deleteArgs[deleteArgs.Length - 1] + "\"");

                            SourceCodeLog.LogMsg("Uninstall", "Retracting Webpart: " + deleteArgs[deleteArgs.Length - 1] + " Retract Args: " + retractArguments);
                            Process DeleteWebpart = new Process();
                            DeleteWebpart.StartInfo.FileName = stsadm;
                            DeleteWebpart.StartInfo.Arguments = retractArguments;
                            DeleteWebpart.StartInfo.RedirectStandardOutput = true;
                            DeleteWebpart.StartInfo.CreateNoWindow = true;
                            DeleteWebpart.StartInfo.UseShellExecute = false; ;
                            DeleteWebpart.Start();
                            DeleteWebpart.WaitForExit(Global.ProductConfig.ProcessTimeout);
                            string DeleteOut = DeleteWebpart.StandardOutput.ReadToEnd().Trim();
                            SourceCodeLog.LogMsg("Uninstall", DeleteOut);
                        }
                        catch (Exception ex)
                        {
                            SourceCodeLog.LogMsg("Uninstall", ex.Message, SourceCodeLog.MSG_ID.Error);
                        }

                        //Verify retract is complete
                        ForceAdminJobs();
                        // Same bounded poll as Deletewebpart2013: up to 10 displaysolution checks,
                        // 2 seconds apart.
                        bool WaitToRetract = true;
                        int waitcount = 0;

                        while (WaitToRetract && (waitcount < 10))
                        {
                            waitcount++;
                            SourceCodeLog.LogMsg("Uninstall", "Wait for retraction to complete. Try : " + waitcount);
                            System.Threading.Thread.Sleep(2000);
                            try
                            {
                                Process sts_out2 = new Process();
                                sts_out2.StartInfo.FileName = stsadm;
                                sts_out2.StartInfo.Arguments = "-o displaysolution -name \"" + deleteArgs[deleteArgs.Length - 1] + "\"";
                                sts_out2.StartInfo.RedirectStandardOutput = true;
                                sts_out2.StartInfo.CreateNoWindow = true;
                                sts_out2.StartInfo.UseShellExecute = false;
                                sts_out2.Start();
                                sts_out2.WaitForExit(Global.ProductConfig.ProcessTimeout);
                                string sOut = sts_out2.StandardOutput.ReadToEnd().Trim();

                                SourceCodeLog.LogMsg("Uninstall", "Webpart information: " + sOut);
                                XmlDocument doc = new XmlDocument();
                                doc.LoadXml(sOut);
                                XmlNode root = doc.DocumentElement;
                                XmlNode nRetraction = root.SelectSingleNode("SolutionDeploymentJob/Type[text()='Retraction']");
                                if (nRetraction == null)
                                {
                                    WaitToRetract = false;
                                }
                            }
                            catch
                            {
                                SourceCodeLog.LogMsg("Uninstall", "Unable to determine retracting status");
                            }
                        }

                        if (WaitToRetract && (waitcount == 10))
                        {
                            SourceCodeLog.LogMsg("Uninstall", "Retraction timed out. Manually remove webpart by running following command: " + stsadm + " -o deletesolution -name \"" + deleteArgs[deleteArgs.Length - 1] + "\"");
                        }
                    }
                }

                // Delete webpart from store
                try
                {
                    SourceCodeLog.LogMsg("Uninstall", "Deleting Webpart: " + deleteArgs[deleteArgs.Length - 1]);
                    Process DeleteWPout = new Process();
                    DeleteWPout.StartInfo.FileName = stsadm;
                    // Deletes from the solution store whether or not retraction ran on this
                    // server.
                    DeleteWPout.StartInfo.Arguments = "-o deletesolution -name \"" + deleteArgs[deleteArgs.Length - 1] + "\"";
                    DeleteWPout.StartInfo.RedirectStandardOutput = true;
                    DeleteWPout.StartInfo.CreateNoWindow = true;
                    DeleteWPout.StartInfo.UseShellExecute = false;
                    DeleteWPout.Start();
                    DeleteWPout.WaitForExit(Global.ProductConfig.ProcessTimeout);
                    string sOut = DeleteWPout.StandardOutput.ReadToEnd().Trim();
                    SourceCodeLog.LogMsg("Uninstall", sWebPart + " removed");
                    SourceCodeLog.LogMsg("Uninstall", sOut);
                }
                catch (Exception ex)
                {
                    SourceCodeLog.LogMsg("Uninstall", ex.Message, SourceCodeLog.MSG_ID.Error);
                }
            }
            else
            {
                // Skipping here means neither retraction nor deletion is attempted, so a solution
                // only on disk is handled by DeleteSolutions instead.
                SourceCodeLog.LogMsg("Uninstall", "Solution \"" + deleteArgs[deleteArgs.Length - 1] + "\" does not exist in solution store. Skipping retraction and removal.");
            }
        }

        private static void DeleteWorkspaceShortcuts()
        {
            GenericDeleteShortcut("{0}\\{1}\\{1} {2}", "Workspace.lnk");
            // The desktop copy uses "{1} {2}" directly under the desktop, with no tag folder.
            GenericDeleteShortcut("{0}\\{1} {2}", "Workspace.lnk", true);
            SourceCodeLog.LogMsg("DeleteWorkspaceShortcuts", "Workspace shortcuts removed", SourceCodeLog.MSG_ID.Standard, true);
        }

        /// <summary>
        /// Runs stsadm -o execadmsvcjobs and waits up to 20 seconds. A missing stsadm is logged,
        /// but Start is still attempted and its exception is logged too. The redirected output is
        /// not logged.
        /// </summary>
        private static void ForceAdminJobs()
        {
            string stsadm = CommonPaths.StsAdmExe();
            if (!File.Exists(stsadm)) SourceCodeLog.LogMsg("Uninstall", "Error forcing admin jobs: Cannot find file - " + stsadm, SourceCodeLog.MSG_ID.Error);
            try
            {
                Process sts_out = new Process();
                sts_out.StartInfo.FileName = stsadm;
                sts_out.StartInfo.Arguments = "-o execadmsvcjobs";
                sts_out.StartInfo.RedirectStandardOutput = true;
                sts_out.StartInfo.CreateNoWindow = true;
                sts_out.StartInfo.UseShellExecute = false;
                sts_out.Start();
                sts_out.WaitForExit(20000);
                SourceCodeLog.LogMsg("Uninstall", "Force admin jobs");
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "Error while trying to force admin jobs: " + ex.Message, SourceCodeLog.MSG_ID.Error);
            }
        }

        /// <summary>
        /// Stores the central admin URL in the [SPADMINSITEURL] config variable before
        /// UnregisterWebParts expands the web part paths and arguments with ReplaceVars. On failure
        /// the variable keeps its earlier value.
        /// </summary>
        private static void GetSPAdminSiteUrl()
        {
            try
            {
                Config.SetVariable("[SPADMINSITEURL]", CommonPaths.GetSharePointCentralAdminUrl());
                SourceCodeLog.LogMsg("Uninstall", "[SPADMINSITEURL] = " + Config.GetVariable("[SPADMINSITEURL]"));
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "Could not retrieve SP Admin site URL: " + ex.Message, SourceCodeLog.MSG_ID.Error);
            }
        }

        /// <summary>
        /// Logs a line of spaces as long as the message, then the message, then dashes of the same
        /// length; "Server" gives 6 spaces, "Server" and "------".
        /// </summary>
        private static void LogHeading(string sMsg)
        {
            string space = "";
            string dashes = "";
            foreach (char chr in sMsg)
            {
                space += " ";
                dashes += "-";
            }
            SourceCodeLog.LogMsg("Uninstall", space);
            SourceCodeLog.LogMsg("Uninstall", sMsg);
            SourceCodeLog.LogMsg("Uninstall", dashes);
        }

        /// <summary>
        /// Deletes every .wsp directly in the x86 version 12 CONFIG\\K2 folder, not its subfolders.
        /// When ProgramFiles(x86) is not set, Path.Combine throws on the null and the catch traces
        /// it.
        /// </summary>
        private static void Remove32BitWSP()
        {
            try
            {
                string programFiles86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)");

                string workspaceWSP = Path.Combine(programFiles86, "Common Files\\Microsoft Shared\\Web Server Extensions\\12\\CONFIG\\K2\\");

                if (Directory.Exists(workspaceWSP))
                {
                    string[] wspFiles = Directory.GetFiles(workspaceWSP, "*.wsp");
                    foreach (string wspFile in wspFiles)
                        IO.DeleteFile(wspFile, false);
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not remove 32bit WSP: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Deletes one named web designer package from the x86 version 14 folder; any exception is
        /// traced.
        /// </summary>
        private static void Remove32BitWSP2010()
        {
            try
            {
                string programFiles86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)");

                string filePath = Path.Combine(programFiles86, "Common Files\\Microsoft Shared\\Web Server Extensions\\14\\CONFIG\\K2\\K2 for SharePoint - Web Designer.wsp");

                IO.DeleteFile(filePath, false);
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not remove 32bit WSP: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Acts only in a 64-bit process. There is no catch, so a failure here propagates through
        /// UnInstallWebDesigner to RunUnconfigure, which logs it and skips that component's
        /// registry key cleanup.
        /// </summary>
        private static void Remove64BitWSP()
        {
            if (IntPtr.Size == 8)
            {
                string filePath = Path.Combine(Config.GetVariable("[COMMONFILESFOLDER]"), "Microsoft Shared\\Web Server Extensions\\12\\CONFIG\\K2\\K2 for SharePoint - Web Designer.wsp");
                IO.DeleteFile(filePath, false);
            }
        }

        /// <summary>
        /// Version 14 counterpart of Remove64BitWSP with the same 64-bit check and the same lack of
        /// a catch.
        /// </summary>
        private static void Remove64BitWSP2010()
        {
            if (IntPtr.Size == 8)
            {
                string filePath = Path.Combine(Config.GetVariable("[COMMONFILESFOLDER]"), "Microsoft Shared\\Web Server Extensions\\14\\CONFIG\\K2\\K2 for SharePoint - Web Designer.wsp");
                IO.DeleteFile(filePath, false);
            }
        }

        /// <summary>
        /// Runs a SharePoint admin helper twice with the fixed argument lists shown, then deletes
        /// the BDCWeb IIS site. The helper is looked for in the setup folder first and then in the
        /// install folder. Each step has its own catch, so one failure does not skip the rest; with
        /// neither helper present, only an error is logged.
        /// </summary>
        private static void RemoveBDCSettings()
        {
            string spConfig = Path.Combine(Global.ProductConfig.SetupDir, @"Configuration\SPSolutions\K2SPADMIN.exe");
            if (File.Exists(spConfig))
            {
                try
                {
                    Process pUnconfig = new Process();
                    pUnconfig.StartInfo.FileName = spConfig;
                    // UseShellExecute is left at its .NET Framework default of true, under which
                    // CreateNoWindow has no effect, so WindowStyle Hidden is what hides the
                    // window.
                    pUnconfig.StartInfo.Arguments = "\"d\" \"K2 for SharePoint\" \"HostServer\"   \"BDCDir\"   \"BDCWeb\" \"InstalledProduct\"";
                    pUnconfig.StartInfo.CreateNoWindow = true;
                    pUnconfig.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    pUnconfig.Start();
                    // Waits at most ProcessTimeout milliseconds; the success message is logged
                    // whether or not the helper finished in that time.
                    pUnconfig.WaitForExit(Global.ProductConfig.ProcessTimeout);
                    SourceCodeLog.LogMsg("Uninstall", "Removed MOSS Admin settings");
                }
                catch
                {
                    SourceCodeLog.LogMsg("Uninstall", "Failed to remove MOSS Admin settings", SourceCodeLog.MSG_ID.Error); ;
                }

                try
                {
                    Process pUnconfig = new Process();
                    pUnconfig.StartInfo.FileName = spConfig;
                    pUnconfig.StartInfo.Arguments = "\"q\" \"WorkflowManagementServer\" \"WorkflowManagementServerPort\"   \"WorkflowServer\"   \"WorkflowServerPort\"  \"ReportServiceURL\" ";
                    pUnconfig.StartInfo.CreateNoWindow = true;
                    pUnconfig.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    pUnconfig.Start();
                    pUnconfig.WaitForExit(Global.ProductConfig.ProcessTimeout);
                    SourceCodeLog.LogMsg("Uninstall", "Removed MOSS Admin settings");
                }
                catch
                {
                    SourceCodeLog.LogMsg("Uninstall", "Failed to remove MOSS Admin settings", SourceCodeLog.MSG_ID.Error);
                }

                // Remove BDC Site
                try
                {
                    WebFunctions wf = new WebFunctions(Global.bIIS7);
                    wf.DeleteWebsite(Convert.ToInt32(wf.GetSiteID("BDCWeb")), @"IIS://" + Dns.GetHostAddresses(Dns.GetHostName())[0] + "/w3svc");
                    SourceCodeLog.LogMsg("Uninstall", "Removed BDC Site");
                }
                catch
                {
                    SourceCodeLog.LogMsg("Uninstall", "Failed to remove BDC Site.");
                }
            }
            else
            {
                // The fallback uses the settings helper in the install folder. This branch decides
                // IIS 7 handling from the management tools check rather than Global.bIIS7.
                spConfig = Path.Combine(Global.ProductConfig.InstallDir, @"Configuration\SharePointSettings.exe");
                if (File.Exists(spConfig))
                {
                    try
                    {
                        Process pUnconfig = new Process();
                        pUnconfig.StartInfo.FileName = spConfig;
                        pUnconfig.StartInfo.Arguments = "\"d\" \"K2 for SharePoint\" \"HostServer\"   \"BDCDir\"   \"BDCWeb\" \"InstalledProduct\"";
                        pUnconfig.StartInfo.CreateNoWindow = true;
                        pUnconfig.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        pUnconfig.Start();
                        pUnconfig.WaitForExit(Global.ProductConfig.ProcessTimeout);
                        SourceCodeLog.LogMsg("Uninstall", "Removed MOSS Admin settings.");
                    }
                    catch
                    {
                        SourceCodeLog.LogMsg("Uninstall", "Failed to remove MOSS Admin settings.", SourceCodeLog.MSG_ID.Error);
                    }

                    try
                    {
                        Process pUnconfig = new Process();
                        pUnconfig.StartInfo.FileName = spConfig;
                        pUnconfig.StartInfo.Arguments = "\"q\" \"WorkflowManagementServer\" \"WorkflowManagementServerPort\"   \"WorkflowServer\"   \"WorkflowServerPort\"  \"ReportServiceURL\" ";
                        pUnconfig.StartInfo.CreateNoWindow = true;
                        pUnconfig.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        pUnconfig.Start();
                        pUnconfig.WaitForExit(Global.ProductConfig.ProcessTimeout);
                        SourceCodeLog.LogMsg("Uninstall", "Removed MOSS Admin settings.");
                    }
                    catch
                    {
                        SourceCodeLog.LogMsg("Uninstall", "Failed to remove MOSS Admin settings", SourceCodeLog.MSG_ID.Error);
                    }

                    // Remove BDC Site
                    try
                    {
                        WebFunctions wf = new WebFunctions(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled());
                        wf.DeleteWebsite(Convert.ToInt32(wf.GetSiteID("BDCWeb")), "IIS://" + Dns.GetHostAddresses(Dns.GetHostName())[0].ToString() + "/w3svc");
                        SourceCodeLog.LogMsg("Uninstall", "Removed BDC Site.");
                    }
                    catch
                    {
                        SourceCodeLog.LogMsg("Uninstall", "Failed to remove BDC Site.");
                    }
                }
                else
                {
                    SourceCodeLog.LogMsg("Uninstall", spConfig + " file not found. Could not unconfigure BDC Site and remove MOSS Admin settings.", SourceCodeLog.MSG_ID.Error);
                }
            }
        }

        /// <summary>
        /// Deletes the bin files matching the fixed name pattern under the web designer ClientBin
        /// folder of the version 12 or 14 hive, in both common files roots, searching subfolders.
        /// Any other component code produces no folders, so only the start and end traces are
        /// written.
        /// </summary>
        private static void RemoveBinFiles(string component)
        {
            SC_Trace.WriteIndent("Start remove bin files for: {0}", component);
            List<string> rootFolders = new List<string>();
            switch (component)
            {
                case "WEBDESIGNER2010":
                    rootFolders.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER]"),
                                                 "Microsoft Shared\\Web Server Extensions\\14\\TEMPLATE\\LAYOUTS\\WebDesigner\\ClientBin\\"));

                    rootFolders.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER86]"),
                                                 "Microsoft Shared\\Web Server Extensions\\14\\TEMPLATE\\LAYOUTS\\WebDesigner\\ClientBin\\"));
                    break;
                case "WEBDESIGNER":
                    rootFolders.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER]"),
                                                 "Microsoft Shared\\Web Server Extensions\\12\\TEMPLATE\\LAYOUTS\\WebDesigner\\ClientBin\\"));

                    rootFolders.Add(Path.Combine(Config.GetVariable("[COMMONFILESFOLDER86]"),
                                                 "Microsoft Shared\\Web Server Extensions\\12\\TEMPLATE\\LAYOUTS\\WebDesigner\\ClientBin\\"));
                    break;
            }

            foreach (string rootFolder in rootFolders)
            {
                if(Directory.Exists(rootFolder))
                {
                    SC_Trace.Write("Directory {0}, exists. Cleaning Bin files.", rootFolder);
                    
                    // Recursive search, so bin files in nested ClientBin subfolders are removed
                    // too.
                    string[] binFiles = Directory.GetFiles(rootFolder, "SourceCode.*.bin", SearchOption.AllDirectories);
                    foreach (string binFile in binFiles)
                        IO.DeleteFile(binFile, false);
                }
                else
                {
                    SC_Trace.Write("Directory {0} does not exist, skipping.", rootFolder); 
                }
            }

            SC_Trace.WriteUnindent("End remove bin files for: {0}", component);
        }

        /// <summary>
        /// Removes the previously configured Visual Studio Settings Nodes from the devenv.exe.config - For Visual Studio 2010 ClR4
        /// </summary>
        /// <RefactoringInfo>SourceInformation: removed check of Configuration Version, InstallVersion and IsENVIncomplete and change file modification</RefactoringInfo>
        private static void RemoveDevenvExeConfig10Entries()
        {
            try
            {
                // Removes three dependentAssembly bindings, the sourcecode.configuration section
                // declaration and the section itself. All edits happen in memory and are saved
                // together at the end, so any exception before Save, such as a node that is
                // already missing, leaves the file unchanged and is logged.
                string devenvExeConfig = Path.Combine(CommonPaths.GetIDE10path(), "devenv.exe.config");

                if (File.Exists(devenvExeConfig))
                {
                    XmlDocument devenvConfigDoc = new XmlDocument();
                    devenvConfigDoc.Load(devenvExeConfig);
                    //Remove DependantAssembly for PointStudio Visual Studio.
                    string prefix;
                    // assemblyBinding elements in .NET config files normally declare their own
                    // xmlns, which is why the prefix is discovered from the children of runtime
                    // before querying.
                    XmlNamespaceManager nsmgr = CreateNsMgr(devenvConfigDoc.DocumentElement.SelectSingleNode("runtime"), out prefix);

                    // Remove dependent assemblies
                    string[] queries = new string[]
                    {
                        @"runtime/{0}assemblyBinding/{1}dependentAssembly[{2}assemblyIdentity[@name='SourceCode.VisualStudio']]",
                        @"runtime/{0}assemblyBinding/{1}dependentAssembly[{2}assemblyIdentity[@name='SourceCode.SmartObjects.VisualStudio']]",
                        @"runtime/{0}assemblyBinding/{1}dependentAssembly[{2}assemblyIdentity[@name='SourceCode.Workflow.VisualStudio']]"
                    };

                    foreach (string query in queries)
                    {
                        string q = string.Empty;
                        if (!string.IsNullOrEmpty(prefix))
                        {
                            // Example: with prefix "a:" the query becomes
                            // runtime/a:assemblyBinding/a:dependentAssembly[a:assemblyIdentity[@name='X']];
                            // with no prefix the three placeholders become empty.
                            q = string.Format(query, prefix, prefix, prefix);
                        }
                        else
                        {
                            q = string.Format(query, string.Empty, string.Empty, string.Empty);
                        }

                        XmlNode downloadAssembly = devenvConfigDoc.DocumentElement.SelectSingleNode(q, nsmgr);
                        downloadAssembly.ParentNode.RemoveChild(downloadAssembly);
                    }

                    {
                        // This node and the next are outside runtime and have no namespace, so
                        // they are selected without the namespace manager.
                        XmlNode configSection = devenvConfigDoc.DocumentElement.SelectSingleNode("configSections/section[@name='sourcecode.configuration']");
                        configSection.ParentNode.RemoveChild(configSection);
                    }

                    XmlNode configSettings = devenvConfigDoc.DocumentElement.SelectSingleNode("sourcecode.configuration");
                    configSettings.ParentNode.RemoveChild(configSettings);
                    devenvConfigDoc.Save(devenvExeConfig);
                    SourceCodeLog.LogMsg("Uninstall", "Successfully removed settings from VS 2010 devenv.exe.config. Path: " + devenvExeConfig);
                }
                else
                {
                    SourceCodeLog.LogMsg("Uninstall", "Unable to remove settings because the following file was not found: " + devenvExeConfig);
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "Failed to remove settings from VS 2010 devenv.exe.config: " + ex.Message);
            }
        }

        /// <summary>
        /// Removes the previously configured Visual Studio Settings Nodes from the devenv.exe.config - For Visual Studio 2012 ClR4
        /// </summary>
        /// <RefactoringInfo>SourceInformation: removed check of Configuration Version, InstallVersion and IsENVIncomplete and change file modification</RefactoringInfo>
        private static void RemoveDevenvExeConfig12Entries()
        {
            try
            {
                // Same as the VS 2010 version but for the IDE12 path. The two configuration nodes
                // are removed only when found, so only a missing assembly binding stops the save.
                string devenvExeConfig = Path.Combine(CommonPaths.GetIDE12path(), "devenv.exe.config");

                if (File.Exists(devenvExeConfig))
                {
                    XmlDocument devenvConfigDoc = new XmlDocument();
                    devenvConfigDoc.Load(devenvExeConfig);
                    //Remove DependantAssembly for PointStudio Visual Studio.
                    string prefix;
                    XmlNamespaceManager nsmgr = CreateNsMgr(devenvConfigDoc.DocumentElement.SelectSingleNode("runtime"), out prefix);

                    // Remove dependent assemblies
                    string[] queries = new string[]
                    {
                        @"runtime/{0}assemblyBinding/{1}dependentAssembly[{2}assemblyIdentity[@name='SourceCode.VisualStudio']]",
                        @"runtime/{0}assemblyBinding/{1}dependentAssembly[{2}assemblyIdentity[@name='SourceCode.SmartObjects.VisualStudio']]",
                        @"runtime/{0}assemblyBinding/{1}dependentAssembly[{2}assemblyIdentity[@name='SourceCode.Workflow.VisualStudio']]"
                    };

                    foreach (string query in queries)
                    {
                        string q = string.Empty;
                        if (!string.IsNullOrEmpty(prefix))
                        {
                            q = string.Format(query, prefix, prefix, prefix);
                        }
                        else
                        {
                            q = string.Format(query, string.Empty, string.Empty, string.Empty);
                        }

                        XmlNode downloadAssembly = devenvConfigDoc.DocumentElement.SelectSingleNode(q, nsmgr);
                        downloadAssembly.ParentNode.RemoveChild(downloadAssembly);
                    }

                    {
                        XmlNode configSection = devenvConfigDoc.DocumentElement.SelectSingleNode("configSections/section[@name='sourcecode.configuration']");
                        
                        // Both the node and its parent are checked, so an already-cleaned file
                        // still gets saved.
                        if (configSection != null && configSection.ParentNode != null )
                        {
                            configSection.ParentNode.RemoveChild(configSection);
                        }
                    }

                    XmlNode configSettings = devenvConfigDoc.DocumentElement.SelectSingleNode("sourcecode.configuration");
                    if (configSettings != null && configSettings.ParentNode != null)
                    {
                        configSettings.ParentNode.RemoveChild(configSettings);
                    }
                    devenvConfigDoc.Save(devenvExeConfig);
                    SourceCodeLog.LogMsg("Uninstall", "Successfully removed settings from VS 2012 devenv.exe.config. Path: " + devenvExeConfig);
                }
                else
                {
                    SourceCodeLog.LogMsg("Uninstall", "Unable to remove settings because the following file was not found: " + devenvExeConfig);
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "Failed to remove settings from VS 2012 devenv.exe.config: " + ex.Message);
            }
        }

        /// <summary>
        /// Removes the previously configured Visual Studio Settings Nodes from the devenv.exe.config - For Visual Studio 2008 ClR2.
        /// </summary>
        /// <RefactoringInfo>SourceInformation: removed check of Configuration Version, InstallVersion and IsENVIncomplete</RefactoringInfo>
        private static void RemoveDevenvExeConfig9Entries()
        {
            try
            {
                // Only one binding is removed for VS 2008. If it is missing, RemoveChild throws,
                // the file is left unchanged and the failure is logged.
                string devenvExeConfig = Path.Combine(CommonPaths.GetIDE9path(), "devenv.exe.config");

                if (File.Exists(devenvExeConfig))
                {
                    XmlDocument devenvConfigDoc = new XmlDocument();
                    devenvConfigDoc.Load(devenvExeConfig);

                    //Remove DependantAssembly for PointStudio Visual Studio.
                    string prefix;
                    // The namespace prefix is discovered from the runtime element's children, as
                    // in the VS 2010 and 2012 variants.
                    XmlNamespaceManager nsmgr = CreateNsMgr(devenvConfigDoc.DocumentElement.SelectSingleNode("runtime"), out prefix);

                    string query = @"runtime/{0}assemblyBinding/{1}dependentAssembly[{2}assemblyIdentity[@name='SourceCode.VisualStudio']]";

                    if (!string.IsNullOrEmpty(prefix))
                    {
                        query = string.Format(query, prefix, prefix, prefix);
                    }
                    else
                    {
                        query = string.Format(query, string.Empty, string.Empty, string.Empty);
                    }

                    XmlNode downloadAssembly = devenvConfigDoc.DocumentElement.SelectSingleNode(query, nsmgr);
                    downloadAssembly.ParentNode.RemoveChild(downloadAssembly);

                    devenvConfigDoc.Save(devenvExeConfig);
                    SourceCodeLog.LogMsg("Uninstall", "Successfully removed settings from VS 2008 devenv.exe.config. Path: " + devenvExeConfig);
                }
                else
                {
                    SourceCodeLog.LogMsg("Uninstall", "Unable to remove settings because the following file was not found: " + devenvExeConfig);
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "Failed to remove settings from VS 2008 devenv.exe.config: " + ex.Message);
            }
        }

        private static void RemoveReportDesignerSettings(VSVersion vsVersion)
        {
            // Chooses RSReportDesigner.config under the PrivateAssemblies folder of the matching
            // IDE path. It then removes the Extension named SOURCECODE from both the Data and the
            // Designer sections.
            string rsReportDesignerCfg = String.Empty;
            //Remove Extension from RSReportDesigner.config for Visual Studio 2005.
            if (vsVersion == VSVersion.VS2005)
            {
                rsReportDesignerCfg = Path.Combine(CommonPaths.GetIDE8path(), @"PrivateAssemblies\RSReportDesigner.config");
            }
            else if (vsVersion == VSVersion.VS2008)
            {
                rsReportDesignerCfg = Path.Combine(CommonPaths.GetIDE9path(), @"PrivateAssemblies\RSReportDesigner.config");
            }
            else if (vsVersion == VSVersion.VS2010)
            {
                rsReportDesignerCfg = Path.Combine(CommonPaths.GetIDE10path(), @"PrivateAssemblies\RSReportDesigner.config");
            }

            else if (vsVersion == VSVersion.VS2012)
            {
                rsReportDesignerCfg = Path.Combine(CommonPaths.GetIDE12path(), @"PrivateAssemblies\RSReportDesigner.config");
            }
            try
            {
                SC_Trace.Write("Remove report designer for: {0}", vsVersion.ToString());
                if (File.Exists(rsReportDesignerCfg))
                {
                    XmlDocument rsReportDesigner = new XmlDocument();
                    rsReportDesigner.Load(rsReportDesignerCfg);
                    XmlNode rd = rsReportDesigner.DocumentElement;
                    XmlNode rdExtensions = rd.SelectSingleNode("Extensions");
                    XmlNode Data = rdExtensions.SelectSingleNode("Data");
                    // Spaces before the predicate are allowed in XPath. The Data removal happens
                    // first, but both removals are saved together, so a missing Designer entry
                    // leaves the file unchanged.
                    XmlNode dataEx = Data.SelectSingleNode("Extension [@Name = 'SOURCECODE']");
                    dataEx.ParentNode.RemoveChild(dataEx);
                    XmlNode Designer = rdExtensions.SelectSingleNode("Designer");
                    XmlNode Desingerex = Designer.SelectSingleNode("Extension [@Name = 'SOURCECODE']");
                    Desingerex.ParentNode.RemoveChild(Desingerex);
                    rsReportDesigner.Save(rsReportDesignerCfg);

                    SourceCodeLog.LogMsg("Uninstall", "Report Designer Removed");
                }
                else
                {
                    SourceCodeLog.LogMsg("Uninstall", "File does not exist, therefor not necessary to remove Report Designer settings: " + rsReportDesignerCfg);
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "Report Designer Remove failed: " + ex.Message);
            }

        }

        private static void RemoveSharePointConfigShortcut()
        {
            // Removes the start menu copy under the tag folder and then the desktop copy.
            GenericDeleteShortcut("{0}\\{1}\\{2}", "K2 SharePoint 2010 Configuration Wizard.lnk");
            GenericDeleteShortcut("{0}\\{1}", "K2 SharePoint 2010 Configuration Wizard.lnk", true);
            SourceCodeLog.LogMsg("removeSharePointConfigShortcut", "SharePoint configuration shortcuts removed", SourceCodeLog.MSG_ID.Standard, true);
        }

        private static void RemoveSmOUrlReservation(string configPath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(configPath);
                XmlNode serviceInformation = doc.SelectSingleNode("//smoServices");

                string reservationUrlString = string.Format("http://{0}:{1}/{2}", serviceInformation.Attributes["server"].Value,
                                                                                   serviceInformation.Attributes["port"].Value,
                                                                                   serviceInformation.Attributes["serviceRoot"].Value);

                // Reservation URLs end with a slash, so one is appended when the root did not
                // already end with one.
                reservationUrlString = reservationUrlString.EndsWith("/") ? reservationUrlString : reservationUrlString + "/";

                bool removed = Netsh.RemoveAclReservation(reservationUrlString);
                if (removed)
                {
                    SourceCodeLog.LogMsg("Uninstall", "Successfully removed ACL reservation on: " + reservationUrlString, SourceCodeLog.MSG_ID.Standard);
                }
                else
                {
                    SourceCodeLog.LogMsg("Uninstall", "Could not remove ACL reservation on: '" + reservationUrlString + "', reservation did not exist.", SourceCodeLog.MSG_ID.Standard);
                }
            }
            catch (Exception)
            {
                SourceCodeLog.LogMsg("Uninstall", "Could not remove ACL reservation on SmartObject Services URL.", SourceCodeLog.MSG_ID.Standard);
            }
        }

        /// <summary>
        /// Adds the sourcecode.configuration section and its declaration to the removal list once,
        /// as soon as one dependent component is selected and CanRemoveSharedNodes confirms no
        /// other dependent remains installed; otherwise it adds nothing.
        /// </summary>
        private static void RemoveSourceCodeConfigurationNodes(ConfigUpdateSettings cus, string[] dependantComponents)
        {
            foreach (string dependantComponent in dependantComponents)
            {
                if (Global.aSmartUnconfigure.Contains(dependantComponent) &&
                    CanRemoveSharedNodes(dependantComponents, dependantComponent))
                {
                    cus.ConfigEntries.Add(new ConfigUpdateEntry("configSections\\section[@name='sourcecode.configuration']", new[] { "8" }));
                    cus.ConfigEntries.Add(new ConfigUpdateEntry("sourcecode.configuration", new[] { "8" }));
                    break;
                }
            }
        }

        /// <summary>
        /// Same rule as RemoveSourceCodeConfigurationNodes, but it adds the data provider section
        /// declaration and its DbProviderFactories registration.
        /// </summary>
        private static void RemoveSourceCodeProviderNodes(ConfigUpdateSettings cus, string[] dependantComponents)
        {
            foreach (string dependantComponent in dependantComponents)
            {
                if (Global.aSmartUnconfigure.Contains(dependantComponent) &&
                    CanRemoveSharedNodes(dependantComponents, dependantComponent))
                {
                    cus.ConfigEntries.Add(new ConfigUpdateEntry("configSections\\section[@name='SourceCode.Data.SmartObjectsClient']", new[] { "8" }));
                    cus.ConfigEntries.Add(new ConfigUpdateEntry("system.data\\DbProviderFactories\\add[@name='K2 SmartObjects Data Provider']", new[] { "8" }));
                    break;
                }
            }
        }

        /// <summary>
        /// Edits the wizard config file in the given folder: sets the Config/Type text to New and
        /// removes each Solution element whose Name matches a listed solution, ignoring case. The
        /// file is saved after each removal and once more at the end, so the Type change is written
        /// even when nothing matches.
        /// </summary>
        private static void RemoveSpWizardConfigNodes(string directory, List<string> solutionsToRemove)
        {
            SC_Trace.WriteIndent("Start Remove SharePoint Config Wizard Entries");

            string configFile = Path.Combine(directory, "K2ForSharePoint.config");

            SC_Trace.Write("Config File: {0}", configFile);
            SC_Trace.Write("Solutions to remove: {0}", solutionsToRemove.Count);

            if (File.Exists(configFile))
            {
                SC_Trace.Write("Config File exists");

                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(configFile);

                    XmlNode type = doc.SelectSingleNode("//Config/Type");
                    if (type != null)
                    {
                        type.InnerText = "New";
                    }

                    foreach (XmlNode node in doc.SelectNodes("//Solution"))
                    {
                        // A Solution element without a Name attribute throws here, which stops
                        // processing this file; changes saved before that point remain.
                        var value = node.Attributes["Name"].Value;
                        SC_Trace.Write("Checking name: {0}", value);

                        foreach (string solution in solutionsToRemove)
                        {
                            if (solution.ToLower() == value.ToLower())
                            {
                                SC_Trace.Write("Removed node.");

                                XmlNode root = doc.DocumentElement;
                                XmlNode urlNode = root.SelectSingleNode("//Solution");
                                urlNode.ParentNode.RemoveChild(node);
                                
                                doc.Save(configFile);
                            }
                        }
                    }

                    //Set type to New
                    doc.Save(configFile);
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Could not remove config nodes:");
                    SC_Trace.Write("Error: {0}", ex.ToString());
                }
            }
            else
            {
                SC_Trace.Write("Config file does not exist. Skipping....");
            }

            SC_Trace.WriteUnindent("End Remove SharePoint Config Wizard Entries");
        }

        /// <summary>
        /// Reads Configuration.config from the setup folder or its Configuration subfolder and
        /// finds the components/add entry named sCurrentConfig. It then deletes each vdir listed
        /// under that entry's websites element from the IIS site whose ID is held in a config
        /// variable.
        /// </summary>
        private static void RemoveVirtualDirectory(string sCurrentConfig)
        {
            WebFunctions webFunction = new WebFunctions(Global.bIIS7);
            XmlDocument doc = new XmlDocument();
            string configPath = Path.Combine(Global.ProductConfig.SetupDir, "Configuration.config");

            if(!File.Exists(configPath))
                configPath = Path.Combine(Global.ProductConfig.SetupDir, @"Configuration\Configuration.config");

            if (File.Exists(configPath))
            {
                doc.Load(configPath);
                XmlNode root = doc.DocumentElement;
                XmlNode components = root.SelectSingleNode("components");
                XmlNode component = components.SelectSingleNode("add [@name = '" + sCurrentConfig + "']");

                XmlNode website = component.SelectSingleNode("websites");
                XmlNode appPool = component.SelectSingleNode("apppool/add");
                // A missing components, component, websites or apppool node throws here. Only the
                // per-directory loop has a catch, so such errors go up to RunUnconfigure.
                string appPoolName = appPool.Attributes.GetNamedItem("name").Value;

                // Convert.ToInt32 turns a null variable into 0 and throws on text that is not
                // numeric.
                int siteID = Convert.ToInt32(Config.GetVariable("[K2SITEID]"));

                // remove virtual directory
                foreach (XmlNode node in website)
                {
                    try
                    {
                        string sDirectory = node.Attributes.GetNamedItem("vdir").Value;
                        string path = String.Empty;

                        // Each directory is attempted separately; a false result or an exception
                        // is logged with a hint to remove it manually in IIS.
                        bool deleted = webFunction.DeleteVirtualDirectory(siteID, path, sDirectory);
                        if (deleted)
                        {
                            SourceCodeLog.LogMsg("RemoveVirtualDirectory", "Successfully removed virtual directory " + sDirectory + " for site with id " + siteID);
                        }
                        else
                        {
                            SourceCodeLog.LogMsg("RemoveVirtualDirectory", "Could not remove virtual directory " + sDirectory + " for site with id " + siteID + ". This can be manually removed using IIS Management Tools.");
                        }
                    }
                    catch (Exception ex)
                    {
                        SourceCodeLog.LogMsg("RemoveVirtualDirectory", "Could not remove virtual directories for site with id " + siteID + ". These can be manually removed using IIS Management Tools. Exception: " + ex.Message);
                    }
                }
            }
            else
            {
                SourceCodeLog.LogMsg("RemoveVirtualDirectory", "Could not locate Configuration.config to determine which virtual directories to remove.");
            }
        }

        /// <summary>
        /// Remove the node(s) which have been configured for the Visual Studio environment
        /// </summary>
        private static void RemoveVisualStudioSettings()
        {
            try
            {
                // Targets only the 32-bit .NET 2.0 machine.config under %windir%, whatever
                // Global.bK264bit says.
                ConfigFunctions cf = new ConfigFunctions(Global.ConfigVariables);
                string tmf = Path.Combine(Environment.GetEnvironmentVariable("windir"), "Microsoft.NET\\Framework\\v2.0.50727\\CONFIG\\Machine.config");
                // Remove the SourceCode.Workflow.TaskList from VS 2005
                cf.UpdateConfig(tmf, @"system.web\compilation\assemblies\add[@Assembly='SourceCode.Workflow.TaskList']", string.Empty, string.Empty, string.Empty, string.Empty, new[] { "8" });

                SourceCodeLog.LogMsg("Uninstall", "Machine.config clean success");
            }
            catch
            {
                SourceCodeLog.LogMsg("Uninstall", "Machine.config clean failed", SourceCodeLog.MSG_ID.Error); ;
            }
        }

        /// <summary>
        /// Starts a process without waiting for it. bNoWindow drives both flags inversely: false
        /// gives CreateNoWindow true with UseShellExecute false, while true gives a shell-executed
        /// launch in which CreateNoWindow is ignored. A start failure is logged, not thrown.
        /// </summary>
        private static void RunApp(string sApp, string sWorkDir, string sArgs, bool bNoWindow)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = sApp;
                startInfo.Arguments = sArgs;
                startInfo.CreateNoWindow = bNoWindow == false;
                startInfo.UseShellExecute = bNoWindow;
                startInfo.WorkingDirectory = sWorkDir;
                Process p = new Process();
                p.StartInfo = startInfo;
                p.Start();
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "File execution " + sApp + " failed", SourceCodeLog.MSG_ID.Error);
                SourceCodeLog.LogMsg("Uninstall", "with exception " + ex.Message, SourceCodeLog.MSG_ID.Error);
            }
        }

        /// <summary>
        /// Runs the program with its own folder as working directory, waits up to 120 seconds and
        /// returns a log line with its output through sLog. Exceptions are turned into a "failed"
        /// sLog line rather than thrown.
        /// </summary>
        private static void RunExternalApp(string sApplication, string sArgs, out string sLog)
        {
            try
            {
                Process exec = new Process();
                exec.StartInfo.FileName = sApplication;
                exec.StartInfo.Arguments = sArgs;
                exec.StartInfo.WorkingDirectory = Path.GetDirectoryName(sApplication);
                exec.StartInfo.CreateNoWindow = true;
                exec.StartInfo.UseShellExecute = false;
                exec.StartInfo.RedirectStandardOutput = true;
                exec.Start();
                exec.WaitForExit(120000);
                sLog = sApplication + " successfully executed: " + exec.StandardOutput.ReadToEnd();
            }
            catch (Exception ex)
            {
                sLog = sApplication + " execution failed: " + ex.Message;
            }

        }

        /// <summary>
        /// Marks each listed process event wizard as excluded in the web designer database. An IF
        /// EXISTS guard makes a missing row a no-op, and both sides of the name comparison are
        /// upper-cased, so the match ignores case.
        /// </summary>
        private static void SetWizardExclude()
        {
            SC_Trace.WriteIndent("Start update WebDesigner DB");

            SQLExecuter sqlExec = new SQLExecuter();

            string[] wizardToExclude = new string[] { "SmartForms Task" };

            foreach (string processEventWizard in wizardToExclude)
            {
                SC_Trace.Write("Updating row: {0}", processEventWizard);

                // The wizard name is placed into the SQL text twice, once for the existence check
                // and once in the UPDATE's WHERE clause.
                string sqlScript = string.Format("IF EXISTS (SELECT [Name] FROM [Designer].[ProcessEvent] WHERE UPPER([Name]) = UPPER('{0}'))  BEGIN  UPDATE [Designer].[ProcessEvent] SET [Excluded] = '1' WHERE UPPER([Name]) = UPPER('{0}') END", processEventWizard);
                SC_Trace.Write("Script: {0}", sqlScript);

                try
                {
                    SC_Trace.Write("Execute script.");
                    SC_Trace.Write(sqlScript);
                    // The connection comes from the [WEBDESIGNERCONNECTIONSTRING] variable; an
                    // exception is traced and the next name is tried.
                    sqlExec.ExecuteSQLScript(sqlScript, Config.GetVariable("[WEBDESIGNERCONNECTIONSTRING]"));
                    SC_Trace.Write("Row updated.");
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("SourceCode.Server.Configuration", "Host Server License key failed to update: " + ex.Message);
                }
            }

            SC_Trace.WriteUnindent("End update WebDesigner DB");
        }

        /// <summary>
        /// If the help registration tool exists, it is started three times to unregister the help
        /// namespace, title and collection, pausing one second after each start because RunApp does
        /// not wait. Shortcut deletion and the configured flag reset run in every case.
        /// </summary>
        private static void UnInstallDocumentation()
        {
            string inno_exe = Path.Combine(Config.GetVariable("[INSTALLDIR]"), "Help\\InnovaHxReg.exe");
            string inno_dir = Path.Combine(Config.GetVariable("[INSTALLDIR]"), "Help");
            if (File.Exists(inno_exe))
            {
                // Passing false makes RunApp set CreateNoWindow and turn off shell execute for the
                // tool.
                RunApp(inno_exe, inno_dir, " /U /P /productnamespace:MS.VSIPCC.v80 /producthxt:_DEFAULT /namespace:SourceCode.Help /hxt:_DEFAULT", false);
                System.Threading.Thread.Sleep(1000);
                RunApp(inno_exe, inno_dir, " /U /T /namespace:SourceCode.Help /id:K2blackpearl /langid:1033 /helpfile:K2blackpearl.hxs", false);
                System.Threading.Thread.Sleep(1000);
                RunApp(inno_exe, inno_dir, " /U /N /Namespace:SourceCode.Help /Description:\"K2blackpearl\" /Collection:COL_K2blackpearl.hxc", false);
                System.Threading.Thread.Sleep(1000);
            }

            // Remove help docs shortcuts
            DeleteHelpShortcuts();

            // Remove PointDox 
            DeletePointDox();

            Global.ProductConfig.GetComponent("HELP").ComponentConfigured = false;
        }

        /// <summary>
        /// Starts stsadm -o uninstallfeature for the file and sleeps 10 seconds instead of waiting
        /// for the process to exit. The "uninstalled" line only confirms that the process started.
        /// A missing stsadm is logged, but Start is still attempted.
        /// </summary>
        private static void Uninstallfeatrure(string sFeatureFile)
        {
            string stsadm = CommonPaths.StsAdmExe();
            if (!File.Exists(stsadm))
                SourceCodeLog.LogMsg("Uninstall", "Error uninstalling feature: Cannot find file - " + stsadm, SourceCodeLog.MSG_ID.Error);
            try
            {
                Process sts_out = new Process();
                sts_out.StartInfo.FileName = stsadm;
                sts_out.StartInfo.Arguments = "-o uninstallfeature -filename " + sFeatureFile;
                sts_out.StartInfo.RedirectStandardOutput = true;
                sts_out.StartInfo.CreateNoWindow = true;
                sts_out.StartInfo.UseShellExecute = false;
                sts_out.Start();
                SourceCodeLog.LogMsg("Uninstall", sFeatureFile + " uninstalled");
                System.Threading.Thread.Sleep(10000);
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "Error uninstalling " + sFeatureFile + ": " + ex.Message, SourceCodeLog.MSG_ID.Error);
            }
        }

        private static void UnInstallMOSS()
        {
            // UnInstallMOSS decides whether to run the legacy teardown by looking at the MOSS2010
            // component.
            SC_Component component = Global.ProductConfig.GetComponent("MOSS2010");

            // The legacy teardown runs only when updates are not allowed and the MOSS2010
            // component is missing, neither selected nor installed, or not of the SharePoint 2013
            // type. Because && binds tighter than ||, a MOSS2010 component of any other type
            // passes even when it is installed. Shortcut removal and the flag reset run in every
            // case.
            if ((component == null || !component.ComponentSelected && !component.ComponentInstalled || component.CustomType != CustomInstallLevel.SharePoint2013)
                && !Global_Setup.bAlowUpdate)
            {
                DeactivateFeatures();
                CustomDeactivateFeatures(true);
                UnregisterFeatures("MOSS");
                // Web designer web parts are unregistered first, and only when that component is
                // also being removed.
                if (Global.aSmartUnconfigure.Contains("WEBDESIGNER") || Global.bUnconfigureAll) UnregisterWebParts("WEBDESIGNER");
                UnregisterWebParts("MOSS");
                RemoveBDCSettings();
            }
            else if (component != null)
            {
                SourceCodeLog.LogMsg("UnInstallMOSS", "MOSS2010 component not null. ComponentSelected = " + component.ComponentSelected);
            }

            //Remove shortcuts
            RemoveSharePointConfigShortcut(); // If MOSS 2007 K2 for SharePoint has been install it would have created another shortcut
            Global.ProductConfig.GetComponent("MOSS").ComponentConfigured = false;
        }

        /// <summary>
        /// Nothing here checks the other SharePoint components; deactivation, unregistration and
        /// BDC removal always run when this is called.
        /// </summary>
        private static void UnInstallMOSS2010()
        {
            DeactivateFeatures();
            CustomDeactivateFeatures(false);
            UnregisterFeatures("MOSS2010");
            if (Global.aSmartUnconfigure.Contains("WEBDESIGNER2010") || Global.bUnconfigureAll) UnregisterWebParts("WEBDESIGNER2010");
            UnregisterWebParts("MOSS2010");
            RemoveBDCSettings();

            //Remove shortcuts
            RemoveSharePointConfigShortcut();
            Global.ProductConfig.GetComponent("MOSS2010").ComponentConfigured = false;
        }

        private static void UnInstallMOSS2013()
        {
            SC_Trace.Write("Uninstall MOSS 2013");

            // 1. Deactivate features
            SC_Trace.Write("Deactivate Features");
            // Uses the 2013 query wrapper to deactivate all features. An empty result is logged as
            // an error, but the later steps still run.
            string resultDeactivation = SharePoint2013QueryWrapper.SendSharepointCommand("DEACTIVATEALLFEATURES");
            if (String.IsNullOrEmpty(resultDeactivation)) 
                SourceCodeLog.LogMsg("UnInstallMOSS2013", "Error Deactivating MOSS 20123 features: " + resultDeactivation, SourceCodeLog.MSG_ID.Error);
            else 
                SC_Trace.Write("Deactivation result: {0}", resultDeactivation);

            // 2. Unregister features
            SC_Trace.Write("Unregister features");
            UnregisterFeatures("MOSS2013");

            // 3. Unregister webparts
            SC_Trace.Write("Unregister webparts");
            UnregisterWebParts("MOSS2013");

            // 4. Remove shortcut
            SC_Trace.Write("Remove shortcut");
            RemoveSharePointConfigShortcut();
            Global.ProductConfig.GetComponent("MOSS2013").ComponentConfigured = false;
        }

        /// <summary>
        /// Remove the ReportManagement and DataProvider nodes for the 2005 reporting services.
        /// </summary>
        private static void UninstallNodes()
        {
            // Searches two fixed roots, including subfolders, for rssrvpolicy.config and removes
            // the custom data extension code group from the first file that has it, then stops.
            // GetFiles throws if a root is missing or unreadable, and there is no catch here, so
            // UnInstallReports stops at that point.
            List<string> locations = new List<string>();
            string sql32 = @"C:\Program Files\Microsoft SQL Server";
            string sql64 = @"C:\Program Files (x86)";

            string[] fullPath2005 = Directory.GetFiles(sql32, "rssrvpolicy.config", SearchOption.AllDirectories);
            string[] fullPath2008_64 = Directory.GetFiles(sql64, "rssrvpolicy.config", SearchOption.AllDirectories);

            XmlDocument doc = new XmlDocument();

            locations.AddRange(fullPath2005);
            locations.AddRange(fullPath2008_64);

            SC_Trace.WriteIndent("Start un-configuring of rssvrpolicy.config");

            string filename;
            foreach (string path in locations)
            {
                filename = System.IO.Path.GetFileName(path);
                if (filename == "rssrvpolicy.config")
                {
                    doc.Load(path);
                        
                    XmlNode root = doc.SelectSingleNode("//CodeGroup[@Name='CustomDataExtensionCodeGroup']");
                    if (root != null)
                    {
                        SC_Trace.Write("Custom Node has been found");

                        // Repeats the query that found the node, then removes it through its
                        // parent and saves the file in place.
                        XmlNode code = doc.SelectSingleNode("//CodeGroup[@Name='CustomDataExtensionCodeGroup']");
                        code.ParentNode.RemoveChild(code);

                        doc.Save(path);

                        SC_Trace.Write("Custom Node has been removed successfully");
                        break;
                    }
                    else
                    {
                        SC_Trace.Write("Node to be removed has not been found");
                    }
                }
            }

            SC_Trace.WriteUnindent("Stop un-configuring of rssvrpolicy.config");
        }

        /// <summary>
        /// Tries four component GUID pairs in turn to locate the report server folder.
        /// </summary>
        private static void UnInstallReports()
        {
            // If none of these lookups gives an existing folder, the 2005 reporting services
            // product paths are scanned for rssrvpolicy.config, and the custom code group is
            // stripped from policy files found under two fixed roots.
            string reportsPath = InstallChecker.GetComponentPath("{609D2F20-99BE-4732-9915-EFBAA11A600E}", "{A5ECE990-2996-4377-BA16-DDD780F973BC}");
            if (!Directory.Exists(reportsPath)) reportsPath = InstallChecker.GetComponentPath("{E930E839-998E-42F9-97E2-71FC960DB1B7}", "{1C008E69-35C4-4A77-B197-8FD398CC1195}");
            if (!Directory.Exists(reportsPath)) reportsPath = InstallChecker.GetComponentPath("{7D7E6D55-E338-4B4C-AD91-E750BFD2BA4C}", "{1C008E69-35C4-4A77-B197-8FD398CC1195}");  
            if (!Directory.Exists(reportsPath)) reportsPath = InstallChecker.GetComponentPath("{2A89D58B-BE4C-46B1-99BF-44AF0576B5E3}", "{1C008E69-35C4-4A77-B197-8FD398CC1195}");
            // If 2005 reporting services.
            if (!Directory.Exists(reportsPath) && !Directory.Exists(reportsPath))
            {
                //Find the old install path looking in the registry for the 2005 reporting services.
                string reports2005guid = InstallChecker.GetGUIDfromName("Microsoft SQL Server 2005 Reporting Services");
                // Takes everything up to and including the last backslash of the matching path as
                // the folder, for example C:\\RS\\rssrvpolicy.config gives C:\\RS\\.
                ArrayList path2005 = InstallChecker.GetProductComponentPaths(reports2005guid);
                for (int i = 0; i < path2005.Count; i++)
                {
                    if (path2005[i].ToString().ToLower().EndsWith("rssrvpolicy.config"))
                    {
                        try
                        {
                            reportsPath = path2005[i].ToString().Substring(0, path2005[i].ToString().LastIndexOf(@"\") + 1);
                        }
                        catch
                        {
                            continue; //Try again on next path.
                        }
                        break;
                    }
                }

                UninstallNodes();
            }

            //Remove rssrvpolicy entries, then data extentsion then resart the service.
            ConfigFunctions cf = new ConfigFunctions(Global.ConfigVariables);
            // Runs against whichever folder was resolved, whether or not it exists, followed by
            // the data extension removal in rsreportserver.config.
            cf.UpdateConfig(Path.Combine(reportsPath, "rssrvpolicy.config"), @"mscorlib\security\policy\PolicyLevel [@version = '1']\CodeGroup [@class = 'FirstMatchCodeGroup']\CodeGroup[@Name='CustomDataExtensionCodeGroup']", string.Empty, string.Empty, string.Empty, string.Empty, new[] { "8" });
            //Remove Extensions for 2005 and 2008
            cf.UpdateConfig(Path.Combine(reportsPath, "rsreportserver.config"), @"Extensions\Data\Extension [@Name = 'SOURCECODE']", string.Empty, string.Empty, string.Empty, string.Empty, new[] { "8" });

            // Plain concatenation, so [INSTALLDIR] must end with a separator; C:\\P\\ gives
            // C:\\P\\WorkSpace\\Site\\Web.config.
            string fileName = Config.GetVariable("[INSTALLDIR]") + @"WorkSpace\Site";
            fileName = System.IO.Path.Combine(fileName, "Web.config");
            if (File.Exists(fileName))
            {
                // These two calls name the value attribute and pass action code 512, unlike the
                // node removals elsewhere in this class that pass 8.
                cf.UpdateConfig(fileName, @"appSettings\add[@key='ReportServer']", "value", string.Empty, string.Empty, string.Empty, new[] { "512" });
                cf.UpdateConfig(fileName, @"appSettings\add[@key='ReportViewerServerConnection']", "value", string.Empty, string.Empty, string.Empty, new[] { "512" });
            }
            // Provider assemblies are deleted after the config edits; that helper catches its own
            // errors.
            DeleteDataProviderAssemblies();
            Global.ProductConfig.GetComponent("REPORTS").ComponentConfigured = false;
        }

        private static void UnInstallRWS()
        {
            // The name is looked up in Configuration.config to find the virtual directories to
            // remove.
            RemoveVirtualDirectory("K2 Runtime Web Services");
            Global.ProductConfig.GetComponent("RWS").ComponentConfigured = false;
        }

        /// <summary>
        /// Stops the host server service under every old product name and the current one, then
        /// unregisters it through the host server executable. It also removes the SmartObject
        /// services URL reservation, unregisters the event bus serviced components and clears the
        /// SERVER configured flag.
        /// </summary>
        private static void UnInstallServer()
        {
            // Stop servers

            // Remove service via commandline [ServiceName]
            try
            {
                foreach (string oldName in Global.ProductConfig.OldNames)
                {
                    //We check for possibile old names:
                    if (Services.IsServiceRunning(Dns.GetHostName(), oldName + " Server") == true)
                    {
                        // 30 is passed as the stop timeout. One failed stop jumps to the single
                        // catch and skips the remaining names.
                        Services.StopService(Dns.GetHostName(), oldName + " Server", 30);
                        SourceCodeLog.LogMsg("Uninstall", oldName + " Server stopped");
                    }
                }

                //We try the new name here:
                if (Services.IsServiceRunning(Dns.GetHostName(), Global.sProductType + " Server") == true)
                {
                    Services.StopService(Dns.GetHostName(), Global.sProductType + " Server", 30);
                    SourceCodeLog.LogMsg("Uninstall", Global.sProductType + " Server stopped");
                }
            }
            catch
            {
                SourceCodeLog.LogMsg("Uninstall", Global.sProductType + " Server could not be stopped.", SourceCodeLog.MSG_ID.Warning);
            }
            

            // Unregister services
            string hostServer = Path.Combine(Global.ProductConfig.InstallDir, "Host Server\\Bin\\K2HostServer.exe");
            string hostServerOld = Path.Combine(Global.ProductConfig.InstallDir, "Host Server\\Bin\\K2BlackPearlServer.exe");

            // Data installs skip the current executable here. The Contains check below looks at
            // the path string, which is built from InstallDir, so it fires only when the install
            // folder path contains that text.
            if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Data)
                UnregisterService(hostServer);

            if (hostServer.Contains("blackpoint"))
                UnregisterService(hostServer);

            // The older executable name is always tried; UnregisterService does nothing when the
            // file does not exist.
            UnregisterService(hostServerOld);

            // The reservation details are read from the current executable's config file beside
            // it.
            RemoveSmOUrlReservation(Path.Combine(Global.ProductConfig.InstallDir, "Host Server\\Bin\\K2HostServer.exe.config"));

            // Unregister event bus
            try
            {
                UnRegisterEventBus();
                SourceCodeLog.LogMsg("Uninstall", Global.sProductType + " EventBus assemblies successfully unregistered.");
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", Global.sProductType + " EventBus assemblies could not be unregistered. Exception: " + ex.Message, SourceCodeLog.MSG_ID.Warning);
            }

            // The configured flag is cleared even if stopping or unregistering failed above.
            Global.ProductConfig.GetComponent("SERVER").ComponentConfigured = false;

        }

        /// <summary>
        /// Removes the server performance counters; a failure is logged as a warning and does not
        /// stop the server teardown.
        /// </summary>
        private static void UnInstallServerCounters()
        {
            try
            {
                // unregister Counters
                K2PerformanceCounters.RemoveCounters();
            }
            catch
            {
                SourceCodeLog.LogMsg("Uninstall", Global.sProductType + " unable to remove the K2 Server performance counters.", SourceCodeLog.MSG_ID.Warning);
            }
        }

        /// <summary>
        /// Shared SharePoint teardown used by the MOSS, MOSS2010 and WSS cases. It returns early
        /// for Data installs and applies the same MOSS2010 condition as UnInstallMOSS, without the
        /// update flag.
        /// </summary>
        private static void UnInstallSharePoint()
        {
            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Data)
                return;

            SC_Component component = Global.ProductConfig.GetComponent("MOSS2010");

            if (component == null || !component.ComponentSelected && !component.ComponentInstalled || component.CustomType != CustomInstallLevel.SharePoint2013)
            {
                DeactivateFeatures();
                UnregisterFeatures("K2 SharePoint Components");
                if (Global.aSmartUnconfigure.Contains("WEBDESIGNER") || Global.bUnconfigureAll) UnregisterWebParts("WEBDESIGNER");
                UnregisterWebParts("K2 SharePoint Components");
                RemoveBDCSettings();
                UnRegisterSPService();

                RemoveSharePointConfigShortcut();
            }
        }

        /// <summary>
        /// Deletes the file associations and ProgIDs from both HKCR and HKLM\\SOFTWARE\\Classes,
        /// then the machine.config entry and the shortcuts. Errors from those last two steps are
        /// ignored.
        /// </summary>
        private static void UnInstallStudio()
        {
            Global.DeleteClassesRoot(".kpr");
            Global.DeleteLocalMachineTree(@"SOFTWARE\Classes\.kpr");
            Global.DeleteClassesRoot(".kpj");
            Global.DeleteLocalMachineTree(@"SOFTWARE\Classes\.kpj");
            Global.DeleteClassesRoot(".ksn");
            Global.DeleteLocalMachineTree(@"SOFTWARE\Classes\.ksn");
            Global.DeleteClassesRoot("K2.Process");
            Global.DeleteClassesRoot("K2Studio.2");
            Global.DeleteClassesRoot("K2Studio.1");
            try
            {
                RemoveVisualStudioSettings();
                DeleteVsShortcuts();
            }
            catch { }

            Global.ProductConfig.GetComponent("STUDIO").ComponentConfigured = false;
        }

        /// <summary>
        /// Runs regsvr32 /s /u to unregister the add-in DLL silently. RunExternalApp reports
        /// failures through sOut rather than by throwing, and sOut is not logged here.
        /// </summary>
        private static void UnInstallVisio()
        {
            string sOut = string.Empty;

            try
            {
                RunExternalApp("regsvr32", "/s /u \"" + Config.GetVariable("[INSTALLDIR]") + @"Bin\SourceCode.Workflow.Visio.AddIn.dll" + "\"", out sOut);
                SourceCodeLog.LogMsg("UnInstallVisio", "Successfully unregistered " + Config.GetVariable("[INSTALLDIR]") + @"Bin\SourceCode.Workflow.Visio.AddIn.dll" + "\"");
            }
            catch
            {
                SourceCodeLog.LogMsg("UnInstallVisio", "WARNING: Failed to unregister " + Config.GetVariable("[INSTALLDIR]") + @"Bin\SourceCode.Workflow.Visio.AddIn.dll" + "\"", SourceCodeLog.MSG_ID.Standard);
            }
        }

        /// <summary>
        /// There is no devenv.exe existence check, unlike VS2005 and VS2008, and no catch. The
        /// helpers handle their own errors, so only an exception from WriteLocalMachine would reach
        /// RunUnconfigure's catch.
        /// </summary>
        private static void UninstallVS2010()
        {
            RemoveReportDesignerSettings(VSVersion.VS2010);

            string ideExe = Path.Combine(CommonPaths.GetIDE10path(), "devenv.exe");
            Global.WriteLocalMachine(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce\", "Reset Visual Studio 2010", "\"" + ideExe + "\" /Setup");
            RemoveDevenvExeConfig10Entries();
            DeleteVSPackageRegistry(VSVersion.VS2010);

            Global.ProductConfig.GetComponent("VS2010").ComponentConfigured = false;
        }

        /// <summary>
        /// Same steps as UninstallVS2010 using the IDE12 paths and the 11.0 registry version.
        /// </summary>
        public static void UninstallVS2012()
        {
            RemoveReportDesignerSettings(VSVersion.VS2012);

            string ideExe = Path.Combine(CommonPaths.GetIDE12path(), "devenv.exe");
            Global.WriteLocalMachine(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce\", "Reset Visual Studio 2012", "\"" + ideExe + "\" /Setup");
            RemoveDevenvExeConfig12Entries();
            DeleteVSPackageRegistry(VSVersion.VS2012);

            Global.ProductConfig.GetComponent("VS2012").ComponentConfigured = false;
        }

        /// <summary>
        /// Runs only when WEBDESIGNER is installed and can be installed, under the same type
        /// condition as UnInstallMOSS but checked on the WEBDESIGNER2010 component. Web parts are
        /// unregistered here only when none of MOSS, WSS or all is selected, because those paths
        /// unregister the web designer web parts themselves.
        /// </summary>
        private static void UnInstallWebDesigner()
        {
            SC_Component component = Global.ProductConfig.GetComponent("WEBDESIGNER2010");

            if (component == null || !component.ComponentSelected && !component.ComponentInstalled || component.CustomType != CustomInstallLevel.SharePoint2013)
            {
                if (Global.ProductConfig.GetComponent("WEBDESIGNER").ComponentInstalled)
                {
                    if (Global.ProductConfig.GetComponent("WEBDESIGNER").CanInstall)
                    {
                        UnregisterFeatures("WEBDESIGNER");
                        if (!Global.aSmartUnconfigure.Contains("MOSS") && !Global.aSmartUnconfigure.Contains("WSS") && !Global.bUnconfigureAll) UnregisterWebParts("WEBDESIGNER");
                        Remove64BitWSP();
                        RemoveBinFiles("WEBDESIGNER");
                    }
                }
            }

            // The flag is cleared whether or not the SharePoint steps ran.
            Global.ProductConfig.GetComponent("WEBDESIGNER").ComponentConfigured = false;
        }

        /// <summary>
        /// Web parts are unregistered here only when neither MOSS2010 nor all is selected, since
        /// UnInstallMOSS2010 covers them in that case.
        /// </summary>
        private static void UnInstallWebDesigner2010()
        {
            UnregisterFeatures("WEBDESIGNER2010");
            if (!Global.aSmartUnconfigure.Contains("MOSS2010") && !Global.bUnconfigureAll) UnregisterWebParts("WEBDESIGNER2010");
            Remove64BitWSP2010();
            RemoveBinFiles("WEBDESIGNER2010");

            Global.ProductConfig.GetComponent("WEBDESIGNER2010").ComponentConfigured = false;
        }

        private static void UnInstallWorkspace()
        {
            RemoveVirtualDirectory("K2 Workspace");
            Global.ProductConfig.GetComponent("WORKSPACE").ComponentConfigured = false;
        }

        private static void UnInstallWSS()
        {
            // The teardown is skipped when MOSS2010 is selected; unlike UnInstallMOSS, its
            // installed state and type are not checked.
            SC_Component component = Global.ProductConfig.GetComponent("MOSS2010");
            if(component == null || !component.ComponentSelected)
            {
                DeactivateFeatures();
                UnregisterFeatures("WSS");
                UnregisterWebParts("WSS");
                RemoveSharePointConfigShortcut();
            }

            Global.ProductConfig.GetComponent("WSS").ComponentConfigured = false;
        }

        private static void UnRegisterEventBus()
        {
            // Both event bus assemblies are unregistered from the host server Bin folder; a
            // missing file is only logged.
            UnRegisterServicedComponent(Path.Combine(Global.ProductConfig.InstallDir, "Host Server\\Bin\\SourceCode.EventBus.EventAdmin.dll"));
            UnRegisterServicedComponent(Path.Combine(Global.ProductConfig.InstallDir, "Host Server\\Bin\\SourceCode.EventBus.Scheduler.ScheduleAdmin.dll"));
        }

        /// <summary>
        /// Uninstalls each feature file listed for the component, then each feature attached to the
        /// component's web parts, which is the second element of each web part entry.
        /// Uninstallfeatrure catches its own errors, so the catches here mainly cover reading
        /// feature[0].
        /// </summary>
        private static void UnregisterFeatures(string sComponent)
        {
            _features = Config.GetFeatures(sComponent);
            foreach (string[] feature in _features)
            {
                try
                {
                    Uninstallfeatrure(feature[0]);
                    SourceCodeLog.LogMsg("Uninstall", "Removed feature: " + feature[0]);
                }
                catch
                {
                    SourceCodeLog.LogMsg("Uninstall", "Failed to remove feature: " + feature[0], SourceCodeLog.MSG_ID.Error);
                }

            }

            _webparts = Config.GetWebParts(sComponent);
            foreach (ArrayList webpart in _webparts)
            {
                ArrayList feat = (ArrayList)webpart[1];
                foreach (string[] feature in feat)
                {
                    try
                    {
                        Uninstallfeatrure(feature[0]);
                        SourceCodeLog.LogMsg("Uninstall", "Removed feature: " + feature[0]);
                    }
                    catch
                    {
                        SourceCodeLog.LogMsg("Uninstall", "Failed to remove feature: " + feature[0], SourceCodeLog.MSG_ID.Error);
                    }
                }

            }
        }

        /// <summary>
        /// Acts only when the executable exists. For each old product name and then the current
        /// one, it runs the executable with -R -ServiceName:"&lt;name&gt; Server" and waits 2
        /// seconds. If the service still exists afterwards, sc.exe delete is started without
        /// waiting.
        /// </summary>
        private static void UnregisterService(string path)
        {
            SC_Trace.Write("Unregistering service: {0}", path);

            try
            {
                if (File.Exists(path))
                {
                    // Backward compatible names
                    foreach (string oldName in Global.ProductConfig.OldNames)
                    {
                        if (Services.Exists(Dns.GetHostName(), oldName + " Server"))
                        {
                            SourceCodeLog.LogMsg("Uninstall", "Host Server Location: " + path);
                            Process backwardsAppProc = new Process();
                            backwardsAppProc.StartInfo.FileName = path;
                            backwardsAppProc.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
                            backwardsAppProc.StartInfo.Arguments = "-R -ServiceName:\"" + oldName + " Server\"";
                            backwardsAppProc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            backwardsAppProc.StartInfo.CreateNoWindow = true;
                            backwardsAppProc.StartInfo.UseShellExecute = false;
                            SourceCodeLog.LogMsg("Uninstall", "Arguments: " + backwardsAppProc.StartInfo.Arguments);
                            backwardsAppProc.Start();
                            // Only 2 seconds are allowed; if -R takes longer, the sc.exe delete
                            // below may run as well.
                            backwardsAppProc.WaitForExit(2000);
                        }

                        // Need to remove the backwards compatible services once removed!
                        if (Services.Exists(Dns.GetHostName(), oldName + " Server"))
                        {
                            Process backwardsScProc = new Process();
                            backwardsScProc.StartInfo.FileName = "sc.exe";
                            backwardsScProc.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
                            backwardsScProc.StartInfo.Arguments = @"delete """ + oldName + @" Server""";
                            backwardsScProc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            backwardsScProc.StartInfo.CreateNoWindow = true;
                            backwardsScProc.StartInfo.UseShellExecute = false;
                            SourceCodeLog.LogMsg("Uninstall", "SC Arguments: " + backwardsScProc.StartInfo.Arguments);
                            backwardsScProc.Start();
                        }
                    }

                    // Remove normal services
                    // Unregisters the service
                    if (Services.Exists(Dns.GetHostName(), Global.sProductType + " Server"))
                    {
                        // This process keeps the default UseShellExecute, so CreateNoWindow is
                        // ignored and WindowStyle Hidden is what hides it.
                        Process p = new Process();
                        p.StartInfo.FileName = path;
                        p.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
                        p.StartInfo.Arguments = "-R -ServiceName:\"" + Global.sProductType + " Server\"";
                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        p.StartInfo.CreateNoWindow = true;
                        SourceCodeLog.LogMsg("Uninstall", "Arguments: " + p.StartInfo.Arguments);
                        p.Start();
                        p.WaitForExit(2000);
                    }

                    // Need to remove the developemnt services once removed!
                    if (Services.Exists(Dns.GetHostName(), Global.sProductType + " Server"))
                    {
                        Process scProc = new Process();
                        scProc.StartInfo.FileName = "sc.exe";
                        scProc.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
                        scProc.StartInfo.Arguments = @"delete """ + Global.sProductType + @" Server""";
                        scProc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        scProc.StartInfo.CreateNoWindow = true;
                        SourceCodeLog.LogMsg("Uninstall", "SC Arguments: " + scProc.StartInfo.Arguments);
                        scProc.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "K2HostServer.exe failed to Unregister: " + ex.Message, SourceCodeLog.MSG_ID.Warning);
                SourceCodeLog.LogMsg("Uninstall", "Run hostserver with the following arguements -R -ServiceName:\"[ServiceName]\"", SourceCodeLog.MSG_ID.Warning);
            }
        }

        /// <summary>
        /// Un-Registers the given assembly with regards to EnterpriseServices.
        /// </summary>
        /// <param name="assemblyPath">The assembly path.</param>
        private static void UnRegisterServicedComponent(string assemblyPath)
        {
            // A missing file is logged and skipped. RegistrationHelper failures are swallowed
            // silently, so UnInstallServer logs success even when a component stayed registered.
            if (File.Exists(assemblyPath))
            {
                try
                {
                    System.EnterpriseServices.RegistrationHelper regHelper = new System.EnterpriseServices.RegistrationHelper();
                    regHelper.UninstallAssembly(assemblyPath, null);
                }
                catch
                {
                }
            }
            else
            {
                SourceCodeLog.LogMsg("unRegisterServicedComponent", assemblyPath + " does not exist. Skipping deregistration of this assembly.");
            }
        }

        /// <summary>
        /// Runs "unregisterservice" through the settings helper in the install folder, or "-o
        /// unregisterservice" through the admin helper in the setup folder when the first is
        /// missing. It waits up to 120 seconds and logs the output.
        /// </summary>
        private static void UnRegisterSPService()
        {
            try
            {
                SourceCodeLog.LogMsg("Uninstall", "SharePoint Settings - Unregister service");
                SourceCodeLog.LogMsg("Uninstall", "------------------------------------------");
                // Unregister Service
                Process pUnconfig = new Process();
                string sSPConfig = Path.Combine(Global.ProductConfig.InstallDir, "Configuration\\SharePointSettings.exe");

                // backwards compatability
                pUnconfig.StartInfo.Arguments = "unregisterservice";
                if (!File.Exists(sSPConfig))
                {
                    sSPConfig = Path.Combine(Global.ProductConfig.SetupDir, "Configuration\\SPSolutions\\K2SPADMIN.exe");
                    pUnconfig.StartInfo.Arguments = "-o unregisterservice";
                }

                pUnconfig.StartInfo.WorkingDirectory = Path.GetDirectoryName(sSPConfig);
                pUnconfig.StartInfo.FileName = sSPConfig;
                SourceCodeLog.LogMsg("Uninstall", "Args: " + pUnconfig.StartInfo.Arguments);
                pUnconfig.StartInfo.CreateNoWindow = true;
                pUnconfig.StartInfo.UseShellExecute = false;
                pUnconfig.StartInfo.RedirectStandardOutput = true;
                pUnconfig.Start();
                pUnconfig.WaitForExit(120000);
                string UnConfigOut = pUnconfig.StandardOutput.ReadToEnd();
                SourceCodeLog.LogMsg("Uninstall", "Output for unregister service: " + UnConfigOut);
            }
            catch(Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "Unregister Service - SharePointSettings.exe error: " + ex.Message, SourceCodeLog.MSG_ID.Error);
            }
        }

        private static void UnregisterWebParts(string sComponent)
        {
            // Sets the central admin URL variable before the web part arguments are expanded
            // below.
            GetSPAdminSiteUrl();

            _webparts = Config.GetWebParts(sComponent);

            // Each entry's first element is a string array: index 0 is the web part path and index
            // 2 the retract argument templates, and both have variables expanded.
            foreach (ArrayList web in _webparts)
            {
                string[] webpart = (string[])web[0];

                // A fresh ConfigureBase is created per entry and given Global.ConfigVariables for
                // substitution.
                ConfigureBase conf = new ConfigureBase();
                conf.VarArray = Global.ConfigVariables;
                string sWebPart = conf.ReplaceVars(webpart[0]);
                try
                {
                    // Chooses the 2013 removal path whenever a SharePoint 2013 product is found
                    // installed by name. Otherwise the store-checked path is used, and each web
                    // part's failure is logged without stopping the loop.
                    if (InstallChecker.IsProductInstalledfromNamePart("Microsoft SharePoint Server 2013") ||
                        InstallChecker.IsProductInstalledfromNamePart("Microsoft SharePoint Foundation 2013"))
                    {
                        Deletewebpart2013(sWebPart, conf.ReplaceVars(webpart[2]));
                    }
                    else
                    {
                        Deletewebpart(sWebPart, conf.ReplaceVars(webpart[2]));
                    }
                    
                    SourceCodeLog.LogMsg("Uninstall", "Removed webpart: " + sWebPart);
                }
                catch
                {
                    SourceCodeLog.LogMsg("Uninstall", "Failed to removed webpart: " + sWebPart, SourceCodeLog.MSG_ID.Error);
                }
            }
        }
        #endregion Private Members
    }
}
