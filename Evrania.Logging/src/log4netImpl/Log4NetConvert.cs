using log4net.Core;

namespace Evrania.Logging.log4netImpl
{
    /// <summary>
    /// Converts from log4net types to generic types
    /// </summary>
    static class Log4NetConvert
    {
        /// <summary>
        /// Matches by equality against the built-in levels only.
        /// </summary>
        public static LogLevel ToLevel(Level level)
        {
            if(level == Level.All)
                return LogLevel.All;
            if (level == Level.Off)
                return LogLevel.None;
            if (level == Level.Debug)
                return LogLevel.Debug;
            if (level == Level.Error)
                return LogLevel.Error;
            if (level == Level.Fatal)
                return LogLevel.Fatal;
            if (level == Level.Info)
                return LogLevel.Info;
            if (level == Level.Warn)
                return LogLevel.Warn;

            // Any other level, such as a custom one, maps to All.
            return LogLevel.All;; //if custom level is used, do this thing....
        }

        public static Level FromLevel(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.All:
                    return Level.All;
                case LogLevel.Debug:
                    return Level.Debug;
                case LogLevel.Error:
                    return Level.Error;
                case LogLevel.Fatal:
                    return Level.Fatal;
                case LogLevel.Info:
                    return Level.Info;
                // None and Off correspond in both directions.
                case LogLevel.None:
                    return Level.Off;
                case LogLevel.Warn:
                    return Level.Warn;
                default:
                    // Undefined enum values map to All instead of throwing.
                    return Level.All;//otherwise, an exception has to be thrown, but I think it impacts the application more that can logging has it's issues :) 
            }            
        }
    }
}
