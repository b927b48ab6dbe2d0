using System;
using log4net;


namespace Evrania.Logging.log4netImpl
{
    /// <summary>
    /// Implements ILogManager and serves to bridge log4net implementation and generic logging mechanism
    /// </summary>
    class Log4NetLogManager : ILogManager
    {
        /// <summary>
        /// Each call returns a new wrapper, but log4net supplies the underlying logger by type or
        /// name.
        /// </summary>
        public ILog<T> GetLogger<T>()
        {
            // Uses the same log4net logger as GetLogger(typeof(T)).
            return new Log4NetLog<T>(LogManager.GetLogger(typeof(T)));
        }

        public ILog GetLogger(Type loggerType)
        {
            return new Log4NetLog(LogManager.GetLogger(loggerType));
        }

        public ILog GetLogger(string loggerName)
        {
            return new Log4NetLog(LogManager.GetLogger(loggerName));
        }
    }
}
