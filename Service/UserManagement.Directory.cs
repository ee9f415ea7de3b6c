/*
 * The directory part of the service object: look-ups between GUIDs, distinguished names and
 * account names, and the sign-in checks of users and administrators.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Text;
using JiJi.DirectoryServices;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        /// <summary>
        /// Looks up directory objects within the configured scope and checks sign-ins by binding as
        /// the user. Account names are found by an escaped sAMAccountName filter under the scope
        /// root. GUIDs are opened directly through GUID binding paths, and absent attributes read
        /// as empty or zero. Authenticate finds the user, records the DN, then binds with the given
        /// password and turns the directory's refusal into a ServiceCodes value.
        /// IsAuthenticatedUser and IsValidAdmin build on it, and IsValidAdmin adds a nested
        /// membership walk of the administrators' group. IsServiceLoginUserGoingToExpire derives
        /// the service account's expiry from pwdLastSet and the domain's maxPwdAge.
        /// </summary>
        private DirectoryEntry GetSearchRoot()
        {
            return new DirectoryEntry(ActiveDirectoryUtility.GetLDAPPathFromDN(GetScopeDistinguishedName()));
        }

        private static DirectoryEntry GetEntryFromGuid(string guid)
        {
            // The GUID is placed into the path as given, so the object is bound by identity
            // wherever it sits in the tree rather than by its DN.
            return new DirectoryEntry("LDAP://<GUID=" + guid + ">");
        }

        private static string GetValue(DirectoryEntry entry, string attribute)
        {
            // An attribute the object lacks reads as null, and callers get an empty string
            // instead.
            object value = entry.Properties[attribute].Value;
            return value == null ? string.Empty : value.ToString();
        }

        private static long GetLongValue(DirectoryEntry entry, string attribute)
        {
            object value = entry.Properties[attribute].Value;
            // An absent attribute gives 0, which the callers treat as not set, for example as
            // never locked out or no expiry.
            return value == null ? 0 : Convert.ToInt64(value);
        }

        /// <summary>
        /// Escapes the characters that are special in an LDAP filter value (RFC 4515).
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value ?? string.Empty)
            {
                // Each special character becomes a backslash and two hex digits, so "a*b" becomes
                // "a\2ab" and "(x)" becomes "\28x\29". Without this, an account name of "*" would
                // match every account in the scope.
                if (c == '\\' || c == '*' || c == '(' || c == ')' || c == '\0')
                    escaped.AppendFormat("\\{0:x2}", (int)c);
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }

        /// <summary>
        /// The object of the scope with this account name, or null.
        /// </summary>
        private SearchResult FindBySamAccountName(string samAccountName)
        {
            // FindOne returns the first match, or null when no account has that name; every
            // look-up by account name relies on that null.
            using (DirectorySearcher searcher = new DirectorySearcher(GetSearchRoot(), "(sAMAccountName=" + EscapeFilterValue(samAccountName) + ")"))
                return searcher.FindOne();
        }

        #region Look-ups
        public string GetDNFromGuid(string guid)
        {
            using (DirectoryEntry entry = GetEntryFromGuid(guid))
                return GetValue(entry, "distinguishedName");
        }

        public string GetGuidFromDN(string dn)
        {
            return DataManagement.GetGUID(ActiveDirectoryUtility.GetLDAPPathFromDN(dn));
        }

        public string GetSamAccNamefromGuid(string guid)
        {
            using (DirectoryEntry entry = GetEntryFromGuid(guid))
                return GetValue(entry, "sAMAccountName");
        }

        public string GetGuidFromSamAccountName(string samAccountName, string scopeOrDomain)
        {
            SearchResult result = FindBySamAccountName(samAccountName);
            // An unknown account name gives an empty string rather than an exception.
            return result == null ? string.Empty : DataManagement.GetGUID(result.Path);
        }

        public List<string> GetSamAccountNamesFromGuids(List<string> guids)
        {
            // The result lines up index by index with the input GUIDs.
            return guids.Select(GetSamAccNamefromGuid).ToList();
        }

        public List<string> GetNameFromGUIDs(List<string> guids)
        {
            List<string> names = new List<string>();
            foreach (string guid in guids)
                using (DirectoryEntry entry = GetEntryFromGuid(guid))
                    names.Add(GetValue(entry, "name"));
            return names;
        }

        public string GetUserDNFromUserName(string userName, string domain)
        {
            SearchResult result = FindBySamAccountName(userName);
            if (result == null)
                return string.Empty;
            using (DirectoryEntry entry = result.GetDirectoryEntry())
                return GetValue(entry, "distinguishedName");
        }

        public string GetDisplayNameFromSamAccountName(string samAccountName, string domain)
        {
            SearchResult result = FindBySamAccountName(samAccountName);
            if (result == null)
                return string.Empty;
            using (DirectoryEntry entry = result.GetDirectoryEntry())
                return GetValue(entry, "displayName");
        }

        /// <summary>
        /// "name;ObjectType" of the object, with the account name of users and groups, or empty
        /// when no such object exists.
        /// </summary>
        public string GetObjectTypeFromGuid(string guid)
        {
            // Any failure while binding or reading the object, such as an unknown GUID, is
            // swallowed so that the caller gets an empty string.
            try
            {
                using (DirectoryEntry entry = GetEntryFromGuid(guid))
                {
                    List<string> classes = DirectoryEntryUtility.GetMultiString(entry, "objectClass");
                    // The classes are tested in this order and the first hit wins: a group gives,
                    // for example, "Sales;Group". Any object whose classes include user is
                    // reported as User, and an object of none of the four classes falls through to
                    // the empty answer.
                    if (classes.Contains("group", StringComparer.OrdinalIgnoreCase))
                        return GetValue(entry, "sAMAccountName") + ";" + ObjectType.Group;
                    if (classes.Contains("user", StringComparer.OrdinalIgnoreCase))
                        return GetValue(entry, "sAMAccountName") + ";" + ObjectType.User;
                    if (classes.Contains("organizationalUnit", StringComparer.OrdinalIgnoreCase))
                        return GetValue(entry, "name") + ";" + ObjectType.OU;
                    if (classes.Contains("domainDNS", StringComparer.OrdinalIgnoreCase))
                        return GetValue(entry, "name") + ";" + ObjectType.Domain;
                }
            }
            catch (Exception)
            {
                // An unknown GUID gives the empty answer below.
            }
            return string.Empty;
        }
        #endregion

        #region Sign-in
        /// <summary>
        /// Binds as the user with the password. True when the password is right: code is then
        /// Success, or PasswordChangeAtNextLogonSet when the user must change it first. Otherwise
        /// code tells why the directory refused the bind.
        /// </summary>
        private bool Authenticate(string userName, string password, out string userDn, out ServiceCodes code)
        {
            userDn = string.Empty;
            SearchResult result = FindBySamAccountName(userName);
            if (result == null)
            {
                code = ServiceCodes.InvalidUserName;
                return false;
            }
            // The DN is read with the service's own access, before the bind, so callers receive it
            // even when the password turns out wrong or expired. ChangeUserPassword depends on
            // this for expired passwords.
            using (DirectoryEntry user = result.GetDirectoryEntry())
                userDn = GetValue(user, "distinguishedName");
            try
            {
                // A second entry on the same path carries the user's credentials; only this one
                // tests the password.
                using (DirectoryEntry entry = new DirectoryEntry(result.Path, userName, password))
                {
                    // Reading Name forces the bind.
                    string name = entry.Name;
                }
                code = ServiceCodes.Success;
                return true;
            }
            catch (DirectoryServicesCOMException ex)
            {
                // The directory names the reason as "data <code>" in its extended message.
                string reason = ex.ExtendedErrorMessage ?? string.Empty;
                // The first matching reason wins. Any refusal not listed here, including one with
                // no extended message, is reported as BadPassword.
                code = reason.Contains("data 775") ? ServiceCodes.LockedUser
                    : reason.Contains("data 533") ? ServiceCodes.DisabledUser
                    : reason.Contains("data 532") ? ServiceCodes.PasswordExpiredUser
                    : reason.Contains("data 773") ? ServiceCodes.PasswordChangeAtNextLogonSet
                    : ServiceCodes.BadPassword;
                // A user who must change the password gave the right password, so this case counts
                // as true while every other refusal is false. Exceptions other than
                // DirectoryServicesCOMException are not caught.
                return code == ServiceCodes.PasswordChangeAtNextLogonSet;
            }
        }

        /// <summary>
        /// Whether the object with memberDn is in the group, directly or through nested groups.
        /// </summary>
        private static bool IsMember(DirectoryEntry group, string memberDn, HashSet<string> seen)
        {
            // The walk is depth-first over the member attribute, and each member is compared
            // before any nested group is opened.
            foreach (string dn in DirectoryEntryUtility.GetMultiString(group, "member"))
            {
                if (dn.Equals(memberDn, StringComparison.OrdinalIgnoreCase))
                    return true;
                // seen holds lower-cased DNs, so each nested object is opened at most once. Two
                // groups that contain each other still end the walk.
                if (seen.Add(dn.ToLowerInvariant()))
                    using (DirectoryEntry nested = new DirectoryEntry(ActiveDirectoryUtility.GetLDAPPathFromDN(dn)))
                        if (DirectoryEntryUtility.GetMultiString(nested, "objectClass").Contains("group", StringComparer.OrdinalIgnoreCase) && IsMember(nested, memberDn, seen))
                            return true;
            }
            return false;
        }

        public bool IsAuthenticatedUser(string userName, string scopeDnOrDomain, string password, ref ServiceCodes code)
        {
            string userDn;
            // Only Success gives true, so a user who must change the password gets false with code
            // PasswordChangeAtNextLogonSet.
            return Authenticate(userName, password, out userDn, out code) && code == ServiceCodes.Success;
        }

        /// <summary>
        /// True for a member of the administrators' group of the general settings who gives the
        /// right password; status then tells whether the password must be changed first.
        /// </summary>
        public bool IsValidAdmin(string userName, string scopeDn, string domain, string password, ref ServiceCodes status, ref object error)
        {
            string userDn;
            // On a failed bind, status keeps the directory's reason, such as LockedUser or
            // BadPassword.
            if (!Authenticate(userName, password, out userDn, out status))
                return false;
            string groupGuid = GetGeneralSettings().adminGroupGuid;
            // With no administrators' group configured, no one passes, and the result is
            // NotAuthorizedUser.
            if (!string.IsNullOrEmpty(groupGuid))
                using (DirectoryEntry group = GetEntryFromGuid(groupGuid))
                    if (IsMember(group, userDn, new HashSet<string>()))
                        return true;
            // A right password without membership overwrites Success or
            // PasswordChangeAtNextLogonSet.
            status = ServiceCodes.NotAuthorizedUser;
            return false;
        }

        /// <summary>
        /// Whether the password of the service's account (setting ServiceAccount) expires within
        /// Constants.soonToExpireDaysForServiceUser days, from its pwdLastSet and the domain's
        /// maxPwdAge.
        /// </summary>
        public bool IsServiceLoginUserGoingToExpire(string scopeDn, out string domainUserName, out int remainingDays, out DateTime expireTime)
        {
            domainUserName = string.Empty;
            remainingDays = 0;
            expireTime = DateTime.MaxValue;
            // With no service account configured, or none found in the scope, the answer is false
            // with the defaults set above.
            SearchResult result = string.IsNullOrEmpty(settings.ServiceAccount) ? null : FindBySamAccountName(settings.ServiceAccount);
            if (result == null)
                return false;
            long maxPasswordAge;
            using (DirectoryEntry domainRoot = System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain().GetDirectoryEntry())
                maxPasswordAge = Math.Abs(GetLongValue(domainRoot, "maxPwdAge"));
            using (DirectoryEntry user = result.GetDirectoryEntry())
            {
                long passwordLastSet = GetLongValue(user, "pwdLastSet");
                // A zero maxPwdAge means passwords never expire, and a zero pwdLastSet means the
                // password must be changed. Neither case has an expiry date.
                if (maxPasswordAge == 0 || passwordLastSet == 0)
                    return false;
                domainUserName = GetDomainName() + "\\" + settings.ServiceAccount;
                // With a 42-day maximum age, 36,288,000,000,000 ticks are added to the local time
                // of the last change.
                expireTime = DateTime.FromFileTime(passwordLastSet).AddTicks(maxPasswordAge);
            }
            // Floor rounds toward the past: 2.6 days left gives 2, and an expiry 0.3 days ago
            // gives -1, which is also at or below the threshold.
            remainingDays = (int)Math.Floor((expireTime - DateTime.Now).TotalDays);
            return remainingDays <= Constants.soonToExpireDaysForServiceUser;
        }
        #endregion
    }
}
