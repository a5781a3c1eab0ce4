using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Win32;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Common
{
    /// <summary>
    /// A software dependency of a component: one or more alternatives, any one of which satisfies
    /// it (or, when Inverted, none of which may be installed). Each alternative is a string[8]:
    /// [0] product code (GUID), [1] display name, [2] minimum version, [3] extra text shown with the
    /// name, [4] "true" when [1] is matched as part of an installed product's name, [5] and [6] the
    /// installed version and product code found for it (filled in by the check), [7] the text
    /// shown when any later version also satisfies ("or higher").
    /// Also holds the version and OS checks the start and the panels use.
    /// </summary>
    public class Dependency
    {
        private const int GUID = 0;
        private const int NAME = 1;
        private const int VERSION = 2;
        private const int TEXT = 3;
        private const int NAMEPART = 4;
        private const int FOUNDVERSION = 5;
        private const int FOUNDGUID = 6;
        private const int ORHIGHER = 7;

        private readonly List<string[]> _dependantInfo = new List<string[]>();
        private readonly bool _inverted;

        /// <summary>The alternative found installed (for an inverted dependency: the one that is present), or null.</summary>
        public string[] _installedDependant;

        public Dependency(List<string[]> dependantInfo, bool inverted)
        {
            foreach (string[] info in dependantInfo)
            {
                this._dependantInfo.Add(Normalise(info));
            }
            this._inverted = inverted;
        }

        /// <summary>
        /// Reads a dependency of Product.Config: &lt;Dependency inverted="false"&gt; with one
        /// &lt;Product guid="{...}" name="..." version="..." text="..." namepart="false" orhigher="..."/&gt;
        /// per alternative. A dependency element with those attributes itself and no children is a
        /// single alternative.
        /// </summary>
        public Dependency(XmlNode dependencyNode)
        {
            string inverted = SC_Services.Attribute(dependencyNode, "inverted", "invert");
            this._inverted = inverted.Equals("true", StringComparison.OrdinalIgnoreCase) || inverted == "1";

            foreach (XmlNode child in dependencyNode.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    this._dependantInfo.Add(FromNode(child));
                }
            }
            if (this._dependantInfo.Count == 0)
            {
                this._dependantInfo.Add(FromNode(dependencyNode));
            }
        }

        public List<string[]> DependantInfo
        {
            get { return this._dependantInfo; }
        }

        /// <summary>The dependency names software that must not be installed.</summary>
        public bool Inverted
        {
            get { return this._inverted; }
        }

        /// <summary>
        /// The dependency is met: some alternative is installed at the version asked for, or, when
        /// inverted, none is. Read from the machine each time, since setup installs between reads.
        /// </summary>
        public bool DependantInstalled
        {
            get
            {
                this._installedDependant = null;
                foreach (string[] info in this._dependantInfo)
                {
                    if (IsAlternativeInstalled(info))
                    {
                        this._installedDependant = info;
                        break;
                    }
                }
                if (this._inverted)
                {
                    // The panel names the absent software from [1] of the first entry.
                    bool present = this._installedDependant != null;
                    this._installedDependant = null;
                    return !present;
                }
                return this._installedDependant != null;
            }
        }

        private static bool IsAlternativeInstalled(string[] info)
        {
            string guid = info[GUID];
            string name = info[NAME];
            string version = info[VERSION];
            bool namePart = info[NAMEPART].Equals("true", StringComparison.OrdinalIgnoreCase);

            string foundGuid = string.Empty;
            if (guid.Length > 0 && InstallChecker.IsProductInstalledByGUID(guid))
            {
                foundGuid = guid;
            }
            else if (guid.Length == 0 && name.Length > 0)
            {
                foundGuid = namePart
                    ? InstallChecker.GetGUIDfromNamePart(new string[] { name }, false)
                    : InstallChecker.GetGUIDfromName(name);
            }
            if (string.IsNullOrEmpty(foundGuid))
            {
                return false;
            }

            string foundVersion = InstallChecker.GetInstallVersionByGUID(foundGuid);
            info[FOUNDGUID] = foundGuid;
            info[FOUNDVERSION] = foundVersion;
            return CheckVersion(foundVersion, version);
        }

        private static string[] FromNode(XmlNode node)
        {
            string[] info = new string[8];
            info[GUID] = SC_Services.Attribute(node, "guid", "productcode");
            info[NAME] = SC_Services.Attribute(node, "name", "displayname");
            info[VERSION] = SC_Services.Attribute(node, "version");
            info[TEXT] = SC_Services.Attribute(node, "text", "info");
            info[NAMEPART] = SC_Services.Attribute(node, "namepart");
            info[ORHIGHER] = SC_Services.Attribute(node, "orhigher");
            return Normalise(info);
        }

        // The panel calls Equals on the elements, so none may be null.
        private static string[] Normalise(string[] info)
        {
            string[] full = new string[8];
            for (int i = 0; i < full.Length; i++)
            {
                full[i] = (info != null && i < info.Length && info[i] != null) ? info[i] : string.Empty;
            }
            return full;
        }

        #region Version checks

        /// <summary>
        /// Compares two dotted versions part by part, numerically where both parts are numbers;
        /// missing parts count as 0 and an empty version is lower than any other.
        /// Returns 1 when leftVersion is newer, -1 when older, 0 when equal.
        /// </summary>
        public static int ValidateVersion(string leftVersion, string rightVersion)
        {
            leftVersion = (leftVersion ?? string.Empty).Trim();
            rightVersion = (rightVersion ?? string.Empty).Trim();
            if (leftVersion.Length == 0 || rightVersion.Length == 0)
            {
                return leftVersion.Length == rightVersion.Length ? 0 : (leftVersion.Length == 0 ? -1 : 1);
            }

            string[] left = leftVersion.Split('.');
            string[] right = rightVersion.Split('.');
            int count = Math.Max(left.Length, right.Length);
            for (int i = 0; i < count; i++)
            {
                string l = i < left.Length ? left[i].Trim() : "0";
                string r = i < right.Length ? right[i].Trim() : "0";
                long ln, rn;
                int result;
                if (long.TryParse(l, out ln) && long.TryParse(r, out rn))
                {
                    result = ln.CompareTo(rn);
                }
                else
                {
                    result = string.Compare(l, r, StringComparison.OrdinalIgnoreCase);
                }
                if (result != 0)
                {
                    return result > 0 ? 1 : -1;
                }
            }
            return 0;
        }

        /// <summary>The version is at least the one required; nothing required always passes.</summary>
        public static bool CheckVersion(string sVersion, string sVersionRequired)
        {
            if (string.IsNullOrEmpty(sVersionRequired))
            {
                return true;
            }
            if (string.IsNullOrEmpty(sVersion))
            {
                return false;
            }
            return ValidateVersion(sVersion, sVersionRequired) >= 0;
        }

        /// <summary>
        /// The OS as "platform.major.minor.servicepackmajor.servicepackminor", platform being the
        /// PlatformID number (2 for Windows NT), so that Vista / Server 2008 is 2.6.0.x.x.
        /// </summary>
        public static string GetOSVersion()
        {
            OperatingSystem os = Environment.OSVersion;
            int spMajor = 0;
            int spMinor = 0;
            string sp = os.ServicePack ?? string.Empty;
            if (sp.StartsWith("Service Pack ", StringComparison.OrdinalIgnoreCase))
            {
                string[] parts = sp.Substring("Service Pack ".Length).Split('.');
                int.TryParse(parts[0], out spMajor);
                if (parts.Length > 1)
                {
                    int.TryParse(parts[1], out spMinor);
                }
            }
            return string.Format("{0}.{1}.{2}.{3}.{4}", (int)os.Platform, os.Version.Major, os.Version.Minor, spMajor, spMinor);
        }

        /// <summary>
        /// An IIS sub-component is installed, for the IIS major version given, as IIS setup records
        /// it under HKLM\SOFTWARE\Microsoft\InetStp\Components. The friendly names the callers use
        /// map to the value names there; any other name is looked up as the value name itself.
        /// </summary>
        public static bool checkISSSubComponents(int iisMajorVersion, string subComponent)
        {
            try
            {
                using (RegistryKey inetStp = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\InetStp"))
                {
                    if (inetStp == null || Convert.ToInt32(inetStp.GetValue("MajorVersion", 0)) != iisMajorVersion)
                    {
                        return false;
                    }
                }

                string valueName = subComponent;
                if (subComponent.IndexOf("Management Tools", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    valueName = "ManagementConsole";
                }
                using (RegistryKey components = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\InetStp\Components"))
                {
                    return components != null && Convert.ToInt32(components.GetValue(valueName, 0)) == 1;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not check IIS component {0}: {1}", subComponent, ex.Message);
                return false;
            }
        }

        #endregion
    }
}
