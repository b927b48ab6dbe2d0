using System;
using System.Data.Common;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Windows.Model.Utils
{
    /// <summary>
    /// Keeps the password of a MySQL connection string protected (DataProtection) while the
    /// string is held in settings; the other parts of the string stay readable.
    /// </summary>
    public static class MysqlConnectionStringProtector
    {
        private static readonly string[] PasswordKeys = { "password", "pwd" };

        public static string ProtectConnectionString(string connectionString)
        {
            return ChangePassword(connectionString, DataProtection.Protect);
        }

        public static string UnProtectConnectionString(string connectionString)
        {
            return ChangePassword(connectionString, DataProtection.Unprotect);
        }

        private static string ChangePassword(string connectionString, Func<string, string> change)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            foreach (var key in PasswordKeys)
            {
                object password;
                if (builder.TryGetValue(key, out password) && !string.IsNullOrEmpty(password as string))
                    builder[key] = change((string)password);
            }
            return builder.ConnectionString;
        }
    }
}
