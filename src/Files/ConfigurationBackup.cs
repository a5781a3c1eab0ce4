/*
 * Backs up and restores installation configuration files. The constructor reads two XML lists,
 * Product.config in the current directory and Configuration\Configuration.config under the install
 * directory, into a dictionary of files for installed components. Backup copies each listed file
 * into a new dated, numbered folder under SetupDir\Configuration\Backup, mirroring its drive and
 * path, and then makes per-component copies beside each component's backup files with the
 * IO.BackupFileAppend suffix. The static Restore copies those suffixed files back over their
 * destinations, so it relies on an earlier component-specific backup having used the same naming.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using SourceCode.Configuration.Authoring;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.Files
{
    internal class ConfigurationBackup
    {
        /// <summary>
        /// Source label for the log messages written by Restore and the component-specific backup.
        /// </summary>
        public const string Name = "ConfigurationBackup";

        /// <summary>
        /// Built once by the constructor and keyed by the raw file name attribute from the config
        /// documents, before variables are replaced; Backup reuses it on each call.
        /// </summary>
        private readonly Dictionary<string, ConfigUpdateSettings> _cfgFiles;

        public ConfigurationBackup()
        {
            _cfgFiles = GetConfigFiles();
        }

        public string Backup()
        {
            // Remains empty when an exception occurs before BackUpConfigFiles returns, because the
            // catch only logs.
            string backup = string.Empty;
            try
            {
                SC_Trace.WriteIndent("Starting backup process of config files...");
                SourceCodeLog.LogMsg("Backup", "Starting backup process of config files", SourceCodeLog.MSG_ID.MSG_LOG);
                backup = BackUpConfigFiles(_cfgFiles);
                SourceCodeLog.LogMsg("Backup", "Finished backup process of config files to " + backup, SourceCodeLog.MSG_ID.MSG_LOG);
                SC_Trace.WriteUnindent("Finished backup process of config files. Path of new backup: " + backup);
            }
            catch (Exception e)
            {
                SourceCodeLog.LogMsg("Backup", "Exception occurred during backup of configuration files: " + e, SourceCodeLog.MSG_ID.MSG_LOG);
                SC_Trace.WriteUnindent("Exception occurred during backup of configuration files: " + e);
            }
            // Outside the try, so the component-specific copies are made even when the folder
            // backup failed, and any exception they raise reaches the caller.
            DoComponentSpesificBackup();
            return backup;
        }

        /// <summary>
        /// Static and independent of the instance's file list; it returns false if any flagged
        /// backup file was missing, and true otherwise, including when nothing was restored.
        /// </summary>
        public static bool Restore()
        {
            SC_Trace.WriteIndent("Start Restore Component Backup Files");
            bool result = true;

            foreach (SC_Component component in Global.ProductConfig.Components)
            {
                if (component.ComponentInstalled)
                {
                    SC_Trace.Write("Restoring backups for: {0}", component.Name);

                    foreach (BackupFile file in component.BackupFiles)
                    {
                        // Files are restored only for the listed install types or when
                        // Global_Setup.bModify is set; in every other case each file is skipped
                        // and the result stays true.
                        if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.K2cf || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.K2cfpe || Global.ProductConfig.InstallType==SC_Product.INSTALLTYPE.SMIO || Global.ProductConfig.InstallType==SC_Product.INSTALLTYPE.O365 || Global_Setup.bModify)
                        {
                            if (file.Restore)
                            {
                                string destFile = Config.ReplaceVars(file.DestinationFile);
                                // Built the same way DoComponentSpesificBackup names its copy
                                // (expanded SourceFile plus IO.BackupFileAppend), while the copy
                                // is written to the expanded DestinationFile, which may be a
                                // different path.
                                string backupFile = Config.ReplaceVars(file.SourceFile) + IO.BackupFileAppend;
                                SC_Trace.Write("Restoring {0} to {1}", backupFile, destFile);

                                if (File.Exists(backupFile))
                                {
                                    IO.CopyFile(backupFile, destFile, true);
                                    SC_Trace.Write("Restored: {0}", destFile);
                                }
                                else
                                {
                                    // A missing backup marks the whole restore as failed, but the
                                    // loop carries on with the remaining files.
                                    result = false;
                                    SourceCodeLog.LogMsg(Name, string.Format("Could not find backup file to restore: {0}", backupFile), SourceCodeLog.MSG_ID.MSG_LOG);
                                }
                            }
                            else
                            {
                                SC_Trace.Write("File flagged to not restore");
                            }
                        }
                    }
                }
            }

            SC_Trace.WriteIndent("End Restore Component Backup Files. Sucess: {0}", result);
            return result;
        }

        /// <summary>
        /// Selects components by ComponentPresent, whereas Restore selects by ComponentInstalled,
        /// and copies each existing source file to the same path with IO.BackupFileAppend added.
        /// </summary>
        private static void DoComponentSpesificBackup()
        {
            SC_Trace.WriteIndent("Start Component Specific Backup");

            foreach (SC_Component component in Global.ProductConfig.Components)
            {
                if (component.ComponentPresent)
                {
                    SC_Trace.Write("Checking files to backup for: {0}", component.Name);

                    foreach (BackupFile file in component.BackupFiles)
                    {
                        string sourceFile = Config.ReplaceVars(file.SourceFile);
                        SC_Trace.Write("Attempting to backup: {0}", sourceFile);

                        if (File.Exists(sourceFile))
                        {
                            SC_Trace.Write("Found file to backup.");
                            string destFile = sourceFile + IO.BackupFileAppend;

                            if (File.Exists(destFile))
                            {
                                // The earlier copy is removed first, so only one generation of
                                // each component backup is kept.
                                IO.DeleteFile(destFile, false);
                            }

                            IO.CopyFile(sourceFile, destFile, true);
                        }
                        else
                        {
                            SC_Trace.Write("Could not find file to backup. ");
                            // Logs the SourceFile value as stored, before variables are replaced.
                            SourceCodeLog.LogMsg(Name, string.Format("Could not find file to backup: {0}", file.SourceFile), SourceCodeLog.MSG_ID.MSG_LOG);
                        }
                    }
                }
            }

            SC_Trace.WriteUnindent("End Component Specific Backup");
        }

        /// <summary>
        /// Picks the next free numbered folder for today. For example, if path holds yyMMdd_1 and
        /// yyMMdd_3 folders for today's date, maxRowCount becomes 4 and the result is
        /// path\yyMMdd_4; with no match it is path\yyMMdd_1.
        /// </summary>
        private string getBackupFolderName(string path)
        {
            string today = Path.Combine(path, DateTime.Now.ToString("yyMMdd"));
            int maxRowCount = 1;

            if (Directory.Exists(path))
            {
                string[] directories = Directory.GetDirectories(path);

                foreach (string directory in directories)
                {
                    // GetDirectories returns full paths, so the text before the first '_' is
                    // compared with the full combined path held in today.
                    int index = directory.IndexOf('_');
                    if (index > -1)
                    {
                        string dirDate = directory.Substring(0, index);

                        if (dirDate.Equals(today))
                        {

                            string weight = directory.Substring(index + 1);
                            int sequence;
                            if (int.TryParse(weight, out sequence) && sequence + 1 > maxRowCount)
                            {
                                maxRowCount = sequence + 1;
                            }
                        }
                    }
                }

            }
            today = today + "_" + maxRowCount;

            return today;
        }


        private string BackUpConfigFiles(Dictionary<string, ConfigUpdateSettings> cfgFiles)
        {
            // All files from one Backup call go under the single numbered folder chosen here, and
            // that folder path is returned to Backup.
            string backUp = Path.Combine(Global.ProductConfig.SetupDir, @"Configuration\Backup");

            backUp = getBackupFolderName(backUp);


            foreach (string key in cfgFiles.Keys)
            {
                ConfigUpdateSettings cfg = cfgFiles[key];
                createDir(backUp, cfg.FileName);
                SC_Trace.Write("Successfully backed up file: " + cfg.FileName);
            }
            return backUp;
        }

        /// <summary>
        /// Mirrors the file's drive and folders under rootPath and copies it there. For
        /// C:\App\Cfg\web.config, path becomes App\Cfg (skipping the ':' and the separator after
        /// it), drive becomes C, and the copy goes to rootPath\Drive - C\App\Cfg\web.config.
        /// </summary>
        private void createDir(string rootPath, string filePath)
        {

            string dir = Path.GetDirectoryName(filePath);
            string file = Path.GetFileName(filePath);
            string path = dir.Substring(dir.IndexOf(Path.VolumeSeparatorChar) + 2);
            string root = Path.GetPathRoot(dir);
            string drive = root.Substring(0, root.IndexOf(Path.VolumeSeparatorChar));

            string backUpDir = Path.Combine(rootPath, "Drive - " + drive);

            string backUpPath = Path.Combine(backUpDir, path);

            if (!Directory.Exists(backUpPath))
            {
                Directory.CreateDirectory(backUpPath);
            }

            string backUpFile = Path.Combine(backUpPath, file);
            // A file already present in the backup folder is left unchanged, and a missing source
            // is only logged.
            if (!File.Exists(backUpFile))
            {

                if (File.Exists(filePath))
                {
                    File.Copy(filePath, backUpFile);
                    SourceCodeLog.LogMsg("Backup", "Sucessfully backed up " + filePath + " to " + backUpFile, SourceCodeLog.MSG_ID.MSG_LOG);
                }
                else
                {
                    SourceCodeLog.LogMsg("Backup", "Could not backup " + filePath + " because it does not exist.", SourceCodeLog.MSG_ID.MSG_LOG);
                }
            }
        }


        /// <summary>
        /// Reads both config lists into one dictionary, keeping only files of components reported
        /// as installed; each document is read in its own try, so a failure in one still leaves the
        /// entries already added and lets the other be read.
        /// </summary>
        private Dictionary<string, ConfigUpdateSettings> GetConfigFiles()
        {
            Dictionary<string, ConfigUpdateSettings> cfgFiles = new Dictionary<string, ConfigUpdateSettings>();



            XmlDocument doc = new XmlDocument();
            string strFile = null;

            // Product.config is taken from the process's current directory, not from the install
            // directory.
            strFile = Path.Combine(Environment.CurrentDirectory, "Product.config");

            if (File.Exists(strFile))
            {
                try
                {
                    doc.Load(strFile);
                    XmlNode elem = doc.DocumentElement;
                    // The paths are relative to the root element; a component or file node without
                    // a type or name attribute throws here, and the catch below ends the reading
                    // of this document.
                    XmlNodeList cNodes = elem.SelectNodes("product/components/component");
                    foreach (XmlNode cNode in cNodes)
                    {
                        XmlNodeList fileNodes = cNode.SelectNodes("current/configs/file");
                        string cType = cNode.Attributes.GetNamedItem("type").Value;
                        if (Global.ProductConfig.GetComponent(cType).ComponentInstalled)
                        {
                            foreach (XmlNode fileNode in fileNodes)
                            {
                                string n = fileNode.Attributes.GetNamedItem("name").Value;

                                string d = GetAttributeNamedItem(fileNode, "duplicate64");
                                bool dup = false;
                                if (d != null)
                                {
                                    // An unparsable duplicate64 value leaves dup false, the same
                                    // as when the attribute is absent.
                                    bool.TryParse(d, out dup);
                                }

                                // The first occurrence of a name wins, so a file listed in both
                                // documents keeps its Product.config settings.
                                if (!cfgFiles.ContainsKey(n))
                                {
                                    ConfigUpdateSettings cus = new ConfigUpdateSettings(n, dup, false);
                                    ConfigureBase cb = new ConfigureBase
                                    {
                                        InstallDirectory = Global.ProductConfig.InstallDir,
                                        VarArray = Global.ConfigVariables
                                    };
                                    cb.ReplaceVars(cus);
                                    cfgFiles.Add(n, cus);
                                }

                                // In a 64-bit process, a file marked duplicate64 also gets an x86
                                // counterpart: [COMMONFILESFOLDER] becomes [COMMONFILESFOLDER86]
                                // and [PROGRAMFILES] becomes the ProgramFiles(x86) environment
                                // value, and that entry is added unless one is already stored
                                // under the new name.
                                if (dup && 8 == IntPtr.Size)
                                {
                                    string dn = n.Replace("[COMMONFILESFOLDER]", "[COMMONFILESFOLDER86]").Replace("[PROGRAMFILES]", Environment.GetEnvironmentVariable("ProgramFiles(x86)"));
                                    ConfigUpdateSettings cus;
                                    if (cfgFiles.ContainsKey(dn))
                                    {
                                        cus = cfgFiles[dn];
                                    }
                                    else
                                    {
                                        cus = new ConfigUpdateSettings(dn, true, false);
                                        ConfigureBase cb = new ConfigureBase
                                        {
                                            InstallDirectory = Global.ProductConfig.InstallDir,
                                            VarArray = Global.ConfigVariables
                                        };
                                        cb.ReplaceVars(cus);
                                        cfgFiles.Add(dn, cus);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SourceCodeLog.LogMsg(this.ToString(), "Failed to read list of config files from " + strFile + " Exception: " + ex, SourceCodeLog.MSG_ID.MSG_LOG);
                }
            }

            // The second source is read only for files not already listed and, unlike
            // Product.config, adds no x86 counterparts.
            strFile = Path.Combine(Global.ProductConfig.InstallDir, @"Configuration\Configuration.config");
            if (File.Exists(strFile))
            {
                try
                {
                    doc = new XmlDocument();
                    doc.Load(strFile);
                    XmlNode elem = doc.DocumentElement;
                    XmlNodeList cNodes = elem.SelectNodes("components/add");
                    foreach (XmlNode cNode in cNodes)
                    {
                        XmlNodeList fileNodes = cNode.SelectNodes("config/files/file");
                        string cType = cNode.Attributes.GetNamedItem("type").Value;
                        if (Global.ProductConfig.GetComponent(cType).ComponentInstalled)
                        {
                            foreach (XmlNode fileNode in fileNodes)
                            {
                                string n = fileNode.Attributes.GetNamedItem("name").Value;
                                string d = GetAttributeNamedItem(fileNode, "duplicate64");
                                bool dup = false;
                                if (d != null)
                                {
                                    bool.TryParse(d, out dup);
                                }
                                if (!cfgFiles.ContainsKey(n))
                                {
                                    ConfigUpdateSettings cus = new ConfigUpdateSettings(n, dup, false);
                                    ConfigureBase cb = new ConfigureBase
                                    {
                                        InstallDirectory = Global.ProductConfig.InstallDir,
                                        VarArray = Global.ConfigVariables
                                    };
                                    cb.ReplaceVars(cus);
                                    cfgFiles.Add(n, cus);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SourceCodeLog.LogMsg(this.ToString(), "Failed to read list of config files from " + strFile + " Exception: " + ex, SourceCodeLog.MSG_ID.MSG_LOG);
                }
            }

            return cfgFiles;
        }

        /// <summary>
        /// Returns null when the attribute is absent, which lets the callers treat duplicate64 as
        /// optional without an exception.
        /// </summary>
        private string GetAttributeNamedItem(XmlNode node, string item)
        {
            XmlNode att = node.Attributes.GetNamedItem(item);
            if (att != null)
            {
                return att.Value;
            }

            return null;
        }

    }
}
