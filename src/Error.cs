/*
 * Shows an error dialog with a title, a message, an icon and a read-only box holding the details
 * and the exception text. The constructor fills everything from its arguments and reads the labels
 * through GetText, so missing language texts never stop the dialog. Clicking OK sets the dialog
 * result and closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SourceCode.SetupManager
{
    /// <summary>
    /// The error dialog of the start and of the logon controls: a short text, the details under
    /// it (the arguments, for example) and the exception that caused it, if any. It can come up
    /// before the product's texts are loaded, so every text it reads has a plain fallback.
    /// </summary>
    public class Error : Form
    {
        private System.ComponentModel.IContainer components;
        public ImageButton.ImageButton btnOK;
        public Label lblTitle;
        public Label lblMessage;
        public TextBox txtDetails;
        public PictureBox pbImage;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;

        public Error(string sMessage, string sDetails, Exception ex)
        {
            InitializeComponent();
            try
            {
                pbImage.Image = global::SourceCode.SetupManager.Properties.Resources.decline48x48;
            }
            catch (Exception)
            {
                // The picture is left out: this dialog also reports a start that failed because
                // the program's resources or files could not be read.
            }

            lblTitle.Text = GetText("TASKBAR", "Setup Manager");
            btnOK.text = GetText("BTN_OK", "OK");
            lblMessage.Text = sMessage;

            // The exception follows the caller's details; an inner exception is what went wrong
            // underneath, so it is shown in full as well.
            string details = sDetails ?? string.Empty;
            if (ex != null)
            {
                // A blank line separates the caller's details from the exception text, but only
                // when both are present.
                if (details.Length > 0)
                {
                    details += Environment.NewLine + Environment.NewLine;
                }
                details += ex.ToString();
            }
            // Turning CRLF into LF first, then every LF into the system newline, gives uniform
            // line breaks without doubling existing CRLF pairs.
            txtDetails.Text = details.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            // With neither details nor an exception, the box is hidden.
            txtDetails.Visible = details.Length > 0;
        }

        /// <summary>
        /// Reads a text of the product's language resource, or gives the fallback when the
        /// resource is not loaded (an error during the start) or has no such key.
        /// </summary>
        private static string GetText(string key, string fallback)
        {
            try
            {
                string text = Global.GetString(key);
                // An empty text counts as missing, as does any exception from the lookup.
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }
            catch
            {
            }
            return fallback;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void Error_Load(object sender, EventArgs e)
        {
            // Clears the selection so the details do not open highlighted.
            txtDetails.Select(0, 0);
            // With TopMost set, these bring the dialog to the front and give it focus when it
            // opens.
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

        /// <summary>
        /// Lays out a borderless 480 × 330 window: a 40-pixel header, the icon and message from y
        /// 52, the details from y 118 to 268, and a 50-pixel footer from y 280 holding OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblTitle = new Label();
            this.lblMessage = new Label();
            this.txtDetails = new TextBox();
            this.pbImage = new PictureBox();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.panel3 = new Panel();
            this.panel4 = new Panel();
            this.btnOK = new ImageButton.ImageButton();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2 (header)
            // 
            this.panel2.BackColor = Color.FromArgb(232, 239, 229);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(this.lblTitle);
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(480, 40);
            this.panel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel2.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.BackColor = Color.FromArgb(108, 125, 142);
            this.panel3.Location = new Point(0, 39);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(480, 1);
            this.panel3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel3.TabIndex = 1;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = false;
            this.lblTitle.BackColor = Color.Transparent;
            this.lblTitle.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.lblTitle.ForeColor = Color.FromArgb(51, 63, 76);
            this.lblTitle.Location = new Point(12, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(450, 18);
            this.lblTitle.TabIndex = 2;
            // 
            // pbImage
            // 
            this.pbImage.BackColor = Color.Transparent;
            this.pbImage.Location = new Point(12, 52);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new Size(48, 48);
            this.pbImage.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbImage.TabIndex = 3;
            this.pbImage.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.BackColor = Color.Transparent;
            this.lblMessage.Font = new Font("Verdana", 9F);
            this.lblMessage.ForeColor = Color.FromArgb(51, 63, 76);
            this.lblMessage.Location = new Point(70, 52);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(396, 60);
            this.lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMessage.TabIndex = 4;
            // 
            // txtDetails
            // 
            this.txtDetails.BackColor = Color.White;
            this.txtDetails.BorderStyle = BorderStyle.FixedSingle;
            this.txtDetails.Font = new Font("Verdana", 8.25F);
            this.txtDetails.ForeColor = Color.FromArgb(51, 63, 76);
            this.txtDetails.Location = new Point(12, 118);
            this.txtDetails.Multiline = true;
            this.txtDetails.Name = "txtDetails";
            this.txtDetails.ReadOnly = true;
            this.txtDetails.ScrollBars = ScrollBars.Both;
            this.txtDetails.Size = new Size(454, 150);
            this.txtDetails.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtDetails.TabIndex = 5;
            this.txtDetails.WordWrap = false;
            // 
            // panel1 (footer)
            // 
            this.panel1.BackColor = Color.FromArgb(232, 239, 229);
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Location = new Point(0, 280);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(480, 50);
            this.panel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.TabIndex = 6;
            // 
            // panel4
            // 
            this.panel4.BackColor = Color.FromArgb(108, 125, 142);
            this.panel4.Location = new Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(480, 1);
            this.panel4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel4.TabIndex = 7;
            // 
            // btnOK
            // 
            this.btnOK.BackColor = Color.White;
            this.btnOK.ButtonBorderMask = null;
            this.btnOK.ButtonDownBottomColour = Color.FromArgb(206, 231, 247);
            this.btnOK.ButtonDownTopColour = Color.FromArgb(206, 231, 247);
            this.btnOK.ButtonPressedBottomColour = Color.FromArgb(232, 239, 229);
            this.btnOK.ButtonPressedTopColour = Color.FromArgb(232, 239, 229);
            this.btnOK.ButtonUpBottomColour = Color.White;
            this.btnOK.ButtonUpTopColour = Color.White;
            this.btnOK.cursor = Cursors.Hand;
            this.btnOK.Cursor = Cursors.Hand;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.enabled = true;
            this.btnOK.Font = new Font("Verdana", 9F);
            this.btnOK.ForeColor = Color.FromArgb(51, 63, 76);
            this.btnOK.HasBorder = true;
            this.btnOK.Location = new Point(387, 10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(79, 30);
            this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnOK.TabIndex = 0;
            this.btnOK.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnOK_Click);
            // 
            // Error
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(249, 250, 248);
            this.ClientSize = new Size(480, 330);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pbImage);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.txtDetails);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.Font = new Font("Verdana", 8.25F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Error";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Load += new EventHandler(this.Error_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
