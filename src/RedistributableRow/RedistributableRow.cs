/*
 * Shows one row of a list: an optional bold title above an indented label, plus a stored service
 * name that the labels never show. The four-argument constructor fills the text, names the
 * control, and adjusts the height and label position from the title. The parameterless constructor
 * keeps the designer layout. A CheckChanged event with no arguments is declared for subscribers.
 */
using System;
using System.Windows.Forms;
using System.ServiceProcess;

namespace RedistributableRow
{
    public class RedistributableRow : UserControl
    {
        private string _Service;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTitle;
        /// <summary>
        /// A Label, not a check box, despite its name; DisplayName reads and writes its text.
        /// </summary>
        private System.Windows.Forms.Label cbAction;

        public delegate void CheckChangedEventArgs();

        public event CheckChangedEventArgs CheckChanged;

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
        /// Stored only; nothing here displays it.
        /// </summary>
        public string ServiceName
        {
            get
            {
                return _Service;
            }
            set
            {
                _Service = value;
            }
        }

        public string DisplayName
        {
            get
            {                
                return cbAction.Text;
            }
            set
            {
                cbAction.Text = value;
            }
        }

        public RedistributableRow()
        {
            InitializeComponent();
        }

        private void Service_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// sTitle must not be null. Unlike ProcessRow, a non-empty title keeps the designer height of
        /// 29, and the control's Name is taken from the name parameter.
        /// </summary>
        public RedistributableRow(string sTitle, string name, string sDisplay, string sService)
        {
            InitializeComponent();
            this.Name = name;
            // An empty title shortens the row to 27 and moves the label up 27 pixels, from 35 to
            // 8, which is the title's own top.
            if (sTitle.Equals(string.Empty))
            {
                this.Height = 27;
                cbAction.Top = cbAction.Top - 27;
            }
            cbAction.Text = sDisplay;
            _Service = sService;
            lblTitle.Text = sTitle;
            lblTitle.MaximumSize   = new System.Drawing.Size(475, 0);
            lblTitle.AutoSize = true;
            cbAction.Font =     new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular);
            lblTitle.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold);



            // A title that wraps past 25 pixels moves the label 10 pixels below it and adds 20 to
            // the current height: a title at y 8 that is 34 high gives a label top of 52 and a row
            // height of 49.
            if (lblTitle.Size.Height > 25)
            {
                cbAction.Top = lblTitle.Location.Y + lblTitle.Size.Height + 10;
                this.Height += 20;
            }
        }       
       

       

        private void cbService_CheckedChanged(object sender, EventArgs e)
        {
           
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
            this.cbAction = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.cbAction.AutoSize = true;
            this.cbAction.Font = new System.Drawing.Font("Verdana", 9.75F);
            this.cbAction.Location = new System.Drawing.Point(37, 35);
            this.cbAction.MaximumSize = new System.Drawing.Size(460, 0);
            this.cbAction.MinimumSize = new System.Drawing.Size(460, 0);
            this.cbAction.Name = "cbAction";
            this.cbAction.Size = new System.Drawing.Size(460, 16);
            this.cbAction.TabIndex = 4;
            this.cbAction.Text = "Windows action";
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(10, 8);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(0, 16);
            this.lblTitle.TabIndex = 3;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.cbAction);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Verdana", 9F);
            this.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this.MaximumSize = new System.Drawing.Size(475, 0);
            this.MinimumSize = new System.Drawing.Size(475, 29);
            this.Name = "RedistributableRow";
            this.Size = new System.Drawing.Size(475, 29);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
      
    }
}
