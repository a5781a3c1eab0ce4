/*
 * Panel that collects an application pool account and a certificate choice for each site, and
 * writes them into setup configuration variables. ActivatePanel rebuilds the certificate
 * selectors. For each of three installed products whose site is not yet listed, it creates a
 * CertificateBrowser, preselects the site's current SSL certificate, adds the browser to the flow
 * panel and records a CertificateUiBinding holding two config tokens. FinishPanel checks the
 * account when the pool section is visible, walks the bindings to write their tokens, and stores
 * the pool name. _certBindings is the state shared by both steps, so ActivatePanel must run before
 * FinishPanel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SourceCode.SetupManager.Panels;
using System.Security;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.UI.Controls;

namespace SourceCode.SetupManager.UI.Panels
{
    /// <summary>
    /// Summary description for SPIntegration.
    /// </summary>
    public class SPIntegration : ContentBasePanel
	{
	    /// <summary>
	    /// Filled by ActivatePanel and read by FinishPanel. It is cleared together with browseCerts
	    /// on each activation, so the list and the browsers on screen stay in step.
	    /// </summary>
	    private List<CertificateUiBinding> _certBindings = new List<CertificateUiBinding>();
  	    
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public SPIntegration()
		{
          
            SC_Trace.Write("Start SP Integration");

            InitializeComponent();

            //Update text to current culture;
            LocalizePanel();
        }

        #endregion

        #region Override Methods
        /// <summary>
        /// Validates the application pool account and stores the application pool and certificate settings
        /// </summary>
        /// <returns></returns>
        public override bool FinishPanel()
        {
            // Credentials are checked only when the pool section is shown. When it is hidden, the
            // user and password variables are left untouched.
            if (pnlAppPool.Visible)
            {
                // Validate Username and password
                if (UserAccounts.IsValidPassword(txtUsername.Text, txtSvcAcountPassword.Text))
                {
                    Config.SetVariable("[SP_APPPOOL_USER]", txtUsername.Text);
                    Config.SetVariable("[SP_APPPOOL_PASS]", txtSvcAcountPassword.Text);
                }
                else
                {
                    Global.MsgBox(ParentForm, "Username and password not valid.", MsgBoxType.Failure);
                    // Returning false keeps the wizard on this panel. No certificate or pool-name
                    // variables have been written at this point.
                    return false;
                }
            }

            var certificateBrowsersValidated = true;

            foreach (var certBinding in _certBindings)
            {
                // Uses &= rather than && so every binding still writes its tokens after an earlier
                // one fails. For example, if the first browser has no choice, the result is false,
                // but the second and third are still stored.
                certificateBrowsersValidated &= ValidateCertificate(certBinding.CertBrowser, certBinding.PasswordToken, certBinding.ThumbPrintToken);
            }

            if (!certificateBrowsersValidated)
            {
                // A missing certificate only warns. The method still returns true and the wizard
                // moves on.
                Global.MsgBox(ParentForm, "One or more sites do not have a certificate selected.  Secure connections will not work until this is configured.", MsgBoxType.Warning);
            }

            // Written whether or not the pool section is visible. txtAppPool is disabled in
            // InitializeComponent, so the user cannot edit it on this panel.
            Config.SetVariable("[SP_APPPOOL_NAME]", txtAppPool.Text);

            return true;
        }

        /// <summary>
        /// Writes one of three states for a site. New certificate: empty thumbprint and the
        /// password token set. Existing certificate: its thumbprint and an empty password token. No
        /// choice: both tokens emptied and false returned. Both tokens are set on every path, so
        /// values from an earlier FinishPanel cannot linger.
        /// </summary>
        private bool ValidateCertificate(CertificateBrowser certificateBrowser, string spGenerateCertPassToken, string spCertThumbprintToken)
        {
            if (certificateBrowser.CreateNew)
            {
                Config.SetVariable(spCertThumbprintToken, string.Empty);
                // ReSharper disable once PossibleNullReferenceException
                // ReSharper disable once AssignNullToNotNullAttribute
                Config.SetVariable(spGenerateCertPassToken, "K2");
            }
            else if (certificateBrowser.SelectedCert != null)
            {
                Config.SetVariable(spCertThumbprintToken, certificateBrowser.SelectedCert.Certificate.Thumbprint);
                Config.SetVariable(spGenerateCertPassToken, string.Empty);
            }
            else
            {
                Config.SetVariable(spGenerateCertPassToken, string.Empty);
                Config.SetVariable(spCertThumbprintToken, string.Empty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Preselects the certificate currently bound to the site, using the hash read from IIS.
        /// This happens only when the browser is visible and an SSL binding exists; otherwise the
        /// browser starts with no selection.
        /// </summary>
        private static void LoadCertificate(CertificateBrowser certificateBrowser, string siteName)
        {
            if (certificateBrowser.Visible && IIS7WebFunctions.SSLBindingExists(siteName))
            {
                certificateBrowser.LoadCertficate(IIS7WebFunctions.GetCertificateHash(siteName));
            }
        }

        /// <summary>
        /// On Activation
        /// </summary>
        public override void ActivatePanel()
        {
            base.ActivatePanel();

            // Component presence decides pool visibility. Visibility in turn picks the info text
            // here and whether FinishPanel validates credentials.
            pnlAppPool.Visible = (Global.ProductConfig.GetComponent("SP15_WEB").ComponentPresent);
            // Clearing both the controls and the list on every activation stops browsers being
            // duplicated when the user comes back to this panel.
            browseCerts.Controls.Clear();
            _certBindings.Clear();

            // Replaces the text set by LocalizePanel with the variant that matches pool
            // visibility.
            lblInfo.Text = Global.GetString(pnlAppPool.Visible ? "SPINTEGRATION_INFO" : "SPINTEGRATION_INFO_NOPOOL");

            // Call order sets the order of browsers in the flow panel. If two products share a
            // site name, only the first product's tokens are bound to that site.
            GetUiBinding("K2 Workspace", Config.GetVariable("[K2SITENAME]"), "[SP_GENERATE_CERT_PASS_WS]", "[SP_CERT_THUMBPRINT_WS]", ref _certBindings);
            GetUiBinding("K2 smartforms Runtime", Config.GetVariable("[K2RUNTIMESITENAME]"), "[SP_GENERATE_CERT_PASS_RT]", "[SP_CERT_THUMBPRINT_RT]", ref _certBindings);
            GetUiBinding("K2 Designer", Config.GetVariable("[K2SFSITENAME]"), "[SP_GENERATE_CERT_PASS_DE]", "[SP_CERT_THUMBPRINT_DE]", ref _certBindings);

            // Prefills the account from configuration. Otherwise the placeholder set in
            // InitializeComponent stays.
            if (!Config.VariableEmpty("[USERSNAME]"))
            {
                txtUsername.Text = Config.GetVariable("[USERSNAME]");
            }

        }

        /// <summary>
        /// Adds a browser only if the product is installed (matched on part of its name) and no
        /// binding exists yet for siteName. The site-name comparison is ordinal and case-sensitive.
        /// </summary>
        private void GetUiBinding(string product, string siteName, string passToken, string thumbToken, ref List<CertificateUiBinding> certBindings)
        {
            if (InstallChecker.IsProductInstalledfromNamePart(product))
            {
                // ReSharper disable once PossibleNullReferenceException
                if (certBindings.Count(binding => binding.SiteName.Equals(siteName)) == 0)
                {
                    var certificateBrowser = new CertificateBrowser { DescriptionText = siteName + " Certificate"};

                    LoadCertificate(certificateBrowser, siteName);

                    browseCerts.Controls.Add(certificateBrowser);

                    certBindings.Add(new CertificateUiBinding(certificateBrowser, passToken, thumbToken, siteName));
                }
            }
        }

        /// <summary>
        /// Localize
        /// </summary>
        protected override void LocalizePanel()
        {
            lblHeading.Text = Global.GetString("SPINTEGRATION_HEADING");
            lblInfo.Text = Global.GetString("SPINTEGRATION_INFO");
        }

        /// <summary>
        /// On btnTestPass clicked. Validates the service account and password credentials
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTestPass_ImageButton_Clicked(object sender, EventArgs e)
        {
            // Same check as FinishPanel, but nothing is stored; it only reports the result.
            if (UserAccounts.IsValidPassword(txtUsername.Text, txtSvcAcountPassword.Text))
            {
                Global.MsgBox(ParentForm, "Username and password are valid.", MsgBoxType.Success);
                return;
            }
            Global.MsgBox(ParentForm, "Username and password not valid.", MsgBoxType.Failure);
        }

        #endregion

        #region Clean up

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components is disposed only on an explicit Dispose call and only when it was
            // assigned.
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose (disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SPIntegration));
            this.lblPassword = new System.Windows.Forms.Label();
            this.pnlAppPool = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.txtAppPool = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.btnTestPass = new ImageButton.ImageButton();
            this.label3 = new System.Windows.Forms.Label();
            this.txtSvcAcountPassword = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.browseCerts = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlAppPool.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(20, 17);
            this.lblHeading.Size = new System.Drawing.Size(336, 18);
            this.lblHeading.Text = "K2 Site Integration For SharePoint 2013";
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(22, 319);
            this.lblInfo.MaximumSize = new System.Drawing.Size(520, 51);
            this.lblInfo.MinimumSize = new System.Drawing.Size(500, 51);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(11, 75);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(74, 14);
            this.lblPassword.TabIndex = 90;
            this.lblPassword.Text = "Password:";
            // 
            // pnlAppPool
            // 
            this.pnlAppPool.Controls.Add(this.label2);
            this.pnlAppPool.Controls.Add(this.txtAppPool);
            this.pnlAppPool.Controls.Add(this.label7);
            this.pnlAppPool.Controls.Add(this.txtUsername);
            this.pnlAppPool.Controls.Add(this.label5);
            this.pnlAppPool.Controls.Add(this.btnTestPass);
            this.pnlAppPool.Controls.Add(this.label3);
            this.pnlAppPool.Controls.Add(this.txtSvcAcountPassword);
            this.pnlAppPool.Controls.Add(this.lblPassword);
            this.pnlAppPool.Location = new System.Drawing.Point(11, 217);
            this.pnlAppPool.Name = "pnlAppPool";
            this.pnlAppPool.Size = new System.Drawing.Size(515, 99);
            this.pnlAppPool.TabIndex = 91;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Verdana", 10F);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(113)))));
            this.label2.Location = new System.Drawing.Point(10, 1);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(191, 17);
            this.label2.TabIndex = 94;
            this.label2.Text = "Configure Application Pool";
            // 
            // txtAppPool
            // 
            this.txtAppPool.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtAppPool.Enabled = false;
            this.txtAppPool.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtAppPool.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtAppPool.Location = new System.Drawing.Point(224, 23);
            this.txtAppPool.Name = "txtAppPool";
            this.txtAppPool.Size = new System.Drawing.Size(291, 22);
            this.txtAppPool.TabIndex = 100;
            this.txtAppPool.Text = "K2 for SharePoint";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(11, 25);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(111, 14);
            this.label7.TabIndex = 98;
            this.label7.Text = "Application Pool:";
            // 
            // txtUsername
            // 
            this.txtUsername.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtUsername.Enabled = false;
            this.txtUsername.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtUsername.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtUsername.Location = new System.Drawing.Point(224, 49);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(291, 22);
            this.txtUsername.TabIndex = 96;
            this.txtUsername.Text = "localhost\\user";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(11, 50);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(130, 14);
            this.label5.TabIndex = 94;
            this.label5.Text = "K2 Service Account:";
            // 
            // btnTestPass
            // 
            this.btnTestPass.BackColor = System.Drawing.Color.Transparent;
            this.btnTestPass.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnTestPass.ButtonBorderMask = null;
            this.btnTestPass.ButtonDownBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnTestPass.ButtonDownTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnTestPass.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnTestPass.ButtonFocusImage")));
            this.btnTestPass.ButtonImage = null;
            this.btnTestPass.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTestPass.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnTestPass.ButtonPressedTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnTestPass.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnTestPass.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnTestPass.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTestPass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTestPass.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnTestPass.disabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(155)))), ((int)(((byte)(159)))));
            this.btnTestPass.enabled = true;
            this.btnTestPass.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTestPass.Font = new System.Drawing.Font("Verdana", 9F);
            this.btnTestPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTestPass.HasBorder = true;
            this.btnTestPass.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnTestPass.Location = new System.Drawing.Point(430, 75);
            this.btnTestPass.Margin = new System.Windows.Forms.Padding(0);
            this.btnTestPass.Name = "btnTestPass";
            this.btnTestPass.Size = new System.Drawing.Size(85, 22);
            this.btnTestPass.TabIndex = 89;
            this.btnTestPass.text = "&Test";
            this.btnTestPass.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnTestPass_ImageButton_Clicked);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Firebrick;
            this.label3.Location = new System.Drawing.Point(220, 75);
            this.label3.MaximumSize = new System.Drawing.Size(3, 22);
            this.label3.MinimumSize = new System.Drawing.Size(3, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(3, 22);
            this.label3.TabIndex = 91;
            // 
            // txtSvcAcountPassword
            // 
            this.txtSvcAcountPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSvcAcountPassword.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtSvcAcountPassword.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtSvcAcountPassword.Location = new System.Drawing.Point(224, 75);
            this.txtSvcAcountPassword.Name = "txtSvcAcountPassword";
            this.txtSvcAcountPassword.PasswordChar = '●';
            this.txtSvcAcountPassword.Size = new System.Drawing.Size(201, 22);
            this.txtSvcAcountPassword.TabIndex = 92;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Verdana", 10F);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(113)))));
            this.label1.Location = new System.Drawing.Point(22, 49);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(151, 17);
            this.label1.TabIndex = 89;
            this.label1.Text = "Configure Certificate";
            // 
            // browseCerts
            // 
            this.browseCerts.Location = new System.Drawing.Point(25, 75);
            this.browseCerts.Name = "browseCerts";
            this.browseCerts.Size = new System.Drawing.Size(523, 140);
            this.browseCerts.TabIndex = 92;
            // 
            // SPIntegration
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.browseCerts);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pnlAppPool);
            this.Font = new System.Drawing.Font("Verdana", 9F);
            this.Name = "SPIntegration";
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.pnlAppPool, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.browseCerts, 0);
            this.pnlAppPool.ResumeLayout(false);
            this.pnlAppPool.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion

        #region Declarations

        private System.ComponentModel.IContainer components;
		private Label lblPassword;
        private Panel pnlAppPool;
        private Label label1;
        private Label label2;
        private Label label3;
        private TextBox txtSvcAcountPassword;
        private ImageButton.ImageButton btnTestPass;
        private TextBox txtAppPool;
        private Label label7;
        private TextBox txtUsername;
        private Label label5;
        private FlowLayoutPanel browseCerts;

        #endregion

    }

    /// <summary>
    /// Read-only pairing of a browser with the names of the config variables its choice is written
    /// to. SiteName is used only to detect duplicate sites in GetUiBinding.
    /// </summary>
    public class CertificateUiBinding
    {
        public readonly CertificateBrowser CertBrowser;
        public readonly string PasswordToken;
        public readonly string ThumbPrintToken;
        public readonly string SiteName;

        public CertificateUiBinding(CertificateBrowser certificateBrowser, string passwordToken, string thumbPrintToken, string siteName)
        {
            CertBrowser = certificateBrowser;
            PasswordToken = passwordToken;
            ThumbPrintToken = thumbPrintToken;
            SiteName = siteName;
        }
    }
}
