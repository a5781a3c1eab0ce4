namespace SourceCode.Install.Package.Actions
{
    /// <summary>
    /// When an action runs, compared with what is being done to its component
    /// (see InstallAction.ShouldRun).
    /// </summary>
    public enum RunCondition
    {
        /// <summary>Runs whatever is done to the component.</summary>
        Always,
        /// <summary>Runs when the component is laid down: install, upgrade and repair.</summary>
        Install,
        /// <summary>Runs only when an existing component is upgraded.</summary>
        Upgrade,
        /// <summary>Runs only when the component is removed.</summary>
        Uninstall,
        /// <summary>Kept in the package but never run.</summary>
        Never
    }
}
