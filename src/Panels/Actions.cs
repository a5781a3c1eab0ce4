/*
 * Builds and then carries out the setup wizard's list of pending actions. LoadActionPanel clears
 * ActionPanel and stacks one row control per outstanding item: Windows functions, Windows
 * features, missing redistributables, component updates, portal sites, services to stop or start,
 * and running processes. A running StartPosition offset places each row under the last. When
 * nothing counted is listed, it calls the main form's Next handler itself. FinishPanel later walks
 * those same rows by runtime type to stop and start services, install redistributables, enable
 * features, kill processes and run iisReset. It updates Done and RanOnce flags on the shared
 * Global.ProductConfig, which the next rebuild reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using SourceCode.Install.Common;
using SourceCode.SetupManager.Configs.K2_Forms;
using SourceCode.SetupManager.Properties;
using SourceCode.SetupManager.UI;
using SourceCode.SetupManager.UI.Controls;

namespace SourceCode.SetupManager.Panels
{
	public class Actions : ContentBasePanel
	{
		/// <summary>
		/// Scroll-bar selectors for the wBar argument of the user32 ShowScrollBar call: 0 picks the
		/// horizontal bar, 1 the vertical bar and 3 both.
		/// </summary>
		private long SB_VERT = 0x1;
		private long SB_HORZ = 0x0;
		private long SB_BOTH = 0x3;
		/// <summary>
		/// Reset to false at the start of every LoadActionPanel and set true only when that load
		/// found nothing counted to list.
		/// </summary>
		private bool bCanProcede = false;

		public Actions()
		{
			// The designer controls must exist before LocalizePanel writes into lblInfo and
			// lblHeading, so this order matters.
			InitializeComponent();
			LocalizePanel();
		}

		/// <summary>
		/// Replaces the localized text LocalizePanel put into lblInfo; whichever call runs last
		/// wins.
		/// </summary>
		public void SetInfo(string info)
		{
			lblInfo.Text = info;
		}

		protected override void LocalizePanel()
		{
			// Every string is looked up by resource key; _helpIndex and _helpTopic are inherited
			// fields set here for the panel's help link.
			lblInfo.Text = Global.GetString("ACTION_INFO");
			lblHeading.Text = Global.GetString("ACTION_HEADING");
			_helpIndex = Global.GetString("ACTION_INDEX");
			_helpTopic = Global.GetString("ACTION_HELP");
		}

		/// <summary>
		/// Builds the list before base activation. If nothing is pending, LoadActionPanel may
		/// already have advanced the wizard through the main form's Next handler. ParentForm must
		/// be a Main: the "as" cast otherwise yields null and the member access throws.
		/// </summary>
		public override void ActivatePanel()
		{
			LoadActionPanel();
			// Obtain a reference to the parent form.
			(this.ParentForm as Main).btnRefresh.Visible = true;
			base.ActivatePanel();
			// Hides the horizontal bar through Win32 on ActionPanel's handle, after the rows are
			// in place.
			HideHorizontalScrollBar();
			// Keeps the main form in a static slot on Program; btnDoActions_Click sets it again
			// before each redistributable install.
			Program.GetParentForm = this.ParentForm as Main;
		}

		/// <summary>
		/// Undoes what ActivatePanel changed on the main form: the refresh button is hidden again
		/// and the Next button's border image is reset.
		/// </summary>
		public override void PanelDeActivate()
		{
			(this.ParentForm as Main).btnRefresh.Visible = false;
			// Change the image on the Next button.
			(this.ParentForm as Main).btnNext.ButtonBorderMask = Resources.middle;
			base.PanelDeActivate();
		}

		/// <summary>
		/// Runs the service step and then the action step; either returning false makes the result
		/// false. btnDoActions_Click as shown always returns true, so in practice only a service
		/// stop or start failure turns retVal false.
		/// </summary>
		public override bool FinishPanel()
		{
			bool retVal = true;
			try
			{
				if (!btnPerformActions_Click())
				{
					retVal = false;
				}
				if (!btnDoActions_Click())
				{
					retVal = false;
				}
				// Only rows whose exact type is WinFeatureControl are checked. A row triggers the
				// reset when its ServiceName equals both a configured function's WindowsFunction
				// and the literal "iisReset". Marking that function Done makes the next
				// LoadActionPanel skip it at the Done test.
				foreach (System.Windows.Forms.Control con in ActionPanel.Controls)
				{
					if (con.GetType().Equals(typeof(WinFeatureControl)))
					{
						foreach (SC_WindowsFunctions WindowsFunction in Global.ProductConfig.ProductWindowsFunctions)
						{
							if (((con as WinFeatureControl).ServiceName.Equals(WindowsFunction.WindowsFunction)) && ((con as WinFeatureControl).ServiceName.Equals("iisReset")))
							{
								iisReset(this.ParentForm as Main);
								WindowsFunction.Done = true;
								SourceCodeLog.LogMsg("Actions", "IIS reset", 0);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// An exception is shown to the user but leaves retVal as it was, so a throw after
				// a successful service step still returns true.
				MessageBox.Show(ex.Message);
			}

			if (retVal == false)
			{
				// Rebuilding after a failure re-reads live service and process state, so the page
				// shows only what is still outstanding.
				LoadActionPanel();
			}

			return retVal;
		}

		/// <summary>
		/// Empty handler wired to Load in InitializeComponent; the list is built in ActivatePanel
		/// instead.
		/// </summary>
		private void Actions_Load(object saer, EventArgs e)
		{
		}

		/// <summary>
		/// Rebuilds the page from scratch in fixed section order. Every section adds rows at
		/// StartPosition and then advances it by the row's height, so the sections stack without
		/// overlap. The six counters feed the final test that auto-advances the wizard when nothing
		/// was listed.
		/// </summary>
		private void LoadActionPanel()
		{
			SourceCode.Install.Common.Classes.SC_Trace.Write("Start load action panel");
			bCanProcede = false;
			ActionPanel.Controls.Clear();
			int StartPosition = 0;
			int ServiceCount = 0;
			int ProcessCount = 0;
			int RedistCount = 0;

			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start load windows functions");
			int WindowsFunctionsCount = 0;
			SourceCode.Install.Common.Classes.SC_Trace.Write("Start load windows functions");
			// The array is indexed by config position i, so slots for entries that are skipped
			// stay null; only the rows actually added to ActionPanel matter later.
			WinFeatureControl[] Functions = new WinFeatureControl[Global.ProductConfig.ProductWindowsFunctions.Count];
			for (int i = 0; i < Global.ProductConfig.ProductWindowsFunctions.Count; i++)
			{
				// Entries marked Done, for example by FinishPanel after an IIS reset, are not
				// listed again.
				if (!Global.ProductConfig.ProductWindowsFunctions[i].Done)
				{
					// Is this Windows Function applicable?
					foreach (string Type in Global.ProductConfig.ProductWindowsFunctions[i].ComponentType)
					{
						// If any of the components are selected this function applies
						if ((Global.ProductConfig.GetComponent(Type).ComponentSelected == true)
							 &&
							 (Global.ProductConfig.GetComponent(Type).CanInstall == true))
						{
							// Any entry whose DisplayName is not "Continue without MSMQ" passes.
							// That entry passes only when isMSMQInstalled() returns false. For
							// example, if message queuing is detected, the first clause is false
							// and the second is false, so the entry is skipped.
							if ((Global.ProductConfig.ProductWindowsFunctions[i].DisplayName != "Continue without MSMQ")
								 ||
								 ((isMSMQInstalled() == false)
								   &&
								   ((Global.ProductConfig.ProductWindowsFunctions[i].DisplayName == "Continue without MSMQ") || Global.bRemove))
							)
							{
								// Only the first row listed carries the section label, and it is
								// made 29 pixels taller to hold it.
								if (WindowsFunctionsCount == 0)
								{
									Functions[i] = new WinFeatureControl(Global.GetString("ACTION_WFN_LBL"), Global.ProductConfig.ProductWindowsFunctions[i].DisplayName, Global.ProductConfig.ProductWindowsFunctions[i].WindowsFunction);
									Functions[i].Font = new Font("Verdana", 9F, System.Drawing.FontStyle.Regular);
									Functions[i].Height = Functions[i].Height + 29;
								}
								else
								{
									Functions[i] = new WinFeatureControl(string.Empty, Global.ProductConfig.ProductWindowsFunctions[i].DisplayName, Global.ProductConfig.ProductWindowsFunctions[i].WindowsFunction);
								}

								ActionPanel.Controls.Add(Functions[i]);
								Functions[i].Left = 0;
								Functions[i].BackColor = Color.Transparent;
								Functions[i].ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
								Functions[i].Top = StartPosition;
								StartPosition = StartPosition + Functions[i].Height;
								WindowsFunctionsCount = WindowsFunctionsCount + 1;
								// Stops after the first qualifying component type so each function
								// gets at most one row.
								break;
							}
						}
					}
				}
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End load windows functions");


			SourceCode.Install.Common.Classes.SC_Trace.Write("Start load windows Features");
			// The header row for this section is added once, just before the first feature that
			// needs enabling.
			bool firstRun = true;
			foreach (var feature in Global.ProductConfig.WindowsFeatures)
			{
				SourceCode.Install.Common.Classes.SC_Trace.Write("Feature check: {0}", feature.Name);
				// Components is a comma-separated list, and one token passing ActionOk is enough.
				// For example, "A,B" with only B selected continues to the state check.
				if (!feature.Components.Split(',').Any(ActionOk))
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("No compatible components selected for feature, Components: {0}", feature.Components);
					continue;
				}

				SourceCode.Install.Common.Classes.SC_Trace.Write("Feature required.  Checking state.");
				// A feature is listed only if it reports itself relevant and not yet installed.
				if (feature.IsRelevant() && !feature.IsInstalled())
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("State check passed, adding feature to install list.");						
					if (firstRun)
					{
						// A 29-pixel header made with the text-only constructor; it occupies space
						// in the stack like any other row.
						var header = new SourceCode.SetupManager.UI.Controls.WinFeatureControl("The following Windows features will be enabled:", string.Empty)
						{
							Height = 29,
							Left = 0,
							BackColor = Color.Transparent,
							Top = StartPosition
						};

						StartPosition = StartPosition + header.Height;
						ActionPanel.Controls.Add(header);
						firstRun = false;
					}

					var action = new SourceCode.SetupManager.UI.Controls.WinFeatureControl(feature)
					{
						Top = StartPosition
					};

					ActionPanel.Controls.Add(action);
					StartPosition = StartPosition + action.Height;
					continue;
				}

				SourceCode.Install.Common.Classes.SC_Trace.Write("Skipping feature on install list, feature not relevant or already installed");
			}	
	
			// Dependency checker management
			SourceCode.Install.Common.Classes.SC_Trace.Write("Start load redist functions, count: {0}", Global.ProductConfig.Redistributables.Count);
			// On the Remove execution path no redistributables are checked or listed.
			if (Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Remove)
			{
				// Keyed by redistributable key so each one is listed once; the value is the source
				// from Value[0].
				var redists = new Dictionary<string, string>();
				// Value[0] is the source and Value[1] the component condition. With more than
				// three entries, Value[2] holds the comma-separated paths and Value[3] the last
				// argument to RedistInstalled. With three entries, Value[0] supplies the paths and
				// Value[2] that argument.
				foreach (KeyValuePair<string, string[]> Redist in Global.ProductConfig.Redistributables)
				{
					SourceCode.Install.Common.Classes.SC_Trace.Write("Source: {0}", Redist.Value[0]);
					SourceCode.Install.Common.Classes.SC_Trace.Write("Components: {0}", Redist.Value[1]);
					// Entries whose condition is exactly "prelaunch" are never listed on this
					// page.
					if (Redist.Value[1].Equals("prelaunch"))
					{
						continue;
					}

					var shouldCheck = false;
					// A plain list needs any token to pass ActionOk. "AND(...)" needs all of them.
					// For example, "AND(A,B)" becomes "A,B" after the prefix and trailing
					// parentheses are stripped, and both A and B must pass.
					if (!Redist.Value[1].StartsWith("AND("))
					{
						if (Redist.Value[1].Split(',').Any(ActionOk))
						{
							shouldCheck = true;
						}
					}
					else
					{
						var components = Redist.Value[1].Replace("AND(", string.Empty).TrimEnd(')').Trim();
						if (components.Split(',').All(ActionOk))
						{
							shouldCheck = true;
						}
					}

					if (shouldCheck)
					{

						var sourcePath = (Redist.Value.Length > 3) ? Redist.Value[2] : Redist.Value[0];
						// Only redistributables that RedistInstalled reports missing are queued
						// for a row.
						if (!Global.ProductConfig.RedistInstalled(sourcePath.Split(','), Redist.Value[0], (Redist.Value.Length > 3 ? Redist.Value[3] : Redist.Value[2])))
						{
							if (!redists.ContainsKey(Redist.Key))
							{
								redists.Add(Redist.Key, Redist.Value[0]);
							}
						}
					}
				}

				if (redists.Count > 0)
				{
					// Rows follow dictionary order; the first carries the section label and is 29
					// pixels taller.
					var reds = new RedistributableRow.RedistributableRow[redists.Count];
					var index = 0;
					foreach (var redist in redists)
					{
						var disp = redist.Key;
						// Keys containing this substring are shown under one shared display name,
						// while the key itself is still passed to the row.
						if (disp.Contains("CRM"))
						{
							disp = "CRM Redistributables";
						}

						if (index == 0)
						{
							reds[index] = new RedistributableRow.RedistributableRow(Global.GetString("ACTION_RED_LBL"), redist.Key, disp, redist.Value);
							reds[index].Height = reds[index].Height + 29;
						}
						else
						{
							reds[index] = new RedistributableRow.RedistributableRow(string.Empty, redist.Key, disp, redist.Value);
						}

						var crmRedistInstalling = false;
						// ContainsKey on a ControlCollection matches Control.Name. When a control
						// with either name is already on the panel, the new row is hidden. Hidden
						// rows still advance StartPosition and count in RedistCount, and
						// btnDoActions_Click still processes them.
						if (ActionPanel.Controls.ContainsKey("CRM 2013 Redistributable") || ActionPanel.Controls.ContainsKey("CRM 2011 Redistributable"))
						{
							crmRedistInstalling = true;
						}

						ActionPanel.Controls.Add(reds[index]);
						reds[index].Visible = !crmRedistInstalling;
						reds[index].Left = 0;
						reds[index].BackColor = Color.Transparent;
						reds[index].ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
						reds[index].Font = new System.Drawing.Font("Verdana", 9F);
						reds[index].Top = StartPosition;
						StartPosition += reds[index].Height;
						RedistCount++;
						index++;						
					}
				}
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End load windows redists");
		

			SourceCode.Install.Common.Classes.SC_Trace.Write("Start load updates functions");			
			// UpdatesCount is reused as the row index for portal sites below, and its final value
			// feeds the auto-advance test.
			int UpdatesCount = 0;

			// In configuration-only mode both the updates and the portal sections are skipped.
			if (!Global.bConfigurationOnly)
			{
				if (Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.Management)
				{

					// First pass only sizes the array. Its condition (selected or installed, and
					// installable) must stay identical to the second pass, or the indexing there
					// overruns the array.
					foreach (SC_Component Comp in Global.ProductConfig.Components)
					{
						foreach (KeyValuePair<string, string> Update in Comp.Updates)
						{
							if ((Comp.ComponentSelected || Comp.ComponentInstalled) && Comp.CanInstall)
							{
								UpdatesCount = UpdatesCount + 1;
							}
						}
					}

					SC_Updates.SC_Updates[] Updates = new SC_Updates.SC_Updates[UpdatesCount];
					// Reset so the second pass can use it as the next free index.
					UpdatesCount = 0;

					foreach (SC_Component Comp in Global.ProductConfig.Components)
					{
						if ((Comp.ComponentSelected == true) || (Comp.ComponentInstalled == true))
						{
							if (Comp.CanInstall == true)
							{
								foreach (KeyValuePair<string, string> Update in Comp.Updates)
								{
									int npos = Update.Value.LastIndexOf("\\") + 1;
									int nlen = Update.Value.LastIndexOf(".") - npos;
									if (UpdatesCount == 0)
									{
										Updates[UpdatesCount] = new SC_Updates.SC_Updates(Global.GetString("ACTION_UPDATES"), Update.Value.Substring(npos, nlen), Global.GetString("ADVSQLSERVER_DBEXISTS"));
										Updates[UpdatesCount].Height = Updates[UpdatesCount].Height + 29;
									}
									else
									{
										Updates[UpdatesCount] = new SC_Updates.SC_Updates(string.Empty, Update.Value.Substring(npos, nlen), Global.GetString("ADVSQLSERVER_DBEXISTS"));
									}
									ActionPanel.Controls.Add(Updates[UpdatesCount]);
									Updates[UpdatesCount].Left = 0;
									Updates[UpdatesCount].Top = StartPosition;
									Updates[UpdatesCount].BackColor = Color.Transparent;
									StartPosition = StartPosition + Updates[UpdatesCount].Height;
									UpdatesCount = UpdatesCount + 1;
								}
							}
						}
					}
				}


				// True when any of the listed components is both installed and selected.
				bool moss;
				if ((Global.ProductConfig.GetComponent("MOSS").ComponentInstalled == true && Global.ProductConfig.GetComponent("MOSS").ComponentSelected == true) ||
						 (Global.ProductConfig.GetComponent("MOSS2010").ComponentInstalled && Global.ProductConfig.GetComponent("MOSS2010").ComponentSelected == true) ||
						 (Global.ProductConfig.GetComponent("MOSS2010").ComponentInstalled && Global.ProductConfig.GetComponent("MOSS2010").ComponentSelected == true) ||
						 (Global.ProductConfig.GetComponent("WSS").ComponentInstalled && Global.ProductConfig.GetComponent("WSS").ComponentSelected == true))
					moss = true;
				else
					moss = false;

				// Portal sites are listed only for these three install types, and only when moss
				// is true.
				if (
					(Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Management && moss != false) ||
					(Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.SmartObjectService && moss != false) ||
					(Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.SmartObjectServiceExtensions && moss != false))
				{

					try
					{
						// Any exception from fetching or listing sites is traced, and the rest of
						// the page still builds.
						string[] PortalSites = SourceCode.Install.Common.Classes.SharePoint.GetSites();
						if (PortalSites.Length > 0)
						{
							// One extra slot, because the first site adds both a heading row and
							// its own row.
							SC_Updates.SC_Updates[] PortalLabels = new SC_Updates.SC_Updates[PortalSites.Length + 1];
							UpdatesCount = 0;

							// Starts with the info text and collects sites that are not shown; the
							// whole text is written to the trace at the end.
							StringBuilder jsonOutput = new StringBuilder();
							jsonOutput.Append(Global.GetString("ACTION_PORTALS_INFO"));

							foreach (string acs in PortalSites)
							{
								// The first site takes the counter from 0 to 2, and each later
								// site adds 1. So sites 1 through 50 are shown with one heading,
								// the counter ends at 51, and site 51 onward only goes to the
								// trace text.
								if (UpdatesCount <= 50)
								{
									if (UpdatesCount == 0)
									{
										PortalLabels[UpdatesCount] = new SC_Updates.SC_Updates(Global.GetString("ACTION_PORTALS"),
																															Global.GetString("ACTION_PORTALS_INFO"),
																															Global.GetString("ACTION_PORTALS_INFO"));
										ActionPanel.Controls.Add(PortalLabels[UpdatesCount]);
										PortalLabels[UpdatesCount].Left = 0;
										PortalLabels[UpdatesCount].Top = StartPosition;
										PortalLabels[UpdatesCount].BackColor = Color.Transparent;
										PortalLabels[UpdatesCount].Height = PortalLabels[UpdatesCount].Height + 29;
										StartPosition = StartPosition + PortalLabels[UpdatesCount].Height;
										UpdatesCount = UpdatesCount + 1;
										SourceCodeLog.LogMsg("Actions", Global.GetString("ACTION_PORTALS_INFO"), 0);
										PortalLabels[UpdatesCount] = new SC_Updates.SC_Updates(string.Empty, acs, acs);
										ActionPanel.Controls.Add(PortalLabels[UpdatesCount]);
										PortalLabels[UpdatesCount].Left = 0;
										PortalLabels[UpdatesCount].Top = StartPosition;
										PortalLabels[UpdatesCount].BackColor = Color.Transparent;
										StartPosition = StartPosition + PortalLabels[UpdatesCount].Height;
										UpdatesCount = UpdatesCount + 1;
										SourceCodeLog.LogMsg("Actions", acs, 0);
									}
									else
									{
										PortalLabels[UpdatesCount] = new SC_Updates.SC_Updates(string.Empty, acs, acs);
										ActionPanel.Controls.Add(PortalLabels[UpdatesCount]);
										PortalLabels[UpdatesCount].Left = 0;
										PortalLabels[UpdatesCount].Top = StartPosition;
										PortalLabels[UpdatesCount].BackColor = Color.Transparent;
										StartPosition = StartPosition + PortalLabels[UpdatesCount].Height;
										UpdatesCount = UpdatesCount + 1;
										SourceCodeLog.LogMsg("Actions", acs, 0);
									}
								}
								else
								{
									jsonOutput.AppendLine(acs);
								}
							}
							SourceCode.Install.Common.Classes.SC_Trace.Write(jsonOutput.ToString());
						}
					}
					catch (Exception exs)
					{
						SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("Sharepoint exception:" + exs.Message);
					}
				}

				// Runs whenever configuration-only mode is off, whether or not the portal section
				// ran.
				SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End process portal list");
			}

			// Two passes over the configured services. The first lists services whose RunningState
			// is false but which are not stopped, so they need stopping. The second lists services
			// whose RunningState is true but which are not running, so they need starting.
			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start Service control");

			// Shared by both passes and indexed by config position. A service can only qualify in
			// one pass because RunningState decides which.
			SC_Service.SC_Service[] Services = new SC_Service.SC_Service[Global.ProductConfig.ProductServices.Count];
			for (int i = 0; i < Global.ProductConfig.ProductServices.Count; i++)
			{
				bool ContinueCheck = SourceCode.Install.Common.Services.IsServiceStopped(Environment.MachineName, Global.ProductConfig.ProductServices[i].ServiceName);
				if ((ContinueCheck == false) && (Global.ProductConfig.ProductServices[i].RunningState == false))
				{
					foreach (string Type in Global.ProductConfig.ProductServices[i].ComponentType)
					{
						if ((Global.ProductConfig.GetComponent(Type).ComponentSelected == true) &&
							 (Global.ProductConfig.GetComponent(Type).CanInstall == true))
						{
							// ProcessCount counts rows added in this pass; only the first gets the
							// section label.
							if (ProcessCount == 0)
							{
								Services[i] = new SC_Service.SC_Service(Global.GetString("CONFIG_SERVICERUNNING"), Global.ProductConfig.ProductServices[i].DisplayName, Global.ProductConfig.ProductServices[i].ServiceName, true);
							}
							else
							{
								Services[i] = new SC_Service.SC_Service(string.Empty, Global.ProductConfig.ProductServices[i].DisplayName, Global.ProductConfig.ProductServices[i].ServiceName, true);
							}
							ActionPanel.Controls.Add(Services[i]);
							Services[i].Left = 0;
							Services[i].Top = StartPosition;
							Services[i].BackColor = Color.Transparent;
							Services[i].ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
							Services[i].Font = new System.Drawing.Font("Verdana", 16F);
							StartPosition = StartPosition + Services[i].Height;
							ProcessCount = ProcessCount + 1;
							// One row per service, even when several of its component types
							// qualify.
							break;
						}
					}
				}
			}

			for (int i = 0; i < Global.ProductConfig.ProductServices.Count; i++)
			{
				bool ContinueCheck = SourceCode.Install.Common.Services.IsServiceRunning(Environment.MachineName, Global.ProductConfig.ProductServices[i].ServiceName);
				if ((ContinueCheck == false) && (Global.ProductConfig.ProductServices[i].RunningState == true))
				{
					foreach (string Type in Global.ProductConfig.ProductServices[i].ComponentType)
					{
						SourceCode.Install.Common.Classes.SC_Trace.Write("Checking: {0}", Global.ProductConfig.ProductServices[i].ServiceName);
						// Extra height, 21 pixels, given to a row when a second text line is
						// appended to its display name.
						int display_adjust = 0;
						try
						{
							// Because && binds tighter than ||, the inner test is (CanInstall and
							// type Runtime or AdvancedProgramming) or bRemove. For example, with
							// bRemove true a selected component passes whatever its CanInstall or
							// install type.
							if (Global.ProductConfig.GetComponent(Type).ComponentSelected == true)
							{
								// Check if it's a remove scenario or if the product type is Advanced Prog or Standard Prog
								if ((Global.ProductConfig.GetComponent(Type).CanInstall == true) &&
									 ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Runtime) ||
									 (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.AdvancedProgramming)) ||
									 Global.bRemove)
								{
									if (ServiceCount == 0)
									{
										// Check if the service is disabled and report that to the user
										Microsoft.Win32.RegistryKey StartTypeKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Services\" + Global.ProductConfig.ProductServices[i].ServiceName);
										try
										{
											if (StartTypeKey != null)
											{
												string StartType = StartTypeKey.GetValue("Start").ToString();
												string ServiceDisabled;

												// A Start value of 4 marks the service as disabled
												// in the Windows service configuration, so the row
												// says so.
												if (StartType.Equals("4"))
												{
													ServiceDisabled = Environment.NewLine + Global.GetString("CONFIG_SERVICEDISABLED");
													display_adjust = 21;
												}
												else if (Global.ProductConfig.ProductServices[i].RanOnce)
												{
													ServiceDisabled = Environment.NewLine + Global.GetString("CONFIG_SERVICENOTSTART");
													display_adjust = 21;
												}
												else
												{
													ServiceDisabled = string.Empty;
												}
												Services[i] = new SC_Service.SC_Service(Global.GetString("CONFIG_SERVICESTOPPED"), Global.ProductConfig.ProductServices[i].DisplayName + ServiceDisabled, Global.ProductConfig.ProductServices[i].ServiceName, true);
											}
										}
										catch (Exception)
										{
											SourceCode.Install.Common.Classes.SC_Trace.Write("Skipped: {0}, Service not found", Global.ProductConfig.ProductServices[i].ServiceName);
											// A missing Start value makes ToString throw. The
											// service is traced as not found, and its remaining
											// component types are not examined.
											break;
										}
									}
									else
									{
										// Same text selection as the first-row branch but without
										// the inner try. Any registry failure here falls to the
										// outer catch, and the service gets no row.
										Microsoft.Win32.RegistryKey StartTypeKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Services\" + Global.ProductConfig.ProductServices[i].ServiceName);
										string StartType = StartTypeKey.GetValue("Start").ToString();
										string ServiceDisabled;

										if (StartType.Equals("4"))
										{
											ServiceDisabled = Environment.NewLine + Global.GetString("CONFIG_SERVICEDISABLED");
											display_adjust = 21;
										}
										else if (Global.ProductConfig.ProductServices[i].RanOnce)
										{
											ServiceDisabled = Environment.NewLine + Global.GetString("CONFIG_SERVICENOTSTART");
											display_adjust = 21;
										}
										else
										{
											ServiceDisabled = string.Empty;
										}
										Services[i] = new SC_Service.SC_Service(string.Empty, Global.ProductConfig.ProductServices[i].DisplayName + ServiceDisabled, Global.ProductConfig.ProductServices[i].ServiceName, true);
									}

									Services[i].Height = Services[i].Height + display_adjust;
									ActionPanel.Controls.Add(Services[i]);
									Services[i].Left = 0;
									Services[i].Top = StartPosition;
									Services[i].BackColor = Color.Transparent;
									StartPosition = StartPosition + Services[i].Height;
									ServiceCount = ServiceCount + 1;
									// One row per service; later component types are not checked
									// once a row is added.
									break;
								}
							}
						}
						catch (Exception e)
						{
							// Default is to not allow starting of the service
							SourceCode.Install.Common.Classes.SC_Trace.Write("Could not load component: {0}, Exception: {1}", Global.ProductConfig.ProductServices[i].ServiceName, e.ToString());
						}
					}
				}
			}
			SourceCode.Install.Common.Classes.SC_Trace.WriteUnindent("End Service control");

			SourceCode.Install.Common.Classes.SC_Trace.WriteIndent("Start process control");

			// Processes are matched by name and description; checkPos counts the rows added and
			// marks the first for the section label.
			ProcessRow.ProcessRow[] Processes = new ProcessRow.ProcessRow[Global.ProductConfig.ProductProcesses.Count];
			int checkPos = 0;
			for (int i = 0; i < Global.ProductConfig.ProductProcesses.Count; i++)
			{
				bool ContinueCheck = SourceCode.Install.Common.Processes.IsProcessRunning(Global.ProductConfig.ProductProcesses[i].ProcessName, Global.ProductConfig.ProductProcesses[i].ProcessDescription);
				if (ContinueCheck == true)
				{
					foreach (string Type in Global.ProductConfig.ProductProcesses[i].ComponentType)
					{
						if ((Global.ProductConfig.GetComponent(Type).ComponentSelected == true) &&
							 (Global.ProductConfig.GetComponent(Type).CanInstall == true))
						{
							if (checkPos == 0)
							{
								Processes[i] = new ProcessRow.ProcessRow(Global.GetString("CONFIG_PROCESSRUNNING"), Global.ProductConfig.ProductProcesses[i].DisplayName, Global.ProductConfig.ProductProcesses[i].ProcessName);
							}
							else
							{
								Processes[i] = new ProcessRow.ProcessRow(string.Empty, Global.ProductConfig.ProductProcesses[i].DisplayName, Global.ProductConfig.ProductProcesses[i].ProcessName);
							}
							ActionPanel.Controls.Add(Processes[i]);
							Processes[i].Left = 0;
							Processes[i].Top = StartPosition;
							Processes[i].BackColor = Color.Transparent;
							Processes[i].ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
							Processes[i].Font = new System.Drawing.Font("Verdana", 9F);
							StartPosition = StartPosition + Processes[i].Height;
							checkPos = checkPos + 1;
							break;
						}
					}
				}
			}

			// All counters zero means nothing counted was listed. The flag is set, and the main
			// form's Next handler is invoked directly, so the wizard moves past this page without
			// user input.
			if ((WindowsFunctionsCount == 0) && (checkPos == 0) && (ServiceCount == 0) && (UpdatesCount == 0) &&
				 (ProcessCount == 0) && (RedistCount == 0))
			{
				bCanProcede = true;
				(this.ParentForm as Main).btnNext_Click_1(this, new EventArgs());
			}
			// Vertical scrolling stays available for long lists while the horizontal bar is kept
			// hidden.
			ActionPanel.AutoScroll = true;
			ActionPanel.HorizontalScroll.Visible = false;
			ActionPanel.VerticalScroll.Visible = true;
		}

		private void HideHorizontalScrollBar()
		{
			// A bShow of 0 hides the chosen bar.
			ShowScrollBar(ActionPanel.Handle, (int)SB_HORZ, 0);
		}

		/// <summary>
		/// Evaluates one condition token. "var(Name=value)" compares a config variable
		/// case-insensitively with the value after stripping single quotes; for example,
		/// "var(Mode='Full')" gives parts "Mode" and "'Full'" and compares with "Full".
		/// MinOsVersion and MaxOsVersion go to the OS version check with a flag for the maximum
		/// form. "ALL" is always true. "A|B" is true if any named component is selected.
		/// </summary>
		public static bool ActionOk(String actionName)
		{
			
			if (actionName.StartsWith("var("))
			{
				var varExpression = actionName.Replace("var(", string.Empty).TrimEnd(')').Trim();
				// Splitting on '=', '<' and '>' drops the operator itself. For example,
				// "MinOsVersion>6.1" and "MinOsVersion=6.1" both give parts "MinOsVersion" and
				// "6.1".
				var parts = varExpression.Split('=', '<', '>');
				switch (parts[0])
				{
					case "MinOsVersion":
					case "MaxOsVersion":
						return SourceCode.Install.Classes.OperatingSystemVersion.IsValid(parts[0].Equals("MaxOsVersion"), parts[1]);
				}
				return Config.GetVariable(parts[0]).Equals(parts[1].Trim('\''), StringComparison.OrdinalIgnoreCase);
			}
			else if (!actionName.Equals("ALL", StringComparison.OrdinalIgnoreCase))
			{
				string[] componentNames = actionName.Split('|');
				if (componentNames.Count() > 1)
				{
					foreach (var component in componentNames)
					{
						if (Global.ProductConfig.GetComponent(component).ComponentSelected)
						{
							return true;
						}
					}
				}

				// When no part of a '|' list is selected, or there is no '|', the whole string is
				// looked up as a single component name.
				return Global.ProductConfig.GetComponent(actionName).ComponentSelected;
			}

			return true;
		}

		/// <summary>
		/// Sorts the service rows into stop and start lists using the configured RunningState, then
		/// stops before it starts. Both steps run even if stopping fails, and either failure makes
		/// the result false.
		/// </summary>
		private bool btnPerformActions_Click()
		{
			bool retVal = true;
			List<string> StartServices = new List<string>();
			List<string> StopServices = new List<string>();
			//Perform actions relating to services as required

			foreach (System.Windows.Forms.Control con in ActionPanel.Controls)
			{
				// The exact-type comparison means subclasses of SC_Service are not picked up.
				if (con.GetType().Equals(typeof(SC_Service.SC_Service)))
				{
					foreach (SC_Services Service in Global.ProductConfig.ProductServices)
					{
						if (Service.ServiceName.Equals((con as SC_Service.SC_Service).ServiceName))
						{
							if (Service.RunningState == false)
							{
								StopServices.Add((con as SC_Service.SC_Service).ServiceName);
							}
							else
							{
								StartServices.Add((con as SC_Service.SC_Service).ServiceName);
							}
						}
					}
				}
			}
			if (StopService(StopServices, this.ParentForm as Main) == false)
			{
				retVal = false;
			}

			if (StartService(StartServices, this.ParentForm as Main) == false)
			{
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Rebuilds from live state; if nothing remains, this can advance the wizard the same way
		/// activation does.
		/// </summary>
		public override void PanelRefresh()
		{
			LoadActionPanel();
		}

		
		/// <summary>
		/// Three passes over the rows now on ActionPanel, in order: install redistributables,
		/// enable Windows features, then kill listed processes. An install failure is only logged,
		/// and the method returns true in every case.
		/// </summary>
		private bool btnDoActions_Click()
		{
			//Perform component specific actions as required
			foreach (System.Windows.Forms.Control con in ActionPanel.Controls)
			{
				if (con.GetType().Equals(typeof(RedistributableRow.RedistributableRow)))
				{
					Program.GetParentForm = this.ParentForm as Main;

					bool bInst = Program.InstallRedistibutable((con as RedistributableRow.RedistributableRow).Name, (con as RedistributableRow.RedistributableRow).ServiceName);
					if (bInst == false)
					{
						SourceCodeLog.LogMsg(this.ToString(), "The redistributable " + (con as RedistributableRow.RedistributableRow).DisplayName + " failed to install. Please install this manually to ensure that CALRELIO functions correctly", SourceCodeLog.MSG_ID.Error);
					}
				}
			}

			foreach (System.Windows.Forms.Control con in ActionPanel.Controls)
			{
				if (con.GetType().Equals(typeof(SourceCode.SetupManager.UI.Controls.WinFeatureControl)))
				{
					var wfc = con as SourceCode.SetupManager.UI.Controls.WinFeatureControl;
					// Only feature rows built from a feature object install anything; rows with a
					// null Feature are skipped.
					if (wfc.Feature != null)
					{
						wfc.Feature.Install();
					}
				}
			}

			// Names come from every ProcessRow on the panel and are compared case-insensitively
			// with running process names.
			List<string> LockedProcesses = new List<string>();
			foreach (System.Windows.Forms.Control con in ActionPanel.Controls)
			{
				if (con.GetType().Equals(typeof(ProcessRow.ProcessRow)))
				{
					foreach (SC_Processes Process in Global.ProductConfig.ProductProcesses)
					{
						LockedProcesses.Add((con as ProcessRow.ProcessRow).ProcessName);
					}
				}
			}

			// Each running process whose name matches a listed one and is still reported running
			// is killed. A failed Kill is swallowed, and the search moves on to the next process.
			Process[] Processes = Process.GetProcesses();
			foreach (Process Process in Processes)
			{
				for (int j = 0; j < Processes.Length; j++)
				{
					foreach (string LockedProcess in LockedProcesses)
					{
						if ((Processes[j].ProcessName.Equals(LockedProcess, StringComparison.OrdinalIgnoreCase)) &&
						 (SourceCode.Install.Common.Processes.IsProcessRunning(Processes[j].ProcessName) == true))
						{
							try
							{
								Processes[j].Kill();
								break;
							}
							catch
							{
								break;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Any exception from the detection call is logged and treated as not installed, which
		/// makes the "Continue without MSMQ" entry eligible in LoadActionPanel.
		/// </summary>
		private static bool isMSMQInstalled()
		{
			bool isInstalled = false;
			try
			{
				isInstalled = SC_WindowsFunctions.isMSMQInstalled();
			}
			catch (Exception ex)
			{
				SourceCodeLog.LogMsg("Actions.cs", "MSMQ not detected. " + ex.Message, SourceCodeLog.MSG_ID.Error);
				isInstalled = false;
			}
			return isInstalled;
		}

		/// <summary>
		/// Shows a progress dialog and runs IISController.IISReset on a separate thread. It polls
		/// every 100 ms for at most 120 polls, about 12 seconds, then closes the dialog whether or
		/// not the thread has finished. The bar's maximum of 120 matches the poll count.
		/// </summary>
		private static void iisReset(System.Windows.Forms.Form ParentForm)
		{
			StartUp Progress = null;
			try
			{
				// Show a status dialog box
				Progress = new StartUp();
				// Centers the dialog over the parent. For example, parent Top 100, Height 600 and
				// dialog Height 200 give top = 100 + 400 / 2 = 300.
				int top = ParentForm.Top + (ParentForm.Height - Progress.Height) / 2; ;
				int left = ParentForm.Left + (ParentForm.Width - Progress.Width) / 2; ;
				Progress.Top = top;
				Progress.Left = left;
				Progress.lblTitle.Text = Global.GetString("TASKBAR");
				Progress.UpdateProgress(120, 0, 0);
				// Restore the form back to normal
				Global_Setup.StopBusy(ParentForm, 0);
				Progress.Show();
				Progress.Refresh();
				Progress.Focus();
				Progress.UpdateProgress(Global.GetString("IISRESET"));
				Progress.SetText("");
				Progress.UpdateProgress();

				Thread t = new Thread(IISController.IISReset);
				t.Start();
				for (int i = 0; (i < 120) && (t.IsAlive == true); i++)
				{
					Thread.Sleep(100);
					Progress.UpdateProgress();
					Progress.Focus();
				}
			}
			finally
			{
				// Close and free the resources/memory
				if (Progress != null)
				{
					Progress.UpdateProgress(120);
					Progress.UpdateProgress("Complete");
					// Half-second pause so "Complete" is visible before the dialog goes away.
					Thread.Sleep(500);
					Progress.Close();
					Progress.Hide();
					Progress.Dispose();
				}
			}
			Global_Setup.ShowBusy(ParentForm, false);
		}

		/// <summary>
		/// Stops each named service in order behind one progress dialog whose maximum is 120 per
		/// service. The poll counter j is shared: service i waits until j reaches 120 × (i + 1).
		/// For example, if the first service stops after 5 polls, the second may poll until j is
		/// 240, up to 235 polls. Running out of polls does not change the result; only an exception
		/// does, and it ends the loop for the remaining services.
		/// </summary>
		private static bool StopService(List<string> ServiceNames, System.Windows.Forms.Form parentForm)
		{
			bool retValue = true;
			StartUp Progress = null;
			string sName = string.Empty;
			try
			{
				// Show a status dialog box
				Progress = new StartUp();
				int top = parentForm.Top + (parentForm.Height - Progress.Height) / 2; ;
				int left = parentForm.Left + (parentForm.Width - Progress.Width) / 2; ;
				Progress.Top = top;
				Progress.Left = left;
				Progress.lblTitle.Text = Global.GetString("TASKBAR");
				Progress.UpdateProgress(ServiceNames.Count * 120, 0, 0);
				int j = 0;
				for (int i = 0; i < ServiceNames.Count; i++)
				{
					// Restore the form back to normal
					Global_Setup.StopBusy(parentForm, 0);
					Progress.Show();
					Progress.Refresh();
					Progress.UpdateProgress(Global.GetString("ACTION_SERVICE_STOP") + ServiceNames[i]);
					Progress.SetText("");
					Progress.UpdateProgress();
					sName = ServiceNames[i];
					SourceCode.Install.Common.Services.StopService(ServiceNames[i]);
					SourceCodeLog.LogMsg("Actions", ServiceNames[i] + " stopped", 0);

					for (; (j < 120 * (i + 1)) && (SourceCode.Install.Common.Services.IsServiceStopped(Environment.MachineName, ServiceNames[i]) == false); j++)
					{
						Thread.Sleep(100);
						Progress.UpdateProgress();
					}
				}
			}
			catch (Exception ex)
			{
				retValue = false;
				SourceCodeLog.LogMsg("Actions", "Failed to stop " + sName + " service: " + ex.Message, SourceCodeLog.MSG_ID.Error); 
			}
			finally
			{
				// Close and free the resources/memory
				if (Progress != null)
				{
					Progress.UpdateProgress(120);
					Progress.UpdateProgress("Complete");
					Thread.Sleep(500);
					Progress.Close();
					Progress.Hide();
					Progress.Dispose();
				}
			}
			Global_Setup.ShowBusy(parentForm, false);

			return retValue;
		}

		/// <summary>
		/// Starts each named service in order. Each gets a start call with a TimeSpan of 3000
		/// seconds, a fixed 10-second sleep, then polling on the same shared budget as StopService.
		/// A service not running afterwards makes the result false. RanOnce is set on every
		/// matching config entry whether or not it started, so a rebuild marks a still-stopped
		/// service as having failed to start.
		/// </summary>
		private static bool StartService(List<string> ServiceNames, System.Windows.Forms.Form parentForm)
		{
			bool retValue = true;
			StartUp Progress = null;
			string sName = string.Empty;
			try
			{
				// Show a status dialog box
				Progress = new StartUp();
				int top = parentForm.Top + (parentForm.Height - Progress.Height) / 2; ;
				int left = parentForm.Left + (parentForm.Width - Progress.Width) / 2; ;
				Progress.Top = top;
				Progress.Left = left;
				
				Progress.lblTitle.Text = Global.GetString("TASKBAR");
				Progress.UpdateProgress(ServiceNames.Count * 120, 0, 0);
				int j = 0;
				for (int i = 0; i < ServiceNames.Count; i++)
				{
					// Restore the form back to normal
					Global_Setup.StopBusy(parentForm, 0);
					Progress.Show();
					Progress.Refresh();
					Progress.UpdateProgress(Global.GetString("ACTION_SERVICE_START") + ServiceNames[i]);
					Progress.SetText("");
					Progress.UpdateProgress();
					sName = ServiceNames[i];
					SourceCode.Install.Common.Services.StartService(Environment.MachineName, ServiceNames[i], new TimeSpan(0, 0, 3000));
					SourceCodeLog.LogMsg("Actions", "Starting " + ServiceNames[i], 0);
					Thread.Sleep(10000);

					for (; (j < 120 * (i + 1)) && (SourceCode.Install.Common.Services.IsServiceRunning(Environment.MachineName, ServiceNames[i]) == false); j++)
					{
						Thread.Sleep(100);
						Progress.UpdateProgress();
					}
					if (SourceCode.Install.Common.Services.IsServiceRunning(Environment.MachineName, ServiceNames[i]) == true)
					{
						SourceCodeLog.LogMsg("Actions", ServiceNames[i] + " started", 0);
					}
					else
					{
						retValue = false;
						SourceCodeLog.LogMsg("Actions", ServiceNames[i] + " failed to start", SourceCodeLog.MSG_ID.Error);
					}

					foreach (SC_Services Service in Global.ProductConfig.ProductServices)
					{
						if (Service.ServiceName.Equals(ServiceNames[i]))
						{
							Service.RanOnce = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				retValue = false;
				SourceCodeLog.LogMsg("Actions", "Failed to start " + sName + " service: " + ex.Message, SourceCodeLog.MSG_ID.Error);
			}
			finally
			{
				// Close and free the resources/memory
				if (Progress != null)
				{
					Progress.UpdateProgress(120);
					Progress.UpdateProgress("Complete");
					Thread.Sleep(500);
					Progress.Close();
					Progress.Hide();
					Progress.Dispose();
				}
			}
			Global_Setup.ShowBusy(parentForm, false);
			return retValue;
		}

		/// <summary>
		/// Win32 call used by HideHorizontalScrollBar with the SB_ selector values above.
		/// </summary>
		[DllImport("user32")]
		private static extern int ShowScrollBar(IntPtr hwnd, int wBar, int bShow);

		/// <summary>
		/// Disposes the designer container when it was created, then lets the base class release
		/// the panel itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnDO = new ImageButton.ImageButton();
			this.btnRefresh = new ImageButton.ImageButton();
			this.btnAct = new ImageButton.ImageButton();
			this.ActionPanel = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			//
			// lblHeading
			//
			this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
			this.lblHeading.Location = new System.Drawing.Point(21, 23);
			//
			// lblInfo
			//
			this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
			this.lblInfo.Location = new System.Drawing.Point(22, 317);
			this.lblInfo.MaximumSize = new System.Drawing.Size(0, 0);
			this.lblInfo.MinimumSize = new System.Drawing.Size(0, 0);
			this.lblInfo.Size = new System.Drawing.Size(504, 46);
			//
			// btnDO
			//
			this.btnDO.BackColor = System.Drawing.Color.White;
			this.btnDO.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btnDO.ButtonBorderMask = null;
			this.btnDO.ButtonDownBottomColour = System.Drawing.Color.FromArgb(54, 123, 51);
			this.btnDO.ButtonDownTopColour = System.Drawing.Color.FromArgb(6, 48, 5);
			this.btnDO.ButtonFocusImage = null;
			this.btnDO.ButtonImage = null;
			this.btnDO.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDO.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(46, 115, 44);
			this.btnDO.ButtonPressedTopColour = System.Drawing.Color.FromArgb(3, 38, 2);
			this.btnDO.ButtonUpBottomColour = System.Drawing.Color.Black;
			this.btnDO.ButtonUpTopColour = System.Drawing.Color.FromArgb(45, 45, 45);
			this.btnDO.cursor = System.Windows.Forms.Cursors.Hand;
			this.btnDO.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnDO.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnDO.disabledFontForeColor = System.Drawing.Color.Gray;
			this.btnDO.enabled = true;
			this.btnDO.enabledFontForeColor = System.Drawing.Color.White;
			this.btnDO.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold);
			this.btnDO.ForeColor = System.Drawing.Color.White;
			this.btnDO.HasBorder = false;
			this.btnDO.imagePadding = new System.Windows.Forms.Padding(0);
			this.btnDO.Location = new System.Drawing.Point(0, 0);
			this.btnDO.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.btnDO.Name = "btnDO";
			this.btnDO.Size = new System.Drawing.Size(76, 29);
			this.btnDO.TabIndex = 90;
			this.btnDO.text = SourceCode.SetupManager.Configs.K2_Forms.forms.SQLSERVER_POSTFIX_VAL;
			this.btnDO.Visible = false;
			//
			// btnRefresh
			//
			this.btnRefresh.BackColor = System.Drawing.Color.White;
			this.btnRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btnRefresh.ButtonBorderMask = null;
			this.btnRefresh.ButtonDownBottomColour = System.Drawing.Color.FromArgb(54, 123, 51);
			this.btnRefresh.ButtonDownTopColour = System.Drawing.Color.FromArgb(6, 48, 5);
			this.btnRefresh.ButtonFocusImage = null;
			this.btnRefresh.ButtonImage = null;
			this.btnRefresh.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnRefresh.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(46, 115, 44);
			this.btnRefresh.ButtonPressedTopColour = System.Drawing.Color.FromArgb(3, 38, 2);
			this.btnRefresh.ButtonUpBottomColour = System.Drawing.Color.Black;
			this.btnRefresh.ButtonUpTopColour = System.Drawing.Color.FromArgb(45, 45, 45);
			this.btnRefresh.cursor = System.Windows.Forms.Cursors.Hand;
			this.btnRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnRefresh.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnRefresh.disabledFontForeColor = System.Drawing.Color.Gray;
			this.btnRefresh.enabled = true;
			this.btnRefresh.enabledFontForeColor = System.Drawing.Color.White;
			this.btnRefresh.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold);
			this.btnRefresh.ForeColor = System.Drawing.Color.White;
			this.btnRefresh.HasBorder = false;
			this.btnRefresh.imagePadding = new System.Windows.Forms.Padding(0);
			this.btnRefresh.Location = new System.Drawing.Point(0, 0);
			this.btnRefresh.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(76, 29);
			this.btnRefresh.TabIndex = 90;
			this.btnRefresh.text = SourceCode.SetupManager.Configs.K2_Forms.forms.SQLSERVER_POSTFIX_VAL;
			this.btnRefresh.Visible = false;
			//
			// btnAct
			//
			this.btnAct.BackColor = System.Drawing.Color.White;
			this.btnAct.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btnAct.ButtonBorderMask = null;
			this.btnAct.ButtonDownBottomColour = System.Drawing.Color.FromArgb(54, 123, 51);
			this.btnAct.ButtonDownTopColour = System.Drawing.Color.FromArgb(6, 48, 5);
			this.btnAct.ButtonFocusImage = null;
			this.btnAct.ButtonImage = null;
			this.btnAct.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAct.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(46, 115, 44);
			this.btnAct.ButtonPressedTopColour = System.Drawing.Color.FromArgb(3, 38, 2);
			this.btnAct.ButtonUpBottomColour = System.Drawing.Color.Black;
			this.btnAct.ButtonUpTopColour = System.Drawing.Color.FromArgb(45, 45, 45);
			this.btnAct.cursor = System.Windows.Forms.Cursors.Hand;
			this.btnAct.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnAct.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnAct.disabledFontForeColor = System.Drawing.Color.Gray;
			this.btnAct.enabled = true;
			this.btnAct.enabledFontForeColor = System.Drawing.Color.White;
			this.btnAct.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold);
			this.btnAct.ForeColor = System.Drawing.Color.White;
			this.btnAct.HasBorder = false;
			this.btnAct.imagePadding = new System.Windows.Forms.Padding(0);
			this.btnAct.Location = new System.Drawing.Point(0, 0);
			this.btnAct.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.btnAct.Name = "btnAct";
			this.btnAct.Size = new System.Drawing.Size(76, 29);
			this.btnAct.TabIndex = 90;
			this.btnAct.text = SourceCode.SetupManager.Configs.K2_Forms.forms.SQLSERVER_POSTFIX_VAL;
			this.btnAct.Visible = false;
			//
			// ActionPanel
			//
			this.ActionPanel.AutoScroll = true;
			this.ActionPanel.BackColor = System.Drawing.Color.White;
			this.ActionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ActionPanel.Font = new System.Drawing.Font("Verdana", 9F);
			this.ActionPanel.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
			this.ActionPanel.Location = new System.Drawing.Point(1, 1);
			this.ActionPanel.Name = "ActionPanel";
			this.ActionPanel.Size = new System.Drawing.Size(496, 241);
			this.ActionPanel.TabIndex = 12;
			//
			// panel1
			//
			this.panel1.BackColor = System.Drawing.Color.FromArgb(51, 63, 76);
			this.panel1.Controls.Add(this.ActionPanel);
			this.panel1.Font = new System.Drawing.Font("Verdana", 9F);
			this.panel1.Location = new System.Drawing.Point(25, 59);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(1);
			this.panel1.Size = new System.Drawing.Size(498, 243);
			this.panel1.TabIndex = 0;
			//
			// Actions
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
			this.Controls.Add(this.panel1);
			this.Name = "Actions";
			this.Load += new System.EventHandler(this.Actions_Load);
			this.Controls.SetChildIndex(this.panel1, 0);
			this.Controls.SetChildIndex(this.lblInfo, 0);
			this.Controls.SetChildIndex(this.lblHeading, 0);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private ImageButton.ImageButton btnAct;
		private ImageButton.ImageButton btnRefresh;
		private ImageButton.ImageButton btnDO;
		/// <summary>
		/// The container LoadActionPanel clears and refills. Its Controls collection is the only
		/// record of pending actions, read back by btnPerformActions_Click, btnDoActions_Click and
		/// FinishPanel.
		/// </summary>
		private Panel ActionPanel;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Hosts ActionPanel with 1-pixel padding, so its dark back color shows as a thin border
		/// around the list.
		/// </summary>
		private Panel panel1;
		#endregion
	}
}
