namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The point of a run at which preserved configuration entries are put back: before the
    /// upgraded components are configured, or after.
    /// </summary>
    public enum RestorationWindow
    {
        UpgradePre,
        UpgradePost
    }
}
