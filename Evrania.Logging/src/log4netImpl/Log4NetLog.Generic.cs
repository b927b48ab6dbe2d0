namespace Evrania.Logging.log4netImpl
{
    /// <summary>
    /// Implementation of ILog comployting with log4net
    /// </summary>
    class Log4NetLog<T> : Log4NetLog, ILog<T>
    {
        public Log4NetLog(log4net.ILog log)
            : base(log)
        {            
        }
    }
}
