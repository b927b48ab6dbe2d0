/*
 * Adapts the shared SqlHelper base to SQL Server. It opens a SqlConnection from the stored
 * connection string, turns CLR values into typed SqlParameters with "@"-prefixed names, and lists
 * the database's base tables. OpenConnection stores the new connection in the base's Conn and
 * records the opening thread's id, which Dispose later logs. Dispose releases Conn and sets it
 * back to null, so a later OpenConnection builds a fresh connection. Add and AddParam apply the
 * same "@" rule, so a name written into SQL text by AddParam matches the parameter that Add binds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Application.Persistence
{
    internal class MssqlHelper : SqlHelper
    {
        private readonly string _connectionString;
        private readonly ILog _log = LogFactory.GetLogger<MssqlHelper>();

        public MssqlHelper(string connectionString) : base(logExecutionMetrics: false)
        {
            // An empty string fails here as well as null, and both raise ArgumentNullException, so
            // no connection is ever tried with an empty string.
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException(nameof(connectionString));
            }

            this._connectionString = connectionString;
        }

        protected override IDbConnection OpenConnection()
        {
            this.Conn = new SqlConnection(this._connectionString);
            this.Conn.Open();

            this.ConnectionThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            if (this._log.IsDebugEnabled) this._log.Debug("{0}: Creating new mssql connection. count : {1}", "DATA", ++ConnectionCount);
            return this.Conn;
        }

        /// <summary>
        /// The leading semicolon lets this query follow another statement in the same batch.
        /// </summary>
        protected override string SelectKey => ";select @@IDENTITY";

        protected override void Add(IDbCommand cmd, string name, object value)
        {
            if (name == null) {
                throw new ArgumentNullException(nameof(name));
            }

            // A bare name gets the prefix, so "Id" becomes "@Id", while "@Id" stays as given.
            if (!name.StartsWith("@"))
            {
                name = "@" + name;
            }

            if (value is string)
            {
                cmd.Parameters.Add(new SqlParameter(name, DbType.String) { Value = value });
                return;
            }

            // Both int and long are typed by value, not by CLR type. For example 3000000000L binds
            // as Int64, while 5L binds as Int32.
            if (value is long || value is int)
            {
                var type = Convert.ToInt64(value) > int.MaxValue ? DbType.Int64 : DbType.Int32;
                cmd.Parameters.Add(new SqlParameter(name, type) { Value = value });
                return;
            }

            if (value is bool)
            {
                cmd.Parameters.Add(new SqlParameter(name, DbType.Boolean) { Value = value });
                return;
            }

            if (value is DateTime)
            {
                // The value is first converted to UTC and then clamped into the SqlDateTime range,
                // so DateTime.MinValue is sent as SqlDateTime.MinValue instead of failing on the
                // server.
                var val = ((DateTime)value).ToUniversalTime();
                if (val < SqlDateTime.MinValue.Value) {
                    val = SqlDateTime.MinValue.Value;
                } else if (val > SqlDateTime.MaxValue.Value) {
                    val = SqlDateTime.MaxValue.Value;
                }

                cmd.Parameters.Add(new SqlParameter(name, DbType.DateTime) { Value = val });
                return;
            }

            // For null, the `is` checks above are all false, so execution reaches this point.
            // Returning here keeps the GetType call at the end from ever seeing null.
            if (value == null)
            {
                cmd.Parameters.Add(new SqlParameter(name, DBNull.Value));
                return;
            }

            // A ready-made SqlParameter is added unchanged, and the name argument is then ignored.
            if (value is SqlParameter)
            {
                cmd.Parameters.Add(value);
                return;
            }

            if (value is byte[])
            {
                cmd.Parameters.Add(new SqlParameter(name, DbType.Binary) { Value = value });
                return;
            }

            // Any value type not handled above, such as decimal or Guid, ends here with an
            // ArgumentException.
            throw new ArgumentException("type " + value.GetType() + " not supported");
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

        public override IDbTransaction BeginTransaction()
        {
            // Connection comes from the base class, and every transaction here uses ReadCommitted
            // isolation.
            return Connection.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// The base tables of the connected database whose names start with the prefix (any case);
        /// SQL Server keeps no CREATE statement, so the descriptions carry none.
        /// </summary>
        public override IEnumerable<TableDescription> GetAllTables(string prefix = null)
        {
            var tables = new List<TableDescription>();
            using (var cmd = CreateCommand())
            {
                // The query has no schema filter, so it returns base tables from every schema. The
                // prefix test runs in C# on each name as it is read, and a null prefix keeps them
                // all.
                cmd.CommandText = "select TABLE_NAME from INFORMATION_SCHEMA.TABLES where TABLE_TYPE = 'BASE TABLE'";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var tableName = reader.GetString(0);
                        if (prefix == null || tableName.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
                        {
                            tables.Add(new TableDescription(tableName, null));
                        }
                    }
                }
            }
            return tables;
        }

        public override void Dispose()
        {
            // After the first call Conn is null, so a second Dispose does nothing.
            if (this.Conn != null)
            {
                if (this._log.IsDebugEnabled) this._log.Debug("{0}: Disposing mssql connection. count : {1}, actual threadId: {2}", "DATA", --ConnectionCount, this.ConnectionThreadId);
                this.Conn.Dispose();
                this.Conn = null;
            }
        }
    }
}
