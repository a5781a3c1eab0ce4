using SourceCode.Install.Common.Classes;
using System.Windows.Forms;

namespace SourceCode.SetupManager.UI.Controls
{
    public sealed class WinFeatureControl : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblTitle;
        private Label cbAction;

        public ProductConfig.WindowsFeature Feature { get; set; }

        // The Windows function a function row stands for (the Actions panel's former SC_Winfn).
        public string ServiceName { get; set; } = string.Empty;

        public WinFeatureControl()
        {
            InitializeComponent();
        }

        public WinFeatureControl(string title, string display)
        {
            InitializeComponent();
            if (title.Equals(string.Empty))
            {
                Height = 27;
                cbAction.Top = cbAction.Top - 27;
            }
            cbAction.Text = display;
            lblTitle.Text = title;
            Left = 0;
            BackColor = System.Drawing.Color.Transparent;
        }

        public WinFeatureControl(string title, string display, string windowsFunction) : this(title, display)
        {
            ServiceName = windowsFunction ?? string.Empty;
        }

        public WinFeatureControl(ProductConfig.WindowsFeature windowsFeature)
        {
            InitializeComponent();
            Height = 27;
            cbAction.Top = cbAction.Top - 27;

            Feature = windowsFeature;
            cbAction.Text = Feature.Name;
            Left = 0;
            BackColor = System.Drawing.Color.Transparent;
        }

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
            this.cbAction = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbAction
            // 
            this.cbAction.AutoSize = true;
            this.cbAction.Font = new System.Drawing.Font("Arial", 9.75F);
            this.cbAction.Location = new System.Drawing.Point(37, 35);
            this.cbAction.MaximumSize = new System.Drawing.Size(460, 0);
            this.cbAction.MinimumSize = new System.Drawing.Size(460, 0);
            this.cbAction.Name = "cbAction";
            this.cbAction.Size = new System.Drawing.Size(460, 16);
            this.cbAction.TabIndex = 4;
            this.cbAction.Text = "Windows action";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(10, 8);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(0, 16);
            this.lblTitle.TabIndex = 3;
            // 
            // WinFeatureControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.cbAction);
            this.Controls.Add(this.lblTitle);
            this.MaximumSize = new System.Drawing.Size(500, 0);
            this.MinimumSize = new System.Drawing.Size(500, 29);
            this.Name = "SC_Winfn";
            this.Size = new System.Drawing.Size(500, 29);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
