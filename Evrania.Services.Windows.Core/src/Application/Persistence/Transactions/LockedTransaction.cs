/*
 * Wraps a connection's transaction in a process-wide Monitor lock chosen by a database tag, so
 * transactions that share a tag run one at a time across all instances. The constructor takes the
 * lock before beginning the inner transaction and gives it back if beginning fails. Dispose
 * disposes the inner transaction and then releases the lock. Commit, Rollback and both properties
 * pass straight through. Monitor locks belong to a thread, so each instance must be disposed on
 * the thread that created it.
 */
namespace Evrania.Services.Windows.Core.Application.Persistence.Transactions
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading;

    using Evrania.Logging;
    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Model.Utils;

    using Utils = System.Utils;

    /// <summary>
    /// a transaction with monitor lock
    /// </summary>
    internal class LockedTransaction : IDbTransaction
    {
        /// <summary>
        /// One lock object per tag, shared by every instance in the process; entries are added but
        /// never removed, and all access goes through a lock on the dictionary itself.
        /// </summary>
        private static readonly Dictionary<string, object> TagLocks = new Dictionary<string, object>();

        private static readonly ILog log = LogFactory.GetLogger<LockedTransaction>();

        private readonly IDbTransaction _transaction;

        private readonly object _lockRoot;

        /// <summary>
        /// May be null, in which case the memory figures are simply not logged.
        /// </summary>
        private readonly IDriverSpecificInformation _driverSpecific;

        private readonly bool _logExecutionMetrics;

        public LockedTransaction(string dbTag, IDbConnection connection, IDriverSpecificInformation driverSpecific, bool logExecutionMetrics)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            this._driverSpecific = driverSpecific;
            this._logExecutionMetrics = logExecutionMetrics; // log execution metrics
            // Equal tags yield the same object, so two helpers opened with the same tag serialize
            // their transactions even on different connections.
            this._lockRoot = this.GetLockRoot(dbTag);

            if (log.IsDebugEnabled)
            {
                log.Debug("entering transaction");
            }

            // Waits with no timeout until the current holder for this tag disposes its
            // transaction.
            Monitor.Enter(this._lockRoot);

            if (logExecutionMetrics)
            {
                // Any failure while sampling metrics is swallowed so that logging never stops the
                // transaction; note the 100 ms CPU sample is taken while the lock is already held.
                try
                {
                    float cpuUsage = Utils.GetProcessCPUUsage(System.Diagnostics.Process.GetCurrentProcess().ProcessName, TimeSpan.FromMilliseconds(100));
                    log.Debug("Transaction Start CPU Usage: {0}%", cpuUsage);
                }
                catch { }

                if (driverSpecific != null)
                {
                    var sqliteMem = driverSpecific.GetCoreMemoryUsed();
                    log.Debug("transaction begin: sqlite memory: {0}, working set: {1}", ByteFormat.ToString((ulong)sqliteMem), ByteFormat.ToString((ulong)Environment.WorkingSet));
                }
            }

            // If BeginTransaction throws, no object reaches the caller to dispose, so the lock is
            // released here; without this the tag would stay locked.
            try
            {
                this._transaction = connection.BeginTransaction();
            }
            catch
            {
                Monitor.Exit(this._lockRoot);
                throw;
            }

            if (log.IsDebugEnabled)
            {
                log.Debug("transaction entered");
            }
        }

        private object GetLockRoot(string dbTag)
        {
            // lock code is synchronized
            lock (TagLocks)
            {
                // Dictionary keys cannot be null, so a null tag maps to the empty string and all
                // untagged transactions share one lock.
                if (dbTag == null)
                {
                    dbTag = string.Empty;
                }

                if (!TagLocks.ContainsKey(dbTag))
                {
                    TagLocks.Add(dbTag, new object());
                }

                return TagLocks[dbTag];
            }
        }

        /// <summary>
        /// Handle disposing of the transaction, called when it goes out of scope
        /// </summary>
        public void Dispose()
        {
            // The inner transaction is disposed before the lock is released, so the rollback of an
            // uncommitted transaction happens inside the lock.
            try
            {
                // The finally block releases the lock even when disposing the inner transaction
                // throws.
                this._transaction.Dispose();
            }
            finally
            {
                // Monitor.Exit throws SynchronizationLockException if called from a thread that
                // does not hold the lock.
                Monitor.Exit(this._lockRoot);
            }

            // End-of-transaction metrics are taken after the lock is released, so the 100 ms
            // sample does not delay other waiters.
            if (this._logExecutionMetrics)
            {
                try
                {
                    float cpuUsage = Utils.GetProcessCPUUsage(System.Diagnostics.Process.GetCurrentProcess().ProcessName, TimeSpan.FromMilliseconds(100));
                    log.Debug("Transaction End CPU Usage: {0}%", cpuUsage);
                }
                catch { }

                if (this._driverSpecific != null)
                {
                    var sqliteMem = this._driverSpecific.GetCoreMemoryUsed();
                    log.Debug("transaction end: sqlite memory: {0}, working set: {1}", ByteFormat.ToString((ulong)sqliteMem), ByteFormat.ToString((ulong)Environment.WorkingSet));
                }
            }

            if (log.IsDebugEnabled)
            {
                log.Debug("transaction disposed");
            }
        }

        /// <summary>
        /// Commits the transaction for this transaction wrapper
        /// </summary>
        public void Commit()
        {
            // Committing does not release the lock; only Dispose does.
            this._transaction.Commit();
        }

        /// <summary>
        /// Tells the database to roll back this transaction
        /// </summary>
        public void Rollback()
        {
            this._transaction.Rollback();
        }

        /// <summary>
        /// Gets the database connection associated with this transaction
        /// </summary>
        public IDbConnection Connection
        {
            get
            {
                return this._transaction.Connection;
            }
        }

        /// <summary>
        /// Gets the isolation level used for this transaction
        /// </summary>
        public IsolationLevel IsolationLevel
        {
            get
            {
                return this._transaction.IsolationLevel;
            }
        }
    }
}
