/*
 * The vendor's LSA helper, written for this project from its caller: grants an account a user
 * right (such as SeServiceLogonRight) through the Windows LSA policy API. It needs advapi32 and
 * so works on Windows only.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace JiJi.Security
{
    public class LsaUtility
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_UNICODE_STRING
        {
            public ushort Length;
            public ushort MaximumLength;
            [MarshalAs(UnmanagedType.LPWStr)] public string Buffer;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;
            public IntPtr RootDirectory, ObjectName;
            public int Attributes;
            public IntPtr SecurityDescriptor, SecurityQualityOfService;
        }

        private const int POLICY_ALL_ACCESS = 0x00F0FFF;

        [DllImport("advapi32.dll")]
        private static extern uint LsaOpenPolicy(IntPtr systemName, ref LSA_OBJECT_ATTRIBUTES attributes, int access, out IntPtr policy);

        [DllImport("advapi32.dll")]
        private static extern uint LsaAddAccountRights(IntPtr policy, byte[] accountSid, LSA_UNICODE_STRING[] rights, int count);

        [DllImport("advapi32.dll")]
        private static extern uint LsaClose(IntPtr policy);

        [DllImport("advapi32.dll")]
        private static extern int LsaNtStatusToWinError(uint status);

        public void SetRight(string account, string privilege)
        {
            SecurityIdentifier sid = (SecurityIdentifier)new NTAccount(account).Translate(typeof(SecurityIdentifier));
            byte[] sidBytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(sidBytes, 0);

            LSA_OBJECT_ATTRIBUTES attributes = new LSA_OBJECT_ATTRIBUTES();
            IntPtr policy;
            uint status = LsaOpenPolicy(IntPtr.Zero, ref attributes, POLICY_ALL_ACCESS, out policy);
            if (status != 0)
                throw new System.ComponentModel.Win32Exception(LsaNtStatusToWinError(status));
            try
            {
                LSA_UNICODE_STRING right = new LSA_UNICODE_STRING
                {
                    Buffer = privilege,
                    Length = (ushort)(privilege.Length * 2),
                    MaximumLength = (ushort)((privilege.Length + 1) * 2)
                };
                status = LsaAddAccountRights(policy, sidBytes, new[] { right }, 1);
                if (status != 0)
                    throw new System.ComponentModel.Win32Exception(LsaNtStatusToWinError(status));
            }
            finally
            {
                LsaClose(policy);
            }
        }
    }
}
