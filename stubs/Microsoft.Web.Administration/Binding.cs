// Stand-in for Microsoft.Web.Administration (IIS 7+ management API): a site binding
// ("ip:port:host" plus protocol and, for https, the certificate) and the binding collection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// Keeps a binding as its text, and Host and EndPoint parse that text on each read. Nothing
    /// listens on the endpoint or presents the certificate, unlike IIS, which serves the site
    /// there.
    /// </summary>
    public sealed class Binding
    {
        internal Binding(string bindingInformation, string protocol)
        {
            BindingInformation = bindingInformation;
            Protocol = protocol;
        }

        public string Protocol { get; set; }

        /// <summary>"*:80:host", "10.0.0.1:443:" and the like.</summary>
        public string BindingInformation { get; set; }

        public byte[] CertificateHash { get; set; }

        public string CertificateStoreName { get; set; }

        public string Host
        {
            get
            {
                string[] parts = BindingInformation.Split(':');
                return parts.Length > 2 ? parts[parts.Length - 1] : String.Empty;
            }
        }

        /// <summary>
        /// Null for bindings that are not of the ip:port:host form; "*" gives IPAddress.Any.
        /// </summary>
        public IPEndPoint EndPoint
        {
            get
            {
                int lastColon = BindingInformation.LastIndexOf(':');
                int portColon = lastColon > 0 ? BindingInformation.LastIndexOf(':', lastColon - 1) : -1;
                if (portColon < 0)
                {
                    return null;
                }

                string ip = BindingInformation.Substring(0, portColon);
                int port;
                if (!Int32.TryParse(BindingInformation.Substring(portColon + 1, lastColon - portColon - 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out port))
                {
                    return null;
                }

                IPAddress address;
                if (ip == "*" || ip.Length == 0)
                {
                    address = IPAddress.Any;
                }
                else if (!IPAddress.TryParse(ip.Trim('[', ']'), out address))
                {
                    return null;
                }
                return new IPEndPoint(address, port);
            }
        }

        public override string ToString()
        {
            return Protocol + " " + BindingInformation;
        }
    }

    public sealed class BindingCollection : ConfigurationElementCollectionBase<Binding>
    {
        public Binding Add(string bindingInformation, string bindingProtocol)
        {
            var binding = new Binding(bindingInformation, bindingProtocol);
            Elements.Add(binding);
            return binding;
        }

        public Binding Add(string bindingInformation, byte[] certificateHash, string certificateStoreName)
        {
            var binding = Add(bindingInformation, "https");
            binding.CertificateHash = certificateHash;
            binding.CertificateStoreName = certificateStoreName;
            return binding;
        }
    }
}
