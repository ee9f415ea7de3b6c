/*
 * Drives a user control that follows a long-running user-management task kept in session. On first
 * load it does one of two things: it queues a client script for the enrollment view, or, for reset
 * or unlock, it reads the reset policy, starts a resolve task and stores the task id in session.
 * On every request it also registers a client Pooling function that raises callbacks. Each
 * callback reads the task status and returns the caller's argument with either progress text or a
 * completion marker appended. An AJAX request or the Stop button then hides the progress table,
 * binds the task's results to the grid and stops the task.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager.Admin
{
    public partial class AutoEnrolledDetails : System.Web.UI.UserControl, System.Web.UI.ICallbackEventHandler
    {
        #region Properties
        /// <summary>
        /// RaiseCallbackEvent sets this and GetCallbackResult returns it. ASP.NET calls them in
        /// that order within one callback request, so the field carries the reply from one to the
        /// other.
        /// </summary>
        private string callBackVal = string.Empty;
        #endregion

        #region Page_Init
        protected void Page_Load(object sender, EventArgs e)
        {
            DataTable table = new DataTable();

            // If the query value is missing or empty, both task branches are skipped and only the
            // Pooling script below is registered.
            if (!String.IsNullOrEmpty(Request.QueryString[UserAccountManager.Admin.UserManagementConstant.QueryStrAutoEnrolled]))
            {
               if (Request.QueryString[UserAccountManager.Admin.UserManagementConstant.QueryStrAutoEnrolled] ==UserAccountManager.Admin.UserManagementConstant.QueryStrAuotoEnrolledModify)
                {
                    // Runs only on first load, so postbacks and AJAX requests do not queue the
                    // script again.
                    if(!(Page.IsPostBack))
                        this.RadAjaxManager1.ResponseScripts.Add(UserAccountManager.Admin.UserManagementConstant.ScriptGetEnrolled + "');");
                } //Auto enrollment
               else
               {
                    //Reset or Unlock
                   if (!Page.IsPostBack)
                   {
                       string strResetMode = Request.QueryString[UserManagementConstant.QueryStrResetMode];

                       IUserManagement impl = (IUserManagement)Session[UserManagementConstant.SessionUserManagement];

                       System.Security.SecureString sPwd = (SecureString) Session[UserManagementConstant.SessionResetPassword];
                       string sPwd2 = ElreVan.ElreVanSystem.Security.SecureStringUtil.GetPasswordStringFromSecureString(sPwd);

                       // The policy XML is fetched with the server name, admin ID and admin
                       // password from session, plus the reset password. If any of these session
                       // entries is null, ToString throws.
                       string sSetting = impl.GetAllSelfServicePoliciesSettingXML(Session[UserManagementConstant.SessionResetServerName].ToString(), Session[UserManagementConstant.SessionResetAdminID].ToString(), Session[UserManagementConstant.SessionResetAdminPWD].ToString(), sPwd2);
                       Dictionary<string, string> dic = UserPasswordSelfServiceCommon.SelfServicePolicySettings.DictionaryOfResetPolicy(sSetting);

                       // The reset mode from the query string must be a key in the policy
                       // dictionary, or the indexer throws KeyNotFoundException.
                       string reservedUserCountKey = dic[strResetMode];

                       int taskid = impl.StartTask("UserManagement", "ResolveReservedContacts", new object[] { strResetMode, reservedUserCountKey });
                       // ShowResolvedUsers reads the task id back under this key, whether it is
                       // reached from the AJAX request or from btnStop_Click.
                       Session["ReservedTaskId"] = taskid;

                       this.RadAjaxManager1.ResponseScripts.Add(UserAccountManager.Admin.UserManagementConstant.ScriptGetEnrolled + UserManagementConstant.STRING_EventArgumentTag_Reserved + "');");
                   }
                }
            } 

            // add for pooling
            System.Web.UI.ClientScriptManager cm = Page.ClientScript;
            String cbReference = cm.GetCallbackEventReference(this, "arg", "", "");
            String script = "function Pooling(arg,context) {" + cbReference + ";}";
            // Registered on every request, postbacks included, so the client can keep calling
            // Pooling. The key limits it to one block per control type.
            cm.RegisterClientScriptBlock(this.GetType(), "PoolingForAuth", script, true);


        }

        /// <summary>
        /// Builds a one-column table with one row per string, in list order. An empty list gives a
        /// table with only the column.
        /// </summary>
        private System.Data.DataTable GetDataTableFromList(List<string> users, string colName)
        {
            DataTable table = new DataTable();
            table.Columns.Add(colName);

            foreach (string str in users)
            {
                table.Rows.Add(str);
            }
            return table;
        }

        // do pooling
        public string GetCallbackResult()
        {
            return callBackVal;
        }

        public void RaiseCallbackEvent(string arg)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(arg);

            // The reply starts with the client's argument. For example, argument "a" on an
            // unfinished task returns "a" followed by the task's ProgressText.
            callBackVal = arg;
            IUserManagement impl2 = (IUserManagement)Session[UserManagementConstant.SessionUserManagement];

            // The session task id must be set, because unboxing null to int throws.
            string taskKey = Request.QueryString[UserManagementConstant.QueryStrAutoEnrolled] == UserAccountManager.Admin.UserManagementConstant.QueryStrAuotoEnrolledModify ? Admin.UserManagementConstant.SessionTaskIDKey : "ReservedTaskId";
            LongRunningTaskStatus task = impl2.GetStatus((int)Session[taskKey]);
            if (!task.IsFinished)
            {
                callBackVal = callBackVal + task.ProgressText;
            }
            else
            {
                callBackVal = callBackVal  +  UserAccountManager.Admin.UserManagementConstant.STRING_Complete;
            }

            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(callBackVal);
        }
        #endregion

        private void ShoweEnrollResult()
        {
            IUserManagement impl2 = (IUserManagement)Session[UserManagementConstant.SessionUserManagement];
            UserPasswordSelfServiceInterface.LongRunningTaskStatus task = impl2.GetStatus((int)Session[Admin.UserManagementConstant.SessionTaskIDKey]);

            // Create table
            DataTable table = new DataTable();
            table.Columns.Add(UserManagementConstant.STRING_GRID_ColumnHeader_ResolvedState);
            table.Columns.Add(UserManagementConstant.STRING_GRID_ColumnHeader_ResolvedMessage);

            foreach (string sResult in task.Result)
            {
                // Each result holds a state and a resource key joined by AutoEnrollDataJoiner. A
                // result without the joiner has no messages[1], so the next lines throw.
                string[] messages = sResult.Split(new string[] { UserPasswordSelfServiceCommon.Constants.AutoEnrollDataJoiner }, StringSplitOptions.None);
                DataRow r = table.NewRow();
                r[UserManagementConstant.STRING_GRID_ColumnHeader_ResolvedState] = messages[0];

                // The message text comes from the global resource class STRING_DropMsg, keyed by
                // the second part. A key with no matching resource gives an empty string.
                r[UserManagementConstant.STRING_GRID_ColumnHeader_ResolvedMessage] = this.GetGlobalResourceObject(UserManagementConstant.STRING_DropMsg, messages[1]) != null ? this.GetGlobalResourceObject(UserManagementConstant.STRING_DropMsg, messages[1]).ToString() : string.Empty;
                table.Rows.Add(r);
            }
            tabProgress.Visible = false;
            RadGrid1.DataSource = table;
            RadGrid1.DataBind();

            // The task is stopped only after its results are read and bound, so the grid shows
            // whatever the task had produced by then.
            impl2.StopTask((int)Session[Admin.UserManagementConstant.SessionTaskIDKey]);
        }

        private void ShowResolvedUsers()
        {
            IUserManagement impl2 = (IUserManagement)Session[UserManagementConstant.SessionUserManagement];
            tabProgress.Visible = false;
            LongRunningTaskStatus status = impl2.GetStatus((int)Session["ReservedTaskId"]);

            RadGrid1.DataSource = GetDataTableFromList(status.Result, UserManagementConstant.STRING_GRID_ColumnHeader_ResolvedNotEnrolled);
            RadGrid1.DataBind();

            impl2.StopTask((int)Session["ReservedTaskId"]);

        }

        #region Event Handler
        protected void RadAjaxManager1_AjaxRequest(object sender, Telerik.Web.UI.AjaxRequestEventArgs e)
        {
            // The enrollment tag is tested first. An argument that starts with neither tag does
            // nothing.
            if (e.Argument.StartsWith(UserManagementConstant.STRING_EventArgumentTag_Enrollment))
            {
                this.ShoweEnrollResult();
                return;
            }
            // Reset/Unlock
            else if (e.Argument.StartsWith(UserManagementConstant.STRING_EventArgumentTag_Reserved))
                 ShowResolvedUsers();
        }

        protected void btnStop_Click(object sender, EventArgs e)
        {
            // Any other value, including a missing one, takes the reset/unlock path and reads the
            // ReservedTaskId session entry.
            if (Request.QueryString[UserManagementConstant.QueryStrAutoEnrolled] == UserAccountManager.Admin.UserManagementConstant.QueryStrAuotoEnrolledModify)// for enroll automatically
            {
                ShoweEnrollResult();
            }
            else
            {
                ShowResolvedUsers();
            }
        }

        #endregion


    }
}
