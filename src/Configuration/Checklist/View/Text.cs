/*
 * Makes a wrapping label that sets its own height to fit its text at its current width, and
 * recomputes it when the text or the width changes.
 */
using System.Drawing;
using System.Windows.Forms;
using SourceCode.Configuration.Checklist.Presentation;

namespace SourceCode.Configuration.Checklist.View
{
    /// <summary>
    /// A paragraph of a task's view. It wraps to the width of the view and grows to fit.
    /// </summary>
    public class Text : Label, IText
    {
        public Text(string text)
        {
            Font = new Font("Verdana", 8.25F);
            Padding = new Padding(0, 2, 0, 4);
            base.Text = text;
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            FitHeight();
        }

        public bool IsBold
        {
            get { return Font.Bold; }
            set { Font = new Font(Font, value ? FontStyle.Bold : FontStyle.Regular); }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            FitHeight();
        }

        private void FitHeight()
        {
            // Before the label has a width, nothing can be measured, so the height is left alone.
            if (Width <= 0)
            {
                return;
            }
            // A height of 0 with WordBreak wraps the text at Width and returns the height it
            // needs.
            Size needed = TextRenderer.MeasureText(base.Text ?? string.Empty, Font, new Size(Width, 0), TextFormatFlags.WordBreak);
            int height = needed.Height + Padding.Vertical;
            // Setting Height raises OnResize, which calls back here; this comparison stops the
            // repeat.
            if (Height != height)
            {
                Height = height;
            }
        }
    }
}
