/*
 * Runs a multi-step ASP.NET Web Forms wizard in which the signed-in user answers the number of
 * security questions the policy requires, reviews a summary with an optional captcha, and saves
 * the answers. Page_Load checks session and referrer access, licence and feature settings, then
 * picks one of three views: a policy-changed notice, a list of already-enrolled questions, or the
 * question wizard. Progress lives in session state. "OrderedQuestions" holds the
 * mandatory-then-optional question list, "QuestionAnswers" maps each question to its answer in
 * entry order, and "BackPressedQsnIndex" is the wizard's position in that map. btnNext_Click and
 * btnBack_Click move that position, and ShowQuestionInfo keeps the combo box and custom-question
 * row in step. btnEnroll_Click resolves the policy again and calls EnrollUser only when it still
 * matches the session copy.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using UserPasswordSelfServiceCommon;
using System.Linq;
using Telerik.Web.UI;
using System.Drawing;
using System.Security;
using System.Runtime.CompilerServices;
using ElreVan.Utilities;

namespace UserAccountManager
{
    public partial class Enroll : Web
    {
        /// <summary>
        /// Answer boxes that LoadSummary creates for the summary table in this request. Page_Load
        /// switches them between plain and masked text from cbSummary, so LoadSummary must run
        /// before that loop or the list is empty.
        /// </summary>
        private List<CustomWebControls.CustomTextBox> customTextBoxList = new List<CustomWebControls.CustomTextBox>();

        /// <summary>
        /// Order matters here: access gate, licence (first load only), enrolment state, view
        /// selection, feature check, then the summary rebuild for "POST" postbacks.
        /// Response.Redirect(string) ends the response, so the code after a failed gate does not
        /// run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());

            // Hidden on every request, so a result or error shows only when a later step in this
            // same request turns the panel back on.
            pnlResult.Visible = false;

            // If the "loginCheck" key is missing, reading Value throws a NullReferenceException; a
            // value that is not a boolean makes bool.Parse throw a FormatException. Both are
            // logged and leave doLoginCheck false, which selects the stricter referrer-only gate
            // below.
            Configuration rootWebConfig = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(Request.ApplicationPath);
            bool doLoginCheck = false;
            if (rootWebConfig != null)
            {
                try
                {
                    doLoginCheck = bool.Parse(rootWebConfig.AppSettings.Settings["loginCheck"].Value);
                }
                catch (Exception ex)
                {
                    Tracer.LogException(ex);
                }
            }

            Uri referrerURI = Request.UrlReferrer;
            string userBrowserInput = Request.QueryString["isUserBrowserInput"];
            // When loginCheck is on, a signed-in user in the session plus either a referrer or an
            // isUserBrowserInput query value is enough. When it is off, a referrer is always
            // required. Example: a typed URL with ?isUserBrowserInput=true has no referrer, so it
            // passes only when loginCheck is true.
            if (doLoginCheck)
            {
                if ((Session[Constants.LogedInUsrName] == null) || ((null == referrerURI) && (null == userBrowserInput)))
                {
                    Session["loginCheck"] = "Denied";
                    Response.Redirect("Home.aspx");
                }
            }
            else
            {
                if ((Session[Constants.LogedInUsrName] == null) || ((null == referrerURI)))
                {
                    Session["loginCheck"] = "Denied";
                    Response.Redirect("Home.aspx");
                }
            }

            // The licence check runs on the first GET only; postbacks rely on having passed it
            // then. A false result leaves the disabled message that validateLicense set up and
            // stops Page_Load.
            if (!this.Page.IsPostBack)
                if (!validateLicense())
                    return;

            ServiceCodes statusCode = new ServiceCodes();
            // Returns the stored enrolment data, or null when nothing is stored or the session has
            // no credentials. statusCode becomes E0051 when the stored answer count differs from
            // the policy's noOfQuestions.
            object currentUserResponse = CheckEnrolledUser(out statusCode);
            if (Constants.isDebugEnabled)
                Tracer.Log("Enroll Page_Load", statusCode.ToString());

            // "selfupdate" comes from the redirect in btnEnroll_Click and from the link built in
            // SummarizeEnrolledQuestions. When present, existing enrolment data is ignored and the
            // wizard starts from the beginning.
            string selfUpdateLink = Request.QueryString["selfupdate"];
            if (!this.Page.IsPostBack)
            {
                // Clearing these on first load restarts the question order, the wizard position
                // and the answers, so an earlier visit's answers and index do not carry over.
                Session["Question"] = null;
                Session["BackPressedQsnIndex"] = null;
                Session["QuestionAnswers"] = null;
                pnlMessage.Visible = false;

                UserPasswordSelfServiceInterface.IUserManagement iUserManagement1 = (UserPasswordSelfServiceInterface.IUserManagement)Session[Constants.MyUserManagement];
                // Per-user licence check. On failure the message text is looked up in the
                // LanguageSelection global resources by the returned code's enum name, and the
                // page stops before any wizard state is built.
                if (!iUserManagement1.IsLicensedUser(Session["userDomain"].ToString(), Session[Constants.LogedInUsrName].ToString(), Session[Constants.ScopeDN].ToString(), LicenseFeatureTypes.SelfService, out statusCode))
                {
                    tableQuesAns.Visible = false;
                    tableQuesNum.Visible = false;
                    pnlMessage.Visible = true;
                    pnlResult.Visible = false;
                    lblDisable.Visible = true;
                    lblDisable.Text = GetGlobalResourceObject("LanguageSelection", (statusCode).ToString()).ToString();
                    lblError.Visible = false;
                    return;
                }
            }

            // Shows the policy-changed notice only when the stored answer count no longer matches
            // the policy and the user did not arrive through a selfupdate link. Example: 3 stored
            // answers against a policy of 5 shows the notice; the same case with ?selfupdate=True
            // starts the wizard again.
            if ((ServiceCodes.E0051 == statusCode) && (string.IsNullOrEmpty(selfUpdateLink)))
            {
                SetPolicyChangedCondition();

                if (Constants.isDebugEnabled)
                    Tracer.Log("Enroll Page_Load", "Policy Changed Section");
                return;
            }

            if (Constants.isDebugEnabled)
                Tracer.Log("Enroll Page_Load", "Enroll Page Section");

            // Restores rows 0, 1, 3 and 4 and the button defaults, because every request that is
            // not the policy-changed case starts from the wizard layout before a view is chosen.
            ResetPolicyChangedCondition();

            // With existing data and no selfupdate, only the enrolled question texts are listed;
            // the answers are never read into the page. Otherwise Initialize runs, which loads the
            // first question only on a GET.
            if (null != currentUserResponse && string.IsNullOrEmpty(selfUpdateLink))
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log(currentUserResponse.ToString());

                QuestionsAndAnswers questionAnswersSchema = QuestionsAndAnswers.LoadQuestionsAndAnswers(currentUserResponse.ToString());
                SummarizeEnrolledQuestions(questionAnswersSchema.questionsAndAnswers.Keys.ToList<string>());
            }
            else
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("Enroll Page_Load", "Initializing Question Section");

                Initialize();
            }
            // Runs after the view is chosen, so a disabled enrolment feature still redirects or
            // hides the tables whatever was prepared above.
            CheckFeatureEnability();

            // Rows added at run time are not recreated on postback, so a postback whose event
            // target is the literal "POST" rebuilds the instruction, summary and captcha before
            // masking each answer box from cbSummary.
            if ("POST" == Request.Form["__EVENTTARGET"])
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("Enroll", "___Changing Summary Page", cbSummary.Checked);

                SetInstruction();
                LoadSummary();
                SelfServicePolicySettings settings = Session[Constants.ResolvedPolicy] as SelfServicePolicySettings;

                SetCaptchaSettings(settings, pnlCaptcha.FindControl("RadCaptcha1") as RadCaptcha);

                vasumRow.Visible = true;
                foreach (CustomWebControls.CustomTextBox item in customTextBoxList)
                    if (cbSummary.Checked)
                        item.TextMode = TextBoxMode.SingleLine;
                    else
                        item.TextMode = TextBoxMode.Password;

                btnBack.Visible = true;
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Fetches the general settings from the service for the session's scope on every
        /// call. When enrolment is off, it goes to SelfUpdate.aspx if self-update is on, otherwise to
        /// ChangePassword.aspx if password change is on. Only when neither is on does it leave the
        /// user on a message-only view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckFeatureEnability()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            UserPasswordSelfServiceInterface.IUserManagement iUserManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session[Constants.MyUserManagement];

            GeneralSettings gSettings = GeneralSettings.GetClassFromXElement(iUserManagement.GetGeneralSettingsXML(Session[Constants.ScopeDN].ToString()));

            if (!gSettings.EnrollementFeature)
            {
                if (gSettings.SelfUpdatePolicyFeature)
                    Response.Redirect("SelfUpdate.aspx");
                else if (gSettings.ChangePasswordFeature)
                    Response.Redirect("ChangePassword.aspx");
                else
                {
                    tableQuesAns.Visible = false;
                    tableQuesNum.Visible = false;
                    pnlMessage.Visible = true;
                    lblDisable.Visible = true;
                    lblError.Visible = false;
                }
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Undoes the row hiding done by SetPolicyChangedCondition for rows 0, 1, 3 and 4; row 2
        /// and captchaRow keep their current visibility. Back and Enroll start hidden so only
        /// btnNext_Click, btnBack_Click or LoadSummary bring them back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetPolicyChangedCondition()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            tableQuesAns.Visible = true;
            tableQuesNum.Visible = false;
            tableQuesAns.Rows[0].Visible = true;
            tableQuesAns.Rows[1].Visible = true;
            tableQuesAns.Rows[3].Visible = true;
            tableQuesAns.Rows[4].Visible = true;
            buttonRow.Visible = true;
            btnBack.Visible = false;
            btnEnroll.Visible = false;
            btnNext.Enabled = true;

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Replaces the wizard with the E0051 message. It hides every input row, disables Next and
        /// appends a row to table3 built from the lblOr, lblRefresh and lblSignIn local resources.
        /// The appended row exists only in the response that built it, and Page_Load calls this
        /// again on each qualifying request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPolicyChangedCondition()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            pnlResult.Visible = true;
            pnlResult.CssClass = "ResultError";
            lblError.Text = GetGlobalResourceObject("LanguageSelection", ServiceCodes.E0051.ToString()).ToString();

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
            cbSummary.Visible = false;
            buttonRow.Visible = true;
            tableQuesNum.Visible = false;

            HyperLink hyperLink = new HyperLink();
            hyperLink.Text = GetLocalResourceObject("lblRefresh").ToString() + ".";
            hyperLink.NavigateUrl = "javascript:void(0)";

            Label labelRefresh1 = new Label();
            labelRefresh1.Text = GetLocalResourceObject("lblOr").ToString() + "&nbsp;";

            Label labelRefresh2 = new Label();
            labelRefresh2.Text = GetLocalResourceObject("lblSignIn").ToString();

            HtmlTableRow tableRow1 = new HtmlTableRow();
            HtmlTableCell tableCell1 = new HtmlTableCell();
            tableCell1.ColSpan = 2;
            tableCell1.Align = "Center";
            tableCell1.Controls.Add(labelRefresh1);
            tableCell1.Controls.Add(hyperLink);
            tableCell1.Controls.Add(labelRefresh2);
            tableRow1.Cells.Add(tableCell1);
            table3.Rows.Add(tableRow1);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Picks one culture's question list: the thread culture if it has one, else "en-US", else
        /// the first key. Example: for fr-FR with keys de-DE and en-US, en-US is used. An empty
        /// dictionary makes the [0] lookup throw. The chosen list is then reordered so mandatory
        /// questions come first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<QuestionDetails> GetOrderedQuestions(Questions questionsSet)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            string culture = string.Empty;
            if (questionsSet.questionDic.ContainsKey(System.Threading.Thread.CurrentThread.CurrentCulture.Name))
                culture = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            else if (questionsSet.questionDic.ContainsKey("en-US"))
                culture = "en-US";
            else
                culture = questionsSet.questionDic.Keys.ToList()[0];

            if (Constants.isDebugEnabled)
                Tracer.Log("Enroll.GetOrderedQuestions", "culture = ", culture);


            List<QuestionDetails> mandatoryQuestions = new List<QuestionDetails>();
            List<QuestionDetails> optionalQuestions = new List<QuestionDetails>();
            int index = 0;

            if (Constants.isDebugEnabled)
                Tracer.Log("Enroll.GetOrderedQuestions", "remove specific question from the count = ", culture);

            QuestionDetails tempQuestion = null;
            foreach (QuestionDetails item in questionsSet.questionDic[culture])
            {
                tempQuestion = null;

                // A blank question text is replaced by the "en-US" entry at the same position,
                // which relies on both culture lists having the same order and at least as many
                // entries.
                if (!string.IsNullOrEmpty(item.question))
                    tempQuestion = item;
                else
                    tempQuestion = questionsSet.questionDic["en-US"][index];

                if (tempQuestion.isManadatory)
                    mandatoryQuestions.Add(tempQuestion);
                else 
                    optionalQuestions.Add(tempQuestion);

                index++;
            }

            // Mandatory questions first, then optional ones, each keeping its original relative
            // order. Example: [A opt, B mand, C opt, D mand] becomes [B, D, A, C].
            mandatoryQuestions.AddRange(optionalQuestions);
            // Stored for GetQuestionInfo, CheckCustomQuestions and
            // CheckMandatoryQuestionsAnswered, which all read this list on later postbacks instead
            // of parsing the policy again.
            Session["OrderedQuestions"] = mandatoryQuestions;
            if (Constants.isDebugEnabled)
                Tracer.LogExit(mandatoryQuestions.Count);

            return mandatoryQuestions;
        }

        /// <summary>
        /// Shows the question table and counter and hides the summary controls. The first question
        /// is loaded only on a GET, because on postback the click handlers and view state already
        /// hold the wizard's current question.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Initialize()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            SelfServicePolicySettings selfServiceSettings = Session[Constants.ResolvedPolicy] as SelfServicePolicySettings;
            tableQuesNum.Visible = true;
            tableQuesAns.Visible = true;
            tableQuesAns.Rows[0].Visible = true;
            tableQuesAns.Rows[1].Visible = true;
            vasumRow.Visible = false;

            cbSummary.Visible = false;
            buttonRow.Visible = true;
            btnNext.Visible = true;
            string selfUpdateLink = Request.QueryString["selfupdate"];

            if (!this.Page.IsPostBack)
                LoadFirstQuestion();


            if (Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }

        /// <summary>
        /// Works only when both userName and Password are in session; otherwise it returns null
        /// with code none. It resolves the user's DN, reads the enrolment data from the directory
        /// attribute, and parses it only to compare the answer count with the policy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object CheckEnrolledUser(out ServiceCodes code)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            object currentUserResponse = null;


            code = ServiceCodes.NONE;
            UserPasswordSelfServiceInterface.IUserManagement iUserManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session[Constants.MyUserManagement];
            SelfServicePolicySettings selfServiceSettings = Session[Constants.ResolvedPolicy] as SelfServicePolicySettings;

            string policyXml = SelfServicePolicySettings.GetXElementFromClass(selfServiceSettings).ToString();
            if (null != Session[Constants.LogedInUsrName] && null != Session["Password"])
            {
                string userDN = iUserManagement.GetUserDNFromUserName(Session[Constants.LogedInUsrName].ToString(), Session["userDomain"].ToString());
                currentUserResponse = iUserManagement.LoadFromActiveDirectory(userDN, Constants.UserEnrollDataID,
                                                                                    Constants.ClassStoreAttribute);

                if (currentUserResponse != null)
                {
                    QuestionsAndAnswers questionAnswersSchema = QuestionsAndAnswers.LoadQuestionsAndAnswers(currentUserResponse.ToString());

                    // Example: 4 stored pairs against noOfQuestions 4 leaves code at none; 4
                    // against 5 sets E0051. The data is still returned in both cases.
                    if (questionAnswersSchema.questionsAndAnswers.Count != selfServiceSettings.noOfQuestions)
                        code = ServiceCodes.E0051;
                }

                if (Constants.isDebugEnabled)
                    Tracer.Log("Enroll.CheckEnrolledUser", "Before Return");
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();

            return currentUserResponse;
        }

        /// <summary>
        /// Builds the first step from the ordered list. The first mandatory question goes into
        /// tbMandatoryQuestion and the combo is hidden. Later mandatory questions are skipped here
        /// and are forced in later by CheckMandatoryQuestionsAnswered. Optional questions become
        /// combo items whose tooltip shows the minimum answer length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadFirstQuestion()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            UserPasswordSelfServiceInterface.IUserManagement iUserManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session[Constants.MyUserManagement];
            SelfServicePolicySettings selfServiceSettings = Session[Constants.ResolvedPolicy] as SelfServicePolicySettings;
            Questions questions = Questions.GetClassFromXmlString(selfServiceSettings.Questions);


            ddlQuestion.Items.Clear();
            bool isMandatoryFound = false;
            foreach (QuestionDetails item in GetOrderedQuestions(questions))
            {
                if (item.isManadatory)
                {
                    if (!isMandatoryFound)
                    {
                        isMandatoryFound = true;
                        tbMandatoryQuestion.Text = item.question;
                        tbMandatoryQuestion.ToolTip = string.Format(this.GetLocalResourceObject("lblMinLength").ToString() + " {0}", item.minAnswerLength);
                        tbMandatoryQuestion.Visible = true;
                        ddlQuestion.Visible = false;
                    }
                }
                else
                {
                    RadComboBoxItem newItem = new RadComboBoxItem(item.question, item.question);
                    newItem.ToolTip = string.Format(this.GetLocalResourceObject("lblMinLength").ToString() + " {0}", item.minAnswerLength);
                    if (!ddlQuestion.Items.Contains(newItem))
                        ddlQuestion.Items.Add(newItem);
                }
            }

            // When the policy allows custom questions, the userEnrolledQuestion resource text is
            // added as a placeholder item. Its value is not in the ordered list, so
            // GetQuestionInfo treats choosing it as a custom question.
            if (selfServiceSettings.noOfCustomQuestions > 0)
            {
                RadComboBoxItem itemUserQuestion = new RadComboBoxItem(this.GetLocalResourceObject("userEnrolledQuestion").ToString(),
                                                                      this.GetLocalResourceObject("userEnrolledQuestion").ToString());
                itemUserQuestion.ToolTip = string.Format(this.GetLocalResourceObject("lblMinLength").ToString() + " {0}", selfServiceSettings.customQuestionMinAnsLength);
                if (!ddlQuestion.Items.Contains(itemUserQuestion))
                    ddlQuestion.Items.Add(itemUserQuestion);
            }
            ddlQuestion.SelectedIndex = 0;

            // Position 0 with no stored answers hides Back in ShowQuestionInfo.
            Session["BackPressedQsnIndex"] = null;

            tableQuesAns.Visible = true;
            tableQuesNum.Visible = true;

            // The resource string takes the step number and the total, e.g. "1" and "5" for a
            // five-question policy.
            lblNoOfQuestion.Text = string.Format(this.GetLocalResourceObject("lblNoOfQuestion").ToString(), 1, selfServiceSettings.noOfQuestions);
            btnBack.Visible = false;

            tableUserQuestion.Visible = false;
            lblError.Text = string.Empty;
            btnNext.Visible = true;

            // GetCurrentQuestion prefers the mandatory text box, so a policy with any mandatory
            // question always opens on its first one.
            ShowQuestionInfo(GetCurrentQuestion());

            cbShowAnswer.Visible = selfServiceSettings.showPassword;

            // Enter submits Next and the cursor starts in the answer box; the handlers set this
            // again after every postback.
            Form.DefaultButton = btnNext.UniqueID;
            Form.DefaultFocus = ctbAnswer.UniqueID;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Picking the placeholder item makes ShowQuestionInfo show the custom question row with an
        /// empty text box; picking a listed question hides that row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ddlQuestion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(ddlQuestion.SelectedValue);

            ShowQuestionInfo(ddlQuestion.SelectedValue);

            Form.DefaultButton = btnNext.UniqueID;
            Form.DefaultFocus = ctbAnswer.UniqueID;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// The order of checks matters: the mandatory text box wins, then the custom question text,
        /// then the combo value. ShowQuestionInfo sets these visibilities together so that only one
        /// source applies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetCurrentQuestion()
        {
            string question = string.Empty;

            if (tbMandatoryQuestion.Visible)
                question = tbMandatoryQuestion.Text;
            else if (tableUserQuestion.Visible)
                question = tbCustomQuestion.Text;
            else
                question = ddlQuestion.SelectedValue;

            return question;
        }

        /// <summary>
        /// Counts answered questions that are custom: keys not in the ordered list, plus listed
        /// keys for which GetQuestionInfo reports custom. It also removes every answered question
        /// from the combo so it cannot be picked twice. It then adds or removes the placeholder
        /// item depending on whether custom slots remain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckCustomQuestions()
        {
            OrderedDictionary sQuestionAnswers = (OrderedDictionary)Session["QuestionAnswers"];
            SelfServicePolicySettings selfServiceSettings = Session[Constants.ResolvedPolicy] as SelfServicePolicySettings;
            List<QuestionDetails> orderedQuestionList = (List<QuestionDetails>)Session["OrderedQuestions"];

            int noOfQsnsAdded = 0;

            if (null != sQuestionAnswers)
            {
                foreach (DictionaryEntry item in sQuestionAnswers)
                {
                    bool isCustom = true;
                    foreach (QuestionDetails qsnDetail in orderedQuestionList)
                    {
                        if (qsnDetail.question.Equals(item.Key.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            bool isManatory = false;
                            bool isUserQsn = false;
                            GetQuestionInfo(item.Key.ToString(), out isManatory, out isUserQsn);
                            if (isUserQsn)
                                noOfQsnsAdded++;
                            isCustom = false;
                            break;

                        }
                    }

                    if (isCustom)
                        noOfQsnsAdded++;

                    try
                    {
                        // FindItemByValue returns null for keys that are not in the combo, such as
                        // custom questions; any exception from removing that is swallowed, so the
                        // loop goes on.
                        ddlQuestion.Items.Remove(ddlQuestion.FindItemByValue(item.Key.ToString()));
                    }
                    catch
                    {
                    }
                }
            }

            string userQsn = this.GetLocalResourceObject("userEnrolledQuestion").ToString();
            RadComboBoxItem item1 = ddlQuestion.FindItemByValue(userQsn);

            // Example: noOfCustomQuestions 2 with one custom answer keeps or adds the placeholder;
            // with two custom answers the placeholder is removed.
            if (selfServiceSettings.noOfCustomQuestions > noOfQsnsAdded)
            {
                if (null != item1)
                    return;

                item1 = new RadComboBoxItem(userQsn, userQsn);
                ddlQuestion.Items.Add(item1);
            }
            else 
                if (null != item1)
                    ddlQuestion.Items.Remove(item1);
        }

        /// <summary>
        /// Looks up the question case-insensitively; if several entries match, the last one wins.
        /// No match leaves the length at -1, which marks the question as custom and uses the
        /// policy's customQuestionMinAnsLength. Example: "First school?" is not listed and the
        /// custom minimum is 4, so it returns 4 with isCustomQsn true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetQuestionInfo(string question, out bool isMandary, out bool isCustomQsn)
        {
            isMandary = false;
            int minAnsLength = -1;
            isCustomQsn = false;

            List<QuestionDetails> questionDetails = (List<QuestionDetails>)Session["OrderedQuestions"];
            SelfServicePolicySettings selfServiceSettings = Session[Constants.ResolvedPolicy] as SelfServicePolicySettings;

            // Side effect: every lookup also resets the show-answer checkbox from the policy's
            // showPassword setting.
            cbShowAnswer.Visible = selfServiceSettings.showPassword;
            foreach (QuestionDetails item in questionDetails)
            {
                if (item.question.Equals(question, StringComparison.InvariantCultureIgnoreCase))
                {
                    isMandary = item.isManadatory;
                    minAnsLength = item.minAnswerLength;
                }
            }

            if (-1 == minAnsLength)
            {
                minAnsLength = selfServiceSettings.customQuestionMinAnsLength;
                isCustomQsn = true;
            }

            return minAnsLength;
        }

        /// <summary>
        /// The view update used for every question change. It sets the minimum-length label, the
        /// custom row and the visibility of the combo and mandatory text box, and prunes the combo
        /// through CheckCustomQuestions. It then puts the shown question back into place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowQuestionInfo(string currentQsn)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(currentQsn);

            bool isMandatory = false;
            bool isCustomQsn = false;
            int minAnsLength = GetQuestionInfo(currentQsn, out isMandatory, out isCustomQsn);

            lblMinAnsLength.Text = this.GetLocalResourceObject("lblMinLength").ToString() + minAnsLength;
            tableUserQuestion.Visible = isCustomQsn;
            ddlQuestion.Visible = !isMandatory;
            tbMandatoryQuestion.Visible = isMandatory;
            // Pruning runs before AddItem, so a question that was already answered and is being
            // revisited after Back is removed and then inserted again at the top and selected.
            CheckCustomQuestions();
            if (isMandatory)
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("isMandatory");
                lblMinAnsLength.Text += "<br/>" + this.GetLocalResourceObject("QuestionTooltip").ToString();
                tbMandatoryQuestion.Text = currentQsn;
            }
            else if (isCustomQsn)
            {
                AddItem(this.GetLocalResourceObject("userEnrolledQuestion").ToString());
                // When the current question is the placeholder itself, the custom box is left
                // blank for the user to type; otherwise it holds the custom text entered earlier.
                if (!string.Equals(this.GetLocalResourceObject("userEnrolledQuestion").ToString(), currentQsn, StringComparison.InvariantCultureIgnoreCase))
                    tbCustomQuestion.Text = currentQsn;
                else
                    tbCustomQuestion.Text = string.Empty;
            }
            else
                AddItem(currentQsn);

            // Back shows only past position 0; the session value is absent on a fresh wizard.
            btnBack.Visible = (null != Session["BackPressedQsnIndex"] && 0 < (int)Session["BackPressedQsnIndex"]);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Missing questions are inserted at the top rather than appended, so a revisited question
        /// appears first in the combo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddItem(string question)
        {
            RadComboBoxItem item = ddlQuestion.FindItemByValue(question);
            if (null == item)
            {
                item = new RadComboBoxItem(question, question);
                ddlQuestion.Items.Insert(0, item);
            }
            item.Selected = true;
        }

        /// <summary>
        /// All callers here pass nextClick true, so the empty-answer shortcut does not apply to
        /// them. The checks run in this order: an empty custom question text, then the minimum
        /// length, then repeated answers. The first failure sets lblError and shows the error
        /// panel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ValidateQuestionAnswer(string question, string answer, bool nextClick)
        {
            bool isValid = true;

            bool isMandatory = false;
            bool isCustomQsn = false;
            lblError.Text = string.Empty;

            if (!nextClick && string.IsNullOrEmpty(answer))
                return true;

            int minAnsLength = GetQuestionInfo(question, out isMandatory, out isCustomQsn);
            // An empty custom text box makes GetCurrentQuestion return "", which no listed
            // question matches, so GetQuestionInfo reports custom and this branch rejects it.
            if (isCustomQsn && string.IsNullOrEmpty(question))
            {
                pnlResult.Visible = true;
                pnlResult.CssClass = "ResultError";
                lblError.Text = GetLocalResourceObject("lblQuestionEmpty").ToString();
                return false;
            }

            // Example: minimum 4 and answer "cat" has length 3, so it fails with lblAnsMinLenErr
            // followed by 4.
            if (answer.Length < minAnsLength)
            {
                pnlResult.Visible = true;
                pnlResult.CssClass = "ResultError";
                lblError.Text = string.Format("{0} {1}", GetLocalResourceObject("lblAnsMinLenErr").ToString(), minAnsLength);
                isValid = false;
            }
            else if (!((SelfServicePolicySettings)Session[Constants.ResolvedPolicy]).allowSameAnswers)
            {
                // The answer is compared case-insensitively with the stored answers of other
                // questions only, so saving the same answer again for the current question passes.
                // Example: "Rex" stored for Q1 rejects "rex" for Q2. btnNext_Click creates this
                // dictionary before calling, so it is not null here.
                foreach (DictionaryEntry item in (OrderedDictionary)Session["QuestionAnswers"])
                {
                    if (!item.Key.ToString().Equals(question, StringComparison.InvariantCultureIgnoreCase) &&
                        answer.Equals(item.Value.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        pnlResult.Visible = true;
                        pnlResult.CssClass = "ResultError";
                        lblError.Text = GetLocalResourceObject("lblAnswerRepeat").ToString();
                        isValid = false;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Has two paths. If the position equals the number of stored answers, a new pair is
        /// appended. If the position is lower, the user went Back, and the pair at that position is
        /// replaced. Either path moves the position forward by one and shows the next question or
        /// the summary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void btnNext_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Form.DefaultButton = btnNext.UniqueID;
            Form.DefaultFocus = ctbAnswer.UniqueID;

            List<QuestionDetails> orderedQuestionList = (List<QuestionDetails>)Session["OrderedQuestions"];
            SelfServicePolicySettings selfServiceSettings = Session[Constants.ResolvedPolicy] as SelfServicePolicySettings;
            int currentQAIndex = 0;
            // Absent on the first Next, so it starts at 0.
            if (null != Session["BackPressedQsnIndex"])
                currentQAIndex = (int)Session["BackPressedQsnIndex"];

            OrderedDictionary sQuestionAnswers = (OrderedDictionary)Session["QuestionAnswers"];
            if (null == sQuestionAnswers)
            {
                sQuestionAnswers = new OrderedDictionary();
                Session["QuestionAnswers"] = sQuestionAnswers;
            }

            string question = GetCurrentQuestion();

            if (!ValidateQuestionAnswer(question, ctbAnswer.Text, true))
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogExit("btnNext_Click", "ValidationFailure");
                // On failure the position is unchanged and the user stays on the same question
                // with the error shown.
                btnBack.Visible = (currentQAIndex > 0);
                return;
            }

            {
                if (currentQAIndex >= sQuestionAnswers.Count)
                {
                    // OrderedDictionary without a comparer matches keys by exact string, so a
                    // question that differs only in letter case is not caught here.
                    if (sQuestionAnswers.Contains(question))
                    {
                        pnlResult.Visible = true;
                        pnlResult.CssClass = "ResultError";
                        lblError.Text = "This question has been used before in this enrollment. Please choose another question.";
                        btnBack.Visible = (currentQAIndex > 0);
                        return;
                    }

                    sQuestionAnswers.Add(question, ctbAnswer.Text);
                    Session["QuestionAnswers"] = sQuestionAnswers;
                    ctbAnswer.Text = string.Empty;
                    currentQAIndex++;
                    Session["BackPressedQsnIndex"] = currentQAIndex;

                    // Example: with noOfQuestions 3, the third append makes the count 3 and
                    // switches to the summary with instructions and captcha settings.
                    if (sQuestionAnswers.Count == selfServiceSettings.noOfQuestions)
                    {
                        SetInstruction();
                        LoadSummary();

                        SetCaptchaSettings(selfServiceSettings, pnlCaptcha.FindControl("RadCaptcha1") as RadCaptcha);
                        vasumRow.Visible = true;
                    }
                    else
                    {
                        string nextQsn = string.Empty;
                        // The second argument makes the value lookup ignore case, matching how the
                        // rest of the page compares question text.
                        RadComboBoxItem item = ddlQuestion.FindItemByValue(question, true);
                        if (null != item)
                        {
                            ddlQuestion.Items.Remove(item);
                            ddlQuestion.ClearSelection();
                        }
                        if (null != ddlQuestion.Items && ddlQuestion.Items.Count > 0)
                            ddlQuestion.Items[0].Selected = true;

                        tbCustomQuestion.Text = string.Empty;
                        CheckCustomQuestions();
                        // An unanswered mandatory question takes priority over the combo
                        // selection. Example: ordered [M1, M2, O1], after answering M1 the next
                        // shown question is M2 in the mandatory text box; after M2 the selected
                        // combo item is shown.
                        if (CheckMandatoryQuestionsAnswered(out nextQsn))
                            nextQsn = ddlQuestion.SelectedValue;
                        ShowQuestionInfo(nextQsn);
                    }
                }
                else
                {
                    // The key at the current position is the question stored for this step before
                    // the user went Back.
                    string currentQsn = sQuestionAnswers.Keys.Cast<string>().ToArray()[currentQAIndex];
                    currentQAIndex++;
                    Session["BackPressedQsnIndex"] = currentQAIndex;

                    // A changed question keeps its step: the old key is removed and the new pair
                    // is inserted at the same index. Example: keys [Q1, Q2, Q3] at index 1 with Q5
                    // chosen become [Q1, Q5, Q3].
                    if (!question.Equals(currentQsn, StringComparison.InvariantCultureIgnoreCase))
                    {
                        sQuestionAnswers.Remove(currentQsn);
                        sQuestionAnswers.Insert(currentQAIndex - 1, question, ctbAnswer.Text);
                    }
                    else
                        sQuestionAnswers[question] = ctbAnswer.Text;

                    Session["QuestionAnswers"] = sQuestionAnswers;
                    ctbAnswer.Text = string.Empty;

                    // Reaching the last step from an edit also opens the summary, with cbSummary
                    // unchecked so the answers start masked.
                    if (currentQAIndex == selfServiceSettings.noOfQuestions)
                    {
                        SetInstruction();
                        LoadSummary();

                        SetCaptchaSettings(selfServiceSettings, pnlCaptcha.FindControl("RadCaptcha1") as RadCaptcha);
                        vasumRow.Visible = true;

                        cbSummary.Checked = false;
                    }
                    else
                    {
                        RadComboBoxItem item = ddlQuestion.FindItemByValue(question);
                        if (null != item)
                            ddlQuestion.Items.Remove(item);

                        // When later answers already exist, the next stored question is shown with
                        // its saved answer filled in. Otherwise the wizard continues with a fresh
                        // question as in the append path.
                        if (sQuestionAnswers.Count > currentQAIndex)
                        {
                            string nextQsn = sQuestionAnswers.Keys.Cast<string>().ToArray()[currentQAIndex];
                            ShowQuestionInfo(nextQsn);
                            ctbAnswer.Text = sQuestionAnswers[nextQsn].ToString();
                        }
                        else
                        {
                            CheckCustomQuestions();
                            string nextQsn = string.Empty;
                            ddlQuestion.ClearSelection();
                            if (ddlQuestion.Items.Count > 0)
                                ddlQuestion.Items[0].Selected = true;

                            if (CheckMandatoryQuestionsAnswered(out nextQsn))
                                nextQsn = ddlQuestion.SelectedValue;
                            ShowQuestionInfo(nextQsn);
                        }
                    }
                }
            }

            btnBack.Visible = true;
            // The counter shows the next step number. Example: after the first answer the position
            // is 1, so it shows 2 of N. On the summary step LoadSummary has already hidden this
            // counter table.
            lblNoOfQuestion.Text = string.Format(this.GetLocalResourceObject("lblNoOfQuestion").ToString(), currentQAIndex + 1, selfServiceSettings.noOfQuestions);

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Walks the ordered list and returns false with the first mandatory question that is not
        /// yet an exact key in the answers; otherwise it returns true with an empty string. Because
        /// mandatory questions come first in the list, they are forced in policy order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckMandatoryQuestionsAnswered(out string question)
        {
            Tracer.LogEntrace();
            bool isAnsweredAll = true;
            question = string.Empty;

            List<QuestionDetails> orderedQuestionList = (List<QuestionDetails>)Session["OrderedQuestions"];
            SelfServicePolicySettings selfServiceSettings = Session[Constants.ResolvedPolicy] as SelfServicePolicySettings;
            OrderedDictionary availableQsn = (OrderedDictionary)Session["QuestionAnswers"];
            foreach (QuestionDetails item in orderedQuestionList)
            {
                if (item.isManadatory && !availableQsn.Contains(item.question))
                {
                    isAnsweredAll = false;
                    question = item.question;
                    Tracer.LogExit(isAnsweredAll, question);
                    return isAnsweredAll;
                }
            }

            Tracer.LogExit(isAnsweredAll, question);
            return isAnsweredAll;
        }

        /// <summary>
        /// Switches to the summary: Enroll becomes the default button and focus moves to the
        /// captcha text box. It builds a header row and one row per stored pair. Each row holds the
        /// HTML-encoded question and a read-only masked box with the answer. The rows are not
        /// persisted, so every postback that shows the summary must call this again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSummary()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            Form.DefaultButton = btnEnroll.UniqueID;
            Form.DefaultFocus = TextBox1.UniqueID;


            btnNext.Visible = false;
            btnEnroll.Visible = true;
            tableQuesAns.Visible = true;

            SelfServicePolicySettings selfServiceSettings = Session[Constants.ResolvedPolicy] as SelfServicePolicySettings;

            cbSummary.Visible = selfServiceSettings.showPassword;

            cbShowAnswer.Visible = false;
            buttonRow.Visible = true;

            tableQuesNum.Visible = false;
            tableSummary.Visible = true;

            HtmlTableRow tableRow1 = new HtmlTableRow();
            tableRow1.BorderColor = "#505050";
            HtmlTableCell tableCell1 = new HtmlTableCell();
            Label lblSummText = new Label();
            lblSummText.Font.Bold = true;
            lblSummText.Font.Size = FontUnit.Medium;
            lblSummText.Text = this.GetLocalResourceObject("lblHeader1").ToString();
            tableCell1.Controls.Add(lblSummText);
            HtmlTableCell tableCell2 = new HtmlTableCell();
            Label lblSummText1 = new Label();
            lblSummText1.Text = this.GetLocalResourceObject("lblHeader2").ToString();
            lblSummText1.Font.Bold = true;
            lblSummText1.Font.Size = FontUnit.Medium;
            tableCell2.Controls.Add(lblSummText1);
            tableRow1.Cells.Add(tableCell1);
            tableRow1.Cells.Add(tableCell2);
            tableRow1.Visible = true;
            // The header goes in at index 0 and the answer rows at 1 to n, so they appear above
            // the rows tableSummary already has, in entry order.
            tableSummary.Rows.Insert(0, tableRow1);
            int index = 1;

            OrderedDictionary sQuestionAnswers = (OrderedDictionary)Session["QuestionAnswers"];
            foreach (DictionaryEntry item in sQuestionAnswers)
            {
                HtmlTableRow tableRow = new HtmlTableRow();
                HtmlTableCell tableCell = new HtmlTableCell();
                Label lblSummText2 = new Label();
                lblSummText2.Text = Server.HtmlEncode(item.Key.ToString());
                tableCell.Align = "Left";
                tableCell.Controls.Add(lblSummText2);

                HtmlTableCell tableCell3 = new HtmlTableCell();
                CustomWebControls.CustomTextBox cb = new CustomWebControls.CustomTextBox();
                cb.TextMode = TextBoxMode.Password;
                cb.ReadOnly = true;
                cb.Text = item.Value.ToString();
                // Registered so that Page_Load can switch these boxes between plain and masked
                // text.
                customTextBoxList.Add(cb);

                tableCell3.Controls.Add(cb);
                tableRow.Cells.Add(tableCell);
                tableRow.Cells.Add(tableCell3);
                tableRow.Visible = true;
                tableSummary.Rows.Insert(index, tableRow);
                index++;
            }
            // Hides the question input rows and vasumRow. Callers that need vasumRow make it
            // visible again afterwards.
            tableQuesAns.Rows[0].Visible = false;
            tableQuesAns.Rows[1].Visible = false;
            tableQuesAns.Rows[2].Visible = false;
            tableQuesAns.Rows[3].Visible = false;
            vasumRow.Visible = false;

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Masks or unmasks the answer box. ShowQuestionInfo then runs again so the combo, labels
        /// and custom row match the current question after the postback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void cbShowAnswer_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(cb.Checked);

            if (cb.Checked)
                ctbAnswer.TextMode = TextBoxMode.SingleLine;
            else
                ctbAnswer.TextMode = TextBoxMode.Password;

            ShowQuestionInfo(GetCurrentQuestion());

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Steps back one position and shows the stored question and answer there, discarding
        /// whatever is in the answer box. Example: keys [Q1, Q2] at position 2 move to position 1,
        /// showing Q2 with its saved answer. The button is visible only when the position is above
        /// 0, which is set when it is shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void btnBack_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Form.DefaultButton = btnNext.UniqueID;
            Form.DefaultFocus = ctbAnswer.UniqueID;

            lblError.Text = string.Empty;
            // Leaving the summary hides the captcha; btnNext_Click shows it again when the last
            // step is reached.
            captchaRow.Visible = false;

            int currentQAIndex = (int)Session["BackPressedQsnIndex"];

            List<QuestionDetails> orderedQuestionList = (List<QuestionDetails>)Session["OrderedQuestions"];
            SelfServicePolicySettings selfServiceSettings = Session[Constants.ResolvedPolicy] as SelfServicePolicySettings;

            OrderedDictionary sQuestionAnswers = (OrderedDictionary)Session["QuestionAnswers"];

            string currentQsn = GetCurrentQuestion();
            currentQAIndex--;
            Session["BackPressedQsnIndex"] = currentQAIndex;
            btnBack.Visible = 0 < currentQAIndex;

            string question = sQuestionAnswers.Keys.Cast<string>().ToArray()[currentQAIndex];

            ShowQuestionInfo(question);
            ctbAnswer.Text = sQuestionAnswers[question].ToString();

            lblNoOfQuestion.Text = string.Format(this.GetLocalResourceObject("lblNoOfQuestion").ToString(), currentQAIndex + 1, selfServiceSettings.noOfQuestions);

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Saves the answers only if the page validators pass and the policy resolved from the
        /// service still matches the session copy. If the policy has changed, it redirects to
        /// restart the wizard. Otherwise it calls EnrollUser and shows the message for the final
        /// code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void btnEnroll_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            object currentUserResponse = null;
            // Filled by ResolvePolicyForUser and EnrollUser, so the final message reflects
            // whichever call last set it.
            ServiceCodes code = ServiceCodes.E0002;
            UserPasswordSelfServiceInterface.IUserManagement iUserManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session[Constants.MyUserManagement];
            Dictionary<LicenseFeatureTypes, LicenseStatus> licenseStatus = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session["licenseStatusList"];
            pnlResult.CssClass = "ResultSuccess";

            string selfUpdateLink = Request.QueryString["selfupdate"];

            bool isUserBrowserInput;
            try
            {
                isUserBrowserInput = bool.Parse(Request.QueryString["isUserBrowserInput"]);
            }
            catch (Exception ex)
            {
                if (Constants.isDebugEnabled)
                    Tracer.LogException(ex);
            }

            SelfServicePolicySettings selfServiceSettings = Session[Constants.ResolvedPolicy] as SelfServicePolicySettings;
            // Applied before validation so the captcha image and the captcha row match the current
            // policy on this postback.
            SetCaptchaSettings(selfServiceSettings, pnlCaptcha.FindControl("RadCaptcha1") as RadCaptcha);
            if (this.Page.IsValid)
            {
                OrderedDictionary sQuestionAnswers = (OrderedDictionary)Session["QuestionAnswers"];
                Dictionary<string, string> QuestionAnswers = new Dictionary<string, string>();
                // Copies the answers into a Dictionary in entry order; the wizard only ever adds
                // each key once.
                foreach (DictionaryEntry item in sQuestionAnswers)
                    QuestionAnswers.Add(item.Key.ToString(), item.Value.ToString());

                string decodeRemoteIP = Request.UserHostAddress;

                // The policy is resolved again for this user so that a change made since the
                // wizard started is detected before saving.
                string policyXml = iUserManagement.ResolvePolicyForUser(Session[Constants.LogedInUsrName].ToString(),
                                                                            Session[Constants.ScopeDN].ToString(),
                                                                            Session["userDomain"].ToString(),
                                                                            out code);
                SelfServicePolicySettings recentSettings = SelfServicePolicySettings.GetClassFromXElement(policyXml);

                // Compares the serialized forms of the two policies. Example: noOfQuestions 4 in
                // session and 5 now means they differ, so the redirect below restarts the wizard.
                if (ComparePolicies(recentSettings, selfServiceSettings))
                {
                    string newPassword = string.Empty;
                    // The new password comes from the session as a SecureString; if there is none,
                    // an empty string is sent.
                    if (null != Session["newUserPassword"])
                        newPassword = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetPasswordStringFromSecureString((SecureString)Session["newUserPassword"]);
                    if (iUserManagement.EnrollUser(policyXml, QuestionAnswers, Session["userDomain"].ToString(),
                                                                Session[Constants.LogedInUsrName].ToString(), newPassword,
                                                                Request.UserHostAddress, Session[Constants.ScopeDN].ToString(),
                                                                decodeRemoteIP, ((DropDownList)Master.FindControl("ddlLanguages")).SelectedValue, ref code, ref currentUserResponse))
                    {
                        tableQuesAns.Visible = false;
                        tableQuesNum.Visible = false;
                        Session["label"] = null;
                        Session["ColorClass"] = null;
                        pnlResult.Visible = true;
                        cellInstruction.Visible = false;
                        pnlResult.CssClass = "ResultSuccess";
                    }
                }
                else
                {
                    code = ServiceCodes.E0051;
                    // true.ToString() gives "True", so Page_Load sees a non-empty selfupdate value
                    // and starts the wizard instead of showing the enrolled summary.
                    Response.Redirect("Enroll.aspx?selfupdate=" + true.ToString());
                }

                pnlResult.Visible = true;
                // Runs whatever EnrollUser returned, so success and failure messages both come
                // from GetErrorMessages.
                lblError.Text = GetErrorMessages(currentUserResponse, code);

                // E0074 replaces the message with the FillLicense text and hides the wizard
                // tables.
                if (ServiceCodes.E0074 == code)
                {
                    tableQuesAns.Visible = false;
                    tableQuesNum.Visible = false;
                    lblError.Text = this.GetLocalResourceObject("FillLicense").ToString();
                }
            }
            else
            {
                // When validation fails, for example on a wrong captcha, the summary table is
                // rebuilt because its rows are not recreated on postback.
                LoadSummary();
                vasumRow.Visible = true;
                btnBack.Visible = true;
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Does nothing; the summary boxes are switched between plain and masked in Page_Load from
        /// cbSummary.Checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void cbSummary_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The captcha is created in OnInit on every request so that it exists before view state
        /// and posted data are loaded, which validation in btnEnroll_Click relies on. It checks the
        /// text typed into TextBox1 and belongs to the "Enroll" validation group.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnInit(EventArgs e)
        {
            RadCaptcha RadCaptcha1 = new RadCaptcha();
            RadCaptcha1.ID = "RadCaptcha1";
            RadCaptcha1.ValidationGroup = "Enroll";
            RadCaptcha1.ValidatedTextBoxID = TextBox1.ID;
            RadCaptcha1.CaptchaImage.RenderImageOnly = true;
            RadCaptcha1.ForeColor = Color.Red;
            RadCaptcha1.Attributes.Add("class", "Captcha");
            RadCaptcha1.ErrorMessage = "Invalid image validation text";
            pnlCaptcha.Controls.Add(RadCaptcha1);

            base.OnInit(e);
        }

        /// <summary>
        /// Copies the policy's captcha options onto the control. The warp and noise levels are
        /// parsed by enum name, so a name that is not a member of the Telerik enum makes Enum.Parse
        /// throw an ArgumentException. The captcha row shows only when captcha is enabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCaptchaSettings(SelfServicePolicySettings selfServiceSettings, RadCaptcha RadCaptcha1)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            captchaRow.Visible = selfServiceSettings.EnableCaptcha;
            RadCaptcha1.CaptchaImage.EnableCaptchaAudio = selfServiceSettings.EnableAudioCaptcha;
            CaptchaFontWarpFactor fontWrap = (CaptchaFontWarpFactor)Enum.Parse(typeof(CaptchaFontWarpFactor), selfServiceSettings.WarphingLevel);
            RadCaptcha1.CaptchaImage.FontWarp = fontWrap;
            CaptchaLineNoiseLevel lineNoiseLevel = (CaptchaLineNoiseLevel)Enum.Parse(typeof(CaptchaLineNoiseLevel), selfServiceSettings.LinenoiseCaptcha);
            RadCaptcha1.CaptchaImage.LineNoise = lineNoiseLevel;
            CaptchaBackgroundNoiseLevel bgNoiseLevel = (CaptchaBackgroundNoiseLevel)Enum.Parse(typeof(CaptchaBackgroundNoiseLevel), selfServiceSettings.BackNoiseCaptcha);
            RadCaptcha1.CaptchaImage.BackgroundNoise = bgNoiseLevel;
            RadCaptcha1.CaptchaImage.TextLength = selfServiceSettings.CharLengthCaptcha;

            if (Constants.isDebugEnabled)
                Tracer.LogExit("SetCaptchaSettings.TextLength = " + RadCaptcha1.CaptchaImage.TextLength);
        }

        /// <summary>
        /// View for a user who is already enrolled. It hides the inputs and buttons, then adds a
        /// row with a link to Enroll.aspx?selfupdate=True for re-enrolling. It adds a second row
        /// with a nested table of the HTML-encoded question texts. Answers never appear.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SummarizeEnrolledQuestions(List<string> questions)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            btnNext.Visible = false;
            tableQuesAns.Visible = true;
            tableQuesAns.Rows[0].Visible = false;
            tableQuesAns.Rows[1].Visible = false;
            tableQuesAns.Rows[2].Visible = false;
            tableQuesAns.Rows[3].Visible = false;
            tableQuesAns.Rows[4].Visible = false;
            captchaRow.Visible = false;
            cbSummary.Visible = false;

            btnEnroll.Visible = false;
            btnBack.Visible = false;
            cbShowAnswer.Visible = false;

            HyperLink hyperLink = new HyperLink();
            hyperLink.Text = GetLocalResourceObject("lblRefresh").ToString();
            hyperLink.NavigateUrl = "Enroll.aspx?selfupdate=" + true.ToString();

            HtmlTableRow tableRow1 = new HtmlTableRow();
            HtmlTableCell tableCell1 = new HtmlTableCell();
            tableCell1.ColSpan = 2;
            tableCell1.Align = "Center";
            Label labelRefresh1 = new Label();
            labelRefresh1.Text = GetLocalResourceObject("lblIfEnrolled").ToString() + "&nbsp;";

            Label labelRefresh2 = new Label();
            labelRefresh2.Text = "&nbsp;" + GetLocalResourceObject("lblToContinue").ToString() + " ";
            tableCell1.Controls.Add(labelRefresh1);
            tableCell1.Controls.Add(hyperLink);
            tableCell1.Controls.Add(labelRefresh2);
            tableRow1.Cells.Add(tableCell1);
            // Inserting at index 8 and then 9 needs tableQuesAns to already have at least 8 rows;
            // a higher index than the row count makes Insert throw.
            tableQuesAns.Rows.Insert(8, tableRow1);

            HtmlTableRow tableRow = new HtmlTableRow();
            tableRow.BorderColor = "#505050";
            tableRow.Style.Add(HtmlTextWriterStyle.Display, "block");
            HtmlTableCell tableCell12 = new HtmlTableCell();
            tableCell12.ColSpan = 2;
            tableCell12.Align = "Center";
            HtmlTable tb = new HtmlTable();
            tb.Align = "Center";

            HtmlTableRow r = new HtmlTableRow();
            HtmlTableCell c = new HtmlTableCell();
            Label l = new Label();
            l.Text = this.GetLocalResourceObject("lblHeader1").ToString();
            c.Controls.Add(l);

            c.ColSpan = 2;
            c.Align = "Center";
            c.Attributes.Add("display", "block"); 
            r.Cells.Add(c);

            tb.Rows.Add(r);
            tb.Attributes.Add("display", "block");
            tb.CellPadding = 0;
            tb.CellSpacing = 0;
            foreach (string item in questions)
            {
                HtmlTableRow r1 = new HtmlTableRow();
                HtmlTableCell c1 = new HtmlTableCell();
                Label l1 = new Label();
                l1.Text = Server.HtmlEncode(item);
                c1.Align = "Left";
                c1.ColSpan = 2;
                c1.Controls.Add(l1);
                r1.Cells.Add(c1);
                tb.Rows.Add(r1);
            }
            tableCell12.Controls.Add(tb);

            tableRow.Cells.Add(tableCell12);
            tableQuesAns.Rows.Insert(9, tableRow);

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Serializes both policies to XML strings and compares them ignoring case, so any
        /// difference in any serialized setting counts as changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ComparePolicies(SelfServicePolicySettings recentSettings, SelfServicePolicySettings oldSettings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            bool isSame = false;

            string newSettingsStr = SelfServicePolicySettings.GetXElementFromClass(recentSettings).ToString();
            string oldSettingsStr = SelfServicePolicySettings.GetXElementFromClass(oldSettings).ToString();

            if (string.Equals(newSettingsStr, oldSettingsStr, StringComparison.InvariantCultureIgnoreCase))
                isSame = true;

            if (Constants.isDebugEnabled)
                Tracer.LogExit(isSame);
            return isSame;
        }

        /// <summary>
        /// Returns true only if every check passes. Enrolment must be enabled, the session must
        /// hold the service, and the licence must allow self-service. When the service returns a
        /// licence map, its SelfService entry decides. When it returns null, the installed-features
        /// code decides and Basic.CheckLicense is run. A denial hides the tables and shows a
        /// message, and may redirect to SelfUpdate.aspx.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool validateLicense()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            bool isValidated = false;
            UserPasswordSelfServiceInterface.IUserManagement iUserManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session[Constants.MyUserManagement];

            GeneralSettings gSettings = GeneralSettings.GetClassFromXElement(iUserManagement.GetGeneralSettingsXML(Session[Constants.ScopeDN].ToString()));

            if (!gSettings.EnrollementFeature)
            {
                tableQuesAns.Visible = false;
                tableQuesNum.Visible = false;
                lblDisable.Visible = true;
                lblError.Visible = false;
                return isValidated;
            }
            if (Session[Constants.MyUserManagement] == null)
            {
                tableQuesAns.Visible = false;
                tableQuesNum.Visible = false;
                lblDisable.Visible = true;
                lblError.Visible = false;
                lblDisable.Text = this.GetGlobalResourceObject("LanguageSelection", (ServiceCodes.E0084).ToString()).ToString();

                if (Constants.isDebugEnabled)
                    Tracer.Log("Enroll.validateLicense", "Exit 1");

                return isValidated;
            }

            int currentInstalledFuncModes = gSettings.InstalledFeaturesCode;
            ServiceCodes retCode = ServiceCodes.NONE;

            Dictionary<LicenseFeatureTypes, LicenseStatus> licenseStatus =
                iUserManagement.CheckLicense(out retCode);
            if (Constants.isDebugEnabled)
                Tracer.Log("Enroll.validateLicense", "licenseStatus", licenseStatus);
            if (null == licenseStatus)
            {
                // A null licence map falls back to the features installed according to the general
                // settings.
                List<FunctionalMode> flist = GeneralSettings.GetLicenseFeatureType(currentInstalledFuncModes);
                if (!flist.Contains(FunctionalMode.SelfService))
                {
                    tableQuesAns.Visible = false;
                    tableQuesNum.Visible = false;
                    lblDisable.Visible = true;
                    lblError.Visible = false;
                    lblDisable.Text = this.GetGlobalResourceObject("LanguageSelection", (ServiceCodes.E0072).ToString()).ToString();

                    if (Constants.isDebugEnabled)
                        Tracer.Log("Enroll.validateLicense", "Exit 2");
                    if (flist.Contains(FunctionalMode.SelfUpdate) ||
                        gSettings.SelfUpdatePolicyFeature)
                    {
                        Response.Redirect("SelfUpdate.aspx");
                    }
                }
                else
                {
                    Basic basic = new Basic();
                    // A non-empty string from Basic.CheckLicense is treated as a rejection and
                    // redirects to LicenseExpired.aspx; only an empty or null result validates.
                    string strResult = basic.CheckLicense(Session[Constants.MyUserManagement]);
                    if (!string.IsNullOrEmpty(strResult))
                        Response.Redirect("~/LicenseExpired.aspx");
                    else
                        isValidated = true;
                }

            }
            else
            {
                // A SelfService entry with any status other than IsValid gives E0085; no entry at
                // all gives E0074 and may redirect to SelfUpdate.aspx.
                if (licenseStatus.ContainsKey(LicenseFeatureTypes.SelfService))
                {
                    //if self service license is valid
                    if (licenseStatus[LicenseFeatureTypes.SelfService] == LicenseStatus.Valid)
                        isValidated = true;
                    else  //if self service license is invalid/expired
                    {
                        tableQuesAns.Visible = false;
                        tableQuesNum.Visible = false;
                        lblDisable.Visible = true;
                        lblError.Visible = false;
                        lblDisable.Text = this.GetGlobalResourceObject("LanguageSelection", (ServiceCodes.E0085).ToString()).ToString();

                        if (Constants.isDebugEnabled)
                            Tracer.Log("Enroll.validateLicense", "Exit 3");
                    }
                }
                else  //if self service not installed
                {
                    tableQuesAns.Visible = false;
                    tableQuesNum.Visible = false;
                    lblDisable.Visible = true;
                    lblError.Visible = false;
                    lblDisable.Text = this.GetGlobalResourceObject("LanguageSelection", (ServiceCodes.E0074).ToString()).ToString();

                    if (Constants.isDebugEnabled)
                        Tracer.Log("Enroll.validateLicense", "Exit 4");
                    if (licenseStatus.ContainsKey(LicenseFeatureTypes.SelfUpdate) ||
                         gSettings.SelfUpdatePolicyFeature)
                    {
                        Response.Redirect("SelfUpdate.aspx");
                    }
                }
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(isValidated);

            return isValidated;
        }

        /// <summary>
        /// Fetches the general settings again and shows the instruction rows only when enrol
        /// instructions are enabled and the text is not empty. The text is assigned as HTML, so
        /// markup in the configured instruction is rendered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetInstruction()
        {
            UserPasswordSelfServiceInterface.IUserManagement iUserManagement = (UserPasswordSelfServiceInterface.IUserManagement)Session[Constants.MyUserManagement];
            GeneralSettings gSettings = GeneralSettings.GetClassFromXElement(iUserManagement.GetGeneralSettingsXML(Session[Constants.ScopeDN].ToString()));
            if ((gSettings.specialInstructions.EnableEnrollInstructions) && (!string.IsNullOrEmpty(gSettings.specialInstructions.EnrollInstruction)))
            {
                cellInstruction.Visible = true;
                cellSpecialInstruction.Visible = true;
                divSpecialInstruction.InnerHtml = gSettings.specialInstructions.EnrollInstruction;
            }
            else
            {
                cellSpecialInstruction.Visible = false;
                cellInstruction.Visible = false;
            }
        }
    }
}
