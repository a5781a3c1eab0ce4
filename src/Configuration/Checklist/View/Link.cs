using System.Drawing;
using System.Windows.Forms;

namespace SourceCode.Configuration.Checklist.View
{
    /// <summary>
    /// A help or download link of a task's view. What a click opens is up to the view that
    /// handles Click.
    /// </summary>
    public class Link : LinkLabel
    {
        public Link()
        {
            AutoSize = true;
            Padding = new Padding(0, 4, 0, 0);
            Font = new Font("Verdana", 8.25F);
        }
    }
}
