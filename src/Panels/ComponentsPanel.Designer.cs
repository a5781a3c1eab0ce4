using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.TreeView;
using SourceCode.SetupManager.Files;
using System.Web.Services;

namespace SourceCode.SetupManager.Panels
{
    public partial class ComponentsPanel
    {
        private System.ComponentModel.IContainer components = null;
        private SourceCode.TreeView.InstallerTreeView tvComps;
        private Panel panelIssues;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentsPanel));
            this.tvComps = new SourceCode.TreeView.InstallerTreeView();
            this.panelIssues = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(21, 23);
            // 
            // lblInfo
            // 
            this.lblInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(22, 333);
            this.lblInfo.MaximumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.MinimumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.Size = new System.Drawing.Size(510, 37);
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // tvComps
            // 
            this.tvComps.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvComps.Checkboxes = false;
            this.tvComps.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tvComps.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.tvComps.Location = new System.Drawing.Point(25, 59);
            this.tvComps.Name = "tvComps";
            this.tvComps.Nodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("tvComps.Nodes")));
            this.tvComps.Size = new System.Drawing.Size(498, 257);
            this.tvComps.TabIndex = 12;
            this.tvComps.Valid = false;
            this.tvComps.Validating = false;
            // 
            // panelIssues
            // 
            this.panelIssues.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.panelIssues.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelIssues.Location = new System.Drawing.Point(0, 0);
            this.panelIssues.Name = "panelIssues";
            this.panelIssues.Size = new System.Drawing.Size(551, 370);
            this.panelIssues.TabIndex = 14;
            this.panelIssues.Visible = false;
            // 
            // ComponentsPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.tvComps);
            this.Controls.Add(this.panelIssues);
            this.Name = "ComponentsPanel";
            this.Load += new System.EventHandler(this.Components_Load);
            this.Controls.SetChildIndex(this.panelIssues, 0);
            this.Controls.SetChildIndex(this.tvComps, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
