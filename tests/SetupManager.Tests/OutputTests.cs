using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.SetupManager;
using SourceCode.SetupManager.Panels;
using SourceCode.SetupManager.UI.Controls;
using SourceCode.SetupManager.UI.Panels;
using Xunit;

namespace SetupManager.Tests
{
    /// <summary>
    /// An /output run on a fresh machine, from the page after the licence page (which refuses every
    /// key) to the summary, which writes the answer file.
    /// </summary>
    public class OutputTests
    {
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string file, int mode);

        private static string Source([CallerFilePath] string file = "") => file;

        [Fact]
        public void OutputRunWritesTheAnswerFileOfThePagesAfterTheLicencePage()
        {
            string folder = Path.Combine(Path.GetTempPath(), "output-" + Path.GetRandomFileName());
            string file = Path.Combine(folder, "answers.xml");
            Directory.CreateDirectory(folder);
            // The kernel32 stand-in setup.sh preloads, loaded global (RTLD_NOW | RTLD_GLOBAL) where
            // Mono looks for kernel32: the components page asks it for the free disk space.
            Process.Start("gcc", "-shared -fPIC -o \"" + folder + "/libkernel32.so\" \"" + Path.GetDirectoryName(Source()) + "/../../stubs/Native/kernel32.c\"").WaitForExit();
            dlopen(folder + "/libkernel32.so", 0x102);
            // The SMTP page lets the user go on with a server it can't reach when asked.
            var yes = new Timer { Interval = 20 };
            yes.Tick += delegate { foreach (MsgBox box in Application.OpenForms.OfType<MsgBox>().Where(b => b.Visible && b.btnYes.Visible && b.lblMessage.Text == Global.GetString("MAILSERVER_UNABLETOCONNECT")).ToList()) box.DialogResult = DialogResult.Yes; };
            yes.Start();
            bool silent = Global.bSilentInstall, skip = Global.SkipPanels;
            int port;
            using (Process sql = SqlServerE2ETests.StartStandIn(Path.Combine(folder, "sql.log"), out port))
            using (var main = new Main())
            {
                try
                {
                    // A fresh start: no panels made yet.
                    Global.DialogList.Clear();
                    Global.HiddenDialogList.Clear();
                    DialogsTests.LoadProduct();
                    Global.Initialize(new[] { "/output:" + file });
                    // As ExecScenarioHandler starts the wizard of the switch, in a process named Setup
                    // (under another name the program is a standalone installer, which skips pages).
                    Global.bSilentInstall = true;
                    Global.SkipPanels = false;
                    typeof(ExecScenarioHandler).GetMethod("CommandSwitchGenerateSilentXML", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { Global.ScenarioHandler });
                    DialogsTests.AnswerWithEscape(delegate { main.Show(); });
                    for (int i = 0; i < 30 && !(main._panels[main._activePanelIndex] is SummaryPanel); i++)
                    {
                        Control page = (Control)main._panels[main._activePanelIndex];
                        string[] fields = { "txtFolder", folder, "txtSqlServer", page is SQLSvrPanel ? "127.0.0.1," + port : "hostsrv01", "txtName", "setup", "txtPass", "Pa55&word", "txtPrefix", "pre", "txtHSP", "5555", "txtWSP", "5252", "cbSmtpServer", "mailhost.example", "txtPort", "25" };
                        for (int f = 0; f < fields.Length; f += 2)
                        {
                            page.Controls.Find(fields[f], true).ToList().ForEach(box => box.Text = fields[f + 1]);
                        }
                        page.Controls.Find("rbSQL", true).OfType<RadioButton>().ToList().ForEach(box => box.Checked = true);
                        page.Controls.Find("cbUseExchange", true).OfType<CheckBox>().ToList().ForEach(box => box.Checked = false);
                        // No Windows logon checks an account here: the accounts count as checked.
                        page.Controls.Find("serviceUser", true).Concat(page.Controls.Find("adminUser", true)).OfType<UserLogon>().ToList().ForEach(user => user.UseExistingCredentials = true);
                        page.Controls.Find("tvComps", true).OfType<SourceCode.TreeView.InstallerTreeView>().SelectMany(tree => tree.Nodes).ToList().ForEach(node => node.Checked = new[] { "CORE", "CONFIGURATION", "SERVER" }.Contains(node.Name));
                        if (page is LicensePanel)
                        {
                            main.JumpToPanel(main._activePanelIndex, main._activePanelIndex + 1);
                            continue;
                        }
                        DialogsTests.AnswerWithEscape(delegate { main.btnNext_Click_1(null, EventArgs.Empty); });
                    }
                    // The summary saves the answer file and ends the program: Application.Exit closes
                    // the wizard under the Next handler, which then goes on without its form.
                    Record.Exception(() => DialogsTests.AnswerWithEscape(delegate { main.btnNext_Click_1(null, EventArgs.Empty); }));

                    string answers = File.ReadAllText(file);
                    Assert.Matches(@"<COMPONENTS>\s*<CORE />\s*<CONFIGURATION />\s*<SERVER />\s*</COMPONENTS>", answers);
                    Assert.Contains("<add key=\"[HOSTSERVERNAME]\">hostsrv01</add>", answers);
                    Assert.DoesNotContain("[DBPREFIX]", answers);
                    // A password holding an ampersand is written as text, escaped once.
                    Assert.Contains("pwd=Pa55&amp;word;", answers);
                }
                finally
                {
                    yes.Dispose();
                    sql.Kill();
                    Global.bSilentInstall = silent;
                    Global.SkipPanels = skip;
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
