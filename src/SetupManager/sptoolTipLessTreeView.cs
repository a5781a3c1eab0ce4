namespace SetupManager
{
	/// <summary>
	/// TreeView that never shows hover tooltips for its items: the same control as
	/// SourceCode.SetupManager.toolTipLessTreeView, under the name the SharePoint check had for it.
	/// </summary>
	public class sptoolTipLessTreeView : SourceCode.SetupManager.toolTipLessTreeView
	{
	}
} 
