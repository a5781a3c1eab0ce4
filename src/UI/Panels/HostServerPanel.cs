/*
 * Runs the setup wizard page where the host server name, the host and workflow server ports, the
 * discovery port, the choice to start the host service and the SPN option are chosen.
 * LocalizePanel, called from the Load handler, fills the controls from Config variables and
 * records any ports an existing installation already uses. ActivatePanel shows or hides control
 * groups according to the selected components, farm role, domain membership and license.
 * FinishPanel checks the entries and writes them back to Config and Global, which is how later
 * setup steps see them. Within FinishPanel, ValidatePorts checks format and clashes before
 * PortsOpen probes the machine, so PortsOpen parses only text that already passed TryParse.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.DirectoryServices;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using SourceCode.Configuration.Checklist.Tasks;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Panels;
using SourceCode.SetupManager.UI.Controls;
using Network = SourceCode.Install.Common.Classes.Network;

#endregion

namespace SourceCode.SetupManager.UI.Panels
{
    /// <summary>
    /// State set here is shared with the rest of setup through Config variables such as
    /// [HOSTSERVERNAME] and [HOSTSERVERPORT] and through Global fields, so the order of the writes
    /// in FinishPanel matters to the methods it calls.
    /// </summary>
    public class HostServerPanel : ContentBasePanel
    {
        /// <summary>
        /// Ports already in use by this product's own services (filled by LocalizePanel from an
        /// installed server, or by the last successful FinishPanel). PortsOpen skips the in-use
        /// probe for a port equal to the recorded value, so an installed service's own port is not
        /// reported as taken. Zero means nothing is recorded.
        /// </summary>
        private int _dsPort;
        private int _hssPort;
        private int _wfPort;

        /// <summary>
        /// Released in Dispose when it is not null.
        /// </summary>
        private IContainer components;

        public HostServerPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the user leaves the page; returning false keeps them on it. Each failing
        /// check shows its own message before returning, so the caller only needs the bool.
        /// </summary>
        public override bool FinishPanel()
        {
            // The service choice is stored before any validation, so it is saved even when a later
            // check sends the user back.
            Config.SetVariable("[STARTHOSTSERVER]", cbService.Checked);
            Global.bServiceUserChanged = Config.GetBoolVariable("[STARTHOSTSERVER]");
            if (cbSPN.Visible)
                Global.bSPNShown = true;

            // In a load-balanced setup the local machine name is used and the text box is ignored;
            // the comparison ignores case, so "TRUE" also counts.
            if (Config.GetVariable("[ISNLB]").Equals("true", StringComparison.OrdinalIgnoreCase))
                Global.sHostServer = Dns.GetHostName();
            else
                Global.sHostServer = txtSqlServer.Text;


            // Format and clash checks come first: PortsOpen calls Convert.ToInt32 on the same text
            // and would throw on a non-number.
            if (!ValidatePorts())
                return false;

            // The machine is probed only when the server is being newly installed or an installed
            // server is being reconfigured; other runs skip the in-use check.
            if ((Global.ProductConfig.GetComponent("SERVER").ComponentSelected == true &&
                 Global.ProductConfig.GetComponent("SERVER").ComponentInstalled == false) ||
                (Global.bReconfigure == true && Global.ProductConfig.GetComponent("SERVER").ComponentInstalled == true))
            {
                if (!PortsOpen())
                    return false;
            }

            // Checked after the port checks, so with both problems present the user sees the port
            // message first.
            if (Global.sHostServer == string.Empty)
            {
                Global.MsgBox(ParentForm, Global.GetString("HOSTSERVER_ERROR"), MsgBoxType.Failure);
                return false;
            }

            // bSetSPN ends up true only when the box is checked, the page is in Normal mode or the
            // box is visible, the box is enabled, the user passes the role check and then answers
            // Yes. Every other path sets it to false.
            if (cbSPN.Checked)
            {
                if (DialogLevel == UILEVEL.Normal || cbSPN.Visible)
                {
                    if (cbSPN.Enabled)
                    {
                        WindowsPrincipal wp = Global.CurrentWindowsPrincipal;

                        // "DA" is the SDDL alias for the domain administrators group; a user
                        // outside it is sent back with the box cleared.
                        if (!wp.IsInRole(new SecurityIdentifier("DA")))
                        {
                            Global.MsgBox(ParentForm, Global.GetString("WELCOME_NOT_ADMIN_HEADING"),
                                          Global.GetString("SPN_NOT_DOMAINUSER"), MessageBoxButtons.OK);

                            cbSPN.Checked = false;
                            Global.bSetSPN = false;

                            return false;
                        }

                        // Answering No clears the box but does not block the page, so FinishPanel
                        // continues without setting the SPN.
                        if (DialogResult.No ==
                            Global.MsgBox(ParentForm, Global.GetString("HOSTSERVER_SPN_WARN_TITLE"),
                                          Global.GetString("HOSTSERVER_SPN_WARN"), MessageBoxButtons.YesNo))
                        {
                            cbSPN.Checked = false;
                            Global.bSetSPN = false;
                        }
                        else
                            Global.bSetSPN = true;
                    }
                    else
                        Global.bSetSPN = false;
                }
                else
                    Global.bSetSPN = false;
            }
            else
                Global.bSetSPN = false;
            // The log entry and [HOSTSERVERNAME] both take the value chosen at the top of this
            // method, so the load-balanced case records the local machine name here.
            SourceCodeLog.LogMsg("HOSTSERVER", "Host Server set to " + Global.sHostServer, SourceCodeLog.MSG_ID.NP);

            Config.SetVariable("[HOSTSERVERNAME]", Global.sHostServer);


            // Must run after Global.sHostServer is set, because it falls back to that name when
            // [LBHOSTSERVERNAME] is empty.
            SetMetaDataDocHostUrlAndPort();

            Config.SetVariable("[HOSTSERVERPORT]", txtHSP.Text);
            Config.SetVariable("[WORKFLOWSERVERPORT]", txtWSP.Text);

            // Records the accepted ports, so a later pass through this page does not treat them as
            // taken by another program. int.Parse is safe here because ValidatePorts has already
            // accepted both values.
            _hssPort = int.Parse(txtHSP.Text);
            _wfPort = int.Parse(txtWSP.Text);

            Config.SetVariable("[LBDISCOVERYPORT]", txtDiscoveryPort.Text);

            // Runs after the port and host variables are written, because the connection string
            // templates it fills name [LBHOSTSERVERNAME] and [HOSTSERVERPORT].
            SetK2HostConnectionVariable();

            // Only fills a default of 24 when the variable has no value, so an earlier setting is
            // kept.
            Config.SetVariableIfEmpty("[OAUTHEXPIRECHECKHOURS]", "24");

            return true;
        }

        /// <summary>
        /// Searches the global catalog path for the current user for a container named Computers
        /// and returns true when at least one match is found. A null directory entry or any
        /// exception during the lookup gives false; the exception is written to the trace with the
        /// query path.
        /// </summary>
        private bool CheckHasActiveDirectoryCompuretsReadPermission()
        {
            SearchResultCollection results = null;
            var query = AdTools.GetGcPathForCurrentUser();
            try
            {
                using (var entry = AdTools.GetActiveDirectoryEntryForLDAP(query))
                using (var ds = new DirectorySearcher())
                {
                    if (entry == null) return false;
                    ds.SearchRoot = entry;
                    ds.Filter = "(&(objectCategory=Container)(Name=Computers))";
                    results = ds.FindAll();
                }
            }
            catch (Exception ex)
            {
                SC_Trace.WriteError("Could not query '{0}'. Error: {1}", query, ex.Message);
                return false;
            }
            return results != null && results.Count > 0;
        }

        /// <summary>
        /// Sets which controls are shown each time the page is activated; the Config and Global
        /// flags it sets are read later by FinishPanel.
        /// </summary>
        public override void ActivatePanel()
        {
            base.ActivatePanel();
            // On skipped, configure and repair runs the page is hidden, but the metadata URL and
            // port must still be set. They are computed on a separate thread, and the rest of this
            // method still runs.
            if (Global.SkipPanels || Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Configure ||
                Global.ProductConfig.InstallType == SC_Product.INSTALLTYPE.Repair)
            {
                Thread t = new Thread(SetMetaDataDocHostUrlAndPort);
                t.Start();
                HidePanel("HOSTSERVER", -1);
            }

            // A selected server component shows the discovery port instead of the server name box
            // (GrpHostserver(false)) and always shows the port fields. Farm nodes other than the
            // first never offer the SPN option.
            if (Global.ProductConfig.GetComponent("SERVER").ComponentSelected)
            {
                GrpHostserver(false);
                GrpPorts(true);

                if (Global.bServerFarm && !Global.bFirstNode)
                {
                    cbSPN.Checked = false;
                    cbSPN.Visible = false;
                }
            }
            else
            {
                // A client-only install never offers the SPN option and asks for the server name;
                // the port fields appear only when one of the listed designer or Visual Studio
                // components is selected.
                cbSPN.Checked = false;
                cbSPN.Visible = false;

                GrpHostserver(true);

                if (Global.ProductConfig.GetComponent("VISIO").ComponentSelected ||
                    Global.ProductConfig.GetComponent("STUDIO").ComponentSelected ||
                    Global.ProductConfig.GetComponent("K2STUDIO").ComponentSelected ||
                    Global.ProductConfig.GetComponent("VS2005").ComponentSelected ||
                    Global.ProductConfig.GetComponent("VS2008").ComponentSelected ||
                    Global.ProductConfig.GetComponent("VS2010").ComponentSelected ||
                    Global.ProductConfig.GetComponent("VS2012").ComponentSelected)
                {
                    GrpPorts(true);
                }
                else
                    GrpPorts(false);
            }

            // The service box becomes visible when a product service lists the SERVER component
            // type and SERVER is selected. If several services match, the last one found sets
            // [HOSTSERVICENAME].
            foreach (SC_Component component in Global.ProductConfig.Components)
            {
                foreach (SC_Services service in Global.ProductConfig.ProductServices)
                {
                    foreach (string componentType in service.ComponentType)
                    {
                        if (componentType.Equals(component.ComponentType) && component.ComponentType == "SERVER" &&
                            component.ComponentSelected)
                        {
                            cbService.Visible = true;
                            Config.SetVariable("[HOSTSERVICENAME]", service.ServiceName);
                        }
                    }
                }
            }

            cbService.Text = Global.GetString("THANKS_SERVICE");

            // With no saved choice the box defaults to checked; otherwise the saved boolean is
            // restored.
            if (Config.VariableEmpty("[STARTHOSTSERVER]"))
                cbService.Checked = true;
            else
            {
                cbService.Checked = Config.GetBoolVariable("[STARTHOSTSERVER]");
            }

            // Outside a domain, SPN registration is not offered, and the service box stays visible
            // only for a workgroup user manager type. This overrides the visibility set by the
            // loop above.
            if (Network.IsInDomain() == false)
            {
                cbSPN.Visible = false;
                cbSPN.Checked = false;
                cbService.Visible = Global.UType == Network.UserManagerType.Workgroup;
            }


            // A developer license with zero users, or a SmartObject or ConnectionPoint license,
            // turns off service registration and hides the box whatever was chosen above.
            if ((Config.GetVariable("[LICENSETYPE]") == "DEVELOPER" && Config.GetVariable("[USERS]") == "0") ||
                (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.SmartObject))) ||
                (Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(LicenseType.ConnectionPoint))))
            {
                cbService.Checked = false;
                cbService.Visible = false;
                Global.bRegisterService = false;
            }
            else
                Global.bRegisterService = true;

            // A saved discovery port wins. Otherwise a farm being configured defaults to 49600 and
            // everything else to 49599. ValidatePorts rejects 49599 as a user-entered discovery
            // port, and the field is enabled only in the farm case.
            if (!Config.VariableEmpty("[LBDISCOVERYPORT]"))
                txtDiscoveryPort.Text = Config.GetVariable("[LBDISCOVERYPORT]");
            else
            {
                if (Global.bServerFarm && Global.bConfigureFarm)
                    txtDiscoveryPort.Text = "49600";
                else
                    txtDiscoveryPort.Text = "49599";
            }
        }

        /// <summary>
        /// Called from the Load handler. It applies the localized font and texts and loads the
        /// current Config values into the controls.
        /// </summary>
        protected override void LocalizePanel()
        {
            string fType = Global.GetString("FONTTYPE");

            lblInfo.Font = new Font(fType, lblInfo.Font.Size, lblInfo.Font.Style);
            lblHeading.Font = new Font(fType, lblHeading.Font.Size, lblHeading.Font.Style);

            lblHeading.Text = Global.GetString("HOSTSERVER_HEADING");
            lblInfo.Text = Global.GetString("HOSTSERVER_INFO");

            txtSqlServer.Width = txtHSP.Width;

            lblHostServerPort.Font = new Font(fType, lblHostServerPort.Font.Size, lblHostServerPort.Font.Style);
            lblWorkFlowServerPort.Font = new Font(fType, lblWorkFlowServerPort.Font.Size, lblWorkFlowServerPort.Font.Style);
            txtHSP.Font = new Font(fType, txtHSP.Font.Size, txtHSP.Font.Style);
            txtWSP.Font = new Font(fType, txtWSP.Font.Size, txtWSP.Font.Style);
            lblServerName.Font = new Font(fType, lblServerName.Font.Size, lblServerName.Font.Style);

            lblHostServerPort.Text = Global.GetString("HOSTSERVER_HSP");

            lblWorkFlowServerPort.Text = Global.GetString("HOSTSERVER_WSP");

            cbSPN.Text = Global.GetString("HOSTSERVER_SPN_CHECKBOX");

            // When a farm is being configured the box shows [HOSTSERVERNAME]; otherwise it shows
            // [LBHOSTSERVERNAME].
            if (Global.bServerFarm && Global.bConfigureFarm)
                txtSqlServer.Text = Config.GetVariable("[HOSTSERVERNAME]");
            else
                txtSqlServer.Text = Config.GetVariable("[LBHOSTSERVERNAME]");


            txtHSP.Text = Config.GetVariable("[HOSTSERVERPORT]");
            txtWSP.Text = Config.GetVariable("[WORKFLOWSERVERPORT]");


            // With the server already installed, its configured ports are recorded once, while
            // each field is still zero, so PortsOpen does not report the installed service's own
            // ports as busy.
            if (Global.ProductConfig.GetComponent("SERVER").ComponentInstalled)
            {
                if (_wfPort == 0 && !string.IsNullOrEmpty(txtWSP.Text))
                    _wfPort = Convert.ToInt32(txtWSP.Text);

                if (_hssPort == 0 && !string.IsNullOrEmpty(txtHSP.Text))
                    _hssPort = Convert.ToInt32(txtHSP.Text);

                if (_dsPort == 0 && !Config.VariableEmpty("[LBDISCOVERYPORT]"))
                    _dsPort = Convert.ToInt32(Config.GetVariable("[LBDISCOVERYPORT]"));
            }


            // Uses the discovery text as it stands before the next line replaces it from Config.
            // On the first load this is the designer's empty text, so _dsPort keeps the value set
            // above.
            if (!string.IsNullOrEmpty(txtDiscoveryPort.Text))
                _dsPort = Convert.ToInt32(txtDiscoveryPort.Text);


            txtDiscoveryPort.Text = Config.GetVariable("[LBDISCOVERYPORT]");

            lblServerName.Text = Global.GetString("HOSTSERVER_LBL");

            lblDisc.Text = Global.GetString("HOSTSERVER_DSP");


            _helpIndex = Global.GetString("HOSTSERVER_INDEX");
            _helpTopic = Global.GetString("HOSTSERVER_HELP");

            /* Prepare message to Non-Administrator */
            string title = Global.GetString("WELCOME_NOT_ADMIN_HEADING");
            /* Prepare checkbox */
            cbSPN.Msg = Global.GetString("SPN_NOT_DOMAINUSER");
            cbSPN.ParentForm = this;

            // The SPN option is enabled only for Enterprise or Partner licenses or the listed
            // licensed product. The box is unchecked in every case, so the user must opt in on
            // each visit.
            if (
                !Global.liccenseType.Equals(LicenseType.Enterprise) && !Config.GetVariable("[LICENSEDPRODUCT]").Equals("K2BLACKPEARL") &&
                !Global.liccenseType.Equals(LicenseType.Partner))
            {
                cbSPN.enabled = false;
                cbSPN.Checked = false;
            }
            else
                cbSPN.enabled = true;
            cbSPN.Checked = false;

            // Same service lookup as in ActivatePanel, so [HOSTSERVICENAME] and the service box
            // are set even before the page is activated.
            foreach (SC_Component component in Global.ProductConfig.Components)
            {
                foreach (SC_Services service in Global.ProductConfig.ProductServices)
                {
                    foreach (string componentType in service.ComponentType)
                    {
                        if (componentType.Equals(component.ComponentType) && component.ComponentType == "SERVER" &&
                            component.ComponentSelected)
                        {
                            cbService.Visible = true;
                            Config.SetVariable("[HOSTSERVICENAME]", service.ServiceName);
                        }
                    }
                }
            }
        }

        #region Functions

        private void cbSPN_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wired to the server name box. Any edit resets the text to black in the regular style of
        /// the same family and size, undoing any highlight applied elsewhere.
        /// </summary>
        private void ctrl_TextChanged(object sender, EventArgs e)
        {
            Control control = (Control) sender;
            control.ForeColor = Color.Black;
            control.Font = new Font(control.Font.FontFamily, control.Font.Size);
        }

        /// <summary>
        /// Enables or disables the discovery port box, its label and the marker bar together.
        /// </summary>
        private void GrpDiscoveryPorts(bool bEnabled)
        {
            txtDiscoveryPort.Enabled = bEnabled;
            lblDisc.Enabled = bEnabled;
            lblDP.Enabled = bEnabled;
        }

        /// <summary>
        /// isClientOnly picks between the server name box and the discovery port box, which sit at
        /// the same position, so only one of them is visible. Discovery editing is enabled only
        /// when a farm is being configured.
        /// </summary>
        private void GrpHostserver(bool isClientOnly)
        {
            lblServerName.Visible = isClientOnly;
            txtSqlServer.Visible = isClientOnly;
            txtDiscoveryPort.Visible = !isClientOnly;
            lblDisc.Visible = !isClientOnly;
            lblDP.Visible = true;

            txtSqlServer.Size = new Size(329, 22);

            if (Global.bServerFarm && Global.bConfigureFarm)
                GrpDiscoveryPorts(true);
            else
                GrpDiscoveryPorts(false);
        }

        /// <summary>
        /// Shows or hides the host and workflow port fields with their labels and the marker bars
        /// next to them.
        /// </summary>
        private void GrpPorts(bool bPorts)
        {
            lblHostServerPort.Visible = bPorts;
            lblWorkFlowServerPort.Visible = bPorts;
            txtHSP.Visible = bPorts;
            txtWSP.Visible = bPorts;
            lbHP.Visible = bPorts;
            lblWP.Visible = bPorts;
        }

        /// <summary>
        /// Runs LocalizePanel first, so the defaults below apply to values already loaded from
        /// Config.
        /// </summary>
        private void HostServerPanel_Load(object sender, EventArgs e)
        {
            LocalizePanel();

            BringToFront();
            Focus();

            txtSqlServer.Width = 329;

            // An empty server name, for example when [LBHOSTSERVERNAME] has no value, falls back
            // to the local machine name.
            if (string.IsNullOrEmpty(txtSqlServer.Text))
                txtSqlServer.Text = Dns.GetHostName();

            /* Check if SPN is available - if not then disable functionality and make visible - only if setup is in Normal Mode */
            string spnPath = SystemTools.GetSetSPNPath();

            // Without the setspn tool in Normal mode, the box is shown but disabled and cleared.
            // This runs after LocalizePanel, so the enabled value set here replaces the
            // license-based one set there.
            if (!File.Exists(spnPath) && DialogLevel == UILEVEL.Normal)
            {
                cbSPN.enabled = false;
                cbSPN.Checked = false;
                cbSPN.Visible = true;
            }
            else
                cbSPN.enabled = true;
        }

        private void SetMetaDataDocHostUrlAndPort()
        {
            string httpPort = string.Empty;

            if (Config.VariableEmpty("[METADATADOC_HOSTPORT]"))
            {
                //Check that the default port is not currently in use while the installer is running
                var port = Network.GetOpenPort(Global.ProductConfig.DefaultMetaDataDocHostPort);
                httpPort = port.ToString();
            }
            else
            {
                httpPort = Config.GetVariable("[METADATADOC_HOSTPORT]");
            }
            const string protocol = "http";
            if (string.IsNullOrEmpty(Config.GetVariable("[LBHOSTSERVERNAME]")))
            {
                Config.SetVariable("[LBHOSTSERVERNAME]", Global.sHostServer);
                Config.SetVariable("[METADATADOC_HOSTPORT]", httpPort);
                Config.SetVariable("[METADATADOC_HOSTURL]",
                                   protocol + @"://" + Global.sHostServer + ":" + Config.GetVariable("[METADATADOC_HOSTPORT]"));
            }
            else
            {
                Config.SetVariable("[METADATADOC_HOSTPORT]", httpPort);

                Config.SetVariable("[METADATADOC_HOSTURL]",
                                   protocol + @"://" + Config.GetVariable("[LBHOSTSERVERNAME]") + ":" +
                                   Config.GetVariable("[METADATADOC_HOSTPORT]"));
            }
        }

        /// <summary>
        /// Returns false at the first port that fails, after logging and showing a message; the
        /// order is host, workflow, then discovery. A port is checked only when it differs from the
        /// recorded value, is not free on this machine and its box is visible. Only then does the
        /// range test choose between the range message and the in-use message.
        /// </summary>
        private bool PortsOpen()
        {
            if (!(Convert.ToInt32(txtHSP.Text).Equals(_hssPort)) &&
                Network.IsPortFree(Environment.MachineName, Convert.ToInt32(txtHSP.Text)) == false && txtHSP.Visible)
            {
                //Under normal circumstances these ports may already be in use by a previous installation.
                if (Convert.ToInt32(txtHSP.Text) > 65535 || Convert.ToInt32(txtHSP.Text) < 1)
                {
                    SourceCodeLog.LogMsg(ToString(),
                                         string.Format(Global.GetString("HOSTSERVER_RANGE_ERROR"), txtHSP.Text),
                                         SourceCodeLog.MSG_ID.NP);
                    Global.MsgBox(ParentForm, string.Format(Global.GetString("HOSTSERVER_RANGE_ERROR"), txtHSP.Text));
                }
                else
                {
                    SourceCodeLog.LogMsg(ToString(),
                                         string.Format(Global.GetString("HOSTSERVER_AVAILIBLE_ERROR"), txtHSP.Text),
                                         SourceCodeLog.MSG_ID.NP);
                    Global.MsgBox(ParentForm,
                                  string.Format(Global.GetString("HOSTSERVER_AVAILIBLE_ERROR"), txtHSP.Text));
                }
                return false;
            }


            if (!(Convert.ToInt32(txtWSP.Text).Equals(_wfPort)) &&
                Network.IsPortFree(Environment.MachineName, Convert.ToInt32(txtWSP.Text)) == false && txtWSP.Visible)
            {
                //Under normal circumstances these ports may already be in use by a previous installation.
                if (Convert.ToInt32(txtWSP.Text) > 65535 || Convert.ToInt32(txtWSP.Text) < 1)
                {
                    SourceCodeLog.LogMsg(ToString(),
                                         string.Format(Global.GetString("HOSTSERVER_RANGE_ERROR"), txtWSP.Text),
                                         SourceCodeLog.MSG_ID.NP);
                    Global.MsgBox(ParentForm, string.Format(Global.GetString("HOSTSERVER_RANGE_ERROR"), txtWSP.Text));
                }
                else
                {
                    SourceCodeLog.LogMsg(ToString(),
                                         string.Format(Global.GetString("HOSTSERVER_AVAILIBLE_ERROR"), txtWSP.Text),
                                         SourceCodeLog.MSG_ID.NP);
                    Global.MsgBox(ParentForm,
                                  string.Format(Global.GetString("HOSTSERVER_AVAILIBLE_ERROR"), txtWSP.Text));
                }
                return false;
            }

            // The discovery port is checked only while its box is enabled, which GrpHostserver
            // allows only when a farm is being configured.
            if (txtDiscoveryPort.Enabled)
            {
                if (
                    !(Convert.ToInt32(txtDiscoveryPort.Text).Equals(_dsPort)) &&
                    Network.IsPortFree(Environment.MachineName, Convert.ToInt32(txtDiscoveryPort.Text)) == false)
                {
                    if (Convert.ToInt32(txtDiscoveryPort.Text) > 65535 || Convert.ToInt32(txtDiscoveryPort.Text) < 1)
                    {
                        SourceCodeLog.LogMsg(ToString(),
                                             string.Format(Global.GetString("HOSTSERVER_RANGE_ERROR"),
                                                           txtDiscoveryPort.Text), SourceCodeLog.MSG_ID.NP);
                        Global.MsgBox(ParentForm,
                                      string.Format(Global.GetString("HOSTSERVER_RANGE_ERROR"), txtDiscoveryPort.Text));
                    }
                    else
                    {
                        SourceCodeLog.LogMsg(ToString(),
                                             string.Format(Global.GetString("HOSTSERVER_AVAILIBLE_ERROR"),
                                                           txtDiscoveryPort.Text), SourceCodeLog.MSG_ID.NP);
                        Global.MsgBox(ParentForm,
                                      string.Format(Global.GetString("HOSTSERVER_AVAILIBLE_ERROR"), txtDiscoveryPort.Text));
                    }
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Applies only when no selected component has category 1. For each ClientComponentPanel in
        /// the parent form's panel list whose configure-environment option is checked, it points
        /// the metadata URL at the host server on port 6332. It fills both connection strings only
        /// when the host connection string is still empty.
        /// </summary>
        private void SetK2HostConnectionVariable()
        {
            bool bNotNeedHostServer = true;

            foreach (SC_Component component in Global.ProductConfig.Components)
            {
                if (component.ComponentCategory == 1 && component.ComponentSelected)
                {
                    bNotNeedHostServer = false;
                    break;
                }
            }

            if (bNotNeedHostServer)
            {
                // The cast assumes the page is hosted in a Main form, whose _panels list holds the
                // wizard's pages.
                ArrayList panels = (ParentForm as Main)._panels;

                foreach (BasePanel panel in panels)
                {
                    if (panel is ClientComponentPanel)
                    {
                        if (((ClientComponentPanel) panel).rbConfigureEnv.Checked)
                        {
                            Config.SetVariable("[LBHOSTSERVERNAME]", Global.sHostServer);
                            Config.SetVariable("[METADATADOC_HOSTPORT]", "6332");
                            Config.SetVariable("[METADATADOC_HOSTURL]",
                                               "http://" + Global.sHostServer + ":" +
                                               Config.GetVariable("[METADATADOC_HOSTPORT]"));

                            if (string.IsNullOrEmpty(Config.GetVariable("[K2HOSTCONNECTIONSTRING]")))
                            {
                                // The workflow string is written only inside this check, so an
                                // existing host string leaves both strings unchanged.
                                Config.SetVariable("[K2HOSTCONNECTIONSTRING]",
                                                   Config.ReplaceVars(
                                                       "Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;Host=[LBHOSTSERVERNAME];Port=[HOSTSERVERPORT]"));

                                Config.SetVariable("[K2WFCONNECTIONSTRING]",
                                                   Config.ReplaceVars(
                                                       "Integrated=True;IsPrimaryLogin=True;Authenticate=True;EncryptedPassword=False;Host=[LBHOSTSERVERNAME];Port=[WORKFLOWSERVERPORT]"));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks three rules: the user's discovery port must not be 49599, all four values must
        /// parse as integers and be pairwise different after trimming, and the first three must be
        /// below 65535. When discovery is disabled, "-1" takes its place, so it parses and clashes
        /// with nothing real.
        /// </summary>
        private bool ValidatePorts()
        {
            string[] ports = new string[4];
            ports[0] = "49599"; // Discovery Server
            ports[1] = txtHSP.Text; // Host Server
            ports[2] = txtWSP.Text; // Workflow Server
            if (txtDiscoveryPort.Enabled)
                ports[3] = txtDiscoveryPort.Text; // Discovery Port
            else
                ports[3] = "-1"; // Discovery Port

            int indexA;
            int indexB;
            int i;

            // Example: in farm configuration, a discovery port typed as 49599 equals ports[0] and
            // is rejected before any other check.
            if (ports[3] == ports[0])
            {
                try
                {
                    Global.MsgBox(ParentForm, Global.GetString("HOSTSERVER_DISCERROR") + ports[0]);
                    txtDiscoveryPort.Focus();
                    return false;
                }
                catch
                {
                    Global.MsgBox(ParentForm, Global.GetString("HOSTSERVER_DISCERROR") + ports[0]);
                    txtDiscoveryPort.Focus();
                    return false;
                }
            }

            // Each pair is compared once, with indexB starting at indexA. Every entry is parsed as
            // the indexB side on its first pass, so a bad value is found before any clash.
            // Example: host "5555" and workflow " 5555" clash once trimmed; workflow "49599"
            // clashes with ports[0].
            for (indexA = 0; indexA < ports.Length; indexA++)
            {
                for (indexB = indexA; indexB < ports.Length; indexB++)
                {
                    try
                    {
                        if (!(int.TryParse(ports[indexB], out i)))
                        {
                            Global.MsgBox(ParentForm, Global.GetString("HOSTSERVER_PORTERROR"));
                            txtHSP.Focus();
                            return false;
                        }
                    }
                    catch
                    {
                        Global.MsgBox(ParentForm, Global.GetString("HOSTSERVER_PORTERROR"));
                        txtHSP.Focus();
                        return false;
                    }

                    try
                    {
                        if ((ports[indexA].Trim() == ports[indexB].Trim()) && (indexB != indexA))
                        {
                            Global.MsgBox(ParentForm, Global.GetString("HOSTSERVER_PORTCLASH"));
                            txtHSP.Focus();
                            return false;
                        }
                    }
                    catch
                    {
                        Global.MsgBox(ParentForm, Global.GetString("HOSTSERVER_PORTCLASH"));
                        txtHSP.Focus();
                        return false;
                    }
                }
            }

            // Only the first three entries are range checked, and 65535 itself is rejected. Index
            // 0 is the fixed 49599, so that case never fires; 1 and 2 move focus to the matching
            // box.
            for (int portIndex = 0; portIndex < 3; portIndex++)
            {
                if (int.TryParse(ports[portIndex], out i))
                {
                    if (i >= 65535)
                    {
                        Global.MsgBox(ParentForm, Global.GetString("HOSTSERVER_RANGE_ERROR"));
                        if (portIndex == 0)
                            txtDiscoveryPort.Focus();
                        else if (portIndex == 1)
                            txtHSP.Focus();
                        else if (portIndex == 2)
                            txtWSP.Focus();
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Releases the designer container when disposing, then lets the base panel release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the controls, with fixed positions and sizes. The server name and discovery port
        /// boxes share one spot, and the three narrow Firebrick labels are marker bars next to the
        /// port boxes. The service box starts hidden and checked, and the SPN box starts disabled.
        /// The SetChildIndex calls bring each control, then the inherited heading and info labels,
        /// to the front in turn.
        /// </summary>
        private void InitializeComponent()
		{
			this.txtSqlServer = new System.Windows.Forms.TextBox();
			this.lblWP = new System.Windows.Forms.Label();
			this.lbHP = new System.Windows.Forms.Label();
			this.txtWSP = new System.Windows.Forms.TextBox();
			this.lblWorkFlowServerPort = new System.Windows.Forms.Label();
			this.lblHostServerPort = new System.Windows.Forms.Label();
			this.txtHSP = new System.Windows.Forms.TextBox();
			this.lblServerName = new System.Windows.Forms.Label();
			this.txtDiscoveryPort = new System.Windows.Forms.TextBox();
			this.lblDisc = new System.Windows.Forms.Label();
			this.cbSPN = new SourceCode.SetupManager.UI.Controls.SC_SPNcheckbox();
			this.cbService = new System.Windows.Forms.CheckBox();
			this.lblDP = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblHeading
			// 
			this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
			this.lblHeading.Location = new System.Drawing.Point(20, 23);
			// 
			// lblInfo
			// 
			this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblInfo.Location = new System.Drawing.Point(22, 318);
			this.lblInfo.MaximumSize = new System.Drawing.Size(505, 51);
			this.lblInfo.MinimumSize = new System.Drawing.Size(505, 51);
			this.lblInfo.Size = new System.Drawing.Size(505, 51);
			// 
			// txtSqlServer
			// 
			this.txtSqlServer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtSqlServer.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtSqlServer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.txtSqlServer.Location = new System.Drawing.Point(193, 131);
			this.txtSqlServer.Name = "txtSqlServer";
			this.txtSqlServer.Size = new System.Drawing.Size(330, 22);
			this.txtSqlServer.TabIndex = 4;
			this.txtSqlServer.TextChanged += new System.EventHandler(this.ctrl_TextChanged);
			// 
			// lblWP
			// 
			this.lblWP.AutoSize = true;
			this.lblWP.BackColor = System.Drawing.Color.Firebrick;
			this.lblWP.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblWP.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblWP.Location = new System.Drawing.Point(189, 97);
			this.lblWP.MaximumSize = new System.Drawing.Size(3, 22);
			this.lblWP.MinimumSize = new System.Drawing.Size(3, 22);
			this.lblWP.Name = "lblWP";
			this.lblWP.Size = new System.Drawing.Size(3, 22);
			this.lblWP.TabIndex = 65;
			// 
			// lbHP
			// 
			this.lbHP.AutoSize = true;
			this.lbHP.BackColor = System.Drawing.Color.Firebrick;
			this.lbHP.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbHP.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lbHP.Location = new System.Drawing.Point(189, 65);
			this.lbHP.MaximumSize = new System.Drawing.Size(3, 22);
			this.lbHP.MinimumSize = new System.Drawing.Size(3, 22);
			this.lbHP.Name = "lbHP";
			this.lbHP.Size = new System.Drawing.Size(3, 22);
			this.lbHP.TabIndex = 64;
			// 
			// txtWSP
			// 
			this.txtWSP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtWSP.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtWSP.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.txtWSP.Location = new System.Drawing.Point(193, 97);
			this.txtWSP.Name = "txtWSP";
			this.txtWSP.Size = new System.Drawing.Size(330, 22);
			this.txtWSP.TabIndex = 2;
			// 
			// lblWorkFlowServerPort
			// 
			this.lblWorkFlowServerPort.AutoSize = true;
			this.lblWorkFlowServerPort.BackColor = System.Drawing.Color.Transparent;
			this.lblWorkFlowServerPort.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblWorkFlowServerPort.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblWorkFlowServerPort.Location = new System.Drawing.Point(22, 99);
			this.lblWorkFlowServerPort.Name = "lblWorkFlowServerPort";
			this.lblWorkFlowServerPort.Size = new System.Drawing.Size(140, 14);
			this.lblWorkFlowServerPort.TabIndex = 62;
			this.lblWorkFlowServerPort.Text = "Workflow Server Port";
			// 
			// lblHostServerPort
			// 
			this.lblHostServerPort.AutoSize = true;
			this.lblHostServerPort.BackColor = System.Drawing.Color.Transparent;
			this.lblHostServerPort.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblHostServerPort.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblHostServerPort.Location = new System.Drawing.Point(22, 66);
			this.lblHostServerPort.Name = "lblHostServerPort";
			this.lblHostServerPort.Size = new System.Drawing.Size(111, 14);
			this.lblHostServerPort.TabIndex = 61;
			this.lblHostServerPort.Text = "Host Server Port";
			// 
			// txtHSP
			// 
			this.txtHSP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtHSP.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtHSP.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.txtHSP.Location = new System.Drawing.Point(193, 65);
			this.txtHSP.Name = "txtHSP";
			this.txtHSP.Size = new System.Drawing.Size(330, 22);
			this.txtHSP.TabIndex = 1;
			// 
			// lblServerName
			// 
			this.lblServerName.AutoSize = true;
			this.lblServerName.BackColor = System.Drawing.Color.Transparent;
			this.lblServerName.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblServerName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblServerName.Location = new System.Drawing.Point(22, 132);
			this.lblServerName.MaximumSize = new System.Drawing.Size(150, 14);
			this.lblServerName.MinimumSize = new System.Drawing.Size(150, 14);
			this.lblServerName.Name = "lblServerName";
			this.lblServerName.Size = new System.Drawing.Size(150, 14);
			this.lblServerName.TabIndex = 69;
			this.lblServerName.Text = "Server Name";
			// 
			// txtDiscoveryPort
			// 
			this.txtDiscoveryPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDiscoveryPort.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtDiscoveryPort.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.txtDiscoveryPort.Location = new System.Drawing.Point(193, 131);
			this.txtDiscoveryPort.Name = "txtDiscoveryPort";
			this.txtDiscoveryPort.Size = new System.Drawing.Size(330, 22);
			this.txtDiscoveryPort.TabIndex = 3;
			// 
			// lblDisc
			// 
			this.lblDisc.AutoSize = true;
			this.lblDisc.BackColor = System.Drawing.Color.Transparent;
			this.lblDisc.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblDisc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblDisc.Location = new System.Drawing.Point(22, 132);
			this.lblDisc.Name = "lblDisc";
			this.lblDisc.Size = new System.Drawing.Size(146, 14);
			this.lblDisc.TabIndex = 72;
			this.lblDisc.Text = "Discovery Service Port";
			// 
			// cbSPN
			// 
			this.cbSPN.AutoSize = true;
			this.cbSPN.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
			this.cbSPN.Enabled = false;
			this.cbSPN.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbSPN.Font = new System.Drawing.Font("Verdana", 9F);
			this.cbSPN.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.cbSPN.Location = new System.Drawing.Point(192, 165);
			this.cbSPN.Name = "cbSPN";
			this.cbSPN.Size = new System.Drawing.Size(171, 18);
			this.cbSPN.TabIndex = 6;
			this.cbSPN.Text = "Set K2 Host Server SPN";
			this.cbSPN.UseVisualStyleBackColor = false;
			this.cbSPN.CheckedChanged += new System.EventHandler(this.cbSPN_CheckedChanged);
			// 
			// cbService
			// 
			this.cbService.AutoSize = true;
			this.cbService.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
			this.cbService.Checked = true;
			this.cbService.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbService.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbService.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbService.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.cbService.Location = new System.Drawing.Point(192, 189);
			this.cbService.Name = "cbService";
			this.cbService.Size = new System.Drawing.Size(181, 18);
			this.cbService.TabIndex = 7;
			this.cbService.Text = "Start the K2 Host Service";
			this.cbService.UseVisualStyleBackColor = false;
			this.cbService.Visible = false;
			// 
			// lblDP
			// 
			this.lblDP.AutoSize = true;
			this.lblDP.BackColor = System.Drawing.Color.Firebrick;
			this.lblDP.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblDP.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
			this.lblDP.Location = new System.Drawing.Point(189, 131);
			this.lblDP.MaximumSize = new System.Drawing.Size(3, 22);
			this.lblDP.MinimumSize = new System.Drawing.Size(3, 22);
			this.lblDP.Name = "lblDP";
			this.lblDP.Size = new System.Drawing.Size(3, 22);
			this.lblDP.TabIndex = 73;
			// 
			// HostServerPanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
			this.Controls.Add(this.cbSPN);
			this.Controls.Add(this.lblDP);
			this.Controls.Add(this.txtDiscoveryPort);
			this.Controls.Add(this.txtSqlServer);
			this.Controls.Add(this.lblWP);
			this.Controls.Add(this.lbHP);
			this.Controls.Add(this.txtWSP);
			this.Controls.Add(this.lblWorkFlowServerPort);
			this.Controls.Add(this.lblHostServerPort);
			this.Controls.Add(this.txtHSP);
			this.Controls.Add(this.lblServerName);
			this.Controls.Add(this.cbService);
			this.Controls.Add(this.lblDisc);
			this.Name = "HostServerPanel";
			this.Load += new System.EventHandler(this.HostServerPanel_Load);
			this.Controls.SetChildIndex(this.lblDisc, 0);
			this.Controls.SetChildIndex(this.cbService, 0);
			this.Controls.SetChildIndex(this.lblServerName, 0);
			this.Controls.SetChildIndex(this.txtHSP, 0);
			this.Controls.SetChildIndex(this.lblHostServerPort, 0);
			this.Controls.SetChildIndex(this.lblWorkFlowServerPort, 0);
			this.Controls.SetChildIndex(this.txtWSP, 0);
			this.Controls.SetChildIndex(this.lbHP, 0);
			this.Controls.SetChildIndex(this.lblWP, 0);
			this.Controls.SetChildIndex(this.txtSqlServer, 0);
			this.Controls.SetChildIndex(this.txtDiscoveryPort, 0);
			this.Controls.SetChildIndex(this.lblDP, 0);
			this.Controls.SetChildIndex(this.cbSPN, 0);
			this.Controls.SetChildIndex(this.lblHeading, 0);
			this.Controls.SetChildIndex(this.lblInfo, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		/// <summary>
		/// Designer controls: txtHSP, txtWSP and txtDiscoveryPort hold the three port texts that
		/// ValidatePorts and PortsOpen read, and txtSqlServer holds the host server name used in
		/// FinishPanel.
		/// </summary>
		private System.Windows.Forms.TextBox txtSqlServer;
		private System.Windows.Forms.Label lblWP;
		private System.Windows.Forms.Label lbHP;
		private System.Windows.Forms.TextBox txtWSP;
		private System.Windows.Forms.Label lblWorkFlowServerPort;
		private System.Windows.Forms.Label lblHostServerPort;
		private System.Windows.Forms.TextBox txtHSP;
		private System.Windows.Forms.Label lblServerName;
		private System.Windows.Forms.TextBox txtDiscoveryPort;
		private System.Windows.Forms.Label lblDisc;
		private CheckBox cbService;
		private SC_SPNcheckbox cbSPN;
		private Label lblDP;

        #endregion
    }
}
