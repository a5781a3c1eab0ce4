using System;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Decides upgrade-only steps from the version the machine had before this run
    /// ([PREVIOUS_INSTALLED_VERSION]).
    /// </summary>
    public static class VersionChecker
    {
        /// <summary>
        /// How the previous version must relate to the given one.
        /// </summary>
        public enum VersionCompare
        {
            /// <summary>Previous version lower than the given one.</summary>
            LessThan,
            /// <summary>
            /// Previous version higher than the given one in major, minor or build; the fix
            /// (revision) number is left out, so a fix of the given build is not "larger".
            /// </summary>
            LargerThanNotFix
        }

        /// <summary>
        /// True when this run upgrades from a version that relates to <paramref name="version"/> as
        /// <paramref name="compare"/> says. A first install (no previous version) is never an
        /// upgrade, and a previous version that can't be read counts as no match.
        /// </summary>
        public static bool IsUpgrading(string previousVersion, VersionCompare compare, string version)
        {
            if (string.IsNullOrEmpty(previousVersion))
            {
                SC_Trace.Write("No previous version: not an upgrade.");
                return false;
            }

            Version previous;
            Version given;
            if (!Version.TryParse(previousVersion.Trim(), out previous) || !Version.TryParse(version, out given))
            {
                SC_Trace.Write("Could not compare versions '{0}' and '{1}'.", previousVersion, version);
                return false;
            }

            bool result;
            switch (compare)
            {
                case VersionCompare.LessThan:
                    result = previous < given;
                    break;
                case VersionCompare.LargerThanNotFix:
                    result = WithoutFix(previous) > WithoutFix(given);
                    break;
                default:
                    result = false;
                    break;
            }

            SC_Trace.Write("Upgrading from {0}, {1} {2}: {3}", previousVersion, compare, version, result);
            return result;
        }

        private static Version WithoutFix(Version version)
        {
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0));
        }
    }
}
