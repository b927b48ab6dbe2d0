using System;

namespace Evrania.Logging
{
    /// <summary>
    /// Manages logger repositories
    /// </summary>
    public interface ILogManager
    {
        /// <summary>
        /// Gets an existing log or creates a new one
        /// </summary>
        /// <typeparam name="T">Logger name is the namespace of T</typeparam>
        /// <returns>Log for T</returns>
        ILog<T> GetLogger<T>();

        /// <summary>
        /// Gets an existing log or creates a new one
        /// </summary>
        /// <param name="loggerType">Type to get logger for</param>
        /// <returns>Log based on loggerType</returns>
        ILog GetLogger(Type loggerType);

        /// <summary>
        /// Gets an existing log or creates a new one
        /// </summary>
        /// <param name="loggerName">Name of the logger to retrieve</param>
        /// <returns>Logger named loggerName</returns>
        ILog GetLogger(string loggerName);
    }
}
