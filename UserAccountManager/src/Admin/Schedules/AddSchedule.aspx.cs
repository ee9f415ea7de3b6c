/*
 * Provides the user control for creating or editing a recurring report schedule as a four-tab
 * wizard: schedule details, report selection, timing and recipient mail addresses. The host calls
 * Initialize, which fills the report list for the chosen category and, when a schedule id is
 * given, reloads that schedule from the configuration service into the controls. While the user
 * works, the chosen reports live only as nodes of the rtvAddedReports tree, each holding a
 * "Name(arguments)" text and a "Type" or "Type:n" value. On finish, GetReports parses that text
 * back, GetTaskElement adds mails and file type, and SaveSchedule sends the XML with the session
 * credentials.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using System.Threading;
using System.Security;
using Telerik.Web;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Telerik.Web.UI;

namespace UserAccountManager.Admin.Schedules
{
    using Report = UserPasswordSelfServiceCommon.Report;

    public partial class AddSchedule : System.Web.UI.UserControl
    {
        #region Events

        /// <summary>
        /// Actions to be performed during Loading
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Tracing is written only when Constants.isDebugEnabled is set; every method here
            // brackets its work with the same entry and exit calls.
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace(Request.Url.ToString());
            }

            // A request with no referrer or no user management object in session is sent to the
            // login page; Response.Redirect(string) ends the response, so nothing below runs for
            // it.
            if (null == Request.UrlReferrer || null == Session[Constants.UCM])
            {
                Redirect();
            }

            // The license-based visibility of the report categories is applied on the first
            // request only, not on postbacks.
            if (!Page.IsPostBack)
            {
                ValidateLicense();
            }

            // ajax settings
            AddAjaxSettings();

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit(Request.Url.ToString());
            }
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Registers the page's RadAjaxManager as an AJAX initiator that refreshes the mail list
        /// and the added-reports tree; it requires the page to host a RadAjaxManager.
        /// </summary>
        private void AddAjaxSettings()
        {
            AjaxSetting ajaxSetting = new AjaxSetting();
            // The initiator is the page-level manager, so any AJAX request it raises redraws both
            // controls listed below.
            ajaxSetting.AjaxControlID = RadAjaxManager.GetCurrent(Page).ID;

            AjaxUpdatedControl updateControl = new AjaxUpdatedControl();
            updateControl.ControlID = lbMailAddresses.ID;
            ajaxSetting.UpdatedControls.Add(updateControl);

            AjaxUpdatedControl updateControl1 = new AjaxUpdatedControl();
            updateControl1.ControlID = rtvAddedReports.ID;
            ajaxSetting.UpdatedControls.Add(updateControl1);

            RadAjaxManagerProxy1.AjaxSettings.Add(ajaxSetting);
        }
        #endregion

        #region Interface

        /// <summary>
        /// Initialize webpage by properties
        /// </summary>
        /// <param name="guid">Guid</param>
        public void Initialize(string guid)
        {
            // Entry point for the host page; an empty or null guid means a new schedule, and any
            // other value is looked up and loaded.
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace(guid);
            }

            // Load Reports by category
            LoadAllReports();

            // clear session values
            Session[Constants.COLLECTED_SCHEDULES] = null;
            // Clearing SCHEDULE_ARGUMENTS makes the next UpdateScheduleReport add a new tree node
            // instead of overwriting the selected one.
            Session[Constants.SCHEDULE_ARGUMENTS] = null;

            // The default time is set before PopulateSchedule, so a loaded schedule's own time
            // replaces it.
            ucSchedule.SetDefaultTime();

            if(!String.IsNullOrEmpty(guid))
            {
                PopulateSchedule(guid);
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit(new object[] { });
            }
        }

        /// <summary>
        /// Shows or enables the help desk and self-service categories and the Finish button
        /// according to flags on the hosting page, which must be a Schedule page.
        /// </summary>
        private void ValidateLicense()
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            // Each lookup uses the enum member name as the combo item value, so the markup values
            // must match those names.
            RadComboBoxItem helpDeskItem = ddlReportCategories.FindItemByValue(UserPasswordSelfServiceCommon.ReportType.HelpDeskReports.ToString());
            RadComboBoxItem selfServiceItem = ddlReportCategories.FindItemByValue(UserPasswordSelfServiceCommon.ReportType.SelfServiceReports.ToString());
            RadComboBoxItem generalReportsItem = ddlReportCategories.FindItemByValue(UserPasswordSelfServiceCommon.ReportType.GeneralReports.ToString());

            Schedule pg = this.Page as Schedule;

            helpDeskItem.Visible = pg.ShowHelpDeskReports;
            selfServiceItem.Visible = pg.ShowSelfServiceReports;

            helpDeskItem.Enabled = pg.EnableHelpDeskReports;
            selfServiceItem.Enabled = pg.EnableSelfServiceReports;
            
            // When the host does not allow scheduling, Finish stays disabled and only the wizard
            // steps can be browsed.
            btnFinish.Enabled = pg.AllowToSchedule;

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }
        }

        /// <summary>
        /// Rebuilds the available-reports list for the category selected in ddlReportCategories.
        /// </summary>
        private void LoadAllReports()
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            lbAllReports.Items.Clear();

            // The selected value must be a ReportType member name; Enum.Parse throws otherwise.
            // Values other than the three category members leave the list empty after the Clear
            // above.
            ReportType reportType = (ReportType)Enum.Parse(typeof(ReportType), ddlReportCategories.SelectedValue);

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.Log(reportType.ToString());
            }

            switch (reportType)
            {
                case ReportType.GeneralReports:                    
                    LoadSelectedReports(ReportAttributes.GeneralReports);
                    break;

                case ReportType.SelfServiceReports:
                    LoadSelectedReports(ReportAttributes.SelfServiceReports);
                    break;

                case ReportType.HelpDeskReports:
                    LoadSelectedReports(ReportAttributes.HelpDeskReports);
                    break;
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }
        }

        /// <summary>
        /// Adds one list item per dictionary key: the text comes from this control's local
        /// resources under the key's name, and the value is the name itself, which later becomes
        /// the tree node value.
        /// </summary>
        private void LoadSelectedReports(Dictionary<ReportType, string> reports)
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            foreach (KeyValuePair<ReportType, string> report in reports)
            {
                lbAllReports.Items.Add(new RadListBoxItem(GetLocalResourceObject(report.Key.ToString()).ToString(), report.Key.ToString()));
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }
        }
        #endregion

        #region Reports Tab

        /// <summary>
        /// Switching category reloads the list and resets the edit state, so a later
        /// UpdateScheduleReport adds a node rather than editing the one selected.
        /// </summary>
        protected void ddlReportCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            // Load Reports by category            
            LoadAllReports();

            btnmove.Visible = true;
            Session[Constants.SCHEDULE_ARGUMENTS] = null;

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }
        }

        /// <summary>
        /// Copies the selected available report into the tree under the current category node,
        /// creating that category node when it is missing. Nothing happens when no report is
        /// selected.
        /// </summary>
        protected void btnmove_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            if (null != lbAllReports.SelectedItem)
            {
                if (Constants.isDebugEnabled)
                {
                    ElreVan.Utilities.Tracer.LogEntrace(lbAllReports.SelectedValue);
                }

                RadTreeNode nodeValue = new RadTreeNode();
                nodeValue.Text = lbAllReports.SelectedItem.Text;
                nodeValue.Value = lbAllReports.SelectedItem.Value;

                RadTreeNode parentNode = new RadTreeNode();
                // The out parameter is always replaced by CheckNodeExistOrNot with a fresh node
                // for the current category, so the node created above is discarded.
                int indexResult = CheckNodeExistOrNot(out parentNode);
                // -1 means the category has no node yet, so the new report becomes its first child
                // and the category node is appended at the top level.
                if (-1 == indexResult)
                {                    
                    parentNode.Nodes.Add(nodeValue);
                    rtvAddedReports.Nodes.Add(parentNode);
                    rtvAddedReports.ExpandAllNodes();
                }
                else
                {
                    // Within an existing category a report is added once; the check compares full
                    // node values, so "X" and "X:2" count as different.
                    bool isFound = false;
                    foreach (RadTreeNode rtn in rtvAddedReports.Nodes[indexResult].Nodes)
                    {
                        if (nodeValue.Value == rtn.Value)
                        {
                            isFound = true;
                            break;
                        }
                    }

                    // Clearing the list selection after adding prevents a repeated click from
                    // adding the same report again.
                    if (!isFound) { rtvAddedReports.Nodes[indexResult].Nodes.Add(nodeValue); }
                }

                // remove reference
                lbAllReports.SelectedIndex = -1;
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }
        }

        /// <summary>
        /// Performs the same add-to-tree steps as btnmove_Click for callers outside the control's
        /// own events.
        /// </summary>
        public void AddScheduleSelectReport()
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            if (null != lbAllReports.SelectedItem)
            {
                if (Constants.isDebugEnabled)
                {
                    ElreVan.Utilities.Tracer.LogEntrace(lbAllReports.SelectedValue);
                }

                RadTreeNode nodeValue = new RadTreeNode();
                nodeValue.Text = lbAllReports.SelectedItem.Text;
                nodeValue.Value = lbAllReports.SelectedItem.Value;

                RadTreeNode parentNode = new RadTreeNode();
                int indexResult = CheckNodeExistOrNot(out parentNode);
                if (-1 == indexResult)
                {
                    parentNode.Nodes.Add(nodeValue);
                    rtvAddedReports.Nodes.Add(parentNode);
                    rtvAddedReports.ExpandAllNodes();
                }
                else
                {
                    bool isFound = false;
                    foreach (RadTreeNode rtn in rtvAddedReports.Nodes[indexResult].Nodes)
                    {
                        if (nodeValue.Value == rtn.Value)
                        {
                            isFound = true;
                            break;
                        }
                    }

                    if (!isFound) { rtvAddedReports.Nodes[indexResult].Nodes.Add(nodeValue); }
                }

                // remove reference
                lbAllReports.SelectedIndex = -1;
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }
        }

        /// <summary>
        /// Removes the selected report node; category nodes are left in place because their values
        /// parse to one of the three category members.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            if (null != rtvAddedReports.SelectedNode)
            {
                // Report node values may carry a ":n" suffix from LoadTreeView, so only the part
                // before the first colon is parsed as the type.
                ReportType reportType = (ReportType)Enum.Parse(typeof(ReportType), rtvAddedReports.SelectedNode.Value.Split(':')[0]);
                if (Constants.isDebugEnabled)
                {
                    ElreVan.Utilities.Tracer.Log(reportType.ToString());
                }

                bool isCategory = false;
                switch(reportType)
                {
                    case ReportType.GeneralReports:
                    case ReportType.SelfServiceReports:
                    case ReportType.HelpDeskReports:
                        isCategory = true;
                        break;
                }

                if (!isCategory)
                {
                    // When the report is the last child, the whole category node is removed so no
                    // empty category remains, which keeps the tree count check in btnNext_Click
                    // accurate.
                    if (rtvAddedReports.SelectedNode.ParentNode.Nodes.Count == 1)
                    {
                        rtvAddedReports.Nodes.Remove(rtvAddedReports.SelectedNode.ParentNode);
                    }
                    else
                    {
                        rtvAddedReports.SelectedNode.ParentNode.Nodes.Remove(rtvAddedReports.SelectedNode);
                    }
                }
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }
        }

        /// <summary>
        /// Applies report arguments kept in session: SCHEDULE_ARGUMENTS present means the selected
        /// node is edited in place, absent means a new node is added from ARGUMENTS and RAWSTRING.
        /// </summary>
        public void UpdateScheduleReport()
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            IUserManagement ium = (IUserManagement)Session[Constants.UCM];

            // The edit branch requires a selected tree node; its text becomes the display string
            // and its value the RAWSTRING entry.
            if (null != Session[Constants.SCHEDULE_ARGUMENTS])
            {
                rtvAddedReports.SelectedNode.Text = Session[Constants.SCHEDULE_ARGUMENTS].ToString();
                rtvAddedReports.SelectedNode.Value = Session[Constants.RAWSTRING].ToString();
            }
            else
            {
                // Unlike btnmove_Click, the add branch does not check for an existing child with
                // the same value.
                RadTreeNode categoryNode = new RadTreeNode(Session[Constants.ARGUMENTS].ToString(), Session[Constants.RAWSTRING].ToString());

                RadTreeNode parentNode = new RadTreeNode();
                int indexResult = CheckNodeExistOrNot(out parentNode);
                if (-1 == indexResult)
                {
                    parentNode.Nodes.Add(categoryNode);
                    rtvAddedReports.Nodes.Add(parentNode);
                    rtvAddedReports.ExpandAllNodes();
                }
                else
                {
                    rtvAddedReports.Nodes[indexResult].Nodes.Add(categoryNode);
                }
            }

            // After either branch the list selection is cleared and the move button shown again.
            lbAllReports.SelectedIndex = -1;
            btnmove.Visible = true;

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }
        }

        /// <summary>
        /// Looks up the top-level tree node for the category selected in the combo box and returns
        /// its index, or -1 when there is none.
        /// </summary>
        private int CheckNodeExistOrNot(out RadTreeNode header)
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            // The header node is always built from the combo selection, so callers can add it
            // directly when the index is -1.
            header = new RadTreeNode();
            header.Value = ddlReportCategories.SelectedItem.Value;
            header.Text = ddlReportCategories.SelectedItem.Text;
            int indexResult = -1;

            // The loop does not stop at a match, so with duplicate category nodes the last
            // matching index is returned.
            for (int i = 0; i < rtvAddedReports.Nodes.Count; i++)
            {
                if (header.Value == rtvAddedReports.Nodes[i].Value)
                {
                    indexResult = i;
                }
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit(new object[] { indexResult.ToString(), header.Value });
            }

            return indexResult;
        }
        #endregion

        #region Schedule Tab

        /// <summary>
        /// Collects the timing, name and task from the controls, serializes them and saves them
        /// through the configuration service, then leaves the page.
        /// </summary>
        private void SaveSchedule()
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            // Get Scheduler            
            IUserManagement ium = (IUserManagement)Session[Constants.UCM];

            // The time control supplies the Scheduler with its timing fields; this method only
            // adds the name, task and id.
            ElreVan.Reports.Scheduler scheduler = ucSchedule.GetScheduler();            
            scheduler.scheduleName = tbScheduleName.Text;
            
            scheduler.taskElement = GetTaskElement();

            string scheduleId = Request.QueryString[Constants.SCHEDULE_ID];
            // A non-empty id other than NEW (compared without case) means an existing schedule is
            // being edited, so its id is kept; otherwise the Scheduler keeps the id it already
            // has.
            if (!String.IsNullOrEmpty(scheduleId) && !scheduleId.Equals(Constants.NEW, StringComparison.InvariantCultureIgnoreCase))
            {
                scheduler.scheduleId = scheduleId;
            }

            string path = ium.SchedulerPath();
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.Log(Constants.PATH, path);
            }

            // save file
            SecureString ss = (SecureString)Session[Constants.LWS];
            // The stored SecureString is turned into plain text only to pass it, with the LWSU and
            // LWSD session values, to the service calls.
            string password = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetPasswordStringFromSecureString(ss);

            string xml = ElreVan.Reports.Scheduler.GetXElementFromClass(scheduler);
            // SaveSchedulesXml takes the configuration service address from session together with
            // the serialized schedule.
            ium.SaveSchedulesXml(Session[Constants.CONFIG_SERVICE].ToString(),
                xml, Session[Constants.LWSU].ToString(), Session[Constants.LWSD].ToString(), password);

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit(Constants.SCHEDULE_SAVED);
            }

            // success
            Response.Redirect("Schedule.aspx?Status=Success");

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit(Constants.RETURN);
            }
        }

        /// <summary>
        /// To Get The Task Element
        /// </summary>
        private XElement GetTaskElement()
        {
            // Builds the task part of the schedule from the description, scope, file type, mail
            // list and the reports in the tree, then serializes it.
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            SchedulerTask schedulerTask = new SchedulerTask();
            schedulerTask.description = tbDescription.Text;

            // Scope is set only when BY_WHICH_USERS is in session; otherwise SchedulerTask keeps
            // its default.
            if (null != Session[Constants.BY_WHICH_USERS])
            {
                schedulerTask.scope = Session[Constants.BY_WHICH_USERS].ToString();
            }

            // The file type is parsed from the combo's visible text without regard to case, so
            // item texts must match ReportFileType names.
            schedulerTask.reportFileType = (UserPasswordSelfServiceCommon.ReportFileType)
                Enum.Parse(typeof(UserPasswordSelfServiceCommon.ReportFileType), ddlFileTypes.Text, true);

            // Mails
            foreach (RadListBoxItem item in lbMailAddresses.Items)
            {
                // Mail addresses are taken from item text, which AddMailAddress and LoadMails keep
                // equal to the address.
                schedulerTask.mailIds.Add(item.Text);
            }

            // Reports
            schedulerTask.reports = GetReports();

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }

            return schedulerTask.GetXElementFromClass();
        }

        /// <summary>
        /// To Get Reports
        /// </summary>
        private List<Report> GetReports()
        {
            // Turns every report node in the tree into a Report, reading type and category from
            // node values and name and arguments from the node text.
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            IUserManagement ium = (IUserManagement)Session[Constants.UCM];

            List<Report> reports = new List<Report>();

            foreach (RadTreeNode categoryNode in this.rtvAddedReports.Nodes)
            {
                if (Constants.isDebugEnabled)
                {
                    ElreVan.Utilities.Tracer.Log(Constants.REPORT_CATEGORY, categoryNode.Value);
                }

                foreach (RadTreeNode reportNode in categoryNode.Nodes)
                {
                    if (Constants.isDebugEnabled)
                    {
                        ElreVan.Utilities.Tracer.Log(Constants.REPORT_TYPE, reportNode.Value);
                    }

                    // Each Report
                    Report report = new Report();

                    report.reportType = (ReportType)Enum.Parse(typeof(ReportType), reportNode.Value.Split(':')[0]);
                    // The category is the parent node's value, which is a category enum name and
                    // is parsed again by LoadTreeView.
                    report.category = categoryNode.Value;

                    // Node text has the form "Name(arg1;arg2)"; for example "Status(a;b)" splits
                    // into "Status" and "a;b)".
                    string[] reportInfo = reportNode.Text.Split(new char[] { '(' });

                    // The last piece without its closing bracket is the argument list, here "a;b";
                    // text without "(" yields the whole text.
                    string listHeaders = reportInfo[reportInfo.Length - 1].Replace(")", "");

                    switch (report.reportType)
                    {
                        // Status and calendar-date reports take their name from the node text and
                        // their arguments as the ";"-separated pieces, so "a;b" becomes ["a",
                        // "b"].
                        case ReportType.GeneralReport_UserStatus:
                        case ReportType.GeneralReports_CalenderDateCondition:
                            report.reportName = reportInfo[0];
                            report.arguments = listHeaders.Split(new char[] { ';' }).ToList<string>();
                            break;

                        // Self-service reports take their name from the
                        // ReportAttributes.SelfServiceReports table; the node text is not used.
                        case ReportType.SelfService_UserRegistration:
                        case ReportType.SelfService_UserTransactions:
                            report.reportName =
                                ReportAttributes.SelfServiceReports[report.reportType];
                            break;

                        // Converting Date Format to General Time   
                        case ReportType.GeneralReport_UserPasswordReset:
                        case ReportType.GeneralReport_UserPasswordChange:
                        case ReportType.GeneralReport_UserPasswordHistory:
                        case ReportType.GeneralReport_RegisteredMethods:
                        case ReportType.GeneralReport_UserLockoutInfo:
                        case ReportType.GeneralReport_UserCalenderEvents:
                        case ReportType.GeneralReport_ADChanges:
                            report.reportName = reportInfo[0];
                            // Each date piece is read in the current thread's culture and stored
                            // through ConvertToGeneraicTime; GetNodeWithArguments parses it back
                            // with the invariant culture.
                            foreach (string d in listHeaders.Split(new char[] { ';' }).ToList<string>())
                            {
                                report.arguments.Add(ium.ConvertToGeneraicTime(d, Thread.CurrentThread.CurrentCulture));
                            }

                            break;
                        default:
                            // Any other type takes its name from the node text, the report's
                            // label in its category list.
                            report.reportName = reportNode.Text;
                            break;

                    }

                    reports.Add(report);
                }
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit(reports.Count);
            }

            return reports;
        }

        /// <summary>
        /// Removes the selected mail address; nothing happens when none is selected.
        /// </summary>
        protected void btnDeleteMail_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            if (null != lbMailAddresses.SelectedItem)
            {
                lbMailAddresses.Items.Remove(lbMailAddresses.SelectedItem);
                if (Constants.isDebugEnabled)
                {
                    // The trace runs after removal, so it records the selection as it is after the
                    // item is gone.
                    ElreVan.Utilities.Tracer.Log(Constants.SELECTED_VALUE, lbMailAddresses.SelectedValue);
                }
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }
        }

        /// <summary>
        /// Adds or replaces a recipient address; hidEdit holding EDIT (any case) switches to
        /// replace mode.
        /// </summary>
        public void AddMailAddress(string mailAddress)
        {
            // Replace mode overwrites the selected item's text and value and requires an item to
            // be selected.
            if (Constants.EDIT.Equals(hidEdit.Value, StringComparison.InvariantCultureIgnoreCase))
            {
                lbMailAddresses.SelectedItem.Text = mailAddress;
                lbMailAddresses.SelectedItem.Value = mailAddress;
            }
            else
            {
                // In add mode an address already present with the same text is not added a second
                // time.
                if (null == lbMailAddresses.FindItemByText(mailAddress))
                {
                    lbMailAddresses.Items.Add(new RadListBoxItem(mailAddress));
                }
            }
        }       
        #endregion       

        /// <summary>
        /// If session expired redirect to login page
        /// </summary>
        private void Redirect()
        {
            // Clears the session, keeping only the current path and query under RETURNURL, then
            // sends the user to the login control.
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            // Session.Clear runs first; storing RETURNURL afterwards leaves it as the only session
            // value.
            Session.Clear();

            Session[Constants.RETURNURL] = Request.Url.PathAndQuery;

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.Log(Constants.RETURNURL + Request.Url.PathAndQuery);
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.Log(Constants.REDIRECT + Constants.LOGIN_CONTROL);
            }

            // Response.Redirect(string) ends the response, so the caller's remaining code does not
            // run.
            Response.Redirect(Constants.LOGIN_CONTROL);
        }

        #region Schedule Tab

        /// <summary>
        /// Loads the schedule with the given id from the configuration service and fills every
        /// wizard tab from it; when the XML cannot be turned into a Scheduler, the controls keep
        /// their defaults.
        /// </summary>
        public void PopulateSchedule(string guid)
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace(guid);
            }

            SecureString ss = (SecureString)Session[Constants.LWS];
            string password = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetPasswordStringFromSecureString(ss);
            IUserManagement ium = (IUserManagement)Session[Constants.UCM];

            // The same configuration service address and LWSU, LWSD and password values used by
            // SaveSchedule are needed to read a schedule.
            string xml = ium.GetSelectedSchedule(guid, Session[Constants.CONFIG_SERVICE].ToString(),
                            Session[Constants.LWSU].ToString(), Session[Constants.LWSD].ToString(), password);

            ElreVan.Reports.Scheduler scheduler = ElreVan.Reports.Scheduler.GetClassFromXmlString(xml);

            if (null != scheduler)
            {
                if (Constants.isDebugEnabled)
                {
                    ElreVan.Utilities.Tracer.Log("Getting Scheduler:", scheduler.scheduleName);
                }

                // retrieve schedule time
                ucSchedule.PopulateScheduler(scheduler);
                tbScheduleName.Text = scheduler.scheduleName;

                // populate mail                
                SchedulerTask schedulerTask = SchedulerTask.GetClassFromXElement(scheduler.taskElement);
                tbDescription.Text = schedulerTask.description;

                // Mails are appended to the list, so Initialize expects it to start empty.
                this.LoadMails(schedulerTask.mailIds);

                // Populate Reports
                this.LoadTreeView(schedulerTask.reports);                

                // Index 0, 1 and 2 must match the order of PDF, XML and CSV in ddlFileTypes; other
                // file types leave the current selection.
                switch (schedulerTask.reportFileType)
                {
                    case ReportFileType.pdf:
                        ddlFileTypes.SelectedIndex = 0;
                        break;

                    case ReportFileType.XML:
                        ddlFileTypes.SelectedIndex = 1;
                        break;

                    case ReportFileType.csv:
                        ddlFileTypes.SelectedIndex = 2;
                        break;
                }
            }            

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }
        }

        /// <summary>
        /// Adds each stored address as a list item, skipping null and empty entries.
        /// </summary>
        private void LoadMails(List<string> mails)
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            foreach (string s in mails)
            {
                if (!String.IsNullOrEmpty(s))
                {
                    lbMailAddresses.Items.Add(new RadListBoxItem(s));
                }
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }
        }

        /// <summary>
        /// Rebuilds the tree from loaded reports, grouping them under one node per category and
        /// keeping report node values distinct within a category.
        /// </summary>
        private void LoadTreeView(List<Report> reports)
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            foreach (Report report in reports)
            {
                // The category string must be a ReportType member name; it supplies both the
                // category node text and value.
                ReportType reportType = (ReportType)Enum.Parse(typeof(ReportType), report.category);
                int isExist = -1;
                for (int i = 0; i < rtvAddedReports.Nodes.Count; i++)
                {
                    if (report.category == rtvAddedReports.Nodes[i].Value)
                    {
                        isExist = i;
                        break;
                    }
                }

                // The first report of a category creates the category node, and its own node value
                // has no ":n" suffix.
                if (-1 == isExist)
                {
                    // Category
                    RadTreeNode rtn_category = new RadTreeNode();
                    rtn_category.Text = ddlReportCategories.FindItemByValue(report.category).Text;
                    rtn_category.Value = reportType.ToString();

                    rtn_category.Nodes.Add(this.GetNodeWithArguments(report));
                    this.rtvAddedReports.Nodes.Add(rtn_category);
                    this.rtvAddedReports.ExpandAllNodes();
                }
                else
                {
                    // Later reports get a ":n" suffix counted from 1 over the existing children.
                    // For children [A] the count reaches 2, giving ":2"; for [A, B:2] it gives
                    // ":3"; for [A, B:3] it stops at B, giving ":2".
                    int reportIndex = 1;                    
                    foreach (RadTreeNode n in rtvAddedReports.Nodes[isExist].Nodes)
                    {
                        if (n.Value.Contains(":"))
                        {
                            // A child whose suffix differs from the running count stops the loop,
                            // so the first gap in the numbering is reused.
                            if (reportIndex != int.Parse(n.Value.Substring(n.Value.IndexOf(':') + 1)))
                            {
                                break;
                            }                            
                        }

                        reportIndex++;
                    }
             
                    RadTreeNode addNode = this.GetNodeWithArguments(report);
                    addNode.Value = addNode.Value + ":" + reportIndex.ToString();
                    rtvAddedReports.Nodes[isExist].Nodes.Add(addNode);
                }
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit();
            }
        }

        /// <summary>
        /// Builds the display node for a stored report, with text in the "Name(arguments)" form
        /// that GetReports parses back and value set to the type name.
        /// </summary>
        private RadTreeNode GetNodeWithArguments(Report report)
        {
            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace(report.reportType, report.reportName);
            }

            RadTreeNode rtn_rep = new RadTreeNode();
            string str = report.reportName + "(";

            switch (report.reportType)
            {
                // Status reports join several arguments with ";" and show a single argument as it
                // is: ["a", "b"] gives "Name(a;b)".
                case ReportType.GeneralReport_UserStatus:

                    rtn_rep.Value = report.reportType.ToString();

                    if (report.arguments.Count > 1)
                    {
                        str += String.Join(";", report.arguments.ToArray());
                    }
                    else
                    {
                        str += String.Join("", report.arguments.ToArray());
                    }

                    str += ")";
                    rtn_rep.Text = str;

                    break;

                case ReportType.GeneralReports_CalenderDateCondition:

                    rtn_rep.Value = report.reportType.ToString();

                    // Calendar-date condition arguments are appended in order with no separator,
                    // skipping empty ones.
                    foreach (string s in report.arguments)
                    {
                        if (!String.IsNullOrEmpty(s))
                        {
                            str += s;
                        }
                    }

                    str += ")";
                    rtn_rep.Text = str;

                    break;

                case ReportType.GeneralReport_UserPasswordReset:
                case ReportType.GeneralReport_UserPasswordChange:
                case ReportType.GeneralReport_UserPasswordHistory:
                case ReportType.GeneralReport_RegisteredMethods:
                case ReportType.GeneralReport_UserLockoutInfo:
                case ReportType.GeneralReport_UserCalenderEvents:
                case ReportType.GeneralReport_ADChanges:
                    rtn_rep.Value = report.reportType.ToString();

                    // Each stored date is parsed with the invariant culture and shown as a short
                    // date in the current culture, followed by ";".
                    foreach (string s in report.arguments)
                    {
                        if (!String.IsNullOrEmpty(s))
                        {
                            // convert string date back to readable date
                            str += DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture).ToShortDateString() + ";";
                        }
                    }

                    // The final ";" is removed so the text ends "...)" rather than ";)"; with no
                    // dates the text becomes "Name()".
                    if (str.EndsWith(";"))
                    {
                        str = str.Remove(str.LastIndexOf(';'));
                    }

                    str += ")";
                    rtn_rep.Text = str;
                    break;

                // Other types show only the report name, without brackets or arguments.
                default:
                    rtn_rep.Text = report.reportName;
                    rtn_rep.Value = report.reportType.ToString();
                    break;
                
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit(rtn_rep.Value, rtn_rep.Text);
            }

            return rtn_rep;
        }

        /// <summary>
        /// To Validate Schedule Timing
        /// </summary>
        private bool ValidateScheduleTiming()
        {
            // Checks the timing from the time control and writes a message to Label1 for each
            // failed check; a later failure overwrites an earlier message, and any failure makes
            // the result false.
            bool result = true;

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogEntrace();
            }

            ElreVan.Reports.Scheduler scheduler = ucSchedule.GetScheduler();
            List<string> startingTime = scheduler.startingTime;
            // startingTime holds the hour at index 0 and the minutes at index 1 as text; int.Parse
            // throws on non-numeric values.
            int selectedHour = int.Parse(startingTime[0]);
            int selectedMinutes = int.Parse(startingTime[1]);

            // Hours must be 0 to 23 and minutes 0 to 59; negative values are not checked here.
            if (selectedHour > 23 || selectedMinutes > 59)
            {
                Label1.Text = this.GetLocalResourceObject(Constants.VALID_TIME).ToString();                
                result = false;
            }

            switch (scheduler.scheduleType)
            {
                case ElreVan.Reports.ScheduleType.Once:
                    DateTime selectedDate = scheduler.once;

                    // For a one-time run today the time must not be past: at 14:30 a choice of
                    // 13:50 fails the hour check, 14:20 fails the minute check, and 14:30 or 15:00
                    // pass.
                    if (DateTime.Now.Date == selectedDate.Date)
                    {
                        int todayHour = int.Parse(startingTime[0]);
                        int todayMinutes = int.Parse(startingTime[1]);

                        if (DateTime.Now.Hour > todayHour)
                        {
                            Label1.Text = this.GetLocalResourceObject(Constants.TIME_IN_PAST1).ToString();
                            result = false;
                        }
                        else if (DateTime.Now.Hour == selectedHour)
                        {
                            if (selectedMinutes < DateTime.Now.Minute)
                            {
                                Label1.Text = this.GetLocalResourceObject(Constants.TIME_IN_PAST2).ToString();
                                result = false;
                            }
                        }
                    }
                    else if (DateTime.Now.Date > selectedDate.Date)
                    {
                        // A one-time date before today is rejected; a future date skips the time
                        // checks.
                        Label1.Text = this.GetLocalResourceObject(Constants.DATE_IN_PAST).ToString();
                        result = false;
                    }

                    break;

                case ElreVan.Reports.ScheduleType.Monthly:
                    // Monthly schedules need at least one month, and the day of month must not
                    // exceed 31.
                    if (scheduler.months.Count == 0)
                    {
                        Label1.Text = this.GetLocalResourceObject(Constants.SELECT_MONTH).ToString();
                        result = false;
                    }
                    else if (scheduler.scheduleForEveryDateOfMonth > 31)
                    {
                        Label1.Text = this.GetLocalResourceObject(Constants.INVALID_DAY).ToString();
                        result = false;
                    }
                    break;

                // Weekly schedules need at least one weekday; other schedule types have only the
                // hour and minute check.
                case ElreVan.Reports.ScheduleType.Weekly:
                    if (scheduler.days.Count == 0)
                    {
                        Label1.Text = this.GetLocalResourceObject(Constants.SELECT_DAY).ToString();
                        result = false;
                    }
                    break;
            }

            if (Constants.isDebugEnabled)
            {
                ElreVan.Utilities.Tracer.LogExit(result);
            }

            return result;
        }
        #endregion              
        
        #region Button Events

        /// <summary>
        /// Toolbar handlers with no body; tab changes are handled by btnNext_Click.
        /// </summary>
        protected void rtbSchedule0_ButtonClick(object sender, RadToolBarEventArgs e)
        {
        }

        protected void rtbSchedule1_ButtonClick(object sender, RadToolBarEventArgs e)
        {
        }

        /// <summary>
        /// The NEXT button saves under the same conditions as btnFinish_Click; any other button
        /// returns to the home page.
        /// </summary>
        protected void rtbLast_ButtonClick(object sender, RadToolBarEventArgs e)
        {
            if (e.Item.Value.Equals(Constants.NEXT))
            {
                // && evaluates left to right, so timing is only checked, and Label1 only written,
                // when at least one mail address exists.
                if ((lbMailAddresses.Items.Count > 0) && ValidateScheduleTiming())
                {
                    SaveSchedule();
                }
                else
                {
                    lblMessage3.Text = Constants.VALIDATE_REPORTS;
                }
            }
            else
            {
                Response.Redirect(Constants.HOME);
            }
        }

        protected void rtbSchedule2_ButtonClick(object sender, RadToolBarEventArgs e)
        {
        }
        
        /// <summary>
        /// Advances the wizard one tab at a time, enabling the next tab only after the current step
        /// passes its check.
        /// </summary>
        protected void btnNext_Click(object sender, EventArgs e)
        {
            switch (rtbSchedule.SelectedIndex)
            {
                // The details tab has no server-side check here; its fields rely on the page
                // validators.
                case 0:
                    rtbSchedule.Tabs[1].Enabled = true;
                    rtbSchedule.Tabs[1].Selected = true;
                    rpvSchedule1.Selected = true;

                    break;

                case 1:

                    // The reports step needs at least one category node; btnDelete_Click removes
                    // empty categories, so a node here means at least one report.
                    if (rtvAddedReports.Nodes.Count > 0)
                    {
                        rtbSchedule.Tabs[2].Enabled = true;
                        rtbSchedule.Tabs[2].Selected = true;
                        rpvSchedule2.Selected = true;
                    }
                    else
                    {
                        lblReportsValidate.Text = Constants.VALIDATE_REPORTS;
                    }

                    break;

                case 2:

                    // When the timing passes, the last tab opens and Next is swapped for Finish,
                    // so Finish is shown only from this step on.
                    if (this.ValidateScheduleTiming())
                    {
                        rtbSchedule.Tabs[3].Enabled = true;
                        rtbSchedule.Tabs[3].Selected = true;

                        btnNext.Visible = false;
                        btnFinish.Visible = true;

                        rpvSchedule3.Selected = true;
                    }

                    break;
            }
        }

        /// <summary>
        /// Saves only when at least one recipient exists and the timing passes; either failure
        /// shows the same VALIDATE_REPORTS message in lblMessage3.
        /// </summary>
        protected void btnFinish_Click(object sender, EventArgs e)
        {
            if ((lbMailAddresses.Items.Count > 0) && this.ValidateScheduleTiming())
            {
                SaveSchedule();
            }
            else
            {
                lblMessage3.Text = Constants.VALIDATE_REPORTS;
            }
        }

        /// <summary>
        /// Leaves the page without saving; nothing typed into the wizard is kept.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect(Constants.CANCEL);
        }
        #endregion
    }
}
