using System.Linq;
using SourceCode.Install.Common;
using SourceCode.SetupManager;
using SourceCode.SetupManager.Files;
using SourceCode.SetupManager.Panels;
using Xunit;

namespace SetupManager.Tests
{
    /// <summary>
    /// The limited UI of a patch (/lu) over an installed release, which reads the update's product file.
    /// </summary>
    public class LimitedUiPatchTests
    {
        // The update's product file names no packages: leaving the welcome page keeps the
        // components the switch lists selected, so that the progress page updates and configures them.
        [Fact]
        public void LeavingTheWelcomePageKeepsTheComponentsTheSwitchLists()
        {
            DialogsTests.LoadProduct();
            SC_Product product = Global.ProductConfig;
            Global.ProductConfig = new SC_Product("Patch.Product.config");
            try
            {
                foreach (SC_Component component in Global.ProductConfig.Components)
                {
                    component.ComponentInstalled = new[] { "CORE", "CONFIGURATION", "WORKSPACE" }.Contains(component.ComponentType);
                }
                Global.Initialize(new[] { "/lu:WORKSPACE,CORE" });
                Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.LimitedUi;

                using (var main = new Main())
                {
                    main._panels.Add(new WelcomePanel());
                    main._activePanelIndex = 0;
                    UIDecisionMaker.ResetPanels(main);
                }

                Assert.True(Global.ProductConfig.GetComponent("WORKSPACE").ComponentSelected);
                Assert.True(Global.ProductConfig.GetComponent("CORE").ComponentSelected);
            }
            finally
            {
                Global.ProductConfig = product;
            }
        }
    }
}
