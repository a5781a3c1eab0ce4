/*
 * Shows a modal password box whose OK and Cancel buttons set the dialog result, which the static
 * Show method turns into the typed text or an empty string.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Asks for the password of a certificate file that cannot be opened without one.
    /// </summary>
    public class PasswordPopup : Form
    {
        private Label lblPrompt;
        private TextBox txtPassword;
        private Button btnOK;
        private Button btnCancel;

        private PasswordPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the popup over the owner and returns the password typed, or an empty string when
        /// the user cancels.
        /// </summary>
        public static string Show(Form owner)
        {
            using (PasswordPopup popup = new PasswordPopup())
            {
                if (owner != null)
                {
                    // Centring over the parent only makes sense with an owner; without one, the
                    // CenterScreen default from InitializeComponent stays.
                    popup.StartPosition = FormStartPosition.CenterParent;
                }
                DialogResult result = popup.ShowDialog(owner);
                // Enter and Escape act as OK and Cancel.
                return result == DialogResult.OK ? popup.txtPassword.Text : string.Empty;
            }
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new Label();
            this.txtPassword = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            this.lblPrompt.AutoSize = true;
            this.lblPrompt.Location = new Point(12, 14);
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.Text = "Enter the certificate password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new Point(12, 36);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new Size(300, 22);
            this.txtPassword.TabIndex = 0;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(156, 70);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 24);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(237, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 24);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // PasswordPopup
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(326, 106);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Font = new Font("Verdana", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordPopup";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Certificate password";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
