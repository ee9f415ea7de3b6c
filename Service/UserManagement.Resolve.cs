/*
 * The part of the service object that finds what applies to a user: the self-service policy and
 * the self-update layout whose scope (users, groups, OUs, domain, each named by GUID) holds the
 * user, first by rank (no policy for a user of the excluded objects), and the domain's password
 * policy.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Globalization;
using System.Linq;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        /// <summary>
        /// What a scope can name that holds the user: its GUID, the SIDs of its security groups
        /// (nested and primary ones included) and its DN, under which lie its OUs and domain.
        /// </summary>
        private sealed class UserScope
        {
            public string Guid;
            public string Dn;
            public HashSet<string> GroupSids;
        }

        private UserScope GetUserScope(string userName)
        {
            SearchResult result = FindBySamAccountName(userName);
            if (result == null)
                return null;
            using (DirectoryEntry user = result.GetDirectoryEntry())
            {
                user.RefreshCache(new[] { "tokenGroups" });
                return new UserScope
                {
                    Guid = user.Guid.ToString(),
                    Dn = GetValue(user, "distinguishedName"),
                    GroupSids = new HashSet<string>(user.Properties["tokenGroups"].Cast<byte[]>().Select(Convert.ToBase64String))
                };
            }
        }

        /// <summary>
        /// Whether the scope, a Policy string of GUIDs by ScopeType, holds the user. An object
        /// deleted since the scope was saved holds nobody.
        /// </summary>
        private static bool IsInScope(string utilizers, UserScope user)
        {
            foreach (KeyValuePair<ScopeType, List<string>> pair in Policy.GetClassFromXElementString(utilizers).dicPolicy)
                foreach (string guid in pair.Value)
                {
                    if (pair.Key == ScopeType.User)
                    {
                        if (string.Equals(guid, user.Guid, StringComparison.OrdinalIgnoreCase))
                            return true;
                        continue;
                    }
                    try
                    {
                        using (DirectoryEntry entry = GetEntryFromGuid(guid))
                        {
                            byte[] sid = entry.Properties["objectSid"].Value as byte[];
                            if (pair.Key == ScopeType.Group ? sid != null && user.GroupSids.Contains(Convert.ToBase64String(sid))
                                : user.Dn.EndsWith("," + GetValue(entry, "distinguishedName"), StringComparison.OrdinalIgnoreCase))
                                return true;
                        }
                    }
                    catch (DirectoryServicesCOMException)
                    {
                    }
                }
            return false;
        }

        /// <summary>
        /// The general settings' excluded objects (users, groups and OUs, by GUID) as a scope that
        /// IsInScope reads.
        /// </summary>
        private string ExcludedScope()
        {
            ExcludedObjects excluded = GetGeneralSettings().excludedObjects;
            Policy scope = new Policy();
            scope.dicPolicy[ScopeType.User] = excluded.users;
            scope.dicPolicy[ScopeType.Group] = excluded.groups;
            scope.dicPolicy[ScopeType.OU] = excluded.ous;
            return scope.GetXElementFromClass();
        }

        /// <summary>
        /// The XML of the first policy, by rank, whose scope holds the user, or empty; empty for
        /// an excluded user.
        /// </summary>
        private string FindPolicy(UserScope user)
        {
            if (IsInScope(ExcludedScope(), user))
                return string.Empty;
            Dictionary<string, string> policies = SelfServicePolicySettings.DictionaryOfResetPolicy(GetAllSelfServicePoliciesSettingXML(GetScopeDistinguishedName(), null, null, null));
            foreach (string name in SelfServicePolicySettings.ArrangePolicyByRank(policies).Keys)
                if (IsInScope(SelfServicePolicySettings.GetClassFromXElement(policies[name]).utilizers, user))
                    return policies[name];
            return string.Empty;
        }

        /// <summary>
        /// The user's self-service policy: code Success, or NoPolicyAvailable with an empty string
        /// when no policy holds the user, InvalidUserName when there is no such user.
        /// </summary>
        public string ResolvePolicyForUser(string userName, string scopeDn, string domain, out ServiceCodes code)
        {
            UserScope user = GetUserScope(userName);
            string policyXml = user == null ? string.Empty : FindPolicy(user);
            code = user == null ? ServiceCodes.InvalidUserName : policyXml.Length == 0 ? ServiceCodes.NoPolicyAvailable : ServiceCodes.Success;
            return policyXml;
        }

        /// <summary>
        /// The user's self-update layout: the first by rank that is linked to the user's policy or,
        /// when not linked to policies, whose own scope holds the user; empty when none does.
        /// </summary>
        public string ResolveLayoutForUser(string userName, string scopeDn, string domain, out ServiceCodes code)
        {
            UserScope user = GetUserScope(userName);
            string layoutXml = string.Empty;
            if (user != null)
            {
                string policyXml = FindPolicy(user);
                string policyId = policyXml.Length == 0 ? string.Empty : SelfServicePolicySettings.GetClassFromXElement(policyXml).policyId;
                Dictionary<string, string> layouts = SelfServicePolicySettings.DictionaryOfResetPolicy(GetAllSelfUpdateSettingXML(GetScopeDistinguishedName(), null, null, null));
                foreach (string name in NewSelfUpdateManagement.ArrangeLayOutByRank(layouts).Keys)
                {
                    NewSelfUpdateManagement layout = NewSelfUpdateManagement.GetClassFromXElement(layouts[name]);
                    if (layout.linkToPolicy ? policyId.Length > 0 && layout.linkedPolicyIds.Split(',').Contains(policyId) : IsInScope(layout.appliesTo, user))
                    {
                        layoutXml = layouts[name];
                        break;
                    }
                }
            }
            code = user == null ? ServiceCodes.InvalidUserName : layoutXml.Length == 0 ? ServiceCodes.NoPolicyAvailable : ServiceCodes.Success;
            return layoutXml;
        }

        /// <summary>
        /// Days in a directory interval (negative 100-nanosecond ticks; the smallest value means
        /// none).
        /// </summary>
        private static string IntervalInDays(long interval)
        {
            return (interval == long.MinValue ? 0 : Math.Abs(interval) / TimeSpan.TicksPerDay).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The domain's password policy as the pages show it: lengths and counts as numbers, ages in
        /// days, complexity as True/False, and the time the user's password was last set (empty when
        /// it must change).
        /// </summary>
        public Dictionary<PasswordPolicyComponents, string> GetUserPasswordPolicy(string userName, string userDn)
        {
            Dictionary<PasswordPolicyComponents, string> policy = new Dictionary<PasswordPolicyComponents, string>();
            using (DirectoryEntry domainRoot = Domain.GetCurrentDomain().GetDirectoryEntry())
            {
                policy[PasswordPolicyComponents.MinPwdLength] = GetLongValue(domainRoot, "minPwdLength").ToString(CultureInfo.InvariantCulture);
                policy[PasswordPolicyComponents.MaxPwdAge] = IntervalInDays(GetLongValue(domainRoot, "maxPwdAge"));
                policy[PasswordPolicyComponents.MinPwdAge] = policy[PasswordPolicyComponents.MinimumChange] = IntervalInDays(GetLongValue(domainRoot, "minPwdAge"));
                policy[PasswordPolicyComponents.ComplexityEnabled] = policy[PasswordPolicyComponents.CharacterTypesMandatory] = ((GetLongValue(domainRoot, "pwdProperties") & 1) != 0).ToString();
                policy[PasswordPolicyComponents.PasswordHistory] = GetLongValue(domainRoot, "pwdHistoryLength").ToString(CultureInfo.InvariantCulture);
            }
            SearchResult result = FindBySamAccountName(userName);
            long passwordLastSet = 0;
            if (result != null)
                using (DirectoryEntry user = result.GetDirectoryEntry())
                    passwordLastSet = GetLongValue(user, "pwdLastSet");
            policy[PasswordPolicyComponents.PwdLastSet] = passwordLastSet == 0 ? string.Empty : DateTime.FromFileTime(passwordLastSet).ToString(CultureInfo.InvariantCulture);
            return policy;
        }
    }
}
