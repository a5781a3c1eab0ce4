using System;
using System.IO;
using System.Xml;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Moves the claims settings of a forms site's web.config from the Windows Identity Foundation
    /// 3.5 sections (microsoft.identityModel, Microsoft.IdentityModel types) to the ones built into
    /// .NET 4.5 (system.identityModel and system.identityModel.services). The upgraded sites are
    /// built against the latter, and the MSI keeps the customer's web.config.
    /// </summary>
    public static class ConvertClaimsConfig
    {
        private const string OldSection = "microsoft.identityModel";
        private const string IdentitySection = "system.identityModel";
        private const string ServicesSection = "system.identityModel.services";
        private const string IdentitySectionType = "System.IdentityModel.Configuration.SystemIdentityModelSection, System.IdentityModel, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B77A5C561934E089";
        private const string ServicesSectionType = "System.IdentityModel.Services.Configuration.SystemIdentityModelServicesSection, System.IdentityModel.Services, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B77A5C561934E089";
        private const string ModuleAssembly = "System.IdentityModel.Services, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B77A5C561934E089";

        /// <summary>
        /// Converts the file in place. True when it was converted or had nothing to convert; false
        /// (traced) when it could not be read or written. The issuers themselves are kept in the
        /// host server database (connectionString) and stay there: the web.config only names the
        /// registry that reads them, and that name moves with the rest of the section.
        /// </summary>
        public static bool ConvertWebConfigClaims(string webConfig, string connectionString)
        {
            SC_Trace.WriteIndent("Start claims conversion: {0}", webConfig);
            try
            {
                if (!File.Exists(webConfig))
                {
                    SC_Trace.WriteUnindent("End claims conversion, file not found");
                    return false;
                }

                XmlDocument document = new XmlDocument();
                document.PreserveWhitespace = true;
                document.Load(webConfig);
                XmlElement root = document.DocumentElement;

                XmlElement old = root.SelectSingleNode(OldSection) as XmlElement;
                if (old == null)
                {
                    SC_Trace.WriteUnindent("End claims conversion, nothing to convert");
                    return true;
                }

                ConvertSections(document, root);
                ConvertSettings(document, root, old);
                ConvertModules(root);

                document.Save(webConfig);
                SC_Trace.WriteUnindent("End claims conversion, converted");
                return true;
            }
            catch (Exception ex)
            {
                SC_Trace.WriteError("Claims conversion of {0} failed: {1}", webConfig, ex.ToString());
                SC_Trace.WriteUnindent("End claims conversion, failed");
                return false;
            }
        }

        /// <summary>
        /// Replaces the declaration of the old section by those of the two new ones.
        /// </summary>
        private static void ConvertSections(XmlDocument document, XmlElement root)
        {
            XmlElement sections = root.SelectSingleNode("configSections") as XmlElement;
            if (sections == null)
            {
                sections = document.CreateElement("configSections");
                // configSections must be the first element of the configuration.
                root.PrependChild(sections);
            }
            XmlNode oldDeclaration = sections.SelectSingleNode("section[@name='" + OldSection + "']");
            if (oldDeclaration != null)
            {
                sections.RemoveChild(oldDeclaration);
            }
            AddSection(document, sections, IdentitySection, IdentitySectionType);
            AddSection(document, sections, ServicesSection, ServicesSectionType);
        }

        private static void AddSection(XmlDocument document, XmlElement sections, string name, string type)
        {
            if (sections.SelectSingleNode("section[@name='" + name + "']") != null)
            {
                return;
            }
            XmlElement section = document.CreateElement("section");
            section.SetAttribute("name", name);
            section.SetAttribute("type", type);
            sections.AppendChild(section);
        }

        /// <summary>
        /// microsoft.identityModel/service becomes system.identityModel/identityConfiguration; its
        /// federatedAuthentication element becomes
        /// system.identityModel.services/federationConfiguration. The Microsoft.IdentityModel type
        /// names in them are renamed to their System.IdentityModel equivalents.
        /// </summary>
        private static void ConvertSettings(XmlDocument document, XmlElement root, XmlElement old)
        {
            XmlElement identity = document.CreateElement(IdentitySection);
            XmlElement services = document.CreateElement(ServicesSection);

            foreach (XmlNode child in old.SelectNodes("service"))
            {
                XmlElement service = (XmlElement)child;
                XmlElement configuration = document.CreateElement("identityConfiguration");
                if (service.HasAttribute("name"))
                {
                    configuration.SetAttribute("name", service.GetAttribute("name"));
                }

                XmlNode federated = service.SelectSingleNode("federatedAuthentication");
                if (federated != null)
                {
                    service.RemoveChild(federated);
                    XmlElement federation = document.CreateElement("federationConfiguration");
                    if (service.HasAttribute("name"))
                    {
                        federation.SetAttribute("name", service.GetAttribute("name"));
                        federation.SetAttribute("identityConfigurationName", service.GetAttribute("name"));
                    }
                    MoveChildren(federated, federation);
                    services.AppendChild(federation);
                }
                MoveChildren(service, configuration);
                identity.AppendChild(configuration);
            }

            RenameTypes(identity);
            RenameTypes(services);
            root.ReplaceChild(identity, old);
            root.InsertAfter(services, identity);
        }

        private static void MoveChildren(XmlNode from, XmlNode to)
        {
            while (from.FirstChild != null)
            {
                to.AppendChild(from.FirstChild);
            }
        }

        private static void RenameTypes(XmlNode node)
        {
            foreach (XmlAttribute attribute in node.SelectNodes(".//@type"))
            {
                attribute.Value = attribute.Value
                    .Replace("Microsoft.IdentityModel.Web", "System.IdentityModel.Services")
                    .Replace("Microsoft.IdentityModel", "System.IdentityModel");
            }
        }

        /// <summary>
        /// The authentication modules of both pipelines move to System.IdentityModel.Services.
        /// </summary>
        private static void ConvertModules(XmlElement root)
        {
            foreach (string path in new[] { "system.webServer/modules/add", "system.web/httpModules/add" })
            {
                foreach (XmlElement module in root.SelectNodes(path))
                {
                    string type = module.GetAttribute("type");
                    if (!type.StartsWith("Microsoft.IdentityModel.Web.", StringComparison.Ordinal))
                    {
                        continue;
                    }
                    string className = type.Split(',')[0].Substring("Microsoft.IdentityModel.Web.".Length).Trim();
                    module.SetAttribute("type", "System.IdentityModel.Services." + className + ", " + ModuleAssembly);
                }
            }
        }
    }
}
