using System;
using System.Collections.Generic;
using System.Xml;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// A Windows service of the product (Product.Config), with the component types it belongs to
    /// and the state it is left in once setup is done.
    /// </summary>
    public class SC_Services
    {
        private string _serviceName = string.Empty;
        private string _displayName = string.Empty;
        private List<string> _componentType = new List<string>();
        private bool _runningState;
        private bool _ranOnce;

        public SC_Services()
        {
        }

        public SC_Services(string serviceName, string displayName, List<string> componentType, bool runningState)
        {
            this._serviceName = serviceName ?? string.Empty;
            this._displayName = string.IsNullOrEmpty(displayName) ? this._serviceName : displayName;
            this._componentType = componentType ?? new List<string>();
            this._runningState = runningState;
        }

        /// <summary>
        /// Reads a service entry: &lt;Service name="..." displayname="..." running="true"&gt; with the
        /// component types either in a "components" attribute (separated by ';' or ',') or as
        /// &lt;Component type="..."/&gt; (or &lt;ComponentType&gt;TYPE&lt;/ComponentType&gt;) children.
        /// </summary>
        public SC_Services(XmlNode serviceNode)
        {
            this._serviceName = Attribute(serviceNode, "name", "servicename");
            this._displayName = Attribute(serviceNode, "displayname", "display");
            if (this._displayName.Length == 0)
            {
                this._displayName = this._serviceName;
            }
            string running = Attribute(serviceNode, "running", "runningstate");
            this._runningState = running.Equals("true", StringComparison.OrdinalIgnoreCase) || running == "1";
            this._componentType = ComponentTypes(serviceNode);
        }

        public string ServiceName
        {
            get { return this._serviceName; }
            set { this._serviceName = value; }
        }

        public string DisplayName
        {
            get { return this._displayName; }
            set { this._displayName = value; }
        }

        /// <summary>The component types whose install or removal touches this service.</summary>
        public List<string> ComponentType
        {
            get { return this._componentType; }
            set { this._componentType = value; }
        }

        /// <summary>True when the service is to be running after setup, false when it is to be stopped.</summary>
        public bool RunningState
        {
            get { return this._runningState; }
            set { this._runningState = value; }
        }

        /// <summary>Set once setup has tried to start the service, so that a later check can tell "did not start" from "not tried".</summary>
        public bool RanOnce
        {
            get { return this._ranOnce; }
            set { this._ranOnce = value; }
        }

        /// <summary>
        /// The service has to be stopped before the component type is changed: it belongs to that
        /// component and it is running now (a service that can not be queried is not running).
        /// </summary>
        public bool StopForComponent(string componentType)
        {
            if (!ContainsType(this._componentType, componentType))
            {
                return false;
            }
            return Services.IsServiceRunning(Environment.MachineName, this._serviceName);
        }

        internal static bool ContainsType(List<string> types, string componentType)
        {
            foreach (string type in types)
            {
                if (type.Equals(componentType, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        internal static string Attribute(XmlNode node, params string[] names)
        {
            if (node == null || node.Attributes == null)
            {
                return string.Empty;
            }
            foreach (XmlAttribute attribute in node.Attributes)
            {
                foreach (string name in names)
                {
                    if (attribute.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return attribute.Value ?? string.Empty;
                    }
                }
            }
            return string.Empty;
        }

        internal static List<string> ComponentTypes(XmlNode node)
        {
            List<string> types = new List<string>();
            foreach (string type in Attribute(node, "components", "componenttype", "component").Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                types.Add(type.Trim());
            }
            if (node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    string type = Attribute(child, "type", "name");
                    if (type.Length == 0)
                    {
                        type = child.InnerText.Trim();
                    }
                    if (type.Length > 0 && !types.Contains(type))
                    {
                        types.Add(type);
                    }
                }
            }
            return types;
        }
    }
}
