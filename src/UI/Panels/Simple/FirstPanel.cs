namespace SourceCode.SetupManager.UI.Panels.Simple
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using SourceCode.Install.Common;
    using SourceCode.Install.Common.Classes;
    using SourceCode.SetupManager.Panels;

    /// <summary>
    /// Opening panel of the simple (language pack) path: one check box per language the product
    /// carries, ticked for those installed or already chosen. Leaving it selects the ticked
    /// languages' components, so every instance reads the same choice from the product (the last
    /// panel makes new instances to read it).
    /// </summary>
    public class FirstPanel : IntroEndBasePanel
    {
        private readonly List<string> _installedLanguages;

        public FirstPanel()
        {
            InitializeComponent();
            _installedLanguages = LanguageComponents().Where(c => c.ComponentInstalled).Select(c => c.Name).ToList();
        }

        #region Languages

        /// <summary>
        /// Every language of the product: the names of its components.
        /// </summary>
        public IEnumerable<string> AllLanguages
        {
            get { return LanguageComponents().Select(c => c.Name).ToList(); }
        }

        /// <summary>
        /// The languages whose components are selected for this run.
        /// </summary>
        public List<string> SelectedLanguages
        {
            get { return LanguageComponents().Where(c => c.ComponentSelected).Select(c => c.Name).ToList(); }
        }

        /// <summary>
        /// The languages installed when this instance was made; the last panel adds and removes
        /// entries as it registers and unregisters them.
        /// </summary>
        public List<string> InstalledLanguages
        {
            get { return _installedLanguages; }
        }

        private static IEnumerable<SC_Component> LanguageComponents()
        {
            if (Global.ProductConfig == null || Global.ProductConfig.Components == null)
            {
                return Enumerable.Empty<SC_Component>();
            }
            return Global.ProductConfig.Components;
        }

        #endregion

        #region Panel Methods

        protected override void LocalizePanel()
        {
            base.LocalizePanel();
            this.lblHeading.Text = Global.GetString("WELCOME_HEADING");
            this.lblMessage.Text = Global.GetString("WELCOME_INFO");
            _helpIndex = Global.GetString("WELCOME_INDEX");
            _helpTopic = Global.GetString("WELCOME_HELP");
        }

        public override void ActivatePanel()
        {
            LocalizePanel();
            this.clbLanguages.Items.Clear();
            foreach (SC_Component component in LanguageComponents())
            {
                this.clbLanguages.Items.Add(component.Name, component.ComponentSelected || component.ComponentInstalled);
            }
            base.ActivatePanel();
        }

        /// <summary>
        /// A language left unticked is not selected, so an installed one is removed.
        /// </summary>
        public override bool FinishPanel()
        {
            foreach (SC_Component component in LanguageComponents())
            {
                int index = this.clbLanguages.Items.IndexOf(component.Name);
                component.ComponentSelected = index >= 0 && this.clbLanguages.GetItemChecked(index);
                SC_Trace.Write("Language {0} selected: {1}", component.Name, component.ComponentSelected);
            }
            return base.FinishPanel();
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.clbLanguages = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new System.Drawing.Font("Verdana", 12F);
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(106)))), ((int)(((byte)(113)))));
            this.lblHeading.Location = new System.Drawing.Point(21, 23);
            this.lblHeading.Size = new System.Drawing.Size(149, 25);
            // 
            // lblMessage
            // 
            this.lblMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage.Font = new System.Drawing.Font("Verdana", 9F);
            this.lblMessage.Location = new System.Drawing.Point(23, 60);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(505, 40);
            this.lblMessage.TabIndex = 27;
            // 
            // clbLanguages
            // 
            this.clbLanguages.BackColor = System.Drawing.Color.White;
            this.clbLanguages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.clbLanguages.CheckOnClick = true;
            this.clbLanguages.Font = new System.Drawing.Font("Verdana", 9F);
            this.clbLanguages.Location = new System.Drawing.Point(26, 105);
            this.clbLanguages.Name = "clbLanguages";
            this.clbLanguages.Size = new System.Drawing.Size(500, 200);
            this.clbLanguages.TabIndex = 0;
            // 
            // FirstPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(250)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.clbLanguages);
            this.Name = "FirstPanel";
            this.Controls.SetChildIndex(this.lblHeading, 0);
            this.Controls.SetChildIndex(this.lblInfo, 0);
            this.Controls.SetChildIndex(this.lblMessage, 0);
            this.Controls.SetChildIndex(this.clbLanguages, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.CheckedListBox clbLanguages;
    }
}
