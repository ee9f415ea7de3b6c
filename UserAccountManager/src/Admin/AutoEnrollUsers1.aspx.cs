/*
 * Runs a wizard page where an administrator pairs each security question of a reset policy with a
 * directory attribute and chooses the users the policy covers. Page_Load re-serializes the
 * session's policy settings into session on every request, and LoadQuestion reads them back while
 * the grid rows are being built. The grid's DataTable is also kept in session so that Page_Init
 * can rebind it on each postback, and GridBind then rebuilds the dynamic question and attribute
 * controls in every row before their posted values and events are needed. Choosing a question in
 * one row removes it from the other rows' lists. Re-enroll and skip follow the same steps: fetch
 * the policy chosen by the po query value (the policy name), rebuild its question-answer XML and user scope
 * from the page, and start a background save task whose id goes to session for the progress
 * window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using ElreVanAuto.Common;
using ElreVan.Utilities;
using System.Security;
using Telerik.Web.UI;
using System.Web;

namespace UserAccountManager.Admin
{

    using UserPasswordSelfServiceCommon;
    using UserPasswordSelfServiceInterface;
    using ElreVan.ElreVanSystem.Security;
    using System.Xml.Linq;

    public partial class AutoEnrollUsers1 : Basic
    {

        /// <summary>
        /// Runs on every request. The settings are stored under LastSelfSettingPolicyXML each time,
        /// so LoadQuestion, which GridBind calls, always sees the current policy. If the session
        /// entry is missing, the "as" cast yields null and that null is what gets passed on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {

            #region Get selfServiceSettings
            UserPasswordSelfServiceCommon.SelfServicePolicySettings selfServiceSettings = Session[StringConstants.SessionSelfServicePolicySetting] as UserPasswordSelfServiceCommon.SelfServicePolicySettings;
            Session[Constants.LastSelfSettingPolicyXML] = SelfServicePolicySettings.GetXElementFromClass(selfServiceSettings);
            #endregion
            // Only on the first visit: the wizard starts on its first tab and both grids are
            // built. On postbacks the grid comes back from session in Page_Init instead.
            if (!IsPostBack)
            {
                RadTabStrip1.SelectedIndex = 0;
                RadMultiPage1.SelectedIndex = 0;
                LoadEnrollmentGrid(selfServiceSettings);
                LoadTargetGrid(selfServiceSettings);
            }
            #region Setting Windows to be hidden
            // Both windows are reset to hidden on every request. Web Forms raises click events
            // after Load, so a handler on this same request can set VisibleOnPageLoad back to
            // true, and only then does a window open.
            rwAutoEnrollConfirm.VisibleOnPageLoad = false;
            radWindow.VisibleOnPageLoad = false;
            #endregion
            // Applies the scope control's default settings for the current ddlEnroll selection on
            // every request, postbacks included.
            ucSelectScope.SetDefaultControlsSettings(ddlEnroll.SelectedValue, "ControlDefaultSettings");
        }

        #region Methods

        /// <summary>
        /// Clears the whole session first and only then records the current path and query under
        /// LastVisiedPage. In the reverse order, Clear would erase the recorded page. The redirect
        /// goes to index.aspx under Constants.root.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Redirect()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Session.Clear();
            Session[Constants.LastVisiedPage] = Request.Url.PathAndQuery;
            if (Constants.isDebugEnabled)
                Tracer.LogExit("Sessions Cleared & Redirected to self service Main page");
            Response.Redirect(Constants.root + "/index.aspx");
        }

        /// <summary>
        /// On the first request the cached grid table is dropped so LoadEnrollmentGrid builds a
        /// fresh one, and ddlEnroll goes back to its first entry. On a postback the grid is rebound
        /// from session here, early in the lifecycle. That raises ItemDataBound for each row, which
        /// recreates the dynamic combo boxes and text boxes so their posted values and
        /// SelectedIndexChanged events can be restored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Page_Init(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {

                Session[Constants.ViewState_GridDataSource] = null;
                ddlEnroll.SelectedIndex = 0;
            }
            else
            {
                //Get the DataTable from the Session each time the Page gets posted back. 
                //This step is required since the data source is not persisted across postbacks 
                //and should be bound on every PostBack
                if (Session[Constants.ViewState_GridDataSource] != null)
                {
                    RadGrid1.DataSource =
                            Session[Constants.ViewState_GridDataSource];
                    RadGrid1.DataBind();
                }

            }
        }

        /// <summary>
        /// Parses the policy's utilizers XML into a Policy and hands its scope dictionary to the
        /// scope control. When parsing gives null, a newly constructed Policy's dictionary is used
        /// instead, so SetObjects is never handed a null Policy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadTargetGrid(UserPasswordSelfServiceCommon.SelfServicePolicySettings selfServiceSettings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Policy policy = Policy.GetClassFromXElementString(selfServiceSettings.utilizers);
            if (policy != null)
                ucSelectScope.SetObjects(policy.dicPolicy);
            else
            {
                policy = new Policy();
                ucSelectScope.SetObjects(policy.dicPolicy);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Builds the question-mapping grid with one row per question the policy asks for, each row
        /// holding the total in its "Total" column. For example, noOfQuestions = 3 adds three rows,
        /// each with Total 3. loopCounter stays 0 here, so 0 is what gets stored under QuestionCnt.
        /// With that value, GridBind's test ItemIndex &gt;= -1 holds for every row. When the
        /// policy's Questions XML does not parse, no table is built or bound.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadEnrollmentGrid(UserPasswordSelfServiceCommon.SelfServicePolicySettings selfServiceSettings)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // Null on the first load, because Page_Init has just cleared this entry, so a new
            // table with two columns is created below.
            DataTable dataGridSource = (DataTable)Session[Constants.ViewState_GridDataSource];

            Policy policy = Policy.GetClassFromXElementString(selfServiceSettings.utilizers);
            Questions questions = Questions.GetClassFromXmlString(selfServiceSettings.Questions);
            string language = string.Empty;
            int loopCounter = 0;
            if (null != questions)
            {
                string question;
                if (dataGridSource == null)
                {
                    dataGridSource = new DataTable();
                    dataGridSource.Columns.Add("Authentication Methods");
                    dataGridSource.Columns.Add("Total");
                    // Picks the question language: the thread's current culture if the policy has
                    // questions for it, otherwise en-US, otherwise the first key present. If the
                    // dictionary has no keys, ToList()[0] throws ArgumentOutOfRangeException.
                    if (questions.questionDic.ContainsKey(Thread.CurrentThread.CurrentCulture.Name))
                        language = Thread.CurrentThread.CurrentCulture.Name;
                    else if (questions.questionDic.ContainsKey("en-US"))
                        language = "en-US";
                    else
                        language = questions.questionDic.Keys.ToList()[0];

                    foreach (QuestionDetails questionDetails in questions.questionDic[language])
                    {
                        question = questionDetails.question;
                        if (String.IsNullOrEmpty(question))
                            question = questions.questionDic["en-US"][loopCounter].question;
                    }
                }
                // Appends noOfQuestions rows. Only "Total" is filled in, and the "Authentication
                // Methods" column stays empty.
                for (int i = 0; i < selfServiceSettings.noOfQuestions - loopCounter; i++)
                {
                    DataRow dr = dataGridSource.NewRow();
                    dr["Total"] = selfServiceSettings.noOfQuestions;
                    dataGridSource.Rows.Add(dr);
                }
                RadGrid1.DataSource = dataGridSource;
                RadGrid1.DataBind();
                // Cached so that Page_Init can rebind the same table on later postbacks.
                Session[Constants.ViewState_GridDataSource] = dataGridSource;
                Session[Constants.QuestionCnt] = loopCounter;
            }
            
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            // DataBind above ran before the table and QuestionCnt were put into session, so
            // RadGrid1_ItemDataBound skipped every row. This loop builds each row's controls now
            // that both values exist. The FindControl checks in GridBind keep a row from getting a
            // second copy of a control.
            foreach (GridItem gItems in RadGrid1.Items)
                GridBind(gItems);
        }

        /// <summary>
        /// Opens the pop-up listing the users the selected policy affects. The po query
        /// value is both the key into the reset-policy map and the first task argument. The indexer
        /// throws KeyNotFoundException when that key is missing. The task id goes to session under
        /// TaskId before the window is pointed at ViewListOfUsers and shown. This handler uses the
        /// InstanceManSearchPassword session entry, while the save handlers use
        /// InstanceManPassword.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void lnkViewUsers_Click1(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            var fullName = Request.QueryString["po"];

            IUserManagement iUserManagement = (IUserManagement)Session[StringConstants.SessionProxy];
            SecureString instanceManPass = (SecureString)Session[StringConstants.InstanceManSearchPassword];
            string passWord = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetPasswordStringFromSecureString(instanceManPass);
            // Each Session[...].ToString() throws NullReferenceException if that session entry is
            // missing.
            string selfServicePolicySettings = iUserManagement.GetAllSelfServicePoliciesSettingXML(Session[StringConstants.GlobalAdminSearchUser].ToString(), Session[StringConstants.GlobalAdminDomain].ToString(),
     Session[StringConstants.GlobalAdminDomain].ToString(), passWord);
            Dictionary<string, string> dict = SelfServicePolicySettings.DictionaryOfResetPolicy(selfServicePolicySettings);
            string selectedResetPolicy = dict[fullName];
            int taskId = iUserManagement.StartTask(StringConstants.GetViewUsersListMode, StringConstants.ConnectionTypeActiveDirectory, new object[] { fullName, selectedResetPolicy });
            Session[StringConstants.TaskId] = taskId;
            radWindow.NavigateUrl = StringConstants.ViewListOfUsers;
            radWindow.VisibleOnPageLoad = true;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Handles only data rows, and only once the table is cached in session. During the
        /// first-load DataBind the cache is still empty, so that pass is skipped and
        /// LoadEnrollmentGrid's loop builds the controls instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RadGrid1_ItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem && null != Session[Constants.ViewState_GridDataSource])
                GridBind(e.Item);
        }

        /// <summary>
        /// Puts a question control in the row's second-to-last cell and an attribute combo in its
        /// last cell. LoadQuestion lists mandatory questions first, and cnt counts the entries
        /// walked that did not become a text box. For example, with {A: mandatory, B: mandatory, C,
        /// D}, row 0 gets text box A and row 1 gets text box B. Row 2 gets a combo holding C and D,
        /// and row 3 a combo holding only D. Unboxing QuestionCnt throws if it is not in session.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GridBind(GridItem gitems)
        {
            int questnCount = (int)Session[Constants.QuestionCnt];
            if (gitems.ItemIndex >= questnCount - 1)
            {
                Dictionary<string, bool> dicResult = LoadQuestion();

                RadComboBox ddlQuestion = new RadComboBox();
                int cnt = 0;
                bool textBox = false;
                foreach (KeyValuePair<string, bool> dicItems in dicResult)
                {
                    // A mandatory question at or past this row's position becomes a fixed text box
                    // for the row, and the walk stops there.
                    if (dicItems.Value && cnt >= gitems.ItemIndex)
                    {
                        TextBox CustomQuestion = new TextBox();
                        CustomQuestion.Text = dicItems.Key;
                        CustomQuestion.ID = "TextBox" + gitems.ItemIndex;
                        CustomQuestion.Width = Unit.Pixel(250);
                        if (gitems.Cells[gitems.Cells.Count - 2].FindControl(CustomQuestion.ID) == null)
                            gitems.Cells[gitems.Cells.Count - 2].Controls.Add(CustomQuestion);
                        textBox = dicItems.Value;
                        break;
                    }
                    else
                    {
                        if (cnt >= gitems.ItemIndex)
                        {
                            RadComboBoxItem dls = new RadComboBoxItem((dicItems.Key));
                            ddlQuestion.Items.Add(dls);
                        }
                        cnt++;
                    }
                }

                // The combo is added only when no text box was placed. Its ID ends with the row
                // index, so the control tree is the same on every rebuild.
                if (!textBox)
                {
                    ddlQuestion.Text = "--select--";
                    ddlQuestion.Width = Unit.Pixel(250);
                    ddlQuestion.Skin = "Default";
                    ddlQuestion.ExpandAnimation.Type = Telerik.Web.UI.AnimationType.OutElastic;
                    ddlQuestion.ExpandAnimation.Duration = 300;
                    ddlQuestion.CollapseAnimation.Type = Telerik.Web.UI.AnimationType.OutQuint;
                    ddlQuestion.CollapseAnimation.Duration = 300;
                    ddlQuestion.ID = "QuestionDropDown" + (gitems.ItemIndex);
                    ddlQuestion.AutoPostBack = true;
                    // The handler has to be attached every time the control is recreated, or the
                    // postback from AutoPostBack would raise no server event.
                    ddlQuestion.SelectedIndexChanged += new Telerik.Web.UI.RadComboBoxSelectedIndexChangedEventHandler(ddlQuestion_SelectedIndexChanged);
                    if (gitems.Cells[gitems.Cells.Count - 2].FindControl(ddlQuestion.ID) == null)
                        gitems.Cells[gitems.Cells.Count - 2].Controls.Add(ddlQuestion);
                }


                RadComboBox ddlAttribute = new RadComboBox();
                ddlAttribute.Text = "--select--";
                ddlAttribute.Width = Unit.Pixel(150);
                ddlAttribute.ExpandAnimation.Type = Telerik.Web.UI.AnimationType.OutElastic;
                ddlAttribute.ExpandAnimation.Duration = 300;
                ddlAttribute.CollapseAnimation.Type = Telerik.Web.UI.AnimationType.OutQuint;
                ddlAttribute.CollapseAnimation.Duration = 300;
                ddlAttribute.Skin = "Default";
                ddlAttribute.ID = "AttributeDropDown" + gitems.ItemIndex;
                // The attribute combo does not post back. Its Text is read only when saving, in
                // GetQuestionAnswersXmlString.
                ddlAttribute.AutoPostBack = false;
                // The schema attributes are fetched from the service proxy again for every row
                // this method builds.
                List<ListItem> attributes = LoadAttributes();
                foreach (ListItem attributesMonikers in attributes)
                {
                    RadComboBoxItem dls_Attribute = new RadComboBoxItem((attributesMonikers.Text));

                    ddlAttribute.Items.Add(dls_Attribute);
                }
                if (gitems.Cells[gitems.Cells.Count - 2].FindControl(ddlAttribute.ID) == null)
                    gitems.Cells[gitems.Cells.Count - 1].Controls.Add(ddlAttribute);
            }
            
        }

        /// <summary>
        /// Keeps question choices unique across rows. Every other row whose first control in the
        /// question cell is a combo loses the newly selected text, and gets the previous text back
        /// if it is not already listed. For example, if row 2 changes from C to D, row 3 loses D
        /// and regains C. Rows holding a text box are left alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ddlQuestion_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {

            //clientId of dropdown which has the selection changed
            string clientId = (sender as RadComboBox).ClientID;
            foreach (GridItem gItems in RadGrid1.Items)
            {
                // The old item is created fresh for each row, so each combo that gets it back
                // receives its own RadComboBoxItem instance.
                RadComboBoxItem selectedItem = (sender as RadComboBox).SelectedItem;
                RadComboBoxItem oldItem = new RadComboBoxItem();
                oldItem.Text = e.OldText;
                oldItem.Value = e.OldValue;
                bool foundItem = false;
                if (!(gItems.Cells[gItems.Cells.Count - 2].Controls[0] is TextBox) && (gItems.Cells[gItems.Cells.Count - 2].Controls[0] as RadComboBox).ClientID != clientId)
                {
                    // Iterates over a ToList() copy because Items.Remove inside the loop would
                    // otherwise change the collection being enumerated.
                    foreach (RadComboBoxItem items in (gItems.Cells[gItems.Cells.Count - 2].Controls[0] as RadComboBox).Items.ToList())
                    {
                        if (items.Text == selectedItem.Text)
                            (gItems.Cells[gItems.Cells.Count - 2].Controls[0] as RadComboBox).Items.Remove(items);
                        if (items.Text == oldItem.Text)
                            foundItem = true;
                    }
                    if (!foundItem)
                        (gItems.Cells[gItems.Cells.Count - 2].Controls[0] as RadComboBox).Items.Add(oldItem);

                }
            }
        }

        /// <summary>
        /// Returns a one-column table named colName with one row per string in the list. An empty
        /// list gives a table with the column and no rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        DataTable GetDataTableFromList(List<string> users, string colName)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(colName);
            DataTable dtConnection = new DataTable();
            dtConnection.Columns.Add(colName);
            foreach (string user in users)
                dtConnection.Rows.Add(new Object[] { user });
            if (Constants.isDebugEnabled)
                Tracer.LogExit(dtConnection.Rows.Count);
            return dtConnection;
        }

        /// <summary>
        /// Rebuilds the question list from the XML that Page_Load stored under
        /// LastSelfSettingPolicyXML, mapping each question text to whether it is mandatory. The
        /// language is chosen with the same fallback rule as LoadEnrollmentGrid, and blank texts
        /// are taken from the en-US list. Two questions with the same text make Dictionary.Add
        /// throw ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Dictionary<string, bool> LoadQuestion()
        {
            var selfServiceObj = UserPasswordSelfServiceCommon.SelfServicePolicySettings.GetClassFromXElement(Session[Constants.LastSelfSettingPolicyXML].ToString());
            Policy temporarayPolicy = UserPasswordSelfServiceCommon.Policy.GetClassFromXElementString(selfServiceObj.utilizers);
            Questions questions =
                UserPasswordSelfServiceCommon.Questions.GetClassFromXmlString(selfServiceObj.Questions);
            string language = string.Empty;
            Dictionary<string, bool> questionList = new Dictionary<string, bool>();
            int loopCounter = 0;
            if (questions.questionDic.ContainsKey(Thread.CurrentThread.CurrentCulture.Name))
                language = Thread.CurrentThread.CurrentCulture.Name;
            else if (questions.questionDic.ContainsKey("en-US"))
                language = "en-US";
            else
                language = questions.questionDic.Keys.ToList()[0];
            string question;
            foreach (QuestionDetails questionDetails in questions.questionDic[language])
            {
                question = questionDetails.question;
                if (String.IsNullOrEmpty(question))
                    question = questions.questionDic["en-US"][loopCounter].question;
                questionList.Add(question, questionDetails.isManadatory);
                loopCounter++;
            }
            // OrderByDescending on the bool puts mandatory (true) entries first, and because it is
            // a stable sort the original order is kept within each group. GridBind's
            // row-to-question assignment depends on this order.
            Dictionary<string, bool> dicResult = questionList.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
            return dicResult;
        }
        /// <summary>
        /// load the active directory attributes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ListItem> LoadAttributes()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            IUserManagement iUserManagement = (IUserManagement)Session[StringConstants.SessionProxy];
            List<string> users = iUserManagement.GetUserSchemaAttributes();
            List<ListItem> lstUsers = new List<ListItem>();
            foreach (string user in users)
            {
                ListItem item = new ListItem(user);
                lstUsers.Add(item);
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return lstUsers;
        }

        #endregion

        /// <summary>
        /// The scope picker is shown only when the second entry is selected. Choosing the first
        /// entry, matched by its text, reloads the scope from the saved policy. Any other entry
        /// clears the scope control with an empty dictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ddlEnroll_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            ucSelectScope.ShowPicker = (1 == ddlEnroll.SelectedIndex);
            if (e.Text.Equals((ddlEnroll.Items[0].Text)))
            {
                UserPasswordSelfServiceCommon.SelfServicePolicySettings selfServiceSettings = Session[StringConstants.SessionSelfServicePolicySetting] as UserPasswordSelfServiceCommon.SelfServicePolicySettings;
                LoadTargetGrid(selfServiceSettings);

            }
            else
                ucSelectScope.SetObjects(new Dictionary<ScopeType, List<string>>());
        }

        /// <summary>
        /// Only validates the rows: the confirmation window opens when every row has a different
        /// question, and otherwise a localized message is shown. The save itself happens in
        /// btnReenroll_Click or btnSkip_Click.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void btEnroll_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            lbMessage.Text = string.Empty;
            if (IsDifferentQuestions())
                rwAutoEnrollConfirm.VisibleOnPageLoad = true;
            else
                lbMessage.Text = GetLocalResourceObject("ValidateDuplicateQuestions").ToString();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();

        }

        /// <summary>
        /// Takes each row's question text from cell "0", then lets a combo's Text or a text box's
        /// Text in cell "1" override it. Returns false as soon as any text repeats, although the
        /// loop still visits every row. Combos nobody has touched all read "--select--", so rows
        /// "A", "--select--", "--select--" count as duplicates and give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsDifferentQuestions()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            bool value = true;
            List<string> _lstString = new List<string>();
            foreach (GridDataItem dataitem in RadGrid1.Items)
            {
                string strTest = string.Empty;
                strTest = HttpUtility.HtmlDecode(dataitem["0"].Text);
                foreach (Control ctlContols in dataitem["1"].Controls)
                {
                    if (ctlContols is RadComboBox)
                    {
                        RadComboBox ddlTest = (RadComboBox)ctlContols;
                        strTest = HttpUtility.HtmlDecode(ddlTest.Text);
                    }
                    else if (ctlContols is TextBox)
                    {
                        TextBox TextBoxTest = (TextBox)ctlContols;
                        strTest = TextBoxTest.Text;
                    }
                }
                if (_lstString.Contains(strTest))
                    value = false;
                else
                    _lstString.Add(strTest);
            }
            return value;
        }

        /// <summary>
        /// Saves the policy with the page's question-to-attribute mapping and user scope. When the
        /// po value is not a key in the reset-policy map, nothing is saved and no window
        /// opens. GetQuestions must run before GetQuestionAnswersXmlString because it supplies the
        /// language. The StartTask arguments are positional, so their order has to stay as it is:
        /// policy XML, po value, answers XML, admin user, minimum answer lengths, true (enrol again the users already enrolled),
        /// admin domain, password, admin password.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void btnReenroll_Click(object sender, EventArgs e)
        {
            //Re-enroll

            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            var objectGuid = Request.QueryString["po"];
            SecureString instanceManPass = (SecureString)Session[StringConstants.InstanceManPassword];
            string passWord = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetPasswordStringFromSecureString(instanceManPass);
            IUserManagement iUserManagement = (IUserManagement)Session[StringConstants.SessionProxy];
            string selfServicePolicySettings = iUserManagement.GetAllSelfServicePoliciesSettingXML(Session[StringConstants.GlobalAdminSearchUser].ToString(), Session[StringConstants.GlobalAdminDomain].ToString(),
     Session[StringConstants.GlobalAdminDomain].ToString(), passWord);
            Dictionary<string, string> dict = SelfServicePolicySettings.DictionaryOfResetPolicy(selfServicePolicySettings);
            if (dict.ContainsKey(objectGuid))
            {
                string value = dict[objectGuid];
                SelfServicePolicySettings selfServicePolicySettingDetails = SelfServicePolicySettings.GetClassFromXElement(value);
                Questions questions = Questions.GetClassFromXmlString(selfServicePolicySettingDetails.Questions);
                string language;
                Dictionary<string, int> questionAnswerlength = GetQuestions(questions, out language);
                string questionAnswers= GetQuestionAnswersXmlString(language);
                // The stored utilizers are replaced with the scope control's current selection
                // before the policy is serialized again.
                selfServicePolicySettingDetails.utilizers = GetUsersList();
                value = SelfServicePolicySettings.GetXElementFromClass(selfServicePolicySettingDetails);
                int taskId = iUserManagement.StartTask(StringConstants.SaveSelfServicePolicySettingsMode,
                    StringConstants.ConnectionTypeActiveDirectory, 
                    new object[] { value, objectGuid, questionAnswers, Session[StringConstants.GlobalAdminSearchUser].ToString(), questionAnswerlength, 
                        true, Session[StringConstants.GlobalAdminDomain].ToString(), passWord, Session[StringConstants.GlobalAdminPassword].ToString() });
                Session[StringConstants.TaskId] = taskId;
                radWindow.NavigateUrl = StringConstants.SelfServicePolicySettingsLoading;
                radWindow.VisibleOnPageLoad = true;
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Builds one question-answer entry per grid row. The question comes from the text box or
        /// combo in cell "1", falling back to cell "0" text, and the attribute is the Text of the
        /// combo in cell "2". A row whose attribute combo was never picked contributes
        /// "--select--", and one with no combo in cell "2" contributes an empty string. Returns an
        /// empty string when GetXElement yields null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetQuestionAnswersXmlString(string language)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(language);
            QuestionsAndAnswers questionsAnswers = new QuestionsAndAnswers();
            questionsAnswers.language = language;
            foreach (GridDataItem dataitem in RadGrid1.Items)
            {
                string strQuestion = string.Empty;
                string strAttribute = string.Empty;
                strQuestion = HttpUtility.HtmlDecode(dataitem["0"].Text);
                foreach (Control ctlContols in dataitem["1"].Controls)
                {
                    if (ctlContols is RadComboBox)
                    {
                        RadComboBox ddlTest = (RadComboBox)ctlContols;
                        strQuestion = HttpUtility.HtmlDecode(ddlTest.Text);
                    }
                    if (ctlContols is TextBox)
                    {
                        TextBox TextBoxTest = (TextBox)ctlContols;
                        strQuestion = TextBoxTest.Text;
                    }
                }
                foreach (Control ctlContols in dataitem["2"].Controls)
                {
                    if (ctlContols is RadComboBox)
                    {
                        RadComboBox ddlTest = (RadComboBox)ctlContols;
                        strAttribute = HttpUtility.HtmlDecode(ddlTest.Text);
                    }
                }
                questionsAnswers.AddQuestionAndAnswer(strQuestion,strAttribute,false);
            }
            XElement element = questionsAnswers.GetXElement();
            string xmlPolicy = string.Empty;
            if (null != element)
                xmlPolicy = element.ToString();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return xmlPolicy;
        }

        /// <summary>
        /// Chooses the language with the same culture, then en-US, then first-key fallback, and
        /// maps each question text in that language to its minimum answer length. When the same
        /// text appears twice, the first length is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Dictionary<string, int> GetQuestions(Questions questions,out string language)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Dictionary<string, int> questionLength = new Dictionary<string, int>();

            language = string.Empty;
            if (questions.questionDic.ContainsKey(Thread.CurrentThread.CurrentCulture.Name))
                language = Thread.CurrentThread.CurrentCulture.Name;
            else if (questions.questionDic.ContainsKey("en-US"))
                language = "en-US";
            else
                language = questions.questionDic.Keys.ToList()[0];
            if (Constants.isDebugEnabled)
                Tracer.Log("Langauge to be selected is", language);
            foreach (QuestionDetails questionDetails in questions.questionDic[language])
                if (!(questionLength.ContainsKey(questionDetails.question)))
                    questionLength.Add(questionDetails.question, questionDetails.minAnswerLength);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return questionLength;
        }

        /// <summary>
        /// Serializes the scope control's current selection into Policy XML, which then replaces
        /// the policy's utilizers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetUsersList()
        { 
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Policy policy = new Policy();
            policy.dicPolicy = ucSelectScope.GetSelectedObjects();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return policy.GetXElementFromClass();
        }

        /// <summary>
        /// Goes through the same save steps and task arguments as btnReenroll_Click, except that
        /// the users already enrolled are skipped (false). Here the reset-policy map is read with the indexer and no ContainsKey check, so a po
        /// value that is not a key throws KeyNotFoundException and no task starts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void btnSkip_Click(object sender, EventArgs e)
        {
            //Skip
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            var objectGuid= Request.QueryString["po"];
            SecureString instanceManPass = (SecureString)Session[StringConstants.InstanceManPassword];
            string passWord = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetPasswordStringFromSecureString(instanceManPass);
            IUserManagement iUserManagement = (IUserManagement)Session[StringConstants.SessionProxy];
            string selfServicePolicySettings = iUserManagement.GetAllSelfServicePoliciesSettingXML(Session[StringConstants.GlobalAdminSearchUser].ToString(), Session[StringConstants.GlobalAdminDomain].ToString(),
     Session[StringConstants.GlobalAdminDomain].ToString(), passWord);
            Dictionary<string, string> dict = SelfServicePolicySettings.DictionaryOfResetPolicy(selfServicePolicySettings);
            string value = dict[objectGuid];
            SelfServicePolicySettings selfServicePolicySettingDetails = SelfServicePolicySettings.GetClassFromXElement(value);
            Questions questions = Questions.GetClassFromXmlString(selfServicePolicySettingDetails.Questions);
            string language;
            Dictionary<string, int> questionAnswerlength = GetQuestions(questions, out language);
            string questionAnswers = GetQuestionAnswersXmlString(language);
            selfServicePolicySettingDetails.utilizers = GetUsersList();
            value = SelfServicePolicySettings.GetXElementFromClass(selfServicePolicySettingDetails);
            int taskId = iUserManagement.StartTask(StringConstants.SaveSelfServicePolicySettingsMode, 
                StringConstants.ConnectionTypeActiveDirectory,
                new object[] { value, objectGuid, questionAnswers, 
                    Session[StringConstants.GlobalAdminSearchUser].ToString(), questionAnswerlength, false, 
                    Session[StringConstants.GlobalAdminDomain].ToString(),
                passWord, Session[StringConstants.GlobalAdminPassword].ToString() });
            Session[StringConstants.TaskId] = taskId;
            radWindow.NavigateUrl = StringConstants.SelfServicePolicySettingsLoading;
            radWindow.VisibleOnPageLoad = true;
        }

        /// <summary>
        /// Dispatches client-side AJAX requests by the prefix of their argument, so text after
        /// "AddDomain" or "AddObjects" does not change the outcome. Any other argument is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            if (e.Argument.StartsWith("AddDomain"))
            {
                ucSelectScope.AddDomain();
                return;
            }
            if (e.Argument.StartsWith("AddObjects"))
                ucSelectScope.AddToObjectGrid();
        }

        /// <summary>
        /// Count == SelectedIndex + 2 means the step is moving onto the last tab, so Next is
        /// hidden. With two tabs and index 0, for example, 2 == 0 + 2 holds. The tab strip and the
        /// multipage are moved together so that the visible page matches the selected tab.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void btnNext_Click(object sender, EventArgs e)
        {
            if (RadTabStrip1.Tabs.Count == RadTabStrip1.SelectedIndex + 2)
                btnNext.Visible = false;
            btnBack.Visible = true;
            btEnroll.Visible = true;
            RadTabStrip1.SelectedIndex = RadTabStrip1.SelectedIndex + 1;
            RadMultiPage1.SelectedIndex = RadMultiPage1.SelectedIndex + 1;
        }

        /// <summary>
        /// Stepping back from index 1 lands on the first tab, so Back is hidden. Enroll is hidden
        /// after any backward step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void btnBack_Click(object sender, EventArgs e)
        {
            if (1 == RadTabStrip1.SelectedIndex)
                btnBack.Visible = false;
            btnNext.Visible = true;
            btEnroll.Visible = false;
            RadTabStrip1.SelectedIndex = RadTabStrip1.SelectedIndex - 1;
            RadMultiPage1.SelectedIndex = RadMultiPage1.SelectedIndex - 1;
        }

        /// <summary>
        /// The first tab shows only Next, and the last tab shows Back and Enroll. Clicking a middle
        /// tab leaves the buttons as they were.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RadTabStrip1_TabClick(object sender, RadTabStripEventArgs e)
        {
            if (e.Tab.Index == 0)
            {
                btnBack.Visible = false;
                btEnroll.Visible = false;
                btnNext.Visible = true;
                return;
            }
            else if (RadTabStrip1.Tabs.Count - 1 == e.Tab.Index)
            {
                btnNext.Visible = false;
                btEnroll.Visible = true;
                btnBack.Visible = true;
            }
        }
    }

}
