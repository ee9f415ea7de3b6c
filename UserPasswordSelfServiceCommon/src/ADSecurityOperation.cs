/*
 * The directory permission helper, written for this project from its callers: grants an
 * account (given by SID text or account name) an allow rule with the given rights on an object.
 */
using System;
using System.DirectoryServices;
using System.Security.AccessControl;
using System.Security.Principal;
using JiJi.DirectoryServices;

namespace UserPasswordSelfServiceCommon.BusinessLogicLayer
{
    public static class ADSecurityOperation
    {
        /// <summary>
        /// error is null after a successful grant and holds the failure otherwise.
        /// </summary>
        public static void SetPermissionsOverADObject(string ldapPath, string sidOrUserName, ActiveDirectoryRights rights, ref Exception error)
        {
            error = null;
            try
            {
                SecurityIdentifier sid;
                if (sidOrUserName.StartsWith("S-", StringComparison.OrdinalIgnoreCase))
                    sid = new SecurityIdentifier(sidOrUserName);
                else
                {
                    string samAccountName = sidOrUserName.Substring(sidOrUserName.IndexOf('\\') + 1);
                    DirectoryEntry account = ActiveDirectoryUtility.GetDirectoryEntryFromSamAccountName(samAccountName);
                    sid = new SecurityIdentifier((byte[])account.Properties[CommonSchemaSettings.ObjectSid].Value, 0);
                }
                using (DirectoryEntry entry = new DirectoryEntry(ldapPath))
                {
                    entry.ObjectSecurity.AddAccessRule(new ActiveDirectoryAccessRule(sid, rights, AccessControlType.Allow));
                    entry.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
        }
    }
}
