/*
 * Shows a certificate's details in a small top-most window. The constructor styles the form and
 * builds one auto-sized label from Describe. The form grows and shrinks to fit that label.
 */
using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// A small borderless window with a certificate's details, shown while the mouse button is
    /// held on the chosen certificate.
    /// </summary>
    public class CertificateInfo : Form
    {
        private readonly Label _details;

        public CertificateInfo(X509Certificate2 certificate)
        {
            // Without a control box or title text, the window shows only a thin border around the
            // details.
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.BackColor = Color.White;
            this.Text = string.Empty;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            this._details = new Label();
            this._details.AutoSize = true;
            this._details.Font = new Font("Verdana", 8.25F);
            this._details.ForeColor = Color.FromArgb(51, 63, 76);
            this._details.Padding = new Padding(6);
            this._details.Text = Describe(certificate);
            this.Controls.Add(this._details);
        }

        private static string Describe(X509Certificate2 certificate)
        {
            // A null certificate gives an empty label instead of failing.
            if (certificate == null)
            {
                return string.Empty;
            }
            // The subject is the common name, or the whole subject when it has none. The issuer
            // line uses the issuer's simple name, and the dates use the current culture's short
            // date format.
            return "Issued to: " + Certificates.GetCertificateSubject(certificate) + Environment.NewLine
                + "Issued by: " + certificate.GetNameInfo(X509NameType.SimpleName, true) + Environment.NewLine
                + "Valid from: " + certificate.NotBefore.ToShortDateString() + " to " + certificate.NotAfter.ToShortDateString() + Environment.NewLine
                + "Friendly name: " + certificate.FriendlyName + Environment.NewLine
                + "Thumbprint: " + certificate.Thumbprint + Environment.NewLine
                + "Private key: " + (certificate.HasPrivateKey ? "yes" : "no");
        }
    }
}
