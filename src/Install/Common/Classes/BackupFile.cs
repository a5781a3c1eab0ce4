namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// A file of a component that is copied aside before the component's MSI runs
    /// (ConfigurationBackup), and maybe put back afterwards. The paths may hold [VARIABLE] tokens.
    /// </summary>
    public class BackupFile
    {
        public BackupFile(string sourceFile, string destinationFile, bool restore)
        {
            SourceFile = sourceFile;
            // Without a destination the file is restored where it was taken from.
            DestinationFile = string.IsNullOrEmpty(destinationFile) ? sourceFile : destinationFile;
            Restore = restore;
        }

        /// <summary>
        /// The file backed up; the copy is made beside it (IO.BackupFileAppend).
        /// </summary>
        public string SourceFile { get; private set; }

        /// <summary>
        /// Where the copy is put back.
        /// </summary>
        public string DestinationFile { get; private set; }

        /// <summary>
        /// False for a file that is only kept for reference and never put back.
        /// </summary>
        public bool Restore { get; private set; }
    }
}
