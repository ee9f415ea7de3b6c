using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>The mobile pages (User/Mobile/) walked with a phone's user agent, as tkim.</summary>
    [Collection(RunningProgram.Collection)]
    public class MobilePagesTests
    {
        /// <summary>A user agent that Mono's browser capabilities take for a mobile device.</summary>
        private const string Phone = "Mozilla/4.0 (iPhone; U; CPU like Mac OS X; en)";
        private const string PolicyName = "Mobile pages";
        private readonly RunningProgram program;

        public MobilePagesTests(RunningProgram program)
        {
            this.program = program;
        }

        private static Dictionary<string, string> Values(params string[] pairs)
        {
            var values = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                values[pairs[i]] = pairs[i + 1];
            return values;
        }

        /// <summary>
        /// A policy for tkim (or the given user) with two of the default questions to enrol, answer
        /// on a reset and on an unlock; or, with the mailed link, a reset by the link alone.
        /// </summary>
        private static void WithPolicy(Action test, bool mailedLink = false, string user = "tkim")
        {
            IUserManagement service = RemotingClient.GetUserManagementInterface();
            Policy utilizers = new Policy();
            utilizers.dicPolicy[ScopeType.User] = new List<string> { service.GetGuidFromSamAccountName(user, service.GetDomainName()) };
            SelfServicePolicySettings policy = new SelfServicePolicySettings
            {
                policyName = PolicyName, utilizers = utilizers.GetXElementFromClass(), Questions = Questions.GetDefaultQuestions(),
                noOfQuestions = 2, noOfQnsToAnswerOnReset = 2, noOfQnsToAnswerOnUnlock = 2, ResetLockoutThreshold = 3, ResetLockoutDuration = 10,
                EnableCaptcha = false, WarphingLevel = "Low", LinenoiseCaptcha = "Low", BackNoiseCaptcha = "Low"
            };
            if (mailedLink)
                policy.OrderedResetFeatures[PasswordResetMethods.EmailVerification] = true;
            RunningProgram.WithPolicy(policy, test);
        }

        /// <summary>Signs in on the mobile enrolment page; true when the sign-in passed.</summary>
        private bool SignsIn(string password)
        {
            using (Browser browser = new Browser(program.Site, Phone))
            {
                browser.Open("User/Mobile/Enroll.aspx");
                browser.Click("btnNext", Values("tbUserName", "tkim", "tbPassword", password));
                return !browser.Page.Contains("The user name or the password is wrong.");
            }
        }

        [Fact]
        public void APhone_IsSentToTheMobileHome_WhichListsTheLanguagesAndFeatures()
        {
            // A phone is sent to the address the page computes (a desktop browser stays); the
            // header holds it in UTF-8, as a browser reads it, where the test's client reads Latin-1.
            string address;
            using (HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", Phone);
                HttpResponseMessage response = client.GetAsync(program.Site + "Login.aspx").Result;
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                client.DefaultRequestHeaders.Remove("User-Agent");
                Assert.Equal(HttpStatusCode.OK, client.GetAsync(program.Site + "Login.aspx").Result.StatusCode);
                address = Encoding.UTF8.GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(Uri.UnescapeDataString(response.Headers.Location.OriginalString)));
            }
            using (Browser browser = new Browser(program.Site, Phone))
            {
                browser.Open(new Uri(new Uri(program.Site), address).AbsoluteUri);
                Assert.EndsWith("/User/Mobile/Home.aspx", browser.Address.AbsolutePath);
                Assert.Contains("<option selected=\"selected\" value=\"en\">English</option>", browser.Page);
                Assert.Contains("<option value=\"fr\">French</option>", browser.Page);
                foreach (string feature in new[] { "Enroll.aspx", "ResetPassword.aspx", "UnlockAccount.aspx", "ChangePassword.aspx" })
                    Assert.Contains("href=\"" + feature + "\"", browser.Page);
            }
        }

        // rking, made to change the password at the next logon by the help desk's reset, signs in on
        // the mobile enrolment page, changes the password there first, and is then asked the
        // questions; the new password signs in. The reset's seed password is put back afterwards.
        [Fact]
        public void Rking_MustChangeAtSignIn_ChangesThePasswordOnTheMobileEnrolPage_ThenIsAskedTheQuestions()
        {
            IUserManagement service = RemotingClient.GetUserManagementInterface();
            IHelpDeskManagement helpDesk = (IHelpDeskManagement)service;
            HelpDeskSettings settings = HelpDeskSettings.LoadSettings(helpDesk.GetHelpDeskSettingsXml(null));
            settings.changePwdAtNextLogon = UserMustChangePasswordAtNextLogon.Show;
            settings.permissions = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(
                service.GetGuidFromSamAccountName("Help Desk", null), service.GetGuidFromDN(service.GetScopeDistinguishedName())) };
            helpDesk.SaveHelpDeskSettings(HelpDeskSettings.GetXElementFromClass(settings).ToString(), null, ServiceProcess.Administrator, null, ServiceProcess.AdministratorPassword);
            string result;
            ServiceCodes code = ServiceCodes.NONE;
            Func<bool, bool> reset = mustChange => helpDesk.ResetUserPassword(null, service.GetDomainName(), "rking", "Cedar#2024", "hdagent", service.GetDomainName(), "Support#2024", "127.0.0.1", out result, mustChange, false, out code);
            Assert.True(reset(true));
            try
            {
                WithPolicy(() =>
                {
                    using (Browser browser = new Browser(program.Site, Phone))
                    {
                        browser.Open("User/Mobile/Enroll.aspx");
                        browser.Click("btnNext", Values("tbUserName", "rking", "tbPassword", "Cedar#2024"));
                        Assert.DoesNotContain("Question 1 of 2", browser.Page);
                        browser.Click("btnNext", Values("txtOldPassword", "Cedar#2024", "txtNewPassword", "Spruce#2025", "txtCnfrmNewPassword", "Spruce#2025"));
                        Assert.True(service.IsAuthenticatedUser("rking", service.GetDomainName(), "Spruce#2025", ref code));
                        Assert.Contains("Question 1 of 2", browser.Page);
                    }
                }, false, "rking");
            }
            finally
            {
                reset(false);
            }
        }

        [Fact]
        public void Tkim_ChangesThePassword_Enrols_ResetsItWithTheAnswers_UnlocksTheAccount_AndResetsItByTheMailedLink()
        {
            WithPolicy(() =>
            {
                using (Browser browser = new Browser(program.Site, Phone))
                {
                    // Change: a mismatched confirmation is refused, then the change goes through.
                    browser.Open("User/Mobile/Home.aspx");
                    browser.Open("User/Mobile/ChangePassword.aspx");
                    browser.Click("btnLogin", Values("tbUserName", "tkim"));
                    browser.Click("Button1", Values("txtOldPassword", "Willow#2024", "txtNewPassword", "Aspen#2025", "txtConfirmPassword", "Aspen#2026"));
                    Assert.Contains("The new password and its confirmation do not match.", browser.Page);
                    // A wrong old password is refused in the error style, not the success one.
                    browser.Click("Button1", Values("txtOldPassword", "Wrong#2024", "txtNewPassword", "Aspen#2025", "txtConfirmPassword", "Aspen#2025"));
                    Assert.Contains("<span id=\"lblError\" class=\"error\">", browser.Page);
                    browser.Click("Button1", Values("txtOldPassword", "Willow#2024", "txtNewPassword", "Aspen#2025", "txtConfirmPassword", "Aspen#2025"));
                }
                Assert.False(SignsIn("Willow#2024"));
                Assert.True(SignsIn("Aspen#2025"));

                // Enrol: signed in with the new password, two answers to questions other than the
                // list's first (the first picked by the list's postback, the second with Next alone),
                // then the summary and enrol; a second sign-in is told the questions are enrolled.
                using (Browser browser = new Browser(program.Site, Phone))
                {
                    browser.Open("User/Mobile/Enroll.aspx");
                    browser.Click("btnNext", Values("tbUserName", "tkim", "tbPassword", "Aspen#2025"));
                    Assert.Contains("Question 1 of 2", browser.Page);
                    browser.PostBack("ddlQuestion", "", Values("ddlQuestion", "Name of your pet?"));
                    browser.Click("btnNext", Values("ctbAnswer", "Lisbon"));
                    browser.Click("btnNext", Values("ddlQuestion", "Name of your best friend in school?", "ctbAnswer", "Twelve"));
                    Assert.Contains("Name of your pet?", browser.Page);
                    Assert.Contains("Name of your best friend in school?", browser.Page);
                    browser.Click("btnEnroll");
                    Assert.Contains("Enrollment completed.", browser.Page);
                    browser.Open("User/Mobile/Enroll.aspx");
                    browser.Click("btnNext", Values("tbUserName", "tkim", "tbPassword", "Aspen#2025"));
                    Assert.Contains("You have already enrolled your security questions.", browser.Page);
                }

                // Reset: a wrong answer is refused; the right ones lead to the new password, which a
                // policy changed in the meantime refuses, and the next reset sets.
                for (int pass = 0; pass < 2; pass++)
                    using (Browser browser = new Browser(program.Site, Phone))
                    {
                        browser.Open("User/Mobile/Home.aspx");
                        browser.Open("User/Mobile/ResetPassword.aspx");
                        browser.Click("btnNext", Values("tbUserName", "tkim"));
                        browser.Click("btnNext", Values("txtAnswer", "Porto"));
                        Assert.Contains("Wrong answer.", browser.Page);
                        Assert.Contains("Name of your best friend in school?", browser.Page);
                        browser.Click("btnNext", Values("txtAnswer", "Twelve"));
                        Assert.Contains("Name of your pet?", browser.Page);
                        browser.Click("btnNext", Values("txtAnswer", "Lisbon"));
                        if (pass == 0)
                        {
                            IUserManagement service = RemotingClient.GetUserManagementInterface();
                            SelfServicePolicySettings changed = SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML(PolicyName, service.GetScopeDistinguishedName()));
                            changed.ResetLockoutDuration = 11;
                            service.SaveSelfServiceSettings(PolicyName, SelfServicePolicySettings.GetXElementFromClass(changed), service.GetScopeDistinguishedName(), null, null, null);
                        }
                        browser.Click("btReset", Values("txtNewPassword", "Cypress#2026", "txtConfirmPassword", "Cypress#2026", "TextBox1", ChangePasswordTests.Captcha(browser.Page)));
                        Assert.Equal(pass == 0, browser.Page.Contains("Policy changed."));
                        Assert.Equal(pass == 1, SignsIn("Cypress#2026"));
                    }

                // Unlock: five bad sign-ins lock the account; the answers unlock it.
                for (int i = 0; i < 5; i++)
                    SignsIn("Wrong#0000");
                Assert.False(SignsIn("Cypress#2026"));
                using (Browser browser = new Browser(program.Site, Phone))
                {
                    browser.Open("User/Mobile/Home.aspx");
                    browser.Open("User/Mobile/UnlockAccount.aspx");
                    browser.Click("btnNext", Values("tbUserName", "tkim"));
                    browser.Click("btnNext", Values("txtAnswer", "Twelve"));
                    browser.Click("btnNext", Values("txtAnswer", "Lisbon"));
                    Assert.Contains("Unlocked successfully.", browser.Page);
                }
                Assert.True(SignsIn("Cypress#2026"));
            });

            // Reset by the mailed link: asked for on the mobile reset page, the mail's link opens
            // that page (in the phone's browser, which went through Home), and the new password works.
            RunningProgram.WithMailSink(sink =>
            {
                WithPolicy(() =>
                {
                    using (Browser browser = new Browser(program.Site, Phone))
                    {
                        browser.Open("User/Mobile/Home.aspx");
                        browser.Open("User/Mobile/ResetPassword.aspx");
                        browser.Click("btnNext", Values("tbUserName", "tkim"));
                    }
                    string text = sink.WaitFor(1).Single().Replace("=\r\n", string.Empty).Replace("=3D", "=");
                    string link = Regex.Match(text, "http://\\S*/User/Mobile/ResetPassword.aspx\\?\\S+").Value;
                    using (Browser browser = new Browser(program.Site, Phone))
                    {
                        browser.Open("User/Mobile/Home.aspx");
                        browser.Open(link);
                        browser.Click("btReset", Values("txtNewPassword", "Maple#2027", "txtConfirmPassword", "Maple#2027", "TextBox1", ChangePasswordTests.Captcha(browser.Page)));
                    }
                }, true);
            });
            Assert.True(SignsIn("Maple#2027"));
        }

        // The phone prefers a language the program lacks and then German with a weight: the page
        // opens in German, the supported language the phone accepts.
        [Theory]
        [InlineData("xx,de;q=0.8")]
        public void PhoneAcceptingAWeightedSupportedLanguage_GetsThatLanguage(string acceptLanguage)
        {
            using (Browser browser = new Browser(program.Site, Phone, acceptLanguage))
            {
                browser.Open("User/Mobile/Home.aspx");
                Assert.Matches("<option selected=\"selected\" value=\"de\"", browser.Page);
            }
        }
    }
}
