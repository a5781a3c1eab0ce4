/*
 * Checks the installed-product layer against real HKLM registry keys and a temp folder, each test
 * instance making its own random product code and display name so tests don't see each other's
 * entries. RegisterProduct writes the Uninstall entry that InstallChecker reads; the patch and
 * msiexec tests then add or remove Windows Installer data and check that InstallChecker and
 * Dependency report each change. The constructor must turn caching off before any check, and
 * Dispose deletes the keys under both roots and the folder whatever the test left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using Xunit;

namespace SetupManager.Tests
{
    /// <summary>
    /// The installed-product layer: what InstallChecker reads from the registry as Windows
    /// Installer leaves it, what the msiexec stand-in writes there, and the Dependency rules the
    /// dependency panel shows. Every product code here is made up for the test and removed after.
    /// </summary>
    public class WindowsTests : IDisposable
    {
        /// <summary>
        /// Per-product entries live under this key, named by the braced product code.
        /// </summary>
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        /// <summary>
        /// S-1-5-18 is the LocalSystem SID; its products are keyed by the packed form of the
        /// product code, which is why Dispose and the patch test go through PackGuid.
        /// </summary>
        private const string UserDataKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\";

        /// <summary>
        /// Braced and upper-case, the form in which product codes appear as Uninstall subkey names.
        /// </summary>
        private readonly string _product = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
        /// <summary>
        /// The random suffix keeps the exact name unique, so GetGUIDfromName can only find this
        /// test's product.
        /// </summary>
        private readonly string _name = "Windows Tests Product " + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "WindowsTests" + Guid.NewGuid().ToString("N").Substring(0, 8));

        public WindowsTests()
        {
            Directory.CreateDirectory(_folder);
            // Without this, a check made before RegisterProduct or removal could return a stale
            // answer afterwards, as the inverted dependency and msiexec tests would show.
            InstallChecker.CachingEnabled = false;
        }

        public void Dispose()
        {
            // False means no exception when the key is absent, as after a test that never
            // registered or already removed the product.
            Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + _product, false);
            Registry.LocalMachine.DeleteSubKeyTree(UserDataKey + InstallChecker.PackGuid(_product), false);
            Directory.Delete(_folder, true);
        }

        private void RegisterProduct(string version)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UninstallKey + _product))
            {
                key.SetValue("DisplayName", _name);
                key.SetValue("DisplayVersion", version);
                key.SetValue("InstallLocation", _folder);
                // A DWORD value of 1, the type and value Windows Installer writes for products it
                // manages.
                key.SetValue("WindowsInstaller", 1, RegistryValueKind.DWord);
            }
        }

        [Fact]
        public void InstalledVersionBelowThisReleaseIsAnUpgradeAndAMissingProductIsNot()
        {
            RegisterProduct("4.6.9.0");

            // Registry key names ignore case, so a lower-case code still finds the upper-case key.
            Assert.True(InstallChecker.IsProductInstalledByGUID(_product.ToLowerInvariant()));
            Assert.True(InstallChecker.IsProductInstalledfromNamePart(_name.Substring(0, 20)));
            Assert.Equal(_product, InstallChecker.GetGUIDfromName(_name));
            Assert.Equal(_folder, InstallChecker.GetInstallDirectoryByGUID(_product));
            // ExecScenarioHandler: Global.CheckVersion(installed, this version) < 0 means upgrade.
            Assert.Equal(-1, Dependency.ValidateVersion(InstallChecker.GetInstallVersionByGUID(_product), "4.10.0.0"));
            Assert.Equal(0, Dependency.ValidateVersion(InstallChecker.GetInstallVersionByGUID(_product), "4.6.9"));

            string absent = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            Assert.False(InstallChecker.IsProductInstalledByGUID(absent));
            // An unknown product yields an empty version, not null.
            Assert.Equal(string.Empty, InstallChecker.GetInstallVersionByGUID(absent));
            // The empty version ranks below any real one, so a missing product reads as older.
            Assert.Equal(-1, Dependency.ValidateVersion(InstallChecker.GetInstallVersionByGUID(absent), "4.6.9.0"));
        }

        [Fact]
        public void PatchCountsAsInstalledOnlyWhenWindowsInstallerListsItAsApplied()
        {
            RegisterProduct("4.6.9.0");
            string patch = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            string msp = Path.Combine(_folder, "update.msp");
            File.WriteAllText(msp, "PatchCode=" + patch + "\nTargetProductCode=" + _product + "\nProductVersion=4.6.10.0\n");

            // Install.2.cs applies a patch only when it brings the product to a later version.
            Assert.True(new Version(InstallChecker.GetmspUpdatedVersion(msp)).CompareTo(new Version(InstallChecker.GetInstallVersionByGUID(_product))) > 0);
            // No Patches key exists yet, so the patch is not installed.
            Assert.False(InstallChecker.IsProductPatchInstalled(_product, InstallChecker.GetmspGUID(msp)));

            // The patch entry sits under the product's packed code, then Patches, then the patch's
            // packed code.
            string patchKey = UserDataKey + InstallChecker.PackGuid(_product) + @"\Patches\" + InstallChecker.PackGuid(patch);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(patchKey))
            {
                // A State other than 1 is not taken as applied.
                key.SetValue("State", 2, RegistryValueKind.DWord);
            }
            Assert.False(InstallChecker.IsProductPatchInstalled(_product, InstallChecker.GetmspGUID(msp)));

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(patchKey))
            {
                key.SetValue("State", 1, RegistryValueKind.DWord);
            }
            // State 1 is the only value here that makes the patch count.
            Assert.True(InstallChecker.IsProductPatchInstalled(_product, InstallChecker.GetmspGUID(msp)));
        }

        [Fact]
        public void MsiexecInstallIsSeenByInstallCheckerAndRemoveTakesItAway()
        {
            // msiexec (the stand-in and its script) is built beside the program, as on PATH for setup.sh.
            string output = AppDomain.CurrentDomain.BaseDirectory;
            // Prepending the output folder makes its msiexec the one found first on PATH.
            Environment.SetEnvironmentVariable("PATH", output + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            string package = Path.Combine(_folder, "product.msi");
            File.WriteAllText(package, "ProductCode=" + _product + "\nProductName=" + _name + "\nProductVersion=4.7.1.0\nManufacturer=Test\n");
            string installDir = Path.Combine(_folder, "Program");
            List<string> log = new List<string>();
            MsiAccess msi = new MsiAccess();
            // Each line the installer reports is appended to log, which the completion check below
            // searches.
            msi.Init(new MsiAccess.LogHandler(log.Add), 2);

            // Zero is the success code.
            Assert.Equal(0, msi.Install(package, "INSTALLDIR=\"" + installDir + "\" REBOOT=\"ReallySuppress\""));

            Assert.True(InstallChecker.IsProductInstalled(_name, _product));
            Assert.Equal("4.7.1.0", InstallChecker.GetInstallVersionByGUID(_product));
            Assert.Equal("4.7.1.0", InstallChecker.GetBaseMsiVersion(_product));
            Assert.Equal(installDir, InstallChecker.GetInstallDirectoryByGUID(_product));
            Assert.Contains(log, line => line.Contains("Installation completed successfully"));
            // Each call leaves a log file, deleted so the folder holds only what the test expects.
            File.Delete(msi.LastLogFile);

            // Install level 0 removes the product, as the next assertion shows.
            Assert.Equal(0, msi.SetInstallLevel(_product, 0, 2, string.Empty));
            File.Delete(msi.LastLogFile);
            Assert.False(InstallChecker.IsProductInstalledByGUID(_product));
            // Removing again: Windows Installer does not know the product any more.
            Assert.Equal(MsiAccess.ERROR_UNKNOWN_PRODUCT, msi.SetInstallLevel(_product, 0, 2, string.Empty));

            // A package that can't be opened: the whole code (1619) comes back, not its low byte.
            Assert.Equal(1619, msi.Install(Path.Combine(_folder, "missing.msi"), string.Empty));
            // The failed install also leaves a log.
            File.Delete(msi.LastLogFile);
        }

        [Fact]
        public void DependencyIsMetByAnyAlternativeAtTheRequiredVersion()
        {
            RegisterProduct("3.5.0.0");
            string missing = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";

            // The only alternative needs 4.0 but 3.5 is installed, so the dependency is not met.
            Dependency tooOld = new Dependency(new List<string[]> { new[] { _product, _name, "4.0" } }, false);
            Assert.False(tooOld.DependantInstalled);

            // The first alternative is absent; the second meets 3.5 exactly, which is enough.
            Dependency either = new Dependency(new List<string[]> { new[] { missing, "Other product", "" }, new[] { _product, _name, "3.5" } }, false);
            Assert.True(either.DependantInstalled);
            // Element 1 of the matched alternative is its name.
            Assert.Equal(_name, either._installedDependant[1]);
            // The panel reads these elements; none may be null.
            Assert.Equal(string.Empty, either.DependantInfo[0][7]);
        }

        [Fact]
        public void InvertedDependencyIsMetOnlyWhileTheProductIsAbsent()
        {
            // Only a name is given, the fifth element is "true" and the inverted flag is set, so
            // the rule holds while no such product exists.
            Dependency unsupported = new Dependency(new List<string[]> { new[] { string.Empty, _name, string.Empty, string.Empty, "true" } }, true);
            Assert.True(unsupported.DependantInstalled);
            // The installed list then names the software from DependantInfo, not _installedDependant.
            Assert.Null(unsupported._installedDependant);

            // With caching off the new registration is seen at once and the rule fails.
            RegisterProduct("1.0");
            Assert.False(unsupported.DependantInstalled);
        }

        [Fact]
        public void VersionsCompareNumericallyPartByPart()
        {
            // 10 beats 9 numerically although "4.10" sorts below "4.9.9" as text.
            Assert.Equal(1, Dependency.ValidateVersion("4.10", "4.9.9"));
            // Absent parts count as zero.
            Assert.Equal(0, Dependency.ValidateVersion("4.6", "4.6.0.0"));
            // Five-part versions compare too: the third part, 1 against 0, decides.
            Assert.True(Dependency.CheckVersion("2.6.1.0.0", "2.6.0.0.0"));
            // An empty installed version fails any non-empty requirement.
            Assert.False(Dependency.CheckVersion(string.Empty, "1.0"));
            // An empty requirement is met by an empty version.
            Assert.True(Dependency.CheckVersion(string.Empty, string.Empty));
        }

        [Fact]
        public void WindowsFunctionWaitsOnlyForItsOwnComponentsUntilDone()
        {
            // The function is tied only to the WEB component.
            SC_WindowsFunctions reset = new SC_WindowsFunctions("iisReset", "IIS reset", new List<string> { "WEB" });

            // Component names match regardless of case.
            Assert.True(reset.StopForComponent("web"));
            Assert.False(reset.StopForComponent("SERVER"));
            reset.Done = true;
            // Once Done is set, it no longer stops even for its own component.
            Assert.False(reset.StopForComponent("WEB"));
        }

        [Fact]
        public void ServiceThatCanNotBeQueriedIsNeitherRunningNorInTheWay()
        {
            // No service control manager here: the checks answer as for a missing service.
            Assert.False(Services.IsServiceRunning(Environment.MachineName, "WindowsTestsNoSuchService"));
            // Stopping a service that cannot be queried reports false rather than throwing.
            Assert.False(Services.StopService(Environment.MachineName, "WindowsTestsNoSuchService", 1));
            SC_Services service = new SC_Services("WindowsTestsNoSuchService", "Test service", new List<string> { "SERVER" }, true);
            // A service that cannot be queried is not in the way, even for a component it lists.
            Assert.False(service.StopForComponent("SERVER"));
        }
    }
}
