/*
 * Polls the online inbox on a timer and hands each new continuity token to NewMessageReceived
 * subscribers on a separate background thread. On its first unpaused tick, the timer callback sets
 * a message-id cursor from the start date. On each later tick it fetches the tokens after that
 * cursor, queues them and signals an event. The notify thread waits on that event, drains the
 * tokens queued at the start of each pass, fills in any missing smash from the mail repository,
 * and raises the event. A failed token is queued again until the configured attempt limit is
 * reached. Dispose sets the disposed flag and signals the event so that the thread wakes and
 * exits.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Notifications
{
    /// <summary>
    /// Checks to see if there are new mail items
    /// If so, notify our new message provider
    /// </summary>
    public class NotificationOnlineInboxMonitor : NotificationTimerHandler
    {
        private readonly ILog _log = LogFactory.GetLogger<NotificationOnlineInboxMonitor>();

        /// <summary>
        /// The timer callback fills this queue and the notify thread drains it, so both threads use
        /// it without a lock.
        /// </summary>
        private readonly ConcurrentQueue<ContinuityToken> _tokens = new ConcurrentQueue<ContinuityToken>();
        /// <summary>
        /// Counts failed attempts per token string. Only the notify thread reads or writes it, and
        /// an entry is removed once its token is delivered.
        /// </summary>
        private readonly Dictionary<string, int> _tokenAttempts = new Dictionary<string, int>();
        /// <summary>
        /// Read only when the cursor is first set, to find the last message before this date.
        /// </summary>
        private readonly DateTime _startDate;
        private readonly ContinuitySettings _settings;
        /// <summary>
        /// Manual-reset, so a Set made while the thread is draining keeps the event signalled and
        /// the next WaitOne returns at once.
        /// </summary>
        private readonly ManualResetEvent _newTokensEvent = new ManualResetEvent(false);
        private readonly Thread _notifyThread;
        /// <summary>
        /// Cursor into the inbox: null until the first unpaused tick, then the last message id of
        /// the latest non-empty page.
        /// </summary>
        private string _lastMessageId;
        /// <summary>
        /// Proceed writes _paused and the timer callback reads it; Dispose writes _disposed and the
        /// notify thread reads it.
        /// </summary>
        private bool _disposed, _paused;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationOnlineInboxMonitor" /> class.
        /// </summary>
        /// <param name="notificationHandlerParameters">notification handler parameters</param>
        /// <param name="startDate">date to start fetching from</param>
        /// <param name="settings">timer settings</param>
        /// <param name="startPaused">true to start in a paused state, false otherwise</param>
        public NotificationOnlineInboxMonitor(NotificationHandlerParameters notificationHandlerParameters,
            DateTime startDate, ContinuitySettings settings, bool startPaused = true)
            : base(notificationHandlerParameters, TimeSpan.Zero, settings.OnlineInboxPingFrequency)
        {
            if(settings == null)
                throw new ArgumentNullException(nameof(settings));

            if (_log.IsDebugEnabled)
            {
                _log.Debug($"{Constants.LogPrefix.MswService}: NotificationOnlineInboxMonitor: " +
                           $"Starting notification handler every {Interval.Minutes} minutes, " +
                           $"for continuity online inbox monitor for session: {ClientSessionId.ClientProcessId}");
            }

            _startDate = startDate;
            _settings = settings;
            // Defaults to true, so while paused each tick only logs and fetches nothing until
            // Proceed is called.
            _paused = startPaused;

            // A background thread, so it does not keep the process alive; it runs from
            // construction until Dispose.
            _notifyThread = new Thread(NotifyThread) { IsBackground = true, Priority = ThreadPriority.BelowNormal };
            _notifyThread.Start();
        }

        /// <summary>
        /// Proceeds the inbox monitor once it has been paused.
        /// </summary>
        public void Proceed()
        {
            if (_log.IsInfoEnabled)
            {
                _log.Info($"{Constants.LogPrefix.Continuity}: Proceeded Inbox Monitoring.");
            }
            // Takes effect on the next tick, which also sets the cursor from the start date if
            // that has not happened yet.
            _paused = false;
        }

        /// <summary>A new message was received with the specified continuity token</summary>
        public event Action<ContinuityToken> NewMessageReceived;

        /// <summary>
        /// Timer Callback. Polls service to see if there are new messages in the online inbox.
        /// Notifies new messages providers if there are.
        /// </summary>
        /// <param name="state">state</param>
        protected override void TimerCallback(object state)
        {
            try
            {
                if (_paused)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug($"{Constants.LogPrefix.Continuity}: Online Inbox Monitor is paused.");
                    }
                }
                else
                {
                    // The id of the last message before _startDate becomes the starting cursor, so
                    // fetching continues from that point.
                    if (_lastMessageId == null)
                    {
                        using (new MswContext(ClientSessionId))
                        {
                            _lastMessageId = MsoService.GetLastMessageIdBefore(null, _startDate);
                        }

                        if (_log.IsDebugEnabled)
                            _log.Debug($"{Constants.LogPrefix.Continuity}: First message id before {_startDate} " +
                                       $"is {_lastMessageId}");
                    }

                    string lastId;
                    ContinuityTokenPage page;
                    using (new MswContext(ClientSessionId))
                    {
                        // Fetches the tokens after the cursor; lastId becomes the new cursor only
                        // if this page holds tokens.
                        page = MsoService.GetContinuityTokens(null, _lastMessageId);
                        lastId = page.LastMessageId;
                    }

                    if (page?.Tokens != null && page.Tokens.SafeCount() > 0)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug(
                                $"{Constants.LogPrefix.Continuity}: Next id after {_lastMessageId} is {lastId}");
                        }

                        // The cursor moves only on a non-empty page, so an empty page repeats the
                        // same query on the next tick.
                        _lastMessageId = lastId;
                        _log.Info($"{Constants.LogPrefix.Continuity}: Fetched {page.Tokens.SafeCount()} new tokens.");
                        foreach (var token in page.Tokens)
                        {
                            _tokens.Enqueue(token);
                        }
                        // Wakes the notify thread to deliver the newly queued tokens.
                        _newTokensEvent.Set();
                    }
                    else
                    {
                        _log.Debug($"{Constants.LogPrefix.Continuity}: No new tokens.");

                        // Set tokens event just in case there are any new tokens left to process
                        if (_tokens.Count > 0)
                        {
                            // Picks up tokens that a failed delivery queued again, which the last
                            // drain left behind.
                            _newTokensEvent.Set();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to check online inbox.", ex);
                }
            }
        }

        /// <summary>
        /// Runs until Dispose, alternating one drain of the queue with a wait on the new-tokens
        /// event.
        /// </summary>
        private void NotifyThread()
        {
            while (!_disposed)
            {
                if (_tokens.Count > 0)
                {
                    var currentToken = string.Empty;
                    // Only the tokens queued when the drain starts are taken; a failed token is
                    // queued again at the back and waits for the next drain (the next tick).
                    var pending = _tokens.Count;
                    // For example, with three tokens queued and the second failing, pending counts
                    // down from 3 to 0. The failed token goes to the back of the queue and is not
                    // tried again in this pass.
                    while (pending-- > 0 && _tokens.TryDequeue(out var token))
                    {
                        // Checked before each token so that Dispose stops a long drain between
                        // deliveries; the remaining tokens stay queued.
                        if (_disposed)
                        {
                            _log.Debug($"{Constants.LogPrefix.Continuity}: Online Inbox Monitor forcibly closed.");
                            break;
                        }

                        try
                        {
                            // This string is the key into _tokenAttempts, so attempts are counted
                            // per token id.
                            currentToken = token.Token.ToString();
                            // We sometimes don't have the smash from the backend so we need to ask for it
                            if (string.IsNullOrEmpty(token.Smash))
                            {
                                if (_log.IsDebugEnabled)
                                {
                                    _log.Debug($"{Constants.LogPrefix.Continuity}: Smash was empty. Fetching new mail message from token {currentToken}");
                                }

                                using (new MswContext(ClientSessionId))
                                {
                                    var mailItem = MailRepository.GetMessageDetailByMToken(ClientSessionId, null, currentToken);
                                    // The token is replaced only after the fetch succeeds. If a
                                    // subscriber then throws, the copy that already has a smash is
                                    // the one queued again, so the retry skips this fetch.
                                    token = new ContinuityToken(currentToken, mailItem.LegacySmash);
                                }
                            }

                            // Subscribers run on this thread, and an exception from any of them
                            // counts as a failed attempt for the token.
                            NewMessageReceived?.Invoke(token);

                            // Clears the count after a success, so a later delivery failure for
                            // the same id starts again from one.
                            if (_tokenAttempts.ContainsKey(currentToken))
                            {
                                _tokenAttempts.Remove(currentToken);
                            }
                        }
                        catch (Exception ex)
                        {
                            // For example, with a limit of 3: the first failure gives 1 and is
                            // requeued, the second gives 2 and is requeued, and the third gives 3,
                            // which is not below 3, so the token is dropped.
                            var currentTokenTries = _tokenAttempts.ContainsKey(currentToken) 
                                ? _tokenAttempts[currentToken] + 1 
                                : 1;
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error($"{Constants.LogPrefix.Continuity}: Failed to create message " +
                                           $"({currentTokenTries} attempt(s) so far out of {_settings.OnlineInboxMaxCreateMessageAttempts})", ex);
                            }

                            if (currentTokenTries < _settings.OnlineInboxMaxCreateMessageAttempts)
                            {
                                _tokens.Enqueue(token);
                                _tokenAttempts[currentToken] = currentTokenTries;
                            }
                        }
                    }
                }

                // Wakes on a Set from the timer callback or from Dispose, or after 30 minutes at
                // most, then checks _disposed and the queue again.
                _newTokensEvent.WaitOne(TimeSpan.FromMinutes(30));
                _newTokensEvent.Reset();
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug($"{Constants.LogPrefix.Continuity}: Online Inbox Monitor is not running, pushing thread terminated.");
            }
        }

        /// <summary>
        /// Perform dispose actions.
        /// </summary>
        public override void Dispose()
        {
            // Repeated calls do nothing.
            if(_disposed)
                return;

            base.Dispose();
            _disposed = true;
            // Signals the event so the notify thread leaves its wait at once, sees _disposed and
            // ends, instead of sleeping for up to 30 minutes.
            _newTokensEvent.Set();
        }
    }
}
