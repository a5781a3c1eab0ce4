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
    /// The database jobs run end to end against the SQL Server stand-in (stubs/SqlServer), which
    /// logs each statement it receives with its parameter values and keeps the databases it was
    /// told to create.
    /// </summary>
    public class SqlServerE2ETests
    {
        [Fact]
        public void DbCreateCreatesTheAnswerFilesDatabaseAndStoresItsVariablesThenDbUpgradeFindsIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sql-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string log = Path.Combine(folder, "sql.log");
            int port;
            using (Process sql = StartStandIn(log, out port))
            {
                try
                {
                    string answers = Path.Combine(folder, "answers.xml");
                    File.WriteAllText(answers, "<configuration><variables>" +
                        "<add key=\"[HOSTSERVERCONNECTIONSTRING]\">Data Source=127.0.0.1," + port + ";Initial Catalog=master;User ID=setup;Password=Pa55word</add>" +
                        "<add key=\"[HOSTSERVERDBNAME]\">E2EHostServer</add>" +
                        "<add key=\"[HOSTSERVERPORT]\">5555</add>" +
                        "<add key=\"[INSTALLDIR]\">" + folder + "</add>" +
                        "</variables></configuration>");

                    int exitCode;
                    string output = DatabaseTests.RunSetup("/NOUI /DBCREATE \"/XMLFILE:" + answers + "\"", folder, out exitCode);

                    Assert.Contains("Databases created.", output);
                    Assert.Equal(0, exitCode);
                    string statements = File.ReadAllText(log).Replace("\r\n", "\n");
                    Assert.Matches(@"\[master\] DECLARE @sql nvarchar\(max\) = N'CREATE DATABASE ' \+ QUOTENAME\(@name\).*\n    @name = N'E2EHostServer'\n", statements);
                    Assert.Contains("\n    @token = N'[HOSTSERVERPORT]'\n    @value = N'5555'\n", statements);
                    Assert.Contains("\n    @token = N'[HOSTSERVERDBNAME]'\n    @value = N'E2EHostServer'\n", statements);

                    // The upgrade of the same answer file finds the database the create made. It
                    // reads its scripts from Scripts\ beside the program, wherever it is started.
                    output = DatabaseTests.RunSetup("/NOUI /DBUPGRADE \"/XMLFILE:" + answers + "\"", folder, out exitCode);

                    Assert.Contains("Databases upgraded.", output);
                    Assert.Equal(0, exitCode);
                }
                finally
                {
                    sql.Kill();
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// The SQL Server stand-in on a free port of the loopback address, once it listens; it
        /// logs to the file given (or its default where that is null).
        /// </summary>
        internal static Process StartStandIn(string log, out int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Path.GetDirectoryName(new Uri(typeof(DatabaseFunctions).Assembly.CodeBase).LocalPath), "sqlserver-standin.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["SETUPMANAGER_SQL_PORT"] = port.ToString();
            if (log != null)
            {
                start.EnvironmentVariables["SETUPMANAGER_SQL_LOG"] = log;
            }
            Process sql = Process.Start(start);
            // The stand-in says where it listens once it does.
            sql.StandardOutput.ReadLine();
            return sql;
        }
    }
}
