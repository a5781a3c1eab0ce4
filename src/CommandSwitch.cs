namespace SourceCode.SetupManager
{
    /// <summary>
    /// The one command a command line asks for (ApplicationArgs.Command). None is what a run
    /// without arguments keeps; ShowError marks a command line that failed to parse, with the
    /// text to show already in Global.sConsoleText.
    /// </summary>
    public enum CommandSwitch
    {
        None = 0,
        ShowError,
        Help,
        Analyze,
        GenerateMachineKey,
        GenerateSilentXML,
        Install,
        Upgrade,
        Remove,
        Configure,
        ComponentConfigure,
        LimitedUI
    }
}
