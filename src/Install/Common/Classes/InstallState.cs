// Both install-state types are in this one file: file names that differ only in case
// (InstallState.cs, INSTALLSTATE.cs) collide on Windows file systems and in MSBuild items.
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

    /// <summary>
    /// Windows Installer feature/product install states (msi.h INSTALLSTATE values). They are
    /// int constants because MsiAccess.SetInstallLevel passes them on to Windows Installer as the
    /// int it takes.
    /// </summary>
    public static class INSTALLSTATE
    {
        public const int INSTALLSTATE_NOTUSED = -7;
        public const int INSTALLSTATE_BADCONFIG = -6;
        public const int INSTALLSTATE_INCOMPLETE = -5;
        public const int INSTALLSTATE_SOURCEABSENT = -4;
        public const int INSTALLSTATE_MOREDATA = -3;
        public const int INSTALLSTATE_INVALIDARG = -2;
        public const int INSTALLSTATE_UNKNOWN = -1;
        public const int INSTALLSTATE_BROKEN = 0;
        public const int INSTALLSTATE_ADVERTISED = 1;
        public const int INSTALLSTATE_ABSENT = 2;
        public const int INSTALLSTATE_LOCAL = 3;
        public const int INSTALLSTATE_SOURCE = 4;
        public const int INSTALLSTATE_DEFAULT = 5;
    }
}
