/*
 * Routes an authentication request to the SSO, basic or integrated authenticator chosen by method
 * type and turns failures into MsdAuthMethodException with a status. A previous token is
 * deserialized into an old binding that is kept only when its effective method type matches the
 * requested one. A thread-safe cache per instance stores the first-step binding from a two-step
 * exception under the mailbox address, feeds it to the next basic attempt and is cleared on
 * success. A test call maps exceptions to result flags instead of throwing, and logout reports
 * failure as false.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Exceptions;
using Evrania.Services.Windows.CloudClient.Api.Binding;
using Evrania.Services.Windows.CloudClient.Api.Data;

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
    public class MsoMcAuthServiceApi : IMcAuthService
    {
        private const string AuthLogPrefix = "AUTH";
        private static readonly ILog _log = LogFactory.GetLogger(typeof (MsoMcAuthServiceApi));
        /// <summary>
        /// Shared by all calls on this instance, so concurrent logins for different mailboxes use
        /// the same dictionary.
        /// </summary>
        private readonly TwoStepBindingCache _twoStepBindingCache = new TwoStepBindingCache();

        public SingleSignOnData GetSsoData(Uri serviceUrl, string mailboxAddress)
        {
            var ssoAuthentication = new SsoAuthentication(serviceUrl, mailboxAddress);
            return ssoAuthentication.GetSsoData();
        }

        /// <summary>
        /// Null serviceUrl or mailboxAddress throws ArgumentNullException before the try, so those
        /// are never wrapped; the non-null mailbox address also keeps the cache keys valid.
        /// </summary>
        public McAuthServiceResponse Authenticate(Uri serviceUrl, string mailboxAddress, AuthMethodType authMethodType, NameValueCollection parameters,
            ITunnelledIntergatedAuthenticator authenticator, ITunnelledSsoAuthenticator ssoAuthenticator, string oldToken = null)
        {
            if (serviceUrl == null)
            {
                throw new ArgumentNullException("serviceUrl");
            }
            if (mailboxAddress == null)
            {
                throw new ArgumentNullException("mailboxAddress");
            }

            try
            {
                //If we have an ApiBinding and we're switching auth methods, overwrite the ApiBinding:
                var oldApiBinding = ApiBinding.Deserialize(oldToken);
                // Example: an old binding whose effective method is Saml, passed with
                // IntegratedWindowsAuthentication, is dropped, so no old access key is sent.
                if (oldApiBinding != null)
                {
                    var oldAuthMethodType = MsoServiceApi.GetEffectiveAuthMethodType(oldApiBinding);
                    if (oldAuthMethodType != authMethodType)
                    {
                        oldApiBinding = null;
                    }
                }

                IAuthentication authentication = null;

                // parameters may be null; the null-conditional lookups then give null password,
                // code, realm and samlKey values.
                switch (authMethodType)
                {
                    case AuthMethodType.Saml:
                        var ssoAuthenticationParameters = new SsoAuthenticationParameters
                        {
                            ServiceUri = serviceUrl, Username = mailboxAddress,
                            Authenticator = ssoAuthenticator, SamlKey = parameters?["samlKey"],
                            OldApiBinding = oldApiBinding
                        };
                        authentication = new SsoAuthentication(ssoAuthenticationParameters);
                        break;
                    case AuthMethodType.Normal:
                    case AuthMethodType.ClientCertificate:
                        // The flag is true only for Normal, separating password login from
                        // client-certificate login.
                        var parameter = new BasicAuthenticationParameters(authMethodType == AuthMethodType.Normal)
                        {
                            ServiceUri = serviceUrl,
                            Username = mailboxAddress,
                            Password = parameters?["password"],
                            VerificationCode = parameters?["verificationCode"],
                            OldApiBinding = oldApiBinding,
                            TwoStepAuthenticationBinding = _twoStepBindingCache.Get(mailboxAddress)
                        };
                        // The cached first-step binding lets a second attempt, carrying the
                        // verification code, continue the two-step flow.
                        authentication = new BasicAuthentication(parameter);
                        break;
                    case AuthMethodType.IntegratedWindowsAuthentication:
                        var integratedAuthenticationParameters = new IntegratedAuthenticationParameters
                        {
                            ServiceUri = serviceUrl, 
                            Username = mailboxAddress, 
                            Realm = parameters?["realm"],
                            Authenticator = authenticator,
                            OldApiBinding = oldApiBinding
                        };
                        authentication = new IntegratedAuthentication(integratedAuthenticationParameters);
                        break;
                    default:
                        // Rethrown unchanged by its own catch rather than wrapped.
                        throw new NotImplementedException(string.Format("This service does not implement {0} authentication",
                            authMethodType.ToString()));
                }

                var authenticationResponse = authentication.Authenticate();

                // Success clears any stored two-step binding for this mailbox so a later login
                // starts from the first step.
                _twoStepBindingCache.Remove(mailboxAddress);
                return new McAuthServiceResponse(authenticationResponse?.Token);
            }
            catch (TwoStepAuthenticationException authException)
            {
                // A clone is stored so later changes to the exception's binding do not reach the
                // cache; HelpLink carries the registration URL, and throw keeps the stack trace.
                if (authException.ApiBinding != null)
                {
                    _twoStepBindingCache.Add(mailboxAddress, authException.ApiBinding.Clone());
                    authException.HelpLink = authException.ApiBinding.RegistrationUrl;
                }
                throw;
            }
            catch (LegacySingleStepAuthenticationException)
            {
                // Rethrowing here keeps these exception types out of the general handler below,
                // which would rewrap them as AuthenticationFailed; the next two catches do the
                // same.
                throw;
            }
            catch (MsdAuthMethodException)
            {
                throw;
            }
            catch (NotImplementedException)
            {
                throw;
            }
            catch (WebException webEx)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: Web Exception: ", AuthLogPrefix, webEx);
                }

                var status = webEx.Status;
                // Connect, name and proxy-name resolution failures map to Unreachable; any other
                // status, such as a timeout, maps to AuthenticationFailed.
                if (status == WebExceptionStatus.ConnectFailure || status == WebExceptionStatus.NameResolutionFailure
                    || webEx.Status == WebExceptionStatus.ProxyNameResolutionFailure)
                {
                    throw new MsdAuthMethodException(new AuthMethod(authMethodType, AuthMethodStatus.Unreachable), webEx.Message);
                }
                throw new MsdAuthMethodException(new AuthMethod(authMethodType, AuthMethodStatus.AuthenticationFailed), webEx.Message);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: Unhandled Exception: ", AuthLogPrefix, ex);
                }
                // Covers everything else, including the ApplicationException raised when the
                // tunnel closes.
                throw new MsdAuthMethodException(new AuthMethod(authMethodType, AuthMethodStatus.AuthenticationFailed), ex.Message);
            }
        }

        /// <summary>
        /// Authentication failures are reported through flags, not exceptions: a two-step exception
        /// with a FirstStep binding gives (null, true, true, false), a legacy single-step one gives
        /// (null, false, false, true), and any other gives all false.
        /// </summary>
        public McAuthTestAuthenticationResponse TestAuthentication(Uri serviceUrl, string mailboxAddress, AuthMethodType authMethodType,
            NameValueCollection parameters)
        {
            var parameter = new TestAuthenticationParameters(authMethodType)
            {
                ServiceUri = serviceUrl, Username = mailboxAddress, Password = parameters?["password"]
            };

            try
            {
                var authentication = new TestAuthentication(parameter);
                var authenticationResponse = authentication.Authenticate();
                return new McAuthTestAuthenticationResponse(authenticationResponse.Token, authenticationResponse.Success,
                    authenticationResponse.VerificationCodeRequired, false);
            }
            catch (Exception authException)
            {
                var twoStepAuthenticationException = authException as TwoStepAuthenticationException;
                if (twoStepAuthenticationException?.ApiBinding != null)
                {
                    return new McAuthTestAuthenticationResponse(null, true,
                        twoStepAuthenticationException.ApiBinding.BindingType == BindingType.FirstStep, false);
                }
                var legacySingleStepAuthenticationException = authException as LegacySingleStepAuthenticationException;
                if (legacySingleStepAuthenticationException != null)
                {
                    return new McAuthTestAuthenticationResponse(null, false, false, true);
                }
                return new McAuthTestAuthenticationResponse(null, false, false, false);
            }
        }

        /// <summary>
        /// Returns false for a null or whitespace binding and for any exception during
        /// invalidation; otherwise returns what the invalidation reports.
        /// </summary>
        public bool Logout(string currentBinding)
        {
            if (string.IsNullOrWhiteSpace(currentBinding))
            {
                return false;
            }

            try
            {
                var bindingInvalidation = new BindingInvalidation(currentBinding);
                return bindingInvalidation.Logout();
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: Logout Failed: ", AuthLogPrefix, ex.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Keys are mailbox addresses compared with the default case-sensitive string comparer; Add
        /// overwrites an existing entry, and Get returns null when none is stored.
        /// </summary>
        private class TwoStepBindingCache
        {
            private readonly ConcurrentDictionary<string, ApiBinding> _twoStepAuthenticationBindings = new ConcurrentDictionary<string, ApiBinding>();

            public void Add(string mailboxAddress, ApiBinding twoStepBinding)
            {
                _twoStepAuthenticationBindings[mailboxAddress] = twoStepBinding;
            }

            public void Remove(string mailboxAddress)
            {
                ApiBinding value;
                _twoStepAuthenticationBindings.TryRemove(mailboxAddress, out value);
            }

            public void Clear()
            {
                _twoStepAuthenticationBindings.Clear();
            }

            public ApiBinding Get(string mailboxAddress)
            {
                ApiBinding binding;
                if (_twoStepAuthenticationBindings.TryGetValue(mailboxAddress, out binding))
                {
                    return binding;
                }
                return null;
            }
        }
    }
}
