/*
 * Builds an admin dashboard from session state: four pie charts of user counts and a repeater of
 * audit log rows chosen from a combo box. On the first non-callback GET, OnLoad binds the charts,
 * then fills the audit combo box from the license data in session, then loads the audit rows for
 * the selected item. The two refresh handlers rebuild the charts, and the chart click handlers
 * redirect based on each slice's postback value. Every step reads the IUserManagement object and
 * other values stored in session, so those entries must exist before the page is used.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using Telerik.Web.UI;
using System.Collections.Generic;
using System.Security;
using Telerik.Web.UI.GridExcelBuilder;
using ElreVan.Utilities;

namespace UserAccountManager.Admin
{
    public partial class WebForm1 : Basic
    {
        // Names of the two series that each dashboard chart declares.
        private const string TYPE_ENROLLED = "Enrolled";
        private const string TYPE_NOT_ENROLLED = "NotEnrolled";
        /// <summary>
        /// Runs from the Load event that base.OnLoad raises at the end of the OnLoad override, so
        /// on a first request the charts, combo box and audit rows are already set up when this
        /// runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(Request.Url.ToString());

            IUserManagement userManagement =
                    (IUserManagement)Session[ServerSideConstants.UserManagement];

            if (!this.Page.IsPostBack)
            {
                // Updating selected tab in header
                Header master = (Header)this.Master;
                // The tab is set only on the first request; on postbacks the header keeps whatever
                // selection its own state restored.
                master.SelectedPage = 0;

            }

            if (Constants.isDebugEnabled) Tracer.LogExit(Request.Url.ToString());

        }

        /// <summary>
        /// Sets click and tooltip values on each chart, fetches all counts in one GetChartData
        /// call, then binds each chart to two labelled slices. Both the first page load and the
        /// refresh handlers call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IntializeChart()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            IUserManagement userManagement =
                    (IUserManagement)Session[ServerSideConstants.UserManagement];

            //setting postback value
            Chart1.Series[TYPE_ENROLLED].PostBackValue = ReportPages.DefaultDetails;
            // The Click handlers parse PostBackValue with int.Parse, so these ReportPages values
            // must be numeric text or a click throws.
            Chart1.Series[TYPE_ENROLLED].LegendPostBackValue = ReportPages.DefaultPWDExpDetails;
            // #PERCENT and #LEGENDTEXT are Chart Controls keywords that are replaced at render
            // time with the slice's share and its legend text. The resource string only supplies
            // the words around them.
            Chart1.Series[TYPE_NOT_ENROLLED].ToolTip = string.Concat("#PERCENT ", this.GetLocalResourceObject("utlpoint_pwnotenrolledcount_tooltip").ToString());
            Chart1.Series[TYPE_NOT_ENROLLED].LegendToolTip = string.Concat("#PERCENT ", this.GetLocalResourceObject("utlpoint_pwnotenrolledcount_tooltip").ToString(), " #LEGENDTEXT");

            Chart2.Series[TYPE_ENROLLED].PostBackValue = ReportPages.DefaultDetails;
            Chart2.Series[TYPE_ENROLLED].LegendPostBackValue = ReportPages.DefaultDisabledDetails;
            Chart2.Series[TYPE_ENROLLED].ToolTip = string.Concat("#PERCENT ", this.GetLocalResourceObject("utlpoint_enabledusers_tooltip").ToString());
            Chart2.Series[TYPE_NOT_ENROLLED].LegendToolTip = string.Concat("#PERCENT ", this.GetLocalResourceObject("utlpoint_disabledusers_tooltip").ToString(), " #LEGENDTEXT");

            Chart3.Series[TYPE_ENROLLED].PostBackValue = ReportPages.DefaultDetails;
            Chart3.Series[TYPE_ENROLLED].LegendPostBackValue = ReportPages.DefaultLockedDetails;
            Chart3.Series[TYPE_NOT_ENROLLED].ToolTip = string.Concat("#PERCENT ", this.GetLocalResourceObject("utlpoint_lockedusers_tooltip").ToString());
            Chart3.Series[TYPE_NOT_ENROLLED].LegendToolTip = string.Concat("#PERCENT ", this.GetLocalResourceObject("utlpoint_lockedusers_tooltip").ToString(), " #LEGENDTEXT");

            Chart4.Series[TYPE_ENROLLED].PostBackValue = ReportPages.DefaultDetails;
            Chart4.Series[TYPE_ENROLLED].LegendPostBackValue = ReportPages.DefaultPWDExpDetails;
            Chart4.Series[TYPE_NOT_ENROLLED].ToolTip = string.Concat("#PERCENT ", this.GetLocalResourceObject("utlpoint_pwexpusersdetected_tooltip").ToString());
            Chart4.Series[TYPE_NOT_ENROLLED].LegendToolTip = string.Concat("#PERCENT ", this.GetLocalResourceObject("utlpoint_pwexpusersdetected_tooltip").ToString(), " #LEGENDTEXT");

            // DomainName, LoggedInUser and ServerName must be in session, because calling ToString
            // on a missing entry throws NullReferenceException before any chart is bound.
            object domainName = Session[ServerSideConstants.DomainName];
            int penrolledUsers = 0, penrolledOutofPolicyUsers = 0;
            int userEnabled = 0, userDisabled = 0;
            int userLocked = 0, userUnLocked = 0;
            int userexpiredPassword = 0, totalUsers = 0;
            SecureString scPassword = (SecureString)Session[ServerSideConstants.ePassword];
            // The stored SecureString is turned into a plain string because GetChartData takes the
            // password as a string argument.
            string UserPassword = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetPasswordStringFromSecureString(scPassword);
            string loggedInUser = Session[ServerSideConstants.LoggedInUser].ToString();
            string serverName = Session[ServerSideConstants.ServerName].ToString();
            // All eight counters are filled through ref parameters in this single call; any
            // counter the call does not set stays at 0.
            userManagement.GetChartData(domainName.ToString(), ref penrolledUsers, ref penrolledOutofPolicyUsers, ref userEnabled, ref userDisabled, ref userexpiredPassword, ref totalUsers, ref userLocked, ref userUnLocked, loggedInUser, serverName, UserPassword);

            // Labels pair with values by position, so the first label names the first slice in y11
            // and the second names the second.
            string[] x1 = new string[] { 
                this.GetLocalResourceObject("utlpoint_enrolledusers_text").ToString(),
                this.GetLocalResourceObject("utlpoint_notenrolledusers_text").ToString() };

            double[] y11 = new double[] { penrolledUsers, penrolledOutofPolicyUsers };

            // DataBindXY takes one array per Y value. Wrapping y11 in an outer array gives one Y
            // value per point, so this binds two points.
            Chart1.Series[TYPE_ENROLLED].Points.DataBindXY(x1, new[] { y11 });
            // A legend is added on every call, including each refresh.
            Chart1.Legends.Add("chart1Legend");

            string[] x2 = new string[] { 
                this.GetLocalResourceObject("utlpoint_enableds_text").ToString(),
                this.GetLocalResourceObject("utlpoint_disableds_text").ToString() };

            double[] y2 = new double[] { userEnabled, userDisabled };

            Chart2.Series[TYPE_ENROLLED].Points.DataBindXY(x2, new[] { y2 });
            Chart2.Legends.Add("chart2Legend");

            string[] x3 = new string[] { 
                this.GetLocalResourceObject("utlpoint_lockeds_text").ToString(),
                this.GetLocalResourceObject("utlpoint_unlockeds_text").ToString() };

            double[] y3 = new double[] { userLocked, userUnLocked };

            Chart3.Series[TYPE_ENROLLED].Points.DataBindXY(x3, new[] { y3 });
            Chart3.Legends.Add("chart3Legend");

            string[] x4 = new string[] { 
                this.GetLocalResourceObject("utlpoint_passwordexpiredusers_text").ToString(),
                this.GetLocalResourceObject("utlpoint_passwordnotexpiredusers_text").ToString() };

            // The second slice is derived rather than fetched. For example, totalUsers 120 and
            // userexpiredPassword 15 give slices of 15 and 105.
            double[] y4 = new double[] { userexpiredPassword, totalUsers - userexpiredPassword };

            Chart4.Series[TYPE_ENROLLED].Points.DataBindXY(x4, new[] { y4 });
            Chart4.Legends.Add("chart4Legend");

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// SetChartData is called before IntializeChart, which then reads the counts again through
        /// GetChartData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void lnlBtnRefreshChart_Click(object sender, EventArgs e)
        {
            IUserManagement userManagement =
                    (IUserManagement)Session[ServerSideConstants.UserManagement];

                userManagement.SetChartData();
                IntializeChart();
          
        }
        /// <summary>
        /// Disabling and enabling charts
        /// </summary>
        /// <param name="enable"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableDisableCharts(bool enable)
        {
        }
        /// <summary>
        /// Fills ddlAuditMode and sets enrollChart visibility in two passes. The first pass works
        /// from the numeric license type. If a feature-license dictionary is in session, the second
        /// pass throws away the first pass's result and rebuilds it from that dictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void validateLicense()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // New item objects are created on every call, so the Contains checks below only stop
            // the same item from being added twice within this call.
            RadComboBoxItem all = new
               RadComboBoxItem("All", AuditType.All.ToString());
            RadComboBoxItem UMall = new
               RadComboBoxItem(this.GetLocalResourceObject("UMLogs_text").ToString(), AuditType.SelfService.ToString());
            RadComboBoxItem PWall = new
               RadComboBoxItem(this.GetLocalResourceObject("PWLogs_text").ToString(), AuditType.PWLogs.ToString());

            // Session["InstalledFeaturesCode"] must hold a boxed int; the unboxing cast throws on null or
            // any other type.
            int licenseType = (int)Session["InstalledFeaturesCode"];
            Dictionary<LicenseFeatureTypes, LicenseStatus> featuredLicenses = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session[ServerSideConstants.FeatureLicenses];
            enrollChart.Visible = false;
            // The chart starts hidden and is shown only when a mode below turns it on.
            FunctionalMode[] featureTypes = GeneralSettings.GetLicenseFeatureType(licenseType).ToArray();

            foreach (FunctionalMode featureType in featureTypes)
            {
                switch (featureType)
                {
                    // Password licensing adds the password-log item and the All item.
                    case FunctionalMode.PasswordManagement:
                        ddlAuditMode.Items.Add(PWall);
                        if (!(ddlAuditMode.Items.Contains(all)))
                            ddlAuditMode.Items.Add(all);
                        break;
                    case FunctionalMode.SelfService:
                        enrollChart.Visible = true;
                        if (!(ddlAuditMode.Items.Contains(UMall)))
                            ddlAuditMode.Items.Add(UMall);
                        if (!(ddlAuditMode.Items.Contains(all)))
                            ddlAuditMode.Items.Add(all);
                        break;
                    case FunctionalMode.Unified:
                        if (!(ddlAuditMode.Items.Contains(UMall)))
                            ddlAuditMode.Items.Add(UMall);
                        // GetHashCode on an int-based enum returns its underlying value, so this
                        // compares the stored license type with Unified's numeric value. Renaming
                        // UMall still works after it was added because the collection holds that
                        // same object.
                        if (licenseType == FunctionalMode.Unified.GetHashCode())
                            UMall.Text = "Common";
                        if (!(ddlAuditMode.Items.Contains(all)))
                            ddlAuditMode.Items.Add(all);
                        break;
                }
            }

            // When the dictionary exists, the chart visibility, the combo items and the reporting
            // links are all reset here and then rebuilt from its keys alone.
            if (featuredLicenses != null)
            {
                enrollChart.Visible = false;

                //Remove Existing items from the RadComboBox.
                ddlAuditMode.Items.Clear();

                //Enable/Disable Reporting
                EnableDisableReporting(false);


                // Keys are copied to an array first, so the loop works over a fixed snapshot of
                // the keys.
                foreach (LicenseFeatureTypes license in featuredLicenses.Keys.ToArray())
                {
                    // Every case except Unified ends with continue, which skips the All step after
                    // the switch. For example, keys {Enrollment, PasswordManagement} give the UM
                    // and PW items and the chart, but no All item.
                    switch (license)
                    {
                        //When License is UM
                        case (LicenseFeatureTypes.UserManagement):
                            {
                                //its specified to higher priority feature license. 
                                continue;
                            }
                        case LicenseFeatureTypes.Enrollment:
                        case LicenseFeatureTypes.Administration:
                            {
                                enrollChart.Visible = true;
                                if (!ddlAuditMode.Items.Contains(UMall))
                                    ddlAuditMode.Items.Add(UMall);
                                continue;
                            }
                        case LicenseFeatureTypes.AdvancedMonitoring:
                            {
                                if (!ddlAuditMode.Items.Contains(UMall))
                                    ddlAuditMode.Items.Add(UMall);
                                continue;
                            }
                        case LicenseFeatureTypes.PasswordManagement:
                            {
                                if (!ddlAuditMode.Items.Contains(PWall))
                                    ddlAuditMode.Items.Add(PWall);
                                continue;
                            }
                        case LicenseFeatureTypes.Unified:
                            {
                                //Enable/Disable Reporting
                                EnableDisableReporting(featuredLicenses[license] == LicenseStatus.Licensed ||
                                                       featuredLicenses[license] == LicenseStatus.Trial);
                                break;
                            }
                        default:
                            continue;

                    }

                    // Only the Unified case reaches this line, so All appears only when that key
                    // is present.
                    if (!(ddlAuditMode.Items.Contains(all)))
                        ddlAuditMode.Items.Add(all);
                }
            }

            // Selecting the first item gives OnLoad a SelectedValue to parse. With no items,
            // nothing is selected and the parse in OnLoad throws, which OnLoad catches and logs.
            if (ddlAuditMode.Items.Count > 0)
                ddlAuditMode.Items[0].Selected = true;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        /// <summary>
        /// Toggle reporting featuers
        /// </summary>
        /// <param name="enable"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableDisableReporting(bool enable)
        {
            // Disabling detaches the four chart Click handlers so slice clicks no longer run them.
            // Passing true does not attach them again.
            if (!enable)
            {
                #region Once if we removed all charts event handling for them
                Chart1.Click -= new ImageMapEventHandler(this.Chart1_Click);
                Chart2.Click -= new ImageMapEventHandler(this.Chart2_Click);
                Chart3.Click -= new ImageMapEventHandler(this.Chart3_Click);
                Chart4.Click -= new ImageMapEventHandler(this.Chart4_Click);
                #endregion
            }
            // All six report links follow the same flag.
            lnkDisbleUsr.Enabled = enable;
            lnkEnabledUsr.Enabled = enable;
            lnkLockedUsr.Enabled = enable;
            lnkMore.Enabled = enable;
            lnkPassExpUsers.Enabled = enable;
            lnkUnlockUsr.Enabled = enable;
        }
        /// <summary>
        /// Session.Clear runs before the error marker is written, so the marker is the only entry
        /// left for the next page. Response.Redirect with one argument ends the response by
        /// throwing ThreadAbortException, so the caller's following code does not run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Redirect()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(Request.Url.ToString());
            Session.Clear();
            Session[ServerSideConstants.SessionError] = Constants.ErrorInvalidSession;
            if (Constants.isDebugEnabled) Tracer.LogExit(Constants.ErrorInvalidSession);
            Response.Redirect(ReportPages.Login);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ddlAuditMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Combo values are AuditType names written by ToString, so the case-insensitive parse
            // maps them back to the enum; an empty or unknown value throws.
            AuditType type = (AuditType)Enum.Parse(typeof(AuditType), ddlAuditMode.SelectedValue, true);
            LoadAuditData(type);
        }

        /// <summary>
        /// Loads the specified audit type into data grid.
        /// </summary>
        /// <param name="auditType">Audit type</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadAuditData(AuditType auditType)
        {
            // Builds the grid header and the row templates from the returned DataTable's own
            // columns, then binds the rows.
            IUserManagement userManagement = (IUserManagement)Session[ServerSideConstants.UserManagement];

            DataTable dt = userManagement.LoadAuditData(auditType);

            List<string> columnsList = new List<string>();

            // Collecting the names once means the header and both row templates get the same
            // column order.
            foreach (DataColumn column in dt.Columns)
                columnsList.Add(column.ColumnName);

            // Create Header template and set it to div.
            divHeadRotator.InnerHtml = RotatorTemplate.GetHeaderTemplate(columnsList.ToArray());

            // Set the column names in rotator
            repeaterAudits.ItemTemplate = new RotatorTemplate(columnsList.ToArray(), auditType, false);
            // The last argument is false for ordinary rows and true for alternating rows; both
            // templates receive the same columns and audit type.
            repeaterAudits.AlternatingItemTemplate = new RotatorTemplate(columnsList.ToArray(), auditType, true);
            repeaterAudits.DataSource = dt;
            repeaterAudits.DataBind();
        }
        /// <summary>
        /// On chart hover cursor x_cord and y_cord positions 
        /// of the data point that was clicked on a chart would be read and the postback value from Chart2.Series.PostBackValue 
        /// property is read from the value of the clicked series. Which decides the navigation .. 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Chart1_Click(object sender, ImageMapEventArgs e)
        {
            // int.Parse throws on a non-numeric PostBackValue. A value of 0 redirects with the
            // query string, and any other value goes to the plain management page.
            int valueToCheck = int.Parse(e.PostBackValue);

            if (valueToCheck == 0)
            {
                Response.Redirect(ReportPages.ADUserManagement + "?LV=IoADUserLic");
                return;
            }
            //// To maintain the security, do not redirect to specific page
            //// always open default management page
            Response.Redirect(ReportPages.ADUserManagement);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Chart2_Click(object sender, ImageMapEventArgs e)
        {
            // Follows the same rules as Chart1_Click: 0 adds the query string, and any other
            // number opens the plain page.
            int valueToCheck = int.Parse(e.PostBackValue);

            if (valueToCheck == 0)
            {    
                Response.Redirect(ReportPages.ADUserManagement + "?LV=IoADUserLic");
                return;
            }
            //// To maintain the security, do not redirect to specific page
            //// always open default management page
            Response.Redirect(ReportPages.ADUserManagement);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Chart3_Click(object sender, ImageMapEventArgs e)
        {
            // Follows the same routing as Chart1_Click.
            int valueToCheck = int.Parse(e.PostBackValue);

            if (valueToCheck == 0)
            {
                Response.Redirect(ReportPages.ADUserManagement + "?LV=IoADUserLic");
                return;
            }

            //// To maintain the security, do not redirect to specific page
            //// always open default management page
            Response.Redirect(ReportPages.ADUserManagement);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Chart4_Click(object sender, ImageMapEventArgs e)
        {
            int valueToCheck = int.Parse(e.PostBackValue);

            if (valueToCheck == 0)
            {
                Response.Redirect(ReportPages.ADUserManagement + "?LV=IoADUserLic");
                return;
            }
            // Unlike the other charts, a non-zero value stays on this page and rebinds the charts.
            IntializeChart();
        }

        /// <summary>
        /// To check if the session is proper and cursor is redirected to login window if session is invalid
        /// </summary>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoad(EventArgs e)
        {
            // Runs on every request. A missing referrer or missing user details clears the session
            // and ends the response through Redirect, so nothing below runs.
            if (null == Request.UrlReferrer || Session[ServerSideConstants.UserDetails] == null) Redirect();

            // Order matters: validateLicense must fill and select ddlAuditMode before its
            // SelectedValue is parsed. Callbacks and postbacks skip all three steps.
            if (!this.Page.IsCallback && !this.Page.IsPostBack)
            {              
                #region Charts
                IntializeChart();
                #endregion
                #region License
                validateLicense();
                #endregion License
                #region LoadGridData
                // A failure while loading audit rows is only logged, so the page still renders
                // with its charts.
                try
                {
                    AuditType type = (AuditType)Enum.Parse(typeof(AuditType), ddlAuditMode.SelectedValue, true);
                    LoadAuditData(type);
                }
                catch (Exception ex)
                {
                    Tracer.LogException(ex);
                }
            #endregion
            }
            // This call raises the Load event, which runs Page_Load after the setup above.
            base.OnLoad(e);

        }

        /// <summary>
        /// Does the same as lnlBtnRefreshChart_Click for the image button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void imgRefresh_Click(object sender, ImageClickEventArgs e)
        {
            IUserManagement userManagement =
                    (IUserManagement)Session[ServerSideConstants.UserManagement];

            userManagement.SetChartData();
            IntializeChart();
        }
    }
}
