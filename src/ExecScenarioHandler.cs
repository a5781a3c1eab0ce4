/*
 * Picks the setup scenario at startup and then either opens the main window or prepares a silent
 * command-line run. ShowMainForm first compares this build's version with the installed product
 * and works out whether an upgrade, a patch or a repair applies, adjusting component selections as
 * it goes. With arguments it loads variables from the data file and the database and routes the
 * command through the static CommandSwitch helpers, which set console text, the command and
 * execution paths. Without arguments it chooses maintenance, upgrade, patch or a fresh install
 * itself. State is shared through the static Global, Global_Setup and Config objects and
 * Global.ScenarioHandler, so initialize, LoadXmlFileVariables and showMainForm run in the order
 * ShowMainForm calls them; RunUnattended chains an installer worker into a configuration worker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Net.Mail;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Files;
using Release = SourceCode.Install.Release;

namespace SourceCode.SetupManager
{
    /// <summary>
    /// Holds the chosen start screen, the execution path and the parsed command line. ShowMainForm
    /// writes the fields through this instance, while several helpers read and write through
    /// Global.ScenarioHandler instead. The two sets of values therefore agree only when
    /// Global.ScenarioHandler is this same object.
    /// </summary>
    public class ExecScenarioHandler
    {
        /// <summary>
        /// Installer worker created by RunUnattended. Keeping it in a field keeps its event
        /// subscriptions tied to this handler for the length of the run.
        /// </summary>
        private InstallerWorker _worker;
        /// <summary>
        /// Configuration worker, created only when the installer worker raises its finished event.
        /// </summary>
        private ConfigurationWorker _cfgworker;
        /// <summary>
        /// Screen the main form should start on. ShowMainForm sets it before calling showMainForm,
        /// and some branches leave it at whatever value it already had.
        /// </summary>
        private MainUIStartPaths _mainUIStartPath;
        /// <summary>
        /// Stage the workers run (install, configure, remove, upgrade, patch). The property setter
        /// traces every change, but direct writes to this field inside ShowMainForm are not traced.
        /// </summary>
        private ExecutionPaths _executionPath;
        /// <summary>
        /// Parsed command line. It stays null when the program starts with no arguments, and
        /// ShowMainForm uses that null to take the interactive decision path.
        /// </summary>
        private ApplicationArgs _appArgs;

        public MainUIStartPaths MainUIStartPath
        {
            get { return _mainUIStartPath; }
            set { _mainUIStartPath = value; }
        }

        public ExecutionPaths ExecutionPath
        {
            get { return _executionPath; }
            set
            {
                // Logs the old and new path on each assignment through the property, which makes
                // route changes made by the command helpers visible in the trace.
                SC_Trace.Write("ExecutionPaths changed from: {0} to {1}", _executionPath, value);
                _executionPath = value;
            }
        }

        public ApplicationArgs AppArgs
        {
            get { return _appArgs; }
            set { _appArgs = value; }
        }

        /// <summary>
        /// An empty argument array leaves AppArgs null, which selects the no-arguments branch of
        /// ShowMainForm. sArgs itself must not be null because its Length is read.
        /// </summary>
        public ExecScenarioHandler(string[] sArgs)
        {
            if (sArgs.Length > 0)
            {
                _appArgs = new ApplicationArgs(sArgs);
            }
        }

        /// <summary>
        /// Returns the host server connection string stored in a data file, or an empty string when
        /// the file does not exist or has no such entry. Malformed XML throws from LoadXml.
        /// LoadInstallationVariables calls this before the database lookup so the database can be
        /// queried before the rest of the file is applied.
        /// </summary>
        public string GetConnectionString(string sDataFile)
        {
            string connection = string.Empty;
            if (File.Exists(sDataFile))
            {
                // The whole file is read into a string before parsing. A file removed between the
                // Exists check and this read throws here.
                string data = new StreamReader(sDataFile).ReadToEnd();
                XmlDocument xmlData = new XmlDocument();
                // With a null resolver, LoadXml does not fetch external DTDs or entities while
                // parsing the data file.
                xmlData.XmlResolver = null;
                xmlData.LoadXml(data);

                // Only the first add element under VARIABLES whose key is
                // [HOSTSERVERCONNECTIONSTRING] is used, and its inner text is the result. For
                // example, an element with that key and text "server=db1" returns "server=db1".
                // The XPath selects elements only, so the cast holds.
                XmlElement hostServerNode = (XmlElement)xmlData.DocumentElement.SelectSingleNode("VARIABLES/add[@key='[HOSTSERVERCONNECTIONSTRING]']");
                if (hostServerNode != null)
                    connection = hostServerNode.InnerText;
            }

            return connection;
        }

        /// <summary>
        /// Applies a silent-install data file to global state in four steps: component selection,
        /// then every VARIABLES/add entry through Config.SetVariable, then the install directory
        /// (not on upgrades), then a fresh read of the exe parameters. A missing file makes the
        /// whole method a no-op. AppArgs must be set because its Command is read. Outside upgrades
        /// the file must contain a COMPONENTS element, since enumerating a null node throws.
        /// </summary>
        public void LoadXmlFileVariables(String inputXml)
        {
            if (File.Exists(inputXml))
            {
                // parse the config file for the user data that is required
                string data = new StreamReader(inputXml).ReadToEnd();
                XmlDocument xmlData = new XmlDocument();
                xmlData.XmlResolver = null;
                xmlData.LoadXml(data);

                SC_Trace.Write("Load variables from: {0}", inputXml);

                SC_Component myComp;
                // For an upgrade the COMPONENTS section of the file is ignored. Each component
                // stays selected only if it is already installed and can still be installed, and
                // the remove and repair flags are cleared so the upgrade is not treated as either.
                if (AppArgs.Command == CommandSwitch.Upgrade)
                {
                    Global.bRemove = false;
                    Global_Setup.bRepair = false;
                    foreach (SC_Component comp in Global.ProductConfig.Components)
                    {
                        if ((comp.ComponentInstalled == true) && (comp.CanInstall == true))
                        {
                            comp.ComponentSelected = true;
                        }
                        else
                        {
                            comp.ComponentSelected = false;
                        }
                    }
                }
                else
                {
                    // Turn off all components selected by default
                    foreach (SC_Component comp in Global.ProductConfig.Components)
                    {
                        // Every selection is cleared first so that only the components named in
                        // the file end up selected.
                        comp.ComponentSelected = false;
                    }

                    // Parse the xml for the components that have been selected
                    foreach (XmlNode node in xmlData.DocumentElement.SelectSingleNode("COMPONENTS"))
                    {
                        // Each child element's name under COMPONENTS is treated as a component
                        // name. A component that can neither be installed nor is already installed
                        // throws, the catch below wraps it as "Error parsing data file", and that
                        // single entry aborts the entire load.
                        try
                        {
                            myComp = Global.ProductConfig.GetComponent(node.Name);
                            if (myComp.CanInstall || myComp.ComponentInstalled)
                            {
                                myComp.ComponentSelected = true;
                            }
                            else
                            {
                                throw new Exception(node.Name + " does not meet the prerequsites");
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Error parsing data file", ex);
                        }
                    }
                }

                // Set all the variables
                try
                {
                    // The connection string is applied before the general loop, as the comment
                    // below explains, so that later variable loading uses it. A failure here is
                    // only traced and loading carries on.
                    SC_Trace.Write("Load [HOSTSERVERCONNECTIONSTRING] variable first if it exists ");
                    // load HOSTSERVERCONNECTIONSTRING first otherwise variables are loaded from the k2host master table instead
                    XmlNode connString = xmlData.DocumentElement.SelectSingleNode("VARIABLES/add[@key='[HOSTSERVERCONNECTIONSTRING]']");
                    if (connString != null)
                    {
                        SC_Trace.Write("Found [HOSTSERVERCONNECTIONSTRING]");
                        Config.SetVariable("[HOSTSERVERCONNECTIONSTRING]", connString.InnerText);
                    }
                    else
                    {
                        SC_Trace.Write("No [HOSTSERVERCONNECTIONSTRING] variable found");
                    }
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Could not load [HOSTSERVERCONNECTIONSTRING] variable: {0}", ex.ToString());
                }

                // Every add element under VARIABLES is applied in document order, including the
                // connection string set above. When a key appears twice, the later entry
                // overwrites the earlier one.
                foreach (XmlElement node in xmlData.DocumentElement.SelectNodes("VARIABLES/add"))
                {
                    string sKey = node.GetAttribute("key");
                    string sVal = string.Empty;

                    // A key starting with [XML_ stores the element's inner text as a raw value
                    // with the extra SetVariable flags. It skips the value attribute, the quote
                    // handling and the special-key switches below.
                    if (sKey.StartsWith("[XML_"))//if the variable needs to be saved as a raw xml variable
                    {
                        sVal = node.InnerText;
                        Config.SetVariable(sKey, sVal, true, false);
                        continue;
                    }

                    try
                    {
                        // GetAttribute returns an empty string when the attribute is absent, so an
                        // entry without a value attribute falls through to the inner-text handling
                        // below.
                        sVal = node.GetAttribute("value");
                    }
                    catch { sVal = string.Empty; }

                    /*
                     * gotta make sure to keep our whitespace
                     * I am making the assumption that the InnerXml will just return "" 
                     * when there is no content in the element
                    */
                    if (string.IsNullOrEmpty(sVal))
                    {
                        // When there is no value attribute, the element's inner text is used, or
                        // its inner XML when the text is empty, with each literal &quot; turned
                        // into a double quote. For example, inner text a&quot;b becomes a"b.
                        // Whitespace is kept as written.
                        try
                        {
                            if (!string.IsNullOrEmpty(node.InnerText))
                            {
                                sVal = node.InnerText.Replace("&quot;", "\"");
                            }
                            else
                            {
                                sVal = node.InnerXml.Replace("&quot;", "\"");
                            }
                        }
                        catch { sVal = string.Empty; }
                    }

                    // [USRMGRTYPE] also sets the global user manager type and an [INST_Label]
                    // variable, but only on a machine that is not joined to a domain. Values other
                    // than the three listed leave Global.UType unchanged. The raw value is still
                    // stored under its own key further down.
                    if (sKey == "[USRMGRTYPE]")
                    {
                        // If not in the domain: if local or Group the usertype should be set to local or group.
                        if (!Network.IsInDomain())
                        {
                            switch (sVal)
                            {
                                case "UMTYPE_SQLUM":
                                    Global.UType = Network.UserManagerType.SQL;
                                    Config.SetVariable("[INST_Label]", "K2SQL");
                                    break;
                                case "UMTYPE_ADUM":
                                    Global.UType = Network.UserManagerType.Native;
                                    Config.SetVariable("[INST_Label]", "K2");
                                    break;
                                case "UMTYPE_NONE":
                                    Global.UType = Network.UserManagerType.Local;
                                    Config.SetVariable("[INST_Label]", "K2");
                                    break;
                                default:
                                    break;
                            }
                        }
                        SC_Trace.Write("UType: {0}", Global.UType.ToString());
                    }

                    // [SETSPN] and [SETSITESPN] also drive global flags, with an empty value read
                    // as false. Any other text besides true or false, in any casing, makes
                    // bool.Parse throw, which ends the load with that exception.
                    switch (sKey)
                    {
                        case "[SETSPN]":
                            if (string.IsNullOrEmpty(sVal)) { sVal = "false"; }
                            Global.bSetSPN = bool.Parse(sVal);
                            break;
                        case "[SETSITESPN]":
                            if (string.IsNullOrEmpty(sVal)) { sVal = "false"; }
                            Global.bSetSiteSPN = bool.Parse(sVal);
                            break;
                        default:
                            Config.SetVariable(sKey, sVal);
                            break;
                    }

                    // Every key reaches Config here, including the two flag keys, so their text
                    // stays readable through Config.GetVariable.
                    Config.SetVariable(sKey, sVal);
                }

                //if we are upgrading I would like to keep all the settings the same so I don't override the InstallDir
                if (AppArgs.Command != CommandSwitch.Upgrade)
                {
                    // Outside upgrades, DefaultPath and InstallDir both take the current
                    // [INSTALLDIR] value, whether it came from this file or was set earlier.
                    // Upgrades keep the existing install directory.
                    Global.ProductConfig.DefaultPath = Config.GetVariable("[INSTALLDIR]");
                    Global.ProductConfig.InstallDir = Global.ProductConfig.DefaultPath;
                }

                // setup the variables specified in the config xml
                try
                {
                    // Exe parameters are read again now that the file's variables are in place. A
                    // failure is rethrown wrapped, so the caller sees both messages.
                    Config.GetExeParams();
                }
                catch (Exception ex)
                {
                    throw new Exception("Error in Config.GetExeParams():", ex);
                }
            }
        }

        /// <summary>
        /// Marks the run as silent and starts an installer worker. The worker's finished handler
        /// then starts a configuration worker, and that worker's finished handler sends the
        /// notifications. The worker is constructed with Global.ScenarioHandler's current
        /// ExecutionPath, but EexecPath is then forced to Install. DoWork(false) is called on the
        /// current thread.
        /// </summary>
        public void RunUnattended()
        {
            Global.bSilentInstall = true;

            // Setup new InstallerWorker so we can use that passthrough on configurationworker
            _worker = new InstallerWorker(Global.ScenarioHandler.ExecutionPath);
            _worker.ComponentProcessingStarted += _worker_ComponentProcessingStarted;
            _worker.ComponentProcessingFinished += _worker_ComponentProcessingFinished;
            _worker.TotalProgressUpdateEvent += _worker_TotalProgressUpdateEvent;
            _worker.TotalProgressSetEvent += _worker_TotalProgressSetEvent;
            _worker.UpdateComponentProgressEvent += _worker_UpdateComponentProgressEvent;
            _worker.ProgressMessageUpdateEvent += _worker_ProgressMessageUpdateEvent;
            _worker.HeaderUpdateEvent += _worker_HeaderUpdateEvent;
            // The running-processes callback is assigned rather than subscribed, and its empty
            // body means those messages are simply dropped in an unattended run.
            _worker.RunningProcsDelegate = RunningProcsDelegate;
            _worker.WorkerProcessFinishedEvent += _worker_WorkerProcessFinishedEvent;
            _worker.EexecPath = ExecutionPaths.Install;
            _worker.DoWork(false);
        }

        /// <summary>
        /// Empty handlers exist only so the workers have subscribers. An unattended run shows no
        /// progress, headers or per-component state.
        /// </summary>
        public void RunningProcsDelegate(string sMessage) { }

        void _worker_HeaderUpdateEvent(string message) { }

        void _worker_ProgressMessageUpdateEvent(string message) { }

        void _worker_UpdateComponentProgressEvent(int iProg, int iTotal, int iTick) { }

        void _worker_TotalProgressSetEvent(int max) { }

        void _worker_TotalProgressUpdateEvent(ProgressUpdateEventHandlerArgs args) { }

        void _worker_ComponentProcessingFinished(ComponentEventHandlerArgs args) { }

        void _worker_ComponentProcessingStarted(ComponentEventHandlerArgs args) { }

        /// <summary>
        /// Second stage of RunUnattended. Once installation finishes, a configuration worker is
        /// built with the current ExecutionPath, reuses the same empty progress handlers and is
        /// started with DoWork(false).
        /// </summary>
        void _worker_WorkerProcessFinishedEvent()
        {
            _cfgworker = new ConfigurationWorker(Global.ScenarioHandler.ExecutionPath);

            _cfgworker.ComponentProcessingStarted += _cfgworker_ComponentProcessingStarted;
            _cfgworker.ComponentProcessingFinished += _cfgworker_ComponentProcessingFinished;
            _cfgworker.AddComponentEvent += _cfgworker_AddComponentEvent;
            _cfgworker.WorkerProcessFinishedEvent += _cfgworker_WorkerProcessFinishedEvent;
            _cfgworker.UpdateComponentProgressEvent += _worker_UpdateComponentProgressEvent;
            _cfgworker.TotalProgressSetEvent += _worker_TotalProgressSetEvent;
            _cfgworker.TotalProgressUpdateEvent += _worker_TotalProgressUpdateEvent;
            _cfgworker.ProgressMessageUpdateEvent += _worker_ProgressMessageUpdateEvent;

            _cfgworker.WorkerProcessFinishedEvent += _cfgworker_WorkerProcessFinishedEvent;

            _cfgworker.DoWork(false);
        }

        /// <summary>
        /// End-of-run notification. A message box and/or an email, each switched on by a product
        /// setting, report completion and name the log file.
        /// </summary>
        void _cfgworker_WorkerProcessFinishedEvent()
        {
            if (Global.ProductConfig.MessageboxNotification)
            {
                MessageBox.Show("Install complete. Log: \"" + SourceCodeLog.LogFileName + "\"");
            }

            if (Global.ProductConfig.EmailNotification)
            {
                // Addresses are split on semicolons with empty pieces dropped. For example,
                // "one;;two;" yields two recipients, and an empty setting yields none.
                string[] emailadresses = Global.ProductConfig.EmailAddresses.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                sendMail(emailadresses, "Install complete. Log: \"" + SourceCodeLog.LogFileName + "\"");
            }

            if (Global.ProductConfig.MessageboxNotification)
            {
                MessageBox.Show("Install complete. Log: \"" + SourceCodeLog.LogFileName + "\"");
            }
        }

        /// <summary>
        /// Empty configuration-worker handlers. Added components and per-component start or finish
        /// events are ignored during an unattended run.
        /// </summary>
        void _cfgworker_AddComponentEvent(string sName, string sValue, int iRef) { }

        void _cfgworker_ComponentProcessingFinished(ConfigComponentEventHandlerArgs args) { }

        void _cfgworker_ComponentProcessingStarted(ConfigComponentEventHandlerArgs args) { }

        /// <summary>
        /// Sends a plain message synchronously. The sender's local part is "Install" and its host
        /// part is the machine name, a dot and the user's domain name. Each entry is added to To,
        /// where a malformed address makes Add throw FormatException. Send errors propagate to the
        /// worker's finished event.
        /// </summary>
        void sendMail(string[] sEmail, string sMessage)
        {
            MailMessage mailmessage = new MailMessage();
            mailmessage.From = new MailAddress("Install@" + Environment.MachineName + "." + Environment.UserDomainName);
            foreach (string s in sEmail)
            {
                mailmessage.To.Add(s);
            }
            mailmessage.Subject = "Installation";
            mailmessage.Body = sMessage;

            // Only the host name is given, so SmtpClient uses its default port and settings for
            // that server.
            SmtpClient client = new SmtpClient(Global.ProductConfig.MailServer);
            client.Send(mailmessage);
        }

        /// <summary>
        /// Returns the licensing machine key that SC_Licensing derives for the given host path. The
        /// GenerateMachineKey switch calls this with the value of the Path switch.
        /// </summary>
        public string GenerateMachineKey(string sHostPath)
        {
            string sMachineKey = new SC_Licensing(sHostPath).MachineKey;
            return sMachineKey;
        }

        /// <summary>
        /// Loads variables in override order. Database values come first, but only when requested
        /// and when the data file holds a connection string. The data file follows and overrides
        /// them, and machine-specific variables are applied last. GenerateSilentXML passes false,
        /// so no database is read for it.
        /// </summary>
        private void LoadInstallationVariables(bool GetDBVariables)
        {
            //look up the installation
            if (GetDBVariables)
            {
                // Reads through Global.ScenarioHandler rather than this. AppArgs is non-null on
                // every call shown because only the argument branch of ShowMainForm calls this
                // method.
                string connection = Global.ScenarioHandler.GetConnectionString(Global.ScenarioHandler.AppArgs.DataFile);
                // look up database settings
                if (!string.IsNullOrEmpty(connection))
                {
                    Config.GetVarsFromDb(connection);
                }
            }

            // process the user data titled with the config file also look for variables not stored in the k2 db and override 
            //  the variable from the k2:
            Global.ScenarioHandler.LoadXmlFileVariables(Global.ScenarioHandler.AppArgs.DataFile);

            Config.setMachineSpecificVariables();
        }

        /// <summary>
        /// This function is called from Program.Main() and decides is nature
        /// </summary>
        public void ShowMainForm()
        {
            SC_Trace.WriteIndent("Starting ExecScenarioHandler ShowMainForm");
            SC_Trace.Write("Starting ExecScenarioHandler.FixMachineConfig()");
            // If FixMachineConfig removed an empty section and launched a new instance, this
            // instance requests application exit and returns without showing any UI.
            if (FixMachineConfig())
            {
                SC_Trace.WriteUnindent("Exiting application...");
                Application.Exit();
                return;
            }
            SC_Trace.Write("Done ExecScenarioHandler.FixMachineConfig()");

            string installedVs = Global.ProductConfig.InstalledVersion;
            string thisVs = Global.ProductConfig.Version;

            SC_Trace.Write("installedVs: {0}", installedVs);
            SC_Trace.Write("thisVs: {0}", thisVs);

            // compareResult is read as 1 when this build is newer than the installed one, 0 when
            // they match and -1 otherwise, as the comments further down state. It is refined by
            // the checks that follow.
            int compareResult = Global.CheckVersion(thisVs, installedVs);

            bool bPatch = false;
            bool bUpgrade = false;
            // A repair is signalled when a deployment-level component is older than the product
            // even though the base versions match.
            bool bRepair = false;//set this if there is a deployment msi installed instead of the base product installer

            if (Global.ProductConfig.ProductInstalled)
            {
                // A build that looks older is compared again against a base MSI version. The
                // CONFIGURATION component's base version is used when that component is installed.
                // Otherwise the first installed component whose base version differs from this
                // build is used. If no component qualifies, compareResult stays -1.
                if (compareResult == -1)
                {
                    if (Global.ProductConfig.GetComponent("CONFIGURATION").ComponentInstalled)
                    {
                        //the base installer has preference
                        compareResult = Global.CheckVersion(thisVs, InstallChecker.GetBaseMsiVersion(Global.ProductConfig.GetComponent("CONFIGURATION").Guid));
                    }
                    else
                    {
                        //otherwise find any msi that does not equal the base version and set up accordingly
                        foreach (var component in Global.ProductConfig.Components)
                        {
                            if (Global.CheckVersion(thisVs, InstallChecker.GetBaseMsiVersion(component.Guid)) != 0 &&
                                component.ComponentInstalled)
                            {
                                compareResult = Global.CheckVersion(thisVs, InstallChecker.GetBaseMsiVersion(component.Guid));
                                break;
                            }
                        }
                    }
                }
            }

            //check for repair
            if (Global.ProductConfig.ProductInstalled)
            {
                // An installed Deployment component whose installed version is below the product
                // version, while compareResult is 0, turns the run into a repair. compareResult
                // becomes 1 and bRepair becomes true, so the newer-build branch runs but an
                // upgrade is never chosen.
                foreach (SC_Component comp in Global.ProductConfig.Components)
                {
                    if (comp.ComponentInstalled
                        && comp.CustomType == CustomInstallLevel.Deployment
                        && compareResult == 0
                        && Global.CheckVersion(InstallChecker.GetInstallVersionByGUID(comp.Guid), Global.ProductConfig.Version) < 0)
                    {
                        compareResult = 1;
                        bRepair = true;
                    }
                }
            }

            // For a newer build every component is classified. Patchable installed components are
            // selected and set bPatch. Any other component is selected only if it can install, is
            // not installed and its MSI file exists on disk.
            if (Global.ProductConfig.ProductInstalled && compareResult == 1) //this version is newer than the installed version
            {
                foreach (SC_Component comp in Global.ProductConfig.Components)
                {
                    bool bPatchSelected = false;
                    if (comp.ComponentInstalled || InstallChecker.IsProductInstalledByGUID(comp.Guid))
                    {
                        // Patching needs pending updates, a setup type without Maintenance, and
                        // either a known custom level or an installed version below the product
                        // version.
                        if (comp.Updates.Count > 0 && !UIDecisionMaker.AinB(SetupTypes.Maintenance, comp.SetupType) && //Maintenance check was added for HF5
                            (comp.CustomType != CustomInstallLevel.Unknown || Global.CheckVersion(InstallChecker.GetInstallVersionByGUID(comp.CurrentInstalledGUID), Global.ProductConfig.Version) < 0))//Add the condition to only patch when installed version is less than the base version to avoid HF4.1 msi show up for base
                        {
                            bPatch = true;
                            comp.ComponentSelected = true;
                            bPatchSelected = true;
                        }
                    }

                    if (!bPatchSelected)
                    {
                        if (comp.CanInstall && !comp.ComponentInstalled && File.Exists(comp.Msi))
                        {
                            comp.ComponentSelected = true;
                        }
                        else
                        {
                            comp.ComponentSelected = false;
                        }
                    }

                    // These values are traced and also feed the upgrade test below. notUnknown
                    // relies on CustomType's numeric value being above zero.
                    bool fileExists = File.Exists(comp.Msi);
                    bool msiVersion = Global.CheckVersion(comp.MsiVersion, comp.CurrentInstalledVersion) > 0;
                    bool notMandatory = !UIDecisionMaker.AinB(SetupTypes.Maintenance, comp.SetupType);
                    bool notUnknown = comp.CustomType > 0;
                    bool upgradeItems = Global.ProductConfig.UpgradeItems.Count > 0;
                    bool guidVersion = Global.CheckVersion(InstallChecker.GetInstallVersionByGUID(comp.CurrentInstalledGUID), Global.ProductConfig.Version) < 0;

                    SC_Trace.Write("co.Name: {0}", comp.Name);
                    SC_Trace.Write("fileExists: {0}", fileExists);
                    SC_Trace.Write("msiVersion: {0}", msiVersion);
                    SC_Trace.Write("notMandatory: {0}", notMandatory);
                    SC_Trace.Write("notUnknown: {0}", notUnknown);
                    SC_Trace.Write("upgradeItems: {0}", upgradeItems);
                    SC_Trace.Write("guidVersion: {0}", guidVersion);

                    // Upgrade is allowed when an installed component has its MSI file and either
                    // the MSI is newer than what is installed (with upgrade items defined and a
                    // known, non-Maintenance level) or the version installed under its current
                    // GUID is below the product version.
                    if (comp.ComponentInstalled && File.Exists(comp.Msi) && ((msiVersion && notMandatory && notUnknown && upgradeItems) || guidVersion))
                    {
                        bUpgrade = true;
                    }
                    else if (comp.ComponentInstalled && !File.Exists(comp.Msi) && !bRepair)
                    {
                        //If there is no upgrade MSI, then we are not allowing for an upgrade.
                        //The exception is the Help MSI, as we just update the current component (since we know the guid)
                        var bHelp = false;
                        // An installed component whose MSI is missing blocks the upgrade outside a
                        // repair. bUpgrade is cleared and the loop stops. HELP components are the
                        // exception: they are marked unselected and not installed, and the loop
                        // continues. For example, component A with an upgradable MSI followed by
                        // component B, installed but with no MSI, leaves bUpgrade false.
                        if (comp.ComponentType.Equals("HELP", StringComparison.OrdinalIgnoreCase))
                        {
                            bHelp = true;
                            comp.ComponentSelected = false;
                            comp.ComponentInstalled = false;
                        }
                        else
                        {
                            bUpgrade = false;
                            SC_Trace.Write("Do not allow upgrade");
                        }

                        // In that case bPatch is also cleared when the component has no updates or
                        // its installed version is below the MSI version.
                        if (comp.Updates.Count == 0 || Global.CheckVersion(InstallChecker.GetInstallVersionByGUID(comp.CurrentInstalledGUID), comp.MsiVersion) < 0)
                        {
                            bPatch = false; 
                        }

                        if (!bHelp)
                            break;
                    }
                }
            }

            // A parsed command line selects the argument branch. A null AppArgs goes to the
            // interactive decision engine at the end of the method.
            if (_appArgs != null)
            {
                // With a Custom install type the command switch is handled without the normal
                // wizard, and bSilentInstall is set. With any other install type the main form
                // opens with routes taken from the switches.
                if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Custom)
                {
                    SC_Trace.WriteIndent("Calling initialize()...");
                    initialize();
                    SC_Trace.WriteUnindent("Finished calling initialize().");

                    Global.bSilentInstall = true;

                    SC_Trace.WriteIndent("Calling Config.GetDialogs()...");
                    // Dialog sequence for the install type and UI type is built before the command
                    // runs, so every command below sees the same dialog setup.
                    Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
                    SC_Trace.WriteUnindent("Finished calling Config.GetDialogs().");

                    // Commands without a case here do nothing in this switch, and the main form is
                    // still shown afterwards.
                    switch (AppArgs.Command)
                    {
                        case CommandSwitch.Analyze:
                            {
                                // Analyze loads database and file variables but its handler is
                                // empty, so only the loading takes effect.
                                LoadInstallationVariables(true);

                                //process arguments for silent installation
                                CommandSwitchAnalyze(this);

                                break;
                            }

                        case CommandSwitch.Configure:
                            {
                                // Configuring is valid only for an installed product. Otherwise
                                // the command becomes an error with console text.
                                LoadInstallationVariables(true);

                                if (Global.ProductConfig.ProductInstalled) //configure
                                {
                                    CommandSwitchConfigure(this);
                                }
                                else //error, you're trying to configure a that is not installed yet
                                {
                                    //process arguments for silent installation
                                    CommandSwitchConfigureError(this);
                                }

                                break;
                            }

                        case CommandSwitch.GenerateMachineKey:
                            {
                                //process arguments for silent installation
                                CommandSwitchGenerateMachineKey(this);

                                break;
                            }

                        case CommandSwitch.GenerateSilentXML:
                            {
                                // Silent XML generation loads only the data file and machine
                                // variables, never the database.
                                LoadInstallationVariables(false);

                                //process arguments for silent installation
                                CommandSwitchGenerateSilentXML(this);

                                break;
                            }

                        case CommandSwitch.Help:
                            {
                                //process arguments for silent installation
                                CommandSwitchHelp(this);

                                break;
                            }

                        case CommandSwitch.Install:
                            {
                                LoadInstallationVariables(true);

                                // Need to check if the License is valid for each subscription license file
                                if (Config.GetVariable("[LICENSETYPE]") == "SUBSCRIPTION" && !SC_Licensing.ValidNumberOfSubscriptionLicenses(
                                        Global.SubscriptionLicenseLimit, Global.LicenseFolderPath, Global.sProductType,
                                        Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]")))
                                {
                                    Global.MsgBox(null, Global.Language.GetVariable("LIC_SUBSCRIPTION_INVALID_CAPTION"),
                                        Global.Language.GetVariable("LIC_SUBSCRIPTION_INVALID"), MessageBoxButtons.OK);
                                    // Returning here skips showMainForm and the closing trace
                                    // unindent at the end of the method.
                                    return;
                                }

                                // Installing over an existing product becomes an error. A fresh
                                // install still goes through the disk-space check in
                                // CommandSwitchInstall.
                                if (Global.ProductConfig.ProductInstalled) //error, you're trying to install a product that is already installed
                                {
                                    //process arguments for silent installation
                                    CommandSwitchInstallError(this);
                                }
                                else
                                {
                                    //process arguments for silent installation
                                    CommandSwitchInstall(this);
                                }

                                break;
                            }

                        case CommandSwitch.Remove:
                            {
                                LoadInstallationVariables(true);

                                if (Global.ProductConfig.ProductInstalled) //remove
                                {
                                    //process arguments for silent installation
                                    CommandSwitchRemove(this);
                                }
                                else //error, you're trying to remove a product that is not installed yet
                                {
                                    //process arguments for silent installation
                                    CommandSwitchRemoveError(this);
                                }

                                break;
                            }

                        case CommandSwitch.Upgrade:
                            {
                                LoadInstallationVariables(true);

                                if (Global.ProductConfig.ProductInstalled) //upgrade
                                {
                                    // A result still at -1 is recomputed against the CONFIGURATION
                                    // component's base MSI version before the cases below.
                                    if (compareResult == -1) //cycle check to make sure we got/found a valid order
                                        compareResult = Global.CheckVersion(thisVs, InstallChecker.GetBaseMsiVersion(Global.ProductConfig.GetComponent("CONFIGURATION").Guid));

                                    // 0 and -1 produce error output, while 1 selects upgrade or
                                    // patch routing. If neither bUpgrade (outside a repair) nor
                                    // bPatch holds, nothing is set here and the InstallRoute test
                                    // below decides the outcome.
                                    switch (compareResult)
                                    {
                                        case 0: //upgrade with same version
                                            {
                                                CommandSwitchUpgradeError(this);
                                                break;
                                            }

                                        case 1: //upgrade with newer version
                                            {
                                                if (bUpgrade && !bRepair)
                                                {
                                                    _mainUIStartPath = MainUIStartPaths.Upgrade;
                                                    _executionPath = ExecutionPaths.Upgrade;
                                                    Global.ProductConfig.InstallRoute = SC_Product.INSTALLTYPE.InPlace;
                                                    Global.bPatchInstaller = false;
                                                    Global_Setup.bAlowUpdate = true;
                                                }
                                                else if (bPatch)
                                                {
                                                    _executionPath = ExecutionPaths.Patch;
                                                    _mainUIStartPath = MainUIStartPaths.Patch;
                                                    Global.ProductConfig.InstallRoute = SC_Product.INSTALLTYPE.Patch;
                                                    Global.bPatchInstaller = true;
                                                    Global_Setup.bAlowUpdate = false;
                                                }

                                                break;
                                            }

                                        case -1: //upgrade with older version
                                            {
                                                CommandSwitchUpgradeOldVersionError(this);
                                                break;
                                            }
                                    }

                                    // Checks whether the product type matching the license flags
                                    // is installed, according to the release data referenced here.
                                    // Only the first matching flag, in the order shown, is
                                    // checked.
                                    var bAlreadyInstalled = false;

                                    if (Global.ProductConfig.BlackpearlLicense)
                                    {
                                        bAlreadyInstalled = Release.VersionData.K2_469.Products[Release.ProductType.BlackPearl]
                                            .Installed(Release.VersionData.K2_469.InstallStateCheck);

                                        SC_Trace.Write("469 bp: {0}", bAlreadyInstalled);
                                    }
                                    else if (Global.ProductConfig.SmartFormsLicense && Global.ProductConfig.Name != "K2 Control Pack")
                                    {
                                        bAlreadyInstalled = Release.VersionData.K2_469.Products[Release.ProductType.SmartForms]
                                            .Installed(Release.VersionData.K2_469.InstallStateCheck);

                                        SC_Trace.Write("469 sf: {0}", bAlreadyInstalled);
                                    }
                                    else if (Global.ProductConfig.Name == "K2 Control Pack")
                                    {
                                        bAlreadyInstalled = Release.VersionData.K2_469.Products[Release.ProductType.ControlPack]
                                            .Installed(Release.VersionData.K2_469.InstallStateCheck);

                                        SC_Trace.Write("469 cp: {0}", bAlreadyInstalled);
                                    }
                                    else if (Global.ProductConfig.SP2013License)
                                    {
                                        bAlreadyInstalled = Release.VersionData.K2_469.Products[Release.ProductType.SharePoint]
                                            .Installed(Release.VersionData.K2_469.InstallStateCheck);

                                        SC_Trace.Write("469 sp: {0}", bAlreadyInstalled);
                                    }

                                    // Matching is a case-insensitive prefix match on the raw
                                    // arguments, so "/UPGRADE:x" counts. With /upgrade but no
                                    // /noui and an existing installation from that release, the
                                    // command becomes ShowError with help text, and break leaves
                                    // the outer switch before CommandSwitchUpgrade can run.
                                    if (Program.InputArgs.Any(arg => arg.ToLower().StartsWith("/upgrade")))
                                    {
                                        if (!Program.InputArgs.Any(arg => arg.ToLower().StartsWith("/noui")))
                                        {
                                            if (bAlreadyInstalled)
                                            {
                                                Global.ScenarioHandler.AppArgs.Command = CommandSwitch.ShowError;
                                                Global.sConsoleText = Global.GetString("COMMANDLINE_PATCHING_INVALIDARGS")
                                                                      + Environment.NewLine + Environment.NewLine +
                                                                      Global.GetString("COMMANDLINE_FIRST")
                                                                      + Environment.NewLine + Environment.NewLine +
                                                                      Global.GetString("COMMANDLINE_HELP_EXAMPLES")
                                                                      + Environment.NewLine + Environment.NewLine +
                                                                      Global.GetString("COMMANDLINE_HELP_OPTIONS");

                                                break;
                                            }
                                        }
                                    }

                                    // Only the InPlace or Patch route continues as an upgrade. Any
                                    // other route reports the upgrade error, which can replace
                                    // console text already set by the cases above.
                                    if (Global.ProductConfig.InstallRoute == SC_Product.INSTALLTYPE.InPlace || Global.ProductConfig.InstallRoute == SC_Product.INSTALLTYPE.Patch)
                                    {
                                        SC_Trace.Write("Update.");
                                        CommandSwitchUpgrade(this);
                                    }
                                    else //process arguments for silent installation
                                    {
                                        CommandSwitchUpgradeError(this);
                                    }
                                }
                                else //error, you're trying to upgrade a product that is not installed yet
                                {
                                    // Upgrading a product that is not installed becomes an error
                                    // with its own console message.
                                    CommandSwitchNotInstalledError(this);
                                }
                                break;
                            }
                    }
                }
                else
                {
                    // Non-Custom install types with arguments still show the interactive UI. The
                    // route and UI type depend on whether the product is already installed.
                    Global.bSilentInstall = false;

                    _mainUIStartPath = MainUIStartPaths.Install;
                    _executionPath = ExecutionPaths.Install;

                    if (Global.ProductConfig.ProductInstalled)
                    {
                        Global.ProductConfig.UItype = UITYPE.Custom;
                        Global.ProductConfig.InstallRoute = SC_Product.INSTALLTYPE.Maintenance;
                    }
                    else
                    {
                        Global.ProductConfig.UItype = UITYPE.Standard;
                        Global.ProductConfig.InstallRoute = SC_Product.INSTALLTYPE.Typical;
                    }

                    // An explicit Limited or Full switch overrides the route picked above. Limited
                    // is checked first, so it wins when both switches are given.
                    if (Global.ScenarioHandler.AppArgs.Switches.ContainsKey(AdditionalSwitch.Limited))
                    {
                        Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.LimitedUi;
                        Global.ProductConfig.InstallRoute = SC_Product.INSTALLTYPE.LimitedUi;
                    }
                    else if (Global.ScenarioHandler.AppArgs.Switches.ContainsKey(AdditionalSwitch.Full))
                    {
                        Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.Typical;
                        Global.ProductConfig.InstallRoute = SC_Product.INSTALLTYPE.Typical;
                    }

                    // Run the configuration piece to initialize this decison engine
                    SC_Trace.WriteIndent("Calling initialize()...");
                    // Initialization runs before the data file is applied, so the file's values
                    // override those loaded from exe parameters and the database.
                    initialize();
                    SC_Trace.WriteUnindent("Finished calling initialize().");

                    //handle the xml in _appArgs
                    LoadXmlFileVariables(_appArgs.DataFile);

                    // The command picks the execution path. Commands not listed keep the Install
                    // path set above, and a LimitedUI command also forces the LimitedUi route.
                    if (Global.ScenarioHandler.AppArgs.Command == CommandSwitch.ComponentConfigure)
                    {
                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Configure;
                    }
                    else if (Global.ScenarioHandler.AppArgs.Command == CommandSwitch.LimitedUI)
                    {
                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Configure;
                        Global.ProductConfig.InstallRoute = SC_Product.INSTALLTYPE.LimitedUi;
                    }
                    else if (Global.ScenarioHandler.AppArgs.Command == CommandSwitch.Configure)
                    {
                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Configure;
                    }
                    else if (Global.ScenarioHandler.AppArgs.Command == CommandSwitch.Install)
                    {
                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Install;
                    }
                    else if (Global.ScenarioHandler.AppArgs.Command == CommandSwitch.Remove)
                    {
                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Remove;
                    }
                    else if (Global.ScenarioHandler.AppArgs.Command == CommandSwitch.Help)
                    {
                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Unknown;
                    }

                    // InstallType is made equal to the final route, which includes any LimitedUI
                    // change made by the command mapping just above.
                    Global.ProductConfig.InstallType = Global.ProductConfig.InstallRoute;
                }

                // showMainForm blocks inside Application.Run until the main form closes, so the
                // trace after it is written only once the UI has ended.
                showMainForm();
                SC_Trace.Write("Out of ExecScenarioHandler.showMainForm()");
            }
            else
            {
                // This is where we start our own decision engine
                // Set the first UI Screen that shows and the inital UI Dialog flow
                // Run the configuration piece to initialize this decison engine
                SC_Trace.WriteIndent("Calling initialize() for the \"No Arguments Passed\" region...");
                // With no arguments, this engine chooses the first screen and dialog flow from the
                // installed state and the version comparison.
                initialize();
                SC_Trace.WriteUnindent("Finished calling initialize() for the \"No Arguments Passed\" region");

                // 420 upgrade validation, bail if wrong version.
                if (!Global.IsDBVersionAllowed(Config.GetInstalledConnectionStr()))
                {
                    // A database version that IsDBVersionAllowed rejects hides the loading screen,
                    // shows a message and returns without opening the main form.
                    Program.LoadingScreen.Hide();
                    Global.MsgBox(null, Global.GetString("BP_RC_UPGRADE_HEADER"), Global.GetString("BP_RC_WRONG_UPGRADE"), MessageBoxButtons.OK);
                    return;
                }

                if (Global.ProductConfig.ProductInstalled)
                {
                    // Add Maintenance/Repair, Upgrade, Uninstall Options Here
                    Global.ProductConfig.UItype = UITYPE.Custom;

                    SC_Trace.Write("UItype: {0}", UITYPE.Custom);
                    SC_Trace.Write("compareResult: {0}", compareResult);

                    // Check to see if there already exists an install for this product, and if so, what version it is,
                    // and what action to alcequatily take based on the result.
                    switch (compareResult)
                    {
                        // Same version means maintenance. The main form opens on the Maintenance
                        // screen and runs with the Configure path.
                        case 0:
                            {
                                _mainUIStartPath = MainUIStartPaths.Maintenance;
                                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.Maintenance;
                                _executionPath = ExecutionPaths.Configure;
                                showMainForm();
                                SC_Trace.Write("Out of ExecScenarioHandler.showMainForm()");
                                break;
                            }

                        // For a newer build, an upgrade is preferred unless this is a repair. A
                        // patch opens a limited standard UI on the Patch path. With neither, only
                        // a message is shown.
                        case 1:
                            {
                                if (bUpgrade && !bRepair)
                                {
                                    _mainUIStartPath = MainUIStartPaths.Upgrade;
                                    _executionPath = ExecutionPaths.Upgrade;
                                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.InPlace;
                                    showMainForm();
                                    SC_Trace.Write("Out of ExecScenarioHandler.showMainForm()");
                                }
                                else if (bPatch)
                                {
                                    Global.bLimitedUI = true;
                                    Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.Patch;
                                    Global.ProductConfig.UItype = UITYPE.Standard;
                                    Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Patch;
                                    showMainForm();
                                    SC_Trace.Write("Out of ExecScenarioHandler.showMainForm()");
                                }
                                else
                                {
                                    // A newer build that can neither upgrade nor patch shows the
                                    // installed installer name and version, and no main form
                                    // opens.
                                    Global.MsgBox(null, Global.Language.GetVariable("VERSION_CONFLICT_TITLE"),
                                                  String.Format(Global.Language.GetVariable("VERSION_UPGRADE_WITH_PATCH_ERROR"), Global.ProductConfig.InstallerName, Global.ProductConfig.InstalledVersion),
                                                  MessageBoxButtons.OK);
                                }

                                break;
                            }

                        // An older build only shows a version conflict message, and no main form
                        // opens.
                        case -1:
                            {
                                Global.MsgBox(null, Global.Language.GetVariable("VERSION_CONFLICT_TITLE"),
                                              Global.Language.GetVariable("VERSION_CONFLICT_MSG"), MessageBoxButtons.OK);
                                break;
                            }
                    }
                }
                else
                {
                    // Fresh install: components are preselected by MSI availability, and missing
                    // MSIs and missing license-required components are counted.
                    int iTotalMissingMsis = 0;
                    int iTotalInstalls = 0;
                    int iMissingLicenses = 0;

                    foreach (SC_Component comp in Global.ProductConfig.Components)
                    {
                        //if we're on a demand hotfix, ignore the manifest msis.
                        if ((File.Exists(comp.Msi))
                            || (comp.NoMsiComponent))
                        {
                            // A component is preselected when its MSI file exists or when it needs
                            // no MSI at all.
                            comp.ComponentSelected = true;
                        }
                        else
                        {
                            // A missing MSI unselects the component. It also counts as a missing
                            // license when the component is a Setup component that is not
                            // Mandatory and requires a license.
                            iTotalMissingMsis++;
                            comp.ComponentSelected = false;

                            if (UIDecisionMaker.AinB(SetupTypes.Setup, comp.SetupType)
                                && !UIDecisionMaker.AinB(SetupTypes.Mandatory, comp.SetupType)
                                && UIDecisionMaker.AinB(SetupTypes.License_Required, comp.SetupType))
                            {
                                iMissingLicenses++;
                            }
                        }
                    }

                    SC_Trace.Write("Found {0} MSI's Expected: {1}", iTotalMissingMsis, Global.ProductConfig.Components.Count);

                    // When every component lacks its MSI, a message is shown and the process exits
                    // with code 0. For example, 4 components with 4 missing exits, while 3 missing
                    // continues.
                    if (iTotalMissingMsis.Equals(Global.ProductConfig.Components.Count))
                    {
                        //give a messagebox, no product msis were found
                        Global.MsgBox(null, Global.Language.GetVariable("WELCOME_TITLE_UPDATE"),
                            Global.Language.GetVariable("VERSION_NO_PRODUCT"), MessageBoxButtons.OK);
                        Environment.Exit(0);
                    }

                    _mainUIStartPath = MainUIStartPaths.Install;
                    _executionPath = ExecutionPaths.Install;

                    // Only non-Custom install types are adjusted. Any missing licensed component,
                    // or a Subscription or Not_Available license, forces Typical; otherwise
                    // InstallType follows InstallRoute. For example, one missing licensed
                    // component gives Typical.
                    if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Custom)
                    {
                        if (iMissingLicenses > 0 ||
                            Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Subscription)) ||
                            Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.Not_Available)))
                        {
                            Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.Typical;
                        }
                        else
                        {
                            Global.ProductConfig.InstallType = Global.ProductConfig.InstallRoute;
                        }
                    }

                    // Show the main form
                    showMainForm();
                    SC_Trace.Write("Out of ExecScenarioHandler.showMainForm()");
                }
            }

            SC_Trace.WriteUnindent("Done in ShowMainForm() of ExecScenarioHandler");
        }

        /// <summary>
        /// Intentionally empty. Analyze relies only on the variable loading done before this call.
        /// </summary>
        private static void CommandSwitchAnalyze(ExecScenarioHandler obj)
        {
        }

        /// <summary>
        /// Switches to the Configure path and selects exactly the components that are already
        /// installed, so configuration touches nothing new.
        /// </summary>
        private static void CommandSwitchConfigure(ExecScenarioHandler obj)
        {
            Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Configure;
            Global.sConsoleText = obj.AppArgs.printCommandLineConfigure(Global.ScenarioHandler.AppArgs.DataFile);

            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                comp.ComponentSelected = comp.ComponentInstalled;
            }
        }

        /// <summary>
        /// The error helpers share one pattern: the command becomes ShowError and console text
        /// explains the problem. The caller's flow continues afterwards.
        /// </summary>
        private static void CommandSwitchConfigureError(ExecScenarioHandler obj)
        {
            Global.ScenarioHandler.AppArgs.Command = CommandSwitch.ShowError;
            Global.sConsoleText = obj.AppArgs.printCommandLineConfigureError(Global.ScenarioHandler.AppArgs.DataFile);
        }

        /// <summary>
        /// Reads the Path switch value, which the command line must have supplied, and prints the
        /// machine key derived for it.
        /// </summary>
        private static void CommandSwitchGenerateMachineKey(ExecScenarioHandler obj)
        {
            string sMachineKey = Global.ScenarioHandler.GenerateMachineKey(Global.ScenarioHandler.AppArgs.Switches[AdditionalSwitch.Path]);
            Global.sConsoleText = obj.AppArgs.printCommandLineMachineKey(sMachineKey);
        }

        /// <summary>
        /// Silent XML generation always uses the Typical route and install type, whatever was
        /// chosen earlier.
        /// </summary>
        private static void CommandSwitchGenerateSilentXML(ExecScenarioHandler obj)
        {
            Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.Typical;
            Global.ProductConfig.InstallRoute = SC_Product.INSTALLTYPE.Typical;
        }

        /// <summary>
        /// Sets console text to the command-line help. The command itself is left unchanged.
        /// </summary>
        private static void CommandSwitchHelp(ExecScenarioHandler obj)
        {
            Global.sConsoleText = obj.AppArgs.printCommandLineHelp();
        }

        /// <summary>
        /// Install output is produced only when there is enough disk space. Otherwise the command
        /// becomes ShowError with the disk-space details.
        /// </summary>
        private static void CommandSwitchInstall(ExecScenarioHandler obj)
        {
            DiskSpace diskCheck = Config.CheckDiskSpace();

            if (diskCheck.SpaceAvailable)
            {
                Global.sConsoleText = obj.AppArgs.printCommandLineInstall(Global.ScenarioHandler.AppArgs.DataFile);
            }
            else
            {
                Global.ScenarioHandler.AppArgs.Command = CommandSwitch.ShowError;
                Global.sConsoleText = obj.AppArgs.printCommandLineInstallDiskSpaceError(Global.ScenarioHandler.AppArgs.DataFile,
                                                                                        diskCheck);
            }
        }

        /// <summary>
        /// Used when an install is requested but the product is already installed.
        /// </summary>
        private static void CommandSwitchInstallError(ExecScenarioHandler obj)
        {
            Global.ScenarioHandler.AppArgs.Command = CommandSwitch.ShowError;
            Global.sConsoleText = obj.AppArgs.printCommandLineInstallError(Global.ScenarioHandler.AppArgs.DataFile);
        }

        /// <summary>
        /// Switches to the Remove path and selects exactly the installed components, so removal
        /// covers everything that is present.
        /// </summary>
        private static void CommandSwitchRemove(ExecScenarioHandler obj)
        {
            Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Remove;

            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                comp.ComponentSelected = comp.ComponentInstalled;
            }

            Global.sConsoleText = obj.AppArgs.printCommandLineRemove();
        }

        /// <summary>
        /// Used when a removal is requested but the product is not installed.
        /// </summary>
        private static void CommandSwitchRemoveError(ExecScenarioHandler obj)
        {
            Global.ScenarioHandler.AppArgs.Command = CommandSwitch.ShowError;
            Global.sConsoleText = obj.AppArgs.printCommandLineRemoveError();
        }

        /// <summary>
        /// Same disk-space gate as install, and it reuses the install disk-space error text when
        /// space is short.
        /// </summary>
        private static void CommandSwitchUpgrade(ExecScenarioHandler obj)
        {
            DiskSpace diskCheck = Config.CheckDiskSpace();

            if (diskCheck.SpaceAvailable)
            {
                Global.sConsoleText = obj.AppArgs.printCommandLineUpgrade(Global.ScenarioHandler.AppArgs.DataFile);
            }
            else
            {
                Global.ScenarioHandler.AppArgs.Command = CommandSwitch.ShowError;
                Global.sConsoleText = obj.AppArgs.printCommandLineInstallDiskSpaceError(Global.ScenarioHandler.AppArgs.DataFile,
                                                                                        diskCheck);
            }
        }

        /// <summary>
        /// Used for a same-version upgrade or an unsupported upgrade route.
        /// </summary>
        private static void CommandSwitchUpgradeError(ExecScenarioHandler obj)
        {
            Global.ScenarioHandler.AppArgs.Command = CommandSwitch.ShowError;
            Global.sConsoleText = obj.AppArgs.printCommandLineUpgradeError(Global.ScenarioHandler.AppArgs.DataFile);
        }

        /// <summary>
        /// Used when this build is older than the installed product.
        /// </summary>
        private static void CommandSwitchUpgradeOldVersionError(ExecScenarioHandler obj)
        {
            Global.ScenarioHandler.AppArgs.Command = CommandSwitch.ShowError;
            Global.sConsoleText = obj.AppArgs.printCommandLineUpgradeOldVersionError(Global.ScenarioHandler.AppArgs.DataFile);
        }

        /// <summary>
        /// Used when an upgrade is requested but the product is not installed.
        /// </summary>
        private static void CommandSwitchNotInstalledError(ExecScenarioHandler obj)
        {
            Global.ScenarioHandler.AppArgs.Command = CommandSwitch.ShowError;
            Global.sConsoleText = obj.AppArgs.printCommandLineNotInstalledError(Global.ScenarioHandler.AppArgs.DataFile);
        }

        /// <summary>
        /// Removes an empty sourcecode.configuration element from the framework Machine.config
        /// under windir. It then starts this executable again with the argument "^" and returns
        /// true so that ShowMainForm exits this instance. It returns false when the file is
        /// missing, when there is no empty element, or when any load, save or start error is
        /// swallowed by the outer catch.
        /// </summary>
        private static bool FixMachineConfig()
        {
            string sConfigFile;
            sConfigFile = Path.Combine(Environment.GetEnvironmentVariable("windir"),
                                       @"Microsoft.NET\Framework\v2.0.50727\CONFIG\Machine.config");
            if (File.Exists(sConfigFile))
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                try
                {
                    document.Load(sConfigFile);
                    XmlNode configNode = document.DocumentElement;
                    XmlNode sourceCodeNode = configNode.SelectSingleNode("sourcecode.configuration");
                    // Only a childless element is removed. A section with content is left in place
                    // and no relaunch happens.
                    if (sourceCodeNode != null &&
                        !sourceCodeNode.HasChildNodes)
                    {
                        configNode.RemoveChild(sourceCodeNode);
                        try
                        {
                            document.Save(sConfigFile);
                        }
                        catch
                        {
                            SourceCodeLog.LogMsg("FixMachineConfig",
                                                 "Could not write changes to the machine.config. Retrying in 5 seconds.",
                                                 SourceCodeLog.MSG_ID.Loader);

                            // A failed save is retried once after 5 seconds. A second failure
                            // reaches the outer catch and returns false, so the edited document is
                            // not written.
                            Thread.Sleep(5 * 1000);
                            document.Save(sConfigFile);
                        }

                        // The current Process object's StartInfo is pointed at this executable and
                        // its folder, with "^" as the argument, and Start is called on it. The
                        // running instance keeps going until the caller exits.
                        Process p = Process.GetCurrentProcess();
                        string fileName = Application.ExecutablePath;
                        p.StartInfo.FileName = fileName;
                        p.StartInfo.WorkingDirectory = Path.GetDirectoryName(fileName);
                        p.StartInfo.Arguments = "^";
                        p.Start();

                        return true;
                    }
                }
                catch
                {
                    return false;
                }
                finally
                {
                    document = null;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates the main form and publishes it through Config.MainForm before running it, so
        /// code reached during Application.Run can find it. The call blocks until the form closes.
        /// </summary>
        private void showMainForm()
        {
            SC_Trace.WriteIndent("showMainForm() in ExecScenarioHandler");

            SC_Trace.Write("Instantiating mainFrom.");
            var mainForm = new Main();
            Config.MainForm = mainForm;
            SC_Trace.Write("Done Instantiating mainFrom.");

            SC_Trace.Write("Showing the main form with Application.Run(mainForm)");
            Application.Run(mainForm);
            SC_Trace.WriteUnindent("Out of Application.Run(mainForm)");
        }

        /// <summary>
        /// This function initializes all the global variables and other variables that have settings
        /// that will effect how the application runs.  The variables are used to determine look and logic
        /// for the UI sequence.
        /// </summary>
        private void initialize()
        {
            try
            {
                // An 8-byte pointer means the process runs as 64-bit.
                Global.bK264bit = IntPtr.Size == 8;
                // True when the OS version string from Dependency sorts after the literal under
                // string comparison.
                Global.bOS_WIN2008 = Dependency.GetOSVersion().CompareTo("2.6.0.0") > 0;

                Global.sHelpFile = Global.GetString("HELP");
                // If the help file is not found as named, it is looked for in the Help folder of
                // the install directory. The combined path is not checked again.
                if (!File.Exists(Global.sHelpFile))
                {
                    Global.sHelpFile = Path.Combine(Global.ProductConfig.InstallDir, "Help\\" + Global.sHelpFile);
                }

                // Order matters here: exe parameters, host server arguments, database variables,
                // product settings, and finally the background system-info lookup.
                SC_Trace.WriteIndent("Calling Config.GetExeParams()...");
                Config.GetExeParams();
                SC_Trace.WriteUnindent("Finished calling Config.GetExeParams().");

                SC_Trace.WriteIndent("Calling setHostServerArgs()...");
                setHostServerArgs();
                SC_Trace.WriteUnindent("Finished calling setHostServerArgs().");

                SC_Trace.WriteIndent("Calling GetVarsFromDb()...");
                Config.GetVarsFromDb();
                SC_Trace.WriteUnindent("Finished calling GetVarsFromDb().");

                SC_Trace.WriteIndent("Calling getProductInfo()...");
                getProductInfo();
                SC_Trace.WriteUnindent("Finished calling getProductInfo().");

                SC_Trace.WriteIndent("Calling startGetSystemInfoThread()...");
                startGetSystemInfoThread();
                SC_Trace.WriteUnindent("Finished calling startGetSystemInfoThread().");
            }
            catch (Exception e)
            {
                // Any failure in these steps is wrapped as an initialization error and rethrown,
                // which ends ShowMainForm before any form opens.
                throw new Exception("Initialization error:", e);
            }
        }

        /// <summary>
        /// Does nothing when the license type is NONE. Otherwise it takes the SERVER component's
        /// host server arguments, falls back to a fixed argument string containing the
        /// [INSTALLDIR], [USERSNAME] and [USERSPASS] placeholders on any exception, and stores the
        /// result as [HOSTSERVERARGS].
        /// </summary>
        private void setHostServerArgs()
        {
            if (!Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.NONE)))
            {
                try
                {
                    Global.sHostServerArgs = Global.ProductConfig.GetComponent("SERVER").HostServerArgs;
                }
                catch (Exception e)
                {
                    SC_Trace.Write("Could not set hostserver arguments, exception: {0}", e.ToString());

                    // specifically for the installer where we just need server functionality for the expression definition.
                    Global.sHostServerArgs = "-i -ServiceName:\"K2 blackpearl Server\" -displayName:\"K2 blackpearl Server\" -BinaryPath:\"[INSTALLDIR]Host Server\\Bin\\K2HostServer.exe\" -User:[USERSNAME] -Password:[USERSPASS] -Description:\"K2 blackpearl Server Service\"";
                }
                Config.SetVariable("[HOSTSERVERARGS]", Global.sHostServerArgs);          
            }
        }

        /// <summary>
        /// This function starts a thread to get the system info needed to determine
        /// if the system has the required hardware
        /// </summary>
        private static void startGetSystemInfoThread()
        {
            // System info is gathered on a thread-pool thread. Global_Setup.SystemInfo is assigned
            // only when that work item finishes, so code running right after initialize may not
            // see it yet.
            var callback = new WaitCallback(getSystemInfo);
            ThreadPool.QueueUserWorkItem(callback);
        }

        private static void getSystemInfo(Object data)
        {
            Global_Setup.SystemInfo = new SysInfo();
        }

        /// <summary>
        /// Copies path, user, configuration, restart and machine-config settings from the product
        /// configuration into Global_Setup. It finishes by asking Config for the database
        /// connection string.
        /// </summary>
        private static void getProductInfo()
        {
            // Get Path from product.config and public variable
            Global_Setup.sPath = Global.ProductConfig.DefaultPath;
            Global_Setup.bShowPath = Global.ProductConfig.ShowPath;

            // A trailing backslash is added so later path joins work. For example,
            // "C:\Apps\Product" becomes "C:\Apps\Product\", while a path that already ends in a
            // backslash is kept as is.
            if (!Global_Setup.sPath.EndsWith("\\"))
            {
                Global_Setup.sPath += "\\";
            }

            // Get User Options from product.config and public variable
            Global_Setup.sUsers = Global.ProductConfig.AllUsers;

            // Configuration Options fromd product.config and public variable
            Global_Setup.sConfig = Global.ProductConfig.ConfigApp;
            Global_Setup.sConfigFolder = Global.ProductConfig.ConfigDirectory;
            Global_Setup.sPathToConfigFile = Global.ProductConfig.ConfigAppPath;

            // Restart Information from product.config and public variable
            Global_Setup.bRestart = Global.ProductConfig.Restart;

            // Fix Machine Config from product.config and public variable
            Global_Setup.bFixMachineConfig = Global.ProductConfig.FixMachineConfig;

            Config.GetDbConnectionString();
        }
    }
}
