using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Microsoft.Web.Administration;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Binding, certificate and authentication lookups on the IIS 7+ configuration, for the URL
    /// binding dialog, the site panels and upgrades, and the warm-up of the sites that Program.Main
    /// starts on its own thread.
    /// </summary>
    public static class IIS7WebFunctions
    {
        private const string AuthenticationSection = "system.webServer/security/authentication/";

        /// <summary>
        /// Seconds one warm-up request may take before the next URL is tried.
        /// </summary>
        private const int WarmUpTimeout = 30;

        private static volatile bool _stopWarmup;

        /// <summary>
        /// Set when a patch starts: the warm-up stops before its next request, so it does not hold
        /// files the patch replaces.
        /// </summary>
        public static bool StopWarmup
        {
            get { return _stopWarmup; }
            set { _stopWarmup = value; }
        }

        #region Warm-up

        /// <summary>
        /// Requests every application of every started site once, so that the first user does not
        /// wait for the sites to compile. A site that does not answer is traced and skipped.
        /// </summary>
        public static void WarmUp()
        {
            SC_Trace.Write("Start IIS warm-up");
            var urls = new List<string>();
            try
            {
                using (var serverManager = new ServerManager())
                {
                    foreach (Site site in serverManager.Sites.Where(s => s.State == ObjectState.Started))
                    {
                        foreach (Binding binding in site.Bindings.Where(b => IsHttp(b.Protocol)))
                        {
                            string baseUrl = GetBindingUrl(binding);
                            urls.AddRange(site.Applications.Select(a => baseUrl + a.Path.TrimEnd('/') + "/"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not read the IIS sites for warm-up: {0}", ex.Message);
                return;
            }

            foreach (string url in urls)
            {
                if (StopWarmup)
                {
                    SC_Trace.Write("IIS warm-up stopped on request");
                    return;
                }
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.UseDefaultCredentials = true;
                    request.Timeout = WarmUpTimeout * 1000;
                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        SC_Trace.Write("Warmed up {0}: {1}", url, response.StatusCode);
                    }
                }
                catch (WebException ex)
                {
                    // An error status still means the site compiled and answered.
                    var response = ex.Response as HttpWebResponse;
                    if (response != null)
                    {
                        SC_Trace.Write("Warmed up {0}: {1}", url, response.StatusCode);
                        response.Close();
                    }
                    else
                    {
                        SC_Trace.Write("Could not warm up {0}: {1}", url, ex.Message);
                    }
                }
            }
            SC_Trace.Write("End IIS warm-up");
        }

        #endregion

        #region Sites and pools

        public static bool SiteNameExists(string siteName)
        {
            if (String.IsNullOrEmpty(siteName))
            {
                return false;
            }
            using (var serverManager = new ServerManager())
            {
                return serverManager.Sites[siteName] != null;
            }
        }

        public static List<string> GetAppPools()
        {
            using (var serverManager = new ServerManager())
            {
                return serverManager.ApplicationPools.Select(p => p.Name).ToList();
            }
        }

        /// <summary>
        /// "Windows" when Windows authentication is on for the application of the site, otherwise
        /// "Forms" (the sites then sign in through their own forms).
        /// </summary>
        public static string GetAuthTypeSingle(string siteName, string application)
        {
            bool windows = IsAuthenticationEnabled(siteName, application, "windowsAuthentication");
            SC_Trace.Write("Authentication of {0}/{1}: {2}", siteName, application, windows ? "Windows" : "Forms");
            return windows ? "Windows" : "Forms";
        }

        /// <summary>
        /// The enabled flag of an authentication section for site/application; where it was never
        /// set, the IIS default (anonymous on, the others off).
        /// </summary>
        internal static bool IsAuthenticationEnabled(string siteName, string application, string section)
        {
            using (var serverManager = new ServerManager())
            {
                string location = String.IsNullOrEmpty(application) ? siteName : siteName + "/" + application.Trim('/');
                object enabled = serverManager.GetApplicationHostConfiguration().GetSection(AuthenticationSection + section, location)["enabled"];
                if (enabled is bool)
                {
                    return (bool)enabled;
                }
                return section == "anonymousAuthentication";
            }
        }

        #endregion

        #region Bindings

        /// <summary>
        /// The URL form of a binding URL: scheme and host in lower case, the port always written,
        /// no path and no trailing slash. localhost becomes this machine's name; a host the site
        /// answers only through a binding with a host header on that port becomes that header.
        /// </summary>
        public static string GetNormalizedUrl(string url, string siteName)
        {
            Uri uri;
            if (String.IsNullOrEmpty(url) || !Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri))
            {
                return url;
            }

            string host = uri.Host.ToLowerInvariant();
            if (host == "localhost" || host == "127.0.0.1")
            {
                host = Environment.MachineName.ToLowerInvariant();
            }

            Binding binding = GetBindngForSiteUrl(siteName, url);
            if (binding != null && !String.IsNullOrEmpty(binding.Host))
            {
                host = binding.Host.ToLowerInvariant();
            }

            return String.Format(CultureInfo.InvariantCulture, "{0}://{1}:{2}", uri.Scheme.ToLowerInvariant(), host, uri.Port);
        }

        /// <summary>
        /// The binding of the site that answers the URL, or null.
        /// </summary>
        public static Binding GetBindngForSiteUrl(string siteName, string url)
        {
            Uri uri;
            if (String.IsNullOrEmpty(siteName) || String.IsNullOrEmpty(url) || !Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri))
            {
                return null;
            }
            using (var serverManager = new ServerManager())
            {
                Site site = serverManager.Sites[siteName];
                if (site == null)
                {
                    return null;
                }
                // A binding with this host header is a better match than a catch-all one.
                return site.Bindings.Where(b => BindingAnswers(b, uri)).OrderBy(b => String.IsNullOrEmpty(b.Host) ? 1 : 0).FirstOrDefault();
            }
        }

        /// <summary>
        /// An https binding with its own certificate but no host header: every name on that IP and
        /// port gets this certificate, so URLs on other names fail the certificate check.
        /// </summary>
        public static bool BindingHasSpecificCertWithNoHostheader(Binding binding)
        {
            return binding != null
                && String.Equals(binding.Protocol, "https", StringComparison.OrdinalIgnoreCase)
                && String.IsNullOrEmpty(binding.Host)
                && binding.CertificateHash != null
                && binding.CertificateHash.Length > 0;
        }

        /// <summary>
        /// An http(s) binding on all addresses without host header takes every request on its port.
        /// </summary>
        public static bool SiteHasWildcardBindingWithNoHostheader(string siteName)
        {
            using (var serverManager = new ServerManager())
            {
                Site site = String.IsNullOrEmpty(siteName) ? null : serverManager.Sites[siteName];
                return site != null && site.Bindings.Any(b => IsHttp(b.Protocol)
                    && String.IsNullOrEmpty(b.Host)
                    && b.BindingInformation.StartsWith("*:", StringComparison.Ordinal));
            }
        }

        public static bool SSLBindingExists(string siteName)
        {
            using (var serverManager = new ServerManager())
            {
                Site site = String.IsNullOrEmpty(siteName) ? null : serverManager.Sites[siteName];
                return site != null && site.Bindings.Any(b => String.Equals(b.Protocol, "https", StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Thumbprint (hex) of the certificate on the site's first https binding; empty without one.
        /// </summary>
        public static string GetCertificateHash(string siteName)
        {
            using (var serverManager = new ServerManager())
            {
                Site site = String.IsNullOrEmpty(siteName) ? null : serverManager.Sites[siteName];
                Binding binding = site == null ? null : site.Bindings.FirstOrDefault(b => String.Equals(b.Protocol, "https", StringComparison.OrdinalIgnoreCase));
                return binding == null ? String.Empty : ToHex(binding.CertificateHash);
            }
        }

        /// <summary>
        /// Thumbprint (hex) of the certificate of the binding that answers the URL; empty without one.
        /// </summary>
        public static string GetCertificateHashForBinding(string siteName, string url)
        {
            Binding binding = GetBindngForSiteUrl(siteName, url);
            return binding == null ? String.Empty : ToHex(binding.CertificateHash);
        }

        /// <summary>
        /// The first port from 80 (443 for SSL) upwards that no site binds, that is not reserved for
        /// another site of the product and that nothing on this machine listens on.
        /// </summary>
        public static int GetOpenPort(string siteName, bool ssl, List<int> reservedPorts)
        {
            var used = new HashSet<int>(reservedPorts ?? new List<int>());
            using (var serverManager = new ServerManager())
            {
                foreach (Binding binding in serverManager.Sites.SelectMany(s => s.Bindings))
                {
                    IPEndPoint endPoint = binding.EndPoint;
                    if (endPoint != null)
                    {
                        used.Add(endPoint.Port);
                    }
                }
            }
            try
            {
                foreach (IPEndPoint listener in IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners())
                {
                    used.Add(listener.Port);
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Could not list the listening ports: {0}", ex.Message);
            }

            int port = ssl ? 443 : 80;
            while (used.Contains(port))
            {
                port++;
            }
            SC_Trace.Write("Open {0} port for {1}: {2}", ssl ? "SSL" : "non SSL", siteName, port);
            return port;
        }

        /// <summary>
        /// The base URL of a binding: its host header, else its IP address, else this machine's name.
        /// </summary>
        internal static string GetBindingUrl(Binding binding)
        {
            string host = binding.Host;
            IPEndPoint endPoint = binding.EndPoint;
            if (String.IsNullOrEmpty(host))
            {
                host = endPoint == null || endPoint.Address.Equals(IPAddress.Any) ? Environment.MachineName.ToLowerInvariant() : endPoint.Address.ToString();
            }
            int port = endPoint == null ? (binding.Protocol == "https" ? 443 : 80) : endPoint.Port;
            return String.Format(CultureInfo.InvariantCulture, "{0}://{1}:{2}", binding.Protocol.ToLowerInvariant(), host, port);
        }

        /// <summary>
        /// Same scheme and port, and the host header equals the URL's host or is empty (then the
        /// binding takes any name that reaches its address).
        /// </summary>
        internal static bool BindingAnswers(Binding binding, Uri uri)
        {
            IPEndPoint endPoint = binding.EndPoint;
            return endPoint != null
                && String.Equals(binding.Protocol, uri.Scheme, StringComparison.OrdinalIgnoreCase)
                && endPoint.Port == uri.Port
                && (String.IsNullOrEmpty(binding.Host) || String.Equals(binding.Host, uri.Host, StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsHttp(string protocol)
        {
            return String.Equals(protocol, "http", StringComparison.OrdinalIgnoreCase) || String.Equals(protocol, "https", StringComparison.OrdinalIgnoreCase);
        }

        private static string ToHex(byte[] bytes)
        {
            return bytes == null ? String.Empty : String.Concat(bytes.Select(b => b.ToString("X2", CultureInfo.InvariantCulture)));
        }

        #endregion
    }
}
