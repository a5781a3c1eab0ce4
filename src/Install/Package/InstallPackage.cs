using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.Package.Components;

namespace SourceCode.Install.Package
{
    /// <summary>
    /// An install package (.kifx): a zip archive holding the manifest (package.xml, read by
    /// PackageFactory) and the files its components lay down, under "data/". The manifest is read
    /// when the package is loaded; the files only when LoadData is called, because most packages
    /// found are never applied.
    /// </summary>
    public class InstallPackage
    {
        public const string ManifestEntry = "package.xml";
        public const string DataEntryPrefix = "data/";

        private readonly List<Component> _components = new List<Component>();
        private readonly VariableCollection _variables = new VariableCollection();

        public InstallPackage(string fileName, string name, string product, string version)
        {
            FileName = fileName;
            Name = name;
            Product = product;
            Version = version;
        }

        #region Properties

        /// <summary>
        /// Path of the .kifx file.
        /// </summary>
        public string FileName { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Product id of the package ("pearl", "forms", "sp2013", "controlpack").
        /// </summary>
        public string Product { get; private set; }

        public string Version { get; private set; }

        public List<Component> Components
        {
            get { return _components; }
        }

        public VariableCollection Variables
        {
            get { return _variables; }
        }

        public bool DataLoaded { get; private set; }

        /// <summary>
        /// Folder the package files were extracted into by LoadData.
        /// </summary>
        public string DataFolder { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Extracts the package files into a folder of its own under the temp folder. With
        /// overwrite, files left there by an earlier run are replaced; without it they are kept.
        /// </summary>
        public void LoadData(bool overwrite)
        {
            string folder = Path.Combine(Path.GetTempPath(), "SetupPackages", Path.GetFileNameWithoutExtension(FileName));
            Directory.CreateDirectory(folder);
            string root = Path.GetFullPath(folder);

            using (ZipArchive archive = ZipFile.OpenRead(FileName))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    if (!entry.FullName.StartsWith(DataEntryPrefix, StringComparison.OrdinalIgnoreCase) || String.IsNullOrEmpty(entry.Name))
                    {
                        continue;
                    }
                    string relative = entry.FullName.Substring(DataEntryPrefix.Length).Replace('/', Path.DirectorySeparatorChar);
                    string destination = Path.GetFullPath(Path.Combine(root, relative));
                    // An entry whose name climbs out of the data folder is refused rather than
                    // written somewhere else on the machine.
                    if (!destination.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException(String.Format("Package entry outside its data folder: {0}", entry.FullName));
                    }
                    if (File.Exists(destination) && !overwrite)
                    {
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                    entry.ExtractToFile(destination, true);
                }
            }

            DataFolder = root;
            DataLoaded = true;
            SC_Trace.Write("Package data of {0} loaded into {1}", Name, root);
        }

        /// <summary>
        /// Takes the given values into the package variables and hands them to every action of
        /// every component.
        /// </summary>
        public void UpdateVariables(VariableCollection variables)
        {
            if (variables == null)
            {
                return;
            }
            foreach (var variable in variables)
            {
                _variables.Update(variable.Name, variable.Value);
            }
            foreach (Component component in _components)
            {
                foreach (ITarget target in component.Targets)
                {
                    if (target.Action != null)
                    {
                        target.Action.UpdateVariables(_variables);
                    }
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
