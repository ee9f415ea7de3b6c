/*
 * Runs a multi-step self-service password reset page. A visitor either picks a scope and enters a
 * user name, or arrives through an emailed link carrying a token, and is then led through the
 * steps the remote user-management service returns: choosing reset methods, entering a mobile code
 * or answering security questions, and finally setting a new password. OnInit lays the page out
 * from the end-user alignment settings and adds a captcha. Page_Load fixes the language, opens the
 * scope's IUserManagement and handles the emailed link; btnNext_Click advances whichever step row
 * is visible, and Reset_Click submits the password. The requests share state through session keys
 * (ObjMgmt, scopeCN, CurrentScopeDN, Domain, Language, policySelfServiceSettings, ReEnroll), so
 * each later step relies on an earlier request having filled them.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using UserPasswordSelfServiceInterface;
using UserPasswordSelfServiceCommon;
using ElreVan.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Web.Configuration;
using System.IO;
using ElreVan.Password.Provider.Implementation;
using System.Security.Principal;

namespace UserAccountManager
{
    public partial class ResetPassword : Web
    {
        /// <summary>
        /// Matched, ignoring case, against the value of the "agent" query parameter. A request such
        /// as ?agent=Agent switches the page into its agent form: the logout panel and home link
        /// are hidden, and show/hide buttons are used instead of show-password check boxes.
        /// </summary>
        private static readonly String agent = "agent";
        /// <summary>
        /// To load all the active scopes in dropdown.
        /// </summary>
        void LoadScopes()
        {
            // Fills the scope dropdown and puts the chosen scope's management interface, scope DN
            // and domain into the session, where Page_Load and later steps read them. Page_Load
            // calls this only on the first request, so postbacks keep the session values from that
            // request.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // The install mode is read from settings under the application's physical folder.
            // Evaluation mode works with one default scope; every other mode lists the configured
            // remoting scopes.
            InstallModeSettings installModeSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            IUserManagement objmgmt;

            // In the evaluation mode, we are not supporting multi-scope.
            if (installModeSettings.installMode == InstallationMode.EvaluationMode)
            {
                // In evaluation mode the parameterless call gives the single management interface,
                // and the scope and domain are asked from it, not taken from a list.
                objmgmt = RemotingClient.GetUserManagementInterface();

                // ObjMgmt, CurrentScopeDN and Domain are the session keys that Page_Load,
                // validateLicense and the step handlers cast and read later. A missing entry there
                // would fail on the cast or on ToString.
                Session["ObjMgmt"] = objmgmt;
                Session["CurrentScopeDN"] = objmgmt.GetScopeDistinguishedName();
                Session["Domain"] = objmgmt.GetDomainName();                               

                // The single scope is listed with its DN as text and its domain name as value.
                if (!ddlScopes.Items.Contains(new ListItem(Session["CurrentScopeDN"].ToString())))
                    ddlScopes.Items.Add(new ListItem(Session["CurrentScopeDN"].ToString(),Session["Domain"].ToString()));              
                            
            }
            else
            {
                // Each configured scope is added with its display name as text and the serialised
                // scope details as value. btnNext_Click and the first-load selection below turn
                // that value back into RemotingScopeDetails.
                foreach (RemotingScopeDetails remotingScopeDetail in RemotingScope.GetRemotingScope().remotingScopeDetails)
                {
                    if (!ddlScopes.Items.Contains(new ListItem(remotingScopeDetail.scopeDisplayName)))
                        ddlScopes.Items.Add(new ListItem(remotingScopeDetail.scopeDisplayName,RemotingScope.GetRemotingScopeStringFromClass(remotingScopeDetail)));

                    // Traces the DN of each listed scope when debugging is on.
                    if (Constants.isDebugEnabled) Tracer.Log(remotingScopeDetail.scopeDn);

                }
            }                         

            //if no active scopes are available, even the dropdown is not visible
            scopeRow.Visible = ddlScopes.Items.Count > 1 ? true : false;

            //for first time to select first scope as default
            if (Session["scopeChecking"] == null && installModeSettings.installMode != InstallationMode.EvaluationMode)
            {
                // On the first request the dropdown's selected value (its first item unless one
                // was chosen) is parsed back into scope details. That scope's DN, domain and a
                // management interface for it become the session defaults.
                RemotingScopeDetails curremotingScopeDetail = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlScopes.SelectedValue);

                Session["CurrentScopeDN"] = curremotingScopeDetail.scopeDn;
                Session["Domain"] = curremotingScopeDetail.domain;
                Session["ObjMgmt"] = RemotingClient.GetUserManagementInterface(curremotingScopeDetail);
                
            }

            // The home link is built only on the first load; on postbacks it keeps the value set
            // then.
            if (!this.Page.IsPostBack)
            {
                string strCurrentUrl = Request.Url.AbsoluteUri.ToLower();
                strCurrentUrl = strCurrentUrl.Substring(0, strCurrentUrl.IndexOf(Request.ApplicationPath.ToLower()) + 1);
                // The home page constant loses its leading slash so it joins that prefix without a
                // double slash.
                lnkDesktop.NavigateUrl = strCurrentUrl + Constants.strUserPasswordSelfServiceHomapage.TrimStart('/');
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        void CheckFeatureAvailability()
        {
            IUserManagement objMgmt = (IUserManagement)Session["ObjMgmt"];
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(objMgmt.GetGeneralSettingsXML(Session["CurrentScopeDN"].ToString()));
            if (!(generalSettings.PasswordResetFeature))
                Response.Redirect(Constants.DefaultPathUrl);
        }
        
        //  '' <summary>
        //  '' Event to override Init in superclass.
        //  '' </summary>
        //  '' <param name="e"></param>
        //  '' <remarks></remarks>
        protected override void OnInit(EventArgs e)
        {
            // The layout grid is built from the alignment settings and its empty cells are padded
            // before base.OnInit runs. This way the table exists before the page's later events
            // place or read controls.
            AllEndUserPagesAlignmentSettings allEndUserPagesAlignmentSettings = AllEndUserPagesAlignmentSettings.GetClass(Request.PhysicalApplicationPath);
            SetPageAlignSettings(allEndUserPagesAlignmentSettings);
            IncludeLineBreakForEmptyRows();

            // The captcha is made in code on every request, because a control added at run time
            // must be re-created each time to take part in postback and validation.
            base.OnInit(e);

            // The fixed ID RadCaptcha1 is what Reset_Click and the check-box handlers pass to
            // FindControl to apply the policy's captcha settings again.
            Telerik.Web.UI.RadCaptcha RadCaptcha1 = new Telerik.Web.UI.RadCaptcha();
            RadCaptcha1.ID = "RadCaptcha1";
            // The captcha belongs to the "validation" validation group and checks the text typed
            // into TextBox1. Its error text comes from the page's local resources.
            RadCaptcha1.ValidationGroup = "validation";
            RadCaptcha1.ValidatedTextBoxID = TextBox1.ID;
            RadCaptcha1.CaptchaImage.RenderImageOnly = true;
            RadCaptcha1.ForeColor = System.Drawing.Color.Red;
            RadCaptcha1.ErrorMessage = GetLocalResourceObject("RadCaptcha1ResourceError").ToString();
            // Key presses in the captcha are handed to the page's client-side onKeyDown handler.
            RadCaptcha1.Attributes.Add("onkeydown", "onKeyDown(event);");
            #region If Security policy exists

            // A policy is in the session only after an earlier request of this visit stored it,
            // such as the emailed-link check or GetResetState. On a first visit the captcha keeps
            // its defaults and rowCaptcha is left as marked up.
            SelfServicePolicySettings selfServiceSettings = (SelfServicePolicySettings)Session["policySelfServiceSettings"];

            if (selfServiceSettings != null)
                SetCaptchaSettings(selfServiceSettings, RadCaptcha1);
            #endregion

            // The captcha is added to pnlCaptcha last, after its settings are applied.
            pnlCaptcha.Controls.Add(RadCaptcha1);
        }

        /// <summary>
        /// To display the languages in dropdownlist.
        /// </summary>
        void LoadLanguagesToDropDownList(GeneralSettings generalSettings)
        {
            // Rebuilds the language dropdown from scratch on each call, so repeated calls do not
            // pile up duplicate items.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // Clearing first keeps the dropdown holding only the languages of the current
            // settings.
            ddlLanguageQuestions.Items.Clear();

            // In evaluation mode the languages come from the settings' semicolon-separated list.
            // Otherwise they come from LoadLanguages of the base page.
            if (generalSettings.installationMode == InstallationMode.EvaluationMode)
            {
                string supportedLanguages = generalSettings.supportedLanguages;

                // Only codes found in GeneralSettings.AllLanguages become items, with the
                // dictionary's display name as text and the code as value. For example, "en;zz"
                // lists only en when zz is not a key; an empty or unknown list leaves the dropdown
                // empty.
                foreach (string sLanguage in supportedLanguages.Split(';'))
                {
                    if (GeneralSettings.AllLanguages.ContainsKey(sLanguage))
                    {
                        Telerik.Web.UI.RadComboBoxItem item = new Telerik.Web.UI.RadComboBoxItem();
                        item.Text = GeneralSettings.AllLanguages[sLanguage];
                        item.Value = sLanguage;
                        ddlLanguageQuestions.Items.Add(item);
                    }
                }
            }
            else
            {
                // Each code from LoadLanguages is filtered through AllLanguages the same way as
                // the evaluation list.
                foreach (string sLanguage in LoadLanguages())
                {
                    if (GeneralSettings.AllLanguages.ContainsKey(sLanguage))
                    {
                        Telerik.Web.UI.RadComboBoxItem item = new Telerik.Web.UI.RadComboBoxItem();
                        item.Text = GeneralSettings.AllLanguages[sLanguage];
                        item.Value = sLanguage;
                        ddlLanguageQuestions.Items.Add(item);
                    }
                }
            }

            // The language bar is shown only when there is a real choice, that is two or more
            // languages.
            pnlLanguageBar.Visible = ddlLanguageQuestions.Items.Count > 1 ? true : false;
            
            // To set the selected language as the user changes from one language to another.
            if (Session["Language"] != null)
            {
                if (Constants.isDebugEnabled) Tracer.Log("Select language: " + Session["Language"].ToString());

                ddlLanguageQuestions.SelectedValue = Session["Language"].ToString();
            }


            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// This event is executed when the page loads to check for configuration.
        /// </summary>
        /// <remarks></remarks>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Sets the language, opens the scope, applies branding, handles an emailed reset link
            // on first load, and decides which show-password controls appear. Redirects in the
            // language step end this request before anything else runs.
            if (Constants.isDebugEnabled) Tracer.LogEntrace(Request.Url.ToString());

            #region Assiging Default Language to the session Language and Response to the Default Language
            // The full URL is checked for "?" to choose whether the Language parameter is joined
            // with & or ?.
            string urlPath = Request.Url.ToString();

            //To check the session and to set the default language as the session language.
            if (Session["Language"] == null && Request.QueryString["Language"] == null)
            {
                Session["Language"] = "en";
                if (urlPath.Contains("?"))
                {
                    if (Constants.isDebugEnabled) Tracer.Log("QueryString: Contains ?");
                    // For /app/ResetPassword.aspx?x=1 this gives
                    // /app/ResetPassword.aspx?x=1&Language=en. A value already selected in the
                    // language dropdown is used instead of en when it is not empty.
                    string xx = Request.Url.PathAndQuery + "&Language=" + (string.IsNullOrEmpty(ddlLanguageQuestions.SelectedValue) ? Session["Language"].ToString() : ddlLanguageQuestions.SelectedValue);
                    Session["Language"] = string.IsNullOrEmpty(ddlLanguageQuestions.SelectedValue) ? Session["Language"].ToString() : ddlLanguageQuestions.SelectedValue;
                    Response.Redirect(xx);

                }
                else
                {
                    if (Constants.isDebugEnabled) Tracer.Log("QueryString: Not Contains ?");
                    string yy = Request.Url.PathAndQuery + "?Language=" + (string.IsNullOrEmpty(ddlLanguageQuestions.SelectedValue) ? Session["Language"].ToString() : ddlLanguageQuestions.SelectedValue);
                    Session["Language"] = string.IsNullOrEmpty(ddlLanguageQuestions.SelectedValue) ? Session["Language"].ToString() : ddlLanguageQuestions.SelectedValue;
                    Response.Redirect(yy);
                }

            }
            #endregion

            #region For getting administrator selected scopes for password reset and unlock user account
            // The session's scope and management interface are set up only on the first load.
            // Postbacks reuse what was stored then, or what btnNext_Click stored for the scope
            // picked since.
            if (!this.Page.IsPostBack)
                LoadScopes();
            #endregion

            // The cast assumes LoadScopes or an earlier request has stored the interface. Its own
            // scope DN, not the session value, decides which general settings are loaded.
            IUserManagement objMgmt = (IUserManagement)Session["ObjMgmt"];
            string currentScopeDn = objMgmt.GetScopeDistinguishedName();
            Constants.CurrentScopeDN = currentScopeDn;
            
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(objMgmt.GetGeneralSettingsXML(currentScopeDn));
            // The install mode decides below whether configuration and branding come from files or
            // from evaluation defaults.
            InstallModeSettings installModeSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);

            // The logo stays hidden unless the branding settings give an image path.
            imgLogo.Visible = false;
            // Outside evaluation mode the web configuration must hold the application's connection
            // string. Reading it throws when the entry is missing, and the catch sends the visitor
            // to ApplicationConfiguration.aspx.
            if (InstallationMode.EvaluationMode != installModeSettings.installMode)
            {
                System.Configuration.Configuration objconfig = WebConfigurationManager.OpenWebConfiguration(Request.ApplicationPath);
                ConnectionStringsSection objconnectionstringSectionobject = new ConnectionStringsSection();
                string objstrConnectionString = string.Empty;
                try
                {
                    objconnectionstringSectionobject = objconfig.ConnectionStrings;
                    objstrConnectionString = objconnectionstringSectionobject.ConnectionStrings["ElreVanServerSetup.jaxx252.bmncr.net"].ConnectionString;
                }
                catch
                {
                    Response.Redirect("ApplicationConfiguration.aspx");
                }


                // The Landing page Splash Setting. 
                WebCommonSettings webCommonSettings = WebCommonSettings.GetClass(Directory.GetParent(Request.PhysicalApplicationPath).Parent.FullName);
                // The branding settings are loaded from the folder above the application folder.
                // When they exist, a non-empty image path shows the logo under the application
                // root, and the title label takes their title.
                if (webCommonSettings != null)
                {
                    if (!(string.IsNullOrEmpty(webCommonSettings.imagePath)))
                    {
                        imgLogo.ImageUrl = "~/" + webCommonSettings.imagePath;
                        imgLogo.Visible = true;
                    }
                    else
                        imgLogo.Visible = false;

                    lblTitle.Text = webCommonSettings.title;
                }
            }
            else
                lblTitle.Text = string.IsNullOrEmpty(lblTitle.Text) ? Constants.ElreVanPasswordResetSuite : lblTitle.Text;


            #region When the page is loaded 
            // First-load work: all step rows are hidden, then either the emailed link is checked
            // or the user-name row is shown, and the language list and show/hide buttons are set.
            if (!this.Page.IsPostBack)
            {
                // Clears any question left in the session from an earlier attempt in this visit.
                Session["Question"] = null;

                // Every content row is hidden here, so exactly the rows chosen below, or by
                // SetState, become visible.
                ResetContentTableRows();

                #region For getting configured policy from administrator through email URL
                //'To get the Query string values.
                if (!string.IsNullOrEmpty(Request.QueryString[Constants.QueryStringVerifier]))
                {
                    string tokenid = Request.QueryString["tokenid"];
                    string verifier = Request.QueryString["verifier"];
                    string sCurrentScope = !string.IsNullOrEmpty(Request.QueryString["CurrentScope"]) ? Request.QueryString["CurrentScope"].Replace(Constants.UrlSpaceJoiner, " ") : string.Empty;
                    string sConfigureData = !string.IsNullOrEmpty(Request.QueryString["configureData"]) ? Request.QueryString["configureData"].Replace(Constants.UrlSpaceJoiner, " ") : string.Empty;
                    // Outside evaluation mode the link names its scope, so the management
                    // interface is rebuilt for that scope and replaces the one LoadScopes stored.
                    if (InstallationMode.EvaluationMode != installModeSettings.installMode)
                    {
                        // When Current Scope DN is equal to one of the scopes stored in Common Settings, then only it will show results.
                        RemotingScopeDetails remotingScopeDetail = RemotingScopeDetails.GetRemotingScopeDetail(sCurrentScope);
                        objMgmt = RemotingClient.GetUserManagementInterface(remotingScopeDetail);
                        Session["ObjMgmt"] = objMgmt;

                    }

                    // The policy named by configureData is fetched in the session language. Its
                    // URL validity time and name then go into the link check, together with the
                    // caller's address.
                    string policyXelement = objMgmt.GetSelfServiceSettingsXML(sConfigureData, Session["Language"].ToString());
                    SelfServicePolicySettings objselfServiceSettings = SelfServicePolicySettings.GetClassFromXElement(policyXelement);
                    ServiceCodes outputServiceCode = objMgmt.VerifyResetLink(tokenid, verifier, objselfServiceSettings.EmailVerifySettings.UrlValidTime, Session["Language"].ToString(), Request.UserHostAddress, objselfServiceSettings.policyName);

                    string strOutput = string.Empty;


                    // Only a verified link continues: domain and scope are stored, the token id is
                    // turned into the account name, and that name is filled into the user-name box
                    // for the later steps.
                    if (outputServiceCode == ServiceCodes.Success)
                    {
                        Session["Domain"] = objMgmt.GetInstalledDomain();
                        Session["scopeCN"] = objMgmt.GetScopeDistinguishedName();
                        //To get the sam account name for the security question.                     
                        string sysAN = objMgmt.GetSamAccNamefromGuid(tokenid);
                        tbUserName.Text = sysAN;



                        // Evaluation mode passes the page's own absolute URL to the service; other
                        // modes pass the address from GetUrl.
                        string urlToCheck = (InstallationMode.EvaluationMode == installModeSettings.installMode) ? Request.Url.AbsoluteUri : GetUrl();

                        //'To check for the password reset status.
                        //'To load the password reset methods.
                        PasswordResetState outputPasswordReset = objMgmt.GetPasswordResetStatus(sysAN, Session["Language"].ToString(), Session.SessionID, Request.UserHostAddress, urlToCheck, policyXelement, out outputServiceCode, out strOutput);


                        // On success the policy is put into the session before SetState, because
                        // SetState reads it back from there (for example for the ordered reset
                        // options).
                        if (outputServiceCode == ServiceCodes.Success)
                        {
                            Session["policySelfServiceSettings"] = objselfServiceSettings;
                            SetState(outputPasswordReset, policyXelement, strOutput, outputServiceCode);
                        }
                        else
                        {

                            // A failed status check shows the service message in the notification
                            // style and hides the buttons, so the visitor cannot go on.
                            rowResult.Visible = true;
                            rowBtns.Visible = false;
                            pnlResult.CssClass = "NotificationBox";
                            lblError.Text = GetErrorMessages(strOutput, outputServiceCode);

                        }

                    }
                    else
                    {
                        // A link that fails verification gets a fixed message with a link back to
                        // this page without its query string, that is the part of the URL before
                        // "?".
                        rowResult.Visible = true;
                        rowBtns.Visible = false;
                        pnlResult.CssClass = "NotificationBox";
                        lblError.Text = GetErrorMessages(new string[] {"Sorry!, This is an invalid URL."+ string.Format("<a href='{0}'> Click Here</a> ",Request.Url.AbsoluteUri.Split('?')[0])  , "To go to Login Page." }, outputServiceCode);
                    }
                }
                else
                {
                    // A normal visit starts with the user-name step; btnNext_Click recognises that
                    // step by this row being visible.
                    rowUserName.Visible = true;
                }
                #endregion


                #region To Load the Languages in the Ddllanguage
                // The language list is filled only on first load; on postbacks the dropdown keeps
                // its items.
                LoadLanguagesToDropDownList(generalSettings);
                #endregion

                #region Set the button text visiblity to false if dropdown languages in less than 2
                // The Go button is offered only for a normal visit with more than one language.
                // The show/hide password buttons are offered only when the URL has no
                // configureData. With a single language the dropdown itself is hidden.
                btnGo.Visible = Request.QueryString[Constants.QueryStringVerifier] == null && (this.ddlLanguageQuestions.Items.Count > 1);
                btnConfirmPassword.Visible = Request.QueryString["configureData"] == null;
                btnNewPassword.Visible = Request.QueryString["configureData"] == null;
                if (ddlLanguageQuestions.Items.Count == 1)
                    ddlLanguageQuestions.Visible = false;
                #endregion
            }
            #endregion

            #region Based on the security policy policy exists, the labels will be changed in the UI.
            // The agent value is read on every request and also decides the show-password controls
            // further down.
            String strUserAgent = Request.QueryString["agent"];

            // For an agent request the logout panel is hidden, HyperLink1 goes nowhere and the
            // home link is hidden.
            if (String.Equals(agent, strUserAgent, StringComparison.InvariantCultureIgnoreCase))
            {
                pnlLogout.Visible = false;
                HyperLink1.NavigateUrl = "#";
                lnkDesktop.Visible = false;
            }
            #endregion

            #region LOADING PASSWORD COMPLEXITY SETTINGS
            // When a policy is in the session it overrides the button visibility set above. If
            // showPassword is on, a normal visitor gets the check boxes and an agent request gets
            // the buttons; if it is off, all of these are hidden.
            SelfServicePolicySettings passwordPolicySelfService = (SelfServicePolicySettings)Session["policySelfServiceSettings"];
            if (passwordPolicySelfService != null)
            {
                cbAnswer.Visible = passwordPolicySelfService.showPassword && string.IsNullOrEmpty(strUserAgent);
                cbNewPassword.Visible = passwordPolicySelfService.showPassword && string.IsNullOrEmpty(strUserAgent);
                cbConfirmPassword.Visible = passwordPolicySelfService.showPassword && string.IsNullOrEmpty(strUserAgent);
                btnGo.Visible = passwordPolicySelfService.showPassword && !(string.IsNullOrEmpty(strUserAgent));
                btnConfirmPassword.Visible = passwordPolicySelfService.showPassword && !(string.IsNullOrEmpty(strUserAgent));
                btnNewPassword.Visible = passwordPolicySelfService.showPassword && !(string.IsNullOrEmpty(strUserAgent));
                btnShow.Visible = passwordPolicySelfService.showPassword && !(string.IsNullOrEmpty(strUserAgent));
            }
            #endregion


            if (Constants.isDebugEnabled) Tracer.LogExit(Request.Url.ToString());
        }


        /// <summary>
        /// To set all rows hidden
        /// </summary>
        private void ResetContentTableRows()
        {
            // Hides every row of the content table, then shows the button row again, so the caller
            // only needs to show the row of the step it moves to.
            foreach (HtmlTableRow ctrl in tabResetContent.Rows)
                ctrl.Visible = false;

            rowBtns.Visible = true;
        }

        private void GetResetState()
        {
            // Asks the service where the entered user stands in the reset process and shows the
            // matching step. The session's scope and domain are refreshed from the current
            // interface first.
            IUserManagement objMgmt = (IUserManagement)Session["ObjMgmt"];
            Session["scopeCN"] = objMgmt.GetScopeDistinguishedName();
            Session["Domain"] = objMgmt.GetDomainName();

            ServiceCodes serviceCode = new ServiceCodes();
            string message = string.Empty;
            string policyXelement = string.Empty;

            // The reset URL follows the same rule as elsewhere: the page's own URL in evaluation
            // mode, GetUrl otherwise.
            string resetUrl = (InstallationMode.EvaluationMode == InstallModeSettings.GetClass(Request.PhysicalApplicationPath).installMode) ? Request.Url.AbsoluteUri : GetUrl();
            // Besides the state, the service returns the policy XML that applies to the user, a
            // service code and a message.
            PasswordResetState outputPasswordReset = objMgmt.RequestResetPassword(tbUserName.Text, Session["Language"].ToString(), Session.SessionID, Request.UserHostAddress, resetUrl, out policyXelement, out serviceCode, out message);

            // The parsed policy is stored before SetState runs, because SetState and the later
            // steps read it from the session.
            SelfServicePolicySettings passwordPolicySelfService = SelfServicePolicySettings.GetClassFromXElement(policyXelement);
            Session["policySelfServiceSettings"] = passwordPolicySelfService;
            // SecurityResponsesNotRegistered still goes to SetState even without a Success code,
            // so that state can choose its own step, for example the option picker.
            if (serviceCode == ServiceCodes.Success || outputPasswordReset == PasswordResetState.SecurityResponsesNotRegistered)
            {
                SetState(outputPasswordReset, policyXelement, message, serviceCode);

                // Without a parsed policy the show-password controls are left as they are.
                if (null == passwordPolicySelfService)
                {
                    return;
                }
                else
                {
                    // Here the configureData query parameter, not the agent parameter, decides
                    // between check boxes (no configureData) and show/hide buttons.
                    string sConfigureData = Request.QueryString["configureData"];
                    cbAnswer.Visible = passwordPolicySelfService.showPassword && string.IsNullOrEmpty(sConfigureData);
                    cbNewPassword.Visible = passwordPolicySelfService.showPassword && string.IsNullOrEmpty(sConfigureData);
                    cbConfirmPassword.Visible = passwordPolicySelfService.showPassword && string.IsNullOrEmpty(sConfigureData);
                    btnGo.Visible = passwordPolicySelfService.showPassword && !(string.IsNullOrEmpty(sConfigureData));
                    btnConfirmPassword.Visible = passwordPolicySelfService.showPassword && !(string.IsNullOrEmpty(sConfigureData));
                    btnNewPassword.Visible = passwordPolicySelfService.showPassword && !(string.IsNullOrEmpty(sConfigureData));
                    btnShow.Visible = passwordPolicySelfService.showPassword && !(string.IsNullOrEmpty(sConfigureData));

                }
            }
            else
            {
                // Any other result shows the service message in the notification style and leaves
                // the current step in place.
                rowResult.Visible = true;
                pnlResult.CssClass = "NotificationBox";
                lblError.Text = GetErrorMessages(message, serviceCode);
            }
        }

        /// <summary>
        /// Turns a PasswordResetState into the visible step. Most states first hide every row with
        /// ResetContentTableRows; None changes nothing. It reads the policy stored in the session,
        /// so callers must store it first.
        /// </summary>
        private void SetState(PasswordResetState state, string policyElt, string message, ServiceCodes code)
        {
            SelfServicePolicySettings selfServicePolicySettings = (SelfServicePolicySettings)Session["policySelfServiceSettings"];
            switch (state)
            {
                case PasswordResetState.None:
                    break;
                // Failed ends the flow: the result row is shown and the buttons are hidden.
                case PasswordResetState.Failed:
                    ResetContentTableRows();
                    rowResult.Visible = true;
                    rowBtns.Visible = false;
                    pnlResult.CssClass = "NotificationBox";
                    // NotifyWithMessage goes through GetErrorMessages. LockedTillTimeOut appends
                    // the localised lockout text to the service message. Any other code shows the
                    // raw message in the NotifyResult style.
                    if (code == ServiceCodes.NotifyWithMessage)
                        lblError.Text = code == ServiceCodes.NotifyWithMessage ? GetErrorMessages(message, code) : message;
                    else if (code == ServiceCodes.LockedTillTimeOut)
                        lblError.Text = message + this.GetGlobalResourceObject("ServiceCodesResource", "ResetedPasswordLockout").ToString();
                    else
                    {
                        pnlResult.CssClass = "NotifyResult";
                        lblError.Text = message;
                    }
                    break;

                // The mobile-code row is shown with a "verification sent" notice; btnNext_Click
                // then checks the code because this row is visible.
                case PasswordResetState.MobileCodeVerifying:
                    ResetContentTableRows();
                    rowMobileCodeVerification.Visible = true;
                    rowResult.Visible = true;
                    pnlResult.CssClass = "NotifyResult";
                    lblError.Text = GetErrorMessages(message, ServiceCodes.MobileVerificationSend);
                    break;
                // The option picker lists the reset methods in the policy's order.
                case PasswordResetState.OptionChoosing:
                    ResetContentTableRows();

                    int index = 0;
                    // Each method's row is found by the name "row" plus the method name, shown
                    // only if the policy enables that method, and moved to the next position.
                    // Policy entries (A, true), (B, false) put rowA first and visible and rowB
                    // second and hidden.
                    foreach (KeyValuePair<PasswordResetMethods, Boolean> resetMethod in selfServicePolicySettings.OrderedResetFeatures)
                    {
                        HtmlTableRow optionRow = tabOptionPicker.FindControl("row" + resetMethod.Key.ToString()) as HtmlTableRow;
                        optionRow.Visible = resetMethod.Value;
                        tabOptionPicker.Rows.Remove(optionRow);
                        tabOptionPicker.Rows.Insert(index, optionRow);
                        index++;
                    }
                    rowNote.Visible = true;
                    // The note states how many methods must be ticked, formatted from the policy's
                    // NoOfResetMethods.
                    lblOptionNote.Text = string.Format(this.GetLocalResourceObject("strOptionTo").ToString(), selfServicePolicySettings.NoOfResetMethods);
                    rowOptionPicker.Visible = true;
                    break;
                // Asks the service for the user's first security question, using the scope and
                // policy kept in the session.
                case PasswordResetState.QuestionAnswering:

                    IUserManagement objMgmt = (IUserManagement)Session["ObjMgmt"];
                    GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(objMgmt.GetGeneralSettingsXML(Session["scopeCN"].ToString()));

                    Session["policySelfServiceSettings"] = selfServicePolicySettings;
                    string strQuestion = null;
                    object outputMessage = null;
                    bool questionFlag = false;
                    UserState securityResponse = objMgmt.GetFirstQuestion(true, tbUserName.Text, Session["Language"].ToString(), Request.UserHostAddress, Session.SessionID, Session["scopeCN"].ToString(),
                        policyElt, out strQuestion, out code, out outputMessage, out questionFlag);

                    // When the user can answer, the question row is shown. The question box is 7
                    // units wide per character, so a 40-character question gets a width of 280.
                    if (UserState.Answering == securityResponse)
                    {
                        ResetContentTableRows();
                        rowQuesAns.Visible = true;
                        txtQuestion.Text = strQuestion;
                        txtQuestion.Width = new Unit(7 * strQuestion.Length);

                    }
                    else
                    {
                        //'To verify whether user was locked or not to set the password.

                        if (UserState.Locked == securityResponse && ServiceCodes.NotEnrolledUser == code)
                        {
                            //To verify whether the reenrollment is enabled or not.
                            if (generalSettings.EnableReenroll)
                            {
                                if (Constants.isDebugEnabled) Tracer.Log("If user got locked then he is not enrolled again.");
                                pnlResult.CssClass = "NotifyResult";
                                rowResult.Visible = true;
                                lblError.Text = GetErrorMessages(outputMessage, code);
                                if (Constants.isDebugEnabled) Tracer.LogExit(lblError.Text);
                            }
                            else
                            {
                                // The ReEnroll flag makes btnNext_Click check later answers with
                                // GetQuestionAndAnswerForPolicyChanged instead of
                                // GetQuestionAndAnswer.
                                Session["ReEnroll"] = true;
                                UserState reenrollUser = objMgmt.GetFirstQuestionForReenroll(true, tbUserName.Text, Session["Language"].ToString(), Request.UserHostAddress, Session.SessionID, Session["scopeCN"].ToString(),
                                    policyElt, out strQuestion, out code, out outputMessage, out questionFlag);

                                // An Unknown result ends here with the service message. Any other
                                // result shows the re-enrolment question in the same question row.
                                if (UserState.Unknown == reenrollUser)
                                {
                                    if (Constants.isDebugEnabled) Tracer.Log("reenroll.state == StateOfUser.Unknown");
                                    pnlResult.CssClass = "NotificationBox";
                                    lblError.Text = GetErrorMessages(outputMessage, code);
                                    rowResult.Visible = true;

                                    if (Constants.isDebugEnabled) Tracer.LogExit(lblError.Text);

                                }
                                else
                                {
                                    if (Constants.isDebugEnabled) Tracer.Log("reenroll.state != StateOfUser.Unknown");
                                
                                    ResetContentTableRows();
                                    rowQuesAns.Visible = true;
                                    txtQuestion.Text = strQuestion;
                                    txtQuestion.Width = new Unit(7 * strQuestion.Length);

                                    if (Constants.isDebugEnabled) Tracer.Log("Reset to enroll the details.");
                                }

                            }

                        }
                        else
                        {
                            // Any other question result shows the service's message and keeps the
                            // current rows.
                            rowResult.Visible = true;
                            pnlResult.CssClass = "NotificationBox";
                            lblError.Text = GetErrorMessages(outputMessage, code);

                            if (Constants.isDebugEnabled) Tracer.LogExit(lblError.Text);
                        }
                    }
                    break;

                // The password step shows the scope's instructions and the password row, and swaps
                // the Next button for the Reset button that Reset_Click handles.
                case PasswordResetState.PasswordSetting:
                    ResetContentTableRows();
                    SetInstruction();
                    rowPassword.Visible = true;
                    btnNext.Visible = false;
                    btReset.Visible = true;
                    break;


            }

        }

        /// <summary>
        /// Returns true only when password reset is licensed for the current scope; otherwise it
        /// puts the "not activated" message on the page. If the scope's password reset feature is
        /// off, it redirects home, which ends the request.
        /// </summary>
        private Boolean validateLicense()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            Boolean returnValue = false;
            IUserManagement objMgmt = (IUserManagement)Session["ObjMgmt"];
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(objMgmt.GetGeneralSettingsXML(Session["CurrentScopeDN"].ToString()));
            if (!(generalSettings.PasswordResetFeature))
                Response.Redirect(Constants.DefaultPathUrl);
            // The installed-features code is used only when the service returns no licence
            // dictionary.
            int licenseFeatureCode = generalSettings.InstalledFeaturesCode;
            ServiceCodes servicecode = new ServiceCodes();
            Dictionary<LicenseFeatureTypes, LicenseStatus> licensedFeatures = objMgmt.CheckLicense(out servicecode);
            // With no licence dictionary, the installed features must include SelfService and
            // Basic.CheckLicense must return an empty string. Any text from that check counts as
            // not activated.
            if (licensedFeatures == null)
            {
                List<FunctionalMode> licensedFeatureTypes = GeneralSettings.GetLicenseFeatureType(licenseFeatureCode);
                if (!licensedFeatureTypes.Contains(FunctionalMode.SelfService))
                {
                    rowResult.Visible = true;
                    pnlResult.CssClass = "NotificationBox";
                    lblError.Text = this.GetGlobalResourceObject("GroupPolicyResource", "NotActivated").ToString();                                       

                }
                else
                {
                     Basic basic= new Basic();
                    string licenseinfo =basic.CheckLicense(objMgmt);
                    if (!string.IsNullOrEmpty(licenseinfo))
                    {
                        rowResult.Visible = true;
                        pnlResult.CssClass = "NotificationBox";
                        lblError.Text = this.GetGlobalResourceObject("GroupPolicyResource", "NotActivated").ToString();                        
                    }
                    else
                        returnValue = true;
                }
            }
            else
            {
                // With a dictionary, only an ADSSelfServicePassReset entry whose status is
                // Activated passes. A missing entry and any other status both show the message.
                if (licensedFeatures.ContainsKey(LicenseFeatureTypes.ADSSelfServicePassReset))
                {
                    if (licensedFeatures[LicenseFeatureTypes.ADSSelfServicePassReset] == LicenseStatus.Activated)
                        returnValue = true;
                    else
                    {
                        rowResult.Visible = true;
                        pnlResult.CssClass = "NotificationBox";

                        lblError.Text = this.GetGlobalResourceObject("GroupPolicyResource", "NotActivated").ToString();
                    }
                }
                else
                {

                    rowResult.Visible = true;
                    pnlResult.CssClass = "NotificationBox";
                    lblError.Text = this.GetGlobalResourceObject("GroupPolicyResource", "NotActivated").ToString();

                }
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(returnValue);
            return returnValue;
        }

        //'''' <summary>
        //'''' This event is raised when user is entering username, mobile code, answer to the question and typing new password.
        //'''' </summary>
        //'''' <param name="sender"></param>
        //'''' <param name="e"></param>
        //'''' <remarks></remarks>

        protected void btnNext_Click(object sender, System.EventArgs e)
        {
            // One Next button drives every step. The visible row tells which step the form is in,
            // each branch handles one step and returns, and they are checked in the order user
            // name, mobile code, question, option picker.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string message = string.Empty;
            // Later branches use the interface the session already holds; the user-name branch
            // replaces it first.
            IUserManagement objMgmt = (IUserManagement)Session["ObjMgmt"];
      
            // To set the session in load.
            if (rowUserName.Visible)
            {
                #region Initializing Remoting objects
                // The scope chosen in the dropdown at the moment of clicking decides the
                // interface, scope DN and domain. These replace what LoadScopes stored on first
                // load.
                InstallModeSettings installModeSettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
                
                if (installModeSettings.installMode == InstallationMode.EvaluationMode)
                {
                    objMgmt = RemotingClient.GetUserManagementInterface();
                    Session["scopeCN"] = objMgmt.GetScopeDistinguishedName();
                    Session["Domain"] = objMgmt.GetInstalledDomain();
                }
                else
                {

                    RemotingScopeDetails remotingScopeDetail = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlScopes.SelectedValue);
                    Session["scopeCN"] = remotingScopeDetail.scopeDn;
                    Session["Domain"] = remotingScopeDetail.domain;
                    objMgmt = RemotingClient.GetUserManagementInterface(remotingScopeDetail);

                }
                // Stored before the licence check, because validateLicense and every later step
                // read the interface from the session.
                Session["ObjMgmt"] = objMgmt;
                #endregion

                // A failed licence check has already written its message; only the scope row is
                // restored.
                if (validateLicense())
                {
                    // An empty user name stops here with a localised message, and nothing is sent
                    // to the service.
                    if (string.IsNullOrEmpty(tbUserName.Text))
                    {
                        rowResult.Visible = true;
                        pnlResult.CssClass = "NotificationBox";
                        lblError.Text = this.GetGlobalResourceObject("lblErrorsResource", "UsernameMustProvide").ToString();
                        scopeRow.Visible = ddlScopes.Items.Count > 1 ? true : false;
                        return;
                    }

                    // IsLicensedUser gives the reason for a refusal as a service code. Its name is
                    // the key of the message in AuthenticationResouces.
                    ServiceCodes licensedServiceCode = new ServiceCodes();
                    if (objMgmt.IsLicensedUser(tbUserName.Text, Session["Language"].ToString(), Session["scopeCN"].ToString(), LicenseFeatureTypes.ADSSelfServicePassReset, out licensedServiceCode))
                    {
                        GetResetState();
                    }
                    else
                    {
                        // An unlicensed user gets every row hidden, including the buttons, so the
                        // flow stops with the message.
                        ResetContentTableRows();
                        rowBtns.Visible = false;
                        rowResult.Visible = true;
                        pnlResult.CssClass = "NotificationBox";
                        lblError.Text = this.GetGlobalResourceObject("AuthenticationResouces", licensedServiceCode.ToString()).ToString(); ;

                    }
                    // Keeps the scope picker visible after this step whenever there is more than
                    // one scope to choose from.
                    scopeRow.Visible = ddlScopes.Items.Count > 1 ? true : false;
                }
                else
                {
                    scopeRow.Visible = ddlScopes.Items.Count > 1 ? true : false;
                }
                return;
            }



            // Mobile-code step: the entered code is checked against the session policy's name, and
            // on success the next state is fetched and shown through SetState.
            if (rowMobileCodeVerification.Visible)
            {
                string policyElt = string.Empty;
                ServiceCodes outPut;


                SelfServicePolicySettings selfServiceSettings = (SelfServicePolicySettings)Session["policySelfServiceSettings"];

                outPut = new ServiceCodes();
                // The session policy is turned back into XML, because the service calls take the
                // policy in that form.
                policyElt = SelfServicePolicySettings.GetXElementFromClass(selfServiceSettings);


                if (objMgmt.VerifyUserMobileCode(tbUserName.Text, tbMobileCode.Text, Session["Language"].ToString(), Request.UserHostAddress, selfServiceSettings.policyName))
                {

                    string urlToCheck = (InstallationMode.EvaluationMode == InstallModeSettings.GetClass(Request.PhysicalApplicationPath).installMode) ? Request.Url.AbsoluteUri : GetUrl();
                    PasswordResetState outputPasswordReset = objMgmt.
                        GetPasswordResetStatus(tbUserName.Text, Session["Language"].ToString(), Session.SessionID, Request.UserHostAddress, urlToCheck, policyElt, out outPut, out message);

                    SetState(outputPasswordReset, policyElt, message, outPut);

                }
                else
                {
                    rowResult.Visible = true;
                    pnlResult.CssClass = "NotificationBox";
                    lblError.Text = GetErrorMessages(message, outPut);

                }
                return;
            }
            // Question step: the answer to the shown question is checked, and the service answers
            // with the next question or a final state.
            if (rowQuesAns.Visible)
            {


                string securityQuestion = null;
                object errorMessage = null;

 
                SelfServicePolicySettings selfServiceSettings = (SelfServicePolicySettings)Session["policySelfServiceSettings"];                

                ServiceCodes outPut;
                outPut = new ServiceCodes();
                string policyElt = SelfServicePolicySettings.GetXElementFromClass(selfServiceSettings);



                //'To set the user password in self service unlock user accounts.
                QuestionAndAnswerState outputQuestionAns;
                // Without the ReEnroll flag set in SetState the normal question check is used;
                // with it, the re-enrolment variant is used.
                if (Session["ReEnroll"] == null)
                    outputQuestionAns = objMgmt.GetQuestionAndAnswer(tbUserName.Text, Session["Language"].ToString(), txtQuestion.Text, txtAnswer.Text, Request.UserHostAddress, Session.SessionID, Session["scopeCN"].ToString(), policyElt, out securityQuestion, out outPut, out errorMessage, false);
                else
                    outputQuestionAns = objMgmt.GetQuestionAndAnswerForPolicyChanged(tbUserName.Text, Session["Language"].ToString(), txtQuestion.Text, txtAnswer.Text, Request.UserHostAddress, Session.SessionID, Session["scopeCN"].ToString(), policyElt, out securityQuestion, out outPut, out errorMessage, false);

                // Answering or AnsweringNonMatching means another question follows. It replaces
                // the shown one, the answer box is cleared, and the question box is resized at 7
                // units per character.
                if (outputQuestionAns == QuestionAndAnswerState.Answering || outputQuestionAns == QuestionAndAnswerState.AnsweringNonMatching)
                {
                    // An empty next question sends the visitor to the home page, which ends the
                    // request.
                    if (string.IsNullOrEmpty(securityQuestion))
                    {
                        if (Constants.isDebugEnabled) Tracer.LogExit("Response.Redirect(\"Default.aspx\");");
                        Response.Redirect(Constants.DefaultPathUrl);
                    }


                    rowResult.Visible = false;
                    txtQuestion.Text = securityQuestion;
                    txtQuestion.Width = new Unit(7 * securityQuestion.Length);
                    txtAnswer.Text = "";
                    lblError.Text = "";
                }
                else if (outputQuestionAns == QuestionAndAnswerState.UnknownUser)
                {
                    // UnknownUser leads to a fresh status request, whose state SetState turns into
                    // the next step, such as the password row.
                    string urlToCheck = (InstallationMode.EvaluationMode == InstallModeSettings.GetClass(Request.PhysicalApplicationPath).installMode) ? Request.Url.AbsoluteUri : GetUrl();
                    PasswordResetState outputPasswordReset = objMgmt
                        .GetPasswordResetStatus(tbUserName.Text, Session["Language"].ToString(), Session.SessionID, Request.UserHostAddress, urlToCheck, policyElt, out outPut, out message);

                    if (outPut == ServiceCodes.Success || outputPasswordReset == PasswordResetState.SecurityResponsesNotRegistered)
                        SetState(outputPasswordReset, policyElt, message, outPut);
                    else
                    {
                        rowResult.Visible = true;
                        pnlResult.CssClass = "NotificationBox";
                        lblError.Text = GetErrorMessages(message, outPut);
                    }

                }
                else
                {
                    rowResult.Visible = true;
                    pnlResult.CssClass = "NotificationBox";
                    lblError.Text = GetErrorMessages(errorMessage, outPut);
                }
                return;

            }


            // Option-picker step: the ticked reset methods are registered for the user, then the
            // next state is shown.
            if (rowOptionPicker.Visible)
            {
                SelfServicePolicySettings selfServiceSettings = (SelfServicePolicySettings)Session["policySelfServiceSettings"];
                string policyElt = SelfServicePolicySettings.GetXElementFromClass(selfServiceSettings);

                List<PasswordResetMethods> optedMethods = new List<PasswordResetMethods>();

                int index = 0;
                // The rows are put back into the policy's order and visibility, as SetState did
                // when it showed them.
                foreach (KeyValuePair<PasswordResetMethods, Boolean> resetMethod in selfServiceSettings.OrderedResetFeatures)
                {
                    HtmlTableRow optionRow = tabOptionPicker.FindControl("row" + resetMethod.Key.ToString()) as HtmlTableRow;
                    optionRow.Visible = resetMethod.Value;
                    tabOptionPicker.Rows.Remove(optionRow);
                    tabOptionPicker.Rows.Insert(index, optionRow);
                    index++;
                }
                ///'check the no of options opted and no of options in policy.
                foreach (HtmlTableRow currentRow in tabOptionPicker.Rows)                
                    foreach (System.Web.UI.Control cltr in currentRow.Cells[0].Controls)
                        if (cltr is System.Web.UI.WebControls.CheckBox && (cltr as System.Web.UI.WebControls.CheckBox).Checked)
                            optedMethods.Add((PasswordResetMethods)System.Enum.Parse(typeof(PasswordResetMethods), cltr.ID.Substring(2, cltr.ID.Length - 2)));                                    

                // Exactly NoOfResetMethods must be ticked. With a policy of 2, ticking 1 gives
                // MoreOptionRequired and ticking 3 gives LessOptionRequired, each formatted with
                // the required count.
                if (selfServiceSettings.NoOfResetMethods > optedMethods.Count)
                {
                    rowResult.Visible = true;
                    pnlResult.CssClass = "NotificationBox";
                    lblError.Text = string.Format(this.GetGlobalResourceObject("lblErrorsResource", "MoreOptionRequired").ToString(), selfServiceSettings.NoOfResetMethods);
                }
                else if (selfServiceSettings.NoOfResetMethods < optedMethods.Count)
                {
                    rowResult.Visible = true;
                    pnlResult.CssClass = "NotificationBox";
                    lblError.Text = string.Format(this.GetGlobalResourceObject("lblErrorsResource", "LessOptionRequired").ToString(), selfServiceSettings.NoOfResetMethods);
                }
                else
                {
                    // Registration works on the user's GUID, looked up from the account name in
                    // the session scope.
                    string sysAN = objMgmt.GetGuidFromSamAccountName(tbUserName.Text, Session["scopeCN"].ToString());
                    if (!objMgmt.RegisterUserForReset(sysAN, optedMethods, Session["Language"].ToString()))
                    {
                        rowResult.Visible = true;
                        pnlResult.CssClass = "NotificationBox";
                        lblError.Text = "Internal Error, Please Try Again!";
                    }
                    else
                    {

                        string urlToCheck = (InstallationMode.EvaluationMode == InstallModeSettings.GetClass(Request.PhysicalApplicationPath).installMode) ? Request.Url.AbsoluteUri : GetUrl();
                        ServiceCodes outputServiceCode = new ServiceCodes();
                        string strOutput = string.Empty;
                        PasswordResetState outputPasswordReset = objMgmt.GetPasswordResetStatus(tbUserName.Text, Session["Language"].ToString(), Session.SessionID, Request.UserHostAddress, urlToCheck, policyElt, out outputServiceCode, out strOutput);

                        // As in GetResetState, SecurityResponsesNotRegistered is still passed to
                        // SetState without a Success code.
                        if (outputServiceCode == ServiceCodes.Success || outputPasswordReset == PasswordResetState.SecurityResponsesNotRegistered)
                            SetState(outputPasswordReset, policyElt, strOutput, outputServiceCode);
                        else
                        {
                            // Any other failure ends the flow, hiding every row and the buttons.
                            ResetContentTableRows();
                            rowBtns.Visible = false;
                            pnlResult.CssClass = "NotificationBox";
                            rowResult.Visible = true;
                            lblError.Text = GetErrorMessages(strOutput, outputServiceCode);
                        }

                    }
                }
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// This event raised when there is a clicking on Reset for setting the new password.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Reset_Click(object sender, System.EventArgs e)
        {
            // Submits the new password once the page validators pass and both password boxes
            // match.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            IUserManagement objMgmt = (IUserManagement)Session["ObjMgmt"];
            ServiceCodes empCode = new ServiceCodes();
            SelfServicePolicySettings selfServiceSettings = (SelfServicePolicySettings)Session["policySelfServiceSettings"];




            // The captcha is given the session policy's settings again, as its settings in OnInit
            // depend on a policy having been in the session at that time.
            SetCaptchaSettings(selfServiceSettings, pnlCaptcha.FindControl("RadCaptcha1") as Telerik.Web.UI.RadCaptcha);

            Boolean success = false;

            if (this.Page.IsValid)
            {
                if (Constants.isDebugEnabled) Tracer.Log("Reset_Click: this.Page.IsValid");

                // The language for the reset call comes from the dropdown's current value, and the
                // scope from the session key set by the earlier steps.
                string language = ddlLanguageQuestions.SelectedValue;
                string scopeCN = Session["scopeCN"].ToString();
                // The two password boxes must be exactly equal (ordinal, case-sensitive) before
                // anything is sent to the service.
                if (txtNewPassword.Text.Equals(txtConfirmPassword.Text))
                {
                    object output = null;
                    string policyXelement = SelfServicePolicySettings.GetXElementFromClass(selfServiceSettings);
                    // The reset takes the session policy as XML and whether the user must change
                    // the password at next sign-in. It returns success, a service code and an
                    // output message.
                    success = objMgmt
                        .ResetUserPassword(scopeCN, tbUserName.Text, txtNewPassword.Text, Request.UserHostAddress,
                        Session.SessionID, language, policyXelement, out empCode, out output,cbUserMustChangePassword.Checked);
                    //TO change the message when we do the self service password on locked user.

                    lblError.Text = GetErrorMessages(output, empCode);

                    // Some codes replace the general message: SetPasswordSuccessfulLocked and
                    // Unknown show bold red text, the second one the raw service output.
                    if (empCode == ServiceCodes.SetPasswordSuccessfulLocked)
                    {
                        this.lblError.Text = this.GetLocalResourceObject("strResetedLocked").ToString();
                        lblError.ForeColor = System.Drawing.Color.Red;
                        lblError.Font.Bold = true;
                    }
                    else if (empCode == ServiceCodes.Unknown)
                    {
                        lblError.Text = output.ToString();
                        lblError.ForeColor = System.Drawing.Color.Red;
                        lblError.Font.Bold = true;
                    }

                   else if(empCode == ServiceCodes.BadPasswordCount)
                    {
                        // With the unlock-account feature on, BadPasswordCount shows a
                        // contact-support text formatted with the administrator's name and mail
                        // address. Otherwise it shows the resource text keyed by the code's name.
                        GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(objMgmt.GetGeneralSettingsXML(scopeCN));
                        string badPasswordCount = string.Format(this.GetGlobalResourceObject("ServiceCodesResource", "BadPasswordCountContactSupport").ToString(), Constants.smtpAdmin , Constants.AdminMail);
                        lblError.Text = generalSettings.UnlockAccountFeature ? badPasswordCount: this.GetGlobalResourceObject("ServiceCodesResource", empCode.ToString()).ToString();
                        pnlResult.CssClass = "NotificationBox";
                    }



                    if (Constants.isDebugEnabled) Tracer.Log("info No-Use", ddlScopes.Text, tbUserName.Text);


                    // On success the form table, buttons and password row are hidden and the
                    // message is enlarged, so only the result remains.
                    if (success)
                    {
                        table3.Visible = false;
                        lblError.Font.Size = 15;
                        rowBtns.Visible = false;
                        rowPassword.Visible = false;
                        pnlResult.CssClass = "NotifyResult";
                    }

                    if (Constants.isDebugEnabled) Tracer.Log("ResetUserPassword", success);
                }
                else
                {
                    // Mismatched passwords only show a message; the password row stays for another
                    // try.
                    pnlResult.CssClass = "NotificationBox";
                    lblError.Text = this.GetLocalResourceObject("strNotMatchingPassword").ToString();

                    if (Constants.isDebugEnabled) Tracer.Log("Reset_Click: this.Page.IsValid == false");
                }
            }
            else
            {
                // Failed validation, such as a wrong captcha entry, shows the local validation
                // message.
                pnlResult.CssClass = "NotificationBox";
                lblError.Text = this.GetLocalResourceObject("strFalseValidation").ToString();

            }

            // The result row is shown after every submit, whatever the outcome.
            rowResult.Visible = true;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Shows the new password as plain text while the box is ticked and masks it again when it
        /// is cleared. The captcha settings are applied again on this postback.
        /// </summary>
        protected void CBNewPassword_CheckedChanged(object sender, System.EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(cbNewPassword.Checked);

            #region If Security policy exists

            // The policy must be in the session here; SetCaptchaSettings reads its fields without
            // a null check.
            SelfServicePolicySettings selfServiceSettings = (SelfServicePolicySettings)Session["policySelfServiceSettings"];
            SetCaptchaSettings(selfServiceSettings, pnlCaptcha.FindControl("RadCaptcha1") as Telerik.Web.UI.RadCaptcha);

            
            #endregion

            txtNewPassword.TextMode = (cbNewPassword.Checked ? TextBoxMode.SingleLine : TextBoxMode.Password);

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }


        /// <summary>
        /// Same as the new-password toggle, for the confirmation box.
        /// </summary>
        protected void cbConfirmPassword_CheckedChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(cbConfirmPassword.Checked);

            #region If Security policy exists
            
            SelfServicePolicySettings selfServiceSettings = (SelfServicePolicySettings)Session["policySelfServiceSettings"];
            SetCaptchaSettings(selfServiceSettings, pnlCaptcha.FindControl("RadCaptcha1") as Telerik.Web.UI.RadCaptcha);


         
            #endregion

            txtConfirmPassword.TextMode = (cbConfirmPassword.Checked ? TextBoxMode.SingleLine : TextBoxMode.Password);

            if (Constants.isDebugEnabled) Tracer.LogExit();

        }

        /// <summary>
        /// Toggles masking of the answer box; unlike the password toggles, it does not touch the
        /// captcha.
        /// </summary>
        protected void cbAnswer_CheckedChanged(object sender, System.EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(cbAnswer.Checked);
   
            txtAnswer.TextMode = (cbAnswer.Checked ? TextBoxMode.SingleLine : TextBoxMode.Password);
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Stores the chosen language in the session and runs the page again for the same path,
        /// where Page_Load selects it again in the dropdown.
        /// </summary>
        protected void ddlLanguageQuestions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(ddlLanguageQuestions.SelectedValue);
            Session["Language"] = ddlLanguageQuestions.SelectedValue;

            if (Constants.isDebugEnabled) Tracer.LogExit(this.Context.Request.Path);
            this.Context.Server.Transfer(this.Context.Request.Path);
        }

        /// <summary>
        /// The button's own text tells its state. While it reads the localised "show" text, a click
        /// shows the answer and relabels it "hide", and the next click reverses both.
        /// </summary>
        protected void btnShow_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // The text mode is set before the label is flipped, because both lines read the label
            // as it was before the click.
            txtAnswer.TextMode = (btnShow.Text == this.GetLocalResourceObject("lblShowButtonText").ToString() ? TextBoxMode.SingleLine : TextBoxMode.Password);

            btnShow.Text = (this.GetLocalResourceObject("lblShowButtonText").ToString() == btnShow.Text ? this.GetLocalResourceObject("lblHideButtonText").ToString() : this.GetLocalResourceObject("lblShowButtonText").ToString());

            // The button handling this click is visible, so this hides the answer check box,
            // leaving only one of the two controls.
            cbAnswer.Visible = (!(btnShow.Visible));

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Same show/hide toggle as btnShow_Click, for the new-password box. The check boxes for
        /// both password boxes are hidden whenever their buttons are visible.
        /// </summary>
        protected void btnNewPassword_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            txtNewPassword.TextMode = (this.GetLocalResourceObject("lblShowButtonText").ToString() == btnNewPassword.Text ? TextBoxMode.SingleLine : TextBoxMode.Password);
            btnNewPassword.Text = (this.GetLocalResourceObject("lblShowButtonText").ToString() == btnNewPassword.Text ? this.GetLocalResourceObject("lblHideButtonText").ToString() : this.GetLocalResourceObject("lblShowButtonText").ToString());

            cbNewPassword.Visible = (!(btnNewPassword.Visible));
            cbConfirmPassword.Visible = (!(btnConfirmPassword.Visible));

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Same toggle for the confirmation box, with the same rule for the check boxes.
        /// </summary>
        protected void btnConfirmPassword_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            txtConfirmPassword.TextMode = (this.GetLocalResourceObject("lblShowButtonText").ToString() == btnConfirmPassword.Text ? TextBoxMode.SingleLine : TextBoxMode.Password);
            btnConfirmPassword.Text = (this.GetLocalResourceObject("lblShowButtonText").ToString() == btnConfirmPassword.Text ? this.GetLocalResourceObject("lblHideButtonText").ToString() : this.GetLocalResourceObject("lblShowButtonText").ToString());

            cbNewPassword.Visible = (!(btnNewPassword.Visible));
            cbConfirmPassword.Visible = (!(btnConfirmPassword.Visible));

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        #region Methods

        /// <summary>
        /// Applies the policy's captcha options to the given control: whether rowCaptcha shows,
        /// audio, warp, line and background noise, and text length. The three noise and warp values
        /// are names parsed case-sensitively into Telerik enums, and a name that is not a member
        /// throws.
        /// </summary>
        private void SetCaptchaSettings(SelfServicePolicySettings selfServiceSettings, Telerik.Web.UI.RadCaptcha RadCaptcha1)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            rowCaptcha.Visible = selfServiceSettings.EnableCaptcha;
            RadCaptcha1.CaptchaImage.EnableCaptchaAudio = selfServiceSettings.EnableAudioCaptcha;
            Telerik.Web.UI.CaptchaFontWarpFactor WarpCaptcha = (Telerik.Web.UI.CaptchaFontWarpFactor)Enum.Parse(typeof(Telerik.Web.UI.CaptchaFontWarpFactor), selfServiceSettings.WarphingLevel);
            RadCaptcha1.CaptchaImage.FontWarp = WarpCaptcha;
            Telerik.Web.UI.CaptchaLineNoiseLevel lineCaptcha = (Telerik.Web.UI.CaptchaLineNoiseLevel)Enum.Parse(typeof(Telerik.Web.UI.CaptchaLineNoiseLevel), selfServiceSettings.LinenoiseCaptcha);
            RadCaptcha1.CaptchaImage.LineNoise = lineCaptcha;
            Telerik.Web.UI.CaptchaBackgroundNoiseLevel backCaptcha = (Telerik.Web.UI.CaptchaBackgroundNoiseLevel)Enum.Parse(typeof(Telerik.Web.UI.CaptchaBackgroundNoiseLevel), selfServiceSettings.BackNoiseCaptcha);
            RadCaptcha1.CaptchaImage.BackgroundNoise = backCaptcha;
            RadCaptcha1.CaptchaImage.TextLength = selfServiceSettings.CharLengthCaptcha;

            if (Constants.isDebugEnabled) Tracer.LogExit("RadCaptcha1.CaptchaImage.TextLength: " + RadCaptcha1.CaptchaImage.TextLength);
        }

        ///' <summary>
        ///' To set the instruction on request for the reset.
        /// </summary>
        /// <remarks></remarks>
        private void SetInstruction()
        {
            // Fills the password-step instructions from the session scope's general settings.
            IUserManagement objMgmt = (IUserManagement)Session["ObjMgmt"];

            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(objMgmt.GetGeneralSettingsXML(Session["scopeCN"].ToString()));

            // The special-instruction HTML is used only when enabled and not empty; otherwise its
            // cell is hidden.
            if (generalSettings.specialInstructions.EnablePasswordResetInstruction && !string.IsNullOrEmpty(generalSettings.specialInstructions.PasswordResetSpecialInstruction))
                divSpecialInstruction.InnerHtml = generalSettings.specialInstructions.PasswordResetSpecialInstruction;
            else
                cellSpecialInstruction.Visible = false;

            // The complexity text for the entered user comes from LoadPasswordPolicyComplexities
            // and is set only when that instruction is enabled.
            if (generalSettings.EnablePasswordComplexityInstruction)
                divComplexityInstruction.InnerHtml = LoadPasswordPolicyComplexities(tbUserName.Text);
        }

        /// <summary>
        /// Places a control over a block of the layout table given by 1-based inclusive rows and
        /// columns, merging the block into its top-left cell.
        /// </summary>
        private void PlaceControlInTargetPosition(int startRow, int startCol, int endRow, int endCol, string align, string vertAlign, System.Web.UI.Control ctrlToPlace)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(startRow, startCol, endRow, endCol, align, ctrlToPlace.ID);

            // Spans are inclusive counts. Start (2,1) and end (3,2) give ColSpan 2 and RowSpan 2:
            // the control goes into zero-based cell [1][0], and cells [1][1], [2][0] and [2][1]
            // are hidden.
            int tabColumn = endCol - startCol + 1;
            int tabRow = endRow - startRow + 1;
            // Cells covered by the span are hidden so they do not render, keeping indices stable.
            for (int r = startRow - 1; r < endRow; r++)
                for (int c = startCol - 1; c < endCol; c++)
                    if (r != startRow - 1 || c != startCol - 1)
                        tableBody.Rows[r].Cells[c].Visible = false;

            // The control is added to the top-left cell, which carries the span and the alignment.
            // The table must already have the rows and columns CreateDynamicTable made, or the
            // indexing throws.
            tableBody.Rows[startRow - 1].Cells[startCol - 1].Controls.Add(ctrlToPlace);
            tableBody.Rows[startRow - 1].Cells[startCol - 1].ColSpan = tabColumn;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].RowSpan = tabRow;

            tableBody.Rows[startRow - 1].Cells[startCol - 1].Align = align;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].VAlign = vertAlign;

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Appends noOfRows rows of noOfCols cells to tableBody; with zero rows it adds nothing.
        /// </summary>
        private void CreateDynamicTable(int noOfRows, int noOfCols)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(noOfCols, noOfRows);

            if (Constants.isDebugEnabled) Tracer.Log("No of Rows ", tableBody.Rows.Count);

            for (int tableRow = 0; tableRow < noOfRows; tableRow++)
                tableBody.Rows.Add(GetTableRow(noOfCols, noOfRows));

            if (Constants.isDebugEnabled) Tracer.LogExit("No of Rows ", tableBody.Rows.Count);
        }

        /// <summary>
        /// Builds one row whose cells share the width evenly and whose height is its share of the
        /// rows.
        /// </summary>
        private HtmlTableRow GetTableRow(int noOfCols, int noOfRows)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(noOfCols, noOfRows);
            HtmlTableRow tableRow = new HtmlTableRow();

            //To set the cell width according to the width of the rows counts.
            double cellWidth = 100.0 / noOfCols;

            // Each cell gets 100 divided by the column count as a percent width. Three columns
            // give about 33.33% each, written with the invariant culture so the decimal separator
            // is always a point.
            for (int iterCell = 0; iterCell < noOfCols; iterCell++)
            {
                HtmlTableCell tableCell = new HtmlTableCell();

                tableCell.Style.Add(HtmlTextWriterStyle.Width, cellWidth.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%");
                tableRow.Cells.Add(tableCell);
            }
            // Four rows give each row a height of 25%.
            double tableHeight = 100.0 / noOfRows;

            tableRow.Style.Add(HtmlTextWriterStyle.Height, tableHeight.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%");

            if (Constants.isDebugEnabled) Tracer.LogExit(tableRow.Cells.Count, tableRow.Height);

            return tableRow;
        }

        /// <summary>
        /// Gives every cell with no child controls a line break. Called in OnInit after the layout
        /// is built, so empty grid rows still take up space; cells hidden by spans are not rendered
        /// anyway.
        /// </summary>
        private void IncludeLineBreakForEmptyRows()
        {
            foreach (HtmlTableRow tableRow in tableBody.Rows)
                foreach (HtmlTableCell tableCell in tableRow.Cells)
                    if (tableCell.Controls.Count == 0)
                        tableCell.InnerHtml = "<br />";
        }

        /// <summary>
        /// Builds the grid for the page's total rows and columns, then places each configured
        /// section's control: content panel, logo, title, logout panel or language bar.
        /// </summary>
        private void SetSectionSettings(SelfServiceEndUserPageAlignSettings pageSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            CreateDynamicTable(pageSettings.totalRows, pageSettings.totalColumns);

            foreach (PageSectionPositionSettings sectionSetting in pageSettings.avilableSections)
            {
                if (Constants.isDebugEnabled) Tracer.Log(PageSectionPositionSettings.GetXElementFromClass(sectionSetting));
                switch (sectionSetting.pageSection)
                {
                    case PageSections.Content:
                        PlaceControlInTargetPosition(sectionSetting.startingRow, sectionSetting.startingColumn, sectionSetting.endRow, sectionSetting.endColumn, sectionSetting.horizontalAlign, sectionSetting.verticalAlign, panelContent);
                        break;
                    case PageSections.Image:
                        PlaceControlInTargetPosition(sectionSetting.startingRow, sectionSetting.startingColumn, sectionSetting.endRow, sectionSetting.endColumn, sectionSetting.horizontalAlign, sectionSetting.verticalAlign, imgLogo);
                        break;
                    case PageSections.Title:
                        PlaceControlInTargetPosition(sectionSetting.startingRow, sectionSetting.startingColumn, sectionSetting.endRow, sectionSetting.endColumn, sectionSetting.horizontalAlign, sectionSetting.verticalAlign, lblTitle);
                        break;
                    case PageSections.HomePage:  //  Add now page section logout to allendusrepage settings
                        PlaceControlInTargetPosition(sectionSetting.startingRow, sectionSetting.startingColumn, sectionSetting.endRow, sectionSetting.endColumn, sectionSetting.horizontalAlign, sectionSetting.verticalAlign, pnlLogout);
                        break;
                    case PageSections.LanguageBar:
                        PlaceControlInTargetPosition(sectionSetting.startingRow, sectionSetting.startingColumn, sectionSetting.endRow, sectionSetting.endColumn, sectionSetting.horizontalAlign, sectionSetting.verticalAlign, pnlLanguageBar);
                        break;
                    case PageSections.PageTitle:
                        // The page title is placed only when all four coordinates are positive, so
                        // a section left at zero is skipped. Its text is set either way.
                        if (sectionSetting.startingRow > 0 && sectionSetting.startingColumn > 0 && sectionSetting.endRow > 0 && sectionSetting.endColumn > 0)
                            PlaceControlInTargetPosition(sectionSetting.startingRow, sectionSetting.startingColumn, sectionSetting.endRow, sectionSetting.endColumn, sectionSetting.horizontalAlign, sectionSetting.verticalAlign, lblPageTitle);
                        lblPageTitle.Text = pageSettings.title;
                        break;

                }
            }

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Applies the layout stored under the ResetPassword page. Without that entry no grid is
        /// built and the sections keep their markup positions.
        /// </summary>
        private void SetPageAlignSettings(AllEndUserPagesAlignmentSettings pagesAlignSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string thisPageName = Request.Url.AbsolutePath.Substring(Request.Url.AbsolutePath.LastIndexOf('/') + 1).Split('.')[0];
            AvailablePages availPageName = (AvailablePages)Enum.Parse(typeof(AvailablePages), thisPageName,true);

            if (pagesAlignSettings.dicPageSettings.ContainsKey(AvailablePages.ResetPassword))
                SetSectionSettings(pagesAlignSettings.dicPageSettings[AvailablePages.ResetPassword]);

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        private void ValidateLicense(IUserManagement userManagment)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            ServiceCodes empCode = new ServiceCodes();
            string strUserAgent = Request.QueryString["agent"];
            Dictionary<LicenseFeatureTypes, LicenseStatus> licensedFeatures = userManagment.CheckLicense(out empCode);
            if (licensedFeatures.ContainsKey(LicenseFeatureTypes.ADSSelfServicePassReset))
            {
                if (licensedFeatures[LicenseFeatureTypes.ADSSelfServicePassReset] == LicenseStatus.Activated)
                {
                    if (string.Equals(agent, strUserAgent, StringComparison.InvariantCultureIgnoreCase) && ((!licensedFeatures.ContainsKey(LicenseFeatureTypes.SelfServiceUserAgent)) || (licensedFeatures[LicenseFeatureTypes.SelfServiceUserAgent] != LicenseStatus.Activated)))
                     Response.Redirect("~/LicenseExpired.aspx");
                }
                else
                    Response.Redirect("~/LicenseExpired.aspx");
            }
            else
                Response.Redirect("~/LicenseExpired.aspx");

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        #endregion
    }

}
