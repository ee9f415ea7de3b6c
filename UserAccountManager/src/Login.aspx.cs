/*
 * Runs the sign-in page: it authenticates a user against a chosen directory scope, then hands off
 * to the self-update page, a stored return URL, or an in-page change-password window. On each
 * request OnInit builds a layout table from the alignment settings and moves the existing controls
 * into its cells. Page_Load then runs LoadScopes on the first request only, and reads
 * configuration for the logo, the title and a workflow redirect. LoadScopes fills the domain list
 * and stores the scope DN and a user-management interface in session. LogIn reads those session
 * values, so LoadScopes or ddlDomain_SelectedIndexChanged must have run earlier in the session.
 * The page shares this session state with its handlers under keys such as "ScopeDN",
 * "UserManagementInterface" and "Language".
 */
using System;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Web.Configuration;
using System.IO;
using Telerik.Web.UI;
using System.Linq;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using ElreVan.ElreVanSystem.Security;
using ElreVan.Utilities;

namespace UserAccountManager
{
    /// <summary>
    /// The page framework binds each protected control field below to the server control in the
    /// markup that has the same ID.
    /// </summary>
    public class Login : Web //System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected HtmlTable tableBody;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected Label lblPageTitle;
        protected HtmlTableRow Panel;
        protected System.Web.UI.WebControls.Panel pnlMessage;
        protected Label lbResult;
        protected HtmlTableRow scopeRow;
        protected Label Label2;
        protected RadComboBox ddlDomain;
        protected Label Label3;
        protected TextBox tbUserName;
        protected Label Label4;
        protected TextBox tbPassword;
        protected Button btnLogin;
        protected HyperLink hlResetPwd;
        protected HyperLink hlUnlockAcnt;
        protected System.Web.UI.WebControls.Image imgLogo;
        protected Label lblTitle;
        protected System.Web.UI.WebControls.Panel pnlLanguageBar;
        protected RadComboBox ddlLanguageQuestions;
        protected HyperLink lnkDesktop;
        protected RadWindow rwChangePassword;
        protected ChangePasswordAtLogon ChangePasswordAtLogon;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(Request.Url.ToString());

            if (!Page.IsPostBack)
            {
                // Matching is exact and case-sensitive, so only "true" clears the session.
                // Clearing it empties "ScopeDN", which makes LoadScopes resolve the scope again
                // from the domain list instead of keeping one from an earlier visit.
                if (String.Equals(Request.QueryString["Workflow"], "true")) Session.Clear();
                // Runs on the first request only, not on postbacks, so the domain and language
                // lists are not rebuilt each time a button or combo box posts back.
                LoadScopes();

                // Set the link at the ChangePassword form to the Desktop link
                string desktopLink = Request.Url.AbsoluteUri.ToLower();
                // The URL is lowercased before the search, so the marker constant matches only in
                // its lowercase form. Everything before the marker becomes the base of the desktop
                // link. If the marker is absent, IndexOf returns -1 and Substring throws
                // ArgumentOutOfRangeException.
                desktopLink = desktopLink.Substring(0,desktopLink.IndexOf(Constants.strUserManagerText)); 
                lnkDesktop.NavigateUrl = desktopLink + Constants.strUserPasswordSelfServiceHomapage;

                pnlMessage.Visible = false;
            }

            // This block runs on every request, postbacks included. The logo starts hidden and is
            // shown again only when the common settings name an image path.
            InstallModeSettings insSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            imgLogo.Visible = false;

            if (InstallationMode.EvaluationMode != insSettings.installMode)
            {
                System.Configuration.Configuration rootWebConfig = WebConfigurationManager.OpenWebConfiguration(Request.ApplicationPath);
                bool showWorkflow = false;
                try
                {
                    // A missing "ShowWorkflow" key causes a NullReferenceException, and a value
                    // that is not a boolean causes a FormatException. Both are logged, and
                    // showWorkflow stays false.
                    showWorkflow = Boolean.Parse(rootWebConfig.AppSettings.Settings["ShowWorkflow"].Value);
                }
                catch (Exception ex)
                {
                    Tracer.LogException(ex);
                }
                if (showWorkflow)
                {
                    //12780 - Integrate UAM workflow to 11.0
                    string returnUrl = Request.QueryString["returnUrl"];
                    // With no returnUrl in the query, the workflow login URL is first stored in
                    // session. LogIn later redirects there on success, as long as that URL lacks
                    // the user-manager marker. Response.Redirect(string) ends the current
                    // response, so nothing below runs on this path.
                    if (String.IsNullOrEmpty(returnUrl))
                    {
                        Session["returnUrl"] = "/WorkflowEngine/Login.aspx";
                        Response.Redirect(@"/WorkflowEngine/Login.aspx");
                    }
                }
                ConnectionStringsSection connstrs = new ConnectionStringsSection();
                string strConn = string.Empty;
                try
                {
                    connstrs = rootWebConfig.ConnectionStrings;
                    // If the connection strings section or the "PortalConnectionString" entry is
                    // missing, the exception sends the browser to the installation wizard. The
                    // path has no leading slash, so it resolves relative to the current URL.
                    strConn = connstrs.ConnectionStrings[@"PortalConnectionString"].ConnectionString;
                }
                catch
                {
                    Response.Redirect(@"WorkflowEngine/ResetWizard/InstallationWizard.aspx");
                }
                // PhysicalApplicationPath ends with a separator, so GetParent returns the
                // application folder itself and .Parent moves up one level. For "C:\sites\app\"
                // the settings are read from "C:\sites".
                WebCommonSettings settings = WebCommonSettings.GetClass(Directory.GetParent(Request.PhysicalApplicationPath).Parent.FullName);

                if (settings != null)
                {
                    if (!string.IsNullOrEmpty(settings.imagePath))
                    {
                        imgLogo.ImageUrl = @"~/Resources/" + settings.imagePath;
                        imgLogo.Visible = true;
                    }
                    else
                        imgLogo.Visible = false;
                    lblTitle.Text = settings.title;
                }
            }
            else
            {
                // Evaluation mode keeps any title already in the markup and falls back to the
                // default title constant only when it is empty.
                lblTitle.Text = string.IsNullOrEmpty(lblTitle.Text) ? Constants.ElreVanPasswordResetSuite : lblTitle.Text;
            }

            // The comparison ignores case, so "TRUE" also shows the informational message. It runs
            // on every request and styles the panel with ResLabel, unlike the error paths, which
            // use ErrorLabel.
            if (@"true".Equals(Request.QueryString[@"PasswordResetReadOnly"], StringComparison.InvariantCultureIgnoreCase))
            {
                pnlMessage.Visible = true;
                pnlMessage.CssClass = @"ResLabel";
                lbResult.Text = GetGlobalResourceObject(@"support", ServiceCodes.SERVICE_RESULT_240.ToString()).ToString();
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(Request.Url.ToString());

            // Page_Load runs before postback event handlers, so this reset happens first. LogIn
            // can then set the window visible again for the same response when a password change
            // is required.
            rwChangePassword.VisibleOnPageLoad = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowHideFeatures(GeneralSettings generalSettings)
        {
            // The unlock and reset links follow the general settings of the current scope.
            // LoadScopes and a domain change both call this.
            hlUnlockAcnt.Visible = generalSettings.UnlockAccountFeature;
            hlResetPwd.Visible = generalSettings.PasswordResetFeature;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadScopes()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            InstallModeSettings insSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);


            // The stored interface and the language list are reset so that neither keeps values
            // from an earlier scope.
            Session["UserManagementInterface"] = null;
            ddlLanguageQuestions.Items.Clear();

            IUserManagement usrMngmt;
            if (InstallationMode.EvaluationMode == insSettings.installMode)
            {
                // Evaluation mode uses one default interface and takes the scope DN and domain
                // name from it. The combo gets a single item, skipped if an item with that DN
                // value already exists.
                usrMngmt = RemotingClient.GetUserManagementInterface();
                Session["UserManagementInterface"] = usrMngmt;
                Session["ScopeDN"] = usrMngmt.GetScopeDistinguishedName();
                Session[Constants.DomainName] = usrMngmt.GetDomainName();

                if (null == ddlDomain.FindItemByValue(Session["ScopeDN"].ToString()))
                    ddlDomain.Items.Add(new RadComboBoxItem(Session[Constants.DomainName].ToString(), Session["ScopeDN"].ToString()));
            }
            else
            {
                // Each configured scope becomes a combo item. Its text is the display name, and
                // its value is the scope serialized to a string, which
                // GetRemotingScopeDetailsFromXElement later parses back. A second scope with the
                // same display name is not added.
                RemotingScope remotingInfo = RemotingScope.GetRemotingScope();

                foreach (var rmtScopeElem in remotingInfo.remotingScopeDetails)
                {
                    if (null == ddlDomain.FindItemByText(rmtScopeElem.scopeDisplayName))
                        ddlDomain.Items.Add(new RadComboBoxItem(rmtScopeElem.scopeDisplayName, RemotingScope.GetRemotingScopeStringFromClass(rmtScopeElem)));

                    if (Constants.isDebugEnabled) Tracer.Log(rmtScopeElem.scopeDn);
                }
            }

            // The domain selector row is hidden when there is one choice or none.
            scopeRow.Visible = (ddlDomain.Items.Count > 1);

            // ScopeDN is null here outside evaluation mode on a new or cleared session. The
            // selected combo value is parsed back into scope details, and an interface for that
            // scope is created.
            if (Session["ScopeDN"] == null)
            {
                RemotingScopeDetails scopeInformation = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);

                Session["ScopeDN"] = scopeInformation.scopeDn;
                Session[Constants.DomainName] = scopeInformation.domain;
                Session["UserManagementInterface"] = RemotingClient.GetUserManagementInterface(scopeInformation);
            }

            // The cast needs an interface already in session. The branches above store one in
            // evaluation mode, or when ScopeDN was null.
            IUserManagement usrMngmt1 = (IUserManagement)Session["UserManagementInterface"]; //manadatory
            string dictScopeDN = usrMngmt1.GetScopeDistinguishedName();
            // This value is set on the Constants type rather than in session, and LogIn reads
            // general settings through it.
            Constants.CurrentScopeDN = dictScopeDN;
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(usrMngmt1.GetGeneralSettingsXML(dictScopeDN));
            ShowHideFeatures(generalSettings);
            LoadLanguagesToDropDownList(generalSettings);
            // LoadLanguagesToDropDownList already hides the bar for one item or fewer. This
            // repeats the check for exactly one.
            if (1 == ddlLanguageQuestions.Items.Count) pnlLanguageBar.Visible = false;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void ddlDomain_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            // The new scope replaces ScopeDN, CurrentScopeDN and the session interface, so LogIn
            // authenticates against this domain. The links and the language list are then
            // refreshed from that scope's general settings.
            RemotingScopeDetails newScopeDetails = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);
            Session["ScopeDN"] = newScopeDetails.scopeDn;
            Constants.CurrentScopeDN = newScopeDetails.scopeDn;
            IUserManagement usrMngmt = RemotingClient.GetUserManagementInterface(newScopeDetails);
            Session["UserManagementInterface"] = usrMngmt;

            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(usrMngmt.GetGeneralSettingsXML(newScopeDetails.scopeDn));
            ShowHideFeatures(generalSettings);
            LoadLanguagesToDropDownList(generalSettings);
        }

        /// <summary>
        /// true: SelfUpdate Alone
        /// fase: SelfUpdate with other module
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool SelfUpdateAloneLicensed(GeneralSettings setting)
        {
            // Without a registered license, the installed-feature code decides. The result is true
            // when SELF_UPDATE_EXTENSION_MODE is the only feature listed. With a license, the
            // feature types in LicDetails are collected without duplicates. For example, types
            // SelfUpdate and SelfUpdate give {SelfUpdate}, count 1, so true; SelfUpdate plus any
            // other type gives false.
            bool flag = false;
            IUserManagement ium = (IUserManagement)Session["UserManagementInterface"];
            ServiceCodes rserviceCode = new ServiceCodes();
            LicenseSettings licenseSetting = ium.GetRegisteredLicense(out rserviceCode);
            if (licenseSetting == null)
            {

                List<FunctionalMode> featureType = GeneralSettings.GetLicenseFeatureType(setting.InstalledFeaturesCode);
                flag = featureType.Contains(FunctionalMode.SELF_UPDATE_EXTENSION_MODE) && featureType.Count == 1;
            }
            else
            {

                List<LicenseFeatureTypes> licenseFeatureTypes = new List<LicenseFeatureTypes>();
                foreach (LicenseFeatureParameters licSetting in licenseSetting.LicDetails)
                    if (!licenseFeatureTypes.Contains(licSetting.LicFeatureType))
                        licenseFeatureTypes.Add(licSetting.LicFeatureType);
                flag = licenseFeatureTypes.Contains(LicenseFeatureTypes.SelfUpdate) && licenseFeatureTypes.Count == 1;


            }

            return flag;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool SelfUpdateLicensed(GeneralSettings setting)
        {
            // This check matches SelfUpdateAloneLicensed except it has no count condition:
            // self-update counts as licensed even when other features are licensed too.
            bool flag = false;
            IUserManagement ium = (IUserManagement)Session["UserManagementInterface"];
            ServiceCodes rserviceCode = new ServiceCodes();
            LicenseSettings licenseSetting = ium.GetRegisteredLicense(out rserviceCode);
            if (licenseSetting == null)
            {

                List<FunctionalMode> featureType = GeneralSettings.GetLicenseFeatureType(setting.InstalledFeaturesCode);
                flag = featureType.Contains(FunctionalMode.SELF_UPDATE_EXTENSION_MODE);
            }
            else
            {

                List<LicenseFeatureTypes> licenseFeatureTypes = new List<LicenseFeatureTypes>();
                foreach (LicenseFeatureParameters licSetting in licenseSetting.LicDetails)
                    if (!licenseFeatureTypes.Contains(licSetting.LicFeatureType))
                        licenseFeatureTypes.Add(licSetting.LicFeatureType);
                flag = licenseFeatureTypes.Contains(LicenseFeatureTypes.SelfUpdate);
            }

            return flag;
            
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LogIn(string userName)
        {
            
            if (Constants.isDebugEnabled) Tracer.LogEntrace(userName);

            // Both values come from the same session entry, so they are equal here. If the session
            // has no "ScopeDN", ToString throws NullReferenceException.
            string selectedScopeDN = Session["ScopeDN"].ToString();
            string loginedScope = Session["ScopeDN"].ToString();

            IUserManagement usrMngmt = (IUserManagement)Session["UserManagementInterface"];
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(usrMngmt.GetGeneralSettingsXML(Constants.CurrentScopeDN));

            NewSelfUpdateManagement uNewSelfUpdate = null;
            // IsAuthenticatedUser updates pwdResult through ref. The else branches read it to tell
            // a required password change from other failures.
            ServiceCodes pwdResult = ServiceCodes.SERVICE_NO_CHANGES;
            ServiceCodes licResult = ServiceCodes.SERVICE_NO_CHANGES;

            // These entries are written before authentication, so they exist even when sign-in
            // fails. On success they are overwritten below, and the password is then stored in the
            // form SecureStringUtil returns.
            Session["Unlock"] = "Yes";
            Session["UserName"] = tbUserName.Text.Trim();
            Session["Password"] = tbPassword.Text;

            ServiceCodes tFuntionalResult;
            // An empty scope DN skips authentication. pwdResult then stays SERVICE_NO_CHANGES, and
            // the generic SERVICE_RESULT_18 message is shown.
            if (!string.IsNullOrEmpty(selectedScopeDN) && usrMngmt.IsAuthenticatedUser(tbUserName.Text.Trim(), selectedScopeDN, tbPassword.Text, ref pwdResult))
            {
                if (Constants.isDebugEnabled) Tracer.Log("User authenticated");

                string resetPolicyXml = usrMngmt.ResolvePolicyForUser(tbUserName.Text.Trim(), loginedScope, selectedScopeDN, out licResult);
                string pwdTranslatableAction = string.Empty;
                // These settings come from the signed-in scope and feed the self-update-alone
                // check further down.
                GeneralSettings genRemoteSetting = GeneralSettings.GetClassFromXElement(usrMngmt.GetGeneralSettingsXML(loginedScope));

                SelfServicePolicySettings resetPolicy = SelfServicePolicySettings.GetClassFromXElement(resetPolicyXml);
                usrMngmt.CheckLicense(out tFuntionalResult);
                bool isSelfUpdateLicensed = this.SelfUpdateLicensed(generalSettings);
                // Sign-in goes on when a reset policy was resolved or self-update is licensed.
                // Otherwise the SERVICE_RESULT_17 message is shown.
                if (resetPolicy != null || isSelfUpdateLicensed)
                {
                    if (resetPolicy != null && !string.IsNullOrEmpty(resetPolicy.layout))
                    {
                        // The policy's layout name is looked up in the dictionary built from all
                        // self-update settings. A missing key is logged only when debugging is on,
                        // and pwdTranslatableAction stays empty.
                        string allSelfUpdateSetting = usrMngmt.GetAllSelfUpdateSettingXML(loginedScope, tbUserName.Text, selectedScopeDN, tbPassword.Text);

                        Dictionary<string, string> dicResetPWD = SelfServicePolicySettings.DictionaryOfResetPolicy(allSelfUpdateSetting);
                        try
                        {
                            pwdTranslatableAction = dicResetPWD[resetPolicy.layout];
                        }
                        catch (KeyNotFoundException keyNotFoundEx)
                        {
                            if (Constants.isDebugEnabled) ElreVan.Utilities.Tracer.LogException(keyNotFoundEx);
                        }
                    }
                    else
                        pwdTranslatableAction = usrMngmt.ResolveLayoutForUser(tbUserName.Text.Trim(), loginedScope, selectedScopeDN, out licResult);

                    // When no layout text was found, uNewSelfUpdate stays null and is stored that
                    // way in session.
                    if (!String.IsNullOrEmpty(pwdTranslatableAction))
                        uNewSelfUpdate = NewSelfUpdateManagement.GetClassFromXElement(pwdTranslatableAction);

                    //When Self Update Alone licensed and no valid Layout policy should not achieved in this flow
                    if (string.IsNullOrEmpty(pwdTranslatableAction) && this.SelfUpdateAloneLicensed(genRemoteSetting))
                    {
                        // This path returns before any session hand-off or redirect, so the user
                        // stays on the login page with the error.
                        pnlMessage.Visible = true;
                        pnlMessage.CssClass = @"ErrorLabel";
                        lbResult.Text = this.GetGlobalResourceObject("support", "SERVICE_RESULT_16").ToString();
                        return;
                    }

                    Session["UserManagementInterface"] = usrMngmt;
                    Session["UserName"] = tbUserName.Text.Trim();
                    Session["Password"] = SecureStringUtil.GetSecureStringFromPasswordString(tbPassword.Text);
                    Session["LoginedScope"] = loginedScope;
                    Session["ScopeDN"] = selectedScopeDN;
                    Session["SelfServicePolicySettings"] = resetPolicy;
                    Session["NewSelfUpdateManagement"] = uNewSelfUpdate;
                    // CheckLicense is called again here because its return value and out code are
                    // stored for the next page. The earlier call's result is not kept.
                    Session["LicenseFlag"] = usrMngmt.CheckLicense(out tFuntionalResult);
                    Session["licResult"] = tFuntionalResult;

                    string returnUrl = Request.QueryString["returnUrl"];
                    //12780 - Integrate UAM workflow to 11.0
                    if (Session["returnUrl"] == null || Session["returnUrl"].ToString().ToLowerInvariant().Contains(Constants.strUserManagerText))
                    {
                        // Redirects here when no return URL was stored or the stored one contains
                        // the user-manager marker after ToLowerInvariant. Any other stored URL,
                        // such as the workflow login set in Page_Load, is followed instead.
                        Response.Redirect("~/SelfUpdate.aspx");
                    }
                    else
                    {
                        Response.Redirect(Session["returnUrl"].ToString());
                    }
                }
                else
                {
                    pnlMessage.Visible = true;
                    pnlMessage.CssClass = @"ErrorLabel";
                    lbResult.Text = this.GetGlobalResourceObject("support", "SERVICE_RESULT_17").ToString();
                }
            }
            else
                if (ServiceCodes.PasswordChangeAtNextLogonSet == pwdResult)
                {
                    // The change window works on the account and scope signed in with.
                    Session[CommonServiceConstants.SESSION_NameUserID] = tbUserName.Text.Trim();
                    Session[CommonServiceConstants.SESSION_LDAPServer] = selectedScopeDN;
                    Session[CommonServiceConstants.SESSION_AccessInfo] = Session[Constants.DomainName];
                    Session[CommonServiceConstants.PROPERTY_UserServiceConnection] = usrMngmt;
                    // Once changed there, the user goes on to the self-update page.
                    Session[CommonServiceConstants.SESSION_RedirectTo] = CommonServiceConstants.URL_FairPasswordComparator;
                    Session[CommonServiceConstants.SESSION_OtherInformation] = "~/SelfUpdate.aspx";
                    // This shows the change-password window on this response only. Page_Load hides
                    // it again on the next request.
                    rwChangePassword.VisibleOnPageLoad = true;
                }
                else
                {
                    // Covers wrong credentials, an empty scope DN and any authentication result
                    // other than a required password change.
                    pnlMessage.Visible = true;
                    pnlMessage.CssClass = @"ErrorLabel";
                    lbResult.Text = this.GetGlobalResourceObject("support", "SERVICE_RESULT_18").ToString();
                }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnLogin_Click(object sender, EventArgs e)
        {
            //Trim the username as domain\username
            string userName = tbUserName.Text.Trim();
            if (Constants.isDebugEnabled) Tracer.Log(userName);
            if (userName.Contains(@"\"))
            {
                string[] parts = userName.Split('\\');
                userName = parts[parts.Length - 1]; //username
            }

            LogIn(userName);
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Redirect()
        {
            // Unlike the success branch in LogIn, this follows any stored return URL without
            // checking it for the user-manager marker.
            if (Session["returnUrl"] == null)
            {
                Response.Redirect("~/SelfUpdate.aspx");
            }
            else
            {
                Response.Redirect(Session["returnUrl"].ToString());
            }

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetSectionSettings(SelfServiceEndUserPageAlignSettings pageSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Rows are built first, because each placement indexes into them with 1-based
            // coordinates converted to 0-based. Section kinds without a case are ignored.
            // Coordinates past the table's size throw ArgumentOutOfRangeException.
            CreateDynamicTable(pageSettings.totalRows, pageSettings.totalColumns);

            foreach (PageSectionPositionSettings sectionSetting in pageSettings.avilableSections)
            {
                if (Constants.isDebugEnabled) Tracer.Log(PageSectionPositionSettings.GetXElementFromClass(sectionSetting));
                switch (sectionSetting.pageSection)
                {
                    case PageSections.Login:
                        PlaceControlInTargetPosition(sectionSetting.startingRow, sectionSetting.startingColumn, sectionSetting.endRow, sectionSetting.endColumn, sectionSetting.horizontalAlign, sectionSetting.verticalAlign, Panel1);
                        break;
                    case PageSections.UAMLogo:
                        PlaceControlInTargetPosition(sectionSetting.startingRow, sectionSetting.startingColumn, sectionSetting.endRow, sectionSetting.endColumn, sectionSetting.horizontalAlign, sectionSetting.verticalAlign, imgLogo);
                        break;
                    case PageSections.UAMTitle:
                        PlaceControlInTargetPosition(sectionSetting.startingRow, sectionSetting.startingColumn, sectionSetting.endRow, sectionSetting.endColumn, sectionSetting.horizontalAlign, sectionSetting.verticalAlign, lblTitle);
                        break;
                    case PageSections.Languages:
                        PlaceControlInTargetPosition(sectionSetting.startingRow, sectionSetting.startingColumn, sectionSetting.endRow, sectionSetting.endColumn, sectionSetting.horizontalAlign, sectionSetting.verticalAlign, pnlLanguageBar);
                        break;
                    case PageSections.SelfService:
                        // The page-title label is moved only when all four coordinates are
                        // positive. Its text is set either way.
                        if (sectionSetting.startingRow > 0 && sectionSetting.startingColumn > 0 && sectionSetting.endRow > 0 && sectionSetting.endColumn > 0)
                            PlaceControlInTargetPosition(sectionSetting.startingRow, sectionSetting.startingColumn, sectionSetting.endRow, sectionSetting.endColumn, sectionSetting.horizontalAlign, sectionSetting.verticalAlign, lblPageTitle);
                        lblPageTitle.Text = pageSettings.title;
                        break;
                }

            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetPageAlignSettings(AllEndUserPagesAlignmentSettings pagesAlignSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // The file name without its extension is taken from the path, so "/app/Login.aspx"
            // gives "Login". Enum.Parse ignores case and throws ArgumentException when no
            // AvailablePages member matches.
            string pageName = Request.Url.AbsolutePath.Substring(Request.Url.AbsolutePath.LastIndexOf('/') + 1).Split('.')[0];
            AvailablePages page = (AvailablePages)Enum.Parse(typeof(AvailablePages), pageName, true);

            // The LogIn entry is applied when present. Without it, no dynamic rows are added and
            // the controls stay where the markup puts them.
            if (pagesAlignSettings.dicPageSettings.ContainsKey(AvailablePages.LogIn))
                SetSectionSettings(pagesAlignSettings.dicPageSettings[AvailablePages.LogIn]);

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnInit(EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // Layout runs on every request, postbacks included, because rows added in code are not
            // restored automatically and must be rebuilt each time. It also runs before
            // base.OnInit and Page_Load, so the controls already sit in their cells when those
            // run.
            AllEndUserPagesAlignmentSettings allPagesAlignSettings = AllEndUserPagesAlignmentSettings.GetClass(Request.PhysicalApplicationPath);
            SetPageAlignSettings(allPagesAlignSettings);
            // This must follow placement, so that only rows that received no control are padded.
            IncludeLineBreakForEmptyRows();
            base.OnInit(e);
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PlaceControlInTargetPosition(int startRow, int startCol, int endRow, int endCol, string align, string vertAlign, Control ctrlToPlace)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(startRow, startCol, endRow, endCol, align, ctrlToPlace.ID);

            // Spans are inclusive. Start (2,1) and end (3,2) give ColSpan 2 and RowSpan 2. The
            // loop then hides 0-based cells (1,1), (2,0) and (2,1) and keeps (1,0), which receives
            // the control.
            int columnSpan = endCol - startCol + 1;
            int rowSpan = endRow - startRow + 1;
            // Cells covered by the span are hidden so they do not render, keeping indices stable.
            for (int r = startRow - 1; r < endRow; r++)
                for (int c = startCol - 1; c < endCol; c++)
                    if (r != startRow - 1 || c != startCol - 1)
                        tableBody.Rows[r].Cells[c].Visible = false;

            // Adding the control to the cell's Controls detaches it from its previous parent, so
            // it moves out of its markup position.
            tableBody.Rows[startRow - 1].Cells[startCol - 1].Controls.Add(ctrlToPlace);
            tableBody.Rows[startRow - 1].Cells[startCol - 1].ColSpan = columnSpan;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].RowSpan = rowSpan;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].Align = align;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].VAlign = vertAlign;

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateDynamicTable(int noOfRows, int noOfCols)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(noOfCols, noOfRows);
            if (Constants.isDebugEnabled) Tracer.Log("No of Rows in table before: ", tableBody.Rows.Count);
            // New rows are appended after any rows the table already has. A row count of zero adds
            // nothing.
            for (int i = 0; i < noOfRows; i++)
                tableBody.Rows.Add(GetTableRow(noOfCols, noOfRows));
            if (Constants.isDebugEnabled) Tracer.LogExit("No of Rows in table after: " + tableBody.Rows.Count, tableBody.Rows.Count);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private HtmlTableRow GetTableRow(int noOfCols, int noOfRows)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(noOfCols, noOfRows);
            HtmlTableRow row = new HtmlTableRow();
            // With 4 columns each cell gets "25%". The invariant culture keeps the decimal
            // separator a period whatever the server culture is. Zero columns give Infinity, but
            // then the loop adds no cells.
            double width = 100.0 / noOfCols;

            for (int i = 0; i < noOfCols; i++)
            {
                HtmlTableCell cell = new HtmlTableCell();
                cell.Style.Add(HtmlTextWriterStyle.Width, width.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%");
                row.Cells.Add(cell);
            }
            // With 5 rows each row gets "20%". This is called only when noOfRows is at least 1, so
            // no division by zero occurs.
            double height = 100.0 / noOfRows;
            row.Style.Add(HtmlTextWriterStyle.Height, height.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%");

            if (Constants.isDebugEnabled) Tracer.LogExit(row.Cells.Count, row.Height);
            return row;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void IncludeLineBreakForEmptyRows()
        {
            foreach (HtmlTableRow row in tableBody.Rows)
            {
                // The flag ends true only when every cell has no child controls. Hidden cells
                // count too, and a row with no cells leaves the flag false.
                bool flag = false;
                foreach (HtmlTableCell cell in row.Cells)
                {
                    flag = (0 == cell.Controls.Count);
                    if (!flag)
                    {
                        break;
                    }
                }

                // A line break in each cell keeps an empty row from collapsing to no height.
                if (flag)
                {
                    foreach (HtmlTableCell cell in row.Cells)
                        cell.InnerHtml = @"<br />";
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadLanguagesToDropDownList(GeneralSettings generalSettings)
        {
            
            if (Constants.isDebugEnabled) Tracer.LogEntrace();


            //12780 - Integrate UAM workflow to 11.0
            if (InstallationMode.EvaluationMode == generalSettings.installationMode)
            {
                ddlLanguageQuestions.Items.Clear();
                string langauges = generalSettings.supportedLanguages;
                // The list is split on ';', so "a;b;" gives "a", "b" and "". Codes not found in
                // AllLanguages are skipped, including the empty entry. A null supportedLanguages
                // throws NullReferenceException.
                foreach (string culture in langauges.Split(';'))
                {
                    if (GeneralSettings.AllLanguages.ContainsKey(culture))
                    {
                        RadComboBoxItem item = new RadComboBoxItem();
                        item.Text = GeneralSettings.AllLanguages[culture];
                        item.Value = culture;
                        ddlLanguageQuestions.Items.Add(item);
                    }
                }
            }
            else
            {
                string langauges = generalSettings.supportedLanguages;
                foreach (string culture in langauges.Split(';'))
                {
                    if (GeneralSettings.AllLanguages.ContainsKey(culture))
                    {
                        RadComboBoxItem item = new RadComboBoxItem();
                        item.Text = GeneralSettings.AllLanguages[culture];
                        item.Value = culture;
                        ddlLanguageQuestions.Items.Add(item);
                    }
                }
            }

            pnlLanguageBar.Visible = ddlLanguageQuestions.Items.Count > 1;

            if (Session["Language"] != null)
            {
                if (Constants.isDebugEnabled) Tracer.Log("Logon UI language: " + Session["Language"].ToString());
                // This restores the language chosen earlier in the session, set by
                // ddlLanguageQuestions_SelectedIndexChanged.
                ddlLanguageQuestions.SelectedValue = Session["Language"].ToString();
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void ddlLanguageQuestions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(ddlLanguageQuestions.SelectedValue);

            // The choice is stored in session so the page can restore the selection.
            // Server.Transfer then runs the page at the same path within this request and ends the
            // current response.
            Session["Language"] = ddlLanguageQuestions.SelectedValue;

            if (Constants.isDebugEnabled) Tracer.LogExit(Context.Request.Path);
            Context.Server.Transfer(Context.Request.Path);
        }
    }
}
