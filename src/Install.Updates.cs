#region Imported Namespaces

// Std Namespaces
using System;
using System.IO;

// Microsoft Namespaces
using System.Management.Automation;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.ServiceProcess;
using System.Threading;
using System.Security.AccessControl;

// SourceCode Namespaces
using SourceCode.Configuration.Authoring;
using SourceCode.Configuration.Checklist;

using SourceCode.Install;
using SourceCode.Install.Common;
using SourceCode.Install.DatabaseUpgrade;
using SourceCode.Install.Package;
using SourceCode.Install.Windows;
using SourceCode.Install.Common.Classes;

using SourceCode.SetupManager;

#endregion Imported Namespaces

namespace SourceCode.SetupManager
{
    partial class Install
    {
        #region Methods

        #region Public

        /// <summary>
        /// Runs two independent clean-ups, one for each framework machine.config, in separate try
        /// blocks so a failure in the first still lets the second run; each one is skipped with an
        /// information log when its file is absent.
        /// </summary>
        public void RemoveMachingConfigEntries()
        {
            // Declared outside the try blocks so each catch can log the path that was being
            // processed when it failed.
            string configFile = string.Empty;

            try
            {
                //Use the machine.config path to create a full path to the file   
                configFile = Path.Combine(Environment.GetEnvironmentVariable("windir"), @"Microsoft.NET\Framework\v2.0.50727\CONFIG\machine.config");

                // Entries are only built when the file exists; otherwise the method just logs that
                // the file was skipped.
                if (File.Exists(configFile))
                {
                    // Create the new ConfigUpdate objects - reinitialised for each config file
                    ConfigUpdateEntry ue1 = new ConfigUpdateEntry(@"configSections\section[@name='Sourcecode.configuration']",
                                          string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, false);

                    // Each entry is a node path, optionally with an attribute predicate, plus four
                    // empty strings, the same one-element array and false; only the path differs
                    // between entries.
                    ConfigUpdateEntry ue2 = new ConfigUpdateEntry(@"configSections\section[@name='Sourcecode.Data.SmartObjectsClient']",
                                           string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, false);

                    ConfigUpdateEntry ue3 = new ConfigUpdateEntry(@"system.web\compilation\assemblies\add[@Assembly='SourceCode.Workflow.TaskList']",
                                           string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, false);

                    // Unlike the others, this path is a bare element name with no parent path or
                    // attribute predicate.
                    ConfigUpdateEntry ue4 = new ConfigUpdateEntry("sourcecode.configuration",
                                           string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, false);

                    // Create our Global Settings
                    ConfigUpdateSettings MS = new ConfigUpdateSettings(configFile);

                    // count and process the entries in the xml file
                    MS.ConfigEntries.Add(ue1);
                    MS.ConfigEntries.Add(ue2);
                    MS.ConfigEntries.Add(ue3);
                    MS.ConfigEntries.Add(ue4);

                    // The entries are applied in one UpdateConfig call against the settings object
                    // that holds the file path, using the shared Global.ConfigVariables.
                    ConfigFunctions cf = new ConfigFunctions(Global.ConfigVariables);
                    cf.UpdateConfig(MS);

                    SourceCodeLog.LogMsg("Uninstall", "Machine.config clean success: " + configFile, SourceCodeLog.MSG_ID.Information);
                }
                else
                {
                    SourceCodeLog.LogMsg("Uninstall", "Machine.config does not exist. Skipping cleanup: " + configFile, SourceCodeLog.MSG_ID.Information);
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "Machine.config clean failed: " + configFile + " Exception: " + ex.Message, SourceCodeLog.MSG_ID.Error);
            }

            // v4.0
            try
            {
                //Use the machine.config path to create a full path to the file   
                configFile = Path.Combine(Environment.GetEnvironmentVariable("windir"), @"Microsoft.NET\Framework\v4.0.30319\CONFIG\machine.config");

                if (File.Exists(configFile))
                {
                    // The second file gets its own, smaller set of entries; the section name here
                    // differs in case from the first block's entry.
                    ConfigUpdateEntry ovEntry01 = new ConfigUpdateEntry(@"configSections\section[@name='SourceCode.Data.SmartObjectsClient']",
                    string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, false);

                    ConfigUpdateEntry ovEntry02 = new ConfigUpdateEntry(@"system.data\DbProviderFactories\add[@name='K2 SmartObjects Data Provider']",
                    string.Empty, string.Empty, string.Empty, string.Empty, new string[] { "8" }, false);

                    // A fresh settings object and ConfigFunctions are built for this file, so
                    // nothing carries over from the first block.
                    ConfigUpdateSettings ovSettings = new ConfigUpdateSettings(configFile);

                    ovSettings.ConfigEntries.Add(ovEntry01);
                    ovSettings.ConfigEntries.Add(ovEntry02);

                    ConfigFunctions cf = new ConfigFunctions(Global.ConfigVariables);
                    cf.UpdateConfig(ovSettings);

                    SourceCodeLog.LogMsg("Uninstall", "Machine.config clean success: " + configFile, SourceCodeLog.MSG_ID.Information);
                }
                else
                {
                    SourceCodeLog.LogMsg("Uninstall", "Machine.config does not exist. Skipping cleanup: " + configFile, SourceCodeLog.MSG_ID.Information);
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg("Uninstall", "Machine.config clean failed: " + configFile + " Exception: " + ex.Message, SourceCodeLog.MSG_ID.Error);
            }
        }

        /// <summary>
        /// Deletes three shell subkeys under HKEY_CLASSES_ROOT, but only when the product type
        /// matches one specific string, ignoring case, and the STUDIO component is reported as
        /// installed.
        /// </summary>
        private void RemovePointKeys()
        {
            if ((Global.sProductType.Equals("K2 blackpoint", StringComparison.OrdinalIgnoreCase))
            && Global.ProductConfig.GetComponent("STUDIO").ComponentInstalled)
            {
                // remove Point.Project process
                string[] sPointKeyPath = new string[3] { @"K2.Project\shell", @"k2x.process\shell", @"smartobject\shell" };

                // Each key is handled in its own try block, so a failure on one key does not stop
                // the rest from being deleted.
                foreach (string sKeyPath in sPointKeyPath)
                {
                    try
                    {
                        // The open is an existence test, because DeleteSubKeyTree throws when the
                        // key is missing; a null result means the key is left alone.
                        Microsoft.Win32.RegistryKey regKeyTest = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(sKeyPath);

                        if (regKeyTest != null)
                        {
                            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(sKeyPath);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches an installer message by the text before its first '#'; for example
        /// "PROGRESS#1: 0 2: 500 3: 0 4: 1" goes to ShowProg with everything after the '#'.
        /// </summary>
        public void Log(string message)
        {
            string[] MessageParts = message.Split('#');

            // INFO messages are only logged, with return values 0, 1 and 3 reworded as Success,
            // Failed and Error, and then the method returns before the switch.
            if (MessageParts[0] == "INFO")
            {
                if (MessageParts.Length > 1)
                {
                    string msg = message.Trim();
                    msg = msg.Replace("Return value 0", "Success");
                    msg = msg.Replace("Return value 1", "Failed");
                    msg = msg.Replace("Return value 3", "Error");
                    SourceCodeLog.LogMsg(ToString(), msg, SourceCodeLog.MSG_ID.Information);
                }
                return;
            }
            else if (MessageParts[0] == "ACTIONDATA")
            {
                // ACTIONDATA is logged here and then also falls into the switch's default case,
                // where ShowInfo drops it because the text contains "ACTIONDATA".
                if (MessageParts.Length > 1)
                    SourceCodeLog.LogMsg(ToString(), message, SourceCodeLog.MSG_ID.Information);
            }

            switch (MessageParts[0])
            {
                case "ACTIONSTART":
                    if (MessageParts.Length > 1)
                        SourceCodeLog.LogMsg(ToString(), message, SourceCodeLog.MSG_ID.Information);

                    // Keeps the text after the last ':' and then after the last '.', so
                    // "ACTIONSTART#Action 10:00: Setup.InstallFiles" passes "InstallFiles" to
                    // ShowInfo.
                    string[] MessageParts2 = MessageParts[1].Split(new char[1] { ':' });
                    int TotalParts = MessageParts2.Length;
                    string[] remove = MessageParts2[TotalParts - 1].Split('.');

                    ShowInfo(remove[remove.Length - 1]);
                    break;

                case "PROGRESS":
                    if (MessageParts.Length > 1)
                    {
                        ShowProg(MessageParts[1]);
                    }
                    break;

                case "ERROR":
                    if (MessageParts.Length > 1)
                        SourceCodeLog.LogMsg(ToString(), MessageParts[1], SourceCodeLog.MSG_ID.Error);
                    break;

                // FATALEXIT is logged as an error, the same way as ERROR; neither one stops
                // processing here.
                case "FATALEXIT":
                    if (MessageParts.Length > 1)
                        SourceCodeLog.LogMsg(ToString(), MessageParts[1], SourceCodeLog.MSG_ID.Error);
                    break;

                // Unrecognised prefixes go to ShowInfo, which filters out messages by their text
                // before raising the message event.
                default:
                    ShowInfo(message);
                    break;
            }
        }

        /// <summary>
        /// Raises the message event with the trimmed text only if it contains none of five marker
        /// words; the match is case-sensitive and finds the words anywhere, so a message containing
        /// "END" anywhere is dropped.
        /// </summary>
        public void ShowInfo(string message)
        {
            if (!message.Contains("ACTIONDATA"))
                if (!message.Contains("END"))
                    if (!message.Contains("COMMONDATA"))
                        if (!message.Contains("ACTIONSTART"))
                            if (!message.Contains("INITIALIZE"))
                                ProgressMessageUpdateEvent(message.Trim());
        }

        /// <summary>
        /// Forwards the values to UpdateComponentProgressEvent in the same order; ShowProg uses -1
        /// for arguments it does not want to set.
        /// </summary>
        public void UpdateProg(int Prog, int iTotal, int iTick)
        {
            UpdateComponentProgressEvent(Prog, iTotal, iTick);
        }

        /// <summary>
        /// Parses a colon-separated progress record into integers and turns two of its modes into
        /// component progress updates; any parse failure is swallowed, and nothing is reported.
        /// </summary>
        public void ShowProg(string Progress)
        {
            string progress = Progress;
            int iTotal = 0;
            int iTick = 0;
            int iProg = 0;


            string[] pieces = Progress.Split(new char[1] { ':' });

            try
            {
                // Records with fewer than four colon-separated pieces are ignored.
                if (pieces.Length >= 4)
                {
                    string[] vals = progress.Split(new char[1] { ':' });

                    // Each piece still ends with the next field's label, so the matching digit is
                    // trimmed first: for "1: 0 2: 500 3: 0 4: 1", vals[1] " 0 2" gives iTick 0,
                    // vals[2] " 500 3" gives iTotal 500, and vals[3] " 0 4" gives iProg 0.
                    iProg = Convert.ToInt32(vals[3].Trim(new char[1] { '4' }).Trim());
                    iTotal = Convert.ToInt32(vals[2].Trim(new char[1] { '3' }).Trim());
                    iTick = Convert.ToInt32(vals[1].Trim(new char[1] { '2' }).Trim());
                    // The first field is parsed and its value is discarded, so a non-numeric first
                    // field still aborts the whole record through the catch.
                    Convert.ToInt32(vals[0].Trim(new char[1] { ' ' }).Trim());

                    switch (iTick)
                    {
                        // switch for iTick values.
                        case 3:
                            break;

                        case 0://Donot want these increments - all progress should be driven by Setup
                            // With iTick 0, for example iTotal 500, this calls UpdateProg(-1, 500,
                            // -1).
                            UpdateProg(-1, iTotal, -1);
                            break;

                        case 2:
                            // With iTick 2, iTotal is passed in the third argument: UpdateProg(0,
                            // -1, iTotal).
                            UpdateProg(0, -1, iTotal);
                            break;

                        default:
                            // catching changes in numeral (int) flags set onto the Progress xml node
                            break;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion Public

        #region Private
        /// <summary>
        /// Returns whether the global installer mutex could be taken within timeout milliseconds;
        /// when it is taken it is released straight away, so the call only waits for availability.
        /// </summary>
        private bool waitForInstallerMutex(int timeout)
        {
            Mutex Msiexecmutex = null;

            try
            {
                // FullControl is requested because the method both waits on the mutex and releases
                // it.
                Msiexecmutex = Mutex.OpenExisting(@"Global\_MSIExecute", MutexRights.FullControl);
                bool result = Msiexecmutex.WaitOne(timeout, false);
                if (result)
                {
                    Msiexecmutex.ReleaseMutex();
                }

                // False means the wait timed out while another process still held the mutex.
                return result;
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                //MSIEXEC Mutex does not yet exist, safe to install our stuff...
                return true;
            }
            catch (ObjectDisposedException)
            {
                // can this happen? Mutex was opened to quickly by something else and closed again before we could use it? 
                return true;
            }
            finally
            {
                // Only clears the local reference; the handle is not explicitly closed here.
                if (Msiexecmutex != null)
                {
                    Msiexecmutex = null;
                }
            }
        }

        /// <summary>
        /// Applies one patch file through msiexec and decides success by querying whether the patch
        /// is registered for the product, not by msiexec's exit code.
        /// </summary>
        private bool RunUpdate(string sUpdateFile, string sProdGuid, string args)
        {
            // A false result means another installer held the mutex for the whole wait, and the
            // patch is not attempted at all.
            bool WaitForMutex = waitForInstallerMutex(180000); //3 minutes

            if (WaitForMutex)
            {
                try
                {
                    int lastSlashInUpdateFileName = sUpdateFile.LastIndexOf("\\");
                    // Keeps the name after the last backslash, so "Updates\Fix1.msp" gives
                    // "Fix1.msp" and the log file SetupDir\Log\Fix1.log.
                    string sUpdateFileName = sUpdateFile.Substring(lastSlashInUpdateFileName + 1);
                    string sLogFile = System.IO.Path.Combine(System.IO.Path.Combine(Global.ProductConfig.SetupDir, "Log"), sUpdateFileName.Replace(".msp", ".log"));

                    ProgressMessageUpdateEvent(@"Updating: " + sUpdateFileName);
                    // Relative paths are resolved against the current directory; if sUpdateFile is
                    // already rooted, Path.Combine returns it unchanged.
                    string sQualifiedFile = System.IO.Path.Combine(System.Environment.CurrentDirectory, sUpdateFile);

                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.Arguments = @"/q /lvx """ + sLogFile + @""" /p """ + sQualifiedFile + @""" " + args;
                    // The arguments are logged before MsiAccess.CommandLine rewrites them, so the
                    // log shows the pre-rewrite form.
                    SourceCodeLog.LogMsg("RunUpdate", "msiexec arguments: " + p.StartInfo.Arguments, SourceCodeLog.MSG_ID.Information);
                    p.StartInfo.Arguments = MsiAccess.CommandLine(p.StartInfo.Arguments);
                    p.StartInfo.FileName = "msiexec";
                    // Runs msiexec from the folder that holds the patch, which is the part of the
                    // qualified path before its last backslash.
                    p.StartInfo.WorkingDirectory = sQualifiedFile.Substring(0, sQualifiedFile.LastIndexOf(@"\"));
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.Start();

                    //Start the wait
                    int iLoop = 0;
                    UpdateComponentProgressEvent(iLoop, UPDATE_TIMEOUT, 1);
                    // Polls every 100 ms for at most UPDATE_TIMEOUT ticks and raises a progress
                    // event each tick, so the bar is driven by elapsed time rather than by real
                    // patch progress.
                    while (!p.HasExited && (iLoop < UPDATE_TIMEOUT))
                    {
                        iLoop++;
                        UpdateComponentProgressEvent(iLoop, UPDATE_TIMEOUT, 1);
                        System.Threading.Thread.Sleep(100);
                    }
                    //Extra wait to force assembly registration to properly complete up to 3 minutes
                    if (!p.HasExited)
                    {
                        // If msiexec is still running after the polling loop, this waits up to
                        // three more minutes; a timeout only logs a warning and processing
                        // continues.
                        bool exited = p.WaitForExit(180000);	//3 minutes
                        if (!exited)
                        {
                            SourceCodeLog.LogMsg("RunUpdate", "Timeout while waiting for patch to finish during extra 3 minutes: " + sQualifiedFile, SourceCodeLog.MSG_ID.Warning);
                        }
                        else
                        {
                            SourceCodeLog.LogMsg("RunUpdate", @"Patch for file: " + sQualifiedFile + @" completed during extra 3 minutes.", SourceCodeLog.MSG_ID.Information);
                        }
                    }
                    // The "Success" log only means the process ended; the patch check below
                    // decides the return value.
                    if (p.HasExited)
                    {
                        SourceCodeLog.LogMsg("RunUpdate", "RunUpdate: Success", SourceCodeLog.MSG_ID.Information);
                    }

                    // Fills the component bar whether or not msiexec has exited.
                    UpdateComponentProgressEvent(UPDATE_TIMEOUT, UPDATE_TIMEOUT, 1);

                    // The patch code read from the .msp file is checked against the product code;
                    // if it is not installed for that product, an error is logged and false is
                    // returned.
                    if (InstallChecker.IsProductPatchInstalled(sProdGuid, InstallChecker.GetmspGUID(sUpdateFile)))
                        return true;

                    SourceCodeLog.LogMsg("RunUpdate", "The patch was not installed.", SourceCodeLog.MSG_ID.Error);
                    return false;
                }
                catch (Exception ex)
                {
                    // Any exception, including one from starting msiexec, is logged with its type
                    // and stack trace, and the method returns false after filling the bar.
                    SourceCodeLog.LogMsg("RunUpdate", "Exception occurred while trying to run patch: " + sUpdateFile + " Exception Type: " + ex.GetType().Name + " Exception Msg: " + ex.Message + " Stacktrace: " + ex.StackTrace, SourceCodeLog.MSG_ID.Error);

                    //Ensure Progressbar gets a full update.
                    UpdateComponentProgressEvent(UPDATE_TIMEOUT, UPDATE_TIMEOUT, 1);
                    return false;
                }
            }
            else
            {
                //Ensure Progressbar gets a full update.
                UpdateComponentProgressEvent(UPDATE_TIMEOUT, UPDATE_TIMEOUT, 1);

                // The message asks for a later retry because the patch was never started.
                SourceCodeLog.LogMsg("RunUpdate", "A timeout occured while waiting for the Windows Installer mutex. Please run the patch again later to solve the problem for file: " + sUpdateFile, SourceCodeLog.MSG_ID.Error);
                return false;
            }
        }
        #endregion Private

        #endregion Methods

        #region Events
        public event ComponentEventHandler ComponentProcessingStarted;
        public event ComponentEventHandler ComponentProcessingFinished;
        public event ProgressUpdateEventHandler TotalProgressUpdateEvent;
        public event ProgressSetEventHandler TotalProgressSetEvent;
        /// <summary>
        /// Raised with status text by ShowInfo and RunUpdate; raising it with no subscriber would
        /// throw.
        /// </summary>
        public event ProgressMessageUpdateEventHandler ProgressMessageUpdateEvent;
        /// <summary>
        /// Takes progress, total and tick in that order; RunUpdate passes the loop count against
        /// UPDATE_TIMEOUT with tick 1.
        /// </summary>
        public event UpdateComponentProgressEventHandler UpdateComponentProgressEvent;
        public event WorkerProcessFinishedEventHandler WorkerProcessFinishedEvent;
        public event HeaderUpdateEventHandler HeaderUpdateEvent;
        #endregion Events
    }
}
