using System;
using System.Net;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// The Reporting Services 2005 SOAP client as setup uses it to see whether a report server
    /// answers. Report servers often drop kept-alive connections between the authentication
    /// handshake and the call, so each request uses its own connection.
    /// </summary>
    public class ReportingService2005Sub : ReportService2005.ReportingService2005
    {
        public ReportingService2005Sub()
        {
            // A report server that is there answers ListChildren("/") well within a minute.
            Timeout = 60000;
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            var request = (HttpWebRequest)base.GetWebRequest(uri);
            request.KeepAlive = false;
            return request;
        }
    }
}
