/*
 * The vendor's directory helpers, written for this project from their callers: LDAP path and DN
 * conversions, the look-up of a user entry by account name, attribute values as text, and the
 * attribute names of the directory schema that the callers use.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;

namespace JiJi.DirectoryServices
{
    public static class ActiveDirectoryUtility
    {
        private const string LdapPrefix = "LDAP://";

        public static string GetLDAPPathFromDN(string dn)
        {
            return LdapPrefix + dn;
        }

        /// <summary>
        /// LDAP://server/CN=x,DC=y and LDAP://CN=x,DC=y both give CN=x,DC=y.
        /// </summary>
        public static string GetDNFromLDAPPath(string path)
        {
            string dn = path.StartsWith(LdapPrefix, StringComparison.OrdinalIgnoreCase) ? path.Substring(LdapPrefix.Length) : path;
            int slash = dn.IndexOf('/');
            return slash >= 0 ? dn.Substring(slash + 1) : dn;
        }

        /// <summary>
        /// CN=x,OU=y,DC=example,DC=local gives DC=example,DC=local.
        /// </summary>
        public static string GetDomainDNFromThisDN(string dn)
        {
            int index = dn.IndexOf("DC=", StringComparison.OrdinalIgnoreCase);
            return index >= 0 ? dn.Substring(index) : string.Empty;
        }

        /// <summary>
        /// The user entry of the current domain with this account name, or null when there is none.
        /// </summary>
        public static DirectoryEntry GetDirectoryEntryFromSamAccountName(string samAccountName)
        {
            DirectoryEntry root = Domain.GetCurrentDomain().GetDirectoryEntry();
            DirectorySearcher searcher = new DirectorySearcher(root, "(&(objectClass=user)(sAMAccountName=" + samAccountName + "))");
            SearchResult result = searcher.FindOne();
            return result == null ? null : result.GetDirectoryEntry();
        }
    }

    public static class DirectoryEntryUtility
    {
        /// <summary>
        /// GUIDs and SIDs are stored as bytes and given back in their usual text form; any other
        /// value as its own text.
        /// </summary>
        public static string GetActiveDirectoryValueAsString(string attributeName, object rawValue)
        {
            byte[] bytes = rawValue as byte[];
            if (bytes != null && attributeName.Equals(CommonSchemaSettings.ObjectGuid, StringComparison.OrdinalIgnoreCase))
                return new Guid(bytes).ToString();
            if (bytes != null && attributeName.Equals(CommonSchemaSettings.ObjectSid, StringComparison.OrdinalIgnoreCase))
                return new SecurityIdentifier(bytes, 0).ToString();
            return rawValue == null ? string.Empty : rawValue.ToString();
        }

        public static List<string> GetMultiString(DirectoryEntry entry, string attributeName)
        {
            List<string> values = new List<string>();
            foreach (object value in entry.Properties[attributeName])
                values.Add(value.ToString());
            return values;
        }
    }

    public static class CommonSchemaSettings
    {
        public const string ObjectGuid = "objectGuid";
        public const string ObjectSid = "objectSid";
        public const string DistinguishedName = "distinguishedName";
    }
}
