/*
 * A TreeView whose native window is created with the TVS_NOTOOLTIPS style, so nodes show no
 * tooltip for truncated text.
 */
using System.Windows.Forms;

namespace SourceCode.SetupManager
{
    public class toolTipLessTreeView : System.Windows.Forms.TreeView
    {
        // From winuser.h:
        private const int TVS_NOTOOLTIPS    = 0x0080;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // The OR keeps all the base styles.
                cp.Style |= TVS_NOTOOLTIPS;
                return cp;
            }
            
        }
    }
}
