/*
 * Fills a Telerik grid with report rows fetched from user-management or help-desk service objects
 * kept in session, then lets the user filter, print or export those rows. The host page drives it
 * by calling GenerateReport with a semicolon-separated argument. That call resolves the report
 * type from the page's tree view or the query string, resets the menu, calls the matching service
 * method, relabels columns from local resources and binds the grid. Later menu postbacks read back
 * what the grid has rendered, not the service data: search hides rows, print copies rows into a
 * session table, and export writes a file and streams it. Menu entries are mostly reached by fixed
 * index, so the menu's item order is a shared assumption.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Telerik.Web.UI;

using UserPasswordSelfServiceCommon;
using ElreVan.ElreVanSystem.Security;
using ElreVan.Reports;
using ElreVan.Utilities;

namespace UserAccountManager.Admin.Report
{
    public partial class GridViewUserControl : UserControl
    {
        /// <summary>
        /// Shown while the button is in search mode; imgBtnSearch_Click swaps it with imgRefreshUrl
        /// so the icon tells which command the next click runs.
        /// </summary>
        private string imgSearchUrl = "~/Admin/Report/images/smallsearch.gif";
        private string imgRefreshUrl = "~/Admin/Report/images/refresh.gif";
        /// <summary>
        /// The search button and box live in the template of the first menu item, so they are
        /// looked up on every load rather than generated as designer fields.
        /// </summary>
        private ImageButton imgBtnSearch;
        private TextBox tbSearch;

        #region Event

        /// <summary>
        /// Page_Load runs before control event handlers, so the search and menu handlers can rely
        /// on these fields being set on every postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Item 0 must be the templated search item; if a control is not found, the cast yields
            // null and the later handlers that use it fail.
            imgBtnSearch = (ImageButton)this.rmExport.Items[0].FindControl("imgBtnSearch");
            tbSearch = (TextBox)this.rmExport.Items[0].FindControl("tbSearch");
            AddAjaxSetting();
        }

        /// <summary>
        /// Renames columns in place for the date-range report types and the schedule failures
        /// audit; other types keep the column names the service returned. Each current column name
        /// is used as the resource key, so a column named Total becomes whatever the local resource
        /// Total holds.
        /// </summary>
        private void ApplyResources(DataTable dataTable, ReportType reportType)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(reportType);

            switch (reportType)
            {
                case ReportType.EnrollmentSummary:
                case ReportType.EnrollmentUsageSummary:
                case ReportType.PasswordSyncSummary:
                case ReportType.PasswordSyncUsage:
                case ReportType.RepeatUserAccessTotal:
                case ReportType.RepeatUserAccessUsage:
                case ReportType.SelfServiceResetUnlockSummary:
                case ReportType.SelfServiceResetUnlockUsage:
                case ReportType.SelfServiceResetUnlockUsageSummary:
                case ReportType.ScheduleFailuresAudit:
                case ReportType.RepeatUserAccessUsageSummary:
                    // This runs before binding, so the headers the grid builds show the localized
                    // names, and export and print later read those same header texts back.
                    foreach (DataColumn clmn in dataTable.Columns)
                        clmn.ColumnName = this.GetLocalResourceObject(clmn.ColumnName).ToString();
                    break;
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(reportType);
        }

        #endregion

        #region methods

        /// <summary>
        /// Makes the page's RadAjaxManager a trigger that refreshes rgReports with
        /// RadAjaxLoadingPanel1 shown, and registers it through the control's proxy. The host page
        /// must carry a RadAjaxManager, because GetCurrent finds none otherwise and reading its ID
        /// fails.
        /// </summary>
        private void AddAjaxSetting()
        {
            AjaxSetting ajaxSetting = new AjaxSetting();
            ajaxSetting.AjaxControlID = RadAjaxManager.GetCurrent(Page).ID;
            AjaxUpdatedControl ajaxUpdated = new AjaxUpdatedControl();
            ajaxUpdated.ControlID = rgReports.ID;
            ajaxUpdated.LoadingPanelID = RadAjaxLoadingPanel1.ID;

            ajaxSetting.UpdatedControls.Add(ajaxUpdated);
            RadAjaxManagerProxy1.AjaxSettings.Add(ajaxSetting);
        }

        /// <summary>
        /// dataTable may be null, as for the no-data report types; the grid then binds to nothing
        /// and the count reads zero. Column names must be localized before DataBind, and the
        /// command row exists only after it.
        /// </summary>
        public void PopulateGridView(DataTable dataTable, ReportType reportType, String reportDescription)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(reportType);

            ApplyResources(dataTable, reportType);

            // Keeps the report type name in a hidden field, so it is posted back with the form.
            this.hdReportType.Value = reportType.ToString();
            rgReports.DataSource = dataTable;
            rgReports.DataBind();

            // The last cell of the first command row becomes the centered, bold report title; this
            // indexing assumes the grid renders a command item.
            Telerik.Web.UI.GridCommandItem commandItem = (Telerik.Web.UI.GridCommandItem)this.rgReports.MasterTableView.GetItems(Telerik.Web.UI.GridItemType.CommandItem)[0];
            commandItem.Cells[commandItem.Cells.Count - 1].HorizontalAlign = HorizontalAlign.Center;
            commandItem.Cells[commandItem.Cells.Count - 1].Text = String.Format("<b>{0}</b>", reportDescription);

            // A 25-row table gives "25 record(s)." and a null table gives "0 record(s).".
            lblNoOfRecords.Text = (dataTable != null ? dataTable.Rows.Count : 0) + " record(s).";

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Hides the fifth menu item by position, the same item DisableScheduleButton hides.
        /// </summary>
        public void ChartHideControl()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            this.rmExport.Items[4].Visible = false;

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Write-only switch that finds the item by its value "schedule" rather than by position,
        /// and does nothing when the menu has no such item.
        /// </summary>
        public bool ShowScheduleButton
        {
            set
            {
                if (this.rmExport.FindItemByValue("schedule") != null)
                    this.rmExport.FindItemByValue("schedule").Visible = value;
            }
        }

        /// <summary>
        /// The argument's meaning depends on the report type. For MostFailedEmailAddress, "7" is a
        /// day offset of 7. For the date-range types, the first two parts are the start and end
        /// dates, parsed with the current culture. The other types ignore it.
        /// </summary>
        public void GenerateReport(String argument)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Both service objects must already be in session; otherwise the casts give null and
            // the first call on them fails.
            UserPasswordSelfServiceInterface.IUserManagement wsUserManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session[Constants.SESSION_WSUSERMANAGEMENT];
            UserPasswordSelfServiceInterface.IHelpDeskManagement wsHelpDeskManagement = (UserPasswordSelfServiceInterface.IHelpDeskManagement)Session[Constants.SESSION_WSHELPDESK];

            // An argument without ';' gives a one-element array, so the date-range cases need both
            // parts or reading args[1] fails.
            String[] args = argument.Split(';').ToArray();
            ReportType reportType;

            // The type comes from the host page's tree view selection when there is one, else from
            // the reporttype query string. The cast assumes the host is a Reports page, and
            // Enum.Parse fails on an empty or unknown name.
            Telerik.Web.UI.RadTreeView rtvReports = ((Reports)Page).RtvReports;
            if (rtvReports != null)
                reportType = (ReportType)Enum.Parse(typeof(ReportType), rtvReports.SelectedValue);
            else
            {
                String val = Request.QueryString["reporttype"];
                reportType = (ReportType)Enum.Parse(typeof(ReportType), val);
            }

            // Resetting first makes the menu items and the cleared search box match the newly
            // chosen report.
            ResetUI(reportType);

            // The signed-in user name is passed to most service calls below.
            object oValue = Session[Constants.SESSION_USERNAME];
            if (Constants.isDebugEnabled) Tracer.Log(oValue.ToString());

            DataTable dt = new DataTable();

            Activity ActivityData;

            // Session holds the password as a SecureString; the service methods take it as a plain
            // string, so it is converted here.
            System.Security.SecureString password = (System.Security.SecureString)Session[Constants.SESSION_PASSWORDENCRYPTED];

            String passwordString = SecureStringUtil.GetPasswordStringFromSecureString(password);

            String headerText = string.Empty;
            // Each branch picks the service call and the header text; branches that set no header
            // leave the grid title empty.
            switch (reportType)
            {
                case ReportType.MostFailedEmailAddress:
                    // The day offset both filters the report and is formatted into the header as
                    // {0}.
                    int dayOffset = int.Parse(args[0]);
                    dt = wsUserManagement.GetReport(reportType, dayOffset, oValue.ToString(), Session[Constants.SESSION_SQLCONNECTINGSTRING].ToString(), Session[Constants.SESSION_JIJIDBCONNECTIONSTRING].ToString(), passwordString);
                    headerText = String.Format(this.GetLocalResourceObject(reportType.ToString()).ToString(), dayOffset);
                    break;

                case ReportType.AccessCodeDistributionUsage:
                    dt = wsUserManagement.GetReport(reportType, oValue.ToString(), Session[Constants.SESSION_SQLCONNECTINGSTRING].ToString(), Session[Constants.SESSION_JIJIDBCONNECTIONSTRING].ToString(), passwordString);
                    headerText = this.GetLocalResourceObject(reportType.ToString()).ToString();
                    break;

                case ReportType.EnrollmentSummary:
                case ReportType.EnrollmentUsageSummary:
                case ReportType.PasswordSyncSummary:
                case ReportType.PasswordSyncUsage:
                case ReportType.RepeatUserAccessTotal:
                case ReportType.RepeatUserAccessUsage:
                case ReportType.RepeatUserAccessUsageSummary:
                    // GetActivity maps the report type to the activity the service reports on, for
                    // example PasswordSyncUsage to PasswordReset.
                    ActivityData = GetActivity(reportType);
                    dt = wsUserManagement.GetReport(ActivityData, DateTime.Parse(args[0]), DateTime.Parse(args[1]), Session[Constants.SESSION_SQLCONNECTINGSTRING].ToString(), Session[Constants.SESSION_JIJIDBCONNECTIONSTRING].ToString(), passwordString, oValue.ToString());
                    headerText = String.Format(this.GetLocalResourceObject(reportType.ToString()).ToString(), DateTime.Parse(args[0]), DateTime.Parse(args[1]));
                    break;

                case ReportType.SelfServiceResetUnlockSummary:
                case ReportType.SelfServiceResetUnlockUsage:
                case ReportType.SelfServiceResetUnlockUsageSummary:
                    ActivityData = GetActivity(reportType);
                    // The help-desk service takes the session domain instead of the user name.
                    dt = wsHelpDeskManagement.GetReport(ActivityData, DateTime.Parse(args[0]), DateTime.Parse(args[1]), Session[Constants.SESSION_SQLCONNECTINGSTRING].ToString(), Session[Constants.SESSION_JIJIDBCONNECTIONSTRING].ToString(), Session[Constants.SESSION_DOMAIN].ToString(), passwordString);
                    headerText = String.Format(this.GetLocalResourceObject(reportType.ToString()).ToString(), DateTime.Parse(args[0]), DateTime.Parse(args[1]));
                    break;

                case ReportType.EmailAddressValidationFailureUsage:
                case ReportType.EnrollmentAbandonmentUsage:
                case ReportType.PasswordSyncAbandonmentUsage:
                    // These types produce no data: the grid binds null and shows zero records.
                    dt = null;
                    break;

                case ReportType.ScheduleFailuresAudit:

                    // The schedule failures audit needs only the date range, not the connection
                    // strings or credentials.
                    dt = wsUserManagement.LoadScheduleFailuresAudit(DateTime.Parse(args[0]), DateTime.Parse(args[1]));
                    break;

                // Coverage leaves the empty DataTable created above, so the grid shows no rows and
                // no title.
                case ReportType.Coverage:
                    break;

                default:
                    // Any other type is a general report with no parameters beyond the session
                    // credentials; its header is the resource named after the type.
                    dt = wsUserManagement.GetReport(reportType, oValue.ToString(), Session[Constants.SESSION_SQLCONNECTINGSTRING].ToString(), Session[Constants.SESSION_JIJIDBCONNECTIONSTRING].ToString(), passwordString);
                    headerText = this.GetLocalResourceObject(reportType.ToString()).ToString();
                    break;
            };


            PopulateGridView(dt, reportType, headerText);

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Reads the rendered grid rather than the source data, so the file carries the localized
        /// headers and displayed cell text. Rows hidden by a search are still in Items and are
        /// exported too.
        /// </summary>
        private void SaveAsGridViewContent(String filePath, String reportName, String reportDescription, String fileType)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(filePath, reportName, fileType);

            Collection<String> caption = new Collection<String>();
            List<Dictionary<String, Object>> results = new List<Dictionary<String, Object>>();

            Collection<Dictionary<String, String>> captionResults = new Collection<Dictionary<string, string>>();

            // With no rows, the captions stay empty and a file without content is still written.
            if (0 < rgReports.Items.Count)
            {
                // HtmlDecode turns a "&nbsp;" header into a non-breaking space, which Trim
                // removes, so blank header cells never become captions.
                foreach (TableCell cell in rgReports.MasterTableView.GetItems(Telerik.Web.UI.GridItemType.Header)[0].Cells)
                {
                    String content = HttpUtility.HtmlDecode(cell.Text).Trim();
                    if (!String.IsNullOrEmpty(content))
                        caption.Add(content);
                }

                foreach (GridDataItem item in rgReports.Items)
                {
                    Dictionary<String, Object> result = new Dictionary<String, Object>();
                    Dictionary<String, String> captionResult = new Dictionary<String, String>();

                    for (int i = 0; i < caption.Count; i++)
                        try
                        {
                            // The header text is used as the column key for the cell lookup. A
                            // caption that matches no column, or a duplicate key after removing
                            // CHAR_BLANK, throws, and the empty catch drops only that value, so a
                            // row can have fewer entries than there are captions.
                            String itemText = HttpUtility.HtmlDecode(item[caption[i]].Text);
                            result.Add(caption[i].Replace(Constants.CHAR_BLANK, ""), itemText);
                            captionResult.Add(caption[i].Replace(Constants.CHAR_BLANK, ""), itemText);
                        }
                        catch { }
                    captionResults.Add(captionResult);
                    results.Add(result);
                }
            }

            // replace the <br> in caption
            for (int i = 0; i < caption.Count; i++)
                caption[i] = caption[i].Replace("<br>", "");

            // Excel export formats rows under the machine's installed UI culture and keeps that
            // culture for the rest of the request; CSV uses the per-row string dictionaries
            // instead.
            int rowCount = rgReports.Items.Count;
            if (ExportCommon.FILE_TYPE_EXCEL.Equals(fileType))
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InstalledUICulture;
                MemoryStream dataStream = ReportUtil.GetDataAsStream(results, caption.ToArray());
                ReportUtil.SaveReportToFile(dataStream, filePath, reportName, reportDescription, rowCount);
            }
            else
            {
                CSVData csvData = new CSVData(caption, captionResults);
                CSVExport.Export(csvData, filePath);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Hides menu item 3 for the date-range and audit types and shows it for all others, then
        /// clears the search box so no earlier filter text carries over.
        /// </summary>
        public void ResetUI(UserPasswordSelfServiceCommon.ReportType reportType)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(reportType);

            switch (reportType)
            {
                case ReportType.EnrollmentSummary:
                case ReportType.EnrollmentUsageSummary:
                case ReportType.PasswordSyncSummary:
                case ReportType.PasswordSyncUsage:
                case ReportType.RepeatUserAccessTotal:
                case ReportType.RepeatUserAccessUsage:
                case ReportType.SelfServiceResetUnlockSummary:
                case ReportType.SelfServiceResetUnlockUsage:
                case ReportType.SelfServiceResetUnlockUsageSummary:
                case ReportType.ScheduleFailuresAudit:
                case ReportType.RepeatUserAccessUsageSummary:
                    this.rmExport.Items[3].Visible = false;
                    break;
                default:
                    this.rmExport.Items[3].Visible = true;
                    break;
            };

            //clear the searched content
            TextBox txtSearch = ((TextBox)this.rmExport.Items[0].FindControl("tbSearch"));
            txtSearch.Text = String.Empty;

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Same effect as ChartHideControl: the fifth menu item is hidden by position.
        /// </summary>
        public void DisableScheduleButton()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            this.rmExport.Items[4].Visible = false;

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// fileType is the lowercased menu value. Only the value equal to
        /// ExportCommon.FILE_TYPE_EXCEL gives a spreadsheet; any other value is written as CSV.
        /// </summary>
        private void ExportReport(String fileType)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(fileType);

            ReportType reportcategory;
            String reportName = String.Empty;
            String reportDescription = String.Empty;
            Telerik.Web.UI.RadTreeView rtvReports = ((Reports)this.Page).RtvReports;
            if (rtvReports != null)
                reportcategory = (ReportType)Enum.Parse(typeof(ReportType), rtvReports.SelectedValue);
            else
            {
                String val = Request.QueryString["reporttype"];
                reportcategory = (ReportType)Enum.Parse(typeof(ReportType), val);
            }

            // Report types not listed here still export, but with an empty name and description.
            switch (reportcategory)
            {
                case ReportType.EmailAddressValidationFailureUsage:
                case ReportType.EnrollmentAbandonmentUsage:
                case ReportType.PasswordSyncAbandonmentUsage:
                    // The no-data types export nothing and send no response.
                    return;

                case ReportType.SelfServiceResetUnlockSummary:
                case ReportType.SelfServiceResetUnlockUsage:
                case ReportType.SelfServiceResetUnlockUsageSummary:
                    reportName = this.GetLocalResourceObject("ReportNameCaption") + ReportAttributes.HelpDeskReports[reportcategory];
                    // The date range comes from session values stored elsewhere, not from the
                    // argument GenerateReport received.
                    reportDescription = string.Format(this.GetLocalResourceObject(reportcategory.ToString()).ToString(), Session[Constants.SESSION_STARTDATE], Session[Constants.SESSION_ENDDATE]);
                    break;

                case ReportType.EnrollmentSummary:
                case ReportType.EnrollmentUsageSummary:
                case ReportType.PasswordSyncSummary:
                case ReportType.PasswordSyncUsage:
                case ReportType.RepeatUserAccessTotal:
                case ReportType.RepeatUserAccessUsage:
                case ReportType.RepeatUserAccessUsageSummary:
                    reportName = this.GetLocalResourceObject("ReportNameCaption") + ReportAttributes.SelfServiceReports[reportcategory];
                    reportDescription = String.Format(this.GetLocalResourceObject(reportcategory.ToString()).ToString(), Session[Constants.SESSION_STARTDATE], Session[Constants.SESSION_ENDDATE]);
                    break;

                case ReportType.AccessCodeDistribution:
                case ReportType.AccessCodeDistributionUsage:
                case ReportType.CurrentEnrollmentSummary:
                case ReportType.EnrollmentDetail:
                    reportName = this.GetLocalResourceObject("ReportNameCaption") + ReportAttributes.GeneralReports[reportcategory];
                    reportDescription = this.GetLocalResourceObject(reportcategory.ToString()).ToString();
                    break;

                case ReportType.Coverage:
                    reportName = this.GetLocalResourceObject("ReportNameCaption") + ReportAttributes.GeneralReports[reportcategory];
                    reportDescription = string.Format(this.GetLocalResourceObject("ReportDescription_ScheduleFailuresAudit0").ToString(), Session[Constants.SESSION_DAYOFFSET]);
                    break;

                case ReportType.MostFailedEmailAddress:
                    reportName = this.GetLocalResourceObject("ReportNameCaption") + ReportAttributes.GeneralReports[reportcategory];
                    reportDescription = string.Format(this.GetLocalResourceObject("ReportDescription_MostFailedEmailAddress").ToString(), Session[Constants.SESSION_INT_MOSTFAILEDEMAIL]);
                    break;

                case ReportType.MostUsedEmailAddress:
                    reportName = this.GetLocalResourceObject("ReportNameCaption") + ReportAttributes.GeneralReports[reportcategory];
                    reportDescription = this.GetLocalResourceObject("ReportDescription_MostUsedEmailAddress").ToString();
                    break;

                case ReportType.MostFailedUser:
                case ReportType.MostUsedUser:
                    reportName = this.GetLocalResourceObject("ReportNameCaption") + ReportAttributes.SelfServiceReports[reportcategory];
                    reportDescription = this.GetLocalResourceObject(reportcategory.ToString()).ToString();
                    break;
            };

            // The file is written under a unique name and sent with the name derived from the
            // report type and file type.
            String downloadName = Path.GetFileName(Constants.GetExportingReportFilePath(reportcategory.ToString(), fileType));
            String fileName = Constants.GetExportingReportFilePath(Guid.NewGuid().ToString("N"), fileType);

            SaveAsGridViewContent(fileName, reportName, reportDescription, fileType);

            if (Constants.isDebugEnabled) Tracer.Log(fileName);

            // A download is sent only if the save actually produced the file.
            FileInfo fileInfo = new FileInfo(fileName);
            if (fileInfo.Exists)
            {
                // Clearing the content drops any page markup already buffered, so the response
                // carries only the file with its attachment name and length.
                HttpContext.Current.Response.ClearContent();
                HttpContext.Current.Response.AddHeader(Constants.PKEY_CONTENT_DIS, "attachment; filename=" + downloadName);
                HttpContext.Current.Response.AddHeader(HEADERS.CONTENT_LENGTH, fileInfo.Length.ToString());
                if (ExportCommon.FILE_TYPE_EXCEL.Equals(fileType))
                    HttpContext.Current.Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                else
                    HttpContext.Current.Response.ContentType = "multipart/octet-stream";
                HttpContext.Current.Response.TransmitFile(fileInfo.FullName);
                // Flush sends the transmitted file before Close, which lets the file be deleted
                // right after, so exported files do not pile up on the server.
                HttpContext.Current.Response.Flush();
                HttpContext.Current.Response.Close();

                //Remove the file after download it
                if (File.Exists(fileInfo.FullName))
                    File.Delete(fileInfo.FullName);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Case-insensitive substring match over every cell of each row; an empty search text
        /// matches every row. For example, "fail" keeps a row containing "Failed". Rows are only
        /// hidden, not removed.
        /// </summary>
        private void SearchObjects()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            if (0 < rgReports.Items.Count)
            {
                String text = tbSearch.Text.Trim().ToLower();

                foreach (GridDataItem item in rgReports.Items)
                {
                    bool isMatch = false;
                    foreach (TableCell cell in item.Cells)
                    {
                        String tmp = HttpUtility.HtmlDecode(cell.Text);
                        if (tmp.Trim().ToLower().Contains(text))
                            isMatch = true;
                    }
                    item.Visible = isMatch;
                }
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Toggles between two modes kept in CommandName. A search-mode click with text filters the
        /// grid and switches to refresh mode. A refresh-mode click shows every row again and clears
        /// the box. A search-mode click with an empty box does nothing.
        /// </summary>
        protected void imgBtnSearch_Click(object sender, ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            if (!String.IsNullOrEmpty(tbSearch.Text)
                && imgBtnSearch.CommandName.Equals("Search", StringComparison.InvariantCultureIgnoreCase))
            {
                imgBtnSearch.CommandName = "Refresh";
                imgBtnSearch.ImageUrl = imgRefreshUrl;
                SearchObjects();
            }
            else if (!imgBtnSearch.CommandName.Equals("Search", StringComparison.InvariantCultureIgnoreCase))
            {
                // The toggle keeps working only if the ImageSearchCommand resource equals "Search"
                // ignoring case, because the checks above compare against that literal.
                imgBtnSearch.CommandName = this.GetLocalResourceObject("ImageSearchCommand").ToString();
                imgBtnSearch.ImageUrl = imgSearchUrl;
                foreach (GridDataItem item in rgReports.Items)
                    item.Visible = true;
                tbSearch.Text = String.Empty;
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Resolves the type with the same tree-view-then-query-string rule as GenerateReport and
        /// ExportReport.
        /// </summary>
        private ReportType GetSelectedReportType()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            ReportType selectedReportType;
            Telerik.Web.UI.RadTreeView rtvReports = ((Reports)this.Page).RtvReports;
            if (rtvReports != null)
                selectedReportType = (ReportType)Enum.Parse(typeof(ReportType), rtvReports.SelectedValue);
            else
            {
                String val = Request.QueryString["reporttype"];
                selectedReportType = (ReportType)Enum.Parse(typeof(ReportType), val);
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(selectedReportType.ToString());

            return selectedReportType;
        }

        /// <summary>
        /// Rebuilds a string-only DataTable from the grid's header texts and displayed cells,
        /// including rows hidden by a search, then asks the browser to open the print popup.
        /// </summary>
        private void getDataTable()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            DataTable dt = new DataTable();
            foreach (TableCell cell in rgReports.MasterTableView.GetItems(Telerik.Web.UI.GridItemType.Header)[0].Cells)
            {
                String content = HttpUtility.HtmlDecode(cell.Text).Trim();
                if (!String.IsNullOrEmpty(content))
                    dt.Columns.Add(content);
            }

            foreach (GridDataItem item in rgReports.Items)
            {
                Dictionary<String, Object> result = new Dictionary<String, Object>();
                Dictionary<String, String> captionResult = new Dictionary<String, String>();

                List<String> values = new List<String>();
                for (int i = 0; i < dt.Columns.Count; i++)
                    try
                    {
                        String itemText = HttpUtility.HtmlDecode(item[dt.Columns[i].ColumnName].Text);
                        values.Add(itemText);
                    }
                    catch { values.Add(String.Empty); }
                // When a cell lookup fails, an empty value takes its place, so later values stay
                // in their own columns.
                dt.Rows.Add(values.ToArray());
            }



            // Kept in session so the table outlives this postback.
            Session["Print_Data"] = dt;

            if (Constants.isDebugEnabled) Tracer.Log(dt.Rows.Count.ToString(), dt.Columns.Count.ToString());

            // On reports.aspx the popup opens at 1000 by 700 and the script function is assumed
            // present; elsewhere it opens at 600 by 700 and is called only if defined.
            if (Request.Path.ToLower().Contains("reports.aspx"))
                Page.ClientScript.RegisterStartupScript(this.GetType(), "PRINT", "<script type=\"text/javascript\">showPrintPageMoldal(1000, 700);</script>");
            else
                Page.ClientScript.RegisterStartupScript(this.GetType(), "PRINT", "<script type=\"text/javascript\">if (typeof(showPrintPageMoldal) == 'function') showPrintPageMoldal(600, 700);</script>");

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        private void Print()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // The type is stored even for an empty grid; then no popup opens and Print_Data keeps
            // whatever an earlier print left there.
            Session["Print_ReportType"] = GetSelectedReportType();

            if (0 < rgReports.Items.Count)
                getDataTable();

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Menu values: "print", "schedule", an empty value that does nothing, and any other value
        /// taken as an export file type.
        /// </summary>
        protected void rmExport_ItemClick(object sender, RadMenuEventArgs e)
        {
            switch (e.Item.Value)
            {
                case "print":
                    this.Print();
                    break;

                case "schedule":
                    // Redirect ends the response by default, so the selection clearing below is
                    // not reached on this path.
                    Response.Redirect("~/Admin/Schedules/Schedule.aspx");
                    break;

                case "":
                    break;

                default:
                    this.ExportReport(e.Item.Value.ToLower());
                    break;
            };

            this.rmExport.ClearSelectedItem();
        }

        /// <summary>
        /// Maps a report type to the Activity passed to the report services; types not listed give
        /// Activity.None, and two report types can share one activity.
        /// </summary>
        public Activity GetActivity(ReportType reportType)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(reportType);
            
            Activity result;
            switch (reportType)
            {
                case ReportType.EnrollmentUsageSummary:
                case ReportType.SelfServiceResetUnlockUsage:
                    result = Activity.Enroll;
                    break;
                case ReportType.EnrollmentSummary:
                case ReportType.SelfServiceResetUnlockSummary:
                    result = Activity.EnrollmentAll;
                    break;
                case ReportType.PasswordSyncSummary:
                    result = Activity.PasswordSync;
                    break;
                case ReportType.PasswordSyncUsage:
                    result = Activity.ResetPassword;
                    break;
                case ReportType.RepeatUserAccessTotal:
                    result = Activity.UnlockAccount;
                    break;
                case ReportType.RepeatUserAccessUsageSummary:
                    result = Activity.PasswordManager;
                    break;
                case ReportType.RepeatUserAccessUsage:
                    result = Activity.RepeatUserAccess;
                    break;
                case ReportType.PasswordResetToday:
                    result = Activity.ResetPassword;
                    break;
                case ReportType.PasswordChangedToday:
                    result = Activity.ChangePassword;
                    break;
                case ReportType.AccountUnlockedToday:
                    result = Activity.UnlockAccount;
                    break;
                default:
                    result = Activity.None;
                    break;
            };

            if (Constants.isDebugEnabled) Tracer.LogExit(result);

            return result;
        }
        #endregion
    }
}
