using System;
using System.IO;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Package.Actions
{
    /// <summary>
    /// Lays one file of the package down: copies it from the package data onto each target's
    /// path. On removal (RunCondition.Uninstall) it deletes the target's file instead.
    /// </summary>
    public class InstallFile : InstallAction
    {
        /// <summary>
        /// File name of the file, as the package lists it (for example "Designer.bin").
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Path of the file inside the package data, relative to the data folder.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Folder the package data was loaded into (InstallPackage.LoadData).
        /// </summary>
        public string DataFolder { get; set; }

        protected override bool ExecuteTarget(ITarget target, string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                SC_Trace.WriteWarning("No destination for file {0}", Name);
                return false;
            }

            if (CurrentAction == ComponentAction.Uninstall)
            {
                if (File.Exists(value))
                {
                    File.Delete(value);
                }
                return !File.Exists(value);
            }

            if (String.IsNullOrEmpty(DataFolder))
            {
                SC_Trace.WriteWarning("Package data for {0} is not loaded", Name);
                return false;
            }

            string source = Path.Combine(DataFolder, String.IsNullOrEmpty(Source) ? Name : Source);
            if (!File.Exists(source))
            {
                SC_Trace.WriteWarning("Package file not found: {0}", source);
                return false;
            }

            string folder = Path.GetDirectoryName(value);
            if (!String.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.Copy(source, value, true);
            SC_Trace.Write("Copied {0} to {1}", Name, value);
            return true;
        }
    }
}
