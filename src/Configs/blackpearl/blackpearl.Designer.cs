#pragma warning disable 1591

namespace SourceCode.SetupManager.Configs.blackpearl {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class blackpearl {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal blackpearl() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SourceCode.SetupManager.Configs.blackpearl.blackpearl", typeof(blackpearl).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ABOUT {
            get {
                return ResourceManager.GetString("ABOUT", resourceCulture);
            }
        }

        internal static string ACTION_HEADING {
            get {
                return ResourceManager.GetString("ACTION_HEADING", resourceCulture);
            }
        }

        internal static string ACTION_HELP {
            get {
                return ResourceManager.GetString("ACTION_HELP", resourceCulture);
            }
        }

        internal static string ACTION_INDEX {
            get {
                return ResourceManager.GetString("ACTION_INDEX", resourceCulture);
            }
        }

        internal static string ACTION_INFO {
            get {
                return ResourceManager.GetString("ACTION_INFO", resourceCulture);
            }
        }

        internal static string ACTION_PORTALS {
            get {
                return ResourceManager.GetString("ACTION_PORTALS", resourceCulture);
            }
        }

        internal static string ACTION_PORTALS_INFO {
            get {
                return ResourceManager.GetString("ACTION_PORTALS_INFO", resourceCulture);
            }
        }

        internal static string ACTION_PROC_QUESTION {
            get {
                return ResourceManager.GetString("ACTION_PROC_QUESTION", resourceCulture);
            }
        }

        internal static string ACTION_RED_LBL {
            get {
                return ResourceManager.GetString("ACTION_RED_LBL", resourceCulture);
            }
        }

        internal static string ACTION_SERVICE_START {
            get {
                return ResourceManager.GetString("ACTION_SERVICE_START", resourceCulture);
            }
        }

        internal static string ACTION_SERVICE_STOP {
            get {
                return ResourceManager.GetString("ACTION_SERVICE_STOP", resourceCulture);
            }
        }

        internal static string ACTION_SERVICEQUESTION {
            get {
                return ResourceManager.GetString("ACTION_SERVICEQUESTION", resourceCulture);
            }
        }

        internal static string ACTION_UPDATES {
            get {
                return ResourceManager.GetString("ACTION_UPDATES", resourceCulture);
            }
        }

        internal static string ACTION_WFN_LBL {
            get {
                return ResourceManager.GetString("ACTION_WFN_LBL", resourceCulture);
            }
        }

        internal static string ACTION_WFN_QUESTION {
            get {
                return ResourceManager.GetString("ACTION_WFN_QUESTION", resourceCulture);
            }
        }

        internal static string ADIR_ADMININVALID_PASS {
            get {
                return ResourceManager.GetString("ADIR_ADMININVALID_PASS", resourceCulture);
            }
        }

        internal static string ADIR_ADMININVALID_USER {
            get {
                return ResourceManager.GetString("ADIR_ADMININVALID_USER", resourceCulture);
            }
        }

        internal static string ADIR_ADMINLABEL {
            get {
                return ResourceManager.GetString("ADIR_ADMINLABEL", resourceCulture);
            }
        }

        internal static string ADIR_ADMINTEST {
            get {
                return ResourceManager.GetString("ADIR_ADMINTEST", resourceCulture);
            }
        }

        internal static string ADIR_ADMINTEST_SUCCEEDED {
            get {
                return ResourceManager.GetString("ADIR_ADMINTEST_SUCCEEDED", resourceCulture);
            }
        }

        internal static string ADIR_EXISTINGLABEL {
            get {
                return ResourceManager.GetString("ADIR_EXISTINGLABEL", resourceCulture);
            }
        }

        internal static string ADIR_HEADING {
            get {
                return ResourceManager.GetString("ADIR_HEADING", resourceCulture);
            }
        }

        internal static string ADIR_HELP {
            get {
                return ResourceManager.GetString("ADIR_HELP", resourceCulture);
            }
        }

        internal static string ADIR_INDEX {
            get {
                return ResourceManager.GetString("ADIR_INDEX", resourceCulture);
            }
        }

        internal static string ADIR_INFO {
            get {
                return ResourceManager.GetString("ADIR_INFO", resourceCulture);
            }
        }

        internal static string ADIR_INFO_ADMINHEADING {
            get {
                return ResourceManager.GetString("ADIR_INFO_ADMINHEADING", resourceCulture);
            }
        }

        internal static string ADIR_INFO_HEADING {
            get {
                return ResourceManager.GetString("ADIR_INFO_HEADING", resourceCulture);
            }
        }

        internal static string ADIR_INFO_SERVHEADING {
            get {
                return ResourceManager.GetString("ADIR_INFO_SERVHEADING", resourceCulture);
            }
        }

        internal static string ADIR_LISTFAIL {
            get {
                return ResourceManager.GetString("ADIR_LISTFAIL", resourceCulture);
            }
        }

        internal static string ADIR_NAME {
            get {
                return ResourceManager.GetString("ADIR_NAME", resourceCulture);
            }
        }

        internal static string ADIR_PASS {
            get {
                return ResourceManager.GetString("ADIR_PASS", resourceCulture);
            }
        }

        internal static string ADIR_SERVICELABEL {
            get {
                return ResourceManager.GetString("ADIR_SERVICELABEL", resourceCulture);
            }
        }

        internal static string ADIR_SERVICENAME {
            get {
                return ResourceManager.GetString("ADIR_SERVICENAME", resourceCulture);
            }
        }

        internal static string ADIR_SERVICEPASS {
            get {
                return ResourceManager.GetString("ADIR_SERVICEPASS", resourceCulture);
            }
        }

        internal static string ADIR_SERVICETEST {
            get {
                return ResourceManager.GetString("ADIR_SERVICETEST", resourceCulture);
            }
        }

        internal static string ADIR_SMTPINVALID_PASS {
            get {
                return ResourceManager.GetString("ADIR_SMTPINVALID_PASS", resourceCulture);
            }
        }

        internal static string ADIR_SMTPINVALID_USER {
            get {
                return ResourceManager.GetString("ADIR_SMTPINVALID_USER", resourceCulture);
            }
        }

        internal static string ADIR_SMTPTEST_SUCCEEDED {
            get {
                return ResourceManager.GetString("ADIR_SMTPTEST_SUCCEEDED", resourceCulture);
            }
        }

        internal static string ADIR_SVCINVALID_PASS {
            get {
                return ResourceManager.GetString("ADIR_SVCINVALID_PASS", resourceCulture);
            }
        }

        internal static string ADIR_SVCINVALID_USER {
            get {
                return ResourceManager.GetString("ADIR_SVCINVALID_USER", resourceCulture);
            }
        }

        internal static string ADIR_SVCTEST_SUCCEEDED {
            get {
                return ResourceManager.GetString("ADIR_SVCTEST_SUCCEEDED", resourceCulture);
            }
        }

        internal static string ADIR_TITLE {
            get {
                return ResourceManager.GetString("ADIR_TITLE", resourceCulture);
            }
        }

        internal static string ADIR_USER_MUST_HAVE_READ_PERMISSION {
            get {
                return ResourceManager.GetString("ADIR_USER_MUST_HAVE_READ_PERMISSION", resourceCulture);
            }
        }

        internal static string ADIR_USERLABEL {
            get {
                return ResourceManager.GetString("ADIR_USERLABEL", resourceCulture);
            }
        }

        internal static string ADV_FORMAT_TESTFAIL {
            get {
                return ResourceManager.GetString("ADV_FORMAT_TESTFAIL", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_ADVANCED {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_ADVANCED", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_BTN_ALL {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_BTN_ALL", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_CONNECTION_FAIL {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_CONNECTION_FAIL", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_DBCREATE {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_DBCREATE", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_DBEXISTS {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_DBEXISTS", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_DBINVALID {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_DBINVALID", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_DBNAME {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_DBNAME", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_DBSEXIST {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_DBSEXIST", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_DBUPTOTADE {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_DBUPTOTADE", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_DBWRONGTYPE {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_DBWRONGTYPE", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_FORMATINVALID {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_FORMATINVALID", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_GET {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_GET", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_HEADING {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_HEADING", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_HELP {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_HELP", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_INDEX {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_INDEX", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_INFO {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_INFO", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_INFO_HEADING {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_INFO_HEADING", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_INVALID_VERSION {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_INVALID_VERSION", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_MSG {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_MSG", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_NOCONNECT {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_NOCONNECT", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_NOT_CASE_INSENSITIVE {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_NOT_CASE_INSENSITIVE", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_NOT_OWNER {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_NOT_OWNER", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_NOT_SECURITYADMIN {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_NOT_SECURITYADMIN", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_SQL {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_SQL", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_SQLCONFAIL {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_SQLCONFAIL", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_SQLNAME {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_SQLNAME", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_STATUS {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_STATUS", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_TEST {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_TEST", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_TESTFAIL {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_TESTFAIL", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_TESTPASS {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_TESTPASS", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_TITLE {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_TITLE", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_WIN {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_WIN", resourceCulture);
            }
        }

        internal static string ADVSQLSERVER_WINCONFAIL {
            get {
                return ResourceManager.GetString("ADVSQLSERVER_WINCONFAIL", resourceCulture);
            }
        }

        internal static string AGREEMENT_AGREE {
            get {
                return ResourceManager.GetString("AGREEMENT_AGREE", resourceCulture);
            }
        }

        internal static string AGREEMENT_HEADING {
            get {
                return ResourceManager.GetString("AGREEMENT_HEADING", resourceCulture);
            }
        }

        internal static string AGREEMENT_HELP {
            get {
                return ResourceManager.GetString("AGREEMENT_HELP", resourceCulture);
            }
        }

        internal static string AGREEMENT_INDEX {
            get {
                return ResourceManager.GetString("AGREEMENT_INDEX", resourceCulture);
            }
        }

        internal static string AGREEMENT_INFO {
            get {
                return ResourceManager.GetString("AGREEMENT_INFO", resourceCulture);
            }
        }

        internal static string AGREEMENT_NOT_AGREE {
            get {
                return ResourceManager.GetString("AGREEMENT_NOT_AGREE", resourceCulture);
            }
        }

        internal static string AGREEMENT_TITLE {
            get {
                return ResourceManager.GetString("AGREEMENT_TITLE", resourceCulture);
            }
        }

        internal static string ANALYSIS_ERRORS {
            get {
                return ResourceManager.GetString("ANALYSIS_ERRORS", resourceCulture);
            }
        }

        internal static string ANALYSIS_INFO {
            get {
                return ResourceManager.GetString("ANALYSIS_INFO", resourceCulture);
            }
        }

        internal static string ANALYSIS_TOOL {
            get {
                return ResourceManager.GetString("ANALYSIS_TOOL", resourceCulture);
            }
        }

        internal static string ANALYSIS_TOOL_HEADER {
            get {
                return ResourceManager.GetString("ANALYSIS_TOOL_HEADER", resourceCulture);
            }
        }

        internal static string ANALYSIS_TOOL_HEADER_BUSY {
            get {
                return ResourceManager.GetString("ANALYSIS_TOOL_HEADER_BUSY", resourceCulture);
            }
        }

        internal static string ANALYSISTOOL_HELP {
            get {
                return ResourceManager.GetString("ANALYSISTOOL_HELP", resourceCulture);
            }
        }

        internal static string ANALYSISTOOL_INDEX {
            get {
                return ResourceManager.GetString("ANALYSISTOOL_INDEX", resourceCulture);
            }
        }

        internal static string APPPOOL_AUTH_ERROR {
            get {
                return ResourceManager.GetString("APPPOOL_AUTH_ERROR", resourceCulture);
            }
        }

        internal static string APPPOOL_CREATENEW {
            get {
                return ResourceManager.GetString("APPPOOL_CREATENEW", resourceCulture);
            }
        }

        internal static string APPPOOL_DOMAINUSER_HEADING {
            get {
                return ResourceManager.GetString("APPPOOL_DOMAINUSER_HEADING", resourceCulture);
            }
        }

        internal static string APPPOOL_DOMAINUSER_YESNO {
            get {
                return ResourceManager.GetString("APPPOOL_DOMAINUSER_YESNO", resourceCulture);
            }
        }

        internal static string APPPOOL_EXISTS {
            get {
                return ResourceManager.GetString("APPPOOL_EXISTS", resourceCulture);
            }
        }

        internal static string APPPOOL_EXISTS_HEADING {
            get {
                return ResourceManager.GetString("APPPOOL_EXISTS_HEADING", resourceCulture);
            }
        }

        internal static string APPPOOL_HEADING {
            get {
                return ResourceManager.GetString("APPPOOL_HEADING", resourceCulture);
            }
        }

        internal static string APPPOOL_HELP {
            get {
                return ResourceManager.GetString("APPPOOL_HELP", resourceCulture);
            }
        }

        internal static string APPPOOL_INDEX {
            get {
                return ResourceManager.GetString("APPPOOL_INDEX", resourceCulture);
            }
        }

        internal static string APPPOOL_INFO1 {
            get {
                return ResourceManager.GetString("APPPOOL_INFO1", resourceCulture);
            }
        }

        internal static string APPPOOL_INFO2 {
            get {
                return ResourceManager.GetString("APPPOOL_INFO2", resourceCulture);
            }
        }

        internal static string APPPOOL_INFO3 {
            get {
                return ResourceManager.GetString("APPPOOL_INFO3", resourceCulture);
            }
        }

        internal static string APPPOOL_LABEL {
            get {
                return ResourceManager.GetString("APPPOOL_LABEL", resourceCulture);
            }
        }

        internal static string APPPOOL_NOT_DOMAINUSER {
            get {
                return ResourceManager.GetString("APPPOOL_NOT_DOMAINUSER", resourceCulture);
            }
        }

        internal static string APPPOOL_PASSWORD {
            get {
                return ResourceManager.GetString("APPPOOL_PASSWORD", resourceCulture);
            }
        }

        internal static string APPPOOL_PIPE_ERROR {
            get {
                return ResourceManager.GetString("APPPOOL_PIPE_ERROR", resourceCulture);
            }
        }

        internal static string APPPOOL_SPN {
            get {
                return ResourceManager.GetString("APPPOOL_SPN", resourceCulture);
            }
        }

        internal static string APPPOOL_SUBHEADING {
            get {
                return ResourceManager.GetString("APPPOOL_SUBHEADING", resourceCulture);
            }
        }

        internal static string APPPOOL_TITLE {
            get {
                return ResourceManager.GetString("APPPOOL_TITLE", resourceCulture);
            }
        }

        internal static string APPPOOL_USECURRENT {
            get {
                return ResourceManager.GetString("APPPOOL_USECURRENT", resourceCulture);
            }
        }

        internal static string APPPOOL_USEEXISTING {
            get {
                return ResourceManager.GetString("APPPOOL_USEEXISTING", resourceCulture);
            }
        }

        internal static string APPPOOL_USER {
            get {
                return ResourceManager.GetString("APPPOOL_USER", resourceCulture);
            }
        }

        internal static string BP_RC_UPGRADE_HEADER {
            get {
                return ResourceManager.GetString("BP_RC_UPGRADE_HEADER", resourceCulture);
            }
        }

        internal static string BP_RC_WRONG_UPGRADE {
            get {
                return ResourceManager.GetString("BP_RC_WRONG_UPGRADE", resourceCulture);
            }
        }

        internal static string BP_WRONG_VERSION {
            get {
                return ResourceManager.GetString("BP_WRONG_VERSION", resourceCulture);
            }
        }

        internal static string BTN_ANALYZE {
            get {
                return ResourceManager.GetString("BTN_ANALYZE", resourceCulture);
            }
        }

        internal static string BTN_BACK {
            get {
                return ResourceManager.GetString("BTN_BACK", resourceCulture);
            }
        }

        internal static string BTN_CANCEL {
            get {
                return ResourceManager.GetString("BTN_CANCEL", resourceCulture);
            }
        }

        internal static string BTN_CLOSE {
            get {
                return ResourceManager.GetString("BTN_CLOSE", resourceCulture);
            }
        }

        internal static string BTN_CLOSEALL {
            get {
                return ResourceManager.GetString("BTN_CLOSEALL", resourceCulture);
            }
        }

        internal static string BTN_CONFIGURE {
            get {
                return ResourceManager.GetString("BTN_CONFIGURE", resourceCulture);
            }
        }

        internal static string BTN_DO_ACTIONS {
            get {
                return ResourceManager.GetString("BTN_DO_ACTIONS", resourceCulture);
            }
        }

        internal static string BTN_EXPORT {
            get {
                return ResourceManager.GetString("BTN_EXPORT", resourceCulture);
            }
        }

        internal static string BTN_FINISH {
            get {
                return ResourceManager.GetString("BTN_FINISH", resourceCulture);
            }
        }

        internal static string BTN_INSTALL {
            get {
                return ResourceManager.GetString("BTN_INSTALL", resourceCulture);
            }
        }

        internal static string BTN_MODIFY {
            get {
                return ResourceManager.GetString("BTN_MODIFY", resourceCulture);
            }
        }

        internal static string BTN_NEXT {
            get {
                return ResourceManager.GetString("BTN_NEXT", resourceCulture);
            }
        }

        internal static string BTN_NO {
            get {
                return ResourceManager.GetString("BTN_NO", resourceCulture);
            }
        }

        internal static string BTN_OK {
            get {
                return ResourceManager.GetString("BTN_OK", resourceCulture);
            }
        }

        internal static string BTN_PRINT {
            get {
                return ResourceManager.GetString("BTN_PRINT", resourceCulture);
            }
        }

        internal static string BTN_REFRESH {
            get {
                return ResourceManager.GetString("BTN_REFRESH", resourceCulture);
            }
        }

        internal static string BTN_REMOVE {
            get {
                return ResourceManager.GetString("BTN_REMOVE", resourceCulture);
            }
        }

        internal static string BTN_REPAIR {
            get {
                return ResourceManager.GetString("BTN_REPAIR", resourceCulture);
            }
        }

        internal static string BTN_REPAIRALL {
            get {
                return ResourceManager.GetString("BTN_REPAIRALL", resourceCulture);
            }
        }

        internal static string BTN_SIGNIN {
            get {
                return ResourceManager.GetString("BTN_SIGNIN", resourceCulture);
            }
        }

        internal static string BTN_STOP {
            get {
                return ResourceManager.GetString("BTN_STOP", resourceCulture);
            }
        }

        internal static string BTN_STOPALL {
            get {
                return ResourceManager.GetString("BTN_STOPALL", resourceCulture);
            }
        }

        internal static string BTN_TEST {
            get {
                return ResourceManager.GetString("BTN_TEST", resourceCulture);
            }
        }

        internal static string BTN_YES {
            get {
                return ResourceManager.GetString("BTN_YES", resourceCulture);
            }
        }

        internal static string BUILD_NUMBER {
            get {
                return ResourceManager.GetString("BUILD_NUMBER", resourceCulture);
            }
        }

        internal static string CANCEL_DISABLE {
            get {
                return ResourceManager.GetString("CANCEL_DISABLE", resourceCulture);
            }
        }

        internal static string CANCEL_MSG {
            get {
                return ResourceManager.GetString("CANCEL_MSG", resourceCulture);
            }
        }

        internal static string CBD_INFO_SIMPLE {
            get {
                return ResourceManager.GetString("CBD_INFO_SIMPLE", resourceCulture);
            }
        }

        internal static string CDB_DBNAME {
            get {
                return ResourceManager.GetString("CDB_DBNAME", resourceCulture);
            }
        }

        internal static string CDB_ENABLE_TT {
            get {
                return ResourceManager.GetString("CDB_ENABLE_TT", resourceCulture);
            }
        }

        internal static string CDB_GRPTITLE {
            get {
                return ResourceManager.GetString("CDB_GRPTITLE", resourceCulture);
            }
        }

        internal static string CDB_HEADING {
            get {
                return ResourceManager.GetString("CDB_HEADING", resourceCulture);
            }
        }

        internal static string CDB_HELP {
            get {
                return ResourceManager.GetString("CDB_HELP", resourceCulture);
            }
        }

        internal static string CDB_INDEX {
            get {
                return ResourceManager.GetString("CDB_INDEX", resourceCulture);
            }
        }

        internal static string CDB_INFO {
            get {
                return ResourceManager.GetString("CDB_INFO", resourceCulture);
            }
        }

        internal static string CDB_PANEL_HIDE {
            get {
                return ResourceManager.GetString("CDB_PANEL_HIDE", resourceCulture);
            }
        }

        internal static string CDB_SQLSERVER {
            get {
                return ResourceManager.GetString("CDB_SQLSERVER", resourceCulture);
            }
        }

        internal static string CDB_TITLE {
            get {
                return ResourceManager.GetString("CDB_TITLE", resourceCulture);
            }
        }

        internal static string CLIENT_CONFIGURE_ENV {
            get {
                return ResourceManager.GetString("CLIENT_CONFIGURE_ENV", resourceCulture);
            }
        }

        internal static string CLIENT_EXISTING_ENV {
            get {
                return ResourceManager.GetString("CLIENT_EXISTING_ENV", resourceCulture);
            }
        }

        internal static string CLIENT_HEADING {
            get {
                return ResourceManager.GetString("CLIENT_HEADING", resourceCulture);
            }
        }

        internal static string CLIENT_HELP {
            get {
                return ResourceManager.GetString("CLIENT_HELP", resourceCulture);
            }
        }

        internal static string CLIENT_INDEX {
            get {
                return ResourceManager.GetString("CLIENT_INDEX", resourceCulture);
            }
        }

        internal static string CLIENT_INFO {
            get {
                return ResourceManager.GetString("CLIENT_INFO", resourceCulture);
            }
        }

        internal static string CLIENT_TITLE {
            get {
                return ResourceManager.GetString("CLIENT_TITLE", resourceCulture);
            }
        }

        internal static string CMDLINE_ERROR {
            get {
                return ResourceManager.GetString("CMDLINE_ERROR", resourceCulture);
            }
        }

        internal static string CMDLINE_HEADING {
            get {
                return ResourceManager.GetString("CMDLINE_HEADING", resourceCulture);
            }
        }

        internal static string COMMANDCONSOLE_HEADING {
            get {
                return ResourceManager.GetString("COMMANDCONSOLE_HEADING", resourceCulture);
            }
        }

        internal static string COMMANDCONSOLE_HELP {
            get {
                return ResourceManager.GetString("COMMANDCONSOLE_HELP", resourceCulture);
            }
        }

        internal static string COMMANDCONSOLE_INDEX {
            get {
                return ResourceManager.GetString("COMMANDCONSOLE_INDEX", resourceCulture);
            }
        }

        internal static string COMMANDLINE_CONFIGURESTART {
            get {
                return ResourceManager.GetString("COMMANDLINE_CONFIGURESTART", resourceCulture);
            }
        }

        internal static string COMMANDLINE_CONFIGURESTARTERROR {
            get {
                return ResourceManager.GetString("COMMANDLINE_CONFIGURESTARTERROR", resourceCulture);
            }
        }

        internal static string COMMANDLINE_DISKSPACEERROR {
            get {
                return ResourceManager.GetString("COMMANDLINE_DISKSPACEERROR", resourceCulture);
            }
        }

        internal static string COMMANDLINE_FIRST {
            get {
                return ResourceManager.GetString("COMMANDLINE_FIRST", resourceCulture);
            }
        }

        internal static string COMMANDLINE_HELP_EXAMPLES {
            get {
                return ResourceManager.GetString("COMMANDLINE_HELP_EXAMPLES", resourceCulture);
            }
        }

        internal static string COMMANDLINE_HELP_OPTIONS {
            get {
                return ResourceManager.GetString("COMMANDLINE_HELP_OPTIONS", resourceCulture);
            }
        }

        internal static string COMMANDLINE_HELP_PARAMETERS {
            get {
                return ResourceManager.GetString("COMMANDLINE_HELP_PARAMETERS", resourceCulture);
            }
        }

        internal static string COMMANDLINE_HELP_USAGE {
            get {
                return ResourceManager.GetString("COMMANDLINE_HELP_USAGE", resourceCulture);
            }
        }

        internal static string COMMANDLINE_INSTALLSTART {
            get {
                return ResourceManager.GetString("COMMANDLINE_INSTALLSTART", resourceCulture);
            }
        }

        internal static string COMMANDLINE_INSTALLSTARTERROR {
            get {
                return ResourceManager.GetString("COMMANDLINE_INSTALLSTARTERROR", resourceCulture);
            }
        }

        internal static string COMMANDLINE_PATCHING_INVALIDARGS {
            get {
                return ResourceManager.GetString("COMMANDLINE_PATCHING_INVALIDARGS", resourceCulture);
            }
        }

        internal static string COMMANDLINE_REMOVESTART {
            get {
                return ResourceManager.GetString("COMMANDLINE_REMOVESTART", resourceCulture);
            }
        }

        internal static string COMMANDLINE_REMOVESTARTERROR {
            get {
                return ResourceManager.GetString("COMMANDLINE_REMOVESTARTERROR", resourceCulture);
            }
        }

        internal static string COMMANDLINE_UPGRADESTART {
            get {
                return ResourceManager.GetString("COMMANDLINE_UPGRADESTART", resourceCulture);
            }
        }

        internal static string COMMANDLINE_UPGRADESTARTERROR {
            get {
                return ResourceManager.GetString("COMMANDLINE_UPGRADESTARTERROR", resourceCulture);
            }
        }

        internal static string COMMANDLINE_UPGRADESTARTERROR_NOTINSTALLED {
            get {
                return ResourceManager.GetString("COMMANDLINE_UPGRADESTARTERROR_NOTINSTALLED", resourceCulture);
            }
        }

        internal static string COMMANDLINE_UPGRADESTARTERROR_OLDVERSION {
            get {
                return ResourceManager.GetString("COMMANDLINE_UPGRADESTARTERROR_OLDVERSION", resourceCulture);
            }
        }

        internal static string COMPONENTS_UPDATE {
            get {
                return ResourceManager.GetString("COMPONENTS_UPDATE", resourceCulture);
            }
        }

        internal static string CONFIG_ACTION {
            get {
                return ResourceManager.GetString("CONFIG_ACTION", resourceCulture);
            }
        }

        internal static string CONFIG_ALREADYRUNNING {
            get {
                return ResourceManager.GetString("CONFIG_ALREADYRUNNING", resourceCulture);
            }
        }

        internal static string CONFIG_ALTERNATE_INSTALLED {
            get {
                return ResourceManager.GetString("CONFIG_ALTERNATE_INSTALLED", resourceCulture);
            }
        }

        internal static string CONFIG_CHECK_DEPENDANCIES {
            get {
                return ResourceManager.GetString("CONFIG_CHECK_DEPENDANCIES", resourceCulture);
            }
        }

        internal static string CONFIG_COMPONENTS_ACTION {
            get {
                return ResourceManager.GetString("CONFIG_COMPONENTS_ACTION", resourceCulture);
            }
        }

        internal static string CONFIG_CONFIGURE {
            get {
                return ResourceManager.GetString("CONFIG_CONFIGURE", resourceCulture);
            }
        }

        internal static string CONFIG_CONFIGURED {
            get {
                return ResourceManager.GetString("CONFIG_CONFIGURED", resourceCulture);
            }
        }

        internal static string CONFIG_CONFLICT_INSTALLED {
            get {
                return ResourceManager.GetString("CONFIG_CONFLICT_INSTALLED", resourceCulture);
            }
        }

        internal static string CONFIG_DEP_INSTALLED {
            get {
                return ResourceManager.GetString("CONFIG_DEP_INSTALLED", resourceCulture);
            }
        }

        internal static string CONFIG_DEP_NOT_INSTALLED {
            get {
                return ResourceManager.GetString("CONFIG_DEP_NOT_INSTALLED", resourceCulture);
            }
        }

        internal static string CONFIG_FEATURE {
            get {
                return ResourceManager.GetString("CONFIG_FEATURE", resourceCulture);
            }
        }

        internal static string CONFIG_GENERATEXML {
            get {
                return ResourceManager.GetString("CONFIG_GENERATEXML", resourceCulture);
            }
        }

        internal static string CONFIG_HEADING {
            get {
                return ResourceManager.GetString("CONFIG_HEADING", resourceCulture);
            }
        }

        internal static string CONFIG_HELP {
            get {
                return ResourceManager.GetString("CONFIG_HELP", resourceCulture);
            }
        }

        internal static string CONFIG_IISRESET {
            get {
                return ResourceManager.GetString("CONFIG_IISRESET", resourceCulture);
            }
        }

        internal static string CONFIG_IISRESET_HEADING {
            get {
                return ResourceManager.GetString("CONFIG_IISRESET_HEADING", resourceCulture);
            }
        }

        internal static string CONFIG_INDEX {
            get {
                return ResourceManager.GetString("CONFIG_INDEX", resourceCulture);
            }
        }

        internal static string CONFIG_INFO {
            get {
                return ResourceManager.GetString("CONFIG_INFO", resourceCulture);
            }
        }

        internal static string CONFIG_INFO2 {
            get {
                return ResourceManager.GetString("CONFIG_INFO2", resourceCulture);
            }
        }

        internal static string CONFIG_INFO3 {
            get {
                return ResourceManager.GetString("CONFIG_INFO3", resourceCulture);
            }
        }

        internal static string CONFIG_INSTALL {
            get {
                return ResourceManager.GetString("CONFIG_INSTALL", resourceCulture);
            }
        }

        internal static string CONFIG_INSTALL_OBSOLETE {
            get {
                return ResourceManager.GetString("CONFIG_INSTALL_OBSOLETE", resourceCulture);
            }
        }

        internal static string CONFIG_INSTALLED {
            get {
                return ResourceManager.GetString("CONFIG_INSTALLED", resourceCulture);
            }
        }

        internal static string CONFIG_MODIFY_HELP {
            get {
                return ResourceManager.GetString("CONFIG_MODIFY_HELP", resourceCulture);
            }
        }

        internal static string CONFIG_MODIFY_INDEX {
            get {
                return ResourceManager.GetString("CONFIG_MODIFY_INDEX", resourceCulture);
            }
        }

        internal static string CONFIG_NO_SPACE {
            get {
                return ResourceManager.GetString("CONFIG_NO_SPACE", resourceCulture);
            }
        }

        internal static string CONFIG_NO_SPACE_HEADING {
            get {
                return ResourceManager.GetString("CONFIG_NO_SPACE_HEADING", resourceCulture);
            }
        }

        internal static string CONFIG_NOT_CONFIGURED {
            get {
                return ResourceManager.GetString("CONFIG_NOT_CONFIGURED", resourceCulture);
            }
        }

        internal static string CONFIG_NOT_INSTALLED {
            get {
                return ResourceManager.GetString("CONFIG_NOT_INSTALLED", resourceCulture);
            }
        }

        internal static string CONFIG_PROCESSRUNNING {
            get {
                return ResourceManager.GetString("CONFIG_PROCESSRUNNING", resourceCulture);
            }
        }

        internal static string CONFIG_RECONFIGURE {
            get {
                return ResourceManager.GetString("CONFIG_RECONFIGURE", resourceCulture);
            }
        }

        internal static string CONFIG_REMOVE {
            get {
                return ResourceManager.GetString("CONFIG_REMOVE", resourceCulture);
            }
        }

        internal static string CONFIG_REPAIR {
            get {
                return ResourceManager.GetString("CONFIG_REPAIR", resourceCulture);
            }
        }

        internal static string CONFIG_REPAIRED {
            get {
                return ResourceManager.GetString("CONFIG_REPAIRED", resourceCulture);
            }
        }

        internal static string CONFIG_REPORT_CONNECTING_SERVICE {
            get {
                return ResourceManager.GetString("CONFIG_REPORT_CONNECTING_SERVICE", resourceCulture);
            }
        }

        internal static string CONFIG_REPORT_GETTING_SERVICE {
            get {
                return ResourceManager.GetString("CONFIG_REPORT_GETTING_SERVICE", resourceCulture);
            }
        }

        internal static string CONFIG_REPORT_SERVICE {
            get {
                return ResourceManager.GetString("CONFIG_REPORT_SERVICE", resourceCulture);
            }
        }

        internal static string CONFIG_REPORT_SERVICE_HEADING {
            get {
                return ResourceManager.GetString("CONFIG_REPORT_SERVICE_HEADING", resourceCulture);
            }
        }

        internal static string CONFIG_REPORT_SERVICE2 {
            get {
                return ResourceManager.GetString("CONFIG_REPORT_SERVICE2", resourceCulture);
            }
        }

        internal static string CONFIG_REQUIRED {
            get {
                return ResourceManager.GetString("CONFIG_REQUIRED", resourceCulture);
            }
        }

        internal static string CONFIG_REQUIRED_DIALOG {
            get {
                return ResourceManager.GetString("CONFIG_REQUIRED_DIALOG", resourceCulture);
            }
        }

        internal static string CONFIG_SERVERRUNNING {
            get {
                return ResourceManager.GetString("CONFIG_SERVERRUNNING", resourceCulture);
            }
        }

        internal static string CONFIG_SERVERRUNNING_HEADING {
            get {
                return ResourceManager.GetString("CONFIG_SERVERRUNNING_HEADING", resourceCulture);
            }
        }

        internal static string CONFIG_SERVICE_QUESTION {
            get {
                return ResourceManager.GetString("CONFIG_SERVICE_QUESTION", resourceCulture);
            }
        }

        internal static string CONFIG_SERVICEDISABLED {
            get {
                return ResourceManager.GetString("CONFIG_SERVICEDISABLED", resourceCulture);
            }
        }

        internal static string CONFIG_SERVICENOTSTART {
            get {
                return ResourceManager.GetString("CONFIG_SERVICENOTSTART", resourceCulture);
            }
        }

        internal static string CONFIG_SERVICERUNNING {
            get {
                return ResourceManager.GetString("CONFIG_SERVICERUNNING", resourceCulture);
            }
        }

        internal static string CONFIG_SERVICERUNNING_HEADING {
            get {
                return ResourceManager.GetString("CONFIG_SERVICERUNNING_HEADING", resourceCulture);
            }
        }

        internal static string CONFIG_SERVICESTOPPED {
            get {
                return ResourceManager.GetString("CONFIG_SERVICESTOPPED", resourceCulture);
            }
        }

        internal static string CONFIG_STATUS {
            get {
                return ResourceManager.GetString("CONFIG_STATUS", resourceCulture);
            }
        }

        internal static string CONFIG_SUMMARY_HEADING {
            get {
                return ResourceManager.GetString("CONFIG_SUMMARY_HEADING", resourceCulture);
            }
        }

        internal static string CONFIG_TAKE_NO_ACTION {
            get {
                return ResourceManager.GetString("CONFIG_TAKE_NO_ACTION", resourceCulture);
            }
        }

        internal static string CONFIG_TITLE {
            get {
                return ResourceManager.GetString("CONFIG_TITLE", resourceCulture);
            }
        }

        internal static string CONFIG_UPDATED {
            get {
                return ResourceManager.GetString("CONFIG_UPDATED", resourceCulture);
            }
        }

        internal static string CONFIG_UPDATING {
            get {
                return ResourceManager.GetString("CONFIG_UPDATING", resourceCulture);
            }
        }

        internal static string CONFIG_UPGRADE {
            get {
                return ResourceManager.GetString("CONFIG_UPGRADE", resourceCulture);
            }
        }

        internal static string CONFIG_UPGRADED {
            get {
                return ResourceManager.GetString("CONFIG_UPGRADED", resourceCulture);
            }
        }

        internal static string CONFIG_UPGRADING {
            get {
                return ResourceManager.GetString("CONFIG_UPGRADING", resourceCulture);
            }
        }

        internal static string CONFLICT_MSG {
            get {
                return ResourceManager.GetString("CONFLICT_MSG", resourceCulture);
            }
        }

        internal static string CRM_4_ASSEMBLIES {
            get {
                return ResourceManager.GetString("CRM_4_ASSEMBLIES", resourceCulture);
            }
        }

        internal static string CRM_GROUP {
            get {
                return ResourceManager.GetString("CRM_GROUP", resourceCulture);
            }
        }

        internal static string CRM_HELP {
            get {
                return ResourceManager.GetString("CRM_HELP", resourceCulture);
            }
        }

        internal static string CRM_INDEX {
            get {
                return ResourceManager.GetString("CRM_INDEX", resourceCulture);
            }
        }

        internal static string CRM_INFO {
            get {
                return ResourceManager.GetString("CRM_INFO", resourceCulture);
            }
        }

        internal static string CRM_INTEGRATION {
            get {
                return ResourceManager.GetString("CRM_INTEGRATION", resourceCulture);
            }
        }

        internal static string CRM_INVALID {
            get {
                return ResourceManager.GetString("CRM_INVALID", resourceCulture);
            }
        }

        internal static string CRM_ORGANIZATION_EMPTY {
            get {
                return ResourceManager.GetString("CRM_ORGANIZATION_EMPTY", resourceCulture);
            }
        }

        internal static string CRM_SERVER {
            get {
                return ResourceManager.GetString("CRM_SERVER", resourceCulture);
            }
        }

        internal static string CRM_TITLE {
            get {
                return ResourceManager.GetString("CRM_TITLE", resourceCulture);
            }
        }

        internal static string CRM_URL_EMPTY {
            get {
                return ResourceManager.GetString("CRM_URL_EMPTY", resourceCulture);
            }
        }

        internal static string CRM_URL_INVALID {
            get {
                return ResourceManager.GetString("CRM_URL_INVALID", resourceCulture);
            }
        }

        internal static string CRM_URL_VALID {
            get {
                return ResourceManager.GetString("CRM_URL_VALID", resourceCulture);
            }
        }

        internal static string CUSTOM_FARM_INDEX {
            get {
                return ResourceManager.GetString("CUSTOM_FARM_INDEX", resourceCulture);
            }
        }

        internal static string DATABASE_CREATOR_ERROR {
            get {
                return ResourceManager.GetString("DATABASE_CREATOR_ERROR", resourceCulture);
            }
        }

        internal static string DEPENDANT_MSG {
            get {
                return ResourceManager.GetString("DEPENDANT_MSG", resourceCulture);
            }
        }

        internal static string DESTINATION_ALL {
            get {
                return ResourceManager.GetString("DESTINATION_ALL", resourceCulture);
            }
        }

        internal static string DESTINATION_CHANGE {
            get {
                return ResourceManager.GetString("DESTINATION_CHANGE", resourceCulture);
            }
        }

        internal static string DESTINATION_FOLDER {
            get {
                return ResourceManager.GetString("DESTINATION_FOLDER", resourceCulture);
            }
        }

        internal static string DESTINATION_FOLDER_HEADING {
            get {
                return ResourceManager.GetString("DESTINATION_FOLDER_HEADING", resourceCulture);
            }
        }

        internal static string DESTINATION_HEADING {
            get {
                return ResourceManager.GetString("DESTINATION_HEADING", resourceCulture);
            }
        }

        internal static string DESTINATION_HELP {
            get {
                return ResourceManager.GetString("DESTINATION_HELP", resourceCulture);
            }
        }

        internal static string DESTINATION_INDEX {
            get {
                return ResourceManager.GetString("DESTINATION_INDEX", resourceCulture);
            }
        }

        internal static string DESTINATION_INFO {
            get {
                return ResourceManager.GetString("DESTINATION_INFO", resourceCulture);
            }
        }

        internal static string DESTINATION_INFO1 {
            get {
                return ResourceManager.GetString("DESTINATION_INFO1", resourceCulture);
            }
        }

        internal static string DESTINATION_INFO2 {
            get {
                return ResourceManager.GetString("DESTINATION_INFO2", resourceCulture);
            }
        }

        internal static string DESTINATION_LOCATION_HEADING {
            get {
                return ResourceManager.GetString("DESTINATION_LOCATION_HEADING", resourceCulture);
            }
        }

        internal static string DESTINATION_MGR {
            get {
                return ResourceManager.GetString("DESTINATION_MGR", resourceCulture);
            }
        }

        internal static string DESTINATION_MGR_MESSAGE {
            get {
                return ResourceManager.GetString("DESTINATION_MGR_MESSAGE", resourceCulture);
            }
        }

        internal static string DESTINATION_MGR_TITLE {
            get {
                return ResourceManager.GetString("DESTINATION_MGR_TITLE", resourceCulture);
            }
        }

        internal static string DESTINATION_PORT_HEADING {
            get {
                return ResourceManager.GetString("DESTINATION_PORT_HEADING", resourceCulture);
            }
        }

        internal static string DESTINATION_PORT_MSG {
            get {
                return ResourceManager.GetString("DESTINATION_PORT_MSG", resourceCulture);
            }
        }

        internal static string DESTINATION_TYPE {
            get {
                return ResourceManager.GetString("DESTINATION_TYPE", resourceCulture);
            }
        }

        internal static string DESTINATION_USR {
            get {
                return ResourceManager.GetString("DESTINATION_USR", resourceCulture);
            }
        }

        internal static string DOMAIN_HEAD {
            get {
                return ResourceManager.GetString("DOMAIN_HEAD", resourceCulture);
            }
        }

        internal static string DOMAIN_LABEL {
            get {
                return ResourceManager.GetString("DOMAIN_LABEL", resourceCulture);
            }
        }

        internal static string DOMAIN_LOOKUP_FAILURE {
            get {
                return ResourceManager.GetString("DOMAIN_LOOKUP_FAILURE", resourceCulture);
            }
        }

        internal static string DOMAIN_OK {
            get {
                return ResourceManager.GetString("DOMAIN_OK", resourceCulture);
            }
        }

        internal static string ELEVATION_PROMPT {
            get {
                return ResourceManager.GetString("ELEVATION_PROMPT", resourceCulture);
            }
        }

        internal static string ELEVATION_PROMPT_HEADING {
            get {
                return ResourceManager.GetString("ELEVATION_PROMPT_HEADING", resourceCulture);
            }
        }

        internal static string EXCHANGE_AD_ERROR {
            get {
                return ResourceManager.GetString("EXCHANGE_AD_ERROR", resourceCulture);
            }
        }

        internal static string EXCHANGE_ADMINUSER {
            get {
                return ResourceManager.GetString("EXCHANGE_ADMINUSER", resourceCulture);
            }
        }

        internal static string EXCHANGE_CONFIG_INFO {
            get {
                return ResourceManager.GetString("EXCHANGE_CONFIG_INFO", resourceCulture);
            }
        }

        internal static string EXCHANGE_CONFIG_INFO_ONLINE {
            get {
                return ResourceManager.GetString("EXCHANGE_CONFIG_INFO_ONLINE", resourceCulture);
            }
        }

        internal static string EXCHANGE_CONNECT_HEADING {
            get {
                return ResourceManager.GetString("EXCHANGE_CONNECT_HEADING", resourceCulture);
            }
        }

        internal static string EXCHANGE_CONNECT_MESSAGE {
            get {
                return ResourceManager.GetString("EXCHANGE_CONNECT_MESSAGE", resourceCulture);
            }
        }

        internal static string EXCHANGE_CONNECT_MESSAGE_END {
            get {
                return ResourceManager.GetString("EXCHANGE_CONNECT_MESSAGE_END", resourceCulture);
            }
        }

        internal static string EXCHANGE_ENABLE_INTEGRATION {
            get {
                return ResourceManager.GetString("EXCHANGE_ENABLE_INTEGRATION", resourceCulture);
            }
        }

        internal static string EXCHANGE_FAIL {
            get {
                return ResourceManager.GetString("EXCHANGE_FAIL", resourceCulture);
            }
        }

        internal static string EXCHANGE_GROUP {
            get {
                return ResourceManager.GetString("EXCHANGE_GROUP", resourceCulture);
            }
        }

        internal static string EXCHANGE_HELP {
            get {
                return ResourceManager.GetString("EXCHANGE_HELP", resourceCulture);
            }
        }

        internal static string EXCHANGE_INDEX {
            get {
                return ResourceManager.GetString("EXCHANGE_INDEX", resourceCulture);
            }
        }

        internal static string EXCHANGE_INFO {
            get {
                return ResourceManager.GetString("EXCHANGE_INFO", resourceCulture);
            }
        }

        internal static string EXCHANGE_INVALID_FIELDS {
            get {
                return ResourceManager.GetString("EXCHANGE_INVALID_FIELDS", resourceCulture);
            }
        }

        internal static string EXCHANGE_INVALID_FIELDS_NO_QUEST {
            get {
                return ResourceManager.GetString("EXCHANGE_INVALID_FIELDS_NO_QUEST", resourceCulture);
            }
        }

        internal static string EXCHANGE_LOAD_QUESTION {
            get {
                return ResourceManager.GetString("EXCHANGE_LOAD_QUESTION", resourceCulture);
            }
        }

        internal static string EXCHANGE_LOAD_TITLE {
            get {
                return ResourceManager.GetString("EXCHANGE_LOAD_TITLE", resourceCulture);
            }
        }

        internal static string EXCHANGE_MAILBOX {
            get {
                return ResourceManager.GetString("EXCHANGE_MAILBOX", resourceCulture);
            }
        }

        internal static string EXCHANGE_NO_VALUE {
            get {
                return ResourceManager.GetString("EXCHANGE_NO_VALUE", resourceCulture);
            }
        }

        internal static string EXCHANGE_SERVER {
            get {
                return ResourceManager.GetString("EXCHANGE_SERVER", resourceCulture);
            }
        }

        internal static string EXCHANGE_STANDARDUSER {
            get {
                return ResourceManager.GetString("EXCHANGE_STANDARDUSER", resourceCulture);
            }
        }

        internal static string EXCHANGE_SUCCESS {
            get {
                return ResourceManager.GetString("EXCHANGE_SUCCESS", resourceCulture);
            }
        }

        internal static string EXCHANGE_TITLE {
            get {
                return ResourceManager.GetString("EXCHANGE_TITLE", resourceCulture);
            }
        }

        internal static string EXCHANGE_WSURL {
            get {
                return ResourceManager.GetString("EXCHANGE_WSURL", resourceCulture);
            }
        }

        internal static string EXCHANGECONFIG_TITLE {
            get {
                return ResourceManager.GetString("EXCHANGECONFIG_TITLE", resourceCulture);
            }
        }

        internal static string FARM_ADDFARM_INFO {
            get {
                return ResourceManager.GetString("FARM_ADDFARM_INFO", resourceCulture);
            }
        }

        internal static string FARM_ALONE {
            get {
                return ResourceManager.GetString("FARM_ALONE", resourceCulture);
            }
        }

        internal static string FARM_CONFIGFARM_INFO {
            get {
                return ResourceManager.GetString("FARM_CONFIGFARM_INFO", resourceCulture);
            }
        }

        internal static string FARM_CONFIGURE {
            get {
                return ResourceManager.GetString("FARM_CONFIGURE", resourceCulture);
            }
        }

        internal static string FARM_CONFIGURE_NOT_ALOWED {
            get {
                return ResourceManager.GetString("FARM_CONFIGURE_NOT_ALOWED", resourceCulture);
            }
        }

        internal static string FARM_DOWNGRADE_QUESTION {
            get {
                return ResourceManager.GetString("FARM_DOWNGRADE_QUESTION", resourceCulture);
            }
        }

        internal static string FARM_ERROR {
            get {
                return ResourceManager.GetString("FARM_ERROR", resourceCulture);
            }
        }

        internal static string FARM_ERROR_QUESTION {
            get {
                return ResourceManager.GetString("FARM_ERROR_QUESTION", resourceCulture);
            }
        }

        internal static string FARM_FARM {
            get {
                return ResourceManager.GetString("FARM_FARM", resourceCulture);
            }
        }

        internal static string FARM_FARM_HEADING {
            get {
                return ResourceManager.GetString("FARM_FARM_HEADING", resourceCulture);
            }
        }

        internal static string FARM_FINDERROR {
            get {
                return ResourceManager.GetString("FARM_FINDERROR", resourceCulture);
            }
        }

        internal static string FARM_GET {
            get {
                return ResourceManager.GetString("FARM_GET", resourceCulture);
            }
        }

        internal static string FARM_HEADING {
            get {
                return ResourceManager.GetString("FARM_HEADING", resourceCulture);
            }
        }

        internal static string FARM_HELP {
            get {
                return ResourceManager.GetString("FARM_HELP", resourceCulture);
            }
        }

        internal static string FARM_INDEX {
            get {
                return ResourceManager.GetString("FARM_INDEX", resourceCulture);
            }
        }

        internal static string FARM_INFO {
            get {
                return ResourceManager.GetString("FARM_INFO", resourceCulture);
            }
        }

        internal static string FARM_LBL {
            get {
                return ResourceManager.GetString("FARM_LBL", resourceCulture);
            }
        }

        internal static string FARM_LICENSE_INFO {
            get {
                return ResourceManager.GetString("FARM_LICENSE_INFO", resourceCulture);
            }
        }

        internal static string FARM_LICENSEUPDATE {
            get {
                return ResourceManager.GetString("FARM_LICENSEUPDATE", resourceCulture);
            }
        }

        internal static string FARM_RECONFIGFARM_INFO {
            get {
                return ResourceManager.GetString("FARM_RECONFIGFARM_INFO", resourceCulture);
            }
        }

        internal static string FARM_RECONFIGSERVER_INFO {
            get {
                return ResourceManager.GetString("FARM_RECONFIGSERVER_INFO", resourceCulture);
            }
        }

        internal static string FARM_RECONFIGURE {
            get {
                return ResourceManager.GetString("FARM_RECONFIGURE", resourceCulture);
            }
        }

        internal static string FARM_REUPDATE {
            get {
                return ResourceManager.GetString("FARM_REUPDATE", resourceCulture);
            }
        }

        internal static string FARM_STANDALONE_INFO {
            get {
                return ResourceManager.GetString("FARM_STANDALONE_INFO", resourceCulture);
            }
        }

        internal static string FARM_TITLE {
            get {
                return ResourceManager.GetString("FARM_TITLE", resourceCulture);
            }
        }

        internal static string FARM_UPDATE {
            get {
                return ResourceManager.GetString("FARM_UPDATE", resourceCulture);
            }
        }

        internal static string FONTTYPE {
            get {
                return ResourceManager.GetString("FONTTYPE", resourceCulture);
            }
        }

        internal static string FRIENDLY_VERSION {
            get {
                return ResourceManager.GetString("FRIENDLY_VERSION", resourceCulture);
            }
        }

        internal static string GENERAL_ERROR {
            get {
                return ResourceManager.GetString("GENERAL_ERROR", resourceCulture);
            }
        }

        internal static string HELP {
            get {
                return ResourceManager.GetString("HELP", resourceCulture);
            }
        }

        internal static string HELP_FILE {
            get {
                return ResourceManager.GetString("HELP_FILE", resourceCulture);
            }
        }

        internal static string HIGHER_SERVER_VERSION {
            get {
                return ResourceManager.GetString("HIGHER_SERVER_VERSION", resourceCulture);
            }
        }

        internal static string HOSTSERVER_AVAILIBLE_ERROR {
            get {
                return ResourceManager.GetString("HOSTSERVER_AVAILIBLE_ERROR", resourceCulture);
            }
        }

        internal static string HOSTSERVER_DISCERROR {
            get {
                return ResourceManager.GetString("HOSTSERVER_DISCERROR", resourceCulture);
            }
        }

        internal static string HOSTSERVER_DISCERROR_RECONFIG {
            get {
                return ResourceManager.GetString("HOSTSERVER_DISCERROR_RECONFIG", resourceCulture);
            }
        }

        internal static string HOSTSERVER_DSP {
            get {
                return ResourceManager.GetString("HOSTSERVER_DSP", resourceCulture);
            }
        }

        internal static string HOSTSERVER_ERROR {
            get {
                return ResourceManager.GetString("HOSTSERVER_ERROR", resourceCulture);
            }
        }

        internal static string HOSTSERVER_GRP {
            get {
                return ResourceManager.GetString("HOSTSERVER_GRP", resourceCulture);
            }
        }

        internal static string HOSTSERVER_HEADING {
            get {
                return ResourceManager.GetString("HOSTSERVER_HEADING", resourceCulture);
            }
        }

        internal static string HOSTSERVER_HELP {
            get {
                return ResourceManager.GetString("HOSTSERVER_HELP", resourceCulture);
            }
        }

        internal static string HOSTSERVER_HSP {
            get {
                return ResourceManager.GetString("HOSTSERVER_HSP", resourceCulture);
            }
        }

        internal static string HOSTSERVER_INDEX {
            get {
                return ResourceManager.GetString("HOSTSERVER_INDEX", resourceCulture);
            }
        }

        internal static string HOSTSERVER_INFO {
            get {
                return ResourceManager.GetString("HOSTSERVER_INFO", resourceCulture);
            }
        }

        internal static string HOSTSERVER_INFO_HEADING {
            get {
                return ResourceManager.GetString("HOSTSERVER_INFO_HEADING", resourceCulture);
            }
        }

        internal static string HOSTSERVER_LBL {
            get {
                return ResourceManager.GetString("HOSTSERVER_LBL", resourceCulture);
            }
        }

        internal static string HOSTSERVER_PORTCLASH {
            get {
                return ResourceManager.GetString("HOSTSERVER_PORTCLASH", resourceCulture);
            }
        }

        internal static string HOSTSERVER_PORTERROR {
            get {
                return ResourceManager.GetString("HOSTSERVER_PORTERROR", resourceCulture);
            }
        }

        internal static string HOSTSERVER_PORTHEADER {
            get {
                return ResourceManager.GetString("HOSTSERVER_PORTHEADER", resourceCulture);
            }
        }

        internal static string HOSTSERVER_RANGE_ERROR {
            get {
                return ResourceManager.GetString("HOSTSERVER_RANGE_ERROR", resourceCulture);
            }
        }

        internal static string HOSTSERVER_SPN_CHECKBOX {
            get {
                return ResourceManager.GetString("HOSTSERVER_SPN_CHECKBOX", resourceCulture);
            }
        }

        internal static string HOSTSERVER_SPN_WARN {
            get {
                return ResourceManager.GetString("HOSTSERVER_SPN_WARN", resourceCulture);
            }
        }

        internal static string HOSTSERVER_SPN_WARN_TITLE {
            get {
                return ResourceManager.GetString("HOSTSERVER_SPN_WARN_TITLE", resourceCulture);
            }
        }

        internal static string HOSTSERVER_TITLE {
            get {
                return ResourceManager.GetString("HOSTSERVER_TITLE", resourceCulture);
            }
        }

        internal static string HOSTSERVER_WSP {
            get {
                return ResourceManager.GetString("HOSTSERVER_WSP", resourceCulture);
            }
        }

        internal static string IISRESET {
            get {
                return ResourceManager.GetString("IISRESET", resourceCulture);
            }
        }

        internal static string INFO_HEADING {
            get {
                return ResourceManager.GetString("INFO_HEADING", resourceCulture);
            }
        }

        internal static string INFO_HELP {
            get {
                return ResourceManager.GetString("INFO_HELP", resourceCulture);
            }
        }

        internal static string INFO_INDEX {
            get {
                return ResourceManager.GetString("INFO_INDEX", resourceCulture);
            }
        }

        internal static string INFO_INFO {
            get {
                return ResourceManager.GetString("INFO_INFO", resourceCulture);
            }
        }

        internal static string INFO_NAME {
            get {
                return ResourceManager.GetString("INFO_NAME", resourceCulture);
            }
        }

        internal static string INFO_TITLE {
            get {
                return ResourceManager.GetString("INFO_TITLE", resourceCulture);
            }
        }

        internal static string INFO_VALUE {
            get {
                return ResourceManager.GetString("INFO_VALUE", resourceCulture);
            }
        }

        internal static string INSTALLER_CRASH_ERROR {
            get {
                return ResourceManager.GetString("INSTALLER_CRASH_ERROR", resourceCulture);
            }
        }

        internal static string INVALIDDBVERSIONDETECTED {
            get {
                return ResourceManager.GetString("INVALIDDBVERSIONDETECTED", resourceCulture);
            }
        }

        internal static string LARGESEARCH {
            get {
                return ResourceManager.GetString("LARGESEARCH", resourceCulture);
            }
        }

        internal static string LIC_EVALURL {
            get {
                return ResourceManager.GetString("LIC_EVALURL", resourceCulture);
            }
        }

        internal static string LIC_EXPIRE {
            get {
                return ResourceManager.GetString("LIC_EXPIRE", resourceCulture);
            }
        }

        internal static string LIC_EXPIREDATE {
            get {
                return ResourceManager.GetString("LIC_EXPIREDATE", resourceCulture);
            }
        }

        internal static string LIC_EXPIRES {
            get {
                return ResourceManager.GetString("LIC_EXPIRES", resourceCulture);
            }
        }

        internal static string LIC_HEADING {
            get {
                return ResourceManager.GetString("LIC_HEADING", resourceCulture);
            }
        }

        internal static string LIC_HELP {
            get {
                return ResourceManager.GetString("LIC_HELP", resourceCulture);
            }
        }

        internal static string LIC_INDEX {
            get {
                return ResourceManager.GetString("LIC_INDEX", resourceCulture);
            }
        }

        internal static string LIC_INFO {
            get {
                return ResourceManager.GetString("LIC_INFO", resourceCulture);
            }
        }

        internal static string LIC_LICHEADING {
            get {
                return ResourceManager.GetString("LIC_LICHEADING", resourceCulture);
            }
        }

        internal static string LIC_LICKEY {
            get {
                return ResourceManager.GetString("LIC_LICKEY", resourceCulture);
            }
        }

        internal static string LIC_LICLABEL {
            get {
                return ResourceManager.GetString("LIC_LICLABEL", resourceCulture);
            }
        }

        internal static string LIC_MACHINEKEY {
            get {
                return ResourceManager.GetString("LIC_MACHINEKEY", resourceCulture);
            }
        }

        internal static string LIC_PASS {
            get {
                return ResourceManager.GetString("LIC_PASS", resourceCulture);
            }
        }

        internal static string LIC_PROCESSORS {
            get {
                return ResourceManager.GetString("LIC_PROCESSORS", resourceCulture);
            }
        }

        internal static string LIC_SERVER {
            get {
                return ResourceManager.GetString("LIC_SERVER", resourceCulture);
            }
        }

        internal static string LIC_SUBSCRIPTION_INVALID {
            get {
                return ResourceManager.GetString("LIC_SUBSCRIPTION_INVALID", resourceCulture);
            }
        }

        internal static string LIC_SUBSCRIPTION_INVALID_CAPTION {
            get {
                return ResourceManager.GetString("LIC_SUBSCRIPTION_INVALID_CAPTION", resourceCulture);
            }
        }

        internal static string LIC_TITLE {
            get {
                return ResourceManager.GetString("LIC_TITLE", resourceCulture);
            }
        }

        internal static string LIC_TYPE {
            get {
                return ResourceManager.GetString("LIC_TYPE", resourceCulture);
            }
        }

        internal static string LIC_URL {
            get {
                return ResourceManager.GetString("LIC_URL", resourceCulture);
            }
        }

        internal static string LIC_USER {
            get {
                return ResourceManager.GetString("LIC_USER", resourceCulture);
            }
        }

        internal static string LIC_USERKEY {
            get {
                return ResourceManager.GetString("LIC_USERKEY", resourceCulture);
            }
        }

        internal static string LIC_USERNAME {
            get {
                return ResourceManager.GetString("LIC_USERNAME", resourceCulture);
            }
        }

        internal static string LIC_USERS {
            get {
                return ResourceManager.GetString("LIC_USERS", resourceCulture);
            }
        }

        internal static string LIC_VALIDATEFAIL {
            get {
                return ResourceManager.GetString("LIC_VALIDATEFAIL", resourceCulture);
            }
        }

        internal static string LIC_WRONGTYPEE {
            get {
                return ResourceManager.GetString("LIC_WRONGTYPEE", resourceCulture);
            }
        }

        internal static string LOAD_ERROR {
            get {
                return ResourceManager.GetString("LOAD_ERROR", resourceCulture);
            }
        }

        internal static string MAILSERVER_CONNECTED {
            get {
                return ResourceManager.GetString("MAILSERVER_CONNECTED", resourceCulture);
            }
        }

        internal static string MAILSERVER_CONNECTED_AUTODISC {
            get {
                return ResourceManager.GetString("MAILSERVER_CONNECTED_AUTODISC", resourceCulture);
            }
        }

        internal static string MAILSERVER_ERROR {
            get {
                return ResourceManager.GetString("MAILSERVER_ERROR", resourceCulture);
            }
        }

        internal static string MAILSERVER_ERROR_FROM {
            get {
                return ResourceManager.GetString("MAILSERVER_ERROR_FROM", resourceCulture);
            }
        }

        internal static string MAILSERVER_ERROR_FROM_FORMAT {
            get {
                return ResourceManager.GetString("MAILSERVER_ERROR_FROM_FORMAT", resourceCulture);
            }
        }

        internal static string MAILSERVER_FINDERROR {
            get {
                return ResourceManager.GetString("MAILSERVER_FINDERROR", resourceCulture);
            }
        }

        internal static string MAILSERVER_FINDSUCCESS {
            get {
                return ResourceManager.GetString("MAILSERVER_FINDSUCCESS", resourceCulture);
            }
        }

        internal static string MAILSERVER_GET {
            get {
                return ResourceManager.GetString("MAILSERVER_GET", resourceCulture);
            }
        }

        internal static string MAILSERVER_HEADING {
            get {
                return ResourceManager.GetString("MAILSERVER_HEADING", resourceCulture);
            }
        }

        internal static string MAILSERVER_HELP {
            get {
                return ResourceManager.GetString("MAILSERVER_HELP", resourceCulture);
            }
        }

        internal static string MAILSERVER_INDEX {
            get {
                return ResourceManager.GetString("MAILSERVER_INDEX", resourceCulture);
            }
        }

        internal static string MAILSERVER_INFO {
            get {
                return ResourceManager.GetString("MAILSERVER_INFO", resourceCulture);
            }
        }

        internal static string MAILSERVER_INFO_HEADING {
            get {
                return ResourceManager.GetString("MAILSERVER_INFO_HEADING", resourceCulture);
            }
        }

        internal static string MAILSERVER_PORTERROR {
            get {
                return ResourceManager.GetString("MAILSERVER_PORTERROR", resourceCulture);
            }
        }

        internal static string MAILSERVER_TITLE {
            get {
                return ResourceManager.GetString("MAILSERVER_TITLE", resourceCulture);
            }
        }

        internal static string MAILSERVER_UNABLETOCONNECT {
            get {
                return ResourceManager.GetString("MAILSERVER_UNABLETOCONNECT", resourceCulture);
            }
        }

        internal static string MAINT_CONFIGURE {
            get {
                return ResourceManager.GetString("MAINT_CONFIGURE", resourceCulture);
            }
        }

        internal static string MAINT_CONFIGURE_HELP {
            get {
                return ResourceManager.GetString("MAINT_CONFIGURE_HELP", resourceCulture);
            }
        }

        internal static string MAINT_CONFIGURE_INDEX {
            get {
                return ResourceManager.GetString("MAINT_CONFIGURE_INDEX", resourceCulture);
            }
        }

        internal static string MAINT_HEADING {
            get {
                return ResourceManager.GetString("MAINT_HEADING", resourceCulture);
            }
        }

        internal static string MAINT_HELP {
            get {
                return ResourceManager.GetString("MAINT_HELP", resourceCulture);
            }
        }

        internal static string MAINT_INDEX {
            get {
                return ResourceManager.GetString("MAINT_INDEX", resourceCulture);
            }
        }

        internal static string MAINT_INFO {
            get {
                return ResourceManager.GetString("MAINT_INFO", resourceCulture);
            }
        }

        internal static string MAINT_INFO_CONFIGURE {
            get {
                return ResourceManager.GetString("MAINT_INFO_CONFIGURE", resourceCulture);
            }
        }

        internal static string MAINT_INFO_LOCAL {
            get {
                return ResourceManager.GetString("MAINT_INFO_LOCAL", resourceCulture);
            }
        }

        internal static string MAINT_INFO_LOCALMODIFY {
            get {
                return ResourceManager.GetString("MAINT_INFO_LOCALMODIFY", resourceCulture);
            }
        }

        internal static string MAINT_INFO_MODIFY {
            get {
                return ResourceManager.GetString("MAINT_INFO_MODIFY", resourceCulture);
            }
        }

        internal static string MAINT_INFO_REMOVE {
            get {
                return ResourceManager.GetString("MAINT_INFO_REMOVE", resourceCulture);
            }
        }

        internal static string MAINT_INFO_REPAIR {
            get {
                return ResourceManager.GetString("MAINT_INFO_REPAIR", resourceCulture);
            }
        }

        internal static string MAINT_INFO_UPDATE {
            get {
                return ResourceManager.GetString("MAINT_INFO_UPDATE", resourceCulture);
            }
        }

        internal static string MAINT_MODIFY {
            get {
                return ResourceManager.GetString("MAINT_MODIFY", resourceCulture);
            }
        }

        internal static string MAINT_MODIFY_HELP {
            get {
                return ResourceManager.GetString("MAINT_MODIFY_HELP", resourceCulture);
            }
        }

        internal static string MAINT_MODIFY_INDEX {
            get {
                return ResourceManager.GetString("MAINT_MODIFY_INDEX", resourceCulture);
            }
        }

        internal static string MAINT_REMOVE {
            get {
                return ResourceManager.GetString("MAINT_REMOVE", resourceCulture);
            }
        }

        internal static string MAINT_REMOVE_CURRENT {
            get {
                return ResourceManager.GetString("MAINT_REMOVE_CURRENT", resourceCulture);
            }
        }

        internal static string MAINT_REMOVE_HELP {
            get {
                return ResourceManager.GetString("MAINT_REMOVE_HELP", resourceCulture);
            }
        }

        internal static string MAINT_REMOVE_INDEX {
            get {
                return ResourceManager.GetString("MAINT_REMOVE_INDEX", resourceCulture);
            }
        }

        internal static string MAINT_REPAIR {
            get {
                return ResourceManager.GetString("MAINT_REPAIR", resourceCulture);
            }
        }

        internal static string MAINT_REPAIR_HELP {
            get {
                return ResourceManager.GetString("MAINT_REPAIR_HELP", resourceCulture);
            }
        }

        internal static string MAINT_REPAIR_INDEX {
            get {
                return ResourceManager.GetString("MAINT_REPAIR_INDEX", resourceCulture);
            }
        }

        internal static string MAINT_SERVICE_QUESTION {
            get {
                return ResourceManager.GetString("MAINT_SERVICE_QUESTION", resourceCulture);
            }
        }

        internal static string MAINT_TITLE {
            get {
                return ResourceManager.GetString("MAINT_TITLE", resourceCulture);
            }
        }

        internal static string MAINT_UPDATE {
            get {
                return ResourceManager.GetString("MAINT_UPDATE", resourceCulture);
            }
        }

        internal static string MAINT_UPDATE_HELP {
            get {
                return ResourceManager.GetString("MAINT_UPDATE_HELP", resourceCulture);
            }
        }

        internal static string MAINT_UPDATE_INDEX {
            get {
                return ResourceManager.GetString("MAINT_UPDATE_INDEX", resourceCulture);
            }
        }

        internal static string MSGBOX_FAILURE {
            get {
                return ResourceManager.GetString("MSGBOX_FAILURE", resourceCulture);
            }
        }

        internal static string MSGBOX_INFO {
            get {
                return ResourceManager.GetString("MSGBOX_INFO", resourceCulture);
            }
        }

        internal static string MSGBOX_QUESTION {
            get {
                return ResourceManager.GetString("MSGBOX_QUESTION", resourceCulture);
            }
        }

        internal static string MSGBOX_SUCCESS {
            get {
                return ResourceManager.GetString("MSGBOX_SUCCESS", resourceCulture);
            }
        }

        internal static string MSGBOX_WARNING {
            get {
                return ResourceManager.GetString("MSGBOX_WARNING", resourceCulture);
            }
        }

        internal static string NO_SP_Components {
            get {
                return ResourceManager.GetString("NO_SP_Components", resourceCulture);
            }
        }

        internal static string OBSOLETE_COMPONENT {
            get {
                return ResourceManager.GetString("OBSOLETE_COMPONENT", resourceCulture);
            }
        }

        internal static string ONE_OF_CONFIG_NOT_INSTALLED {
            get {
                return ResourceManager.GetString("ONE_OF_CONFIG_NOT_INSTALLED", resourceCulture);
            }
        }

        internal static string OOF_HEADING {
            get {
                return ResourceManager.GetString("OOF_HEADING", resourceCulture);
            }
        }

        internal static string OOF_HELP {
            get {
                return ResourceManager.GetString("OOF_HELP", resourceCulture);
            }
        }

        internal static string OOF_INDEX {
            get {
                return ResourceManager.GetString("OOF_INDEX", resourceCulture);
            }
        }

        internal static string OOF_INFO {
            get {
                return ResourceManager.GetString("OOF_INFO", resourceCulture);
            }
        }

        internal static string OOF_MAILMESSAGE {
            get {
                return ResourceManager.GetString("OOF_MAILMESSAGE", resourceCulture);
            }
        }

        internal static string OOF_MAILSERVERDOMAIN {
            get {
                return ResourceManager.GetString("OOF_MAILSERVERDOMAIN", resourceCulture);
            }
        }

        internal static string OOF_SYNCMESSAGE {
            get {
                return ResourceManager.GetString("OOF_SYNCMESSAGE", resourceCulture);
            }
        }

        internal static string OOF_SYNCNAME {
            get {
                return ResourceManager.GetString("OOF_SYNCNAME", resourceCulture);
            }
        }

        internal static string OOF_SYSMESSAGE {
            get {
                return ResourceManager.GetString("OOF_SYSMESSAGE", resourceCulture);
            }
        }

        internal static string OOF_SYSTEMMAILBOX {
            get {
                return ResourceManager.GetString("OOF_SYSTEMMAILBOX", resourceCulture);
            }
        }

        internal static string OOF_TITLE {
            get {
                return ResourceManager.GetString("OOF_TITLE", resourceCulture);
            }
        }

        internal static string PORTAL_ERROR {
            get {
                return ResourceManager.GetString("PORTAL_ERROR", resourceCulture);
            }
        }

        internal static string PORTAL_ERROR_HEADING {
            get {
                return ResourceManager.GetString("PORTAL_ERROR_HEADING", resourceCulture);
            }
        }

        internal static string PORTAL_ERROR_NOCOLLECTION {
            get {
                return ResourceManager.GetString("PORTAL_ERROR_NOCOLLECTION", resourceCulture);
            }
        }

        internal static string PORTAL_ERROR_NOCOLLECTION_FOUND {
            get {
                return ResourceManager.GetString("PORTAL_ERROR_NOCOLLECTION_FOUND", resourceCulture);
            }
        }

        internal static string PORTAL_EXISTS {
            get {
                return ResourceManager.GetString("PORTAL_EXISTS", resourceCulture);
            }
        }

        internal static string PORTAL_EXISTS_YESNO {
            get {
                return ResourceManager.GetString("PORTAL_EXISTS_YESNO", resourceCulture);
            }
        }

        internal static string PORTAL_HEADING {
            get {
                return ResourceManager.GetString("PORTAL_HEADING", resourceCulture);
            }
        }

        internal static string PORTAL_INFO1 {
            get {
                return ResourceManager.GetString("PORTAL_INFO1", resourceCulture);
            }
        }

        internal static string PORTAL_INFO2 {
            get {
                return ResourceManager.GetString("PORTAL_INFO2", resourceCulture);
            }
        }

        internal static string PORTAL_INFO3 {
            get {
                return ResourceManager.GetString("PORTAL_INFO3", resourceCulture);
            }
        }

        internal static string PORTAL_NOT_ADMIN {
            get {
                return ResourceManager.GetString("PORTAL_NOT_ADMIN", resourceCulture);
            }
        }

        internal static string PORTAL_NOT_DOMAINUSER {
            get {
                return ResourceManager.GetString("PORTAL_NOT_DOMAINUSER", resourceCulture);
            }
        }

        internal static string PORTAL_NOT_EXISTS {
            get {
                return ResourceManager.GetString("PORTAL_NOT_EXISTS", resourceCulture);
            }
        }

        internal static string PORTAL_NOT_SHAREPOINTADMIN {
            get {
                return ResourceManager.GetString("PORTAL_NOT_SHAREPOINTADMIN", resourceCulture);
            }
        }

        internal static string PROCDESIGNER_HELP {
            get {
                return ResourceManager.GetString("PROCDESIGNER_HELP", resourceCulture);
            }
        }

        internal static string PROCDESIGNER_INDEX {
            get {
                return ResourceManager.GetString("PROCDESIGNER_INDEX", resourceCulture);
            }
        }

        internal static string PROCESSPORTAL_HEADING {
            get {
                return ResourceManager.GetString("PROCESSPORTAL_HEADING", resourceCulture);
            }
        }

        internal static string PROCESSPORTAL_NAME {
            get {
                return ResourceManager.GetString("PROCESSPORTAL_NAME", resourceCulture);
            }
        }

        internal static string PROCESSPORTAL_SUBHEADING {
            get {
                return ResourceManager.GetString("PROCESSPORTAL_SUBHEADING", resourceCulture);
            }
        }

        internal static string PROCESSPORTAL_SUBSITES {
            get {
                return ResourceManager.GetString("PROCESSPORTAL_SUBSITES", resourceCulture);
            }
        }

        internal static string PROGRESS_COL_NAME {
            get {
                return ResourceManager.GetString("PROGRESS_COL_NAME", resourceCulture);
            }
        }

        internal static string PROGRESS_COL_STATUS {
            get {
                return ResourceManager.GetString("PROGRESS_COL_STATUS", resourceCulture);
            }
        }

        internal static string PROGRESS_COMPONENT {
            get {
                return ResourceManager.GetString("PROGRESS_COMPONENT", resourceCulture);
            }
        }

        internal static string PROGRESS_COMPONENT_PROGRESS {
            get {
                return ResourceManager.GetString("PROGRESS_COMPONENT_PROGRESS", resourceCulture);
            }
        }

        internal static string PROGRESS_CONFIG_COMPLETED_ERRORS {
            get {
                return ResourceManager.GetString("PROGRESS_CONFIG_COMPLETED_ERRORS", resourceCulture);
            }
        }

        internal static string PROGRESS_CONFIG_COMPLETED_SUCCESSFULLY {
            get {
                return ResourceManager.GetString("PROGRESS_CONFIG_COMPLETED_SUCCESSFULLY", resourceCulture);
            }
        }

        internal static string PROGRESS_CONFIG_HELP {
            get {
                return ResourceManager.GetString("PROGRESS_CONFIG_HELP", resourceCulture);
            }
        }

        internal static string PROGRESS_CONFIG_INDEX {
            get {
                return ResourceManager.GetString("PROGRESS_CONFIG_INDEX", resourceCulture);
            }
        }

        internal static string PROGRESS_CONFIG_MSG {
            get {
                return ResourceManager.GetString("PROGRESS_CONFIG_MSG", resourceCulture);
            }
        }

        internal static string PROGRESS_CONFIG_SUCCESS {
            get {
                return ResourceManager.GetString("PROGRESS_CONFIG_SUCCESS", resourceCulture);
            }
        }

        internal static string PROGRESS_CONFIGURING {
            get {
                return ResourceManager.GetString("PROGRESS_CONFIGURING", resourceCulture);
            }
        }

        internal static string PROGRESS_CONTINUE {
            get {
                return ResourceManager.GetString("PROGRESS_CONTINUE", resourceCulture);
            }
        }

        internal static string PROGRESS_FAIL {
            get {
                return ResourceManager.GetString("PROGRESS_FAIL", resourceCulture);
            }
        }

        internal static string PROGRESS_FINALIZE {
            get {
                return ResourceManager.GetString("PROGRESS_FINALIZE", resourceCulture);
            }
        }

        internal static string PROGRESS_FINISH {
            get {
                return ResourceManager.GetString("PROGRESS_FINISH", resourceCulture);
            }
        }

        internal static string PROGRESS_HEADING {
            get {
                return ResourceManager.GetString("PROGRESS_HEADING", resourceCulture);
            }
        }

        internal static string PROGRESS_HELP {
            get {
                return ResourceManager.GetString("PROGRESS_HELP", resourceCulture);
            }
        }

        internal static string PROGRESS_HELP_FINISH {
            get {
                return ResourceManager.GetString("PROGRESS_HELP_FINISH", resourceCulture);
            }
        }

        internal static string PROGRESS_INCOMPLETE {
            get {
                return ResourceManager.GetString("PROGRESS_INCOMPLETE", resourceCulture);
            }
        }

        internal static string PROGRESS_INDEX {
            get {
                return ResourceManager.GetString("PROGRESS_INDEX", resourceCulture);
            }
        }

        internal static string PROGRESS_INDEX_FINISH {
            get {
                return ResourceManager.GetString("PROGRESS_INDEX_FINISH", resourceCulture);
            }
        }

        internal static string PROGRESS_INFO {
            get {
                return ResourceManager.GetString("PROGRESS_INFO", resourceCulture);
            }
        }

        internal static string PROGRESS_INFO_INSTALLING {
            get {
                return ResourceManager.GetString("PROGRESS_INFO_INSTALLING", resourceCulture);
            }
        }

        internal static string PROGRESS_INFO_MODIFING {
            get {
                return ResourceManager.GetString("PROGRESS_INFO_MODIFING", resourceCulture);
            }
        }

        internal static string PROGRESS_INFO_REMOVE {
            get {
                return ResourceManager.GetString("PROGRESS_INFO_REMOVE", resourceCulture);
            }
        }

        internal static string PROGRESS_INFO_REMOVING {
            get {
                return ResourceManager.GetString("PROGRESS_INFO_REMOVING", resourceCulture);
            }
        }

        internal static string PROGRESS_INSTALL_ERROR_INFO {
            get {
                return ResourceManager.GetString("PROGRESS_INSTALL_ERROR_INFO", resourceCulture);
            }
        }

        internal static string PROGRESS_INSTALL_ERROR_WARNING {
            get {
                return ResourceManager.GetString("PROGRESS_INSTALL_ERROR_WARNING", resourceCulture);
            }
        }

        internal static string PROGRESS_INSTALL_FAILED {
            get {
                return ResourceManager.GetString("PROGRESS_INSTALL_FAILED", resourceCulture);
            }
        }

        internal static string PROGRESS_INSTALLING {
            get {
                return ResourceManager.GetString("PROGRESS_INSTALLING", resourceCulture);
            }
        }

        internal static string PROGRESS_MODIFING {
            get {
                return ResourceManager.GetString("PROGRESS_MODIFING", resourceCulture);
            }
        }

        internal static string PROGRESS_MODIFY_HELP {
            get {
                return ResourceManager.GetString("PROGRESS_MODIFY_HELP", resourceCulture);
            }
        }

        internal static string PROGRESS_MODIFY_HELP_FINISH {
            get {
                return ResourceManager.GetString("PROGRESS_MODIFY_HELP_FINISH", resourceCulture);
            }
        }

        internal static string PROGRESS_MODIFY_INDEX {
            get {
                return ResourceManager.GetString("PROGRESS_MODIFY_INDEX", resourceCulture);
            }
        }

        internal static string PROGRESS_MODIFY_INDEX_FINISH {
            get {
                return ResourceManager.GetString("PROGRESS_MODIFY_INDEX_FINISH", resourceCulture);
            }
        }

        internal static string PROGRESS_PROGRESS {
            get {
                return ResourceManager.GetString("PROGRESS_PROGRESS", resourceCulture);
            }
        }

        internal static string PROGRESS_READY {
            get {
                return ResourceManager.GetString("PROGRESS_READY", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_COMPLETED_ERRORS {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_COMPLETED_ERRORS", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_COMPLETED_SUCCESSFULLY {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_COMPLETED_SUCCESSFULLY", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_CONFIG {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_CONFIG", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_CONFIG_DESC {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_CONFIG_DESC", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_FAILED {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_FAILED", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_HELP {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_HELP", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_HELP_FINISH {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_HELP_FINISH", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_INDEX {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_INDEX", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_INDEX_FINISH {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_INDEX_FINISH", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_LEGACY {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_LEGACY", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_START {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_START", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_WARN {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_WARN", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVE_WARN_TITLE {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVE_WARN_TITLE", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVED {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVED", resourceCulture);
            }
        }

        internal static string PROGRESS_REMOVING {
            get {
                return ResourceManager.GetString("PROGRESS_REMOVING", resourceCulture);
            }
        }

        internal static string PROGRESS_REPAIR {
            get {
                return ResourceManager.GetString("PROGRESS_REPAIR", resourceCulture);
            }
        }

        internal static string PROGRESS_REPAIR_HELP {
            get {
                return ResourceManager.GetString("PROGRESS_REPAIR_HELP", resourceCulture);
            }
        }

        internal static string PROGRESS_REPAIR_INDEX {
            get {
                return ResourceManager.GetString("PROGRESS_REPAIR_INDEX", resourceCulture);
            }
        }

        internal static string PROGRESS_REPAIRING {
            get {
                return ResourceManager.GetString("PROGRESS_REPAIRING", resourceCulture);
            }
        }

        internal static string PROGRESS_SETUP_COMPLETED_ERRORS {
            get {
                return ResourceManager.GetString("PROGRESS_SETUP_COMPLETED_ERRORS", resourceCulture);
            }
        }

        internal static string PROGRESS_SETUP_COMPLETED_SUCCESSFULLY {
            get {
                return ResourceManager.GetString("PROGRESS_SETUP_COMPLETED_SUCCESSFULLY", resourceCulture);
            }
        }

        internal static string PROGRESS_SETUP_COMPLETED_WARNING {
            get {
                return ResourceManager.GetString("PROGRESS_SETUP_COMPLETED_WARNING", resourceCulture);
            }
        }

        internal static string PROGRESS_STATUS {
            get {
                return ResourceManager.GetString("PROGRESS_STATUS", resourceCulture);
            }
        }

        internal static string PROGRESS_THANKS {
            get {
                return ResourceManager.GetString("PROGRESS_THANKS", resourceCulture);
            }
        }

        internal static string PROGRESS_TITLE {
            get {
                return ResourceManager.GetString("PROGRESS_TITLE", resourceCulture);
            }
        }

        internal static string PROGRESS_TOTAL_PROGRESS {
            get {
                return ResourceManager.GetString("PROGRESS_TOTAL_PROGRESS", resourceCulture);
            }
        }

        internal static string PROGRESS_UPDATE {
            get {
                return ResourceManager.GetString("PROGRESS_UPDATE", resourceCulture);
            }
        }

        internal static string PROGRESS_UPGRADE {
            get {
                return ResourceManager.GetString("PROGRESS_UPGRADE", resourceCulture);
            }
        }

        internal static string PROGRESS_WAITING_TO_CONFIGURE {
            get {
                return ResourceManager.GetString("PROGRESS_WAITING_TO_CONFIGURE", resourceCulture);
            }
        }

        internal static string PROGRESS_WAITING_TO_INSTALL {
            get {
                return ResourceManager.GetString("PROGRESS_WAITING_TO_INSTALL", resourceCulture);
            }
        }

        internal static string PROGRESS_WAITING_TO_REMOVE {
            get {
                return ResourceManager.GetString("PROGRESS_WAITING_TO_REMOVE", resourceCulture);
            }
        }

        internal static string PROGRESS_WAITING_TO_REPAIR {
            get {
                return ResourceManager.GetString("PROGRESS_WAITING_TO_REPAIR", resourceCulture);
            }
        }

        internal static string PROGRESS_WAITING_TO_UPDATE {
            get {
                return ResourceManager.GetString("PROGRESS_WAITING_TO_UPDATE", resourceCulture);
            }
        }

        internal static string PROGRESS_WAITING_TO_UPGRADE {
            get {
                return ResourceManager.GetString("PROGRESS_WAITING_TO_UPGRADE", resourceCulture);
            }
        }

        internal static string PROGRESS_WARNING {
            get {
                return ResourceManager.GetString("PROGRESS_WARNING", resourceCulture);
            }
        }

        internal static string PTA_HEADER {
            get {
                return ResourceManager.GetString("PTA_HEADER", resourceCulture);
            }
        }

        internal static string PTA_HEADING {
            get {
                return ResourceManager.GetString("PTA_HEADING", resourceCulture);
            }
        }

        internal static string PTA_HELP {
            get {
                return ResourceManager.GetString("PTA_HELP", resourceCulture);
            }
        }

        internal static string PTA_INDEX {
            get {
                return ResourceManager.GetString("PTA_INDEX", resourceCulture);
            }
        }

        internal static string PTA_INFO {
            get {
                return ResourceManager.GetString("PTA_INFO", resourceCulture);
            }
        }

        internal static string PTA_KER {
            get {
                return ResourceManager.GetString("PTA_KER", resourceCulture);
            }
        }

        internal static string PTA_OTH {
            get {
                return ResourceManager.GetString("PTA_OTH", resourceCulture);
            }
        }

        internal static string PTA_WIN {
            get {
                return ResourceManager.GetString("PTA_WIN", resourceCulture);
            }
        }

        internal static string RC_NOTIFICATION {
            get {
                return ResourceManager.GetString("RC_NOTIFICATION", resourceCulture);
            }
        }

        internal static string REPORTSITE_ERROR {
            get {
                return ResourceManager.GetString("REPORTSITE_ERROR", resourceCulture);
            }
        }

        internal static string REPORTSITE_HEADING {
            get {
                return ResourceManager.GetString("REPORTSITE_HEADING", resourceCulture);
            }
        }

        internal static string REPORTSITE_HEADING_OPTIONAL {
            get {
                return ResourceManager.GetString("REPORTSITE_HEADING_OPTIONAL", resourceCulture);
            }
        }

        internal static string REPORTSITE_HELP {
            get {
                return ResourceManager.GetString("REPORTSITE_HELP", resourceCulture);
            }
        }

        internal static string REPORTSITE_INDEX {
            get {
                return ResourceManager.GetString("REPORTSITE_INDEX", resourceCulture);
            }
        }

        internal static string REPORTSITE_INFO {
            get {
                return ResourceManager.GetString("REPORTSITE_INFO", resourceCulture);
            }
        }

        internal static string REPORTSITE_INFO_OPTIONAL {
            get {
                return ResourceManager.GetString("REPORTSITE_INFO_OPTIONAL", resourceCulture);
            }
        }

        internal static string REPORTSITE_INFOHEADING {
            get {
                return ResourceManager.GetString("REPORTSITE_INFOHEADING", resourceCulture);
            }
        }

        internal static string REPORTSITE_INSTANCE_NAME {
            get {
                return ResourceManager.GetString("REPORTSITE_INSTANCE_NAME", resourceCulture);
            }
        }

        internal static string REPORTSITE_INTEGRATION {
            get {
                return ResourceManager.GetString("REPORTSITE_INTEGRATION", resourceCulture);
            }
        }

        internal static string REPORTSITE_INVALID_INTEGRATION {
            get {
                return ResourceManager.GetString("REPORTSITE_INVALID_INTEGRATION", resourceCulture);
            }
        }

        internal static string REPORTSITE_INVALIDURL {
            get {
                return ResourceManager.GetString("REPORTSITE_INVALIDURL", resourceCulture);
            }
        }

        internal static string REPORTSITE_LOCAL {
            get {
                return ResourceManager.GetString("REPORTSITE_LOCAL", resourceCulture);
            }
        }

        internal static string REPORTSITE_MASK {
            get {
                return ResourceManager.GetString("REPORTSITE_MASK", resourceCulture);
            }
        }

        internal static string REPORTSITE_NOT_CONFIGURED {
            get {
                return ResourceManager.GetString("REPORTSITE_NOT_CONFIGURED", resourceCulture);
            }
        }

        internal static string REPORTSITE_NOTRUNNING {
            get {
                return ResourceManager.GetString("REPORTSITE_NOTRUNNING", resourceCulture);
            }
        }

        internal static string REPORTSITE_NOTRUNNING2 {
            get {
                return ResourceManager.GetString("REPORTSITE_NOTRUNNING2", resourceCulture);
            }
        }

        internal static string REPORTSITE_REMOTE {
            get {
                return ResourceManager.GetString("REPORTSITE_REMOTE", resourceCulture);
            }
        }

        internal static string REPORTSITE_SITE_CONFIG_ERR {
            get {
                return ResourceManager.GetString("REPORTSITE_SITE_CONFIG_ERR", resourceCulture);
            }
        }

        internal static string REPORTSITE_SITENAME_ERR {
            get {
                return ResourceManager.GetString("REPORTSITE_SITENAME_ERR", resourceCulture);
            }
        }

        internal static string REPORTSITE_SP_INTEGRATED_ERR {
            get {
                return ResourceManager.GetString("REPORTSITE_SP_INTEGRATED_ERR", resourceCulture);
            }
        }

        internal static string REPORTSITE_SPN_CHECKBOX {
            get {
                return ResourceManager.GetString("REPORTSITE_SPN_CHECKBOX", resourceCulture);
            }
        }

        internal static string REPORTSITE_SPN_WARN {
            get {
                return ResourceManager.GetString("REPORTSITE_SPN_WARN", resourceCulture);
            }
        }

        internal static string REPORTSITE_START_SVC {
            get {
                return ResourceManager.GetString("REPORTSITE_START_SVC", resourceCulture);
            }
        }

        internal static string REPORTSITE_START_SVC_ERR {
            get {
                return ResourceManager.GetString("REPORTSITE_START_SVC_ERR", resourceCulture);
            }
        }

        internal static string REPORTSITE_SUBHEADING {
            get {
                return ResourceManager.GetString("REPORTSITE_SUBHEADING", resourceCulture);
            }
        }

        internal static string REPORTSITE_SVC_NOT_RUN {
            get {
                return ResourceManager.GetString("REPORTSITE_SVC_NOT_RUN", resourceCulture);
            }
        }

        internal static string REPORTSITE_TEST_CONN {
            get {
                return ResourceManager.GetString("REPORTSITE_TEST_CONN", resourceCulture);
            }
        }

        internal static string REPORTSITE_TESTFAIL {
            get {
                return ResourceManager.GetString("REPORTSITE_TESTFAIL", resourceCulture);
            }
        }

        internal static string REPORTSITE_TESTFAILINFO {
            get {
                return ResourceManager.GetString("REPORTSITE_TESTFAILINFO", resourceCulture);
            }
        }

        internal static string REPORTSITE_TESTPASS {
            get {
                return ResourceManager.GetString("REPORTSITE_TESTPASS", resourceCulture);
            }
        }

        internal static string REPORTSITE_TITLE {
            get {
                return ResourceManager.GetString("REPORTSITE_TITLE", resourceCulture);
            }
        }

        internal static string REPORTSITE_URL {
            get {
                return ResourceManager.GetString("REPORTSITE_URL", resourceCulture);
            }
        }

        internal static string REPORTSITE_URL_REMOTE {
            get {
                return ResourceManager.GetString("REPORTSITE_URL_REMOTE", resourceCulture);
            }
        }

        internal static string REPORTSITE_USER_ERR {
            get {
                return ResourceManager.GetString("REPORTSITE_USER_ERR", resourceCulture);
            }
        }

        internal static string REPORTSITE_VALIDATION_OFF {
            get {
                return ResourceManager.GetString("REPORTSITE_VALIDATION_OFF", resourceCulture);
            }
        }

        internal static string REPORTSITE_VDIR {
            get {
                return ResourceManager.GetString("REPORTSITE_VDIR", resourceCulture);
            }
        }

        internal static string REPORTSITE_VDIR_ERR {
            get {
                return ResourceManager.GetString("REPORTSITE_VDIR_ERR", resourceCulture);
            }
        }

        internal static string REPORTSITE_VDIR_REMOTE {
            get {
                return ResourceManager.GetString("REPORTSITE_VDIR_REMOTE", resourceCulture);
            }
        }

        internal static string REPORTSITE_WEBNOTRUNNING {
            get {
                return ResourceManager.GetString("REPORTSITE_WEBNOTRUNNING", resourceCulture);
            }
        }

        internal static string RUN_CONFIG {
            get {
                return ResourceManager.GetString("RUN_CONFIG", resourceCulture);
            }
        }

        internal static string RUNTIME_PROMPT {
            get {
                return ResourceManager.GetString("RUNTIME_PROMPT", resourceCulture);
            }
        }

        internal static string RUNTIME_PROMPT_HEADING {
            get {
                return ResourceManager.GetString("RUNTIME_PROMPT_HEADING", resourceCulture);
            }
        }

        internal static string RUNTIME_REDIST {
            get {
                return ResourceManager.GetString("RUNTIME_REDIST", resourceCulture);
            }
        }

        internal static string SC_MSG_DEPENDANCY {
            get {
                return ResourceManager.GetString("SC_MSG_DEPENDANCY", resourceCulture);
            }
        }

        internal static string SC_MSG_HEADING {
            get {
                return ResourceManager.GetString("SC_MSG_HEADING", resourceCulture);
            }
        }

        internal static string SC_MSG_HELP {
            get {
                return ResourceManager.GetString("SC_MSG_HELP", resourceCulture);
            }
        }

        internal static string SC_MSG_INDEX {
            get {
                return ResourceManager.GetString("SC_MSG_INDEX", resourceCulture);
            }
        }

        internal static string SC_MSG_INFO {
            get {
                return ResourceManager.GetString("SC_MSG_INFO", resourceCulture);
            }
        }

        internal static string SC_MSG_INSTALLED {
            get {
                return ResourceManager.GetString("SC_MSG_INSTALLED", resourceCulture);
            }
        }

        internal static string SC_MSG_LABEL {
            get {
                return ResourceManager.GetString("SC_MSG_LABEL", resourceCulture);
            }
        }

        internal static string SC_MSG_NOTINSTALLED {
            get {
                return ResourceManager.GetString("SC_MSG_NOTINSTALLED", resourceCulture);
            }
        }

        internal static string SC_MSG_REQUIREMENTS {
            get {
                return ResourceManager.GetString("SC_MSG_REQUIREMENTS", resourceCulture);
            }
        }

        internal static string SC_MSG_STATE {
            get {
                return ResourceManager.GetString("SC_MSG_STATE", resourceCulture);
            }
        }

        internal static string SC_MSG_STATUS_INSTALLED {
            get {
                return ResourceManager.GetString("SC_MSG_STATUS_INSTALLED", resourceCulture);
            }
        }

        internal static string SC_MSG_STATUS_NOTINSTALLED {
            get {
                return ResourceManager.GetString("SC_MSG_STATUS_NOTINSTALLED", resourceCulture);
            }
        }

        internal static string SC_MSG_TITLE {
            get {
                return ResourceManager.GetString("SC_MSG_TITLE", resourceCulture);
            }
        }

        internal static string SECURITY_ADMIN_ERROR {
            get {
                return ResourceManager.GetString("SECURITY_ADMIN_ERROR", resourceCulture);
            }
        }

        internal static string SELF_SIGNED_CERT {
            get {
                return ResourceManager.GetString("SELF_SIGNED_CERT", resourceCulture);
            }
        }

        internal static string SERVER_SERVICE_ACCOUNT_CHANGED_HEADING {
            get {
                return ResourceManager.GetString("SERVER_SERVICE_ACCOUNT_CHANGED_HEADING", resourceCulture);
            }
        }

        internal static string SERVER_SERVICE_ACCOUNT_CHANGED_WARNING {
            get {
                return ResourceManager.GetString("SERVER_SERVICE_ACCOUNT_CHANGED_WARNING", resourceCulture);
            }
        }

        internal static string SERVICE_ACCOUNT_CRED {
            get {
                return ResourceManager.GetString("SERVICE_ACCOUNT_CRED", resourceCulture);
            }
        }

        internal static string SHARE_NOT_ADMIN {
            get {
                return ResourceManager.GetString("SHARE_NOT_ADMIN", resourceCulture);
            }
        }

        internal static string SHARE_SPN {
            get {
                return ResourceManager.GetString("SHARE_SPN", resourceCulture);
            }
        }

        internal static string SHAREPOINT_ACTIVATE {
            get {
                return ResourceManager.GetString("SHAREPOINT_ACTIVATE", resourceCulture);
            }
        }

        internal static string SHAREPOINT_ASSIGN {
            get {
                return ResourceManager.GetString("SHAREPOINT_ASSIGN", resourceCulture);
            }
        }

        internal static string SHAREPOINT_BROWSE {
            get {
                return ResourceManager.GetString("SHAREPOINT_BROWSE", resourceCulture);
            }
        }

        internal static string SHAREPOINT_CFG_WZRD_INFO {
            get {
                return ResourceManager.GetString("SHAREPOINT_CFG_WZRD_INFO", resourceCulture);
            }
        }

        internal static string SHAREPOINT_CREDENTIAL_SET_FAIL {
            get {
                return ResourceManager.GetString("SHAREPOINT_CREDENTIAL_SET_FAIL", resourceCulture);
            }
        }

        internal static string SHAREPOINT_CREDENTIALS {
            get {
                return ResourceManager.GetString("SHAREPOINT_CREDENTIALS", resourceCulture);
            }
        }

        internal static string SHAREPOINT_HAS_USERADMCONTENTDBACCESS {
            get {
                return ResourceManager.GetString("SHAREPOINT_HAS_USERADMCONTENTDBACCESS", resourceCulture);
            }
        }

        internal static string SHAREPOINT_HEADING {
            get {
                return ResourceManager.GetString("SHAREPOINT_HEADING", resourceCulture);
            }
        }

        internal static string SHAREPOINT_HELP {
            get {
                return ResourceManager.GetString("SHAREPOINT_HELP", resourceCulture);
            }
        }

        internal static string SHAREPOINT_INDEX {
            get {
                return ResourceManager.GetString("SHAREPOINT_INDEX", resourceCulture);
            }
        }

        internal static string SHAREPOINT_INFO1 {
            get {
                return ResourceManager.GetString("SHAREPOINT_INFO1", resourceCulture);
            }
        }

        internal static string SHAREPOINT_INFO2 {
            get {
                return ResourceManager.GetString("SHAREPOINT_INFO2", resourceCulture);
            }
        }

        internal static string SHAREPOINT_INFO3 {
            get {
                return ResourceManager.GetString("SHAREPOINT_INFO3", resourceCulture);
            }
        }

        internal static string SHAREPOINT_INFO4 {
            get {
                return ResourceManager.GetString("SHAREPOINT_INFO4", resourceCulture);
            }
        }

        internal static string SHAREPOINT_LISTHEADING {
            get {
                return ResourceManager.GetString("SHAREPOINT_LISTHEADING", resourceCulture);
            }
        }

        internal static string SHAREPOINT_LOGIN_TITLE {
            get {
                return ResourceManager.GetString("SHAREPOINT_LOGIN_TITLE", resourceCulture);
            }
        }

        internal static string SHAREPOINT_MISSINGPERMISSIONS {
            get {
                return ResourceManager.GetString("SHAREPOINT_MISSINGPERMISSIONS", resourceCulture);
            }
        }

        internal static string SHAREPOINT_NO_USERADMCONTENTDBACCESS {
            get {
                return ResourceManager.GetString("SHAREPOINT_NO_USERADMCONTENTDBACCESS", resourceCulture);
            }
        }

        internal static string SHAREPOINT_NO_USERCFGDBACCESS {
            get {
                return ResourceManager.GetString("SHAREPOINT_NO_USERCFGDBACCESS", resourceCulture);
            }
        }

        internal static string SHAREPOINT_NO_USERSITECONTENTDBACCESS {
            get {
                return ResourceManager.GetString("SHAREPOINT_NO_USERSITECONTENTDBACCESS", resourceCulture);
            }
        }

        internal static string SHAREPOINT_NO_USERSITECONTENTDBACCESS1 {
            get {
                return ResourceManager.GetString("SHAREPOINT_NO_USERSITECONTENTDBACCESS1", resourceCulture);
            }
        }

        internal static string SHAREPOINT_NOT_SHAREPOINTADMIN {
            get {
                return ResourceManager.GetString("SHAREPOINT_NOT_SHAREPOINTADMIN", resourceCulture);
            }
        }

        internal static string SHAREPOINT_PERMISSIONSDETAIL {
            get {
                return ResourceManager.GetString("SHAREPOINT_PERMISSIONSDETAIL", resourceCulture);
            }
        }

        internal static string SHAREPOINT_SITE_URL {
            get {
                return ResourceManager.GetString("SHAREPOINT_SITE_URL", resourceCulture);
            }
        }

        internal static string SHAREPOINT_SPN_WARN {
            get {
                return ResourceManager.GetString("SHAREPOINT_SPN_WARN", resourceCulture);
            }
        }

        internal static string SHAREPOINT_SUBHEADING {
            get {
                return ResourceManager.GetString("SHAREPOINT_SUBHEADING", resourceCulture);
            }
        }

        internal static string SHAREPOINT_WARNING_NODBACCESS {
            get {
                return ResourceManager.GetString("SHAREPOINT_WARNING_NODBACCESS", resourceCulture);
            }
        }

        internal static string SHAREPOINT_WARNING_SOMEDBACCESS {
            get {
                return ResourceManager.GetString("SHAREPOINT_WARNING_SOMEDBACCESS", resourceCulture);
            }
        }

        internal static string SHARESITE_TESTFAIL {
            get {
                return ResourceManager.GetString("SHARESITE_TESTFAIL", resourceCulture);
            }
        }

        internal static string SHARESITE_TESTPASS {
            get {
                return ResourceManager.GetString("SHARESITE_TESTPASS", resourceCulture);
            }
        }

        internal static string SIGNIN_CANCEL {
            get {
                return ResourceManager.GetString("SIGNIN_CANCEL", resourceCulture);
            }
        }

        internal static string SIGNIN_HEAD {
            get {
                return ResourceManager.GetString("SIGNIN_HEAD", resourceCulture);
            }
        }

        internal static string SIGNIN_OK {
            get {
                return ResourceManager.GetString("SIGNIN_OK", resourceCulture);
            }
        }

        internal static string SIGNIN_PASS {
            get {
                return ResourceManager.GetString("SIGNIN_PASS", resourceCulture);
            }
        }

        internal static string SIGNIN_USER {
            get {
                return ResourceManager.GetString("SIGNIN_USER", resourceCulture);
            }
        }

        internal static string SITE_SPECIAL_ERROR {
            get {
                return ResourceManager.GetString("SITE_SPECIAL_ERROR", resourceCulture);
            }
        }

        internal static string SITEURLS_HEAD {
            get {
                return ResourceManager.GetString("SITEURLS_HEAD", resourceCulture);
            }
        }

        internal static string SITEURLS_INFO {
            get {
                return ResourceManager.GetString("SITEURLS_INFO", resourceCulture);
            }
        }

        internal static string SITEURLS_LABEL {
            get {
                return ResourceManager.GetString("SITEURLS_LABEL", resourceCulture);
            }
        }

        internal static string SITEURLS_OK {
            get {
                return ResourceManager.GetString("SITEURLS_OK", resourceCulture);
            }
        }

        internal static string SMART_ACT_VAL_NO_DNS {
            get {
                return ResourceManager.GetString("SMART_ACT_VAL_NO_DNS", resourceCulture);
            }
        }

        internal static string SMART_ACT_VAL_OTHER_SERV {
            get {
                return ResourceManager.GetString("SMART_ACT_VAL_OTHER_SERV", resourceCulture);
            }
        }

        internal static string SMART_ACT_VAL_SERVER_EMAIL_MATCH {
            get {
                return ResourceManager.GetString("SMART_ACT_VAL_SERVER_EMAIL_MATCH", resourceCulture);
            }
        }

        internal static string SMARTACT_CHECKBOX_ENABLE {
            get {
                return ResourceManager.GetString("SMARTACT_CHECKBOX_ENABLE", resourceCulture);
            }
        }

        internal static string SMARTACT_EMAIL {
            get {
                return ResourceManager.GetString("SMARTACT_EMAIL", resourceCulture);
            }
        }

        internal static string SMARTACT_EMAILPWDFAIL {
            get {
                return ResourceManager.GetString("SMARTACT_EMAILPWDFAIL", resourceCulture);
            }
        }

        internal static string SMARTACT_EXCHANGE {
            get {
                return ResourceManager.GetString("SMARTACT_EXCHANGE", resourceCulture);
            }
        }

        internal static string SMARTACT_EXCHANGE_CRED {
            get {
                return ResourceManager.GetString("SMARTACT_EXCHANGE_CRED", resourceCulture);
            }
        }

        internal static string SMARTACT_EXISTINGLABEL {
            get {
                return ResourceManager.GetString("SMARTACT_EXISTINGLABEL", resourceCulture);
            }
        }

        internal static string SMARTACT_HELP {
            get {
                return ResourceManager.GetString("SMARTACT_HELP", resourceCulture);
            }
        }

        internal static string SMARTACT_INDEX {
            get {
                return ResourceManager.GetString("SMARTACT_INDEX", resourceCulture);
            }
        }

        internal static string SMARTACT_INFO {
            get {
                return ResourceManager.GetString("SMARTACT_INFO", resourceCulture);
            }
        }

        internal static string SMARTACT_INVALIDEMAIL {
            get {
                return ResourceManager.GetString("SMARTACT_INVALIDEMAIL", resourceCulture);
            }
        }

        internal static string SMARTACT_INVALIDEXCHANGESERVER {
            get {
                return ResourceManager.GetString("SMARTACT_INVALIDEXCHANGESERVER", resourceCulture);
            }
        }

        internal static string SMARTACT_INVALIDEXCHANGESERVER_AUTH_FAIL {
            get {
                return ResourceManager.GetString("SMARTACT_INVALIDEXCHANGESERVER_AUTH_FAIL", resourceCulture);
            }
        }

        internal static string SMARTACT_INVALIDEXCHANGESERVER_AUTH_FAIL_END {
            get {
                return ResourceManager.GetString("SMARTACT_INVALIDEXCHANGESERVER_AUTH_FAIL_END", resourceCulture);
            }
        }

        internal static string SMARTACT_INVALIDSERVER {
            get {
                return ResourceManager.GetString("SMARTACT_INVALIDSERVER", resourceCulture);
            }
        }

        internal static string SMARTACT_NO_EMAIL_ADDRESS {
            get {
                return ResourceManager.GetString("SMARTACT_NO_EMAIL_ADDRESS", resourceCulture);
            }
        }

        internal static string SMARTACT_NO_PASS {
            get {
                return ResourceManager.GetString("SMARTACT_NO_PASS", resourceCulture);
            }
        }

        internal static string SMARTACT_NO_VALUE {
            get {
                return ResourceManager.GetString("SMARTACT_NO_VALUE", resourceCulture);
            }
        }

        internal static string SMARTACT_NOTE {
            get {
                return ResourceManager.GetString("SMARTACT_NOTE", resourceCulture);
            }
        }

        internal static string SMARTACT_NOTEHEADING {
            get {
                return ResourceManager.GetString("SMARTACT_NOTEHEADING", resourceCulture);
            }
        }

        internal static string SMARTACT_PASS {
            get {
                return ResourceManager.GetString("SMARTACT_PASS", resourceCulture);
            }
        }

        internal static string SMARTACT_RADIO_DIFF {
            get {
                return ResourceManager.GetString("SMARTACT_RADIO_DIFF", resourceCulture);
            }
        }

        internal static string SMARTACT_RADIO_SVCACC {
            get {
                return ResourceManager.GetString("SMARTACT_RADIO_SVCACC", resourceCulture);
            }
        }

        internal static string SMARTACT_SMTPPORT {
            get {
                return ResourceManager.GetString("SMARTACT_SMTPPORT", resourceCulture);
            }
        }

        internal static string SMARTACT_SMTPTLS {
            get {
                return ResourceManager.GetString("SMARTACT_SMTPTLS", resourceCulture);
            }
        }

        internal static string SMARTACT_SUCCESS {
            get {
                return ResourceManager.GetString("SMARTACT_SUCCESS", resourceCulture);
            }
        }

        internal static string SMARTACT_TEST {
            get {
                return ResourceManager.GetString("SMARTACT_TEST", resourceCulture);
            }
        }

        internal static string SMARTACT_TEST_USR {
            get {
                return ResourceManager.GetString("SMARTACT_TEST_USR", resourceCulture);
            }
        }

        internal static string SMARTACT_TITLE {
            get {
                return ResourceManager.GetString("SMARTACT_TITLE", resourceCulture);
            }
        }

        internal static string SMARTACT_TITLE_NO_OPTIONAL {
            get {
                return ResourceManager.GetString("SMARTACT_TITLE_NO_OPTIONAL", resourceCulture);
            }
        }

        internal static string SMARTACT_UPDATE_NOTIFYEMAIL {
            get {
                return ResourceManager.GetString("SMARTACT_UPDATE_NOTIFYEMAIL", resourceCulture);
            }
        }

        internal static string SMARTACT_UPDATE_NOTIFYEMAIL_QUESTION {
            get {
                return ResourceManager.GetString("SMARTACT_UPDATE_NOTIFYEMAIL_QUESTION", resourceCulture);
            }
        }

        internal static string SMARTACT_UPDATE_SMTP {
            get {
                return ResourceManager.GetString("SMARTACT_UPDATE_SMTP", resourceCulture);
            }
        }

        internal static string SMARTACT_USER {
            get {
                return ResourceManager.GetString("SMARTACT_USER", resourceCulture);
            }
        }

        internal static string SMTP_TIMEOUT {
            get {
                return ResourceManager.GetString("SMTP_TIMEOUT", resourceCulture);
            }
        }

        internal static string SMTPSERVER_FROM_EMAIL {
            get {
                return ResourceManager.GetString("SMTPSERVER_FROM_EMAIL", resourceCulture);
            }
        }

        internal static string SMTPSERVER_GRP {
            get {
                return ResourceManager.GetString("SMTPSERVER_GRP", resourceCulture);
            }
        }

        internal static string SMTPSERVER_INFO {
            get {
                return ResourceManager.GetString("SMTPSERVER_INFO", resourceCulture);
            }
        }

        internal static string SMTPSERVER_LBL {
            get {
                return ResourceManager.GetString("SMTPSERVER_LBL", resourceCulture);
            }
        }

        internal static string SPECIALCHAR_ERROR {
            get {
                return ResourceManager.GetString("SPECIALCHAR_ERROR", resourceCulture);
            }
        }

        internal static string SPLASH_DBLIST {
            get {
                return ResourceManager.GetString("SPLASH_DBLIST", resourceCulture);
            }
        }

        internal static string SPLASH_DIALOGS {
            get {
                return ResourceManager.GetString("SPLASH_DIALOGS", resourceCulture);
            }
        }

        internal static string SPLASH_READCONFIG {
            get {
                return ResourceManager.GetString("SPLASH_READCONFIG", resourceCulture);
            }
        }

        internal static string SPLASH_UI {
            get {
                return ResourceManager.GetString("SPLASH_UI", resourceCulture);
            }
        }

        internal static string SPN_NOT_DOMAINUSER {
            get {
                return ResourceManager.GetString("SPN_NOT_DOMAINUSER", resourceCulture);
            }
        }

        internal static string SQL_INVALID_USER {
            get {
                return ResourceManager.GetString("SQL_INVALID_USER", resourceCulture);
            }
        }

        internal static string SQL_USER_NOT_FOUND {
            get {
                return ResourceManager.GetString("SQL_USER_NOT_FOUND", resourceCulture);
            }
        }

        internal static string SQLSERVER_2005_FAIL {
            get {
                return ResourceManager.GetString("SQLSERVER_2005_FAIL", resourceCulture);
            }
        }

        internal static string SQLSERVER_AUTHENTICATION {
            get {
                return ResourceManager.GetString("SQLSERVER_AUTHENTICATION", resourceCulture);
            }
        }

        internal static string SQLSERVER_CONNECTION_HEADER {
            get {
                return ResourceManager.GetString("SQLSERVER_CONNECTION_HEADER", resourceCulture);
            }
        }

        internal static string SQLSERVER_CONNECTION_TESTFAIL {
            get {
                return ResourceManager.GetString("SQLSERVER_CONNECTION_TESTFAIL", resourceCulture);
            }
        }

        internal static string SQLSERVER_CREATOR_TESTFAIL {
            get {
                return ResourceManager.GetString("SQLSERVER_CREATOR_TESTFAIL", resourceCulture);
            }
        }

        internal static string SQLSERVER_DBNAME {
            get {
                return ResourceManager.GetString("SQLSERVER_DBNAME", resourceCulture);
            }
        }

        internal static string SQLSERVER_DBTYPE {
            get {
                return ResourceManager.GetString("SQLSERVER_DBTYPE", resourceCulture);
            }
        }

        internal static string SQLSERVER_DUPLICATE_DATABASE_NAME1 {
            get {
                return ResourceManager.GetString("SQLSERVER_DUPLICATE_DATABASE_NAME1", resourceCulture);
            }
        }

        internal static string SQLSERVER_EMPTY_DATABASE_NAME {
            get {
                return ResourceManager.GetString("SQLSERVER_EMPTY_DATABASE_NAME", resourceCulture);
            }
        }

        internal static string SQLSERVER_EMPTY_SVR_NAME {
            get {
                return ResourceManager.GetString("SQLSERVER_EMPTY_SVR_NAME", resourceCulture);
            }
        }

        internal static string SQLSERVER_FORMAT_TESTFAIL {
            get {
                return ResourceManager.GetString("SQLSERVER_FORMAT_TESTFAIL", resourceCulture);
            }
        }

        internal static string SQLSERVER_GET {
            get {
                return ResourceManager.GetString("SQLSERVER_GET", resourceCulture);
            }
        }

        internal static string SQLSERVER_HEADING {
            get {
                return ResourceManager.GetString("SQLSERVER_HEADING", resourceCulture);
            }
        }

        internal static string SQLSERVER_HELP {
            get {
                return ResourceManager.GetString("SQLSERVER_HELP", resourceCulture);
            }
        }

        internal static string SQLSERVER_INDEX {
            get {
                return ResourceManager.GetString("SQLSERVER_INDEX", resourceCulture);
            }
        }

        internal static string SQLSERVER_INFO {
            get {
                return ResourceManager.GetString("SQLSERVER_INFO", resourceCulture);
            }
        }

        internal static string SQLSERVER_INFO_HEADING {
            get {
                return ResourceManager.GetString("SQLSERVER_INFO_HEADING", resourceCulture);
            }
        }

        internal static string SQLSERVER_INFO2 {
            get {
                return ResourceManager.GetString("SQLSERVER_INFO2", resourceCulture);
            }
        }

        internal static string SQLSERVER_INVALIDCHAR {
            get {
                return ResourceManager.GetString("SQLSERVER_INVALIDCHAR", resourceCulture);
            }
        }

        internal static string SQLSERVER_INVALIDLENGTH {
            get {
                return ResourceManager.GetString("SQLSERVER_INVALIDLENGTH", resourceCulture);
            }
        }

        internal static string SQLSERVER_INVALIDMASTER {
            get {
                return ResourceManager.GetString("SQLSERVER_INVALIDMASTER", resourceCulture);
            }
        }

        internal static string SQLSERVER_LBLINFO {
            get {
                return ResourceManager.GetString("SQLSERVER_LBLINFO", resourceCulture);
            }
        }

        internal static string SQLSERVER_MSG {
            get {
                return ResourceManager.GetString("SQLSERVER_MSG", resourceCulture);
            }
        }

        internal static string SQLSERVER_NAME {
            get {
                return ResourceManager.GetString("SQLSERVER_NAME", resourceCulture);
            }
        }

        internal static string SQLSERVER_PASS {
            get {
                return ResourceManager.GetString("SQLSERVER_PASS", resourceCulture);
            }
        }

        internal static string SQLSERVER_POSTFIX {
            get {
                return ResourceManager.GetString("SQLSERVER_POSTFIX", resourceCulture);
            }
        }

        internal static string SQLSERVER_POSTFIX_INVALIDCHAR {
            get {
                return ResourceManager.GetString("SQLSERVER_POSTFIX_INVALIDCHAR", resourceCulture);
            }
        }

        internal static string SQLSERVER_POSTFIX_VAL {
            get {
                return ResourceManager.GetString("SQLSERVER_POSTFIX_VAL", resourceCulture);
            }
        }

        internal static string SQLSERVER_PREFIX {
            get {
                return ResourceManager.GetString("SQLSERVER_PREFIX", resourceCulture);
            }
        }

        internal static string SQLSERVER_PREFIX_INVALIDCHAR {
            get {
                return ResourceManager.GetString("SQLSERVER_PREFIX_INVALIDCHAR", resourceCulture);
            }
        }

        internal static string SQLSERVER_PREFIX_VAL {
            get {
                return ResourceManager.GetString("SQLSERVER_PREFIX_VAL", resourceCulture);
            }
        }

        internal static string SQLSERVER_READ_ONLY {
            get {
                return ResourceManager.GetString("SQLSERVER_READ_ONLY", resourceCulture);
            }
        }

        internal static string SQLSERVER_REFRESHLIST {
            get {
                return ResourceManager.GetString("SQLSERVER_REFRESHLIST", resourceCulture);
            }
        }

        internal static string SQLSERVER_SECURITY_TESTFAIL {
            get {
                return ResourceManager.GetString("SQLSERVER_SECURITY_TESTFAIL", resourceCulture);
            }
        }

        internal static string SQLSERVER_SQL {
            get {
                return ResourceManager.GetString("SQLSERVER_SQL", resourceCulture);
            }
        }

        internal static string SQLSERVER_SQLCONFAIL {
            get {
                return ResourceManager.GetString("SQLSERVER_SQLCONFAIL", resourceCulture);
            }
        }

        internal static string SQLSERVER_SQLSTUDIOCONTITLE {
            get {
                return ResourceManager.GetString("SQLSERVER_SQLSTUDIOCONTITLE", resourceCulture);
            }
        }

        internal static string SQLSERVER_STUDIOSQLCONFAIL {
            get {
                return ResourceManager.GetString("SQLSERVER_STUDIOSQLCONFAIL", resourceCulture);
            }
        }

        internal static string SQLSERVER_SVRGRP {
            get {
                return ResourceManager.GetString("SQLSERVER_SVRGRP", resourceCulture);
            }
        }

        internal static string SQLSERVER_SVRNAME {
            get {
                return ResourceManager.GetString("SQLSERVER_SVRNAME", resourceCulture);
            }
        }

        internal static string SQLSERVER_TESTFAIL {
            get {
                return ResourceManager.GetString("SQLSERVER_TESTFAIL", resourceCulture);
            }
        }

        internal static string SQLSERVER_TESTPASS {
            get {
                return ResourceManager.GetString("SQLSERVER_TESTPASS", resourceCulture);
            }
        }

        internal static string SQLSERVER_TITLE {
            get {
                return ResourceManager.GetString("SQLSERVER_TITLE", resourceCulture);
            }
        }

        internal static string SQLSERVER_TYPE_HEADER {
            get {
                return ResourceManager.GetString("SQLSERVER_TYPE_HEADER", resourceCulture);
            }
        }

        internal static string SQLSERVER_TYPE_TESTFAIL {
            get {
                return ResourceManager.GetString("SQLSERVER_TYPE_TESTFAIL", resourceCulture);
            }
        }

        internal static string SQLSERVER_USRGRP {
            get {
                return ResourceManager.GetString("SQLSERVER_USRGRP", resourceCulture);
            }
        }

        internal static string SQLSERVER_VERSION_HEADER {
            get {
                return ResourceManager.GetString("SQLSERVER_VERSION_HEADER", resourceCulture);
            }
        }

        internal static string SQLSERVER_VERSION_TESTFAIL {
            get {
                return ResourceManager.GetString("SQLSERVER_VERSION_TESTFAIL", resourceCulture);
            }
        }

        internal static string SQLSERVER_WIN {
            get {
                return ResourceManager.GetString("SQLSERVER_WIN", resourceCulture);
            }
        }

        internal static string SQLSERVER_WINCONFAIL {
            get {
                return ResourceManager.GetString("SQLSERVER_WINCONFAIL", resourceCulture);
            }
        }

        internal static string SQLUM_HELP {
            get {
                return ResourceManager.GetString("SQLUM_HELP", resourceCulture);
            }
        }

        internal static string SQLUM_INDEX {
            get {
                return ResourceManager.GetString("SQLUM_INDEX", resourceCulture);
            }
        }

        internal static string TASKBAR {
            get {
                return ResourceManager.GetString("TASKBAR", resourceCulture);
            }
        }

        internal static string THANKS_HEADING {
            get {
                return ResourceManager.GetString("THANKS_HEADING", resourceCulture);
            }
        }

        internal static string THANKS_HELP {
            get {
                return ResourceManager.GetString("THANKS_HELP", resourceCulture);
            }
        }

        internal static string THANKS_IIS {
            get {
                return ResourceManager.GetString("THANKS_IIS", resourceCulture);
            }
        }

        internal static string THANKS_INDEX {
            get {
                return ResourceManager.GetString("THANKS_INDEX", resourceCulture);
            }
        }

        internal static string THANKS_INFO {
            get {
                return ResourceManager.GetString("THANKS_INFO", resourceCulture);
            }
        }

        internal static string THANKS_MESSAGE {
            get {
                return ResourceManager.GetString("THANKS_MESSAGE", resourceCulture);
            }
        }

        internal static string THANKS_REBOOT {
            get {
                return ResourceManager.GetString("THANKS_REBOOT", resourceCulture);
            }
        }

        internal static string THANKS_REBOOT_VS {
            get {
                return ResourceManager.GetString("THANKS_REBOOT_VS", resourceCulture);
            }
        }

        internal static string THANKS_RUNTOOL {
            get {
                return ResourceManager.GetString("THANKS_RUNTOOL", resourceCulture);
            }
        }

        internal static string THANKS_SERVICE {
            get {
                return ResourceManager.GetString("THANKS_SERVICE", resourceCulture);
            }
        }

        internal static string THANKS_TITLE {
            get {
                return ResourceManager.GetString("THANKS_TITLE", resourceCulture);
            }
        }

        internal static string THIS_VERSION_LABEL {
            get {
                return ResourceManager.GetString("THIS_VERSION_LABEL", resourceCulture);
            }
        }

        internal static string TOOLBAR_TEXT {
            get {
                return ResourceManager.GetString("TOOLBAR_TEXT", resourceCulture);
            }
        }

        internal static string UAC_ENABLED {
            get {
                return ResourceManager.GetString("UAC_ENABLED", resourceCulture);
            }
        }

        internal static string UPGRADE_HEADING {
            get {
                return ResourceManager.GetString("UPGRADE_HEADING", resourceCulture);
            }
        }

        internal static string UPGRADE_HELP {
            get {
                return ResourceManager.GetString("UPGRADE_HELP", resourceCulture);
            }
        }

        internal static string UPGRADE_INDEX {
            get {
                return ResourceManager.GetString("UPGRADE_INDEX", resourceCulture);
            }
        }

        internal static string UPGRADE_INFO {
            get {
                return ResourceManager.GetString("UPGRADE_INFO", resourceCulture);
            }
        }

        internal static string UPGRADE_SERVER_VERSION {
            get {
                return ResourceManager.GetString("UPGRADE_SERVER_VERSION", resourceCulture);
            }
        }

        internal static string UPGRADEFROM {
            get {
                return ResourceManager.GetString("UPGRADEFROM", resourceCulture);
            }
        }

        internal static string UPGRADETO {
            get {
                return ResourceManager.GetString("UPGRADETO", resourceCulture);
            }
        }

        internal static string VERSION {
            get {
                return ResourceManager.GetString("VERSION", resourceCulture);
            }
        }

        internal static string VERSION_CHECKING {
            get {
                return ResourceManager.GetString("VERSION_CHECKING", resourceCulture);
            }
        }

        internal static string VERSION_CONFLICT_MSG {
            get {
                return ResourceManager.GetString("VERSION_CONFLICT_MSG", resourceCulture);
            }
        }

        internal static string VERSION_CONFLICT_TITLE {
            get {
                return ResourceManager.GetString("VERSION_CONFLICT_TITLE", resourceCulture);
            }
        }

        internal static string VERSION_CURRENT_LABEL {
            get {
                return ResourceManager.GetString("VERSION_CURRENT_LABEL", resourceCulture);
            }
        }

        internal static string VERSION_HEADING {
            get {
                return ResourceManager.GetString("VERSION_HEADING", resourceCulture);
            }
        }

        internal static string VERSION_HELP {
            get {
                return ResourceManager.GetString("VERSION_HELP", resourceCulture);
            }
        }

        internal static string VERSION_INDEX {
            get {
                return ResourceManager.GetString("VERSION_INDEX", resourceCulture);
            }
        }

        internal static string VERSION_INFO {
            get {
                return ResourceManager.GetString("VERSION_INFO", resourceCulture);
            }
        }

        internal static string VERSION_LABEL {
            get {
                return ResourceManager.GetString("VERSION_LABEL", resourceCulture);
            }
        }

        internal static string VERSION_LATEST {
            get {
                return ResourceManager.GetString("VERSION_LATEST", resourceCulture);
            }
        }

        internal static string VERSION_LATEST_LABEL {
            get {
                return ResourceManager.GetString("VERSION_LATEST_LABEL", resourceCulture);
            }
        }

        internal static string VERSION_MSG_UNKNOWN {
            get {
                return ResourceManager.GetString("VERSION_MSG_UNKNOWN", resourceCulture);
            }
        }

        internal static string VERSION_NEWER {
            get {
                return ResourceManager.GetString("VERSION_NEWER", resourceCulture);
            }
        }

        internal static string VERSION_NO_PRODUCT {
            get {
                return ResourceManager.GetString("VERSION_NO_PRODUCT", resourceCulture);
            }
        }

        internal static string VERSION_UNKNOWN {
            get {
                return ResourceManager.GetString("VERSION_UNKNOWN", resourceCulture);
            }
        }

        internal static string VERSION_UPGRADE_WITH_PATCH_ERROR {
            get {
                return ResourceManager.GetString("VERSION_UPGRADE_WITH_PATCH_ERROR", resourceCulture);
            }
        }

        internal static string VERSION_URL {
            get {
                return ResourceManager.GetString("VERSION_URL", resourceCulture);
            }
        }

        internal static string VIRTUALDIRECTORY_ERROR {
            get {
                return ResourceManager.GetString("VIRTUALDIRECTORY_ERROR", resourceCulture);
            }
        }

        internal static string WEBREQUEST {
            get {
                return ResourceManager.GetString("WEBREQUEST", resourceCulture);
            }
        }

        internal static string WEBSITE_ADMINAPPPOOL_ERROR {
            get {
                return ResourceManager.GetString("WEBSITE_ADMINAPPPOOL_ERROR", resourceCulture);
            }
        }

        internal static string WEBSITE_APPPOOL_ERROR {
            get {
                return ResourceManager.GetString("WEBSITE_APPPOOL_ERROR", resourceCulture);
            }
        }

        internal static string WEBSITE_APPPOOL_NAME {
            get {
                return ResourceManager.GetString("WEBSITE_APPPOOL_NAME", resourceCulture);
            }
        }

        internal static string WEBSITE_ASPNET_ERROR {
            get {
                return ResourceManager.GetString("WEBSITE_ASPNET_ERROR", resourceCulture);
            }
        }

        internal static string WEBSITE_AUTH_ERROR {
            get {
                return ResourceManager.GetString("WEBSITE_AUTH_ERROR", resourceCulture);
            }
        }

        internal static string WEBSITE_BTN_REFRESH {
            get {
                return ResourceManager.GetString("WEBSITE_BTN_REFRESH", resourceCulture);
            }
        }

        internal static string WEBSITE_BTN_TEST {
            get {
                return ResourceManager.GetString("WEBSITE_BTN_TEST", resourceCulture);
            }
        }

        internal static string WEBSITE_CLUSTER_CHECKBOX {
            get {
                return ResourceManager.GetString("WEBSITE_CLUSTER_CHECKBOX", resourceCulture);
            }
        }

        internal static string WEBSITE_CREATE_NEW {
            get {
                return ResourceManager.GetString("WEBSITE_CREATE_NEW", resourceCulture);
            }
        }

        internal static string WEBSITE_CREATESITE {
            get {
                return ResourceManager.GetString("WEBSITE_CREATESITE", resourceCulture);
            }
        }

        internal static string WEBSITE_CREATETITLE {
            get {
                return ResourceManager.GetString("WEBSITE_CREATETITLE", resourceCulture);
            }
        }

        internal static string WEBSITE_CREATING {
            get {
                return ResourceManager.GetString("WEBSITE_CREATING", resourceCulture);
            }
        }

        internal static string WEBSITE_CRED_ERROR {
            get {
                return ResourceManager.GetString("WEBSITE_CRED_ERROR", resourceCulture);
            }
        }

        internal static string WEBSITE_DEFAULT_URL {
            get {
                return ResourceManager.GetString("WEBSITE_DEFAULT_URL", resourceCulture);
            }
        }

        internal static string WEBSITE_EXAMPLE {
            get {
                return ResourceManager.GetString("WEBSITE_EXAMPLE", resourceCulture);
            }
        }

        internal static string WEBSITE_HEADING {
            get {
                return ResourceManager.GetString("WEBSITE_HEADING", resourceCulture);
            }
        }

        internal static string WEBSITE_HELP {
            get {
                return ResourceManager.GetString("WEBSITE_HELP", resourceCulture);
            }
        }

        internal static string WEBSITE_INDEX {
            get {
                return ResourceManager.GetString("WEBSITE_INDEX", resourceCulture);
            }
        }

        internal static string WEBSITE_INFO_HEADING {
            get {
                return ResourceManager.GetString("WEBSITE_INFO_HEADING", resourceCulture);
            }
        }

        internal static string WEBSITE_INFO1 {
            get {
                return ResourceManager.GetString("WEBSITE_INFO1", resourceCulture);
            }
        }

        internal static string WEBSITE_INFO2 {
            get {
                return ResourceManager.GetString("WEBSITE_INFO2", resourceCulture);
            }
        }

        internal static string WEBSITE_INFO3 {
            get {
                return ResourceManager.GetString("WEBSITE_INFO3", resourceCulture);
            }
        }

        internal static string WEBSITE_INFO4 {
            get {
                return ResourceManager.GetString("WEBSITE_INFO4", resourceCulture);
            }
        }

        internal static string WEBSITE_INFO5 {
            get {
                return ResourceManager.GetString("WEBSITE_INFO5", resourceCulture);
            }
        }

        internal static string WEBSITE_INFO6 {
            get {
                return ResourceManager.GetString("WEBSITE_INFO6", resourceCulture);
            }
        }

        internal static string WEBSITE_INVALID_PASS {
            get {
                return ResourceManager.GetString("WEBSITE_INVALID_PASS", resourceCulture);
            }
        }

        internal static string WEBSITE_INVALID_USER {
            get {
                return ResourceManager.GetString("WEBSITE_INVALID_USER", resourceCulture);
            }
        }

        internal static string WEBSITE_LOGINFAIL {
            get {
                return ResourceManager.GetString("WEBSITE_LOGINFAIL", resourceCulture);
            }
        }

        internal static string WEBSITE_NAME {
            get {
                return ResourceManager.GetString("WEBSITE_NAME", resourceCulture);
            }
        }

        internal static string WEBSITE_NOSITES {
            get {
                return ResourceManager.GetString("WEBSITE_NOSITES", resourceCulture);
            }
        }

        internal static string WEBSITE_RS_HEADING {
            get {
                return ResourceManager.GetString("WEBSITE_RS_HEADING", resourceCulture);
            }
        }

        internal static string WEBSITE_RS_LABEL {
            get {
                return ResourceManager.GetString("WEBSITE_RS_LABEL", resourceCulture);
            }
        }

        internal static string WEBSITE_RS_TEST {
            get {
                return ResourceManager.GetString("WEBSITE_RS_TEST", resourceCulture);
            }
        }

        internal static string WEBSITE_SITEEMPTY {
            get {
                return ResourceManager.GetString("WEBSITE_SITEEMPTY", resourceCulture);
            }
        }

        internal static string WEBSITE_SITEEXISTS {
            get {
                return ResourceManager.GetString("WEBSITE_SITEEXISTS", resourceCulture);
            }
        }

        internal static string WEBSITE_SPN_CHECKBOX {
            get {
                return ResourceManager.GetString("WEBSITE_SPN_CHECKBOX", resourceCulture);
            }
        }

        internal static string WEBSITE_SPN_WARN {
            get {
                return ResourceManager.GetString("WEBSITE_SPN_WARN", resourceCulture);
            }
        }

        internal static string WEBSITE_SUBHEADING1 {
            get {
                return ResourceManager.GetString("WEBSITE_SUBHEADING1", resourceCulture);
            }
        }

        internal static string WEBSITE_SUBHEADING2 {
            get {
                return ResourceManager.GetString("WEBSITE_SUBHEADING2", resourceCulture);
            }
        }

        internal static string WEBSITE_SVCNAME {
            get {
                return ResourceManager.GetString("WEBSITE_SVCNAME", resourceCulture);
            }
        }

        internal static string WEBSITE_SVCPASS {
            get {
                return ResourceManager.GetString("WEBSITE_SVCPASS", resourceCulture);
            }
        }

        internal static string WEBSITE_TEST_SUCCEEDED {
            get {
                return ResourceManager.GetString("WEBSITE_TEST_SUCCEEDED", resourceCulture);
            }
        }

        internal static string WEBSITE_TITLE {
            get {
                return ResourceManager.GetString("WEBSITE_TITLE", resourceCulture);
            }
        }

        internal static string WEBSITE_URL {
            get {
                return ResourceManager.GetString("WEBSITE_URL", resourceCulture);
            }
        }

        internal static string WEBSITE_USE_EXISTING {
            get {
                return ResourceManager.GetString("WEBSITE_USE_EXISTING", resourceCulture);
            }
        }

        internal static string WEBSITE_USER_NOT_ADMIN {
            get {
                return ResourceManager.GetString("WEBSITE_USER_NOT_ADMIN", resourceCulture);
            }
        }

        internal static string WEBSITENAME_ERROR {
            get {
                return ResourceManager.GetString("WEBSITENAME_ERROR", resourceCulture);
            }
        }

        internal static string WEBSITEURL_ERROR {
            get {
                return ResourceManager.GetString("WEBSITEURL_ERROR", resourceCulture);
            }
        }

        internal static string WELCOME_32INSTALL {
            get {
                return ResourceManager.GetString("WELCOME_32INSTALL", resourceCulture);
            }
        }

        internal static string WELCOME_64INSTALL {
            get {
                return ResourceManager.GetString("WELCOME_64INSTALL", resourceCulture);
            }
        }

        internal static string WELCOME_ADMIN_ERROR {
            get {
                return ResourceManager.GetString("WELCOME_ADMIN_ERROR", resourceCulture);
            }
        }

        internal static string WELCOME_ANTIVIRUS {
            get {
                return ResourceManager.GetString("WELCOME_ANTIVIRUS", resourceCulture);
            }
        }

        internal static string WELCOME_HEADING {
            get {
                return ResourceManager.GetString("WELCOME_HEADING", resourceCulture);
            }
        }

        internal static string WELCOME_HELP {
            get {
                return ResourceManager.GetString("WELCOME_HELP", resourceCulture);
            }
        }

        internal static string WELCOME_INDEX {
            get {
                return ResourceManager.GetString("WELCOME_INDEX", resourceCulture);
            }
        }

        internal static string WELCOME_INFO {
            get {
                return ResourceManager.GetString("WELCOME_INFO", resourceCulture);
            }
        }

        internal static string WELCOME_INFO1 {
            get {
                return ResourceManager.GetString("WELCOME_INFO1", resourceCulture);
            }
        }

        internal static string WELCOME_INFO2 {
            get {
                return ResourceManager.GetString("WELCOME_INFO2", resourceCulture);
            }
        }

        internal static string WELCOME_INSTALLER_RUN_HEADING {
            get {
                return ResourceManager.GetString("WELCOME_INSTALLER_RUN_HEADING", resourceCulture);
            }
        }

        internal static string WELCOME_INSTALLER_RUNNING_MSG {
            get {
                return ResourceManager.GetString("WELCOME_INSTALLER_RUNNING_MSG", resourceCulture);
            }
        }

        internal static string WELCOME_LOG {
            get {
                return ResourceManager.GetString("WELCOME_LOG", resourceCulture);
            }
        }

        internal static string WELCOME_MSG {
            get {
                return ResourceManager.GetString("WELCOME_MSG", resourceCulture);
            }
        }

        internal static string WELCOME_MSG1 {
            get {
                return ResourceManager.GetString("WELCOME_MSG1", resourceCulture);
            }
        }

        internal static string WELCOME_MSG2 {
            get {
                return ResourceManager.GetString("WELCOME_MSG2", resourceCulture);
            }
        }

        internal static string WELCOME_MSG3 {
            get {
                return ResourceManager.GetString("WELCOME_MSG3", resourceCulture);
            }
        }

        internal static string WELCOME_MSG4 {
            get {
                return ResourceManager.GetString("WELCOME_MSG4", resourceCulture);
            }
        }

        internal static string WELCOME_MSG5 {
            get {
                return ResourceManager.GetString("WELCOME_MSG5", resourceCulture);
            }
        }

        internal static string WELCOME_NOT_64BIT {
            get {
                return ResourceManager.GetString("WELCOME_NOT_64BIT", resourceCulture);
            }
        }

        internal static string WELCOME_NOT_ADMIN {
            get {
                return ResourceManager.GetString("WELCOME_NOT_ADMIN", resourceCulture);
            }
        }

        internal static string WELCOME_NOT_ADMIN_HEADING {
            get {
                return ResourceManager.GetString("WELCOME_NOT_ADMIN_HEADING", resourceCulture);
            }
        }

        internal static string WELCOME_NOT_ADMIN_USER {
            get {
                return ResourceManager.GetString("WELCOME_NOT_ADMIN_USER", resourceCulture);
            }
        }

        internal static string WELCOME_NOT_DOMAINUSER {
            get {
                return ResourceManager.GetString("WELCOME_NOT_DOMAINUSER", resourceCulture);
            }
        }

        internal static string WELCOME_NOT_ON_DOMAIN {
            get {
                return ResourceManager.GetString("WELCOME_NOT_ON_DOMAIN", resourceCulture);
            }
        }

        internal static string WELCOME_NOT_VALIDSQL_USER {
            get {
                return ResourceManager.GetString("WELCOME_NOT_VALIDSQL_USER", resourceCulture);
            }
        }

        internal static string WELCOME_NOVAL {
            get {
                return ResourceManager.GetString("WELCOME_NOVAL", resourceCulture);
            }
        }

        internal static string WELCOME_TEXT {
            get {
                return ResourceManager.GetString("WELCOME_TEXT", resourceCulture);
            }
        }

        internal static string WELCOME_TITLE {
            get {
                return ResourceManager.GetString("WELCOME_TITLE", resourceCulture);
            }
        }

        internal static string WELCOME_TITLE_UPDATE {
            get {
                return ResourceManager.GetString("WELCOME_TITLE_UPDATE", resourceCulture);
            }
        }

        internal static string WELCOME_TITLE1 {
            get {
                return ResourceManager.GetString("WELCOME_TITLE1", resourceCulture);
            }
        }

        internal static string WELCOME_UPDATE {
            get {
                return ResourceManager.GetString("WELCOME_UPDATE", resourceCulture);
            }
        }

        internal static string WELCOME_UPDATE1 {
            get {
                return ResourceManager.GetString("WELCOME_UPDATE1", resourceCulture);
            }
        }

        internal static string WIN_INSTALLER_UPDATE_LINK {
            get {
                return ResourceManager.GetString("WIN_INSTALLER_UPDATE_LINK", resourceCulture);
            }
        }

        internal static string WIN_INSTALLER_VERSION_CHECK {
            get {
                return ResourceManager.GetString("WIN_INSTALLER_VERSION_CHECK", resourceCulture);
            }
        }

        internal static string WINDOWS7_LICENSE_INVALID {
            get {
                return ResourceManager.GetString("WINDOWS7_LICENSE_INVALID", resourceCulture);
            }
        }

        internal static string XML_SHAREPOOL_USER {
            get {
                return ResourceManager.GetString("XML_SHAREPOOL_USER", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
