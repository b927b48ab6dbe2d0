/*
 * Extension methods that append unnamed SQLiteParameters to a command and read typed column values
 * from an IDataReader by column name. Each Add overload returns the same command, so calls can be
 * chained. The readers turn null, DBNull or a value of another type into a default, except
 * AsNullableDateTime, which throws on a wrong type, and AsGuid, whose Guid constructor can throw.
 * Only AsT and the readers built on it catch and log exceptions.
 */
using System;
using System.Data.SQLite;
using System.Data.SqlTypes;
using Evrania.Logging;
using Evrania.Services.Windows.Common;

namespace System.Data.Common
{
    internal static class ReaderExtensions
    {
        private static readonly ILog _log = LogFactory.GetLogger(typeof(ReaderExtensions));

        public static IDbCommand Add(this IDbCommand cmd, object value)
        {
            // A null object becomes DBNull.Value. No DbType is set here, unlike the typed
            // overloads below.
            var p = value != null ? new SQLiteParameter { Value = value } : new SQLiteParameter { Value = DBNull.Value };
            cmd.Parameters.Add(p);
            return cmd;
        }
        public static IDbCommand Add(this IDbCommand cmd, string value)
        {
            // A null string is passed through as the value; it is not replaced by DBNull.Value as
            // the object overload does.
            var p = new SQLiteParameter(DbType.String, value);
            cmd.Parameters.Add(p);
            return cmd;
        }
        public static IDbCommand Add(this IDbCommand cmd, long value)
        {
            var p = new SQLiteParameter(DbType.Int64, value);
            cmd.Parameters.Add(p);
            return cmd;
        }
        public static IDbCommand Add(this IDbCommand cmd, long? value)
        {
            // A null long? is stored as DBNull.Value, and a value such as 42 is stored as a plain
            // long without an explicit DbType.
            if (value == null)
            {
                cmd.Parameters.Add(new SQLiteParameter { Value = DBNull.Value });
            }
            else
            {
                cmd.Parameters.Add(new SQLiteParameter { Value = value.Value });
            }
            return cmd;
        }
        public static IDbCommand Add(this IDbCommand cmd, DateTime d)
        {
            cmd.Parameters.Add(new SQLiteParameter(DbType.DateTime, d));
            return cmd;
        }
        public static IDbCommand Add(this IDbCommand cmd, bool value)
        {
            var p = new SQLiteParameter(DbType.Boolean, value);
            cmd.Parameters.Add(p);
            return cmd;
        }

        /// <summary>
        /// Retrieve variable of type <typeparamref name="T"/> from <paramref name="columnname"/> in the DB record.
        /// </summary>
        /// <param name="reader">The DB record.</param>
        /// <param name="columnname">The name of the column to read.</param>
        /// <param name="defaultValue">Value to return if column is NULL.</param>
        /// <returns>The value of type <typeparamref name="T"/> from <paramref name="columnname"/>, or <paramref name="defaultValue"/> if NULL or wrong type.</returns>
        public static T AsT<T>(this IDataReader reader, string columnname, T defaultValue)
        {
            // Any exception from the indexer, such as one for a column the record lacks, is logged
            // and turned into defaultValue.
            try
            {
                var obj = reader[columnname];

                if (obj == null || obj is DBNull)
                    return defaultValue;

                // The test is an exact type match with no conversion. A boxed Int64 holding 5,
                // read through AsT<int>, fails `is int` and returns the default 0.
                if (obj is T)
                    return (T) obj;

                return defaultValue;
            }
            catch (Exception e)
            {
                _log.Error(string.Format("error reading column {0}", columnname), e);
            }
            return defaultValue;
        }

        public static string AsString(this IDataReader reader, string columnName)
        {
            return reader.AsT<string>(columnName, null);
        }

        /// <summary>
        /// Gives true only for a bool true or a nonzero Int64. Int64 0, DBNull, null and every
        /// other type, such as Int32 1 or the string "true", give false. Exceptions from the
        /// indexer are not caught here.
        /// </summary>
        public static bool AsBool(this IDataReader reader, string columnName)
        {
            var obj = reader[columnName];

            if (obj == null || obj is DBNull)
                return false;

            if (obj is bool)
                return (bool)obj;

            if (obj is Int64 && ((Int64)obj != 0))
                return true;

            return false;
        }

        public static Int64 AsLong(this IDataReader reader, string columnName)
        {
            return reader.AsT<Int64>(columnName, 0);
        }

        public static decimal AsDecimal(this IDataReader reader, string columnName)
        {
            return reader.AsT<decimal>(columnName, 0);
        }

        public static int AsInt(this IDataReader reader, string columnName)
        {
            return reader.AsT<int>(columnName, 0);
        }

        public static DateTime AsDateTime(this IDataReader reader, string columnName)
        {
            // A missing value gives DateTime.MinValue, whose Kind is Unspecified, so it is
            // converted as well. ToUniversalTime treats Unspecified as local, so both cases shift
            // by the machine's UTC offset.
            DateTime value = reader.AsT(columnName, DateTime.MinValue);

            //if DB object values are missing/old - treat as UTC
            if (value.Kind == DateTimeKind.Unspecified || value.Kind == DateTimeKind.Local)
            {
                value = value.ToUniversalTime();
            }

            return value;
        }

        public static DateTime AsMssqlDateTime(this IDataReader reader, string columnName)
        {
            // Unspecified values are relabelled as UTC with their clock fields unchanged, and
            // Local values are returned as they are. Rebuilding through the constructor drops any
            // ticks below one millisecond.
            DateTime value = reader.AsT(columnName, SqlDateTime.MinValue.Value);

            //if DB object values are missing/old - treat as UTC
            if (value.Kind == DateTimeKind.Unspecified)
            {
                value = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second,
                    value.Millisecond, DateTimeKind.Utc);
            }

            return value;
        }

        public static Guid AsGuid(this IDataReader reader, string columnName)
        {
            // A byte[] must hold 16 bytes and a string must be in a Guid format, or the
            // constructor throws. Null, DBNull and other types give Guid.Empty.
            var value = reader[columnName];
            if (value is byte[]) return new Guid((byte[])value);
            if (value is string) return new Guid((string)value);
            return Guid.Empty;
        }

        public static byte[] AsBytes(this IDataReader reader, string columnName)
        {
            return reader.AsT<byte[]>(columnName, null);
        }

        public static long? AsNullableLong(this IDataReader reader, string columnName)
        {
            // Only a boxed Int64 is returned. Any other type, such as an Int32, gives null, just
            // as DBNull does.
            var value = reader[columnName];

            if (value == null || value is DBNull)
                return null;

            if (value is Int64)
                return (Int64)value;

            return null;
        }

        public static int? AsNullableInt(this IDataReader reader, string columnName)
        {
            // Only a boxed Int32 matches, so an Int64 value gives null.
            var value = reader[columnName];

            if (value == null || value is DBNull)
                return null;

            if (value is int)
                return (int)value;

            return null;
        }

        public static DateTime? AsNullableDateTime(this IDataReader reader, string columnName)
        {
            var value = reader[columnName];

            if (value == null || value is DBNull)
                return null;

            if (value is DateTime)
                return (DateTime)value;

            // Unlike the other readers, a value that is not null and not a DateTime throws instead
            // of falling back. A matching value is returned with its stored Kind, without
            // conversion.
            throw new ArgumentException("unexpected type " + value.GetType() + " (expected " + typeof(DateTime) + ")");
        }
    }
}
