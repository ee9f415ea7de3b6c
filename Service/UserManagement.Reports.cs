/*
 * The reports part of the service object: directory reports (enrolled and unenrolled users,
 * enabled, disabled, locked, unlocked, expired, soon-to-expire and inactive accounts) read from the
 * user objects of the scope, activity reports read from Common's AuditLog (the records the jobs
 * write), the schedule-failure audit, and the dashboard's counts. The connection strings and
 * accounts the pages pass come in caller-dependent order and name this service's own scope, so
 * they are not used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices;
using System.Linq;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        /// <summary>
        /// Days that the soon-to-expire report looks ahead, and the inactive report back, when the
        /// caller gives none.
        /// </summary>
        private const int DefaultReportDays = 14;

        private static readonly object chartLock = new object();
        private static int[] chartCounts;

        private class ReportUser
        {
            public string Name, DisplayName, Mail, Dn;
            public bool Enrolled, Disabled, Locked, Expired;
            public DateTime PasswordExpires = DateTime.MaxValue, LastLogon = DateTime.MinValue;
        }

        /// <summary>
        /// The user objects of the scope with what the reports filter on.
        /// </summary>
        private List<ReportUser> GetUserStates()
        {
            long maxPasswordAge, lockoutDuration;
            using (DirectoryEntry domainRoot = System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain().GetDirectoryEntry())
            {
                maxPasswordAge = Math.Abs(GetLongValue(domainRoot, "maxPwdAge"));
                lockoutDuration = Math.Abs(GetLongValue(domainRoot, "lockoutDuration"));
            }
            List<ReportUser> users = new List<ReportUser>();
            using (DirectorySearcher searcher = new DirectorySearcher(GetSearchRoot(), "(&(objectCategory=person)(objectClass=user))"))
            using (SearchResultCollection results = searcher.FindAll())
                foreach (SearchResult result in results)
                    using (DirectoryEntry entry = result.GetDirectoryEntry())
                    {
                        ReportUser user = new ReportUser();
                        user.Name = GetValue(entry, "sAMAccountName");
                        user.DisplayName = GetValue(entry, "displayName");
                        user.Mail = GetValue(entry, "mail");
                        user.Dn = GetValue(entry, "distinguishedName");
                        user.Enrolled = DataManagement.CheckEnrolledUser(entry);
                        long control = GetLongValue(entry, "userAccountControl");
                        user.Disabled = (control & 0x2) != 0;
                        long lockedAt = GetLongValue(entry, "lockoutTime");
                        user.Locked = lockedAt > 0 && (lockoutDuration == 0 || DateTime.Now.ToFileTime() < lockedAt + lockoutDuration);
                        long passwordLastSet = GetLongValue(entry, "pwdLastSet");
                        if (passwordLastSet == 0)
                            user.PasswordExpires = DateTime.MinValue;
                        else if ((control & 0x10000) == 0 && maxPasswordAge > 0)
                            user.PasswordExpires = DateTime.FromFileTime(passwordLastSet).AddTicks(maxPasswordAge);
                        user.Expired = user.PasswordExpires <= DateTime.Now;
                        long lastLogon = GetLongValue(entry, "lastLogonTimestamp");
                        if (lastLogon > 0)
                            user.LastLogon = DateTime.FromFileTime(lastLogon);
                        users.Add(user);
                    }
            return users;
        }

        private static DataTable UserTable(IEnumerable<ReportUser> users)
        {
            DataTable table = new DataTable("Users");
            foreach (string column in new[] { "UserName", "DisplayName", "Email", "DistinguishedName", "PasswordExpires" })
                table.Columns.Add(column);
            foreach (ReportUser user in users.OrderBy(u => u.Name, StringComparer.OrdinalIgnoreCase))
                table.Rows.Add(user.Name, user.DisplayName, user.Mail, user.Dn,
                    user.PasswordExpires == DateTime.MaxValue ? string.Empty : user.PasswordExpires == DateTime.MinValue ? "Now" : user.PasswordExpires.ToString());
            return table;
        }

        /// <summary>
        /// The audit records as a table, newest first; column names are plain identifiers, so the
        /// dashboard's rotator can use them as control IDs. The first column is the date.
        /// </summary>
        private static DataTable AuditTable(IEnumerable<AuditRecord> records)
        {
            DataTable table = new DataTable("Audit");
            foreach (string column in new[] { "Date", "UserName", "Domain", "Activity", "ClientIP", "Operator", "Details" })
                table.Columns.Add(column);
            foreach (AuditRecord r in records.OrderByDescending(r => r.Date))
                table.Rows.Add(r.Date.ToString(), r.UserName, r.Domain, r.Activity.ToString(), r.ClientIp, r.Operator, r.Details);
            return table;
        }

        /// <summary>
        /// The activities that an activity report type lists, with the audit kind they are kept
        /// under; null for a type that is no activity report.
        /// </summary>
        private static Activity[] GetReportActivities(ReportType reportType, out AuditType auditType)
        {
            auditType = AuditType.SelfService;
            switch (reportType)
            {
                case ReportType.SelfServiceResetPassword: return new[] { Activity.ResetPassword };
                case ReportType.SelfServiceChangePassword: return new[] { Activity.ChangePassword };
                case ReportType.SelfServiceUnlockAccount: return new[] { Activity.UnlockAccount };
                case ReportType.SelfServiceEnroll: return new[] { Activity.Enroll };
                case ReportType.ResetPasswordFailedAttempt: return new[] { Activity.ResetPasswordFailedAttempt };
                case ReportType.UnlockAccountFailedAttempt: return new[] { Activity.UnlockAccountFailedAttempt };
                case ReportType.SelfUpdate: return new[] { Activity.SelfUpdate };
                case ReportType.SelfServiceAll:
                case ReportType.SelfServiceAudit: return (Activity[])Enum.GetValues(typeof(Activity));
            }
            auditType = AuditType.HelpDesk;
            switch (reportType)
            {
                case ReportType.HelpDeskResetPassword: return new[] { Activity.ResetPassword };
                case ReportType.HelpDeskUnlockAccount: return new[] { Activity.UnlockAccount };
                case ReportType.HelpDeskAll:
                case ReportType.HelpDeskAudit: return (Activity[])Enum.GetValues(typeof(Activity));
            }
            return null;
        }

        /// <summary>
        /// The activities that an Activity argument of the dated reports stands for: the ...All
        /// names stand for every activity, None for no record.
        /// </summary>
        private static Func<Activity, bool> ActivityMatch(Activity activity)
        {
            switch (activity)
            {
                case Activity.SelfServiceAll:
                case Activity.EnrollmentAll:
                    return a => true;
                default:
                    return a => a == activity;
            }
        }

        /// <summary>
        /// Records of the given kind whose day lies from the day of from to the day of to, both
        /// included.
        /// </summary>
        private static IEnumerable<AuditRecord> AuditRecords(AuditType type, DateTime from, DateTime to)
        {
            return AuditLog.Read().Where(r => r.Type == type && r.Date.Date >= from.Date && r.Date.Date <= to.Date);
        }

        private DataTable GetReport(ReportType reportType, int days)
        {
            AuditType auditType;
            Activity[] activities = GetReportActivities(reportType, out auditType);
            if (activities != null)
                return AuditTable(AuditLog.Read().Where(r => r.Type == auditType && activities.Contains(r.Activity)));

            DateTime now = DateTime.Now;
            Func<ReportUser, bool> match;
            switch (reportType)
            {
                case ReportType.AllUsers: match = u => true; break;
                case ReportType.EnrolledUsers: match = u => u.Enrolled; break;
                case ReportType.UnEnrolledUsers: match = u => !u.Enrolled; break;
                case ReportType.EnabledUsers: match = u => !u.Disabled; break;
                case ReportType.DisabledUsers: match = u => u.Disabled; break;
                case ReportType.LockedOutUsers: match = u => u.Locked; break;
                case ReportType.UnlockedUsers: match = u => !u.Locked; break;
                case ReportType.PasswordExpiredUsers: match = u => u.Expired; break;
                case ReportType.ExpireToday: match = u => !u.Expired && u.PasswordExpires.Date == now.Date; break;
                case ReportType.ExpireNextSevenDays: match = u => !u.Expired && u.PasswordExpires <= now.AddDays(7); break;
                case ReportType.ExpireNextThirtyDays: match = u => !u.Expired && u.PasswordExpires <= now.AddDays(30); break;
                case ReportType.PasswordSoonToExpire:
                case ReportType.SoonToExpirePasswordWithDays:
                    match = u => !u.Expired && u.PasswordExpires <= now.AddDays(days); break;
                case ReportType.InactiveUsers:
                case ReportType.AccountsUnusedForSpecifiedDays:
                    match = u => u.LastLogon < now.AddDays(-days); break;
                default:
                    return new DataTable("Users");
            }
            return UserTable(GetUserStates().Where(match));
        }

        #region Reports
        public DataTable GetReport(ReportType reportType, string a, string b, string c, string password)
        {
            return GetReport(reportType, DefaultReportDays);
        }

        public DataTable GetReport(ReportType reportType, int days, string a, string b, string c, string password)
        {
            return GetReport(reportType, days);
        }

        /// <summary>
        /// One directory here, so the quick and the accurate modes read the same last logon.
        /// </summary>
        public DataTable GetReport(InactiveReportMode mode, int days, string a, string b, string c, string password)
        {
            return GetReport(ReportType.InactiveUsers, days);
        }

        /// <summary>
        /// The self-service records of the activity done from the day of from to the day of to.
        /// </summary>
        public DataTable GetReport(Activity activity, DateTime from, DateTime to, string a, string b, string c, string d)
        {
            Func<Activity, bool> match = ActivityMatch(activity);
            return AuditTable(AuditRecords(AuditType.SelfService, from, to).Where(r => match(r.Activity)));
        }

        /// <summary>
        /// The help-desk form: the agents' records of the activity in the days from to to.
        /// </summary>
        DataTable UserPasswordSelfServiceInterface.IHelpDeskManagement.GetReport(Activity activity, DateTime from, DateTime to, string a, string b, string c, string d)
        {
            Func<Activity, bool> match = ActivityMatch(activity);
            return AuditTable(AuditRecords(AuditType.HelpDesk, from, to).Where(r => match(r.Activity)));
        }

        /// <summary>
        /// The records of one kind for the dashboard, newest first; All gives every kind.
        /// </summary>
        public DataTable LoadAuditData(AuditType auditType)
        {
            return AuditTable(AuditLog.Read().Where(r => auditType == AuditType.All || r.Type == auditType));
        }

        public DataTable LoadScheduleFailuresAudit(DateTime from, DateTime to)
        {
            return AuditTable(AuditRecords(AuditType.ScheduleFailures, from, to));
        }
        #endregion

        #region Dashboard
        /// <summary>
        /// The counts of the last SetChartData, counted first if none were. Enrolled out of policy
        /// is the chart's second slice, the users not enrolled.
        /// </summary>
        public void GetChartData(string domain, ref int enrolled, ref int enrolledOutOfPolicy, ref int enabled, ref int disabled, ref int passwordExpired, ref int total, ref int locked, ref int unlocked, string adminUser, string server, string password)
        {
            int[] counts;
            lock (chartLock)
            {
                if (chartCounts == null)
                    SetChartData();
                counts = chartCounts;
            }
            enrolled = counts[0];
            enrolledOutOfPolicy = counts[1];
            enabled = counts[2];
            disabled = counts[3];
            passwordExpired = counts[4];
            total = counts[5];
            locked = counts[6];
            unlocked = counts[7];
        }

        /// <summary>
        /// Counts the users of the scope again for the dashboard.
        /// </summary>
        public void SetChartData()
        {
            List<ReportUser> users = GetUserStates();
            int[] counts = new int[]
            {
                users.Count(u => u.Enrolled), users.Count(u => !u.Enrolled),
                users.Count(u => !u.Disabled), users.Count(u => u.Disabled),
                users.Count(u => u.Expired), users.Count,
                users.Count(u => u.Locked), users.Count(u => !u.Locked)
            };
            lock (chartLock)
                chartCounts = counts;
        }
        #endregion
    }
}
