namespace SourceCode.SetupManager
{
    public partial class ConfigCheck
    {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigCheck));
            this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.tasksTreeView = new SourceCode.SetupManager.toolTipLessTreeView();
            this.tasksImageList = new System.Windows.Forms.ImageList(this.components);
            this.contentPanel = new System.Windows.Forms.Panel();
            this.lblCancel = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblHeading = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelButtons = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnToolAnalyseAll = new System.Windows.Forms.ToolStripButton();
            this.btnToolAnalyze = new System.Windows.Forms.ToolStripButton();
            this.btnToolRepairAll = new System.Windows.Forms.ToolStripButton();
            this.btnToolRepair = new System.Windows.Forms.ToolStripButton();
            this.btnToolExport = new System.Windows.Forms.ToolStripButton();
            this.lblWhite = new System.Windows.Forms.Label();
            this.pnl_header = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.lblMove = new System.Windows.Forms.Label();
            this.pnl_footer = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnClose = new ImageButton.ImageButton();
            this.btnInfo = new System.Windows.Forms.PictureBox();
            this.btnNext = new ImageButton.ImageButton();
            this.btnCancel = new ImageButton.ImageButton();
            this.btnBack = new ImageButton.ImageButton();
            this.pnl_HeaderStripe = new System.Windows.Forms.Panel();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.pnl_header.SuspendLayout();
            this.pnl_footer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            resources.ApplyResources(this.mainSplitContainer, "mainSplitContainer");
            this.mainSplitContainer.Name = "mainSplitContainer";
            // 
            // mainSplitContainer.Panel1
            // 
            this.mainSplitContainer.Panel1.Controls.Add(this.tasksTreeView);
            // 
            // mainSplitContainer.Panel2
            // 
            this.mainSplitContainer.Panel2.Controls.Add(this.contentPanel);
            // 
            // tasksTreeView
            // 
            this.tasksTreeView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.tasksTreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.tasksTreeView, "tasksTreeView");
            this.tasksTreeView.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.tasksTreeView.ImageList = this.tasksImageList;
            this.tasksTreeView.ItemHeight = 19;
            this.tasksTreeView.Name = "tasksTreeView";
            this.tasksTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tasksTreeView_AfterSelect);
            // 
            // tasksImageList
            // 
            this.tasksImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("tasksImageList.ImageStream")));
            this.tasksImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.tasksImageList.Images.SetKeyName(0, "running");
            this.tasksImageList.Images.SetKeyName(1, "warning");
            this.tasksImageList.Images.SetKeyName(2, "success");
            this.tasksImageList.Images.SetKeyName(3, "failure");
            this.tasksImageList.Images.SetKeyName(4, "info");
            this.tasksImageList.Images.SetKeyName(5, "unrun");
            // 
            // contentPanel
            // 
            this.contentPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            resources.ApplyResources(this.contentPanel, "contentPanel");
            this.contentPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.contentPanel.CausesValidation = false;
            this.contentPanel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.contentPanel.Name = "contentPanel";
            // 
            // lblCancel
            // 
            resources.ApplyResources(this.lblCancel, "lblCancel");
            this.lblCancel.BackColor = System.Drawing.Color.Transparent;
            this.lblCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblCancel.Name = "lblCancel";
            this.lblCancel.Click += new System.EventHandler(this.lblCancel_Click);
            this.lblCancel.MouseEnter += new System.EventHandler(this.lblCancel_MouseEnter);
            this.lblCancel.MouseLeave += new System.EventHandler(this.lblCancel_MouseLeave);
            // 
            // lblVersion
            // 
            this.lblVersion.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblVersion.Name = "lblVersion";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Click += new System.EventHandler(this.lblTitle_Click);
            this.lblTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblTitle_MouseDown);
            this.lblTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblTitle_MouseMove);
            this.lblTitle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblTitle_MouseUp);
            // 
            // lblHeading
            // 
            resources.ApplyResources(this.lblHeading, "lblHeading");
            this.lblHeading.BackColor = System.Drawing.Color.Transparent;
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(113)))));
            this.lblHeading.Name = "lblHeading";
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelButtons.Controls.Add(this.toolStrip1);
            this.panelButtons.Name = "panelButtons";
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnToolAnalyseAll,
            this.btnToolAnalyze,
            this.btnToolRepairAll,
            this.btnToolRepair,
            this.btnToolExport});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Stretch = true;
            this.toolStrip1.TabStop = true;
            // 
            // btnToolAnalyseAll
            // 
            this.btnToolAnalyseAll.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnToolAnalyseAll.Image = global::SourceCode.SetupManager.Properties.Resources.Analyze161;
            resources.ApplyResources(this.btnToolAnalyseAll, "btnToolAnalyseAll");
            this.btnToolAnalyseAll.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.btnToolAnalyseAll.Name = "btnToolAnalyseAll";
            this.btnToolAnalyseAll.Padding = new System.Windows.Forms.Padding(6, 2, 0, 0);
            this.btnToolAnalyseAll.Click += new System.EventHandler(this.btnToolAnalyseAll_Click);
            // 
            // btnToolAnalyze
            // 
            resources.ApplyResources(this.btnToolAnalyze, "btnToolAnalyze");
            this.btnToolAnalyze.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnToolAnalyze.Image = global::SourceCode.SetupManager.Properties.Resources.Analyze161;
            this.btnToolAnalyze.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.btnToolAnalyze.Name = "btnToolAnalyze";
            this.btnToolAnalyze.Padding = new System.Windows.Forms.Padding(6, 2, 0, 0);
            this.btnToolAnalyze.Click += new System.EventHandler(this.btnToolAnalyze_Click);
            // 
            // btnToolRepairAll
            // 
            this.btnToolRepairAll.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnToolRepairAll.Image = global::SourceCode.SetupManager.Properties.Resources.RepairAll161;
            resources.ApplyResources(this.btnToolRepairAll, "btnToolRepairAll");
            this.btnToolRepairAll.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.btnToolRepairAll.Name = "btnToolRepairAll";
            this.btnToolRepairAll.Padding = new System.Windows.Forms.Padding(6, 2, 0, 0);
            this.btnToolRepairAll.Click += new System.EventHandler(this.btnToolRepairAll_Click);
            // 
            // btnToolRepair
            // 
            resources.ApplyResources(this.btnToolRepair, "btnToolRepair");
            this.btnToolRepair.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnToolRepair.Image = global::SourceCode.SetupManager.Properties.Resources.Repair161;
            this.btnToolRepair.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.btnToolRepair.Name = "btnToolRepair";
            this.btnToolRepair.Padding = new System.Windows.Forms.Padding(6, 2, 0, 0);
            this.btnToolRepair.Click += new System.EventHandler(this.btnToolRepair_Click);
            // 
            // btnToolExport
            // 
            this.btnToolExport.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnToolExport.Image = global::SourceCode.SetupManager.Properties.Resources.Export162;
            resources.ApplyResources(this.btnToolExport, "btnToolExport");
            this.btnToolExport.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.btnToolExport.Name = "btnToolExport";
            this.btnToolExport.Padding = new System.Windows.Forms.Padding(6, 2, 0, 0);
            this.btnToolExport.Click += new System.EventHandler(this.btnToolExport_Click);
            // 
            // lblWhite
            // 
            this.lblWhite.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.lblWhite.CausesValidation = false;
            resources.ApplyResources(this.lblWhite, "lblWhite");
            this.lblWhite.Name = "lblWhite";
            this.lblWhite.UseMnemonic = false;
            // 
            // pnl_header
            // 
            this.pnl_header.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.pnl_header.Controls.Add(this.label1);
            this.pnl_header.Controls.Add(this.lblVersion);
            this.pnl_header.Controls.Add(this.lblMove);
            this.pnl_header.Controls.Add(this.lblTitle);
            resources.ApplyResources(this.pnl_header, "pnl_header");
            this.pnl_header.Name = "pnl_header";
            this.pnl_header.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblMove_MouseDown);
            this.pnl_header.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblMove_MouseMove);
            this.pnl_header.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblMove_MouseUp);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label1.Image = global::SourceCode.SetupManager.Properties.Resources.CloseBTN;
            this.label1.Name = "label1";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // lblMove
            // 
            resources.ApplyResources(this.lblMove, "lblMove");
            this.lblMove.BackColor = System.Drawing.Color.Transparent;
            this.lblMove.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.lblMove.Name = "lblMove";
            this.lblMove.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblMove_MouseDown);
            this.lblMove.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblMove_MouseMove);
            this.lblMove.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblMove_MouseUp);
            // 
            // pnl_footer
            // 
            this.pnl_footer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.pnl_footer.Controls.Add(this.panel1);
            this.pnl_footer.Controls.Add(this.btnClose);
            this.pnl_footer.Controls.Add(this.btnInfo);
            this.pnl_footer.Controls.Add(this.btnNext);
            this.pnl_footer.Controls.Add(this.btnCancel);
            this.pnl_footer.Controls.Add(this.btnBack);
            resources.ApplyResources(this.pnl_footer, "pnl_footer");
            this.pnl_footer.Name = "pnl_footer";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(108)))), ((int)(((byte)(125)))), ((int)(((byte)(142)))));
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.ButtonBorderMask = null;
            this.btnClose.ButtonDownBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnClose.ButtonDownTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnClose.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnClose.ButtonFocusImage")));
            this.btnClose.ButtonImage = null;
            this.btnClose.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnClose.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnClose.ButtonPressedTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnClose.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnClose.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnClose.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnClose.enabled = true;
            this.btnClose.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnClose.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnClose.HasBorder = true;
            this.btnClose.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnClose.Name = "btnClose";
            this.btnClose.text = "";
            this.btnClose.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnClose_Click);
            // 
            // btnInfo
            // 
            resources.ApplyResources(this.btnInfo, "btnInfo");
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.TabStop = false;
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            this.btnInfo.MouseEnter += new System.EventHandler(this.pictureBox1_MouseHover);
            this.btnInfo.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
            this.btnInfo.MouseHover += new System.EventHandler(this.pictureBox1_MouseHover);
            // 
            // btnNext
            // 
            this.btnNext.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.ButtonBorderMask = null;
            this.btnNext.ButtonDownBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnNext.ButtonDownTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnNext.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnNext.ButtonFocusImage")));
            this.btnNext.ButtonImage = null;
            this.btnNext.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnNext.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnNext.ButtonPressedTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnNext.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnNext.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnNext.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNext.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnNext.enabled = true;
            this.btnNext.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnNext.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnNext.HasBorder = true;
            this.btnNext.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnNext.Name = "btnNext";
            this.btnNext.text = "";
            this.btnNext.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.ButtonBorderMask = null;
            this.btnCancel.ButtonDownBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnCancel.ButtonDownTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnCancel.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.ButtonFocusImage")));
            this.btnCancel.ButtonImage = null;
            this.btnCancel.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnCancel.ButtonPressedTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnCancel.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnCancel.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnCancel.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnCancel.enabled = true;
            this.btnCancel.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnCancel.HasBorder = true;
            this.btnCancel.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.text = "";
            this.btnCancel.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnClose_Click);
            // 
            // btnBack
            // 
            this.btnBack.BackColor = System.Drawing.Color.White;
            this.btnBack.ButtonBorderMask = null;
            this.btnBack.ButtonDownBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnBack.ButtonDownTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(231)))), ((int)(((byte)(247)))));
            this.btnBack.ButtonFocusImage = ((System.Drawing.Image)(resources.GetObject("btnBack.ButtonFocusImage")));
            this.btnBack.ButtonImage = null;
            this.btnBack.ButtonImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBack.ButtonPressedBottomColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnBack.ButtonPressedTopColour = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(239)))), ((int)(((byte)(229)))));
            this.btnBack.ButtonUpBottomColour = System.Drawing.Color.White;
            this.btnBack.ButtonUpTopColour = System.Drawing.Color.White;
            this.btnBack.cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBack.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBack.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnBack.disabledFontForeColor = System.Drawing.Color.Gray;
            this.btnBack.enabled = true;
            this.btnBack.enabledFontForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.btnBack.HasBorder = true;
            this.btnBack.imagePadding = new System.Windows.Forms.Padding(0);
            this.btnBack.Name = "btnBack";
            this.btnBack.text = "";
            // 
            // pnl_HeaderStripe
            // 
            this.pnl_HeaderStripe.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(108)))), ((int)(((byte)(125)))), ((int)(((byte)(142)))));
            resources.ApplyResources(this.pnl_HeaderStripe, "pnl_HeaderStripe");
            this.pnl_HeaderStripe.Name = "pnl_HeaderStripe";
            // 
            // ConfigCheck
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnl_HeaderStripe);
            this.Controls.Add(this.pnl_footer);
            this.Controls.Add(this.pnl_header);
            this.Controls.Add(this.mainSplitContainer);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.lblCancel);
            this.Controls.Add(this.lblWhite);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "ConfigCheck";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Activated += new System.EventHandler(this.ConfigCheck_Activated);
            this.Load += new System.EventHandler(this.MainFormLoad);
            this.GotFocus += new System.EventHandler(this.ConfigCheck_GotFocus);
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            this.mainSplitContainer.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.pnl_header.ResumeLayout(false);
            this.pnl_header.PerformLayout();
            this.pnl_footer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnInfo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.SplitContainer mainSplitContainer;
        private toolTipLessTreeView tasksTreeView;
        private System.Windows.Forms.ImageList tasksImageList;
        private System.Windows.Forms.Panel contentPanel;
        public ImageButton.ImageButton btnNext;
        private System.Windows.Forms.Label lblCancel;
        public System.Windows.Forms.Label lblVersion;
        public System.Windows.Forms.Label lblTitle;
        public System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.ToolTip _toolTip;
        public ImageButton.ImageButton btnCancel;
        public ImageButton.ImageButton btnBack;
        public ImageButton.ImageButton btnClose;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnToolAnalyze;
        private System.Windows.Forms.ToolStripButton btnToolRepair;
        private System.Windows.Forms.ToolStripButton btnToolRepairAll;
        private System.Windows.Forms.ToolStripButton btnToolExport;
        private System.Windows.Forms.Label lblWhite;
        private System.Windows.Forms.ToolStripButton btnToolAnalyseAll;

        private System.Windows.Forms.Panel pnl_header;
        private System.Windows.Forms.Panel pnl_footer;
        private System.Windows.Forms.Label lblMove;
        private System.Windows.Forms.PictureBox btnInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnl_HeaderStripe;
    }
}
