using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Files;
using SourceCode.SetupManager.Panels;
using SourceCode.SetupManager.UI.Panels;

namespace SourceCode.SetupManager
{
    /// <summary>
    /// The wizard's main window. It shows the panels of the execution path one at a time, in the
    /// order Config.SetPanels gives them, and moves between them with Back and Next. What comes
    /// after a panel is worked out again each time Next leaves it (UIDecisionMaker.ResetPanels),
    /// because the choices made on it (install type, components, databases) change the path.
    /// The panels reach the buttons and the navigation flags directly: every change of panel
    /// first puts them back to their defaults and then lets the new panel set them.
    /// </summary>
    public class Main : Form
    {
        #region Fields

        /// <summary>
        /// The panels of the path, in order. Panels change it themselves (ContentBasePanel.HidePanel
        /// and UnhidePanel) and UIDecisionMaker through ResetNextPanels.
        /// </summary>
        public ArrayList _panels = new ArrayList();

        /// <summary>
        /// Index in _panels of the panel shown; -1 until the first one is shown. A property, as
        /// callers call members on it (a form is a marshal-by-reference object).
        /// </summary>
        public int _activePanelIndex { get; set; } = -1;

        /// <summary>
        /// True while a panel's FinishPanel runs, so that a Next click that a dialog of that panel
        /// lets through is dropped. A panel can clear it once the part that must not run twice is
        /// done.
        /// </summary>
        public bool _ignoreNext;

        private bool _navigatingBack;
        private bool _canCancelApp = true;
        private bool _alwaysEnableNext;
        private bool _closeConfirmed;
        private bool _bMouseDown;
        private int _xOffset;
        private int _yOffset;

        public ImageButton.ImageButton btnNext;
        public ImageButton.ImageButton btnBack;
        public ImageButton.ImageButton btnCancel;
        public ImageButton.ImageButton btnOk;
        public ImageButton.ImageButton btnPrint;
        public ImageButton.ImageButton btnRefresh;
        public ImageButton.ImageButton btnCopy;
        public Label lblTitle;
        private Label lblAbout;
        private Label lblClose;
        private Panel pnlHeader;
        private Panel pnlHeaderStripe;
        private Panel pnlContent;
        private Panel pnlFooterStripe;
        private Panel pnlFooter;
        private System.ComponentModel.IContainer components;

        #endregion

        public Main()
        {
            InitializeComponent();
        }

        #region Navigation flags set by the panels

        /// <summary>
        /// Enables Next; AlwaysEnableNext overrides a false.
        /// </summary>
        public bool CanNavigateNext
        {
            set { SetEnabled(btnNext, value || _alwaysEnableNext); }
        }

        public bool CanNavigateBack
        {
            set { SetEnabled(btnBack, value); }
        }

        /// <summary>
        /// False while work runs that must not be broken off (install, configuration): Cancel
        /// is then disabled and closing the window only tells the user so.
        /// </summary>
        public bool CanCancelApp
        {
            set
            {
                _canCancelApp = value;
                SetEnabled(btnCancel, value);
            }
        }

        /// <summary>
        /// Back is ignored while it is set: the panel has a sub-view open, or the step can't be
        /// undone.
        /// </summary>
        public bool CancelBackNavEvent { get; set; }

        /// <summary>
        /// A panel has a sub-view open that OK closes (through its PanelOkAction).
        /// </summary>
        public bool AwaitingPanelOK { get; set; }

        /// <summary>
        /// Cancel ends the wizard at once, without asking, even where CanCancelApp is false.
        /// </summary>
        public bool ForceCancel { get; set; }

        /// <summary>
        /// Keeps Next enabled whatever the panel sets through CanNavigateNext (the patch panel
        /// lets the user go on while it is still loading).
        /// </summary>
        public bool AlwaysEnableNext
        {
            set
            {
                _alwaysEnableNext = value;
                if (value)
                {
                    SetEnabled(btnNext, true);
                }
            }
        }

        #endregion

        #region Panel sequence

        private BasePanel CurrentPanel
        {
            get
            {
                if (_activePanelIndex < 0 || _activePanelIndex >= _panels.Count)
                {
                    return null;
                }
                return _panels[_activePanelIndex] as BasePanel;
            }
        }

        /// <summary>
        /// Replaces the panels after current with those that follow it in dialogs (Global.aDialogs,
        /// items of [name, panel, ...]). When neither current nor a panel of its type is in
        /// dialogs every panel of dialogs follows it.
        /// </summary>
        public void ResetNextPanels(BasePanel current, ArrayList dialogs)
        {
            int index = _panels.IndexOf(current);
            if (index < 0)
            {
                index = _activePanelIndex;
            }
            while (_panels.Count > index + 1)
            {
                _panels.RemoveAt(index + 1);
            }

            // The panels after current's entry; a panel made outside the dialog list (Config.SetPanels
            // makes its own welcome panel) stands for the entry of its type.
            int start = 0;
            for (int i = 0; i < dialogs.Count; i++)
            {
                ArrayList item = dialogs[i] as ArrayList;
                if (item != null && item.Count > 1 && ReferenceEquals(item[1], current))
                {
                    start = i + 1;
                    break;
                }
                if (item != null && item.Count > 1 && current != null && item[1] != null && item[1].GetType() == current.GetType() && start == 0)
                {
                    start = i + 1;
                }
            }

            for (int i = start; i < dialogs.Count; i++)
            {
                ArrayList item = dialogs[i] as ArrayList;
                BasePanel panel = (item != null && item.Count > 1) ? item[1] as BasePanel : null;
                if (panel != null && !_panels.Contains(panel))
                {
                    _panels.Add(panel);
                }
            }

            SC_Trace.Write("Panels after {0}: {1}", current == null ? "start" : current.Name, _panels.Count - index - 1);
            AttachPanels();
        }

        /// <summary>
        /// Shows panel to without finishing panel from: the progress panels call it when their
        /// work is done and deactivate themselves. Past the last panel the wizard closes.
        /// </summary>
        public void JumpToPanel(int from, int to)
        {
            SC_Trace.Write("Jump from panel {0} to panel {1}", from, to);
            if (to >= _panels.Count)
            {
                CloseWizard();
                return;
            }
            ShowPanel(to, to < from);
        }

        /// <summary>
        /// Puts every panel of the path into the content area, hidden, and numbers them.
        /// </summary>
        private void AttachPanels()
        {
            for (int i = 0; i < _panels.Count; i++)
            {
                BasePanel panel = _panels[i] as BasePanel;
                if (panel == null)
                {
                    continue;
                }
                panel.CurrentIndex = i;
                if (panel.Parent != pnlContent)
                {
                    panel.Visible = false;
                    panel.Location = new Point(0, 0);
                    pnlContent.Controls.Add(panel);
                }
            }
        }

        private void ShowPanel(int index, bool back)
        {
            _navigatingBack = back;
            _activePanelIndex = index;
            BasePanel panel = (BasePanel)_panels[index];
            SC_Trace.Write("Showing panel {0}: {1}", index, panel.Name);

            ResetButtons();
            panel.CurrentIndex = index;
            panel.Location = new Point(0, 0);
            panel.BringToFront();
            panel.ActivatePanel();
        }

        /// <summary>
        /// The buttons and flags as a panel finds them when it is shown.
        /// </summary>
        private void ResetButtons()
        {
            CancelBackNavEvent = false;
            AwaitingPanelOK = false;
            _alwaysEnableNext = false;

            // Both texts: the panels set either of them.
            btnNext.Text = GetText("BTN_NEXT", "Next");
            btnNext.text = btnNext.Text;
            btnNext.Visible = true;
            SetEnabled(btnNext, true);
            btnBack.Visible = true;
            SetEnabled(btnBack, _activePanelIndex > 0);
            btnCancel.Visible = true;
            CanCancelApp = true;
            btnOk.Visible = false;
            btnOk.Location = btnCancel.Location;
            btnPrint.Visible = false;
            btnRefresh.Visible = false;
            btnCopy.Visible = false;
        }

        private static void SetEnabled(ImageButton.ImageButton button, bool enabled)
        {
            button.enabled = enabled;
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Next: the panel finishes (and may refuse), the path is worked out again from what was
        /// chosen on it, and the following panel is shown; after the last one the wizard closes.
        /// A panel that took itself out of the path while being shown (HidePanel) calls this with
        /// Global.SkipFlag set; the index then already points at the panel before it, and the
        /// wizard goes on in the direction it was going.
        /// </summary>
        public void btnNext_Click_1(object sender, EventArgs e)
        {
            if (Global.SkipFlag)
            {
                Global.SkipFlag = false;
                int next = _navigatingBack ? _activePanelIndex : _activePanelIndex + 1;
                if (next >= _panels.Count)
                {
                    CloseWizard();
                }
                else
                {
                    ShowPanel(next, _navigatingBack);
                }
                return;
            }

            BasePanel current = CurrentPanel;
            if (_ignoreNext || current == null)
            {
                return;
            }

            bool finished;
            _ignoreNext = true;
            try
            {
                finished = current.FinishPanel();
            }
            finally
            {
                _ignoreNext = false;
            }
            if (!finished || CurrentPanel != current)
            {
                // Refused, or the panel has already moved the wizard on by itself.
                return;
            }

            UIDecisionMaker.ResetPanels(this);

            if (_activePanelIndex + 1 >= _panels.Count)
            {
                CloseWizard();
                return;
            }
            current.PanelDeActivate();
            ShowPanel(_activePanelIndex + 1, false);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            btnNext_Click_1(sender, e);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            BasePanel current = CurrentPanel;
            if (CancelBackNavEvent || current == null || _activePanelIndex <= 0)
            {
                return;
            }
            current.PanelDeActivate();
            ShowPanel(_activePanelIndex - 1, true);
        }

        /// <summary>
        /// OK closes a panel's sub-view; where there is none it stands in for Next (the command
        /// console has only OK).
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            BasePanel current = CurrentPanel;
            if (current == null)
            {
                return;
            }
            if (AwaitingPanelOK)
            {
                current.PanelOkAction();
            }
            else
            {
                btnNext_Click_1(sender, e);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (ForceCancel)
            {
                CloseWizard();
                return;
            }
            if (!_canCancelApp)
            {
                Global.MsgBox(this, GetText("CANCEL_DISABLE", "Setup can't be cancelled now."), MsgBoxType.Info);
                return;
            }
            if (Global.MsgBox(this, GetText("TASKBAR", "Setup Manager"), GetText("CANCEL_MSG", "Cancel setup?"),
                MessageBoxButtons.YesNo, MsgBoxType.Question) == DialogResult.Yes)
            {
                SC_Trace.Write("Setup cancelled by the user on panel {0}", _activePanelIndex);
                CloseWizard();
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (CurrentPanel != null)
            {
                CurrentPanel.PanelContentPrint();
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (CurrentPanel != null)
            {
                CurrentPanel.PanelRefresh();
            }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            SummaryPanel summary = CurrentPanel as SummaryPanel;
            if (summary != null)
            {
                summary.CopyList();
            }
        }

        private void lblAbout_Click(object sender, EventArgs e)
        {
            using (About about = new About(this))
            {
                about.ShowDialog(this);
            }
        }

        /// <summary>
        /// The panels set the buttons' Text; the button paints its inner button's text, so the
        /// two are kept the same.
        /// </summary>
        private void button_TextChanged(object sender, EventArgs e)
        {
            ImageButton.ImageButton button = (ImageButton.ImageButton)sender;
            button.text = button.Text;
        }

        #endregion

        #region Form

        private void Main_Load(object sender, EventArgs e)
        {
            SC_Trace.WriteIndent("Main.Main_Load()");
            Text = GetText("TASKBAR", "Setup Manager");
            lblTitle.Text = Text;
            lblAbout.Text = GetText("ABOUT", "About");
            btnBack.text = GetText("BTN_BACK", "Back");
            btnCancel.text = GetText("BTN_CANCEL", "Cancel");
            btnOk.text = GetText("BTN_OK", "OK");
            btnPrint.text = GetText("BTN_PRINT", "Print");
            btnRefresh.text = GetText("BTN_REFRESH", "Refresh");
            btnCopy.text = GetText("BTN_COPY", "Copy");

            // ResetPanels before any panel is active sets up the wizard's path of an installed
            // product; SetPanels then gives the panels of that path. A silent run keeps the
            // console its switches chose.
            if (!Global.bSilentInstall)
            {
                UIDecisionMaker.ResetPanels(this);
            }
            // A start without arguments has not built the dialog list of its path yet; the
            // command-line modes build theirs while their arguments are read.
            if (Global.aDialogs.Count == 0 && Global.ScenarioHandler.AppArgs == null)
            {
                Config.GetDialogs((int)Global.ProductConfig.InstallType, Global.ProductConfig.UItype);
            }
            _panels = Config.SetPanels();
            AttachPanels();
            SC_Trace.WriteUnindent("Done Main.Main_Load(): {0} panels", _panels.Count);
        }

        private void Main_Shown(object sender, EventArgs e)
        {
            Program.LoadingScreen.DoneLoading = true;
            Activate();
            if (_panels.Count > 0)
            {
                ShowPanel(0, false);
            }
        }

        /// <summary>
        /// Closing the window is a Cancel, except when the wizard has finished or a panel ends
        /// the application itself.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!_closeConfirmed && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                btnCancel_Click(this, EventArgs.Empty);
            }
        }

        private void CloseWizard()
        {
            _closeConfirmed = true;
            Close();
        }

        private void lblClose_Click(object sender, EventArgs e)
        {
            btnCancel_Click(sender, e);
        }

        private void header_MouseDown(object sender, MouseEventArgs e)
        {
            _bMouseDown = true;
            _xOffset = Control.MousePosition.X - Left;
            _yOffset = Control.MousePosition.Y - Top;
        }

        private void header_MouseMove(object sender, MouseEventArgs e)
        {
            if (_bMouseDown)
            {
                Left = Control.MousePosition.X - _xOffset;
                Top = Control.MousePosition.Y - _yOffset;
            }
        }

        private void header_MouseUp(object sender, MouseEventArgs e)
        {
            _bMouseDown = false;
        }

        /// <summary>
        /// A text of the product's language resource, or the fallback where it has none.
        /// </summary>
        private static string GetText(string key, string fallback)
        {
            try
            {
                string text = Global.GetString(key);
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("No text for {0}: {1}", key, ex.Message);
            }
            return fallback;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private ImageButton.ImageButton NewButton(string name, int x, int tabIndex, ImageButton.ImageButton.ImageButton_ClickEventHandler click)
        {
            ImageButton.ImageButton button = new ImageButton.ImageButton();
            button.BackColor = Color.White;
            button.ButtonBorderMask = null;
            button.ButtonDownBottomColour = Color.FromArgb(206, 231, 247);
            button.ButtonDownTopColour = Color.FromArgb(206, 231, 247);
            button.ButtonImage = null;
            button.ButtonImageAlign = ContentAlignment.MiddleLeft;
            button.ButtonPressedBottomColour = Color.FromArgb(232, 239, 229);
            button.ButtonPressedTopColour = Color.FromArgb(232, 239, 229);
            button.ButtonUpBottomColour = Color.White;
            button.ButtonUpTopColour = Color.White;
            button.cursor = Cursors.Hand;
            button.Cursor = Cursors.Hand;
            button.DialogResult = DialogResult.None;
            button.disabledFontForeColor = Color.Gray;
            button.enabled = true;
            button.enabledFontForeColor = Color.FromArgb(51, 63, 76);
            button.Font = new Font("Verdana", 9F);
            button.ForeColor = Color.FromArgb(51, 63, 76);
            button.HasBorder = true;
            button.imagePadding = new Padding(0);
            button.Location = new Point(x, 10);
            button.Margin = new Padding(2, 3, 2, 3);
            button.Name = name;
            button.Size = new Size(79, 30);
            button.TabIndex = tabIndex;
            button.text = "";
            button.ImageButton_Clicked += click;
            button.TextChanged += new EventHandler(this.button_TextChanged);
            return button;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlHeader = new Panel();
            this.pnlHeaderStripe = new Panel();
            this.pnlContent = new Panel();
            this.pnlFooterStripe = new Panel();
            this.pnlFooter = new Panel();
            this.lblTitle = new Label();
            this.lblAbout = new Label();
            this.lblClose = new Label();
            this.btnRefresh = NewButton("btnRefresh", 12, 6, new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnRefresh_Click));
            this.btnPrint = NewButton("btnPrint", 94, 4, new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnPrint_Click));
            this.btnCopy = NewButton("btnCopy", 176, 5, new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnCopy_Click));
            this.btnBack = NewButton("btnBack", 300, 1, new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnBack_Click));
            this.btnNext = NewButton("btnNext", 382, 0, new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnNext_Click));
            this.btnCancel = NewButton("btnCancel", 464, 2, new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnCancel_Click));
            this.btnOk = NewButton("btnOk", 464, 3, new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnOk_Click));
            this.pnlHeader.SuspendLayout();
            this.pnlFooter.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = Color.FromArgb(232, 239, 229);
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Controls.Add(this.lblAbout);
            this.pnlHeader.Controls.Add(this.lblClose);
            this.pnlHeader.Location = new Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(555, 40);
            this.pnlHeader.TabIndex = 10;
            this.pnlHeader.MouseDown += new MouseEventHandler(this.header_MouseDown);
            this.pnlHeader.MouseMove += new MouseEventHandler(this.header_MouseMove);
            this.pnlHeader.MouseUp += new MouseEventHandler(this.header_MouseUp);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = false;
            this.lblTitle.BackColor = Color.Transparent;
            this.lblTitle.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.lblTitle.ForeColor = Color.FromArgb(51, 63, 76);
            this.lblTitle.Location = new Point(12, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(420, 18);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.MouseDown += new MouseEventHandler(this.header_MouseDown);
            this.lblTitle.MouseMove += new MouseEventHandler(this.header_MouseMove);
            this.lblTitle.MouseUp += new MouseEventHandler(this.header_MouseUp);
            // 
            // lblAbout
            // 
            this.lblAbout.AutoSize = false;
            this.lblAbout.BackColor = Color.Transparent;
            this.lblAbout.Cursor = Cursors.Hand;
            this.lblAbout.Font = new Font("Verdana", 8.25F, FontStyle.Underline);
            this.lblAbout.ForeColor = Color.FromArgb(0, 113, 198);
            this.lblAbout.Location = new Point(440, 13);
            this.lblAbout.Name = "lblAbout";
            this.lblAbout.Size = new Size(80, 16);
            this.lblAbout.TabIndex = 1;
            this.lblAbout.TextAlign = ContentAlignment.MiddleRight;
            this.lblAbout.Click += new EventHandler(this.lblAbout_Click);
            // 
            // lblClose
            // 
            this.lblClose.BackColor = Color.Transparent;
            this.lblClose.Cursor = Cursors.Hand;
            this.lblClose.Image = global::SourceCode.SetupManager.Properties.Resources.CloseBTN;
            this.lblClose.Location = new Point(528, 12);
            this.lblClose.Name = "lblClose";
            this.lblClose.Size = new Size(16, 16);
            this.lblClose.TabIndex = 2;
            this.lblClose.Click += new EventHandler(this.lblClose_Click);
            // 
            // pnlHeaderStripe
            // 
            this.pnlHeaderStripe.BackColor = Color.FromArgb(108, 125, 142);
            this.pnlHeaderStripe.Location = new Point(0, 40);
            this.pnlHeaderStripe.Name = "pnlHeaderStripe";
            this.pnlHeaderStripe.Size = new Size(555, 1);
            this.pnlHeaderStripe.TabIndex = 11;
            // 
            // pnlContent
            // 
            this.pnlContent.BackColor = Color.FromArgb(249, 250, 248);
            this.pnlContent.ForeColor = Color.FromArgb(51, 63, 76);
            this.pnlContent.Location = new Point(0, 41);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new Size(555, 377);
            this.pnlContent.TabIndex = 0;
            // 
            // pnlFooterStripe
            // 
            this.pnlFooterStripe.BackColor = Color.FromArgb(108, 125, 142);
            this.pnlFooterStripe.Location = new Point(0, 418);
            this.pnlFooterStripe.Name = "pnlFooterStripe";
            this.pnlFooterStripe.Size = new Size(555, 1);
            this.pnlFooterStripe.TabIndex = 12;
            // 
            // pnlFooter
            // 
            this.pnlFooter.BackColor = Color.FromArgb(232, 239, 229);
            this.pnlFooter.Controls.Add(this.btnRefresh);
            this.pnlFooter.Controls.Add(this.btnPrint);
            this.pnlFooter.Controls.Add(this.btnCopy);
            this.pnlFooter.Controls.Add(this.btnBack);
            this.pnlFooter.Controls.Add(this.btnNext);
            this.pnlFooter.Controls.Add(this.btnCancel);
            this.pnlFooter.Controls.Add(this.btnOk);
            this.pnlFooter.Location = new Point(0, 419);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new Size(555, 51);
            this.pnlFooter.TabIndex = 1;
            this.btnRefresh.Visible = false;
            this.btnPrint.Visible = false;
            this.btnCopy.Visible = false;
            this.btnOk.Visible = false;
            // 
            // Main
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(249, 250, 248);
            this.ClientSize = new Size(555, 470);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.pnlHeaderStripe);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlFooterStripe);
            this.Controls.Add(this.pnlFooter);
            this.DoubleBuffered = true;
            this.Font = new Font("Verdana", 8.25F);
            this.ForeColor = Color.FromArgb(51, 63, 76);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.Name = "Main";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosing += new FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new EventHandler(this.Main_Load);
            this.Shown += new EventHandler(this.Main_Shown);
            this.pnlHeader.ResumeLayout(false);
            this.pnlFooter.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
