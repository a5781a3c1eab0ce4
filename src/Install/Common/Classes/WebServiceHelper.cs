using System;
using System.Net;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Plain HTTP checks of the URLs users type into the panels (server site, CRM, metadata
    /// document endpoint).
    /// </summary>
    public static class WebServiceHelper
    {
        /// <summary>
        /// An absolute http or https URL with a host.
        /// </summary>
        public static bool IsValidUrl(string url)
        {
            Uri uri;
            return !String.IsNullOrEmpty(url)
                && Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                && !String.IsNullOrEmpty(uri.Host);
        }

        /// <summary>
        /// The URL answered. With acceptErrorResponses any HTTP answer counts (the endpoint is
        /// there even if it refuses the request); otherwise only a status below 400 does. Nothing
        /// answering is never success.
        /// </summary>
        public static bool PingUrl(string url, bool allowAutoRedirect, bool useDefaultCredentials, bool acceptJson, bool acceptErrorResponses)
        {
            SC_Trace.Write("Ping URL: {0}", url);
            try
            {
                using (HttpWebResponse response = DoHttpWebRequest(url, allowAutoRedirect, useDefaultCredentials, acceptJson, acceptErrorResponses))
                {
                    SC_Trace.Write("Ping answered: {0} {1}", (int)response.StatusCode, response.StatusDescription);
                    return acceptErrorResponses || (int)response.StatusCode < 400;
                }
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Ping of {0} failed: {1}", url, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends a GET. allowAutoRedirect: follow redirects (otherwise a redirect is the answer);
        /// useDefaultCredentials: authenticate as the account running setup; acceptJson: ask for
        /// JSON; acceptErrorResponses: an HTTP error status is returned as the response instead of
        /// thrown. A URL nothing answers on throws WebException.
        /// </summary>
        public static HttpWebResponse DoHttpWebRequest(string url, bool allowAutoRedirect, bool useDefaultCredentials, bool acceptJson, bool acceptErrorResponses)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.AllowAutoRedirect = allowAutoRedirect;
            request.UseDefaultCredentials = useDefaultCredentials;
            if (acceptJson)
            {
                request.Accept = "application/json";
            }

            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                if (acceptErrorResponses && response != null)
                {
                    return response;
                }
                throw;
            }
        }
    }
}
