/*
 * Checks and grants the Active Directory and folder permissions a service account needs, and
 * creates or deletes that account. Both the install and the uninstall check start from
 * GetUsersPermissionRule. It keeps only the access rules on the scope object that name the user,
 * or name a group listing the user as a direct member. The install check then tests six rights bit
 * by bit and reports the absent ones by label. In file-system storage mode, the uninstall check
 * instead gathers the user's own and token group SIDs and scans the enrollment folder's rules. The
 * remaining methods grant folder rights, or probe for a service, a domain or a bindable directory.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using JiJi;
using JiJi.DirectoryServices;
using JiJi.JiJiSystem.DirectoryServices;
using ElreVan.Utilities;
using UserPasswordSelfServiceCommon.BusinessLogicLayer;

namespace UserPasswordSelfServiceCommon
{
    public class SecurityOperation
    {
        /// <summary>
        /// This field is static and public, so all callers share one value; in this class it is
        /// only written to the trace by the install check.
        /// </summary>
        public static StorageMode storageMode;

        /// <summary>
        /// These labels are keys in the install check's permission map and are returned to callers
        /// as the names of missing rights.
        /// </summary>
        private static readonly string extendedRight = "Extended Right";

        private static readonly string readProperty = "Read Property";

        private static readonly string writeProperty = "Write Property";

        private static readonly string listChildrenRight = "List Children";

        private static readonly string createChild = "Create Child";

        private static readonly string deleteChild = "Delete Child";

        /// <summary>
        /// Check the user has permission to Export data into AD
        /// </summary>
        /// <param name="scopeLdapPath">Scope of the LDAP Path</param>
        /// <param name="userAdsPath">User LDAP Path</param>
        /// <param name="missedPermissions">List of missing permission</param>
        /// <returns>True/False</returns>
        public static bool IsUserHaveRequiredPermissionToInstall(string scopeLdapPath, string userAdsPath,
            out List<string> missedPermissions)
        {
            Tracer.LogEntrace(scopeLdapPath, userAdsPath);

            missedPermissions = new List<string>();
            bool havePermission = false;

            //these permission are need to enable Service Install User to export data into AD
            bool havedeleteTreeRight = false, havecreateChildRight = false, havedeleteChildRight = false;
            bool haveReadPropertyRight = false, haveWritePropertyRight = false, haveListChildrenRight = false;
            //get all permissions related to the supplied user 
            List<ActiveDirectoryAccessRule> adRuleCollection = GetUsersPermissionRule(scopeLdapPath, userAdsPath);

            // Maps each label to whether any Allow rule carried that right; it is filled only
            // after every rule has been seen.
            Dictionary<string, bool> permissionDetails = new Dictionary<string, bool>();
            // Rights accumulate across rules: one rule granting CreateChild and another granting
            // ReadProperty together set both flags. Deny rules are skipped rather than subtracted.
            foreach (ActiveDirectoryAccessRule accessRule in adRuleCollection)
            {
                //check the permission is of type Allow
                if (accessRule.AccessControlType == AccessControlType.Allow)
                {
                    // Each test keeps the bits of one right. For example, with permissionValue =
                    // ReadProperty | WriteProperty, permissionValue & CreateChild is 0, which does
                    // not equal CreateChild, so that flag stays false.
                    int permissionValue = Convert.ToInt32(accessRule.ActiveDirectoryRights);
                    if ((int)ActiveDirectoryRights.CreateChild == (permissionValue &
                                                              (int)ActiveDirectoryRights.CreateChild))
                        havecreateChildRight = true;
                    if ((int)ActiveDirectoryRights.DeleteChild == (permissionValue &
                                                              (int)ActiveDirectoryRights.DeleteChild))
                        havedeleteChildRight = true;

                    if ((int)ActiveDirectoryRights.ListChildren == (permissionValue &
                                                               (int)ActiveDirectoryRights.ListChildren))
                        haveListChildrenRight = true;

                    if ((int)ActiveDirectoryRights.ReadProperty == (permissionValue &
                                                               (int)ActiveDirectoryRights.ReadProperty))
                        haveReadPropertyRight = true;

                    if ((int)ActiveDirectoryRights.WriteProperty == (permissionValue &
                                                                (int)ActiveDirectoryRights.WriteProperty))
                        haveWritePropertyRight = true;
                    // The ExtendedRight bit is recorded in havedeleteTreeRight and reported under
                    // the "Extended Right" label.
                    if ((int)ActiveDirectoryRights.ExtendedRight == (permissionValue &
                                                                (int)ActiveDirectoryRights.ExtendedRight))
                        havedeleteTreeRight = true;
                }
            }
            permissionDetails.Add(extendedRight, havedeleteTreeRight);
            permissionDetails.Add(readProperty, haveReadPropertyRight);
            permissionDetails.Add(writeProperty, haveWritePropertyRight);
            permissionDetails.Add(listChildrenRight, haveListChildrenRight);
            permissionDetails.Add(createChild, havecreateChildRight);
            permissionDetails.Add(deleteChild, havedeleteChildRight);

            // based on the avialibility of permission return true or false
            if (
                havedeleteTreeRight && havecreateChildRight && havedeleteChildRight
                && haveReadPropertyRight && haveWritePropertyRight &&
                haveListChildrenRight)
            {
                // All six flags must be true; a single missing right keeps the result false.
                havePermission = true;
            }
            Tracer.Log("StorageMode", storageMode.ToString());
            // When every right is found, missedPermissions keeps the empty list it started with,
            // so callers get an empty list rather than null.
            if (!havePermission)
            {
                missedPermissions = GetMissingPermissions(permissionDetails);
            }
            Tracer.LogExit(havePermission);
            return havePermission;
        }

        /// <summary>
        /// Get Missing Permissions
        /// </summary>
        /// <param name="permissionDetails">Dictionary of Permissions</param>
        /// <returns> List of Missing Permissions</returns>
        private static List<string> GetMissingPermissions(Dictionary<string, bool> permissionDetails)
        {
            Tracer.LogEntrace(permissionDetails.Count);
            var missingPermissions = new List<string>();
            // Keeps the labels whose flag is false. If only Extended Right and Read Property are
            // false, the list holds exactly those two labels.
            foreach (KeyValuePair<string, bool> permission in permissionDetails)
            {
                if (!permission.Value)
                    missingPermissions.Add(permission.Key);
            }
            Tracer.LogExit(missingPermissions.Count);
            return missingPermissions;
        }

        /// <summary>
        /// Get a Group Details
        /// </summary>
        /// <returns>Returns Group Guid</returns>
        public static string GetDomainAdminsGroupGuid()
        {
            Tracer.LogEntrace();
            string groupGuid = string.Empty;
            // Searches from the root of the domain the machine currently belongs to.
            // GetCurrentDomain throws when there is no such domain, and that exception is not
            // caught here.
            DirectoryEntry rootDSEEntry = Domain.GetCurrentDomain().GetDirectoryEntry();
            // search query construction to find 'Domain Admins' group object in AD
            string adSearchedFilter =
                @"(&(ObjectCategory=group)(CN=Domain Admins)(ObjectClass=group))";
            // Only objectGuid is loaded for the match.
            string[] criteria = new string[] { "objectGuid" };
            DirectorySearcher activeDirecotrySearcher =
                new DirectorySearcher(rootDSEEntry, adSearchedFilter, criteria);
            // FindOne returns the first match or null; null leaves groupGuid as the empty string.
            SearchResult searchResultElt = activeDirecotrySearcher.FindOne();
            // if not null call method to find the first member of the propery and return it
            if (searchResultElt != null)
                groupGuid = DirectoryEntryUtility.GetActiveDirectoryValueAsString("objectGuid",
                    searchResultElt.Properties["objectGuid"][0]);
            Tracer.LogExit();
            return groupGuid;
        }

        /// <summary>
        /// Check the user has permission to UnInstall data from AD
        /// </summary>
        /// <param name="scopeLdapPath">Scope of LDAP Path</param>
        /// <param name="userAdsPath">User LDAP paty</param>
        /// <returns>True/False</returns>
        public static bool IsUserHaveRequiredPermissionToUnInstall(string scopeLdapPath, string userAdsPath)
        {
            Tracer.LogEntrace(scopeLdapPath, userAdsPath);
            // The storage mode comes from the stored data store settings, not from the static
            // storageMode field.
            DataStoreSettings dataStorage = DataStoreSettings.GetClass();
            bool havePermission = false;
            if (dataStorage.storageMode == StorageMode.ActiveDirectory)
            {
                List<ActiveDirectoryAccessRule> adRuleCollection = GetUsersPermissionRule(scopeLdapPath, userAdsPath);
                // One Allow rule with the DeleteChild bit is enough; the loop stops at the first
                // one found.
                foreach (ActiveDirectoryAccessRule accessRule in adRuleCollection)
                {
                    if (accessRule.AccessControlType == AccessControlType.Allow)
                    {
                        // Convert.ToInt32 turns the rights flags into their bit pattern so that a
                        // single bit can be masked out.
                        int permissionValue = Convert.ToInt32(accessRule.ActiveDirectoryRights);
                        if ((int)ActiveDirectoryRights.DeleteChild == (permissionValue & (int)ActiveDirectoryRights.DeleteChild))
                        {
                            havePermission = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                // In file-system mode, the user's own SID and token group SIDs are matched against
                // the enrollment data folder's rules.
                List<string> userMembershipSids = GetUserMembershipSids(userAdsPath);
                if (CheckFolderPermission(dataStorage.enrollmentDataLocation, userMembershipSids) &&
                    CheckFolderPermission(dataStorage.enrollmentDataLocation, userMembershipSids))
                {
                    havePermission = true;
                }
            }

            Tracer.LogExit(havePermission);
            return havePermission;
        }

        /// <summary>
        /// Returns the user's own SID followed by the SIDs of every group in the user's token, all
        /// in string form.
        /// </summary>
        private static List<string> GetUserMembershipSids(string userLdapPath)
        {
            List<string> userMembershipSids = new List<string>();
            DirectoryEntry currentUserEntry = new DirectoryEntry(userLdapPath);
            // objectSid holds the binary SID. SecurityIdentifier turns it into the string form
            // that folder rules read as SecurityIdentifier also use, so the two can be compared
            // with Contains.
            byte[] dirObjectSid = currentUserEntry.Properties["objectSid"][0] as byte[];
            userMembershipSids.Add(new SecurityIdentifier(dirObjectSid, 0).ToString());
            // tokenGroups is a constructed attribute the directory computes only on request, so it
            // must be loaded with RefreshCache before it can be read; it includes groups reached
            // through nesting.
            currentUserEntry.RefreshCache(new string[] { "tokenGroups" });
            foreach (byte[] groupSid in currentUserEntry.Properties["tokenGroups"])
            {
                userMembershipSids.Add(new SecurityIdentifier(groupSid, 0).ToString());
            }
            return userMembershipSids;
        }

        /// <summary>
        /// Returns true at the first rule, explicit or inherited, that allows one of the given SIDs
        /// with no propagation flags. Its inheritance flags are compared with &gt;= and its rights
        /// must hold every right of the same combination that SetFolderPermission grants.
        /// </summary>
        private static bool CheckFolderPermission(string folderPath, List<string> userMembershipSids)
        {
            bool havePermission = false;
            const FileSystemRights requiredRights = FileSystemRights.ReadData |
                                                    FileSystemRights.WriteData |
                                                    FileSystemRights.AppendData |
                                                    FileSystemRights.ReadExtendedAttributes |
                                                    FileSystemRights.WriteExtendedAttributes |
                                                    FileSystemRights.ExecuteFile |
                                                    FileSystemRights.ReadAttributes |
                                                    FileSystemRights.WriteAttributes |
                                                    FileSystemRights.ReadPermissions;
            DirectorySecurity ds = Directory.GetAccessControl(folderPath, AccessControlSections.All);
            foreach (FileSystemAccessRule ace in ds.GetAccessRules(true, true, typeof(SecurityIdentifier)))
            {

                if (ace.InheritanceFlags >= (InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit) &&
                    (ace.FileSystemRights & requiredRights) == requiredRights &&
                    PropagationFlags.None == ace.PropagationFlags && AccessControlType.Allow == ace.AccessControlType &&
                    userMembershipSids.Contains(ace.IdentityReference.Value))
                {
                    havePermission = true;
                    break;
                }

            }
            return havePermission;
        }

        /// <summary>
        /// Gets the Permission Rules of the User
        /// </summary>
        /// <param name="scopeLdapPath">Scope of LDAP Path</param>
        /// <param name="userAdsPath">User LDAP path</param>
        /// <returns>List of AccessRules</returns>
        private static List<ActiveDirectoryAccessRule> GetUsersPermissionRule(string scopeLdapPath, string userAdsPath)
        {
            Tracer.LogEntrace(scopeLdapPath, userAdsPath);
            // The list starts empty, so when no rule matches the user, both permission checks
            // return false.
            List<ActiveDirectoryAccessRule> activeDirectoryAccessRules = new List<ActiveDirectoryAccessRule>();
            //get the entry of the user 
            DirectoryEntry userEntry = new DirectoryEntry(userAdsPath);
            // The user's SID is read from the property named by UserObjectProperties.sid as its
            // text form; that text is compared against group members and user entries below.
            string currentUserSid = DirectoryEntryUtility.GetActiveDirectoryValueAsString(UserObjectProperties.sid, userEntry.Properties[UserObjectProperties.sid].Value);
            DirectoryEntry objADAM = new DirectoryEntry(scopeLdapPath);
            ActiveDirectorySecurity adSecurity = objADAM.ObjectSecurity;
            // Both explicit and inherited rules on the scope object are returned, with their
            // identities as SIDs.
            AuthorizationRuleCollection adRuleCollection = adSecurity.GetAccessRules(true, true,
                typeof(SecurityIdentifier));
            // Each rule is examined on its own, so an error on one rule skips only that rule.
            foreach (ActiveDirectoryAccessRule accessRule in adRuleCollection)
            {
                try
                {
                    // Binding by <SID=...> finds the directory object for the rule's identity
                    // wherever it sits. An identity with no such object fails here and lands in
                    // the catch.
                    DirectoryEntry ldapPathEntry = new DirectoryEntry("LDAP://<SID=" +
                                                                      accessRule.IdentityReference.Value + ">");

                    if (ldapPathEntry.Properties["sAMAccountName"].Value.ToString().Equals("Administrator", StringComparison.InvariantCultureIgnoreCase))
                    {
                        String name = ldapPathEntry.Name;
                    }
                    // A group rule counts only when the user is a direct member. GetNameListFromDN
                    // keeps user members alone, so a user reached through a nested group is not
                    // matched.
                    if (ldapPathEntry.SchemaClassName.Equals("group", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (GetNameListFromDN(DirectoryEntryUtility.GetMultiString(ldapPathEntry,
                            GroupObjectProperties.members)).Contains(currentUserSid))
                        {
                            activeDirectoryAccessRules.Add(accessRule);
                        }
                    }
                    else if (ldapPathEntry.SchemaClassName.Equals("user",
                        StringComparison.InvariantCultureIgnoreCase) &&
                             DirectoryEntryUtility.GetActiveDirectoryValueAsString(UserObjectProperties.sid, ldapPathEntry.Properties[UserObjectProperties.sid].Value).Equals(
                                 currentUserSid, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A user rule counts only when its SID equals the current user's SID,
                        // compared without regard to case.
                        activeDirectoryAccessRules.Add(accessRule);
                    }
                }
                catch
                {
                    //swallow this exception
                    //this exception is useless because all the ACE for extracting ldapPath is not need to be valid. 
                }
            }
            Tracer.LogExit(activeDirectoryAccessRules.Count);
            return activeDirectoryAccessRules;
        }

        /// <summary>
        /// Verify the User Credentials
        /// </summary>
        /// <param name="serverName">Name of the Server</param>
        /// <param name="domainNames">DomainNames</param>
        /// <param name="userName">User Name</param>
        /// <param name="password">Password</param>
        /// <returns></returns>
        public static DirectoryEntry GetActiveDirectory(string serverName, string[] domainNames, string userName,
            string password)
        {
            Tracer.LogEntrace(serverName, domainNames[0], domainNames[1], userName);
            string stringDC = "DC=" + domainNames[0] + ",DC=" + domainNames[1];
            string absolutePath = "LDAP://" + serverName + "/" + stringDC;
            // A DirectoryEntry binds lazily, so creating it does not check the server or the
            // credentials.
            DirectoryEntry objADAM = new DirectoryEntry(absolutePath, userName, password);
            try
            {
                // Reading Name forces the bind. A bad server, path, user name or password throws
                // here, and the method then returns null instead of an entry.
                String name = objADAM.Name;
            }
            catch (Exception exception)
            {
                Tracer.LogException(exception);
                objADAM = null;
            }
            Tracer.LogExit();
            return objADAM;
        }

        /// <summary>
        /// Get the Name From Name Object
        /// </summary>
        /// <param name="distinguishedName">Distinguished Name</param>
        /// <returns>Name List</returns>
        private static List<string> GetNameListFromDN(List<string> distinguishedName)
        {
            Tracer.LogEntrace(distinguishedName.Count);
            // The list holds the SID texts of members whose schema class is user; other members,
            // such as nested groups, are skipped.
            List<string> sidList = new List<string>();
            foreach (var s in distinguishedName)
            {
                // Each member DN is turned into an LDAP path and bound separately, so this costs
                // one directory call per member.
                var entry = new DirectoryEntry(ActiveDirectoryUtility.GetLDAPPathFromDN(s));
                if (entry.SchemaClassName.Equals("user", StringComparison.InvariantCultureIgnoreCase))
                    sidList.Add(DirectoryEntryUtility.GetActiveDirectoryValueAsString(UserObjectProperties.sid, entry.Properties[UserObjectProperties.sid].Value));
            }
            Tracer.LogExit(sidList.Count);
            return sidList;
        }

        /// <summary>
        /// Grant Permission to the Local Administrator Group on the specifid Folder
        /// </summary>
        /// <param name="directoryInfo">Folder</param>
        /// <param name="name">Group Name</param>
        public static void SetFolderPermission(DirectoryInfo directoryInfo, string name)
        {
            Tracer.LogEntrace();
            try
            {
                // The current ACL is read, the new rule is added to it, and the whole ACL is
                // written back.
                DirectorySecurity acl = directoryInfo.GetAccessControl();
                // The name is resolved as an account name. A name that cannot be resolved throws
                // when the rule is applied, and the catch then leaves the folder unchanged.
                IdentityReference _everyone = new NTAccount(name);
                // ContainerInherit and ObjectInherit with no propagation flags make the grant
                // reach the folder, its subfolders and its files.
                FileSystemAccessRule rule = new FileSystemAccessRule(_everyone,
                    FileSystemRights.ReadData |
                    FileSystemRights.WriteData |
                    FileSystemRights.AppendData |
                    FileSystemRights.ReadExtendedAttributes |
                    FileSystemRights.WriteExtendedAttributes |
                    FileSystemRights.ExecuteFile |
                    FileSystemRights.ReadAttributes |
                    FileSystemRights.WriteAttributes |
                    FileSystemRights.ReadPermissions,
                    InheritanceFlags.ContainerInherit |
                    InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow);
                acl.AddAccessRule(rule);
                directoryInfo.SetAccessControl(acl);
            }
            catch
            {
                // Nothing to do
            }
            Tracer.LogExit();
        }

        /// <summary>
        /// Grant Permission to the Local Administrator Group on the specifid Folder
        /// </summary>
        /// <param name="filePath">File Path</param>
        /// <param name="name">Group Name</param>
        /// <param name="dataStoreSettings">Data Store Settings Object</param>
        public static void SetFolderPermission(string filePath, string name, DataStoreSettings dataStoreSettings)
        {
            Tracer.LogEntrace(name, dataStoreSettings.storageMode.ToString());
            // filePath is always granted; the settings and enrollment data folders are added only
            // in file-system storage mode.
            SetFolderPermission(new DirectoryInfo(filePath), name);
            if (StorageMode.FileSystem == dataStoreSettings.storageMode)
            {
                SetFolderPermission(new DirectoryInfo(dataStoreSettings.settingsLocation), name);
                SetFolderPermission(new DirectoryInfo(dataStoreSettings.enrollmentDataLocation), name);
            }
        }

        /// <summary>
        /// Set the Permission for the User on specified Scopes
        /// </summary>
        /// <param name="userLdapPath">User LDAP Path</param>
        /// <param name="scopeLdapPath">Scope of AD Path</param>
        /// <param name="neededPermissions">List of needed Permission</param>
        /// <returns>True/False</returns>
        public static bool SetADPermissionToUser(string userLdapPath, string scopeLdapPath,
            List<string> neededPermissions, out Exception exception)
        {
            // Returns false with the exception from the first failing grant, or true when every
            // named right was applied.
            Tracer.LogEntrace(userLdapPath, scopeLdapPath, neededPermissions.Count);
            DirectoryEntry ldapPathUser = new DirectoryEntry(userLdapPath);
            string sid = DirectoryEntryUtility.GetActiveDirectoryValueAsString(CommonSchemaSettings.ObjectSid, ldapPathUser.Properties["objectSid"][0]);
            bool permissionResult = true;
            exception = null;
            foreach (string permission in neededPermissions)
            {
                // Each entry must name an ActiveDirectoryRights member, matched without regard to
                // case, such as "readproperty". An unknown name makes Enum.Parse throw, and that
                // exception is not caught here.
                ActiveDirectoryRights permissionsEnum =
                    (ActiveDirectoryRights)Enum.Parse(typeof(ActiveDirectoryRights), permission, true);
                ADSecurityOperation.SetPermissionsOverADObject(scopeLdapPath, sid, permissionsEnum, ref exception);
                // The first grant that reports an exception stops the loop and makes the result
                // false; rights granted before it stay in place.
                if (exception != null)
                {
                    permissionResult = false;
                    break;
                }
            }
            Tracer.LogExit(permissionResult);
            return permissionResult;
        }

        /// <summary>
        /// Delete A created User Form specifed RootAdPath
        /// </summary>
        /// <param name="userName">User Name</param>
        /// <param name="rootAdsPath">Root AD LDAP Path</param>
        /// <returns>True/False</returns>
        public static bool DeleteCreatedUser(string userName, string rootAdsPath, out string exception)
        {
            Tracer.LogEntrace(userName, rootAdsPath);
            exception = String.Empty;
            bool operationResult = true;
            DirectoryEntry sourceLDAPEntry = new DirectoryEntry(rootAdsPath);
            // The searcher uses its default subtree scope under rootAdsPath. It matches the
            // account by escaped samAccountName and excludes computer objects.
            var directorySearch = new DirectorySearcher(sourceLDAPEntry);
            // search the AD for user who's name is given
            directorySearch.Filter = @"(&(objectCategory=user)(objectClass=user)(samAccountName=" +
                                     EscapeLdapFilterValue(userName) + ")(!objectCategory=computer))";
            // convert search result to Directory Entry; a name that is not found is reported like
            // a failed delete
            var searchResult = directorySearch.FindOne();
            if (searchResult == null)
            {
                exception = String.Format("No user {0} under {1}.", userName, rootAdsPath);
                directorySearch.Dispose();
                Tracer.LogExit(false);
                return false;
            }
            var user = searchResult.GetDirectoryEntry();
            // DeleteTree removes the account together with any child objects. A failure is
            // reported through the return value and the exception message rather than thrown.
            try
            {
                // delete the user and sub branch of it
                user.DeleteTree();
            }
            catch (Exception e)
            {
                Tracer.LogException(e);
                exception = e.Message;
                operationResult = false;
            }
            // The entry and the searcher are disposed whether or not the delete succeeded.
            user.Dispose();
            directorySearch.Dispose();
            Tracer.LogExit(operationResult);
            return operationResult;
        }

        /// <summary>
        /// Escapes the characters that carry meaning in an LDAP filter as a backslash plus two hex
        /// digits, so a*b becomes a\2ab and matches literally. Null and empty input come back
        /// unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            StringBuilder escaped = new StringBuilder();
            // Characters other than the five listed are copied as they are.
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': escaped.Append(@"\5c"); break;
                    case '*': escaped.Append(@"\2a"); break;
                    case '(': escaped.Append(@"\28"); break;
                    case ')': escaped.Append(@"\29"); break;
                    case '\0': escaped.Append(@"\00"); break;
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Create a New User with All needed Permissions
        /// </summary>
        /// <param name="userName">User Name</param>
        /// <param name="passWord">UserPassword</param>
        /// <param name="rootAdsPath">Root AD LDAP Path</param>
        /// <param name="exception">Return the Exception</param>
        /// <param name="mode">Operation Mode</param>
        /// <param name="scopeLdapPath">Scope LDAP Path</param>
        /// <param name="domain">Name of the Domain</param>
        /// <returns>True/False</returns>
        public static bool CreateUserWithPermission(string userName, string passWord, string rootAdsPath,
            out string exception, StorageMode mode,
            string scopeLdapPath, string domain)
        {
            Tracer.LogEntrace();
            bool result = true;
            Exception exeption = new Exception();

            // CreateUser fills exception itself. If it fails, no permissions or service right are
            // set, and false is returned.
            if (
                ADObjectCreation.CreateUser(userName, passWord, rootAdsPath, out exception)
                )
            {
                Tracer.Log("CreateUserWithPermission: user Created", mode);
                // In Active Directory storage mode, the account also gets create-child,
                // delete-child and delete-tree rights on the scope. Other modes get only list,
                // read, write and extended rights.
                if (mode == StorageMode.ActiveDirectory)
                {
                    ADSecurityOperation.SetPermissionsOverADObject(scopeLdapPath, userName,
                        ActiveDirectoryRights.CreateChild | ActiveDirectoryRights.DeleteChild |
                        ActiveDirectoryRights.ListChildren | ActiveDirectoryRights.ReadProperty |
                        ActiveDirectoryRights.WriteProperty | ActiveDirectoryRights.DeleteTree | ActiveDirectoryRights.ExtendedRight, ref exeption);
                    // A permission failure replaces exception with its message but leaves result
                    // true, so result reports only whether the account was created.
                    if (exeption != null)
                        exception = exeption.Message;
                }
                else
                {
                    ADSecurityOperation.SetPermissionsOverADObject(scopeLdapPath, userName,
                        ActiveDirectoryRights.ListChildren | ActiveDirectoryRights.ReadProperty |
                        ActiveDirectoryRights.WriteProperty | ActiveDirectoryRights.ExtendedRight, ref exeption);
                    if (exeption != null)
                        exception = exeption.Message;
                }
                // The log-on-as-a-service right is granted after the permission step, whatever
                // that step's outcome.
                DataManagement.SetLogOnAsAService(domain, userName);
            }
            else
            {
                Tracer.LogExit(exception);
                result = false;
            }
            Tracer.LogExit(result);
            return result;
        }

        // Get the file system permissions of a directory for a specific user
        public static FileSystemAccessRule GetDirectoryPermissions(string user, string domainName, string folderPath)
        {
            // A missing folder gives null, the same result as a folder with no rule for the user.
            if (!Directory.Exists(folderPath))
                return null;
            string userNameWithDomainName = (domainName + "\\" + user).ToLower();
            DirectorySecurity ds = Directory.GetAccessControl(folderPath, AccessControlSections.All);
            // Rules are translated to NTAccount names. Only the first match is returned, so a
            // second rule for the same account is never seen.
            foreach (
                FileSystemAccessRule ace in
                ds.GetAccessRules(true, true, typeof(NTAccount))
                )
            {
                if (ace.IdentityReference.Value.ToLower() == userNameWithDomainName)
                    return ace;
            }
            return null;
        }

        /// <summary>
        /// Checks whether the sevice is installed or not
        /// </summary>
        /// <param name="serviceName">name of the service</param>
        /// <returns>true/false</returns>
        public static bool IsServiceInstalled(string serviceName)
        {


            Tracer.LogEntrace(serviceName);

            // GetServices lists the services on the local machine. The match is on ServiceName,
            // not on the display name, and ignores case.
            ServiceController[] serviceControllers = ServiceController.GetServices();

            foreach (var serviceController in serviceControllers)
            {
                if (serviceController.ServiceName.Equals(serviceName, StringComparison.InvariantCultureIgnoreCase))
                {
                    Tracer.LogExit(true);
                    return true;
                }
            }
            Tracer.LogExit(false);
            return false;
        }

        /// <summary>
        /// Check the Domain is part of an Active Directory domain
        /// </summary>
        /// <returns>True/False</returns>
        public static bool IsDomainExist()
        {
            Tracer.LogEntrace();
            bool result = true;
            try
            {
                // Only whether this call throws matters: GetCurrentDomain fails when the machine
                // is not in a domain or the domain cannot be reached, and any exception yields
                // false.
                Domain currentDomain = Domain.GetCurrentDomain();
            }
            catch (Exception exception)
            {
                Tracer.LogException(exception);
                result = false;
            }
            Tracer.LogExit(result);
            return result;
        }
    }
}
