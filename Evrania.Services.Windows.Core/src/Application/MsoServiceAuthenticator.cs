/*
 * Renews a session's service token by walking the session's cached authentication methods in list
 * order, asking the auth service for a binding with each until one yields one or a blocking result
 * stops the walk. RenewToken first decides whether integrated Windows authentication rules out
 * renewal altogether. For each method it then checks remote wipe, domain membership and the
 * lockout window from CanTryNow, and retries credential methods with pauses. Every method's
 * outcome is recorded through the credential store and folded into the returned state. The lockout
 * interval and retry count are read lazily from configuration, and Windows and SSO challenges go
 * through the Outlook callback registered for the current thread's session.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core.Modules.Outlook;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using Evrania.Services.Windows.Model.Exceptions;
using Evrania.Services.Windows.Model.Resources;
using Evrania.Services.Windows.CloudClient.Api.Authentication;
using System.Threading;

namespace Evrania.Services.Windows.Core.Application
{
	internal class MsoServiceAuthenticator : IMsoServiceAuthenticator
	{
		
		private readonly ILog _log = LogFactory.GetLogger(typeof (MsoServiceAuthenticator));
		private readonly IPersistence _prs;
		private readonly IMcAuthService _auth;
		/// <summary>
		/// Built over the same persistence; it supplies the previous token and receives each
		/// method's login result.
		/// </summary>
		private readonly CredentialStore _cs;
		private TimeSpan _adLockoutInterval;
		private int _adRetryCount;

		public MsoServiceAuthenticator(IPersistence persistence, IMcAuthService authService, IUserDiscovery discovery)
		{
			if (persistence == null) throw new ArgumentNullException("persistence");
			if (authService == null) throw new ArgumentNullException("authService");
			if (discovery == null) throw new ArgumentNullException("discovery");

			this._prs = persistence;
			this._auth = authService;

			_cs = new CredentialStore(_prs);
		}

		/// <summary>
		/// A non-zero interval here bypasses the configuration lookup in AdLockoutInterval; passing
		/// TimeSpan.Zero behaves as if none were given.
		/// </summary>
		public MsoServiceAuthenticator(IPersistence persistence, IMcAuthService authService, IUserDiscovery discovery, TimeSpan adLockoutInterval)
			:this(persistence, authService, discovery)
		{
			this._adLockoutInterval = adLockoutInterval;
		}

		private TimeSpan AdLockoutInterval
		{
			get
			{
				// Zero doubles as the not-loaded marker, so the configured value is read on first
				// use and then kept in the field.
				if(_adLockoutInterval == TimeSpan.Zero)
				{
					_adLockoutInterval = new ConfigMgr(_prs, (UserEnvironment)null, MstToolFeed.Instance, (GroupPolicyReader)null).Read<TimeSpan>(KnownSetting.AdLockoutInterval);
				}
				return _adLockoutInterval;
			}
		}

		private int AdRetryCount
		{
			get
			{
				// Follows the same lazy pattern; the value counts extra tries, so RenewToken makes
				// AdRetryCount + 1 tries per non-OAuth2, non-SSO method.
				if(_adRetryCount == 0)
				{
					_adRetryCount = new ConfigMgr(_prs, (UserEnvironment)null, MstToolFeed.Instance, (GroupPolicyReader)null).Read<int>(KnownSetting.AdRetryCount); 
				}
				return _adRetryCount;
			}
		}

		private ITunnelledIntergatedAuthenticator CreateIntegratedAuthTunnel()
		{
			// The callback is looked up by the session held in the calling thread's context, not
			// by a session argument. When the context, tag or callback is missing, it logs which
			// piece was absent and returns null, so Authenticate gets no Windows tunnel.
			if (TlsContext<MswContext>.Current != null)
			{

				if (_log.IsDebugEnabled) _log.Debug("{0}: IWA LOOKUP IntegratedAuthTunnel, session id: {1}", LogTag.AUTH, TlsContext<MswContext>.Current.SessionId);
				CallbackTag cbTag = OutlookCallbackCache.GetCallback(TlsContext<MswContext>.Current.SessionId);
				if (cbTag == null)
				{
					if (_log.IsErrorEnabled) _log.Error("{0}: IWA CallbackTag is unavailable.", LogTag.AUTH);
				}
				else if (cbTag.Callback == null)
				{
					if (_log.IsErrorEnabled) _log.Error("{0}: IWA Callback is unavailable.", LogTag.AUTH);
				}
				else
				{
					if (_log.IsDebugEnabled) _log.Debug("{0}: IWA FOUND IntegratedAuthTunnel, session id: {1}", LogTag.AUTH, TlsContext<MswContext>.Current.SessionId);
					return new TunnelledIntegratedAuthenticatorAdapter(cbTag.Callback, TlsContext<MswContext>.Current.SessionId);
				}
			}

			if (_log.IsErrorEnabled) _log.Error("{0}: IWA Tunnel unavailable.", LogTag.AUTH);
			return null;

		}

		/// <summary>
		/// Same lookup as CreateIntegratedAuthTunnel, but the SSO adapter wraps only the callback
		/// and not the session id.
		/// </summary>
		private ITunnelledSsoAuthenticator CreateSsoAuthTunnel()
		{
			if (TlsContext<MswContext>.Current != null)
			{

				CallbackTag cbTag = OutlookCallbackCache.GetCallback(TlsContext<MswContext>.Current.SessionId);
				if (cbTag == null)
				{
					if (_log.IsErrorEnabled) _log.Error("{0}: SSO CallbackTag is unavailable.", LogTag.AUTH);
				}
				else if (cbTag.Callback == null)
				{
					if (_log.IsErrorEnabled) _log.Error("{0}: SSO Callback is unavailable.", LogTag.AUTH);
				}
				else
				{
					return new TunnelledSsoAuthenticatorAdapter(cbTag.Callback);
				}
			}

			if (_log.IsErrorEnabled) _log.Error("{0}: SSO Tunnel unavailable.", LogTag.AUTH);
			return null;
		}

		private static string FormatRetryReason(DateTime lastRetry, TimeSpan lockoutInterval)
		{
			// The remaining wait is the end of the lockout window minus now. For example, a last
			// attempt at 10:00 UTC with a 30 minute interval, checked at 10:12, gives 0 h 18 m 0
			// s. Only the Hours, Minutes and Seconds components are formatted, so whole days do
			// not appear.
			var retryTime = (lastRetry + lockoutInterval) - DateTime.UtcNow; 

			return string.Format(Strings.Authentication_MethodLocked,
					  				      retryTime.Hours, retryTime.Minutes, retryTime.Seconds,
									          lastRetry);
		}

		/// <summary>
		/// Only integrated Windows and manually entered username/password methods are ever held
		/// back, and only when their last state is not in the exempt list and the last attempt is
		/// still inside lockoutInterval. A false result also writes the remaining-wait text into
		/// LastAuthMethodStateExplanation, which RenewToken reports. A null method is always
		/// allowed.
		/// </summary>
		public static bool CanTryNow(CachedAuthMethod method, TimeSpan lockoutInterval)
		{
			if (method == null) return true;

			if (method.AuthMethod.Type == AuthMethodType.IntegratedWindows)
			{
				if (method.LastAuthMethodState != AuthMethodStatus.Success
					&& method.LastAuthMethodState != AuthMethodStatus.UnknownLoginWarning
					&& method.LastAuthMethodState != AuthMethodStatus.InvalidWorkstation)
				{
					// For example, with a 15 minute interval and a failed attempt 5 minutes ago,
					// since is 5 minutes, so the method stays locked for about 10 more minutes.
					var since = DateTime.UtcNow - method.LastAttemptTime;
					if (since < lockoutInterval)
					{
						method.LastAuthMethodStateExplanation = FormatRetryReason(method.LastAttemptTime, lockoutInterval);
						return false;
					}
				}
			}
			else if (method.AuthMethod.Type == AuthMethodType.ManuallyEnteredUsernamePassword)
			{
				// States not listed here, such as TwoStepAuthenticationRequired or
				// PolicyForbidden, are held back within the window like any other failure.
				if (method.LastAuthMethodState != AuthMethodStatus.Success
					&& method.LastAuthMethodState != AuthMethodStatus.UnknownLoginWarning
					&& method.LastAuthMethodState != AuthMethodStatus.PasswordInvalidOnPresenceOfLockoutWarning
					&& method.LastAuthMethodState != AuthMethodStatus.TokenCreationFailed
					&& method.LastAuthMethodState != AuthMethodStatus.InvalidWorkstation
					&& method.LastAuthMethodState != AuthMethodStatus.LoginTypeChanged
					&& method.LastAuthMethodState != AuthMethodStatus.RemoteWipeRequested
					&& method.LastAuthMethodState != AuthMethodStatus.AppDisabled
					)
				{
					var since = DateTime.UtcNow - method.LastAttemptTime;
					if (since < lockoutInterval)
					{
						method.LastAuthMethodStateExplanation = FormatRetryReason(method.LastAttemptTime, lockoutInterval);
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the binding from the first method that yields one, or null. state is assigned on
		/// every return: either NotInDomain up front, or the per-method results plus the winning
		/// method type.
		/// </summary>
		public String RenewToken(ClientSessionId sessionId, Uri serviceEndpoint, IEnumerable<CachedAuthMethod> methods, bool? seenInIaDomain, out AuthState state)
		{
			List<AuthMethod> authMethodStatuses = new List<AuthMethod>();
			string binding = null;

			// This current token is passed to every Authenticate call as oldToken.
			string oldToken = _cs.GetToken(sessionId);
			
			var canContinue = true;
			// Materialized once so it can be counted and iterated repeatedly. A null sequence
			// skips the loop and produces an empty result.
			var iatMs = methods == null ? null : methods.ToList();
			AuthMethodType winningAuthMethod = AuthMethodType.None;


            bool isIaMethodAvailable = iatMs != null && iatMs.Any( m => (m.AuthMethod.Type == AuthMethodType.IntegratedWindows) );
			bool iaTunnelOnline = OutlookCallbackCache.IsCallbackRegistered(sessionId);

			// With an integrated method present, any second entry is another method: [IWA, OAuth2]
			// gives true and [IWA] gives false.
			bool hasOtherThanIa = isIaMethodAvailable ? (iatMs.Count > 1) : (iatMs != null && iatMs.Count > 0);

			// Renewal is refused up front only when an integrated method is present and none of
			// the other conditions hold. For example, [IWA] with seenInIaDomain null gives false
			// because there is no alternative, and seenInIaDomain true with no registered callback
			// also gives false. seenInIaDomain false lets the walk proceed, where the integrated
			// entry is then marked not-in-domain.
			var canTryIWA = !isIaMethodAvailable 
							|| (!seenInIaDomain.HasValue && hasOtherThanIa)
							|| (seenInIaDomain == true && iaTunnelOnline) 
							|| seenInIaDomain == false;

			if(_log.IsDebugEnabled)
			{
				_log.Debug("{0}: Token Renewal - session id: {1}, isIaMethodAvailable: {2}, seenInIaDomain: [{3}], otherThanIaAvailable: {4}, iaTunnelOnline: {5}, canContinue: {6}", 
				LogTag.AUTH, sessionId, isIaMethodAvailable, seenInIaDomain, hasOtherThanIa, iaTunnelOnline, canTryIWA);
			}

			if(canTryIWA == false)
			{
				// Every method is reported with the global NotInDomain status, and no token is
				// requested or stored.
				state = MsdAuthGlobalException.CreateAuthState(GlobalAuthStatus.NotInDomain, iatMs.Select(m => m.AuthMethod).ToList());
				return null;
			}

			if (iatMs != null && iatMs.Count > 0)
			{
				if (_log.IsDebugEnabled) _log.Debug("{0}: ---- TOKEN REISSUE START -----", LogTag.AUTH);
				// Each method adds exactly one entry to authMethodStatuses, even after a binding
				// is found, so the resulting state covers the whole list.
				foreach (var method in iatMs)
				{
					AuthMethodType type = method.AuthMethod.Type;
					if (_log.IsDebugEnabled) _log.Debug("{0}: Auth-method {1}, last tried at: {2}, reason: {3}.", LogTag.AUTH, type, method.LastAttemptTime, method.LastAuthMethodStateExplanation ?? "none logged");

					// This default remains for methods skipped because a binding already exists,
					// the walk was stopped or the user is not in the domain. Such methods are
					// still stored with this status.
					AuthMethodStatus status = AuthMethodStatus.UnknownLoginWarning;

					string statusExplanation = String.Empty;

					var shouldStoreResult = true;

					// Global Auth ...
					if(method.AuthMethod != null && method.AuthMethod.AuthStatus == AuthMethodStatus.RemoteWipeRequested)
					{
						// Remote wipe bypasses authentication for this method and is not written
						// through MarkLoginResult; only the reported status carries it.
						status = AuthMethodStatus.RemoteWipeRequested;
						
						// When remote wipe has been requested we don't wish to set everything to 'RemoteWipeRequested' because 
						// then all the 'active' settings will be toggled off and then they'll be presented to the user as 
						// such after they next authenticate in the control panel.
						if(method.AuthType == AuthMethodType.IntegratedWindows || method.AuthType == AuthMethodType.Sso)
						{
							status = AuthMethodStatus.UnknownLoginWarning;
						}

						authMethodStatuses.Add(new AuthMethod(method.AuthType, status));

						if (_log.IsDebugEnabled) _log.Debug("{0}: REMOTE WIPE has been requested. Cancelling token renewal.", LogTag.AUTH);
					}
					else // Continue with normal authentication
					{
						// Once a binding exists, or a forbidden or invalid-workstation result has
						// cleared canContinue, later methods are not attempted.
						if (canContinue && binding == null)
						{
							bool inIaDomain = seenInIaDomain == true && iaTunnelOnline;

							if (method.AuthMethod.Type == AuthMethodType.IntegratedWindows
								&& !inIaDomain)
							{
								// if user is not in the domain, don't bother
								statusExplanation = method.LastAuthMethodStateExplanation = Strings.Authentication_NotInDomain;
							}
							else if (!CanTryNow(method, AdLockoutInterval))
							{
								// The lockout text written by CanTryNow becomes this method's
								// reported explanation.
								statusExplanation = method.LastAuthMethodStateExplanation;
								shouldStoreResult = false; // The result hasn't changed
								_log.Debug("{0}: Auth method {1} skipped: [{2}], last state: {3}. LastAttempt: {4}. Time: {5}", LogTag.AUTH, method, method.LastAuthMethodStateExplanation, method.LastAuthMethodState, method.LastAttemptTime, DateTime.UtcNow);
							}
							else
							{								
								// OAuth2 and SSO get a single try. For example, a configured retry
								// count of 2 gives other methods 3 tries with up to two 30-second
								// pauses.
								int attempts = type == AuthMethodType.OAuth2 || type == AuthMethodType.Sso ? 1 : (AdRetryCount + 1);
								int tryCount = 1;

								while (attempts > 0)
								{
									try
									{
										if (_log.IsDebugEnabled) _log.Debug("{0}: Auth method {1}. Starting authentication attempt {2} of {3} ...", LogTag.AUTH, type, tryCount, attempts);
										// Decremented before the call, so attempts holds the tries
										// left after this one, which the retry check below relies
										// on.
										attempts--;
										
										NameValueCollection parameters = new NameValueCollection();
	
										// validation of values ...
										if(AuthMethod.CanHaveCredential(method.AuthType))
										{																						
											// For credential-capable methods, a LoginTypeChanged
											// or AppDisabled status already on the cached method
											// ends the attempts without calling the service. The
											// break leaves the while loop, not just the try.
											if(method.AuthMethod != null && method.AuthMethod.AuthStatus == AuthMethodStatus.LoginTypeChanged)
											{
												status = AuthMethodStatus.LoginTypeChanged;
												if (_log.IsErrorEnabled) _log.Error("{0}: The administrator has changed login type for auth method {1}.", LogTag.AUTH, type);
												break;
											}

											if(method.AuthMethod != null && method.AuthMethod.AuthStatus == AuthMethodStatus.AppDisabled)
											{
												status = AuthMethodStatus.AppDisabled;
												if (_log.IsErrorEnabled) _log.Error("{0}:  The application is disabled in the administration console. {1}.", LogTag.AUTH, type);
												break;
											}
										}
																			
										if (method.AuthType == AuthMethodType.IntegratedWindows)
										{
											// The realm comes from the cached method's extra data
											// and is sent only for integrated Windows.
											parameters["realm"] = method.AuthTypeExtra;
										}

										// Tunnels are created on each try from the current
										// thread's session, and either may be null.
										IMcAuthServiceResponse resp = _auth.Authenticate(serviceEndpoint,
																			 sessionId.Padea,
																			 method.AuthType,
																			 parameters,
																			 type == AuthMethodType.IntegratedWindows ? CreateIntegratedAuthTunnel() : null, 
																		     type == AuthMethodType.Sso ? CreateSsoAuthTunnel() : null,
																			 oldToken);

										// A response without a binding still counts as Success
										// below; because binding stays null, the next method in
										// the list is then tried.
										binding = resp != null ? resp.ApiBinding : null;
										if (_log.IsDebugEnabled) _log.Debug("{0}: Token obtained for user {1}.", LogTag.AUTH, sessionId.Padea);
										
										if (binding != null)
										{
											// Only the method that actually produced a binding
											// becomes the winner; otherwise CreateAuthState
											// receives AuthMethodType.None.
											winningAuthMethod= type;
										}

										status = AuthMethodStatus.Success;
									}
									catch (MsdAuthMethodException ex) // invalid credentials
									{
										// The failure status is taken from the method carried by
										// the exception.
										status = ex.Method.AuthStatus;

										if (ex.Method.AuthStatus == AuthMethodStatus.PolicyForbidden)
										{
											// any user can be locked out from logging into this machine, this may result in 'locked' 
											// out status... We should therefore prevent further login attempts and not positively 
											// mark the logon result.
											canContinue = false;
											_log.Error("{0}: Forbidden auth method {1}. (won't try next method) ", LogTag.AUTH, type, ex);
										}
										else if(ex.Method.AuthStatus == AuthMethodStatus.InvalidWorkstation)
										{
											// Clearing canContinue also stops retries of this
											// method, because tryAgain requires it.
											canContinue = false;
											_log.Error("{0}: Invalid IP for auth-method {1}. (won't try next method) ", LogTag.AUTH, type, ex);
										}
										else
										{
											_log.Error("{0}: Authentication failed for auth-method {1} ", LogTag.AUTH, type, ex);
										}
									}
									catch(TwoStepAuthenticationException ex)
									{
										// LoginTypeChanged and both two-step statuses fall through
										// to the retry check, which excludes them, so this method
										// stops without a pause. AppDisabled breaks directly.
										if (ex.Method.AuthStatus == AuthMethodStatus.LoginTypeChanged)
										{
											_log.Error("{0}: Admin has changed the available authentication methods ", LogTag.AUTH, ex);
											status = AuthMethodStatus.LoginTypeChanged;
										}
										else if (ex.Method.AuthStatus == AuthMethodStatus.AppDisabled)
										{
											status = AuthMethodStatus.AppDisabled;
											_log.Error("{0}:  The application is disabled in the administration console. {1}.", LogTag.AUTH, ex);
											break;
										}
										else if(ex.Method.AuthStatus == AuthMethodStatus.TwoStepAuthenticationRequired)
										{
											_log.Error("{0}: A 2-step verification code is required ", LogTag.AUTH, ex);
											status = AuthMethodStatus.TwoStepAuthenticationRequired;																				
										}
										else if(ex.Method.AuthStatus == AuthMethodStatus.TwoStepTotpAuthenticationRequired)
										{
											_log.Error("{0}: A 2-step Totp verification code is required ", LogTag.AUTH, ex);
											status = AuthMethodStatus.TwoStepTotpAuthenticationRequired;																				
										}
										else
										{
											_log.Error("{0}: unexpected authentication error ", LogTag.AUTH, ex);
										    // Unrecognized failures become TokenCreationFailed,
										    // which is retried while attempts remain.
										    status = AuthMethodStatus.TokenCreationFailed;																				
										}	
									}
									catch (Exception ex1)
									{
										_log.Error("{0}: unexpected authentication error ", LogTag.AUTH, ex1);
										status = AuthMethodStatus.TokenCreationFailed;
									}

									if (status == AuthMethodStatus.Success)
									{
										break;
									}
									else
									{
										// Retries only when the walk may continue, tries remain
										// and the status is not one that repeating the call cannot
										// change.
										bool tryAgain = canContinue && attempts > 0 && status != AuthMethodStatus.LoginTypeChanged &&
										                status != AuthMethodStatus.AppDisabled &&  status != AuthMethodStatus.TwoStepAuthenticationRequired  &&  status != AuthMethodStatus.TwoStepTotpAuthenticationRequired;
											
										if (tryAgain)
										{
											if (_log.IsDebugEnabled) _log.Debug("{0}: Failed to get token with auth-method: {1}. Sleeping for 30-secs before trying again.", LogTag.AUTH, type);
											Thread.Sleep(30 * 1000); // Sleep for 30 seconds ... then try again.
											tryCount++;
											continue;
										}

										// attempts is 0 only when every try was used; an earlier
										// stop skips this message.
										if (attempts == 0 && _log.IsDebugEnabled) _log.Debug("{0}: Failed to get token with auth-method: {1}. Exhausted {2} tries.", LogTag.AUTH, type, tryCount);
										break;
									}
								}
							}
						}

						_log.Debug("{0}: Should mark: {1}, LastAttempt: {2}", LogTag.AUTH, shouldStoreResult, method.LastAttemptTime);

						if(shouldStoreResult)
						{
							// only update the database with the logon status if not locked out of logging into this machine.
							_cs.MarkLoginResult(sessionId, method.AuthMethod, status, true); 
						}
						
						// statusExplanation stays empty unless the method was skipped for domain
						// or lockout reasons.
						authMethodStatuses.Add(new AuthMethod(method.AuthType, status) { AuthStatusExplanation = statusExplanation });
					} 
				}
				if (_log.IsDebugEnabled) _log.Debug("{0}: ---- TOKEN REISSUE END -----", LogTag.AUTH);
			}

			// Runs after the walk with every method's status, including an empty list when methods
			// was null or empty.
			_cs.DetectMissingCredential(sessionId, authMethodStatuses);
			// winningAuthMethod stays None when no method produced a binding.
			state = MsdAuthGlobalException.CreateAuthState(authMethodStatuses, winningAuthMethod);
			return binding;
		}
	}
}
