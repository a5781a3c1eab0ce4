/*
 * Lists the SharePoint web applications that have app catalogs, lets the user tick the ones that
 * should get the app, and deploys to them (or generates scripts for them) when the panel finishes.
 * ActivatePanel rebuilds the grid and the _apps map together from
 * K2Application.CompatibleWebApplications. FinishPanel reads the ticks back through that map and
 * records each ticked URL in the [SP_WEBAPPS] variable, which InstallSPApp then reads to act on
 * each ticked URL. Afterwards it reads the catalog again and confirms that every chosen web
 * application reports Installed. When RUNCSPONFIGANALYSIS is "True", a health check dialog runs
 * before listing and again after a successful deployment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Panels;
using SourceCode.SharePoint2013.Common;

namespace SourceCode.SetupManager.UI.Panels
{
    public class SPAppDeployment : ContentBasePanel
    {
        private IContainer components;
        /// <summary>
        /// Maps a grid row index to the web application shown in that row. It is keyed by the index
        /// Rows.Add returns, and it is cleared together with the rows, so row i and _apps[i]
        /// describe the same application.
        /// </summary>
        private readonly Dictionary<int, CompatibleWebApplication> _apps = new Dictionary<int, CompatibleWebApplication>();
        private ToolTip toolTip;
        private DetailList appList;
        private Panel panel1;
        private CheckBox cbSelectAll;

        public SPAppDeployment()
        {
            SC_Trace.Write("Start SPAppDeployment");
            InitializeComponent();
            LocalizePanel();
        }

        /// <summary>
        /// Returning false keeps the wizard on this panel. It fails when nothing is ticked, when an
        /// interactive install fails, or when a ticked web application does not report Installed
        /// afterwards.
        /// </summary>
        public override bool FinishPanel()
        {
            int count = 0;
            var urlList = new List<string>();

            for (var i = 0; i < appList.Rows.Count; i++)
            {
                // Column 0 holds the tick as a boxed bool, which AddWebApp sets on every row it
                // adds.
                if (!(bool) appList[0, i].Value) continue;

                var app = _apps[i];
                count++;
                // Each entry gets InstallState Will_Install, and InstallSPApp selects entries by
                // that attribute, so the enum name and the XPath text must match.
                Config.AddToXmlVariable("[SP_WEBAPPS]", new[]
                {
                    "WebAppURL|" + app.WebApplicationUrl,
                    "InstallState|" + InstallState.Will_Install,
                    "CatalogUrl|" + app.AppCatalogSiteUrl
                });

                urlList.Add(app.WebApplicationUrl);
            }
            if (count == 0)
            {
                Global.MsgBox(ParentForm, "Select one or more web applications to continue.");
                return false;
            }

            // Install failure blocks the panel only in interactive runs. When command-line
            // arguments are present, the code carries on to the silent-XML or verification branch.
            if (!InstallSPApp() && Global.ScenarioHandler.AppArgs == null)
            {
                Global.MsgBox(ParentForm, "One or more app deployment processes could not complete successfully, reloading catalog information");
                K2Application.ClearCache();
                return false;
            }

            // When generating the silent XML, the trace log is copied to SetupDir\Log and the
            // application exits without verifying installs.
            if (Global.ScenarioHandler.AppArgs != null && Global.ScenarioHandler.AppArgs.Command == CommandSwitch.GenerateSilentXML)
            {
                SC_Trace.CopyLog(Path.Combine(Global.ProductConfig.SetupDir, "Log"));
                Application.Exit();
            }
            else 
            {
                // The catalog is read again after the cache is cleared, so the states checked
                // below come from after deployment.
                K2Application.ClearCache();

                var deploymentFailed = new List<string>();
                foreach (var webApp in K2Application.CompatibleWebApplications)
                {
                    // Only URLs ticked on this page are checked. For example, a ticked app still
                    // in the NotInstalled state is added to deploymentFailed, while unticked apps
                    // are ignored whatever their state.
                    if (!urlList.Contains(webApp.WebApplicationUrl) || webApp.K2AppInstallState == InstallState.Installed) continue;
                    deploymentFailed.Add(webApp.WebApplicationUrl);
                    SC_Trace.Write("App not installed: {0}", webApp.WebApplicationUrl);
                }

                Global_Setup.StopBusy(ParentForm, 0);
                if (deploymentFailed.Count > 0)
                {
                    Global.MsgBox(ParentForm, "One or more app deployment processes could not complete successfully");

                    return false;
                }

                // Run SP health check if requested
                if (Global.ConfigVariables.ContainsKey("RUNCSPONFIGANALYSIS") && Global.ConfigVariables["RUNCSPONFIGANALYSIS"].Equals(true.ToString()))
                    RunHealthCheck(true, urlList);
            }

            return true;
        }

        /// <summary>
        /// A pre-deploy health check with an empty URL list may run first. Then the columns, rows
        /// and _apps are all rebuilt from scratch, so reactivating the panel never leaves stale
        /// rows.
        /// </summary>
        public override void ActivatePanel()
        {
            Global_Setup.StopBusy(ParentForm, 0);
            
            if (Global.ConfigVariables.ContainsKey("RUNCSPONFIGANALYSIS") && Global.ConfigVariables["RUNCSPONFIGANALYSIS"] == true.ToString())
                RunHealthCheck(false, new List<string>());
            
            base.ActivatePanel();

            K2Application.ClearCache();

            Global_Setup.ShowBusy(ParentForm, "Loading Sites", "Retrieving SharePoint 2013 App Catalogs", true, 0);

            _apps.Clear();

            appList.Rows.Clear();
            appList.Columns.Clear();
            // Column order matters: column 0 is the checkbox column that FinishPanel,
            // InstallSPApp, CheckboxTick and select-all all index directly.
            appList.Columns.AddRange(new DataGridViewColumn[]
            {
                DetailList.CreateColumn("Select", DetailList.DataGridViewColumnTypes.CheckBox, 45, false, false, false),
                DetailList.CreateColumn("Name", DetailList.DataGridViewColumnTypes.Text, 225, false, false, false),
                DetailList.CreateColumn("URL", DetailList.DataGridViewColumnTypes.Text, 175, false, false, false),
                DetailList.CreateLastColumn("Port", DetailList.DataGridViewColumnTypes.Text, 40)
            });

            var count = 0;
            // An exception while enumerating stops the load, but rows that were already added stay
            // and are counted.
            try
            {
                foreach (var app in K2Application.CompatibleWebApplications)
                {
                    AddWebApp(app);
                    count++;
                }
            }
            catch (Exception e)
            {
                SC_Trace.Write("Could not load web applications: {0}", e);
            }

            // count counts AddWebApp calls, even ones that logged an error. When it is zero, the
            // user is told and Next is disabled.
            if (count != 0)
                return;

            Global.MsgBox(ParentForm, "No SharePoint web applications with application catalogs could be found for this server.");
            K2Application.ClearCache();

            ((Main) ParentForm).btnNext.Enabled = false;
        }

        protected sealed override void LocalizePanel()
        {
            lblHeading.Text = Global.GetString("SPAPPDEPLOYMENT_HEADING");
            appList.HideStandardReadonlyPopupMessage = true;
        }

        /// <summary>
        /// Builds one grid row: a checkbox and three labels embedded in columns 0 to 3. Rows
        /// without catalog access are greyed and locked, and the tick is preset from the install
        /// state. Any exception is logged and the application is skipped.
        /// </summary>
        private void AddWebApp(CompatibleWebApplication webApp)
        {
            try
            {
                SC_Trace.Write("Add web app to list: {0}", webApp.WebApplicationUrl);
                var name = new Label
                {
                    Text = webApp.WebApplicationName,
                    Width = 200,
                    Height = 20,
                    TextAlign = ContentAlignment.MiddleLeft
                };
                var url = new Label
                {
                    Text = webApp.WebApplicationUrl,
                    Width = 130,
                    Height = 20,
                    TextAlign = ContentAlignment.MiddleLeft
                };
                var port = new Label
                {
                    Text = new Uri(webApp.WebApplicationUrl).Port.ToString(CultureInfo.InvariantCulture),
                    Width = 100,
                    Height = 20,
                    TextAlign = ContentAlignment.MiddleLeft
                };
                CheckBox cbInstall = new CheckBox()
                {
                    TextAlign = ContentAlignment.MiddleCenter
                };
                Label lblInstall = new Label()
                {
                    TextAlign = ContentAlignment.MiddleCenter,
                };
                lblInstall.Text = String.Empty;

                DataGridViewRow dgv_row = new DataGridViewRow()
                {
                    Height = 35
                };

                dgv_row.CreateCells(appList);
                // This index keys _apps and positions every embedded control in the row.
                int rowIndex = appList.Rows.Add(dgv_row);
                bool rowEnabled = webApp.HasAppCatalogAccess;
                // Only the checkbox is wired to CheckboxTick, so ticking a row recomputes the
                // select-all box. rowEnabled follows catalog access.
                appList.AddEmbeddedControl(cbInstall, 0, rowIndex, 0, lblInstall, new DetailList.LinkCellClickHandler(CheckboxTick), true, rowEnabled);
                appList.AddEmbeddedControl(name, 1, rowIndex, 0, name, null, true, rowEnabled);
                appList.AddEmbeddedControl(url, 2, rowIndex, 0, url, null, true, rowEnabled);
                appList.AddEmbeddedControl(port, 3, rowIndex, 0, port, null, true, rowEnabled);

                // Rows 0, 2, 4 and so on get the same tint as the select-all panel background.
                if ((rowIndex % 2) == 0)
                {
                    foreach (DataGridViewCell cell in appList.Rows[rowIndex].Cells)
                    {
                        cell.Style.BackColor = Color.FromArgb(232, 239, 229);
                    }
                }

                if (!webApp.HasAppCatalogAccess)
                {
                    // A read-only checkbox cell is skipped by select-all, so rows without catalog
                    // access cannot be ticked in bulk.
                    appList.Rows[rowIndex].Cells[0].ReadOnly = true;
                    foreach (DataGridViewCell cell in appList.Rows[rowIndex].Cells)
                    {
                        cell.Style.ForeColor = Color.Gray;
                        cell.ToolTipText = "The user does not have sufficient rights to access the site's app catalog.";
                    }
                }

                // Already-installed apps start ticked. Unless the user unticks them, FinishPanel
                // records them as Will_Install again.
                appList.Rows[rowIndex].Cells[0].Value = webApp.K2AppInstallState == InstallState.Installed;

                _apps.Add(rowIndex, webApp);
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not add app: {0}", ex);
            }
        }

        /// <summary>
        /// Ticks select-all only when every row's column 0 value is true. The row and column
        /// arguments are not used. Values that fail to unbox, such as null, are swallowed and do
        /// not affect the result. With zero rows the result stays true.
        /// </summary>
        private void CheckboxTick(int rowIndex, int columnIndex)
        {
            var isAllChecked = true;

            //disable select all if any checkbox is not ticked
            for (var i = 0; i < appList.Rows.Count; i++)
            {
                try
                {
                    isAllChecked &= (bool)appList[0, i].Value;
                }
                catch { }
            }

            cbSelectAll.Checked = isAllChecked;
        }

        /// <summary>
        /// Returns false only when an install for one web application throws. Other paths,
        /// including an outer exception or an empty variable, reset IIS and return true.
        /// </summary>
        private bool InstallSPApp()
        {
            try
            {
                SC_Trace.Write("Start install SP App");
                var sites = Config.GetVariable("[SP_WEBAPPS]");
                if (!String.IsNullOrEmpty(sites))
                {
                    var siteXml = new System.Xml.XmlDocument();
                    siteXml.LoadXml(sites);
                    // The script folder sits under the current working directory and depends on
                    // whether the product is the online app.
                    var customCodeDirectory = Path.Combine(Environment.CurrentDirectory, Global.ProductConfig.OnlineApp ? "SharePoint Online" : "SharePoint On-premises");
                    SC_Trace.Write("App Path: {0}", customCodeDirectory);
                    // Only entries marked Will_Install for rows ticked now are acted on, once
                    // per web application.
                    var nodes = siteXml.SelectNodes("//Property[@InstallState='Will_Install']");
                    // Gathered from the grid now, so entries left in [SP_WEBAPPS] for rows that
                    // are no longer ticked are ignored.
                    var ticked = new List<string>();
                    for (var i = 0; i < appList.Rows.Count; i++)
                        if ((bool) appList[0, i].Value) ticked.Add(_apps[i].WebApplicationUrl);

                    var strMessage = Global.ScenarioHandler.AppArgs != null &&
                                      Global.ScenarioHandler.AppArgs.Command == CommandSwitch.GenerateSilentXML
                                         ? "Generating script"
                                         : "Deploying App";
                    // The plural wording depends on the count of Will_Install nodes, which can
                    // include entries that are skipped below.
                    if (nodes.Count > 1)
                    {
                        Global_Setup.ShowBusy(ParentForm, strMessage + "s", strMessage + "s",
                            true, 0);
                    }
                    else
                    {
                        Global_Setup.ShowBusy(ParentForm, strMessage, strMessage, true, 0);
                    }

                    foreach (System.Xml.XmlNode node in nodes)
                    {
                        // Remove returns false for URLs that are not ticked or have already been
                        // handled. If the variable holds two Will_Install entries for one URL, the
                        // first runs and the second is skipped.
                        if (!ticked.Remove(node.Attributes["WebAppURL"].Value)) continue;
                        try
                        {
                            SC_Trace.Write("Running install for: {0}",node.InnerXml);
                            var url = node.Attributes["WebAppURL"].Value;


                            // Grab login name
                            var accountName = Config.GetVariable("[USERSNAME]");
                            if (String.IsNullOrEmpty(accountName))
                                accountName = Environment.UserDomainName + "\\" + Environment.UserName;
                            // The high-trust app name is passed into the S2S script generated
                            // next.
                            var hTAppName = SharePoint.GetHighTrustAppName();

                            // Generate S2S script (overwrite any cached ones)
                            K2Application.GenerateS2SScript(node.Attributes["CatalogUrl"].Value, Config.GetVariable("[METADATADOC_URL]"), Global.ProductConfig.AppId, hTAppName, Config.GetVariable("[WEBSERVICE_URL]"));

                            // Generate Install app script (overwrite any cached ones)
                            K2Application.GenerateInstallAppScript(node.Attributes["CatalogUrl"].Value, customCodeDirectory, Global.ProductConfig.AppName, Global.ProductConfig.AppTitle);

                            // only run deployment if its not to generate a silent file
                            if (Global.GeneratingSilentFile)
                            {
                                // When writing a silent file, the scripts for this catalog are
                                // combined into the silent config file and not executed.
                                K2Application.CreateCombinedScript(node.Attributes["CatalogUrl"].Value, Global.ProductConfig.SilentConfigFilePath);
                            }
                            else
                            {
                                // Set up the S2S 
                                K2Application.SetupS2S();

                                // Run the install app script
                                K2Application.InstallApp();
                            }
                        }
                        catch (Exception e)
                        {
                            // The first failing web application ends the loop. Later ticked ones
                            // are not attempted, and the IIS reset below is skipped.
                            SC_Trace.Write("Exception: {0}", e);
                            Global.MsgBox(ParentForm, "Could not install app to " + node.Attributes["WebAppURL"].Value);
                            return false;
                        }                        
                    }
                }
                else
                {
                    SC_Trace.Write("No sites selected for actions");
                }
            }
            catch (Exception ex)
            {
                // For example, malformed [SP_WEBAPPS] XML fails in LoadXml and lands here. The
                // message is shown, but control still falls through to the reset and true.
                Global.MsgBox(ParentForm, "Could not install app: " + ex);
            }
            // this resets the IIS so that the SP lib cache is flushed
            IISController.IISReset();
            // Every path except the per-application failure return reaches the IIS reset.
            return true;
        }

        /// <summary>
        /// Opens SPConfigCheck modally with the post-deploy flag and the target URLs. The main form
        /// is hidden while the dialog is open and shown again afterwards.
        /// </summary>
        private void RunHealthCheck(bool postDeploy, List<string> targetUrls)
        {
            SC_Trace.Write("Start Health Check IsPostDeploy: {0}",postDeploy);
            // The dialog's Top is taken from this panel's Top.
            SPConfigCheck analyzer = new SPConfigCheck(postDeploy, targetUrls) { Top = Top };
            analyzer.Left = analyzer.Left;
            // The panel is deactivated before the main form is hidden and the dialog takes over.
            PanelDeActivate();
            ((Main)ParentForm).Hide();
            analyzer.ShowDialog();
            ((Main)ParentForm).Show();
            analyzer.Close();
            SC_Trace.Write("End Health Check IsPostDeploy: {0}", postDeploy);
        }

        /// <summary>
        /// Applies the select-all box's current Checked value to every row's tick, except read-only
        /// rows, which are the ones without catalog access.
        /// </summary>
        private void cbSelectAll_MouseClick(object sender, MouseEventArgs e)
        {
            bool selectAll = cbSelectAll.Checked;

            for (var i = 0; i < appList.Rows.Count; i++)
			{
			    if (appList[0, i].ReadOnly) continue;
			    appList[0, i].Value = selectAll;
			}

            cbSelectAll.Checked = selectAll;
            // The grid is refreshed so the embedded checkboxes repaint with the new values.
            appList.Refresh();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.appList = new SourceCode.SetupManager.DetailList();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbSelectAll = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.appList)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(20, 23);
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(22, 319);
            this.lblInfo.MaximumSize = new System.Drawing.Size(520, 51);
            this.lblInfo.MinimumSize = new System.Drawing.Size(500, 51);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            this.lblInfo.Text = "Select the web applications to deploy K2 for SharePoint. If a web application doe" +
    "s not appear, you do not have an App Catalog for it.";
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 250;
            this.toolTip.IsBalloon = true;
            this.toolTip.ReshowDelay = 100;
            this.toolTip.ShowAlways = true;
            // 
            // appList
            // 
            this.appList.AllowUserToAddRows = false;
            this.appList.AllowUserToDeleteRows = false;
            this.appList.AllowUserToResizeRows = false;
            this.appList.BackgroundColor = System.Drawing.Color.White;
            this.appList.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.appList.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.appList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.appList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.appList.Location = new System.Drawing.Point(25, 90);
            this.appList.Name = "appList";
            this.appList.RowHeadersVisible = false;
            this.appList.RowTemplate.Height = 20;
            this.appList.Size = new System.Drawing.Size(507, 226);
            this.appList.StandardTab = true;
            this.appList.TabIndex = 14;
            this.appList.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.panel1.Controls.Add(this.cbSelectAll);
            this.panel1.Location = new System.Drawing.Point(25, 52);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(507, 32);
            this.panel1.TabIndex = 15;
            // 
            // cbSelectAll
            // 
            this.cbSelectAll.AutoSize = true;
            this.cbSelectAll.Location = new System.Drawing.Point(7, 8);
            this.cbSelectAll.Name = "cbSelectAll";
            this.cbSelectAll.Size = new System.Drawing.Size(79, 17);
            this.cbSelectAll.TabIndex = 0;
            this.cbSelectAll.Text = "Select All";
            this.cbSelectAll.UseVisualStyleBackColor = true;
            this.cbSelectAll.MouseClick += new System.Windows.Forms.MouseEventHandler(this.cbSelectAll_MouseClick);
            // 
            // SPAppDeployment
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.appList);
            this.Name = "SPAppDeployment";
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.appList, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.appList)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Disposing the components container also disposes the tooltip created with it. Then the
        /// base panel is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
    }
}    
