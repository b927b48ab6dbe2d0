using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using Evrania.Common;

namespace Evrania.Services.Common
{
    /// <summary>
    /// Impersonation starts in the constructor, which throws on any failure. Dispose reverts the
    /// thread and closes both tokens, so wrap use in a using block.
    /// </summary>
    public class Impersonator : IDisposable
    {
        WindowsImpersonationContext _impersonationContext;

        /// <summary>
        /// Defaults to an interactive logon.
        /// </summary>
        public Impersonator(string userName, string domainName, string password) : this(userName, domainName, password, false)
        {
		}

		/// <summary>  
		/// The user token for impersonation  
		/// </summary>  
		private IntPtr _impersonationToken = IntPtr.Zero;
		/// <summary>  
		/// The user token duplicate for impersonation  
		/// </summary>  
		private IntPtr _impersonationTokenDuplicate = IntPtr.Zero;

		/// <summary>  
		/// Impersonates a user and allows (requires) code to be run with that users credentials. this constructor has the additional option to log on as a service  
		/// </summary>  
		/// <param name="userName">The username to impersonate</param>  
		/// <param name="domainName">The domain name of the user</param>  
		/// <param name="password">The password to use</param>  
		/// <param name="logOnAsAService">True to log on as a service, false to log on interactively</param>  
		public Impersonator(String userName, String domainName, String password, bool logOnAsAService)
		{
			// Determine the logon Type  
			LogonType _ImpersonationType = (logOnAsAService ? LogonType.Service : LogonType.Interactive);

			// Impersonate  
			ImpersonateValidUser(userName, domainName, password, _ImpersonationType, LogonProvider.Default);
		}

		/// <summary>  
		/// Impersonates a user and allows (requires) code to be run with that users credentials. This constructor has the additional option to define the type of credentials to use  
		/// </summary>  
		/// <param name="userName">The username to impersonate</param>  
		/// <param name="domainName">The domain name of the user</param>  
		/// <param name="password">The password to use</param>  
		/// <param name="logOnType">The logon type to use</param>  
		/// <param name="logOnProvider">The logon provider</param>  
		public Impersonator(String userName, String domainName, String password, LogonType logOnType, LogonProvider logOnProvider)
		{
			// The enums are cast straight to Int32 for LogonUser, so their values must match the
			// Win32 constants.
			ImpersonateValidUser(userName, domainName, password, logOnType, logOnProvider);
		}

		/// <summary>  
		/// Gets the current impersonation context.  
		/// </summary>  
		/// <exception cref="System.InvalidOperationException">Thrown if the user is not impersonated.</exception>  
		public WindowsImpersonationContext ImpersonatedContext
		{
			get
			{
				if (_impersonationContext == null)
				{
					throw new InvalidOperationException("The user is not impersonated");
				}

				return _impersonationContext;
			}
		}

		/// <summary>  
		/// Gets whether the user is impersonated.  
		/// </summary>  
		public bool IsImpersonated
		{
			get
			{
				return (_impersonationContext != null);
			}
		}

		/// <summary>  
		/// Gets the list of groups the impersonated user belongs to.  
		/// </summary>  
		public ICollection<SecurityIdentifier> ImpersonatedGroups
		{
			get
			{
				var groups = new List<SecurityIdentifier>();
				if (IsImpersonated == true)
				{
					// GetCurrent reads the calling thread's token. While the context is active,
					// that is the impersonated user. Otherwise the list is empty, never null.
					WindowsIdentity s = WindowsIdentity.GetCurrent();

					foreach (SecurityIdentifier group in s.Groups)
					{
						groups.Add(group);
					}
				}

				return groups;
			}
		}

		/// <summary>
		/// This is the original logon token, not the duplicate used for impersonation. Dispose
		/// closes it.
		/// </summary>
		public IntPtr ImpersonationToken
		{
			get { return _impersonationToken; }
		}
        #region IDisposable Members

        /// <summary>  
        /// IDisposable implementation  
        /// </summary>  
        public void Dispose()
        {
            UndoImpersonation();
        }

		#endregion

	    /// <summary>
	    /// RevertToSelf comes first so the logon runs under the process identity rather than a
	    /// prior impersonation.
	    /// </summary>
	    private void ImpersonateValidUser(String userName, String domain, String password, LogonType logonType, LogonProvider logonProvider)
	    {
		    // Revert to self before impersonating.  
		    if (NativeMethods.RevertToSelf() == true)
		    {
			    // Logon the user  
				if (NativeMethods.LogonUser(userName, domain, password, (Int32)logonType, (Int32)logonProvider, ref _impersonationToken) != 0)
			    {
					// Only the duplicate is wrapped in the WindowsIdentity; the original logon
					// token stays open for ImpersonationToken.
					if (NativeMethods.DuplicateToken(_impersonationToken, (Int32)SecurityImpersonationLevel.Impersonation, ref _impersonationTokenDuplicate) != 0)
				    {
					    // Create the identity and impersonate!  
						_impersonationContext = new WindowsIdentity(_impersonationTokenDuplicate).Impersonate();
						
					    // We're done here!  
					    return;
				    }

					throw new Win32Exception(Marshal.GetLastWin32Error());
				}

				// This is read immediately, before another call can overwrite the last Win32
				// error.
				int rc = Marshal.GetLastWin32Error();
			    // Only this code becomes a SecurityException; every other LogonUser failure
			    // surfaces as a Win32Exception.
			    if (1326 == rc)
			    {
				    throw new SecurityException("Unknown user name or password");
			    }
				
				throw new Win32Exception(rc);
			}

			throw new Win32Exception(Marshal.GetLastWin32Error());
		}

		/// <summary>
		/// Both handles are closed before the context is undone.
		/// </summary>
		private void UndoImpersonation()
		{
			// Close the token;  
			if (_impersonationToken != IntPtr.Zero)
				NativeMethods.CloseHandle(_impersonationToken);

			// Close the duplicate token;  
			if (_impersonationTokenDuplicate != IntPtr.Zero)
				NativeMethods.CloseHandle(_impersonationTokenDuplicate);

			// Revert impersonation;  
			if (_impersonationContext != null)
				_impersonationContext.Undo();
		}
    }
}
