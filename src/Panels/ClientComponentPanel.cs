/*
 * Offers two radio buttons, one to join an existing environment and one to configure it, and
 * relocalizes their text on every activation before the base panel runs. FinishPanel only traces
 * the choice, marks the panel shown and accepts. The choice itself stays in the public radio
 * buttons, where other panels read it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.Panels
{
    /// <summary>
    /// Client-only installs: the client either joins an environment that is already configured
    /// or configures the environment itself. HostServerPanel reads rbConfigureEnv to decide
    /// whether it fills in the host server settings for the client.
    /// </summary>
    public class ClientComponentPanel : ContentBasePanel
    {
        public RadioButton rbExistingEnv;
        /// <summary>
        /// rbExistingEnv is checked in InitializeComponent, so if the user clicks nothing,
        /// rbConfigureEnv stays unchecked and the trace says existing.
        /// </summary>
        public RadioButton rbConfigureEnv;

        public ClientComponentPanel()
        {
            InitializeComponent();
        }

        public override void ActivatePanel()
        {
            LocalizePanel();
            base.ActivatePanel();
        }

        protected override void LocalizePanel()
        {
            lblHeading.Text = Global.GetString("CLIENT_HEADING");
            lblInfo.Text = Global.GetString("CLIENT_INFO");
            rbExistingEnv.Text = Global.GetString("CLIENT_EXISTING_ENV");
            rbConfigureEnv.Text = Global.GetString("CLIENT_CONFIGURE_ENV");

            _helpIndex = Global.GetString("CLIENT_INDEX");
            _helpTopic = Global.GetString("CLIENT_HELP");
        }

        public override bool FinishPanel()
        {
            SC_Trace.Write("Client environment: {0}", rbConfigureEnv.Checked ? "configure" : "existing");
            DialogShown = true;
            return true;
        }

        private void InitializeComponent()
        {
            this.rbExistingEnv = new RadioButton();
            this.rbConfigureEnv = new RadioButton();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new Font("Verdana", 12F);
            this.lblHeading.Location = new Point(20, 21);
            // 
            // rbExistingEnv
            // 
            this.rbExistingEnv.AutoSize = true;
            this.rbExistingEnv.BackColor = Color.Transparent;
            this.rbExistingEnv.Checked = true;
            this.rbExistingEnv.FlatStyle = FlatStyle.Flat;
            this.rbExistingEnv.Font = new Font("Verdana", 9F);
            this.rbExistingEnv.ForeColor = Color.FromArgb(51, 63, 76);
            this.rbExistingEnv.Location = new Point(25, 70);
            this.rbExistingEnv.Name = "rbExistingEnv";
            this.rbExistingEnv.TabIndex = 1;
            this.rbExistingEnv.TabStop = true;
            this.rbExistingEnv.Text = "Use an existing environment";
            this.rbExistingEnv.UseVisualStyleBackColor = false;
            // 
            // rbConfigureEnv
            // 
            this.rbConfigureEnv.AutoSize = true;
            this.rbConfigureEnv.BackColor = Color.Transparent;
            this.rbConfigureEnv.FlatStyle = FlatStyle.Flat;
            this.rbConfigureEnv.Font = new Font("Verdana", 9F);
            this.rbConfigureEnv.ForeColor = Color.FromArgb(51, 63, 76);
            this.rbConfigureEnv.Location = new Point(25, 100);
            this.rbConfigureEnv.Name = "rbConfigureEnv";
            this.rbConfigureEnv.TabIndex = 2;
            this.rbConfigureEnv.Text = "Configure the environment";
            this.rbConfigureEnv.UseVisualStyleBackColor = false;
            // 
            // ClientComponentPanel
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.rbExistingEnv);
            this.Controls.Add(this.rbConfigureEnv);
            this.Name = "ClientComponentPanel";
            this.Controls.SetChildIndex(this.rbExistingEnv, 0);
            this.Controls.SetChildIndex(this.rbConfigureEnv, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
