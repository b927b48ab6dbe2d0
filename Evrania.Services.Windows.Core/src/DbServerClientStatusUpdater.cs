/*
 * Polls a database server every 20 seconds and, while it answers, tells every cached Outlook
 * client callback that SQL is online. Each tick first checks internet connectivity, then pings the
 * host taken from the connection source, then runs "select 1" through an ISqlHelper resolved from
 * the kernel. A fully successful tick increments _retries and notifies the clients, and any failed
 * reachability step resets _retries to zero. Once _retries passes AllowedRetries, which takes ten
 * consecutive successes, the timer is disposed and IsRunning turns false, so an owner can discard
 * the instance and create a new one.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core.Modules.Outlook;
using Evrania.Services.Windows.Model;
using Ninject;
using Ninject.Parameters;

namespace Evrania.Services.Windows.Core
{
    public class DbServerClientStatusUpdater : IDisposable
    {
        private readonly string _connSource;
        private Timer _timer;
        private int _retries;
        private const int AllowedRetries = 9;
        private readonly IKernel _injectionKernel;
        private readonly TimeSpan _sqlOfflineCheckInterval = TimeSpan.FromSeconds(20);
        private readonly ILog _log = LogFactory.GetLogger<DbServerClientStatusUpdater>();
        private bool _isRunning = true;

        public DbServerClientStatusUpdater(string connSource, IKernel injectionKernel)
        {
            if (injectionKernel == null) throw new ArgumentNullException("injectionKernel");

            _connSource = connSource;
            // The timer starts here with a first tick 20 seconds out, before _injectionKernel is
            // assigned on the next line; CanExecuteQuery returns false whenever the kernel field
            // is null.
            _timer = new Timer(OfflineCheckTimerCallback, null, _sqlOfflineCheckInterval, _sqlOfflineCheckInterval);
            _injectionKernel = injectionKernel;
        }

        public bool IsRunning
        {
            get { return _isRunning; }
        }

        private bool CanPingSqlServer()
        {
            var isSqlAlive = false;

            try
            {
                using (var ping = new Ping())
                {
                    if (_connSource != null)
                    {
                        // The host of "tcp:host\instance,port" (SQL Server) or "host1,host2" (MySQL).
                        var host = _connSource.Split('\\', ',')[0].Trim();
                        // Removes the protocol prefix, so "tcp:db01\SQLEXPRESS,1433" splits to
                        // "tcp:db01" and ends up as "db01".
                        if (host.StartsWith("tcp:", StringComparison.OrdinalIgnoreCase))
                            host = host.Substring(4);
                        // "." and "(local)" are SQL Server shorthands for this machine, and Ping
                        // cannot send to them as written.
                        if (host == "." || host == "(local)")
                            host = "localhost";
                        PingReply reply = ping.Send(host);

                        if (reply != null)
                        {
                            // An ICMP error reply also counts as reachable, while statuses such as
                            // TimedOut leave the result false.
                            isSqlAlive = reply.Status == IPStatus.Success || reply.Status == IPStatus.IcmpError;
                        }
                    }
                }
            }
            catch (PingException)
            {
                // A PingException, for example from a host name that cannot be resolved, becomes
                // false; other exception types propagate to the timer callback.
                isSqlAlive = false;
            }

            return isSqlAlive;
        }

        private bool CanExecuteQuery()
        {
            var sqlCanExecuteQuery = false;

            if (_injectionKernel != null)
            {
                try
                {
                    // The helper is resolved on every call, and any exception from resolving it or
                    // from running the query yields false with a debug log.
                    ISqlHelper sqlHelper = _injectionKernel.Get<ISqlHelper>();
                    sqlHelper.Execute(@"select 1");
                    sqlCanExecuteQuery = true;
                }
                catch (Exception e)
                {
                    if (_log.IsDebugEnabled) _log.Debug("ping: couldn't execute query on sql server, problem: {0}", e.Message);
                    sqlCanExecuteQuery = false;
                }
            }

            return sqlCanExecuteQuery;
        }

        private void SendClientNotification()
        {
            // Null entries and entries without a callback are skipped, and a throwing callback is
            // logged without stopping notification of the rest.
            var clientCallbacks = OutlookCallbackCache.AllCallbacks;

            foreach (var clientCallback in clientCallbacks)
            {
                if (clientCallback.Value != null)
                {
                    CallbackTag callbackTag = clientCallback.Value;

                    if (callbackTag.Callback != null)
                    {
                        if (_log.IsDebugEnabled) _log.Debug("sql server is online ...");
                        try
                        {
                            callbackTag.Callback.NotifySqlOnline(true);
                        }
                        catch (Exception e)
                        {
                            if (_log.IsDebugEnabled) _log.Debug("failed to callback, exception", e);
                        }
                    }
                }
            }
        }

        private void OfflineCheckTimerCallback(object state)
        {
            var isDbServerPingable = false;

            try
            {
                // If there is no connectivity, or the check itself throws, the tick returns early
                // and leaves _retries unchanged.
                if (!Utils.IsInternetConnected)
                {
                    if (_log.IsDebugEnabled) _log.Debug("internet not connected, while pinging sql server");
                    return;
                }
            }
            catch
            {
                if (_log.IsDebugEnabled) _log.Debug("internet not connected, while pinging sql server");
                return;
            }

            isDbServerPingable = CanPingSqlServer();

            if (isDbServerPingable)
            {
                isDbServerPingable = CanExecuteQuery();
            }

            try
            {
                if (isDbServerPingable)
                {
                    // Counts consecutive successful checks, not failures, because a failed ping or
                    // query resets it to zero below.
                    _retries++;
                    SendClientNotification();
                }
                else
                {
                    _retries = 0;
                }

                // With AllowedRetries at 9, the tenth consecutive success brings _retries to 10,
                // and 10 > 9 stops the timer.
                if (_retries > AllowedRetries)
                {
                    _timer.Dispose();
                    _timer = null;
                    // CreateUpdater in DbServerSystemEventHandler reads this flag to dispose this
                    // finished updater and build a fresh one.
                    _isRunning = false;

                    if (_log.IsDebugEnabled) _log.Debug("reached maximum number of successful retries for sql server");
                }
            }
            catch (Exception e)
            {
                if (_log.IsDebugEnabled) _log.Debug("failed to callback, exception", e);
            }
        }

        /// <summary>
        /// Stops the timer and resets the counter but leaves IsRunning as it is.
        /// </summary>
        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
                _retries = 0;
            }
        }
    }
}
