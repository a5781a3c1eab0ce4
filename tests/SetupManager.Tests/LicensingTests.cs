/*
 * Checks how SC_Licensing computes the machine key and how the licence checks refuse input. The
 * /SYSTEMKEY command-line run must print the same key that SC_Licensing computes, whatever path it
 * was given. The private key function is reached by reflection. The panel test and the database
 * test depend on DatabaseTests and DialogsTests, which run setup, load the product and answer the
 * dialogs.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager;
using SourceCode.SetupManager.UI.Panels;
using Xunit;

namespace SetupManager.Tests
{
    public class LicensingTests
    {
        static string KeyFor(string machineName, string machineGuid)
        {
            // The method is private and static, so both binding flags are needed. If its name or
            // signature changes, GetMethod returns null and Invoke throws.
            MethodInfo compute = typeof(SC_Licensing).GetMethod("ComputeMachineKey", BindingFlags.NonPublic | BindingFlags.Static);
            return (string)compute.Invoke(null, new object[] { machineName, machineGuid });
        }

        [Fact]
        public void SystemKeyJobPrintsTheSameMachineKeyAsEveryLicenceOfThisMachine()
        {
            int exitCode;
            // The job's output is split into lines, and one of those lines must be exactly the
            // key.
            string output = DatabaseTests.RunSetup("/NOUI /SYSTEMKEY /PATH:/tmp", Path.GetTempPath(), out exitCode);
            // This path and the empty one below give the same key, so the key does not depend on
            // the install path.
            string key = new SC_Licensing(@"C:\Program Files\Product\Host Server\Bin").MachineKey;

            Assert.Equal(0, exitCode);
            // The key is twenty upper-case hexadecimal characters.
            Assert.Matches(new Regex("^[0-9A-F]{20}$"), key);
            Assert.Contains(key, output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            Assert.Equal(key, new SC_Licensing(string.Empty).MachineKey);
        }

        [Fact]
        public void MachineKeyChangesWithTheMachineNameAndGuid()
        {
            string guid = "6f1f3c9e-0d7a-4c52-9a55-3f9e2a1b7c10";

            // The name and the GUID are compared without regard to case: lower-case and upper-case
            // inputs give the same key.
            Assert.Equal(KeyFor("SERVER1", guid), KeyFor("server1", guid.ToUpperInvariant()));
            Assert.NotEqual(KeyFor("SERVER1", guid), KeyFor("SERVER2", guid));
            // An empty GUID still yields a key, but a different one.
            Assert.NotEqual(KeyFor("SERVER1", guid), KeyFor("SERVER1", string.Empty));
        }

        [Theory]
        [InlineData("")]
        [InlineData("not-a-licence key!")]
        [InlineData("ABCDE12345FGHIJ67890")]
        [InlineData("ABCDEF0123456789ABCDEF0123456789ABCD")]
        public void LicencePanelRefusesEveryKeyWithItsMessage(string key)
        {
            DialogsTests.LoadProduct();
            var panel = new LicensePanel();
            ((TextBox)typeof(LicensePanel).GetField("txtLicenseKey", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel)).Text = key;
            bool accepted = true;

            // AnswerWithEscape runs the delegate and collects every dialog shown meanwhile;
            // exactly one must appear, carrying the LIC_VALIDATEFAIL text.
            List<DialogsTests.Shown> shown = DialogsTests.AnswerWithEscape(delegate { accepted = panel.FinishPanel(); });

            Assert.False(accepted);
            Assert.Equal(Global.GetString("LIC_VALIDATEFAIL"), Assert.Single(shown).Message);
        }

        [Fact]
        public void DatabaseLicenceChecksRefuseWhenNoKeyCanBeRead()
        {
            // With no server reachable, each check gives its refusing value (false or an empty
            // string) instead of throwing.
            string cs = DatabaseTests.UnreachableConnection("HostServerDb");

            Assert.False(SC_Licensing.CurrentMachineLicenseValid(string.Empty, cs, false));
            Assert.Equal(string.Empty, SC_Licensing.GetPearlLicenseTypeFromDB(string.Empty, cs));
            Assert.False(SC_Licensing.ValidNumberOfSubscriptionLicenses(10, string.Empty, "Product", cs));
        }
    }
}
