using System;
using System.IO;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// File and folder operations of the setup. Installed files are often read-only (copied from
    /// media), so attributes are cleared before anything is overwritten or deleted, and every
    /// operation is traced.
    /// </summary>
    public static class IO
    {
        /// <summary>
        /// Added to a file's name to make the name of its backup copy beside it.
        /// </summary>
        public static string BackupFileAppend
        {
            get { return ".Bak"; }
        }

        #region Files

        /// <summary>
        /// Copies a file, creating the target folder when missing. Without <paramref name="overwrite"/>
        /// an existing target makes the copy fail with an IOException, as File.Copy does.
        /// </summary>
        public static void CopyFile(string sourceFile, string destinationFile, bool overwrite)
        {
            SC_Trace.Write("Copy file {0} to {1}", sourceFile, destinationFile);

            string folder = Path.GetDirectoryName(destinationFile);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            if (overwrite && File.Exists(destinationFile))
            {
                File.SetAttributes(destinationFile, FileAttributes.Normal);
            }
            File.Copy(sourceFile, destinationFile, overwrite);
        }

        /// <summary>
        /// Deletes a file, read-only or not; a missing file is nothing to do. With
        /// <paramref name="throwOnError"/> false a file that can't be deleted (locked, no rights) is
        /// traced as a warning and left, so cleanup carries on with the next one.
        /// </summary>
        public static void DeleteFile(string file, bool throwOnError)
        {
            try
            {
                if (string.IsNullOrEmpty(file) || !File.Exists(file))
                {
                    return;
                }
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
                SC_Trace.Write("Deleted file: {0}", file);
            }
            catch (Exception ex)
            {
                if (throwOnError)
                {
                    throw;
                }
                SC_Trace.WriteWarning("Could not delete file {0}: {1}", file, ex.Message);
            }
        }

        /// <summary>
        /// True when another process holds the file open so that it can't be opened exclusively
        /// (a loaded assembly, an open log). A missing file is not locked.
        /// </summary>
        public static bool IsFileLocked(string file)
        {
            if (!File.Exists(file))
            {
                return false;
            }
            try
            {
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // Read-only files can't be opened for writing either; only a real lock counts.
                try
                {
                    using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        return false;
                    }
                }
                catch (IOException)
                {
                    return true;
                }
            }
        }

        #endregion

        #region Folders

        /// <summary>
        /// Copies a folder with all its files and subfolders into <paramref name="destinationFolder"/>,
        /// overwriting files already there and keeping the others.
        /// </summary>
        public static void CopyFolder(string sourceFolder, string destinationFolder)
        {
            SC_Trace.Write("Copy folder {0} to {1}", sourceFolder, destinationFolder);
            CopyFolderContent(new DirectoryInfo(sourceFolder), destinationFolder);
        }

        private static void CopyFolderContent(DirectoryInfo source, string destinationFolder)
        {
            Directory.CreateDirectory(destinationFolder);
            foreach (FileInfo file in source.GetFiles())
            {
                string target = Path.Combine(destinationFolder, file.Name);
                if (File.Exists(target))
                {
                    File.SetAttributes(target, FileAttributes.Normal);
                }
                file.CopyTo(target, true);
            }
            foreach (DirectoryInfo folder in source.GetDirectories())
            {
                CopyFolderContent(folder, Path.Combine(destinationFolder, folder.Name));
            }
        }

        /// <summary>
        /// Deletes a folder and everything in it, read-only files included; a missing folder is
        /// nothing to do. Anything that can't be removed (a file in use) is traced as a warning and
        /// left behind rather than stopping the caller.
        /// </summary>
        public static void DeleteFolder(string folder)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return;
            }
            try
            {
                ClearAttributes(new DirectoryInfo(folder));
                Directory.Delete(folder, true);
                SC_Trace.Write("Deleted folder: {0}", folder);
            }
            catch (Exception ex)
            {
                SC_Trace.WriteWarning("Could not delete folder {0}: {1}", folder, ex.Message);
            }
        }

        private static void ClearAttributes(DirectoryInfo folder)
        {
            foreach (FileInfo file in folder.GetFiles())
            {
                file.Attributes = FileAttributes.Normal;
            }
            foreach (DirectoryInfo child in folder.GetDirectories())
            {
                ClearAttributes(child);
                child.Attributes = FileAttributes.Directory;
            }
        }

        #endregion
    }
}
