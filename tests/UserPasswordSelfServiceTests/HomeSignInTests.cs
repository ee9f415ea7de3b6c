using System;
using System.Collections.Generic;
using System.Linq;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>An end user signs in on the home page, through the link of the job they want.</summary>
    [Collection(RunningProgram.Collection)]
    public class HomeSignInTests
    {
        private const string PolicyName = "Home sign-in";
        private readonly RunningProgram program;

        public HomeSignInTests(RunningProgram program)
        {
            this.program = program;
        }

        /// <summary>
        /// Runs the test while a policy of its own (no captcha) holds the users (a signed-in user
        /// needs one), then empties that policy's scope, so that it holds nobody for the other
        /// jobs' tests.
        /// </summary>
        internal static void WithPolicyFor(Action test, params string[] users)
        {
            IUserManagement service = RemotingClient.GetUserManagementInterface();
            string domain = service.GetDomainName();
            Policy utilizers = new Policy();
            utilizers.dicPolicy[ScopeType.User] = users.Select(u => service.GetGuidFromSamAccountName(u, domain)).ToList();
            SelfServicePolicySettings policy = new SelfServicePolicySettings { policyName = PolicyName, utilizers = utilizers.GetXElementFromClass(),
                EnableCaptcha = false, WarphingLevel = "Low", LinenoiseCaptcha = "Low", BackNoiseCaptcha = "Low" };
            RunningProgram.WithPolicy(policy, test);
        }

        /// <summary>Opens Home, follows the change-password link to the sign-in panel and signs in.</summary>
        internal static Browser SignIn(string site, string user, string password)
        {
            Browser browser = new Browser(site);
            browser.Open("Home.aspx");
            browser.PostBack("lnkBtnChange");
            browser.Click("btnLogin", new Dictionary<string, string> { { "tbUserName", user }, { "tbPassword", password } });
            return browser;
        }

        [Fact]
        public void Jdoe_SignsInThroughTheChangePasswordLink_AndLandsOnThatPage()
        {
            WithPolicyFor(() =>
            {
                using (Browser browser = SignIn(program.Site, "jdoe", "Sunrise#2024"))
                {
                    Assert.EndsWith("/ChangePassword.aspx", browser.Address.AbsolutePath);
                    Assert.Matches("Signed in as:\\s*(<[^>]+>\\s*)*jdoe", browser.Page);
                }
            }, "jdoe");
        }

        [Fact]
        public void WrongAndEmptyPassword_AreRefusedOnTheHomePage()
        {
            using (Browser browser = SignIn(program.Site, "jdoe", "Sunrise#2023"))
            {
                Assert.EndsWith("/Home.aspx", browser.Address.AbsolutePath);
                Assert.Contains("Bad password.", browser.Page);
                browser.Click("btnLogin", new Dictionary<string, string> { { "tbUserName", "jdoe" }, { "tbPassword", "" } });
                Assert.Contains("Enter the password.", browser.Page);
            }
        }
    }
}
