// Stand-in for Microsoft.Web.Administration (IIS 7+ management API): applications of a site and their
// virtual directories, kept by ServerManager in its XML store.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// Applications and virtual directories exist only in memory and in the XML file ServerManager
    /// writes, and nothing here serves a request for them. IIS keeps them in its own configuration
    /// and serves their content.
    /// </summary>
    public sealed class Application
    {
        internal Application(string path)
        {
            Path = path;
            ApplicationPoolName = String.Empty;
            VirtualDirectories = new VirtualDirectoryCollection();
        }

        /// <summary>"/" for the site root, "/Name" for the others.</summary>
        public string Path { get; set; }

        public string ApplicationPoolName { get; set; }

        public VirtualDirectoryCollection VirtualDirectories { get; private set; }

        public override string ToString()
        {
            return Path;
        }
    }

    public sealed class ApplicationCollection : ConfigurationElementCollectionBase<Application>
    {
        /// <summary>Null when the site has no application at that path.</summary>
        public Application this[string path]
        {
            get { return Elements.FirstOrDefault(a => String.Equals(a.Path, path, StringComparison.OrdinalIgnoreCase)); }
        }

        public Application Add(string path, string physicalPath)
        {
            var application = new Application(path);
            application.VirtualDirectories.Add("/", physicalPath);
            Elements.Add(application);
            return application;
        }
    }

    public sealed class VirtualDirectory
    {
        internal VirtualDirectory(string path, string physicalPath)
        {
            Path = path;
            PhysicalPath = physicalPath;
        }

        public string Path { get; set; }

        public string PhysicalPath { get; set; }
    }

    public sealed class VirtualDirectoryCollection : ConfigurationElementCollectionBase<VirtualDirectory>
    {
        public VirtualDirectory this[string path]
        {
            get { return Elements.FirstOrDefault(d => String.Equals(d.Path, path, StringComparison.OrdinalIgnoreCase)); }
        }

        public VirtualDirectory Add(string path, string physicalPath)
        {
            var directory = new VirtualDirectory(path, physicalPath);
            Elements.Add(directory);
            return directory;
        }
    }
}
