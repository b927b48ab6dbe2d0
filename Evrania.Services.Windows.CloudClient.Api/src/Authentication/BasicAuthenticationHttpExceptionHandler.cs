namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
    using System;
    using System.Net;
    using System.Security.Authentication;

    using Evrania.Services.Windows.CloudClient.Api.Binding;
    using Evrania.Services.Windows.CloudClient.Api.Data;
    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Interfaces.Data.Authentication;
    using Evrania.Services.Windows.Model.Exceptions;

    /// <summary>
    /// Basic Authentication specifically handling what to do with http exceptions during a login request.
    /// </summary>
    public class BasicAuthenticationHttpExceptionHandler
    {
        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static readonly Logging.ILog Log = LogFactory.GetLogger(typeof(BasicAuthenticationHttpExceptionHandler));

        /// <summary>
        /// Handles Raw API V2 response translation to WebException from versions 0 to 31.
        /// </summary>
        /// <param name="innerException">
        /// The raw exception from the WebException request.
        /// </param>
        /// <param name="authMethodType">
        /// Cloud or on premise.
        /// </param>
        /// <param name="httpWebResponse">
        /// Raw API V0 Response
        /// </param>
        /// <param name="apiBinding">
        /// Temporary Api Binding OR null.
        /// </param>
        protected virtual void TranslateException(Exception innerException, AuthMethodType authMethodType, HttpWebResponse httpWebResponse, ApiBinding apiBinding)
        {
            // This overload needs a real response because status code and description are read
            // straight from it.
            if (httpWebResponse == null)
            {
                throw new ArgumentNullException(nameof(httpWebResponse));
            }

            var statusCode = httpWebResponse.StatusCode;
            var statusDescriptionMessage = httpWebResponse.StatusDescription;
            this.TranslateException(innerException, authMethodType, statusCode, statusDescriptionMessage, apiBinding);
        }

        /// <summary>
        /// Handles Raw API V2 response translation to WebException from versions 32+.
        /// </summary>
        /// <param name="apiV2ResponseRaw">
        /// Raw API V2 Response
        /// </param>
        /// <param name="authMethodType">
        /// Cloud or on premise.
        /// </param>
        /// <param name="serviceUri">
        /// Service URI for temporary binding.
        /// </param>
        /// <param name="authorizationHeader">
        /// authorization header for temporary binding
        /// </param>
        protected virtual void TranslateException(ApiV2ResponseRaw<ApiV2LoginResponseRaw> apiV2ResponseRaw, AuthMethodType authMethodType, Uri serviceUri, string authorizationHeader)
        {
            if (apiV2ResponseRaw == null)
            {
                throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.BasicFailure), "API Login Response is missing.");
            }

            // NoContent is the fallback when Meta carries no status, and it lands in the generic
            // default branch of the status switch.
            var statusCode = HttpStatusCode.NoContent;
            var statusDescriptionMessage = string.Empty;

            if (apiV2ResponseRaw.Meta?.Status != null)
            {
                statusCode = apiV2ResponseRaw.Meta.Status.Value;
            }

            if (apiV2ResponseRaw.ApiErrorRaw != null)
            {
                statusDescriptionMessage = apiV2ResponseRaw.ApiErrorRaw.Message;
            }

            // Special Handling for Two Step Authentication to get the full data out of the API response and create a temporary binding.
            if (TwoStepAuthentication.IsTwoStepAuthenticationErrorV2(apiV2ResponseRaw))
            {
                if (Log.IsDebugEnabled) Log.Debug("AUTH: Temporary binding received via two-step basic authentication.");

                var upgradeData = apiV2ResponseRaw.ApiFailureRaw.Key;
                var apiBinding = upgradeData.ToApiBinding(serviceUri, authorizationHeader);

                // Thrown rather than returned so callers catch it as a prompt for a verification
                // code.
                throw TwoStepAuthenticationException.FromUnauthorizedResponse(authMethodType, apiBinding, statusCode, statusDescriptionMessage, new WebException(statusDescriptionMessage, WebExceptionStatus.ProtocolError));
            }

            // Every other failure is mapped by status code, with no binding, so a 401 here cannot
            // carry a temporary two-step binding.
            this.TranslateException(new WebException(statusDescriptionMessage), authMethodType, statusCode, statusDescriptionMessage, null);
        }

        /// <summary>
        /// Translate a raw WebException Status Code into a Managed Exception.
        /// For Basic Authentication reference table below for error codes.
        /// </summary>
        /// <param name="innerException">
        /// Original Exception.
        /// </param>
        /// <param name="authMethodType">
        /// Cloud or on premise.
        /// </param>
        /// <param name="statusCode">
        /// Raw HttpStatusCode
        /// </param>
        /// <param name="statusDescriptionMessage">
        /// Raw HttpStatusDescription
        /// </param>
        /// <param name="apiBinding">
        /// Api Binding for the current user, only valid from TwoStepAuthentication Exceptions.
        /// </param>
        ///// ex404		ncX			Invalid WBS Reference
        ///// ex400		ks1			No Enterprises configured with SSO for the specified domain.
        ///// ex400		ks2			No Enterprises configured with SSO between correct URLs.
        ///// ex400		ks3			Invalid SSO Redirect URL format.
        ///// ex403		n1X			Not authorized access or API Account not authorized
        ///// ex403		m1X			User denied all international access to all Sending MTAs
        ///// ex403		m3X			Jailed Source IP, no Access.
        ///// ex401		h1X			User not found in Active Directory
        ///// ex401		h2X			Invalid user password
        ///// ex401		h3X			Invalid user in correct format or invalid account
        ///// ex401		h4X			User Account Disabled
        ///// ex401		h5X			User Temporary Bind
        ///// ex401		h6X			General installation login error
        ///// ex400		w1X			BasicAuth Domain With a 2SA Account
        protected virtual void TranslateException(Exception innerException, AuthMethodType authMethodType, HttpStatusCode statusCode, string statusDescriptionMessage, ApiBinding apiBinding)
        {
            // Each branch first tries a specific subcode mapping, which throws on a match, then
            // falls through to a generic throw; this method never returns normally.
            switch (statusCode)
            {
                case HttpStatusCode.Unauthorized:
                    this.TryTranslateUnauthorizedToFailure(authMethodType, statusCode, statusDescriptionMessage, innerException, apiBinding);

                    // If we could not translate the exception specifically, throw a generic failure.
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.Error), statusDescriptionMessage);

                case HttpStatusCode.Forbidden:
                    this.TryTranslateForbiddenToFailure(authMethodType, statusCode, statusDescriptionMessage, innerException, apiBinding);

                    // If we could not translate the exception specifically, throw a generic failure.
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.Basic), statusDescriptionMessage);

                case HttpStatusCode.BadRequest:
                    // Only the invalid single sign-on subcode is handled; other 400 subcodes in
                    // the table get the generic failure.
                    this.TryTranslateBadRequestToFailure(authMethodType, statusCode, statusDescriptionMessage, innerException);

                    // If we could not translate the exception specifically, throw a generic failure.
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.BasicFailure), statusDescriptionMessage);

                case HttpStatusCode.NotFound:
                    this.TryTranslateNotFoundToFailure(authMethodType, statusCode, statusDescriptionMessage, innerException);

                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.NotFound), statusDescriptionMessage);

                // Any status not listed, including 5xx and the NoContent fallback, loses its
                // server message and gets a fixed text.
                default:
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.BasicFailure), "Unspecified Authentication Error.");
            }
        }

        /// <summary>
        /// Translate a raw WebException BadRequest (400) into a Managed Exception.
        /// For Basic Authentication reference table below for error codes.
        /// </summary>
        /// <param name="authMethodType">
        /// Cloud or on premise.
        /// </param>
        /// <param name="httpStatusCode">
        /// Raw Status Code
        /// </param>
        /// <param name="statusDescriptionMessage">
        /// Raw Status Description
        /// </param>
        /// <param name="innerException">
        /// Original Exception.
        /// </param>
        ///// ex400		ks1			No Enterprises configured with SSO for the specified domain.
        ///// ex400		ks2			No Enterprises configured with SSO between correct URLs.
        ///// ex400		ks3			Invalid SSO Redirect URL format.
        ///// ex400		h6X			General installation login error
        ///// ex400		w1X			BasicAuth Domain With a 2SA Account
        protected virtual void TryTranslateBadRequestToFailure(AuthMethodType authMethodType, HttpStatusCode httpStatusCode, string statusDescriptionMessage, Exception innerException)
        {
            // Each TryTranslate method returns on a wrong status so it can be called blindly; a
            // return means no specific mapping and the caller must still throw.
            if (httpStatusCode != HttpStatusCode.BadRequest)
            {
                return;
            }

            // The subcode is parsed from the status description by MsoServiceWebException; a
            // description without one matches no case.
            var exception = new MsoServiceWebException(httpStatusCode, statusDescriptionMessage, innerException);

            switch (exception.Subcode)
            {
                // ex400		ks3			Invalid SSO Redirect URL format.
                case (int)FailureSubCodes.InvalidSingleSignOn:
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.InvalidSingleSignOn), statusDescriptionMessage);
            }
        }

        /// <summary>
        /// Translate a raw WebException NotFound (404) into a Managed Exception.
        /// For Basic Authentication reference table below for error codes.
        /// </summary>
        /// <param name="authMethodType">
        /// Cloud or on premise.
        /// </param>
        /// <param name="httpStatusCode">
        /// Raw Status Code
        /// </param>
        /// <param name="statusDescriptionMessage">
        /// Raw Status Description
        /// </param>
        /// <param name="innerException">
        /// Original Exception.
        /// </param>
        ///// ex404		ncX			Invalid WBS Reference
        protected virtual void TryTranslateNotFoundToFailure(AuthMethodType authMethodType, HttpStatusCode httpStatusCode, string statusDescriptionMessage, Exception innerException)
        {
            if (httpStatusCode != HttpStatusCode.NotFound)
            {
                return;
            }

            var exception = new MsoServiceWebException(httpStatusCode, statusDescriptionMessage, innerException);

            switch (exception.Subcode)
            {
                // ex404		ncX			Invalid WBS Reference
                case (int)FailureSubCodes.InvalidReference:
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.InvalidWbsReference), statusDescriptionMessage);
            }
        }

        /// <summary>
        /// Translate a raw WebException Forbidden (403) into a Managed Exception.
        /// For Basic Authentication reference table below for error codes.
        /// </summary>
        /// <param name="authMethodType">
        /// Cloud or on premise.
        /// </param>
        /// <param name="httpStatusCode">
        /// Raw Status Code
        /// </param>
        /// <param name="statusDescriptionMessage">
        /// Raw Status Description
        /// </param>
        /// <param name="innerException">
        /// Original Exception.
        /// </param>
        /// <param name="oldApiBinding">
        /// Identify whether or not Logout was an existing token, otherwise we don't need to try to logout.
        /// </param>
        ///// ex403		n1X			Not authorized access or API Account not authorized
        ///// ex403		m1X			User denied all international access to all Sending MTAs
        ///// ex403		m3X			Jailed Source IP, no Access.
        protected virtual void TryTranslateForbiddenToFailure(AuthMethodType authMethodType, HttpStatusCode httpStatusCode, string statusDescriptionMessage, Exception innerException, ApiBinding oldApiBinding)
        {
            if (httpStatusCode != HttpStatusCode.Forbidden)
            {
                return;
            }

            var exception = new MsoServiceWebException(httpStatusCode, statusDescriptionMessage, innerException);

            switch (exception.Subcode)
            {
                // ex403		n1X			Not authorized access or API Account not authorized
                case (int)FailureSubCodes.NoAccess:
                    // The NoAccess subcode maps to AccessDenied.
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.AccessDenied), statusDescriptionMessage);

                // ex403		m1X			User denied all international access to all Sending MTAs
                // ex403		m3X			Jailed Source IP, no Access.
                case (int)FailureSubCodes.BlockedInternationally:
                    // For the international block the session is logged out before throwing;
                    // Logout swallows its own errors so this throw always happens.
                    this.Logout(oldApiBinding);
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.BlockedInternationally), statusDescriptionMessage);
            }
        }

        /// <summary>
        /// Translate a raw WebException Unauthorized (401) into a Managed Exception.
        /// For Basic Authentication reference table below for error codes.
        /// </summary>
        /// <param name="authMethodType">
        /// Cloud or on premise.
        /// </param>
        /// <param name="httpStatusCode">
        /// Raw Status Code
        /// </param>
        /// <param name="statusDescriptionMessage">
        /// Raw Status Description
        /// </param>
        /// <param name="innerException">
        /// Original Exception.
        /// </param>
        /// <param name="twoStepAuthenticationTemporaryBinding">
        /// Temporary two step verification binding.
        /// </param>
        ///// ex401		h1X			User not found in Active Directory
        ///// ex401		h2X			Invalid user password
        ///// ex401		h3X			Invalid user in correct format or invalid account
        ///// ex401		h4X			User Account Disabled
        ///// ex401		h5X			User Temporary Bind
        ///// ex403		n1X			Not authorized access or API Account not authorized
        protected virtual void TryTranslateUnauthorizedToFailure(AuthMethodType authMethodType, HttpStatusCode httpStatusCode, string statusDescriptionMessage, Exception innerException, ApiBinding twoStepAuthenticationTemporaryBinding)
        {
            if (httpStatusCode != HttpStatusCode.Unauthorized)
            {
                return;
            }

            var exception = new MsoServiceWebException(httpStatusCode, statusDescriptionMessage, innerException);

            switch (exception.Subcode)
            {
                // ex401		h1X			User not found in Active Directory
                case (int)FailureSubCodes.CannotFindUserInActiveDirectory:
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.Error), statusDescriptionMessage);

                // ex401		h2X			Invalid user password
                case (int)FailureSubCodes.InvalidPassword:
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.BasicFailedLogin), statusDescriptionMessage);

                // ex401		h3X			Invalid user in correct format or invalid account
                case (int)FailureSubCodes.UserNotFound:
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.BasicFailure), statusDescriptionMessage);

                // ex401		h4X			User Account Disabled
                case (int)FailureSubCodes.UserAccountDisabled:
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.UserAccountLocked), statusDescriptionMessage);

                // ex401		h5X			User Temporary Bind
                case (int)FailureSubCodes.UserTemporaryLock:
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.TemporaryLock), statusDescriptionMessage);

                // ex403		n1X			Not authorized access or API Account not authorized
                case (int)FailureSubCodes.AccessDenied:
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(authMethodType, Interfaces.Data.Authentication.AuthMethodStatus.AccessDenied), statusDescriptionMessage);

                // Is this an actual two step authentication exception.
                default:
                    // Unknown subcodes become a two-step exception only when they are two-step
                    // codes; otherwise the caller throws the generic error.
                    if (TwoStepAuthenticationException.IsTwoStepAuthenticationErrorCode(exception.Subcode))
                    {
                        throw TwoStepAuthenticationException.FromUnauthorizedResponse(authMethodType, twoStepAuthenticationTemporaryBinding, httpStatusCode, statusDescriptionMessage, innerException);
                    }

                    break;
            }
        }

        /// <summary>
        /// Logout from a given Api Binding.
        /// </summary>
        /// <param name="apiBinding">
        /// Api Binding to logout and destroy the session on the server.
        /// </param>
        private void Logout(ApiBinding apiBinding)
        {
            // Errors are logged and dropped because this runs while another exception is being
            // raised and must not replace it.
            try
            {
                var bindingInvalidation = new BindingInvalidation(apiBinding);
                bindingInvalidation.Logout();
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled) Log.Error("{0}: Logout Failed: {1}", "AUTH", ex.Message);
            }
        }
    }
}
