/*
 * Shows which certificate the setup will use and lets the user pick one from the BrowseCertifcates
 * dialog, ask for a new one, or choose the newly created self-signed one. Setting CreateNew,
 * UseNewlyCreatedK2SelfSignedCert or SelectedCert updates the name label, and CreateNew and
 * SelectedCert each switch off the other choices. Holding the mouse button down on the name shows
 * a certificate details popup until the button is released.
 */
using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.UI.Popups;
using CertificateData = SourceCode.SetupManager.UI.Popups.BrowseCertifcates.CertificateData;

namespace SourceCode.SetupManager.UI.Controls
{
    public partial class CertificateBrowser : UserControl
    {
        /// <summary>
        /// Passed to the dialog on each browse, where it controls whether the create-new choice is
        /// offered.
        /// </summary>
        public bool AllowCreateNew;
        private bool _createNew;
        private bool _useNewlyCreatedK2SelfSignedCert;
        private CertificateData _selectedCert;

        public bool CreateNew
        {
            get
            {
                return _createNew;
            }
            set
            {
                _createNew = value;
                // Clearing SelectedCert first sets the label to "No certificate selected", so the
                // create-new text must be written last to win. Setting SelectedCert to null never
                // touches CreateNew, so the setters do not loop.
                if (_createNew)
                {
                    UseNewlyCreatedK2SelfSignedCert = false;
                    SelectedCert = null;
                    certName.Text = _certBrowser.CreateNewPanel.Tag.ToString();
                }
            }
        }

        public bool UseNewlyCreatedK2SelfSignedCert
        {
            get
            {
                return _useNewlyCreatedK2SelfSignedCert;
            }
            set
            {
                _useNewlyCreatedK2SelfSignedCert = value;
                // Only changes the label; it does not reset SelectedCert or CreateNew.
                if (_useNewlyCreatedK2SelfSignedCert)
                {
                    certName.Text = Global.GetString("SELF_SIGNED_CERT");
                }
            }
        }

        public CertificateData SelectedCert
        {
            get {return _selectedCert;}
            set
            { 
                _selectedCert = value;
                if (_selectedCert != null)
                {
                    // CreateNew is set to false here, and that setter does nothing further on
                    // false, so there is no recursion back into this setter.
                    UseNewlyCreatedK2SelfSignedCert = false;
                    CreateNew = false;
                    // Falls back to the certificate subject when there is no friendly name.
                    var text = string.IsNullOrEmpty(_selectedCert.Certificate.FriendlyName)
                                  ? Certificates.GetCertificateSubject((X509Certificate2) _selectedCert.Certificate)
                                  : _selectedCert.Certificate.FriendlyName;

                    var size = TextRenderer.MeasureText(text, certName.Font);
                    var needEllipsis = false;

                    // Removes two characters per pass until the text fits in the label width less
                    // 15 pixels. With the designer width of 230, the text must measure at most 215
                    // pixels before "..." is added.
                    while (size.Width > (certName.Width - 15))
                    {
                        text = text.Substring(0, text.Length - 2);
                        size = TextRenderer.MeasureText(text, certName.Font);
                        needEllipsis = true;
                    }

                    if (needEllipsis)
                    {
                        text += "...";
                    }

                    certName.Text = text;
                }
                else
                {
                    certName.Text = "No certificate selected";
                }
            }
        }

        public string DescriptionText
        {
            get
            {
                return certDescription.Text;
            }
            set
            {
                certDescription.Text = value;
            }
        }

        public void LoadCertficate(string thumbPrint)
        {
            try
            {
                // Looks the thumbprint up by store location first. If that throws, it retries in
                // the personal (My) store, and a second failure reaches the caller.
                SelectedCert = new CertificateData((X509Certificate2)Certificates.FindCertificate(thumbPrint, StoreLocation.LocalMachine));
            }
            catch (Exception)
            {
                SelectedCert = new CertificateData((X509Certificate2)Certificates.FindCertificate(thumbPrint, StoreName.My, StoreLocation.LocalMachine));
            }
        }
        /// <summary>
        /// One dialog instance is reused for every browse, and the CreateNew setter reads its
        /// CreateNewPanel tag.
        /// </summary>
        private readonly BrowseCertifcates _certBrowser = new BrowseCertifcates();

        public CertificateBrowser()
        {
            InitializeComponent();
            // Replaces the designer's placeholder text with the no-selection text.
            SelectedCert = null;
            UseNewlyCreatedK2SelfSignedCert = false;
        }

        private void BrowseClicked(object sender, EventArgs e)
        {
            _certBrowser.AllowCreateNew = AllowCreateNew;
            _certBrowser.ShowDialog();
            if (_certBrowser.CurrentSelected != null)
            {
                // A string tag marks the create-new entry. Any other tag that is not
                // CertificateData becomes null through "as", which shows the no-selection text.
                if (_certBrowser.CurrentSelected.Tag is string)
                {
                    CreateNew = true;
                    return;
                }
                SelectedCert = _certBrowser.CurrentSelected.Tag as CertificateData;
            }
        }

        CertificateInfo info;

        private void MouseDownCert(object sender, MouseEventArgs e)
        {
            if (SelectedCert != null)
            {
                var ptl = certName.PointToScreen(e.Location);

                // Each press creates a new popup at the pointer's screen position, and MouseUpCert
                // only hides the most recent one.
                info = new CertificateInfo(SelectedCert.Certificate);
                info.StartPosition = FormStartPosition.Manual;
                info.Location = ptl;
                info.Show();
            }
        }

        private void MouseUpCert(object sender, MouseEventArgs e)
        {
            if (info != null)
            {
                info.Hide();
            }
        }

    }
}
