// Stand-in for Microsoft.Web.Administration (IIS 7+ management API): applications of a site and their
// virtual directories, kept by ServerManager in its XML store.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Web.Administration
{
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

    public sealed class ApplicationCollection : IEnumerable<Application>
    {
        private readonly List<Application> _applications = new List<Application>();

        public int Count
        {
            get { return _applications.Count; }
        }

        public Application this[int index]
        {
            get { return _applications[index]; }
        }

        /// <summary>Null when the site has no application at that path.</summary>
        public Application this[string path]
        {
            get { return _applications.FirstOrDefault(a => String.Equals(a.Path, path, StringComparison.OrdinalIgnoreCase)); }
        }

        public Application Add(string path, string physicalPath)
        {
            var application = new Application(path);
            application.VirtualDirectories.Add("/", physicalPath);
            _applications.Add(application);
            return application;
        }

        public void Remove(Application element)
        {
            _applications.Remove(element);
        }

        public IEnumerator<Application> GetEnumerator()
        {
            return _applications.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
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

    public sealed class VirtualDirectoryCollection : IEnumerable<VirtualDirectory>
    {
        private readonly List<VirtualDirectory> _directories = new List<VirtualDirectory>();

        public int Count
        {
            get { return _directories.Count; }
        }

        public VirtualDirectory this[int index]
        {
            get { return _directories[index]; }
        }

        public VirtualDirectory this[string path]
        {
            get { return _directories.FirstOrDefault(d => String.Equals(d.Path, path, StringComparison.OrdinalIgnoreCase)); }
        }

        public VirtualDirectory Add(string path, string physicalPath)
        {
            var directory = new VirtualDirectory(path, physicalPath);
            _directories.Add(directory);
            return directory;
        }

        public void Clear()
        {
            _directories.Clear();
        }

        public IEnumerator<VirtualDirectory> GetEnumerator()
        {
            return _directories.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
