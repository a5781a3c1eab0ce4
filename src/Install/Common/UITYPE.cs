namespace SourceCode.Install.Common
{
    /// <summary>
    /// The kind of user interface a run shows, which decides the dialogs the wizard builds.
    /// </summary>
    public enum UITYPE
    {
        INSTALL = 0,
        MODIFY,
        MESSAGE_ONLY,
        FULL,
        Install,
        Custom,
        Standard,
        advanced,
        LimitedUI,
        PatchInstaller,
        WinForm,
        ExeWinForm,
        SilentRaw
    }
}
