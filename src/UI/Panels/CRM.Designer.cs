namespace SourceCode.SetupManager.UI.Panels 
{
    partial class CRM 
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CRM));
            this.txtDefaultGroup = new System.Windows.Forms.TextBox();
            this.lblDefaultGroup = new System.Windows.Forms.Label();
            this.lblDefaultServer = new System.Windows.Forms.Label();
            this.txtUserDefined = new System.Windows.Forms.TextBox();
            this.cbCRM = new System.Windows.Forms.CheckBox();
            this.pnlAll = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.lblCL = new System.Windows.Forms.Label();
            this.btnTest = new ImageButton.ImageButton();
            this.pnlAll.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12.0F);
            this.lblHeading.Location = new System.Drawing.Point(21, 23);
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(22, 318);
            this.lblInfo.MaximumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.MinimumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            // 
            // txtDefaultGroup
            // 
            this.txtDefaultGroup.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtDefaultGroup.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtDefaultGroup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtDefaultGroup.Location = new System.Drawing.Point(143, 40);
            this.txtDefaultGroup.Name = "txtDefaultGroup";
            this.txtDefaultGroup.Size = new System.Drawing.Size(361, 22);
            this.txtDefaultGroup.TabIndex = 11;
            // 
            // lblDefaultGroup
            // 
            this.lblDefaultGroup.AutoSize = true;
            this.lblDefaultGroup.BackColor = System.Drawing.Color.Transparent;
            this.lblDefaultGroup.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDefaultGroup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblDefaultGroup.Location = new System.Drawing.Point(3, 42);
            this.lblDefaultGroup.Name = "lblDefaultGroup";
            this.lblDefaultGroup.Size = new System.Drawing.Size(135, 14);
            this.lblDefaultGroup.TabIndex = 81;
            this.lblDefaultGroup.Text = "CRM Stroage Group:";
            // 
            // lblDefaultServer
            // 
            this.lblDefaultServer.AutoSize = true;
            this.lblDefaultServer.BackColor = System.Drawing.Color.Transparent;
            this.lblDefaultServer.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDefaultServer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblDefaultServer.Location = new System.Drawing.Point(3, 10);
            this.lblDefaultServer.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.lblDefaultServer.Name = "lblDefaultServer";
            this.lblDefaultServer.Size = new System.Drawing.Size(84, 14);
            this.lblDefaultServer.TabIndex = 84;
            this.lblDefaultServer.Text = "CRM Server:";
            // 
            // txtUserDefined
            // 
            this.txtUserDefined.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtUserDefined.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtUserDefined.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtUserDefined.Location = new System.Drawing.Point(143, 8);
            this.txtUserDefined.Name = "txtUserDefined";
            this.txtUserDefined.Size = new System.Drawing.Size(361, 22);
            this.txtUserDefined.TabIndex = 10;
            // 
            // cbCRM
            // 
            this.cbCRM.AutoSize = true;
            this.cbCRM.BackColor = System.Drawing.Color.Transparent;
            this.cbCRM.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbCRM.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbCRM.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.cbCRM.Location = new System.Drawing.Point(25, 56);
            this.cbCRM.Name = "cbCRM";
            this.cbCRM.Size = new System.Drawing.Size(206, 18);
            this.cbCRM.TabIndex = 85;
            this.cbCRM.Text = "Enable Exchange Integration";
            this.cbCRM.UseVisualStyleBackColor = false;
            this.cbCRM.CheckedChanged += new System.EventHandler(this.CbCrmCheckedChanged);
            // 
            // pnlAll
            // 
            this.pnlAll.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.pnlAll.Controls.Add(this.label1);
            this.pnlAll.Controls.Add(this.lblCL);
            this.pnlAll.Controls.Add(this.btnTest);
            this.pnlAll.Controls.Add(this.lblDefaultServer);
            this.pnlAll.Controls.Add(this.lblDefaultGroup);
            this.pnlAll.Controls.Add(this.txtUserDefined);
            this.pnlAll.Controls.Add(this.txtDefaultGroup);
            this.pnlAll.Enabled = false;
            this.pnlAll.Location = new System.Drawing.Point(19, 74);
            this.pnlAll.Name = "pnlAll";
            this.pnlAll.Size = new System.Drawing.Size(532, 157);
            this.pnlAll.TabIndex = 86;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Firebrick;
            this.label1.Location = new System.Drawing.Point(139, 40);
            this.label1.MaximumSize = new System.Drawing.Size(3, 22);
            this.label1.MinimumSize = new System.Drawing.Size(3, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(3, 22);
            this.label1.TabIndex = 87;
            // 
            // btnTest
            // 
            this.btnTest.BackColor = System.Drawing.Color.Transparent;
            this.btnTest.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnTest.ButtonBorderMask = null;
            this.btnTest.ButtonDownBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnTest.ButtonDownTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnTest.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnTest.ButtonFocusImage")));
            this.btnTest.ButtonImage = null;
            this.btnTest.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTest.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnTest.ButtonPressedTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnTest.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnTest.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnTest.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTest.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTest.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnTest.disabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(155)))), ((int)(((byte)(159)))));
            this.btnTest.enabled = true;
            this.btnTest.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTest.Font = new System.Drawing.Font("Verdana", 9F);
            this.btnTest.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTest.HasBorder = true;
            this.btnTest.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnTest.Location = new System.Drawing.Point(424, 68);
            this.btnTest.Margin = new System.Windows.Forms.Padding(0);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(80, 23);
            this.btnTest.TabIndex = 85;
            this.btnTest.text = "&Test";
            this.btnTest.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.BtnTestClick);
            // 
            // lblCL
            // 
            this.lblCL.AutoSize = true;
            this.lblCL.BackColor = System.Drawing.Color.Firebrick;
            this.lblCL.Location = new System.Drawing.Point(139, 8);
            this.lblCL.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblCL.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblCL.Name = "lblCL";
            this.lblCL.Size = new System.Drawing.Size(3, 22);
            this.lblCL.TabIndex = 87;
            // 
            // CRM
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.pnlAll);
            this.Controls.Add(this.cbCRM);
            this.Name = "CRM";
            this.Load += new System.EventHandler(this.CrmLoad);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.cbCRM, 0);
            this.Controls.SetChildIndex(this.pnlAll, 0);
            this.pnlAll.ResumeLayout(false);
            this.pnlAll.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtDefaultGroup;
        private System.Windows.Forms.Label lblDefaultGroup;
        private System.Windows.Forms.Label lblDefaultServer;
        private System.Windows.Forms.TextBox txtUserDefined;
        private System.Windows.Forms.CheckBox cbCRM;
        private System.Windows.Forms.Panel pnlAll;
        private ImageButton.ImageButton btnTest;
        private System.Windows.Forms.Label lblCL;
        private System.Windows.Forms.Label label1;
    }
}
