/*
 * Builds a fixed-layout dialog in code: a header panel with the title, a 48-pixel icon, the
 * word-wrapped message, a hidden link label, and a bottom panel holding Yes, No and OK. The static
 * Show overloads choose the icon type and heading, then pass everything to Global.MsgBox. Wide
 * switches between two client widths. AlignLinkLabel moves the link once its text and the message
 * are set.
 */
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
        /// <summary>
        /// These are client widths in pixels. Every position in InitializeComponent is measured
        /// from NarrowWidth, so the wide box only stretches the anchored controls.
        /// </summary>
        private const int NarrowWidth = 355;
        private const int WideWidth = 560;

        public PictureBox pbImage;
        public Label lblTitle;
        public Label lblMessage;
        public LinkLabel lnklblLink;
        public ImageButton.ImageButton btnYes;
        public ImageButton.ImageButton btnNo;
        public ImageButton.ImageButton btnOKl;
        private Panel pnlHeader;
        private Panel pnlHeaderLine;
        private Panel pnlButtons;
        private Panel pnlButtonsLine;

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
                // Only the width is replaced; the height stays as the layout or AlignLinkLabel
                // left it.
                this.ClientSize = new Size(value ? WideWidth : NarrowWidth, this.ClientSize.Height);
            }
        }

        #endregion

        #region Show

        public static DialogResult Show(string sMessage)
        {
            // A null owner means Global.MsgBox gets no form, along with the warning icon and that
            // type's default heading.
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
            // A control that is not itself a form resolves through FindForm, which returns null
            // while the control sits on no form.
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
            // Measures the message's wrapped height at the label's current width, with no height
            // limit. Example: the label is 355-66-12=277 wide and starts at 52. Text that wraps to
            // 40 pixels puts the link at 52+40+6=98. Text taller than the 104-pixel label is
            // capped, which puts the link at 162.
            Size textSize = TextRenderer.MeasureText(lblMessage.Text ?? string.Empty, lblMessage.Font,
                new Size(lblMessage.Width, int.MaxValue), TextFormatFlags.WordBreak);
            int linkTop = lblMessage.Top + Math.Min(textSize.Height, lblMessage.Height) + 6;
            lnklblLink.Left = lblMessage.Left;
            lnklblLink.Width = lblMessage.Width;
            lnklblLink.Top = linkTop;
            // When the link reaches into the button panel, the form grows by the overlap plus 4
            // pixels.
            if (lnklblLink.Bottom > pnlButtons.Top)
            {
                this.Height += lnklblLink.Bottom - pnlButtons.Top + 4;
            }
        }

        private void MsgBox_Load(object sender, EventArgs e)
        {
            // Button texts come from the language when one is loaded; the designer texts stay
            // otherwise.
            if (Global.Language != null)
            {
                // The ?? keeps the designer text only when GetString returns null. An empty string
                // still replaces it.
                btnYes.text = Global.GetString("BTN_YES") ?? btnYes.text;
                btnNo.text = Global.GetString("BTN_NO") ?? btnNo.text;
                btnOKl.text = Global.GetString("BTN_OK") ?? btnOKl.text;
            }
            // An empty window caption takes the title label's text.
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = lblTitle.Text;
            }
            BringToFront();
            Activate();
        }

        /// <summary>
        /// Escape answers the safe button: OK in an OK box, No in a Yes/No box. The buttons are
        /// the wizard's own, which a form cannot take as its cancel button.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Whether OK is visible tells an OK box from a Yes/No box.
                this.DialogResult = btnOKl.Visible ? DialogResult.OK : DialogResult.No;
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void lnklblLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The target is the clicked link's LinkData. A link without string data does nothing.
            string target = e.Link.LinkData as string;
            if (string.IsNullOrEmpty(target))
            {
                return;
            }
            // A failing Process.Start is only traced, and the link then stays unvisited.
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

        /// <summary>
        /// Each button is 79x30 and anchored top-right, so it keeps its distance to the right edge
        /// when Wide widens the form. The result passed in is the answer the button stands for.
        /// </summary>
        private static ImageButton.ImageButton CreateButton(string name, string text, DialogResult result, int left, int tabIndex)
        {
            ImageButton.ImageButton button = new ImageButton.ImageButton();
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.BackColor = Color.White;
            button.ButtonDownBottomColour = Color.FromArgb(206, 231, 247);
            button.ButtonDownTopColour = Color.FromArgb(206, 231, 247);
            button.ButtonPressedBottomColour = Color.FromArgb(232, 239, 229);
            button.ButtonPressedTopColour = Color.FromArgb(232, 239, 229);
            button.ButtonUpBottomColour = Color.White;
            button.ButtonUpTopColour = Color.White;
            button.cursor = Cursors.Hand;
            button.Cursor = Cursors.Hand;
            button.DialogResult = result;
            button.disabledFontForeColor = Color.Gray;
            button.enabled = true;
            button.enabledFontForeColor = Color.FromArgb(51, 63, 76);
            button.Font = new Font("Verdana", 9F, FontStyle.Bold);
            button.ForeColor = Color.FromArgb(51, 63, 76);
            button.HasBorder = true;
            button.Location = new Point(left, 8);
            button.Name = name;
            button.Size = new Size(79, 30);
            button.TabIndex = tabIndex;
            button.text = text;
            return button;
        }

        /// <summary>
        /// Yes sits at 355-2*85-6=179, while No and OK both sit at 355-85-6=264, so OK takes No's
        /// place. Layout stays suspended until every child has been added.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlHeader = new Panel();
            this.pnlHeaderLine = new Panel();
            this.lblTitle = new Label();
            this.pbImage = new PictureBox();
            this.lblMessage = new Label();
            this.lnklblLink = new LinkLabel();
            this.pnlButtons = new Panel();
            this.pnlButtonsLine = new Panel();
            this.btnYes = CreateButton("btnYes", "&Yes", DialogResult.Yes, NarrowWidth - 2 * 85 - 6, 0);
            this.btnNo = CreateButton("btnNo", "&No", DialogResult.No, NarrowWidth - 85 - 6, 1);
            this.btnOKl = CreateButton("btnOKl", "OK", DialogResult.OK, NarrowWidth - 85 - 6, 2);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // The sizes are set before the children go in, so the anchored children keep their
            // distances to the right edge.
            this.ClientSize = new Size(NarrowWidth, 226);
            this.pnlHeader.Size = new Size(NarrowWidth, 40);
            this.pnlButtons.Size = new Size(NarrowWidth, 46);
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblTitle.BackColor = Color.Transparent;
            this.lblTitle.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.lblTitle.ForeColor = Color.FromArgb(51, 63, 76);
            this.lblTitle.Location = new Point(11, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(NarrowWidth - 22, 18);
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pnlHeaderLine
            // 
            this.pnlHeaderLine.BackColor = Color.FromArgb(108, 125, 142);
            this.pnlHeaderLine.Dock = DockStyle.Bottom;
            this.pnlHeaderLine.Height = 1;
            this.pnlHeaderLine.Name = "pnlHeaderLine";
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = Color.FromArgb(232, 239, 229);
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Controls.Add(this.pnlHeaderLine);
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Name = "pnlHeader";
            // 
            // pbImage
            // 
            this.pbImage.BackColor = Color.Transparent;
            this.pbImage.Location = new Point(8, 52);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new Size(48, 48);
            this.pbImage.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbImage.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMessage.BackColor = Color.Transparent;
            this.lblMessage.Font = new Font("Verdana", 9F);
            this.lblMessage.ForeColor = Color.FromArgb(51, 63, 76);
            this.lblMessage.Location = new Point(66, 52);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(NarrowWidth - 66 - 12, 104);
            // 
            // lnklblLink
            // 
            this.lnklblLink.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lnklblLink.BackColor = Color.Transparent;
            this.lnklblLink.Font = new Font("Verdana", 9F);
            this.lnklblLink.Location = new Point(66, 158);
            this.lnklblLink.Name = "lnklblLink";
            this.lnklblLink.Size = new Size(NarrowWidth - 66 - 12, 18);
            this.lnklblLink.Visible = false;
            this.lnklblLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnklblLink_LinkClicked);
            // 
            // pnlButtonsLine
            // 
            this.pnlButtonsLine.BackColor = Color.FromArgb(108, 125, 142);
            this.pnlButtonsLine.Dock = DockStyle.Top;
            this.pnlButtonsLine.Height = 1;
            this.pnlButtonsLine.Name = "pnlButtonsLine";
            // 
            // pnlButtons
            // 
            this.pnlButtons.BackColor = Color.FromArgb(232, 239, 229);
            this.pnlButtons.Controls.Add(this.pnlButtonsLine);
            this.pnlButtons.Controls.Add(this.btnYes);
            this.pnlButtons.Controls.Add(this.btnNo);
            this.pnlButtons.Controls.Add(this.btnOKl);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Name = "pnlButtons";
            // 
            // MsgBox
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(249, 250, 248);
            this.ControlBox = false;
            this.Controls.Add(this.lnklblLink);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pbImage);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlHeader);
            this.DoubleBuffered = true;
            this.Font = new Font("Verdana", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MsgBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Load += new EventHandler(this.MsgBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
