using System;
using System.Runtime.InteropServices;

namespace Evrania.Common
{
	/// <summary>
	/// Logon types of LogonUser (LOGON32_LOGON_*).
	/// </summary>
	public enum LogonType
	{
		Interactive = 2,
		Service = 5
	}

	/// <summary>
	/// Logon providers of LogonUser (LOGON32_PROVIDER_*).
	/// </summary>
	public enum LogonProvider
	{
		Default = 0
	}

	/// <summary>
	/// SECURITY_IMPERSONATION_LEVEL of DuplicateToken.
	/// </summary>
	public enum SecurityImpersonationLevel
	{
		Impersonation = 2
	}

	/// <summary>
	/// The Win32 calls of <see cref="Evrania.Services.Common.Impersonator"/>.
	/// </summary>
	internal static class NativeMethods
	{
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern int LogonUser(string lpszUserName, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern int DuplicateToken(IntPtr hToken, int impersonationLevel, ref IntPtr hNewToken);

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool RevertToSelf();

		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern bool CloseHandle(IntPtr handle);
	}
}
