/*
 * Runs a two-step self-service account unlock page. OnInit builds a configurable layout grid and
 * places the logo, title, language bar and content panel in it, and Page_Load then loads the
 * scopes, branding and language list. Button1_Click picks the scope's service object and checks
 * the licence, the user's licence and the user's policy, then opens either the question step or a
 * direct-unlock step. Button2_Click checks answers one question at a time, or unlocks directly,
 * through the same service interface. The steps share state through Session keys such as
 * remotedObject, currentRemoteObject, currentScope, culture and policySettings, so Button1_Click
 * must run before Button2_Click in the same session.
 */
using UserPasswordSelfServiceCommon;
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using UserPasswordSelfServiceInterface;
using System.Resources;
using System.IO;
using Telerik.Web.UI;
using CustomAuthenticationProvider;
using System.DirectoryServices.Protocols;
using CustomWebControls;
using System.Runtime.InteropServices;
using ElreVan.Utilities;

namespace UserAccountManager
    {
    /// <summary>
    /// Page class behind the unlock form. It keeps no instance state of its own between requests:
    /// everything that must survive from the user-name step to the answer step is held in Session.
    /// </summary>
    public class UnlockAccount : Web
    {
        protected HtmlForm form1;

        protected ScriptManager ScriptManager1;

        /// <summary>
        /// Layout grid that OnInit fills with generated rows and into whose cells the main controls
        /// are moved.
        /// </summary>
        protected HtmlTable tableBody;

        protected Panel pnlLogout;

        protected HyperLink HyperLink1;

        protected Image imgLogo;

        protected Label lblTitle;

        protected Panel pnlLanguageBar;

        /// <summary>
        /// Language selector; its items are built once in LoadLanguagesToDropDownList and its value
        /// is mirrored into Session["culture"].
        /// </summary>
        protected RadComboBox ddlLanguageQuestions;

        protected Panel panelContent;

        protected Label lblPageTitle;

        protected Panel Panel1;
        

        /// <summary>
        /// Result area shown by the handlers; its CssClass, actionSuccess, actionFailed or
        /// WarningResult, sets how lblError is styled.
        /// </summary>
        protected Panel pnlResult;

        protected Label lblError;

        /// <summary>
        /// Shown by Initialize(false) and CheckFeatureAvailability when the unlock feature is off.
        /// </summary>
        protected Label lblDisable;

        /// <summary>
        /// Second step. Rows 0 to 3 are shown or hidden one by one, and Button2_Click reads the
        /// visibility of rows 0 and 1 to decide between the question flow and the direct unlock.
        /// </summary>
        protected HtmlTable table2;

        protected Label Label9;

        /// <summary>
        /// Holds the current security question; its width is set from the question length wherever
        /// it is filled.
        /// </summary>
        protected TextBox txtQuestion;

        protected Label Label10;

        protected CustomTextBox txtAnswer;

        /// <summary>
        /// Switches txtAnswer between masked and plain text; shown only when the user's policy has
        /// showPassword set.
        /// </summary>
        protected CheckBox cbAnswer;

        protected Label lbHiddenText;

        /// <summary>
        /// Submits the second step; its text changes to the last-step or unlock label depending on
        /// policy.
        /// </summary>
        protected Button Button2;

        /// <summary>
        /// First step, with the scope choice and user name.
        /// </summary>
        protected HtmlTable table1;

        /// <summary>
        /// Scope selection row, hidden by LoadScopes when only one scope exists.
        /// </summary>
        protected HtmlTableRow scopeRow;

        protected Label Label8;

        /// <summary>
        /// Scope list. In local mode each item's value is a serialized scope description that
        /// RemotingScope.GetRemotingScopeDetailsFromXElement turns back into scope details.
        /// </summary>
        protected RadComboBox DropDownList3;

        protected Label Label2;

        protected TextBox txtUserName;

        /// <summary>
        /// Submits the first step.
        /// </summary>
        protected Button Button1;

        protected HyperLink lnkDesktop;

        /// <summary>
        /// Global resource class name passed to GetGlobalResourceObject for every licence and
        /// user-licence message on this page.
        /// </summary>
        private static readonly string agent = "Sample Web UnlockAccount.aspx agent.";

        /// <summary>
        /// Runs on every request, before the button handlers. It makes sure a scope and service
        /// object exist, then shows branding in the multi-scope mode or a default title in the
        /// evaluation mode. The language list is built only on the first request, and the result
        /// panel and error text are reset so that only the handler that runs next decides what is
        /// shown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// This method is invoked to ensure that the page is rendered properly based on the different scenarios .
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Every method here brackets its work with Tracer entry and exit calls, but only when
            // debug tracing is enabled.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // This method is invoked by ASP.NET infrastructure on every load of the page.
            LoadScopes();
            // Hidden by default; the handlers, which run after Page_Load, make it visible when
            // they have something to report.
            pnlResult.Visible = false;
            // LoadScopes has just stored this key when it was empty, so the cast finds a service
            // object for the session's first scope.
            IUserManagement remotedObj = (IUserManagement)Session["remotedObject"];
            string currentScopeDN = remotedObj.GetScopeDistinguishedName();
            // Button2_Click reads this value back to fetch the general settings for the same
            // scope.
            Constants.CurrentScopeDN = currentScopeDN;
            // Only the language list below uses these settings in Page_Load.
            var settingsgen = GeneralSettings.GetClassFromXElement(remotedObj.GetGeneralSettingsXML(currentScopeDN));
            this.imgLogo.Visible = false;
            // Install mode comes from a settings file under the application's physical path, not
            // from the service, so local and remote deployments can share this page.
            var installMode = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            // The multi-scope mode checks the database connection and reads the logo and title; the
            // evaluation mode's single service only fills in the default title constant when the
            // markup left lblTitle empty.
            if(InstallationMode.EvaluationMode != installMode.installMode)
            {
               // Opens the web.config of this application's virtual path to read its connection
               // strings.
               var webConfigPath = WebConfigurationManager.OpenWebConfiguration(Request.ApplicationPath);
                var connectionString = new ConnectionStringsSection();
                var applicationConfig = String.Empty;
                // A missing ConnectionString entry makes the indexer return null, and reading
                // ConnectionString from it throws; the catch then redirects to the table install
                // page. Response.Redirect with one argument ends the response, so nothing after it
                // runs for that request.
                try
                {
                    connectionString = webConfigPath.ConnectionStrings;
                    applicationConfig = connectionString.ConnectionStrings["ConnectionString"].ConnectionString;
                }
                catch
                {
                    this.Response.Redirect("InstallPasswordResetDBTables.aspx");
                }
                // With the usual trailing separator, GetParent returns the application folder
                // itself and Parent the folder above it, so for C:\inetpub\wwwroot\App\ the common
                // settings are read from C:\inetpub\wwwroot.
                var wwwrootPath = Directory.GetParent(Request.PhysicalApplicationPath).Parent.FullName;
                var webCommonSettings = WebCommonSettings.GetClass(wwwrootPath);
                if (null != webCommonSettings)
                {
                    // The logo is shown only when an image file name is configured, and it is
                    // resolved under the application's images folder.
                    if (!String.IsNullOrEmpty(webCommonSettings.imagePath))
                    {
                        this.imgLogo.ImageUrl = "images/" + webCommonSettings.imagePath;
                        this.imgLogo.Visible = true;
                    }
                    else
                        this.imgLogo.Visible = false;
                    // The configured title replaces any title from the markup whenever the common
                    // settings file is found.
                    this.lblTitle.Text = webCommonSettings.title;
                }

            }
            else
                this.lblTitle.Text = (String.IsNullOrEmpty(this.lblTitle.Text)) ? Constants.ElreVanPasswordResetSuite : this.lblTitle.Text;
            // Only on the first request; on postbacks the link and language items are not rebuilt.
            if (!this.Page.IsPostBack)
            {
                string resetURL = Request.Url.AbsoluteUri.ToLower();
                resetURL = resetURL.Substring(0, resetURL.IndexOf(Constants.SlashURL));
                lnkDesktop.NavigateUrl = resetURL + Constants.strUserPasswordSelfServiceHomapage;

                // Builds the language items and restores the session culture as the selection.
                LoadLanguagesToDropDownList(settingsgen);
                // A single language leaves nothing to choose, so the selector is hidden; for
                // example, a supported list with only one known key hides it.
                ddlLanguageQuestions.Visible = this.ddlLanguageQuestions.Items.Count > 1;
                // Once Button1_Click has chosen the scope (and sent the user back here when the
                // feature is off), the page says whether unlocking is turned on.
                if (Session["currentScope"] != null)
                    CheckFeatureAvailability();
            }
            pnlResult.Visible = false;
            // Clears text left over from view state so that a stale message never shows when no
            // handler writes a new one.
            lblError.Text = String.Empty;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }


        /// <summary>
        /// Fills the language selector from a semicolon-separated supported list in the evaluation mode, or
        /// from LoadLanguages otherwise. Each key is kept only when GeneralSettings.AllLanguages
        /// knows it; the item text is the language name and the value is the key, which is later
        /// stored as the session culture.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadLanguagesToDropDownList(GeneralSettings generalSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string language;
            if(generalSettings.installationMode == InstallationMode.EvaluationMode)
            {
                language = generalSettings.supportedLanguages;
                foreach (string lngKey in language.Split(';'))
                {
                    if (GeneralSettings.AllLanguages.ContainsKey(lngKey))
                    {
                        RadComboBoxItem Item = new RadComboBoxItem();
                        Item.Text = GeneralSettings.AllLanguages[lngKey];
                        Item.Value = lngKey;
                        this.ddlLanguageQuestions.Items.Add(Item);
                    }
                }
            }
            else
            {
                foreach (string lngKey in LoadLanguages())
                {
                    if (GeneralSettings.AllLanguages.ContainsKey(lngKey))
                    {
                        RadComboBoxItem Item = new RadComboBoxItem();
                        Item.Text = GeneralSettings.AllLanguages[lngKey];
                        Item.Value = lngKey;
                        this.ddlLanguageQuestions.Items.Add(Item);
                    }
                }
            }
            
            // Restores the language picked earlier in this session so the selector matches
            // Session["culture"].
            if (Context.Session["culture"] != null)
                ddlLanguageQuestions.SelectedValue = Context.Session["culture"].ToString();
            else
                Context.Session["culture"] = ddlLanguageQuestions.SelectedValue;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// Saves the chosen language as the session culture and re-runs the page at the same path
        /// through Server.Transfer. Every service call and the language selector read
        /// Session["culture"], so the next rendering uses the new language. Server.Transfer ends
        /// the current response, which is why the exit trace is written before it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void ddlLanguageQuestions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(ddlLanguageQuestions.SelectedValue);
            Context.Session["culture"] = ddlLanguageQuestions.SelectedValue;
            if (Constants.isDebugEnabled) Tracer.LogExit(Context.Request.Path);
            this.Context.Server.Transfer(this.Context.Request.Path);
        }

        /// <summary>
        /// Handles the second step. The service object is re-resolved from the selected scope in
        /// local mode and stored as currentRemoteObject. When rows 0 and 1 of table2 are hidden,
        /// which only Button1_Click does for unlock-without-questions, the stored policy is
        /// compared with a freshly resolved one before a direct unlock. Otherwise the typed answer
        /// is checked and the service decides whether another question, re-enrolment, waiting or an
        /// error follows.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Button2_Click(object sender, EventArgs e)
        {
            // Default styling; each branch below overrides it when it reports a failure.
            this.pnlResult.CssClass = "actionSuccess";
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            var remotedObject = (IUserManagement)Session["remotedObject"];
            GeneralSettings settingsgen = GeneralSettings.GetClassFromXElement(remotedObject.GetGeneralSettingsXML(Constants.CurrentScopeDN));
            var installMode = settingsgen.installationMode;
            // In the multi-scope mode the service object comes from the scope selected in the
            // drop-down list rather than from the session default.
            if(InstallationMode.EvaluationMode != installMode)
            {
                var scope = RemotingScope.GetRemotingScopeDetailsFromXElement(GetSelectedScopeValue());
                remotedObject = RemotingClient.GetUserManagementInterface(scope);
            }
            this.Session["currentRemoteObject"] = remotedObject;
            // Service calls overwrite code, question and message through out parameters, so these
            // start values are placeholders only.
            ServiceCodes code = default(ServiceCodes);
            string question = string.Empty;
            bool isUserEnrolled = false;
            object message = string.Empty;
            // The lower-cased name goes to GetFirstQuestion and to the policy-changed answer
            // check, while the other calls below pass txtUserName.Text unchanged.
            string resultUserName = txtUserName.Text.ToLowerInvariant();
            // Set by LoadScopes or Button1_Click; this step throws if neither has run in the
            // session.
            string scopeDN = this.Session["currentScope"].ToString();
            lblError.Visible = true;
            // Policy saved by Button1_Click. It is serialized back to XML here because the service
            // calls take the policy as a string.
            var recentPolicySettings = (SelfServicePolicySettings)Session["policySettings"]; // Get the self service policy which is set previously.
            var currentPolicySettings = SelfServicePolicySettings.GetXElementFromClass(recentPolicySettings);
            // The returned state and code are kept for the answer branch, where Enrolled together
            // with UserPolicyGotChanged picks the policy-changed check.
            UserState userState = remotedObject.GetFirstQuestion(false, resultUserName, Session["culture"].ToString(), Request.UserHostAddress, Session.SessionID, scopeDN, currentPolicySettings, out question, out code, out message, out isUserEnrolled); // Verify whether the user 
            QuestionAndAnswerState success;
            // Hidden question or answer rows mean Button1_Click chose the direct unlock.
            if (!this.table2.Rows[0].Visible || !this.table2.Rows[1].Visible)
            {
                // The policy is resolved again at submit time so that a change made since the
                // first step is caught before unlocking.
                string policyString = remotedObject.ResolvePolicyForUser(txtUserName.Text, scopeDN, Session["culture"].ToString(), out code);
                SelfServicePolicySettings policyonDynamicRole = SelfServicePolicySettings.GetClassFromXElement(policyString);
                // The unlock runs only when the fresh policy serializes to the same XML as the one
                // stored in the first step; otherwise the user is sent to the policy-changed
                // message page.
                if (this.ComparePolicies(policyonDynamicRole, recentPolicySettings))
                {
                    if (remotedObject.UnlockAccount(Session["culture"].ToString(), txtUserName.Text, Request.UserHostAddress, Session.SessionID, scopeDN, policyonDynamicRole.UnlockWithoutQuestions, policyString, out code, out message))
                    {
                        // After a successful unlock the form is hidden and only the result panel
                        // remains.
                        this.table2.Visible = false;
                        pnlResult.Visible = true;
                        pnlResult.CssClass = "actionSuccess";
                    }
                    else
                    {
                        // A refused unlock, e.g. of an account unlocked since the first step,
                        // shows the service's message as a failure.
                        pnlResult.Visible = true;
                        pnlResult.CssClass = "actionFailed";
                    }
                }
                else
                {
                    if (Constants.isDebugEnabled) Tracer.LogExit("User policy got changed");
                    // Response.Redirect ends the response here, so the lines after it in this
                    // branch do not run.
                    this.Response.Redirect("UnlockAccount.aspx");
                    code = ServiceCodes.UserPolicyGotChanged;
                }
                // GetErrorMessages builds the label text from the service's message and code; the
                // return skips the question flow below.
                lblError.Text = GetErrorMessages(message, code);
                return;
            }
            else
            {
                // An enrolled user whose policy changed is checked with the policy-changed
                // variant; everyone else with the normal answer check.
                if (UserState.Enrolled == userState && ServiceCodes.UserPolicyGotChanged == code)
                    success = remotedObject.GetQuestionAndAnswerForPolicyChanged(resultUserName, Session["culture"].ToString(), txtQuestion.Text, txtAnswer.Text, Request.UserHostAddress, Session.SessionID, scopeDN, currentPolicySettings, out question, out code, out message, true); // Verify whether the Answer given by the End user for first question is correct.
                else
                    success = remotedObject.GetQuestionAndAnswer(txtUserName.Text, Session["culture"].ToString(), txtQuestion.Text, txtAnswer.Text, Request.UserHostAddress, Session.SessionID, scopeDN, currentPolicySettings, out question, out code, out message, true); // Verify whether the Answer given by the End user for first question is correct.
                
                // DisplayQuestion means the answer was accepted and another question follows; an
                // empty question means no questions are registered, so the user is redirected.
                if (QuestionAndAnswerState.DisplayQuestion == success) // Of Yes, load the next question.
                {
                    if (string.IsNullOrEmpty(question))
                    {
                        if (Constants.isDebugEnabled) Tracer.LogExit("User has not registered security questions.");
                        Response.Redirect("Home.aspx");
                    }
                    this.txtQuestion.Text = question;
                    // Width follows question length at 7 pixels per character; a 30-character
                    // question gets 210 pixels.
                    this.txtQuestion.Width = Unit.Pixel(7 * question.Length);
                    // The answer box is cleared so that the previous answer is not sent with the
                    // next question.
                    this.txtAnswer.Text = "";
                }
                else if (QuestionAndAnswerState.Reenroll == success) // Of Yes, load the next question.
                {
                    // In the re-enrolment state the button shows its last-step text before the
                    // next question is loaded.
                    this.Button2.Text = GetLocalResourceObject("ButtonLast.Text").ToString();
                    if (string.IsNullOrEmpty(question))
                    {
                        if (Constants.isDebugEnabled) Tracer.LogExit("User has not registered security questions.");
                        // Same redirect as the DisplayQuestion branch, but with a query that tells
                        // the target page re-enrolment was chosen.
                        Response.Redirect("Home.aspx");
                    }
                    this.txtQuestion.Text = question;
                    this.txtQuestion.Width = Unit.Pixel(7 * question.Length);
                    this.txtAnswer.Text = "";
                }
                else
                    if (QuestionAndAnswerState.Wait == success) /// If Answer is known, display success message.
                    {
                        // Wait state: the result is shown and the submit button is disabled so no
                        // further answer can be sent from this page.
                        pnlResult.Visible = true;
                        pnlResult.CssClass = "actionSuccess";
                        this.Button2.Enabled = false;
                    }
                    else
                        if (QuestionAndAnswerState.Error == success)  /// If the user does not have answers for enough # of  security questions to reset, disable the panel.
                        {
                            // Error state hides the whole question table, leaving only the result
                            // message.
                            this.table2.Visible = false;
                            pnlResult.Visible = true;
                            pnlResult.CssClass = "actionFailed";
                        }
                        else
                        {
                            // Any other state shows the failure style but keeps the question
                            // table, so the user can answer again.
                            pnlResult.Visible = true;
                            pnlResult.CssClass = "actionFailed";
                        }
                // Written for every answer outcome; a UserNotExists code then replaces it with
                // this page's own text.
                lblError.Text = GetErrorMessages(message, code);

                // An unknown user gets the local LabelError text instead of the service message,
                // shown as a failure.
                if (code == ServiceCodes.UserNotExists )
                {
                    pnlResult.Visible = true;
                    lblError.Text = GetLocalResourceObject("LabelError.Text").ToString();
                    pnlResult.CssClass = "actionFailed";
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(success);
        }

        /// <summary>
        /// This method is invoked to compare the recent policy with the previous policy
        /// </summary>
        /// <returns>
        /// This method returns a boolean value. If each settings of recent policy matches with the previous policy then true is returned, otherwise false.
        /// </returns>
        /// <param name="recentSettings">
        /// Recent policy of the current user.
        /// </param>
        /// <param name="oldSettings">
        /// Old policy of the current user.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ComparePolicies(SelfServicePolicySettings recentSettings, SelfServicePolicySettings oldSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            bool result = false;
            // Both policies are serialized to XML and compared as whole strings, ignoring letter
            // case, so two policies that differ only in the case of a value count as equal. A
            // setting stored in a different order or format counts as a change.
            var recentSettingsString = SelfServicePolicySettings.GetXElementFromClass(recentSettings).ToString();
            var oldSettingsString = SelfServicePolicySettings.GetXElementFromClass(oldSettings).ToString();
            if (string.Equals(recentSettingsString, oldSettingsString, StringComparison.InvariantCultureIgnoreCase))
                result = true;
            if (Constants.isDebugEnabled) Tracer.LogExit(result);
            return result;
        }
       
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool validateLicense()
        {
            // Checks licensing for the unlock feature and returns true only when it passes. Every
            // failure path makes pnlResult visible with actionFailed and a message from the agent
            // resource class, and leaves the result false.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            bool flag = false;
            var remotedObject = (IUserManagement)Session["remotedObject"]; // Get the remote object from the session of page.
            // Settings are read for the scope chosen in Button1_Click, which stored currentScope
            // just before calling this method.
            GeneralSettings settingsgen = GeneralSettings.GetClassFromXElement(remotedObject.GetGeneralSettingsXML(Session["currentScope"].ToString())); // Get the general settings from XML through remote object.
            if (!settingsgen.UnlockAccountFeature)
                this.Response.Redirect("UnlockAccount.aspx");
            var installedFeaturesCode = settingsgen.InstalledFeaturesCode;
            ServiceCodes code;
            Dictionary<LicenseFeatureTypes, LicenseStatus> licensedFeatures = null;
            // A null result means the service returned no feature table, and the installed feature
            // code is checked instead.
            licensedFeatures = remotedObject.CheckLicense(out code); // Check the license status of the current installation.
            if (null == licensedFeatures)
            {
                // With no feature table, the installed features must include the Basic functional
                // mode, and the Basic licence check must also pass.
                var licenseFeature = GeneralSettings.GetLicenseFeatureType(installedFeaturesCode);
                // Check whether the current Install mode is from the list of Supported functional modes.
                if (!licenseFeature.Contains(FunctionalMode.SelfService))
                {
                    this.pnlResult.Visible = true;
                    this.pnlResult.CssClass = "actionFailed";
                    this.lblError.Text = GetGlobalResourceObject(agent, "FunctioanlModeIsNotSupported").ToString();
                }
                else
                {
                    Basic basic = new Basic();
                    // Any non-empty string returned for the session's licensing settings is
                    // treated as a failed check; only an empty or null result passes.
                    string licenseFile = basic.CheckLicense(remotedObject);
                    // Check whether Basic license file exists on the configured webserver.
                    if (!string.IsNullOrEmpty(licenseFile))
                    {
                        this.pnlResult.Visible = true;
                        this.pnlResult.CssClass = "actionFailed";
                        this.lblError.Text = GetGlobalResourceObject(agent, "BasicLicenseFileNotExistsOrIsInvalid").ToString();
                    }
                    else
                        flag = true;
                }
            }
            else
                if (licensedFeatures.ContainsKey(LicenseFeatureTypes.UnlockAccount)) // Check License for Unlock Account.
                    if (LicenseStatus.Valid == licensedFeatures[LicenseFeatureTypes.UnlockAccount])
                        flag = true;
                    else
                    {
                        this.pnlResult.Visible = true;
                        this.pnlResult.CssClass = "actionFailed";
                        this.lblError.Text = GetGlobalResourceObject(agent, "LicenseFileIsNotValidForForgotPassword").ToString();
                    }
                else
                {
                    this.pnlResult.Visible = true;
                    this.pnlResult.CssClass = "actionFailed";
                    this.lblError.Text = GetGlobalResourceObject(agent, "LicenseFileNotExistsForForgotPassword").ToString();
                }
            if (Constants.isDebugEnabled) Tracer.LogExit(flag);
            return flag;
        }
        /// <summary>
        /// This method is invoked on click of Continue button in the Design panel.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Button1_Click(object sender, EventArgs e)
        {
            // Handles the first step. It resolves the scope and service object, checks the
            // licence, the user name, the user's licence and the policy, in that order, stopping
            // at the first failure. It then uses the user's first-question state to open the
            // question step, the direct-unlock step or a message. Failure styling is set first
            // because most exits report a failure.
            pnlResult.CssClass = "actionFailed";
            var remotedObject = (IUserManagement)Session["remotedObject"]; // Get the remote object from the session of page.
            // Install mode decides whether the scope comes from the evaluation mode's single service
            // or from the drop-down list.
            var installStettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath); //Get the Install mode from the settings.xml. This is useful in scenario where we need both console and web in the same application.
            if (installStettings.installMode == InstallationMode.EvaluationMode)
            {
                remotedObject = RemotingClient.GetUserManagementInterface();
                // In the evaluation mode scope and domain come from the service itself, replacing whatever
                // LoadScopes stored.
                Session["currentScope"] = remotedObject.GetScopeDistinguishedName();
                Session["currentScopeDomain"] = remotedObject.GetInstalledDomain();
            }
            else
            {
                var scope = RemotingScope.GetRemotingScopeDetailsFromXElement(GetSelectedScopeValue());
                Session["currentScope"] = scope.scopeDn;
                Session["currentScopeDomain"] = scope.domain;
                // A fresh service object for the selected scope, which also fixes the scope later
                // steps use through Session["currentScope"].
                remotedObject = (IUserManagement)RemotingClient.GetUserManagementInterface(scope);
            }
            // CheckEnrolledUser and Button2_Click read this key, so it must be stored before
            // either runs.
            Session["currentRemoteObject"] = remotedObject;
            //Check whether the authorization code is valid and license is set for the UnlockAccount module.
            if (!this.validateLicense())
            {
                // validateLicense has already made the failure message visible, so this path only
                // returns.
                if (Constants.isDebugEnabled) Tracer.LogExit("License feature for unlock account is not enabled.");
                return;
            }
            ServiceCodes code;
            string question = string.Empty;
            bool isUserEnrolled = false;
            // The empty-name check comes after the licence check, so a licence failure is reported
            // even when no name was typed.
            if (string.IsNullOrEmpty(txtUserName.Text))
            {
                this.pnlResult.Visible = true;
                this.lblError.Text = GetLocalResourceObject("EmptyUserOrEmailAddress.Text").ToString();
                if (Constants.isDebugEnabled) Tracer.LogExit("User Name is empty");
                return;
            }
            // Checks that this user may use the unlock feature; the code explains any refusal.
            var isLicensedUser = remotedObject.IsLicensedUser(txtUserName.Text,Session["currentScope"].ToString(),Session["culture"].ToString(),LicenseFeatureTypes.UnlockAccount,out code);
            if (!isLicensedUser)
            {
                this.pnlResult.Visible = true;
                this.table1.Visible = true;
                this.table2.Visible = false;
                // Only the exceeded-evaluation code gets the warning style; all other refusals use
                // the failure style.
                this.pnlResult.CssClass = (code == ServiceCodes.ExceededFevaluationAccounts ? "WarningResult" : "actionFailed");
                // The code's enum name is the resource key, so ExceededFevaluationAccounts looks
                // up the entry named ExceededFevaluationAccounts in the agent class.
                this.lblError.Text = GetGlobalResourceObject(agent, code.ToString()).ToString();
                return;
            }
            object message;
            string policyString = remotedObject.ResolvePolicyForUser(txtUserName.Text,Session["currentScope"].ToString(), Session["culture"].ToString(), out code);
            var currentPolicyOnUser = SelfServicePolicySettings.GetClassFromXElement(policyString);
            // A null policy ends the step with a message built only from the code.
            if (null == currentPolicyOnUser)
            {
                lblError.Text = GetErrorMessages(string.Empty,code);
                this.pnlResult.Visible = true;
                if (Constants.isDebugEnabled) Tracer.LogExit(code,lblError.Text);
                return;
            }
            // Saved for Button2_Click, which compares it with a freshly resolved policy before a
            // direct unlock.
            Session["policySettings"] = currentPolicyOnUser;
            GeneralSettings settingsgen = GeneralSettings.GetClassFromXElement(remotedObject.GetGeneralSettingsXML(Session["currentScope"].ToString())); // Get the general settings from XML through remote object.
            // The show-answer checkbox and its label follow the policy's showPassword setting.
            cbAnswer.Visible = currentPolicyOnUser.showPassword;
            lbHiddenText.Visible = currentPolicyOnUser.showPassword;
            // Also loads the first question into txtQuestion, so the question step can be shown
            // without another call.
            UserState userState = CheckEnrolledUser(txtUserName.Text, policyString, out code, out message);
            // The question step opens when the first question came back; which layout it gets
            // depends on the policy.
            if (UserState.Answering == userState)
            {
                // Direct unlock: rows 0 to 2 are hidden and only row 3 stays visible.
                // Button2_Click later reads the hidden rows 0 and 1 as the sign to unlock without
                // questions.
                if (currentPolicyOnUser.UnlockWithoutQuestions)
                {
                    table2.Visible = true;
                    table2.Rows[0].Visible = false;
                    table2.Rows[1].Visible = false;
                    table2.Rows[2].Visible = false;
                    table2.Rows[3].Visible = true;
                    lblError.Visible = false;
                    table1.Visible = false;
                    Button2.Text = GetLocalResourceObject("UnlockAccountButton").ToString();
                }
                else
                {
                    // With exactly one question, the first answer is also the last, so the button
                    // shows its last-step text straight away.
                    if (1 == currentPolicyOnUser.noOfQuestions)
                        Button2.Text = GetLocalResourceObject("ButtonLast.Text").ToString();
                    lblError.Visible = false;
                    table2.Visible = true;
                    table1.Visible = false;
                }
            }
            else if (UserState.Enrolled == userState && ServiceCodes.UserPolicyGotChanged == code)
            {
                // With EnableReenroll set, only the service message is shown; otherwise the first
                // question is fetched through the re-enrolment call and the question step is
                // opened.
                if (settingsgen.EnableReenroll)
                {
                    lblError.Text = GetErrorMessages(message,code);
                    pnlResult.Visible = true;
                }
                else
                {
                    UserState resultState = remotedObject.GetFirstQuestionForReenroll(false,txtUserName.Text, Session["culture"].ToString(), Request.UserHostAddress, Session.SessionID, Session["currentScope"].ToString(), policyString, out question, out code, out message, out isUserEnrolled);
                    // A Disabled state ends the step with the service message and keeps the first
                    // step shown.
                    if (UserState.Disabled == resultState)
                    {
                        if (Constants.isDebugEnabled) Tracer.Log("Moved to Disabled State");
                        lblError.Text = GetErrorMessages(message, code);
                        pnlResult.Visible = true;
                        if (Constants.isDebugEnabled) Tracer.LogExit(lblError.Text);
                        return;
                    }
                    lblError.Visible = false;
                    table2.Visible = true;
                    table1.Visible = false;
                    txtQuestion.Text = question;
                    // Same sizing as elsewhere, 7 pixels per question character.
                    this.txtQuestion.Width = Unit.Pixel(7 * question.Length);
                }
            }
            else
            {
                // Every other state only shows the service message and stays on the first step.
                lblError.Text = GetErrorMessages(message, code);
                pnlResult.Visible = true;
            }
            if (Constants.isDebugEnabled) Tracer.LogExit(HttpContext.Current.Request.Url.ToString());
        }

        
        /// <summary>
        /// This method is invoked to initialize the lblDisable label.
        /// </summary>
        /// <param name="enabled">
        /// Enabled variable is used to enable or disable the lblDisable label which is initially hidden.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Initialize(bool enabled)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(enabled);
            // Passing false hides both steps and the error label and shows lblDisable; passing
            // true does the reverse.
            this.table2.Visible = enabled;
            this.table1.Visible = enabled;
            this.lblError.Visible = enabled;
            this.lblDisable.Visible = !enabled;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// This method is invoked to check whether the user is enrolled or not.
        /// </summary>
        /// <returns>
        /// This method returns the state of the user.
        /// </returns>
        /// <param name="userName">
        /// Login name of the user
        ///</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private UserState CheckEnrolledUser(string userName, string policyElt, out ServiceCodes code, out object message)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(userName);
            // Uses currentRemoteObject, not remotedObject, so it follows the scope chosen in
            // Button1_Click, which must store that key first.
            var remotedObject = (IUserManagement)Session["currentRemoteObject"];
            string question = String.Empty;
            var scopeDN = Session["currentScope"].ToString();
            bool isUserEnrolled;
            // Asks the service for the user's state and first question; code and message go
            // straight back to the caller through the out parameters.
            UserState result = remotedObject.GetFirstQuestion(false, userName, Session["culture"].ToString(), Request.UserHostAddress, Session.SessionID, scopeDN, policyElt, out question, out code, out message, out isUserEnrolled);
            this.txtQuestion.Text = question;
            this.txtQuestion.Width = Unit.Pixel(7 * question.Length);  // 7 pixels per character.
            if (Constants.isDebugEnabled) Tracer.LogExit(result);
            return result;
        }

        /// <summary>
        /// This method is invoked to show or hide password based on show password option.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void cbAnswer_CheckedChanged(object sender, EventArgs e)
        {
            // Checked shows the answer as plain text; unchecked masks it again.
            if (Constants.isDebugEnabled) Tracer.LogEntrace(this.cbAnswer.Checked);
            if (cbAnswer.Checked)
                txtAnswer.TextMode = TextBoxMode.SingleLine;
            else
                txtAnswer.TextMode = TextBoxMode.Password;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// This method is invoked to build the table dynamically and load the settings as per the specified settings for the page ResetPassword.aspx
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Layout runs in OnInit, before base.OnInit, so the generated cells and the controls
            // moved into them are in place before later page stages run.
            AllEndUserPagesAlignmentSettings pagesSettings = AllEndUserPagesAlignmentSettings.GetClass(Request.PhysicalApplicationPath);
            SetPageAlignSettings(pagesSettings);
            // Must run after the controls are placed; otherwise cells that are about to receive a
            // control would also get filler content.
            IncludeLineBreakForEmptyRows();
            base.OnInit(e);
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PlaceControlInTargetPosition(int startRow, int startCol, int endRow, int endCol, String align, String vertAlign, Control ctrlToPlace)
        {
            // Positions are 1-based and inclusive. Start (2,1) and end (3,4) put the control in
            // Rows[1].Cells[0] with ColSpan 4 and RowSpan 2. A start position beyond the rows or
            // cells already in tableBody makes the index lookup throw.
            if (Constants.isDebugEnabled) Tracer.LogEntrace(startRow, startCol, endRow, endCol, align, ctrlToPlace.ID);
            int colSpan = endCol - startCol + 1; //calculate no of columns to span for contentPanel
            int rowSpan = endRow - startRow + 1; //calculate no of rows to span for contentPanel
            // Cells covered by the span are hidden so they do not render, keeping indices stable.
            for (int r = startRow - 1; r < endRow; r++)
                for (int c = startCol - 1; c < endCol; c++)
                    if (r != startRow - 1 || c != startCol - 1)
                        tableBody.Rows[r].Cells[c].Visible = false;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].Controls.Add(ctrlToPlace);
            tableBody.Rows[startRow - 1].Cells[startCol - 1].ColSpan = colSpan;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].RowSpan = rowSpan;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].Align = align;
            tableBody.Rows[startRow - 1].Cells[startCol - 1].VAlign = vertAlign;
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Fill cells with no controls when this page is loaded.
        /// </summary>
        private void IncludeLineBreakForEmptyRows()
        {
            // Every cell that got no control during layout gets a non-breaking space, so no cell
            // is emitted empty.
            foreach (HtmlTableRow row in tableBody.Rows)
            {
                foreach (HtmlTableCell cell in row.Cells)
                {
                    if (cell.Controls.Count == 0)
                        cell.InnerHtml = "&nbsp;";
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Dynamically add rows to the base table, ResetPasswordPage.
        /// Creates the table based on the settings and place all the controls in the target position.
        /// </summary>
        private void CreateDynamicTable(int noOfRows, int noOfCols)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(noOfCols, noOfRows);
            if (Constants.isDebugEnabled) Tracer.Log("Starting No of Rows count.", tableBody.Rows.Count);
            // Rows are appended after any rows tableBody already has, while placement indexes from
            // the table's first row.
            for (int i = 0; i < noOfRows; i++)
                tableBody.Rows.Add(this.GetTableRow(noOfCols, noOfRows));
            if (Constants.isDebugEnabled) Tracer.LogExit("Ending No of Rows count.", tableBody.Rows.Count);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Dynamically add rows to the base table, ResetPasswordPage.
        /// Used to create rows dynamically.
        /// </summary>
        /// <param name="noOfCols">Number of Columns that the table.</param>
        /// <param name="noOfRows">Number of Rows that the table.</param>
        /// <returns>
        /// A HtmlTableRow(&lt;tr&gt;) element.
        /// </returns>
        private HtmlTableRow GetTableRow(int noOfCols, int noOfRows)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(noOfCols, noOfRows);
            HtmlTableRow row = new HtmlTableRow();
            // 100.0 / noOfCols keeps the fraction, so 3 columns give 33.333...% each and the
            // widths add up to 100%.
            double cellWidth = 100.0 / noOfCols;
            for (int i = 0; i < noOfCols; i++)
            {
                HtmlTableCell cell = new HtmlTableCell();
                cell.Style.Add(HtmlTextWriterStyle.Width, cellWidth.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%");
                row.Cells.Add(cell);
            }
            // Row height uses the same division, so 4 rows give 25% each and 3 give 33.333...%.
            double rowHeight = 100.0 / noOfRows;
            row.Style.Add(HtmlTextWriterStyle.Height, rowHeight.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%");
            if (Constants.isDebugEnabled) Tracer.LogExit(row.Cells.Count,row.Height);
            return row;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Create new table with specified rows and columns. Also set the alignment and size properties.
        /// Place the required controls in the specified position in the new table.
        /// </summary>
        private void SetSectionSettings(SelfServiceEndUserPageAlignSettings pageSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // The grid is sized from the page settings first, so every section position below
            // refers to cells that already exist.
            CreateDynamicTable(pageSettings.totalRows, pageSettings.totalColumns); // Create rows and columns in the base table.
            foreach (PageSectionPositionSettings pageSectionPosition in pageSettings.avilableSections)
            {
                if (Constants.isDebugEnabled) Tracer.Log(PageSectionPositionSettings.GetXElementFromClass(pageSectionPosition));
                // Each configured section moves its control into its area; a control whose section
                // is not configured is not placed in the grid.
                switch (pageSectionPosition.pageSection) // Based on the Section, controls are placed in the dynamically created rows and columns
                {
                    case PageSections.Content:
                        PlaceControlInTargetPosition(pageSectionPosition.startingRow, pageSectionPosition.startingColumn, pageSectionPosition.endRow, pageSectionPosition.endColumn, pageSectionPosition.horizontalAlign, pageSectionPosition.verticalAlign, panelContent);
                        break;
                    case PageSections.Logo:
                        PlaceControlInTargetPosition(pageSectionPosition.startingRow, pageSectionPosition.startingColumn, pageSectionPosition.endRow, pageSectionPosition.endColumn, pageSectionPosition.horizontalAlign, pageSectionPosition.verticalAlign, imgLogo);
                        break;
                    case PageSections.Title:
                        PlaceControlInTargetPosition(pageSectionPosition.startingRow, pageSectionPosition.startingColumn, pageSectionPosition.endRow, pageSectionPosition.endColumn, pageSectionPosition.horizontalAlign, pageSectionPosition.verticalAlign, lblTitle);
                        break;
                    case PageSections.LogOut:
                        PlaceControlInTargetPosition(pageSectionPosition.startingRow, pageSectionPosition.startingColumn, pageSectionPosition.endRow, pageSectionPosition.endColumn, pageSectionPosition.horizontalAlign, pageSectionPosition.verticalAlign, pnlLogout);
                        break;
                    case PageSections.LanguageBar:
                        PlaceControlInTargetPosition(pageSectionPosition.startingRow, pageSectionPosition.startingColumn, pageSectionPosition.endRow, pageSectionPosition.endColumn, pageSectionPosition.horizontalAlign, pageSectionPosition.verticalAlign, pnlLanguageBar);
                        break;
                    case PageSections.PageTitle:
                        // The page title text is always set, but it is placed only when all four
                        // coordinates are positive, so zero coordinates keep the text without a
                        // grid position.
                        lblPageTitle.Text = pageSettings.title;
                        if (pageSectionPosition.startingRow > 0 && pageSectionPosition.startingColumn > 0 && pageSectionPosition.endRow > 0 && pageSectionPosition.endColumn > 0)
                            PlaceControlInTargetPosition(pageSectionPosition.startingRow, pageSectionPosition.startingColumn, pageSectionPosition.endRow, pageSectionPosition.endColumn, pageSectionPosition.horizontalAlign, pageSectionPosition.verticalAlign, lblPageTitle);
                        break;
                }
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Gets the configured UnlockAccountPage alignment settings and builds the page as per the settings.
        /// </summary>
        /// <param name="pagesAlignSettings">
        /// Page information from the configured UnlockAccountPage settings.
        /// </param>
        private void SetPageAlignSettings(AllEndUserPagesAlignmentSettings pagesAlignSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            var resetPage = Request.Url.AbsolutePath.Substring(Request.Url.AbsolutePath.LastIndexOf
    ('/') + 1).Split('.')[0];
            // Enum.Parse ignores case here but throws when the name is not an AvailablePages
            // member.
            var currentPage = (AvailablePages)Enum.Parse(typeof(AvailablePages), resetPage, true);
            // The layout used is the ResetPassword entry of the page settings; without that entry
            // no grid is built.
            if (pagesAlignSettings.dicPageSettings.ContainsKey(AvailablePages.ResetPassword)) // Check whether settings are available for UnlockAccountPage.aspx
                SetSectionSettings(pagesAlignSettings.dicPageSettings[AvailablePages.ResetPassword]);
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        #region Load Scopes

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadScopes()
        {
            // Fills the scope list and makes sure the session has a default service object. The
            // evaluation mode has one scope, supplied by its service; the multi-scope mode lists
            // every configured scope. The session's remotedObject is created only once, from that
            // service or from the selected or first scope.
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            
            var installStettings = InstallModeSettings.GetClass(Request.PhysicalApplicationPath); //Get the Install mode from the settings.xml. This is useful in scenario where we need both console and web in the same application.
            IUserManagement remoteObject;
            if (installStettings.installMode == InstallationMode.EvaluationMode) // If Web needs to be installed 
            {
                remoteObject = RemotingClient.GetUserManagementInterface();
                Session["remotedObject"] = Session["currentRemoteObject"] = remoteObject;
                Session["currentScope"] = remoteObject.GetScopeDistinguishedName();
                Session["currentScopeDomain"] = remoteObject.GetDomainName();
                // Checking by value keeps a postback from adding the same scope twice.
                if (null == this.DropDownList3.FindItemByValue(Session["currentScope"].ToString()))
                    this.DropDownList3.Items.Add(new RadComboBoxItem(Session["currentScopeDomain"].ToString(), Session["currentScope"].ToString()));
            }
            else
            {
                var settings = RemotingScope.GetRemotingScope();
                foreach (var rempotingServer in settings.remotingScopeDetails) // Enumerate all the 
                {
                    // Duplicates are found by display name, so two configured scopes with the same
                    // name show as one item, the first one listed.
                    if (null == this.DropDownList3.FindItemByText(rempotingServer.scopeDisplayName))
                        this.DropDownList3.Items.Add(new RadComboBoxItem(rempotingServer.scopeDisplayName, RemotingScope.GetRemotingScopeStringFromClass(rempotingServer)));
                    if (Constants.isDebugEnabled) Tracer.Log(rempotingServer.scopeDn);
                }
            }
            // The scope row is hidden when exactly one scope is listed.
            this.scopeRow.Visible = (1 == this.DropDownList3.Items.Count) ? false : true;
            // Created only when the session has no service object yet; later requests reuse it
            // even if another scope is selected.
            if (null == Session["remotedObject"]) // Check if we already have the Remote Object.
            {
                var scope = RemotingScope.GetRemotingScopeDetailsFromXElement(GetSelectedScopeValue());
                Session["currentScope"] = scope.scopeDn;
                Session["currentScopeDomain"] = scope.domain;
                Session["remotedObject"] = RemotingClient.GetUserManagementInterface(scope);
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        private string GetSelectedScopeValue()
        {
            // Falls back to the first item when nothing valid is selected, and to an empty string
            // when the list is empty. With two scopes and no selection, the first scope's value is
            // returned.
            var selected = this.DropDownList3.FindItemByValue(this.DropDownList3.SelectedValue);
            if (null == selected && this.DropDownList3.Items.Count > 0)
                selected = this.DropDownList3.Items[0];
            return null == selected ? String.Empty : selected.Value;
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// This method is invoked to check if Feature is allowed or not, In Case if it isn't allowed, than disasble the Submit button ?
        /// </summary>
        /// <returns>This method returns a boolean 
        /// True if Unlock Account Feature is allowed ?
        /// False if Unlock Account Feature isn't allowed ? 
        /// </returns>
        private bool CheckFeatureAvailability()
        {
            // Reads the unlock feature flag for the session's current scope. When the flag is off,
            // lblDisable is shown and Button1 is disabled; the flag is also returned.
            var remotedObject = (IUserManagement)Session["remotedObject"]; // Get the remote object from the session of page.
            GeneralSettings settingsgen = GeneralSettings.GetClassFromXElement(remotedObject.GetGeneralSettingsXML(Session["currentScope"].ToString())); // Get the general settings from XML through remote object.
            this.lblDisable.Visible = !settingsgen.UnlockAccountFeature;
            this.Button1.Enabled = settingsgen.UnlockAccountFeature;
            return settingsgen.UnlockAccountFeature;
        }
    }
}
