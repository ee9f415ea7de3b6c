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
        /// of three to choose, two questions to unlock, the mobile code mailed, no captcha) holds
        /// the users, then empties its scope for the other jobs' tests.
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
            policy.mobileCodeSettings = new MobileCodeVerificationSettings { to = "sms@example.local", subject = "Code", body = "Your code: {code}" };
            foreach (PasswordResetMethods method in new[] { PasswordResetMethods.SecurityQuestions, PasswordResetMethods.MobileCode, PasswordResetMethods.EmailVerification })
                policy.OrderedResetFeatures[method] = true;
            // The user goes through any one of the ticked methods: the page offers the choice.
            policy.EnableSelectedPasswordResetMethods = false;
            policy.NoOfResetMethods = 1;
            RunningProgram.WithPolicy(policy, test);
        }

        private Browser SignInToEnroll(string user, string password)
        {
            Browser browser = new Browser(program.Site);
            browser.Open("Home.aspx");
            browser.PostBack("lnkBtnEnroll");
            browser.Click("btnLogin", new Dictionary<string, string> { { "tbUserName", user }, { "tbPassword", password } });
            return browser;
        }

        /// <summary>Signs in on Home through the enrol link and answers the three questions.</summary>
        private Browser Enroll(string user, string password)
        {
            Browser browser = SignInToEnroll(user, password);
            Assert.EndsWith("/Enroll.aspx", browser.Address.AbsolutePath);
            Assert.Contains("Question 1 of 3", browser.Page);
            foreach (string answer in new[] { "Oslo", "Twelve", "Kim Lee" })
                browser.Click("btnNext", new Dictionary<string, string> { { "ctbAnswer", answer } });
            Assert.Contains("Name of your best friend in school?", browser.Page);
            browser.Click("btnEnroll");
            Assert.Contains("Enrollment completed.", browser.Page);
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

        // Outside every policy jdoe is told so; in one he is told to enrol on the reset page, enrols,
        // and in the same session enrols again from the start (an empty and a short answer refused),
        // choosing other questions, which the reset then asks in the policy's order.
        [Fact]
        public void Jdoe_EnrollsThreeAnswers_AndReEnrollsWithOtherQuestions()
        {
            using (Browser browser = SignInToEnroll("jdoe", "Sunrise#2024"))
                Assert.Contains("No self-service policy applies to you.", browser.Page);
            string[] questions = { "Name of your pet?", "Name of your best friend in school?", "Age of your younger sibling?", "City of the your birth?" };
            string[] answers = { "Rex", "Ann Lee", "Nine" };
            WithPolicyFor(() =>
            {
                using (Browser browser = StartReset("jdoe", "cbSecurityQuestions"))
                    Assert.Contains("You have not enrolled your security questions: enrol first.", browser.Page);
                using (Browser browser = Enroll("jdoe", "Sunrise#2024"))
                {
                    object stored = service.LoadFromActiveDirectory(service.GetUserDNFromUserName("jdoe", service.GetDomainName()), Constants.UserEnrollDataID, Constants.ClassStoreAttribute);
                    Assert.Equal(SelfServiceRuleTests.DefaultQuestions, QuestionsAndAnswers.LoadQuestionsAndAnswers(stored.ToString()).questionsAndAnswers.Keys.ToArray());
                    browser.Open("Enroll.aspx");
                    Assert.Contains("You are enrolled with these questions.", browser.Page);
                    Assert.Contains("Enroll.aspx?selfupdate=True", browser.Page);
                    browser.Open("Enroll.aspx?selfupdate=True");
                    foreach (string answer in new[] { "", "ab" })
                    {
                        browser.Click("btnNext", new Dictionary<string, string> { { "ctbAnswer", answer } });
                        Assert.Contains("The answer is too short. Minimum length: 3", browser.Page);
                        Assert.Contains("Question 1 of 3", browser.Page);
                    }
                    // Step 1 offers every question of the policy; he chooses others than before.
                    Func<string, string> option = q => Regex.Match(browser.Page, "<option value=\"(\\d+)\" data-value=\"" + Regex.Escape(q) + "\"").Groups[1].Value;
                    Assert.All(questions, q => Assert.NotEmpty(option(q)));
                    for (int i = 0; i < answers.Length; i++)
                        browser.Click("btnNext", new Dictionary<string, string> { { "ddlQuestion", option(questions[i]) }, { "ctbAnswer", answers[i] } });
                    browser.Click("btnEnroll");
                    Assert.Contains("Enrollment completed.", browser.Page);
                }
                using (Browser browser = StartReset("jdoe", "cbSecurityQuestions"))
                {
                    Assert.Equal(questions[2], Question(browser));
                    browser.Click("btnNext", new Dictionary<string, string> { { "txtAnswer", answers[2] } });
                    Assert.Equal(questions[1], Question(browser));
                }
            }, "jdoe");
        }

        /// <summary>Removes the enrolment of the job's policy's users, as the auto-enrolment page's clean-up does.</summary>
        private void Unenroll()
        {
            AutoEnrollmentTaskTests.WaitFor(service, service.StartTask("AutoCertificateEnrollment", "ActiveDirectory", new object[] { service.GetSelfServiceSettingsXML(PolicyName, Scope), null, service.GetDomainName() }));
        }

        // With the enrolment and reset notifications ticked and their English texts written, jdoe's
        // enrolment and then his reset by the questions each mail him their subject and text.
        [Fact]
        public void Jdoe_EnrollsAndResets_AndIsMailedThePolicysTexts()
        {
            RunningProgram.WithMailSink(sink => WithPolicyFor(() =>
            {
                SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML(PolicyName, Scope));
                policy.EnableEnrollmentNotification = policy.EnablePasswordResetNotification = true;
                policy.ConfigSettings.DicEnrollmentNotification["en"] = new[] { "Welcome to Sales self-service", "You are enrolled now." };
                policy.ConfigSettings.DicResetPwdNotification["en"] = new[] { "Password reset", "Your password was reset." };
                service.SaveSelfServiceSettings(PolicyName, SelfServicePolicySettings.GetXElementFromClass(policy), Scope, null, null, null);
                Unenroll();
                Enroll("jdoe", "Sunrise#2024").Dispose();
                Assert.Matches("To: jdoe@example.local[\\s\\S]*Subject: Welcome to Sales self-service[\\s\\S]*You are enrolled now\\.", sink.WaitFor(1).Last());
                Dictionary<string, string> answers = SelfServiceRuleTests.Answers("Oslo", "Twelve", "Kim Lee");
                using (Browser browser = StartReset("jdoe", "cbSecurityQuestions"))
                {
                    for (int i = 0; i < 2; i++)
                        browser.Click("btnNext", new Dictionary<string, string> { { "txtAnswer", answers[Question(browser)] } });
                    browser.Click("btReset", new Dictionary<string, string> { { "txtNewPassword", "Sunrise#2024" }, { "txtConfirmPassword", "Sunrise#2024" } });
                    Assert.Contains("Password resetted.", browser.Page);
                }
                Assert.Matches("To: jdoe@example.local[\\s\\S]*Subject: Password reset[\\s\\S]*Your password was reset\\.", sink.WaitFor(2).Last());
                Unenroll();
            }, "jdoe"));
        }

        // mjones, enrolled, answers two of the questions (a wrong answer refused), sets a new password
        // (a mismatched and a short one refused, and one without the captcha's code) and signs in with it.
        [Fact]
        public void Mjones_ResetsByTheQuestions_AndSignsInWithTheNewPassword()
        {
            WithPolicyFor(() =>
            {
                // Enrolled through the service: the other reset tests may have changed the password.
                Dictionary<string, string> answers = SelfServiceRuleTests.Answers("Oslo", "Twelve", "Kim Lee");
                ServiceCodes code = ServiceCodes.NONE;
                object message = null;
                SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML(PolicyName, Scope));
                Assert.True(service.EnrollUser(service.GetSelfServiceSettingsXML(PolicyName, Scope), answers, service.GetDomainName(), "mjones", string.Empty, "127.0.0.1", Scope, "127.0.0.1", "en", ref code, ref message));
                policy.EnableCaptcha = true;
                service.SaveSelfServiceSettings(PolicyName, SelfServicePolicySettings.GetXElementFromClass(policy), Scope, null, null, null);
                using (Browser browser = StartReset("mjones", "cbSecurityQuestions"))
                {
                    // The first visit's redirect named the default language, which the form posts back to.
                    Assert.EndsWith("Language=en", browser.Address.Query);
                    browser.Click("btnNext", new Dictionary<string, string> { { "txtAnswer", "Bergen" } });
                    Assert.Contains("Wrong answer.", browser.Page);
                    for (int i = 0; i < 2; i++)
                        browser.Click("btnNext", new Dictionary<string, string> { { "txtAnswer", answers[Question(browser)] } });
                    browser.Click("btReset", new Dictionary<string, string> { { "txtNewPassword", "Newpass#2025" }, { "txtConfirmPassword", "Newpass#2025" } });
                    Assert.Contains("The code you typed does not match the one shown.", browser.Page);
                    browser.Click("btReset", new Dictionary<string, string> { { "txtNewPassword", "Newpass#2025" }, { "txtConfirmPassword", "Newpass#2024" }, { "TextBox1", ChangePasswordTests.Captcha(browser.Page) } });
                    Assert.Contains("The new password and its confirmation do not match.", browser.Page);
                    browser.Click("btReset", new Dictionary<string, string> { { "txtNewPassword", "short" }, { "txtConfirmPassword", "short" }, { "TextBox1", ChangePasswordTests.Captcha(browser.Page) } });
                    Assert.Contains("Domain min password error.", browser.Page);
                    browser.Click("btReset", new Dictionary<string, string> { { "txtNewPassword", "Newpass#2025" }, { "txtConfirmPassword", "Newpass#2025" }, { "TextBox1", ChangePasswordTests.Captcha(browser.Page) } });
                    Assert.Contains("Password resetted.", browser.Page);
                }
                Assert.True(SignsIn("mjones", "Newpass#2025"));
            }, "mjones");
        }

        /// <summary>Runs the test with the mail server settings pointed at a sink of its own, then puts them back.</summary>
        private void WithMailSink(Action<MailSink> test)
        {
            RunningProgram.WithMailSink(sink => WithPolicyFor(() => test(sink), "mjones"));
        }

        // mjones asks for a link, opens the mailed link once, sets a new password and signs in.
        [Fact]
        public void Mjones_ResetsByTheMailedLink_UsableOnce()
        {
            WithMailSink(sink =>
            {
                using (Browser browser = StartReset("mjones", "cbEmailVerification"))
                    Assert.Contains("A link to reset your password was mailed to mjones@example.local.", browser.Page);
                string text = sink.WaitFor(1).Single().Replace("=\r\n", string.Empty).Replace("=3D", "=");
                string link = Regex.Match(text, "http://\\S*verifier=\\S+").Value;
                using (Browser browser = new Browser(program.Site))
                {
                    browser.Open(link);
                    browser.Click("btReset", new Dictionary<string, string> { { "txtNewPassword", "Linkpass#2025" }, { "txtConfirmPassword", "Linkpass#2025" } });
                    Assert.Contains("Password resetted.", browser.Page);
                }
                Assert.True(SignsIn("mjones", "Linkpass#2025"));
                using (Browser browser = new Browser(program.Site))
                    Assert.Contains("Url not valid.", browser.Open(link));
            });
        }

        // mjones asks for a code, types a wrong one (refused) and the mailed one, sets a new password and signs in.
        [Fact]
        public void Mjones_ResetsByTheMobileCode()
        {
            WithMailSink(sink =>
            {
                using (Browser browser = StartReset("mjones", "cbMobileCode"))
                {
                    string code = Regex.Match(sink.WaitFor(1).Single(), "To: sms@example.local[\\s\\S]*Your code: (\\d+)").Groups[1].Value;
                    browser.Click("btnNext", new Dictionary<string, string> { { "tbMobileCode", code == "123456" ? "654321" : "123456" } });
                    Assert.Contains("tbMobileCode", browser.Page);
                    Assert.DoesNotContain("txtNewPassword", browser.Page);
                    browser.Click("btnNext", new Dictionary<string, string> { { "tbMobileCode", code } });
                    browser.Click("btReset", new Dictionary<string, string> { { "txtNewPassword", "Codepass#2025" }, { "txtConfirmPassword", "Codepass#2025" } });
                    Assert.Contains("Password resetted.", browser.Page);
                }
                Assert.True(SignsIn("mjones", "Codepass#2025"));
            });
        }

        // pwhite enrols; the unlock page refuses an empty name and says the account is not locked;
        // locked out by five wrong passwords, pwhite answers two questions (a wrong answer refused),
        // is unlocked and signs in.
        [Fact]
        public void Pwhite_LockedOut_UnlocksWithTheAnswers_AndSignsIn()
        {
            WithPolicyFor(() =>
            {
                Enroll("pwhite", "Maple#2024").Dispose();
                using (Browser browser = new Browser(program.Site))
                {
                    browser.Open("UnlockAccount.aspx");
                    browser.Click("Button1", new Dictionary<string, string> { { "txtUserName", "" } });
                    Assert.Contains("Enter your user name.", browser.Page);
                    browser.Click("Button1", new Dictionary<string, string> { { "txtUserName", "pwhite" } });
                    Assert.Contains("Your account is not locked.", browser.Page);
                    for (int i = 0; i < 5; i++)
                        SignsIn("pwhite", "Wrong#2024");
                    Assert.False(SignsIn("pwhite", "Maple#2024"));
                    browser.Click("Button1", new Dictionary<string, string> { { "txtUserName", "pwhite" } });
                    Assert.Equal(SelfServiceRuleTests.DefaultQuestions[0], Question(browser));
                    browser.Click("Button2", new Dictionary<string, string> { { "txtAnswer", "Bergen" } });
                    Assert.Contains("Wrong answer.", browser.Page);
                    browser.Click("Button2", new Dictionary<string, string> { { "txtAnswer", "Oslo" } });
                    Assert.Equal(SelfServiceRuleTests.DefaultQuestions[1], Question(browser));
                    browser.Click("Button2", new Dictionary<string, string> { { "txtAnswer", "Twelve" } });
                    Assert.Contains("Unlocked successfully.", browser.Page);
                }
                Assert.True(SignsIn("pwhite", "Maple#2024"));
            }, "pwhite");
        }

        // Under a policy that unlocks without the questions, locked-out pwhite unlocks directly, is
        // shown the result as a success, and signs in; a second tab's unlock is then refused as a
        // failure.
        [Fact]
        public void Pwhite_LockedOut_UnlocksWithoutQuestions_AsASuccess_AndSignsIn()
        {
            WithPolicyFor(() =>
            {
                SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML(PolicyName, Scope));
                policy.UnlockWithoutQuestions = true;
                service.SaveSelfServiceSettings(PolicyName, SelfServicePolicySettings.GetXElementFromClass(policy), Scope, null, null, null);
                Unenroll();
                Enroll("pwhite", "Maple#2024").Dispose();
                for (int i = 0; i < 5; i++)
                    SignsIn("pwhite", "Wrong#2024");
                using (Browser browser = new Browser(program.Site))
                using (Browser other = new Browser(program.Site))
                {
                    other.Open("UnlockAccount.aspx");
                    other.Click("Button1", new Dictionary<string, string> { { "txtUserName", "pwhite" } });
                    browser.Open("UnlockAccount.aspx");
                    browser.Click("Button1", new Dictionary<string, string> { { "txtUserName", "pwhite" } });
                    browser.Click("Button2");
                    Assert.Matches("<div[^>]*id=\"[^\"]*pnlResult\"[^>]*class=\"actionSuccess\"", browser.Page);
                    Assert.DoesNotContain("actionFailed", browser.Page);
                    // Unlocked meanwhile, the account's second unlock is refused as a failure.
                    other.Click("Button2");
                    Assert.Matches("<div[^>]*id=\"[^\"]*pnlResult\"[^>]*class=\"actionFailed\"", other.Page);
                    Assert.Contains("Your account is not locked.", other.Page);
                }
                Assert.True(SignsIn("pwhite", "Maple#2024"));
                Unenroll();
            }, "pwhite");
        }
    }
}
