/*
 * Gathers the web site's shared enumerations: form field kinds, directory object and scope kinds,
 * page sections, password-policy parts, reset methods, report kinds and export formats, result
 * codes, settings sections and storage modes. Each member carries an explicit number, so its
 * integer form stays fixed whatever its position. Several lists reuse names under different
 * numbers, so values must be converted between lists by name, not by casting the integer.
 */
using System;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Kinds of form field a page can render, including a user search box and a photo. Textbox at 0
    /// is the default.
    /// </summary>
    public enum NewFormat
    {
        Textbox = 0,
        Multilinetextbox = 1,
        Dropdown = 2,
        Radiobutton = 3,
        Checkbox = 4,
        Usersearchbox = 5,
        Photo = 6
    }

    /// <summary>
    /// Kinds of directory object. Group is 0 here but 1 in ScopeType, so casting 0 from one list to
    /// the other turns a group into a user.
    /// </summary>
    public enum ObjectType
    {
        Group = 0,
        User = 1,
        OU = 2,
        Domain = 3
    }

    /// <summary>
    /// Regions of a page that can be addressed one by one, such as logout, navigation strip,
    /// language bar and search.
    /// </summary>
    public enum PageSections
    {
        LogOut = 0,
        Content = 1,
        NavigationStrip = 2,
        LanguageBar = 3,
        Logo = 4,
        Title = 5,
        Search = 6,
        PageTitle = 7
    }

    /// <summary>
    /// Parts of a password policy. PwdLastSet and PasswordHistory sit beside the length, age and
    /// complexity rules.
    /// </summary>
    public enum PasswordPolicyComponents
    {
        MinPwdLength = 0,
        MaxPwdAge = 1,
        MinPwdAge = 2,
        ComplexityEnabled = 3,
        PwdLastSet = 4,
        PasswordHistory = 5
    }

    /// <summary>
    /// Ways a user can prove identity before a reset: security answers, a code sent to a mobile, or
    /// email verification.
    /// </summary>
    public enum PasswordResetMethods
    {
        SecurityQuestions = 0,
        MobileCode = 1,
        EmailVerification = 2
    }

    



    /// <summary>
    /// Tells whether the regular expression setting is the default one or customised.
    /// </summary>
    public enum RegExpSetting
    {
        Default = 0,
        Customize = 1,
        RegExp = 2
    }

    /// <summary>
    /// File formats for reports. excel is 1 here while WebExportType puts Excel at 2, so convert
    /// between them by name.
    /// </summary>
    public enum ReportFileType
    {
        csv = 0,
        excel = 1,
        pdf = 2
    }

    /// <summary>
    /// Categories of the report
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// Values run without gaps from 0 to 32. The blank lines only group related reports and do
        /// not affect numbering.
        /// </summary>
        AllUsers = 0,
        AllDeletedUsers = 1,
        EnrolledUsers = 2,
        UnEnrolledUsers = 3,
        EnabledUsers = 4,
        DisabledUsers = 5,
        LockedOutUsers = 6,
        UnlockedUsers = 7,

        PasswordExpiredUsers = 8,
        PasswordSoonToExpire = 9,

        PasswordChangedUsers = 10,
        Reports = 11,
        /// <summary>
        /// SelfServiceAudit and HelpDeskAudit match AuditType's SelfService and HelpDesk in name
        /// only. Their numbers are 12 and 13, not 0 and 1.
        /// </summary>
        SelfServiceAudit = 12,
        HelpDeskAudit = 13,

        RecentlyCreatedUsers = 14,
        RecentlyDeletedUsers = 15,
        Managers = 16,
        UsersWithEmptyAttributes = 17,

        PasswordExpiresBetween = 18,

        SelfServiceResetPassword = 19,
        SelfServiceChangePassword = 20,
        SelfServiceUnlockAccount = 21,
        ResetPasswordFailedAttempt = 22,
        UnlockAccountFailedAttempt = 23,
        SelfServiceAll = 24,

        HelpDeskResetPassword = 25,
        HelpDeskUnlockAccount = 26,
        HelpDeskAll = 27,
        SelfServiceEnroll = 28,
        InactiveUsers = 29,
        AutoUnenroll = 30,
        ScheduleFailures = 31,
        SelfUpdate = 32,
    }

    /// <summary>
    /// Scope levels from a single user up to a domain. User is 0 here, while ObjectType has User at
    /// 1.
    /// </summary>
    public enum ScopeType
    {
        User = 0,
        Group = 1,
        OU = 2,
        Domain = 3
    }

    /// <summary>
    /// Member names are spelled as directory attribute names, so ToString() on a member gives that
    /// exact text. Renaming a member changes the text it yields.
    /// </summary>
    public enum SelfUpdateAttribute
    {
        givenname = 0,
        sn = 1,
        initials = 2,
        displayname = 3,
        description = 4,
        physicaldeliveryofficename = 5,
        telephoneNumber = 6,
        othertelephone = 7,
        mail = 8,
        wwwhomepage = 9,
        url = 10,
        streetaddress = 11,
        co = 12,
        postofficebox = 13,
        l = 14,
        postalcode = 15,
        st = 16,
        homephone = 17,
        otherhomephone = 18,
        pager = 19,
        otherpager = 20,
        mobile = 21,
        othermobile = 22,
        facsimiletelephonenumber = 23,
        otherfacsimiletelephonenumber = 24,
        ipphone = 25,
        otheripphone = 26,
        info = 27,
        title = 28,
        department = 29,
        company = 30,
        manager = 31
    }
    //Constants with integer values
    public enum ServiceCodes
    {
        /// <summary>
        /// Codes run without gaps from 0 to 89 and mix outcomes, error reasons, licence states and
        /// password-rule entries with plain words such as Name, Status, Code, Message and User.
        /// Exception at 0 is also the default of an unset value.
        /// </summary>
        Exception = 0,
        EnrollmentCompleted = 1,
        BadPassword = 2,
        NotEnrolledUser = 3,
        InvalidUserName = 4,
        WrongAnswer = 5,
        PasswordResetted = 6,
        PasswordChanged = 7,
        SessionTimeOut = 8,
        UnlockedSuccessfully = 9,
        TryAfterNminutes = 10,
        ResetLockOutError = 11,
        InvalidLicense = 12,
        UpgradeLicence = 13,
        OutDatedLicense = 14,
        SoonToExpireLicense = 15,
        CantFindLicense = 16,
        LicenseNotFound = 17,
        LicenseExpiredWeb = 18,
        ResetLockOutDurationError = 19,
        RequestRestriction = 20,
        PrivilegeMessage = 21,
        MailSentSuccessfully = 22,
        NoPolicyAvailable = 23,
        SuccessfullyCompleted = 24,
        InstallationFailed = 25,
        RPCServerError = 26,
        FileAlreadyExists = 27,
        Name = 28,
        Status = 29,
        Code = 30,
        Message = 31,
        MinimumAnswerLengthNotSatisfied = 32,
        User = 33,
        MailFormatIncorrect = 34,
        BodyMustContainCode = 35,
        InvalidNumber = 36,
        FieldsCannotBeEmpty = 37,
        MobileNumberEmpty = 38,
        MobileCodeSent = 39,
        Success = 40,
        Failed = 41,
        NotAuthorizedUser = 42,
        MinAnsLengthCannotBeEmpty = 43,
        InvalidMinAnsLength = 44,
        QuestionCannotBeEmpty = 45,
        InvalidPolicyFormat = 46,
        InvalidLayoutFormat = 47,
        PolicyNameAlreadyExists = 48,
        LayoutNameAlreadyExists = 49,
        NotEnrolledWithAllQuestions = 50,
        SMTPSettingsCannotBeEmpty = 51,
        MailServerNotConfigured = 52,
        Unknown = 53,
        InstallationStatus = 54,
        CleanedUpEnrollmentData = 55,
        EnrollmentSkipped = 56,
        Licensefeature = 57,
        NoOfLicenseExceed = 58,
        NoOfLicenseExceedsAdmin = 59,
        NoOfLicenseExceedsHelpdesk = 60,
        TheUserDoesNotComesUnderThisPolicy = 61,
        PasswordMinimumLength = 62,
        PasswordComplexityEnabled = 63,
        /// <summary>
        /// The four complexity categories hold consecutive codes 64 to 67, one above
        /// PasswordComplexityEnabled at 63.
        /// </summary>
        PasswordComplexityFirstCategory = 64,
        PasswordComplexitySecondCategory = 65,
        PasswordComplexityThirdCategory = 66,
        PasswordComplexityFourthCategory = 67,
        PasswordMaximumAge = 68,
        LockedUser = 69,
        DisabledUser = 70,
        PasswordExpiredUser = 71,
        PasswordChangeAtNextLogonSet = 72,
        AccountExpired = 73,
        DomainMinPasswordError = 74,
        EnrollmentDataNotFound = 75,
        MailSent = 76,
        UnauthorizedAccessException = 77,
        CouldNotFindSchedule = 78,
        LicenseNotApplicable = 79,
        TrialLicense = 80,
        TrialSessionExpired = 81,
        AccountLockedOnReset = 82,
        UrlAccessPeriodExpired = 83,
        UrlNotValid = 84,
        MailIdNotConfigured = 85,
        EmailVerificationSent = 86,
        PasswordResetLinkPartiallySent =87,
        NotLicensedUser = 88,
        NotLicensedManagedUser = 89
    }

    /// <summary>
    /// Tells whether the service login account is an existing, selected one or a new one to create.
    /// </summary>
    public enum ServiceLoginUser
    {
        select = 0,
        create = 1
    }

    /// <summary>
    /// Sections of the settings, named in lowercase. Mail server settings appear twice, as the main
    /// ones at 1 and the alternate ones at 4.
    /// </summary>
    public enum SettingsElements
    {
        generalsettings = 0,
        mailserversettings = 1,
        mailconfigurationsettings = 2,
        schedules = 3,
        alternatemailserversettings = 4
    }

    /// <summary>
    /// Tells which step a special instruction applies to: the first, every one, or the last.
    /// </summary>
    public enum SpecialInstructionStep
    {
        First = 0,
        Every = 1,
        Last = 2
    }

    /// <summary>
    /// Tells where product data is stored, in the directory itself or on the file system.
    /// ActiveDirectory is the default at 0.
    /// </summary>
    public enum StorageMode
    {
        ActiveDirectory = 0,
        FileSystem = 1
    }

    /// <summary>
    /// Tabs that group attributes: general, address, telephones and organization.
    /// </summary>
    public enum TabName
    {
        General = 0,
        Address = 1,
        Telephones = 2,
        Organization = 3
    }

    /// <summary>
    /// Tells whether the user-must-change-password option is shown, enabled or disabled. Show is
    /// the default at 0.
    /// </summary>
    public enum UserMustChangePasswordAtNextLogon
    {
    	Show = 0,
    	Enable = 1,
    	Disable = 2
    }

    /// <summary>
    /// Export formats for the web pages. PDF is 1 here, while ReportFileType gives pdf 2.
    /// </summary>
    public enum WebExportType
    {
        CSV = 0,
        PDF = 1,
        Excel = 2
    }
}
