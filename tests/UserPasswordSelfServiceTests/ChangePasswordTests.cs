/*
 * Drives the password change two ways: through the site with Browser, and straight through the
 * service's IUserManagement interface. ChangePasswordTests signs a user in with
 * HomeSignInTests.SignIn and clicks the change button with old, new and confirmation values keyed
 * by control IDs. After each refused change it checks the message, then makes a good change and
 * signs in again with the new password to prove it took. ChangePasswordRuleTests calls
 * ChangePassword and IsAuthenticatedUser on a service from the ServiceProcess fixture and checks
 * the ServiceCodes each call gives back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>A signed-in user changes the password; a user who must change it does so at sign-in.</summary>
    [Collection(RunningProgram.Collection)]
    public class ChangePasswordTests
    {
        /// <summary>
        /// Shared fixture of the collection; its Site is the base address every Browser here opens
        /// pages under.
        /// </summary>
        private readonly RunningProgram program;

        public ChangePasswordTests(RunningProgram program)
        {
            this.program = program;
        }

        /// <summary>
        /// Keys are control IDs, which Browser.FieldName turns into the posted names; a new
        /// dictionary is built on each call because the dnew test adds the captcha field to it.
        /// </summary>
        private static Dictionary<string, string> Passwords(string old, string fresh, string confirm)
        {
            return new Dictionary<string, string> { { "txtOldPassword", old }, { "txtNewPassword", fresh }, { "txtCnfrmNewPassword", confirm } };
        }

        [Fact]
        public void Blee_ChangesThePassword_AndSignsInWithTheNewOne()
        {
            HomeSignInTests.WithPolicyFor(() =>
            {
                using (Browser browser = HomeSignInTests.SignIn(program.Site, "blee", "Harbor#2024"))
                {
                    // The confirmation differs from the new password by one digit, so this change
                    // is refused before the old password matters.
                    browser.Click("Button1", Passwords("Harbor#2024", "Lantern#2025", "Lantern#2026"));
                    Assert.Contains("The new password and its confirmation do not match.", browser.Page);
                    // The refused box keeps the typed password and renders once as a password field.
                    string box = Regex.Match(browser.Page, "<input\\b[^>]*name=\"[^\"]*txtNewPassword\"[^>]*>").Value;
                    Assert.Contains("type=\"password\"", box);
                    Assert.Contains("value=\"Lantern#2025\"", box);
                    Assert.DoesNotContain("type=\"text\"", box);
                    // The service's code is shown through Web.GetErrorMessages' resource class.
                    browser.Click("Button1", Passwords("Wrong#2024", "Lantern#2025", "Lantern#2025"));
                    Assert.Contains("Bad password.", browser.Page);
                    // Correct old password and matching confirmation, so this click makes the
                    // change; the sign-in below is what proves it.
                    browser.Click("Button1", Passwords("Harbor#2024", "Lantern#2025", "Lantern#2025"));
                }
                // Signing in with the new password must land on ChangePassword.aspx, the page
                // these tests expect a signed-in user to reach.
                using (Browser browser = HomeSignInTests.SignIn(program.Site, "blee", "Lantern#2025"))
                    Assert.EndsWith("/ChangePassword.aspx", browser.Address.AbsolutePath);
            }, "blee");
        }

        /// <summary>The code the captcha image shows (its text elements).</summary>
        internal static string Captcha(string page)
        {
            // Takes the first base64 SVG data URI in the page and decodes its bytes as UTF-8 text.
            string svg = Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Match(page, "data:image/svg\\+xml;base64,([^\"]+)").Groups[1].Value));
            // Joins the text of each text element in document order, so elements holding "4", "k"
            // and "9" give "4k9".
            return string.Concat(Regex.Matches(svg, "<text[^>]*>([^<]*)</text>").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        /// <summary>Each refused change comes back with the window open and its message in it, as the
        /// window's ajax request leaves it; the good change then signs dnew in. (dnew must change the
        /// password only once on the running program, so one test walks both.)</summary>
        [Fact]
        public void Dnew_MustChangeAtSignIn_IsToldInTheOpenWindowWhatIsRefused_ThenChangesAndSignsIn()
        {
            HomeSignInTests.WithPolicyFor(() =>
            {
                using (Browser browser = HomeSignInTests.SignIn(program.Site, "dnew", "Welcome#2024"))
                {
                    // The order matters: the three refused attempts keep Welcome#2024 as the
                    // password, and the last one, with a null message, is the only one that
                    // succeeds.
                    var changes = new[]
                    {
                        Tuple.Create(Passwords("Welcome#2024", "Orchard#2025", "Orchard#2026"), "The new password and its confirmation do not match."),
                        Tuple.Create(Passwords("Wrong#2024", "Orchard#2025", "Orchard#2025"), "The old password is not correct."),
                        Tuple.Create(Passwords("Welcome#2024", "abc", "abc"), "The password does not meet the password policy requirements."),
                        Tuple.Create(Passwords("Welcome#2024", "Orchard#2025", "Orchard#2025"), (string)null),
                    };
                    foreach (Tuple<Dictionary<string, string>, string> change in changes)
                    {
                        // Each answer must still render the script call that opens
                        // rwChangePassword, so every refused attempt is posted from inside the
                        // open window.
                        Assert.Contains("__rs.win('rwChangePassword','rwChangePassword',true)", browser.Page);
                        // The code is read from the page now shown, so each attempt posts the code
                        // of the page it answers.
                        change.Item1["TextBox4"] = Captcha(browser.Page);
                        browser.Click("btnChange", change.Item1);
                        // Only the text after the window's id attribute is searched, so the
                        // message must be inside the window; if that id is missing, IndexOf gives
                        // -1 and Substring throws.
                        if (change.Item2 != null)
                            Assert.Contains(change.Item2, browser.Page.Substring(browser.Page.IndexOf("id=\"rwChangePassword\"")));
                    }
                    Assert.EndsWith("/ChangePassword.aspx", browser.Address.AbsolutePath);
                    // Tags and whitespace may stand between "Signed in as:" and the name, so
                    // markup around the name does not break the match.
                    Assert.Matches("Signed in as:\\s*(<[^>]+>\\s*)*dnew", browser.Page);
                }
                using (Browser browser = HomeSignInTests.SignIn(program.Site, "dnew", "Orchard#2025"))
                    Assert.EndsWith("/ChangePassword.aspx", browser.Address.AbsolutePath);
            }, "dnew");
        }
    }

    /// <summary>The rules of the password change in the service, on its own copy of the directory.</summary>
    public class ChangePasswordRuleTests : IClassFixture<ServiceProcess>
    {
        /// <summary>
        /// IClassFixture gives one ServiceProcess to all tests of this class, so a change made by
        /// one test stays for the others.
        /// </summary>
        private readonly IUserManagement service;

        public ChangePasswordRuleTests(ServiceProcess started)
        {
            service = started.Service;
        }

        /// <summary>
        /// Scope and domain come from the service itself, and the client address and language are
        /// fixed; the returned message is thrown away, and only the bool and the code are checked.
        /// </summary>
        private bool Change(string user, string old, string fresh, out ServiceCodes code)
        {
            object message;
            return service.ChangePassword(service.GetScopeDistinguishedName(), service.GetDomainName(), string.Empty, user, old, fresh, "127.0.0.1", "en", out code, out message);
        }

        [Fact]
        public void WrongOldPassword_AndOneTheDomainRefuses_AreRefused()
        {
            ServiceCodes code;
            // Coral#2024 is mjones's password here, so Coral#2023 fails as BadPassword. The second
            // call gives the right old password, so the refusal comes from the domain's rule on
            // "abc".
            Assert.False(Change("mjones", "Coral#2023", "Reef#2025", out code));
            Assert.Equal(ServiceCodes.BadPassword, code);
            Assert.False(Change("mjones", "Coral#2024", "abc", out code));
            Assert.Equal(ServiceCodes.DomainMinPasswordError, code);
        }

        [Fact]
        public void MustChangeAtNextLogon_IsClearedByTheChange()
        {
            // The code is passed by ref, so it needs a value before the call.
            ServiceCodes code = ServiceCodes.Unknown;
            // The correct current password still fails sign-in while the must-change flag is set,
            // and the code names that reason.
            Assert.False(service.IsAuthenticatedUser("dnew", service.GetDomainName(), "Welcome#2024", ref code));
            Assert.Equal(ServiceCodes.PasswordChangeAtNextLogonSet, code);
            Assert.True(Change("dnew", "Welcome#2024", "Harvest#2025", out code));
            Assert.Equal(ServiceCodes.PasswordChanged, code);
            // The same code variable is reused; a true result with the new password shows that the
            // flag is gone.
            Assert.True(service.IsAuthenticatedUser("dnew", service.GetDomainName(), "Harvest#2025", ref code));
        }
    }
}
