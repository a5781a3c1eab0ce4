/*
 * A fixed 551x370 WinForms user control that serves as the base for the setup wizard's panels,
 * with a heading label, an info label, help and index properties, and dialog-state flags. The
 * constructor leaves the panel hidden. ActivatePanel shows and focuses it, and FinishPanel or
 * PanelDeActivate end its turn. On activation the panel copies its silent-XML flag into
 * Global.bUpdatesilentXmlDictionary, so the flag last written by a panel is the one other code
 * sees. PanelOkAction, PanelRefresh, PanelContentPrint and LocalizePanel do little or nothing
 * here, and LastPanel overrides several of the virtual members.
 */
namespace SourceCode.SetupManager.Panels
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using SourceCode.Install.Common.Classes;
    using SourceCode.Install.Common;
    using System.Threading;

    public class BasePanel : UserControl
    {
        /// <summary>
        /// Defaults to true and is exposed through Evaluate; nothing in this class reads it.
        /// </summary>
        private bool evaluate = true;
        /// <summary>
        /// This panel's copy of the silent-XML flag. ActivatePanel sets it and FinishPanel clears
        /// it, so once set it stays true across reactivations until FinishPanel runs.
        /// </summary>
        private bool _updateSilentDictionary;
        private UILEVEL _dialogLevel = UILEVEL.SIMPLE;

        #region Form Designer Levels
        protected string _helpIndex;
        protected string _helpTopic;

        public string HelpIndex
        {
            get { return this._helpIndex; }
        }

        public int CurrentIndex { get; set; }

        public string HelpTopic
        {
            get { return this._helpTopic; }
        }

        #endregion

        public bool AwaitingPanelOK { get; set; }
        public bool Evaluate
        {
            get { return this.evaluate; }
            set { this.evaluate = value; }
        }

        bool dialogShown = false;       
        public bool DialogShown
        {
            get { return this.dialogShown; }
            set { this.dialogShown = value; }
        }

        public UILEVEL DialogLevel
        {
            get { return this._dialogLevel; }
            set { this._dialogLevel = value; }
        } 

        /// <summary>
        /// The panel starts invisible and only appears when ActivatePanel sets Visible.
        /// </summary>
        public BasePanel()
        {
            this.InitializeComponent();
            this.Visible = false;
            AwaitingPanelOK = false;
        }

        /// <summary>
        /// Clears both the instance flag and the global flag, so a later panel does not inherit
        /// silent-XML mode. The base version always returns true.
        /// </summary>
        public virtual bool FinishPanel()
        {
            this._updateSilentDictionary = false;
            Global.bUpdatesilentXmlDictionary = false;
            DialogShown = true;
            return true;
        }
        
        /// <summary>
        /// The base version only pins the size: equal minimum and maximum sizes stop layout from
        /// resizing the panel.
        /// </summary>
        protected virtual void LocalizePanel()
        {
            this.MaximumSize = new Size(551, 370);
            this.MinimumSize = new Size(551, 370);
            this.Size = new Size(551, 370);
        }

        public virtual void ActivatePanel()
        {
            SC_Trace.WriteIndent("Starting BasePanel.ActivatePanel() - " + this.Name);
            try
            {
                // Returns early when no arguments were parsed. Only the GenerateSilentXML command
                // turns the flag on; other commands leave it as it was.
                if ((Global.ScenarioHandler.AppArgs != null) && (Global.ScenarioHandler.AppArgs.Command == CommandSwitch.GenerateSilentXML))
                {
                    this._updateSilentDictionary = true;
                }
                Global.bUpdatesilentXmlDictionary = this._updateSilentDictionary;
                // Requires the panel to be hosted in a form already; otherwise ParentForm is null
                // and the exception is not caught here.
                this.ParentForm.Cursor = Cursors.Default;
                this.Visible = true;
                this.Refresh();
                this.Focus();
                DialogShown = true;
                this.Refresh();
            }
            catch (OutOfMemoryException ex)
            {
                SC_Trace.Write("Caught memory exception, {0}", ex.ToString());

                // count is not reset after a successful activation, so this panel instance gets
                // three retries in total. For example, a fourth OutOfMemoryException shows the
                // failure message and ends the process with exit code 1.
                if (count < 3)
                {
                    System.Threading.Thread.Sleep(100);
                    count++;
                    ActivatePanel();
                }
                else
                {
                    Global.MsgBox(this.ParentForm, "System has run out of memory.  K2 Setup Manager cannot continue, free up some memory and try again.", MsgBoxType.Failure);
                    Environment.Exit(1);
                }
            }
            // Each recursive retry writes its own indent and unindent pair, so the trace nesting
            // stays balanced.
            SC_Trace.WriteUnindent("Done BasePanel.ActivatePanel() - " + this.Name);
        }

        public virtual void PanelDeActivate()
        {
            this.Visible = false;
            this.Refresh();
        }

        public virtual void PanelContentPrint()
        {

        }

        public virtual void PanelRefresh()
        {

        }
        /// <summary>
        /// The number of OutOfMemoryException retries ActivatePanel has already made.
        /// </summary>
        private int count = 0;
        public virtual bool PanelOkAction()
        {
            return true;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// lblHeading is AutoSize with zero width, so it grows to fit whatever text a subclass
        /// assigns.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.AutoSize = true;
            this.lblHeading.BackColor = System.Drawing.Color.Transparent;
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(110)))), ((int)(((byte)(24)))));
            this.lblHeading.Location = new System.Drawing.Point(30, 11);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(0, 22);
            this.lblHeading.TabIndex = 10;
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblInfo.BackColor = System.Drawing.Color.Transparent;
            this.lblInfo.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.Location = new System.Drawing.Point(9, 318);
            this.lblInfo.MaximumSize = new System.Drawing.Size(535, 51);
            this.lblInfo.MinimumSize = new System.Drawing.Size(535, 51);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(535, 51);
            this.lblInfo.TabIndex = 11;
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BasePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.lblHeading);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(63)))), ((int)(((byte)(76)))));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MaximumSize = new System.Drawing.Size(551, 370);
            this.MinimumSize = new System.Drawing.Size(551, 370);
            this.Name = "BasePanel";
            this.Size = new System.Drawing.Size(551, 370);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Public so that derived panels' designer code can restyle and move these labels.
        /// </summary>
        public System.Windows.Forms.Label lblHeading;
        public System.Windows.Forms.Label lblInfo;
    }
}
