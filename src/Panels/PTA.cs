/*
 * A setup wizard panel offers two visible radio choices and keeps the result in the config
 * variable [PTA_OPTION] as "ClientWindows" or "ClientKerberos". LocalizePanel sets the texts and
 * preselects a button from the variable, or, when the variable holds neither value, from whether
 * the product is already installed. ActivatePanel may hide the panel while panels are being
 * skipped and the variable already has a value. FinishPanel writes the checked choice back.
 */
using System.Windows.Forms;
using System.Text;
using Microsoft.Win32;
using SourceCode.Install.Common;
using SourceCode.Install.Windows;
using SourceCode.Install.Package;

namespace SourceCode.SetupManager.Panels
{
    public class PTA : ContentBasePanel
    {
        #region Private Variables

        /// <summary>
        /// Set once the panel is kept because [PTA_OPTION] was empty; from then on ActivatePanel no
        /// longer hides the panel, even after FinishPanel has filled the variable.
        /// </summary>
        private bool _doNotSkip = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton rbWin;
        private System.Windows.Forms.RadioButton rbKer;
        /// <summary>
        /// Hidden by the designer and not read by FinishPanel, so checking it leaves [PTA_OPTION]
        /// unchanged.
        /// </summary>
        private System.Windows.Forms.RadioButton rbOth;
        #endregion

        #region Construction / Destruction

        public PTA()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            LocalizePanel();

            if (ParentForm is Main)
                (ParentForm as Main).Refresh();
        }

        #endregion

        #region Public Methods

        public override void ActivatePanel()
        {
            base.ActivatePanel();

            //Hide the panel if it has been chosen NOT to be built by the user
            if (!_doNotSkip)
            {
                if (Global.SkipPanels)
                {
                    // The panel is hidden only when a saved choice already exists to install with.
                    if (!Config.VariableEmpty("[PTA_OPTION]"))
                    {
                        HidePanel("PTA", -1);
                    }
                    else
                    {
                        _doNotSkip = true;
                    }
                }
            }
        }

        #endregion

        #region Protected Methods

        protected override void LocalizePanel()
        {
            lblHeading.Text = Global.GetString("PTA_HEADING");
            rbWin.Text = Global.GetString("PTA_WIN");
            rbKer.Text = Global.GetString("PTA_KER");
            lblInfo.Text = Global.GetString("PTA_INFO");

            // The index entry in the help localization
            _helpIndex = Global.GetString("PTA_INDEX");

            // The topic entry in the help localization
            _helpTopic = Global.GetString("PTA_HELP");

            // Check the toggle if it has a value
            switch (Config.GetVariable("[PTA_OPTION]"))
            {
                // A saved value wins over the install-state default; returning here skips that
                // fallback, so "ClientKerberos" checks rbKer even on a fresh install.
                case "ClientWindows":
                    rbWin.Checked = true;
                    return;
                case "ClientKerberos":
                    rbKer.Checked = true;
                    return;
            }

            // Fresh install of K2
            if (!Global.ProductConfig.ProductInstalled)
            {
                // With no usable saved value, a fresh install defaults to Windows and an existing
                // install to Kerberos.
                rbWin.Checked = true;
            }
            else
            {
                rbKer.Checked = true;
            }
        }

        /// <summary>
        /// Returns true in every case; if neither visible button is checked, the earlier value of
        /// [PTA_OPTION] stays.
        /// </summary>
        public override bool FinishPanel()
        {
            // Save the installed components for the Install to use
            if (rbWin.Checked)
            {
                Config.SetVariable("[PTA_OPTION]", "ClientWindows");
            }
            else if (rbKer.Checked)
            {
                Config.SetVariable("[PTA_OPTION]", "ClientKerberos");
            }

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.rbWin = new System.Windows.Forms.RadioButton();
            this.rbKer = new System.Windows.Forms.RadioButton();
            this.rbOth = new System.Windows.Forms.RadioButton();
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
            // 
            // rbWin
            // 
            this.rbWin.AutoSize = true;
            this.rbWin.BackColor = System.Drawing.Color.Transparent;
            this.rbWin.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbWin.Checked = true;
            this.rbWin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbWin.Font = new System.Drawing.Font("Verdana", 9F);
            this.rbWin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.rbWin.Location = new System.Drawing.Point(25, 57);
            this.rbWin.MaximumSize = new System.Drawing.Size(500, 0);
            this.rbWin.MinimumSize = new System.Drawing.Size(500, 0);
            this.rbWin.Name = "rbWin";
            this.rbWin.Size = new System.Drawing.Size(500, 18);
            this.rbWin.TabIndex = 1;
            this.rbWin.TabStop = true;
            this.rbWin.Text = "Windows:";
            this.rbWin.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbWin.UseVisualStyleBackColor = false;
            // 
            // rbKer
            // 
            this.rbKer.AutoSize = true;
            this.rbKer.BackColor = System.Drawing.Color.Transparent;
            this.rbKer.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbKer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbKer.Font = new System.Drawing.Font("Verdana", 9F);
            this.rbKer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.rbKer.Location = new System.Drawing.Point(25, 79);
            this.rbKer.MaximumSize = new System.Drawing.Size(510, 40);
            this.rbKer.MinimumSize = new System.Drawing.Size(510, 40);
            this.rbKer.Name = "rbKer";
            this.rbKer.Size = new System.Drawing.Size(510, 40);
            this.rbKer.TabIndex = 2;
            this.rbKer.Text = "Kerberos:";
            this.rbKer.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbKer.UseVisualStyleBackColor = false;
            // 
            // rbOth
            // 
            this.rbOth.AutoSize = true;
            this.rbOth.BackColor = System.Drawing.Color.Transparent;
            this.rbOth.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbOth.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbOth.Font = new System.Drawing.Font("Verdana", 9F);
            this.rbOth.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.rbOth.Location = new System.Drawing.Point(25, 105);
            this.rbOth.MaximumSize = new System.Drawing.Size(500, 0);
            this.rbOth.MinimumSize = new System.Drawing.Size(500, 0);
            this.rbOth.Name = "rbOth";
            this.rbOth.Size = new System.Drawing.Size(500, 18);
            this.rbOth.TabIndex = 13;
            this.rbOth.Text = "Other (Advanced):";
            this.rbOth.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbOth.UseVisualStyleBackColor = false;
            this.rbOth.Visible = false;
            // 
            // PTA
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.rbOth);
            this.Controls.Add(this.rbKer);
            this.Controls.Add(this.rbWin);
            this.Name = "PTA";
            this.Controls.SetChildIndex(this.rbWin, 0);
            this.Controls.SetChildIndex(this.rbKer, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.rbOth, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion


    }
}
