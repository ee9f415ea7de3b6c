/*
 * Names each kind of notification mail with a fixed number, from password-change and enrollment
 * notices to expiry, help-desk and email-verification messages. PasswordChangeNotification at 0 is
 * also the default of an unset value.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Types of Notifications
    /// </summary>
    public enum MailConfigurationType
    {
        // Need to maintain the same order
        PasswordChangeNotification = 0,
        EnrollmentNotification = 1,
        ExpiredUserNotification = 2,
        PasswordResetNotification = 3,
        SoonToExpireManagerNotification = 4,
        SoonToExpireUserNotification = 5,
        UnenrolledUsersNotification = 6,
        PolicyModifyNotification = 7,
        HelpDeskResetNotification = 8,
        HelpDeskUnlockNotification = 9,
        EmailVerification = 10
    }
}
