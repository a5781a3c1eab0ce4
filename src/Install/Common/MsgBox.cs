using System;
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// The setup manager's own message box: a title, an icon, the message, an optional link and
    /// either an OK button or Yes and No buttons. Global.MsgBox and Global_Setup.MsgBox fill it in
    /// and show it; the static Show methods are the short forms the panels call.
    /// </summary>
    public class MsgBox : Form
    {
        private const int NarrowWidth = 440;
        private const int WideWidth = 640;

        public PictureBox pbImage;
        public Label lblTitle;
        public Label lblMessage;
        public LinkLabel lnklblLink;
        public Button btnYes;
        public Button btnNo;
        public Button btnOKl;
        private Panel pnlButtons;

        private bool _wide;

        public MsgBox()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// A wide box for long messages (paths, lists of programs). The controls are anchored, so
        /// only the form's width changes.
        /// </summary>
        public bool Wide
        {
            get { return _wide; }
            set
            {
                _wide = value;
                this.ClientSize = new Size(value ? WideWidth : NarrowWidth, this.ClientSize.Height);
            }
        }

        #endregion

        #region Show

        public static DialogResult Show(string sMessage)
        {
            return Show(null, sMessage, MsgBoxType.Warning);
        }

        public static DialogResult Show(Control owner, string sMessage, MsgBoxType type)
        {
            return Global.MsgBox(GetForm(owner), Global.GetHeading(string.Empty, type), sMessage, MessageBoxButtons.OK, type);
        }

        /// <summary>
        /// With buttons and no type, the icon follows Global's rule: OK gets the warning icon, any
        /// other set the question icon, and a blank title gets the heading of that type.
        /// </summary>
        public static DialogResult Show(Control owner, string sTitle, string sMessage, MessageBoxButtons buttons)
        {
            MsgBoxType type = buttons == MessageBoxButtons.OK ? MsgBoxType.Warning : MsgBoxType.Question;
            return Global.MsgBox(GetForm(owner), Global.GetHeading(sTitle ?? string.Empty, type), sMessage, buttons, type);
        }

        private static Form GetForm(Control owner)
        {
            if (owner == null)
            {
                return null;
            }
            Form form = owner as Form;
            return form ?? owner.FindForm();
        }

        #endregion

        /// <summary>
        /// Puts the link label under the message as the message is laid out now, and makes room
        /// for it. Called after the message and link text are set.
        /// </summary>
        public void AlignLinkLabel()
        {
            Size textSize = TextRenderer.MeasureText(lblMessage.Text ?? string.Empty, lblMessage.Font,
                new Size(lblMessage.Width, int.MaxValue), TextFormatFlags.WordBreak);
            int linkTop = lblMessage.Top + Math.Min(textSize.Height, lblMessage.Height) + 6;
            lnklblLink.Left = lblMessage.Left;
            lnklblLink.Width = lblMessage.Width;
            lnklblLink.Top = linkTop;
            if (lnklblLink.Bottom > pnlButtons.Top)
            {
                this.Height += lnklblLink.Bottom - pnlButtons.Top + 4;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Enter answers the default button and Escape the safe one: OK in an OK box, No in a
            // Yes/No box.
            if (btnOKl.Visible)
            {
                this.AcceptButton = btnOKl;
                this.CancelButton = btnOKl;
            }
            else
            {
                this.AcceptButton = btnYes;
                this.CancelButton = btnNo;
            }
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = lblTitle.Text;
            }
        }

        private void lnklblLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string target = e.Link.LinkData as string;
            if (string.IsNullOrEmpty(target))
            {
                return;
            }
            try
            {
                System.Diagnostics.Process.Start(target);
                e.Link.Visited = true;
            }
            catch (Exception ex)
            {
                SC_Trace.WriteWarning("MsgBox: could not open link " + target, ex);
            }
        }

        private void InitializeComponent()
        {
            this.pbImage = new PictureBox();
            this.lblTitle = new Label();
            this.lblMessage = new Label();
            this.lnklblLink = new LinkLabel();
            this.pnlButtons = new Panel();
            this.btnYes = new Button();
            this.btnNo = new Button();
            this.btnOKl = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbImage
            // 
            this.pbImage.Location = new Point(16, 16);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new Size(64, 64);
            this.pbImage.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbImage.TabStop = false;
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblTitle.Font = new Font("Verdana", 10F, FontStyle.Bold);
            this.lblTitle.Location = new Point(92, 16);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(NarrowWidth - 92 - 24, 22);
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMessage.Font = new Font("Verdana", 8.25F);
            this.lblMessage.Location = new Point(92, 44);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(NarrowWidth - 92 - 24, 100);
            // 
            // lnklblLink
            // 
            this.lnklblLink.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lnklblLink.Font = new Font("Verdana", 8.25F);
            this.lnklblLink.Location = new Point(92, 148);
            this.lnklblLink.Name = "lnklblLink";
            this.lnklblLink.Size = new Size(NarrowWidth - 92 - 24, 18);
            this.lnklblLink.Visible = false;
            this.lnklblLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnklblLink_LinkClicked);
            // 
            // btnYes
            // 
            this.btnYes.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnYes.DialogResult = DialogResult.Yes;
            this.btnYes.Location = new Point(NarrowWidth - 2 * 88 - 24, 8);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new Size(80, 24);
            this.btnYes.TabIndex = 0;
            this.btnYes.Text = "&Yes";
            // 
            // btnNo
            // 
            this.btnNo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnNo.DialogResult = DialogResult.No;
            this.btnNo.Location = new Point(NarrowWidth - 88 - 24, 8);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new Size(80, 24);
            this.btnNo.TabIndex = 1;
            this.btnNo.Text = "&No";
            // 
            // btnOKl
            // 
            this.btnOKl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnOKl.DialogResult = DialogResult.OK;
            this.btnOKl.Location = new Point(NarrowWidth - 88 - 24, 8);
            this.btnOKl.Name = "btnOKl";
            this.btnOKl.Size = new Size(80, 24);
            this.btnOKl.TabIndex = 2;
            this.btnOKl.Text = "OK";
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnYes);
            this.pnlButtons.Controls.Add(this.btnNo);
            this.pnlButtons.Controls.Add(this.btnOKl);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Height = 40;
            this.pnlButtons.Name = "pnlButtons";
            // 
            // MsgBox
            // 
            this.BackColor = Color.White;
            this.ClientSize = new Size(NarrowWidth, 212);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.lnklblLink);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pbImage);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ControlBox = false;
            this.Name = "MsgBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
