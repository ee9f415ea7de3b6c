/*
 * Builds the shared header for admin pages from session data: the signed-in name, a combined
 * licence/server/trial message, the branding title and logo, and which navigation links and login
 * shortcuts are visible. On the first load, Page_Load calls ValidateLicense, which rebuilds the
 * ordered menus list, hides everything except the licence link, and then turns items back on per
 * licensed feature through ShowHideItemsByLicense. The language combo box is filled once by
 * LoadDropDownList. Changing its value saves a per-login preference through the session's
 * IUserManagement handle and then re-runs the page. Logout empties the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using System.Security;
using System.Security.AccessControl;
using System.Configuration;
using System.Web.Configuration;
using ElreVan.ElreVanSystem.Security;


namespace UserAccountManager.Admin
{
    public partial class Header : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Ordered list of the navigation links, filled by LoadMenus: 0 Home, 1 Admin, 2
        /// SelfService, 3 HelpDesk, 4 SelfUpdate, 5 Reports, 6 License, then the admin pages' own
        /// entries from 7 on: 7 MailServer, 8 SpecialInstruction, 9 PassThrough, 10 ExcludeObject,
        /// 11 SearchSettings, 12 AgentInstallation. The Basic index arrays, the hard-coded indices
        /// 4 and 6, and SelectedPage all depend on this order.
        /// </summary>
        private List<HyperLink> menus = new List<HyperLink>();

        /// <summary>
        /// Runs before the content page's Page_Load. Admin/Login.aspx keeps its scope under
        /// "userScopeDN" and "userManagementInterface" before anyone signs in, so a signed-out
        /// session passes the pages' own checks; only a sign-in writes InstalledFeaturesCode.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (this.Session["InstalledFeaturesCode"] == null)
                this.Response.Redirect("~/Admin/Login.aspx");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included. The first-load block below needs the
            // session keys userManagementInterface, userScopeDN and LicenseStatusCode, and the casts
            // or calls on them throw if they are missing.
            if ((Constants.isDebugEnabled))
                ElreVan.Utilities.Tracer.LogEntrace((this.Request.Url.ToString()));
            if (this.Session["serviceAccountName"] != null)
            {
                lblName.Text = this.Session["serviceAccountName"].ToString();
                // With tracing on, Session["serviceAccountName"] must also be set, or ToString throws.
                if (Constants.isDebugEnabled)
                    ElreVan.Utilities.Tracer.Log("UserLogon: ", this.Session["serviceAccountName"].ToString());
            }
            InstallModeSettings installModeSettings = InstallModeSettings.GetClass(this.Request.PhysicalApplicationPath);
            // Hidden on every request and shown again only inside the first-load block, so the
            // licence message is never visible after a postback.
            lbLicenseMessage.Visible = false;

            if (!this.IsPostBack)
            {
                IUserManagement userManagement = (IUserManagement)this.Session["userManagementInterface"];
                // Runs before the messages are built so the menu and link visibility is set even
                // when no message follows.
                this.ValidateLicense();
                string generalSettingsXML = userManagement.GetGeneralSettingsXML(this.Session["userScopeDN"].ToString());
                GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(generalSettingsXML);
                if (this.Session["ServerName"] != null)
                {
                    // A line break is added only when text is already present, so messages joined
                    // later never start with an empty line.
                    if (!String.IsNullOrEmpty(lbLicenseMessage.Text))
                        lbLicenseMessage.Text += "<br/>";
                    // When ServerName is set, FQDN and EXEName must be set as well, because all
                    // three are formatted into the resource string.
                    lbLicenseMessage.Text += string.Format(this.GetGlobalResourceObject("Header.Master", "ServerName").ToString(), this.Session["FQDN"].ToString(),
                        this.Session["ServerName"].ToString(),
                        this.Session["EXEName"].ToString());
                }

                imgLogo.Visible = false;
                // In pre-login mode only the warning is shown and the licence status is not read.
                if (installModeSettings.installMode == InstallationMode.PreLoginRole)
                {
                    if (!String.IsNullOrEmpty(lbLicenseMessage.Text))
                        lbLicenseMessage.Text += "<br/>";
                    lbLicenseMessage.Text += this.GetGlobalResourceObject("Header.Master", "PreLoginWarningTxt"); ;
                }
                else
                {
                    ServiceCodes code = (ServiceCodes)this.Session["LicenseStatusCode"];
                    if (code == ServiceCodes.InvalidLicense)
                    {
                        // The decrypted value is split on ';' and the second part is parsed as an
                        // invariant-culture date. Example: a date 12 days before today gives days
                        // = 12, so the message shows 18; from 30 days on, nothing is added.
                        string[] dates = userManagement.DecryptInstalledDate(generalSettings.InstalledDate).Split(';');
                        double days = (DateTime.Today.Date - DateTime.Parse(dates[1], System.Globalization.CultureInfo.InvariantCulture).Date).TotalDays;
                        if (days < 30)
                            lbLicenseMessage.Text += string.Format(this.GetGlobalResourceObject("Header.Master", "DaysLeft").ToString(), (30 - days));
                    }
                    else if (code == ServiceCodes.TrialSessionExpired)
                    {
                        lbLicenseMessage.Text += this.GetGlobalResourceObject("Header.Master", "ExpiredLicense");
                    }
                    else
                    {
                        // For a valid licence, any features listed in ExpiredLicenses whose status
                        // is anything other than LicenseExpired are named on one line, joined by
                        // commas.
                        Dictionary<LicenseFeatureTypes, LicenseStatus> licStatus = (Dictionary<LicenseFeatureTypes, LicenseStatus>)this.Session["licenseStatusInSession"];
                        if (licStatus != null)
                        {
                            List<string> modules = new List<string>();
                            foreach (KeyValuePair<LicenseFeatureTypes, LicenseStatus> item in licStatus)
                                if (item.Value != LicenseStatus.Expired)
                                    modules.Add(item.Key.ToString());
                            if (modules.Count > 0)
                                lbLicenseMessage.Text += string.Format("<br/>Expiring Modules: {0}", string.Join(", ", modules.ToArray()));
                        }
                    }
                }
                // The label stays hidden when no message was collected.
                lbLicenseMessage.Visible = !String.IsNullOrEmpty(lbLicenseMessage.Text);
                LoadDropDownList();
            }

            // In pre-login mode the logo stays hidden, and the title falls back to the suite
            // constant only when it is still empty.
            if (installModeSettings.installMode == InstallationMode.PreLoginRole)
                lblTitle.Text = String.IsNullOrEmpty(lblTitle.Text) ? Constants.ElreVanPasswordResetSuite : lblTitle.Text;
            else
            {
                System.Configuration.Configuration config = WebConfigurationManager.OpenWebConfiguration(this.Request.ApplicationPath);
                ConnectionStringsSection connectionStrings = new ConnectionStringsSection();
                string webSettingsConnection = string.Empty;
                imgLogo.Visible = false;
                // Any failure here, including a missing WebCommonSettings entry, sends the user to
                // the error page. Response.Redirect(string) ends the response, so the code after
                // the catch is not reached.
                try
                {
                    connectionStrings = config.ConnectionStrings;
                    webSettingsConnection = connectionStrings.ConnectionStrings["WebCommonSettings"].ConnectionString;
                }
                catch
                {
                    this.Response.Redirect("~/Error.aspx");
                }
                WebCommonSettings webSettings = WebCommonSettings.GetClass(webSettingsConnection);
                if (webSettings != null)
                {
                    // The logo appears only when an image path is set, and the path is resolved
                    // relative to the application root.
                    if (!String.IsNullOrEmpty(webSettings.imagePath))
                    {
                        imgLogo.ImageUrl = "~/" + webSettings.imagePath;
                        imgLogo.Visible = true;
                    }
                    lblTitle.Text = webSettings.title;
                }
            }

            string path = this.Request.Url.AbsoluteUri;
            path = path.Substring(0, path.ToLower().IndexOf("/admin/"));
            hlEndUser.NavigateUrl = path + "/Home.aspx";

            hlHelpDesk.NavigateUrl = path + "/HelpDesk/Default.aspx";

            hlEndUserMobile.NavigateUrl = path + "/User/Mobile/Home.aspx";

            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(this.Request.Url.ToString());
        }

        /// <summary>
        /// Fills the language combo box inside the first item of rmLanguage. It does nothing when
        /// there is no user-management handle or when the control found is not a RadComboBox.
        /// </summary>
        private void LoadDropDownList()
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
            if (this.Session["userManagementInterface"] == null)
                return;
                IUserManagement userManagement = (IUserManagement)this.Session["userManagementInterface"];
                GeneralSettings settings = GeneralSettings.GetClassFromXElement(userManagement.GetGeneralSettingsXML(this.Session["userScopeDN"].ToString()));

                // Every supported language is added, using the dictionary key as the item value
                // and the dictionary value as the text shown.
                Dictionary<string, string> supportedLanguages = GeneralSettings.AllLanguages;
                Control ctrl = rmLanguage.Items[0].FindControl("ddlLanguages");
                if (ctrl is Telerik.Web.UI.RadComboBox)
                {
                    Telerik.Web.UI.RadComboBox ddlLanguage = (Telerik.Web.UI.RadComboBox)ctrl;
                    foreach (KeyValuePair<string, string> language in supportedLanguages)
                    {
                        Telerik.Web.UI.RadComboBoxItem ddlItem = new Telerik.Web.UI.RadComboBoxItem();
                        ddlItem.Text = language.Value;
                        ddlItem.Value = language.Key;
                        ddlLanguage.Items.Add(ddlItem);
                    }
                    // A stored preference is looked up with the lowercased admin login as key.
                    // Without one, the browser preference is taken from the content
                    // page, which must derive from Basic or the 'as' cast gives null and the call
                    // throws.
                    if (this.Session["serviceAccountName"] != null)
                    {
                        if (settings.DictAdminLanguagePref.Keys.Contains<string>(this.Session["serviceAccountName"].ToString().ToLower()))
                                ddlLanguage.SelectedValue =
                                    settings.DictAdminLanguagePref[this.Session["serviceAccountName"].ToString().ToLower()];
                    }
                    else
                         ddlLanguage.SelectedValue = (this.Page as Basic).GetBrowserLanaguagePreference();
                    if (Constants.isDebugEnabled)
                        ElreVan.Utilities.Tracer.LogExit("ddlLanguages", ddlLanguage.Items.Count);
                }
            }

        /// <summary>
        /// Sets every link in menus to the same visibility. LoadMenus must have run first.
        /// </summary>
        private void ShowHideMenus(bool show)
        {
            foreach (HyperLink menu in menus)
                menu.Visible = show;
        }

        /// <summary>
        /// Only ever turns items on, never off, so calls for several features add to one another.
        /// DualFactorAuthentication and any unlisted feature leave items null and change nothing.
        /// </summary>
        private void ShowHideItemsByLicense(LicenseFeatureTypes feature)
        {
            int[] items = null;
            switch (feature)
            {
                case LicenseFeatureTypes.AccountManagementAdmin:
                    items = Basic.SelfServiceHeaderIndices;
                    hlEndUser.Visible = true;
                    imgLogin.Visible = true;
                    break;
                case LicenseFeatureTypes.SelfService:
                    items = Basic.SelfServiceHeaderIndices;
                    hlEndUser.Visible = true;
                    hlEndUserMobile.Visible = true;
                    imgLogin.Visible = imgMobileLogin.Visible = true;
                    break;
                case LicenseFeatureTypes.HelpDesk:
                    items = Basic.HelpDeskHeaderIndices;
                    imgHelpLogin.Visible = true;
                    hlHelpDesk.Visible = true;
                    break;
                case LicenseFeatureTypes.SelfUpdate:
                    items = Basic.SelfUpdateIndices;
                    break;
                case LicenseFeatureTypes.Reports:
                    items = Basic.ReportIndices;
                    break;
                case LicenseFeatureTypes.DualFactorAuthentication:
                    break;
            }
            if (items == null)
                return;
            // Each index comes from Basic's arrays and must fall within the seven entries of
            // menus.
            foreach (int idx in items)
                menus[idx].Visible = true;
        }

        /// <summary>
        /// Clearing first lets this run again, from ValidateLicense and from SelectedPage, without
        /// adding duplicates.
        /// </summary>
        private void LoadMenus()
        {
            menus.Clear();
            menus.Add(lnkBtnHome);
            menus.Add(lnkBtnAdmin);
            menus.Add(lnkBtnSelfService);
            menus.Add(lnkBtnHelpDesk);
            menus.Add(lnkBtnSelfUpdate);
            menus.Add(lnkBtnReports);
            menus.Add(lnkBtnLicense);
            menus.Add(lnkBtnMailServer);
            menus.Add(lnkBtnSpecialInstruction);
            menus.Add(lnkBtnPassThrough);
            menus.Add(lnkBtnExcludeObject);
            menus.Add(lnkBtnSearchSettings);
            menus.Add(lnkBtnAgentInstallation);
        }

        /// <summary>
        /// Resets all navigation to hidden and then shows items by licence. The licence link at
        /// index 6 is always shown. Without a licence dictionary, the features come from the
        /// installed features code.
        /// </summary>
        public void ValidateLicense()
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
            Dictionary<LicenseFeatureTypes, LicenseStatus> expiredDictionary = (Dictionary<LicenseFeatureTypes, LicenseStatus>)this.Session["licenseStatusInSession"];
            int serviceCode = (int)this.Session["InstalledFeaturesCode"];
            LoadMenus();
            ShowHideMenus(false);
            menus[6].Visible = true;
            hlEndUser.Visible = false;
            hlHelpDesk.Visible = false;
            hlEndUserMobile.Visible = false;
            imgHelpLogin.Visible = imgLogin.Visible = imgMobileLogin.Visible = false;
            if (expiredDictionary == null)
            {
                List<FunctionalMode> modes = GeneralSettings.GetLicenseFeatureType(serviceCode);
                foreach (FunctionalMode fm in modes)
                    switch (fm)
                    {
                        // A HelpDesk licence also shows the reports items.
                        case FunctionalMode.HelpDesk:
                            hlHelpDesk.Visible = true;
                            imgHelpLogin.Visible = true;
                            ShowHideItemsByLicense(LicenseFeatureTypes.HelpDesk);
                            ShowHideItemsByLicense(LicenseFeatureTypes.Reports);
                            break;
                        // A SelfService licence also shows reports and the self-update link
                        // at index 4, together with both end-user login links.
                        case FunctionalMode.SelfService:
                            ShowHideItemsByLicense(LicenseFeatureTypes.SelfService);
                            ShowHideItemsByLicense(LicenseFeatureTypes.Reports);
                            hlEndUserMobile.Visible = true;
                            hlEndUser.Visible = true;
                            imgLogin.Visible = imgMobileLogin.Visible = true;
                            menus[4].Visible = true;
                            break;
                        case FunctionalMode.SelfUpdate:
                            ShowHideItemsByLicense(LicenseFeatureTypes.SelfUpdate);
                            break;
                    }
            }
            else
            {
                // With a dictionary, every feature key present is shown, whatever its status
                // value. The keys are copied to an array before the loop.
                foreach (LicenseFeatureTypes feature in expiredDictionary.Keys.ToArray())
                    ShowHideItemsByLicense(feature);
            }
            // The admin pages' entries are shown with the Admin entry.
            for (int i = 7; i < menus.Count; i++)
                menus[i].Visible = menus[1].Visible;
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
        }

        /// <summary>
        /// Turns a service code into a localized message named after the code. For the two date
        /// codes, message must be a DateTime, shown as a local long date. For
        /// LicenseFeatureRequired, it must be an int array with at least two entries. Success
        /// returns an empty string.
        /// </summary>
        private string GetResources(object message, ServiceCodes code)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
            string retMessage = string.Empty;
            switch (code)
            {
                case ServiceCodes.Success:
                    break;
                case ServiceCodes.LicenceInitiationDate:
                case ServiceCodes.LicenceAboutToExpire:
                    DateTime d = (DateTime)message;
                    d = d.ToLocalTime();
                    retMessage = string.Format(this.GetGlobalResourceObject("Header.Master", code.ToString()).ToString(),
                         d.ToLongDateString());
                    break;
                case ServiceCodes.LicenseFeatureRequired:
                    int[] days = (int[])message;
                    retMessage = string.Format(this.GetGlobalResourceObject("Header.Master", code.ToString()).ToString(),
                        days[0],days[1]);
                    break;
                default:
                    retMessage = this.GetGlobalResourceObject("Header.Master", code.ToString()).ToString();
                    break;
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(retMessage);
            return retMessage;
        }

        protected void lnkbtnLogOut_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
            // Removes every session key, including the credentials and handles, before going back
            // to the login page relative to the current URL.
            this.Session.Clear();
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit();
            this.Response.Redirect("~/Admin/Login.aspx");
        }

        /// <summary>
        /// Saves the chosen language under the lowercased UserLogin, replacing any earlier entry.
        /// It then writes the whole settings XML back and re-runs the current path so the page
        /// renders again.
        /// </summary>
        protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace();
            if (this.Session["userManagementInterface"] != null)
            {
                IUserManagement userManagement = (IUserManagement)this.Session["userManagementInterface"];
                GeneralSettings settings = GeneralSettings.GetClassFromXElement(userManagement.GetGeneralSettingsXML(this.Session["userScopeDN"].ToString()));

                if (rmLanguage.Items[0].FindControl("ddlLanguages") is Telerik.Web.UI.RadComboBox)
                {
                    Telerik.Web.UI.RadComboBox ddlLanguage = (Telerik.Web.UI.RadComboBox)this.rmLanguage.Items[0].FindControl("ddlLanguages");
                    if (settings.DictAdminLanguagePref.ContainsKey(this.Session["serviceAccountName"].ToString().ToLower()))
                        settings.DictAdminLanguagePref[this.Session["serviceAccountName"].ToString().ToLower()] = ddlLanguage.SelectedValue;
                    else
                        settings.DictAdminLanguagePref.Add(this.Session["serviceAccountName"].ToString().ToLower(), ddlLanguage.SelectedValue);
                    if (Constants.isDebugEnabled)
                        ElreVan.Utilities.Tracer.LogExit("User Preference", ddlLanguage.SelectedValue);
                    // The password kept in the session as a SecureString is turned into a plain
                    // string only for the save call.
                    SecureString SSPassword = (SecureString)this.Session["servicePassword"];
                    string password = SecureStringUtil.GetPasswordStringFromSecureString(SSPassword);
                    userManagement.SaveGeneralSettingsXml(UserPasswordSelfServiceCommon.GeneralSettings.GetXElemetFromClass(settings),
                        this.Session["userScopeDN"].ToString(), this.Session["serviceAccountName"].ToString(),
                        password, this.Session["userDomain"].ToString());
                    this.Context.Server.Transfer(this.Context.Request.Path);
                }
            }
        }

        /// <summary>
        /// Rebuilds menus before marking the link at the given index, so it works even when set
        /// before ValidateLicense has run. The value must be an index of menus.
        /// </summary>
        public int SelectedPage
        {
            set
            {
                LoadMenus();
                menus[value].CssClass = "ActiveMenu";
            }
        }

        public string licenseErrorMessage
        {
            set
            {
            }
        }

    }
}
