namespace SourceCode.SetupManager
{
    /// <summary>
    /// Raised by the workers to set the number of steps of the whole run.
    /// </summary>
    public delegate void ProgressSetEventHandler(int max);
}
