/*
 * The audit records that the reports read: what a user or agent did (enrolled, reset, unlocked,
 * changed a password, failed an attempt) and which schedules failed. The service member that does
 * a job writes its record with AuditLog.Write, for example after a reset:
 *     AuditLog.Write(AuditType.SelfService, Activity.ResetPassword, userName, domain, clientIp, string.Empty, string.Empty);
 * and a help-desk reset names the agent as operator:
 *     AuditLog.Write(AuditType.HelpDesk, Activity.ResetPassword, userName, domain, clientIp, agentName, string.Empty);
 * Records are kept one XML element a line in Audit.xml in the data store's settings folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace UserPasswordSelfServiceCommon
{
    [Serializable]
    public class AuditRecord
    {
        public DateTime Date;
        public AuditType Type;
        public Activity Activity;
        public string UserName;
        public string Domain;
        public string ClientIp;
        /// <summary>
        /// The help-desk agent or administrator who acted, empty for a user's own action.
        /// </summary>
        public string Operator;
        public string Details;
    }

    public static class AuditLog
    {
        private static readonly object fileLock = new object();

        private static string FilePath
        {
            get { return Path.Combine(DataStoreSettings.GetClass().settingsLocation, "Audit.xml"); }
        }

        public static void Write(AuditType type, Activity activity, string userName, string domain, string clientIp, string operatorName, string details)
        {
            XElement record = new XElement("record",
                new XAttribute("date", DateTime.Now.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("type", type.ToString()),
                new XAttribute("activity", activity.ToString()),
                new XAttribute("user", userName ?? string.Empty),
                new XAttribute("domain", domain ?? string.Empty),
                new XAttribute("ip", clientIp ?? string.Empty),
                new XAttribute("operator", operatorName ?? string.Empty),
                new XAttribute("details", details ?? string.Empty));
            lock (fileLock)
                File.AppendAllText(FilePath, record.ToString(SaveOptions.DisableFormatting) + Environment.NewLine);
        }

        /// <summary>
        /// All records, oldest first.
        /// </summary>
        public static List<AuditRecord> Read()
        {
            List<AuditRecord> records = new List<AuditRecord>();
            string[] lines;
            lock (fileLock)
            {
                if (!File.Exists(FilePath))
                    return records;
                lines = File.ReadAllLines(FilePath);
            }
            foreach (string line in lines)
            {
                if (string.IsNullOrWhiteSpace(line))
                    continue;
                XElement e = XElement.Parse(line);
                records.Add(new AuditRecord
                {
                    Date = DateTime.Parse((string)e.Attribute("date"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                    Type = (AuditType)Enum.Parse(typeof(AuditType), (string)e.Attribute("type")),
                    Activity = (Activity)Enum.Parse(typeof(Activity), (string)e.Attribute("activity")),
                    UserName = (string)e.Attribute("user"),
                    Domain = (string)e.Attribute("domain"),
                    ClientIp = (string)e.Attribute("ip"),
                    Operator = (string)e.Attribute("operator"),
                    Details = (string)e.Attribute("details")
                });
            }
            return records;
        }
    }
}
