/*
 * The wizard's final panel. On activation it blocks back and cancel navigation, relabels Next as
 * Finish, and shows the log path and an error, warning or success status taken from SC_Trace. On
 * Finish it reconciles the 64-bit Uninstall registry entries for each language and removes
 * matching Wow6432Node entries. If any language is still recorded as installed, it then creates a
 * Start menu shortcut. Otherwise it deletes the install folders and queues RunOnce commands to
 * remove them. Finally it exits the application. The FirstPanel field fp carries the
 * installed-language list that the registry helpers update and FinishPanel checks.
 */
namespace SourceCode.SetupManager.UI.Panels.Simple
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using SourceCode.Install.Common.Classes;
    using SourceCode.SetupManager.Panels;
    using System.IO;
    using Microsoft.Win32;
    using System.Linq;

    public class LastPanel : IntroEndBasePanel
    {
        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE; it is opened through the 64-bit registry view.
        /// </summary>
        private const string location = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string altLocation = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>
        /// The DisplayName prefixes of the older and newer entries. The language name, with
        /// "Language Pack" removed, is appended to them.
        /// </summary>
        private const string prevRelease = "K2 Language Pack 4.6.9 (4.13500.1.0)";
        private const string currentRelease = "K2 Language Pack 4.6.10 (4.13500.0.1)";
        /// <summary>
        /// InstallEntries and UninstallEntries add to and remove from this instance's
        /// InstalledLanguages, and FinishPanel uses its Count to choose between the shortcut and
        /// the cleanup.
        /// </summary>
        FirstPanel fp = new FirstPanel();

        /// <summary>
        /// Static fields, evaluated once when the class is first used.
        /// </summary>
        public static string folder = CommonPaths.GetStartMenuProgramsDir();
        public static string installdir = CommonPaths.GetInstallDir();

        public LastPanel()
        {
            InitializeComponent();
        }

        #region Private Panel Methods

        /// <summary>
        /// Does not call the base version, so the 554x376 designer size stays. Casting ParentForm
        /// to Main throws if the host form is any other type.
        /// </summary>
        protected override void LocalizePanel()
        {
            ((Main)ParentForm).btnBack.enabled = false;
            ((Main)ParentForm).btnCancel.enabled = false;
            ((Main)ParentForm).btnNext.ForeColor = System.Drawing.Color.White;
            ((Main)ParentForm).btnNext.enabled = true;
            ((Main)ParentForm).btnNext.Enabled = true;            
            ((Main)ParentForm).btnNext.text = Global.GetString("BTN_FINISH");
            this.lblHeading.Text = Global.GetString("THANKS_HEADING");
        }

        /// <summary>
        /// The navigation flags are set before the base activation makes the panel visible.
        /// </summary>
        public override void ActivatePanel()
        {
            ((Main)this.ParentForm).CanNavigateBack = false;
            ((Main)this.ParentForm).CanNavigateNext = true;
            ((Main)this.ParentForm).CancelBackNavEvent = true;
            
            base.ActivatePanel();
            // Runs after the base activation because it needs ParentForm to be a Main with its
            // buttons.
            this.LocalizePanel();
            // Next is enabled again after the log details are filled in.
            LogInfo();

            ((Main)this.ParentForm).btnNext.enabled = true;
            ((Main)this.ParentForm).btnNext.Enabled = true;
        }

        /// <summary>
        /// Clean up shortcuts that were created and close the application
        /// </summary>
        /// <returns></returns>
        public override bool FinishPanel()
        {
            // Any exception is logged, and the remaining steps, including Application.Exit, are
            // skipped. The method still returns true.
            try
            {
                // Runs first because it updates fp.InstalledLanguages, whose count decides the
                // next branch.
                registryCleanup();
                
                if (fp.InstalledLanguages.Count > 0)
                {
                    CreateStartMenuShortcut();
                }
                
                else
                {
                    fileCleanup();
                    // Queues removal of the setup folder and the shortcut folder for the next
                    // logon.
                    RemoveOnRestart();
                }
                Application.Exit();

            }
            catch (Exception ex)
            {
                SC_Trace.Write("Exception occurred whilst trying to close the application..{0}", ex);
            }
            return true;
        }

        /// <summary>
        /// Renames every matching Uninstall subkey's DisplayName to the current-release form. For
        /// example, "X Language Pack" becomes currentRelease + "X " (the trailing space is kept).
        /// </summary>
        private void InstallEntries(string componentName)
        {

            using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                // to find what has been installed
                using (var installndpKey = localKey.OpenSubKey(location, true))
                {
                    // If the Uninstall key is missing, nothing is updated.
                    if (installndpKey != null)
                    {
                       
                        foreach (var keyName in installndpKey.GetSubKeyNames().Select(keyName => installndpKey.OpenSubKey(keyName, true)))
                        {

                            // keyName is a RegistryKey whose Name is the full path from
                            // HKEY_LOCAL_MACHINE, so the component name can match anywhere in that
                            // path. Registry.SetValue needs this full path.
                            if (keyName.Name.Contains(componentName))
                            {
                                Registry.SetValue(keyName.Name, "DisplayName", currentRelease + componentName.Replace("Language Pack", ""), RegistryValueKind.String);
                                // Adds the language once for each matching subkey.
                                fp.InstalledLanguages.Add(componentName);
                                SC_Trace.Write("Updated entry for {0}", componentName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each Uninstall subkey, compares DisplayName with the current-release name and then
        /// with the previous-release name. It deletes the first kind directly and the second after
        /// checking that it exists, removing the language from fp.InstalledLanguages each time.
        /// </summary>
        private void UninstallEntries(string componentName)
        {            
                using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                        // to find what has been installed
                        using (var installndpKey = localKey.OpenSubKey(location, true))
                        {
                            foreach (var keyName in installndpKey.GetSubKeyNames())
                            {
                                if (keyName != null)
                                {
                                    RegistryKey name = installndpKey != null ? installndpKey.OpenSubKey(keyName, true) : null;

                                    // Subkeys without a string DisplayName give null here and are
                                    // skipped.
                                    string value = name.GetValue("DisplayName") as string;

                                    if (value != null )
                                    {
                                        // A current-release entry is deleted using the matched
                                        // subkey's name. DeleteSubKey with true throws if no
                                        // subkey has that name.
                                        if (value.Equals(currentRelease + componentName.Replace("Language Pack", "")))
                                        {
                                            installndpKey.DeleteSubKey(keyName, true);
                                            fp.InstalledLanguages.Remove(componentName);
                                        }
                                        else
                                        {
                                            if (value.Equals(prevRelease + componentName.Replace("Language Pack", "")))
                                            {
                                                // find the registry key name and assign this to variable nameOfEntry, to find what should
                                                // be deleted. Find the whole name of the key and strip the registry path from it
                                                string nameOfEntry = name.Name.Replace(Path.Combine("HKEY_LOCAL_MACHINE\\", location + @"\"), "");
                                                // Path.Combine("HKEY_LOCAL_MACHINE\\", location +
                                                // "\\") yields the full Uninstall path with a
                                                // trailing backslash. Stripping it from name.Name
                                                // leaves only the subkey name. The existence check
                                                // keeps DeleteSubKey(…, true) from throwing.
                                                if (installndpKey.OpenSubKey(nameOfEntry) != null)
                                                {
                                                    installndpKey.DeleteSubKey(nameOfEntry, true);
                                                    fp.InstalledLanguages.Remove(componentName);
                                                }
                                            
                                            }
                                        }                                                                           
                                    }
                                }
                            }
                        }
                }
        }

        
        /// <summary>
        /// Deletes from the Wow6432Node uninstall list an entry whose DisplayName equals
        /// componentName exactly. The matched subkey is deleted by its own name.
        /// </summary>
        private void duplicateKey(string componentName)
        {
            using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                    // to find what has been installed
                    using (var installndpKey = localKey.OpenSubKey(altLocation, true))
                    {
                        foreach (var keyName in installndpKey.GetSubKeyNames())
                        {
                            if (keyName != null)
                            {
                                RegistryKey name = installndpKey != null ? installndpKey.OpenSubKey(keyName, true) : null;

                                string value = name.GetValue("DisplayName") as string;

                                if (value != null)
                                {
                                    // Matches only when DisplayName equals the bare language name,
                                    // so entries that carry a release prefix are kept.
                                    if (value.Equals(componentName))
                                    {
                                        installndpKey.DeleteSubKey(keyName, true);
                                                                               
                                    }                                    
                                }
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Both paths are quoted in the commands because they contain spaces.
        /// </summary>
        private void RemoveOnRestart()
        {
            string LocalMachine = CommonPaths.GetInstallDir() + @"K2 Language Pack Setup\";
            string Root = Path.Combine(folder, @"K2 blackpearl\K2 Language Pack");

            // save registry key to delete the folder on restart
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce\LanguagePack");
            RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce\", true);

            // create cmd.exe commands to run on startup as local.system
            rkey.SetValue("RemoveLPAShortcut", "cmd.exe /c (rd \"" + Root + "\" /s /q ) ", RegistryValueKind.String);
            // Windows runs each RunOnce value once at the next logon. rd /s /q deletes the whole
            // tree without prompting.
            rkey.SetValue("RemoveLPDir", "cmd.exe /c (rd \"" + LocalMachine + "\" /s /q )", RegistryValueKind.String);
        }

        /// <summary>
        /// For each language there are three cases. A language that is installed but no longer
        /// selected has its entries removed. One recorded with a release-suffixed name has its
        /// entries removed and then rewritten. Any other language is passed to InstallEntries,
        /// which changes only subkeys that already exist. duplicateKey runs for every language.
        /// </summary>
        private void registryCleanup()
        {
            SC_Trace.Write("Start Language Pack clean up");
            // This local FirstPanel shadows the field. The lists are read from it, while the entry
            // helpers update the field's InstalledLanguages.
            FirstPanel fp = new FirstPanel();
            foreach (var lang in fp.AllLanguages)
            {
                if (!fp.SelectedLanguages.Contains(lang) && fp.InstalledLanguages.Contains(lang))
                {
                    SC_Trace.Write("{0} Uninstalled. Remove entry from SOFTWARE\\Microsoft\\Windows", lang);
                    UninstallEntries(lang);
                }
                else if (fp.InstalledLanguages.Contains(lang + "4.6.9"))                    
                {
                    UninstallEntries(lang);
                    InstallEntries(lang);
                }

                else
                {
                    InstallEntries(lang);
                }
                duplicateKey(lang);
            }
                         
        }

        /// <summary>
        /// this removes all files if the user uninstalls all languages
        /// </summary>
        private void fileCleanup()
        {
            // Attributes are reset to Normal on each folder and every descendant because a
            // recursive Delete fails on read-only entries. The first exception stops the rest of
            // the folders.
            string SetupFolderPath = Path.Combine(installdir, "K2 Language Pack");

            string UninstallFolderPath = Path.Combine(installdir, "K2 Language Pack Setup");
            string ShortCutFolderPath = Path.Combine(folder, @"K2 blackpearl\K2 Language Pack");
            
            SC_Trace.Write("ShortCut Directory: {0}", ShortCutFolderPath);
            
            List<String> folders = new List<String>();
            folders.Add(UninstallFolderPath);
            folders.Add(ShortCutFolderPath);
            folders.Add(SetupFolderPath);

            try
            {
                foreach (string dir in folders)
                {
                    if (Directory.Exists(dir))
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(dir)
                        {
                            Attributes = FileAttributes.Normal
                        };

                        foreach (FileSystemInfo info in dirInfo.GetFileSystemInfos("*", SearchOption.AllDirectories))
                        {
                            info.Attributes = FileAttributes.Normal;
                        }
                        dirInfo.Delete(true);
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.WriteWarning("Couldnt remove entries after full uninstall. Exception occurred {0}", ex);
            }
        }
        
        /// <summary>
        /// Returns the text between the first "(" and the last ")", so "A (B)" gives "B". If "(" is
        /// absent or at index 0, the string is returned unchanged. If ")" does not follow "(", the
        /// Substring length is negative and it throws.
        /// </summary>
        private string getLanguageName(string s)
        {
            int indexOfOpenBracket = s.IndexOf("(");
            int indexOfClosingBracket = s.LastIndexOf(")");
            if (indexOfOpenBracket > 0)
            {
                s = s.Substring((indexOfOpenBracket + 1), indexOfClosingBracket - (indexOfOpenBracket + 1));
            }
            return s;
        }

        /// <summary>
        /// Only create shortcut if atleast one language pack is installed
        /// </summary>
        private void CreateStartMenuShortcut()
        {
            // The icon path comes from the process's current directory.
            string LPAshortcutFile = Path.Combine(folder, @"K2 blackpearl\K2 Language Pack\K2 Language Pack Setup Manager.lnk");
            string  InstallDir = Path.Combine(installdir, @"K2 Language Pack Setup\\Setup.exe");
            
            // delete shortcut if it exists
            if (File.Exists(LPAshortcutFile))
            {                
                // Deleting the old shortcut first means a new one is always written.
                File.Delete(LPAshortcutFile);
            }

            // create shortcut
            WSHFunctions.CreateShortcut(LPAshortcutFile, InstallDir, System.Environment.CurrentDirectory +  @"\Configuration.ico");
        }

        #endregion

        #region Private Fields and Properties

        private void LogInfo()
        {
            // Copies the trace log into the install's Log folder and shows that copy. If the copy
            // is missing, it falls back to the live trace file. An exception leaves the path
            // empty.
            string logDir = Path.Combine(CommonPaths.GetInstallDir(), @"K2 Language Pack Setup\Log");
            SC_Trace.CopyLog(logDir);
            string logFile = "";
            try
            {
                logFile = Path.Combine(logDir, SC_Trace.TraceFileName);
                if (!File.Exists(logFile))
                {
                    logFile = SC_Trace.TraceFile;
                }
            }
            catch
            {
            }

            lblLogHead.Text = Global.GetString("PROGRESS_CONFIG_MSG");
            lblLogFile.Text = logFile;

            lblLogFile.ForeColor = Color.FromArgb(0, 113, 198);
            lblLogFile.Cursor = Cursors.Hand;
            lblLogFile.Font = new Font(this.lblLogFile.Font.FontFamily, this.lblLogFile.Font.Size, FontStyle.Underline);

            // A FinishedPanel is created only to supply the click handler that opens the log path.
            FinishedPanel fp = new FinishedPanel();
            lblLogFile.MouseClick += new MouseEventHandler(fp.lblMessage_MouseClick);

            // Errors take precedence over warnings. In the warning case lblMessage keeps the blue
            // designer colour.
            if (SC_Trace.HasLoggedError)
            {
                pictureBox1.Image = SourceCode.SetupManager.Properties.Resources.Error16;
                lblMessage.ForeColor = Color.Red;
                lblMessage.Text = Global.GetString("PROGRESS_CONFIG_COMPLETED_ERRORS");
            }
            else if (SC_Trace.HasLoggedWarning)
            {
                pictureBox1.Image = SourceCode.SetupManager.Properties.Resources.Warning16;
                lblMessage.Text = Global.GetString("PROGRESS_SETUP_COMPLETED_WARNING");
            }

            else
            {
                pictureBox1.Image = SourceCode.SetupManager.Properties.Resources.approve24x24;
                lblMessage.Text = Global.GetString("PROGRESS_CONFIG_COMPLETED_SUCCESSFULLY");
                lblMessage.ForeColor = Color.Black;
            }
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The 554x376 size set here replaces the 551x370 set by the base constructors, which run
        /// earlier. Each SetChildIndex(…, 0) moves a control to the front, so lblLogFile ends up on
        /// top.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblLogHead = new System.Windows.Forms.Label();
            this.lblLogFile = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(113)))));
            this.lblHeading.Location = new System.Drawing.Point(21, 23);
            this.lblHeading.Size = new System.Drawing.Size(149, 25);
            this.lblHeading.Text = "K2 blackpearl";
            // 
            // pictureBox1
            // 
            this.pictureBox1.ErrorImage = global::SourceCode.SetupManager.Properties.Resources.Error16;
            this.pictureBox1.Image = global::SourceCode.SetupManager.Properties.Resources.Error16;
            this.pictureBox1.InitialImage = global::SourceCode.SetupManager.Properties.Resources.errors;
            this.pictureBox1.Location = new System.Drawing.Point(26, 70);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(19, 19);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 26;
            this.pictureBox1.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(198)))));
            this.lblMessage.Location = new System.Drawing.Point(48, 70);
            this.lblMessage.MaximumSize = new System.Drawing.Size(490, 35);
            this.lblMessage.MinimumSize = new System.Drawing.Size(490, 35);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(490, 35);
            this.lblMessage.TabIndex = 27;
            this.lblMessage.Text = "Panel message";
            // 
            // lblLogHead
            // 
            this.lblLogHead.AutoSize = true;
            this.lblLogHead.Location = new System.Drawing.Point(23, 105);
            this.lblLogHead.Name = "lblLogHead";
            this.lblLogHead.Size = new System.Drawing.Size(0, 17);
            this.lblLogHead.TabIndex = 28;
            // 
            // lblLogFile
            // 
            this.lblLogFile.AutoSize = true;
            this.lblLogFile.Location = new System.Drawing.Point(23, 131);
            this.lblLogFile.MaximumSize = new System.Drawing.Size(500, 70);
            this.lblLogFile.MinimumSize = new System.Drawing.Size(500, 70);
            this.lblLogFile.Name = "lblLogFile";
            this.lblLogFile.Size = new System.Drawing.Size(500, 70);
            this.lblLogFile.TabIndex = 29;
            // 
            // LastPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.lblLogFile);
            this.Controls.Add(this.lblLogHead);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pictureBox1);
            this.MaximumSize = new System.Drawing.Size(554, 376);
            this.MinimumSize = new System.Drawing.Size(554, 376);
            this.Name = "LastPanel";
            this.Size = new System.Drawing.Size(554, 376);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.lblMessage, 0);
            this.Controls.SetChildIndex(this.lblLogHead, 0);
            this.Controls.SetChildIndex(this.lblLogFile, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Label lblLogHead;
        private System.Windows.Forms.Label lblLogFile;
    }
}
