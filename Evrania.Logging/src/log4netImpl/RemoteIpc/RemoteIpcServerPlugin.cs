/*
 * Publishes a RemoteIpcAppenderSink bound to the attached repository on a named IPC server
 * channel, so client appenders in other processes can deliver events into that repository. Attach
 * creates the sink, registers the channel if none is registered yet, and publishes the sink under
 * the object name. Shutdown disconnects the sink and then unregisters the channel, writing any
 * error to the console and continuing. Registration failures are swallowed, and in that case the
 * sink is created but not published.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using log4net.Plugin;
using log4net.Repository;

namespace Evrania.Logging.log4netImpl.RemoteIpc
{
    internal class RemoteIpcServerPlugin : PluginSkeleton
    {
        /// <summary>
        /// The plugin name is the prefix plus the channel name, for example
        /// "RemoteIpcServerPlugin:" followed by the GUID text.
        /// </summary>
        public RemoteIpcServerPlugin(string channelName, string objectName) : base("RemoteIpcServerPlugin:" + channelName)
        {
            if (string.IsNullOrEmpty(channelName))
                throw new ArgumentException("a channel name is required for the ipc connection", "channelName");
            if (string.IsNullOrEmpty(objectName))
                throw new ArgumentException("an object name is required for the ipc connection", "objectName");

            _channelName = channelName;
            _objectName = objectName;
            _remoteIpcAppender = null;
        }

        public override void Attach(ILoggerRepository repository)
        {
            base.Attach(repository);
            _remoteIpcAppender = new RemoteIpcAppenderSink(repository);
            // The null check keeps a second Attach from registering the same pipe name again.
            if (_serverChannel == null && RegisterServerChannel())
            {
                try
                {
                    RemotingServices.Marshal(_remoteIpcAppender, _objectName);
                }
                catch
                {
                    _remoteIpcAppender = null;
                }
            }
        }

        public override void Shutdown()
        {
            if (_remoteIpcAppender != null)
            {
                try
                {
                    // Errors are written to the console so that unregistering the channel still
                    // runs, and the finally block clears the field either way.
                    RemotingServices.Disconnect(_remoteIpcAppender);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    _remoteIpcAppender = null;
                }
            }

            if (_serverChannel != null)
            {
                try
                {
                    // As with the sink, a failure here is reported and the field is still cleared,
                    // so a later Attach can register a new channel.
                    ChannelServices.UnregisterChannel(_serverChannel);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    _serverChannel = null;
                }
            }

            base.Shutdown();
        }

        private bool RegisterServerChannel()
        {
            IDictionary properties = new Hashtable {
                { "name", _channelName },
                { "portName", _channelName },
                { "typeFilterLevel", "Low" },
                { "exclusiveAddressUse", true }
            };

            try
            {
                // Grants pipe access to the local built-in Users group under its localized account
                // name, such as "BUILTIN\Users"; the literal "users" is the fallback if
                // translation fails.
                properties.Add("authorizedGroup", new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null).Translate(typeof(NTAccount)).Value);
            }
            catch (SystemException)
            {
                properties.Add("authorizedGroup", "users");
            }

            var sinkProvider = new BinaryServerFormatterSinkProvider(properties, null);
            try
            {
                _serverChannel = new IpcServerChannel(properties, sinkProvider);
                ChannelServices.RegisterChannel(_serverChannel, false);
                return true;
            }
            catch (Exception)
            {
                // A failed registration returns false, and Attach then skips publishing the sink.
                _serverChannel = null;
            }
            return false;
        }

        private readonly string _channelName;
        private readonly string _objectName;
        private RemoteIpcAppenderSink _remoteIpcAppender;
        private IpcServerChannel _serverChannel;
    }
}
