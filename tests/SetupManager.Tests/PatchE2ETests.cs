using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SourceCode.Install.Common;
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
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Path.GetDirectoryName(new Uri(typeof(DatabaseFunctions).Assembly.CodeBase).LocalPath), "sqlserver-standin.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["SETUPMANAGER_SQL_PORT"] = port.ToString();
            using (Process sql = Process.Start(start))
            using (var run = new E2ETests())
            {
                try
                {
                    sql.StandardOutput.ReadLine();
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
