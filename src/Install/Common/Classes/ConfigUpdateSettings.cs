using System.Collections.Generic;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The changes to make to one configuration file (Configuration.Config lists them per
    /// component).
    /// </summary>
    public class ConfigUpdateSettings
    {
        public ConfigUpdateSettings(string fileName)
            : this(fileName, false, false)
        {
        }

        public ConfigUpdateSettings(string fileName, bool duplicate64, bool msiForceOverwrite)
        {
            FileName = fileName;
            Duplicate64 = duplicate64;
            MsiForceOverwrite = msiForceOverwrite;
            ConfigEntries = new List<ConfigUpdateEntry>();
        }

        /// <summary>
        /// Path of the file; may hold [VARIABLE] tokens.
        /// </summary>
        public string FileName { get; internal set; }

        /// <summary>
        /// The file has a 64-bit twin (Framework64) that gets the same changes.
        /// </summary>
        public bool Duplicate64 { get; private set; }

        /// <summary>
        /// The MSI overwrites the file on every install, so a modify run restores it from the
        /// backup taken before.
        /// </summary>
        public bool MsiForceOverwrite { get; private set; }

        public List<ConfigUpdateEntry> ConfigEntries { get; set; }
    }
}
