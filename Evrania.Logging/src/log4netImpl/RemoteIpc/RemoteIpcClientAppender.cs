using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using log4net.Appender;
using log4net.Core;

namespace Evrania.Logging.log4netImpl.RemoteIpc
{
    internal class RemoteIpcClientAppender : AppenderSkeleton
    {
        /// <summary>
        /// Guid.ToString gives the hyphenated 36-character form, the same text the server
        /// appender's Guid overload produces, so both sides agree on the channel name.
        /// </summary>
        public RemoteIpcClientAppender(Guid channelName, string objectName) : this(channelName.ToString(), objectName)
        {
        }
        public RemoteIpcClientAppender(string channelName, string objectName)
        {
            if (string.IsNullOrEmpty(channelName))
                throw new ArgumentException("a channel name is required for the ipc connection", "channelName");
            if (string.IsNullOrEmpty(objectName))
                throw new ArgumentException("an object name is required for the ipc connection", "objectName");

            _channelName = channelName;
            _objectName = objectName;
            _isChannelRegistered = false;
        }

        public override void ActivateOptions()
        {
            base.ActivateOptions();
            // Registration runs only once; after a failure, a later ActivateOptions call tries
            // again.
            if (!_isChannelRegistered)
                _isChannelRegistered = RegisterClientChannel();
        }

        private bool RegisterClientChannel()
        {
            // GetRandomFileName returns an 8.3 name such as "abcdefgh.xyz"; removing the dot
            // leaves an 11-character name, giving each client instance its own pipe name.
            var uniqueChannelName = Path.GetRandomFileName().Replace(".", string.Empty);

            IDictionary properties = new Hashtable {
                { "name", uniqueChannelName },
                { "portName", uniqueChannelName },
                { "typeFilterLevel", "Low" },
                { "exclusiveAddressUse", true }
            };

            try
            {
                // Access to the channel's pipe is granted to the current user's account name; if
                // SID translation fails, the plain user name is used instead.
                properties.Add("authorizedGroup", WindowsIdentity.GetCurrent().User.Translate(typeof(NTAccount)).Value);
            }
            catch (SystemException e)
            {
                ErrorHandler.Error("RemotingIpcClientAppender failed to get the NTAccount identifier.", e);
                properties.Add("authorizedGroup", Environment.UserName);
            }

            var serverFormatter = new BinaryServerFormatterSinkProvider(properties, null);
            var clientFormatter = new BinaryClientFormatterSinkProvider();

            try
            {
                // Passing both providers creates a channel that can act as client and server; it
                // must be registered before the remote proxy can send calls.
                _clientChannel = new IpcChannel(properties, clientFormatter, serverFormatter);
                ChannelServices.RegisterChannel(_clientChannel, false);
                return true;
            }
            catch (Exception e)
            {
                _clientChannel = null;
                ErrorHandler.Error("RemotingIpcClientAppender failed to register the Ipc channel.", e);
            }
            // On failure _isChannelRegistered stays false, so each Append reports an error through
            // the ErrorHandler instead of sending.
            return false;
        }

        private RemoteIpcAppenderSink GetRemoteLogging()
        {
            // Activator.GetObject only builds a proxy for the URL without contacting the server;
            // an unreachable server shows up as a RemotingException on the first call.
            return Activator.GetObject(typeof(RemoteIpcAppenderSink), "ipc://" + _channelName + "/" + _objectName) as RemoteIpcAppenderSink;
        }

        protected override void OnClose()
        {
            if (_isChannelRegistered)
            {
                try
                {
                    ChannelServices.UnregisterChannel(_clientChannel);
                    _isChannelRegistered = false;
                }
                catch (Exception e)
                {
                    if (e is System.Security.SecurityException
                        || e is System.Runtime.Remoting.RemotingException)
                    {
                        ErrorHandler.Error("Failed to unregister the client channel", e);
                    }
                    else
                        throw;
                }
            }
            base.OnClose();
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            try
            {
                if (_isChannelRegistered)
                {
                    // Fixing captures the event's volatile data before it is serialised for the
                    // remote call.
                    loggingEvent.Fix = FixFlags.All;
                    GetRemoteLogging().LogEvents(loggingEvent);
                }
                else
                {
                    ErrorHandler.Error("Can not log event, the ipc channel was not created.");
                }
            }
            catch (Exception e)
            {
                if (e is System.Runtime.Remoting.RemotingException || e is MemberAccessException)
                {
                    ErrorHandler.Error("Failed to send the log event", e);
                }
                else
                    throw;
            }
        }

        protected override void Append(LoggingEvent[] loggingEvents)
        {
            try
            {
                if (_isChannelRegistered)
                {
                    foreach (var loggingEvent in loggingEvents)
                    {
                        loggingEvent.Fix = FixFlags.All;
                    }

                    // The whole batch travels in a single remote call after every event in it has
                    // been fixed.
                    GetRemoteLogging().LogEvents(loggingEvents);
                }
                else
                {
                    ErrorHandler.Error("Can not log events, the ipc channel was not created.");
                }
            }
            catch (Exception e)
            {
                if (e is System.Runtime.Remoting.RemotingException || e is MemberAccessException)
                {
                    ErrorHandler.Error("Failed to send the log events", e);
                }
                else
                    throw;
            }
        }

        private readonly string _channelName;
        private readonly string _objectName;
        /// <summary>
        /// Set only by a successful RegisterClientChannel; it gates both Append and the unregister
        /// step in OnClose.
        /// </summary>
        private bool _isChannelRegistered;
        private IpcChannel _clientChannel;
    }
}
