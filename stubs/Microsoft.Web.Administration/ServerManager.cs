// Stand-in for Microsoft.Web.Administration (the IIS 7+ management API, Microsoft.Web.Administration.dll),
// which is not there off Windows. It keeps sites, bindings, applications, application pools and the
// authentication sections in one XML file, applicationHost.xml, in the folder the environment variable
// SETUPMANAGER_IIS_FOLDER names (default: <local app data>/IISStandIn). Nothing serves HTTP for these
// sites: a request to a site's URL fails as it would against a stopped site.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// Loads sites, bindings, applications, pools and the locations element from one XML file when
    /// constructed, and CommitChanges writes them all back over that file. Between those two points
    /// the objects in Sites and ApplicationPools are the only copy. A change made through one
    /// ServerManager reaches another only after the first commits and the other is built afresh.
    /// </summary>
    public sealed class ServerManager : IDisposable
    {
        public const string FolderVariable = "SETUPMANAGER_IIS_FOLDER";

        private readonly string _file;
        private readonly XElement _locations;

        public ServerManager()
        {
            // The store is applicationHost.xml under StoreFolder, not the applicationHost.config
            // in the inetsrv configuration folder that the real class reads.
            _file = Path.Combine(StoreFolder, "applicationHost.xml");
            Sites = new SiteCollection();
            ApplicationPools = new ApplicationPoolCollection();
            _locations = new XElement("locations");

            if (!File.Exists(_file))
            {
                return;
            }

            XElement root = XDocument.Load(_file).Root;
            foreach (XElement xSite in root.Elements("sites").Elements("site"))
            {
                var site = new Site((string)xSite.Attribute("name"), (long)xSite.Attribute("id"));
                site.State = ParseEnum((string)xSite.Attribute("state"), ObjectState.Started);
                foreach (XElement xBinding in xSite.Elements("binding"))
                {
                    var binding = site.Bindings.Add((string)xBinding.Attribute("bindingInformation"), (string)xBinding.Attribute("protocol"));
                    string hash = (string)xBinding.Attribute("certificateHash");
                    if (!String.IsNullOrEmpty(hash))
                    {
                        binding.CertificateHash = HexToBytes(hash);
                        binding.CertificateStoreName = (string)xBinding.Attribute("certificateStoreName");
                    }
                }
                foreach (XElement xApp in xSite.Elements("application"))
                {
                    var app = site.Applications.Add((string)xApp.Attribute("path"), null);
                    app.ApplicationPoolName = (string)xApp.Attribute("applicationPool") ?? String.Empty;
                    app.VirtualDirectories.Clear();
                    foreach (XElement xDir in xApp.Elements("virtualDirectory"))
                    {
                        app.VirtualDirectories.Add((string)xDir.Attribute("path"), (string)xDir.Attribute("physicalPath"));
                    }
                }
                Sites.Attach(site);
            }

            foreach (XElement xPool in root.Elements("applicationPools").Elements("add"))
            {
                var pool = ApplicationPools.Add((string)xPool.Attribute("name"));
                pool.ManagedPipelineMode = ParseEnum((string)xPool.Attribute("managedPipelineMode"), ManagedPipelineMode.Integrated);
                pool.ManagedRuntimeVersion = (string)xPool.Attribute("managedRuntimeVersion") ?? String.Empty;
                pool.State = ParseEnum((string)xPool.Attribute("state"), ObjectState.Started);
                pool.ProcessModel.IdentityType = ParseEnum((string)xPool.Attribute("identityType"), ProcessModelIdentityType.ApplicationPoolIdentity);
                pool.ProcessModel.UserName = (string)xPool.Attribute("userName") ?? String.Empty;
                pool.ProcessModel.Password = (string)xPool.Attribute("password") ?? String.Empty;
            }

            XElement locations = root.Element("locations");
            if (locations != null)
            {
                _locations = new XElement(locations);
            }
        }

        /// <summary>
        /// The folder that holds applicationHost.xml; the environment variable wins so that a test or
        /// a second run can keep its own store.
        /// </summary>
        private static string StoreFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(FolderVariable);
                if (String.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IISStandIn");
                }
                return folder;
            }
        }

        public SiteCollection Sites { get; private set; }

        public ApplicationPoolCollection ApplicationPools { get; private set; }

        public Configuration GetApplicationHostConfiguration()
        {
            return new Configuration(_locations);
        }

        public void CommitChanges()
        {
            var root = new XElement("iis",
                new XElement("sites", Sites.Select(s => new XElement("site",
                    new XAttribute("name", s.Name),
                    new XAttribute("id", s.Id),
                    new XAttribute("state", s.State),
                    s.Bindings.Select(b => new XElement("binding",
                        new XAttribute("protocol", b.Protocol),
                        new XAttribute("bindingInformation", b.BindingInformation),
                        new XAttribute("certificateHash", BytesToHex(b.CertificateHash)),
                        new XAttribute("certificateStoreName", b.CertificateStoreName ?? String.Empty))),
                    s.Applications.Select(a => new XElement("application",
                        new XAttribute("path", a.Path),
                        new XAttribute("applicationPool", a.ApplicationPoolName ?? String.Empty),
                        a.VirtualDirectories.Select(v => new XElement("virtualDirectory",
                            new XAttribute("path", v.Path),
                            new XAttribute("physicalPath", v.PhysicalPath ?? String.Empty)))))))),
                new XElement("applicationPools", ApplicationPools.Select(p => new XElement("add",
                    new XAttribute("name", p.Name),
                    new XAttribute("managedPipelineMode", p.ManagedPipelineMode),
                    new XAttribute("managedRuntimeVersion", p.ManagedRuntimeVersion ?? String.Empty),
                    new XAttribute("state", p.State),
                    new XAttribute("identityType", p.ProcessModel.IdentityType),
                    new XAttribute("userName", p.ProcessModel.UserName ?? String.Empty),
                    new XAttribute("password", p.ProcessModel.Password ?? String.Empty)))),
                new XElement(_locations));

            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            new XDocument(root).Save(_file);
        }

        /// <summary>
        /// Releases nothing, as this class holds no open resources. The real class frees its native
        /// configuration objects here.
        /// </summary>
        public void Dispose()
        {
        }

        private static T ParseEnum<T>(string value, T fallback) where T : struct
        {
            T result;
            return Enum.TryParse(value, true, out result) ? result : fallback;
        }

        private static string BytesToHex(byte[] bytes)
        {
            return bytes == null ? String.Empty : String.Concat(bytes.Select(b => b.ToString("X2", CultureInfo.InvariantCulture)));
        }

        private static byte[] HexToBytes(string hex)
        {
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
    }
}
