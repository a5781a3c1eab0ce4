using SourceCode.Install.Common.Classes;

namespace SourceCode.SharePoint2013.Common
{
    /// <summary>
    /// A SharePoint web application that can take the app: one with an app catalog site.
    /// </summary>
    public class CompatibleWebApplication
    {
        public CompatibleWebApplication(string webApplicationName, string webApplicationUrl, string appCatalogSiteUrl, bool hasAppCatalogAccess, InstallState installState)
        {
            WebApplicationName = webApplicationName;
            WebApplicationUrl = webApplicationUrl;
            AppCatalogSiteUrl = appCatalogSiteUrl;
            HasAppCatalogAccess = hasAppCatalogAccess;
            K2AppInstallState = installState;
        }

        public string WebApplicationName { get; private set; }

        public string WebApplicationUrl { get; private set; }

        public string AppCatalogSiteUrl { get; private set; }

        /// <summary>
        /// The account running setup may add apps to the catalog.
        /// </summary>
        public bool HasAppCatalogAccess { get; private set; }

        /// <summary>
        /// Whether the app is installed in the web application's catalog site.
        /// </summary>
        public InstallState K2AppInstallState { get; private set; }
    }
}
