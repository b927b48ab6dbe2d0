using MySqlConnector;

namespace Evrania.Services.Windows.Core
{
    /// <summary>
    /// Reads the parts of a MySQL connection string the service checks (server, database and
    /// credentials), with the MySQL driver's own parser and key synonyms ("host", "uid", "pwd" ...).
    /// </summary>
    internal class McMySqlConnectionStringBuilder
    {
        private readonly MySqlConnectionStringBuilder _builder;

        /// <summary>
        /// A malformed string throws the driver's ArgumentException.
        /// </summary>
        public McMySqlConnectionStringBuilder(string connectionString)
        {
            _builder = new MySqlConnectionStringBuilder(connectionString);
        }

        public string Server => _builder.Server;

        public string Database => _builder.Database;

        public string UserID => _builder.UserID;

        public string Password => _builder.Password;
    }
}
