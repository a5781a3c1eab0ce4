/*
 * Shows a license agreement loaded from an RTF file under the working directory, prints it on
 * request and gates the host wizard's Next button on an agreement checkbox. The constructor builds
 * the controls, applies localized text, wires the print events and loads the file. ActivatePanel
 * and the checkbox handler keep the checkbox, the shared Global_Setup.bAgree flag and the parent
 * form's Next button and CanNavigateNext in step. PanelDeActivate restores the Next button and
 * hides Print so later panels start unblocked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using SourceCode.Configuration.Authoring;
using SourceCode.Install.Common;

namespace SourceCode.SetupManager.Panels
{
    public class AgreementPanel : ContentBasePanel
    {
        private PrintDialog printDialog1;
        private PrintDocument printDocument1;
        /// <summary>
        /// Character offset where the next printed page begins; reset to 0 in BeginPrint and
        /// advanced by each PrintPage call.
        /// </summary>
        private int checkPrint;
        IContainer components;
        private RichTextBox txtAgree;
        private GroupBox grpAgreetext;
        private CheckBox cbAgree;

        public AgreementPanel()
        {
            // Must run first, because LocalizePanel and loadLicenceAgreement write to controls
            // that InitializeComponent creates.
            InitializeComponent();
            LocalizePanel();
            printDialog1 = new PrintDialog();
            printDocument1 = new PrintDocument();
            printDocument1.BeginPrint += printDocument1_BeginPrint;
            printDocument1.PrintPage += printDocument1_PrintPage;
            loadLicenceAgreement();
        }

        void loadLicenceAgreement()
        {
            try
            {
                // The path is built from the process working directory, not the executable's
                // folder, so launching from elsewhere leads to the not-found branch.
                string currentDirectory = Environment.CurrentDirectory;
                currentDirectory = Path.Combine(currentDirectory, @"EULA\Eula.rtf");
                if (File.Exists(currentDirectory))
                {
                    txtAgree.LoadFile(currentDirectory);
                }
                else
                {
                    // A missing file is logged and shown in red inside the text box instead of
                    // throwing, so the panel still displays.
                    SourceCodeLog.LogMsg(ToString(), "File not found: " + currentDirectory, SourceCodeLog.MSG_ID.ERROR, true);
                    txtAgree.ForeColor = Color.Red;
                    txtAgree.Text = "File not found: " + currentDirectory;
                }
            }
            catch (Exception ex)
            {
                SourceCodeLog.LogMsg(ex, true);
            }
        }

        public override void PanelContentPrint()
        {
            try
            {
                // The dialog is bound to printDocument1, so the user's printer choice applies to
                // the Print call that follows.
                printDialog1.UseEXDialog = true;
                printDialog1.Document = printDocument1;
                if(printDialog1.ShowDialog() == DialogResult.OK)
                { 
                    printDocument1.Print(); 
                    SourceCodeLog.LogMsg(ToString(), "Agreement Printed", SourceCodeLog.MSG_ID.INFO);
                }
            }
            catch (Exception ex) 
            { 
                SourceCodeLog.LogMsg(ex); 
            } 
        }

        void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Each page reloads the RTF file from disk into a separate print control rather than
            // reusing the loaded txtAgree content.
            RichTextBoxPrintCtrl rtbToPrint = new RichTextBoxPrintCtrl();
            string currentDirectory = Environment.CurrentDirectory;
            currentDirectory = Path.Combine(currentDirectory, @"EULA\Eula.rtf");
            rtbToPrint.LoadFile(currentDirectory);
            // The returned value goes back in as the start offset on the next page, so each page
            // continues where the previous one stopped.
            checkPrint = rtbToPrint.Print(checkPrint, rtbToPrint.TextLength, e);

            // Check for more pages
            if (checkPrint < txtAgree.TextLength)
            {
                e.HasMorePages = true;
            }
            else
            {
                e.HasMorePages = false;
            }
        }

        void printDocument1_BeginPrint(object sender, PrintEventArgs e)
        {
            // Starting at 0 makes every new print job begin at the top of the text, even after an
            // earlier job advanced checkPrint.
            checkPrint = 0 ;
        }

        protected override void LocalizePanel()
        {
            // Panel Controls
            lblInfo.Text = Global.Language.GetVariable("AGREEMENT_INFO");
            lblHeading.Text = Global.Language.GetVariable("AGREEMENT_HEADING");

            // Visible Controls
            cbAgree.Text = Global.Language.GetVariable("AGREEMENT_AGREE");

            // Help settings
            _helpIndex = Global.Language.GetVariable("AGREEMENT_INDEX");
            _helpTopic = Global.Language.GetVariable("AGREEMENT_HELP");
            return;
        }

        public override void ActivatePanel()
        {
            (ParentForm as Main).btnNext.Text = Global.Language.GetVariable("BTN_NEXT");
            (ParentForm as Main).btnNext.Visible = true;
            // Next is dimmed and disabled only if the box is still unchecked at this point, before
            // it is synced from Global_Setup.bAgree below.
            if (!cbAgree.Checked)
            {
                (ParentForm as Main).btnNext.ForeColor = Color.FromArgb(162, 162, 162);
                (ParentForm as Main).btnNext.Enabled = false;
            }

            (ParentForm as Main).btnPrint.Visible = true;
            // Setting Checked raises CheckedChanged when the value differs, so the handler may
            // update the Next button again before CanNavigateNext is set.
            if (true == Global_Setup.bAgree)
            {
                cbAgree.Checked = true;
            }

            else
            {
                cbAgree.Checked = false;
            }

            (ParentForm as Main).CanNavigateNext = cbAgree.Checked;

            base.ActivatePanel();
        }

        /// <summary>
        /// Resets the Next button and navigation that this panel may have blocked, and hides Print,
        /// which only this panel shows.
        /// </summary>
        public override void PanelDeActivate()
        {
            (ParentForm as Main).btnNext.ForeColor = Color.White;
            (ParentForm as Main).btnNext.Enabled = true;
            (ParentForm as Main).btnPrint.Visible = false;
            (ParentForm as Main).CanNavigateNext = true;
            base.PanelDeActivate();
        }

        public override bool FinishPanel()
        {
            SourceCodeLog.LogMsg(ToString(), "SourceCode agreement accepted", SourceCodeLog.MSG_ID.INFO);
            return true;
        }

        private void AgreementPanel_Load(object sender, EventArgs e)
        {
      
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the box records agreement in the shared flag, so returning to the panel
            // restores it through ActivatePanel.
            if (true == cbAgree.Checked)
            {
                Global_Setup.bAgree = true;
                (ParentForm as Main).btnNext.ForeColor = Color.White;
                (ParentForm as Main).btnNext.Enabled = true;
                (ParentForm as Main).CanNavigateNext = true;
            }
            else
            {
                Global_Setup.bAgree = false;
                (ParentForm as Main).btnNext.ForeColor = Color.FromArgb(162, 162, 162);
                (ParentForm as Main).btnNext.Enabled = false;
                (ParentForm as Main).CanNavigateNext = false;
            }
        }

        private void grpAgreetext_Enter(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            txtAgree = new RichTextBox();
            grpAgreetext = new GroupBox();
            cbAgree = new CheckBox();
            grpAgreetext.SuspendLayout();
            SuspendLayout();
            // 
            // lblHeading
            // 
            lblHeading.Font = new Font("Verdana", 12F);
            lblHeading.Location = new Point(20, 21);
            // 
            // lblInfo
            // 
            lblInfo.Font = new Font("Verdana", 7.5F);
            lblInfo.ForeColor = Color.FromArgb(51, 63, 76);
            lblInfo.Location = new Point(23, 307);
            lblInfo.MaximumSize = new Size(0, 0);
            lblInfo.MinimumSize = new Size(0, 0);
            lblInfo.Size = new Size(501, 67);
            lblInfo.Text = "`";
            // 
            // txtAgree
            // 
            txtAgree.BackColor = Color.FromArgb(249, 250, 248);
            txtAgree.BorderStyle = BorderStyle.None;
            txtAgree.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtAgree.ForeColor = Color.FromArgb(51, 63, 76);
            txtAgree.Location = new Point(4, 12);
            txtAgree.Name = "txtAgree";
            txtAgree.ReadOnly = true;
            txtAgree.Size = new Size(495, 198);
            txtAgree.TabIndex = 1;
            txtAgree.Text = SourceCode.SetupManager.Configs.K2_Forms.forms.SQLSERVER_POSTFIX_VAL;
            // 
            // grpAgreetext
            // 
            grpAgreetext.BackColor = Color.FromArgb(249, 250, 248);
            grpAgreetext.Controls.Add(txtAgree);
            grpAgreetext.FlatStyle = FlatStyle.Flat;
            grpAgreetext.Location = new Point(25, 51);
            grpAgreetext.MaximumSize = new Size(520, 500);
            grpAgreetext.MinimumSize = new Size(499, 200);
            grpAgreetext.Name = "grpAgreetext";
            grpAgreetext.Padding = new Padding(10);
            grpAgreetext.Size = new Size(501, 215);
            grpAgreetext.TabIndex = 15;
            grpAgreetext.TabStop = false;
            grpAgreetext.Enter += grpAgreetext_Enter;
            // 
            // cbAgree
            // 
            cbAgree.AutoSize = true;
            cbAgree.BackColor = Color.Transparent;
            cbAgree.FlatStyle = FlatStyle.Flat;
            cbAgree.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cbAgree.ForeColor = Color.FromArgb(51, 63, 76);
            cbAgree.Location = new Point(25, 281);
            cbAgree.Name = "cbAgree";
            cbAgree.Size = new Size(65, 17);
            cbAgree.TabIndex = 16;
            cbAgree.Text = "I agree";
            cbAgree.UseVisualStyleBackColor = false;
            cbAgree.CheckedChanged += checkBox1_CheckedChanged;
            // 
            // AgreementPanel
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(249, 250, 248);
            Controls.Add(cbAgree);
            Controls.Add(grpAgreetext);
            Name = "AgreementPanel";
            Load += AgreementPanel_Load;
            Controls.SetChildIndex(lblHeading, 0);
            Controls.SetChildIndex(lblInfo, 0);
            Controls.SetChildIndex(grpAgreetext, 0);
            Controls.SetChildIndex(cbAgree, 0);
            grpAgreetext.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
