using System;
using System.Collections.Generic;
using System.Xml;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The XML configuration files a component changes, and the changes, as the
    /// &lt;current&gt;&lt;configs&gt;&lt;file name="..." msiForceOverwrite="..." duplicate64="..."&gt;
    /// entries of the component in the product file list them (Config.SetConfigFiles2 reads the
    /// same entries).
    /// </summary>
    public class ComponentConfigFiles
    {
        private readonly Dictionary<string, ConfigUpdateSettings> _configFiles = new Dictionary<string, ConfigUpdateSettings>();

        /// <summary>
        /// The files of the component of that name in the product file loaded last; none when no
        /// product file is loaded or the component lists none.
        /// </summary>
        public ComponentConfigFiles(string componentName)
        {
            SC_Product product = SC_Product.Loaded;
            if (product == null)
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(product.FileName);
            foreach (XmlNode component in doc.DocumentElement.SelectNodes("product/components/component"))
            {
                if (!ProductConfig.Attr(component, "name", string.Empty).Equals(componentName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                foreach (XmlNode fileNode in component.SelectNodes("current/configs/file"))
                {
                    string file = ProductConfig.Attr(fileNode, "name", string.Empty);
                    bool force;
                    bool duplicate64;
                    bool.TryParse(ProductConfig.Attr(fileNode, "msiForceOverwrite", "false"), out force);
                    bool.TryParse(ProductConfig.Attr(fileNode, "duplicate64", "false"), out duplicate64);
                    ConfigUpdateSettings settings = new ConfigUpdateSettings(file, duplicate64, force);
                    foreach (XmlNode entryNode in fileNode.ChildNodes)
                    {
                        if (entryNode.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        ConfigUpdateEntry entry = new ConfigUpdateEntry();
                        entry.XPath = ProductConfig.Attr(entryNode, "node", null);
                        entry.Attribute = ProductConfig.Attr(entryNode, "att", null);
                        entry.AttributeValue = ProductConfig.Attr(entryNode, "attval", null);
                        entry.NewAttribute = ProductConfig.Attr(entryNode, "newatt", null);
                        entry.NodeValue = ProductConfig.Attr(entryNode, "nodeval", null);
                        entry.SetNodeActions(ProductConfig.Attr(entryNode, "actions", null));
                        entry.Condition = ProductConfig.Attr(entryNode, "condition", null);
                        bool flag;
                        bool.TryParse(ProductConfig.Attr(entryNode, "create", "false"), out flag);
                        entry.Create = flag;
                        bool.TryParse(ProductConfig.Attr(entryNode, "ignoreIfExists", "false"), out flag);
                        entry.IgnoreIfExists = flag;
                        settings.ConfigEntries.Add(entry);
                    }
                    _configFiles[file] = settings;
                }
            }
        }

        /// <summary>Settings by file (the path as the product file writes it, with its variables).</summary>
        public Dictionary<string, ConfigUpdateSettings> ConfigFiles
        {
            get { return _configFiles; }
        }
    }
}
