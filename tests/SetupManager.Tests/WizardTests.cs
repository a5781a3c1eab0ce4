using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SourceCode.SetupManager;
using SourceCode.SetupManager.Panels;
using Xunit;

namespace SetupManager.Tests
{
    public class WizardTests
    {
        [Fact]
        public void DestinationTakesAFullPathOfThisSystemAsTheDefaultFolderIs()
        {
            DialogsTests.LoadProduct();
            var panel = new DestinationPanel();
            // Where the system's paths start with a slash, the default folder is under the
            // Program Files folder of the environment, such as this one.
            string folder = Path.DirectorySeparatorChar == '/' ? @"/tmp/root/Program Files\Product\" : @"C:\Program Files\Product\";
            panel.Controls["txtFolder"].Text = folder;

            List<DialogsTests.Shown> shown = DialogsTests.AnswerWithEscape(delegate { Assert.True(panel.FinishPanel()); });

            Assert.Empty(shown);
            Assert.Equal(folder, Global.ProductConfig.InstallDir);
        }
    }
}
