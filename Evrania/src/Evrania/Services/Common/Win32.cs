using System;
using System.Runtime.InteropServices;

namespace Evrania.Services.Common
{
	/// <summary>
	/// The Win32 calls of <see cref="LsaUtils"/> and <see cref="ThreadUtils"/>.
	/// </summary>
	internal static class Win32
	{
		internal enum UserLogonType
		{
			LOGON32_LOGON_NETWORK = 3
		}

		internal enum UserLogonProvider
		{
			LOGON32_PROVIDER_DEFAULT = 0
		}

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern int LogonUser(string lpszUserName, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

		/// <summary>
		/// Takes the handle as a number, as LsaUtils holds it.
		/// </summary>
		internal static bool CloseHandle(long handle)
		{
			return CloseHandle(new IntPtr(handle));
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool CloseHandle(IntPtr handle);

		[DllImport("kernel32.dll")]
		internal static extern ErrorModes SetErrorMode(ErrorModes mode);
	}
}
