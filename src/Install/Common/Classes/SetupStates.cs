namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Where a component stands in a run: what is asked for (Install, Update, Repair, Skip), what is
    /// pending, in progress, and how it ended.
    /// </summary>
    public enum SetupStates
    {
        STATE = 0,
        Skip,
        Install,
        Update,
        Repair,
        InstallPending,
        UpdatePending,
        RepairPending,
        RemovePending,
        Installing,
        Updating,
        Repairing,
        Removing,
        Installed,
        Updated,
        Repaired,
        Failed
    }
}
