/*
 * Finds directory users for self-service enrollment invitations and e-mails them, in two modes: by
 * resolving a chosen self-service policy, or by resolving picked domains, OUs and groups. A
 * resolve runs as a background task whose id is kept in session. Its result list goes through
 * UpdateEnrollReport into a paged RadListView, where checkbox events and client callbacks keep the
 * selected names in a shared session list. Sending starts a second background task that the client
 * polls through callbacks and AJAX requests until its results are bound to a grid. Per-language
 * subject and body templates are edited through callbacks in a session dictionary and written back
 * to the general settings on save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security;

using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

using System.Web.Services;
using Telerik.Web.UI;
using ElreVan.Security.Application.Authentication;
using ElreVan.ElreVanSystem.Security;
using ElreVan.Utilities;


namespace UserAccountManager.Admin
{
    /// <summary>
    /// A Web Forms page that implements ICallbackEventHandler, so lightweight client callbacks run
    /// RaiseCallbackEvent and then GetCallbackResult without a full postback, alongside normal
    /// postbacks and RadAjaxManager AJAX requests.
    /// </summary>
    public class InviteUnenrolledUsers : Basic, ICallbackEventHandler
    {
        protected ScriptManager ScriptManager1;
        protected RadAjaxManager RadAjaxManager1;
        protected RadFormDecorator RadFormDecorator1;
        protected RadAjaxLoadingPanel LoadPanel;
        protected Panel panelResult;
        protected Label lbResult;
        protected RadDockZone RadDockZone1;
        protected RadDock RadDock1;
        protected Panel pnlPickObjects;
        protected Label Label2;
        protected RadioButtonList rblInviteMode;
        protected Panel pnlPolicy;
        protected Label Label1;
        protected RadComboBox ddlPolicies;
        protected SelectScope ucPolicyObjects;
        protected Panel pnlADObjects;
        protected SelectScope ucSelectScope;
        protected Panel pnlInviteUsers;
        protected HtmlTable tabResolveProgress;
        protected Label lblResolveProgress;
        protected Button btnStopResolve;
        protected Panel pnlListView;
        protected RadListView rlvUsers;
        protected Label lblSelVals;
        protected Panel pnlInviteResult;
        protected HtmlTable tabInviteProgress;
        protected Label lblInviteProgress;
        protected Button btnStop;
        protected RadGrid rgResult;
        protected GridView GridView1;
        protected Button btnPickObjects;
        protected Button btnResolveUsers;
        protected Button btnNotify;
        protected LinkButton lbMailConfig;
        protected HtmlTable mailConfiguration;
        protected Label Label3;
        protected DropDownList ddlLanguage;
        protected Label Label4;
        protected TextBox tbSubject;
        protected Label Label5;
        protected TextBox tbText;
        protected Button btnSave;
        protected Label Label10;
        protected Label Label11;
        protected Label Label12;
        protected Label Label28;
        protected Label Label29;
        protected RadWindowManager RadWindowManager1;
        protected RadWindow radWindow;
        protected RadScriptBlock RadScriptBlock1;

        /// <summary>
        /// Holds the reply text for the current client callback: RaiseCallbackEvent builds it and
        /// GetCallbackResult returns it. The page object is created for each request, so it starts
        /// empty on every callback.
        /// </summary>
        string callBackVal = String.Empty;

        #region Handles UI Events
        /// <summary>
        /// Runs on every request, including postbacks and callbacks, so only the first plain GET
        /// does the one-time setup.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());
            //Check Permission
            if (null == Request.UrlReferrer || Session[SessionStrings.TargetforTargetUserOverrideSetting] == null)
                Redirect();

            // The result message is hidden again on every request, so a message set by one handler
            // shows only in the response to that request.
            panelResult.Visible = false;

            if (!this.Page.IsPostBack)
            {
                if (!this.Page.IsCallback)
                {
                    // Languages must be loaded before Initialize, because Initialize sets
                    // ddlLanguage.SelectedValue and needs a matching item to exist.
                    LoadLanguages();

                    // Clears the selection, report and list state from any earlier visit, so a
                    // fresh load starts with nothing selected and an empty user list.
                    Session[SessionStrings.UnenrolledUsersReport] = null;
                    Session[SessionStrings.UnenrollListAfterRest] = null;
                    Session[SessionStrings.UnenrollReportViewMode] = null;
                    Session[SessionStrings.InviteInvalidUsers] = null;

                    Initialize();
                    mailConfiguration.Visible = false;

                    // Runs after Initialize so the license check has the final say on which
                    // buttons stay enabled.
                    ValidateLicense();
                }
            }

            // The cast assumes the master page is of type Admin; any other master gives null and
            // the next line throws.
            Header m = this.Master as Header; 
            m.SelectedPage = 3;

            ClientScriptManager cs = ClientScript;
            // Builds the script call that starts a server callback. Its client result handler is
            // CollectArgsSuccess, and the context argument is passed through unchanged.
            String cbReference = cs.GetCallbackEventReference(this, "args", "CollectArgsSuccess", "context");
            String ClientPostBackScript =
                        "function StartCallBack(args, context) {" + cbReference + "};";
            // Registers a client function StartCallBack(args, context). The client passes the
            // command strings ("add~...", "get~", "stop~" or a template-edit command) that
            // RaiseCallbackEvent dispatches on.
            cs.RegisterClientScriptBlock(this.GetType(), "StartCallBack", ClientPostBackScript, true);
            if (Constants.isDebugEnabled)
                Tracer.LogExit(Request.Url.ToString());
        }

        /// <summary>
        /// Dispatches on the prefix of arg and leaves its reply in callBackVal. Prefixes are tested
        /// in order: "add~", then "get~", then "stop~". Anything else is treated as a template-edit
        /// command whose key is the last '_' segment of the part before the first ';'.
        /// </summary>
        public void RaiseCallbackEvent(String arg)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(arg);

            #region to add/ remove enrolled/unenrolled user or get the count or unenrolled users.
            //Handle user cache
           
            if (arg.StartsWith("add~"))
            {
                //when checkbox is checked or unchecked, this method will be called.
                List<String> listUsers = new List<string>();
                if (Session[SessionStrings.UnenrolledUsersReport] != null)
                    listUsers = (List<string>)Session[SessionStrings.UnenrolledUsersReport];
                String[] tmp = arg.Split(';');
                bool isAdd = Boolean.Parse(tmp[1]);
                // The user name is taken as the first ';' part with its "add~" prefix
                // dropped; the second part must parse as a Boolean, or Boolean.Parse throws.
                String userName = tmp[0].Substring(4, tmp[0].Length - 4);
                if (isAdd)
                {
                    // The Contains check keeps the list free of duplicates when the same box is
                    // checked twice. Remove on a name that is absent does nothing.
                    if (!listUsers.Contains(userName))
                        listUsers.Add(userName);
                }
                else
                    listUsers.Remove(userName);
                Label lbl = rlvUsers.FindControl("LabelCount") as Label;
                // If the list view has no LabelCount control, an empty client id is sent after the
                // '~'.
                string lblCountClientId = lbl != null ? lbl.ClientID : string.Empty;
                callBackVal = String.Format("{0}~{1}",
                    (listUsers.Count > 0 ? String.Format("{0:n0} in {1:n0} items selected.", listUsers.Count, rlvUsers.VirtualItemCount) : String.Empty),
                    lblCountClientId);
                Session[SessionStrings.UnenrolledUsersReport] = listUsers;
            }
            else
            #endregion
            #region to get the count of invite users status
            if (arg.StartsWith("get~"))
            {
                callBackVal = "get~";
                UserPasswordSelfServiceInterface.IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);
                LongRunningTaskStatus lrt = userAccountManager.GetStatus((int)Session[SessionStrings.LRTTaskID]);
                // While the task runs, its partial results are sent back. Once it has finished,
                // only a fixed stopped marker is appended after "get~".
                if (!lrt.IsFinished)
                {
                    List<String> lstResult = lrt.Result;

                    DataTable resultTable = new DataTable();
                    resultTable.Columns.Add("sUserName");
                    resultTable.Columns.Add("stUserSAMAccountName");
                    foreach (String s in lstResult)
                        resultTable.Rows.Add(s.Split(new string[] { "|-|" }, StringSplitOptions.None));

                    //this variable is used for rendering the grid view as string
                    StringBuilder strResult = new StringBuilder();
                    StringWriter stringWriter = new StringWriter(strResult);
                    HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter);
                    GridView1.DataSource = resultTable;
                    GridView1.DataBind();
                    // GridView1 is rendered to an HTML string on the server, so the callback can
                    // return ready-made table markup for the client to insert.
                    GridView1.RenderControl(htmlWriter);

                    List<String> usersToBeNotified = new List<string>();
                    if (Session[SessionStrings.InviteNotification] != null)
                        usersToBeNotified = (List<string>)Session[SessionStrings.InviteNotification];

                    // The reply is "get~" followed by the processed count, the number of users to
                    // notify and the rendered grid HTML, joined by the literal delimiters in the
                    // format string. For example, with 4 results and 10 users it starts "get~4".
                    callBackVal += String.Format("{0}|s1U|n1C|{1}|s1U|{2}", lstResult.Count, usersToBeNotified.Count, strResult.ToString());
                }
                else
                    callBackVal += "|s1U|n1C|stopped|s1U|n1G|";
            }
            else
            #endregion
            #region to stop the progressing bar against current task
            if (arg.StartsWith("stop~"))
            {
                callBackVal = "stop~";
                UserPasswordSelfServiceInterface.IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);
                LongRunningTaskStatus lrt = userAccountManager.GetStatus((int)Session[SessionStrings.LRTTaskID]);

                if (!lrt.IsFinished)
                    callBackVal += lrt.ProgressText;
                else
                    callBackVal += "n2C~stopped~";
            }
            else
            #endregion
            #region regression
            {
                // Template-edit commands. For example, the arg "x_y_dropdown;Subj;de;Body" gives
                // the key "dropdown" and args ["x_y_dropdown","Subj","de","Body"]. The reply
                // always starts with the key followed by the literal "@#$%".
                string[] args = arg.Split(';');
                string[] str1 = args[0].Split('_');
                String strKey = str1[str1.Length - 1];
                callBackVal = strKey + "@#$%";
                // The template dictionary must already be in session; Initialize puts it there
                // from the general settings on first load. Edits change this dictionary in place,
                // and btnSave_Click persists it.
                Dictionary<string, string[]> dicNotification = (Dictionary<string, string[]>)Session[SessionStrings.TmpInviteMailSettings];
                switch (strKey)
                {
                    case "updatedroptext":
                        // args[1] is the language code; the stored subject and text for that
                        // language are appended to the reply.
                        UpdateCallBackValue(dicNotification, args[1]);
                        break;
                    case "dropdown":
                        // For "dropdown" the order is subject in args[1], language in args[2] and
                        // text in args[3].
                        AddNewInviteSettings(dicNotification, args[2], args[1], args[3]);
                        break;
                    case "emailsubject":
                        // For "emailsubject" the order is text in args[1], language in args[2] and
                        // subject in args[3], which differs from the "dropdown" order.
                        AddNewInviteSettings(dicNotification, args[2], args[3], args[1]);
                        break;
                }
                Session[SessionStrings.TmpInviteMailSettings] = dicNotification;
            }
            #endregion
            if (Constants.isDebugEnabled)
                Tracer.LogExit(callBackVal);
        }

        /// <summary>
        /// Inserts or overwrites the template for one language as a two-element array, subject at
        /// index 0 and text at index 1. Every reader in this page indexes the array in that order.
        /// </summary>
        private void AddNewInviteSettings(Dictionary<string, string[]> inviteSettings, string language, string mailSubject, string mailText)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(language, mailSubject, mailText);
            string[] tmp = new string[] { mailSubject, mailText };
            if (inviteSettings.ContainsKey(language))
                inviteSettings[language] = tmp;
            else
                inviteSettings.Add(language, tmp);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public string GetCallbackResult()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            if (Constants.isDebugEnabled)
                Tracer.LogExit(callBackVal);
            return callBackVal;
        }

        /// <summary>
        /// Appends the subject and text stored for a language to callBackVal, separated by the
        /// literal "@#$#@". An unknown language still appends the separator, so the client always
        /// gets two fields, empty ones here.
        /// </summary>
        public void UpdateCallBackValue(Dictionary<string, string[]> dicNotification, string args)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(args);
            if (dicNotification.ContainsKey(args))
            {
                callBackVal += dicNotification[args][0];
                callBackVal += "@#$#@" + dicNotification[args][1];
            }
            else
            {
                callBackVal += String.Empty;
                callBackVal += "@#$#@" + String.Empty;
            }
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(callBackVal);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ValidateLicense()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            Dictionary<LicenseFeatureTypes, LicenseStatus> licenseResuts = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session[SessionStrings.LicenseResults];
            // The session must hold an int under SelfRegisterationEnabled, because unboxing a
            // missing entry throws before either license branch is reached.
            int intSelfRegEnabled = (int)Session[SessionStrings.SelfRegisterationEnabled];
            // With no per-feature license results, the older license path is used. CheckLicense
            // returns a message string, and an empty one means the license is acceptable.
            if (null == licenseResuts)
            {
                //old license
                string license = CheckLicense(Session[SessionStrings.License]);
                List<FunctionalMode> sielfRegEnabled = GeneralSettings.GetLicenseFeatureType(intSelfRegEnabled);
                if (!sielfRegEnabled.Contains(FunctionalMode.SelfService))
                    Response.Redirect("~/Default.aspx");
                // Under the older license all five action buttons share one state: enabled only
                // when CheckLicense returned null or empty.
                this.btnNotify.Enabled = this.btnSave.Enabled = this.btnStop.Enabled = this.btnPickObjects.Enabled = this.btnResolveUsers.Enabled = string.IsNullOrEmpty(license);
            }
            else
            {
                // Under per-feature licensing, a missing selfservice entry sends the user away.
                // Only Save and Notify are then gated, and they are enabled for a valid or trial
                // status.
                if (!licenseResuts.ContainsKey(LicenseFeatureTypes.SelfService))
                    Response.Redirect("~/Default.aspx");
                this.btnSave.Enabled = this.btnNotify.Enabled = licenseResuts[LicenseFeatureTypes.SelfService] == LicenseStatus.Valid || licenseResuts[LicenseFeatureTypes.SelfService] == LicenseStatus.trial;
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Redirect()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace("Current Session is null or UrlReferrer is null.");

            Session.Clear();
            Session[SessionStrings.LastPage] = Request.Url.PathAndQuery;

            if (Constants.isDebugEnabled)
                Tracer.LogExit("Redirecting.");

            // Response.Redirect with a URL alone ends the response, so Page_Load does not continue
            // past this call.
            Response.Redirect(Constants.LoginASPXURL);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Initialize()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            UserPasswordSelfServiceInterface.IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);

            #region to select default objects of policy and user
            // Both pickers get an empty dictionary, so neither carries objects over from an
            // earlier visit.
            this.ucPolicyObjects.SetObjects(new Dictionary<ScopeType, List<string>>());
            this.ucSelectScope.SetObjects(new Dictionary<ScopeType, List<string>>());
            #endregion

            #region clear ui setting
            // Index 0 of rblInviteMode is policy mode and index 1 is picked-objects mode; exactly
            // one of the two panels is visible.
            this.pnlADObjects.Visible = this.rblInviteMode.SelectedIndex == 1;
            this.pnlPolicy.Visible = this.rblInviteMode.SelectedIndex == 0;

            // Policies are added only when the combo holds exactly one item. Index 0 counts as no
            // policy throughout this page, so the names are added only once even if this runs
            // again.
            if (rblInviteMode.SelectedIndex == 0 && this.ddlPolicies.Items.Count == 1)
            {
                SecureString password = (SecureString)Session[SessionStrings.Password];
                // The session's SecureString is turned into a plain string because the policy
                // service call takes the password as text.
                String pwdStr = SecureStringUtil.GetPasswordStringFromSecureString(password);
                String strXML = userAccountManager.GetAllSelfServicePoliciesSettingXML(Session[SessionStrings.Domain].ToString(), Session[SessionStrings.Username].ToString(), Session[SessionStrings.LogicAssemblyFullName].ToString(), pwdStr);
                Dictionary<String, String> dicPolicy = SelfServicePolicySettings.DictionaryOfResetPolicy(strXML);
                foreach (String name in dicPolicy.Keys)
                    ddlPolicies.Items.Add(new RadComboBoxItem(name));
            }
            #endregion

            GeneralSettings gs;
            // General settings are read, and their invite templates copied into the editable
            // session dictionary, only when SelfRegGeneralSetting is not already in session.
            if (Session[SessionStrings.SelfRegGeneralSetting] == null)
            {
                gs = GeneralSettings.GetClassFromXElement(userAccountManager.GetGeneralSettingsXML(Session[SessionStrings.LogicAssemblyFullName].ToString()));
                Session[SessionStrings.TmpInviteMailSettings] = gs.InviteSettings;
            }

            #region load texts of invite notification
            if (Session[SessionStrings.TmpInviteMailSettings] != null)
            {
                Dictionary<string, string[]> dicNotification = (Dictionary<string, string[]>)Session[SessionStrings.TmpInviteMailSettings];
                // Shows only the first entry of the dictionary, in its enumeration order, in the
                // language, subject and text controls; the loop breaks after one pass.
                foreach (KeyValuePair<string, string[]> keyValue in dicNotification)
                {
                    ddlLanguage.SelectedValue = keyValue.Key;
                    tbSubject.Text = keyValue.Value[0];
                    tbText.Text = keyValue.Value[1];
                    break;
                }
            }
            // Records the language now shown, whether or not a template was loaded.
            Session[SessionStrings.TmpLanguage] = ddlLanguage.SelectedValue;
            #endregion

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadLanguages()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            foreach (KeyValuePair<String, String> pair in GeneralSettings.AllLanguages)
            {
                ListItem list = new ListItem();
                list.Text = pair.Value;
                list.Value = pair.Key;
                ddlLanguage.Items.Add(list);
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Stores the list as a one-column table in session before Rebind, because Rebind raises
        /// rlvUsers_NeedDataSource, which reads that session table. Reversing the two steps would
        /// bind the previous list.
        /// </summary>
        private void PopulateGridView(List<string> users)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(users.Count);
            DataTable dt = GetDataTableFromList(users, "sUserName");
            Session[SessionStrings.InviteInvalidUsers] = dt;
            rlvUsers.Rebind();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Builds a table with the single named column; a null list gives the empty table, so the
        /// list view shows no rows instead of failing.
        /// </summary>
        private DataTable GetDataTableFromList(List<string> users, String colName)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(colName);
            DataTable dt = new DataTable();
            //initial the table with column of items
            dt.Columns.Add(colName);
            if (users != null)
            {
                foreach (String strLine in users)
                    dt.Rows.Add(new object[] { strLine });
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(dt.Rows.Count);
            return dt;
        }

        protected void btnNotify_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            List<string> unenrollreport = (List<String>)Session[SessionStrings.UnenrolledUsersReport];

            // Notifying needs at least one user selected in the list; a null or empty selection
            // shows the localized error and stops.
            if (unenrollreport == null || unenrollreport != null && unenrollreport.Count == 0)
            {
                panelResult.Visible = true;
                panelResult.CssClass = "NotificationFail";
                lbResult.Text = (this.Page as Basic).EscapeApostrophe(this.GetLocalResourceObject("NotifySearchError").ToString());
                if (Constants.isDebugEnabled)
                    Tracer.LogExit("Notification Search Error");
                return;
            }
            else
                UnenrolledUsersNotification();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// Persists the session template edits: it loads the current general settings, replaces
        /// only InviteSettings and saves them back, so other stored settings keep their saved
        /// values.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            SecureString password = (SecureString)Session[SessionStrings.Password];
            String pwdStr = SecureStringUtil.GetPasswordStringFromSecureString(password);
            IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);

            GeneralSettings gs = GeneralSettings.GetClassFromXElement(userAccountManager.GetGeneralSettingsXML(Session[SessionStrings.LogicAssemblyFullName].ToString()));
            gs.InviteSettings = (Dictionary<string, string[]>)Session[SessionStrings.TmpInviteMailSettings];
            userAccountManager.SaveGeneralSettingsXml(GeneralSettings.GetXElemetFromClass(gs), Session[SessionStrings.Domain].ToString(), Session[SessionStrings.Username].ToString(), pwdStr, Session[SessionStrings.LogicAssemblyFullName].ToString());

            panelResult.Visible = true;
            lbResult.Text = (this.Page as Basic).EscapeApostrophe(this.GetLocalResourceObject("AddSuccess").ToString());
            if (Constants.isDebugEnabled)
                Tracer.LogExit("Add Success.");
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UnenrolledUsersNotification()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            UserPasswordSelfServiceInterface.IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);

            string xml = userAccountManager.GetGeneralSettingsXML(Session[SessionStrings.LogicAssemblyFullName].ToString());
            GeneralSettings selfRegSettings = GeneralSettings.GetClassFromXElement(xml);

            String xmlStr = userAccountManager.GetMailServerSettingsXML(Session[SessionStrings.LogicAssemblyFullName].ToString());
            MailServerSettings mailServerSettings = MailServerSettings.GetClassFromXML(xmlStr);

            // Missing mail server settings show a localized error instead of starting the task.
            if (null == mailServerSettings)
            {
                panelResult.Visible = true;
                panelResult.CssClass = "NotificationFail";
                lbResult.Text = (this.Page as Basic).EscapeApostrophe(this.GetLocalResourceObject("NotifyMailCredentialsError").ToString());
                if (Constants.isDebugEnabled)
                    Tracer.Log("Mail Settings not complete.");
                return;
            }
            List<string> usersNotification = new List<string>();

            SecureString password = (SecureString)Session[SessionStrings.Password];
            string pwdStr = SecureStringUtil.GetPasswordStringFromSecureString(password);

            try
            {
                // The list of users to invite comes from the InviteNotification session entry, the
                // users ticked in the list, which btnNotify_Click has checked is not empty.
                usersNotification = (List<string>)Session[SessionStrings.InviteNotification];
            }
            catch (Exception ex)
            {
                Tracer.LogException(ex);
            }
            if (usersNotification.Count > 0)
            {

                // The task gets the domain, the user list and the selected template language; its
                // id goes to LRTTaskID, which the "get~" and "stop~" callbacks and the "invite-"
                // AJAX request read.
                int intID = userAccountManager.StartTask("SendUnEnrolledNotifications", "SendInviteToUsers", new object[] { Session[SessionStrings.Domain].ToString(), usersNotification, ddlLanguage.SelectedValue });
                Session[SessionStrings.LRTTaskID] = intID;
                pnlInviteResult.Style[HtmlTextWriterStyle.Display] = "block";
                pnlInviteUsers.Style[HtmlTextWriterStyle.Display] = "none";
                RadAjaxManager1.ResponseScripts.Add("EnableTimer();");
                btnNotify.Visible = false;
                btnPickObjects.Visible = false;
                pnlInviteResult.Style[HtmlTextWriterStyle.Display] = "block";
                this.pnlListView.Style.Add(HtmlTextWriterStyle.Display, "none");
            }
            else
            {
                lbResult.Text = (this.Page as Basic).EscapeApostrophe(this.GetLocalResourceObject("NotifyUserListEmpty").ToString());
                if (Constants.isDebugEnabled)
                    Tracer.LogExit("Users List is Empty");
                return;
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnStatus_Click(object sender, EventArgs e)
        {
            UserPasswordSelfServiceInterface.IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);
            LongRunningTaskStatus lrt = userAccountManager.GetStatus((int)Session[SessionStrings.LRTTaskID]);
            List<String> lstResult = lrt.Result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void btnStop_Click(object sender, EventArgs e)
        {
            UserPasswordSelfServiceInterface.IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);
            LongRunningTaskStatus lrt = userAccountManager.GetStatus((int)Session[SessionStrings.LRTTaskID]);
            List<String> lstResult = lrt.Result;

            DataTable resultTable = new DataTable();
            resultTable.Columns.Add("sUserName");
            resultTable.Columns.Add("stUserSAMAccountName");
            foreach (String s in lstResult)
                resultTable.Rows.Add(s.Split(new string[] { "|-|" }, StringSplitOptions.None));
            //render in grid
            rgResult.ClientSettings.Scrolling.AllowScroll = true;
            rgResult.ClientSettings.Scrolling.UseStaticHeaders = true;
            rgResult.DataSource = resultTable;
            rgResult.DataBind();
            btnStop.Visible = false;

            userAccountManager.StopTask((int)Session[SessionStrings.LRTTaskID]);
            lblInviteProgress.CssClass = "classMsgSuccess";
            lblInviteProgress.Text = "STOPPED";
            tabInviteProgress.Visible = false;
        }

        /// <summary>
        /// Shows the scope of the selected policy in ucPolicyObjects, or clears it when index 0,
        /// the no-policy entry, is selected.
        /// </summary>
        protected void ddlPolicies_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(ddlPolicies.SelectedValue);
            if (ddlPolicies.SelectedIndex > 0)
            {
                UserPasswordSelfServiceInterface.IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);
                SecureString password = (SecureString)Session[SessionStrings.Password];
                String pwdStr = SecureStringUtil.GetPasswordStringFromSecureString(password);
                String strXML = userAccountManager.GetAllSelfServicePoliciesSettingXML(Session[SessionStrings.Domain].ToString(), Session[SessionStrings.Username].ToString(), Session[SessionStrings.LogicAssemblyFullName].ToString(), pwdStr);
                Dictionary<String, String> dicPolicy = SelfServicePolicySettings.DictionaryOfResetPolicy(strXML);
                // The policy is looked up by display text, so the combo text must match a key from
                // DictionaryOfResetPolicy, or the indexer throws KeyNotFoundException.
                SelfServicePolicySettings ssps = SelfServicePolicySettings.GetClassFromXElement(dicPolicy[ddlPolicies.SelectedItem.Text]);
                // The policy's utilizers XML is parsed into a Policy whose dicPolicy maps scope
                // types to object lists.
                Policy sp = Policy.GetClassFromXElementString(ssps.utilizers);
                this.ucPolicyObjects.SetObjects(sp.dicPolicy);
            }
            else
                this.ucPolicyObjects.SetObjects(new Dictionary<ScopeType, List<string>>());
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        //Handle user cache
        protected void ddlUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the report type unchecks both select-all boxes and drops the current
            // selection, because the selected names may not appear in the new list.
            CheckBox cbAll = rlvUsers.FindControl("cbSelectAll") as CheckBox;
            CheckBox cbWhole = rlvUsers.FindControl("checkboxWhole") as CheckBox;
            cbAll.Checked = cbWhole.Checked = false;
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace((sender as RadComboBox).SelectedValue);
            #region the selected index changed can trigger report to get updated
            Session[SessionStrings.UnenrolledUsersReport] = null;
            UpdateEnrollReport();
            #endregion
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateEnrollReport()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            List<string> users = (List<string>)Session[SessionStrings.ADUsers];
            UserPasswordSelfServiceInterface.IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);
            DataTable dtItems = new DataTable();

        #region show report according to user selection
            RadComboBox rcbReport = rlvUsers.FindControl("rcbUsers") as RadComboBox;
            // When the combo cannot be found, the unenrolled report, index 0, is used.
            switch (rcbReport != null ? rcbReport.SelectedIndex : 0)
            {
                case 0://unenrolled users
                    users = userAccountManager.GetEnrolledOrUnenrolledUsersFormUsersList(users, Session[SessionStrings.Domain].ToString(), false);
                    this.PopulateGridView(users);
                    break;
                case 1://enrolled users
                    users = userAccountManager.GetEnrolledOrUnenrolledUsersFormUsersList(users, Session[SessionStrings.Domain].ToString(), true);
                    this.PopulateGridView(users);
                    break;
                case 2:
                    // Index 2 shows the resolved list unfiltered.
                    this.PopulateGridView(users);
                    break;
                case 3:
                    // The mail filter is skipped for a null list, and PopulateGridView then binds
                    // an empty table.
                    if(users != null)
                        users = userAccountManager.GetUsersWithoutMailList(users, Session[SessionStrings.GAL1Path].ToString(), Session[SessionStrings.GAL2Path].ToString());
                    this.PopulateGridView(users);
                    break;
            }
        #endregion
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void rblInviteMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            this.pnlADObjects.Visible = this.rblInviteMode.SelectedIndex == 1;
            this.pnlPolicy.Visible = this.rblInviteMode.SelectedIndex == 0;

            if (this.rblInviteMode.SelectedIndex == 1)
                this.ucSelectScope.SetObjects(new Dictionary<ScopeType, List<string>>());
            else
            {
                this.ddlPolicies.SelectedIndex = 0;
                this.ucPolicyObjects.SetObjects(new Dictionary<ScopeType, List<string>>());
            }

            Session[SessionStrings.TmpLanguage] = ddlLanguage.SelectedValue;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void rtsInviteSteps_TabClick(object sender, RadTabStripEventArgs e)
        {
        }

        private void ResetChanges()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            Session[SessionStrings.UnenrolledUsersReport] = null;
            Session[SessionStrings.UnenrollListAfterRest] = null;
            Session[SessionStrings.UnenrollReportViewMode] = null;        

            rlvUsers.DataSource = null;
            rlvUsers.DataBind();

            this.ucSelectScope.SetObjects(new Dictionary<ScopeType, List<string>>());

            RadComboBox rcbUsers = rlvUsers.FindControl("rcbUsers") as RadComboBox;
            // This needs rcbUsers to exist in the list view, because the control is used without a
            // null check.
            rcbUsers.SelectedIndex = 0;               
            this.ddlPolicies.SelectedIndex = 0;
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void lbMailConfig_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            if (mailConfiguration.Visible)
            {
                mailConfiguration.Visible = false;
                lbMailConfig.Text = (this.Page as Basic).EscapeApostrophe(this.GetLocalResourceObject("ShowMail").ToString());
            }

            else
            {
                mailConfiguration.Visible = true;
                lbMailConfig.Text = (this.Page as Basic).EscapeApostrophe(this.GetLocalResourceObject("HideMail").ToString());
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        //Handle user cache
        #region to filter the grid by query
        protected void imgBtnSearch_Click(object sender, ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            // Adds a contains filter on the user-name column with the typed text; Rebind applies
            // it to the data from rlvUsers_NeedDataSource.
            TextBox textUser = rlvUsers.FindControl("textUsers") as TextBox;
            rlvUsers.FilterExpressions.BuildExpression()
                .Contains("sUserName", textUser.Text)
                .Build();
            rlvUsers.Rebind();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        protected void imgBtnClrSearch_Click(object sender, ImageClickEventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            TextBox textUser = rlvUsers.FindControl("textUsers") as TextBox;
            // Clears both the text box and every filter expression, so the full list comes back on
            // Rebind.
            textUser.Text = String.Empty;
            rlvUsers.FilterExpressions.Clear();
            rlvUsers.Rebind();
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }
        #endregion

        #region ajax request to invite, retriving the result
        /// <summary>
        /// Handles client AJAX requests. "ACDM-" and "add-" are prefixes passed on to the scope
        /// picker, while "res-" and "invite-" must match exactly and finish a resolve or an invite
        /// task.
        /// </summary>
        protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            #region to adding domains
            if (e.Argument.StartsWith("ACDM-"))
            {
                this.ucSelectScope.AddDomain();
                return;
            }
            #endregion

            #region to adding objects to grid
            if (e.Argument.StartsWith("add-"))
            {
                this.ucSelectScope.AddToObjectGrid();
                return;
            }
            #endregion

            #region RetriveResult
            // Finishes the resolve: its results become ADUsers and are shown by UpdateEnrollReport
            // before StopTask, then the buttons switch to the pick-again and notify step.
            if (e.Argument.Equals("res-"))
            {
                UserPasswordSelfServiceInterface.IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);
                UserPasswordSelfServiceInterface.LongRunningTaskStatus rtaskstatus = (userAccountManager.GetStatus((int)Session[SessionStrings.TaskIDForDisplayObjectList]));
                Session[SessionStrings.ADUsers] = rtaskstatus.Result;
                UpdateEnrollReport();
                tabResolveProgress.Visible = false;
                userAccountManager.StopTask((int)Session[SessionStrings.TaskIDForDisplayObjectList]);
                btnResolveUsers.Visible = false;
                btnPickObjects.Visible = true;

                btnNotify.Visible = true;
                return;
            }
            #endregion

            #region show invite users progress result
            // Shows the final invite results in a 450-pixel grid, hides all action buttons and
            // then stops the task, whose id is in LRTTaskID.
            if (e.Argument.Equals("invite-"))
            {
                UserPasswordSelfServiceInterface.IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);
                UserPasswordSelfServiceInterface.LongRunningTaskStatus rtaskstatus = (userAccountManager.GetStatus((int)Session[SessionStrings.LRTTaskID]));
                List<String> lstResult = rtaskstatus.Result;
                DataTable resultTable = new DataTable();

                resultTable.Columns.Add("sUserName");
                resultTable.Columns.Add("stUserSAMAccountName");
                foreach (String s in lstResult)
                    resultTable.Rows.Add(s.Split(new string[] { "|-|" }, StringSplitOptions.None));

                lblInviteProgress.CssClass = "classMsgSuccess";
                lblInviteProgress.Text = "Invitation Result";
                rgResult.Height = Unit.Pixel(450);
                rgResult.DataSource = resultTable;
                rgResult.DataBind();

                rgResult.Visible = true;
                btnStop.Visible = false;
                btnNotify.Visible = false;
                btnPickObjects.Visible = false;
                userAccountManager.StopTask((int)Session[SessionStrings.LRTTaskID]);
                tabInviteProgress.Visible = false;
                return;
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Ends the resolve early; it takes the same steps as the "res-" AJAX request, so whatever
        /// users were resolved so far are shown.
        /// </summary>
        protected void btnStopResolve_Click(object sender, EventArgs e)
        {
            UserPasswordSelfServiceInterface.IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);
            UserPasswordSelfServiceInterface.LongRunningTaskStatus rtaskstatus = (userAccountManager.GetStatus((int)Session[SessionStrings.TaskIDForDisplayObjectList]));
            Session[SessionStrings.ADUsers] = rtaskstatus.Result;
            UpdateEnrollReport();
            tabResolveProgress.Visible = false;
            userAccountManager.StopTask((int)Session[SessionStrings.TaskIDForDisplayObjectList]);
            btnResolveUsers.Visible = false;
            btnPickObjects.Visible = true;
            btnNotify.Visible = true;
        }

        #region manipulate grid items
        /// <summary>
        /// Binds from the session table that PopulateGridView stores. VirtualItemCount is set to
        /// its full row count, which the "items selected" texts use as the total.
        /// </summary>
        protected void rlvUsers_NeedDataSource(object sender, RadListViewNeedDataSourceEventArgs e)
        {
            DataTable dt = (DataTable)Session[SessionStrings.InviteInvalidUsers];
            rlvUsers.DataSource = dt;
            rlvUsers.VirtualItemCount = (dt != null) ? dt.Rows.Count : 0;
        }

        /// <summary>
        /// Paging rebuilds only the count label; the checkbox states are restored per item in
        /// rlvUsers_ItemDataBound.
        /// </summary>
        protected void rlvUsers_PageIndexChanged(object sender, RadListViewPageChangedEventArgs e)
        {
            List<string> lstResult = new List<string>();
            if (Session[SessionStrings.UnenrolledUsersReport] != null)
                lstResult = (List<String>)Session[SessionStrings.UnenrolledUsersReport];
            Label lblCurrentItemsResult = rlvUsers.FindControl("LabelCount") as Label;
            //change lable text
            lblCurrentItemsResult.Text = lstResult.Count > 0 ? String.Format("{0:n0} in {1:n0} items selected.", lstResult.Count, rlvUsers.VirtualItemCount) : String.Empty;
        }

        protected void rlvUsers_ItemDataBound(object sender, RadListViewItemEventArgs e)
        {
            if (e.Item.ItemType == RadListViewItemType.AlternatingItem || e.Item.ItemType == RadListViewItemType.DataItem)
            {
                List<string> listUsers = new List<string>();
                if (Session[SessionStrings.UnenrolledUsersReport] != null)
                    listUsers = (List<String>)Session[SessionStrings.UnenrolledUsersReport];
                CheckBox cbEachItem = e.Item.FindControl("checkboxItems") as CheckBox;
                // Each bound row's checkbox is checked only when its text is in the session
                // selection list, which keeps selections across pages and rebinds.
                cbEachItem.Checked = listUsers.Contains(cbEachItem.Text);
            }
        }

        protected void rlvUsers_PageSizeChanged(object sender, RadListViewPageSizeChangedEventArgs e)
        {
            List<string> lstResult = new List<string>();
            if (Session[SessionStrings.UnenrolledUsersReport] != null)
                lstResult = (List<String>)Session[SessionStrings.UnenrolledUsersReport];
            Label lblCurrentItemsResult = rlvUsers.FindControl("LabelCount") as Label;
            //change lable text
            lblCurrentItemsResult.Text = lstResult.Count > 0 ? String.Format("{0:n0} in {1:n0} items selected.", lstResult.Count, rlvUsers.VirtualItemCount) : String.Empty;
        }

        /// <summary>
        /// Selects or clears every row of the full session table, not just the visible page. dr[0]
        /// is the sUserName column, and the table must be in session, because it is used without a
        /// null check.
        /// </summary>
        protected void cbWhole_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cbWhole = sender as CheckBox;
            CheckBox cbItems = rlvUsers.FindControl("checkboxItems") as CheckBox;
            cbItems.Checked = cbWhole.Checked;
            DataTable dtAllUsers = (DataTable)Session[SessionStrings.InviteInvalidUsers]; //all the users put together.
            List<String> lstResult = new List<string>();
            if (Session[SessionStrings.UnenrolledUsersReport] != null)
                lstResult = (List<String>)Session[SessionStrings.UnenrolledUsersReport];

            foreach(DataRow dr in dtAllUsers.Rows)
                if (cbWhole.Checked)
                {
                    if (!lstResult.Contains(dr[0].ToString()))
                        lstResult.Add(dr[0].ToString());
                }
                else
                    lstResult.Remove(dr[0].ToString());
            Label lblCurrentItemsResult = rlvUsers.FindControl("LabelCount") as Label;
            //change lable text
            lblCurrentItemsResult.Text = lstResult.Count > 0 ? String.Format("{0:n0} in {1:n0} items selected.", lstResult.Count, rlvUsers.VirtualItemCount) : String.Empty;
            Session[SessionStrings.UnenrolledUsersReport] = lstResult;
            // Rebinding reruns rlvUsers_ItemDataBound, so the visible checkboxes match the updated
            // selection.
            rlvUsers.Rebind();
        }

        /// <summary>
        /// Selects or clears only the rows on the current page, going through rlvUsers.Items; rows
        /// on other pages keep their state.
        /// </summary>
        protected void cbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cbWhole = sender as CheckBox;

            CheckBox cbItems = rlvUsers.FindControl("checkboxItems") as CheckBox;
            cbItems.Visible = true;
            // Unchecking select-all also unchecks the list view's checkboxItems control; checking
            // it leaves that box as it was.
            cbItems.Checked = (cbWhole.Checked == false) ? cbWhole.Checked : cbItems.Checked;

            List<String> lstResult = new List<string>();
            if (Session[SessionStrings.UnenrolledUsersReport] != null)
                lstResult = (List<String>)Session[SessionStrings.UnenrolledUsersReport];

            foreach (RadListViewDataItem item in rlvUsers.Items)
            {
                CheckBox cbItem = item.FindControl("checkboxItems") as CheckBox;
                if (cbWhole.Checked)
                {
                    if (!lstResult.Contains(cbItem.Text))
                        lstResult.Add(cbItem.Text);
                }
                else
                    lstResult.Remove(cbItem.Text);
            }
            Label lblCurrentItemsResult = rlvUsers.FindControl("LabelCount") as Label;
            //change lable text
            lblCurrentItemsResult.Text = lstResult.Count > 0 ? String.Format("{0:n0} in {1:n0} items selected.", lstResult.Count, rlvUsers.VirtualItemCount) : String.Empty;
            Session[SessionStrings.UnenrolledUsersReport] = lstResult;
            rlvUsers.Rebind();
        }

        /// <summary>
        /// Sets the page size of the pager that owns this combo; the combo values must be integers,
        /// or int.Parse throws.
        /// </summary>
        protected void rcbPageSize_SelectedIndexChanged(object sender, RadComboBoxSelectedIndexChangedEventArgs e)
        {
            RadComboBox combo = sender as RadComboBox;
            ((combo.NamingContainer as RadDataPagerFieldItem).Owner).PageSize = int.Parse(e.Value);
        }
        #endregion
        #region begin to resolve users according to selected objects
        /// <summary>
        /// Starts a background resolve and stores its id in TaskIDForDisplayObjectList. The client
        /// script ressearch() runs after the response, and the result is collected later by the
        /// "res-" request or by btnStopResolve_Click.
        /// </summary>
        protected void btnResolveUsers_Click(object sender, EventArgs e)
        {
            UserPasswordSelfServiceInterface.IUserManagement userAccountManager = ((IUserManagement)Session[SessionStrings.ILogic]);
            List<String> lstResult = new List<String>();

            if (this.rblInviteMode.SelectedIndex == 0)
            {
                SecureString password = (SecureString)Session[SessionStrings.Password];
                string pwdStr = SecureStringUtil.GetPasswordStringFromSecureString(password);
                string strXML = userAccountManager.GetAllSelfServicePoliciesSettingXML(Session[SessionStrings.Domain].ToString(), Session[SessionStrings.Username].ToString(), Session[SessionStrings.LogicAssemblyFullName].ToString(), pwdStr);
                Dictionary<String, String> dicPolicy = SelfServicePolicySettings.DictionaryOfResetPolicy(strXML);
                SelfServicePolicySettings spss;
                // No resolve is started when no policy is chosen, that is, index 0 or nothing
                // selected.
                if (this.ddlPolicies.SelectedIndex <= 0)
                    return;

                String strXMLofSetting = dicPolicy[this.ddlPolicies.SelectedItem.Text];
                spss = SelfServicePolicySettings.GetClassFromXElement(strXMLofSetting);
                // The resolve task gets the policy name and its settings XML.
                int rtaskid = userAccountManager.StartTask("ResolveSelfServicePolicy", "ResolveAttribute", new object[] { this.ddlPolicies.SelectedItem.Text, strXMLofSetting });

                Session[SessionStrings.TaskIDForDisplayObjectList] = rtaskid;
                this.RadAjaxManager1.ResponseScripts.Add("ressearch();");
                ShowResult();
                return;
            }
            else
            {
                
                // This branch runs only when the mode index is not 0, so the objects always come
                // from ucSelectScope.
                SelectScope soc = rblInviteMode.SelectedIndex == 0 ? ucPolicyObjects : ucSelectScope;
                Dictionary<ScopeType, List<string>> objects = soc.GetObjects();
                // Nothing is started when the OU, group, user and domain lists are all empty; the
                // dictionary must contain all four keys, or the indexer throws.
                if ( 0 == objects[ScopeType.OU].Count &&
                     0 == objects[ScopeType.Group].Count &&
                     0 == objects[ScopeType.User].Count &&
                     0 == objects[ScopeType.Domain].Count)
                    return;

                // The task gets the domain, OU and group lists, the GAL2Path session value and the
                // user list.
                int rtaskid = userAccountManager.StartTask("ResolveADObjects", "ResolveAttribute", new object[] { objects[ScopeType.Domain], objects[ScopeType.OU], objects[ScopeType.Group], Session[SessionStrings.GAL2Path].ToString(), objects[ScopeType.User] });
                Session[SessionStrings.TaskIDForDisplayObjectList] = rtaskid;
                this.RadAjaxManager1.ResponseScripts.Add("ressearch();");
                ShowResult();
            }
        }
        #endregion
        #region show the resolving progress
        /// <summary>
        /// Switches to the resolve progress view. ADUsers is reset to an empty list so that users
        /// from an earlier resolve are not shown before this one reports.
        /// </summary>
        private void ShowResult()
        {
            tabResolveProgress.Visible = true;
            Session[SessionStrings.ADUsers] = new List<String>();
            pnlPickObjects.Visible = false;
            pnlInviteUsers.Style[HtmlTextWriterStyle.Display] = "none";
            btnResolveUsers.Visible = false;
        }
        
        #endregion

        #region for buttons operation
        /// <summary>
        /// Goes back to the object-picking step, showing the picker and Resolve button and hiding
        /// Notify until the next resolve finishes.
        /// </summary>
        protected void btnPickObjects_Click(object sender, EventArgs e)
        {
            pnlPickObjects.Visible = true;
            pnlInviteUsers.Style[HtmlTextWriterStyle.Display] = "none";
            btnResolveUsers.Visible = true;
            btnPickObjects.Visible = false;
            btnNotify.Visible = false;
        }
        #endregion
        #endregion
    }
}
