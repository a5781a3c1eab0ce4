/*
 * Keeps the setup manager's shared static state and helpers, most of them tied to Windows Forms or
 * the Windows registry. A busy indicator runs on its own UI thread. ShowBusy and StopBusy
 * coordinate it through the shared start form, the BusyPopupShowing flag and _currentParentForm,
 * and move onto the indicator's thread when called from another one. Other helpers show modal
 * message boxes centred on a parent form, open help topics, size controls and compare dotted
 * version strings. They also check for and stop running server and Visual Studio processes and
 * services. DeleteFolderStructure writes a Z.Bat removal batch and registers it under RunOnce, and
 * RunFolderCleanup later runs or discards that batch. AfterRemove applies the AFTERREMOVE edits
 * listed in Product.Config through afterRemoveUpdateConfig.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using InstallHelper = SourceCode.Install.Common.Classes.Helper;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using System.Timers;
using System.Text;
using System.Xml;
using System.Diagnostics.Eventing.Reader;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.Common;

namespace SourceCode.SetupManager
{
    /// <summary>
    /// Static holder for setup state. Every member is static, so all forms and threads that touch
    /// it share the same values.
    /// </summary>
    internal class Global_Setup
    {

        #region member variables

        public static SysInfo SystemInfo = null;
        public static List<string> InstalledComponents = new List<string>();
        /// <summary>
        /// Busy-indicator form. ShowBusy replaces it with a new instance each time it opens the
        /// popup, and both UI threads read it, so InvokeRequired is always checked against this
        /// instance.
        /// </summary>
        public static StartUp start = new StartUp();
        public static string sLanguage = "International English";
        public static string sLanguageCode = "1033";
        public static string sWelcomeMessage = "Welcome to the CALRELIO blackpearl Installation Manager.";

        public static ArrayList aConfigs = new ArrayList();
		public static ArrayList aVars = new ArrayList();
        public static ArrayList aFilePaths = new ArrayList();
        public static ArrayList aConfigVariables = new ArrayList(); 
        public static ArrayList aHotfixFlags = new ArrayList();
		public static ArrayList aFlags = new ArrayList();
        public static bool bAgree = false;
        public static bool bSP = false;
        public static bool bComponents = false;
		public static bool bVSInstalled = false;
        public static bool bRemove = false;
		public static bool bModify = false;
		public static bool bRepair = false;
        public static bool bErrors = false;
        public static bool bLog = true;
        public static bool bShowPath = true;
        public static bool bAlowModify = false;
        public static bool bAlowUpdate = false;
        public static bool bRestart = false;
        public static bool bFixMachineConfig = false;
		public static string sPathToConfigFile = "";
		public static string sConfigFolder = "";
        public static string sConfigApp = "";
        public static string sConfigComp = "";
        public static string sConfigDir = "";
		public static string sBatchFile = "";
		public static string sUnBatchFile = "";
		public static string sReBatchFile = "";
        public static string sVS10DIR = "";
        public static string sVS11DIR = "";
        public static string sVS12DIR = "";

        public static string sWaitTitle = "";
        public static string sWaitMsg = "";

        public static int iErrorLevel = 2;
        public static int iUILevel = 3;
        public static bool bUsePreDefinedParams = false;
        public static bool bShowingWait = false;

        /// <summary>
        /// This static form is a different value from the fParent parameter of the MsgBox
        /// overloads, which hides it inside those methods.
        /// </summary>
        public static System.Windows.Forms.Form fParent = new System.Windows.Forms.Form();
        public static bool BusyPopupShowing = false;

        /// <summary>
        /// Global.ProductConfig is read while the class initialises, so it must be ready before any
        /// member of Global_Setup is first used.
        /// </summary>
        public static string sConfig = "Configuration\\" + Global.ProductConfig.Name + " Configuration Manager.exe";
        /// <summary>
        /// Program Files folder joined with the product name, for example a Program Files path
        /// followed by the product name as the last folder.
        /// </summary>
        public static string sPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), Global.ProductConfig.Name);
        public static string sUsers = "1";
        /// <summary>
        /// Its signature matches the five-parameter ShowBusy, so ShowBusy can be passed to Invoke
        /// and run again on the indicator's thread.
        /// </summary>
        private delegate void startDeligate(Form fCurrentForm, string sTitle,
            string sMsg, bool bShowWheel, int retryCount);
        /// <summary>
        /// Its signature matches StopBusy, so Invoke can rerun StopBusy on the thread that owns the
        /// indicator form.
        /// </summary>
        private delegate void stopDeligate(Form fCurrentForm, int retryCount);

        /// <summary>
        /// Parent form saved by ShowBusy. launchStartup reads it on the new thread to centre the
        /// popup.
        /// </summary>
        private static Form _currentParentForm;
        #endregion

        #region Help
        /// <summary>
        /// Topic ids used with ShowHelp. Two members share the number 206, so both map to the same
        /// help topic.
        /// </summary>
        public enum HelpTopic
        {
            K2_BLACKPEARL_WELCOME_SCREEN = 201,
            EULA = 202,
            INSTALLATION_LOCATION_ACCESSIBILITY = 203,
            K2_CHOOSE_COMPONENTS = 204,
            INSTALLATION_DEPENDENCIES = 205,
            INSTALL_SELECTED_COMPONENTS = 206,
            INSTALLATION_PROGRESS = 206,
            INSTALLATION_COMPLETE = 207
        }
        #endregion

        #region Progress Box

        /// <summary>
        /// Short form that passes empty text. By default it only sets the wait cursor, because
        /// bShowWheel defaults to false here.
        /// </summary>
        public static void ShowBusy(Form parentForm, bool bShowWheel = false )
        {
            ShowBusy(parentForm, "", "", bShowWheel, 0);
        }

        /// <summary>
        /// This will show the busy indicator on a thread seperate from the
        /// main UI thread, this ensures thats it won't interfere when the
        /// main UI is showing a message box or another form.
        /// </summary>
        /// <param name="sTitle">Title that will be displayed on the busy indicator</param>
        /// <param name="sMsg">Message that will be displayed</param>
        /// <param name="bShowWheel">True if the busy indicator must be show, false will only change the cursor</param>
        /// <param name="retryCount">Supplied to the resursive nature of the method, do not supply a value here</param>
        public static void ShowBusy(Form parentForm, string sTitle, string sMsg, 
            bool bShowWheel = true, int retryCount = 0)
        {
            // Any exception leads to the retry logic in the catch block below.
            try
            {
                if (bShowWheel)
                {
                    // Only one popup exists at a time. A later call while it is showing only
                    // replaces its text, and only when a non-empty message is given.
                    if (BusyPopupShowing == true)
                    {
                        if (string.IsNullOrEmpty(sMsg) == false)
                        {
                            if (start.InvokeRequired)
                            { 
								SourceCode.Install.Common.Classes.SC_Trace.Write("Invoke required");
                                // The text change is queued to the popup's own thread without
                                // waiting. A direct set from this thread would be a cross-thread
                                // control access.
                                start.BeginInvoke((Action
                                    ) (() => start.Text = sMsg ));
                            }
                            else
                            {
                                start.Text = sMsg;
                            }
                        }

                        return;
                    }

                    // The flag is set before marshalling. The call sent through Invoke therefore
                    // finds it already true and only updates the text, instead of opening a second
                    // popup.
                    BusyPopupShowing = true;
                    if( start.InvokeRequired)
                    {
                        SourceCode.Install.Common.Classes.SC_Trace.Write("Invoke required");
                        startDeligate deligate = ShowBusy;
                        object[] args = {parentForm, sTitle, sMsg, bShowWheel, retryCount};
                        // Invoke blocks until the indicator's thread has run the call.
                        start.Invoke(deligate, args);

                        SetCursor(parentForm, Cursors.WaitCursor);
                    }
                    else
                    {
                        // Saved before the thread starts, because launchStartup needs it to place
                        // the popup.
                        _currentParentForm = parentForm;
                        SetCursor( parentForm, Cursors.WaitCursor );
					    //Let's make the startup windows for the busy indicator
					    start = new StartUp();
                        // An empty message falls back to the localised WELCOME_MSG1 text.
                        start.Text = string.IsNullOrEmpty(sMsg)
                            ? Global.GetString("WELCOME_MSG1")
                            : sMsg;

					    //Start the launchStartup thread
					    Thread t = new Thread(new ThreadStart(launchStartup));
					    // launchStartup runs a separate message loop on this new thread, so the
					    // popup keeps painting while the main UI is blocked by dialogs.
					    t.Start();
					    // The half-second pause gives the new thread time to start before the
					    // caller continues.
					    Thread.Sleep(500);
                    }
                }
                else
                {
                    SetCursor( parentForm, Cursors.WaitCursor );
                }
            }
            catch (Exception ex)
            {
                SourceCode.Install.Common.Classes.SC_Trace.Write(
                    "Exception occurred while trying to show spinner: {0}",
                    ex.ToString());
                // Retry count trace: the first call uses 0, and each failure recurses with the
                // count plus one. The call with 4 gives up, so there are at most five attempts
                // with one-second pauses between them. If the flag was set before the failure, a
                // retry sees BusyPopupShowing true and only updates the text.
                if (retryCount > 3)
                {
                    SourceCode.Install.Common.Classes.SC_Trace.Write(
                        "Max retry reached.");
                    BusyPopupShowing = false;
                    return;
                }

                retryCount++;
                SourceCode.Install.Common.Classes.SC_Trace.Write("Retry: {0}", retryCount);
                Thread.Sleep(1000);
                ShowBusy(parentForm, sTitle, sMsg, bShowWheel, retryCount);
            }
        }

        /// <summary>
        /// Closes the popup that ShowBusy opened and restores the default cursor. Calling it when
        /// no popup is showing only clears the flag.
        /// </summary>
        public static void StopBusy(Form parentForm, int retryCount = 0)
        {
            try
            {
                if (BusyPopupShowing)
                {
                    // From another thread the call is rerun on the popup's thread. There
                    // InvokeRequired is false, so the else branch closes the form.
                    if (start.InvokeRequired)
                    {
                        SourceCode.Install.Common.Classes.SC_Trace.Write("Invoke required");
                        stopDeligate deligate = StopBusy;
                        object[] args = {parentForm, retryCount};
                        start.Invoke(deligate, args);
                        BusyPopupShowing = false;
                        SetCursor(parentForm, Cursors.Default);
                    }
                    else
                    {
                        // Closing the form ends Application.Run on the indicator thread, which
                        // lets that thread finish.
                        start.Loaded = true; // stop the timer
                        start.SendToBack();
                        start.Close();
                        BusyPopupShowing = false;
                        SetCursor(parentForm, Cursors.Default);

                    }
                }
                else
                {
                    BusyPopupShowing = false;
                }
            }
            catch (Exception ex)
            {
                SourceCode.Install.Common.Classes.SC_Trace.Write(
                    "Exception occurred while trying to stop spinner: {0}",
                    ex.ToString());
                // Same limit as ShowBusy: five attempts at most, with one-second pauses, before
                // the flag is forced off.
                if (retryCount > 3)
                {
                    SourceCode.Install.Common.Classes.SC_Trace.Write(
                        "Max retry reached.");
                    BusyPopupShowing = false;
                    return;
                }

                retryCount++;
                SourceCode.Install.Common.Classes.SC_Trace.Write("Retry: {0}", retryCount);
                Thread.Sleep(1000);
                StopBusy(parentForm, retryCount);
            }
        }

        /// <summary>
        /// Sets the parent form's cursor. From another thread the change is queued with BeginInvoke
        /// and applied later, not right away.
        /// </summary>
        private static void SetCursor(Form parentForm, Cursor cursor )
        {
            if ( parentForm.InvokeRequired )
            {
				SourceCode.Install.Common.Classes.SC_Trace.Write("Invoke required");
                parentForm.BeginInvoke((Action 
                    ) (() => parentForm.Cursor = cursor ));
            }
            else
            {
                parentForm.Cursor = cursor;
            }
        }

		/// <summary>
		/// This will launch the windows containing the busy indicator image,
		/// it also sets the form so that it's shown in the middle of the 
		/// current parent form.
		/// </summary>
		private static void launchStartup()
        {
            // Centres the popup over the parent. For example, a parent at Top 100 with Height 600
            // and a popup with Height 200 gives 100 + (600 - 200) / 2 = 300.
            int top = _currentParentForm.Top +
                 (_currentParentForm.Height - start.Height) / 2;
            int left = _currentParentForm.Left +
                 (_currentParentForm.Width - start.Width) / 2;
            start.Top = top;
            start.Left = left;

			// Blocks this thread until StopBusy closes the start form.
			System.Windows.Forms.Application.Run(start);
		}
        #endregion
        #region showerror

        /// <summary>
        /// A blank or whitespace-only title is replaced by the localised heading for Failure,
        /// Question, Success or Warning. Any other type, such as Info, returns the blank title
        /// unchanged. A null title throws on Trim.
        /// </summary>
        public static string GetHeading(string title, MsgBoxType msgBoxType)
        {
            if (title.Trim().Equals(string.Empty))
            {
                switch (msgBoxType)
                {
                    case MsgBoxType.Failure:
                        return Global.Language.GetVariable("MSGBOX_FAILURE");
                    case MsgBoxType.Question:
                        return Global.Language.GetVariable("MSGBOX_QUESTION");
                    case MsgBoxType.Success:
                        return Global.Language.GetVariable("MSGBOX_SUCCESS");
                    case MsgBoxType.Warning:
                        return Global.Language.GetVariable("MSGBOX_WARNING");
                    default:
                        return title;
                }

            }

            return title;
        }


        public static DialogResult MsgBox(Form fParent, string sMessage)
		{
            return MsgBox(fParent, sMessage, string.Empty, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Builds a modal custom box centred on fParent and disposes it once the dialog returns. OK
        /// shows one button with the warning image and heading. Any other buttons value hides OK
        /// and shows Yes and No with the question image and heading.
        /// </summary>
        public static DialogResult MsgBox(Form fParent, string sMessage, string sTitle, MessageBoxButtons mOpts)
		{
            MsgBox f = new MsgBox();
            f.Top = fParent.Top + ((fParent.Height - f.Height) / 2);
            f.Left = fParent.Left + ((fParent.Width - f.Width) / 2);
            if (mOpts == MessageBoxButtons.OK)
			{
				f.btnYes.Visible = false;
				f.btnNo.Visible = false;
                f.pbImage.Image = SourceCode.SetupManager.Properties.Resources.Warning64x64;
                sTitle = GetHeading(sTitle, MsgBoxType.Warning);

            }
            else
			{
				f.btnOKl.Visible = false;
				f.pbImage.Image = SourceCode.SetupManager.Properties.Resources.InfoQuestion64;
				sTitle = GetHeading(sTitle, MsgBoxType.Question);
			}
			f.lblMessage.Text = sMessage;
			f.lblTitle.Text = sTitle;
            // TopMost keeps the box above the busy popup, which runs on its own thread.
            f.TopMost = true;
            f.BringToFront();
            DialogResult result =  f.ShowDialog();
            f.Dispose();
            return result;
        }

        /// <summary>
        /// Same layout as the overload above, but the caller supplies the image. With OK the
        /// heading type is Info, which GetHeading does not map, so a blank title stays blank.
        /// </summary>
        public static DialogResult MsgBox(Form fParent, string sMessage, string sTitle, MessageBoxButtons mOpts, Image iPic)
        {
            MsgBox f = new MsgBox();

            f.Top = fParent.Top + ((fParent.Height - f.Height) / 2);
            f.Left = fParent.Left + ((fParent.Width - f.Width) / 2);

            if (mOpts == MessageBoxButtons.OK)
			{
				f.btnYes.Visible = false;
				f.btnNo.Visible = false;
				sTitle = GetHeading(sTitle, MsgBoxType.Info);
            }
			else
			{
				f.btnOKl.Visible = false;
                sTitle = GetHeading(sTitle, MsgBoxType.Question);
			}
			f.pbImage.Image = iPic;
			f.lblMessage.Text = sMessage;
            f.lblTitle.Text = sTitle;
            DialogResult result = f.ShowDialog();
            f.Dispose();
            return result;
		}

        
        #endregion

        /// <summary>
        /// The help file name comes from the HELP_FILE language variable and is resolved against
        /// the current directory.
        /// </summary>
        public static void ShowHelp(System.Windows.Forms.Control c, string sIndex, string sSearchItem)
        {
            string helpFile = Path.Combine(Environment.CurrentDirectory, Global.Language.GetVariable("HELP_FILE"));

            //
            // focus on the search item
            // 
            Help.ShowHelp(c, helpFile, System.Windows.Forms.HelpNavigator.Index, sSearchItem);

            //
            // then jump to topic item, highlights the search item 
            Help.ShowHelp(c, helpFile, System.Windows.Forms.HelpNavigator.TopicId, sIndex);
        }

		/// <summary>
		/// Returns a width for the control's text plus padding, clamped to at least iMinWidth and
		/// at most 150. For example, text measuring 80.4 with padding 20 gives 80 + 20 = 100, which
		/// min 75 leaves at 100. When iMinWidth is above 150, the result is 150.
		/// </summary>
		public static int ReSizeControl(System.Windows.Forms.Control c, int iPadding, int iMinWidth)
		{
			int iWidth = 23;

			try
			{
                // The text is measured with a Graphics made from the background image. If there is
                // no usable image, this throws and the current width is used instead.
                Graphics g = Graphics.FromImage(c.BackgroundImage);
                iWidth = (Convert.ToInt32(g.MeasureString(c.Text, c.Font).Width)) + iPadding;
			}
			catch
			{
				iWidth = c.Width;
			}

			if (iWidth < iMinWidth)
				iWidth = iMinWidth;

			if (iWidth > 150)
				iWidth = 150;

			return iWidth;
		}	

		/// <summary>
		/// The first argument is the install folder and must exist, because it is read before the
		/// try block and an empty array or missing folder throws. The remaining arguments are extra
		/// folders to delete. The method only writes and schedules the Z.Bat batch; it deletes
		/// nothing itself.
		/// </summary>
		public static void DeleteFolderStructure(params string[] sFolderStructures)
		{
			//This should not occurr, but if this is being upgraded we don't want to remove the install 
			//files.
			if (Global.ProductConfig.SetupDir.Contains("Control Pack"))
			{
				return;
			}

			int iCountForMatch = 0;
			string sInstallDir = sFolderStructures[0];
			string[] sSubDirs = System.IO.Directory.GetDirectories(sInstallDir);
			ArrayList aDeletedDirs = new ArrayList();

			// License types with a fixed list replace the subfolder scan. They also empty
			// sFolderStructures, so no extra folders from the caller are removed for them.
			if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.DocGen)))
			{
				aDeletedDirs.Add(Global.ProductConfig.SetupDir);
				// iCountForMatch is later compared with the number of subfolders to decide whether
				// the whole install folder can be removed in one step.
				iCountForMatch = 1;
				sFolderStructures = new string[0];

			}
			else if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2ForVisualStudio)))
			{
					aDeletedDirs.Add(Path.Combine(Global.ProductConfig.InstallDir, "CALRELIO Designer"));
					aDeletedDirs.Add(Path.Combine(Global.ProductConfig.InstallDir, "SmartForms Runtime"));
					aDeletedDirs.Add(Path.Combine(Global.ProductConfig.InstallDir, "CALRELIO smartforms Designer"));
					aDeletedDirs.Add(Path.Combine(Global.ProductConfig.InstallDir, "CALRELIO smartforms Runtime"));
					aDeletedDirs.Add(Global.ProductConfig.SetupDir);
					iCountForMatch = 3;
					sFolderStructures = new string[0];

			}
			else if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.K2ForVS2012Installer)))
			{
				aDeletedDirs.Add(Path.Combine(Global.ProductConfig.InstallDir, "CALRELIO for Visual Studio 2012 Setup"));
				aDeletedDirs.Add(Global.ProductConfig.SetupDir);
				iCountForMatch = 2;
				sFolderStructures = new string[0];
			}
			else if (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.DenloyerForVisualStudio)) 
				|| Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.ProtocolLaunchForVisualStudio)))
			{
				aDeletedDirs.Add(Path.Combine(Global.ProductConfig.InstallDir, "Help"));
				iCountForMatch = 1;
				sFolderStructures = new string[0];
			}
			else
			{
				// Default case: any subfolder whose lower-cased full path contains one of these
				// words is marked for removal. Because this is a substring test on the whole path,
				// "Binaries" matches "bin".
				for (int i = 0; i < sSubDirs.Length; i++)
				{
					if (sSubDirs[i].ToLower().Contains("bdc") || sSubDirs[i].ToLower().Contains("bin")
						|| sSubDirs[i].ToLower().Contains("configuration") || sSubDirs[i].ToLower().Contains("host server")
						|| sSubDirs[i].ToLower().Contains("hostserver") || sSubDirs[i].ToLower().Contains("processes")
						|| sSubDirs[i].ToLower().Contains("servicebroker")
						|| sSubDirs[i].ToLower().Contains("webservices") || sSubDirs[i].ToLower().Contains("k2studio")
						|| sSubDirs[i].ToLower().Contains("setup") || sSubDirs[i].ToLower().Contains("workspace"))
					{
						aDeletedDirs.Add(sSubDirs[i]);
						iCountForMatch++;
					}
				}
			}

			try
			{
				//Run the batch removing anything that doesn't fall inside ALL
				string sRemoveBat = System.IO.Path.Combine(sInstallDir, "Z.Bat");
				StreamWriter sw = new StreamWriter(sRemoveBat);

				// Extra folders, from the second argument onward, are always written as rd
				// commands. A single argument adds nothing here.
				if (sFolderStructures.Length > 1)
				{
					for (int i = 1; i < sFolderStructures.Length; i++)
					{
						sw.WriteLine(@"rd /s /q """ + sFolderStructures[i] + @"""");
					}
				}

				// Trace: an install folder with subfolders Bin, Setup and Help gives two matches
				// out of three. The counts differ, so each match gets its own rd line. Only when
				// every subfolder matched is the whole folder removed, and the batch goes with it.
				if (iCountForMatch == sSubDirs.Length)
				{
					sw.WriteLine(@"rd /s /q """ + sInstallDir + @"""");
				}
				else
				{
					for (int i = 0; i < aDeletedDirs.Count; i++)
					{
						sw.WriteLine(@"rd /s /q """ + (string)aDeletedDirs[i] + @"""");
					}

					//Delete the bat file
					sw.WriteLine(@"del /F /Q """ + sRemoveBat + @"""");


				}

				sw.Flush();
				sw.Close();
				// Registering the batch as a RunOnce value under HKLM makes Windows run it once at
				// the next logon. Nothing is registered if the folder has already gone.
				if (Directory.Exists(sInstallDir))
				{
					WriteLocalMachine(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce\", "RemoveK2Folder", sRemoveBat);
				}
			}
			catch (Exception e)
			{
				// Failures writing the batch or the registry value are only logged, so callers
				// cannot tell whether cleanup was scheduled.
				SourceCodeLog.LogMsg("Config.cs",
					"Error when creating cleanup batch: " + e.Message);
			}
		}

		/// <summary>
		/// Handles the Z.Bat left by DeleteFolderStructure. During an update it is deleted without
		/// running. Otherwise it is run now, and any failure also deletes it.
		/// </summary>
		public static void RunFolderCleanup(string sInstallPath)
		{
			string sBat = Path.Combine(sInstallPath, "Z.Bat");
			if (File.Exists(sBat))
			{
				if (bAlowUpdate == true)
				{
					File.Delete(sBat);
				}
				else
				{
					try
					{
						// The batch runs hidden and without the shell, so its output can be
						// redirected and logged.
						ProcessStartInfo inf = new ProcessStartInfo("\"" + sBat + "\"");
						inf.RedirectStandardOutput = true;
						inf.WindowStyle = ProcessWindowStyle.Hidden;
						inf.UseShellExecute = false;
						Process p = Process.Start(inf);
						p.StartInfo.FileName = "cmd";
						// ReadToEnd waits until the batch closes its output, so this call blocks
						// until the cleanup has finished.
						string sOutput = p.StandardOutput.ReadToEnd();
						SourceCodeLog.LogMsg("Config.cs",
							"Remove old folders: " + sOutput);

						// DeleteLocalMachine treats the full string as a subkey path and does
						// nothing when no subkey exists there.
						DeleteLocalMachine(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce\RemoveK2Folder");
					}
					catch
					{
						File.Delete(sBat);
					}


				}

			}
		}

        /// <summary>
        /// CreateSubKey opens the key or creates it, so missing parents are created too. Writing
        /// under HKLM needs administrative rights, and any failure propagates to the caller.
        /// </summary>
        public static void WriteLocalMachine(string strPath, string sKey, string sValue)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(strPath);
            key.SetValue(sKey, sValue);
        }

        /// <summary>
        /// Remove the registry key
        /// </summary>
        /// <param name="strPath"></param>
        public static void DeleteLocalMachine(string strPath)
        {
            try
            {
                // The existence check keeps DeleteSubKeyTree from being called on a missing key.
                // Any other error is swallowed.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(strPath);
                if (rk != null)
                {
                    Registry.LocalMachine.DeleteSubKeyTree(strPath);
                }    
            }
            catch
            {
                //Ignore the exception
            }
            
        }

		/// <summary>
		/// Removes the key supplied from the path supplied.
		/// </summary>
		/// <param name="sPath"></param>
		/// <param name="sKey"></param>
		public static void RemoveRegistryKey(string sPath, string sKey)
		{
			// The key is opened writable. A missing key returns null, and a missing value makes
			// DeleteValue throw. Neither case is caught here.
			RegistryKey pKey = Registry.LocalMachine.OpenSubKey(sPath, true);
			pKey.DeleteValue(sKey);
		}

		/// <summary>
		/// Checks if is legit to install.
		/// </summary>
		/// <param name="sProductVersion">The product version.</param>
		/// <param name="sVersionRequired">The version required.</param>
		/// <returns></returns>
		public static bool CheckVersion(string sProductVersion, string sVersionRequired)
		{
			// An empty requirement always passes, and an empty product version always fails.
			if (sVersionRequired == "")
				return true;
			if (sProductVersion == "")
				return false;

			string[] products = sProductVersion.Split('.');
			string[] required = sVersionRequired.Split('.');

			// Parts are compared as integers from left to right, and the first difference decides.
			// "7.5.1" against "7.4" returns true at the second part. Equal versions return false,
			// as do "7" against "7.1" and "7.5.1" against "7.5", because the loop only compares
			// positions that exist in both. A non-numeric part throws FormatException.
			for (int i = 0; i < products.Length; i++)
			{
				if (required.Length > i)
				{
					if (products.Length > i)
					{
						if (Convert.ToInt32(products[i]) > Convert.ToInt32(required[i]))
						{
							return true;
						}
						else if (Convert.ToInt32(products[i]) < Convert.ToInt32(required[i]))
						{
							return false;
						}
					}
				}
			}

			return false;
		}

      
        /// <summary>
        /// Checks if is possible to install CALRELIO in.
        /// </summary>
        public static string CheckRunningProcesses()
        {
            // Uses the installed flags of the STUDIO and SERVER components from the product
            // configuration.
            return CheckRunningProcesses(Global.ProductConfig.GetComponent("STUDIO").ComponentInstalled, Global.ProductConfig.GetComponent("SERVER").ComponentInstalled, Global.ProductConfig.GetComponent("SERVER").ComponentInstalled);
        }

        /// <summary>
        /// Checks if is possible to install CALRELIO in.
        /// </summary>
        public static string CheckRunningProcesses(bool bStudio, bool bServer, bool bConsole)
        {
            if (bStudio == false && bServer == false && bConsole == false)
                return "";

            string sMsg = string.Empty;
            // Once one server entry has been added, bSkip stops further server checks, so the
            // console and service checks do not list the server twice.
            bool bSkip = false;
            if (bConsole == true)
            {
                //New BP7 SERVICE
                try
                {
                    // Looks up server processes by name on the local machine. A match is reported
                    // under the product's server name.
                    Process[] p = Process.GetProcessesByName("K2BlackPearlServer", System.Environment.MachineName);
                    if (p.Length > 0 && !bSkip)
                    {
                        if (String.IsNullOrEmpty(sMsg))
                        {
                            sMsg += "\n\n" + Global.ProductConfig.Name + " Server";
                        }
                        else
                        {
                            sMsg += "\n" + Global.ProductConfig.Name + " Server";
                        }

                        bSkip = true;
                    }
                }
                catch
                {
                    //Ignore the exception if we cannot stop the server
                }

                //Old k2 server
                try
                {
                    Process[] p = Process.GetProcessesByName("K2HostServer", System.Environment.MachineName);
                    if (p.Length > 0 && !bSkip)
                    {
                        if (String.IsNullOrEmpty(sMsg))
                        {
                            sMsg += "\n\n" + Global.ProductConfig.Name + " Server";
                        }
                        else
                        {
                            sMsg += "\n" + Global.ProductConfig.Name + " Server";
                        }

                        bSkip = true;
                    }
                }
                catch
                {
                    //Ignore the exception if we cannot stop the server
                }


            }
            if (bServer == true)
            {
                try
                {
                    if (!bSkip)
                    {
                        if (Services.IsServiceRunning(Environment.MachineName, "K2HostServer"))
                        {
                            if (String.IsNullOrEmpty(sMsg))
                            {
                                sMsg += "\n\n" + Global.ProductConfig.Name + " Server";
                            }
                            else
                            {
                                sMsg += "\n" + Global.ProductConfig.Name + " Server";
                            }
                            bSkip = true;
                        }
                        else if (Services.IsServiceRunning(Environment.MachineName, Global.ProductConfig.Name + " Server"))

                        {
                            if (String.IsNullOrEmpty(sMsg))
                            {
                                sMsg += "\n\n" + Global.ProductConfig.Name +" Server";
                            }
                            else
                            {
                                sMsg += "\n" + Global.ProductConfig.Name +" Server";
                            }
                            bSkip = true;
                        }
                        else
                        {
                            //Check old names
                            foreach (string oldname in Global.ProductConfig.OldNames)
                            {
                                if (Services.IsServiceRunning(Environment.MachineName, oldname + " Server"))
                                {
                                    if (String.IsNullOrEmpty(sMsg))
                                    {
                                        sMsg += "\n\n" + oldname + " Server";
                                    }
                                    else
                                    {
                                        sMsg += "\n" + oldname + " Server";
                                    }

                                    bSkip = true;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    //Ignore the exception if we cannot stop the server
                }
            }
            if (bStudio == true)
            {
                try
                {
                    // Any running devenv process adds a Visual Studio entry.
                    Process[] procs = Process.GetProcessesByName("devenv", System.Environment.MachineName);
                    if (procs.Length > 0)
                    {
                        if (string.IsNullOrEmpty(sMsg))
                        {
                            sMsg += "\n\nMicrosoft Visual Studio";
                        }
                        else
                        {
                            sMsg += "\nMicrosoft Visual Studio";
                        }
                    }
                }
                catch { }

            }
            return sMsg;
        }

        /// <summary>
        /// Stops the running processes and returns an error list.
        /// </summary>
        /// <param name="bStudio">if set to <c>true</c> [b studio].</param>
        /// <param name="bServer">if set to <c>true</c> [b server].</param>
        /// <param name="bConsole">if set to <c>true</c> [b console].</param>
        /// <returns></returns>
        public static string StopRunningProcesses(bool bStudio, bool bServer, bool bConsole)
        {
            if (bStudio == false && bServer == false && bConsole == false)
                return "";

            string sMsg = string.Empty;
            bool bSkip = false;
			#region Kill Console
			if (bConsole == true)
            {
                //New BP7 SERVICE
                try
                {

                    Process[] p = Process.GetProcessesByName("K2BlackPearlServer", System.Environment.MachineName);
                    if (p.Length > 0 && !bSkip)
                    {
                        // Kills every match and then queries again. Only processes that survive
                        // are reported.
                        foreach (Process p2 in p)
                        {
                            p2.Kill();
                        }


                        p = Process.GetProcessesByName("K2BlackPearlServer", System.Environment.MachineName);
                        if (p.Length > 0)
                        {
                            if (String.IsNullOrEmpty(sMsg))
                            {
                                sMsg += "\n\n" + Global.ProductConfig.Name + " Server";
                            }
                            else
                            {
                                sMsg += "\n" + Global.ProductConfig.Name + " Server";
                            }
                        }

                    }
                }
                catch
                {
                    //Ignore the exception if we cannot stop the server
                }

                //OLD CALRELIO SERVICE
                try
                {

                    Process[] p = Process.GetProcessesByName("K2HostServer", System.Environment.MachineName);
                    if (p.Length > 0 && !bSkip)
                    {
                        foreach (Process p2 in p)
                        {
                            p2.Kill();
                        }


                        p = Process.GetProcessesByName("K2HostServer", System.Environment.MachineName);
                        if (p.Length > 0)
                        {
                            if (String.IsNullOrEmpty(sMsg))
                            {
                                sMsg += "\n\n" + Global.ProductConfig.Name + " Server";
                            }
                            else
                            {
                                sMsg += "\n" + Global.ProductConfig.Name + " Server";
                            }
                        }

                    }


                }
                catch
                {
                    //Ignore the exception if we cannot stop the server
                }
			}
			#endregion

			#region Attempt Service Stop
			if (bServer == true)
            {
                try
                {
                    // bSkip is not set in the console region above, so this block runs whenever
                    // bServer is true.
                    if (!bSkip)
                    {
                        //Run the stop service

                        //Check if the service name exists
                        if (Services.IsServiceRunning(Environment.MachineName, "K2HostServer"))
                        {
                            Services.StopService(Environment.MachineName, "K2HostServer", 30);
                        }
                        else if (Services.IsServiceRunning(Environment.MachineName, Global.ProductConfig.Name + " Server"))
                        {
                            Services.StopService(Environment.MachineName, Global.ProductConfig.Name + " Server", 30);
                        }
                        else
                        {
                            //Check if it is running under an older name and stop the old name
                            foreach (string oldname in Global.ProductConfig.OldNames)
                            {
                                if (Services.IsServiceRunning(Environment.MachineName, oldname + " Server"))
                                {
                                    Services.StopService(Environment.MachineName, oldname + " Server", 30);
                                }
                            }
                        }


                        // Checked again after the stop request. A service that is still running
                        // ends up in the message.
                        if (Services.IsServiceRunning(Environment.MachineName, "K2HostServer"))
                        {
                            if (String.IsNullOrEmpty(sMsg))
                            {
                                sMsg += "\n\n" + Global.ProductConfig.Name + " Server";
                            }
                            else
                            {
                                sMsg += "\n" + Global.ProductConfig.Name + " Server";
                            }
                            bSkip = true;
                        }
                        else if (Services.IsServiceRunning(Environment.MachineName, Global.ProductConfig.Name + " Server"))
                        {
                            //Check if the service is still running, and if it is add to msg
                            if (String.IsNullOrEmpty(sMsg))
                            {
                                sMsg += "\n\n" + Global.ProductConfig.Name + " Server";
                            }
                            else
                            {
                                sMsg += "\n" + Global.ProductConfig.Name + " Server";
                            }
                            bSkip = true;
                        }
                        else
                        {
                            //Check old names
                            foreach (string oldname in Global.ProductConfig.OldNames)
                            {
                                if (Services.IsServiceRunning(Environment.MachineName, oldname + " Server"))
                                {
                                    if (String.IsNullOrEmpty(sMsg))
                                    {
                                        sMsg += "\n\n" + oldname + " Server";
                                    }
                                    else
                                    {
                                        sMsg += "\n" + oldname + " Server";
                                    }

                                    bSkip = true;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    //Ignore the exception if we cannot stop the server
                }
            }
            #endregion

            // Visual Studio is reported whenever devenv processes were found, even after they were
            // killed. The caller is therefore always told it was running.
            if (bStudio == true)
            {
                try
                {
                    Process[] procs = Process.GetProcessesByName("devenv", System.Environment.MachineName);
                    if (procs.Length > 0)
                    {
                        foreach (Process p in procs)
                        {
                            p.Kill();
                        }
                    }

                    if (procs.Length > 0)
                    {
                        if (string.IsNullOrEmpty(sMsg))
                        {
                            sMsg += "\n\nMicrosoft Visual Studio";
                        }
                        else
                        {
                            sMsg += "\nMicrosoft Visual Studio";
                        }
                    }
                }
                catch { }
            }


			return sMsg;
        }

       
        /// <summary>
        /// Applies the AFTERREMOVE/CONFIGS/CONFIG entries from Product.Config in the current
        /// directory. The file is saved back whenever it exists, even if it has no such section.
        /// Nothing happens when the file is missing.
        /// </summary>
        public static void AfterRemove()
        {
            string sFile = Environment.CurrentDirectory + "\\Product.Config";

            if (File.Exists(sFile))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(sFile);

                XmlNode nRemove = doc.DocumentElement.SelectSingleNode("AFTERREMOVE");
                if (nRemove != null)
                {
                    XmlNodeList nRemoveConfigList = nRemove.SelectNodes("CONFIGS/CONFIG");
                    ConfigFunctions ucfg = new ConfigFunctions(Global.ConfigVariables);
                    foreach (System.Xml.XmlNode node in nRemoveConfigList)
                    {
                        afterRemoveUpdateConfig(node, ucfg);
                    }
                }

                doc.Save(sFile);
            }
        }

        /// <summary>
        /// The determinepath and file attributes must be present, because their Value is read
        /// directly. A missing attribute throws NullReferenceException.
        /// </summary>
        private static void afterRemoveUpdateConfig(System.Xml.XmlNode node, ConfigFunctions ucfg)
        {

            bool bdetermine = false;
            Boolean.TryParse(node.Attributes.GetNamedItem("determinepath").Value, out bdetermine);
            string sFilePath = node.Attributes.GetNamedItem("file").Value;
            XmlNodeList nodeList = node.SelectNodes("NODES/NODE");
            if (bdetermine)
            {
                XmlNode nDeter = node.SelectSingleNode("DETERMINEPATH");
                if (nDeter != null)
                {
                    string sPath = string.Empty;
                    // Tries each DETERMINEPATH child in order until one gives an existing folder.
                    // Children with other names leave the path unchanged, and the loop stops early
                    // once a folder is found.
                    for (int v = 0; !Directory.Exists(sPath) && v < nDeter.ChildNodes.Count; v++)
                    {
                        XmlNode nNode = nDeter.ChildNodes[v];
                        switch (nNode.Name)
                        {
                            case "FROMGUIDS":
                                string sProductGuid = nNode.Attributes.GetNamedItem("productguid").Value;
                                string sComponentGuid = nNode.Attributes.GetNamedItem("componentguid").Value;
                                // The folder is looked up from the installed product and component
                                // GUID pair.
                                sPath = InstallChecker.GetComponentPath(sProductGuid, sComponentGuid);
                                break;
                            case "FROMPRODUCTNAME":
                                string sName = nNode.Attributes.GetNamedItem("name").Value;
                                string sGuid = InstallChecker.GetGUIDfromName(sName);
                                ArrayList al = InstallChecker.GetProductComponentPaths(sGuid);
                                for (int a = 0; a < al.Count; a++)
                                {
                                    // Takes the folder, with its trailing backslash, of the
                                    // product component whose path ends in rssrvpolicy.config. It
                                    // stops at the first such path that can be cut.
                                    if (al[a].ToString().ToLower().EndsWith(@"rssrvpolicy.config"))
                                    {
                                        try
                                        {
                                            sPath = al[a].ToString().Substring(0, al[a].ToString().LastIndexOf(@"\") + 1);
                                        }
                                        catch
                                        {
                                            continue;
                                        }
                                        break;

                                    }
                                }
                                break;
                        }
                    }

                    // If no folder was found, sPath stays empty and Path.Combine returns the file
                    // name unchanged. The file is then looked up relative to the current
                    // directory.
                    sFilePath = Path.Combine(sPath, sFilePath);
                }

            }
            // A config file that does not exist is skipped without an error.
            if (File.Exists(sFilePath))
            {
                ConfigUpdateSettings cfg = new ConfigUpdateSettings(sFilePath);
                foreach (XmlNode n2 in nodeList)
                {

                    ConfigUpdateEntry c = new ConfigUpdateEntry();
                    // Attributes missing from a NODE become null entries through
                    // GetAttributeNamedItem. A missing or invalid create attribute leaves Create
                    // false.
                    c.XPath = GetAttributeNamedItem(n2, "node");
                    c.Attribute = GetAttributeNamedItem(n2, "att");
                    c.AttributeValue = GetAttributeNamedItem(n2, "attval");
                    c.NewAttribute = GetAttributeNamedItem(n2, "newatt");
                    c.NodeValue = GetAttributeNamedItem(n2, "nodeval");
                    c.SetNodeActions(GetAttributeNamedItem(n2, "actions"));
                    bool bCreate = false;
                    Boolean.TryParse(GetAttributeNamedItem(n2, "create"), out bCreate);
                    c.Create = bCreate;
                    cfg.ConfigEntries.Add(c);
                    // UpdateConfig is called after each entry is added, with the growing list.
                    // Three NODE elements give three calls, with 1, 2 and then 3 entries, so
                    // earlier entries are passed in again.
                    ucfg.UpdateConfig(cfg);
                }
            }
        }

        /// <summary>
        /// Returns the attribute's value, or null when the node has no attribute of that name.
        /// </summary>
        private static string GetAttributeNamedItem(XmlNode node, string item)
        {
            XmlNode n = node.Attributes.GetNamedItem(item);
            if (n != null)
                return n.Value;
            return null;
        }

		
    }
}
