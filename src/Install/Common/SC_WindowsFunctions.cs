using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Win32;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// A Windows function setup performs for the product (Product.Config), such as an IIS reset,
    /// with the component types that need it; and the checks of the Windows features that the
    /// panels and the start ask about.
    /// </summary>
    public class SC_WindowsFunctions
    {
        private string _windowsFunction = string.Empty;
        private string _displayName = string.Empty;
        private List<string> _componentType = new List<string>();
        private bool _done;

        public SC_WindowsFunctions()
        {
        }

        public SC_WindowsFunctions(string windowsFunction, string displayName, List<string> componentType)
        {
            this._windowsFunction = windowsFunction ?? string.Empty;
            this._displayName = string.IsNullOrEmpty(displayName) ? this._windowsFunction : displayName;
            this._componentType = componentType ?? new List<string>();
        }

        /// <summary>
        /// Reads &lt;Function name="iisReset" displayname="..." components="WEB;..."/&gt; (component
        /// types also as child elements, as for services).
        /// </summary>
        public SC_WindowsFunctions(XmlNode functionNode)
        {
            this._windowsFunction = SC_Services.Attribute(functionNode, "name", "function", "windowsfunction");
            this._displayName = SC_Services.Attribute(functionNode, "displayname", "display");
            if (this._displayName.Length == 0)
            {
                this._displayName = this._windowsFunction;
            }
            this._componentType = SC_Services.ComponentTypes(functionNode);
        }

        /// <summary>The function's name, as the action rows carry it (e.g. "iisReset").</summary>
        public string WindowsFunction
        {
            get { return this._windowsFunction; }
            set { this._windowsFunction = value; }
        }

        public string DisplayName
        {
            get { return this._displayName; }
            set { this._displayName = value; }
        }

        public List<string> ComponentType
        {
            get { return this._componentType; }
            set { this._componentType = value; }
        }

        /// <summary>Set once the function has been run in this session.</summary>
        public bool Done
        {
            get { return this._done; }
            set { this._done = value; }
        }

        /// <summary>The function still has to run for the component type.</summary>
        public bool StopForComponent(string componentType)
        {
            return !this._done && SC_Services.ContainsType(this._componentType, componentType);
        }

        #region Windows feature checks

        /// <summary>
        /// IIS 7 or later with its management console, as the IIS setup records it under
        /// HKLM\SOFTWARE\Microsoft\InetStp (MajorVersion and Components\ManagementConsole).
        /// </summary>
        public static bool IsIIS7ManagementToolsInstalled()
        {
            try
            {
                using (RegistryKey inetStp = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\InetStp"))
                {
                    if (inetStp == null)
                    {
                        return false;
                    }
                    if (Convert.ToInt32(inetStp.GetValue("MajorVersion", 0)) < 7)
                    {
                        return false;
                    }
                }
                using (RegistryKey components = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\InetStp\Components"))
                {
                    return components != null && Convert.ToInt32(components.GetValue("ManagementConsole", 0)) == 1;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read the IIS components: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Message Queuing: its setup records the installed parts under HKLM\SOFTWARE\Microsoft\MSMQ\Setup
        /// (msmq_Core / msmq_CoreInstalled), and the MSMQ service exists.
        /// </summary>
        public static bool isMSMQInstalled()
        {
            bool registered = false;
            using (RegistryKey setup = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MSMQ\Setup"))
            {
                if (setup != null)
                {
                    registered = Convert.ToInt32(setup.GetValue("msmq_Core", 0)) == 1
                        || Convert.ToInt32(setup.GetValue("msmq_CoreInstalled", 0)) == 1;
                }
            }
            return registered && Services.Exists(Environment.MachineName, "MSMQ");
        }

        #endregion
    }
}
