/*
 * Displays one row of a list: an optional bold title above an indented display text, with a
 * process name kept alongside but never shown. The four-argument constructor fills the labels and
 * sets the row height from whether there is a title and how tall it wraps. The parameterless
 * constructor leaves the designer layout unchanged.
 */
using System;
using System.Windows.Forms;

namespace ProcessRow
{
    public class ProcessRow : UserControl
    {
        private string _process;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblProcess;

        public string Title
        {
            get
            {
                return lblTitle.Text;
            }
            set
            {
                lblTitle.Text = value;
            }
        }

        /// <summary>
        /// Stored only; no label shows it.
        /// </summary>
        public string ProcessName
        {
            get
            {
                return _process;
            }
            set
            {
                _process = value;
            }
        }

        public string DisplayName
        {
            get
            {
                return lblProcess.Text;
            }
            set
            {
                lblProcess.Text = value;
            }
        }


        public ProcessRow()
        {
            InitializeComponent();
        }

        private void Process_Load(object sender, EventArgs e)
        {
               
        }

        public ProcessRow(string sTitle, string sDisplay, string sProcess)
        {
            InitializeComponent();
            // sTitle must not be null, since Equals is called on it. With no title, the display
            // label moves up 27 pixels, from 35 to 8, into the title's place.
            if (sTitle.Equals(string.Empty))
            {
                this.Height = 27;
                lblProcess.Top = lblProcess.Top - 27;
            }
            else
            {
                this.Height = 54;                
            }
            lblProcess.Text = sDisplay;
            _process = sProcess;
            lblTitle.Text = sTitle;
            lblTitle.MaximumSize   = new System.Drawing.Size(475, 0);
            lblTitle.AutoSize = true;
            lblProcess.Font =     new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular);
            lblTitle.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold);
            

            // A title that wraps past 25 pixels pushes the display label 10 pixels below it and
            // adds 20 to the height: a title at y 9 that is 34 high puts the label at 53 and the
            // row at 74.
            if (lblTitle.Size.Height > 25)
            {
                lblProcess.Top = lblTitle.Location.Y + lblTitle.Size.Height + 10;
                this.Height += 20;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblProcess = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(10, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(0, 16);
            this.lblTitle.TabIndex = 1;
            this.lblProcess.AutoSize = true;
            this.lblProcess.Font = new System.Drawing.Font("Verdana", 9.75F);
            this.lblProcess.Location = new System.Drawing.Point(37, 35);
            this.lblProcess.MaximumSize = new System.Drawing.Size(460, 0);
            this.lblProcess.MinimumSize = new System.Drawing.Size(460, 0);
            this.lblProcess.Name = "lblProcess";
            this.lblProcess.Size = new System.Drawing.Size(460, 16);
            this.lblProcess.TabIndex = 2;
            this.lblProcess.Text = "label1";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblProcess);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Verdana", 9F);
            this.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.MaximumSize = new System.Drawing.Size(475, 0);
            this.MinimumSize = new System.Drawing.Size(475, 29);
            this.Name = "ProcessRow";
            this.Size = new System.Drawing.Size(475, 29);
            this.Load += new System.EventHandler(this.Process_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
