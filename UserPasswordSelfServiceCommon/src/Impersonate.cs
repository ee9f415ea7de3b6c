/*
 * Logs a Windows account on with a user name, domain and password through advapi32, duplicates the
 * resulting token and makes the current thread run as that account until undoImpersonation is
 * called. impersonateValidUser stores the impersonation context in an instance field, and
 * undoImpersonation reverts through that same field. Both calls must therefore be made on the same
 * instance, and in that order.
 */
using System;
using System.Windows.Forms;
namespace UserPasswordSelfServiceCommon
{
    public class Impersonate
    {
        public const int LOGON32_LOGON_INTERACTIVE = 2;
        public const int LOGON32_PROVIDER_DEFAULT = 0;
        /// <summary>
        /// Set only by a successful impersonateValidUser. undoImpersonation depends on it, so undo
        /// needs an earlier successful impersonation on this same instance.
        /// </summary>
        System.Security.Principal.WindowsImpersonationContext impersonationContext;

        [System.Runtime.InteropServices.DllImport("advapi32.dll")]
        public static extern int LogonUserA(String lpszUserName, String lpszDomain, String lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        [System.Runtime.InteropServices.DllImport("advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern int DuplicateToken(IntPtr hToken, int impersonationLevel, ref IntPtr hNewToken);

        [System.Runtime.InteropServices.DllImport("advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern bool RevertToSelf();

        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool impersonateValidUser(String userName, String domain, String password)
        {
            System.Security.Principal.WindowsIdentity tempWindowsIdentity;
            IntPtr token = IntPtr.Zero;
            IntPtr tokenDuplicate = IntPtr.Zero;
            // Any impersonation already on the thread is dropped first, so the logon runs as the
            // process identity. If this revert fails, no logon is tried and the method returns
            // false.
            if (RevertToSelf())
            {
                // LogonUserA and DuplicateToken both report success as a nonzero int, so each step
                // goes on only when the one before it succeeded.
                if (LogonUserA(userName, domain, password, Impersonate.LOGON32_LOGON_INTERACTIVE, Impersonate.LOGON32_PROVIDER_DEFAULT, ref token) != 0)
                {
                    if (DuplicateToken(token, 2, ref tokenDuplicate) != 0)
                    {
                        tempWindowsIdentity = new System.Security.Principal.WindowsIdentity(tokenDuplicate);
                        impersonationContext = tempWindowsIdentity.Impersonate();
                        if (impersonationContext != null)
                        {
                            CloseHandle(token);
                            CloseHandle(tokenDuplicate);
                            return true;
                        }
                    }
                }
            }
            // Failure path: each handle obtained before the failing step is closed. For example,
            // when the logon succeeds but duplication fails, token is still released.
            if (token != IntPtr.Zero)
                CloseHandle(token);
            if (tokenDuplicate != IntPtr.Zero)
                CloseHandle(tokenDuplicate);
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void undoImpersonation()
        {
            impersonationContext.Undo();
        }
    }
}
