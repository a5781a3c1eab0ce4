using System;
using System.Collections.Generic;
using System.IO;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>Removes the product's assemblies from the global assembly cache.</summary>
    public static class FileRegister
    {
        private const string ProductAssemblyPrefix = "SourceCode.";
        private const string FormsAssemblyPrefix = "SourceCode.Forms";

        /// <summary>Removes every product assembly from the cache; returns their names, comma separated.</summary>
        public static string RemoveGACFiles()
        {
            return RemoveGACFiles(ProductAssemblyPrefix);
        }

        /// <summary>Removes the forms product's assemblies from the cache; returns their names.</summary>
        public static string RemoveSmartFormsGACFiles()
        {
            return RemoveGACFiles(FormsAssemblyPrefix);
        }

        /// <summary>
        /// Removes from the cache every assembly whose name starts with the prefix (a full name
        /// removes that assembly only); returns the names removed, comma separated.
        /// </summary>
        public static string RemoveGACFiles(string assemblyNamePrefix)
        {
            List<string> removed = new List<string>();
            // Made when there is a copy to remove, inside its try: where the cache's publisher is
            // not there (Mono has none) each copy fails and is traced, as GacInfo.GacInstall does,
            // rather than failing the install that calls this.
            System.EnterpriseServices.Internal.Publish publish = null;
            foreach (string root in GacInfo.GacRoots())
            {
                string[] nameFolders;
                try
                {
                    nameFolders = Directory.GetDirectories(root, assemblyNamePrefix + "*");
                }
                catch (Exception ex)
                {
                    SC_Trace.Write("Could not read {0}: {1}", root, ex.Message);
                    continue;
                }
                foreach (string nameFolder in nameFolders)
                {
                    string name = Path.GetFileName(nameFolder);
                    foreach (string copy in GacInfo.GacCopies(name, false))
                    {
                        try
                        {
                            if (publish == null)
                            {
                                publish = new System.EnterpriseServices.Internal.Publish();
                            }
                            publish.GacRemove(copy);
                            if (!File.Exists(copy) && !removed.Contains(name))
                            {
                                removed.Add(name);
                            }
                        }
                        catch (Exception ex)
                        {
                            SC_Trace.Write("Could not remove {0} from the GAC: {1}", copy, ex.Message);
                        }
                    }
                }
            }
            SC_Trace.Write("Removed from the GAC: {0}", string.Join(", ", removed.ToArray()));
            return string.Join(", ", removed.ToArray());
        }
    }
}
