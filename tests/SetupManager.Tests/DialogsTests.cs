using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager;
using SourceCode.SetupManager.Panels;
using SourceCode.SetupManager.UI.Panels;
using Xunit;

namespace SetupManager.Tests
{
    public class DialogsTests
    {
        internal class Shown
        {
            public string Message;
            public bool Ok;
            public bool YesNo;
        }

        // Global loads "<process name>.Product.config" in any process not named Setup, as a
        // standalone installer does; under the test host the product file is offered under the
        // host's name. It runs when the test assembly loads, before any test (or test data) can
        // touch Global, whose type initializer reads the file.
        [ModuleInitializer]
        internal static void OfferProductFile()
        {
            string host = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName).Split('.')[0];
            string hostConfig = Path.Combine(Environment.CurrentDirectory, host + ".Product.config");
            string productConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Product.Config");
            if (!host.Equals("Setup", StringComparison.OrdinalIgnoreCase) && File.Exists(productConfig))
            {
                File.Copy(productConfig, hostConfig, true);
            }
        }

        // What Global.loadConfigurationFiles sets up at start: the product model and its
        // language resource.
        internal static void LoadProduct()
        {
            if (Global.ProductConfig == null)
            {
                Global.ProductConfig = new SC_Product("Product.Config");
            }
            if (Global.Language == null)
            {
                Global.Language = new Language(new ResourceManager(Global.ProductConfig.ResourceString, typeof(Global).Assembly));
            }
        }

        // Runs the action; each message box it opens is recorded and answered with Escape.
        internal static List<Shown> AnswerWithEscape(Action action)
        {
            var shown = new List<Shown>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    var box = f as MsgBox;
                    if (box != null && box.Visible && box.DialogResult == DialogResult.None)
                    {
                        shown.Add(new Shown { Message = box.lblMessage.Text, Ok = box.btnOKl.Visible, YesNo = box.btnYes.Visible && box.btnNo.Visible });
                        typeof(Form).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { Keys.Escape });
                        break;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return shown;
        }

        [Fact]
        public void MessageBoxShowsOkAloneOrYesAndNoAndEscapeAnswersTheSafeButton()
        {
            LoadProduct();
            DialogResult ok = DialogResult.None, okCancel = DialogResult.None;
            List<Shown> shown = AnswerWithEscape(delegate
            {
                ok = Global.MsgBox(null, "Title", "first", MessageBoxButtons.OK, MsgBoxType.Info);
                okCancel = Global.MsgBox(null, "Title", "second", MessageBoxButtons.OKCancel, MsgBoxType.Question);
            });

            Assert.Equal(2, shown.Count);
            Assert.True(shown[0].Ok && !shown[0].YesNo);
            Assert.Equal(DialogResult.OK, ok);
            // Any set other than OK is shown as Yes and No, and Escape answers No, not Cancel.
            Assert.True(!shown[1].Ok && shown[1].YesNo);
            Assert.Equal(DialogResult.No, okCancel);
        }

        [Fact]
        public void PanelLevelsKeepTheHigherLevelOfEachComponentAndABadStringChangesNothing()
        {
            var list = new SC_DialogList();
            var dialog = new SC_Dialog(new[] { (UILEVEL)1, (UILEVEL)2, (UILEVEL)1 }, false);
            list.DialogList.Add("DESTINATION", dialog);

            SC_Dialogs.setPanelInfo(list, "DESTINATION", "102");
            Assert.Equal(new[] { (UILEVEL)1, (UILEVEL)2, (UILEVEL)2 }, dialog.DialogLevel);

            SC_Dialogs.setPanelInfo(list, "DESTINATION", "3x");
            Assert.Equal(new[] { (UILEVEL)1, (UILEVEL)2, (UILEVEL)2 }, dialog.DialogLevel);
        }

        [Fact]
        public void DestinationRefusesAnEmptyOrRelativeFolderAndHandsOnTheInstallFolder()
        {
            LoadProduct();
            var panel = new DestinationPanel();
            Control folder = panel.Controls["txtFolder"];

            folder.Text = "  ";
            List<Shown> shown = AnswerWithEscape(delegate { Assert.False(panel.FinishPanel()); });
            Assert.Equal(string.Format(Global.GetString("FIELD_EMPTY") ?? "{0}", Global.GetString("DESTINATION_FOLDER")), shown[0].Message);

            folder.Text = @"Program Files\Setup";
            shown = AnswerWithEscape(delegate { Assert.False(panel.FinishPanel()); });
            Assert.Equal(Global.GetString("DESTINATION_INVALID") ?? string.Empty, shown[0].Message);

            folder.Text = @"D:\Apps\Product";
            shown = AnswerWithEscape(delegate { Assert.True(panel.FinishPanel()); });
            Assert.Empty(shown);
            Assert.StartsWith(@"D:\Apps\Product", Global.ProductConfig.InstallDir);
        }

        [Fact]
        public void ApplicationPoolPanelRefusesAnEmptyPoolName()
        {
            LoadProduct();
            var panel = new SourceCode.SetupManager.UI.Panels.Simple.AppPool();
            panel.Controls["txtAppPool"].Text = " ";

            List<Shown> shown = AnswerWithEscape(delegate { Assert.False(panel.FinishPanel()); });

            Assert.Equal(Global.GetString("WEBSITE_APPPOOL_ERROR"), shown[0].Message);
        }

        [Fact]
        public void RuntimeSitePanelRefusesAnEmptySiteName()
        {
            LoadProduct();
            var panel = new FormsRuntimeWebsite();
            panel.Controls["txtSite"].Text = string.Empty;

            List<Shown> shown = AnswerWithEscape(delegate { Assert.False(panel.FinishPanel()); });

            Assert.Equal(Global.GetString("RUNTIME_WEBSITE_SITEEMPTY") ?? string.Empty, shown[0].Message);
        }
    }
}

namespace System.Runtime.CompilerServices
{
    // The compiler's marker for a module initializer; net48 does not define it.
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
