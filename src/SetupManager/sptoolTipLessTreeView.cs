using System.Windows.Forms;

namespace SetupManager
{
	/// <summary>
	/// TreeView that never shows hover tooltips for its items.
	/// </summary>
	public class sptoolTipLessTreeView : System.Windows.Forms.TreeView
	{
		const int TVS_NOTOOLTIPS = 0x0080;

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cpar = base.CreateParams;
				// Styles are read only at handle creation, so this must be set here.
				cpar.Style |= TVS_NOTOOLTIPS;
				return cpar;
			}
		}
	}
} 
