/*
 * Holds the setup program's entry point and the checks it runs before any wizard appears. Main
 * first handles /NOUI console modes (machine key, database upgrade or create, patch upgrade),
 * which return early. Otherwise it starts IIS warm-up and the splash screen on their own threads
 * and strips the validation, allowsys and overridevar switches. It then calls ApplicationReady:
 * this refuses the system account, enforces one instance through a named mutex, relaunches a local
 * copy when run from a network path, waits for Windows Installer, checks component hashes and
 * installs prelaunch redistributables. Only after that does Global.Initialize run and the parsed
 * command choose the main form's execution path; the finally block releases the mutex and ends the
 * process, with exit code 1 when any error was traced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Security.Principal;
using System.Resources;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Diagnostics;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.Common;
using SourceCode.Install.DatabaseUpgrade;
using SourceCode.Install.Package.Actions;
using SourceCode.Install.Package.Targets;
using SourceCode.Install.Package;
using System.Xml;
using System.DirectoryServices;


namespace SourceCode.SetupManager
{
    internal static class Program
    {

        /// <summary>
        /// Created when the class initialises, then run on its own thread by LaunchStartup; code
        /// paths that show a dialog or finish set DoneLoading on it first.
        /// </summary>
        public static StartUp LoadingScreen = new StartUp { StartPosition = FormStartPosition.CenterScreen };
        /// <summary>
        /// Set by /allowsys; it lets setup continue under the system account and starts file
        /// tracing in the Log folder beside the executable.
        /// </summary>
        public static bool AllowSys;
        /// <summary>
        /// Held from ensureSingleAppInstance until Main's finally block, and released there only
        /// when this process created it.
        /// </summary>
        static Mutex _mut;
        static bool _isSingleInstance;
        static bool _isWindowsInstallerRunning;
        /// <summary>
        /// The raw arguments exactly as passed, stored before /NOUI handling and before the
        /// validation switches are removed.
        /// </summary>
        public static string[] InputArgs;
        /// <summary>
        /// Parent form used to centre the redistributable progress window; when it is null the
        /// window is centred on screen instead.
        /// </summary>
        private static Form _parentForm = null;



        /// <summary>
        /// Returns from inside the main try all pass through the finally block, which calls
        /// Environment.Exit. The /NOUI modes return before that try, so they keep whatever
        /// Environment.ExitCode they set.
        /// </summary>
        [STAThread]
        static void Main(string[] inputArgs)
        {

            simpleLogger.StartLogging();
            InputArgs = inputArgs;

            #region NoUI Modes

            // Console modes need /NOUI as the very first argument and the mode as the second. Each
            // handled mode returns before the splash, single-instance and privilege checks run.
            if (inputArgs.Length > 0 && inputArgs[0].ToUpper() == "/NOUI")
            {
                // With /NOUI alone the branch falls through to normal startup with no arguments;
                // an unrecognised mode returns at once with nothing done.
                if (inputArgs.Length > 1)
                {
                    switch (inputArgs[1].ToUpper())
                    {
                        case "/SYSTEMKEY":
                            string path = string.Empty;

                            // GetSystemKey reads /PATH: or falls back to product.config, and the
                            // machine key for that folder is written to the console.
                            path = GetSystemKey(inputArgs, path);

                            Console.WriteLine(new SourceCode.Install.Common.Classes.SC_Licensing(path).MachineKey);
                            return;
                        case "/DBUPGRADE":
                            // Sends trace output to the console, since these modes show no window.
                            SourceCode.Install.Common.Classes.SC_Trace.LogToConsole = true;
                            DoDatabaseUpgrade(inputArgs);
                            return;
                        case "/DBCREATE":
                            SourceCode.Install.Common.Classes.SC_Trace.LogToConsole = true;
                            DoDatabaseCreate(inputArgs);
                            return;
                        case "/UPGRADE":
                        case "/UPDATE":
                            SourceCode.Install.Common.Classes.SC_Trace.LogToConsole = true;
                            #region Stop host server service
                            // The host server service is stopped and IIS reset before the patches
                            // run; the service is started again only when variables were found.
                            StopService stopIISService = new StopService { Targets = new List<ITarget> { new DefaultTarget("StopService CALRELIO blackpearl Server", "CALRELIO blackpearl Server") } };
                            IInstallAction stopAction = stopIISService;
                            stopAction.Targets.First().Action = stopAction;
                            stopAction.Run = RunCondition.Install;
                            stopAction.Execute(stopAction.Targets.First());
                            #endregion

                            IISController.IISReset();

                            string connStr = string.Empty;

                            #region Get Connection string
                            try
                            {
                                // A third argument is read as name:value. Split(':')[1] keeps only
                                // the text between the first and second colon, so '/conn:Server=x'
                                // gives 'Server=x'. Without a third argument, the string is read
                                // from the setup folder under the install directory.
                                if (inputArgs.Length > 2)
                                {
                                    connStr = inputArgs[2].Split(':')[1];
                                }
                                else
                                {
                                    connStr = SourceCode.Install.DatabaseUpgrade.DatabaseUpgrade.GetInstalledConnectionStr(CommonPaths.GetInstallDir() + "\\setup");
                                }

                                if (String.IsNullOrEmpty(connStr))
                                {
                                    throw new Exception("Could not find connection string or use supplied connection string");
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // The failure is only traced; execution goes on to GetVarsFromDB
                                // with the string as it stands.
                                SourceCode.Install.Common.Classes.SC_Trace.WriteError("Could not get connection string: {0}", ex);
                            }
                            #endregion

                            #region Configuration Tasks
                            // The variables are stored in Global.ConfigVariables before
                            // Configuration.RunPatches is called.
                            Global.ConfigVariables = SourceCode.Install.DatabaseUpgrade.DatabaseUpgrade.GetVarsFromDB(connStr);

                            // An empty variable set is handled as a failed connection: the service
                            // stays stopped, exit code 1 is set, and the console waits for a key.
                            if (Global.ConfigVariables.Count > 0)
                            {
                                Configuration.RunPatches();

                                #region Start host server service
                                StartService startIISService = new StartService { Targets = new List<ITarget> { new DefaultTarget("StartService CALRELIO blackpearl Server", "CALRELIO blackpearl Server") } };
                                IInstallAction startAction = startIISService;
                                startAction.Targets.First().Action = startAction;
                                startAction.Run = RunCondition.Install;
                                startAction.Execute(startAction.Targets.First());
                                #endregion

                                IISController.IISReset();
                            }
                            else
                            {
                                // This failure code is kept, because this branch returns before
                                // the 0 below is set.
                                Environment.ExitCode = 1;
                                SourceCode.Install.Common.Classes.SC_Trace.WriteError("Unable to retrieve CALRELIO environment variables. Ensure that your connection string is correct and that the connection is accessible.");
                                Console.Write("Press any key to exit.");
                                Console.ReadKey();
                                return;
                            }
                            #endregion

                            Environment.ExitCode = 0;
                            return;
                        default:
                            return;
                    }
                }
                // Dropped here: the normal startup would reject it as an unknown switch.
                inputArgs = new string[0];
            }
            else
            {
                // On a normal start, /OVERRIDEVAR keeps only the text between the first and second
                // colon, because only sp[1] is stored.
                foreach (string arg in inputArgs)
                {
                    string[] sp = arg.Split(':');
                    switch (sp[0].ToUpper())
                    {
                        case "/OVERRIDEVAR":
                            Global.OverrideVariables = sp[1];
                            break;
                    }
                }
            }

            #endregion

            #region IIS Pre-Warmup

            try
            {
                // Warm-up starts only when the IIS management tools check passes for version 7 or
                // 8. The catch covers the check and the thread start, not exceptions raised inside
                // the thread.
                SourceCode.Install.Common.Classes.SC_Trace.Write("Warm up IIS sites");

                //start warm up of IIS sites on separate thread.
                if (SourceCode.Install.Common.Dependency.checkISSSubComponents(7, "IIS 7.0 Management Tools") || SourceCode.Install.Common.Dependency.checkISSSubComponents(8, "IIS 8.0 Management Tools"))
                {
                    Thread IISWarmThread = new Thread(delegate(object x)
                    {
                        IIS7WebFunctions.WarmUp();
                    });
                    IISWarmThread.Start();
                }
            }
            catch (Exception ex)
            {
                SourceCode.Install.Common.Classes.SC_Trace.Write("Could not start IIS warmup: {0}", ex);
            }
            #endregion

            // From here on the console is hidden and the working directory is the executable's
            // folder, so relative paths such as Product.Config resolve there.
            ConsoleManager.Hide();
            Environment.CurrentDirectory = Path.GetDirectoryName(Application.ExecutablePath);

            // The splash runs its own message loop on a second thread so the checks below can
            // proceed while it is shown.
            Thread t = new Thread(LaunchStartup);
            t.Start();

            //The /novalidation switch is spearated from other command line switches because the command line is scanned to select the right handler.
            List<string> newParams = new List<string>();
            List<string> noValParams = new List<string>();
            List<string> supportedParams = new List<string> { "novalidation", "noval", "allowsys", "overridevar" };
            // Names are compared without leading slashes and ignoring case, so /NoVal and
            // novalidation both go into noValParams; all other arguments are kept in order for
            // Global.Initialize. allowsys takes effect immediately because ApplicationReady reads
            // AllowSys.
            foreach (var param in inputArgs)
            {
                string parName = param.Split(':')[0];
                if (supportedParams.Contains(parName.TrimStart('/'), StringComparer.OrdinalIgnoreCase))
                {
                    string par = parName.TrimStart('/');
                    noValParams.Add(par);
                    if (par.Equals("allowsys", StringComparison.OrdinalIgnoreCase))
                    {
                        AllowSys = true;
                        SC_Trace.Instantiate(Path.Combine(Environment.CurrentDirectory, "Log"), "");
                    }
                }
                else
                {
                    newParams.Add(param);
                }
            }
            inputArgs = newParams.ToArray();

            try
            {
                //allow a second instance if only one arg of '^' is provided, or the entered command is the install manager (ie /lu)
                allowSecondInstance = ((inputArgs.Length == 1 && inputArgs[0].Equals("^")) || string.Join(" ", inputArgs).ToLower().Contains("/lu:"));

                // allowSecondInstance, set just above, has to be decided before ApplicationReady,
                // because ensureSingleAppInstance and IsInstallerMutexRunning both read it. '^' is
                // the argument that a relaunched local copy receives.
                SourceCode.Install.Common.Classes.SC_Trace.Write("Starting Program.Main.applicationReady()");
                // ApplicationReady takes the array by reference and empties it when a second
                // instance is allowed and no /lu: switch is present.
                if (ApplicationReady(ref inputArgs))
                {
                    SourceCode.Install.Common.Classes.SC_Trace.Write("Done Program.Main.applicationReady()");

                    #region Handle any args after '^'
                    // currentArgs is captured before a lone '^' is cleared, so the logged argument
                    // string still shows it.
                    string currentArgs = string.Join(" ", inputArgs);
                    if (inputArgs.Length == 1 && inputArgs[0].Equals("^"))
                    {
                        inputArgs = new string[0];
                    }
                    #endregion

                    SourceCode.Install.Common.Classes.SC_Trace.Write("Starting Global.Initialize()");
                    // Global.ProductConfig and Global.ScenarioHandler are only read after this
                    // call.
                    Global.Initialize(inputArgs);
                    SourceCode.Install.Common.Classes.SC_Trace.Write("Done Global.Initialize()");

                    // Only noval and novalidation have an effect here; allowsys and overridevar,
                    // already handled earlier, are traced as unknown.
                    foreach (string noValParam in noValParams)
                    {
                        switch (noValParam.ToLower())
                        {
                            case "noval":
                            case "novalidation":
                                Global.SkipValidation = true;
                                SourceCode.Install.Common.Classes.SC_Trace.Write("***WARNING VALIDATION HAS BEEN DISABLED***");
                                break;
                            default:
                                SourceCode.Install.Common.Classes.SC_Trace.Write("Unknown arg: {0}", noValParam);
                                break;
                        }
                    }

                    Global.sApplicationArgs = currentArgs;
                    SourceCode.Install.Common.SourceCodeLog.LogMsg("Program.Main()", "Setup.exe was started with the following arguments: " + Global.sApplicationArgs, SourceCodeLog.MSG_ID.Info);

                    #region Check if there are any parameters
                    // With no arguments, the interactive main form opens after the privilege
                    // checks, so the argument log line below is always empty.
                    if (inputArgs.Length == 0) //If there are no command line arguments then pop open the start up:
                    {
                        SourceCode.Install.Common.SourceCodeLog.LogMsg("Program.cs", "Application Version: " + Global.ProductConfig.Version, SourceCodeLog.MSG_ID.Info);
                        SourceCode.Install.Common.SourceCodeLog.LogMsg("Program.cs", "Application Arguments: " + string.Join(" ", inputArgs), SourceCodeLog.MSG_ID.Info);
                        if (EnsureUserPrivileges())
                        {
                            Global.ScenarioHandler.ShowMainForm();
                            SourceCode.Install.Common.Classes.SC_Trace.Write("Out of Global.ScenarioHandler.ShowMainForm()");
                        }
                    }
                    #endregion
                    else
                    {
                        // Marking the message as shown suppresses the not-on-domain dialog in
                        // EnsureUserPrivileges for command-line runs; that case never fails the
                        // check.
                        _workgroupMessageShown = true;

                        #region Check whether elevated and whether running under domain account.
                        if (EnsureUserPrivileges())
                        {
                            // Custom install levels are cleared on every component before a
                            // command-line scenario runs.
                            foreach (SC_Component sc in Global.ProductConfig.Components)
                            {
                                sc.CustomType = CustomInstallLevel.None;
                            }

                            // Cases that return skip the trace and StopLogging after the switch,
                            // while cases that break reach them; either way the finally block ends
                            // the process.
                            switch (Global.ScenarioHandler.AppArgs.Command)
                            {
                                case CommandSwitch.GenerateMachineKey:
                                case CommandSwitch.Help:
                                    {
                                        Global.ScenarioHandler.ShowMainForm();
                                        return;
                                    }
                                case CommandSwitch.Analyze:
                                    {
                                        // Analyze requires an installed product; the exception
                                        // thrown otherwise reaches the general catch, which shows
                                        // the error form.
                                        if (!Global.ProductConfig.ProductInstalled)
                                            throw new Exception("Product not installed");
                                        SourceCode.Install.Common.Classes.SC_Trace.Write("Starting in ExecScenarioHandler.initialize() - Config.GetVarsFromDb()");
                                        Config.GetVarsFromDb();
                                        SourceCode.Install.Common.Classes.SC_Trace.Write("Done Config.GetVarsFromDb()");
                                        ConfigCheck checkPage = new ConfigCheck(true);
                                        Application.Run(checkPage);
                                        return;
                                    }
                                case CommandSwitch.GenerateSilentXML:
                                    {
                                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Install;
                                        Global.ScenarioHandler.ShowMainForm();
                                        return;
                                    }
                                case CommandSwitch.Install:
                                    {
                                        Global.bRecreateSSOKey = true;
                                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Install;
                                        Global.ScenarioHandler.ShowMainForm();
                                        return;
                                    }
                                case CommandSwitch.Remove:
                                    {
                                        Global.bRemove = true;
                                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Remove;
                                        Global.ScenarioHandler.ShowMainForm();
                                        return;
                                    }
                                case CommandSwitch.Configure:
                                    {
                                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Configure;
                                        Global.ScenarioHandler.ShowMainForm();
                                        break;
                                    }
                                case CommandSwitch.ComponentConfigure:
                                    {
                                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Configure;
                                        Global.ScenarioHandler.ShowMainForm();
                                        break;
                                    }
                                case CommandSwitch.LimitedUI:
                                    {
                                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Configure;
                                        Global.ScenarioHandler.ShowMainForm();
                                        break;
                                    }
                                case CommandSwitch.ShowError:
                                    {
                                        Global.ScenarioHandler.ShowMainForm();
                                        break;
                                    }
                                case CommandSwitch.Upgrade:
                                    {
                                        Global.ScenarioHandler.ExecutionPath = ExecutionPaths.Upgrade;
                                        Global.ScenarioHandler.ShowMainForm();
                                        return;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    #region close applicationReady if False is returned...
                    SourceCode.Install.Common.Classes.SC_Trace.Write("Done Program.Main.applicationReady()");
                    // ApplicationReady returning false ends up here. The splash is released, and
                    // the finally block exits with 0 unless an error was traced.
                    LoadingScreen.DoneLoading = true;
                    #endregion
                }

                SourceCode.Install.Common.Classes.SC_Trace.Write("Done Program.Main Processing");
                simpleLogger.StopLogging();
            }
            //<-----------------------------------------------Exception handling for argument checking -----------------------------------------------
            catch (InstallerApiException ex)
            {
                // Each catch releases the splash before showing its dialog.
                simpleLogger.StopLogging();

                #region Close Wait
                LoadingScreen.DoneLoading = true;
                #endregion

                SourceCode.Install.Common.SourceCodeLog.LogMsg(ex, true);
                // This fallback text is used only when the LOAD_ERROR lookup fails; the lookup's
                // own exception is ignored.
                string sError = "Error occured during the execution of Setup. This was caused by an Installer API Error.";
                try
                {
                    sError = Global.GetString("LOAD_ERROR");
                }
                catch { }

                try
                {
                    string sDetails = string.Format("Arguments: ");
                    sDetails += string.Format(" {0}", string.Join(" ", inputArgs));

                    Error form = new Error(sError, sDetails, ex);
                    form.ShowDialog();
                }
                catch (Exception e)
                {
                    // If the error form itself cannot be shown, that failure is wrapped and thrown
                    // out of the catch.
                    throw new Exception("Initialization error", e);
                }
            }
            catch (CommandArgumentException ex)
            {
                simpleLogger.StopLogging();

                #region Close Wait
                LoadingScreen.DoneLoading = true;
                #endregion

                // ex.Message here resolves to CommandArgumentException's own property, so the
                // stored text is what is shown.
                if (ex.ShowHelp)
                {
                    HelpMsgBox dlg = new HelpMsgBox(Global.GetString("CMDLINE_HEADING"), ex.Message);
                    dlg.ShowDialog();
                }
                else
                {
                    // inputArgs at this point is the filtered array, possibly emptied by
                    // ApplicationReady, not the raw InputArgs.
                    string msg = string.Format("Arguments: {0}{1}{2}", string.Join(" ", inputArgs), Environment.NewLine, ex.Message);

                    Error form = new Error(Global.GetString("CMDLINE_ERROR"), msg, null);
                    form.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                simpleLogger.StopLogging();

                #region Close Wait
                LoadingScreen.DoneLoading = true;
                #endregion

                SourceCode.Install.Common.SourceCodeLog.LogMsg(ex, true);
                string sError = "Error occurred during the execution of Setup";
                try
                {
                    sError = Global.GetString("LOAD_ERROR");
                }
                catch { }

                try
                {
                    string sDetails = string.Format("Arguments: ");
                    sDetails += string.Format(" {0}", string.Join(" ", inputArgs));

                    Error form = new Error(sError, sDetails, new Exception(ex.Message, ex));
                    form.ShowDialog();
                }
                catch (Exception e)
                {
                    throw new Exception("Initialization error", e);
                }
            }
            finally
            {
                // StopLogging may already have run in the try or in a catch; it is called again
                // here on every path.
                simpleLogger.StopLogging();

                #region Dispose Resources
                try
                {
                    // An exception while releasing the splash is wrapped and thrown out of the
                    // finally block, so the statements after it in this block do not run.
                    if ((LoadingScreen != null) && (!LoadingScreen.Disposing))
                    {
                        LoadingScreen.DoneLoading = true;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Init dispose start dialog", ex);
                }

                try
                {
                    // Released only when _mut exists and this process created it. A process that
                    // found the mutex already held has _isSingleInstance false, and one allowed to
                    // skip the mutex has _mut null. Errors are ignored.
                    if (_mut != null && _isSingleInstance) { _mut.ReleaseMutex(); }
                }
                catch { }
                #endregion

                // Environment.Exit ends the whole process here, including the splash and warm-up
                // threads, regardless of whether they are foreground threads.
                if (SC_Trace.HasLoggedError)
                {
                    System.Environment.Exit(1);
                }
                else
                {
                    System.Environment.Exit(0);
                }
            }
        }

        public static void EnsureSQLRedists()
        {
            // Used by the console database modes after the working directory is moved to the
            // executable folder. For each MSI whose display name is not among the installed
            // products, msiexec runs quietly and the method waits for it. A failing exit code is
            // traced as an error and the loop continues. An exception stops the remaining checks
            // and is traced, so the method itself never throws.
            SC_Trace.WriteIndent("Start ensure SQL redists");
            try
            {
                #region Fix for Server 2012

                // Keys are MSI paths relative to the executable folder; values are the display
                // names passed to InstallChecker.
                Dictionary<string, string> redists = new Dictionary<string, string>()
                {
                    {@"Redist\SQLSysClrTypes_x64.msi", "Microsoft SQL Server System CLR Types (x64)"},
                    {@"Redist\SQLSysClrTypes_x86.msi", "Microsoft SQL Server System CLR Types"},
                    {@"Redist\SharedManagementObjects_x64.msi", "Microsoft SQL Server 2008 R2 Management Objects (x64)"},
                    {@"Redist\SharedManagementObjects_x86.msi", "Microsoft SQL Server 2008 R2 Management Objects"},
                };

                foreach(var kvp in redists)
                {
                    SC_Trace.Write("Checking: {0}", kvp.Value);
                    if (!SourceCode.Install.Common.Classes.InstallChecker.IsProductInstalledByName(kvp.Value))
                    {
                        SC_Trace.Write("Redist not installed, installing");
                        // The MSI path is resolved against the current directory, which is set
                        // to the executable's folder before this runs.
                        string arg = "/i \"" + System.IO.Path.Combine(System.Environment.CurrentDirectory, kvp.Key) + "\" /quiet";
                        // msiexec is addressed by its absolute path in the system folder.
                        string cmd = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System), "msiexec.exe");
                        System.Diagnostics.Process msi = new System.Diagnostics.Process();
                        msi.StartInfo.FileName = cmd;
                        msi.StartInfo.Arguments = arg;
                        msi.StartInfo.CreateNoWindow = true;
                        msi.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        msi.StartInfo.UseShellExecute = false;
                        msi.StartInfo.RedirectStandardOutput = true;
                        msi.Start();
                        msi.WaitForExit();
                        // 3010: installed, a restart is needed to finish.
                        if (msi.ExitCode != 0 && msi.ExitCode != 3010)
                            SC_Trace.WriteError("Redist install failed, exit code: {0}", msi.ExitCode);
                        else
                            SC_Trace.Write("Redist installed, exit code: {0}", msi.ExitCode);
                        // Output is read after the process has exited and is logged whatever the
                        // exit code.
                        SC_Trace.Write(msi.StandardOutput.ReadToEnd());
                    }
                    else
                    {
                        SC_Trace.Write("Redist installed");
                    }
                }
                #endregion
            }
            catch(Exception ex)
            {
                SC_Trace.WriteError("Could not ensure sql redist: {0}", ex.ToString());
            }
            SC_Trace.WriteUnindent("End ensure SQL redists");
        }

        private static void DoDatabaseUpgrade(string[] inputArgs)
        {
            // Runs the database upgrade from the console. It collects variables from an XML file,
            // a connection string or an install directory. It then runs the pre-deploy scripts,
            // the upgrade itself and the post-deploy script, and finally copies the trace log into
            // the install folder. The variables must contain [HOSTSERVERCONNECTIONSTRING] and
            // [INSTALLDIR], otherwise the indexers below throw KeyNotFoundException.
            string connStr = string.Empty;
            string installDir = string.Empty;
            string xmlFile = String.Empty;

            foreach (var arg in inputArgs)
            {
                var res = arg.Split(':');
                switch (res[0].Trim('/').ToUpper())
                {
                    case "INSTALLDIR":
                        // Paths contain drive colons, so the split pieces are joined back with
                        // colons and the outer colons trimmed: '/installdir:C:\Prog' splits into
                        // '/installdir', 'C' and '\Prog' and rejoins as 'C:\Prog'.
                        // CONNECTIONSTRING, by contrast, keeps only the first piece after the
                        // name.
                        for (int i = 1; i < res.Count(); i++)
                        {
                            installDir += res[i] + ":";
                        }
                        installDir = installDir.Trim(':');
                        break;
                    case "CONNECTIONSTRING":
                        connStr = res[1];
                        break;
                    case "XMLFILE":
                        for (int i = 1; i < res.Count(); i++)
                        {
                            xmlFile += res[i] + ":";
                        }
                        xmlFile = xmlFile.Trim(':');
                        break;
                }
            }

            // Relative paths are made absolute against the caller's current directory before that
            // directory is changed to the executable folder; the order of these lines decides
            // which directory they resolve against.
            if (!String.IsNullOrEmpty(xmlFile)) xmlFile = Path.GetFullPath(xmlFile);
            if (!String.IsNullOrEmpty(installDir)) installDir = Path.GetFullPath(installDir);
            Environment.CurrentDirectory = Path.GetDirectoryName(Application.ExecutablePath);

            EnsureSQLRedists();

            SC_Trace.Write("file: {0}", xmlFile);
            SC_Trace.Write("connectionString: {0}", String.IsNullOrEmpty(connStr) ? "(not supplied)" : "(supplied)");
            SC_Trace.Write("installDir: {0}", installDir);

            Dictionary<string, string> vars = new Dictionary<string, string>();

            // An existing XML file takes priority over the connection string. When there is
            // neither, the variables are read through the install directory's connection string.
            if (!String.IsNullOrEmpty(xmlFile) && File.Exists(xmlFile))
            {
                vars = GetVariablesFromFile(xmlFile);
            }
            else if (!String.IsNullOrEmpty(connStr))
            {                
                vars = SourceCode.Install.DatabaseUpgrade.DatabaseUpgrade.GetVarsFromDB(connStr);
            }
            else if (!String.IsNullOrEmpty(installDir))
            {
                vars = SourceCode.Install.DatabaseUpgrade.DatabaseUpgrade.GetVarsFromDB(SourceCode.Install.DatabaseUpgrade.DatabaseUpgrade.GetInstalledConnectionStr(installDir + "\\setup"));
            }

            // A supplied connection string always sets [HOSTSERVERCONNECTIONSTRING], even over a
            // value read from the XML file.
            if (!string.IsNullOrEmpty(connStr))
            {
                vars["[HOSTSERVERCONNECTIONSTRING]"] = connStr;
            }

            // Both pre-upgrade scripts are split into sections and run whichever source supplied
            // the variables; the relative Scripts paths resolve against the executable folder set
            // above.
            DBQuery.RunQuery(DBQuery.GetScriptSectionsFromFile("Scripts\\Authorization.CommonConsentPreDeploy.sql"), vars["[HOSTSERVERCONNECTIONSTRING]"], false);
            DBQuery.RunQuery(DBQuery.GetScriptSectionsFromFile("Scripts\\SP2013_101_pre.upgrade.sql"), vars["[HOSTSERVERCONNECTIONSTRING]"], false);

            // Follows the same priority as the variable lookup; when none of the three inputs was
            // given, ExecuteFromDirectory is still called with an empty installDir.
            if (!String.IsNullOrEmpty(xmlFile) && File.Exists(xmlFile))
            {
                SourceCode.Install.DatabaseUpgrade.DatabaseUpgrade.Execute(vars, false, true);
            }
            else if (!String.IsNullOrEmpty(connStr))
            {
                SourceCode.Install.DatabaseUpgrade.DatabaseUpgrade.ExecuteFromConnection(connStr);
            }
            else
            {
                SourceCode.Install.DatabaseUpgrade.DatabaseUpgrade.ExecuteFromDirectory(installDir);
            }

            #region Common Consent Post Deploy
            // The post-deploy script is passed as the whole file text, not split into sections as
            // the pre-deploy scripts are.
            DBQuery.RunQuery(File.ReadAllText("Scripts\\Authorization.CommonConsentPostDeploy.sql"), vars["[HOSTSERVERCONNECTIONSTRING]"], false);
            #endregion

            // The trace log is copied into Setup\Log under the [INSTALLDIR] variable.
            SC_Trace.CopyLog(Path.Combine(vars["[INSTALLDIR]"], "Setup\\Log"));
        }

        public static Dictionary<string, string> GetVariablesFromFile(string file)
        {
            // Collects every add element anywhere in the document, keyed by its key attribute,
            // with the element's inner text as the value. A repeated key makes Dictionary.Add
            // throw, and an add element without a key attribute throws NullReferenceException.
            Dictionary<string, string> results = new Dictionary<string, string>();
            XmlDocument xmlConfigVariables = new XmlDocument();
            xmlConfigVariables.Load(file);
            foreach (XmlNode node in xmlConfigVariables.SelectNodes("//add"))
            {
                results.Add(node.Attributes["key"].Value, node.InnerText);
                SC_Trace.Write("Added variable: {0}", node.Attributes["key"].Value);
            }
            return results;
        }

        private static void DoDatabaseCreate(string[] inputArgs)
        {
            // Reads only XMLFILE, rebuilt across colons as in DoDatabaseUpgrade and made absolute
            // before the working directory changes. It then passes the file's variables to
            // DatabaseUpgrade.Execute with the first flag true, where the upgrade from a file
            // passes false.
            string xmlFile = String.Empty;
            foreach (var arg in inputArgs)
            {
                var res = arg.Split(':');
                switch (res[0].Trim('/').ToUpper())
                {
                    case "XMLFILE":
                        for (int i = 1; i < res.Count(); i++)
                        {
                            xmlFile += res[i] + ":";
                        }
                        xmlFile = xmlFile.Trim(':');
                        break;
                }
            }

            if (!String.IsNullOrEmpty(xmlFile)) xmlFile = Path.GetFullPath(xmlFile);
            Environment.CurrentDirectory = Path.GetDirectoryName(Application.ExecutablePath);

            EnsureSQLRedists();

            SourceCode.Install.DatabaseUpgrade.DatabaseUpgrade.Execute(GetVariablesFromFile(xmlFile), true, true);
        }

        private static string GetSystemKey(string[] inputArgs, string path)
        {
            // Returns the folder used for the machine key: the /PATH: value when present,
            // otherwise a per-licence folder under the 32-bit Program Files directory chosen from
            // product.config. Any exception is swallowed, and the path built so far, possibly
            // empty, is returned.
            try
            {
                #region Get the machine key using path from command line argument
                foreach (string sArg in inputArgs)
                {
                    if (sArg.ToUpper().StartsWith("/PATH:"))
                    {

                        // The whole argument is upper-cased before the prefix is removed, so the
                        // returned path is upper case, and surrounding quotes are trimmed:
                        // /path:"C:\Key" gives C:\KEY.
                        path = sArg.ToUpper().Replace("/PATH:", string.Empty).Trim('"');
                        break;
                    }
                }
                #endregion
                #region Get the machine key using path from the parent folder of the setup executable
                if (String.IsNullOrEmpty(path))
                {
                    XmlDocument xmlPC = new XmlDocument();
                    // In /NOUI mode the working directory has not yet been moved to the executable
                    // folder, so product.config is read from the directory that setup was started
                    // in.
                    xmlPC.Load("product.config");
                    XmlNode nodeProduct = xmlPC.SelectSingleNode("//product");

                    // licenseType is used when present, otherwise the product name. The value is
                    // matched against each LicenseType string value ignoring case, and the first
                    // match picks the subfolder.
                    string sLicense = nodeProduct.Attributes["licenseType"] != null ? nodeProduct.Attributes["licenseType"].Value : nodeProduct.Attributes["name"].Value;
                    foreach (LicenseType type in Enum.GetValues(typeof(LicenseType)).Cast<LicenseType>())
                    {
                        if (type.GetStringValue().Equals(sLicense, StringComparison.OrdinalIgnoreCase))
                        {
                            // The per-licence subfolder is appended to the Program Files base, and
                            // any trailing backslash is removed afterwards.
                            path = CommonPaths.ProgramFilesx86();
                            switch (type)
                            {
                                case LicenseType.BlackPearl:
                                    path += @"\k2 blackpearl\host server\bin";
                                    break;
                                case LicenseType.BlackPoint:
                                    path += @"\k2 blackpoint\host server\bin";
                                    break;
                                case LicenseType.Five:
                                    path += @"\k2 blackpearl";
                                    break;
                                default:
                                    path += @"\k2 blackpearl\host server\bin";
                                    break;
                            }
                            path = path.TrimEnd('\\');
                            break;
                        }
                    }
                }
            }
            #endregion
            catch { }
            return path;
        }
        /// <summary>
        /// Verifies that the user has the required account privileges to run the installer.
        /// </summary>
        /// <returns>Returns boolean that represents the whether the user has the necessary privileges to run the installer.</returns>
        private static bool EnsureUserPrivileges()
        {
            // Checks in order: administrator role, then domain membership, then domain user or
            // admin group membership when Domainusercheck is set. Only the first and third checks
            // can fail. A machine outside a domain passes, with at most one informational dialog
            // per process.
            bool hasPrivileges = true;


            #region Admin User Privileges
            {
                WindowsPrincipal windowsPrincipal = Global.CurrentWindowsPrincipal;

                if(!windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
                {
                    #region Close Wait
                    LoadingScreen.DoneLoading = true;
                    #endregion 

                    Global.MsgBox(null, Global.GetString("WELCOME_NOT_ADMIN_HEADING"), Global.GetString("WELCOME_NOT_ADMIN"), MessageBoxButtons.OK);
                    hasPrivileges = false;
                } 
                else if (!Network.IsInDomain())
                {
                    if (!_workgroupMessageShown)
                    {
                        #region Close Wait
                        LoadingScreen.DoneLoading = true;

                        // The dialog is skipped when the resource string is empty or the user
                        // manager is hidden; the information log entry is written either way.
                        if (!string.IsNullOrEmpty(Global.GetString("WELCOME_NOT_ON_DOMAIN")) && !Global.ProductConfig.HideUserManager)
                        {
                            Global.MsgBox(null, Global.GetString("WELCOME_NOT_ADMIN_HEADING"), Global.GetString("WELCOME_NOT_ON_DOMAIN"), MessageBoxButtons.OK);
                        }
                        #endregion
                        SourceCode.Install.Common.SourceCodeLog.LogMsg("Program.cs", "The computer is not on a domain.", SourceCodeLog.MSG_ID.Info);
                        _workgroupMessageShown = true;
                    }
                }
                else if(Global.ProductConfig.Domainusercheck) // If the product requires a domain user only: normally yes.
                {
                    // The two SDDL aliases are tested as group SIDs, and membership in either one
                    // passes.
                    if(!(windowsPrincipal.IsInRole(new SecurityIdentifier("DU")) || windowsPrincipal.IsInRole(new SecurityIdentifier("DA"))))
                    {
                        #region Close Wait
                        LoadingScreen.DoneLoading = true;
                        #endregion 
                        Global.MsgBox(null, Global.GetString("WELCOME_NOT_ADMIN_HEADING"), Global.GetString("WELCOME_NOT_DOMAINUSER"), MessageBoxButtons.OK);
                        hasPrivileges = false;
                    }
                }
            }
            #endregion

            return hasPrivileges;
        }
        /// <summary>
        /// This function is called first and passed any command line parameters.
        /// It handles the single instance issues,
        /// ensures that the setup runs from a local folder,
        /// that the Windows Installer service is available and new enough,
        /// and that relevant runtimes are installed.
        /// </summary>
        /// <param name="sArgs">The command line parameters of the form</param>
        /// <returns>Returns boolean that represents whether all the validation checks performed in this method pass</returns>
        private static bool ApplicationReady(ref string[] sArgs)
        {
            //Visual Studio uses temporary files during debug mode. By default, applications in this mode run at the path of the temporary website.
            //Therefore, this will ensure that the application will run in the main directory.
            Environment.CurrentDirectory = Path.GetDirectoryName(Application.ExecutablePath);

            // The resource base name comes from Product.Config's languageResource setting. rm
            // supplies the dialog texts below, since those dialogs can appear before
            // Global.Initialize has run.
            string sRoot = GetResourceRoot();
            ResourceManager rm = new ResourceManager(sRoot, Assembly.GetEntryAssembly());

            bool bApplicationReady = false;
            #region 1. Ensure that when the setup is executed from the system account for all users, no action is taken.
            try
            {
                SC_Trace.Write("Starting in applicationReady() - UAC fix for Add/Remove Program");
                // Bypassed by /allowsys.
                if (System.Environment.UserName.Equals("system", StringComparison.OrdinalIgnoreCase) && !AllowSys)
                {
                    #region Close Wait
                    LoadingScreen.DoneLoading = true;
                    #endregion 
                    Global.MsgBox(null, "Installation interrupted", "To perform maintenance on CALRELIO blackpearl you need to run the setup from the installation media or from Start -> Programs -> CALRELIO blackpearl ->CALRELIO blackpearl Setup Manager", MessageBoxButtons.OK);
                    return false;
                }
                SC_Trace.Write("Done UAC fix for Add/Remove Program");
                #endregion

                #region 2. Ensure single instance:
                SC_Trace.Write("Starting in applicationReady() - Make sure of single instance");
                //If the file being ran is not setup.exe then there is no need to check for single instance and return true.
                string appname = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName).Split('.')[0];
                if (appname.Equals("Setup", StringComparison.OrdinalIgnoreCase))
                {
                    _isSingleInstance = ensureSingleAppInstance(ref sArgs);
                    if (!_isSingleInstance)
                    {
                        SourceCodeLog.LogMsg("Program.cs", "Another instance of this application was detected. Only one instance of this application is allowed. Terminating this instance.", SourceCodeLog.MSG_ID.Warning);
                        return bApplicationReady;
                    }
                }
                SC_Trace.Write("Done Make sure of single instance");
                #endregion

                #region 3. Ensure that app is running locally:
                SC_Trace.Write("Starting in applicationReady() - Ensure that app is running locally");
                // False here also covers the case where a local copy has just been started, and
                // this instance then stops.
                if (!EnsureLocalWorkingFolder())
                    return bApplicationReady;
                SC_Trace.Write("Done Ensure that app is running locally");
                #endregion

                #region 4. Check if another installation is ongoing or if Windows Installer Service is not running.
                SC_Trace.Write("Starting in applicationReady() - Check if another program is being installed");
                // The installer is probed once, then up to five more times with a one-second pause
                // after each miss. With the 3000 ms timeout the wait can reach about 3 + 5 × (3 +
                // 1) = 23 seconds before the busy message shows.
                _isWindowsInstallerRunning = IsInstallerMutexRunning(3000);
                if (!_isWindowsInstallerRunning)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        SC_Trace.Write("Check Mutex: {0}", i);
                        _isWindowsInstallerRunning = IsInstallerMutexRunning(3000);
                        if (_isWindowsInstallerRunning)
                        {
                            break;
                        }
                        Thread.Sleep(1000);
                    }
                    
                    if (!_isWindowsInstallerRunning)
                    {
                        #region Close Wait
                        LoadingScreen.DoneLoading = true;
                        #endregion 

                        Global.MsgBox(null, rm.GetString("WELCOME_INSTALLER_RUN_HEADING"), rm.GetString("WELCOME_INSTALLER_RUNNING_MSG"), MessageBoxButtons.OK);
                        SourceCode.Install.Common.SourceCodeLog.LogMsg("Program.cs", "Another installation process has been detected. Wait for the installation process to finish.", SourceCodeLog.MSG_ID.Warning);
                        return bApplicationReady;
                    }
                }
                SC_Trace.Write("Done Check if another program is being installed");
                #endregion

                #region 5. Check that the Windows Installer version is up to date for Win 2003 environments:
                SC_Trace.Write("Starting in applicationReady() - Check that the Windows Installer version is up to date for Win 2003 environments");
                // Fails only when the user confirms the outdated-installer message.
                if (!EnsureWindowsInstallerVersion(rm))
                    return bApplicationReady;


                #region Validate component hashes
                // Runs after the installer version check and before the redistributables; a
                // failure shows its dialog and stops setup.
                if (!Global.ProductConfig.ComponentHashesValid())
                {
                    #region Close Wait
                    LoadingScreen.DoneLoading = true;
                    #endregion
                    Global.MsgBox(null, "Invalid MSI detected", "One or more of the MSIs are corrupt. Validate the download before installing..", MessageBoxButtons.OK);
                    SourceCodeLog.LogMsg("Program.cs", "Component hashes are not valid, installer closing.", SourceCodeLog.MSG_ID.Warning);
                    return bApplicationReady;
                }
                #endregion
                SC_Trace.Write("Done Check that the Windows Installer version is up to date for Win 2003 environments");

                #endregion

                #region 6. Check that the c++ runtime libraries are installed.
                SC_Trace.Write("Starting in applicationReady() - Make sure that the c++ runtime libraries are installed");
                if (!EnsureCRuntimeRedist(rm))
                    return bApplicationReady;
                SC_Trace.Write("Done Make sure that the c++ runtime libraries are installed");
                #endregion

                bApplicationReady = true;
            }
            catch (Exception ex)
            {
                // Any exception in the checks is wrapped and rethrown, and so reaches Main's
                // general catch.
                throw new Exception("Error while checking if application is ready to execute.", ex);
            }

            return bApplicationReady;
        }


        static bool _workgroupMessageShown = false;

        #region Regular Vista
        /// <summary>
        /// Ensures the Windows installer version e.g. Vista SP1.
        /// </summary>
        /// <param name="rm">Resource manager.</param>
        /// <returns>Boolean that represents whether the version matches the required one.</returns>
        private static bool EnsureWindowsInstallerVersion(ResourceManager rm)
        {
            try
            {
                bool bContinue = false;
                string sMachineOsVersion = SourceCode.Install.Common.Dependency.GetOSVersion();
                SourceCode.Install.Common.Classes.SC_Trace.Write("Your OS version is: " + sMachineOsVersion);
                if (SourceCode.Install.Common.Dependency.CheckVersion(sMachineOsVersion, "2.6.0.0.0")) // OS > Vista
                {
                    SourceCode.Install.Common.Classes.SC_Trace.Write(sMachineOsVersion + " >= 2.6.0.0.0");
                }
                else // OS < Vista
                {
                    SourceCode.Install.Common.Classes.SC_Trace.Write(sMachineOsVersion + " < 2.6.0.0.0");
                    bContinue = true;
                }

                if (bContinue)
                {
                    Version vInstalledWindowsInstallerVersion = new Version(InstallChecker.GetWindowsInstallerVersion());
                    SourceCode.Install.Common.Classes.SC_Trace.Write("Installer version is: " + vInstalledWindowsInstallerVersion.ToString());
                    int iComparisonResult = vInstalledWindowsInstallerVersion.CompareTo(new Version("4.5.0.0"));
                    if (iComparisonResult < 0) // Installer < Vista SP1
                    {
                        SourceCode.Install.Common.Classes.SC_Trace.Write(vInstalledWindowsInstallerVersion.ToString() + " < 4.5.0.0");
                        #region Close Wait
                        LoadingScreen.DoneLoading = true;
                        #endregion
                        if (Global.MsgBox(null, rm.GetString("RUNTIME_PROMPT_HEADING"), string.Format(rm.GetString("WIN_INSTALLER_VERSION_CHECK"), vInstalledWindowsInstallerVersion.ToString()), MessageBoxButtons.OK, true, rm.GetString("WIN_INSTALLER_UPDATE_LINK")) == DialogResult.OK)
                        {
                            return false;
                        }
                    }
                    else if (iComparisonResult > 0) // Installer > Vista SP1
                    {
                        SourceCode.Install.Common.Classes.SC_Trace.Write(vInstalledWindowsInstallerVersion.ToString() + " > 4.5.0.0");
                    }
                    else // Installer = Vista SP1
                    {
                        SourceCode.Install.Common.Classes.SC_Trace.Write(vInstalledWindowsInstallerVersion.ToString() + " = 4.5.0.0");
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception occurred while detecting your version of OS and Windows Installer: " + ex.Message);
            }
            return true;

        }
       #endregion

        /// <summary>
        /// Retrieves the resource manager root from Product.Config in the installation directory.
        /// </summary>
        /// <returns>String representing the last section of the resource manager object.</returns>
        private static string GetResourceRoot()
        {
            // Returns an empty string when the setting node is missing. A missing or unreadable
            // Product.Config is rethrown with a message naming the file; the file is found through
            // the current directory, which ApplicationReady has just set.
            string sReturn = string.Empty;
            XmlDocument xml = new XmlDocument();
            try
            {
                xml.Load("Product.Config");
                XmlNode xNode = xml.DocumentElement.SelectSingleNode("settings/setting [@key='languageResource']");
                if (xNode != null) { sReturn = GetAttributeValue(xNode, "value"); }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not read the resource manager root from Product.Config. Check that the file Product.Config exists.", ex);
            }
            finally { xml = null; }
            return sReturn;
        }

        /// <summary>
        /// Retrieve attribute from a specific XmlNode.
        /// </summary>
        /// <param name="xNode">XmlNode from which the attribute has to be retrieved.</param>
        /// <param name="sAtt">String name of the attribute that has to be retrieved.</param>
        /// <returns>String value of the attribute.</returns>
        private static string GetAttributeValue(XmlNode xNode, string sAtt)
        {
            try
            {
                // A missing attribute makes GetNamedItem return null, and the resulting
                // NullReferenceException is wrapped like any other failure.
                return xNode.Attributes.GetNamedItem(sAtt).Value.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("Error retrieving attribute ", ex);
            }
        }

        /// <summary>
        /// Ensures that the program is not running from a network path.
        /// In such a case it copies the program to a local resource and restarts the application.
        /// </summary>
        private static bool EnsureLocalWorkingFolder()
        {
            // Returns true when the current directory is on a local drive. Otherwise it copies the
            // folder to a fixed folder under the temp path, starts the copy with the '^' argument,
            // and returns false so that this process stops.
            bool bLocalFolder = false;
            Assembly assembly = Assembly.GetExecutingAssembly();
            string cd = Environment.CurrentDirectory;
            string sPath = System.IO.Path.GetFullPath(cd);
            // Name of the executing assembly's file, which is the program the copy will start.
            string sExeFile = Path.GetFileName(assembly.Location);

            string[] drives = System.IO.Directory.GetLogicalDrives();

            foreach (string drive in drives)
            {

                // Local means the path contains a logical drive root such as 'c:\', compared in
                // lower case, whose type is neither Network nor Unknown. A UNC path contains no
                // drive root and a mapped network drive has type Network, so both lead to the
                // copy.
                if (sPath.ToLower().Contains(drive.ToLower()))
                {
                    System.IO.DriveInfo dInfo = new System.IO.DriveInfo(drive);
                    if (dInfo.DriveType != DriveType.Network && dInfo.DriveType != DriveType.Unknown)
                    {
                        bLocalFolder = true;
                        break;
                    }
                }
            }

            if (!bLocalFolder)
            {
                string tempPath = Path.GetTempPath();
                tempPath = Path.Combine(tempPath, @"CALRELIO Installer");
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }

                var source = new System.IO.DirectoryInfo(sPath);
                var target = new System.IO.DirectoryInfo(tempPath);

                // The progress maximum counts every file and folder plus one step for the delete
                // below. Example: three files and one subfolder holding two files give 2 + 3 + 1 =
                // 6, plus 1 is 7. That matches six UpdateProgress calls in CopyFolder and one
                // after the delete.
                int filesCount = GetCopyFolderCount(source);
                filesCount++;

                // The startup splash is released before the copy window appears.
                LoadingScreen.DoneLoading = true;
                StartUp startUp = new StartUp();
                startUp.lblTitle.Text = "Preparing for installation";
                startUp.UpdateProgress(filesCount, 0, 0);
                startUp.UpdateProgress("Copying files...");
                startUp.Show();
                startUp.SetText(String.Empty);
                startUp.Refresh();

                #region Delete files in temp directory
                // Earlier contents of the temp folder are removed first, so the copy holds only
                // the current files.
                SourceCode.Install.Common.Classes.IO.DeleteFolder(target.FullName);
                startUp.UpdateProgress();
                #endregion

                CopyFolder(source, target, startUp);

                // '^' marks the copy as relaunched: its Main then allows a second instance while
                // this one is still running, and the argument is cleared before initialisation.
                Process p = new System.Diagnostics.Process { StartInfo = { FileName = Path.Combine(target.FullName, sExeFile), WorkingDirectory = target.FullName, Arguments = "^" } };



                // The copy is started without waiting for it; this process then closes its window
                // and returns false.
                p.Start();

                startUp.Close();
                startUp.Dispose();
            }

            return bLocalFolder;
        }

        public static int GetCopyFolderCount(DirectoryInfo source)
        {
            // Counts files and subfolders recursively. Each subfolder adds one for itself plus its
            // contents, which matches the UpdateProgress calls that CopyFolder makes.
            int count = 0;

            FileInfo[] files = source.GetFiles();

            DirectoryInfo[] dirs = source.GetDirectories();

            foreach (var directoryInfo in dirs)
            {
                count = count + GetCopyFolderCount(directoryInfo);
            }

            count = count + files.Length + dirs.Length;

            return count;
        }

        public static void CopyFolder(DirectoryInfo source, DirectoryInfo target, StartUp st)
        {
            // Creates the target when it is missing and copies recursively, overwriting existing
            // files. Progress advances once per file and once per finished subfolder.
            if (!target.Exists)
            {
                Directory.CreateDirectory(target.FullName);
            }
            // Copy each file into the new directory.
            FileInfo[] files = source.GetFiles();

            foreach (var fi in files)
            {
                // Attributes are reset on the copy so read-only files end up writable, and
                // File.Copy can then overwrite them on later runs.
                File.Copy(fi.FullName, Path.Combine(target.FullName, fi.Name), true);
                File.SetAttributes(Path.Combine(target.FullName, fi.Name), FileAttributes.Normal);
                st.UpdateProgress();
            }

            // Copy each subdirectory using recursion.
            DirectoryInfo[] dirs = source.GetDirectories();
            foreach (var diSourceSubDir in dirs)
            {
                CopyFolder(diSourceSubDir, new DirectoryInfo(Path.Combine(target.FullName, diSourceSubDir.Name)), st);
                st.UpdateProgress();
            }
        }

        #region Vista SP1
        /// <summary>
        /// Ensures that the C runtime redist is installed.
        /// </summary>
        /// <param name="rm">Resource manager</param>
        /// <returns>Boolean that represents whether the validation passed.</returns>
        private static bool EnsureCRuntimeRedist(ResourceManager rm)
        {
            // Each redistributable maps a display name to an array whose element 0 is the source
            // and element 1 the phase. Only entries whose phase is exactly 'prelaunch' are handled
            // here, but element 1 is read for every entry, so each array needs at least two
            // elements.
            if (Global.ProductConfig.Redistributables.Count > 0)
            {
                #region Extract the key-value pairs for prelaunch redistributables into a string for user prompt:
                // A. Extract the key-value pairs for prelaunch redistributables into a string for user prompt:
                string sKeyValue = string.Empty; int iCount = 0;
                foreach (KeyValuePair<string, string[]> r in Global.ProductConfig.Redistributables)
                {
                    if (r.Value[1].ToString().Equals("prelaunch"))
                    {
                        // Names are gathered one per line for the prompt text.
                        sKeyValue = sKeyValue + Environment.NewLine + r.Key;
                        iCount++;
                    }
                }
                #endregion

                // With nothing to install, the check passes without a prompt.
                if (iCount == 0) // No prelaunch redistributables
                    return true;

                #region Close Wait
                LoadingScreen.DoneLoading = true;
                #endregion

                // Declining the prompt fails the check, which stops setup. Accepting installs the
                // entries in order and stops at the first failure, leaving later ones uninstalled.
                if (Global.MsgBox(null, rm.GetString("RUNTIME_PROMPT_HEADING"), string.Format(rm.GetString("RUNTIME_PROMPT"), sKeyValue), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    foreach (KeyValuePair<string, string[]> r in Global.ProductConfig.Redistributables)
                    {
                        if (r.Value[1].ToString().Equals("prelaunch") && !InstallRedistibutable(r.Key, r.Value[0]))
                        {
                            SourceCode.Install.Common.SourceCodeLog.LogMsg(r.Key, r.Key + " Redistributable not installed because of an unexpected error when trying to install.", SourceCodeLog.MSG_ID.Warning);
                            return false;
                        }
                    }
                }
                else
                {
                    SourceCode.Install.Common.SourceCodeLog.LogMsg("Redistributables", "Redistributables not installed and user elected not to install it.", SourceCodeLog.MSG_ID.Warning);
                    return false;
                }
                                              
            }
            return true;
        }
        #endregion

        /// <summary>
        /// InstallRedistibutable centres its progress window over this form when it is set.
        /// </summary>
        public static Form GetParentForm
        {
            get { return _parentForm; }
            set { _parentForm = value; }
        }

        #region Install Redistibutable
        /// <summary>
        /// Installs indicated redistributable.
        /// </summary>
        public static bool InstallRedistibutable(string sredist, string source)
        {
            // Shows a progress window, then installs one redistributable: an .msi runs through
            // msiexec, a folder goes to InstallRedistibutableDirectory, and anything else runs
            // directly with /q. The result is false only when RunApplication reported 'execution
            // failed', which it does only on an exception, or when this method throws; the
            // installer's exit code is not read.
            StartUp startUp = null;
            string sLog = String.Empty;
            try
            {
                startUp = new StartUp();

                try
                {
                    // With _parentForm null these lines throw, and the catch centres the window on
                    // screen instead. Example: a parent at top 100 with height 600 and a window of
                    // height 200 give a top of 100 + (600 - 200) / 2 = 300.
                    int top = _parentForm.Top + (_parentForm.Height - startUp.Height) / 2;
                    int left = _parentForm.Left + (_parentForm.Width - startUp.Width) / 2;
                    startUp.Top = top;
                    startUp.Left = left;

                }
                catch (Exception)
                {
                    startUp.StartPosition = FormStartPosition.CenterScreen;
                }


                startUp.lblTitle.Text = Global.GetString("TASKBAR");
                // The 120-step maximum matches RunApplication's 120 one-second polls, each of
                // which advances the bar.
                startUp.UpdateProgress(120, 0, 0);
                startUp.TopMost = true;
                Global_Setup.StopBusy(_parentForm);
                startUp.Show();
                startUp.Refresh();
                startUp.TopMost = false;
                string redist = "Redistributable";

                try
                {
                    // The last 'Redistributable' in the name is cut out for display, so 'C++
                    // Redistributable x64' shows as 'C++  x64'. A name without that word makes
                    // Remove throw, and the full name is shown instead.
                    int oldredist = sredist.LastIndexOf(redist, StringComparison.OrdinalIgnoreCase);
                    string stringr = sredist.Remove(oldredist, redist.Length).Insert(oldredist, "");
                    stringr.Trim();
                    SourceCode.Install.Common.Classes.SC_Trace.Write("New Redist name: " + stringr);
                    startUp.UpdateProgress(string.Format(Global.GetString("RUNTIME_REDIST"), ": " + stringr));
                }
                catch
                {
                    startUp.UpdateProgress(string.Format(Global.GetString("RUNTIME_REDIST"), ": " + sredist));
                }


                string sParams = "/q";

                if (source.EndsWith(".msi"))
                {
                    // For an .msi, the arguments carry the MSI path resolved against the current
                    // directory, and source becomes the absolute msiexec path. Path.Combine below
                    // then returns that absolute path unchanged.
                    sParams = "/i \"" + Path.Combine(Environment.CurrentDirectory, source) + "\" /quiet";
                    source = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"msiexec.exe");
                }


                string fullSourcePath = Path.Combine(Environment.CurrentDirectory, source);

                // A source that is a folder takes the folder route, and its result is returned
                // directly.
                if (Directory.Exists(fullSourcePath))
                {
                    return InstallRedistibutableDirectory(fullSourcePath, startUp);
                }


                // IntPtr.Size 8 means a 64-bit process; both branches make the same call and
                // differ only in their log text.
                if (System.IntPtr.Size == 8)
                {
                    #region Run as 64 bit process
                    RunApplication(source, sParams, out sLog, startUp);
                    startUp.UpdateProgress();

                    if (sLog.Contains("execution failed"))
                    {
                        SourceCode.Install.Common.SourceCodeLog.LogMsg(sredist, @"WARNING: " + sredist + @" installation failed. Please install manually. Required for CALRELIO to run successfully. Output: " + sLog, SourceCodeLog.MSG_ID.Error);
                        return false;
                    }
                    else
                    {
                        SourceCode.Install.Common.SourceCodeLog.LogMsg(sredist, sredist + @"  installed successfully. Output: " + sLog, SourceCodeLog.MSG_ID.Info);
                        return true;
                    }
                    #endregion
                }

                #region Run as 32 bit process
                RunApplication(source, sParams, out sLog, startUp);
                startUp.UpdateProgress();

                if (sLog.Contains("execution failed"))
                {
                    SourceCode.Install.Common.SourceCodeLog.LogMsg("installRedistibutable", sredist + @" - installation failed. Please install manually. Required for server to start successfully. Output: " + sLog, SourceCodeLog.MSG_ID.Error);
                    return false;
                }
                else
                {
                    SourceCode.Install.Common.SourceCodeLog.LogMsg("installRedistibutable", sredist + @" - Output: " + sLog, SourceCodeLog.MSG_ID.Info);
                    return true;
                }
                #endregion
            }
            catch
            {
                SourceCode.Install.Common.SourceCodeLog.LogMsg("installRedistibutable", @"WARNING: " + sredist + @" installation failed. Please install manually. Required for server to start successfully. Output: " + sLog, SourceCodeLog.MSG_ID.Error);
                return false;
            }
            finally
            {
                // On every outcome the bar is filled, 'Complete' is shown for half a second, and
                // the window is closed and disposed.
                if (startUp != null)
                {
                    startUp.UpdateProgress(120);
                    startUp.UpdateProgress("Complete");
                    Thread.Sleep(500);
                    startUp.Close();
                    startUp.Hide();
                    startUp.Dispose();
                }
            }
        }

        private static bool InstallRedistibutableDirectory(string fullSourcePath, StartUp st)
        {
            // A folder holding any .dll at any depth is treated as assemblies for the GAC. Each
            // DLL that GacInfo says should be installed is added, and the result is true if at
            // least one was added. A folder without DLLs is read as per-OS packages, and only the
            // first file whose version and architecture match this machine is installed.
            SC_Trace.WriteIndent("Start Install Redistributable Directory");

            bool result = false;

            List<string> dlls = new List<string>();

            string[] files = Directory.GetFiles(fullSourcePath, "*.dll", SearchOption.AllDirectories);
            foreach (string f in files)
            {
                dlls.Add(f);
            }

            if (dlls.Count != 0)
            {
                foreach (var dll in dlls)
                {
                    var newVersion = new Version(FileVersionInfo.GetVersionInfo(dll).FileVersion);

                    if (GacInfo.AssemblyShouldBeInstalled(dll))
                    {
                        if (GacInfo.GacAssembly(dll))
                        {
                            result = true;
                        }
                    }
                }
            }
            else
            {
                List<Redistributable> redistributables = new List<Redistributable>();

                foreach (string file in Directory.GetFiles(fullSourcePath, "*.*", SearchOption.AllDirectories))
                {
                    // Every file becomes a Redistributable, so each name in such a folder must
                    // follow the version-name-architecture pattern or the constructor throws.
                    redistributables.Add(new Redistributable(file));
                }

                SC_Trace.Write("Found '{0}' redistributables in directory '{1}'", redistributables.Count, fullSourcePath);

                // The OS version is matched as major.minor, such as 6.1, and any processor
                // architecture other than x86 counts as x64.
                string myWindowsVersion = String.Format("{0}.{1}", System.Environment.OSVersion.Version.Major, System.Environment.OSVersion.Version.Minor);
                string myArchitecture = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE").Equals("x86", StringComparison.OrdinalIgnoreCase) ? "x86" : "x64";
                SC_Trace.Write("Current OS Information: {0} {1}", myWindowsVersion, myArchitecture);

                foreach (var redistributable in redistributables)
                {
                    if (redistributable.Architecture.Equals(myArchitecture, StringComparison.OrdinalIgnoreCase) &&
                        redistributable.WindowsVersion.Equals(myWindowsVersion))
                    {
                        SC_Trace.Write("Found redistributable match: {0} ", redistributable.FullPath);
                        // Only the first match is installed and its result is returned; when
                        // nothing matches, the result stays false.
                        result = InstallRedistributable(redistributable, st);
                        break;
                    }
                }
            }


            SC_Trace.WriteUnindent("End Install Redistributable Directory");

            return result;
        }

        public static bool InstallRedistributable(Redistributable redistributable, StartUp st)
        {
            SC_Trace.WriteIndent("Start Install Redistributable");

            string executableFilePath = String.Empty;
            string args = String.Empty;

            // EXE runs itself, MSU goes through wusa.exe and MSI through msiexec, all quietly. Any
            // other type runs nothing and returns false.
            switch (redistributable.Type)
            {
                case "EXE":
                    executableFilePath = redistributable.FullPath;
                    args = @"/quiet /norestart";
                    break;
                case "MSU":
                    executableFilePath = Path.Combine(Environment.SystemDirectory, "wusa.exe");
                    args = String.Format(@"""{0}"" /quiet /norestart", redistributable.FullPath);
                    break;
                case "MSI":
                    executableFilePath = Path.Combine(Environment.SystemDirectory, "msiexec.exe");
                    args = String.Format(@"/i ""{0}"" /quiet", redistributable.FullPath);
                    break;
                default:

                    SC_Trace.Write("No associated action found for redistributable type: '{0}'", redistributable.Type);

                    break;
            }

            bool result = false;
            string stLog = String.Empty;

            if (!String.IsNullOrEmpty(executableFilePath))
            {
                RunApplication(executableFilePath, args, out stLog, st);

                st.UpdateProgress();

                // Success here again means RunApplication raised no exception.
                result = !stLog.Contains("execution failed");
            }
            else
            {
                SC_Trace.Write("No know action for '{0}'", redistributable.FullPath);
            }

            SC_Trace.WriteUnindent("End Install Redistributable");

            return result;
        }
        #endregion

        /// <summary>
        /// Runs file without showing a window
        /// </summary>
        public static void RunApplication(string sApplication, string sArgs, out string sLog, StartUp UpdateProgress)
        {
            // Defaults to no shell execute, so standard output is captured into sLog.
            RunApplication(sApplication, sArgs, out sLog, false, UpdateProgress);
        }

        /// <summary>
        /// Runs file without showing a window
        /// </summary>
        public static void RunApplication(string sApplication, string sArgs, out string sLog, bool useShellExecute, StartUp UpdateProgress)
        {
            // The path is made absolute and its folder used as the working directory. The loop
            // polls once a second for up to 120 seconds, advancing the bar on each tick. With
            // output redirected, ReadToEnd then reads until the process's output stream ends. Any
            // exception becomes an sLog starting with the application name and 'execution failed',
            // the marker that callers test for.
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();

                string sAppPath = Path.GetFullPath(sApplication);
                process.StartInfo.FileName = sAppPath;
                process.StartInfo.Arguments = sArgs;
                process.StartInfo.WorkingDirectory = Path.GetDirectoryName(sAppPath);
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                process.StartInfo.UseShellExecute = useShellExecute;
                // Output can only be redirected without shell execute, so the two settings are
                // tied together.
                process.StartInfo.RedirectStandardOutput = !useShellExecute;

                process.Start();
                for (int i = 0; i < 120; i++)
                {
                    if (process.HasExited)
                        break;
                    Thread.Sleep(1000);
                    UpdateProgress.UpdateProgress();
                }

                if (!useShellExecute)
                {
                    sLog = sApplication + " successfully executed: " + process.StandardOutput.ReadToEnd();
                }
                else
                {
                    sLog = String.Empty;
                }
            }
            catch (Exception exc)
            {
                sLog = sApplication + " execution failed: " + exc.Message;
            }
        }

        /// <summary>
        /// Decided in Main before ApplicationReady: true for a lone '^' or for any /lu: switch.
        /// </summary>
        static bool allowSecondInstance = false;

        #region Ensure single application instance
        /// <summary>
        /// Using Mutex to ensure Single App Instance
        /// </summary>
        private static bool ensureSingleAppInstance(ref string[] sArgs)
        {
            // The mutex name is the executing assembly's full name, so processes of the same
            // assembly share it. When the mutex already exists, this process does not own it,
            // reports itself as not single, and brings the other process's window forward.
            bool blnIsSingleInstance = true;
            if (!allowSecondInstance)
            {
                bool bCreatedNew;
                string sGuid = System.Reflection.Assembly.GetExecutingAssembly().GetName().FullName;
                _mut = new Mutex(true, sGuid, out bCreatedNew);
                if (bCreatedNew)
                {
                    blnIsSingleInstance = true;
                }
                else
                {
                    blnIsSingleInstance = false;
                    #region Activate/Restore window of un-installer
                    try
                    {
                        // Other processes with this process's name are activated, and the current
                        // one is skipped by its Id.
                        Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
                        foreach (Process process in processes)
                        {
                            //only one process should exist, however if there is another process detected, and it isnt the current process then attempt to give it focus
                            if (process.Id != Process.GetCurrentProcess().Id)
                            {
                                WindowsHelper.ActivateWindowByHandle(UInt32.Parse(process.MainWindowHandle.ToString()));
                            }

                        }
                    }catch{ }
                    #endregion
                }
            }
            else
            {
                //if it is a CommandSwitch argument(contains /lu:), it should not be overwritten.
                if (!string.Join(" ", sArgs).ToLower().Contains("/lu:"))
                {
                    // Clearing the arguments here is what drops a lone '^'; a /lu: command line
                    // keeps its arguments.
                    sArgs = new string[0];
                }
              
            }


            return blnIsSingleInstance;
        }
        #endregion Ensure single application instance


        #region Windows Installer Service Running
        /// <summary>
        /// Returns true when Windows Installer is free to use, and always returns true for a
        /// process not named Setup. If the global _MSIExecute mutex exists, the method waits up to
        /// timeout milliseconds for it and returns whether it was acquired, releasing it at once.
        /// If the mutex does not exist, the process list is scanned instead; false is returned when
        /// another process whose name ends in 'setup' is found, unless a second instance is
        /// allowed.
        /// </summary>
        public static bool IsInstallerMutexRunning(int timeout)
        {
            #region Restrict method execution to wizard app (Setup.exe)
            string appname = Path.GetFileNameWithoutExtension(
                Process.GetCurrentProcess().MainModule.FileName).Split('.')[0];
            if (!appname.Equals("Setup", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            #endregion

            #region Check if installer mutex is available . 

            Mutex installLock = null;
            try
            {
                // When the mutex does not exist, OpenExisting throws
                // WaitHandleCannotBeOpenedException, and the method continues to the process scan
                // below.
                installLock = Mutex.OpenExisting("Global\\_MSIExecute", MutexRights.FullControl );
                bool signalled = installLock.WaitOne(timeout, false);
                if (signalled)
                {
                    installLock.ReleaseMutex();
                }
                return signalled; 
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                #region EXCEPTION: installer mutex is unavailable - continue execution
                // mutex not available - continue execution
                #endregion
            }
            catch (ObjectDisposedException)
            {
                #region EXCEPTION: disposed mutex  - continue
                // hope for the best...installer should now be available.
                #endregion
            }
            finally
            {
                if (installLock != null)
                {
                    installLock = null;
                }
            }
            #endregion

            try
            {
                Process[] allProcess = Process.GetProcesses();
                foreach (Process setup in allProcess)
                {
                    // Finding such a process brings its main window forward before returning
                    // false; errors while scanning are ignored, and the result is then true.
                    if (setup.ProcessName.ToLower().EndsWith("setup") &&
                         setup.Id != Process.GetCurrentProcess().Id &&
                         setup.GetType() == Process.GetCurrentProcess().GetType() &&
                         !allowSecondInstance
                         )
                    {
                        WindowsHelper.ActivateWindowByHandle(UInt32.Parse(setup.MainWindowHandle.ToString()));
                        return false;
                    }
                }
            }
            catch { }
            return true;
        }
        #endregion
        #region Launch Startup Here
        private static void LaunchStartup()
        {
            // Application.Run blocks this thread until the splash form closes, so BringToFront
            // only runs after that.
            Application.Run(LoadingScreen);
            LoadingScreen.BringToFront();
        }
        #endregion

        /// <summary>
        /// Describes a package file whose name encodes its target: once 'Windows' is removed, the
        /// text up to the first hyphen is the OS version, the next part is the name, and the rest
        /// is the architecture.
        /// </summary>
        public struct Redistributable
        {
            public string WindowsVersion;
            public string Name;
            public string Architecture;
            public string Type;
            public string FullPath;

            public Redistributable(string redistFullPath)
            {
                FullPath = redistFullPath;
                // The upper-case extension without its dot, such as MSU, selects the install
                // command in InstallRedistributable.
                Type = Path.GetExtension(FullPath).ToUpper().Trim('.');

                string sExeFileName = System.IO.Path.GetFileNameWithoutExtension(redistFullPath).Replace("Windows", String.Empty);

                // Get version number from file name 
                int iIndex = sExeFileName.IndexOf("-");
                // Example: Windows6.1-KB100-x64.msu becomes 6.1-KB100-x64, giving WindowsVersion
                // 6.1, Name KB100 and Architecture x64. A name with fewer than two hyphens gives
                // IndexOf -1, and Substring throws.
                WindowsVersion = sExeFileName.Substring(0, iIndex);
                sExeFileName = sExeFileName.Remove(0, iIndex + 1);

                // Get description from file name
                iIndex = sExeFileName.IndexOf("-");
                Name = sExeFileName.Substring(0, iIndex);
                sExeFileName = sExeFileName.Remove(0, iIndex + 1);


                // Get architecture from file name
                Architecture = sExeFileName;
            }
        }

        /// <summary>
        /// Initialised with the class, so it exists before Main's first line starts logging.
        /// </summary>
        public static SimpleLogging simpleLogger = new SimpleLogging();
    }
}
