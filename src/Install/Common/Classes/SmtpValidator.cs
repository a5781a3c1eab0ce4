using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Talks to an SMTP server just far enough to learn what it offers: greeting, EHLO and QUIT,
    /// no mail is sent.
    /// </summary>
    public static class SmtpValidator
    {
        private static int _tcpTimeOut = 10000;

        /// <summary>
        /// Milliseconds for the connection and for each answer; the product config sets it once for
        /// every probe.
        /// </summary>
        public static int TcpTimeOut
        {
            get { return _tcpTimeOut; }
            set { _tcpTimeOut = value > 0 ? value : 10000; }
        }

        /// <summary>
        /// Probes host:port. False with failReason when nothing answers or the answer is not an
        /// SMTP greeting; true when the server greeted (capabilities then say how far it went).
        /// </summary>
        public static bool Probe(string host, int port, out string failReason, out string banner, out SmtpCapabilities capabilities)
        {
            failReason = String.Empty;
            banner = String.Empty;
            capabilities = SmtpCapabilities.None;

            try
            {
                using (var client = new TcpClient())
                {
                    IAsyncResult connect = client.BeginConnect(host, port, null, null);
                    if (!connect.AsyncWaitHandle.WaitOne(TcpTimeOut))
                    {
                        failReason = String.Format("No answer from {0}:{1} within {2} ms.", host, port, TcpTimeOut);
                        return false;
                    }
                    client.EndConnect(connect);
                    client.ReceiveTimeout = TcpTimeOut;
                    client.SendTimeout = TcpTimeOut;

                    using (NetworkStream stream = client.GetStream())
                    using (var reader = new StreamReader(stream, Encoding.ASCII))
                    using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                    {
                        banner = ReadReply(reader);
                        if (!banner.StartsWith("220", StringComparison.Ordinal))
                        {
                            failReason = "The server did not greet as an SMTP server: " + banner;
                            return false;
                        }
                        capabilities = SmtpCapabilities.NondescriptSmtp;

                        writer.WriteLine("EHLO " + Environment.MachineName);
                        string ehlo = ReadReply(reader);
                        if (ehlo.StartsWith("250", StringComparison.Ordinal))
                        {
                            capabilities = SmtpCapabilities.Esmtp;
                            foreach (string line in ehlo.Split('\n'))
                            {
                                string keyword = line.Length > 4 ? line.Substring(4).Trim().ToUpperInvariant() : String.Empty;
                                if (keyword == "STARTTLS")
                                {
                                    capabilities |= SmtpCapabilities.StartTls;
                                }
                                else if (keyword.StartsWith("AUTH", StringComparison.Ordinal))
                                {
                                    capabilities |= SmtpCapabilities.Authentication;
                                }
                            }
                        }
                        writer.WriteLine("QUIT");
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                failReason = ex.Message;
                SC_Trace.Write("SMTP probe of {0}:{1} failed: {2}", host, port, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// One reply, with its continuation lines ("250-...") joined by new lines.
        /// </summary>
        private static string ReadReply(StreamReader reader)
        {
            var reply = new StringBuilder();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                reply.Append(line).Append('\n');
                if (line.Length < 4 || line[3] != '-')
                {
                    break;
                }
            }
            return reply.ToString().TrimEnd('\n');
        }
    }
}
