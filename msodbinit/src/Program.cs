using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using MySqlConnector;

namespace Evrania.Services.Windows.DbInit
{
    /// <summary>
    /// Creates the shared SQL store the service uses with the mysql or mssql provider group: connected as the
    /// administrator, it creates the database, the user with its password and all rights on that database, the
    /// store's tables and its version (the provider's schema script). Exit code 0: the database was created; 1: it
    /// existed and was updated; -1: failed, the reason on standard error (029's Create Database shows it).
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                // Each argument is a switch letter followed by its value ("-cmsw"), as 029 writes them.
                var options = args.Where(a => a.Length >= 2 && a[0] == '-').ToDictionary(a => a[1], a => a.Substring(2));
                string Option(char name) => options.TryGetValue(name, out var value) ? value : throw new ArgumentException("missing -" + name);

                bool created;
                switch (Option('d'))
                {
                    case "mysql":
                        created = InitMysql(Option('h'), Option('c'), Option('u'), Password(Option('p')), Option('a'), Password(Option('w')));
                        break;
                    case "mssql":
                        created = InitMssql(Option('h'), Option('c'), Option('u'), Password(Option('p')), Option('a'), Password(Option('w')));
                        break;
                    default:
                        throw new ArgumentException("-d must be mysql or mssql");
                }

                Console.WriteLine(created ? "Database created." : "Database updated.");
                return created ? 0 : 1;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// 029 escapes the passwords for a quoted SQL text (StringUtils.EscapeSqlPassword: ' doubled, " after a
        /// backslash); they reach the server as parameters here, so the escaping is undone.
        /// </summary>
        private static string Password(string escaped)
        {
            return escaped.Replace("\\\"", "\"").Replace("''", "'");
        }

        private static string Script(string name)
        {
            using (var reader = new StreamReader(typeof(Program).Assembly.GetManifestResourceStream(name)))
            {
                return reader.ReadToEnd();
            }
        }

        private static object Run(IDbConnection connection, string sql, params KeyValuePair<string, object>[] parameters)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (var parameter in parameters)
                {
                    var p = cmd.CreateParameter();
                    p.ParameterName = parameter.Key;
                    p.Value = parameter.Value;
                    cmd.Parameters.Add(p);
                }
                return cmd.ExecuteScalar();
            }
        }

        private static KeyValuePair<string, object> P(string name, object value)
        {
            return new KeyValuePair<string, object>(name, value);
        }

        private static bool InitMysql(string server, string database, string user, string password, string admin, string adminPassword)
        {
            var builder = new MySqlConnectionStringBuilder { Server = server, UserID = admin, Password = adminPassword };
            using (var connection = new MySqlConnection(builder.ConnectionString))
            {
                connection.Open();
                // Names can't be parameters: they go in as quoted identifiers.
                string db = "`" + database.Replace("`", "``") + "`", account = "`" + user.Replace("`", "``") + "`@`%`";
                var exists = Convert.ToInt64(Run(connection, "select count(*) from INFORMATION_SCHEMA.SCHEMATA where SCHEMA_NAME = @db", P("@db", database))) > 0;
                Run(connection, "create database if not exists " + db + " character set utf8mb4");
                Run(connection, "create user if not exists " + account + " identified by @password", P("@password", password));
                Run(connection, "grant all privileges on " + db + ".* to " + account);
                connection.ChangeDatabase(database);
                Run(connection, Script("msw-mysql.sql"));
                return !exists;
            }
        }

        private static bool InitMssql(string server, string database, string user, string password, string admin, string adminPassword)
        {
            var builder = new SqlConnectionStringBuilder { DataSource = server, InitialCatalog = "master", UserID = admin, Password = adminPassword };
            using (var connection = new SqlConnection(builder.ConnectionString))
            {
                connection.Open();
                // Names can't be parameters: the server quotes them (quotename) into the statements it runs.
                var exists = Run(connection, "select db_id(@db)", P("@db", database)) != DBNull.Value;
                Run(connection, "declare @sql nvarchar(max) = N'create database ' + quotename(@db); if db_id(@db) is null exec (@sql)", P("@db", database));
                Run(connection, "declare @sql nvarchar(max) = N'create login ' + quotename(@user) + N' with password = N''' + replace(@password, N'''', N'''''') + N''''; " +
                    "if suser_id(@user) is null exec (@sql)", P("@user", user), P("@password", password));
                connection.ChangeDatabase(database);
                Run(connection, "declare @sql nvarchar(max) = N'create user ' + quotename(@user) + N' for login ' + quotename(@user); if user_id(@user) is null exec (@sql)", P("@user", user));
                Run(connection, "declare @sql nvarchar(max) = N'alter role db_owner add member ' + quotename(@user); exec (@sql)", P("@user", user));
                Run(connection, Script("msw-mssql.sql"));
                return !exists;
            }
        }
    }
}
