namespace SourceCode.SetupManager
{
    /// <summary>
    /// The values that go with a command (ApplicationArgs.Switches): the answer file or path,
    /// the log settings, the component list of /configcomps and /lu, and the UI level.
    /// </summary>
    public enum AdditionalSwitch
    {
        File,
        Path,
        LogFile,
        LogLevel,
        Components,
        Full,
        Limited,
        Silent
    }
}
