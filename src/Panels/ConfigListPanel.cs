/*
 * Shows a read-only three-column list of components, with their installed and target versions
 * taken from the product configuration. Each activation localizes the texts first, then rebuilds
 * the list, then calls the base activation. FinishPanel accepts without any checks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.Panels
{
    /// <summary>
    /// The upgrade list: every installed component the upgrade will replace, with the version
    /// installed now and the version it becomes. It only shows what will happen; nothing is chosen
    /// here.
    /// </summary>
    public class ConfigListPanel : ContentBasePanel
    {
        private ListView lvComponents;
        private ColumnHeader colName;
        private ColumnHeader colFrom;
        private ColumnHeader colTo;

        public ConfigListPanel()
        {
            InitializeComponent();
        }

        public override void ActivatePanel()
        {
            LocalizePanel();
            PopulateList();
            base.ActivatePanel();
        }

        protected override void LocalizePanel()
        {
            lblHeading.Text = Global.GetString("UPGRADE_HEADING");
            lblInfo.Text = Global.GetString("UPGRADE_INFO");
            colName.Text = Global.GetString("PROGRESS_COL_NAME");
            colFrom.Text = Global.GetString("UPGRADEFROM");
            colTo.Text = Global.GetString("UPGRADETO");

            _helpIndex = Global.GetString("UPGRADE_INDEX");
            _helpTopic = Global.GetString("UPGRADE_HELP");
        }

        /// <summary>
        /// Lists the components that are installed and selected, the ones the upgrade runs on.
        /// Rebuilt on every activation, since going back may change the selection.
        /// </summary>
        private void PopulateList()
        {
            // BeginUpdate holds off redrawing until EndUpdate, and Clear drops the rows of an
            // earlier activation so they are not listed twice.
            lvComponents.BeginUpdate();
            lvComponents.Items.Clear();
            foreach (SC_Component component in Global.ProductConfig.Components)
            {
                // Both flags are needed: a component that is not yet installed has no version to
                // upgrade from, and an unselected one is not listed.
                if (component.ComponentInstalled && component.ComponentSelected)
                {
                    ListViewItem item = new ListViewItem(component.Name);
                    // A null version becomes an empty cell instead of being passed to the list.
                    item.SubItems.Add(component.CurrentInstalledVersion ?? string.Empty);
                    item.SubItems.Add(component.MsiVersion ?? string.Empty);
                    // The Tag keeps the component type with the row; nothing in this class reads
                    // it.
                    item.Tag = component.ComponentType;
                    lvComponents.Items.Add(item);
                }
            }
            lvComponents.EndUpdate();
            // With no matching component the trace reports 0 and the list stays empty.
            SC_Trace.Write("Upgrade list: {0} components", lvComponents.Items.Count);
        }

        public override bool FinishPanel()
        {
            DialogShown = true;
            return true;
        }

        private void InitializeComponent()
        {
            this.lvComponents = new ListView();
            this.colName = new ColumnHeader();
            this.colFrom = new ColumnHeader();
            this.colTo = new ColumnHeader();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new Font("Verdana", 12F);
            this.lblHeading.Location = new Point(20, 21);
            // 
            // colName
            // 
            this.colName.Text = "Component";
            this.colName.Width = 280;
            // 
            // colFrom
            // 
            this.colFrom.Text = "From";
            this.colFrom.Width = 110;
            // 
            // colTo
            // 
            this.colTo.Text = "To";
            this.colTo.Width = 110;
            // 
            // lvComponents
            // 
            this.lvComponents.BorderStyle = BorderStyle.FixedSingle;
            this.lvComponents.Columns.AddRange(new ColumnHeader[] { this.colName, this.colFrom, this.colTo });
            this.lvComponents.Font = new Font("Verdana", 8.25F);
            this.lvComponents.ForeColor = Color.FromArgb(51, 63, 76);
            this.lvComponents.FullRowSelect = true;
            this.lvComponents.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvComponents.Location = new Point(22, 60);
            this.lvComponents.MultiSelect = false;
            this.lvComponents.Name = "lvComponents";
            this.lvComponents.Size = new Size(509, 250);
            this.lvComponents.TabIndex = 1;
            this.lvComponents.View = View.Details;
            // 
            // ConfigListPanel
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.lvComponents);
            this.Name = "ConfigListPanel";
            this.Controls.SetChildIndex(this.lvComponents, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
