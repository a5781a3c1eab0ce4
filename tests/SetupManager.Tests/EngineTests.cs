/*
 * Exercises the package engine from the test side: config-file updates through ConfigFunctions,
 * loading .kifx packages with PackageFactory, and running component actions under different
 * ComponentAction values. Each test instance gets its own temp folder, made in the constructor and
 * deleted in Dispose, which xUnit calls after every test; WriteFile and every [INSTALLDIR] target
 * resolve into it. Package tests follow a set order: load, LoadData for a zipped package,
 * UpdateVariables, LinkComponent, then set ComponentAction and call Execute. The tests that hook
 * the static ProgressCounter events unhook them in finally, so a failed assert leaves no handler
 * attached for later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SourceCode.Install.Common.Classes;
using SourceCode.Install.Package;
using SourceCode.Install.Package.Actions;
using SourceCode.Install.Package.Components;
using SourceCode.Install.Package.Factories;
using SourceCode.Install.Package.Targets;
using Xunit;

namespace SetupManager.Tests
{
    public class EngineTests : IDisposable
    {
        /// <summary>
        /// The "N" form of a GUID is 32 hex digits with no hyphens, so each instance gets its own
        /// folder name and parallel tests never share files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid().ToString("N"));

        public EngineTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The delete is recursive because tests leave subfolders such as content and ClientBin
            // behind; a non-recursive delete would throw on a non-empty folder.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Overwrites any file of the same name and returns the full path so tests can read the
        /// file back or delete it later.
        /// </summary>
        private string WriteFile(string name, string text)
        {
            string path = Path.Combine(_folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        // Entries as Config.SetConfigFiles2 reads them from Configuration.Config, and a removal as
        // the uninstall makes it, applied the way the configuration run applies them.
        [Fact]
        public void ConfigurationEntriesAreWrittenIntoTheConfigFile()
        {
            string file = WriteFile("web.config",
                "<configuration><appSettings><add key=\"old\" value=\"1\" /><add key=\"HostServerPort\" value=\"0\" /></appSettings></configuration>");
            // The path holds [SITEDIR], which UpdateConfig resolves through the variables
            // dictionary below, so the file edited is the one WriteFile just made.
            var settings = new ConfigUpdateSettings(Path.Combine("[SITEDIR]", "web.config"), false, true);

            var setUrl = new ConfigUpdateEntry();
            setUrl.XPath = "appSettings\\add[@key='ServerUrl']";
            setUrl.Attribute = "value";
            setUrl.AttributeValue = "http://[HOSTSERVERNAME]:81/";
            setUrl.SetNodeActions("512");
            setUrl.Create = true;
            settings.ConfigEntries.Add(setUrl);
            // An entry with action "8" and no attribute is expected to take the matching element
            // out, as the null check on the old key shows.
            settings.ConfigEntries.Add(new ConfigUpdateEntry("appSettings\\add[@key='old']", new[] { "8" }));
            // Product.Config entries give no actions: an attribute with a value is set.
            var port = new ConfigUpdateEntry();
            port.XPath = "/configuration/appSettings/add[@key='HostServerPort']";
            port.Attribute = "value";
            port.AttributeValue = "[HOSTSERVERPORT]";
            // This entry uses an absolute XPath with forward slashes, while the others are
            // relative and use backslashes; the assertions show that both forms reach
            // /configuration/appSettings.
            port.SetNodeActions(null);
            settings.ConfigEntries.Add(port);

            var variables = new Dictionary<string, string> { { "[SITEDIR]", _folder }, { "[HOSTSERVERNAME]", "srv1" }, { "[HOSTSERVERPORT]", "5555" } };
            // True means every entry was applied; the test after this one shows a skipped entry
            // turns the result false.
            Assert.True(new ConfigFunctions(variables).UpdateConfig(settings));

            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal("http://srv1:81/", doc.SelectSingleNode("/configuration/appSettings/add[@key='ServerUrl']/@value").Value);
            Assert.Null(doc.SelectSingleNode("/configuration/appSettings/add[@key='old']"));
            Assert.Equal("5555", doc.SelectSingleNode("/configuration/appSettings/add[@key='HostServerPort']/@value").Value);
        }

        // ASP.NET 2.0 web.config files put their elements in a default namespace.
        [Fact]
        public void EntriesReachTheNodesOfAConfigFileWithADefaultNamespace()
        {
            string file = WriteFile("old.config",
                "<configuration xmlns=\"http://schemas.microsoft.com/.NetConfiguration/v2.0\"><appSettings /></configuration>");

            // The overload takes the file path directly. The XPath is written without any
            // namespace, yet the new add element must be created inside the file's default
            // namespace.
            new ConfigFunctions(new Dictionary<string, string>()).UpdateConfig(file, "appSettings\\add[@key='Mode']", "value", "on", "", "", new[] { "512" }, true);

            var doc = new XmlDocument();
            doc.Load(file);
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("c", "http://schemas.microsoft.com/.NetConfiguration/v2.0");
            // In XPath 1.0 an unprefixed name only matches elements that have no namespace, so the
            // query has to bind a prefix to the file's namespace.
            Assert.Equal("on", doc.SelectSingleNode("/c:configuration/c:appSettings/c:add[@key='Mode']/@value", ns).Value);
        }

        [Fact]
        public void EntryWhoseConditionFailsOrWhoseNodeIsMissingLeavesTheFileAlone()
        {
            string original = "<configuration><appSettings /></configuration>";
            string file = WriteFile("a.config", original);
            // The condition compares [SSL] with true, but the variables set it to false, so this
            // entry is skipped.
            var skipped = new ConfigUpdateEntry("appSettings", "mode", "on", "", "", new[] { "512" }, false) { Condition = "[SSL]=true" };
            // Its last argument is false, unlike the call above that created its node, so finding
            // no system.web/compilation node must leave the file as it is.
            var missing = new ConfigUpdateEntry("system.web\\compilation", "debug", "false", "", "", new[] { "512" }, false);

            var functions = new ConfigFunctions(new Dictionary<string, string> { { "[SSL]", "false" } });
            var settings = new ConfigUpdateSettings(file);
            settings.ConfigEntries.Add(skipped);
            settings.ConfigEntries.Add(missing);

            // False reports that at least one entry was not applied. The text comparison then
            // checks that the file was not rewritten at all, not even reformatted.
            Assert.False(functions.UpdateConfig(settings));
            Assert.Equal(original, File.ReadAllText(file));
            // A settings object naming a file that does not exist throws instead of returning
            // false.
            Assert.Throws<FileNotFoundException>(() => functions.UpdateConfig(new ConfigUpdateSettings(Path.Combine(_folder, "none.config"))));
        }

        // The test project has no compile reference to System.IO.Compression.FileSystem; the zip is
        // made through it at run time.
        private static void Zip(string folder, string zipFile)
        {
            // Passing true to Type.GetType makes a missing assembly throw here, where the cause is
            // plain, instead of failing later with a null reference.
            Type zip = Type.GetType("System.IO.Compression.ZipFile, System.IO.Compression.FileSystem, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", true);
            // CreateFromDirectory has several overloads, so the (string, string) one is picked
            // explicitly. It is static, so the Invoke target is null. Entries are stored relative
            // to the folder, which puts package.xml at the zip root.
            zip.GetMethod("CreateFromDirectory", new[] { typeof(string), typeof(string) }).Invoke(null, new object[] { folder, zipFile });
        }

        // What the patch panel does with a .kifx found in Patches: load it, load its data for an
        // installed component, link the component and run it as an upgrade.
        [Fact]
        public void PatchPackageLaysItsFilesDownUnderTheInstallFolder()
        {
            // The test expects the action's Source, bin/Designer.1.2.3.4.bin, to find the file
            // placed under content/data/bin once the package data is loaded.
            string content = Path.Combine(_folder, "content");
            Directory.CreateDirectory(Path.Combine(content, "data", "bin"));
            File.WriteAllText(Path.Combine(content, "data", "bin", "Designer.1.2.3.4.bin"), "new");
            File.WriteAllText(Path.Combine(content, "package.xml"),
                "<Package Name=\"Forms 4.6.10\" Product=\"forms\" Version=\"4.16.1.0\">" +
                "<Variables><Variable Name=\"[INSTALLDIR]\" Value=\"C:\\nowhere\\\" /></Variables>" +
                "<Component Name=\"Forms Designer\" DisplayName=\"Forms Designer\" Id=\"{3}\">" +
                "<Action Type=\"InstallFile\" Run=\"Install\" Name=\"Designer.1.2.3.4.bin\" Source=\"bin/Designer.1.2.3.4.bin\">" +
                "<Target Name=\"Designer.1.2.3.4.bin\" Value=\"[INSTALLDIR]ClientBin/Designer.1.2.3.4.bin\" /></Action>" +
                "</Component></Package>");
            string kifx = Path.Combine(_folder, "Forms 4.6.10.kifx");
            Zip(content, kifx);

            // Loading reads only the manifest; DataLoaded stays false until LoadData is called.
            InstallPackage package = PackageFactory.Load(kifx);
            Component component = package.Components.OfType<Component>().Single();
            Assert.False(package.DataLoaded);
            package.LoadData(true);
            package.UpdateVariables(new VariableCollection(new Dictionary<string, string> { { "[INSTALLDIR]", _folder + Path.DirectorySeparatorChar } }));
            // Linking happens after UpdateVariables, so the target path resolves to the temp
            // folder and not to the manifest's C:\nowhere\.
            component.LinkComponent();
            // The file action has Run="Install", yet it runs when the component is marked for
            // upgrade, as the file check below proves.
            component.ComponentAction = ComponentAction.Upgrade;

            Assert.True(component.Execute());
            Assert.Equal("new", File.ReadAllText(Path.Combine(_folder, "ClientBin", "Designer.1.2.3.4.bin")));
            // ComponentIdPairs is static and keyed by component name, so after loading it maps
            // "Forms Designer" to the manifest's Id.
            Assert.Equal("{3}", Component.ComponentIdPairs["Forms Designer"]);
            // Each target keeps a link back to the action it belongs to; the cast holds because
            // the manifest's action type is InstallFile.
            Assert.Equal("Designer.1.2.3.4.bin", ((InstallFile)component.Targets[0].Action).Name);
        }

        /// <summary>
        /// The manifest is built in memory from the given component XML; the overload that takes an
        /// XmlDocument is expected not to open test.kifx, which the tests never create.
        /// </summary>
        private static InstallPackage LoadPackage(string components)
        {
            var manifest = new XmlDocument();
            manifest.LoadXml("<Package Name=\"Test 4.6.10\" Product=\"pearl\" Version=\"4.6.10\">" + components + "</Package>");
            return PackageFactory.Load("test.kifx", manifest);
        }

        // What runs for a component depends on what is done to it: the patch panel executes
        // components marked for upgrade, the remove run those marked for uninstall.
        [Fact]
        public void ActionsRunOnlyWhenTheirRunConditionMatchesTheComponentAction()
        {
            var package = LoadPackage(
                "<Component Name=\"Server\" Id=\"{1}\">" +
                "<Action Type=\"StopService\" Run=\"Always\"><Target Name=\"StopService\" Value=\"no-such-service\" /></Action>" +
                "<Action Type=\"InstallFile\" Run=\"Uninstall\" Name=\"a.dll\"><Target Name=\"RemoveA\" Value=\"[INSTALLDIR]a.dll\" /></Action>" +
                "<Action Type=\"StopService\" Run=\"Upgrade\"><Target Name=\"UpgradeOnly\" Value=\"no-such-service\" /></Action>" +
                "</Component>");
            var component = package.Components.Single();
            // This is the file the Uninstall-only InstallFile action is expected to delete.
            string leftover = WriteFile("a.dll", "x");
            package.UpdateVariables(new VariableCollection(new Dictionary<string, string> { { "[INSTALLDIR]", _folder + Path.DirectorySeparatorChar } }));
            component.LinkComponent();

            var started = new List<string>();
            // The sender of each event is the target itself, so its Name records which steps
            // started.
            EventHandler handler = (sender, e) => started.Add(((ITarget)sender).Name);
            ProgressCounter.Started += handler;
            try
            {
                component.ComponentAction = ComponentAction.Uninstall;
                Assert.True(component.Execute());
                component.ComponentAction = ComponentAction.None;
                // Under ComponentAction.None nothing runs, not even the Always action: StopService
                // appears only once in the list below, from the uninstall pass.
                Assert.True(component.Execute());
            }
            finally
            {
                ProgressCounter.Started -= handler;
            }

            // The Upgrade-only action never starts, and the two steps that ran keep the order of
            // the manifest.
            Assert.Equal(new[] { "StopService", "RemoveA" }, started);
            Assert.False(File.Exists(leftover));
        }

        // The patch panel moves its bar on every Completed and marks the component failed when
        // Execute returns false.
        [Fact]
        public void FailedStepIsReportedAndStillCountedAsDone()
        {
            var package = LoadPackage(
                "<Component Name=\"Designer\" Id=\"{2}\">" +
                "<Action Type=\"InstallFile\" Run=\"Install\" Name=\"Designer.bin\"><Target Name=\"Designer.bin\" Value=\"[INSTALLDIR]Designer.bin\" /></Action>" +
                "<Action Type=\"StartService\" Run=\"Always\"><Target Name=\"StartService\" Value=\"no-such-service\" /></Action>" +
                "</Component>");
            // No UpdateVariables call is made here, so [INSTALLDIR] is left as the manifest has
            // it.
            var component = package.Components.Single();
            component.LinkComponent();
            component.ComponentAction = ComponentAction.Upgrade;

            var completed = new List<string>();
            EventHandler handler = (sender, e) => completed.Add(((ITarget)sender).Name);
            ProgressCounter.Completed += handler;
            try
            {
                Assert.False(component.Execute());
            }
            finally
            {
                ProgressCounter.Completed -= handler;
            }

            // Execute returned false, yet Completed still fired for both targets, in manifest
            // order.
            Assert.Equal(new[] { "Designer.bin", "StartService" }, completed);
            // After a failure no target is still counted as running.
            Assert.Empty(ProgressCounter.CurrentTargets);
        }

        // /NOUI /UPGRADE stops the server service this way before patching; on a machine without
        // the service there is nothing to stop.
        [Fact]
        public void StoppingAServiceThatIsNotInstalledSucceeds()
        {
            // The action is built in code, so the link from the target back to its action has to
            // be set by hand on the next line.
            IInstallAction stop = new StopService { Targets = new List<ITarget> { new DefaultTarget("StopService Missing", "no-such-service") } };
            stop.Targets.First().Action = stop;
            stop.Run = RunCondition.Install;

            // Execute is called on the action with its target, not through a component. Stopping a
            // service that does not exist is expected to report success.
            Assert.True(stop.Execute(stop.Targets.First()));
        }

        [Fact]
        public void PackageWithAnUnknownActionIsRefused()
        {
            // An action type the factory does not know makes loading the whole package fail,
            // instead of that action being skipped.
            Assert.Throws<InvalidDataException>(() => LoadPackage(
                "<Component Name=\"C\"><Action Type=\"FormatDisk\"><Target Name=\"x\" Value=\"y\" /></Action></Component>"));
        }
    }
}
