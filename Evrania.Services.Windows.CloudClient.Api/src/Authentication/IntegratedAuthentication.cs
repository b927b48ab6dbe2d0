/*
 * Performs integrated Windows authentication against a login endpoint by trading SPNEGO tokens
 * over repeated HTTP POSTs until the server returns a binding. The first token comes from a local
 * SSPI context or, when a tunnelled authenticator is supplied, from a callback across the tunnel.
 * Each challenge then read from a failed response's headers or error body is handed back to that
 * same source to produce the next token. The loop stops with a break once a success response
 * yields a binding, or ends when the token source reports completion without one, which is treated
 * as failure. The SSPI context lives across all round trips and is disposed in a finally block
 * whatever the outcome.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Exceptions;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.CloudClient.Api.Binding;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Windows.Security.Sspi;

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
    /// <summary>
    /// Relies on TranslateException and TryTranslateForbiddenToFailure from the base handler to
    /// turn specific server error responses into exceptions.
    /// </summary>
    public class IntegratedAuthentication : BasicAuthenticationHttpExceptionHandler, IIntegratedAuthentication
    {
        /// <summary>
        /// Supplied once per instance; a non-null Authenticator on it switches every token exchange
        /// in Authenticate to the tunnel.
        /// </summary>
        private readonly IntegratedAuthenticationParameters _authenticationParameters;

        /// <summary>
        /// Error code compared case-insensitively; when a response carries it, the error message
        /// text is parsed as the SPNEGO challenge in place of a header.
        /// </summary>
        private const string ApiV2NegotiateTokenError = "err_login_negotiate_token";

        private const string AuthLogPrefix = "AUTH";

        private static readonly ILog Log = LogFactory.GetLogger(typeof(IntegratedAuthentication));

        public IntegratedAuthentication(IntegratedAuthenticationParameters integratedAuthenticationParameters)
        {
            _authenticationParameters = integratedAuthenticationParameters;
        }

        /// <summary>
        /// Returns a response holding the binding and its serialized form, or throws
        /// MsdAuthMethodException or ApplicationException; it never returns a response without a
        /// binding.
        /// </summary>
        public IAuthenticationResponse Authenticate()
        {
            var response = new IntegratedAuthenticationResponse();
            // The mode is fixed for the whole call: tunnelled calls never create an SSPI context,
            // and local calls never touch the authenticator.
            var isTunneled = _authenticationParameters.Authenticator != null;
            if (Log.IsDebugEnabled)
            {
                Log.Debug(
                    "{0}: IWA Authenticate, Username: [{1}], ServiceUrl: [{2}], Realm: [{3}], Tunnelled: {4}",
                    AuthLogPrefix,
                    _authenticationParameters.Username,
                    _authenticationParameters.ServiceUri,
                    _authenticationParameters.Realm,
                    isTunneled);
                // The current Windows identity is read only when debug logging is on, so it has no
                // effect on the result.
                var windowsIdentity = WindowsIdentity.GetCurrent();
                Log.Debug(
                    "{0}: IWA Authenticate, Username: [{1}], Impersonation level (not relevant for tunnelled auth): {2}, logon name: {3}, authenticated: {4}, anonymous: {5}",
                    AuthLogPrefix,
                    _authenticationParameters.Username,
                    windowsIdentity.ImpersonationLevel,
                    windowsIdentity.Name,
                    windowsIdentity.IsAuthenticated,
                    windowsIdentity.IsAnonymous
                );
            }

            // Stays null in tunnelled mode; the finally block disposes it through a
            // null-conditional call for that reason.
            SspiContext sspiContext = null;
            string base64Token;

            if (!isTunneled)
            {
                // Local mode: the context for this user and realm produces the first Negotiate
                // token as soon as it is built.
                sspiContext = new SspiContext(_authenticationParameters.Username, _authenticationParameters.Realm);
                base64Token = sspiContext.TokenAsBase64;
            }
            else
            {
                bool isComplete;
                //taking the first token from the tunnel
                try
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(
                            "{0}: IWA Authenticate, Username: [{1}], Fetching first token from the tunnel - session Id: {2}",
                            AuthLogPrefix,
                            _authenticationParameters.Username,
                            _authenticationParameters.Authenticator.Id);
                    }

                    // A null challenge asks the tunnel for the opening token; realm is passed on
                    // each call so the other end can build its own context.
                    _authenticationParameters.Authenticator.TunneledIntegratedAuthCallback(
                        null,
                        _authenticationParameters.Realm,
                        out base64Token,
                        out isComplete);
                }
                catch (CommunicationObjectAbortedException cse)
                {
                    // Wrapped as ApplicationException so the caller sees a clear tunnel-closed
                    // reason; MsoMcAuthServiceApi maps it to AuthenticationFailed.
                    throw new ApplicationException(AuthLogPrefix + ": IWA callback tunnel was closed by a client.", cse);
                }

                if (Log.IsDebugEnabled)
                {
                    Log.Debug(
                        "{0}: IWA Authenticate, Username: [{1}], Complete: {2}, Received Token [{3}]",
                        AuthLogPrefix,
                        _authenticationParameters.Username,
                        isComplete,
                        base64Token != null ? "redacted" : "none");
                }

                // The server has not answered yet, so a handshake reported complete before the
                // first POST cannot be valid and is rejected.
                if (isComplete)
                {
                    throw new ApplicationException(AuthLogPrefix + ": IWA completion at this stage is not expected.");
                }
            }

            ApiBinding apiBinding = null;
            try
            {
                var callCount = 0;
                var isCompleted = false;
                // Built once; every round trip of the handshake posts to the same V2 authorization
                // URI.
                var authorizationUrl = new Api.Binding.BindingAuthorizationUrl(_authenticationParameters.ServiceUri, _authenticationParameters.Username);
                var authorizationUri = authorizationUrl.AuthorizationUriV2;
                
                if (_authenticationParameters.OldApiBinding != null && Log.IsDebugEnabled)
                {
                    Log.Debug("{0}: IWA Authenticate, Username: [{1}], Refresh Binding.", AuthLogPrefix, _authenticationParameters.Username);
                }

                // Each iteration is one POST: success breaks out with a binding, while a
                // WebException that carries a challenge yields the next token and sets
                // isCompleted.
                while (isCompleted == false)
                {
                    // A new request object is needed per iteration because an HttpWebRequest can
                    // only be sent once.
                    var request = (HttpWebRequest) WebRequest.Create(authorizationUri);
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    // No redirects, pre-authentication or default credentials, so the only
                    // credential the server sees is the explicit Negotiate header set below;
                    // keep-alive lets the handshake legs share a connection.
                    request.AllowAutoRedirect = false;
                    request.PreAuthenticate = false;
                    request.UseDefaultCredentials = false;
                    request.KeepAlive = true;

                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("{0}: IWA Authenticate, Username: [{1}], Api Call {2}.", AuthLogPrefix, _authenticationParameters.Username, callCount++);
                    }

                    // base64Token must be valid Base64 here; a null or malformed token throws from
                    // FromBase64String before anything is sent.
                    SpnegoHelper.SetAuthHeaderV2(request.Headers, Convert.FromBase64String(base64Token));
                    ApiHeaders.AddCallIdHeadersV2(request.Headers);

                    try
                    {
                        // Null when there is no earlier binding, including when the caller dropped
                        // it because the auth method changed; a non-empty key makes the login
                        // payload a refresh of that binding.
                        var oldAccessKey = _authenticationParameters.OldApiBinding?.AccessKey;

                        if (!string.IsNullOrWhiteSpace(oldAccessKey) && Log.IsDebugEnabled)
                        {
                            Log.Debug("{0}: IWA Authenticate, Existing Binding Detected. Refreshing Api Binding.", AuthLogPrefix);
                        }
                        
                        var apiV2LoginPayloadRaw = new ApiV2LoginPayloadRaw(_authenticationParameters.Username, oldAccessKey);
                        var jsonPayload = apiV2LoginPayloadRaw.JsonPayload;
                        var contentBytes = Encoding.UTF8.GetBytes(jsonPayload);

                        // ContentLength has to be set before GetRequestStream opens the body.
                        request.ContentLength = contentBytes.Length;
                        using (var requestStream = request.GetRequestStream())
                        {
                            requestStream.Write(contentBytes, 0, contentBytes.Length);
                        }

                        // GetResponse throws WebException for non-success status codes, so this
                        // block runs only on success; challenge responses are handled in the catch
                        // below.
                        using (var response4Wea = request.GetResponse() as HttpWebResponse)
                        {
                            if (response4Wea == null)
                            {
                                ThrowNoResponseError(AuthMethodStatus.AuthenticationFailed);
                            }

                            var responseRaws = new ApiV2ResponseRaw<ApiV2LoginResponseRaw>(response4Wea);
                            if (responseRaws?.Data == null)
                            {
                                ThrowNoResponseError(AuthMethodStatus.AuthenticationFailed);
                            }

                            // Only the first returned binding is used; an empty list fails with
                            // the server's error message appended when present.
                            var responses = responseRaws.Data.ToList();
                            if (!responses.Any())
                            {
                                throw new MsdAuthMethodException(new AuthMethod(_authenticationParameters.AuthMethodType, AuthMethodStatus.AuthenticationFailed),
                                    "IWA Authentication Failed. API did not return a binding. " + responseRaws?.ApiErrorRaw?.Message);
                            }
                            var rawResponse = responses.First();
                            // The literal "Negotiate-WIA" is the same label passed to
                            // TranslateException below for this method.
                            apiBinding = rawResponse.ToApiBinding(_authenticationParameters.ServiceUri, "Negotiate-WIA");

                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug("{0} Api Binding received via Integrated Authentication.", AuthLogPrefix);
                            }

                            // Leaves the loop at once with the binding even though isCompleted is
                            // still false.
                            break;
                        }
                    }
                    catch (WebException ex)
                    {
                        // A WebException with no HTTP response, such as a connect failure, cannot
                        // carry a challenge, so it fails with the exception's message.
                        var webResponse = ex.Response as HttpWebResponse;
                        if (webResponse == null)
                        {
                            ThrowNoResponseError(AuthMethodStatus.AuthenticationFailed, ex.Message);
                        }

                        // Safe to read because ThrowNoResponseError always throws when webResponse
                        // is null.
                        HttpStatusCode statusCode = webResponse.StatusCode;
                        string statusDescription = webResponse.StatusDescription;

                        // Headers are checked first; the error-body route below is only tried when
                        // they hold no challenge token.
                        var spnegoChallenge = SpnegoHelper.GetChallenge(webResponse.Headers);
                        
                        var responseRaws = new ApiV2ResponseRaw<ApiV2LoginResponseRaw>(webResponse);
                        // Example: a response whose headers carry a challenge skips this block;
                        // one without it, whose body code is err_login_negotiate_token in any
                        // letter case, has its message parsed by SpnegoHelper.FromString, and an
                        // unparseable message is translated by the base handler.
                        if (spnegoChallenge?.Token == null)
                        {
                            if (IsApiV2NegotionateTokenErrorCode(responseRaws?.ApiErrorRaw) && responseRaws != null)
                            {
                                if (responseRaws.ApiErrorRaw?.Message != null)
                                {
                                    var apiErrorMessage = responseRaws.ApiErrorRaw.Message;
                                    spnegoChallenge = SpnegoHelper.FromString(apiErrorMessage);
                                    if (spnegoChallenge == null)
                                    {
                                        TranslateException(responseRaws, AuthMethodType.IntegratedWindowsAuthentication, _authenticationParameters.ServiceUri, "Negotiate-WIA");
                                    }
                                    else if (Log.IsDebugEnabled)
                                    {
                                        Log.Debug("{0} Detected IWA Authentication API v2 Response.", AuthLogPrefix);
                                    }
                                }
                            }
                        }

                        // After both routes, a missing token throws, so the code below always has
                        // a non-null challenge token.
                        if (spnegoChallenge?.Token == null)
                        {
                            ThrowNoChallengeResponseError(responseRaws, AuthMethodStatus.AuthenticationFailed);
                        }
                        else if (Log.IsDebugEnabled)
                        {
                            Log.Debug("{0} Detected IWA Authentication API v2 Response Challenge.", AuthLogPrefix);
                        }

                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug(
                                "{0}: IWA Authenticate, Username: [{1}], API returned Code: {2}, Description: {3}",
                                AuthLogPrefix,
                                _authenticationParameters.Username,
                                statusCode,
                                statusDescription);
                        }

                        // A 403 is offered to the base handler for translation; if that does not
                        // throw, the challenge is still processed.
                        if (statusCode == HttpStatusCode.Forbidden)
                        {
                            TryTranslateForbiddenToFailure(_authenticationParameters.AuthMethodType, statusCode, statusDescription, ex, null);
                        }

                        if (isTunneled)
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(
                                    "{0}: IWA Authenticate, Username: [{1}], Sending via Tunnel - Challenge: [{2}]",
                                    AuthLogPrefix,
                                    _authenticationParameters.Username,
                                    spnegoChallenge);
                            }

                            // The challenge bytes are re-encoded as Base64 for the tunnel, which
                            // returns the next token and whether its side considers the handshake
                            // done.
                            _authenticationParameters.Authenticator.TunneledIntegratedAuthCallback(
                                Convert.ToBase64String(spnegoChallenge.Token),
                                _authenticationParameters.Realm,
                                out base64Token,
                                out isCompleted);

                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(
                                    "{0}: IWA Authenticate, Username: [{1}], Tunnel Response, Next Token: [{2}], Complete: {3}",
                                    AuthLogPrefix,
                                    _authenticationParameters.Username,
                                    base64Token != null ? "redacted" : "none",
                                    isCompleted);
                            }
                        }
                        else
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(
                                    "{0}: IWA Authenticate, Username: [{1}], Processing without Tunnel - Challenge: [{2}]",
                                    AuthLogPrefix,
                                    _authenticationParameters.Username,
                                    spnegoChallenge);
                            }
                            // ProcessSpnegoResponse returning true means another leg is needed,
                            // hence the negation; the context then exposes the next token.
                            isCompleted = !sspiContext.ProcessSpnegoResponse(spnegoChallenge);
                            base64Token = sspiContext.TokenAsBase64;
                        }

                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug(
                                "{0}: IWA Authenticate, Username: [{1}], Complete: {2}", AuthLogPrefix, _authenticationParameters.Username, isCompleted);
                        }
                    }
                }
                
                // A null binding here means the loop ended because isCompleted turned true while
                // the server kept answering with challenges.
                if (apiBinding != null)
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("{0}: IWA Authenticate, Username: [{1}], Completed successfully.", AuthLogPrefix, _authenticationParameters.Username);
                    }
                    response.ApiBinding = apiBinding;
                    // The serialized binding is the token MsoMcAuthServiceApi returns; it comes
                    // back later as oldToken and is deserialized to supply the old access key.
                    response.Token = apiBinding.Serialize();
                }
                else
                {
                    var message = AuthLogPrefix + ": IWA Authenticate, Username: " + _authenticationParameters.Username + ", Failed to return a binding.";
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(message);
                    }
                    throw new MsdAuthMethodException(new AuthMethod(_authenticationParameters.AuthMethodType, AuthMethodStatus.AuthenticationFailed), message);
                }
                return response;
            }
            finally
            {
                // Runs on success and on every exception, so the SSPI handle is released either
                // way.
                sspiContext?.Dispose();
            }
        }

        /// <summary>
        /// Always throws; the logged error code is empty when the response had no parsed error.
        /// </summary>
        private void ThrowNoChallengeResponseError(ApiV2ResponseRaw<ApiV2LoginResponseRaw> responseRaw, AuthMethodStatus authMethodStatus)
        {
            if (Log.IsErrorEnabled)
            {
                Log.Error(AuthLogPrefix + ": API or AAA services did not return a challenge-token response.. Code: " + responseRaw?.ApiErrorRaw?.Code);
            }
            throw new MsdAuthMethodException(new AuthMethod(_authenticationParameters.AuthMethodType, authMethodStatus),
                "API or AAA services did not return a challenge-token response.");
        }

        /// <summary>
        /// Always throws, which callers rely on to skip the code that follows; a null message falls
        /// back to the generic no-response text.
        /// </summary>
        private void ThrowNoResponseError(AuthMethodStatus authMethodStatus, string message = null)
        {
            if (message == null)
            {
                message = "IWA authentication failed. Api login call did not return a response.";
            }
            if (Log.IsErrorEnabled)
            {
                Log.Error(AuthLogPrefix + ": " + message);
            }
            throw new MsdAuthMethodException(new AuthMethod(_authenticationParameters.AuthMethodType, authMethodStatus), message);
        }

        /// <summary>
        /// Null error or a null or whitespace code gives false; otherwise true only for an ordinal,
        /// case-insensitive match with ApiV2NegotiateTokenError.
        /// </summary>
        private bool IsApiV2NegotionateTokenErrorCode(ApiErrorRaw apiErrorRaw)
        {
            if (string.IsNullOrWhiteSpace(apiErrorRaw?.Code))
            {
                return false;
            }
            
            var result = string.Compare(apiErrorRaw.Code, ApiV2NegotiateTokenError, StringComparison.OrdinalIgnoreCase);
            return result == 0;
        }

        /// <summary>
        /// Example: a 401 with an x-mc-skey header gives true; a 401 without it, any other status,
        /// or a null response gives false, because a null StatusCode never equals Unauthorized.
        /// </summary>
        public static bool IsIntegratedAuthenticationError(HttpWebResponse response)
        {
            if (response?.StatusCode != HttpStatusCode.Unauthorized)
            {
                return false;
            }

            return response.Headers?["x-mc-skey"] != null;
        }
    }
}
