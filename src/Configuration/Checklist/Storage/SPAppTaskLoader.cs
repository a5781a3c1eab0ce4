namespace SourceCode.Configuration.Checklist.Storage
{
    /// <summary>
    /// Loads the checks of the SharePoint app deployment instead of the server's.
    /// </summary>
    public class SPAppTaskLoader : TaskLoader
    {
        protected override string TaskFile
        {
            get { return "SPAppTasks.xml"; }
        }
    }
}
