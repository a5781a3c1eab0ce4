using System;
using System.Globalization;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// An SMTP server as the mail panels store it ("host" or "host:port"). Building one probes the
    /// server: on the port given, or else on 25, 587 and 465 in turn, and keeps the first port where
    /// an SMTP server answered. SmtpServer says whether any did.
    /// </summary>
    public class MailServer
    {
        private static readonly int[] DefaultPorts = { 25, 587, 465 };

        public MailServer(string server)
        {
            string host = (server ?? String.Empty).Trim();
            string port = String.Empty;
            int colon = host.IndexOf(':');
            if (colon >= 0)
            {
                port = host.Substring(colon + 1).Trim();
                host = host.Substring(0, colon).Trim();
            }

            DnsName = host;
            Port = String.IsNullOrEmpty(port) ? DefaultPorts[0].ToString(CultureInfo.InvariantCulture) : port;
            SmtpTls = "None";

            if (String.IsNullOrEmpty(host))
            {
                return;
            }

            int givenPort;
            int[] ports = Int32.TryParse(port, NumberStyles.Integer, CultureInfo.InvariantCulture, out givenPort) ? new[] { givenPort } : DefaultPorts;
            foreach (int candidate in ports)
            {
                string failReason;
                string banner;
                SmtpCapabilities capabilities;
                if (SmtpValidator.Probe(host, candidate, out failReason, out banner, out capabilities))
                {
                    SmtpServer = true;
                    Port = candidate.ToString(CultureInfo.InvariantCulture);
                    // A server offering STARTTLS is used over TLS started on the plain connection.
                    UseSSL = (capabilities & SmtpCapabilities.StartTls) == SmtpCapabilities.StartTls;
                    SmtpTls = UseSSL ? "BootTls" : "None";
                    SC_Trace.Write("SMTP server found at {0}: {1}", FullName(), banner);
                    return;
                }
                SC_Trace.Write("No SMTP server at {0}:{1}: {2}", host, candidate, failReason);
            }
        }

        public string DnsName { get; private set; }

        /// <summary>
        /// The port as text, as the connection strings take it.
        /// </summary>
        public string Port { get; private set; }

        /// <summary>
        /// "BootTls" when the server starts TLS on request, otherwise "None".
        /// </summary>
        public string SmtpTls { get; private set; }

        public bool UseSSL { get; private set; }

        /// <summary>
        /// An SMTP server answered on Port.
        /// </summary>
        public bool SmtpServer { get; private set; }

        /// <summary>
        /// "host:port", the form the panel compares typed text with.
        /// </summary>
        public string FullName()
        {
            return DnsName + ":" + Port;
        }

        /// <summary>
        /// The combo box of the SMTP panel shows the item by this text.
        /// </summary>
        public override string ToString()
        {
            return FullName();
        }
    }
}
