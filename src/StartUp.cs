/*
 * A topmost progress window shows a progress bar whose text gains one dot every half second, a
 * status label and a title that can be dragged to move the window. Callers push progress through
 * the UpdateProgress overloads, which never move the bar past PositionMax and repaint at once. The
 * screen closes when DoneLoading is set, either right away through BeginInvoke or on the next
 * timer tick.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SourceCode.SetupManager
{
    public class StartUp : Form
    {

        /// <summary>
        /// Drag state: while the button is held, the offsets keep the grabbed point of the title
        /// under the cursor.
        /// </summary>
        private bool bMousDown;
        private int ixoffset;
        private int iyoffset;
        private bool hasShown;
        public int iMin;
        public int iMax = 100;
        /// <summary>
        /// Base text that the dot animation grows from and resets to; bGotText makes the first tick
        /// capture it only once.
        /// </summary>
        private String sTextInfo = "";
        private bool bGotText;

        private System.ComponentModel.IContainer components;
        private Label lblProg;
        public Label lblTitle;
        public XpProgressBar prog;
        public Timer tmrAnimate;
        private Panel panel2;
        private Panel panel1;
        private Panel panel3;
        private Panel panel4;

        /// <summary>
        /// Volatile so the timer tick on the window's thread sees a write made by the loading
        /// thread.
        /// </summary>
        private volatile bool doneLoading;

        public StartUp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by the thread that does the loading to close this screen, which runs its own
        /// message loop on another thread. Before the window exists the next timer tick closes it.
        /// </summary>
        public bool DoneLoading
        {
            get { return doneLoading; }
            set
            {
                doneLoading = value;
                if (value && IsHandleCreated && !IsDisposed)
                {
                    try { BeginInvoke(new MethodInvoker(Close)); }
                    catch (InvalidOperationException) { } // closed meanwhile
                }
            }
        }

        /// <summary>
        /// Used as a busy popup (Global_Setup.ShowBusy): set before Close to stop the animation.
        /// </summary>
        public bool Loaded
        {
            set { if (value) { tmrAnimate.Stop(); } }
        }

        private void StartUp_Load(object sender, EventArgs e)
        {
            prog.Text = "Loading...";
            prog.TextShadowAlpha = 50;
            sTextInfo = prog.Text;
            this.BringToFront();
            this.Refresh(); //show start-up
            tmrAnimate.Start();
        }

        public void UpdateProgress(int Max, int Min, int Val)
        {
            prog.PositionMax = Max;
            prog.PositionMin = Min;
            // A value above the maximum is ignored: with Max 100 and Val 120 the bar keeps its old
            // position.
            if (prog.PositionMax >= Val) { prog.Position = Val; }
            prog.Refresh();
        }

        public void UpdateProgress(int Val)
        {
            if (prog.PositionMax >= Val) { prog.Position = Val; }
            prog.Refresh();
        }

        public void UpdateProgress()
        {
            // Steps by one and stops at the maximum: 99 becomes 100, then stays at 100.
            if (prog.PositionMax > prog.Position) { prog.Position += 1; }
            prog.Refresh();
        }

        public void UpdateProgress(string sText)
        {
            if (prog.PositionMax > prog.Position) { prog.Position += 1; }
            // SetInfo repaints the whole form, not just the bar.
            SetInfo(sText);
            prog.Refresh();
        }

        public void UpdateProgress(string sText, string sHeader)
        {
            if (prog.PositionMax > prog.Position) { prog.Position += 1; }
            SetInfo(sText);
            lblTitle.Text = sHeader;
            prog.Refresh();
        }

        public void SetText(string sText)
        {
            prog.Text=sText;
            prog.Refresh(); 
        }
        private void SetInfo(string sText)
        {
            lblProg.Visible = true;
            lblProg.Text = sText;
            this.Refresh();

        }
        public void EndDialog(int iSeconds)
        {
            // Blocks the calling thread for the whole wait; on the window's own thread, nothing
            // repaints until Dispose.
            System.Threading.Thread.Sleep(iSeconds*1000);
            this.Dispose();
        }

        private void tmrAnimate_Tick(object sender, EventArgs e)
        {
            if (doneLoading)
            {
                // Stopped before Close so no further tick runs against a closing form.
                tmrAnimate.Stop();
                Close();
                return;
            }
            if (!bGotText)
            {
                bGotText = true;
                sTextInfo = prog.Text;
            }
            // With base "Loading..." (10 characters) the text grows to 8 extra dots, then resets,
            // giving 9 states at 500 ms each, a 4.5 s cycle.
            if (prog.Text.Length - sTextInfo.Length < 8) { prog.Text += "."; } else { prog.Text = sTextInfo; }
            this.Refresh();
        }

        private void lblTitle_MouseMove(object sender, MouseEventArgs e)
        {
            if (bMousDown)
            {
                // Uses screen coordinates, so moving the window under the cursor does not change
                // the result.
                this.Left = Control.MousePosition.X - ixoffset;
                this.Top = Control.MousePosition.Y - iyoffset;
            }
        }

        private void lblTitle_MouseUp(object sender, MouseEventArgs e)
        {
            bMousDown = false;
        }

        private void lblTitle_MouseDown(object sender, MouseEventArgs e)
        {
            bMousDown = true;
            // Cursor at X 500 with Left 400 gives an offset of 100, which holds while dragging.
            ixoffset = Control.MousePosition.X - this.Left;
            iyoffset = Control.MousePosition.Y - this.Top;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container owns tmrAnimate, so disposing it also disposes the timer.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Manual start position means the caller must set Location before showing the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblProg = new Label();
            this.lblTitle = new Label();
            this.tmrAnimate = new Timer(this.components);
            this.panel2 = new Panel();
            this.panel1 = new Panel();
            this.panel3 = new Panel();
            this.panel4 = new Panel();
            this.prog = new XpProgressBar();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblProg
            // 
            this.lblProg.AutoSize = true;
            this.lblProg.BackColor = Color.Transparent;
            this.lblProg.Font = new Font("Verdana", 9F);
            this.lblProg.ForeColor = Color.Black;
            this.lblProg.Location = new Point(17, 63);
            this.lblProg.MaximumSize = new Size(324, 0);
            this.lblProg.MinimumSize = new Size(324, 0);
            this.lblProg.Name = "lblProg";
            this.lblProg.Size = new Size(324, 14);
            this.lblProg.TabIndex = 1;
            this.lblProg.Visible = false;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = Color.Transparent;
            this.lblTitle.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.lblTitle.ForeColor = Color.FromArgb(51, 63, 76);
            this.lblTitle.Location = new Point(24, 23);
            this.lblTitle.Margin = new Padding(2, 0, 2, 0);
            this.lblTitle.MaximumSize = new Size(324, 0);
            this.lblTitle.MinimumSize = new Size(324, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(324, 14);
            this.lblTitle.TabIndex = 5;
            this.lblTitle.Text = "CALRELIO Setup Manager";
            this.lblTitle.MouseDown += new MouseEventHandler(this.lblTitle_MouseDown);
            this.lblTitle.MouseMove += new MouseEventHandler(this.lblTitle_MouseMove);
            this.lblTitle.MouseUp += new MouseEventHandler(this.lblTitle_MouseUp);
            // 
            // tmrAnimate
            // 
            this.tmrAnimate.Interval = 500;
            this.tmrAnimate.Tick += new EventHandler(this.tmrAnimate_Tick);
            // 
            // panel2
            // 
            this.panel2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel2.BackColor = Color.FromArgb(232, 239, 229);
            this.panel2.Controls.Add(this.lblTitle);
            this.panel2.Location = new Point(-22, -11);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(474, 51);
            this.panel2.TabIndex = 11;
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.BackColor = Color.FromArgb(232, 239, 229);
            this.panel1.Location = new Point(-22, 178);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(474, 105);
            this.panel1.TabIndex = 10;
            // 
            // panel3
            // 
            this.panel3.BackColor = Color.FromArgb(108, 125, 142);
            this.panel3.Location = new Point(0, 39);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(597, 1);
            this.panel3.TabIndex = 64;
            // 
            // panel4
            // 
            this.panel4.BackColor = Color.FromArgb(108, 125, 142);
            this.panel4.Location = new Point(0, 178);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(597, 1);
            this.panel4.TabIndex = 65;
            // 
            // prog
            // 
            this.prog.ColorBackGround = Color.FromArgb(249, 250, 248);
            this.prog.ColorBarBorder = Color.FromArgb(232, 239, 229);
            this.prog.ColorBarCenter = Color.FromArgb(206, 231, 247);
            this.prog.ColorText = Color.Black;
            this.prog.Font = new Font("Verdana", 8F);
            this.prog.GradientStyle = GradientMode.Vertical;
            this.prog.Location = new Point(17, 140);
            this.prog.Margin = new Padding(1);
            this.prog.Name = "prog";
            this.prog.Position = 50;
            this.prog.PositionMax = 100;
            this.prog.PositionMin = 0;
            this.prog.ShadowColor = Color.White;
            this.prog.ShadowX = 1;
            this.prog.ShadowY = -1;
            this.prog.Size = new Size(321, 25);
            this.prog.SteepDistance = 0;
            this.prog.SteepWidth = 5;
            this.prog.TabIndex = 0;
            this.prog.Text = "Loading..";
            // 
            // StartUp
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(249, 250, 248);
            this.ClientSize = new Size(353, 218);
            this.ControlBox = false;
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblProg);
            this.Controls.Add(this.prog);
            this.Cursor = Cursors.WaitCursor;
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "StartUp";
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
            this.TransparencyKey = Color.FromArgb(0, 64, 0);
            this.Load += new EventHandler(this.StartUp_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
