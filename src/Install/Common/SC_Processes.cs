using System;
using System.Collections.Generic;
using System.Xml;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// A process of the product (Product.Config, &lt;process name="..." description="..."
    /// displayname="..." components="SERVER;WEB"/&gt;) that has to be closed before the components
    /// it belongs to are changed. The process rows of the actions panel (ProcessRow) show these.
    /// </summary>
    public class SC_Processes
    {
        private readonly List<string> _componentType;

        public SC_Processes(XmlNode processNode)
        {
            ProcessName = SC_Services.Attribute(processNode, "name", "processname");
            ProcessDescription = SC_Services.Attribute(processNode, "description");
            DisplayName = SC_Services.Attribute(processNode, "displayname", "display");
            if (DisplayName.Length == 0)
            {
                DisplayName = ProcessName;
            }
            _componentType = SC_Services.ComponentTypes(processNode);
        }

        /// <summary>The process name without ".exe", as Process.GetProcessesByName takes it.</summary>
        public string ProcessName { get; private set; }

        /// <summary>
        /// The file description that tells the product's process from another of the same name
        /// (mmc, for one); empty when the name is enough.
        /// </summary>
        public string ProcessDescription { get; private set; }

        public string DisplayName { get; private set; }

        public List<string> ComponentType
        {
            get { return _componentType; }
        }

        /// <summary>The process belongs to the component type and is running now.</summary>
        public bool StopForComponent(string componentType)
        {
            if (!SC_Services.ContainsType(_componentType, componentType))
            {
                return false;
            }
            return string.IsNullOrEmpty(ProcessDescription)
                ? Processes.IsProcessRunning(ProcessName)
                : Processes.IsProcessRunning(ProcessName, ProcessDescription);
        }
    }
}
