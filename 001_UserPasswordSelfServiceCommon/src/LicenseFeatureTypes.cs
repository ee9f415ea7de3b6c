/*
 * Lists licence features as bit values, so SelfService combined with HelpDesk gives 9.
 */
namespace UserPasswordSelfServiceCommon
{
    public enum LicenseFeatureTypes
    {
        SelfService = 1,
        SelfUpdate = 2,
        AgentInstallation = 4,
        HelpDesk = 8,
        Reports = 16
    }
}
