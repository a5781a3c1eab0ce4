/*
 * Collects and checks the CRM server URL and organization for setup, storing them as the [CRMURL],
 * [CRMORGANIZATION] and [CRMVERSION] config variables. ActivatePanel reads the stored version and
 * may hide the panel when skipping is on; the Load handler fills the controls from config.
 * Validation, run from the Test button or from FinishPanel, checks for empty fields, checks the
 * built service URL's format, then requests the server and probes for a CRM 2011 endpoint before a
 * CRM 4.0 one. The probe that succeeds sets _crmVersion, which FinishPanel writes back to config.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.UI.Panels
{
    public partial class CRM : SourceCode.SetupManager.Panels.ContentBasePanel
    {
        #region Private Members

        /// <summary>
        /// Server and organization text that last passed validation or was loaded from config;
        /// FinishPanel skips revalidation while the textboxes still match these.
        /// </summary>
        private String _lastValidatedCrm = String.Empty;
        private String _lastValidatedOrg = String.Empty;

        /// <summary>
        /// Set once skipping is on but the stored URL or organization is empty; from then on
        /// ActivatePanel never hides this panel.
        /// </summary>
        private bool _doNotSkip;
        /// <summary>
        /// Version read from config on activation and overwritten by whichever discovery probe
        /// succeeds; FinishPanel saves it.
        /// </summary>
        private string _crmVersion;

        #endregion

        #region Construction

        public CRM()
        {
            // Controls must exist before LocalizePanel sets their text.
            InitializeComponent();

            LocalizePanel();

            if (this.ParentForm is Main)
                ((Main)this.ParentForm).Refresh();
        }

        protected sealed override void LocalizePanel()
        {
            // Replaces the designer texts with localized strings.
            lblHeading.Text = Global.GetString("CRM_TITLE");
            lblInfo.Text = Global.GetString("CRM_INFO");
            
            this.lblDefaultServer.Text = Global.GetString("CRM_SERVER");
            this.lblDefaultGroup.Text = Global.GetString("CRM_GROUP");
            
            this.cbCRM.Text = Global.GetString("CRM_INTEGRATION");
            
            this._helpIndex = Global.GetString("CRM_INDEX");			
			this._helpTopic = Global.GetString("CRM_HELP");
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs the checks in order and stops at the first failing one, so at most one empty-field
        /// or format warning is shown; PingUrl may add its own message. The success dialog appears
        /// only when testButton is true, so FinishPanel stays silent on success.
        /// </summary>
        private bool ValidateAndShowMessages(bool testButton)
        {
            bool success = true;

            // Validate that the url and Organisation has been specified
            if (String.IsNullOrEmpty(txtUserDefined.Text))
            {
                Global.MsgBox(this.ParentForm, Global.GetString("CRM_URL_EMPTY"), MsgBoxType.Warning);
                success = false;
            }
            else if (String.IsNullOrEmpty(txtDefaultGroup.Text))
            {
                Global.MsgBox(this.ParentForm, Global.GetString("CRM_ORGANIZATION_EMPTY"), MsgBoxType.Warning);
                success = false;
            }
            else
            {
                //validate the url structured as: http://serverName/orghname/mscrmservices/2007/crmservice.asmx
                if (!IsValidUrl())
                    success = false;
                else
                {
                    if (!PingUrl())
                        success = false;
                }
            }
            
            // Recording the inputs here lets FinishPanel accept them later without another network
            // round trip.
            if (success)
            {
                _lastValidatedOrg = txtDefaultGroup.Text;
                _lastValidatedCrm = txtUserDefined.Text;
            }
            
            if (success)
            {
                if (testButton)
                {
                    Global.MsgBox(this.ParentForm, Global.GetString("CRM_URL_VALID"), MsgBoxType.Success);
                }
            }
            
            return success;
        }
        
        private bool IsLastValidated()
        {
            if (String.IsNullOrEmpty(_lastValidatedOrg) || String.IsNullOrEmpty(_lastValidatedCrm))
                return false;
            
            return (txtDefaultGroup.Text.Equals(_lastValidatedOrg, StringComparison.OrdinalIgnoreCase) && txtUserDefined.Text.Equals(_lastValidatedCrm, StringComparison.OrdinalIgnoreCase));
        }

        public override void ActivatePanel()
        {
            base.ActivatePanel();

            // A stored "CRM 2013" value is rewritten to "CRM 2011" before anything reads it.
            if (Config.GetVariable("[CRMVERSION]") == "CRM 2013")
            {
                SC_Trace.Write("Old CRM variable detected, fix value");
                Config.SetVariable("[CRMVERSION]", "CRM 2011");
            }

            if (!_doNotSkip)
            {
                if (Global.SkipPanels)
                {
                    // Hides the panel only when both URL and organization are already configured;
                    // the version defaults to "4.0" only if none is stored.
                    if (!Config.VariableEmpty("[CRMURL]") && !Config.VariableEmpty("[CRMORGANIZATION]"))
                    {
                        Config.SetVariableIfEmpty("[CRMVERSION]", "4.0");
                        this.HidePanel("CRM", -1);
                    }
                    else
                    {
                        _doNotSkip = true;
                    }
                }
            }

            // Read after the fix-up and default above so the field holds the final stored value.
            _crmVersion = Config.GetVariable("[CRMVERSION]");
        }

        public override bool FinishPanel()
        {
            if (cbCRM.Checked)
            {
                // Short-circuit order matters: a matching last-validated pair or the global skip
                // flag avoids the network check and its dialogs.
                if (IsLastValidated() || Global.SkipValidation || ValidateAndShowMessages(false))
                {
                    Config.SetVariable("[CRMURL]", txtUserDefined.Text);
                    Config.SetVariable("[CRMORGANIZATION]", txtDefaultGroup.Text);
                    Config.SetVariable("[CRMVERSION]", this._crmVersion);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Reset Variables
                Config.SetVariable("[CRMVERSION]", String.Empty);
                // With integration unchecked, all three variables are cleared so later steps see
                // CRM as not configured.
                Config.SetVariable("[CRMURL]", String.Empty);
                Config.SetVariable("[CRMORGANIZATION]", String.Empty);

                return true;
            }
        }

        private void PopulateControls()
        {
            // Populate controls
            txtUserDefined.Text = _lastValidatedCrm = Config.GetVariable("[CRMURL]");
            // Values loaded from config are treated as validated, so an unchanged stored pair
            // passes FinishPanel without a network check.
            txtDefaultGroup.Focus();
            txtDefaultGroup.Text = _lastValidatedOrg = Config.GetVariable("[CRMORGANIZATION]");
            if (!String.IsNullOrEmpty(_lastValidatedCrm) && !String.IsNullOrEmpty(_lastValidatedOrg))
            {
                SC_Trace.Write("Set last validated CRM server to: {0}", _lastValidatedCrm);
                SC_Trace.Write("Set last validated CRM Organization to: {0}", _lastValidatedOrg);
            }

            // A blank or whitespace-only URL leaves integration off; any other value turns it on
            // and enables the input panel.
            if (txtUserDefined.Text.Trim() == String.Empty)
            {
                cbCRM.Checked = false;
                pnlAll.Enabled = false;
                return;
            }

            cbCRM.Checked = true;
            pnlAll.Enabled = true;
        }

        private void CrmLoad(object sender, EventArgs e)
        {
            PopulateControls();

            this.Focus();
            this.BringToFront();
        }

        private void CbCrmCheckedChanged(object sender, EventArgs e)
        {
            // Keeps the inputs usable only while integration is checked.
            pnlAll.Enabled = cbCRM.Checked;
        }

        private bool IsValidUrl()
        {
            bool valid;
            // Built from both textboxes; the caller has already ensured the server text is
            // non-empty, which BuildFullUrl needs.
            string fullUrl = BuildFullUrl();

            // The built URL always ends in the lowercase service path, so this mainly checks the
            // server part: a scheme of http, https, ftp or file followed by allowed URL
            // characters.
            if (Regex.IsMatch(fullUrl, @"\b(https?|ftp|file)://[-A-Za-z0-9+&@#/%?=~_|!:,.;]*[-A-Za-z0-9+&@#/%=~_|]/mscrmservices\/2007\/crmservice.asmx"))
            {
                valid = true;
            }
            else
            {
                valid = false;
                Global.MsgBox(this.ParentForm, Global.GetString("CRM_URL_INVALID"), MsgBoxType.Warning);
            }

            return valid;
        }

        private bool PingUrl()
        {
            SC_Trace.WriteIndent("Start crm url ping");
            
            // Requests the server URL as typed, not the built service URL; both discovery probes
            // append their paths to this same value.
            string fullUrl = txtUserDefined.Text;
            bool success = false;
            
            try
            {
                SC_Trace.Write("Perform web request with url: {0}", fullUrl);
                HttpWebResponse response = WebServiceHelper.DoHttpWebRequest(fullUrl, false, true, false, false);
                if (HTTPWebResponseValid(response))
                {
                    SC_Trace.Write("Web request successful.");

                    // CRM 2011 is tried first; the 4.0 probe runs only if it fails, so a site
                    // answering both is recorded as "CRM 2011".
                    success = TryDiscoverCRM2011CompatibleSite(fullUrl);

                    if (!success)
                    {
                        success = TryDiscoverCRM4Site(fullUrl);
                    }
                }
                else
                {
                    SC_Trace.Write("Unable to connect to the current CRM URL. StatusCode: {0}; StatusDescription: {1}", response.StatusCode, response.StatusDescription);
                    Global.MsgBox(this.ParentForm, "Unable to connect to the current CRM URL.", MsgBoxType.Info);
                    success = false;
                }
            }
            catch (WebException wex)
            {
                // Any exception from the request or probes ends up here, is shown to the user and
                // yields false.
                Global.MsgBox(this.ParentForm, wex.Message, MsgBoxType.Warning);
                success = false;
                SC_Trace.Write("Unable to connect to the current CRM URL. Web Exception: {0}", wex.Message);
            }
            catch (Exception ex)
            {
                Global.MsgBox(this.ParentForm, ex.Message, MsgBoxType.Warning);
                success = false;
                SC_Trace.Write("Unable to connect to the current CRM URL. General Exception: {0}", ex.Message);
            }
            
            // Pairs with the WriteIndent at the start so the trace indentation stays balanced on
            // every path through the try.
            SC_Trace.WriteUnindent("End crm url ping");
            
            return success;
        }

        private bool HTTPWebResponseValid(HttpWebResponse response)
        {
            return (
                        (response.StatusCode != HttpStatusCode.NotFound ||
                        response.StatusCode != HttpStatusCode.Forbidden ||
                        response.StatusCode != HttpStatusCode.Unauthorized) &&
                        (String.Equals(response.StatusDescription, "Found", StringComparison.InvariantCultureIgnoreCase) ||
                        String.Equals(response.StatusDescription, "Ok", StringComparison.InvariantCultureIgnoreCase))
                   );
        }

        private HttpWebResponse DoHttpWebRequest(string url, bool allowAutoRedirect, bool useDefaultCredentials)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.AllowAutoRedirect = allowAutoRedirect;
            httpWebRequest.UseDefaultCredentials = useDefaultCredentials;
            return (HttpWebResponse)httpWebRequest.GetResponse();
        }

        private string BuildFullUrl()
        {
            // Precondition: serverUrl must be non-empty, because Substring(Length - 1, 1) throws
            // on an empty string.
            string serverUrl = txtUserDefined.Text;
            string orgName = txtDefaultGroup.Text;

            if (serverUrl.Substring(serverUrl.Length - 1, 1) == "/")
            {
                serverUrl = serverUrl.Remove(serverUrl.Length - 1, 1);
            }

            string fullUrl = String.Format("{0}/{1}/mscrmservices/2007/crmservice.asmx", serverUrl, orgName);
            return fullUrl;
        }

        /// <summary>
        /// Try to discover a CRM 2011 compatible site
        /// </summary>
        private bool TryDiscoverCRM2011CompatibleSite(string fullUrl)
        {
            SC_Trace.WriteIndent("Try discover CRM 2011 compatible site.");

            bool success = false;

            string discoveryUri = "/XRMServices/2011/Discovery.svc";
            string discoveryUrl = fullUrl + discoveryUri;

            SC_Trace.Write("Perform web request with url: {0}", discoveryUrl);

            try
            {
                HttpWebResponse response = WebServiceHelper.DoHttpWebRequest(discoveryUrl, false, true, false, false);
                // Any status other than 404 counts as found, so an authentication challenge still
                // identifies the site as CRM 2011.
                if (response.StatusCode != HttpStatusCode.NotFound)
                {
                    success = true;

                    _crmVersion = "CRM 2011";

                    SC_Trace.WriteUnindent("Web request successful. Setting CRM version to: {0}", _crmVersion);
                }
                else
                {
                    SC_Trace.WriteUnindent("Web request unsuccessful with HttpStatusCode: {0}", response.StatusCode);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed and return false so PingUrl can go on to the CRM 4.0
                // probe.
                SC_Trace.WriteUnindent("Web request unsuccessful with Exception: {0}", ex.Message);
            }

            return success;
        }

        private bool TryDiscoverCRM4Site(string fullUrl)
        {
            bool success = false;

            SC_Trace.WriteIndent("Try discover CRM 4.0 compatible site.");

            string discoveryUri = "/MSCRMServices/2007/CrmService.asmx";

            try
            {
                string discoveryUrl = fullUrl + discoveryUri;

                SC_Trace.Write("Perform web request with url: {0}", discoveryUrl);

                HttpWebResponse response = WebServiceHelper.DoHttpWebRequest(discoveryUrl, false, true, false, false);
                // A non-404 answer alone is not enough; both CRM 4.0 SDK assemblies must also be
                // in the GAC before the version is set.
                if (response.StatusCode != HttpStatusCode.NotFound)
                {
                    SC_Trace.Write("Web request successful. Checking CRM assemblies in GAC.");

                    if (GacInfo.AssemblyExistsInGac("Microsoft.Crm.Sdk.dll", false)
                            && GacInfo.AssemblyExistsInGac("microsoft.crm.sdktypeproxy.dll", false))
                    {
                        SC_Trace.WriteUnindent("CRM 4.0 assemblies GAC'ed.");

                        _crmVersion = "CRM 4.0";

                        SC_Trace.WriteIndent("Setting CRM version to: {0}", _crmVersion);

                        success = true;
                    }
                    else
                    {
                        SC_Trace.WriteUnindent("Web request successful, but cannot find CRM 4 assemblies in GAC.");
                        // The endpoint answered but the assemblies are missing, so the user is
                        // told why validation failed.
                        Global.MsgBox(this.ParentForm, Global.Language.GetVariable("CRM_4_ASSEMBLIES"), MsgBoxType.Info);
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.WriteUnindent("Unable to connect to current CRM URL. Exception: {0}", ex.Message);
                // Errors are reported here and not rethrown, so PingUrl sees only a false result.
                Global.MsgBox(this.ParentForm, "Unable to connect to current CRM URL.", MsgBoxType.Info);
            }

            return success;
        }

        private void BtnTestClick(object sender, EventArgs e)
        {
            // The busy indicator wraps the validation, which can make several network requests.
            Global_Setup.ShowBusy(this.ParentForm, true);
            this.ValidateAndShowMessages(true);
            Global_Setup.StopBusy(this.ParentForm, 0);
        }

        #endregion
    }
}
