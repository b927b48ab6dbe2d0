/*
 * Manages Windows account rights through P/Invoke into the LSA and checks user credentials.
 * GetSidAndPolicy resolves an account name to a SID in unmanaged memory and opens the local
 * policy. GrantPermission then adds one right and GetPermissions lists the assigned rights using
 * that handle and SID. Both close the handle and free the SID when done. ValidateUserCredentials
 * is separate and tries a network logon.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.Generic;

namespace Evrania.Services.Common
{
    public class LsaUtils
    {
        /// <summary>
        /// Right name that lets an account log on as a service; it can be passed as permissionName
        /// to GrantPermission.
        /// </summary>
        public const string ServiceLogonRightName = "SeServiceLogonRight";

        /// <summary>
        /// Returns an NTSTATUS rather than a Win32 error code, which is why callers pass the result
        /// through LsaNtStatusToWinError.
        /// </summary>
        [DllImport("advapi32.dll", PreserveSig = true)]
        private static extern UInt32 LsaOpenPolicy(
          ref LSA_UNICODE_STRING SystemName,
          ref LSA_OBJECT_ATTRIBUTES ObjectAttributes,
          Int32 DesiredAccess,
          out IntPtr PolicyHandle);

        /// <summary>
        /// Also returns an NTSTATUS; CountOfRights must match the number of entries in UserRights.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern uint LsaAddAccountRights(
             IntPtr PolicyHandle,
             IntPtr AccountSid,
             LSA_UNICODE_STRING[] UserRights,
             uint CountOfRights);

        /// Sidの開放
        [DllImport("advapi32.dll", SetLastError = false)]
        private static extern void FreeSid(IntPtr pSid);

        /// SIDの取得(LookupAccountName=ユーザー名からSIDを検索）
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool LookupAccountName(
            string lpSystemName,  // サーバ名＝ローカルは null
            string lpAccountName, // ユーザー名
            IntPtr psid,          // SIDを受信するﾊﾞｯﾌｧへのﾎﾟｲﾝﾀ（この段階では 0）
            ref int cbsid,        // SIDﾊﾞｯﾌｧのｻｲｽﾞ（この段階では 0）
            StringBuilder domainName,  // ﾄﾞﾒｲﾝ名を受信するﾊﾞｯﾌｧ（この段階では 0）
            ref int cbdomainLength,    // ドメイン名バッファのサイズ（この段階では 0）
            ref int use);         // SID_NAME_USE列挙型 ﾊﾞｯﾌｧ（この段階では 0）

        /// Sidのチェック
        [DllImport("advapi32.dll")]
        private static extern bool IsValidSid(IntPtr pSid);

        [DllImport("advapi32.dll")]
        private static extern long LsaClose(IntPtr ObjectHandle);

        [DllImport("kernel32.dll")]
        private static extern int GetLastError();

        /// <summary>
        /// Maps an NTSTATUS to a Win32 error code, giving 0 for success, so the result can be
        /// thrown as Win32Exception.
        /// </summary>
        [DllImport("advapi32.dll")]
        private static extern uint LsaNtStatusToWinError(uint status);

        /// <summary>
        /// Access flags for LsaOpenPolicy. The values occupy the low 13 bits, so their combination
        /// fits in the int DesiredAccess parameter.
        /// </summary>
        private enum LSA_AccessPolicy : long
        {
            POLICY_VIEW_LOCAL_INFORMATION = 0x00000001L,
            POLICY_VIEW_AUDIT_INFORMATION = 0x00000002L,
            POLICY_GET_PRIVATE_INFORMATION = 0x00000004L,
            POLICY_TRUST_ADMIN = 0x00000008L,
            POLICY_CREATE_ACCOUNT = 0x00000010L,
            POLICY_CREATE_SECRET = 0x00000020L,
            POLICY_CREATE_PRIVILEGE = 0x00000040L,
            POLICY_SET_DEFAULT_QUOTA_LIMITS = 0x00000080L,
            POLICY_SET_AUDIT_REQUIREMENTS = 0x00000100L,
            POLICY_AUDIT_LOG_ADMIN = 0x00000200L,
            POLICY_SERVER_ADMIN = 0x00000400L,
            POLICY_LOOKUP_NAMES = 0x00000800L,
            POLICY_NOTIFICATION = 0x00001000L
        }

        /// <summary>
        /// Mirrors the native counted string: both lengths are in bytes, Length excludes any
        /// terminator, and Buffer need not be null-terminated.
        /// </summary>
        private struct LSA_UNICODE_STRING
        {
            public UInt16 Length;
            public UInt16 MaximumLength;
            public IntPtr Buffer;
        }

        private struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;
            public IntPtr RootDirectory;
            public LSA_UNICODE_STRING ObjectName;
            public uint Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }


        /// <summary>
        /// On success UserRights points to a block of countOfRights LSA_UNICODE_STRING structures
        /// that GetPermissions walks one by one.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern uint LsaEnumerateAccountRights(
            IntPtr PolicyHandle,     //POLICY_LOOKUP_NAMES権限のハンドル
            IntPtr AccountSid,       //列挙するSIDの参照
            out IntPtr UserRights,   //SIDに割り当てられている権限（バッファ変数参照メモリ）
            out uint CountOfRights); //SIDに割り当てられている権限数


        /// <summary>
        /// Outputs a SID buffer from AllocHGlobal and an open policy handle. The caller must
        /// release them with FreeHGlobal and LsaClose. Throws Win32Exception when the lookup or the
        /// open fails.
        /// </summary>
        private static void GetSidAndPolicy(string accountName, out IntPtr sid, out IntPtr policyHandle)
        {
            long Win32ErrorCode = 0;
            sid = IntPtr.Zero;
            policyHandle = IntPtr.Zero;

            int sidBytes = 0;    // SIDのサイズ（byte）
            StringBuilder DomainName = new StringBuilder();    // ドメイン名の受信バッファ
            int cbDomainLength = 0;  // ドメイン名バッファのサイズ（byte）
            int peUse = 0;    // SID_NAME_USE列挙型の参照ｱﾄﾞﾚｽ

            // 1.LookupAccountNameの呼び出し （初回）
            LookupAccountName(String.Empty, accountName, sid, ref sidBytes, DomainName, ref cbDomainLength, ref peUse);

            // The first call passes zero sizes, so it fails and writes the required SID and
            // domain-name sizes into sidBytes and cbDomainLength; these size the buffers for the
            // second call.
            DomainName = new StringBuilder(cbDomainLength);
            sid = Marshal.AllocHGlobal(sidBytes);
            bool result = LookupAccountName(String.Empty, accountName, sid, ref sidBytes, DomainName, ref cbDomainLength, ref peUse);

            // If the lookup fails, the last Win32 error is kept, the policy is not opened, and the
            // exception is thrown at the end.
            if (result == false)
            {
                Win32ErrorCode = GetLastError();    // 送信されたSIDが無効なら 1337　が返される

            }
            else
            {
                // 2.LsaOpenPolicy の呼び出し
                LSA_UNICODE_STRING systemName = new LSA_UNICODE_STRING();    // LSAサーバのIPアドレス

                // All thirteen flags are requested, giving the mask 0x1FFF.
                int attributes = (int)(LSA_AccessPolicy.POLICY_AUDIT_LOG_ADMIN
                                      | LSA_AccessPolicy.POLICY_CREATE_ACCOUNT
                                      | LSA_AccessPolicy.POLICY_CREATE_PRIVILEGE
                                      | LSA_AccessPolicy.POLICY_CREATE_SECRET
                                      | LSA_AccessPolicy.POLICY_GET_PRIVATE_INFORMATION
                                      | LSA_AccessPolicy.POLICY_LOOKUP_NAMES
                                      | LSA_AccessPolicy.POLICY_NOTIFICATION
                                      | LSA_AccessPolicy.POLICY_SERVER_ADMIN
                                      | LSA_AccessPolicy.POLICY_SET_AUDIT_REQUIREMENTS
                                      | LSA_AccessPolicy.POLICY_SET_DEFAULT_QUOTA_LIMITS
                                      | LSA_AccessPolicy.POLICY_TRUST_ADMIN
                                      | LSA_AccessPolicy.POLICY_VIEW_AUDIT_INFORMATION
                                      | LSA_AccessPolicy.POLICY_VIEW_LOCAL_INFORMATION);

                policyHandle = IntPtr.Zero;

                // Every field of the attributes block is zero or null, and systemName has zero
                // lengths and a null Buffer.
                LSA_OBJECT_ATTRIBUTES objAtt = new LSA_OBJECT_ATTRIBUTES();
                objAtt.Length = 0;
                objAtt.RootDirectory = IntPtr.Zero;
                objAtt.Attributes = 0;
                objAtt.SecurityDescriptor = IntPtr.Zero;
                objAtt.SecurityQualityOfService = IntPtr.Zero;

                uint returnCode = LsaOpenPolicy(ref systemName, ref objAtt, attributes, out policyHandle);

                // After conversion, 0 means the policy was opened; any other code is thrown below.
                Win32ErrorCode = LsaNtStatusToWinError(returnCode);
            }

            if (Win32ErrorCode != 0)
                throw new Win32Exception((int)Win32ErrorCode);  // LsaNtStatusToWinError if call failed
        }

        /// <summary>
        /// Builds a single-entry rights array from permissionName. For "SeServiceLogonRight" (19
        /// chars) Length is 38 bytes and MaximumLength 40, counting the terminator.
        /// </summary>
        public static void GrantPermission(string accountName, string permissionName)
        {
            long Win32ErrorCode = 0;
            IntPtr pSid;
            IntPtr policyHandle;

            // ローカル・セキュリティ・ポリシーのハンドルを取得する
            GetSidAndPolicy(accountName, out pSid, out policyHandle);

            //　ローカル・ポリシーをオープンできたら、ローカル・セキュリティ・ポリシーを設定する

            LSA_UNICODE_STRING[] userRights = new LSA_UNICODE_STRING[1];
            userRights[0] = new LSA_UNICODE_STRING();
            userRights[0].Buffer = Marshal.StringToHGlobalUni(permissionName);
            userRights[0].Length = (ushort)(permissionName.Length * sizeof(char));
            userRights[0].MaximumLength = (ushort)((permissionName.Length + 1) * sizeof(char));

            // ローカル・ポリシーにアカウント権限を設定する　(Win32ErroCode = 0x00000005 の場合はNTアカウントの権限が無い)
            uint returnCode = LsaAddAccountRights(policyHandle, pSid, userRights, 1);

            Win32ErrorCode = LsaNtStatusToWinError(returnCode);

            // ローカル・セキュリティ設定が正常に終了したら、
            // ポリシーのハンドルを閉じて、メモリを開放して終了する
            LsaClose(policyHandle);
            Marshal.FreeHGlobal(pSid);

            if (Win32ErrorCode != 0)
                throw new Win32Exception((int)Win32ErrorCode);  // For LsaNtStatusToWinError if call failed
        }

        public static string[] GetPermissions(string accountName)
        {
            List<string> rights=new List<string>();
            long Win32ErrorCode = 0;
            IntPtr pSid;
            IntPtr policyHandle;
            IntPtr rightUserString;
            uint countOfRights;

            // ローカル・セキュリティ・ポリシーのハンドルを取得する
            GetSidAndPolicy(accountName, out pSid, out policyHandle);

            // ローカル・ポリシーにアカウント権限を取得する
            uint returnCode = LsaEnumerateAccountRights(policyHandle, pSid, out rightUserString, out countOfRights);

            Win32ErrorCode = GetLastError();

            // Each pass reads one structure, copies the string its Buffer points to, then advances
            // the pointer by the structure's marshalled size. With zero rights the loop does not
            // run and an empty array is returned.
            for (int rows = 0; rows < (int)countOfRights; rows++)
            {
                LSA_UNICODE_STRING rightUnicodeString = (LSA_UNICODE_STRING)Marshal.PtrToStructure(rightUserString, typeof(LSA_UNICODE_STRING));
                String right=Marshal.PtrToStringAuto(rightUnicodeString.Buffer);
                rights.Add(right);

                // Pointer arithmetic goes through ToInt64 so it works for both 32-bit and 64-bit
                // pointer sizes.
                rightUserString = new IntPtr(rightUserString.ToInt64() + Marshal.SizeOf(rightUnicodeString));
            }

            LsaClose(policyHandle);
            Marshal.FreeHGlobal(pSid);

            return rights.ToArray();
        }

        // http://support.microsoft.com/default.aspx?scid=kb;en-us;816666
        // use the LogonUser function in the advapi32.dll to verify the username and password.
        // this only checks in the same domain or workgroup.  We should not have to check otherwise,
        // because all we are asking for is User Credentials that can be used to validate the username
        // and password when doing a database installation.
        // if the domain is null we will use local machine as the domain by default
        public static bool ValidateUserCredentials(string userName, string domain, string password)
        {
            IntPtr tokenHandle = IntPtr.Zero;
            // Uses the network logon type with the default provider; the token handle is closed
            // right after, whatever the result.
            int returnValue = Win32.LogonUser(userName, domain, password, (int)Win32.UserLogonType.LOGON32_LOGON_NETWORK, (int)Win32.UserLogonProvider.LOGON32_PROVIDER_DEFAULT, ref tokenHandle);
            Win32.CloseHandle((long)tokenHandle);
            // LogonUser returns nonzero on success; here only a positive result counts as valid
            // credentials.
            return (returnValue > 0);
        }
    }
}
