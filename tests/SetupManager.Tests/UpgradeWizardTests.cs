using System;
using System.Data.SqlClient;
using System.IO;
using SourceCode.Install.Common;
using SourceCode.SetupManager;
using SourceCode.SetupManager.Files;
using SourceCode.SetupManager.Panels;
using Xunit;

namespace SetupManager.Tests
{
    /// <summary>
    /// The wizard's upgrade over an older release, past the upgrade page.
    /// </summary>
    public class UpgradeWizardTests
    {
        // On the upgrade route no page sets the SQL Server connection before the upgrade page: its
        // Next builds the product database's connection from the stored connection string.
        [Fact]
        public void LeavingTheUpgradePageGivesTheProductDatabaseItsConnectionWhenNoPageSetOne()
        {
            // A fresh start: the product file read again and no variables kept from an earlier run.
            DialogsTests.LoadProduct();
            Global.ProductConfig = new SC_Product("Product.Config");
            Global.ConfigVariables.Clear();
            Global.Initialize(new string[0]);
            Global.ProductConfig.InstallType = SC_Product.INSTALLTYPE.UPGRADE;
            Global.dbCurrentConnection = null;

            // The Windows folders the page's defaults are read from, as setup.sh gives them.
            string[] folders = { "ProgramFiles", "ProgramFiles(x86)", "CommonProgramFiles", "AllUsersProfile", "UserProfile" };
            foreach (string name in folders)
            {
                Environment.SetEnvironmentVariable(name, Path.Combine(Path.GetTempPath(), name));
            }
            try
            {
                using (var main = new Main())
                {
                    main._panels.Add(new ConfigListPanel());
                    main._activePanelIndex = 0;
                    UIDecisionMaker.ResetPanels(main);
                }
            }
            finally
            {
                foreach (string name in folders)
                {
                    Environment.SetEnvironmentVariable(name, null);
                }
            }

            Assert.Equal("K2", new SqlConnectionStringBuilder(Global.ConfigVariables["[HOSTSERVERCONNECTIONSTRING]"]).InitialCatalog);
        }
    }
}
