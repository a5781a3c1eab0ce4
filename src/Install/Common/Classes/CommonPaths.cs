using System;
using System.IO;
using Microsoft.Win32;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Well-known folders and files of this machine, read from the registry and the environment
    /// the way an installed product and Windows record them. Nothing here creates anything: a path
    /// that the machine doesn't have comes back empty (registry lookups) or as the place Windows
    /// would use (environment folders), and the caller checks it exists.
    /// </summary>
    public static class CommonPaths
    {
        #region Types

        /// <summary>
        /// The two framework lines whose machine.config files the setup edits.
        /// </summary>
        public enum DotNetVersion
        {
            Clr2,
            Clr4
        }

        #endregion

        #region Constants

        // Where the installed product records its components, one subkey each, with InstallDir.
        private const string ProductKey = @"SOFTWARE\SourceCode\BlackPearl";
        private const string ProductKeyWow64 = @"SOFTWARE\Wow6432Node\SourceCode\BlackPearl";
        private const string HostServerKeyName = "BlackPearl Host Server";

        private const string SharePointKey = @"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions";
        private const string VisualStudioKey = @"SOFTWARE\Microsoft\VisualStudio";

        #endregion

        #region Install folders

        /// <summary>
        /// The product's install folder from the registry, with a trailing backslash (the callers
        /// append names directly). The host server's entry is preferred; then any component's.
        /// Empty when the product is not installed.
        /// </summary>
        public static string GetInstallDir()
        {
            string dir = ReadComponentInstallDir(ProductKey);
            if (string.IsNullOrEmpty(dir))
            {
                dir = ReadComponentInstallDir(ProductKeyWow64);
            }
            if (string.IsNullOrEmpty(dir))
            {
                return string.Empty;
            }
            if (!dir.EndsWith("\\") && !dir.EndsWith("/"))
            {
                dir += "\\";
            }
            return dir;
        }

        /// <summary>
        /// "Host Server\Bin" under the given install folder.
        /// </summary>
        public static string GetHostServerBinDirectory(string installDir)
        {
            return Path.Combine(installDir ?? string.Empty, @"Host Server\Bin");
        }

        /// <summary>
        /// The host server's application config under the given install folder; empty when the
        /// file is not there (older or client-only installs).
        /// </summary>
        public static string GetHostServerConfig(string installDir)
        {
            string config = Path.Combine(GetHostServerBinDirectory(installDir), "K2HostServer.exe.config");
            return File.Exists(config) ? config : string.Empty;
        }

        /// <summary>
        /// The 32-bit Program Files folder: "ProgramFiles(x86)" on a 64-bit machine, "ProgramFiles"
        /// otherwise. No trailing backslash.
        /// </summary>
        public static string ProgramFilesx86()
        {
            string path = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            if (string.IsNullOrEmpty(path))
            {
                path = Environment.GetEnvironmentVariable("ProgramFiles");
            }
            if (string.IsNullOrEmpty(path))
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
            return (path ?? string.Empty).TrimEnd('\\');
        }

        #endregion

        #region Start menu and desktop

        /// <summary>
        /// The all-users Programs folder of the Start menu.
        /// </summary>
        public static string GetAllUsersProgramMenu()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms);
            if (string.IsNullOrEmpty(path))
            {
                path = Server2008StartMenuPath;
            }
            return path;
        }

        /// <summary>
        /// The Start menu's Programs folder the product's shortcuts live in: the all-users one when
        /// Windows reports it, otherwise empty (Install.4 then derives it from the user's own).
        /// </summary>
        public static string GetStartMenuProgramsDir()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms);
        }

        /// <summary>
        /// All users' Start menu Programs folder as Windows Server 2008 and later lay it out.
        /// </summary>
        public static string Server2008StartMenuPath
        {
            get
            {
                string allUsers = Environment.GetEnvironmentVariable("ALLUSERSPROFILE");
                if (string.IsNullOrEmpty(allUsers))
                {
                    allUsers = SystemDrive() + @"\ProgramData";
                }
                return Path.Combine(allUsers, @"Microsoft\Windows\Start Menu\Programs");
            }
        }

        /// <summary>
        /// All users' Start menu Programs folder as Windows Server 2003 laid it out; shortcuts of
        /// installs made there survive an in-place OS upgrade and are removed from here too.
        /// </summary>
        public static string Server2003StartMenuPath
        {
            get { return SystemDrive() + @"\Documents and Settings\All Users\Start Menu\Programs"; }
        }

        /// <summary>
        /// All users' desktop as Windows Server 2003 laid it out.
        /// </summary>
        public static string Server2003DesktopPath
        {
            get { return SystemDrive() + @"\Documents and Settings\All Users\Desktop"; }
        }

        #endregion

        #region Framework

        /// <summary>
        /// The machine.config of the given framework line, 32-bit (Framework) or 64-bit (Framework64).
        /// </summary>
        public static string GetFrameworkMachineConfig(DotNetVersion version, bool is64Bit)
        {
            string versionFolder = version == DotNetVersion.Clr4 ? "v4.0.30319" : "v2.0.50727";
            return Path.Combine(WindowsDir(),
                string.Format(@"Microsoft.NET\{0}\{1}\Config\machine.config", is64Bit ? "Framework64" : "Framework", versionFolder));
        }

        #endregion

        #region SharePoint

        /// <summary>
        /// stsadm.exe of the newest SharePoint version installed here, from its registered
        /// location. Empty when SharePoint is not installed, so starting it fails as it would on
        /// such a machine.
        /// </summary>
        public static string StsAdmExe()
        {
            foreach (string version in new string[] { "16.0", "15.0", "14.0", "12.0" })
            {
                string location = ReadLocalMachine(SharePointKey + "\\" + version, "Location");
                if (!string.IsNullOrEmpty(location))
                {
                    return Path.Combine(location, @"BIN\stsadm.exe");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Central administration URL the newest installed SharePoint version registered; empty
        /// when there is none.
        /// </summary>
        public static string GetSharePointCentralAdminUrl()
        {
            foreach (string version in new string[] { "16.0", "15.0", "14.0", "12.0" })
            {
                string url = ReadLocalMachine(SharePointKey + "\\" + version + @"\WSS", "CentralAdministrationURL");
                if (!string.IsNullOrEmpty(url))
                {
                    return url;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The SharePoint 2007 (hive 12) integration config.
        /// </summary>
        public static string K2ForSharepoint12
        {
            get { return Path.Combine(CommonFilesDir(), @"Microsoft Shared\Web Server Extensions\12\CONFIG\K2\K2ForSharePoint.config"); }
        }

        /// <summary>
        /// The SharePoint 2010 (hive 14) integration config.
        /// </summary>
        public static string K2ForSharepoint14
        {
            get { return Path.Combine(CommonFilesDir(), @"Microsoft Shared\Web Server Extensions\14\CONFIG\K2\K2ForSharePoint.config"); }
        }

        #endregion

        #region Visual Studio

        /// <summary>Visual Studio 2005's IDE folder (Common7\IDE); empty when not installed.</summary>
        public static string GetIDE8path()
        {
            return GetVisualStudioInstallDir("8.0");
        }

        /// <summary>Visual Studio 2008's IDE folder; empty when not installed.</summary>
        public static string GetIDE9path()
        {
            return GetVisualStudioInstallDir("9.0");
        }

        /// <summary>Visual Studio 2010's IDE folder; empty when not installed.</summary>
        public static string GetIDE10path()
        {
            return GetVisualStudioInstallDir("10.0");
        }

        /// <summary>Visual Studio 2012's IDE folder (version 11.0); empty when not installed.</summary>
        public static string GetIDE12path()
        {
            return GetVisualStudioInstallDir("11.0");
        }

        private static string GetVisualStudioInstallDir(string version)
        {
            string dir = ReadLocalMachine(VisualStudioKey + "\\" + version, "InstallDir");
            if (string.IsNullOrEmpty(dir))
            {
                dir = ReadLocalMachine(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\" + version, "InstallDir");
            }
            return dir ?? string.Empty;
        }

        #endregion

        #region Helpers

        private static string ReadComponentInstallDir(string productKey)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(productKey))
                {
                    if (key == null)
                    {
                        return string.Empty;
                    }

                    string dir = ReadValue(key, HostServerKeyName, "InstallDir");
                    if (!string.IsNullOrEmpty(dir))
                    {
                        return dir;
                    }
                    foreach (string name in key.GetSubKeyNames())
                    {
                        dir = ReadValue(key, name, "InstallDir");
                        if (!string.IsNullOrEmpty(dir))
                        {
                            return dir;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read the install folder from {0}: {1}", productKey, ex.Message);
            }
            return string.Empty;
        }

        private static string ReadValue(RegistryKey parent, string subKey, string valueName)
        {
            using (RegistryKey key = parent.OpenSubKey(subKey))
            {
                object value = key == null ? null : key.GetValue(valueName);
                return value == null ? string.Empty : value.ToString();
            }
        }

        private static string ReadLocalMachine(string keyPath, string valueName)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
                {
                    object value = key == null ? null : key.GetValue(valueName);
                    return value == null ? string.Empty : value.ToString();
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read {0}\\{1}: {2}", keyPath, valueName, ex.Message);
                return string.Empty;
            }
        }

        private static string SystemDrive()
        {
            string drive = Environment.GetEnvironmentVariable("SystemDrive");
            return string.IsNullOrEmpty(drive) ? "C:" : drive;
        }

        private static string WindowsDir()
        {
            string dir = Environment.GetEnvironmentVariable("windir");
            if (string.IsNullOrEmpty(dir))
            {
                dir = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            }
            if (string.IsNullOrEmpty(dir))
            {
                dir = SystemDrive() + @"\Windows";
            }
            return dir;
        }

        private static string CommonFilesDir()
        {
            string dir = Environment.GetEnvironmentVariable("CommonProgramFiles");
            if (string.IsNullOrEmpty(dir))
            {
                dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            }
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.Combine(ProgramFilesx86(), "Common Files");
            }
            return dir;
        }

        #endregion
    }
}
