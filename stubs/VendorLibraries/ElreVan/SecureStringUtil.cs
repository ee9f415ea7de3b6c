/*
 * The vendor's SecureString helper, written for this project from its callers: converts a
 * password between SecureString and plain text.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace ElreVan.ElreVanSystem.Security
{
    public static class SecureStringUtil
    {
        public static string GetPasswordStringFromSecureString(SecureString secureString)
        {
            if (secureString == null || secureString.Length == 0)
                return string.Empty;
            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(secureString);
            try { return Marshal.PtrToStringUni(ptr); }
            finally { Marshal.ZeroFreeGlobalAllocUnicode(ptr); }
        }

        public static SecureString GetSecureStringFromPasswordString(string password)
        {
            SecureString secureString = new SecureString();
            foreach (char c in password ?? string.Empty)
                secureString.AppendChar(c);
            secureString.MakeReadOnly();
            return secureString;
        }
    }
}
