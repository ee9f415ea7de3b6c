/*
 * The tests walk enrolment and invitation both through the running program's pages and straight
 * through the service. AutoEnrollmentJobTests share the RunningProgram fixture and drive a
 * Browser: sign in, follow links and window iframes, post fields found by name suffix, then follow
 * each long task by polling a page callback for an end mark before one AJAX request renders its
 * results. Policies are stored through RunningProgram.WithPolicy, which empties their scope
 * afterwards, and mail goes to the sink of RunningProgram.WithMailSink. AutoEnrollmentTaskTests
 * instead start tasks by name on the ServiceProcess fixture's service and wait until GetStatus
 * reports IsFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// The administrator enrols a policy's users from their directory attributes (the policy
    /// editor's window), un-enrols them (Admin/AutoEnroll.aspx) and invites the users not enrolled
    /// (Admin/InviteUnenrolledUsers.aspx), each task followed in its progress window.
    /// </summary>
    [Collection(RunningProgram.Collection)]
    public class AutoEnrollmentJobTests
    {
        private readonly RunningProgram program;
        /// <summary>
        /// Each test instance gets its own proxy; the tests use it both to build policy scopes from
        /// account names and to check enrolment state behind the pages' backs.
        /// </summary>
        private readonly IUserManagement service = RemotingClient.GetUserManagementInterface();

        public AutoEnrollmentJobTests(RunningProgram program)
        {
            this.program = program;
        }

        /// <summary>
        /// Read from the service on every use, with no caching.
        /// </summary>
        private string Scope { get { return service.GetScopeDistinguishedName(); } }

        /// <summary>
        /// Runs the test while a policy of its own (two questions, asked on reset, no captcha) holds
        /// the objects, then empties its scope for the other jobs' tests.
        /// </summary>
        private void WithPolicy(string name, ScopeType type, string[] objects, Action test)
        {
            // Two questions are set and both are asked on reset, and the captcha is off, so a test
            // can walk the reset page without solving one.
            SelfServicePolicySettings policy = SelfServiceRuleTests.Policy(name);
            policy.noOfQuestions = policy.noOfQnsToAnswerOnReset = 2;
            policy.EnableCaptcha = false;
            policy.WarphingLevel = policy.LinenoiseCaptcha = policy.BackNoiseCaptcha = "Low";
            policy.OrderedResetFeatures[PasswordResetMethods.SecurityQuestions] = true;
            Policy scope = new Policy();
            // Each name is resolved to its GUID as a sAMAccountName in the service's domain, and
            // the list replaces any earlier entry for that type; for a group the name passed is
            // the group's, such as "Engineering Team".
            scope.dicPolicy[type] = objects.Select(o => service.GetGuidFromSamAccountName(o, service.GetDomainName())).ToList();
            policy.utilizers = scope.GetXElementFromClass();
            // RunningProgram.WithPolicy adds the policy, or saves over the stored one of the same
            // name, and empties its scope even when the test fails.
            RunningProgram.WithPolicy(policy, test);
        }


        private static string Posted(Browser browser, string suffix)
        {
            // ASP.NET prefixes control names with their containers, so fields are found by suffix;
            // First throws when none matches, which fails the test.
            return browser.Fields().Keys.First(k => k.EndsWith(suffix));
        }

        /// <summary>The value of the list's option that shows the text.</summary>
        private static string Option(Browser browser, string name, string text)
        {
            // Singleline lets .*? span lines and stop at the first closing tag; the text is
            // HTML-encoded before matching because the page writes option texts encoded. On no
            // match the group's value is empty, so an empty value is posted.
            string list = Regex.Match(browser.Page, "<select name=\"" + Regex.Escape(name) + "\".*?</select>", RegexOptions.Singleline).Value;
            return Regex.Match(list, "<option value=\"([^\"]*)\"[^>]*>" + Regex.Escape(WebUtility.HtmlEncode(text)) + "<").Groups[1].Value;
        }

        private static void AjaxRequest(Browser browser, string argument, IDictionary<string, string> values = null)
        {
            // The page's script posts through __rs.post with the manager's full name; that name
            // becomes the postback target, the argument its event argument, and the values go with
            // the form.
            browser.PostBack(Regex.Match(browser.Page, "__rs\\.post\\('([^']*RadAjaxManager1)'").Groups[1].Value, argument, values);
        }

        private static string Text(Browser browser)
        {
            // Each tag becomes a space before entities are decoded, so decoded angle brackets are
            // never taken for tags; runs of whitespace then collapse, turning
            // "<td>jdoe</td><td>Enrollment completed.</td>" into " jdoe Enrollment completed. ".
            return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(browser.Page, "<[^>]+>", " ")), "\\s+", " ");
        }

        /// <summary>Opens the page that the window shows.</summary>
        private static void OpenWindow(Browser browser, string window)
        {
            // The pattern needs src to follow name directly; an empty match means the window was
            // not rendered and the assert fails.
            string source = Regex.Match(browser.Page, "<iframe name=\"" + window + "\" src=\"([^\"]*)\"").Groups[1].Value;
            Assert.NotEmpty(source);
            // The src is HTML-encoded (its &amp; separators) and may be relative, so it is
            // decoded, then resolved against the current address.
            browser.Open(new Uri(browser.Address, WebUtility.HtmlDecode(source)).ToString());
        }

        /// <summary>Asks the page every half second, as its script does, until the answer holds the end mark.</summary>
        private static void Poll(Browser browser, string target, string argument, string done)
        {
            DateTime until = DateTime.Now.AddMinutes(2);
            string answer;
            // The assignment keeps the last answer, so a timeout reports what the page said; the
            // deadline is checked only after a miss.
            while (!(answer = browser.Callback(target, argument)).Contains(done))
            {
                Assert.True(DateTime.Now < until, "The task did not finish: " + answer);
                Thread.Sleep(500);
            }
        }

        /// <summary>Follows the task in the progress window until it is complete, then shows its results.</summary>
        private static string FollowProgress(Browser browser, string window)
        {
            OpenWindow(browser, window);
            // The results are requested only once the callback reports the end mark; the AJAX
            // request with the same argument renders them into the page.
            Poll(browser, "ucAutoEnrolledDetails", "Enrollment", "EnrollmentComplete");
            AjaxRequest(browser, "Enrollment");
            return Text(browser);
        }

        /// <summary>Follows the admin menu's link to the page.</summary>
        private static void OpenMenu(Browser browser, string page)
        {
            // The page argument is a regex fragment, so callers escape its dot; the first link
            // starting with it is followed, relative to Admin/.
            browser.Open("Admin/" + WebUtility.HtmlDecode(Regex.Match(browser.Page, "href=\"(" + page + "[^\"]*)\"").Groups[1].Value));
        }

        private static string Question(Browser browser)
        {
            // The value attribute must come before name within the same tag for this to match.
            return WebUtility.HtmlDecode(Regex.Match(browser.Page, "value=\"([^\"]*)\"[^>]*name=\"txtQuestion\"").Groups[1].Value);
        }

        [Fact]
        public void SalesUsers_AutoEnrolledFromAttributes_TheResetPageAsksThem_ThenUnenrolled()
        {
            string[] questions = SelfServiceRuleTests.DefaultQuestions;
            WithPolicy("AutoEnrolSales", ScopeType.User, new[] { "jdoe", "asmith" }, () =>
            {
                using (Browser browser = program.SignInAsAdministrator())
                {
                    // The policy editor's window: each question mapped to an attribute, the policy's users.
                    browser.Open("Admin/Default.aspx");
                    // The & after the name keeps a longer policy name that starts the same way
                    // from matching; the link is encoded, hence HtmlDecode.
                    browser.Open("Admin/" + WebUtility.HtmlDecode(Regex.Match(browser.Page, "href=\"([^\"]*policy=AutoEnrolSales&[^\"]*)\"").Groups[1].Value));
                    OpenWindow(browser, "autoEnrollWindow");
                    string question0 = Posted(browser, "QuestionDropDown0"), question1 = Posted(browser, "QuestionDropDown1");
                    string attribute0 = Posted(browser, "AttributeDropDown0"), attribute1 = Posted(browser, "AttributeDropDown1");
                    // Question 0 maps to department and question 1 to telephonenumber; each posted
                    // value is the option value that shows that text.
                    browser.Click("btnNext", new Dictionary<string, string>
                    {
                        { question0, Option(browser, question0, questions[0]) }, { question1, Option(browser, question1, questions[1]) },
                        { attribute0, Option(browser, attribute0, "department") }, { attribute1, Option(browser, attribute1, "telephonenumber") }
                    });
                    // "0,1" selects the grid's first two rows, the policy's two users.
                    browser.Click("btEnroll", new Dictionary<string, string> { { Posted(browser, "gridObjects$sel"), "0,1" } });
                    browser.Click("btnReenroll");
                    string results = FollowProgress(browser, "radWindow");
                    Assert.Contains("jdoe Enrollment completed.", results);
                    Assert.Contains("asmith Enrollment completed.", results);
                }

                // jdoe's reset asks the mapped questions, and his department answers the first.
                using (Browser user = new Browser(program.Site))
                {
                    user.Open("ResetPassword.aspx");
                    user.Click("btnNext", new Dictionary<string, string> { { "tbUserName", "jdoe" } });
                    // The second question showing after "Sales" is what proves the first answer
                    // was accepted.
                    Assert.Equal(questions[0], Question(user));
                    user.Click("btnNext", new Dictionary<string, string> { { "txtAnswer", "Sales" } });
                    Assert.Equal(questions[1], Question(user));
                }

                using (Browser browser = program.SignInAsAdministrator())
                {
                    browser.Open("Admin/Default.aspx");
                    OpenMenu(browser, "AutoEnroll\\.aspx");
                    string policies = Posted(browser, "ddlPolicies");
                    // An empty event argument on the dropdown's postback loads the chosen policy's
                    // users into the grid.
                    browser.PostBack(policies, "", new Dictionary<string, string> { { policies, Option(browser, policies, "AutoEnrolSales") } });
                    browser.Click("btnUnenroll", new Dictionary<string, string> { { Posted(browser, "gridObjects$sel"), "0,1" } });
                    string results = FollowProgress(browser, "radWindow2");
                    Assert.Contains("jdoe Cleaned up enrollment data.", results);
                    // With true the call returns the enrolled users among those named, so an empty
                    // list means both were un-enrolled.
                    Assert.Empty(service.GetEnrolledOrUnenrolledUsersFormUsersList(new List<string> { "jdoe", "asmith" }, Scope, true));
                }
            });
        }

        // The administrator chooses French in the header, and later pages keep it: in the window,
        // blank French texts take the en-US question at their own position.
        [Fact]
        public void FrenchAdministrator_BlankQuestionTexts_OfferTheEnglishQuestionsAtTheirPositions()
        {
            string[] questions = SelfServiceRuleTests.DefaultQuestions;
            SelfServicePolicySettings policy = SelfServiceRuleTests.Policy("AutoEnrolFrench");
            // Only the first question gets a French text; the other two fr-FR attributes are
            // blank.
            policy.Questions = "<Questions>" + string.Concat(questions.Select((q, i) => "<Question en-US=\"" + q + "\" fr-FR=\"" + (i == 0 ? "Ville natale ?" : "") + "\" />")) + "</Questions>";
            RunningProgram.WithPolicy(policy, () =>
            {
                using (Browser browser = program.SignInAsAdministrator())
                {
                    browser.Open("Admin/Default.aspx");
                    // The dropdown's values are numbers, so the value is read from the option
                    // whose data-value is the language code on the current page.
                    Action<string> choose = code => browser.PostBack("ddlLanguages", "", new Dictionary<string, string> { { "ddlLanguages",
                        Regex.Match(browser.Page, "<option value=\"(\\d+)\" data-value=\"" + code + "\"").Groups[1].Value } });
                    choose("fr");
                    try
                    {
                        browser.Open("Admin/Default.aspx");
                        Assert.Contains("data-value=\"fr\" selected=\"selected\"", browser.Page);
                        browser.Open("Admin/" + WebUtility.HtmlDecode(Regex.Match(browser.Page, "href=\"([^\"]*policy=AutoEnrolFrench&[^\"]*)\"").Groups[1].Value));
                        OpenWindow(browser, "autoEnrollWindow");
                        string list = Regex.Match(browser.Page, "QuestionDropDown0\".*?</select>", RegexOptions.Singleline).Value;
                        // Four options: the placeholder, the French first question, then the en-US
                        // texts of the blank positions 1 and 2.
                        Assert.Equal(new[] { "--select--", "Ville natale ?", questions[1], questions[2] }, Regex.Matches(list, ">([^<]*)</option>").Cast<Match>().Select(m => m.Groups[1].Value));
                    }
                    finally
                    {
                        // English is restored for the other tests of the shared program;
                        // Default.aspx is reopened first because choose reads its options from the
                        // current page.
                        browser.Open("Admin/Default.aspx");
                        choose("en");
                    }
                }
            });
        }

        [Fact]
        public void EngineeringUnenrolled_Invited_OneMailEach_TheUserWithoutMailListedApart()
        {
            RunningProgram.WithMailSink(sink =>
            {
                WithPolicy("InviteEngineering", ScopeType.Group, new[] { "Engineering Team" }, () =>
                {
                    using (Browser browser = program.SignInAsAdministrator())
                    {
                        OpenMenu(browser, "InviteUnenrolledUsers\\.aspx");
                        browser.PostBack(Regex.Match(browser.Page, "__doPostBack\\(&#39;([^&]*lbMailConfig)&#39;").Groups[1].Value);
                        // The page callback carries the subject, language and body separated by
                        // semicolons; "Enrol now" is the subject checked in the mails below.
                        browser.Callback("__Page", "ddl_dropdown;Enrol now;en;Please enrol your security questions.");
                        browser.Click("btnSave");
                        Assert.Contains("The invitation texts are saved.", browser.Page);

                        string policies = Posted(browser, "ddlPolicies");
                        browser.PostBack(policies, "", new Dictionary<string, string> { { policies, Option(browser, policies, "InviteEngineering") } });
                        browser.Click("btnResolveUsers");
                        // The resolve runs in the background; "stop~" is polled until "stopped",
                        // then "res-" renders the found users.
                        Poll(browser, "__Page", "stop~", "stopped");
                        AjaxRequest(browser, "res-");
                        List<string> listed = Regex.Matches(browser.Page, "checkboxItems\"[^>]*/><label[^>]*>([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                        Assert.Contains("cgray", listed);
                        // Every listed user must be unenrolled, since only they are invited.
                        Assert.Empty(service.GetEnrolledOrUnenrolledUsersFormUsersList(listed, Scope, true));

                        string whole = browser.FieldName("checkboxWhole");
                        // Posting the whole-list checkbox as "on" selects every listed user.
                        browser.PostBack(whole, "", new Dictionary<string, string> { { whole, "on" } });
                        browser.Click("btnNotify");
                        Poll(browser, "__Page", "get~", "stopped");
                        AjaxRequest(browser, "invite-");
                        string results = Text(browser);
                        Assert.Contains("cgray NoMailAddress", results);
                        // cgray has no mail address, so one mail fewer than users listed is
                        // expected: five users listed give four mails.
                        List<string> mails = sink.WaitFor(listed.Count - 1);
                        Assert.Equal(listed.Count - 1, mails.Count);
                        foreach (string user in listed.Where(u => u != "cgray"))
                        {
                            Assert.Contains(user + " Invited", results);
                            // Single fails on a missing or a duplicate invitation for a user.
                            Assert.Single(mails, m => m.Contains("To: " + user + "@example.local") && m.Contains("Subject: Enrol now"));
                        }
                    }
                });
            });
        }

        // A user picked alone in the scope picker (opened for users) is found by the resolve.
        [Fact]
        public void PickedUserAlone_IsFoundByTheResolve()
        {
            using (Browser browser = program.SignInAsAdministrator())
            {
                browser.Open("Admin/InviteUnenrolledUsers.aspx?parameter=User");
                string mode = Posted(browser, "rblInviteMode");
                browser.PostBack(mode, "", new Dictionary<string, string> { { mode, "Objects" } });
                string search = browser.FieldName("ingBtnSearchFor");
                // Image buttons post their click point as name.x and name.y, as a browser does.
                browser.Submit(new Dictionary<string, string> { { "tbSearchUser", "cgray" }, { search + ".x", "1" }, { search + ".y", "1" } });
                string state = Posted(browser, "lbUsers$state");
                string[] item = browser.Fields()[state].Split('|');
                // The list's state is posted back with its fourth '|' part set to "1" before OK.
                item[3] = "1";
                browser.Click("btnUserOK", new Dictionary<string, string> { { state, string.Join("|", item) } });
                string type = Posted(browser, "ucSelectScope$ddlObject");
                // The "add-" request adds the picked object to the scope grid as type User.
                AjaxRequest(browser, "add-", new Dictionary<string, string> { { type, Option(browser, type, "User") } });
                browser.Click("btnResolveUsers", new Dictionary<string, string> { { Posted(browser, "ucSelectScope$gridObjects$sel"), "0" } });
                Poll(browser, "__Page", "stop~", "stopped");
                AjaxRequest(browser, "res-");
                Assert.Contains("cgray", Regex.Matches(browser.Page, "checkboxItems\"[^>]*/><label[^>]*>([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value));
            }
        }
    }

    /// <summary>The rules of the service's enrolment tasks: their results, their status and their stop.</summary>
    public class AutoEnrollmentTaskTests : IClassFixture<ServiceProcess>
    {
        /// <summary>
        /// IClassFixture gives every test of the class the same ServiceProcess, and so the same
        /// service.
        /// </summary>
        private readonly IUserManagement service;

        public AutoEnrollmentTaskTests(ServiceProcess started)
        {
            service = started.Service;
        }

        private string Scope { get { return service.GetScopeDistinguishedName(); } }

        private LongRunningTaskStatus WaitFor(int taskId)
        {
            return WaitFor(service, taskId);
        }

        /// <summary>Waits for the task to finish, then stops it and returns its last status.</summary>
        internal static LongRunningTaskStatus WaitFor(IUserManagement service, int taskId)
        {
            DateTime until = DateTime.Now.AddMinutes(2);
            LongRunningTaskStatus status;
            // A 200 ms poll with a two-minute deadline.
            while (!(status = service.GetStatus(taskId)).IsFinished)
            {
                Assert.True(DateTime.Now < until, "The task did not finish.");
                Thread.Sleep(200);
            }
            // The status is taken before the stop, because a stopped task is forgotten and
            // GetStatus on it throws.
            service.StopTask(taskId);
            return status;
        }

        /// <summary>Auto-enrols the users with the first two questions mapped to department and telephoneNumber.</summary>
        private int AutoEnroll(bool reenroll, params string[] users)
        {
            SelfServicePolicySettings policy = SelfServiceRuleTests.Policy("Tasks");
            policy.noOfQuestions = 2;
            Policy scope = new Policy();
            // The policy's scope names only the users passed, as GUIDs in the service's domain.
            scope.dicPolicy[ScopeType.User] = users.Select(u => service.GetGuidFromSamAccountName(u, service.GetDomainName())).ToList();
            policy.utilizers = scope.GetXElementFromClass();
            QuestionsAndAnswers attributes = new QuestionsAndAnswers();
            // Each question's answer is an attribute name, so the task reads the answers from the
            // directory.
            attributes.AddQuestionAndAnswer(SelfServiceRuleTests.DefaultQuestions[0], "department", false);
            attributes.AddQuestionAndAnswer(SelfServiceRuleTests.DefaultQuestions[1], "telephoneNumber", false);
            // The argument array is positional: the policy XML, its name, the mapping XML, then at
            // the sixth position whether users already enrolled are enrolled again.
            return service.StartTask("SaveSelfServicePolicySettings", "ActiveDirectory", new object[] { SelfServicePolicySettings.GetXElementFromClass(policy), "Tasks",
                attributes.GetXElement().ToString(), null, new Dictionary<string, int>(), reenroll, service.GetDomainName(), null, null });
        }

        [Fact]
        public void AutoEnroll_UserWithoutTheAttributeNotEnrolled_EnrolledSkippedUnlessEnrolledAgain()
        {
            LongRunningTaskStatus status = WaitFor(AutoEnroll(false, "jdoe", "mjones"));
            // mjones has no value for one of the attributes, so he is reported with
            // FieldsCannotBeEmpty, yet he still counts in "2 of 2 users".
            Assert.Equal(new[] { "jdoe EnrollmentCompleted", "mjones FieldsCannotBeEmpty" }, status.Result);
            Assert.Equal("2 of 2 users", status.ProgressText);
            Assert.Equal(new[] { "jdoe" }, service.GetEnrolledOrUnenrolledUsersFormUsersList(new List<string> { "jdoe", "mjones" }, Scope, true));
            // Without re-enrolment an enrolled user is skipped; with it he is enrolled again.
            Assert.Equal(new[] { "jdoe EnrollmentSkipped" }, WaitFor(AutoEnroll(false, "jdoe")).Result);
            Assert.Equal(new[] { "jdoe EnrollmentCompleted" }, WaitFor(AutoEnroll(true, "jdoe")).Result);
        }

        [Fact]
        public void StoppedTask_DoesNoMoreWork_AndIsForgotten()
        {
            string[] all = { "jdoe", "asmith", "mjones", "tkim", "blee", "cgray", "dnew", "pwhite", "rking", "hdagent" };
            // Ten users with re-enrolment give the task work to be stopped in.
            int taskId = AutoEnroll(true, all);
            service.StopTask(taskId);
            List<string> enrolled = service.GetEnrolledOrUnenrolledUsersFormUsersList(all.ToList(), Scope, true);
            Thread.Sleep(1000);
            // The snapshot is taken after the stop; the same list a second later shows no more
            // users were enrolled.
            Assert.Equal(enrolled, service.GetEnrolledOrUnenrolledUsersFormUsersList(all.ToList(), Scope, true));
            Assert.ThrowsAny<Exception>(() => service.GetStatus(taskId));
            // An unknown task name is refused rather than started.
            Assert.ThrowsAny<Exception>(() => service.StartTask("NoSuchTask", "None", new object[0]));
        }

        [Fact]
        public void ResolvedObjects_ListTheirUsers_WithoutMailListedApart()
        {
            string engineering = service.GetGuidFromDN("OU=Engineering,DC=example,DC=local");
            // The OU's GUID goes in the second of the five lists, and the scope is passed as the
            // fourth argument.
            List<string> users = WaitFor(service.StartTask("ResolveADObjects", "ResolveAttribute", new object[] { new List<string>(), new List<string> { engineering }, new List<string>(), Scope, new List<string>() })).Result;
            Assert.Equal(new[] { "blee", "cgray", "dnew", "pwhite", "rking" }, users.OrderBy(u => u));
            // Of the five resolved users only cgray lacks a mail address.
            Assert.Equal(new[] { "cgray" }, service.GetUsersWithoutMailList(users, Scope, Scope));
            Assert.Contains("telephoneNumber", service.GetUserSchemaAttributes(), StringComparer.OrdinalIgnoreCase);
        }
    }
}
