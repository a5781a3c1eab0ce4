/*
 * Builds a modal sign-in dialog in code, shows it over the caller's window and returns the typed
 * name and password as UserCredentials. The controls are created and disposed inside one using
 * block, so their text is read after ShowDialog returns but before disposal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.SetupManager.UI.Controls;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Asks for an account's password (and name, unless it is given and fixed) when a panel needs
    /// it and none is stored.
    /// </summary>
    public static class SignIn
    {
        /// <summary>
        /// The credentials typed; empty name and password when the dialog was cancelled.
        /// </summary>
        public static UserCredentials Show(Control parent, string title, string userName, bool userNameReadOnly)
        {
            using (var dialog = new Form())
            using (var lblTitle = new Label())
            using (var lblUser = new Label())
            using (var txtUser = new TextBox())
            using (var lblPassword = new Label())
            using (var txtPassword = new TextBox())
            using (var btnOk = new Button())
            using (var btnCancel = new Button())
            {
                dialog.Text = "Sign in";
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;
                // Every control below is placed at absolute pixel positions inside this fixed
                // 360x150 client area.
                dialog.ClientSize = new Size(360, 150);

                lblTitle.Location = new Point(10, 10);
                lblTitle.Size = new Size(340, 30);
                lblTitle.Font = new Font("Verdana", 8.25F, FontStyle.Bold);
                lblTitle.Text = title;

                lblUser.Location = new Point(10, 48);
                lblUser.Size = new Size(90, 20);
                lblUser.Text = "User name:";
                txtUser.Location = new Point(100, 45);
                txtUser.Size = new Size(250, 20);
                // A null name shows as an empty box.
                txtUser.Text = userName ?? String.Empty;
                // A fixed account name can be read but not changed.
                txtUser.ReadOnly = userNameReadOnly && !String.IsNullOrEmpty(userName);

                lblPassword.Location = new Point(10, 78);
                lblPassword.Size = new Size(90, 20);
                lblPassword.Text = "Password:";
                txtPassword.Location = new Point(100, 75);
                txtPassword.Size = new Size(250, 20);
                txtPassword.UseSystemPasswordChar = true;

                btnOk.Text = "OK";
                btnOk.Location = new Point(194, 112);
                // Setting DialogResult on each button closes the dialog with that result when the
                // button is clicked.
                btnOk.DialogResult = DialogResult.OK;
                btnCancel.Text = "Cancel";
                btnCancel.Location = new Point(275, 112);
                btnCancel.DialogResult = DialogResult.Cancel;

                dialog.Controls.AddRange(new Control[] { lblTitle, lblUser, txtUser, lblPassword, txtPassword, btnOk, btnCancel });
                // Enter presses OK and Escape presses Cancel.
                dialog.AcceptButton = btnOk;
                dialog.CancelButton = btnCancel;
                // Focus moves once the window is shown. For example, a name "svc" with
                // userNameReadOnly true makes the box read-only, so the password box gets focus.
                // An empty name with the same flag leaves the name box editable, so it gets focus.
                dialog.Shown += delegate { (txtUser.ReadOnly ? txtPassword : (Control)txtUser).Focus(); };

                // The owner is the parent's form, or the parent control itself when it is not on a
                // form, or none when no parent is given.
                IWin32Window owner = parent == null ? null : parent.FindForm() ?? (IWin32Window)parent;
                // Any result other than OK counts as cancelling, including Cancel, Escape and
                // closing the window.
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                {
                    return new UserCredentials();
                }
                // Only the name is trimmed; the password is kept exactly as typed.
                return new UserCredentials(txtUser.Text.Trim(), txtPassword.Text);
            }
        }
    }
}
