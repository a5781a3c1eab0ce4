using System;
using System.Collections;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.Common;

namespace SourceCode.SetupManager.Files
{
    public class UIDecisionMaker
    {
        private static bool bCustom = false;
        /// <summary>
        ///     Reset's panels to show in the install based on installation type user has selected
        /// </summary>
        /// <param name="form"></param>
        public static void ResetPanels(Main form)
        {
            // check if we are doing a feature pack upgrade
            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                // Only components whose MSI is present and whose CustomType ranks at
                // UpdateOfficial or higher count. Once any such component is installed, the run is
                // treated as an update of an installed feature pack rather than a first feature
                // pack install.
                if (System.IO.File.Exists(comp.Msi) && comp.ComponentInstalled && (int)comp.CustomType >= (int)CustomInstallLevel.UpdateOfficial)
                {
                    Global.bFeaturePackComponentInstalled = true;
                    Global.bFeaturePackInstaller = false;
                }
                else if (System.IO.File.Exists(comp.Msi) && !comp.ComponentInstalled && ((int)comp.CustomType >= (int)CustomInstallLevel.UpdateOfficial) && !Global.bFeaturePackComponentInstalled)
                {
                    Global.bFeaturePackInstaller = true;
                }
            }
            if (Global.bFeaturePackInstaller)
            {
                foreach (SC_Component comp in Global.ProductConfig.Components)
                {
                    // The exclusive-or only adds the FeaturePack flag here, because the AinB test
                    // has just shown that flag is not already set on this component; a component
                    // that already carries FeaturePack keeps its setup type unchanged.
                    if (comp.ComponentInstalled && !AinB(SetupTypes.FeaturePack, comp.SetupType))  // make sure we aren't adding feature pack option for unannounced or unsupported components
                        comp.SetupType = comp.SetupType ^ SetupTypes.FeaturePack;
                }
            }

            // An index of -1 means no panel is active yet, which is the first call before any
            // panel has been shown.
            if (form._activePanelIndex.Equals(-1))
            {
                if (Global.ProductConfig.ProductInstalled)
                {
                    // set the path and run the maintenance dialog if this is an official update         
                    if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.PATCH && !Global.bFeaturePackComponentInstalled)
                        setCustomInstallPath();
                    else
                        Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
                }
            }
            else
            {
                string panelType = (form._panels[form._activePanelIndex]).GetType().Name;

                switch (panelType)
                {
                    case "MaintenancePanel":
                        setVersionCheckShowLogic();
                        return;
                    case "WelcomePanel":
                       
                        // Generating silent XML forces a full install with every component
                        // selected, whatever the installed state is.
                        if (Global.ScenarioHandler.AppArgs != null && Global.ScenarioHandler.AppArgs.Command == CommandSwitch.GenerateSilentXML)
                        {
                            setGenerateSilentXML();
                            Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
                        }
                        else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCH)
                        {
                            Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Patch;
                            Global.bLimitedUI = true;
                            // In patch mode, components that are installed, or that can be
                            // installed and have an MSI present, are selected; all others are
                            // deselected.
                            foreach (string componentType in Global.ProductConfig.ComponentTypes)
                            {
                                SC_Component component = Global.ProductConfig.GetComponent(componentType);
                                if ((component != null && component.ComponentInstalled) || (component.CanInstall && System.IO.File.Exists(component.Msi)))
                                {
                                    component.ComponentSelected = true;
                                    // Clearing Assemblies skips configuration for a component that
                                    // only receives updates. removeUnnecessaryConfigPanel later
                                    // relies on this when it checks whether any configuration is
                                    // still needed.
                                    if ((!System.IO.File.Exists(component.Msi) || component.ComponentInstalled) && component.Updates.Count > 0 && !component.ReConfigureOnUpgrade)
                                    {
                                        SourceCodeLog.LogMsg("UIDecisionMaker", "Patching mode detected. Removing " + component.ComponentType + " configuration", SourceCodeLog.MSG_ID.INFO);
                                        component.Assemblies.Clear();
                                    }
                                }
                                else
                                {
                                    component.ComponentSelected = false;
                                }
                            }
                            Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
                        }
                        else
                        {
                            Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
                            // Runs after GetDialogs so that the MAINTENANCE entry it removes from
                            // aDialogs is still present in the freshly built list.
                            setCustomInstallPanels();
                            // Components passed on the command line (/configcomps, /lu) keep the
                            // selection their switch made; the update's product file names no
                            // packages, so selecting by package would unselect them all.
                            if (Global.ScenarioHandler.AppArgs == null || !Global.ScenarioHandler.AppArgs.Switches.ContainsKey(AdditionalSwitch.Components))
                                SetSelectedItems();
                        }
                        form.ResetNextPanels(form._panels[form._activePanelIndex] as Panels.BasePanel, Global.aDialogs);
                        reset(form);
                        break;
                    case "DestinationPanel":

                        //if this is a feature pack test to see if it is appropriate 
                        if (checkConfigListPanel(form))
                            return;

                        reset(form);
                        break;
                    case "ConfigListPanel":

                        // Only do the ConfigListPanel if not using SecureStore.
                        if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SecureStore)) ||
                            Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Floating)))
                        {
                            return;
                        }

                        Config.GetDbConnectionString();
                        Config.GetVarsFromDb();
                        Config.GetDbListEx();
                        Global.syncDbs();
                        // Clears the license variables so that values from an earlier pass are not
                        // carried into this database selection.
                        Config.SetVariable("[LICENSEUSER]", "");
                        Config.SetVariable("[LICENSEDATA]", "");
                        setDatabaseConnectionsEx();

                        break;

                    case "ComponentsPanel":

                        Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
                        form.ResetNextPanels(form._panels[form._activePanelIndex] as Panels.BasePanel, Global.aDialogs);
                        break;
                    case "SmtpServer":

                        // database and license information is needed for this screen
                        if ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NOPERMISSIONS || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.COMPLETE || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NEW)
                            && CheckDatabaseSettings())
                        {
                            reset(form);
                        }
                        break;
                    case "SummaryPanel":

                        // if choose COMPLETE folks will not see DestinationPanel so we need to run this again just to be sure.
                        if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NOPERMISSIONS || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.COMPLETE || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NEW)
                        {
                            // Only do the ConfigListPanel if not using SecureStore License
                            if (!Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SecureStore)) &&
                                !Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Floating)))
                            {
                                setDatabaseConnectionsEx();
                            }
                        }

                        if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE
                            || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.PATCH)
                        {
                            // For upgrades and patches the configuration progress page is dropped
                            // when no installed component still has assemblies to configure.
                            removeUnnecessaryConfigPanel();
                            form.ResetNextPanels(form._panels[form._activePanelIndex] as Panels.BasePanel, Global.aDialogs);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Remove the configuration progress panel when no installed component needs configuring
        /// </summary>
        private static void removeUnnecessaryConfigPanel()
        {
            bool bConfigOn = false;

            // look for components being configured
            foreach (SC_Component component in Global.ProductConfig.Components)
            {
                if (component.ComponentInstalled && component.Assemblies.Count > 0)
                    bConfigOn = true;
            }

            // if there is no configuration needed remove the CONFIGPROGRESS dialog
            if (!bConfigOn)
            {
                // Only the first CONFIGPROGRESS entry is removed. Each entry in aDialogs is an
                // ArrayList whose first item is the dialog name.
                for (int i = 0; i < Global.aDialogs.Count; i++)
                {
                    if (((ArrayList)Global.aDialogs[i])[0].ToString().Equals("CONFIGPROGRESS"))
                    {
                        Global.aDialogs.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Selects all components for a full install when auto generating a silent XML
        /// </summary>
        private static void setGenerateSilentXML()
        {
            Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Install;
            Global.ProductConfig.UItype = UITYPE.FULL;

            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                comp.ComponentSelected = true;
            }
        }

        /// <summary>
        /// Assure the maintenance screen is completely removed
        /// </summary>
        private static void setCustomInstallPanels()
        {
            // bCustom is static and is set only by setCustomInstallPath, so this method does
            // nothing unless that method ran earlier and found a custom install.
            if (bCustom)
            {
                foreach (SC_Component comp in Global.ProductConfig.Components)
                {

                    //remove the maintenance panel as we don't want to allow remove/add anything custom or we may have issues on install
                    if (Global.ProductConfig.Dialogs.ComponentDialogList.TryGetValue(comp.ComponentType, out SC_DialogList list))
                    {

                        if (list.DialogList.TryGetValue("MAINTENANCE", out SC_Dialog mDlg))
                        {
                            // Setting every UI level to NONE hides the maintenance dialog at all
                            // levels. SetInitDialogLevel stores the same levels as the initial
                            // values as well.
                            UILEVEL[] aUi = new UILEVEL[mDlg.DialogLevel.Length];
                            for (int i = 0; i < aUi.Length; i++)
                            {
                                aUi[i] = UILEVEL.NONE;
                            }
                            mDlg.DialogLevel = aUi;
                            mDlg.SetInitDialogLevel(aUi);
                        }
                    }
                }

                // remove maintenance panel from dialog list
                for (int i = 0; i < Global.aDialogs.Count; i++)
                {
                    if (((ArrayList)Global.aDialogs[i])[0].ToString().Equals("MAINTENANCE"))
                    {
                        Global.aDialogs.RemoveAt(i);
                        break;
                    }
                }

                // Marks the run as a modify operation once the maintenance page has been removed.
                Global_Setup.bModify = true;
            }
        }

        /// <summary>
        /// based on installed components assume a custom install is being done and set needed uilevels and paths
        /// </summary>
        private static void setCustomInstallPath()
        {
            //check installed components for custom type
            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                // Any component that is not installed and whose CustomType is not OnTop switches
                // the whole install to CUSTOM.
                if (!comp.CustomType.Equals(CustomInstallLevel.OnTop) && (!comp.ComponentInstalled))//test to see if any update type is in use
                {
                    bCustom = true;
                    break;
                }
            }

            if (bCustom)
            {
                // Components are selected based on whether their MSI exists, before the install
                // type changes to CUSTOM and the dialogs are rebuilt.
                SetSelectedItems();
                //set install type to custom
                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.CUSTOM;
                Global.ProductConfig.UItype = UITYPE.FULL;

                //only turn on the welcome dialog
                foreach (SC_Component comp in Global.ProductConfig.Components)
                {
                    // Only the WELCOME dialog is set to BASIC at every level here; the other
                    // dialogs keep their existing levels.
                    if (Global.ProductConfig.Dialogs.ComponentDialogList[comp.ComponentType].DialogList.ContainsKey("WELCOME"))
                    {
                        UILEVEL[] aUi = new UILEVEL[Global.ProductConfig.Dialogs.ComponentDialogList[comp.ComponentType].DialogList["WELCOME"].DialogLevel.Length];
                        for (int i = 0; i < aUi.Length; i++)
                        {
                            aUi[i] = UILEVEL.BASIC;
                        }
                        Global.ProductConfig.Dialogs.ComponentDialogList[comp.ComponentType].DialogList["WELCOME"].DialogLevel = aUi;
                        Global.ProductConfig.Dialogs.ComponentDialogList[comp.ComponentType].DialogList["WELCOME"].SetInitDialogLevel(aUi);
                    }
                }

                Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
            }
        }

        /// <summary>
        ///     Set the SC_Component.ComponentSelected property based on installed components when patching servers.  Select distributed comps only because that is all that is patched.
        /// </summary>
        private static void SetPatchSelectedItems()
        {
            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                if (System.IO.File.Exists(comp.Msi) || comp.Updates.Count > 0)
                {
                    comp.ComponentSelected = true;
                }
                else
                {
                    comp.ComponentSelected = false;
                }
            }
        }

        private static void SetSelectedItems()
        {
            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                if (System.IO.File.Exists(comp.Msi))
                {
                    comp.ComponentSelected = true;
                }
                else
                {
                    comp.ComponentSelected = false;
                }
            }
        }

        /// <summary>
        ///     Turn the version check dialog off when version checking is disabled or components are being removed.
        /// </summary>
        public static void setVersionCheckShowLogic()
        {
            // A VersionCheckTimeout of 0 turns version checking off entirely. The version check
            // page is also hidden during a removal.
            if (Global.ProductConfig.VersionCheckTimeout.Equals(0) || (Global.bRemove))
            {
                //version checking turned off all together or component is being removed.
                foreach (System.Collections.Generic.KeyValuePair<string, SC_DialogList> kvp in Global.ProductConfig.Dialogs.ComponentDialogList)
                {
                    if (Global.ProductConfig.Dialogs.ComponentDialogList.TryGetValue(kvp.Key, out SC_DialogList dialogList))
                    {
                        if (dialogList.DialogList.TryGetValue("VERSIONCHECK", out SC_Dialog versionDlg))
                        {
                            UILEVEL[] aUi = new UILEVEL[versionDlg.DialogLevel.Length];
                            for (int i = 0; i < aUi.Length; i++)
                            {
                                aUi[i] = UILEVEL.NONE;
                            }
                            versionDlg.DialogLevel = aUi;
                        }
                    }
                }
            }
        }

        private static void setDatabaseConnectionsEx()
        {
            // The DataStructureType key must exist in DataStructures, or the indexer throws.
            SourceCode.Install.Common.Classes.ProductConfig.CfgDataStructure dataStruct = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];

            foreach (SourceCode.Install.Common.Classes.ProductConfig.CfgDatabaseInfo database in dataStruct.Databases)
            {
                // The current connection is filled from the stored connection string only when
                // nothing set it earlier, for example CheckDBConnections.
                if (Global.dbCurrentConnection == null)
                {
                    Global.dbCurrentConnection = SourceCode.Install.Common.DatabaseFunctions.GetDBConnectionInfo(SourceCode.Install.Common.DatabaseFunctions.GetDBConnectionInfo(Global.sDbConnectionString).MasterConnectionString);
                }
                // Builds each database's connection by swapping the text "master" in the master
                // connection string for that database's name. It relies on the master connection
                // string naming the master database, and every occurrence of "master" is replaced.
                database.MainConnection.RuntimeDbInfo = DatabaseFunctions.GetDBConnectionInfo(Global.dbCurrentConnection.ConnectionString.Replace("master", database.MainConnection.RuntimeDbInfo.DatabaseName));
                Config.SetVariable(database.MainConnection.ConnectionStringToken, database.MainConnection.RuntimeDbInfo.ConnectionString);
                Config.SetVariable(database.MainConnection.DbNameToken, database.MainConnection.RuntimeDbInfo.DatabaseName);
                Config.SetVariable(database.MainConnection.ServerToken, database.MainConnection.RuntimeDbInfo.Server);
            }
        }

        private static SC_Product.INSTALLTYPE initInstallType;

        /// <summary>
        ///     See if database information changed, if so change install type
        /// </summary>
        /// <returns></returns>
        private static bool CheckDatabaseSettings()
        {
            // A run that is already NOPERMISSIONS is not tested again, and the panels are not
            // reset.
            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NOPERMISSIONS)
            {
                return false;
            }

            bool bConnect = CheckDBConnections();

            // initInstallType records the install type from the first pass. Once it holds
            // NOPERMISSIONS it is never overwritten, so the run stays in the limited-permission
            // path on every later visit, even if a new connection test passes.
            if (initInstallType != SC_Product.INSTALLTYPE.NOPERMISSIONS)
            {
                initInstallType = Global.ProductConfig.InstallType;
            }

            // if this is the first time thru or if we've switched install types then handle this 
            // If we've already marked this as initType.NoPermissions then we can just change the install type (stay marked) no matter what the permissions say.
            if (!bConnect || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NOPERMISSIONS || initInstallType == SC_Product.INSTALLTYPE.NOPERMISSIONS)
            {
                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.NOPERMISSIONS;
            }
            else if (initInstallType == Global.ProductConfig.InstallType)
            {
                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.COMPLETE;
                return false;
            }
            // Reached after switching to NOPERMISSIONS, or when the type differs from the recorded
            // one. Returning true makes the caller rebuild the following panels.
            return true;
        }

        /// <summary>
        ///     Test Database Permissions
        /// </summary>
        /// <returns></returns>
        private static bool CheckDBConnections()
        {
            SourceCode.Install.Common.Classes.ProductConfig.CfgDataStructure dataStruct = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
            SourceCode.Install.Common.DatabaseFunctions.CONNECTION bValidDB = SourceCode.Install.Common.DatabaseFunctions.ValidDBconnections(dataStruct, dataStruct.ConnectionString);
            if (bValidDB == SourceCode.Install.Common.DatabaseFunctions.CONNECTION.Valid)
            {
                Global.dbCurrentConnection = SourceCode.Install.Common.DatabaseFunctions.GetDBConnectionInfo(dataStruct.ConnectionString);
                return userHasDbPermissions();
            }
            return false;
        }

        /// <summary>
        /// Make sure the user possesses sufficient database rights
        /// </summary>
        /// <returns></returns>
        private static bool userHasDbPermissions()
        {
            SourceCode.Install.Common.Classes.ProductConfig.CfgDataStructure dataStruct = Global.ProductConfig.DataModel.DataStructures[Global.ProductConfig.DataStructureType];
            SourceCode.Install.Common.DatabaseFunctions.CONNECTION bValidDB = SourceCode.Install.Common.DatabaseFunctions.ValidDBconnections(dataStruct, dataStruct.ConnectionString);
            if (bValidDB == SourceCode.Install.Common.DatabaseFunctions.CONNECTION.Valid)
                return true;
            return false;
        }

        /// <summary>
        /// assure list of dialogs are correct for current install type
        /// </summary>
        /// <param name="form"></param>
        private static void reset(Main form)
        {
            //reset panels if install type changed
            if (Global.CurrentInstallType != Global.ProductConfig.InstallType)
            {
                // Panels are rebuilt only when the install type now differs from
                // Global.CurrentInstallType, so repeated calls with the same type change nothing.
                Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
                form.ResetNextPanels(form._panels[form._activePanelIndex] as Panels.BasePanel, Global.aDialogs);
            }
        }

        /// <summary>
        ///     Perform Feature Pack Check to see if it is needed or correct
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        private static bool checkConfigListPanel(Main form)
        {
            bool bContinueOn = true;
            if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.COMPLETE || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NEW || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.WEBAPITFM || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.SPWEB)
            {
                setUiPath();
                foreach (SC_Component component in Global.ProductConfig.Components)
                {
                    bool canInstall = false;
                    if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.COMPLETE || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NEW)
                    {
                        if (AinB(SetupTypes.GLOBAL, component.SetupType))
                        {
                            canInstall = true;
                        }
                    }
                    if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.WEBAPITFM || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.SPWEB)
                    {
                        if (AinB(SetupTypes.GLOBAL, component.SetupType))
                        {
                            canInstall = true;
                        }
                    }

                    if (AinB(SetupTypes.FeaturePack, component.SetupType))
                    {
                        canInstall = true;
                    }

                    // Components that have alternates are never forced in by the install type;
                    // their alternates cover them instead.
                    if (canInstall && component.AlternateComponents.Count > 0)
                    {
                        canInstall = false;
                    }

                    // the selection needs checking when the component cannot be installed and has no alternates, or when it requires a child
                    bool checkSelection = (!component.CanInstall && canInstall && component.AlternateComponents.Count.Equals(0)) || component.OneChildRequired;

                    if (checkSelection && component.ComponentSelected)
                    {
                        // if this is a one of one child required supporting module..(web comp) turn on at least one child comp.. then select
                        if (component.OneChildRequired)
                        {
                            bool dependent = false;
                            foreach (SC_Component component2 in Global.ProductConfig.Components)
                            {
                                if (component2.DependantType == component.ComponentType)
                                {
                                    if (component2.CanInstall && component.ComponentSelected)
                                    {
                                        dependent = true;
                                    }
                                    else
                                    {
                                        component2.ComponentSelected = false;
                                    }
                                }
                            }
                            // At least one installable child exists, so the parent stays selected
                            // and each child's selection follows its own CanInstall value.
                            if (dependent)
                            {
                                component.ComponentSelected = true;
                                foreach (SC_Component component2 in Global.ProductConfig.Components)
                                {
                                    if (component2.DependantType == component.ComponentType)
                                    {
                                        component2.ComponentSelected = component2.CanInstall;
                                    }
                                }
                                continue;
                            }
                            // this was a valid install.. but need to fall back to custom install.
                            else if (canInstall)
                            {
                                bContinueOn = false;
                                break;
                            }
                            else
                            {
                                component.ComponentSelected = false;
                                continue;
                            }

                        }
                        else if (!component.AlternateComponents.Count.Equals(0))
                        {
                            continue;
                        }
                        else
                        {
                            bContinueOn = false;

                            continue;
                        }
                    }

                    // deselect components that cannot be installed here but have alternates
                    if (!component.CanInstall && !component.ComponentInstalled && component.AlternateComponents.Count > 0)
                    {
                        component.ComponentSelected = false;
                    }
                }
                if (!bContinueOn)
                {
                    // regress the install type if this is a NEW / COMPLETE Install Type.  We cannot do this if we're doing an upgrade, etc.
                    if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.COMPLETE)
                    {
                        Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.NEW;
                    }
                    if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.WEBAPITFM)
                    {
                        Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.SPWEB;
                    }

                    Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
                    form.ResetNextPanels(form._panels[form._activePanelIndex] as Panels.BasePanel, Global.aDialogs);
                }
            }
            // Returns true when the install type was narrowed, which tells the DestinationPanel
            // case to stop without calling reset.
            return !bContinueOn;
        }

        /// <summary>
        /// Ensure all componenets are pointing to appropriate ui path
        /// </summary>
        public static void setUiPath()
        {
            for (int i = 0; i < Global.ProductConfig.Components.Count; i++)
            {
                SC_Component c = Global.ProductConfig.Components[i];
                bool canInstall = false;
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.COMPLETE || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NEW || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.NOPERMISSIONS)
                {
                    if (AinB(SetupTypes.WIZARD, c.SetupType))
                    {
                        canInstall = true;
                    }
                }
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.WEBAPITFM || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.SPWEB)
                {
                    if (AinB(SetupTypes.ADVANCED, c.SetupType))
                    {
                        canInstall = true;
                    }
                }

                // if a feature pack turn it on if this is an upgrade
                if (AinB(SetupTypes.FeaturePack, c.SetupType))
                {
                    canInstall = true;
                }

                // The checks run in order and the first one that matches wins. A component with no
                // MSI on disk that is not installed is always deselected, before any setup type
                // rule is looked at.
                if (!System.IO.File.Exists(c.Msi) && !c.ComponentInstalled)
                {
                    c.ComponentSelected = false;
                }
                else if (AinB(SetupTypes.GLOBAL, c.SetupType) || AinB(SetupTypes.FeaturePack, c.SetupType))
                {
                    c.ComponentSelected = canInstall;
                }
                else if ((AinB(SetupTypes.NEVER, c.SetupType)) || !c.CanInstall)
                {
                    c.ComponentSelected = false;
                }
                else if (!c.OneChildRequired)
                {
                    c.ComponentSelected = canInstall;
                }
                else
                {
                    // if X$ is optional don't rely on X to turn on the backing comp
                    // this is a supporting module and should be checked and the X$ is a required child
                    bool bFound = false;
                    foreach (SC_Component sc in Global.ProductConfig.Components)
                    {
                        if (sc.CanInstall && sc.DependantType.Equals(c.ComponentType))
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (bFound)
                    {
                        c.ComponentSelected = canInstall;
                    }
                    else
                    {
                        c.ComponentSelected = false;
                    }
                }
            }
        }

        /// <summary>
        ///     Based on what is currently installed see if there are any running items that need to be stopped during an upgrade or patch process.
        /// </summary>
        /// <param name="ParentForm"></param>
        /// <returns></returns>
        public static bool CheckForRunningProcessesServicesOrFunctions(System.Windows.Forms.Form ParentForm)
        {
            int serviceCount = 0;

            for (int j = 0; j < Global.ProductConfig.ProductServices.Count; j++)
            {
                // Stopped services are skipped; only running services count.
                if (SourceCode.Install.Common.Services.IsServiceStopped(System.Environment.MachineName, Global.ProductConfig.ProductServices[j].ServiceName))
                {
                    continue;
                }

                foreach (string s in Global.ProductConfig.ProductServices[j].ComponentType)
                {
                    // GetComponent must return a component for every type name listed, because its
                    // ComponentSelected property is read without a null check.
                    if (Global.ProductConfig.GetComponent(s).ComponentSelected)
                    {
                        serviceCount++;
                        break;
                    }
                }
            }
            int processCount = 0;
            for (int k = 0; k < Global.ProductConfig.ProductProcesses.Count; k++)
            {
                if (!SourceCode.Install.Common.Processes.IsProcessRunning(Global.ProductConfig.ProductProcesses[k].ProcessName))
                {
                    continue;
                }

                foreach (string s2 in Global.ProductConfig.ProductProcesses[k].ComponentType)
                {
                    if (Global.ProductConfig.GetComponent(s2).ComponentSelected)
                    {
                        processCount++;
                        break;
                    }
                }
            }

            int installCount = 0;

            for (int l = 0; l < Global.ProductConfig.ProductWindowsFunctions.Count; l++)
            {
                // Windows features already marked Done are skipped.
                if (Global.ProductConfig.ProductWindowsFunctions[l].Done)
                {
                    continue;
                }

                foreach (string s3 in Global.ProductConfig.ProductWindowsFunctions[l].ComponentType)
                {
                    if (Global.ProductConfig.GetComponent(s3).ComponentSelected)
                    {
                        installCount++;
                        break;
                    }
                }
            }
            // Returns true only when nothing blocks installing: no running service, no running
            // process and no unfinished Windows feature that belongs to a selected component. Each
            // item counts at most once, because the inner loop breaks on its first selected
            // component.
            if ((installCount == 0) && (processCount == 0) && (serviceCount == 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Check to see if setup types are appropriately compatible
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <returns></returns>
        public static bool AinB(SourceCode.Install.Common.SetupTypes A, SourceCode.Install.Common.SetupTypes B)
        {
            if (A.GetType() != B.GetType())
            {
                return false;
            }
            // True when every flag in A is also set in B. For example, A = FeaturePack and B =
            // GLOBAL | FeaturePack gives true, and A = FeaturePack and B = GLOBAL gives false.
            return (A & B) == A;
        }
    }
}
