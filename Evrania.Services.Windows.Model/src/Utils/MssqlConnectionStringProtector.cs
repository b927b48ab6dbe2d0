using System.Data.SqlClient;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Windows.Model.Utils
{
    /// <summary>
    /// Keeps the password of a SQL Server connection string protected (DataProtection) while the
    /// string is held in settings; the other parts of the string stay readable.
    /// </summary>
    public static class MssqlConnectionStringProtector
    {
        public static string ProtectConnectionString(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            if (!string.IsNullOrEmpty(builder.Password))
                builder.Password = DataProtection.Protect(builder.Password);
            return builder.ConnectionString;
        }

        public static string UnProtectConnectionString(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            if (!string.IsNullOrEmpty(builder.Password))
                builder.Password = DataProtection.Unprotect(builder.Password);
            return builder.ConnectionString;
        }
    }
}
