/*
 * Runs the install worker behind a wizard step whose navigation stays locked while it works, and
 * turns the worker's events into progress on screen. ActivatePanel locks Main's flags and buttons,
 * builds one InstallerWorker from the scenario handler's execution path, wires every event and
 * starts DoWork. Each handler re-enters itself through Invoke when called off the UI thread, then
 * updates the labels or bars. The finish handler fills both bars, sets CanNavigateNext again and
 * jumps to the panel after this one's index.
 */
namespace SourceCode.SetupManager.UI.Panels.Simple
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using SourceCode.Install.Common;
    using SourceCode.Install.Common.Classes;
    using SourceCode.SetupManager.Panels;

    /// <summary>
    /// The working step of the short wizard (FIRSTPANEL, WORKERPANEL, LASTPANEL): it runs the
    /// install worker on the components chosen on the first panel, shows its progress, and moves
    /// on to the last panel when the worker is done. Back and Cancel stay locked while it runs.
    /// </summary>
    public class WorkerPanel : ContentBasePanel
    {
        private Label lblComponent;
        private Label lblComponentInfo;
        private Label lblOverall;
        private XpProgressBar ComponentProgress;
        private XpProgressBar TotalProgress;
        /// <summary>
        /// Stays set for the panel's lifetime once created; nothing here clears it, so its handlers
        /// stay attached after the run ends.
        /// </summary>
        private InstallerWorker _worker;

        public WorkerPanel()
        {
            InitializeComponent();
        }

        protected override void LocalizePanel()
        {
            lblHeading.Text = Global.GetString("PROGRESS_HEADING");
            lblInfo.Text = Global.GetString("PROGRESS_INFO");
            lblComponent.Text = Global.GetString("PROGRESS_COMPONENT_PROGRESS");
            lblOverall.Text = Global.GetString("PROGRESS_TOTAL_PROGRESS");
            _helpIndex = Global.GetString("PROGRESS_INDEX");
            _helpTopic = Global.GetString("PROGRESS_HELP");
        }

        public override void ActivatePanel()
        {
            // The cast expects Main as the host. Any other form throws InvalidCastException, and
            // with no parent the next line throws NullReferenceException.
            Main main = (Main)this.ParentForm;
            main.CanCancelApp = false;
            main.CanNavigateNext = false;
            main.CanNavigateBack = false;
            // The Can* flags and the buttons' grey colour and enabled field are set separately.
            // Only CanNavigateNext is set back here, in the finish handler.
            main.btnNext.ForeColor = Color.FromArgb(162, 162, 162);
            main.btnNext.enabled = false;
            main.btnCancel.ForeColor = Color.FromArgb(162, 162, 162);
            main.btnCancel.enabled = false;
            main.btnBack.ForeColor = Color.FromArgb(162, 162, 162);
            main.btnBack.enabled = false;

            LocalizePanel();
            base.ActivatePanel();

            // A worker runs once; coming back to the panel does not start the work again.
            if (_worker == null)
            {
                // The execution path is read only at first activation. A later change to it does
                // not reach this worker.
                _worker = new InstallerWorker(Global.ScenarioHandler.ExecutionPath);
                // The worker raises every event without a null check, so all are wired.
                _worker.ComponentProcessingStarted += new ComponentEventHandler(_worker_ComponentProcessingStarted);
                _worker.ComponentProcessingFinished += new ComponentEventHandler(_worker_ComponentProcessingFinished);
                _worker.TotalProgressUpdateEvent += new ProgressUpdateEventHandler(_worker_TotalProgressUpdateEvent);
                _worker.TotalProgressSetEvent += new ProgressSetEventHandler(_worker_TotalProgressSetEvent);
                _worker.UpdateComponentProgressEvent += new UpdateComponentProgressEventHandler(_worker_UpdateComponentProgressEvent);
                _worker.ProgressMessageUpdateEvent += new ProgressMessageUpdateEventHandler(ShowInfo);
                _worker.WorkerProcessFinishedEvent += new WorkerProcessFinishedEventHandler(_worker_WorkerProcessFinishedEvent);
                _worker.HeaderUpdateEvent += new HeaderUpdateEventHandler(ShowHeading);
                // This is a delegate property, not an event, so assigning it replaces whatever the
                // worker held before.
                _worker.RunningProcsDelegate = ShowRunningProcesses;
                // From here on, handlers may run on the worker's thread, so each one that touches
                // a control checks InvokeRequired first.
                _worker.DoWork();
            }
        }

        public override bool FinishPanel()
        {
            DialogShown = true;
            return true;
        }

        #region Worker events

        // The worker raises its events on its own thread; each handler moves to the UI thread.

        private void _worker_ComponentProcessingStarted(ComponentEventHandlerArgs args)
        {
            // Without a component the label is cleared rather than keeping the previous name.
            ShowInfo(args.Component != null ? args.Component.Name : string.Empty);
        }

        private void _worker_ComponentProcessingFinished(ComponentEventHandlerArgs args)
        {
            // A failed component only leaves a trace warning; the run goes on with the rest.
            if (!args.Successful && args.Component != null)
            {
                SC_Trace.WriteWarning("Component not completed: " + args.Component.Name);
            }
        }

        private void _worker_TotalProgressSetEvent(int max)
        {
            if (InvokeRequired)
            {
                Invoke(new ProgressSetEventHandler(_worker_TotalProgressSetEvent), new object[] { max });
                return;
            }
            // Example: max 10 gives a range of 0 to 11. Ten increments of 1 leave the bar at 10 of
            // 11, and the finish handler sets it to 11.
            TotalProgress.PositionMin = 0;
            // One more than the steps, as the install progress panel does, so the bar is full
            // only when the worker finishes.
            TotalProgress.PositionMax = max + 1;
            TotalProgress.Position = 0;
        }

        private void _worker_TotalProgressUpdateEvent(ProgressUpdateEventHandlerArgs args)
        {
            AddTotal(args.Increment);
        }

        private void AddTotal(int increment)
        {
            if (InvokeRequired)
            {
                // ProgressSetEventHandler is reused here because it takes the same single int.
                Invoke(new ProgressSetEventHandler(AddTotal), new object[] { increment });
                return;
            }
            TotalProgress.Position += increment;
        }

        private void _worker_UpdateComponentProgressEvent(int iProg, int iTotal, int iTick)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateComponentProgressEventHandler(_worker_UpdateComponentProgressEvent), new object[] { iProg, iTotal, iTick });
                return;
            }
            ComponentProgress.PositionMin = 0;
            // A total of 0 still gives a range of 0 to 1, so the bar never gets an empty range.
            // The tick value is not used.
            ComponentProgress.PositionMax = Math.Max(1, iTotal);
            ComponentProgress.Position = iProg;
        }

        private void ShowInfo(string message)
        {
            if (InvokeRequired)
            {
                Invoke(new ProgressMessageUpdateEventHandler(ShowInfo), new object[] { message });
                return;
            }
            lblComponentInfo.Text = message;
            // Refresh paints at once instead of waiting for a queued paint.
            lblComponentInfo.Refresh();
        }

        private void ShowHeading(string message)
        {
            if (InvokeRequired)
            {
                Invoke(new HeaderUpdateEventHandler(ShowHeading), new object[] { message });
                return;
            }
            lblHeading.Text = message;
            lblHeading.Refresh();
        }

        private void ShowRunningProcesses(string sProcessMessage)
        {
            if (InvokeRequired)
            {
                Invoke(new RunningProcsDelegate(ShowRunningProcesses), new object[] { sProcessMessage });
                return;
            }
            // Invoke is synchronous, so the worker's thread waits here until the message box is
            // closed.
            Global.MsgBox(this.ParentForm, Global.GetString("CONFIG_SERVICERUNNING_HEADING"), Global.GetString("CONFIG_SERVICERUNNING") + " " + sProcessMessage, MessageBoxButtons.OK);
        }

        /// <summary>
        /// The last panel reports errors and warnings from the trace, so the wizard goes on to it
        /// whatever the outcome.
        /// </summary>
        private void _worker_WorkerProcessFinishedEvent()
        {
            if (InvokeRequired)
            {
                Invoke(new WorkerProcessFinishedEventHandler(_worker_WorkerProcessFinishedEvent));
                return;
            }
            // Both bars are forced full even if increments fell short of the maximum.
            ComponentProgress.Position = ComponentProgress.PositionMax;
            TotalProgress.Position = TotalProgress.PositionMax;
            Refresh();
            // The UI thread sleeps for half a second so the full bars are seen before the panel
            // changes. The window does not respond during that time.
            Thread.Sleep(500);

            Main main = (Main)this.ParentForm;
            if (main != null)
            {
                main.CanNavigateNext = true;
                // Next is allowed again before the jump, and the jump goes from the active index
                // to the one after it.
                main.JumpToPanel(main._activePanelIndex, main._activePanelIndex + 1);
            }
            // Runs after the jump, so this panel is deactivated once the next one has been shown.
            PanelDeActivate();
        }

        #endregion

        /// <summary>
        /// Both bars share this styling and start at 0 to 100 until the worker sets their ranges.
        /// </summary>
        private static XpProgressBar CreateBar(string name, Point location, int tabIndex)
        {
            XpProgressBar bar = new XpProgressBar();
            bar.ColorBackGround = Color.FromArgb(249, 250, 248);
            bar.ColorBarBorder = Color.FromArgb(232, 239, 229);
            bar.ColorBarCenter = Color.FromArgb(206, 231, 247);
            bar.ColorText = Color.Black;
            bar.Location = location;
            bar.Margin = new Padding(0);
            bar.Name = name;
            bar.Position = 0;
            bar.PositionMax = 100;
            bar.PositionMin = 0;
            bar.ShadowColor = Color.Black;
            bar.ShadowX = 0;
            bar.ShadowY = 0;
            bar.Size = new Size(336, 19);
            bar.SteepDistance = 0;
            bar.SteepWidth = 1;
            bar.TabIndex = tabIndex;
            return bar;
        }

        /// <summary>
        /// lblHeading and lblInfo come from the base panel; only the heading's font and place are
        /// set here. Each control in the loop is moved to child index 0, so the last one listed
        /// ends up in front.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblComponent = new Label();
            this.lblComponentInfo = new Label();
            this.lblOverall = new Label();
            this.ComponentProgress = CreateBar("ComponentProgress", new Point(187, 238), 1);
            this.TotalProgress = CreateBar("TotalProgress", new Point(187, 266), 2);
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new Font("Verdana", 12F);
            this.lblHeading.Location = new Point(20, 21);
            // 
            // lblComponentInfo
            // 
            this.lblComponentInfo.BackColor = Color.Transparent;
            this.lblComponentInfo.Font = new Font("Verdana", 8.25F);
            this.lblComponentInfo.Location = new Point(22, 70);
            this.lblComponentInfo.Name = "lblComponentInfo";
            this.lblComponentInfo.Size = new Size(509, 150);
            // 
            // lblComponent
            // 
            this.lblComponent.AutoSize = true;
            this.lblComponent.BackColor = Color.Transparent;
            this.lblComponent.Location = new Point(22, 240);
            this.lblComponent.Name = "lblComponent";
            this.lblComponent.Text = "Component progress:";
            // 
            // lblOverall
            // 
            this.lblOverall.AutoSize = true;
            this.lblOverall.BackColor = Color.Transparent;
            this.lblOverall.Location = new Point(22, 268);
            this.lblOverall.Name = "lblOverall";
            this.lblOverall.Text = "Total progress:";
            // 
            // WorkerPanel
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.lblComponentInfo);
            this.Controls.Add(this.lblComponent);
            this.Controls.Add(this.lblOverall);
            this.Controls.Add(this.ComponentProgress);
            this.Controls.Add(this.TotalProgress);
            this.Name = "WorkerPanel";
            foreach (Control control in new Control[] { this.lblComponentInfo, this.lblComponent, this.lblOverall, this.ComponentProgress, this.TotalProgress })
            {
                this.Controls.SetChildIndex(control, 0);
            }
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
