/*
 * A view's text, whose wording, colour and boldness can be changed.
 */
using System.Drawing;

namespace SourceCode.Configuration.Checklist.Presentation
{
    public interface IText
    {
        string Text { get; set; }

        Color ForeColor { get; set; }

        bool IsBold { get; set; }
    }
}
