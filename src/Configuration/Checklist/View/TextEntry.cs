using System.Drawing;
using System.Windows.Forms;
using SourceCode.Configuration.Checklist.Presentation;

namespace SourceCode.Configuration.Checklist.View
{
    /// <summary>
    /// A field in a task's view where the user types a value a repair needs, such as a password.
    /// </summary>
    public class TextEntry : TextBox, IText
    {
        public TextEntry()
        {
            Font = new Font("Verdana", 8.25F);
        }

        public bool IsBold
        {
            get { return Font.Bold; }
            set { Font = new Font(Font, value ? FontStyle.Bold : FontStyle.Regular); }
        }
    }
}
