using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// A rich text box that can print its text a page at a time (the licence agreement, the list
    /// of dependency issues).
    /// </summary>
    public class RichTextBoxPrintCtrl : RichTextBox
    {
        /// <summary>
        /// Draws the text from charFrom up to charTo into the page's margins, as much as fits, and
        /// returns the index of the first character not printed (charTo when all of it fitted).
        /// The text is drawn with GDI+ in the box's font, so it prints the same wherever it runs.
        /// </summary>
        public int Print(int charFrom, int charTo, PrintPageEventArgs e)
        {
            string text = this.Text ?? string.Empty;
            charTo = Math.Min(charTo, text.Length);
            if (charFrom < 0)
            {
                charFrom = 0;
            }
            if (charFrom >= charTo)
            {
                return charTo;
            }

            string remaining = text.Substring(charFrom, charTo - charFrom);
            RectangleF area = e.MarginBounds;

            using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
            {
                format.Trimming = StringTrimming.Word;
                format.FormatFlags |= StringFormatFlags.LineLimit;

                int charsFitted;
                int linesFilled;
                e.Graphics.MeasureString(remaining, this.Font, area.Size, format, out charsFitted, out linesFilled);
                if (charsFitted <= 0)
                {
                    // Not even one line fits (margins too small): print nothing and stop rather
                    // than ask for pages for ever.
                    return charTo;
                }

                using (SolidBrush brush = new SolidBrush(Color.Black))
                {
                    e.Graphics.DrawString(remaining.Substring(0, charsFitted), this.Font, brush, area, format);
                }
                return charFrom + charsFitted;
            }
        }
    }
}
