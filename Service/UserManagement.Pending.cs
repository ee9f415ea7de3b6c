/*
 * Service members whose work is written by the issues of the pages that call them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        public string SchedulerPath() { throw new NotImplementedException(); }
        public string LoadSearchAttributesSettingsXml() { throw new NotImplementedException(); }
        public void SaveSearchAttributesSettingsXml(string xml, string scopeDn) { throw new NotImplementedException(); }





        public List<string> GetUserSchemaAttributes() { throw new NotImplementedException(); }
        public List<string> GetEnrolledOrUnenrolledUsersFormUsersList(List<string> users, string domain, bool enrolled) { throw new NotImplementedException(); }
        public List<string> GetUsersWithoutMailList(List<string> users, string gal1Path, string gal2Path) { throw new NotImplementedException(); }

        public DataTable GetReport(ReportType reportType, string a, string b, string c, string password) { throw new NotImplementedException(); }
        public DataTable GetReport(ReportType reportType, int days, string a, string b, string c, string password) { throw new NotImplementedException(); }
        public DataTable GetReport(InactiveReportMode mode, int days, string a, string b, string c, string password) { throw new NotImplementedException(); }
        public DataTable GetReport(Activity activity, DateTime from, DateTime to, string a, string b, string c, string d) { throw new NotImplementedException(); }
        public DataTable LoadAuditData(AuditType auditType) { throw new NotImplementedException(); }
        public DataTable LoadScheduleFailuresAudit(DateTime from, DateTime to) { throw new NotImplementedException(); }
        public void GetChartData(string domain, ref int enrolled, ref int enrolledOutOfPolicy, ref int enabled, ref int disabled, ref int passwordExpired, ref int total, ref int locked, ref int unlocked, string adminUser, string server, string password) { throw new NotImplementedException(); }
        public void SetChartData() { throw new NotImplementedException(); }
        public List<string> LoadAllSchedules(string siteDn, string password, string serviceDn, string connectionUri) { throw new NotImplementedException(); }
        public string GetSelectedSchedule(string id, string configService, string userName, string domain, string password) { throw new NotImplementedException(); }
        public void SaveSchedulesXml(string configService, string xml, string userName, string domain, string password) { throw new NotImplementedException(); }
        public void RemoveSchedule(string id, string siteDn, string serviceDn, string connectionUri, string password) { throw new NotImplementedException(); }
        public bool RunSchedule(string id, string siteDn, string serviceDn, string connectionUri, string password, out string message, out ServiceCodes code) { throw new NotImplementedException(); }
        public string ConvertToGeneraicTime(string dateText, CultureInfo culture) { throw new NotImplementedException(); }

        public int StartTask(string taskName, string operation, object[] args) { throw new NotImplementedException(); }
        public LongRunningTaskStatus GetStatus(int taskId) { throw new NotImplementedException(); }
        public void StopTask(int taskId) { throw new NotImplementedException(); }

        // IHelpDeskManagement
    }
}
