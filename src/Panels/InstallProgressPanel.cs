/*
 * Shows the progress of an install, removal, repair or modify run for the chosen components, and
 * drives an InstallerWorker that does the actual work. The constructor builds the controls, sets
 * localized text, creates the grid's three columns and subscribes to the worker's events.
 * ActivatePanel later fills the grid with one row per component to process, locks navigation, and
 * passes the worker the components read back from the row tags. Worker events then update row
 * icons and status text, both progress bars and the status label, moving to the UI thread wherever
 * they check InvokeRequired. When the worker finishes, the bars are filled and the panel either
 * moves on or, after errors outside a removal, asks the user whether to continue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Management;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using SourceCode.Install.Common;
using SourceCode.Install.Package;
using SourceCode.SetupManager.Files;
using SourceCode.SetupManager.Properties;

namespace SourceCode.SetupManager.Panels
{
    public class InstallProgressPanel : ContentBasePanel
    {
        /// <summary>
        /// Used to re-invoke ShowInfo on the UI thread when it is called from another thread.
        /// </summary>
        private delegate void UpdateMsgDelegate(string message);
        /// <summary>
        /// Signature shared by UpdateRowStarted and UpdateRowFinished, so both worker component
        /// events can marshal to the UI thread through one delegate type.
        /// </summary>
        public delegate void UpdateRowDelegate(SC_Component comp, int index, string action, bool successful);
        public delegate void ComponentFailureDelegate();
        /// <summary>
        /// Lets showNextPanel re-invoke itself on the UI thread.
        /// </summary>
        private delegate void nextPanelDelegate();
        /// <summary>
        /// Caption for the main form's Next button. LocalizePanel sets it to the install caption,
        /// each row added by populateListView may overwrite it, and ActivatePanel copies the last
        /// value to the button.
        /// </summary>
        private string btnNextText;
        /// <summary>
        /// Font created in LocalizePanel from the language's FONTTYPE at 9.75 points and used for
        /// the grid and its embedded labels, so it must be set before prepareListView and
        /// populateListView run.
        /// </summary>
        private System.Drawing.Font fnt;
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Created once per panel in initializeWorker with the execution path current at
        /// construction. ActivatePanel starts it.
        /// </summary>
        private InstallerWorker _worker;
        private System.ComponentModel.IContainer components;
        private Label lblComponentInfo;
        private Label lblComponent;
        private DetailList listView1;
        private SourceCode.Install.Windows.Controls.XpProgressBar ComponentProgress;
        private SourceCode.Install.Windows.Controls.XpProgressBar TotalProgress;
        private Label lblStatus;
        private Label lblOverall;

        /// <summary>
        /// Order matters: InitializeComponent creates the labels, grid and bars that LocalizePanel
        /// writes to. LocalizePanel creates fnt, which prepareListView assigns to the grid. The
        /// worker is wired last, after the controls its handlers touch exist.
        /// </summary>
        public InstallProgressPanel()
        {
            this.InitializeComponent();
            this.LocalizePanel();
            this.buildListView();
            this.initializeWorker();
        }
        
        /// <summary>
        /// Subscribes every worker event to a handler on this panel, so all progress, row and
        /// finish notifications arrive here.
        /// </summary>
        private void initializeWorker()
        {            
            this._worker = new InstallerWorker(Global.ScenarioHandler.ExecutionPath);
            this._worker.ComponentProcessingStarted += new ComponentEventHandler(_worker_ComponentProcessingStarted);
            this._worker.ComponentProcessingFinished += new ComponentEventHandler(_worker_ComponentProcessingFinished);
            this._worker.TotalProgressUpdateEvent += new ProgressUpdateEventHandler(_worker_TotalProgressUpdateEvent);
            this._worker.TotalProgressSetEvent += new ProgressSetEventHandler(_worker_TotalProgressSetEvent);
            this._worker.UpdateComponentProgressEvent += new UpdateComponentProgressEventHandler(_worker_UpdateComponentProgressEvent);
            this._worker.ProgressMessageUpdateEvent += new ProgressMessageUpdateEventHandler(_worker_ProgressMessageUpdateEvent);
            this._worker.WorkerProcessFinishedEvent += new WorkerProcessFinishedEventHandler(_worker_WorkerProcessFinishedEvent);
            this._worker.HeaderUpdateEvent += new HeaderUpdateEventHandler(_worker_HeaderUpdateEvent);
            // The worker reports running processes through this callback rather than an event, and
            // showMessageBox marshals itself to the UI thread before showing the dialog.
            this._worker.RunningProcsDelegate = showMessageBox;
        }

        /// <summary>
        /// Replaces the panel heading with text sent by the worker. The check is made on
        /// lblHeading, and when it is needed the call is re-run synchronously through
        /// Control.Invoke.
        /// </summary>
        private void _worker_HeaderUpdateEvent(string message)
        {
            if (this.lblHeading.InvokeRequired)
            {
                this.lblHeading.Invoke(new HeaderUpdateEventHandler(_worker_HeaderUpdateEvent), new object[] { message });
                return;
            }
            this.lblHeading.Text = message;
            this.lblHeading.Refresh();
        }


        /// <summary>
        /// Shows a modal OK box with the localized service-running heading and text, followed by
        /// the process text from the worker, owned by the parent form.
        /// </summary>
        private void showMessageBox(string sProcessMessage)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new RunningProcsDelegate(showMessageBox), new object[] { sProcessMessage });
                return;
            }
            Global.MsgBox(this.ParentForm, Global.Language.GetVariable("CONFIG_SERVICERUNNING_HEADING"), Global.Language.GetVariable("CONFIG_SERVICERUNNING") + " " + sProcessMessage, MessageBoxButtons.OK);            
        }

        /// <summary>
        /// Runs when the worker reports completion. Both bars are given a range ending at 10 with
        /// the position at the top, so they read full whatever range they had before. The
        /// half-second sleep blocks the calling thread before the failure check and prompt run.
        /// </summary>
        private void _worker_WorkerProcessFinishedEvent()
        {
            ComponentProgress.PositionMax = 10;
            TotalProgress.PositionMax = 10;
            ComponentProgress.Position = ComponentProgress.PositionMax;
            TotalProgress.Position = TotalProgress.PositionMax;
            Thread.Sleep(500);
            if (this.InvokeRequired)
            {
                // On a non-UI thread the prompt runs through a synchronous Invoke, so this handler
                // returns only after the user has answered any dialog.
                this.Invoke(new InstallProgressPanel.ComponentFailureDelegate(showComponentFailurePrompt));
                return;
            }
            showComponentFailurePrompt();
        }

        /// <summary>
        /// Always lets the wizard leave this panel; no check is done here.
        /// </summary>
        public override bool FinishPanel()
        {
            return true;
        }

        /// <summary>
        /// Decides what happens after the worker ends. Without errors, or on a removal, the wizard
        /// advances straight away. Otherwise a Yes/No box asks whether to continue: Yes advances,
        /// and No stays here with Next and Cancel re-enabled and an error explanation in lblInfo.
        /// </summary>
        private void showComponentFailurePrompt()
        {
            // Global_Setup.bErrors is read here and not set in this class. A Remove run never
            // shows the prompt, even with errors.
            if (Global_Setup.bErrors && Global.ScenarioHandler.ExecutionPath != ExecutionPaths.Remove)
            {
                
                // The localized warning is a format string, and its placeholder gets two line
                // breaks.
                DialogResult _dgCancel = Global.MsgBox(this.ParentForm, string.Empty, string.Format(Global.Language.GetVariable("PROGRESS_INSTALL_ERROR_WARNING"), Environment.NewLine + Environment.NewLine), MessageBoxButtons.YesNo);
                if (_dgCancel == DialogResult.Yes)
                {
                    //continue to Finish Panel
                    showNextPanel();
                }
                else
                {

                    ((Main)this.ParentForm).CanNavigateNext = true;
                    ((Main)this.ParentForm).btnNext.ForeColor = System.Drawing.Color.White;
                    ((Main)this.ParentForm).btnNext.enabled = true;
                    ((Main)this.ParentForm).btnCancel.ForeColor = System.Drawing.Color.White;
                    ((Main)this.ParentForm).btnCancel.Enabled = true;
                    // The user stays on this panel, and the buttons enabled just above are the
                    // only way out.
                    lblInfo.Text = Global.Language.GetVariable("PROGRESS_INSTALL_ERROR_INFO");

                }
            }
            else
            {
                showNextPanel();
            }
        }

        /// <summary>
        /// Moves the main form from its active panel index to the next one, then deactivates this
        /// panel. The call is re-run on the UI thread when needed.
        /// </summary>
        private void showNextPanel()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new InstallProgressPanel.nextPanelDelegate(showNextPanel));
                return;
            }
            ((Main)this.ParentForm).JumpToPanel(((Main)this.ParentForm)._activePanelIndex, ((Main)this.ParentForm)._activePanelIndex + 1);
            PanelDeActivate();
        }

        /// <summary>
        /// Worker status text goes through ShowInfo, which filters out marker messages and marshals
        /// to the UI thread.
        /// </summary>
        private void _worker_ProgressMessageUpdateEvent(string message)
        {
            ShowInfo(message);
        }

        /// <summary>
        /// Passes the worker's component progress straight to UpdateProg. A negative iProg resets
        /// the bar, as UpdateProg shows.
        /// </summary>
        private void _worker_UpdateComponentProgressEvent(int iProg, int iTotal, int iTick)
        {
            UpdateProg(iProg, iTotal, iTick);
        }

        /// <summary>
        /// Resets the total bar to start at zero. Example: a worker max of 4 gives a range of 0 to
        /// 5 with the position at 0.
        /// </summary>
        private void _worker_TotalProgressSetEvent(int max)
        {
            TotalProgress.PositionMin = 0;
            //add 1, since we will always need to move the progress bar by 1.
            TotalProgress.PositionMax = max + 1;
            TotalProgress.Position = 0;
        }

        private void _worker_TotalProgressUpdateEvent(ProgressUpdateEventHandlerArgs args)
        {
            // Adds the worker's increment to the position as given. There is no upper bound check
            // here, unlike in UpdateProg.
            TotalProgress.Position += args.Increment;
        }

        /// <summary>
        /// Marks a component's row as finished, marshalling the event arguments to the UI thread
        /// through UpdateRowDelegate.
        /// </summary>
        private void _worker_ComponentProcessingFinished(ComponentEventHandlerArgs args)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new InstallProgressPanel.UpdateRowDelegate(UpdateRowFinished), new object[] { args.Component, args.Index, args.Action, args.Successful });
                return;
            }
            UpdateRowFinished(args.Component, args.Index, args.Action, args.Successful);
        }

        /// <summary>
        /// Marks a component's row as in progress, marshalling to the UI thread the same way as the
        /// finished handler.
        /// </summary>
        private void _worker_ComponentProcessingStarted(ComponentEventHandlerArgs args)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new InstallProgressPanel.UpdateRowDelegate(UpdateRowStarted), new object[] { args.Component, args.Index, args.Action, args.Successful });
                return;
            }
            UpdateRowStarted(args.Component, args.Index, args.Action, args.Successful);
        }

        /// <summary>
        /// The incoming index is ignored and replaced by the row whose tag matches the component
        /// type. The status icon becomes a tick on success or an error icon on failure, and the
        /// status column takes the worker's action text.
        /// </summary>
        private void UpdateRowFinished(SC_Component comp, int index, string action, bool successful)
        {
            index = GetRowIndex(comp.ComponentType);
            // update the embedded control
            PictureBox newEC = (PictureBox)listView1.GetEmbeddedControl(0, index);
            Control control = listView1.GetEmbeddedControl(1, index);
            Control actionControl = listView1.GetEmbeddedControl(2, index);

            // update the description in case it changed
            actionControl.Text = action;
            // The picture box is removed and added back at column 0 of the same row after its
            // image changes, so the grid re-places the embedded control with the new image.
            listView1.RemoveEmbeddedControl(newEC);
            if (successful)
                newEC.Image = Resources.Approvesmall;
            else
                newEC.Image = Resources.Error16;

            listView1.AddEmbeddedControl(newEC, 0, index);

            // Writes the same image and text into the underlying grid cells as well, so the cell
            // values match the embedded controls.
            updateRow(index, newEC.Image, actionControl.Text);

            // Keeps the finished row in view once it is past the first four rows. Example: index 7
            // scrolls so row 3 is the first shown, which leaves row 7 as the fifth visible row.
            if (index >= 4)
                listView1.FirstDisplayedScrollingRowIndex = index - 4;

            listView1.Refresh();
        }
       
        /// <summary>
        /// Runs as each component begins. It deletes any z.bat in the configured install directory,
        /// then gives the component's row an in-progress icon and the worker's action text.
        /// </summary>
        private void UpdateRowStarted(SC_Component comp, int index, string action, bool successful)
        {
            // The directory comes from the [INSTALLDIR] configuration variable. File.Delete runs
            // only after File.Exists confirms the file is there.
            string tempFile = Path.Combine(Config.GetVariable("[INSTALLDIR]"), "z.bat");
            if (File.Exists(tempFile))
                File.Delete(tempFile);
            // As in UpdateRowFinished, the row is found by component type and not by the index the
            // worker passed.
            index = GetRowIndex(comp.ComponentType);
            // update the embedded control
            PictureBox newEC = (PictureBox)listView1.GetEmbeddedControl(0, index);
            Control control = listView1.GetEmbeddedControl(1, index);
            Control actionControl = listView1.GetEmbeddedControl(2, index);
            // update the description in case it changed
            actionControl.Text = action;
            listView1.RemoveEmbeddedControl(newEC);
            newEC.Image = Resources.Config16;
            listView1.AddEmbeddedControl(newEC, 0, index);

            updateRow(index, newEC.Image, actionControl.Text);

            listView1.Refresh();
        }

        /// <summary>
        /// Returns the index of the first grid row whose tag matches ComponentType, ignoring case,
        /// or -1 when none matches. If two rows carry the same type, only the first is ever found,
        /// so only that row gets updated.
        /// </summary>
        private int GetRowIndex(string ComponentType)
        {
            int row = -1;
            // acquire the embedded control
            foreach (DataGridViewRow r in listView1.Rows)
            {
                if (r.Tag.ToString().Equals(ComponentType, StringComparison.OrdinalIgnoreCase))
                {
                    row = r.Index;
                    break;
                }
            }
            return row;
        }

        /// <summary>
        /// Sets the total bar's maximum, then its minimum, then its position, and repaints it at
        /// once.
        /// </summary>
        private void updateTotalProgress(int iMin, int iMax, int iCurrent)
        {
            TotalProgress.PositionMax = iMax;
            TotalProgress.PositionMin = iMin;
            TotalProgress.Position = iCurrent;
            TotalProgress.Refresh();
        }

        /// <summary>
        /// Creates the total progress bar with green styling and puts it at the front of the
        /// z-order when the field is null. In the constructor path, InitializeComponent has already
        /// created both bars, so neither branch runs there.
        /// </summary>
        private void EnsureProgressBars()
        {
            if (TotalProgress == null)
            {
                this.TotalProgress = new SourceCode.Install.Windows.Controls.XpProgressBar();
                this.TotalProgress.ColorBackGround = System.Drawing.Color.White;
                this.TotalProgress.ColorBarBorder = System.Drawing.Color.FromArgb(100, 170, 100);
                this.TotalProgress.ColorBarCenter = System.Drawing.Color.DarkGreen;
                this.TotalProgress.ColorText = System.Drawing.Color.Black;
                this.TotalProgress.Location = new System.Drawing.Point(136, 288);
                this.TotalProgress.Margin = new System.Windows.Forms.Padding(0);
                this.TotalProgress.Name = "TotalProgress";

                this.TotalProgress.Position = 0;
                this.TotalProgress.PositionMax = 100;
                this.TotalProgress.PositionMin = 0;
                this.TotalProgress.ShadowColor = System.Drawing.Color.Black;
                this.TotalProgress.ShadowX = 0;
                this.TotalProgress.ShadowY = 0;
                this.TotalProgress.Size = new System.Drawing.Size(390, 19);
                this.TotalProgress.SteepDistance = 0;
                this.TotalProgress.SteepWidth = 1;

                this.TotalProgress.TabIndex = 38;

                this.Controls.Add(TotalProgress);
                this.Controls.SetChildIndex(TotalProgress, 0);
            }
            if (ComponentProgress == null)
            {   // 
                // ComponentProgress
                // 
                this.ComponentProgress.ColorBackGround = System.Drawing.Color.White;
                this.ComponentProgress.ColorBarBorder = System.Drawing.Color.FromArgb(100, 170, 100);
                this.ComponentProgress.ColorBarCenter = System.Drawing.Color.DarkGreen;
                this.ComponentProgress.ColorText = System.Drawing.Color.Black;
                this.ComponentProgress.Location = new System.Drawing.Point(136, 264);
                this.ComponentProgress.Margin = new System.Windows.Forms.Padding(0);
                this.ComponentProgress.Name = "ComponentProgress";

                this.ComponentProgress.Position = 0;
                this.ComponentProgress.PositionMax = 100;
                this.ComponentProgress.PositionMin = 0;
                this.ComponentProgress.ShadowColor = System.Drawing.Color.Black;
                this.ComponentProgress.ShadowX = 0;
                this.ComponentProgress.ShadowY = 0;
                this.ComponentProgress.Size = new System.Drawing.Size(390, 19);
                this.ComponentProgress.SteepDistance = 0;
                this.ComponentProgress.SteepWidth = 1;

                this.ComponentProgress.TabIndex = 37;

                this.Controls.Add(ComponentProgress);
                this.Controls.SetChildIndex(ComponentProgress, 0);
            }
        }

        /// <summary>
        /// Same as the range overload, but also shows the message in the status label and repaints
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
        /// Moves the total bar on by one step and shows the message in the status label.
        /// </summary>
        private void updateTotalProgress(string sProgressMessage)
        {
            this.updateTotalProgress();
            this.lblComponentInfo.Text = sProgressMessage;
            this.lblComponentInfo.Refresh();
        }

        /// <summary>
        /// Adds one to the total bar's position and repaints it.
        /// </summary>
        private void updateTotalProgress()
        {
            TotalProgress.Position += 1;
            TotalProgress.Refresh();
        }

        /// <summary>
        /// Sets the component bar's range and position in the same order as updateTotalProgress,
        /// then repaints it.
        /// </summary>
        private void updateComponentProgress(int iMin, int iMax, int iCurrent)
        {
            ComponentProgress.PositionMax = iMax;
            ComponentProgress.PositionMin = iMin;
            ComponentProgress.Position = iCurrent;
            ComponentProgress.Refresh();
        }

        /// <summary>
        /// Sets the component bar's range and position, then shows the message in the status label
        /// and repaints both controls.
        /// </summary>
        private void updateComponentProgress(int iMin, int iMax, int iCurrent, string sProgressMessage)
        {
            updateComponentProgress(iMin, iMax, iCurrent);
            lblComponentInfo.Text = sProgressMessage;
            ComponentProgress.Refresh();
            lblComponentInfo.Refresh();
        }

        /// <summary>
        /// Moves the component bar on by one step and shows the message in the status label.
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
            ComponentProgress.Position += 1;
            ComponentProgress.Refresh();
        }

        /// <summary>
        /// Shows the trimmed message in the status label and repaints it at once. There is no
        /// thread check, so it must be called on the UI thread.
        /// </summary>
        public void setLblComponentInfo(string message)
        {
            lblComponentInfo.Text = message.Trim();
            lblComponentInfo.Refresh();
        }

        /// <summary>
        /// Shows worker text in the status label unless the text contains any of five marker words.
        /// The match is ordinal and case-sensitive, so "ACTIONSTART 1" is dropped while "Copying
        /// files" is shown, and so is any text containing END as a substring, such as "SENDING".
        /// </summary>
        public void ShowInfo(string message)
        {
            // The thread check is made on lblComponent, but the re-invoke goes through
            // lblComponentInfo. Both belong to this panel.
            if (this.lblComponent.InvokeRequired)
                this.lblComponentInfo.Invoke(new InstallProgressPanel.UpdateMsgDelegate(ShowInfo), new object[] { message });
            else
            {
                if (
                    !message.Contains("ACTIONDATA") &&
                    !message.Contains("END") &&
                    !message.Contains("COMMONDATA") &&
                    !message.Contains("ACTIONSTART") &&
                    !message.Contains("INITIALIZE")
                    )
                {
                    lblComponentInfo.Text = message.Trim();
                    lblComponentInfo.Refresh();
                }
            }
        }

        /// <summary>
        /// A negative Prog starts a new component: the bar's range becomes 0 to iTotal and its
        /// position 0. Otherwise the bar moves on by iTick and is capped at its maximum. Example:
        /// with a maximum of 100, position 95 and iTick 10, the sum 105 exceeds the maximum, so the
        /// position becomes 100.
        /// </summary>
        public void UpdateProg(int Prog, int iTotal, int iTick)
        {
            if (Prog < 0)
            {
                ComponentProgress.PositionMin = 0;
                ComponentProgress.PositionMax = iTotal;
                ComponentProgress.Position = 0;
            }
            else if (ComponentProgress.Position + iTick <= ComponentProgress.PositionMax)
            {
                ComponentProgress.Position = ComponentProgress.Position + iTick;
            }
            else
            {
                ComponentProgress.Position = ComponentProgress.PositionMax;
            }
            
        }

        /// <summary>
        /// For remove, repair or modify runs, replaces the general help topic set in LocalizePanel
        /// with one for that maintenance mode.
        /// </summary>
        private void InstallProgressPanel_Load(object sender, EventArgs e)
        {
            if (Global_Setup.bRemove || Global_Setup.bRepair || Global_Setup.bModify)
                this.setMaintenanceHelp();
        }

        /// <summary>
        /// Disposes the designer component container when disposing is true, then the base panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the labels, grid and both progress bars. lblHeading and lblInfo are
        /// not declared in this class, so they come from the base panel. Each SetChildIndex call to
        /// 0 brings a control to the front, so lblInfo, the last one moved, ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblComponent = new System.Windows.Forms.Label();
            this.listView1 = new SourceCode.SetupManager.DetailList();
            this.ComponentProgress = new SourceCode.Install.Windows.Controls.XpProgressBar();
            this.TotalProgress = new SourceCode.Install.Windows.Controls.XpProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblComponentInfo = new System.Windows.Forms.Label();
            this.lblOverall = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.listView1)).BeginInit();
            this.SuspendLayout();
            //
            // lblHeading
            //
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);

            this.lblHeading.Location = new System.Drawing.Point(21, 23);
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblInfo.Location = new System.Drawing.Point(23, 336);
            this.lblInfo.MaximumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.MinimumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.Size = new System.Drawing.Size(501, 33);
            // 
            // lblComponent
            // 
            this.lblComponent.AutoSize = true;
            this.lblComponent.BackColor = System.Drawing.Color.Transparent;
            this.lblComponent.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblComponent.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblComponent.Location = new System.Drawing.Point(22, 295);
            this.lblComponent.Name = "lblComponent";
            this.lblComponent.Size = new System.Drawing.Size(140, 14);
            this.lblComponent.TabIndex = 35;
            this.lblComponent.Text = "Component progress";
            this.lblComponent.UseMnemonic = false;
            // 
            // listView1
            // 
            this.listView1.AllowUserToAddRows = false;
            this.listView1.AllowUserToDeleteRows = false;
            this.listView1.AllowUserToResizeRows = false;
            this.listView1.BackgroundColor = System.Drawing.Color.White;
            this.listView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.listView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.listView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.listView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.listView1.Location = new System.Drawing.Point(25, 59);
            this.listView1.Name = "listView1";
            this.listView1.RowHeadersVisible = false;
            this.listView1.RowTemplate.Height = 20;
            this.listView1.Size = new System.Drawing.Size(498, 198);
            this.listView1.StandardTab = true;
            this.listView1.TabIndex = 36;
            this.listView1.TabStop = false;
            // 
            // ComponentProgress
            // 
            this.ComponentProgress.ColorBackGround = System.Drawing.Color.FromArgb(249, 250, 248);
            this.ComponentProgress.ColorBarBorder = System.Drawing.Color.FromArgb(232, 239, 229);
            this.ComponentProgress.ColorBarCenter = System.Drawing.Color.FromArgb(206, 231, 247);
            this.ComponentProgress.ColorText = System.Drawing.Color.Black;
            this.ComponentProgress.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ComponentProgress.Location = new System.Drawing.Point(187, 294);
            this.ComponentProgress.Margin = new System.Windows.Forms.Padding(0);
            this.ComponentProgress.Name = "ComponentProgress";
            this.ComponentProgress.Position = 0;
            this.ComponentProgress.PositionMax = 100;
            this.ComponentProgress.PositionMin = 0;
            this.ComponentProgress.ShadowColor = System.Drawing.Color.Black;
            this.ComponentProgress.ShadowX = 0;
            this.ComponentProgress.ShadowY = 0;
            this.ComponentProgress.Size = new System.Drawing.Size(336, 19);
            this.ComponentProgress.SteepDistance = 0;
            this.ComponentProgress.SteepWidth = 1;
            this.ComponentProgress.TabIndex = 37;
            // 
            // TotalProgress
            // 
            this.TotalProgress.ColorBackGround = System.Drawing.Color.FromArgb(249, 250, 248);
            this.TotalProgress.ColorBarBorder = System.Drawing.Color.FromArgb(232, 239, 229);
            this.TotalProgress.ColorBarCenter = System.Drawing.Color.FromArgb(206, 231, 247);
            this.TotalProgress.ColorText = System.Drawing.Color.Black;
            this.TotalProgress.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TotalProgress.Location = new System.Drawing.Point(187, 266);
            this.TotalProgress.Margin = new System.Windows.Forms.Padding(0);
            this.TotalProgress.Name = "TotalProgress";
            this.TotalProgress.Position = 0;
            this.TotalProgress.PositionMax = 100;
            this.TotalProgress.PositionMin = 0;
            this.TotalProgress.ShadowColor = System.Drawing.Color.Black;
            this.TotalProgress.ShadowX = 0;
            this.TotalProgress.ShadowY = 0;
            this.TotalProgress.Size = new System.Drawing.Size(336, 19);
            this.TotalProgress.SteepDistance = 0;
            this.TotalProgress.SteepWidth = 1;
            this.TotalProgress.TabIndex = 38;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblStatus.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblStatus.Location = new System.Drawing.Point(22, 320);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(53, 14);
            this.lblStatus.TabIndex = 45;
            this.lblStatus.Text = "Status:";
            this.lblStatus.UseMnemonic = false;
            // 
            // lblComponentInfo
            // 
            this.lblComponentInfo.AutoEllipsis = true;
            this.lblComponentInfo.BackColor = System.Drawing.Color.Transparent;
            this.lblComponentInfo.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblComponentInfo.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblComponentInfo.Location = new System.Drawing.Point(185, 317);
            this.lblComponentInfo.MaximumSize = new System.Drawing.Size(500, 35);
            this.lblComponentInfo.MinimumSize = new System.Drawing.Size(300, 22);
            this.lblComponentInfo.Name = "lblComponentInfo";
            this.lblComponentInfo.Size = new System.Drawing.Size(339, 22);
            this.lblComponentInfo.TabIndex = 46;
            this.lblComponentInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblOverall
            // 
            this.lblOverall.AutoSize = true;
            this.lblOverall.BackColor = System.Drawing.Color.Transparent;
            this.lblOverall.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOverall.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblOverall.Location = new System.Drawing.Point(23, 270);
            this.lblOverall.Name = "lblOverall";
            this.lblOverall.Size = new System.Drawing.Size(98, 14);
            this.lblOverall.TabIndex = 34;
            this.lblOverall.Text = "Total progress";
            this.lblOverall.UseMnemonic = false;
            // 
            // InstallProgressPanel
            //
            
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            this.Controls.Add(this.lblComponentInfo);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.TotalProgress);
            this.Controls.Add(this.ComponentProgress);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.lblComponent);
            this.Controls.Add(this.lblOverall);
            this.Name = "InstallProgressPanel";
            this.Load += new System.EventHandler(this.InstallProgressPanel_Load);
            this.Controls.SetChildIndex(this.lblOverall, 0);
            this.Controls.SetChildIndex(this.lblComponent, 0);
            this.Controls.SetChildIndex(this.listView1, 0);
            this.Controls.SetChildIndex(this.ComponentProgress, 0);
            this.Controls.SetChildIndex(this.TotalProgress, 0);
            this.Controls.SetChildIndex(this.lblStatus, 0);
            this.Controls.SetChildIndex(this.lblComponentInfo, 0);

            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            ((System.ComponentModel.ISupportInitialize)(this.listView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Only sets up the grid columns. The rows are added later by populateListView, when the
        /// panel is activated.
        /// </summary>
        private void buildListView()
        {
            this.prepareListView();
        }

        /// <summary>
        /// Adds a grid row for each component to process, in two passes over the product's
        /// components. The first pass covers selected, already installed components when neither
        /// update nor repair mode is set. The second pass covers new installs, updates, repairs and
        /// components marked as not installable but installed. Each row gets a waiting icon, the
        /// component name and a localized waiting message, and its tag holds the component type
        /// that later lookups match on.
        /// </summary>
        private void populateListView()
        {
            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                if (comp.ComponentSelected)
                {
                    // First pass: selected components that are already installed, outside update
                    // and repair modes.
                    if ((comp.ComponentInstalled) && (!Global_Setup.bAlowUpdate) && (!Global_Setup.bRepair))
                    {
                        DataGridViewRow _row;
                        _row = new DataGridViewRow();
                        PictureBox xpb;

                        Image img;
                        img = Resources.waitCircle;
                        xpb = new PictureBox();
                        xpb.Image = img;
                        xpb.SizeMode = PictureBoxSizeMode.Normal;
                        Label lblsub;

                        Label lblinformation;
                        lblsub = new Label();
                        lblinformation = new Label();
                        lblsub.Font = fnt;
                        lblinformation.Font = fnt;

                        lblsub.Text = comp.Name;
                        // When the product's install type is Modify, the CORE component is
                        // labelled as waiting to repair. Other components are labelled as waiting
                        // to remove when CheckVersion returns 0 for the installed and product
                        // versions, or when the component cannot install but is installed. All
                        // remaining components are labelled as waiting to update.
                        if ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Modify) && (comp.ComponentType.Equals("CORE")))
                        {
                            lblinformation.Text = Global.Language.GetVariable("PROGRESS_WAITING_TO_REPAIR");
                        }
                        else if ((Global.CheckVersion(comp.CurrentInstalledVersion, Global.ProductConfig.Version) == 0) ||
                            ((comp.CanInstall == false) && comp.ComponentInstalled))
                        {
                            lblinformation.Text = Global.Language.GetVariable("PROGRESS_WAITING_TO_REMOVE");
                        }
                        else
                        {
                            lblinformation.Text = Global.Language.GetVariable("PROGRESS_WAITING_TO_UPDATE");
                        }
                        // Sets the button caption only for remove or modify runs. In other modes
                        // these rows leave btnNextText unchanged.
                        if (Global_Setup.bRemove) btnNextText = Global.Language.GetVariable("PROGRESS_REMOVE");
                        else if (Global_Setup.bModify) btnNextText = Global.Language.GetVariable("PROGRESS_CONTINUE");

                        // add items
                        _row.CreateCells(listView1, new object[] { img, lblsub.Text, lblinformation.Text });
                        // The tag is what GetRowIndex and ActivatePanel read back, so it must be
                        // the component type.
                        _row.Tag = comp.ComponentType;
                        _row.Height = 18;
                        int row = listView1.Rows.Add(_row);

                        // Embedded controls go in columns 0, 1 and 2, in the same order as the
                        // columns from prepareListView and the indexes UpdateRowStarted and
                        // UpdateRowFinished read.
                        listView1.AddEmbeddedControl(xpb, 0, row, 0, lblsub, null, null, null, false);
                        listView1.AddEmbeddedControl(lblsub, 1, row, 0, lblsub, null, null, null, false);
                        listView1.AddEmbeddedControl(lblinformation, 2, row, 0, lblinformation, null, null, null, false);
                    }
                }
            }
            // Second pass. A component that is selected and installed but cannot install matches
            // both passes and gets two rows.
            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                // In update mode, a HELP component that is not installed is marked selected and
                // installed in the shared product configuration, so it then takes the
                // installed-and-update branch of the test below.
                if ((comp.ComponentType == "HELP") && !comp.ComponentInstalled && Global_Setup.bAlowUpdate)
                {
                    comp.ComponentSelected = true;
                    comp.ComponentInstalled = true;
                    
                }
                // Because && binds tighter than ||, the test reads: the component is selected and
                // either not installed outside update mode, not installed with updates or in
                // update mode, installed in update mode, or installed in repair mode; or else,
                // whether selected or not, it is installed but cannot install.
                if ((comp.ComponentSelected
                        && (((!comp.ComponentInstalled) && (!Global_Setup.bAlowUpdate))
                        || (!comp.ComponentInstalled) && ((comp.Updates.Count > 0) || Global_Setup.bAlowUpdate)
                        || (comp.ComponentInstalled) && (Global_Setup.bAlowUpdate)
                        || (comp.ComponentInstalled) && (Global_Setup.bRepair)))
                        || ((comp.CanInstall == false) && comp.ComponentInstalled))
                {
                    DataGridViewRow _row;
                    _row = new DataGridViewRow();
                    PictureBox xpb;

                    Image img;
                    img = Resources.waitCircle;
                    xpb = new PictureBox();
                    xpb.Image = img;
                    xpb.SizeMode = PictureBoxSizeMode.Normal;
                    Label lblsub;

                    Label lblinformation;
                    lblsub = new Label();
                    lblinformation = new Label();
                    lblsub.Font = fnt;
                    lblinformation.Font = fnt;

                    lblsub.Text = comp.Name;

                    // The branches are tried in order: remove, repair, upgrade, update, patch,
                    // then plain install. Each branch that sets btnNextText overwrites the caption
                    // chosen for earlier rows.
                    if ((Global_Setup.bRemove) || ((comp.CanInstall == false) && comp.ComponentInstalled))
                    {
                        lblinformation.Text = Global.Language.GetVariable("PROGRESS_WAITING_TO_REMOVE");
                        btnNextText = Global.Language.GetVariable("PROGRESS_REMOVE");
                    }
                    else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Repair || Global_Setup.bRepair)
                    {
                        // Reached when either the product install type is Repair or the repair
                        // flag is set.
                        lblinformation.Text = Global.Language.GetVariable("PROGRESS_WAITING_TO_REPAIR");
                        //Repair btn text
                        btnNextText = Global.Language.GetVariable("PROGRESS_REPAIR");

                    }
                    else if (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Upgrade)
                    {
                        // The product's Upgrade install type labels every such row as an upgrade.
                        lblinformation.Text = Global.Language.GetVariable("PROGRESS_WAITING_TO_UPGRADE");
                        //Upgrade btn text
                        btnNextText = Global.Language.GetVariable("PROGRESS_UPGRADE");
                    }
                    else if ((comp.ComponentInstalled && comp.Updates.Count > 0) || ((Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update) && (comp.ComponentSelected) && (comp.ComponentInstalled)))
                    {
                        // Covers installed components that have updates, and selected installed
                        // components when the product install type is Update.
                        lblinformation.Text = Global.Language.GetVariable("PROGRESS_WAITING_TO_UPDATE");
                        //Update btn text
                        btnNextText = Global.Language.GetVariable("PROGRESS_UPDATE");
                    }
                    else if (Global.bPatchInstaller == true && comp.ComponentInstalled)
                    {
                        // For a patch installer, installed components are labelled as updates but
                        // the button caption is left unchanged.
                        lblinformation.Text = Global.Language.GetVariable("PROGRESS_WAITING_TO_UPDATE");
                    }
                    else
                    {
                        // The default for components that are being installed fresh.
                        lblinformation.Text = Global.Language.GetVariable("PROGRESS_WAITING_TO_INSTALL");
                    }

                    // A row is added only when the component's MSI file exists in the current
                    // directory, or when it is installed in repair mode, or when it has updates in
                    // update mode or under the Update install type. Components that fail all of
                    // these are skipped without a row.
                    if ((File.Exists(Path.Combine(Environment.CurrentDirectory, comp.Msi))) || ((Global_Setup.bRepair == true) && comp.ComponentInstalled) || (((Global_Setup.bAlowUpdate == true) || (Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Update)) && (comp.Updates.Count > 0)))
                    {
                        _row.CreateCells(listView1, new object[] { img, lblsub.Text, lblinformation.Text });
                        _row.Tag = comp.ComponentType;
                        _row.Height = 18;
                        // Rows.Add returns the new row's index, which is where the embedded
                        // controls below are attached.
                        int row = listView1.Rows.Add(_row);

                        listView1.AddEmbeddedControl(xpb, 0, row, 0, lblsub, null, null, null, false);
                        listView1.AddEmbeddedControl(lblsub, 1, row, 0, lblsub, null, null, null, false);
                        listView1.AddEmbeddedControl(lblinformation, 2, row, 0, lblinformation, null, null, null, false);
                    }
                }
            }

            listView1.Refresh();
        }

        /// <summary>
        /// Replaces the grid columns with a fixed 23-pixel image column, a 300-pixel component name
        /// column and a last status column of 100 pixels, in the order the embedded-control indexes
        /// rely on.
        /// </summary>
        private void prepareListView()
        {
            // setup the listview
            listView1.Columns.Clear();

            // ensure listview uses the same font as the form
            listView1.Font = this.fnt;


            DataGridViewColumn headerImg = DetailList.CreateFixedWidthColumn(string.Empty, DetailList.DataGridViewColumnTypes.Image, 23);

            DataGridViewColumn headerComp = DetailList.CreateColumn(Global.Language.GetVariable("PROGRESS_COMPONENT"), DetailList.DataGridViewColumnTypes.Text, 300, false, false, false);
            
            DataGridViewColumn headerActn = DetailList.CreateLastColumn(Global.Language.GetVariable("PROGRESS_PROGRESS"), DetailList.DataGridViewColumnTypes.Text, 100);

            listView1.Columns.AddRange(new DataGridViewColumn[] { headerImg, headerComp, headerActn });
        }

        /// <summary>
        /// Sets the heading and info text for the current execution path. Install, Patch, Upgrade
        /// and Repair share one wording, and any other path gets only the ready heading, leaving
        /// lblInfo as it was. It also sets the default Next caption, the label texts, the grid font
        /// and the help topic.
        /// </summary>
        protected override void LocalizePanel()
        {
            switch (Global.ScenarioHandler.ExecutionPath)
            {
                case ExecutionPaths.Install:
                case ExecutionPaths.Patch:
                case ExecutionPaths.Upgrade:
                case ExecutionPaths.Repair:
                    lblHeading.Text = Global.Language.GetVariable("PROGRESS_INSTALLING");
                    lblInfo.Text = Global.Language.GetVariable("PROGRESS_INFO_INSTALLING");
                    break;
                case ExecutionPaths.Remove:
                    lblHeading.Text = Global.Language.GetVariable("PROGRESS_REMOVING");
                    lblInfo.Text = Global.Language.GetVariable("PROGRESS_INFO_REMOVING");
                    break;
                case ExecutionPaths.Modify:
                    lblHeading.Text = Global.Language.GetVariable("PROGRESS_MODIFING");
                    lblInfo.Text = Global.Language.GetVariable("PROGRESS_INFO_MODIFING");
                    break;
                default:
                    lblHeading.Text = Global.Language.GetVariable("PROGRESS_READY");
                    break;
            }
            
            // Default caption, which populateListView may replace for remove, repair, upgrade or
            // update rows.
            btnNextText = Global.Language.GetVariable("BTN_INSTALL");
            lblStatus.Text = Global.GetString("PROGRESS_STATUS");
            lblComponent.Text = Global.GetString("PROGRESS_COMPONENT_PROGRESS");
            lblOverall.Text = Global.GetString("PROGRESS_TOTAL_PROGRESS");
            // fnt is created here, before buildListView in the constructor, so the grid and row
            // labels can use it.
            fnt = new Font(Global.Language.GetVariable("FONTTYPE"), (float)9.75);
            listView1.Font = fnt;
            _helpIndex = Global.Language.GetVariable("PROGRESS_INDEX");
            _helpTopic = Global.Language.GetVariable("PROGRESS_HELP");
            //ensure progress bars are initialized.
            this.EnsureProgressBars();
        }

        /// <summary>
        /// Tries modify first, then remove, then repair, so when several flags are set, modify
        /// wins.
        /// </summary>
        private void setMaintenanceHelp()
        {
            if (Global_Setup.bModify)
            {
                _helpIndex = Global.Language.GetVariable("PROGRESS_MODIFY_INDEX");
                _helpTopic = Global.Language.GetVariable("PROGRESS_MODIFY_HELP");
            }
            else if (Global_Setup.bRemove)
            {
                _helpIndex = Global.Language.GetVariable("PROGRESS_REMOVE_INDEX");
                _helpTopic = Global.Language.GetVariable("PROGRESS_REMOVE_HELP");
            }
            else if (Global_Setup.bRepair)
            {
                _helpIndex = Global.Language.GetVariable("PROGRESS_REPAIR_INDEX");
                _helpTopic = Global.Language.GetVariable("PROGRESS_REPAIR_HELP");
            }
        }
        /// <summary>
        /// Locks cancel and navigation, grays out and disables Next, Cancel and Back, fills the
        /// grid and starts the worker. The buttons stay locked until showComponentFailurePrompt
        /// re-enables them or moves the wizard on.
        /// </summary>
        public override void ActivatePanel()
        {
            ((Main)this.ParentForm).CanCancelApp = false;
            ((Main)this.ParentForm).CanNavigateNext = false;
            ((Main)this.ParentForm).CanNavigateBack = false;
            // Deploy-type components that have updates and a Full custom level are reset to
            // selected and not installed, so populateListView lists them through its
            // not-installed-with-updates test.
            foreach (SC_Component comp in Global.ProductConfig.Components)
            {
                if (UIDecisionMaker.AinB(SetupTypes.Deploy, comp.SetupType) && comp.Updates.Count > 0 && comp.CustomType == CustomInstallLevel.Full)
                {
                    comp.ComponentInstalled = false;
                    comp.ComponentSelected = true;
                }
            }
            // Must run before the caption is copied below, since each added row may change
            // btnNextText.
            this.populateListView();
            ((Main)this.ParentForm).btnNext.Text = btnNextText;
            // disable next button
            ((Main)this.ParentForm).btnNext.ForeColor = Color.FromArgb(162, 162, 162);
            ((Main)this.ParentForm).btnNext.enabled = false;

            // disable cancel button
            ((Main)this.ParentForm).btnCancel.ForeColor = System.Drawing.Color.FromArgb(162, 162, 162);
            ((Main)this.ParentForm).btnCancel.enabled = false;

            // disable back button
            ((Main)this.ParentForm).btnBack.ForeColor = Color.FromArgb(162, 162, 162);
            ((Main)this.ParentForm).btnBack.enabled = false;
            //Start Install
            base.ActivatePanel();
            {
                // Rebuilds the work list from the grid rows, so the worker processes exactly the
                // components listed and in row order. A row with no tag throws on ToString; that
                // is caught and the row is skipped, as is any type that GetComponent cannot find.
                List<SC_Component> comps = new List<SC_Component>();
                foreach (DataGridViewRow r in listView1.Rows)
                {
                    string componentType = string.Empty;
                    try
                    {
                        componentType = r.Tag.ToString();
                    }
                    catch (Exception)
                    {
                        componentType = string.Empty;
                    }
                    if (!string.IsNullOrEmpty(componentType))
                    {
                        SC_Component comp = Global.ProductConfig.GetComponent(componentType);
                        if (comp != null)
                            comps.Add(comp);
                    }

                }
                
                // With no matching rows the worker is started without a list, and DoWork then
                // decides what to process itself.
                if (comps.Count > 0)
                {
                    _worker.DoWork(comps);
                }
                else
                {
                    _worker.DoWork();
                }
            }
        }

        /// <summary>
        /// Only defers to the base panel; this panel has no teardown of its own.
        /// </summary>
        public override void PanelDeActivate()
        {
            base.PanelDeActivate();
        }

        /// <summary>
        /// Writes the image into cell 0 and the status text into cell 2 of the row, drawn in black.
        /// The row index must be valid, since Rows[row] is indexed directly.
        /// </summary>
        private void updateRow(int row, Image i, string status)
        {
            DataGridViewImageCell newCell = (DataGridViewImageCell)this.listView1.Rows[row].Cells[0];
            DataGridViewTextBoxCell newCell2 = (DataGridViewTextBoxCell)this.listView1.Rows[row].Cells[2];
            newCell2.Style.ForeColor = System.Drawing.Color.Black;
            newCell2.Value = status;
            newCell.Value = i;
        }
    }
}
