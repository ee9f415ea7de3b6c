/*
 * Drives a mobile enrollment flow in four stages. The user picks a directory scope and signs in,
 * changes an expired password if the service requires it, answers a policy-set number of security
 * questions one at a time, and then submits them. Everything that must survive between postbacks
 * is kept in Session: the remoting service object, scope DN and domain, user name, cached
 * password, policy settings, the ordered question list, the answers so far and the current
 * position. The CommandArgument of btnNext works as a step marker: the Login value runs LogIn,
 * Pwdchng runs ChangePasswordAtLogin, and an empty value runs the question step. Page_Load starts
 * each visit from cleared session values, and once a service object is in session
 * AllEnrollSettings chooses between an already-enrolled message, a policy-changed notice and the
 * question flow. btnEnroll_Click resolves the user's policy again and calls EnrollUser only when
 * that policy still matches the one stored at login.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Web.Configuration;
using System.Threading;
#region USER_DEFINED
using ElreVan.Utilities;
using System.Security;
using ElreVan.ElreVanSystem.Security;
using UserPasswordSelfServiceInterface;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceCommon.Resources;
using CustomWebControls;
#endregion USER_DEFINED

namespace UserAccountManager.User.Mobile
{
    /// <summary>
    /// Mobile page for enrolling security questions and answers
    /// </summary>
    public class Enroll : MobileBase
    {
        #region Controls
        /// <summary>
        /// ASP.NET binds the protected fields below to the server controls with the same IDs in the
        /// page markup, so renaming a field without renaming its control leaves the field null at
        /// run time.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Image imgLogo;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.Label lblEnroll;
        protected System.Web.UI.WebControls.HyperLink hplHome;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdLanguage;
        protected System.Web.UI.WebControls.DropDownList ddlLanguage;
        protected System.Web.UI.WebControls.Button BtnGoLanguage;
        protected System.Web.UI.HtmlControls.HtmlTable tblMessage;
        protected System.Web.UI.WebControls.Label lblError;
        protected System.Web.UI.HtmlControls.HtmlTable tableQuesNum;
        protected System.Web.UI.WebControls.Label lblNoOfQuestion;
        protected System.Web.UI.HtmlControls.HtmlTable tableSummary;
        protected System.Web.UI.HtmlControls.HtmlTable tablelogin;
        protected System.Web.UI.HtmlControls.HtmlTableRow scopeRow;
        protected System.Web.UI.WebControls.Label lblScope;
        protected System.Web.UI.WebControls.DropDownList ddlDomain;
        protected System.Web.UI.WebControls.Label lblUserName;
        protected System.Web.UI.WebControls.TextBox tbUserName;
        protected System.Web.UI.WebControls.Label lblPassword;
        protected System.Web.UI.WebControls.TextBox tbPassword;
        protected System.Web.UI.HtmlControls.HtmlTable tblChange;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label lblCurrentPassword;
        protected System.Web.UI.WebControls.TextBox txtOldPassword;
        protected System.Web.UI.WebControls.Label lblNewPassword;
        protected System.Web.UI.WebControls.TextBox txtNewPassword;
        protected System.Web.UI.WebControls.Label lblConfirmPassword;
        protected System.Web.UI.WebControls.TextBox txtCnfrmNewPassword;
        protected System.Web.UI.HtmlControls.HtmlTableRow rowCaptcha;
        /// <summary>
        /// Captcha on the password-change table. ChangePasswordAtLogin accepts the change when this
        /// control is valid or when it is hidden, so hiding it removes the check.
        /// </summary>
        protected Telerik.Web.UI.RadCaptcha RadCaptchaChange;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.TextBox TextBox4;
        /// <summary>
        /// Other methods reach the rows of this table by position, indexes 0 to 5 (Visibility,
        /// ResetPolicyChangedCondition, SetPolicyChangedCondition, LoadSummary,
        /// SummarizeEnrolledQuestions). Reordering or removing rows in the markup changes what
        /// those methods hide or show, and removing enough rows makes Visibility throw.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTable tableQuesAns;
        protected System.Web.UI.WebControls.Label lblMinAnsLength;
        protected System.Web.UI.WebControls.Label lbl1;
        protected System.Web.UI.WebControls.DropDownList ddlQuestion;
        /// <summary>
        /// Shows a mandatory question as fixed text in place of the dropdown. GetCurrentQuestion
        /// checks its visibility first, so while it is visible its text is the question being
        /// answered.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox tbMandatoryQuestion;
        protected System.Web.UI.WebControls.Button Button1;
        /// <summary>
        /// Row holding tbCustomQuestion. GetCurrentQuestion reads the custom text box only while
        /// this row is visible and no mandatory question is shown.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableRow tableUserQuestion;
        protected System.Web.UI.WebControls.Label label3;
        protected System.Web.UI.WebControls.TextBox tbCustomQuestion;
        protected System.Web.UI.HtmlControls.HtmlTableRow answerRow;
        protected System.Web.UI.WebControls.Label label2;
        /// <summary>
        /// Answer input for the current question. btnNext_Click clears it after each accepted
        /// answer, and it is refilled from the stored answers when the user moves back or forward
        /// over answered questions.
        /// </summary>
        protected CustomWebControls.CustomTextBox ctbAnswer;
        protected System.Web.UI.WebControls.Button btnShowAnswer;
        protected System.Web.UI.HtmlControls.HtmlTableRow tableShowOrHide;
        protected System.Web.UI.WebControls.Button btnSummary;
        /// <summary>
        /// SetCaptchaSettings shows this row from the policy's EnableCaptcha flag. btnBack_Click
        /// and SetPolicyChangedCondition hide it.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableRow captchaRow;
        /// <summary>
        /// OnInit adds the enrollment captcha to this panel on every request. Other methods find it
        /// again through FindControl with the CR.Captcha ID.
        /// </summary>
        protected System.Web.UI.WebControls.Panel pnlCaptcha;
        protected System.Web.UI.WebControls.Label Label1;
        /// <summary>
        /// The enrollment captcha created in OnInit validates the text typed here, and LoadSummary
        /// gives this box the default focus.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox TextBox1;
        /// <summary>
        /// Row with the validation summary. It is shown together with the summary step so captcha
        /// and validator errors are visible.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableRow vasumRow;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected System.Web.UI.HtmlControls.HtmlTableRow buttonRow;
        protected System.Web.UI.WebControls.Button btnBack;
        /// <summary>
        /// Besides moving through the questions, this button carries the step marker in its
        /// CommandArgument, and btnNext_Click branches on that value.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnNext;
        protected System.Web.UI.WebControls.Button btnEnroll;
        protected System.Web.UI.WebControls.HyperLink lnkDesktop;
        #endregion Controls

        /// <summary>
        /// Holds the read-only answer boxes that LoadSummary creates in the current request. It
        /// starts empty on every request because it is an instance field, so btnSummary_Click calls
        /// LoadSummary before toggling these boxes.
        /// </summary>
        private List<CustomTextBox> customTextBoxList = new List<CustomTextBox>();

        #region Page life cycle
        /// <summary>
        /// Page_Load is fired first when the page is opened
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Entry tracing runs only when the debug flag is set, as in every method here.
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());
            // Opens the web.config of the application root so the force-reset setting can be read.
            Configuration oConfig = WebConfigurationManager.OpenWebConfiguration(Request.ApplicationPath);
            //setting forcereset flag
            string strForceReset = string.Empty;
            // A missing key fails when .Value is read on null, and a non-boolean value fails in
            // bool.Parse. In both cases the exception is logged and the page load carries on.
            try
            {
                strForceReset = oConfig.AppSettings.Settings[ResourceHandler.GetTextByKey(CR.AppSettingsForceReset)].Value;
                bool.Parse(strForceReset);
            }
            catch (Exception ex)
            {
                Tracer.LogException(ex);
            }
            string strBGtaskUser = Request.QueryString[ResourceHandler.GetTextByKey(CR.QSReq)];
            // On a first, non-postback request every session value this flow uses is cleared, so a
            // new visit does not inherit login, answers, position or captcha state from an earlier
            // run in the same session.
            if (!Page.IsPostBack)
            {
                // resetting session variables
                Session[ResourceHandler.GetTextByKey(SV.ForceReset)] = null;
                Session[ResourceHandler.GetTextByKey(SV.RemotingObject)] = null;
                Session[ResourceHandler.GetTextByKey(SV.QuesAnsDic)] = null;
                Session[ResourceHandler.GetTextByKey(SV.UIMode)] = null;
                Session[ResourceHandler.GetTextByKey(SV.CaptchaVerified)] = null;
                Session[ResourceHandler.GetTextByKey(SV.GeneralSettings)] = null;
                Session[ResourceHandler.GetTextByKey(SV.CurrentQuestion)] = null;
                Session[ResourceHandler.GetTextByKey(SV.UserName)] = null;
                Session[ResourceHandler.GetTextByKey(SV.ClientAddress)] = null;
                Session[ResourceHandler.GetTextByKey(SV.UserCache)] = null;
                Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)] = null;
                Session[ResourceHandler.GetTextByKey(SV.ImagePath)] = null;
                Session[ResourceHandler.GetTextByKey(SV.Domain)] = null;
                Session[ResourceHandler.GetTextByKey(SV.DomainBase)] = null;
                Session[ResourceHandler.GetTextByKey(SV.LicenseStatus)] = null;
                Session[ResourceHandler.GetTextByKey(SV.Pageaccesspasswordchange)] = null;
                
                // LoadScopes must run before the service check below, because it puts a service
                // object into session (the local one, or one for the first listed scope). SetTitle
                // only fills labels.
                LoadScopes();
                SetTitle();
            }

            // With no service object in session the login form is shown, the question rows are
            // hidden and the step marker is set to First.
            if (Session[ResourceHandler.GetTextByKey(SV.RemotingObject)] == null)
            {
                this.tablelogin.Visible = true;
                this.Visibility();
                this.btnNext.CommandArgument = ResourceHandler.GetTextByKey(BF.First);
            }
            else
            {
                // While the marker still holds the Login value the user has not signed in yet, so
                // the enrolled-state checks in AllEnrollSettings are skipped until LogIn succeeds.
                if (this.btnNext.CommandArgument != ResourceHandler.GetTextByKey(BF.Login))
                {
                    AllEnrollSettings();
                }
            }

            // Visibility hides the scope row. On a first request it is shown again only when there
            // is a real choice, meaning more than one scope in the dropdown.
            if (!IsPostBack)
                scopeRow.Visible = ddlDomain.Items.Count > 1;
        }

        /// <summary>
        /// This method is to create Page header by reading the page alignment settings in the XML file
        /// </summary>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetTitle()
        {
            // The install mode read from the application folder decides where the title and logo
            // come from.
            InstallModeSettings installationMode = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            //if installationMode is done through Wizard Screen, install mode will not be local or network
            if (installationMode.installMode != InstallationMode.EvaluationMode)
            {
                // Directory.GetParent on a path that ends in a separator returns that same folder.
                // With PhysicalApplicationPath "C:\\Sites\\App\\", GetParent gives
                // "C:\\Sites\\App" and .Parent gives "C:\\Sites", so the common settings are read
                // from the folder above the application.
                WebCommonSettings webCommonSettings = WebCommonSettings.GetClass(Directory.GetParent(Request.PhysicalApplicationPath).Parent.FullName);
                if (webCommonSettings != null)
                {
                    this.lblTitle.Text = webCommonSettings.title;

                    //Image Imgload
                    if (!string.IsNullOrEmpty(webCommonSettings.imagePath))
                        imgLogo.ImageUrl = ResourceHandler.GetTextByKey(G.ImageUrl) + webCommonSettings.imagePath;
                    else
                        imgLogo.Visible = false;

                }
                //set page title alignment
                AllEndUserPagesAlignmentSettings objPageAlignment = AllEndUserPagesAlignmentSettings.GetClass(Request.PhysicalApplicationPath);
                // Without alignment settings the Enroll subtitle keeps its markup text.
                if (objPageAlignment == null)
                    return;
                // The dictionary indexer throws KeyNotFoundException if the alignment settings
                // have no entry for the Enroll page.
                SelfServiceEndUserPageAlignSettings objEnrollment = objPageAlignment.dicPageSettings[AvailablePages.Enroll];
                this.lblEnroll.Text = objEnrollment.title;

            }
            else
            {
                // In evaluation mode the default suite title is used only when the label is still
                // empty, so a title already set in markup or restored from view state is kept.
                if (string.IsNullOrEmpty(lblTitle.Text))
                    this.lblTitle.Text = Constants.ElreVanPasswordResetSuite;
                else
                    this.lblTitle.Text = this.lblTitle.Text;
            }
           
        }
        #endregion., Page life cycle
        #region All Enroll Settings

        /// <summary>
        /// Reads QueryString values and call corresponding methods
        /// </summary>
                /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AllEnrollSettings()
        {
            // Login controls and the language picker are hidden at this point, so the language can
            // only be changed before the user signs in.
            tablelogin.Visible = false;
            this.lblError.Visible = false;
            tdLanguage.Visible = false;

            UserPasswordSelfServiceCommon.ServiceCodes strErrCode;

            //Check user is already enrolled
            object password;
            // Returns the stored enrollment data for the signed-in user, or null when none is
            // stored. It sets strErrCode to Err_PolicyChanged when the stored answer count differs
            // from the policy's question count.
            password = CheckEnrolledUser(out strErrCode);

            if (Constants.isDebugEnabled) Tracer.Log("Errorcode returned from CheckEnrolledUser", strErrCode.ToString());

            // When the QSReq query value is present, the policy-changed notice and the
            // already-enrolled message are both skipped, and the user is led into the question
            // flow even with stored answers.
            string strBGtaskUser = Request.QueryString[ResourceHandler.GetTextByKey(CR.QSReq)];
            if (!this.Page.IsPostBack)
            {

                // On a non-postback request the answer position and list are reset, so question
                // entry starts at the first question.
                Session[ResourceHandler.GetTextByKey(SV.StartIndex)] = null;
                Session[ResourceHandler.GetTextByKey(SV.QuesAnsList)] = null;


            }
            // Stored answers that no longer match the policy's count stop the flow here with a
            // notice and a disabled Next. No questions are offered.
            if (strErrCode == ServiceCodes.Err_PolicyChanged && string.IsNullOrEmpty(strBGtaskUser))
            {
                this.SetPolicyChangedCondition();
                if (Constants.isDebugEnabled) Tracer.Log("Errorcode returned from CheckEnrolledUser");
                return;
            }
            else if (Constants.isDebugEnabled) Tracer.Log("Policy already changed");
            // Shows again the question rows and button row that an earlier policy-changed render
            // may have hidden, before the question flow or summary is set up.
            this.ResetPolicyChangedCondition();

            // A user with stored enrollment data gets the already-enrolled message instead of the
            // questions. SummarizeEnrolledQuestions does this only on a postback.
            if ((null != password) && string.IsNullOrEmpty(strBGtaskUser))
            {
                if (Constants.isDebugEnabled) Tracer.Log("Enrollment data found for the user");
                // The stored data is parsed into a question-to-answer map, and its keys, the
                // question texts, are passed on.
                QuestionsAndAnswers objQnA = QuestionsAndAnswers.LoadQuestionsAndAnswers(password.ToString());
                this.SummarizeEnrolledQuestions(objQnA.questionsAndAnswers.Keys.ToList<string>());
            }
            else
            {
                if (Constants.isDebugEnabled) Tracer.Log("Asking for Enrollment :");
                // Sets up the question step. The first question is loaded only once per session
                // run, as guarded inside Initialize.
                Initialize();
            }
            
        }

        /// <summary>
        /// Method used to Hide and unhide the fields
        /// </summary>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Visibility()
        {
            // Hides all six rows of the question table so only the login controls show. The table
            // must have at least six rows or the indexer throws.
            this.tableQuesAns.Rows[0].Visible = false;
            this.tableQuesAns.Rows[1].Visible = false;
            this.tableQuesAns.Rows[2].Visible = false;
            this.tableQuesAns.Rows[3].Visible = false;
            this.tableQuesAns.Rows[4].Visible = false;
            this.tableQuesAns.Rows[5].Visible = false;
            this.tableQuesNum.Visible = false;
            this.tableSummary.Visible = false;
            this.tableUserQuestion.Visible = false;
            scopeRow.Visible = false;
            this.tableShowOrHide.Visible = false;
            this.btnBack.Visible = false;
            this.btnEnroll.Visible = false;
        }

        #region /// <summary> 10.01.13
        /// <summary>
        /// if multiple domain is configured it reads all the domain scope and loads into combo
        /// And set default domain
        /// </summary>
        /// <return></return>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadScopes()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // load from config files will be uses in local, here the configuration already updated in the server not loaded from the config file
            InstallModeSettings installationMode = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
            // In evaluation mode a single local service is used. Its scope DN and domain go into
            // session straight away, so the default-scope block below is skipped.
            IUserManagement service;
            if (installationMode.installMode == InstallationMode.EvaluationMode)
            {
                service = RemotingClient.GetUserManagementInterface();
                Session[ResourceHandler.GetTextByKey(SV.RemotingObject)] = service; //local
                Session[ResourceHandler.GetTextByKey(SV.DomainBase)] = service.GetScopeDistinguishedName();
                Session[ResourceHandler.GetTextByKey(SV.Domain)] = service.GetDomainName(); // in local mode it is the DN!
                // The item is added only when it is not found already, so reloading on a later
                // request does not add a second copy. Its text is the Domain value and its value
                // is the DomainBase value.
                if (this.ddlDomain.Items.FindByValue(Session[ResourceHandler.GetTextByKey(SV.Domain)].ToString()) == null)
                    this.ddlDomain.Items.Add(new ListItem(Session[ResourceHandler.GetTextByKey(SV.Domain)].ToString(), Session[ResourceHandler.GetTextByKey(SV.DomainBase)].ToString()));
            }
            else
            {
                // In other modes one item is added per configured remoting scope. The display name
                // is the item text, and the value is a serialized scope that
                // GetRemotingScopeDetailsFromXElement turns back into details in ChangeDomain,
                // LogIn, ChangePasswordAtLogin and btnNext_Click.
                foreach (RemotingScopeDetails scope in RemotingScope.GetRemotingScope().remotingScopeDetails)
                {
                    if (this.ddlDomain.Items.FindByText(scope.scopeDisplayName) == null)
                        this.ddlDomain.Items.Add(new ListItem(scope.scopeDisplayName, RemotingScope.GetRemotingScopeStringFromClass(scope)));

                    if (Constants.isDebugEnabled) Tracer.Log(scope.scopeDn);
                }
            }

            RemotingScopeDetails objRemotingScope;
            // Without a scope chosen (the local service above sets one), the list's first scope.
            if (Session[ResourceHandler.GetTextByKey(SV.DomainBase)] == null)
            {
                // With nothing chosen yet the dropdown's selected value is its first item, so the
                // details, the domain and a service bound to the first listed scope are taken from
                // it.
                objRemotingScope = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);
                Session[ResourceHandler.GetTextByKey(SV.UserName)] = ddlDomain.SelectedValue;
                Session[ResourceHandler.GetTextByKey(SV.Domain)] = objRemotingScope.domain;
                Session[ResourceHandler.GetTextByKey(SV.RemotingObject)] = RemotingClient.GetUserManagementInterface(objRemotingScope);
            }
            // The service now in session, local or scope-bound, supplies the scope DN used to load
            // the general settings.
            IUserManagement objUserManagement = (IUserManagement)Session[ResourceHandler.GetTextByKey(SV.RemotingObject)];
            string strScopeDn = objUserManagement.GetScopeDistinguishedName();
            // CurrentScopeDN is set through the type name, so it is one value shared by every
            // request and session in the application. LogIn, ChangePasswordAtLogin and
            // ChangeDomain read or overwrite it.
            Constants.CurrentScopeDN = strScopeDn;
            GeneralSettings objGeneralSettings = GeneralSettings.GetClassFromXElement(objUserManagement.GetGeneralSettingsXML(strScopeDn));

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            // The language list comes from the general settings of the scope that was just picked.
            LoadLanguagesToDropDownList(objGeneralSettings);
        }


        /// <summary>
        /// Populates Language combo with supported languages
        /// </summary>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadLanguagesToDropDownList(GeneralSettings generalSettings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // Clearing first lets ChangeDomain call this again to replace the list with the new
            // scope's languages instead of adding to it.
            ddlLanguage.Items.Clear();

            if (generalSettings.installationMode == InstallationMode.EvaluationMode)
            {
                // supportedLanguages is a semicolon-separated list of codes. Codes missing from
                // AllLanguages are skipped, so "en-US;xx" with an unknown "xx" gives a single
                // item. The item text is the language name and the value is the code.
                string[] languages = generalSettings.supportedLanguages.Split(';');
                foreach (string languageCode in languages)
                {
                    if (!(GeneralSettings.AllLanguages.ContainsKey(languageCode)))
                        continue;
                    ListItem listItem = new ListItem();
                    listItem.Text = GeneralSettings.AllLanguages[languageCode];
                    listItem.Value = languageCode;
                    ddlLanguage.Items.Add(listItem);
                }
            }
            else
            {
                string[] languages = generalSettings.supportedLanguages.Split(';');
                foreach (string languageCode in languages)
                {
                    if (!(GeneralSettings.AllLanguages.ContainsKey(languageCode)))
                        continue;
                    ListItem listItem = new ListItem();
                    listItem.Text = GeneralSettings.AllLanguages[languageCode];
                    listItem.Value = languageCode;
                    ddlLanguage.Items.Add(listItem);
                }
            }

            // The picker cell is shown only when there are at least two languages to choose from.
            tdLanguage.Visible = ddlLanguage.Items.Count > 1;

            // Restores the language stored by the language handlers before Server.Transfer. A
            // stored code that this scope does not offer is ignored and the first item stays
            // selected.
            if (Session[ResourceHandler.GetTextByKey(SV.DefaultLang)] != null)
            {
                if (Constants.isDebugEnabled) Tracer.Log("Selecting the Session Value" + Session[ResourceHandler.GetTextByKey(SV.DefaultLang)].ToString());
                if (ddlLanguage.Items.FindByValue(Session[ResourceHandler.GetTextByKey(SV.DefaultLang)].ToString()) != null)
                    ddlLanguage.SelectedValue = Session[ResourceHandler.GetTextByKey(SV.DefaultLang)].ToString();
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }


        #endregion
        /// <summary>
        /// Login method used to validates user and loads the settings to begin enrollment.
        /// </summary>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool LogIn()
        {
            Boolean flag = false;
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            string strDomain = string.Empty;
            string strScopeDn = string.Empty;
            // The general settings are read for the shared CurrentScopeDN, and their install mode
            // decides whether the service is rebound to the scope selected in the dropdown.
            IUserManagement service = (IUserManagement)Session[ResourceHandler.GetTextByKey(SV.RemotingObject)];
            GeneralSettings objGeneralSettings = GeneralSettings.GetClassFromXElement(service.GetGeneralSettingsXML(Constants.CurrentScopeDN));
            NewSelfUpdateManagement objSelfUpdate = null;
            if (InstallationMode.EvaluationMode != objGeneralSettings.installationMode)
            {
                // Outside evaluation mode, the service, domain and scope DN are all taken from the
                // scope currently selected in the dropdown, not from the service already in
                // session.
                RemotingScopeDetails objRemotingScope = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);
                service = RemotingClient.GetUserManagementInterface(objRemotingScope);
                strDomain = objRemotingScope.domain;
                strScopeDn = objRemotingScope.scopeDn;
            }
            else
            {
                // In evaluation mode the local service in session supplies its own domain name and
                // scope DN.
                strDomain = service.GetDomainName();
                strScopeDn = service.GetScopeDistinguishedName();
            }

            // It should Login with the Domain attached or Configuration can have "scope" string and the same in DB to identify
            ServiceCodes strStatusCode = ServiceCodes.ErrServiceFailed;
            ServiceCodes strErrCode = ServiceCodes.ErrServiceFailed;
            // These values are written before authentication, so the user name, client address and
            // cached password are in session even when the login below fails.
            Session[ResourceHandler.GetTextByKey(SV.Pageaccesspasswordchange)] = ResourceHandler.GetTextByKey(CR.UserPage);
            // The client's address that the enrolment sends on (btnEnroll_Click).
            Session[ResourceHandler.GetTextByKey(SV.ClientAddress)] = Request.UserHostAddress;
            Session[ResourceHandler.GetTextByKey(SV.UserName)] = tbUserName.Text.Trim();
            // The password is stored as a SecureString. btnEnroll_Click turns it back into a
            // string for EnrollUser.
            Session[ResourceHandler.GetTextByKey(SV.UserCache)] = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetSecureStringFromPasswordString(tbPassword.Text);
           
            // && binds tighter than ||, so this reads as (domain present and authenticated) or
            // status equals PasswordChangeAtNextLogonSet. A user whose password must change counts
            // as signed in even when IsAuthenticatedUser returns false. With an empty domain the
            // call is skipped, the status stays ErrServiceFailed, and the else branch runs.
            if (!string.IsNullOrEmpty(strDomain) && service.IsAuthenticatedUser(tbUserName.Text.Trim(), strDomain, tbPassword.Text,ref strStatusCode)||strStatusCode==UserPasswordSelfServiceCommon.ServiceCodes.PasswordChangeAtNextLogonSet)
            
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("Authentication Success");

                // Resolves the user's policy as an XML string. The parsed settings become the
                // session copy that ComparePolicies later checks against a new resolution.
                string strPolicyPattern = service.ResolvePolicyForUser(tbUserName.Text.Trim(), strScopeDn, strDomain, out strErrCode);
                GeneralSettings.GetClassFromXElement(service.GetGeneralSettingsXML(strScopeDn));

                SelfServicePolicySettings objSSPSettings;
                objSSPSettings = SelfServicePolicySettings.GetClassFromXElement(strPolicyPattern);
                // A policy that cannot be parsed, or a null result, fails the login with the
                // policy error text even though the credentials were accepted.
                if (objSSPSettings != null)
                {
                    Session[ResourceHandler.GetTextByKey(SV.RemotingObject)] = service;
                    Session[ResourceHandler.GetTextByKey(SV.UserName)] = tbUserName.Text.Trim();
                    Session[ResourceHandler.GetTextByKey(SV.UserCache)] = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetSecureStringFromPasswordString(tbPassword.Text);
                    Session[ResourceHandler.GetTextByKey(SV.DomainBase)] = strScopeDn;
                    Session[ResourceHandler.GetTextByKey(SV.Domain)] = strDomain;
                    Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)] = objSSPSettings;
                    Session[ResourceHandler.GetTextByKey(SV.GeneralSettings)] = objSelfUpdate;
                    // CheckLicense returns a status per licensed feature. The error code it sets
                    // is stored under its own session key.
                    Session[ResourceHandler.GetTextByKey(SV.LicenseStatus)] = service.CheckLicense(out strErrCode);
                    Session[ResourceHandler.GetTextByKey(SV.LicenseStatusCode)] = strErrCode;
                    
                    string strStrLangQS = Request.QueryString[ResourceHandler.GetTextByKey(QS.Lang)];

                    // For a required password change, the login table is swapped for the change
                    // table and the marker becomes Pwdchng, so the next Next click runs
                    // ChangePasswordAtLogin instead of loading questions.
                    if ((ServiceCodes.PasswordChangeAtNextLogonSet == strStatusCode) )
                    {
                        tablelogin.Visible = false;
                        tblChange.Visible = true;
                        btnNext.CommandArgument = ResourceHandler.GetTextByKey(BF.Pwdchng);
                    }
                    // True in both cases. btnNext_Click reads the marker to tell whether a
                    // password change comes next.
                    flag = true;
                }
                else
                {
                    lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss);
                    this.lblError.Visible = true;
                    this.lblError.Text = GetGlobalResourceObject(CR.ExResource, CR.LblExPolicyS1).ToString();
                }

            }
            else
            {
                // Failed authentication shows the authentication error and returns false, so
                // btnNext_Click stops and the login form stays.
                lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss1);
                this.lblError.Visible = true;
                this.lblError.Text = GetGlobalResourceObject(CR.ExResource, CR.LblExAUTH1).ToString();
            }

            return flag;
        }
        /// <summary>
        /// Method to Change password during Login
        /// </summary>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ChangePasswordAtLogin()
        {
            Boolean flag = false;
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // When a shown captcha is not valid, no check runs and the method returns false
            // without setting a message here.
            if ((RadCaptchaChange.IsValid) || (!RadCaptchaChange.Visible))
            {
                // All three password boxes must be filled, otherwise the method stops with a local
                // error message.
                if (string.IsNullOrEmpty(txtOldPassword.Text) || string.IsNullOrEmpty(txtNewPassword.Text) || string.IsNullOrEmpty(txtCnfrmNewPassword.Text))
                {
                    lblError.Text = GetLocalResourceObject(CR.LblExpwdnull).ToString();
                    lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss);
                    lblError.Visible = true;
                    return false;

                }

                // string.Equals compares ordinally and with case, so "Secret1" and "secret1" count
                // as a mismatch.
                if (txtNewPassword.Text.Equals(txtCnfrmNewPassword.Text))
                {
                    // These session values were written by LogIn. If they are missing, ToString on
                    // null throws.
                    string strUserName = Session[ResourceHandler.GetTextByKey(SV.UserName)].ToString();
                    string strScopeDn = Session[ResourceHandler.GetTextByKey(SV.DomainBase)].ToString();
                    string strDomain = Session[ResourceHandler.GetTextByKey(SV.Domain)].ToString();

                    IUserManagement obj = (IUserManagement)Session[ResourceHandler.GetTextByKey(SV.RemotingObject)];
                    SelfServicePolicySettings objSelfServicePolicySettings = (SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)];

                    ServiceCodes code = ServiceCodes.NONE;
                    // The policy is resolved again for this call. Its XML is handed to
                    // ChangePassword, and the parsed copy replaces the session policy on success.
                    string policyPattern = obj.ResolvePolicyForUser(strUserName, strScopeDn, strDomain, out code);
                    SelfServicePolicySettings selSettings = SelfServicePolicySettings.GetClassFromXElement(policyPattern);
                    Object errMessage = null;

                    //changing method to refresh cache
                    string strClientAddress = Request.UserHostAddress;
                    // The change is sent with the current request's client address and the
                    // selected language. The outcome comes back through code and errMessage.
                    bool boolResult = obj.ChangePassword(strScopeDn, strDomain, policyPattern, strUserName, txtOldPassword.Text, txtNewPassword.Text, strClientAddress, ddlLanguage.SelectedValue, out code, out errMessage);

                    GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(obj.GetGeneralSettingsXML(Constants.CurrentScopeDN));

                    //To get agent id                
                    string strDecideParameter = string.Empty;
                    // As in LogIn, outside evaluation mode the service, domain and scope DN are
                    // rebuilt from the selected dropdown scope. In evaluation mode the current
                    // service supplies them.
                    if (InstallationMode.EvaluationMode != generalSettings.installationMode)
                    {
                        RemotingScopeDetails objRemotingScope = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);
                        obj = RemotingClient.GetUserManagementInterface(objRemotingScope);
                        strDomain = objRemotingScope.domain;
                        strDecideParameter = objRemotingScope.scopeDn;
                    }
                    else
                    {
                        strDomain = obj.GetDomainName();
                        strDecideParameter = obj.GetScopeDistinguishedName();
                    }

                    GeneralSettings objGeneralSettings = GeneralSettings.GetClassFromXElement(obj.GetGeneralSettingsXML(strDecideParameter));
                    // On success the session is refreshed with the new password as a SecureString,
                    // so btnEnroll_Click later passes the new password to EnrollUser, not the
                    // expired one.
                    if (boolResult)
                    {
                        flag = true;
                        Session[ResourceHandler.GetTextByKey(SV.RemotingObject)] = obj;
                        Session[ResourceHandler.GetTextByKey(SV.UserName)] = tbUserName.Text.Trim();
                        Session[ResourceHandler.GetTextByKey(SV.UserCache)] = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetSecureStringFromPasswordString(txtNewPassword.Text);
                        Session[ResourceHandler.GetTextByKey(SV.DomainBase)] = strDecideParameter;
                        Session[ResourceHandler.GetTextByKey(SV.Domain)] = strDomain;
                        Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)] = selSettings;
                        Session[ResourceHandler.GetTextByKey(SV.LicenseStatus)] = obj.CheckLicense(out code);
                        Session[ResourceHandler.GetTextByKey(SV.LicenseStatusCode)] = code;

                        string strStrLangQS = Request.QueryString[ResourceHandler.GetTextByKey(QS.Lang)];
                    }
                    else
                    {
                        lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss);
                        this.lblError.Visible = true;
                        this.lblError.Text = errMessage.ToString();

                    }

                    if (Constants.isDebugEnabled)
                        Tracer.Log("return", new object[] { boolResult });
                }
                else
                {
                    // Mismatched new and confirm passwords show the mismatch text and leave flag
                    // false.
                    lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss);

                    this.lblError.Visible = true;
                    this.lblError.Text = ResourceHandler.GetTextByKey(CR.Pwdconf);
                    if (Constants.isDebugEnabled)
                        Tracer.Log("New Password and Confirm Password are not same");

                }

            }
            return flag;
        }
        /// <summary>
        /// Dropdown creation when domains are more than 1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlDomain_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds the session service to the new scope, then shows the scope row only while
            // there is more than one scope.
            ChangeDomain();
            scopeRow.Visible = ddlDomain.Items.Count > 1;
        }

        protected void BtnGoDomain_Click(object sender, EventArgs e)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChangeDomain()
        {
            //while retriving back the object - create the remoting object and is session , after the calculation is complete
            RemotingScopeDetails objRemotingScope = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);
            Session[ResourceHandler.GetTextByKey(SV.DomainBase)] = objRemotingScope.scopeDn;
            Session[ResourceHandler.GetTextByKey(SV.Domain)] = objRemotingScope.domain;
            Constants.CurrentScopeDN = objRemotingScope.scopeDn;
            // A service bound to the new scope replaces the one in session, and the language list
            // is reloaded from that scope's general settings.
            IUserManagement service = RemotingClient.GetUserManagementInterface(objRemotingScope);

            Session[ResourceHandler.GetTextByKey(SV.RemotingObject)] = service;
            LoadLanguagesToDropDownList(GeneralSettings.GetClassFromXElement(service.GetGeneralSettingsXML(objRemotingScope.scopeDn)));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckFeatureEnability()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            IUserManagement service = (IUserManagement)Session[ResourceHandler.GetTextByKey(SV.RemotingObject)];
            // General settings are read for the session's scope DN. When the Enrollement feature
            // is off, the login and question tables are hidden and the feature error is shown.
            GeneralSettings objGeneralSettings = GeneralSettings.GetClassFromXElement(service.GetGeneralSettingsXML(Session[ResourceHandler.GetTextByKey(SV.DomainBase)].ToString()));

            if (!objGeneralSettings.EnrollementFeature)
            {
                this.tablelogin.Visible = false;
                this.tableQuesAns.Visible = false;
                this.lblNoOfQuestion.Visible = false;
                this.lblError.Visible = true;
                lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss);
                this.lblError.Text = GetGlobalResourceObject(CR.ExResource, CR.LblFeatureErr).ToString();
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetPolicyChangedCondition()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // Shows the question table and rows 0, 1, 3 and 4 with Next enabled. Row 2 keeps
            // whatever visibility it already had. Back and Enroll stay hidden until a later step
            // shows them.
            tableQuesAns.Visible = true;
            lblNoOfQuestion.Visible = false;

            tableQuesAns.Rows[0].Visible = true;
            tableQuesAns.Rows[1].Visible = true;
            tableQuesAns.Rows[3].Visible = true;
            tableQuesAns.Rows[4].Visible = true;
            buttonRow.Visible = true;
            btnBack.Visible = false;
            btnEnroll.Visible = false;
            btnNext.Enabled = true;

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetPolicyChangedCondition()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();

            // Shows the policy-changed message, hides the question rows, validation summary,
            // captcha and summary toggle, and disables Next, so the user cannot answer questions
            // under the new policy here.
            lblError.Visible = true;
            lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss);
            lblError.Text = GetGlobalResourceObject(CR.ExResource, CR.LblPolicyChanged).ToString();
            tableQuesAns.Visible = true;
            tableQuesAns.Rows[0].Visible = false;
            tableQuesAns.Rows[1].Visible = false;
            tableQuesAns.Rows[3].Visible = false;
            tableQuesAns.Rows[4].Visible = false;
            captchaRow.Visible = false;
            tableQuesAns.Rows[2].Visible = false;
            btnBack.Visible = false;
            btnEnroll.Visible = false;
            btnNext.Enabled = false;
            vasumRow.Visible = false;
            btnSummary.Visible = false;
            buttonRow.Visible = true;
            lblNoOfQuestion.Visible = false;


            // Builds a message row: request text, a link to the ByPassPage target, and a closing
            // note. It is added to tblMessage in code, so it exists only in this response and is
            // not rebuilt on postback.
            HyperLink RequestLink = new HyperLink();
            RequestLink.Text = GetLocalResourceObject(CR.LblConnect).ToString() + ResourceHandler.GetTextByKey(BF.HTMLBreak); ;
            RequestLink.NavigateUrl = ResourceHandler.GetTextByKey(CR.ByPassPage);

            System.Web.UI.WebControls.Label lblPwdRequest = new System.Web.UI.WebControls.Label();
            lblPwdRequest.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss2);
            lblPwdRequest.Text = GetLocalResourceObject(CR.LblPwdRequest).ToString() + ResourceHandler.GetTextByKey(BF.HTMLBreak);
            System.Web.UI.WebControls.Label lblModifyDone = new System.Web.UI.WebControls.Label();
            lblModifyDone.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss3);
            lblModifyDone.Text = GetLocalResourceObject(CR.LblAsmodifyDone).ToString(); ;

            HtmlTableRow htmlTrow3 = new HtmlTableRow();
            HtmlTableCell htmlTcell5 = new HtmlTableCell();
            // ColSpan 2 makes the single cell span the two columns of a message table row.
            htmlTcell5.ColSpan = 2;
            htmlTcell5.Align = ResourceHandler.GetTextByKey(CR.AlignCenter);
            htmlTcell5.Controls.Add(lblPwdRequest);
            htmlTcell5.Controls.Add(RequestLink);
            htmlTcell5.Controls.Add(lblModifyDone);
            htmlTrow3.Cells.Add(htmlTcell5);

            this.tblMessage.Rows.Add(htmlTrow3);
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<QuestionDetails> GetOrderedQuestions(Questions questions)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            string strLang = string.Empty;
            // The language is picked in three steps: the current culture if the question set has
            // it, then the default-language key, then the first key in the set. For culture
            // "fr-FR" with only the default language and "de" present, the default is used. An
            // empty set makes the [0] index throw.
            if (questions.questionDic.ContainsKey(Thread.CurrentThread.CurrentCulture.Name))
                strLang = Thread.CurrentThread.CurrentCulture.Name;
            else if (questions.questionDic.ContainsKey(ResourceHandler.GetTextByKey(CR.DefaultLang)))
                strLang = ResourceHandler.GetTextByKey(CR.DefaultLang);
            else
                strLang = questions.questionDic.Keys.ToList<string>()[0];

            if (Constants.isDebugEnabled) Tracer.Log("Current Language in GetOrderedQuestions method of Enroll.aspx::", strLang);
            List<QuestionDetails> listQns = new List<QuestionDetails>();
            List<QuestionDetails> listMainQns = new List<QuestionDetails>();
            int i = 0;
            if (Constants.isDebugEnabled) Tracer.Log("Current Language in GetOrderedQuestions method of Enroll.aspx::", strLang);
            // i tracks the position in the chosen language's list. A question with empty text
            // takes the entry at the same position in the EnDefaultLang list, which must exist and
            // have at least as many entries.
            foreach (QuestionDetails qn in questions.questionDic[strLang])
            {
                QuestionDetails newquestion = null;
                if (string.IsNullOrEmpty(qn.question))
                    newquestion = questions.questionDic[ResourceHandler.GetTextByKey(CR.EnDefaultLang)][i];
                else
                    newquestion = qn;

                // The mandatory flag is read from the chosen-language entry, even when the text
                // came from the default-language list.
                if (qn.isManadatory)
                    listQns.Add(newquestion);
                else
                    listMainQns.Add(newquestion);

                i++;
            }
            // Mandatory questions come first and the others follow, each group in its configured
            // order. For [A optional, B mandatory, C optional, D mandatory] the result is [B, D,
            // A, C].
            listQns.AddRange(listMainQns);
            // The ordered list is kept in session. GetQuestionInfo, CheckCustomQuestions and
            // CheckMandatoryQuestionsAnswered all look questions up in it.
            Session[ResourceHandler.GetTextByKey(SV.CurrentQuestion)] = listQns;
            if (Constants.isDebugEnabled) Tracer.LogExit(listQns.Count);
            return listQns;
        }
        /// <summary>
        /// Method to load the starting questions
        /// </summary>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Initialize()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            SelfServicePolicySettings objSelfService = (SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)];
            lblNoOfQuestion.Visible = true;
            tableQuesAns.Visible = true;
            tableQuesAns.Rows[0].Visible = true;
            tableQuesAns.Rows[1].Visible = true;
            vasumRow.Visible = false;
            btnSummary.Visible = false;
            buttonRow.Visible = true;
            btnNext.Visible = true;
            string strStrLangQS = Request.QueryString[ResourceHandler.GetTextByKey(QS.Lang)];


            // UIMode marks the first question loaded (the GET clears it); StartIndex stays empty until
            // the first Next, so reading it here reloaded the list over the user's choice.
            if (Session[ResourceHandler.GetTextByKey(SV.UIMode)] == null)
            {
                LoadFirstQuestion();
                // Once UIMode is set, later postbacks in the same run skip LoadFirstQuestion. The
                // first-request branch of Page_Load clears it again.
                Session[ResourceHandler.GetTextByKey(SV.UIMode)] = ResourceHandler.GetTextByKey(CR.UseeEnrollMode);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Object CheckEnrolledUser(out ServiceCodes code)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Object obj = null;
            // The code stays NONE unless stored answers are found and their count differs from the
            // policy.
            code = ServiceCodes.NONE;
            IUserManagement service = (IUserManagement)Session[ResourceHandler.GetTextByKey(SV.RemotingObject)];

            SelfServicePolicySettings settings = (SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)];

            // Validating Last Updated Time of Policy Settings
            string strLastModifiedtime = SelfServicePolicySettings.GetXElementFromClass(settings).ToString();

            // The lookup runs only when both the scope DN and the domain are in session. Otherwise
            // null comes back and the user is treated as not enrolled.
            if (Session[ResourceHandler.GetTextByKey(SV.DomainBase)] != null && Session[ResourceHandler.GetTextByKey(SV.Domain)] != null)
            {
                // The user name and domain are turned into a directory DN, and the enrollment
                // attribute is read from that entry.
                string userDN = service.GetUserDNFromUserName(Session[ResourceHandler.GetTextByKey(SV.UserName)].ToString(), Session[ResourceHandler.GetTextByKey(SV.Domain)].ToString());
                obj = service.LoadFromActiveDirectory(userDN, Constants.UserEnrollDataID, Constants.ClassStoreAttribute);
                if (obj != null)
                {
                    QuestionsAndAnswers objQnA = QuestionsAndAnswers.LoadQuestionsAndAnswers(obj.ToString());
                    // Only the number of answers is compared. Stored 3 and policy 5 gives
                    // Err_PolicyChanged, while replaced question texts with the same count pass.
                    // The stored data is returned in both cases.
                    if (objQnA.questionsAndAnswers.Count != settings.noOfQuestions)
                        code = ServiceCodes.Err_PolicyChanged;
                }
                if (Constants.isDebugEnabled)
                    Tracer.Log("Self Loaded using UserClassAttribute and UserEnrollmentDataID from Store");
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
            return obj;
        }

        /// <summary>
        /// Method is used to load the first question from the configuration settings
        /// </summary>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadFirstQuestion()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            SelfServicePolicySettings objSelfservice = (SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)];
            // The policy's question set is stored as an XML string and is parsed here.
            Questions config = Questions.GetClassFromXmlString(objSelfservice.Questions);

            // Clearing first means reloading never stacks a second copy of the list.
            ddlQuestion.Items.Clear();
            bool flag = false;
            // Mandatory questions come first in this order. Optional ones go into the dropdown,
            // and ListItemCollection.Contains matches by text and value, so a text listed twice is
            // added once.
            foreach (QuestionDetails objQuestionDetails in GetOrderedQuestions(config))
            {
                if (!objQuestionDetails.isManadatory)
                {
                    ListItem listItem = new ListItem(objQuestionDetails.question, objQuestionDetails.question);
                    if (!(ddlQuestion.Items.Contains(listItem)))
                    {
                        ddlQuestion.Items.Add(listItem);
                    }
                }
                else if (!flag)
                {
                    flag = true;
                    tbMandatoryQuestion.Text = objQuestionDetails.question;
                    // The tooltip shows the minimum-length text followed by the question's minimum
                    // answer length.
                    tbMandatoryQuestion.ToolTip = (ResourceHandler.GetTextByKey(CR.Minlength) + objQuestionDetails.minAnswerLength); ;
                    tbMandatoryQuestion.Visible = true;
                    ddlQuestion.Visible = false;
                }

            }
            // When the policy allows custom questions, a custom entry is added with the CustQsn
            // text and the UserQsnSelectDefault value. That value is not a configured question, so
            // GetQuestionInfo treats it as custom, and ShowQuestionInfo compares with it to leave
            // the custom text box empty.
            if (0 < objSelfservice.noOfCustomQuestions)
            {
                ListItem listItem = new ListItem(GetLocalResourceObject(CR.CustQsn).ToString(), GetLocalResourceObject(CR.UserQsnSelectDefault).ToString());
                if (!(ddlQuestion.Items.Contains(listItem)))
                {
                    ddlQuestion.Items.Add(listItem);
                }
            }

            // Selecting index 0 gives a defined current item even when the dropdown is hidden
            // behind a mandatory question.
            ddlQuestion.SelectedIndex = 0;


            // Clearing the captcha flag means the captcha has to be passed again in this run.
            Session[ResourceHandler.GetTextByKey(SV.CaptchaVerified)] = null;
            tableQuesAns.Visible = true;
            lblNoOfQuestion.Visible = true;
            // The counter is formatted with position 1 and the policy's total question count.
            lblNoOfQuestion.Text = string.Format(GetLocalResourceObject(CR.LblNoOfQsnText).ToString(), 1, objSelfservice.noOfQuestions).ToString();
            btnBack.Visible = false;
            tableUserQuestion.Visible = false;
            lblError.Text = string.Empty;
            lblError.Visible = false;
            btnNext.Visible = true;

            // Sets up the rows, the minimum-length label and the dropdown selection for the
            // question that GetCurrentQuestion reports: the mandatory text if shown, otherwise the
            // dropdown value.
            ShowQuestionInfo(GetCurrentQuestion());
            this.btnShowAnswer.Visible = objSelfservice.showPassword;

            // Pressing Enter submits Next, and the cursor starts in the answer box.
            this.Form.DefaultButton = this.btnNext.UniqueID;
            this.Form.DefaultFocus = this.ctbAnswer.UniqueID;

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Question selection from the drop down list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlQuestion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(ddlQuestion.SelectedValue);
            // Shows the details of the newly picked question. Picking the custom entry turns on
            // the custom question row.
            ShowQuestionInfo(ddlQuestion.SelectedValue);
            this.Form.DefaultButton = this.btnNext.UniqueID;
            this.Form.DefaultFocus = this.ctbAnswer.UniqueID;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Click event for the go button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BtnGoQuestion_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(ddlQuestion.SelectedValue);
            // Same result as changing the dropdown selection, for browsers that do not post back
            // on change.
            ShowQuestionInfo(ddlQuestion.SelectedValue);
            this.Form.DefaultButton = this.btnNext.UniqueID;
            this.Form.DefaultFocus = this.ctbAnswer.UniqueID;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        /// <summary>
        /// Gets the question currently shown
        /// </summary>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetCurrentQuestion()
        {
            string strCurrentQn = string.Empty;
            // Priority order: a shown mandatory question, then the custom question text, then the
            // dropdown value. An empty custom box gives "", which ValidateQuestionAnswer rejects.
            if (tbMandatoryQuestion.Visible)
                strCurrentQn = tbMandatoryQuestion.Text;
            else if (tableUserQuestion.Visible)
                strCurrentQn = tbCustomQuestion.Text;
            else
                strCurrentQn = ddlQuestion.SelectedValue;

            return strCurrentQn;
        }

        /// <summary>
        /// Method to load the custom question
        /// </summary>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckCustomQuestions()
        {
            // Counts how many answered questions are custom and takes every answered question out
            // of the dropdown. The count decides whether the custom entry is still offered.
            OrderedDictionary objQnADictionary = (OrderedDictionary)Session[ResourceHandler.GetTextByKey(SV.QuesAnsDic)];
            SelfServicePolicySettings objSelfservice = (SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)];
            List<QuestionDetails> objQuestionDetails = (List<QuestionDetails>)Session[ResourceHandler.GetTextByKey(SV.CurrentQuestion)];

            int i = 0;
            if (objQnADictionary != null)
                foreach (DictionaryEntry entry in objQnADictionary)
                {
                    // An answered key not found among the configured questions (case-insensitive)
                    // is custom. A configured question counts as custom only when GetQuestionInfo
                    // says so, which happens when its configured minimum length is -1.
                    bool isCustomQsn = true;
                    foreach (QuestionDetails configQsn in objQuestionDetails)
                        if (configQsn.question.Equals(entry.Key.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            bool dummy;
                            bool isCustom;
                            GetQuestionInfo(entry.Key.ToString(), out dummy, out isCustom);

                            if (isCustom)
                                i++;

                            isCustomQsn = false;
                            break;
                        }

                    if (isCustomQsn)
                        i++;

                    // Each answered question is removed from the dropdown so it cannot be picked
                    // twice. Any exception from the removal is swallowed.
                    try { ddlQuestion.Items.Remove(ddlQuestion.Items.FindByValue(entry.Key.ToString())); }
                    catch { }
                }

            // The custom entry is looked up by its placeholder value, as set in LoadFirstQuestion
            // and below.
            string strCustomQues = GetLocalResourceObject(CR.UserQsnSelectDefault).ToString();
            ListItem listItemCustomQues = ddlQuestion.Items.FindByValue(strCustomQues);

            //Displaying the Custom Qus Text box if the total number of questions is greater than the number of custom questions.
            if (objSelfservice.noOfCustomQuestions > i)
            {
                // When the entry is already present it is left as it is and the method returns.
                if (listItemCustomQues != null)
                    return;
                listItemCustomQues = new ListItem(strCustomQues, strCustomQues);
                ddlQuestion.Items.Add(listItemCustomQues);
            }
            else
            {
                if (listItemCustomQues != null)
                {
                    ddlQuestion.Items.Remove(listItemCustomQues);
                }
            }
        }
        /// <summary>
        /// Method to get the information regarding current question like min no of letter etc
        /// </summary>
        /// <returns>minAnswerLength</returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int GetQuestionInfo(string question, out bool isMandary, out bool isCustomQsn)
        {
            // -1 marks "not found". A question missing from the configured list is treated as
            // custom.
            isMandary = false;
            int minAnswerLength = -1;
            isCustomQsn = false;
            List<QuestionDetails> objQuestionDetails = (List<QuestionDetails>)Session[ResourceHandler.GetTextByKey(SV.CurrentQuestion)];
            SelfServicePolicySettings objSSPSettings = (SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)];
            // The show-answer button follows the policy's showPassword flag every time question
            // details are read.
            btnShowAnswer.Visible = objSSPSettings.showPassword;

            // The comparison is case-insensitive. If two entries match, the last one decides the
            // flags and the length.
            foreach (QuestionDetails qn in objQuestionDetails)
                if (qn.question.Equals(question, StringComparison.InvariantCultureIgnoreCase))
                {
                    isMandary = qn.isManadatory;
                    minAnswerLength = qn.minAnswerLength;
                }

            // For an unknown question, such as text typed by the user, the policy's
            // customQuestionMinAnsLength is the minimum and isCustomQsn is true.
            if (-1 == minAnswerLength)
            {
                minAnswerLength = objSSPSettings.customQuestionMinAnsLength;
                isCustomQsn = true;
            }

            return minAnswerLength;
        }
        /// <summary>
        /// Displays the questions in the textbox or dropdownlist
        /// </summary>
        /// <param name="currentQsn"></param>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowQuestionInfo(string currentQsn)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(currentQsn);
            bool isMandatory = false;
            bool isCustomQsn = false;
            // The minimum length label is built from the local MininCharLabel text followed by the
            // number.
            int minAnsLength = GetQuestionInfo(currentQsn, out isMandatory, out isCustomQsn);
            this.lblMinAnsLength.Text = this.GetLocalResourceObject(CR.MininCharLabel) + minAnsLength.ToString();
            this.lblMinAnsLength.CssClass = ResourceHandler.GetTextByKey(CR.LabelCss);

            // The row for the current question type is shown: custom text row, fixed mandatory
            // text, or the dropdown.
            tableUserQuestion.Visible = isCustomQsn;
            ddlQuestion.Visible = !isMandatory;
            tbMandatoryQuestion.Visible = isMandatory;
            // Runs before the dropdown selection below, so answered questions are already gone
            // from the list and the custom entry is added or removed.
            CheckCustomQuestions();

            //  Displaying the Min. no of character entry label for Mandatory Questions also
            if (isMandatory)
            {
                if (Constants.isDebugEnabled) Tracer.Log("Forcing Text Box Value. Not Throgh Drop Down List");
                // Mandatory questions get an extra line under the minimum-length text, and their
                // text is placed in the fixed box.
                this.lblMinAnsLength.Text += (ResourceHandler.GetTextByKey(BF.HTMLBreak) + this.GetLocalResourceObject(CR.MandatoryQsnLabel));
                tbMandatoryQuestion.Text = currentQsn;
            }
            else if (isCustomQsn)
            {
                // AddItem selects the item whose value is the CustQsn text, inserting it at the
                // top if there is none.
                AddItem(GetLocalResourceObject(CR.CustQsn).ToString());
                // The placeholder value means no custom question has been typed yet, so the box is
                // cleared. Any other text, for example a custom question visited again with Back,
                // is put into the box.
                if (!(String.Equals(GetLocalResourceObject(CR.UserQsnSelectDefault).ToString(), currentQsn, StringComparison.InvariantCultureIgnoreCase)))
                    tbCustomQuestion.Text = currentQsn;
                else
                    tbCustomQuestion.Text = string.Empty;
            }
            else
                AddItem(currentQsn);

            // Back is offered only once at least one question has been passed, meaning StartIndex
            // is present and above 0.
            this.btnBack.Visible = Session[ResourceHandler.GetTextByKey(SV.StartIndex)] != null && 0 < (int)Session[ResourceHandler.GetTextByKey(SV.StartIndex)];

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        /// <summary>
        /// Sets the drop down list value
        /// </summary>
        /// <param name="question"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddItem(string question)
        {
            // A question not in the list, such as one taken out after it was answered, is inserted
            // at the top so it can be shown while being edited.
            ListItem iteam = ddlQuestion.Items.FindByValue(question);
            if (iteam == null)
            {
                iteam = new ListItem(question, question);
                ddlQuestion.Items.Insert(0, iteam);
            }
            // A DropDownList cannot render with more than one selected item, so the old selection
            // is cleared before the new one is set.
            ddlQuestion.ClearSelection();
            iteam.Selected = true;
        }

        /// <summary>
        /// Validates the answer length
        /// </summary>
        /// <param name="answer"></param>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ValidateQuestionAnswer(string question, string answer, bool nextClick)
        {
            bool isValidQuestion = true;
            bool isMandatory = false;
            bool isCustomQsn = false;
            this.lblError.Text = string.Empty;
            // When the check does not come from a Next click, an empty answer is accepted without
            // further checks.
            if (!nextClick && string.IsNullOrEmpty(answer))
                return true;
            int minAnswerLength = GetQuestionInfo(question, out isMandatory, out isCustomQsn);

            // A custom question with empty text is rejected before the answer is checked.
            if (string.IsNullOrEmpty(question) && isCustomQsn)
            {
                this.lblError.Visible = true;
                lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss3);
                this.lblError.Text = GetLocalResourceObject(CR.WmsgUserQsn).ToString();
                return false;
            }
            // The answer must be at least the minimum length. With a minimum of 4, "abc" fails and
            // the message is formatted with the answer label and 4.
            if (answer.Length < minAnswerLength)
            {
                this.lblError.Visible = true;
                lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss2);
                this.lblError.Text = string.Format(ResourceHandler.GetTextByKey(CR.LblAnsLenth), this.GetLocalResourceObject(CR.LblAnswer), minAnswerLength);
                isValidQuestion = false;
            }
            else if (!((SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)]).allowSameAnswers)
            {
                // When the policy forbids repeated answers, the answer is compared
                // case-insensitively with the answers to the other questions. Its own stored
                // answer is left out, so saving a question again with the same answer is not
                // flagged.
                OrderedDictionary dictionary = (OrderedDictionary)Session[ResourceHandler.GetTextByKey(SV.QuesAnsDic)];
                foreach (DictionaryEntry entry in dictionary)
                {
                    if ((!entry.Key.ToString().Equals(question, StringComparison.InvariantCultureIgnoreCase)) && (answer.Equals(entry.Value.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                    {
                        this.lblError.Visible = true;
                        this.lblError.Text = this.GetLocalResourceObject(CR.WmsgQsnUnique).ToString();
                        isValidQuestion = false;
                    }
                }
            }
            return isValidQuestion;

        }
        /// <summary>
        /// Loads UI and settings for answering the next question
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnNext_Click(object sender, EventArgs e)
        {
            // Starts from the service in session. On the login step it is replaced below by one
            // bound to the selected scope, or by the local one.
            IUserManagement objSelf = this.Session[ResourceHandler.GetTextByKey(SV.RemotingObject)] as IUserManagement;

            // On the login step the service, domain and scope DN are set from the current scope
            // choice. The feature and licence are checked, then the user name, then the user's own
            // licence, before LogIn runs.
            if (this.tablelogin.Visible)
            {

                InstallModeSettings installationMode = InstallModeSettings.GetClass(Request.PhysicalApplicationPath);
                //SettingDomain according to settings
                if (installationMode.installMode != InstallationMode.EvaluationMode)
                {
                    RemotingScopeDetails objRemotingScope = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlDomain.SelectedValue);
                    objSelf = RemotingClient.GetUserManagementInterface(objRemotingScope);
                    Session[ResourceHandler.GetTextByKey(SV.Domain)] = objRemotingScope.domain;
                    Session[ResourceHandler.GetTextByKey(SV.DomainBase)] = objRemotingScope.scopeDn;
                }
                else
                {
                    objSelf = RemotingClient.GetUserManagementInterface();
                    Session[ResourceHandler.GetTextByKey(SV.DomainBase)] = objSelf.GetScopeDistinguishedName();
                    Session[ResourceHandler.GetTextByKey(SV.Domain)] = objSelf.GetDomainName(); // this is the domain DN when set at local settings
                }
                Session[ResourceHandler.GetTextByKey(SV.RemotingObject)] = objSelf;

                // Verify License First
                if (!ValidateLicense())
                {
                    // Each early return recomputes the scope row, because Visibility hid it and
                    // the user must still be able to switch scope.
                    this.scopeRow.Visible = this.ddlDomain.Items.Count > 1;

                    return;
                }
                else if (string.IsNullOrEmpty(this.tbUserName.Text))
                {
                    this.lblError.Visible = true;
                    lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss);
                    this.lblError.Text = GetGlobalResourceObject(CR.ExResource, CR.LblExAUTH6).ToString();
                    this.lblError.Visible = true;
                    this.scopeRow.Visible = this.ddlDomain.Items.Count > 1;

                    return;
                }
                else
                {
                    UserPasswordSelfServiceCommon.ServiceCodes  strErrorCode = UserPasswordSelfServiceCommon.ServiceCodes.NONE;
                    // Checks the user against the PasswordSelfService licence for the session
                    // scope and domain. The error text is looked up in the global resources under
                    // the enum name of the returned code.
                    if (!objSelf.IsLicensedUser(tbUserName.Text.Trim(), Session[ResourceHandler.GetTextByKey(SV.DomainBase)].ToString(), Session[ResourceHandler.GetTextByKey(SV.Domain)].ToString(), LicenseFeatureTypes.PasswordSelfService, out strErrorCode))
                    {
                        // Next stays enabled for other failures but is disabled when the licence
                        // does not apply to this user.
                        btnNext.Enabled = (strErrorCode != ServiceCodes.Err_LicenseNotApplicableForUser);
                        lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss2);
                        this.lblError.Text = GetGlobalResourceObject(CR.ExResource, ((object)strErrorCode).ToString()).ToString();
                        this.lblError.Visible = true;
                        this.scopeRow.Visible = this.ddlDomain.Items.Count > 1;
                        return;
                    }
                }
            }

            // LogIn either leaves the Pwdchng marker for a password change, or the flow continues:
            // enrollment settings load and the marker is cleared so the next click answers
            // questions.
            if (this.btnNext.CommandArgument == ResourceHandler.GetTextByKey(BF.Login))
            {
                if (!LogIn())
                    return;
                else if (this.btnNext.CommandArgument != ResourceHandler.GetTextByKey(BF.Pwdchng))
                {
                    AllEnrollSettings();
                    this.btnNext.CommandArgument = "";
                }

            }


            else if (this.btnNext.CommandArgument == ResourceHandler.GetTextByKey(BF.Pwdchng))
            {
                // After a successful password change, the enrollment settings load, the change
                // table is hidden and the marker is cleared.
                if (!ChangePasswordAtLogin())
                    return;
                else
                {
                    AllEnrollSettings();
                    this.tblChange.Visible = false;
                    this.btnNext.CommandArgument = "";

                }
            }
            else
            {
                // The question step. The marker is cleared so later clicks stay in this branch.
                this.btnNext.CommandArgument = "";


                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace();

                this.Form.DefaultButton = this.btnNext.UniqueID;
                this.Form.DefaultFocus = this.ctbAnswer.UniqueID;

                List<QuestionDetails> objCurrentQuestion = (List<QuestionDetails>)Session[ResourceHandler.GetTextByKey(SV.CurrentQuestion)];

                SelfServicePolicySettings objSSPSetting = (SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)];

                // StartIndex is the position, counted from 0, of the question being answered. It
                // is 0 before the first answer is saved.
                int iCurrentIndex = 0;

                if (Session[ResourceHandler.GetTextByKey(SV.StartIndex)] != null)
                    iCurrentIndex = (int)Session[ResourceHandler.GetTextByKey(SV.StartIndex)];

                OrderedDictionary qnaDictionary = (OrderedDictionary)Session[ResourceHandler.GetTextByKey(SV.QuesAnsDic)];
                // The answer list is created on the first Next and kept in session, keyed by
                // question text in the order answered.
                if (qnaDictionary == null)
                {
                    qnaDictionary = new OrderedDictionary();
                    Session[ResourceHandler.GetTextByKey(SV.QuesAnsDic)] = qnaDictionary;
                }

                string currentQn = GetCurrentQuestion();

                // nextClick is true, so an empty answer is checked against the minimum length
                // instead of being accepted.
                if (!ValidateQuestionAnswer(currentQn, ctbAnswer.Text, true))
                {
                    if (Constants.isDebugEnabled)
                        Tracer.LogExit(ResourceHandler.GetTextByKey(BF.QuestionLenghtFail));
                    this.btnBack.Visible = iCurrentIndex > 0;
                    return;
                }

                // At the end of the list a new answer is appended. A position below Count means
                // the user went back and is resaving an earlier answer, handled in the else
                // branch.
                if (iCurrentIndex >= qnaDictionary.Count)
                {
                    // OrderedDictionary created without a comparer matches keys case-sensitively.
                    // An exact duplicate is refused with a message, which also keeps Add from
                    // throwing on it.
                    if (qnaDictionary.Contains(currentQn))
                    {
                        lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss3);
                        lblError.Text = ResourceHandler.GetTextByKey(CR.LblQuesInvalid);//"Question is already answered. Please change the Question";
                        this.btnBack.Visible = iCurrentIndex > 0;
                        return;
                    }
                    qnaDictionary.Add(currentQn, ctbAnswer.Text);
                    iCurrentIndex++;
                    Session[ResourceHandler.GetTextByKey(SV.QuesAnsDic)] = qnaDictionary;
                    ctbAnswer.Text = string.Empty;
                    Session[ResourceHandler.GetTextByKey(SV.StartIndex)] = iCurrentIndex;
                    // With 3 required questions, saving the third answer makes Count 3, so the
                    // summary and captcha are shown in place of another question.
                    if (qnaDictionary.Count == objSSPSetting.noOfQuestions)
                    {
                        LoadSummary();
                        SetCaptchaSettings(objSSPSetting, pnlCaptcha.FindControl(ResourceHandler.GetTextByKey(CR.Captcha)) as Telerik.Web.UI.RadCaptcha);
                        vasumRow.Visible = true;//goto sumarize
                    }
                    else
                    {
                        string question = string.Empty;
                        // The answered question leaves the dropdown, and the first remaining item
                        // becomes the default next choice.
                        ListItem item = ddlQuestion.Items.FindByValue(currentQn);
                        if (item != null)
                        {
                            ddlQuestion.Items.Remove(item);
                            ddlQuestion.ClearSelection();
                        }
                        if (ddlQuestion.Items.Count > 0)
                            ddlQuestion.Items[0].Selected = true;

                        tbCustomQuestion.Text = string.Empty;
                        CheckCustomQuestions();
                        // The method returns true when every mandatory question is answered. The
                        // dropdown choice is then shown; otherwise the first unanswered mandatory
                        // question is shown.
                        if (CheckMandatoryQuestionsAnswered(out question))
                            question = ddlQuestion.SelectedValue;
                        ShowQuestionInfo(question);
                    }

                }
                else
                {
                    // Resaving after Back: with answers [Q1, Q2, Q3] and StartIndex 1, the old key
                    // is Q2 and the position moves to 2.
                    string[] strQuestions = qnaDictionary.Keys.Cast<string>().ToArray<string>();
                    string oldQuestion = strQuestions[iCurrentIndex];
                    iCurrentIndex++;
                    Session[ResourceHandler.GetTextByKey(SV.StartIndex)] = iCurrentIndex;
                    // A changed question replaces the old key at the same position (index
                    // iCurrentIndex - 1), so the order is kept. Insert throws ArgumentException if
                    // the new text is already a key elsewhere. An unchanged question only gets its
                    // answer overwritten.
                    if (!currentQn.Equals(oldQuestion, StringComparison.InvariantCultureIgnoreCase))
                    {
                        qnaDictionary.Remove(oldQuestion);
                        qnaDictionary.Insert(iCurrentIndex - 1, currentQn, ctbAnswer.Text);

                    }
                    else
                        qnaDictionary[currentQn] = ctbAnswer.Text;

                    Session[ResourceHandler.GetTextByKey(SV.QuesAnsDic)] = qnaDictionary;
                    ctbAnswer.Text = string.Empty;

                    // Passing the last position opens the summary again, with the toggle button
                    // text set to SumHide.
                    if (iCurrentIndex == objSSPSetting.noOfQuestions)
                    {
                        LoadSummary();
                        SetCaptchaSettings(objSSPSetting, pnlCaptcha.FindControl(ResourceHandler.GetTextByKey(CR.Captcha)) as Telerik.Web.UI.RadCaptcha);
                        vasumRow.Visible = true;
                        btnSummary.Text = ResourceHandler.GetTextByKey(CR.SumHide);
                    }
                    else
                    {
                        ListItem item = ddlQuestion.Items.FindByValue(currentQn);
                        if (item != null)
                        {
                            ddlQuestion.Items.Remove(item);
                        }

                        // While answers beyond this position exist, the next saved question is
                        // shown with its answer filled in, so the user can step forward through
                        // earlier answers.
                        if (qnaDictionary.Count > iCurrentIndex)
                        {
                            oldQuestion = qnaDictionary.Keys.Cast<string>().ToArray<string>()[iCurrentIndex];
                            ShowQuestionInfo(oldQuestion);
                            ctbAnswer.Text = qnaDictionary[oldQuestion].ToString();
                        }
                        else
                        {
                            // Past the saved answers, a fresh question is offered: the first
                            // unanswered mandatory one, or else the first dropdown item.
                            CheckCustomQuestions();
                            string question = string.Empty;
                            ddlQuestion.ClearSelection();
                            if (ddlQuestion.Items.Count > 0)
                                ddlQuestion.Items[0].Selected = true;

                            if (CheckMandatoryQuestionsAnswered(out question))
                                question = ddlQuestion.SelectedValue;
                            ShowQuestionInfo(question);
                        }
                    }
                }
                // Back is offered after every handled Next. The counter shows position plus one,
                // so StartIndex 2 of 5 is shown as question 3 of 5.
                this.btnBack.Visible = true;
                this.lblNoOfQuestion.Text = string.Format(this.GetLocalResourceObject(CR.LblNoOfQsnText).ToString(), iCurrentIndex + 1, objSSPSetting.noOfQuestions).ToString();
                if (Constants.isDebugEnabled)
                    Tracer.LogExit();
            }
        }

        /// <summary>
        /// Test method to test the set of questions are answered
        /// </summary>
        /// <param name="Question"></param>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        bool CheckMandatoryQuestionsAnswered(out string question)
        {
            Tracer.LogEntrace();
            bool status = true;
            question = string.Empty;
            // Walks the session question list, which has mandatory questions first, and returns
            // false with the first mandatory question that has no answer key, using a
            // case-sensitive key match. When all are answered it returns true and question stays
            // empty.
            List<QuestionDetails> objCurrentQuestion = (List<QuestionDetails>)Session[ResourceHandler.GetTextByKey(SV.CurrentQuestion)];

            SelfServicePolicySettings objSSPSetting = (SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)];

            OrderedDictionary qnaDictionary = (OrderedDictionary)Session[ResourceHandler.GetTextByKey(SV.QuesAnsDic)];
            foreach (QuestionDetails objQuestionDetail in objCurrentQuestion)
            {
                if (objQuestionDetail.isManadatory && !qnaDictionary.Contains(objQuestionDetail.question))
                {
                    status = false;
                    question = objQuestionDetail.question;
                    Tracer.LogExit(status, question);
                    return false;
                }
            }
            Tracer.LogExit(status, question);
            return true;
        }

        /// <summary>
        /// Loads summary page with user entered questions and answers 
        /// </summary>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadSummary()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // On the summary, Enter submits Enroll and the cursor starts in the captcha text box.
            this.Form.DefaultButton = this.btnEnroll.UniqueID;
            this.Form.DefaultFocus = this.TextBox1.UniqueID;
            btnNext.Visible = false;
            btnEnroll.Visible = true;
            tableQuesAns.Visible = true;

            SelfServicePolicySettings objSSPSettings = (SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)];

            // The summary's show/hide toggle appears only when the policy allows showing answers.
            // The per-question show button is hidden.
            btnSummary.Visible = objSSPSettings.showPassword;
            btnShowAnswer.Visible = false;
            buttonRow.Visible = true;
            lblNoOfQuestion.Visible = false;
            tableSummary.Visible = true;

            // The header row with the question and answer titles is inserted at index 0, above any
            // rows from the markup.
            HtmlTableRow htmlRow = new HtmlTableRow();
            htmlRow.BorderColor = ResourceHandler.GetTextByKey(CR.BorderBrown);

            HtmlTableCell htmlCell1 = new HtmlTableCell();
            Label lblQuestion = new Label();
            lblQuestion.Font.Bold = true;
            lblQuestion.CssClass = ResourceHandler.GetTextByKey(CR.LabelCss);
            lblQuestion.Text = this.GetLocalResourceObject(CR.WmsgQuestion).ToString();
            htmlCell1.Controls.Add(lblQuestion);

            HtmlTableCell htmlResCell1 = new HtmlTableCell();
            Label lblResultQuestion = new Label();
            lblResultQuestion.Text = GetLocalResourceObject(CR.LblResultQuestion).ToString();
            lblResultQuestion.Font.Bold = true;
            lblResultQuestion.CssClass = ResourceHandler.GetTextByKey(CR.LabelCss);
            htmlResCell1.Controls.Add(lblResultQuestion);

            htmlRow.Cells.Add(htmlCell1);
            htmlRow.Cells.Add(htmlResCell1);
            htmlRow.Visible = true;
            this.tableSummary.Rows.Insert(0, htmlRow);
            OrderedDictionary dictionary = (OrderedDictionary)Session[ResourceHandler.GetTextByKey(SV.QuesAnsDic)];

            // Answer rows are inserted from index 1 in the order answered, between the header and
            // the markup rows.
            int i = 1;
            foreach (DictionaryEntry entry in dictionary)
            {
                HtmlTableRow htmlRow1 = new HtmlTableRow();
                HtmlTableCell htmlCell = new HtmlTableCell();
                Label label = new Label();
                label.Text = entry.Key.ToString();
                label.CssClass = ResourceHandler.GetTextByKey(CR.LabelCss1);
                htmlCell.Align = ResourceHandler.GetTextByKey(CR.LeftJustified);
                htmlCell.Controls.Add(label);

                //Textbox Setting
                HtmlTableCell htmlAnswerCell = new HtmlTableCell();
                // Each answer is shown read-only in password mode. The box is recorded in
                // customTextBoxList so btnSummary_Click can switch it to plain text.
                CustomTextBox textbox = new CustomTextBox();
                textbox.CssClass = ResourceHandler.GetTextByKey(CR.LabelCss2);
                textbox.TextMode = TextBoxMode.Password;
                textbox.ReadOnly = true;
                textbox.Text = entry.Value.ToString();
                customTextBoxList.Add(textbox);
                htmlAnswerCell.Controls.Add(textbox);

                htmlRow1.Cells.Add(htmlCell);
                htmlRow1.Cells.Add(htmlAnswerCell);
                htmlRow1.Visible = true;
                // These rows are built in code, so they are gone on the next postback.
                // btnEnroll_Click and btnSummary_Click call this method again to rebuild them.
                this.tableSummary.Rows.Insert(i, htmlRow1);
                i++;
            }

            // The question input rows 0 to 3 are hidden while the summary shows.
            tableQuesAns.Rows[0].Visible = false;
            tableQuesAns.Rows[1].Visible = false;
            tableQuesAns.Rows[2].Visible = false;
            tableQuesAns.Rows[3].Visible = false;
            // The validation summary row is hidden here. Callers that need it make it visible
            // again after this call.
            vasumRow.Visible = false; if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        /// <summary>
        /// Toggles the textmode like normal question UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnShowAnswer_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            // The button text tells the current state: the Show text means answers are hidden, so
            // the box switches to plain text and the label becomes Hide.
            if (btn.Text.Equals(GetLocalResourceObject(CR.LblShow).ToString()))
            {
                this.ctbAnswer.TextMode = TextBoxMode.SingleLine;
                btn.Text = GetLocalResourceObject(CR.LblHide).ToString();
            }

            else
            {
                this.ctbAnswer.TextMode = TextBoxMode.Password;
                btn.Text = GetLocalResourceObject(CR.LblShow).ToString();
            }

            // The question details are applied again so rows, label and dropdown stay right for
            // the question being answered.
            ShowQuestionInfo(GetCurrentQuestion());
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        /// <summary>
        ///  Back button event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnBack_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            this.Form.DefaultButton = this.btnNext.UniqueID;
            this.Form.DefaultFocus = this.ctbAnswer.UniqueID;
            this.lblError.Text = string.Empty;
            captchaRow.Visible = false;
            // Unboxes the stored position. Back is only shown when StartIndex is set and above 0,
            // so this path expects a value here.
            int iCurrentIndex = (int)Session[ResourceHandler.GetTextByKey(SV.StartIndex)];

            List<QuestionDetails> objCurrentQuestion = (List<QuestionDetails>)Session[ResourceHandler.GetTextByKey(SV.CurrentQuestion)];

            SelfServicePolicySettings objSSPSetting = (SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)];
            OrderedDictionary qnaDictionary = (OrderedDictionary)Session[ResourceHandler.GetTextByKey(SV.QuesAnsDic)];

            string strcurrentqn = GetCurrentQuestion();
            // Steps back one position. From StartIndex 2 it goes to 1, and the second saved
            // question is shown with its answer filled in. Any text typed in the answer box
            // without pressing Next is discarded.
            iCurrentIndex--;
            Session[ResourceHandler.GetTextByKey(SV.StartIndex)] = iCurrentIndex;
            // Back hides itself once the first question is reached.
            btnBack.Visible = iCurrentIndex > 0;
            string[] strQuestions = qnaDictionary.Keys.Cast<string>().ToArray<string>();
            string oldQuestion = strQuestions[iCurrentIndex];
            ShowQuestionInfo(strQuestions[iCurrentIndex]);
            ctbAnswer.Text = qnaDictionary[oldQuestion].ToString();
            lblNoOfQuestion.Visible = true;
            // The counter is set again to the new position plus one.
            lblNoOfQuestion.Text = string.Format(this.GetLocalResourceObject(CR.LblNoOfQsnText).ToString(), iCurrentIndex + 1, objSSPSetting.noOfQuestions).ToString();
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnEnroll_Click(object sender, EventArgs e)
        {

            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            object model = null;
            // EnrollUser and the policy check change this code. Its final value picks the message
            // shown.
            ServiceCodes code = ServiceCodes.Enabled;
            IUserManagement service = (IUserManagement)Session[ResourceHandler.GetTextByKey(SV.RemotingObject)];

            Dictionary<LicenseFeatureTypes, LicenseStatus> dictLicenseStatus = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session[ResourceHandler.GetTextByKey(SV.LicenseStatus)];

            string strBGtaskUser = Request.QueryString[ResourceHandler.GetTextByKey(CR.QSReq)];
            try
            {
                bool.Parse(strBGtaskUser);
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled) Tracer.LogException(ex);
            }


            SelfServicePolicySettings objSSPSetting = (SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)];
            // The captcha options are applied again from the policy before validation, so the
            // control added in OnInit matches this user's policy settings.
            SetCaptchaSettings(objSSPSetting, pnlCaptcha.FindControl(ResourceHandler.GetTextByKey(CR.Captcha)) as Telerik.Web.UI.RadCaptcha);


            // IsValid reflects the validators run for this postback, including the enrollment
            // captcha added in OnInit.
            if (this.Page.IsValid)
            {
                // Copies the answers in order into the plain question-to-answer map that
                // EnrollUser takes.
                OrderedDictionary dictionary = (OrderedDictionary)this.Session[ResourceHandler.GetTextByKey(SV.QuesAnsDic)];
                Dictionary<string, string> qstAndAnsPairs = new Dictionary<string, string>();

                foreach (DictionaryEntry entry in dictionary)
                    // Dictionary<question,answer>
                    qstAndAnsPairs.Add(entry.Key.ToString(), entry.Value.ToString());

                // The client address captured at login is sent as well as the address of this
                // request.
                string strClientAddress = this.Session[ResourceHandler.GetTextByKey(SV.ClientAddress)].ToString();


                // The policy is resolved again now, so a change made while the user was answering
                // is noticed.
                string policyPattern = service.ResolvePolicyForUser(Session[ResourceHandler.GetTextByKey(SV.UserName)].ToString(), Session[ResourceHandler.GetTextByKey(SV.DomainBase)].ToString(), Session[ResourceHandler.GetTextByKey(SV.Domain)].ToString(), out code);


                SelfServicePolicySettings detailedPolicySettings = SelfServicePolicySettings.GetClassFromXElement(policyPattern);
                // if there is any changeman in the polciy for the user and the question and answer are changed then with the new policy user should choose the questions and policy accordingly

                if (ComparePolicies(detailedPolicySettings, objSSPSetting))
                {
                    // only if the polciy stays unchanged then he can enroll
                    string strCachedPassword = string.Empty;
                    // The password cached at login, or the new one after a password change, is
                    // read back from its SecureString. It is empty when no cache exists.
                    if (Session[ResourceHandler.GetTextByKey(SV.UserCache)] != null)
                        strCachedPassword = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetPasswordStringFromSecureString((SecureString)Session[ResourceHandler.GetTextByKey(SV.UserCache)]);

                    // On success the question table and counter are hidden and the answers and
                    // position are cleared, so a later postback cannot send them again.
                    if (service.EnrollUser(policyPattern, qstAndAnsPairs, Session[ResourceHandler.GetTextByKey(SV.Domain)].ToString(), Session[ResourceHandler.GetTextByKey(SV.UserName)].ToString(), strCachedPassword, Request.UserHostAddress, Session[ResourceHandler.GetNullorEmptyTextByKey(SV.DomainBase)].ToString(), strClientAddress, ddlLanguage.SelectedValue, ref code, ref model))
                    {
                        this.tableQuesAns.Visible = false;
                        this.lblNoOfQuestion.Visible = false;
                        this.lblError.Visible = true;
                        lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss1);
                        Session[ResourceHandler.GetTextByKey(SV.QuesAnsDic)] = null;
                        Session[ResourceHandler.GetTextByKey(SV.StartIndex)] = null;
                    }
                }
                else
                    code = ServiceCodes.Err_PolicyChanged; // ERROR - PolicyChanged


                // The message is built from the returned model and code by GetErrorMessages,
                // followed by an HTML break. It is set for both success and failure.
                this.lblError.Text = GetErrorMessages(model, code) + ResourceHandler.GetTextByKey(BF.HTMLBreak);
               
                // An expired licence replaces that message with the local service error and hides
                // the questions.
                if (code == ServiceCodes.Err_LicenseExpired)
                {
                    this.tableQuesAns.Visible = false;
                    this.lblNoOfQuestion.Visible = false;
                    //Code for License Expired
                    this.lblError.Text = this.GetLocalResourceObject(CR.ServiceErrMsg).ToString(); ;
                    lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss);
                }

            }
            else
            {
                // When validation fails, for example a wrong captcha, the summary rows built in
                // code are rebuilt and the validation summary and Back are shown, so the user can
                // try again or go back.
                this.LoadSummary();
                vasumRow.Visible = true;
                this.btnBack.Visible = true;
            }
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnSummary_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.Log("btnSummary: Click", "");
            // Rebuilds the summary first, which fills customTextBoxList with this request's answer
            // boxes, before their mode is set.
            LoadSummary();
            SelfServicePolicySettings objSSPSetting = (SelfServicePolicySettings)Session[ResourceHandler.GetTextByKey(SV.SelfServiceSetting)];

            SetCaptchaSettings(objSSPSetting, pnlCaptcha.FindControl(ResourceHandler.GetTextByKey(CR.Captcha)) as Telerik.Web.UI.RadCaptcha);
           
            vasumRow.Visible = true;
            // When the button shows the SumHide text the answers are switched to plain text,
            // otherwise to password mode.
            foreach (CustomTextBox textbox in customTextBoxList)
            {
                if (btnSummary.Text.Equals(this.GetLocalResourceObject(CR.SumHide).ToString()))
                {
                    textbox.TextMode = TextBoxMode.SingleLine;
                }
                else
                    textbox.TextMode = TextBoxMode.Password;
            }

            // The button text then flips between the local Show and Hide texts for the next click.
            if (btnSummary.Text.Equals(this.GetLocalResourceObject(CR.LblShow).ToString()))
                btnSummary.Text = this.GetLocalResourceObject(CR.LblHide).ToString();
            else
                btnSummary.Text = this.GetLocalResourceObject(CR.LblShow).ToString();

            btnBack.Visible = true;
        }

        protected override void OnInit(EventArgs e)
        {
            // The enrollment captcha is created on every request during Init, so it exists in time
            // to load view state and posted data and to take part in validation on postback.
            Telerik.Web.UI.RadCaptcha RadCaptcha1 = new Telerik.Web.UI.RadCaptcha();

            // Other methods find the control by this ID. The validation group links it to the
            // enrollment validators, and TextBox1 is the input it checks.
            RadCaptcha1.ID = ResourceHandler.GetTextByKey(CR.Captcha);
            RadCaptcha1.ValidationGroup = ResourceHandler.GetTextByKey(BF.EnrollValidtn);
            RadCaptcha1.ValidatedTextBoxID = TextBox1.ID;
            RadCaptcha1.CaptchaImage.RenderImageOnly = true;//to enable Image Only mode, i.e. Show image only no other element
            RadCaptcha1.ForeColor = System.Drawing.Color.Red;
            // The page sets autocomplete to off on the captcha through an attribute taken from the
            // resources.
            RadCaptcha1.Attributes.Add(ResourceHandler.GetTextByKey(CR.AutoComplete), ResourceHandler.GetTextByKey(CR.Off));
            RadCaptcha1.ErrorMessage = GetLocalResourceObject(CR.ErrorEmpty).ToString();
            pnlCaptcha.Controls.Add(RadCaptcha1);

            base.OnInit(e);
        }

        /// <summary>
        /// Refresh captcha settings based on policy settings.
        /// </summary>
        /// <param name="selfServiceSettings"></param>
        /// <param name="RadCaptcha1"></param>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCaptchaSettings(SelfServicePolicySettings selfServiceSettings, Telerik.Web.UI.RadCaptcha RadCaptcha1)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            // The captcha row is shown only when the policy enables captcha. The image options
            // below are applied in either case.
            this.captchaRow.Visible = selfServiceSettings.EnableCaptcha;
            RadCaptcha1.CaptchaImage.EnableCaptchaAudio = selfServiceSettings.EnableAudioCaptcha;
            // Enum.Parse needs the policy strings to name members of the Telerik enums exactly,
            // including case, and throws ArgumentException otherwise. The same holds for the line
            // noise and background noise settings.
            Telerik.Web.UI.CaptchaFontWarpFactor captchaFontWarpFactor = (Telerik.Web.UI.CaptchaFontWarpFactor)Enum.Parse(typeof(Telerik.Web.UI.CaptchaFontWarpFactor), selfServiceSettings.WarphingLevel);
            RadCaptcha1.CaptchaImage.FontWarp = captchaFontWarpFactor;

            Telerik.Web.UI.CaptchaLineNoiseLevel captchaLineNoiseLevel = (Telerik.Web.UI.CaptchaLineNoiseLevel)Enum.Parse(typeof(Telerik.Web.UI.CaptchaLineNoiseLevel), selfServiceSettings.LinenoiseCaptcha);
            RadCaptcha1.CaptchaImage.LineNoise = captchaLineNoiseLevel;

            Telerik.Web.UI.CaptchaBackgroundNoiseLevel captchaBackgroundNoiseLevel = (Telerik.Web.UI.CaptchaBackgroundNoiseLevel)Enum.Parse(typeof(Telerik.Web.UI.CaptchaBackgroundNoiseLevel), selfServiceSettings.BackNoiseCaptcha);
            RadCaptcha1.CaptchaImage.BackgroundNoise = captchaBackgroundNoiseLevel;

            // The number of captcha characters comes from the policy.
            RadCaptcha1.CaptchaImage.TextLength = selfServiceSettings.CharLengthCaptcha;
            if (Constants.isDebugEnabled) Tracer.LogExit("RadCaptcha1.CaptchaImage.TextLength = " + RadCaptcha1.CaptchaImage.TextLength);
        }
        /// <summary>
        /// method to summarize enrolled questions
        /// </summary>
        /// <param name="questions"></param>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SummarizeEnrolledQuestions(List<string> questions)
        {
            // Acts only on a postback. On a first request nothing changes and the user stays on
            // whatever the page already shows.
            if (this.Page.IsPostBack)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogEntrace();
                // Hides all question rows and action buttons and shows the account-exists message
                // with closing text, so an enrolled user is not offered enrollment again.
                btnNext.Visible = false;
                tableQuesAns.Visible = true;
                tableQuesAns.Rows[0].Visible = false;
                tableQuesAns.Rows[1].Visible = false;
                tableQuesAns.Rows[2].Visible = false;
                tableQuesAns.Rows[3].Visible = false;
                tableQuesAns.Rows[4].Visible = false;
                captchaRow.Visible = false;
                btnSummary.Visible = false;
                btnEnroll.Visible = false;
                btnBack.Visible = false;
                btnShowAnswer.Visible = false;
                lblError.Visible = true;
                lblError.Text = this.GetLocalResourceObject(CR.LblError).ToString() + ResourceHandler.GetTextByKey(BF.HTMLBreak) +
                                this.GetLocalResourceObject(CR.LblAccountExists).ToString() + ResourceHandler.GetTextByKey(BF.HTMLBreak)
                                + this.GetLocalResourceObject(CR.LblClose).ToString();
                lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss);
                // since the user is already enrolled - shoudl not enroll again
                if (Constants.isDebugEnabled)
                    Tracer.LogExit();
                return;

            }
        }
        /// <summary>
        /// method to compare polices
        /// </summary>
        /// <param name="recentSettings"></param>
        /// <param name="oldSettings"></param>
        /// <returns></returns>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ComparePolicies(SelfServicePolicySettings recentSettings, SelfServicePolicySettings oldSettings)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            bool status = false;
            // Both policies are serialized to XML and compared case-insensitively. Values that
            // differ only in letter case count as equal, while any other textual difference,
            // including whitespace or attribute order in the output, counts as a change.
            string strRecentSettings = SelfServicePolicySettings.GetXElementFromClass(recentSettings).ToString();
            string strOldSettings = SelfServicePolicySettings.GetXElementFromClass(oldSettings).ToString();
            if (string.Equals(strRecentSettings, strOldSettings, StringComparison.InvariantCultureIgnoreCase))
                status = true;
            if (Constants.isDebugEnabled) Tracer.LogExit(status);
            return status;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ValidateLicense()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            bool blValidLicense = false;
            IUserManagement service = (IUserManagement)Session[ResourceHandler.GetTextByKey(SV.RemotingObject)];

            // The general settings are read for the session scope DN, which btnNext_Click has set
            // just before this call.
            GeneralSettings objGeneralSettings = GeneralSettings.GetClassFromXElement(service.GetGeneralSettingsXML(Session[ResourceHandler.GetTextByKey(SV.DomainBase)].ToString()));

            // With the Enrollement feature off, the check fails at once and Next is disabled.
            if (!objGeneralSettings.EnrollementFeature)
            {
                this.lblError.Visible = true;
                lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss);
                this.btnNext.Enabled = false;
                this.lblError.Text = GetGlobalResourceObject(CR.ExResource, CR.LblUserFunctInval).ToString();
                return false;
            }

             // The installed-feature flags serve as a fallback when the licence service gives no
             // answer.
             int iLicesenseFlags = objGeneralSettings.InstalledFeaturesCode;
            ServiceCodes errorCode = ServiceCodes.NONE;

          Dictionary<LicenseFeatureTypes, LicenseStatus> dictLicenseStatus = service.CheckLicense(out errorCode);

            //can't do anything when Remoting is down
            if (null == dictLicenseStatus)
            {
                // Without a status map, the flags must include SelfService, and the basic licence
                // check must then return no error text for the licence to count as valid.
                List<FunctionalMode> lstLicenseTyps = GeneralSettings.GetLicenseFeatureType(iLicesenseFlags);
                if (!lstLicenseTyps.Contains(FunctionalMode.SelfService))
                {
                    this.lblError.Visible = true;
                    this.lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss);
                    this.btnNext.Enabled = false;
                    this.lblError.Text = GetGlobalResourceObject(CR.ExResource, CR.LblExMssg).ToString();
                }
                else
                {
                    Basic objBasic = new Basic();
                    string errMsg = objBasic.CheckLicense(service);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        this.lblError.Visible = true;
                        this.lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss1);
                        this.btnNext.Enabled = false;
                        this.lblError.Text = GetGlobalResourceObject(CR.ExResource, CR.LblExMssgBaseL).ToString();
                    }
                    else
                        blValidLicense = true;
                }
            }
            else if (dictLicenseStatus.ContainsKey(LicenseFeatureTypes.PasswordSelfService))
                if (dictLicenseStatus[LicenseFeatureTypes.PasswordSelfService] == LicenseStatus.Valid)
                    blValidLicense = true;
                else
                {
                    this.lblError.Visible = true;
                    lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss1);
                    this.btnNext.Enabled = false;
                    this.lblError.Text = GetGlobalResourceObject(CR.ExResource, CR.LblExMssgLicPwd).ToString();
                }
            else
            {
                this.lblError.Visible = true;
                lblError.CssClass = ResourceHandler.GetTextByKey(CR.ErrorCss);
                this.btnNext.Enabled = false;
                this.lblError.Text = GetGlobalResourceObject(CR.ExResource, CR.LblExMssgLicPwdNot).ToString();
            }

            if (Constants.isDebugEnabled) Tracer.LogExit(blValidLicense);
            return blValidLicense;
        }
        #region lANGUAGE CHANGED
        protected void ddlLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(ddlLanguage.SelectedValue);
            // simply do a page transfer so that the session is not disturbed - dont even save language in COOKIEs
            Session[ResourceHandler.GetTextByKey(SV.DefaultLang)] = ddlLanguage.SelectedValue;
            if (Constants.isDebugEnabled) Tracer.LogExit(this.Context.Request.Path);
            // Server.Transfer runs the page at the same path again inside this request and ends
            // the current response, so nothing after this line runs. That is why the exit trace
            // comes first.
            this.Context.Server.Transfer(this.Context.Request.Path);
        }


        /// <summary>
        /// // if not implemented then the comfirmation message ( You Have Unsaved Chnages should popup)!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void GoLanguageBtn_Click(object sender, EventArgs e)
        {
            // Does the same as the dropdown handler, for browsers that do not post back on change.
            Session[ResourceHandler.GetTextByKey(SV.DefaultLang)] = ddlLanguage.SelectedValue;

            this.Context.Server.Transfer(this.Context.Request.Path);
        }
        #endregion
        #region LOGOUT
        protected void lnkLogout_Click(object sender, EventArgs e)
        {
            // Clears every session value of this flow, including the service, the cached password
            // and the answers, before redirecting to the mobile login page set in MobileBase.
            Session.Clear();

            Response.Redirect(MobileBase.loginPageURLMobile);
        }
        #endregion

        #endregion
    }
}
