namespace SourceCode.SetupManager.Panels
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using SourceCode.Install.Common.Classes;

    /// <summary>
    /// Opening panel: the welcome text and whether this run is logged. The path that follows it
    /// is worked out when it is left (UIDecisionMaker.ResetPanels, case WelcomePanel). Config
    /// also shows it alone, with another text, when a product has no panels to show.
    /// </summary>
    public class WelcomePanel : IntroEndBasePanel
    {
        public WelcomePanel()
        {
            InitializeComponent();
            // Texts are set at construction, so they are in place before SetInfo or the first
            // activation.
            LocalizePanel();
        }

        #region Panel Methods

        protected override void LocalizePanel()
        {
            // The base texts come first, so the ones set below win where both set the same
            // control.
            base.LocalizePanel();
            this.lblHeading.Text = Global.GetString("WELCOME_HEADING");
            this.lblWelcome.Text = Global.GetString("WELCOME_TEXT");
            this.cbLog.Text = Global.GetString("WELCOME_LOG");
            this.lblInfo.Text = Global.GetString("WELCOME_INFO");
            _helpIndex = Global.GetString("WELCOME_INDEX");
            _helpTopic = Global.GetString("WELCOME_HELP");
        }

        /// <summary>
        /// The line at the foot of the panel; an empty text hides what the product had there.
        /// </summary>
        public void SetInfo(string sInfo)
        {
            this.lblInfo.Text = sInfo;
        }

        public override void ActivatePanel()
        {
            // The stored choice replaces the designer's checked default each time the panel is
            // shown.
            this.cbLog.Checked = Global.bLog;
            base.ActivatePanel();
        }

        /// <summary>
        /// The log choice is kept by both the wizard and the setup routines, which read it from
        /// different places.
        /// </summary>
        public override bool FinishPanel()
        {
            // A hidden checkbox leaves both log flags as they were.
            if (this.cbLog.Visible)
            {
                Global.bLog = this.cbLog.Checked;
                Global_Setup.bLog = this.cbLog.Checked;
                SC_Trace.Write("Logging chosen on the welcome panel: {0}", this.cbLog.Checked);
            }
            return base.FinishPanel();
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.lblWelcome = new System.Windows.Forms.Label();
            this.cbLog = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Bold);
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(113)))));
            this.lblHeading.Location = new System.Drawing.Point(190, 40);
            this.lblHeading.MaximumSize = new System.Drawing.Size(340, 0);
            // 
            // pbImage
            // 
            this.pbImage.BackColor = System.Drawing.Color.Transparent;
            this.pbImage.Image = global::SourceCode.SetupManager.Properties.Resources.WelcomeScreenGraphic;
            this.pbImage.Location = new System.Drawing.Point(20, 40);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(150, 240);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbImage.TabIndex = 12;
            this.pbImage.TabStop = false;
            // 
            // lblWelcome
            // 
            this.lblWelcome.BackColor = System.Drawing.Color.Transparent;
            this.lblWelcome.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblWelcome.Location = new System.Drawing.Point(192, 90);
            this.lblWelcome.Name = "lblWelcome";
            this.lblWelcome.Size = new System.Drawing.Size(340, 160);
            this.lblWelcome.TabIndex = 13;
            // 
            // cbLog
            // 
            this.cbLog.AutoSize = true;
            this.cbLog.BackColor = System.Drawing.Color.Transparent;
            this.cbLog.Checked = true;
            this.cbLog.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbLog.Font = new System.Drawing.Font("Verdana", 9F);
            this.cbLog.Location = new System.Drawing.Point(195, 262);
            this.cbLog.Name = "cbLog";
            this.cbLog.TabIndex = 0;
            this.cbLog.UseVisualStyleBackColor = false;
            // 
            // WelcomePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.pbImage);
            this.Controls.Add(this.lblWelcome);
            this.Controls.Add(this.cbLog);
            this.Name = "WelcomePanel";
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox pbImage;
        public System.Windows.Forms.Label lblWelcome;
        public System.Windows.Forms.CheckBox cbLog;
    }
}
