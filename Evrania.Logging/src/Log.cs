using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using log4net.Util;
using Evrania.Logging.Application;
using Evrania.Logging.Model;

namespace Evrania.Logging
{
    /// <summary>
    /// Static logging point for all types in application using Evrania.Logging library
    /// </summary>
    public static class Log
    {
        public static event Action<Chunk> ChunkLogged;
        public static event Action<RollOverInfo> LogRolledOver; 
        private static readonly ILoggingConfiguration ConfigurationInt = new log4netImpl.Log4NetLoggingConfiguration();
        private static readonly ILogManager DefaultLogManager = ConfigurationInt.GetLogManager();
        private static readonly McLogConfiguration McLogInt = new McLogConfiguration(ConfigurationInt);

        public static ILogManager Default { get { return DefaultLogManager; } }
        /// <summary>
        /// Configuration for logging library, allows configuration at runtime
        /// </summary>
        public static ILoggingConfiguration Configuration { get { return ConfigurationInt; } }

        public static McLogConfiguration McLog { get { return McLogInt; } }

        [Serializable]
        public class Chunk
        {
            private static readonly System.Runtime.Serialization.Formatters.Binary.BinaryFormatter Formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new ChunkBinder() };

            private sealed class ChunkBinder : System.Runtime.Serialization.SerializationBinder
            {
                public override Type BindToType(string assemblyName, string typeName)
                {
                    var type = Type.GetType(typeName + ", " + assemblyName, false);
                    var element = type != null && type.IsArray ? type.GetElementType() : type;
                    if (element != null && (element == typeof(Chunk) || element == typeof(string) || element.IsPrimitive
                        || typeof(Exception).IsAssignableFrom(element)
                        || (element.Assembly == typeof(object).Assembly && typeName.StartsWith("System.Collections.ListDictionaryInternal", StringComparison.Ordinal))))
                        return type;
                    throw new System.Runtime.Serialization.SerializationException("Unexpected type in log chunk: " + typeName);
                }
            }
            public string ThreadName { get; set; }
            public string LoggerName { get; set; }
            public string Level { get; set; }
            public string Message { get; set; }
            public Exception Exception { get; set; }
           
            public Chunk(string threadname,string loggerName, string levelName, string message,Exception exception)
            {
                ThreadName = threadname;
                LoggerName = loggerName;
                Level = levelName;               
                Message = message;
                Exception = exception;
            }
            public byte[] Serialize()
            {
                using (var ms = new MemoryStream())
                {
                    Formatter.Serialize(ms, this);
                    return ms.ToArray();
                }
                
            }
            public static Chunk Deserialize(byte[] data)
            {
                using (var ms = new MemoryStream())
                {
                    ms.Write(data, 0, data.Length);
                    ms.Position = 0; // Set the position to the beginning of the stream.
                    
                    return (Chunk) Formatter.Deserialize(ms);
                }                
            }
            public override string ToString()
            {
                return Message;
            }
        }

        public class RollOverInfo
        {
            public RollOverInfo(string oldFileName, string newFileName)
            {
                OldFileName = oldFileName;
                NewFileName = newFileName;
            }

            public string OldFileName { get; private set; }
            public string NewFileName { get; private set; }
        }

        internal static void ThrowLineLogged(string threadName, string loggerName, string level, string message, Exception exception)
        {
            if (ChunkLogged!=null)
                ChunkLogged(new Chunk(threadName, loggerName, level, message, exception));
        }

        internal static void ThrowLogRolledOver(string oldFileName, string newFileName)
        {
            if (LogRolledOver!=null)
                LogRolledOver(new RollOverInfo(oldFileName, newFileName));
        }

    }

    /// <summary>
    /// Extensions for some common operations
    /// </summary>
    public static class LogExtensions
    {
        private const string ExtraParameterName = "extra";

        /// <summary>
        /// Logs all assemblies which are loaded in the current domains
        /// </summary>
        /// <param name="log">Log to use for logging</param>
        /// <param name="level">Level of logging to use</param>
        public static void LogDomainAssemblies(ILog log, LogLevel level)
        {
            try
            {
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var aName = asm.GetName();
                    var vi = System.Diagnostics.FileVersionInfo.GetVersionInfo(asm.Location);
                    log.Log(level, " [{0}]. Version: {1}. File Version: {2} ", aName.Name, aName.Version, vi.FileVersion);
                }
            }
            catch (Exception e)
            {
                LogLog.Error(typeof(LogExtensions), "failed to log assemblies", e);
            }
        }

        /// <summary>
        /// Obsolete method, use one from below! Method is here just for compatibility reasons
        /// </summary>
        /// <param name="path">path/to/the/log/file</param>
        /// <param name="config">configuration to use </param>
        /// <param name="maxSize">max size of the log file</param>
        /// <param name="maxRolls">maximum number of backups to keep</param>
        /// <param name="datePattern">when provided, overrides maxSize and goes for a date-based file appender</param>
        [Obsolete("results are inonsistent")]
        public static void EnableRollingLog(string path, ILoggingConfiguration config, long maxSize = -1, int maxRolls = -1, string datePattern = null)
        {
            config.Enable(LogType.File, path, maxSize, maxRolls, datePattern);
            Log.Default.GetLogger(typeof(LogExtensions)).Warn("you're still using an obsolete method LogExtensions::EnableRollingLog, please choose a different one from LogExtensions as soon as possible");
        }

        /// <summary>
        /// Enables simple size rolling file appender
        /// </summary>
        /// <param name="config">Configuration to use</param>
        /// <param name="path">Path to the log file to use</param>
        /// <param name="createNewLog">Set to true to start a new log file instead of appending to an existing one</param>
        public static void EnableRollingLog(ILoggingConfiguration config, string path, bool createNewLog)
        {
            config.Enable(LogType.File, path, -1, -1, null, !createNewLog);
        }

        /// <summary>
        /// Enables hourly roling file appender
        /// </summary>
        /// <param name="config">Configuration to use</param>
        /// <param name="path">Path to the log file to use</param>
        public static void EnableHourlyRollingLog(ILoggingConfiguration config, string path)
        {
            config.Enable(LogType.File, path, -1, -1, "yyyyMMddHH", false);
        }

        /// <summary>
        /// Enables daily roling file appender
        /// </summary>
        /// <param name="config">Configuration to use</param>
        /// <param name="path">Path to the log file to use</param>
        /// <param name="appendToLog">Indicates if logging should append to existing log if it exists</param>
        public static void EnableDailyRollingLog(ILoggingConfiguration config, string path, bool appendToLog)
        {
            config.Enable(LogType.File, path, -1, -1, "yyyyMMdd", appendToLog);
        }

        /// <summary>
        /// Enables daily roling file appender without appending to an existing log file
        /// </summary>
        /// <param name="config">Configuration to use</param>
        /// <param name="path">Path to the log file to use</param>
        public static void EnableDailyRollingLog(ILoggingConfiguration config, string path)
        {
            EnableDailyRollingLog(config, path, false);
        }

        public static void EnableSizedRollingLog(ILoggingConfiguration config, string path, long maxFileSize)
        {
            config.Enable(LogType.File, path, maxFileSize, Int32.MaxValue, null);            
        }

        /// <summary>
        /// Adds extra property to log output in the following pattern: [extra content]
        /// </summary>
        /// <param name="value">The value you want to append to output</param>
        public static void AddExtraParameter(string value)
        {
            Log.Configuration.AddParameter(ExtraParameterName, value);
        }

        /// <summary>
        /// Get extra parameter currently set.
        /// </summary>
        public static string GetExtraParameter()
        {
            return Log.Configuration.GetParameter(ExtraParameterName);
        }

    }
}
