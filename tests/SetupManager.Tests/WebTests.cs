/*
 * Exercises the setup manager's IIS, binding, Exchange, mail-server and certificate-dialog code
 * against a throwaway IIS configuration folder and loopback sockets. The constructor points
 * ServerManager at a per-instance temporary folder through an environment variable, and Dispose
 * clears the variable and deletes the folder, so sites written by one test stay out of the others.
 * CreateSite commits a site, its pool and a /Runtime application through ServerManager before the
 * code under test reads them back. The network tests either script a small server on a loopback
 * port or use a port that was just released, so nothing answers there.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Web.Administration;
using SourceCode.Install.Common.Classes;
using SourceCode.SetupManager.UI.Common;
using SourceCode.SetupManager.UI.Popups;
using Xunit;

namespace SetupManager.Tests
{
    public class WebTests : IDisposable
    {
        /// <summary>
        /// The fresh GUID in "N" form gives each test class instance its own path under the temp
        /// directory.
        /// </summary>
        private readonly string _iisFolder = Path.Combine(Path.GetTempPath(), "webtests-iis-" + Guid.NewGuid().ToString("N"));

        public WebTests()
        {
            // xUnit builds a new instance for every test method, so each test's ServerManager
            // calls see this test's folder.
            Environment.SetEnvironmentVariable(ServerManager.FolderVariable, _iisFolder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(ServerManager.FolderVariable, null);
            // Checked first because Directory.Delete throws on a missing folder; the true argument
            // also removes its contents.
            if (Directory.Exists(_iisFolder))
            {
                Directory.Delete(_iisFolder, true);
            }
        }

        /// <summary>
        /// The first binding becomes the site's http binding, and each later one is added with a
        /// certificate hash in the "My" store, which the binding test reads back as an https
        /// binding with hash "AB01". Nothing is written until CommitChanges.
        /// </summary>
        private static void CreateSite(string name, string pool, params string[] bindings)
        {
            using (var serverManager = new ServerManager())
            {
                serverManager.ApplicationPools.Add(pool).ManagedPipelineMode = ManagedPipelineMode.Classic;
                Site site = serverManager.Sites.Add(name, "http", bindings[0], "/srv/" + name);
                foreach (string binding in bindings.Skip(1))
                {
                    site.Bindings.Add(binding, new byte[] { 0xAB, 0x01 }, "My");
                }
                // Applications[0] is the root application that Sites.Add created; both it and
                // /Runtime get the pool, so GetAppPoolId and VirtualDirectoryExists can find them.
                site.Applications[0].ApplicationPoolName = pool;
                site.Applications.Add("/Runtime", "/srv/" + name + "/Runtime").ApplicationPoolName = pool;
                serverManager.CommitChanges();
            }
        }

        [Fact]
        public void SiteAndPoolCreatedAreListedAndRemovedAgain()
        {
            CreateSite("Workspace", "WorkspacePool", "*:8081:");
            var web = new WebFunctions(true);

            Assert.Contains("Workspace", web.GetWebsites().Cast<string>());
            Assert.Contains("WorkspacePool", IIS7WebFunctions.GetAppPools());
            Assert.True(web.IsAppPoolPipelineModeClassic("WorkspacePool"));
            // GetSiteID is given lowercase "workspace" yet must find "Workspace", so the lookup is
            // expected to ignore case; its string result is converted for the int-based calls.
            int id = Convert.ToInt32(web.GetSiteID("workspace"));
            Assert.Equal("WorkspacePool", web.GetAppPoolId(id, ""));
            Assert.True(web.VirtualDirectoryExists(id, "Runtime"));

            Assert.True(web.DeleteVirtualDirectory(id, "", "Runtime"));
            // A second delete of the same directory is expected to return false rather than throw.
            Assert.False(web.DeleteVirtualDirectory(id, "", "Runtime"));
            web.DeleteWebsite(id, "IIS://localhost/w3svc");
            // The pool is removed through ServerManager, so the asserts below expect no site, no
            // pool and an empty id.
            using (var serverManager = new ServerManager())
            {
                serverManager.ApplicationPools.Remove(serverManager.ApplicationPools["WorkspacePool"]);
                serverManager.CommitChanges();
            }

            Assert.False(web.SiteNameExists("Workspace"));
            Assert.Empty(web.GetAppPools());
            Assert.Equal(String.Empty, web.GetSiteID("Workspace"));
        }

        [Fact]
        public void BindingsAndUrlsFollowTheSiteRules()
        {
            CreateSite("Designer", "DesignerPool", "*:8082:", "*:8443:");
            string machine = Environment.MachineName.ToLowerInvariant();

            // An existing binding is normalized and keeps the port it was written with.
            var plain = new BindingInfo("HTTP://LocalHost:8082/", "Designer{0}", "Designer");
            // The scheme and host are lowercased, localhost is replaced by the machine name, and
            // the trailing slash is dropped.
            Assert.Equal("http://" + machine + ":8082", plain.Binding);
            Assert.Equal(8082, plain.Port);
            Assert.False(plain.ProblemBinding);
            // A new port replaces the port alone, also where the host holds the same digits.
            var digits = new BindingInfo("http://web8082:8082", "Designer{0}", "Designer") { Port = 8083 };
            Assert.Equal("http://web8082:8083", digits.Binding);

            // An https binding with its own certificate and no host header is a problem binding.
            var ssl = new BindingInfo("https://" + machine + ":8443", "Designer{0}", "Designer");
            Assert.True(ssl.SSL);
            Assert.True(ssl.ProblemBinding);
            Assert.Equal("AB01", IIS7WebFunctions.GetCertificateHashForBinding("Designer", ssl.Binding));
            Assert.True(IIS7WebFunctions.SiteHasWildcardBindingWithNoHostheader("Designer"));

            // A new site skips the ports sites bind and the reserved ones.
            var fresh = new BindingInfo("NewSite", "Runtime{0}", true, new System.Collections.Generic.List<int> { 443, 444 });
            // Designer binds 8443 and 443 and 444 are reserved, so the port chosen must be above
            // 444 and not 8443.
            Assert.True(fresh.Port > 444 && fresh.Port != 8443);
            Assert.Equal("https://" + machine + ":" + fresh.Port, fresh.Binding);

            var web = new WebFunctions(true);
            string id = web.GetSiteID("Designer");
            // The URL's host and path are ignored and the port alone picks the site; 8082 over
            // https gives "-1" because Designer binds 8082 only for http.
            Assert.Equal(id, web.GetSiteIDfromURL("http://anyname:8082/Designer"));
            Assert.Equal("-1", web.GetSiteIDfromURL("https://anyname:8082"));
            // Passing true asks for the site's https binding, here 8443.
            Assert.Equal("https://" + machine + ":8443", web.GetSiteURLfromID(id, true));
        }

        [Fact]
        public void EwsUrlNobodyAnswersGivesTheFullUrlAndTheReason()
        {
            // Nothing listens on this port, so the connection is refused.
            int port = ClosedPort();
            var api = new ExchangeManagedApi("someone@example.invalid", "secret", false);

            string message;
            string version = api.ValidateEwsConnection("http://127.0.0.1:" + port, out message);

            Assert.Equal(String.Empty, version);
            // The message's first line is the full EWS address built from the base URL, and the
            // second line begins with the failure reason.
            string[] lines = message.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("http://127.0.0.1:" + port + "/EWS/Exchange.asmx", lines[0]);
            Assert.StartsWith("The request failed.", lines[1]);
        }

        [Fact]
        public void MailServerTakesThePortAndTlsItsServerOffers()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var server = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream()))
                using (var writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true })
                {
                    writer.WriteLine("220 mail ready");
                    reader.ReadLine();
                    writer.WriteLine("250-mail");
                    writer.WriteLine("250-STARTTLS");
                    writer.WriteLine("250 AUTH LOGIN");
                    reader.ReadLine();
                }
            });
            server.Start();

            var mailServer = new MailServer("127.0.0.1:" + port);
            // The 5000 ms limit keeps a stuck exchange from hanging the test.
            server.Join(5000);
            listener.Stop();

            Assert.True(mailServer.SmtpServer);
            Assert.Equal("127.0.0.1:" + port, mailServer.FullName());
            // Because the server offered STARTTLS, SmtpTls is "BootTls" and UseSSL is true; the
            // closed port below gives SmtpServer false and "None".
            Assert.Equal("BootTls", mailServer.SmtpTls);
            Assert.True(mailServer.UseSSL);

            var nobody = new MailServer("127.0.0.1:" + ClosedPort());
            Assert.False(nobody.SmtpServer);
            Assert.Equal("None", nobody.SmtpTls);
        }

        [Fact]
        public void CertificateDialogShowsTheCardsItsCallerAllows()
        {
            // Browsing is disallowed, so BrowsePanel stays null, while the create-new panel is
            // expected inside flCertContainer once the dialog is shown.
            using (var dialog = new BrowseCertifcates { AllowCreateNew = true, AllowBrowse = false })
            {
                dialog.Show();
                Assert.Contains(dialog.CreateNewPanel, dialog.Controls.Find("flCertContainer", true)[0].Controls.Cast<Control>());
                Assert.Null(dialog.BrowsePanel);
            }
        }

        /// <summary>
        /// Port 0 lets the system pick a free loopback port; the listener is stopped before
        /// returning, so nothing answers on that number unless another process takes it.
        /// </summary>
        private static int ClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
