// Stand-in for Windows Installer's msiexec.exe (the Windows Installer service and its command
// line), which does not exist off Windows. Built as msiexec.exe and started through the
// `msiexec` script beside it, which the start script puts on PATH.
//
// It takes the command line msiexec takes (/i, /x, /f, /p or /update, /q..., /norestart,
// /l*v <log>, PROPERTY=value) and does to the registry what Windows Installer does, so that the
// program's InstallChecker reads the result where it reads it on Windows:
//   HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{ProductCode}
//     DisplayName, DisplayVersion, Publisher, InstallLocation, InstallSource, InstallDate,
//     LocalPackage (the cached package), UninstallString, WindowsInstaller=1, Version...
//   HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\
//     Products\<packed product>\InstallProperties (the same values)
//     Products\<packed product>\Patches\<packed patch> (State=1, DisplayName, Installed)
//     Components\<packed component> : <packed product> = path
// and writes the verbose log the callers read. The packages this setup ships are placeholders,
// text files of Name=Value lines:
//   ProductCode={GUID}  ProductName=...  ProductVersion=1.2.3.4  Manufacturer=...
//   Component={GUID}|relative\path\file (optional, any number; recorded under the install folder)
//   File=source|relative\path\file (optional; the file beside the package laid down there)
// and for a patch (.msp):
//   PatchCode={GUID}  TargetProductCode={GUID}[;{GUID}...]  ProductVersion=<version after the patch>
//   DisplayName=...  ProductName=<the product's name after the patch> (optional)
// The cached packages go to %windir%\Installer, or where MSIEXEC_CACHE names, or
// ~/.local/share/msiexec/Installer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32;

#if MSIEXEC_STANDIN
// The Windows Installer version this stand-in answers to (its command line is msiexec 5.0's).
[assembly: System.Reflection.AssemblyFileVersion("5.0.0.0")]
[assembly: System.Reflection.AssemblyVersion("5.0.0.0")]
#endif

namespace MsiexecStandIn
{
    internal static class Msiexec
    {
        private const int ERROR_SUCCESS = 0;
        private const int ERROR_UNKNOWN_PRODUCT = 1605;
        private const int ERROR_INSTALL_FAILURE = 1603;
        private const int ERROR_INSTALL_PACKAGE_OPEN_FAILED = 1619;
        private const int ERROR_INSTALL_PACKAGE_INVALID = 1620;
        private const int ERROR_INVALID_COMMAND_LINE = 1639;
        private const int ERROR_PATCH_TARGET_NOT_FOUND = 1642;

        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string UserDataKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18";

        private static StreamWriter _log;

        internal static int Main(string[] args)
        {
            string action = null;
            string target = null;
            string logFile = null;
            Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (arg.Length > 1 && (arg[0] == '/' || arg[0] == '-'))
                {
                    string option = arg.Substring(1).ToLowerInvariant();
                    if (option == "i" || option == "package" || option == "x" || option == "uninstall" || option == "p" || option == "update" || option.StartsWith("f"))
                    {
                        if (i + 1 >= args.Length)
                        {
                            return Usage();
                        }
                        action = option == "package" ? "i" : option == "uninstall" ? "x" : option == "update" ? "p" : option.Substring(0, 1);
                        target = args[++i];
                    }
                    else if (option.StartsWith("l"))
                    {
                        if (i + 1 >= args.Length)
                        {
                            return Usage();
                        }
                        logFile = args[++i];
                    }
                    else if (option == "?" || option == "h" || option == "help")
                    {
                        return Usage();
                    }
                    // /q, /qn, /qb, /quiet, /passive, /norestart and the like: there is no UI here.
                }
                else if (arg.IndexOf('=') > 0)
                {
                    int eq = arg.IndexOf('=');
                    properties[arg.Substring(0, eq).Trim()] = arg.Substring(eq + 1).Trim().Trim('"');
                }
                else
                {
                    Console.Error.WriteLine("msiexec: unexpected argument '" + arg + "'");
                    return ERROR_INVALID_COMMAND_LINE;
                }
            }
            if (action == null)
            {
                return Usage();
            }

            int result;
            try
            {
                if (!string.IsNullOrEmpty(logFile))
                {
                    string folder = Path.GetDirectoryName(Path.GetFullPath(logFile));
                    if (!string.IsNullOrEmpty(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }
                    _log = new StreamWriter(logFile, false, Encoding.UTF8);
                }
                Log("=== Verbose logging started: " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss") + "  Build type: SHIP UNICODE 5.00.10011.00  Calling process: msiexec ===");
                Log("MSI (c) Command Line: " + string.Join(" ", args));

                switch (action)
                {
                    case "i":
                        result = IsGuid(target) ? Configure(target, properties) : Install(target, properties);
                        break;
                    case "x":
                        result = Remove(target);
                        break;
                    case "f":
                        result = Repair(target);
                        break;
                    default:
                        result = Patch(target, properties);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log("MSI (s) Internal error: " + ex.Message);
                result = ERROR_INSTALL_FAILURE;
            }

            Log("MSI (c) MainEngineThread is returning " + result);
            Log("=== Verbose logging stopped: " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss") + " ===");
            if (_log != null)
            {
                _log.Dispose();
            }
            return result;
        }

        private static int Usage()
        {
            Console.WriteLine("Windows Installer stand-in.");
            Console.WriteLine("msiexec /i <package|ProductCode> [PROPERTY=value...] [/q[n]] [/l*v <log>]");
            Console.WriteLine("msiexec /x <package|ProductCode>   msiexec /f[flags] <package|ProductCode>   msiexec /p <patch> [PROPERTY=value...]");
            return ERROR_INVALID_COMMAND_LINE;
        }

        #region Actions

        private static int Install(string package, Dictionary<string, string> commandLine)
        {
            Dictionary<string, string> package_ = ReadPackage(package);
            if (package_ == null)
            {
                return ERROR_INSTALL_PACKAGE_OPEN_FAILED;
            }
            string productCode = Property(package_, "ProductCode");
            string name = Property(package_, "ProductName");
            string version = Property(package_, "ProductVersion");
            if (!IsGuid(productCode) || name.Length == 0 || version.Length == 0)
            {
                Log("MSI (s) The package " + package + " carries no ProductCode, ProductName and ProductVersion.");
                return ERROR_INSTALL_PACKAGE_INVALID;
            }
            productCode = Normalise(productCode);

            string installDir = Property(commandLine, "INSTALLDIR");
            if (installDir.Length == 0)
            {
                installDir = Property(commandLine, "TARGETDIR");
            }
            if (installDir.Length == 0)
            {
                installDir = Property(package_, "INSTALLDIR");
            }
            if (installDir.Length > 0)
            {
                try
                {
                    Directory.CreateDirectory(installDir);
                }
                catch (Exception ex)
                {
                    Log("MSI (s) Could not create the folder " + installDir + ": " + ex.Message);
                    return ERROR_INSTALL_FAILURE;
                }
            }

            bool reinstall = Registry.LocalMachine.OpenSubKey(UninstallKey + @"\" + productCode) != null;
            Log("MSI (s) Product: " + name + " -- " + (reinstall ? "Reconfiguring" : "Installing") + " product " + productCode + " version " + version + " into '" + installDir + "'.");
            foreach (KeyValuePair<string, string> property in commandLine)
            {
                Log("MSI (s) PROPERTY CHANGE: Adding " + property.Key + " property. Its value is '" + property.Value + "'.");
            }

            string localPackage = CachePackage(package, productCode);
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["DisplayName"] = name;
            values["DisplayVersion"] = version;
            values["Publisher"] = Property(package_, "Manufacturer");
            values["InstallLocation"] = installDir;
            values["InstallSource"] = Path.GetDirectoryName(Path.GetFullPath(package)) + Path.DirectorySeparatorChar;
            values["InstallDate"] = DateTime.Now.ToString("yyyyMMdd");
            values["LocalPackage"] = localPackage;
            values["UninstallString"] = "MsiExec.exe /X" + productCode;
            values["ModifyPath"] = "MsiExec.exe /I" + productCode;
            values["WindowsInstaller"] = 1;
            values["Version"] = PackedVersion(version);
            Version v;
            if (Version.TryParse(version, out v))
            {
                values["VersionMajor"] = v.Major;
                values["VersionMinor"] = v.Minor;
            }

            using (RegistryKey product = Registry.LocalMachine.CreateSubKey(UninstallKey + @"\" + productCode))
            {
                SetValues(product, values);
            }
            using (RegistryKey properties = Registry.LocalMachine.CreateSubKey(UserDataKey + @"\Products\" + Pack(productCode) + @"\InstallProperties"))
            {
                SetValues(properties, values);
            }

            foreach (string component in ReadAll(package, "Component"))
            {
                string[] parts = component.Split('|');
                if (parts.Length < 2 || !IsGuid(parts[0]))
                {
                    continue;
                }
                // The relative path is written with backslashes; it follows the install folder's style.
                string relative = parts[1].Trim();
                if (installDir.IndexOf('\\') < 0)
                {
                    relative = relative.Replace('\\', '/');
                }
                string path = installDir.Length > 0 ? Path.Combine(installDir, relative) : relative;
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UserDataKey + @"\Components\" + Pack(parts[0])))
                {
                    key.SetValue(Pack(productCode), path);
                }
                Log("MSI (s) Component " + Normalise(parts[0]) + " installed to " + path);
            }

            // A package's uncompressed files sit beside it (File=source|target, both relative): each
            // is laid down in the install folder unless a copy is there already.
            foreach (string file in ReadAll(package, "File"))
            {
                string[] parts = file.Replace('\\', '/').Split('|');
                string target = Path.Combine(installDir, parts[parts.Length - 1].Trim());
                if (!File.Exists(target))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(package)), parts[0].Trim()), target);
                    Log("MSI (s) File installed: " + target);
                }
            }

            Log("MSI (s) Product: " + name + " -- " + (reinstall ? "Configuration" : "Installation") + " completed successfully.");
            Log("MSI (s) Windows Installer " + (reinstall ? "reconfigured" : "installed") + " the product. Product Name: " + name + ". Product Version: " + version + ". Product Language: 1033. Manufacturer: " + Property(package_, "Manufacturer") + ". Installation success or error status: 0.");
            return ERROR_SUCCESS;
        }

        private static int Configure(string productCode, Dictionary<string, string> commandLine)
        {
            productCode = Normalise(productCode);
            string name = InstalledName(productCode);
            if (name == null)
            {
                Log("MSI (s) Product " + productCode + " is not installed.");
                return ERROR_UNKNOWN_PRODUCT;
            }
            string remove = Property(commandLine, "REMOVE");
            if (remove.Equals("ALL", StringComparison.OrdinalIgnoreCase))
            {
                return Remove(productCode);
            }
            foreach (KeyValuePair<string, string> property in commandLine)
            {
                Log("MSI (s) PROPERTY CHANGE: Adding " + property.Key + " property. Its value is '" + property.Value + "'.");
            }
            Log("MSI (s) Product: " + name + " -- Configuration completed successfully.");
            Log("MSI (s) Windows Installer reconfigured the product. Product Name: " + name + ". Reconfiguration success or error status: 0.");
            return ERROR_SUCCESS;
        }

        /// <summary>
        /// The installed product a /x or /f names, by its product code or by its package.
        /// </summary>
        private static int FindInstalled(string target, out string productCode, out string name)
        {
            productCode = target;
            name = null;
            if (!IsGuid(target))
            {
                Dictionary<string, string> package = ReadPackage(target);
                if (package == null)
                {
                    return ERROR_INSTALL_PACKAGE_OPEN_FAILED;
                }
                productCode = Property(package, "ProductCode");
            }
            productCode = Normalise(productCode);
            name = InstalledName(productCode);
            if (name == null)
            {
                Log("MSI (s) Product " + productCode + " is not installed.");
                return ERROR_UNKNOWN_PRODUCT;
            }
            return ERROR_SUCCESS;
        }

        private static int Remove(string target)
        {
            string productCode, name;
            int found = FindInstalled(target, out productCode, out name);
            if (found != ERROR_SUCCESS)
            {
                return found;
            }

            string localPackage = null;
            using (RegistryKey product = Registry.LocalMachine.OpenSubKey(UninstallKey + @"\" + productCode))
            {
                object value = product.GetValue("LocalPackage");
                localPackage = value == null ? null : value.ToString();
            }
            // The product's patches go with it, and so do their cached packages.
            using (RegistryKey patches = Registry.LocalMachine.OpenSubKey(UserDataKey + @"\Products\" + Pack(productCode) + @"\Patches"))
            {
                if (patches != null)
                {
                    foreach (string patch in patches.GetSubKeyNames())
                    {
                        using (RegistryKey key = patches.OpenSubKey(patch))
                        {
                            object cached = key == null ? null : key.GetValue("LocalPackage");
                            if (cached != null && File.Exists(cached.ToString()))
                            {
                                File.Delete(cached.ToString());
                            }
                        }
                    }
                }
            }
            Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + @"\" + productCode, false);
            Registry.LocalMachine.DeleteSubKeyTree(UserDataKey + @"\Products\" + Pack(productCode), false);

            using (RegistryKey components = Registry.LocalMachine.OpenSubKey(UserDataKey + @"\Components", true))
            {
                if (components != null)
                {
                    foreach (string component in components.GetSubKeyNames())
                    {
                        bool empty;
                        using (RegistryKey key = components.OpenSubKey(component, true))
                        {
                            if (key == null || key.GetValue(Pack(productCode)) == null)
                            {
                                continue;
                            }
                            key.DeleteValue(Pack(productCode), false);
                            empty = key.GetValueNames().Length == 0;
                        }
                        if (empty)
                        {
                            components.DeleteSubKeyTree(component, false);
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(localPackage) && File.Exists(localPackage))
            {
                File.Delete(localPackage);
            }

            Log("MSI (s) Product: " + name + " -- Removal completed successfully.");
            Log("MSI (s) Windows Installer removed the product. Product Name: " + name + ". Removal success or error status: 0.");
            return ERROR_SUCCESS;
        }

        private static int Repair(string target)
        {
            string productCode, name;
            int found = FindInstalled(target, out productCode, out name);
            if (found != ERROR_SUCCESS)
            {
                return found;
            }
            Log("MSI (s) Product: " + name + " -- Configuration completed successfully.");
            Log("MSI (s) Windows Installer reconfigured the product. Product Name: " + name + ". Reconfiguration success or error status: 0.");
            return ERROR_SUCCESS;
        }

        private static int Patch(string patchFile, Dictionary<string, string> commandLine)
        {
            Dictionary<string, string> patch = ReadPackage(patchFile);
            if (patch == null)
            {
                return ERROR_INSTALL_PACKAGE_OPEN_FAILED;
            }
            string patchCode = Property(patch, "PatchCode");
            if (!IsGuid(patchCode))
            {
                Log("MSI (s) The patch " + patchFile + " carries no PatchCode.");
                return ERROR_INSTALL_PACKAGE_INVALID;
            }
            patchCode = Normalise(patchCode);
            string newVersion = Property(patch, "ProductVersion");
            string newName = Property(patch, "ProductName");
            string displayName = Property(patch, "DisplayName");
            if (displayName.Length == 0)
            {
                displayName = Path.GetFileNameWithoutExtension(patchFile);
            }

            int patched = 0;
            foreach (string code in Property(patch, "TargetProductCode").Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!IsGuid(code))
                {
                    continue;
                }
                string productCode = Normalise(code);
                string name = InstalledName(productCode);
                if (name == null)
                {
                    continue;
                }
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UserDataKey + @"\Products\" + Pack(productCode) + @"\Patches\" + Pack(patchCode)))
                {
                    key.SetValue("State", 1, RegistryValueKind.DWord);
                    key.SetValue("DisplayName", displayName);
                    key.SetValue("Installed", DateTime.Now.ToString("yyyyMMdd"));
                    key.SetValue("LocalPackage", CachePackage(patchFile, patchCode));
                }
                // A minor update patch carries the product's new version, and may rename it.
                if (newVersion.Length > 0)
                {
                    foreach (string path in new string[] { UninstallKey + @"\" + productCode, UserDataKey + @"\Products\" + Pack(productCode) + @"\InstallProperties" })
                    {
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path, true))
                        {
                            if (key != null)
                            {
                                key.SetValue("DisplayVersion", newVersion);
                                key.SetValue("Version", PackedVersion(newVersion), RegistryValueKind.DWord);
                                if (newName.Length > 0)
                                {
                                    key.SetValue("DisplayName", newName);
                                }
                            }
                        }
                    }
                }
                Log("MSI (s) Product: " + name + " -- Installation of patch " + displayName + " (" + patchCode + ") completed successfully.");
                Log("MSI (s) Windows Installer installed an update. Product Name: " + name + ". Update Name: " + displayName + ". Installation success or error status: 0.");
                patched++;
            }
            if (patched == 0)
            {
                Log("MSI (s) None of the products the patch " + patchFile + " targets is installed.");
                return ERROR_PATCH_TARGET_NOT_FOUND;
            }
            return ERROR_SUCCESS;
        }

        #endregion

        #region Helpers

        private static void Log(string line)
        {
            if (_log != null)
            {
                _log.WriteLine(line);
            }
        }

        private static Dictionary<string, string> ReadPackage(string path)
        {
            if (!File.Exists(path))
            {
                Log("MSI (c) This installation package could not be opened. Verify that the package exists and that you can access it: " + path);
                return null;
            }
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("#") || eq <= 0)
                {
                    continue;
                }
                string name = line.Substring(0, eq).Trim();
                if (!values.ContainsKey(name))
                {
                    values[name] = line.Substring(eq + 1).Trim();
                }
            }
            return values;
        }

        private static List<string> ReadAll(string path, string name)
        {
            List<string> found = new List<string>();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase))
                {
                    found.Add(line.Substring(name.Length + 1).Trim());
                }
            }
            return found;
        }

        private static string Property(Dictionary<string, string> values, string name)
        {
            string value;
            return values.TryGetValue(name, out value) && value != null ? value : string.Empty;
        }

        private static string InstalledName(string productCode)
        {
            using (RegistryKey product = Registry.LocalMachine.OpenSubKey(UninstallKey + @"\" + productCode))
            {
                if (product == null)
                {
                    return null;
                }
                object name = product.GetValue("DisplayName");
                return name == null ? string.Empty : name.ToString();
            }
        }

        private static void SetValues(RegistryKey key, Dictionary<string, object> values)
        {
            foreach (KeyValuePair<string, object> value in values)
            {
                if (value.Value is int)
                {
                    key.SetValue(value.Key, value.Value, RegistryValueKind.DWord);
                }
                else
                {
                    key.SetValue(value.Key, value.Value ?? string.Empty);
                }
            }
        }

        // Windows Installer keeps a copy of each package it installed, named at random.
        private static string CachePackage(string package, string code)
        {
            string cache;
            // Windows names it windir; the environment is case sensitive elsewhere.
            string windows = Environment.GetEnvironmentVariable("windir") ?? Environment.GetEnvironmentVariable("WINDIR");
            if (!string.IsNullOrEmpty(windows))
            {
                cache = Path.Combine(windows, "Installer");
            }
            else if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MSIEXEC_CACHE")))
            {
                cache = Environment.GetEnvironmentVariable("MSIEXEC_CACHE");
            }
            else
            {
                cache = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "msiexec"), "Installer");
            }
            Directory.CreateDirectory(cache);
            string copy = Path.Combine(cache, Guid.NewGuid().ToString("N").Substring(0, 7) + Path.GetExtension(package));
            File.Copy(package, copy, true);
            return copy;
        }

        private static bool IsGuid(string value)
        {
            Guid g;
            return !string.IsNullOrEmpty(value) && value.Trim().StartsWith("{") && Guid.TryParse(value.Trim(), out g);
        }

        private static string Normalise(string guid)
        {
            return "{" + guid.Trim().Trim('{', '}').ToUpperInvariant() + "}";
        }

        // The packed GUID form of the installer's own keys (see InstallChecker.PackGuid).
        private static string Pack(string guid)
        {
            string g = Normalise(guid).Trim('{', '}').Replace("-", string.Empty);
            char[] packed = new char[32];
            int pos = 0;
            foreach (int length in new int[] { 8, 4, 4 })
            {
                for (int i = 0; i < length; i++)
                {
                    packed[pos + i] = g[pos + length - 1 - i];
                }
                pos += length;
            }
            for (; pos < 32; pos += 2)
            {
                packed[pos] = g[pos + 1];
                packed[pos + 1] = g[pos];
            }
            return new string(packed);
        }

        // The Version value of the uninstall key: major << 24 | minor << 16 | build.
        private static int PackedVersion(string version)
        {
            Version v;
            if (!Version.TryParse(version, out v))
            {
                return 0;
            }
            return (v.Major << 24) | ((v.Minor & 0xFF) << 16) | (Math.Max(v.Build, 0) & 0xFFFF);
        }

        #endregion
    }
}
