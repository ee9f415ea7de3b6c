/*
 * Lists product modes as bit values. All is its own bit 8, while combining 1, 2 and 4 gives 7,
 * which is not All.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Functional Modes of Product
    /// </summary>
    // Need to Maintain the same order and the value should be in power of 2
    public enum FunctionalMode
    {
        SelfService = 1,
        HelpDesk = 2,
        SelfUpdate = 4,
        All = 8,
        ImportFeatures = SelfService | HelpDesk | SelfUpdate,
        // Names the web pages use, from another revision of this enum.
        Basic = 101,
        Certificate = 102,
        ChangePassword = 103,
        ContactBased = 104,
        Desktop = 105,
        EndUser = 106,
        EnterpriseEdition = 107,
        IT360 = 108,
        Live = 109,
        PUSubscribed = 110,
        Password = 111,
        PasswordManagement = 112,
        PasswordReset = 113,
        PasswordSelfService = 114,
        PasswordSynchronization = 115,
        Reporting = 116,
        ResetPassword = 117,
        SELFSERVICE_ADREADER = 118,
        SELFSERVICE_GROUP_ATTRIBUTES = 119,
        SELF_UPDATE_EXTENSION_MODE = 120,
        Simulation = 121,
        SmartCard = 122,
        Unified = 123,
        UserManagement = 124,
        UserSettings = 125,
        Users = 126
    }
}
