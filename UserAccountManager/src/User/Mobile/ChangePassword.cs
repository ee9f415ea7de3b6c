/*
 * Drives a two-stage password change page whose state lives in the ASP.NET session. On the first
 * request the page resolves the directory scope and fills the domain and language lists. In the evaluation
 * mode that is the single local scope; in other install modes it is a list of remote scopes. It
 * then shows the user-name table, or the password table when a license check result is already in
 * session. The login button runs license and policy checks, then stores the remoting interface,
 * scope, domain, user name and resolved policy in session. The submit button reads those values
 * back, resolves the policy again, and calls the remote change only when the policy still matches;
 * OnInit rebuilds the captcha on every request.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using UserPasswordSelfServiceInterface;
using UserPasswordSelfServiceCommon;
using ElreVan.Utilities;
using System.Web.Configuration;
using System.Drawing;
using Telerik.Web.UI;

namespace UserAccountManager.User.Mobile
{
    public partial class ChangePassword : MobileBase
    {

        /// <summary>
        /// Runs on every request, before control events such as the button handlers. Only the first
        /// GET builds the scope and language lists. Later postbacks rely on view state for those
        /// controls and on the session values written by BtnLogin_Click.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            // Label text and class persist through view state, so they are cleared here to stop an
            // earlier request's message from reappearing after a later postback.
            lblError.CssClass = "";
            lblError.Text = "";
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(new object[] { Request.Url.ToString() });
            // Opens the application's web.config. A missing setting makes the indexer return null,
            // and a non-boolean value makes bool.Parse throw. Either way the exception is logged
            // and the check stays false.
            Configuration rootWebConfig1 = WebConfigurationManager.OpenWebConfiguration(Request.ApplicationPath);
            bool checkTicketorQuery = false;
            try
            {
                checkTicketorQuery = bool.Parse(rootWebConfig1.AppSettings.Settings[Constants.checkTicketFromQueryString].Value);
            }
            catch (Exception ex)
            {
                Tracer.LogException(ex);
            }
            string query = Request.QueryString[Constants.queryTicket];

            //Safty check to verify Page was not accesses  directly
                if (checkTicketorQuery)
                {
                    // When the check is on, the session is marked with the direct-access value if
                    // it has no marker yet, or if the request carries neither a referrer nor the
                    // ticket query value.
                    if (Session[Constants.change_password_page] == null || (Request.UrlReferrer == null && query == null))
                    {
                        Session[Constants.change_password_page] = Constants.directAccessPage;
                    }                    
                }

           
            if (!this.Page.IsPostBack)
            {

                // Clearing the scope makes LoadScopes pick the default list entry in remote mode;
                // in the evaluation mode LoadScopes sets it again straight away.
                Session[Constants.SCOPE_DN] = null;

                SetTitle();

                LoadScopes();
                // The license key is written only by a successful BtnLogin_Click, so a user who
                // already passed login in this session goes straight to the password table on a
                // fresh GET.
                if (Session[Constants.checkLicense] == null)
                {

                    tablelogin.Visible = true;
                    changePwdTable.Visible = false;
                                        
                }
                else
                {
                    tablelogin.Visible = false;
                    changePwdTable.Visible = true;
                }

            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(new object[] { Request.Url.ToString() });
        }


        /// <summary>
        /// Outside the evaluation mode, branding comes from common settings in the folder above the
        /// application, plus a per-page subtitle from the alignment settings. In the evaluation mode only
        /// the main title gets a default.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetTitle()
        {
            InstallModeSettings installationSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            if (InstallationMode.EvaluationMode != installationSettings.installMode)
            {
                // PhysicalApplicationPath ends in a separator, so GetParent yields the application
                // folder itself and Parent its containing folder. For C:\sites\suite\selfservice\
                // the settings are read from C:\sites\suite.
                WebCommonSettings appImages = WebCommonSettings.GetClass(Directory.GetParent(this.Request.PhysicalApplicationPath).Parent.FullName);
                if (appImages != null)
                {
                    this.lblTitle.Text = appImages.title;

                    // The image path is relative to the folder above the page's own, hence the
                    // "../" prefix; with no path the logo is hidden rather than shown empty.
                    if (!String.IsNullOrEmpty(appImages.imagePath))
                        this.imgLogo.ImageUrl = "../" + appImages.imagePath;
                    else
                        imgLogo.Visible = false;
                }
                AllEndUserPagesAlignmentSettings aligmenSettings = AllEndUserPagesAlignmentSettings.GetClass(Request.PhysicalApplicationPath);
                // Without alignment settings the subtitle in Label2 keeps its markup text.
                if (aligmenSettings == null)
                {
                    return;
                }
                SelfServiceEndUserPageAlignSettings pageAlign = aligmenSettings.dicPageSettings[AvailablePages.ChangePassword];
                this.Label2.Text = pageAlign.title;

            }
            else
            {
                // A title already set in markup wins; the constant is used only when that text is
                // empty.
                this.lblTitle.Text = String.IsNullOrEmpty(this.lblTitle.Text) ? Constants.ElreVanPasswordResetSuite : this.lblTitle.Text;
            }
        }


        /// <summary>
        /// Reads the general settings for the scope held in session and, when the change password
        /// feature is off, hides all three areas and shows an error. It needs SELFSERVICEWEBSERVICE
        /// and SCOPE_DN in session; a missing SCOPE_DN makes ToString throw.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckFeatureEnability()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            IUserManagement objSelfUpdate = (IUserManagement)Session[Constants.SELFSERVICEWEBSERVICE];
            GeneralSettings rootSettings = GeneralSettings.GetClassFromXElement(objSelfUpdate.GetGeneralSettingsXML(Session[Constants.SCOPE_DN].ToString()));

            if (!rootSettings.ChangePasswordFeature)
            {
                changePwdTable.Visible = false;
                tablelogin.Visible = false;
                tdLanguage.Visible = false;
                lblError.Visible = true;
                lblError.CssClass = "error";
                lblError.Text = "ERR_CHANGEPASSWORD_NOT_ENABLE";
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }


        /// <summary>
        /// First stage of the page: resolves the remoting interface for the chosen scope, then
        /// checks the product license, a non-empty user name, the per-user license and the policy.
        /// It stops at the first failure with a message in lblError. On success it writes
        /// everything Button1_Click needs into session and swaps the login table for the password
        /// table.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void BtnLogin_Click(object sender, EventArgs e)
        {
            IUserManagement objSelfUpdate = null;

            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            string domainName = string.Empty;
            string scopeDN = string.Empty;
            NewSelfUpdateManagement userSelfUpdatemanagement = null;
            // In the evaluation mode the domain list value is a plain scope DN (see LoadScopes), so it
            // cannot be parsed as remoting details, and the local interface is asked for domain
            // and scope instead. In other modes the list value is the serialized remoting details
            // string built by LoadScopes.
            if (InstallationMode.EvaluationMode != InstallModeSettings.GetClass(Request.PhysicalApplicationPath).installMode)
            {
                RemotingScopeDetails remotingScopeDetails = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);
                objSelfUpdate = RemotingClient.GetUserManagementInterface(remotingScopeDetails);
                domainName = remotingScopeDetails.domain;
                scopeDN = remotingScopeDetails.scopeDn;
                Session[Constants.SCOPE_DN] = scopeDN;
                Session[Constants.DOMAIN_NAME] = domainName;
            }
            else
            {
                objSelfUpdate = RemotingClient.GetUserManagementInterface();
                domainName = objSelfUpdate.GetDomainName();
                scopeDN = objSelfUpdate.GetScopeDistinguishedName();
                Session[Constants.SCOPE_DN] = scopeDN;
                Session[Constants.DOMAIN_NAME] = domainName;
            }
            // ValidateLicense below reads the interface from session, so it must be stored before
            // that call.
            Session[Constants.SELFSERVICEWEBSERVICE] = objSelfUpdate;


            // The out argument is overwritten by each remote call below; this starting value is
            // only what the variable holds before the first of them.
            ServiceCodes serviceCode = ServiceCodes.LICENSE_VALIDATION_FAILED;
            // When ValidateLicense returns false it has already written its own error text and
            // hidden the password table.
            if (!ValidateLicense())
            {
                return;
            }

            if (string.IsNullOrEmpty(this.tbUserName.Text))
            {
                lblError.Visible = true;
                lblError.Text = this.GetLocalResourceObject("ERR_USERNAME_NOT_ENTERED_exMessage").ToString();
                lblError.CssClass = "error";
                return;
            }

            #region Check on User License.
            // The license check is per user and per feature and uses the culture values already in
            // session; both must be set or ToString throws.
            if (!objSelfUpdate.IsLicensedUser(this.tbUserName.Text.Trim(), Session[Constants.currentCulture].ToString(),
              Session[Constants.currentUICulture].ToString(), LicenseFeatureTypes.PASSWORD_CHANGE, out serviceCode))
            {
                // When the licensed user count is exceeded, the login button is disabled, since
                // another attempt cannot pass; for other codes it stays enabled. The error text is
                // looked up in the global resources by the service code's name, e.g.
                // LICENSE_PASSWORD_CHANGE_USER_COUNT_EXCEEDED selects the resource with that key.
                this.btnLogin.Enabled = (ServiceCodes.LICENSE_PASSWORD_CHANGE_USER_COUNT_EXCEEDED == serviceCode) ? false : true;
                this.changePwdTable.Visible = false;
                lblError.CssClass = "error";
                lblError.Text = (string)GetGlobalResourceObject(Constants.GlobalRes, serviceCode.ToString());
                lblError.Visible = true;
                return;
            }
            #endregion

            #region Check on policy.
            // Returns the user's self-service policy as XML; any code other than SUCCESS means no
            // policy applies to this user.
            string policyXml = objSelfUpdate.ResolvePolicyForUser(this.tbUserName.Text.Trim(), scopeDN, domainName, out serviceCode);
            if (ServiceCodes.Success != serviceCode)
            {
                this.lblError.Visible = true;
                this.lblError.Text = (string)this.GetGlobalResourceObject(Constants.GlobalRes, "ERR_USER_NOT_ASSOCIATED_WITH_POLICY_TEMPLATE");
                this.lblError.CssClass = "error";
                return;
            }

            GeneralSettings globalSettings = GeneralSettings.GetClassFromXElement(objSelfUpdate.GetGeneralSettingsXML(scopeDN));

            SelfServicePolicySettings selfServiceSettings = SelfServicePolicySettings.GetClassFromXElement(policyXml);
            #endregion

            // A null policy object after parsing gets the same message as an unresolved policy.
            if (selfServiceSettings != null)
            {
                // These keys form the contract with the second stage. Button1_Click reads user
                // name, domain, scope, interface and policy; OnInit and LoadSettings read the
                // policy; Page_Load reads checkLicense to decide which table to show.
                Session[Constants.USER_LOGON_NAME] = this.tbUserName.Text.Trim();
                Session[Constants.SCOPE_DN] = scopeDN;
                Session[Constants.DOMAIN_NAME] = domainName;
                Session[Constants.USER_SELF_SERVICE_POLICY] = selfServiceSettings;
                Session[Constants.USER_SELF_UPDATE_MANAGEMENT] = userSelfUpdatemanagement;
                Session[Constants.SELFSERVICEWEBSERVICE] = objSelfUpdate;
                Session[Constants.checkLicense] =  objSelfUpdate.CheckLicense(out serviceCode);
                Session[Constants.checkLicenseErrorCode] = serviceCode;


                string query = Request.QueryString[Constants.queryLicenseWarning];

                ValidateLicense();
                changePwdTable.Visible = true;
                tablelogin.Visible = false;

                // LoadSettings needs the policy and interface stored just above, and it can hide
                // the password table again if the feature is disabled for the scope.
                LoadSettings();
                // The language selector is hidden once the user is in the password stage.
                tdLanguage.Visible = false;
            }
            else
            {
                lblError.CssClass = "error";
                lblError.Visible = true;
                lblError.Text = (string)this.GetGlobalResourceObject(Constants.GlobalRes, "ERR_USER_NOT_ASSOCIATED_WITH_POLICY_TEMPLATE");
            }

        }


        /// <summary>
        /// Applies the stored policy to the captcha created in OnInit and to the three show/hide
        /// buttons, then checks the feature flag for the scope again. It must run after
        /// BtnLogin_Click has stored the policy; a null policy would throw on the first property
        /// access.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadSettings()
        {
            IUserManagement objSelfUpdate = (IUserManagement)Session[Constants.SELFSERVICEWEBSERVICE];
            SelfServicePolicySettings autoPolicy = (SelfServicePolicySettings)Session[Constants.USER_SELF_SERVICE_POLICY];

            // The captcha is found by the ID set in OnInit. If the lookup fails,
            // SetCaptchaSettings gets null and throws on the first captcha property.
            SetCaptchaSettings(autoPolicy, this.pnlCaptcha.FindControl("RadCaptcha1") as RadCaptcha);

            this.btnShowConfirmPassword.Visible = autoPolicy.showPassword;
            this.btnShowNewPassword.Visible = autoPolicy.showPassword;
            this.btnShowOldPassword.Visible = autoPolicy.showPassword;

            // All three toggle buttons start with the Hide text; the click handlers treat any text
            // other than Show as the revealed state.
            this.btnShowConfirmPassword.Text = this.btnShowNewPassword.Text = this.btnShowOldPassword.Text =
            (string)this.GetLocalResourceObject(Constants.HideLangString); //Hide

            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(objSelfUpdate.GetGeneralSettingsXML(Session[Constants.SCOPE_DN].ToString()));

            Initialize(generalSettings);
        }


        /// <summary>
        /// Fills the domain list, makes sure session holds a remoting interface, then loads the
        /// languages of that interface's scope. In the evaluation mode the single local scope is added with
        /// the scope DN as value. Otherwise there is one entry per configured remote scope, valued
        /// by its serialized details.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadScopes()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            InstallModeSettings installationSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            IUserManagement objUserSelfUpdate;

            //Stand alone mode 
            if (installationSettings.installMode == InstallationMode.EvaluationMode)
            {
                //Load Server scope
                objUserSelfUpdate = RemotingClient.GetUserManagementInterface();
                Session[Constants.SELFSERVICEWEBSERVICE] = objUserSelfUpdate;
                Session[Constants.SCOPE_DN] = objUserSelfUpdate.GetScopeDistinguishedName();
                Session[Constants.DOMAIN_NAME] = objUserSelfUpdate.GetDomainName();
                if (ddlDomain.Items.FindByValue(Session[Constants.DOMAIN_NAME].ToString()) == null)
                {
                    ddlDomain.Items.Add(new ListItem(Session[Constants.DOMAIN_NAME].ToString(), Session[Constants.SCOPE_DN].ToString()));
                }
                

            }
            else
            {

                //Load Remote scope
                foreach (RemotingScopeDetails obj in RemotingScope.GetRemotingScope().remotingScopeDetails)
                {
                    // Entries are de-duplicated by display name, so two remote scopes with the
                    // same display name produce a single list entry, and running the method again
                    // adds nothing twice.
                    if (ddlDomain.Items.FindByText(obj.scopeDisplayName) == null)
                    {
                        ddlDomain.Items.Add(new ListItem(obj.scopeDisplayName, RemotingScope.GetRemotingScopeStringFromClass(obj)));
                    }

                    if (Constants.isDebugEnabled)
                        Tracer.Log(obj.scopeDn);
                }
            }
            // The scope row is shown only when there is a choice; a single configured scope hides
            // it.
            scopeRow.Visible = (ddlDomain.Items.Count > 1);

            //If user does not choose any domain automaticly choose current
            if (Session[Constants.SCOPE_DN] == null)
            {
                // With no scope chosen, the list's selected value (the first entry on a fresh
                // list) is parsed as remoting details, and its interface becomes the session
                // default. This branch is reached in remote mode, where Page_Load has just cleared
                // SCOPE_DN.
                RemotingScopeDetails remotingScopeDetails = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);
                Session[Constants.DOMAIN_NAME_SELECTED] = ddlDomain.SelectedValue;
                Session[Constants.DOMAIN_NAME] = remotingScopeDetails.domain;
                Session[Constants.SELFSERVICEWEBSERVICE] = RemotingClient.GetUserManagementInterface(remotingScopeDetails);
            }
            IUserManagement objSelfUpdate = (IUserManagement)Session[Constants.SELFSERVICEWEBSERVICE];
            string scopeDN = objSelfUpdate.GetScopeDistinguishedName();
            // This value is set on the Constants type rather than in session, so it is not kept
            // per visitor.
            Constants.CurrentScopeDN = scopeDN;
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(objSelfUpdate.GetGeneralSettingsXML(scopeDN));
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            // Languages come from the general settings of the scope just resolved, so each scope
            // can offer its own set.
            LoadLanguagesToDropDownList(generalSettings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void ddlDomain_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeDomain();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void BtnGoDomain_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Switches the session to the scope picked in the domain list: scope DN, domain and a
        /// fresh remoting interface, then reloads the languages that scope supports. The list value
        /// must be a serialized remoting details string, as LoadScopes writes in remote mode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChangeDomain()
        {
            RemotingScopeDetails remotingScopeDetails = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);
            Session[Constants.SCOPE_DN] = remotingScopeDetails.scopeDn;
            Session[Constants.DOMAIN_NAME] = remotingScopeDetails.domain;
            Constants.CurrentScopeDN = remotingScopeDetails.scopeDn;
            IUserManagement objSelfUpdate = RemotingClient.GetUserManagementInterface(remotingScopeDetails);
            Session[Constants.SELFSERVICEWEBSERVICE] = objSelfUpdate;
            LoadLanguagesToDropDownList(GeneralSettings.GetClassFromXElement(objSelfUpdate.GetGeneralSettingsXML(remotingScopeDetails.scopeDn))); 
        }


        /// <summary>
        /// Rebuilds the language list from the semicolon-separated codes in the settings, keeping
        /// only codes present in the known language table. The known name becomes the item text and
        /// the code its value; for example "en-US;xx" yields one item when only en-US is known.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadLanguagesToDropDownList(GeneralSettings generalSettings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // Clearing first keeps the list from growing when ChangeDomain reloads it for another
            // scope.
            ddlLanguage.Items.Clear();
            if (generalSettings.installationMode == InstallationMode.EvaluationMode)
            {
                foreach (string s in generalSettings.supportedLanguages.Split(';'))
                    if (GeneralSettings.AllLanguages.ContainsKey(s))
                    {
                        ListItem item = new ListItem();
                        item.Text = GeneralSettings.AllLanguages[s];
                        item.Value = s;
                        ddlLanguage.Items.Add(item);
                    }
            }
            else
            {

                foreach (string s in generalSettings.supportedLanguages.Split(';'))
                    if (GeneralSettings.AllLanguages.ContainsKey(s))
                    {
                        ListItem item = new ListItem();
                        item.Text = GeneralSettings.AllLanguages[s];
                        item.Value = s;

                        ddlLanguage.Items.Add(item);
                    }
            }
            if (Session[Constants.currentCulture] != null)
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("ddlLanguage.SelectedValue" + Session[Constants.currentCulture].ToString());
                // Restores the culture chosen earlier in this session, if the list holds that
                // code.
                if (ddlLanguage.Items.FindByValue(Session[Constants.currentCulture].ToString()) != null)
                    ddlLanguage.SelectedValue = Session[Constants.currentCulture].ToString();
            }
            // The language cell is hidden when there is at most one language to choose.
            tdLanguage.Visible = (ddlLanguage.Items.Count > 1);

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Builds the captcha in code on every request, before view state and posted values are
        /// loaded, so it exists when the posted answer is read and validated. It validates TextBox1
        /// within the changePassword group, which Page.IsValid in Button1_Click reflects. When a
        /// policy is already in session, as on a postback after login, its captcha settings are
        /// applied at once; on the login postback itself LoadSettings applies them later.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnInit(EventArgs e)
        { 

                RadCaptcha RadCaptcha1 = new RadCaptcha();
                RadCaptcha1.ID = "RadCaptcha1";
                RadCaptcha1.ValidationGroup = "changePassword";
                RadCaptcha1.ValidatedTextBoxID = TextBox1.ID;
                RadCaptcha1.CaptchaImage.RenderImageOnly = true;
                RadCaptcha1.ForeColor = Color.Red;
                RadCaptcha1.Attributes.Add("runat", "server");
                RadCaptcha1.ErrorMessage = (string)this.GetLocalResourceObject("ERR_CAPCHA_VALIDATION_FAILED");


                SelfServicePolicySettings selfServicePolicySettings = (SelfServicePolicySettings)Session[Constants.USER_SELF_SERVICE_POLICY];
                if (selfServicePolicySettings != null)
                    SetCaptchaSettings(selfServicePolicySettings, RadCaptcha1);

                // Adding it to pnlCaptcha puts it where LoadSettings looks it up with FindControl.
                this.pnlCaptcha.Controls.Add(RadCaptcha1);
 
            base.OnInit(e);
        }



        /// <summary>
        /// Hides the password table and shows the disabled-feature message when the scope's general
        /// settings turn the change password feature off; otherwise nothing changes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Initialize(GeneralSettings settings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(settings.ChangePasswordFeature);

            if (!settings.ChangePasswordFeature)
            {
                changePwdTable.Visible = false;
                lblError.Visible = true;
                lblError.CssClass = "error";
                lblError.Text = (string)this.GetGlobalResourceObject(Constants.GlobalRes, "ERR_CHANGEPASSWORD_NOT_ENABLE_exMessage");
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Second stage: checks validation (including the captcha), the three fields in order, and
        /// that new and confirm match, reporting the first failure. It then resolves the policy
        /// again and calls the remote change only if that policy serializes the same as the one
        /// stored at login. It relies on session values from BtnLogin_Click; if the session has
        /// expired, the ToString calls throw.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Button1_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            if (Page.IsValid)
            {
				// Empty checks run old, new, confirm, so with several fields empty only the old
				// password message appears.
				if(string.IsNullOrEmpty(txtOldPassword.Text))
                {
                    lblError.Visible = true;
                    lblError.CssClass = "error";
                    lblError.Text = (string)this.GetLocalResourceObject("LBL_ERR_EMPTY_OLD_PASSWORD");
                    return;
                }    				
				
				if (string.IsNullOrEmpty(txtNewPassword.Text))
                {
                    lblError.Visible = true;
                    lblError.CssClass = "error";
                    lblError.Text = (string)this.GetLocalResourceObject("LBL_ERR_EMPTY_NEW_PASSWORD");
                    return;
                }

                if (string.IsNullOrEmpty(txtConfirmPassword.Text))
                {
                    lblError.Visible = true;
                    lblError.CssClass = "error";
                    lblError.Text = (string)this.GetLocalResourceObject("LBL_ERR_EMPTY_CONFIRM_PASSWORD");
                    return;
                }

                // The comparison is ordinal and case-sensitive on the raw text, before the
                // trimming done for the remote call; "abc " and "abc" count as different here.
                if (txtNewPassword.Text.Equals(txtConfirmPassword.Text))
                {
                    object errorMessage = null;
                    string userName = Session[Constants.USER_LOGON_NAME].ToString();
                    string domainName = Session[Constants.DOMAIN_NAME].ToString();
                    string scopeDN = Session[Constants.SCOPE_DN].ToString();
                    IUserManagement objSelfUpdate = (IUserManagement)Session[Constants.SELFSERVICEWEBSERVICE];
                    SelfServicePolicySettings recentPolicySettings = (SelfServicePolicySettings)Session[Constants.USER_SELF_SERVICE_POLICY];
                    ServiceCodes serviceCode = ServiceCodes.ERROR;
                    // Resolving again catches a policy change between login and submit. If the two
                    // policies differ, the method ends without calling ChangePassword and without
                    // setting a message.
                    string policyXml = objSelfUpdate.ResolvePolicyForUser(userName, scopeDN, domainName, out serviceCode);
                    SelfServicePolicySettings oldPolicysettings = SelfServicePolicySettings.GetClassFromXElement(policyXml);
                    
                    if (ComparePolicies(oldPolicysettings, recentPolicySettings))
                    {
                        // Both passwords are trimmed, so leading and trailing spaces never reach
                        // the directory, and the client address comes from the request. The remote
                        // call fills serviceCode and errorMessage as out arguments for GetErrorMessages.
                        bool result = objSelfUpdate.ChangePassword(scopeDN, domainName, policyXml, userName, this.txtOldPassword.Text.Trim(), this.txtNewPassword.Text.Trim(),
                            Request.UserHostAddress, ddlLanguage.SelectedValue, out serviceCode, out errorMessage);
                        lblError.Visible = true;
                        lblError.CssClass = "error";
                        if (Constants.isDebugEnabled)
                            Tracer.Log(Constants.TRACE_CHANGE_PWD+ ":Domain[" + domainName + "]: User [" + userName + "]", null);
                        if (result)
                        {
                            // On success the password table and language cell are hidden, leaving
                            // only the message.
                            changePwdTable.Visible = false;
                            tdLanguage.Visible = false;
                            lblError.CssClass = "successmsg";
                            lblError.Text = (string)this.GetLocalResourceObject("LBL_SUCCESS_MSG_TRS");
                            
                        }
                        if (Constants.isDebugEnabled)
                            Tracer.Log(Constants.TRACE_RET_VAL + result, null);
                        lblError.Text = GetErrorMessages(errorMessage, serviceCode);
                    }
                }
                else
                {
                    lblError.Visible = true;
                    lblError.CssClass = "error";
                    lblError.Text = (string)this.GetLocalResourceObject("LBL_ERR_PASSWORD_DIDNT_MATCH_TRS");
                    if (Constants.isDebugEnabled)
                        Tracer.Log(Constants.TRACE_PWD_MIS_MATCH, null);
                }
            }
            else
            {
                lblError.Visible = true;
                lblError.CssClass = "error";
                lblError.CssClass = "error";
                lblError.Text = (string)this.GetLocalResourceObject("VALIDATIONSHOWSUMMERY_exMessage");
            }


            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// The toggle state is kept in the button text. If it reads Show, the field is unmasked and
        /// the text becomes Hide. Any other text, including the Hide text set by LoadSettings,
        /// masks the field and sets Show.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnShowNewPassword_Click(object sender, EventArgs e)
        {
            if (btnShowNewPassword.Text.Equals(this.GetLocalResourceObject(Constants.ShowLangString).ToString()))
            {
                this.txtNewPassword.TextMode = System.Web.UI.WebControls.TextBoxMode.SingleLine;
                this.btnShowNewPassword.Text = (string)this.GetLocalResourceObject(Constants.HideLangString); //Hide
            }
            else
            {
                this.txtNewPassword.TextMode = System.Web.UI.WebControls.TextBoxMode.Password;
                this.btnShowNewPassword.Text = (string)this.GetLocalResourceObject(Constants.ShowLangString); //Show
            }
        }

        /// <summary>
        /// Same toggle as btnShowNewPassword_Click, applied to the old password field.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnShowOldPassword_Click(object sender, EventArgs e)
        {
            if (btnShowOldPassword.Text.Equals(this.GetLocalResourceObject(Constants.ShowLangString).ToString()))
            {
                this.txtOldPassword.TextMode = System.Web.UI.WebControls.TextBoxMode.SingleLine;
                this.btnShowOldPassword.Text = (string)this.GetLocalResourceObject(Constants.HideLangString); //Hide
            }
            else
            {
                this.txtOldPassword.TextMode = System.Web.UI.WebControls.TextBoxMode.Password;
                this.btnShowOldPassword.Text = (string)this.GetLocalResourceObject(Constants.ShowLangString); //Show
            }
        }

        /// <summary>
        /// Same toggle as btnShowNewPassword_Click, applied to the confirm field.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnShowConfirmPassword_Click(object sender, EventArgs e)
        {
            if (btnShowConfirmPassword.Text.Equals(this.GetLocalResourceObject(Constants.ShowLangString).ToString()))
            {
                this.txtConfirmPassword.TextMode = System.Web.UI.WebControls.TextBoxMode.SingleLine;
                this.btnShowConfirmPassword.Text = (string)this.GetLocalResourceObject(Constants.HideLangString); //Hide
            }
            else
            {
                this.txtConfirmPassword.TextMode = System.Web.UI.WebControls.TextBoxMode.Password;
                this.btnShowConfirmPassword.Text = (string)this.GetLocalResourceObject(Constants.ShowLangString); //Show
            }
        }
        
        /// <summary>
        /// Compares two policies by serializing each to XML text and comparing case-insensitively
        /// with the invariant culture. Structure and values must match but casing may differ, e.g.
        /// "True" and "true" compare equal. The comparison is symmetric, so argument order does not
        /// change the result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ComparePolicies( SelfServicePolicySettings recentSettings, SelfServicePolicySettings oldSettings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            bool result = false;
            string recentSettingString =SelfServicePolicySettings.GetXElementFromClass(recentSettings).ToString();
            string oldSettingsString = SelfServicePolicySettings.GetXElementFromClass(oldSettings).ToString();

            if (recentSettingString.Equals(oldSettingsString,System.StringComparison.InvariantCultureIgnoreCase))
            {
                result = true;
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(result);

            return result;
        }





        /// <summary>
        /// Maps the policy onto the captcha: visibility of its row, audio, warp, line noise,
        /// background noise and text length. The three level strings go to Enum.Parse, which here
        /// is case-sensitive, accepts member names or numeric strings, and throws ArgumentException
        /// for anything else.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCaptchaSettings(SelfServicePolicySettings selfServiceSettings, RadCaptcha RadCaptcha1)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            
            this.rowCaptcha.Visible = selfServiceSettings.EnableCaptcha;
            RadCaptcha1.CaptchaImage.EnableCaptchaAudio = selfServiceSettings.EnableAudioCaptcha;

            Telerik.Web.UI.CaptchaFontWarpFactor fontFactor = (Telerik.Web.UI.CaptchaFontWarpFactor)
                Enum.Parse(typeof(Telerik.Web.UI.CaptchaFontWarpFactor), selfServiceSettings.WarphingLevel);

            RadCaptcha1.CaptchaImage.FontWarp = fontFactor;

        // Sets the amount of line noise (lines drawn over the image)
            Telerik.Web.UI.CaptchaLineNoiseLevel lineNoiseLevel = (Telerik.Web.UI.CaptchaLineNoiseLevel)
                Enum.Parse(typeof(Telerik.Web.UI.CaptchaLineNoiseLevel), selfServiceSettings.LinenoiseCaptcha);
            RadCaptcha1.CaptchaImage.LineNoise = lineNoiseLevel;

            // Sets the amount of background noise
            Telerik.Web.UI.CaptchaBackgroundNoiseLevel backgroundNoiseLevel = (Telerik.Web.UI.CaptchaBackgroundNoiseLevel)
                Enum.Parse(typeof(Telerik.Web.UI.CaptchaBackgroundNoiseLevel), selfServiceSettings.BackNoiseCaptcha);
            RadCaptcha1.CaptchaImage.BackgroundNoise = backgroundNoiseLevel;

            //Password length
            RadCaptcha1.CaptchaImage.TextLength = selfServiceSettings.CharLengthCaptcha;

            if (Constants.isDebugEnabled)
                Tracer.LogExit("Congfig Settings (Changepassword): " + RadCaptcha1.CaptchaImage.TextLength);
        }



        /// <summary>
        /// Decides whether the change password feature may be used for the scope in session.
        /// Whenever it returns false, it writes an error to lblError and hides the password table.
        /// It needs SELFSERVICEWEBSERVICE and SCOPE_DN in session.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ValidateLicense()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            bool licenseValidated = false;
            IUserManagement objSelfUpdate = (IUserManagement)Session[Constants.SELFSERVICEWEBSERVICE];


                GeneralSettings rootSettings = GeneralSettings.GetClassFromXElement(objSelfUpdate.GetGeneralSettingsXML(Session[Constants.SCOPE_DN].ToString()));

                // The feature flag is checked first and returns at once, so the license is not
                // queried for a disabled feature.
                if (!rootSettings.ChangePasswordFeature)
                {
                    lblError.Visible = true;
                    lblError.CssClass = "errormessage";
                    changePwdTable.Visible = false;
                    lblError.Text = (string)GetGlobalResourceObject(Constants.GlobalRes, "ERR_CHANGEPASSWORD_NOT_ENABLE_exMessage");
                    return false;
                }

                // The installed features code is decoded by GeneralSettings.GetLicenseFeatureType
                // into functional modes, and only when the license service returns no dictionary.
                int insalledFeatures = rootSettings.InstalledFeaturesCode;
                ServiceCodes serviceCode = default(ServiceCodes);
                Dictionary<LicenseFeatureTypes, LicenseStatus> dicLicenseStatus = objSelfUpdate.CheckLicense(out serviceCode);

                //Check and see if license dictionary is created in that case license is available.
                if (dicLicenseStatus == null)
                {
                    List<FunctionalMode> liobjLicenseFeatureTypes = GeneralSettings.GetLicenseFeatureType(insalledFeatures);
                    if (!liobjLicenseFeatureTypes.Contains(FunctionalMode.SelfService))
                    {
                        lblError.Visible = true;
                        lblError.CssClass = "errormessage";
                        changePwdTable.Visible = false;
                        lblError.Text = (string)GetGlobalResourceObject(Constants.GlobalRes, "ERR_CHANGEPASSWORD_NOT_ENABLE_exMessage");
                    }
                    else
                    {
                        Basic objUserManagement = new Basic();
                        // A non-empty returned message counts as a license failure; an empty or
                        // null one validates.
                        string message = objUserManagement.CheckLicense(objSelfUpdate);
                        if (!string.IsNullOrEmpty(message)) //Terminate Service
                        {
                            lblError.Visible = true;
                            lblError.CssClass = "errormessage";
                            changePwdTable.Visible = false;
                            lblError.Text = (string)GetGlobalResourceObject(Constants.GlobalRes, "ERR_LICENSE_GET_LICENSE_exMessage");
                        }
                        else
                            licenseValidated = true;
                    }
                }
                else if (dicLicenseStatus.ContainsKey(LicenseFeatureTypes.PASSWORD_CHANGE))
                {
                    if (dicLicenseStatus[LicenseFeatureTypes.PASSWORD_CHANGE] == LicenseStatus.ERROR_USERCOUNT_EXCEEDED)
                        licenseValidated = true;
                    else
                    {
                        lblError.Visible = true;
                        lblError.CssClass = "errormessage";
                        changePwdTable.Visible = false;
                        lblError.Text = (string)GetGlobalResourceObject(Constants.GlobalRes, "ERR_LICENSE_RETIRIVE_FAILED_exMessage");
                    }
                }

                //Show license error
                if (!licenseValidated)
                {
                    // This block runs for every path that leaves licenseValidated false, including
                    // a dictionary without a PASSWORD_CHANGE key. Its text therefore replaces any
                    // message set above and is the one shown.
                    lblError.Visible = true;
                    lblError.CssClass = "errormessage";
                    changePwdTable.Visible = false;
                    lblError.Text = (string)GetGlobalResourceObject(Constants.GlobalRes, "ERR_LICENSE_UPDATE_REQUEST_LICENCHGPWD_exMessage");

                }
            
            if (Constants.isDebugEnabled)
                Tracer.LogExit(licenseValidated);

            return licenseValidated;

        }

        /// <summary>
        /// Saves the chosen culture in session and runs the current path again on the server with
        /// Server.Transfer. The exit trace is written first because Transfer ends the current
        /// request by throwing ThreadAbortException. LoadLanguagesToDropDownList reselects the
        /// saved culture on the next load.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void ddlLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(ddlLanguage.SelectedValue);

            Session[Constants.currentCulture] = ddlLanguage.SelectedValue;
            if (Constants.isDebugEnabled)
                Tracer.LogExit(this.Context.Request.Path);

            this.Context.Server.Transfer(this.Context.Request.Path);
        }

        /// <summary>
        /// Same as the language dropdown handler, for the explicit Go button.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void GoLanguageBtn_Click(object sender, EventArgs e)
        {
            Session[Constants.currentCulture] = ddlLanguage.SelectedValue;
            this.Context.Server.Transfer(this.Context.Request.Path);
        }

        /// <summary>
        /// Clearing the session removes the checkLicense key among all others, so returning to this
        /// page starts at the login table again. The redirect target is relative to the current
        /// folder.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void lnkLogout_Click(object sender, EventArgs e)
        {
            Session.Clear();
            Response.Redirect(MobileBase.loginPageURLMobile);
        }

    }
}
