/*
 * Prepares an installation run and keeps user customisations that an upgrade would overwrite. The
 * constructor gives each selected component a setup state and counts the steps for the overall
 * progress bar; install then hands the selected components to the main install overload and backs
 * up the desktop icon. Preserve methods save state in .Bak files on disk, in instance fields
 * (K2ServicesPreservedNodes, vsToolboxValues) or in Global, and the matching Restore methods read
 * that state back into the freshly installed files and registry. Each Restore only has something
 * to restore if its Preserve ran first on the same instance or process. A Windows Forms timer
 * reports time-based component progress while a long step runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Web.Configuration;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using System.Configuration.Install;
using SourceCode.Install;

namespace SourceCode.SetupManager
{
    partial class Install
    {
        /// <summary>
        /// Windows' classic path length limit of 260 characters, the usual buffer capacity for
        /// SHGetFolderPath.
        /// </summary>
        const int MAX_PATH = 260;
        /// <summary>
        /// Shell folder id for the all-users desktop, passed as nFolder to SHGetFolderPath.
        /// </summary>
        const int CSIDL_COMMON_DESKTOPDIRECTORY = 25;

        /// <summary>
        /// Tick counter for the time-based component progress; StartProgTimer resets it and each
        /// tick reports it against a fixed total of 300.
        /// </summary>
        private int _timerCount = 0;
        ComponentEventHandler componentStarted;
        ComponentEventHandler componentFinished;

        int iInstallingItem;
        /// <summary>
        /// Step total for the overall progress bar, counted in DetermineSetupStates: each skipped
        /// component adds one, and so does each component whose MSI is on disk or that is being
        /// repaired.
        /// </summary>
        int iTotalProgress;

        ProgressUpdateEventHandler totalProgressUpdate;
        ProgressSetEventHandler totalProgressSet;
        ProgressMessageUpdateEventHandler progressMessageUpdate;
        /// <summary>
        /// These callbacks are invoked without a null check, so componentProgressUpdate must be
        /// assigned before StartProgTimer or StopProgTimer runs or the call throws a
        /// NullReferenceException.
        /// </summary>
        UpdateComponentProgressEventHandler componentProgressUpdate;
        WorkerProcessFinishedEventHandler workerProcessFinished;
        HeaderUpdateEventHandler headerUpdate;

        MsiAccess Msi;

        ExecutionPaths _execPath;
        public RunningProcsDelegate RunningProcsDelegate;
        private const int UPDATE_TIMEOUT = 4800;
        /// <summary>
        /// A Windows Forms timer, so Tick is raised through the UI thread's message loop rather
        /// than on a worker thread.
        /// </summary>
        private readonly Timer _progTimer = new Timer();
        private string sOldInstallPath = string.Empty;
        /// <summary>
        /// Saved toolbox 'Default Items' values, one slot per version in the order VS2005, VS2008,
        /// VS2010, VS2012, VS2013; a slot that was never preserved keeps "0", and that "0" is what
        /// restore writes.
        /// </summary>
        private readonly string[] vsToolboxValues = { "0", "0", "0", "0", "0" };

        /// <summary>
        /// Service name mapped to the baseAddresses node captured from the old services Web.config;
        /// the nodes still belong to that old document, so restore must import them before
        /// inserting.
        /// </summary>
        private readonly Dictionary<string, XmlNode> K2ServicesPreservedNodes = new Dictionary<string, XmlNode>();

        /// <summary>
        /// Shell folder lookup; the resolved path is written into the caller's StringBuilder, which
        /// must already have room for it.
        /// </summary>
        [DllImport("shfolder.dll", CharSet = CharSet.Auto)]
        static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags,
             System.Text.StringBuilder lpszPath);

        /// <summary>
        /// Ticks every 250 ms and reports the count out of 300, so the bar reaches full after about
        /// 75 seconds (300 × 0.25 s); the count is not capped here, so a longer step reports values
        /// above the total.
        /// </summary>
        private void StartProgTimer()
        {
            _progTimer.Interval = 250;
            _progTimer.Tick += ProgTimerTick;
            _progTimer.Start();
            _timerCount = 0;
        }

        /// <summary>
        /// Stops ticking and forces the bar to full (300 of 300), however far the ticks had got.
        /// </summary>
        private void StopProgTimer()
        { 
            _progTimer.Stop();
            componentProgressUpdate(300, 300, 1);
        }

        void ProgTimerTick(object sender, EventArgs e)
        {
            _timerCount++;
            componentProgressUpdate(_timerCount, 300, 1);
        }

        /// <summary>
        /// Setup states are decided here, once, from the current Global flags and component install
        /// status, so those must be final before an Install is created.
        /// </summary>
        public Install(ExecutionPaths executionPath)
        {
            _execPath = executionPath;
            DetermineSetupStates();
        }

        private void DetermineSetupStates()
        {
            foreach (SC_Component comp in Global.ProductConfig.GetSelectedComponents())
            {
                // In a DeveloperRedist install the CORE component is always repaired, whatever its
                // install state, and it does not add to iTotalProgress.
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.DeveloperRedist && comp.ComponentType.Equals("CORE"))
                {
                    comp.SetupState = SetupStates.Repair;
                    continue;
                }

                // && binds tighter than ||, so this reads bRemove || (!bAlowUpdate && !bRepair).
                // Example: installed, bRemove false, bAlowUpdate false, bRepair true gives false
                // || (true && false) = false, so the component falls through to Repair below.
                if (comp.ComponentInstalled && (Global.bRemove || !Global_Setup.bAlowUpdate && !Global_Setup.bRepair))
                {
                    comp.SetupState = SetupStates.Skip;
                    iTotalProgress++;
                    continue;
                }

                // A component that is not installed while bAlowUpdate is true matches none of
                // these branches and keeps whatever SetupState it already had.
                if (comp.ComponentInstalled == false && Global_Setup.bAlowUpdate == false)
                {
                    comp.SetupState = SetupStates.Install;
                }
                else if (comp.ComponentInstalled == true && Global_Setup.bAlowUpdate == true)
                {
                    comp.SetupState = SetupStates.Update;
                }
                else if (Global_Setup.bRepair == true && comp.ComponentInstalled == true)
                {
                    comp.SetupState = SetupStates.Repair;
                }

                // Counts a step when the component's MSI file sits in the current working
                // directory, or when an installed component is being repaired even without the
                // MSI.
                if (File.Exists(Path.Combine(Environment.CurrentDirectory, comp.Msi)) || Global_Setup.bRepair == true && comp.ComponentInstalled)
                    iTotalProgress++;
            }
        }

        /// <summary>
        /// Copies the live mail template to a .Bak beside it, replacing any older .Bak, so that
        /// RestoreMailTemplate can compare it with known shipped hashes. A missing template is only
        /// logged: no .Bak is made, and restore later finds nothing to do.
        /// </summary>
        private void PreserveMailTemplate()
        {
            string mailTemplateFile = Path.Combine(Global_Setup.sPath, @"Host Server\Bin\SourceCode.EventBus.ClientRecorder.DLL.mailTemplate");
            string backupFileName = Path.Combine(Global_Setup.sPath, @"Host Server\Bin\SourceCode.EventBus.ClientRecorder.DLL.mailTemplate.Bak");
            if (File.Exists(mailTemplateFile))
            {
                if (File.Exists(backupFileName)) File.Delete(backupFileName);
                File.Copy(mailTemplateFile, backupFileName);
                SourceCodeLog.LogMsg(ToString(), mailTemplateFile + " backed up to : " + backupFileName);
            }
            else
            {
                SourceCodeLog.LogMsg(ToString(), mailTemplateFile + " not found ");
            }
        }

        private void RestoreMailTemplate()
        {
            SC_Trace.WriteIndent("Start Restore Mail Template");
            string mailTemplateFile = Path.Combine(Global_Setup.sPath, @"Host Server\Bin\SourceCode.EventBus.ClientRecorder.DLL.mailTemplate");
            string backupFileName = Path.Combine(Global_Setup.sPath, @"Host Server\Bin\SourceCode.EventBus.ClientRecorder.DLL.mailTemplate.Bak");
            // Without the .Bak written by PreserveMailTemplate there is nothing to compare, so
            // only a log entry is written.
            if (File.Exists(backupFileName))
            {
                PreservedHash hashNode = null;
                // Looks up the SERVER component's recorded hashes for this file by
                // case-insensitive name; the first match wins.
                foreach (PreservedHash ph in Global.ProductConfig.GetComponent("SERVER").PreservedHashes)
                {
                    if (ph.Filename.Equals(@"Host Server\Bin\SourceCode.EventBus.ClientRecorder.DLL.mailTemplate", StringComparison.OrdinalIgnoreCase))
                    {
                        SC_Trace.Write("Found hash for file: {0}", @"Host Server\Bin\SourceCode.EventBus.ClientRecorder.DLL.mailTemplate");
                        hashNode = ph;
                        break;
                    }
                }

                bool discardBackup = false;
                if (hashNode != null)
                {
                    // The backup is compared with every known version's hash; a match means the
                    // old file was the stock file of some release, so the newly installed template
                    // is kept.
                    string backupFileHash = HashFunctions.GetFileHash(backupFileName);
                    foreach (System.Collections.Generic.KeyValuePair<string, string> hash in hashNode.HashDictionary)
                    {
                        SC_Trace.Write("Checking hash against version: {0}", hash.Key);
                        if (hash.Value == backupFileHash)
                        {
                            SC_Trace.Write("Found hash match of previous K2 version: '{0}' File was not modified, backup will not be restored.", hash.Key);
                            discardBackup = true;
                            break;
                        }
                    }
                }
                else
                {
                    SC_Trace.Write("No hash match found for the file: {0}", @"Host Server\Bin\SourceCode.EventBus.ClientRecorder.DLL.mailTemplate");
                }

                try
                {
                    // No hash record, or no matching hash, means the old template was customised:
                    // it replaces the new one and the .Bak is deleted.
                    if (discardBackup == false)
                    {
                        SC_Trace.Write("Template was modified by an external source, restoring backed up version.");
                        if (File.Exists(mailTemplateFile)) File.Delete(mailTemplateFile);
                        File.Copy(backupFileName, mailTemplateFile);
                        File.Delete(backupFileName);
                        SourceCodeLog.LogMsg(ToString(), backupFileName + " restored to : " + mailTemplateFile);
                    }
                    else
                    {
                        SC_Trace.Write("File was not modified by an external source, keeping the updated K2 file.");
                        // Stock file: the new template stays, and the old copy is filed under
                        // Setup\Configuration\Backup\EventBus in the install path.
                        string destinationFile = Path.Combine(Global_Setup.sPath, @"Setup\Configuration\Backup\EventBus\SourceCode.EventBus.ClientRecorder.dll.mailTemplate");
                        SC_Trace.Write("Backing up old mail template to destination: {0}", destinationFile);
                        IO.CopyFile(backupFileName, destinationFile, false);
                        SC_Trace.Write("Deleted temp backup file.");
                    }
                }
                catch (Exception ex)
                {
                    // Copy and delete failures are traced and swallowed; the hash lookup above
                    // runs outside this try.
                    SC_Trace.Write("Error occured when restoring mail template: Exception: {0}", ex.ToString());
                }
            }
            else
            {
                SC_Trace.Write("Template file backup does not exist.");
                SourceCodeLog.LogMsg(ToString(), backupFileName + " not found ");
            }
            SC_Trace.WriteUnindent("End Restore Mail Template");
        }

        /// <summary>
        /// Rewrites the LocalSqlServer connection string in the live Workspace Web.config to the
        /// [WORKSPACECONNECTIONSTRING] setup variable and saves it, then copies the result to
        /// Web.config.Bak. The backup therefore holds the new connection string, not the old one.
        /// </summary>
        private void PreserveWorkspaceCustomEntries()
        {
            string configName = Path.Combine(Global_Setup.sPath, @"Workspace\Site\Web.config");
            string backupFileName = Path.Combine(Global_Setup.sPath, @"Workspace\Site\Web.config.Bak");
            if (File.Exists(configName))
            {
                try
                {
                    SC_Trace.Write("Update config string before backup.");
                    XmlDocument xdManager = new XmlDocument();
                    xdManager.Load(configName);

                    XmlNamespaceManager manager = new XmlNamespaceManager(xdManager.NameTable);
                    // Elements in this config carry the .NET 2.0 configuration namespace, and
                    // XPath can only match namespaced elements through a prefix, so "a" is bound
                    // to it.
                    manager.AddNamespace("a", "http://schemas.microsoft.com/.NetConfiguration/v2.0");

                    XmlNode connectionStringNode = xdManager.SelectSingleNode("//a:connectionStrings/a:add[@name='LocalSqlServer']", manager);
                    if (connectionStringNode != null)
                    {
                        // Throws if the add element has no connectionString attribute; that lands
                        // in the catch below, and the save is skipped.
                        connectionStringNode.Attributes["connectionString"].Value = Config.GetVariable("[WORKSPACECONNECTIONSTRING]");
                    }
                    else
                    {
                        SC_Trace.Write("COuld not find node to update.");
                    }
                    xdManager.Save(configName);
                }
                catch (Exception)
                {
                    // An XML failure is only traced; the backup is still taken from the file as it
                    // stands on disk.
                    SC_Trace.Write("Could not update connection string in {0}", configName);
                }

                // File.Copy does not overwrite here, so an older .Bak is removed first.
                if (File.Exists(backupFileName)) File.Delete(backupFileName);
                File.Copy(configName, backupFileName);
                SourceCodeLog.LogMsg(ToString(), configName + " backed up to : " + backupFileName);
            }
            else
            {
                SourceCodeLog.LogMsg(ToString(), configName + " not found ");
            }
        }

        /// <summary>
        /// Captures the host/baseAddresses node of each of four named services in the services
        /// Web.config into K2ServicesPreservedNodes, keyed by service name, for
        /// RestoreK2ServicesCustomEntries to put back.
        /// </summary>
        private void PreserveK2ServicesCustomEntries()
        {
            string configName = Path.Combine(Global_Setup.sPath, @"Webservices\K2Services\Web.config");
            if (File.Exists(configName))
            {
                //**********************Web.Config*******************//
                var nodesToPreserve = new List<string>();
                nodesToPreserve.Add("SourceCode.Services.Rest");
                nodesToPreserve.Add("SourceCode.Services.Wcf");
                nodesToPreserve.Add("SourceCode.Services.SyncRest");

                nodesToPreserve.Add("SourceCode.Services.SyncWcf");

                XmlDocument xmlDeployConfig = new XmlDocument();
                try
                {
                    xmlDeployConfig.Load(configName);

                    foreach (var xmlNodeString in nodesToPreserve)
                    {
                        // The service name is pasted into the XPath predicate between single
                        // quotes, so it must not contain one itself.
                        var xmlNodePreserved = xmlDeployConfig.DocumentElement.SelectSingleNode("system.serviceModel/services/service[@name='" + xmlNodeString + "']/host/baseAddresses");
                        if (xmlNodePreserved != null)
                        {
                            SourceCodeLog.LogMsg(ToString(), "Adding node to be preserved: " + xmlNodeString);
                            // Dictionary.Add throws on a key already present, so a second call on
                            // the same instance throws at the first service found; the catch logs
                            // it and the loop stops there.
                            K2ServicesPreservedNodes.Add(xmlNodeString, xmlNodePreserved);
                        }
                        else
                            SourceCodeLog.LogMsg(ToString(), "Node not found to be preserved: " + xmlNodeString);
                    }
                }
                catch (Exception ex)
                {
                    SourceCodeLog.LogMsg(ToString(), "Exception occurred while trying to build list of nodes to preserve. Exception: " + ex.Message);
                }
                finally
                {
                    // Dropping this reference does not invalidate the captured nodes; each keeps
                    // its OwnerDocument alive.
                    xmlDeployConfig = null;
                }
            }
            else
            {
                SourceCodeLog.LogMsg(ToString(), configName + " not found ");
            }
        }



        /// <summary>
        /// Evaluates each XPath against the document element of configName and returns the found
        /// node keyed by the full xpath string. Only the text before the first '|' is evaluated, so
        /// "a|b" looks up a alone but is stored under "a|b". A miss is stored as null. Any
        /// exception, a duplicate key included, is traced and ends the loop, leaving preservedNodes
        /// with the entries gathered so far.
        /// </summary>
        private void PreserveConfigNodes(List<string> xpaths, string configName, out Dictionary<string, XmlNode> preservedNodes)
        {
            // Assigned before the try so the out parameter always holds a dictionary, even when
            // loading fails.
            preservedNodes = new Dictionary<string, XmlNode>();
            try
            {
                var xdManager = new XmlDocument();
                xdManager.Load(configName);

                foreach (var xpath in xpaths)
                {
                    var preserveNode = xdManager.DocumentElement.SelectSingleNode(xpath.Split(new char[] { '|' })[0]);
                    preservedNodes.Add(xpath, preserveNode);
                    SC_Trace.Write("Preserved: {0}", xpath);
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not preserve for file:{0}, exception: {1}", configName, ex.ToString());

            }

        }

        /// <summary>
        /// Stores the sourcecode.security.claims element of the host server config in
        /// Global.nPreserveClaims. The path comes from Global.ProductConfig.InstallDir, not
        /// Global_Setup.sPath. When the file or node is missing, or loading fails,
        /// Global.nPreserveClaims keeps its earlier value.
        /// </summary>
        private void preserveSecurityClaims()
        {
            string configName = Path.Combine(Global.ProductConfig.InstallDir, @"Host Server\Bin\K2HostServer.exe.config");
            if (File.Exists(configName))
            {

                XmlDocument xmlDeployConfig = new XmlDocument();
                try
                {
                    xmlDeployConfig.Load(configName);
                    var xmlNodePreserved = xmlDeployConfig.DocumentElement.SelectSingleNode("sourcecode.security.claims");
                    if (xmlNodePreserved != null)
                    {
                        Global.nPreserveClaims = xmlNodePreserved;
                        SourceCodeLog.LogMsg(ToString(), "Adding node to be preserved: sourcecode.security.claims");
                    }
                    else
                        SourceCodeLog.LogMsg(ToString(), "Node not found to be preserved: sourcecode.security.claims");

                }
                catch
                {
                    SourceCodeLog.LogMsg(ToString(), "Exception trying to preserve node: sourcecode.security.claims");
                }
                finally
                {
                    xmlDeployConfig = null;
                }
            }
            else
            {
                SourceCodeLog.LogMsg(ToString(), "File not Found: Hostserver.exe.config");

            }
        }
        /// <summary>
        /// Follows the same pattern for the configSections element of K2Studio.exe.config. The
        /// element is stored in Global.nPreserveK2Studio, which is left unchanged on any miss or
        /// error.
        /// </summary>
        private void preserveK2StudioConfigSection()
        {
            string configName = Path.Combine(Global.ProductConfig.InstallDir, @"K2Studio\K2Studio.exe.config");
            if (File.Exists(configName))
            {

                XmlDocument xmlDeployConfig = new XmlDocument();
                try
                {
                    xmlDeployConfig.Load(configName);
                    var xmlNodePreserved = xmlDeployConfig.DocumentElement.SelectSingleNode("configSections");
                    if (xmlNodePreserved != null)
                    {
                        Global.nPreserveK2Studio = xmlNodePreserved;
                        SourceCodeLog.LogMsg(ToString(), "Adding node to be preserved: K2Studio.exe.config : configSections");
                    }
                    else
                        SourceCodeLog.LogMsg(ToString(), "Node not found to be preserved: K2Studio.exe.config : configSections");

                }
                catch
                {
                    SourceCodeLog.LogMsg(ToString(), "Exception trying to preserve node: K2Studio.exe.config : configSections");
                }
                finally
                {
                    xmlDeployConfig = null;
                }
            }
            else
            {
                SourceCodeLog.LogMsg(ToString(), "File not Found: K2Studio.exe.config");

            }
        }


        /// <summary>
        /// Puts each baseAddresses node captured by PreserveK2ServicesCustomEntries back into the
        /// services Web.config now on disk. When the file is missing, nothing happens and nothing
        /// is logged.
        /// </summary>
        private void RestoreK2ServicesCustomEntries()
        {
            string configName = Path.Combine(Global_Setup.sPath, @"Webservices\K2Services\Web.config");
            if (File.Exists(configName))
            {
                var xmlDeployConfig = new XmlDocument();
                try
                {
                    xmlDeployConfig.Load(configName);

                    foreach (var xpath in K2ServicesPreservedNodes.Keys)
                    {
                        var preservedNode = K2ServicesPreservedNodes[xpath];
                        if (preservedNode != null)
                        {
                            SourceCodeLog.LogMsg(ToString(), "Restoring node: " + xpath);

                            // Looks the node up with the same XPath that was used when preserving,
                            // so the dictionary key doubles as the service name.
                            var baseAddressesNode = xmlDeployConfig.DocumentElement.SelectSingleNode("system.serviceModel/services/service[@name='" + xpath + "']/host/baseAddresses");
                            if (baseAddressesNode != null)
                            {
                                // AppendChild below places the restored node last under host, so
                                // its position among host's children may differ from the node it
                                // replaces.
                                var hostNode = baseAddressesNode.ParentNode;
                                hostNode.RemoveChild(baseAddressesNode);
                                // A deep ImportNode is needed because a node owned by another
                                // XmlDocument cannot be inserted directly.
                                hostNode.AppendChild(xmlDeployConfig.ImportNode(preservedNode, true));
                                SourceCodeLog.LogMsg(ToString(), "Successfully restored node: " + xpath);
                            }
                            else
                                SourceCodeLog.LogMsg(ToString(), "Incorrect schema detected during restore. No baseAddresses node exists.");
                        }
                        else
                            SourceCodeLog.LogMsg(ToString(), "Skipping restore of node: " + xpath);
                    }
                }
                catch
                {
                    SourceCodeLog.LogMsg(ToString(), "Exception occurred during restoring of K2Services baseAdresses and authentication node. Compare the web.config to its backup to ensure that it is correct.", SourceCodeLog.MSG_ID.ErrorMainScreen);
                }
                finally
                {
                    // Saved in finally, so replacements made before an exception are still written
                    // to disk.
                    xmlDeployConfig.Save(configName);
                    xmlDeployConfig = null;
                }
            }
        }

        /// <summary>
        /// For each Visual Studio component marked installed, reads the 'Default Items' value under
        /// its Toolbox package key in HKLM and stores it in vsToolboxValues. VS2005 to VS2013 map
        /// to registry versions 8.0 to 12.0.
        /// </summary>
        private void PreserveVSToolboxRegistry()
        {
            string[] vsComponents = { "VS2005", "VS2008", "VS2010", "VS2012", "VS2013" };

            try
            {
                foreach (string vsVersion in vsComponents)
                {
                    // A version missing from the product config is passed over without a log
                    // entry.
                    SC_Component vsComponent = Global.ProductConfig.GetComponent(vsVersion);
                    if (vsComponent != null)
                    {
                        if (vsComponent.ComponentInstalled)
                        {
                            SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + " is installed. Proceeding to preserve the VS Toolbox value...");

                            string tbPath = string.Empty;

                            switch (vsVersion)
                            {
                                case "VS2005":
                                    tbPath = @"SOFTWARE\Microsoft\VisualStudio\8.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                    break;

                                case "VS2008":
                                    tbPath = @"SOFTWARE\Microsoft\VisualStudio\9.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                    break;

                                case "VS2010":
                                    tbPath = @"SOFTWARE\Microsoft\VisualStudio\10.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                    break;

                                case "VS2012":
                                    tbPath = @"SOFTWARE\Microsoft\VisualStudio\11.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                    break;

                                case "VS2013":
                                    tbPath = @"SOFTWARE\Microsoft\VisualStudio\12.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                    break;
                            }

                            string value;

                            try
                            {
                                SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + ": Reading Toolbox value on " + tbPath);
                                // OpenSubKey returns null for a missing key and GetValue returns
                                // null for a missing value; either makes the next line throw, and
                                // that exception is what sends control to the Wow6432Node retry.
                                RegistryKey tbKey = Registry.LocalMachine.OpenSubKey(tbPath);
                                value = tbKey.GetValue("Default Items").ToString();
                                tbKey.Close();
                            }
                            catch
                            {
                                SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + ": VS Toolbox value does not exist on path " + tbPath + ". Trying next path...");

                                // Retries under Wow6432Node, the 32-bit registry view on 64-bit
                                // Windows. This attempt is not guarded, so a failure here goes to
                                // the outer catch and abandons the remaining versions as well.
                                switch (vsVersion)
                                {
                                    case "VS2005":
                                        tbPath = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\8.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                        break;

                                    case "VS2008":
                                        tbPath = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\9.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                        break;

                                    case "VS2010":
                                        tbPath = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\10.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                        break;

                                    case "VS2012":
                                        tbPath = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\11.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                        break;

                                    case "VS2013":
                                        tbPath = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\12.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                        break;
                                }

                                SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + ": Reading Toolbox value on " + tbPath);
                                RegistryKey tbKey = Registry.LocalMachine.OpenSubKey(tbPath);
                                value = tbKey.GetValue("Default Items").ToString();
                                tbKey.Close();
                            }

                            // An empty value is stored as "0".
                            value = string.IsNullOrEmpty(value) ? "0" : value;

                            SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + ": Toolbox value = " + value);

                            // Slot order matches vsComponents: VS2005 goes to slot 0, through to
                            // VS2013 in slot 4.
                            switch (vsVersion)
                            {
                                case "VS2005":
                                    vsToolboxValues[0] = value;
                                    break;

                                case "VS2008":
                                    vsToolboxValues[1] = value;
                                    break;

                                case "VS2010":
                                    vsToolboxValues[2] = value;
                                    break;

                                case "VS2012":
                                    vsToolboxValues[3] = value;
                                    break;

                                case "VS2013":
                                    vsToolboxValues[4] = value;
                                    break;
                            }
                        }
                        else
                            SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + " is not installed. Skip preservation of the VS Toolbox value.");
                    }
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", "Exception occurred during an attempt to preserve VS Toolbox values: " + ex.Message);
                SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", "If your Visual Studio toolbox does not get reset properly, you can do so manually within Visual Studio.");                
            }
        }

        /// <summary>
        /// Writes the saved values back to the same keys. Install state is checked with
        /// InstallChecker.IsProductInstalledByGUID on the component's CurrentInstalledGUID at call
        /// time, not with the ComponentInstalled flag used when preserving. A version found
        /// installed now but not during preserve therefore gets its slot's initial "0".
        /// </summary>
        private void RestoreVSToolboxRegistry()
        {
            string[] vsComponents = { "VS2005", "VS2008", "VS2010", "VS2012", "VS2013" };

            try
            {
                foreach (string vsVersion in vsComponents)
                {
                    SC_Component vsComponent = Global.ProductConfig.GetComponent(vsVersion);
                    if (vsComponent != null)
                    {
                        if (InstallChecker.IsProductInstalledByGUID(vsComponent.CurrentInstalledGUID))
                        {
                            SourceCodeLog.LogMsg("RestoreVSToolboxRegistry", vsVersion + " is installed. Proceeding to restore the VS Toolbox value...");

                            string tbPath = string.Empty;

                            switch (vsVersion)
                            {
                                case "VS2005":
                                    tbPath = @"SOFTWARE\Microsoft\VisualStudio\8.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                    break;

                                case "VS2008":
                                    tbPath = @"SOFTWARE\Microsoft\VisualStudio\9.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                    break;

                                case "VS2010":
                                    tbPath = @"SOFTWARE\Microsoft\VisualStudio\10.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                    break;

                                case "VS2012":
                                    tbPath = @"SOFTWARE\Microsoft\VisualStudio\11.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                    break;

                                case "VS2013":
                                    tbPath = @"SOFTWARE\Microsoft\VisualStudio\12.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                    break;
                            }

                            RegistryKey tbKey;

                            try
                            {
                                SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + ": Opening Toolbox value on " + tbPath);
                                // Opened writable. A missing key gives null, and a thrown
                                // exception is turned into null; both lead to the Wow6432Node
                                // retry.
                                tbKey = Registry.LocalMachine.OpenSubKey(tbPath, true);
                            }
                            catch
                            {
                                tbKey = null;
                            }

                            if (tbKey == null)
                            {
                                SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + ": VS Toolbox value does not exist on path " + tbPath + ". Trying next path...");

                                switch (vsVersion)
                                {
                                    case "VS2005":
                                        tbPath = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\8.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                        break;

                                    case "VS2008":
                                        tbPath = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\9.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                        break;

                                    case "VS2010":
                                        tbPath = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\10.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                        break;

                                    case "VS2012":
                                        tbPath = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\11.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                        break;

                                    case "VS2013":
                                        tbPath = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\12.0\Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
                                        break;
                                }

                                SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + ": Opening Toolbox value on " + tbPath);
                                // Unguarded: an exception here goes to the outer catch and stops
                                // the loop for later versions.
                                tbKey = Registry.LocalMachine.OpenSubKey(tbPath, true);
                            }

                            if (tbKey != null)
                            {
                                SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + ": Current Toolbox value on " + tbPath + " = " + tbKey.GetValue("Default Items"));

                                string value = string.Empty;

                                switch (vsVersion)
                                {
                                    case "VS2005":
                                        value = vsToolboxValues[0];
                                        break;

                                    case "VS2008":
                                        value = vsToolboxValues[1];
                                        break;

                                    case "VS2010":
                                        value = vsToolboxValues[2];
                                        break;

                                    case "VS2012":
                                        value = vsToolboxValues[3];
                                        break;

                                    case "VS2013":
                                        value = vsToolboxValues[4];
                                        break;
                                }

                                if (!string.IsNullOrEmpty(value))
                                {
                                    // Reuses the existing value's registry kind so the write keeps
                                    // its type; GetValueKind throws if 'Default Items' does not
                                    // exist, which ends the loop through the outer catch.
                                    tbKey.SetValue("Default Items", value, tbKey.GetValueKind("Default Items"));
                                    SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + ": Setting Toolbox value on " + tbPath + " to " + value);
                                }
                                else
                                {
                                    SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + ": Could not set Toolbox value on " + tbPath + ". Value is empty or null.");
                                }

                                tbKey.Close();
                            }
                            else
                            {
                                SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", vsVersion + ": Could not set Toolbox value on " + tbPath + ". Key is null.");
                            }
                        }
                        else
                            SourceCodeLog.LogMsg("RestoreVSToolboxRegistry", vsVersion + " not is installed. Skip restoration of the VS Toolbox value.");
                    }
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", "Exception occurred during an attempt to restore VS Toolbox values: " + ex.Message);
                SourceCodeLog.LogMsg("PreserveVSToolboxRegistry", "If your Visual Studio toolbox does not get reset properly, you can do so manually within Visual Studio.");
            }
        }

        /// <summary>
        /// Copies the selected components into a new list and passes them to the two-argument
        /// install overload; BackupDesktopIcon runs only after that call returns normally.
        /// </summary>
        public void install(InstallerWorker instWkr)
        {
            List<SC_Component> components = new List<SC_Component>();
            foreach (SC_Component component in Global.ProductConfig.GetSelectedComponents())
            {
                components.Add(component); 
            }
            install(instWkr, components);
            BackupDesktopIcon();
        }
    }
}
