/*
 * Moves a report schedule between form controls and a Scheduler object. The schedule type dropdown
 * picks one of four MultiView views by index. GetScheduler reads only the controls of the chosen
 * type into a new Scheduler with a fresh ID. PopulateScheduler does the reverse for editing,
 * selecting the dropdown item and the view itself, and assumes the dropdown lists Monthly, Weekly,
 * Daily and Once in that order, matching the views. RefreshAll and SetDefaultTime reset the inputs
 * before a new schedule is entered.
 */
using System;
using System.Web.UI.WebControls;
using ElreVan.Reports;
using System.Collections.Generic;

namespace UserAccountManager.Admin.Schedules
{
    public partial class ScheduleUserControl : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
        public void SetDefaultTime()
        {
            // Hours come from one hour ahead and minutes from now, so at 23:40 the fields read 0
            // and 40. AddHours rolls past midnight and only the hour part is kept.
            tbHours.Text = DateTime.Now.AddHours(1).TimeOfDay.Hours.ToString();
            tbMinutes.Text = DateTime.Now.TimeOfDay.Minutes.ToString();
        }
        protected void ddlScheduleTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Works only while the dropdown items and the MultiView views are in the same order.
            mvSchedules.ActiveViewIndex = ddlScheduleTypes.SelectedIndex;
        }

        private List<Months> GetMonths()
        {
            List<Months> months = new List<Months>();
            ParseMonths(cbJanToApr, months);
            ParseMonths(cbMayToAug, months);
            ParseMonths(cbSepToDec, months);
            return months;
        }
        private List<DayOfWeek> GetSelectedDays()
        {
            // Days are added in a fixed order starting with Friday, not in calendar order. The
            // list is empty when nothing is checked.
            List<DayOfWeek> days = new List<DayOfWeek>();
            if (cbFriday.Checked)
                days.Add(DayOfWeek.Friday);
            if (cbMonday.Checked)
                days.Add(DayOfWeek.Monday);
            if (cbSaturday.Checked)
                days.Add(DayOfWeek.Saturday);
            if (cbSunday.Checked)
                days.Add(DayOfWeek.Sunday);
            if (cbThursday.Checked)
                days.Add(DayOfWeek.Thursday);
            if (cbTuesday.Checked)
                days.Add(DayOfWeek.Tuesday);
            if (cbWednesday.Checked)
                days.Add(DayOfWeek.Wednesday);
            return days;
        }

        private void ParseMonths(CheckBoxList cbl, List<Months> months)
        {
            // Each item value must be a Months name or number and is matched case-sensitively
            // here; an unparsable value throws ArgumentException.
            foreach (ListItem li in cbl.Items)
                if (li.Selected)
                    months.Add((Months)System.Enum.Parse(typeof(Months), li.Value));
        }
        public Scheduler GetScheduler()
        {
            Scheduler s = new Scheduler();
            // The dropdown value must be a ScheduleType name. Only the fields of that type are
            // filled; the rest keep the Scheduler's defaults.
            s.scheduleType = (ScheduleType)Enum.Parse(typeof(ScheduleType), ddlScheduleTypes.SelectedValue);
            // Time is stored as two strings, hours then minutes, exactly as typed;
            // PopulateScheduler reads them back by position.
            List<string> time = new List<string>();
            time.Add(tbHours.Text);
            time.Add(tbMinutes.Text);
            s.startingTime = time;
            switch (s.scheduleType)
            {
                case ScheduleType.Daily:
                    // int.Parse throws FormatException on an empty or non-numeric box, so the
                    // daily, monthly date and weekly fields need a value when their type is
                    // chosen.
                    s.scheduleForEveryNdays = int.Parse(tbDaysDaily.Text);
                    break;
                case ScheduleType.Monthly:
                    s.months = GetMonths();
                    s.monthlyType = (rbMonthlyDateType.Checked ? MonthlyType.Date : MonthlyType.Day);
                    if (s.monthlyType == MonthlyType.Date)
                        s.scheduleForEveryDateOfMonth = int.Parse(tbDayOfMonth.Text);
                    else
                    {
                        s.dayofWeek = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), ddlDays.SelectedValue);
                        s.scheduleForEveryNthWeekOfMonth = int.Parse(ddlWeeks.SelectedValue);
                    }
                    break;
                case ScheduleType.Once:
                    // With no date picked, the schedule gets DateTime.MinValue instead of failing.
                    s.once = (rdpRunOnce.SelectedDate.HasValue ? rdpRunOnce.SelectedDate.Value : DateTime.MinValue);
                    break;
                case ScheduleType.Weekly:
                    s.scheduleForEveryNweeks = int.Parse(tbWeek.Text);
                    s.days = GetSelectedDays();
                    break;
            }
            // A new ID is made on every call, so a schedule read back after PopulateScheduler gets
            // a different ID from the one it was loaded from.
            s.scheduleId = Guid.NewGuid().ToString();
            return s;
        }
        public void PopulateScheduler(Scheduler scheduler)
        {
            // startingTime must hold at least two items, hours then minutes, as GetScheduler
            // stores it.
            List<string> time = scheduler.startingTime;
            tbHours.Text = time[0];
            tbMinutes.Text = time[1];
            switch (scheduler.scheduleType)
            {
                case ScheduleType.Monthly:
                    // Selecting by index, not by value, ties these cases to the dropdown order
                    // Monthly, Weekly, Daily, Once.
                    ddlScheduleTypes.SelectedIndex = 0;
                    SetMonth(scheduler.months);
                    // Both radio buttons are cleared first so that only the one matching the
                    // stored monthly type ends up checked.
                    this.rbMonthlyDateType.Checked = false;
                    this.rbMonthlyDayType.Checked = false;
                    if (scheduler.monthlyType == MonthlyType.Date)
                    {
                        this.rbMonthlyDateType.Checked = true;
                        tbDayOfMonth.Text = scheduler.scheduleForEveryDateOfMonth.ToString();
                    }
                    else
                    {
                        rbMonthlyDayType.Checked = true;
                        // A value of -1 selects the fourth week item; any other value n selects
                        // index n-1, so week 2 selects index 1.
                        if (scheduler.scheduleForEveryNthWeekOfMonth == -1)
                            this.ddlWeeks.SelectedIndex = 3;
                        else
                            ddlWeeks.SelectedIndex = scheduler.scheduleForEveryNthWeekOfMonth - 1;
                        // The day dropdown index is the DayOfWeek number, so its items must run
                        // from Sunday (0) to Saturday (6).
                        ddlDays.SelectedIndex = (int)scheduler.dayofWeek;
                    }
                    break;
                case ScheduleType.Weekly:
                    ddlScheduleTypes.SelectedIndex = 1;
                    tbWeek.Text = scheduler.scheduleForEveryNweeks.ToString();
                    SetDays(scheduler.days);
                    break;
                case ScheduleType.Daily:
                    ddlScheduleTypes.SelectedIndex = 2;
                    tbDaysDaily.Text = scheduler.scheduleForEveryNdays.ToString();
                    break;
                case ScheduleType.Once:
                    ddlScheduleTypes.SelectedIndex = 3;
                    rdpRunOnce.SelectedDate = scheduler.once;
                    break;
            }
            // Setting SelectedIndex in code raises no change event, so the view is switched here
            // explicitly.
            mvSchedules.ActiveViewIndex = ddlScheduleTypes.SelectedIndex;
        }

        private void SetDays(List<DayOfWeek> days)
        {
            // All boxes are cleared first so that days from an earlier schedule do not stay
            // checked; duplicate days in the list are harmless.
            this.cbFriday.Checked = false;
            this.cbMonday.Checked = false;
            this.cbSaturday.Checked = false;
            this.cbSunday.Checked = false;
            this.cbThursday.Checked = false;
            this.cbTuesday.Checked = false;
            this.cbWednesday.Checked = false;
            foreach (DayOfWeek d in days)
            {
                if (d == DayOfWeek.Friday)
                    this.cbFriday.Checked = true;
                if (d == DayOfWeek.Monday)
                    this.cbMonday.Checked = true;
                if (d == DayOfWeek.Saturday)
                    this.cbSaturday.Checked = true;
                if (d == DayOfWeek.Sunday)
                    this.cbSunday.Checked = true;
                if (d == DayOfWeek.Thursday)
                    this.cbThursday.Checked = true;
                if (d == DayOfWeek.Tuesday)
                    this.cbTuesday.Checked = true;
                if (d == DayOfWeek.Wednesday)
                    this.cbWednesday.Checked = true;
            }
        }

        private void SetMonth(List<Months> months)
        {
            // Each list is cleared and then re-checked from the stored months. Values are parsed
            // case-insensitively here, and a month missing from the list leaves its box unchecked.
            foreach (ListItem li in this.cbJanToApr.Items)
            {
                li.Selected = false;
                Months m = (Months)Enum.Parse(typeof(Months), li.Value, true);
                if (months.Contains(m))
                    li.Selected = true;
            }
            foreach (ListItem li in this.cbMayToAug.Items)
            {
                li.Selected = false;
                Months m = (Months)Enum.Parse(typeof(Months), li.Value, true);
                if (months.Contains(m))
                    li.Selected = true;
            }
            foreach (ListItem li in this.cbSepToDec.Items)
            {
                li.Selected = false;
                Months m = (Months)Enum.Parse(typeof(Months), li.Value, true);
                if (months.Contains(m))
                    li.Selected = true;
            }
        }
        /// <summary>
        /// Clears all selections
        /// </summary>
        public void RefreshAll()
        {
            // Leaves the schedule type, the active view, the monthly radio buttons, the week and
            // day dropdowns and the run-once date as they are.
            tbWeek.Text = "1";
            tbMinutes.Text = "0";
            tbHours.Text = "0";
            tbDaysDaily.Text = "1";
            this.tbDayOfMonth.Text = "1";
            // A SelectedIndex of -1 clears every selected item in the month lists.
            this.cbJanToApr.SelectedIndex = -1;
            this.cbMayToAug.SelectedIndex = -1;
            this.cbSepToDec.SelectedIndex = -1;
            this.cbFriday.Checked = false;
            this.cbMonday.Checked = false;
            this.cbSaturday.Checked = false;
            this.cbSunday.Checked = false;
            this.cbThursday.Checked = false;
            this.cbTuesday.Checked = false;
            this.cbWednesday.Checked = false;
        }
    }
}
