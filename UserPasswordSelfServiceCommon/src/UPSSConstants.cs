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
        Photo = 6,
        // Names the web pages use, from another revision of this enum.
        Image = 7,
        Search = 8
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
        PageTitle = 7,
        // Names the web pages use, from another revision of this enum.
        ChangePasswordSection = 8,
        CompanyLogo = 9,
        CompanyName = 10,
        HomePage = 11,
        Image = 12,
        Languages = 13,
        Login = 14,
        SelfService = 15,
        UAMLogo = 16,
        UAMTitle = 17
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
        PasswordHistory = 5,
        // Names the web pages use, from another revision of this enum.
        CharacterTypesMandatory = 6,
        MinimumChange = 7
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
        pdf = 2,
        // Names the web pages use, from another revision of this enum.
        XML = 3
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
        // Names the web pages use, from another revision of this enum.
        ADSecRevu = 33,
        ADUsers = 34,
        AccessCodeDistribution = 35,
        AccessCodeDistributionUsage = 36,
        AccountCreatedToday = 37,
        AccountDeletedToday = 38,
        AccountDisabledToday = 39,
        AccountUnlockedToday = 40,
        AccountsUnusedForSpecifiedDays = 41,
        AdmActj = 42,
        AdministratorActivityByAdminLastMonth = 43,
        AdministratorActivityByAdminLastWeek = 44,
        AdministratorActivityByAdminYesterday = 45,
        AdministratorActivityToday = 46,
        AdvanceModuleAccountUnlock = 47,
        AdvanceModulePasswordReset = 48,
        ChallengeResponseEnrollmentUsageStatusPerApplicationPerPeriod = 49,
        ChgPwdLog = 50,
        ChgPwdSch = 51,
        Coverage = 52,
        CurrentEnrollmentSummary = 53,
        DaysSinceLastPasswordSetNow = 54,
        ECRIdentityActivities = 55,
        ECRIdentityActivitiesBackup = 56,
        EmailAddressValidationFailureUsage = 57,
        EnrollmentAbandonmentUsage = 58,
        EnrollmentDetail = 59,
        EnrollmentSummary = 60,
        EnrollmentUsageSummary = 61,
        ExpireAfter = 62,
        ExpireAgeBefore = 63,
        ExpireAgeOfMaximumPasswordAgeMinusMinimumPasswordAge = 64,
        ExpireNextSevenDays = 65,
        ExpireNextSevenDaysEmailNotification = 66,
        ExpireNextSevenDaysNoEmailNotification = 67,
        ExpireNextThirtyDays = 68,
        ExpireNextThirtyDaysEmailNotification = 69,
        ExpireToday = 70,
        GeneralReport_ADChanges = 71,
        GeneralReport_RegisteredMethods = 72,
        GeneralReport_UserCalenderEvents = 73,
        GeneralReport_UserLockoutInfo = 74,
        GeneralReport_UserPasswordChange = 75,
        GeneralReport_UserPasswordHistory = 76,
        GeneralReport_UserPasswordReset = 77,
        GeneralReport_UserStatus = 78,
        GeneralReports = 79,
        GeneralReports_CalenderDateCondition = 80,
        GroupMemberships = 81,
        HelpDeskReports = 82,
        HelpdeskPasswordResetsPerAdminPerPeriod = 83,
        IdentityActivities = 84,
        IdentityActivitiesBackup = 85,
        IdentityQuestionReport = 86,
        InvalidLoginsPerPeriod = 87,
        LoginNamesPerPeriod = 88,
        MostFailedEmailAddress = 89,
        MostFailedUser = 90,
        MostUsedEmailAddress = 91,
        MostUsedUser = 92,
        NoOfAccountUnlocksByHelpdeskAdmins = 93,
        NoOfAccountUnlocksByUsers = 94,
        NoOfEnrollmentsByUsers = 95,
        NoOfPInUseEnrollmentsByHelpdeskAdmins = 96,
        NoOfPasswordResetsByHelpdeskAdmins = 97,
        NoOfPasswordsResetsByUsers = 98,
        OTPEnrollmentUsageStatusPerApplicationPerPeriod = 99,
        OrgStruct = 100,
        PINEnrollmentUsageStatusPerApplicationPerPeriod = 101,
        PINUsageStatusPerApplicationPerPeriod = 102,
        PasswordChangedToday = 103,
        PasswordLastChanged = 104,
        PasswordResetLog = 105,
        PasswordResetSch = 106,
        PasswordResetToday = 107,
        PasswordSyncAbandonmentUsage = 108,
        PasswordSyncSummary = 109,
        PasswordSyncUsage = 110,
        ReadAccessWriteAccessByHelpdeskAdmins = 111,
        RepeatUserAccessTotal = 112,
        RepeatUserAccessUsage = 113,
        RepeatUserAccessUsageSummary = 114,
        ScheduleFailuresAudit = 115,
        SelfServiceLog = 116,
        SelfServiceReports = 117,
        SelfServiceResetUnlockSummary = 118,
        SelfServiceResetUnlockUsage = 119,
        SelfServiceResetUnlockUsageSummary = 120,
        SelfServiceSch = 121,
        SelfService_UserRegistration = 122,
        SelfService_UserTransactions = 123,
        SoonToExpirePasswordWithDays = 124,
        UsageStatusPerApplicationPerPeriod = 125,
        UserLoginsPerPeriod = 126,
        UserPasswordResetsPerPeriod = 127,
        UserProperties = 128,
        ValidLoginsPerPeriod = 129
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
        Domain = 3,
        // Names the web pages use, from another revision of this enum.
        ADSite = 4,
        ADSiteOrStandaloneConnector = 5,
        ADUserOrGroup = 6,
        Computers = 7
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
        NotLicensedManagedUser = 89,
        // Names the web pages use, from another revision of this enum.
        AllOrNoneThreeFieldsRequired = 90,
        BadPasswordCount = 91,
        ChangePasswordFailedWithError = 92,
        DefaultSMTPSettingsNotConfigured = 93,
        Duplicate = 94,
        DuplicateDescription = 95,
        E0002 = 96,
        E0051 = 97,
        E0072 = 98,
        E0074 = 99,
        E0084 = 100,
        E0085 = 101,
        ERROR = 102,
        EmptyDataForIsEmptyQuestion = 103,
        EmptyDataForMinAnsLengh = 104,
        Enabled = 105,
        ErrServiceFailed = 107,
        Err_LicenseExpired = 108,
        Err_LicenseNotApplicableForUser = 109,
        Err_PolicyChanged = 110,
        ErrorInForceChangePasswordFalse = 111,
        ErrorsLoadingDataFromAD = 112,
        ExceededFevaluationAccounts = 113,
        FeatureDisable = 115,
        FeatureDisabled = 116,
        FreeLicenseIsFull = 117,
        GetSupportedLanguagesFailed = 118,
        IncorrectPassword = 119,
        InvalidUser = 120,
        LICENSE_PASSWORD_CHANGE_USER_COUNT_EXCEEDED = 121,
        LICENSE_VALIDATION_FAILED = 122,
        LicenceAboutToExpire = 123,
        LicenceInitiationDate = 124,
        LicenseFeatureRequired = 125,
        LicenseIsFree = 126,
        LimitExceeds = 127,
        LockedTillTimeOut = 128,
        MOBIL_CODE_BODY_NO_CODE_STRING = 129,
        MobileCodeSend = 130,
        MobileVerificationSend = 131,
        ModuleUnavailable = 132,
        NONE = 133,
        NameFormatRegexNotMatch = 134,
        NoConnection = 135,
        NoError = 136,
        NotFound = 137,
        NotFoundDescription = 138,
        NotifyWithMessage = 139,
        OTPCodeIsRequired = 140,
        PRIMARY_MAILOBJECT_NOT_CONFIGURED = 141,
        PackageChangePasswordWithMinimumPassedDays = 142,
        PackageFailedWithCustomCode = 143,
        PackageWithoutConnection = 144,
        PassportDocumentationNotAvaialable = 145,
        PassportImageNotAvaialable = 146,
        PassportPhotoMatchingFailed = 147,
        PasswordHistoryCheckWithMinimumPassedDays = 148,
        PasswordPolicyComplexity = 149,
        PasswordPolicyHistory = 150,
        PasswordPolicyLowerCase = 151,
        PasswordPolicyNumeric = 152,
        PasswordPolicySpecialCharacters = 153,
        PasswordPolicyUpperCase = 154,
        PasswordVerficationFailedDueToOwnership = 155,
        PolicyChanged = 156,
        ResetLinkExpired = 158,
        ResetPasswordFailedWithError = 159,
        SCHEDULE_RUN_SUCCESS = 160,
        SERVICE_NEED_TO_CHANGE_PASSWORD = 161,
        SERVICE_NO_CHANGES = 162,
        SERVICE_RESULT_240 = 163,
        SMTPServerAndUserNameRequired = 164,
        SetPasswordSuccessfulLocked = 165,
        UnEnrolled = 166,
        UserMatchWithPersonalQuestion = 167,
        UserNameNotValid = 168,
        UserNotExists = 169,
        UserPolicyGotChanged = 170,
        WrongFormatMinAnsLengh = 171,
        accountLocked = 172,
        accountWaitUnlock = 173,
        attributeInvalid = 174,
        attributeMandatory = 175,
        attributeMaxLength = 176,
        attributeMinLength = 177,
        attributeValueExists = 178,
        generalMessage = 179,
        invalidObject = 180,
        isEmailAdded = 181,
        isMobileAdded = 182,
        passwordComplexity = 184,
        passwordCorrect = 185,
        passwordMaxAge = 186,
        passwordMinAge = 187,
        passwordMinLength = 188,
        passwordMinLowercase = 189,
        passwordMinNumericChar = 190,
        passwordMinSpecialChar = 191,
        passwordMinUppercase = 192,
        // The service's own: an unlock asked for an account that is not locked out.
        AccountNotLocked = 193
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
