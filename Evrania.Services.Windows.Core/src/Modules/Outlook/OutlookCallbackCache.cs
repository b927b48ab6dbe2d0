/*
 * Keeps a process-wide map from client session id to the Outlook callback registered for it, held
 * in a concurrent dictionary so threads can register, remove and look up entries without their own
 * locking. Registering again for the same id replaces the earlier callback. Lookups of an absent
 * id return null or false. AllCallbacks hands out a snapshot copy, which callers can enumerate
 * while sessions keep changing.
 */
namespace Evrania.Services.Windows.Core.Modules.Outlook
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    using Evrania.Logging;
    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Interfaces;
    using Evrania.Services.Windows.Model;

    /// <summary>
    /// Holder stored as the map value; its Callback can be reassigned without replacing the map
    /// entry.
    /// </summary>
    internal class CallbackTag
    {
        public CallbackTag(IOutlookCallback callback)
        {
            this.Callback = callback;
        }

        public IOutlookCallback Callback { get; set; }
    }

    internal static class OutlookCallbackCache
    {
        private static readonly ConcurrentDictionary<ClientSessionId, CallbackTag> Callbacks = new ConcurrentDictionary<ClientSessionId, CallbackTag>();
        private static readonly ILog                                               _log      = LogFactory.GetLogger(typeof(OutlookCallbackCache));

        public static void RegisterCallback(ClientSessionId sessionId, IOutlookCallback callback)
        {
            if (sessionId == null) throw new ArgumentNullException("sessionId");
            if (callback == null) throw new ArgumentNullException("callback");
            if (_log.IsDebugEnabled)
                _log.Debug(
                    "{0}: REGISTER callback - session Id : {1}",
                    "AUTH",
                    sessionId);

            // Indexer assignment adds or overwrites, so a second registration for a session
            // replaces the old callback instead of throwing.
            Callbacks[sessionId] = new CallbackTag(callback);
        }

        public static void UnregisterCallback(ClientSessionId sessionId)
        {
            // A null id is ignored here, unlike in RegisterCallback, and TryRemove on an absent id
            // simply returns false.
            if(sessionId != null)
            {
                if (_log.IsDebugEnabled)
                    _log.Debug(
                    "{0}: UNREGISTER callback - session Id : {1}",
                    "AUTH",
                    sessionId);
                CallbackTag callback;
                Callbacks.TryRemove(sessionId, out callback);
            }
        }

        public static CallbackTag GetCallback(ClientSessionId sessionId)
        {
            CallbackTag callback;
            // Leaves callback null when nothing is registered, and a null sessionId makes
            // TryGetValue throw ArgumentNullException.
            Callbacks.TryGetValue(sessionId, out callback);
            if (_log.IsDebugEnabled)
                _log.Debug(
                    "{0}: GET callback - session Id : {1}",
                    "AUTH",
                    sessionId);
            return callback;
        }

        public static bool IsCallbackRegistered(ClientSessionId sessionId)
        {
            var found = Callbacks.ContainsKey(sessionId);
            if (_log.IsDebugEnabled)
                _log.Debug(
                    "{0}: LOOKUP callback, found: {1} - session Id : {2}",
                    "AUTH",
                    found,
                    sessionId);
            return found;
        }

        public static Dictionary<ClientSessionId, CallbackTag> AllCallbacks
        {
            // Copies the entries present now, so later registrations and removals do not show in
            // the returned dictionary.
            get { return new Dictionary<ClientSessionId, CallbackTag>(Callbacks); }
        }
    }
}
