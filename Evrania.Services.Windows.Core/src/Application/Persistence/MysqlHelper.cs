/*
 * MySQL counterpart of the SQL Server helper, built on the same SqlHelper base. The connection and
 * parameter objects come from MysqlClassFactory, so the mapping from values to types lives there
 * rather than in this class. GetAllTables lists base tables of the current database only. It then
 * runs SHOW CREATE TABLE for each table so every description carries its CREATE statement.
 * Connection handling and transactions follow the same pattern as the other helper: Conn is stored
 * on open and cleared on dispose, and transactions use ReadCommitted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core.Application.Persistence.Primary.MySQL;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Application.Persistence
{
    internal class MysqlHelper : SqlHelper
    {
        private readonly string _connectionString;
        private readonly ILog _log = LogFactory.GetLogger<MysqlHelper>();

        /// <summary>
        /// Passes false for the base class's logExecutionMetrics flag; an empty or null connection string is
        /// rejected here, before any connection attempt.
        /// </summary>
        public MysqlHelper(string connectionString) : base(logExecutionMetrics: false)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException(nameof(connectionString));
            }

            this._connectionString = connectionString;
        }

        protected override IDbConnection OpenConnection()
        {
            this.Conn = MysqlClassFactory.GetDbConnection(this._connectionString);
            this.Conn.Open();

            // The opening thread's id is kept so that Dispose can log it next to the count.
            this.ConnectionThreadId = Thread.CurrentThread.ManagedThreadId;
            if (this._log.IsDebugEnabled) this._log.Debug("{0}: Creating new mysql connection. count : {1}", "DATA", ++ConnectionCount);
            return this.Conn;
        }

        /// <summary>
        /// Leads with a semicolon so it can be run as a second statement after an insert in the
        /// same command.
        /// </summary>
        protected override string SelectKey => ";select @@IDENTITY";

        protected override void Add(IDbCommand cmd, string name, object value)
        {
            if (name == null) {
                throw new ArgumentNullException(nameof(name));
            }

            // This applies the same rule as AddParam, so "Name" is bound as "@Name" and matches
            // the placeholder in the SQL text.
            if (!name.StartsWith("@"))
            {
                name = "@" + name;
            }

            // Value conversion, null included, is left entirely to the factory, and this method
            // does no type checks of its own.
            cmd.Parameters.Add(MysqlClassFactory.GetDbDataParameter(name, value));
        }

        protected override void AddParam(StringBuilder b, string name)
        {
            if (name == null) {
                throw new ArgumentNullException(nameof(name));
            }

            if (!name.StartsWith("@"))
            {
                name = "@" + name;
            }

            b.Append(name);
        }

        public override void Dispose()
        {
            // Conn is cleared after disposal, so repeated calls skip this block.
            if (this.Conn != null)
            {
                if (this._log.IsDebugEnabled) this._log.Debug("{0}: Disposing mysql connection. count : {1}, actual threadId: {2}", "DATA", --ConnectionCount, this.ConnectionThreadId);
                this.Conn.Dispose();
                this.Conn = null;
            }
        }

        public override IDbTransaction BeginTransaction()
        {
            return Connection.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// The base tables of the connected database whose names start with the prefix (any case),
        /// each with its CREATE TABLE statement.
        /// </summary>
        public override IEnumerable<TableDescription> GetAllTables(string prefix = null)
        {
            var names = new List<string>();
            using (var cmd = CreateCommand())
            {
                // TABLE_SCHEMA = database() limits the list to the database of the open
                // connection.
                cmd.CommandText = "select TABLE_NAME from INFORMATION_SCHEMA.TABLES where TABLE_SCHEMA = database() and TABLE_TYPE = 'BASE TABLE'";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var tableName = reader.GetString(0);
                        // The prefix test ignores case, so the prefix "ord" keeps both "Orders"
                        // and "ORDLINE".
                        if (prefix == null || tableName.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
                        {
                            names.Add(tableName);
                        }
                    }
                }
            }

            // Names are collected into a list first, so the listing reader is disposed before the
            // per-table commands run on the same helper.
            var tables = new List<TableDescription>();
            foreach (var name in names)
            {
                using (var cmd = CreateCommand())
                {
                    // Backticks inside the name are doubled, so a table named a`b is queried as
                    // `a``b`.
                    cmd.CommandText = "show create table `" + name.Replace("`", "``") + "`";
                    using (var reader = cmd.ExecuteReader())
                    {
                        // The second column of SHOW CREATE TABLE holds the statement, and if no
                        // row comes back the description gets null.
                        tables.Add(new TableDescription(name, reader.Read() ? reader.GetString(1) : null));
                    }
                }
            }
            return tables;
        }
    }
}
