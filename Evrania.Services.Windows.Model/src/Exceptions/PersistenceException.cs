using System;

namespace Evrania.Services.Windows.Model.Exceptions
{
    /// <summary>
    /// The configured persistence (SQLite, SQL Server or MySQL) cannot be set up or reached.
    /// </summary>
    public class PersistenceException : Exception
    {
        public PersistenceException(string message) : base(message)
        {
        }
    }
}
