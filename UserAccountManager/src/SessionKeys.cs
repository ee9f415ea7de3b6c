/*
 * Session-key holders of the administrator, help-desk and end-user pages. A key that stands for a
 * slot another page fills holds the key that page writes, so each page finds what the page before
 * it stored. Administrators and help-desk agents sign in at Admin/Login.aspx, which writes
 * "userManagementInterface" (IUserManagement), "iHelpDeskManagement", "userScopeDN", "userDomain",
 * "serviceAccountName", "servicePassword" (SecureString), "licenseStatusInSession" (licence
 * dictionary), "InstalledFeaturesCode" (int) and "CallBackUrl". Where a page passes a key to a
 * service member, the key follows the parameter it fills. Keys that only one page writes and reads
 * are named after the member.
 * End users sign in at Home.aspx (or Login.aspx), which writes (Common's Constants names):
 * "UserManagementInterface" (IUserManagement), "UserName" (the account name as typed), "Password"
 * (SecureString), "SO" (the password as typed), "ScopeDN" (scope DN), "userDomain" (domain name,
 * e.g. example.local), "SelfServicePolicySettings" (the user's SelfServicePolicySettings),
 * "NewSelfUpdateManagement" (the user's layout, or null), "LicenseFlag" (the CheckLicense
 * dictionary), "licResult" (its ServiceCodes) and "Language" (culture code, once chosen), then
 * goes to the page of the job the user chose (Enroll.aspx, ChangePassword.aspx; Login.aspx to
 * SelfUpdate.aspx).
 */
namespace UserAccountManager
{
    /// <summary>Session keys of the policy list (Admin/Default.aspx).</summary>
    public static class SessionKeys
    {
        public const string scope = "userScopeDN";
        public const string domain = "userScopeDN";
        public const string oIUM = "userManagementInterface";
        public const string adminAcc = "serviceAccountName";
        public const string adminDomain = "userDomain";
        public const string password = "servicePassword";
        public const string IsPolicyFeature = "licenseStatusInSession";
        public const string Lic_Scope = "InstalledFeaturesCode";
        /// <summary>Basic.CheckLicense takes the IUserManagement object.</summary>
        public const string LicensePath = "userManagementInterface";
        public const string LastBrowserPage = "LastBrowserPage";
    }

    /// <summary>Session keys of the auto-enrolment page (Admin/AutoEnroll.aspx); read with ToString().</summary>
    public static class SpecialSessionKey
    {
        public const string Services = "userManagementInterface";
        public const string Password = "servicePassword";
        public const string UserID = "serviceAccountName";
        public const string UserDomain = "userDomain";
        public const string UserPasswordSelfServiceWebServicePath = "userScopeDN";
        public const string UserSelectedSite = "userScopeDN";
        public const string LicenseFeatures = "licenseStatusInSession";
        public const string SelectedFeatureType = "InstalledFeaturesCode";
        /// <summary>Basic.CheckLicense takes the IUserManagement object.</summary>
        public const string LicenseKey = "userManagementInterface";
        /// <summary>The id of the enrolment task that AutoEnrolledDetails.ascx follows.</summary>
        public const string TaskID = "TaskID";
        public const string ReferredPage = "ReferredPage";
        public const string Policies = "Policies";
    }

    /// <summary>Session keys of the invitation page (Admin/InviteUnenrolledUsers.aspx).</summary>
    public static class SessionStrings
    {
        public const string TargetforTargetUserOverrideSetting = "serviceAccountName";
        public const string ILogic = "userManagementInterface";
        public const string Domain = "userScopeDN";
        public const string LogicAssemblyFullName = "userScopeDN";
        public const string Username = "serviceAccountName";
        public const string Password = "servicePassword";
        public const string LicenseResults = "licenseStatusInSession";
        public const string SelfRegisterationEnabled = "InstalledFeaturesCode";
        /// <summary>Basic.CheckLicense takes the IUserManagement object.</summary>
        public const string License = "userManagementInterface";
        public const string UnenrolledUsersReport = "UnenrolledUsersReport";
        public const string UnenrollListAfterRest = "UnenrollListAfterRest";
        public const string UnenrollReportViewMode = "UnenrollReportViewMode";
        public const string InviteInvalidUsers = "InviteInvalidUsers";
        /// <summary>The users to invite are the users ticked in the list.</summary>
        public const string InviteNotification = UnenrolledUsersReport;
        public const string TmpInviteMailSettings = "TmpInviteMailSettings";
        public const string TmpLanguage = "TmpLanguage";
        public const string SelfRegGeneralSetting = "SelfRegGeneralSetting";
        public const string LRTTaskID = "LRTTaskID";
        /// <summary>The page follows one task at a time: the resolve, then the invitations.</summary>
        public const string TaskIDForDisplayObjectList = LRTTaskID;
        public const string ADUsers = "ADUsers";
        /// <summary>Where the users are looked up: the signed-in administrator's scope.</summary>
        public const string GAL1Path = "userScopeDN";
        public const string GAL2Path = "userScopeDN";
        public const string LastPage = "LastPage";
    }

    /// <summary>Session keys, task names and markers of the enrolment pages
    /// (Admin/AutoEnrollUsers1.aspx, HelpDesk/UnlockAccount.aspx, SearchUserResult.aspx).</summary>
    public static class StringConstants
    {
        public const string SessionProxy = "userManagementInterface";
        /// <summary>The policy being edited, as Admin/SelfServicePolicy.aspx stores it.</summary>
        public const string SessionSelfServicePolicySetting = UserPasswordSelfServiceCommon.Constants.SELECTED_RESET_POLICY;
        public const string InstanceManSearchPassword = "servicePassword";
        public const string InstanceManPassword = "servicePassword";
        public const string GlobalAdminSearchUser = "serviceAccountName";
        public const string GlobalAdminDomain = "userDomain";
        public const string GlobalAdminPassword = "servicePassword";
        public const string TaskId = SpecialSessionKey.TaskID;

        /// <summary>Task and operation names passed to IUserManagement.StartTask.</summary>
        public const string GetViewUsersListMode = "GetViewUsersList";
        public const string SaveSelfServicePolicySettingsMode = "SaveSelfServicePolicySettings";
        public const string ConnectionTypeActiveDirectory = "ActiveDirectory";

        /// <summary>No page of the project lists a policy's users in a window.</summary>
        public const string ViewListOfUsers = "";
        /// <summary>The progress window of the enrolment task (Admin/AutoEnrolledDetails.ascx).</summary>
        public const string SelfServicePolicySettingsLoading = "Common/AutoEnrollmentProgress.aspx?" + Admin.UserManagementConstant.QueryStrAutoEnrolled + "=" + Admin.UserManagementConstant.QueryStrAuotoEnrolledModify;

        /// <summary>The marker GetDisplayNameFromSamAccountName returns on a server failure.</summary>
        public const string ERROR = "#badserver";
        public const string NULLSTRING = "null";
    }

    /// <summary>Session keys of the reports dashboard (Admin/WebForm1.aspx, Admin/Report/ReportsMaster.Master).</summary>
    public static class ServerSideConstants
    {
        public const string UserManagement = "userManagementInterface";
        public const string FeatureLicenses = "licenseStatusInSession";
        public const string DomainName = "userDomain";
        public const string ServerName = "userScopeDN";
        public const string LoggedInUser = "serviceAccountName";
        public const string UserDetails = "serviceAccountName";
        public const string ePassword = "servicePassword";
        public const string SessionError = "SessionError";
    }

    /// <summary>Session key of the licence request page (Admin/RequestLicense.aspx).</summary>
    public static class SessionKey
    {
        public const string UserManagement = "userManagementInterface";
    }

    /// <summary>Session keys of the help-desk permissions page (Admin/HelpDesk/Permissions.aspx).</summary>
    public static class Session_Keys
    {
        public const string session_ValidLicenseFeatures = "licenseStatusInSession";
        public const string session_licFeatureVal = "InstalledFeaturesCode";
    }

    /// <summary>Session keys of the user picker (Admin/SelectADUsers.ascx); read with ToString().</summary>
    public static class SessionItems
    {
        /// <summary>The root the picker searches under: the signed-in administrator's scope.</summary>
        public const string FirstSID = "userScopeDN";
    }

    /// <summary>Session key that marks a signed-in administrator (Admin/PassThroughAuthentication.aspx).</summary>
    public static class UserAccountManagerSessionKey
    {
        public const string UserPasswordSelfService = "userManagementInterface";
    }

    /// <summary>Session keys and addresses of the change-password-at-logon control
    /// (ChangePasswordAtLogon.ascx), which Admin/Login.aspx, Home.aspx and Login.aspx open when the password must change.</summary>
    public static class CommonServiceConstants
    {
        public const string PROPERTY_UserServiceConnection = "userManagementInterface";
        public const string SESSION_NameUserID = "serviceAccountName";
        public const string SESSION_Username = "serviceAccountName";
        public const string SESSION_ObjectId = "userScopeDN";
        public const string SESSION_LDAPServer = "userScopeDN";
        public const string SESSION_AccessInfo = "userDomain";
        public const string SESSION_ChangedPassword = "servicePassword";
        public const string SESSION_RedirectTo = "CallBackUrl";
        public const string SESSION_FormattingSyntax = "SESSION_FormattingSyntax";
        public const string SESSION_GeneralSettingsXML = "SESSION_GeneralSettingsXML";
        public const string SESSION_SkinFolderFullPath = "SESSION_SkinFolderFullPath";
        public const string SESSION_OtherInformation = "SESSION_OtherInformation";

        /// <summary>The CallBackUrl values Admin/Login.aspx and the end-user pages set, and where each goes.</summary>
        public const string URL_AlternateReferrer = "/UserPasswordResetSuite/Admin/Default.aspx";
        public const string URL_AlternateDefaultURL = "~/Admin/Default.aspx";
        public const string URL_SecondaryReferrer = "/UserPasswordResetSuite/Home.aspx";
        public const string URL_SecondaryDefaultURL = "~/Home.aspx";
        public const string URL_FairPasswordComparator = "/UserPasswordResetSuite/ChangePassword.aspx";
        public const string URL_ChangePasswordDefaultURL = "~/Login.aspx";
    }
}

namespace UserAccountManager.Admin
{
    /// <summary>Query, session and grid names of the auto-enrolment details control (Admin/AutoEnrolledDetails.ascx).</summary>
    public static class UserManagementConstant
    {
        public const string QueryStrAutoEnrolled = "autoEnrolled";
        public const string QueryStrAuotoEnrolledModify = "modify";
        public const string QueryStrResetMode = "resetMode";
        public const string SessionUserManagement = "userManagementInterface";
        public const string SessionResetPassword = "servicePassword";
        public const string SessionResetServerName = "userScopeDN";
        public const string SessionResetAdminID = "serviceAccountName";
        public const string SessionResetAdminPWD = "userDomain";
        public const string SessionTaskIDKey = SpecialSessionKey.TaskID;
        /// <summary>The start of a client call; the caller closes it with "');".</summary>
        public const string ScriptGetEnrolled = "GetEnrolled('";
        public const string STRING_Complete = "Complete";
        public const string STRING_GRID_ColumnHeader_ResolvedState = "State";
        public const string STRING_GRID_ColumnHeader_ResolvedMessage = "Message";
        public const string STRING_GRID_ColumnHeader_ResolvedNotEnrolled = "NotEnrolled";
        /// <summary>Global resource class (App_GlobalResources/ErrorMessages.resx).</summary>
        public const string STRING_DropMsg = "ErrorMessages";
        public const string STRING_EventArgumentTag_Enrollment = "Enrollment";
        public const string STRING_EventArgumentTag_Reserved = "Reserved";
    }

    /// <summary>Session keys, column names and texts of the schedule list (Admin/Schedules/SheduleReports.ascx)
    /// and of the policy tab controls.</summary>
    public static class UMResource
    {
        public const string U_PWD_MGM_OBJECT_NAME = "userManagementInterface";
        public const string U_PWD_REPORT_CALL_PASSWORD = "servicePassword";
        public const string U_PWD_SITEDN_FORMCONFIGAPP = "userScopeDN";
        public const string U_PWD_SERVICEDN_FORMCONFIGAPP = "serviceAccountName";
        public const string U_PWD_CONNECTIONURI = "userDomain";
        /// <summary>The policy being edited, as Admin/SelfServicePolicy.aspx stores it.</summary>
        public const string U_PWD_POLICY_SETTINGS = UserPasswordSelfServiceCommon.Constants.SELECTED_RESET_POLICY;
        public const string U_PWD_SESSION_OBJECT_NAME = "userManagementInterface";
        public const string U_PWD_SCHEDULER_DATATABLE = "U_PWD_SCHEDULER_DATATABLE";

        public const string U_PWD_LOGIN_URI = "~/Admin/Login.aspx";
        public const string U_PWD_OVERVIEW_URI = "~/Admin/Schedules/Schedule.aspx?TaskID=" + UserPasswordSelfServiceCommon.Constants.NEW;
        /// <summary>Global resource class (App_GlobalResources/ErrorMessages.resx).</summary>
        public const string RESOURCE_FILE_NAME = "ErrorMessages";

        public const string U_PWD_SCHEDULENAME = "ScheduleName";
        public const string U_PWD_JOBNAME = "JobName";
        public const string U_PWD_DESCRIPTIONNAME = "Description";
        public const string U_PWD_TIMENAME = "Time";
        public const string U_PWD_SCHEDULEDMAILIDS = "MailIds";
        public const string U_PWD_NEXTRUN = "NextRun";
        public const string U_PWD_LASTRUN = "LastRun";
        public const string U_PWD_STATUS = "Status";
        public const string U_PWD_SCHEDULE_ID = "ScheduleId";

        /// <summary>Local resource keys.</summary>
        public const string U_PWD_FIRST = "First";
        public const string U_PWD_SECOND = "Second";
        public const string U_PWD_THIRD = "Third";
        public const string U_PWD_FOURTH = "Fourth";
        public const string U_PWD_LAST = "Last";
        public const string U_PWD_EVERYMONTH = "EveryMonth";

        /// <summary>Grid filter menu texts.</summary>
        public const string U_PWD_FILTER_REFRESH_CLEAR_TOOLTIP = "Clear filter";
        public const string U_PWD_FILTER_CONTAINS = "Contains";
        public const string U_PWD_FILTER_DOES_NOT_CONTAINS = "DoesNotContain";
        public const string U_PWD_FILTER_EMPTY = "IsEmpty";
        public const string U_PWD_FILTER_NO_FILTER_SET = "NoFilter";
        public const string U_PWD_FILTER_NOT_EMPTY = "NotIsEmpty";
        public const string U_PWD_FILTER_NOT_NULL = "NotIsNull";

        public const string Success_TD_Span = "<span class=\"successmessage\"></span>";
        public const string Error_TD_Span = "<span class=\"failure\"></span>";
        public const string SCHEDULE_MARK = ", ";
        public const string U_PWD_SPACE = " ";
        public const string U_PWD_SCHEDULEDGENERATED = "The schedule has run. ";
        public const string U_PWD_DELETE = "Deleting schedule";
        public const string DELETE = "Delete";
        public const string M_HTTP_CONTEXT_ITEMS_CLEAR = "HttpContext items cleared";
        public const string M_SESSION_CLEAR = "Session cleared";
    }
}
