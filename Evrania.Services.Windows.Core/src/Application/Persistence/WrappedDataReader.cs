/*
 * Passes every IDataReader member straight to the reader it wraps, and adds cleanup on Dispose. It
 * disposes the inner reader, then the command that produced it, then releases the SqlHelper lock
 * that ExecuteReader entered and left held. Until Dispose runs, no other statement can use that
 * helper's connection. Monitor.Exit must run on the thread that entered, so the reader has to be
 * disposed on the thread that called ExecuteReader.
 */
using System;
using System.Data;

namespace Evrania.Services.Windows.Core.Application.Persistence
{
    /// <summary>
    /// Provide wrapping so when the client closes the reader or disposes, we clean ourselves up
    /// </summary>
    internal class WrappedDataReader : IDataReader
    {
        private readonly IDataReader _aggregate;
        /// <summary>
        /// The wrapper owns this command and disposes it along with the reader.
        /// </summary>
        private readonly IDbCommand _hostCommand;
        /// <summary>
        /// The lock object already entered by the caller; this class only exits it and never enters
        /// it.
        /// </summary>
        private readonly object _lockRoot;

        /// <summary>
        /// Guards against a second Dispose exiting the monitor again, which Monitor.Exit would
        /// reject with an exception because the lock is no longer held.
        /// </summary>
        private bool _disposed;

        public WrappedDataReader(IDataReader aggregate, IDbCommand hostCommand, object lockRoot)
        {
            if (lockRoot == null) throw new ArgumentNullException("lockRoot");

            _aggregate = aggregate;
            _hostCommand = hostCommand;
            _lockRoot = lockRoot;
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                // The reader is disposed before its command, and both before the lock is released,
                // so no other statement reaches the connection while they are still open.
                _aggregate.Dispose();
                if (_hostCommand != null)
                {
                    _hostCommand.Dispose();
                }

                if (_lockRoot != null)
                {
                    System.Threading.Monitor.Exit(_lockRoot);
                }
            }
        }

        public string GetName(int i) { return _aggregate.GetName(i); }

        public string GetDataTypeName(int i) { return _aggregate.GetDataTypeName(i); }

        public Type GetFieldType(int i) { return _aggregate.GetFieldType(i); }

        public object GetValue(int i) { return _aggregate.GetValue(i); }

        public int GetValues(object[] values) { return _aggregate.GetValues(values); }

        public int GetOrdinal(string name) { return _aggregate.GetOrdinal(name); }

        public bool GetBoolean(int i) { return _aggregate.GetBoolean(i); }

        public byte GetByte(int i) { return _aggregate.GetByte(i); }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return _aggregate.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        public char GetChar(int i) { return _aggregate.GetChar(i); }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            return _aggregate.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        }

        public Guid GetGuid(int i) { return _aggregate.GetGuid(i); }

        public short GetInt16(int i) { return _aggregate.GetInt16(i); }

        public int GetInt32(int i) { return _aggregate.GetInt32(i); }

        public long GetInt64(int i) { return _aggregate.GetInt64(i); }

        public float GetFloat(int i) { return _aggregate.GetFloat(i); }

        public double GetDouble(int i) { return _aggregate.GetDouble(i); }

        public string GetString(int i) { return _aggregate.GetString(i); }

        public decimal GetDecimal(int i) { return _aggregate.GetDecimal(i); }

        public DateTime GetDateTime(int i) { return _aggregate.GetDateTime(i); }

        public IDataReader GetData(int i) { return _aggregate.GetData(i); }

        public bool IsDBNull(int i) { return _aggregate.IsDBNull(i); }

        public int FieldCount => _aggregate.FieldCount;

        object IDataRecord.this[int i] => _aggregate[i];

        object IDataRecord.this[string name] => _aggregate[name];

        /// <summary>
        /// Only closes the inner reader: the command stays alive and the lock stays held until
        /// Dispose.
        /// </summary>
        public void Close() { _aggregate.Close(); }

        public DataTable GetSchemaTable() { return _aggregate.GetSchemaTable(); }

        public bool NextResult() { return _aggregate.NextResult(); }

        public bool Read()
        {
            try
            {
                return _aggregate.Read();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public int Depth => _aggregate.Depth;

        public bool IsClosed => _aggregate.IsClosed;

        public int RecordsAffected => _aggregate.RecordsAffected;
    }
}
