/*
 * Builds an InstallPackage from the package.xml entry of a zip archive, which is read whole while
 * the archive is open and then walked element by element. Package attributes go to the constructor
 * and Variable elements are gathered first. Each Action is created by reflection from its Type and
 * filled from its other attributes, and each Target is added to both its action and its component,
 * pointing back at the action. Variables are handed over only at the end, once every component and
 * its targets exist, because that is the only way they reach the actions.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Xml;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.Package.Actions;
using SourceCode.Install.Package.Components;
using SourceCode.Install.Package.Targets;

namespace SourceCode.Install.Package.Factories
{
    /// <summary>
    /// Reads an install package (.kifx) from its manifest:
    /// <code>
    /// &lt;Package Name="..." Product="pearl" Version="4.6.10"&gt;
    ///   &lt;Variables&gt;&lt;Variable Name="[INSTALLDIR]" Value="..."/&gt;&lt;/Variables&gt;
    ///   &lt;Component Name="..." DisplayName="..." Id="{product code}"&gt;
    ///     &lt;Action Type="InstallFile" Run="Install" Name="a.dll" Source="bin/a.dll"&gt;
    ///       &lt;Target Name="a.dll" Value="[INSTALLDIR]Bin\a.dll"/&gt;
    ///     &lt;/Action&gt;
    ///   &lt;/Component&gt;
    /// &lt;/Package&gt;
    /// </code>
    /// An action's Type names a class of SourceCode.Install.Package.Actions; its other attributes
    /// set the public properties of that class of the same name.
    /// </summary>
    public static class PackageFactory
    {
        /// <summary>
        /// Joined with the Type attribute to give the full type name, searched for in this assembly
        /// only, so Type="InstallFile" resolves to SourceCode.Install.Package.Actions.InstallFile.
        /// </summary>
        private const string ActionNamespace = "SourceCode.Install.Package.Actions";

        public static InstallPackage Load(string fileName)
        {
            XmlDocument manifest = new XmlDocument();
            using (ZipArchive archive = ZipFile.OpenRead(fileName))
            {
                ZipArchiveEntry entry = archive.GetEntry(InstallPackage.ManifestEntry);
                if (entry == null)
                {
                    throw new InvalidDataException(String.Format("{0} has no {1}", fileName, InstallPackage.ManifestEntry));
                }
                using (Stream stream = entry.Open())
                {
                    // Loaded completely while the entry stream is open, so the archive can be
                    // closed before the package is built; no data files are extracted here.
                    manifest.Load(stream);
                }
            }
            return Load(fileName, manifest);
        }

        /// <summary>
        /// Builds the package from a manifest already read.
        /// </summary>
        public static InstallPackage Load(string fileName, XmlDocument manifest)
        {
            XmlElement root = manifest.DocumentElement;
            if (root == null || root.Name != "Package")
            {
                throw new InvalidDataException(String.Format("{0} is not an install package manifest", fileName));
            }

            // Attribute tells a missing attribute from an empty one: with no Name the package is
            // named after its file, so setup.kifx gives "setup", but Name="" gives an empty name.
            InstallPackage package = new InstallPackage(fileName,
                Attribute(root, "Name", Path.GetFileNameWithoutExtension(fileName)),
                Attribute(root, "Product", String.Empty),
                Attribute(root, "Version", String.Empty));

            // Kept apart from the package until every component is built, because UpdateVariables
            // passes them to actions only through the component targets present at that moment.
            VariableCollection variables = new VariableCollection();
            foreach (XmlElement variable in root.SelectNodes("Variables/Variable"))
            {
                variables.Update(variable.GetAttribute("Name"), variable.GetAttribute("Value"));
            }

            foreach (XmlElement componentNode in root.SelectNodes("Component"))
            {
                Component component = new Component(package,
                    componentNode.GetAttribute("Name"),
                    componentNode.GetAttribute("DisplayName"),
                    componentNode.GetAttribute("Id"));

                foreach (XmlElement actionNode in componentNode.SelectNodes("Action"))
                {
                    IInstallAction action = CreateAction(actionNode);
                    // An action is reachable from the package only through these targets; an
                    // Action element without Target children creates an action that no component
                    // holds.
                    foreach (XmlElement targetNode in actionNode.SelectNodes("Target"))
                    {
                        ITarget target = new DefaultTarget(targetNode.GetAttribute("Name"), targetNode.GetAttribute("Value"));
                        target.Action = action;
                        action.Targets.Add(target);
                        component.Targets.Add(target);
                    }
                }
                package.Components.Add(component);
            }

            package.UpdateVariables(variables);
            SC_Trace.Write("Loaded package {0} ({1} {2}), {3} components", package.Name, package.Product, package.Version, package.Components.Count);
            return package;
        }

        /// <summary>
        /// Looks Type up in this assembly, requires a concrete IInstallAction, creates it through
        /// its public parameterless constructor, then copies every other attribute onto the public
        /// writable property of the same name.
        /// </summary>
        private static IInstallAction CreateAction(XmlElement actionNode)
        {
            string typeName = actionNode.GetAttribute("Type");
            Type type = typeof(PackageFactory).Assembly.GetType(ActionNamespace + "." + typeName, false);
            if (type == null || type.IsAbstract || !typeof(IInstallAction).IsAssignableFrom(type))
            {
                throw new InvalidDataException(String.Format("Unknown package action: {0}", typeName));
            }

            IInstallAction action = (IInstallAction)Activator.CreateInstance(type);
            // Run defaults to Install when absent and is matched ignoring case, so "install"
            // equals "Install"; a value that is no RunCondition member makes Enum.Parse throw.
            action.Run = (RunCondition)Enum.Parse(typeof(RunCondition), Attribute(actionNode, "Run", RunCondition.Install.ToString()), true);

            foreach (XmlAttribute attribute in actionNode.Attributes)
            {
                if (attribute.Name == "Type" || attribute.Name == "Run")
                {
                    continue;
                }
                // Property names must match attribute names exactly, so Source="bin/a.dll" sets
                // Source; an attribute with no such public writable property fails the whole load.
                PropertyInfo property = type.GetProperty(attribute.Name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null || !property.CanWrite)
                {
                    throw new InvalidDataException(String.Format("Action {0} has no setting {1}", typeName, attribute.Name));
                }
                // Converted with the property type's TypeConverter under the invariant culture, so
                // numbers and booleans read the same on every machine; a string property gets the
                // text unchanged.
                object value = System.ComponentModel.TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(attribute.Value);
                property.SetValue(action, value, null);
            }
            return action;
        }

        private static string Attribute(XmlElement element, string name, string defaultValue)
        {
            return element.HasAttribute(name) ? element.GetAttribute(name) : defaultValue;
        }
    }
}
