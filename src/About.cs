/*
 * A fixed-size dialog that shows the program's about text. InitializeComponent builds the layout
 * with hard-coded Verdana fonts. The Load handler then centers the dialog over the parent passed
 * to the constructor and replaces the button, title and message text and fonts with values from
 * Global.GetString. The OK button's DialogResult closes the dialog.
 */
using System;
using System.Windows.Forms;

namespace SourceCode.SetupManager
{
	public class About : Form
	{
		private Form _parent;
		private System.ComponentModel.IContainer components;
		public ImageButton.ImageButton btnOKl;
		public Label lblTitle;
		public Label lblMessage;
		public PictureBox pbImage;
		private Panel panel2;
		public Label label1;
		private Panel panel1;
		private Panel panel3;
		private Panel panel4;

		public About(Form parent)
		{
			InitializeComponent();
			StartPosition = FormStartPosition.CenterParent;
			_parent = parent;
		}

		private void MsgBox_Load(object sender, EventArgs e)
		{
			// Centering is computed by hand from the parent's bounds, so the parent must not be
			// null when Load fires; e.g. parent Top 100 and Height 500 with this form's Height 219
			// gives Top = 100 + 140 = 240.
			Top = _parent.Top + (_parent.Height - Height) / 2;
			Left = _parent.Left + (_parent.Width - Width) / 2;

			btnOKl.text = Global.GetString("BTN_OK");
			lblTitle.Text = Global.GetString("ABOUT");

			lblMessage.Font = new System.Drawing.Font(Global.GetString("FONTTYPE"), lblMessage.Font.Size);
			lblMessage.Text = Global.GetString("TASKBAR") + Environment.NewLine + Environment.NewLine + Global.GetString("VERSION_LABEL") + Global.GetString("VERSION");

			System.Drawing.Font font = new System.Drawing.Font(Global.GetString("FONTTYPE"), 9.75f, System.Drawing.FontStyle.Bold);
			btnOKl.Font = font;

			BringToFront();
			Activate();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblMessage = new System.Windows.Forms.Label();
			this.pbImage = new System.Windows.Forms.PictureBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.btnOKl = new ImageButton.ImageButton();
			((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.BackColor = System.Drawing.Color.Transparent;
			this.lblTitle.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
			this.lblTitle.Location = new System.Drawing.Point(12, 9);
			this.lblTitle.MaximumSize = new System.Drawing.Size(330, 20);
			this.lblTitle.MinimumSize = new System.Drawing.Size(330, 20);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(330, 20);
			this.lblTitle.TabIndex = 4;
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMessage
			// 
			this.lblMessage.BackColor = System.Drawing.Color.Transparent;
			this.lblMessage.Font = new System.Drawing.Font("Verdana", 9F);
			this.lblMessage.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
			this.lblMessage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblMessage.Location = new System.Drawing.Point(66, 43);
			this.lblMessage.MaximumSize = new System.Drawing.Size(270, 120);
			this.lblMessage.MinimumSize = new System.Drawing.Size(270, 120);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(270, 120);
			this.lblMessage.TabIndex = 5;
			// 
			// pbImage
			// 
			this.pbImage.BackColor = System.Drawing.Color.Transparent;
			this.pbImage.Location = new System.Drawing.Point(8, 46);
			this.pbImage.Name = "pbImage";
			this.pbImage.Size = new System.Drawing.Size(48, 48);
			this.pbImage.TabIndex = 6;
			this.pbImage.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.panel2.BackColor = System.Drawing.Color.FromArgb(232, 239, 229);
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Location = new System.Drawing.Point(-16, -14);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(397, 54);
			this.panel2.TabIndex = 15;
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.FromArgb(108, 125, 142);
			this.panel3.Location = new System.Drawing.Point(0, 53);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(597, 1);
			this.panel3.TabIndex = 6;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold);
			this.label1.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
			this.label1.Location = new System.Drawing.Point(27, 26);
			this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label1.MaximumSize = new System.Drawing.Size(324, 0);
			this.label1.MinimumSize = new System.Drawing.Size(324, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(324, 14);
			this.label1.TabIndex = 5;
			this.label1.Text = "Setup Manager";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.FromArgb(232, 239, 229);
			this.panel1.Controls.Add(this.panel4);
			this.panel1.Controls.Add(this.btnOKl);
			this.panel1.Location = new System.Drawing.Point(-16, 163);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(397, 85);
			this.panel1.TabIndex = 14;
			// 
			// panel4
			// 
			this.panel4.BackColor = System.Drawing.Color.FromArgb(108, 125, 142);
			this.panel4.Location = new System.Drawing.Point(0, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(597, 1);
			this.panel4.TabIndex = 2;
			// 
			// btnOKl
			// 
			this.btnOKl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
			this.btnOKl.BackColor = System.Drawing.Color.White;
			this.btnOKl.ButtonBorderMask = null;
			this.btnOKl.ButtonDownBottomColour = System.Drawing.Color.FromArgb(206, 231, 247);
			this.btnOKl.ButtonDownTopColour = System.Drawing.Color.FromArgb(206, 231, 247);
			this.btnOKl.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnOKl.ButtonFocusImage")));
			this.btnOKl.ButtonImage = null;
			this.btnOKl.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnOKl.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(232, 239, 229);
			this.btnOKl.ButtonPressedTopColour = System.Drawing.Color.FromArgb(232, 239, 229);
			this.btnOKl.ButtonUpBottomColour = System.Drawing.Color.White;
			this.btnOKl.ButtonUpTopColour = System.Drawing.Color.White;
			this.btnOKl.cursor = System.Windows.Forms.Cursors.Hand;
			this.btnOKl.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnOKl.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOKl.disabledFontForeColor = System.Drawing.Color.Gray;
			this.btnOKl.enabled = true;
			this.btnOKl.enabledFontForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
			this.btnOKl.Font = new System.Drawing.Font("Verdana", 9F);
			this.btnOKl.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
			this.btnOKl.HasBorder = true;
			this.btnOKl.imagePadding = new System.Windows.Forms.Padding(0);
			this.btnOKl.Location = new System.Drawing.Point(266, 5);
			this.btnOKl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.btnOKl.Name = "btnOKl";
			this.btnOKl.Size = new System.Drawing.Size(79, 33);
			this.btnOKl.TabIndex = 1;
			this.btnOKl.text = SourceCode.SetupManager.Configs.K2_Forms.forms.SQLSERVER_POSTFIX_VAL;
			// 
			// About
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
			this.ClientSize = new System.Drawing.Size(339, 203);
			this.ControlBox = false;
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pbImage);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.lblTitle);
			this.DoubleBuffered = true;
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(355, 219);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(355, 219);
			this.Name = "About";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.TransparencyKey = System.Drawing.Color.FromArgb(0, 64, 0);
			this.Load += new System.EventHandler(this.MsgBox_Load);
			((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
