/*
 * The vendor's schedule enums, written for this project from their callers: how often a Scheduler
 * runs, how a monthly schedule picks its day, and the months it runs in (parsed by name from the
 * month check boxes).
 */
namespace ElreVan.Reports
{
    public enum ScheduleType
    {
        Once,
        Daily,
        Weekly,
        Monthly
    }

    public enum MonthlyType
    {
        /// <summary>
        /// A fixed date of the month (scheduleForEveryDateOfMonth).
        /// </summary>
        Date,
        /// <summary>
        /// The nth weekday of the month (scheduleForEveryNthWeekOfMonth and dayofWeek).
        /// </summary>
        Day,
        /// <summary>
        /// The name the schedule list reads for Date.
        /// </summary>
        DateofMonth = Date
    }

    public enum Months
    {
        January = 1,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December
    }
}
