namespace SourceCode.Install.Common
{
    /// <summary>
    /// Raised by the install worker to change the heading of the progress panel.
    /// </summary>
    public delegate void HeaderUpdateEventHandler(string message);
}
