/*
 * Finds patch packages (.kifx files) under a Patches folder relative to the current directory,
 * keeps the components of those packages that are already installed on this machine, and
 * afterwards does post-patch housekeeping. LoadComponentsForLocalPatches orders the package files,
 * loads each through PackageFactory, asks IsInstalled about every component and marks each
 * accepted component for upgrade. The list it returns is what UpdateRemainingVersions and
 * RenameBinFiles later take as input. UpdateRemainingVersions copies package files into the
 * installed setup folders and rewrites add/remove programs entries with each package's version.
 * RenameBinFiles renames client .bin files so their names carry the version of an installed
 * Setup.exe, and most failures in the file are logged as warnings rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.Package;
using SourceCode.Install.Package.Actions;
using SourceCode.Install.Package.Components;
using SourceCode.Install.Package.Factories;
using IO = SourceCode.Install.Common.Classes.IO;

namespace SourceCode.SetupManager.Files
{
    /// <summary>
    /// Simple class to take care of loading and patching environment for local patching tool.
    /// </summary>
    public static class PatchHelper
    {
        /// <summary>
        /// Final list of components in SharePoint2013
        /// </summary>
        public static readonly List<string> Sp2013Components = new List<string>
        {
            "K2 Client for SharePoint 2013",
            "K2 Server for SharePoint 2013",
            "K2 Setup Manager for SharePoint 2013",
            "K2 smartforms for SharePoint 2013",
            "K2 Workspace for SharePoint 2013",
        };

        /// <summary>
        /// Final list of components in SmartForms
        /// </summary>
        public static readonly List<string> SmartFormsComponents = new List<string>
        {
            "K2 Designer",
            "K2 smartforms for SharePoint",
            "K2 smartforms Runtime",
            "K2 smartforms Server",
            "K2 smartforms Setup Manager",
            "K2 smartforms Process Wizards"
        };

        /// <summary>
        /// Final list of components in BlackPearl
        /// </summary>
        public static readonly List<string> BlackpearlComponents = new List<string>
        {
            "K2 blackpearl Server",
            "K2 blackpearl Setup Manager",
            "K2 Core",
            "K2 Designer for SharePoint",
            "K2 Designer for SharePoint 2010",
            "K2 for SharePoint 2010",
            "K2 for SharePoint 2013 in SharePoint 2010 mode",
            "K2 for Reporting Services",
            "K2 for Visual Studio Core",
            "K2 for Visual Studio 2010",
            "K2 for Visual Studio 2012",
            "K2 for Visual Studio 2013",
            "K2 Package and Deployment",
            "K2 Workspace",
            "K2 for SharePoint",
            "K2 Studio"
        };

        /// <summary>
        /// Final List of components in the smart forms control pack
        /// </summary>
        public static readonly List<string> ControlPackComponents = new List<string>
        {
            "K2 smartforms Control Pack Designer",
            "K2 smartforms Control Pack Runtime",
            "K2 smartforms Control Pack Setup",
            "K2 smartforms Control Pack Server"
        };

        /// <summary>
        /// Update actual version number of remaining components as late as possible.
        /// </summary>
        public static void UpdateRemainingVersions(List<Component> Components)
        {
            // Many components share one package, so each distinct package is collected once, in
            // order of first appearance; List.Contains compares with Equals, so repeated
            // references to the same package are dropped.
            var packages = new List<InstallPackage>();
            foreach (var component in Components)
            {
                if (!packages.Contains(component.Package))
                {
                    SC_Trace.Write("Loaded package: {0}", component.Package.Product);
                    packages.Add(component.Package);
                }
            }

            // The catch sits outside the loop, so an exception from one package's
            // post-configuration also ends processing of every package after it.
            try
            {
                foreach (var pack in packages)
                {
                    // Only these four product identifiers are handled and any other product is
                    // skipped silently; each case pairs a file-name pattern, a destination under
                    // the [INSTALLDIR] variable and the component list whose entries get the
                    // package version.
                    switch (pack.Product)
                    {
                        case "pearl":
                            DoPostConfiguration(pack, "CALRELIO blackpearl*.kifx", Config.GetVariable("[INSTALLDIR]") + "\\Setup\\Patches", BlackpearlComponents);
                            break;
                        case "sp2013":
                            DoPostConfiguration(pack, "K2 for SharePoint*.kifx", Config.GetVariable("[INSTALLDIR]") + "\\K2 for SharePoint 2013 Setup\\Patches", Sp2013Components);
                            break;
                        case "forms":
                            DoPostConfiguration(pack, "K2 smartforms*.kifx", Config.GetVariable("[INSTALLDIR]") + "\\K2 smartforms Setup\\Patches", SmartFormsComponents);
                            break;
                        case "controlpack":
                            DoPostConfiguration(pack, "K2 smartforms Control Pack*.kifx", Config.GetVariable("[INSTALLDIR]") + "\\K2 smartforms Control Pack Setup\\Patches", ControlPackComponents);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                SC_Trace.WriteWarning("Could not update add/remove programs: {0}", e.ToString());
            }
        }

        /// <summary>
        /// Performed tasks needing to occur once all items have been patched.
        /// </summary>
        private static void DoPostConfiguration(InstallPackage package, string kifxName, string directory, List<string> components)
        {
            // put kfx in place
            var kifxLocation = Directory.GetFiles("Patches", kifxName, SearchOption.TopDirectoryOnly);

            // Directory.GetFiles searches only the top level of the relative Patches folder, and
            // each match is copied with overwrite set to true under its own file name, so a rerun
            // replaces earlier copies; no match means nothing is copied.
            foreach (var kifx in kifxLocation)
            {
                IO.CopyFile(kifx, Path.Combine(directory, Path.GetFileName(kifx)), true);
            }

            // update registry
            foreach (var comp in components)
            {
                // Each component is updated inside its own try, so any exception from the
                // ComponentIdPairs lookup or the registry update is logged and the loop goes on;
                // every component in the list receives the same package version.
                try
                {
                    SC_Trace.Write("Update add/remove programs for component: {0}", comp);
                    Component.UpdateAddRemovePrograms(Component.ComponentIdPairs[comp], comp, package.Version);
                }
                catch (Exception)
                {
                    SC_Trace.WriteWarning("Could not update add/remove programs");
                }
            }
        }

        /// <summary>
        /// Rename bin files to match installed version, until final SP1 code is built.
        /// </summary>
        internal static void RenameBinFiles(List<Component> components)
        {
            // Runs only when the set contains that setup manager component, compared ignoring
            // case; otherwise it returns before anything is logged.
            var spFound = components.Any(c => c.Name.Equals("K2 Setup Manager for SharePoint 2013", StringComparison.OrdinalIgnoreCase));
            if (!spFound)
                return;

            SC_Trace.WriteIndent("Start rename bin files");
            try
            {
                // The path ends with a backslash, and Path.Combine later appends file names to it
                // directly.
                var clientBin = Config.GetVariable("[INSTALLDIR]") + "K2 SmartForms Designer\\Workflow\\ClientBin\\";
                if (!Directory.Exists(clientBin))
                {
                    SC_Trace.Write("Only rename when the clientbin directory exists.");
                    return;
                }

                var files = new List<string>();

                // Only components of the sp2013 package contribute: each InstallFile target whose
                // name ends in .bin is looked up in clientBin, and only files already present
                // there are collected.
                foreach (var component in components)
                {
                    if (component.Package.Product != "sp2013")
                    {
                        SC_Trace.Write("Skip product: {0}", component.Package.Product);
                        continue;
                    }

                    foreach (var target in component.Targets)
                    {
                        var file = target.Action as InstallFile;
                        if (file != null && file.Name.EndsWith(".bin"))
                        {
                            var newFile = Path.Combine(clientBin, file.Name);
                            if (File.Exists(newFile))
                            {
                                files.Add(newFile);
                                SC_Trace.Write("Found bin file tor rename: {0}", files.Last());
                            }
                            else
                            {
                                SC_Trace.Write("File does not exist, skipping");
                            }

                        }
                    }
                }

                // The version is read once from the FileVersion of Setup.exe under the install
                // directory and applied to every collected file.
                var version = FileVersionInfo.GetVersionInfo(Path.Combine(Config.GetVariable("[INSTALLDIR]"), @"K2 smartforms Setup\Setup.exe")).FileVersion;
                foreach (var file in files)
                {
                    // Each rename has its own try, so one failing file is logged and the others
                    // are still renamed.
                    try
                    {
                        SC_Trace.Write("Found file to rename");
                        var name = Path.GetFileName(file);
                        SC_Trace.Write("Current name: {0}", name);
                        name = Regex.Replace(name, @"\.\d+\.\d+\.\d+\.\d*\.bin", string.Empty);
                        SC_Trace.Write("Trimmed name: {0}", name);
                        name = Path.Combine(clientBin, name + "." + version + ".bin");
                        SC_Trace.Write("New name: {0}", name);
                        // An existing target is never overwritten; this also covers a file already
                        // named for the current version, which leaves it where it is.
                        if (!File.Exists(name))
                        {
                            SC_Trace.Write("File does not exists, renaming");
                            File.Move(file, name);
                        }
                        else
                        {
                            SC_Trace.Write("File already exists, skipping");
                        }
                    }
                    catch (Exception e)
                    {
                        SC_Trace.Write("Issue renaming file: {0}", e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                SC_Trace.WriteWarning("Could not rename bin files; {0}", e.ToString());
            }
            SC_Trace.WriteUnindent("End rename bin files");
        }

        /// <summary>
        /// Convert product identifiers into friendly names
        /// </summary>
        public static string GetFriendlyName(string productName)
        {
            // Maps the four product identifiers used in UpdateRemainingVersions to display names;
            // any other value, null included, falls to the default.
            switch (productName)
            {
                case "pearl":
                    return "K2 blackpearl";
                case "forms":
                    return "K2 smartforms";
                case "sp2013":
                    return "K2 for SharePoint";
                case "controlpack":
                    return "K2 smartforms Control Pack";
                default:
                    return "K2";
            }
        }

        /// <summary>
        /// Logic to determine if we should patch.
        /// </summary>
        public static bool IsInstalled(string displayName, string componentName)
        {
            // Stays false unless one of the branches below finds a matching installed product.
            var result = false;

            SC_Trace.Write("Check if {0} is installed", displayName);
            // For these two display names an exact version string is looked up first. If that is
            // absent, a second lookup checks for the already-patched version, so the component
            // still counts as installed when the patch is already on the machine.
            if (displayName == "K2 smartforms for SharePoint")
            {
                SC_Trace.Write("Special case, matching exact name string");
                result = InstallChecker.IsProductInstalledfromNamePart("K2 for SharePoint 2013 in SharePoint 2010 mode 4.6.9 (4.12165.1650.1)", false, true);
                if (!result)
                {
                    SC_Trace.Write("Special case criteria not met, check if patch is already installed.");
                    result = InstallChecker.IsProductInstalledfromNamePart("K2 smartforms for SharePoint 4.6.10", false, true);
                }
            }
            else if (displayName == "K2 for SharePoint 2013 in SharePoint 2010 mode")
            {
                SC_Trace.Write("Special case, matching exact name string");
                result = InstallChecker.IsProductInstalledfromNamePart("K2 for SharePoint 2013 in SharePoint 2010 mode 4.6.9 (4.12060.1640.1)", false, true);
                if (!result)
                {
                    SC_Trace.Write("Special case criteria not met, check if patch is already installed.");
                    result = InstallChecker.IsProductInstalledfromNamePart("K2 for SharePoint 2013 in SharePoint 2010 mode 4.6.10", false, true);
                }
            }
            else if (displayName == "K2 for SharePoint")
            {
                // Gates on process bitness: a component whose name starts with "x64" counts only
                // in a 64-bit process (IntPtr.Size 8), any other only in a 32-bit process (size
                // 4). The mismatched one keeps false, so at most one of the pair is accepted.
                if (componentName.StartsWith("x64"))
                {
                    if (IntPtr.Size == 8) result = InstallChecker.IsProductInstalledfromNamePart(displayName, false, false);
                }
                else
                {
                    if (IntPtr.Size == 4) result = InstallChecker.IsProductInstalledfromNamePart(displayName, false, false);
                }
            }
            else
            {
                // Every other display name uses a plain name-part lookup with the same flags as
                // the bitness branch.
                result = InstallChecker.IsProductInstalledfromNamePart(displayName, false, false);
            }

            SC_Trace.Write("Component: {0} is installed: {1}", displayName, result);
            return result;
        }

        /// <summary>
        /// Get the install directory from the installed path of k2 core
        /// </summary>
        public static string GetMachineInstallDir()
        {
            // The install directory is found through the GUID of the installed CALRELIO Core product.
            return InstallChecker.GetInstallDirectoryByGUID(
                InstallChecker.GetGUIDfromNamePart(new[] { "CALRELIO Core" }, false));
        }

        /// <summary>
        /// Cross check the kifx files against components installed.
        /// </summary>
        public static List<Component> LoadComponentsForLocalPatches()
        {
            // Pairs with the WriteUnindent at the end, and every path reaches it because load
            // failures are caught per package.
            SC_Trace.WriteIndent("Start LoadComponentsForLocalPatches");
            var components = new List<Component>();
            // Without a Patches folder in the current directory an empty list is returned.
            if (Directory.Exists("Patches"))
            {
                // Unlike the copy step in DoPostConfiguration, this search includes subfolders.
                var files = Directory.GetFiles("Patches", "*.kifx", SearchOption.AllDirectories).ToList();
                var newOrder = new List<string>();

                // Orders packages by product prefix, in the sequence of these four calls. The
                // prefixes cannot overlap: "K2 smartforms Control Pack 4..." does not match "K2
                // smartforms 4" because a "C" follows "smartforms ". So no file is added twice,
                // and the count check below is reliable.
                newOrder.AddRange(files.Where(t => Path.GetFileName(t).StartsWith("CALRELIO blackpearl 4")));
                newOrder.AddRange(files.Where(t => Path.GetFileName(t).StartsWith("K2 smartforms 4")));
                newOrder.AddRange(files.Where(t => Path.GetFileName(t).StartsWith("K2 smartforms Control Pack 4")));
                newOrder.AddRange(files.Where(t => Path.GetFileName(t).StartsWith("K2 for SharePoint 4")));

                // pick up any anomalies
                if (newOrder.Count < files.Count)
                {
                    // Files matching none of the prefixes are appended after the ordered groups,
                    // in the order Directory.GetFiles returned them.
                    foreach (var file in files)
                    {
                        if (!newOrder.Contains(file))
                        {
                            SC_Trace.Write("Add missed kifx: {0}", file);
                            newOrder.Add(file);
                        }
                    }
                }

                foreach (var kifx in newOrder)
                {
                    SC_Trace.Write("Load kifx: {0}", kifx);
                    // A package that fails to load or link is logged and skipped, and components
                    // already added from it stay in the result.
                    try
                    {
                        var installKifx = PackageFactory.Load(kifx);
                        foreach (Component comp in installKifx.Components.OfType<Component>())
                        {
                            SC_Trace.Write("Loading component: {0}", comp.Name);
                            // IsInstalled receives the display name for the lookup and the
                            // component name for the x64 check.
                            if (IsInstalled(comp.DisplayName, comp.Name))
                            {
                                // Package data is loaded once, only when at least one of its
                                // components is installed, so packages with no installed component
                                // never load their data.
                                if (!installKifx.DataLoaded)
                                {
                                    SC_Trace.Write("Load package data");
                                    installKifx.LoadData(true);
                                }

                                // Each accepted component is linked, added to the result and set
                                // to Upgrade, which is the list UpdateRemainingVersions and
                                // RenameBinFiles later take.
                                SC_Trace.Write("Link component");
                                comp.LinkComponent();
                                components.Add(comp);
                                comp.ComponentAction = ComponentAction.Upgrade;
                            }
                            else
                            {
                                SC_Trace.Write("Do not link component");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        SC_Trace.WriteWarning("Could not load patch: {0}", e.ToString());
                    }
                }
            }
            else
            {
                SC_Trace.Write("No patches found to load");
            }
            // Logs the number of accepted components, which is zero when no folder or no installed
            // component was found.
            SC_Trace.WriteUnindent("End LoadComponentsForLocalPatches, loaded: {0} components", components.Count);
            return components;
        }

    }
}
