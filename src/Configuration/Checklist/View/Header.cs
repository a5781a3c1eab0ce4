using System.Drawing;
using System.Windows.Forms;
using SourceCode.Configuration.Checklist.Presentation;

namespace SourceCode.Configuration.Checklist.View
{
    /// <summary>
    /// The bold title line at the top of a task's view.
    /// </summary>
    public class Header : Label, IHeader
    {
        public Header(string text)
        {
            Text = text;
            AutoSize = false;
            Height = 28;
            Font = new Font("Verdana", 10F, FontStyle.Bold);
        }
    }
}
