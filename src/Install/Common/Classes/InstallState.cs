namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Deployment state of the app in a SharePoint web application. The names are written as text
    /// into the [SP_WEBAPPS] variable ("InstallState|Will_Install") and selected back by name, so
    /// they must not be renamed. This is not the package list of
    /// SourceCode.SetupManager.UI.Panels.Simple.InstallState, which only shares the name.
    /// </summary>
    public enum InstallState
    {
        Not_Installed,
        Will_Install,
        Installed,
        Will_Remove
    }
}
