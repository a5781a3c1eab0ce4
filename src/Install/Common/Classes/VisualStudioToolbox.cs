using System;
using Microsoft.Win32;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>The Visual Studio toolboxes the client components add items to.</summary>
    public static class VisualStudioToolbox
    {
        // The toolbox package of Visual Studio; its "Default Items" value is the stamp Visual
        // Studio compares on start, and a new stamp makes it rebuild the toolbox.
        private const string ToolboxPackage = @"Packages\{ab85df7a-ee9a-42cb-877e-e96781a6e60e}\Toolbox";
        private static readonly string[] VsVersions = { "8.0", "9.0", "10.0", "11.0", "12.0" };

        /// <summary>
        /// Gives every installed Visual Studio (2005 to 2013, 64- and 32-bit registry views) a new
        /// toolbox stamp, so that each rebuilds its toolbox without the removed items on its next
        /// start. Returns false when a stamp could not be written.
        /// </summary>
        public static bool ResetToolBoxes()
        {
            bool success = true;
            foreach (string version in VsVersions)
            {
                foreach (string root in new string[] { @"SOFTWARE\Microsoft\VisualStudio\", @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\" })
                {
                    string path = root + version + @"\" + ToolboxPackage;
                    try
                    {
                        using (RegistryKey toolbox = Registry.LocalMachine.OpenSubKey(path, true))
                        {
                            if (toolbox == null)
                            {
                                continue;
                            }
                            int stamp;
                            object current = toolbox.GetValue("Default Items");
                            int.TryParse(current == null ? "0" : current.ToString(), out stamp);
                            toolbox.SetValue("Default Items", (stamp + 1).ToString());
                            SC_Trace.Write("Reset toolbox of Visual Studio {0} ({1})", version, path);
                        }
                    }
                    catch (Exception ex)
                    {
                        SC_Trace.Write("Could not reset the toolbox at {0}: {1}", path, ex.Message);
                        success = false;
                    }
                }
            }
            return success;
        }
    }
}
