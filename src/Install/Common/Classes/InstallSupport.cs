namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Install-side counterpart of UninstallSupport. The install parts (Install.4.cs) import it by
    /// alias only and call nothing of it, so it has no members; the install steps themselves are
    /// in the Install class and the package engine (SourceCode.Install.Package).
    /// </summary>
    public static class InstallSupport
    {
    }
}
