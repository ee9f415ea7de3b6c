/*
 * Tests the reports three ways. AuditRecords appends audit records as single XML lines to
 * Audit.xml in a settings folder, so reports have known rows. ReportTests drives the admin reports
 * page through a signed-in browser on the running program, posting back as the page's scripts do,
 * and checks listing, printing, CSV export and date ranges. ReportAfterJobsTests enrols jdoe and
 * resets his password through the service, then reads the reports. AuditedService writes records
 * at fixed times around one day for a service of its own, which ReportRuleTests uses to check day
 * boundaries, filtering by activity and kind, directory account-state reports and the chart
 * counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// Audit records in the form Common's AuditLog keeps them (one element a line in Audit.xml of
    /// the service's settings folder), for a prepared state.
    /// </summary>
    internal static class AuditRecords
    {
        public static void Add(string settingsFolder, DateTime date, AuditType type, Activity activity, string user)
        {
            // The date is written in the round-trip "o" format with the invariant culture; the
            // enum values are written by name, and domain and IP are always the same fixed values.
            XElement record = new XElement("record", new XAttribute("date", date.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("type", type), new XAttribute("activity", activity), new XAttribute("user", user),
                new XAttribute("domain", "example.local"), new XAttribute("ip", "127.0.0.1"), new XAttribute("operator", ""), new XAttribute("details", ""));
            // DisableFormatting keeps each record on one line; AppendAllText creates Audit.xml if
            // it does not exist and adds one line per call.
            File.AppendAllText(Path.Combine(settingsFolder, "Audit.xml"), record.ToString(SaveOptions.DisableFormatting) + Environment.NewLine);
        }
    }

    /// <summary>
    /// Shares the running program with the other classes of this collection, and xUnit runs them
    /// one after another.
    /// </summary>
    [Collection(RunningProgram.Collection)]
    public class ReportTests
    {
        private readonly RunningProgram program;

        public ReportTests(RunningProgram program)
        {
            this.program = program;
        }

        /// <summary>The posted name of the control whose client ID ends with the given ID.</summary>
        private static string UniqueId(Browser browser, string id)
        {
            // Finds the id attribute that ends with "_" plus the given id and turns every
            // underscore into a dollar sign; for example "ctl00_Main_RadAjaxManager1" becomes
            // "ctl00$Main$RadAjaxManager1". With no match the result is an empty string.
            return Regex.Match(browser.Page, "id=\"([^\"]*_" + id + ")\"").Groups[1].Value.Replace('_', '$');
        }

        /// <summary>Chooses a report in the tree and runs it as its link's script does, with the page's From and To days.</summary>
        private static string Run(Browser browser, string report, string from = "", string to = "")
        {
            // The node's path is the digits-and-colons value its onclick assigns just before the
            // report's text; the report name is escaped so its characters match literally.
            string path = Regex.Match(browser.Page, "value='([0-9:]+)';return true;\">" + Regex.Escape(report) + "<").Groups[1].Value;
            // Posts to the AJAX manager with "ACTIVATE;from;to" and the tree's selected-node field
            // set to the path; without from and to the argument is "ACTIVATE;;".
            return browser.PostBack(UniqueId(browser, "RadAjaxManager1"), "ACTIVATE;" + from + ";" + to,
                new Dictionary<string, string> { { UniqueId(browser, "rtvReports_sel"), path } });
        }

        /// <summary>Clicks an item of the grid's menu (print, export).</summary>
        private static string Menu(Browser browser, string item)
        {
            // A menu link calls __rs.post with a target ending in rmExport and an argument; both
            // are captured and posted as that link would post them.
            Match post = Regex.Match(browser.Page, "__rs.post\\('([^']*rmExport)','([^']*)'\\);return false;\">" + Regex.Escape(item) + "<");
            return browser.PostBack(post.Groups[1].Value, post.Groups[2].Value);
        }

        [Fact]
        public void Reports_AfterReset_ListedPrintedExported()
        {
            // Two records dated now in the "service" folder of the state: a self-service reset by
            // jdoe and a scheduled job failure named Nightly.
            AuditRecords.Add(Path.Combine(program.StateFolder, "service"), DateTime.Now, AuditType.SelfService, Activity.ResetPassword, "jdoe");
            AuditRecords.Add(Path.Combine(program.StateFolder, "service"), DateTime.Now, AuditType.ScheduleFailures, Activity.ScheduleFailed, "Nightly");
            // The browser is disposed at the end of the block, even when an assertion fails.
            using (Browser browser = program.SignInAsAdministrator())
            {
                browser.Open("Admin/Report/Reports.aspx");

                // cgray is disabled and takes part in no job: never enrolled.
                Assert.DoesNotContain(">cgray<", Run(browser, "Enrolled users"));
                Assert.Contains(">cgray<", Run(browser, "Unenrolled users"));

                // The reset row has its date cell first, then user, domain and activity; its date
                // must parse under the invariant culture to today.
                Match reset = Regex.Match(Run(browser, "Password resets"), "<td>([^<]*)</td><td>jdoe</td><td>example.local</td><td>ResetPassword</td>");
                Assert.Equal(DateTime.Today, DateTime.Parse(reset.Groups[1].Value, CultureInfo.InvariantCulture).Date);
                // After Print, Print.aspx is expected to show the same row.
                Menu(browser, "Print");
                Assert.Matches("<td>jdoe</td><td>example.local</td><td>ResetPassword</td>", browser.Open("Admin/Report/Print.aspx"));

                // The page is opened and run again because opening the print page moved the
                // browser away.
                browser.Open("Admin/Report/Reports.aspx");
                Run(browser, "Password resets");
                // The byte order mark is trimmed, lines may end in CRLF or LF, and empty lines are
                // dropped, so csv[0] is the header.
                string[] csv = Menu(browser, "Export to CSV").Trim('\uFEFF').Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal("Date,UserName,Domain,Activity,ClientIP,Operator,Details", csv[0]);
                Assert.Contains(csv.Skip(1), row => row.Contains(",jdoe,example.local,ResetPassword,"));

                // A day with no activity.
                browser.Open("Admin/Report/Reports.aspx?node=" + (int)ReportType.PasswordResetToday + "&DATE=2001-01-01");
                Assert.Contains("No records.", browser.PostBack(UniqueId(browser, "RadAjaxManager1"), "RUN"));

                // A range picked on the page: today's failure in it; none in a range with no activity.
                string today = DateTime.Today.ToString("yyyy-MM-dd");
                Assert.Contains("<td>Nightly</td>", Run(browser, "Schedule failures in a period", today, today));
                // The CSV row also carries the fixed IP that AuditRecords writes.
                Assert.Contains(",Nightly,example.local,ScheduleFailed,127.0.0.1,", Menu(browser, "Export to CSV"));
                browser.Open("Admin/Report/Reports.aspx");
                Assert.Contains("No records.", Run(browser, "Schedule failures in a period", "2001-01-01", "2001-01-31"));
            }
        }
    }

    /// <summary>
    /// The reports after the jobs themselves wrote their records, on a service of its own (its own
    /// directory copy, so jdoe's password may change here).
    /// </summary>
    public class ReportAfterJobsTests : IClassFixture<ServiceProcess>
    {
        /// <summary>
        /// This class has its own service process, so changing jdoe's password here leaves other
        /// fixtures' directories untouched.
        /// </summary>
        private readonly IUserManagement service;

        public ReportAfterJobsTests(ServiceProcess started)
        {
            service = started.Service;
        }

        private static string[] Users(DataTable table)
        {
            // User names in the table's row order.
            return table.Rows.Cast<DataRow>().Select(r => (string)r["UserName"]).ToArray();
        }

        [Fact]
        public void Reports_AfterJdoeEnrolsAndResets_ListHim()
        {
            string scope = service.GetScopeDistinguishedName();
            // The base policy comes from SelfServiceRuleTests.Policy; only its utilizers and reset
            // features are changed here.
            SelfServicePolicySettings settings = SelfServiceRuleTests.Policy("Reports jdoe");
            Policy utilizers = new Policy();
            // The policy holds only jdoe, by GUID.
            utilizers.dicPolicy[ScopeType.User] = new List<string> { service.GetGuidFromSamAccountName("jdoe", service.GetDomainName()) };
            settings.utilizers = utilizers.GetXElementFromClass();
            // Security questions must be enabled for the question-and-answer reset below.
            settings.OrderedResetFeatures[PasswordResetMethods.SecurityQuestions] = true;
            string policy = SelfServicePolicySettings.GetXElementFromClass(settings);
            // The add result is not checked; the enrolment assertion below fails if the policy is
            // not usable.
            service.AddSelfServiceSettings(settings.policyName, policy, scope, ServiceProcess.Administrator, service.GetDomainName(), ServiceProcess.AdministratorPassword);
            ServiceCodes code = ServiceCodes.NONE;
            object message = null;
            // Three answers are enrolled; code and message are passed by reference and carry the
            // service's status.
            Assert.True(service.EnrollUser(policy, SelfServiceRuleTests.Answers("Oslo", "Twelve", "Kim"), service.GetDomainName(), "jdoe", string.Empty, "127.0.0.1", scope, "127.0.0.1", "en", ref code, ref message));

            string resetPolicy, text, question, next;
            bool enrolled;
            // The reset policy returned here is passed to every later step of the reset, along
            // with the same "s" argument.
            service.RequestResetPassword("jdoe", "en", "s", "127.0.0.1", "", out resetPolicy, out code, out text);
            // The first question and each answer give the next question, so the steps must run in
            // this order.
            service.GetFirstQuestion(true, "jdoe", "en", "127.0.0.1", "s", scope, resetPolicy, out question, out code, out message, out enrolled);
            service.GetQuestionAndAnswer("jdoe", "en", question, "Oslo", "127.0.0.1", "s", scope, resetPolicy, out next, out code, out message, false);
            service.GetQuestionAndAnswer("jdoe", "en", next, "Twelve", "127.0.0.1", "s", scope, resetPolicy, out next, out code, out message, false);
            // The reset must succeed with the new password after two correct answers.
            Assert.True(service.ResetUserPassword(scope, "jdoe", "Moonrise#2025", "127.0.0.1", "s", "en", resetPolicy, out code, out message, false));

            Assert.Contains("jdoe", Users(service.GetReport(ReportType.EnrolledUsers, "", "", "", "")));
            Assert.DoesNotContain("jdoe", Users(service.GetReport(ReportType.UnEnrolledUsers, "", "", "", "")));
            DataTable resets = service.GetReport(ReportType.SelfServiceResetPassword, "", "", "", "");
            // Exactly one self-service reset row exists on this service, and it is jdoe's.
            Assert.Equal(new[] { "jdoe" }, Users(resets));
            Assert.Equal(DateTime.Today, DateTime.Parse((string)resets.Rows[0]["Date"]).Date);
            // The enrolment activity report over a range of today alone lists jdoe.
            Assert.Equal(new[] { "jdoe" }, Users(service.GetReport(Activity.Enroll, DateTime.Today, DateTime.Today, "", "", "", "")));
        }
    }

    /// <summary>A service of its own with audit records of known dates.</summary>
    public sealed class AuditedService : IDisposable
    {
        /// <summary>
        /// Records are placed around this day so boundary rules can be checked.
        /// </summary>
        public static readonly DateTime Day = new DateTime(2026, 3, 10);
        public readonly ServiceProcess Started;

        public AuditedService()
        {
            // Records are written into the folder that ServiceProcess passes to this callback.
            Started = new ServiceProcess(state =>
            {
                // Times relative to Day at midnight: "before" is one minute before the previous
                // day starts, "first" is that day's first moment, "last" is Day's final minute and
                // "after" is the next day's first moment.
                AuditRecords.Add(state, Day.AddDays(-1).AddMinutes(-1), AuditType.SelfService, Activity.ResetPassword, "before");
                AuditRecords.Add(state, Day.AddDays(-1), AuditType.SelfService, Activity.ResetPassword, "first");
                AuditRecords.Add(state, Day.AddDays(1).AddMinutes(-1), AuditType.SelfService, Activity.ResetPassword, "last");
                AuditRecords.Add(state, Day.AddDays(1), AuditType.SelfService, Activity.ResetPassword, "after");
                // Same day as "last" but another activity and kinds, for the filtering tests.
                AuditRecords.Add(state, Day, AuditType.SelfService, Activity.ChangePassword, "changed");
                AuditRecords.Add(state, Day, AuditType.HelpDesk, Activity.ResetPassword, "agentreset");
                AuditRecords.Add(state, Day, AuditType.ScheduleFailures, Activity.ScheduleFailed, "schedule");
            });
        }

        public void Dispose()
        {
            // Disposes the service process started for this fixture.
            Started.Dispose();
        }
    }

    /// <summary>
    /// The report members' rules.
    /// </summary>
    public class ReportRuleTests : IClassFixture<AuditedService>
    {
        private static readonly DateTime Day = AuditedService.Day;
        private readonly ServiceProcess started;

        public ReportRuleTests(AuditedService audited)
        {
            started = audited.Started;
        }

        private static string[] Users(DataTable table)
        {
            // Sorted so the assertions do not depend on the order the report returns.
            return table.Rows.Cast<DataRow>().Select(r => (string)r["UserName"]).OrderBy(u => u).ToArray();
        }

        // The range holds whole days: from the start of its first day to the end of its last.
        [Fact]
        public void ActivityReports_DateRange_WholeDaysOfOneKind()
        {
            IUserManagement service = started.Service;
            // The range starts at 15:00 the day before and ends at 09:00 on Day, yet it covers
            // both days whole: "first" (midnight) and "last" (23:59) are in, "before" and "after"
            // are out, and "changed" and "agentreset" are left out by activity or kind.
            Assert.Equal(new[] { "first", "last" }, Users(service.GetReport(Activity.ResetPassword, Day.AddDays(-1).AddHours(15), Day.AddHours(9), "", "", "", "")));
            // SelfServiceAll on Day alone takes both self-service activities: "changed" and
            // "last"; "first" lies on the previous day.
            Assert.Equal(new[] { "changed", "last" }, Users(service.GetReport(Activity.SelfServiceAll, Day, Day, "", "", "", "")));
            // Through the help desk interface only records of the HelpDesk kind are read.
            Assert.Equal(new[] { "agentreset" }, Users(((IHelpDeskManagement)service).GetReport(Activity.ResetPassword, Day, Day, "", "", "", "")));
            Assert.Equal(new[] { "schedule" }, Users(service.LoadScheduleFailuresAudit(Day, Day)));
            // A range after every schedule failure is empty.
            Assert.Empty(Users(service.LoadScheduleFailuresAudit(Day.AddDays(1), Day.AddDays(30))));
        }

        // Reports by type read every record of their activity and kind, whatever the date.
        [Fact]
        public void ActivityReports_ByType_AllDatesOfTheirActivity()
        {
            // All four self-service resets appear whatever their dates; the password change and
            // the help desk reset do not.
            Assert.Equal(new[] { "after", "before", "first", "last" }, Users(started.Service.GetReport(ReportType.SelfServiceResetPassword, "", "", "", "")));
            Assert.Equal(new[] { "agentreset" }, Users(started.Service.GetReport(ReportType.HelpDeskResetPassword, "", "", "", "")));
        }

        // The seed: cgray is disabled; dnew must set a password at the next logon (pwdLastSet 0).
        [Fact]
        public void DirectoryReports_AccountState_SplitsUsers()
        {
            IUserManagement service = started.Service;
            Assert.Equal(new[] { "cgray" }, Users(service.GetReport(ReportType.DisabledUsers, "", "", "", "")));
            Assert.DoesNotContain("cgray", Users(service.GetReport(ReportType.EnabledUsers, "", "", "", "")));
            // dnew alone has pwdLastSet 0, so only he is listed as having an expired password.
            Assert.Equal(new[] { "dnew" }, Users(service.GetReport(ReportType.PasswordExpiredUsers, "", "", "", "")));
            Assert.Empty(Users(service.GetReport(ReportType.LockedOutUsers, "", "", "", "")));
            // No one is enrolled on this service.
            Assert.Empty(Users(service.GetReport(ReportType.EnrolledUsers, "", "", "", "")));

            int enrolled = 0, notEnrolled = 0, enabled = 0, disabled = 0, expired = 0, total = 0, locked = 0, unlocked = 0;
            service.GetChartData("", ref enrolled, ref notEnrolled, ref enabled, ref disabled, ref expired, ref total, ref locked, ref unlocked, "", "", "");
            int users = Users(service.GetReport(ReportType.AllUsers, "", "", "", "")).Length;
            // With n users in the AllUsers report: 0 enrolled, n not enrolled, n - 1 enabled, 1
            // disabled (cgray), 1 expired (dnew), n total, 0 locked and n unlocked.
            Assert.Equal(new[] { 0, users, users - 1, 1, 1, users, 0, users }, new[] { enrolled, notEnrolled, enabled, disabled, expired, total, locked, unlocked });
        }
    }
}
