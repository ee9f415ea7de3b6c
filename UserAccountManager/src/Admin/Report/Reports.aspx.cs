/*
 * Drives the report page by turning licence data and user actions into report requests. On the
 * first request, the licence data kept in session decides which top-level groups of the report
 * tree are removed, re-added, shown or enabled. Tree clicks and client AJAX arguments then map a
 * report code to a ReportType or to an inactive-accounts request. The matching management or help
 * desk service is called with connection values read from session, and the resulting DataTable and
 * a localized title go to the grid user control. Session must already hold the credentials,
 * service objects and settings; a missing referrer or missing credentials clear the session and
 * send the browser to the admin login page.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Web.Security;
using System.Data;
using System.Linq;

using Telerik.Web.UI;
using ElreVan.Utilities;
using UserAccountManager;
using UserPasswordSelfServiceInterface;
using UserPasswordSelfServiceCommon;
using ElreVan.ElreVanSystem.Security;
using UserAccountManager.Admin.Schedules;
using UserAccountManager.Admin.Report;

namespace UserAccountManager.Admin.Report
{
    /// <summary>
    /// Shows the system's reports
    /// </summary>
    public class Reports : Basic
    {
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected RadAjaxManager RadAjaxManager1;
        protected RadAjaxLoadingPanel RadAjaxLoadingPanel1;
        protected RadFormDecorator RadFormDecorator1;
        /// <summary>
        /// Cleared on every load and set to Q only when a node is preselected from the query
        /// string.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hidFirstLoad;
        protected RadSplitter RadSplitter1;
        protected RadPane RadPane1;
        protected RadTreeView rtvReports;
        protected RadSplitBar RadSplitBar1;
        protected RadPane RadPane2;
        protected System.Web.UI.WebControls.Panel pnlReportSection;
        protected System.Web.UI.WebControls.HyperLink hpExReports;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ucDiv;
        /// <summary>
        /// Grid user control that receives every report's table and title and also regenerates
        /// reports from AJAX arguments.
        /// </summary>
        protected GridViewUserControl gvUserControl;
        protected System.Web.UI.WebControls.HiddenField hidName;
        protected RadWindowManager RadWindowManager1;
        protected RadWindow radWindow;
        protected RadScriptBlock RadScriptBlock1;

        /// <summary>
        /// Gets the treeview control used in the Reports.aspx
        /// </summary>
        /// <value>The rtv reports.</value>
        public RadTreeView RtvReports
        {
            get { return rtvReports; }
        }

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(Request.Url.ToString());

            //Always Clear first Variable
            hidFirstLoad.Value = string.Empty;
            // A request with no referrer is treated like a missing login; Response.Redirect ends
            // the response by throwing ThreadAbortException, so nothing after it runs.
            if (null == Request.UrlReferrer) Redirect();
            Master.SelectedPage = 0;
            if (null == Session["serviceAccountName"])
            {
                if (Constants.isDebugEnabled) Tracer.Log("Session[\"serviceAccountName\"] was null. Response.Redirected to Login ");
                Redirect();

            }
            IUserManagement management = (IUserManagement)Session["userManagementInterface"];

            // Licence filtering and query-string preselection run only on the first request; later
            // postbacks work with the tree as the control restored it.
            if (!Page.IsPostBack)
            {
                string queryNode = Request.QueryString[Constants.QSNode];
                ValidateLicense();
                if (!string.IsNullOrEmpty(queryNode))
                {
                    // Node values are the numeric report codes, as the AJAX handler's lookups
                    // show. When Self Update is the only licensed feature, the lookup is replaced
                    // by the SelfUpdate node, matched case-insensitively through the second
                    // argument, whatever the query string asked for.
                    RadTreeNode node = rtvReports.FindNodeByValue(queryNode);
                    //Additional check for Self Update. Otherwise it will show blank
                    if (SelfUpdateAloneLicensed()) node = rtvReports.FindNodeByValue(FunctionalMode.SelfUpdate.ToString(), true);
                    // If no node matches, nothing is selected and hidFirstLoad stays empty.
                    if (null!=node )                    
                    {
                        node.Selected = true;
                        //Flag this page to make GridView Visible = false
                        hidFirstLoad.Value = "Q";
                    }

                }

            }
            if (Constants.isDebugEnabled) Tracer.LogExit(Request.Url.ToString());
        }

        /// <summary>
        /// Returns true when Self Update is the only licensed feature. With no registered licence
        /// it compares the installed features code from the general settings file with SelfUpdate.
        /// Otherwise it collects the distinct feature types from the licence details and returns
        /// true only when the single type present is ResetPasswordOwn. Example: details
        /// ResetPasswordOwn, ResetPasswordOwn give one type, so true; ResetPasswordOwn plus
        /// HelpDesk give two, so false.
        /// </summary>
        private bool SelfUpdateAloneLicensed()
        {
            bool isSelfUpdateAlone = false;
            //Get the Management
            IUserManagement management = (IUserManagement)Session["userManagementInterface"];

            //Get the Registered License
            ServiceCodes sc;
            GeneralSettings SettingsIn = GeneralSettings.GetClassFromXElement(
                management.GetGeneralSettingsXML(Session["userScopeDN"].ToString()));
            LicenseSettings registeredLicense = management.GetRegisteredLicense(out sc);
            if (null == registeredLicense) isSelfUpdateAlone =
                SettingsIn.InstalledFeaturesCode == (int)FunctionalMode.SelfUpdate;
            else
            {
                List<LicenseFeatureTypes> lft = new List<LicenseFeatureTypes>();
                foreach (LicenseFeatureParameters lfp in registeredLicense.LicDetails)
                {
                    if (!lft.Contains(lfp.LicFeatureType)) lft.Add(lfp.LicFeatureType);

                }
                isSelfUpdateAlone = lft.Contains(LicenseFeatureTypes.ResetPasswordOwn) && lft.Count == 1;
            }
            return isSelfUpdateAlone;



        }

        /// <summary>
        /// Rebuilds the top-level report groups from licence data. The password, help desk and
        /// general groups are removed first and re-added only when licensed, so their final order
        /// follows the order of the adds below. The per-feature status dictionary in session is
        /// used when present; otherwise the numeric LicenseOK value is turned into functional
        /// modes.
        /// </summary>
        private void ValidateLicense()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Null when no per-feature statuses are stored, which selects the LicenseOK branch
            // below.
            Dictionary<LicenseFeatureTypes, LicenseStatus> desiredFeatures = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session["DesiredLicenseFeatureStatus"];
            RadTreeNode ndPasswordData = rtvReports.FindNodeByValue(((int)LicenseFeatureTypes.ResetPasswordOwn).ToString());
            RadTreeNode ndHelpDesk = rtvReports.FindNodeByValue(((int)LicenseFeatureTypes.HelpDesk).ToString());
            RadTreeNode ndUserDetail = rtvReports.FindNodeByValue(((int)LicenseFeatureTypes.UserDetail).ToString());
            RadTreeNode ndGeneral = rtvReports.FindNodeByValue("792");
            bool AddGeneral = false;
            // Removing by reference keeps the node objects in the local variables, so they can be
            // added back later with their children.
            rtvReports.Nodes.Remove(ndPasswordData);
            rtvReports.Nodes.Remove(ndHelpDesk);
            rtvReports.Nodes.Remove(ndGeneral);
            // Hidden by default; only the HelpDesk or SelfService modes, or the Reporting
            // feature, turn it back on.
            gvUserControl.ShowScheduleButton = false;
            if (null == desiredFeatures)
            {

                // The unboxing expects the installed features code to be an int; a missing value throws.
                int lic = (int)Session["InstalledFeaturesCode"];
                List<FunctionalMode> ds = GeneralSettings.GetLicenseFeatureType(lic);
                foreach (FunctionalMode fm in ds)
                {
                    // Modes other than HelpDesk, SelfService and SelfUpdate add nothing to the
                    // tree.
                    switch (fm)
                    {
                        case FunctionalMode.HelpDesk:
                            {
                                rtvReports.Nodes.Add(ndHelpDesk);
                                AddGeneral = true;
                            }
                            break;
                        case FunctionalMode.SelfService:
                        case FunctionalMode.SelfUpdate:
                            {
                                //Special Case: Self-Update Alone
                                //Leave only Password Aging
                                rtvReports.Nodes.Add(ndPasswordData);
                                if (!ds.Contains(FunctionalMode.SelfService))
                                {

                                    //Remove the rest of the Child Nodes           
                                    foreach (RadTreeNode nd in ndPasswordData.Nodes) nd.Visible = false;
                                    // The one child left visible is chosen by position, so this
                                    // depends on the child order of the password group in the
                                    // markup.
                                    ndPasswordData.Nodes[7].Visible = true;
                                }
                                else AddGeneral = true;

                            }
                            break;
                    }
                }
                // The general group and the schedule button are both tied to HelpDesk or
                // SelfService being licensed.
                if (AddGeneral) rtvReports.Nodes.Add(ndGeneral);
                gvUserControl.ShowScheduleButton = AddGeneral;
                // A non-empty result from CheckLicense disables every node and hides the external
                // reports link, leaving the tree visible but unusable.
                string FlagError = CheckLicense(Session["userManagementInterface"]);
                hpExReports.Visible = string.IsNullOrEmpty(FlagError);
                foreach (RadTreeNode nd in rtvReports.GetAllNodes()) nd.Enabled = string.IsNullOrEmpty(FlagError);

            }
            else
            {
                // In this branch the user detail group appears only when Reporting is licensed,
                // and every password child starts hidden until a feature reveals it.
                rtvReports.Nodes.Remove(ndUserDetail);

                foreach (RadTreeNode nd in ndPasswordData.GetAllNodes()) nd.Visible = false;

                hpExReports.Visible = false;

                foreach (KeyValuePair<LicenseFeatureTypes, LicenseStatus> kv in desiredFeatures)
                {
                    switch (kv.Key)
                    {
                        case LicenseFeatureTypes.ResetPasswordOwn:
                        case LicenseFeatureTypes.HelpDesk:
                        case LicenseFeatureTypes.UserDetail:
                            rtvReports.Nodes.Add(ndPasswordData);
                            // A group is enabled only for Active or EnableTested; any other status
                            // leaves it in the tree but disabled.
                            ndPasswordData.Enabled = kv.Value == LicenseStatus.Active || kv.Value == LicenseStatus.EnableTested;
                            // ResetPasswordOwn reveals only its own child, looked up by the enum
                            // name and shown only when the group is enabled; HelpDesk or
                            // UserDetail reveal every child of the password group and give each
                            // the group's enabled state.
                            if (kv.Key == LicenseFeatureTypes.ResetPasswordOwn)
                            {
                                rtvReports.FindNodeByValue(LicenseFeatureTypes.ResetPasswordOwn.ToString()).Visible = true;
                                rtvReports.FindNodeByValue(LicenseFeatureTypes.ResetPasswordOwn.ToString()).Visible = ndPasswordData.Enabled;
                            }
                            else foreach (RadTreeNode nd in ndPasswordData.GetAllNodes())
                                {
                                    nd.Visible = true;
                                    nd.Enabled = ndPasswordData.Enabled;
                                }
                            break;

                        // UserMigration governs the help desk group, and all its children follow
                        // the group's enabled state.
                        case LicenseFeatureTypes.UserMigration:
                            rtvReports.Nodes.Add(ndHelpDesk);
                            ndHelpDesk.Enabled = kv.Value == LicenseStatus.Active || kv.Value == LicenseStatus.EnableTested;
                            foreach (RadTreeNode nd in ndHelpDesk.GetAllNodes()) nd.Enabled = ndHelpDesk.Enabled;
                            break;
                        // Reporting turns on scheduling and the external reports link and adds the
                        // user detail and general groups. Only the first child of the general
                        // group takes the licence status; the rest keep their markup state.
                        case LicenseFeatureTypes.Reports:
                            gvUserControl.ShowScheduleButton = true;
                            hpExReports.Visible = true;
                            AddGeneral = true;
                            rtvReports.Nodes.Add(ndUserDetail);
rtvReports.Nodes.Add(ndGeneral);
ndGeneral.Nodes[0].Enabled = kv.Value == LicenseStatus.Active || kv.Value == LicenseStatus.EnableTested;
                            ndUserDetail.Enabled = kv.Value == LicenseStatus.Active || kv.Value == LicenseStatus.EnableTested;
                            foreach (RadTreeNode nd in ndUserDetail.GetAllNodes()) nd.Enabled = ndUserDetail.Enabled;
                            break;

                    }
                } 
                if (AddGeneral) rtvReports.Nodes.Add(ndGeneral);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        
        /// <summary>
        /// Clears the whole session and then stores the requested path and query under
        /// OriginalPage, so that value survives the clear. Response.Redirect ends the response by
        /// throwing ThreadAbortException, so callers do not continue.
        /// </summary>
        private void Redirect()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            Session.Clear();
            Session["OriginalPage"] = Request.Url.PathAndQuery;
            if (Constants.isDebugEnabled) Tracer.Log("Request.Url.PathAndQuery = ");
            if (Constants.isDebugEnabled) Tracer.Log("Response.Redirect to the login page...");
            Response.Redirect("~/Admin/Login.aspx");
        }

        /// <summary>
        /// Handles the NodeClick event of the rtvReports control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Web.UI.RadTreeNodeEventArgs"/> instance containing the event data.</param>
        protected void rtvReports_NodeClick(object sender, RadTreeNodeEventArgs e)
        {
            // Every node click rebuilds the report from the node that is now selected.
            GenerateReport();

        }

        /// <summary>
        /// Generates the report selected in the tree view
        /// </summary>
        private void GenerateReport()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // This session value is passed as the server argument of every service call below; a
            // missing value fails at its first ToString.
            object ServerIP = Session["userManagementInterface"];
            if (Constants.isDebugEnabled) Tracer.Log(ServerIP.ToString());
            IUserManagement mng = (IUserManagement)Session["userManagementInterface"];
            gvUserControl.Visible = true;
            DataTable dtRes = new DataTable();
            // Enum.Parse accepts the numeric node value; with no node selected the value is empty
            // and Enum.Parse throws ArgumentException.
            UserPasswordSelfServiceCommon.ReportType rtReport =
                (UserPasswordSelfServiceCommon.ReportType)
                Enum.Parse(typeof(UserPasswordSelfServiceCommon.ReportType), rtvReports.SelectedValue);
            if (Constants.isDebugEnabled) Tracer.Log(rtReport.ToString());
            SecureString passS = (System.Security.SecureString)Session["servicePassword"];
            // The stored service password is turned into a plain string once and passed to
            // whichever service call runs.
            string passService = SecureStringUtil.GetPasswordStringFromSecureString(passS);
            // Worked out before the switch because the daily and administrator activity reports
            // query by Activity rather than by ReportType.
            Activity NonStatusActivityReport =
                gvUserControl.GetActivity(rtReport);
            IHelpDeskManagement mh = (IHelpDeskManagement)Session["iHelpDeskManagement"];
            gvUserControl.ResetUI(rtReport);

            // dtAt defaults to now and changes only for date-based reports. Title stays empty for
            // cases that set none, including the notification reports and any unlisted report
            // type; an unlisted type also keeps the empty DataTable.
            DateTime dtAt = DateTime.Now;
            String Title = string.Empty;
            switch (rtReport)
            {

                case ReportType.ExpireToday:
                case ReportType.ExpireNextSevenDays:
                case ReportType.ExpireNextThirtyDays:
                case ReportType.ExpireAgeOfMaximumPasswordAgeMinusMinimumPasswordAge:
                case ReportType.DaysSinceLastPasswordSetNow:
                case ReportType.ExpireAgeBefore:
                case ReportType.ExpireAfter:
                    // These expiry reports differ only by ReportType; the search OU and schedule
                    // service account come from session.
                    dtRes = mng.GetReport(rtReport,
                        ServerIP.ToString(),
                        Session["userScopeDN"].ToString(),
                        Session["serviceAccountName"].ToString(),
                        passService);
                    // The title is the page's local resource keyed by the enum name.
                    Title = GetLocalResourceObject(rtReport.ToString()).ToString();
                    break;

                case UserPasswordSelfServiceCommon.ReportType.SoonToExpirePasswordWithDays:
                    ReportDataPicker rdp = new ReportDataPicker();

                    // The day count comes from a new ReportDataPicker; int.Parse throws
                    // FormatException unless it is a whole number. The count also fills the
                    // title's first placeholder, so 14 puts 14 into the resource text.
                    int days = int.Parse(rdp.GetSoonToExpireDays);
                    dtRes = mng.GetReport(rtReport,
                        days,
                        ServerIP.ToString(),
                        Session["userScopeDN"].ToString(),
                        Session["serviceAccountName"].ToString(),
                        passService);
                    Title = string.Format(GetLocalResourceObject(rtReport.ToString()).ToString(), days);
                    break;


                case UserPasswordSelfServiceCommon.ReportType.ExpireNextSevenDaysEmailNotification:
                case UserPasswordSelfServiceCommon.ReportType.ExpireNextThirtyDaysEmailNotification:
                case UserPasswordSelfServiceCommon.ReportType.ExpireNextSevenDaysNoEmailNotification:
                    //Return Empty
                    dtRes = null;

                    break;



                case ReportType.ScheduleFailures:
                    // A DATE query value that parses picks the day; otherwise today is used. The
                    // same day is sent as both start and end, and the title shows it twice.
                    dtAt = DateTime.TryParse(Request.QueryString["DATE"], out dtAt) ? dtAt : DateTime.Now; ;
                    Title = string.Format(GetLocalResourceObject(rtReport.ToString()).ToString(), dtAt.ToShortDateString(), dtAt.ToShortDateString());

                    dtRes = mng.LoadScheduleFailuresAudit(dtAt, dtAt);

                    break;
                case UserPasswordSelfServiceCommon.ReportType.AccountCreatedToday:
                case UserPasswordSelfServiceCommon.ReportType.AccountDeletedToday:
                case UserPasswordSelfServiceCommon.ReportType.AccountDisabledToday:
                case UserPasswordSelfServiceCommon.ReportType.AdministratorActivityToday:
                case UserPasswordSelfServiceCommon.ReportType.PasswordChangedToday:
                case UserPasswordSelfServiceCommon.ReportType.PasswordResetToday:
                case UserPasswordSelfServiceCommon.ReportType.AccountUnlockedToday:
                    dtAt = DateTime.TryParse(Request.QueryString["DATE"], out dtAt) ? dtAt : DateTime.Now; ;
                    // Daily activity reports go to the user management service with the reporting
                    // service account and the audit success event ID from session.
                    dtRes = mng.GetReport(NonStatusActivityReport, dtAt, dtAt, ServerIP.ToString(),
                         Session["serviceAccountName"].ToString(), passService, Session["userDomain"].ToString());
                    Title = string.Format(GetLocalResourceObject(rtReport.ToString()).ToString(), dtAt.ToShortDateString(), dtAt.ToShortDateString());
                    break;
                case ReportType.AdministratorActivityByAdminYesterday:
                case ReportType.AdministratorActivityByAdminLastWeek:
                case ReportType.AdministratorActivityByAdminLastMonth:

                    dtAt = DateTime.TryParse(Request.QueryString["DATE"], out dtAt) ? dtAt : DateTime.Now; ;
                    // Per-administrator reports go to the help desk service from session, passing
                    // the AuditSuccessEnabled value. The Yesterday, LastWeek and LastMonth cases
                    // all send the single parsed day as both start and end.
                    dtRes = mh.GetReport(NonStatusActivityReport, dtAt, dtAt, ServerIP.ToString(),
                        Session["serviceAccountName"].ToString(), Session["userDomain"].ToString(),
                        passService);
                    Title = string.Format(GetLocalResourceObject(rtReport.ToString()).ToString(),
                        dtAt.ToShortDateString(), dtAt.ToShortDateString());
                    break;


            }
            // Every path ends here. The grid receives a table that may be null or empty, together
            // with the report type and title.
            gvUserControl.PopulateGridView(dtRes, rtReport, Title);

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// REFRESH clears the selection and reloads the page with no query string; RUN reloads with
        /// run=Y. Response.Redirect ends the request, so the breaks and the exit log do not run
        /// after either redirect. Other values do nothing.
        /// </summary>
        protected void rpbReportIcons_ItemClick(object sender, RadPanelBarEventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            switch (e.Item.Value)
            {
                case "REFRESH":{
                    gvUserControl.Visible = false;
                    if (null!=rtvReports.SelectedNode ) rtvReports.SelectedNode.Selected = false;
                    Response.Redirect(Constants.HubName + "Reports.aspx");
                }
                    break;
                case "RUN":
                    Response.Redirect(Constants.HubName + "Reports.aspx?run=Y");
                    break;
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Builds the inactive-accounts report from a semicolon-separated argument. The first part
        /// is the day count and must parse as an int, or int.Parse throws. On multi-DC setups the
        /// second part picks the mode: an argument starting 90;AD gives 90 days in AAD mode, and
        /// one starting 90;X gives UAD.
        /// </summary>
        private void GenerateInactiveUser(string argument)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string[] args = argument.Split(';').ToArray();


            IUserManagement mng = (IUserManagement)Session["userManagementInterface"];
            string ServerIP = Session["userManagementInterface"].ToString();
            if (Constants.isDebugEnabled) Tracer.Log(ServerIP.ToString());
            DataTable dtRes = new DataTable();
            SecureString passS = (System.Security.SecureString)Session["servicePassword"];
            string passService = SecureStringUtil.GetPasswordStringFromSecureString(passS);
            gvUserControl.Visible = true;
            // Selecting this node first matters because the grid title is built from
            // SelectedNode.Text.
            rtvReports.FindNodeByValue(((int)ReportType.AccountsUnusedForSpecifiedDays).ToString()).Selected = true;
            InactiveReportMode reportMode;
            int inacDays = int.Parse(args[0].ToString());
            // Only the multi-DC path reads args[1], so there an argument without a semicolon
            // throws IndexOutOfRangeException. A single-DC setup ignores the second part and asks
            // by ReportType.
            if (mng.IsMultiDC())
            {
                if (args[1].ToString() == "AD") reportMode = InactiveReportMode.AAD; else
                    reportMode = InactiveReportMode.UAD;
                dtRes = mng.GetReport(reportMode, inacDays,
                         ServerIP.ToString(), Session["userScopeDN"].ToString(), Session["serviceAccountName"].ToString(),
                         passService);
            }
            else dtRes = mng.GetReport(ReportType.AccountsUnusedForSpecifiedDays, inacDays,
                            ServerIP.ToString(), Session["userScopeDN"].ToString(), Session["serviceAccountName"].ToString(),
                            passService);



            gvUserControl.ResetUI(ReportType.AccountsUnusedForSpecifiedDays);

            // Title example: node text T with 90 days gives "T - 90".
            gvUserControl.PopulateGridView(dtRes, ReportType.AccountsUnusedForSpecifiedDays,
                string.Format("{0} - {1}",
                rtvReports.SelectedNode.Text, inacDays));
            if (Constants.isDebugEnabled) Tracer.LogExit();


        }


        /// <summary>
        /// Handles the AjaxRequest event of the RadAjaxManager1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Telerik.Web.UI.AjaxRequestEventArgs"/> instance containing the event data.</param>
        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            // The grid is made visible for every AJAX request. Arguments are tested in order: RUN
            // rebuilds from the selected node, ACTIVATE reruns from the DATE session value, and a
            // listed report code followed by a semicolon selects that node and hands the rest to
            // the grid control. Anything unmatched does nothing.
            gvUserControl.Visible = true;
            if (e.Argument.Equals("RUN"))
            {
                GenerateReport();
                return;
            }
            if (e.Argument.StartsWith("ACTIVATE"))
            {
                // Without a stored DATE the grid control is asked to generate with an empty
                // argument. A stored value containing Inactive goes to the inactive-accounts
                // report; any other stored value goes to the grid control. The page's From and To
                // fields come after the word as ";from;to" and are stored as that value.
                if (e.Argument.StartsWith("ACTIVATE;")) Session["DATE"] = e.Argument.Substring("ACTIVATE;".Length);
                if (Session["DATE"] != null)
                {
                    if (Session["DATE"].ToString().Contains("Inactive"))
                    {
                        GenerateInactiveUser(Session["DATE"].ToString());
                        return;
                    }

                    gvUserControl.GenerateReport(Session["DATE"].ToString());
                }
                else gvUserControl.GenerateReport(string.Empty);
                return;
            }


            // The trailing semicolon keeps codes that share leading digits apart: the prefix "1;"
            // does not match an argument starting "12;".
            if (e.Argument.StartsWith(((int)ReportType.ExpireToday).ToString() + ";" ) ||
                    e.Argument.StartsWith(((int)ReportType.ExpireNextSevenDays).ToString() + ";") ||
                e.Argument.StartsWith(((int)ReportType.ExpireNextThirtyDaysEmailNotification).ToString() + ";") ||
                    e.Argument.StartsWith(((int)ReportType.ExpireNextSevenDaysNoEmailNotification).ToString() + ";") ||
                 e.Argument.StartsWith(((int)ReportType.SoonToExpirePasswordWithDays).ToString() + ";") ||
                 e.Argument.StartsWith(((int)ReportType.ExpireNextThirtyDays).ToString() + ";") ||
                 e.Argument.StartsWith(((int)ReportType.ExpireAgeOfMaximumPasswordAgeMinusMinimumPasswordAge).ToString() + ";") ||
                 e.Argument.StartsWith(((int)ReportType.DaysSinceLastPasswordSetNow).ToString() + ";") ||
                 e.Argument.StartsWith(((int)ReportType.ExpireAgeBefore).ToString() + ";") ||
                 e.Argument.StartsWith(((int)ReportType.ExpireAfter).ToString() + ";") ||


                e.Argument.StartsWith(((int)ReportType.AccountCreatedToday).ToString() + ";") ||
                e.Argument.StartsWith(((int)ReportType.AccountDeletedToday).ToString() + ";") ||
                e.Argument.StartsWith(((int)ReportType.AccountDisabledToday).ToString() + ";") ||
                e.Argument.StartsWith(((int)ReportType.AdministratorActivityToday).ToString() + ";") ||
                e.Argument.StartsWith(((int)ReportType.PasswordChangedToday).ToString() + ";") ||
                e.Argument.StartsWith(((int)ReportType.PasswordResetToday).ToString() + ";") ||
                e.Argument.StartsWith(((int)ReportType.AccountUnlockedToday).ToString() + ";"))
            {
                string[] args = e.Argument.Split(';');
                // args[0] is the report code. FindNodeByValue returns null when the tree has no
                // such node, for example one removed by licence filtering, and setting Selected
                // then throws.
                rtvReports.FindNodeByValue(args[0]).Selected = true;
                // The grid control receives the argument with the code and its semicolon removed,
                // so "5;a;b" with code 5 becomes "a;b".
                gvUserControl.GenerateReport(e.Argument.Substring(args[0].Length + 1));
                return;
            }

            // The AccountsUnusedForSpecifiedDays code and its semicolon are removed and the remainder goes to
            // GenerateInactiveUser, so it must follow that method's days-then-mode layout.
            if (e.Argument.StartsWith(((int)ReportType.AccountsUnusedForSpecifiedDays).ToString() + ";"))
                GenerateInactiveUser(e.Argument.Substring(((int)ReportType.AccountsUnusedForSpecifiedDays).ToString().Length + 1));

        }

        /// <summary>
        /// Gets the master page
        /// </summary>
        public new ReportsMaster Master
        {
            // The cast throws InvalidCastException if the page is given a master page that is not
            // a ReportsMaster.
            get { return (ReportsMaster)base.Master; }
        }
    }
}
