/*
 * Loads one self-service reset policy by the name in the query string, from the authentication
 * service kept in session, and stores the parsed settings object in session as
 * SELECTED_RESET_POLICY. Tabs are turned into page views only when they are first opened, and each
 * page view loads a user control named after its ID and fills it from that stored object. On save,
 * GetCurrentPolicy asks every created control to write its values back into the same object and
 * then checks the reset methods, mail settings and questions. btSave_Click merges the result into
 * the dictionary of all policies fetched from the service, sets a rank and writes every policy
 * back in one call. Client AJAX requests are routed by an argument prefix to the scope and
 * question controls inside the page views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security;
using Telerik.Web.UI;
using ElreVan.Utilities;
using ElreVan.Collections.Generic;
using ElreVan.ElreVanSystem.Security;

using Common = UserPasswordSelfServiceCommon;

namespace UserAccountManager.Admin
{
    public partial class SelfServicePolicy : Basic
    {
        #region Events
        /// <summary>
        /// Runs on every request: hides the invite popup and the result panel, and sends the user
        /// to the unavailable page if there is no service instance in session or no referrer. Only
        /// the first GET resets the policy session keys, loads the policy and checks the license.
        /// The buttons enabled there keep that state through view state on postbacks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            rwInviteConfirmPopup.VisibleOnPageLoad = false;

            if (Common.Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());
            panelResult.Visible = false;

            if (Session[Common.Constants.AUTHENTICATION_SERVICE_INSTANCE] == null || Request.UrlReferrer == null)
                Redirect();
            if (!Page.IsPostBack)
            {
                // These keys are cleared so that a policy or question selection from an earlier
                // visit is not used. Initialize, page view creation and GetCurrentPolicy all read
                // SELECTED_RESET_POLICY.
                Session[Common.Constants.CURRENT_ACTIVE_CONTROL] = string.Empty;
                Session[Common.Constants.SELECTED_RESET_POLICY] = null;
                Session[Common.Constants.SELECTED_QUESTIONS] = null;
                Session[Common.Constants.TAB_AD_GROUPS_PATHS] = null;
                Session[Common.Constants.ResultTable] = null;
                Session[Common.Constants.EnabledColumns] = null;
                panelResult.Visible = false;
                try
                {
                    string policyname = Request.QueryString[Common.Constants.SS_POLICYNAME];
                    tbPolicyName.Text = policyname;
                    // The auto-enrolment window gets cp=AutoEnrolment and the policy name as "po".
                    autoEnrollWindow.NavigateUrl = Common.Constants.FILE_AD_INVITE_USERS+"?cp=AutoEnrolment&po=" + policyname;
                    // Any exception while loading, including a missing FROM_PAGE parameter inside
                    // Initialize, is caught below and leads to the service unavailable page.
                    Initialize(policyname);
                }
                catch (Exception ex)
                {
                    if (Common.Constants.isDebugEnabled)
                        Tracer.LogException(ex);
                    Response.Redirect(Common.Constants.FILE_SERVICE_UNAVAILABLE);
                }
                ValidateLicense();
            }
            // The master page is cast to Header, so this page only works under that master, and
            // SelectedPage is set to 2 on every request.
            Header header = (Header)Master;
            header.SelectedPage = 2;
            if (Common.Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }

        #region RadAjaxManager

        /// <summary>
        /// The argument prefix picks the action, and the tests run in order. The first branch does
        /// not return, but no later prefix can match the same argument. Each control is found
        /// through its page view ID and then its control ID, and the result is used without a null
        /// check. So the tab holding that control must already have a page view.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            if (e.Argument.StartsWith("SelectScope_AddDomain"))
            {
                SelectScope _SelectScope = rmpPolicysettings.FindPageViewByID(Common.Constants.ALL_USERS_AD_GROUPS_TAB).FindControl(Common.Constants.CTRL_SELECTSCOPE_RESTRICTION) as SelectScope;
                _SelectScope.AddDomain();
            }
            if (e.Argument.StartsWith("SelectScope_AddToObjectGrid"))
            {
                SelectScope _SelectScope = rmpPolicysettings.FindPageViewByID(Common.Constants.EDIR_USERS_ORGNZTN_TREE_TAB).FindControl(Common.Constants.CTRL_SELECTSCOPE_RESTRICTION_EDIR) as SelectScope;
                _SelectScope.AddToObjectGrid();
                return;
            }
            if (e.Argument.StartsWith("Add_SelctedQuestions"))
            {
                List<string> selectedQuestions = new List<string>();
                // The three fixed question keys are always placed first, whatever the client
                // sends. The text after the prefix is then split on DELIM_SEMI_COLON. A trailing
                // delimiter adds an empty entry.
                selectedQuestions.Add(Common.Constants.KEY_SECURITY_QUESTION);
                selectedQuestions.Add(Common.Constants.KEY_REGULAR_QUESTION);
                selectedQuestions.Add(Common.Constants.KEY_ADDITIONAL_QUESTION);
                selectedQuestions.AddRange(e.Argument.Replace("Add_SelctedQuestions", string.Empty).Split(Common.Constants.DELIM_SEMI_COLON));
                // The list is stored in session before SetEnableColumns is called on the questions
                // control.
                Session[Common.Constants.SELECTED_QUESTIONS] = selectedQuestions;
                AddViewQuestions _AddViewQuestions = rmpPolicysettings.FindPageViewByID(Common.Constants.SECURITY_QUESTIONS_TAB).FindControl(Common.Constants.CTRL_SECURITY_QUESTIONS) as AddViewQuestions;
                _AddViewQuestions.SetEnableColumns();
                return;
            }
            if (e.Argument.StartsWith("UpdateQuestionsDataTable"))
            {
                AddViewQuestions _AddViewQuestions = rmpPolicysettings.FindPageViewByID(Common.Constants.SECURITY_QUESTIONS_TAB).FindControl(Common.Constants.CTRL_SECURITY_QUESTIONS) as AddViewQuestions;
                _AddViewQuestions.RegeneraDataTable();
                return;
            }
            if (e.Argument.StartsWith("AddViewQuestions_Import"))
            {
                AddViewQuestions _AddViewQuestions = rmpPolicysettings.FindPageViewByID(Common.Constants.SECURITY_QUESTIONS_TAB).FindControl(Common.Constants.CTRL_SECURITY_QUESTIONS) as AddViewQuestions;
                _AddViewQuestions.Import();
            }
        }

        #endregion

        #region ValidateLicense

        /// <summary>
        /// When the session has no license map, the site's functional modes must include
        /// SELFSERVICE, or the user is redirected. After that, OK, Save, No and Cancel are enabled
        /// only when CheckLicense returns an empty message. When the map exists, Save is enabled
        /// only for ACTIVATED or GRACE_PERIOD, and a map without SELFSERVICE_LICENSE redirects to
        /// the error home page.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ValidateLicense()
        {
            if (Common.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Dictionary<Common.LicenseFeatureTypes, Common.LicenseStatus> licenseDictionay = (Dictionary<Common.LicenseFeatureTypes, Common.LicenseStatus>)Session[Common.Constants.LICENSE_STATUS_INFO];
            // SITE_NO must be in session, because unboxing a null session value to int throws.
            int siteNo = (int)Session[Common.Constants.SITE_NO];
            if (licenseDictionay == null)
            {
                List<Common.FunctionalMode> functionalmode = Common.GeneralSettings.GetLicenseFeatureType(siteNo);
                if (!functionalmode.Contains(Common.FunctionalMode.SelfService))
                    Response.Redirect(Common.Constants.SelfServiceModeNotConfigred);
                string errormsg = CheckLicense(Session[Common.Constants.AUTHENTICATION_SERVICE_INSTANCE]);
                btnOK.Enabled = btSave.Enabled = btnNo.Enabled = btCancel.Enabled = string.IsNullOrEmpty(errormsg);
            }
            else
                if (licenseDictionay.ContainsKey(Common.LicenseFeatureTypes.SELFSERVICE_LICENSE))
                btSave.Enabled = licenseDictionay[Common.LicenseFeatureTypes.SELFSERVICE_LICENSE] == Common.LicenseStatus.ACTIVATED || licenseDictionay[Common.LicenseFeatureTypes.SELFSERVICE_LICENSE] == Common.LicenseStatus.GRACE_PERIOD;
            else
                Response.Redirect(Common.Constants.ErrorRedirectHomePage);
            if (Common.Constants.isDebugEnabled)
                Tracer.LogExit();

        }

        #endregion

        #region Redirect

        /// <summary>
        /// The session is cleared first and the requested path and query are stored afterwards. In
        /// the other order the stored URL would be wiped out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Redirect()
        {
            if (Common.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Session.Clear();
            Session[Common.Constants.REFRRED_URL] = Request.Url.PathAndQuery;
            if (Common.Constants.isDebugEnabled)
                Tracer.LogExit(Common.Constants.ConnectionErrorMessage);
            Response.Redirect(Common.Constants.FILE_SERVICE_UNAVAILABLE);

        }

        #endregion

        #region btCancel_Click

        /// <summary>
        /// Leaves without saving. The edited policy stays only in session and is not written to the
        /// service.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btCancel_Click(object sender, EventArgs e)
        {
            if (Common.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Response.Redirect(Common.Constants.FILE_SELFSERVICEPOLICYDETAILS);
        }

        #endregion

        #endregion
        #region Methods



        #region Initialize

        /// <summary>
        /// Fetches the policy XML by name with the session auth code and parses it into the
        /// settings object. That object is stored in session, and the checkboxes, the hidden rank
        /// and the new-policy flag are set from it and from the query string. FROM_PAGE must be
        /// present, since Equals is called on it, and its value decides which first tab gets a page
        /// view. Any other value opens no tab here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Initialize(string policyName)
        {
            if (Common.Constants.isDebugEnabled)
                Tracer.LogEntrace(policyName);
            object authenticationobj = Session[Common.Constants.AUTHENTICATION_SERVICE_INSTANCE];
            if (authenticationobj != null)
            {
                var _authenticationservice = (UserPasswordSelfServiceInterface.IUserManagement)Session[Common.Constants.AUTHENTICATION_SERVICE_INSTANCE];
                Common.SelfServicePolicySettings ss = Common.SelfServicePolicySettings.GetClassFromXElement(_authenticationservice.GetSelfServiceSettingsXML(policyName, Session[Common.Constants.AUTHCODE].ToString()));
                // A policy without questions gets the default set, so the question checks on save
                // always have XML to parse.
                if (string.IsNullOrEmpty(ss.Questions))
                    ss.Questions = Common.Questions.GetDefaultQuestions();
                Session[Common.Constants.SELECTED_RESET_POLICY] = ss;
                cbMCV.Checked = ss.enableMobileCodeVerification;
                cbSecurityQns.Checked = ss.enableSecurityQuestions;
                // The rank is kept in a hidden field so that it survives postbacks; the update
                // branch of btSave_Click reads it back.
                hideRank.Value = ss.Rank.ToString();
                hfNewPolicy.Value = Request.QueryString[Common.Constants.HF_NEW_POLICY];
                if (Request.QueryString[Common.Constants.FROM_PAGE].Equals(Common.Constants.MenuResetPolicy, StringComparison.InvariantCultureIgnoreCase))
                    AddPageView(rtsPolicysettings.FindTabByValue(Common.Constants.TAB_GENERAL_SETTINGS));
                else if (Request.QueryString[Common.Constants.FROM_PAGE].Equals(Common.Constants.MenuSecurityQuestions, StringComparison.InvariantCultureIgnoreCase))
                    AddPageView(rtsPolicysettings.FindTabByValue(Common.Constants.TAB_SECURITY_QUESTIONS));
            }
            if (Common.Constants.isDebugEnabled)
                Tracer.LogExit();

        }

        #endregion



        #region btSave_Click

        /// <summary>
        /// Stops silently when GetCurrentPolicy returns null, because that method has already shown
        /// its error. Otherwise it fetches all policies as XML, using the admin DN, the auth code,
        /// the SS DN and the plain password taken from the session SecureString, and turns them
        /// into a dictionary of policy name to policy XML. The password is read again from the
        /// SecureString before each service call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btSave_Click(object sender, EventArgs e)
        {
            if (Common.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            var _authenticationService = (UserPasswordSelfServiceInterface.IUserManagement)Session[Common.Constants.AUTHENTICATION_SERVICE_INSTANCE];
            Common.SelfServicePolicySettings selectedSettings = GetCurrentPolicy();
            if (selectedSettings != null)
            {
                string ssPwd = SecureStringUtil.GetPasswordStringFromSecureString((SecureString)Session[Common.Constants.SESSION_SECURED_SS_PWD]);
                string policiesDictionary = _authenticationService.GetAllSelfServicePoliciesSettingXML(Session[Common.Constants.ADMIN_DN].ToString(), Session[Common.Constants.AUTHCODE].ToString(), Session[Common.Constants.SS_DN].ToString(), ssPwd);
                Dictionary<string, string> resetPoliciesList = Common.SelfServicePolicySettings.DictionaryOfResetPolicy(policiesDictionary);
                string xelementStr = Common.SelfServicePolicySettings.GetXElementFromClass(selectedSettings).ToString();
                // Update branch: the old name from HF_OLD_POLICY_NAME is removed first, so keeping
                // or changing the name only clashes with other policies. Example: stored {A, C},
                // editing A and renaming it to B: remove A gives {C}, B is not found, and {C, B}
                // is saved. Renaming it to C instead finds C and shows the "exists" message
                // without saving. HF_OLD_POLICY_NAME must be present, because Dictionary.Remove
                // throws on a null key.
                if (Common.Constants.STR_YES.Equals(hfNewPolicy.Value, StringComparison.InvariantCultureIgnoreCase))
                {
                    resetPoliciesList.Remove(Request.QueryString[Common.Constants.HF_OLD_POLICY_NAME]);
                    selectedSettings.Rank = Convert.ToInt16(hideRank.Value);
                    // Names are compared with ElreVanIEqualityStringComparer, not with the
                    // dictionary's own key comparison.
                    if (resetPoliciesList.Keys.ToList().Contains(tbPolicyName.Text, new ElreVanIEqualityStringComparer()))
                    {
                        panelResult.Visible = true;
                        panelResult.CssClass = "";
                        lbResult.Text = (Page as Basic).EscapeApostrophe(GetLocalResourceObject(Common.Constants.ALERT_POLICY_EXISTS).ToString());
                    }
                    else
                    {
                        resetPoliciesList.Add(tbPolicyName.Text, xelementStr);
                        xelementStr = string.Empty;
                        // The whole dictionary is serialized again and saved in one call, so every
                        // policy is rewritten, not just this one.
                        xelementStr = Common.SelfServicePolicySettings.GetStringFromDictOfResetPolicy(resetPoliciesList);
                        ssPwd = SecureStringUtil.GetPasswordStringFromSecureString((SecureString)Session[Common.Constants.SESSION_SECURED_SS_PWD]);
                        _authenticationService.SaveAllSelfServiceSettings(xelementStr, Session[Common.Constants.ADMIN_DN].ToString(), Session[Common.Constants.AUTHCODE].ToString(), ssPwd, Session[Common.Constants.SS_DN].ToString());
                        panelResult.Visible = true;
                        panelResult.CssClass = "success";
                        lbResult.Text = (Page as Basic).EscapeApostrophe(GetLocalResourceObject(Common.Constants.POLICY_SAVE_MSG).ToString());
                    }
                }
                else
                {
                    // New-policy branch: any stored policy with the same name blocks the save and
                    // shows red text.
                    if (resetPoliciesList.Keys.ToList().Contains(tbPolicyName.Text, new ElreVanIEqualityStringComparer()))
                    {
                        panelResult.Visible = true;
                        panelResult.CssClass = "";
                        lbResult.ForeColor = System.Drawing.Color.Red;
                        lbResult.Text = (Page as Basic).EscapeApostrophe(GetLocalResourceObject(Common.Constants.ALERT_POLICY_EXISTS).ToString());
                        if (Common.Constants.isDebugEnabled)
                            Tracer.Log("Policy name already exists", new object[0]);
                        if (Common.Constants.isDebugEnabled)
                            Tracer.LogExit(false);
                    }
                    else
                    {
                        // The new rank is one above the highest stored rank. For example, if
                        // GetMaximumRank returns 3, the policy gets rank 4. The XML is built again
                        // after this, so the saved copy carries the new rank.
                        selectedSettings.Rank = Common.SelfServicePolicySettings.GetMaximumRank(resetPoliciesList) + 1;
                        hideRank.Value = selectedSettings.Rank.ToString();
                        xelementStr = Common.SelfServicePolicySettings.GetXElementFromClass(selectedSettings).ToString();
                        resetPoliciesList.Add(tbPolicyName.Text, xelementStr);
                        xelementStr = string.Empty;
                        xelementStr = Common.SelfServicePolicySettings.GetStringFromDictOfResetPolicy(resetPoliciesList);
                        ssPwd = SecureStringUtil.GetPasswordStringFromSecureString((SecureString)Session[Common.Constants.SESSION_SECURED_SS_PWD]);
                        _authenticationService.SaveAllSelfServiceSettings(xelementStr, Session[Common.Constants.ADMIN_DN].ToString(), Session[Common.Constants.AUTHCODE].ToString(), ssPwd, Session[Common.Constants.SS_DN].ToString());
                        // After the first save the flag is switched, so a second save from this
                        // page takes the update branch. Without it, the policy just saved would be
                        // reported as already existing.
                        hfNewPolicy.Value = Common.Constants.STR_YES;
                        panelResult.Visible = true;
                        panelResult.CssClass = "success";
                        lbResult.Text = (Page as Basic).EscapeApostrophe(GetLocalResourceObject(Common.Constants.POLICY_SAVE_MSG).ToString());
                    }
                }
            }
            if (Common.Constants.isDebugEnabled)
                Tracer.LogExit();

        }

        #endregion

        #region GetCurrentPolicy

        /// <summary>
        /// Works on the session settings object itself: each created page view's control writes its
        /// values into it. Tabs that were never opened have no page view and keep their loaded
        /// values. The first control that reports an error stops the loop. Its code is looked up in
        /// the service-codes resource, and its page view and tab are selected. After that come the
        /// reset-method and mail checks, then the question checks. Any failure shows a message and
        /// leads to a null return.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Common.SelfServicePolicySettings GetCurrentPolicy()
        {
            if (Common.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Common.SelfServicePolicySettings selectedSettings = (Common.SelfServicePolicySettings)Session[Common.Constants.SELECTED_RESET_POLICY];
            string error = string.Empty;
            foreach (RadPageView ctrl in rmpPolicysettings.PageViews)
            {
                // The control ID is the prefix plus the page view ID, the same as the ID given in
                // rmpPolicysettings_PageViewCreated.
                PolicySettings _PolicySettings = ctrl.FindControl(Common.Constants.CTRL_POLICYSETTINGS + ctrl.ID) as PolicySettings;
                if (!_PolicySettings.GetSelfServicePolicySettings(selectedSettings, out error))
                {
                    panelResult.Visible = true;
                    lbResult.Text = (Page as Basic).EscapeApostrophe(GetGlobalResourceObject(Common.Constants.ENUM_RESOURCE_FILE_NAME_SERVICE_CODES, error).ToString());
                    ctrl.Selected = true;
                    rtsPolicysettings.FindTabByValue(ctrl.ID).Selected = true;
                    selectedSettings = null;
                    panelResult.CssClass = "failure";
                   break;
                }
            }
            if (selectedSettings != null)
            {
                UserPasswordSelfServiceInterface.IUserManagement _authenticationService = (UserPasswordSelfServiceInterface.IUserManagement)Session[Common.Constants.AUTHENTICATION_SERVICE_INSTANCE];
                Common.MailServerSettings mailServerSettings = Common.MailServerSettings.GetClassFromXML(_authenticationService.GetMailServerSettingsXML(Session[Common.Constants.AUTHCODE].ToString()));
                // Counts the enabled reset methods in OrderedResetFeatures. Methods other than SMS
                // reset and email verify are counted without further checks, and break only leaves
                // the switch.
                int features = 0;
                foreach (KeyValuePair<Common.PasswordResetMethods, bool> item in selectedSettings.OrderedResetFeatures)
                {
                    if (item.Value)
                    {
                        switch (item.Key)
                        {
                            // SMS reset needs a primary mail ID in EmailVerifySettings and mail
                            // server settings from the service. The SMSRESET_SELECTED text is
                            // shown as it is, without a resource lookup.
                            case Common.PasswordResetMethods.MobileCode:
                                if (string.IsNullOrEmpty(selectedSettings.EmailVerifySettings.PrimaryMailId))
                                {
                                    panelResult.Visible = true;
                                    panelResult.CssClass = "failure";
                                    selectedSettings = null;
                                    lbResult.Text = Common.Constants.SMSRESET_SELECTED;
                                    return null;
                                }
                                if (mailServerSettings == null)
                                {
                                    error = Common.ServiceCodes.PRIMARY_MAILOBJECT_NOT_CONFIGURED.ToString();
                                    panelResult.Visible = true;
                                    panelResult.CssClass = "failure";
                                    lbResult.Text = (Page as Basic).EscapeApostrophe(GetGlobalResourceObject(Common.Constants.ENUM_RESOURCE_FILE_NAME_SERVICE_CODES, error).ToString());
                                    selectedSettings = null;
                                    return null;
                                }
                                break;
                            // Email verify needs mobileCodeSettings. CheckMobileCodeConfiguration
                            // returns true when something is missing. Its out parameter replaces
                            // the text assigned just before the call, and that text is what gets
                            // shown.
                            case Common.PasswordResetMethods.EmailVerification:
                                if (selectedSettings.mobileCodeSettings != null)
                                {
                                    string message = GetLocalResourceObject(Common.Constants.LBL_VERIFICATION_SETTING).ToString();
                                    if (CheckMobileCodeConfiguration(selectedSettings, mailServerSettings, out message))
                                    {
                                        error = Common.ServiceCodes.PRIMARY_MAILOBJECT_NOT_CONFIGURED.ToString();
                                        panelResult.Visible = true;
                                        panelResult.CssClass = "failure";
                                        lbResult.Text = message;
                                        selectedSettings = null;
                                        return null;
                                    }
                                }
                                else
                                {
                                    panelResult.Visible = true;
                                    panelResult.CssClass = "failure";
                                    lbResult.Text = GetLocalResourceObject(Common.Constants.MOBILECODE_NOTCONFIGURED).ToString();
                                    selectedSettings = null;
                                    return null;
                                }

                                break;
                        }
                        features++;
                    }
                }
                // If EnableSelectedPasswordResetMethods is set, at least one method must be
                // enabled. Otherwise NoOfResetMethods must not exceed the enabled count. Example:
                // 2 enabled and NoOfResetMethods 3 fails, and the message is formatted with 2 and
                // 3.
                if (selectedSettings.EnableSelectedPasswordResetMethods)
                {
                    if (features == 0)
                    {
                        panelResult.Visible = true;
                        panelResult.CssClass = "failure";
                        lbResult.Text = GetLocalResourceObject(Common.Constants.NOSELECTED_RESETOPTIONS).ToString();
                        selectedSettings = null;
                        return null;
                    }
                }
                else if (selectedSettings.NoOfResetMethods > features)
                {
                    panelResult.Visible = true;
                    panelResult.CssClass = "failure";
                    lbResult.Text = string.Format(GetLocalResourceObject(Common.Constants.NOOFSEL_RESETOPTIONS_MORETHAN_SELECTED).ToString(), features, selectedSettings.NoOfResetMethods);
                    selectedSettings = null;
                    return null;
                }
                // The questions must hold at least one category, and the KEY_ADDITIONAL_QUESTION
                // entry must exist, since the indexer throws for a missing key. These failures set
                // null and fall through to the return instead of returning early.
                var questions = Common.Questions.GetClassFromXmlString(selectedSettings.Questions);
                if (questions.questionDic.Count == 0)
                {
                    panelResult.CssClass = "failure";
                    panelResult.Visible = true;
                    string error_atleast_one_ques = (Page as Basic).EscapeApostrophe(GetLocalResourceObject(Common.Constants.ALERT_ATLEAST_ONE_QUES).ToString());
                    lbResult.Text = string.Format(error_atleast_one_ques, 0, selectedSettings.noOfQuestions,selectedSettings.noOfQuestions);
                    // Moves the user to the first tab and its page view after a question error.
                    rtsPolicysettings.SelectedIndex = 0;
                    rtsPolicysettings.Tabs[0].PageView.Selected = true;
                    selectedSettings = null;
                }
                else if (questions.questionDic[Common.Constants.KEY_ADDITIONAL_QUESTION].Count < selectedSettings.noOfQuestions)
                {
                    panelResult.CssClass = "failure";
                    panelResult.Visible = true;
                    string error_notenough_ques = (Page as Basic).EscapeApostrophe(GetLocalResourceObject(Common.Constants.ALERT_NOT_ENOUGH_QUES).ToString());
                    // Example: 3 additional questions with noOfQuestions 5 formats the message
                    // with 3, 5 and 2, the number still missing.
                    lbResult.Text = string.Format(error_notenough_ques, questions.questionDic[Common.Constants.KEY_ADDITIONAL_QUESTION].Count,
                                selectedSettings.noOfQuestions, selectedSettings.noOfQuestions - questions.questionDic[Common.Constants.KEY_ADDITIONAL_QUESTION].Count);
                    rtsPolicysettings.SelectedIndex = 0;
                    rtsPolicysettings.Tabs[0].PageView.Selected = true;
                    selectedSettings = null;
                }
                else
                {
                    // Counts the mandatory additional questions. Example: 4 mandatory with
                    // noOfQuestions 3 fails, because more questions are forced than are asked.
                    int manadatoryQues = 0;
                    foreach (Common.QuestionDetails item in questions.questionDic[Common.Constants.KEY_ADDITIONAL_QUESTION])
                        manadatoryQues = item.isManadatory ? manadatoryQues + 1 : manadatoryQues;
                    if (manadatoryQues > selectedSettings.noOfQuestions)
                    {
                        panelResult.CssClass = "failure";
                        panelResult.Visible = true;
                        string mandatoryquesvalid = (Page as Basic).EscapeApostrophe(GetLocalResourceObject(Common.Constants.ALERT_MANDATORY_QUES_VALID).ToString());
                        lbResult.Text = string.Format(mandatoryquesvalid, manadatoryQues, questions.questionDic.Count);
                        rtsPolicysettings.SelectedIndex = 0;
                        rtsPolicysettings.Tabs[0].PageView.Selected = true;
                        selectedSettings = null;
                    }
                }
            }
            return selectedSettings;
        }

        #endregion

        #region CheckMobileCodeConfiguration

        /// <summary>
        /// Returns true when the mobile code setup is incomplete and false when every check passes.
        /// The message starts as the "not configured" text. The checks run in this order: the
        /// settings exist. With default SMTP, the service mail settings are needed; otherwise
        /// custom SMTP settings with a server, port text and user name are needed. Then subject and
        /// recipient must be set, and finally the body must contain BODY_CODE_STRING.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CheckMobileCodeConfiguration(Common.SelfServicePolicySettings settings, Common.MailServerSettings mailSettings, out string message)
        {
            if (Common.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            bool flag = false;
            message = GetLocalResourceObject(Common.Constants.MOBILECODE_NOTCONFIGURED).ToString();
            if (settings.mobileCodeSettings == null)
            {
                if (Common.Constants.isDebugEnabled)
                    Tracer.LogExit(false);
                return true;
            }
            if (settings.mobileCodeSettings.useDefaultSMTPSettings)
            {
                if (mailSettings == null)
                {
                    if (Common.Constants.isDebugEnabled)
                        Tracer.LogExit(true);
                    return true;
                }
            }
            else if (settings.mobileCodeSettings.smtpSettings == null)
            {
                if (Common.Constants.isDebugEnabled)
                    Tracer.LogExit(true);
                return true;
            }
            else if (string.IsNullOrEmpty(settings.mobileCodeSettings.smtpSettings.mailServer) || string.IsNullOrEmpty(settings.mobileCodeSettings.smtpSettings.portAddress.ToString()) || string.IsNullOrEmpty(settings.mobileCodeSettings.smtpSettings.userName))
            {
                if (Common.Constants.isDebugEnabled)
                    Tracer.LogExit(true);
                return true;
            }

            if (string.IsNullOrEmpty(settings.mobileCodeSettings.subject) || string.IsNullOrEmpty(settings.mobileCodeSettings.to))
            {
                if (Common.Constants.isDebugEnabled)
                    Tracer.LogExit(true);
                return true;
            }
            // The body must not be null. Only the body is lowered, so the match ignores case only
            // if BODY_CODE_STRING is itself lower-case. On failure the service-code text is added
            // to the message.
            if (!settings.mobileCodeSettings.body.ToLower().ToLower().Contains(Common.Constants.BODY_CODE_STRING))
            {
                message += GetGlobalResourceObject(Common.Constants.ENUM_RESOURCE_FILE_NAME_SERVICE_CODES, Common.ServiceCodes.MOBIL_CODE_BODY_NO_CODE_STRING.ToString()).ToString();
                return true;
            }
            if (Common.Constants.isDebugEnabled)
                Tracer.LogExit(flag);
            return flag;
        }

        #endregion
        #region Confirmation buttons

        /// <summary>
        /// OK and No only write trace entries and change no state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (Common.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            if (Common.Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnNo_Click(object sender, EventArgs e)
        {
            if (Common.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            if (Common.Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion
        #region lbtnHome_Click

        /// <summary>
        /// Response.Redirect ends the request, so the user goes straight to the home page.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void lbtnHome_Click(object sender, EventArgs e)
        {
            if (Common.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Response.Redirect(Common.Constants.FILE_HOME_PAGE);
            if (Common.Constants.isDebugEnabled)
                Tracer.LogExit();

        }

        #endregion

        #region RadTabStrip

        /// <summary>
        /// Tabs get their page view on demand when clicked.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void rtsPolicysettings_TabClick(object sender, RadTabStripEventArgs e)
        {
            AddPageView(e.Tab);
        }

        #region AddPageView

        /// <summary>
        /// Creates a page view only once per tab value, and its ID is the tab value itself. When
        /// the page view already exists, nothing happens, not even a change of selection.
        /// rmpPolicysettings_PageViewCreated then loads the matching control into the new view.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddPageView(RadTab tab)
        {
            if (rmpPolicysettings.FindPageViewByID(tab.Value) == null)
            {
                RadPageView newPageView = new RadPageView();
                newPageView.ID = tab.Value;
                rmpPolicysettings.PageViews.Add(newPageView);
                tab.PageViewID = newPageView.ID;
                tab.PageView.Selected = true;
                tab.Selected = true;
            }
        }

        #endregion

        #region RadMultiPage

        /// <summary>
        /// Gives read-only access to the multipage that holds the policy page views.
        /// </summary>
        public RadMultiPage MultiPage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return rmpPolicysettings; }
        }

        #endregion

        /// <summary>
        /// Loads "&lt;page view ID&gt;.ascx", so every tab value must match a control file name.
        /// The control is added only if it is not there already. The IDs of controls that were
        /// already filled are added to TAB_AD_GROUPS_PATHS, and a null session value simply
        /// concatenates as empty. Example: the first creation of prefix+"X" is not in the string,
        /// so the stored policy is pushed into it and the ID is appended. When the same view is
        /// created again on a later postback, the ID is found and the control is not reset to the
        /// stored values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void rmpPolicysettings_PageViewCreated(object sender, RadMultiPageEventArgs e)
        {
            PolicySettings toLoad = (PolicySettings)this.Page.LoadControl(e.PageView.ID + ".ascx");
            toLoad.ID = Common.Constants.CTRL_POLICYSETTINGS + e.PageView.ID;
            if (e.PageView.FindControl(toLoad.ID) == null)
                e.PageView.Controls.Add(toLoad);
            if (Session[Common.Constants.TAB_AD_GROUPS_PATHS] != null && Session[Common.Constants.TAB_AD_GROUPS_PATHS].ToString().Contains(toLoad.ID))
                return;
            toLoad.SetSelfServicePolicySettings(Session[Common.Constants.SELECTED_RESET_POLICY] as Common.SelfServicePolicySettings);
            Session[Common.Constants.TAB_AD_GROUPS_PATHS] = Session[Common.Constants.TAB_AD_GROUPS_PATHS] + toLoad.ID;
        }

        #endregion



        #endregion




    }
}
