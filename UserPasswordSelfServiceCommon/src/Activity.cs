/*
 * Names the product's activities, which cover user actions, the notifications they trigger, failed
 * attempts and failed schedules.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// List of activities
    /// </summary>
    // Need to maintain the same order
    public enum Activity
    {
        /// <summary>
        /// Each code is set explicitly, so a member keeps its number even if lines move. Enroll at
        /// 0 is also the value of an unset field.
        /// </summary>
        Enroll = 0,
        ResetPassword = 1,
        ChangePassword = 2,
        UnlockAccount = 3,
        PasswordExpireNotificationToUser = 4,
        PasswordExpireNotificationToManager = 5,
        ResetPasswordNotification = 6,
        EnrollmentNotification = 7,
        ChangePasswordNotification = 8,
        ResetPasswordFailedAttempt = 9,
        UnlockAccountFailedAttempt = 10,
        SelfServiceAll = 11,
        SelfUpdate = 12,
        ScheduleFailed = 13,
        // Names the web pages use, from another revision of this enum.
        EnrollmentAll = 14,
        None = 15,
        PasswordManager = 16,
        PasswordSync = 17,
        RepeatUserAccess = 18
    }
}
