using System;
using System.Collections.Generic;
using System.Management;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The Reporting Services instances of this server and their configuration, as their WMI
    /// providers report them (MSReportServer_ConfigurationSetting). Without Reporting Services (or
    /// without WMI) there are no instances, and Msg2005/Msg2008 say why.
    /// </summary>
    public class ReportingSvc
    {
        private const string ConfigurationQuery = "SELECT * FROM MSReportServer_ConfigurationSetting";

        private readonly Dictionary<string, Dictionary<string, string>> _instances = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public ReportingSvc()
        {
            Msg2005 = ReadInstances(SSRS_WMI_Version.TwoThousandFive, "9.0.0.0");

            // 2008 and later: root\...\ReportServer\<RS_instance>\<v10, v11 ...>\Admin.
            try
            {
                var messages = new List<string>();
                foreach (string instanceNamespace in ChildNamespaces(SSRS_WMI_Version.TwoThousandEight))
                {
                    foreach (string versionNamespace in ChildNamespaces(instanceNamespace))
                    {
                        string name = versionNamespace.Substring(versionNamespace.LastIndexOf('\\') + 1);
                        if (name.Equals("v9", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        int major;
                        string version = Int32.TryParse(name.TrimStart('v', 'V'), out major) ? major + ".0.0.0" : String.Empty;
                        string message = ReadInstances(versionNamespace + @"\Admin", version);
                        if (!String.IsNullOrEmpty(message))
                        {
                            messages.Add(message);
                        }
                    }
                }
                Msg2008 = String.Join("; ", messages.ToArray());
            }
            catch (Exception ex)
            {
                Msg2008 = ex.Message;
            }
        }

        /// <summary>
        /// Instance name to its configuration properties (VirtualDirectory, PathName, ServiceName,
        /// WebSite, SecureConnectionLevel, IsSharePointIntegrated, Version ...).
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> Instances
        {
            get { return _instances; }
        }

        /// <summary>
        /// Why the 2005 provider gave nothing; empty when it was read.
        /// </summary>
        public string Msg2005 { get; private set; }

        /// <summary>
        /// Why the 2008 and later providers gave nothing; empty when they were read.
        /// </summary>
        public string Msg2008 { get; private set; }

        /// <summary>
        /// The WMI namespace of that Reporting Services version is there.
        /// </summary>
        public static bool WMIIsInstalled(string wmiNamespace)
        {
            try
            {
                var scope = new ManagementScope(wmiNamespace);
                scope.Connect();
                return scope.IsConnected;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Reporting Services WMI namespace {0} not available: {1}", wmiNamespace, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The property of the instance, empty when the instance or property is not known.
        /// </summary>
        public string GetInstanceProperty(string instanceName, string propertyName)
        {
            Dictionary<string, string> properties;
            string value;
            if (instanceName != null && _instances.TryGetValue(instanceName, out properties) && properties.TryGetValue(propertyName, out value))
            {
                return value ?? String.Empty;
            }
            return String.Empty;
        }

        /// <summary>
        /// Adds the instances configured in the namespace; returns the error text, or empty.
        /// </summary>
        private string ReadInstances(string wmiNamespace, string version)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(new ManagementScope(wmiNamespace), new ObjectQuery(ConfigurationQuery)))
                {
                    foreach (ManagementBaseObject setting in searcher.Get())
                    {
                        var properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (PropertyData property in setting.Properties)
                        {
                            properties[property.Name] = property.Value == null ? String.Empty : property.Value.ToString();
                        }
                        if (!properties.ContainsKey("Version") || String.IsNullOrEmpty(properties["Version"]))
                        {
                            properties["Version"] = version;
                        }
                        string name = properties.ContainsKey("InstanceName") ? properties["InstanceName"] : wmiNamespace;
                        _instances[name] = properties;
                    }
                }
                return String.Empty;
            }
            catch (Exception ex)
            {
                return wmiNamespace + ": " + ex.Message;
            }
        }

        private static IEnumerable<string> ChildNamespaces(string wmiNamespace)
        {
            var children = new List<string>();
            using (var searcher = new ManagementObjectSearcher(new ManagementScope(wmiNamespace), new ObjectQuery("SELECT * FROM __NAMESPACE")))
            {
                foreach (ManagementBaseObject child in searcher.Get())
                {
                    children.Add(wmiNamespace + @"\" + child["Name"]);
                }
            }
            return children;
        }
    }
}
