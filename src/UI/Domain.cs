using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SourceCode.SetupManager.UI
{
    /// <summary>
    /// Asks which domain an account belongs to when more than one domain of the forest could hold
    /// it. The first domain is preselected; closing the dialog keeps the selection.
    /// </summary>
    public class Domain : Form
    {
        private readonly ListBox _domains;
        private readonly Button _ok;
        private readonly Label _prompt;

        public Domain(List<string> domains)
        {
            this.Text = "Select Domain";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(320, 230);
            this.Font = new Font("Verdana", 8.25F);

            this._prompt = new Label();
            this._prompt.Text = "The account name exists in more than one domain. Select the domain of the account:";
            this._prompt.Location = new Point(12, 10);
            this._prompt.Size = new Size(296, 32);

            this._domains = new ListBox();
            this._domains.Location = new Point(12, 46);
            this._domains.Size = new Size(296, 134);
            // A null list gives an empty box with nothing selected, and SelectedDomain then
            // returns an empty string.
            foreach (string domain in domains ?? new List<string>())
            {
                this._domains.Items.Add(domain);
            }
            if (this._domains.Items.Count > 0)
            {
                this._domains.SelectedIndex = 0;
            }
            // Closing this way leaves DialogResult unset, so a modal caller gets Cancel, but the
            // selection is still there to read.
            this._domains.DoubleClick += delegate { this.Close(); };

            this._ok = new Button();
            this._ok.Text = "OK";
            this._ok.Location = new Point(233, 192);
            this._ok.Size = new Size(75, 25);
            // On a modal dialog this alone closes the form with OK; no click handler is needed.
            this._ok.DialogResult = DialogResult.OK;

            // Enter also presses OK.
            this.AcceptButton = this._ok;
            this.Controls.Add(this._prompt);
            this.Controls.Add(this._domains);
            this.Controls.Add(this._ok);
        }

        /// <summary>The domain chosen; empty when there was none to choose.</summary>
        public string SelectedDomain
        {
            get { return this._domains.SelectedItem == null ? string.Empty : this._domains.SelectedItem.ToString(); }
        }
    }
}
