/*
 * The self-service policies of the service object. All policies are kept as one string of
 * [name]<Policy/> parts in the store that GetAllSelfServicePoliciesSettingXML reads (Common's
 * SelfServicePolicyClassStoreName store); Common's SelfServicePolicySettings splits, joins and
 * ranks them. Each stored policy carries its own name in its policyName attribute, which the
 * end-user pages read back. The directory pickers find the users, groups, OUs and domains that a
 * policy applies to.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Xml.Linq;
using JiJi.DirectoryServices;
using UserPasswordSelfServiceCommon;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        private static readonly object policyLock = new object();

        private Dictionary<string, string> LoadPolicies()
        {
            return SelfServicePolicySettings.DictionaryOfResetPolicy(GetAllSelfServicePoliciesSettingXML(null, null, null, null));
        }

        /// <summary>
        /// Writes the policies back, each with its name in its policyName attribute; a policy
        /// without an id (a new one) gets its id here, which it keeps from then on.
        /// </summary>
        private static void StorePolicies(Dictionary<string, string> policies)
        {
            Dictionary<string, string> named = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in policies)
            {
                XElement policy = XElement.Parse(pair.Value);
                policy.SetAttributeValue("policyName", pair.Key);
                if (string.IsNullOrEmpty((string)policy.Attribute("policyId")))
                    policy.SetAttributeValue("policyId", Guid.NewGuid().ToString());
                named.Add(pair.Key, policy.ToString(SaveOptions.DisableFormatting));
            }
            DataManagement.SaveDataToActiveDirectory(Constants.SelfServicePolicyClassStoreName, Constants.SelfServicePolicySettingsAttribute,
                SelfServicePolicySettings.GetStringFromDictOfResetPolicy(named));
        }

        /// <summary>
        /// The stored name that equals this one ignoring case, or null.
        /// </summary>
        private static string FindPolicyName(Dictionary<string, string> policies, string policyName)
        {
            if (policyName == null)
                return null;
            return policies.ContainsKey(policyName) ? policyName
                : policies.Keys.FirstOrDefault(k => string.Equals(k, policyName, StringComparison.OrdinalIgnoreCase));
        }

        #region Self-service policies
        /// <summary>
        /// The policy of this name; a name that is not stored (a new policy) gets the settings
        /// of a new policy, which lists every reset method with the security questions chosen.
        /// </summary>
        public string GetSelfServiceSettingsXML(string policyName, string scopeDn)
        {
            Dictionary<string, string> policies = LoadPolicies();
            string stored = FindPolicyName(policies, policyName);
            if (stored != null)
                return policies[stored];
            SelfServicePolicySettings policy = new SelfServicePolicySettings();
            policy.policyName = policyName ?? string.Empty;
            foreach (PasswordResetMethods method in Enum.GetValues(typeof(PasswordResetMethods)))
                policy.OrderedResetFeatures[method] = method == PasswordResetMethods.SecurityQuestions;
            // The captcha levels are the first the Security tab offers: level names the end-user pages' captcha parses.
            policy.BackNoiseCaptcha = policy.LinenoiseCaptcha = policy.WarphingLevel = "None";
            return SelfServicePolicySettings.GetXElementFromClass(policy);
        }

        /// <summary>
        /// Replaces the stored policy of this name, in its place; a name not stored is added.
        /// </summary>
        public void SaveSelfServiceSettings(string policyName, string policyXml, string scopeDn, string adminUser, string adminPassword, string adminDomain)
        {
            lock (policyLock)
            {
                Dictionary<string, string> policies = LoadPolicies();
                string stored = FindPolicyName(policies, policyName);
                if (stored != null)
                {
                    // In its place: the stored rank and id stay, whatever the given XML says.
                    SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(policyXml), storedPolicy = SelfServicePolicySettings.GetClassFromXElement(policies[stored]);
                    policy.Rank = storedPolicy.Rank;
                    policy.policyId = storedPolicy.policyId;
                    policyXml = SelfServicePolicySettings.GetXElementFromClass(policy);
                }
                policies[stored ?? policyName] = policyXml;
                StorePolicies(policies);
            }
        }

        /// <summary>
        /// Adds a policy below all others; false when a policy of that name (ignoring case) exists.
        /// </summary>
        public bool AddSelfServiceSettings(string policyName, string policyXml, string scopeDn, string adminUser, string adminDomain, string adminPassword)
        {
            lock (policyLock)
            {
                Dictionary<string, string> policies = LoadPolicies();
                if (string.IsNullOrEmpty(policyName) || FindPolicyName(policies, policyName) != null)
                    return false;
                SelfServicePolicySettings policy = SelfServicePolicySettings.GetClassFromXElement(policyXml);
                policy.Rank = SelfServicePolicySettings.GetMaximumRank(policies) + 1;
                policies.Add(policyName, SelfServicePolicySettings.GetXElementFromClass(policy));
                StorePolicies(policies);
                return true;
            }
        }

        /// <summary>
        /// Replaces all policies by the given [name]xml string.
        /// </summary>
        public void SaveAllSelfServiceSettings(string allPolicies, string scopeDn, string adminUser, string adminPassword, string adminDomain)
        {
            lock (policyLock)
                StorePolicies(SelfServicePolicySettings.DictionaryOfResetPolicy(allPolicies));
        }

        /// <summary>
        /// Swaps the ranks of two policies; nothing changes unless both exist.
        /// </summary>
        public void ExchangeRankOfSelfServicePolicies(string scopeDn, string policyA, string policyB, string adminUser, string adminPassword, string adminDomain)
        {
            lock (policyLock)
            {
                Dictionary<string, string> policies = LoadPolicies();
                string nameA = FindPolicyName(policies, policyA), nameB = FindPolicyName(policies, policyB);
                if (nameA == null || nameB == null)
                    return;
                SelfServicePolicySettings a = SelfServicePolicySettings.GetClassFromXElement(policies[nameA]);
                SelfServicePolicySettings b = SelfServicePolicySettings.GetClassFromXElement(policies[nameB]);
                int rank = a.Rank;
                a.Rank = b.Rank;
                b.Rank = rank;
                policies[nameA] = SelfServicePolicySettings.GetXElementFromClass(a);
                policies[nameB] = SelfServicePolicySettings.GetXElementFromClass(b);
                StorePolicies(policies);
            }
        }
        #endregion
    
        /// <summary>
        /// The built-in questions in their languages, from the data file shipped beside the
        /// service; empty when the file is missing.
        /// </summary>
        public string GetBuiltInQuestionsXML()
        {
            return System.IO.File.Exists(Constants.BuiltInQuestionsXmlPath) ? XElement.Load(Constants.BuiltInQuestionsXmlPath).ToString() : string.Empty;
        }

        #region Directory pickers
        /// <summary>
        /// The objects of the filter under the search base (the scope when the base is empty).
        /// </summary>
        private List<SearchResult> Search(string searchBaseDn, string filter)
        {
            DirectoryEntry root = string.IsNullOrEmpty(searchBaseDn) ? GetSearchRoot() : new DirectoryEntry(ActiveDirectoryUtility.GetLDAPPathFromDN(searchBaseDn));
            using (root)
            using (DirectorySearcher searcher = new DirectorySearcher(root, filter))
                return searcher.FindAll().Cast<SearchResult>().ToList();
        }

        private static string First(SearchResult result, string attribute)
        {
            ResultPropertyValueCollection values = result.Properties[attribute];
            return values.Count == 0 || values[0] == null ? string.Empty : values[0].ToString();
        }

        private List<Dictionary<string, string>> GetSecurityGroups(string searchBaseDn, string extraFilter)
        {
            return Search(searchBaseDn, "(&(objectCategory=group)(groupType:1.2.840.113556.1.4.803:=2147483648)" + extraFilter + ")")
                .Select(r => new Dictionary<string, string> { { "cn", First(r, "cn") }, { "distinguishedName", First(r, "distinguishedName") } })
                .ToList();
        }

        /// <summary>
        /// The security groups under the search base, each with its cn and distinguishedName.
        /// </summary>
        public List<Dictionary<string, string>> GetAllSecurityGroupsDetails(string searchBaseDn)
        {
            return GetSecurityGroups(searchBaseDn, string.Empty);
        }

        /// <summary>
        /// The security groups under the search base whose cn contains the text.
        /// </summary>
        public List<Dictionary<string, string>> GetDisplayNameOfSecurityGroups(string searchBaseDn, string searchText)
        {
            return GetSecurityGroups(searchBaseDn, "(cn=*" + EscapeFilterValue(searchText) + "*)");
        }

        /// <summary>
        /// The objects of the type under the root (a distinguished name; the scope otherwise) whose
        /// account name, display name or name contains the text, all of them for an empty text.
        /// Each is "name;displayName;objectGUID;distinguishedName", with the account name as the
        /// name of users and groups.
        /// </summary>
        public string[] GetUsersOrGroupsBySearch(string searchText, string rootSid, ObjectType type)
        {
            string typeFilter = type == ObjectType.User ? "(objectCategory=person)(objectClass=user)"
                : type == ObjectType.Group ? "(objectCategory=group)"
                : type == ObjectType.OU ? "(objectClass=organizationalUnit)"
                : "(objectClass=domainDNS)";
            string text = EscapeFilterValue(searchText);
            string textFilter = string.IsNullOrEmpty(text) ? string.Empty
                : string.Format("(|(sAMAccountName=*{0}*)(displayName=*{0}*)(name=*{0}*))", text);
            string root = rootSid != null && rootSid.Contains("=") ? rootSid : null;
            return Search(root, "(&" + typeFilter + textFilter + ")")
                .Select(r => string.Join(";", new[] { First(r, "sAMAccountName").Length > 0 ? First(r, "sAMAccountName") : First(r, "name"),
                    First(r, "displayName"), DataManagement.GetGUID(r.Path), First(r, "distinguishedName") }))
                .ToArray();
        }
        #endregion
    }
}
