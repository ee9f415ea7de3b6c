/*
 * Display names of the report types, read from the resource file WspValueRes.resx.
 */
using System.Resources;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Exposes each display string as a read-only static property whose getter looks up the key
    /// spelled like the property through one shared ResourceManager. No value is cached: each read
    /// calls GetString again, which picks the text for the current thread's UI culture, so one
    /// property can return different text on different threads. A key missing from the resources
    /// yields null, not an exception.
    /// </summary>
    public static class WspValueRes
    {
        /// <summary>
        /// The base name must match the namespace-qualified name of the embedded resource in this
        /// class's assembly, or the first property read throws MissingManifestResourceException.
        /// One instance serves all callers.
        /// </summary>
        private static readonly ResourceManager resourceManager =
            new ResourceManager("UserPasswordSelfServiceCommon.WspValueRes", typeof(WspValueRes).Assembly);

        /// <summary>
        /// Each key is a literal copy of its property name, so renaming a property leaves its
        /// lookup unchanged, while editing the key string breaks it.
        /// </summary>
        public static string UnlockAccountSelfService { get { return resourceManager.GetString("UnlockAccountSelfService"); } }
        public static string ResetPasswordSelfService { get { return resourceManager.GetString("ResetPasswordSelfService"); } }
        public static string ChangePasswordSelfService { get { return resourceManager.GetString("ChangePasswordSelfService"); } }
        public static string User_account_profiles_enrolled { get { return resourceManager.GetString("User_account_profiles_enrolled"); } }
        public static string User_account_profiles_unenrolled { get { return resourceManager.GetString("User_account_profiles_unenrolled"); } }
        public static string Failed_password_reset_attempts { get { return resourceManager.GetString("Failed_password_reset_attempts"); } }
        public static string ActiveDirectoryParameters_FailedAccUnlockAttempts { get { return resourceManager.GetString("ActiveDirectoryParameters_FailedAccUnlockAttempts"); } }
        public static string Self_Service { get { return resourceManager.GetString("Self_Service"); } }
        public static string UnlockAccountHelpDesk { get { return resourceManager.GetString("UnlockAccountHelpDesk"); } }
        public static string ResetPasswordHelpDesk { get { return resourceManager.GetString("ResetPasswordHelpDesk"); } }
        public static string Help_Desk_Menu_Name { get { return resourceManager.GetString("Help_Desk_Menu_Name"); } }
        public static string Enabled_users { get { return resourceManager.GetString("Enabled_users"); } }
        public static string Disabled_users { get { return resourceManager.GetString("Disabled_users"); } }
        public static string Unlocked_users { get { return resourceManager.GetString("Unlocked_users"); } }
        public static string Locked_users { get { return resourceManager.GetString("Locked_users"); } }
        public static string PasswordChange_ExpiredPasswordAccountsOnly { get { return resourceManager.GetString("PasswordChange_ExpiredPasswordAccountsOnly"); } }
        public static string Soon_toexpire_password { get { return resourceManager.GetString("Soon_toexpire_password"); } }
        public static string Inactive_users { get { return resourceManager.GetString("Inactive_users"); } }
        public static string Reports_Menu_Name { get { return resourceManager.GetString("Reports_Menu_Name"); } }
        public static string SelfServiceAudit { get { return resourceManager.GetString("SelfServiceAudit"); } }
        public static string HelpDeskAudit { get { return resourceManager.GetString("HelpDeskAudit"); } }
        public static string Users_Groups { get { return resourceManager.GetString("Users_Groups"); } }
        /// <summary>
        /// Like the others, this reads the key exactly as written, so the resources must hold an
        /// entry named OUs.
        /// </summary>
        public static string OUs { get { return resourceManager.GetString("OUs"); } }
    }
}
