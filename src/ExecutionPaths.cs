namespace SourceCode.SetupManager
{
    /// <summary>
    /// The route the wizard takes (ExecScenarioHandler.ExecutionPath). Unknown is the route
    /// until one is chosen, and the route of the help screen.
    /// </summary>
    public enum ExecutionPaths
    {
        Unknown = 0,
        Install,
        Upgrade,
        Patch,
        Modify,
        Repair,
        Remove,
        Configure,
        UpdateLicense
    }
}
