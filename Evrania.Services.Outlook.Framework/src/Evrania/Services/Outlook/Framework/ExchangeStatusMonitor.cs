using System;
using System.Threading;
using Microsoft.Win32;
using Evrania.Logging;

// ReSharper disable once CheckNamespace
namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// ExchangeStatusMonitor provides a more stable view of Exchange Online status.
    /// Because having a reliable online status is important when Exchange is being used
    /// even when Exchange is under high load it can appear “offline” if Outlook fails to run its
    /// subscriptions properly, if a call to the Exchange store fails with MAPI_E_TIMEOUT (0x8004011f),
    /// while Outlook’s isExchangeOffline property becomes true, this monitor will say otherwise.
    /// </summary>
    public class ExchangeStatusMonitor : IDisposable
    {
        private readonly ILog _log = Log.Default.GetLogger<ExchangeStatusMonitor>();

        private TimeSpan _transientWaitPeriod;
        private TimeSpan _transientOfflineWaitPeriod;

        private readonly IExchangeRepository _exchange;
        private bool _isExchangeOnline;
        private DateTime _changeBegin = DateTime.Now;

        private readonly TimeSpan _pingInterval;
        private readonly Timer _pingTimer;
        private readonly TimeSpan _pingStartInterval;

        /// <summary>
        /// Creates a new instance of the <see cref="ExchangeStatusMonitor"/> class.
        /// </summary>
        public ExchangeStatusMonitor(IExchangeRepository exchange, long transientWaitPeriod, long transientOfflineWaitPeriod, long tickInterval = TimeSpan.TicksPerSecond * 10, long tickStart = TimeSpan.TicksPerSecond * 75)
        {
            if (exchange == null)
            {
                throw new ArgumentNullException("exchange");
            }

            _exchange = exchange;
            _transientWaitPeriod = TimeSpan.FromTicks(transientWaitPeriod);
            _transientOfflineWaitPeriod = TimeSpan.FromTicks(transientOfflineWaitPeriod);
            _pingInterval = TimeSpan.FromTicks(tickInterval);
            _pingStartInterval = TimeSpan.FromTicks(tickStart);
            if (_log.IsDebugEnabled)
            {
                _log.Debug("ping interval: {0}", _pingInterval);
            }

            // The first ping comes after the start delay, 75 seconds by default, so the starting
            // state read below is normally set before any tick.
            _pingTimer = new Timer(StatusPing, null, _pingStartInterval, _pingInterval);
            _powerModeStatus = null;
            try
            {
                // If this throws, the state stays false, so the first online ping counts as a
                // change.
                _isExchangeOnline = !_exchange.IsExchangeNetworkOffline;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to call IsExchangeNetworkOffline.", ex);
                }
            }
        }
        /// <summary>
        /// Event for online / offline changes
        /// </summary>
        public event EventHandler<OnlineStatusEventArgs> Changed;

        /// <summary>
        /// Captures power status
        /// </summary>
        public void SetPowerModeStatus(PowerModes? powerMode)
        {
            _powerModeStatus = powerMode;
        }

        private PowerModes? _powerModeStatus;

        /// <summary>
        /// The transient wait period.
        /// </summary>
        public TimeSpan TransientWaitPeriod
        {
            get { return _transientWaitPeriod; }
            set { _transientWaitPeriod = value; }
        }

        /// <summary>
        /// The transient wait period for online changes.
        /// </summary>
        public TimeSpan TransientOfflineWaitPeriod
        {
            get { return _transientOfflineWaitPeriod; }
            set { _transientOfflineWaitPeriod = value; }
        }

        public TimeSpan PingInterval
        {
            get { return _pingInterval; }
        }

        private void StatusPing(object state)
        {
            bool online;
            try
            {
                online = !_exchange.IsExchangeNetworkOffline;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to call IsExchangeNetworkOffline.", ex);
                }
                return;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("ping, now online: {0}, online: {1}", online, _isExchangeOnline);
            }

            // A new reading only restarts the clock and sends nothing. If it flips back before the
            // wait ends, the clock restarts again.
            if (online != _isExchangeOnline)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("status changed indicating event beginning");
                }
                _changeBegin = DateTime.Now;
                _isExchangeOnline = online;
                return;
            }

            var span = DateTime.Now - _changeBegin;
            // A state read as online waits the offline period, and one read as offline waits the
            // transient period.
            var waitPeriod = online ? _transientOfflineWaitPeriod : _transientWaitPeriod;
            // Span counts from the first differing reading, so it only grows in steps of the ping
            // interval. With 10-second pings and a 30-second wait, the event fires on the third
            // matching ping. The clock then resets, so while the state holds the event repeats
            // about every 30 seconds.
            if (span >= waitPeriod)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0} passed, changing exchange online status", span);
                }
                _isExchangeOnline = online;
                _changeBegin = DateTime.Now;
                if (Changed != null)
                {
                    // Listener exceptions are caught so they do not escape the timer's thread-pool
                    // callback, where an unhandled exception ends the process.
                    try
                    {
                        // The power state is whatever SetPowerModeStatus last stored, and null
                        // until it is called.
                        Changed(this, new OnlineStatusEventArgs(online, _powerModeStatus));
                    }
                    catch (Exception ex)
                    {
                        _log.Error("unhandled exception reporing exchange online status", ex);
                    }
                }
            }
            else
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("exchange is {0} for {1} ({2} needed)", online ? "online" : "offline", span, waitPeriod);
                }
            }
        }

        public void Dispose()
        {
            _pingTimer.Dispose();
        }
    }
}
