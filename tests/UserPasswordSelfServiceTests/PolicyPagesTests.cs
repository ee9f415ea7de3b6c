/*
 * Tests the administrator's policy pages by driving them with a signed-in Browser: small helpers
 * search the current page's HTML with regular expressions for the posted names of controls
 * (list-box state fields, grid rows, the ajax manager, the tab strip, link buttons) and then post
 * back to them. The tests create policies, reorder, rename, export, import and delete them, fill
 * each tab, and check what the pages refuse and what the service stores. Every helper reads the
 * browser's current page or fields, so it works only after the page that holds its control has
 * been loaded; the browser's page is the state that the steps share.
 */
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
    /// The reset policies as an administrator keeps them: Admin/Default.aspx lists them, and
    /// Admin/SelfServicePolicy.aspx makes and edits one. The policies apply to a group that holds
    /// no test account, so the end-user tests are not affected.
    /// </summary>
    [Collection(RunningProgram.Collection)]
    public class PolicyPagesTests
    {
        /// <summary>
        /// The picker's item that SavePolicy ticks, compared with the URL-decoded text of each
        /// list-box state line; the list page is also expected to show it once a policy has been
        /// saved.
        /// </summary>
        private const string Group = "Domain Computers";
        private readonly RunningProgram program;

        public PolicyPagesTests(RunningProgram program)
        {
            this.program = program;
        }


        /// <summary>
        /// Control names carry their naming containers' prefixes, so the full posted name is found
        /// by its ending, e.g. "lbUsers$state" finds "...$lbUsers$state"; the first key in field
        /// order wins, and First throws when no key matches.
        /// </summary>
        private static string Posted(Browser browser, string suffix)
        {
            return browser.Fields().Keys.First(k => k.EndsWith(suffix));
        }

        /// <summary>The page's ajax manager, as its client ajaxRequest posts it.</summary>
        private static void AjaxRequest(Browser browser, string argument)
        {
            // Takes the first quoted argument of an __rs.post call that ends in RadAjaxManager1
            // and posts the argument to that target.
            browser.PostBack(Regex.Match(browser.Page, "__rs\\.post\\('([^']*RadAjaxManager1)'").Groups[1].Value, argument);
        }

        private static void ClickImage(Browser browser, string name)
        {
            // An image button counts as clicked when its name.x and name.y coordinates are posted,
            // so a point inside the image is sent in place of a real click.
            browser.Submit(new Dictionary<string, string> { { name + ".x", "1" }, { name + ".y", "1" } });
        }

        /// <summary>On the policy page: finds the group with the picker, adds it to the scope, ticks it and saves.</summary>
        private static void SavePolicy(Browser browser, string name)
        {
            // Each line of the picker's state is split on '|': the first part is the URL-encoded
            // item text and the fourth part is its tick, so "Domain%20Computers|..|..|0" becomes
            // "...|1"; other lines are posted back unchanged, and every line needs at least four
            // parts.
            browser.Click("btnAllGroups");
            string state = Posted(browser, "lbUsers$state");
            string lines = string.Join("\n", browser.Fields()[state].Split('\n').Select(line =>
            {
                string[] parts = line.Split('|');
                if (WebUtility.UrlDecode(parts[0]) == Group)
                    parts[3] = "1";
                return string.Join("|", parts);
            }));
            // OK posts the edited state, so the group becomes the picker's selection.
            browser.Click("btnUserOK", new Dictionary<string, string> { { state, lines } });
            // This ajax argument copies the picker's selection into the scope grid; the grid's
            // posted name is looked up only after this, once the grid is on the page.
            AjaxRequest(browser, "SelectScope_AddToObjectGrid");
            // Selecting row 0 ticks the group that was just added, so the saved scope holds it.
            browser.Click("btSave", new Dictionary<string, string> { { "tbPolicyName", name }, { Posted(browser, "gridObjects$sel"), "0" } });
        }

        /// <summary>Follows the policy list's link whose address matches the pattern.</summary>
        private static void OpenLink(Browser browser, string pattern)
        {
            // The pattern is a regular-expression fragment, so callers escape '.' and '?'; the
            // first matching href is HTML-decoded (&amp; becomes &) and opened under Admin/.
            browser.Open("Admin/" + WebUtility.HtmlDecode(Regex.Match(browser.Page, "href=\"([^\"]*" + pattern + "[^\"]*)\"").Groups[1].Value));
        }

        private static List<string> Listed(Browser browser)
        {
            // Names come back in page order, so their indexes show each policy's rank in the list.
            return Regex.Matches(browser.Page, "<a [^>]*lbPolicyName[^>]*>([^<]*)</a>").Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
        }

        /// <summary>The posted name of a button of the grid row that shows the policy.</summary>
        private static string RowButton(Browser browser, string policy, string button)
        {
            // The row segment, e.g. ctl05, is taken from the id of the name link whose text is
            // exactly the policy (the text is escaped and must be followed by '<'); the button's
            // posted name uses '$' where the id uses '_', giving "...$ctl05$imgMoveUp".
            string row = Regex.Match(browser.Page, "_(ctl\\d+)_lbPolicyName[^\"]*\"[^>]*>" + Regex.Escape(policy) + "<").Groups[1].Value;
            return Regex.Match(browser.Page, "name=\"([^\"]*\\$" + row + "\\$" + button + ")\"").Groups[1].Value;
        }

        [Fact]
        public void NewPolicies_ListedMovedEditedAndDeleted_SameNameRefused()
        {
            using (Browser browser = program.SignInAsAdministrator())
            {
                browser.Open("Admin/Default.aspx");
                OpenLink(browser, "SelfServicePolicy\\.aspx\\?new=");
                SavePolicy(browser, "PolicyJobFirst");
                Assert.Contains("The policy is saved.", browser.Page);
                // Later policies are opened by the new-policy address with these query values
                // instead of through the list's link.
                browser.Open("Admin/SelfServicePolicy.aspx?new=true&from=ResetPolicy&parameter=Group");
                SavePolicy(browser, "PolicyJobSecond");
                browser.Open("Admin/SelfServicePolicy.aspx?new=true&from=ResetPolicy&parameter=Group");
                // Only the case differs from the first name, so the refusal shows that names are
                // compared without regard to case.
                SavePolicy(browser, "policyjobfirst");
                Assert.Contains("A policy with this name already exists.", browser.Page);

                browser.Open("Admin/Default.aspx");
                List<string> listed = Listed(browser);
                // Index plus one means the later policy is listed right after the earlier one.
                Assert.Equal(listed.IndexOf("PolicyJobFirst") + 1, listed.IndexOf("PolicyJobSecond"));
                Assert.Contains(Group, browser.Page);
                // Moving the second policy up makes it change places with the first.
                ClickImage(browser, RowButton(browser, "PolicyJobSecond", "imgMoveUp"));
                listed = Listed(browser);
                Assert.Equal(listed.IndexOf("PolicyJobSecond") + 1, listed.IndexOf("PolicyJobFirst"));

                // Edited: the name changes, the scope and the rank stay.
                OpenLink(browser, "policy=PolicyJobFirst&");
                Assert.Contains(Group, browser.Page);
                // Among the posted values only the name is given a new value.
                browser.Click("btSave", new Dictionary<string, string> { { "tbPolicyName", "PolicyJobRenamed" } });
                Assert.Contains("The policy is saved.", browser.Page);
                browser.Open("Admin/Default.aspx");
                listed = Listed(browser);
                // The renamed policy still follows PolicyJobSecond, so renaming kept the rank that
                // the move gave it.
                Assert.Equal(listed.IndexOf("PolicyJobSecond") + 1, listed.IndexOf("PolicyJobRenamed"));

                // Exported with its groups, deleted, and brought back by importing the file.
                AjaxRequest(browser, "Export:;PolicyJobSecond;true");
                // The export's response is the policy XML itself; its UTF-8 bytes are kept as the
                // file to import later.
                byte[] exported = System.Text.Encoding.UTF8.GetBytes(browser.Page);
                Assert.Contains("policyName=\"PolicyJobSecond\"", browser.Page);
                browser.Open("Admin/Default.aspx");
                ClickImage(browser, RowButton(browser, "PolicyJobSecond", "imgDelete"));
                Assert.DoesNotContain("PolicyJobSecond", Listed(browser));
                Assert.Contains("PolicyJobRenamed", Listed(browser));
                // The file is uploaded through the import control and then the ajax manager, found
                // just as in AjaxRequest, is posted the "Import:" argument.
                browser.Upload("rauImportPolicy", "PolicyJobSecond.xml", exported, Regex.Match(browser.Page, "__rs\\.post\\('([^']*RadAjaxManager1)'").Groups[1].Value, "Import:");
                Assert.Contains("PolicyJobSecond", Listed(browser));
                // The imported copy is deleted again, so the end of the test leaves
                // PolicyJobSecond out of the list.
                ClickImage(browser, RowButton(browser, "PolicyJobSecond", "imgDelete"));
                Assert.DoesNotContain("PolicyJobSecond", Listed(browser));
            }
        }

        /// <summary>Opens the policy page's tab of this text.</summary>
        private static void OpenTab(Browser browser, string text)
        {
            // The strip's posted name is the quoted argument after null in its __rs.tabs call; the
            // index comes from the select(N, ...) call of the tab whose label is exactly the text,
            // so a label shown third with select(2, ...) is posted as "tab:2".
            string strip = Regex.Match(browser.Page, "__rs\\.tabs\\('[^']*','[^']*',[^,]*,null,'([^']*)'").Groups[1].Value;
            string index = Regex.Match(browser.Page, "select\\((\\d+),[^\"]*\"[^>]*><span class=\"rtsTxt\">" + Regex.Escape(text) + "</span>").Groups[1].Value;
            browser.PostBack(strip, "tab:" + index);
        }

        /// <summary>Follows a link button that posts back (__doPostBack) showing this text.</summary>
        private static void PostBackLink(Browser browser, string text, Dictionary<string, string> values = null)
        {
            // Link buttons render __doPostBack with HTML-encoded quotes (&#39;), so the target is
            // read up to the next '&'; the text is used as a regex fragment.
            browser.PostBack(Regex.Match(browser.Page, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\"[^>]*>" + text + "</a>").Groups[1].Value, "", values);
        }

        /// <summary>The pop-up that edits a notification's mail text; comes back to the policy page.</summary>
        private static void SetMailText(Browser browser, string type, string subject, string text)
        {
            // The policy page, its address and content, is kept so that Return can bring it back
            // after the pop-up without losing the fields posted on it so far.
            KeyValuePair<System.Uri, string> policyPage = browser.Current;
            browser.Open("Admin/MailConfiguration.aspx?xtp=" + type);
            // The callback argument joins the language and the two texts with ';'; "0|okclick;" is
            // the reply that the test requires.
            Assert.Equal("0|okclick;", browser.Callback("ucMailConfiguration", "mail_okclick;en;" + subject + ";" + text));
            browser.Click("btnOkConfig");
            browser.Return(policyPage);
        }

        /// <summary>The list box state with the items of these values ticked.</summary>
        private static string Ticked(Browser browser, string state, params string[] values)
        {
            // These state lines keep the value in their second part and the tick in the third;
            // every value named is set to 1 and every other to 0, so the whole selection is
            // replaced, e.g. "x|EmailVerification|0" becomes "x|EmailVerification|1".
            return string.Join("\n", browser.Fields()[state].Split('\n').Select(line =>
            {
                string[] parts = line.Split('|');
                parts[2] = values.Contains(parts[1]) ? "1" : "0";
                return string.Join("|", parts);
            }));
        }

        [Fact]
        public void PolicyTabs_QuestionsMethodsLockoutAndNotifications_SavedAndShownAgain_TooFewQuestionsRefused()
        {
            using (Browser browser = program.SignInAsAdministrator())
            {
                browser.Open("Admin/Default.aspx");
                OpenLink(browser, "SelfServicePolicy\\.aspx\\?new=");
                OpenTab(browser, "Question list");
                // The four first rows of the built-in question grid are selected, then the ajax
                // request puts them into the policy's question table.
                browser.Click("btBuiltInOk", new Dictionary<string, string> { { Posted(browser, "ucBuiltInQuestions$RadGrid1$sel"), "0,1,2,3" } });
                AjaxRequest(browser, "UpdateQuestionsDataTable");
                PostBackLink(browser, "Add a question");
                // The new question's edit box and its minimum answer length are posted with
                // Insert.
                PostBackLink(browser, "Insert", new Dictionary<string, string> { { "Edit_4", "Which colour was your first bicycle?" }, { "tbMinAnswerLength", "4" } });
                OpenTab(browser, "Notifications");
                SetMailText(browser, "EnrollmentNotification", "Enrolled", "You are enrolled.");
                SetMailText(browser, "PasswordResetNotification", "Reset", "Your password was reset.");
                OpenTab(browser, "Reset methods");
                string methods = Posted(browser, "rlbMethods$state");
                // The methods' state is ticked while its tab is loaded, because Ticked reads the
                // current fields; it is posted only at the save.
                var values = new Dictionary<string, string> { { methods, Ticked(browser, methods, "SecurityQuestions", "EmailVerification") } };
                OpenTab(browser, "Security");
                OpenTab(browser, "Mobile code");
                OpenTab(browser, "Questions");
                foreach (var value in new Dictionary<string, string> { { "tbPolicyName", "PolicyTabsJob" }, { "tbNoOfQns", "20" },
                    { "cbNoteMailAfterEnroll", "on" }, { "cbMailPasswordReset", "on" }, { "tbNoOfIncorrectAns", "3" }, { "tbLockOutMins", "25" },
                    { "cbUseDefaultMailSettings", null }, { "tbSMTPServer", "127.0.0.1" }, { "rntbPort", "2525" }, { "tbUserName", "mailer@example.local" },
                    { "tbTo", "sms@example.local" }, { "tbSubject", "Code" }, { "tbBody", "Your code is {code}" } })
                    values[value.Key] = value.Value;
                browser.Click("btSave", values);
                // Twenty questions to answer is refused because the policy holds fewer questions.
                Assert.Contains("The policy has 9 questions but users must answer 20", browser.Page);
                // An empty number of questions is refused, not saved.
                browser.Click("btSave", new Dictionary<string, string> { { "tbNoOfQns", "" } });
                Assert.Contains("Invalid number.", browser.Page);
                Assert.DoesNotContain("The policy is saved.", browser.Page);
                // Between the three saves only the number of questions changes.
                browser.Click("btSave", new Dictionary<string, string> { { "tbNoOfQns", "3" } });
                Assert.Contains("The policy is saved.", browser.Page);

                browser.Open("Admin/Default.aspx");
                OpenLink(browser, "policy=PolicyTabsJob&");
                OpenTab(browser, "Questions");
                Assert.Equal("3", browser.Fields()[Posted(browser, "tbNoOfQns")]);
                OpenTab(browser, "Question list");
                Assert.Contains("What was the name of your first school?", browser.Page);
                Assert.Contains("Which colour was your first bicycle?", browser.Page);
                OpenTab(browser, "Reset methods");
                // Skip(1).Take(2) keeps each line's value and tick, so both the order of the
                // methods and which are ticked are checked.
                Assert.Equal(new[] { "SecurityQuestions|1", "MobileCode|0", "EmailVerification|1" },
                    browser.Fields()[Posted(browser, "rlbMethods$state")].Split('\n').Select(line => string.Join("|", line.Split('|').Skip(1).Take(2))));
                OpenTab(browser, "Security");
                Assert.Equal(new[] { "3", "25" }, new[] { browser.Fields()[Posted(browser, "tbNoOfIncorrectAns")], browser.Fields()[Posted(browser, "tbLockOutMins")] });
                // The captcha levels are stored as the level names that the end-user pages' captcha parses.
                IUserManagement service = RemotingClient.GetUserManagementInterface();
                // The stored settings are read back through the service under the scope's
                // distinguished name.
                SelfServicePolicySettings stored = SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML("PolicyTabsJob", service.GetScopeDistinguishedName()));
                Assert.Equal(new[] { "None", "None", "None" }, new[] { stored.BackNoiseCaptcha, stored.LinenoiseCaptcha, stored.WarphingLevel });
                OpenTab(browser, "Notifications");
                Assert.Contains(browser.Fields().Keys, k => k.EndsWith("$cbNoteMailAfterEnroll"));
                Assert.Contains(browser.Fields().Keys, k => k.EndsWith("$cbMailPasswordReset"));
                // The mail text saved through the pop-up is read back from the pop-up's page
                // itself.
                browser.Open("Admin/MailConfiguration.aspx?xtp=EnrollmentNotification");
                Assert.Equal("Enrolled", browser.Fields()[Posted(browser, "tbSubject")]);

                // Saved with the lockout minutes left empty: the default 10 minutes, not 0 (never locked).
                browser.Open("Admin/Default.aspx");
                OpenLink(browser, "policy=PolicyTabsJob&");
                OpenTab(browser, "Security");
                browser.Click("btSave", new Dictionary<string, string> { { "tbLockOutMins", "" } });
                Assert.Contains("The policy is saved.", browser.Page);
                // The stored duration is checked through the service, not the page.
                Assert.Equal(10, SelfServicePolicySettings.GetClassFromXElement(service.GetSelfServiceSettingsXML("PolicyTabsJob", service.GetScopeDistinguishedName())).ResetLockoutDuration);

                // An empty number of questions to answer on reset, or an empty day box of a
                // notification, is refused, not saved.
                OpenTab(browser, "Reset");
                OpenTab(browser, "Notifications");
                // The Questions tab has its own tbNoOfQns, so the longer suffix picks the reset
                // count's box.
                string toAnswer = Posted(browser, "PasswordResetSettings$tbNoOfQns");
                // The first case picks the radio that asks for a number and leaves it empty; the
                // second puts the number back and empties the first box ending in "$tbUser"; each
                // save must be refused.
                foreach (var empty in new[] { new Dictionary<string, string> { { "QnsReset", "rbNoOfQnsReset" }, { toAnswer, "" } },
                    new Dictionary<string, string> { { toAnswer, "2" }, { Posted(browser, "$tbUser"), "" } } })
                {
                    browser.Click("btSave", empty);
                    Assert.Contains("Invalid number.", browser.Page);
                    Assert.DoesNotContain("The policy is saved.", browser.Page);
                }
            }
        }

        // The reset methods a policy may offer: at least one, no more asked than chosen, and a mailed
        // link or mobile code only with what it needs to send the mail.
        [Fact]
        public void PolicyTabs_ResetMethodsWithoutWhatTheyNeed_Refused()
        {
            using (Browser browser = program.SignInAsAdministrator())
            {
                browser.Open("Admin/SelfServicePolicy.aspx?new=true&from=ResetPolicy&parameter=Group");
                OpenTab(browser, "Reset methods");
                string methods = Posted(browser, "rlbMethods$state");
                // Posts the name and the ticked methods, plus name and value pairs taken two at a
                // time.
                Dictionary<string, string> Save(string name, string[] ticked, params string[] values)
                {
                    var posted = new Dictionary<string, string> { { "tbPolicyName", name }, { methods, Ticked(browser, methods, ticked) } };
                    for (int i = 0; i < values.Length; i += 2)
                        posted[values[i]] = values[i + 1];
                    browser.Click("btSave", posted);
                    return posted;
                }

                // No method ticked at all.
                Save("PolicyRuleNone", new string[0]);
                Assert.Contains("Choose at least one way to reset the password.", browser.Page);
                // One ticked method while users must use any two.
                Save("PolicyRuleAny", new[] { "SecurityQuestions" }, "Methods", "rbAnyNMethods", "rntbNoOfMethods", "2");
                Assert.Contains("1 reset methods are chosen, but users must use 2.", browser.Page);
                // Mailed link next to the questions, with only the chosen methods required.
                Save("PolicyRuleLink", new[] { "SecurityQuestions", "EmailVerification" }, "Methods", "rbSelectedMethods");
                Assert.Contains("The mobile code settings are not complete", browser.Page);
                // Mobile code as the only method.
                Save("PolicyRuleCode", new[] { "MobileCode" });
                Assert.Contains("Reset by mobile code needs a primary e-mail address", browser.Page);
                browser.Open("Admin/Default.aspx");
                // Every name here starts with PolicyRule, so none of the refused saves left a
                // policy in the list.
                Assert.DoesNotContain(Listed(browser), name => name.StartsWith("PolicyRule"));
            }
        }
    }
}
