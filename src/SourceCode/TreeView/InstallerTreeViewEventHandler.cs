namespace SourceCode.TreeView
{
    /// <summary>
    /// Raised by the component tree when checking the node tn leaves a dependency unmet.
    /// </summary>
    public delegate void InstallerTreeViewEventHandler(System.Windows.Forms.TreeNode tn);
}
