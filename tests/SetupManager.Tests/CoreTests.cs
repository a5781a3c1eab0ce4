/*
 * Runs the setup program's shared services against their real process-wide state: the trace file,
 * the install log, Product.config, the registry and helper utilities. Each test reads its results
 * back from disk or the registry. Tests save any global they touch (error and warning flags, log
 * level, config file, registry key) and put it back afterwards. Trace lines are tagged with a
 * fresh GUID and looked up by the last line that holds it, so lines from earlier runs in the same
 * trace file never match.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager;
using Xunit;

// The trace, the install log and the program's globals are process-wide, as in the program;
// tests that ran side by side would indent and flag each other's lines.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SetupManager.Tests
{
    public class CoreTests
    {
        private static string[] TraceLines()
        {
            // FileShare.ReadWrite lets the trace be read while the program still holds it open for
            // writing.
            using (var stream = new FileStream(SC_Trace.TraceFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                // Empty entries are dropped, so a trailing newline adds no blank line.
                return reader.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        private static string TraceLine(string marker)
        {
            // Last throws InvalidOperationException when no line holds the marker, which fails the
            // calling test.
            return TraceLines().Last(l => l.Contains(marker));
        }

        private static int Indent(string line)
        {
            // Lines are "yyyy-MM-dd HH:mm:ss.fff <indent><text>".
            string text = line.Substring(24);
            // The 23-character timestamp and its space take 24 characters; only the leading spaces
            // of what follows are counted, so "    Inside x" gives 4.
            return text.Length - text.TrimStart(' ').Length;
        }

        /// <summary>
        /// The error and warning flags are process-wide and never cleared by the program (they
        /// decide the exit code); tests that set them put them back so others' tests see a clean run.
        /// </summary>
        internal static void RestoreFlags(bool error, bool warning)
        {
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            // The fields are found by name; if GetField finds nothing it returns null and SetValue
            // then throws.
            typeof(SC_Trace).GetField("_hasLoggedError", flags).SetValue(null, error);
            typeof(SC_Trace).GetField("_hasLoggedWarning", flags).SetValue(null, warning);
        }

        [Fact]
        public void SimpleLoggingWritesStartAndDurationWhenProductConfigTurnsItOn()
        {
            string config = Path.Combine(Application.StartupPath, "Product.config");
            // A null here means there was no file, and the finally block then deletes the one this
            // test wrote.
            string original = File.Exists(config) ? File.ReadAllText(config) : null;

            // Keep what the file holds (other tests read it) and only switch simplelog on.
            var doc = new XmlDocument();
            doc.LoadXml(original ?? "<config><settings/></config>");
            var settings = (XmlElement)doc.SelectSingleNode("config/settings");
            // An existing simplelog setting is reused; otherwise a new element is appended, which
            // is why the key attribute is set as well.
            var setting = (XmlElement)settings.SelectSingleNode("setting[@key='simplelog']") ?? (XmlElement)settings.AppendChild(doc.CreateElement("setting"));
            setting.SetAttribute("key", "simplelog");
            setting.SetAttribute("value", "TRUE");
            try
            {
                doc.Save(config);
                var logger = new SimpleLogging();
                logger.StartLogging();
                logger.StopLogging();
                // The second StopLogging must write nothing, because the check below expects
                // exactly one duration line after the latest start.
                logger.StopLogging();
            }
            finally
            {
                // The config is restored before the trace is read, so a failing logger still
                // leaves the file as it was.
                if (original == null) File.Delete(config); else File.WriteAllText(config, original);
            }

            string[] lines = TraceLines();
            Assert.Contains(lines, l => l.Contains("Start Time: "));
            // Counting starts from the last "Start Time: " line, so durations written by earlier
            // runs are skipped.
            Assert.Single(lines.Skip(Array.FindLastIndex(lines, l => l.Contains("Start Time: "))), l => l.Contains("Total Duration: "));
        }

        [Fact]
        public void TraceIndentsTheLinesOfAStepAndFlagsErrors()
        {
            string id = Guid.NewGuid().ToString("N");
            // The flags are saved first because WriteError below sets the error flag.
            bool error = SC_Trace.HasLoggedError, warning = SC_Trace.HasLoggedWarning;
            try
            {
                SC_Trace.WriteIndent("Start step " + id);
                SC_Trace.Write("Inside {0}", id);
                SC_Trace.WriteUnindent("End step " + id);
                SC_Trace.WriteError("Failed: {0}", id);

                int outer = Indent(TraceLine("Start step " + id));
                // One WriteIndent deepens the lines that follow by four spaces.
                Assert.Equal(outer + 4, Indent(TraceLine("Inside " + id)));
                // WriteUnindent's own line is written back at the outer depth.
                Assert.Equal(outer, Indent(TraceLine("End step " + id)));
                // Errors get an "ERROR: " prefix.
                Assert.Contains("ERROR: Failed: " + id, TraceLine("Failed: " + id));
                Assert.True(SC_Trace.HasLoggedError);
            }
            finally
            {
                RestoreFlags(error, warning);
            }
        }

        [Fact]
        public void InstallLogKeepsCachedMessagesAndLeavesOutLevelsAboveTheChosenOne()
        {
            string id = Guid.NewGuid().ToString("N");
            string folder = Path.Combine(Path.GetTempPath(), "core-log-" + id);
            bool error = SC_Trace.HasLoggedError, warning = SC_Trace.HasLoggedWarning;
            // If another test has already started the log, the cached message may have gone to an
            // earlier file, so it is checked only when logging starts here.
            bool wasOn = SourceCodeLog.IsLoggingOn();
            int level = SourceCodeLog.iErrorLevel;
            // A /LOGLEVEL switch parsed by another test may have changed the level.
            SourceCodeLog.iErrorLevel = 3;
            // The trailing true keeps the message in the cache until DumpCachedLog writes it out.
            SourceCodeLog.LogMsg("Test", "cached " + id, SourceCodeLog.MSG_ID.INFORMATION, true);
            SourceCodeLog.StartLogging(folder, "Test Install.Log");
            SourceCodeLog.DumpCachedLog();
            SourceCodeLog.LogMsg("Test", "debug " + id, SourceCodeLog.MSG_ID.Debug);
            // With the level at 3, the warning must reach the file and the debug message must not.
            SourceCodeLog.LogMsg("Test", "warning " + id, SourceCodeLog.MSG_ID.Warning);

            string log = File.ReadAllText(SourceCodeLog.LogFileName);
            if (!wasOn)
            {
                Assert.Contains("cached " + id, log);
            }
            Assert.Contains("warning " + id, log);
            Assert.DoesNotContain("debug " + id, log);
            // Every message still reaches the trace, and a warning marks the run.
            Assert.Contains("debug " + id, TraceLine("debug " + id));
            Assert.True(SC_Trace.HasLoggedWarning);
            RestoreFlags(error, warning);
            SourceCodeLog.iErrorLevel = level;
        }

        [Fact]
        public void EncryptedPasswordRoundTripsAndPlainTextIsRejected()
        {
            // As UserLogon stores a password and Global.GetUserSID reads it back.
            string stored = Encryption.Encrypt("PASSWORD" + "S3cret{pw}");
            // Encrypting the same text twice gives different results, so stored values can't be
            // compared to each other directly.
            Assert.NotEqual(stored, Encryption.Encrypt("PASSWORD" + "S3cret{pw}"));
            Assert.Equal("S3cret{pw}", Encryption.Decrypt(stored).Substring(8));

            // Callers keep a value Decrypt rejects as the plain password.
            Assert.Throws<CryptographicException>(() => Encryption.Decrypt("S3cret{pw}"));
            // A value that is valid base64 but was not made by Encrypt is also rejected, not just
            // text that isn't base64.
            Assert.Throws<CryptographicException>(() => Encryption.Decrypt(Convert.ToBase64String(new byte[64])));
        }

        [Fact]
        public void EnumStringValueComesFromItsAttributeOrElseItsName()
        {
            // The static helper and the extension method must give the same text.
            Assert.Equal("Named User", Helper.GetStringValue(LicenseType.Named_User));
            Assert.Equal("Named User", LicenseType.Named_User.GetStringValue());
            // This value is expected to come out as its plain name.
            Assert.Equal("Error", SourceCodeLog.MSG_ID.Error.GetStringValue());
        }

        [Fact]
        public void CopyFileCreatesTheTargetFolderAndDeleteFolderRemovesTheTree()
        {
            string root = Path.Combine(Path.GetTempPath(), "core-io-" + Guid.NewGuid().ToString("N"));
            string source = Path.Combine(root, "a.config");
            Directory.CreateDirectory(root);
            File.WriteAllText(source, "x");

            // The Backup folder does not exist yet; CopyFile has to create it.
            string backup = Path.Combine(root, "Backup", "a.config" + IO.BackupFileAppend);
            IO.CopyFile(source, backup, true);
            Assert.Equal("x", File.ReadAllText(backup));

            // The folder still holds files and a subfolder, so this must remove a non-empty tree.
            IO.DeleteFolder(root);
            Assert.False(Directory.Exists(root));
        }

        [Fact]
        public void UriKeepsOnlySchemeHostAndPort()
        {
            // Surrounding spaces, the path and the query are removed, but the port stays.
            Assert.Equal("https://site:8443", Helper.RemoveAbsolutePathFromUri(" https://site:8443/Identity/sts?x=1 "));
            // Text that can't be read as a URI is returned unchanged.
            Assert.Equal("not a url", Helper.RemoveAbsolutePathFromUri("not a url"));
        }

        [Fact]
        public void InstallDirComesFromTheProductRegistryKeyWithATrailingBackslash()
        {
            const string keyPath = @"SOFTWARE\SourceCode\BlackPearl\BlackPearl Host Server";
            // The test is skipped when any SourceCode key is already present on the machine.
            if (Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SourceCode") != null)
            {
                return; // A real install is present; its value is not ours to change.
            }
            try
            {
                using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(keyPath))
                {
                    key.SetValue("InstallDir", @"C:\Product");
                }
                // The stored value has no trailing backslash; GetInstallDir adds one.
                Assert.Equal(@"C:\Product\", CommonPaths.GetInstallDir());
            }
            finally
            {
                // Passing false means no exception is thrown if the key is already gone.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\SourceCode", false);
            }
        }

        [Fact]
        public void UpgradeCheckLeavesOutTheFixNumberAndNeverMatchesAFirstInstall()
        {
            // These versions differ only in the fourth part, which LargerThanNotFix ignores, so
            // the result is false.
            Assert.False(VersionChecker.IsUpgrading("4.12060.1580.7", VersionChecker.VersionCompare.LargerThanNotFix, "4.12060.1580.0"));
            // 1590 is larger than 1580 in the third part, so this counts as an upgrade.
            Assert.True(VersionChecker.IsUpgrading("4.12060.1590.0", VersionChecker.VersionCompare.LargerThanNotFix, "4.12060.1580.0"));
            // An empty first version stands for a first install and gives false even under
            // LessThan.
            Assert.False(VersionChecker.IsUpgrading("", VersionChecker.VersionCompare.LessThan, "4.12060.1550.0"));
        }
    }
}
