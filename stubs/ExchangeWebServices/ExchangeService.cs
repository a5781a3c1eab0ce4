// Stand-in for the Exchange Web Services Managed API (Microsoft.Exchange.WebServices.dll), which is not
// served. Only what setup calls is here: an ExchangeService that binds the inbox to learn whether the
// EWS URL answers and which Exchange version is behind it. The request is a real EWS SOAP GetFolder
// sent to the Url given; when nothing answers there the call fails with ServiceRequestException, as the
// real library does.
using System;
using System.Net;
using System.Xml;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion
    {
        Exchange2007_SP1,
        Exchange2010,
        Exchange2010_SP1,
        Exchange2010_SP2,
        Exchange2013,
        Exchange2013_SP1
    }

    public enum WellKnownFolderName
    {
        /// <summary>
        /// Inbox is the only folder this stub can bind; the real enumeration names every well-known
        /// folder of a mailbox, such as Calendar and Contacts.
        /// </summary>
        Inbox
    }

    public abstract class ExchangeCredentials
    {
        internal abstract ICredentials Credentials { get; }
    }

    public sealed class WebCredentials : ExchangeCredentials
    {
        private readonly NetworkCredential _credential;

        public WebCredentials(string username, string password)
        {
            _credential = new NetworkCredential(username, password);
        }

        internal override ICredentials Credentials
        {
            get { return _credential; }
        }
    }

    /// <summary>
    /// Only the major version, minor version and major build number are kept here; the real class
    /// also has MinorBuildNumber and VersionString.
    /// </summary>
    public sealed class ExchangeServerInfo
    {
        public int MajorVersion { get; internal set; }

        public int MinorVersion { get; internal set; }

        public int MajorBuildNumber { get; internal set; }
    }

    public class ServiceRequestException : Exception
    {
        public ServiceRequestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ExchangeService : ExchangeServiceBase
    {
        internal const string TypesNamespace = "http://schemas.microsoft.com/exchange/services/2006/types";
        internal const string MessagesNamespace = "http://schemas.microsoft.com/exchange/services/2006/messages";

        public ExchangeService(ExchangeVersion requestedServerVersion)
            : base(requestedServerVersion)
        {
        }

        public Uri Url { get; set; }

        /// <summary>Filled from the ServerVersionInfo header of the last answer.</summary>
        public ExchangeServerInfo ServerInfo { get; private set; }

        /// <summary>
        /// Posts a SOAP body to Url and returns the answer; a missing or failing server throws
        /// ServiceRequestException.
        /// </summary>
        internal XmlDocument Send(string body)
        {
            if (Url == null)
            {
                // A missing Url throws ServiceRequestException in this stub, where the real
                // library throws ServiceLocalException before sending anything.
                throw new ServiceRequestException("The Url property on the ExchangeService object must be set.", null);
            }

            string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:t=\"" + TypesNamespace + "\" xmlns:m=\"" + MessagesNamespace + "\">"
                + "<soap:Header><t:RequestServerVersion Version=\"" + RequestedServerVersion + "\" /></soap:Header>"
                + "<soap:Body>" + body + "</soap:Body></soap:Envelope>";
            try
            {
                XmlDocument answer = Post(Url, envelope);
                ReadServerInfo(answer);
                return answer;
            }
            catch (WebException ex)
            {
                throw new ServiceRequestException("The request failed. " + ex.Message, ex);
            }
            catch (XmlException ex)
            {
                throw new ServiceRequestException("The response received from the service didn't contain valid XML. " + ex.Message, ex);
            }
        }

        private void ReadServerInfo(XmlDocument answer)
        {
            var names = new XmlNamespaceManager(answer.NameTable);
            names.AddNamespace("t", TypesNamespace);
            var info = answer.SelectSingleNode("//t:ServerVersionInfo", names) as XmlElement;
            if (info == null)
            {
                return;
            }
            ServerInfo = new ExchangeServerInfo
            {
                MajorVersion = ReadInt(info, "MajorVersion"),
                MinorVersion = ReadInt(info, "MinorVersion"),
                MajorBuildNumber = ReadInt(info, "MajorBuildNumber")
            };
        }

        private static int ReadInt(XmlElement element, string attribute)
        {
            int value;
            return Int32.TryParse(element.GetAttribute(attribute), out value) ? value : 0;
        }
    }

    public class Folder
    {
        private Folder(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; private set; }

        /// <summary>
        /// GetFolder of a well-known folder of the mailbox the credentials sign in to.
        /// </summary>
        public static Folder Bind(ExchangeService service, WellKnownFolderName name)
        {
            XmlDocument answer = service.Send("<m:GetFolder><m:FolderShape><t:BaseShape>Default</t:BaseShape></m:FolderShape>"
                + "<m:FolderIds><t:DistinguishedFolderId Id=\"" + name.ToString().ToLowerInvariant() + "\" /></m:FolderIds></m:GetFolder>");

            var names = new XmlNamespaceManager(answer.NameTable);
            names.AddNamespace("m", ExchangeService.MessagesNamespace);
            names.AddNamespace("t", ExchangeService.TypesNamespace);
            var message = answer.SelectSingleNode("//m:GetFolderResponseMessage", names) as XmlElement;
            if (message == null || message.GetAttribute("ResponseClass") != "Success")
            {
                XmlNode text = message == null ? null : message.SelectSingleNode("m:MessageText", names);
                // When ResponseClass is not Success, this stub throws ServiceRequestException,
                // while the real Folder.Bind throws ServiceResponseException with the server's
                // error code.
                throw new ServiceRequestException(text == null ? "The service did not return the folder." : text.InnerText, null);
            }
            XmlNode displayName = message.SelectSingleNode(".//t:DisplayName", names);
            return new Folder(displayName == null ? name.ToString() : displayName.InnerText);
        }
    }
}
