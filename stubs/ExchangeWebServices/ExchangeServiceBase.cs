// Stand-in for the Exchange Web Services Managed API (Microsoft.Exchange.WebServices.dll): the base
// both its services share, ExchangeService and AutodiscoverService. It holds the requested version,
// the credentials and the timeout, and posts a SOAP envelope the way both services send theirs.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace Microsoft.Exchange.WebServices.Data
{
    public abstract class ExchangeServiceBase
    {
        protected ExchangeServiceBase(ExchangeVersion requestedServerVersion)
        {
            RequestedServerVersion = requestedServerVersion;
            Timeout = 100000;
        }

        public ExchangeVersion RequestedServerVersion { get; private set; }

        public ExchangeCredentials Credentials { get; set; }

        /// <summary>Milliseconds per request.</summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Posts the envelope to the endpoint and returns the XML answer; a server that does not
        /// answer throws WebException, one that answers with something else XmlException.
        /// </summary>
        internal XmlDocument Post(Uri endpoint, string envelope)
        {
            var request = (HttpWebRequest)WebRequest.Create(endpoint);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Timeout = Timeout;
            if (Credentials != null)
            {
                request.Credentials = Credentials.Credentials;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(envelope);
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                var answer = new XmlDocument();
                answer.Load(stream);
                return answer;
            }
        }
    }
}
