/*
 * Lists licence features as bit values, so SelfService combined with HelpDesk gives 9.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// No [Flags] attribute is applied, so ToString on a combined code such as 9 returns "9" rather
    /// than member names, and combinations are tested with a mask, e.g. (code &amp; 8) != 0 for
    /// HelpDesk.
    /// </summary>
    public enum LicenseFeatureTypes
    {
        /// <summary>
        /// The first five values are distinct single bits, so any mix of them has its own sum from
        /// 1 to 31.
        /// </summary>
        SelfService = 1,
        SelfUpdate = 2,
        AgentInstallation = 4,
        HelpDesk = 8,
        Reports = 16,
        // Names the web pages use, from another revision of this enum.
        ADSSelfServicePassReset = 100,
        /// <summary>
        /// 101 is not defined; values from 100 up are ordinary numbers, and 100 &amp; 4 is 4, so
        /// they only make sense compared for equality, not masked.
        /// </summary>
        AccountManagementAdmin = 102,
        AccountUnlockFeature = 103,
        AdManagement = 104,
        Administration = 105,
        AdvancedMonitoring = 106,
        Basic = 107,
        Certificate = 108,
        ChallengeAndResponse = 109,
        ConfigurationWizard = 110,
        DualFactorAuthentication = 111,
        EndUser = 112,
        Enrollment = 113,
        ExternalUser = 114,
        ITHelpDeskUser = 115,
        LicAuditSearchAlerts = 116,
        LicAuditingTrends = 117,
        LicInventory = 118,
        OldLicense = 119,
        PASSWORD_CHANGE = 120,
        PasswordManagement = 121,
        PasswordPolicyExceptions = 122,
        PasswordReset = 123,
        PasswordSelfService = 124,
        Policy = 125,
        ProtectBuiltInAdmin = 126,
        ProtectEnterpriseAdmin = 127,
        Reset = 128,
        ResetPasswordOwn = 129,
        Resource_Editor = 130,
        SELFSERVICE_LICENSE = 131,
        SelfReset = 132,
        SelfServiceUserAgent = 133,
        ServerAdministrator = 134,
        Unified = 135,
        UnlockAccount = 136,
        UnlockAccounts = 137,
        User = 138,
        UserDetail = 139,
        UserManagement = 140,
        UserMigration = 141,
        UserSelfServiceAdmin = 142,
        UserSettings = 143,
        User_Self_Service = 144
    }
}
