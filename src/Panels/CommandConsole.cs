/*
 * Runs a command-line install, upgrade, remove or configure task behind a read-only text console
 * and exits when the task is done. ActivatePanel chooses the steps for the current command. For
 * install, upgrade and remove it builds an installer worker and a configuration worker and starts
 * the installer; the installer's finished event then starts the configuration worker. Configure
 * runs only the configuration worker. Worker events are marshalled onto the UI thread with Invoke
 * before any control is touched. Warning and error counts gathered as configuration components
 * finish decide the closing summary and whether FinishPanel runs without the user pressing OK.
 */
#region

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Classes;

#endregion

namespace SourceCode.SetupManager.Panels
{
	public class CommandConsole : ContentBasePanel
	{
		#region Variables

		/// <summary>
		/// Created only for install, upgrade and remove; it stays null when the command is
		/// configure.
		/// </summary>
		private InstallerWorker _installWorker = null;
		/// <summary>
		/// ActivatePanel creates this before the installer starts, because InstallationDone calls
		/// DoWork on it as soon as the installer reports that it has finished.
		/// </summary>
		private ConfigurationWorker _configurationWorker = null;
		/// <summary>
		/// Holds the last text that SetConsoleText appended, so that an immediate repeat can be
		/// dropped.
		/// </summary>
		private string prevMessage = "";
		/// <summary>
		/// Incremented in UpdateComponentFinished for each configuration component that reports an
		/// error, and read by ConfigCompleted.
		/// </summary>
		private int iErrorCount = 0;
		/// <summary>
		/// Incremented in UpdateComponentFinished for each configuration component that reports a
		/// warning, and read by ConfigCompleted.
		/// </summary>
		private int iWarningCount = 0;
		#endregion

		#region Setup Functions

		/// <summary>
		/// Each of these delegate types matches the signature of a UI method, so that method can be
		/// passed to Invoke when a worker event arrives on another thread.
		/// </summary>
		public delegate void UpdateRowDelegate( int index, string action, bool successful );

		public delegate void UpdateMessageDelegate( string message );

		public delegate void InstallationComplete();

		public delegate void AddComponentProgressDelegate( string sName, string sValue, int iRef );

		public delegate void UpdateConfigProgressDelegate( string sItem, bool bCfg, bool bSuccess, bool bWarning, bool bError );

		public delegate void ConfigCompletedDelegate();

		#endregion

		#region Constructor

		public CommandConsole()
		{
			InitializeComponent();
			LocalizePanel();
			// Runs at construction, so machine-specific variables are already set when
			// ActivatePanel later starts a worker.
			Config.setMachineSpecificVariables();
		}
		#endregion

		#region Public Methods
		protected override void LocalizePanel()
		{
			lblHeading.Text = Global.GetString( "COMMANDCONSOLE_HEADING" );
			_helpIndex = Global.GetString( "COMMANDCONSOLE_INDEX" );
			_helpTopic = Global.GetString( "COMMANDCONSOLE_HELP" );
		}

		/// <summary>
		/// The report is written only for install or upgrade. The trace log is copied into the Log
		/// folder under the setup directory, the same folder that ConfigCompleted shows to the
		/// user.
		/// </summary>
		public override bool FinishPanel()
		{
            if (Global.ScenarioHandler.AppArgs.Command == CommandSwitch.Install || Global.ScenarioHandler.AppArgs.Command == CommandSwitch.Upgrade)
			{
				InstallReport.WriteInstallReport(Global.ProductConfig, Global_Setup.SystemInfo);
			}
			SC_Trace.CopyLog( Path.Combine( Global.ProductConfig.SetupDir, "Log" ) );
			SC_Trace.Write( "Exiting Application." );
			// Application.Exit asks the message loops to close once the current handlers return,
			// so this method still returns true to its caller.
			Application.Exit();

			return true;
		}

		/// <summary>
		/// While work runs, the wizard navigation is hidden and OK is shown but disabled;
		/// ConfigCompleted enables OK and cancelling again.
		/// </summary>
		public override void ActivatePanel()
		{
			base.ActivatePanel();

            (ParentForm as Main).btnNext.Visible = false;
            (ParentForm as Main).btnBack.Visible = false;
            (ParentForm as Main).btnCancel.Visible = false;
            (ParentForm as Main).btnOk.Visible = true;
            (ParentForm as Main).lblTitle.Text = Global.GetString("COMMANDCONSOLE_HEADING");
			txtConsole.Text = Global.sConsoleText;
			// Puts the caret at the start with no selection, so the text seeded from
			// Global.sConsoleText is not shown highlighted.
			txtConsole.Select( 0, 0 );
            switch (Global.ScenarioHandler.AppArgs.Command)
            {
                case CommandSwitch.Install:
                    initializeInstallWorker();
					initializeConfigurationWorker();
                    (ParentForm as Main).CanCancelApp = false;
                    (ParentForm as Main).btnOk.Enabled = false;
                    // Only the installer starts here; configuration follows from InstallationDone.
                    _installWorker.DoWork();

					break;
                case CommandSwitch.Upgrade:
					// Upgrade sets InstallType from InstallRoute and forces the silent raw UI type
					// before any service or process is stopped.
					Global.ProductConfig.InstallType = Global.ProductConfig.InstallRoute;
					Global.ProductConfig.UItype = UITYPE.SilentRaw;

					stopProductServices();
					StopProcesses();
					// Host server arguments are prepared only for upgrade.
					setHostServerArgs();
                    initializeInstallWorker();
					initializeConfigurationWorker();

                    (ParentForm as Main).CanCancelApp = false;
                    (ParentForm as Main).btnOk.Enabled = false;
                    _installWorker.DoWork();
					break;
                case CommandSwitch.Remove:

					stopProductServices();
					StopProcesses();

                    initializeInstallWorker();
					initializeConfigurationWorker();

                    (ParentForm as Main).CanCancelApp = false;
                    (ParentForm as Main).btnOk.Enabled = false;
                    _installWorker.DoWork();
					break;

                // Configure skips the installer and starts the configuration worker directly, with
                // the configuring heading set and repainted first.
                case CommandSwitch.Configure:
					stopProductServices();
					StopProcesses();

					initializeConfigurationWorker();

                    (ParentForm as Main).CanCancelApp = false;
                    (ParentForm as Main).btnOk.Enabled = false;
					lblHeading.Text = Global.GetString("PROGRESS_CONFIGURING");
					lblHeading.Refresh();
					
					_configurationWorker.DoWork();
					break;
			}
		}

		/// <summary>
		/// Stops each product service that is running and whose RunningState is false. A stop is
		/// tried once for every selected component type that lists the service. A failed stop is
		/// only written to the console, and the remaining services are still processed.
		/// </summary>
		private void stopProductServices()
		{
			// first stop any running product services
			txtConsole.Text += "Stopping Product Services..." + Environment.NewLine;
			for ( int iService = 0; iService < Global.ProductConfig.ProductServices.Count; iService++ )
			{
				if ( Services.IsServiceRunning( Environment.MachineName, Global.ProductConfig.ProductServices[ iService ].ServiceName ) &&
					 !Global.ProductConfig.ProductServices[ iService ].RunningState )
				{
					foreach ( string component in Global.ProductConfig.ProductServices[ iService ].ComponentType )
					{
						if ( Global.ProductConfig.GetComponent( component ).ComponentSelected )
						{
							txtConsole.Text += "Stopping " + Global.ProductConfig.ProductServices[ iService ].ServiceName + Environment.NewLine;
							// The final argument is the stop timeout passed to
							// Services.StopService.
							bool bSuccess = Services.StopService( Environment.MachineName, Global.ProductConfig.ProductServices[ iService ].ServiceName, 30 );
							if ( bSuccess )
							{
								txtConsole.Text += "Stopped " + Global.ProductConfig.ProductServices[ iService ].ServiceName + Environment.NewLine;
							}
							else
							{
								txtConsole.Text += "Failed to stop " + Global.ProductConfig.ProductServices[ iService ].ServiceName + Environment.NewLine;
							}
						}
					}
				}
			}
			txtConsole.Text += "Done Stopping Product Services." + Environment.NewLine;
		}

		/// <summary>
		/// Returns the first process with this name, or null when none is running. If several
		/// instances exist, only one is returned.
		/// </summary>
		Process GetAProcess(string processname)
		{
			var processes = Process.GetProcessesByName(processname);

			return processes.Length > 0 ? processes[0] : null;
		}

		/// <summary>
		/// For each configured process that is running, kills one instance of it for the first
		/// component type that is both selected and installable.
		/// </summary>
		private void StopProcesses()
		{
			for ( int iProcess = 0; iProcess < Global.ProductConfig.ProductProcesses.Count; iProcess++ )
			{
				// The outer check matches on name and description; the inner check before the kill
				// matches on name only.
				if (Processes.IsProcessRunning(Global.ProductConfig.ProductProcesses[iProcess].ProcessName, Global.ProductConfig.ProductProcesses[iProcess].ProcessDescription))
				{
					foreach (string component in Global.ProductConfig.ProductProcesses[iProcess].ComponentType)
					    if (Global.ProductConfig.GetComponent(component).ComponentSelected && Global.ProductConfig.GetComponent(component).CanInstall)
					       	if (Processes.IsProcessRunning(Global.ProductConfig.ProductProcesses[iProcess].ProcessName))
						        	try
						        	{
										var processName = Global.ProductConfig.ProductProcesses[iProcess].ProcessName;
										if (processName != null)
										{
											var trayProcess = GetAProcess(processName);

											trayProcess.Kill();
										}

										// This break, and the one in catch, leave only the
										// component loop. The outer loop then moves on to the next
										// configured process, so at most one instance per entry is
										// killed in a call.
										break;
									}
									catch { break; }
				}
			}
		}

		/// <summary>
		/// Nothing is done when the license type equals the string value of LicenseType.NE.
		/// </summary>
		private void setHostServerArgs()
		{
			if ( !Global.ProductConfig.LicenseType.Equals( Helper.GetStringValue( LicenseType.NE ) ) )
			{
				try
				{
					// Takes the arguments from the SERVER component. If that throws, the exception
					// is traced and a fixed argument string with bracketed placeholders is used.
					Global.sHostServerArgs = Global.ProductConfig.GetComponent( "SERVER" ).HostServerArgs;
				}
				catch ( Exception ex )
				{
					SC_Trace.Write( "Could not set hostserver arguments, exception: {0}", ex.ToString() );
					Global.sHostServerArgs = "-i -ServiceName:\"CALRELIO blackpearl Server\" -displayName:\"CALRELIO blackpearl Server\" -BinaryPath:\"[INSTALLDIR]Host Server\\Bin\\K2HostServer.exe\" -User:[USERSNAME] -Password:[USERSPASS] -Description:\"CALRELIO blackpearl Server Service\"";
				}
				// Stores the result as the [HOSTSERVERARGS] configuration variable.
				Config.SetVariable( "[HOSTSERVERARGS]", Global.sHostServerArgs );
			}
		}

		public override bool PanelOkAction()
		{
			// The base result is returned, but FinishPanel runs whatever that result is, so
			// pressing OK always leads to exit.
			bool bSuccess = base.PanelOkAction();
			FinishPanel();
			return bSuccess;
		}

		#endregion

		#region Installing
		/// <summary>
		/// Shares its handlers with the configuration worker. Its finished event chains to the
		/// configuration step through InstallationDone.
		/// </summary>
		private void initializeInstallWorker()
		{
			_installWorker = new InstallerWorker(Global.ScenarioHandler.ExecutionPath);
			_installWorker.ComponentProcessingStarted += _worker_ComponentProcessingStarted;
			_installWorker.ComponentProcessingFinished += _worker_ComponentProcessingFinished;
			_installWorker.TotalProgressUpdateEvent += _worker_TotalProgressUpdateEvent;
			_installWorker.TotalProgressSetEvent += _worker_TotalProgressSetEvent;
			_installWorker.UpdateComponentProgressEvent += _worker_UpdateComponentProgressEvent;
			_installWorker.ProgressMessageUpdateEvent += _worker_ProgressMessageUpdateEvent;
			_installWorker.WorkerProcessFinishedEvent += _worker_WorkerProcessFinishedEvent;
			_installWorker.HeaderUpdateEvent += _worker_HeaderUpdateEvent;
			_installWorker.RunningProcsDelegate = new RunningProcsDelegate( _worker_RunningProcs );
		}

		private void _worker_ComponentProcessingStarted( ComponentEventHandlerArgs args )
		{
			// When Program.AllowSys is set, the UI update is skipped and only a trace line is
			// written; the other worker handlers do the same.
			if ( Program.AllowSys )
			{
				SC_Trace.Write( "_worker_ComponentProcessingStarted" );
				return;
			}
			if ( InvokeRequired )
			{
				// Invoke runs UpdateRowStarted on the UI thread and blocks the worker until it
				// returns.
				Invoke( new UpdateRowDelegate( UpdateRowStarted ), new object[] { args.Index, args.Action, args.Successful } );
				return;
			}
			UpdateRowStarted( args.Index, args.Action, args.Successful );
		}

		private void _worker_TotalProgressSetEvent( int max )
		{}

		private void _worker_TotalProgressUpdateEvent( ProgressUpdateEventHandlerArgs args )
		{}

		private void _worker_ComponentProcessingFinished( ComponentEventHandlerArgs args )
		{
			if ( Program.AllowSys )
			{
				SC_Trace.Write( "_worker_ComponentProcessingFinished" );
				return;
			}
			if ( InvokeRequired )
			{
				Invoke( new UpdateRowDelegate( UpdateRowFinished ), new object[] { args.Index, args.Action, args.Successful } );
				return;
			}
			UpdateRowFinished( args.Index, args.Action, args.Successful );
		}

		private void UpdateRowStarted( int index, string action, bool successful )
		{
		}

		private void UpdateRowFinished( int index, string action, bool successful )
		{
		}

		private void _worker_ProgressMessageUpdateEvent( string message )
		{
			if ( Program.AllowSys )
			{
				SC_Trace.Write( "_worker_ProgressMessageUpdateEvent" );
				return;
			}
			if ( InvokeRequired )
			{
				Invoke( new UpdateMessageDelegate( UpdateInstallMessage ), new object[] { message } );
				return;
			}
			UpdateInstallMessage( message );
		}

		private void UpdateInstallMessage( string message )
		{
			// Each progress message becomes its own console line.
			SetConsoleText( message + Environment.NewLine );
		}

		private void _worker_UpdateComponentProgressEvent( int iProg, int iTotal, int iTick )
		{
		}

		/// <summary>
		/// There is no AllowSys check here, so the configuration step still starts when UI updates
		/// are skipped.
		/// </summary>
		private void _worker_WorkerProcessFinishedEvent()
		{
			if ( InvokeRequired )
			{
				Invoke( new InstallationComplete( InstallationDone ) );
				return;
			}
			InstallationDone();
		}

		/// <summary>
		/// Runs on the UI thread. Upgrade prints no completion line because neither branch matches
		/// it. The configuration worker is started on every path.
		/// </summary>
		private void InstallationDone()
		{

			if (Equals(Global.ScenarioHandler.AppArgs.Command, CommandSwitch.Install))
			{
				SetConsoleText("Installation complete." + Environment.NewLine + Environment.NewLine);
			}
			else if (Equals(Global.ScenarioHandler.AppArgs.Command, CommandSwitch.Remove))
			{
				SetConsoleText("Remove complete." + Environment.NewLine + Environment.NewLine);
			}

			
			lblHeading.Text = Global.GetString( "PROGRESS_CONFIGURING" );
			lblHeading.Refresh();

			_configurationWorker.DoWork();
		}

		private void _worker_HeaderUpdateEvent( string message )
		{
			if ( Program.AllowSys )
			{
				SC_Trace.Write( "_worker_HeaderUpdateEvent" );
				return;
			}
			// Checks the label's own thread affinity and re-enters this handler through Invoke.
			if ( lblHeading.InvokeRequired )
			{
				lblHeading.Invoke( new HeaderUpdateEventHandler( _worker_HeaderUpdateEvent ), new object[] { message } );
				return;
			}
			lblHeading.Text = message;
			lblHeading.Refresh();
		}
		#endregion

		#region Configure
		/// <summary>
		/// This worker has an AddComponentEvent subscription and no HeaderUpdateEvent subscription,
		/// and its finished event goes to _ConfigWorker_WorkerProcessFinishedEvent instead of
		/// InstallationDone.
		/// </summary>
		private void initializeConfigurationWorker()
		{
			_configurationWorker = new ConfigurationWorker(Global.ScenarioHandler.ExecutionPath);
			_configurationWorker.ComponentProcessingStarted += _worker_ComponentProcessingStarted;
			_configurationWorker.ComponentProcessingFinished += _worker_ComponentProcessingFinished;
			_configurationWorker.AddComponentEvent += _worker_AddComponentEvent;
			_configurationWorker.WorkerProcessFinishedEvent += _ConfigWorker_WorkerProcessFinishedEvent;
			_configurationWorker.UpdateComponentProgressEvent += _worker_UpdateComponentProgressEvent;
			_configurationWorker.TotalProgressSetEvent += _worker_TotalProgressSetEvent;
			_configurationWorker.TotalProgressUpdateEvent += _worker_TotalProgressUpdateEvent;
			_configurationWorker.ProgressMessageUpdateEvent += _worker_ProgressMessageUpdateEvent;
			_configurationWorker.RunningProcsDelegate = new RunningProcsDelegate( _worker_RunningProcs );
		}

		private void _worker_AddComponentEvent( string sName, string sValue, int iRef )
		{
			if ( Program.AllowSys )
			{
				SC_Trace.Write( "_worker_AddComponentEvent" );
				return;
			}
			if ( InvokeRequired )
			{
				Invoke( new AddComponentProgressDelegate( AddComponentProgress ), new object[] { sName, sValue, iRef } );
				return;
			}
			AddComponentProgress( sName, sValue, iRef );
		}

		private void AddComponentProgress( string sName, string sValue, int iRef )
		{
			// For example, a name of "Server" with a value of "Done" is shown as "Server - Done".
			SetConsoleText( sName + " - " + sValue + Environment.NewLine );
		}

		/// <summary>
		/// This overload is bound to the configuration worker by its
		/// ConfigComponentEventHandlerArgs parameter; the installer uses the
		/// ComponentEventHandlerArgs overload.
		/// </summary>
		private void _worker_ComponentProcessingStarted( ConfigComponentEventHandlerArgs args )
		{
			if ( Program.AllowSys )
			{
				SC_Trace.Write( "_worker_ComponentProcessingStarted" );
				return;
			}
			if ( InvokeRequired )
			{
				Invoke( new UpdateConfigProgressDelegate( UpdateComponentStarted ),
						new object[] { args.Action, args.Started, args.Successful, args.HasWarning, args.HasError } );
				return;
			}
			UpdateComponentStarted( args.Action, args.Started, args.Successful, args.HasWarning, args.HasError );
		}

		private void UpdateComponentStarted( string sItem, bool bCfg, bool bSuccess, bool bWarning, bool bError )
		{
		}

		private void _worker_ComponentProcessingFinished( ConfigComponentEventHandlerArgs args )
		{
			if ( Program.AllowSys )
			{
				SC_Trace.Write( "_worker_ComponentProcessingFinished" );
				return;
			}
			if ( InvokeRequired )
			{
				Invoke( new UpdateConfigProgressDelegate( UpdateComponentFinished ),
						new object[] { args.Action, args.Started, args.Successful, args.HasWarning, args.HasError } );
				return;
			}
			UpdateComponentFinished( args.Action, args.Started, args.Successful, args.HasWarning, args.HasError );
		}

		/// <summary>
		/// One component can raise both counts. For example, two components with warnings and one
		/// with an error give 2 warnings and 1 error in the summary.
		/// </summary>
		private void UpdateComponentFinished( string sItem, bool bCfg, bool bSuccess, bool bWarning, bool bError )
		{
			if ( bWarning )
			{
				iWarningCount++;
			}
			if ( bError )
			{
				iErrorCount++;
			}
		}

		private void _ConfigWorker_WorkerProcessFinishedEvent()
		{
			if ( InvokeRequired )
			{
				Invoke( new ConfigCompletedDelegate( ConfigCompleted ) );
				return;
			}
			ConfigCompleted();
		}

		private void ConfigCompleted()
		{
			// Any warning or error produces the detailed summary with both counts and a pointer to
			// the log file.
			if ( iErrorCount > 0 || iWarningCount > 0 )
			{
				SetConsoleText( Environment.NewLine + Environment.NewLine + "Configuration completed with " + iWarningCount + " component warnings and " + iErrorCount + " component errors, please check the log file for more details." +
								Environment.NewLine +
								Environment.NewLine );
			}
			else
			{
				SetConsoleText( Environment.NewLine + Environment.NewLine + "Configuration completed." + Environment.NewLine +
								Environment.NewLine );
			}
			// The log path is built from the log file's name and the Log folder under the setup
			// directory. Any exception is swallowed, so OK is still enabled below.
			string sLogFileLocation = "";
			try
			{
				sLogFileLocation = Path.GetFileName( SourceCodeLog.GetLogFileName() );
				sLogFileLocation = Path.Combine( Path.Combine( Global.ProductConfig.SetupDir, "Log" ), sLogFileLocation );
				SetConsoleText( "Log File: " + sLogFileLocation + Environment.NewLine + Environment.NewLine );
			}
			catch
			{}

            (ParentForm as Main).btnOk.Enabled = true;
            (ParentForm as Main).CanCancelApp = true;
            (ParentForm as Main).btnOk.Focus();


			// Warnings alone do not prevent the automatic exit. Any error keeps the panel open
			// with OK enabled, unless AlwaysExitUnattended is set.
			if (iErrorCount == 0 || Global.ProductConfig.AlwaysExitUnattended)
			{
				FinishPanel();
			}
		}

		private void _worker_RunningProcs( string message )
		{
				// The message is appended as it is, with no newline added.
				SetConsoleText(message);
		}

		/// <summary>
		/// Drops a message equal to the previous one when case and surrounding whitespace are
		/// ignored. For example, "Done\r\n" followed by "done" shows one line. Because prevMessage
		/// starts empty, a blank first message is also dropped.
		/// </summary>
		private void SetConsoleText( string message )
		{
			if ( prevMessage.Trim().ToLower() != message.Trim().ToLower() )
			{
				// Suspending layout around the append lets the box update once for the text and
				// the scroll.
				txtConsole.SuspendLayout();
				txtConsole.AppendText( message );
				prevMessage = message;
				// Moves the caret to the end and scrolls, so the newest text stays in view.
				txtConsole.SelectionStart = txtConsole.TextLength;
				txtConsole.ScrollToCaret();
				txtConsole.ResumeLayout();
			}
		}
		#endregion

		#region Windows Forms Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.txtConsole = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(20, 20);
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(21, 318);
            this.lblInfo.MaximumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.MinimumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            // 
            // txtConsole
            // 
            this.txtConsole.BackColor = System.Drawing.Color.White;
            this.txtConsole.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtConsole.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtConsole.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtConsole.Location = new System.Drawing.Point(20, 58);
            this.txtConsole.Multiline = true;
            this.txtConsole.Name = "txtConsole";
            this.txtConsole.ReadOnly = true;
            this.txtConsole.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtConsole.Size = new System.Drawing.Size(508, 244);
            this.txtConsole.TabIndex = 14;
            // 
            // CommandConsole
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.txtConsole);
            this.Name = "CommandConsole";
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.txtConsole, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		private IContainer components;
		/// <summary>
		/// A multiline, read-only box with a vertical scroll bar, created in InitializeComponent;
		/// all console output goes into it.
		/// </summary>
		private TextBox txtConsole;

		#endregion

	}
}
