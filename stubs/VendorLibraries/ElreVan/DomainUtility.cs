/*
 * The vendor's domain helper, written for this project from its callers: resolves a SID to its
 * account name and the short (NetBIOS-style) name of its domain through the directory.
 */
using System.DirectoryServices;
using JiJi.DirectoryServices;

namespace ElreVan.Utilities
{
    public static class DomainUtility
    {
        public static void getUserNameAndDomainFromSid(string sid, out string userName, out string domainName)
        {
            using (DirectoryEntry entry = new DirectoryEntry("LDAP://<SID=" + sid + ">"))
            {
                userName = (string)entry.Properties["sAMAccountName"].Value;
                // DC=example,DC=local gives EXAMPLE, the first label of the domain.
                string domainDN = ActiveDirectoryUtility.GetDomainDNFromThisDN((string)entry.Properties["distinguishedName"].Value);
                domainName = domainDN.Split(',')[0].Substring(3).ToUpperInvariant();
            }
        }
    }
}
