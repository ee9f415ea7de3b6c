/*
 * Distinguishes a normal setup install from an evaluation install.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Installation Modes of Product
    /// </summary>
    public enum InstallationMode
    {
        Setup = 0,
        EvaluationMode = 1,
        // Names the web pages use, from another revision of this enum.
        Automation = 2,
        CentralManagement = 3,
        Express = 4,
        Failover = 5,
        HELPDESK = 6,
        Independent = 7,
        Legacy = 8,
        Local = 9,
        LocalSettings = 10,
        PreLoginRole = 11,
        Remote = 12,
        SERVER = 13,
        SeparatedDB = 14,
        Standard = 16,
        UserProfilePortal = 17
    }
}
