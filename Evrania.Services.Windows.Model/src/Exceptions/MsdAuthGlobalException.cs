using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Windows.Model.Exceptions
{
    /// <summary>
    /// Sign-in failed as a whole; AuthState (which may be null) is what the add-in is told.
    /// </summary>
    public class MsdAuthGlobalException : MsdAuthException
    {
        public MsdAuthGlobalException(AuthState authState)
            : base(authState == null ? "Authentication failed." : authState.GlobalStatus.ToString())
        {
            AuthState = authState;
        }

        public MsdAuthGlobalException(GlobalAuthStatus status, IEnumerable<AuthMethod> authMethods, string message)
            : base(message)
        {
            AuthState = CreateAuthState(status, authMethods);
        }

        public AuthState AuthState { get; private set; }

        /// <summary>
        /// The global status is derived from the methods; the effective method decides whether
        /// the state counts as signed in (Unknown/None: not signed in).
        /// </summary>
        public static AuthState CreateAuthState(IEnumerable<AuthMethod> methods, AuthMethodType effectiveMethodType)
        {
            return new AuthState(methods) { EffectiveMethodType = effectiveMethodType };
        }

        public static AuthState CreateAuthState(GlobalAuthStatus status, IEnumerable<AuthMethod> methods)
        {
            return new AuthState(status, methods);
        }
    }
}
