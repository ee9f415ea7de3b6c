/*
 * The password change of the service object: a user, or a help-desk agent at sign-in, gives the
 * old password and a new one that the domain's password policy must accept. The change clears
 * "must change at next logon"; it is audited, and the user's policy may notify the user by mail.
 */
using System.DirectoryServices;
using System.Reflection;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        /// <summary>
        /// Checks the old password by a bind (an expired password or one that must change may still
        /// be changed), then changes it. Codes: PasswordChanged; BadPassword for a wrong old
        /// password, DomainMinPasswordError with the directory's message when the domain refuses
        /// the new one, else why the account cannot sign in.
        /// </summary>
        private bool ChangeUserPassword(string userName, string oldPassword, string newPassword, out string userDn, out ServiceCodes code, out object message)
        {
            message = string.Empty;
            if (!Authenticate(userName, oldPassword, out userDn, out code) && code != ServiceCodes.PasswordExpiredUser)
            {
                message = code == ServiceCodes.BadPassword ? "The old password is not correct." : code.ToString();
                return false;
            }
            using (DirectoryEntry user = FindBySamAccountName(userName).GetDirectoryEntry())
            {
                try
                {
                    user.Invoke("ChangePassword", oldPassword, newPassword ?? string.Empty);
                }
                catch (TargetInvocationException ex)
                {
                    code = ServiceCodes.DomainMinPasswordError;
                    message = (ex.InnerException ?? ex).Message;
                    return false;
                }
            }
            code = ServiceCodes.PasswordChanged;
            return true;
        }

        public bool ChangePassword(string scopeDn, string domain, string policyXml, string userName, string oldPassword, string newPassword, string clientIp, string language, out ServiceCodes code, out object message)
        {
            string userDn;
            if (!ChangeUserPassword(userName, oldPassword, newPassword, out userDn, out code, out message))
                return false;
            AuditLog.Write(AuditType.SelfService, Activity.ChangePassword, userName, GetDomainName(), clientIp, string.Empty, string.Empty);
            SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(policyXml);
            if (policy != null && policy.EnablePasswordChangeNotification)
                SendNotification(userName, userDn, Activity.ChangePasswordNotification, policy.ConfigSettings.DicChangePwdNotification, language);
            return true;
        }

        /// <summary>
        /// The change of a help-desk agent who must change the password at sign-in; the agent is
        /// the operator of the audit record.
        /// </summary>
        public bool HelpDeskChangePassword(string userName, string domain, string oldPassword, string newPassword, out ServiceCodes code, out object message)
        {
            string userDn;
            if (!ChangeUserPassword(userName, oldPassword, newPassword, out userDn, out code, out message))
                return false;
            AuditLog.Write(AuditType.HelpDesk, Activity.ChangePassword, userName, GetDomainName(), string.Empty, userName, string.Empty);
            return true;
        }
    }
}
