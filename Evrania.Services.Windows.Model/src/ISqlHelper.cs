/*
 * Declares table-level SQL helpers for inserting, reading, updating and deleting rows, where table
 * and column names are passed as strings and values as separate arrays. Nearly every operation has
 * a second overload taking an IDbTransaction, so several calls can share one transaction from
 * BeginTransaction. The helper is disposable.
 */
using System.Collections.Generic;
using System.Data;

namespace Evrania.Services.Windows.Model
{
    internal interface ISqlHelper : System.IDisposable
    {
        long Insert(string tableName, string[] columns, params object[] values);
        /// <summary>
        /// This overload runs the insert inside the given transaction, which should come from
        /// BeginTransaction on this helper.
        /// </summary>
        long Insert(IDbTransaction transaction, string tableName, string[] columns, params object[] values);

        IDbTransaction BeginTransaction();

        /// <summary>
        /// Prefix is optional and defaults to null.
        /// </summary>
        IEnumerable<TableDescription> GetAllTables(string prefix = null);
        /// <summary>
        /// The generic overloads return the new key as TKey rather than long.
        /// </summary>
        TKey Insert<TKey>(string tableName, string[] columns, params object[] values);
        TKey Insert<TKey>(IDbTransaction transaction, string tableName, string[] columns, params object[] values);
        T ExecuteScalar<T>(string tableName, string column, string[] where, params object[] parameters);
        T ExecuteScalar<T>(IDbTransaction transation, string tableName, string column, string[] where, params object[] parameters);
        void Execute(string script);
        IDataReader ExecuteReader(string tableName, string[] columns, string[] where, params object[] parameters);
        IDataReader ExecuteReader(IDbTransaction transaction, string tableName, string[] columns, string[] where, params object[] parameters);
        /// <summary>
        /// Columns and their values arrive as two separate arrays, and the where clauses and their
        /// values as another two.
        /// </summary>
        void Update(string tableName, string[] columns, object[] values, string[] where, params object[] whereValues);
        void Update(IDbTransaction transaction, string tableName, string[] columns, object[] values, string[] where, params object[] whereValues);
        /// <summary>
        /// Only this overload lets where default to null; the transactional overload requires it to
        /// be passed.
        /// </summary>
        void DeleteRecord(string tableName, string[] where = null, params object[] parameters);
        void DeleteRecord(IDbTransaction transaction, string tableName, string[] where, params object[] parameters);

        IDbCommand CreateCommand();

        long GetCoreMemoryUsed();

    }
}
