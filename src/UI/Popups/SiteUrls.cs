/*
 * Works out the IIS bindings of one site in the constructor: a site not yet in IIS gets two
 * generated entries (http, then https) built from the template and reserved ports, and an existing
 * site gets one entry per http or https binding read through ServerManager. It then preselects
 * entries from the stored config variables and the environment library's default field URL,
 * falling back to the first entry, and chooses a default when one is required. On load RefreshList
 * draws each entry as a grid row; ticks in the grid flow back into the entries, and the list's
 * ListUpdated event redraws the grid. OK closes only with at least one entry in use and, when
 * required, a default. The static lookups read a URL from a config file by XPath and the default
 * field from the environment library database.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Web.Administration;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.UI.Common;

namespace SourceCode.SetupManager.UI.Popups
{
    /// <summary>
    /// The URL binding dialog of the web site panels: lists the bindings of the site (or, for a
    /// site still to be created, one new http and one new https binding on open ports), which of
    /// them the site is reached by, and which one is the default URL. The bindings are worked out
    /// when the dialog is built, so callers that never show it (upgrades) still get the
    /// preselection.
    /// </summary>
    public class SiteUrls : Form
    {
        private readonly string _siteName;
        /// <summary>
        /// Shared state of the dialog: the constructor fills and preselects it, the grid edits it,
        /// and callers read it through BindingInfoList even when the dialog is never shown.
        /// </summary>
        private readonly BindingInfoList _bindingInfoList;
        private readonly bool _newSite;
        /// <summary>
        /// Normalized URL of the environment's default field, or empty; a default binding equal to
        /// it gets DiscoveredValue set.
        /// </summary>
        private readonly string _defaultFieldUrl;
        /// <summary>
        /// True while RefreshList rebuilds the rows, so BindingListCellValueChanged ignores the
        /// value changes raised by the rebuild itself and does not write them back into the
        /// entries.
        /// </summary>
        private bool _refreshing;

        private DataGridView bindingList;
        private Label lblTitle;
        private Label lblInfo;
        private Button btnOk;
        private Button btnCancel;

        public SiteUrls(string siteName, string template, string nonSslVariable, string sslVariable, string fieldTypeId, string defaultUrlVariable, bool mustHaveDefault, List<int> reservedPorts = null, string customConfigFile = null, string customConfigFileXpath = null)
        {
            SC_Trace.WriteIndent("Start load site bindings for: {0}", siteName);
            _siteName = siteName;
            _bindingInfoList = new BindingInfoList(mustHaveDefault);
            // Decides below whether entries are generated from the template or read from the
            // site's existing bindings.
            _newSite = !IIS7WebFunctions.SiteNameExists(siteName);

            Uri defaultField = GetDefualtField(fieldTypeId);
            _defaultFieldUrl = defaultField == null ? String.Empty : IIS7WebFunctions.GetNormalizedUrl(defaultField.OriginalString, siteName);

            // Stored values are normalized like the binding URLs so the case-insensitive
            // comparisons below can match them; an unset variable becomes an empty string.
            string selectedUrl = Normalize(Config.GetVariable(nonSslVariable));
            string selectedSslUrl = Normalize(Config.GetVariable(sslVariable));
            string defaultUrl = Normalize(Config.GetVariable(defaultUrlVariable));
            // A default stored from an earlier run wins; only without one does the environment's
            // default field URL apply.
            if (String.IsNullOrEmpty(defaultUrl))
            {
                defaultUrl = _defaultFieldUrl;
            }

            if (_newSite)
            {
                // http is added before https, so for a new site index 0, which the fallback below
                // uses, is the http entry; both receive reservedPorts.
                _bindingInfoList.Add(new BindingInfo(siteName, template, false, reservedPorts));
                _bindingInfoList.Add(new BindingInfo(siteName, template, true, reservedPorts));
            }
            else
            {
                using (var serverManager = new ServerManager())
                {
                    // Bindings of any protocol other than http or https are left out of the list.
                    foreach (Microsoft.Web.Administration.Binding binding in serverManager.Sites[siteName].Bindings)
                    {
                        if (binding.Protocol == "http" || binding.Protocol == "https")
                        {
                            _bindingInfoList.Add(new BindingInfo(IIS7WebFunctions.GetBindingUrl(binding), template, siteName));
                        }
                    }
                }
            }

            // The URLs stored from an earlier run (or found as the environment's default) are
            // selected again; one binding per protocol at most.
            foreach (BindingInfo info in _bindingInfoList)
            {
                // A stored URL only selects an entry when no entry of the same protocol is
                // selected yet.
                string stored = info.SSL ? selectedSslUrl : selectedUrl;
                if ((info.SSL ? _bindingInfoList.CurrentSelectedSSL : _bindingInfoList.CurrentSelected) == null
                    && info.Binding.Equals(stored, StringComparison.OrdinalIgnoreCase))
                {
                    info.Use = true;
                }
                // Only the first entry equal to the default URL becomes the default, and it is
                // also marked as used. Example: with no stored default, defaultUrl is the
                // environment's field URL, so the matching entry gets DiscoveredValue true.
                if (info.Binding.Equals(defaultUrl, StringComparison.OrdinalIgnoreCase) && _bindingInfoList.Default == null)
                {
                    info.Use = true;
                    info.Default = true;
                    info.DiscoveredValue = info.Binding.Equals(_defaultFieldUrl, StringComparison.OrdinalIgnoreCase);
                }
            }

            // Nothing matched: the first binding is used, so there is always a selection.
            if (_bindingInfoList.CurrentSelected == null && _bindingInfoList.CurrentSelectedSSL == null && _bindingInfoList.Count > 0)
            {
                _bindingInfoList[0].Use = true;
            }
            // The selected https entry is preferred as default and the http one is taken only when
            // no https entry is selected.
            if (_bindingInfoList.Default == null && mustHaveDefault)
            {
                BindingInfo first = _bindingInfoList.CurrentSelectedSSL ?? _bindingInfoList.CurrentSelected;
                if (first != null)
                {
                    first.Default = true;
                }
            }
            // Subscribed after preselection; the handler also skips events until the window handle
            // exists.
            _bindingInfoList.ListUpdated += BindingInfoListUpdated;

            InitializeComponent();
            SC_Trace.WriteUnindent("End load site bindings: {0} bindings, new site: {1}", _bindingInfoList.Count, _newSite);
        }

        public string SiteName
        {
            get { return _siteName; }
        }

        public BindingInfoList BindingInfoList
        {
            get { return _bindingInfoList; }
        }

        /// <summary>
        /// The site does not exist in IIS yet.
        /// </summary>
        public bool NewSite
        {
            get { return _newSite; }
        }

        /// <summary>
        /// The environment's default URL for the site's field type; empty when there is none.
        /// </summary>
        public string DefaultFieldUrl
        {
            get { return _defaultFieldUrl; }
        }

        #region Static lookups

        /// <summary>
        /// The URL a site's config file holds at xpath ("ns:" stands for the file's default
        /// namespace), as a normalized site URL without path. Empty when the file or value is not
        /// there.
        /// </summary>
        public static string GetConfigFileURL(string customConfigFile, string customConfigFileXpath)
        {
            // Both the file and the path are required; either one missing gives an empty result
            // without touching the disk.
            if (String.IsNullOrEmpty(customConfigFile) || String.IsNullOrEmpty(customConfigFileXpath))
            {
                return String.Empty;
            }

            // Config variables in the path are expanded before the file is checked.
            string file = Config.ReplaceVars(customConfigFile);
            try
            {
                if (!File.Exists(file))
                {
                    SC_Trace.Write("Custom config file not found: {0}", file);
                    return String.Empty;
                }

                var document = new XmlDocument();
                document.Load(file);
                // A config file without a default namespace is read with the "ns:" prefixes left
                // out of the path.
                var namespaces = new XmlNamespaceManager(document.NameTable);
                string namespaceUri = document.DocumentElement.NamespaceURI;
                if (String.IsNullOrEmpty(namespaceUri))
                {
                    customConfigFileXpath = customConfigFileXpath.Replace("ns:", String.Empty);
                }
                else
                {
                    namespaces.AddNamespace("ns", namespaceUri);
                }
                // The path is tried relative to the root element first, then anywhere in the
                // document by prefixing "//"; for "a/b" the second try is "//a/b".
                XmlNode node = document.DocumentElement.SelectSingleNode(customConfigFileXpath, namespaces)
                    ?? document.SelectSingleNode("//" + customConfigFileXpath, namespaces);
                // Attributes and text nodes carry the URL in Value, elements in InnerText, since
                // an element's Value is null.
                if (node == null || String.IsNullOrEmpty(node.Value ?? node.InnerText))
                {
                    return String.Empty;
                }

                string url = Helper.RemoveAbsolutePathFromUri((node.Value ?? node.InnerText).Trim());
                return IIS7WebFunctions.GetNormalizedUrl(url, null);
            }
            catch (Exception ex)
            {
                // Any failure here, such as malformed XML or an invalid XPath, is logged and gives
                // an empty result instead of an exception.
                SC_Trace.Write("Could not read the URL from {0}: {1}", file, ex.Message);
                return String.Empty;
            }
        }

        /// <summary>
        /// The value of the environment field of this type that is marked default in the
        /// environment library; null when there is none or the library cannot be read.
        /// </summary>
        public static Uri GetDefualtField(string fieldTypeId)
        {
            string connectionString = Config.GetVariable("[ENVIRONMENTLIBRARYCONNECTIONSTRING]");
            // Without a connection string or a type id the database is not queried.
            if (String.IsNullOrEmpty(connectionString) || String.IsNullOrEmpty(fieldTypeId))
            {
                return null;
            }

            try
            {
                using (var connection = new SqlConnection(connectionString))
                using (var command = new SqlCommand("SELECT TOP 1 [Value] FROM [Environment].[Field] WHERE [FieldTypeId] = @fieldTypeId AND [IsDefault] = 1", connection))
                {
                    // A malformed type id makes the Guid constructor throw; the catch below turns
                    // that into null.
                    command.Parameters.AddWithValue("@fieldTypeId", new Guid(fieldTypeId));
                    connection.Open();
                    // No row or a NULL value gives null through the as cast; a value that is not
                    // an absolute URI also ends as null.
                    string value = command.ExecuteScalar() as string;
                    Uri uri;
                    return !String.IsNullOrEmpty(value) && Uri.TryCreate(value, UriKind.Absolute, out uri) ? uri : null;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read the default field of type {0}: {1}", fieldTypeId, ex.Message);
                return null;
            }
        }

        #endregion

        #region Dialog

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The grid is filled only once the form loads, after the constructor has finished
            // preselection.
            RefreshList();
        }

        private void RefreshList()
        {
            _refreshing = true;
            // Rows are cleared and redrawn from the entries, so the grid always mirrors the list
            // rather than being patched row by row.
            bindingList.Rows.Clear();
            foreach (BindingInfo info in _bindingInfoList)
            {
                info.UpdateTable(bindingList);
            }
            _refreshing = false;
        }

        private void BindingInfoListUpdated(object sender, EventArgs e)
        {
            if (IsHandleCreated)
            {
                // BeginInvoke runs the redraw on the UI thread after the current event has
                // returned, so a list change caused by a grid edit does not rebuild the rows
                // inside that edit's own event.
                BeginInvoke(new MethodInvoker(RefreshList));
            }
        }

        private void BindingListCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Check boxes commit at once, so a tick updates the other rows straight away.
            if (bindingList.IsCurrentCellDirty)
            {
                // A check box cell raises CellValueChanged only once its edit is committed;
                // committing here makes a tick take effect at once.
                bindingList.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void BindingListCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index is the header row.
            if (_refreshing || e.RowIndex < 0)
            {
                return;
            }
            DataGridViewRow row = bindingList.Rows[e.RowIndex];
            var info = row.Tag as BindingInfo;
            if (info != null)
            {
                // Each row's entry is found through its Tag and updated from the row's cells.
                info.UpdateInfo(row);
            }
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            // The selection is checked before the default, so a user with nothing ticked sees the
            // selection warning first.
            if (_bindingInfoList.CurrentSelected == null && _bindingInfoList.CurrentSelectedSSL == null)
            {
                MessageBox.Show(this, "Select at least one binding for the site.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (_bindingInfoList.MustHaveDefault && _bindingInfoList.Default == null)
            {
                MessageBox.Show(this, "Select the binding to use as the default URL.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Of the five columns only Use and Default are editable; the rest display values from the
        /// entries.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblInfo = new Label();
            bindingList = new DataGridView();
            btnOk = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)bindingList).BeginInit();
            SuspendLayout();

            lblTitle.Font = new Font("Verdana", 9F, FontStyle.Bold);
            lblTitle.ForeColor = Color.FromArgb(51, 63, 76);
            lblTitle.Location = new Point(10, 10);
            lblTitle.Size = new Size(560, 20);
            lblTitle.Text = "Site bindings: " + _siteName;

            lblInfo.Font = new Font("Verdana", 8.25F);
            lblInfo.Location = new Point(10, 35);
            lblInfo.Size = new Size(560, 35);
            lblInfo.Text = "Select the URL of each protocol the site is reached by, and the URL to use as default.";

            bindingList.AllowUserToAddRows = false;
            bindingList.AllowUserToDeleteRows = false;
            bindingList.AllowUserToResizeRows = false;
            bindingList.RowHeadersVisible = false;
            bindingList.BackgroundColor = Color.White;
            bindingList.Location = new Point(10, 75);
            bindingList.Size = new Size(560, 180);
            bindingList.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Use", Width = 40 });
            bindingList.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Binding", Width = 220, ReadOnly = true });
            bindingList.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Field name", Width = 140, ReadOnly = true });
            bindingList.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Default", Width = 55 });
            bindingList.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Action", Width = 100, ReadOnly = true });
            bindingList.CurrentCellDirtyStateChanged += BindingListCurrentCellDirtyStateChanged;
            bindingList.CellValueChanged += BindingListCellValueChanged;

            btnOk.Text = "OK";
            btnOk.Location = new Point(414, 265);
            btnOk.Size = new Size(75, 25);
            btnOk.Click += BtnOkClick;

            btnCancel.Text = "Cancel";
            btnCancel.Location = new Point(495, 265);
            btnCancel.Size = new Size(75, 25);
            btnCancel.DialogResult = DialogResult.Cancel;

            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(580, 300);
            Controls.Add(lblTitle);
            Controls.Add(lblInfo);
            Controls.Add(bindingList);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "Site URLs";
            ((System.ComponentModel.ISupportInitialize)bindingList).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private static string Normalize(string url)
        {
            // Null and empty both give an empty string, so callers compare against a non-null
            // value.
            return String.IsNullOrEmpty(url) ? String.Empty : IIS7WebFunctions.GetNormalizedUrl(url, null);
        }
    }
}
