/*
 * Holds a process-wide list of install packages that starts empty; the setter replaces the whole
 * list.
 */
using System.Collections.Generic;
using SourceCode.Install.Package;

namespace SourceCode.SetupManager.UI.Panels.Simple
{
    public static class InstallState
    {
        private static List<InstallPackage> _currentPackages = new List<InstallPackage>();

        public static List<InstallPackage> CurrentPackages
        {
            get { return _currentPackages; }
            set { _currentPackages = value; }
        }

    }
}
