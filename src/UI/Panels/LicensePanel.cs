/*
 * Runs the license step of the setup wizard: it shows the computed machine key, takes a license
 * key, checks both, and stores the license details as Config variables. ActivatePanel sets the
 * global server and forms flags. On an upgrade whose stored license is unexpired, it hides the
 * panel and returns. Otherwise it loads the key on first activation, fills the fields through
 * PopulateUi and may paste a key from the clipboard. FinishPanel calls ValidateLicense with
 * setVariables true, which checks OS, expiry and product and calls SetVariables only when all of
 * them pass; it then sets Global.bLicenseKeyChanged when the machine key was edited, the key
 * differs from the old one, or ISNLB is "true".
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SourceCode.Install.Classes;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Classes;
using SourceCode.SetupManager.Panels;

namespace SourceCode.SetupManager.UI.Panels
{
	public class LicensePanel : ContentBasePanel
	{
		/// <summary>
		/// Set on first activation, so Global.GetLicenseKey, the upgrade revalidation and the first
		/// machine key fill run once per panel instance.
		/// </summary>
		private bool _panelShownOnce = false;
		private IContainer components;

		private Label lblLK;

		private Label lblSK;

		private Label lblLicenseKey;

		/// <summary>
		/// Capped at 36 characters by the designer; its trimmed text is the key that validation,
		/// SetVariables and the clipboard check work with.
		/// </summary>
		private TextBox txtLicenseKey;

		private Label lblServerKey;

		/// <summary>
		/// Shows the machine key computed from Global.LicenseFolderPath; when AllowFixedLicenseKey
		/// is set, FinishPanel stores a differing typed value as LICENSEDATA.
		/// </summary>
		private TextBox txtMachineKey;

		public LicensePanel()
		{
			this.InitializeComponent();
		}

		public override void ActivatePanel()
		{
			base.ActivatePanel();

			// Blackpearl takes precedence: with both product flags set, only ServerLicense is
			// touched here, and PopulateUi reassigns both flags from ProductConfig when it is
			// reached.
			if(Global.ProductConfig.BlackpearlLicense)
			{
				Global.ServerLicense = true;
			}
			else if(Global.ProductConfig.SmartFormsLicense)
			{
				Global.FormsLicense = true;
				Global.ServerLicense = false;
			}

			// An upgrade whose stored license is still unexpired skips this step: the panel is
			// hidden and none of the UI below is populated.
			if(Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE)
			{
				bool bIsExpired = LicenseExpired();
				if(!bIsExpired)
				{
					// SkipPanels is saved, forced true around HidePanel and restored afterwards,
					// so the change is scoped to that call, while SkipLicense stays true.
					bool bSkipPanels = Global.SkipPanels;
					Global.SkipPanels = true;
					Global.SkipLicense = true;
					this.HidePanel("POINTLICENSE", -1);
					Global.SkipPanels = bSkipPanels;
					return;
				}
			}
			if(!_panelShownOnce)
			{
				SC_Trace.Write("Initialize panel first activation");
				_panelShownOnce = true;
				Global.GetLicenseKey();
				if(Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.UPGRADE)
				{
					// On upgrade, a key that now fails any validation check is cleared from the
					// box.
					if(!ValidateLicense())
					{
						SC_Trace.Write("License no longer valid, empty details");
						this.txtLicenseKey.Text = string.Empty;
					}
				}
				this.txtMachineKey.Text = new SC_Licensing(Global.LicenseFolderPath).MachineKey;
			}
			this.PopulateUi();

			// Calling the handler directly as well as focusing makes the clipboard paste or
			// select-all run on each activation that reaches this point.
			this.txtLicenseKey.Focus();
			this.LicenseKeyGotFocus(this, new EventArgs());
		}

		public override bool FinishPanel()
		{
			bool licenseExpired;
			bool licenseWrongType;
			bool osLicenseFail;
			// On success this validation also writes the Config variables. On failure the message
			// follows a fixed precedence of expiry, wrong product, then OS, so an expired key for
			// the wrong product reports expiry; other failures get the generic message.
			if(!ValidateLicense(out licenseExpired, out licenseWrongType, out osLicenseFail, true))
			{
				string error = Global.GetString("LIC_VALIDATEFAIL");
				if(licenseExpired) error = Global.GetString("LIC_EXPIRE");
				else if(licenseWrongType) error = Global.GetString("LIC_WRONGTYPEE");
				else if(osLicenseFail) error = Global.GetString("WINDOWS7_LICENSE_INVALID");
				Global.MsgBox(ParentForm, error, MsgBoxType.Failure);
				return false;
			}

			// When the machine key is editable and the typed value differs from the computed key,
			// the stored license user and password are cleared and the trimmed typed value becomes
			// LICENSEDATA.
			if(Global.ProductConfig.AllowFixedLicenseKey && !txtMachineKey.Text.Equals(new SC_Licensing(Global.LicenseFolderPath).MachineKey))
			{
				Config.SetVariable("[LICENSEPASS]", string.Empty);
				Config.SetVariable("[LICENSEUSER]", string.Empty);
				Config.SetVariable("[LICENSEDATA]", txtMachineKey.Text.Trim());
				Global.bLicenseKeyChanged = true;
			}

			// If nothing has flagged a change yet, a LICENSEKEY differing from
			// Global.sOldLisenceKey, or an ISNLB value equal to the exact lowercase string "true",
			// still flags it.
			if(!Global.bLicenseKeyChanged)
			{
				if(!Config.VariableEquals("[LICENSEKEY]", Global.sOldLisenceKey) || Config.GetVariable("[ISNLB]").Equals("true"))
				{
					Global.bLicenseKeyChanged = true;
				}
			}

			return true;
		}

		protected override void LocalizePanel()
		{
			// Each font is rebuilt with the localized family, keeping the size and style set in
			// the designer.
			var sFontType = Global.GetString("FONTTYPE");
			this.lblInfo.Font = new Font(sFontType, this.lblInfo.Font.Size, this.lblInfo.Font.Style);
			this.lblHeading.Font = new Font(sFontType, this.lblHeading.Font.Size, this.lblHeading.Font.Style);
			this.lblHeading.Text = Global.GetString("LIC_HEADING");
			string text = Global.GetString("LIC_INFO");
			// The localized info text may carry a [LIC_URL] placeholder, which is filled with the
			// localized URL string.
			if(text.Contains("[LIC_URL]"))
			{
				text = text.Replace("[LIC_URL]", Global.GetString("LIC_URL"));
			}
			this.lblInfo.Text = text;
			this.lblServerKey.Font = new Font(sFontType, this.lblServerKey.Font.Size, this.lblServerKey.Font.Style);
			this.lblLicenseKey.Font = new Font(sFontType, this.lblLicenseKey.Font.Size, this.lblLicenseKey.Font.Style);
			this.lblServerKey.Text = Global.GetString("LIC_MACHINEKEY");
			this.lblLicenseKey.Text = Global.GetString("LIC_LICKEY");
			this._helpIndex = Global.GetString("LIC_INDEX");
			this._helpTopic = Global.GetString("LIC_HELP");
			this.lblUrl.Text = Global.GetString("LIC_URL");
			// The first link is replaced by one spanning the whole localized text, with that URL
			// string as LinkData, which lblUrl_LinkClicked hands to Process.Start.
			this.lblUrl.Links.Remove(this.lblUrl.Links[0]);
			this.lblUrl.Links.Add(0, this.lblUrl.Text.Length, Global.GetString("LIC_URL"));
		}

		/// <summary>
		/// Fails only for a non-upgrade install on Windows 7 when ProductConfig.Windows7 is set and
		/// the licensed type is not exactly "DEVELOPER". Any exception is traced and leaves the
		/// result true.
		/// </summary>
		private bool IsCorrectOs(string licencedType)
		{
			bool licensePassed = true;
			try
			{
				SC_Trace.WriteIndent("Start Check For Correct OS");
				SC_Trace.Write("Install Type: '{0}'", Global.ProductConfig.InstallType.ToString());
				if(Global.ProductConfig.InstallType != SC_Product.INSTALLTYPE.UPGRADE)
				{
					SC_Trace.Write("LicencedType: {0}", licencedType);
					SC_Trace.Write("Check Override: {0}", Global.ProductConfig.Windows7);
					if(OperatingSystemVersion.Current.OSVersion == OSVersion.Windows7 && !licencedType.Equals("DEVELOPER") && Global.ProductConfig.Windows7)
					{
						SC_Trace.Write("Windows 7 license failure detected");
						licensePassed = false;
					}
				}
				else
				{
					SC_Trace.Write("Install type not needed to check");
				}
			}
			catch(Exception e)
			{
				SC_Trace.Write("Error checking OS: {0}", e.ToString());
			}
			SC_Trace.WriteUnindent("End Check For Correct OS");
			return licensePassed;
		}

		private void lblUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// LinkData holds the URL string assigned in LocalizePanel, which Process.Start opens.
			ProcessStartInfo psi = new ProcessStartInfo(e.Link.LinkData.ToString());
			Process.Start(psi);
		}

		/// <summary>
		/// Reads the key from Config, not the text box; for Smart Forms the FORMS key overrides the
		/// RUNTIME key when both components are present. Returns false only when the key is valid,
		/// Expires is true and ExpiryDate is later than now; every other case returns true.
		/// </summary>
		private bool LicenseExpired()
		{
			SC_Trace.WriteIndent("Start check if license expired");
			SC_Licensing objLicense = new SC_Licensing(Global.LicenseFolderPath);
			bool licenceValid;
			if(Global.ProductConfig.SmartFormsLicense)
			{
				if(Global.AnyComponentPresent(new[] { "RUNTIME_SF" })) objLicense.LicenseKey = Config.GetVariable("[RUNTIME_LICENSEKEY]");
				if(Global.AnyComponentPresent(new[] { "WEB_SF" })) objLicense.LicenseKey = Config.GetVariable("[FORMS_LICENSEKEY]");
				licenceValid = objLicense.ValidPearlLicense(Global.sProductType);
			}
			else
			{
				objLicense.LicenseKey = Config.GetVariable("[LICENSEKEY]");
				licenceValid = objLicense.ValidPearlLicense(Global.sProductType);
			}

			bool isExpired = true;
			if(licenceValid)
			{
				if(objLicense.Expires && objLicense.ExpiryDate > DateTime.Now)
				{
					isExpired = false;
					SC_Trace.Write("License not exired, expire date: {0}", objLicense.ExpiryDate);
				}
				else
				{
					SC_Trace.Write("License expired.");
				}
			}
			else
			{
				SC_Trace.Write("License is not valid.");
			}
			SC_Trace.WriteUnindent("Start check if license expired");
			return isExpired;
		}

		/// <summary>
		/// With an empty box, the trimmed clipboard text is pasted only if it is 20 or 36
		/// characters and all word characters; a 36-character string with hyphens fails ^\w*$ and
		/// is ignored. A box that already holds text is selected instead.
		/// </summary>
		private void LicenseKeyGotFocus(object sender, EventArgs e)
		{
			if(this.txtLicenseKey.Text.Trim().Equals(string.Empty))
			{
				string textFromClipBoard = Clipboard.GetText().Trim();
				int clipBoardValueLength = textFromClipBoard.Length;
				if((clipBoardValueLength.Equals(20) || textFromClipBoard.Length.Equals(36)) && Regex.IsMatch(textFromClipBoard, "^\\w*$"))
				{
					this.txtLicenseKey.Text = textFromClipBoard;
				}
			}
			else
			{
				this.txtLicenseKey.SelectAll();
			}
		}

		private void LicensePanel_Load(object sender, EventArgs e)
		{
			LocalizePanel();
		}

		private void PopulateUi()
		{
			Global.ServerLicense = Global.ProductConfig.BlackpearlLicense;
			Global.FormsLicense = Global.ProductConfig.SmartFormsLicense;
			this.txtMachineKey.PasswordChar = '\0';
			Refresh();
			string licenseKey = string.Empty;

			// For Smart Forms the RUNTIME key wins when both components are present; with neither
			// present the box is left empty.
			if(Global.ProductConfig.SmartFormsLicense)
			{
				if(Global.AnyComponentPresent(new[] { "RUNTIME_SF" }))
				{
					licenseKey = Config.GetVariable("[RUNTIME_LICENSEKEY]");
				}
				else if(Global.AnyComponentPresent(new[] { "WEB_SF" }))
				{
					licenseKey = Config.GetVariable("[FORMS_LICENSEKEY]");
				}
			}
			else
			{
				licenseKey = Config.GetVariable("[LICENSEKEY]");
			}

			this.txtMachineKey.Text = (new SC_Licensing(Global.LicenseFolderPath)).MachineKey;
			SC_Trace.Write("Server License Path: " + Global.LicenseFolderPath.ToLower());
			this.txtLicenseKey.Text = licenseKey;
			if(Global.ProductConfig.AllowFixedLicenseKey)
			{
				this.txtMachineKey.ReadOnly = false;
			}
		}

		/// <summary>
		/// Sets the required license info variables
		/// </summary>
		/// <param name="lic">The populated licence object</param>
		/// <param name="sProdType">The product type of the license</param>
		private void SetVariables(SC_Licensing lic, string sProdType)
		{
			// A Blackpearl license writes the unprefixed variable set and returns, so the prefixed
			// sets below are written only for other products.
			if(Global.ProductConfig.BlackpearlLicense)
			{
				SC_Trace.Write("Set pearl license keys info:");

				Config.SetVariable("[PROCESSORS]", lic.LicensedProcessors.ToString());
				Config.SetVariable("[USERS]", lic.LicensedUsers.ToString());
				Config.SetVariable("[EXPIREDATE]", lic.ExpiryDate.ToLongDateString());
				Config.SetVariable("[EXPIRES]", lic.Expires.ToString());
				Config.SetVariable("[LICENSETYPE]", sProdType);
				Config.SetVariable("[MACHINEKEY]", this.txtMachineKey.Text);
				Config.SetVariable("[LICENSEDPRODUCT]", lic.LicensedProduct);
				if(Config.VariableEmpty("[LICENSEDATA]"))
				{
					Config.SetVariable("[LICENSEDATA]", string.Empty);
				}
				Config.SetVariable("[LICENSEKEY]", this.txtLicenseKey.Text.Trim());
				Global.bLicenseKeyChanged = true;
				return;
			}

			// Each present component gets its own prefixed set, RUNTIME_ and FORMS_, both when
			// both are present; with neither present nothing is written and no change is flagged.
			if(Global.AnyComponentPresent(new[] { "RUNTIME_SF" }))
			{
				SC_Trace.Write("Set runtime license keys info:");

				Config.SetVariable("[RUNTIME_PROCESSORS]", lic.LicensedProcessors.ToString());
				Config.SetVariable("[RUNTIME_USERS]", lic.LicensedUsers.ToString());
				Config.SetVariable("[RUNTIME_EXPIREDATE]", lic.ExpiryDate.ToLongDateString());
				Config.SetVariable("[RUNTIME_EXPIRES]", lic.Expires.ToString());
				Config.SetVariable("[RUNTIME_LICENSETYPE]", sProdType);
				Config.SetVariable("[RUNTIME_MACHINEKEY]", this.txtMachineKey.Text);
				Config.SetVariable("[RUNTIME_LICENSEDPRODUCT]", lic.LicensedProduct);
				Config.SetVariable("[RUNTIME_WFENAME]", Environment.MachineName);
				Config.SetVariable("[RUNTIME_LICENSEKEY]", this.txtLicenseKey.Text.Trim());
				Global.bLicenseKeyChanged = true;
			}

			if(Global.AnyComponentPresent(new[] { "WEB_SF" }))
			{
				SC_Trace.Write("Set web license keys info:");

				Config.SetVariable("[FORMS_PROCESSORS]", lic.LicensedProcessors.ToString());
				Config.SetVariable("[FORMS_USERS]", lic.LicensedUsers.ToString());
				Config.SetVariable("[FORMS_EXPIREDATE]", lic.ExpiryDate.ToLongDateString());
				Config.SetVariable("[FORMS_EXPIRES]", lic.Expires.ToString());
				Config.SetVariable("[FORMS_LICENSETYPE]", sProdType);
				Config.SetVariable("[FORMS_MACHINEKEY]", this.txtMachineKey.Text);
				Config.SetVariable("[FORMS_LICENSEDPRODUCT]", lic.LicensedProduct);
				Config.SetVariable("[FORMS_WFENAME]", Environment.MachineName);
				Config.SetVariable("[FORMS_LICENSEKEY]", this.txtLicenseKey.Text.Trim());
				Global.bLicenseKeyChanged = true;
			}
		}

		/// <summary>
		/// Shorthand that discards all three failure reasons and never writes Config variables.
		/// </summary>
		private bool ValidateLicense()
		{
			bool _;
			return this.ValidateLicense(out _, out _, out _, false);
		}

		/// <summary>
		/// Every check runs even after an earlier one fails, so several flags can be set together;
		/// a key that ValidPearlLicense rejects returns false with no flag set.
		/// </summary>
		private bool ValidateLicense(out bool licenseOutOfDate, out bool licenseWrongType, out bool osLicenseFail, bool setVariables = false)
		{
			bool licenseValid = true;
			licenseOutOfDate = false;
			licenseWrongType = false;
			osLicenseFail = false;

			try
			{
				SC_Licensing objLicense = new SC_Licensing(Global.LicenseFolderPath)
				{
					LicenseKey = this.txtLicenseKey.Text.Trim(),
					MachineKey = this.txtMachineKey.Text
				};
				SC_Trace.Write("LicenseKey: {0}", string.IsNullOrEmpty(objLicense.LicenseKey) ? "(empty)" : "(provided)");
				SC_Trace.Write("MachineKey: {0}", objLicense.MachineKey);
				string licenseType;
				if(objLicense.ValidPearlLicense(Global.sProductType))
				{
					licenseType = objLicense.LicensedType;

					SC_Trace.Write("Processors = " + objLicense.LicensedProcessors);
					SC_Trace.Write("Users = " + objLicense.LicensedUsers);
					SC_Trace.Write("Expire date = " + objLicense.ExpiryDate);
					SC_Trace.Write("Expires = " + objLicense.Expires);
					SC_Trace.Write("License Type = " + licenseType);

					if(!IsCorrectOs(licenseType))
					{
						licenseValid = false;
						osLicenseFail = true;
					}
					if(objLicense.Expires)
					{
						// Compares dates only, so a license expiring today still passes, unlike
						// LicenseExpired, which compares the full time.
						if(objLicense.ExpiryDate.Date < DateTime.Now.Date)
						{
							licenseOutOfDate = true;
							licenseValid = false;
						}
					}
					// Spaces are stripped from the configured type and case is ignored, so a
					// configured "Abc Def" accepts a licensed product "ABCDEF".
					if(!objLicense.LicensedProduct.Equals(Global.ProductConfig.LicenseType.Replace(" ", string.Empty), StringComparison.OrdinalIgnoreCase))
					{
						licenseWrongType = true;
						licenseValid = false;
					}

					if(licenseValid)
					{
						// Config is written only when every check passed.
						if(setVariables) SetVariables(objLicense, licenseType);
					}
				}
				else
				{
					licenseValid = false;
				}
			}
			catch(Exception e)
			{
				SC_Trace.Write(e.Message);
			}
			return licenseValid;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so it can be null here.
			if(disposing)
			{
				if(this.components != null)
				{
					this.components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblLK = new Label();
			this.lblSK = new Label();
			this.lblLicenseKey = new Label();
			this.txtLicenseKey = new TextBox();
			this.lblServerKey = new Label();
			this.txtMachineKey = new TextBox();
			this.lblUrl = new LinkLabel();
			this.lblUrlLabel = new Label();
			SuspendLayout();
			// 
			// lblHeading
			// 
			this.lblHeading.Font = new Font("Verdana", 12F);
			this.lblHeading.Location = new Point(20, 23);
			// 
			// lblInfo
			// 
			this.lblInfo.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
			this.lblInfo.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblInfo.Location = new Point(22, 318);
			this.lblInfo.MaximumSize = new Size(520, 51);
			this.lblInfo.MinimumSize = new Size(509, 51);
			this.lblInfo.Size = new Size(509, 51);
			// 
			// lblLK
			// 
			this.lblLK.AutoSize = true;
			this.lblLK.BackColor = Color.Firebrick;
			this.lblLK.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
			this.lblLK.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblLK.Location = new Point(174, 155);
			this.lblLK.MaximumSize = new Size(3, 22);
			this.lblLK.MinimumSize = new Size(3, 22);
			this.lblLK.Name = "lblLK";
			this.lblLK.Size = new Size(3, 22);
			this.lblLK.TabIndex = 69;
			// 
			// lblSK
			// 
			this.lblSK.AutoSize = true;
			this.lblSK.BackColor = Color.Firebrick;
			this.lblSK.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
			this.lblSK.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblSK.Location = new Point(174, 123);
			this.lblSK.MaximumSize = new Size(3, 22);
			this.lblSK.MinimumSize = new Size(3, 22);
			this.lblSK.Name = "lblSK";
			this.lblSK.Size = new Size(3, 22);
			this.lblSK.TabIndex = 68;
			this.lblSK.Visible = false;
			// 
			// lblLicenseKey
			// 
			this.lblLicenseKey.AutoSize = true;
			this.lblLicenseKey.BackColor = Color.Transparent;
			this.lblLicenseKey.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
			this.lblLicenseKey.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblLicenseKey.Location = new Point(22, 159);
			this.lblLicenseKey.Name = "lblLicenseKey";
			this.lblLicenseKey.Size = new Size(81, 14);
			this.lblLicenseKey.TabIndex = 63;
			this.lblLicenseKey.Text = "License Key";
			// 
			// txtLicenseKey
			// 
			this.txtLicenseKey.BorderStyle = BorderStyle.FixedSingle;
			this.txtLicenseKey.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
			this.txtLicenseKey.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.txtLicenseKey.Location = new Point(178, 155);
			this.txtLicenseKey.MaxLength = 36;
			this.txtLicenseKey.Name = "txtLicenseKey";
			this.txtLicenseKey.Size = new Size(345, 22);
			this.txtLicenseKey.TabIndex = 5;
			this.txtLicenseKey.GotFocus += LicenseKeyGotFocus;
			// 
			// lblServerKey
			// 
			this.lblServerKey.AutoSize = true;
			this.lblServerKey.BackColor = Color.Transparent;
			this.lblServerKey.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
			this.lblServerKey.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblServerKey.Location = new Point(22, 127);
			this.lblServerKey.Name = "lblServerKey";
			this.lblServerKey.Size = new Size(75, 14);
			this.lblServerKey.TabIndex = 61;
			this.lblServerKey.Text = "Server Key";
			// 
			// txtMachineKey
			// 
			this.txtMachineKey.BackColor = Color.White;
			this.txtMachineKey.BorderStyle = BorderStyle.FixedSingle;
			this.txtMachineKey.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
			this.txtMachineKey.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.txtMachineKey.Location = new Point(178, 123);
			this.txtMachineKey.Name = "txtMachineKey";
			this.txtMachineKey.Size = new Size(345, 22);
			this.txtMachineKey.TabIndex = 4;
			this.txtMachineKey.TabStop = false;
			// 
			// lblUrl
			// 
			this.lblUrl.ActiveLinkColor = Color.DarkGreen;
			this.lblUrl.AutoSize = true;
			this.lblUrl.BackColor = Color.Transparent;
			this.lblUrl.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
			this.lblUrl.LinkColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(198)))));
			this.lblUrl.Location = new Point(176, 187);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Size = new Size(294, 14);
			this.lblUrl.TabIndex = 6;
			this.lblUrl.TabStop = true;
			this.lblUrl.Text = "https://portal.example/licensekey/Default.aspx";
			this.lblUrl.VisitedLinkColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(250)))));
			this.lblUrl.LinkClicked += lblUrl_LinkClicked;
			// 
			// lblUrlLabel
			// 
			this.lblUrlLabel.AutoSize = true;
			this.lblUrlLabel.BackColor = Color.Transparent;
			this.lblUrlLabel.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
			this.lblUrlLabel.ForeColor = Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblUrlLabel.Location = new Point(22, 187);
			this.lblUrlLabel.Name = "lblUrlLabel";
			this.lblUrlLabel.Size = new Size(82, 14);
			this.lblUrlLabel.TabIndex = 65;
			this.lblUrlLabel.Text = "License URL";
			// 
			// LicensePanel
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.BackColor = Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
			this.Controls.Add(this.lblUrl);
			this.Controls.Add(this.lblLK);
			this.Controls.Add(this.lblSK);
			this.Controls.Add(this.lblUrlLabel);
			this.Controls.Add(this.lblLicenseKey);
			this.Controls.Add(this.txtLicenseKey);
			this.Controls.Add(this.lblServerKey);
			this.Controls.Add(this.txtMachineKey);
			this.Name = "LicensePanel";
			this.Load += LicensePanel_Load;
			this.Controls.SetChildIndex(this.txtMachineKey, 0);
			this.Controls.SetChildIndex(this.lblServerKey, 0);
			this.Controls.SetChildIndex(this.txtLicenseKey, 0);
			this.Controls.SetChildIndex(this.lblLicenseKey, 0);
			this.Controls.SetChildIndex(this.lblUrlLabel, 0);
			this.Controls.SetChildIndex(this.lblSK, 0);
			this.Controls.SetChildIndex(this.lblLK, 0);
			this.Controls.SetChildIndex(this.lblUrl, 0);
			this.Controls.SetChildIndex(this.lblHeading, 0);
			this.Controls.SetChildIndex(this.lblInfo, 0);
			ResumeLayout(false);
			PerformLayout();
		}

		private LinkLabel lblUrl;
		private Label lblUrlLabel;

		#endregion
	}
}
