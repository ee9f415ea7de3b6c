/*
 * Session keys of the help-desk pages and of the scope picker (SelectScopePage.aspx, Admin/HelpDesk/*,
 * HelpDesk/HelpDesk.master, Admin/SpecialInstruction.aspx); some callers add ToString(). Keys of a
 * slot that Admin/Login.aspx fills hold the key it writes; where a page passes a key to a service
 * member, the key follows the parameter it fills. SelectScopePage.aspx writes the user, domain,
 * scope and management object of the scope it picks into the same slots.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>Session keys of the help-desk and scope-picker pages.</summary>
    public static class SessionVariables
    {
        public const string UserManagement = "userManagementInterface";
        public const string ObjIUserManagement = "userManagementInterface";
        public const string RemotingObj = "userManagementInterface";
        public const string HelpDeskManagement = "iHelpDeskManagement";
        public const string ObjIHelpDeskManagement = "iHelpDeskManagement";
        public const string UserName = "serviceAccountName";
        public const string LoginName = "serviceAccountName";
        public const string ConnectAsValue = "serviceAccountName";
        public const string Part_Of_AdminUserName_And_Domain = "userDomain";
        public const string UserDistinguishedName = "userDomain";
        /// <summary>Passed as the administrator's domain to IHelpDeskManagement.SaveHelpDeskSettings.</summary>
        public const string Password = "userDomain";
        public const string DomainName = "userScopeDN";
        public const string SelectedScopeIndex = "userScopeDN";
        public const string HelpDeskObject = "userScopeDN";
        public const string PasswordPlain = "servicePassword";
        public const string Part_Of_AdminPassword = "servicePassword";
        public const string HelpDeskSymKey = "servicePassword";
        public const string DicLicenseFeatures = "licenseStatusInSession";
        public const string LicenseStatuses = "licenseStatusInSession";
        public const string LicenseFeatureType = "InstalledFeaturesCode";
        /// <summary>Basic.CheckLicense takes the IUserManagement object.</summary>
        public const string UserType = "userManagementInterface";
        public const string LicenseErrorCodes = "userManagementInterface";
        public const string UserNameOrgin = "userManagementInterface";
        /// <summary>The page to return to, as Admin/AgentInstallation.aspx and others store it.</summary>
        public const string RedirectUrl = "RedirectUrl";
        public const string ReturnURL = "RedirectUrl";
        public const string Url = "RedirectUrl";
        public const string CurrentPage = "RedirectUrl";
        public const string HelpDeskPermissions = "HelpDeskPermissions";
        public const string MailConfiguration = "MailConfiguration";
        public const string PolicySettings = "PolicySettings";
        public const string UserSelectLanguage = "UserSelectLanguage";
    }
}
