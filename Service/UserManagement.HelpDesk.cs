/*
 * The help-desk part of the service object: the users of the scope and the user search, the
 * help-desk settings and permissions (kept in Common's HelpDeskClassStoreName store), the random
 * password rules (Common's RandomPasswordSettingsXmlPath), and the agents' resets and unlocks.
 * An agent is a user that a permission's controller objects name (the user, a group holding it, or
 * an OU or domain above it); the agent may act on the users that the same permission's managed
 * objects name in the same way. Each reset and unlock is recorded in Common's AuditLog as a
 * help-desk record with the agent as operator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using JiJi.DirectoryServices;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        private const string HelpDeskUserFilter = "(&(objectCategory=person)(objectClass=user)(!(objectClass=computer))";

        /// <summary>
        /// The account names of the users (not computers) under the scope's root, sorted.
        /// </summary>
        public List<string> GetAllUsersArray(string scopeDn)
        {
            List<string> users = new List<string>();
            using (DirectorySearcher searcher = new DirectorySearcher(GetSearchRoot(), HelpDeskUserFilter + ")"))
            {
                searcher.PropertiesToLoad.Add("sAMAccountName");
                foreach (SearchResult result in searcher.FindAll())
                    if (result.Properties["sAMAccountName"].Count > 0)
                        users.Add(result.Properties["sAMAccountName"][0].ToString());
            }
            users.Sort(StringComparer.OrdinalIgnoreCase);
            return users;
        }

        /// <summary>
        /// The users whose account, display or full name contains the text: account name, display
        /// name, mail and the GUID that the search result page sends back.
        /// </summary>
        public DataTable GetUserDetailsBySearch(string searchText, string domain)
        {
            DataTable table = new DataTable("Users");
            string[] attributes = { "sAMAccountName", "displayName", "mail" };
            foreach (string attribute in attributes)
                table.Columns.Add(attribute);
            table.Columns.Add("objectGUID");
            string text = EscapeFilterValue(searchText);
            string filter = HelpDeskUserFilter + "(|(sAMAccountName=*" + text + "*)(displayName=*" + text + "*)(name=*" + text + "*)))";
            using (DirectorySearcher searcher = new DirectorySearcher(GetSearchRoot(), filter))
                foreach (SearchResult result in searcher.FindAll())
                    using (DirectoryEntry entry = result.GetDirectoryEntry())
                        table.Rows.Add(attributes.Select(a => (object)GetValue(entry, a)).Concat(new object[] { DataManagement.GetGUID(result.Path) }).ToArray());
            return table;
        }

        #region Help-desk settings and random password rules
        public string GetHelpDeskSettingsXml(string scopeDn)
        {
            return DataManagement.LoadDataFromActiveDirectory(GetScopeDistinguishedName(), Constants.HelpDeskClassStoreName, Constants.ClassStoreAttribute) ?? string.Empty;
        }

        public void SaveHelpDeskSettings(string xml, string scopeDn, string adminUser, string adminDomain, string adminPassword)
        {
            DataManagement.SaveDataToActiveDirectory(Constants.HelpDeskClassStoreName, Constants.ClassStoreAttribute, xml);
        }

        public string LoadRandomPasswordSettings()
        {
            return File.Exists(Constants.RandomPasswordSettingsXmlPath) ? File.ReadAllText(Constants.RandomPasswordSettingsXmlPath) : string.Empty;
        }

        public void SaveRandomPasswordSettings(string xml)
        {
            File.WriteAllText(Constants.RandomPasswordSettingsXmlPath, xml);
        }

        public string GenerateRandomPassword()
        {
            return PasswordGenerator.GetGeneratedPassword(RandomGeneratorSettings.GetClassFromXElementString(LoadRandomPasswordSettings()));
        }
        #endregion

        #region Agents and their permissions
        /// <summary>
        /// Whether the object with this GUID is the entry with dn, a group holding it (also through
        /// nested groups), or an OU, container or domain above it.
        /// </summary>
        private static bool HelpDeskObjectCovers(string guid, string dn)
        {
            try
            {
                using (DirectoryEntry entry = GetEntryFromGuid(guid))
                {
                    string objectDn = GetValue(entry, "distinguishedName");
                    if (objectDn.Equals(dn, StringComparison.OrdinalIgnoreCase) || dn.EndsWith("," + objectDn, StringComparison.OrdinalIgnoreCase))
                        return true;
                    return DirectoryEntryUtility.GetMultiString(entry, "objectClass").Contains("group", StringComparer.OrdinalIgnoreCase)
                        && IsMember(entry, dn, new HashSet<string>());
                }
            }
            catch (Exception)
            {
                // A permission naming an object that is gone covers nobody.
                return false;
            }
        }

        private static bool HelpDeskAnyCovers(string guids, string dn)
        {
            return (guids ?? string.Empty).Split(';').Any(g => g.Length > 0 && HelpDeskObjectCovers(g, dn));
        }

        /// <summary>
        /// Signs the agent in and finds the target. True when the agent's password is right, the
        /// target exists and one permission names the agent among its controllers and the target
        /// among its managed objects, and the agent's requests today stay within the daily limit.
        /// </summary>
        private bool HelpDeskMayManage(HelpDeskSettings settings, string agentName, string agentPassword, string userName, out DirectoryEntry target, out ServiceCodes code)
        {
            target = null;
            string agentDn;
            if (!Authenticate(agentName, agentPassword, out agentDn, out code))
                return false;
            SearchResult result = FindBySamAccountName(userName);
            if (result == null)
            {
                code = ServiceCodes.InvalidUserName;
                return false;
            }
            target = result.GetDirectoryEntry();
            string targetDn = GetValue(target, "distinguishedName");
            if (!settings.permissions.Any(p => HelpDeskAnyCovers(p.Key, agentDn) && HelpDeskAnyCovers(p.Value, targetDn)))
            {
                code = ServiceCodes.NotAuthorizedUser;
                return false;
            }
            if (settings.noOfRequestsPerDay >= 0 && AuditLog.Read().Count(r => r.Type == AuditType.HelpDesk && r.Date.Date == DateTime.Today
                && string.Equals(r.Operator, agentName, StringComparison.OrdinalIgnoreCase)) >= settings.noOfRequestsPerDay)
            {
                code = ServiceCodes.RequestRestriction;
                return false;
            }
            return true;
        }

        /// <summary>
        /// True for a user with the right password whom a help-desk permission names as a
        /// controller; code is otherwise the reason of the directory or NotAuthorizedUser.
        /// </summary>
        public bool IsHelpDeskAgent(string userName, string password, out ServiceCodes code)
        {
            string agentDn;
            if (!Authenticate(userName, password, out agentDn, out code))
                return false;
            if (HelpDeskSettings.LoadSettings(GetHelpDeskSettingsXml(null)).permissions.Any(p => HelpDeskAnyCovers(p.Key, agentDn)))
                return true;
            code = ServiceCodes.NotAuthorizedUser;
            return false;
        }
        #endregion

        #region Reset and unlock
        /// <summary>
        /// Sets the user's password as the agent (adminName) asks, within the domain's password
        /// policy. The next-logon change follows the settings: always, never, or as the agent
        /// chose; the account is unlocked too when asked and the settings show the unlock option.
        /// </summary>
        public bool ResetUserPassword(string userGuid, string domain, string userName, string newPassword, string adminName, string adminDomain, string adminPassword, string clientIp, out string result, bool mustChangeAtNextLogon, bool unlock, out ServiceCodes code)
        {
            result = userName;
            HelpDeskSettings settings = HelpDeskSettings.LoadSettings(GetHelpDeskSettingsXml(domain));
            DirectoryEntry target;
            if (!HelpDeskMayManage(settings, adminName, adminPassword, userName, out target, out code))
                return false;
            using (target)
            {
                try
                {
                    target.Invoke("SetPassword", newPassword ?? string.Empty);
                }
                catch (TargetInvocationException ex)
                {
                    COMException reason = ex.InnerException as COMException;
                    if (reason == null)
                        throw;
                    result = reason.Message;
                    code = ServiceCodes.PasswordPolicyComplexity;
                    return false;
                }
                if (settings.changePwdAtNextLogon != UserMustChangePasswordAtNextLogon.Show)
                    mustChangeAtNextLogon = settings.changePwdAtNextLogon == UserMustChangePasswordAtNextLogon.Enable;
                target.Properties["pwdLastSet"].Value = mustChangeAtNextLogon ? 0L : -1L;
                if (unlock && settings.showUnlock)
                    target.Properties["lockoutTime"].Value = 0L;
                target.CommitChanges();
            }
            AuditLog.Write(AuditType.HelpDesk, Activity.ResetPassword, userName, domain, clientIp, adminName, string.Empty);
            code = ServiceCodes.PasswordResetted;
            return true;
        }

        /// <summary>
        /// Unlocks the user's account as the agent (adminName) asks, when the help-desk settings
        /// grant unlocking.
        /// </summary>
        public bool UnlockAccount(string operatorName, string domain, string userName, string targetDomain, string adminName, string adminPassword, string clientIp, out object calledFrom, out ServiceCodes code)
        {
            calledFrom = clientIp;
            HelpDeskSettings settings = HelpDeskSettings.LoadSettings(GetHelpDeskSettingsXml(domain));
            DirectoryEntry target;
            if (!HelpDeskMayManage(settings, adminName, adminPassword, userName, out target, out code))
                return false;
            using (target)
            {
                if (!settings.showUnlock)
                {
                    code = ServiceCodes.NotAuthorizedUser;
                    return false;
                }
                target.Properties["lockoutTime"].Value = 0L;
                target.CommitChanges();
            }
            AuditLog.Write(AuditType.HelpDesk, Activity.UnlockAccount, userName, targetDomain, clientIp, adminName, string.Empty);
            code = ServiceCodes.UnlockedSuccessfully;
            return true;
        }
        #endregion
    }
}
