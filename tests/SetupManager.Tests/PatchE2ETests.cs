using System.Diagnostics;
using System.IO;
using Xunit;

namespace SetupManager.Tests
{
    /// <summary>
    /// The update end to end: over an installed release the program takes the update's product file
    /// and applies the update package (Patches/*.kifx) to the components of the release that are
    /// installed.
    /// </summary>
    public class PatchE2ETests
    {
        // The unattended update reads the installation's variables from the database it is given
        // (the SQL Server stand-in, which answers with no rows) and lays down the package's files.
        [Fact]
        public void TheUnattendedUpdateAppliesTheUpdatePackageToTheInstalledRelease()
        {
            int port;
            using (Process sql = SqlServerE2ETests.StartStandIn(null, out port))
            using (var run = new E2ETests())
            {
                try
                {
                    Assert.Equal(0, run.RunSetup("/install:" + run.Answers("WORKSPACE", "[HOSTSERVERNAME]", "hostserver.example"), null));

                    int? exitCode = run.RunSetup("/NOUI /UPGRADE \"/CS:Data Source=127.0.0.1," + port + ";Initial Catalog=K2;User ID=setup;Password=Pa55word\"", null);

                    Assert.Equal(0, exitCode);
                    string trace = run.Trace();
                    Assert.Contains("Patch.Product.config", trace);
                    Assert.Contains("End run patches, failed: False", trace);
                    Assert.True(File.Exists(Path.Combine(run.InstallDir, "Update 4.6.10.txt")));
                    Assert.True(File.Exists(Path.Combine(run.InstallDir, "WorkSpace", "Site", "Update 4.6.10.txt")));
                }
                finally
                {
                    sql.Kill();
                }
            }
        }
    }
}
