namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// What a run does to a package component. The actions of the component compare it with
    /// their RunCondition.
    /// </summary>
    public enum ComponentAction
    {
        None,
        Install,
        Upgrade,
        Repair,
        Uninstall
    }
}
