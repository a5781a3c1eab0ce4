/*
 * Holds the Windows version read once per process and checks it against version limits. The first
 * read of Current calls Read, which starts from Environment.OSVersion and overrides it from the
 * registry. Read also decides whether the system is a server. The constructor then passes the
 * version and the server flag to Classify, which picks the OSVersion value. IsValid compares the
 * cached version with a limit, but only on the parts the limit gives.
 */
using System;
using Microsoft.Win32;
using SourceCode.Install.Common.Classes;

namespace SourceCode.Install.Classes
{
    /// <summary>
    /// The version of Windows this setup runs on. Read from the registry, because
    /// Environment.OSVersion reports 6.2 on every later release to a program without a
    /// compatibility manifest.
    /// </summary>
    public class OperatingSystemVersion
    {
        #region Fields

        private const string CurrentVersionKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        private const string ProductOptionsKey = @"SYSTEM\CurrentControlSet\Control\ProductOptions";

        /// <summary>
        /// Filled on the first read of Current and returned unchanged after that.
        /// </summary>
        private static OperatingSystemVersion _current;

        private readonly Version _version;
        private readonly OSVersion _osVersion;

        #endregion

        #region Constructor

        private OperatingSystemVersion(Version version, bool isServer)
        {
            _version = version;
            _osVersion = Classify(version, isServer);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The running system, read once.
        /// </summary>
        public static OperatingSystemVersion Current
        {
            get
            {
                if (_current == null)
                {
                    _current = Read();
                }
                return _current;
            }
        }

        /// <summary>
        /// "major.minor.build", for example "6.1.7601".
        /// </summary>
        public string VersionString
        {
            // Build is -1 when the version has only two parts, so Version(6, 1) shows as "6.1.0".
            get { return string.Format("{0}.{1}.{2}", _version.Major, _version.Minor, Math.Max(_version.Build, 0)); }
        }

        public OSVersion OSVersion
        {
            get { return _osVersion; }
        }

        #endregion

        #region IsValid

        /// <summary>
        /// Checks the running system against a version limit from a product action
        /// ("var(MinOsVersion>6.1)"). Only as many parts as the limit gives are compared, so with
        /// "6.1" every 6.1 build is both within a minimum and within a maximum of 6.1. A limit
        /// that is not a version passes nothing.
        /// </summary>
        public static bool IsValid(bool isMaximum, string version)
        {
            Version limit;
            // Surrounding spaces and single quotes are dropped, so "'6.1'" parses as 6.1.
            if (string.IsNullOrEmpty(version) || !Version.TryParse(version.Trim().Trim('\''), out limit))
            {
                SC_Trace.Write("Invalid OS version limit: {0}", version);
                return false;
            }

            Version current = Current._version;
            int[] currentParts = { current.Major, current.Minor, Math.Max(current.Build, 0), Math.Max(current.Revision, 0) };
            // Parts the limit leaves out are -1, and the loop stops at the first of them or at the
            // first part that differs. Example: current 6.1.7601 against "6.2" compares 6 with 6,
            // then 1 with 2, giving -1. That passes a maximum and fails a minimum.
            int[] limitParts = { limit.Major, limit.Minor, limit.Build, limit.Revision };

            int comparison = 0;
            for (int i = 0; i < limitParts.Length && limitParts[i] >= 0 && comparison == 0; i++)
            {
                comparison = currentParts[i].CompareTo(limitParts[i]);
            }

            bool valid = isMaximum ? comparison <= 0 : comparison >= 0;
            SC_Trace.Write("OS version {0} {1} {2}: {3}", Current.VersionString, isMaximum ? "within maximum" : "within minimum", version, valid);
            return valid;
        }

        #endregion

        #region Helpers

        private static OperatingSystemVersion Read()
        {
            // This value is kept when the platform is not NT or the registry gives nothing better.
            Version version = Environment.OSVersion.Version;
            bool isServer = false;

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CurrentVersionKey))
                    {
                        if (key != null)
                        {
                            object major = key.GetValue("CurrentMajorVersionNumber");
                            object minor = key.GetValue("CurrentMinorVersionNumber");
                            object build = key.GetValue("CurrentBuildNumber");
                            int buildNumber;
                            // A missing or non-numeric build falls back to the Environment build,
                            // or 0 when that is undefined.
                            if (!int.TryParse(Convert.ToString(build), out buildNumber))
                            {
                                buildNumber = Math.Max(version.Build, 0);
                            }

                            Version registryVersion;
                            // The numeric major and minor values win when both exist. Otherwise
                            // the CurrentVersion string (such as "6.3") supplies them, keeping the
                            // build read above.
                            if (major != null && minor != null)
                            {
                                version = new Version(Convert.ToInt32(major), Convert.ToInt32(minor), buildNumber);
                            }
                            else if (Version.TryParse(Convert.ToString(key.GetValue("CurrentVersion")), out registryVersion))
                            {
                                version = new Version(registryVersion.Major, registryVersion.Minor, buildNumber);
                            }
                        }
                    }
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ProductOptionsKey))
                    {
                        string productType = key == null ? null : Convert.ToString(key.GetValue("ProductType"));
                        // A missing key or value means a workstation; any non-empty ProductType
                        // other than "WinNT" counts as a server.
                        isServer = !string.IsNullOrEmpty(productType) && !productType.Equals("WinNT", StringComparison.OrdinalIgnoreCase);
                    }
                }
                catch (Exception ex)
                {
                    // When only the second key fails, the version read from the first key is kept
                    // and the system counts as a workstation.
                    SC_Trace.Write("Could not read the OS version from the registry: {0}", ex.Message);
                }
            }

            return new OperatingSystemVersion(version, isServer);
        }

        private static OSVersion Classify(Version version, bool isServer)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return OSVersion.Unknown;
            }
            if (version.Major == 5)
            {
                // 5.2 and later 5.x releases are treated as Windows 2003; 5.0 and 5.1 as XP.
                return version.Minor >= 2 ? OSVersion.Windows2003 : OSVersion.WindowsXP;
            }
            if (version.Major == 6)
            {
                // A 6.x minor above 3 matches no case and ends as Unknown, because the major-10
                // check below does not apply.
                switch (version.Minor)
                {
                    case 0:
                        return isServer ? OSVersion.Windows2008 : OSVersion.WindowsVista;
                    case 1:
                        return isServer ? OSVersion.Windows2008R2 : OSVersion.Windows7;
                    case 2:
                        return isServer ? OSVersion.Windows2012 : OSVersion.Windows8;
                    case 3:
                        return isServer ? OSVersion.Windows2012R2 : OSVersion.Windows81;
                }
            }
            if (version.Major >= 10)
            {
                // Every major version from 10 up maps to Windows 10, or to 2016 on a server.
                return isServer ? OSVersion.Windows2016 : OSVersion.Windows10;
            }
            return OSVersion.Unknown;
        }

        #endregion
    }
}
