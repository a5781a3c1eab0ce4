using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Exchange.WebServices.Autodiscover;
using Microsoft.Exchange.WebServices.Data;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Exchange Web Services as the Exchange panels use them: autodiscover of the EWS URL and the
    /// mail servers for an account, and a check of an EWS URL that also tells the Exchange version
    /// behind it. Exchange Online is reached through its own autodiscover endpoint.
    /// </summary>
    public class ExchangeManagedApi
    {
        private const string OnlineAutodiscoverUrl = "https://autodiscover-s.outlook.com/autodiscover/autodiscover.svc";
        private const string EwsPath = "/EWS/Exchange.asmx";

        private static readonly List<SupportedExchange> _supportedExchangeVersions = new List<SupportedExchange>
        {
            new SupportedExchange("Exchange2007_SP1", "Exchange 2007 SP1"),
            new SupportedExchange("Exchange2010", "Exchange 2010"),
            new SupportedExchange("Exchange2010_SP1", "Exchange 2010 SP1"),
            new SupportedExchange("Exchange2010_SP2", "Exchange 2010 SP2"),
            new SupportedExchange("Exchange2013", "Exchange 2013"),
            new SupportedExchange("Exchange2013_SP1", "Exchange 2013 SP1 or later")
        };

        private readonly string _password;
        private readonly bool _online;
        private IDictionary<UserSettingName, object> _userSettings;

        public ExchangeManagedApi(string email, string password, bool online)
        {
            Email = email;
            _password = password;
            _online = online;
        }

        public string Email { get; private set; }

        /// <summary>
        /// The versions the version list offers, oldest first.
        /// </summary>
        public static IEnumerable<SupportedExchange> SupportedExchangeVersions
        {
            get { return _supportedExchangeVersions; }
        }

        /// <summary>
        /// Built from the stored [EXCHANGEEMAIL], [EXCHANGEPASS] and [EXCHANGEONLINE]; throws when no
        /// account is stored.
        /// </summary>
        public static ExchangeManagedApi GetExchangeManagedApiFromVars(Dictionary<string, string> variables)
        {
            string email;
            if (!variables.TryGetValue("[EXCHANGEEMAIL]", out email) || String.IsNullOrEmpty(email))
            {
                throw new ArgumentException("No Exchange account is stored in [EXCHANGEEMAIL].");
            }
            string password;
            variables.TryGetValue("[EXCHANGEPASS]", out password);
            string online;
            variables.TryGetValue("[EXCHANGEONLINE]", out online);
            return new ExchangeManagedApi(email, password ?? String.Empty, String.Equals(online, Boolean.TrueString, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The EWS URL autodiscover gives for the account (the external one first); empty when
        /// autodiscover fails.
        /// </summary>
        public string GetEws()
        {
            object url = GetExchangeUserSetting(UserSettingName.ExternalEwsUrl.ToString()) ?? GetExchangeUserSetting(UserSettingName.InternalEwsUrl.ToString());
            return url as string ?? String.Empty;
        }

        /// <summary>
        /// A user setting autodiscover gives for the account (ExternalMailboxServer and the like);
        /// null when it is not given or autodiscover fails.
        /// </summary>
        public object GetExchangeUserSetting(string settingName)
        {
            UserSettingName name;
            if (!Enum.TryParse(settingName, out name))
            {
                return null;
            }
            object value;
            return UserSettings.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// The mailbox servers autodiscover gives for the account, internal first, as [SMTP] values.
        /// </summary>
        public List<string> GetMailServersSmtpVar()
        {
            var servers = new List<string>();
            foreach (UserSettingName name in new[] { UserSettingName.InternalMailboxServer, UserSettingName.ExternalMailboxServer })
            {
                string server = GetExchangeUserSetting(name.ToString()) as string;
                if (!String.IsNullOrEmpty(server) && !servers.Contains(server, StringComparer.OrdinalIgnoreCase))
                {
                    servers.Add(server);
                }
            }
            return servers;
        }

        public string ValidateEwsConnection(string ewsUrl)
        {
            string failedMessage;
            return ValidateEwsConnection(ewsUrl, out failedMessage);
        }

        /// <summary>
        /// Signs in to the EWS URL (a bare server address gets the EWS path added) and returns the
        /// version name of the Exchange behind it, or empty when the URL cannot be used. message
        /// holds the URL tried and, on failure, why it failed.
        /// </summary>
        public string ValidateEwsConnection(string ewsUrl, out string message)
        {
            Uri uri;
            if (String.IsNullOrEmpty(ewsUrl) || !Uri.TryCreate(ewsUrl.Trim(), UriKind.Absolute, out uri))
            {
                message = "Not a valid URL: " + ewsUrl;
                return String.Empty;
            }
            if (uri.AbsolutePath == "/")
            {
                uri = new Uri(uri, EwsPath);
            }
            message = uri.ToString();

            try
            {
                var service = new ExchangeService(ExchangeVersion.Exchange2007_SP1)
                {
                    Url = uri,
                    Credentials = new WebCredentials(Email, _password)
                };
                Folder.Bind(service, WellKnownFolderName.Inbox);
                string version = VersionName(service.ServerInfo);
                SC_Trace.Write("EWS at {0} answered, version {1}", uri, version);
                return version;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("EWS at {0} failed: {1}", uri, ex.Message);
                message = uri + Environment.NewLine + ex.Message;
                return String.Empty;
            }
        }

        #region Helpers

        private IDictionary<UserSettingName, object> UserSettings
        {
            get
            {
                if (_userSettings == null)
                {
                    _userSettings = Autodiscover();
                }
                return _userSettings;
            }
        }

        private IDictionary<UserSettingName, object> Autodiscover()
        {
            try
            {
                var service = new AutodiscoverService(ExchangeVersion.Exchange2010)
                {
                    Credentials = new WebCredentials(Email, _password),
                    Url = _online ? new Uri(OnlineAutodiscoverUrl) : null
                };
                GetUserSettingsResponse response = service.GetUserSettings(Email,
                    UserSettingName.ExternalEwsUrl, UserSettingName.InternalEwsUrl,
                    UserSettingName.ExternalMailboxServer, UserSettingName.InternalMailboxServer);
                if (response.ErrorCode != AutodiscoverErrorCode.NoError)
                {
                    SC_Trace.Write("Autodiscover for {0}: {1} {2}", Email, response.ErrorCode, response.ErrorMessage);
                }
                return response.Settings;
            }
            catch (Exception ex)
            {
                SC_Trace.Write("Autodiscover for {0} failed: {1}", Email, ex.Message);
                return new Dictionary<UserSettingName, object>();
            }
        }

        /// <summary>
        /// The [ExchangeVersion] name for a server version: 8 is 2007, 14.0/14.1/14.2+ are 2010 and
        /// its service packs, 15 is 2013 (build 847 and later: SP1 or later).
        /// </summary>
        private static string VersionName(ExchangeServerInfo info)
        {
            if (info == null)
            {
                return "Exchange2007_SP1";
            }
            switch (info.MajorVersion)
            {
                case 8:
                    return "Exchange2007_SP1";
                case 14:
                    return info.MinorVersion == 0 ? "Exchange2010" : info.MinorVersion == 1 ? "Exchange2010_SP1" : "Exchange2010_SP2";
                default:
                    if (info.MajorVersion == 15 && info.MinorVersion == 0 && info.MajorBuildNumber < 847)
                    {
                        return "Exchange2013";
                    }
                    return info.MajorVersion >= 15 ? "Exchange2013_SP1" : "Exchange2007_SP1";
            }
        }

        #endregion
    }
}
