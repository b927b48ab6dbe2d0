/*
 * Translates exceptions raised by service calls into the ServiceAgentException hierarchy, so
 * callers handle one family of types chosen by the fault's detail. It also maps authentication
 * status codes to user-facing title and message text. From tests the incoming exception in a fixed
 * order: already translated, authentication fault, call fault, proxy fault, timeout, aggregate,
 * other communication error, then anything else. The message helpers build an unthrown exception
 * for a GlobalAuthStatus through GetAuthenticationException and read its INotifiedException text.
 * When the mapped type lacks that interface, they fall back to the generic authentication display
 * message.
 */
using System;
using System.ServiceModel;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Faults;
using Resources = Evrania.Services.Outlook.Assets.Resources;

// ReSharper disable CheckNamespace

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    public static class ServiceAgentExceptionFactory
    {
        /// <summary>
        /// Prefix written at the start of authentication-related log entries.
        /// </summary>
        private const string IDENTITY_TAG = "AUTH";

        private static readonly ILog _log = Log.Default.GetLogger(typeof(ServiceAgent));

        /// <summary>
        /// Supplies a placeholder call name, so the resulting exception's message reads
        /// "unidentified call" instead of carrying no caller.
        /// </summary>
        public static ServiceAgentException From(Exception ex)
        {
            return From("unidentified call", ex);
        }

        /// <summary>
        /// The order of checks matters: FaultException&lt;T&gt; derives from FaultException, which
        /// derives from CommunicationException. If the typed fault branches came after the
        /// CommunicationException branch, every fault would become
        /// ServiceAgentCloudCommunicationException. Unless a branch says otherwise, call becomes
        /// the new exception's message and ex its inner exception.
        /// </summary>
        public static ServiceAgentException From(string call, Exception ex)
        {
            if (ex == null)
            {
                // Even a null exception yields a result, never null. With call also null, the
                // message reads "unspecified exception from unknown caller".
                return new ServiceAgentUnknownException(String.Format("unspecified exception from {0}", call ?? "unknown caller"));
            }

            if (ex is ServiceAgentException)
                return (ServiceAgentException) ex;                // pass on this already processed exception

            if (ex is FaultException<AuthenticationFault>)
            {
                var fAuth = ex as FaultException<AuthenticationFault>;
                // Without both the detail and its AuthState there is no status to switch on, so
                // the else branch returns the generic authentication failure.
                if (fAuth.Detail != null && fAuth.Detail.AuthState != null)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: AuthenticationFault from {1},  Global Status: {2}, Effective method: {3}", IDENTITY_TAG, call, fAuth.Detail.AuthState.GlobalStatus, fAuth.Detail.AuthState.EffectiveMethodType);
                    switch (fAuth.Detail.AuthState.GlobalStatus)
                    {
                        case GlobalAuthStatus.NoNetwork:
                            return new ServiceAgentNoNetworkException(call, ex);
                        case GlobalAuthStatus.CloudNotFound:
                            return new ServiceAgentCloudNotFoundException(call, ex);
                        case GlobalAuthStatus.AccountNotConfigured:
                            return new ServiceAgentAccountNotConfiguredException(call, ex);
                        case GlobalAuthStatus.NotFromValidIp:
                            return new ServiceAgentNotFromValidIpException(call, ex);
                        case GlobalAuthStatus.AuthenticationMethodsMissing:
                            return new ServiceAgentAuthenticationMethodsMissingException(call, ex);
                        // Both login-method-invalid statuses share the credentials-invalid type.
                        case GlobalAuthStatus.PrimaryLoginMethodIsInvalid:
                        case GlobalAuthStatus.LoginMethodIsInvalid:
                            return new ServiceAgentCredentialsInvalidException(call, ex);
                        case GlobalAuthStatus.LoginMethodRequiresConfiguration:
                            return new ServiceAgentCredentialsMissingException(call, ex);
                        // These three statuses share a target type with
                        // LoginMethodRequiresConfiguration above: all four produce
                        // ServiceAgentCredentialsMissingException.
                        case GlobalAuthStatus.SecondaryLoginMethodIsInvalid:
                        case GlobalAuthStatus.EffectiveLoginMethodIsInvalid:
                        case GlobalAuthStatus.EffectiveLoginMethodInvalidOnIpError:
                            return new ServiceAgentCredentialsMissingException(call, ex);
                        case GlobalAuthStatus.AdministratorChangedLoginMethod:
                            return new ServiceAgentAdministratorChangedLoginMethodException(call, ex);
                        case GlobalAuthStatus.RemoteWipeMethod:
                            return new ServiceAgentRemoteWipeMethodException(call, ex);
                        case GlobalAuthStatus.DateSkewed:
                            return new ServiceAgentDateSkewedException(call, ex);
                        case GlobalAuthStatus.AccountForbidden:
                            return new ServiceAgentAccountForbiddenException(call, ex);
                        // Client-side and cloud-side call failures both surface as the same
                        // cloud-call-failed type.
                        case GlobalAuthStatus.ClientCallFailed:
                        case GlobalAuthStatus.CloudCallFailed:
                            return new ServiceAgentCloudCallFailedException(call, ex);
                        case GlobalAuthStatus.EndOfLifeEvent:
                            // This branch passes the fault's own message instead of the call name.
                            // ServiceAgentEndOfLifeException shows Message as its display, alert
                            // and status text, so that message is what the user sees.
                            return new ServiceAgentEndOfLifeException(ex.Message, ex);
                        case GlobalAuthStatus.AddInDisabled:
                            // The fault message is used only when call is null.
                            return new ServiceAgentApplicationDisabledException(call ?? ex.Message, ex);
                        default:
                            // Any status not listed above lands here and is logged at error level
                            // before the generic authentication failure is returned.
                            if (_log.IsErrorEnabled)
                                _log.Error(String.Format("unrecognised authentication fault {0} from {1}", ex.GetType().ToString(), call));
                            return new ServiceAgentAuthenticationFailedException(call, ex);
                    }
                }
                else
                {
                    if (_log.IsErrorEnabled)
                        _log.Error(String.Format("authentication fault from {0} with empty detail or authstate!", call));
                    return new ServiceAgentAuthenticationFailedException(call, ex);
                }
            }

            if (ex is FaultException<McFault>)
            {
                var fCall = ex as FaultException<McFault>;
                if (fCall.Detail != null)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug(String.Format("call fault from {0} with reason as {1}", call, fCall.Detail.Reason));
                    // Critical faults are split further by their message text in
                    // CreateCriticalFaultException.
                    switch (fCall.Detail.Reason)
                    {
                        case McFault.FaultReason.NoNetwork:
                            return new ServiceAgentNoNetworkException(call, ex);
                        case McFault.FaultReason.CriticalFault:
                            return CreateCriticalFaultException(call, ex);
                        case McFault.FaultReason.Forbidden:
                            return new ServiceAgentCloudCallForbiddenException(call, ex);
                        case McFault.FaultReason.Expired:
                            return new ServiceAgentDataExpiredException(call, ex);
                        case McFault.FaultReason.NotFound:
                            return new ServiceAgentDataNotFoundException(call, ex);
                        case McFault.FaultReason.MissingPassword:
                            return new ServiceAgentBadPasswordException(call, ex);
                        case McFault.FaultReason.MuseSearchCriticalFault:
                            return new ServiceAgentMuseException(call, ex);
                        // The default label shares the Unknown case body, so any reason not listed
                        // becomes ServiceAgentUnknownException.
                        default:
                        case McFault.FaultReason.Unknown:
                            return new ServiceAgentUnknownException(call, ex);
                    }
                }
                else
                {
                    // A call fault with no detail cannot be classified and is treated the same as
                    // an Unknown reason.
                    if (_log.IsErrorEnabled)
                        _log.Error(String.Format("call fault from {0} with empty detail!", call));
                    return new ServiceAgentUnknownException(call, ex);
                }
            }

            if (ex is FaultException<WebProxyFault>)
            {
                var fProxy = ex as FaultException<WebProxyFault>;
                if (fProxy.Detail != null)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug(String.Format("proxy fault from {0} with reason as {1}", call, fProxy.Detail.State));
                    switch (fProxy.Detail.State)
                    {
                        case WebProxyFault.ValidationState.CannotConnect:
                            return new ServiceAgentProxyConnectionFailedException(call, ex);
                        case WebProxyFault.ValidationState.ConnectionTimedOut:
                            return new ServiceAgentProxyConnectionTimeoutException(call, ex);
                        case WebProxyFault.ValidationState.NameResolutionFailure:
                            return new ServiceAgentProxyNameResolutionFailureException(call, ex);
                        case WebProxyFault.ValidationState.AuthenticationFailed:
                            return new ServiceAgentProxyAuthenticationFailedException(call, ex);
                        case WebProxyFault.ValidationState.TrustFailure:
                            return new ServiceAgentProxyTrustFailedException(call, ex);
                        // Any state not listed, including None, becomes the unknown-proxy type.
                        default:
                        case WebProxyFault.ValidationState.None:
                            return new ServiceAgentProxyUnknownException(call, ex);
                    }
                }
                else
                {
                    // Without detail, the base proxy type is returned; its display text is the
                    // general web-proxy error rather than the unknown-proxy text.
                    if (_log.IsErrorEnabled)
                        _log.Error(String.Format("proxy fault from {0} with empty detail!", call));
                    return new ServiceAgentProxyException(call, ex);
                }
            }

            // TimeoutException is not a CommunicationException, so without this check a channel
            // timeout would fall through to ServiceAgentUnknownException.
            if (ex is TimeoutException)
                return new ServiceAgentChannelTimeoutException(call, ex);

            if (ex is AggregateException)
            {
                // Each inner exception is logged one by one, and the aggregate itself becomes the
                // inner exception of an unknown-error result.
                _log.Error("aggregate exception returned on call {0}", call);
                var aEx = ex as AggregateException;
                foreach (var inex in aEx.InnerExceptions)
                {
                    _log.Error("inner exception", inex);
                }
                aEx.Flatten();
                return new ServiceAgentUnknownException(call, aEx);
            }

            if (ex is CommunicationException)
            {
                //WCF: The status may be included as a component (for example, “UnauthorizedAccess”), but not the complete value. The format of the name when included as a component is a local name without any URL or schema prefix.
                var faultEx = (ex as FaultException);
                // Only a FaultException carries a Code; other communication errors go straight to
                // the generic result. The sub-code name is parsed as a GlobalAuthStatus, so a
                // sub-code named RemoteWipeMethod is logged as a wipe request. Every path through
                // this block still returns ServiceAgentCloudCommunicationException.
                if (faultEx != null && faultEx.Code != null && faultEx.Code.SubCode != null)
                {
                    string faultCodeName = faultEx.Code.SubCode.Name;
                    GlobalAuthStatus globalAuthStatus;
                    if (Enum.TryParse(faultCodeName, out globalAuthStatus))
                    {
                        if (globalAuthStatus == GlobalAuthStatus.RemoteWipeMethod)
                        {
                            if (_log.IsErrorEnabled)
                                _log.Error("{0}: Remote Wipe Requested.", IDENTITY_TAG);
                        }
                    }
                }
                return new ServiceAgentCloudCommunicationException(call, ex);
            }
            return new ServiceAgentUnknownException(call, ex);
        }

        /// <summary>
        /// Critical faults whose message contains the search marker text map to the same type as
        /// the MuseSearchCriticalFault reason. All other critical faults count as failed cloud
        /// calls. Contains is case-sensitive, so the marker must match exactly.
        /// </summary>
        private static ServiceAgentException CreateCriticalFaultException(string call, Exception ex)
        {
            if (ex != null && ex.Message.Contains("Invalid Search MUSE"))
            {
                return new ServiceAgentMuseException(call, ex);
            }
            return new ServiceAgentCloudCallFailedException(call, ex);
        }

        /// <summary>
        /// Returns the Alert message from the SAX supplied if exists,
        /// otherwise from the supplied fallback
        /// </summary>
        /// <param name="sax">Service Agent Exception</param>
        /// <param name="fallback">The Alert message</param>
        public static string GetAlertMessage(ServiceAgentException sax, string fallback = null)
        {
            // Only types that implement INotifiedException carry alert text. For any other type,
            // or a null sax, the fallback is returned.
            if (sax is INotifiedException)
                return (sax as INotifiedException).AlertMessage;
            return fallback;
        }

        public static string GetAlertMessage(GlobalAuthStatus fail)
        {
            // ClientCallFailed is handled here because GetAuthenticationException has no case for
            // it and would give the generic authentication failure. Here it reads as a network
            // problem instead.
            if (fail == GlobalAuthStatus.ClientCallFailed)
                return new ServiceAgentNoNetworkException().DisplayMessage;

            // The exception is created only to look up its message text; it is never thrown.
            ServiceAgentException sax = GetAuthenticationException(fail);

            // When the mapped type does not implement INotifiedException, the generic
            // authentication display message is used.
            return GetAlertMessage(sax, new ServiceAgentAuthenticationException().DisplayMessage);
        }

        /// <summary>
        /// Returns the Status message from the SAX supplied if exists,
        /// otherwise from the supplied fallback
        /// </summary>
        /// <param name="sax">Service Agent Exception</param>
        /// <param name="fallback">The Status message</param>
        /// <returns>The Status message</returns>
        public static string GetStatusMessage(ServiceAgentException sax, string fallback = null)
        {
            if (sax is INotifiedException)
                return (sax as INotifiedException).StatusMessage;
            return fallback;
        }

        public static string GetStatusMessage(GlobalAuthStatus fail)
        {
            // Unlike GetAlertMessage, this method has no special case for ClientCallFailed, so
            // that status's title comes from the default mapping.
            ServiceAgentException sax = GetAuthenticationException(fail);

            return GetStatusMessage(sax, new ServiceAgentAuthenticationException().DisplayMessage);
        }

        public static void GetAuthenticationErrorAlertMessage(AuthState failedState, out string alertTitle, out string alertMessage)
        {
            // A null state is treated as CloudCallFailed, which GetAuthenticationException maps
            // through its default case.
            var fail = GlobalAuthStatus.CloudCallFailed;

            if (failedState != null)
                fail = failedState.GlobalStatus;

            alertTitle = GetStatusMessage(fail);

            alertMessage = GetAlertMessage(fail);
        }

        public static void GetAuthenticationErrorAlertMessage(ServiceAgentException ex, out string alertTitle, out string alertMessage)
        {
            // The title is always the CloudCallFailed text, whatever ex holds; only the message
            // depends on ex.
            alertTitle = GetStatusMessage(GlobalAuthStatus.CloudCallFailed);

            if (ex == null)
            {
                alertMessage = GetAlertMessage(GlobalAuthStatus.CloudCallFailed);
                return;
            }

            // An ex that does not implement INotifiedException yields an empty message rather than
            // null.
            alertMessage = GetAlertMessage(ex, String.Empty);
        }

        public static void GetAuthenticationErrorAlertMessage(GlobalAuthStatus globalAuthStatus, out string alertTitle, out string alertMessage)
        {
            alertTitle = GetStatusMessage(globalAuthStatus);

            alertMessage = GetAlertMessage(globalAuthStatus);
        }

        /// <summary>
        /// Follows the status switch in From but builds exceptions without an inner exception, for
        /// message lookup only. LoginMethodIsInvalid, ClientCallFailed and CloudCallFailed have no
        /// case here, so they fall to ServiceAgentAuthenticationFailedException.
        /// </summary>
        private static ServiceAgentException GetAuthenticationException(GlobalAuthStatus fail, string call = null)
        {
            switch(fail)
            {
                case GlobalAuthStatus.NoNetwork:
                    return new ServiceAgentNoNetworkException(call);
                case GlobalAuthStatus.CloudNotFound:
                    return new ServiceAgentCloudNotFoundException(call);
                case GlobalAuthStatus.AccountNotConfigured:
                    return new ServiceAgentAccountNotConfiguredException(call);
                case GlobalAuthStatus.NotFromValidIp:
                    return new ServiceAgentNotFromValidIpException(call);
                case GlobalAuthStatus.AuthenticationMethodsMissing:
                    return new ServiceAgentAuthenticationMethodsMissingException(call);
                case GlobalAuthStatus.PrimaryLoginMethodIsInvalid:
                    return new ServiceAgentCredentialsInvalidException(call);
                case GlobalAuthStatus.AdministratorChangedLoginMethod:
                    return new ServiceAgentAdministratorChangedLoginMethodException(call);
                case GlobalAuthStatus.RemoteWipeMethod:
                    return new ServiceAgentRemoteWipeMethodException(call);
                case GlobalAuthStatus.DateSkewed:
                    return new ServiceAgentDateSkewedException(call);
                case GlobalAuthStatus.AddInDisabled:
                    return new ServiceAgentApplicationDisabledException(call);
                case GlobalAuthStatus.EndOfLifeEvent:
                    return new ServiceAgentEndOfLifeException(call);
                case GlobalAuthStatus.LoginMethodRequiresConfiguration:
                    return new ServiceAgentCredentialsMissingException(call);
                case GlobalAuthStatus.SecondaryLoginMethodIsInvalid:
                case GlobalAuthStatus.EffectiveLoginMethodIsInvalid:
                case GlobalAuthStatus.EffectiveLoginMethodInvalidOnIpError:
                    return new ServiceAgentCredentialsMissingException(call);
                case GlobalAuthStatus.AccountForbidden:
                    return new ServiceAgentAccountForbiddenException(call);
                default:
                    return new ServiceAgentAuthenticationFailedException(call);
            }
        }
    }
}
