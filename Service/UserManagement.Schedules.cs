/*
 * The report schedules part of the service object. Each schedule (the vendor's Scheduler, its job a
 * Common SchedulerTask) is kept as one XML file in the SchedulerXML folder of the service's state
 * folder. A schedule runs on "run now" and, through the runner that the program starts, whenever
 * its next run time has come: its reports, in its file type, are mailed to its recipients through
 * the mail-server settings. A run that fails is written to the audit store as a schedule failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading;
using ElreVan.ElreVanSystem.Security;
using ElreVan.Reports;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        private static readonly object scheduleLock = new object();
        private Timer scheduleRunner;

        #region Next run
        /// <summary>
        /// The first time after the given one at which the schedule runs, DateTime.MinValue when it
        /// runs no more (a single run that has passed).
        /// </summary>
        public static DateTime GetNextRun(Scheduler s, DateTime after)
        {
            int hours, minutes;
            if (s.startingTime.Count < 2 || !int.TryParse(s.startingTime[0], out hours) || !int.TryParse(s.startingTime[1], out minutes))
                return DateTime.MinValue;
            TimeSpan time = new TimeSpan(hours, minutes, 0);
            DateTime first = s.scheduleType == ScheduleType.Once ? s.once.Date : s.startingDate.Date;
            // A monthly schedule on a given weekday of the month recurs within a year, all others
            // within their period, so five years are always enough.
            for (DateTime day = first > after.Date ? first : after.Date; day <= after.Date.AddYears(5); day = day.AddDays(1))
                if (RunsOn(s, day, first) && day + time > after)
                    return day + time;
            return DateTime.MinValue;
        }

        private static bool RunsOn(Scheduler s, DateTime day, DateTime first)
        {
            switch (s.scheduleType)
            {
                case ScheduleType.Once:
                    return day == first;
                case ScheduleType.Daily:
                    return (day - first).Days % Math.Max(1, s.scheduleForEveryNdays) == 0;
                case ScheduleType.Weekly:
                    int weeks = (day.AddDays(-(int)day.DayOfWeek) - first.AddDays(-(int)first.DayOfWeek)).Days / 7;
                    return s.days.Contains(day.DayOfWeek) && weeks % Math.Max(1, s.scheduleForEveryNweeks) == 0;
                case ScheduleType.Monthly:
                    if (!s.months.Contains((Months)day.Month))
                        return false;
                    if (s.monthlyType == MonthlyType.Date)
                        return day.Day == s.scheduleForEveryDateOfMonth;
                    if (day.DayOfWeek != s.dayofWeek)
                        return false;
                    return s.scheduleForEveryNthWeekOfMonth == -1 ? day.AddDays(7).Month != day.Month : (day.Day - 1) / 7 + 1 == s.scheduleForEveryNthWeekOfMonth;
            }
            return false;
        }
        #endregion

        #region Store
        public string SchedulerPath()
        {
            return Path.Combine(settings.StateFolder, Path.GetFileName(Constants.SchedulerXmlDirPath));
        }

        private string ScheduleFile(string id)
        {
            return Path.Combine(SchedulerPath(), Path.GetFileName(id) + ".xml");
        }

        private List<Scheduler> LoadSchedules()
        {
            lock (scheduleLock)
                return Directory.Exists(SchedulerPath())
                    ? Directory.GetFiles(SchedulerPath(), "*.xml").Select(f => Scheduler.GetClassFromXmlString(File.ReadAllText(f))).ToList()
                    : new List<Scheduler>();
        }

        private void StoreSchedule(Scheduler s)
        {
            lock (scheduleLock)
            {
                Directory.CreateDirectory(SchedulerPath());
                File.WriteAllText(ScheduleFile(s.scheduleId), Scheduler.GetXElementFromClass(s));
            }
        }

        public List<string> LoadAllSchedules(string siteDn, string password, string serviceDn, string connectionUri)
        {
            return LoadSchedules().OrderBy(s => s.scheduleName, StringComparer.OrdinalIgnoreCase).Select(Scheduler.GetXElementFromClass).ToList();
        }

        /// <summary>
        /// The schedule's XML, empty when there is no schedule of that id.
        /// </summary>
        public string GetSelectedSchedule(string id, string configService, string userName, string domain, string password)
        {
            lock (scheduleLock)
                return File.Exists(ScheduleFile(id)) ? File.ReadAllText(ScheduleFile(id)) : string.Empty;
        }

        /// <summary>
        /// Stores a new or edited schedule, with its next run from now; an edited one keeps its
        /// last run and status.
        /// </summary>
        public void SaveSchedulesXml(string configService, string xml, string userName, string domain, string password)
        {
            Scheduler s = Scheduler.GetClassFromXmlString(xml);
            Scheduler stored = Scheduler.GetClassFromXmlString(GetSelectedSchedule(s.scheduleId, configService, userName, domain, password));
            if (stored != null)
            {
                s.lastRun = stored.lastRun;
                s.status = stored.status;
            }
            s.nextRun = GetNextRun(s, DateTime.Now);
            StoreSchedule(s);
        }

        public void RemoveSchedule(string id, string siteDn, string serviceDn, string connectionUri, string password)
        {
            lock (scheduleLock)
                File.Delete(ScheduleFile(id));
        }

        public string ConvertToGeneraicTime(string dateText, CultureInfo culture)
        {
            return DateTime.Parse(dateText, culture).ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region Runs
        public bool RunSchedule(string id, string siteDn, string serviceDn, string connectionUri, string password, out string message, out ServiceCodes code)
        {
            Scheduler s = Scheduler.GetClassFromXmlString(GetSelectedSchedule(id, siteDn, serviceDn, connectionUri, password));
            if (s == null)
            {
                message = string.Empty;
                code = ServiceCodes.CouldNotFindSchedule;
                return false;
            }
            return Run(s, out message, out code);
        }

        /// <summary>
        /// Starts the runner that checks the stored schedules every given time.
        /// </summary>
        public void StartScheduleRunner(TimeSpan every)
        {
            scheduleRunner = new Timer(state => RunDueSchedules(), null, every, every);
        }

        private void RunDueSchedules()
        {
            foreach (Scheduler s in LoadSchedules())
                if (s.nextRun != DateTime.MinValue && s.nextRun <= DateTime.Now)
                {
                    string message;
                    ServiceCodes code;
                    Run(s, out message, out code);
                }
        }

        /// <summary>
        /// Mails the schedule's reports to its recipients, one mail each with the reports
        /// attached; records the run's time and result and the next run after it.
        /// </summary>
        private bool Run(Scheduler s, out string message, out ServiceCodes code)
        {
            message = string.Empty;
            SchedulerTask task = SchedulerTask.GetClassFromXElement(s.taskElement);
            List<string> recipients = task.mailIds.Where(m => !string.IsNullOrEmpty(m)).ToList();
            MailServerSettings server = MailServerSettings.GetClassFromXML(GetMailServerSettingsXML(string.Empty));
            if (server == null || string.IsNullOrEmpty(server.mailServer))
                code = ServiceCodes.MailServerNotConfigured;
            else if (recipients.Count == 0)
                code = ServiceCodes.MailIdNotConfigured;
            else
            {
                string folder = Path.Combine(Path.GetTempPath(), "schedule-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                try
                {
                    List<string> files = task.reports.Select(r => WriteReport(r, task.reportFileType, folder)).ToList();
                    string from = server.userName.Contains("@") ? server.userName : "no-reply@" + GetDomainName();
                    using (SmtpClient client = new SmtpClient(server.mailServer, server.portAddress))
                    {
                        string serverPassword = SecureStringUtil.GetPasswordStringFromSecureString(server.password);
                        client.EnableSsl = server.isSSLEnabled;
                        if (!string.IsNullOrEmpty(serverPassword))
                            client.Credentials = new NetworkCredential(server.userName, serverPassword);
                        foreach (string to in recipients)
                            using (MailMessage mail = new MailMessage(from, to, s.scheduleName, task.description))
                            {
                                foreach (string file in files)
                                    mail.Attachments.Add(new Attachment(file));
                                client.Send(mail);
                            }
                    }
                    code = ServiceCodes.SCHEDULE_RUN_SUCCESS;
                }
                catch (Exception ex)
                {
                    code = ServiceCodes.Failed;
                    message = ex.Message;
                }
                finally
                {
                    Directory.Delete(folder, true);
                }
            }
            if (code != ServiceCodes.SCHEDULE_RUN_SUCCESS)
                AuditLog.Write(AuditType.ScheduleFailures, Activity.ScheduleFailed, s.scheduleName, GetDomainName(), string.Empty, string.Empty,
                    string.IsNullOrEmpty(message) ? code.ToString() : message);
            s.lastRun = DateTime.Now;
            s.status = code.ToString();
            s.nextRun = GetNextRun(s, s.lastRun);
            lock (scheduleLock)
                if (File.Exists(ScheduleFile(s.scheduleId)))
                    StoreSchedule(s);
            return code == ServiceCodes.SCHEDULE_RUN_SUCCESS;
        }

        /// <summary>
        /// Writes one report as a file of the given type (CSV, a spreadsheet or XML) named after
        /// the report; a PDF writer is not at hand.
        /// </summary>
        private string WriteReport(Report report, ReportFileType fileType, string folder)
        {
            int days;
            DataTable table = GetReport(report.reportType, report.arguments.Count > 0 && int.TryParse(report.arguments[0], out days) ? days : DefaultReportDays);
            Collection<string> columns = new Collection<string>(table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList());
            string name = Path.Combine(folder, report.reportType.ToString());
            switch (fileType)
            {
                case ReportFileType.csv:
                    Collection<Dictionary<string, string>> rows = new Collection<Dictionary<string, string>>(
                        table.Rows.Cast<DataRow>().Select(r => columns.ToDictionary(c => c, c => r[c].ToString())).ToList());
                    CSVExport.Export(new CSVData(columns, rows), name + ".csv");
                    return name + ".csv";
                case ReportFileType.excel:
                    List<Dictionary<string, object>> cells = table.Rows.Cast<DataRow>().Select(r => columns.ToDictionary(c => c, c => r[c])).ToList();
                    ReportUtil.SaveReportToFile(ReportUtil.GetDataAsStream(cells, columns.ToArray()), name + "." + ExportCommon.FILE_TYPE_EXCEL, report.reportName, string.Empty, table.Rows.Count);
                    return name + "." + ExportCommon.FILE_TYPE_EXCEL;
                case ReportFileType.XML:
                    table.WriteXml(name + ".xml", XmlWriteMode.WriteSchema);
                    return name + ".xml";
                default:
                    throw new NotSupportedException(fileType + " reports cannot be written here.");
            }
        }
        #endregion
    }
}
