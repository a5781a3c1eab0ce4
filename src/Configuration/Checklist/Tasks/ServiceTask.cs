using System;
using System.Xml;
using SourceCode.Configuration.Checklist.Model;
using SourceCode.Install.Common;

namespace SourceCode.Configuration.Checklist.Tasks
{
    /// <summary>
    /// Checks that a Windows service is running on this machine; the repair starts it.
    /// </summary>
    public class ServiceTask : Task
    {
        public ServiceTask(XmlElement element)
            : base(element)
        {
        }

        public override bool CanRepair
        {
            get { return true; }
        }

        private string ServiceName
        {
            get
            {
                // The host service is named after the product, so the task file gives only the
                // part after the product's name.
                string suffix = Attribute("productService");
                return suffix.Length > 0 ? Instances.SC_Product.Name + " " + suffix : Attribute("service");
            }
        }

        protected override void Check()
        {
            if (!Services.Exists(Environment.MachineName, ServiceName))
            {
                new CheckResult(this, TaskState.Failure, string.Format("The service {0} is not installed.", ServiceName), null);
            }
            else if (Services.IsServiceRunning(Environment.MachineName, ServiceName))
            {
                new CheckResult(this, TaskState.Success, string.Format("The service {0} is running.", ServiceName), null);
            }
            else
            {
                new CheckResult(this, TaskState.Failure, string.Format("The service {0} is not running.", ServiceName), null);
            }
        }

        protected override void Fix()
        {
            Services.StartService(Environment.MachineName, ServiceName, TimeSpan.FromSeconds(60));
        }
    }
}
