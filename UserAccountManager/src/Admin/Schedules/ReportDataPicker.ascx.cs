/*
 * Sets up a pop-up of report parameters from query string values and sends the chosen settings
 * back through session and client script. Page_Load reads the Source value and picks one of three
 * setups. From the context menu, only the rows that apply to the report type are shown. From a
 * list item, the values are parsed back out of the entry's display text for editing. Any other
 * source starts a new entry with a numbered name and default values. btnOK_Click then either
 * builds a display string such as "Name(14 days)" for the caller, or, when Source is "Edit",
 * builds a "Type:values" string for the client list refresh. Session keys tie the steps together:
 * "userManagement" is read, and "EditReportType" (set only by the edit setup) tells btnOK_Click
 * which ListValue format to expect.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using ElreVan.Utilities;
using Telerik.Web.UI;

namespace UserAccountManager.Admin.Schedules
{
    public partial class ReportDataPicker : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on first load only, so a postback keeps the dates the user picked instead of
            // resetting them to today.
            if (!Page.IsPostBack)
            {
                rdFrom.SelectedDate = DateTime.Today.Date;
                rdTo.SelectedDate = DateTime.Today.Date;
            }

            // The literal is the receiver, so a missing Source value compares false here instead
            // of throwing.
            if ("ContextMenu".Equals(Request.QueryString["Source"]))
            {
                UpdateReportsArg();
            }
            else if ("ListItem".Equals(Request.QueryString["Source"]))
            {
                // The same flag is set to null at the end of UpdateAddReportPanel, so it tells
                // whether the last setup was an edit or an add.
                Session["PopUpEdit"] = true;
                UpdateEditPopUpPanel();
            }
            else
            {//Add OR Edit?
                UpdateAddReportPanel();
            }
        }

        /// <summary>
        /// Returns the picker's value as text in the current culture's format, the same text
        /// btnOK_Click writes into the display and validation strings.
        /// </summary>
        public string GenerateReportFromDate
        {
            get
            {
                string dateFrom = rdFrom.DbSelectedDate.ToString();
                return dateFrom;
            }
        }

        public string GenerateReportToDate
        {
            get
            {
                string dateTo = rdTo.DbSelectedDate.ToString();
                return dateTo;
            }
        }

        /// <summary>
        /// Returns the raw text of the numeric box, unparsed, so any formatting the box applies is
        /// passed through.
        /// </summary>
        public string GetSoonToExpireDays
        {
            get
            {
                return radNoOfDays.Text;
            }

        }

        /// <summary>
        /// Hides every row first so that each report type only needs to switch on the rows it uses.
        /// </summary>
        private void HideAllRows()
        {
            foreach (HtmlTableRow row in tablePopUp.Rows)
            {
                row.Visible = false;
            }
        }
        /// <summary>
        /// Update the PopUp panel when the pop is not edit the provider, it could be open by clicking 
        /// the context menu or add button on the content page.
        /// It is regarded as an utility method, thus can be move to any class which can be shared use easily.
        /// </summary>
        private void UpdateReportsArg()
        {
            IUserManagement userManagement = (IUserManagement)Session["userManagement"];
            // Enum.Parse throws ArgumentException for a name that is not a ReportType member, and
            // ArgumentNullException if ReportTypes is absent.
            ReportType reportType =
                    (ReportType)Enum.Parse(typeof(ReportType), Request.QueryString["ReportTypes"]);
            if (Constants.isDebugEnabled)
                Tracer.Log(reportType.ToString());
            HideAllRows();

            // Turned back on after HideAllRows, so every report type keeps its OK and Cancel
            // buttons.
            rowButtons.Visible = true;
            switch (reportType)
            {
                case ReportType.ADSecRevu:
                case ReportType.ChgPwdSch:
                case ReportType.ChgPwdLog:
                case ReportType.AdmActj:
                case ReportType.SelfServiceSch:
                case ReportType.SelfServiceLog:
                case ReportType.PasswordResetSch:
                case ReportType.PasswordResetLog:
                case ReportType.IdentityActivities:
                case ReportType.ECRIdentityActivities:
                case ReportType.IdentityActivitiesBackup:
                case ReportType.ECRIdentityActivitiesBackup:
                    {
                        this.rowFrom.Visible = true;
                        this.rowTo.Visible = true;
                        break;
                    }
                // Only the day-count row is shown; its label keeps whatever text the markup gives
                // it.
                case ReportType.PasswordSoonToExpire: this.rowNumber.Visible = true; break;

                case ReportType.ADUsers:
                case ReportType.UserProperties:
                case ReportType.GroupMemberships:
                // These types take no parameters, so only the buttons row stays visible.
                case ReportType.OrgStruct: break;
                case ReportType.InactiveUsers:
                    {
                        this.rowNumber.Visible = true;
                        lblMaxAge.Text = this.GetLocalResourceObject("lblMDaysSincePwdLastChanged").ToString();
                        // The quick/accurate mode choice only appears when the user management
                        // object reports more than one domain controller.
                        this.rowInactive.Visible = userManagement.IsMultiDC();
                        break;
                    };
                case ReportType.PasswordLastChanged:
                    {
                        break;
                    };
            }
        }

        protected void UpdateAddReportPanel()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            IUserManagement userManagement = (IUserManagement)Session["userManagement"];
            ReportType reportType =
                    (ReportType)Enum.Parse(typeof(ReportType), Request.QueryString["ReportTypes"]);
            string reportName = Request.QueryString["ReportName"];
            if (Constants.isDebugEnabled)
                Tracer.Log(reportType.ToString());
            // int.Parse throws if ReportIndex is missing or not a whole number. The index is
            // appended to both the default name and the type attribute. For example, ReportName
            // "Report", index 2 and SoonToExpiredUsers give a name of "Report2" and an attribute
            // of "SoonToExpiredUsers:2".
            int i = int.Parse(Request.QueryString["ReportIndex"]);
            bool isMultiDC;

            switch (reportType)
            {
                case ReportType.ADSecRevu:
                case ReportType.ChgPwdSch:
                case ReportType.ChgPwdLog:
                case ReportType.AdmActj:
                case ReportType.SelfServiceSch:
                case ReportType.SelfServiceLog:
                case ReportType.PasswordResetSch:
                case ReportType.PasswordResetLog:
                case ReportType.IdentityActivities:
                case ReportType.ECRIdentityActivities:
                case ReportType.IdentityActivitiesBackup:
                case ReportType.ECRIdentityActivitiesBackup:
                    {
                        // Rows are picked by position, so reordering rows in the markup changes
                        // which rows these three lines show or hide.
                        this.tablePopUp.Rows[3].Visible = true;
                        this.tablePopUp.Rows[4].Visible = true;
                        this.tablePopUp.Rows[5].Visible = false;
                        this.rowInactive.Visible = false;
                        // Parsing the enum's own name back gives the same name, so the resource
                        // key is simply the ReportType member name.
                        this.lblType.Text = this.GetLocalResourceObject(((ReportType)Enum.Parse(typeof(ReportType), reportType.ToString())).ToString()).ToString();
                        // btnOK_Click copies this attribute into Session["reportNameTypeList"], so
                        // it must be set on every path that can reach OK.
                        this.lblType.Attributes.Add("ReportType", reportType.ToString() + ":" + i.ToString());
                        if (!Page.IsPostBack)
                        {
                            tbReportName.Text = reportName + i.ToString();
                            // The short date string is handed to the picker, which parses it. This
                            // sets today on first load only, so a postback keeps the user's
                            // choices.
                            this.rdFrom.DbSelectedDate = DateTime.Now.ToShortDateString();
                            this.rdTo.DbSelectedDate = DateTime.Now.ToShortDateString();
                        }
                        break;
                    }
                case ReportType.PasswordSoonToExpire:
                    {
                        this.tablePopUp.Rows[3].Visible = false;
                        this.tablePopUp.Rows[4].Visible = false;
                        this.tablePopUp.Rows[5].Visible = true;
                        this.rowInactive.Visible = false;
                        this.lblType.Text = this.GetLocalResourceObject(((ReportType)Enum.Parse(typeof(ReportType), reportType.ToString())).ToString()).ToString();
                        this.lblType.Attributes.Add("ReportType", reportType.ToString() + ":" + i.ToString());
                        if (!Page.IsPostBack)
                        {
                            tbReportName.Text = reportName + i.ToString();
                            // A new expiry report starts at 7 days.
                            this.radNoOfDays.Value = 7;
                        }
                        lblMaxAge.Text = this.GetLocalResourceObject("lblDays").ToString();
                        break;
                    }
                    
                case ReportType.InactiveUsers:
                    {
                        // Stored in a local because it decides whether the mode row is shown.
                        isMultiDC = userManagement.IsMultiDC();
                        this.tablePopUp.Rows[3].Visible = false;
                        this.tablePopUp.Rows[4].Visible = false;
                        this.tablePopUp.Rows[5].Visible = true;
                        if (isMultiDC)
                        {
                            this.rowInactive.Visible = true;
                        }
                        else
                        {
                            this.rowInactive.Visible = false;
                        }
                        this.lblType.Text = this.GetLocalResourceObject(((ReportType)Enum.Parse(typeof(ReportType), reportType.ToString())).ToString()).ToString();
                        this.lblType.Attributes.Add("ReportType", reportType.ToString() + ":" + i.ToString());
                        if (!Page.IsPostBack)
                        {
                            tbReportName.Text = reportName + i.ToString();
                            // A new inactive-user report also starts at 7 days. The radio buttons keep
                            // their markup state, since nothing here checks either one.
                            this.radNoOfDays.Value = 7;
                        }
                        lblMaxAge.Text = this.GetLocalResourceObject("lblMinDaysSinceLastLogon").ToString();
                        break;
                    }
                    

            }
            // ADUsers, UserProperties, GroupMemberships, OrgStruct and PasswordLastChanged match
            // no case, so for them only this flag is cleared and the rows keep their earlier
            // visibility.
            this.Session["PopUpEdit"] = null;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        private void UpdateEditPopUpPanel()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // ListValue is expected as "Type:..." and only the part before the first ':' names the
            // type. Text is the display string the values are parsed from.
            string listValue = Request.QueryString["ListValue"];
            string listText = Request.QueryString["Text"];
            IUserManagement userManagement = (IUserManagement)Session["userManagement"];

            // With no ListValue nothing is configured, and the pop-up keeps the Page_Load
            // defaults.
            if (!string.IsNullOrEmpty(listValue))
            {
                ReportType reportType =
                    (ReportType)Enum.Parse(typeof(ReportType), listValue.Split(':')[0]);
                if (Constants.isDebugEnabled)
                    Tracer.Log(reportType.ToString());

                string reportNameToDisplay = listText;
                // The name is taken from the first '(' segment and the values from the last one.
                // So "Q(1)(7)" gives the name "Q" and the value text "7)".
                string[] reportNameArray = reportNameToDisplay.Split('(');
                switch (reportType)
                {
                    case ReportType.ADSecRevu:
                    case ReportType.ChgPwdSch:
                    case ReportType.ChgPwdLog:
                    case ReportType.AdmActj:
                    case ReportType.SelfServiceSch:
                    case ReportType.SelfServiceLog:
                    case ReportType.PasswordResetSch:
                    case ReportType.PasswordResetLog:
                    case ReportType.IdentityActivities:
                    case ReportType.ECRIdentityActivities:
                    case ReportType.IdentityActivitiesBackup:
                    case ReportType.ECRIdentityActivitiesBackup:
                        {
                            // Any non-null value makes btnOK_Click split ListValue at ':' instead
                            // of parsing it whole.
                            this.Session["EditReportType"] = "DateTime";
                            this.tablePopUp.Rows[3].Visible = true;
                            this.tablePopUp.Rows[4].Visible = true;
                            this.tablePopUp.Rows[5].Visible = false;
                            this.rowInactive.Visible = false;
                            // The fields are only filled when the last segment ends in ")" and
                            // holds a ';'. Otherwise the rows change but the pickers keep today's
                            // date and the name box stays empty.
                            if (reportNameArray[reportNameArray.Length - 1].EndsWith(")")
                                    && reportNameArray[reportNameArray.Length - 1].Contains(';'))
                            {
                                // For example, "Logins(A;B)" gives "A;B)", then "A;B", then From
                                // "A" and To "B". Because To takes the last piece, any middle
                                // pieces are dropped.
                                string[] dateFromTo = reportNameArray[reportNameArray.Length
                                        - 1].Replace(")", "").Split(';');
                                if (!Page.IsPostBack)
                                {
                                    this.rdFrom.DbSelectedDate= dateFromTo[0];
                                    this.rdTo.DbSelectedDate= dateFromTo[dateFromTo.Length - 1];
                                    tbReportName.Text = reportNameArray[0];
                                }
                                this.lblType.Attributes["ReportType"] = listValue;
                                this.lblType.Text = this.GetLocalResourceObject(listValue.Split(':')[0]).ToString();
                            }
                            break;
                        }
                    case ReportType.PasswordSoonToExpire:
                        {
                            this.Session["EditReportType"] = "NumberInput";
                            this.tablePopUp.Rows[3].Visible = false;
                            this.tablePopUp.Rows[4].Visible = false;
                            this.tablePopUp.Rows[5].Visible = true;
                            this.rowInactive.Visible = false;
                            // For example, "Expiring(14)" gives the segment "14)", which becomes
                            // "14" and then 14. double.Parse throws on anything that is not a
                            // number in the current culture.
                            if (reportNameArray[reportNameArray.Length - 1].EndsWith(")"))
                            {
                                string num = reportNameArray[reportNameArray.Length - 1].Replace(")", "").Replace("days", "").Trim();
                                if (!Page.IsPostBack)
                                {
                                    this.radNoOfDays.Value = double.Parse(num);
                                    tbReportName.Text = reportNameArray[0];
                                }
                                this.lblType.Attributes["ReportType"] = listValue;
                                this.lblType.Text = this.GetLocalResourceObject(listValue.Split(':')[0]).ToString();
                            }
                            // The edit path adds a colon to the label, which the add path does
                            // not.
                            lblMaxAge.Text = this.GetLocalResourceObject("lblDays").ToString()
                                    + ":";
                            break;
                        }
                    case ReportType.ADUsers:
                    case ReportType.UserProperties:
                    case ReportType.GroupMemberships:
                    case ReportType.OrgStruct: break;

                    case ReportType.InactiveUsers:
                        {
                            bool isMultiDC = userManagement.IsMultiDC();
                            this.Session["EditReportType"] = "NumberInput";
                            this.tablePopUp.Rows[3].Visible = false;
                            this.tablePopUp.Rows[4].Visible = false;
                            this.tablePopUp.Rows[5].Visible = true;
                            if (isMultiDC)
                            {
                                this.rowInactive.Visible = true;
                                // The last segment is split at ';' before the ")" check. For
                                // example, "Inactive(30;quick)" gives "30" and "quick". The mode
                                // is the last piece matched without regard to case, so "quick"
                                // becomes Quick. If there is no ';', the whole piece is used as
                                // the mode name.
                                string[] reportNameArray2 = reportNameArray[reportNameArray.Length - 1].Replace(")", "").Split(';');
                                InactiveReportMode inactiveMode = (InactiveReportMode)Enum.Parse(typeof(InactiveReportMode),
                                    reportNameArray2[reportNameArray2.Length - 1], true);
                                if (reportNameArray[reportNameArray.Length - 1].EndsWith(")"))
                                {
                                    string num = reportNameArray2[0].Replace("days", "").Trim();
                                    if (!Page.IsPostBack)
                                    {
                                        this.radNoOfDays.Value = double.Parse(num);
                                        tbReportName.Text = reportNameArray[0];
                                    }
                                    this.lblType.Attributes["ReportType"] = listValue;
                                    this.lblType.Text = this.GetLocalResourceObject(listValue.Split(':')[0]).ToString();
                                }
                                // Each radio button is set from the parsed mode, so exactly one
                                // ends up checked whenever the parse succeeds.
                                if (!Page.IsPostBack)
                                {
                                    rbtnQuickMode.Checked = InactiveReportMode.Quick == inactiveMode;
                                    rbtnAccuracyMode.Checked = InactiveReportMode.Accuracy == inactiveMode;
                                }
                            }
                            else
                            {
                                // On a single-controller system the value is treated as a plain
                                // day count, as in the expiry case.
                                this.rowInactive.Visible = false;
                                if (reportNameArray[reportNameArray.Length - 1].EndsWith(")"))
                                {
                                    string num = reportNameArray[reportNameArray.Length - 1].Replace(")", "").Replace("days", "").Trim();
                                    if (!Page.IsPostBack)
                                    {
                                        this.radNoOfDays.Value = double.Parse(num);
                                        tbReportName.Text = reportNameArray[0];
                                    }
                                    this.lblType.Attributes["ReportType"] = listValue;
                                    this.lblType.Text = this.GetLocalResourceObject(listValue.Split(':')[0]).ToString();
                                }
                            }
                            // This uses a different resource key from the add path's
                            // "lblMinDaysSinceLastLogon".
                            lblMaxAge.Text = this.GetLocalResourceObject("lblDaysSinceLastLogonMinimum").ToString();
                            break;
                        }
                }
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            string listValue = Request.QueryString["ListValue"];
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // Any Source other than "Edit", including "ListItem" and "ContextMenu", takes the
            // branch that builds a display string for the caller.
            if (!"Edit".Equals(Request.QueryString["Source"]))
            {
                IUserManagement userManagement = (IUserManagement)Session["userManagement"];
                bool isMultiDC = userManagement.IsMultiDC();

                string reportSpecificInfo = string.Empty;
                // A non-null value means the edit setup ran, so ListValue has the "Type:..." form
                // and is split at ':'. Otherwise ListValue must be a bare ReportType name.
                if (Session["EditReportType"] != null)
                {
                    if (Constants.isDebugEnabled)
                        Tracer.Log("Session[\"EditReportType\"] is not null.");
                    ReportType reportType =
                        (ReportType)Enum.Parse(typeof(ReportType), listValue.Split(':')[0]);

                    // This produces strings such as "Expiring(14 days)". On a multi-controller
                    // system it gives "Inactive(30 days;Quick)" or "...;Accuracy)", and any other
                    // type gets "Name(from;to)" built from the picker texts.
                    if (ReportType.PasswordSoonToExpire == reportType)
                        reportSpecificInfo = tbReportName.Text + "(" + radNoOfDays.Value + " days)";
                    else if (ReportType.InactiveUsers == reportType)
                        if (isMultiDC)
                            if (rbtnQuickMode.Checked)
                                reportSpecificInfo = tbReportName.Text + "(" + radNoOfDays.Value + " days;" + InactiveReportMode.Quick + ")";
                            else
                                reportSpecificInfo = tbReportName.Text + "(" + radNoOfDays.Value + " days;" + InactiveReportMode.Accuracy + ")";
                        else
                            reportSpecificInfo = tbReportName.Text + "(" + radNoOfDays.Value + " days)";
                    else
                        reportSpecificInfo = tbReportName.Text + "(" + this.rdFrom.DbSelectedDate.ToString()
                            + ";" + this.rdTo.DbSelectedDate.ToString() + ")";
                }
                else
                {
                    // Here Enum.Parse gets the whole ListValue, so a value that holds a ':' would
                    // throw.
                    ReportType reportType =
                       (ReportType)Enum.Parse(typeof(ReportType), listValue);

                    if (ReportType.PasswordSoonToExpire == reportType)
                        reportSpecificInfo = tbReportName.Text + "(" + radNoOfDays.Value + " days)";
                    else if (ReportType.InactiveUsers == reportType)
                    {
                        // The mode suffix is added only when more than one domain controller is
                        // reported. The single-controller string matches the expiry format.
                        if (isMultiDC)
                            if (rbtnQuickMode.Checked)
                                reportSpecificInfo = tbReportName.Text + "(" + radNoOfDays.Value + " days;" + InactiveReportMode.Quick + ")";
                            else
                                reportSpecificInfo = tbReportName.Text + "(" + radNoOfDays.Value + " days;" + InactiveReportMode.Accuracy + ")";
                        else
                            reportSpecificInfo = tbReportName.Text + "(" + radNoOfDays.Value + " days)";
                    }
                    else
                        reportSpecificInfo = tbReportName.Text + "(" + this.rdFrom.DbSelectedDate.ToString()
                            + ";" + this.rdTo.DbSelectedDate.ToString() + ")";
                }
                // The result is returned through session. The client script that closes the pop-up
                // passes no arguments.
                Session["reportNameAndIndex"] = reportSpecificInfo;

                // This holds "Type:index" from the add setup or the list value from the edit
                // setup. If neither ran on this request's page, it is whatever the attribute held
                // before.
                Session["reportNameTypeList"] = lblType.Attributes["ReportType"];
                RadAjaxManager.GetCurrent(this.Page).ResponseScripts.Add(
                           "closeDateTimePickerBox();");
            }
            else
            {
                //Need to check whether the edit operation is valid, if true, do the update on the Listbox and then RefreshListBox()
                string validationInfo = string.Empty;
                // In edit mode ListValue must be a bare ReportType name, since it is parsed
                // without splitting.
                ReportType reportType =
                    (ReportType)Enum.Parse(typeof(ReportType), listValue);
                if (Constants.isDebugEnabled)
                    Tracer.Log(reportType.ToString());
                switch (reportType)
                {
                    case ReportType.ADSecRevu:
                    case ReportType.ChgPwdSch:
                    case ReportType.ChgPwdLog:
                    case ReportType.AdmActj:
                    case ReportType.SelfServiceSch:
                    case ReportType.SelfServiceLog:
                    case ReportType.PasswordResetSch:
                    case ReportType.PasswordResetLog:
                    case ReportType.IdentityActivities:
                    case ReportType.ECRIdentityActivities:
                    case ReportType.IdentityActivitiesBackup:
                    case ReportType.ECRIdentityActivitiesBackup:
                        {//need to validate both the from and to date
                            // The branch is taken when at least one picker yields text. Both
                            // values are then stored in session and joined as "Type:from;to".
                            if (!string.IsNullOrEmpty(this.rdFrom.DbSelectedDate.ToString()) || !string.IsNullOrEmpty(this.rdTo.DbSelectedDate.ToString()))
                            {
                                this.Session["DateTimeFrom"] = this.rdFrom.DbSelectedDate.ToString();
                                this.Session["DateTimeTo"] = this.rdTo.DbSelectedDate.ToString();
                                validationInfo = reportType + ":" + this.rdFrom.DbSelectedDate.ToString()
                                        + ";" + this.rdTo.DbSelectedDate.ToString();
                            }
                            else//No valid DateTime is specified
                                RadAjaxManager.GetCurrent(this.Page).ResponseScripts.Add("radalert('"
                                        + GetGlobalResourceObject("CommonWord", "DateRangeEmpty") + "','400','100');");
                            break;
                        }
                    case ReportType.PasswordSoonToExpire:
                        {
                            // For example, 14 days gives "SoonToExpiredUsers:14". Empty text shows
                            // the alert and leaves validationInfo empty.
                            if (!string.IsNullOrEmpty(this.radNoOfDays.Text))
                            {
                                this.Session["NoOfDays"] = this.radNoOfDays.Text;
                                validationInfo = reportType + ":" + this.radNoOfDays.Text;
                            }
                            else//invalid input
                                RadAjaxManager.GetCurrent(this.Page).ResponseScripts.Add(
                                        "radalert('" + GetGlobalResourceObject("CommonWord", "DateRangeEmpty") + "','400','100');");
                            break;
                        }
                    case ReportType.InactiveUsers:
                        {
                            // This appends the quick-mode flag as bool text, so 30 days in quick
                            // mode gives "InactiveUsers:30;True". The day count is not checked
                            // here.
                            validationInfo = reportType + ":" + this.radNoOfDays.Text + ";" + rbtnQuickMode.Checked;
                            this.Session["NoOfDays"] = this.radNoOfDays.Text;
                            break;
                        }
                }
                // The refresh script runs even after an alert, carrying an empty validationInfo.
                // Types with no case above also send an empty string. JavaScriptStringEncode
                // escapes quotes and backslashes so the values stay inside the single-quoted
                // script arguments.
                RadAjaxManager.GetCurrent(this.Page).ResponseScripts.Add(
                            "closeDateTimePickerAndRefreshListBox('"
                            + HttpUtility.JavaScriptStringEncode(validationInfo) + "','"
                            + HttpUtility.JavaScriptStringEncode(reportType.ToString()) + "');");
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
    }
}
