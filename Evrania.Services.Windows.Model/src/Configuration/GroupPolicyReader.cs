/*
 * Loads group policy settings on demand into one machine-wide cache and one cache per client
 * process, then answers key lookups from those caches. Callers go through the shared Instance to
 * GetMachineOption or GetUserOption. The first call for a cache creates an empty
 * NameValueCollection, then runs the matching ReadPolicies overload. That overload hands the
 * collection and each setting to GroupPolicyHelper through the private Read and ReadSecure
 * wrappers. Later calls only look up keys, and nothing here clears or reloads either cache.
 */
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Common.Configuration;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evrania.Services.Windows.Model.Utils;
using Evrania.Logging;

namespace Evrania.Services.Windows.Model.Configuration
{
    #pragma warning disable 618
    public class GroupPolicyReader
    {
        #region Private Data Members

        private ILog _log = LogFactory.GetLogger<GroupPolicyReader>();
        private NameValueCollection _machinePolicies;
        /// <summary>
        /// Keyed by ClientSessionId.ClientProcessId, so sessions that share a process id also share
        /// one cache entry.
        /// </summary>
        private Dictionary<int, NameValueCollection> _userPolicies = new Dictionary<int, NameValueCollection>();

        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        private static  GroupPolicyReader _instance;

        #endregion

        #region Private Methods

        /// <summary>
        /// Called only from GetMachineOption, after _machinePolicies has been set to an empty
        /// collection, which the machine Read and ReadSecure overloads then pass to
        /// GroupPolicyHelper.
        /// </summary>
        private void ReadPolicies()
        {
            //Proxy
            Read(KnownSetting.WebProxyEnabled, false);
            // The call above passes false for ignoreDefaultKey, while the proxy reads from here on
            // pass true; what that flag changes is decided inside GroupPolicyHelper.
            Read(KnownSetting.WebProxyType, true);
            Read(KnownSetting.WebProxyUrl, true);
            Read(KnownSetting.WebProxyPort, true);
            Read(KnownSetting.PreventWebProxySettingsUpdate, true);
            Read(KnownSetting.WebProxyUserName, true);
            // Passing null makes ReadSecure fall back to DataProtection.Protect.
            ReadSecure(KnownSetting.WebProxyPassword, null, true);
            Read(KnownSetting.PreventWebProxySecurityUpdate, true);

            //Storage
            Read(KnownSetting.EnableSql, true);
            Read(KnownSetting.DataCacheSize, true);

            //Database Connection
            var persistenceProvider = Read(KnownSetting.InjectionPersistenceProviderGroup, true)?.ToLowerInvariant();
            // The value is lowercased first, so "MySQL" and "MYSQL" both match "mysql". When the
            // setting is absent, ?. yields null, neither branch runs and no connection string is
            // read.
            if (persistenceProvider == "mssql")
            {
                // Only the chosen provider's connection string is read, and it goes through that
                // provider's own protector instead of DataProtection.Protect.
                ReadSecure(KnownSetting.InjectionMssqlConnectionString, MssqlConnectionStringProtector.ProtectConnectionString, true);
            }
            if (persistenceProvider == "mysql")
            {
                ReadSecure(KnownSetting.InjectionMysqlConnectionString, MysqlConnectionStringProtector.ProtectConnectionString, true);
                Read(KnownSetting.InjectionMysqlConnectorLocation, true);
            }

            //Logging
            Read(KnownSetting.LogDirectory, true);
            Read(KnownSetting.LogUsername, true);
            Read(KnownSetting.OverrideDataFolder, true);
            Read(KnownSetting.LoggingMaxFileSize, true);
            Read(KnownSetting.LoggingMaxLogRolls, true);

            //Discovery
            Read(KnownSetting.UseDiscoveryWorkarounds, true);
            Read(KnownSetting.UseGridOverride, true);
            Read(KnownSetting.GridOverrideUrl, true);

            //Diagnostics
            if (_log.IsDebugEnabled)
            {
                if (_machinePolicies != null)
                {
                    foreach (var policy in _machinePolicies.ToDictionary())
                    {
                        // Each value is looked up again from the collection by its key, rather
                        // than taken from the dictionary entry.
                        _log.Debug("GPO: Store = '" + GroupPolicyClassNames.EvraniaServiceMachine + "', " + policy.Key + " = '" + _machinePolicies[policy.Key] + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Called only from GetUserOption, after an empty collection is added for
        /// sid.ClientProcessId. The per-session Read overload indexes _userPolicies directly, so it
        /// would throw KeyNotFoundException if that entry were missing.
        /// </summary>
        private void ReadPolicies(ClientSessionId sid)
        {
            //Basic settings
            Read(KnownSetting.Theme, sid, false);
            Read(KnownSetting.PreviewPanePosition, sid, false);
            Read(KnownSetting.PreventLookAndFeelUpdate, sid, true);

            //Email notification / responses
            Read(KnownSetting.OnHoldItemsIgnoreNotifications, sid, false);
            Read(KnownSetting.PreventHoldNotificationUpdate, sid, true);
            Read(KnownSetting.AutoSsoAuthenticationRequiresDomain, sid, true);
            Read(KnownSetting.AutoSsoAuthenticationTimeoutSeconds, sid, true);
            Read(KnownSetting.MaxAutoSsoAuthenticationAttempts, sid, true);

            //Diagnostics
            if (_log.IsDebugEnabled)
            {
                // The dictionary indexer needs the entry to exist, which GetUserOption guarantees
                // before this method runs.
                if (_userPolicies?[sid.ClientProcessId] != null)
                {
                    foreach (var policy in _userPolicies?[sid.ClientProcessId]?.ToDictionary())
                    {
                        _log.Debug($"{"GPO"}: Store = '{GroupPolicyClassNames.EvraniaServiceUser}', ClientProcessId = '{sid.ClientProcessId}', {policy.Key} = '{_userPolicies[sid.ClientProcessId][policy.Key]}'", "GPO");
                    }

                }
            }
        }

        /// <summary>
        /// Provide a static instance property
        /// </summary>
        public static GroupPolicyReader Instance => _instance ?? (_instance = new GroupPolicyReader());

        /// <summary>
        /// Read a single configuration value for a computer
        /// </summary>
        /// <param name="key">The key to be returned</param>
        /// <returns>The value associated with the key</returns>
        public string GetMachineOption(string key)
        {
            // The collection is assigned before ReadPolicies runs because every machine Read
            // reaches it through this field. A key that is not in the collection makes the indexer
            // return null.
            if (_machinePolicies == null)
            {
                _machinePolicies = new NameValueCollection();
                ReadPolicies();
            }

            return _machinePolicies[key];
        }

        /// <summary>
        /// Read a single configuration value for a specfic user session on a computer
        /// </summary>
        /// <param name="sid">The user session ID to be used</param>
        /// <param name="key">The key to be returned</param>
        /// <returns>The value associated with the key</returns>
        public string GetUserOption(ClientSessionId sid, string key)
        {
            // For example, two calls with ClientProcessId 42 read the policies once; a later call
            // with 43 adds and fills a second collection.
            if (!_userPolicies.ContainsKey(sid.ClientProcessId))
            {
                _userPolicies.Add(sid.ClientProcessId, new NameValueCollection());
                ReadPolicies(sid);
            }

            var policies = _userPolicies[sid.ClientProcessId];
            return policies[key];
        }

        #endregion

        /// <summary>
        /// A null encryptionProvider falls back to DataProtection.Protect, and the result is handed
        /// to GroupPolicyHelper.ReadSecure along with the machine cache.
        /// </summary>
        private string ReadSecure<T>(KnownSettingDefinition<T> knownSetting, Func<string, string> encryptionProvider = null, bool ignoreDefaultKey = true)
        {
            return GroupPolicyHelper.ReadSecure(_machinePolicies, knownSetting, encryptionProvider ?? DataProtection.Protect, ignoreDefaultKey);
        }

        /// <summary>
        /// Indexes _userPolicies without a check, so the entry for sid.ClientProcessId must already
        /// exist.
        /// </summary>
        private string ReadSecure<T>(KnownSettingDefinition<T> knownSetting, ClientSessionId sid, Func<string, string> encryptionProvider = null, bool ignoreDefaultKey = true)
        {
            return GroupPolicyHelper.ReadSecure(_userPolicies[sid.ClientProcessId], knownSetting, encryptionProvider ?? DataProtection.Protect, ignoreDefaultKey);
        }

        /// <summary>
        /// Works on _machinePolicies, which GetMachineOption creates before the first call.
        /// </summary>
        private string Read<T>(KnownSettingDefinition<T> knownSetting, bool ignoreDefaultKey = true)
        {
            return GroupPolicyHelper.Read(_machinePolicies, knownSetting, ignoreDefaultKey);
        }

        /// <summary>
        /// Same precondition as the per-session ReadSecure: the cache entry for this process id
        /// must already exist.
        /// </summary>
        private string Read<T>(KnownSettingDefinition<T> knownSetting, ClientSessionId sid, bool ignoreDefaultKey = true)
        {
            return GroupPolicyHelper.Read(_userPolicies[sid.ClientProcessId], knownSetting, ignoreDefaultKey);
        }
    }
}
