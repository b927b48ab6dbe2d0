namespace Evrania.Logging
{
    /// <summary>
    /// Interface for logging
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// Debug level logging
        /// </summary>
        /// <param name="format">Message format</param>
        /// <param name="args">Message arguments</param>
        void Debug(string format, params object[] args);

        /// <summary>
        /// Error level logging
        /// </summary>
        /// <param name="format">Message format</param>
        /// <param name="args">Message arguments</param>
        void Error(string format, params object[] args);

        /// <summary>
        /// Fatal level logging
        /// </summary>
        /// <param name="format">Message format</param>
        /// <param name="args">Message arguments</param>
        void Fatal(string format, params object[] args);

        /// <summary>
        /// Info level logging
        /// </summary>
        /// <param name="format">Message format</param>
        /// <param name="args">Message arguments</param>
        void Info(string format, params object[] args);

        /// <summary>
        /// Warn level logging
        /// </summary>
        /// <param name="format">Message format</param>
        /// <param name="args">Message arguments</param>
        void Warn(string format, params object[] args);

        /// <summary>
        /// Log at specified level
        /// </summary>
        /// <param name="level">Level to log at</param>
        /// <param name="format">Message format</param>
        /// <param name="args">Message arguments</param>
        void Log(LogLevel level, string format, params object[] args);

        /// <summary>
        /// Gets the enabled state of the Debug level
        /// </summary>
        bool IsDebugEnabled { get; }

        /// <summary>
        /// Gets the enabled state of the Error level
        /// </summary>
        bool IsErrorEnabled { get; }

        /// <summary>
        /// Gets the enabled state of the Fatal level
        /// </summary>
        bool IsFatalEnabled { get; }

        /// <summary>
        /// Gets the enabled state of the Info level
        /// </summary>
        bool IsInfoEnabled { get; }

        /// <summary>
        /// Gets the enabled state of the Warn level
        /// </summary>
        bool IsWarnEnabled { get; }

        /// <summary>
        /// Gets or sets the minimum log level that this log can log at
        /// </summary>
        LogLevel Level { get; set; }
    }
}
