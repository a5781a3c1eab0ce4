/*
 * The final page of the setup wizard: it reports how the run ended and carries out the follow-up
 * steps the user chose. ActivatePanel calls LogInfo, which reads the trace's error and warning
 * flags to pick an icon, colour and message, and shows a clickable log path. ShowSpCfgWizardMsg
 * and ActivatePanel also decide which option checkboxes to show. FinishPanel later acts on those
 * checkboxes, so activation has to happen first. Its steps then run in a fixed order, ending with
 * Application.Exit. All decisions come from the shared Global and Global_Setup flags and from
 * Global.ProductConfig.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Web.Services.Discovery;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Diagnostics;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using System.Data.SqlClient;
using System.Data;


namespace SourceCode.SetupManager.Panels
{
	public class FinishedPanel : IntroEndBasePanel
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.Label lblLogFile;
		private System.Windows.Forms.CheckBox cbIis;
		private System.Windows.Forms.CheckBox cbRunTool;
		/// <summary>
		/// Checked by default. ShowSpCfgWizardMsg makes it visible, and LaunchWizard opens the
		/// configuration page only while it is both visible and checked.
		/// </summary>
		private System.Windows.Forms.CheckBox cbSPCfgWzrd;
		private System.Windows.Forms.Label lblLogHead;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Checked by default. ActivatePanel decides its visibility, and FinishPanel runs the app
		/// deployment tool only when it is visible and checked.
		/// </summary>
		private CheckBox cbDeployApps;

		public FinishedPanel()
		{
			// Builds the controls and wires Load to FinishedPanel_Load, which in turn calls
			// LocalizePanel.
			InitializeComponent();
		}

		// Overridden Methods:
		#region Overridden Methods
		protected override void LocalizePanel()
		{
			// Init Labels and so forth
			lblHeading.Text = Global.GetString("THANKS_HEADING");
			lblInfo.Text = Global.GetString("THANKS_INFO");

			// The run-tool option is never offered here. If the IIS box is hidden as well, the
			// run-tool box moves up into its slot, from Y 111 to Y 87.
			cbRunTool.Visible = false;
			if(!cbIis.Visible)
				cbRunTool.Top = cbIis.Top;

			cbIis.Text = Global.GetString("THANKS_IIS");
			cbRunTool.Text = Global.GetString("THANKS_RUNTOOL");

			// The help index and topic are set here from string resources; no code shown here
			// reads them.
			_helpIndex = Global.GetString("THANKS_INDEX");
			_helpTopic = Global.GetString("THANKS_HELP");
		}

		/// <summary>
		/// Print log info to user dependent on log condition
		/// The folder with the log file is also linked to the user
		/// </summary>
		private void LogInfo()
		{
			// The trace log is copied into the product log directory first, so the copy there can
			// be preferred as the file to link.
			SC_Trace.CopyLog(Global.ProductConfig.LogDirectory);
			string sLogFile = "";

			try
			{
				// If the copy is missing, the live trace file is used instead. Any exception here
				// is swallowed, and sLogFile keeps its initial value. The File.Exists checks below
				// then decide whether a link is shown.
				sLogFile = Path.Combine(Global.ProductConfig.LogDirectory, SC_Trace.TraceFileName);

				if (!File.Exists(sLogFile))
					sLogFile = SC_Trace.TraceFile;
			}
			catch
			{ }

			// No errors, display "Installation Complete" message
			if (!SC_Trace.HasLoggedError)
			{
				pictureBox1.Image = Properties.Resources.Approve16;
				lblMessage.ForeColor = Color.FromArgb(51, 63, 76);

				// Both branches set the same message by install type: CONFIGURE, REMOVE, or
				// anything else. Only this branch also fills the log header and turns the log path
				// into an underlined link that opens on click.
				if (Global.bLog && File.Exists(sLogFile))
				{
					if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.CONFIGURE)
					{
						lblMessage.Text = Global.GetString("PROGRESS_CONFIG_COMPLETED_SUCCESSFULLY");
					}
					else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.REMOVE)
					{
						lblMessage.Text =
							Global.GetString("PROGRESS_REMOVE_COMPLETED_SUCCESSFULLY");
					}
					else
					{
						lblMessage.Text =
							Global.GetString("PROGRESS_SETUP_COMPLETED_SUCCESSFULLY");
					}

					lblLogHead.Text = Global.GetString("PROGRESS_CONFIG_MSG");
					lblLogFile.Text = sLogFile;
					lblLogFile.Cursor = Cursors.Hand;
					lblLogFile.Font = new Font(lblLogFile.Font.FontFamily, lblLogFile.Font.Size, FontStyle.Underline);
					// The handler is added each time LogInfo runs and is attached to the log-file
					// label, despite its name.
					lblLogFile.MouseClick += new System.Windows.Forms.MouseEventHandler(lblMessage_MouseClick);
				}
				else
				{
					if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.CONFIGURE)
					{
						lblMessage.Text = Global.GetString("PROGRESS_CONFIG_COMPLETED_SUCCESSFULLY");
					}
					else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.REMOVE)
					{
						lblMessage.Text =
							Global.GetString("PROGRESS_REMOVE_COMPLETED_SUCCESSFULLY");
					}
					else
					{
						lblMessage.Text =
							Global.GetString("PROGRESS_SETUP_COMPLETED_SUCCESSFULLY");
					}
				}

				// Display "Installation Complete" message but include warnings
				if (SC_Trace.HasLoggedWarning)
				{
					// The warning text replaces whichever success message was chosen above,
					// whatever the install type.
					pictureBox1.Image = Properties.Resources.Warning16;
					lblMessage.Text = Global.GetString("PROGRESS_SETUP_COMPLETED_WARNING");

					// Move controls down
					lblLogHead.Location = new Point(lblLogHead.Location.X, lblLogHead.Location.Y + 22);
					// The second label is placed relative to the header's new position. With the
					// designer layout, lblLogHead moves from Y 92 to 114, and lblLogFile moves
					// from 109 to 136.
					lblLogFile.Location = new Point(lblLogFile.Location.X, lblLogHead.Location.Y + 22);
				}
			}
			// Display "Installation Complete With Errors" message
			else
			{
				// With a logged error, the warning branch is skipped, and the icon and red text
				// mark the run as failed.
				pictureBox1.Image = Properties.Resources.Error16;
				lblMessage.ForeColor = Color.Red;

				if (Global.bLog && File.Exists(sLogFile))
				{
					if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.CONFIGURE)
					{
						lblMessage.Text = Global.GetString("PROGRESS_CONFIG_COMPLETED_ERRORS");
					}
					else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.REMOVE)
					{
						lblMessage.Text =
							Global.GetString("PROGRESS_REMOVE_COMPLETED_ERRORS");
					}
					else
					{
						lblMessage.Text =
							Global.GetString("PROGRESS_SETUP_COMPLETED_ERRORS");
					}


					lblLogHead.Text = Global.GetString("PROGRESS_CONFIG_MSG");
					lblLogFile.Text = sLogFile;
					lblLogFile.Cursor = Cursors.Hand;

					// The message is shifted to X 50 and Y 56 only when the log link is shown;
					// otherwise it keeps its designer position of 42, 59.
					lblMessage.Location = new Point(50, 56);

					pictureBox1.Visible = true;

					lblLogFile.Font = new Font(lblLogFile.Font.FontFamily, lblLogFile.Font.Size, FontStyle.Underline);
					lblLogFile.ForeColor = Color.FromArgb(0, 113, 198);
					lblLogFile.MouseClick += new System.Windows.Forms.MouseEventHandler(lblMessage_MouseClick);
				}
				else
				{
					if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.CONFIGURE)
					{
						lblMessage.Text = Global.GetString("PROGRESS_CONFIG_COMPLETED_ERRORS");
					}
					else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.REMOVE)
					{
						lblMessage.Text =
							Global.GetString("PROGRESS_REMOVE_COMPLETED_ERRORS");
					}
					else
					{
						lblMessage.Text =
							Global.GetString("PROGRESS_SETUP_COMPLETED_ERRORS");
					}
				}
			}

			// This final check repeats the branch condition and decides whether the log link and
			// heading become visible. The outcome is written to the trace either way.
			if (Global.bLog && File.Exists(sLogFile))
			{
				SC_Trace.Write("File found, display logging link");
				lblLogFile.Visible = true;
				lblHeading.Visible = true;
			}
			else
				SC_Trace.Write("File not found or logging not enabled, not showing link. File: {0}", sLogFile);

			// Runs last, after the status has been shown, to decide whether the SharePoint
			// configuration option is offered.
			ShowSpCfgWizardMsg();
		}

		#endregion

		/// <summary>
		/// Returns true if any one of six SharePoint-related components is present. A component
		/// counts only if it is installed according to its GUID, can be installed, and is selected.
		/// All six are evaluated before the OR, but within each one the &amp;&amp; stops at the
		/// first false test.
		/// </summary>
		public bool SpComponentInstalled()
		{
			bool bMFar2007 = InstallChecker.IsProductInstalledByGUID(Global.ProductConfig.GetComponent("MOSS").Guid) && Global.ProductConfig.GetComponent("MOSS").CanInstall && Global.ProductConfig.GetComponent("MOSS").ComponentSelected;
			bool bMFar2010 = InstallChecker.IsProductInstalledByGUID(Global.ProductConfig.GetComponent("MOSS2010").Guid) && Global.ProductConfig.GetComponent("MOSS2010").CanInstall && Global.ProductConfig.GetComponent("MOSS2010").ComponentSelected;
			bool bWD2007 = InstallChecker.IsProductInstalledByGUID(Global.ProductConfig.GetComponent("WEBDESIGNER").Guid) && Global.ProductConfig.GetComponent("WEBDESIGNER").CanInstall && Global.ProductConfig.GetComponent("WEBDESIGNER").ComponentSelected;
			bool bWD2010 = InstallChecker.IsProductInstalledByGUID(Global.ProductConfig.GetComponent("WEBDESIGNER2010").Guid) && Global.ProductConfig.GetComponent("WEBDESIGNER2010").CanInstall && Global.ProductConfig.GetComponent("WEBDESIGNER2010").ComponentSelected;
			bool bSPFoundation = InstallChecker.IsProductInstalledByGUID(Global.ProductConfig.GetComponent("SHAREPOINT_SF").Guid) && Global.ProductConfig.GetComponent("SHAREPOINT_SF").CanInstall && Global.ProductConfig.GetComponent("SHAREPOINT_SF").ComponentSelected;
			bool bSPFoundation2013 = InstallChecker.IsProductInstalledByGUID(Global.ProductConfig.GetComponent("MOSS2013").Guid) && Global.ProductConfig.GetComponent("MOSS2013").CanInstall && Global.ProductConfig.GetComponent("MOSS2013").ComponentSelected;

			return bMFar2007 || bMFar2010 || bWD2007 || bWD2010|| bSPFoundation || bSPFoundation2013;
		}

		/// <summary>
		/// Show SP config wizard message if there are updates.
		/// Then show it if there is a sharepoint addon.
		/// A new check should just be added to SPComponentInstalled.
		/// </summary>
		private void ShowSpCfgWizardMsg()
		{
			//sharepoint config wizard
			if (Global.UpdateComponents.Count > 0 && Global.ShowSPConfigWizardForPatch)
			{
				cbSPCfgWzrd.Text = Global.GetString("SHAREPOINT_CFG_WZRD_INFO");
				cbSPCfgWzrd.Visible = true;
				return;
			}

            try 
            { 
			    // Otherwise the option is offered only when not removing. The UI must be
			    // unrestricted, or the install type must be ADDON or UPGRADE, and a SharePoint
			    // component must be present.
			    if ((!Global.bRemove) &&
				    (!Global.bLimitedUI || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ADDON ||
				     Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE) &&
				    SpComponentInstalled())
			    {

				    // The box is shown only on a server that hosts the Central Administration web
				    // application, because LaunchWizard opens a page there.
				    if (SharePoint.CurrentServerHasCentralAdminWebApp())
				    {
					    cbSPCfgWzrd.Text = Global.GetString("SHAREPOINT_CFG_WZRD_INFO");
					    cbSPCfgWzrd.Visible = true;
				    }
				    else
				    {
					    SourceCodeLog.LogMsg(ToString(),
											 "Does not have central admin. Hiding SP Configuration Wizard message.", 
											 SourceCodeLog.MSG_ID.INFORMATION);
				    }
			    }
			    else if (!Global.bRemove)
			    {
				    SourceCodeLog.LogMsg(ToString(),
										 "SharePoint Component not installed and !LimitedUI. Hiding SP Configuration Wizard message.", 
										 SourceCodeLog.MSG_ID.INFORMATION);
			    }
			    else
			    {
				    SourceCodeLog.LogMsg(ToString(),
										 "MOSS or WEBDESIGNER has not been installed. Hiding SP Configuration Wizard message.");
			    }
            }
            catch (Exception ex)
            {
                // Any exception from the checks is logged and the checkbox stays as it was, so the
                // panel still loads.
                SourceCodeLog.LogMsg(ToString(), "Error in launching internet explorer:" + ex.Message);
            }
		}

		/// <summary>
		/// Display the log the user with link depending situation
		/// </summary>
		public void lblMessage_MouseClick(object sender, MouseEventArgs e)
		{
			// The link label's own text is tried first. If that file no longer exists, the copy in
			// the product log directory is tried next.
			string sLogFile = lblLogFile.Text;

			if (!File.Exists(sLogFile))
				sLogFile = Path.Combine(Global.ProductConfig.LogDirectory, SC_Trace.TraceFileName);

			// If neither file exists, the current directory is opened through the shell instead.
			// Otherwise the file opens with its associated program.
			if (String.IsNullOrEmpty(sLogFile) || !File.Exists(sLogFile))
				Process.Start(System.Environment.CurrentDirectory);
			else
				Process.Start(sLogFile);
		}

		public void UpdateEnvironmentConfiguration()
		{
			string sComponents = string.Empty;

			// The setup log, the install report and the SharePoint settings log are read from the
			// same directory as the main log. A missing file becomes a short "Not found" note, so
			// the insert below still runs.
			string sSetUpLog = readLogfile(SourceCodeLog.LogFileName);
			string pathToPost = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(SourceCodeLog.LogFileName), "InstallReport.log");
			string InstallReport = readLogfile(pathToPost);
			pathToPost = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(SourceCodeLog.LogFileName), "SharePointSettingsLog.log");
			string sSharepointLog = readLogfile(pathToPost);

			foreach (SourceCode.Install.Common.SC_Component comp in Global.ProductConfig.Components)
			{
				// Each selected component's type is followed by a comma, so selecting types A and
				// B gives "A,B,".
				if (comp.ComponentSelected)
					sComponents += comp.ComponentType + ",";
			}

			string strDML =
						" INSERT INTO" +
						" [EnvironmentSetup]" +
						"([ComputerName],[ConfigurationDate],[Version],[Components],[SetupLog],[SetupReport],[SharepointSettingsLog])" +
						 " VALUES " +
						" (@ComputerName, @ConfigurationDate, @Version, @Components, @SetupLog, @SetupReport, @SharepointSettingsLog)";

			string strConn = Global.sHostServerDbConnectionString;
	
			using (SqlConnection sqlconn = new SqlConnection(strConn))
			{
				try
				{
					sqlconn.Open();

					using (SqlCommand cmd = sqlconn.CreateCommand())
					{
						cmd.Connection = sqlconn;

						try
						{
							cmd.CommandText = strDML;
							cmd.Parameters.AddWithValue("@ComputerName", System.Environment.MachineName);
							// The "s" format stores the local time in sortable form without a time
							// zone.
							cmd.Parameters.AddWithValue("@ConfigurationDate", System.DateTime.Now.ToString("s"));
							cmd.Parameters.AddWithValue("@Version", String.Concat(Global.ProductConfig.Version));
							cmd.Parameters.AddWithValue("@Components", sComponents);
							cmd.Parameters.AddWithValue("@SetupLog", sSetUpLog);
							cmd.Parameters.AddWithValue("@SetupReport", InstallReport);
							cmd.Parameters.AddWithValue("@SharepointSettingsLog", sSharepointLog);
							// Values are passed as parameters, not built into the SQL text.
							// Failures to open the connection or to run the insert are swallowed,
							// so a missing database never stops setup from finishing.
							cmd.ExecuteNonQuery();
						}
						catch (Exception sqlex)
						{ }
						finally
						{
							cmd.Dispose();
							sqlconn.Close();
						}
					}
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Returns the whole file with characters such as ; \ / : ? &lt; &gt; | and comma replaced,
		/// and &amp; spelled out as " and ". The replacements run in order, so "C:\a;b" becomes
		/// "C.-a.b". A missing file gives the path followed by " Not found".
		/// </summary>
		private string readLogfile(string sPathToLog)
		{
			if (File.Exists(sPathToLog))
			{
				StreamReader stInstallLog = new StreamReader(sPathToLog);
				return stInstallLog.ReadToEnd().Replace(";", ".").Replace("\\", "-").Replace("/", ".").Replace(":", ".").Replace("?", ".").Replace("<", ".").Replace(">", ".").Replace("|", ".").Replace("&", " and ").Replace(",", ".");
			}

			return sPathToLog + " Not found";
		}

		/// <summary>
		/// Finish the setup
		/// </summary>
		public override bool FinishPanel()
		{
			// Runs first, while the configuration checkbox still holds the user's choice from this
			// panel.
			fireSPConfigurationWizard();

			if (rcVersion())
			{
				//need to keep track of all previous non production versions installed
				Global.MsgBox(ParentForm, "Warning", Global.GetString("RC_NOTIFICATION"), MessageBoxButtons.OK);
			}


			// The install report is written only when logging is on and the run is not a removal.
			if (Global_Setup.bLog && (!Global_Setup.bRemove))
				InstallReport.WriteInstallReport(Global.ProductConfig, Global_Setup.SystemInfo);

			// IIS is reset only if the box was both shown and ticked.
			if (cbIis.Checked && cbIis.Visible)
				IISController.IISReset();

			// The reboot prompt appears only for removals that the product config marks as needing
			// a restart. Product types containing "doc" and machine names containing "scinstall"
			// are excluded.
			if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.REMOVE &&
				!Global.sProductType.ToLower().Contains("doc") &&
				Global.ProductConfig.Restart &&
				(!Environment.MachineName.ToLower().Contains("scinstall")))
			{
				DialogResult diResult = Global.MsgBox(ParentForm, string.Empty,
					Global.GetString("THANKS_REBOOT"), MessageBoxButtons.YesNo);
				if (diResult == DialogResult.Yes)
				{
					// InitiateSystemShutdown is in WIN2K and later !!
					// reboot the system
					InitiateSystemShutdown("", "", 0, true, true);
				}
			}

			//Rename k2 SP path.
			string oldPath = Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"CALRELIO for SharePoint 2013 Setup\SharePoint App");
			string newPath = Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"CALRELIO for SharePoint 2013 Setup\SharePoint On-premises");
			
			try
			{
				// If only the old folder exists, it is moved. If both exist, the old contents are
				// copied into the new folder and the old one is deleted. If the old folder is
				// absent, nothing happens. Any failure is logged as a warning and finishing
				// continues.
				if (Directory.Exists(oldPath) && !Directory.Exists(newPath))
				{
					SC_Trace.Write("Rename {0} to {1}", oldPath, newPath);
					Directory.Move(oldPath, newPath);
					SC_Trace.Write("Folder renamed: {0}", newPath);
				}
				else if (Directory.Exists(oldPath) && Directory.Exists(newPath))
				{
					SC_Trace.Write("Copy {0} to {1}", oldPath, newPath);
					SourceCode.Install.Common.Classes.IO.CopyFolder(oldPath, newPath);
					SC_Trace.Write("Delete the {0} folder.", oldPath);
					SourceCode.Install.Common.Classes.IO.DeleteFolder(oldPath);
				}
			}
			catch (Exception ex)
			{
				SC_Trace.WriteWarning("Could not rename folder. Exception: {0}.", ex.Message);
			}

			SourceCodeLog.LogMsg(ToString(), "Install complete, build number: " + Global.ProductConfig.BuildNumber, SourceCodeLog.MSG_ID.INFORMATION);

            // The busy indicator stops and the main form hides, and then the deployment tool runs
            // from the current directory. It receives the host server connection string as a
            // variable override. WaitForExit blocks this thread until the tool closes, so the
            // application exit below waits for it.
            if (cbDeployApps.Visible && cbDeployApps.Checked)
            {
                Global_Setup.StopBusy(this.ParentForm, 0);
                this.ParentForm.Hide();

                Process appDeployment = new Process();
                appDeployment.StartInfo.FileName = Path.Combine(Environment.CurrentDirectory, "AppDeployment.exe");
                appDeployment.StartInfo.Arguments = String.Format("/overridevar:\"[HOSTSERVERCONNECTIONSTRING]&{0}\"", Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"));
                appDeployment.Start();
                appDeployment.WaitForExit();
            }

            try
            {
                // Exit errors are ignored, so the method still returns true.
                Application.Exit();
            }
            catch { }
			return true;
		}

		private void fireSPConfigurationWizard()
		{
			//Launch SP Configuration Wizard
			try
			{
				// When update components are pending, LaunchWizard runs without the other
				// conditions. It still needs the checkbox to be visible and checked, which
				// ShowSpCfgWizardMsg decides.
				if (Global.UpdateComponents.Count > 0)
				{
					LaunchWizard();
					return;
				}

				// Same conditions as in ShowSpCfgWizardMsg, so the page is launched only where the
				// option could have been offered.
				if ((!Global.bRemove) &&
					(!Global.bLimitedUI ||
						Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.ADDON ||
						Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE) &&
					SpComponentInstalled())
				{
			
					LaunchWizard();
				}
				else if (!Global.bRemove)
				{
					SourceCodeLog.LogMsg(ToString(),
						"!LimitedUI. Launching CALRELIO SP Config skipped.",
						SourceCodeLog.MSG_ID.INFORMATION);
				}
				else
				{
					SourceCodeLog.LogMsg(ToString(),
						"MOSS or WEBDESIGNER has not been installed. Launching CALRELIO SP Config skipped.");
				}
			}
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg(ToString(), "Error in launching internet explorer:" + ex.Message);
            }
		}
		
		private void LaunchWizard()
		{
			// Requires Central Administration on this server and a visible, ticked checkbox.
			if (SharePoint.CurrentServerHasCentralAdminWebApp())
			{
				if (cbSPCfgWzrd.Visible && cbSPCfgWzrd.Checked)
				{
					String url;
                    // For SharePoint 2013, slashes are trimmed from the Central Administration URL
                    // so the appended "/_admin" path has exactly one separator. Other versions
                    // append a "_Layouts" path to the current server's admin URL.
                    if(SharePoint.SharePoint2013Installed)
                        url = CommonPaths.GetSharePointCentralAdminUrl().Trim('/') + "/_admin/k2/ConfigWelcome.aspx";
                    else
					    url = SharePoint.GetCurrentServerCentralAdminUrl() + @"/_Layouts/k2/ConfigWelcome.aspx";

					// The page is opened by starting Internet Explorer with the URL as its
					// argument, and the code does not wait for it.
					Process ps = new Process {
						StartInfo = { Arguments = url, FileName = "iexplore" }
					};
					ps.Start();
				}
			}
			else
			{
				SourceCodeLog.LogMsg(ToString(), "Does not have central admin. Launching CALRELIO SP Config skipped.");
			}

		}
	
		
		private void cleanupRegistry()
		{
			// Both registry deletions need bFixMachineConfig and bRemove. The same entry is
			// deleted under the native and the Wow6432Node views. Each sits in its own try block,
			// so a failure in the first still lets the second run.
			if (Global_Setup.bFixMachineConfig)
			{
				try
				{
					//remove the original listing
					if (Global_Setup.bRemove)
						Global.DeleteLocalMachine(@"SOFTWARE\SourceCode", new string[] { "CALRELIO.net 2003 SP1" });
				}
				catch { }

				try
				{
					if (Global_Setup.bRemove)
						Global.DeleteLocalMachine(@"SOFTWARE\Wow6432Node\SourceCode", new string[] { "CALRELIO.net 2003 SP1" });
				}
				catch { }
			}
		}


		// Event Handlers:
		#region Event Handlers

		private void FinishedPanel_Load(object sender, System.EventArgs e)
		{
			// Runs on the Load event. Back and Cancel are disabled so the finished install can't
			// be stepped back or cancelled, and Next is relabelled as the Finish button.
			LocalizePanel();
			((Main)ParentForm).btnBack.enabled = false;
			((Main)ParentForm).btnCancel.enabled = false;

			((Main)ParentForm).btnNext.ForeColor = Color.White;
			((Main)ParentForm).btnNext.enabled = true;
			((Main)ParentForm).btnNext.Enabled = true;
			((Main)ParentForm).btnNext.text = Global.GetString("BTN_FINISH");
		}
		#endregion


		public override void ActivatePanel()
		{
			((Main)ParentForm).CanNavigateBack = false;
			((Main)ParentForm).CanNavigateNext = true;
			((Main)ParentForm).CancelBackNavEvent = true;

			// The base activation runs before LogInfo, which then fills in the status labels and
			// option checkboxes.
			base.ActivatePanel();
			LogInfo();
            // App deployment is offered only for the product named here, when a SharePoint Server
            // or Foundation 2013 install is detected, the run is not a removal, and no patch is
            // being applied.
            if (Global.ProductConfig.Name.Equals("CALRELIO for SharePoint 2013") && (InstallChecker.IsProductInstalledfromNamePart("Microsoft SharePoint Server 2013") || InstallChecker.IsProductInstalledfromNamePart("Microsoft SharePoint Foundation 2013")) && Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.REMOVE)
            {
                cbDeployApps.Visible = !Global.Patching;
            }
            else
            {
                cbDeployApps.Visible = false;
            }

            ((Main)ParentForm).btnNext.enabled = true;
            ((Main)ParentForm).btnNext.Enabled = true;

			// Forces a repaint so the newly set labels, icon and checkbox visibility appear at
			// once.
			Invalidate();
		}

        public Boolean rcVersion()
        {
            // Looks for the one installed product matching this release-candidate name.
            // FinishPanel shows a notice when it is found.
            if (InstallChecker.IsProductInstalledfromNamePart("CALRELIO smartforms Setup Manager 1.0.6 RC (4.12165.1615.0)"))
            {
                return true;
            }

            return false;
        }


		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on explicit disposal, not from a finalizer.
			// The base class then cleans up its own resources.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblLogFile = new System.Windows.Forms.Label();
            this.cbIis = new System.Windows.Forms.CheckBox();
            this.cbRunTool = new System.Windows.Forms.CheckBox();
            this.cbSPCfgWzrd = new System.Windows.Forms.CheckBox();
            this.lblLogHead = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbDeployApps = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(113)))));
            this.lblHeading.Location = new System.Drawing.Point(20, 23);
            this.lblHeading.Size = new System.Drawing.Size(156, 25);
            this.lblHeading.Text = "Panel Heading";
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(23, 203);
            this.lblInfo.MaximumSize = new System.Drawing.Size(510, 51);
            this.lblInfo.MinimumSize = new System.Drawing.Size(498, 51);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(198)))));
            this.lblMessage.Location = new System.Drawing.Point(42, 59);
            this.lblMessage.MaximumSize = new System.Drawing.Size(490, 35);
            this.lblMessage.MinimumSize = new System.Drawing.Size(490, 35);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(490, 35);
            this.lblMessage.TabIndex = 16;
            this.lblMessage.Text = "Panel message";
            // 
            // lblLogFile
            // 
            this.lblLogFile.AutoSize = true;
            this.lblLogFile.BackColor = System.Drawing.Color.Transparent;
            this.lblLogFile.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLogFile.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(198)))));
            this.lblLogFile.Location = new System.Drawing.Point(22, 109);
            this.lblLogFile.MaximumSize = new System.Drawing.Size(470, 70);
            this.lblLogFile.MinimumSize = new System.Drawing.Size(470, 70);
            this.lblLogFile.Name = "lblLogFile";
            this.lblLogFile.Size = new System.Drawing.Size(470, 70);
            this.lblLogFile.TabIndex = 17;
            // 
            // cbIis
            // 
            this.cbIis.AutoSize = true;
            this.cbIis.BackColor = System.Drawing.Color.Transparent;
            this.cbIis.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbIis.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbIis.Location = new System.Drawing.Point(25, 87);
            this.cbIis.Name = "cbIis";
            this.cbIis.Size = new System.Drawing.Size(93, 22);
            this.cbIis.TabIndex = 19;
            this.cbIis.Text = "IIS Reset";
            this.cbIis.UseVisualStyleBackColor = false;
            this.cbIis.Visible = false;
            // 
            // cbRunTool
            // 
            this.cbRunTool.AutoSize = true;
            this.cbRunTool.BackColor = System.Drawing.Color.Transparent;
            this.cbRunTool.Checked = true;
            this.cbRunTool.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRunTool.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbRunTool.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbRunTool.Location = new System.Drawing.Point(25, 111);
            this.cbRunTool.Name = "cbRunTool";
            this.cbRunTool.Size = new System.Drawing.Size(195, 22);
            this.cbRunTool.TabIndex = 20;
            this.cbRunTool.Text = "Run CALRELIO Diagnostic Tool";
            this.cbRunTool.UseVisualStyleBackColor = false;
            // 
            // cbSPCfgWzrd
            // 
            this.cbSPCfgWzrd.AutoSize = true;
            this.cbSPCfgWzrd.BackColor = System.Drawing.Color.Transparent;
            this.cbSPCfgWzrd.Checked = true;
            this.cbSPCfgWzrd.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSPCfgWzrd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbSPCfgWzrd.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbSPCfgWzrd.Location = new System.Drawing.Point(25, 135);
            this.cbSPCfgWzrd.Name = "cbSPCfgWzrd";
            this.cbSPCfgWzrd.Size = new System.Drawing.Size(195, 22);
            this.cbSPCfgWzrd.TabIndex = 23;
            this.cbSPCfgWzrd.Text = "Run CALRELIO Diagnostic Tool";
            this.cbSPCfgWzrd.UseVisualStyleBackColor = false;
            this.cbSPCfgWzrd.Visible = false;
            // 
            // lblLogHead
            // 
            this.lblLogHead.AutoSize = true;
            this.lblLogHead.BackColor = System.Drawing.Color.Transparent;
            this.lblLogHead.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLogHead.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblLogHead.Location = new System.Drawing.Point(22, 92);
            this.lblLogHead.MaximumSize = new System.Drawing.Size(500, 35);
            this.lblLogHead.MinimumSize = new System.Drawing.Size(500, 35);
            this.lblLogHead.Name = "lblLogHead";
            this.lblLogHead.Size = new System.Drawing.Size(500, 35);
            this.lblLogHead.TabIndex = 24;
            // 
            // pictureBox1
            // 
            this.pictureBox1.ErrorImage = global::SourceCode.SetupManager.Properties.Resources.Error16;
            this.pictureBox1.Image = global::SourceCode.SetupManager.Properties.Resources.Error16;
            this.pictureBox1.InitialImage = global::SourceCode.SetupManager.Properties.Resources.errors;
            this.pictureBox1.Location = new System.Drawing.Point(25, 59);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 25;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = global::SourceCode.SetupManager.Properties.Resources.WelcomeScreenGraphic;
            this.panel1.Controls.Add(this.cbDeployApps);
            this.panel1.Controls.Add(this.cbRunTool);
            this.panel1.Controls.Add(this.cbIis);
            this.panel1.Controls.Add(this.cbSPCfgWzrd);
            this.panel1.Controls.Add(this.lblInfo);
            this.panel1.Location = new System.Drawing.Point(0, 125);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(555, 249);
            this.panel1.TabIndex = 26;
            this.panel1.Controls.SetChildIndex(this.lblInfo, 0);
            this.panel1.Controls.SetChildIndex(this.cbSPCfgWzrd, 0);
            this.panel1.Controls.SetChildIndex(this.cbIis, 0);
            this.panel1.Controls.SetChildIndex(this.cbRunTool, 0);
            this.panel1.Controls.SetChildIndex(this.cbDeployApps, 0);
            // 
            // cbDeployApps
            // 
            this.cbDeployApps.AutoSize = true;
            this.cbDeployApps.BackColor = System.Drawing.Color.Transparent;
            this.cbDeployApps.Checked = true;
            this.cbDeployApps.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDeployApps.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbDeployApps.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbDeployApps.Location = new System.Drawing.Point(25, 150);
            this.cbDeployApps.Name = "cbDeployApps";
            this.cbDeployApps.Size = new System.Drawing.Size(376, 22);
            this.cbDeployApps.TabIndex = 24;
            this.cbDeployApps.Text = "Deploy CALRELIO for SharePoint to your App Catalog?";
            this.cbDeployApps.UseVisualStyleBackColor = false;
            // 
            // FinishedPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.lblLogFile);
            this.Controls.Add(this.lblLogHead);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblMessage);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximumSize = new System.Drawing.Size(554, 376);
            this.MinimumSize = new System.Drawing.Size(554, 376);
            this.Name = "FinishedPanel";
            this.Size = new System.Drawing.Size(554, 376);
            this.Load += new System.EventHandler(this.FinishedPanel_Load);
            this.Controls.SetChildIndex(this.lblMessage, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.lblLogHead, 0);
            this.Controls.SetChildIndex(this.lblLogFile, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// The Win32 shutdown call, with both strings marshalled as ANSI. FinishPanel ignores its
		/// Boolean result.
		/// </summary>
		[DllImport("advapi32.dll")]
		private static extern bool InitiateSystemShutdown(
			[MarshalAs(UnmanagedType.LPStr)] string lpMachinename,
			[MarshalAs(UnmanagedType.LPStr)] string lpMessage,
			int dwTimeout,
			bool bForceAppsClosed,
			bool bRebootAfterShutdown);
	}
}
