using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using Microsoft.Win32;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager;
using SourceCode.SetupManager.Panels;
using Xunit;

namespace SetupManager.Tests
{
    /// <summary>
    /// The pages of each route, as the program sets it: the start's arguments over the release
    /// Windows Installer has recorded, then, on the maintenance page, the option chosen there.
    /// </summary>
    public class RouteTests : IClassFixture<RouteTests.Machine>, IDisposable
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        private readonly string[] _products;

        // Each row starts on a machine of its own: the product model, dialog list and panels of the
        // previous start are dropped.
        public RouteTests()
        {
            _products = Products();
            Global.aDialogs.Clear();
            Global.DialogList.Clear();
            Global.HiddenDialogList.Clear();
        }

        private static string[] Products()
        {
            using (RegistryKey uninstall = Registry.LocalMachine.CreateSubKey(UninstallKey))
            {
                return uninstall.GetSubKeyNames();
            }
        }

        public void Dispose()
        {
            // What the row installed goes again, as the stand-in records it.
            foreach (string product in Products().Except(_products))
            {
                Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + product, false);
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\" + InstallChecker.PackGuid(product), false);
            }
            // So does the install folder an installer run records for the product, which a later
            // start reads (CommonPaths.GetInstallDir), as the uninstall removes it.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Wow6432Node\SourceCode", false);
            InstallChecker.ClearCache();
            Global.ProductConfig = new SC_Product("Product.Config");
            Global.aDialogs.Clear();
            Global.DialogList.Clear();
            Global.HiddenDialogList.Clear();
        }

        public static IEnumerable<object[]> Routes()
        {
            const string installed = "CORE,CONFIGURATION,SERVER,WORKSPACE,WEB_SF";
            // A fresh machine installs: the licence page and the SQL and database pages of the server
            // (the Workspace lists the database page for its upgrade only).
            yield return new object[] { "Product.Config", "", "", null, "EULA,DESTINATION,POINTLICENSE,COMPONENTS,SQLSCREEN,HOSTSERVERDATABASE,SETUPPROGRESS", "MAINTENANCE" };
            // The installed release opens on the maintenance page, which configures.
            yield return new object[] { "Product.Config", "", installed, null, "WELCOME,MAINTENANCE,CONFIGPROGRESS", "COMPONENTS,SETUPPROGRESS,EULA" };
            // The switch configures the components it lists, with their pages.
            yield return new object[] { "Product.Config", "/configcomps:WORKSPACE", installed, null, "WORKSPACE,APPPOOL,CONFIGPROGRESS", "SQLSCREEN,SETUPPROGRESS,EULA" };
            // The limited UI an update starts runs the installer and the configuration of the
            // components it lists, without their pages.
            yield return new object[] { "Product.Config", "/lu:WORKSPACE,CORE", installed, null, "SETUPPROGRESS,CONFIGPROGRESS", "WORKSPACE,EULA" };
            // Modify shows the pages of the components it can add, not those of the installed ones.
            yield return new object[] { "Product.Config", "", installed, "rbModify", "COMPONENTS,RWS,SETUPPROGRESS", "WORKSPACE,SQLSCREEN,EULA" };
            // Repair runs the installer and the configuration again, without the components page.
            yield return new object[] { "Product.Config", "", installed, "rbRepair", "SETUPPROGRESS,CONFIGPROGRESS,FINISH", "COMPONENTS,EULA" };
            yield return new object[] { "Product.Config", "", installed, "rbRemove", "SUMMARY,SETUPPROGRESS,FINISH", "COMPONENTS,CONFIGPROGRESS" };
            // A licence update shows the licence page, and installs nothing.
            yield return new object[] { "Product.Config", "", installed, "rbUpdateLic", "MAINTENANCE,POINTLICENSE,CONFIGPROGRESS", "COMPONENTS,SETUPPROGRESS,EULA" };
            // So does it on a smartforms node without the server.
            yield return new object[] { "Product.Config", "", "CORE,CONFIGURATION,WORKSPACE,RUNTIME_SF", "rbUpdateLic", "POINTLICENSE,CONFIGPROGRESS", "COMPONENTS,SETUPPROGRESS" };
            // Over an older release the maintenance page offers the upgrade; a web node without the
            // server is asked for the product database it upgrades.
            yield return new object[] { "Product.Config", "", "CORE@4.6.0.0,CONFIGURATION@4.6.0.0,WORKSPACE@4.6.0.0", "rbUpdate", "UPGRADES,HOSTSERVERDATABASE,WORKSPACE,SETUPPROGRESS", "EULA" };
            // The update over the release it updates opens on the patch page.
            yield return new object[] { "Patch.Product.config", "", "CORE,CONFIGURATION,WORKSPACE", null, "PATCH,SETUPPROGRESS", "" };
        }

        [Theory]
        [MemberData(nameof(Routes))]
        public void EachRouteGetsThePagesOfItsScenario(string product, string args, string installed, string option, string shown, string hidden)
        {
            Record(installed);
            List<string> pages = Start(product, args, option);

            Assert.All(shown.Split(','), page => Assert.Contains(page, pages));
            Assert.All(hidden.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), page => Assert.DoesNotContain(page, pages));
        }

        // Repair reinstalls each installed component and keeps it, as the progress page runs it.
        [Fact]
        public void RepairKeepsTheInstalledComponents()
        {
            Record("CORE,CONFIGURATION,WORKSPACE");
            Start("Product.Config", "", "rbRepair");

            List<SC_Component> repaired = Install();

            Assert.Equal(3, repaired.Count);
            Assert.All(repaired, component => Assert.True(InstallChecker.IsProductInstalledByGUID(component.Guid), component.ComponentType));
            Assert.All(repaired, component => Assert.Equal(SetupStates.Repaired, component.SetupState));
        }

        // The update applies each component's update package over the release it updates.
        [Fact]
        public void UpdateAppliesTheUpdatePackagesOfTheInstalledComponents()
        {
            Record("CORE,CONFIGURATION,WORKSPACE");
            Start("Patch.Product.config", "", "");

            List<SC_Component> updated = Install();

            Assert.Contains(updated, component => component.ComponentType == "WORKSPACE");
            Assert.All(updated, component => Assert.Equal("4.6.10.0", InstallChecker.GetInstallVersionByGUID(component.Guid)));
        }

        // A start after an update applied to some components only (/lu:) patches what is left.
        [Fact]
        public void AStartAfterAPartialUpdateAppliesTheRestOfIt()
        {
            Record("CORE,CONFIGURATION,WORKSPACE");
            foreach (string component in new[] { "CORE", "WORKSPACE" })
            {
                Msiexec("/p \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updates", component + ".msp") + "\" /qn");
            }
            List<string> pages = Start("Patch.Product.config", "", "");

            Install();

            Assert.Contains("PATCH", pages);
            Assert.Equal("4.6.10.0", InstallChecker.GetInstallVersionByGUID(Global.ProductConfig.GetComponent("CONFIGURATION").Guid));
        }

        /// <summary>
        /// What the progress page does: the installer run of the route on the selected components.
        /// </summary>
        private static List<SC_Component> Install()
        {
            List<SC_Component> components = Global.ProductConfig.GetSelectedComponents();
            var worker = new InstallerWorker(Global.ScenarioHandler.ExecutionPath);
            worker.ComponentProcessingStarted += delegate { };
            worker.ComponentProcessingFinished += delegate { };
            worker.TotalProgressUpdateEvent += delegate { };
            worker.TotalProgressSetEvent += delegate { };
            worker.ProgressMessageUpdateEvent += delegate { };
            worker.UpdateComponentProgressEvent += delegate { };
            worker.WorkerProcessFinishedEvent += delegate { };
            worker.HeaderUpdateEvent += delegate { };
            worker.DoWork(false, components);
            return components;
        }

        /// <summary>
        /// Installs the components ("TYPE" this release, "TYPE@version" the earlier release the
        /// product file lists) through the Windows Installer stand-in, as their packages record them.
        /// </summary>
        private static void Record(string installed)
        {
            var product = new SC_Product("Product.Config");
            foreach (string entry in installed.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] release = entry.Split('@');
                SC_Component component = product.GetComponent(release[0]);
                string package = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, component.Msi.Replace('\\', '/'));
                if (release.Length > 1)
                {
                    package = Path.Combine(Machine.Drive, release[0] + ".msi");
                    File.WriteAllText(package, "ProductCode=" + component.PreviousGuids[0] + "\nProductName=" + component.Name + "\nProductVersion=" + release[1] + "\n");
                }
                Msiexec("/i \"" + package + "\" /qn INSTALLDIR=\"" + Path.Combine(Machine.Drive, "Program Files", "CALRELIO blackpearl") + "/\"");
            }
        }

        private static void Msiexec(string arguments)
        {
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "msiexec"), arguments) { UseShellExecute = false };
            using (Process msiexec = Process.Start(start))
            {
                msiexec.WaitForExit();
                Assert.Equal(0, msiexec.ExitCode);
            }
        }

        /// <summary>
        /// A start with the arguments, as Program.Main makes it: the product model of this machine,
        /// the command line, then the wizard. With an option the welcome page is left, and on the
        /// maintenance page that follows the option ("" none) is clicked and the page finished;
        /// each question on the way is answered yes. The pages are read and the wizard is closed.
        /// </summary>
        private static List<string> Start(string product, string args, string option)
        {
            InstallChecker.ClearCache();
            Global.ProductConfig = new SC_Product(product);
            Global.Initialize(args.Length == 0 ? new string[0] : args.Split(' '));

            List<string> pages = null;
            var yes = new Timer { Interval = 50 };
            yes.Tick += delegate { Application.OpenForms.OfType<MsgBox>().Where(box => box.Visible).ToList().ForEach(box => box.DialogResult = DialogResult.Yes); };
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Main main = Application.OpenForms.OfType<Main>().FirstOrDefault();
                if (main == null || main._activePanelIndex < 0)
                {
                    return;
                }
                timer.Stop();
                if (option != null)
                {
                    main.btnNext_Click_1(main, EventArgs.Empty);
                }
                if (!string.IsNullOrEmpty(option))
                {
                    MaintenancePanel maintenance = (MaintenancePanel)main._panels[main._activePanelIndex];
                    var choice = (RadioButton)maintenance.Controls.Find(option, true)[0];
                    Assert.True(choice.Visible, option + " is not offered");
                    choice.PerformClick();
                    Assert.True(maintenance.FinishPanel());
                }
                pages = main._panels.Cast<object>().Select(panel => Global.DialogList.FirstOrDefault(entry => entry.Value == panel).Key).ToList();
                main.JumpToPanel(main._activePanelIndex, main._panels.Count);
            };
            yes.Start();
            timer.Start();
            try
            {
                Global.ScenarioHandler.ShowMainForm();
            }
            finally
            {
                timer.Dispose();
                yes.Dispose();
            }
            return pages;
        }

        /// <summary>
        /// What setup.sh gives the program: the Windows folders under a folder that stands in for
        /// the system drive, and the SQL Server stand-in on SQL Server's port when nothing listens
        /// there, so that the database the program looks for is refused at once.
        /// </summary>
        public class Machine : IDisposable
        {
            internal static readonly string Drive = Path.Combine(Path.GetTempPath(), "routes-" + Path.GetRandomFileName());
            private readonly Dictionary<string, string> _environment = new Dictionary<string, string>();
            private readonly Process _sql;

            public Machine()
            {
                string home = Environment.GetEnvironmentVariable("HOME");
                string[] variables = { "SystemDrive", "", "windir", "Windows", "SystemRoot", "Windows", "ProgramFiles", "Program Files",
                    "ProgramFiles(x86)", "Program Files (x86)", "CommonProgramFiles", "Program Files/Common Files", "AllUsersProfile", "ProgramData",
                    "UserProfile", home, "PATH", AppDomain.CurrentDomain.BaseDirectory };
                for (int i = 0; i < variables.Length; i += 2)
                {
                    _environment[variables[i]] = Environment.GetEnvironmentVariable(variables[i]);
                    string value = variables[i] == "PATH" ? variables[i + 1] + Path.PathSeparator + _environment["PATH"]
                        : Directory.CreateDirectory(Path.Combine(Drive, variables[i + 1])).FullName;
                    Environment.SetEnvironmentVariable(variables[i], value);
                }
                if (!Listening())
                {
                    var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sqlserver-standin.exe") + "\"") { UseShellExecute = false };
                    start.EnvironmentVariables["SETUPMANAGER_SQL_PORT"] = "1433";
                    _sql = Process.Start(start);
                    for (int i = 0; i < 100 && !Listening(); i++)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }

            private static bool Listening()
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 1433))
                    {
                        return true;
                    }
                }
                catch (SocketException)
                {
                    return false;
                }
            }

            public void Dispose()
            {
                if (_sql != null)
                {
                    _sql.Kill();
                    _sql.WaitForExit();
                }
                foreach (KeyValuePair<string, string> variable in _environment)
                {
                    Environment.SetEnvironmentVariable(variable.Key, variable.Value);
                }
                Directory.Delete(Drive, true);
            }
        }
    }
}
