using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// End users enrol their security questions, reset a forgotten password and unlock their own
    /// account through the running program's pages.
    /// </summary>
    [Collection(RunningProgram.Collection)]
    public class SelfServiceJobTests
    {
        private const string PolicyName = "Self-service jobs";
        private readonly RunningProgram program;
        private readonly IUserManagement service = RemotingClient.GetUserManagementInterface();

        public SelfServiceJobTests(RunningProgram program)
        {
            this.program = program;
        }

        private string Scope { get { return service.GetScopeDistinguishedName(); } }

        /// <summary>
        /// Runs the test while a policy of its own (three of the default questions, one reset method
        /// of three to choose, no captcha) holds the users, then empties its scope for the other
        /// jobs' tests.
        /// </summary>
        private void WithPolicyFor(Action test, params string[] users)
        {
            SelfServicePolicySettings policy = SelfServiceRuleTests.Policy(PolicyName);
            Policy utilizers = new Policy();
            utilizers.dicPolicy[ScopeType.User] = users.Select(u => service.GetGuidFromSamAccountName(u, service.GetDomainName())).ToList();
            policy.utilizers = utilizers.GetXElementFromClass();
            policy.EnableCaptcha = false;
            policy.WarphingLevel = policy.LinenoiseCaptcha = policy.BackNoiseCaptcha = "Low";
            policy.noOfQnsToAnswerOnReset = 2;
            policy.noOfQnsToAnswerOnUnlock = 1;
            foreach (PasswordResetMethods method in new[] { PasswordResetMethods.SecurityQuestions, PasswordResetMethods.MobileCode, PasswordResetMethods.EmailVerification })
                policy.OrderedResetFeatures[method] = true;
            string xml = SelfServicePolicySettings.GetXElementFromClass(policy);
            if (!service.AddSelfServiceSettings(PolicyName, xml, Scope, null, null, null))
                service.SaveSelfServiceSettings(PolicyName, xml, Scope, null, null, null);
            try
            {
                test();
            }
            finally
            {
                policy = SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML(PolicyName, Scope));
                policy.utilizers = string.Empty;
                service.SaveSelfServiceSettings(PolicyName, SelfServicePolicySettings.GetXElementFromClass(policy), Scope, null, null, null);
            }
        }

        /// <summary>Signs in on Home through the enrol link and answers the three questions.</summary>
        private Browser Enroll(string user, string password)
        {
            Browser browser = new Browser(program.Site);
            browser.Open("Home.aspx");
            browser.PostBack("lnkBtnEnroll");
            browser.Click("btnLogin", new Dictionary<string, string> { { "tbUserName", user }, { "tbPassword", password } });
            Assert.EndsWith("/Enroll.aspx", browser.Address.AbsolutePath);
            Assert.Contains("Question 1 of 3", browser.Page);
            foreach (string answer in new[] { "Oslo", "Twelve", "Kim Lee" })
                browser.Click("btnNext", new Dictionary<string, string> { { "ctbAnswer", answer } });
            Assert.Contains("Name of your best friend in school?", browser.Page);
            browser.Click("btnEnroll");
            return browser;
        }

        private string Question(Browser browser)
        {
            return WebUtility.HtmlDecode(Regex.Match(browser.Page, "value=\"([^\"]*)\"[^>]*name=\"txtQuestion\"").Groups[1].Value);
        }

        private Browser StartReset(string user, string method)
        {
            Browser browser = new Browser(program.Site);
            browser.Open("ResetPassword.aspx");
            browser.Click("btnNext", new Dictionary<string, string> { { "tbUserName", user } });
            Assert.Contains("Choose 1 of these ways", browser.Page);
            browser.Click("btnNext", new Dictionary<string, string> { { method, "on" } });
            return browser;
        }

        private bool SignsIn(string user, string password)
        {
            ServiceCodes code = ServiceCodes.NONE;
            return service.IsAuthenticatedUser(user, Scope, password, ref code);
        }

        [Fact]
        public void Jdoe_EnrollsThreeAnswers_AndTheResetPageAsksTheFirst()
        {
            WithPolicyFor(() =>
            {
                using (Browser browser = Enroll("jdoe", "Sunrise#2024"))
                {
                    object stored = service.LoadFromActiveDirectory(service.GetUserDNFromUserName("jdoe", service.GetDomainName()), Constants.UserEnrollDataID, Constants.ClassStoreAttribute);
                    Assert.Equal(SelfServiceRuleTests.DefaultQuestions, QuestionsAndAnswers.LoadQuestionsAndAnswers(stored.ToString()).questionsAndAnswers.Keys.ToArray());
                    browser.Open("Enroll.aspx");
                    Assert.Contains("You are enrolled with these questions.", browser.Page);
                    Assert.Contains("Enroll.aspx?selfupdate=True", browser.Page);
                }
                using (Browser browser = StartReset("jdoe", "cbSecurityQuestions"))
                    Assert.Equal(SelfServiceRuleTests.DefaultQuestions[0], Question(browser));
            }, "jdoe");
        }

        [Fact]
        public void Enroll_EmptyAndShortAnswers_Refused()
        {
            WithPolicyFor(() =>
            {
                using (Browser browser = new Browser(program.Site))
                {
                    browser.Open("Home.aspx");
                    browser.PostBack("lnkBtnEnroll");
                    browser.Click("btnLogin", new Dictionary<string, string> { { "tbUserName", "jdoe" }, { "tbPassword", "Sunrise#2024" } });
                    browser.Open("Enroll.aspx?selfupdate=True");
                    foreach (string answer in new[] { "", "ab" })
                    {
                        browser.Click("btnNext", new Dictionary<string, string> { { "ctbAnswer", answer } });
                        Assert.Contains("The answer is too short. Minimum length: 3", browser.Page);
                        Assert.Contains("Question 1 of 3", browser.Page);
                    }
                }
            }, "jdoe");
        }

        // mjones enrols, answers two of the questions, sets a new password and signs in with it.
        [Fact]
        public void Mjones_ResetsByTheQuestions_AndSignsInWithTheNewPassword()
        {
            WithPolicyFor(() =>
            {
                // The link test may have reset the password first.
                Enroll("mjones", SignsIn("mjones", "Coral#2024") ? "Coral#2024" : "Linkpass#2025").Dispose();
                using (Browser browser = StartReset("mjones", "cbSecurityQuestions"))
                {
                    Dictionary<string, string> answers = SelfServiceRuleTests.Answers("Oslo", "Twelve", "Kim Lee");
                    for (int i = 0; i < 2; i++)
                        browser.Click("btnNext", new Dictionary<string, string> { { "txtAnswer", answers[Question(browser)] } });
                    browser.Click("btReset", new Dictionary<string, string> { { "txtNewPassword", "Newpass#2025" }, { "txtConfirmPassword", "Newpass#2024" } });
                    Assert.Contains("The new password and its confirmation do not match.", browser.Page);
                    browser.Click("btReset", new Dictionary<string, string> { { "txtNewPassword", "Newpass#2025" }, { "txtConfirmPassword", "Newpass#2025" } });
                }
                Assert.True(SignsIn("mjones", "Newpass#2025"));
            }, "mjones");
        }

        // mjones asks for a link, opens the mailed link once, sets a new password and signs in.
        [Fact]
        public void Mjones_ResetsByTheMailedLink_UsableOnce()
        {
            string mailServer = service.GetMailServerSettingsXML(Scope);
            using (MailSink sink = new MailSink())
            {
                MailServerSettings mail = new MailServerSettings { mailServer = "127.0.0.1", portAddress = sink.Port, isSSLEnabled = false };
                service.SaveMailServerSettingsXml(MailServerSettings.GetMailServerSettingXElement(mail), Scope, null, null, null);
                try
                {
                    WithPolicyFor(() =>
                    {
                        using (Browser browser = StartReset("mjones", "cbEmailVerification"))
                            Assert.Contains("A link to reset your password was mailed to mjones@example.local.", browser.Page);
                        string text = sink.WaitFor(1).Single().Replace("=\r\n", string.Empty).Replace("=3D", "=");
                        string link = Regex.Match(text, "http://\\S*verifier=\\S+").Value;
                        using (Browser browser = new Browser(program.Site))
                        {
                            browser.Open(link);
                            Assert.Contains("txtNewPassword", browser.Page);
                            browser.Click("btReset", new Dictionary<string, string> { { "txtNewPassword", "Linkpass#2025" }, { "txtConfirmPassword", "Linkpass#2025" } });
                        }
                        Assert.True(SignsIn("mjones", "Linkpass#2025"));
                        using (Browser browser = new Browser(program.Site))
                            Assert.DoesNotContain("txtNewPassword", browser.Open(link));
                    }, "mjones");
                }
                finally
                {
                    if (!string.IsNullOrEmpty(mailServer))
                        service.SaveMailServerSettingsXml(mailServer, Scope, null, null, null);
                }
            }
        }

        // pwhite enrols, is locked out by five wrong passwords, and unlocks with the answer.
        [Fact]
        public void Pwhite_LockedOut_UnlocksWithTheAnswer_AndSignsIn()
        {
            WithPolicyFor(() =>
            {
                Enroll("pwhite", "Maple#2024").Dispose();
                using (Browser browser = new Browser(program.Site))
                {
                    browser.Open("UnlockAccount.aspx");
                    browser.Click("Button1", new Dictionary<string, string> { { "txtUserName", "" } });
                    Assert.Contains("Enter your user name.", browser.Page);
                    for (int i = 0; i < 5; i++)
                        SignsIn("pwhite", "Wrong#2024");
                    Assert.False(SignsIn("pwhite", "Maple#2024"));
                    browser.Click("Button1", new Dictionary<string, string> { { "txtUserName", "pwhite" } });
                    Assert.Equal(SelfServiceRuleTests.DefaultQuestions[0], Question(browser));
                    browser.Click("Button2", new Dictionary<string, string> { { "txtAnswer", "Oslo" } });
                }
                Assert.True(SignsIn("pwhite", "Maple#2024"));
            }, "pwhite");
        }
    }
}
