using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The global assembly cache: what is in it and putting assemblies into it. The cache is read
    /// from its folders: the .NET 4 cache (%WINDIR%\Microsoft.NET\assembly\GAC_*), the .NET 2
    /// cache (%WINDIR%\assembly\GAC*) and the cache of the runtime this process runs on.
    /// </summary>
    public static class GacInfo
    {
        /// <summary>The folders holding one folder per assembly name.</summary>
        internal static List<string> GacRoots()
        {
            List<string> roots = new List<string>();
            string windows = Environment.GetEnvironmentVariable("windir") ?? Environment.GetEnvironmentVariable("WINDIR");
            if (!string.IsNullOrEmpty(windows))
            {
                foreach (string gac in new string[] { @"Microsoft.NET\assembly\GAC_MSIL", @"Microsoft.NET\assembly\GAC_32", @"Microsoft.NET\assembly\GAC_64", @"assembly\GAC_MSIL", @"assembly\GAC_32", @"assembly\GAC_64", @"assembly\GAC" })
                {
                    roots.Add(Path.Combine(windows, gac));
                }
            }
            try
            {
                // The runtime's own cache sits beside its framework folder (lib/mono/gac).
                string framework = Path.GetDirectoryName(typeof(object).Assembly.Location);
                string runtimeGac = Path.Combine(Path.GetDirectoryName(framework), "gac");
                if (!roots.Contains(runtimeGac))
                {
                    roots.Add(runtimeGac);
                }
            }
            catch (Exception)
            {
            }
            return roots.FindAll(Directory.Exists);
        }

        /// <summary>The cached copies of an assembly (file paths), newest folder last.</summary>
        internal static List<string> GacCopies(string assemblyName, bool caseSensitive)
        {
            List<string> copies = new List<string>();
            StringComparison comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            foreach (string root in GacRoots())
            {
                foreach (string nameFolder in Directory.GetDirectories(root))
                {
                    if (!Path.GetFileName(nameFolder).Equals(assemblyName, comparison))
                    {
                        continue;
                    }
                    foreach (string versionFolder in Directory.GetDirectories(nameFolder))
                    {
                        foreach (string file in Directory.GetFiles(versionFolder, "*.dll"))
                        {
                            if (Path.GetFileNameWithoutExtension(file).Equals(assemblyName, comparison))
                            {
                                copies.Add(file);
                            }
                        }
                    }
                }
            }
            return copies;
        }

        /// <summary>An assembly of this file name (with or without .dll) is in the cache.</summary>
        public static bool AssemblyExistsInGac(string assemblyFileName, bool caseSensitive)
        {
            string name = assemblyFileName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)
                ? assemblyFileName.Substring(0, assemblyFileName.Length - 4)
                : assemblyFileName;
            try
            {
                return GacCopies(name, caseSensitive).Count > 0;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read the GAC for {0}: {1}", assemblyFileName, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The assembly file is strong named (only those can go into the cache) and the cache has
        /// no copy of it at the same or a later version.
        /// </summary>
        public static bool AssemblyShouldBeInstalled(string assemblyPath)
        {
            try
            {
                AssemblyName name = AssemblyName.GetAssemblyName(assemblyPath);
                byte[] token = name.GetPublicKeyToken();
                if (token == null || token.Length == 0)
                {
                    SC_Trace.Write("{0} is not strong named", assemblyPath);
                    return false;
                }
                foreach (string copy in GacCopies(name.Name, false))
                {
                    Version cached = AssemblyName.GetAssemblyName(copy).Version;
                    if (cached != null && name.Version != null && cached >= name.Version)
                    {
                        SC_Trace.Write("{0} {1} is already in the GAC ({2})", name.Name, name.Version, cached);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read assembly {0}: {1}", assemblyPath, ex.Message);
                return false;
            }
        }

        /// <summary>Puts the assembly into the cache; true when it is there afterwards.</summary>
        public static bool GacAssembly(string assemblyPath)
        {
            try
            {
                new System.EnterpriseServices.Internal.Publish().GacInstall(assemblyPath);
                bool installed = AssemblyExistsInGac(AssemblyName.GetAssemblyName(assemblyPath).Name, false);
                SC_Trace.Write("GAC install of {0}: {1}", assemblyPath, installed);
                return installed;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not put {0} into the GAC: {1}", assemblyPath, ex.Message);
                return false;
            }
        }
    }
}
