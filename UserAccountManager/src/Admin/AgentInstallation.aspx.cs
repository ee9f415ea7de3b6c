/*
 * Serves the admin agent-installation page, letting a request through only with a session token, a
 * referrer and a suitable license. Page_Load checks the referrer and the session's
 * "securityToken", marks the page in the master Header, then runs validateLicense. validateLicense
 * reads the license map and functional mode from session and can send the user to HelpDesk
 * settings or Default. Redirect clears the session, remembers the requested URL and sends the user
 * to Login.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using System.Collections.Generic;
using Telerik.Web.UI;
using Tracer = ElreVan.Utilities.Tracer;


namespace UserAccountManager.Admin
{
    public partial class AgentInstallation : Basic
    {
        /// <summary>
        /// Processes the request.  Checks the session and the license
        /// before showing the agent installation page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.ToString());

            // Response.Redirect(string) ends the response by default, so a missing referrer or
            // token stops the rest of Page_Load from running.
            if (null == Request.UrlReferrer || null == Session["securityToken"])
                Redirect();

            IUserManagement iUserManagement = (IUserManagement)Session["userManagementInterface"];

            Header admin = (Header)Master;
            // The master page must be a Header, or this cast throws.
            admin.SelectedPage = 5;

            validateLicense();

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        private void validateLicense()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();

            // Both casts give null when the session key is absent. A null license map means the
            // license has not been checked yet.
            Dictionary<LicenseFeatureTypes, LicenseStatus> licenseStatus = (Dictionary<LicenseFeatureTypes, LicenseStatus>)Session["licenseStatusInSession"];
            // The nullable cast lets the HelpDesk comparison below be false, not throw, when no
            // mode is stored.
            FunctionalMode? availableSolutionInCommunityPage = (FunctionalMode?)Session["availableSolutionInCommunityPageCode"];

            // Each Response.Redirect below ends the request, so only the first matching scenario
            // applies.
            if (licenseStatus == null)
            {
                //scenario 1
                string errorMessage = CheckLicense(Session["userManagementInterface"]);

                //scenario 2
                if (availableSolutionInCommunityPage == FunctionalMode.HelpDesk)
                    Response.Redirect("./HelpDesk/Settings.aspx");
            }
            else
            {
                //scenario 3
                if (1 == licenseStatus.Keys.Count && licenseStatus.ContainsKey(LicenseFeatureTypes.HelpDesk))
                    Response.Redirect("./HelpDesk/Settings.aspx");

                //Scenario 4
                if (!licenseStatus.ContainsKey(LicenseFeatureTypes.ServerAdministrator))
                    Response.Redirect("./Default.aspx");
            }
            
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        /// <summary>
        /// This method determines if the user is authenticated to access Admin Tools.
        /// </summary>
        private void Redirect()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace("AgentInstallation.Redirect");

            // The return path is saved after the clear so the clear does not erase it.
            Session.Clear();
            Session["RedirectUrl"] = Request.Url.PathAndQuery;
            if (Constants.isDebugEnabled)
                Tracer.LogExit("User has logged off. Returning to Login Page");
            Response.Redirect("Login.aspx");
        }

    }

    
}
