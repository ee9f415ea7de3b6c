/*
 * Shows the stored report schedules in a Telerik grid and lets an administrator delete one, run
 * one now or go to the page for adding one. Initialize asks the session's IUserManagement object
 * for every schedule as an XML string, parses each into a Scheduler, flattens them into a
 * DataTable of display strings and keeps that table in session. Rebind then raises NeedDataSource,
 * which binds the grid to that session copy. Delete and run both call the management object with
 * the same session-held site DN, service DN, connection URI and report password, then call
 * Initialize so the grid shows fresh status and run times. Page_Load never calls Initialize, so
 * the grid is filled only when it is called from outside this control.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Telerik.Web.UI;

using UserPasswordSelfServiceInterface;

using UserPasswordSelfServiceCommon;
using UserAccountManager.Admin.Schedules;
using ElreVan.Reports;
using ElreVan.ElreVanSystem.Security;
using ElreVan.Utilities;



namespace UserAccountManager.Admin.Schedules
{
    public partial class SheduleReports : System.Web.UI.UserControl
    {
        #region Page Load
        /// <summary>
        /// Page Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A request with no referrer or no session object goes to Redirect, whose
            // Response.Redirect ends the response before the license check and the filter setup
            // run.
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());
            //Checcking Session Object

            if (null == Request.UrlReferrer || (this.Session[UMResource.U_PWD_SESSION_OBJECT_NAME] == null))
                Redirect();

            // Ensure it is licensed
            ValidateLicense();
            // For First Request process
            if (!this.Page.IsPostBack)
            {
                // The filter menu is trimmed and localized only on the first, non-postback
                // request.
                HideFilterMenus();
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }
        #endregion

        
            /// <summary>
            /// ItemCreated Event for gridview
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
        protected void gridAllSchedules_ItemCreated(object sender, GridItemEventArgs e)
        {
            // Only the grid's filter row gets the tooltip; other item types pass through
            // unchanged.
            if (e.Item is GridFilteringItem)
            {
                GridFilteringItem item = (GridFilteringItem)e.Item;
                item.ToolTip = UMResource.U_PWD_FILTER_REFRESH_CLEAR_TOOLTIP;
            }
        }

        
        /// <summary>
        /// Hiding Filter Menus
        /// </summary>
        private void HideFilterMenus()
        {
            // Walks from the last item down because RemoveAt shifts later items left, and a
            // forward loop would skip the item after each removal. Six named filter options are
            // kept and every other option is removed.
            for (int i = gridAllSchedules.FilterMenu.Items.Count - 1; i >= 0; i--)
            {
                RadMenuItem menu = gridAllSchedules.FilterMenu.Items[i];

                if (menu.Text.Equals(UMResource.U_PWD_FILTER_CONTAINS) || menu.Text.Equals(UMResource.U_PWD_FILTER_DOES_NOT_CONTAINS) ||
                    menu.Text.Equals(UMResource.U_PWD_FILTER_EMPTY) || menu.Text.Equals(UMResource.U_PWD_FILTER_NO_FILTER_SET) ||
                    menu.Text.Equals(UMResource.U_PWD_FILTER_NOT_EMPTY) || menu.Text.Equals(UMResource.U_PWD_FILTER_NOT_NULL))
                {
                    try
                    {
                        // The kept item's text doubles as its local resource key; if the lookup or
                        // ToString throws, the empty catch leaves the original text in place.
                        menu.Text = this.GetLocalResourceObject(menu.Text).ToString(); // Set the localized resource value
                    }
                    catch { }
                }
                else
                {
                    gridAllSchedules.FilterMenu.Items.RemoveAt(i);
                }
            }
        }
        #region Initialize
        /// <summary>
        /// Loads all Schedules and rebinds the grid
        /// </summary>
        public void Initialize()
        {
            // The management object and the report password both come from session; the
            // SecureString is turned back into a plain string because the management calls take
            // the password as a string.
            IUserManagement managmentObj = (IUserManagement)Session[UMResource.U_PWD_MGM_OBJECT_NAME];
            SecureString protectedData = (SecureString)Session[UMResource.U_PWD_REPORT_CALL_PASSWORD];
            String unProtectedData = SecureStringUtil.GetPasswordStringFromSecureString(protectedData);
            // Argument order here is site DN, password, service DN, connection URI; RemoveSchedule
            // and RunSchedule take the password last instead, so check positions when editing any
            // of these calls.
            List<String> allSchedules = managmentObj.LoadAllSchedules(Session[UMResource.U_PWD_SITEDN_FORMCONFIGAPP].ToString(), unProtectedData,
                Session[UMResource.U_PWD_SERVICEDN_FORMCONFIGAPP].ToString(), Session[UMResource.U_PWD_CONNECTIONURI].ToString());
            if (Constants.isDebugEnabled)
                Tracer.Log(allSchedules.Count.ToString());

            // Each XML string becomes one Scheduler, and a parse error from GetClassFromXmlString
            // propagates out of Initialize. The table must be in session before Rebind, because
            // NeedDataSource reads it from there.
            List<Scheduler> allSchedulerObjs = GetSchedulesFromXElement(allSchedules);
            Session[UMResource.U_PWD_SCHEDULER_DATATABLE] = GetDataTableFromSchedules(allSchedulerObjs);
            this.gridAllSchedules.Rebind();
        }
        #endregion
        /// <summary>
        /// Validating License Informqation
        /// </summary>
        private void ValidateLicense()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // The as cast yields null when the hosting page is not a Schedule, and reading
            // AllowToSchedule then throws, so this control has to sit on a Schedule page. The add
            // button follows that page's AllowToSchedule flag.
            btnAddSchedule.Enabled = (this.Page as Schedule).AllowToSchedule;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// GetSchedulesFromXElement - Converts List of Strings to Schedule class objects
        /// </summary>
        /// <param name="allSchedules"></param>
        /// <returns>List of Schedules</returns>
        private List<Scheduler> GetSchedulesFromXElement(List<string> allSchedules)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(allSchedules.Count);
            List<Scheduler> allStoredSchedules = new List<Scheduler>();
            // An empty list gives an empty result, so the table and grid end up with no rows.
            if (0 < allSchedules.Count)
            {
                foreach (string schedule in allSchedules)
                {
                    allStoredSchedules.Add(Scheduler.GetClassFromXmlString(schedule));
                }
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(allStoredSchedules.Count);
            return allStoredSchedules;
        }

        /// <summary>
        /// Redirect to Login
        /// </summary>
        private void Redirect()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // Clears every session value, including the management object, the report password and
            // the cached schedule table, before the browser is sent to the login page.
            Session.Clear();
            Session[UMResource.U_PWD_SESSION_OBJECT_NAME] = UMResource.U_PWD_LOGIN_URI;
            if (Constants.isDebugEnabled)
                Tracer.Log(UMResource.M_HTTP_CONTEXT_ITEMS_CLEAR);
            if (Constants.isDebugEnabled)
                Tracer.Log(UMResource.M_SESSION_CLEAR);
            Response.Redirect(UMResource.U_PWD_LOGIN_URI);
        }

        /// <summary>
        /// GetDataTableFromSchedules - Converts List of Schedule class objects to Data Table values
        /// </summary>
        /// <param name="allStoredSchedules"></param>
        /// <returns>DataTable</returns>
        private DataTable GetDataTableFromSchedules(List<Scheduler> allStoredSchedules)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            DataTable returning = new DataTable();

            // Rows are added as positional arrays, so the nine values appended below must follow
            // these nine columns in the same order; a new column needs its value added at the
            // matching position.
            returning.Columns.Add(UMResource.U_PWD_SCHEDULENAME);
            returning.Columns.Add(UMResource.U_PWD_JOBNAME);
            returning.Columns.Add(UMResource.U_PWD_DESCRIPTIONNAME);
            returning.Columns.Add(UMResource.U_PWD_TIMENAME);
            returning.Columns.Add(UMResource.U_PWD_SCHEDULEDMAILIDS);
            returning.Columns.Add(UMResource.U_PWD_NEXTRUN);
            returning.Columns.Add(UMResource.U_PWD_LASTRUN);
            returning.Columns.Add(UMResource.U_PWD_STATUS);
            returning.Columns.Add(UMResource.U_PWD_SCHEDULE_ID);

            foreach (Scheduler sche in allStoredSchedules)
            {

                List<String> dataToAdd = new List<String>();
                dataToAdd.Add(sche.scheduleName);
                // Job scope, description and recipients live in the schedule's task element, which
                // is parsed into a SchedulerTask for each row.
                SchedulerTask task = SchedulerTask.GetClassFromXElement(sche.taskElement);
                dataToAdd.Add(task.scope);
                dataToAdd.Add(task.description);
                dataToAdd.Add(GetTime(sche));
                dataToAdd.Add(GetMailIds(task.mailIds));
                // A next run already in the past shows the localized U_PWD_NEXT_RUN text instead
                // of a date. For example, a nextRun of yesterday shows that text, while one due
                // tomorrow shows tomorrow's date string.
                if (sche.nextRun < DateTime.Now)
                    dataToAdd.Add(GetLocalResourceObject("U_PWD_NEXT_RUN").ToString());
                else
                    dataToAdd.Add(sche.nextRun.ToString());

                // DateTime.MinValue marks a schedule with no last run; it also shows the
                // U_PWD_NEXT_RUN text rather than the minimum date.
                if (sche.lastRun == DateTime.MinValue)
                    dataToAdd.Add(GetLocalResourceObject("U_PWD_NEXT_RUN").ToString());
                else
                    dataToAdd.Add(sche.lastRun.ToString());

                string status = sche.status;
                // A null or empty status is added unchanged. Otherwise it must be a ServiceCodes
                // name, matched ignoring case, or Enum.Parse throws. SCHEDULE_RUN_SUCCESS gets the
                // success span prefix and any other code gets the error prefix, each followed by
                // that code's text from the global resource file.
                if (!string.IsNullOrEmpty(status))
                {
                    ServiceCodes res = ((ServiceCodes)Enum.Parse(typeof(ServiceCodes), status, true));
                    if (res == ServiceCodes.SCHEDULE_RUN_SUCCESS)
                        status = UMResource.Success_TD_Span + GetGlobalResourceObject(UMResource.RESOURCE_FILE_NAME, res.ToString()).ToString();
                    else
                        status = UMResource.Error_TD_Span + GetGlobalResourceObject(UMResource.RESOURCE_FILE_NAME, res.ToString()).ToString();

                }
                dataToAdd.Add(status);
                dataToAdd.Add(sche.scheduleId);
                returning.Rows.Add(dataToAdd.ToArray());
            }

            // The table is also stored in session here, so every call replaces the cached grid
            // data.
            Session[UMResource.U_PWD_SCHEDULER_DATATABLE] = returning;


            if (Constants.isDebugEnabled)
                Tracer.LogExit(returning.Rows.Count);

            return returning;
        }
        
        /// <summary>
        /// Gets time based on Schedule type
        /// </summary>
        /// <param name="sche"></param>
        /// <returns>Time</returns>
        private string GetTime(Scheduler sche)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            string performTime = string.Empty;
            // startingTime must hold at least two entries, hour then minute; the displayed time
            // joins them with SCHEDULE_MARK.
            List<string> startTimeSplitted = sche.startingTime;
            string startTime = startTimeSplitted[0] + UMResource.SCHEDULE_MARK + startTimeSplitted[1];

            // A schedule type outside these four cases returns the empty string.
            switch (sche.scheduleType)
            {
                case ScheduleType.Daily:
                    performTime = string.Format(GetLocalResourceObject("U_PWD_Daily").ToString(), startTime, sche.startingDate.ToString());
                    break;
                case ScheduleType.Once:
                    // For a one-time run, the hour and minute are added to the once date. For
                    // example, a once value at midnight with entries "14" and "30" shows 14:30 on
                    // that day. Both entries must be numeric or int.Parse throws.
                    performTime = string.Format(GetLocalResourceObject("U_PWD_Once").ToString(),
                        sche.once.AddHours(int.Parse(startTimeSplitted[0])).AddMinutes(int.Parse(startTimeSplitted[1])).ToString(), sche.startingDate.ToString());
                    break;
                case ScheduleType.Weekly:
                    // The time, joined day names, week interval and start date become format
                    // arguments 0 to 3, so the weekly resource text must use those placeholders.
                    performTime = string.Format(GetLocalResourceObject("U_PWD_Weekly").ToString(), startTime, WeekDays(sche.days),
                        sche.scheduleForEveryNweeks.ToString(), sche.startingDate.ToString());
                    break;
                case ScheduleType.Monthly:
                    // Monthly picks one of two texts: a fixed date of the month, or an nth weekday
                    // built by GetWeekAndDay.
                    if (sche.monthlyType == MonthlyType.DateofMonth)
                        performTime = string.Format(GetLocalResourceObject("U_PWD_MonthlyDate").ToString(), startTime,
                            sche.scheduleForEveryDateOfMonth.ToString(), GetMonths(sche.months), sche.startingDate.ToString());
                    else
                        performTime = string.Format(GetLocalResourceObject("U_PWD_MonthlyWeek").ToString(), startTime,
                            GetWeekAndDay(sche.scheduleForEveryNthWeekOfMonth, sche.dayofWeek),
                            GetMonths(sche.months), sche.startingDate.ToString());
                    break;
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(performTime);
            return performTime;
        }

        /// <summary>
        /// Get Week And Day of the Month
        /// </summary>
        /// <param name="week"></param>
        /// <param name="day"></param>
        /// <returns>Week and Day then of the Month </returns>
        private string GetWeekAndDay(int week, DayOfWeek day)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(week, day);
            string result = string.Empty;
            // Weeks 1 to 4 map to first through fourth and -1 maps to last; any other value
            // returns an empty string. For example, week -1 with Friday gives the localized last
            // text, U_PWD_SPACE, then the localized Friday name.
            switch (week)
            {
                case 1:
                    result = GetLocalResourceObject(UMResource.U_PWD_FIRST).ToString() + UMResource.U_PWD_SPACE + GetLocalResourceObject(day.ToString()).ToString();
                    break;
                case 2:
                    result = GetLocalResourceObject(UMResource.U_PWD_SECOND).ToString() + UMResource.U_PWD_SPACE + GetLocalResourceObject(day.ToString()).ToString();
                    break;
                case 3:
                    result = GetLocalResourceObject(UMResource.U_PWD_THIRD).ToString() + UMResource.U_PWD_SPACE + GetLocalResourceObject(day.ToString()).ToString();
                    break;
                case 4:
                    result = GetLocalResourceObject(UMResource.U_PWD_FOURTH).ToString() + UMResource.U_PWD_SPACE + GetLocalResourceObject(day.ToString()).ToString();
                    break;
                case -1:
                    result = GetLocalResourceObject(UMResource.U_PWD_LAST).ToString() + UMResource.U_PWD_SPACE + GetLocalResourceObject(day.ToString()).ToString();
                    break;

            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(result);
            return result;

        }

        /// <summary>
        /// Gets Week days names separated with # symbol
        /// </summary>
        /// <param name="days"></param>
        /// <returns>Week days names separated with # symbol</returns>
        private string WeekDays(List<DayOfWeek> days)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(days.Count);
            String allDays = string.Empty;
            // The first name starts the string and later names are appended after SCHEDULE_MARK,
            // so an empty list yields an empty string.
            foreach (DayOfWeek day in days)
            {
                if (string.IsNullOrEmpty(allDays))
                {
                    allDays = GetLocalResourceObject(day.ToString()).ToString();
                }
                else
                {
                    allDays += UMResource.SCHEDULE_MARK + GetLocalResourceObject(day.ToString()).ToString();
                }
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(allDays);
            return allDays;
        }


        /// <summary>
        /// Gets Months names separated with # symbol
        /// </summary>
        /// <param name="months"></param>
        /// <returns>Months names separated with # symbol</returns>
        private string GetMonths(List<Months> months)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(months.Count);
            String allMonths = string.Empty;
            // Exactly twelve entries show the single every-month text; fewer entries are joined
            // like WeekDays.
            if (12 == months.Count)
            {
                allMonths = GetLocalResourceObject(UMResource.U_PWD_EVERYMONTH).ToString();
            }
            else
            {
                foreach (Months month in months)
                {
                    if (string.IsNullOrEmpty(allMonths))
                    {
                        allMonths = GetLocalResourceObject(month.ToString()).ToString();
                    }
                    else
                    {
                        allMonths += UMResource.SCHEDULE_MARK + GetLocalResourceObject(month.ToString()).ToString();
                    }
                }
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(allMonths);
            return allMonths;
        }

        /// <summary>
        /// Gets MailIds Of Schedule separated with # symbol
        /// </summary>
        /// <param name="mailIds"></param>
        /// <returns>MailIds Of Schedule separated with # symbol</returns>
        private string GetMailIds(List<string> mailIds)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(mailIds.Count);
            string allMails = string.Empty;
            // Addresses are joined with SCHEDULE_MARK and are not localized; two addresses give
            // the first, the mark, then the second.
            foreach (string mailId in mailIds)
            {
                if (string.IsNullOrEmpty(allMails))
                    allMails = mailId.ToString();
                else
                    allMails = allMails + UMResource.SCHEDULE_MARK + mailId.ToString();
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return allMails;
        }
        protected void btnAddSchedule_Click(object sender, EventArgs e)
        {
            // Schedules are added on another page, so this only redirects there.
            Response.Redirect(UMResource.U_PWD_OVERVIEW_URI);
        }
        /// <summary>
        /// Delete Item
        /// </summary>
        /// <param name="e"></param>
        private void DeleteItem(GridCommandEventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(gridAllSchedules.Items.Count);

            IUserManagement managmentObj = (IUserManagement)Session[UMResource.U_PWD_MGM_OBJECT_NAME];
            SecureString protectedData = (SecureString)Session[UMResource.U_PWD_REPORT_CALL_PASSWORD];
            String unProtectedData = SecureStringUtil.GetPasswordStringFromSecureString(protectedData);
            // Without the cached table no schedule is removed, but the grid is still reloaded
            // below.
            if (Session[UMResource.U_PWD_SCHEDULER_DATATABLE] != null)
            {
                // The grid item's data key, the schedule id column, gives the id to remove.
                string scheduleId = ((GridDataItem)e.Item).GetDataKeyValue(UMResource.U_PWD_SCHEDULE_ID).ToString();
                managmentObj.RemoveSchedule(scheduleId, Session[UMResource.U_PWD_SITEDN_FORMCONFIGAPP].ToString(),
                    Session[UMResource.U_PWD_SERVICEDN_FORMCONFIGAPP].ToString(), Session[UMResource.U_PWD_CONNECTIONURI].ToString(), unProtectedData);
                if (Constants.isDebugEnabled)
                    Tracer.Log(UMResource.U_PWD_DELETE);
            }
            // Reloading fetches the list again from the management object instead of dropping the
            // row locally.
            Initialize();
            if (Constants.isDebugEnabled)
                Tracer.LogExit(gridAllSchedules.Items.Count);
        }

        protected void gridAllSchedules_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            // Reads only the table that Initialize stored and never queries the management object
            // itself.
            gridAllSchedules.DataSource = (DataTable)Session[UMResource.U_PWD_SCHEDULER_DATATABLE];
        }

        protected void imgBtnRunSchedule_Click(object sender, ImageClickEventArgs e)
        {
            SecureString protectedData = (SecureString)Session[UMResource.U_PWD_REPORT_CALL_PASSWORD];
            String unProtectedData = SecureStringUtil.GetPasswordStringFromSecureString(protectedData);
            ImageButton item = sender as ImageButton; 
            // The clicked button carries its schedule id in CommandArgument, so no table lookup is
            // needed here.
            string scheduleId = item.CommandArgument;
            IUserManagement managmentObj = (IUserManagement)Session[UMResource.U_PWD_MGM_OBJECT_NAME];
            ServiceCodes result;
            string responceMessage;
            // RunSchedule's return value picks the message: success shows the generated text
            // alone, and failure shows the result code's text followed by the response message.
            if (managmentObj.RunSchedule(scheduleId, Session[UMResource.U_PWD_SITEDN_FORMCONFIGAPP].ToString(),
                Session[UMResource.U_PWD_SERVICEDN_FORMCONFIGAPP].ToString(), Session[UMResource.U_PWD_CONNECTIONURI].ToString(), unProtectedData, out responceMessage, out result))
            {
                lblResult.Text = UMResource.U_PWD_SCHEDULEDGENERATED;
            }
            else
            {
                lblResult.Text = Convert.ToString(GetGlobalResourceObject(UMResource.RESOURCE_FILE_NAME, result.ToString())) + responceMessage;
            }
            // Reloads so the grid shows the new last run, next run and status.
            Initialize();
        }
 
        protected void gridAllSchedules_ItemCommand(object sender, GridCommandEventArgs e)
        {
            // Only the delete command is handled, compared ignoring case; other grid commands do
            // nothing here.
            if (e.CommandName.Equals(UMResource.DELETE, StringComparison.InvariantCultureIgnoreCase))
                DeleteItem(e);
        }

    }
}
