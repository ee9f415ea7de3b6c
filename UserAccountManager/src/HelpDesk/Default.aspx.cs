/*
 * The help-desk agents' sign-in: the address the administrators' sign-in page links to and the
 * help-desk master signs out to. It admits a user whom the help-desk permissions name as an agent
 * (IHelpDeskManagement.IsHelpDeskAgent), writes the session keys that the agents' pages read (the
 * ones the administrators' sign-in writes, and the agent's GUID) and opens the reset page.
 */
using System;
using System.Web.UI.WebControls;
using ElreVan.ElreVanSystem.Security;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager.HelpDesk
{
    public class Default : Web
    {
        protected Label lblResult;
        protected TextBox tbUserName;
        protected TextBox tbPassword;
        protected Button btnSignIn;

        protected void btnSignIn_Click(object sender, EventArgs e)
        {
            // The evaluation mode reaches the local service; otherwise the first configured scope.
            RemotingScopeDetails scope = InstallModeSettings.GetClass(Request.PhysicalApplicationPath).installMode == InstallationMode.EvaluationMode
                ? null : RemotingScope.GetRemotingScope().remotingScopeDetails[0];
            IUserManagement userManagement = scope == null ? RemotingClient.GetUserManagementInterface() : RemotingClient.GetUserManagementInterface(scope);
            IHelpDeskManagement helpDesk = scope == null ? RemotingClient.GetHelpDeskManagementInterface() : RemotingClient.GetHelpDeskManagementInterface(scope);
            string userName = tbUserName.Text.Trim();
            ServiceCodes code;
            if (!helpDesk.IsHelpDeskAgent(userName, tbPassword.Text, out code))
            {
                lblResult.Text = Convert.ToString(GetGlobalResourceObject("ServiceCodesResource", code.ToString()));
                lblResult.Visible = true;
                return;
            }
            Session[Constants.UserManipulator] = userManagement;
            Session[Constants.HelpDeskManipulator] = helpDesk;
            Session[SessionVariables.DomainName] = userManagement.GetScopeDistinguishedName();
            Session[Constants.DomainName] = userManagement.GetDomainName();
            Session[Constants.AdminName] = userName;
            Session[Constants.AdminPasswordSecureString] = SecureStringUtil.GetSecureStringFromPasswordString(tbPassword.Text);
            Session[Constants.UserGUID] = userManagement.GetGuidFromSamAccountName(userName, userManagement.GetDomainName());
            Response.Redirect("~/HelpDesk/ResetPassword.aspx");
        }
    }
}
