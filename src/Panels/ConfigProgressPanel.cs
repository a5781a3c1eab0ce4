/*
 * Runs the configuration step of the setup wizard: a grid of components with status icons, a total
 * and a component progress bar, and a status line, all driven by events from a
 * ConfigurationWorker. The constructor builds the controls and wires the worker, Load localizes
 * the panel and builds the grid columns, and ActivatePanel locks navigation and starts the work.
 * Handlers that touch the grid, the status text or the message box check InvokeRequired and
 * re-call themselves through Invoke. When the worker finishes, both bars are filled and Next
 * either shows the ConfigCheck dialog or moves the main form to the following panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using SourceCode.Configuration.Authoring;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;


namespace SourceCode.SetupManager.Panels
{
    public partial class ConfigProgressPanel : ContentBasePanel
    {

        #region Private Members
        /// <summary>
        /// Created once in the constructor; its events feed every progress update shown here, and
        /// ActivatePanel calls DoWork on it.
        /// </summary>
        ConfigurationWorker _worker = null;
        /// <summary>
        /// Set in LocalizePanel and applied to the grid in prepareListView, so localization has to
        /// run before the columns are built, as ProgressPanel_Load does.
        /// </summary>
        Font fnt;
        /// <summary>
        /// Built from the same localized face and size as fnt in LocalizePanel.
        /// </summary>
        Font itemfnt;
        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces the total bar's range and value in one call; Refresh repaints at once, so the
        /// change shows even while the UI thread is busy.
        /// </summary>
        private void updateTotalProgress(int iMin, int iMax, int iCurrent)
        {
                TotalProgress.PositionMax = iMax;
                TotalProgress.PositionMin = iMin;
                TotalProgress.Position = iCurrent;
                TotalProgress.Refresh();
        }
        
        /// <summary>
        /// Same as the range overload, and also puts the message in the status label, repainting
        /// both controls.
        /// </summary>
        private void updateTotalProgress(int iMin, int iMax, int iCurrent, string sProgressMessage)
        {
                updateTotalProgress(iMin, iMax, iCurrent);
                lblComponentInfo.Text = sProgressMessage;
                TotalProgress.Refresh();
                lblComponentInfo.Refresh();            
        }

        /// <summary>
        /// Moves the total bar one step forward and shows the message in the status label.
        /// </summary>
        private void updateTotalProgress(string sProgressMessage)
        {
                updateTotalProgress();
                lblComponentInfo.Text = sProgressMessage;
                lblComponentInfo.Refresh();
        }
        
        /// <summary>
        /// Adds one to the current position; the caller must already have set a range large enough
        /// to hold the extra step.
        /// </summary>
        private void updateTotalProgress()
        {
                TotalProgress.Position = TotalProgress.Position +1;
                TotalProgress.Refresh();
        }

        /// <summary>
        /// Component-bar counterpart of the range overload above, with an immediate repaint.
        /// </summary>
        private void updateComponentProgress(int iMin, int iMax, int iCurrent)
        {

            ComponentProgress.PositionMax = iMax;
            ComponentProgress.PositionMin = iMin;
            ComponentProgress.Position = iCurrent;
            ComponentProgress.Refresh();
            
        }

        /// <summary>
        /// Sets the component bar's range and value, then shows the message in the status label.
        /// </summary>
        private void updateComponentProgress(int iMin, int iMax, int iCurrent, string sProgressMessage)
        {
            updateComponentProgress(iMin, iMax, iCurrent);
            lblComponentInfo.Text = sProgressMessage;
            ComponentProgress.Refresh();
            lblComponentInfo.Refresh();
            
        }
        
        /// <summary>
        /// Moves the component bar one step and replaces the status text.
        /// </summary>
        private void updateComponentProgress(string sProgressMessage)
        {
            updateComponentProgress();
            lblComponentInfo.Text = sProgressMessage;
            lblComponentInfo.Refresh();
            
        }

        /// <summary>
        /// Adds one to the component bar's position and repaints it.
        /// </summary>
        private void updateComponentProgress()
        {
            ComponentProgress.Position = ComponentProgress.Position + 1;
            ComponentProgress.Refresh();
           
        }
        #endregion

        #region Constructors and Destructor
        /// <summary>
        /// Controls are created before the worker is wired, so every handler finds its control
        /// fields already set.
        /// </summary>
        public ConfigProgressPanel() : base()
        {
            InitializeComponent();
            initializeWorker();
        }
        #endregion

        #region Misc

        /// <summary>
        /// Called from LocalizePanel; if the total bar field is empty it builds one in code, with
        /// its own colors, size and position, and adds it to the panel.
        /// </summary>
        private void EnsureProgressBars()
        {
            if (this.TotalProgress == null)
            {
                TotalProgress = new XpProgressBar();
                TotalProgress.ColorBackGround = Color.White;
                TotalProgress.ColorBarBorder = Color.FromArgb(100, 170, 100);
                TotalProgress.ColorBarCenter = Color.DarkGreen;
                TotalProgress.ColorText = Color.Black;
                TotalProgress.Location = new System.Drawing.Point(136, 288);
                TotalProgress.Margin = new System.Windows.Forms.Padding(0);
                TotalProgress.Name = "TotalProgress";
                TotalProgress.Position = 0;
                TotalProgress.PositionMax = 100;
                TotalProgress.PositionMin = 0;
                TotalProgress.ShadowColor = System.Drawing.Color.Black;
                TotalProgress.ShadowX = 0;
                TotalProgress.ShadowY = 0;
                TotalProgress.Size = new System.Drawing.Size(390, 19);
                TotalProgress.SteepDistance = 0;
                TotalProgress.SteepWidth = 1;
                TotalProgress.TabIndex = 38;

                this.Controls.Add(this.TotalProgress);
                // Index 0 puts the bar at the front of the z-order, so it draws above the other
                // children.
                this.Controls.SetChildIndex(this.TotalProgress, 0);
            }

            if (this.ComponentProgress == null)
            {
                ComponentProgress.ColorBackGround = Color.White;
                ComponentProgress.ColorBarBorder = Color.FromArgb(100, 170, 100);
                ComponentProgress.ColorBarCenter = Color.DarkGreen;
                ComponentProgress.ColorText = Color.Black;
                ComponentProgress.Location = new System.Drawing.Point(136, 264);
                ComponentProgress.Margin = new System.Windows.Forms.Padding(0);
                ComponentProgress.Name = "ComponentProgress";
                ComponentProgress.Position = 0;
                ComponentProgress.PositionMax = 100;
                ComponentProgress.PositionMin = 0;
                ComponentProgress.ShadowColor = System.Drawing.Color.Black;
                ComponentProgress.ShadowX = 0;
                ComponentProgress.ShadowY = 0;
                ComponentProgress.Size = new System.Drawing.Size(390, 19);
                ComponentProgress.SteepDistance = 0;
                ComponentProgress.SteepWidth = 1;
                ComponentProgress.TabIndex = 37;

                this.Controls.Add(this.ComponentProgress);
                this.Controls.SetChildIndex(this.ComponentProgress, 0);
            }
        }
        #endregion

        #region Worker Methods

        /// <summary>
        /// The worker receives the scenario's execution path; each of the eight events gets its own
        /// handler below.
        /// </summary>
        private void initializeWorker()
        {
            _worker = new ConfigurationWorker(Global.ScenarioHandler.ExecutionPath);
            _worker.ComponentProcessingStarted += new ConfigComponentEventHandler(_worker_ComponentProcessingStarted);
            _worker.ComponentProcessingFinished += new ConfigComponentEventHandler(_worker_ComponentProcessingFinished);
            _worker.AddComponentEvent += new AddComponentEventHandler(_worker_AddComponentEvent);
            _worker.WorkerProcessFinishedEvent += new WorkerProcessFinishedEventHandler(_worker_WorkerProcessFinishedEvent); 
            _worker.UpdateComponentProgressEvent += new UpdateComponentProgressEventHandler(_worker_UpdateComponentProgressEvent); 
            _worker.TotalProgressSetEvent += new ProgressSetEventHandler(_worker_TotalProgressSetEvent);
            _worker.TotalProgressUpdateEvent += new ProgressUpdateEventHandler(_worker_TotalProgressUpdateEvent);
            _worker.ProgressMessageUpdateEvent += new ProgressMessageUpdateEventHandler(_worker_ProgressMessageUpdateEvent);

            // Gives the worker a callback it can use to make the panel show a message box.
            _worker.RunningProcsDelegate = new RunningProcsDelegate(showMessageBox);
        }

        /// <summary>
        /// Control.Invoke is synchronous, so a worker thread calling this waits until the user has
        /// dismissed the box; the text is the localized warning, a space, then the message passed
        /// in.
        /// </summary>
        private void showMessageBox(string sProcessMessage)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new RunningProcsDelegate(showMessageBox), new object[] { sProcessMessage });
            }
            else
            {
                Global.MsgBox(this.ParentForm, Global.Language.GetVariable("CONFIG_SERVICERUNNING_HEADING"), Global.Language.GetVariable("CONFIG_SERVICERUNNING") + " " + sProcessMessage, MessageBoxButtons.OK);
            }
        }
        
        /// <summary>
        /// ShowInfo does the thread marshalling, so this handler can be raised from any thread.
        /// </summary>
        private void _worker_ProgressMessageUpdateEvent(string message)
        {
            ShowInfo(message);
        }

        /// <summary>
        /// Adds the worker's increment to the current total; for example, position 3 with increment
        /// 2 becomes 5.
        /// </summary>
        private void _worker_TotalProgressUpdateEvent(ProgressUpdateEventHandlerArgs args)
        {
                TotalProgress.Position += args.Increment;
        }

        /// <summary>
        /// _worker_TotalProgressSetEvent
        /// </summary>
        /// <param name="max"></param>
        private void _worker_TotalProgressSetEvent(int max)
        {
            // The range is one step longer than the count announced: for max 4 the range is 0 to
            // 5, so four single-step updates reach 4 of 5, and the bar is only full once the
            // finish handler sets Position to PositionMax.
            TotalProgress.PositionMin = 0;
            TotalProgress.PositionMax = max + 1;
            TotalProgress.Position = 0;
        }

        /// <summary>
        /// _worker_UpdateComponentProgressEvent
        /// </summary>
        /// <param name="iProg"></param>
        /// <param name="iTotal"></param>
        /// <param name="iTick"></param>
        private void _worker_UpdateComponentProgressEvent(int iProg, int iTotal, int iTick)
        {
            // Forwards the worker's three values unchanged to the public UpdateProg.
            UpdateProg(iProg, iTotal, iTick);
        }

        /// <summary>
        /// Worker Method: when the install is finished
        /// </summary>
        private void _worker_WorkerProcessFinishedEvent()
        {
            // Both bars are forced to full whatever the counted steps reached.
            TotalProgress.Position = TotalProgress.PositionMax;
            ComponentProgress.Position = ComponentProgress.PositionMax;

            // Let the user see things for a moment
            System.Threading.Thread.Sleep(500);

            // Next marshals itself onto the UI thread, so this handler can run on the thread that
            // raised the event; the half-second sleep happens on that same thread before the panel
            // moves on.
            Next();
            return;
        }

        /// <summary>
        /// Adds a grid row for a component announced by the worker; only the branch that calls
        /// AddLine directly repaints the grid.
        /// </summary>
        private void _worker_AddComponentEvent(string sName, string sValue, int iRef)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new AddComponentEventHandler(AddLine), new object[] { sName, sValue, iRef });
            }
            else
            {
                AddLine(sName, sValue, iRef);
                lstInfo.Refresh();
            }
            return;

        }

        /// <summary>
        /// args.Index must be the index of an existing grid row; the Started, Successful and
        /// HasError flags pick the icon in UpdateListView.
        /// </summary>
        private void _worker_ComponentProcessingStarted(ConfigComponentEventHandlerArgs args)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateListViewDelegate(UpdateListView), new object[] { args.Index, args.Action, args.Started, args.Successful, args.HasWarning, args.HasError});
            }
            else
            {
                UpdateListView(args.Index, args.Action, args.Started, args.Successful, args.HasWarning, args.HasError);
            }
        }

        /// <summary>
        /// Same handling as ComponentProcessingStarted; the flags in args decide which icon the row
        /// gets.
        /// </summary>
        private void _worker_ComponentProcessingFinished(ConfigComponentEventHandlerArgs args)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateListViewDelegate(UpdateListView), new object[] { args.Index, args.Action, args.Started, args.Successful, args.HasWarning, args.HasError});
            }
            else
            {
                UpdateListView(args.Index, args.Action, args.Started, args.Successful, args.HasWarning, args.HasError);
            }
        }

        /// <summary>
        /// A negative iProg resets the bar to the range 0..iTotal at position 0; otherwise iTick is
        /// taken as an absolute position, capped at the maximum, and iTotal is not used.
        /// </summary>
        public void UpdateProg(int iProg, int iTotal, int iTick)
        {
            if (iProg < 0)
            {
                this.ComponentProgress.PositionMin = 0;
                this.ComponentProgress.PositionMax = iTotal;
                this.ComponentProgress.Position = 0;
            }
            else
            {
                // Example: with PositionMax 10, a tick of 7 sets position 7 and a tick of 12 is
                // capped to 10.
                if (iTick <= this.ComponentProgress.PositionMax)
                {
                    this.ComponentProgress.Position = iTick;
                }
                else
                {
                    this.ComponentProgress.Position = this.ComponentProgress.PositionMax;
                }
            }
            
        }
        
        /// <summary>
        /// Puts a worker message, trimmed, into the status label, marshalling through the label's
        /// own Invoke when called from another thread.
        /// </summary>
        public void ShowInfo(string message)
        {
        	// This runs before the thread check, so a message arriving off the UI thread is traced
        	// here and again by the marshalled call.
        	SC_Trace.Write("Update progress: {0}", message);
        	
            if (this.lblComponentInfo.InvokeRequired)
            {
            	this.lblComponentInfo.Invoke(new UpdateMsgDelegate(ShowInfo), new object[] { message });
            }
            else
			{
	            this.lblComponentInfo.Text = message.Trim();
	            this.lblComponent.Refresh();
			}
        }

        /// <summary>
        /// Builds only the columns; rows are added later, through AddLine.
        /// </summary>
        private void buildListView()
        {
        	prepareListView();
        }

        /// <summary>
        /// Clears and recreates the three columns: a fixed 20-pixel image column, a 289-pixel name
        /// column and a stretched status column, with headers from the localized strings. Cell
        /// indexes 0, 1 and 2 used by AddLine and UpdateListView depend on this order.
        /// </summary>
        private void prepareListView()
        {
            lstInfo.Columns.Clear();
            lstInfo.Font = fnt;
            
        	// Image= 0,
        	
        	// No resize
        	
            System.Windows.Forms.DataGridViewColumn imgColumn = DetailList.CreateFixedWidthColumn(string.Empty, DetailList.DataGridViewColumnTypes.Image, 20);
        	
            DataGridViewColumn compColumn = DetailList.CreateColumn(Global.GetString("PROGRESS_COL_NAME"), DetailList.DataGridViewColumnTypes.Text, 289, false, false, false);
            
            // Text = 1,
        	// Stretch last column
            DataGridViewColumn stripsColumn = DetailList.CreateLastColumn(Global.GetString("PROGRESS_COL_STATUS"), DetailList.DataGridViewColumnTypes.Text, 180);
            
            lstInfo.Columns.AddRange(imgColumn, compColumn, stripsColumn);
        }
        
        
        /// <summary>
        /// Walks Global.aconfigs, where each entry holds a string array of product details at index
        /// 0 and another list at index 1. For each component that is installed, listed in
        /// aSmartConfigure, able to install and selected, it adds a waiting row and loads that
        /// component's configuration assemblies.
        /// </summary>
        private void populateListView()
        {
            ArrayList aTmpConfig = new ArrayList();
            lstInfo.Rows.Clear();
            List<ConfigureBase> aAssemblyConfig;

            int iComponentCount = 0;
            for (int i = 0; i < Global.aconfigs.Count; i++)
            {
                ArrayList atmpArray = (ArrayList)Global.aconfigs[i];
                ArrayList aTmpInfo = (ArrayList)atmpArray[1];
                string[] aInfo = (string[])atmpArray[0];

                // Field 2 names the product row and field 5 is the key used for the component
                // lookups and the smart-configure list.
                if (InstallChecker.IsProductInstalled(aInfo[2].ToString(), aInfo[1].ToString()))
                {
                    if (Global.aSmartConfigure.Contains(aInfo[5]))
                    {
                        if (Global.ProductConfig.GetComponent(aInfo[5]).CanInstall)
                        {
                            // The install directory variable is set before any assembly is loaded
                            // for the component.
                            Config.SetVariable("[INSTALLDIR]", Global.ProductConfig.InstallDir);
                            // aSelectedItems is indexed by the count of installable components,
                            // not by the aconfigs index, and a component past its end is skipped.
                            if (Global.aSelectedItems.Count > iComponentCount)
                            {
                                ArrayList aSpecific = (ArrayList)Global.aSelectedItems[iComponentCount];
                                if ((bool)aSpecific[0] && Global.ProductConfig.GetComponent(aInfo[5]).ComponentSelected && Global.ProductConfig.GetComponent(aInfo[5]).ComponentInstalled)
                                {
                                    // The row is added before loading, with iRef set to the
                                    // component's index in aconfigs.
                                    AddLine(aInfo[2], Global.GetString("PROGRESS_WAITING_TO_CONFIGURE"), i);

                                    aAssemblyConfig = new List<ConfigureBase>();

                                    ArrayList AssemblyArray = Global.aComponentAssemblies(aInfo[3]);

                                    for (int k = 0; k < AssemblyArray.Count; k++)
                                    {
                                        string[] aAssemblyInfo = (string[])AssemblyArray[k];

                                        // The first attempt passes the third assembly field as it
                                        // stands, for example "Foo.Bar, Culture=neutral".
                                        ConfigureComponents components = new ConfigureComponents(  aAssemblyInfo[0],
                                                                                                    aAssemblyInfo[1],
                                                                                                    aAssemblyInfo[2],
                                                                                                    aInfo[5]);

                                        if (components.Instance != null && components.Instance is ConfigureBase)
                                        {
                                            aAssemblyConfig.Add(components.Instance as ConfigureBase);
                                            aTmpConfig.Add(aAssemblyConfig);
                                            SourceCodeLog.LogMsg("Assemblies", "Assembly " + aAssemblyInfo[2] + " loaded", SourceCodeLog.MSG_ID.LOG_MESSAGE);
                                        }
                                        else
                                        {
                                            // Fallback: the text before the first comma, plus
                                            // ".dll", in the directory of the configuration
                                            // application; the example above becomes Foo.Bar.dll
                                            // there.
                                            string componentAssemblyLocation = System.IO.Path.Combine(Path.GetDirectoryName(Global.ProductConfig.ConfigAppPath), aAssemblyInfo[2].Split(',')[0] + ".dll");
                                            components = new ConfigureComponents(aAssemblyInfo[0],
                                                                                                    aAssemblyInfo[1],
                                                                                                    componentAssemblyLocation,
                                                                                                    aInfo[5]);                                                                                                  

                                            if (components.Instance != null && components.Instance is ConfigureBase)
                                            {
                                                aAssemblyConfig.Add(components.Instance as ConfigureBase);
                                                aTmpConfig.Add(aAssemblyConfig);
                                                SourceCodeLog.LogMsg("Assemblies", "Assembly " + aAssemblyInfo[2] + " loaded", SourceCodeLog.MSG_ID.LOG_MESSAGE);
                                            }
                                            else
                                            {
                                                // A load failure is only logged; the component's row
                                                // stays in the grid.
                                                SourceCodeLog.LogMsg("Assemblies", "Unable to load assembly [ " + aAssemblyInfo[2] + " ]", SourceCodeLog.MSG_ID.LOG_ERROR);
                                            }
                                           
                                        }
                                    }
                                }
                            }
                        // Counted for every installable component, selected or not, so the index
                        // stays in step with aSelectedItems.
                        iComponentCount++;
                        }
                    }
                }
            }
        }

        #endregion

        #region Overidden Methods
        /// <summary>
        /// The font face comes from the localized FONTTYPE string, while each label keeps its size
        /// and style; the help index and topic are set here too.
        /// </summary>
        protected override void LocalizePanel()
        {
            string sFont = Global.GetString("FONTTYPE");
            lblInfo.Font = new Font(sFont, lblInfo.Font.Size, lblInfo.Font.Style);

            lblInfo.Text = Global.GetString("PROGRESS_INFO");
            lblHeading.Font = new Font(sFont, lblHeading.Font.Size, lblHeading.Font.Style);
            lblHeading.Text = Global.GetString("PROGRESS_HEADING");
            lblStatus.Text  = Global.GetString("PROGRESS_STATUS");
            lblComponent.Text = Global.GetString("PROGRESS_COMPONENT_PROGRESS");
            lblOverall.Text = Global.GetString("PROGRESS_TOTAL_PROGRESS");
            _helpIndex = "0715";

            _helpTopic = Global.GetString("PROGRESS_CONFIG_HELP");

            fnt = new Font(sFont, 9.75F);
            itemfnt = new Font(sFont, 9.75F);

            // Runs after the fonts are set, so the list font exists before ProgressPanel_Load
            // builds the columns.
            EnsureProgressBars();
        }



        /// <summary>
        /// Adds one row holding the waiting icon, the name and the status text, then embeds a
        /// picture box and two labels into its three cells; a new font is built from FONTTYPE on
        /// each call.
        /// </summary>
        private void AddLine(string sName, string sValue, int iRef)
        {
            string sFont = Global.GetString("FONTTYPE");

            Font fntCompLink = new Font(sFont, 9.75F);

            DataGridViewRow dgRow = new DataGridViewRow();

            PictureBox pic = new PictureBox(); // 0
            
            Label lblCompName = new Label(); // 1
            Label lblStrips = new Label(); // 2

            lblCompName.Font = fntCompLink;
            lblStrips.Font = fntCompLink;

            lblCompName.Text = sName;
            lblStrips.Text = sValue;
            
            
            Image img = Properties.Resources.waitCircle;
            pic.Image = img;
            

            // CreateCells takes its cell templates from the grid's columns, so prepareListView
            // must already have run; the three values follow the column order.
            dgRow.CreateCells(lstInfo, img, lblCompName.Text, lblStrips.Text);
            dgRow.Height = 18;
            lstInfo.Rows.Add(dgRow);

            // Rows.Count - 1 is the row just added; iRef is passed only when embedding the image
            // cell.
            lstInfo.AddEmbeddedControl(pic, 0, lstInfo.Rows.Count - 1, iRef, lblCompName, null, null, null, false);

            lstInfo.AddEmbeddedControl(lblCompName, 1, lstInfo.Rows.Count - 1, 0, lblCompName, null, null, null, false);
            lstInfo.AddEmbeddedControl(lblStrips, 2, lstInfo.Rows.Count - 1, 0, lblStrips, null, null, null, false);
        }


        #endregion

        #region Form Controls

        /// <summary>
        /// Localization runs first so fnt exists; DoEvents lets pending window messages be handled
        /// before the columns are built.
        /// </summary>
        void ProgressPanel_Load(object sender, EventArgs e)
        {
            LocalizePanel();
            Application.DoEvents();
            buildListView();
            
        }

        /// <summary>
        /// Cancel, back and next are all disabled, through both the flags and the buttons, before
        /// the worker starts.
        /// </summary>
        public override void ActivatePanel()
        {
            ((Main)this.ParentForm).CanCancelApp = false;
            ((Main)this.ParentForm).CanNavigateBack = false;
            ((Main)this.ParentForm).CanNavigateNext = false;
            ((Main)this.ParentForm).btnNext.Enabled = false;
            ((Main)this.ParentForm).btnCancel.Enabled = false;
            ((Main)this.ParentForm).btnBack.Enabled = false;
            base.ActivatePanel();
            _worker.DoWork();

        }



        /// <summary>
        /// Only cancelling is allowed again; the back and next settings made in ActivatePanel are
        /// left as they are.
        /// </summary>
        public override void PanelDeActivate()
        {
            ((Main)this.ParentForm).CanCancelApp = true;
            base.PanelDeActivate();
        }

        /// <summary>
        /// The parameters match UpdateListView, so Invoke can pass the six event values straight
        /// through.
        /// </summary>
        public delegate void UpdateListViewDelegate(int iItem, string sItem, bool bCfg, bool bSuccess, bool bWarning, bool bError);

        private delegate void UpdateMsgDelegate(string message);

        /// <summary>
        /// Icon order: configuring shows the config icon, then success the approve icon, then error
        /// the error icon, and anything else the warning icon; bWarning itself does not change the
        /// choice.
        /// </summary>
        private void UpdateListView(int iItem, string sItem, bool bCfg, bool bSuccess, bool bWarning, bool bError)
        {
            Image img = null;

            if (bCfg)
            {
                img = Properties.Resources.Config16;
            }
            else
            {
                if (bSuccess)
                {
                    img = Properties.Resources.Approvesmall;
                }
                else
                {
                    if (bError)
                    {
                        img = Properties.Resources.Error16;
                    }
                    else
                    {
                        img = Properties.Resources.Warning16;
                    }
                }
            }
            
            // The casts rely on column 0 being the image column and column 2 the status column.
            DataGridViewImageCell imgTmp = (DataGridViewImageCell)lstInfo.Rows[iItem].Cells[0];
            DataGridViewTextBoxCell cellStrips = (DataGridViewTextBoxCell)lstInfo.Rows[iItem].Cells[2];
            
            // Keeps the updated row on screen: for item 7 the grid scrolls so row 3 is the first
            // shown. Items 0 to 3 leave the scroll position as it is.
            if (iItem >= 4)
            {
            	var firstRow = iItem - 4;
            	lstInfo.FirstDisplayedScrollingRowIndex = firstRow;
            }

            // The status text is reset to black on every update.
            cellStrips.Style.ForeColor = System.Drawing.Color.Black;
            cellStrips.Value = sItem;
            imgTmp.Value = img;
            
            lstInfo.Refresh();
        }

        delegate void nextPanelDelegate();
        /// <summary>
        /// Decides where the wizard goes once configuration is done: the ConfigCheck dialog, or
        /// straight to the next panel.
        /// </summary>
        private void Next()
        {
            if (InvokeRequired)
            {
                // Invoke blocks until the UI-thread call returns, and the else branch keeps the
                // body from running twice.
                Invoke(new nextPanelDelegate(Next));
            }

            else
            {
                #region Check For Config problems
                bool bToolShown = false;
                if (!Global.bConfigChekPass)
                {
                    bool bCompInstalled = false;

                    // Stops at the first component that is installed and flagged to show the tool.
                    foreach (SC_Component m_Component in Global.ProductConfig.Components)
                    {
                        if (m_Component.ComponentInstalled && m_Component.ShowTool)
                        {
                            bCompInstalled = true;
                            break;
                        }
                    }


                    if (bCompInstalled)
                    {
                        // The tool is only offered when the database connection check succeeds;
                        // otherwise the wizard just moves on.
                        if (Config.CheckDBConnection())
                        {

                            bToolShown = true;
                            ConfigCheck m_ConfigCheckPanel = new ConfigCheck(false);
                            m_ConfigCheckPanel.Top = this.Top;
                            m_ConfigCheckPanel.Left = m_ConfigCheckPanel.Left;
                            // The main form moves to the following panel while hidden, so it is
                            // already there when the modal dialog closes.
                            PanelDeActivate();
                            ((Main)this.ParentForm).Hide();
                            ((Main)this.ParentForm).JumpToPanel(((Main)this.ParentForm)._activePanelIndex, ((Main)this.ParentForm)._activePanelIndex + 1);
                            // ShowDialog blocks until the dialog closes; the main form is then
                            // shown again at the dialog's position.
                            m_ConfigCheckPanel.ShowDialog();
                            // Set whatever the dialog's outcome, so later calls to Next skip the
                            // tool.
                            Global.bConfigChekPass = true;
                            ((Main)this.ParentForm).Show();
                            ((Main)this.ParentForm).Top = m_ConfigCheckPanel.Top;
                            ((Main)this.ParentForm).Left = m_ConfigCheckPanel.Left;

                        }
                        else
                        {
                        	SC_Trace.Write("Unable to connect to database, skipping tool.");
                        }
                    }
                    else
                    {
                    	SC_Trace.Write("No component flagged to show tool.");
                    }

                }
                else
                {
                	SC_Trace.Write("All config checks passed, skipping analysis tool.");
                }
                #endregion

                // When no tool was shown, the form moves to the next panel and this panel is
                // deactivated.
                if (!bToolShown)
                {
                    ((Main)this.ParentForm).JumpToPanel(((Main)this.ParentForm)._activePanelIndex, ((Main)this.ParentForm)._activePanelIndex + 1);
                    ((Main)this.ParentForm).Show();
                    PanelDeActivate();
                }
            }
        }

        #endregion

    }
}
