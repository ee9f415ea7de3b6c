/*
 * The end users' self-service part of the service object: the enrolment of security questions,
 * the steps of a forgotten-password reset (security questions, a mobile code, an e-mailed link),
 * the reset itself and the unlock of the user's own account. The answers are stored hashed by
 * Common's QuestionsAndAnswers in the enrolment store of DataManagement; the progress of a reset or
 * an unlock (questions asked, wrong answers, the reset lockout, the code and link sent) is kept per
 * user while the service runs. Mail goes through System.Net.Mail to the mail-server settings.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Security.Cryptography;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using ElreVan.ElreVanSystem.Security;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        /// <summary>
        /// How far one user's reset (or unlock) has come.
        /// </summary>
        private class ResetProgress
        {
            public List<string> Questions = new List<string>();
            public int Answered;
            public int WrongAnswers;
            public DateTime LockedUntil;
            public List<PasswordResetMethods> Methods;
            public HashSet<PasswordResetMethods> Passed = new HashSet<PasswordResetMethods>();
            public string ResetUrl = string.Empty;
            public string MobileCode;
            public string Verifier;
            public DateTime LinkSent;
        }

        private static readonly Dictionary<string, ResetProgress> progresses = new Dictionary<string, ResetProgress>(StringComparer.OrdinalIgnoreCase);

        private static ResetProgress GetProgress(bool forReset, string userName, bool create)
        {
            string key = (forReset ? "reset:" : "unlock:") + userName;
            lock (progresses)
            {
                ResetProgress progress;
                if (!progresses.TryGetValue(key, out progress) && create)
                    progresses[key] = progress = new ResetProgress();
                return progress;
            }
        }

        private static void EndProgress(bool forReset, string userName)
        {
            lock (progresses)
                progresses.Remove((forReset ? "reset:" : "unlock:") + userName);
        }

        private static bool IsResetLocked(ResetProgress progress, out string minutes)
        {
            minutes = string.Empty;
            if (progress == null || progress.LockedUntil <= DateTime.Now)
                return false;
            minutes = Math.Ceiling((progress.LockedUntil - DateTime.Now).TotalMinutes).ToString();
            return true;
        }

        private string LoadEnrollment(string userDn)
        {
            object stored = LoadFromActiveDirectory(userDn, Constants.UserEnrollDataID, Constants.ClassStoreAttribute);
            return stored == null ? string.Empty : stored.ToString();
        }

        private static bool IsLockedOut(DirectoryEntry user)
        {
            return GetLongValue(user, "lockoutTime") > 0;
        }

        #region Enrolment
        /// <summary>
        /// The minimum answer length of a question of the policy, in any language, or the custom
        /// questions' minimum for a question that the policy does not list.
        /// </summary>
        private static int GetMinAnswerLength(SelfServicePolicySettings policy, string question)
        {
            Questions questions = Questions.GetClassFromXmlString(policy.Questions);
            if (questions != null)
                foreach (List<QuestionDetails> list in questions.questionDic.Values)
                    foreach (QuestionDetails details in list)
                        if (details.question.Equals(question, StringComparison.InvariantCultureIgnoreCase))
                            return details.minAnswerLength;
            return policy.customQuestionMinAnsLength;
        }

        /// <summary>
        /// The policy's rules for the answers: as many as the policy asks, none empty or shorter than
        /// its question's minimum, none holding its question, and no answer twice unless allowed.
        /// </summary>
        private static bool CheckAnswers(SelfServicePolicySettings policy, Dictionary<string, string> questionAnswers, out ServiceCodes code, out object message)
        {
            message = string.Empty;
            code = ServiceCodes.Success;
            if (questionAnswers == null || questionAnswers.Count != policy.noOfQuestions)
                code = ServiceCodes.NotEnrolledWithAllQuestions;
            else
                foreach (KeyValuePair<string, string> pair in questionAnswers)
                {
                    message = pair.Key;
                    if (string.IsNullOrEmpty(pair.Key) || string.IsNullOrEmpty(pair.Value))
                        code = ServiceCodes.FieldsCannotBeEmpty;
                    else if (pair.Value.Length < GetMinAnswerLength(policy, pair.Key))
                        code = ServiceCodes.MinimumAnswerLengthNotSatisfied;
                    else if (pair.Value.IndexOf(pair.Key, StringComparison.InvariantCultureIgnoreCase) >= 0)
                        code = ServiceCodes.UserMatchWithPersonalQuestion;
                    else if (!policy.allowSameAnswers && questionAnswers.Any(other => other.Key != pair.Key && other.Value.Equals(pair.Value, StringComparison.InvariantCultureIgnoreCase)))
                        code = ServiceCodes.Duplicate;
                    if (code != ServiceCodes.Success)
                        return false;
                }
            message = string.Empty;
            return code == ServiceCodes.Success;
        }

        public bool EnrollUser(string policyXml, Dictionary<string, string> questionAnswers, string domain, string userName, string password, string clientIp, string scopeDn, string clientAddress, string language, ref ServiceCodes code, ref object message)
        {
            SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(policyXml);
            string userDn = GetUserDNFromUserName(userName, domain);
            if (policy == null || string.IsNullOrEmpty(userDn))
            {
                code = policy == null ? ServiceCodes.NoPolicyAvailable : ServiceCodes.UserNotExists;
                return false;
            }
            if (!CheckAnswers(policy, questionAnswers, out code, out message))
                return false;
            QuestionsAndAnswers answers = new QuestionsAndAnswers();
            foreach (KeyValuePair<string, string> pair in questionAnswers)
                answers.AddQuestionAndAnswer(pair.Key, pair.Value, true);
            string error;
            if (!DataManagement.SaveToActiveDirectory(userDn, answers.GetXElement().ToString(), Constants.UserEnrollDataID, Constants.ClassStoreAttribute, Constants.UserEnrollmentStoreClass, out error))
            {
                code = ServiceCodes.Failed;
                message = error;
                return false;
            }
            code = ServiceCodes.EnrollmentCompleted;
            message = string.Empty;
            AuditLog.Write(AuditType.SelfService, Activity.Enroll, userName, domain, clientIp, string.Empty, string.Empty);
            if (policy.EnableEnrollmentNotification)
                SendNotification(userName, userDn, Activity.EnrollmentNotification, policy.ConfigSettings.DicEnrollmentNotification, language);
            return true;
        }

        public object LoadFromActiveDirectory(string userDn, string objectName, string attributeName)
        {
            return DataManagement.LoadUserEnrollmentData(userDn, objectName, attributeName);
        }
        #endregion

        #region Questions and answers
        /// <summary>
        /// Starts the questions of a reset (forReset) or an unlock: the user's enrolled questions in
        /// the policy's order, as many as the policy asks on reset or on unlock (all when it names
        /// none). Answering with the first question; Locked while the reset lockout lasts, or with
        /// NotEnrolledUser when nothing is enrolled; Unknown for no such user, or on unlock for an
        /// account that is not locked out. Asked again while answering, it gives the question due.
        /// flag tells whether the user is enrolled.
        /// </summary>
        public UserState GetFirstQuestion(bool forReset, string userName, string language, string clientIp, string sessionId, string scopeDn, string policyXml, out string question, out ServiceCodes code, out object message, out bool flag)
        {
            question = string.Empty;
            message = string.Empty;
            flag = false;
            SearchResult result = FindBySamAccountName(userName);
            SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(policyXml);
            if (result == null || policy == null)
            {
                code = result == null ? ServiceCodes.UserNotExists : ServiceCodes.NoPolicyAvailable;
                return UserState.Unknown;
            }
            ResetProgress progress = GetProgress(forReset, userName, true);
            string minutes;
            if (IsResetLocked(progress, out minutes))
            {
                code = ServiceCodes.TryAfterNminutes;
                message = minutes;
                return UserState.Locked;
            }
            string userDn;
            using (DirectoryEntry user = result.GetDirectoryEntry())
            {
                userDn = GetValue(user, "distinguishedName");
                if (!forReset && !IsLockedOut(user))
                {
                    code = ServiceCodes.AccountNotLocked;
                    return UserState.Unknown;
                }
            }
            List<string> enrolled = QuestionsAndAnswers.LoadQuestionsAndAnswers(LoadEnrollment(userDn)).questionsAndAnswers.Keys.ToList();
            if (enrolled.Count == 0)
            {
                code = ServiceCodes.NotEnrolledUser;
                return UserState.Locked;
            }
            flag = true;
            code = ServiceCodes.Success;
            if (progress.Answered < progress.Questions.Count)
            {
                question = progress.Questions[progress.Answered];
                return UserState.Answering;
            }
            Questions questions = Questions.GetClassFromXmlString(policy.Questions);
            List<string> order = questions == null || questions.questionDic.Count == 0 ? new List<string>() : questions.questionDic.Values.First().Select(details => details.question.ToLowerInvariant()).ToList();
            enrolled = enrolled.OrderBy(q => order.Contains(q.ToLowerInvariant()) ? order.IndexOf(q.ToLowerInvariant()) : int.MaxValue).ToList();
            int count = forReset ? policy.noOfQnsToAnswerOnReset : policy.noOfQnsToAnswerOnUnlock;
            progress.Questions = enrolled.Take(count > 0 ? count : enrolled.Count).ToList();
            progress.Answered = 0;
            question = progress.Questions[0];
            code = ServiceCodes.Success;
            return UserState.Answering;
        }

        /// <summary>
        /// The questions of a re-enrolment: as GetFirstQuestion, with Unknown on a reset and
        /// Disabled on an unlock when the questions cannot start.
        /// </summary>
        public UserState GetFirstQuestionForReenroll(bool forReset, string userName, string language, string clientIp, string sessionId, string scopeDn, string policyXml, out string question, out ServiceCodes code, out object message, out bool flag)
        {
            UserState state = GetFirstQuestion(forReset, userName, language, clientIp, sessionId, scopeDn, policyXml, out question, out code, out message, out flag);
            return state == UserState.Answering ? state : forReset ? UserState.Unknown : UserState.Disabled;
        }

        /// <summary>
        /// Checks one answer. A right answer gives the next question (Answering on a reset,
        /// DisplayQuestion on an unlock); after the last one a reset goes on to its next step
        /// (UnknownUser) and an unlock unlocks the account (Wait). A wrong answer is counted
        /// (Error on a reset, AnsweringNonMatching on an unlock) and at the policy's threshold locks
        /// the reset for the policy's duration (Error).
        /// </summary>
        public QuestionAndAnswerState GetQuestionAndAnswer(string userName, string language, string question, string answer, string clientIp, string sessionId, string scopeDn, string policyXml, out string nextQuestion, out ServiceCodes code, out object message, bool forUnlock)
        {
            nextQuestion = string.Empty;
            message = string.Empty;
            ResetProgress progress = GetProgress(!forUnlock, userName, false);
            SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(policyXml);
            string minutes;
            if (IsResetLocked(progress, out minutes))
            {
                code = ServiceCodes.TryAfterNminutes;
                message = minutes;
                return QuestionAndAnswerState.Error;
            }
            SearchResult result = FindBySamAccountName(userName);
            if (progress == null || policy == null || result == null || progress.Answered >= progress.Questions.Count
                || !progress.Questions[progress.Answered].Equals(question, StringComparison.InvariantCultureIgnoreCase))
            {
                code = ServiceCodes.SessionTimeOut;
                return QuestionAndAnswerState.Error;
            }
            string userDn, userGuid;
            using (DirectoryEntry user = result.GetDirectoryEntry())
            {
                userDn = GetValue(user, "distinguishedName");
                userGuid = DataManagement.GetGUID(result.Path);
            }
            QuestionsAndAnswers enrolled = QuestionsAndAnswers.LoadQuestionsAndAnswers(LoadEnrollment(userDn));
            if (!enrolled.IsCorrectAnswer(progress.Questions[progress.Answered], answer ?? string.Empty, policy.isCaseInSensitive, userGuid))
            {
                progress.WrongAnswers++;
                AuditLog.Write(AuditType.SelfService, forUnlock ? Activity.UnlockAccountFailedAttempt : Activity.ResetPasswordFailedAttempt, userName, GetDomainName(), clientIp, string.Empty, question);
                code = ServiceCodes.WrongAnswer;
                if (policy.ResetLockoutThreshold > 0 && progress.WrongAnswers >= policy.ResetLockoutThreshold)
                {
                    progress.LockedUntil = DateTime.Now.AddMinutes(policy.ResetLockoutDuration);
                    progress.WrongAnswers = 0;
                    progress.Questions.Clear();
                    code = ServiceCodes.ResetLockOutError;
                    message = policy.ResetLockoutDuration.ToString();
                    return QuestionAndAnswerState.Error;
                }
                return forUnlock ? QuestionAndAnswerState.AnsweringNonMatching : QuestionAndAnswerState.Error;
            }
            progress.Answered++;
            code = ServiceCodes.Success;
            if (progress.Answered < progress.Questions.Count)
            {
                nextQuestion = progress.Questions[progress.Answered];
                return forUnlock ? QuestionAndAnswerState.DisplayQuestion : QuestionAndAnswerState.Answering;
            }
            progress.WrongAnswers = 0;
            progress.Passed.Add(PasswordResetMethods.SecurityQuestions);
            if (!forUnlock)
                return QuestionAndAnswerState.UnknownUser;
            return UnlockAccount(language, userName, clientIp, sessionId, scopeDn, false, policyXml, out code, out message) ? QuestionAndAnswerState.Wait : QuestionAndAnswerState.Error;
        }

        public QuestionAndAnswerState GetQuestionAndAnswerForPolicyChanged(string userName, string language, string question, string answer, string clientIp, string sessionId, string scopeDn, string policyXml, out string nextQuestion, out ServiceCodes code, out object message, bool forUnlock)
        {
            return GetQuestionAndAnswer(userName, language, question, answer, clientIp, sessionId, scopeDn, policyXml, out nextQuestion, out code, out message, forUnlock);
        }
        #endregion

        #region Reset
        /// <summary>
        /// The reset methods the policy turns on, in its order; without an order, the questions
        /// and the mobile code as their switches say.
        /// </summary>
        private static List<PasswordResetMethods> GetResetMethods(SelfServicePolicySettings policy)
        {
            List<PasswordResetMethods> methods = policy.OrderedResetFeatures.Where(method => method.Value).Select(method => method.Key).ToList();
            if (policy.OrderedResetFeatures.Count == 0)
            {
                if (policy.enableSecurityQuestions)
                    methods.Add(PasswordResetMethods.SecurityQuestions);
                if (policy.enableMobileCodeVerification)
                    methods.Add(PasswordResetMethods.MobileCode);
            }
            return methods;
        }

        /// <summary>
        /// Starts a reset: the user's policy, then either the choice of methods (OptionChoosing,
        /// when the policy lets the user pick fewer than it offers) or the first step of all of them.
        /// </summary>
        public PasswordResetState RequestResetPassword(string userName, string language, string sessionId, string clientIp, string resetUrl, out string policyXml, out ServiceCodes code, out string message)
        {
            policyXml = string.Empty;
            message = string.Empty;
            if (FindBySamAccountName(userName) == null)
            {
                code = ServiceCodes.UserNotExists;
                return PasswordResetState.Failed;
            }
            policyXml = ResolvePolicyForUser(userName, GetScopeDistinguishedName(), GetDomainName(), out code);
            SelfServicePolicySettings policy = string.IsNullOrEmpty(policyXml) ? null : SelfServicePolicySettings.GetClassFromXElement(policyXml);
            if (policy == null)
            {
                code = ServiceCodes.NoPolicyAvailable;
                return PasswordResetState.Failed;
            }
            ResetProgress old = GetProgress(true, userName, false);
            string minutes;
            if (IsResetLocked(old, out minutes))
            {
                code = ServiceCodes.LockedTillTimeOut;
                message = minutes;
                return PasswordResetState.Failed;
            }
            EndProgress(true, userName);
            ResetProgress progress = GetProgress(true, userName, true);
            progress.ResetUrl = resetUrl;
            List<PasswordResetMethods> methods = GetResetMethods(policy);
            code = ServiceCodes.Success;
            // "Any N of the ticked methods" (EnableSelectedPasswordResetMethods off) lets the user choose
            // when more are ticked; with it on the user goes through every ticked method.
            if (!policy.EnableSelectedPasswordResetMethods && methods.Count > Math.Max(1, policy.NoOfResetMethods))
                return PasswordResetState.OptionChoosing;
            progress.Methods = methods;
            return GetPasswordResetStatus(userName, language, sessionId, clientIp, resetUrl, policyXml, out code, out message);
        }

        /// <summary>
        /// The methods the user chose, given by GUID or account name.
        /// </summary>
        public bool RegisterUserForReset(string userIdOrName, List<PasswordResetMethods> methods, string scopeDn)
        {
            Guid guid;
            string userName = Guid.TryParse(userIdOrName, out guid) ? GetSamAccNamefromGuid(userIdOrName) : userIdOrName;
            ResetProgress progress = string.IsNullOrEmpty(userName) ? null : GetProgress(true, userName, false);
            if (progress == null || methods == null || methods.Count == 0)
                return false;
            progress.Methods = methods.Distinct().ToList();
            return true;
        }

        /// <summary>
        /// The next step of the reset: the first chosen method not yet passed (QuestionAnswering;
        /// MobileCodeVerifying once the code is sent; Failed with the message once the link is
        /// mailed), then PasswordSetting.
        /// </summary>
        public PasswordResetState GetPasswordResetStatus(string userName, string language, string sessionId, string clientIp, string url, string policyXml, out ServiceCodes code, out string message)
        {
            message = string.Empty;
            ResetProgress progress = GetProgress(true, userName, false);
            SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(policyXml);
            if (IsResetLocked(progress, out message))
            {
                code = ServiceCodes.LockedTillTimeOut;
                return PasswordResetState.Failed;
            }
            SearchResult result = FindBySamAccountName(userName);
            if (progress == null || progress.Methods == null || policy == null || result == null)
            {
                code = ServiceCodes.SessionTimeOut;
                return PasswordResetState.Failed;
            }
            code = ServiceCodes.Success;
            foreach (PasswordResetMethods method in progress.Methods.Where(m => !progress.Passed.Contains(m)))
            {
                if (method == PasswordResetMethods.SecurityQuestions)
                    return PasswordResetState.QuestionAnswering;
                using (DirectoryEntry user = result.GetDirectoryEntry())
                {
                    if (method == PasswordResetMethods.MobileCode)
                    {
                        byte[] random = new byte[4];
                        using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
                            generator.GetBytes(random);
                        progress.MobileCode = (100000 + BitConverter.ToUInt32(random, 0) % 900000).ToString();
                        MobileCodeVerificationSettings mobile = policy.mobileCodeSettings;
                        string phone = string.IsNullOrEmpty(mobile.to) ? GetValue(user, "mail") : mobile.to;
                        if (!SendMail(mobile.useDefaultSMTPSettings ? null : mobile.smtpSettings, phone, mobile.subject, (mobile.body ?? string.Empty).Replace(Constants.BODY_CODE_STRING, progress.MobileCode), out code, out message))
                            return PasswordResetState.Failed;
                        code = ServiceCodes.Success;
                        message = phone;
                        return PasswordResetState.MobileCodeVerifying;
                    }
                    EmailVerificationSettings email = policy.EmailVerifySettings;
                    progress.Verifier = Guid.NewGuid().ToString();
                    progress.LinkSent = DateTime.Now;
                    string link = (string.IsNullOrEmpty(progress.ResetUrl) ? url : progress.ResetUrl).Split('?')[0]
                        + "?" + Constants.QueryStringVerifier + "=" + progress.Verifier + "&tokenid=" + DataManagement.GetGUID(result.Path)
                        + "&configureData=" + Uri.EscapeDataString(policy.policyName) + "&CurrentScope=" + Uri.EscapeDataString(GetScopeDistinguishedName());
                    string subject, text;
                    MailConfigurationSettings.GetMailContent(email.DicEmailVerification, language ?? string.Empty, out subject, out text);
                    string to = GetValue(user, string.IsNullOrEmpty(email.PrimaryMailId) ? "mail" : email.PrimaryMailId);
                    if (!SendMail(email.UseDefaultSMTPForPrimaryMail ? null : MailServerSettings.GetClassFromXML(GetAlternateMailServerSettingsXML(string.Empty)),
                        to, string.IsNullOrEmpty(subject) ? "Reset your password" : subject, text + Environment.NewLine + link, out code, out message))
                        return PasswordResetState.Failed;
                    code = ServiceCodes.Success;
                    message = "A link to reset your password was mailed to " + to + ".";
                    return PasswordResetState.Failed;
                }
            }
            return PasswordResetState.PasswordSetting;
        }

        /// <summary>
        /// Success once for the link last mailed to the user, within urlValidMinutes of its sending;
        /// UrlAccessPeriodExpired after that, UrlNotValid for any other or a used link.
        /// </summary>
        public ServiceCodes VerifyResetLink(string userGuid, string verifierGuid, int urlValidMinutes, string sessionId, string clientIp, string policyName)
        {
            string userName;
            try
            {
                userName = GetSamAccNamefromGuid(userGuid);
            }
            catch (Exception)
            {
                return ServiceCodes.UrlNotValid;
            }
            ResetProgress progress = string.IsNullOrEmpty(userName) ? null : GetProgress(true, userName, false);
            if (progress == null || progress.Verifier == null || !progress.Verifier.Equals(verifierGuid, StringComparison.OrdinalIgnoreCase))
                return ServiceCodes.UrlNotValid;
            progress.Verifier = null;
            if (DateTime.Now - progress.LinkSent > TimeSpan.FromMinutes(urlValidMinutes))
                return ServiceCodes.UrlAccessPeriodExpired;
            progress.Passed.Add(PasswordResetMethods.EmailVerification);
            return ServiceCodes.Success;
        }

        public bool VerifyUserMobileCode(string userName, string mobileCode, string sessionId, string clientIp, string policyName)
        {
            ResetProgress progress = GetProgress(true, userName, false);
            if (progress == null || progress.MobileCode == null || progress.MobileCode != (mobileCode ?? string.Empty).Trim())
                return false;
            progress.MobileCode = null;
            progress.Passed.Add(PasswordResetMethods.MobileCode);
            return true;
        }

        /// <summary>
        /// Sets the new password once every chosen method is passed, against the domain's password
        /// policy; the account is unlocked and enabled if the policy says so, and the user must
        /// change the password at next logon if asked.
        /// </summary>
        public bool ResetUserPassword(string scopeDn, string userName, string newPassword, string clientIp, string sessionId, string language, string policyXml, out ServiceCodes code, out object message, bool mustChangeAtNextLogon)
        {
            message = string.Empty;
            ResetProgress progress = GetProgress(true, userName, false);
            SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(policyXml);
            SearchResult result = FindBySamAccountName(userName);
            if (progress == null || progress.Methods == null || policy == null || result == null || progress.Methods.Any(m => !progress.Passed.Contains(m)))
            {
                code = ServiceCodes.SessionTimeOut;
                return false;
            }
            bool locked;
            string userDn;
            using (DirectoryEntry user = result.GetDirectoryEntry())
            {
                try
                {
                    user.Invoke("SetPassword", newPassword ?? string.Empty);
                }
                catch (TargetInvocationException ex)
                {
                    code = ServiceCodes.DomainMinPasswordError;
                    message = (ex.InnerException ?? ex).Message;
                    return false;
                }
                locked = IsLockedOut(user);
                if (mustChangeAtNextLogon)
                    user.Properties["pwdLastSet"].Value = 0L;
                if (policy.UnlockOnPasswordReset && locked)
                    user.Properties["lockoutTime"].Value = 0L;
                if (policy.EnabledOnPasswordReset)
                    user.Properties["userAccountControl"].Value = (int)(GetLongValue(user, "userAccountControl") & ~2L);
                user.CommitChanges();
                userDn = GetValue(user, "distinguishedName");
            }
            EndProgress(true, userName);
            code = locked && !policy.UnlockOnPasswordReset ? ServiceCodes.SetPasswordSuccessfulLocked : ServiceCodes.PasswordResetted;
            AuditLog.Write(AuditType.SelfService, Activity.ResetPassword, userName, GetDomainName(), clientIp, string.Empty, string.Join(";", progress.Methods));
            if (policy.EnablePasswordResetNotification)
                SendNotification(userName, userDn, Activity.ResetPasswordNotification, policy.ConfigSettings.DicResetPwdNotification, language);
            return true;
        }
        #endregion

        #region Unlock
        /// <summary>
        /// Clears the lockout of a locked-out account: directly when the policy allows unlocking
        /// without questions and the caller asks for it, else once the user's answers were right.
        /// </summary>
        public bool UnlockAccount(string language, string userName, string clientIp, string sessionId, string scopeDn, bool unlockWithoutQuestions, string policyXml, out ServiceCodes code, out object message)
        {
            message = string.Empty;
            SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(policyXml);
            SearchResult result = FindBySamAccountName(userName);
            ResetProgress progress = GetProgress(false, userName, false);
            if (policy == null || result == null)
            {
                code = result == null ? ServiceCodes.UserNotExists : ServiceCodes.NoPolicyAvailable;
                return false;
            }
            if (!(unlockWithoutQuestions && policy.UnlockWithoutQuestions) && (progress == null || !progress.Passed.Contains(PasswordResetMethods.SecurityQuestions)))
            {
                code = ServiceCodes.SessionTimeOut;
                return false;
            }
            using (DirectoryEntry user = result.GetDirectoryEntry())
            {
                if (!IsLockedOut(user))
                {
                    code = ServiceCodes.AccountNotLocked;
                    return false;
                }
                user.Properties["lockoutTime"].Value = 0L;
                user.CommitChanges();
            }
            EndProgress(false, userName);
            code = ServiceCodes.UnlockedSuccessfully;
            AuditLog.Write(AuditType.SelfService, Activity.UnlockAccount, userName, GetDomainName(), clientIp, string.Empty, string.Empty);
            return true;
        }
        #endregion

        #region Mail
        /// <summary>
        /// Sends one mail through the given server, or the mail-server settings when it is null.
        /// </summary>
        private bool SendMail(MailServerSettings server, string to, string subject, string body, out ServiceCodes code, out string message)
        {
            message = string.Empty;
            server = server ?? MailServerSettings.GetClassFromXML(GetMailServerSettingsXML(string.Empty));
            if (server == null || string.IsNullOrEmpty(server.mailServer))
            {
                code = ServiceCodes.MailServerNotConfigured;
                return false;
            }
            if (string.IsNullOrEmpty(to))
            {
                code = ServiceCodes.MailIdNotConfigured;
                return false;
            }
            try
            {
                string from = server.userName.Contains("@") ? server.userName : "no-reply@" + GetDomainName();
                using (MailMessage mail = new MailMessage(from, to, subject ?? string.Empty, body ?? string.Empty))
                using (SmtpClient client = new SmtpClient(server.mailServer, server.portAddress))
                {
                    string password = SecureStringUtil.GetPasswordStringFromSecureString(server.password);
                    client.EnableSsl = server.isSSLEnabled;
                    if (!string.IsNullOrEmpty(password))
                        client.Credentials = new NetworkCredential(server.userName, password);
                    client.Send(mail);
                }
            }
            catch (Exception ex)
            {
                code = ServiceCodes.Failed;
                message = ex.Message;
                return false;
            }
            code = ServiceCodes.MailSent;
            return true;
        }

        /// <summary>
        /// The notification of a policy's mail dictionary, in the user's language, to the user's
        /// mail; a sent one is audited as the given activity.
        /// </summary>
        private void SendNotification(string userName, string userDn, Activity activity, Dictionary<string, string[]> mails, string language)
        {
            string subject, text, message;
            ServiceCodes code;
            MailConfigurationSettings.GetMailContent(mails, language ?? string.Empty, out subject, out text);
            using (DirectoryEntry user = new DirectoryEntry(JiJi.DirectoryServices.ActiveDirectoryUtility.GetLDAPPathFromDN(userDn)))
                if (SendMail(null, GetValue(user, "mail"), subject, text, out code, out message))
                    AuditLog.Write(AuditType.SelfService, activity, userName, GetDomainName(), string.Empty, string.Empty, string.Empty);
        }
        #endregion
    }
}
