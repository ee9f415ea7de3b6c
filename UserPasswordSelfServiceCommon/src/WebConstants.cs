/*
 * The members of Constants that only the web application reads: session keys, query-string keys,
 * page addresses, resource class and key names, grid column and control ids, and short texts.
 * A session key that stands for a slot another page fills holds the very key that page writes,
 * so each page finds what the page before it stored:
 *   administrators and help-desk agents sign in at Admin/Login.aspx, which writes
 *     "userManagementInterface", "iHelpDeskManagement", "userScopeDN", "userDomain",
 *     "serviceAccountName", "servicePassword", "licenseStatusInSession", "InstalledFeaturesCode";
 *   end users sign in at Login.aspx or Home.aspx ("UserManagementInterface", "ScopeDN",
 *     "UserName", "Password", "SelfServicePolicySettings", "NewSelfUpdateManagement",
 *     "LicenseFlag", "licResult", "Language"; Enroll.aspx reads the domain as "userDomain");
 *   the mobile pages start at User/Mobile/Home.aspx ("userManagementInterface", "scopeDn",
 *     "domainName", "isLicensed", "requiredLanguage").
 * Keys that only one page writes and reads are named after the member.
 */
namespace UserPasswordSelfServiceCommon
{
    public partial class Constants
    {
        #region Session keys: administrator and help-desk sign-in (Admin/Login.aspx)

        /// <summary>
        /// These names all hold the same string, so a value stored under any one is read back under
        /// all the others; being const, the text is copied into each assembly that uses it, which
        /// must be rebuilt to see a change.
        /// </summary>
        public const string UserManagementSessionString = "userManagementInterface";
        public const string AUTHENTICATION_SERVICE_INSTANCE = "userManagementInterface";
        public const string UCM = "userManagementInterface";
        public const string SESSION_WSUSERMANAGEMENT = "userManagementInterface";
        public const string UserManipulator = "userManagementInterface";
        /// <summary>
        /// SESSION_WSHELPDESK, HelpDeskManipulator and QSPROXY all name the iHelpDeskManagement
        /// slot.
        /// </summary>
        public const string SESSION_WSHELPDESK = "iHelpDeskManagement";
        public const string HelpDeskManipulator = "iHelpDeskManagement";
        /// <summary>Cast to both interfaces; the service object implements both.</summary>
        public const string QSPROXY = "iHelpDeskManagement";

        /// <summary>
        /// Whatever the names suggest, CONFIG_SERVICE, SESSION_SQLCONNECTINGSTRING,
        /// SESSION_DOMAINKEY and DOMAIN all read the same userScopeDN slot as CallerID and
        /// ADMIN_DN.
        /// </summary>
        public const string CallerID = "userScopeDN";
        public const string ADMIN_DN = "userScopeDN";
        public const string CONFIG_SERVICE = "userScopeDN";
        public const string SESSION_SQLCONNECTINGSTRING = "userScopeDN";
        public const string SESSION_DOMAINKEY = "userScopeDN";
        public const string DOMAIN = "userScopeDN";

        /// <summary>
        /// Seven names for one slot; REPORT_DATA_SOURCE and User.DomainName further down hold the
        /// same text, so they see this value too.
        /// </summary>
        public const string DomainName = "userDomain";
        public const string SS_DN = "userDomain";
        public const string LWSD = "userDomain";
        public const string SESSION_JIJIDBCONNECTIONSTRING = "userDomain";
        public const string SESSION_DOMAIN = "userDomain";
        public const string QSDESTINATION_DOMAIN = "userDomain";
        public const string SELECTED_DOMAIN_FOR_SEARCH_USER = "userDomain";

        /// <summary>
        /// Reading any of these before a sign-in has stored the slot gives null from the session,
        /// not an exception.
        /// </summary>
        public const string AdminName = "serviceAccountName";
        public const string AUTHCODE = "serviceAccountName";
        public const string LWSU = "serviceAccountName";
        public const string SESSION_USERNAME = "serviceAccountName";
        public const string QSLOGGED_ON_USER = "serviceAccountName";

        /// <summary>
        /// The password slot; ElreVanDirectories.MarshalAccountPassword below names it as well.
        /// </summary>
        public const string AdminPasswordSecureString = "servicePassword";
        public const string SESSION_SECURED_SS_PWD = "servicePassword";
        public const string LWS = "servicePassword";
        public const string SESSION_PASSWORDENCRYPTED = "servicePassword";
        public const string PASSSTRING = "servicePassword";

        public const string LICENSE_STATUS_INFO = "licenseStatusInSession";
        public const string LICENSETYPEINFO = "licenseStatusInSession";
        public const string SESSION_FEATURE_LICENSE_STATUS = "licenseStatusInSession";
        /// <summary>Basic.CheckLicense takes the IUserManagement object.</summary>
        public const string SESSION_LICENSE_STATUS = "userManagementInterface";
        /// <summary>
        /// Also reached from the end-user group as InstalledFeature, so both sign-in paths share
        /// it.
        /// </summary>
        public const string SITE_NO = "InstalledFeaturesCode";
        public const string SESSION_LICENSETYPE = "InstalledFeaturesCode";
        public const string SESSION_UPGRADE_LICENESE_STATUS = "InstalledFeaturesCode";

        #endregion

        #region Session keys: end-user sign-in (Login.aspx, Home.aspx) and the pages behind it

        /// <summary>
        /// Differs from the admin and mobile userManagementInterface only in its first letter's
        /// case.
        /// </summary>
        public const string MyUserManagement = "UserManagementInterface";
        public const string userMgtInterface = "UserManagementInterface";
        /// <summary>
        /// ScopeDN here and scopeDn in the mobile group differ only in case.
        /// </summary>
        public const string ScopeDN = "ScopeDN";
        public const string userMgtServerName = "ScopeDN";
        /// <summary>
        /// UserName, LogedInUsrName and cstAdminName share this slot with the mobile
        /// USER_LOGON_NAME.
        /// </summary>
        public const string UserName = "UserName";
        public const string LogedInUsrName = "UserName";
        public const string cstAdminName = "UserName";
        public const string LogedInUsrPas = "Password";
        /// <summary>
        /// The same slot as the mobile USER_SELF_SERVICE_POLICY, SelfServicePolicySettings and
        /// OldPolicySession, so writing any of them replaces what ResolvedPolicy reads.
        /// </summary>
        public const string ResolvedPolicy = "SelfServicePolicySettings";
        public const string ActivitySettings = "NewSelfUpdateManagement";
        /// <summary>
        /// LicenseFlag and licResult are separate slots, so LicensCheckStatus and IsLicensed can
        /// hold different values.
        /// </summary>
        public const string LicensCheckStatus = "LicenseFlag";
        public const string licenseListStatus = "LicenseFlag";
        public const string IsLicensed = "licResult";
        public const string InstalledFeature = "InstalledFeaturesCode";
        /// <summary>
        /// The desktop end-user language slot is Language, while the mobile keys use
        /// requiredLanguage, so a language stored through one set is not seen through the other.
        /// </summary>
        public const string LanguageSelection = "Language";
        public const string culture = "Language";
        public const string SelfKey = "SelfKey";
        public const string SO = "SO";
        public const string strPreviousLocation = "PreviousLocation";
        public const string IsHelpDesk = "IsHelpDesk";

        #endregion

        #region Session keys: mobile pages (User/Mobile/Home.aspx)

        /// <summary>
        /// Same text as the admin group's key, so the mobile pages and admin sign-in share this
        /// slot within a session.
        /// </summary>
        public const string IUSER_MANAGEMENT_KEY = "userManagementInterface";
        public const string RemotingClient = "userManagementInterface";
        public const string SELFSERVICEWEBSERVICE = "userManagementInterface";
        /// <summary>Basic.CheckLicense takes the IUserManagement object.</summary>
        public const string SessionMAdesktopType = "userManagementInterface";
        /// <summary>
        /// USER_DN, SCOPE_DN and SessionIDcustom read one slot.
        /// </summary>
        public const string USER_DN = "scopeDn";
        public const string SCOPE_DN = "scopeDn";
        public const string SessionIDcustom = "scopeDn";
        /// <summary>
        /// domainName is not userDomain, so the mobile domain is kept apart from the one
        /// Admin/Login.aspx and Enroll.aspx use.
        /// </summary>
        public const string CurrentDomain = "domainName";
        public const string DOMAIN_NAME = "domainName";
        /// <summary>
        /// USER_LANGUAGE, SelectedLanguage, currentCulture and currentUICulture share
        /// requiredLanguage, so they always hold the same stored value.
        /// </summary>
        public const string USER_LANGUAGE = "requiredLanguage";
        public const string SelectedLanguage = "requiredLanguage";
        public const string currentCulture = "requiredLanguage";
        public const string currentUICulture = "requiredLanguage";
        public const string USER_LOGON_NAME = "UserName";
        public const string USER_SELF_SERVICE_POLICY = "SelfServicePolicySettings";
        public const string SelfServicePolicySettings = "SelfServicePolicySettings";
        public const string USER_SELF_UPDATE_MANAGEMENT = "NewSelfUpdateManagement";
        /// <summary>
        /// OldPolicySession is the very slot the current policy is kept in, not a second copy.
        /// </summary>
        public const string OldPolicySession = "SelfServicePolicySettings";
        public const string DOMAIN_NAME_SELECTED = "DOMAIN_NAME_SELECTED";
        public const string checkLicenseErrorCode = "checkLicenseErrorCode";
        public const string change_password_page = "change_password_page";
        /// <summary>The value stored under change_password_page when the page was opened directly.</summary>
        public const string directAccessPage = "DirectAccess";

        #endregion

        #region Session keys that one page writes and reads

        /// <summary>Written by the mobile change-password page's sign-in step, which it marks as passed.</summary>
        public const string checkLicense = "checkLicense";
        public const string ResultTable = "ResultTable";
        public const string EnabledColumns = "EnabledColumns";
        public const string LastSelfSettingPolicyXML = "LastSelfSettingPolicyXML";
        public const string LastVisiedPage = "LastVisiedPage";
        public const string ViewState_GridDataSource = "ViewState_GridDataSource";
        public const string QuestionCnt = "QuestionCnt";
        /// <summary>
        /// Print_Data and Print_ReportType are the stored names, not the member names.
        /// </summary>
        public const string REPORT_DATA_RESULTED = "Print_Data";
        public const string REPORT_TYPE = "Print_ReportType";
        /// <summary>
        /// FROM_DATE and SESSION_STARTDATE share DateTimeFrom, and TO_DATE and SESSION_ENDDATE
        /// share DateTimeTo.
        /// </summary>
        public const string FROM_DATE = "DateTimeFrom";
        public const string TO_DATE = "DateTimeTo";
        public const string PERIOD_OPTION = "PERIOD_OPTION";
        public const string PERIOD_TYPE = "PERIOD_TYPE";
        /// <summary>
        /// Not a report-only slot: userDomain is the one Admin/Login.aspx writes.
        /// </summary>
        public const string REPORT_DATA_SOURCE = "userDomain";
        public const string SESSION_STARTDATE = "DateTimeFrom";
        public const string SESSION_ENDDATE = "DateTimeTo";
        /// <summary>
        /// SESSION_DAYOFFSET and SESSION_INT_MOSTFAILEDEMAIL share NoOfDays, so setting one changes
        /// the other.
        /// </summary>
        public const string SESSION_DAYOFFSET = "NoOfDays";
        public const string SESSION_INT_MOSTFAILEDEMAIL = "NoOfDays";
        public const string COLLECTED_SCHEDULES = "COLLECTED_SCHEDULES";
        public const string SCHEDULE_ARGUMENTS = "SCHEDULE_ARGUMENTS";
        public const string RAWSTRING = "RAWSTRING";
        public const string ARGUMENTS = "ARGUMENTS";
        public const string BY_WHICH_USERS = "BY_WHICH_USERS";
        public const string RETURNURL = "RETURNURL";
        public const string PAGEURL = "PAGEURL";
        public const string CURRENT_ACTIVE_CONTROL = "CURRENT_ACTIVE_CONTROL";
        public const string SELECTED_RESET_POLICY = "SELECTED_RESET_POLICY";
        public const string SELECTED_QUESTIONS = "SELECTED_QUESTIONS";
        public const string REFRRED_URL = "REFRRED_URL";
        public const string TAB_AD_GROUPS_PATHS = "TAB_AD_GROUPS_PATHS";
        public const string UserGUID = "UserGUID";
        public const string PreviousPageReference = "PreviousPageReference";
        public const string SESS_CURRENTLOCATION = "SESS_CURRENTLOCATION";

        #endregion

        #region Query-string and request keys

        /// <summary>
        /// Names looked up in the request's query string or form; a name absent from the request
        /// reads as null.
        /// </summary>
        public const string Postback = "Postback";
        public const string ImportQuestions = "ImportQuestions";
        /// <summary>
        /// The parameter is node, not QSNode: ?node=3 gives "3" through
        /// Request.QueryString[QSNode].
        /// </summary>
        public const string QSNode = "node";
        public const string SCHEDULE_ID = "id";
        public const string SS_POLICYNAME = "policy";
        public const string HF_NEW_POLICY = "new";
        public const string HF_OLD_POLICY_NAME = "oldPolicy";
        public const string FROM_PAGE = "from";
        /// <summary>SearchUserResult.aspx sends the chosen user back as "?id=" + objectGUID.</summary>
        public const string SamAccountName = "id";
        /// <summary>
        /// SCHEDULE_ID, SamAccountName and HELPDESKPARAM_ID all read the id parameter, so one URL
        /// such as ?id=5 gives all three the same value.
        /// </summary>
        public const string HELPDESKPARAM_ID = "id";
        public const string QueryStringVerifier = "verifier";
        public const string QSCALLER_PAGE = "caller";
        public const string UDP_SEARCH_USER = "search";
        public const string UDP_BASEURL = "baseUrl";
        public const string DisabledFeature = "feature";
        public const string queryTicket = "ticket";
        public const string queryLicenseWarning = "licenseWarning";
        /// <summary>
        /// The same verifier parameter as QueryStringVerifier.
        /// </summary>
        public const string RequestQueryStringForReset = "verifier";
        public const string RequestQueryScopeDN = "CurrentScope";
        public const string RequestWebRemoting = "configureData";
        /// <summary>
        /// Differs from queryTicket's ticket, so the two read different parameters.
        /// </summary>
        public const string checkTicketFromQueryString = "CheckTicketFromQueryString";
        public const int BHDSConnNameInWebConfig = 0;

        #endregion

        #region Page addresses

        /// <summary>The application path, lower case: pages cut the lower-cased request URL at it.</summary>
        public const string SlashURL = "/userpasswordresetsuite/";
        /// <summary>
        /// Same lower-case path as SlashURL.
        /// </summary>
        public const string strUserManagerText = "/userpasswordresetsuite/";
        /// <summary>
        /// Mixed case, so an ordinal search in a lower-cased URL does not find it as written.
        /// </summary>
        public const string strUserPasswordSelfServiceHomapage = "/UserPasswordResetSuite/Home.aspx";
        /// <summary>
        /// ASP.NET resolves the leading ~ to the application root, so these hold wherever the
        /// application is installed.
        /// </summary>
        public const string strDefaultWelcomeUrl = "~/Login.aspx";
        /// <summary>
        /// Six names lead to the same LicenseExpired.aspx page.
        /// </summary>
        public const string strLicensePageName = "~/LicenseExpired.aspx";
        public const string DefaultPathUrl = "~/LicenseExpired.aspx";
        public const string SelfServiceDisabledURL = "~/LicenseExpired.aspx";
        public const string SelfServiceModeNotConfigred = "~/LicenseExpired.aspx";
        public const string ErrorRedirectHomePage = "~/LicenseExpired.aspx";
                public const string NoPoliciesASPXURL = "~/LicenseExpired.aspx";
        /// <summary>
        /// LoginASPXURL, LOGIN_CONTROL, URL_REDIRECT_IF_INVALID_CONNECTION and
        /// FILE_SERVICE_UNAVAILABLE all send to the admin sign-in page, not to pages of their own.
        /// </summary>
        public const string LoginASPXURL = "~/Admin/Login.aspx";
        public const string LOGIN_CONTROL = "~/Admin/Login.aspx";
        public const string URL_REDIRECT_IF_INVALID_CONNECTION = "~/Admin/Login.aspx";
        public const string FILE_SERVICE_UNAVAILABLE = "~/Admin/Login.aspx";
        /// <summary>
        /// FILE_HOME_PAGE, FILE_SELFSERVICEPOLICYDETAILS and HOME all lead to Admin/Default.aspx.
        /// </summary>
        public const string FILE_HOME_PAGE = "~/Admin/Default.aspx";
        public const string FILE_SELFSERVICEPOLICYDETAILS = "~/Admin/Default.aspx";
        public const string HOME = "~/Admin/Default.aspx";
        /// <summary>
        /// CANCEL leads to Schedules/Schedule.aspx under Admin.
        /// </summary>
        public const string CANCEL = "~/Admin/Schedules/Schedule.aspx";
        public const string FILE_AD_INVITE_USERS = "~/Admin/AutoEnrollUsers1.aspx";
        /// <summary>
        /// Ends in a slash, so a page name is appended directly: HubName + "X.aspx" gives
        /// ~/Admin/Report/X.aspx; root has no trailing slash and needs "/" before a name.
        /// </summary>
        public const string HubName = "~/Admin/Report/";
        public const string root = "~/Admin";
        public const string Redirect = "";

        #endregion

        #region Resource class and key names

        /// <summary>Global resource classes (App_GlobalResources/&lt;name&gt;.resx).</summary>
        public const string GlobalRes = "ErrorMessages";
        /// <summary>
        /// Five names for the ErrorMessages class; lciMessages is a separate class.
        /// </summary>
        public const string GLOBALSTRING = "ErrorMessages";
        public const string ENUM_RESOURCE_FILE_NAME_SERVICE_CODES = "ErrorMessages";
        public const string UAMResourseKey = "ErrorMessages";
        public const string GLOBALRESOURCES = "ErrorMessages";
        public const string strTranslogFile = "ErrorMessages";
        public const string ESEC_RESOURCE_NAME = "lciMessages";

        /// <summary>
        /// Key names, matched exactly against the entry names in the .resx file.
        /// </summary>
        public const string RES_TRIAL_EXPIRED_MESSAGE = "ExpiredLicense";
        public const string LoginFailureMessage = "LoginFailure";
        public const string NoFeaetureAvailable = "NoFeatureAvailable";
        public const string strAuthenticationLoginText = "AuthenticationLogin";
        public const string NOPAGEPOLICY = "NoPagePolicy";

        /// <summary>Local resource keys.</summary>
        public const string ALERT_POLICY_EXISTS = "AlertPolicyExists";
        public const string ALERT_ATLEAST_ONE_QUES = "AlertAtLeastOneQuestion";
        public const string ALERT_NOT_ENOUGH_QUES = "AlertNotEnoughQuestions";
        public const string ALERT_MANDATORY_QUES_VALID = "AlertMandatoryQuestionsValid";
        public const string POLICY_SAVE_MSG = "PolicySaved";
        public const string LBL_VERIFICATION_SETTING = "VerificationSetting";
        public const string MOBILECODE_NOTCONFIGURED = "MobileCodeNotConfigured";
        public const string NOSELECTED_RESETOPTIONS = "NoResetOptionSelected";
        public const string NOOFSEL_RESETOPTIONS_MORETHAN_SELECTED = "TooManyResetOptions";
        public const string VALID_TIME = "ValidTime";
        public const string TIME_IN_PAST1 = "TimeInPast1";
        public const string TIME_IN_PAST2 = "TimeInPast2";
        public const string DATE_IN_PAST = "DateInPast";
        public const string SELECT_MONTH = "SelectMonth";
        public const string INVALID_DAY = "InvalidDay";
        public const string SELECT_DAY = "SelectDay";
        public const string HideLangString = "Hide";
        public const string ShowLangString = "Show";

        #endregion

        #region Grid columns, control ids, menu values and other texts

        /// <summary>
        /// LeftForearm's text ID is also KEY_SECURITY_QUESTION below.
        /// </summary>
        public const string LeftForearm = "ID";
        public const string RightForearm = "RightForearm";
        public const string MinAnsLength = "MinAnswerLength";
        /// <summary>
        /// A string, so it must be parsed before numeric use; int.Parse gives 0.
        /// </summary>
        public const string MinimumAnsLength = "0";
        public const string IsEmptyQuestion = "IsEmptyQuestion";
        public const string English = "English";
        public const string Deutsch = "Text";
        public const string RiskFactor = "RiskFactor";
        public const string QuestionGroup = "QuestionGroup";
        public const string LockBytecode = "LockBytecode";
        public const string Color = "Mandatory";
        public const string Number = "Number";
        public const string ClearData = "ClearData";
        public const string MenuPressExport = "Export";
        public const string MenuResetPolicy = "ResetPolicy";
        public const string MenuSecurityQuestions = "SecurityQuestions";
        /// <summary>
        /// The three scope tab values are equal, and so are the two question tab values.
        /// </summary>
        public const string TAB_GENERAL_SETTINGS = "SelectScope";
        public const string TAB_SECURITY_QUESTIONS = "AddViewQuestions";
        public const string ALL_USERS_AD_GROUPS_TAB = "SelectScope";
        public const string EDIR_USERS_ORGNZTN_TREE_TAB = "SelectScope";
        public const string SECURITY_QUESTIONS_TAB = "AddViewQuestions";
        public const string CTRL_SELECTSCOPE_RESTRICTION = "ctrl_SelectScope";
        public const string CTRL_SELECTSCOPE_RESTRICTION_EDIR = "ctrl_SelectScope";
        public const string CTRL_SECURITY_QUESTIONS = "ctrl_AddViewQuestions";
        /// <summary>
        /// A prefix joined to a tab value gives the control id: CTRL_POLICYSETTINGS +
        /// TAB_SECURITY_QUESTIONS is ctrl_AddViewQuestions, equal to CTRL_SECURITY_QUESTIONS.
        /// </summary>
        public const string CTRL_POLICYSETTINGS = "ctrl_";
        /// <summary>The question-grid columns that are always shown (AddViewQuestions enables them
        /// first); the English questions, stored under their culture name, are the ones counted in
        /// Questions.questionDic.</summary>
        public const string KEY_SECURITY_QUESTION = LeftForearm;
        /// <summary>
        /// Follows Deutsch, so it is Text; editing Deutsch, or LeftForearm for
        /// KEY_SECURITY_QUESTION, renames these column keys too.
        /// </summary>
        public const string KEY_REGULAR_QUESTION = Deutsch;
        public const string KEY_ADDITIONAL_QUESTION = "en-US";
        /// <summary>
        /// Split on it keeps empty parts: "a;;b".Split(';') gives three unless
        /// StringSplitOptions.RemoveEmptyEntries is passed.
        /// </summary>
        public const char DELIM_SEMI_COLON = ';';
        /// <summary>
        /// == on strings is ordinal and case-sensitive, so "yes" does not equal these.
        /// </summary>
        public const string STR_YES = "Yes";
        public const string IsHelpDeskYes = "Yes";
        /// <summary>
        /// Same text as HF_NEW_POLICY, the query key above.
        /// </summary>
        public const string NEW = "new";
        public const string EDIT = "edit";
        public const string NEXT = "Next";
        public const string SELECT_ITEM = "--Select--";
        /// <summary>
        /// Includes the dot: "policy" + XMLFileExtenstion gives policy.xml, the form
        /// Path.GetExtension also returns.
        /// </summary>
        public const string XMLFileExtenstion = ".xml";
        public const string CHAR_BLANK = " ";
        public const string PKEY_CONTENT_DIS = "Content-Disposition";
        /// <summary>
        /// A literal token for string.Replace; inside a string.Format format it throws
        /// FormatException, because {code} is no numeric placeholder.
        /// </summary>
        public const string BODY_CODE_STRING = "{code}";
        /// <summary>
        /// Slashes on both sides match only a whole path segment: a lower-cased URL with /helpdesk/
        /// matches, one with /helpdesks/ does not.
        /// </summary>
        public const string HELPDESK = "/helpdesk/";
        /// <summary>
        /// STR_THEME and defaultTheme name the same theme; ASP.NET looks a theme up as the
        /// App_Themes folder of that name.
        /// </summary>
        public const string STR_THEME = "Default";
        public const string defaultTheme = "Default";
        /// <summary>
        /// The neutral culture code; KEY_ADDITIONAL_QUESTION uses the specific en-US.
        /// </summary>
        public const string STR_LANGCODE = "en";
        public const string SYSTEM_DEFAULT_LANGUAGE = "en";
        /// <summary>
        /// Values of the CSS visibility property.
        /// </summary>
        public const string strVisible = "visible";
        public const string strHidden = "hidden";
        public const string CC_Information = "InformationLabel";
        public const string CC_Attention = "ErrorLabel";
        public const string validationGrp_mobileCodeVerification = "mobileCodeVerification";
        public const string smtpAdmin = "the administrator";
        public const string AdminMail = "";
        /// <summary>
        /// Fixed English texts, not resource keys, so they read the same in every language.
        /// </summary>
        public const string SMSRESET_SELECTED = "Reset by mobile code needs a primary e-mail address in the e-mail verification settings.";
        public const string VALIDATE_REPORTS = "A schedule needs at least one report, a valid time and at least one recipient.";
        public const string ErrorInvalidSession = "Invalid session.";
        public const string ConnectionErrorMessage = "Connection to the service failed.";

        /// <summary>Messages written only to the trace log.</summary>
        public const string PATH = "Path: {0}";
        /// <summary>
        /// Filled by string.Format: string.Format(REPORT_CATEGORY, "Audit") gives Report category:
        /// Audit.
        /// </summary>
        public const string REPORT_CATEGORY = "Report category: {0}";
        public const string SELECTED_VALUE = "Selected value: {0}";
        public const string SCHEDULE_SAVED = "Schedule saved";
        public const string RETURN = "Return";
        /// <summary>
        /// No placeholder; the value is appended, e.g. REDIRECT + url.
        /// </summary>
        public const string REDIRECT = "Redirect: ";
        public const string TRACE_CHANGE_PWD = "Change password";
        public const string TRACE_PWD_MIS_MATCH = "Passwords do not match";
        public const string TRACE_RET_VAL = "Return value: ";

        #endregion

        #region Nested holders

        /// <summary>Attribute names whose ToString() names the list's text and value fields.</summary>
        public enum UserAttributes
        {
            /// <summary>
            /// Member names keep the LDAP attribute spelling because ToString returns them
            /// verbatim; renaming one changes the field it names.
            /// </summary>
            cn,
            distinguishedName
        }

        /// <summary>Session key of the administrator's password (Admin/Login.aspx).</summary>
        public static class ElreVanDirectories
        {
            /// <summary>
            /// The same slot as AdminPasswordSecureString and the other servicePassword names.
            /// </summary>
            public const string MarshalAccountPassword = "servicePassword";
        }

        /// <summary>Session key of the administrator's domain (Admin/Login.aspx).</summary>
        public static class User
        {
            /// <summary>
            /// Equal to Constants.DomainName, so Constants.User.DomainName and Constants.DomainName
            /// read one slot.
            /// </summary>
            public const string DomainName = "userDomain";
        }

        #endregion
    }
}
