/*
 * Defines the concrete ServiceAgentException subtypes that ServiceAgentExceptionFactory returns,
 * each tying one failure to localized text from the Resources class. Every type overrides
 * DisplayMessage. Types that also implement INotifiedException supply AlertMessage and
 * StatusMessage, which the factory's GetAlertMessage and GetStatusMessage read; for the others
 * those helpers return their fallback. Constructors only forward to the base class, so the call
 * name the factory passes becomes the exception's Message.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// The factory returns this for a NoNetwork authentication status and a NoNetwork call-fault
    /// reason. Display and alert reuse the cloud-communication text, while the status title uses
    /// the NoNetwork resource. The factory also creates a message-less instance just to read
    /// DisplayMessage for ClientCallFailed alerts.
    /// </summary>
    public class ServiceAgentNoNetworkException : ServiceAgentException, INotifiedException
    {
        public ServiceAgentNoNetworkException()
        {
        }

        public ServiceAgentNoNetworkException(string message)
            : base(message)
        {
        }

        public ServiceAgentNoNetworkException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.CloudCommunicationException; }
        }

        public string AlertMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.CloudCommunicationException; }
        }

        public string StatusMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.NoNetwork; }
        }
    }

    /// <summary>
    /// Returned for LoginMethodRequiresConfiguration and the secondary and effective login-method
    /// statuses. Deriving from ServiceAgentAuthenticationException lets a catch for that type
    /// handle it too. Display and alert share one resource; the status title uses
    /// CredentialsIncomplete.
    /// </summary>
    public class ServiceAgentCredentialsMissingException : ServiceAgentAuthenticationException, INotifiedException
    {
        public ServiceAgentCredentialsMissingException()
        {
        }

        public ServiceAgentCredentialsMissingException(string message)
            : base(message)
        {
        }

        public ServiceAgentCredentialsMissingException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.ClickHereToAuthenticateYourAccount; }
        }

        public string AlertMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.ClickHereToAuthenticateYourAccount; }
        }

        public string StatusMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.CredentialsIncomplete; }
        }
    }

    /// <summary>
    /// This type has no parameterless constructor, so it is always created with a message argument,
    /// which may be null. All three texts are the same resource.
    /// </summary>
    public class ServiceAgentNotFromValidIpException : ServiceAgentAuthenticationException, INotifiedException
    {
        public ServiceAgentNotFromValidIpException(string message)
            : base(message)
        {
        }

        public ServiceAgentNotFromValidIpException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.YourLocationIsNotAuthorizedForEvraniaAuthentication; }
        }

        public string AlertMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.YourLocationIsNotAuthorizedForEvraniaAuthentication; }
        }

        public string StatusMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.YourLocationIsNotAuthorizedForEvraniaAuthentication; }
        }
    }

    /// <summary>
    /// Display and alert share one resource, while the status title uses DefaultAccountNotExchange.
    /// </summary>
    public class ServiceAgentPrimaryAccountNotValidException : ServiceAgentException, INotifiedException
    {
        public ServiceAgentPrimaryAccountNotValidException()
        {
        }

        public ServiceAgentPrimaryAccountNotValidException(string message)
            : base(message)
        {
        }

        public ServiceAgentPrimaryAccountNotValidException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.YourDefaultAccountIsNotAnExchangeAccount; }
        }

        public string AlertMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.YourDefaultAccountIsNotAnExchangeAccount; }
        }

        public string StatusMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.DefaultAccountNotExchange; }
        }
    }

    /// <summary>
    /// Like the other proxy subtypes, this overrides only DisplayMessage and does not implement
    /// INotifiedException, so the factory's alert and status lookups return their fallback for it.
    /// Mapped from ValidationState.AuthenticationFailed.
    /// </summary>
    public class ServiceAgentProxyAuthenticationFailedException : ServiceAgentProxyException
    {
        public ServiceAgentProxyAuthenticationFailedException()
        {
        }

        public ServiceAgentProxyAuthenticationFailedException(string message)
            : base(message)
        {
        }

        public ServiceAgentProxyAuthenticationFailedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.TheWebProxyRequiresValidCredentials; }
        }
    }

    /// <summary>
    /// Mapped from ValidationState.CannotConnect.
    /// </summary>
    public class ServiceAgentProxyConnectionFailedException : ServiceAgentProxyException
    {
        public ServiceAgentProxyConnectionFailedException()
        {
        }

        public ServiceAgentProxyConnectionFailedException(string message)
            : base(message)
        {
        }

        public ServiceAgentProxyConnectionFailedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.FailedToConnectToTheSpecifiedWebProxy; }
        }
    }

    /// <summary>
    /// Mapped from ValidationState.ConnectionTimedOut. ServiceAgentChannelTimeoutException is a
    /// different type, returned for a TimeoutException on the service channel.
    /// </summary>
    public class ServiceAgentProxyConnectionTimeoutException : ServiceAgentProxyException
    {
        public ServiceAgentProxyConnectionTimeoutException()
        {
        }

        public ServiceAgentProxyConnectionTimeoutException(string message)
            : base(message)
        {
        }

        public ServiceAgentProxyConnectionTimeoutException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.TheWebProxyFailedToRespondInATimelyManner; }
        }
    }

    /// <summary>
    /// Base of the proxy family, returned directly when a proxy fault has no detail. Catching this
    /// type also catches every proxy subtype in this file.
    /// </summary>
    public class ServiceAgentProxyException : ServiceAgentException
    {
        public ServiceAgentProxyException()
        {
        }

        public ServiceAgentProxyException(string message)
            : base(message)
        {
        }

        public ServiceAgentProxyException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.AnErrorOccurredInTheWebProxy; }
        }
    }

    /// <summary>
    /// Mapped from ValidationState.NameResolutionFailure.
    /// </summary>
    public class ServiceAgentProxyNameResolutionFailureException : ServiceAgentProxyException
    {
        public ServiceAgentProxyNameResolutionFailureException()
        {
        }

        public ServiceAgentProxyNameResolutionFailureException(string message)
            : base(message)
        {
        }

        public ServiceAgentProxyNameResolutionFailureException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.UnableToResolveTheSpecifiedWebProxyHostName; }
        }
    }

    /// <summary>
    /// Mapped from ValidationState.TrustFailure.
    /// </summary>
    public class ServiceAgentProxyTrustFailedException : ServiceAgentProxyException
    {
        public ServiceAgentProxyTrustFailedException()
        {
        }

        public ServiceAgentProxyTrustFailedException(string message)
            : base(message)
        {
        }

        public ServiceAgentProxyTrustFailedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.TheWebProxyRejectedTheRequestAsATrustFailure; }
        }
    }

    /// <summary>
    /// Mapped from ValidationState.None and from any state the factory does not list.
    /// </summary>
    public class ServiceAgentProxyUnknownException : ServiceAgentProxyException
    {
        public ServiceAgentProxyUnknownException()
        {
        }

        public ServiceAgentProxyUnknownException(string message)
            : base(message)
        {
        }

        public ServiceAgentProxyUnknownException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.AnUnknownErrorOccurredInTheWebProxy; }
        }
    }

    /// <summary>
    /// Display and alert use CouldNotStartTheService, while the status title uses
    /// ServiceNotStarted.
    /// </summary>
    public class ServiceAgentServiceCouldNotStartException : ServiceAgentException, INotifiedException
    {
        public ServiceAgentServiceCouldNotStartException()
        {
        }

        public ServiceAgentServiceCouldNotStartException(string message)
            : base(message)
        {
        }

        public ServiceAgentServiceCouldNotStartException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.CouldNotStartTheService; }
        }

        public string AlertMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.CouldNotStartTheService; }
        }

        public string StatusMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.ServiceNotStarted; }
        }
    }

    /// <summary>
    /// Only a display message; without INotifiedException, the factory's alert and status lookups
    /// return their fallback.
    /// </summary>
    public class ServiceAgentInvalidOperationException : ServiceAgentException
    {
        public ServiceAgentInvalidOperationException()
        {
        }

        public ServiceAgentInvalidOperationException(string message)
            : base(message)
        {
        }

        public ServiceAgentInvalidOperationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.AnInvalidOperationWasPerformed; }
        }
    }

    public class ServiceAgentServiceCouldNotStopException : ServiceAgentException
    {
        public ServiceAgentServiceCouldNotStopException()
        {
        }

        public ServiceAgentServiceCouldNotStopException(string message)
            : base(message)
        {
        }

        public ServiceAgentServiceCouldNotStopException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.CouldNotStartTheService; }
        }
    }

    /// <summary>
    /// Display and alert use CouldNotFindTheService, while the status title uses
    /// ServiceNotInstalled.
    /// </summary>
    public class ServiceAgentServiceNotFoundException : ServiceAgentException, INotifiedException
    {
        public ServiceAgentServiceNotFoundException()
        {
        }

        public ServiceAgentServiceNotFoundException(string message)
            : base(message)
        {
        }

        public ServiceAgentServiceNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.CouldNotFindTheService; }
        }

        public string AlertMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.CouldNotFindTheService; }
        }

        public string StatusMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.ServiceNotInstalled; }
        }
    }

    /// <summary>
    /// Shows the same cloud-communication display text as ServiceAgentNoNetworkException. Because
    /// it lacks INotifiedException, it carries no alert or status text.
    /// </summary>
    public class ServiceAgentServiceNotConnectedException : ServiceAgentException
    {
        public ServiceAgentServiceNotConnectedException()
        {
        }

        public ServiceAgentServiceNotConnectedException(string message)
            : base(message)
        {
        }

        public ServiceAgentServiceNotConnectedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.CloudCommunicationException; }
        }
    }

    /// <summary>
    /// The only type in this file marked [Serializable]. The attribute is not inherited, so each
    /// subtype that needs runtime serialization must declare it itself.
    /// </summary>
    [Serializable]
    public class ServiceAgentNotLoggedInToCloudException : ServiceAgentException
    {
        public ServiceAgentNotLoggedInToCloudException()
        {
        }

        public ServiceAgentNotLoggedInToCloudException(string message)
            : base(message)
        {
        }

        public ServiceAgentNotLoggedInToCloudException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// The runtime formatter calls this when rebuilding a serialized instance. It only forwards
        /// to the base, since the type adds no fields of its own.
        /// </summary>
        protected ServiceAgentNotLoggedInToCloudException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.YouAreNotLoggedIntoTheCloud; }
        }
    }

    /// <summary>
    /// ServiceAgentExceptionFactory.From returns this for any TimeoutException. It has display text
    /// only.
    /// </summary>
    public class ServiceAgentChannelTimeoutException : ServiceAgentException
    {
        public ServiceAgentChannelTimeoutException()
        {
        }

        public ServiceAgentChannelTimeoutException(string message)
            : base(message)
        {
        }

        public ServiceAgentChannelTimeoutException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.TheCallTimedOut; }
        }
    }

    /// <summary>
    /// Returned for a null input exception, unrecognised or detail-less call faults, aggregate
    /// exceptions, and any exception no other branch matches. Its alert text uses a separate,
    /// longer resource than its display and status text.
    /// </summary>
    public class ServiceAgentUnknownException : ServiceAgentException, INotifiedException
    {
        public ServiceAgentUnknownException()
        {
        }

        public ServiceAgentUnknownException(string message)
            : base(message)
        {
        }

        public ServiceAgentUnknownException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.AnUnknownErrorOccurred; }
        }

        public string AlertMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.AnUnknownErrorOccurredWhichHasPreventedMSOFromContinuingPleaseContact_T; }
        }

        public string StatusMessage
        {
            get { return Evrania.Services.Outlook.Assets.Resources.AnUnknownErrorOccurred; }
        }
    }

    /// <summary>
    /// Returned for the EndOfLifeEvent status, both by From and by GetAuthenticationException.
    /// </summary>
    public class ServiceAgentEndOfLifeException : ServiceAgentException, INotifiedException
    {
        public ServiceAgentEndOfLifeException()
        {
        }

        public ServiceAgentEndOfLifeException(string message)
            : base(message)
        {
        }

        public ServiceAgentEndOfLifeException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage
        {
            // All three texts return Message rather than a resource, so the user sees whatever
            // text the creator passed. In From that is the fault's message; in
            // GetAuthenticationException it is the call argument.
            get { return Message; }
        }

        public string AlertMessage
        {
            get { return Message; }
        }

        public string StatusMessage
        {
            get { return Message; }
        }
    }
}
