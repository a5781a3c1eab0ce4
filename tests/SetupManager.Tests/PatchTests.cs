using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.Package;
using SourceCode.Install.Package.Components;
using SourceCode.Install.Package.Factories;
using SourceCode.SetupManager;
using SourceCode.SetupManager.Files;
using Xunit;

namespace SetupManager.Tests
{
    /// <summary>
    /// The steps of the patch wizard after its patch page: the update of each installed component
    /// through msiexec /p, and the update package kept in the product's Setup folder. The product
    /// code here is made up for the test and removed after.
    /// </summary>
    public class PatchTests : IDisposable
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        private const string UserDataKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\";

        private readonly string _product = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "PatchTests" + Guid.NewGuid().ToString("N").Substring(0, 8));

        public PatchTests()
        {
            Directory.CreateDirectory(_folder);
            InstallChecker.CachingEnabled = false;
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + _product, false);
            Registry.LocalMachine.DeleteSubKeyTree(UserDataKey + InstallChecker.PackGuid(_product), false);
            Directory.Delete(_folder, true);
        }

        // The progress page hands msiexec /p the product folder as the install loop writes it:
        // INSTALLDIR="...\" with the folder's closing backslash before the quote.
        [Fact]
        public void UpdateOfAnInstalledComponentIsRecordedAgainstItsProduct()
        {
            // msiexec (the stand-in and its script) is built beside the program, as on PATH for setup.sh.
            Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            DialogsTests.LoadProduct();
            string package = Path.Combine(_folder, "product.msi");
            File.WriteAllText(package, "ProductCode=" + _product + "\nProductName=Patch Tests Product\nProductVersion=4.6.9.0\nManufacturer=Test\n");
            MsiAccess msi = new MsiAccess();
            msi.Init(null, 2);
            Assert.Equal(0, msi.Install(package, string.Empty));
            File.Delete(msi.LastLogFile);
            string patch = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            File.WriteAllText(Path.Combine(_folder, "update.msp"), "PatchCode=" + patch + "\nTargetProductCode=" + _product + "\nProductVersion=4.6.10.0\n");

            Type install = typeof(Global).Assembly.GetType("SourceCode.SetupManager.Install");
            object run = Activator.CreateInstance(install, ExecutionPaths.Patch);
            install.GetEvent("ProgressMessageUpdateEvent").AddEventHandler(run, new ProgressMessageUpdateEventHandler(message => { }));
            install.GetEvent("UpdateComponentProgressEvent").AddEventHandler(run, new UpdateComponentProgressEventHandler((prog, total, tick) => { }));
            // The update as the product file names it, a folder and a backslash before the file.
            object applied = install.GetMethod("RunUpdate", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(run, new object[] { _folder + @"\update.msp", _product, " INSTALLDIR=\"" + _folder + "\\\" REBOOT=ReallySuppress " });

            Assert.True((bool)applied);
            Assert.Equal("4.6.10.0", InstallChecker.GetInstallVersionByGUID(_product));
        }

        // After the components have run, the patch page puts the shipped update package into the
        // product's Setup\Patches folder.
        [Fact]
        public void PatchingKeepsTheShippedUpdatePackageInTheSetupFolder()
        {
            string kifx = Directory.GetFiles("Patches", "*.kifx").Single();
            InstallPackage package = PackageFactory.Load(kifx);
            Type config = typeof(Global).Assembly.GetType("SourceCode.SetupManager.Config");
            object installDir = config.GetMethod("GetVariable", new[] { typeof(string) }).Invoke(null, new object[] { "[INSTALLDIR]" });
            MethodInfo setVariable = config.GetMethod("SetVariable", new[] { typeof(string), typeof(string) });
            setVariable.Invoke(null, new object[] { "[INSTALLDIR]", _folder + "\\" });
            try
            {
                PatchHelper.UpdateRemainingVersions(package.Components.OfType<Component>().ToList());
            }
            finally
            {
                setVariable.Invoke(null, new[] { "[INSTALLDIR]", installDir });
            }

            Assert.True(File.Exists(Path.Combine(_folder, "Setup", "Patches", Path.GetFileName(kifx))));
        }
    }
}
