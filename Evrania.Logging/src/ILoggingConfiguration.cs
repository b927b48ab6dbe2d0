using System;
using Evrania.Logging.Model;

namespace Evrania.Logging
{
    /// <summary>
    /// Log configuration interface
    /// </summary>
    public interface ILoggingConfiguration
    {
        /// <summary>
        /// Returns a LogManager based on log type
        /// </summary>
        /// <returns>Configured LogManager</returns>
        ILogManager GetLogManager();

        /// <summary>
        /// Returns if this <paramref name="lt"/> is enabled
        /// </summary>
        /// <param name="lt">Check if enabled</param>
        /// <returns>True if enabled, false if not</returns>
        bool IsEnabled(LogType lt);

        /// <summary>
        /// Enables logging 
        /// </summary>
        /// <remarks>Enabling Colored console requires call context setup. ie listener.NextValue = customValue in NUnit</remarks>
        /// <param name="lt">Log type to enable</param>
        /// <param name="extra">File name or handle depending on log type</param>
        void Enable(LogType lt, params object[] extra);

        /// <summary>
        /// Disables logging
        /// </summary>
        /// <param name="lt">Log type to disable</param>
        void Disable(LogType lt);

        /// <summary>
        /// Returns list of loggers enabled
        /// </summary>
        /// <returns>List of enabled loggers</returns>
        LogType[] GetEnabled();

        /// <summary>
        /// Level of the root logger
        /// </summary>
        LogLevel RootLogLevel { get; set; }

        /// <summary>
        /// Add a parameter to be used for substitution in the log entry
        /// </summary>
        /// <param name="name">Variable name to contain value</param>
        /// <param name="value">Value to add</param>
        void AddParameter(string name, string value);

        /// <summary>
        /// Get a previously set value
        /// </summary>
        /// <param name="name">Variable name to retrieve</param>
        /// <returns>Previously assigned value or null if not previously assigned</returns>
        string GetParameter(string name);

        /// <summary>
        /// Defines the logging format to be used
        /// </summary>
        LogFormat LogFormat { get; set; }

        /// <summary>
        ///     add logger log file root for clean-up of log files
        /// </summary>
        /// <param name="fullPath"> full path of known log folder </param>
        void AddLogFilesManagementRoot(string fullPath);

        /// <summary>
        ///     configure clean up policy using maximum age and attribute
        /// </summary>
        /// <param name="maxAge"> timespan of oldest files to keep </param>
        /// <param name="agePolicy"> file attribute to use in scanning </param>
        void SetMaxFileAge(TimeSpan maxAge, FileAgePolicy agePolicy);

        /// <summary>
        ///     triggers when a file is found during a clean-up scan
        /// </summary>
        event Action<System.IO.FileInfo> CleanerCallback;
    }
}
