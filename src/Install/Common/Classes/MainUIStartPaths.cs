namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Where the main window starts: a fresh install, the maintenance screen of an installed
    /// product, an upgrade of an older version or a patch of the same version.
    /// </summary>
    public enum MainUIStartPaths
    {
        Install = 0,
        Maintenance,
        Upgrade,
        Patch
    }
}
