using System;
using System.Collections.Generic;
using System.Linq;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// The rules of enrolment, of the security questions of a reset and of the self-unlock, on the
    /// service alone (its own copy of the directory: each test uses its own account).
    /// </summary>
    public class SelfServiceRuleTests : IClassFixture<ServiceProcess>
    {
        private readonly IUserManagement service;

        public SelfServiceRuleTests(ServiceProcess started)
        {
            service = started.Service;
        }

        private string Scope { get { return service.GetScopeDistinguishedName(); } }

        /// <summary>Three of the default questions (minimum answer length 3), no repeated answers, two wrong answers lock the reset.</summary>
        internal static SelfServicePolicySettings Policy(string name)
        {
            return new SelfServicePolicySettings
            {
                policyName = name, Questions = Questions.GetDefaultQuestions(), noOfQuestions = 3, allowSameAnswers = false,
                ResetLockoutThreshold = 2, ResetLockoutDuration = 10, noOfQnsToAnswerOnReset = 2, noOfQnsToAnswerOnUnlock = 2
            };
        }

        internal static readonly string[] DefaultQuestions = { "City of the your birth?", "Age of your younger sibling?", "Name of your best friend in school?" };

        internal static Dictionary<string, string> Answers(params string[] answers)
        {
            return DefaultQuestions.Zip(answers, (q, a) => new KeyValuePair<string, string>(q, a)).ToDictionary(p => p.Key, p => p.Value);
        }

        private bool Enroll(string user, string policyXml, Dictionary<string, string> answers, out ServiceCodes code)
        {
            code = ServiceCodes.NONE;
            object message = null;
            return service.EnrollUser(policyXml, answers, service.GetDomainName(), user, string.Empty, "127.0.0.1", Scope, "127.0.0.1", ref code, ref message);
        }

        private UserState First(bool forReset, string user, string policyXml, out string question, out ServiceCodes code)
        {
            object message;
            bool enrolled;
            return service.GetFirstQuestion(forReset, user, "en", "127.0.0.1", "s", Scope, policyXml, out question, out code, out message, out enrolled);
        }

        private QuestionAndAnswerState Answer(string user, string question, string answer, string policyXml, bool forUnlock, out string next, out ServiceCodes code)
        {
            object message;
            return service.GetQuestionAndAnswer(user, "en", question, answer, "127.0.0.1", "s", Scope, policyXml, out next, out code, out message, forUnlock);
        }

        private void LockOut(string user)
        {
            ServiceCodes code = ServiceCodes.NONE;
            for (int i = 0; i < 5; i++)
                service.IsAuthenticatedUser(user, Scope, "wrong", ref code);
        }

        [Fact]
        public void EnrollUser_AnswerRules()
        {
            string policy = SelfServicePolicySettings.GetXElementFromClass(Policy("Rules"));
            ServiceCodes code;

            Assert.False(Enroll("asmith", policy, Answers("Oslo", "ab", "Kim"), out code));
            Assert.Equal(ServiceCodes.MinimumAnswerLengthNotSatisfied, code);
            Assert.False(Enroll("asmith", policy, Answers("Oslo", "Oslo", "Kim"), out code));
            Assert.Equal(ServiceCodes.Duplicate, code);
            Assert.False(Enroll("asmith", policy, Answers("Oslo", "Twelve", "Name of your best friend in school? Kim"), out code));
            Assert.Equal(ServiceCodes.UserMatchWithPersonalQuestion, code);
            Assert.False(Enroll("asmith", policy, Answers("Oslo", "Twelve"), out code));
            Assert.Equal(ServiceCodes.NotEnrolledWithAllQuestions, code);
            Assert.Null(service.LoadFromActiveDirectory(service.GetUserDNFromUserName("asmith", ""), Constants.UserEnrollDataID, Constants.ClassStoreAttribute));

            Assert.True(Enroll("asmith", policy, Answers("Oslo", "Twelve", "Kim"), out code));
            Assert.Equal(ServiceCodes.EnrollmentCompleted, code);
            string stored = service.LoadFromActiveDirectory(service.GetUserDNFromUserName("asmith", ""), Constants.UserEnrollDataID, Constants.ClassStoreAttribute).ToString();
            Assert.Equal(DefaultQuestions, QuestionsAndAnswers.LoadQuestionsAndAnswers(stored).questionsAndAnswers.Keys.ToArray());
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
            Assert.Equal(QuestionAndAnswerState.Answering, Answer("blee", question, "oslo", policy, false, out next, out code));
            Assert.Equal(DefaultQuestions[1], next);
            Assert.Equal(QuestionAndAnswerState.Error, Answer("blee", next, "Thirteen", policy, false, out next, out code));
            Assert.Equal(ServiceCodes.WrongAnswer, code);
            Assert.Equal(QuestionAndAnswerState.Error, Answer("blee", DefaultQuestions[1], "Fourteen", policy, false, out next, out code));
            Assert.Equal(ServiceCodes.ResetLockOutError, code);

            Assert.Equal(UserState.Locked, First(true, "blee", policy, out question, out code));
            Assert.Equal(ServiceCodes.TryAfterNminutes, code);
        }

        [Fact]
        public void ResetQuestions_NotEnrolled_Refused()
        {
            string question;
            ServiceCodes code;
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
            Assert.Equal(UserState.Unknown, First(false, "rking", policy, out question, out code));

            LockOut("rking");
            Assert.Equal(UserState.Answering, First(false, "rking", policy, out question, out code));
            Assert.Equal(QuestionAndAnswerState.AnsweringNonMatching, Answer("rking", question, "Bergen", policy, true, out next, out code));
            Assert.Equal(QuestionAndAnswerState.DisplayQuestion, Answer("rking", question, "Oslo", policy, true, out next, out code));
            Assert.False(service.IsAuthenticatedUser("rking", Scope, "Cedar#2024", ref code));
            Assert.Equal(QuestionAndAnswerState.Wait, Answer("rking", next, "Twelve", policy, true, out next, out code));
            Assert.Equal(ServiceCodes.UnlockedSuccessfully, code);
            Assert.True(service.IsAuthenticatedUser("rking", Scope, "Cedar#2024", ref code));
        }

        [Fact]
        public void Unlock_LockedNotEnrolled_Refused()
        {
            string question;
            ServiceCodes code;
            LockOut("tkim");
            Assert.Equal(UserState.Locked, First(false, "tkim", SelfServicePolicySettings.GetXElementFromClass(Policy("Rules")), out question, out code));
            Assert.Equal(ServiceCodes.NotEnrolledUser, code);
        }
    }
}
