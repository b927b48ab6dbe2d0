namespace Evrania.Services.Windows.Core.Application.Persistence.Transactions
{
    using System;
    using System.Data;

    using Evrania.Logging;
    using Evrania.Services.Windows.Model.Utils;

    using Utils = System.Utils;

    /// <summary>
    /// Fake transaction which does no locking and no begin / end transaction
    /// </summary>
    internal class FakeTransaction : IDbTransaction
    {
        /// <summary>
        /// Held only so Connection can return it; no transaction is ever started on it.
        /// </summary>
        private readonly IDbConnection _connection;

        public FakeTransaction(IDbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            this._connection = connection;
        }

        /// <summary>
        /// Handle disposing of the transaction, called when it goes out of scope
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Commits the transaction for this transaction wrapper
        /// </summary>
        public void Commit()
        {
        }

        /// <summary>
        /// Tells the database to roll back this transaction
        /// </summary>
        public void Rollback()
        {
        }

        /// <summary>
        /// Gets the database connection associated with this transaction
        /// </summary>
        public IDbConnection Connection
        {
            get
            {
                return this._connection;
            }
        }

        /// <summary>
        /// Gets the isolation level used for this transaction
        /// </summary>
        public IsolationLevel IsolationLevel
        {
            get
            {
                // no need to savepoint this transaction since it never alters the database
                return IsolationLevel.Chaos;
            }
        }
    }
}
