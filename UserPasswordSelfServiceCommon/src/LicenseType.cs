/*
 * Lists licence editions for each mode plus combined editions. Numbers are explicit, so ComboBasic
 * is 8, after InvalidLicense at 7, rather than next to Combo.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Types of the license available for different functional modes
    /// </summary>
    public enum LicenseType
    {
        HelpDeskStandard = 0,
        HelpDeskProfessional = 1,
        SelfServiceStarter = 2,
        SelfServiceStandard = 3,
        SelfServiceProfessional = 4,
        SelfUpdateStandard = 5,
        Combo = 6,
        InvalidLicense = 7,
        ComboBasic = 8
    }
}
