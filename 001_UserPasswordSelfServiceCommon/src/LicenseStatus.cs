/*
 * Gives the outcome of a licence check. An unset value defaults to Expired (0).
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Enum for License Status
    /// </summary>
    public enum LicenseStatus
    {
        Expired = 0,
        OutDated = 1,
        Upgrade = 2,
        Valid = 3,
        Invalid = 4
    }
}
