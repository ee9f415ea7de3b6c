/*
 * Exercises report schedules end to end and at the rule level. ScheduleTests drives the admin
 * pages with a Browser against the running program. It points the service's mail settings at a
 * local MailSink, builds a daily enrolled-users schedule with two recipients, runs it at once and
 * reads both mails. It then aims mail at a free port to see the failure shown, restores the sink
 * and deletes the schedule. ScheduleRuleTests calls the service directly, checking GetNextRun
 * against a fixed Tuesday noon and RunSchedule's codes, stored status and failure audit. Mail
 * settings are service-wide state, so each test writes them before a run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ElreVan.Reports;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using UserPasswordSelfServiceService;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    /// <summary>
    /// Tests sharing this xUnit collection share one RunningProgram and do not run in parallel with
    /// each other.
    /// </summary>
    [Collection(RunningProgram.Collection)]
    public class ScheduleTests
    {
        private readonly RunningProgram program;

        public ScheduleTests(RunningProgram program)
        {
            this.program = program;
        }

        /// <summary>
        /// Saves a plain, non-SSL mail server on loopback at the given port, signed with the
        /// administrator's name and password. Every later run in the program mails through it until
        /// the settings are saved again.
        /// </summary>
        private static void UseMailServer(IUserManagement service, int port)
        {
            MailServerSettings mail = new MailServerSettings { mailServer = "127.0.0.1", portAddress = port, userName = "reports@example.local", isSSLEnabled = false };
            service.SaveMailServerSettingsXml(MailServerSettings.GetMailServerSettingXElement(mail), service.GetScopeDistinguishedName(), "administrator", service.GetDomainName(), "Admin@12345");
        }

        [Fact]
        public void Schedule_EnrolledUsersDaily_RunNowMailsBothAddresses()
        {
            string name = "Enrolled " + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var sink = new MailSink())
            using (var browser = new Browser(program.Site))
            {
                UseMailServer(RemotingClient.GetUserManagementInterface(), sink.Port);
                browser.Open("Admin/Login.aspx");
                browser.Click("btLogin", new Dictionary<string, string> { { "tbUserName", "administrator" }, { "tbPassword", "Admin@12345" } });
                browser.Open("Admin/Report/Reports.aspx");
                browser.Open("Admin/Schedules/Schedule.aspx");
                browser.Click("btnAddSchedule");
                browser.Click("btnNext", new Dictionary<string, string> { { "tbScheduleName", name }, { "tbDescription", "Enrolled users, daily" } });

                // The report list as the browser posts it back, with the enrolled-users report chosen.
                Match reports = Regex.Match(browser.Page, "name=\"([^\"]*lbAllReports\\$state)\" value=\"([^\"]*)\"");
                // The state value is taken from an HTML attribute, so it is decoded before the
                // report's entry is edited. If the pattern is absent, Replace changes nothing and
                // the unchanged state is posted.
                string chosen = System.Net.WebUtility.HtmlDecode(reports.Groups[2].Value).Replace("|EnrolledUsers|0|0|", "|EnrolledUsers|0|1|");
                browser.Click("btnmove", new Dictionary<string, string> { { reports.Groups[1].Value, chosen } });
                browser.Click("btnNext");
                // The option values are numbers not fixed by the page, so the Daily option's value
                // is read through its data-value. Posting ddlScheduleTypes back loads the daily
                // fields before Next.
                string daily = Regex.Match(browser.Page, "<option value=\"(\\d+)\" data-value=\"Daily\"").Groups[1].Value;
                browser.PostBack("ddlScheduleTypes", "", new Dictionary<string, string> { { "ddlScheduleTypes", daily } });
                browser.Click("btnNext");

                // No recipient yet: refused with the page's message.
                Assert.Contains(Constants.VALIDATE_REPORTS, browser.Click("btnFinish"));
                // The ajax manager's client id separates naming parts with underscores, while the
                // postback target needs the dollar-separated unique id. Each postback argument
                // "addMail" plus an address adds one recipient.
                string manager = Regex.Match(browser.Page, "id=\"([^\"]*_RadAjaxManager1)\"").Groups[1].Value.Replace('_', '$');
                browser.PostBack(manager, "addMailone@example.local");
                browser.PostBack(manager, "addMailtwo@example.local");
                browser.Click("btnFinish");
                Assert.Contains("Status=Success", browser.Address.Query);

                // Singleline lets the pattern span the listing's markup. Group 1 is the run image
                // button's name and group 2 the Delete link's postback target, both taken after
                // the schedule's name and its two recipients.
                Match row = Regex.Match(browser.Page, Regex.Escape(name) + "</a>.*?one@example.local, two@example.local.*?name=\"([^\"]*imgBtnRunSchedule)\".*?__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">Delete", RegexOptions.Singleline);
                Assert.True(row.Success, "The schedule is not listed.");
                // An image button click is posted as its name with .x and .y coordinates, which is
                // how the page tells which button was pressed.
                browser.Submit(new Dictionary<string, string> { { row.Groups[1].Value + ".x", "1" }, { row.Groups[1].Value + ".y", "1" } });
                // Two mails are awaited, one per recipient. Their To headers are sorted so the
                // comparison does not depend on sending order.
                List<string> mails = sink.WaitFor(2);
                Assert.Equal(new[] { "one@example.local", "two@example.local" },
                    mails.Select(m => Regex.Match(m, "^To: (.*)$", RegexOptions.Multiline).Groups[1].Value.Trim()).OrderBy(t => t));
                Assert.All(mails, m => Assert.Contains("filename=EnrolledUsers.csv", m));

                // Run now with the mail server unreachable: the failure is shown, not "The schedule has run.".
                IUserManagement service = RemotingClient.GetUserManagementInterface();
                // The schedule is the same; only the mail server moves, so any failure comes from
                // sending.
                UseMailServer(service, ServiceProcess.FreePort());
                try
                {
                    browser.Submit(new Dictionary<string, string> { { row.Groups[1].Value + ".x", "1" }, { row.Groups[1].Value + ".y", "1" } });
                    string result = Regex.Match(browser.Page, "_lblResult\"[^>]*>([^<]*)<").Groups[1].Value;
                    Assert.StartsWith("Failed.", result);
                    Assert.DoesNotContain("The schedule has run.", result);
                }
                finally
                {
                    // Runs even when an assertion fails, so the deletion below and later tests
                    // mail through the sink again.
                    UseMailServer(service, sink.Port);
                }

                // Posting back to the Delete link's target removes the schedule, after which its
                // name is gone from the page.
                browser.PostBack(row.Groups[2].Value);
                Assert.DoesNotContain(name, browser.Page);
            }
        }
    }

    /// <summary>
    /// One ServiceProcess is started for the class and shared by its tests through the class
    /// fixture.
    /// </summary>
    public class ScheduleRuleTests : IClassFixture<ServiceProcess>
    {
        private readonly IUserManagement service;

        public ScheduleRuleTests(ServiceProcess started)
        {
            service = started.Service;
        }

        /// <summary>
        /// startingTime holds the hour and minute as strings. For example, At(Daily, 9, 0, d)
        /// stores "9" and "0".
        /// </summary>
        private static Scheduler At(ScheduleType type, int hours, int minutes, DateTime startingDate)
        {
            return new Scheduler { scheduleType = type, startingTime = new List<string> { hours.ToString(), minutes.ToString() }, startingDate = startingDate };
        }

        // Tuesday 10 March 2026, noon.
        private static readonly DateTime Noon = new DateTime(2026, 3, 10, 12, 0, 0);

        [Fact]
        public void NextRun_EachScheduleType_FirstMatchingTimeAfter()
        {
            Scheduler once = At(ScheduleType.Once, 10, 30, Noon);
            once.once = new DateTime(2026, 3, 12);
            // A once date after Noon's day yields that day at the schedule's time.
            Assert.Equal(new DateTime(2026, 3, 12, 10, 30, 0), UserManagement.GetNextRun(once, Noon));
            once.once = Noon.Date;
            // On Noon's own day, 10:30 is already past, so MinValue comes back, meaning no further
            // run.
            Assert.Equal(DateTime.MinValue, UserManagement.GetNextRun(once, Noon));

            // Every third day from 1 March: the 10th at 9:00 has passed, the 13th is next.
            Scheduler daily = At(ScheduleType.Daily, 9, 0, new DateTime(2026, 3, 1));
            // Runs fall on 1, 4, 7, 10 and 13 March. The run on the 10th at 9:00 is before noon,
            // so the 13th at 9:00 is next.
            daily.scheduleForEveryNdays = 3;
            Assert.Equal(new DateTime(2026, 3, 13, 9, 0, 0), UserManagement.GetNextRun(daily, Noon));

            // Every second week from the week of 1 March, on Mondays and Thursdays.
            Scheduler weekly = At(ScheduleType.Weekly, 8, 15, new DateTime(2026, 3, 1));
            weekly.scheduleForEveryNweeks = 2;
            // Days are listed out of order. Thursday 12 March falls in the skipped week, so the
            // next match is Monday 16 March.
            weekly.days = new List<DayOfWeek> { DayOfWeek.Thursday, DayOfWeek.Monday };
            Assert.Equal(new DateTime(2026, 3, 16, 8, 15, 0), UserManagement.GetNextRun(weekly, Noon));

            // The 31st skips the months that have none.
            Scheduler monthlyDate = At(ScheduleType.Monthly, 8, 0, new DateTime(2026, 1, 1));
            monthlyDate.monthlyType = MonthlyType.Date;
            monthlyDate.scheduleForEveryDateOfMonth = 31;
            monthlyDate.months = Enum.GetValues(typeof(Months)).Cast<Months>().ToList();
            // From 10 March the next 31st is in March itself.
            Assert.Equal(new DateTime(2026, 3, 31, 8, 0, 0), UserManagement.GetNextRun(monthlyDate, Noon));
            // From 1 April, April has no 31st and is skipped, giving 31 May.
            Assert.Equal(new DateTime(2026, 5, 31, 8, 0, 0), UserManagement.GetNextRun(monthlyDate, new DateTime(2026, 4, 1)));

            Scheduler lastFriday = At(ScheduleType.Monthly, 7, 0, new DateTime(2026, 1, 1));
            lastFriday.monthlyType = MonthlyType.Day;
            lastFriday.dayofWeek = DayOfWeek.Friday;
            // -1 selects the last such weekday of the month. March 2026's Fridays are 6, 13, 20
            // and 27, so the 27th.
            lastFriday.scheduleForEveryNthWeekOfMonth = -1;
            lastFriday.months = new List<Months> { Months.March, Months.June };
            Assert.Equal(new DateTime(2026, 3, 27, 7, 0, 0), UserManagement.GetNextRun(lastFriday, Noon));
            // From 28 March, the next listed month is June, whose last Friday is the 26th.
            Assert.Equal(new DateTime(2026, 6, 26, 7, 0, 0), UserManagement.GetNextRun(lastFriday, new DateTime(2026, 3, 28)));

            Scheduler secondMonday = At(ScheduleType.Monthly, 7, 0, new DateTime(2026, 1, 1));
            secondMonday.monthlyType = MonthlyType.Day;
            secondMonday.dayofWeek = DayOfWeek.Monday;
            secondMonday.scheduleForEveryNthWeekOfMonth = 2;
            secondMonday.months = monthlyDate.months;
            // March's second Monday, the 9th, is before Noon, so April's Mondays 6 and 13 give the
            // 13th.
            Assert.Equal(new DateTime(2026, 4, 13, 7, 0, 0), UserManagement.GetNextRun(secondMonday, Noon));
        }

        private string Save(string name, params string[] recipients)
        {
            // The schedule is daily at 23:59 from today, with one enrolled-users CSV report mailed
            // to the given recipients. Passing none leaves the mail list empty.
            Scheduler s = At(ScheduleType.Daily, 23, 59, DateTime.Today);
            s.scheduleForEveryNdays = 1;
            s.scheduleName = name;
            s.scheduleId = Guid.NewGuid().ToString();
            SchedulerTask task = new SchedulerTask { description = name, reportFileType = ReportFileType.csv, mailIds = recipients.ToList() };
            task.reports.Add(new Report { reportType = ReportType.EnrolledUsers, reportName = "Enrolled users", category = ReportType.SelfServiceReports.ToString() });
            s.taskElement = task.GetXElementFromClass();
            // The scope and credential arguments are left blank. The generated id is returned for
            // RunSchedule and GetSelectedSchedule.
            service.SaveSchedulesXml("", Scheduler.GetXElementFromClass(s), "", "", "");
            return s.scheduleId;
        }

        private static string[] Failed(DataTable audit)
        {
            // The audit's UserName column holds the schedule's name for schedule failures, as the
            // names compared at 191 show.
            return audit.Rows.Cast<DataRow>().Select(r => (string)r["UserName"]).ToArray();
        }

        // A run that cannot mail is refused, recorded in the schedule's status and in the
        // schedule-failures audit.
        [Fact]
        public void RunSchedule_MailCannotGo_FailureAudited()
        {
            // Mail is aimed at a port with nothing listening before the runs, so a schedule that
            // has recipients fails only while sending.
            UseClosedMailServer();
            string unreachable = Save("unreachable", "one@example.local");
            string noRecipient = Save("norecipient");
            string message;
            ServiceCodes code;

            Assert.False(service.RunSchedule(unreachable, "", "", "", "", out message, out code));
            Assert.Equal(ServiceCodes.Failed, code);
            // The failed run is written back into the stored schedule's status.
            Assert.Equal(ServiceCodes.Failed.ToString(), Scheduler.GetClassFromXmlString(service.GetSelectedSchedule(unreachable, "", "", "", "")).status);
            Assert.False(service.RunSchedule(noRecipient, "", "", "", "", out message, out code));
            Assert.Equal(ServiceCodes.MailIdNotConfigured, code);
            // An unknown id fails before any run and, per the check at 191, adds no audit row.
            Assert.False(service.RunSchedule(Guid.NewGuid().ToString(), "", "", "", "", out message, out code));
            Assert.Equal(ServiceCodes.CouldNotFindSchedule, code);

            // Only the two saved schedules are audited. They are sorted, since the audit's row
            // order is not assumed.
            Assert.Equal(new[] { "norecipient", "unreachable" }, Failed(service.LoadScheduleFailuresAudit(DateTime.Today, DateTime.Today)).OrderBy(n => n));
            service.RemoveSchedule(unreachable, "", "", "", "");
            // After removal, GetSelectedSchedule returns an empty string rather than a schedule.
            Assert.Equal(string.Empty, service.GetSelectedSchedule(unreachable, "", "", "", ""));
        }

        private void UseClosedMailServer()
        {
            // Port 0 lets the system choose an unused port. Stopping the listener leaves nothing
            // accepting there, so mail connections to it are refused.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int closed = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            MailServerSettings mail = new MailServerSettings { mailServer = "127.0.0.1", portAddress = closed, isSSLEnabled = false };
            service.SaveMailServerSettingsXml(MailServerSettings.GetMailServerSettingXElement(mail), service.GetScopeDistinguishedName(), "administrator", service.GetDomainName(), "Admin@12345");
        }
    }
}
