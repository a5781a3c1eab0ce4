namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The web site panels whose bindings Website.GetVariableBundle maps to installer variables.
    /// </summary>
    public enum SitePanels
    {
        Workspace,
        Designer,
        Runtime
    }
}
