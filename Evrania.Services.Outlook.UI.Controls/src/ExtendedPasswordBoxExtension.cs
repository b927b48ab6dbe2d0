/*
 * Moves text between SecureString and ordinary strings, so the password box can read the current
 * password, edit it as a string and wrap the result again. The edit helpers return a new
 * SecureString, or the same instance when their arguments are out of range.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Evrania.Services.Outlook.UI.Controls
{
	internal static class ExtendedPasswordBoxExtension
    {
        /// <summary>
        /// Converts SecureString to a UnSecure String
        /// </summary>
        /// <param name="securePassword">Secure string to be converted</param>
        /// <returns>Clear text String</returns>
        [SecurityCritical]
        public static string ToUnsecureString(this SecureString securePassword)
        {
            // A null SecureString reads as an empty string, so an unset password is treated as
            // empty.
            if (securePassword == null)
            {
                return string.Empty;
            }

            IntPtr unsecureStringPointer = IntPtr.Zero;

            try
            {
                // The clear text is copied into an unmanaged Unicode buffer and then into a
                // managed string; the finally block zeroes and frees that buffer even if the copy
                // fails.
                unsecureStringPointer = Marshal.SecureStringToGlobalAllocUnicode(securePassword);

                return Marshal.PtrToStringUni(unsecureStringPointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unsecureStringPointer);
            }
        }

        /// <summary>
        ///  Converts a semi-clear text string to Secure String
        /// </summary>
        /// <param name="unsecurePassword">string to be converted</param>
        /// <returns>Secure String</returns>
        [SecurityCritical]
        public static SecureString ToSecureString(this string unsecurePassword)
        {
            SecureString secureString = new SecureString();

            // The argument must not be null, since foreach enumerates it directly; an empty string
            // gives an empty SecureString.
            foreach (char c in unsecurePassword)
            {
                secureString.AppendChar(c);
            }

            return secureString;
        }

        [SecurityCritical]
        public static SecureString InsertText(this SecureString securePassword, string textToInsert, int atIndex, int selCount = 0)
        {
            string unsecure = securePassword.ToUnsecureString();

            // Returns the original instance when the text is null or the index lies outside
            // 0..Length. Example: "abcd" with "X" at 1 and selCount 2 drops "bc" and gives "aXd".
            if ((textToInsert == null) || (atIndex < 0) || (atIndex > securePassword?.Length))
            {
                return securePassword;
            }

            if (selCount > 0)
            {
                // With a selection count, selCount characters starting at atIndex are removed
                // before the insert.
                unsecure = securePassword.RemoveText(atIndex, selCount).ToUnsecureString();
            }

            unsecure = unsecure.Insert(atIndex, textToInsert);

            return unsecure.ToSecureString(); ;
        }

        [SecurityCritical]
        public static SecureString RemoveText(this SecureString securePassword, int fromIndex, int length = 1)
        {
            // An index outside 0..Length-1 returns the same instance. A range that runs past the
            // end makes string.Remove throw ArgumentOutOfRangeException. Example: "abc" from 1
            // gives "ac".
            if ((fromIndex < 0) || (fromIndex >= securePassword.Length))
            {
                return securePassword;
            }

            string unsecure = securePassword.ToUnsecureString();

            return unsecure.Remove(fromIndex, length).ToSecureString();
        }
    }
}
