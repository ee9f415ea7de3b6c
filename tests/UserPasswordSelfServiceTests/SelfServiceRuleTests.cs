/*
 * Exercises the service's self-service rules through its interface: enrolment of security answers,
 * the question-by-question reset and unlock flows, mailed reset links, mobile codes and password
 * resets. The constructor points the service's mail settings at a local mail sink, so that every
 * mail a test triggers can be read back and searched for a link or a code. Small helpers wrap the
 * long service calls with a fixed language, client address and scope. A policy built by Policy is
 * serialised to XML, and that same XML is passed to every later call for the account. The order of
 * steps inside each test matters: enrolment comes before the questions, the lockout before the
 * unlock, and the mail count is taken before the request whose mail is awaited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// The rules of enrolment, of the security questions of a reset and of the self-unlock, on the
    /// service alone (its own copy of the directory: each test uses its own account).
    /// </summary>
    public class SelfServiceRuleTests : IClassFixture<ServiceProcess>, IClassFixture<MailSink>
    {
        /// <summary>
        /// Interface of the service started by the ServiceProcess fixture, shared by every test of
        /// the class.
        /// </summary>
        private readonly IUserManagement service;
        /// <summary>
        /// Collects the mails the service sends, so tests can wait for them and read their text.
        /// </summary>
        private readonly MailSink sink;

        public SelfServiceRuleTests(ServiceProcess started, MailSink sink)
        {
            service = started.Service;
            this.sink = sink;
            // Mail goes to the sink on the loopback address without SSL. xUnit builds a new
            // instance for each test, so these settings are saved again before every test.
            MailServerSettings mail = new MailServerSettings { mailServer = "127.0.0.1", portAddress = sink.Port, isSSLEnabled = false };
            service.SaveMailServerSettingsXml(MailServerSettings.GetMailServerSettingXElement(mail), Scope, ServiceProcess.Administrator, service.GetDomainName(), ServiceProcess.AdministratorPassword);
        }

        /// <summary>
        /// Read from the service on each use rather than cached.
        /// </summary>
        private string Scope { get { return service.GetScopeDistinguishedName(); } }

        /// <summary>Three of the default questions (minimum answer length 3), no repeated answers, two wrong answers lock the reset.</summary>
        internal static SelfServicePolicySettings Policy(string name)
        {
            // ResetLockoutDuration 10 is the minutes-left value the reset lockout test reads back,
            // and ResetLockoutThreshold 2 means the second wrong answer locks the reset.
            return new SelfServicePolicySettings
            {
                policyName = name, Questions = Questions.GetDefaultQuestions(), noOfQuestions = 3, allowSameAnswers = false,
                ResetLockoutThreshold = 2, ResetLockoutDuration = 10, noOfQnsToAnswerOnReset = 2, noOfQnsToAnswerOnUnlock = 2
            };
        }

        /// <summary>
        /// Expected texts and order of the policy's questions; the tests compare them exactly with
        /// the stored questions and with the questions the service asks.
        /// </summary>
        internal static readonly string[] DefaultQuestions = { "City of the your birth?", "Age of your younger sibling?", "Name of your best friend in school?" };

        internal static Dictionary<string, string> Answers(params string[] answers)
        {
            // Zip stops at the shorter sequence, so Answers("Oslo", "Twelve") pairs only the first
            // two questions, which is how the test for a missing answer is built; answers past the
            // third are dropped.
            return DefaultQuestions.Zip(answers, (q, a) => new KeyValuePair<string, string>(q, a)).ToDictionary(p => p.Key, p => p.Value);
        }

        private bool Enroll(string user, string policyXml, Dictionary<string, string> answers, out ServiceCodes code)
        {
            // The service reports its outcome through the ref code and message, so code starts at
            // NONE and message is discarded.
            code = ServiceCodes.NONE;
            object message = null;
            return service.EnrollUser(policyXml, answers, service.GetDomainName(), user, string.Empty, "127.0.0.1", Scope, "127.0.0.1", "en", ref code, ref message);
        }

        private UserState First(bool forReset, string user, string policyXml, out string question, out ServiceCodes code)
        {
            object message;
            bool enrolled;
            // forReset picks the reset flow when true and the unlock flow when false; the message
            // and the enrolled flag are discarded.
            return service.GetFirstQuestion(forReset, user, "en", "127.0.0.1", "s", Scope, policyXml, out question, out code, out message, out enrolled);
        }

        private QuestionAndAnswerState Answer(string user, string question, string answer, string policyXml, bool forUnlock, out string next, out ServiceCodes code)
        {
            object message;
            // forUnlock selects the unlock rules; next receives the question to ask after this
            // one, if any.
            return service.GetQuestionAndAnswer(user, "en", question, answer, "127.0.0.1", "s", Scope, policyXml, out next, out code, out message, forUnlock);
        }

        private void LockOut(string user)
        {
            ServiceCodes code = ServiceCodes.NONE;
            // Five wrong passwords in a row; the unlock and reset-by-questions tests rely on this
            // being enough for the directory to lock the account.
            for (int i = 0; i < 5; i++)
                service.IsAuthenticatedUser(user, Scope, "wrong", ref code);
        }

        [Fact]
        public void EnrollUser_AnswerRules()
        {
            string policy = SelfServicePolicySettings.GetXElementFromClass(Policy("Rules"));
            ServiceCodes code;

            // "ab" is shorter than the minimum answer length of 3.
            Assert.False(Enroll("asmith", policy, Answers("Oslo", "ab", "Kim"), out code));
            Assert.Equal(ServiceCodes.MinimumAnswerLengthNotSatisfied, code);
            // The same answer twice is refused because the policy sets allowSameAnswers to false.
            Assert.False(Enroll("asmith", policy, Answers("Oslo", "Oslo", "Kim"), out code));
            Assert.Equal(ServiceCodes.Duplicate, code);
            // An answer that contains its own question's text is refused.
            Assert.False(Enroll("asmith", policy, Answers("Oslo", "Twelve", "Name of your best friend in school? Kim"), out code));
            Assert.Equal(ServiceCodes.UserMatchWithPersonalQuestion, code);
            // Only two of the three required answers are given.
            Assert.False(Enroll("asmith", policy, Answers("Oslo", "Twelve"), out code));
            Assert.Equal(ServiceCodes.NotEnrolledWithAllQuestions, code);
            // None of the refused attempts left enrolment data on the account.
            Assert.Null(service.LoadFromActiveDirectory(service.GetUserDNFromUserName("asmith", ""), Constants.UserEnrollDataID, Constants.ClassStoreAttribute));

            Assert.True(Enroll("asmith", policy, Answers("Oslo", "Twelve", "Kim"), out code));
            Assert.Equal(ServiceCodes.EnrollmentCompleted, code);
            string stored = service.LoadFromActiveDirectory(service.GetUserDNFromUserName("asmith", ""), Constants.UserEnrollDataID, Constants.ClassStoreAttribute).ToString();
            // The stored data keeps the three questions in the policy's order.
            Assert.Equal(DefaultQuestions, QuestionsAndAnswers.LoadQuestionsAndAnswers(stored).questionsAndAnswers.Keys.ToArray());
            // The plain answer text does not appear in what is stored.
            Assert.DoesNotContain("Oslo", stored);
        }

        // Questions come in the policy's order; a wrong answer is refused, and the policy's
        // threshold of wrong answers locks the reset.
        [Fact]
        public void ResetQuestions_WrongAnswersUpToLockout()
        {
            string policy = SelfServicePolicySettings.GetXElementFromClass(Policy("Rules"));
            ServiceCodes code;
            string question, next;
            Assert.True(Enroll("blee", policy, Answers("Oslo", "Twelve", "Kim"), out code));

            Assert.Equal(UserState.Answering, First(true, "blee", policy, out question, out code));
            Assert.Equal(DefaultQuestions[0], question);
            // The lower-case "oslo" is accepted for "Oslo", so answers in this flow match
            // regardless of case.
            Assert.Equal(QuestionAndAnswerState.Answering, Answer("blee", question, "oslo", policy, false, out next, out code));
            Assert.Equal(DefaultQuestions[1], next);
            // The first wrong answer is only refused, because the threshold is 2.
            Assert.Equal(QuestionAndAnswerState.Error, Answer("blee", next, "Thirteen", policy, false, out next, out code));
            Assert.Equal(ServiceCodes.WrongAnswer, code);
            // The second wrong answer reaches the threshold and locks the reset.
            Assert.Equal(QuestionAndAnswerState.Error, Answer("blee", DefaultQuestions[1], "Fourteen", policy, false, out next, out code));
            Assert.Equal(ServiceCodes.ResetLockOutError, code);

            // The minutes left go with the code, for the page's text.
            object minutes;
            bool enrolled;
            // While the reset is locked, the message out parameter carries the minutes left, here
            // the policy's duration of 10.
            Assert.Equal(UserState.Locked, service.GetFirstQuestion(true, "blee", "en", "127.0.0.1", "s", Scope, policy, out question, out code, out minutes, out enrolled));
            Assert.Equal(ServiceCodes.TryAfterNminutes, code);
            Assert.Equal("10", minutes);
        }

        [Fact]
        public void ResetQuestions_NotEnrolled_Refused()
        {
            string question;
            ServiceCodes code;
            // An account that never enrolled cannot start the reset and is reported as not
            // enrolled.
            Assert.Equal(UserState.Locked, First(true, "cgray", SelfServicePolicySettings.GetXElementFromClass(Policy("Rules")), out question, out code));
            Assert.Equal(ServiceCodes.NotEnrolledUser, code);
        }

        // Unlock: an account that is not locked is told so; a locked one is unlocked by the right
        // answers only.
        [Fact]
        public void Unlock_LockedByAnswersOnly()
        {
            string policy = SelfServicePolicySettings.GetXElementFromClass(Policy("Rules"));
            ServiceCodes code = ServiceCodes.NONE;
            string question, next;
            Assert.True(Enroll("rking", policy, Answers("Oslo", "Twelve", "Kim"), out code));
            // Asking to unlock an account that is not locked returns Unknown rather than a
            // question.
            Assert.Equal(UserState.Unknown, First(false, "rking", policy, out question, out code));
            Assert.Equal(ServiceCodes.AccountNotLocked, code);

            LockOut("rking");
            Assert.Equal(UserState.Answering, First(false, "rking", policy, out question, out code));
            // In the unlock flow a wrong answer gives AnsweringNonMatching instead of the reset
            // flow's Error.
            Assert.Equal(QuestionAndAnswerState.AnsweringNonMatching, Answer("rking", question, "Bergen", policy, true, out next, out code));
            // The first right answer returns the next question to ask.
            Assert.Equal(QuestionAndAnswerState.DisplayQuestion, Answer("rking", question, "Oslo", policy, true, out next, out code));
            // After one right answer the account is still locked, so even its correct password is
            // refused.
            Assert.False(service.IsAuthenticatedUser("rking", Scope, "Cedar#2024", ref code));
            // The second right answer meets noOfQnsToAnswerOnUnlock = 2 and unlocks the account.
            Assert.Equal(QuestionAndAnswerState.Wait, Answer("rking", next, "Twelve", policy, true, out next, out code));
            Assert.Equal(ServiceCodes.UnlockedSuccessfully, code);
            Assert.True(service.IsAuthenticatedUser("rking", Scope, "Cedar#2024", ref code));
        }

        [Fact]
        public void Unlock_LockedNotEnrolled_Refused()
        {
            string question;
            ServiceCodes code;
            // The account is locked but has never enrolled, so the unlock is refused with
            // NotEnrolledUser.
            LockOut("tkim");
            Assert.Equal(UserState.Locked, First(false, "tkim", SelfServicePolicySettings.GetXElementFromClass(Policy("Rules")), out question, out code));
            Assert.Equal(ServiceCodes.NotEnrolledUser, code);
        }
    
        /// <summary>A policy for this user alone that resets by the one method.</summary>
        private string AddResetPolicy(string user, PasswordResetMethods method, Action<SelfServicePolicySettings> change = null)
        {
            SelfServicePolicySettings policy = Policy("Reset " + user);
            // change runs before utilizers, the reset method and the mobile settings are set
            // below, so it cannot override those.
            if (change != null)
                change(policy);
            Policy scope = new Policy();
            // The policy applies only to this one user, found by the GUID of its account name.
            scope.dicPolicy[ScopeType.User] = new List<string> { service.GetGuidFromSamAccountName(user, service.GetDomainName()) };
            policy.utilizers = scope.GetXElementFromClass();
            policy.OrderedResetFeatures[method] = true;
            // The mobile code is delivered as a mail to an address built from the user name, so
            // the sink receives it; {code} in the body is where the sent code appears.
            policy.mobileCodeSettings = new MobileCodeVerificationSettings { to = "sms-" + user + "@example.local", subject = "Code", body = "Your code: {code}" };
            string xml = SelfServicePolicySettings.GetXElementFromClass(policy);
            service.AddSelfServiceSettings(policy.policyName, xml, Scope, ServiceProcess.Administrator, service.GetDomainName(), ServiceProcess.AdministratorPassword);
            return xml;
        }

        private PasswordResetState Request(string user, out string policyXml, out ServiceCodes code)
        {
            string message;
            // policyXml receives the policy the service chose for the user; the tests use it for
            // their later calls.
            return service.RequestResetPassword(user, "en", "s", "127.0.0.1", "http://site/ResetPassword.aspx?Language=en", out policyXml, out code, out message);
        }

        /// <summary>The text of the last mail to this address, quoted-printable undone.</summary>
        private string MailTo(string address, int count)
        {
            // WaitFor is given the expected mail count, and Last then picks the newest mail
            // containing the address; Last throws if none matches.
            string mail = sink.WaitFor(count).Last(m => m.Contains(address));
            // Only soft line breaks and the encoded equals sign are undone, enough to read the
            // link. For example, "tokenid=3Dab=\r\ncd" becomes "tokenid=abcd".
            return mail.Replace("=\r\n", string.Empty).Replace("=3D", "=");
        }

        // The mailed link opens the password step once, and only within its time.
        [Fact]
        public void ResetLink_ValidOnceAndForItsTime()
        {
            string policy;
            ServiceCodes code;
            AddResetPolicy("asmith", PasswordResetMethods.EmailVerification);
            // Counted before the request, so the wait below is for the request's own mail.
            int mails = sink.Mails.Count;
            // With email verification, the request returns the state Failed with the code Success,
            // and the link goes out by mail.
            Assert.Equal(PasswordResetState.Failed, Request("asmith", out policy, out code));
            Assert.Equal(ServiceCodes.Success, code);
            // Group 1 is the verifier and group 2 is the token id.
            Match link = Regex.Match(MailTo("asmith@example.local", mails + 1), "verifier=([^&\\s]+)&tokenid=([^&\\s]+)");
            // A token with a fresh random verifier is refused; the 20 is the period passed for the
            // check.
            Assert.Equal(ServiceCodes.UrlNotValid, service.VerifyResetLink(link.Groups[2].Value, Guid.NewGuid().ToString(), 20, "en", "127.0.0.1", "Reset asmith"));
            Assert.Equal(ServiceCodes.Success, service.VerifyResetLink(link.Groups[2].Value, link.Groups[1].Value, 20, "en", "127.0.0.1", "Reset asmith"));
            string message;
            // Once the link is verified, the user's reset moves to the password step.
            Assert.Equal(PasswordResetState.PasswordSetting, service.GetPasswordResetStatus("asmith", "en", "s", "127.0.0.1", "", policy, out code, out message));
            // The same link used a second time is refused.
            Assert.Equal(ServiceCodes.UrlNotValid, service.VerifyResetLink(link.Groups[2].Value, link.Groups[1].Value, 20, "en", "127.0.0.1", "Reset asmith"));

            mails = sink.Mails.Count;
            Request("asmith", out policy, out code);
            link = Regex.Match(MailTo("asmith@example.local", mails + 1), "verifier=([^&\\s]+)&tokenid=([^&\\s]+)");
            // A new link checked with a period of 0 is reported as expired.
            Assert.Equal(ServiceCodes.UrlAccessPeriodExpired, service.VerifyResetLink(link.Groups[2].Value, link.Groups[1].Value, 0, "en", "127.0.0.1", "Reset asmith"));
        }

        // A wrong code is refused; after the right one, the domain's policy decides the password.
        [Fact]
        public void ResetByMobileCode_WrongCodeAndWeakPasswordRefused()
        {
            string policy, message;
            ServiceCodes code;
            object output;
            AddResetPolicy("mjones", PasswordResetMethods.MobileCode);
            // A reset with no verified code, under a policy built for another name, is refused.
            Assert.False(service.ResetUserPassword(Scope, "mjones", "Newpass#2025", "127.0.0.1", "s", "en", AddResetPolicy("nobody", PasswordResetMethods.MobileCode), out code, out output, false));
            int mails = sink.Mails.Count;
            Assert.Equal(PasswordResetState.MobileCodeVerifying, Request("mjones", out policy, out code));
            // The code is read from the mailed text.
            string sent = Regex.Match(MailTo("sms-mjones@example.local", mails + 1), "Your code: (\\d+)").Groups[1].Value;
            // Any six digits other than the sent code serve as a wrong code.
            Assert.False(service.VerifyUserMobileCode("mjones", sent == "123456" ? "654321" : "123456", "en", "127.0.0.1", "Reset mjones"));
            Assert.True(service.VerifyUserMobileCode("mjones", sent, "en", "127.0.0.1", "Reset mjones"));
            Assert.Equal(PasswordResetState.PasswordSetting, service.GetPasswordResetStatus("mjones", "en", "s", "127.0.0.1", "", policy, out code, out message));

            // After verification the domain's password policy still applies; "short" fails its
            // minimum.
            Assert.False(service.ResetUserPassword(Scope, "mjones", "short", "127.0.0.1", "s", "en", policy, out code, out output, false));
            Assert.Equal(ServiceCodes.DomainMinPasswordError, code);
            Assert.True(service.ResetUserPassword(Scope, "mjones", "Newpass#2025", "127.0.0.1", "s", "en", policy, out code, out output, false));
            Assert.Equal(ServiceCodes.PasswordResetted, code);
            Assert.True(service.IsAuthenticatedUser("mjones", Scope, "Newpass#2025", ref code));
        }
    
        // After the right answers a locked-out account gets the new password, is unlocked as the
        // policy says, and the user is notified.
        [Fact]
        public void ResetByQuestions_LockedAccountUnlockedAndUserNotified()
        {
            // The policy also unlocks the account on reset and mails the user a notification.
            string policy = AddResetPolicy("pwhite", PasswordResetMethods.SecurityQuestions, p => { p.UnlockOnPasswordReset = true; p.EnablePasswordResetNotification = true; });
            ServiceCodes code;
            string question, next, message;
            object output;
            Assert.True(Enroll("pwhite", policy, Answers("Oslo", "Twelve", "Kim"), out code));
            LockOut("pwhite");
            // The request replaces policy with the XML the service chose for this user.
            Assert.Equal(PasswordResetState.QuestionAnswering, Request("pwhite", out policy, out code));
            Assert.Equal(UserState.Answering, First(true, "pwhite", policy, out question, out code));
            Assert.Equal(QuestionAndAnswerState.Answering, Answer("pwhite", question, "Oslo", policy, false, out next, out code));
            // The second right answer ends the questions; the password step follows, as the status
            // check below shows.
            Assert.Equal(QuestionAndAnswerState.UnknownUser, Answer("pwhite", next, "Twelve", policy, false, out next, out code));
            Assert.Equal(PasswordResetState.PasswordSetting, service.GetPasswordResetStatus("pwhite", "en", "s", "127.0.0.1", "", policy, out code, out message));

            int mails = sink.Mails.Count;
            Assert.True(service.ResetUserPassword(Scope, "pwhite", "Newpass#2025", "127.0.0.1", "s", "en", policy, out code, out output, false));
            Assert.Equal(ServiceCodes.PasswordResetted, code);
            // Signing in with the new password works, so the locked account was unlocked by the
            // reset.
            Assert.True(service.IsAuthenticatedUser("pwhite", Scope, "Newpass#2025", ref code));
            // The newest mail after the reset is the notification to the user's address.
            Assert.Contains("pwhite@example.local", sink.WaitFor(mails + 1).Last());
        }
    }
}
