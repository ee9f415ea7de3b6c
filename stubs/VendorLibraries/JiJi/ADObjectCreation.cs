/*
 * The vendor's directory object creation, written for this project from its caller: creates an
 * enabled user account with a password under a container.
 */
using System;
using System.DirectoryServices;

namespace JiJi
{
    public static class ADObjectCreation
    {
        private const int NormalAccount = 0x200;

        public static bool CreateUser(string userName, string password, string rootAdsPath, out string error)
        {
            error = null;
            try
            {
                using (DirectoryEntry container = new DirectoryEntry(rootAdsPath))
                using (DirectoryEntry user = container.Children.Add("CN=" + userName, "user"))
                {
                    user.Properties["sAMAccountName"].Value = userName;
                    user.CommitChanges();
                    user.Invoke("SetPassword", password);
                    user.Properties["userAccountControl"].Value = NormalAccount;
                    user.CommitChanges();
                }
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }
    }
}
