/*
 * Draws a custom button face over a standard WinForms Button that fills this UserControl. The
 * inner button's mouse and focus handlers set the _onButton and _isPressed flags, and every mouse
 * move forces an immediate repaint. _button_Paint then calls the paint_ helpers in order to
 * redraw, from those flags and the button's Enabled state, the gradient background, the image and
 * mask, the centred text with its mnemonic underscore, and the borders. Colours, images, alignment
 * and padding are plain stored values that take effect at the next paint. Clicks, text, cursor,
 * Enabled and DialogResult pass through to the inner button.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace ImageButton
{
    /// <summary>
    /// Hosts one Button filling the control and paints its whole face in the button's Paint
    /// handler, picking colours from the mouse flags and Enabled. The inner button's Click is
    /// re-raised as ImageButton_Clicked.
    /// </summary>
    public class ImageButton : UserControl
    {
        /// <summary>
        /// Returns 77 by 20 as the control's default size; the inner button is stretched to
        /// whatever size the control has at Load.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(77, 20);
            }
        }
        /// <summary>
        /// Gradient end colours read by getBrush: the Up pair fills the face while the cursor is
        /// away, the Down pair while it hovers, and the Pressed pair while a mouse button is held
        /// over it.
        /// </summary>
        private Color _buttonUpTopColour = Color.White;
        private Color _buttonUpBottomColour = Color.White;
        private Color _buttonDownTopColour = Color.FromArgb(206, 231, 247);
        private Color _buttonDownBottomColour =Color.FromArgb(206, 231, 247);
        private Color _buttonPressedTopColour =Color.FromArgb(232, 239, 229);
        private Color _buttonPressedBottomColour = Color.FromArgb(232, 239, 229);

        /// <summary>
        /// Set to true in ImageButton_Load, so a value assigned before Load does not last.
        /// </summary>
        public bool HasBorder { get; set; }
        /// <summary>
        /// Drawn stretched across the whole face after the image, so it lies on top of both the
        /// gradient and the image.
        /// </summary>
        private Image _buttonBorderMask;
        /// <summary>
        /// Drawn at its own size and placed by _buttonImageAlign and _imagePadding; when null, the
        /// image step is skipped.
        /// </summary>
        private Image _buttonImage;
        private Image _buttonFocusImage;
        /// <summary>
        /// Alignment and padding together choose the image's top-left corner in the switch
        /// statements of the paint methods; not every alignment reads every padding side.
        /// </summary>
        private ContentAlignment _buttonImageAlign = ContentAlignment.MiddleLeft;
        private Padding _imagePadding = new Padding(0, 0, 0, 0);
        private BorderStyle _borderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        /// <summary>
        /// Text colour paint_Text uses while the inner button is enabled; _disabledFontForeColor
        /// replaces it when disabled.
        /// </summary>
        private Color _enabledFontForeColor = Color.FromArgb(51, 63, 76);
        private Color _disabledFontForeColor = Color.Gray;

        /// <summary>
        /// Raised from the inner button's Click with that Button as sender, not this control.
        /// </summary>
        public event ImageButton_ClickEventHandler ImageButton_Clicked;

        /// <summary>
        /// Set only by the inner button's mouse handlers and read by getBrush and _button_Paint;
        /// _Focused follows the inner button's focus events.
        /// </summary>
        private bool _onButton;
        private bool _isPressed;
        private bool _Focused;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The only child control: it receives all input and focus, and its Paint event draws the
        /// entire face.
        /// </summary>
        private System.Windows.Forms.Button _button;

        public Color ButtonUpTopColour
        {
            get
            {
                return _buttonUpTopColour;
            }
            set
            {
                _buttonUpTopColour = value;
            }
        }

        public Color ButtonUpBottomColour
        {
            get
            {
                return _buttonUpBottomColour;
            }
            set
            {
                _buttonUpBottomColour = value;
            }
        }

        public Color ButtonDownTopColour
        {
            get
            {
                return _buttonDownTopColour;
            }
            set
            {
                _buttonDownTopColour = value;
            }
        }

        public Color ButtonDownBottomColour
        {
            get
            {
                return _buttonDownBottomColour;
            }
            set
            {
                _buttonDownBottomColour = value;
            }
        }

        public Color ButtonPressedTopColour
        {
            get
            {
                return _buttonPressedTopColour;
            }
            set
            {
                _buttonPressedTopColour = value;
            }
        }

        public Color ButtonPressedBottomColour
        {
            get
            {
                return _buttonPressedBottomColour;
            }
            set
            {
                _buttonPressedBottomColour = value;
            }
        }

        public Image ButtonBorderMask
        {
            get
            {
                return _buttonBorderMask;
            }
            set
            {
                _buttonBorderMask = value;
            }
        }

        public Image ButtonImage
        {
            get
            {
                return _buttonImage;
            }
            set
            {
                _buttonImage = value;
            }
        }

        public Image ButtonFocusImage
        {
            get
            {
                return _buttonFocusImage;
            }
            set
            {
                _buttonFocusImage = value;
            }
        }

        public ContentAlignment ButtonImageAlign
        {
            get
            {
                return _buttonImageAlign;
            }
            set
            {
                _buttonImageAlign = value;
            }
        }

        public Padding imagePadding
        {
            get
            {
                return _imagePadding;
            }
            set
            {
                _imagePadding = value;
            }
        }

        /// <summary>
        /// Reads and writes the inner button's Text, which paint_Text draws; a '&amp;' marks the
        /// letter that gets an underscore and is not itself drawn.
        /// </summary>
        public string text
        {
            get { return _button.Text; }
            set { _button.Text = value; }
        }

        private BorderStyle borderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                _borderStyle = value;
            }
        }

        public Color enabledFontForeColor
        {
            get
            {
                return _enabledFontForeColor;
            }
            set
            {
                _enabledFontForeColor = value;
            }
        }

        public Color disabledFontForeColor
        {
            get
            {
                return _disabledFontForeColor;
            }
            set
            {
                _disabledFontForeColor = value;
            }
        }


        /// <summary>
        /// Builds the inner button and wires its events; sizing it to the control waits for Load.
        /// </summary>
        public ImageButton()
        {
            InitializeComponent();			
        }			
    
        /// <summary>
        /// Tells the inner button it is not the default button, so it drops the default-button
        /// look; the EventHandler signature lets it be attached to a focus event.
        /// </summary>
        public void gotFocus(object sender, EventArgs e)
        {
            _button.NotifyDefault(false);
            return;
        }

        /// <summary>
        /// Creates a new brush covering the face for the current state, and the caller must dispose
        /// it. Hover tilts the gradient by cursor position: with Width 100 and the cursor at x 75,
        /// xOffset is -2*(75-50)/100 = -0.5, angle -22.5, and the brush angle -112.5. The left edge
        /// gives -45 and the right edge gives -135.
        /// </summary>
        private LinearGradientBrush getBrush(Control c)
        {
            if (_onButton)//cursor is over the button
            {
                if (_isPressed) //button is pressed
                {
                    return new LinearGradientBrush(new Rectangle(0, 0, c.Width, c.Height), _buttonPressedTopColour, _buttonPressedBottomColour, -90.0f, true);
                }
                else//button is only hovered over
                {
                    // Cursor.Position is in screen coordinates, so it is converted to c's client
                    // space before being measured from c's midpoint.
                    float xOffset = (-2 * (c.PointToClient(Cursor.Position).X - (c.Width / 2.0f)) / (c.Width));
                    float angle = 45 * (xOffset);
                    return new LinearGradientBrush(new Rectangle(0, 0, c.Width, c.Height), _buttonDownTopColour, _buttonDownBottomColour, angle - 90.0f, true);
                }
            }
            else//cursor is not over button     
            {      
                return new LinearGradientBrush(new Rectangle(0, 0, c.Width, c.Height), _buttonUpBottomColour, _buttonUpTopColour, -90.0f, true);
            }

        }

        private void _button_LostFocus(object sender, EventArgs e)
        {
            _Focused = false;
        }

        private void _button_GotFocus(object sender, EventArgs e)
        {
            _Focused = true;
        }

        /// <summary>
        /// Draws a solid slate border around this UserControl's client area, which lines up with
        /// the inner button only while the button fills the control as set at Load.
        /// </summary>
        private void paint_Border(PaintEventArgs e, Control c)
        {
            //Paint the border
                Graphics g = e.Graphics;
                ControlPaint.DrawBorder(g, this.ClientRectangle, Color.FromArgb(108, 125, 142), ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// Same rectangle as paint_Border, but blue; _button_Paint draws it for both hover and
        /// keyboard focus, after the normal border, so it covers that border.
        /// </summary>
        private void paint_HoverBorder(PaintEventArgs e, Control c)
        {
            //Paint the border
            Graphics g = e.Graphics;
            ControlPaint.DrawBorder(g, this.ClientRectangle, Color.FromArgb(0,113,198), ButtonBorderStyle.Solid);           
        }

        /// <summary>
        /// Greyer border for the disabled state, drawn last in _button_Paint over any hover or
        /// focus border.
        /// </summary>
        private void paint_DisabBorder(PaintEventArgs e, Control c)
        {
            //Paint the border
            Graphics g = e.Graphics;
            ControlPaint.DrawBorder(g, this.ClientRectangle, Color.FromArgb(170, 182, 185), ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// Disabled face: a flat light fill instead of the gradient, followed by the same image
        /// placement and mask as paint_Background, so it covers everything painted before it.
        /// </summary>
        private void paint_DisabBack(PaintEventArgs e, Control c)
        {
            Graphics g = e.Graphics;
            //Draw the rectangle
            Rectangle r = new Rectangle(0, 0, c.Width, c.Height);
            Color backColor = Color.FromArgb(244, 247, 242);
            Brush brush = new SolidBrush(backColor);
            g.FillRectangle(brush, r);

            //Draw the image
            if (_buttonImage != null)
            {
                Rectangle imageLocation = new Rectangle();
                // Each case computes the image's top-left corner from face size r, image size and
                // padding. For example, TopRight on a 77-wide face with a 16-wide image and Right
                // padding 3 puts the image at x 58, with y equal to the Top padding.
                switch (_buttonImageAlign)
                {
                    case ContentAlignment.BottomCenter:
                        imageLocation = new Rectangle((((r.Width) - (_buttonImage.Size.Width + _imagePadding.Left)) / 2), r.Height - (_buttonImage.Size.Height - _imagePadding.Bottom), _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.BottomLeft:
                        imageLocation = new Rectangle(_imagePadding.Left, r.Height - (_buttonImage.Size.Height) - (_imagePadding.Bottom), _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.BottomRight:
                        imageLocation = new Rectangle(r.Width - _buttonImage.Size.Width - 2, r.Height - (_buttonImage.Size.Height) - (_imagePadding.Bottom), _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.MiddleCenter:
                        imageLocation = new Rectangle((((r.Width) - (_buttonImage.Size.Width + _imagePadding.Left)) / 2), (r.Height - (_buttonImage.Size.Height + _imagePadding.Top)) / 2, _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.MiddleLeft:
                        imageLocation = new Rectangle(_imagePadding.Left, (r.Height - (_buttonImage.Size.Height - _imagePadding.Top)) / 2, _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.MiddleRight:
                        imageLocation = new Rectangle(r.Width - _buttonImage.Size.Width - _imagePadding.Right, (r.Height - (_buttonImage.Size.Height - _imagePadding.Top)) / 2, _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.TopCenter:
                        imageLocation = new Rectangle((r.Width - _buttonImage.Size.Width) / 2, (_imagePadding.Top), _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.TopLeft:
                        imageLocation = new Rectangle(_imagePadding.Left, _imagePadding.Top, _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.TopRight:
                        imageLocation = new Rectangle(r.Width - _buttonImage.Size.Width - _imagePadding.Right, _imagePadding.Top, _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                }
                g.DrawImage(_buttonImage, imageLocation);
            }

            //Draw the mask
            if (_buttonBorderMask != null)
            {
                g.DrawImage(_buttonBorderMask, r);
            }

            //Dispose of our objects
            brush.Dispose();            
        }

        /// <summary>
        /// Enabled face: fills with getBrush's state gradient, then draws the image, then the
        /// stretched mask. Returns without drawing when the event args or their Graphics are null.
        /// </summary>
        private void paint_Background(PaintEventArgs e, Control c)
        {
            if (e == null) 
            { 
                return;
            }
            Graphics g = e.Graphics;
            if (g == null) 
            { 
                return; 
            }
            //Draw the rectangle
            Rectangle r = new Rectangle(0, 0, c.Width, c.Height);
            Color backColor = (Color)c.BackColor;

            // A new brush is built on every paint, because the hover angle changes with each mouse
            // move.
            LinearGradientBrush brush = getBrush(c);            
            g.FillRectangle(brush, r);

            //Draw the image
            if (_buttonImage != null)
            {
                Rectangle imageLocation = new Rectangle();
                // Worked MiddleCenter case: a 77 by 20 face, a 16 by 16 image and zero padding
                // give x = (77-16)/2 = 30 by integer division and y = (20-16)/2 = 2.
                switch (_buttonImageAlign)
                {
                    case ContentAlignment.BottomCenter:
                        imageLocation = new Rectangle((((r.Width) - (_buttonImage.Size.Width + _imagePadding.Left)) / 2), r.Height - (_buttonImage.Size.Height + _imagePadding.Bottom), _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.BottomLeft:
                        imageLocation = new Rectangle(_imagePadding.Left, r.Height - (_buttonImage.Size.Height) - (_imagePadding.Bottom), _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.BottomRight:
                        imageLocation = new Rectangle(r.Width - _buttonImage.Size.Width - 2, r.Height - (_buttonImage.Size.Height) - (_imagePadding.Bottom), _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.MiddleCenter:
                        imageLocation = new Rectangle((((r.Width) - (_buttonImage.Size.Width + _imagePadding.Left)) / 2), (r.Height - (_buttonImage.Size.Height + _imagePadding.Top)) / 2, _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.MiddleLeft:
                        imageLocation = new Rectangle(_imagePadding.Left, (r.Height - (_buttonImage.Size.Height - _imagePadding.Top)) / 2, _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.MiddleRight:
                        imageLocation = new Rectangle(r.Width - _buttonImage.Size.Width - _imagePadding.Right, (r.Height - (_buttonImage.Size.Height - _imagePadding.Top)) / 2, _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.TopCenter:
                        imageLocation = new Rectangle((r.Width - _buttonImage.Size.Width) / 2, (_imagePadding.Top), _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.TopLeft:
                        imageLocation = new Rectangle(_imagePadding.Left, _imagePadding.Top, _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                    case ContentAlignment.TopRight:
                        imageLocation = new Rectangle(r.Width - _buttonImage.Size.Width - _imagePadding.Right, _imagePadding.Top, _buttonImage.Size.Width, _buttonImage.Size.Height);
                        break;
                }
                g.DrawImage(_buttonImage, imageLocation);
            }

            //Draw the mask
            if (_buttonBorderMask != null)
            {
                g.DrawImage(_buttonBorderMask, r);
            }

            //Dispose of our objects
            brush.Dispose();
        }

        /// <summary>
        /// Draws c.Text centred on c with '&amp;' removed, plus an underscore under the letter
        /// after the first '&amp;'. Measuring uses a Graphics from c.CreateGraphics rather than
        /// e.Graphics; if that call fails, or anything else throws, nothing is drawn.
        /// </summary>
        private void paint_Text(PaintEventArgs e, Control c)
        {
            try
            {
                if (e == null) { return; }
                if (e.Graphics == null) { return; }
                Rectangle r = e.ClipRectangle;
                SizeF size = (SizeF)e.ClipRectangle.Size;
                Graphics g = null;
                try
                {
                    g = c.CreateGraphics();
                }
                catch
                {
                    return;
                }
                int textWidth = (int)g.MeasureString(c.Text, c.Font).Width;
                int textHeight = (int)g.MeasureString(c.Text, c.Font).Height;
                // Centres the measured text one pixel lower than exact: 41 by 14 text on a 77 by
                // 20 face starts at x 18, y 4.
                Point location = new Point((c.Width - textWidth) / 2, (c.Height - textHeight) / 2 + 1);

    
                
                // Width of a lone space, used as the per-character correction in the walk below
                // and as the shift applied once the '&' is reached.
                int spaceWidth = (int)g.MeasureString(" ", c.Font).Width;
                g.Dispose();

                Font btnfont = c.Font;
                Point UnderlinedLetterPoint = new Point(location.X, location.Y);
                bool underlineLetter = false;
                //Work out where to print the underscore character behind the underlined letter in the button text:
                if (c.Text.Contains("&"))
                {
                    // Sums the measured widths of the characters before the first '&' to find the
                    // underscore's x, measuring each character on its own temporary Control. The
                    // loop stops at the first '&', so a later '&' is stripped from the drawn text
                    // but gets no underscore. Example: with spaceWidth 7, an 'a' measuring 15
                    // advances the point by 8.
                    foreach (Char Letter in c.Text.ToCharArray())
                    {
                        Control TestController = new Control();
                        TestController.Font = c.Font;
                        TestController.Text = Letter.ToString();
                        Graphics ctlGraphics = TestController.CreateGraphics();
                        float width = ctlGraphics.MeasureString(TestController.Text, TestController.Font).Width;


                        if (Letter.Equals('&'))
                        {
                            // The text and the underscore both move right by one space width here,
                            // which keeps the underscore aligned under the shifted text.
                            location.X = location.X + spaceWidth;
                            UnderlinedLetterPoint = new Point(UnderlinedLetterPoint.X + spaceWidth, location.Y);
                            underlineLetter = true;
                            ctlGraphics.Dispose();
                            TestController.Dispose();
                            break;
                        }

                        if (TestController.Text != " ")
                        {
                            //spaceWidth subtracted here because of extra space added by width.
                            UnderlinedLetterPoint.X = UnderlinedLetterPoint.X + (int)ctlGraphics.MeasureString(TestController.Text, TestController.Font).Width - spaceWidth;
                        }
                        else
                        {
                            // A space is added at its full measured width, with no correction.
                            UnderlinedLetterPoint.X = UnderlinedLetterPoint.X + (int)ctlGraphics.MeasureString(TestController.Text, TestController.Font).Width;
                        }
                        ctlGraphics.Dispose();
                        TestController.Dispose();
                    }
                }

                // Draws the text with every '&' stripped, plus the underscore if one was found, in
                // the enabled or disabled colour chosen by c.Enabled.
                if (c.Enabled)
                {
                    e.Graphics.DrawString(c.Text.Replace("&", string.Empty), c.Font, new SolidBrush(_enabledFontForeColor), location.X, location.Y);

                    if (underlineLetter)
                    {
                        e.Graphics.DrawString("_", c.Font, new SolidBrush(_enabledFontForeColor), UnderlinedLetterPoint);
                    }
                }
                else
                {
                    
                    e.Graphics.DrawString(c.Text.Replace("&", string.Empty), c.Font, new SolidBrush(_disabledFontForeColor), location.X, location.Y);
                    if (underlineLetter)
                    {
                        e.Graphics.DrawString("_", c.Font, new SolidBrush(_disabledFontForeColor), UnderlinedLetterPoint);
                    }
                }
            }
            catch
            {
                return;
            }

        }

        /// <summary>
        /// The mouse handlers only set flags; a change reaches the screen at the next paint, which
        /// MouseMove forces through Refresh.
        /// </summary>
        private void _button_MouseDown(object sender, MouseEventArgs e)
        {
            _isPressed = true;            
        }

        private void _button_MouseEnter(object sender, EventArgs e)
        {
            _onButton = true;            
        }

        /// <summary>
        /// Refresh paints at once, so the hover gradient angle follows the cursor on every move.
        /// </summary>
        private void _button_MouseMove(object sender, MouseEventArgs e)
        {
            ((Control)sender).Refresh();
        }

        private void _button_MouseLeave(object sender, EventArgs e)
        {
            _onButton = false;          
        }

        private void _button_MouseUp(object sender, MouseEventArgs e)
        {
            _isPressed = false;           
        }

        /// <summary>
        /// Paint order matters, because each layer covers the one before it. First come background
        /// and text, then the normal border if HasBorder is set, then the blue border when the
        /// control is hovered or the inner button is this control's ActiveControl. Last, when the
        /// button is disabled, a flat face, grey border and text hide all earlier layers. Any
        /// exception ends painting silently and leaves the layers already drawn.
        /// </summary>
        private void _button_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            try
            {				
					paint_Background(e, sender as Control);
					paint_Text(e, sender as Control);
                    paint_Background(e, sender as Control);
                    paint_Text(e, sender as Control);
					//Border
					if (HasBorder)
					{
						paint_Border(e, sender as Control);
					}
					//Mouse Hover
					if (_onButton)
					{
						paint_HoverBorder(e,sender as Control);
					}
					//Focus
					if (_button == this.ActiveControl)
					{
						paint_HoverBorder(e,sender as Control);
					}

					//Any field painting for disabled status...
					if (!_button.Enabled)
					{
						paint_DisabBack(e, sender as Control);
						paint_DisabBorder(e, sender as Control);
                        paint_Text(e, sender as Control);
					}
			}
            catch
            {
                return;
            }			
        }

        /// <summary>
        /// Runs when the control loads: stretches the inner button from (0,0) over the control's
        /// current size, forces HasBorder to true, and clears the button's default-button look.
        /// </summary>
        private void ImageButton_Load(object sender, EventArgs e)
        {
            _button.Width = ((Control)sender).Width;
            _button.Height = ((Control)sender).Height;

            HasBorder = true;
            _button.Left = 0;
            _button.Top = 0;

            _button.NotifyDefault(false);
        }		

        /// <summary>
        /// Forwards the click only when a subscriber exists.
        /// </summary>
        private void _button_Click(object sender, EventArgs e)
        {
            if (ImageButton_Clicked != null)
            {
                ImageButton_Clicked(sender, e);
            }
            return;
        }
		
		/// <summary>
		/// Stored on the inner button; a Button whose DialogResult is not None sets its form's
		/// DialogResult when clicked.
		/// </summary>
		public DialogResult DialogResult
		{
			get { return _button.DialogResult; }
			set { _button.DialogResult = value; }
		}
		
        /// <summary>
        /// Sets both the inner button and this control, so _button_Paint's disabled branch runs and
        /// input stops; the getter returns only the inner button's state.
        /// </summary>
        public bool enabled
        {
            get { return _button.Enabled; }
            set { _button.Enabled = value; this.Enabled = value; }
        }

        /// <summary>
        /// Cursor shown over the inner button, which covers the control; InitializeComponent starts
        /// it as the hand cursor.
        /// </summary>
        public Cursor cursor
        {
            get { return _button.Cursor; }
            set { _button.Cursor = value; }
        }

        /// <summary>
        /// Disposes the designer container when one exists, then calls the base class, which also
        /// disposes child controls such as the inner button.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the inner button with a white background, hand cursor and Verdana 9 font,
        /// subscribes every handler this class relies on, and adds the button as the only child.
        /// Its 56 by 39 size lasts until ImageButton_Load runs.
        /// </summary>
        private void InitializeComponent()
        {
            this._button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this._button.BackColor = System.Drawing.Color.White;
            this._button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._button.Cursor = System.Windows.Forms.Cursors.Hand;
            this._button.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._button.ForeColor = System.Drawing.Color.FromArgb(51, 63, 76);
            this._button.Location = new System.Drawing.Point(0, 0);
            this._button.Name = "_button";
            this._button.Size = new System.Drawing.Size(56, 39);
            this._button.TabIndex = 1;
            this._button.UseVisualStyleBackColor = false;
            this._button.Click += new System.EventHandler(this._button_Click);
            this._button.Paint += new System.Windows.Forms.PaintEventHandler(this._button_Paint);
            this._button.GotFocus += new System.EventHandler(this._button_GotFocus);
            this._button.LostFocus += new System.EventHandler(this._button_LostFocus);
            this._button.MouseDown += new System.Windows.Forms.MouseEventHandler(this._button_MouseDown);
            this._button.MouseEnter += new System.EventHandler(this._button_MouseEnter);
            this._button.MouseLeave += new System.EventHandler(this._button_MouseLeave);
            this._button.MouseMove += new System.Windows.Forms.MouseEventHandler(this._button_MouseMove);
            this._button.MouseUp += new System.Windows.Forms.MouseEventHandler(this._button_MouseUp);
            this.Controls.Add(this._button);
            this.Name = "ImageButton";
            this.Size = new System.Drawing.Size(90, 40);
            this.Load += new System.EventHandler(this.ImageButton_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Signature of ImageButton_Clicked, matching EventHandler.
        /// </summary>
        public delegate void ImageButton_ClickEventHandler(object sender, EventArgs e);

      
    }
}
