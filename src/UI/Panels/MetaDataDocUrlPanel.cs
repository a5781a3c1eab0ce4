/*
 * Lets the user enter a site URL in a setup wizard panel and checks it. On finishing, it reads the
 * site's autodiscover response and stores the metadata document and web service URLs in the setup
 * configuration. On load, PopulateControls fills the text box from stored configuration. The Test
 * button and FinishPanel both go through ValidateAndShowMessages, which pings
 * <base>/autodiscover/autodiscover and records the address in _lastValidatedUrl. FinishPanel then
 * fetches that JSON, checks the reported version with ValidSPVersion, extracts URLs with
 * SetMetaDataDocUrl and pings the result. When a silent file is being generated, an unreachable
 * site can still be accepted after a confirmation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Configuration.Checklist;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Panels;
using Newtonsoft.Json.Linq;

namespace SourceCode.SetupManager.UI.Panels
{
    public class MetaDataDocUrlPanel : ContentBasePanel
    {
        private bool _doNotSkip;

        /// <summary>
        /// The url of the last validated url.
        /// </summary>
        private string _lastValidatedUrl = string.Empty;

        #region Constructor

        public MetaDataDocUrlPanel()
        {
            // The labels must exist before LocalizePanel writes their text, so the designer setup
            // runs first.
            InitializeComponent();
            LocalizePanel();

            if (ParentForm is Main)
                (ParentForm as Main).Refresh();
        }

        #endregion

        #region Private methods

        protected sealed override void LocalizePanel()
        {
            lblHeading.Text = Global.GetString("METADATADOC_URL_PANEL_HEADING");
            lblWebServiceUrl.Text = Global.GetString("METADATADOC_URL_LABEL");
            // The info text differs while a silent install file is being generated, since in that
            // mode FinishPanel can accept a site that does not answer.
            lblInfo.Text = Global.GeneratingSilentFile ? Global.GetString("METADATADOC_URL_INFO_SILENT") : Global.GetString("METADATADOC_URL_INFO");

            _helpIndex = Global.GetString("META_INDEX");
            _helpTopic = Global.GetString("META_HELP");
        }

        /// <summary>
        /// Validates the url and shows messages.
        /// </summary>
        private bool ValidateAndShowMessages(bool testButtonClicked)
        {
            bool returnValue = true;
            

            SC_Trace.Write("Validating K2 URL");
            // The ping and the stored address use the text after Helper.RemoveAbsolutePathFromUri.
            // The emptiness check and IsLastValidated use the raw text, so the two match only when
            // that helper leaves the text unchanged.
            var url = Helper.RemoveAbsolutePathFromUri(txtWebServiceUrl.Text);

            // The checks run in order and stop at the first failure: empty text, then a malformed
            // URL, then an autodiscover endpoint that does not answer.
            if (String.IsNullOrEmpty(txtWebServiceUrl.Text))
            {
                Global.MsgBox(ParentForm, String.Format(Global.GetString("FIELD_EMPTY"),"K2 Site URL"), MsgBoxType.Warning);
                returnValue = false;
            }
            else if (!WebServiceHelper.IsValidUrl(url))
            {
                Global.MsgBox(ParentForm, String.Format(Global.GetString("URL_INVALID"), String.Empty), MsgBoxType.Warning);
                returnValue = false;
            }
            else if (!WebServiceHelper.PingUrl(url + "/autodiscover/autodiscover", false, true, true, false))
            {
                // In silent-file mode no warning appears, but the address is still remembered so
                // FinishPanel can offer to continue without a reachable site.
                if (!Global.GeneratingSilentFile)
                {
                    Global.MsgBox(ParentForm, Global.GetString("METADATADOC_URL_PING_FAIL"), MsgBoxType.Warning);
                    returnValue = false;
                }
                else
                {
                    returnValue = false;
                    _lastValidatedUrl = url;
                }
            }

            // Success also sets _lastValidatedUrl, which FinishPanel uses as the base of its
            // autodiscover request.
            if (returnValue)
            {
                _lastValidatedUrl = url;
                SC_Trace.Write("Could ping URL: {0}", url + "/autodiscover/autodiscover");
            }

            if (returnValue)
            {
                // Only the Test button reports success; FinishPanel passes false, so a normal
                // finish shows no extra message.
                if (testButtonClicked)
                {
                    Global.MsgBox(ParentForm, Global.GetString("URL_CONN_SUCCESS"), MsgBoxType.Success);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// this returns true if the last validated url is the same as the url
        /// </summary>
        private bool IsLastValidated()
        {
            // Silent mode always returns false here, so in that mode FinishPanel takes its
            // autodiscover branch only when the fresh check passes. The comparison ignores case.
            if (String.IsNullOrEmpty(_lastValidatedUrl) || Global.GeneratingSilentFile)
                return false;

            return txtWebServiceUrl.Text.Equals(_lastValidatedUrl, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Protected methods

        public override void ActivatePanel()
        {
            base.ActivatePanel();
            _doNotSkip = true;
            // The Test button is hidden while generating a silent file, where a failed ping can be
            // confirmed away in FinishPanel.
            btnTest.Visible = !Global.GeneratingSilentFile;
        }

        public override bool FinishPanel()
        {
            // Validation runs on every finish, so the site is pinged again even if Test already
            // succeeded. A failure here still shows its warning before the fallbacks below.
            var validated = ValidateAndShowMessages(false);

            // Unchanged text that matches the stored address lets the request go ahead even if
            // this ping failed, for example when the box was filled from configuration on load.
            if (IsLastValidated() || validated)
            {
                SC_Trace.Write("Performing autodiscover request with URL: {0}", _lastValidatedUrl + "/autodiscover/autodiscover");
                try
                {
                    // The request goes to _lastValidatedUrl, not to the box text, so it targets
                    // the last address that passed or was loaded.
                    using (var webResponse = WebServiceHelper.DoHttpWebRequest(_lastValidatedUrl + "/autodiscover/autodiscover", true, true, true, false))
                    using (var stream = webResponse.GetResponseStream())
                    using (var responseStream = new System.IO.StreamReader(stream))
                    {
                        SC_Trace.Write("Parsing JSON response.");
                        var json = responseStream.ReadToEnd();
                        var jsonObject = JObject.Parse(json);
                        // A version below the configured minimum, or a response without one, keeps
                        // the user here with a failure message.
                        if(!ValidSPVersion(jsonObject))                        
                        {
                            Global.MsgBox(ParentForm, Global.GetString("SP_VERSION_INVALID"), MsgBoxType.Failure);
                            return false;
                        }

                        // SetMetaDataDocUrl writes the configuration variables as a side effect,
                        // before the endpoint is known to be reachable.
                        string metaDataDocUrl = SetMetaDataDocUrl(jsonObject);

                        if(!MetaDataDocEndpointReachable(metaDataDocUrl))
                        {
                            return false;
                        }

                        responseStream.Close();
                        stream.Close();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Any network, stream or JSON parse error ends up here and keeps the user on
                    // the panel; only the exception message is traced.
                    SC_Trace.Write("Could not complete autodiscover request. Exception: {0}", ex.Message);
                    return false;
                }
            }else if(!validated && Global.GeneratingSilentFile && !string.IsNullOrEmpty(_lastValidatedUrl))
            {
                // Reached only in silent mode after a failed ping that stored an address; OK or
                // Yes accepts it without contacting the site.
                var result = Global.MsgBox(ParentForm, string.Empty, Global.GetString("METADATADOC_URL_PING_FAIL_NO_K2")
                    , MessageBoxButtons.OKCancel, MsgBoxType.Warning);
                if (result == DialogResult.OK || result == DialogResult.Yes)
                {
                    // Built the same way SetMetaDataDocUrl builds it, but from the entered site
                    // instead of the autodiscovered OAuth value, and [WEBSERVICE_URL] is left
                    // unchanged.
                    var metaDataDocUrl = _lastValidatedUrl + "/api/metadatadocument";
                    SC_Trace.Write("Setting MetaDataDoc Url for generating script: {0}", metaDataDocUrl);

                    Config.SetVariable("[METADATADOC_URL]", metaDataDocUrl);
                    
                    return true;
                }

                SC_Trace.Write("User chose not to continue.");
                return false;
            }
            else
            {
                // Covers empty or malformed input and failed pings outside silent mode;
                // ValidateAndShowMessages has already shown the warning.
                SC_Trace.Write("Not validated.");
                return false;
            }
        }

        private bool MetaDataDocEndpointReachable(string metaDataDocUrl)
        {
            SC_Trace.Write("Trying to reach the MetaDataDocument endpoint: {0}", metaDataDocUrl);
            // The probe goes to a /test suffix, so the stored URL keeps no suffix while the
            // failure message shows the suffixed address.
            metaDataDocUrl = metaDataDocUrl + "/test";
            if (WebServiceHelper.PingUrl(metaDataDocUrl, true, true, true, true))
            {
                SC_Trace.Write("Could reach the metadatadoc endpoint.");
                return true;
            }

            SC_Trace.WriteWarning("Could not reach the metadatadoc endpoint: {0}", metaDataDocUrl);
            var kbArticle = Global.GetString("METADATADOC_ENDPOINT_UNREACHABLE_KB");
			var bodyText = Global.GetString("METADATADOC_ENDPOINT_UNREACHABLE_KB_TEXT");
			// The link starts where the body text ends and spans the article text, matching the
			// joined message below. A 40-character body and a 12-character article give a link
			// over characters 40 to 51.
			var kbLink = new LinkLabel.Link(bodyText.Length, kbArticle.Length, Global.GetString("METADATADOC_ENDPOINT_UNREACHABLE_KB_URL"));

			Global.MsgBox(ParentForm, string.Empty,
                string.Format(Global.GetString("METADATADOC_ENDPOINT_UNREACHABLE"), metaDataDocUrl), MessageBoxButtons.OK, MsgBoxType.Failure,
                false, bodyText + kbArticle, kbLink);
            return false;
        }

        private bool ValidSPVersion(JObject jsonObject)
        {
            SC_Trace.Write("Validating K2 for SharePoint version installed");
            bool validVersion = false;
            try
            {
                // A missing key yields null and then a NullReferenceException, and a malformed
                // string makes Version throw; both land in the catch and count as invalid.
                var spVersion = new Version(jsonObject["ProductVersions"]["SharePoint2013Version"].ToString());

                SC_Trace.Write("Current installed K2 for SharePoint version: {0}", spVersion.ToString());
                SC_Trace.Write("Minimum K2 for SharePoint version required: {0}", Global.ProductConfig.MinimumSpVersion);

                var minVersion = new Version(Global.ProductConfig.MinimumSpVersion);
                // Version compares each component numerically, so 4.7 is below a minimum of 4.10
                // even though it sorts higher as text.
                if (spVersion >= minVersion)
                {
                    SC_Trace.Write("The installed K2 for SharePoint version is valid.");
                    validVersion = true;
                }
                else
                {
                    SC_Trace.Write("The current K2 for SharePoint version is not valid.");
                }
            }
            catch (Exception)
            {
                SC_Trace.Write("Could not determine the current K2 for SharePoint version from the auto discovered results");                
            }

            SC_Trace.Write("Done validating the currently installed version of K2 for SharePoint.");
            return validVersion;
        }

        private string SetMetaDataDocUrl(JObject jsonObject)
        {
            SC_Trace.Write("Start setting the MetaData Document URL.");
            var metaDataDocUrl = string.Empty;

            try
            {
                bool urlFieldFound = false;
                bool webServiceFound = false;
                bool found = false;
                // Fields are scanned until both values are found. A missing Environment or Fields
                // key throws into the catch and leaves the result empty.
                foreach (var entry in jsonObject["Environment"]["Fields"])
                {
                    // If several entries match before the loop stops, the last one wins for both
                    // the returned URL and the variable.
                    if (entry["Name"].ToString().Equals("OAuth Web App", StringComparison.InvariantCultureIgnoreCase))
                    {

                        SC_Trace.Write("Value retrieved for OAuth Web App Environment Field name: {0}", entry["Value"].ToString());

                        // For example, a field value "<app>" gives "<app>/api/metadatadocument".
                        metaDataDocUrl = entry["Value"].ToString() + "/api/metadatadocument";                        
                        Config.SetVariable("[METADATADOC_URL]", metaDataDocUrl);
                        urlFieldFound = true;
                    }

                    if (entry["Type"].ToString().Equals("Web Service URL", StringComparison.InvariantCultureIgnoreCase))
                    {                        
                        // bool.ToString() gives "True", so with the case-insensitive compare both
                        // a JSON true and the string "true" count as default.
                        if (entry["IsDefault"].ToString().Equals(true.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            SC_Trace.Write("Value retrieved for default Web Service URL Environment Field name: {0}", entry["Value"].ToString());
                            Config.SetVariable("[WEBSERVICE_URL]", entry["Value"].ToString());
                            webServiceFound = true;
                        }                    
                    }                    
                    if (urlFieldFound && webServiceFound)                        
                    {
                        found = true;                            
                        break;                            
                    }
                }
                // A missing default web service entry also leaves found false and produces this
                // same message, which names only the OAuth field.
                if (!found)
                {
                    SC_Trace.Write("Value for OAuth Web App Environment Field name was not found in autodiscover results.");
                }
            }
            catch (Exception ex)
            {
                // An exception keeps whatever was set before it, so a variable may already be
                // written when this is traced.
                SC_Trace.Write("Could not set the MetaData Document URL. Exception: {0}", ex.Message);                
            }
            SC_Trace.Write("Done setting the MetaData Document URL");
            return metaDataDocUrl;
        }

        /// <summary>
        /// this will populate the controls
        /// </summary>
        private void PopulateControls()
        {
            // A stored metadata URL takes precedence over the site URL. Either value also becomes
            // _lastValidatedUrl, so leaving the text unchanged satisfies IsLastValidated in
            // FinishPanel.
            if (!Config.VariableEmpty("[METADATADOC_URL]"))
            {
                txtWebServiceUrl.Text = _lastValidatedUrl = Config.GetVariable("[METADATADOC_URL]");
            }
            else if (!Config.VariableEmpty("[K2SITEURL]"))
            {
                txtWebServiceUrl.Text = _lastValidatedUrl = Config.GetVariable("[K2SITEURL]");                
            }
        }

        #endregion
        
        #region Event handlers

        /// <summary>
        /// Runs on the Load event wired in InitializeComponent, so configuration is read when the
        /// panel is first shown rather than at construction.
        /// </summary>
        private void WebServiceLoad(object sender, EventArgs e)
        {
            PopulateControls();
            Focus();
            BringToFront();
        }

        private void BtnTestClick(object sender, EventArgs e)
        {
            // The busy indicator brackets the check. The result is discarded because
            // ValidateAndShowMessages reports it through message boxes.
            Global_Setup.ShowBusy(ParentForm, true);
            ValidateAndShowMessages(true);
            Global_Setup.StopBusy(ParentForm, 0);
        }

        #endregion

        #region Component designer generated code

        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// lblHeading and lblInfo are not created here because they come from ContentBasePanel.
        /// lblCL is a thin coloured bar beside the text box, and the Load and Test click handlers
        /// are wired near the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MetaDataDocUrlPanel));
            this.lblWebServiceUrl = new System.Windows.Forms.Label();
            this.txtWebServiceUrl = new System.Windows.Forms.TextBox();
            this.pnlAll = new System.Windows.Forms.Panel();
            this.lblCL = new System.Windows.Forms.Label();
            this.btnTest = new ImageButton.ImageButton();
            this.pnlAll.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.Location = new System.Drawing.Point(20, 22);
            this.lblHeading.Size = new System.Drawing.Size(176, 25);
            this.lblHeading.Text = "K2 Environment";
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblInfo.Location = new System.Drawing.Point(22, 298);
            this.lblInfo.MaximumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.MinimumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            // 
            // lblWebServiceUrl
            // 
            this.lblWebServiceUrl.AutoSize = true;
            this.lblWebServiceUrl.BackColor = System.Drawing.Color.Transparent;
            this.lblWebServiceUrl.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWebServiceUrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblWebServiceUrl.Location = new System.Drawing.Point(3, 10);
            this.lblWebServiceUrl.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.lblWebServiceUrl.Name = "lblWebServiceUrl";
            this.lblWebServiceUrl.Size = new System.Drawing.Size(69, 18);
            this.lblWebServiceUrl.TabIndex = 84;
            this.lblWebServiceUrl.Text = "K2 URL:";
            // 
            // txtWebServiceUrl
            // 
            this.txtWebServiceUrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtWebServiceUrl.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtWebServiceUrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.txtWebServiceUrl.Location = new System.Drawing.Point(140, 8);
            this.txtWebServiceUrl.Name = "txtWebServiceUrl";
            this.txtWebServiceUrl.Size = new System.Drawing.Size(366, 26);
            this.txtWebServiceUrl.TabIndex = 10;
            // 
            // pnlAll
            // 
            this.pnlAll.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.pnlAll.Controls.Add(this.lblCL);
            this.pnlAll.Controls.Add(this.btnTest);
            this.pnlAll.Controls.Add(this.lblWebServiceUrl);
            this.pnlAll.Controls.Add(this.txtWebServiceUrl);
            this.pnlAll.Location = new System.Drawing.Point(19, 42);
            this.pnlAll.Name = "pnlAll";
            this.pnlAll.Size = new System.Drawing.Size(532, 157);
            this.pnlAll.TabIndex = 86;
            // 
            // lblCL
            // 
            this.lblCL.AutoSize = true;
            this.lblCL.BackColor = System.Drawing.Color.Firebrick;
            this.lblCL.Location = new System.Drawing.Point(136, 8);
            this.lblCL.MaximumSize = new System.Drawing.Size(3, 22);
            this.lblCL.MinimumSize = new System.Drawing.Size(3, 22);
            this.lblCL.Name = "lblCL";
            this.lblCL.Size = new System.Drawing.Size(3, 22);
            this.lblCL.TabIndex = 87;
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
            this.btnTest.disabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(155)))), ((int)(((byte)(159)))));
            this.btnTest.enabled = true;
            this.btnTest.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTest.Font = new System.Drawing.Font("Verdana", 9F);
            this.btnTest.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnTest.HasBorder = true;
            this.btnTest.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnTest.Location = new System.Drawing.Point(426, 35);
            this.btnTest.Margin = new System.Windows.Forms.Padding(0);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(80, 23);
            this.btnTest.TabIndex = 85;
            this.btnTest.text = "&Test";
            this.btnTest.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.BtnTestClick);
            // 
            // MetaDataDocUrlPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.pnlAll);
            this.Name = "MetaDataDocUrlPanel";
            this.Load += new System.EventHandler(this.WebServiceLoad);
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.pnlAll, 0);
            this.pnlAll.ResumeLayout(false);
            this.pnlAll.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Label lblWebServiceUrl;
        private TextBox txtWebServiceUrl;
        private Panel pnlAll;
        private ImageButton.ImageButton btnTest;
        private Label lblCL;

        #endregion
    }
}
