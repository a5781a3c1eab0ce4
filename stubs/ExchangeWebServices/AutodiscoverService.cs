// Stand-in for the Exchange Web Services Managed API (Microsoft.Exchange.WebServices.dll), autodiscover
// part: GetUserSettings as a SOAP request to the autodiscover service, at Url when it is set, otherwise at
// https://autodiscover.<domain>/autodiscover/autodiscover.svc and then https://<domain>/autodiscover/autodiscover.svc
// for the mail address's domain. When nothing answers, the call fails as the real library does.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Xml;
using Microsoft.Exchange.WebServices.Data;

namespace Microsoft.Exchange.WebServices.Autodiscover
{
    /// <summary>
    /// Sends one GetUserSettings SOAP request through the base class's Post and reads the answer's
    /// settings into string values. This enum has only seven names, while the real library's has
    /// many more, so a name's numeric value need not match it.
    /// </summary>
    public enum UserSettingName
    {
        UserDisplayName,
        InternalEwsUrl,
        ExternalEwsUrl,
        InternalMailboxServer,
        ExternalMailboxServer,
        MailboxDN,
        ActiveDirectoryServer
    }

    public enum AutodiscoverErrorCode
    {
        NoError,
        InvalidUser,
        InvalidRequest,
        InternalServerError
    }

    public sealed class GetUserSettingsResponse
    {
        internal GetUserSettingsResponse()
        {
            Settings = new Dictionary<UserSettingName, object>();
        }

        public AutodiscoverErrorCode ErrorCode { get; internal set; }

        public string ErrorMessage { get; internal set; }

        public IDictionary<UserSettingName, object> Settings { get; private set; }
    }

    public sealed class AutodiscoverLocalException : Exception
    {
        public AutodiscoverLocalException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class AutodiscoverService : ExchangeServiceBase
    {
        private const string AutodiscoverNamespace = "http://schemas.microsoft.com/exchange/2010/Autodiscover";

        public AutodiscoverService(ExchangeVersion requestedServerVersion)
            : base(requestedServerVersion)
        {
        }

        public Uri Url { get; set; }

        public GetUserSettingsResponse GetUserSettings(string userSmtpAddress, params UserSettingName[] userSettingNames)
        {
            var endpoints = new List<Uri>();
            if (Url != null)
            {
                endpoints.Add(Url);
            }
            else
            {
                string domain = userSmtpAddress.Substring(userSmtpAddress.IndexOf('@') + 1);
                // Only these two HTTPS addresses are tried. The real library also looks for the
                // service through Active Directory, DNS SRV records and an HTTP redirect.
                endpoints.Add(new Uri("https://autodiscover." + domain + "/autodiscover/autodiscover.svc"));
                endpoints.Add(new Uri("https://" + domain + "/autodiscover/autodiscover.svc"));
            }

            var settings = new StringBuilder();
            foreach (UserSettingName name in userSettingNames)
            {
                settings.Append("<a:Setting>").Append(name).Append("</a:Setting>");
            }
            string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:a=\"" + AutodiscoverNamespace + "\" xmlns:wsa=\"http://www.w3.org/2005/08/addressing\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">"
                + "<soap:Header><a:RequestedServerVersion>" + RequestedServerVersion + "</a:RequestedServerVersion>"
                + "<wsa:Action>" + AutodiscoverNamespace + "/Autodiscover/GetUserSettings</wsa:Action></soap:Header>"
                + "<soap:Body><a:GetUserSettingsRequestMessage><a:Request><a:Users><a:User><a:Mailbox>" + SecurityElement(userSmtpAddress) + "</a:Mailbox></a:User></a:Users>"
                + "<a:RequestedSettings>" + settings + "</a:RequestedSettings></a:Request></a:GetUserSettingsRequestMessage></soap:Body></soap:Envelope>";

            Exception last = null;
            foreach (Uri endpoint in endpoints)
            {
                try
                {
                    return Parse(Post(endpoint, envelope));
                }
                catch (WebException ex)
                {
                    last = ex;
                }
                catch (XmlException ex)
                {
                    last = ex;
                }
            }
            throw new AutodiscoverLocalException("The Autodiscover service couldn't be located. " + (last == null ? String.Empty : last.Message), last);
        }

        private static GetUserSettingsResponse Parse(XmlDocument answer)
        {
            var names = new XmlNamespaceManager(answer.NameTable);
            names.AddNamespace("a", AutodiscoverNamespace);
            var result = new GetUserSettingsResponse();

            XmlNode userResponse = answer.SelectSingleNode("//a:UserResponse", names);
            XmlNode errorCode = userResponse == null ? answer.SelectSingleNode("//a:ErrorCode", names) : userResponse.SelectSingleNode("a:ErrorCode", names);
            XmlNode errorMessage = userResponse == null ? answer.SelectSingleNode("//a:ErrorMessage", names) : userResponse.SelectSingleNode("a:ErrorMessage", names);
            AutodiscoverErrorCode code;
            // A response with no ErrorCode becomes NoError here. So does a code this enum lacks,
            // such as ServerBusy or InvalidDomain from the real library, because it fails
            // TryParse.
            result.ErrorCode = errorCode != null && Enum.TryParse(errorCode.InnerText, out code) ? code : AutodiscoverErrorCode.NoError;
            result.ErrorMessage = errorMessage == null ? String.Empty : errorMessage.InnerText;

            if (userResponse != null)
            {
                foreach (XmlNode setting in userResponse.SelectNodes("a:UserSettings/a:UserSetting", names))
                {
                    XmlNode name = setting.SelectSingleNode("a:Name", names);
                    XmlNode value = setting.SelectSingleNode("a:Value", names);
                    UserSettingName settingName;
                    if (name != null && value != null && Enum.TryParse(name.InnerText, out settingName))
                    {
                        result.Settings[settingName] = value.InnerText;
                    }
                }
            }
            return result;
        }

        private static string SecurityElement(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }
    }
}
