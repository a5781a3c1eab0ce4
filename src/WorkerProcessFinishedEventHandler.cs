namespace SourceCode.SetupManager
{
    /// <summary>
    /// Raised by the workers once, when their thread has finished.
    /// </summary>
    public delegate void WorkerProcessFinishedEventHandler();
}
