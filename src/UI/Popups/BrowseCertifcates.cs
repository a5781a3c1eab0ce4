/*
 * Shows a certificate picker: cards for the verified certificates in the local-machine and
 * current-user Root and My stores, plus optional cards for creating a self-signed certificate and
 * for browsing to a file. When the form loads, LoadCertPanels builds the initial cards into
 * _allPanels and wires mouse handlers to each card's child controls. DrawPanels then fills the
 * flow container with the cards that pass the search filter. Hover, click and double-click
 * handlers recolour a card and set CurrentSelected, which also rewrites the status label. The
 * caller reads CurrentSelected after the form closes; the cancel paths set it to null.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.Properties;
using SourceCode.SetupManager.UI.Controls;

#endregion

namespace SourceCode.SetupManager.UI.Popups
{
    public class BrowseCertifcates : Form
    {
        #region Fields

        /// <summary>
        /// Read only in LoadCertPanels during Load, so this and AllowCreateNew must be set before
        /// the form is shown.
        /// </summary>
        public bool AllowBrowse = true;

        public bool AllowCreateNew;

        public Panel BrowsePanel;

        public Panel CreateNewPanel;

        public ImageButton.ImageButton btnContinue;

        public Label lblTitle;

        public Label label1;

        public ImageButton.ImageButton imageButton1;

        /// <summary>
        /// Maps each card to its certificate data. The create-new and browse cards map to null,
        /// which MatchSearch treats as "always visible".
        /// </summary>
        private readonly Dictionary<Panel, CertificateData> _allPanels = new Dictionary<Panel, CertificateData>();

        /// <summary>
        /// Backing field for CurrentSelected; always a card panel, never one of its child labels or
        /// images.
        /// </summary>
        private Panel _currentSelected;

        private IContainer components;

        private Panel panel1;

        private Panel panel2;

        private Panel panel3;

        private Panel panel4;

        private FlowLayoutPanel flCertContainer;

        private Label lblCurrentCert;

        private WatermarkTextBox txtSearch;

        private Label lblCancel;

        /// <summary>
        /// Drag state for the custom header strip. The offsets are the cursor's distance from the
        /// form's top-left corner when the button went down.
        /// </summary>
        private bool titleMouseDown;

        private int mouseOffsetX;

        private int mouseOffSetY;

        /// <summary>
        /// Background colours for a hovered card, the selected card and an idle card; ChangeColor
        /// applies them to the whole card.
        /// </summary>
        private static readonly Color HighlightColor = Color.LightGray;

        private static readonly Color SelectedColor = Color.LightGreen;

        private static readonly Color UnselectedColor = Color.White;

        #endregion

        #region Constructors

        public BrowseCertifcates()
        {
            InitializeComponent();

            StartPosition = FormStartPosition.CenterParent;

            txtSearch.WatermarkText = "Type to search for a certificate";

            // The cards are built when the dialog loads to be shown, after the caller has set
            // AllowBrowse and AllowCreateNew.
            Load += delegate { LoadCertPanels(); DrawPanels(); };

            btnContinue.Focus();
        }

        #endregion

        #region Properties

        public Panel CurrentSelected
        {
            get { return _currentSelected; }
            // The setter is private so that the status label always matches the selection. The
            // label shows the card's Name, which each card builder sets to its heading text.
            private set
            {
                _currentSelected = value;

                if (_currentSelected == null)
                {
                    lblCurrentCert.Text = "Choose a certificate.";
                }
                else
                {
                    lblCurrentCert.Text = string.Format("Currently selected certificate: {0}",
                        _currentSelected.Name);
                }
            }
        }

        public string FileCert { get; set; }

        #endregion

        /// <summary>
        /// Builds the static "create new" card. Its Tag is the heading text, not certificate data.
        /// The validity line shows today to today plus ten years, with '-' swapped for '/' so dates
        /// read alike across cultures.
        /// </summary>
        public static Panel GetCreateNewPanel()
        {
            var panel = new Panel { Width = 250, Height = 50, BackColor = UnselectedColor };

            var image = new PictureBox
            {
                Width = 45,
                Height = 45,
                Top = 5,
                Left = 0,
                Image = Resources.cert,
                BackColor = Color.Transparent,
                SizeMode = PictureBoxSizeMode.StretchImage
            };

            panel.Controls.Add(image);

            var name = new Label
            {
                Text = "Create new Self-Signed Certficate",
                Left = 50,
                Top = 5,
                Font = new Font("Verdana", 9),
                Width = panel.Width,
                Height = 13,
                BackColor = Color.Transparent
            };

            panel.Controls.Add(name);
            panel.Name = name.Text;

            var subject = new Label
            {
                Text = string.Format("Issuer: {0}",
                    Environment.UserDomainName + @"\" + Environment.UserName),
                Left = 50,
                Top = 28,
                Width = panel.Width,
                Font = new Font("Verdana", 7),
                Height = 12,
                BackColor = Color.Transparent
            };

            panel.Controls.Add(subject);

            var dates = new Label
            {
                Text = string.Format("Valid: {0} to {1}", DateTime.Now.ToShortDateString().Replace("-", "/"),
                    DateTime.Now.AddYears(10).ToShortDateString().Replace("-", "/")),
                Left = 50,
                Top = 38,
                Width = panel.Width,
                Font = new Font("Verdana", 7),
                Height = 15,
                BackColor = Color.Transparent
            };

            panel.Controls.Add(dates);

            panel.Tag = name.Text;

            return panel;
        }

        /// <summary>
        /// Builds a card for one certificate. The heading is the subject, but when the subject
        /// contains a space and a friendly name exists, the friendly name is used instead; for
        /// example, a subject "My Server" with friendly name "Web" shows "Web". Tag is first set to
        /// the certificate and then replaced by a CertificateData holding the given strings.
        /// </summary>
        public static Panel GetPanelForCert(X509Certificate2 cert, string password = "", string file = "")
        {
            var panel = new Panel { Width = 250, Height = 50, BackColor = UnselectedColor, Tag = cert };

            var image = new PictureBox
            {
                Width = 45,
                Height = 45,
                Top = 5,
                Left = 0,
                Image = Resources.cert,
                BackColor = Color.Transparent,
                SizeMode = PictureBoxSizeMode.StretchImage
            };

            panel.Controls.Add(image);

            var name = new Label
            {
                Text = Certificates.GetCertificateSubject(cert),
                Left = 50,
                Top = 5,
                Font = new Font("Verdana", 9),
                Width = panel.Width,
                Height = 13,
                BackColor = Color.Transparent
            };

            if (name.Text.Contains(" ") && !string.IsNullOrEmpty(cert.FriendlyName))
            {
                name.Text = cert.FriendlyName;
            }

            panel.Controls.Add(name);

            panel.Name = name.Text;

            var friendlyname = new Label
            {
                Text = cert.FriendlyName,
                Left = 50,
                Top = 18,
                Width = panel.Width,
                Font = new Font("Verdana", 7),
                Height = 12,
                BackColor = Color.Transparent
            };

            panel.Controls.Add(friendlyname);
            
            var subject = new Label
            {
                Text = string.Format("Issuer: {0}", cert.Issuer.Split('=')[1]),
                Left = 50,
                Top = 28,
                Width = panel.Width,
                Font = new Font("Verdana", 7),
                Height = 12,
                BackColor = Color.Transparent
            };

            panel.Controls.Add(subject);

            var dates = new Label
            {
                Text =
                    string.Format("Valid: {0} to {1}", cert.NotBefore.ToString("d").Replace('-', '/'),
                        cert.NotAfter.ToString("d").Replace('-', '/')),
                Left = 50,
                Top = 38,
                Width = panel.Width,
                Font = new Font("Verdana", 7),
                Height = 15,
                BackColor = Color.Transparent
            };

            panel.Controls.Add(dates);

            panel.Tag = new CertificateData(cert, password, file);

            return panel;
        }

        /// <summary>
        /// Handles a click on the browse card: it picks a file, loads it, and on success adds a
        /// card for it, selects it and closes the form. The dialog result is not checked; a
        /// cancelled dialog leaves FileName empty, so nothing happens.
        /// </summary>
        public void BrowsePanelClicked(object sender, EventArgs e)
        {
            var browseFile = new OpenFileDialog
            {
                InitialDirectory = Environment.CurrentDirectory,
                Filter = "Certificate files (*.pfx)|*.pfx|All files (*.*)|*.*"
            };

            browseFile.ShowDialog(ParentForm);

            var fn = browseFile.FileName;

            var pw = string.Empty;

            if (!string.IsNullOrEmpty(fn))
            {
                try
                {
                    SC_Trace.Write(@"Test cert: {0}", fn);

                    X509Certificate2 cert = null;

                    // The first load is tried without a password. A CryptographicException is
                    // taken as a sign that the file needs one, so the user is prompted.
                    try
                    {
                        cert = new X509Certificate2(fn);
                    }
                    catch (CryptographicException)
                    {
                        SC_Trace.Write(@"Crypto exception on certificate inspection, show password dialog");

                        pw = PasswordPopup.Show(ParentForm);

                        // An empty password still falls through to a second load attempt after the
                        // message; only that attempt failing leaves cert null.
                        if (string.IsNullOrEmpty(pw))
                        {
                            Global.MsgBox(ParentForm, @"Invalid password", @"Certificate requires password",
                                MessageBoxButtons.OK, MsgBoxType.Failure);
                        }

                        try
                        {
                            cert = new X509Certificate2(fn, pw);
                        }
                        catch (CryptographicException)
                        {
                            Global.MsgBox(ParentForm, @"Invalid password", @"Certificate password incorrect",
                                MessageBoxButtons.OK, MsgBoxType.Failure);
                        }
                    }

                    if (cert == null)
                    {
                        return;
                    }

                    // The new card is added to _allPanels but not to flCertContainer and gets no
                    // hover or click handlers, because the form closes right away with it
                    // selected.
                    var p = GetPanelForCert(cert, fn, pw);
                    _allPanels.Add(p, p.Tag as CertificateData);
                    CurrentSelected = p;
                    Close();
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Invalid cert: {0}", ex.ToString());
                    Global.MsgBox(ParentForm, @"Invalid certificate", @"Invalid certificate file specified",
                        MessageBoxButtons.OK, MsgBoxType.Failure);
                }
            }
        }

        /// <summary>
        /// The previous card is reset to white before the new one is coloured, so at most one card
        /// shows the selected colour. It is wired to both MouseClick and MouseUp; the second call
        /// just reselects the same card.
        /// </summary>
        public void CtrlClick(object sender, EventArgs e)
        {
            if (CurrentSelected != null)
            {
                ChangeColor(CurrentSelected, UnselectedColor);
            }

            CurrentSelected = ChangeColor(sender, SelectedColor);
        }

        /// <summary>
        /// Hover colouring skips the selected card so that it keeps its green.
        /// </summary>
        public void CtrlEnter(object sender, EventArgs e)
        {
            if (!IsCurrentSelected(sender))
            {
                ChangeColor(sender, HighlightColor);
            }
        }

        public void CtrlLeave(object sender, EventArgs e)
        {
            if (!IsCurrentSelected(sender))
            {
                ChangeColor(sender, UnselectedColor);
            }
        }

        /// <summary>
        /// Builds the browse card. Unlike the other card builders, it also hooks the card and its
        /// image and name label straight to BrowsePanelClicked, so a click there opens the file
        /// dialog as well as selecting the card.
        /// </summary>
        public Panel GetBrowsePanel()
        {
            var panel = new Panel { Width = 250, Height = 50, BackColor = UnselectedColor };

            var image = new PictureBox
            {
                Width = 45,
                Height = 45,
                Top = 5,
                Left = 0,
                Image = Resources.cert,
                BackColor = Color.Transparent,
                SizeMode = PictureBoxSizeMode.StretchImage
            };

            panel.Controls.Add(image);

            var name = new Label
            {
                Text = "Browse for a certificate file",
                Left = 50,
                Top = 5,
                Font = new Font("Verdana", 9),
                Width = panel.Width,
                Height = 13,
                BackColor = Color.Transparent
            };

            panel.Controls.Add(name);
            panel.Name = name.Text;

            panel.Tag = name.Text;

            panel.Click += BrowsePanelClicked;
            image.Click += BrowsePanelClicked;
            name.Click += BrowsePanelClicked;

            return panel;
        }

        /// <summary>
        /// Returns true for cards with no certificate data and for an empty search. Otherwise the
        /// match is a case-insensitive substring test on the card name, subject or issuer; for
        /// example, "web" matches the subject "CN=WebHost". The card must be a key of _allPanels,
        /// or the lookup throws.
        /// </summary>
        public bool MatchSearch(string searchText, Panel p)
        {
            if (_allPanels[p] == null)
            {
                return true;
            }

            var cert = _allPanels[p].Certificate;

            if (string.IsNullOrEmpty(searchText) ||
                p.Name.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) != -1 ||
                cert.Subject.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) != -1 ||
                cert.Issuer.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) != -1)
            {
                return true;
            }

            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Takes a card or one of its child controls. An exact Panel is recoloured itself; anything
        /// else recolours its parent, the card. The card is returned either way. The exact-type
        /// test keeps subclasses such as FlowLayoutPanel from being treated as cards.
        /// </summary>
        private static Panel ChangeColor(object sender, Color col)
        {
            var ctrl = sender as Control;

            if (ctrl.GetType() == typeof(Panel))
            {
                ctrl.BackColor = col;
                return ctrl as Panel;
            }
            ctrl.Parent.BackColor = col;
            return ctrl.Parent as Panel;
        }

        /// <summary>
        /// Wired to the Cancel button, which, like OK, carries DialogResult.OK, so cancelling is
        /// told apart by CurrentSelected being null.
        /// </summary>
        private void CancelClicked(object sender, EventArgs e)
        {
            CurrentSelected = null;
        }

        /// <summary>
        /// A double-click selects the card and closes the form in one step, acting like select plus
        /// OK.
        /// </summary>
        private void CtrlDoubleClick(object sender, MouseEventArgs e)
        {
            if (CurrentSelected != null)
            {
                ChangeColor(CurrentSelected, UnselectedColor);
            }

            CurrentSelected = ChangeColor(sender, SelectedColor);

            Close();
        }

        /// <summary>
        /// The selection is cleared on every redraw, so typing in the search box deselects the
        /// card. Clearing the container does not remove cards from _allPanels; a later search can
        /// show them again.
        /// </summary>
        private void DrawPanels()
        {
            flCertContainer.Enabled = false;

            if (CurrentSelected != null)
            {
                ChangeColor(CurrentSelected, UnselectedColor);
                CurrentSelected = null;
            }

            flCertContainer.Controls.Clear();

            foreach (var p in _allPanels.Keys)
            {
                if (MatchSearch(txtSearch.Text, p))
                {
                    flCertContainer.Controls.Add(p);
                }
            }

            flCertContainer.Enabled = true;
        }

        /// <summary>
        /// Maps the sender to its card in the same way as ChangeColor, then compares it with the
        /// current selection.
        /// </summary>
        private bool IsCurrentSelected(object sender)
        {
            if (CurrentSelected == null)
            {
                return false;
            }

            Panel p;
            if (sender.GetType() == typeof(Panel))
            {
                p = sender as Panel;
            }
            else
            {
                p = (sender as Control).Parent as Panel;
            }

            return p == CurrentSelected;
        }

        private void lblCancel_Click(object sender, EventArgs e)
        {
            CurrentSelected = null;
            Close();
        }

        /// <summary>
        /// The four stores are merged in a fixed order: machine Root, machine My, user Root, user
        /// My. Contains drops certificates equal to ones already gathered, and the thumbprint set
        /// then drops any remaining repeats. Certificates failing Verify are traced and left out.
        /// Handlers go on each card's child controls only, which is enough because the image and
        /// labels cover most of the card.
        /// </summary>
        private void LoadCertPanels()
        {
            _allPanels.Clear();

            if (AllowCreateNew)
            {
                CreateNewPanel = GetCreateNewPanel();
                _allPanels.Add(CreateNewPanel, null);
            }

            if (AllowBrowse)
            {
                BrowsePanel = GetBrowsePanel();
                _allPanels.Add(BrowsePanel, null);
            }

            var certs = new HashSet<string>();

            var alc = Certificates.GetAllPersonalCertificates(StoreLocation.LocalMachine, StoreName.Root);

            alc.AddRange(
                Certificates.GetAllPersonalCertificates(StoreLocation.LocalMachine, StoreName.My)
                    .Where(c => !alc.Contains(c)).ToList());

            alc.AddRange(
                Certificates.GetAllPersonalCertificates(StoreLocation.CurrentUser, StoreName.Root)
                    .Where(c => !alc.Contains(c)).ToList());

            alc.AddRange(
                Certificates.GetAllPersonalCertificates(StoreLocation.CurrentUser, StoreName.My)
                    .Where(c => !alc.Contains(c)).ToList());
            
            foreach (var c in alc)
            {
                if (certs.Add(c.Thumbprint))
                {
                    if (c.Verify())
                    {
                        var p = GetPanelForCert(c);
                        _allPanels.Add(p, new CertificateData(c));
                    }
                    else
                    {
                        SC_Trace.Write(@"Cert could not be verified, skipped: {0} {1}", c.FriendlyName, c.Subject);
                    }
                }
            }

            foreach (var p in _allPanels.Keys)
            {
                foreach (var c in p.Controls)
                {
                    (c as Control).MouseEnter += CtrlEnter;
                    (c as Control).MouseHover += CtrlEnter;
                    (c as Control).MouseClick += CtrlClick;
                    (c as Control).MouseDoubleClick += CtrlDoubleClick;
                    (c as Control).MouseUp += CtrlClick;
                    (c as Control).MouseLeave += CtrlLeave;
                }
            }
        }

        private void SearchUpdated(object sender, EventArgs e)
        {
            DrawPanels();
        }

        /// <summary>
        /// Example: with the form at Left 100 and the cursor at X 130, the offset is 30; moving the
        /// cursor to X 200 puts the form at Left 170.
        /// </summary>
        private void TitleMouseDown(object sender, MouseEventArgs e)
        {
            titleMouseDown = true;
            mouseOffsetX = MousePosition.X - Left;
            mouseOffSetY = MousePosition.Y - Top;
        }

        private void TitleMouseUp(object sender, MouseEventArgs e)
        {
            titleMouseDown = false;
        }

        private void TitleMouseMove(object sender, MouseEventArgs e)
        {
            if (titleMouseDown)
            {
                Left = MousePosition.X - mouseOffsetX;
                Top = MousePosition.Y - mouseOffSetY;
            }
        }

        /// <summary>
        /// Lays out the header strip (panel2, which also acts as the drag handle), the search box,
        /// the card container, the status label and the button bar. The form has no control box, so
        /// the close image label and the Cancel button are the ways out besides OK.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(BrowseCertifcates));
            this.lblTitle = new Label();
            this.panel2 = new Panel();
            this.panel3 = new Panel();
            this.label1 = new Label();
            this.panel1 = new Panel();
            this.panel4 = new Panel();
            this.flCertContainer = new FlowLayoutPanel();
            this.lblCurrentCert = new Label();
            this.txtSearch = new WatermarkTextBox();
            this.imageButton1 = new ImageButton.ImageButton();
            this.btnContinue = new ImageButton.ImageButton();
            this.lblCancel = new Label();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = Color.Transparent;
            this.lblTitle.Font = new Font("Verdana", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = Color.FromArgb(51, 63, 76);
            this.lblTitle.Location = new Point(12, 9);
            this.lblTitle.MaximumSize = new Size(330, 20);
            this.lblTitle.MinimumSize = new Size(330, 20);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(330, 20);
            this.lblTitle.TabIndex = 4;
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel2.BackColor = Color.FromArgb(232, 239, 229);
            this.panel2.Controls.Add(this.lblCancel);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Location = new Point(-15, -16);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(616, 54);
            this.panel2.TabIndex = 15;
            this.panel2.MouseDown += this.TitleMouseDown;
            this.panel2.MouseMove += this.TitleMouseMove;
            this.panel2.MouseUp += this.TitleMouseUp;
            // 
            // panel3
            // 
            this.panel3.BackColor = Color.FromArgb(108, 125, 142);
            this.panel3.Location = new Point(0, 53);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(597, 1);
            this.panel3.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("Verdana", 9F, FontStyle.Bold);
            this.label1.ForeColor = Color.FromArgb(51, 63, 76);
            this.label1.Location = new Point(27, 26);
            this.label1.Margin = new Padding(2, 0, 2, 0);
            this.label1.MaximumSize = new Size(324, 0);
            this.label1.MinimumSize = new Size(324, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(324, 14);
            this.label1.TabIndex = 5;
            this.label1.Text = "Certificates";
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.BackColor = Color.FromArgb(232, 239, 229);
            this.panel1.Controls.Add(this.imageButton1);
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.btnContinue);
            this.panel1.Location = new Point(-16, 424);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(616, 85);
            this.panel1.TabIndex = 14;
            // 
            // panel4
            // 
            this.panel4.BackColor = Color.FromArgb(108, 125, 142);
            this.panel4.Location = new Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(597, 1);
            this.panel4.TabIndex = 2;
            // 
            // flCertContainer
            // 
            this.flCertContainer.AutoScroll = true;
            this.flCertContainer.Location = new Point(12, 81);
            this.flCertContainer.Name = "flCertContainer";
            this.flCertContainer.Size = new Size(534, 308);
            this.flCertContainer.TabIndex = 16;
            // 
            // lblCurrentCert
            // 
            this.lblCurrentCert.AutoSize = true;
            this.lblCurrentCert.Location = new Point(9, 401);
            this.lblCurrentCert.Name = "lblCurrentCert";
            this.lblCurrentCert.Size = new Size(125, 13);
            this.lblCurrentCert.TabIndex = 18;
            this.lblCurrentCert.Text = "Choose a certificate.";
            // 
            // txtSearch
            // 
            this.txtSearch.Location = new Point(12, 52);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new Size(534, 21);
            this.txtSearch.TabIndex = 19;
            this.txtSearch.WatermarkText = "Type to search for a certificate";
            this.txtSearch.TextChanged += this.SearchUpdated;
            // 
            // imageButton1
            // 
            this.imageButton1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            this.imageButton1.BackColor = Color.White;
            this.imageButton1.ButtonBorderMask = null;
            this.imageButton1.ButtonDownBottomColour = Color.FromArgb(206, 231, 247);
            this.imageButton1.ButtonDownTopColour = Color.FromArgb(206, 231, 247);
            this.imageButton1.ButtonFocusImage = ((Image)(resources.GetObject("imageButton1.ButtonFocusImage")));
            this.imageButton1.ButtonImage = null;
            this.imageButton1.ButtonImageAlign = ContentAlignment.MiddleLeft;
            this.imageButton1.ButtonPressedBottomColour = Color.FromArgb(232, 239, 229);
            this.imageButton1.ButtonPressedTopColour = Color.FromArgb(232, 239, 229);
            this.imageButton1.ButtonUpBottomColour = Color.White;
            this.imageButton1.ButtonUpTopColour = Color.White;
            this.imageButton1.cursor = Cursors.Hand;
            this.imageButton1.Cursor = Cursors.Hand;
            this.imageButton1.DialogResult = DialogResult.OK;
            this.imageButton1.disabledFontForeColor = Color.Gray;
            this.imageButton1.enabled = true;
            this.imageButton1.enabledFontForeColor = Color.FromArgb(51, 63, 76);
            this.imageButton1.Font = new Font("Verdana", 9F);
            this.imageButton1.ForeColor = Color.FromArgb(51, 63, 76);
            this.imageButton1.HasBorder = true;
            this.imageButton1.imagePadding = new Padding(0);
            this.imageButton1.Location = new Point(484, 5);
            this.imageButton1.Margin = new Padding(2, 3, 2, 3);
            this.imageButton1.Name = "imageButton1";
            this.imageButton1.Size = new Size(79, 33);
            this.imageButton1.TabIndex = 3;
            this.imageButton1.text = "&Cancel";
            this.imageButton1.ImageButton_Clicked += this.CancelClicked;
            // 
            // btnContinue
            // 
            this.btnContinue.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            this.btnContinue.BackColor = Color.White;
            this.btnContinue.ButtonBorderMask = null;
            this.btnContinue.ButtonDownBottomColour = Color.FromArgb(206, 231, 247);
            this.btnContinue.ButtonDownTopColour = Color.FromArgb(206, 231, 247);
            this.btnContinue.ButtonFocusImage = ((Image)(resources.GetObject("btnContinue.ButtonFocusImage")));
            this.btnContinue.ButtonImage = null;
            this.btnContinue.ButtonImageAlign = ContentAlignment.MiddleLeft;
            this.btnContinue.ButtonPressedBottomColour = Color.FromArgb(232, 239, 229);
            this.btnContinue.ButtonPressedTopColour = Color.FromArgb(232, 239, 229);
            this.btnContinue.ButtonUpBottomColour = Color.White;
            this.btnContinue.ButtonUpTopColour = Color.White;
            this.btnContinue.cursor = Cursors.Hand;
            this.btnContinue.Cursor = Cursors.Hand;
            this.btnContinue.DialogResult = DialogResult.OK;
            this.btnContinue.disabledFontForeColor = Color.Gray;
            this.btnContinue.enabled = true;
            this.btnContinue.enabledFontForeColor = Color.FromArgb(51, 63, 76);
            this.btnContinue.Font = new Font("Verdana", 9F);
            this.btnContinue.ForeColor = Color.FromArgb(51, 63, 76);
            this.btnContinue.HasBorder = true;
            this.btnContinue.imagePadding = new Padding(0);
            this.btnContinue.Location = new Point(401, 5);
            this.btnContinue.Margin = new Padding(2, 3, 2, 3);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new Size(79, 33);
            this.btnContinue.TabIndex = 1;
            this.btnContinue.text = "&OK";
            // 
            // lblCancel
            // 
            this.lblCancel.AutoSize = true;
            this.lblCancel.BackColor = Color.Transparent;
            this.lblCancel.Cursor = Cursors.Hand;
            this.lblCancel.Image = Resources.CloseBTN;
            this.lblCancel.Location = new Point(544, 21);
            this.lblCancel.MaximumSize = new Size(18, 19);
            this.lblCancel.MinimumSize = new Size(18, 19);
            this.lblCancel.Name = "lblCancel";
            this.lblCancel.Size = new Size(18, 19);
            this.lblCancel.TabIndex = 17;
            this.lblCancel.Click += this.lblCancel_Click;
            // 
            // BrowseCertifcates
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(249, 250, 248);
            this.ClientSize = new Size(558, 464);
            this.ControlBox = false;
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.lblCurrentCert);
            this.Controls.Add(this.flCertContainer);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblTitle);
            this.DoubleBuffered = true;
            this.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(355, 219);
            this.Name = "BrowseCertifcates";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.TransparencyKey = Color.FromArgb(0, 64, 0);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Pairs a certificate with two strings. The one-argument constructor, used for store
        /// certificates, sets both strings to empty.
        /// </summary>
        public class CertificateData
        {
            public CertificateData(X509Certificate2 cert)
            {
                Init(cert, string.Empty, string.Empty);
            }

            public CertificateData(X509Certificate2 cert, string password, string file)
            {
                Init(cert, password, file);
            }

            public X509Certificate2 Certificate { get; set; }

            public string CertificateFile { get; set; }

            public string CertificatePassword { get; set; }

            private void Init(X509Certificate2 cert, string password, string file)
            {
                Certificate = cert;
                CertificateFile = password;
                CertificatePassword = file;
            }
        }
    }
}
