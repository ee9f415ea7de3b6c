/*
 * Drives the admin pages of the running site with a Browser signed in as the seed administrator:
 * each test posts form fields, reopens the page and checks that the saved values are shown again.
 * Several tests also check the effect on end users by opening Home, the unlock page or the reset
 * page in a fresh Browser that is not signed in. The feature-switch and excluded-objects tests put
 * the shared settings back in a finally block, so the other tests in the RunningProgram collection
 * find the settings they expect. One test bypasses the pages and calls the service through
 * RemotingClient, saving general settings and starting an auto-enrolment task directly.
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
    /// The admin settings pages walked through the running program: each saved value is shown
    /// again when the page is opened anew.
    /// </summary>
    [Collection(RunningProgram.Collection)]
    public class AdminSettingsTests
    {
        /// <summary>
        /// The collection's shared fixture, which gives the site address and the administrator
        /// sign-in to every test here.
        /// </summary>
        private readonly RunningProgram program;

        /// <summary>
        /// xUnit hands the one collection fixture to each test class instance through this
        /// constructor.
        /// </summary>
        public AdminSettingsTests(RunningProgram program)
        {
            this.program = program;
        }

        /// <summary>A browser signed in as the seed administrator, on the page given.</summary>
        private Browser SignedIn(string page)
        {
            Browser browser = program.SignInAsAdministrator();
            browser.Open(page);
            // Checks that the path still ends with the requested page, so a redirect (for example
            // to the login page) fails here rather than in a later field lookup.
            Assert.EndsWith("/" + page, browser.Address.PathAndQuery);
            return browser;
        }

        private static string Field(Browser browser, string id)
        {
            string value;
            // Looks the field up by its posted name, not its id. Null means the form did not post
            // the field; an unchecked check box gives null, as the feature-switch test relies on.
            return browser.Fields().TryGetValue(browser.FieldName(id), out value) ? value : null;
        }

        [Fact]
        public void MailServer_IsSavedAndShownAgain_ItsTestMailArrives_AndAnUnreachablePortGivesTheError()
        {
            // The sink is a local mail receiver on its own Port. The settings below point the
            // server at it, so the test mail can be read back with WaitFor and counted with Mails.
            using (var sink = new MailSink())
            using (Browser browser = SignedIn("Admin/MailServerSettings.aspx"))
            {
                // Other jobs' tests set the mail server to their own sink before they mail.
                browser.Click("btnSave", new Dictionary<string, string> { { "tbMailServer", "127.0.0.1" }, { "tbPortAddresss", sink.Port.ToString() }, { "tbUserName", "admin@example.local" }, { "tbPassword", "" } });
                Assert.Contains("The mail server settings are saved.", browser.Page);

                browser.Open("Admin/MailServerSettings.aspx");
                // Reopening the page shows what was stored: the sink's address and port, not just
                // the values posted a moment ago.
                Assert.Equal("127.0.0.1", Field(browser, "tbMailServer"));
                Assert.Equal(sink.Port.ToString(), Field(browser, "tbPortAddresss"));
                browser.Click("btnTestSetting");
                Assert.Contains("The test mail was sent.", browser.Page);
                // Waits for one mail and requires exactly one. Its subject is the SMTPMailClient
                // test subject, and it is addressed to the saved user name.
                string mail = sink.WaitFor(1).Single();
                Assert.Contains("Subject: Mail server settings test", mail);
                Assert.Contains("To: admin@example.local", mail);

                // FreePort gives a port with no listener, so sending fails. The page must show the
                // failure text instead of the success text, and the sink must still hold only the
                // first mail.
                browser.Click("btnTestSetting", new Dictionary<string, string> { { "tbPortAddresss", ServiceProcess.FreePort().ToString() } });
                Assert.DoesNotContain("The test mail was sent.", browser.Page);
                Assert.Contains("could not be sent", browser.Page);
                Assert.Single(sink.Mails);
                // A port that is not a number is answered with a request for the port.
                browser.Click("btnTestSetting", new Dictionary<string, string> { { "tbPortAddresss", "abc" } });
                Assert.Contains("Enter the port.", browser.Page);

                // The alternate server, on the same page's control.
                browser.Open("Admin/MailServerSettings.aspx?type=alternate");
                // The user control's fields carry a container prefix in their posted names, so
                // Name resolves each one from the page before posting.
                browser.Click("ucAlternateMailServer$btnSave", new Dictionary<string, string> { { Name(browser, "ucAlternateMailServer$tbMailServer"), "127.0.0.1" }, { Name(browser, "ucAlternateMailServer$tbPortAddresss"), sink.Port.ToString() }, { Name(browser, "ucAlternateMailServer$tbUserName"), "alternate@example.local" } });
                browser.Open("Admin/MailServerSettings.aspx?type=alternate");
                Assert.Equal("alternate@example.local", Field(browser, Name(browser, "ucAlternateMailServer$tbUserName")));
                Assert.Equal("admin@example.local", Field(browser, "tbUserName"));

                // Its test mail: the success text is shown and the settings are not left faded; a port
                // that is not a number asks for the port.
                browser.Click("ucAlternateMailServer$btnTestSetting");
                // Matches the label tag only when no display:none appears before its closing
                // bracket, so the success text must be visible and not merely present in the
                // markup.
                Assert.Matches("_ucAlternateMailServer_lbTest\"(?![^>]*display:none)[^>]*>The test mail was sent.<", browser.Page);
                // The settings table's tag must carry no opacity style, so the settings are not
                // left faded after the test.
                Assert.DoesNotMatch("_ucAlternateMailServer_tableMailServerSettings\"[^>]*opacity", browser.Page);
                browser.Click("ucAlternateMailServer$btnTestSetting", new Dictionary<string, string> { { Name(browser, "ucAlternateMailServer$tbPortAddresss"), "abc" } });
                Assert.Matches("_ucAlternateMailServer_lbTest\"[^>]*>Enter the port.<", browser.Page);
            }
        }

        [Fact]
        public void FeatureSwitch_TurnedOffIsShownOff_AndOnAgain()
        {
            using (Browser browser = SignedIn("Admin/EnableDisableSettings.aspx"))
            {
                try
                {
                    // A null value posts the unlock box as unchecked. The other boxes are left as
                    // the page filled them, which is why the reset box is still on below.
                    browser.Click("btSave", new Dictionary<string, string> { { "cbUnlock", null } });
                    Assert.Contains("The features are saved.", browser.Page);
                    browser.Open("Admin/EnableDisableSettings.aspx");
                    Assert.Null(Field(browser, "cbUnlock"));
                    Assert.Equal("on", Field(browser, "cbPasswordReset"));
                    // The end users' home page leaves the feature out, its page says it is off.
                    Assert.DoesNotContain("id=\"hlUnlock\"", EndUserHome());
                    Assert.Contains("id=\"hlReset\"", EndUserHome());
                    Assert.Contains("Unlocking accounts is turned off.", UnlockNext());
                }
                finally
                {
                    // The feature is turned back on even when an assert above fails, because other
                    // tests in the collection use the unlock page.
                    browser.Open("Admin/EnableDisableSettings.aspx");
                    browser.Click("btSave", new Dictionary<string, string> { { "cbUnlock", "on" } });
                }
                browser.Open("Admin/EnableDisableSettings.aspx");
                // Reopening confirms the switch is on again, and the end-user home link and unlock
                // page are back to normal.
                Assert.Equal("on", Field(browser, "cbUnlock"));
                Assert.Contains("id=\"hlUnlock\"", EndUserHome());
                Assert.DoesNotContain("Unlocking accounts is turned off.", UnlockNext());
            }
        }

        /// <summary>An end user on the unlock page clicks Next.</summary>
        private string UnlockNext()
        {
            using (var user = new Browser(program.Site))
            {
                user.Open("UnlockAccount.aspx");
                // Click returns the page text after posting the Next button.
                return user.Click("Button1");
            }
        }

        private string EndUserHome()
        {
            using (var user = new Browser(program.Site))
                return user.Open("Home.aspx");
        }

        [Fact]
        public void SpecialInstructions_AreSavedAndShownAgain_AndOnTheChangePasswordPage()
        {
            // Each value is unique to this run, so text left over from an earlier save cannot
            // satisfy the assertions. Each also holds markup, to check that the HTML is kept as
            // entered.
            string reset = "<b>Call 555-0100</b> " + Guid.NewGuid().ToString("N"), change = "<i>Use a passphrase</i> " + Guid.NewGuid().ToString("N");
            using (Browser browser = SignedIn("Admin/SpecialInstruction.aspx"))
            {
                browser.Click("btnSave", new Dictionary<string, string> { { "cbPasswordReset", "on" }, { "reReset", reset }, { "cbPasswordChange", "on" }, { "reChange", change } });
                Assert.Contains("The special instructions are saved.", browser.Page);
                browser.Open("Admin/SpecialInstruction.aspx");
                Assert.Equal("on", Field(browser, "cbPasswordReset"));
                // Trim ignores white space around the shown value; the content itself must be
                // unchanged.
                Assert.Equal(reset, Field(browser, "reReset").Trim());
            }
            // WithPolicyFor runs the check while a policy applies to jdoe. Signing in then lands
            // on the change-password page, which must show the saved change instruction.
            HomeSignInTests.WithPolicyFor(() =>
            {
                using (Browser user = HomeSignInTests.SignIn(program.Site, "jdoe", "Sunrise#2024"))
                {
                    Assert.EndsWith("/ChangePassword.aspx", user.Address.AbsolutePath);
                    Assert.Contains(change, user.Page);
                }
            }, "jdoe");
        }

        [Fact]
        public void SearchAttributeMovedToTheSelection_IsSavedAndShownAgain_AndAnEmptySelectionIsRefused()
        {
            using (Browser browser = SignedIn("Admin/SearchSettings.aspx"))
            {
                // A list's posted state holds one line an item: text|value|checked|selected|index,
                // index -1 for an item moved in from the other list.
                string left = Name(browser, "rlbLeft$state"), right = Name(browser, "rlbRight$state");
                // Empty lines are dropped, so available holds only real items. The first one is
                // the attribute being moved.
                List<string> available = browser.Fields()[left].Split('\n').Where(line => line.Length > 0).ToList();
                string moved = available.First();
                string[] parts = moved.Split('|');
                // Posts the left list without the moved item and the right list with that item
                // alone: its text and value, unchecked, unselected, and index -1, marking it as
                // moved in from the other list.
                browser.Click("btnSave", new Dictionary<string, string>
                {
                    { left, string.Join("\n", available.Skip(1)) },
                    { right, string.Join("|", parts[0], parts[1], "0", "0", "-1") }
                });
                Assert.Contains("The search settings are saved.", browser.Page);

                browser.Open("Admin/SearchSettings.aspx");
                Dictionary<string, string> fields = browser.Fields();
                // After reopening, the right list holds only the moved value. Values are
                // URL-escaped in the state, so both sides are unescaped before comparing.
                Assert.Equal(new[] { Uri.UnescapeDataString(parts[1]) }, fields[right].Split('\n').Select(line => Uri.UnescapeDataString(line.Split('|')[1])).ToArray());
                // The moved value must no longer appear in the left list.
                Assert.DoesNotContain(fields[left].Split('\n'), line => line.Split('|')[1] == parts[1]);

                // An empty right list is refused with a message instead of being saved.
                browser.Click("btnSave", new Dictionary<string, string> { { right, "" } });
                Assert.Contains("Select at least one attribute.", browser.Page);
            }
        }

        /// <summary>The posted name of a field whose name ends with "$" + the given part.</summary>
        private static string Name(Browser browser, string part)
        {
            // Takes the first name attribute ending in "$" plus the part. When nothing matches,
            // the failed match gives an empty string, not null.
            return Regex.Match(browser.Page, "name=\"([^\"]*\\$" + Regex.Escape(part) + ")\"").Groups[1].Value;
        }

        [Fact]
        public void ExcludedGroup_PickedAndSaved_IsShownAgain()
        {
            // The menu's entry names the picker's object type.
            using (Browser browser = SignedIn("Admin/ExcludeObject.aspx?parameter=Group"))
            {
                // Fills the picker's list with every group of the directory.
                browser.Click("btnAllGroups");
                string picked = Name(browser, "lbUsers$state");
                List<string> groups = browser.Fields()[picked].Split('\n').ToList();
                // Single requires exactly one line for the group; the space in its name is
                // URL-escaped in the state.
                string group = groups.Single(line => line.StartsWith("Domain%20Computers|"));
                // The third ';'-separated part of the unescaped value is the GUID that the saved
                // table shows for the group.
                string guid = Uri.UnescapeDataString(group.Split('|')[1]).Split(';')[2];
                // Changes the selected flag of this one line from 0 to 1 before confirming the
                // pick; every other line is posted unchanged.
                browser.Click("btnUserOK", new Dictionary<string, string> { { picked, string.Join("\n", groups.Select(line => line == group ? line.Replace("|0|0|", "|0|1|") : line)) } });
                Assert.Contains("CallHideMethod()", browser.Page);
                // What the picker's CallHideMethod asks of the page's ajax manager.
                browser.PostBack(Regex.Match(browser.Page, "'([^']*\\$RadAjaxManager1)'").Groups[1].Value, "addClicked");
                browser.Click("btnSave");
                Assert.Contains("The excluded objects are saved.", browser.Page);

                browser.Open("Admin/ExcludeObject.aspx?parameter=Group");
                // The reopened page must list the group's name, its type Group and its GUID in
                // consecutive cells of one row.
                Assert.Matches("Domain Computers\\s*</td>\\s*<td[^>]*>\\s*Group\\s*</td>\\s*<td[^>]*>\\s*" + guid, browser.Page);
            }
        }

        // Excluded by their group, Engineering members are told that no policy applies, on Home's sign-in
        // (pwhite: the change-password test changes blee's password) and on the reset page (blee), and are
        // served once the exclusion is removed; with asmith alone excluded, jdoe of his group is served
        // and auto-enrolling the group's policy leaves asmith out.
        [Fact]
        public void ExcludedObjects_HaveNoPolicy_AndAreLeftOutOfAutoEnrolment()
        {
            IUserManagement service = RemotingClient.GetUserManagementInterface();
            // saved keeps the general settings as they were, so both the exclude action and every
            // restore below start from them.
            string scope = service.GetScopeDistinguishedName(), domain = service.GetDomainName(), saved = service.GetGeneralSettingsXML(scope);
            Func<string, string> guid = name => service.GetGuidFromSamAccountName(name, domain);
            // Saved as the page saves them: the stored general settings with only the excluded objects replaced.
            Action<ExcludedObjects> exclude = excluded =>
            {
                GeneralSettings settings = GeneralSettings.GetClassFromXElement(saved);
                settings.excludedObjects = excluded;
                service.SaveGeneralSettingsXml(GeneralSettings.GetXElemetFromClass(settings), scope, ServiceProcess.Administrator, ServiceProcess.AdministratorPassword, domain);
            };
            // Posts a user name on the reset page as a signed-out visitor and returns the page
            // that follows Next.
            Func<string, string> resetNext = user =>
            {
                using (var browser = new Browser(program.Site))
                {
                    browser.Open("ResetPassword.aspx");
                    return browser.Click("btnNext", new Dictionary<string, string> { { "tbUserName", user } });
                }
            };
            SelfServicePolicySettings policy = SelfServiceRuleTests.Policy("Excluded objects");
            policy.EnableCaptcha = false;
            Policy teams = new Policy();
            // The policy applies to both teams, identified by GUID under the Group scope.
            teams.dicPolicy[ScopeType.Group] = new List<string> { guid("Engineering Team"), guid("Sales Team") };
            policy.utilizers = teams.GetXElementFromClass();
            RunningProgram.WithPolicy(policy, () =>
            {
                try
                {
                    // Only Engineering Team is excluded; the rest of the general settings stay as
                    // saved.
                    exclude(new ExcludedObjects { groups = { guid("Engineering Team") } });
                    using (Browser user = HomeSignInTests.SignIn(program.Site, "pwhite", "Maple#2024"))
                        Assert.Contains("No self-service policy applies to you.", user.Page);
                    Assert.Contains("No policy available.", resetNext("blee"));

                    // Saving the original settings removes the exclusion, so the same two users
                    // are served again.
                    service.SaveGeneralSettingsXml(saved, scope, ServiceProcess.Administrator, ServiceProcess.AdministratorPassword, domain);
                    using (Browser user = HomeSignInTests.SignIn(program.Site, "pwhite", "Maple#2024"))
                        Assert.EndsWith("/ChangePassword.aspx", user.Address.AbsolutePath);
                    Assert.DoesNotContain("No policy available.", resetNext("blee"));

                    // Now only asmith is excluded, by user GUID. Per the comment above, jdoe is in
                    // asmith's group and must still reach the change-password page.
                    exclude(new ExcludedObjects { users = { guid("asmith") } });
                    using (Browser user = HomeSignInTests.SignIn(program.Site, "jdoe", "Sunrise#2024"))
                        Assert.EndsWith("/ChangePassword.aspx", user.Address.AbsolutePath);
                    // The Sales Team's policy, with no question mapped to an attribute: nobody is enrolled.
                    teams.dicPolicy[ScopeType.Group] = new List<string> { guid("Sales Team") };
                    policy.utilizers = teams.GetXElementFromClass();
                    // Starts the policy-save task with auto-enrolment and waits for its result
                    // lines, each starting with a user name. jdoe must be listed and asmith must
                    // not.
                    List<string> results = AutoEnrollmentTaskTests.WaitFor(service, service.StartTask("SaveSelfServicePolicySettings", "ActiveDirectory", new object[] { SelfServicePolicySettings.GetXElementFromClass(policy),
                        policy.policyName, new QuestionsAndAnswers().GetXElement().ToString(), null, new Dictionary<string, int>(), false, domain, null, null })).Result;
                    Assert.Contains(results, line => line.StartsWith("jdoe "));
                    Assert.DoesNotContain(results, line => line.StartsWith("asmith "));
                }
                finally
                {
                    // Puts the original general settings back even when an assert fails, so no
                    // exclusion outlives this test.
                    service.SaveGeneralSettingsXml(saved, scope, ServiceProcess.Administrator, ServiceProcess.AdministratorPassword, domain);
                }
            });
        }

        [Fact]
        public void PassThroughAndAgentPages_ShowTheirContent_AndSendASignedOutVisitorToTheAdminLogin()
        {
            using (Browser browser = SignedIn("Admin/PassThroughAuthentication.aspx"))
            {
                Assert.Contains("Windows authentication", browser.Page);
                // The page links to the license page under the site's application path.
                Assert.Contains("/UserPasswordResetSuite/Admin/License.aspx", browser.Page);
                browser.Open("Admin/AgentInstallation.aspx");
                Assert.EndsWith("/Admin/AgentInstallation.aspx", browser.Address.AbsolutePath);
                Assert.Contains("logon screen", browser.Page);
            }
            // A visitor who is not signed in is redirected to the admin login instead of seeing
            // the page.
            using (var visitor = new Browser(program.Site))
            {
                visitor.Open("Admin/PassThroughAuthentication.aspx");
                Assert.EndsWith("/Admin/Login.aspx", visitor.Address.AbsolutePath);
            }
        }
    }
}
