/*
 * Shows a setup popup that lists the distinct security token service issuers stored in the host
 * server's ClaimIssuer table and lets the user pick one. The constructor fills the grid with one
 * row per normalized issuer URI and pre-selects the first row. The cell-click handler keeps the
 * Use column to a single choice and ties the Update checkbox to it. The OK handler writes the
 * chosen URI and update flag into setup variables. Under the SmartForms license type the Update
 * column is removed and the flag is stored as false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.UI.Popups
{
    public class StsResolver : Form
    {
        /// <summary>
        /// Re-read from the product configuration on every access, so the constructor and both
        /// handlers each check the license type again.
        /// </summary>
        public bool IsSmartForms => Global.ProductConfig.LicenseType.Equals(Helper.GetStringValue(SourceCode.Install.Common.LicenseType.SmartFormsForK2));
        /// <summary>
        /// Base text for lblInfo; the target site URL is appended whenever the selected row's
        /// Update box is checked.
        /// </summary>
        private const string Message = "Choose the correct STS issuer for the bindings in this environment.  It is recommended to update the configuration but this may invalidate any existing tokens, forcing users to reauthenticate after upgrade.";
        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel6;
        public ImageButton.ImageButton btnContinue;
        private System.Windows.Forms.DataGridView stsList;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn NameColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn UseColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn BindingColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn NameColun;
        private System.Windows.Forms.DataGridViewCheckBoxColumn DefaultColumn;

        public StsResolver()
        {
            this.StartPosition = FormStartPosition.CenterParent;
            InitializeComponent();
            // Column 0 of each result row is the issuer URI and column 1 its display name; both
            // are read by index below.
            DBQueryResultList issuerQuery = DBQuery.RunQuery("SELECT [Uri], [Name] FROM [Identity].[ClaimIssuer]", Config.GetVariable("[HOSTSERVERCONNECTIONSTRING]"), true);
            // Keyed by normalized URI. When two database rows normalize to the same value, only
            // the first one gets a grid row, and that row shows its name.
            var processedIssuers = new HashSet<string>();
            stsList.Rows.Clear();
            var firstValue = true;
            if(this.IsSmartForms){
                // Index 3 is the Update column, given the order set in InitializeComponent. Once
                // it is removed, rows have three cells, so every later index-3 access is guarded
                // by IsSmartForms.
                stsList.Columns.Remove(stsList.Columns[3]);
            }
            foreach (DBQueryResultRow row in issuerQuery)
            {
                string uri = row[0].Value;

                // Null or empty URIs are skipped and produce no row.
                if (!String.IsNullOrEmpty(uri))
                {
                    string normalized = Helper.RemoveAbsolutePathFromUri(uri);

                    if (processedIssuers.Add(normalized))
                    {
                        DataGridViewRow gridRow = new DataGridViewRow();

                        // CreateCells builds cells for the current columns, so it must run after
                        // the column removal above.
                        gridRow.CreateCells(stsList);
                        // Only the first kept issuer starts with Use and Update checked; all later
                        // rows get false. This keeps the single-selection rule in force from the
                        // start.
                        gridRow.Cells[0].Value = firstValue;
                        gridRow.Cells[1].Value = normalized;
                        gridRow.Cells[2].Value = row[1].Value;
                        if(!this.IsSmartForms){
                            gridRow.Cells[3].Value = firstValue;
                        }
                        firstValue = false;

                        stsList.Rows.Add(gridRow);
                    }
                }
            }
            if(!IsSmartForms)
            {
                // The SSL site URL is preferred, with a fallback to the plain site URL when it is
                // empty.
                var url = Config.GetVariable("[K2SITEURL_SSL]");
                if(string.IsNullOrEmpty(url))
                {
                    url = Config.GetVariable("[K2SITEURL]");
                }
                lblInfo.Text = $"{Message}  The selected issuer will be changed to: {url}";
            }
        }
        private void btnContinue_ImageButton_Clicked(Object sender, EventArgs e)
        {
            var hit = false;
            foreach (DataGridViewRow row in stsList.Rows)
            {
                // The cast assumes every Use cell holds a bool, which the constructor and click
                // handler guarantee by always assigning bools.
                if ((bool)row.Cells[0].Value)
                {
                    hit = true;
                    // If several rows were checked, the last one would win, but the click handler
                    // allows only one.
                    Config.SetVariable("[STS_ISSUER_URL]", row.Cells[1].Value.ToString());
                    if(IsSmartForms)
                    {
                        Config.SetVariable("[UPDATE_STS_ISSUER_URL]", false);
                    }
                    else 
                    {
                        Config.SetVariable("[UPDATE_STS_ISSUER_URL]", row.Cells[3].Value.ToString());
                    }
                }
            }

            if (!hit)
            {
                MsgBox.Show(ParentForm, "At least one security token service issuer must be selected", MsgBoxType.Failure);
                // Resets the result from the button's OK so the popup stays open until an issuer
                // is chosen.
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Wired to both single and double content clicks. The grid is EditProgrammatically, so
        /// checkbox state changes only through the assignments here.
        /// </summary>
        private void bindingList_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks report row -1 and are ignored.
            if (e.RowIndex < 0)
            {
                return;
            }
            if (e.ColumnIndex == 0)
            {
                for (int index = 0; index < stsList.Rows.Count; index++)
                {
                    // Gives radio-button behavior: only the clicked row stays checked. Any row
                    // losing Use also loses Update.
                    stsList.Rows[index].Cells[0].Value = index == e.RowIndex;
                    if(!this.IsSmartForms &&!(bool)stsList.Rows[index].Cells[0].Value)
                    {
                        stsList.Rows[index].Cells[3].Value = false;
                    }
                }
            }
            if(!IsSmartForms && e.ColumnIndex == 3)
            {
                // Update toggles only on the selected row; clicking it on an unselected row forces
                // it to false.
                if((bool)stsList.Rows[e.RowIndex].Cells[0].Value)
                {
                    stsList.Rows[e.RowIndex].Cells[3].Value = !(bool)stsList.Rows[e.RowIndex].Cells[3].Value;
                }
                else
                {
                    stsList.Rows[e.RowIndex].Cells[3].Value = false;
                }
            }
            // Rebuilds lblInfo from the one selected row, appending the site URL only when its
            // Update box is checked.
            foreach (DataGridViewRow row in stsList.Rows)
            {
                if((bool)row.Cells[0].Value)
                {
                    if(!IsSmartForms)
                    {
                        if((bool)row.Cells[3].Value)
                        {
                            var url = Config.GetVariable("[K2SITEURL_SSL]");
                            if(string.IsNullOrEmpty(url))
                            {
                                url = Config.GetVariable("[K2SITEURL]");
                            }
                            lblInfo.Text = $"{Message}  The selected issuer will be changed to: {url}";
                        }
                        else
                        {
                            lblInfo.Text = Message;
                        }
                    }
                    else 
                    {
                        lblInfo.Text = Message;
                    }
                }
            }
            // Keeps grid clicks from closing the dialog.
            DialogResult = DialogResult.None;
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // The info icon opens the help topic named by the STS help-index and help-topic
            // strings.
            SC_Trace.WriteIndent("STSResolver iButton Clicked");
            String helpIndex = Global.GetString("STS_HELP_INDEX");
            String helpTopic = Global.GetString("STS_HELP_TOPIC");
            Global.ShowHelp(this, helpIndex, helpTopic);
        }
        
        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The column order added here fixes the indexes used throughout: 0 Use, 1 URL, 2 Name, 3
        /// Update.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StsResolver));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lblTitle = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnContinue = new ImageButton.ImageButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.stsList = new System.Windows.Forms.DataGridView();
            this.UseColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.BindingColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NameColun = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DefaultColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.panel2.SuspendLayout();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stsList)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold);
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblTitle.Location = new System.Drawing.Point(5, 10);
            this.lblTitle.MaximumSize = new System.Drawing.Size(330, 20);
            this.lblTitle.MinimumSize = new System.Drawing.Size(330, 20);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(330, 20);
            this.lblTitle.TabIndex = 4;
            this.lblTitle.Text = "Resolve Security Token Service Issuers";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(232, 239, 229);
            this.panel2.Controls.Add(this.lblTitle);
            this.panel2.Location = new System.Drawing.Point(3, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(629, 40);
            this.panel2.TabIndex = 63;
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb(108, 125, 142);
            this.panel4.Location = new System.Drawing.Point(0, 39);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(597, 1);
            this.panel4.TabIndex = 64;
            // 
            // panel6
            // 
            this.panel6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panel6.BackColor = System.Drawing.Color.FromArgb(232, 239, 229);
            this.panel6.Controls.Add(this.lblInfo);
            this.panel6.Controls.Add(this.btnContinue);
            this.panel6.Controls.Add(this.pictureBox1);
            this.panel6.Location = new System.Drawing.Point(-17, 289);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(630, 118);
            this.panel6.TabIndex = 66;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.lblInfo.Location = new System.Drawing.Point(63, 7);
            this.lblInfo.MaximumSize = new System.Drawing.Size(430, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(426, 39);
            this.lblInfo.TabIndex = 108;
            this.lblInfo.Text = resources.GetString("lblInfo.Text");
            // 
            // btnContinue
            // 
            this.btnContinue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.btnContinue.BackColor = System.Drawing.Color.White;
            this.btnContinue.ButtonBorderMask = null;
            this.btnContinue.ButtonDownBottomColour = System.Drawing.Color.FromArgb(206, 231, 247);
            this.btnContinue.ButtonDownTopColour = System.Drawing.Color.FromArgb(206, 231, 247);
            this.btnContinue.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnContinue.ButtonFocusImage")));
            this.btnContinue.ButtonImage = null;
            this.btnContinue.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnContinue.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(232, 239, 229);
            this.btnContinue.ButtonPressedTopColour = System.Drawing.Color.FromArgb(232, 239, 229);
            this.btnContinue.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnContinue.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnContinue.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnContinue.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnContinue.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnContinue.enabled = true;
            this.btnContinue.enabledFontForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnContinue.Font = new System.Drawing.Font("Verdana", 9F);
            this.btnContinue.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.btnContinue.HasBorder = true;
            this.btnContinue.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnContinue.Location = new System.Drawing.Point(489, 22);
            this.btnContinue.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new System.Drawing.Size(79, 33);
            this.btnContinue.TabIndex = 4;
            this.btnContinue.text = "&OK";
            this.btnContinue.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnContinue_ImageButton_Clicked);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::SourceCode.SetupManager.Properties.Resources.Info32_2;
            this.pictureBox1.Location = new System.Drawing.Point(27, 20);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(35, 35);
            this.pictureBox1.TabIndex = 107;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // stsList
            // 
            this.stsList.AllowUserToAddRows = false;
            this.stsList.AllowUserToDeleteRows = false;
            this.stsList.AllowUserToResizeColumns = false;
            this.stsList.AllowUserToResizeRows = false;
            this.stsList.BackgroundColor = System.Drawing.Color.White;
            this.stsList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.stsList.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.stsList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.stsList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.stsList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.UseColumn,
            this.BindingColumn,
            this.NameColun,
            this.DefaultColumn});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.NullValue = "-";
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.stsList.DefaultCellStyle = dataGridViewCellStyle2;
            this.stsList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.stsList.EnableHeadersVisualStyles = false;
            this.stsList.GridColor = System.Drawing.Color.White;
            this.stsList.Location = new System.Drawing.Point(8, 46);
            this.stsList.Name = "stsList";
            this.stsList.RowHeadersVisible = false;
            this.stsList.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.stsList.Size = new System.Drawing.Size(545, 237);
            this.stsList.TabIndex = 68;
            this.stsList.TabStop = false;
            this.stsList.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.bindingList_CellContentClick);
            this.stsList.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.bindingList_CellContentClick);
            // 
            // UseColumn
            // 
            this.UseColumn.HeaderText = "Use";
            this.UseColumn.Name = "UseColumn";
            this.UseColumn.Width = 50;
            // 
            // BindingColumn
            // 
            this.BindingColumn.HeaderText = "URL";
            this.BindingColumn.Name = "BindingColumn";
            this.BindingColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.BindingColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.BindingColumn.Width = 260;
            // 
            // NameColun
            // 
            this.NameColun.HeaderText = "Name";
            this.NameColun.Name = "NameColun";
            this.NameColun.Width = 150;
            // 
            // DefaultColumn
            // 
            this.DefaultColumn.HeaderText = "Update";
            this.DefaultColumn.Name = "DefaultColumn";
            this.DefaultColumn.Width = 50;
            // 
            // StsResolver
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(249, 250, 248);
            this.ClientSize = new System.Drawing.Size(558, 362);
            this.ControlBox = false;
            this.Controls.Add(this.stsList);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(574, 378);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(574, 378);
            this.Name = "StsResolver";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TransparencyKey = System.Drawing.Color.FromArgb(0, 64, 0);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stsList)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
