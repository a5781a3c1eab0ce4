/*
 * Installer steps for the upgrade, repair and removal paths of a partial Install class. They
 * restore host server config backups and merge their WCF section, remove obsolete or selected MSI
 * products, repair InstallDir registry values, run msiexec repairs, and clean up shortcuts,
 * uninstall entries and per-user Visual Studio keys. Every method reads the shared
 * Global.ProductConfig (InstallDir, Name, SetupDir, UpgradeItems, components). The component
 * removals report failure through Global_Setup.bErrors. Most steps catch and log their own
 * exceptions, so a failed step does not stop the caller. The orphan-shortcut method is the
 * exception, because its last block can still throw.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.ServiceProcess;
using System.Windows.Forms;
using Microsoft.Web.Administration;
using Microsoft.Win32;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.DatabaseUpgrade;
using SourceCode.Install.Package;
using InstallSupport = SourceCode.Install.Common.Classes.InstallSupport;
using UninstallSupport = SourceCode.Install.Common.Classes.UninstallSupport;

namespace SourceCode.SetupManager
{
    partial class Install
    {
        #region Renaming host server files

        /// <summary>
        /// Rebuilds K2HostServer.exe.config from the backup files. When both backups exist, the
        /// K2HostServer.config backup becomes the base file, and the system.serviceModel section
        /// from the exe.config backup replaces any such section in it. Each backup that is used is
        /// then renamed by appending the product name, so a later run no longer finds it. When only
        /// one backup exists, it is copied over the final file unchanged. When none exists, only a
        /// trace line is written.
        /// </summary>
        private void RenameHostServerConfig()
        {
            SC_Trace.WriteIndent("Start Rename hostserver config");
            // The merge below depends on this order: index 0 is the HostServer.config backup,
            // which becomes the base, and index 1 is the exe.config backup, which donates the
            // serviceModel section.
            var OldFilesToRestore = new string[2] {Path.Combine(Global.ProductConfig.InstallDir, @"Host Server\Bin\K2HostServer.config_backup"),
                                                    Path.Combine(Global.ProductConfig.InstallDir, @"Host Server\Bin\K2HostServer.exe.config_backup")};
            var finalConfigFile = Path.Combine(Global.ProductConfig.InstallDir, @"Host Server\Bin\K2HostServer.exe.config");

            try
            {
                if (File.Exists(OldFilesToRestore[0]) && File.Exists(OldFilesToRestore[1]))
                {
                    SC_Trace.Write("Both files detected.  Merging...");
                    string originalHostServerConfigLocation = OldFilesToRestore[1];
                    string hostServerConfigLocation = OldFilesToRestore[0];
                    SC_Trace.Write("HostServer.exe.config file: {0}", originalHostServerConfigLocation);
                    SC_Trace.Write("HostServer.config file: {0}", hostServerConfigLocation);

                    // Overwrites any existing final config, so the merged result always starts
                    // from the .config backup's content.
                    IO.CopyFile(OldFilesToRestore[0], finalConfigFile, true);
                    SC_Trace.Write("Renamed file.");

                    // Load originalFile
                    var originalFile = new System.Xml.XmlDocument();
                    originalFile.Load(originalHostServerConfigLocation);

                    // Get system.serviceModel node
                    var serviceModelNode = originalFile.DocumentElement.SelectSingleNode("system.serviceModel");
                    // SelectSingleNode with a bare name matches only a direct child of the root
                    // element, for example configuration/system.serviceModel; a section nested
                    // deeper is not found.
                    if (serviceModelNode != null)
                    {
                        SC_Trace.Write("system.serviceModel node found.  Merging..");
                        // Load source config file
                        var sourceFile = new System.Xml.XmlDocument();
                        sourceFile.Load(finalConfigFile);

                        // Check if source config file contains serviceModel node
                        var sourceserviceModelNode = sourceFile.DocumentElement.SelectSingleNode("system.serviceModel");
                        // The existing section is removed before the import, so the saved file
                        // ends up with a single system.serviceModel child, placed last under the
                        // root.
                        if (sourceserviceModelNode != null)
                        {
                            SC_Trace.Write("system.serviceModel node existing in orignal file, removing...");
                            // Delete if existing
                            sourceserviceModelNode.ParentNode.RemoveChild(sourceserviceModelNode);
                        }
                        // ImportNode makes a deep copy owned by sourceFile. A node from
                        // originalFile cannot be appended to another XmlDocument directly.
                        sourceFile.DocumentElement.AppendChild(sourceFile.ImportNode(serviceModelNode, true));
                        SC_Trace.Write("New node imported and appended.");

                        // Save sourceFile
                        sourceFile.Save(finalConfigFile);
                        SC_Trace.Write("Saved merged file to: {0}", finalConfigFile);
                    }
                    else
                    {
                        SC_Trace.Write("No system.serviceModel node found to merge. Skipping");
                    }

                    // Rename and save existing files.
                    System.IO.File.Move(originalHostServerConfigLocation, originalHostServerConfigLocation + Global.ProductConfig.Name);
                    System.IO.File.Move(hostServerConfigLocation, hostServerConfigLocation + Global.ProductConfig.Name);
                    SC_Trace.Write("Renamed backup files with product tag.");
                }
                else
                {
                    // In this branch at most one backup exists, so the loop copies at most one
                    // file. With no backups it does nothing, even though the message says a single
                    // file was found.
                    SC_Trace.Write("Single file detected.  Merge skipped.");
                    foreach (string file in OldFilesToRestore)
                    {
                        if (System.IO.File.Exists(file))
                        {
                            // The delete clears the old config first, and the copy also
                            // overwrites. The backup is then renamed with the product-name suffix,
                            // as in the merge branch.
                            if (System.IO.File.Exists(finalConfigFile))
                                IO.DeleteFile(finalConfigFile, false);
                            IO.CopyFile(file, finalConfigFile, true);

                            System.IO.File.Move(file, file + Global.ProductConfig.Name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Exception while restoring config files: {0}", ex.ToString());
            }
            SC_Trace.WriteUnindent("End Rename hostserver config");
        }

        #endregion

        #region RemoveObsoleteComponents

        /// <summary>
        /// For each configured obsolete entry, the legacy MSI product is uninstalled when it is
        /// present. warnOnFail is true, so a failed removal is logged as a warning and does not set
        /// Global_Setup.bErrors.
        /// </summary>
        private void RemoveObsoleteComponents()
        {
            SC_Trace.WriteIndent("Start Remove Obsolete Components ");
            foreach (ProductConfig.ObsoleteComponent obsolete in Global.ProductConfig.ObsoleteComponents)
            {
                if (InstallChecker.IsProductInstalledByGUID(obsolete.Guid))
                {
                    SC_Trace.Write("Legacy component {0} is installed.  Removing...", obsolete.Guid);
                    RemoveComponent(obsolete.Guid, true);
                }

                // The VS2005 and VS2008 uninstalls run once for each matching ReplacedBy item. An
                // entry that lists both VS2010 and VS2012 therefore runs them twice.
                foreach (string replacedItem in obsolete.ReplacedBy)
                {
                    // The comparison is ordinal and case-sensitive, so "vs2010" does not trigger
                    // the uninstall.
                    if (replacedItem.Equals("VS2010") || replacedItem.Equals("VS2012"))
                    {
                        SC_Trace.Write("Uninstalling for {0}", replacedItem);
                        Files.UnInstall.UninstallVS2005();
                        Files.UnInstall.UninstallVS2008();
                    }
                }

            }

            SC_Trace.WriteUnindent("End Remove Obsolete Components ");
        }

        #endregion

        #region RestoreBackupFiles

        private static void RestoreBackupFiles()
        {
            SC_Trace.WriteIndent("Start restore backed up files.");
            // All restore work is delegated to Files.ConfigurationBackup; this method only
            // brackets it with trace lines.
            Files.ConfigurationBackup.Restore();
            SC_Trace.WriteIndent("End restore backed up files.");
        }

        #endregion

        #region FixRegistryInstallDirs

        /// <summary>
        /// Fills in missing InstallDir values under HKLM\SOFTWARE\SourceCode. Every subkey of the
        /// BlackPearl key is checked, or of BlackPoint when BlackPearl is absent. Values that
        /// already exist are left alone. Returns false when neither product key exists or an
        /// exception occurs. Returns true when the SourceCode key itself is missing, because
        /// bSuccess is never cleared on that path.
        /// </summary>
        private bool FixRegistryInstallDirs()
        {
            SC_Trace.WriteIndent("Start Fix Registry Install Keys");
            SC_Trace.Write("Load Key: HKLM\\SOFTWARE\\SourceCode");

            bool bSuccess = true;
            try
            {
                // This key and the product key are opened read-only. Only the subkeys that are
                // written are opened writable, at the OpenSubKey call with true.
                RegistryKey scKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\SourceCode");

                if (scKey != null)
                {
                    // BlackPearl is the "new" key and BlackPoint (older products) is the old key.
                    RegistryKey blackPearlKey = scKey.OpenSubKey("BlackPearl");
                    if (blackPearlKey == null)
                    {
                        SourceCode.Install.Common.Classes.SC_Trace.Write("Pearl key does not exist, trying point key...");
                        blackPearlKey = scKey.OpenSubKey("BlackPoint");
                    }

                    if (blackPearlKey != null)
                    {
                        SC_Trace.Write("Opened key: {0}, Sub Keys: {1}", blackPearlKey.Name, blackPearlKey.SubKeyCount);

                        // The loop is bounded by SubKeyCount, and the names are re-read on every
                        // pass. Index x addresses the same list as long as no subkey is added or
                        // removed during the loop.
                        for (int x = 0; x < blackPearlKey.SubKeyCount; x++)
                        {
                            string[] keyNames = blackPearlKey.GetSubKeyNames();

                            RegistryKey subKey = blackPearlKey.OpenSubKey(keyNames[x], true);

                            SC_Trace.Write("Opened subkey: {0}", blackPearlKey.Name);
                            // GetValue returns null for a missing value. ToString turns non-string
                            // kinds into text, so a value is rewritten only when it is absent or
                            // empty.
                            object bInstallDir = subKey.GetValue("InstallDir");
                            string sInstallDir = bInstallDir == null ? null : bInstallDir.ToString();

                            if (string.IsNullOrEmpty(sInstallDir))
                            {
                                SC_Trace.Write("Key invalid, fixing...");
                                subKey.SetValue("InstallDir", Global.ProductConfig.InstallDir);
                            }
                            else
                            {
                                SC_Trace.Write("No need to fix key, installdir value: {0}", sInstallDir);
                            }
                            subKey.Close();
                        }
                        blackPearlKey.Close();
                    }
                    else
                    {
                        SC_Trace.Write("No key found");
                        bSuccess = false;
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not repair registry keys: {0}", ex.ToString());
                bSuccess = false;
            }
            SC_Trace.WriteUnindent("End Fix Registry Install Keys, Success: {0}", bSuccess);

            // Now fix 32 bit HKLM\SOFTWARE\Wow6432Node\SourceCode\BlackPearl\BlackPearl Host Server
            Fix32RegistryInstallDirs();
            return bSuccess;
        }

        /// <summary>
        /// Sets InstallDir on the 32-bit BlackPearl Host Server key under Wow6432Node, creating the
        /// key when it is absent. Unlike the 64-bit step, it overwrites an existing value. bSuccess
        /// is never set to false, so the closing trace reports True even after an exception.
        /// </summary>
        private void Fix32RegistryInstallDirs()
        {
            SC_Trace.WriteIndent("Start Fix Registry Install Keys");
            SC_Trace.Write("Load Key: HKLM\\SOFTWARE\\Wow6432Node\\SourceCode\\BlackPearl\\BlackPearl Host Server");

            bool bSuccess = true;
            try
            {
                const string BP_32BIT_KEY = "SOFTWARE\\Wow6432Node\\SourceCode\\BlackPearl\\BlackPearl Host Server";
                RegistryKey x32Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(BP_32BIT_KEY, true);

                if (x32Key != null)
                {
                    x32Key.SetValue("InstallDir", Global.ProductConfig.InstallDir);
                    x32Key.Close();
                    SC_Trace.Write("Key created: HKLM\\" + BP_32BIT_KEY);
                }
                else
                {
                    SC_Trace.Write("Key not found: HKLM\\" + BP_32BIT_KEY);
                    // CreateSubKey creates any missing intermediate keys and returns a writable
                    // handle, so SetValue can follow directly.
                    x32Key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(BP_32BIT_KEY);
                    x32Key.SetValue("InstallDir", Global.ProductConfig.InstallDir);
                    x32Key.Close();
                    SC_Trace.Write("Key created: HKLM\\" + BP_32BIT_KEY);
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not repair registry keys: {0}", ex.ToString());
            }

            SC_Trace.WriteUnindent("End Fix Registry Install Keys, Success: {0}", bSuccess);
        }

        #endregion

        #region Repair

        /// <summary>
        /// Runs msiexec quietly in repair mode (/f) and writes a verbose log to c:\logfile.txt.
        /// With forceReplace, flag 'a' reinstalls every file; otherwise 'o' replaces only missing
        /// or older files. In both cases 'u' and 'm' rewrite the user and machine registry entries.
        /// Only the file argument is passed to msiexec.
        /// </summary>
        private void repair(string file, string path, bool updateProgress, bool forceReplace)
        {
            string sFile = Path.Combine(path, file);

            Process p = new Process();
            p.StartInfo.FileName = "msiexec";
            if (forceReplace)
            {
                p.StartInfo.Arguments = "/q /L*v c:\\logfile.txt /faum \"" + file + "\" /norestart";
            }
            else
            {
                p.StartInfo.Arguments = "/q /L*v c:\\logfile.txt /foum \"" + file + "\" /norestart";
            }
            SourceCodeLog.LogMsg("repair", "Repairing " + file + " . Arguments: " + p.StartInfo.Arguments);
            SC_Trace.Write("Repairing " + file + " . Arguments: " + p.StartInfo.Arguments);

            p.StartInfo.CreateNoWindow = true;
            p.Start();
            // Waits at most 300000 ms, which is five minutes. After a timeout msiexec keeps
            // running in the background.
            p.WaitForExit(300000);

            // HasExited only tells whether msiexec finished within the wait; the exit code is not
            // read, so any finished run is logged as repaired.
            if (p.HasExited)
            {
                SC_Trace.Write("Successfully repaired " + file);
            }
            else
            {
                SC_Trace.Write("Timeout occurred while repairing " + file);
            }
        }

        /// <summary>
        /// Runs msiexec repair with /fpum: 'p' reinstalls only missing files, and 'u' and 'm'
        /// rewrite the registry entries. Nothing is logged, and the outcome is not returned.
        /// </summary>
        private void repairOnUpgrade(string file, string path, bool updateProgress)
        {
            string sFile = Path.Combine(path, file);

            Process p = new Process();
            p.StartInfo.FileName = "msiexec";
            p.StartInfo.Arguments = "/q /fpum \"" + file + "\" /norestart";
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            int iTimeout = 0;
            // Polls once per second for up to 300 checks, about five minutes. On timeout the loop
            // ends and the process is left running.
            while (!p.HasExited && iTimeout < 300)
            {
                iTimeout++;
                System.Threading.Thread.Sleep(1000);
            }
        }
        #endregion

        #region Remove SIP shortcut
        /// <summary>
        /// Deletes the Software Improvement Program shortcut from the per-user programs menu. The
        /// all-users programs menu is checked only when the per-user shortcut is not found.
        /// Failures are logged, never rethrown.
        /// </summary>
        private void RemoveSIPShortcut()
        {
            string sShortcut = Path.Combine(Config.GetVariable("[PROGRAMMENUFOLDER]"), Global.sProductType + "\\K2 Software Improvement Program.lnk");
            try
            {
                if (System.IO.File.Exists(sShortcut))
                {
                    Files.UnInstall.DeleteShortcut(sShortcut);
                    SourceCodeLog.LogMsg(ToString(), "Successfully removed SIP shortcut: " + sShortcut);
                }
                else
                {
                    SourceCodeLog.LogMsg(ToString(), "SIP shortcut not found: " + sShortcut + ". Ignoring removal of shortcut.");

                    //Try AllUsers as well
                    sShortcut = Path.Combine(SourceCode.Install.Common.Classes.CommonPaths.GetAllUsersProgramMenu(), Global.sProductType + "\\K2 Software Improvement Program.lnk");
                    if (System.IO.File.Exists(sShortcut))
                    {
                        Files.UnInstall.DeleteShortcut(sShortcut);
                        SourceCodeLog.LogMsg(ToString(), "Successfully removed SIP shortcut: " + sShortcut);
                    }
                    else
                    {
                        SourceCodeLog.LogMsg(ToString(), "SIP shortcut not found: " + sShortcut + ". Ignoring removal of shortcut.");
                    }
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg(ToString(), "Exception occurred when trying to remove SIP shortcut: " + sShortcut + " Exception: " + ex.Message + " It is safe to manually delete the SIP shortcut from the Start menu.");
            }
        }


        #endregion

        #region Uninstall Registration
        /// <summary>
        /// Points the UninstallString of the product's existing Uninstall entry at the setup
        /// manager executable, as an ExpandString. If the entry is missing, OpenSubKey returns null
        /// and SetValue throws; the catch logs this. In a 64-bit process (IntPtr.Size == 8), the
        /// Wow6432Node entry is also tried independently, and it gets Setup.exe instead.
        /// </summary>
        private void addUninstallKeyToRegistry(string sGuid)
        {
            string sKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

            try
            {
                SourceCodeLog.LogMsg(ToString(), @sKey + @"\" + sGuid);
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@sKey + @"\" + sGuid, true);
                key.SetValue("UninstallString", Path.Combine(Global.ProductConfig.SetupDir, "K2 Setupmanager.exe"), RegistryValueKind.ExpandString);
                key.Close();
            }
            catch
            {
                SourceCodeLog.LogMsg(ToString(), "Could not set UninstallString");
            }

            if (IntPtr.Size == 8)
            {
                string sKey64 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

                try
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(@sKey64 + @"\" + sGuid, true);
                    SourceCodeLog.LogMsg(ToString(), @sKey64 + @"\" + sGuid);
                    key.SetValue("UninstallString", Path.Combine(Global.ProductConfig.SetupDir, "Setup.exe"), RegistryValueKind.ExpandString);
                    key.Close();
                }
                catch
                {
                    SourceCodeLog.LogMsg(ToString(), "Could not set UninstallString");
                }
            }

        }

        /// <summary>
        /// Mirror of addUninstallKeyToRegistry: deletes UninstallString from the native view and,
        /// in a 64-bit process, from the Wow6432Node view. A missing entry or value throws inside
        /// the try. That failure is logged with the same "Could not set" text as the add path.
        /// </summary>
        private void removeUninstallKeyFromRegistry(string sGuid)
        {
            try
            {
                string sKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                SourceCodeLog.LogMsg(ToString(), @sKey + @"\" + sGuid);
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@sKey + @"\" + sGuid, true);
                key.DeleteValue("UninstallString");
                key.Close();
            }
            catch
            {
                SourceCodeLog.LogMsg(ToString(), "Could not set UninstallString");
            }

            if (IntPtr.Size == 8)
            {
                try
                {
                    string sKey64 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                    SourceCodeLog.LogMsg(ToString(), @sKey64 + @"\" + sGuid);
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(@sKey64 + @"\" + sGuid, true);
                    key.DeleteValue("UninstallString");
                    key.Close();
                }
                catch
                {
                    SourceCodeLog.LogMsg(ToString(), "Could not set UninstallString");
                }
            }

        }
        #endregion

        #region "CurrentUser registry"
        /// <summary>
        /// Loops over every hive currently loaded under HKEY_USERS. In each one, it deletes one
        /// data provider GUID and one data source GUID under the Visual Studio 8.0 key. A
        /// DataProviders or DataSources key that is left with no subkeys is removed as well. The
        /// first exception ends the whole loop silently, so later users are not cleaned.
        /// </summary>
        public void cleanupKeysIterator()
        {
            try
            {
                SourceCodeLog.LogMsg("cleanupKeysIterator", "Checking for old CurrentUser registry settings...");
                string[] subKeyNames = Registry.Users.GetSubKeyNames();
                foreach (string s in subKeyNames)
                {
                    // Hive names that have no such path, such as class registration hives, return
                    // null here and are skipped.
                    RegistryKey visualStudio = Registry.Users.OpenSubKey(s + "\\Software\\Microsoft\\VisualStudio\\8.0", true);
                    if (visualStudio != null)
                    {
                        RegistryKey dataProvidersSubKey = visualStudio.OpenSubKey("DataProviders", true);
                        if (dataProvidersSubKey != null)
                        {
                            RegistryKey providerKey = dataProvidersSubKey.OpenSubKey("{E2EA1316-8D20-42bc-8C14-AA5C53084080}");
                            if (providerKey != null)
                            {
                                dataProvidersSubKey.DeleteSubKeyTree("{E2EA1316-8D20-42bc-8C14-AA5C53084080}");
                                // RegistryKey.ToString yields the full key path, so the log shows
                                // which key was removed.
                                SourceCodeLog.LogMsg("cleanupKeysIterator", "Deleted old CurrentUser registry settings: " + providerKey);
                                // SubKeyCount is read after the deletion. For example, if the GUID
                                // was the only provider, the count is 0, and the parent handle is
                                // closed before its tree is deleted through visualStudio.
                                if (dataProvidersSubKey.SubKeyCount == 0)
                                {
                                    dataProvidersSubKey.Close();
                                    visualStudio.DeleteSubKeyTree("DataProviders");
                                }
                                else
                                {
                                    dataProvidersSubKey.Close();
                                }
                            }

                        }
                        RegistryKey DataSourcesSubKey = visualStudio.OpenSubKey("DataSources", true);
                        if (DataSourcesSubKey != null)
                        {
                            RegistryKey sourceKey = DataSourcesSubKey.OpenSubKey("{4A5EC8C0-6B85-44fd-AD12-0EA1F298E5DE}");
                            if (sourceKey != null)
                            {
                                DataSourcesSubKey.DeleteSubKeyTree("{4A5EC8C0-6B85-44fd-AD12-0EA1F298E5DE}");
                                SourceCodeLog.LogMsg("cleanupKeysIterator", "Deleted old CurrentUser registry settings: " + sourceKey);
                                if (DataSourcesSubKey.SubKeyCount == 0)
                                {
                                    DataSourcesSubKey.Close();
                                    visualStudio.DeleteSubKeyTree("DataSources");
                                }
                                else
                                {
                                    DataSourcesSubKey.Close();
                                }
                            }
                        }
                        visualStudio.Close();
                    }
                }
                SourceCodeLog.LogMsg("cleanupKeysIterator", "Finished cleaning up old CurrentUser registry settings.");
            }
            catch
            {
            }
        }
        #endregion

        #region Temp Path
        public void ensureTempPathExists()
        {
            // For example, C:\Windows\System32 becomes
            // C:\Windows\System32\config\systemprofile\AppData\Local\Temp. That is the temp folder
            // of the profile that lives under System32\config\systemprofile.
            String sTempPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            sTempPath = Path.Combine(sTempPath, @"config\systemprofile\AppData\Local\Temp");

            try
            {
                if (!Directory.Exists(sTempPath))
                {
                    SourceCodeLog.LogMsg("ensureTempPathExists", sTempPath + " does not exist.");
                    // CreateDirectory also creates any missing intermediate folders. A failure is
                    // logged only as a warning and does not stop setup.
                    Directory.CreateDirectory(sTempPath);
                    SourceCodeLog.LogMsg("ensureTempPathExists", sTempPath + " created.");
                }
                else
                {
                    SourceCodeLog.LogMsg("ensureTempPathExists", sTempPath + " exists.");
                }
            }
            catch(Exception ex)
            {
                SourceCodeLog.LogMsg("ensureTempPathExists", sTempPath + " could not be created. Exception: " + ex.Message, SourceCodeLog.MSG_ID.MSG_WARN);
            }
        }
        #endregion

        #region RemoveComponent
        /// <summary>
        /// Removes one selected component and reports progress to the UI. The componentStarted
        /// event comes first; then the GUID is chosen and msiexec-level removal is requested.
        /// Success or failure is judged by re-checking whether that GUID is still installed.
        /// componentFinished is raised on both outcomes. Only a successful removal clears the
        /// Uninstall entry's UninstallString, and only a failure sets Global_Setup.bErrors.
        /// </summary>
        private void RemoveComponent(SC_Component comp, int index)
        {
            headerUpdate(Global.Language.GetVariable("PROGRESS_REMOVING"));
            progressMessageUpdate(Global.Language.GetVariable("PROGRESS_REMOVE_CONFIG_DESC"));
            componentStarted(new ComponentEventHandlerArgs(comp, index, Global.Language.GetVariable("PROGRESS_REMOVING")));

            SourceCodeLog.LogMsg(ToString(), "Component - " + comp.Name);
            SourceCodeLog.LogMsg(ToString(), "-------------------------------------------------");
            string guid = "";

            // The product's own GUID is used only when it is installed and matches the recorded
            // installed GUID. Otherwise, the first upgrade item whose type matches the component
            // decides. Item [0] is the GUID and item [1] is the type. If no item matches, the
            // same choice as when there are no upgrade items is made.
            if (InstallChecker.IsProductInstalledByGUID(comp.Guid) && comp.Guid.Equals(comp.CurrentInstalledGUID))
            {
                guid = comp.Guid;
            }
            else if (Global.ProductConfig.UpgradeItems.Count > 0)
            {
                foreach (string[] item in Global.ProductConfig.UpgradeItems)
                {
                    // The match is case-sensitive. Example: with UpgradeItems
                    // [["{A}","SERVER"],["{B}","STUDIO"]] and ComponentType "STUDIO", the loop
                    // stops at the second item, and guid becomes "{B}".
                    if (item[1].Equals(comp.ComponentType))
                    {
                        guid = item[0];
                        break;
                    }
                }
                if (string.IsNullOrEmpty(guid))
                {
                    guid = !InstallChecker.IsProductInstalledByGUID(comp.Guid) ? comp.CurrentInstalledGUID : comp.Guid;
                }
            }
            else if (!InstallChecker.IsProductInstalledByGUID(comp.Guid))
            {
                guid = comp.CurrentInstalledGUID;
            }
            else
            {
                guid = comp.Guid;
            }

            // The return value is not used. The outcome is taken from the installed check that
            // follows.
            Msi.SetInstallLevel(guid, 0, INSTALLSTATE.INSTALLSTATE_ABSENT, string.Empty);

            ComponentEventHandlerArgs args;
            if (!InstallChecker.IsProductInstalledByGUID(guid))
            {
                this.removeUninstallKeyFromRegistry(guid);
                args = new ComponentEventHandlerArgs(comp, index, Global.Language.GetVariable("PROGRESS_REMOVED"), true);
                SourceCodeLog.LogMsg(ToString(), "Component remove success - " + comp.Name);
                SourceCodeLog.LogMsg(ToString(), "-------------------------------------------------");
            }
            else
            {
                args = new ComponentEventHandlerArgs(comp, index, Global.Language.GetVariable("PROGRESS_REMOVE_FAILED"), false);
                Global_Setup.bErrors = true;
                SourceCodeLog.LogMsg(ToString(), "Component remove failed - " + comp.Name);
                SourceCodeLog.LogMsg(ToString(), "-------------------------------------------------");
            }
            componentFinished(args);

           
        }

        /// <summary>
        /// Uninstalls a product by GUID without UI events and without touching its uninstall
        /// registry entry. It does nothing when the GUID is not installed. Success is judged by
        /// re-checking the installed state. On failure, warnOnFail downgrades the log to a warning
        /// and leaves Global_Setup.bErrors unset; otherwise an error is logged and bErrors is set.
        /// </summary>
        private void RemoveComponent(string guid, bool warnOnFail = false)
        {
            #region RemoveSingleComponent
            if (InstallChecker.IsProductInstalledByGUID(guid))
            {
                SourceCodeLog.LogMsg(ToString(), "Component - " + guid);
                SourceCodeLog.LogMsg(ToString(), "-------------------------------------------------");
                SC_Trace.WriteIndent("Uninstalling component with Guid: " + guid);

                Msi.SetInstallLevel(guid, 0, INSTALLSTATE.INSTALLSTATE_ABSENT, string.Empty);

                if (!InstallChecker.IsProductInstalledByGUID(guid))
                {
                    SourceCodeLog.LogMsg(ToString(), "Component remove success - " + guid);
                    SourceCodeLog.LogMsg(ToString(), "-------------------------------------------------");
                    SC_Trace.WriteUnindent("Successfully uninstalled component with Guid: " + guid);
                }
                else
                {
                    SC_Trace.WriteUnindent("Failed to uninstall component with Guid: " + guid);
                    var msgLevel = SourceCodeLog.MSG_ID.MSG_ERROR;
                    if (warnOnFail)
                    {
                        msgLevel = SourceCodeLog.MSG_ID.MSG_WARN;
                    }
                    else
                    {
                        Global_Setup.bErrors = true;
                    }
                    SourceCodeLog.LogMsg(ToString(), "Component remove failed - " + guid, msgLevel);
                    SourceCodeLog.LogMsg(ToString(), "-------------------------------------------------", msgLevel);
                }
            }
            #endregion
        }

        #endregion 

        #region Remove Orphaned Shortcuts
        /// <summary>
        /// Runs three independent clean-ups of Start menu entries. The server shortcut is removed
        /// when SERVER is selected but not installed, and also when STUDIO is selected and
        /// installed; the product folder is dropped when left empty. On an upgrade of the product
        /// type "K2 blackpearl", the whole "K2 blackpoint" folder is deleted.
        /// </summary>
        private void removeOrphanShortcuts()
        {
            try
            {
                if (Global.ProductConfig.GetComponent("SERVER").ComponentSelected && !Global.ProductConfig.GetComponent("SERVER").ComponentInstalled)
                {
                    string AllUsersProfile = System.Environment.GetEnvironmentVariable("AllUsersProfile");
                    string UserProfile = System.Environment.GetEnvironmentVariable("UserProfile");
                    string ProgramsFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Programs);
                    // Builds the all-users programs path by text replacement. For example,
                    // %UserProfile%\...\Start Menu\Programs becomes %AllUsersProfile%\...\Start
                    // Menu\Programs. Replace is case-sensitive, so a path that does not contain
                    // the UserProfile text exactly stays per-user.
                    string NewUserProfileProgramsFolder = ProgramsFolder.Replace(UserProfile, AllUsersProfile);
                    string KPMenu = Path.Combine(NewUserProfileProgramsFolder, "K2 [blackpearl]");
                    if (System.IO.File.Exists(Path.Combine(KPMenu, "K2 [blackpearl] Server.lnk")))
                    {
                        System.IO.File.Delete(Path.Combine(KPMenu, "K2 [blackpearl] Server.lnk"));
                    }
                    // The folder is removed only when it has no files and no subfolders, so other
                    // products' shortcuts in it are kept.
                    if (Directory.Exists(KPMenu) && Directory.GetFiles(KPMenu).Length == 0 && Directory.GetDirectories(KPMenu).Length == 0)
                    {
                        Directory.Delete(KPMenu);
                    }
                }
            }
            catch
            {

            }

            try
            {
                if (Global.ProductConfig.GetComponent("STUDIO").ComponentSelected && Global.ProductConfig.GetComponent("STUDIO").ComponentInstalled)
                {
                    string AllUsersProfile = System.Environment.GetEnvironmentVariable("AllUsersProfile");
                    string UserProfile = System.Environment.GetEnvironmentVariable("UserProfile");
                    string ProgramsFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Programs);
                    string NewUserProfileProgramsFolder = ProgramsFolder.Replace(UserProfile, AllUsersProfile);
                    string KPMenu = Path.Combine(NewUserProfileProgramsFolder, "K2 [blackpearl]");
                    if (System.IO.File.Exists(Path.Combine(KPMenu, "K2 [blackpearl] Server.lnk")))
                    {
                        System.IO.File.Delete(Path.Combine(KPMenu, "K2 [blackpearl] Server.lnk"));
                    }
                    if (Directory.Exists(KPMenu) && Directory.GetFiles(KPMenu).Length == 0 && Directory.GetDirectories(KPMenu).Length == 0)
                    {
                        Directory.Delete(KPMenu);
                    }
                }
            }
            catch
            {

            }

            // The product type comparison ignores case. This block is outside any try, so an IO
            // error here reaches the caller.
            if (Global.ScenarioHandler.ExecutionPath == ExecutionPaths.Upgrade && Global.sProductType.Equals("K2 blackpearl", StringComparison.OrdinalIgnoreCase))
            {
                string ProgramsFolder = SourceCode.Install.Common.Classes.CommonPaths.GetStartMenuProgramsDir();
                // Falls back to the same profile-replacement path as above when the common
                // programs directory cannot be resolved.
                if (string.IsNullOrEmpty(ProgramsFolder))
                {
                    string AllUsersProfile = System.Environment.GetEnvironmentVariable("AllUsersProfile");
                    string UserProfile = System.Environment.GetEnvironmentVariable("UserProfile");
                    ProgramsFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Programs);
                    ProgramsFolder = ProgramsFolder.Replace(UserProfile, AllUsersProfile);
                }

                string KPMenu = Path.Combine(ProgramsFolder, "K2 blackpoint");
                if (Directory.Exists(KPMenu))
                {
                    // Recursive delete: the folder and everything in it are removed.
                    Directory.Delete(KPMenu, true);
                }
            }

        }
        #endregion
    }
}
