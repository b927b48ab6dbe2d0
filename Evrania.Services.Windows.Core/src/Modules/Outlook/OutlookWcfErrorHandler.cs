/*
 * Turns exceptions thrown by Outlook service operations into typed SOAP faults and logs them,
 * working as a WCF error handler that also registers itself as a service behavior.
 * ApplyDispatchBehavior adds this one instance to every channel dispatcher of the host, so WCF
 * calls ProvideFault and HandleError for errors on all endpoints. ProvideFault maps the
 * authentication exception types to FaultException<AuthenticationFault> carrying an AuthState,
 * passes existing FaultExceptions through unchanged, and wraps any other non-null error in
 * FaultException<MswFault>. HandleError only logs and reports whether the error counts as handled;
 * the logger is the only state the two methods share.
 */
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Evrania.Logging;
using Evrania.Services.Windows.CloudClient.Api.Authentication;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Faults;
using Evrania.Services.Windows.Model.Exceptions;

namespace Evrania.Services.Windows.Core.Modules.Outlook
{
    public class OutlookWcfErrorHandler : IErrorHandler, IServiceBehavior
    {
        /// <summary>
        /// One logger per handler instance; because the same instance is added to every dispatcher,
        /// all endpoints write through it.
        /// </summary>
        private readonly ILog _log = LogFactory.GetLogger(typeof(OutlookWcfErrorHandler));

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            FaultException faultException = null;

            // This message-only entry is written only when debug logging is enabled, even though
            // it is logged at Error level; the authentication branches below log again on their
            // own.
            if (_log.IsDebugEnabled)
            {
                _log.Error("wrapping error as fault: {0}", error.Message);
            }

            // Types are tested top to bottom and the first match wins, so an exception that
            // matches more than one type takes the earlier branch.
            if (error is MsdAuthGlobalException)
            {
                // A global authentication error already carries a complete AuthState, which is
                // sent as is; ToString is logged so the stack trace is kept.
                var msdError = (MsdAuthGlobalException)error;

                FaultException<AuthenticationFault> authFaultException =
                    new FaultException<AuthenticationFault>(new AuthenticationFault(msdError.AuthState),
                        msdError.Message);

                _log.Error(msdError.ToString());

                faultException = authFaultException;
            }
            else if (error is TwoStepAuthenticationException)
            {
                var authError = (TwoStepAuthenticationException)error;

                // This switch has no default, so any method status not listed stays Unknown; for
                // example TwoStepVerificationRequired, which the MsdAuthMethodException branch
                // maps, becomes Unknown here.
                GlobalAuthStatus status = GlobalAuthStatus.Unknown;
                switch (authError.Method.AuthStatus)
                {
                    case AuthMethodStatus.Success:
                        status = GlobalAuthStatus.Success;
                        break;
                    case AuthMethodStatus.MaxLoginAttemptsReached:
                        status = GlobalAuthStatus.MaxLoginAttemptsReached;
                        break;
                    case AuthMethodStatus.UserNotFound:
                        status = GlobalAuthStatus.UserNotFound;
                        break;
                    case AuthMethodStatus.PasswordExpired:
                        status = GlobalAuthStatus.PasswordExpired;
                        break;
                    case AuthMethodStatus.PasswordRequired:
                        status = GlobalAuthStatus.PasswordRequired;
                        break;
                    case AuthMethodStatus.PasswordChangeRequired:
                        status = GlobalAuthStatus.PasswordChangeRequired;
                        break;
                    case AuthMethodStatus.UserIsDisabled:
                        status = GlobalAuthStatus.UserIsDisabled;
                        break;
                    case AuthMethodStatus.AuthTypeLockedOut:
                        status = GlobalAuthStatus.AuthTypeLockedOut;
                        break;
                    case AuthMethodStatus.InitialClientRegistrantionRequired:
                        status = GlobalAuthStatus.InitialClientRegistrationRequired;
                        break;
                    case AuthMethodStatus.TokenExpired:
                        status = GlobalAuthStatus.TokenExpired;
                        break;
                }

                // The state lists only the failing method, is flagged as two-step, and takes its
                // registration URL from the exception's HelpLink.
                AuthState authState = new AuthState(status, new AuthMethod[] { authError.Method });
                authState.IsTwoStepAuthentication = true;
                authState.RegistrationUrl = authError.HelpLink;

                // The delivery method and address are copied only when a binding exists and its
                // code is a defined VerificationCodeDeliveryMethod member; otherwise both fields
                // stay unset rather than holding an out-of-range enum value.
                if ((authError.ApiBinding != null) &&
                    Enum.IsDefined(typeof(VerificationCodeDeliveryMethod), authError.ApiBinding.AuthenticationCodeDeliveryMethod))
                {
                    authState.VerificationCodeDeliveryMethod = (VerificationCodeDeliveryMethod)authError.ApiBinding.AuthenticationCodeDeliveryMethod;
                    authState.VerificationCodeDeliveryAddress = authError.ApiBinding.AuthenticationCodeDeliveryAddress;
                }

                _log.Error(authError.Message);

                faultException =
                    new FaultException<AuthenticationFault>(new AuthenticationFault(authState), authError.Message);
            }
            else if (error is LegacySingleStepAuthenticationException)
            {
                var authError = (LegacySingleStepAuthenticationException)error;
                // The legacy single-step case always reports UnsupportedAuthType, whatever status
                // the method itself carries.
                AuthState authState = new AuthState(GlobalAuthStatus.UnsupportedAuthType, new AuthMethod[] { authError.Method });
                _log.Error(authError.Message);
                faultException = new FaultException<AuthenticationFault>(new AuthenticationFault(authState), authError.Message);
            }
            else if (error is MsdAuthMethodException)
            {
                var authError = (MsdAuthMethodException)error;

                GlobalAuthStatus status;

                // Several statuses, such as PasswordChangeRequired, UserIsDisabled,
                // AuthTypeLockedOut and TokenExpired, are mapped in both switches, while others
                // differ; Success, for instance, falls to the default and becomes Unknown here.
                switch (authError.Method.AuthStatus)
                {
                    case AuthMethodStatus.TwoStepVerificationRequired:
                        status = GlobalAuthStatus.TwoStepVerificationRequired;
                        break;

                    case AuthMethodStatus.IncorrectVerificationCode:
                        status = GlobalAuthStatus.IncorrectVerficationCode;
                        break;

                    case AuthMethodStatus.PasswordChangeRequired:
                        status = GlobalAuthStatus.PasswordChangeRequired;
                        break;

                    case AuthMethodStatus.NewUserRegistrationRequired:
                        status = GlobalAuthStatus.NewUserRegistrationRequired;
                        break;

                    case AuthMethodStatus.PasswordComplexityInvalid:
                        status = GlobalAuthStatus.PasswordComplexityInvalid;
                        break;

                    case AuthMethodStatus.ReCaptchaRequired:
                        status = GlobalAuthStatus.ReCaptchaRequired;
                        break;

                    case AuthMethodStatus.UserIsDisabled:
                        status = GlobalAuthStatus.UserIsDisabled;
                        break;

                    case AuthMethodStatus.AuthTypeLockedOut:
                        status = GlobalAuthStatus.AuthTypeLockedOut;
                        break;

                    case AuthMethodStatus.ReCaptchaFailed:
                        status = GlobalAuthStatus.ReCaptchaFailed;
                        break;

                    case AuthMethodStatus.ReCaptchaFailedTooManyAttempts:
                        status = GlobalAuthStatus.ReCaptchaFailedTooManyAttempts;
                        break;

                    case AuthMethodStatus.ChallengeResponseRequired:
                        status = GlobalAuthStatus.ChallengeResponseRequired;
                        break;

                    case AuthMethodStatus.ChallengeResponseNotMatch:
                        status = GlobalAuthStatus.ChallengeResponseNotMatch;
                        break;

                    case AuthMethodStatus.KnowledgeBasedQuestionsRequired:
                        status = GlobalAuthStatus.KnowledgeBasedQuestionsRequired;
                        break;

                    case AuthMethodStatus.TokenExpired:
                        status = GlobalAuthStatus.TokenExpired;
                        break;

                    default:
                        status = GlobalAuthStatus.Unknown;
                        break;
                }

                AuthState authState = new AuthState(status, new AuthMethod[] { authError.Method });
                _log.Error(authError.Message);
                faultException = new FaultException<AuthenticationFault>(new AuthenticationFault(authState), authError.Message);
            }
            else if (error is FaultException)
            {
                // An existing fault is sent unchanged, keeping its own detail type and action.
                faultException = (FaultException)error;
            }
            else if (error != null)
            {
                // Flatten merges nested aggregates, but the fault text below is then the flattened
                // aggregate's own Message, not the message of any inner exception.
                if (error is AggregateException)
                {
                    error = ((AggregateException)error).Flatten();
                }

                FaultException<MswFault> msdGlobalFaultException =
                    new FaultException<MswFault>(new MswFault(error.Message), error.Message);
                faultException = msdGlobalFaultException;
            }

            // Only a null error reaches this point without a fault, and then the fault passed in
            // by reference is left untouched.
            if (faultException == null)
            {
                return;
            }

            // The reply is built for the caller's message version and uses the fault's own Action.
            MessageFault messageFault = faultException.CreateMessageFault();
            fault = Message.CreateMessage(version, messageFault, faultException.Action);
        }

        /// <summary>
        /// Returning false for faults leaves them to WCF's normal processing; returning true for
        /// everything else marks the error as handled.
        /// </summary>
        public bool HandleError(Exception error)
        {
            if (error is FaultException)
            {
                return false;
            }

            // SQL errors get a dedicated entry with only the message text.
            var sqlError = error as SqlException;
            if (sqlError != null)
            {
                _log.Error("failed to communicate with ms sql server, error message: {0}", error.Message);
            }
            else
            {
                // Communication exceptions are not logged at all; every other error is logged
                // together with the exception object.
                var communicationException = error as CommunicationException;
                if (communicationException == null)
                {
                    _log.Error("contract error", error);
                }
            }

            return true;
        }

        /// <summary>
        /// No validation is done, so any service description is accepted.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        /// <summary>
        /// The behavior needs no binding parameters, so the collection is left as is.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints,
            BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// WCF calls this when the behavior is in the host's description, which is what makes
        /// ProvideFault and HandleError run.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
            {
                // The same instance is added to each dispatcher, so no per-endpoint state exists.
                dispatcher.ErrorHandlers.Add(this);
            }
        }
    }
}
