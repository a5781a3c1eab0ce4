using System.Collections;
using System.Linq;
using System.Windows.Forms;
using SourceCode.Install.Common;
using SourceCode.SetupManager;
using Xunit;

namespace SetupManager.Tests
{
    public class SharePointAnalysisTests
    {
        [Fact]
        public void AppDeploymentPanelOpensTheSharePointAnalysisWhenAsked()
        {
            // A start of its own on a fresh machine: no dialog list or panels of an earlier one.
            DialogsTests.LoadProduct();
            Global.ProductConfig = new SC_Product("Product.Config");
            Global.aDialogs.Clear();
            Global.DialogList.Clear();
            Global.Initialize(new string[0]);
            Global.ConfigVariables["RUNCSPONFIGANALYSIS"] = true.ToString();
            // The page comes after the first one of a wizard that is up, as on a configure run: the
            // first page is shown once the window's Shown event has come through its messages.
            var main = new Main();
            DialogsTests.AnswerWithEscape(delegate
            {
                main.Show();
                for (int i = 0; i < 100 && main._activePanelIndex < 0; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
            });
            main.ResetNextPanels(null, new ArrayList { new ArrayList { "SPAPPDEPLOYMENT", Global.GetPanel("SPAPPDEPLOYMENT", UILEVEL.BASIC) } });

            // The analysis is modal: it is looked at and closed once its task tree has loaded.
            int tasks = 0;
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                Form check = Application.OpenForms.OfType<SPConfigCheck>().FirstOrDefault(f => f.Visible);
                var tree = check == null ? null : (TreeView)check.Controls.Find("tasksTreeView", true)[0];
                if (tree != null && tree.Nodes.Count > 0)
                {
                    tasks = tree.Nodes.Count;
                    check.Close();
                }
            };
            timer.Start();
            DialogsTests.AnswerWithEscape(delegate { main.JumpToPanel(0, 1); });
            timer.Dispose();
            main.Dispose();

            Assert.True(tasks > 0);
        }
    }
}
