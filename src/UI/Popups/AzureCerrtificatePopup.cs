/*
 * Builds a small modal dialog in code that lists the local machine's personal certificates,
 * preselects the one matching the stored [AZURE_THUMBPRINT] value, and on OK writes the chosen
 * thumbprint back to that variable. The OK handler checks the chosen certificate with
 * Certificates.IsValidEncryptionCert and keeps the dialog open with a warning when the check
 * fails, so the dialog only ends with OK after a passed check. Cancel, Escape or the close box
 * return false and leave the variable as it was. CertificateItem wraps each certificate so the
 * combo box shows subject and thumbprint while the handler can still reach the certificate itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.UI.Popups
{
    /// <summary>
    /// With the databases on Azure SQL, the server encrypts its stored secrets with a certificate
    /// instead of the database's own keys. This asks for that certificate from the local machine's
    /// personal store and keeps its thumbprint in [AZURE_THUMBPRINT]; every server of the farm
    /// needs the same certificate.
    /// </summary>
    public static class AzureCerrtificatePopup
    {
        /// <summary>
        /// True when a certificate fit for encryption was chosen (or the stored one still is);
        /// false when the user cancelled.
        /// </summary>
        public static bool Show(Form parent)
        {
            // Read before the list is filled so the loop below can preselect the certificate
            // chosen on an earlier run.
            string stored = Config.GetVariable("[AZURE_THUMBPRINT]");
            List<X509Certificate2> certificates = Certificates.GetAllPersonalCertificates(StoreLocation.LocalMachine, StoreName.My);

            // The using blocks dispose the form and its controls on both return paths; the
            // selection is read at the end while the combo box is still alive.
            using (var dialog = new Form())
            using (var lblInfo = new Label())
            using (var cbCertificates = new ComboBox())
            using (var btnOk = new Button())
            using (var btnCancel = new Button())
            {
                dialog.Text = "Encryption certificate";
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;
                dialog.ClientSize = new Size(460, 150);

                lblInfo.Location = new Point(10, 10);
                lblInfo.Size = new Size(440, 50);
                lblInfo.Font = new Font("Verdana", 8.25F);
                // With an empty store the text tells the user to add the certificate, and the OK
                // button below stays disabled, so only Cancel is left.
                lblInfo.Text = certificates.Count == 0
                    ? "No certificate was found in the Local Machine\\Personal store. Add the certificate that encrypts the server's data on every server of the farm, then try again."
                    : "Select the certificate that encrypts the server's data. The same certificate must be in the Local Machine\\Personal store of every server of the farm.";

                cbCertificates.DropDownStyle = ComboBoxStyle.DropDownList;
                cbCertificates.Location = new Point(10, 70);
                cbCertificates.Size = new Size(440, 21);
                foreach (X509Certificate2 certificate in certificates)
                {
                    int index = cbCertificates.Items.Add(new CertificateItem(certificate));
                    // The thumbprint is compared without regard to case, so a stored value in
                    // other casing still selects its certificate; the null check keeps Equals from
                    // being called on a missing thumbprint.
                    if (certificate.Thumbprint != null && certificate.Thumbprint.Equals(stored, StringComparison.OrdinalIgnoreCase))
                    {
                        cbCertificates.SelectedIndex = index;
                    }
                }
                // When nothing matched the stored thumbprint the first certificate is preselected;
                // with no items SelectedIndex stays -1.
                if (cbCertificates.SelectedIndex < 0 && cbCertificates.Items.Count > 0)
                {
                    cbCertificates.SelectedIndex = 0;
                }

                btnOk.Text = "OK";
                btnOk.Location = new Point(294, 110);
                // Disabled with an empty list, so the click handler never runs without a selected
                // item and its cast never sees null.
                btnOk.Enabled = certificates.Count > 0;
                // The OK button has no DialogResult of its own, so a click does not close the
                // dialog; only setting dialog.DialogResult after the check closes it, and the
                // early return keeps it open.
                btnOk.Click += delegate
                {
                    var item = (CertificateItem)cbCertificates.SelectedItem;
                    string errorMessage;
                    if (!Certificates.IsValidEncryptionCert(item.Certificate, out errorMessage))
                    {
                        MessageBox.Show(dialog, "The certificate cannot be used for encryption: " + errorMessage, dialog.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    dialog.DialogResult = DialogResult.OK;
                };
                btnCancel.Text = "Cancel";
                btnCancel.Location = new Point(375, 110);
                btnCancel.DialogResult = DialogResult.Cancel;

                dialog.Controls.AddRange(new Control[] { lblInfo, cbCertificates, btnOk, btnCancel });
                // Enter goes through the same click handler, so the encryption check also applies
                // to it; Escape maps to Cancel.
                dialog.AcceptButton = btnOk;
                dialog.CancelButton = btnCancel;

                // Any result other than OK, including the close box, counts as cancelled.
                if (dialog.ShowDialog(parent) != DialogResult.OK)
                {
                    SC_Trace.Write("No encryption certificate chosen");
                    return false;
                }

                // Read after the dialog has closed but before the controls are disposed.
                string thumbprint = ((CertificateItem)cbCertificates.SelectedItem).Certificate.Thumbprint;
                SC_Trace.Write("Encryption certificate chosen: {0}", thumbprint);
                Config.SetVariable("[AZURE_THUMBPRINT]", thumbprint);
                return true;
            }
        }

        /// <summary>
        /// A certificate as the list shows it: subject and thumbprint.
        /// </summary>
        private sealed class CertificateItem
        {
            public CertificateItem(X509Certificate2 certificate)
            {
                Certificate = certificate;
            }

            public X509Certificate2 Certificate { get; private set; }

            public override string ToString()
            {
                // The combo box displays items through ToString.
                return Certificates.GetCertificateSubject(Certificate) + " (" + Certificate.Thumbprint + ")";
            }
        }
    }
}
