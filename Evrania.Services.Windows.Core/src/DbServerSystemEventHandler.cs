/*
 * Starts database reachability monitoring whenever the machine resumes from sleep or its network
 * addresses change. The constructor reads the configured persistence provider, extracts the server
 * host from the mssql or mysql connection string, and subscribes to the static SystemEvents and
 * NetworkChange events. Both events lead to CreateUpdater, which under a lock replaces a finished
 * DbServerClientStatusUpdater or creates one when none exists, so a handler keeps at most one. If
 * no host is found, the events stay subscribed but do nothing.
 */
using System;
using System.Net.NetworkInformation;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core.Modules.Outlook;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using Microsoft.Win32;
using Evrania.Services.Windows.Model.Utils;
using Ninject;

namespace Evrania.Services.Windows.Core
{
    internal class DbServerSystemEventHandler
    {
        private readonly string _sqlConnSource;
        private readonly bool _sqlEnabled;
        private readonly object _lock = new object();
        private DbServerClientStatusUpdater _updater;
        private readonly IKernel _kernel;

        private readonly ILog _log = LogFactory.GetLogger<DbServerSystemEventHandler>();

        public DbServerSystemEventHandler(IKernel injectionKernel)
        {
            _kernel = injectionKernel;
            _sqlConnSource = GetDataSourceAddress();
            // An empty or null source, as returned for any provider other than mssql or mysql,
            // turns monitoring off.
            _sqlEnabled = !string.IsNullOrEmpty(_sqlConnSource);

            SystemEvents.PowerModeChanged += SystemEventsPowerModeChanged;
            NetworkChange.NetworkAddressChanged += NetworkChangeNetworkAddressChanged;
        }

        private string GetDataSourceAddress()
        {
            var cm = new ConfigMgr(null, null, MstToolFeed.Instance, null);

            // For mssql the stored string is unprotected first when EnableSql is set, and the
            // DataSource part, such as "tcp:host\instance,port", is returned.
            if (cm.Read<string>(KnownSetting.InjectionPersistenceProviderGroup) == "mssql")
            {
                var connString = cm.Read<string>(KnownSetting.InjectionMssqlConnectionString);

                if (cm.Read<bool>(KnownSetting.EnableSql))
                {
                    connString = MssqlConnectionStringProtector.UnProtectConnectionString(connString);
                }

                var connBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder(connString); ;
                return connBuilder.DataSource;
            }
            
            if (cm.Read<string>(KnownSetting.InjectionPersistenceProviderGroup) == "mysql")
            {
                var connString = cm.Read<string>(KnownSetting.InjectionMysqlConnectionString);

                if (cm.Read<bool>(KnownSetting.EnableSql))
                {
                    connString = MysqlConnectionStringProtector.UnProtectConnectionString(connString);
                }

                // For mysql the Server value is returned, and it may list several comma-separated
                // hosts that the updater splits.
                var connBuilder = new McMySqlConnectionStringBuilder(connString);
                return connBuilder.Server;
            } 
            return string.Empty;
        }

        private void NetworkChangeNetworkAddressChanged(object sender, EventArgs e)
        {
            // The global proxy is reset to the system proxy before the database is checked on the
            // new network.
            GlobalWebProxy.SetToSystemWebProxy();
            CreateUpdater();
        }

        private void SystemEventsPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Only Resume starts a check; Suspend and StatusChange are ignored.
            if (e.Mode == PowerModes.Resume)
            {
                if (_log.IsDebugEnabled) _log.Debug("system is about to resume, getting the sql server ping status");
                CreateUpdater();
            }
        }

        private void CreateUpdater()
        {
            try
            {
                if (_sqlEnabled)
                {
                    lock (_lock)
                    {
                        // The lock is needed because power and network events can arrive on
                        // different threads at once; a running updater is kept, so repeated events
                        // do not stack timers.
                        if (_updater != null && !_updater.IsRunning)
                        {
                            _updater.Dispose();
                            _updater = null;
                        }

                        if (_updater == null)
                        {
                            if (_log.IsDebugEnabled) _log.Debug("creating sql server ping monitor");

                            DbServerClientStatusUpdater updater = new DbServerClientStatusUpdater(_sqlConnSource, _kernel);

                            _updater = updater;
                        }
                    }
                }
            }
            catch(Exception)
            {
                if(_log.IsDebugEnabled) _log.Debug("creating update did not work for ms sql");
            }
        }
    }
}
