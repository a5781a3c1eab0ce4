/*
 * Tests how the setup program starts. ApplicationArgs turns a command line into one command and a
 * table of switch values, and a bad line gives the ShowError command plus help text in
 * Global.sConsoleText. The Main wizard steps past a panel that hides itself, and the StartUp
 * loading screen closes once it is told loading is done. The static constructor fills the shared
 * Global product model and language first, and every test reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager;
using SourceCode.SetupManager.Panels;
using Xunit;

namespace SetupManager.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Path.GetTempFileName creates an empty file, so the answer-file switches find one that
        /// exists. Appending ".missing" gives a path that does not.
        /// </summary>
        static readonly string AnswerFile = Path.GetTempFileName();

        /// <summary>
        /// Sets a value only when it is still null, so a value another test class set first is
        /// kept.
        /// </summary>
        static StartTests()
        {
            // What Global.loadConfigurationFiles sets up before the command line is read.
            if (Global.ProductConfig == null)
            {
                Global.ProductConfig = new SC_Product("Product.Config");
            }
            if (Global.Language == null)
            {
                Global.Language = new Language(new ResourceManager(Global.ProductConfig.ResourceString, typeof(Global).Assembly));
            }
        }

        /// <summary>
        /// Each row holds the arguments, the expected command, the switch to check (null checks the
        /// command only) and its expected value. The first row checks that /loglevel:2 after
        /// /install is stored as "2".
        /// </summary>
        public static IEnumerable<object[]> Switches()
        {
            string dir = Path.GetDirectoryName(AnswerFile);
            yield return new object[] { new[] { "/install:" + AnswerFile, "/logfile:run.log", "/loglevel:2" }, CommandSwitch.Install, AdditionalSwitch.LogLevel, "2" };
            yield return new object[] { new[] { "/upgrade:" + AnswerFile }, CommandSwitch.Upgrade, AdditionalSwitch.File, AnswerFile };
            yield return new object[] { new[] { "/config:" + AnswerFile }, CommandSwitch.Configure, AdditionalSwitch.File, AnswerFile };
            yield return new object[] { new[] { "/configcomps:SERVER,WEB" }, CommandSwitch.ComponentConfigure, AdditionalSwitch.Components, "SERVER,WEB" };
            yield return new object[] { new[] { "/lu:SERVER" }, CommandSwitch.LimitedUI, AdditionalSwitch.Components, "SERVER" };
            yield return new object[] { new[] { "/output:" + Path.Combine(dir, "silent.xml") }, CommandSwitch.GenerateSilentXML, AdditionalSwitch.File, Path.Combine(dir, "silent.xml") };
            yield return new object[] { new[] { "/remove" }, CommandSwitch.Remove, null, null };
            yield return new object[] { new[] { "/?" }, CommandSwitch.Help, null, null };
            yield return new object[] { new[] { "/a" }, CommandSwitch.Analyze, null, null };
        }

        [Theory]
        [MemberData(nameof(Switches))]
        public void EachSwitchGivesItsCommandAndValue(string[] args, CommandSwitch command, AdditionalSwitch? key, string value)
        {
            var parsed = new ApplicationArgs(args);

            Assert.Equal(command, parsed.Command);
            if (key.HasValue)
            {
                Assert.Equal(value, parsed.Switches[key.Value]);
            }
        }

        [Fact]
        public void SystemKeyTakesThePathItIsGiven()
        {
            string dir = Path.GetDirectoryName(AnswerFile);

            var parsed = new ApplicationArgs(new[] { "/systemkey:" + dir });

            Assert.Equal(CommandSwitch.GenerateMachineKey, parsed.Command);
            // Only the start of the stored path is compared with the folder given.
            Assert.StartsWith(dir, parsed.Switches[AdditionalSwitch.Path]);
        }

        [Fact]
        public void MissingAnswerFileIsRejected()
        {
            string missing = AnswerFile + ".missing";

            var parsed = new ApplicationArgs(new[] { "/install:" + missing });

            Assert.Equal(CommandSwitch.ShowError, parsed.Command);
            // The expected text is whatever printCommandLineHelp builds for that message, so the
            // test does not hold the help wording itself.
            Assert.Equal(parsed.printCommandLineHelp("Cannot find file " + missing), Global.sConsoleText);
        }

        [Fact]
        public void EmptyComponentListIsRejected()
        {
            var parsed = new ApplicationArgs(new[] { "/configcomps:" });

            Assert.Equal(CommandSwitch.ShowError, parsed.Command);
            Assert.Equal(parsed.printCommandLineHelp("No components specified for the /configcomps command."), Global.sConsoleText);
            // The command console shows the error, as for any command line that fails to parse.
            Assert.Equal(SC_Product.INSTALLTYPE.INTERACTIVE, Global.ProductConfig.InstallType);
        }

        [Fact]
        public void UnknownSwitchIsRejectedWithTheHelpText()
        {
            var parsed = new ApplicationArgs(new[] { "/remove", "/frobnicate" });

            Assert.Equal(CommandSwitch.ShowError, parsed.Command);
            Assert.Equal(parsed.printCommandLineHelp("Invalid argument specified."), Global.sConsoleText);
            Assert.Contains(Global.GetString("COMMANDLINE_HELP_USAGE"), Global.sConsoleText);
        }

        /// <summary>
        /// Takes itself out of the wizard as soon as it becomes active, under the key the test
        /// registers it with.
        /// </summary>
        class HidingPanel : ContentBasePanel
        {
            public override void ActivatePanel()
            {
                base.ActivatePanel();
                HidePanel("HIDING");
            }
        }

        [Fact]
        public void NextGoesPastAPanelThatTakesItselfOut()
        {
            Global.Initialize(new string[0]);
            var first = new ContentBasePanel { Name = "first" };
            var hiding = new HidingPanel { Name = "hiding" };
            var last = new ContentBasePanel { Name = "last" };
            // Registered under the key that HidePanel is called with.
            Global.DialogList["HIDING"] = hiding;
            var main = new Main();
            main.ResetNextPanels(null, new ArrayList
            {
                new ArrayList { "FIRST", first }, new ArrayList { "HIDING", hiding }, new ArrayList { "LAST", last }
            });
            // Shows the first panel, starting from no active panel.
            main.JumpToPanel(-1, 0);

            // Next activates HIDING, which hides itself. The wizard then lands on LAST, the panel
            // list drops to two and HIDING is recorded as hidden.
            main.btnNext_Click_1(main, EventArgs.Empty);

            Assert.Same(last, main._panels[main._activePanelIndex]);
            Assert.Equal(new object[] { first, last }, main._panels.ToArray());
            Assert.True(Global.HiddenDialogList.ContainsKey("HIDING"));
        }

        [Fact]
        public void LoadingScreenClosesWhenTheStartIsDone()
        {
            // The screen runs its own message loop on a separate thread, so that setting
            // DoneLoading is what has to end it.
            var screen = new StartUp();
            var ui = new Thread(() => Application.Run(screen));
            ui.Start();
            // Gives the screen time to come up before it is told to close.
            Thread.Sleep(1000);

            screen.DoneLoading = true;

            // Application.Run returns only once the form has closed, so the join within five
            // seconds shows the screen closed itself.
            Assert.True(ui.Join(5000));
            Assert.True(screen.IsDisposed);
        }
    }
}
