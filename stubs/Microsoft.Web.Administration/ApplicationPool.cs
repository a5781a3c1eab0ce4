// Stand-in for Microsoft.Web.Administration (IIS 7+ management API): application pools, their
// pipeline mode, runtime version and process identity, kept by ServerManager in its XML store.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// Application pools here are records in ServerManager's XML store, and no worker process runs
    /// for them, so their state is only a stored value.
    /// </summary>
    public enum ManagedPipelineMode
    {
        Integrated = 0,
        Classic = 1
    }

    public enum ProcessModelIdentityType
    {
        LocalSystem = 0,
        LocalService = 1,
        NetworkService = 2,
        SpecificUser = 3,
        ApplicationPoolIdentity = 4
    }

    public sealed class ApplicationPoolProcessModel
    {
        internal ApplicationPoolProcessModel()
        {
            IdentityType = ProcessModelIdentityType.ApplicationPoolIdentity;
            UserName = String.Empty;
            Password = String.Empty;
        }

        public ProcessModelIdentityType IdentityType { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }

    public sealed class ApplicationPool
    {
        internal ApplicationPool(string name)
        {
            Name = name;
            ManagedPipelineMode = ManagedPipelineMode.Integrated;
            ManagedRuntimeVersion = "v4.0";
            ProcessModel = new ApplicationPoolProcessModel();
            State = ObjectState.Started;
        }

        public string Name { get; set; }

        public ManagedPipelineMode ManagedPipelineMode { get; set; }

        public string ManagedRuntimeVersion { get; set; }

        public ApplicationPoolProcessModel ProcessModel { get; private set; }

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

        /// <summary>
        /// Only returns the current state, while the real Recycle restarts the pool's worker
        /// processes.
        /// </summary>
        public ObjectState Recycle()
        {
            return State;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public sealed class ApplicationPoolCollection : ConfigurationElementCollectionBase<ApplicationPool>
    {
        /// <summary>Null when no pool has the name (compared without case).</summary>
        public ApplicationPool this[string name]
        {
            get { return Elements.FirstOrDefault(p => String.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public ApplicationPool Add(string name)
        {
            if (this[name] != null)
            {
                throw new ArgumentException("Cannot add duplicate collection entry of type 'add' with unique key attribute 'name' set to '" + name + "'");
            }

            var pool = new ApplicationPool(name);
            Elements.Add(pool);
            return pool;
        }
    }
}
