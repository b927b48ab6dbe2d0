/*
 * Logs a client in over the V2 login API and returns a binding for later calls. Authenticate takes
 * one of three routes. If a verification code is present, it hands off to TwoStepAuthentication.
 * If the old binding is two-step or single sign-on, it posts an empty payload signed with that
 * binding to the refresh URI. Otherwise it posts the username and password in an Authorization
 * header. The first data entry of the reply becomes the binding. Failures go to the inherited
 * TranslateException overloads, which in the base class end in a throw on every path.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Security.Authentication;
    using System.Text;

    using Evrania.Services.Windows.CloudClient.Api.Binding;
    using Evrania.Services.Windows.CloudClient.Api.Data;
    using Evrania.Services.Windows.CloudClient.Api.Xdk;
    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Interfaces.Data.Authentication;

    using Model.Exceptions;

    /// <summary>
    /// Implements the Basic Authentication due to login call.
    /// This is not browser based basic authentication.
    /// </summary>
    public class BasicAuthentication : BasicAuthenticationHttpExceptionHandler, IBasicAuthentication
    {
        /// <summary>
        /// Log4Net Logger initializes based on this class type.
        /// </summary>
        private static readonly Logging.ILog _log = LogFactory.GetLogger(typeof(BasicAuthentication));

        /// <summary>
        /// Authentication Parameters container.
        /// </summary>
        private readonly BasicAuthenticationParameters _authenticationParameters;

        /// <summary>
        /// Basic V2 Authentication Constructor.
        /// </summary>
        /// <param name="authenticationParameters">
        /// Authentication Parameters container.
        /// </param>
        public BasicAuthentication(BasicAuthenticationParameters authenticationParameters)
        {
            // A null container is accepted here; Authenticate rejects it before any request is
            // made.
            this._authenticationParameters = authenticationParameters;
        }

        /// <summary>
        /// Authenticate with basic authentication.
        /// </summary>
        /// <returns>
        /// Cloud Binding to use for subsequent calls.
        /// </returns>
        public virtual IAuthenticationResponse Authenticate()
        {
            // Fails before any URL is built or any request is sent.
            if (this._authenticationParameters == null)
            {
                throw new AuthenticationException("Invalid Basic Authentication Parameters");
            }

            ApiBinding apiBinding;
            // Both the login URI and the refresh URI are built from ServiceUri and Username;
            // AuthorizationUriV2 is the default target.
            var authorizationUrl = new BindingAuthorizationUrl(this._authenticationParameters.ServiceUri, this._authenticationParameters.Username);
            var authorizationUri = authorizationUrl.AuthorizationUriV2;

            // Verification code denotes TwoStepAuthentication
            if (!string.IsNullOrWhiteSpace(this._authenticationParameters.VerificationCode))
            {
                if (_log.IsDebugEnabled) _log.Debug("{0} Two Step Authentication verification code is present.", "AUTH");
                // Second step of two-step login: the temporary binding from an earlier failed
                // login plus the user's code. This returns early, so the SecretKey and SingleStep
                // checks further down do not run on this path.
                var twoStep = new TwoStepAuthentication(
                    this._authenticationParameters.TwoStepAuthenticationBinding,
                    this._authenticationParameters.VerificationCode,
                    this._authenticationParameters.AuthMethodType);

                var tokenResponse = twoStep.Authenticate();
                apiBinding = tokenResponse.ApiBinding;

                if (_log.IsDebugEnabled) _log.Debug("{0} Two Step Authentication Final Token Received.", "AUTH");
                return new BasicAuthenticationResponse(apiBinding.Serialize(), apiBinding);
            }

            // Null means a fresh login; non-null means refresh or reuse of an existing binding.
            var bindingParameter = this._authenticationParameters.OldApiBinding;

            // A two-step or single sign-on refresh targets RefreshBindingUriV2 and signs with the
            // old binding.
            if (bindingParameter != null)
            {
                if (_log.IsDebugEnabled) _log.Debug($"AUTH Refreshing Api Binding. IsTwoStep={bindingParameter.IsTwoStep} IsSingleSignOn={bindingParameter.IsSingleSignOn}");
                if (bindingParameter.IsTwoStep || bindingParameter.IsSingleSignOn)
                {
                    if (_log.IsDebugEnabled) _log.Debug("{0} Refreshing two step authentication binding.", "AUTH");
                    // Only two-step or single sign-on bindings switch the URI. Any other old
                    // binding still posts to AuthorizationUriV2 and only contributes its AccessKey
                    // to the payload.
                    authorizationUri = authorizationUrl.RefreshBindingUriV2;
                }
            }

            string verificationResponse = null;
            // Stays null on the refresh path, so TranslateException and ToApiBinding receive a
            // null header there.
            string authorizationHeader = null;
            using (var webClient = WebClientFactory.GetWebClientV2(authorizationUri))
            {
                ApiV2LoginPayloadRaw apiLoginPayload;
                // Repeats the test from the URI choice above so that the target URI and the way
                // the request is authenticated always agree.
                if (bindingParameter != null && (bindingParameter.IsTwoStep || bindingParameter.IsSingleSignOn))
                {
                    // All seven fields are null; the caller is identified only by the signature
                    // headers taken from the old binding.
                    apiLoginPayload = new ApiV2LoginPayloadRaw(null, null, null, null, null, null, null);
                    RequestSigning.SignV2(authorizationUri, webClient.Headers, bindingParameter);
                }
                else
                {
                    apiLoginPayload = new ApiV2LoginPayloadRaw(this._authenticationParameters.Username, null, bindingParameter?.AccessKey, this._authenticationParameters.TestMode);
                    // ActiveDirectory gives "BASIC-AD", any other type gives "BASIC-CLOUD". For
                    // example, user "a@b" with password "p" on Cloud gives "BASIC-CLOUD YUBiOnA=",
                    // the Base64 of the UTF-8 bytes of "a@b:p". The header is kept so it can be
                    // passed to ToApiBinding and TranslateException.
                    string loginType = this._authenticationParameters.AuthMethodType == AuthMethodType.ActiveDirectory ? "BASIC-AD" : "BASIC-CLOUD";
                    authorizationHeader = $"{loginType} {Convert.ToBase64String(Encoding.UTF8.GetBytes(this._authenticationParameters.Username + ":" + this._authenticationParameters.Password))}";
                    webClient.Headers[HttpRequestHeader.Authorization] = authorizationHeader;
                }

                try
                {
                    // WebClient throws WebException for non-success statuses, so the body is only
                    // read here on success.
                    verificationResponse = webClient.UploadString(authorizationUri, apiLoginPayload.JsonPayload);
                }
                catch (WebException ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("AUTH Authentication Request Failed. " + ex.Message);
                    // No HTTP response, for example when the connection fails, so there is no
                    // status to translate and a generic BasicFailure is thrown.
                    var httpWebResponse = ex.Response as HttpWebResponse;
                    if (httpWebResponse == null)
                    {
                        throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(this._authenticationParameters.AuthMethodType, Interfaces.Data.Authentication.AuthMethodStatus.BasicFailure), "Authentication Failed.");
                    }

                    // Parses the error body. TranslateException then throws, for example a
                    // TwoStepAuthenticationException carrying a temporary binding built from
                    // ServiceUri and the header, which is what ends the first step of a two-step
                    // login.
                    var failureResponse = new ApiV2ResponseRaw<ApiV2LoginResponseRaw>(ex.Response);
                    this.TranslateException(failureResponse, this._authenticationParameters.AuthMethodType, this._authenticationParameters.ServiceUri, authorizationHeader);
                }
            }

            // Only reached after a successful upload, because the catch above always leaves
            // through a throw in the base class.
            var loginResponseRaw = new ApiV2ResponseRaw<ApiV2LoginResponseRaw>(verificationResponse);

            if (loginResponseRaw.Data == null)
            {
                throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(this._authenticationParameters.AuthMethodType, Interfaces.Data.Authentication.AuthMethodStatus.BasicFailure), "Authentication login call did not return a response.");
            }

            // An empty data array is treated as failure; only the first entry is ever used.
            var loginResponseKeys = loginResponseRaw.Data.ToList();
            if (!loginResponseKeys.Any())
            {
                throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(this._authenticationParameters.AuthMethodType, Interfaces.Data.Authentication.AuthMethodStatus.BasicFailure), "Authentication Failed. API did not return a binding.");
            }

            var loginResponseKey = loginResponseKeys.First();
            // A two-step refresh updates the keys of the old binding; single sign-on refreshes and
            // fresh logins build a new binding.
            if (bindingParameter != null && bindingParameter.IsTwoStep)
            {
                apiBinding = loginResponseKey.RefreshApiBindingKeys(bindingParameter);
            }
            else
            {
                apiBinding = loginResponseKey.ToApiBinding(this._authenticationParameters.ServiceUri, authorizationHeader);
            }

            if (apiBinding != null)
            {
                // A binding without a secret key cannot sign later requests, so it is rejected.
                if (apiBinding.SecretKey == null)
                {
                    throw new MsdAuthMethodException(new Interfaces.Data.Authentication.AuthMethod(this._authenticationParameters.AuthMethodType, Interfaces.Data.Authentication.AuthMethodStatus.BasicFailure), "API did not return a response key.");
                }

                if (_log.IsDebugEnabled) _log.Debug("{0} Binding received via Basic Authentication.", "AUTH");
                // Even a successful login is refused when the server issues a single-step binding.
                if (apiBinding.BindingType == BindingType.SingleStep)
                {
                    throw new LegacySingleStepAuthenticationException(new Interfaces.Data.Authentication.AuthMethod(this._authenticationParameters.AuthMethodType, Interfaces.Data.Authentication.AuthMethodStatus.LegacySingleStepAuthenticationDisabled), "Legacy Single step bindings are forbidden, two step verificiation MUST be enabled");
                }

                var tokenString = apiBinding.Serialize();
                return new BasicAuthenticationResponse(tokenString, apiBinding);
            }

            // The binding is null here, so the error is translated from the success body's meta
            // and error fields. In the base class this throws, so the return below is only reached
            // if an override does not throw.
            this.TranslateException(loginResponseRaw, this._authenticationParameters.AuthMethodType, this._authenticationParameters.ServiceUri, authorizationHeader);
            // This throws an exception, however the compiler doesn't realize that.
            return null;
        }
    }
}
