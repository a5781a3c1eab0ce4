/*
 * Runs one setup wizard panel that finds reporting services web service instances, lets the user
 * pick one or type a URL, tests it, and stores its URL parts in setup config variables. Load calls
 * LocalizePanel, which chooses local or remote mode, decides whether integration is optional, and
 * calls LoadInstances to fill the combo box from WMI data. ActivatePanel either hides the panel
 * when config already holds a full URL or calls RevalidateLayout to refresh fields from config.
 * The Test button and FinishPanel both check the service through CheckReportingSvcConnection
 * (local) or CheckReportingSvcConnectionRemote (remote). Those checks set shared flags that the
 * callers read to build error text, and a passing check calls SetVariables.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Net;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Drawing;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.UI.Common;

namespace SourceCode.SetupManager.Panels
{
	/// <summary>
	/// Each check resets the validation flags below before it runs, so they describe only the
	/// latest check.
	/// </summary>
	public class ReportSvcPanel : ContentBasePanel
	{
		/// <summary>
		/// Set once ActivatePanel finds the stored URL variables incomplete, so later activations
		/// never try to skip the panel again.
		/// </summary>
		bool _doNotSkip;
		bool _invalidSiteName;
		bool _invalidUrl;
		bool _invalidVirtualDir;
		bool _isSharepointIntegrated;
		/// <summary>
		/// Local mode is the starting state; after construction the two mode flags change only
		/// through LocalSSRS and RemoteSSRS, which keep them opposite.
		/// </summary>
		bool _localSSRS = true;
		bool _remoteSSRS;
		bool _reportingInstalled;
		/// <summary>
		/// Filled through the out parameter of ReportWebServicesRunning; when it is not null, its
		/// Message replaces the generic authorisation error text.
		/// </summary>
		Exception _reportingSvcException;
		/// <summary>
		/// False until FinishPanel first fails validation; that first failure blocks the wizard,
		/// and a later failure is allowed through with a fallback URL.
		/// </summary>
		bool _reportSite;
		/// <summary>
		/// Comes either from [REPORTPORTSITEURL] or, in FinishPanel, from the combo text trimmed of
		/// slashes; a non-empty value ticks the enable checkbox in LocalizePanel.
		/// </summary>
		private string _serviceUrl = string.Empty;
		bool _siteNotConfigured;
		bool _tested;
		bool _userAuthorised = true;
		/// <summary>
		/// When false, FinishPanel does not show its message box on a second failed validation.
		/// </summary>
		bool _validationEnabled = true;
		WebFunctions _webFunctions;
		/// <summary>
		/// Decides whether the configured service account is named in authorisation errors, and
		/// feeds the condition in SetWorkspaceUserVariables.
		/// </summary>
		bool _workspaceInstalled;
		private IContainer components;
		public ImageButton.ImageButton btnTest;
		private Panel pnlLocal;
		private Label lblReportURL;
		private Label lblau;
		private Panel pnlUser;
		private CheckBox cbEnableSSRS;
		private UI.Controls.UserLogon userlogon;
		private Panel panel1;
		private ComboBox cbReportURL;

		public ReportSvcPanel()
		{
			this.InitializeComponent();
			userlogon.reportSizes();
		}
		#region properties
		
		/// <summary>
		/// Created on first use and then reused by all later calls in this panel.
		/// </summary>
		WebFunctions WebFunctions
		{
			get
			{
				if (_webFunctions == null)
				{
					_webFunctions = new WebFunctions(Global.bIIS7);
				}
				return _webFunctions;
			}
		}

		bool LocalSSRS
		{
			get { return _localSSRS; }
			// Writing either mode property also writes the opposite flag, so exactly one of local
			// and remote is true.
			set
			{
				_localSSRS = value;
				_remoteSSRS = !value;
			}
		}

		bool RemoteSSRS
		{
			get { return _remoteSSRS; }
			set
			{
				_remoteSSRS = value;
				_localSSRS = !value;
			}
		}

		/// <summary>
		/// True when the reports component is neither selected nor installed but at least one
		/// listed dependent component is selected or installed; this is the case where integration
		/// is optional and a URL can be typed.
		/// </summary>
		private bool OptionalComponentInstall
		{
			get
			{
				return !Global.ProductConfig.GetComponent("REPORTS").ComponentSelected
					   && (
							 (
							   Global.ProductConfig.GetComponent("RWS").ComponentSelected
								|| Global.ProductConfig.GetComponent("RWS").ComponentInstalled
								|| Global.ProductConfig.GetComponent("WSS").ComponentSelected
								|| Global.ProductConfig.GetComponent("WSS").ComponentInstalled
								|| Global.ProductConfig.GetComponent("MOSS").ComponentSelected
								|| Global.ProductConfig.GetComponent("MOSS").ComponentInstalled
								|| Global.ProductConfig.GetComponent("MOSS2010").ComponentSelected
								|| Global.ProductConfig.GetComponent("MOSS2010").ComponentInstalled
								|| Global.ProductConfig.GetComponent("WORKSPACE").ComponentSelected
								|| Global.ProductConfig.GetComponent("WORKSPACE").ComponentInstalled
							  )
							  && !Global.ProductConfig.GetComponent("REPORTS").ComponentInstalled
						  );
			}
		}

		/// <summary>
		/// True when either listed workspace component is selected or already installed.
		/// </summary>
		private bool WorkspaceInstall
		{
			get
			{
				return Global.ProductConfig.GetComponent("RWS").ComponentSelected
					   || Global.ProductConfig.GetComponent("RWS").ComponentInstalled
					   || Global.ProductConfig.GetComponent("WORKSPACE").ComponentSelected
					   || Global.ProductConfig.GetComponent("WORKSPACE").ComponentInstalled;
			}
		}

		/// <summary>
		/// Only installed state counts here, unlike the Selected variants below.
		/// </summary>
		private bool SharepointInstall
		{
			get
			{
				return Global.ProductConfig.GetComponent("MOSS").ComponentInstalled
					   || Global.ProductConfig.GetComponent("MOSS2010").ComponentInstalled
					   || Global.ProductConfig.GetComponent("WSS").ComponentInstalled;
			}
		}

		/// <summary>
		/// Despite the name, a selected but not yet installed reports component also counts.
		/// </summary>
		private bool ReportsInstalled
		{
			get { return Global.ProductConfig.GetComponent("REPORTS").ComponentSelected || Global.ProductConfig.GetComponent("REPORTS").ComponentInstalled; }
		}

		private bool WorkspaceSelected
		{
			get
			{
				return Global.ProductConfig.GetComponent("RWS").ComponentSelected ||
					   Global.ProductConfig.GetComponent("WORKSPACE").ComponentSelected;
			}
		}

		private bool SharepointSelected
		{
			get
			{
				return Global.ProductConfig.GetComponent("WSS").ComponentSelected ||
					   Global.ProductConfig.GetComponent("MOSS").ComponentSelected ||
					   Global.ProductConfig.GetComponent("MOSS2010").ComponentSelected;
			}
		}
		#endregion properties

		/// <summary>
		/// Runs on every non-skipped activation and re-reads the account, WMI state and stored URLs
		/// from config, so values chosen on other panels show up here.
		/// </summary>
		void RevalidateLayout()
		{
			if (string.IsNullOrEmpty(Config.GetVariable("[WORKSUSER]")))
			{
				userlogon.User = Environment.UserDomainName + "\\" + Environment.UserName;
				userlogon.Password = string.Empty;
			}
			else
			{
				userlogon.User = Config.GetVariable("[WORKSUSER]");
				// DecryptPass returns the raw value when decryption fails, so a stored plain
				// password also works.
				userlogon.Password = DecryptPass(Config.GetVariable("[WORKSPASS]"));
				SC_Trace.Write("Pre-Populated values user: {0}", userlogon.User);
			}
			_reportingInstalled = ReportingSvc.WMIIsInstalled(SSRS_WMI_Version.TwoThousandEight);
			lblHeading.Text = Global.GetString("REPORTSITE_HEADING");

			// Optional mode makes the combo box editable (DropDown) so a remote URL can be typed;
			// otherwise DropDownList limits the choice to detected instances.
			if (OptionalComponentInstall)
			{
				_validationEnabled = true;
				cbEnableSSRS.Visible = true;
				lblInfo.Text = Global.GetString("REPORTSITE_INFO_OPTIONAL");
				_serviceUrl = Config.GetVariable("[REPORTPORTSITEURL]");
				cbReportURL.DropDownStyle = ComboBoxStyle.DropDown;
			}
			else
			{
				cbEnableSSRS.Visible = false;
				lblInfo.Text = Global.GetString("REPORTSITE_INFO");
				cbReportURL.DropDownStyle = ComboBoxStyle.DropDownList;
			}
			if (WorkspaceInstall)
			{
				pnlUser.Visible = false;
				_workspaceInstalled = true;
			}
			else
			{
				pnlUser.Visible = true;
				_workspaceInstalled = false;
			}
			// The account panel is hidden when a listed component is installed without the reports
			// component.
			if (SharepointInstall && !Global.ProductConfig.GetComponent("REPORTS").ComponentInstalled)
			{
				pnlUser.Visible = false;
			}

			var optoob = Global.ProductConfig.GetComponent("REPORTS").ComponentSelected;
			if (optoob)
			{
				SC_Trace.Write("Out Of The Box Reports installed");
			}
			else if (!_reportingInstalled)
			{
				SC_Trace.Write("SQL Reporting services not installed");
			}
			// When local reporting services exist, a stored site name wins and shows the stored
			// full URL; without one, only the service URL field is refreshed.
			if (_reportingInstalled)
			{
				if (!String.IsNullOrEmpty(Config.GetVariable("[REPORTSITENAME]")))
				{
					cbReportURL.SelectedIndex = -1;
					cbReportURL.Text = Config.GetVariable("[FULLREPORTSITEURL]");
					SC_Trace.Write(cbReportURL.Text);
				}
				else if (!String.IsNullOrEmpty(Config.GetVariable("[REPORTPORTSITEURL]")) && !optoob)
				{
					_serviceUrl = Config.GetVariable("[REPORTPORTSITEURL]");
					SC_Trace.Write(_serviceUrl);
				}
			}
			else
			{
				// With no local reporting services, the panel switches to remote mode and shows
				// the stored full URL.
				_serviceUrl = Config.GetVariable("[REPORTPORTSITEURL]");
				cbReportURL.Text = Config.GetVariable("[FULLREPORTSITEURL]");
				RemoteSSRS = true;
				SC_Trace.Write(_serviceUrl);
			}


			if (string.IsNullOrEmpty(cbReportURL.Text))
			{
				var webSiteUrl = Config.GetVariable("[REPORTPORTSITEURL]");

				if (!string.IsNullOrEmpty(webSiteUrl))
					webSiteUrl = webSiteUrl.EndsWith("/") ? webSiteUrl : webSiteUrl + "/";

				webSiteUrl += Config.GetVariable("[REPORTSERVERVDIR]");
				cbReportURL.Text = webSiteUrl;
			}

			// The product type compare ignores case; for this product type the account panel is
			// always hidden.
			if (Global.sProductType.Equals("CALRELIO blackpoint", StringComparison.OrdinalIgnoreCase))
			{
				pnlUser.Visible = false;
			}

		}

		/// <summary>
		/// Runs from the Load handler; besides fonts and strings, it makes the first choice of mode
		/// and optionality, then fills the instance list.
		/// </summary>
		protected override void LocalizePanel()
		{
			var defFontStyle = Global.GetString("FONTTYPE");
			lblInfo.Font = new Font(defFontStyle, lblInfo.Font.Size, lblInfo.Font.Style);
			lblHeading.Font = new Font(defFontStyle, lblHeading.Font.Size, lblHeading.Font.Style);
			lblReportURL.Font = new Font(defFontStyle, lblReportURL.Font.Size, lblReportURL.Font.Style);
			lblReportURL.Text = Global.GetString("REPORTSITE_URL");

			userlogon.Title = Global.GetString("WEBSITE_SUBHEADING2");
			userlogon.UserLabel = Global.GetString("WEBSITE_SVCNAME");
			userlogon.PasswordLabel = Global.GetString("WEBSITE_SVCPASS");
			userlogon.Password = DecryptPass(Config.GetVariable("[WORKSPASS]"));
			btnTest.text = Global.GetString("REPORTSITE_TEST_CONN");
			userlogon.ButtonText = Global.GetString("REPORTSITE_TEST_CONN");
			cbEnableSSRS.Text = Global.GetString("REPORTSITE_INTEGRATION");
			_helpIndex = Global.GetString("REPORTSITE_INDEX");
			_helpTopic = Global.GetString("REPORTSITE_HELP");
		
			_reportingInstalled = ReportingSvc.WMIIsInstalled(SSRS_WMI_Version.TwoThousandEight);
			lblHeading.Text = Global.GetString("REPORTSITE_HEADING");

			// Because && binds tighter than ||, the last alternative reads (RWS not selected and
			// RWS installed and modify). The whole OR group is ANDed with "reports not selected or
			// installed".
			if (!ReportsInstalled && (WorkspaceSelected || SharepointSelected || (!Global.ProductConfig.GetComponent("WORKSPACE").ComponentSelected && Global.ProductConfig.GetComponent("WORKSPACE").ComponentInstalled && Global_Setup.bModify) || (!Global.ProductConfig.GetComponent("RWS").ComponentSelected && Global.ProductConfig.GetComponent("RWS").ComponentInstalled) && Global_Setup.bModify))
			{
				// Setting RemoteSSRS and then LocalSSRS=false both leave the panel in remote mode.
				RemoteSSRS = true;
				LocalSSRS = false;
				_validationEnabled = false;
				lblInfo.Text = Global.GetString("REPORTSITE_INFO_OPTIONAL");
				cbEnableSSRS.Visible = true;
				_serviceUrl = Config.GetVariable("[REPORTPORTSITEURL]");
				cbReportURL.DropDownStyle = ComboBoxStyle.DropDown;
			}
			else
			{
				cbEnableSSRS.Visible = false;
				lblInfo.Text = Global.GetString("REPORTSITE_INFO");
				cbReportURL.DropDownStyle = ComboBoxStyle.DropDownList;
			}
			_workspaceInstalled = WorkspaceSelected;

			if (WorkspaceSelected || SharepointSelected)
			{
				pnlUser.Visible = false;
			}

			// A selected or installed reports component overrides the above and forces local mode.
			if (ReportsInstalled)
			{
				SC_Trace.Write("Out Of The Box Reports installed");
				LocalSSRS = true;
			}
			else if (!_reportingInstalled)
			{
				SC_Trace.Write("SQL Reporting services not installed");
				RemoteSSRS = true;
			}
            
			// Instances must load before the checkbox is set, because LoadInstances can change
			// _serviceUrl and the checkbox state.
			LoadInstances();

			if (cbEnableSSRS.Visible)
			{
				// Setting Checked fires CbEnableSsrsCheckedChanged, which enables or disables both
				// panels and may run delayTick.
				cbEnableSSRS.Checked = !string.IsNullOrEmpty(_serviceUrl);
				pnlLocal.Enabled = cbEnableSSRS.Checked;
			}

			if (Global.sProductType.Equals("CALRELIO blackpoint", StringComparison.OrdinalIgnoreCase))
			{
				pnlUser.Visible = false;
			}
		}

		/// <summary>
		/// Adds one or more combo items per WMI instance. With major version 9, the site is
		/// resolved through its IIS website ID; with other versions, the instance's own
		/// ReportServerUrl and ReportServerSSLUrl are used. Stored config then overrides the
		/// selection.
		/// </summary>
		private void LoadInstances()
		{
			if (_reportingInstalled)
			{
				SC_Trace.Write("SQL Reporting services installed");
				try
				{
					SC_Trace.Write("Instantiating WMI providers...");
					ReportingSvc reportingSvc = new ReportingSvc();
					SC_Trace.Write("Finished instantiating WMI providers.");

					SC_Trace.Write("{0} instances detected.", reportingSvc.Instances.Count);

					// Add troubleshooting info from 2008
					SC_Trace.Write("Additional SSRS WMI Information:");
					SC_Trace.Write("Msg 2005: " + reportingSvc.Msg2005);
					SC_Trace.Write("Msg 2008: " + reportingSvc.Msg2008);

					var instances = reportingSvc.Instances;
					foreach (var instance in instances.Keys)
					{
						var instanceProps = reportingSvc.Instances[instance];
						SC_Trace.Write(instance);
						// Underlines the instance name with '=' characters of the same length in
						// the trace.
						SC_Trace.Write("=".PadRight(instance.Length, '='));
						foreach (string prop in instanceProps.Keys)
						{
							SC_Trace.Write(prop + " ".PadRight(35 - prop.Length) + instanceProps[prop]);
						}
						string strWMIVersion = reportingSvc.GetInstanceProperty(instance, "Version");
						var wmiVersion = new System.Version("9.0.0.0");
						if (!String.IsNullOrEmpty(strWMIVersion))
							wmiVersion = new System.Version(strWMIVersion);
						string intgString = reportingSvc.GetInstanceProperty(instance, "IsSharePointIntegrated");
						bool isIntegrated;
						// An unparseable value leaves isIntegrated false.
						bool.TryParse(intgString, out isIntegrated);
						string vDir = reportingSvc.GetInstanceProperty(instance, "VirtualDirectory");
						string path = reportingSvc.GetInstanceProperty(instance, "PathName");
						string winSvcName = reportingSvc.GetInstanceProperty(instance, "ServiceName");

						bool isSiteRunning = true;

						string siteId = string.Empty;
						string url = string.Empty;
						if (wmiVersion.Major == 9)
						{
							string siteName;
							siteId = reportingSvc.GetInstanceProperty(instance, "WebSite");
							if (!string.IsNullOrEmpty(siteId))
							{
								siteName = WebFunctions.GetSiteName(Convert.ToInt32(siteId));
								int schemaVal;
								// A SecureConnectionLevel above 0 builds the SSL site URL; a zero
								// or unparseable level uses the plain site URL.
								if (int.TryParse(reportingSvc.GetInstanceProperty(instance, "SecureConnectionLevel"), out schemaVal))
								{
									if (schemaVal > 0)
									{
										url = WebFunctions.GetSiteURLfromID(siteId, true);
										var uriBuilder = new UriBuilder(url);
										uriBuilder.Path = string.Format("{0}/{1}", vDir, "ReportService2005.asmx");
										uriBuilder.Query = "wsdl";
										//make sure that the url given is the same as the URL certificate name
										url = new Uri(GetProperSslUrl(uriBuilder.ToString())).GetLeftPart(UriPartial.Authority);
									}
									else
									{
										url = WebFunctions.GetSiteURLfromID(siteId);
									}
								}
								else
								{
									url = WebFunctions.GetSiteURLfromID(siteId);
								}
							}
							else
							{
								// An instance without a website ID is still listed, marked not
								// configured, with the localized text as its site name.
								isSiteRunning = false;
								siteName = Global.GetString("REPORTSITE_NOT_CONFIGURED");
							}
							var item = new ReportServerListItem(url, vDir, siteId, path, siteName, isSiteRunning, isIntegrated, winSvcName, wmiVersion.Major);
							cbReportURL.Items.Add(item);
						}
						else
						{
							var schemaString = reportingSvc.GetInstanceProperty(instance, "SecureConnectionLevel");
							// Level "0" adds a non-SSL item, plus an SSL item when an SSL URL
							// exists. Any other level adds only the SSL item, marked configured,
							// and adds nothing if there is no SSL URL.
							if (schemaString.Equals("0"))
							{
								var siteName = reportingSvc.GetInstanceProperty(instance, "ReportServerUrl");
								url = siteName;
								if (string.IsNullOrEmpty(siteName))
								{
									isSiteRunning = false;
									siteName = Global.GetString("REPORTSITE_NOT_CONFIGURED");
								}
								var nonssl = new ReportServerListItem(url, vDir, siteId, path, siteName, isSiteRunning, isIntegrated, winSvcName, wmiVersion.Major);
								cbReportURL.Items.Add(nonssl);
								siteName = reportingSvc.GetInstanceProperty(instance, "ReportServerSSLUrl");
								if (!String.IsNullOrEmpty(siteName))
								{
									url = siteName;
									var ssl = new ReportServerListItem(url, vDir, siteId, path, siteName, isSiteRunning, isIntegrated, winSvcName, wmiVersion.Major);
									cbReportURL.Items.Add(ssl);
								}
							}
							else
							{
								var siteName = reportingSvc.GetInstanceProperty(instance, "ReportServerSSLUrl");
								if (!String.IsNullOrEmpty(siteName))
								{
									url = siteName;
									var ssl = new ReportServerListItem(url, vDir, siteId, path, siteName, true, isIntegrated, winSvcName, wmiVersion.Major);
									cbReportURL.Items.Add(ssl);
								}
							}
						}                  
					}
					// On an empty list this throws, and the catch below logs the exception instead
					// of selecting anything.
					cbReportURL.SelectedIndex = 0;
				}
				catch (Exception ex)
				{
					SC_Trace.Write("Unable to retrieve information using the MSSRS WMI. Check that the rssrvpolicy.config file is not corrupted. Exception: " + ex.Message + " StackTrace: " + ex.StackTrace);
				}

			}
			else
			{
				SC_Trace.Write("Either SQL Reporting services is not installed or configured correctly");
				RemoteSSRS = true;
			}
			// These config overrides run even after a failed WMI listing.
			if (_reportingInstalled)
			{
				if (!String.IsNullOrEmpty(Config.GetVariable("[REPORTPORTSITEURL]")) && !String.IsNullOrEmpty(Config.GetVariable("[REPORTSERVERVDIR]")))
				{
					// Clearing the selection leaves SelectedItem null, so
					// CheckReportingSvcConnection later treats the stored full URL as typed text
					// rather than a listed item.
					cbReportURL.SelectedIndex = -1;
					cbReportURL.Text = Config.GetVariable("[FULLREPORTSITEURL]");
                    SC_Trace.Write(cbReportURL.Text);
				}
				else if (!String.IsNullOrEmpty(Config.GetVariable("[REPORTPORTSITEURL]")) && !ReportsInstalled)
				{
					_serviceUrl = Config.GetVariable("[REPORTPORTSITEURL]");
					RemoteSSRS = true;
					if (string.IsNullOrEmpty(_serviceUrl))
					{
						cbEnableSSRS.Checked = false;
					}
					SC_Trace.Write(_serviceUrl);
				}
			}
			else
			{
				// With no local reporting services, the checkbox simply mirrors whether a service
				// URL is stored.
				_serviceUrl = Config.GetVariable("[REPORTPORTSITEURL]");
				RemoteSSRS = true;
				if (string.IsNullOrEmpty(_serviceUrl))
				{
					cbEnableSSRS.Checked = false;
				}
				else
				{
					cbEnableSSRS.Checked = true;
				}
				SC_Trace.Write(_serviceUrl);
			}

		}

		/// <summary>
		/// Replaces the host of the given URL with the common name of the server certificate when they differ.
		/// </summary>
		private string GetProperSslUrl(string initialUrl) 
		{
			HttpWebRequest req = WebRequest.Create(initialUrl) as HttpWebRequest;
			// Accepts the certificate when name mismatch is its only error, so a certificate
			// issued for another host still completes the handshake and can be read below.
			req.ServerCertificateValidationCallback =
				(param0, param1, param2, param3) => (param3 & ~SslPolicyErrors.RemoteCertificateNameMismatch) == SslPolicyErrors.None;
			req.KeepAlive = false;
			try
			{
				// The response is disposed at once; only the TLS connection and its certificate
				// matter.
				using (var response = req.GetResponse())
				{
				}
			}
			catch (WebException ex)
			{
				// A protocol error still means the TLS exchange finished, so the certificate is
				// available; other failures are rethrown to the caller.
				if (ex.Status != WebExceptionStatus.ProtocolError || ex.Response == null)
				{
					throw;
				}
				using (ex.Response)
				{
				}
			}
			// ServicePoint.Certificate holds the certificate from the connection just made; when
			// it is null, the URL is returned unchanged.
			if (req.ServicePoint.Certificate != null)
			{
				var prop = req.ServicePoint.Certificate.Subject;
				// Uses the first comma-separated subject part starting with CN=. For example,
				// "CN=Reports.Example, O=Org" against host "host-a" sets the host to
				// "reports.example"; a matching host leaves the URL as it was.
				var parts = prop.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
				foreach (var part in parts)
				{
					if (part.Trim().StartsWith("CN=", StringComparison.OrdinalIgnoreCase))
					{
						var certName = part.Substring(part.IndexOf("=") + 1);
						var builder = new UriBuilder(initialUrl);
						if (builder.Host.Equals(certName, StringComparison.OrdinalIgnoreCase))
						{
							break;
						}
						builder.Host = certName.ToLower();
						initialUrl = builder.ToString();
						break;
					}
				}
			}
			return initialUrl;
		}

		/// <summary>
		/// Returns false only when a non-empty password fails validation; an empty password skips
		/// validation and is still saved.
		/// </summary>
		private bool SetWorkspaceUserVariables()
		{
			// Credentials are saved when the workspace component is not selected, or for one
			// product type when no workspace is selected or installed.
			if ((!_workspaceInstalled && Global.sProductType.Equals("CALRELIO Data Migration", StringComparison.OrdinalIgnoreCase)) || !Global.ProductConfig.GetComponent("WORKSPACE").ComponentSelected)
			{
				string password = DecryptPass(userlogon.Password);
				if (!String.IsNullOrEmpty(password) && !Global.userIsValid(ParentForm, false, userlogon.User, password))
				{
					return false;
				}
				Config.SetVariable("[WORKSUSER]", userlogon.User);
				Config.SetVariable("[WORKSPASS]", DecryptPass(userlogon.Password));
			}
			return true;
		}

		/// <summary>
		/// Tests the typed URL as a remote service, using the logon control's account when it is
		/// visible and the stored account otherwise; on success the URL is split into config
		/// variables.
		/// </summary>
		private bool CheckReportingSvcConnectionRemote()
		{
			_invalidVirtualDir = false;
			_invalidUrl = false;
			_userAuthorised = true;
			// The service path is appended to the trimmed text, so a trailing slash in the text
			// produces a double slash in the probe URL.
			string url = cbReportURL.Text.Trim();
			bool web;
			if (userlogon.Visible)
			{
				web =
					 Global.ReportWebServicesRunning(url + "/ReportService2005.asmx?wsdl", userlogon.User,
													 DecryptPass(userlogon.Password), out _userAuthorised,
													 out _reportingSvcException);
			}
			else
			{
				string svcUser = Config.GetVariable("[WORKSUSER]");
				string svcPass = Config.GetVariable("[WORKSPASS]");
				web = Global.ReportWebServicesRunning(url + "/ReportService2005.asmx?wsdl", svcUser,
													  DecryptPass(svcPass), out _userAuthorised,
													  out _reportingSvcException);
			}
			if (web)
			{
				SetVariables(url);
			}
			return web;
		}

		static void SetVariables(string url)
		{
			// A URL with neither scheme prefix leaves [REPORTPORTSITE] empty.
			string uri = string.Empty;
			if (url.IndexOf("http://") >= 0)
			{
				uri = url.Substring(7, url.Length - 7);
			}
			else if (url.IndexOf("https://") >= 0)
			{
				uri = url.Substring(8, url.Length - 8);
			}
			string[] parts = url.Split('/');
			// With a trailing slash the last segment is empty, so the virtual directory is stored
			// empty and the site URL becomes the whole input.
			string virtualDir = parts[parts.Length - 1];
			
			Config.SetVariable("[REPORTPORTSITE]", uri);
			Config.SetVariable("[REPORTSITENAME]", string.Empty);
			Config.SetVariable("[REPORTSERVERVDIR]", virtualDir);
			Config.SetVariable("[REPORTPORTSITEURL]", url.Substring(0, url.Length - virtualDir.Length));
			Config.SetVariable("[REPORTSITEPATH]", string.Empty);
			Config.SetVariable("[FULLREPORTSITEURL]", url);
		}
		
		#region events
		/// <summary>
		/// Because LocalizePanel runs here on Load, the initial mode and optionality are decided
		/// before the first activation.
		/// </summary>
		void ReportSvcPanelLoad(object sender, EventArgs e)
		{
			LocalizePanel();
			BringToFront();
			Focus();

			// When the reports component is not installed but RWS is, the message box on a second
			// failed validation in FinishPanel is suppressed.
			if (Global.ProductConfig.GetComponent("REPORTS").ComponentInstalled == false && Global.ProductConfig.GetComponent("RWS").ComponentInstalled)
			{
				_validationEnabled = false;
			}
		}

		/// <summary>
		/// Runs the same service checks as FinishPanel but only reports the result; the fail text
		/// picks the first matching reason, in the order tested below.
		/// </summary>
		void BtnTestClick(object sender, EventArgs e)
		{
			_tested = true;

			// Local reporting services exist, yet no instance could be listed, so there is nothing
			// to test.
			if (_reportingInstalled && cbReportURL.Items.Count == 0)
			{
				Global.MsgBox(ParentForm, Global.GetString("CONFIG_REPORT_SERVICE_HEADING"), Global.GetString("REPORTSITE_NOTRUNNING2"), MessageBoxButtons.OK);
				return;
			}

			if (LocalSSRS)
			{
				// A declined or failed service start ends the test; EnsureSqlReportingSvcIsRunning
				// has already told the user.
				bool isRunning = EnsureSqlReportingSvcIsRunning();
				if (!isRunning)
				{
					return;
				}
				bool siteExists = CheckReportingSvcConnection();

				if (siteExists == false)
				{
					string failString = Global.GetString("REPORTSITE_TESTFAIL") + ":" + Environment.NewLine;

					if (_invalidSiteName)
					{
						failString += Global.GetString("REPORTSITE_SITENAME_ERR");
					}
					else if (_userAuthorised == false)
					{
						if (_reportingSvcException == null)
						{
							failString += Global.GetString("REPORTSITE_USER_ERR");
						}
						else
						{
							failString += _reportingSvcException.Message;
						}
						// Names the account used for the probe: the typed one when the logon
						// control is visible, otherwise the stored workspace account.
						if (userlogon.Visible)
						{
							failString += " (" + Global.GetString("WEBSITE_SVCNAME") + " " + userlogon.User + ")";
						}
						else if (_workspaceInstalled)
						{
							failString += Environment.NewLine + "(" + Global.GetString("WEBSITE_SVCNAME") + " " + Config.GetVariable("[WORKSUSER]") + ")";
						}
					}
					else if (_invalidVirtualDir)
					{
						failString += Global.GetString("REPORTSITE_VDIR_ERR");
					}
					else if (_siteNotConfigured)
					{
						failString += Global.GetString("REPORTSITE_SITE_CONFIG_ERR");
					}
					else if (_isSharepointIntegrated)
					{
						failString += Global.GetString("REPORTSITE_SP_INTEGRATED_ERR");
					}
					else
					{
						failString += Global.GetString("REPORTSITE_TESTFAILINFO");
					}

					if (!_validationEnabled)
					{
						var components = string.Empty;
						if (Global.ProductConfig.GetComponent("WORKSPACE").ComponentInstalled)
							components += "Workspace";
						if (Global.ProductConfig.GetComponent("MOSS").ComponentInstalled ||
							Global.ProductConfig.GetComponent("MOSS2010").ComponentInstalled ||
							Global.ProductConfig.GetComponent("WSS").ComponentInstalled)
						{
							if (!String.IsNullOrEmpty(components))
								components += " and ";
						}
					}
					Global.MsgBox(ParentForm, failString, MsgBoxType.Failure);
					return;
				}
				Global.MsgBox(ParentForm, Global.GetString("REPORTSITE_TESTPASS"), MsgBoxType.Success);
			}
			else
			{
				// Remote mode probes the typed URL directly and needs no local service or IIS
				// checks.
				if (CheckReportingSvcConnectionRemote() == false)
				{
					string failString = Global.GetString("REPORTSITE_TESTFAIL") + ":" + Environment.NewLine;

					if (_invalidUrl)
					{
						failString += Global.GetString("REPORTSITE_INVALIDURL");
					}
					else if (_userAuthorised == false)
					{
						if (_reportingSvcException == null)
						{
							failString += Global.GetString("REPORTSITE_USER_ERR");
						}
						else
						{
							failString += _reportingSvcException.Message;
						}
					}
					else if (_invalidVirtualDir)
					{
						failString += Global.GetString("REPORTSITE_VDIR_ERR");
					}
					else
					{
						failString += Global.GetString("REPORTSITE_TESTFAILINFO");
					}
					if (!_validationEnabled)
					{
						var components = string.Empty;
						if (Global.ProductConfig.GetComponent("WORKSPACE").ComponentInstalled)
							components += "Workspace";
						if (Global.ProductConfig.GetComponent("MOSS").ComponentInstalled ||
							Global.ProductConfig.GetComponent("MOSS2010").ComponentInstalled ||
							Global.ProductConfig.GetComponent("WSS").ComponentInstalled)
						{
							if (!String.IsNullOrEmpty(components))
								components += " and ";
							components += "CALRELIO worklist webpart";
						}
					}
					Global.MsgBox(ParentForm, failString, MsgBoxType.Failure);

					return;
				}
				Global.MsgBox(ParentForm, Global.GetString("REPORTSITE_TESTPASS"), MsgBoxType.Success);
			}
		}
		/// <summary>
		/// Only listed items are checked; typed text returns true. A missing Windows service
		/// returns false. A stopped one is started only if the user agrees.
		/// </summary>
		bool EnsureSqlReportingSvcIsRunning()
		{
			bool isRunning = true;
			if (cbReportURL.SelectedItem is ReportServerListItem)
			{
				ReportServerListItem item = cbReportURL.SelectedItem as ReportServerListItem;
				string winSvcName = item.WinSvcName;
				string machineName = Dns.GetHostName();
				if (Services.Exists(machineName, winSvcName))
				{
					if (!Services.IsServiceRunning(machineName, winSvcName))
					{
						var msgResult = Global.MsgBox(ParentForm, "",
													Global.GetString("REPORTSITE_START_SVC"),
													MessageBoxButtons.YesNo);
						if (DialogResult.Yes == msgResult)
						{
							var startup = new StartUp();
							try
							{
								startup.lblTitle.Text = Global.GetString("TASKBAR");
								startup.UpdateProgress(120, 0, 0);
								startup.Show();
								startup.Refresh();
								startup.UpdateProgress(Global.GetString("ACTION_SERVICE_START") + winSvcName);
								startup.SetText("");
								startup.UpdateProgress();
								// Start waits up to 60 seconds; any exception is swallowed, and
								// the real outcome is taken from the IsServiceRunning check after
								// the progress form closes.
								Services.StartService(machineName, winSvcName, new TimeSpan(0, 0, 60));
							}
							catch
							{
							}
							finally
							{
								startup.UpdateProgress(120);
								startup.UpdateProgress("Complete");
								// Keeps the finished progress form visible for half a second
								// before closing it.
								System.Threading.Thread.Sleep(500);
								startup.Close();
								startup.Hide();
								startup.Dispose();
							}
							if (!Services.IsServiceRunning(machineName, winSvcName))
							{
								Global.MsgBox(ParentForm, Global.GetString("REPORTSITE_START_SVC_ERR"), MsgBoxType.Failure);
								isRunning = false;
							}
						}
						else
						{
							isRunning = false;
						}
					}
				}
				else
				{
					isRunning = false;
				}
			}
			return isRunning;
		}

		/// <summary>
		/// Probes the local service, taking the server URL and path from the selected item, or from
		/// IIS when the text is typed as a site name. Early returns set one flag each: not
		/// configured, integrated, invalid site name or invalid virtual directory.
		/// </summary>
		bool CheckReportingSvcConnection()
		{
			_invalidSiteName = false;
			_invalidVirtualDir = false;
			_siteNotConfigured = false;
			_isSharepointIntegrated = false;
			_userAuthorised = true;
			bool web;
			string serverUrl = string.Empty;
			string serverId;
			string path = string.Empty;
			string[] parts = cbReportURL.Text.Split('/');
			// For a listed item the combo text is the item's ToString, "SiteName/VirtualDir", so
			// the last segment is its virtual directory. For example, "Default Web
			// Site/ReportServer" gives "ReportServer".
			string virtualDir = parts[parts.Length - 1];

			string serverSiteName;
			if (cbReportURL.SelectedItem is ReportServerListItem)
			{
				ReportServerListItem item = (ReportServerListItem)cbReportURL.SelectedItem;
				if (!item.IsSharepointIntegrated)
				{
					if (item.WebIsConfigured)
					{
						serverUrl = item.URL;
						path = System.IO.Path.GetDirectoryName(item.Path);
						serverSiteName = item.SiteName;
						if (item.WMIVersion == 9)
						{
							serverId = item.WebsiteID;
							int wInt = Convert.ToInt32(serverId);
							// For major version 9 these IIS checks only set flags; the web probe
							// below still runs whatever they find.
							_invalidSiteName = !WebFunctions.SiteNameExists(serverSiteName);
							_invalidVirtualDir = !WebFunctions.VirtualDirectoryExists(wInt, virtualDir);
						}
						else
						{
							_invalidSiteName = false;
							_invalidVirtualDir = false;
						}
					}
					else
					{
						_siteNotConfigured = true;
						return false;
					}
				}
				else
				{
					_isSharepointIntegrated = true;
					return false;
				}
			}
			else if (cbReportURL.SelectedItem == null && !string.IsNullOrEmpty(cbReportURL.Text))
			{
				// Typed text is treated as an IIS site name; its ID gives the site URL, and the
				// virtual directory must exist under it.
				if (WebFunctions.SiteNameExists(cbReportURL.Text))
				{
					serverId = WebFunctions.GetSiteID(cbReportURL.Text);
					int wInt = Convert.ToInt32(serverId);
					_invalidVirtualDir = !WebFunctions.VirtualDirectoryExists(wInt, virtualDir);
					if (!_invalidVirtualDir)
					{
						serverUrl = WebFunctions.GetSiteURLfromID(serverId);
						path = WebFunctions.GetPath(Convert.ToInt32(serverId), virtualDir);
					}
					else
					{
						return false;
					}
					serverSiteName = cbReportURL.Text.Trim();

				}
				else
				{
					_invalidSiteName = true;
					return false;
				}
			}
			if (userlogon.Visible)
			{
				web = Global.ReportWebServicesRunning(serverUrl + "/" + virtualDir + "/ReportService2005.asmx?wsdl", userlogon.User, DecryptPass(userlogon.Password), out _userAuthorised, out _reportingSvcException);
			}
			else
			{
				string svcUser = Config.GetVariable("[WORKSUSER]");
				string svcPass = Config.GetVariable("[WORKSPASS]");
				SC_Trace.Write("User: " + svcUser);
				web = Global.ReportWebServicesRunning(serverUrl + "/" + virtualDir + "/ReportService2005.asmx?wsdl", svcUser, DecryptPass(svcPass), out _userAuthorised, out _reportingSvcException);
			}
			if (web)
			{
				// SetVariables clears [REPORTSITEPATH], so the path must be written after it.
				SetVariables(serverUrl + "/" + virtualDir);
				Config.SetVariable("[REPORTSITEPATH]", path);
			}
			return web;
		}

		/// <summary>
		/// Decrypts the value and drops its first eight characters; if either step throws, the
		/// input is returned as it is, so plain text passes through.
		/// </summary>
		private string DecryptPass(string text)
		{
			string secpass;
			try
			{
				secpass = Encryption.Decrypt(text);
				secpass = secpass.Substring(8);
			}
			catch
			{
				secpass = text;
			}
			return secpass;
		}

		/// <summary>
		/// With panel skipping on and the reports component not selected, a complete set of stored
		/// URL variables hides the panel without calling RevalidateLayout. Otherwise the layout is
		/// rebuilt, WMI is checked, and in mandatory mode a 100 ms timer runs delayTick after the
		/// panel appears.
		/// </summary>
		public override void ActivatePanel()
		{
			if (!_doNotSkip && Global.SkipPanels && !Global.ProductConfig.GetComponent("REPORTS").ComponentSelected)
			{
				if (!Config.VariableEmpty("[FULLREPORTSITEURL]") && !Config.VariableEmpty("[REPORTPORTSITEURL]") && !Config.VariableEmpty("[REPORTSERVERVDIR]"))
				{
					base.ActivatePanel();
					HidePanel("REPORTS", -1);
					return;
				}
				else
				{
					_doNotSkip = true;
				}
			}
			RevalidateLayout();
			base.ActivatePanel();
			PowerShellChecks.WmiWorkingReporting(ParentForm);
			cbReportURL.Select(0, 0);
			cbReportURL.SelectionLength = 0;
			if (!cbEnableSSRS.Visible)
			{
				var timer = new System.Windows.Forms.Timer() {Interval = 100};
				timer.Tick += delayTick;
				timer.Start(); 
			}
		}

		/// <summary>
		/// Warns, once per call, when local reporting services exist but no instance was listed,
		/// and shows the main form's refresh button.
		/// </summary>
		void delayTick(object sender, EventArgs e)
		{
			try
			{
				(sender as System.Windows.Forms.Timer).Stop();
			}
			catch
			{
			}
			if (cbReportURL.Items.Count == 0 && _reportingInstalled)
			{
				var svcNames = string.Empty;
				// Lists the non-running services returned for "ReportServer", one per line, so the
				// user knows which one to start.
				foreach (ServiceController sc in Services.GetServices("ReportServer", true))
				{
					if (sc.Status != ServiceControllerStatus.Running)
						svcNames += sc.DisplayName + "\n";
				}
				Global.MsgBox(ParentForm, string.Format("Could not find any active reportserver instances but found the following inactive services: \n{0} \nStart one of the services and refresh to retry.", svcNames));
				var browser = ParentForm as Main;
				if (browser != null) browser.btnRefresh.Visible = true;
			}
		}
		public override void PanelRefresh()
		{
			// LoadInstances only adds items, so the list must be cleared first to avoid
			// duplicates.
			cbReportURL.Items.Clear();
			LoadInstances();
		}

		/// <summary>
		/// Validates when integration is mandatory or checked. A first failure shows the reason and
		/// blocks. A later failure adds a note, shows it when validation is enabled, stores a site
		/// URL looked up from IIS and returns true. Unchecked integration clears every report
		/// variable.
		/// </summary>
		public override bool FinishPanel()
		{    
			string url = cbReportURL.Text;
			_serviceUrl = url.Trim('/');
			if ((cbEnableSSRS.Visible && cbEnableSSRS.Checked) || !cbEnableSSRS.Visible)
			{
				if (cbEnableSSRS.Visible && cbEnableSSRS.Checked && string.IsNullOrEmpty(_serviceUrl))
				{
					Global.MsgBox(ParentForm, Global.GetString("REPORTSITE_INVALID_INTEGRATION"), MsgBoxType.Warning);
					return false;
				}
				if (_reportingInstalled && cbReportURL.Items.Count == 0 && LocalSSRS)
				{
					Global.MsgBox(ParentForm, Global.GetString("CONFIG_REPORT_SERVICE_HEADING"), Global.GetString("REPORTSITE_NOTRUNNING2"), MessageBoxButtons.OK);
					return false;
				}
				// Credentials are saved before the checks, so the stored-account probes use the
				// values just entered.
				if (SetWorkspaceUserVariables() == false)
				{
					return false;
				}
				bool siteExists;
				bool isRunning = true;
				if (LocalSSRS)
				{
					isRunning = EnsureSqlReportingSvcIsRunning();
					if (!isRunning)
					{
						SC_Trace.Write("Reporting service not started");
						siteExists = false;
					}
					else
					{
						siteExists = CheckReportingSvcConnection();
						SC_Trace.Write("Reporting service running");
					}
					
				}
				else
				{
					siteExists = CheckReportingSvcConnectionRemote();
					SC_Trace.Write("Reporting remote = " + siteExists);
				}

				if (siteExists == false)
				{
					SC_Trace.Write("Report site not found");
					string msg = string.Empty;
					if (LocalSSRS)
					{
						if (_invalidSiteName)
						{
							msg += Global.GetString("REPORTSITE_TESTFAIL") + ": " + Global.GetString("REPORTSITE_SITENAME_ERR");
							SC_Trace.Write(msg);
						}
						else if (_siteNotConfigured)
						{
							msg += Global.GetString("REPORTSITE_TESTFAIL") + ": " +
								   Global.GetString("REPORTSITE_SITE_CONFIG_ERR");
							SC_Trace.Write(msg);
						}
						else if (_isSharepointIntegrated)
						{
							msg += Global.GetString("REPORTSITE_TESTFAIL") + ": " +
								   Global.GetString("REPORTSITE_SP_INTEGRATED_ERR");
							SC_Trace.Write(msg);
						}
					}
					else
					{
						if (_invalidUrl && RemoteSSRS)
						{
							msg += Global.GetString("REPORTSITE_TESTFAIL") + ": " + Global.GetString("REPORTSITE_INVALIDURL");
							SC_Trace.Write(msg);
						}
					}
					// An authorisation failure is appended after any mode-specific reason, and a
					// virtual directory error is added only when the account was authorised.
					if (!_userAuthorised)
					{
						msg += Global.GetString("REPORTSITE_TESTFAIL") + ": ";
						if (_reportingSvcException == null)
						{
							msg += Global.GetString("REPORTSITE_USER_ERR");
						}
						else
						{
							msg += _reportingSvcException.Message;
						}
						if (_workspaceInstalled)
						{
							msg += Environment.NewLine + "(" + Global.GetString("WEBSITE_SVCNAME") + " " + Config.GetVariable("[WORKSUSER]") + ")";
						}
						SC_Trace.Write(msg);
					}
					else if (_invalidVirtualDir)
					{
						SC_Trace.Write("Invalid virtual directory");
						msg += Global.GetString("REPORTSITE_TESTFAIL") + ": " + Global.GetString("REPORTSITE_VDIR_ERR");
						SC_Trace.Write(msg);
					}
					// When no reason was found, the text depends on whether the service was
					// running.
					if (String.IsNullOrEmpty(msg))
					{
						if (isRunning == false)
						{
							msg += Global.GetString("REPORTSITE_SVC_NOT_RUN");
							SC_Trace.Write(msg);
						}
						else
						{
							msg += Global.GetString("CONFIG_REPORT_SERVICE");
							SC_Trace.Write(msg);
						}
					}
					if (_reportSite == false)
					{
						// A stopped service has already produced its own dialog in
						// EnsureSqlReportingSvcIsRunning, so no second dialog is shown.
						if (isRunning)
						{
							Global.MsgBox(ParentForm, Global.GetString("CONFIG_REPORT_SERVICE_HEADING"), msg,
										  MessageBoxButtons.OK);
						}
						_reportSite = true;
						ParentForm.Cursor = Cursors.WaitCursor;
						SC_Trace.Write("Validation failed: " + msg);
						return false;
					}
					msg = msg + Environment.NewLine + Environment.NewLine + Global.GetString("CONFIG_REPORT_SERVICE2");
					if (_validationEnabled)
					{
						Global.MsgBox(ParentForm, Global.GetString("CONFIG_REPORT_SERVICE_HEADING"), msg, MessageBoxButtons.OK);
						SC_Trace.Write(msg);
					}

					var IIS = SC_WindowsFunctions.IsIIS7ManagementToolsInstalled();
					WebFunctions w = new WebFunctions(IIS);
					// The combo text is looked up as an IIS site name through a new WebFunctions
					// instance built from the IIS 7 management tools check.
					string siteURL = w.GetSiteURLfromID(w.GetSiteID(cbReportURL.Text));
					Config.SetVariable("[REPORTPORTSITEURL]", siteURL);
				}
				else
				{
					if (RemoteSSRS)
					{
						// Remote mode stores the URL split again from the current combo text.
						SetVariables(cbReportURL.Text);
					}
					var browser = ParentForm as Main;
					if (browser != null) browser.btnRefresh.Visible = false;
				}

				return true;

			}

			// Unchecked integration clears every report variable, including [OOBREPORTSFQN], and
			// succeeds without any checks.
			if (cbEnableSSRS.Visible && !cbEnableSSRS.Checked)
			{
				Config.SetVariable("[REPORTPORTSITE]", string.Empty);
				Config.SetVariable("[REPORTSITENAME]", string.Empty);
				Config.SetVariable("[REPORTSERVERVDIR]", string.Empty);
				Config.SetVariable("[REPORTPORTSITEURL]", string.Empty);
				Config.SetVariable("[REPORTSITEPATH]", string.Empty);
				Config.SetVariable("[FULLREPORTSITEURL]", string.Empty);
				Config.SetVariable("[OOBREPORTSFQN]", string.Empty);
				var browser = ParentForm as Main;
				if (browser != null) browser.btnRefresh.Visible = false;
				return true;
			}

			MsgBox.Show("Please fill in valid value or disable with checkbox");
			return false;
		}

		private void CbEnableSsrsCheckedChanged(object sender, EventArgs e)
		{
			// Both input panels follow the checkbox; checking it also runs the no-instance warning
			// at once.
			pnlLocal.Enabled = cbEnableSSRS.Checked;
			pnlUser.Enabled = cbEnableSSRS.Checked;
			if (cbEnableSSRS.Checked)
			{
				delayTick(this, new EventArgs());
			}
		}

		#endregion events

		/// <summary>
		/// An immutable snapshot of one WMI instance stored as a combo item; WebIsConfigured false
		/// makes CheckReportingSvcConnection report the site as not configured.
		/// </summary>
		private class ReportServerListItem
		{
			public readonly string URL;
			public readonly string VirtualDir;
			public readonly string WebsiteID;
			public readonly string Path;
			public readonly string SiteName;
			public readonly bool WebIsConfigured;
			public readonly bool IsSharepointIntegrated;
			public readonly string WinSvcName;
			public readonly int WMIVersion;
			public ReportServerListItem(string url, string virtualDirectory, string websiteID, string path, string siteName,
				bool webIsConfigured, bool spIntegrated, string winSvcName, int wmiVersion)
			{
				URL = url;
				VirtualDir = virtualDirectory;
				WebsiteID = websiteID;
				Path = path;
				SiteName = siteName;
				WebIsConfigured = webIsConfigured;
				IsSharepointIntegrated = spIntegrated;
				WinSvcName = winSvcName;
				WMIVersion = wmiVersion;
			}
			public override string ToString()
			{
				// This text is both what the combo box shows and what CheckReportingSvcConnection
				// splits to find the virtual directory.
				return SiteName + "/" + VirtualDir;
			}
		}

		/// <summary>
		/// The disabled look drops the border, uses a grey background and makes the host panel 30
		/// pixels high; the enabled look restores a 22-pixel bordered box.
		/// </summary>
		private void cbReportURL_EnabledChanged_1(object sender, EventArgs e)
		{
			if (cbReportURL.Enabled)
			{
				panel1.BorderStyle = BorderStyle.FixedSingle;
				panel1.Size = new Size(262, 22);
				cbReportURL.BackColor = Color.White;
				cbReportURL.SelectionLength = 0;
			}
			else if (!cbReportURL.Enabled)
			{
				panel1.BorderStyle = BorderStyle.None;
				cbReportURL.BackColor = Color.FromArgb(240, 240, 240);
				panel1.BorderStyle = BorderStyle.None;
				panel1.Size = new Size(262, 30);

				cbReportURL.Font = new Font("Verdana", 9.25f);
				cbReportURL.Dock = DockStyle.Fill;
				cbReportURL.SelectionLength = 0;
			}
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Disposes designer components before the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the child controls and wires the Test click, combo EnabledChanged,
		/// checkbox CheckedChanged and Load handlers; lblHeading and lblInfo belong to the base
		/// panel and are only styled here.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportSvcPanel));
			this.btnTest = new ImageButton.ImageButton();
			this.pnlLocal = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cbReportURL = new System.Windows.Forms.ComboBox();
			this.lblReportURL = new System.Windows.Forms.Label();
			this.lblau = new System.Windows.Forms.Label();
			this.pnlUser = new System.Windows.Forms.Panel();
			this.userlogon = new SourceCode.SetupManager.UI.Controls.UserLogon();
			this.cbEnableSSRS = new System.Windows.Forms.CheckBox();
			this.pnlLocal.SuspendLayout();
			this.panel1.SuspendLayout();
			this.pnlUser.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblHeading
			// 
			this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
			this.lblHeading.Location = new System.Drawing.Point(21, 21);
			// 
			// lblInfo
			// 
			this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblInfo.Location = new System.Drawing.Point(22, 318);
			this.lblInfo.MaximumSize = new System.Drawing.Size(520, 51);
			this.lblInfo.MinimumSize = new System.Drawing.Size(500, 51);
			this.lblInfo.Size = new System.Drawing.Size(510, 51);
			// 
			// btnTest
			// 
			this.btnTest.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(108)))), ((int)(((byte)(125)))), ((int)(((byte)(142)))));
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
			this.btnTest.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnTest.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.btnTest.HasBorder = true;
			this.btnTest.imagePadding = new System.Windows.Forms.Padding(0);
			this.btnTest.Location = new System.Drawing.Point(445, 3);
			this.btnTest.Margin = new System.Windows.Forms.Padding(0);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(77, 22);
			this.btnTest.TabIndex = 5;
			this.btnTest.text = "&Test";
			this.btnTest.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.BtnTestClick);
			// 
			// pnlLocal
			// 
			this.pnlLocal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
			this.pnlLocal.Controls.Add(this.panel1);
			this.pnlLocal.Controls.Add(this.btnTest);
			this.pnlLocal.Controls.Add(this.lblReportURL);
			this.pnlLocal.Controls.Add(this.lblau);
			this.pnlLocal.Location = new System.Drawing.Point(1, 77);
			this.pnlLocal.Name = "pnlLocal";
			this.pnlLocal.Size = new System.Drawing.Size(530, 31);
			this.pnlLocal.TabIndex = 70;
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.cbReportURL);
			this.panel1.Location = new System.Drawing.Point(176, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(264, 22);
			this.panel1.TabIndex = 74;
			// 
			// cbReportURL
			// 
			this.cbReportURL.BackColor = System.Drawing.Color.White;
			this.cbReportURL.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbReportURL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbReportURL.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbReportURL.Font = new System.Drawing.Font("Verdana", 9.25F);
			this.cbReportURL.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.cbReportURL.FormattingEnabled = true;
			this.cbReportURL.Location = new System.Drawing.Point(0, 0);
			this.cbReportURL.Name = "cbReportURL";
			this.cbReportURL.Size = new System.Drawing.Size(262, 22);
			this.cbReportURL.TabIndex = 1;
			this.cbReportURL.EnabledChanged += new System.EventHandler(this.cbReportURL_EnabledChanged_1);
			// 
			// lblReportURL
			// 
			this.lblReportURL.AutoSize = true;
			this.lblReportURL.BackColor = System.Drawing.Color.Transparent;
			this.lblReportURL.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblReportURL.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblReportURL.Location = new System.Drawing.Point(21, 6);
			this.lblReportURL.Name = "lblReportURL";
			this.lblReportURL.Size = new System.Drawing.Size(118, 14);
			this.lblReportURL.TabIndex = 58;
			this.lblReportURL.Text = "Web Service URL:";
			// 
			// lblau
			// 
			this.lblau.AutoSize = true;
			this.lblau.BackColor = System.Drawing.Color.Firebrick;
			this.lblau.Location = new System.Drawing.Point(172, 3);
			this.lblau.MaximumSize = new System.Drawing.Size(3, 22);
			this.lblau.MinimumSize = new System.Drawing.Size(3, 22);
			this.lblau.Name = "lblau";
			this.lblau.Size = new System.Drawing.Size(3, 22);
			this.lblau.TabIndex = 61;
			// 
			// pnlUser
			// 
			this.pnlUser.BackColor = System.Drawing.Color.Transparent;
			this.pnlUser.Controls.Add(this.userlogon);
			this.pnlUser.Location = new System.Drawing.Point(21, 112);
			this.pnlUser.Name = "pnlUser";
			this.pnlUser.Size = new System.Drawing.Size(509, 165);
			this.pnlUser.TabIndex = 7;
			// 
			// userlogon
			// 
			this.userlogon.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
			this.userlogon.ButtonText = null;
			this.userlogon.Evaluate = true;
			this.userlogon.ExistingLabel = null;
			this.userlogon.Location = new System.Drawing.Point(-41, -4);
			this.userlogon.Name = "userlogon";
			this.userlogon.Password = "e//VWH+nvsGWloloCI4khw==";
			this.userlogon.PasswordLabel = null;
			this.userlogon.PwdLabelLocation = new System.Drawing.Point(42, 72);
			this.userlogon.ShowExistingCheckbox = false;
			this.userlogon.Size = new System.Drawing.Size(543, 96);
			this.userlogon.TabIndex = 0;
			this.userlogon.TestIncorrectPassword = "Incorrect Password, please enter a valid Password.";
			this.userlogon.TestInvalidUser = "Incorrect User Name, please enter a valid User Name.";
			this.userlogon.TestMessageSuccess = "User Name and Password is correct.";
			this.userlogon.Text = "userlogon";
			this.userlogon.Title = null;
			this.userlogon.UseExistingCredentials = false;
			this.userlogon.User = SourceCode.SetupManager.Configs.blackpearl_docs.blackpearl_docs.EXCHANGE_INDEX;
			this.userlogon.UserLabel = null;
			this.userlogon.UserLabelLocation = new System.Drawing.Point(42, 40);
			// 
			// cbEnableSSRS
			// 
			this.cbEnableSSRS.AutoSize = true;
			this.cbEnableSSRS.BackColor = System.Drawing.Color.Transparent;
			this.cbEnableSSRS.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbEnableSSRS.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbEnableSSRS.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.cbEnableSSRS.Location = new System.Drawing.Point(24, 53);
			this.cbEnableSSRS.Name = "cbEnableSSRS";
			this.cbEnableSSRS.Size = new System.Drawing.Size(273, 20);
			this.cbEnableSSRS.TabIndex = 73;
			this.cbEnableSSRS.Text = "Enable Reporting Services Integration";
			this.cbEnableSSRS.UseVisualStyleBackColor = false;
			this.cbEnableSSRS.Visible = false;
			this.cbEnableSSRS.CheckedChanged += new System.EventHandler(this.CbEnableSsrsCheckedChanged);
			// 
			// ReportSvcPanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
			this.Controls.Add(this.pnlUser);
			this.Controls.Add(this.cbEnableSSRS);
			this.Controls.Add(this.pnlLocal);
			this.Name = "ReportSvcPanel";
			this.Load += new System.EventHandler(this.ReportSvcPanelLoad);
			this.Controls.SetChildIndex(this.pnlLocal, 0);
			this.Controls.SetChildIndex(this.cbEnableSSRS, 0);
			this.Controls.SetChildIndex(this.pnlUser, 0);
			this.Controls.SetChildIndex(this.lblHeading, 0);
			this.Controls.SetChildIndex(this.lblInfo, 0);
			this.pnlLocal.ResumeLayout(false);
			this.pnlLocal.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.pnlUser.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
