using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// What Windows Installer has installed on this machine, read from the registry as Windows
    /// Installer leaves it: one key per product under
    /// HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{ProductCode} (DisplayName,
    /// DisplayVersion, InstallLocation, LocalPackage...), the 32-bit products under the
    /// Wow6432Node copy of it, and the installer's own data under
    /// HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18 (components and
    /// patches, keyed by packed GUIDs).
    /// </summary>
    public static class InstallChecker
    {
        #region Constants

        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string UninstallKey32 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string UserDataKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18";

        #endregion

        #region Cache

        // Product code -> its uninstall values. Filled once per read while caching is on; setup
        // turns caching off before it installs, since every msiexec run changes the answer.
        private static Dictionary<string, Dictionary<string, string>> _cache;
        private static bool _cachingEnabled = true;
        private static readonly object _lock = new object();

        public static bool CachingEnabled
        {
            get { return _cachingEnabled; }
            set
            {
                lock (_lock)
                {
                    _cachingEnabled = value;
                    _cache = null;
                }
            }
        }

        /// <summary>Drops what was read, so that the next question reads the registry again.</summary>
        public static void ClearCache()
        {
            lock (_lock)
            {
                _cache = null;
            }
        }

        private static Dictionary<string, Dictionary<string, string>> Products()
        {
            lock (_lock)
            {
                if (_cachingEnabled && _cache != null)
                {
                    return _cache;
                }
                Dictionary<string, Dictionary<string, string>> products = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
                ReadUninstallKey(UninstallKey, products);
                ReadUninstallKey(UninstallKey32, products);
                if (_cachingEnabled)
                {
                    _cache = products;
                }
                return products;
            }
        }

        private static void ReadUninstallKey(string keyPath, Dictionary<string, Dictionary<string, string>> products)
        {
            try
            {
                using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(keyPath))
                {
                    if (uninstall == null)
                    {
                        return;
                    }
                    foreach (string subKey in uninstall.GetSubKeyNames())
                    {
                        // Product codes are answered in their usual form (upper case, in braces),
                        // whatever case the registry hands the key name back in.
                        string productCode = subKey.StartsWith("{") ? NormaliseGuid(subKey) : subKey;
                        if (products.ContainsKey(productCode))
                        {
                            continue;
                        }
                        using (RegistryKey product = uninstall.OpenSubKey(subKey))
                        {
                            if (product == null)
                            {
                                continue;
                            }
                            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            foreach (string name in product.GetValueNames())
                            {
                                object value = product.GetValue(name);
                                values[name] = value == null ? string.Empty : value.ToString();
                            }
                            products[productCode] = values;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read {0}: {1}", keyPath, ex.Message);
            }
        }

        #endregion

        #region Helpers

        /// <summary>A product code in the form the uninstall key is named: upper case, in braces.</summary>
        public static string NormaliseGuid(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return string.Empty;
            }
            string g = guid.Trim().Trim('{', '}').ToUpperInvariant();
            return "{" + g + "}";
        }

        /// <summary>
        /// The packed form Windows Installer keys its own data by: each of the first three groups
        /// reversed, then the remaining bytes with their two hex digits swapped.
        /// {12345678-ABCD-EF01-2345-6789ABCDEF01} becomes 87654321DCBA10FE32547698BADCFE10.
        /// </summary>
        public static string PackGuid(string guid)
        {
            string g = NormaliseGuid(guid).Trim('{', '}').Replace("-", string.Empty);
            if (g.Length != 32)
            {
                return string.Empty;
            }
            char[] packed = new char[32];
            int[] groups = { 8, 4, 4 };
            int pos = 0;
            foreach (int length in groups)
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

        private static Dictionary<string, string> Product(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return null;
            }
            Dictionary<string, string> values;
            Products().TryGetValue(NormaliseGuid(guid), out values);
            return values;
        }

        private static string Value(Dictionary<string, string> product, string name)
        {
            string value;
            if (product != null && product.TryGetValue(name, out value))
            {
                return value ?? string.Empty;
            }
            return string.Empty;
        }

        private static bool NameMatches(string displayName, string namePart, bool bStartsWith, bool bExactMatch)
        {
            if (string.IsNullOrEmpty(displayName) || string.IsNullOrEmpty(namePart))
            {
                return false;
            }
            if (bExactMatch)
            {
                return displayName.Equals(namePart, StringComparison.OrdinalIgnoreCase);
            }
            if (bStartsWith)
            {
                return displayName.StartsWith(namePart, StringComparison.OrdinalIgnoreCase);
            }
            return displayName.IndexOf(namePart, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        #endregion

        #region Installed products

        public static bool IsProductInstalledByGUID(string guid)
        {
            Dictionary<string, string> product = Product(guid);
            return product != null && Value(product, "DisplayName").Length > 0;
        }

        /// <summary>The product code is installed and carries the display name given.</summary>
        public static bool IsProductInstalled(string name, string guid)
        {
            return Value(Product(guid), "DisplayName").Equals(name, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsProductInstalledByName(string name)
        {
            return GetGUIDfromName(name).Length > 0;
        }

        public static bool IsProductInstalledfromNamePart(string namePart)
        {
            return IsProductInstalledfromNamePart(namePart, false, false);
        }

        /// <summary>
        /// A product whose display name holds namePart is installed; bStartsWith asks that the name
        /// starts with it, bExactMatch that the name is exactly it.
        /// </summary>
        public static bool IsProductInstalledfromNamePart(string namePart, bool bStartsWith, bool bExactMatch)
        {
            foreach (KeyValuePair<string, Dictionary<string, string>> product in Products())
            {
                if (NameMatches(Value(product.Value, "DisplayName"), namePart, bStartsWith, bExactMatch))
                {
                    return true;
                }
            }
            return false;
        }

        public static string GetNamefromGUID(string guid)
        {
            return Value(Product(guid), "DisplayName");
        }

        /// <summary>The product code of the product with this display name, or empty.</summary>
        public static string GetGUIDfromName(string name)
        {
            foreach (KeyValuePair<string, Dictionary<string, string>> product in Products())
            {
                if (NameMatches(Value(product.Value, "DisplayName"), name, false, true))
                {
                    return product.Key;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The product code of the first product whose display name holds one of the parts (all of
        /// them, when bMatchAll is set), or empty.
        /// </summary>
        public static string GetGUIDfromNamePart(string[] nameParts, bool bMatchAll)
        {
            foreach (KeyValuePair<string, Dictionary<string, string>> product in Products())
            {
                string displayName = Value(product.Value, "DisplayName");
                if (displayName.Length == 0)
                {
                    continue;
                }
                int matched = 0;
                foreach (string part in nameParts)
                {
                    if (NameMatches(displayName, part, false, false))
                    {
                        matched++;
                    }
                }
                if (matched > 0 && (!bMatchAll || matched == nameParts.Length))
                {
                    return product.Key;
                }
            }
            return string.Empty;
        }

        public static ArrayList ListProductGUIDsfromNamePart(string namePart)
        {
            ArrayList guids = new ArrayList();
            foreach (KeyValuePair<string, Dictionary<string, string>> product in Products())
            {
                if (NameMatches(Value(product.Value, "DisplayName"), namePart, false, false))
                {
                    guids.Add(product.Key);
                }
            }
            return guids;
        }

        #endregion

        #region Versions and locations

        /// <summary>The installed version (DisplayVersion, updated by minor-update patches), or empty when not installed.</summary>
        public static string GetInstallVersionByGUID(string guid)
        {
            return Value(Product(guid), "DisplayVersion");
        }

        public static string GetInstallVersionByName(string name)
        {
            return GetInstallVersionByGUID(GetGUIDfromName(name));
        }

        /// <summary>
        /// The version the product's base package installed, before any patch: the ProductVersion
        /// of the package Windows Installer cached for it (LocalPackage). Without a readable
        /// cached package, the installed version.
        /// </summary>
        public static string GetBaseMsiVersion(string guid)
        {
            Dictionary<string, string> product = Product(guid);
            if (product == null)
            {
                return string.Empty;
            }
            string localPackage = Value(product, "LocalPackage");
            if (localPackage.Length > 0 && File.Exists(localPackage))
            {
                string version = MsiAccess.GetPackageProperty(localPackage, "ProductVersion");
                if (version.Length > 0)
                {
                    return version;
                }
            }
            return Value(product, "DisplayVersion");
        }

        public static string GetInstallDirectoryByGUID(string guid)
        {
            return Value(Product(guid), "InstallLocation");
        }

        /// <summary>
        /// Where a component of a product is installed (MsiGetComponentPath): the value named by
        /// the packed product code under the packed component code in the installer's data.
        /// </summary>
        public static string GetComponentPath(string productGuid, string componentGuid)
        {
            try
            {
                using (RegistryKey component = Registry.LocalMachine.OpenSubKey(UserDataKey + @"\Components\" + PackGuid(componentGuid)))
                {
                    if (component != null)
                    {
                        object path = component.GetValue(PackGuid(productGuid));
                        if (path != null)
                        {
                            return path.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read component {0}: {1}", componentGuid, ex.Message);
            }
            return string.Empty;
        }

        /// <summary>The paths of every component the product installed.</summary>
        public static ArrayList GetProductComponentPaths(string productGuid)
        {
            ArrayList paths = new ArrayList();
            string packedProduct = PackGuid(productGuid);
            if (packedProduct.Length == 0)
            {
                return paths;
            }
            try
            {
                using (RegistryKey components = Registry.LocalMachine.OpenSubKey(UserDataKey + @"\Components"))
                {
                    if (components == null)
                    {
                        return paths;
                    }
                    foreach (string packedComponent in components.GetSubKeyNames())
                    {
                        using (RegistryKey component = components.OpenSubKey(packedComponent))
                        {
                            object path = component == null ? null : component.GetValue(packedProduct);
                            if (path != null && path.ToString().Length > 0)
                            {
                                paths.Add(path.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read the components of {0}: {1}", productGuid, ex.Message);
            }
            return paths;
        }

        #endregion

        #region Patches

        /// <summary>The patch code a patch package (.msp) carries, or empty.</summary>
        public static string GetmspGUID(string mspFile)
        {
            return NormaliseGuid(MsiAccess.GetPackageProperty(mspFile, "PatchCode"));
        }

        /// <summary>The product version a patch package brings the product to, or empty.</summary>
        public static string GetmspUpdatedVersion(string mspFile)
        {
            return MsiAccess.GetPackageProperty(mspFile, "ProductVersion");
        }

        /// <summary>
        /// The patch is applied to the product: Windows Installer lists it under the product's
        /// Patches key in its data (packed codes) with State 1 (applied).
        /// </summary>
        public static bool IsProductPatchInstalled(string productGuid, string patchGuid)
        {
            string packedProduct = PackGuid(productGuid);
            string packedPatch = PackGuid(patchGuid);
            if (packedProduct.Length == 0 || packedPatch.Length == 0)
            {
                return false;
            }
            try
            {
                using (RegistryKey patch = Registry.LocalMachine.OpenSubKey(UserDataKey + @"\Products\" + packedProduct + @"\Patches\" + packedPatch))
                {
                    return patch != null && Convert.ToInt32(patch.GetValue("State", 0)) == 1;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read the patches of {0}: {1}", productGuid, ex.Message);
                return false;
            }
        }

        #endregion

        #region Windows Installer

        /// <summary>
        /// The version of Windows Installer: the file version of msi.dll in the system folder, or,
        /// where there is none, of the msiexec.exe that runs when "msiexec" is started (the first
        /// on PATH). "0.0", which every version check turns down, when there is neither.
        /// </summary>
        public static string GetWindowsInstallerVersion()
        {
            List<string> candidates = new List<string>();
            string system = Environment.GetFolderPath(Environment.SpecialFolder.System);
            if (!string.IsNullOrEmpty(system))
            {
                candidates.Add(Path.Combine(system, "msi.dll"));
            }
            foreach (string folder in (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator))
            {
                if (folder.Trim().Length > 0)
                {
                    candidates.Add(Path.Combine(folder.Trim(), "msiexec.exe"));
                }
            }
            foreach (string file in candidates)
            {
                try
                {
                    if (!File.Exists(file))
                    {
                        continue;
                    }
                    System.Diagnostics.FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(file);
                    if (info.FileMajorPart > 0)
                    {
                        return string.Format("{0}.{1}.{2}.{3}", info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
                    }
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Could not read the version of {0}: {1}", file, ex.Message);
                }
            }
            return "0.0";
        }

        #endregion
    }
}
