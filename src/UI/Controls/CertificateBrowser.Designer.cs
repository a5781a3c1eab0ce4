namespace SourceCode.SetupManager.UI.Controls
{
    partial class CertificateBrowser
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertificateBrowser));
            this.certName = new System.Windows.Forms.Label();
            this.certDescription = new System.Windows.Forms.Label();
            this.btnBrowse = new ImageButton.ImageButton();
            this.SuspendLayout();
            // 
            // certName
            // 
            this.certName.AutoSize = true;
            this.certName.Location = new System.Drawing.Point(170, 8);
            this.certName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.certName.MaximumSize = new System.Drawing.Size(230, 0);
            this.certName.MinimumSize = new System.Drawing.Size(230, 0);
            this.certName.Name = "certName";
            this.certName.Size = new System.Drawing.Size(230, 14);
            this.certName.TabIndex = 95;
            this.certName.Text = "None Selected";
            this.certName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseDownCert);
            this.certName.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseUpCert);
            // 
            // certDescription
            // 
            this.certDescription.AutoSize = true;
            this.certDescription.Location = new System.Drawing.Point(-1, 8);
            this.certDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.certDescription.Name = "certDescription";
            this.certDescription.Size = new System.Drawing.Size(144, 14);
            this.certDescription.TabIndex = 94;
            this.certDescription.Text = "Workspace Certificate";
            // 
            // btnBrowse
            // 
            this.btnBrowse.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowse.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnBrowse.ButtonBorderMask = null;
            this.btnBrowse.ButtonDownBottomColour = System.Drawing.Color.FromArgb(206, 231, 247);
            this.btnBrowse.ButtonDownTopColour = System.Drawing.Color.FromArgb(206, 231, 247);
            this.btnBrowse.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnBrowse.ButtonFocusImage")));
            this.btnBrowse.ButtonImage = null;
            this.btnBrowse.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBrowse.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(232, 239, 229);
            this.btnBrowse.ButtonPressedTopColour = System.Drawing.Color.FromArgb(232, 239, 229);
            this.btnBrowse.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnBrowse.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnBrowse.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBrowse.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBrowse.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnBrowse.disabledFontForeColor = System.Drawing.Color.FromArgb(147, 155, 159);
            this.btnBrowse.enabled = true;
            this.btnBrowse.enabledFontForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnBrowse.Font = new System.Drawing.Font("Verdana", 9F);
            this.btnBrowse.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnBrowse.HasBorder = true;
            this.btnBrowse.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnBrowse.Location = new System.Drawing.Point(408, 3);
            this.btnBrowse.Margin = new System.Windows.Forms.Padding(0);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(78, 22);
            this.btnBrowse.TabIndex = 93;
            this.btnBrowse.Tag = "DE";
            this.btnBrowse.text = "&Browse";
            this.btnBrowse.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.BrowseClicked);
            // 
            // CertificateBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.certName);
            this.Controls.Add(this.certDescription);
            this.Controls.Add(this.btnBrowse);
            this.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "CertificateBrowser";
            this.Size = new System.Drawing.Size(500, 30);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label certName;
        private System.Windows.Forms.Label certDescription;
        private ImageButton.ImageButton btnBrowse;
    }
}
