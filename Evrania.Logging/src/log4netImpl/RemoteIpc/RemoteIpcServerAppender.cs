/*
 * Hosts the receiving side of remote IPC logging inside a log4net repository. ActivateOptions
 * creates a RemoteIpcServerPlugin for the channel and object name and adds it to the repository's
 * plugin map, and OnClose shuts that plugin down and removes it. The appender never writes
 * anything itself: FilterEvent and PreAppendCheck return false, so events routed to it are
 * dropped.
 */
using System;
using log4net.Appender;
using log4net.Core;
using log4net.Repository;

namespace Evrania.Logging.log4netImpl.RemoteIpc
{
    internal class RemoteIpcServerAppender : AppenderSkeleton
    {
        public RemoteIpcServerAppender(Guid channelName, string objectName, ILoggerRepository repository) : this(channelName.ToString(), objectName, repository)
        {
        }
        public RemoteIpcServerAppender(string channelName, string objectName, ILoggerRepository repository)
        {
            if (repository == null)
                throw new ArgumentNullException("repository");
            if (string.IsNullOrEmpty(channelName))
                throw new ArgumentException("a channel name is required for the ipc connection", "channelName");
            if (string.IsNullOrEmpty(objectName))
                throw new ArgumentException("an object name is required for the ipc connection", "objectName");

            _channelName = channelName;
            _objectName = objectName;
            _repository = repository;
            _serverPlugin = null;
        }
        public override void ActivateOptions()
        {
            // Repeated activation does nothing, so each appender holds at most one plugin and one
            // channel registration.
            if (_serverPlugin != null)
                return;

            _serverPlugin = new RemoteIpcServerPlugin(_channelName, _objectName);
            _repository.PluginMap.Add(_serverPlugin);
        }

        protected override void OnClose()
        {
            if (_serverPlugin == null)
                return;

            _serverPlugin.Shutdown();
            // The plugin is removed only after it has shut down; clearing the field afterwards
            // lets a later ActivateOptions create a new one.
            _repository.PluginMap.Remove(_serverPlugin);
            _serverPlugin = null;
        }

        protected override void Append(LoggingEvent[] loggingEvents)
        {
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
        }

        protected override bool PreAppendCheck()
        {
            return false;
        }

        protected override bool FilterEvent(LoggingEvent loggingEvent)
        {
            return false;
        }

        private readonly string _channelName;
        private readonly string _objectName;
        private readonly ILoggerRepository _repository;
        private RemoteIpcServerPlugin _serverPlugin;
    }
}
