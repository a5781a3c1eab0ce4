namespace SourceCode.SetupManager
{
    /// <summary>
    /// Raised by the workers when the whole run moves on by args.Increment steps.
    /// </summary>
    public delegate void ProgressUpdateEventHandler(ProgressUpdateEventHandlerArgs args);
}
