/*
 * The service contract that the web pages call through RemotingClient: scope and installation
 * details, settings, policies and layouts, sign-in, the end-user flows, directory look-ups,
 * reports, schedules, long-running tasks and the licence. Parameters follow the form that most
 * call sites use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceInterface
{
    /// <summary>
    /// The one service object that Program publishes over TCP remoting implements this and
    /// IHelpDeskManagement, and pages call it through RemotingClient proxies. Each argument and
    /// result therefore crosses the remoting channel and has to be serializable, which is why
    /// LongRunningTaskStatus carries the Serializable attribute. Members with the same signature in
    /// both interfaces, such as GetReport with an Activity, are served by a single public method.
    /// </summary>
    public interface IUserManagement
    {
        // Scope and installation
        string GetScopeDistinguishedName();
        /// <summary>
        /// SendInvitations writes this name as the domain of each EnrollmentNotification audit
        /// entry it logs after a mail is sent.
        /// </summary>
        string GetDomainName();
        string GetInstalledDomain();
        string GetInstalledMachine();
        List<string> GetSupportedLanguages(string scopeDn);
        bool IsMultiDC();
        string SchedulerPath();

        // General, mail and other settings
        string GetGeneralSettingsXML(string scopeDn);
        /// <summary>
        /// Takes the admin password before the admin domain, while the mail-server saves below take
        /// the domain first; both are plain positional strings, so a call that swaps them still
        /// compiles.
        /// </summary>
        void SaveGeneralSettingsXml(string xml, string scopeDn, string adminUser, string adminPassword, string adminDomain);
        string GetMailServerSettingsXML(string scopeDn);
        void SaveMailServerSettingsXml(string xml, string scopeDn, string adminUser, string adminDomain, string adminPassword);
        string GetAlternateMailServerSettingsXML(string scopeDn);
        void SaveAlternateMailServerSettingsXml(string xml, string scopeDn, string adminUser, string adminDomain, string adminPassword);
        string GetToolBoxXml();
        void SetToolBoxXml(string xml);
        Dictionary<string, string> GetRegExpDictionary();
        void SetRegExpDictionary(Dictionary<string, string> regExpDictionary);
        string LoadSearchAttributesSettingsXml();
        void SaveSearchAttributesSettingsXml(string xml, string scopeDn);
        string GetBuiltInQuestionsXML();

        // Self-service policies and self-update layouts
        string GetAllSelfServicePoliciesSettingXML(string scopeDn, string adminUser, string adminDomain, string adminPassword);
        string GetSelfServiceSettingsXML(string policyName, string scopeDn);
        /// <summary>
        /// The admin password comes before the domain here, in SaveAllSelfServiceSettings and in
        /// both exchange-rank calls, but after it in AddSelfServiceSettings. AutoEnrollUsers calls
        /// this inside the service with null admin user, password and domain, saving the policy
        /// before any of its users are enrolled.
        /// </summary>
        void SaveSelfServiceSettings(string policyName, string policyXml, string scopeDn, string adminUser, string adminPassword, string adminDomain);
        bool AddSelfServiceSettings(string policyName, string policyXml, string scopeDn, string adminUser, string adminDomain, string adminPassword);
        void SaveAllSelfServiceSettings(string allPolicies, string scopeDn, string adminUser, string adminPassword, string adminDomain);
        void ExchangeRankOfSelfServicePolicies(string scopeDn, string policyA, string policyB, string adminUser, string adminPassword, string adminDomain);
        string GetAllSelfUpdateSettingXML(string scopeDn, string userName, string domain, string password);
        string GetSelfUpdateXml(string layoutName, string scopeDn);
        bool AddSelfUpdateLayoutSettings(string layoutName, string layoutXml, string scopeDn, string adminUser, string adminDomain, string adminPassword, out ServiceCodes code);
        void SaveAllSelfUpdateSettings(string allLayouts, string scopeDn, string adminUser, string adminPassword, string adminDomain);
        void ExchangeRankOfSelfUpdateLayouts(string scopeDn, string layoutA, string layoutB, string adminUser, string adminPassword, string adminDomain);

        // Policy resolution and sign-in
        string ResolvePolicyForUser(string userName, string scopeDn, string domain, out ServiceCodes code);
        string ResolveLayoutForUser(string userName, string scopeDn, string domain, out ServiceCodes code);
        bool IsAuthenticatedUser(string userName, string scopeDnOrDomain, string password, ref ServiceCodes code);
        bool IsValidAdmin(string userName, string scopeDn, string domain, string password, ref ServiceCodes status, ref object error);
        bool IsServiceLoginUserGoingToExpire(string scopeDn, out string domainUserName, out int remainingDays, out DateTime expireTime);
        Dictionary<PasswordPolicyComponents, string> GetUserPasswordPolicy(string userName, string userDn);

        // End-user flows
        bool EnrollUser(string policyXml, Dictionary<string, string> questionAnswers, string domain, string userName, string password, string clientIp, string scopeDn, string clientAddress, string language, ref ServiceCodes code, ref object message);
        object LoadFromActiveDirectory(string userDn, string objectName, string attributeName);
        /// <summary>
        /// IsEnrolled calls this with a null domain and treats an empty string as a user not found,
        /// returning false without loading any enrolment data.
        /// </summary>
        string GetUserDNFromUserName(string userName, string domain);
        UserState GetFirstQuestion(bool forReset, string userName, string language, string clientIp, string sessionId, string scopeDn, string policyXml, out string question, out ServiceCodes code, out object message, out bool flag);
        UserState GetFirstQuestionForReenroll(bool forReset, string userName, string language, string clientIp, string sessionId, string scopeDn, string policyXml, out string question, out ServiceCodes code, out object message, out bool flag);
        QuestionAndAnswerState GetQuestionAndAnswer(string userName, string language, string question, string answer, string clientIp, string sessionId, string scopeDn, string policyXml, out string nextQuestion, out ServiceCodes code, out object message, bool forUnlock);
        QuestionAndAnswerState GetQuestionAndAnswerForPolicyChanged(string userName, string language, string question, string answer, string clientIp, string sessionId, string scopeDn, string policyXml, out string nextQuestion, out ServiceCodes code, out object message, bool forUnlock);
        PasswordResetState RequestResetPassword(string userName, string language, string sessionId, string clientIp, string resetUrl, out string policyXml, out ServiceCodes code, out string message);
        PasswordResetState GetPasswordResetStatus(string userName, string language, string sessionId, string clientIp, string url, string policyXml, out ServiceCodes code, out string message);
        bool RegisterUserForReset(string userIdOrName, List<PasswordResetMethods> methods, string scopeDn);
        ServiceCodes VerifyResetLink(string userGuid, string verifierGuid, int urlValidMinutes, string sessionId, string clientIp, string policyName);
        bool VerifyUserMobileCode(string userName, string mobileCode, string sessionId, string clientIp, string policyName);
        bool ResetUserPassword(string scopeDn, string userName, string newPassword, string clientIp, string sessionId, string language, string policyXml, out ServiceCodes code, out object message, bool mustChangeAtNextLogon);
        bool UnlockAccount(string language, string userName, string clientIp, string sessionId, string scopeDn, bool unlockWithoutQuestions, string policyXml, out ServiceCodes code, out object message);
        bool ChangePassword(string scopeDn, string domain, string policyXml, string userName, string oldPassword, string newPassword, string clientIp, string language, out ServiceCodes code, out object message);
        bool HelpDeskChangePassword(string userName, string domain, string oldPassword, string newPassword, out ServiceCodes code, out object message);

        // Self-update
        Dictionary<string, object> GetUsersSelfUpdateValues(string userName, string scopeDn, string authenticatedUser, string layoutXml);
        void SetUsersAllData(string userName, string scopeDn, string authenticatedUser, string policyXml, string layoutName, string clientIp, Dictionary<string, object> values);
        List<string> GetAllUsersArray(string scopeDn);

        // Directory look-ups
        string GetDNFromGuid(string guid);
        string GetGuidFromDN(string dn);
        string GetSamAccNamefromGuid(string guid);
        string GetGuidFromSamAccountName(string samAccountName, string scopeOrDomain);
        List<string> GetSamAccountNamesFromGuids(List<string> guids);
        List<string> GetNameFromGUIDs(List<string> guids);
        string GetDisplayNameFromSamAccountName(string samAccountName, string domain);
        string GetObjectTypeFromGuid(string guid);
        List<Dictionary<string, string>> GetAllSecurityGroupsDetails(string searchBaseDn);
        List<Dictionary<string, string>> GetDisplayNameOfSecurityGroups(string searchBaseDn, string searchText);
        string[] GetUsersOrGroupsBySearch(string searchText, string rootSid, ObjectType type);
        DataTable GetUserDetailsBySearch(string searchText, string domain);
        /// <summary>
        /// Gathers the property names of every user that the search returns, drops duplicates that
        /// differ only in case and sorts case-insensitively, so "mail" and "Mail" give one entry.
        /// </summary>
        List<string> GetUserSchemaAttributes();
        /// <summary>
        /// A user counts as enrolled when its DN is found and its stored enrolment holds at least
        /// one question and answer. A null list gives an empty list, and the input order is kept.
        /// Each user costs a directory look-up and an enrolment load.
        /// </summary>
        List<string> GetEnrolledOrUnenrolledUsersFormUsersList(List<string> users, string domain, bool enrolled);
        /// <summary>
        /// A user counts as without mail when the account-name search finds nothing or the first
        /// mail value of the found entry is empty; the input order is kept.
        /// </summary>
        List<string> GetUsersWithoutMailList(List<string> users, string gal1Path, string gal2Path);

        // Reports, audit, charts and schedules
        DataTable GetReport(ReportType reportType, string a, string b, string c, string password);
        DataTable GetReport(ReportType reportType, int days, string a, string b, string c, string password);
        DataTable GetReport(InactiveReportMode mode, int days, string a, string b, string c, string password);
        /// <summary>
        /// Same signature as IHelpDeskManagement.GetReport, so the one method answers calls made
        /// through either proxy.
        /// </summary>
        DataTable GetReport(Activity activity, DateTime from, DateTime to, string a, string b, string c, string d);
        DataTable LoadAuditData(AuditType auditType);
        DataTable LoadScheduleFailuresAudit(DateTime from, DateTime to);
        void GetChartData(string domain, ref int enrolled, ref int enrolledOutOfPolicy, ref int enabled, ref int disabled, ref int passwordExpired, ref int total, ref int locked, ref int unlocked, string adminUser, string server, string password);
        void SetChartData();
        List<string> LoadAllSchedules(string siteDn, string password, string serviceDn, string connectionUri);
        string GetSelectedSchedule(string id, string configService, string userName, string domain, string password);
        void SaveSchedulesXml(string configService, string xml, string userName, string domain, string password);
        void RemoveSchedule(string id, string siteDn, string serviceDn, string connectionUri, string password);
        bool RunSchedule(string id, string siteDn, string serviceDn, string connectionUri, string password, out string message, out ServiceCodes code);
        string ConvertToGeneraicTime(string dateText, CultureInfo culture);

        // Long-running tasks
        int StartTask(string taskName, string operation, object[] args);
        /// <summary>
        /// Returns a copy taken under the task's lock, so a returned status never changes and
        /// callers must poll again for progress. IsFinished also turns true after the work throws,
        /// and ProgressText then holds the exception message. An unknown or already stopped number
        /// throws ArgumentException.
        /// </summary>
        LongRunningTaskStatus GetStatus(int taskId);
        /// <summary>
        /// Sets the stop flag, which the task loops check before each user, then waits for the
        /// worker thread, so the call blocks until the current user is done. Tasks stay listed,
        /// finished or not, until this removes them; after that, GetStatus with the same number
        /// throws.
        /// </summary>
        void StopTask(int taskId);

        // Licence
        Dictionary<LicenseFeatureTypes, LicenseStatus> CheckLicense(out ServiceCodes code);
        bool IsLicensedUser(string userName, string context1, string context2, LicenseFeatureTypes feature, out ServiceCodes code);
        LicenseSettings GetRegisteredLicense(out ServiceCodes code);
        bool RegisterLicense(string licenseXml, out ServiceCodes code);
        LicenseSettings GetStatusUpdatedLicense(string licenseXml, out ServiceCodes code);
        bool CheckLicenseExcludeObjects(ref string helpDeskAdmins, ref string managedObjects);
        string DecryptInstalledDate(string encryptedDate);
    }
}
