/*
 * Lists the installed components that have local updates and applies those updates on a worker
 * thread. On activation, a short timer tick loads the update components and reads configuration
 * variables, taking them from the database unless only client components are present. It then
 * fills a tree grouped by product and sizes the progress bar by each component's target count.
 * FinishPanel checks for running programs and, when a server component is included, a valid
 * license, then runs Patch on a background thread while pumping UI messages until it ends. Patch
 * routes its UI changes back to the UI thread through Invoke, either on the tree directly or
 * through SetControlPropertyThreadSafe.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using SourceCode.Install.Classes;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.DatabaseUpgrade;
using SourceCode.Install.Package;
using SourceCode.Install.Package.Components;
using SourceCode.Install.Package.Targets;
using SourceCode.SetupManager.Panels;
using SourceCode.SetupManager.UI.Popups;

namespace SourceCode.SetupManager.UI.Panels
{
    public class PatchPanel : ContentBasePanel
    {
        /// <summary>
        /// Returns true as soon as any update component's Name exactly matches one of the listed
        /// client names. The match is case-sensitive, and DisplayName is not checked. ResetToolBox
        /// uses this to decide whether the toolbox reset runs.
        /// </summary>
        private static bool ClientComponentFound()
        {
            var clients = new List<string>
            {
                "CALRELIO for Visual Studio",
                "CALRELIO for Visual Studio 2010",
                "CALRELIO for Visual Studio 2012",
                "CALRELIO for Visual Studio 2013",
                "CALRELIO Package and Deployment",
                "CALRELIO Studio",
                "CALRELIO Client for SharePoint 2013",
                "CALRELIO smartforms Process Wizards",
            };

            foreach (var client in clients)
            {
                var comp = client;
                // The lambda captures the per-iteration copy, so each Any call tests the name of
                // the current list entry.
                if (Global.UpdateComponents.Any(c => c.Name == comp))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when every update component's Name is in the list, and also when there are
        /// no update components at all. It returns false at the first name outside the list, after
        /// tracing it. StartupTimer_Tick skips the database lookup only when this returns true.
        /// </summary>
        private static bool ClientComponentsOnly()
        {
            var clientComponents = new List<string>
            {
                // Development / Client components.
                "CALRELIO for Visual Studio",
                "CALRELIO for Visual Studio 2010",
                "CALRELIO for Visual Studio 2012",
                "CALRELIO for Visual Studio 2013",
                "CALRELIO Package and Deployment",
                "CALRELIO Studio",
                // Setup Manager and core compoenents.
                "CALRELIO Core",
                "CALRELIO smartforms Control Pack Setup",
                "CALRELIO smartforms Setup Manager",
                "CALRELIO blackpearl Setup Manager",
                "CALRELIO Setup Manager for SharePoint 2013",
                "CALRELIO Client for SharePoint 2013",
            };

            foreach (var comp in Global.UpdateComponents)
            {
                SC_Trace.Write("Check: {0}", comp.Name);
                if (!clientComponents.Contains(comp.Name))
                {
                    SC_Trace.Write("Component not client type: {0}", comp.Name);
                    return false;
                }
            }
            SC_Trace.Write("All components are client type");
            return true;
        }

        /// <summary>
        /// Turns a camel-case target name into spaced words. For example, "ResetVisualStudio
        /// Toolbox" splits before each capital except the first into "Reset", "Visual", "Studio ",
        /// "Toolbox". "Studio " already ends in a space, so no extra one is added, and Trim drops
        /// the trailing space, giving "Reset Visual Studio Toolbox".
        /// </summary>
        private static string GetTargetDisplayName(string targetName)
        {
            var ret = String.Empty;

            // Names that contain a backslash or an underscore are returned unchanged apart from
            // trimming.
            if (!targetName.Contains("\\") && !targetName.Contains("_"))
            {
                foreach (var part in Regex.Split(targetName, "(?<!^)(?=[A-Z])"))
                {
                    ret += part;
                    if (!part.EndsWith(" "))
                        ret += " ";
                }
            }
            else
            {
                ret = targetName;
            }
            return ret.Trim();
        }

        /// <summary>
        /// Each redistributable entry's Value must hold at least four strings, in this order:
        /// display name, comma-separated conditions, installer and parameters. An entry installs
        /// only if every condition holds.
        /// </summary>
        private static void InstallRedists()
        {
            SC_Trace.WriteIndent("Start install redist");
            // The try wraps the whole loop, so an exception in one entry, such as a malformed
            // version string or a short Value array, is traced as a warning and also skips every
            // entry after it.
            try
            {
                foreach (var redist in Global.ProductConfig.Redistributables)
                {
                    var displayname = redist.Value[0];
                    var conditions = redist.Value[1];
                    var installer = redist.Value[2];
                    var parameters = redist.Value[3];

                    var install = true;

                    var conditionsList = conditions.Split(',');
                    foreach (var condition in conditionsList)
                    {
                        var parts = condition.Split('=');
                        // A condition such as "MaxOsVersion=6.1" compares versions. For example,
                        // OS 6.2 against a maximum of 6.1 gives 6.2 > 6.1, so the entry is
                        // skipped. Any other condition text is a component that must be present by
                        // Name or DisplayName.
                        switch (parts[0])
                        {
                            case "MaxOsVersion":
                                var osver = new Version(OperatingSystemVersion.Current.VersionString);
                                var maxver = new Version(parts[1]);
                                if (osver > maxver)
                                {
                                    install = false;
                                    SC_Trace.Write("Max version not valid for redist");
                                    // This break leaves only the switch; the check after the
                                    // switch then stops testing further conditions.
                                    break;
                                }
                                break;

                            default:
                                var comp = condition;
                                if (!Global.UpdateComponents.Any(c => c.Name == comp || c.DisplayName == comp))
                                {
                                    install = false;
                                    SC_Trace.Write("No valid components found for component");
                                    break;
                                }

                                break;
                        }

                        if (!install)
                            break;
                    }

                    if (install)
                    {
                        SC_Trace.Write("Install redist for: {0}", conditions);
                        Program.InstallRedistibutable(installer, displayname);
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.WriteWarning("Could not install redist: {0}", ex.ToString());
            }
            SC_Trace.WriteIndent("End install redist");
        }

        #region Startup and Panel Control
        public PatchPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Min is set to -1 and max to 0 here; StartupTimer_Tick later raises the max by each
        /// target count and then sets min back to 0.
        /// </summary>
        public override void ActivatePanel()
        {
            ((Main)ParentForm).AlwaysEnableNext = true;
            base.ActivatePanel();
            LocalizePanel();
            TotalProgress.Position = 0;
            TotalProgress.PositionMin = -1;
            TotalProgress.PositionMax = 0;
            // The panel shows first, and loading runs on the first timer tick. The timer stops
            // itself on that tick, so each activation loads once.
            StartupTimer.Enabled = true;
            ((Main)ParentForm).btnNext.Enabled = true;
        }

        /// <summary>
        /// Returning false keeps the wizard on this panel. Returning true does not mean every
        /// component succeeded, because failures only change the tree icons and the trace.
        /// </summary>
        public override bool FinishPanel()
        {
            if (!TerminateProcesses())
                return false;
            if (!LicenseCheck())
                return false;

            ((Main) ParentForm).btnNext.Enabled = false;
            ((Main) ParentForm).btnCancel.Enabled = false;
            ((Main) ParentForm).btnBack.Enabled = false;
            ProgressPanel.Visible = true;
            lblInfo.Visible = false;

            Global_Setup.StopBusy(ParentForm, 0);

            // Patch calls Control.Invoke, which blocks until the UI thread handles the call. The
            // DoEvents loop keeps processing those calls while this method waits; a plain Join
            // here would deadlock.
            var t = new Thread(Patch);
            t.Start();
            while (t.IsAlive)
                Application.DoEvents();

            ((Main) ParentForm).btnNext.Enabled = true;
            ((Main) ParentForm).btnCancel.Enabled = true;
            ((Main) ParentForm).btnBack.Enabled = true;
            return true;
        }

        protected sealed override void LocalizePanel()
        {
            lblHeading.Text = "Components";
            CurrentProgress.Text = String.Empty;
        }

        /// <summary>
        /// Same exact-name test as ClientComponentFound, against the server names. LicenseCheck,
        /// Patch and StartOrStopService use it to decide whether their server-only steps run.
        /// </summary>
        public static bool ServerComponentFound()
        {
            var servers = new List<string>
            {
                "CALRELIO smartforms Server",
                "CALRELIO blackpearl Server",
                "CALRELIO Server for SharePoint 2013",
                "CALRELIO smartforms Control Pack Server",
            };
            foreach (var server in servers)
            {
                var serv = server;
                if (Global.UpdateComponents.Any(c => c.Name == serv))
                    return true;
            }
            return false;
        }
        #endregion

        #region Patch
        private bool LicenseCheck()
        {
            // The license is checked only when a server component is being updated; patches
            // without one always pass.
            if (ServerComponentFound() && !SC_Licensing.CurrentMachineLicenseValid(
                Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"host server\bin"),
                Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"),
                false))
            {
                Global.MsgBox(ParentForm, "Invalid License", String.Format(Global.GetString("LICENSE_EXPIRED_PATCH"), "CALRELIO blackpearl server"), MessageBoxButtons.OK, MsgBoxType.Failure);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on the worker thread started by FinishPanel. The order is: redistributables, web
        /// reset, service stop, component updates, file renames and version updates, web reset,
        /// server re-registration, service start, web reset, and toolbox reset.
        /// </summary>
        private void Patch()
        {
            // Computed before any component runs, from whether any target's action is a WspFile
            // and the current server hosts the central admin web app.
            Global.ShowSPConfigWizardForPatch = Global.UpdateComponents.Any(comp => comp.Targets.Any(t => t.Action is SourceCode.Install.Package.Actions.WspFile)) && SourceCode.Install.Common.Classes.SharePoint.CurrentServerHasCentralAdminWebApp();
            InstallRedists();
            ResetIIS();
            // The first argument is stopService, so true stops the service before the components
            // change its files, and the call after the loop starts it again.
            StartOrStopService(true, "CALRELIO blackpearl Server");

            foreach (var component in Global.UpdateComponents)
            {
                // Relies on StartupTimer_Tick having added a node whose Name is the component's
                // DisplayName; Find searches the whole tree and takes the first match.
                var node = ComponentsTree.Nodes.Find(component.DisplayName, true)[0];
                ComponentsTree.Invoke(new SetImageIndexDelegate(SetImageIndex), node, 2 /* Busy */);
                // This starts true, and a component that throws is marked as failed once its
                // exception has been traced.
                bool result = true;
                try
                {
                    // A failed or throwing component does not stop the loop; the remaining
                    // components still run.
                    result = component.Execute();
                }
                catch (Exception ex)
                {
                    SC_Trace.WriteError("Exception while executing component: {0}", ex.ToString());
                    result = false;
                }

                if (result)
                    ComponentsTree.Invoke(new SetImageIndexDelegate(SetImageIndex), node, 3 /* Success */);
                else
                {
                    SC_Trace.WriteError("Component update failed: {0}", component.Name);
                    ComponentsTree.Invoke(new SetImageIndexDelegate(SetImageIndex), node, 4 /* Error */);
                }
            }

            SourceCode.SetupManager.Files.PatchHelper.RenameBinFiles(Global.UpdateComponents);
            SourceCode.SetupManager.Files.PatchHelper.UpdateRemainingVersions(Global.UpdateComponents);

            ResetIIS();
            // The COM+ re-registration and database version update apply only when a server
            // component was part of the update.
            if (ServerComponentFound())
            {
                // Re-register evbus COM+ application
                SourceCode.Install.Windows.ServiceRegister.RegisterServicedComponent(Path.Combine(Config.GetVariable("[INSTALLDIR]"), "Host Server\\Bin\\SourceCode.EventBus.EventAdmin.dll"));
                SourceCode.Install.Windows.ServiceRegister.RegisterServicedComponent(Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"Host Server\Bin\SourceCode.EventBus.Scheduler.ScheduleAdmin.dll"));

                Configuration.UpdateDbVersions();
            }
            StartOrStopService(false, "CALRELIO blackpearl Server");

            ResetIIS();
            ResetToolBox();

            SetControlPropertyThreadSafe(CurrentProgress, "Text", "Complete");
        }

        /// <summary>
        /// Does nothing unless a web component is in the update list. It builds a one-off reset
        /// action whose single target points back to it, and sets RunCondition.Always so Execute
        /// runs it without the usual run condition.
        /// </summary>
        private void ResetIIS()
        {
            if (WebComponentFound())
            {
                SetControlPropertyThreadSafe(CurrentProgress, "Text", "Reset IIS");
                var resetIIS = new SourceCode.Install.Package.Actions.DoIISReset
                {
                    Targets = new List<ITarget> { new DefaultTarget("Reset IIS", "") }
                };
                resetIIS.Targets.First().Action = resetIIS;
                resetIIS.Run = SourceCode.Install.Package.Actions.RunCondition.Always;
                resetIIS.Execute(resetIIS.Targets.First());
            }
        }

        /// <summary>
        /// Returns true when any update component's Name exactly matches one of these names. Only
        /// this decides whether ResetIIS does anything.
        /// </summary>
        public static bool WebComponentFound()
        {
            // Web Products
            var webproducts = new List<string>
            {
                "CALRELIO smartforms Control Pack Designer",
                "CALRELIO smartforms Control Pack Runtime",
                "CALRELIO Designer",
                "CALRELIO SmartForms Runtime",
                "CALRELIO Workspace",
                "CALRELIO smartforms for SharePoint 2013",
                "CALRELIO Workspace for SharePoint 2013",

                "x64-CALRELIO for SharePoint",
                "x86-CALRELIO for SharePoint",
                "CALRELIO for SharePoint",
                "CALRELIO for SharePoint 2010",
                "CALRELIO for SharePoint 2013 in SharePoint 2010 mode",
            };
            foreach (var webproduct in webproducts)
            {
                var prod = webproduct;
                if (Global.UpdateComponents.Any(c => c.Name == prod))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same one-off action pattern as ResetIIS, gated on ClientComponentFound.
        /// </summary>
        private void ResetToolBox()
        {
            if (ClientComponentFound())
            {
                SetControlPropertyThreadSafe(CurrentProgress, "Text", "Reset Visual Studio");
                var resetVs = new SourceCode.Install.Package.Actions.ResetVisualStudio
                {
                    Targets = new List<ITarget> { new DefaultTarget("ResetVisualStudio Toolbox", "") }
                };
                resetVs.Targets.First().Action = resetVs;
                resetVs.Run = SourceCode.Install.Package.Actions.RunCondition.Always;
                resetVs.Execute(resetVs.Targets.First());
            }
        }

        /// <summary>
        /// Patch calls this only through ComponentsTree.Invoke, so the node changes on the UI
        /// thread.
        /// </summary>
        private void SetImageIndex(TreeNode node, int index)
        {
            node.ImageIndex = index;
        }

        /// <summary>
        /// When stopService is true the service is stopped; otherwise it is started. Both are
        /// skipped when no server component is updated or the database reports a "DEVELOPER"
        /// license.
        /// </summary>
        private void StartOrStopService(bool stopService, string serviceName)
        {
            if (!ServerComponentFound())
            {
                SC_Trace.Write("No server component found, skip stop/start");
                return;
            }

            if(SC_Licensing.GetPearlLicenseTypeFromDB(
                Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"host server\bin"),
                Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]")) == "DEVELOPER")
            {
                SC_Trace.Write("Skip server start for developer license.");
                return;
            }

            var text = (stopService ? "Stop " : "Start ");
            SetControlPropertyThreadSafe(CurrentProgress, "Text", text + serviceName);
            try
            {
                SourceCode.Install.Package.Actions.IInstallAction action;
                action = new SourceCode.Install.Package.Actions.StartService { Targets = new List<ITarget> { new DefaultTarget("StartService " + serviceName, serviceName) } };

                // Variables are applied to the start action built above; when stopService is true,
                // that action is then replaced by a new stop action.
                action.UpdateVariables(new VariableCollection(Global.ConfigVariables));

                if (stopService)
                    action = new SourceCode.Install.Package.Actions.StopService { Targets = new List<ITarget> { new DefaultTarget("StopService " + serviceName, serviceName) } };

                action.Targets.First().Action = action;
                action.Run = SourceCode.Install.Package.Actions.RunCondition.Always;
                // Any failure here is traced as a warning, and Patch goes on.
                action.Execute(action.Targets.First());
            }
            catch (Exception ex)
            {
                //is not fatal
                SC_Trace.WriteWarning("Could not {0} {1} service: {2}", text, serviceName, ex.ToString());
            }
        }
        #endregion

        private void StartupTimer_Tick(object sender, EventArgs e)
        {
            StartupTimer.Stop();

            SC_Trace.Write("Fix duplicates");
            // Activation can happen more than once, so the product nodes under the root are
            // cleared before the tree is rebuilt.
            ComponentsTree.Nodes[0].Nodes.Clear();

            Global_Setup.ShowBusy(ParentForm, String.Empty, "Loading updates for installed components");

            var path = CommonPaths.GetInstallDir() + @"\setup";
            SC_Trace.Write("Load variables from: {0}", path);

            // This must come before ClientComponentsOnly, which reads Global.UpdateComponents.
            Global.UpdateComponents = Files.PatchHelper.LoadComponentsForLocalPatches();

            var vars = new VariableCollection();
            if (Directory.Exists(path))
            {
                var installerFile = DatabaseUpgrade.GetInstalledConnectionStr(path);
                // Client-only updates skip the database, so vars stays empty apart from the
                // INSTALLDIR value set below.
                if (!ClientComponentsOnly())
                {
                    var dbConnection = new DatabaseConnectionPopup(installerFile);
                    // If the stored connection fails, the busy window is closed so the dialog can
                    // be used. The busy window is reopened afterwards with the connection the user
                    // entered.
                    if (!dbConnection.TestConnection(installerFile))
                    {
                        Global_Setup.StopBusy(ParentForm);
                        dbConnection.ShowDialog(ParentForm);
                        installerFile = dbConnection.Connection.ToString();
                        Global_Setup.ShowBusy(ParentForm, String.Empty, "Loading patches for installed components");
                    }
                    vars = new VariableCollection(DatabaseUpgrade.GetVarsFromDB(installerFile));
                    
                    SC_Trace.Write("Set variable values");
                    foreach (var p in vars)
                    {
                        Config.SetVariable(p.Name, p.Value);
                    }
                }
            }
            else
            {
                SC_Trace.Write("Could not find file to detect connection string");
            }
            try
            {
                // The machine's install directory replaces any database value. It is written to
                // vars, Config and the product config so later path lookups agree; a failure
                // leaves the earlier values and only warns.
                var installDir = Files.PatchHelper.GetMachineInstallDir();
                // update install dir with/to machine value
                vars.Update("[INSTALLDIR]", installDir);
                Config.SetVariable("[INSTALLDIR]", vars["[INSTALLDIR]"].Value);
                Global.ProductConfig.InstallDir = vars["[INSTALLDIR]"].Value;
            }
            catch (Exception ex)
            {
                SC_Trace.WriteWarning("Could not update INSTALLDIR: {0}", ex.ToString());
            }

            // Store in global components
            Global.UpdateComponentVariables(vars);

            // An empty list leaves the tree empty and the progress range at -1..0, and returns
            // before the progress events are attached.
            if (Global.UpdateComponents.Count == 0)
            {
                Global.MsgBox(ParentForm, "Incompatible Version", "This update can only be applied to CALRELIO 4.6.9.  Please exit the installation and upgrade to that version before applying the update.", MessageBoxButtons.OK, MsgBoxType.Failure);
                Global_Setup.StopBusy(ParentForm);
                return;
            }

            // Filled and expanded inside an update block: expanding a shown tree scrolls it, and the
            // X11 scroll of Mono's Windows Forms waits for an event that the busy window's thread can
            // take first, which hangs the wizard.
            ComponentsTree.BeginUpdate();
            foreach (var comp in Global.UpdateComponents)
            {
                var productName = Files.PatchHelper.GetFriendlyName(comp.Package.Product);

                TreeNode productNode;
                // Components are grouped under one node per product friendly name, so repeated
                // products reuse the node added first.
                if (ComponentsTree.Nodes[0].Nodes.ContainsKey(productName))
                    productNode = ComponentsTree.Nodes[0].Nodes[productName];
                else
                {
                    productNode = new TreeNode(productName) { Name = productName };
                    ComponentsTree.Nodes[0].Nodes.Add(productNode);
                }

                var treeNode = new TreeNode(comp.DisplayName) { Name = comp.DisplayName };
                productNode.Nodes.Add(treeNode);

                // The progress bar counts targets, not components. For example, two components
                // with 3 and 4 targets give a maximum of 7.
                TotalProgress.PositionMax += comp.Targets.Count;
            }

            ComponentsTree.Nodes[0].ExpandAll();
            ComponentsTree.EndUpdate();
            TotalProgress.PositionMin = 0;
            // Events are attached only after the tree and the range are ready, so a completed
            // target moves Position within 0..max.
            ProgressCounter.Completed += TargetCompleted;
            ProgressCounter.Started += TargetStarted;
            Global_Setup.StopBusy(ParentForm);
        }

        /// <summary>
        /// Adds one step per completed target toward the maximum summed in StartupTimer_Tick.
        /// </summary>
        private void TargetCompleted(object obj, EventArgs e)
        {
            TotalProgress.Position += 1;
        }

        private void TargetStarted(object obj, EventArgs e)
        {
            // Shows the most recently started target, turned into readable words by
            // GetTargetDisplayName.
            SetControlPropertyThreadSafe(CurrentProgress, "Text", GetTargetDisplayName(ProgressCounter.CurrentTargets.Last()));
        }

        private void ComponentsTree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Every selection is cancelled, so the tree only displays status and never highlights
            // a node.
            e.Cancel = true;
        }

        private void ComponentsTree_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // A click outside any node returns null, and the empty catch below absorbs the
                // resulting exception.
                var node = ComponentsTree.GetNodeAt(e.Location);
                node.BackColor = System.Drawing.Color.White;
                node.ForeColor = System.Drawing.Color.Black;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does not end any process. It lists the display names of configured product processes
        /// that are running, and returns false after showing that list.
        /// </summary>
        private bool TerminateProcesses()
        {
            var ret = true;
            SC_Trace.WriteIndent("Start terminate processes");
            var msg = string.Empty;

            foreach (var procName in Global.ProductConfig.ProductProcesses)
            {
                var processList = Process.GetProcessesByName(procName.ProcessName);
                if (processList.Length > 0)
                {
                    // A running console host is counted only if the management snap-in file exists
                    // and is locked. If the file is missing, for example already removed, the
                    // process is ignored.
                    if (procName.ProcessName == "mmc")
                    {
                        //we need to be able to detect a locked snapin too because if we are uninstalling the snapin is already removed
                        var snapinpath = Path.Combine(Global.ProductConfig.InstallDir, @"Bin\Snapins\SourceCode.Management.SnapIns.K2Management.dll");
                        if (!File.Exists(snapinpath) || !IO.IsFileLocked(snapinpath))
                            continue;
                    }
                    msg += "\n\t- " + procName.DisplayName;
                }
            }

            if (!string.IsNullOrEmpty(msg))
            {
                MsgBox.Show(ParentForm, "The following programs need to be closed before applying this update: \n" + msg, MsgBoxType.Failure);
                ret = false;
            }
            SC_Trace.WriteUnindent("End terminate processes: {0}", ret);
            return ret;
        }

        private delegate void SetControlPropertyThreadSafeDelegate(
      Control control, string propertyName, object propertyValue);

        private delegate void SetImageIndexDelegate(TreeNode node, int index);

        /// <summary>
        /// When called off the UI thread, it re-invokes itself there through Invoke, which blocks
        /// until done. On the UI thread, it sets the named public property by reflection. For
        /// example, "Text" with "Complete" sets the label text.
        /// </summary>
        private static void SetControlPropertyThreadSafe(Control control, string propertyName, object propertyValue)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(new SetControlPropertyThreadSafeDelegate
                (SetControlPropertyThreadSafe),
                new object[] { control, propertyName, propertyValue });
            }
            else
            {
                control.GetType().InvokeMember(
                  propertyName, System.Reflection.BindingFlags.SetProperty, null, control,
                  new object[] { propertyValue });
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PatchPanel));
            this.TotalProgress = new XpProgressBar();
            this.CurrentProgress = new System.Windows.Forms.Label();
            this.StartupTimer = new System.Windows.Forms.Timer(this.components);
            this.ComponentsTree = new System.Windows.Forms.TreeView();
            this.TreeIcons = new System.Windows.Forms.ImageList(this.components);
            this.ProgressPanel = new System.Windows.Forms.Panel();
            this.ProgressPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(20, 23);
            this.lblHeading.Size = new System.Drawing.Size(110, 18);
            this.lblHeading.Text = "Components";
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(22, 332);
            this.lblInfo.MaximumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.MinimumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.Size = new System.Drawing.Size(478, 38);
            this.lblInfo.Text = "The installed components will be updated on this computer.";
            // 
            // TotalProgress
            // 
            this.TotalProgress.ColorBackGround = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.TotalProgress.ColorBarBorder = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.TotalProgress.ColorBarCenter = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.TotalProgress.ColorText = System.Drawing.Color.Black;
            this.TotalProgress.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TotalProgress.Location = new System.Drawing.Point(0, 0);
            this.TotalProgress.Margin = new System.Windows.Forms.Padding(0);
            this.TotalProgress.Name = "TotalProgress";
            this.TotalProgress.Position = 0;
            this.TotalProgress.PositionMax = 100;
            this.TotalProgress.PositionMin = 0;
            this.TotalProgress.ShadowColor = System.Drawing.Color.Black;
            this.TotalProgress.ShadowX = 0;
            this.TotalProgress.ShadowY = 0;
            this.TotalProgress.Size = new System.Drawing.Size(504, 19);
            this.TotalProgress.SteepDistance = 0;
            this.TotalProgress.SteepWidth = 1;
            this.TotalProgress.TabIndex = 39;
            // 
            // CurrentProgress
            // 
            this.CurrentProgress.AutoSize = true;
            this.CurrentProgress.Location = new System.Drawing.Point(-2, 21);
            this.CurrentProgress.Name = "CurrentProgress";
            this.CurrentProgress.Size = new System.Drawing.Size(81, 13);
            this.CurrentProgress.TabIndex = 41;
            this.CurrentProgress.Text = "Lorem ipsum";
            // 
            // StartupTimer
            // 
            this.StartupTimer.Interval = 5;
            this.StartupTimer.Tick += new System.EventHandler(this.StartupTimer_Tick);
            // 
            // ComponentsTree
            // 
            this.ComponentsTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ComponentsTree.ImageIndex = 0;
            this.ComponentsTree.ImageList = this.TreeIcons;
            this.ComponentsTree.LineColor = System.Drawing.Color.DarkGray;
            this.ComponentsTree.Location = new System.Drawing.Point(25, 59);
            this.ComponentsTree.Name = "ComponentsTree";
            treeNode1.ImageIndex = 1;
            treeNode1.Name = "Node0";
            treeNode1.Text = "";
            this.ComponentsTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.ComponentsTree.SelectedImageIndex = 0;
            this.ComponentsTree.ShowPlusMinus = false;
            this.ComponentsTree.Size = new System.Drawing.Size(502, 264);
            this.ComponentsTree.TabIndex = 42;
            this.ComponentsTree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.ComponentsTree_BeforeSelect);
            this.ComponentsTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ComponentsTree_MouseDown);
            // 
            // TreeIcons
            // 
            this.TreeIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TreeIcons.ImageStream")));
            this.TreeIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.TreeIcons.Images.SetKeyName(0, "18_Install.gif");
            this.TreeIcons.Images.SetKeyName(1, "BP_logo16pix1.gif");
            this.TreeIcons.Images.SetKeyName(2, "Busy16.png");
            this.TreeIcons.Images.SetKeyName(3, "Approve16.png");
            this.TreeIcons.Images.SetKeyName(4, "Error16.png");
            // 
            // ProgressPanel
            // 
            this.ProgressPanel.Controls.Add(this.TotalProgress);
            this.ProgressPanel.Controls.Add(this.CurrentProgress);
            this.ProgressPanel.Location = new System.Drawing.Point(24, 329);
            this.ProgressPanel.Name = "ProgressPanel";
            this.ProgressPanel.Size = new System.Drawing.Size(510, 41);
            this.ProgressPanel.TabIndex = 43;
            this.ProgressPanel.Visible = false;
            // 
            // PatchPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.ComponentsTree);
            this.Controls.Add(this.ProgressPanel);
            this.Name = "PatchPanel";
            this.Controls.SetChildIndex(this.ProgressPanel, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.ComponentsTree, 0);
            this.ProgressPanel.ResumeLayout(false);
            this.ProgressPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region Designer Variables
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the overall target count; its range is reset on activation and widened as
        /// components load.
        /// </summary>
        private XpProgressBar TotalProgress;
        private System.Windows.Forms.Label CurrentProgress;
        /// <summary>
        /// Enabled by ActivatePanel; its 5 ms interval starts the component load just after the
        /// panel is shown.
        /// </summary>
        private System.Windows.Forms.Timer StartupTimer;
        private System.Windows.Forms.TreeView ComponentsTree;
        /// <summary>
        /// Images are used by index: the root node uses 1, and Patch sets 2, 3 and 4 for busy,
        /// success and error, so their order must stay fixed.
        /// </summary>
        private System.Windows.Forms.ImageList TreeIcons;
        private System.Windows.Forms.Panel ProgressPanel;
        #endregion
    }
}
