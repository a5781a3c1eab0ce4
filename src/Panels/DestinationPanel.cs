using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;

namespace SourceCode.SetupManager.Panels
{
    /// <summary>
    /// The install folder. On Next the folder becomes the product's install directory: the product
    /// configuration's paths are moved under it and [INSTALLDIR] and [CONFIGURATIONFOLDER] are set,
    /// as Config does at start from the stored folder. Once a component is installed the folder
    /// can no longer change and is only shown.
    /// </summary>
    public class DestinationPanel : ContentBasePanel
    {
        // A local absolute Windows path: drive letter, colon, backslash, then no character that
        // Windows refuses in a path.
        private static readonly Regex FolderPattern = new Regex(@"^[A-Za-z]:\\[^<>:""/|?*]*$");

        // Where the system's own paths start with a slash (Mono on Unix, where the system drive is
        // a folder), the program's default folder is such a path: a full path there is local too.
        private static readonly Regex UnixFolderPattern = new Regex(@"^/[^<>:""|?*]*$");

        private Label lblFolder;
        private TextBox txtFolder;
        private ImageButton.ImageButton btnChange;

        public DestinationPanel()
        {
            InitializeComponent();
        }

        public override void ActivatePanel()
        {
            LocalizePanel();
            base.ActivatePanel();
        }

        protected override void LocalizePanel()
        {
            lblHeading.Text = Global.GetString("DESTINATION_HEADING");
            lblInfo.Text = Global.GetString("DESTINATION_INFO");
            lblFolder.Text = Global.GetString("DESTINATION_FOLDER");
            btnChange.text = Global.GetString("DESTINATION_CHANGE");

            _helpIndex = Global.GetString("DESTINATION_INDEX");
            _helpTopic = Global.GetString("DESTINATION_HELP");

            // The folder typed earlier is kept when the user comes back to the panel.
            if (string.IsNullOrEmpty(txtFolder.Text))
            {
                // The product file's folder may name other variables ([PROGRAMFILESFOLDER]...).
                txtFolder.Text = Config.VariableEmpty("[INSTALLDIR]") ? Config.ReplaceVars(Global.ProductConfig.InstallDir) : Config.GetVariable("[INSTALLDIR]");
            }

            bool canChange = !AnyComponentInstalled();
            txtFolder.Enabled = canChange;
            btnChange.enabled = canChange;
        }

        public override bool FinishPanel()
        {
            string folder = txtFolder.Text.Trim();

            if (folder.Length == 0)
            {
                // FIELD_EMPTY names the field ("{0} cannot be empty"); a language without it shows
                // the field's name alone.
                Global.MsgBox(ParentForm, string.Format(Global.GetString("FIELD_EMPTY") ?? "{0}", Global.GetString("DESTINATION_FOLDER")), MsgBoxType.Warning);
                txtFolder.Focus();
                return false;
            }

            if (!FolderPattern.IsMatch(folder) && !(Path.DirectorySeparatorChar == '/' && UnixFolderPattern.IsMatch(folder)))
            {
                Global.MsgBox(ParentForm, Global.GetString("DESTINATION_INVALID"), MsgBoxType.Failure);
                txtFolder.Focus();
                txtFolder.SelectAll();
                return false;
            }

            // The variable is used with names appended directly ("[INSTALLDIR]WorkSpace\..."), so
            // it always ends with a backslash.
            if (!folder.EndsWith("\\"))
            {
                folder = folder + "\\";
            }

            Global.ProductConfig.UpdateConfigPaths(folder);
            Config.SetVariable("[INSTALLDIR]", Global.ProductConfig.InstallDir);
            Config.SetVariable("[CONFIGURATIONFOLDER]", Path.Combine(Config.GetVariable("[INSTALLDIR]"), "Configuration"));
            SC_Trace.Write("Install folder: {0}", Global.ProductConfig.InstallDir);

            DialogShown = true;
            return true;
        }

        private static bool AnyComponentInstalled()
        {
            foreach (SC_Component component in Global.ProductConfig.Components)
            {
                if (component.ComponentInstalled)
                {
                    return true;
                }
            }
            return false;
        }

        private void btnChange_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = Global.GetString("DESTINATION_FOLDER_HEADING");
                dialog.SelectedPath = txtFolder.Text;
                if (dialog.ShowDialog(ParentForm) == DialogResult.OK)
                {
                    txtFolder.Text = dialog.SelectedPath;
                }
            }
        }

        private void InitializeComponent()
        {
            this.lblFolder = new Label();
            this.txtFolder = new TextBox();
            this.btnChange = new ImageButton.ImageButton();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new Font("Verdana", 12F);
            this.lblHeading.Location = new Point(20, 21);
            // 
            // lblFolder
            // 
            this.lblFolder.AutoSize = true;
            this.lblFolder.BackColor = Color.Transparent;
            this.lblFolder.Font = new Font("Verdana", 9F);
            this.lblFolder.ForeColor = Color.FromArgb(51, 63, 76);
            this.lblFolder.Location = new Point(22, 70);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Text = "Folder:";
            // 
            // txtFolder
            // 
            this.txtFolder.BorderStyle = BorderStyle.FixedSingle;
            this.txtFolder.Font = new Font("Verdana", 9F);
            this.txtFolder.Location = new Point(25, 92);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.Size = new Size(410, 22);
            this.txtFolder.TabIndex = 1;
            // 
            // btnChange
            // 
            this.btnChange.BackColor = Color.Transparent;
            this.btnChange.ButtonDownBottomColour = Color.FromArgb(206, 231, 247);
            this.btnChange.ButtonDownTopColour = Color.FromArgb(206, 231, 247);
            this.btnChange.ButtonPressedBottomColour = Color.FromArgb(232, 239, 229);
            this.btnChange.ButtonPressedTopColour = Color.FromArgb(232, 239, 229);
            this.btnChange.ButtonUpBottomColour = Color.White;
            this.btnChange.ButtonUpTopColour = Color.White;
            this.btnChange.cursor = Cursors.Hand;
            this.btnChange.disabledFontForeColor = Color.Gray;
            this.btnChange.enabled = true;
            this.btnChange.enabledFontForeColor = Color.FromArgb(51, 63, 76);
            this.btnChange.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.btnChange.HasBorder = true;
            this.btnChange.Location = new Point(443, 91);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new Size(82, 23);
            this.btnChange.TabIndex = 2;
            this.btnChange.text = "Change...";
            this.btnChange.ImageButton_Clicked += new ImageButton.ImageButton.ImageButton_ClickEventHandler(this.btnChange_Click);
            // 
            // DestinationPanel
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.btnChange);
            this.Name = "DestinationPanel";
            this.Controls.SetChildIndex(this.lblFolder, 0);
            this.Controls.SetChildIndex(this.txtFolder, 0);
            this.Controls.SetChildIndex(this.btnChange, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
