// Stand-in for Microsoft.Web.Administration (IIS 7+ management API): the applicationHost
// configuration sections read and written per location ("Site" or "Site/App"), such as
// system.webServer/security/authentication/windowsAuthentication. Values live in the ServerManager's
// XML store and are written by ServerManager.CommitChanges.
using System;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public sealed class Configuration
    {
        private readonly XElement _locations;

        internal Configuration(XElement locations)
        {
            _locations = locations;
        }

        public ConfigurationSection GetSection(string sectionPath, string locationPath)
        {
            XElement location = _locations.Elements("location").FirstOrDefault(l => String.Equals((string)l.Attribute("path"), locationPath, StringComparison.OrdinalIgnoreCase));
            if (location == null)
            {
                location = new XElement("location", new XAttribute("path", locationPath));
                _locations.Add(location);
            }

            XElement section = location.Elements("section").FirstOrDefault(s => (string)s.Attribute("name") == sectionPath);
            if (section == null)
            {
                // Any section name is created on first use, whereas the real GetSection throws for
                // a section that the schema does not declare.
                section = new XElement("section", new XAttribute("name", sectionPath));
                location.Add(section);
            }
            return new ConfigurationSection(section);
        }
    }

    public sealed class ConfigurationSection
    {
        private readonly XElement _section;

        internal ConfigurationSection(XElement section)
        {
            _section = section;
        }

        /// <summary>
        /// An attribute never set reads as null; "true"/"false" read back as bool.
        /// </summary>
        public object this[string attributeName]
        {
            get
            {
                var attribute = _section.Attribute(attributeName);
                if (attribute == null)
                {
                    // An attribute that was never set reads as null here, while the real section
                    // gives the schema's default value.
                    return null;
                }
                bool flag;
                if (Boolean.TryParse(attribute.Value, out flag))
                {
                    return flag;
                }
                return attribute.Value;
            }
            set
            {
                if (value is bool)
                {
                    value = (bool)value ? "true" : "false";
                }
                _section.SetAttributeValue(attributeName, value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
