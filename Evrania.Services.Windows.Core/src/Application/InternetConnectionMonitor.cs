/*
 * Polls Utils.IsInternetConnected every five seconds on a System.Threading.Timer, raises
 * InternetConnectionChanged with the new state, and records the last UTC time a check reported
 * offline. A reference count decides when the timer exists. The static constructor and the event's
 * add and remove accessors share that count: the first increment creates the timer, and a return
 * to zero disposes it and forgets the known state. The timer callback compares each reading with
 * the stored state and notifies on the first reading and on changes.
 */
using System;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Windows.Core.Application
{
    static class InternetConnectionMonitor
    {
        private static readonly ILog log = LogFactory.GetLogger(typeof(InternetConnectionMonitor));

        private static Action<bool> _changedDelegate;
        private static int _counter;
        private static Timer _pingTimer;
        private static bool? _isOnline;
        private static DateTime _lastSeenOffline;

        static InternetConnectionMonitor()
        {
            // Starts a day in the past so the value reads as long ago until the first offline
            // reading replaces it.
            _lastSeenOffline = DateTime.UtcNow - TimeSpan.FromHours(24);
            // The type takes one count of its own, so polling begins on first use even before any
            // handler subscribes.
            IncrementPing();
        }

        public static event Action<bool> InternetConnectionChanged
        {
            add
            {
                _changedDelegate += value;
                IncrementPing();
            }
            remove
            {
                // Handlers are only detached while the count is positive; a remove that finds it
                // at zero leaves the delegate as it is.
                if (DecrementPing())
                    _changedDelegate -= value;
            }
        }

        private static void IncrementPing()
        {
            if (_counter == 0 && _pingTimer == null)
                _pingTimer = new Timer(PingConnectionCallback, null, TimeSpan.Zero, TimeSpan.FromSeconds(5));

            _counter++;
        }

        private static bool DecrementPing()
        {
            if (_counter > 0)
            {
                _counter--;
                if (_counter == 0)
                {
                    _pingTimer.Dispose();
                    _pingTimer = null;
                    // Clearing the state makes the next timer's first tick report the connection
                    // again as an initial reading.
                    _isOnline = null;
                }
                return true;
            }
            return false;
        }

        private static void PingConnectionCallback(object state)
        {
            try
            {
                var isOnline = Utils.IsInternetConnected;

                // Note current date + time in UTC if we are offline
                if (!isOnline)
                {
                    // store as UTC, consumer can convert as needed
                    _lastSeenOffline = DateTime.UtcNow;
                }

                if (_isOnline == null)
                {
                    _isOnline = isOnline;
                    _changedDelegate?.Invoke(_isOnline.Value);
                }
                else if (_isOnline != isOnline && _changedDelegate != null)
                {
                    // Since the reading differs from the stored value, the negation equals the
                    // fresh reading. With no handler attached the stored state is not updated, so
                    // a change is reported on the first tick after a handler subscribes.
                    _changedDelegate(!_isOnline.Value);
                    if (_isOnline.HasValue)
                        _isOnline = !_isOnline.Value;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so a failed check does not escape onto the
                // timer thread and the next tick still runs.
                log.Fatal("unhandled", ex);
            }
        }

        public static DateTime LastSeenOfflineUtcDate
        {
            get { return _lastSeenOffline; }
        }
    }
}
