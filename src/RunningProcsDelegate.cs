namespace SourceCode.SetupManager
{
    /// <summary>
    /// Called by the workers to ask the user about running processes that hold files open.
    /// </summary>
    public delegate void RunningProcsDelegate(string sProcessMessage);
}
