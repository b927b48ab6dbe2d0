namespace Evrania.Services.Windows.Core.Application.Persistence
{
    /// <summary>
    /// What a database driver can tell about itself for query profiling.
    /// </summary>
    internal interface IDriverSpecificInformation
    {
        /// <summary>
        /// Memory the database engine holds for the connection, in bytes; 0 where the driver
        /// doesn't report it.
        /// </summary>
        long GetCoreMemoryUsed();
    }
}
