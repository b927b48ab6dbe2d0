using System.Data;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using MySqlConnector;

namespace Evrania.Services.Windows.Core.Application.Persistence.Primary.MySQL
{
    /// <summary>
    /// This class serves as the class factory for all MySQL-specific ADO.Net
    /// classes.
    /// It houses provider-specific classes which will be used by the
    /// persistence layer via DI or otherwise.
    /// </summary>
    internal class MysqlClassFactory
    {
        /// <summary>
        /// Logging reference
        /// </summary>
        private static ILog _log = LogFactory.GetLogger<MysqlClassFactory>();

        /// <summary>
        /// Creates a new MySql database connection object which derives 
        /// from <see cref="IDbConnection" />.
        /// Requires a connection string to be passed in.
        /// </summary>
        /// <param name="connectionString">Connection string of the database</param>
        /// <returns>MySql connection instance</returns>
        public static IDbConnection GetDbConnection(string connectionString)
        {
            // The connection is returned unopened; the caller opens and disposes it.
            return new MySqlConnection(connectionString);
        }

        /// <summary>
        /// Gets a new strong-type-ed db parameter object in the form of the current provider.
        /// It creates a new instance of the activated-type dynamically.
        /// </summary>
        /// <param name="name">Name of the parameter</param>
        /// <param name="value">Value to set for the parameter</param>
        /// <returns>Dynamically-created-type IDbDataParameter instance</returns>
        public static IDbDataParameter GetDbDataParameter(string name, object value)
        {
            // This instance is used only to read its runtime type and is then dropped.
            MySqlParameter p = new MySqlParameter();

            var parameterType = p.GetType();
            // The constructor taking a name and a value is chosen at run time from the arguments.
            // A missing match throws rather than returning null, so this null check only catches a
            // type that does not implement IDbDataParameter.
            var parameter = System.Activator.CreateInstance(parameterType, name, value) as IDbDataParameter;

            if (parameter == null)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error(
                        "DbParameter instance couldn't be created. Returning null for dbparameter.");
                }

                // Callers must handle a null parameter.
                return null;
            }

            return parameter;
        }
    }
}
