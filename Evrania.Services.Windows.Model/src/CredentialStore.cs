using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model.Exceptions;
using Evrania.Services.Windows.Model.Utils;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Secure credentials store. Encrypt and decrypt the credential in the user local store. 
    /// </summary>
    public class CredentialStore
    {
        private static readonly ILog _log = LogFactory.GetLogger(typeof(CredentialStore));

        private const string McTokenKeyName = "McToken";

        private const string IsInDomainKeyName = "Authentication.SeenInIaDomain";

        // AD and clients can an assumption about a valid auth method and order using this method
        public const string ApiAuthMethodsOrderKeyName = "ApiAuthMethodsOrder";
        private const char ApiAuthenticationMethodOrderSeparator = ',';

        private readonly IPersistence _persistence;
        private static readonly ConcurrentDictionary<ClientSessionId, bool> SavedIsInDomain = new ConcurrentDictionary<ClientSessionId, bool>();

        public CredentialStore(IPersistence persistence)
        {
            if (persistence == null) throw new ArgumentNullException("persistence");
            // Every member reads and writes through this store, so a null store is rejected here
            // rather than failing later on first use.
            _persistence = persistence;
        }

        /// <summary>
        /// Invalidate the stored credentials.
        /// </summary>
        /// <param name="msoService">The server that sent the invalid response using the included session Id.</param>
        /// <param name="sessionId">The current browser session to clear credentials for.</param>
        /// <param name="activeAuthMethods">The list of active authentication method types (and extra data) to reset.
        /// If null is passed in, all active authentication methods will be reset</param>
        /// <param name="authMethodStatus">The auth method status to save for all Auth methods in activeAuthMethods</param>
        /// <param name="deleteSensitiveData">True if sensitive data should also be deleted, for example if switching
        /// tenants and using new credentials is required</param>
        public void InvalidateUserCredentials(IMsoService msoService, ClientSessionId sessionId,
            ICollection<AuthMethod> activeAuthMethods, AuthMethodStatus authMethodStatus, bool deleteSensitiveData)
        {
            if (_log.IsDebugEnabled)
                _log.Debug("{0}: InvalidateUserCredentials, [{1}]", "AUTH", sessionId);  // Do Not Localize

            // The token is dropped before any method is reset so no later step can act on a token
            // that is being invalidated.
            DropToken(sessionId);
            msoService.Token = null;

            // Clear the stored auth methods (and last auth attempt date) so the authentication flow starts from the beginning
            if (activeAuthMethods == null)
            {
                var cachedAuth = _persistence.GetCachedAuth(sessionId);
                foreach (var cachedMethod in cachedAuth)
                    ResetCred(sessionId, cachedMethod.AuthMethod.Type, authMethodStatus);
            }
            else
            {
                foreach (var method in activeAuthMethods)
                    ResetCred(sessionId, method.Type, authMethodStatus);
            }

            if (deleteSensitiveData)
                DeleteSensitiveData(sessionId);

            // recalculate the current engine's authentication state						
            if (authMethodStatus == AuthMethodStatus.MsdPending) 
            {
                // With MsdPending the previous effective method is ignored and the state is
                // rebuilt with AuthMethodType.Unknown, the same as CalculateMcAuthenticationState.
                msoService.AuthState = CalculateMcAuthenticationState(sessionId);
            } 
            else 
            {
                // Keeps the method that was in effect, falling back to Unknown when the service
                // has no state yet.
                msoService.AuthState = CalculateEffectiveAuthState(
                    sessionId, (msoService.AuthState != null) ?
                        msoService.AuthState.EffectiveMethodType :
                        AuthMethodType.Unknown);
            }
        }

        /// <summary>
        /// Check if a credential exists, and we can auto-log on with this.
        /// </summary>
        /// <param name="sessionId">The current browser session to check</param>
        /// <param name="method">The type of login that needs to be checked</param>
        /// <returns>True, if login was successful</returns>
        public bool HasCredential(ClientSessionId sessionId, AuthMethodType method)
        {
            // first of all, check the existing stored ones (AD, for example)
            var cachedMethod = _persistence.GetCachedAuth(sessionId, method);
            // Login and password both have to be non-empty, so an entry written by ResetCred
            // (password set to an empty string) never counts as a usable credential.
            return cachedMethod != null
                && !string.IsNullOrEmpty(cachedMethod.Login) 
                && !string.IsNullOrEmpty(cachedMethod.Password);
        }

        public void SaveCred(ClientSessionId sessionid, AuthMethodType authType)
        {
            // retrieve existing data from storage; only overwrite a part of stored info
            var cachedMethod = _persistence.GetCachedAuth(sessionid, authType);
            // New entries start as UnTried with the session's Padea as the login. Existing entries
            // only get their login replaced, so status and time are kept.
            if (cachedMethod == null)
            {
                // new entry
                cachedMethod = new CachedAuthMethod(authType, null,
                                                    true, sessionid.Padea, null,
                                                    DateTime.UtcNow,
                                                    AuthMethodStatus.UnTried, null);

            }
            else
            {
                // stored entry exists
                cachedMethod.Login = sessionid.Padea;
            }
            _persistence.SetCachedAuth(sessionid, cachedMethod);
        }

        public void ResetCred(ClientSessionId sessionid, AuthMethodType authType, AuthMethodStatus methodStatus)
        {
            // Password and MsdSso are mapped from McClientAuthNeeded to UnTried here, so they are
            // stored as untried rather than as needing client auth.
            if (methodStatus == AuthMethodStatus.McClientAuthNeeded)
            {
                // ReSharper disable once PossiblyImpossibleCastException
                if (authType == AuthMethodType.Password || authType == AuthMethodType.MsdSso)
                    methodStatus = AuthMethodStatus.UnTried;           
            }

            // This replaces any stored entry outright, clearing the extra value and the password
            // and stamping the current time.
            var cachedMethod = new CachedAuthMethod(authType, null,
                                                    true, sessionid.Padea, string.Empty,
                                                    DateTime.UtcNow,
                                                    methodStatus, null);
            _persistence.SetCachedAuth(sessionid, cachedMethod);

            // update authentication state                                   
            MarkLoginResult(sessionid, new AuthMethod(authType), methodStatus, true, true);
        }

        /// <summary>
        /// Deletes any sensitive data (password or client secret) we may be caching.
        /// </summary>
        /// <param Name="sessionId">Session Id being used for this client.</param>
        public void DeleteSensitiveData(ClientSessionId sessionId)
        {
            _persistence.DeleteSensitiveData(sessionId);
        }

        //The method has not been able to reach the endpoint
        private void MarkMethodAsNotTried(ClientSessionId sessionId, AuthMethod method)
        {
            // Status is overwritten to UnTried and the attempt time is left alone.
            MarkLoginResult(sessionId, method, AuthMethodStatus.UnTried, true, false);
        }

        public void InitialiseActiveAuthMethods(ClientSessionId sessionId, IEnumerable<AuthMethod> methods)
        {
            // Cache the API auth method order here for general usage / removal of authentication methods through AD
            // (Do this before the null checks below)
            if (methods != null)
                _persistence.SetUserOption(sessionId, ApiAuthMethodsOrderKeyName, GetApiAuthenticationOrderString(methods));

            var discoveryMethods = (methods == null) ? null : new List<AuthMethod>(methods);
            var dbMethods = _persistence.GetCachedAuth(sessionId);

            // If we have not disc data, delete everything from stored access (No IdP method is supported)
            if ((discoveryMethods == null || discoveryMethods.IsEmpty()))
            {
                if (dbMethods != null)
                {
                    foreach (var m in dbMethods)
                        _persistence.DeleteCachedAuth(sessionId, m.AuthType);
                }
            }
            // we have methods, but sessionid has not any value, add discovery methods to db
            else if (dbMethods == null || dbMethods.IsEmpty())
            {
                foreach (var m in discoveryMethods)
                    MarkMethodAsNotTried(sessionId, m);
            }
            else
            {
                //Methods exists.
                //Remove any methods @ db, that exists not at disc..
                foreach (CachedAuthMethod dbMethod in dbMethods)
                {
                    // This is true when no discovery method has this type, so the cached entry is
                    // deleted. The check compares type only, not the extra value.
                    bool hasSameType = discoveryMethods.All(mtd => !(mtd.Type == dbMethod.AuthType));
                    if (hasSameType)
                        _persistence.DeleteCachedAuth(sessionId, dbMethod.AuthType);
                }

                // Add unknown methods from discovery to db
                foreach (AuthMethod method in discoveryMethods)
                {
                    // Matching here uses both type and extra value. A cached entry of the same
                    // type with a different extra value is re-marked as UnTried, which overwrites
                    // its status.
                    bool foundMethod = dbMethods.Any(db => db.AuthType == method.Type && String.Compare(db.AuthTypeExtra, method.ExtraValue) == 0); // cached methods from db
                    if (!foundMethod)
                        MarkMethodAsNotTried(sessionId, method);
                }
            }
        }

        public void MarkSuccessfulLogin(ClientSessionId sessionid, AuthMethodType methodType)
        {
            CachedAuthMethod cachedMethod = _persistence.GetCachedAuth(sessionid, methodType);
            // Does nothing when no entry exists, so a success is never recorded for a method that
            // was not cached first.
            if (cachedMethod != null)
            {
                cachedMethod.LastAttemptTime = DateTime.UtcNow;
                cachedMethod.LastAuthMethodState = AuthMethodStatus.Success;
                cachedMethod.LastAuthMethodStateExplanation = null;

                _persistence.SetCachedAuth(sessionid, cachedMethod);
            }
        }

        public void MarkLoginResult(ClientSessionId sessionId, AuthMethod method, AuthMethodStatus result, bool updateTime)
        {
            MarkLoginResult(sessionId, method, result, true, updateTime);
        }

        //Save in the AD the current state for the user in this method.
        // - overwriteStatus decides if the status should be overwriten for the given authtype, and used by connector internally
        // - update time is when you want to update the login attempt (eg keep alive won't...)
        private void MarkLoginResult(ClientSessionId sessionid, AuthMethod method, AuthMethodStatus result, bool overwriteStatus, bool updateTime)
        {            
            // When no entry exists a new one is created whatever the value of overwriteStatus,
            // taking the result and the current time.
            var dbMethod = _persistence.GetCachedAuth(sessionid, method.Type);
            
            var dateAndTimeNow = DateTime.UtcNow;
            var lastAttemptTime = dateAndTimeNow;

            if (dbMethod == null)
            {
                // add new entry
                dbMethod = new CachedAuthMethod(method.Type, method.ExtraValue, true, null, null,
                                         lastAttemptTime, result, method.AuthStatusExplanation);
            }
            else
            {
                if (updateTime)
                    dbMethod.LastAttemptTime = lastAttemptTime;

                // refresh the type / value
                dbMethod.AuthTypeExtra = method.ExtraValue;

                if (overwriteStatus)
                {
                    dbMethod.LastAuthMethodState = result;
                    dbMethod.LastAuthMethodStateExplanation = method.AuthStatusExplanation;
                }

            }
            // store changes                    
            _persistence.SetCachedAuth(sessionid, dbMethod);
        }

        public CachedAuthMethod GetCachedAuth(ClientSessionId sessionId, AuthMethod method)
        {
            return _persistence.GetCachedAuth(sessionId, method.Type);
        }

        public void DropToken(ClientSessionId sessionId)
        {
            // Stores an empty string rather than deleting the key. GetToken only treats null as
            // missing, so an empty token goes on to key loading and decryption.
            _persistence.SetUserOption(sessionId, McTokenKeyName, string.Empty);
        }

        public void SaveToken(ClientSessionId sessionId, string token)
        {
            if (_log.IsDebugEnabled)
                _log.Debug("{0}: SaveToken, [{1}]", "AUTH", sessionId);  // Do Not Localize

            // Need to be impersonating user before saving key file
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                string keyFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                  "Evrania",
                                                  "MFO-" + sessionId.Padea + ".key");

                // Creates the folder under the impersonated user's roaming AppData, so the key
                // file belongs to that user.
                Directory.CreateDirectory(Path.GetDirectoryName(keyFilePath));

                if (_log.IsDebugEnabled)
                    _log.Debug("{0}: SaveToken, keyPath: {1}", "AUTH", keyFilePath);  // Do Not Localize

                byte[] key;
                // Each save produces a new key, and the key file is replaced along with the token.
                // The stored token and the key file have to be written as a pair.
                string encryptedToken = CryptoUtil.EncryptString_Aes(token, out key);
                CryptoUtil.saveKey(keyFilePath, key);

                _persistence.SetUserOption(sessionId, McTokenKeyName, encryptedToken);
            }
        }

        public string GetToken(ClientSessionId sessionId)
        {
            if (_log.IsDebugEnabled)
                _log.Debug("{0}: GetToken, [{1}]", "AUTH", sessionId);  // Do Not Localize

            // Need to be impersonating user before retrieving key file.
            using (new ImpersonationManager(sessionId.ClientProcessId))
            {
                var keyFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                               "Evrania",
                                               "MFO-" + sessionId.Padea + ".key");

                if (_log.IsDebugEnabled)
                    _log.Debug("{0}: GetToken, keyPath: {1}", "AUTH", keyFilePath);  // Do Not Localize

                var xmlTokenEnc = _persistence.GetUserOption(sessionId, McTokenKeyName);
                if (xmlTokenEnc == null)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: GetToken, stored token not found. [{1}]", "AUTH", sessionId);  // Do Not Localize
                    return null;
                }

                byte[] key = CryptoUtil.loadKey(keyFilePath);
                if (key == null)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: GetToken, encryption key not found. [{1}]", "AUTH", sessionId);  // Do Not Localize

                    return null;
                }

                string xmlToken = null;
                try
                {
                    xmlToken = CryptoUtil.DecryptStringFromBase64_Aes(xmlTokenEnc, key);

                    var document = new System.Xml.XmlDocument { XmlResolver = null };
                    // Parsing is used only as a check that the token is XML. A non-XML result goes
                    // to the general catch and is treated as a legacy token.
                    document.LoadXml(xmlToken);

                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: GetToken: XML Token successfully retrieved for [{1}].", "AUTH", sessionId);  // Do Not Localize                    
                    return xmlToken;
                }
                catch (CryptographicException)
                {
                    // invalid key, bad keyFile?
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: GetToken, failed to decrypt stored token. [{1}]", "AUTH", sessionId);  // Do Not Localize

                    return null;
                }
                catch
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("{0}: GetToken: Invalid token found (Is this a legacy token?). [{1}]", "AUTH", sessionId);  // Do Not Localize

                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: Invalidating Legacy Credentials prior to version 6.0", "AUTH");  // Do Not Localize
                    // A token that cannot be parsed is dropped, and the Password and ManualLogin
                    // methods are reset to McClientAuthNeeded. ResetCred turns Password into
                    // UnTried.
                    DropToken(sessionId);
                    ResetCred(sessionId, AuthMethodType.Password, AuthMethodStatus.McClientAuthNeeded);
                    ResetCred(sessionId, AuthMethodType.ManualLogin, AuthMethodStatus.McClientAuthNeeded);
                }
                return null;
            }
        }

        /// <summary>
        /// Clears the complete storage.
        /// </summary>
        public void DropAll(ClientSessionId sessionId)
        {
            _persistence.DeleteAllCachedAuth(sessionId);
        }

        public IEnumerable<CachedAuthMethod> GetCachedMethods(ClientSessionId sessionId)
        {
            return GetSortedCachedAuthMethods(sessionId);
        }

        /// <summary>
        /// Get the cached login methods and states in legacy format. Provided to save breaking legacy features.
        /// </summary>
        public IEnumerable<AuthMethod> GetCachedState(ClientSessionId sessionId)
        {
            return GetSortedCachedAuthMethods(sessionId)
                .Cast<CachedAuthMethod>()
                .Select(cm => new { cm, fstate = (cm.LastAuthMethodState == AuthMethodStatus.UnTried ? AuthMethodStatus.McClientAuthNeeded : cm.LastAuthMethodState) })
                .Select(am => new AuthMethod(am.cm.AuthMethod.Type, am.fstate));

        }

        /// <summary>
        /// Sets the auth state of any methods in the collection to AuthMethodStatus.McClientAuthNeeded if:
		/// (Missing Password credentials OR
		/// (Method has AuthMethodStatus.Pending AND No RefreshToken present)).
        /// </summary>
		/// <param name="sessionId">The session id for the current client.</param>
        /// <param name="methods">The collection of credentials to test and reset status of.</param>
        public void DetectMissingCredential(ClientSessionId sessionId, IEnumerable<AuthMethod> methods)
        {
            if (methods != null)
            {
                foreach (var method in methods)
                    DetectMissingCredential(sessionId, method);
            }
        }

        /// <summary>
        /// Sets the auth state of a method to AuthMethodStatus.McClientAuthNeeded if:
		/// (Missing Password credentials OR
		/// (Method has AuthMethodStatus.Pending AND No RefreshToken present)).
        /// </summary>
		/// <param name="sessionId">The session id for the current client.</param>
        /// <param name="method">The credential to test and reset status of.</param>
        private void DetectMissingCredential(ClientSessionId sessionId, AuthMethod method)
        {
            bool fedPending = (method.AuthStatus == AuthMethodStatus.FederatedPending);
            bool msdPending = (method.AuthStatus == AuthMethodStatus.MsdPending);

            // if we have the method marked as saved, but we do not really have it, correct authentication and mark as new account,
            // locally only; if it pending, means the token is already recorded, so do not mark it as untried
            if (AuthMethod.CanHaveCredential(method.Type) &&
                (method.AuthStatus == AuthMethodStatus.UnTried || fedPending || msdPending) &&
                !HasCredential(sessionId, method.Type))
            {
                // Pending methods have no stored password because a token is already on record, so
                // they are left unchanged.
                if (fedPending || msdPending) // Scenario: 1st Step OK, wait by user
                    return;               
                method.AuthStatus = AuthMethodStatus.McClientAuthNeeded;
            }
        }

        public AuthState CalculateEffectiveAuthState(ClientSessionId sessionId, AuthMethodType effectiveAuthMethodType)
        {
            var sortedAuthMethods = GetSortedCachedAuthMethods(sessionId);
            var stdMethods = (sortedAuthMethods != null) ?
                             new List<AuthMethod>(from c in sortedAuthMethods select c.AuthMethod) : null;

            DetectMissingCredential(sessionId, stdMethods);
            return MsdAuthGlobalException.CreateAuthState(stdMethods, effectiveAuthMethodType);
        }

        public AuthState CalculateMcAuthenticationState(ClientSessionId sessionId)
        {
            return CalculateEffectiveAuthState(sessionId, AuthMethodType.Unknown);
        }

        public bool? GetSeenInDomain(ClientSessionId sessionId)
        {
            if (sessionId == null) throw new ArgumentNullException("sessionId");

            // User groups are not explicitly determined if they are members of an AD domain until login attempt,
            // where is determined by user entering an email address from an AD domain. Does not apply to 
            // external 3rd party authentication providers.
            //
            // Tri-state value should be:
            // - No login attempt - value is null
            // - Has been seen in a domain - value is "1"
            // - Has not been seen in a domain - value is "0"
            //
            // This will be used to display an extra 3rd step in login sequence exposing the username and domain
            // as a single email address for better UX experience.

            bool? seen = null;

            string seenString = _persistence.GetUserOption(sessionId, IsInDomainKeyName);
            if (seenString != null)
            {
                if (seenString == "1") seen = true;
                else if (seenString == "0") seen = false;
            }

            if (_log.IsDebugEnabled)
                _log.Debug("{0}: GetSeenInDomain, seenstring: {1}, seen: {2}, [{3}]"
                   , "AUTH", seenString ?? "null", seen == null ? "null" : seen.Value.ToString(), sessionId);  // Do Not Localize

            return seen;
        }

        public void SetSeenInDomain(ClientSessionId sessionId, string seenString, bool forceUpdate = false)
        {
            if (sessionId == null) throw new ArgumentNullException("sessionId");

            // Only the first call per session writes unless forceUpdate is set. The static map
            // lasts for the process, across every store instance.
            if (forceUpdate || !SavedIsInDomain.ContainsKey(sessionId))
            {
                lock (_persistence)
                {
                    bool? seen = null;
                    bool seenParsed;

                    // Input is parsed as "true" or "false" and stored as "1" or "0". Anything else
                    // is stored as "null", which GetSeenInDomain reads back as null.
                    if (seenString != null && bool.TryParse(seenString, out seenParsed))
                        seen = seenParsed;

                    _persistence.SetUserOption(sessionId, IsInDomainKeyName, (seen == null) ? "null" : (seen.Value) ? "1" : "0");
                }
                SavedIsInDomain[sessionId] = true;
            }
        }

        #region Private

        internal IEnumerable<CachedAuthMethod> GetSortedCachedAuthMethods(ClientSessionId sessionId)
        {
            var dbMethods = _persistence.GetCachedAuth(sessionId);

            if (dbMethods == null)
                return null;

            var cached = dbMethods.ToList();
            // Zero or one entry needs no ordering.
            if (cached.Count <= 1)
                return cached; // return early as no sort is required

            var apiAuthMethodsOrderString = _persistence.GetUserOption(sessionId, ApiAuthMethodsOrderKeyName);
            var preferredAuthMethodTypeOrder = GetApiAuthenticationMethodTypeOrder(apiAuthMethodsOrderString);

            if (preferredAuthMethodTypeOrder == null)
                return cached; // can't do much more

            // Evrania on premise customers will be able to introduce new authentication methods, which are not yet known. 
            // Include logic to remove / ensure safety from unknown authentication methods and resulting effects during joint selection
            return preferredAuthMethodTypeOrder
                            .Join(cached,
                                  api => api,
                                  cachedMethod => cachedMethod.AuthType,
                                  (api, cachedMethod) => cachedMethod);
        }

        internal IEnumerable<AuthMethodType> GetApiAuthenticationMethodTypeOrder(string authenticationOrderString)
        {
            if (string.IsNullOrWhiteSpace(authenticationOrderString))
                return null;

            var authTypes = authenticationOrderString.Split(ApiAuthenticationMethodOrderSeparator);
            var authenticationMethodTypes = new List<AuthMethodType>();
            foreach (var authId in authTypes)
            {
                int authMethodId;
                // Tokens that are not numbers or are not defined enum values are skipped, so
                // "1,x,99" gives only 1 when 99 is undefined.
                if (int.TryParse(authId, out authMethodId) && Enum.IsDefined(typeof(AuthMethodType), authMethodId))
                    authenticationMethodTypes.Add((AuthMethodType)authMethodId);
            }

            return authenticationMethodTypes;
        }

        internal string GetApiAuthenticationOrderString(IEnumerable<AuthMethod> methods)
        {
            if (methods == null)
                return null;

            var methodsList = methods.ToList();

            if (!methodsList.Any())
                return null;

            var builder = new StringBuilder();

            foreach (var m in methodsList)
            {
                builder.Append((int)m.Type);
                builder.Append(ApiAuthenticationMethodOrderSeparator);   
            }

            // Writes one separator after each id and trims the last one. Example: types 2 and 5
            // give "2,5".
            return builder.ToString().TrimEnd(ApiAuthenticationMethodOrderSeparator); 
        }

        #endregion
    }

}
