using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Package.Actions
{
    /// <summary>
    /// Makes the installed Visual Studio versions rebuild their toolboxes, so that changed
    /// client components show their current items.
    /// </summary>
    public class ResetVisualStudio : InstallAction
    {
        protected override bool ExecuteTarget(ITarget target, string value)
        {
            return VisualStudioToolbox.ResetToolBoxes();
        }
    }
}
