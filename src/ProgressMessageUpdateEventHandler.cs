namespace SourceCode.SetupManager
{
    /// <summary>
    /// Raised by the workers with the text of the step now running.
    /// </summary>
    public delegate void ProgressMessageUpdateEventHandler(string message);
}
