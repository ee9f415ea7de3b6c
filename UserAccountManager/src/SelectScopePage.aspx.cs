/*
 * Lets the signed-in operator choose a directory scope and stores what later pages need in
 * session. Page_Load fills the list from the remoting scope configuration. With exactly one scope
 * it saves the session data at once and redirects; otherwise it shows the modal picker, and
 * btnSelectScopeOK_Click does the same save and redirect for the chosen entry.
 * SaveAllSessionVariable connects to the scope's user management interface, resolves the
 * operator's policy, and stores the scope DN, names and interface.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;
using ElreVan.Utilities;

namespace UserAccountManager
{
    public partial class SelectScopePage : Web
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace(Request.Url.AbsolutePath);

            if (!IsPostBack)
                LoadScopes();

            // With a single scope there is nothing to choose, so the picker is skipped. The
            // redirect target is the session RedirectUrl with Constants.Redirect appended.
            if (1 == ddlSelectScope.Items.Count)
            {
                SaveAllSessionVariable();
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                    Tracer.LogExit(Session[UserPasswordSelfServiceCommon.SessionVariables.RedirectUrl].ToString());
                Response.Redirect(Session[UserPasswordSelfServiceCommon.SessionVariables.RedirectUrl].ToString() + Constants.Redirect);
            }
            else
                ModalPopupExtender1.Show();

            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit();
        }

        private void LoadScopes()
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace();

            RemotingScope objRemotingScope = RemotingScope.GetRemotingScope();
            // Each item shows the display name, and its value is the serialized scope details.
            // SaveAllSessionVariable parses that value back.
            foreach (RemotingScopeDetails objRemotingScopeDetails in objRemotingScope.remotingScopeDetails)
                ddlSelectScope.Items.Add(new ListItem(objRemotingScopeDetails.scopeDisplayName, RemotingScope.GetRemotingScopeStringFromClass(objRemotingScopeDetails)));

            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit(ddlSelectScope.Items.Count);
        }

        private void SaveAllSessionVariable()
        {
            try
            {
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                    Tracer.LogEntrace();

                RemotingScopeDetails objRemotingScopeDetails = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlSelectScope.SelectedValue);
                IUserManagement objAdminManagement = RemotingClient.GetUserManagementInterface(objRemotingScopeDetails);

                string Identity = HttpContext.Current.User.Identity.Name;

                string[] UserSplit = Identity.Split('\\');
                string Domain = UserSplit[0];
                string LoggedOnUser = UserSplit[1];

                if (Constants.isDebugEnabled)
                    Tracer.Log("LoggedOnUser, Domain", LoggedOnUser, Domain);

                ServiceCodes objServiceCodes = ServiceCodes.NoConnection;

                string strResolvedPolicy = objAdminManagement.ResolvePolicyForUser(LoggedOnUser, ddlSelectScope.SelectedValue, Domain, out objServiceCodes);

                GeneralSettings objGeneralSettings = GeneralSettings.GetClassFromXElement(objAdminManagement.GetGeneralSettingsXML(ddlSelectScope.SelectedValue));

                SelfServicePolicySettings policySettings = SelfServicePolicySettings.GetClassFromXElement(strResolvedPolicy);

                // Despite its name, ConnectAsValue holds the user name and
                // Part_Of_AdminUserName_And_Domain holds the domain. SelectedScopeIndex holds the
                // scope DN, which the settings page uses as its scope key.
                Session[SessionVariables.ConnectAsValue] = LoggedOnUser;
                Session[SessionVariables.Part_Of_AdminUserName_And_Domain] = Domain;
                Session[SessionVariables.ObjIUserManagement] = objAdminManagement;
                Session[SessionVariables.PolicySettings] = policySettings;
                Session[SessionVariables.SelectedScopeIndex] = objRemotingScopeDetails.scopeDn;

                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                    Tracer.LogExit();
            }
            catch (Exception ex)
            {
                if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                    Tracer.LogExit(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Saves the session data for the scope chosen in the popup, hides the popup, and redirects
        /// like the single-scope path in Page_Load.
        /// </summary>
        protected void btnSelectScopeOK_Click(object sender, EventArgs e)
        {
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogEntrace();
            SaveAllSessionVariable();
            ModalPopupExtender1.Hide();
            if (UserPasswordSelfServiceCommon.Constants.isDebugEnabled)
                Tracer.LogExit(Session[SessionVariables.RedirectUrl].ToString());
            Response.Redirect(Session[SessionVariables.RedirectUrl].ToString() + Constants.Redirect);
        }
    }
}
