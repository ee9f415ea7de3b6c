/*
 * Drives the help-desk features two ways: HelpDeskTests uses the web pages of the shared running
 * program together with direct service calls, and HelpDeskRuleTests uses only the service of a
 * process of its own. Each test first saves the help-desk settings it needs, such as permissions,
 * unlock, forced next-logon change and daily limit, because a later save replaces an earlier one.
 * It then acts as the administrator or as the agent. Results are checked by signing the affected
 * user in through IsAuthenticatedUser and reading the ServiceCodes it reports, or by reading the
 * audit file in the state folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// The help-desk jobs through the running program: the administrator grants the Help Desk group
    /// resetting and unlocking and sets the random password rules; the agent hdagent resets asmith's
    /// password and unlocks rking. The jobs are checked on the agent's page (its result message) and
    /// where they land: the settings the pages show again, and the accounts in the directory.
    /// </summary>
    [Collection(RunningProgram.Collection)]
    public class HelpDeskTests
    {
        /// <summary>
        /// Shared fixture of the collection. Every test in it sees the same site and directory, so
        /// settings one test saves stay in force for the next until they are saved again.
        /// </summary>
        private readonly RunningProgram program;
        private readonly IUserManagement service = RemotingClient.GetUserManagementInterface();

        public HelpDeskTests(RunningProgram program)
        {
            this.program = program;
        }

        private IHelpDeskManagement HelpDesk { get { return (IHelpDeskManagement)service; } }

        /// <summary>
        /// The bool that IsAuthenticatedUser returns is ignored; only the code passed by ref is
        /// returned. That code starts as Unknown, so a call that never sets it shows up as Unknown
        /// rather than as a stale value.
        /// </summary>
        private ServiceCodes SignIn(string user, string password)
        {
            ServiceCodes code = ServiceCodes.Unknown;
            service.IsAuthenticatedUser(user, service.GetScopeDistinguishedName(), password, ref code);
            return code;
        }

        /// <summary>The postback target of the link with this text.</summary>
        private static string LinkTarget(Browser browser, string text)
        {
            // The pattern matches a __doPostBack call whose HTML-encoded first argument is
            // followed, inside the same tag, by an element whose text is exactly the given text.
            // Group 1 stops at the first '&', which begins the closing &#39;. Regex.Match returns
            // the first such link on the page.
            Match link = Regex.Match(browser.Page, "__doPostBack\\(&#39;([^&]*)&#39;[^>]*>" + Regex.Escape(text) + "<");
            Assert.True(link.Success, "No link " + text + " on " + browser.Address);
            return WebUtility.HtmlDecode(link.Groups[1].Value);
        }

        /// <summary>Grants the Help Desk group resetting (and unlocking) for the whole domain through the service.</summary>
        private void GrantHelpDeskGroup(bool unlock = true)
        {
            // Starts from the saved settings, so every field not set below keeps its stored value.
            HelpDeskSettings settings = HelpDeskSettings.LoadSettings(HelpDesk.GetHelpDeskSettingsXml(null));
            settings.showUnlock = unlock;
            settings.changePwdAtNextLogon = UserMustChangePasswordAtNextLogon.Show;
            // Replaces the whole permissions list with a single pair, the group's GUID mapped to
            // the GUID of the scope's root, and so drops any other rows that were saved.
            settings.permissions = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(
                service.GetGuidFromSamAccountName("Help Desk", null), service.GetGuidFromDN(service.GetScopeDistinguishedName())) };
            // Saved with the administrator's credentials. The page-based tests only read these
            // settings after this call.
            HelpDesk.SaveHelpDeskSettings(HelpDeskSettings.GetXElementFromClass(settings).ToString(), null, ServiceProcess.Administrator, null, ServiceProcess.AdministratorPassword);
        }

        /// <summary>
        /// The grant comes before the sign-in because the agent sign-in must end on
        /// ResetPassword.aspx, which the assertion checks. The caller owns the returned browser and
        /// disposes it.
        /// </summary>
        private Browser AgentSignedIn(bool unlock = true)
        {
            GrantHelpDeskGroup(unlock);
            var browser = new Browser(program.Site);
            browser.Open("HelpDesk/Default.aspx");
            browser.Click("btnSignIn", new Dictionary<string, string> { { "tbUserName", "hdagent" }, { "tbPassword", "Support#2024" } });
            Assert.EndsWith("HelpDesk/ResetPassword.aspx", browser.Address.AbsolutePath);
            return browser;
        }

        [Fact]
        public void Administrator_GrantsHelpDeskGroupResetAndUnlock_AndRandomPasswordRules_SeesThemAgain()
        {
            using (Browser browser = program.SignInAsAdministrator())
            {
                // The administrator's sign-in is no agent's.
                browser.Open("HelpDesk/ResetPassword.aspx");
                // Being sent back to the agent sign-in page shows that the administrator's session
                // cookie gives no access to the agent pages.
                Assert.EndsWith("HelpDesk/Default.aspx", browser.Address.AbsolutePath);
                browser.Open("Admin/HelpDesk/Settings.aspx");
                // A checkbox is sent as checked by posting "on" under its name.
                browser.Click("btnSave", new Dictionary<string, string> { { "cbShowUnlockOption", "on" }, { "cbEnablePwdSettings", "on" } });

                browser.Open("Admin/HelpDesk/Permissions.aspx?parameter=Group");
                browser.PostBack(LinkTarget(browser, "Add permission"));
                // The agents' Browse, set to "Members of groups", has the page's picker look for
                // groups for the agents' list; the group is found by its name and picked.
                string search = browser.FieldName("ingBtnSearchFor");
                browser.Submit(new Dictionary<string, string> {
                    { "hdPopUpType", "Group" }, { "hdPermissionType", "admin" }, { "tbSearchUser", "Help Desk" }, { search + ".x", "1" }, { search + ".y", "1" } });
                // The search fills a list whose client state is posted in a hidden field ending in
                // "$lbUsers$state". Its full name is read from the page because the prefix depends
                // on the page's control tree.
                string found = Regex.Match(browser.Page, "name=\"([^\"]*\\$lbUsers\\$state)\"").Groups[1].Value;
                // The state has one row per line. Single throws unless exactly one row starts with
                // the URL-encoded group name followed by '|', so a missing or duplicated group
                // fails the test here.
                string group = browser.Fields()[found].Split('\n').Single(line => line.StartsWith("Help%20Desk|"));
                // Every "|0|0|" in that row becomes "|0|1|" before the row is posted back, and
                // this is the form in which the row goes back as the picked one.
                browser.Click("btnUserOK", new Dictionary<string, string> { { found, group.Replace("|0|0|", "|0|1|") } });
                string guid = service.GetGuidFromSamAccountName("Help Desk", null);
                Assert.Contains("returnOKMsgWithPermissionType('Help Desk[Keys]" + guid + "[Values]admin')", browser.Page);
                // What the page's returnOKMsgWithPermissionType asks of its ajax manager.
                string manager = Regex.Match(browser.Page, "__rs\\.post\\('([^']*RadAjaxManager1)'").Groups[1].Value;
                browser.PostBack(manager, "[AP]|||x_x_" + guid + "_x_admin");
                // The second call adds the scope's root as the managed object in the same argument
                // shape as the group call, ending in "managed" instead of "admin".
                browser.PostBack(manager, "[AP]|||x_x_" + service.GetGuidFromDN(service.GetScopeDistinguishedName()) + "_x_managed");
                // Clicks the grid's update link so that the edited row is part of the grid before
                // btnSave writes the settings.
                browser.PostBack(Regex.Match(browser.Page, "__doPostBack\\(&#39;([^&]*UpdateButton)&#39;").Groups[1].Value);
                browser.Click("btnSave");

                browser.Open("Admin/HelpDesk/RandomPasswordGenerator.aspx");
                // Minimum and maximum are both 12, which pins the generated length checked at the
                // end of the test.
                browser.Click("btnSave", new Dictionary<string, string> {
                    { "rntPwdMinLength", "12" }, { "rntPwdMaxLength", "12" }, { "rntNoOfNumerals", "2" }, { "rntNoOfSplChars", "2" } });

                browser.Open("Admin/HelpDesk/Permissions.aspx?parameter=Group");
                Assert.Contains("Help Desk", browser.Page);
                // The reopened grid must show the managed domain's row as well as the group.
                Assert.Contains("example", browser.Page);
                browser.Open("Admin/HelpDesk/Settings.aspx");
                Assert.Matches("<input[^>]*cbShowUnlockOption\"[^>]*checked", browser.Page);
                browser.Open("Admin/HelpDesk/RandomPasswordGenerator.aspx");
                Assert.Equal("12", browser.Fields()[browser.FieldName("rntPwdMaxLength")]);
            }
            // Called through the service after the browser is disposed, so the password follows
            // the rules saved on the page above.
            string password = HelpDesk.GenerateRandomPassword();
            Assert.Equal(12, password.Length);
            // The counts match the page's rntNoOfNumerals and rntNoOfSplChars of 2. Special
            // characters are counted only from the listed set. The password is passed as the
            // failure message so a failing run shows it.
            Assert.True(password.Count(char.IsDigit) >= 2 && password.Count(c => "!@#$%&*_".IndexOf(c) >= 0) >= 2, password);
        }

        [Fact]
        public void Agent_FindsSmith_SetsPasswordToChangeAtNextLogon_AndNonAgentCannotSignIn()
        {
            // Grants unlock as well. Only the reset page is used here.
            using (var browser = AgentSignedIn())
            {
                string search = browser.FieldName("imgSearch");
                browser.Submit(new Dictionary<string, string> { { "tbSearch", "smith" }, { search + ".x", "1" }, { search + ".y", "1" } });
                Assert.Contains("Alice Smith", browser.Page);
                // Following the user's link fills the reset form, which the next assertion checks
                // through txtUserName.
                browser.PostBack(LinkTarget(browser, "asmith"));
                Assert.Equal("asmith", browser.Fields()[browser.FieldName("txtUserName")]);

                // Both password boxes are sent empty, so the page refuses the reset before it
                // reaches the service.
                browser.Click("Button1", new Dictionary<string, string> { { "txtPassword", "" }, { "txtPassword0", "" } });
                Assert.Contains("Enter the user name, the new password and its confirmation.", browser.Page);
                // The user can still sign in with the old password, which proves the refused
                // attempt changed nothing.
                Assert.Equal(ServiceCodes.Success, SignIn("asmith", "Meadow#2024"));

                browser.Click("Button1", new Dictionary<string, string> {
                    { "txtPassword", "River#2025" }, { "txtPassword0", "River#2025" }, { "cbChangePasswordAtNextLogon", "on" } });
                // The success text is checked together with the InfoArea class because the refused
                // attempt below is told apart only by the ErrorArea class.
                Assert.Contains("Password resetted.", browser.Page);
                Assert.Matches("class=\"InfoArea\"", browser.Page);

                // A password the domain's policy refuses is shown as an error.
                browser.Click("Button1", new Dictionary<string, string> { { "txtPassword", "abc" }, { "txtPassword0", "abc" } });
                Assert.DoesNotContain("Password resetted.", browser.Page);
                Assert.Matches("class=\"ErrorArea\"", browser.Page);
            }
            // Signing in after the browser is closed reports that a change is required at next
            // logon, so both the new password and the checkbox reached the directory.
            Assert.Equal(ServiceCodes.PasswordChangeAtNextLogonSet, SignIn("asmith", "River#2025"));

            // A fresh browser carries no cookies from the agent session above.
            using (var browser = new Browser(program.Site))
            {
                // A failed administrator's sign-in opens no agent's page either.
                browser.Open("Admin/Login.aspx");
                browser.Click("btLogin", new Dictionary<string, string> { { "tbUserName", "jdoe" }, { "tbPassword", "Sunrise#2024" } });
                browser.Open("HelpDesk/UnlockAccount.aspx");
                Assert.EndsWith("HelpDesk/Default.aspx", browser.Address.AbsolutePath);
                // The same account that failed as administrator is refused on the agent page too,
                // because it is not in the granted group.
                browser.Click("btnSignIn", new Dictionary<string, string> { { "tbUserName", "jdoe" }, { "tbPassword", "Sunrise#2024" } });
                Assert.EndsWith("HelpDesk/Default.aspx", browser.Address.AbsolutePath);
                Assert.Contains("Not authorized", browser.Page);
            }
        }

        // Deleting a row of the permissions grid takes it off the grid at once (the delete is
        // kept only until Save, so nothing is saved here).
        [Fact]
        public void Administrator_DeletesAPermissionRow_TheGridNoLongerShowsIt()
        {
            // Kept as a string so the finally block can restore exactly what was saved before this
            // test.
            string saved = HelpDesk.GetHelpDeskSettingsXml(null);
            HelpDeskSettings settings = HelpDeskSettings.LoadSettings(saved);
            string domain = service.GetGuidFromDN(service.GetScopeDistinguishedName());
            // Two rows for the same domain give the grid two Delete links to count.
            settings.permissions = new List<KeyValuePair<string, string>> {
                new KeyValuePair<string, string>(service.GetGuidFromSamAccountName("Help Desk", null), domain),
                new KeyValuePair<string, string>(service.GetGuidFromSamAccountName("Domain Admins", null), domain) };
            HelpDesk.SaveHelpDeskSettings(HelpDeskSettings.GetXElementFromClass(settings).ToString(), null, ServiceProcess.Administrator, null, ServiceProcess.AdministratorPassword);
            try
            {
                using (Browser browser = program.SignInAsAdministrator())
                {
                    browser.Open("Admin/HelpDesk/Permissions.aspx?parameter=Group");
                    Assert.Equal(2, Regex.Matches(browser.Page, ">Delete<").Count);
                    // LinkTarget picks the first Delete link on the page.
                    browser.PostBack(LinkTarget(browser, "Delete"));
                    Assert.Equal(1, Regex.Matches(browser.Page, ">Delete<").Count);
                }
            }
            finally
            {
                // Runs even when an assertion fails, so later tests on the shared program never
                // see the two rows saved above.
                HelpDesk.SaveHelpDeskSettings(saved, null, ServiceProcess.Administrator, null, ServiceProcess.AdministratorPassword);
            }
        }

        // An empty user name and, with unlocking not granted, the locked user are refused with the
        // page's message; once granted, the unlock is done and said.
        [Fact]
        public void Agent_UnlocksLockedUser_WhoThenSignsIn()
        {
            // Six failed sign-ins are meant to lock the account, and the LockedUser check below
            // confirms they did.
            for (int i = 0; i < 6; i++)
                SignIn("rking", "wrong");
            // The agent's group is granted without unlocking, so the first unlock attempt must be
            // refused.
            using (var browser = AgentSignedIn(false))
            {
                browser.Open("HelpDesk/UnlockAccount.aspx");
                browser.Click("Button1", new Dictionary<string, string> { { "txtUserName", "" } });
                Assert.Contains("Enter the user name of the account to unlock.", browser.Page);
                browser.Click("Button1", new Dictionary<string, string> { { "txtUserName", "rking" } });
                Assert.Contains("Not authorized user.", browser.Page);
                Assert.Equal(ServiceCodes.LockedUser, SignIn("rking", "Cedar#2024"));

                // The grant is saved again, this time with unlock, while the same browser stays
                // signed in. The test expects the next click to see the new grant without signing
                // in again.
                GrantHelpDeskGroup();
                browser.Click("Button1", new Dictionary<string, string> { { "txtUserName", "rking" } });
                Assert.Contains("Unlocked successfully.", browser.Page);
            }
            // After the unlock the correct password succeeds, so the lock was really cleared in
            // the directory.
            Assert.Equal(ServiceCodes.Success, SignIn("rking", "Cedar#2024"));
        }
    }

    /// <summary>
    /// The rules of the agents' resets and unlocks, on a service of their own: what the permissions
    /// and settings grant, the domain's password policy, the daily limit and the audit record.
    /// </summary>
    public class HelpDeskRuleTests : IClassFixture<ServiceProcess>
    {
        /// <summary>
        /// Credentials of the agent that Reset and Unlock pass to the service on every call.
        /// </summary>
        private const string Agent = "hdagent", AgentPassword = "Support#2024";
        /// <summary>
        /// IClassFixture gives every test in this class the same service process. Each test
        /// therefore calls Grant first and works on its own user, because lockouts, resets and
        /// saved settings stay behind for the tests after it.
        /// </summary>
        private readonly ServiceProcess started;

        public HelpDeskRuleTests(ServiceProcess started)
        {
            this.started = started;
        }

        private IUserManagement Service { get { return started.Service; } }
        private IHelpDeskManagement HelpDesk { get { return (IHelpDeskManagement)started.Service; } }

        /// <summary>Saves settings whose one permission lets the Help Desk group act on the users under managedDn.</summary>
        private void Grant(string managedDn, bool unlock, UserMustChangePasswordAtNextLogon nextLogon = UserMustChangePasswordAtNextLogon.Show, int perDay = -1)
        {
            // Built new rather than loaded, so every field not set here takes its default and
            // nothing from an earlier test's save carries over.
            var settings = new HelpDeskSettings { showUnlock = unlock, changePwdAtNextLogon = nextLogon, noOfRequestsPerDay = perDay };
            settings.permissions.Add(new KeyValuePair<string, string>(Service.GetGuidFromSamAccountName("Help Desk", null), Service.GetGuidFromDN(managedDn)));
            HelpDesk.SaveHelpDeskSettings(HelpDeskSettings.GetXElementFromClass(settings).ToString(), null, ServiceProcess.Administrator, null, ServiceProcess.AdministratorPassword);
        }

        private ServiceCodes SignIn(string user, string password)
        {
            ServiceCodes code = ServiceCodes.Unknown;
            Service.IsAuthenticatedUser(user, Service.GetScopeDistinguishedName(), password, ref code);
            return code;
        }

        private bool Reset(string user, string password, bool mustChange, out ServiceCodes code)
        {
            string result;
            // The reset is done as the agent. The textual result is discarded, and the bool and
            // the out code are what the tests check.
            return HelpDesk.ResetUserPassword(null, "example.local", user, password, Agent, "example.local", AgentPassword, "127.0.0.1", out result, mustChange, false, out code);
        }

        private bool Unlock(string user, out ServiceCodes code)
        {
            object from;
            // The value returned through "from" is discarded.
            return HelpDesk.UnlockAccount(Agent, "example.local", user, "example.local", Agent, AgentPassword, "127.0.0.1", out from, out code);
        }

        private void Lock(string user)
        {
            // Same lockout approach as the page tests: six wrong passwords.
            for (int i = 0; i < 6; i++)
                SignIn(user, "wrong");
        }

        [Fact]
        public void Unlock_NotGranted_IsRefused_AndTheAccountStaysLocked()
        {
            Grant(Service.GetScopeDistinguishedName(), false);
            Lock("pwhite");
            ServiceCodes code;
            Assert.False(Unlock("pwhite", out code));
            Assert.Equal(ServiceCodes.NotAuthorizedUser, code);
            Assert.Equal(ServiceCodes.LockedUser, SignIn("pwhite", "Maple#2024"));
        }

        [Fact]
        public void Reset_OfAUserOutsideTheManagedObjects_IsRefused()
        {
            // Only one OU is managed, so a user who is not under it must be refused, and their old
            // password must still work.
            Grant("OU=Sales,DC=example,DC=local", true);
            ServiceCodes code;
            Assert.False(Reset("blee", "Harbor#2099", false, out code));
            Assert.Equal(ServiceCodes.NotAuthorizedUser, code);
            Assert.Equal(ServiceCodes.Success, SignIn("blee", "Harbor#2024"));
            // IsHelpDeskAgent checks membership of a granted group, whatever the managed objects
            // are.
            Assert.False(HelpDesk.IsHelpDeskAgent("jdoe", "Sunrise#2024", out code));
            Assert.True(HelpDesk.IsHelpDeskAgent(Agent, AgentPassword, out code));
        }

        [Fact]
        public void Reset_PasswordTheDomainPolicyRefuses_KeepsTheOldPassword()
        {
            Grant(Service.GetScopeDistinguishedName(), true);
            ServiceCodes code;
            Assert.False(Reset("tkim", "abc", false, out code));
            Assert.Equal(ServiceCodes.PasswordPolicyComplexity, code);
            Assert.Equal(ServiceCodes.Success, SignIn("tkim", "Willow#2024"));
        }

        // The settings force the change at next logon although the agent did not ask; the record
        // names the agent; the daily limit of one refuses the second request.
        [Fact]
        public void Reset_FollowsForcedNextLogon_WritesAuditRecord_AndStopsAtTheDailyLimit()
        {
            // The Enable value forces the next-logon change, and the last argument sets the daily
            // limit to one request.
            Grant(Service.GetScopeDistinguishedName(), true, UserMustChangePasswordAtNextLogon.Enable, 1);
            ServiceCodes code;
            // mustChange is false, yet the sign-in below reports the forced change because the
            // settings override the agent's choice.
            Assert.True(Reset("mjones", "Lagoon#2025", false, out code));
            Assert.Equal(ServiceCodes.PasswordResetted, code);
            Assert.Equal(ServiceCodes.PasswordChangeAtNextLogonSet, SignIn("mjones", "Lagoon#2025"));
            // Audit.xml is read line by line, so the test expects one whole record on a single
            // line that carries all four attributes.
            Assert.Contains(File.ReadAllLines(Path.Combine(started.StateFolder, "Audit.xml")),
                line => line.Contains("type=\"HelpDesk\"") && line.Contains("activity=\"ResetPassword\"") && line.Contains("user=\"mjones\"") && line.Contains("operator=\"hdagent\""));

            // The second reset targets a different user and is still refused, which shows the
            // limit counts the agent's requests rather than requests per user.
            Assert.False(Reset("jdoe", "Lagoon#2025", false, out code));
            Assert.Equal(ServiceCodes.RequestRestriction, code);
        }

        [Fact]
        public void RandomPassword_FollowsTheSavedRules()
        {
            var rules = new RandomGeneratorSettings { passwordMinLength = 12, passwordMaxLength = 12, noOfNumerals = 3, noOfSpecialCharacters = 2 };
            HelpDesk.SaveRandomPasswordSettings(rules.GetXElementfromClass());
            // Fifty runs are made because one random password could meet the counts by chance.
            for (int i = 0; i < 50; i++)
            {
                string password = HelpDesk.GenerateRandomPassword();
                Assert.Equal(12, password.Length);
                Assert.True(password.Count(char.IsDigit) >= 3 && password.Count(c => "!@#$%&*_".IndexOf(c) >= 0) >= 2, password);
            }
        }
    }
}
