/*
 * The vendor's report schedule, written for this project from its callers: when a scheduled report
 * job runs (once, daily, weekly or monthly, at a start time of hour and minute), with the job itself
 * (a SchedulerTask element) kept in taskElement. GetXElementFromClass writes it as an XML string and
 * GetClassFromXmlString reads that string back into an equal Scheduler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ElreVan.Reports
{
    public class Scheduler
    {
        private const string scheduleElt = "schedule";
        private const string taskElt = "task";
        private const string timeElt = "time";
        private const string monthElt = "month";
        private const string dayElt = "day";

        public string scheduleName = string.Empty;
        public string scheduleId = string.Empty;
        public XElement taskElement;
        /// <summary>
        /// Hours then minutes, as typed.
        /// </summary>
        public List<string> startingTime = new List<string>();
        public DateTime once = DateTime.MinValue;
        public DateTime startingDate = DateTime.Today;
        public ScheduleType scheduleType;
        public MonthlyType monthlyType;
        public List<Months> months = new List<Months>();
        public List<DayOfWeek> days = new List<DayOfWeek>();
        public DayOfWeek dayofWeek;
        public int scheduleForEveryNdays;
        public int scheduleForEveryNweeks;
        public int scheduleForEveryDateOfMonth;
        /// <summary>
        /// 1 to 4, or -1 for the last week of the month.
        /// </summary>
        public int scheduleForEveryNthWeekOfMonth;
        public DateTime nextRun = DateTime.MinValue;
        public DateTime lastRun = DateTime.MinValue;
        /// <summary>
        /// The ServiceCodes name of the last run's result, empty before the first run.
        /// </summary>
        public string status = string.Empty;

        public static string GetXElementFromClass(Scheduler s)
        {
            XElement root = new XElement(scheduleElt,
                new XAttribute("name", s.scheduleName ?? string.Empty),
                new XAttribute("id", s.scheduleId ?? string.Empty),
                new XAttribute("type", s.scheduleType.ToString()),
                new XAttribute("monthlyType", s.monthlyType.ToString()),
                new XAttribute("once", ToText(s.once)),
                new XAttribute("startingDate", ToText(s.startingDate)),
                new XAttribute("dayOfWeek", s.dayofWeek.ToString()),
                new XAttribute("everyNdays", s.scheduleForEveryNdays),
                new XAttribute("everyNweeks", s.scheduleForEveryNweeks),
                new XAttribute("dateOfMonth", s.scheduleForEveryDateOfMonth),
                new XAttribute("nthWeekOfMonth", s.scheduleForEveryNthWeekOfMonth),
                new XAttribute("nextRun", ToText(s.nextRun)),
                new XAttribute("lastRun", ToText(s.lastRun)),
                new XAttribute("status", s.status ?? string.Empty));
            foreach (string t in s.startingTime)
                root.Add(new XElement(timeElt, t));
            foreach (Months m in s.months)
                root.Add(new XElement(monthElt, m.ToString()));
            foreach (DayOfWeek d in s.days)
                root.Add(new XElement(dayElt, d.ToString()));
            if (s.taskElement != null)
                root.Add(new XElement(taskElt, s.taskElement));
            return root.ToString();
        }

        /// <summary>
        /// Returns null for a null or empty string; XML that is not a schedule throws.
        /// </summary>
        public static Scheduler GetClassFromXmlString(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return null;
            XElement root = XElement.Parse(xml);
            Scheduler s = new Scheduler();
            s.scheduleName = (string)root.Attribute("name");
            s.scheduleId = (string)root.Attribute("id");
            s.scheduleType = (ScheduleType)Enum.Parse(typeof(ScheduleType), (string)root.Attribute("type"));
            s.monthlyType = (MonthlyType)Enum.Parse(typeof(MonthlyType), (string)root.Attribute("monthlyType"));
            s.once = FromText((string)root.Attribute("once"));
            s.startingDate = FromText((string)root.Attribute("startingDate"));
            s.dayofWeek = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), (string)root.Attribute("dayOfWeek"));
            s.scheduleForEveryNdays = (int)root.Attribute("everyNdays");
            s.scheduleForEveryNweeks = (int)root.Attribute("everyNweeks");
            s.scheduleForEveryDateOfMonth = (int)root.Attribute("dateOfMonth");
            s.scheduleForEveryNthWeekOfMonth = (int)root.Attribute("nthWeekOfMonth");
            s.nextRun = FromText((string)root.Attribute("nextRun"));
            s.lastRun = FromText((string)root.Attribute("lastRun"));
            s.status = (string)root.Attribute("status");
            s.startingTime = root.Elements(timeElt).Select(e => e.Value).ToList();
            s.months = root.Elements(monthElt).Select(e => (Months)Enum.Parse(typeof(Months), e.Value)).ToList();
            s.days = root.Elements(dayElt).Select(e => (DayOfWeek)Enum.Parse(typeof(DayOfWeek), e.Value)).ToList();
            XElement task = root.Element(taskElt);
            s.taskElement = (task == null) ? null : task.Elements().FirstOrDefault();
            return s;
        }

        private static string ToText(DateTime d)
        {
            return d.ToString("o", CultureInfo.InvariantCulture);
        }

        private static DateTime FromText(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
    }
}
