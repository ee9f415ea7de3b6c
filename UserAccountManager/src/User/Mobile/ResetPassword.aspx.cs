/*
 * Runs a password reset as a series of steps, where the step the user is on is whichever table row
 * is visible. Each Next postback checks that row and calls the matching remoting method on the
 * IUserManagement client kept in Session. The first request loads scopes and languages, or
 * verifies an emailed link from the query string. GetResetState starts a reset by user name, and
 * SetState turns each PasswordResetState the service returns into the next visible row. Session
 * carries the client, domain, scope DN, user name and two copies of the policy, which OnInit,
 * SetState and Reset_Click read back, so those keys must be set before the later steps run.
 */
namespace UserAccountManager.User.Mobile
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Xml.Linq;

    using CustomWebControls;

    using ElreVan.Utilities;

    using Telerik.Web.UI;

    using UserAccountManager.App_Code;

    using UserPasswordSelfServiceCommon;

    using UserPasswordSelfServiceInterface;

    /// <summary>
    /// Class for self service reset passowrd page
    /// </summary>
    public partial class ResetPassword : MobileBase
    {
        // The link back to the reset page ({0}) and the text shown with it when a mailed link fails.
        private const string resetPasswordPageLink = "<a href=\"{0}\">{0}</a>";
        private const string linkStatusMessage = "Start the password reset again from this page.";
        // The session key of this page's scope DN: a fixed name, not the value of the process-wide
        // Constants.CurrentScopeDN, which other pages and requests change.
        private const string scopeDnSessionKey = "MobileResetPasswordScopeDN";
        #region Fields

        /// <summary>
        /// Set to true by SetState when the first-question call returns Success with a
        /// PolicyChanged code. Because it is an instance field, the value lasts only for the
        /// current request.
        /// </summary>
        private bool isPolicyChanged;

        #endregion

        #region Methods
        /// <summary>
        /// Page load event.
        /// </summary>
        /// <param name="sender">OF the page
        ///     The <paramref name="sender"/>.
        /// </param>
        /// <param name="e">Event argument
        ///     The <paramref name="e"/>.
        /// </param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Tracing depends on a global debug flag, so entry and exit logs are skipped when it
            // is off.
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace(Request.Url.ToString());
            }

            // Scopes load only on the first request, and the drop-down keeps its items through
            // view state on postbacks. LoadScopes also puts the client into Session when no scope
            // is stored yet, which the lines below read.
            if (!Page.IsPostBack)
            {
                LoadScopes();
            }

            // The message label is cleared on every request so that text from an earlier step does
            // not stay on screen. Event handlers that run after Page_Load set it again.
            lblError.CssClass = "";
            lblError.Text = "";
            // Expects LoadScopes or an earlier request to have put the client in Session. If it is
            // missing, the cast yields null and the next call throws.
            IUserManagement userManagement = (IUserManagement)Session[Constants.RemotingClient];
            string scopeDn = userManagement.GetScopeDistinguishedName();
            Session[scopeDnSessionKey] = scopeDn;
            // On this path the current scope's general settings are used only to fill the language
            // list.
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(userManagement.GetGeneralSettingsXML(scopeDn));

            // Install mode decides below whether the reset URL passed to the service is the
            // current address (failover) or the one from GetUrl.
            InstallModeSettings installModeSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            if (!Page.IsPostBack)
            {
                //Load the title depending on the installation mode.
                SetTitle();

                //To reset the page content tabel
                ResetContentTableRows();

                // Starting layout: the message, user name and buttons rows are shown after
                // ResetContentTableRows has hidden every other row.
                trowLable.Visible = true;
                lblError.CssClass = "";
                trowUser.Visible = true;
                trowBtns.Visible = true;
                // Languages are filled from the current scope's settings before the link check,
                // which may then hide the picker.
                LoadLanguagesToDropDownList(generalSettings);
                // We got some link, data got changed-- validate the required parameters.
                if (!string.IsNullOrEmpty(Request.QueryString[Constants.RequestQueryStringForReset]))
                {
                    // An emailed link carries the reset key in the query string. The language cell
                    // is hidden on this path because the user arrives partway through the flow.
                    tdLanguage.Visible = false;
                    string configrationGUID = Request.QueryString["tokenid"];
                    string emailGUID = Request.QueryString[Constants.RequestQueryStringForReset];
                    // Spaces in the scope DN and remoting details were written as
                    // Constants.UrlSpaceJoiner in the link. Replacing each joiner with a single
                    // space restores the original text.
                    string scopeDistinguishedName = Request.QueryString[Constants.RequestQueryScopeDN].Replace(Constants.UrlSpaceJoiner, " ");
                    string scopeDetails = Request.QueryString[Constants.RequestWebRemoting].Replace(Constants.UrlSpaceJoiner, " ");
                    // The link names its own scope, so a client for that scope is built and
                    // replaces the one LoadScopes stored in Session.
                    RemotingScopeDetails remotingScopeInfo = RemotingScopeDetails.GetRemotingScopeDetail(scopeDistinguishedName);
                    userManagement = RemotingClient.GetUserManagementInterface(remotingScopeInfo);
                    Session[Constants.RemotingClient] = userManagement;

                    // The policy XML for the link's scope is fetched with the custom session ID.
                    // It supplies UrlValidTime, showPassword and the policy name used below.
                    string policySettings = userManagement.GetSelfServiceSettingsXML(scopeDetails, Session[Constants.SessionIDcustom].ToString());
                    SelfServicePolicySettings selfServiceSettings = SelfServicePolicySettings.GetClassFromXElement(policySettings);
                    // The link is checked against the policy's UrlValidTime, the client address
                    // and the policy name. Any code other than Ok leads to the link error branch
                    // further down.
                    ServiceCodes code = userManagement.VerifyResetLink(configrationGUID, emailGUID, selfServiceSettings.EmailVerifySettings.UrlValidTime, Session[Constants.SessionIDcustom].ToString(), Request.UserHostAddress, selfServiceSettings.policyName);
                    if (ServiceCodes.Success == code)
                    {
                        // On this path only the answer field's Show button follows the
                        // showPassword setting.
                        btnShow1.Visible = selfServiceSettings.showPassword;
                        //Value required for Password reset..
                        Session[Constants.CurrentDomain] = userManagement.GetInstalledDomain();
                        Session[scopeDnSessionKey] = userManagement.GetScopeDistinguishedName();
                        // The user is looked up from the key read from the query string. The name
                        // goes into the text box and into Session, where GetSessionUserName finds
                        // it.
                        string userName = userManagement.GetSamAccNamefromGuid(configrationGUID);
                        tbUserName.Text = userName;
                        Session["Username"] = userName;
                        // In failover mode the current absolute URI is passed as the reset URL;
                        // otherwise GetUrl supplies it. The same rule is repeated at every status
                        // call.
                        string url = InstallationMode.EvaluationMode == installModeSettings.installMode ? Request.Url.AbsoluteUri : GetUrl();
                        string message;
                        // The status call returns the next state and writes a new code and message
                        // through out parameters. Because code is reused, the check below tests
                        // this call and not VerifyResetLink.
                        PasswordResetState status = userManagement.GetPasswordResetStatus(userName, Session[Constants.SessionIDcustom].ToString(), Session[Constants.CurrentDomain].ToString(), Request.UserHostAddress, url, policySettings, out code, out message);
                        if (ServiceCodes.Success == code)
                        {
                            // The policy is parsed again and kept in OldPolicySession, the copy
                            // that SetState and the later Next branches read.
                            Session[Constants.OldPolicySession] = SelfServicePolicySettings.GetClassFromXElement(policySettings);
                            SetState(status, policySettings, message, code);
                        }
                        else
                        {
                            trowLable.Visible = true;
                            lblError.CssClass = "errMsg";
                            // When the code is not Ok, the returned status is not used; only the
                            // message text built from message and code is shown.
                            lblError.Text = GetErrorMessages(message, code);
                        }
                    }
                    else
                    {
                        trowLable.Visible = true;
                        // A failed link hides the buttons, so the only way forward is the page
                        // link shown in the message.
                        trowBtns.Visible = false;
                        lblError.CssClass = "errMsg";
                        // Splitting on '?' keeps the part before the query, so
                        // 'ResetPassword.aspx?a=1' becomes 'ResetPassword.aspx'. That address is
                        // formatted into resetPasswordPageLink and shown together with
                        // linkStatusMessage.
                        lblError.Text = GetErrorMessages(new string[] { string.Format(resetPasswordPageLink, Request.Url.AbsoluteUri.Split('?')[0]), linkStatusMessage }, code);
                    }
                }
                else
                {
                    // Without a reset key in the query string, the flow starts at the user name
                    // row.
                    trowUser.Visible = true;
                }

                // This exit trace runs only on the first request, because it sits inside the
                // non-postback block.
                if (Constants.isDebugEnabled)
                {
                    Tracer.LogExit(Request.Url.ToString());
                }
            }

            if (!Page.IsPostBack)
            {
                // The scope row is shown only when there is a choice, that is, two or more scopes.
                // With a single scope it stays hidden.
                trowScope.Visible = rcbScopes.Items.Count > 1;
            }
        }

        /// <summary>
        /// Sets web page title
        /// </summary>
        private void SetTitle()
        {
            // Install mode is read from the application path again here instead of being passed in
            // from Page_Load.
            InstallModeSettings installModeSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            if (InstallationMode.EvaluationMode != installModeSettings.installMode)
            {
                 //This is In User WebSite
                WebCommonSettings webCommon = WebCommonSettings.GetClass(Directory.GetParent(Request.PhysicalApplicationPath).Parent.FullName);
                // When the common settings are missing, the title and logo keep the values set in
                // markup.
                if (null != webCommon)
                {
                    lblTitle.Text = webCommon.title;
                    if (!string.IsNullOrEmpty(webCommon.imagePath))
                    {
                        // The image path is relative to the parent folder, hence the '../' prefix.
                        // An empty path hides the logo instead.
                        imgLogo.ImageUrl = "../" + webCommon.imagePath;
                    }
                    else
                    {
                        imgLogo.Visible = false;
                    }
                }

                // Without alignment settings the method returns early, and the page heading
                // lblReset keeps its markup text.
                AllEndUserPagesAlignmentSettings AllEndUserPagesAlignmentSettings = AllEndUserPagesAlignmentSettings.GetClass(Request.PhysicalApplicationPath);
                if (null == AllEndUserPagesAlignmentSettings)
                {
                    return;
                }

                // The dictionary indexer throws KeyNotFoundException if there is no entry for
                // ResetForgottenPassword.
                SelfServiceEndUserPageAlignSettings SelfServiceEndUserPageAlignSettings = AllEndUserPagesAlignmentSettings.dicPageSettings[AvailablePages.ResetPassword];
                lblReset.Text = SelfServiceEndUserPageAlignSettings.title;
            }
            else
            {
                //This is the evaluation mode
                lblTitle.Text = string.IsNullOrEmpty(lblTitle.Text) ? Constants.ElreVanPasswordResetSuite : lblTitle.Text;
                // In failover mode only empty labels fall back to the suite name constant, so text
                // already set in markup is kept.
                lblReset.Text = string.IsNullOrEmpty(lblReset.Text) ? Constants.ElreVanPasswordResetSuite : lblReset.Text;
            }
        }

        /// <summary>
        /// Method to load available scopes for end user website to the drop down list.
        /// </summary>
        private void LoadScopes()
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace();
            }

            // The evaluation mode serves one scope through the default client. Other installs list
            // every configured remoting scope.
            InstallModeSettings installModeSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            if (installModeSettings.installMode == InstallationMode.EvaluationMode)
            {
                // The failover client is stored in Session together with its scope DN and domain,
                // so Page_Load can use it as soon as LoadScopes returns.
                IUserManagement userManagement = RemotingClient.GetUserManagementInterface();
                Session[Constants.RemotingClient] = userManagement;
                Session[scopeDnSessionKey] = userManagement.GetScopeDistinguishedName();
                Session[Constants.CurrentDomain] = userManagement.GetDomainName();
                // Looking up by value prevents a later call from adding the same scope twice. The
                // item shows the domain name and holds the scope DN as its value.
                if (null == rcbScopes.Items.FindByValue(Session[scopeDnSessionKey].ToString()))
                {
                    rcbScopes.Items.Add(new ListItem(Session[Constants.CurrentDomain].ToString(), Session[scopeDnSessionKey].ToString()));
                }
            }
            else
            {
                foreach (RemotingScopeDetails singleScopeInfo in RemotingScope.GetRemotingScope().remotingScopeDetails)
                {
                    // Scopes are matched by display name, so when two scopes share a display name
                    // only the first is listed. The item value holds the full serialized scope
                    // detail, which GetRemotingScopeDetailsFromXElement later parses back.
                    if (null == rcbScopes.Items.FindByText(singleScopeInfo.scopeDisplayName))
                    {
                        rcbScopes.Items.Add(new ListItem(singleScopeInfo.scopeDisplayName, RemotingScope.GetRemotingScopeStringFromClass(singleScopeInfo)));
                    }

                    if (Constants.isDebugEnabled)
                    {
                        Tracer.Log(singleScopeInfo.scopeDn);
                    }
                }
            }

            // When no scope is in Session yet, the drop-down's selected value decides the scope,
            // domain and client. That value is its first item unless the user chose another.
            if (Session[scopeDnSessionKey] == null)
            {
                RemotingScopeDetails singleScopeInfo = RemotingScope.GetRemotingScopeDetailsFromXElement(rcbScopes.SelectedValue);
                Session[scopeDnSessionKey] = singleScopeInfo.scopeDn;
                Session[Constants.CurrentDomain] = singleScopeInfo.domain;
                // Page_Load reads the client built here right after LoadScopes returns.
                Session[Constants.RemotingClient] = RemotingClient.GetUserManagementInterface(singleScopeInfo);
            }

            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit();
            }
        }

        /// <summary>
        /// Method to check the feature availablility
        /// </summary>
        /// <returns>If fearture available then true else false</returns>
        private bool CheckFeatureAvailability()
        {
            // Reads the PasswordResetFeature flag for the scope in Session. When the flag is off
            // it hides the whole content table, and it returns the flag either way.
            IUserManagement userManagement = (IUserManagement)Session[Constants.RemotingClient];
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(userManagement.GetGeneralSettingsXML(Session[scopeDnSessionKey].ToString()));
            tblContent.Visible = generalSettings.PasswordResetFeature;
            return generalSettings.PasswordResetFeature;
        }

        /// <summary>
        /// On Init event.
        /// </summary>
        /// <param name="e">EventArgs </param>
        protected override void OnInit(EventArgs e)
        {
            // The captcha is created in OnInit on every request so that it exists before posted
            // data is loaded and validators run. A control added later in the lifecycle would miss
            // its posted value.
            base.OnInit(e);
            RadCaptcha RadCaptcha1 = new RadCaptcha();

            RadCaptcha1.ID = "RadCaptcha1";
            // The validation group links the captcha to TextBox1, where the user types the captcha
            // text. Reset_Click checks the outcome through Page.IsValid.
            RadCaptcha1.ValidationGroup = "valResetPassword";
            RadCaptcha1.ValidatedTextBoxID = TextBox1.ID;
            {
                // These settings apply on every request: only the image is rendered, the text is
                // red, and the error text comes from the page's InvalidCaptcha resource.
                RadCaptcha1.CaptchaImage.RenderImageOnly = true;
                RadCaptcha1.ForeColor = System.Drawing.Color.Red;
                RadCaptcha1.Attributes.Add("align", "right");
                RadCaptcha1.ErrorMessage = GetLocalResourceObject("InvalidCaptcha").ToString();
                // Policy settings are in Session only after GetResetState has run. Until then the
                // captcha keeps the control's defaults.
                SelfServicePolicySettings selfServiceSettings = (SelfServicePolicySettings)Session[Constants.SelfServicePolicySettings];
                if (null != selfServiceSettings)
                {
                    SetCaptchaSettings(selfServiceSettings, RadCaptcha1);
                }
            }

            // Adding the captcha to pnlCaptcha is what lets Reset_Click find it by the ID
            // "RadCaptcha1".
            pnlCaptcha.Controls.Add(RadCaptcha1);
        }

        /// <summary>
        /// Method to check the license.
        /// </summary>
        /// <returns>bool, true if license key present
        /// else false.</returns>
        private bool ValidateLicense()
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace();
            }

            // Starts as false, so any branch that does not explicitly grant the licence leaves it
            // denied.
            bool chkLicense = false;
            IUserManagement Rclient = (IUserManagement)Session[Constants.RemotingClient];
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(Rclient.GetGeneralSettingsXML(Session[scopeDnSessionKey].ToString()));

            // When the feature is off, the method returns before the licence service is asked and
            // skips the exit trace.
            if (!generalSettings.PasswordResetFeature)
            {
                lblError.Visible = true;
                tblContent.Visible = false;
                lblError.CssClass = "errorMessage";
                // The feature-off case uses the FeatureUnavailable text from the lciExceptions
                // resources. The licence cases below use lciMessages.
                lblError.Text = GetGlobalResourceObject("lciExceptions", "FeatureUnavailable").ToString();
                return false;
            }

            // The installed-features code is read before the licence call but is used only when
            // that call returns null.
            int modevalue = generalSettings.InstalledFeaturesCode;
            ServiceCodes code;

            // A null dictionary from the service sends control to the installed-feature check below.
            // Otherwise the PasswordReset entry decides the result.
            Dictionary<UserPasswordSelfServiceCommon.LicenseFeatureTypes, LicenseStatus> statslist = Rclient.CheckLicense(out code);
            if (statslist == null)
            {
                // InstalledFeaturesCode is decoded into a list of functional modes. If SelfService
                // is not among them, the BasicLicense message is shown and the method returns.
                List<FunctionalMode> modetype = GeneralSettings.GetLicenseFeatureType(modevalue);
                if (!modetype.Contains(FunctionalMode.SelfService))
                {
                    lblError.Visible = true;
                    lblError.CssClass = "errorMessage";
                    tblContent.Visible = false;
                    lblError.Text = GetGlobalResourceObject("lciMessages", "BasicLicense").ToString();
                    return false;
                }

                Basic licenseProtection = new Basic();
                // An empty message from the trial check grants the licence. Any returned text
                // shows the HostChanged resource, whatever that text says.
                string message = licenseProtection.CheckLicense(Rclient);

                if (!string.IsNullOrEmpty(message))
                {
                    lblError.Visible = true;
                    lblError.CssClass = "errorMessage";
                    tblContent.Visible = false;
                    lblError.Text = GetGlobalResourceObject("lciMessages", "HostChanged").ToString();
                }
                else
                {
                    chkLicense = true;
                }
            }
            else if (statslist.ContainsKey(LicenseFeatureTypes.PasswordReset))
            {
                // Only an Available status for PasswordReset grants access. Any other status shows
                // ExpiredLicenseKey, and a dictionary without the key shows InvalidLicenseKey.
                if (statslist[LicenseFeatureTypes.PasswordReset] == LicenseStatus.Available)
                {
                    chkLicense = true;
                }
                else
                {
                    lblError.Visible = true;
                    lblError.CssClass = "errorMessage";
                    tblContent.Visible = false;
                    lblError.Text = GetGlobalResourceObject("lciMessages", "ExpiredLicenseKey").ToString();
                }
            }
            else
            {
                lblError.Visible = true;
                lblError.CssClass = "errorMessage";
                tblContent.Visible = false;
                lblError.Text = GetGlobalResourceObject("lciMessages", "InvalidLicenseKey").ToString();
            }

            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit(chkLicense);
            }

            // The result is true only after an Available PasswordReset entry or a passed trial
            // check.
            return chkLicense;
        }

        /// <summary>
        /// On Show Button click event
        /// </summary>
        /// <param name="sender">Object of button click event
        ///     The <paramref name="sender"/>.
        /// </param>
        /// <param name="e">Event argument
        ///     The <paramref name="e"/>.
        /// </param>
        protected void btnShow_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace();
            }

            // The language cell is hidden on every postback handled by these buttons. Only the
            // first view and the empty user name case show it again.
            tdLanguage.Visible = false;
            // Both this line and the next read btnShow1.Text before it changes, so this one must
            // run first. When the text equals the Show resource, the answer becomes plain text and
            // the button then reads Hide; the next click reverses both.
            txtAnswer.TextMode = GetLocalResourceObject("Show").ToString() == btnShow1.Text ? TextBoxMode.SingleLine : TextBoxMode.Password;
            btnShow1.Text = GetLocalResourceObject("Show").ToString() == btnShow1.Text ? GetLocalResourceObject("Hide").ToString() : GetLocalResourceObject("Show").ToString();
            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit();
            }
        }

        /// <summary>
        /// On new Show Button click event
        /// </summary>
        /// <param name="sender">Object of button click event
        ///     The <paramref name="sender"/>.
        /// </param>
        /// <param name="e">Event argument
        ///     The <paramref name="e"/>.
        /// </param>
        protected void btnNewPassword_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace();
            }

            tdLanguage.Visible = false;
            // Same toggle as btnShow_Click, applied to the new password field. The TextMode line
            // must run before the Text line.
            txtNewPassword.TextMode = GetLocalResourceObject("Show").ToString() == btnNewPassword.Text ? TextBoxMode.SingleLine : TextBoxMode.Password;
            btnNewPassword.Text = GetLocalResourceObject("Show").ToString() == btnNewPassword.Text ? GetLocalResourceObject("Hide").ToString() : GetLocalResourceObject("Show").ToString();
            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit();
            }
        }

        /// <summary>
        /// On Confirm Password Show Button click event
        /// </summary>
        /// <param name="sender">Object of button click
        ///     The <paramref name="sender"/>.
        /// </param>
        /// <param name="e">Event argument
        ///     The <paramref name="e"/>.
        /// </param>
        protected void btnConfirmPassword_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace();
            }

            tdLanguage.Visible = false;
            // Same toggle for the confirm password field, with the same required order of the two
            // lines.
            txtConfirmPassword.TextMode = GetLocalResourceObject("Show").ToString() == btnConfirmPassword.Text ? TextBoxMode.SingleLine : TextBoxMode.Password;
            btnConfirmPassword.Text = GetLocalResourceObject("Show").ToString() == btnConfirmPassword.Text ? GetLocalResourceObject("Hide").ToString() : GetLocalResourceObject("Show").ToString();
            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit();
            }
        }

        /// <summary>
        /// On Next Button click event.
        /// </summary>
        /// <param name="sender">Object of Button click event
        ///     The <paramref name="sender"/>.
        /// </param>
        /// <param name="e">Event argument
        ///     The <paramref name="e"/>.
        /// </param>
        protected void btnNext_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace();
            }

            tdLanguage.Visible = false;
            // In the user name step this client is replaced, because the scope chosen in the
            // drop-down may differ from the one loaded earlier.
            IUserManagement Rclient = (IUserManagement)Session[Constants.RemotingClient];
            string message = string.Empty;
            object human;
            ServiceCodes code;

            // The visible row records the current step and is kept across postbacks in view state.
            // Branches are tried in this order: user name, mobile code, questions, reset options.
            // Only the first visible one runs.
            if (trowUser.Visible)
            {
                // Outside failover, the selected scope decides the client, domain and scope DN. In
                // failover the default client is always used.
                if (InstallationMode.EvaluationMode != InstallModeSettings.GetClass(Request.PhysicalApplicationPath).installMode)
                {
                    RemotingScopeDetails singleScopeInfo = RemotingScope.GetRemotingScopeDetailsFromXElement(rcbScopes.SelectedValue);
                    Rclient = RemotingClient.GetUserManagementInterface(singleScopeInfo);
                    Session[Constants.CurrentDomain] = singleScopeInfo.domain;
                    Session[scopeDnSessionKey] = singleScopeInfo.scopeDn;
                }
                else
                {
                    Rclient = RemotingClient.GetUserManagementInterface();
                    Session[scopeDnSessionKey] = Rclient.GetScopeDistinguishedName();
                    Session[Constants.CurrentDomain] = Rclient.GetDomainName();
                }

                // The new client must be in Session before ValidateLicense runs, because
                // ValidateLicense reads it from there.
                Session[Constants.RemotingClient] = Rclient;

                if (!ValidateLicense())
                {
                    trowScope.Visible = rcbScopes.Items.Count > 1;
                    return;
                }

                if (!string.IsNullOrEmpty(tbUserName.Text))
                {
                    // The trimmed name is checked against the PasswordReset licence. On failure
                    // the message's resource key is the ServiceCodes member name, and Next stays
                    // enabled unless the code is InvalidUser.
                    if (!Rclient.IsLicensedUser(tbUserName.Text.Trim(), Session[Constants.SessionIDcustom].ToString(), Session[scopeDnSessionKey].ToString(), LicenseFeatureTypes.PasswordReset, out code))
                    {
                        btnNext.Enabled = ServiceCodes.InvalidUser != code;
                        lblError.CssClass = "errorMessage";
                        lblError.Text = GetGlobalResourceObject("lciMessages", code.ToString()).ToString();
                        lblError.Visible = true;
                        trowScope.Visible = rcbScopes.Items.Count > 1;
                        return;
                    }

                    // A licensed user moves on to GetResetState, which asks the service for the
                    // first step of the reset.
                    GetResetState();
                }
                else
                {
                    lblError.CssClass = "errorMessage";
                    lblError.Text = GetLocalResourceObject("pleaseEnterUserName").ToString();

                    // The language picker returns only when it has two or more entries, the same
                    // rule LoadLanguagesToDropDownList uses.
                    tdLanguage.Visible = (1 < ddlLanguageQuestions.Items.Count);
                    trowScope.Visible = rcbScopes.Items.Count > 1;
                }
            }
            else if (trowMobileCodeVerification.Visible)
            {
                // The later steps read the policy from OldPolicySession and serialize it back to
                // XML for the service calls.
                SelfServicePolicySettings policySettings = (SelfServicePolicySettings)Session[Constants.OldPolicySession];
                string policyElt = SelfServicePolicySettings.GetXElementFromClass(policySettings);
                // A correct texted code leads to the next status from the service. A wrong code
                // keeps this row visible so the user can try again.
                if (Rclient.VerifyUserMobileCode(GetSessionUserName(), tbMobileCode.Text, Session[Constants.SessionIDcustom].ToString(), Request.UserHostAddress, policySettings.policyName))
                {
                    string url = InstallationMode.EvaluationMode == InstallModeSettings.GetClass(Request.PhysicalApplicationPath).installMode ? Request.Url.AbsoluteUri : GetUrl();
                    PasswordResetState status = Rclient.GetPasswordResetStatus(GetSessionUserName(), Session[Constants.SessionIDcustom].ToString(), Session[Constants.CurrentDomain].ToString(), Request.UserHostAddress, url, policyElt, out code, out message);
                    SetState(status, policyElt, message, code);
                }
                else
                {
                    trowLable.Visible = true;
                    lblError.CssClass = "errMsg";
                    lblError.Text = GetLocalResourceObject("IncorrectMobileCode").ToString();
                }
            }
            else if (trowQuesAns.Visible)
            {
                SelfServicePolicySettings policySettings = (SelfServicePolicySettings)Session[Constants.OldPolicySession];
                string policyElt = SelfServicePolicySettings.GetXElementFromClass(policySettings);

                // The posted question and answer go to the service, which returns a state. For a
                // new or changed question, the question text comes back in message.
                QuestionAndAnswerState State = Rclient.GetQuestionAndAnswer(GetSessionUserName(), Session[Constants.CurrentDomain].ToString(), txtQuestion.Text, txtAnswer.Text, Request.UserHostAddress, Session.SessionID, Session[Constants.SessionIDcustom].ToString(), policyElt, out message, out code, out human, false);

                if (State == QuestionAndAnswerState.Answering || State == QuestionAndAnswerState.ChangeQuestion)
                {
                    // A new-question state with no text cannot be shown. The message for the code
                    // is displayed instead and the whole content table is hidden, which ends the
                    // flow.
                    if (string.IsNullOrEmpty(message))
                    {
                        if (Constants.isDebugEnabled)
                        {
                            Tracer.LogExit("New Question is Null");
                        }

                        lblError.CssClass = "errMsg";
                        lblError.Text = GetGlobalResourceObject("lciMessages", code.ToString()).ToString();
                        tblContent.Visible = false;
                    }
                    else
                    {
                        txtQuestion.Text = message;
                        // The box is sized at 7 pixels per character, so a 40-character question
                        // gets 280 pixels.
                        txtQuestion.Width = Unit.Pixel(7 * message.Length);
                        // The answer box is cleared so the previous answer is not sent with the
                        // new question.
                        txtAnswer.Text = "";
                        lblError.Text = "";
                    }
                }
                else if (State == QuestionAndAnswerState.UnknownUser)
                {
                    // A correct answer fetches the next reset state, using the same URL rule as
                    // elsewhere, and passes it to SetState.
                    string url = InstallationMode.EvaluationMode == InstallModeSettings.GetClass(Request.PhysicalApplicationPath).installMode ? Request.Url.AbsoluteUri : GetUrl();
                    PasswordResetState status = Rclient.GetPasswordResetStatus(GetSessionUserName(), Session[Constants.SessionIDcustom].ToString(), Session[Constants.CurrentDomain].ToString(), Request.UserHostAddress, url, policyElt, out code, out message);
                    SetState(status, policyElt, message, code);
                }
                else
                {
                    trowLable.Visible = true;
                    lblError.CssClass = "errMsg";
                    // Wrong answers and all other states show the message built from human and
                    // code, and the question row stays visible.
                    lblError.Text = GetErrorMessages(human, code);
                }
            }
            else if (trowOptionPicker.Visible)
            {
                SelfServicePolicySettings policySettings = (SelfServicePolicySettings)Session[Constants.OldPolicySession];
                string policyResult = SelfServicePolicySettings.GetXElementFromClass(policySettings);
                List<PasswordResetMethods> resetOptionsSelected = new List<PasswordResetMethods>();

                // ListItem attributes are not kept in view state, so the items are reordered and
                // their display styles added again on each postback, the same way SetState does
                // it.
                int i = 0;

                // Example: with OrderedResetFeatures A=true, B=false, item A moves to index 0 and
                // is shown, and item B moves to index 1 and is hidden with display:none.
                foreach (KeyValuePair<PasswordResetMethods, bool> item in policySettings.OrderedResetFeatures)
                {
                    ListItem child = cblist.Items.FindByValue(item.Key.ToString());

                    // Removing each item and inserting it at index i places every feature at its
                    // position in policy order.
                    cblist.Items.Remove(child);
                    cblist.Items.Insert(i, child);

                    //// Adds a CSS style
                    child.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, item.Value ? "block" : "none");
                    i++;
                }

                // Ticked values are parsed back into PasswordResetMethods. Enum.Parse throws if an
                // item value is not a member name.
                foreach (ListItem item in cblist.Items)
                {
                    if (item.Selected)
                    {
                        resetOptionsSelected.Add((PasswordResetMethods)Enum.Parse(typeof(PasswordResetMethods), item.Value));
                    }
                }
                // The number ticked must equal NoOfResetMethods exactly. With 2 required, ticking
                // 1 shows MinimumSelection and ticking 3 shows MaximumAllowed, both formatted with
                // 2.
                if (policySettings.NoOfResetMethods > resetOptionsSelected.Count)
                {
                    trowLable.Visible = true;
                    lblError.CssClass = "errMsg";
                    lblError.Text = string.Format(GetLocalResourceObject("MinimumSelection").ToString(), policySettings.NoOfResetMethods);
                }
                else if (policySettings.NoOfResetMethods < resetOptionsSelected.Count)
                {
                    trowLable.Visible = true;
                    lblError.CssClass = "errMsg";
                    lblError.Text = string.Format(GetLocalResourceObject("MaximumAllowed").ToString(), policySettings.NoOfResetMethods);
                }
                else
                {
                    // Registration is keyed by the user's GUID in the current domain. A false
                    // result is reported with the AlreadyExist text.
                    string guid = Rclient.GetGuidFromSamAccountName(GetSessionUserName(), Session[Constants.CurrentDomain].ToString());
                    if (!Rclient.RegisterUserForReset(guid, resetOptionsSelected, Session[scopeDnSessionKey].ToString()))
                    {
                        trowLable.Visible = true;
                        lblError.CssClass = "errMsg";
                        lblError.Text = GetLocalResourceObject("AlreadyExist").ToString();
                    }
                    else
                    {
                        string url = InstallationMode.EvaluationMode == InstallModeSettings.GetClass(Request.PhysicalApplicationPath).installMode ? Request.Url.AbsoluteUri : GetUrl();
                        PasswordResetState status = Rclient.GetPasswordResetStatus(GetSessionUserName(), Session[Constants.SessionIDcustom].ToString(), Session[Constants.CurrentDomain].ToString(), Request.UserHostAddress, url, policyResult, out code, out message);
                        // A License state goes to SetState even when the code is not Ok, because
                        // SetState shows the licence message itself.
                        if (code == ServiceCodes.Success || PasswordResetState.License == status)
                        {
                            SetState(status, policyResult, message, code);
                        }
                        else
                        {
                            trowLable.Visible = true;
                            lblError.CssClass = "errMsg";
                            lblError.Text = GetErrorMessages(message, code);
                        }
                    }
                }
            }

            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit();
            }
        }
       
        /// <summary>
        /// Gets the user reset state based on the License status
        /// </summary>
        private void GetResetState()
        {
            // Scope DN and domain are read again from the client in Session, which btnNext_Click
            // has just set.
            IUserManagement Rclient = (IUserManagement)Session[Constants.RemotingClient];
            Session[scopeDnSessionKey] = Rclient.GetScopeDistinguishedName();
            Session[Constants.CurrentDomain] = Rclient.GetDomainName();
            ServiceCodes code;
            string sso = string.Empty;
            string policySettings = string.Empty;
            // The reset URL follows the same failover rule as in Page_Load.
            string url = InstallationMode.EvaluationMode == InstallModeSettings.GetClass(Request.PhysicalApplicationPath).installMode ? Request.Url.AbsoluteUri : GetUrl();
            // RequestResetPassword returns the first state and writes the policy XML, a service
            // code and the message text (kept in sso) through out parameters.
            PasswordResetState state = Rclient.RequestResetPassword(tbUserName.Text.Trim(), Session[Constants.CurrentDomain].ToString(), Session[Constants.SessionIDcustom].ToString(), Request.UserHostAddress, url, out policySettings, out code, out sso);
            SelfServicePolicySettings selfServiceSettings = SelfServicePolicySettings.GetClassFromXElement(policySettings);
            // When the policy XML does not parse into settings, the message and code are shown and
            // the flow stays at the user name row.
            if (selfServiceSettings == null)
            {
                trowLable.Visible = true;
                lblError.CssClass = "errMsg";
                lblError.Text = GetErrorMessages(sso, code);
                return;
            }

            // The policy object is kept in Session for OnInit and Reset_Click to configure the
            // captcha. The trimmed user name is kept for GetSessionUserName.
            Session[Constants.SelfServicePolicySettings] = selfServiceSettings;
            Session["Username"] = tbUserName.Text.Trim();
            // All three Show buttons follow the policy's showPassword setting.
            btnShow1.Visible = btnConfirmPassword.Visible = btnNewPassword.Visible = selfServiceSettings.showPassword;
            if (code == ServiceCodes.Success || state == PasswordResetState.License)
            {
                // SetState runs when the code is Ok or the state is License, the same rule as in
                // the option-picker step.
                SetState(state, policySettings, sso, code);
            }
            else
            {
                trowLable.Visible = true;
                lblError.CssClass = "errMsg";
                lblError.Text = GetErrorMessages(sso, code);
            }
        }

        /// <summary>
        /// Sets the User State
        /// </summary>
        /// <param name="state">UserPasswordSelfServiceInterface.PasswordResetState </param>
        /// <param name="policyElt">The Policy</param>
        /// <param name="message">The message to show in error block</param>
        /// <param name="code">The service code to set error message</param>
        private void SetState(PasswordResetState state, string policyElt, string message, ServiceCodes code)
        {
            // policySettings is the OldPolicySession copy, used by the option-picker and question
            // cases. policyElt is the XML passed to the service.
            SelfServicePolicySettings policySettings = (SelfServicePolicySettings)Session[Constants.OldPolicySession];
            switch (state)
            {
                // License: every row except the buttons is hidden, and then the buttons row too,
                // leaving only the message.
                case (PasswordResetState.License):
                    ResetContentTableRows();
                    trowBtns.Visible = false;
                    trowLable.Visible = true;
                    lblError.CssClass = "errorMessage";

                    // For LicenseIsFree the text comes from GetErrorMessages. FreeLicenseIsFull
                    // adds the BuyLink resource after the message. Any other code shows the
                    // message unchanged in the error style.
                    if (ServiceCodes.LicenseIsFree == code)
                    {
                        lblError.Text = ServiceCodes.LicenseIsFree == code ? this.GetErrorMessages(message, code) : message;
                    }
                    else if (ServiceCodes.FreeLicenseIsFull == code)
                    {
                        lblError.Text = message + this.GetGlobalResourceObject("lciExceptions", "BuyLink").ToString();
                    }
                    else
                    {
                        lblError.CssClass = "errMsg";
                        lblError.Text = message;
                    }

                    break;
                // MobileCodeVerifying opens the texted-code row and hides the user name and question
                // rows. The MobileCodeSend text is shown in the neutral style.
                case (PasswordResetState.MobileCodeVerifying):
                    trowMobileCodeVerification.Visible = true;
                    trowQuesAns.Visible = false;
                    trowUser.Visible = false;
                    trowLable.Visible = true;
                    lblError.CssClass = "noErrMsg";
                    lblError.Text = GetErrorMessages(message, ServiceCodes.MobileCodeSend); 
                    break;
                // OptionChoosing leads to the reset option picker, ordered and styled by policy as
                // in btnNext_Click.
                case (PasswordResetState.OptionChoosing):
                    ResetContentTableRows();
                    int i = 0;

                    foreach (KeyValuePair<PasswordResetMethods, bool> item in policySettings.OrderedResetFeatures)
                    {
                        ListItem child = cblist.Items.FindByValue(item.Key.ToString());

                        cblist.Items.Remove(child);
                        cblist.Items.Insert(i, child);

                        //// Adds a CSS style
                        child.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, item.Value ? "block" : "none");
                        i++;
                    }

                    trowUser.Visible = false;
                    trowLable.Visible = true;
                    lblError.CssClass = "noErrMsg";
                    // The label resource is formatted with NoOfResetMethods, so with 2 required
                    // the number 2 fills the placeholder.
                    lblError.Text = string.Format(GetLocalResourceObject("resetOptionsToPickUpLabel").ToString(), policySettings.NoOfResetMethods);
                    trowOptionPicker.Visible = true;
                    break;
                // QuestionAnswering asks the service for the first security question, and the reply
                // decides whether a question or a message is shown.
                case (PasswordResetState.QuestionAnswering):
                    IUserManagement Rclient = (IUserManagement)Session[Constants.RemotingClient];
                    message = "";
                    // General settings are read here for their EnableReenroll flag, which the
                    // PolicyChanged branch uses.
                    GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(Rclient.GetGeneralSettingsXML(Session[Constants.SessionIDcustom].ToString()));
                    // The session copy of the policy is also stored under the "PolicyElt" key.
                    Session["PolicyElt"] = policySettings;
                    string question;
                    object human;
                    bool policyChanged;

                    // The first argument is true. The outputs give the question text, a code, a
                    // message object and a policy-changed flag.
                    UserState ChangedQuestion = Rclient.GetFirstQuestion(true, GetSessionUserName(), Session[Constants.CurrentDomain].ToString(), Request.UserHostAddress, Session.SessionID, Session[Constants.SessionIDcustom].ToString(), policyElt, out question, out code, out human, out policyChanged);
                    // A new question opens the question row, sized at 7 pixels per character.
                    if (ChangedQuestion == UserState.Answering)
                    {
                        ResetContentTableRows();
                        trowQuesAns.Visible = true;
                        txtQuestion.Text = question;
                        txtQuestion.Width = Unit.Pixel(7 * question.Length);
                    }
                    else if (UserState.Success == ChangedQuestion && ServiceCodes.PolicyChanged == code)
                    {
                        // A Success state with a PolicyChanged code takes this branch, which
                        // splits on EnableReenroll. When the flag is on, only a message is shown.
                        // Since message was cleared above, that text is built from the
                        // PolicyChanged code.
                        isPolicyChanged = true;

                        //// Question and answer already set..
                        if (generalSettings.EnableReenroll)
                        {
                            if (Constants.isDebugEnabled)
                            {
                                Tracer.Log(LogFlags.QuestionAndAnswerFound);
                            }

                            lblError.CssClass = "noErrMsg";
                            trowLable.Visible = true;
                            lblError.Text = GetErrorMessages(message, code);
                            if (Constants.isDebugEnabled)
                            {
                                Tracer.LogExit(lblError.Text);
                            }
                        }
                        else
                        {
                            //// user already have Question and answer
                            UserState reenrollState = Rclient.GetFirstQuestionForReenroll(true, GetSessionUserName(), Session[Constants.CurrentDomain].ToString(), Request.UserHostAddress, Session.SessionID, Session[Constants.SessionIDcustom].ToString(), policyElt, out question, out code, out human, out policyChanged);
                            // When GetFirstQuestionForReenroll returns NonReenrollable, the
                            // message built from human and code is shown. Otherwise the returned
                            // question opens the question row.
                            if (UserState.NonReenrollable == reenrollState)
                            {
                                if (Constants.isDebugEnabled)
                                {
                                    Tracer.Log(LogFlags.RegistrationState);
                                }

                                lblError.CssClass = "noErrMsg";
                                lblError.Text = GetErrorMessages(human, code);
                                trowLable.Visible = true;
                                if (Constants.isDebugEnabled)
                                {
                                    Tracer.LogExit(lblError.Text);
                                }
                            }
                            else
                            {
                                //// Reenrolling is allowed..
                                if (Constants.isDebugEnabled)
                                {
                                    Tracer.Log(LogFlags.QuestionAndAnswerFound);
                                }

                                ResetContentTableRows();
                                trowQuesAns.Visible = true;
                                txtQuestion.Text = question;
                                txtQuestion.Width = Unit.Pixel(7 * question.Length);
                                if (Constants.isDebugEnabled)
                                {
                                    Tracer.Log(LogFlags.RegistrationExit);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other state or code shows only the message built from human and
                        // code, in the neutral style.
                        trowLable.Visible = true;
                        lblError.CssClass = "noErrMsg";
                        lblError.Text = GetErrorMessages(human, code);
                        if (Constants.isDebugEnabled)
                        {
                            Tracer.LogExit(lblError.Text);
                        }
                    }

                    break;
                // PasswordSetting is the last step: it shows the password fields, captcha and Reset
                // button, and hides Next.
                case (PasswordResetState.PasswordSetting):
                    ResetContentTableRows();
                    trowPassword.Visible = true;
                    btnNext.Visible = false;
                    trowCaptcha.Visible = true;
                    btReset.Visible = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Resets the contents of the table when FP process started
        /// </summary>
        private void ResetContentTableRows()
        {
            // Hides every row of the content table, then shows the buttons row again. Callers then
            // make visible the single row for their step.
            foreach (HtmlTableRow contentRow in tblContent.Rows)
            {
                contentRow.Visible = false;
            }

            trowBtns.Visible = true;
        }

        /// <summary>
        /// Loading languages for page to Drop down List
        /// </summary>
        /// <param name="generalSettings">UserPasswordSelfServiceCommon.GeneralSettings. </param>
        private void LoadLanguagesToDropDownList(GeneralSettings generalSettings)
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace();
            }

            // The list is cleared first so that repeated calls, such as after a scope change, do
            // not add the languages twice.
            ddlLanguageQuestions.Items.Clear();
            if (generalSettings.installationMode == InstallationMode.EvaluationMode)
            {
                // supportedLanguages is a ';'-separated list of codes, and only codes found in
                // AllLanguages are added. With "a;b;c" and no "c" key, two items appear.
                string[] selLangCodesarray = generalSettings.supportedLanguages.Split(';');
                foreach (string lang in selLangCodesarray)
                {
                    if (GeneralSettings.AllLanguages.ContainsKey(lang))
                    {
                        ListItem li = new ListItem();
                        li.Text = GeneralSettings.AllLanguages[lang];
                        li.Value = lang;
                        ddlLanguageQuestions.Items.Add(li);
                    }
                }
            }
            else
            {
                // Other installs fill the list in exactly the same way.
                string[] selLangCodesarray = generalSettings.supportedLanguages.Split(';');
                foreach (string lang in selLangCodesarray)
                {
                    if (GeneralSettings.AllLanguages.ContainsKey(lang))
                    {
                        ListItem li = new ListItem();
                        li.Text = GeneralSettings.AllLanguages[lang];
                        li.Value = lang;
                        ddlLanguageQuestions.Items.Add(li);
                    }
                }
            }

            // To select already selected language
            if (Session[Constants.SelectedLanguage] != null)
            {
                if (Constants.isDebugEnabled)
                {
                    Tracer.Log("Session value--" + Session[Constants.SelectedLanguage].ToString());
                }

                // Restores the language chosen earlier, if the list holds the stored code.
                if (ddlLanguageQuestions.Items.FindByValue(Session[Constants.SelectedLanguage].ToString()) != null)
                    ddlLanguageQuestions.SelectedValue = Session[Constants.SelectedLanguage].ToString();
            }

            // The picker is shown only when there are two or more languages to choose from.
            tdLanguage.Visible = (1 < ddlLanguageQuestions.Items.Count);
            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit();
            }
        }

        /// <summary>
        ///  On Reset Button click event.
        /// </summary>
        /// <param name="sender">Object of Reset button
        ///     The <paramref name="sender"/>.
        /// </param>
        /// <param name="e">Event argument
        ///     The <paramref name="e"/>.
        /// </param>
        protected void Reset_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace();
            }

            tdLanguage.Visible = false;
            IUserManagement Rclient = (IUserManagement)Session[Constants.RemotingClient];
            ServiceCodes code;
            // The captcha settings are applied again before Page.IsValid is read. This also sets
            // the captcha row's visibility from EnableCaptcha.
            SelfServicePolicySettings selfServiceSettings = (SelfServicePolicySettings)Session[Constants.SelfServicePolicySettings];
            SetCaptchaSettings(selfServiceSettings, pnlCaptcha.FindControl("RadCaptcha1") as RadCaptcha);
            bool Status = false;
            object message;
            // Page.IsValid is false if any validator on the page failed. That whole case is
            // reported with the CaptchaIncorrect text.
            if (Page.IsValid)
            {
                if (Constants.isDebugEnabled)
                {
                    Tracer.Log(LogFlags.ResetPasswordCall);
                }

                string sessId = Session[Constants.SessionIDcustom].ToString();
                string domain = Session[Constants.CurrentDomain].ToString();
                // The user's policy is resolved again, and ComparePolicies checks that it still
                // matches the session copy before resetting. A mismatch shows PolicyChanged and
                // hides the content table.
                string selfServicePolicy = Rclient.ResolvePolicyForUser(GetSessionUserName(), Session[scopeDnSessionKey].ToString(), domain, out code);
                SelfServicePolicySettings recentPolicySettings = SelfServicePolicySettings.GetClassFromXElement(selfServicePolicy);
                if (ComparePolicies(recentPolicySettings, selfServiceSettings))
                {
                    // string.Equals here is ordinal and case-sensitive, so "Abc" and "abc" count
                    // as different passwords.
                    if (txtNewPassword.Text.Equals(txtConfirmPassword.Text))
                    {
                        // The reset call takes the policy XML and returns a success flag, a
                        // service code and a message object.
                        Status = Rclient.ResetUserPassword(domain, GetSessionUserName(), txtNewPassword.Text, Request.UserHostAddress, Session.SessionID, ddlLanguageQuestions.SelectedValue, selfServicePolicy, out code, out message, false);
                        trowLable.Visible = true;
                        // ResetLinkExpired and PasswordVerficationFailedDueToOwnership each get
                        // their own text. Success shows the returned message in the neutral style.
                        if (code == ServiceCodes.ResetLinkExpired)
                        {
                            lblError.CssClass = "errMsg";
                            lblError.Text = GetLocalResourceObject("ResetLinkExpired").ToString();
                        }
                        else if (code == ServiceCodes.Success)
                        {
                            lblError.CssClass = "noErrMsg";
                            lblError.Text = message.ToString();
                        }
                        else if (code == ServiceCodes.PasswordVerficationFailedDueToOwnership)
                        {
                            lblError.CssClass = "errMsg";
                            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(Rclient.GetGeneralSettingsXML(sessId));
                            // The unlock link text is formatted with the unlock page and section
                            // names. It is shown only when UnlockAccountFeature is on; otherwise
                            // the code's resource text is used.
                            string unLockLabel = string.Format(this.GetGlobalResourceObject(@"lciMessages", @"UnlockFPUnlockLink").ToString(), @"UnlockUser.aspx", @"UnlockSection");
                            lblError.Text = generalSettings.UnlockAccountFeature ? unLockLabel : this.GetGlobalResourceObject("lciMessages", code.ToString()).ToString();
                        }

                        if (Constants.isDebugEnabled)
                        {
                            Tracer.Log(LogFlags.ResetPasswordExit, rcbScopes.Text, GetSessionUserName());
                        }

                        // On success the password, captcha and buttons rows are hidden, so the
                        // form cannot be submitted again.
                        if (Status)
                        {
                            lblError.CssClass = "noErrMsg";
                            trowCaptcha.Visible = false;
                            trowPassword.Visible = false;
                            trowBtns.Visible = false;
                        }

                        if (Constants.isDebugEnabled)
                        {
                            Tracer.Log(LogFlags.ChangedPasswordStatus, Status);
                        }

                        if (code != ServiceCodes.ResetLinkExpired && code != ServiceCodes.Success && code != ServiceCodes.PasswordVerficationFailedDueToOwnership)
                        {
                            lblError.Text = GetErrorMessages(message, code);
                        }
                    }
                    else
                    {
                        lblError.CssClass = "errMsg";
                        lblError.Text = GetLocalResourceObject("ConfirmPasswordIncorrect").ToString();
                        if (Constants.isDebugEnabled)
                        {
                            Tracer.Log(LogFlags.PasswordNotMacting);
                        }
                    }
                }
                else
                {
                    // code is set to PolicyChanged only to select its resource text, which is
                    // keyed by the enum member name.
                    code = ServiceCodes.PolicyChanged;
                    lblError.CssClass = "errMsg";
                    lblError.Text = this.GetGlobalResourceObject("lciMessages", code.ToString()).ToString();
                    tblContent.Visible = false;
                    if (Constants.isDebugEnabled)
                    {
                        Tracer.LogExit(lblError.Text + "PolicyChanged");
                    }
                }

                // Any failure, including the policy and confirm-password cases, keeps the message
                // row visible in the error style.
                if (!Status)
                {
                    trowLable.Visible = true;
                    lblError.CssClass = "errMsg";
                }
            }
            else
            {
                lblError.CssClass = "errMsg";
                lblError.Text = GetLocalResourceObject("CaptchaIncorrect").ToString();
            }

            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit();
            }
        }

        /// <summary>
        /// Method to set capctha settings in override..
        /// </summary>
        /// <param name="selfServiceSettings"> UserPasswordSelfServiceCommon.SelfServicePolicySettings </param>
        /// <param name="RadCaptcha1"> Telerik.Web.UI.RadCaptcha </param>
        private void SetCaptchaSettings(SelfServicePolicySettings selfServiceSettings, RadCaptcha RadCaptcha1)
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace();
            }

            // Besides configuring the control, this sets the captcha row's visibility from
            // EnableCaptcha.
            trowCaptcha.Visible = selfServiceSettings.EnableCaptcha;
            RadCaptcha1.CaptchaImage.EnableCaptchaAudio = selfServiceSettings.EnableAudioCaptcha;
            // The warp, line noise and background noise levels are stored as enum member names.
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
            // not a member.
            CaptchaFontWarpFactor fontWarp = (CaptchaFontWarpFactor)System.Enum.Parse(typeof(CaptchaFontWarpFactor), selfServiceSettings.WarphingLevel);
            RadCaptcha1.CaptchaImage.FontWarp = fontWarp;
            CaptchaLineNoiseLevel lineNoise = (CaptchaLineNoiseLevel)System.Enum.Parse(typeof(CaptchaLineNoiseLevel), selfServiceSettings.LinenoiseCaptcha);
            RadCaptcha1.CaptchaImage.LineNoise = lineNoise;
            CaptchaBackgroundNoiseLevel backNoise = (CaptchaBackgroundNoiseLevel)System.Enum.Parse(typeof(CaptchaBackgroundNoiseLevel), selfServiceSettings.BackNoiseCaptcha);
            RadCaptcha1.CaptchaImage.BackgroundNoise = backNoise;
            // TextLength sets how many characters the captcha image shows.
            RadCaptcha1.CaptchaImage.TextLength = selfServiceSettings.CharLengthCaptcha;
            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit("Number of Charaters" + RadCaptcha1.CaptchaImage.TextLength);
            }
        }

        /// <summary>
        /// Method to get old policy sathus from session
        /// </summary>
        /// <param name="recentSettings">UserPasswordSelfServiceCommon.SelfServicePolicySettings</param>
        /// <param name="oldSettings">UserPasswordSelfServiceCommon.SelfServicePolicySettings</param>
        /// <returns>true or false</returns>
        private bool ComparePolicies(SelfServicePolicySettings recentSettings, SelfServicePolicySettings oldSettings)
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace();
            }

            // The local flag becomes true when the two serialized policies match ignoring case, so
            // a true result means no difference was found.
            bool isPolicyChanged = false;
            string policy1 = SelfServicePolicySettings.GetXElementFromClass(recentSettings).ToString();
            string policy2 = SelfServicePolicySettings.GetXElementFromClass(oldSettings).ToString();
            if (string.Equals(policy1, policy2, StringComparison.InvariantCultureIgnoreCase))
            {
                isPolicyChanged = true;
            }

            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit(isPolicyChanged);
            }

            return isPolicyChanged;
        }

        /// <summary>
        /// Gets the user name for which the reset process was started in this session.
        /// </summary>
        /// <returns>The user name kept in the session, or an empty string.</returns>
        private string GetSessionUserName()
        {
            return Convert.ToString(Session["Username"]);
        }

        /// <summary>
        /// Index change event for language dropdownlist (select language for the user)
        /// </summary>
        /// <param name="sender">Object of DropDownList
        ///     The <paramref name="sender"/>.
        /// </param>
        /// <param name="e">Event argument
        ///     The <paramref name="e"/>.
        /// </param>
        protected void ddlLanguageQuestions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace(ddlLanguageQuestions.SelectedValue);
            }

            // The language is stored in Session, and Server.Transfer re-runs the page at the same
            // path so that LoadLanguagesToDropDownList selects it. Code after the transfer does
            // not run.
            Session[Constants.SelectedLanguage] = ddlLanguageQuestions.SelectedValue;
            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit(Context.Request.Path);
            }

            Context.Server.Transfer(Context.Request.Path);
        }

        /// <summary>
        /// Switching scope rebuilds the client from the selected item's serialized details and
        /// stores the client, scope DN and domain in Session. It then reloads the languages from
        /// that scope's general settings.
        /// </summary>
        protected void DropDownList3_SelectedIndexChanged(object sender, EventArgs e)
        {
            RemotingScopeDetails singleScopeInfo = RemotingScope.GetRemotingScopeDetailsFromXElement(rcbScopes.SelectedValue);
                Session[scopeDnSessionKey] = singleScopeInfo.scopeDn;
                IUserManagement Rclient = RemotingClient.GetUserManagementInterface(singleScopeInfo);
                Session[Constants.RemotingClient] = Rclient;

           
                    Session[Constants.CurrentDomain] = singleScopeInfo.domain;
                    Session[scopeDnSessionKey] = singleScopeInfo.scopeDn;
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(Rclient.GetGeneralSettingsXML(singleScopeInfo.scopeDn));
                LoadLanguagesToDropDownList(generalSettings);

            
                // As elsewhere, the scope row stays visible only when there are two or more
                // scopes.
                trowScope.Visible = rcbScopes.Items.Count > 1;
        }

        /// <summary>
        /// On Logout Button Click Event
        /// </summary>
        /// <param name="sender">Object of Button
        ///     The <paramref name="sender"/>.
        /// </param>
        /// <param name="e">Event argument
        ///     The <paramref name="e"/>.
        /// </param>
        protected void lnkLogout_Click(object sender, EventArgs e)
        {
            // Session.Clear drops the client, policy and user name, so a later visit starts from
            // the beginning. Response.Redirect then ends the request.
            Session.Clear();
            Response.Redirect(MobileBase.loginPageURLMobile);
        }

        #endregion
    }
}
