/*
 * The help-desk part of the service object: the users of the scope, the help-desk settings and
 * permissions, the random password rules, and the agents' resets and unlocks.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {
        /// <summary>
        /// The account names of the users (not computers) under the scope's root, sorted.
        /// </summary>
        public List<string> GetAllUsersArray(string scopeDn)
        {
            List<string> users = new List<string>();
            using (DirectorySearcher searcher = new DirectorySearcher(GetSearchRoot(), "(&(objectCategory=person)(objectClass=user)(!(objectClass=computer)))"))
            {
                searcher.PropertiesToLoad.Add("sAMAccountName");
                foreach (SearchResult result in searcher.FindAll())
                    if (result.Properties["sAMAccountName"].Count > 0)
                        users.Add(result.Properties["sAMAccountName"][0].ToString());
            }
            users.Sort(StringComparer.OrdinalIgnoreCase);
            return users;
        }
    }
}
