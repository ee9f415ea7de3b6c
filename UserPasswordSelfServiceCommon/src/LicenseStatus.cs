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
        Invalid = 4,
        // Names the web pages use, from another revision of this enum.
        ACTIVATED = 5,
        AboutToExpire = 6,
        AboutToExpired = 7,
        Activated = 8,
        Active = 9,
        Allowed = 10,
        Available = 11,
        Bind = 12,
        Correct = 13,
        ERROR_USERCOUNT_EXCEEDED = 14,
        EnableTested = 15,
        Enabled = 16,
        ExpiredButInGracePeriodState = 17,
        Expiring = 18,
        GRACE_PERIOD = 19,
        Grace = 20,
        InTrialPeriod = 21,
        InUse = 22,
        LicenseFound = 23,
        Licensed = 24,
        Limitation = 25,
        OK = 26,
        Success = 27,
        Testing = 28,
        Trial = 29,
        ValidRolloverAdd = 30,
        active = 31,
        trial = 32
    }
}
