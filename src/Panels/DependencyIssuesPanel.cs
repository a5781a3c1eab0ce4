/*
 * Shows the dependency problems of one install component, looked up by name in the product
 * configuration, as rows in a grid, and lets the user print the same lines. The constructor runs
 * LocalizePanel first, which sets the shared font and seeds the print buffer with the heading and
 * info text. buildListView then adds three columns and fills rows in three groups: conflicts,
 * dependencies whose dependant is installed, and unmet dependencies with their alternatives. Each
 * row's text is also appended to the print buffer, which the PrintPage handler joins into one
 * block of text. Activating the panel shows the host form's print button, and PanelContentPrint
 * runs the dialog and the print job.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.Panels
{
    /// <summary>
    /// Derives from ContentBasePanel, which supplies lblHeading, lblInfo, _helpIndex, _helpTopic
    /// and the activate/deactivate hooks used below.
    /// </summary>
    public class DependencyIssuesPanel : ContentBasePanel
    {
        #region class variables

        /// <summary>
        /// Stays null until LocalizePanel runs; PrepareListView and PopulateListView dereference
        /// it, so both must run after it.
        /// </summary>
        private Font fnt;
        /// <summary>
        /// Ordered lines to print: heading, blank, info and blank from LocalizePanel, then one
        /// entry per grid row plus blank separators from PopulateListView. Nothing clears it, so
        /// each print repeats the same lines.
        /// </summary>
        private readonly List<string> _printText = new List<string>();
        private readonly string _componentName;
        private System.Windows.Forms.PrintDialog pDialog;
        private System.Drawing.Printing.PrintDocument pd;
        /// <summary>
        /// Passed as the first argument to RichTextBoxPrintCtrl.Print and overwritten with its
        /// return value; reset to 0 when a print job begins.
        /// </summary>
        private int checkPrint = 0;

        private System.ComponentModel.IContainer components;
        public Label lblComponent;
        private DetailList lstMessage;


        #endregion

        #region constructors
        /// <summary>
        /// Order matters: the designer controls must exist before LocalizePanel writes to them, and
        /// LocalizePanel must set fnt before buildListView reads it.
        /// </summary>
        public DependencyIssuesPanel(string componentName)
        {
            _componentName = componentName;
            InitializeComponent();
            pDialog = new System.Windows.Forms.PrintDialog();
            pd = new System.Drawing.Printing.PrintDocument();
            // BeginPrint fires once per job before any PrintPage, so the offset reset there
            // applies to every new job.
            pd.BeginPrint += new System.Drawing.Printing.PrintEventHandler(pd_BeginPrint);
            pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(pd_PrintPage);
            LocalizePanel();
            buildListView();
        }

        #endregion
        /// <summary>
        /// First creates a blank custom printdocument Control.
        /// Then moves all the printable lines into document control 1 by 1.
        /// Then sends document to printer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pd_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // A fresh control is built on each page event, so its text is always the whole print
            // buffer joined with newlines.
            RichTextBoxPrintCtrl tempcontrol = new RichTextBoxPrintCtrl();
            foreach (string s in _printText)
            {
                tempcontrol.Text = tempcontrol.Text + s + Environment.NewLine;
            }
            // The stored return value becomes the starting argument the next time this handler
            // runs within the same job.
            checkPrint = tempcontrol.Print(checkPrint, tempcontrol.TextLength, e);
            e.HasMorePages = false;
        }

        private void pd_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            // Without this reset, a second print would start from the offset left by the previous
            // job.
            checkPrint = 0;
        }

        private void buildListView()
        {
            // Columns must exist first, because CreateCells(lstMessage, ...) builds each row's
            // cells from the grid's columns.
            PrepareListView();
            PopulateListView();
        }

        private void PopulateListView()
        {
            DataGridViewRow _row;
            var _counter = 0;
            var _isFirstDependencyStatement = false; //to ensure the installed dependencies heading displays only once

            // Every section below reads from this one component.
            var _component = Global.ProductConfig.GetComponent(this._componentName);

            // The same two labels are reconfigured and passed for every row; each row's cell
            // values are the texts copied in by CreateCells at that moment: column 1 gets the main
            // text and column 2 the info text.
            var tempLabel = new Label();

            var _infoLabel = new Label();

            // Conflict section: a bold black heading row, then one dark red row per conflict,
            // indented by two spaces. The section and its two trailing blank print lines appear
            // only when there is at least one conflict.
            if (_component.Conflicts.Count > 0)
            {
                tempLabel.Font = new Font(this.fnt.FontFamily, this.fnt.Size, FontStyle.Bold);
                _infoLabel.Font = this.fnt;
                tempLabel.ForeColor = Color.FromArgb(0, 0, 0);
                tempLabel.Text = Global.Language.GetVariable("CONFIG_CONFLICT_INSTALLED");
                _infoLabel.Text = string.Empty;
                _row = new DataGridViewRow();
                _row.CreateCells(lstMessage, string.Empty, tempLabel.Text, _infoLabel.Text);
                this.lstMessage.Rows.Add(_row);
                this.lstMessage.AddEmbeddedControl(tempLabel, 1, this.lstMessage.Rows.Count - 1, 0, tempLabel, null, null, null, false);
                this.lstMessage.AddEmbeddedControl(_infoLabel, 2, this.lstMessage.Rows.Count - 1, 0, _infoLabel, null, null, null, false);
                this._printText.Add(tempLabel.Text);
                ++_counter;

                foreach (string _conflict in _component.Conflicts)
                {
                    tempLabel.Font = this.fnt;
                    _infoLabel.Font = this.fnt;
                    tempLabel.Text = "  " + _conflict;
                    tempLabel.ForeColor = Color.FromArgb(100, 0, 0);

                    _row = new DataGridViewRow();
                    _row.CreateCells(lstMessage, string.Empty, tempLabel.Text, _infoLabel.Text);
                    this.lstMessage.Rows.Add(_row);
                    this.lstMessage.AddEmbeddedControl(tempLabel, 1, this.lstMessage.Rows.Count - 1, 0, tempLabel, null, null, null, false);
                    this.lstMessage.AddEmbeddedControl(_infoLabel, 2, this.lstMessage.Rows.Count - 1, 0, _infoLabel, null, null, null, false);
                    this._printText.Add(tempLabel.Text);
                    ++_counter;

                    SourceCodeLog.LogMsg(ToString(), string.Concat(tempLabel.Text, " - ", _infoLabel.Text), SourceCodeLog.MSG_ID.ITEMSTATUS);
                }
                // Two blank lines separate the conflict block from the next block in the printed
                // output.
                this._printText.Add(string.Empty);
                this._printText.Add(string.Empty);
            }

            // Only sets a flag, so the installed-dependencies heading below is written once even
            // when several dependencies match.
            foreach (Dependency _dependency in _component.Dependancies)
            {
                if (_dependency.DependantInstalled)
                {
                    _isFirstDependencyStatement = true;
                }
            }

            if (_isFirstDependencyStatement)
            {
                tempLabel.Font = new Font(this.fnt.FontFamily, this.fnt.Size, FontStyle.Bold);
                _infoLabel.Font = this.fnt;
                tempLabel.ForeColor = Color.FromArgb(0, 0, 0);
                tempLabel.Text = Global.Language.GetVariable("CONFIG_DEP_INSTALLED");
                _infoLabel.Text = string.Empty;
                _row = new DataGridViewRow();
                _row.CreateCells(lstMessage, string.Empty, tempLabel.Text, _infoLabel.Text);
                this.lstMessage.Rows.Add(_row);
                this.lstMessage.AddEmbeddedControl(tempLabel, 1, this.lstMessage.Rows.Count - 1, 0, tempLabel, null, null, null, false);
                this.lstMessage.AddEmbeddedControl(_infoLabel, 2, this.lstMessage.Rows.Count - 1, 0, _infoLabel, null, null, null, false);
                this._printText.Add(tempLabel.Text);
                ++_counter;

                foreach (Dependency _dependency in _component.Dependancies)
                {
                    if (_dependency.DependantInstalled)
                    {
                        tempLabel.Font = this.fnt;
                        _infoLabel.Font = this.fnt;
                        // With no recorded installed dependant, the row falls back to the name at
                        // index 1 of the first DependantInfo entry plus " is not installed";
                        // otherwise it shows index 1 of the recorded dependant.
                        if (_dependency._installedDependant == null)
                        {
                            tempLabel.Text = "  " + _dependency.DependantInfo[0][1] + " is not installed";
                        }
                        else
                        {
                            tempLabel.Text = "  " + _dependency._installedDependant[1];
                        }
                        // Dark green marks satisfied dependencies; conflicts and unmet
                        // alternatives use dark red.
                        tempLabel.ForeColor = Color.FromArgb(0, 100, 0);

                        _row = new DataGridViewRow();
                        _row.CreateCells(lstMessage, string.Empty, tempLabel.Text, _infoLabel.Text);
                        this.lstMessage.Rows.Add(_row);
                        this.lstMessage.AddEmbeddedControl(tempLabel, 1, this.lstMessage.Rows.Count - 1, 0, tempLabel, null, null, null, false);
                        this.lstMessage.AddEmbeddedControl(_infoLabel, 2, this.lstMessage.Rows.Count - 1, 0, _infoLabel, null, null, null, false);
                        this._printText.Add(tempLabel.Text);
                        ++_counter;

                        SourceCodeLog.LogMsg(ToString(), string.Concat(tempLabel.Text, " - ", _infoLabel.Text), SourceCodeLog.MSG_ID.ITEMSTATUS);
                    }

                }
            }

            // These separators are added even when neither earlier section wrote anything.
            this._printText.Add(string.Empty);
            this._printText.Add(string.Empty);

            int _dependantCount = 0;
            foreach (Dependency _dependency in _component.Dependancies)
            {
                if (!_dependency.DependantInstalled)
                {
                    _dependantCount++;
                }
            }

            // Unmet-dependency section: each uninstalled dependency gets a bold heading row
            // followed by one row per distinct alternative.
            foreach (Dependency _dependency in _component.Dependancies)
            {

                if (!_dependency.DependantInstalled)
                {
                    _row = new DataGridViewRow();

                    tempLabel.Font = new Font(this.fnt.FontFamily, this.fnt.Size, FontStyle.Bold);
                    tempLabel.ForeColor = Color.FromArgb(0, 0, 0);

                    List<string[]> _dependantInfo = _dependency.DependantInfo;
                    List<string[]> _distinctDependantInfo = new List<string[]>();
                    // Keeps the first entry for each name at index 1 and preserves order, e.g.
                    // names A, B, A reduce to A, B; the flag is cleared after every element so
                    // each is tested afresh.
                    bool duplicate = false;
                    foreach (string[] _element in _dependantInfo)
                    {
                        foreach (string[] _uniqueDependency in _distinctDependantInfo)
                        {
                            if (_uniqueDependency[1].Equals(_element[1]))
                            {
                                duplicate = true;
                                break;
                            }
                        }
                        if (!duplicate)
                        {
                            _distinctDependantInfo.Add(_element);
                        }
                        duplicate = false;
                    }

                    // More than one distinct alternative uses the "one of" heading; exactly one
                    // uses the single-dependency heading.
                    if (_distinctDependantInfo.Count > 1)
                    {
                        tempLabel.Text = Global.Language.GetVariable("ONE_OF_CONFIG_NOT_INSTALLED");
                        SourceCodeLog.LogMsg(ToString(), tempLabel.Text + " - " + _infoLabel.Text, SourceCodeLog.MSG_ID.ITEMSTATUS);
                        _row.CreateCells(lstMessage, string.Empty, tempLabel.Text, string.Empty);
                    }
                    else if (_distinctDependantInfo.Count == 1)
                    {
                        SourceCodeLog.LogMsg(ToString(), tempLabel.Text + " - " + _infoLabel.Text, SourceCodeLog.MSG_ID.ITEMSTATUS);
                        tempLabel.Text = Global.Language.GetVariable("CONFIG_DEP_NOT_INSTALLED");
                        _row.CreateCells(lstMessage, string.Empty, tempLabel.Text, string.Empty);
                    }

                    this.lstMessage.Rows.Add(_row);
                    this.lstMessage.AddEmbeddedControl(tempLabel, 1, this.lstMessage.Rows.Count - 1, 0, tempLabel, null, null, null, false);
                    this.lstMessage.AddEmbeddedControl(_infoLabel, 2, this.lstMessage.Rows.Count - 1, 0, _infoLabel, null, null, null, false);
                    this._printText.Add(tempLabel.Text);

                    // Reused here as the 1-based position of the alternative being written.
                    _dependantCount = 0;
                    foreach (string[] _dependencyInfo in _distinctDependantInfo)
                    {
                        _dependantCount++;

                        // The first alternative is indented with two spaces and later ones with "
                        // or ", so alternatives A and B print as "  A" then "  or B".
                        if (_dependantCount > 1)
                        {
                            tempLabel.Text = "  or ";
                        }
                        else
                        {
                            tempLabel.Text = "  ";
                        }

                        // The line is built from the entry's fields at indices 1, 2, 3 and 7: name
                        // only when 2 and 3 are empty; name, five spaces and index 3 when only 2
                        // is empty; otherwise name followed directly by index 2.
                        if (_dependencyInfo[2].Equals(string.Empty) && _dependencyInfo[3].Equals(string.Empty))
                        {
                            tempLabel.Text = tempLabel.Text + _dependencyInfo[1];
                        }
                        else if (_dependencyInfo[2].Equals(string.Empty))
                        {
                            tempLabel.Text = tempLabel.Text + _dependencyInfo[1] + "     " + _dependencyInfo[3];
                        }
                        else if (!_dependencyInfo[2].Equals(string.Empty) && !_dependencyInfo[7].Equals(string.Empty))
                        {
                            // When index 7 is also non-empty, " or higher" is appended, e.g.
                            // second alternative with name "X" and index 2 "Y" gives "  or XY or
                            // higher".
                            tempLabel.Text = tempLabel.Text + _dependencyInfo[1] + _dependencyInfo[2] + " or higher";
                        }
                        else if (!_dependencyInfo[2].Equals(string.Empty))
                        {
                            tempLabel.Text = tempLabel.Text + _dependencyInfo[1] + _dependencyInfo[2] + "     ";
                        }
                        else if (_dependencyInfo[7].Equals(string.Empty))
                        {
                            tempLabel.Text = tempLabel.Text + _dependencyInfo[1] + "     " + _dependencyInfo[3];
                        }
                        else
                        {
                            tempLabel.Text += _dependencyInfo[1] + " (" + _dependencyInfo[7] + ") or higher";
                        }

                        // Inverted dependencies mark the alternative as unsupported, so the same
                        // formatted text ends in " is not supported".
                        if (_dependency.Inverted)
                        {
                            tempLabel.Text = tempLabel.Text + " is not supported";
                        }


                        // The bold heading font set above applies only to the heading row;
                        // alternatives switch back to the regular dark red style here.
                        _infoLabel.ForeColor = Color.Red;

                        tempLabel.Font = this.fnt;
                        tempLabel.ForeColor = Color.FromArgb(100, 0, 0);
                        _infoLabel.Font = this.fnt;

                        _row = new DataGridViewRow();

                        _row.CreateCells(lstMessage, string.Empty, tempLabel.Text, _infoLabel.Text);
                        this.lstMessage.Rows.Add(_row);
                        this.lstMessage.AddEmbeddedControl(tempLabel, 1, this.lstMessage.Rows.Count - 1, 0, tempLabel, null, null, null, false);
                        this.lstMessage.AddEmbeddedControl(_infoLabel, 2, this.lstMessage.Rows.Count - 1, 0, _infoLabel, null, null, null, false);
                        this._printText.Add(tempLabel.Text);
                        _counter++;
                        SourceCodeLog.LogMsg(ToString(), tempLabel.Text + " - " + _infoLabel.Text, SourceCodeLog.MSG_ID.ITEMSTATUS);
                    }
                }
            }
        }


        /// <summary>
        /// Three columns match the three values each row passes to CreateCells: an empty 1-pixel
        /// column, the 469-pixel dependency text column, and a 1-pixel last column.
        /// </summary>
        private void PrepareListView()
        {
            this.lstMessage.Font = this.fnt;
            // Create the columns
            var column1 = DetailList.CreateFixedWidthColumn(string.Empty, DetailList.DataGridViewColumnTypes.Text, 1);
            var column2 = DetailList.CreateColumn(Global.Language.GetVariable("SC_MSG_DEPENDANCY"), DetailList.DataGridViewColumnTypes.Text, 469, false, false, false);
            var column3 = DetailList.CreateLastColumn(string.Empty, DetailList.DataGridViewColumnTypes.Text, 1);
            this.lstMessage.Columns.AddRange(column1, column2, column3);

        }

        /// <summary>
        /// Sealed because the constructor calls it; it fills labels with the component name
        /// substituted for "[component]" and creates the shared font.
        /// </summary>
        protected sealed override void LocalizePanel()
        {

            this.lblHeading.Text = Global.Language.GetVariable("SC_MSG_HEADING");
            this.lblInfo.Text = Global.Language.GetVariable("SC_MSG_INFO").Replace("[component]", Global.ProductConfig.GetComponent(this._componentName).Name);
            // Seeds the print buffer, so printed output starts with the heading and info before
            // any grid rows.
            this._printText.Add(this.lblHeading.Text);
            this._printText.Add(string.Empty);
            this._printText.Add(this.lblInfo.Text);
            this._printText.Add(string.Empty);
            this.lblComponent.Text = Global.Language.GetVariable("SC_MSG_LABEL").Replace("[component]", Global.ProductConfig.GetComponent(this._componentName).Name);
            // The font family name comes from the language resources; the size is fixed at 9.75
            // points.
            this.fnt = new Font(Global.Language.GetVariable("FONTTYPE"), 9.75F);
            this.lstMessage.Font = this.fnt;

            this._helpIndex = Global.Language.GetVariable("SC_MSG_INDEX");
            this._helpTopic = Global.Language.GetVariable("SC_MSG_HELP");
        }

        /// <summary>
        /// Printing only starts when the user confirms the dialog; pd.Print then raises BeginPrint
        /// and PrintPage.
        /// </summary>
        public override void PanelContentPrint()
        {

            try
            {
                this.pDialog.UseEXDialog = true;
                if (this.pDialog.ShowDialog() == DialogResult.OK)
                {
                    this.pd.Print();
                    SourceCodeLog.LogMsg(ToString(), "Dependancy Issues Printed");
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialog or the print job is logged and not rethrown, so
                // the panel stays usable.
                SourceCodeLog.LogMsg(ex);
            }
        }

        /// <summary>
        /// Draws the host form's title at 10 points at (10, 10), then each buffered line at 8
        /// points on its own row: line i goes at y = 30 + 13 × i, so the fourth line (i = 3) lands
        /// at y = 69.
        /// </summary>
        private void Inven_Report(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;

            var _printFont = new Font(Global.Language.GetVariable("FONTTYPE"), 10);
            // ParentForm must be a Main; any other host makes this cast throw.
            var _panelHeader = ((Main)this.ParentForm).lblTitle.Text;
            g.DrawString(_panelHeader, _printFont, Brushes.Black, 10, 10);

            _printFont = new Font(Global.Language.GetVariable("FONTTYPE"), 8);
            try
            {
                for (var _counter = 0; _counter < this._printText.Count; _counter++)
                {
                    g.DrawString(this._printText[_counter], _printFont, Brushes.Black, 10, (30 + (13 * _counter)));
                }

                _printFont.Dispose();
            }
            catch (Exception ex)
            {
                // Drawing errors are shown to the user in a message box instead of being logged.
                Global_Setup.MsgBox(this.ParentForm, ex.Message.ToString());
            }
        }

        /// <summary>
        /// Convenience overload that always matches the full product name.
        /// </summary>
        private bool CheckDependant(string sName, string sGUID, string sVersion)
        {
            return this.CheckDependant(sName, sGUID, sVersion, false);
        }

        /// <summary>
        /// Chooses a lookup by what is supplied: GUID plus name, GUID only, then name (whole or
        /// partial); each check except the name-part one also requires the installed version to
        /// satisfy sVersion.
        /// </summary>
        private bool CheckDependant(string sName, string sGUID, string sVersion, bool bNamePart)
        {

            // Both identifiers and a full-name match: version by GUID and install check by name
            // and GUID together.
            if (sGUID != "" && sName != "" && bNamePart == false)
            {
                return Global_Setup.CheckVersion(InstallChecker.GetInstallVersionByGUID(sGUID), sVersion) && InstallChecker.IsProductInstalled(sName, sGUID);
            }

            // Also reached when bNamePart is true but a GUID exists, so the GUID wins over the
            // partial name.
            if (sGUID != "")
            {
                return Global_Setup.CheckVersion(InstallChecker.GetInstallVersionByGUID(sGUID), sVersion) && InstallChecker.IsProductInstalledByGUID(sGUID);
            }
            
            if (sName != "")
            {

                // Partial-name matching skips the version check entirely.
                if (bNamePart)
                {
                    return InstallChecker.IsProductInstalledfromNamePart(sName);
                }
                else
                {
                    return Global_Setup.CheckVersion(InstallChecker.GetInstallVersionByName(sName), sVersion) && InstallChecker.IsProductInstalledByName(sName);
                }
            }

            // Neither identifier supplied: treated as not installed.
            return false;
        }

        /// <summary>
        /// Compares dotted versions part by part; each product part must be at least the required
        /// part at the same index, e.g. "4.1.2" against "4.2" fails at the second part because 1
        /// &lt; 2.
        /// </summary>
        private bool CheckVersion(string sProductVersion, string sVersionRequired)
        {

            // An empty requirement accepts anything, even an empty product version.
            if (sVersionRequired.Equals(string.Empty))
                return true;

            if (sProductVersion.Equals(string.Empty))
                return false;

            string[] _productVersionArray = sProductVersion.Split('.');
            string[] _versionRequiredArray = sVersionRequired.Split('.');
            int _counter = 0;

            // Loops over the product parts only: required parts beyond the product's length are
            // ignored, so "4" satisfies "4.5". Non-numeric parts make Convert.ToInt32 throw a
            // FormatException.
            for (_counter = 0; _counter < _productVersionArray.Length; _counter++)
            {
                if (_versionRequiredArray.Length > _counter && Convert.ToInt32(_productVersionArray[_counter]) < Convert.ToInt32(_versionRequiredArray[_counter]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Shows the host's print button while this panel is active and re-applies the grid
        /// position from the designer before the base activation runs.
        /// </summary>
        public override void ActivatePanel()
        {
            ((Main)this.ParentForm).btnPrint.Visible = true;
            this.lstMessage.Location = new Point(23, 91);
            base.ActivatePanel();
        }

        /// <summary>
        /// Hides the print button again so other panels do not show it.
        /// </summary>
        public override void PanelDeActivate()
        {
            ((Main)this.ParentForm).btnPrint.Visible = false;
            base.PanelDeActivate();
        }

        /// <summary>
        /// Disposes designer-tracked components, then lets the base class release the rest.
        /// </summary>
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
            this.lblComponent = new System.Windows.Forms.Label();
            this.lstMessage = new DetailList();
            ((System.ComponentModel.ISupportInitialize)(this.lstMessage)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12.0F);
            this.lblHeading.Location = new System.Drawing.Point(20, 23);
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblInfo.Location = new System.Drawing.Point(22, 318);
            this.lblInfo.MaximumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.MinimumSize = new System.Drawing.Size(0, 0);
            this.lblInfo.Size = new System.Drawing.Size(510, 51);
            // 
            // lblComponent
            // 
            this.lblComponent.BackColor = System.Drawing.Color.Transparent;
            this.lblComponent.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblComponent.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblComponent.Location = new System.Drawing.Point(22, 53);
            this.lblComponent.MaximumSize = new System.Drawing.Size(500, 35);
            this.lblComponent.MinimumSize = new System.Drawing.Size(500, 35);
            this.lblComponent.Name = "lblComponent";
            this.lblComponent.Size = new System.Drawing.Size(500, 35);
            this.lblComponent.TabIndex = 16;
            this.lblComponent.Text = "The [component] has the following dependency issues:";
            // 
            // lstMessage
            // 
            this.lstMessage.AllowUserToAddRows = false;
            this.lstMessage.AllowUserToDeleteRows = false;
            this.lstMessage.AllowUserToResizeRows = false;
            this.lstMessage.BackgroundColor = System.Drawing.Color.White;
            this.lstMessage.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.lstMessage.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;

            this.lstMessage.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.lstMessage.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;

            this.lstMessage.Location = new System.Drawing.Point(23, 91);
            this.lstMessage.Name = "lstMessage";
            this.lstMessage.RowHeadersVisible = false;
            this.lstMessage.RowTemplate.Height = 20;
            this.lstMessage.Size = new System.Drawing.Size(498, 224);
            this.lstMessage.StandardTab = true;
            this.lstMessage.TabIndex = 17;
            this.lstMessage.TabStop = false;
            // 
            // DependencyIssuesPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            this.Controls.Add(this.lstMessage);
            this.Controls.Add(this.lblComponent);
            this.Name = "DependencyIssuesPanel";
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.lblComponent, 0);
            this.Controls.SetChildIndex(this.lstMessage, 0);
            ((System.ComponentModel.ISupportInitialize)(this.lstMessage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
