/*
 * Keeps one SqliteHelper per client process, shared through static dictionaries with a reference
 * count, and brings each database file up to the required schema version. The constructor finds or
 * creates the helper for the current session's process, then runs TryUpgrade. TryUpgrade runs a
 * SqliteUpdater under impersonation of the client process, at most once per file tag per process
 * unless resetUpgrades is set. The version is kept as a text value in the GlobalOption table. Each
 * Dispose lowers the count, and the helper is disposed and removed when the count reaches zero or
 * when all are forced out.
 */
using System.Collections.Concurrent;
using System;
using System.Collections.Generic;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Resources;
using Evrania.Services.Windows.Model.Utils;

namespace Evrania.Services.Windows.Core.Application.Persistence
{
    internal class SqliteVersionedPersistence : IVersionedPersistence
    {
        private const string GlobalOptionTableName = "GlobalOption";
        private const string GlobalOptionVersionKeyName = "DatabaseVersion";
        private static readonly ILog _log = LogFactory.GetLogger<SqliteVersionedPersistence>();
        private readonly int _requiredMinVersion;
        /// <summary>
        /// Static, so upgrades of different databases in the process also run one at a time.
        /// </summary>
        private static readonly object UpgradeLock = new object();
        /// <summary>
        /// File tags whose upgrade has gone through in this process; TryUpgrade skips any tag
        /// already listed here.
        /// </summary>
        private static readonly HashSet<string> UpgradedFiles = new HashSet<string>();

        /// <summary>
        /// Keyed by the data session id, which is the client process id, so all instances for one
        /// process share one helper and one connection.
        /// </summary>
        private static readonly ConcurrentDictionary<int, SqliteHelper> _sqliteHelperList = new ConcurrentDictionary<int, SqliteHelper>();
        private static readonly ConcurrentDictionary<int, int> _sqliteHelperCountList = new ConcurrentDictionary<int, int>();

        protected static bool HandleRestart = false;

        protected SqliteVersionedPersistence(string dataRoot, string dbResourceTag, string dbFileTag, string dbUpgradeTag, int requiredMinVersion,
                                             bool resetUpgrades, string dbFolderName = null)
        {
            if (dbResourceTag == null) throw new ArgumentNullException("dbResourceTag");
            if (dbFileTag == null) throw new ArgumentNullException("dbFileTag");
            if (dbUpgradeTag == null) throw new ArgumentNullException("dbUpgradeTag");
            if (requiredMinVersion < 1) throw new ArgumentException(Strings.SqliteVersionedPersistence_NeedPositiveMinVersion, "requiredMinVersion");

            _requiredMinVersion = requiredMinVersion;

            // The lock makes the check-then-increment or check-then-create a single step across
            // both dictionaries, which their own thread safety does not give.
            lock (_sqliteHelperList)
            {
                // Needs a current MswContext: when CurrentSessionId is null, GetDataSessionId
                // dereferences null and throws.
                var id = GetDataSessionId(CurrentSessionId);
                if (id <= 0)
                {
                    if (_log.IsFatalEnabled) _log.Fatal("{0}: **** FATAL ERROR *** Invalid ID for create, session [{1}]", MswContext.DataTag, CurrentSessionId);
                    throw new InvalidOperationException("Data session ID must be > 0");
                }

                if (_sqliteHelperList.ContainsKey(id))
                {
                    // Example: a second instance for process 42 finds the entry and raises its
                    // count from 1 to 2, so one Dispose alone will not close the helper.
                    _sqliteHelperCountList[id]++;
                    if (_log.IsDebugEnabled) _log.Debug("{0}: INCREMENTED ref count to {1} for sqlite persistence for ID: {2}", MswContext.DataTag, _sqliteHelperCountList[id], id);
                }
                else
                {
                    if (_log.IsDebugEnabled) _log.Debug("{0}: CREATING new sqlite persistence for ID: {1}, session [{2}]", MswContext.DataTag, id, CurrentSessionId);
                    _sqliteHelperList[id] = new SqliteHelper(id, dataRoot, dbResourceTag, dbFileTag, dbFolderName);
                    _sqliteHelperCountList[id] = 1;
                }
            }

            TryUpgrade(CurrentSessionId, dbUpgradeTag, dbFileTag, resetUpgrades);
        }

        /// <summary>
        /// Returns null when no helper is registered for the session's process; callers such as
        /// GetCurrentVersion use the result directly.
        /// </summary>
        protected SqliteHelper GetSql(ClientSessionId csId)
        {
            lock (_sqliteHelperList)
            {
                var id = GetDataSessionId(csId);
                if (!_sqliteHelperList.ContainsKey(id))
                {
                    if (_log.IsErrorEnabled) _log.Error("{0}: **** FATAL ERROR *** Unable to find sqlite persistence for ID: {1}, session [{2}]",
                                                        MswContext.DataTag, id, csId);
                    return null;
                }

                return _sqliteHelperList[id];
            }
        }

        protected virtual void OnFirstOpen()
        {
        }

        /// <summary>
        /// Runs under the static UpgradeLock, so two instances opening the same file cannot upgrade
        /// it at the same time. OnFirstOpen runs before the updater, giving derived classes a hook
        /// ahead of any schema change.
        /// </summary>
        private void TryUpgrade(ClientSessionId sessionId, string dbUpgradeTag, string dbFileTag, bool resetUpgrades)
        {
            lock (UpgradeLock)
            {
                if (resetUpgrades || !UpgradedFiles.Contains(dbFileTag))
                {
                    try
                    {
                        OnFirstOpen();

                        var upd = new SqliteUpdater(sessionId, GetSql(sessionId), this, _requiredMinVersion, dbUpgradeTag);
                        if (upd.CanUpgrade)
                        {
                            // turn into app
                            using (new ImpersonationManager(sessionId.ClientProcessId))
                            {
                                upd.Execute();
                            }
                        }

                        // Marked as upgraded only when the upgrade went through, so a failed file
                        // is tried again by the next instance that opens it.
                        UpgradedFiles.Add(dbFileTag);
                    }
                    catch (Exception ex)
                    {
                        // indicate the upgrade didn't work
                        _log.Warn("database upgrade didn't work", ex);
                        // The exception reaches the constructor, so the new instance is not handed
                        // out, although its reference count was already raised.
                        throw;
                    }
                }
            }
        }

        public int RequiredMinVersion
        {
            get { return _requiredMinVersion; }
        }

        /// <summary>
        /// Returns 1 when the GlobalOption table does not exist or its DatabaseVersion value does
        /// not parse as an int. The value is read as a string, so ExecuteScalar throws if the
        /// stored value comes back as another type.
        /// </summary>
        public int GetCurrentVersion(ClientSessionId sessionId)
        {
            // is it initialized
            if (GetSql(sessionId).TableExists(GlobalOptionTableName))
            {
                // need to impersonate here as this might create the DB
                string version;
                using (new ImpersonationManager(sessionId.ClientProcessId))
                {
                    version = GetSql(sessionId).ExecuteScalar<string>(GlobalOptionTableName, "Value", new[] { "Name=(?)" }, GlobalOptionVersionKeyName);
                }

                int value;
                if (int.TryParse(version, out value))
                {
                    return value;
                }
            }

            return 1;
        }

        /// <summary>
        /// Does nothing when the GlobalOption table is missing. Because this is an update, nothing
        /// is written when no DatabaseVersion row exists yet.
        /// </summary>
        public void SetCurrentVersion(ClientSessionId sessionId, int version)
        {
            // is it initialized
            if (GetSql(sessionId).TableExists(GlobalOptionTableName))
            {
                using (new ImpersonationManager(sessionId.ClientProcessId))
                {
                    var exists = GetSql(sessionId).ExecuteScalar<string>(GlobalOptionTableName, "Value", new[] { "Name=(?)" }, GlobalOptionVersionKeyName);
                    GetSql(sessionId).Update(GlobalOptionTableName, new[] { "Value" }, new object[] { (long)version }, new[] { "Name=(?)" }, GlobalOptionVersionKeyName);
                }
            }
        }

        /// <summary>
        /// Disposes every helper whatever its reference count and empties both maps, so later
        /// GetSql calls return null until a new instance registers.
        /// </summary>
        public static void DisposeAll()
        {
            lock (_sqliteHelperList)
            {
                foreach (var helperList in _sqliteHelperList)
                {
                    if (_log.IsDebugEnabled) _log.Debug("{0}: DisposeAll sqlite persistence. SessionId is {1}.", MswContext.DataTag, helperList.Key);
                    helperList.Value.Dispose();
                }
                _sqliteHelperList.Clear();
                _sqliteHelperCountList.Clear();
            }
        }

        /// <summary>
        /// The session is resolved from the calling thread's context at dispose time, not the one
        /// seen at construction. It must name the same client process for the right count to drop.
        /// </summary>
        public void Dispose()
        {
            Dispose(CurrentSessionId, false);
        }

        public static void Dispose(ClientSessionId clientSessionId, bool disposeAll)
        {
            if (clientSessionId == null)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: Attempting Dispose(All={1}) of sqlite persistence. ClientSessionId is null.", MswContext.DataTag, disposeAll);
                return;
            }

            var id = GetDataSessionId(clientSessionId);
            if(_log.IsDebugEnabled) _log.Debug("{0}: Attempting Dispose(All={1}) of sqlite persistence for ID: {2}, session: [{3}]", MswContext.DataTag, disposeAll, id, clientSessionId);
            Dispose(id, disposeAll);
        }

        /// <summary>
        /// Example: process 42 with count 2. The first Dispose lowers it to 1 and only logs; the
        /// second reaches 0, disposes the helper and removes both entries. With disposeAll set, the
        /// count is not lowered and the helper is removed at once.
        /// </summary>
        private static void Dispose(int dataSessionId, bool disposeAll)
        {
            lock (_sqliteHelperList)
            {
                if (!_sqliteHelperList.ContainsKey(dataSessionId))
                {
                    if (_log.IsDebugEnabled) _log.Debug("{0}: No active sqlite persistence found to dispose for ID: {1}]", MswContext.DataTag, dataSessionId);
                    return;
                }

                if (!disposeAll)
                {
                    _sqliteHelperCountList[dataSessionId]--;
                }
                var refCnt = _sqliteHelperCountList[dataSessionId];

                if (disposeAll || refCnt == 0)
                {
                    if (_log.IsDebugEnabled) _log.Debug("{0}: DISPOSING sqlite persistence for ID: {1}. Orphaned References = {2}.", MswContext.DataTag, dataSessionId, refCnt);
                    _sqliteHelperList[dataSessionId].Dispose();
                    SqliteHelper holder;
                    _sqliteHelperList.TryRemove(dataSessionId, out holder);
                    int holderInt;
                    _sqliteHelperCountList.TryRemove(dataSessionId, out holderInt);
                }
                else
                {
                    if (_log.IsDebugEnabled) _log.Debug("{0}: DECREMENTED ref count to {1} for sqlite persistence for ID: {2}", MswContext.DataTag, refCnt, dataSessionId);
                }
            }
        }

        private static ClientSessionId CurrentSessionId
        {
            get
            {
                if (TlsContext<MswContext>.Current == null)
                {
                    if (_log.IsErrorEnabled) _log.Error("{0}: MswContext.Current is null.", MswContext.DataTag);
                    return null;
                }
                return TlsContext<MswContext>.Current.SessionId;
            }
        }

        /// <summary>
        /// An id of zero or less is only logged here and still returned; only the constructor
        /// rejects it.
        /// </summary>
        private static int GetDataSessionId(ClientSessionId clientSessionId)
        {
            if (clientSessionId.ClientProcessId <= 0)
            {
                if (_log.IsFatalEnabled) _log.Fatal("{0}: **** FATAL ERROR *** Invalid ID for GetDataSessionId, Session = [{1}]", MswContext.DataTag, CurrentSessionId);
            }
            return clientSessionId.ClientProcessId;
        }
    }
}
