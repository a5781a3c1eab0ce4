namespace SourceCode.SetupManager.Panels
{
    partial class ConfigProgressPanel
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
            this.components = new System.ComponentModel.Container();
            this.lblComponentInfo = new System.Windows.Forms.Label();
            this.tmrEvent = new System.Windows.Forms.Timer(this.components);
            this.tmrCfg = new System.Windows.Forms.Timer(this.components);
            this.lstInfo = new SourceCode.SetupManager.DetailList();
            this.TotalProgress = new SourceCode.SetupManager.XpProgressBar();
            this.ComponentProgress = new SourceCode.SetupManager.XpProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblComponent = new System.Windows.Forms.Label();
            this.lblOverall = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.lstInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(21, 23);
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(23, 336);
            this.lblInfo.MaximumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.MinimumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.Size = new System.Drawing.Size(510, 33);
            // 
            // lblComponentInfo
            // 
            this.lblComponentInfo.AutoEllipsis = true;
            this.lblComponentInfo.BackColor = System.Drawing.Color.Transparent;
            this.lblComponentInfo.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblComponentInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblComponentInfo.Location = new System.Drawing.Point(185, 317);
            this.lblComponentInfo.MaximumSize = new System.Drawing.Size(500, 35);
            this.lblComponentInfo.MinimumSize = new System.Drawing.Size(300, 22);
            this.lblComponentInfo.Name = "lblComponentInfo";
            this.lblComponentInfo.Size = new System.Drawing.Size(334, 22);
            this.lblComponentInfo.TabIndex = 21;
            this.lblComponentInfo.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lstInfo
            // 
            this.lstInfo.AllowUserToAddRows = false;
            this.lstInfo.AllowUserToDeleteRows = false;
            this.lstInfo.AllowUserToResizeRows = false;
            this.lstInfo.BackgroundColor = System.Drawing.Color.White;
            this.lstInfo.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.lstInfo.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.lstInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.lstInfo.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.lstInfo.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.lstInfo.Location = new System.Drawing.Point(25, 59);
            this.lstInfo.Name = "lstInfo";
            this.lstInfo.RowHeadersVisible = false;
            this.lstInfo.RowTemplate.Height = 20;
            this.lstInfo.Size = new System.Drawing.Size(498, 198);
            this.lstInfo.StandardTab = true;
            this.lstInfo.TabIndex = 22;
            this.lstInfo.TabStop = false;
            // 
            // TotalProgress
            // 
            this.TotalProgress.ColorBackGround = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.TotalProgress.ColorBarBorder = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.TotalProgress.ColorBarCenter = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.TotalProgress.ColorText = System.Drawing.Color.Black;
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
            this.TotalProgress.TabIndex = 42;
            // 
            // ComponentProgress
            // 
            this.ComponentProgress.ColorBackGround = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.ComponentProgress.ColorBarBorder = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.ComponentProgress.ColorBarCenter = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.ComponentProgress.ColorText = System.Drawing.Color.Black;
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
            this.ComponentProgress.TabIndex = 41;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblStatus.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblStatus.Location = new System.Drawing.Point(22, 320);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(53, 14);
            this.lblStatus.TabIndex = 48;
            this.lblStatus.Text = "Status:";
            this.lblStatus.UseMnemonic = false;
            // 
            // lblComponent
            // 
            this.lblComponent.AutoSize = true;
            this.lblComponent.BackColor = System.Drawing.Color.Transparent;
            this.lblComponent.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblComponent.Location = new System.Drawing.Point(22, 295);
            this.lblComponent.Name = "lblComponent";
            this.lblComponent.Size = new System.Drawing.Size(140, 14);
            this.lblComponent.TabIndex = 47;
            this.lblComponent.Text = "Component progress";
            this.lblComponent.UseMnemonic = false;
            // 
            // lblOverall
            // 
            this.lblOverall.AutoSize = true;
            this.lblOverall.BackColor = System.Drawing.Color.Transparent;
            this.lblOverall.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblOverall.Location = new System.Drawing.Point(23, 270);
            this.lblOverall.Name = "lblOverall";
            this.lblOverall.Size = new System.Drawing.Size(98, 14);
            this.lblOverall.TabIndex = 46;
            this.lblOverall.Text = "Total progress";
            this.lblOverall.UseMnemonic = false;
            // 
            // ConfigProgressPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.lblOverall);
            this.Controls.Add(this.lblComponent);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.TotalProgress);
            this.Controls.Add(this.ComponentProgress);
            this.Controls.Add(this.lstInfo);
            this.Controls.Add(this.lblComponentInfo);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ConfigProgressPanel";
            this.Load += new System.EventHandler(this.ProgressPanel_Load);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.lblComponentInfo, 0);
            this.Controls.SetChildIndex(this.lstInfo, 0);
            this.Controls.SetChildIndex(this.ComponentProgress, 0);
            this.Controls.SetChildIndex(this.TotalProgress, 0);
            this.Controls.SetChildIndex(this.lblStatus, 0);
            this.Controls.SetChildIndex(this.lblComponent, 0);
            this.Controls.SetChildIndex(this.lblOverall, 0);
            ((System.ComponentModel.ISupportInitialize)(this.lstInfo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblComponentInfo;
        private System.Windows.Forms.Timer tmrEvent;
        private System.Windows.Forms.Timer tmrCfg;
        private DetailList lstInfo;
        private XpProgressBar TotalProgress;
        private XpProgressBar ComponentProgress;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblComponent;
        private System.Windows.Forms.Label lblOverall;
    }
}
