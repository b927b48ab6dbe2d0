using System;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// One sign-in method as cached per user and workspace by IPersistence: the method, the
    /// credential kept for it and the result of its last attempt.
    /// </summary>
    public class CachedAuthMethod
    {
        public CachedAuthMethod(AuthMethodType authType, string authTypeExtra, bool isEnabled, string login, string password,
                                DateTime lastAttemptTime, AuthMethodStatus lastAuthMethodState, string lastAuthMethodStateExplanation)
        {
            AuthType = authType;
            AuthTypeExtra = authTypeExtra;
            IsEnabled = isEnabled;
            Login = login;
            Password = password;
            LastAttemptTime = lastAttemptTime;
            LastAuthMethodState = lastAuthMethodState;
            LastAuthMethodStateExplanation = lastAuthMethodStateExplanation;
        }

        public AuthMethodType AuthType { get; set; }

        public string AuthTypeExtra { get; set; }

        public bool IsEnabled { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public DateTime LastAttemptTime { get; set; }

        public AuthMethodStatus LastAuthMethodState { get; set; }

        public string LastAuthMethodStateExplanation { get; set; }

        /// <summary>
        /// The method as the add-in sees it, with the state of its last attempt.
        /// </summary>
        public AuthMethod AuthMethod
        {
            get
            {
                return new AuthMethod(AuthType, LastAuthMethodState, AuthTypeExtra)
                {
                    AuthStatusExplanation = LastAuthMethodStateExplanation
                };
            }
        }

        public override string ToString()
        {
            return AuthMethod.ToString();
        }
    }
}
