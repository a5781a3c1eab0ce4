namespace SourceCode.SetupManager.UI.Panels
{
    partial class ExchangeServerConfiguration
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExchangeServerConfiguration));
            this.cbUseExchange = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblFrom = new System.Windows.Forms.Label();
            this.lblau = new System.Windows.Forms.Label();
            this.btnTest = new ImageButton.ImageButton();
            this.lblEmail = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.pnlCredentials = new System.Windows.Forms.Panel();
            this.rbOnPremise = new System.Windows.Forms.RadioButton();
            this.rbOnline = new System.Windows.Forms.RadioButton();
            this.pnlRadioButton = new System.Windows.Forms.Panel();
            this.pnlFromAdress = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtFromEmail = new System.Windows.Forms.TextBox();
            this.pnlEwsUrl = new System.Windows.Forms.Panel();
            this.btnTestEws = new ImageButton.ImageButton();
            this.label3 = new System.Windows.Forms.Label();
            this.txtEwsUrl = new System.Windows.Forms.TextBox();
            this.lblEwsUrl = new System.Windows.Forms.Label();
            this.pnlCredentials.SuspendLayout();
            this.pnlRadioButton.SuspendLayout();
            this.pnlFromAdress.SuspendLayout();
            this.pnlEwsUrl.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(20, 21);
            this.lblHeading.Size = new System.Drawing.Size(258, 18);
            this.lblHeading.Text = "Exchange Server Configuration";
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(22, 298);
            this.lblInfo.MaximumSize = new System.Drawing.Size(520, 51);
            this.lblInfo.MinimumSize = new System.Drawing.Size(500, 51);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            // 
            // cbUseExchange
            // 
            this.cbUseExchange.AutoSize = true;
            this.cbUseExchange.Font = new System.Drawing.Font("Verdana", 9F);
            this.cbUseExchange.Location = new System.Drawing.Point(25, 54);
            this.cbUseExchange.Name = "cbUseExchange";
            this.cbUseExchange.Size = new System.Drawing.Size(238, 18);
            this.cbUseExchange.TabIndex = 12;
            this.cbUseExchange.Text = "Use Exchange for mail integration";
            this.cbUseExchange.UseVisualStyleBackColor = true;
            this.cbUseExchange.CheckedChanged += new System.EventHandler(this.cbUseExchange_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Firebrick;
            this.label1.Font = new System.Drawing.Font("Verdana", 9F);
            this.label1.Location = new System.Drawing.Point(132, 35);
            this.label1.MaximumSize = new System.Drawing.Size(3, 22);
            this.label1.MinimumSize = new System.Drawing.Size(3, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(3, 22);
            this.label1.TabIndex = 72;
            // 
            // txtPassword
            // 
            this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPassword.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtPassword.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtPassword.Location = new System.Drawing.Point(136, 35);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '●';
            this.txtPassword.Size = new System.Drawing.Size(281, 22);
            this.txtPassword.TabIndex = 74;
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.BackColor = System.Drawing.Color.Transparent;
            this.lblFrom.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblFrom.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblFrom.Location = new System.Drawing.Point(-1, 37);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new System.Drawing.Size(74, 14);
            this.lblFrom.TabIndex = 71;
            this.lblFrom.Text = "Password:";
            // 
            // lblau
            // 
            this.lblau.AutoSize = true;
            this.lblau.BackColor = System.Drawing.Color.Firebrick;
            this.lblau.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblau.Location = new System.Drawing.Point(132, 3);
            this.lblau.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblau.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblau.Name = "lblau";
            this.lblau.Size = new System.Drawing.Size(3, 22);
            this.lblau.TabIndex = 69;
            // 
            // btnTest
            // 
            this.btnTest.BackColor = System.Drawing.Color.Transparent;
            this.btnTest.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnTest.ButtonBorderMask = null;
            this.btnTest.ButtonDownBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnTest.ButtonDownTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnTest.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnTest.ButtonFocusImage")));
            this.btnTest.ButtonImage = null;
            this.btnTest.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTest.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnTest.ButtonPressedTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnTest.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnTest.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnTest.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTest.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTest.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnTest.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnTest.enabled = true;
            this.btnTest.Enabled = false;
            this.btnTest.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTest.Font = new System.Drawing.Font("Verdana", 9F);
            this.btnTest.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTest.HasBorder = true;
            this.btnTest.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnTest.Location = new System.Drawing.Point(422, 35);
            this.btnTest.Margin = new System.Windows.Forms.Padding(0);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(80, 22);
            this.btnTest.TabIndex = 75;
            this.btnTest.text = "T&est";
            this.btnTest.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnTest_Click);
            // 
            // lblEmail
            // 
            this.lblEmail.AutoSize = true;
            this.lblEmail.BackColor = System.Drawing.Color.Transparent;
            this.lblEmail.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblEmail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblEmail.Location = new System.Drawing.Point(0, 5);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(105, 14);
            this.lblEmail.TabIndex = 68;
            this.lblEmail.Text = "E-mail Address:";
            // 
            // txtEmail
            // 
            this.txtEmail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtEmail.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtEmail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtEmail.Location = new System.Drawing.Point(136, 3);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(366, 22);
            this.txtEmail.TabIndex = 73;
            // 
            // pnlCredentials
            // 
            this.pnlCredentials.Controls.Add(this.btnTest);
            this.pnlCredentials.Controls.Add(this.txtEmail);
            this.pnlCredentials.Controls.Add(this.lblEmail);
            this.pnlCredentials.Controls.Add(this.label1);
            this.pnlCredentials.Controls.Add(this.lblau);
            this.pnlCredentials.Controls.Add(this.txtPassword);
            this.pnlCredentials.Controls.Add(this.lblFrom);
            this.pnlCredentials.Location = new System.Drawing.Point(23, 181);
            this.pnlCredentials.Name = "pnlCredentials";
            this.pnlCredentials.Size = new System.Drawing.Size(528, 61);
            this.pnlCredentials.TabIndex = 74;
            // 
            // rbOnPremise
            // 
            this.rbOnPremise.AutoSize = true;
            this.rbOnPremise.Font = new System.Drawing.Font("Verdana", 9F);
            this.rbOnPremise.Location = new System.Drawing.Point(3, 3);
            this.rbOnPremise.Name = "rbOnPremise";
            this.rbOnPremise.Size = new System.Drawing.Size(235, 18);
            this.rbOnPremise.TabIndex = 75;
            this.rbOnPremise.TabStop = true;
            this.rbOnPremise.Text = "Configure Exchange On-Premises";
            this.rbOnPremise.UseVisualStyleBackColor = true;
            this.rbOnPremise.CheckedChanged += new System.EventHandler(this.RadioButtonChanged);
            // 
            // rbOnline
            // 
            this.rbOnline.AutoSize = true;
            this.rbOnline.Font = new System.Drawing.Font("Verdana", 9F);
            this.rbOnline.Location = new System.Drawing.Point(3, 60);
            this.rbOnline.Name = "rbOnline";
            this.rbOnline.Size = new System.Drawing.Size(195, 18);
            this.rbOnline.TabIndex = 76;
            this.rbOnline.TabStop = true;
            this.rbOnline.Text = "Configure Exchange Online";
            this.rbOnline.UseVisualStyleBackColor = true;
            this.rbOnline.CheckedChanged += new System.EventHandler(this.RadioButtonChanged);
            // 
            // pnlRadioButton
            // 
            this.pnlRadioButton.Controls.Add(this.pnlFromAdress);
            this.pnlRadioButton.Controls.Add(this.rbOnPremise);
            this.pnlRadioButton.Controls.Add(this.rbOnline);
            this.pnlRadioButton.Location = new System.Drawing.Point(23, 82);
            this.pnlRadioButton.Name = "pnlRadioButton";
            this.pnlRadioButton.Size = new System.Drawing.Size(528, 88);
            this.pnlRadioButton.TabIndex = 77;
            // 
            // pnlFromAdress
            // 
            this.pnlFromAdress.Controls.Add(this.label4);
            this.pnlFromAdress.Controls.Add(this.label2);
            this.pnlFromAdress.Controls.Add(this.txtFromEmail);
            this.pnlFromAdress.Location = new System.Drawing.Point(3, 22);
            this.pnlFromAdress.Name = "pnlFromAdress";
            this.pnlFromAdress.Size = new System.Drawing.Size(522, 36);
            this.pnlFromAdress.TabIndex = 80;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Firebrick;
            this.label4.Location = new System.Drawing.Point(129, 7);
            this.label4.MaximumSize = new System.Drawing.Size(3, 22);
            this.label4.MinimumSize = new System.Drawing.Size(3, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(3, 22);
            this.label4.TabIndex = 79;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Verdana", 9F);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.label2.Location = new System.Drawing.Point(14, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(98, 14);
            this.label2.TabIndex = 78;
            this.label2.Text = "From Address:";
            // 
            // txtFromEmail
            // 
            this.txtFromEmail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFromEmail.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtFromEmail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtFromEmail.Location = new System.Drawing.Point(133, 7);
            this.txtFromEmail.Name = "txtFromEmail";
            this.txtFromEmail.Size = new System.Drawing.Size(366, 22);
            this.txtFromEmail.TabIndex = 77;
            // 
            // pnlEwsUrl
            // 
            this.pnlEwsUrl.Controls.Add(this.btnTestEws);
            this.pnlEwsUrl.Controls.Add(this.label3);
            this.pnlEwsUrl.Controls.Add(this.txtEwsUrl);
            this.pnlEwsUrl.Controls.Add(this.lblEwsUrl);
            this.pnlEwsUrl.Location = new System.Drawing.Point(23, 251);
            this.pnlEwsUrl.Name = "pnlEwsUrl";
            this.pnlEwsUrl.Size = new System.Drawing.Size(528, 31);
            this.pnlEwsUrl.TabIndex = 79;
            // 
            // btnTestEws
            // 
            this.btnTestEws.BackColor = System.Drawing.Color.Transparent;
            this.btnTestEws.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnTestEws.ButtonBorderMask = null;
            this.btnTestEws.ButtonDownBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnTestEws.ButtonDownTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnTestEws.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnTestEws.ButtonFocusImage")));
            this.btnTestEws.ButtonImage = null;
            this.btnTestEws.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTestEws.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnTestEws.ButtonPressedTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnTestEws.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnTestEws.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnTestEws.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTestEws.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTestEws.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnTestEws.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnTestEws.enabled = true;
            this.btnTestEws.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTestEws.Font = new System.Drawing.Font("Verdana", 9F);
            this.btnTestEws.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTestEws.HasBorder = true;
            this.btnTestEws.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnTestEws.Location = new System.Drawing.Point(422, 4);
            this.btnTestEws.Margin = new System.Windows.Forms.Padding(0);
            this.btnTestEws.Name = "btnTestEws";
            this.btnTestEws.Size = new System.Drawing.Size(80, 22);
            this.btnTestEws.TabIndex = 76;
            this.btnTestEws.text = "&Discover";
            this.btnTestEws.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.TestEwsClicked);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Firebrick;
            this.label3.Location = new System.Drawing.Point(132, 4);
            this.label3.MaximumSize = new System.Drawing.Size(3, 22);
            this.label3.MinimumSize = new System.Drawing.Size(3, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(3, 22);
            this.label3.TabIndex = 75;
            // 
            // txtEwsUrl
            // 
            this.txtEwsUrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtEwsUrl.Font = new System.Drawing.Font("Verdana", 9F);
            this.txtEwsUrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtEwsUrl.Location = new System.Drawing.Point(136, 4);
            this.txtEwsUrl.Name = "txtEwsUrl";
            this.txtEwsUrl.Size = new System.Drawing.Size(281, 22);
            this.txtEwsUrl.TabIndex = 73;
            this.txtEwsUrl.TextChanged += new System.EventHandler(this.txtEwsUrl_TextChanged);
            // 
            // lblEwsUrl
            // 
            this.lblEwsUrl.AutoSize = true;
            this.lblEwsUrl.BackColor = System.Drawing.Color.Transparent;
            this.lblEwsUrl.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblEwsUrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblEwsUrl.Location = new System.Drawing.Point(0, 6);
            this.lblEwsUrl.Name = "lblEwsUrl";
            this.lblEwsUrl.Size = new System.Drawing.Size(69, 14);
            this.lblEwsUrl.TabIndex = 74;
            this.lblEwsUrl.Text = "EWS URL:";
            // 
            // ExchangeServerConfiguration
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.pnlEwsUrl);
            this.Controls.Add(this.pnlRadioButton);
            this.Controls.Add(this.pnlCredentials);
            this.Controls.Add(this.cbUseExchange);
            this.Name = "ExchangeServerConfiguration";
            this.Load += new System.EventHandler(this.ExchangeServerConfiguration_Load);
            this.Controls.SetChildIndex(this.cbUseExchange, 0);
            this.Controls.SetChildIndex(this.pnlCredentials, 0);
            this.Controls.SetChildIndex(this.pnlRadioButton, 0);
            this.Controls.SetChildIndex(this.pnlEwsUrl, 0);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.pnlCredentials.ResumeLayout(false);
            this.pnlCredentials.PerformLayout();
            this.pnlRadioButton.ResumeLayout(false);
            this.pnlRadioButton.PerformLayout();
            this.pnlFromAdress.ResumeLayout(false);
            this.pnlFromAdress.PerformLayout();
            this.pnlEwsUrl.ResumeLayout(false);
            this.pnlEwsUrl.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox cbUseExchange;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.Label lblau;
        private ImageButton.ImageButton btnTest;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Panel pnlCredentials;
        private System.Windows.Forms.RadioButton rbOnPremise;
        private System.Windows.Forms.RadioButton rbOnline;
        private System.Windows.Forms.Panel pnlRadioButton;
        private System.Windows.Forms.Panel pnlEwsUrl;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtEwsUrl;
        private System.Windows.Forms.Label lblEwsUrl;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtFromEmail;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel pnlFromAdress;
        private ImageButton.ImageButton btnTestEws;
    }
}
