/*
 * Intercepts calls on a proxied IMsoService, turns their failures into WCF faults, renews the auth
 * token when an error calls for it, and pushes connection and auth state changes to attached
 * Outlook callback channels. Intercept waits out any renewal in progress, requires a thread-local
 * MswContext session, records the caller's callback channel, runs the call through a resettable
 * invocation and retries once if another thread changed the token meanwhile. Other failures go to
 * InterceptException, which sorts them by exception type, HTTP status and subcode and either
 * throws a fault or calls InterceptInvalidToken. InterceptInvalidToken renews the token under
 * _authLock and re-runs the invocation. _authLock serialises renewal and credential invalidation,
 * and _authState holds the last state announced to callbacks.
 */
namespace Evrania.Services.Windows.CloudClient.Api
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;

    using Castle.DynamicProxy;

    using Interfaces;
    using Interfaces.Data;
    using Interfaces.Data.Authentication;
    using Interfaces.Data.Exceptions;
    using Interfaces.Faults;

    using Logging;

    using Model;
    using Model.Configuration;
    using Model.Exceptions;

    internal class MsoServiceInterceptorApi : IMsoServiceInterceptor, IInterceptor
	{
	    private readonly ILog _log = Common.LogFactory.GetLogger<MsoServiceInterceptorApi>();

	    private readonly IPersistence _persistence;

	    private readonly IUserDiscovery _discovery;

	    private readonly IMsoServiceAuthenticator _authenticator;

	    private readonly CredentialStore _cs;

	    /// <summary>
	    /// Callback channels collected from incoming WCF calls. The set is locked on itself
	    /// whenever it is changed or copied, and a channel is removed once a call on it shows it is
	    /// disposed or aborted.
	    /// </summary>
	    private readonly HashSet<IOutlookCallback> _attachedCallbacks = new HashSet<IOutlookCallback>();

	    /// <summary>
	    /// Last auth state sent to callbacks. CheckAndNotifyAuthChange compares new states against
	    /// it with Equals, so an unchanged state is not announced again.
	    /// </summary>
	    private AuthState _authState;

	    /// <summary>
	    /// Held for a whole token renewal and for credential invalidation. SafeWait takes it only
	    /// briefly, so intercepted calls do not start while a renewal runs.
	    /// </summary>
	    private readonly object _authLock = new object();

	    /// <summary>
	    /// Static, so it is shared by every instance and read from configuration only by an
	    /// instance built while it is still unset.
	    /// </summary>
	    private static TimeSpan? _adLockoutInterval;

		public MsoServiceInterceptorApi(IPersistence persistence, IUserDiscovery discovery, IMsoServiceAuthenticator authenticator)
		{
			if (persistence == null) throw new ArgumentNullException("persistence");
			if (discovery == null) throw new ArgumentNullException("discovery");
			if (authenticator == null) throw new ArgumentNullException("authenticator");

			_persistence = persistence;
			_discovery = discovery;
			_authenticator = authenticator;
		    _cs = new CredentialStore(_persistence);

		    Initialise();
		}

        private void Initialise()
        {
            if (!_adLockoutInterval.HasValue)
            {
                var config = new ConfigMgr(_persistence, null, MstToolFeed.Instance, null);
                _adLockoutInterval = config.Read<TimeSpan>(KnownSetting.AdLockoutInterval);
            }
        }

        /// <summary>
        /// When true, every web exception that reaches InterceptException takes the token-problem
        /// path. The login-method and account-disabled checks still run first, and any other case
        /// renews the token with the message "FAKE sKey Expiry".
        /// </summary>
        public bool SimulateSkeyExpiry { get; set; }

        /// <summary>
        /// Returns the callback channel of the current WCF operation. It is null outside an
        /// operation or when the channel cannot be cast to IOutlookCallback.
        /// </summary>
        private IOutlookCallback Callback
        {
            get
            {
				OperationContext op = OperationContext.Current;
				if (op != null) 
				{
					try
					{
						return op.GetCallbackChannel<IOutlookCallback>();
					}
                    catch (InvalidCastException)
					{
						// no call back is avaliable nothing we can do.
					}
				}

				return null;
            }
        }

        /// <summary>
        /// Runs the action on each attached channel and lets no exception escape. Disposed or
        /// aborted channels are dropped, other communication errors leave the channel attached, and
        /// anything else is logged.
        /// </summary>
        private void CallbackCall(Action<IOutlookCallback> action)
        {
            // Shortcut when nothing is attached, which skips the copy.
            if (_attachedCallbacks.Count == 0) return;
            
            HashSet<IOutlookCallback> safeList;
            lock (_attachedCallbacks)
            {
                // Iterating a copy lets other threads add channels, and this loop remove them,
                // while callbacks run.
                safeList = new HashSet<IOutlookCallback>(_attachedCallbacks);
            }

            foreach (IOutlookCallback cb in safeList)
            {
                bool invalidatedCallback = false;
                try
                {
                    action.Invoke(cb);
                }
                catch (ObjectDisposedException)
                {
                    invalidatedCallback = true;
                }
                catch (CommunicationObjectAbortedException)
                {
                    invalidatedCallback = true;
                }
                catch (CommunicationException)
                {
                    // assuming transient commuication problem
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("error executing callback", ex);
                    }
                }
                
                if (invalidatedCallback)
                {
                    lock (_attachedCallbacks)
                    {
                        _attachedCallbacks.Remove(cb);
                    }
                }
            }
        }

        /// <summary>
        /// Announces AuthStateChanged on the first call or when the state differs from _authState.
        /// The last constructor argument is true only for a non-null state. If the state is null,
        /// _authState stays null and this first branch runs again on the next call.
        /// </summary>
        private void CheckAndNotifyAuthChange(AuthState state, bool isCloudServiceOnline)
        {
            if (_authState == null)
            {
                _authState = state;

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: auth state changed the first time, sending callback...", "AUTH");
                }
                
                CallbackCall(cb => cb.NotifyConnectionStateChanged(new ConnectionState(ConnectionStateEventType.AuthStateChanged, state, isCloudServiceOnline, state != null)));
            }
            else if (!_authState.Equals(state))
            {
                _authState = state;

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: auth state changed {1}, sending callback...", "AUTH", state);
                }

                CallbackCall(cb => cb.NotifyConnectionStateChanged(new ConnectionState(ConnectionStateEventType.AuthStateChanged, state, isCloudServiceOnline, state != null)));
            }
        }

	    /// <summary>
	    /// Either throws a fault or, when it renews the token, returns normally after
	    /// InterceptInvalidToken has re-run the invocation. Most cases only pick a fault or set
	    /// renewToken; a few throw an AuthenticationFault straight away.
	    /// </summary>
	    internal void InterceptException(Exception ex, IMsoService msoService, ClientSessionId sessionId, IResettableInvocation invocation)
	    {
            FaultException<McFault> fault = null;
            var renewToken = false;
            string renewTokenMsg = null;

            if (_log.IsErrorEnabled)
            {
                _log.Error("{0}: {1} ({2}), inner: {3}.", "API", ex.GetType().Name, ex.Message, ex.InnerException == null ? "<null>" : ex.InnerException.GetType().Name);
            }

	        // On a connection failure the service goes offline and its status becomes
	        // CommunicationFailure, keeping the known methods. Callbacks hear of this only on the
	        // online-to-offline transition, and the caller always gets a CommunicationError fault.
	        if (MsoServiceWebException.IsConnectionFailure(ex))
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Connection Failure.", "API");
                }

                if (msoService.IsOnline)
                {
                    msoService.IsOnline = false;
                    msoService.AuthState = new AuthState(GlobalAuthStatus.CommunicationFailure, msoService.AuthState.Methods);

                    CallbackCall(ch => ch.NotifyConnectionStateChanged(new ConnectionState(ConnectionStateEventType.ConnectivityChanged, msoService.AuthState, false, false)));
                }

                fault = McFault.CreateFault(McFault.FaultReason.CommunicationError, ex.Message);
            }
            else if (ex is System.Security.SecurityException)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Security Fault. Token marked for renewal.", "AUTH");
                }

                // A security exception is treated as an expired token and leads to renewal.
                renewTokenMsg = ex.Message;
                renewToken = true;
            }
			else
            {
                // An inner MsdAuthGlobalException reporting TenantNotServiceProvisioned ends
                // handling at once with an AuthenticationFault, before any web error is examined.
                var ele = ex.InnerException as MsdAuthGlobalException;
                if (ele != null && ele.AuthState != null)
                {
                    if (ele.AuthState.GlobalStatus == GlobalAuthStatus.TenantNotServiceProvisioned)
                    {
                        var authFault = new AuthenticationFault(new AuthState(GlobalAuthStatus.TenantNotServiceProvisioned, msoService.AuthState.Methods, LocalizationStringId.None));

                        throw new FaultException<AuthenticationFault>(authFault, "The application is disabled in the administration console.");
                    }
                }

                // CreateFrom can yield null. In that case no fault is chosen here, and the
                // fallback at the end builds one from the original exception.
                var webEx = MsoServiceWebException.CreateFrom(ex);
				if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: Handled Exception: {1}", "API", webEx == null ? "<empty>" : webEx.ToString());
                }

				if (webEx != null)
                {
					// Failures that come from a password change are never treated as token
					// problems, so they get a fault instead of a renewal.
					var authTokenProblem = !MsoServiceWebException.IsAuthFailureFromChangePassword(ex) && webEx.IsAuthTokenProblem;
                    // Not a token problem: the status and subcode pairs below are tested in order,
                    // and the first match decides the outcome.
                    if (!authTokenProblem && !SimulateSkeyExpiry)
                    {
                        if (webEx.HttpStatusCode == System.Net.HttpStatusCode.NotFound)
                        {
                            fault = McFault.CreateFault(McFault.FaultReason.NotFoundError, webEx.Message);
                        }
                        else if (webEx.HttpStatusCode == System.Net.HttpStatusCode.Unauthorized && (webEx.Subcode == (int)ApiError.Unauthorized.Subcode.AccessKeyExpired || webEx.Subcode == (int)ApiError.Unauthorized.Subcode.AccessKeyNotFoundOrInvalid))
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: Authorization Failure. Token marked for renewal.", "AUTH");
                            }

                            renewToken = true;
                            renewTokenMsg = webEx.Message;
                        }
                        else if (webEx.HttpStatusCode == System.Net.HttpStatusCode.BadRequest && webEx.Subcode == (int)ApiError.BadRequest.Subcode.RequestDateSkewed)
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: Request date is skewed.", "API");
                            }

                            // A skewed clock is reported to callbacks and to the caller. The fault
                            // reuses the methods of the last announced state, or null if none has
                            // been announced.
                            const string msg = "Device time is incorrect, please set the correct time for your region.";
                            CallbackCall(cb => cb.NotifyExceptionEvent(new ServiceExceptionEventArgsBase(new Exception(msg), GlobalAuthStatus.RequestDateSkewed)));

                            var authFault = new AuthenticationFault(new AuthState(GlobalAuthStatus.RequestDateSkewed, _authState == null ? null : _authState.Methods));
                            throw new FaultException<AuthenticationFault>(authFault, msg);
                        }
                        else if (webEx.HttpStatusCode == System.Net.HttpStatusCode.NotFound && webEx.Subcode == (int)ApiError.NotFound.Subcode.AccountNotFound)
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: User is trying to authenticate on a grid on which his account doesnt exist.", "AUTH");
                            }

                            fault = McFault.CreateFault(McFault.FaultReason.GeneralError, webEx.Message);

                        }
                        else if (webEx.HttpStatusCode == System.Net.HttpStatusCode.BadRequest && webEx.Subcode == (int)ApiError.BadRequest.Subcode.MissingCredential)
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: Missing Credentials.", "API");
                            }

                            // Missing credentials become an AuthenticationFault that carries the
                            // HTTP status description as its reason.
                            var authFault = new AuthenticationFault(new AuthState(GlobalAuthStatus.MissingCredential, _authState == null ? null : _authState.Methods));
                            throw new FaultException<AuthenticationFault>(authFault, webEx.HttpStatusDescription);
                        }
                        else if (webEx.HttpStatusCode == System.Net.HttpStatusCode.BadRequest && webEx.Subcode == (int)ApiError.BadRequest.Subcode.InvalidSearchXml)
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: Api call contains Invalid Search XML.", "API");
                            }

                            fault = McFault.CreateFault(McFault.FaultReason.InvalidSearchCriteria, webEx.Message);
                        }
                        else if (IsPasswordError(webEx))
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: Password not according to security policy.", "AUTH");
                            }

	                        fault = McFault.CreateFault(McFault.FaultReason.PasswordPolicyError, webEx.Message);
                        }
                        else
                        {
                            // Forbidden with an access-key subcode, or NotFound, becomes an
                            // AuthenticationError; everything else becomes a GeneralError. This
                            // fault carries the whole webEx.ToString() text, while the others
                            // carry only Message.
                            var invalidToken = webEx.HttpStatusCode == System.Net.HttpStatusCode.Forbidden && (webEx.Subcode == (int)ApiError.Forbidden.Subcode.AccessKeyExpired || webEx.Subcode == (int)ApiError.Forbidden.Subcode.AccessKeyMissing || webEx.Subcode == (int)ApiError.Forbidden.Subcode.AccessKeyNotFoundOrInvalid)
                                               || webEx.HttpStatusCode == System.Net.HttpStatusCode.NotFound; // Handle the special case where exch engine gets access denied

                            var errorReason = invalidToken
								? McFault.FaultReason.AuthenticationError
								: McFault.FaultReason.GeneralError;

                            fault = McFault.CreateFault(errorReason, webEx.ToString());
                        }
                    }
                    else
                    {
                        // Token problem, or simulated expiry: two subcodes invalidate the stored
                        // credentials and throw instead of renewing. A login-method change keeps
                        // sensitive data, while a disabled account, reported as a remote wipe,
                        // deletes it.
                        if (webEx.HttpStatusCode == System.Net.HttpStatusCode.Unauthorized && webEx.Subcode == (int)ApiError.Unauthorized.Subcode.LoginMethodChanged)
                        {
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error("{0}{1}", "AUTH", "The administrator has changed the login method. User credentials will be invalidated.");
                            }

                            InvalidateUserCredentials(msoService, sessionId, AuthMethodStatus.UnableToAuthenticateUser, false);
                            
                            var authFault = new AuthenticationFault(new AuthState(GlobalAuthStatus.LoginMethodChanged, msoService.AuthState.Methods, LocalizationStringId.AuthenticationWarning_LoginMethodChanged));
                            throw new FaultException<AuthenticationFault>(authFault, "The administrator has changed the login method. User credentials will be invalidated.");
                        }

                        if (webEx.HttpStatusCode == System.Net.HttpStatusCode.Unauthorized && webEx.Subcode == (int)ApiError.Unauthorized.Subcode.AccountDisabled)
                        {
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error("{0}{1}", "AUTH", "The administrator has requested a remote wipe. User credentials and other sensitive data will be invalidated.");
                            }

                            InvalidateUserCredentials(msoService, sessionId, AuthMethodStatus.AccountIsDisabled, true);
                            
                            // The sender fault code is named after MissingCredential, so the
                            // client sees the wipe as missing credentials.
                            var authFault = new AuthenticationFault(new AuthState(GlobalAuthStatus.MissingCredential, msoService.AuthState.Methods, LocalizationStringId.AuthenticationWarning_LoginMethodChanged));

                            throw new FaultException<AuthenticationFault>(authFault, "The administrator has requested a remote wipe. User credentials and other sensitive data will be invalidated.", FaultCode.CreateSenderFaultCode(GlobalAuthStatus.MissingCredential.ToString(), string.Empty));

                        }

                        // Every other token problem leads to renewal.
                        renewToken = true;

                        if (SimulateSkeyExpiry)
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("FAKE sKey Expiry. Token marked for renewal.");
                            }

                            renewTokenMsg = "FAKE sKey Expiry";
                        }
                        else
                        {
                            renewTokenMsg = webEx.Message;
                        }
                    }
                }
            }

            if (renewToken)
            {
                // An active MsoServiceCallContext means this call path is already inside a
                // renewal. Renewing again could recurse, so the failure becomes a GeneralError
                // fault instead.
                var invokedWithinMsoServiceContext = MsoServiceCallContext.Current != null;
                if (invokedWithinMsoServiceContext)
                {
                    fault = McFault.CreateFault(McFault.FaultReason.GeneralError, "auth token was recovered once and immediately expired, " + renewTokenMsg);
                }
                else
                {
                    using (new MsoServiceCallContext())
                    {
                        // Renewal needs a session context. One is created for sessionId only when
                        // none is current, and it is disposed afterwards.
                        if (TlsContext<MswContext>.Current == null)
                        {
                            using (new MswContext(sessionId))
                            {
                                InterceptInvalidToken(sessionId, invocation, msoService);
								return;
                            }	
                        }

                        InterceptInvalidToken(sessionId, invocation, msoService);
                    }

					return;
                }
            }
            else
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Exception did not trigger Token renewal.");
                }
            }

            // Fallback when no branch chose a fault. For a thread abort, the abort state supplies
            // the fault reason; any other exception gives a GeneralError with its message.
            if (fault == null)
            {
	            var te = ex as ThreadAbortException;
	            fault = te != null ? McFault.CreateFault((McFault.FaultReason)te.ExceptionState, "LFS thread was aborted.") : McFault.CreateFault(McFault.FaultReason.GeneralError, ex.Message);
            }

		    throw fault;
	    }

        /// <summary>
        /// True for 401 with PasswordExpired, or for 400 with one of four password subcodes. For
        /// example, 400 with CannotReuseOldPassword gives true, while any 403 gives false.
        /// </summary>
        private bool IsPasswordError(MsoServiceWebException webEx)
        {
            if (webEx.HttpStatusCode == System.Net.HttpStatusCode.Unauthorized &&
                webEx.Subcode == (int)ApiError.Unauthorized.Subcode.PasswordExpired)
            {
                return true;
            }

            if (webEx.HttpStatusCode != System.Net.HttpStatusCode.BadRequest)
            {
                return false;
            }

            // Only reached for 400 responses, so the subcode is read as a BadRequest subcode.
            switch ((ApiError.BadRequest.Subcode)webEx.Subcode)
            {
                case ApiError.BadRequest.Subcode.NotAllowedToChangePassword:
                case ApiError.BadRequest.Subcode.InvalidPasswordField:
                case ApiError.BadRequest.Subcode.CannotReuseOldPassword:
                case ApiError.BadRequest.Subcode.PasswordNotComplexEnough: 
                    return true;
            }

            return false;
        }

        /// <summary>
        /// If the lock is free it is released at once. If another thread holds it, this blocks
        /// until the renewal ends and then releases it, so calls run concurrently but never begin
        /// during a renewal. Monitor is re-entrant, so a thread that already holds the lock passes
        /// straight through.
        /// </summary>
        private void SafeWait()
        {
            var waitLock = !Monitor.TryEnter(_authLock);
            if (waitLock)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: authentication in progress, waiting...", "AUTH");
                }
				
				Monitor.Enter(_authLock);
				
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: proceeding call...", "AUTH");
                }

                Monitor.Exit(_authLock);
            }
            else
            {
                Monitor.Exit(_authLock);
            }
        }

        private void InvalidateUserCredentials(IMsoService msoService, ClientSessionId sessionId, AuthMethodStatus authMethodStatus, bool deleteSensitiveData)
        {
            // The same lock as renewal, so invalidation and token renewal never overlap.
            // Re-entering from inside InterceptInvalidToken is allowed because Monitor is
            // re-entrant.
            lock (_authLock)
            {
                _cs.InvalidateUserCredentials(msoService, sessionId, null, authMethodStatus, deleteSensitiveData);
            }
        }

        public void Intercept(IInvocation invocation)
		{
		    // Must come before the call runs, so that a token being renewed elsewhere is in place
		    // first.
		    SafeWait();

			var msoService = invocation.InvocationTarget as IMsoService;
			if (msoService == null) 
			{
				throw new ApplicationException("msoService is null");
			}
            
			// Stamped before the session check, so a call that is then rejected still updates the
			// time.
			msoService.LastCallTimeUtc = DateTime.UtcNow;

            // The session comes from the thread-local MswContext, which callers must set up before
            // using the service.
            var sessionId = TlsContext<MswContext>.Current == null ? null : TlsContext<MswContext>.Current.SessionId;
			if (sessionId == null) 
			{
				throw new ApplicationException("no session context, create " + typeof(MswContext) + " for service calls");
			}

            // Registering the caller's channel lets later state changes reach it. The set ignores
            // an instance that is already present.
            if (Callback != null)
            {
                lock (_attachedCallbacks)
                {
                    _attachedCallbacks.Add(Callback);
                }
            }

		    // The wrapper lets a failed invocation be reset and run again, either here or inside
		    // InterceptInvalidToken.
		    IResettableInvocation invocationContainer = new ResettableInvocation(invocation);

		    try
			{
			    // A snapshot of the token. If the call fails and the token has meanwhile changed
			    // to a non-null value, another thread renewed it, so the call is retried once. A
			    // second failure goes to the outer catch.
			    var tokenAtInterception = msoService.Token;
                try
                {
                    invocationContainer.Proceed();
                }
                catch 
                {
                    if (msoService.Token != null && tokenAtInterception != msoService.Token)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("call failed, but tokens are now different, retrying the call...");
                        }

                        // we assume that some other thread has recovered the token since that last exception
                        invocationContainer.Reset();
                        invocationContainer.Proceed();
                    }
                    else
                    {
                        throw;
                    }
                }
                // A successful call on an offline service marks it online again and tells
                // callbacks about it.
                if (msoService.IsOnline == false)
                {
                    msoService.IsOnline = true;
                    CallbackCall(ch => ch.NotifyConnectionStateChanged(new ConnectionState(ConnectionStateEventType.ConnectivityChanged, msoService.AuthState, true, false)));
                }
			}
			catch (Exception ex)
			{
                // Either throws a fault or returns after a renewal has re-run the invocation.
                InterceptException(ex, msoService, sessionId, invocationContainer);
			}
		    finally
            {
                // Runs on success and on failure alike, so any auth state change made during the
                // call is announced.
                CheckAndNotifyAuthChange(msoService.AuthState, msoService.IsOnline);
			}
        }

        /// <summary>
        /// Renews the token for a failed call, or reuses one that another thread has just renewed,
        /// and then re-runs the invocation. The lock is held through discovery, renewal and the
        /// retried call, and it is released in the finally block after the resulting state is
        /// announced.
        /// </summary>
        private void InterceptInvalidToken(ClientSessionId sessionId, IResettableInvocation invocation, IMsoService msoService)
        {
            // Taken before waiting on the lock, so that a token replaced by another thread during
            // the wait can be detected.
            var invalidToken = msoService.Token;

            try
            {
                Monitor.Enter(_authLock);

                if (invalidToken == msoService.Token)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: reissuing token...", "AUTH");
                    }

                    AuthState authState = null;
                    string newToken;
                    try
                    {
                        // User discovery is refreshed and cached before renewal, so the cached
                        // methods read next are current.
                        _discovery.DiscoverAndCache(msoService, _persistence, sessionId);
                        var availableMethods = _cs.GetCachedMethods(sessionId);

                        var seenInDomain = _cs.GetSeenInDomain(sessionId);
                        newToken = _authenticator.RenewToken(sessionId, msoService.EndpointAddress, availableMethods, seenInDomain, out authState);

                        msoService.AuthState = authState;
                        // If the login method changed, the stored token is discarded in memory and
                        // in the credential store.
                        if (authState != null && authState.GlobalStatus == GlobalAuthStatus.LoginMethodChanged)
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: Administrator changed login method. Resetting stored token.", "AUTH");
                            }

                            msoService.Token = null;
                            _cs.DropToken(sessionId);
                        }
                        else if (authState != null && authState.GlobalStatus == GlobalAuthStatus.UnauthorisedAccess)
                        {
                            InvalidateUserCredentials(msoService, sessionId, AuthMethodStatus.AccountIsDisabled, true);
                        }
					}
                    catch (MsdAuthGlobalException ex)
                    {
                        // The exception's state is recorded before rethrowing, so the finally
                        // block announces it.
                        msoService.AuthState = ex.AuthState;
                        if (msoService.AuthState == null)
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: Null AuthState in  MsoServiceInterceptor - catch (MsdAuthGlobalException ex).", "AUTH");
                            }
                        }

                        throw;
                    }
                        
                    if (newToken != null)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("{0}: token reissued.", "AUTH");
                        }

                        msoService.Token = newToken;
                        // The new token is persisted, and the effective state is then recalculated
                        // from the store for the token's auth method.
                        _cs.SaveToken(sessionId, newToken);
                        msoService.AuthState = _cs.CalculateEffectiveAuthState(sessionId, msoService.TokenAuthMethodType);
                        // A null invocation renews the token without re-running any call.
                        if (invocation != null)
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: proceeding invocation.", "AUTH");
                            }

                            invocation.Reset();
                            invocation.Proceed();
                        }
                    }
                    else
                    {
                        if (authState == null)
                        {
                            if(_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: Null AuthState in  MsoServiceInterceptor throw new MsdAuthGlobalException(authState).", "AUTH");
                            }
                        }

                        // Renewal produced no token, so the failure is raised with whatever state
                        // came back, which may be null.
                        throw new MsdAuthGlobalException(authState);
                    }
                }
                else
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: token renewed by another thread, reusing it here.", "AUTH");
                    }

                    // Another thread renewed the token while this one waited, so the call is
                    // simply re-run with the newer token.
                    if (invocation != null)
                    {
                        invocation.Reset();
                        invocation.Proceed();
                    }
                }
            }
            finally
             {
                 if (msoService.AuthState == null)
                 {
                     if (_log.IsDebugEnabled)
                     {
                         _log.Debug("{0}: Null AuthState in MsoServiceInterceptor.", "AUTH");
                     }
                 }

                 // The state is announced while the lock is still held, and the lock is released
                 // last.
                 CheckAndNotifyAuthChange(msoService.AuthState, msoService.IsOnline);
                 Monitor.Exit(_authLock);
            }
        }
    }
}
