/*
 * Builds and runs SQL statements against one lazily opened connection per instance, leaving the
 * driver-specific parts to derived classes: opening the connection, placeholder text, parameter
 * binding, the key-returning insert suffix, transactions and table listing. Each statement method
 * builds its SQL in a StringBuilder and names its parameters P0, P1, ... in order. It then takes
 * the instance lock, creates a command on the shared connection, binds the values and runs the
 * command inside a ProfiledQuery. ExecuteReader keeps that lock after it returns, until the
 * WrappedDataReader it hands back is disposed.
 */
using System;
using System.Data;
using System.Text;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Application.Persistence
{
    internal abstract class SqlHelper : IDriverSpecificInformation, ISqlHelper, IDisposable
    {
        /// <summary>
        /// Static, so every helper instance of every derived type logs through the same logger.
        /// </summary>
        private static readonly ILog _log = LogFactory.GetLogger(typeof(SqlHelper));

        /// <summary>
        /// Only derived classes can change this count; it is shared across all instances.
        /// </summary>
        public static long ConnectionCount { get; protected set; }

        /// <summary>
        /// Passed to every ProfiledQuery this class creates, so it switches execution metrics on or
        /// off for all statements of this instance.
        /// </summary>
        protected readonly bool LogExecutionMetrics;

        private bool _enforceForeignKeys;

        /// <summary>
        /// Serializes every command this class runs on the single shared connection. ExecuteReader
        /// passes it to WrappedDataReader, which releases it on dispose.
        /// </summary>
        private readonly object _lockRoot = new object();

        protected SqlHelper(bool logExecutionMetrics = false)
        {
            LogExecutionMetrics = logExecutionMetrics;
        }

        protected int ConnectionThreadId { get; set; }

        /// <summary>
        /// Static, so turning it on makes CreateCommand log for every helper in the process.
        /// </summary>
        public static bool EnableCommandLogging { get; set; }

        protected abstract IDbConnection OpenConnection();

        protected IDbConnection Conn;

        /// <summary>
        /// Opens the connection on first use through the derived OpenConnection, and reopens it
        /// whenever it is found not Open. Every statement method goes through this getter, so none
        /// of them needs to check the connection state itself.
        /// </summary>
        protected IDbConnection Connection
        {
            get
            {
                Conn = Conn ?? OpenConnection();
                if (Conn != null && Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                return Conn;
            }
            set
            {
                // The setter also opens a connection that is handed in closed, so later reads find
                // it ready.
                Conn = value;
                if (Conn != null && Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
            }
        }

        /// <summary>
        /// SQL appended right after the closing parenthesis of each insert; Insert reads the new
        /// key as the scalar result of the whole command text.
        /// </summary>
        protected abstract string SelectKey { get; }

        public bool EnforceForeignKeys
        {
            // Returns the last value set here, not a value queried from the database.
            get { return (_enforceForeignKeys); }
            set
            {
                _enforceForeignKeys = value;
                Execute("PRAGMA foreign_keys=" +
                        (_enforceForeignKeys ? "ON" : "OFF"));
            }
        }

        public long Insert(string tableName, string[] columns, params object[] values)
        {
            return Insert<long>(null, tableName, columns, values);
        }

        public long Insert(IDbTransaction transaction, string tableName, string[] columns, params object[] values)
        {
            return Insert<long>(transaction, tableName, columns, values);
        }

        public TKey Insert<TKey>(string tableName, string[] columns, params object[] values)
        {
            return Insert<TKey>(null, tableName, columns, values);
        }

        /// <summary>
        /// Example: table T, columns {"Name","Age"} gives "insert into T (Name, Age) values (" plus
        /// the placeholders for P0 and P1 written by AddParam, then ")" and SelectKey. The values
        /// are bound in the same order, so values[0] is P0.
        /// </summary>
        public TKey Insert<TKey>(IDbTransaction transaction, string tableName, string[] columns, params object[] values)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }

            if (columns == null || columns.Length == 0)
            {
                throw new ArgumentException("columns are required");
            }

            // A missing or extra value would leave a placeholder unbound or bind a name the SQL
            // never uses, so the counts must match exactly.
            if (values == null || values.Length != columns.Length)
            {
                throw new ArgumentException("values should match columns");
            }

            var sb = new StringBuilder();
            sb.Append("insert into ");
            sb.Append(tableName);
            sb.Append(" (");
            for (var i = 0; i < columns.Length; i++)
            {
                if (i != 0)
                {
                    sb.Append(", ");
                }
                sb.Append(columns[i]);
            }

            sb.Append(") values (");
            for (var i = 0; i < columns.Length; i++)
            {
                if (i != 0)
                {
                    sb.Append(", ");
                }
                AddParam(sb, "P" + i);
            }
            sb.Append(")");
            sb.Append(SelectKey);

            lock (_lockRoot)
            {
                using (var cmd = Connection.CreateCommand())
                {
                    if (transaction != null)
                    {
                        cmd.Transaction = transaction;
                    }
                    cmd.CommandText = sb.ToString();
                    for (var i = 0; i < values.Length; i++)
                    {
                        // The names must match the ones passed to AddParam above; both loops
                        // produce "P" plus the index.
                        Add(cmd, "P" + i, values[i]);
                    }
                    object result;
                    using (new ProfiledQuery(LogExecutionMetrics, cmd.CommandText, this))
                        result = cmd.ExecuteScalar();
                    try
                    {
                        // Convert.ChangeType turns the scalar into TKey, for example a 64-bit row
                        // id into int. If the conversion throws InvalidCastException, the caller
                        // gets default(TKey) instead of an error.
                        return ((TKey)Convert.ChangeType(result, typeof(TKey)));
                    }
                    catch (InvalidCastException)
                    {
                        return default(TKey);
                    }
                }
            }
        }

        protected abstract void Add(IDbCommand cmd, string name, object value);
        protected abstract void AddParam(StringBuilder b, string name);

        /// <summary>
        /// Runs "select column from table" with the where fragments joined by AND. It returns the
        /// first value of the result, or default(T) when the query yields nothing or NULL.
        /// </summary>
        public T ExecuteScalar<T>(string tableName, string column, string[] where, params object[] parameters)
        {
            return ExecuteScalar<T>(null, tableName, column, where, parameters);
        }

        public T ExecuteScalar<T>(IDbTransaction transation, string tableName, string column, string[] where, params object[] parameters)
        {
            var sb = new StringBuilder();

            sb.Append("select ");
            sb.Append(column);
            sb.Append(" from ");
            sb.Append(tableName);

            if (where != null && where.Length != 0)
            {
                sb.Append(" where ");
                for (var i = 0; i < where.Length; i++)
                {
                    if (i != 0)
                    {
                        sb.Append(" AND ");
                    }
                    // The where fragments go in as written. Their placeholders must match
                    // parameters bound as P0, P1, ... in the order given.
                    sb.Append(where[i]);
                }
            }
            lock (_lockRoot)
            {
                using (var cmd = Connection.CreateCommand())
                {
                    if (transation != null)
                    {
                        cmd.Transaction = transation;
                    }
                    cmd.CommandText = sb.ToString();

                    if (parameters != null && parameters.Length != 0)
                    {
                        for (var i = 0; i < parameters.Length; i++)
                        {
                            Add(cmd, "P" + i, parameters[i]);
                        }
                    }
                    object val;
                    using (GetMeasuredQuery(cmd.CommandText))
                        val = cmd.ExecuteScalar();

                    if (val == null || val is DBNull)
                    {
                        return default(T);
                    }

                    // No conversion is tried here, unlike Insert. For example, a boxed long
                    // requested as int fails this test and throws.
                    if (!(val is T))
                    {
                        throw new InvalidCastException("cannot cast " +
                                                       val.GetType() + " to " +
                                                       typeof(T));
                    }

                    return ((T)val);
                }
            }
        }

        public abstract IDbTransaction BeginTransaction();

        /// <summary>
        /// Runs the script as is, with no parameters and no transaction, under the same lock as the
        /// other statements.
        /// </summary>
        public void Execute(string script)
        {
            lock (_lockRoot)
            {
                using (var cmd = Connection.CreateCommand())
                {
                    cmd.CommandText = script;
                    using (new ProfiledQuery(LogExecutionMetrics, script, this))
                        cmd.ExecuteNonQuery();
                }
            }
        }

        public IDataReader ExecuteReader(string tableName, string[] columns, string[] where, params object[] parameters)
        {
            return ExecuteReader(null, tableName, columns, where, parameters);
        }

        public IDataReader ExecuteReader(IDbTransaction transaction, string tableName, string[] columns, string[] where, params object[] parameters)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }

            var sb = new StringBuilder();
            sb.Append("select ");
            // A null column list selects every column with "*".
            if (columns == null)
            {
                sb.Append("*");
            }
            else
            {
                for (var i = 0; i < columns.Length; i++)
                {
                    if (i != 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(columns[i]);
                }
            }
            sb.Append(" from ");
            sb.Append(tableName);

            if (where != null && where.Length != 0)
            {
                sb.Append(" where ");

                for (var i = 0; i < where.Length; i++)
                {
                    if (i != 0)
                    {
                        sb.Append(" AND ");
                    }
                    sb.Append(where[i]);
                }
            }
            // The lock is taken by hand instead of with a lock block, because on success it must
            // stay held after this method returns. hold tracks whether the finally block still has
            // to release it.
            var hold = true;
            System.Threading.Monitor.Enter(_lockRoot);
            try
            {
                var cmd = Connection.CreateCommand();
                if (transaction != null)
                {
                    cmd.Transaction = transaction;
                }
                try
                {
                    cmd.CommandText = sb.ToString();

                    if (parameters != null)
                    {
                        for (var i = 0; i < parameters.Length; i++)
                        {
                            Add(cmd, "P" + i, parameters[i]);
                        }
                    }
                    // The ProfiledQuery is disposed when the method returns, so it measures only
                    // executing the command, not reading the rows afterwards.
                    using (new ProfiledQuery(LogExecutionMetrics, cmd.CommandText, this))
                    {
                        var result = cmd.ExecuteReader();

                        // From here on the WrappedDataReader owns the command and the lock.
                        // Clearing hold stops the finally block from releasing a lock the reader
                        // will release on dispose.
                        hold = false;
                        return new WrappedDataReader(result, cmd, _lockRoot);
                    }
                }
                catch
                {
                    // On failure the command is disposed here, because no reader exists to take
                    // ownership of it; the finally block then releases the lock.
                    cmd.Dispose();
                    throw;
                }
            }
            finally
            {
                if (hold)
                {
                    System.Threading.Monitor.Exit(_lockRoot);
                }
            }
        }

        public void Update(string tableName, string[] columns, object[] values, string[] where, params object[] whereValues)
        {
            Update(null, tableName, columns, values, @where, whereValues);
        }

        /// <summary>
        /// columns is used without a null check. index runs across both the SET list and the where
        /// values, so the where placeholders continue the numbering. Example: with two columns, the
        /// SET part uses P0 and P1, and the first where value binds as P2.
        /// </summary>
        public void Update(IDbTransaction transaction, string tableName, string[] columns, object[] values, string[] where, params object[] whereValues)
        {
            var sb = new StringBuilder();
            sb.Append("update ");
            sb.Append(tableName);
            sb.Append(" set ");

            var index = 0;

            for (var i = 0; i < columns.Length; i++)
            {
                if (i != 0)
                {
                    sb.Append(", ");
                }
                sb.Append(columns[i]);
                sb.Append("=");
                AddParam(sb, "P" + index++);
            }

            if (where != null && where.Length != 0)
            {
                sb.Append(" WHERE ");

                for (var i = 0; i < where.Length; i++)
                {
                    if (i != 0)
                    {
                        sb.Append(" AND ");
                    }
                    sb.Append(where[i]);
                }
            }
            lock (_lockRoot)
            {
                using (var cmd = Connection.CreateCommand())
                {
                    if (transaction != null)
                    {
                        cmd.Transaction = transaction;
                    }
                    cmd.CommandText = sb.ToString();

                    // Reset so that binding repeats the exact numbering used when the SQL text was
                    // built.
                    index = 0;

                    if (values != null && values.Length != 0)
                    {
                        for (var i = 0; i < values.Length; i++)
                        {
                            // If values holds more or fewer entries than columns, every where
                            // value binds under a shifted name.
                            Add(cmd, "P" + index++, values[i]);
                        }
                    }

                    if (whereValues != null && whereValues.Length != 0)
                    {
                        for (var i = 0; i < whereValues.Length; i++)
                        {
                            Add(cmd, "P" + index++, whereValues[i]);
                        }
                    }
                    using (new ProfiledQuery(LogExecutionMetrics, cmd.CommandText, this))
                        cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Appends the where fragments joined by AND and binds values as P0, P1, ... on the same
        /// command. When where is null or empty, nothing is appended and the values are not bound.
        /// </summary>
        private void AddWhere(StringBuilder b, IDbCommand cmd, string[] where, object[] values)
        {
            if (where == null || where.Length == 0)
            {
                return;
            }

            b.Append(" where ");
            for (var i = 0; i < where.Length; i++)
            {
                if (i != 0)
                {
                    b.Append(" AND ");
                }
                b.Append(where[i]);
            }

            // Numbering starts at P0 because DeleteRecord binds no other parameters. A non-empty
            // where needs non-null values.
            for (var i = 0; i < values.Length; i++)
            {
                Add(cmd, "P" + i, values[i]);
            }
        }

        public void DeleteRecord(string tableName, string[] where = null, params object[] parameters)
        {
            DeleteRecord(null, tableName, where, parameters);
        }

        /// <summary>
        /// With no where fragments the statement deletes every row of the table.
        /// </summary>
        public void DeleteRecord(IDbTransaction transaction, string tableName, string[] where, params object[] parameters)
        {
            var sb = new StringBuilder();
            sb.Append("delete from ");
            sb.Append(tableName);

            lock (_lockRoot)
            {
                using (var cmd = Connection.CreateCommand())
                {
                    if (transaction != null)
                    {
                        cmd.Transaction = transaction;
                    }
                    // This must come before CommandText is set, because it appends the where
                    // clause to the same builder that becomes the text.
                    AddWhere(sb, cmd, where, parameters);
                    cmd.CommandText = sb.ToString();
                    using (new ProfiledQuery(LogExecutionMetrics, cmd.CommandText, this))
                        cmd.ExecuteNonQuery();
                }
            }
        }

        public void DeleteAllRecords(string tableName)
        {
            DeleteAllRecords(null, tableName);
        }

        public void DeleteAllRecords(IDbTransaction transaction, string tableName)
        {
            var sb = new StringBuilder();
            sb.Append("delete from ");
            sb.Append(tableName);
            lock (_lockRoot)
            {
                using (var cmd = Connection.CreateCommand())
                {
                    if (transaction != null)
                    {
                        cmd.Transaction = transaction;
                    }
                    cmd.CommandText = sb.ToString();
                    using (new ProfiledQuery(LogExecutionMetrics, cmd.CommandText, this))
                        cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns a command on the shared connection without taking the instance lock or attaching
        /// a transaction. The caller runs and disposes it.
        /// </summary>
        public IDbCommand CreateCommand()
        {
            if (EnableCommandLogging)
            {
                _log.Debug("{0}: CreateCommand, connection = [{1}], session = [{2}]", MswContext.DataTag, Connection.ConnectionString,
                           TlsContext<MswContext>.Current.SessionId);
            }
            return Connection.CreateCommand();
        }

        /// <summary>
        /// Same measurement wrapper the other methods create inline, exposed for derived classes.
        /// </summary>
        protected ProfiledQuery GetMeasuredQuery(string command)
        {
            return new ProfiledQuery(LogExecutionMetrics, command, this);
        }

        /// <summary>
        /// Derived helpers may report their memory use; this base reports 0.
        /// </summary>
        public virtual long GetCoreMemoryUsed()
        {
            return 0;
        }
        
        /// <summary>
        /// Empty here: this base class releases nothing, not even Conn, unless a derived class
        /// overrides it.
        /// </summary>
        public virtual void Dispose()
        {
        }

        public abstract System.Collections.Generic.IEnumerable<TableDescription> GetAllTables(string prefix = null);
    }
}
