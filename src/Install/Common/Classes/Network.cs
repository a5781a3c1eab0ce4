using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Win32;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The machine's place on the network: domain or workgroup, free ports, reachable hosts and
    /// the mail servers Active Directory knows.
    /// </summary>
    public static class Network
    {
        /// <summary>Where the product's users and groups come from.</summary>
        public enum UserManagerType
        {
            None = 0,
            ActiveDirectory = 1,
            AD = ActiveDirectory,
            SQL = 2,
            SQLONLY = 3,
            LDAP = 4,
            Local = 5,
            Workgroup = 6,
            Native = 7,
            SourceCode = 8
        }

        #region Domain

        /// <summary>
        /// The computer is joined to an Active Directory domain (the domain controller of the
        /// computer's domain can be found). A workgroup machine, or one whose domain can not be
        /// reached, is not.
        /// </summary>
        public static bool IsInDomain()
        {
            try
            {
                using (System.DirectoryServices.ActiveDirectory.Domain domain = System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain())
                {
                    return domain != null && !string.IsNullOrEmpty(domain.Name);
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("The computer is not in a domain: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>The NetBIOS names of the domains of the current forest; empty when there is no forest to ask.</summary>
        public static List<string> GetDomainList()
        {
            List<string> domains = new List<string>();
            try
            {
                using (System.DirectoryServices.ActiveDirectory.Forest forest = System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest())
                {
                    foreach (System.DirectoryServices.ActiveDirectory.Domain domain in forest.Domains)
                    {
                        using (DirectoryEntry entry = domain.GetDirectoryEntry())
                        {
                            string name = NetbiosName(entry, domain.Name);
                            if (!domains.Contains(name))
                            {
                                domains.Add(name);
                            }
                        }
                        domain.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not list the domains: {0}", ex.Message);
            }
            return domains;
        }

        // The short (pre-Windows 2000) name of a domain, from the crossRef object in the
        // configuration partition; the first label of its DNS name when that can't be read.
        private static string NetbiosName(DirectoryEntry domainEntry, string dnsName)
        {
            try
            {
                using (DirectoryEntry rootDse = new DirectoryEntry("LDAP://" + dnsName + "/RootDSE"))
                {
                    string configuration = rootDse.Properties["configurationNamingContext"].Value.ToString();
                    using (DirectoryEntry partitions = new DirectoryEntry("LDAP://" + dnsName + "/CN=Partitions," + configuration))
                    using (DirectorySearcher searcher = new DirectorySearcher(partitions))
                    {
                        searcher.Filter = "(&(objectClass=crossRef)(dnsRoot=" + dnsName + ")(nETBIOSName=*))";
                        searcher.PropertiesToLoad.Add("nETBIOSName");
                        SearchResult result = searcher.FindOne();
                        if (result != null)
                        {
                            return result.Properties["nETBIOSName"][0].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read the NetBIOS name of {0}: {1}", dnsName, ex.Message);
            }
            return dnsName.Split('.')[0].ToUpperInvariant();
        }

        /// <summary>The machine is a node of a Windows failover cluster (the cluster service is installed and the cluster hive loaded).</summary>
        public static bool IsClusterNode()
        {
            try
            {
                using (RegistryKey cluster = Registry.LocalMachine.OpenSubKey("Cluster"))
                {
                    if (cluster == null)
                    {
                        return false;
                    }
                }
                return Services.Exists(Environment.MachineName, "ClusSvc");
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not check for a cluster: {0}", ex.Message);
                return false;
            }
        }

        #endregion

        #region Ports and hosts

        /// <summary>
        /// No program listens on the TCP port of the machine. For this machine the listeners are
        /// read from the TCP table; for another, a port that accepts a connection is taken.
        /// A port outside 1..65535 is never free.
        /// </summary>
        public static bool IsPortFree(string machineName, int port)
        {
            if (port < 1 || port > 65535)
            {
                return false;
            }
            bool local = string.IsNullOrEmpty(machineName)
                || machineName.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                || machineName.Equals(Dns.GetHostName(), StringComparison.OrdinalIgnoreCase)
                || machineName.Equals("localhost", StringComparison.OrdinalIgnoreCase);
            try
            {
                if (local)
                {
                    foreach (IPEndPoint listener in IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners())
                    {
                        if (listener.Port == port)
                        {
                            return false;
                        }
                    }
                    return true;
                }

                using (TcpClient client = new TcpClient())
                {
                    IAsyncResult connect = client.BeginConnect(machineName, port, null, null);
                    bool connected = connect.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(3)) && client.Connected;
                    return !connected;
                }
            }
            catch (SocketException)
            {
                // Refused: nothing listens there.
                return true;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not check port {0} on {1}: {2}", port, machineName, ex.Message);
                return false;
            }
        }

        /// <summary>The first free port of this machine from the one given upwards; 0 when none is.</summary>
        public static int GetOpenPort(int port)
        {
            for (int candidate = Math.Max(port, 1); candidate <= 65535; candidate++)
            {
                if (IsPortFree(Environment.MachineName, candidate))
                {
                    return candidate;
                }
            }
            return 0;
        }

        /// <summary>The host answers an ICMP echo.</summary>
        public static bool PingSuccess(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                return false;
            }
            try
            {
                using (Ping ping = new Ping())
                {
                    return ping.Send(host.Trim(), 3000).Status == IPStatus.Success;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Ping {0} failed: {1}", host, ex.Message);
                return false;
            }
        }

        #endregion

        #region Mail servers

        /// <summary>
        /// The Exchange servers that the forest's configuration partition lists, as mail servers
        /// probed for SMTP (those where none answers are left out); empty when there is no
        /// directory to ask.
        /// </summary>
        public static List<MailServer> GetAllSMTPServers(string fqdn)
        {
            List<MailServer> servers = new List<MailServer>();
            List<string> hosts = new List<string>();
            try
            {
                string root = string.IsNullOrEmpty(fqdn) ? "LDAP://RootDSE" : "LDAP://" + fqdn + "/RootDSE";
                using (DirectoryEntry rootDse = new DirectoryEntry(root))
                {
                    string configuration = rootDse.Properties["configurationNamingContext"].Value.ToString();
                    using (DirectoryEntry config = new DirectoryEntry("LDAP://" + configuration))
                    using (DirectorySearcher searcher = new DirectorySearcher(config))
                    {
                        searcher.Filter = "(objectClass=msExchExchangeServer)";
                        searcher.PropertiesToLoad.Add("networkAddress");
                        searcher.PropertiesToLoad.Add("name");
                        foreach (SearchResult result in searcher.FindAll())
                        {
                            string host = result.Properties["name"].Count > 0 ? result.Properties["name"][0].ToString() : string.Empty;
                            foreach (object address in result.Properties["networkAddress"])
                            {
                                // ncacn_ip_tcp:server.domain.com is the server's DNS name.
                                string a = address.ToString();
                                if (a.StartsWith("ncacn_ip_tcp:", StringComparison.OrdinalIgnoreCase))
                                {
                                    host = a.Substring("ncacn_ip_tcp:".Length);
                                    break;
                                }
                            }
                            if (host.Length > 0 && !hosts.Contains(host))
                            {
                                hosts.Add(host);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not list the mail servers: {0}", ex.Message);
            }

            foreach (string host in hosts)
            {
                MailServer server = new MailServer(host);
                if (server.SmtpServer)
                {
                    servers.Add(server);
                }
            }
            return servers;
        }

        /// <summary>
        /// Probes "host" or "host:port" (port 25 when none is given). True for an extended SMTP
        /// server (it answered EHLO); a server that only greets gives false with capabilities
        /// NondescriptSmtp, which callers may still accept as a plain SMTP server.
        /// </summary>
        public static bool IsValidSMTPServer(string server, out string failReason, out bool smtpCapable, out string encrypted, out string banner, out bool startTls, out SmtpCapabilities capabilities)
        {
            string host = (server ?? string.Empty).Trim();
            int port = 25;
            int colon = host.IndexOf(':');
            if (colon >= 0)
            {
                if (!int.TryParse(host.Substring(colon + 1).Trim(), out port))
                {
                    port = 25;
                }
                host = host.Substring(0, colon).Trim();
            }

            smtpCapable = false;
            startTls = false;
            encrypted = "None";
            if (host.Length == 0)
            {
                failReason = "No SMTP server given.";
                banner = string.Empty;
                capabilities = SmtpCapabilities.None;
                return false;
            }

            bool answered = SmtpValidator.Probe(host, port, out failReason, out banner, out capabilities);
            smtpCapable = answered && capabilities != SmtpCapabilities.None;
            startTls = (capabilities & SmtpCapabilities.StartTls) == SmtpCapabilities.StartTls;
            encrypted = startTls ? "BootTls" : "None";
            bool extended = answered && (capabilities & SmtpCapabilities.Esmtp) == SmtpCapabilities.Esmtp;
            if (answered && !extended && string.IsNullOrEmpty(failReason))
            {
                failReason = "The server did not answer EHLO.";
            }
            return extended;
        }

        #endregion
    }
}
