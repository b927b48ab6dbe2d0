using System;
using System.Collections.Generic;
using log4net.Core;
using log4net.Repository;

namespace Evrania.Logging.log4netImpl.RemoteIpc
{
    /// <summary>
    /// Remote .net assesible as a app domain resides object.
    /// Wrong implementation, but yet required for a remote log4net sink
    /// </summary>
    class RemoteIpcAppenderSink : MarshalByRefObject
    {
        private readonly ILoggerRepository _repository;

        /// <summary>
        /// Remote type name that accepts log4net log events.
        /// </summary>
        public const string RemoteSinkName = "EvraniaLoggingSinker";

        /// <summary>
        /// Initializes for specific local repository
        /// </summary>
        /// <param name="repository"></param>
        public RemoteIpcAppenderSink(ILoggerRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// Inits service
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // A null lease means remoting never expires this object while its app domain lives.
            return null;
        }

        /// <summary>
        /// Logs the given events into the local repository
        /// </summary>
        /// <param name="logEvents"></param>
        public void LogEvents(IEnumerable<LoggingEvent> logEvents)
        {
            // A null event list or a null repository turns the call into a no-op.
            if (logEvents != null && _repository != null)
            {
                foreach (var logEvent in logEvents)
                {
                    // Null entries are skipped, and the remaining events are still logged.
                    if (logEvent != null)
                    {
                        _repository.Log(logEvent);
                    }
                }
            }
        }

        public void LogEvents(LoggingEvent logEvent)
        {
            // Single-event overload with the same null handling as the list version.
            if (logEvent != null && _repository != null)
            {
                _repository.Log(logEvent);
            }
        }
    }
}
