/*
 * Hosts the report schedule page, which either lists schedules or, when the query string carries a
 * TaskID, shows the add/edit schedule control for that task. Page_Init runs first: it sends the
 * user to the invalid-connection page when there is no referrer or no domain in session, then sets
 * the public report flags from the licence data in session. Page_Load, on the first request only,
 * reads the domain's mail server settings and decides which control to show. Client AJAX requests
 * are routed to the add-schedule control for adding a mail address or refreshing its report.
 */
using System;
using System.Collections.Generic;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using ElreVan.Utilities;
using UserAccountManager.Admin.Report;
using Telerik.Web.UI;

namespace UserAccountManager.Admin.Schedules
{
    public partial class Schedule : Basic
    {
        #region Protected Members

        protected System.Web.UI.ScriptManager ScriptManager1;

        protected Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

        protected System.Web.UI.WebControls.Panel panelMessage;

        protected System.Web.UI.WebControls.Label lblMessage;

        protected SheduleReports ucSchedules;

        protected AddSchedule ucAddSchedule;
        #endregion

        public new ReportsMaster Master
        {
            // Throws InvalidCastException if the page runs under a master page of another type.
            get { return (ReportsMaster)base.Master; }
        }

        #region Events
        protected void Page_Load(object sender, EventArgs e)
        {
            if(Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());
            if (!this.Page.IsPostBack)
            {
                // Expects the session to hold the user management object and the domain value; a
                // missing one throws NullReferenceException.
                IUserManagement userMgmt = (IUserManagement)Session[Constants.UCM];
                string xml = userMgmt.GetMailServerSettingsXML(Session[Constants.DOMAIN].ToString());
                MailServerSettings settings = MailServerSettings.GetClassFromXML(xml);
                // When the settings XML yields no object, the list is shown with the warning
                // message, and any TaskID is ignored.
                if (settings == null)
                {
                    ucSchedules.Initialize();
                    panelMessage.Visible = true;
                    lblMessage.Text = base.GetGlobalResourceObject(Constants.GLOBALRESOURCES, "ReportSchedulerWarningMessage").ToString();
                }
                else if (!string.IsNullOrEmpty(Request.QueryString["TaskID"]))
                {
                    ucAddSchedule.Visible = true;
                    ucAddSchedule.EnableViewState = true;
                    // The hidden list also stops saving view state, so only the add-schedule
                    // control carries state across postbacks.
                    ucSchedules.Visible = false;
                    ucSchedules.EnableViewState = false;
                    ucAddSchedule.Initialize(Request.QueryString["TaskID"]);
                }
                else
                    ucSchedules.Initialize();
            }
            // Set on every request, postbacks included.
            Master.SelectedPage = 1;
            if (Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }
        private void Redirect()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // The whole session is cleared, then the current path and query are stored again so
            // that the requested page is known after the redirect. Response.Redirect ends the
            // response, so nothing after it runs.
            Session.Clear();
            Session[UserPasswordSelfServiceCommon.Constants.PAGEURL] = Request.Url.PathAndQuery;
            if (Constants.isDebugEnabled)
                Tracer.Log("Requested URL==");
            if (Constants.isDebugEnabled)
                Tracer.Log("Redirecting URL to ==" + UserPasswordSelfServiceCommon.Constants.URL_REDIRECT_IF_INVALID_CONNECTION);
            Response.Redirect(UserPasswordSelfServiceCommon.Constants.URL_REDIRECT_IF_INVALID_CONNECTION);
        }
        /// <summary>
        /// These flags start false for each request, since a new page object is built per request,
        /// and only ValidateLicense sets them.
        /// </summary>
        public bool ShowHelpDeskReports;
        public bool ShowSelfServiceReports;
        public bool EnableReports;
        public bool EnableHelpDeskReports;
        public bool EnableSelfServiceReports;
        public bool AllowToSchedule;
        protected void Page_Init(object sender, EventArgs e)
        {
            // Runs before Page_Load. A request with no referrer, such as a typed or bookmarked
            // URL, or a session without a domain key is sent away before the licence check.
            if (null == Request.UrlReferrer || Session[Constants.SESSION_DOMAINKEY] == null)
                Redirect();
            ValidateLicense();
        }

        public AddSchedule UCAddSchedule
        {
           get { return ucAddSchedule; }
        }
        private void ValidateLicense()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            Dictionary<LicenseFeatureTypes, LicenseStatus> licenseTypeInfo = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session[UserPasswordSelfServiceCommon.Constants.LICENSETYPEINFO];
            if (licenseTypeInfo == null)
            {
                // Without the licence dictionary, the numeric licence type must be in session, and
                // a missing value throws on the cast. Reports and scheduling are then enabled
                // outright, and each functional mode only turns on its own show and enable flags.
                int type = (int)Session[Constants.SESSION_LICENSETYPE];
                AllowToSchedule = EnableReports = true;
                List<FunctionalMode> licenseFeatureType = GeneralSettings.GetLicenseFeatureType(type);
                foreach (FunctionalMode l in licenseFeatureType)
                {
                    switch (l)
                    {
                        
                        case FunctionalMode.IT360:
                            // IT360 on its own redirects; combined with other modes it is skipped.
                            if (1 == licenseFeatureType.Count)
                                Response.Redirect(Constants.URL_REDIRECT_IF_INVALID_CONNECTION);
                            break;
                        case FunctionalMode.HelpDesk:
                            ShowHelpDeskReports = true;
                            EnableHelpDeskReports = true;
                            break;
                        case FunctionalMode.SelfService:
                            ShowSelfServiceReports = true;
                            EnableSelfServiceReports = true;
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                // A licence holding only the configuration wizard feature, or lacking the Reports
                // feature, leaves the page.
                if (1 == licenseTypeInfo.Keys.Count && licenseTypeInfo.ContainsKey(LicenseFeatureTypes.ConfigurationWizard))
                    Response.Redirect(Constants.URL_REDIRECT_IF_INVALID_CONNECTION);
                else if (!licenseTypeInfo.ContainsKey(LicenseFeatureTypes.Reports))
                    Response.Redirect(Constants.URL_REDIRECT_IF_INVALID_CONNECTION);
                System.Collections.Generic.Dictionary<LicenseFeatureTypes, LicenseStatus>.Enumerator o = licenseTypeInfo.GetEnumerator();
                while (o.MoveNext())
                {
                    switch (o.Current.Key)
                    {
                        case LicenseFeatureTypes.AdManagement:
                        case LicenseFeatureTypes.SelfService:
                            ShowSelfServiceReports = true;
                            // The flag turns true once any matching feature is Valid or Limitation
                            // and then stays true. So an expired AdManagement entry and a valid
                            // SelfService entry enable self-service reports in either enumeration
                            // order.
                            EnableSelfServiceReports = EnableSelfServiceReports ? EnableSelfServiceReports : o.Current.Value == LicenseStatus.Valid || o.Current.Value == LicenseStatus.Limitation;
                            // AllowToSchedule ends true when any of the three enable flags turns
                            // true; this branch never sets it back to false.
                            AllowToSchedule = AllowToSchedule ? AllowToSchedule : EnableSelfServiceReports;
                            break;
                        case LicenseFeatureTypes.HelpDesk:
                            ShowHelpDeskReports = true;
                            EnableHelpDeskReports = EnableHelpDeskReports ? EnableHelpDeskReports : o.Current.Value == LicenseStatus.Valid || o.Current.Value == LicenseStatus.Limitation;
                            AllowToSchedule = AllowToSchedule ? AllowToSchedule : EnableHelpDeskReports;
                            break;
                        case LicenseFeatureTypes.Reports:
                            EnableReports = EnableReports ? EnableReports : o.Current.Value == LicenseStatus.Valid || o.Current.Value == LicenseStatus.Limitation;
                            AllowToSchedule = AllowToSchedule ? AllowToSchedule : EnableReports;
                            break;
                        default:
                            break;
                    }
                }
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            // Arguments are a prefix plus data. Only the addMail prefix is cut off, so addMail
            // followed by an address passes just the address. The return keeps one
            // argument from triggering both actions, and arguments with neither prefix are
            // ignored.
            if (e.Argument.StartsWith("addMail"))
            {
                ucAddSchedule.AddMailAddress(e.Argument.Substring("addMail".Length));
                return;
            }
            if (e.Argument.StartsWith("refreshReport"))
                ucAddSchedule.UpdateScheduleReport();
        }
        #endregion
    }
}
