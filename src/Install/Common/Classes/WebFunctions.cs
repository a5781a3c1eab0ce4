using System;
using System.Collections;
using System.DirectoryServices;
using System.Globalization;
using System.Linq;
using Microsoft.Web.Administration;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Site, virtual directory and application pool lookups for the web panels, the report service
    /// panel and uninstall. Sites are addressed by name or by their IIS id (the id is handed around
    /// as a string, as the metabase paths hold it). Every call opens its own ServerManager, so what
    /// another step committed is always seen.
    /// </summary>
    public class WebFunctions
    {
        private readonly bool _iis7;

        /// <summary>
        /// Detects the IIS management tools itself.
        /// </summary>
        public WebFunctions()
            : this(SC_WindowsFunctions.IsIIS7ManagementToolsInstalled())
        {
        }

        /// <summary>
        /// iis7: the IIS 7 management tools are installed. Without them the IIS 6 metabase path
        /// given to DeleteWebsite is used; every other lookup goes through the IIS 7 configuration
        /// API, which is the only one that knows the sites of IIS 7 and later.
        /// </summary>
        public WebFunctions(bool iis7)
        {
            _iis7 = iis7;
        }

        #region Sites

        /// <summary>
        /// Names of all sites, in IIS order.
        /// </summary>
        public ArrayList GetWebsites()
        {
            var sites = new ArrayList();
            using (var serverManager = new ServerManager())
            {
                foreach (Site site in serverManager.Sites)
                {
                    sites.Add(site.Name);
                }
            }
            SC_Trace.Write("Found {0} web sites", sites.Count);
            return sites;
        }

        /// <summary>
        /// Site names compare without case, as IIS compares them.
        /// </summary>
        public bool SiteNameExists(string siteName)
        {
            if (String.IsNullOrEmpty(siteName))
            {
                return false;
            }
            using (var serverManager = new ServerManager())
            {
                return serverManager.Sites[siteName.Trim()] != null;
            }
        }

        /// <summary>
        /// The site's id, or an empty string when there is no such site (Convert.ToInt32 of that
        /// throws, which the callers catch).
        /// </summary>
        public string GetSiteID(string siteName)
        {
            using (var serverManager = new ServerManager())
            {
                Site site = String.IsNullOrEmpty(siteName) ? null : serverManager.Sites[siteName.Trim()];
                return site == null ? String.Empty : site.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string GetSiteName(int siteId)
        {
            using (var serverManager = new ServerManager())
            {
                Site site = FindSite(serverManager, siteId);
                return site == null ? String.Empty : site.Name;
            }
        }

        /// <summary>
        /// Ids of all sites as strings, in IIS order.
        /// </summary>
        public ArrayList GetSiteIDList()
        {
            var ids = new ArrayList();
            using (var serverManager = new ServerManager())
            {
                foreach (Site site in serverManager.Sites)
                {
                    ids.Add(site.Id.ToString(CultureInfo.InvariantCulture));
                }
            }
            return ids;
        }

        /// <summary>
        /// The id of the site that has a binding answering the URL (scheme, port and host; a
        /// binding without host header answers any host), or "-1" when none does.
        /// </summary>
        public string GetSiteIDfromURL(string url)
        {
            Uri uri;
            if (String.IsNullOrEmpty(url) || !Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri))
            {
                return "-1";
            }

            using (var serverManager = new ServerManager())
            {
                foreach (Site site in serverManager.Sites)
                {
                    if (site.Bindings.Any(b => IIS7WebFunctions.BindingAnswers(b, uri)))
                    {
                        return site.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            return "-1";
        }

        /// <summary>
        /// The site's base URL from its first http binding, e.g. http://server:81. An empty string
        /// when the site or such a binding is missing.
        /// </summary>
        public string GetSiteURLfromID(string siteId)
        {
            return GetSiteURLfromID(siteId, false);
        }

        /// <summary>
        /// ssl: take the first https binding instead of the first http one.
        /// </summary>
        public string GetSiteURLfromID(string siteId, bool ssl)
        {
            int id;
            if (!Int32.TryParse(siteId, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
            {
                return String.Empty;
            }

            using (var serverManager = new ServerManager())
            {
                Site site = FindSite(serverManager, id);
                if (site == null)
                {
                    return String.Empty;
                }
                string protocol = ssl ? "https" : "http";
                Binding binding = site.Bindings.FirstOrDefault(b => String.Equals(b.Protocol, protocol, StringComparison.OrdinalIgnoreCase));
                return binding == null ? String.Empty : IIS7WebFunctions.GetBindingUrl(binding);
            }
        }

        /// <summary>
        /// Removes the site. Without the IIS 7 tools the site is removed from the IIS 6 metabase
        /// under metabasePath (IIS://server/w3svc).
        /// </summary>
        public void DeleteWebsite(int siteId, string metabasePath)
        {
            SC_Trace.Write("Delete web site {0}", siteId);
            if (!_iis7)
            {
                SC_Trace.Write("Delete through the metabase: {0}/{1}", metabasePath, siteId);
                using (var site = new DirectoryEntry(metabasePath + "/" + siteId.ToString(CultureInfo.InvariantCulture)))
                {
                    site.DeleteTree();
                }
                return;
            }

            using (var serverManager = new ServerManager())
            {
                Site site = FindSite(serverManager, siteId);
                if (site == null)
                {
                    throw new ArgumentException("No web site has the id " + siteId);
                }
                serverManager.Sites.Remove(site);
                serverManager.CommitChanges();
            }
        }

        /// <summary>
        /// Anonymous authentication of the site's root. The metabase entry is read only without the
        /// IIS 7 tools; with them the site's anonymousAuthentication section answers.
        /// </summary>
        public bool IsSiteAnonomousAuth(DirectoryEntry entry, string siteName)
        {
            if (!_iis7)
            {
                // AuthFlags bit 1 is MD_AUTH_ANONYMOUS.
                return (Convert.ToInt32(entry.Properties["AuthFlags"].Value, CultureInfo.InvariantCulture) & 1) == 1;
            }
            return IIS7WebFunctions.IsAuthenticationEnabled(siteName, String.Empty, "anonymousAuthentication");
        }

        #endregion

        #region Virtual directories

        public bool VirtualDirectoryExists(int siteId, string virtualDirectory)
        {
            using (var serverManager = new ServerManager())
            {
                Site site = FindSite(serverManager, siteId);
                return site != null && site.Applications[ApplicationPath(String.Empty, virtualDirectory)] != null;
            }
        }

        /// <summary>
        /// Physical folder of the virtual directory; empty when it is not there.
        /// </summary>
        public string GetPath(int siteId, string virtualDirectory)
        {
            using (var serverManager = new ServerManager())
            {
                Site site = FindSite(serverManager, siteId);
                Application application = site == null ? null : site.Applications[ApplicationPath(String.Empty, virtualDirectory)];
                if (application == null || application.VirtualDirectories["/"] == null)
                {
                    return String.Empty;
                }
                return application.VirtualDirectories["/"].PhysicalPath;
            }
        }

        /// <summary>
        /// Removes the application path/virtualDirectory of the site; an empty path means the site
        /// root. False when the site or the directory is not there.
        /// </summary>
        public bool DeleteVirtualDirectory(int siteId, string path, string virtualDirectory)
        {
            using (var serverManager = new ServerManager())
            {
                Site site = FindSite(serverManager, siteId);
                Application application = site == null ? null : site.Applications[ApplicationPath(path, virtualDirectory)];
                if (application == null || application.Path == "/")
                {
                    return false;
                }
                site.Applications.Remove(application);
                serverManager.CommitChanges();
                return true;
            }
        }

        #endregion

        #region Application pools

        public ArrayList GetAppPools()
        {
            var pools = new ArrayList();
            using (var serverManager = new ServerManager())
            {
                foreach (ApplicationPool pool in serverManager.ApplicationPools)
                {
                    pools.Add(pool.Name);
                }
            }
            return pools;
        }

        /// <summary>
        /// The pool of the site's application at virtualDirectory (empty: the site root).
        /// </summary>
        public string GetAppPoolId(int siteId, string virtualDirectory)
        {
            using (var serverManager = new ServerManager())
            {
                Site site = FindSite(serverManager, siteId);
                if (site == null)
                {
                    throw new ArgumentException("No web site has the id " + siteId);
                }
                Application application = site.Applications[ApplicationPath(String.Empty, virtualDirectory)];
                if (application == null)
                {
                    throw new ArgumentException("Web site " + site.Name + " has no application " + virtualDirectory);
                }
                return application.ApplicationPoolName;
            }
        }

        public ManagedPipelineMode GetPipeLineMode(string appPool)
        {
            return GetPool(appPool, p => p.ManagedPipelineMode);
        }

        /// <summary>
        /// The pool's CLR version, e.g. "v4.0"; empty for "No Managed Code".
        /// </summary>
        public string GetAppPoolNetFrameworkVersion(string appPool)
        {
            return GetPool(appPool, p => p.ManagedRuntimeVersion);
        }

        public bool IsAppPoolPipelineModeClassic(string appPool)
        {
            return GetPipeLineMode(appPool) == ManagedPipelineMode.Classic;
        }

        /// <summary>
        /// True when the pool runs as a built-in identity rather than a given account. The metabase
        /// pools entry is read only without the IIS 7 tools (AppPoolIdentityType 3 is a specific
        /// user there too).
        /// </summary>
        public bool IsAppPoolUserPredefined(string appPool, DirectoryEntry appPools)
        {
            if (!_iis7)
            {
                using (DirectoryEntry pool = appPools.Children.Find(appPool, "IIsApplicationPool"))
                {
                    return Convert.ToInt32(pool.Properties["AppPoolIdentityType"].Value, CultureInfo.InvariantCulture) != 3;
                }
            }
            return GetPool(appPool, p => p.ProcessModel.IdentityType) != ProcessModelIdentityType.SpecificUser;
        }

        #endregion

        #region Helpers

        private static T GetPool<T>(string appPool, Func<ApplicationPool, T> read)
        {
            using (var serverManager = new ServerManager())
            {
                ApplicationPool pool = serverManager.ApplicationPools[appPool];
                if (pool == null)
                {
                    throw new ArgumentException("No application pool is named " + appPool);
                }
                return read(pool);
            }
        }

        private static Site FindSite(ServerManager serverManager, long siteId)
        {
            return serverManager.Sites.FirstOrDefault(s => s.Id == siteId);
        }

        /// <summary>
        /// "/" + path + "/" + directory without doubled or trailing slashes; both empty give "/".
        /// </summary>
        private static string ApplicationPath(string path, string virtualDirectory)
        {
            string combined = ((path ?? String.Empty).Trim('/') + "/" + (virtualDirectory ?? String.Empty).Trim('/')).Trim('/');
            return "/" + combined;
        }

        #endregion
    }
}
