/*
 * Lets a signed-in help-desk user unlock another account in the session's destination domain.
 * Page_Load sends requests without a referrer or logged-on user to the login page, loads help-desk
 * settings, and can prefill the user name from an id in the query string. It also registers a
 * client callback: RaiseCallbackEvent looks up a typed name's display name, and GetCallbackResult
 * returns it. Button1_Click checks the name and the licence, then calls the unlock service with
 * the operator's name and password. Session is the shared state: it holds the service proxy,
 * destination domain, logged-on user and secure password.
 */
using System;
using System.Web.UI;
using System.Security;
using ElreVan.ElreVanSystem.Security;
using ElreVan.Utilities;
using AjaxControlToolkit;
using System.Security.Policy;
using System.Security.Permissions;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using ElreVan;
using System.Web;
using Telerik.Web.UI;
using System.Web.UI.WebControls;

namespace UserAccountManager.HelpDesk
{
    public class UnlockAccount : Web, ICallbackEventHandler
    {
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Panel Panel2;
        protected System.Web.UI.WebControls.Panel pnlResult;
        protected System.Web.UI.WebControls.Label lblError;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox txtUserName;
        protected System.Web.UI.WebControls.Label lblDisplayName;
        protected System.Web.UI.WebControls.Button Button1;
        protected AjaxControlToolkit.RoundedCornersExtender RoundedCornersExtender1;

        /// <summary>
        /// Set by RaiseCallbackEvent and read by GetCallbackResult in the same callback request, so
        /// it stays empty when the callback argument is empty.
        /// </summary>
        private string callBackDisplayName = string.Empty;
        #region  << Protected Event Methods

        /// <summary>
        /// This method fires on Page Load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(new object[] { Request.Url.ToString() });

            // Redirect ends the response through Response.Redirect, so the session reads below run
            // only for a signed-in request that came from another page.
            if (null == Request.UrlReferrer || Session[Constants.QSLOGGED_ON_USER] == null)
                Redirect();
            pnlResult.Visible = false;

            // The same session object is cast to IHelpDeskManagement here and to IUserManagement
            // below, so it must implement both interfaces or a cast throws.
            IHelpDeskManagement proxy = (IHelpDeskManagement)Session[Constants.QSPROXY];
            object destinationDomain = Session[Constants.QSDESTINATION_DOMAIN];

            HelpDeskSettings.LoadSettings(proxy.GetHelpDeskSettingsXml(destinationDomain.ToString()));

            IUserManagement umProxy = (IUserManagement)Session[Constants.QSPROXY];
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(umProxy.GetGeneralSettingsXML(Session[Constants.QSDESTINATION_DOMAIN].ToString()));

            HelpDesk master = ((HelpDesk)(this.Master));
            master.SelectedPage = 1;

            // The user name is filled from the id only on the first request, so a name the
            // operator edits is not overwritten on postback.
            if (!string.IsNullOrEmpty(Request.QueryString[Constants.HELPDESKPARAM_ID]) && !this.Page.IsPostBack)
            {
                txtUserName.Text = umProxy.GetSamAccNamefromGuid(Request.QueryString[Constants.HELPDESKPARAM_ID]);
                string strDisplayName = umProxy.GetDisplayNameFromSamAccountName(txtUserName.Text, Session[Constants.QSDESTINATION_DOMAIN].ToString());
                // An empty display name falls back to the page's DisplayName resource. Any other
                // name is wrapped in parentheses, so X becomes "(X)".
                if (string.IsNullOrEmpty(strDisplayName))
                    strDisplayName = GetLocalResourceObject("DisplayName").ToString();
                else
                    strDisplayName = string.Format("({0})", strDisplayName);

                lblDisplayName.Visible = true;
                lblDisplayName.Text = strDisplayName;
                
            }
            //Get Callback Reference
            ClientScriptManager csm = ClientScript;
            // The browser function CallServerHelpDesk sends arg to RaiseCallbackEvent, and the
            // client function CallServer receives whatever GetCallbackResult returns.
            String cbReference = csm.GetCallbackEventReference(this, "arg", "CallServer", "");
            String cbScript = "function CallServerHelpDesk(arg, context) {" + cbReference + "}";
            csm.RegisterClientScriptBlock(this.GetType(),
                "CallServerHelpDesk", cbScript, true);

            if (Constants.isDebugEnabled) Tracer.LogExit();
        }

        /// <summary>
        /// This method returns the display name found in the callback.
        /// </summary>
        public string GetCallbackResult()
        {
            return callBackDisplayName;
        }

        public void RaiseCallbackEvent(string eventArgument)
        {
            string strDisplayName = string.Empty; 
            if (!string.IsNullOrEmpty(eventArgument))
            {
                IUserManagement proxy = (IUserManagement)Session[Constants.QSPROXY];
                strDisplayName = proxy.GetDisplayNameFromSamAccountName(eventArgument, Session[Constants.QSDESTINATION_DOMAIN].ToString());
                // The service signals failure with the ERROR constant, which is turned into the
                // global server-error message instead of being shown as a name.
                if (StringConstants.ERROR == strDisplayName)
                    strDisplayName = this.GetGlobalResourceObject("elrevan_Messages", "LariErrorSystemErrOccuredOnServer").ToString();
                else if (string.IsNullOrEmpty(strDisplayName))
                    strDisplayName = this.GetLocalResourceObject("DisplayName").ToString();
                else
                    strDisplayName = string.Format("({0})", strDisplayName);

                callBackDisplayName = strDisplayName;  
            }

        }
        #endregion

        #region << Private Methods >>

        /// <summary>
        /// This method redirect to loginpage on page load.
        /// </summary>
        private void Redirect()
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace(new object[] { PagePaths.LOGIN_PAGE });
            // Session is cleared before the location is set, so only the login page location
            // survives into the next request.
            Session.Clear();
            Session[Constants.SESS_CURRENTLOCATION] = PagePaths.LOGIN_PAGE;
            if (Constants.isDebugEnabled) Tracer.LogExit(new object[] { PagePaths.LOGIN_PAGE });
            Response.Redirect(PagePaths.LOGIN_PAGE);
        }

        /// <summary>
        /// this method is called when Unlock Account Button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Button1_Click(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled) Tracer.LogEntrace();
            object calledFromAddress = null;
            ServiceCodes result = new ServiceCodes();
            object loggedOnUser = Session[Constants.QSLOGGED_ON_USER];
            IHelpDeskManagement proxy = (IHelpDeskManagement)Session[Constants.QSPROXY];
            IUserManagement umProxy = (IUserManagement)Session[Constants.QSPROXY];
            pnlResult.Visible = true;
            pnlResult.CssClass = "pnlResultS";

            // The empty check comes before any service call. The name is not trimmed here, so a
            // name made only of spaces passes this check.
            if (string.IsNullOrEmpty(txtUserName.Text))
            {
                lblError.Text = this.GetGlobalResourceObject("elrevan_Messages", "LariErrorEnterUsernameToUnlockAccount").ToString();
                pnlResult.CssClass = "pnlResultError";
                return;
            }

            // The licence check covers the UnlockAccounts feature for the trimmed target name.
            // When it fails, result carries the code that GetErrorMessages turns into the shown
            // text.
            if (!umProxy.IsLicensedUser(txtUserName.Text.Trim(), Session[Constants.QSDESTINATION_DOMAIN].ToString(), Session[Constants.QSLOGGED_ON_USER].ToString(), LicenseFeatureTypes.UnlockAccounts, out result))
            {
                pnlResult.CssClass = "pnlResultError";
                lblError.Text = GetErrorMessages(txtUserName.Text, result);
                return;
            }

            // The operator's password is read back from the secure string stored in session, so it
            // can be passed to the unlock call.
            string strAuthenticatedUserPassword = SecureStringUtil.GetPasswordStringFromSecureString((SecureString)Session[Constants.PASSSTRING]);

            // The arguments are, in order: the logged-on user, the domain, the target user, the
            // domain again, the logged-on user again, the password and the client's host address.
            // The call fills calledFromAddress and result.
            if (proxy.UnlockAccount(loggedOnUser.ToString(), Session[Constants.QSDESTINATION_DOMAIN].ToString(), txtUserName.Text.Trim(),
                Session[Constants.QSDESTINATION_DOMAIN].ToString(), Session[Constants.QSLOGGED_ON_USER].ToString(), strAuthenticatedUserPassword, Request.UserHostAddress,
                out calledFromAddress, out result))
                pnlResult.CssClass = "pnlResultSuccess";
            else
                pnlResult.CssClass = "pnlResultError";
                   
            // The message is built from calledFromAddress and result on both success and failure,
            // and the panel's CSS class alone marks which case happened.
            lblError.Text = GetErrorMessages(calledFromAddress, result);
            if (Constants.isDebugEnabled) Tracer.LogExit();
        }
        
        /// <summary>
        /// This method called when password checkbox is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void cbPassword_CheckedChanged(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
