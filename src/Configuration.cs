using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SourceCode.Configuration.Authoring;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.Package.Components;

namespace SourceCode.SetupManager
{
    /// <summary>
    /// The configuration run that follows the install (ConfigurationWorker, behind the
    /// CONFIGPROGRESS panel and the unattended install): every installed component chosen for
    /// configuration gets the changes Configuration.Config lists for its files, then its
    /// configuration assemblies are run. The static members are the configuration steps the patch
    /// and upgrade runs share.
    /// </summary>
    public class Configuration
    {
        #region Events
        public event ConfigComponentEventHandler ComponentProcessingStarted;
        public event ConfigComponentEventHandler ComponentProcessingFinished;
        public event WorkerProcessFinishedEventHandler WorkerProcessFinishedEvent;
        public event ProgressUpdateEventHandler TotalProgressUpdateEvent;
        public event ProgressSetEventHandler TotalProgressSetEvent;
        public event ProgressMessageUpdateEventHandler ProgressMessageUpdateEvent;
        public event UpdateComponentProgressEventHandler UpdateComponentProgressEvent;
        public event AddComponentEventHandler AddComponentEvent;
        #endregion

        #region Fields

        private readonly ExecutionPaths _execPath;

        /// <summary>
        /// Told about services of the product that are still running, so the user can be warned.
        /// </summary>
        public RunningProcsDelegate RunningProcsDelegate;

        /// <summary>
        /// A component to configure: its row on the progress panel and where its settings are.
        /// </summary>
        private class ConfigItem
        {
            public int Row;
            public string Name;
            public SC_Component Component;
            public ArrayList Assemblies;
        }

        #endregion

        public Configuration(ExecutionPaths executionPath)
        {
            _execPath = executionPath;
        }

        #region Configure

        /// <summary>
        /// Configures the components and reports each one through the events; the finished event
        /// is raised whatever happened, so the panel always moves on.
        /// </summary>
        public void Configure()
        {
            SC_Trace.WriteIndent("Start configuration, execution path: {0}", _execPath);
            try
            {
                List<ConfigItem> items = GetComponentsToConfigure();
                SetTotal(items.Count);

                foreach (ConfigItem item in items)
                {
                    OnAddComponent(item.Name, Global.GetString("PROGRESS_WAITING_TO_CONFIGURE"), item.Row);
                }

                // A configure-only run has had no install before it to back the files up.
                if (_execPath == ExecutionPaths.Configure && items.Count > 0)
                {
                    Global.sBackupPath = new Files.ConfigurationBackup().Backup();
                }

                WarnRunningServices(items);

                foreach (ConfigItem item in items)
                {
                    ConfigureComponent(item);
                    OnTotalProgress(new ProgressUpdateEventHandlerArgs(1));
                }
            }
            catch (Exception ex)
            {
                Global_Setup.bErrors = true;
                SourceCodeLog.LogMsg(ToString(), "Exception occurred in configuration: " + ex.Message, SourceCodeLog.MSG_ID.ERROR);
                SC_Trace.WriteError("Exception occurred in configuration: {0}", ex.ToString());
            }
            SC_Trace.WriteUnindent("End configuration, errors: {0}", Global_Setup.bErrors);
            OnFinished();
        }

        /// <summary>
        /// The components the configuration list holds that are installed, marked for
        /// configuration, installable, and selected; in list order, each with its panel row.
        /// </summary>
        private List<ConfigItem> GetComponentsToConfigure()
        {
            List<ConfigItem> items = new List<ConfigItem>();
            int eligible = 0;
            // The types marked for configuration are the product's component types; nothing at
            // start loads them, and an empty list would leave every component unconfigured.
            if (Global.aSmartConfigure.Count == 0)
            {
                Config.GetComponentTypes();
            }
            // Likewise the file changes of the selected components: a run without the wizard's
            // configuration panels (the unattended install, /config) has not listed them.
            if (Global.cfgFilesSettings.Count == 0)
            {
                Config.SetConfigFiles();
            }
            for (int i = 0; i < Global.aconfigs.Count; i++)
            {
                ArrayList entry = (ArrayList)Global.aconfigs[i];
                string[] info = (string[])entry[0];

                if (!InstallChecker.IsProductInstalled(info[2], info[1]) || !Global.aSmartConfigure.Contains(info[5]))
                {
                    continue;
                }
                SC_Component component = Global.ProductConfig.GetComponent(info[5]);
                if (component == null || !component.CanInstall)
                {
                    continue;
                }

                // The selection list is kept per eligible component, not per list entry.
                bool selected = false;
                if (Global.aSelectedItems.Count > eligible)
                {
                    ArrayList specific = (ArrayList)Global.aSelectedItems[eligible];
                    selected = (bool)specific[0];
                }
                eligible++;

                if (selected && component.ComponentSelected && component.ComponentInstalled)
                {
                    items.Add(new ConfigItem
                    {
                        Row = items.Count,
                        Name = info[2],
                        Component = component,
                        Assemblies = entry.Count > 1 ? entry[1] as ArrayList : null
                    });
                }
            }
            SC_Trace.Write("Components to configure: {0}", items.Count);
            return items;
        }

        private void WarnRunningServices(List<ConfigItem> items)
        {
            if (RunningProcsDelegate == null)
            {
                return;
            }
            string running = string.Empty;
            foreach (SC_Services service in Global.ProductConfig.ProductServices)
            {
                foreach (string componentType in service.ComponentType)
                {
                    if (items.Any(i => i.Component.ComponentType.Equals(componentType)) && Services.IsServiceRunning(Environment.MachineName, service.ServiceName))
                    {
                        running += Environment.NewLine + service.ServiceName;
                        break;
                    }
                }
            }
            if (running.Length > 0)
            {
                RunningProcsDelegate(running);
            }
        }

        /// <summary>
        /// Writes the component's configuration file changes and runs its configuration
        /// assemblies. A file change that can not be made is an error of the component; the other
        /// files and the assemblies are still done.
        /// </summary>
        private void ConfigureComponent(ConfigItem item)
        {
            SC_Trace.WriteIndent("Configure component: {0}", item.Name);
            OnStarted(new ConfigComponentEventHandlerArgs(item.Row, Global.GetString("CONFIG_UPDATING"), true, false, false, false));
            OnMessage(item.Name);

            bool hasError = false;
            bool hasWarning = false;

            ComponentConfigFiles configFiles;
            if (Global.cfgFilesSettings.TryGetValue(item.Component.Name, out configFiles) || Global.cfgFilesSettings.TryGetValue(item.Name, out configFiles))
            {
                ConfigFunctions functions = new ConfigFunctions(Global.ConfigVariables);
                int step = 0;
                int steps = configFiles.ConfigFiles.Count;
                OnComponentProgress(-1, steps, 0);
                foreach (ConfigUpdateSettings settings in configFiles.ConfigFiles.Values)
                {
                    string file = functions.ReplaceVariables(settings.FileName);
                    try
                    {
                        if (!File.Exists(file))
                        {
                            // A file of a feature that was not installed: nothing to configure.
                            SC_Trace.WriteWarning("Configuration file not found: {0}", file);
                            hasWarning = true;
                        }
                        else if (!functions.UpdateConfig(settings))
                        {
                            hasWarning = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        hasError = true;
                        SourceCodeLog.LogMsg(ToString(), "Could not update " + file + ": " + ex.Message, SourceCodeLog.MSG_ID.ERROR);
                    }
                    OnComponentProgress(++step, steps, step);
                }
            }

            if (item.Assemblies != null)
            {
                foreach (string[] assemblyInfo in item.Assemblies)
                {
                    ConfigureComponents assembly = new ConfigureComponents(assemblyInfo[0], assemblyInfo[1], assemblyInfo[2], item.Component.ComponentType);
                    if (assembly.Instance == null)
                    {
                        string local = Path.Combine(Path.GetDirectoryName(Global.ProductConfig.ConfigAppPath), assemblyInfo[2].Split(',')[0] + ".dll");
                        assembly = new ConfigureComponents(assemblyInfo[0], assemblyInfo[1], local, item.Component.ComponentType);
                    }
                    ConfigureBase configureBase = assembly.Instance as ConfigureBase;
                    if (configureBase != null)
                    {
                        configureBase.InstallDirectory = Global.ProductConfig.InstallDir;
                        configureBase.VarArray = Global.ConfigVariables;
                    }
                    if (!assembly.Execute())
                    {
                        hasError = true;
                        SourceCodeLog.LogMsg(ToString(), "Configuration assembly failed: " + assemblyInfo[2], SourceCodeLog.MSG_ID.ERROR);
                    }
                }
            }

            if (hasError)
            {
                Global_Setup.bErrors = true;
            }
            bool success = !hasError && !hasWarning;
            string action = hasError ? Global.GetString("PROGRESS_CONFIG_COMPLETED_ERRORS") : Global.GetString("CONFIG_UPDATED");
            OnFinished(new ConfigComponentEventHandlerArgs(item.Row, action, false, success, hasWarning, hasError));
            SC_Trace.WriteUnindent("Configured component: {0}, errors: {1}, warnings: {2}", item.Name, hasError, hasWarning);
        }

        #endregion

        #region Shared configuration steps

        /// <summary>
        /// Applies the local patches (the .kifx packages in the Patches folder) to the components
        /// installed here, with the variables in Global.ConfigVariables; the unattended upgrade
        /// (/NOUI /UPGRADE) does what the patch panel does, without the panel.
        /// </summary>
        public static void RunPatches()
        {
            SC_Trace.WriteIndent("Start run patches");
            Global.UpdateComponents = Files.PatchHelper.LoadComponentsForLocalPatches();
            if (Global.UpdateComponents.Count == 0)
            {
                SC_Trace.WriteUnindent("No patches apply to the installed components");
                return;
            }

            // As on the patch panel, server components are patched only under a valid licence
            // of this machine.
            if (UI.Panels.PatchPanel.ServerComponentFound() && !SC_Licensing.CurrentMachineLicenseValid(
                Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"host server\bin"),
                Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"),
                false))
            {
                Environment.ExitCode = 1;
                SC_Trace.WriteError("The licence of this machine is not valid, the patches are not applied.");
                SC_Trace.WriteUnindent("End run patches");
                return;
            }

            VariableCollection variables = new VariableCollection(Global.ConfigVariables);
            try
            {
                variables.Update("[INSTALLDIR]", Files.PatchHelper.GetMachineInstallDir());
            }
            catch (Exception ex)
            {
                SC_Trace.WriteWarning("Could not update INSTALLDIR: {0}", ex.ToString());
            }
            Global.UpdateComponentVariables(variables);

            bool failed = false;
            foreach (Component component in Global.UpdateComponents)
            {
                bool result;
                try
                {
                    result = component.Execute();
                }
                catch (Exception ex)
                {
                    SC_Trace.WriteError("Exception while executing component: {0}", ex.ToString());
                    result = false;
                }
                if (!result)
                {
                    failed = true;
                    SC_Trace.WriteError("Component update failed: {0}", component.Name);
                }
            }

            Files.PatchHelper.RenameBinFiles(Global.UpdateComponents);
            Files.PatchHelper.UpdateRemainingVersions(Global.UpdateComponents);
            if (UI.Panels.PatchPanel.ServerComponentFound())
            {
                // The event bus COM+ applications are registered again from the patched files.
                SourceCode.Install.Windows.ServiceRegister.RegisterServicedComponent(Path.Combine(Config.GetVariable("[INSTALLDIR]"), "Host Server\\Bin\\SourceCode.EventBus.EventAdmin.dll"));
                SourceCode.Install.Windows.ServiceRegister.RegisterServicedComponent(Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"Host Server\Bin\SourceCode.EventBus.Scheduler.ScheduleAdmin.dll"));
                UpdateDbVersions();
            }

            if (failed)
            {
                Environment.ExitCode = 1;
            }
            SC_Trace.WriteUnindent("End run patches, failed: {0}", failed);
        }

        /// <summary>
        /// Records the versions of the patched products in the host server database, so that the
        /// server and later setups see the patch level. A stored version that is already as high
        /// is left alone.
        /// </summary>
        public static void UpdateDbVersions()
        {
            string connection = Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]");
            if (string.IsNullOrEmpty(connection))
            {
                SC_Trace.WriteWarning("No host server connection string, database versions not updated");
                return;
            }

            List<string> done = new List<string>();
            foreach (Component component in Global.UpdateComponents)
            {
                string setting = DbVersionSetting(component.Package.Product);
                Version version;
                if (setting == null || done.Contains(setting) || !TryParseVersion(component.Package.Version, out version))
                {
                    continue;
                }
                done.Add(setting);

                Version current = DatabaseFunctions.GetDbVersion(connection, setting);
                if (current >= version)
                {
                    SC_Trace.Write("Database {0} is {1}, not lowered to {2}", setting, current, version);
                    continue;
                }
                try
                {
                    using (System.Data.SqlClient.SqlConnection sql = new System.Data.SqlClient.SqlConnection(connection))
                    using (System.Data.SqlClient.SqlCommand command = sql.CreateCommand())
                    {
                        // The same two places DatabaseFunctions.GetDbVersion reads the version from.
                        command.CommandText = "IF OBJECT_ID(N'HostServer.HostServerSetting', N'U') IS NOT NULL " +
                            "UPDATE [HostServer].[HostServerSetting] SET [Value] = @value WHERE [Name] = @name " +
                            "ELSE IF OBJECT_ID(N'dbo._Setting', N'U') IS NOT NULL " +
                            "UPDATE [_Setting] SET [Value] = @value WHERE [Name] = @name";
                        command.Parameters.AddWithValue("@value", version.ToString());
                        command.Parameters.AddWithValue("@name", setting);
                        sql.Open();
                        command.ExecuteNonQuery();
                    }
                    SC_Trace.Write("Database {0} set to {1}", setting, version);
                }
                catch (Exception ex)
                {
                    SC_Trace.WriteWarning("Could not set database {0} to {1}: {2}", setting, version, ex.Message);
                }
            }
        }

        /// <summary>
        /// Puts back the XML entries of the components' files that were kept before the MSIs ran
        /// (ProductConfig.XMLPreserve); window is the point of the run this happens at.
        /// </summary>
        public static void RestoreComponentXMLFileEntries(RestorationWindow window)
        {
            SC_Trace.WriteIndent("Start restore component XML entries: {0}", window);
            ProductConfig.XMLPreserve.RestoreComponentsXMLFileEntries();
            SC_Trace.WriteUnindent("End restore component XML entries");
        }

        /// <summary>
        /// The host server setting holding the database version of a package's product: the
        /// workflow server's for the server product, the forms one for the forms products.
        /// </summary>
        private static string DbVersionSetting(string product)
        {
            switch (product)
            {
                case "pearl":
                    return "VERSION";
                case "forms":
                case "controlpack":
                    return "SF_VERSION";
                default:
                    return null;
            }
        }

        private static bool TryParseVersion(string text, out Version version)
        {
            version = null;
            return !string.IsNullOrEmpty(text) && Version.TryParse(text, out version);
        }

        #endregion

        #region Event raisers

        private void SetTotal(int max)
        {
            ProgressSetEventHandler handler = TotalProgressSetEvent;
            if (handler != null) handler(max);
        }

        private void OnTotalProgress(ProgressUpdateEventHandlerArgs args)
        {
            ProgressUpdateEventHandler handler = TotalProgressUpdateEvent;
            if (handler != null) handler(args);
        }

        private void OnComponentProgress(int iProg, int iTotal, int iTick)
        {
            UpdateComponentProgressEventHandler handler = UpdateComponentProgressEvent;
            if (handler != null) handler(iProg, iTotal, iTick);
        }

        private void OnMessage(string message)
        {
            ProgressMessageUpdateEventHandler handler = ProgressMessageUpdateEvent;
            if (handler != null) handler(message);
        }

        private void OnAddComponent(string name, string value, int row)
        {
            AddComponentEventHandler handler = AddComponentEvent;
            if (handler != null) handler(name, value, row);
        }

        private void OnStarted(ConfigComponentEventHandlerArgs args)
        {
            ConfigComponentEventHandler handler = ComponentProcessingStarted;
            if (handler != null) handler(args);
        }

        private void OnFinished(ConfigComponentEventHandlerArgs args)
        {
            ConfigComponentEventHandler handler = ComponentProcessingFinished;
            if (handler != null) handler(args);
        }

        private void OnFinished()
        {
            WorkerProcessFinishedEventHandler handler = WorkerProcessFinishedEvent;
            if (handler != null) handler();
        }

        #endregion
    }
}
