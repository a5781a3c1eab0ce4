// Stand-in for Microsoft.Web.Administration (IIS 7+ management API): Site and SiteCollection, kept by
// ServerManager in its XML store. Start/Stop only record the state; nothing serves the site.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// Sites here are records in ServerManager's XML store. Start and Stop only change State, which
    /// CommitChanges saves, where IIS would start or stop serving the site.
    /// </summary>
    public enum ObjectState
    {
        Starting = 0,
        Started = 1,
        Stopping = 2,
        Stopped = 3,
        Unknown = 4
    }

    public sealed class Site
    {
        internal Site(string name, long id)
        {
            Name = name;
            Id = id;
            Bindings = new BindingCollection();
            Applications = new ApplicationCollection();
            State = ObjectState.Started;
        }

        public long Id { get; set; }

        public string Name { get; set; }

        public BindingCollection Bindings { get; private set; }

        public ApplicationCollection Applications { get; private set; }

        public ObjectState State { get; internal set; }

        public ObjectState Start()
        {
            State = ObjectState.Started;
            return State;
        }

        public ObjectState Stop()
        {
            State = ObjectState.Stopped;
            return State;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public sealed class SiteCollection : ConfigurationElementCollectionBase<Site>
    {
        /// <summary>
        /// Null when no site has the name (names compare without case, as IIS does).
        /// </summary>
        public Site this[string name]
        {
            get { return Elements.FirstOrDefault(s => String.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public Site Add(string name, string physicalPath, int port)
        {
            return Add(name, "http", "*:" + port + ":", physicalPath);
        }

        public Site Add(string name, string bindingProtocol, string bindingInformation, string physicalPath)
        {
            if (this[name] != null)
            {
                throw new ArgumentException("Cannot add duplicate collection entry of type 'site' with unique key attribute 'name' set to '" + name + "'");
            }

            var site = new Site(name, Elements.Count == 0 ? 1 : Elements.Max(s => s.Id) + 1);
            site.Bindings.Add(bindingInformation, bindingProtocol);
            site.Applications.Add("/", physicalPath);
            Elements.Add(site);
            return site;
        }

        internal void Attach(Site site)
        {
            Elements.Add(site);
        }
    }
}
