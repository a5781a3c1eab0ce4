/*
 * Paints a progress bar entirely in OnPaint: background, a gradient bar whose width follows
 * Position within PositionMin..PositionMax, optionally split into steps, a one-pixel border, then
 * the centred text with an optional shadow. Every setter stores its value and calls Invalidate, so
 * a change shows on the next paint. The three position setters keep PositionMin <= Position <=
 * PositionMax between them, which FilledWidth relies on to return a width between zero and the
 * inner width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SourceCode.Install.Windows.Controls
{
    /// <summary>
    /// A flat progress bar drawn in the wizard's colours: a background, a bar shaded from the
    /// border colour at its edges to the centre colour in the middle, optionally cut into steps
    /// (SteepWidth wide, SteepDistance apart), and its Text centred over it with an optional shadow.
    /// </summary>
    public class XpProgressBar : Control
    {
        private int _position;
        private int _positionMin;
        private int _positionMax = 100;
        private Color _colorBackGround = Color.White;
        private Color _colorBarBorder = Color.FromArgb(170, 240, 170);
        private Color _colorBarCenter = Color.FromArgb(10, 150, 10);
        private Color _colorText = Color.Black;
        private Color _shadowColor = Color.White;
        private int _shadowX = 1;
        private int _shadowY = 1;
        /// <summary>
        /// Kept at 0 or more, and _steepWidth at 1 or more, by their setters, so each pass of the
        /// step loop in OnPaint advances at least one pixel.
        /// </summary>
        private int _steepDistance = 2;
        private int _steepWidth = 6;

        /// <summary>The direction the bar is shaded in; the SetupManager bar lets it be chosen.</summary>
        protected LinearGradientMode BarGradient = LinearGradientMode.Vertical;

        /// <summary>Opacity (0-255) of the text shadow.</summary>
        protected int ShadowAlpha = 150;

        public XpProgressBar()
        {
            // UserPaint with AllPaintingInWmPaint hands all drawing to OnPaint, double buffering
            // avoids flicker as the bar moves, and ResizeRedraw repaints on resize, as the filled
            // width scales with the client width.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            this.Size = new Size(150, 15);
        }

        #region Properties

        /// <summary>
        /// The value shown. Values outside PositionMin..PositionMax are held at the nearer end, so
        /// callers can add to it without checking.
        /// </summary>
        [DefaultValue(0)]
        public int Position
        {
            get { return _position; }
            set
            {
                // Clamped before comparing: with range 0..100, 130 becomes 100 and -5 becomes 0;
                // only a real change repaints.
                int newValue = Math.Max(_positionMin, Math.Min(_positionMax, value));
                if (newValue != _position)
                {
                    _position = newValue;
                    Invalidate();
                }
            }
        }

        [DefaultValue(0)]
        public int PositionMin
        {
            get { return _positionMin; }
            set
            {
                // Raising the minimum past the maximum drags the maximum and the position with it:
                // from 0..100 at 20, PositionMin = 150 leaves 150..150 at 150.
                _positionMin = value;
                if (_positionMax < value)
                {
                    _positionMax = value;
                }
                if (_position < value)
                {
                    _position = value;
                }
                Invalidate();
            }
        }

        [DefaultValue(100)]
        public int PositionMax
        {
            get { return _positionMax; }
            set
            {
                // Lowering the maximum below the minimum pulls both the minimum and the position
                // down to it.
                _positionMax = value;
                if (_positionMin > value)
                {
                    _positionMin = value;
                }
                if (_position > value)
                {
                    _position = value;
                }
                Invalidate();
            }
        }

        public Color ColorBackGround
        {
            get { return _colorBackGround; }
            set { _colorBackGround = value; Invalidate(); }
        }

        public Color ColorBarBorder
        {
            get { return _colorBarBorder; }
            set { _colorBarBorder = value; Invalidate(); }
        }

        public Color ColorBarCenter
        {
            get { return _colorBarCenter; }
            set { _colorBarCenter = value; Invalidate(); }
        }

        public Color ColorText
        {
            get { return _colorText; }
            set { _colorText = value; Invalidate(); }
        }

        public Color ShadowColor
        {
            get { return _shadowColor; }
            set { _shadowColor = value; Invalidate(); }
        }

        /// <summary>Offset of the text shadow; 0 with ShadowY 0 draws no shadow.</summary>
        public int ShadowX
        {
            get { return _shadowX; }
            set { _shadowX = value; Invalidate(); }
        }

        public int ShadowY
        {
            get { return _shadowY; }
            set { _shadowY = value; Invalidate(); }
        }

        /// <summary>Gap between the steps of the bar; 0 draws one continuous bar.</summary>
        public int SteepDistance
        {
            get { return _steepDistance; }
            set { _steepDistance = Math.Max(0, value); Invalidate(); }
        }

        public int SteepWidth
        {
            get { return _steepWidth; }
            set { _steepWidth = Math.Max(1, value); Invalidate(); }
        }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        #endregion

        #region Painting

        /// <summary>
        /// Width in pixels of the filled part of a bar whose inside is innerWidth wide.
        /// </summary>
        protected int FilledWidth(int innerWidth)
        {
            // Computed in long, as (position - min) * innerWidth can pass int range for wide
            // ranges; a range of zero, min equal to max, fills nothing rather than dividing by
            // zero.
            long range = (long)_positionMax - _positionMin;
            if (range <= 0 || innerWidth <= 0)
            {
                return 0;
            }
            // Truncating division: range 0..200, position 50 and inner width 148 give 50 * 148 /
            // 200 = 37 pixels; the position at the maximum gives the full inner width.
            return (int)(((long)_position - _positionMin) * innerWidth / range);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle bounds = this.ClientRectangle;
            // A collapsed control draws nothing; the gradient brush below also needs a rectangle
            // of nonzero size, hence the checks on filled and inner.Height.
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            using (SolidBrush back = new SolidBrush(_colorBackGround))
            {
                g.FillRectangle(back, bounds);
            }

            // Inside the one-pixel border: the default 150 x 15 control gives an inner area of 148
            // x 13.
            Rectangle inner = new Rectangle(bounds.X + 1, bounds.Y + 1, bounds.Width - 2, bounds.Height - 2);
            int filled = FilledWidth(inner.Width);
            if (filled > 0 && inner.Height > 0)
            {
                // The brush spans the whole inner area, not just the filled part, so each pixel
                // keeps its shade as the bar grows.
                using (LinearGradientBrush bar = new LinearGradientBrush(inner, _colorBarBorder, _colorBarBorder, BarGradient))
                {
                    // Border colour at both edges, centre colour in the middle.
                    ColorBlend blend = new ColorBlend(3);
                    blend.Colors = new Color[] { _colorBarBorder, _colorBarCenter, _colorBarBorder };
                    blend.Positions = new float[] { 0f, 0.5f, 1f };
                    bar.InterpolationColors = blend;

                    if (_steepDistance == 0)
                    {
                        g.FillRectangle(bar, inner.X, inner.Y, filled, inner.Height);
                    }
                    else
                    {
                        // Each step starts SteepWidth + SteepDistance after the last: with 6 and 2
                        // and 37 pixels filled, steps start at 0, 8, 16, 24 and 32, the last cut
                        // to 5 pixels.
                        for (int x = 0; x < filled; x += _steepWidth + _steepDistance)
                        {
                            g.FillRectangle(bar, inner.X + x, inner.Y, Math.Min(_steepWidth, filled - x), inner.Height);
                        }
                    }
                }
            }

            using (Pen border = new Pen(_colorBarBorder))
            {
                // DrawRectangle covers width + 1 pixels, so Width - 1 keeps the right and bottom
                // edges inside the control.
                g.DrawRectangle(border, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }

            if (!string.IsNullOrEmpty(this.Text))
            {
                TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
                if (_shadowX != 0 || _shadowY != 0)
                {
                    Rectangle shadow = bounds;
                    shadow.Offset(_shadowX, _shadowY);
                    // ShadowAlpha is a field with no setter check, so it is clamped here, as
                    // Color.FromArgb throws for an alpha outside 0..255; the text itself is drawn
                    // afterwards, over its shadow.
                    TextRenderer.DrawText(g, this.Text, this.Font, shadow, Color.FromArgb(Math.Max(0, Math.Min(255, ShadowAlpha)), _shadowColor), flags);
                }
                TextRenderer.DrawText(g, this.Text, this.Font, bounds, _colorText, flags);
            }
        }

        #endregion
    }
}
