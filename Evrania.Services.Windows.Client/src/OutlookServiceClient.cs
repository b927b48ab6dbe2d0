/*
 * Connects to the Outlook service through GenericWcfClient, with a request channel, a streaming
 * channel and a duplex callback contract. The constructor checks the session identifiers, wires
 * the base disconnect and restore events, and then calls Initialize with the callback object and
 * two endpoint behaviours: one adds session headers to each request, the other counts busy calls
 * on ServiceReporter. Calls made by the service arrive on OutlookCallbacks. These are forwarded to
 * the public processor delegate fields or raised as client events, and a default is returned when
 * nothing is attached. Connection-state changes pass through NotifyConnectionStateChange, which
 * also keeps the cached AuthState.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Evrania.Services.Windows.Client.Wcf;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.Exceptions;
using Evrania.Services.Windows.Interfaces.Faults;

namespace Evrania.Services.Windows.Client
{
    /// <summary>
    /// Each delegate matches a callback method's signature, so OutlookCallbacks can forward the
    /// arguments unchanged.
    /// </summary>
    public delegate void TunnelledIntegratedAuthStepProcessor(string challenge, string realm, out string rchallenge, out bool complete);
    public delegate void InitiateSmashCollectionProcessor(DateTime backTrackDate, int maxStepIn);
    public delegate string CreateMailMessageProcessor(FolderType targetFolder, MailMessage fullMessage, bool createAsRead);
    public delegate void OneWayBooleanProcessor(bool parameter);
    public delegate void ToggleDurableExchangeMonitorProcessor(bool monitor, long onlinePeriod, long offlinePeriod, long pingFrequency, long pingStart);
    public delegate byte[] DecryptEnvelopedCmsProcessor(byte[] encryptedMailMessageContent);

    /// <summary>
    /// Used by the client to call the Outlook Service.
    /// </summary>
    public class OutlookServiceClient : GenericWcfClient<IOutlookService, IOutlookServiceStreams, IOutlookCallback>
    {
        /// <summary>
        /// With ConcurrencyMode.Multiple and no synchronization context, callbacks may run at the
        /// same time on pool threads, not on a UI thread. Handlers must therefore do their own
        /// thread marshalling. IncludeExceptionDetailInFaults returns handler exception details to
        /// the service.
        /// </summary>
        [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false, IncludeExceptionDetailInFaults = true)]
        private class OutlookCallbacks : IOutlookCallback
        {
            /// <summary>
            /// The parent <see cref="OutlookServiceClient"/>.
            /// </summary>
            private readonly OutlookServiceClient _parent;

            public OutlookCallbacks(OutlookServiceClient parent)
            {
                if (parent == null)
                    throw new ArgumentNullException("parent");

                _parent = parent;
            }

            public void NotifyConnectionStateChanged(ConnectionState connectionState)
            {
                // A null state skips the IsMcOnline update but is still forwarded below.
                if (connectionState != null)
                {
                    // The log runs before the assignment, so it shows both the old value and the
                    // new one.
                    if (_parent.log.IsDebugEnabled && _parent.IsMcOnline != connectionState.IsCloudOnline)
                        _parent.log.Debug("IsMcOnline: {0}=>{1}", _parent.IsMcOnline, connectionState.IsCloudOnline);

                    if (connectionState.IsCloudOnline != _parent.IsMcOnline)
                        _parent.IsMcOnline = connectionState.IsCloudOnline;
                }

                _parent.NotifyConnectionStateChange(connectionState);
            }

            public void NotifySqlOnline(bool isOnline)
            {
                if (_parent.log.IsDebugEnabled)
                    _parent.log.Debug("Send SqlOnline: {0}", isOnline);
                
                // A state is built only when someone subscribes; it carries the client's current
                // AuthState together with the reported flag.
                if (_parent.ConnectionStateChanged != null)
                    _parent.NotifyConnectionStateChange(new ConnectionState(ConnectionStateEventType.McOnlineStatusChanged, _parent.AuthState, isOnline));
                else
                {
                    if (_parent.log.IsDebugEnabled)
                        _parent.log.Debug("event not wired 'McOnlineStatusChanged'");
                }
            }

            public void TunnelledIntegratedAuthStep(string challenge, string realm, out string rchallenge, out bool complete)
            {
                // Copying the field to a local means a concurrent reassignment cannot make it null
                // between the check and the call.
                TunnelledIntegratedAuthStepProcessor processor = _parent.ProcessTunnelledIntegratedAuthStep;

                if (processor != null)
                    processor(challenge, realm, out rchallenge, out complete);
                else
                {
                    // With no processor, the handshake reports that it is finished and has no
                    // response challenge.
                    rchallenge = null;
                    complete = true;
                }
            }

            public void TunnelledSsoAuth(SingleSignOnData ssoData, out string samlKey, out bool success)
            {
                if (_parent.AutoSsoRequested != null)
                {
                    AutoSsoRequestEventArgs args = new AutoSsoRequestEventArgs(ssoData);

                    // Handlers run synchronously and share one args object, so the SamlKey read
                    // afterwards is whatever the handlers left in it. Success means that key is
                    // not blank.
                    _parent.AutoSsoRequested(this, args);
                    samlKey = args.SamlKey;
                    success = !string.IsNullOrWhiteSpace(samlKey);
                }
                else
                {
                    samlKey = null;
                    success = false;
                }
            }

            public void InitiateSmashCollection(DateTime backTrackDate, int maxStepIn)
            {
                InitiateSmashCollectionProcessor processor = _parent.ProcessInitiateSmashCollection;

                if (processor != null)
                    processor(backTrackDate, maxStepIn);
            }

            public string CreateMailMessage(FolderType targetFolder, MailMessage fullMessage, bool createAsRead)
            {
                CreateMailMessageProcessor processor = _parent.ProcessCreateMailMessage;

                // Null goes back to the service when no processor is attached; DecryptEnvelopedCms
                // below works the same way.
                return processor != null ? processor(targetFolder, fullMessage, createAsRead) : null;
            }

            public byte[] DecryptEnvelopedCms(byte[] encryptedMailMessageContent)
            {
                DecryptEnvelopedCmsProcessor processor = _parent.ProcessDecryptEnvelopedCms;

                return processor != null ? processor(encryptedMailMessageContent) : null;
            }

            public void ToggleOutboxMonitor(bool monitor)
            {
                OneWayBooleanProcessor processor = _parent.ProcessToggleOutboxMonitor;

                if(processor!=null)
                    processor(monitor);
            }

            public void ToggleOutlookOnlineStatus(bool isOnline)
            {
                OneWayBooleanProcessor processor = _parent.ProcessToggleOutlookOnlineStatus;

                if(processor!=null)
                    processor(isOnline);
            }

            public void ToggleExchangeMonitor(bool monitor, long onlinePeriod, long offlinePeriod, long pingFrequency, long pingStart)
            {
                ToggleDurableExchangeMonitorProcessor processor = _parent.ProcessToggleDurableExchangeMonitor;

                if(processor!=null)
                    processor(monitor, onlinePeriod, offlinePeriod, pingFrequency, pingStart);
            }

            public void ToggleMailboxDeduplicator(bool enable)
            {
                OneWayBooleanProcessor processor = _parent.ProcessToggleMailboxDeduplicator;

                if(processor!=null)
                    processor(enable);
            }

            public void NotifyContinuityChanged(ContinuityStage stage, ContinuityKind kind, DateTime eventTime, string comment, TimeSpan time)
            {
                // The events raised here use the nested callbacks object as their sender, not the
                // OutlookServiceClient.
                if (_parent.ContinuityStateChanged != null)
                    _parent.ContinuityStateChanged(this, new ContinuityStateChangedEventArgs(stage, kind, eventTime, comment, time));
            }

            public void NotifyCapabilitiesChanged(ClientCapability[] newCapabilities)
            {
                if (_parent.CapabilitiesChanged != null)
                    _parent.CapabilitiesChanged(this, new CapabilitiesChangedEventArgs(newCapabilities));
            }

            public void NotifyExceptionEvent(ServiceExceptionEventArgsBase exEvent)
            {
                if (_parent.ExceptionOccurred != null)
                    _parent.ExceptionOccurred(this, exEvent);
            }

            public void NotificationEvent(Notification notification)
            {
                if (_parent.Notification != null)
                    _parent.Notification(this, new NotificationEventArgs((notification)));
            }

            public void ServiceReporterIncrement()
            {
                // The service can move the same busy counter that BusySessionInspector increments
                // for each request.
                _parent.ServiceReporter.Increment();
            }

            public void ServiceReporterDecrement()
            {
                _parent.ServiceReporter.Decrement();
            }
        }

        /// <summary>
        /// This overload always sets applyServiceAspect to true.
        /// </summary>
        public OutlookServiceClient(string workspaceId, string padea, bool isCachedExchangeMode, bool? isDomainUser = null)
        : this(workspaceId, padea, isCachedExchangeMode, isDomainUser, true)
        {

        }

        /// <summary>
        /// The endpoint name lists go to the base class with the secure name first and the
        /// non-secure name second.
        /// </summary>
        public OutlookServiceClient(string workspaceId, string padea, bool isCachedExchangeMode, bool? isDomainUser, bool applyServiceAspect)
            : base(GetEndpointNames(), GetStreamingEndpointNames())
        {
            if (workspaceId == null)
                throw new ArgumentNullException("workspaceId");
            
            if (padea == null)
                throw new ArgumentNullException("padea");

            _workspaceId = workspaceId;
            _padea = padea;
            _isCachedExchangeMode = isCachedExchangeMode;
            // The online flag starts as true until a connection-state callback reports otherwise.
            IsMcOnline = true;

            // These handlers turn the base class's plain disconnect and restore events into
            // ConnectionState notifications that carry the current auth state.
            ConnectionRestored += OutlookServiceClientConnectionRestored;
            Disconnected += OutlookServiceClientDisconnected;

            if (applyServiceAspect)
                OutlookServiceAspect.StartServices();

            // When isDomainUser is null, the IsDomainUser check of machine name against user
            // domain is used instead.
            if (log.IsDebugEnabled)
                log.Debug("isDomainUser: [{0}], domain details: machine name: [{1}], current user domain name: [{2}]", isDomainUser ?? IsDomainUser, Environment.MachineName, Environment.UserDomainName);

            // The session behaviour sends this process's id in a header on every request, and the
            // busy behaviour counts calls on ServiceReporter.
            Initialize(
                       new OutlookCallbacks(this),
                       new OutlookSessionBehavior(_workspaceId, _padea, _isCachedExchangeMode, isDomainUser ?? IsDomainUser, System.Diagnostics.Process.GetCurrentProcess().Id),
                       new BusySessionBehavior(ServiceReporter)
                      );
        }

        /// <summary>
        /// The host assigns these fields. When one is left null, the matching callback does nothing
        /// or returns its default.
        /// </summary>
        public TunnelledIntegratedAuthStepProcessor ProcessTunnelledIntegratedAuthStep;
        public InitiateSmashCollectionProcessor ProcessInitiateSmashCollection;
        public CreateMailMessageProcessor ProcessCreateMailMessage;
        public OneWayBooleanProcessor ProcessToggleOutboxMonitor;
        public OneWayBooleanProcessor ProcessToggleOutlookOnlineStatus;
        public ToggleDurableExchangeMonitorProcessor ProcessToggleDurableExchangeMonitor;
        public OneWayBooleanProcessor ProcessToggleMailboxDeduplicator;
        public DecryptEnvelopedCmsProcessor ProcessDecryptEnvelopedCms;
        
        private static System.Collections.Generic.IEnumerable<string> GetEndpointNames()
        {
            return new[]
                   {
                       EndpointNameGenerator.GenerateEndpointAddress<IOutlookService>(secureMode: true),
                       EndpointNameGenerator.GenerateEndpointAddress<IOutlookService>(secureMode: false)
                   };
        }

        private static System.Collections.Generic.IEnumerable<string> GetStreamingEndpointNames()
        {
            return new[]
                   {
                       EndpointNameGenerator.GenerateEndpointAddress<IOutlookServiceStreams>(secureMode: true),
                       EndpointNameGenerator.GenerateEndpointAddress<IOutlookServiceStreams>(secureMode: false)
                   };
        }

        protected override void DoPing()
        {
            // Both channels are pinged, and an exception from either one is passed to the caller.
            Service.Ping();
            ServiceStreams.Ping();
        }

        private void OutlookServiceClientDisconnected(object sender, EventArgs e)
        {
            // A disconnect state carries no online flag, unlike the restore state below, which
            // passes IsMcOnline.
            ConnectionState state = new ConnectionState(ConnectionStateEventType.Disconnected, _authState);
            
            NotifyConnectionStateChange(state);
        }
        
        private void OutlookServiceClientConnectionRestored(object sender, EventArgs e)
        {
            ConnectionState state = new ConnectionState(ConnectionStateEventType.ConnectionRestored, _authState, IsMcOnline);
            
            NotifyConnectionStateChange(state);
        }

        public static bool IsDomainUser
        {
            // A local account reports the machine name as its domain. So machine "PC1" with domain
            // "pc1" compares equal, ignoring case, and this returns false.
            get { return !Environment.MachineName.Equals(Environment.UserDomainName, StringComparison.OrdinalIgnoreCase); }
        }
        
        private void NotifyConnectionStateChange(ConnectionState newConnectionState)
        {
            // The cached state is replaced only by a non-null AuthState that differs by Equals. A
            // null state or a null AuthState keeps the old value, yet the event below is still
            // raised, even with a null argument.
            if (newConnectionState != null && newConnectionState.AuthState != null && !newConnectionState.AuthState.Equals(_authState))
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("{0}: Authentication Status Changed:", "AUTH");
                    log.Debug("{0}: Old state, {1}", "AUTH", _authState);
                    log.Debug("{0} New state, {1}", "AUTH", newConnectionState.AuthState);
                }

                _authState = newConnectionState.AuthState;
            }

            // ReSharper disable PossibleNullReferenceException
            if (ConnectionStateChanged != null)
                // ReSharper restore PossibleNullReferenceException
                ConnectionStateChanged(this, newConnectionState);
        }
        
        /// <summary>
        /// Signals the service to use the Cloud Service to authenticate
        /// </summary>
        /// <exception cref="AuthenticationFaultException">If something goes wrong, check the <see cref="AuthenticationFault.Message"/>
        /// and the <see cref="AuthenticationFault.FailReason"/> for details.</exception>
        public void AuthenticateMcService()
        {
            // On an AuthenticationFault, the fault's AuthState is cached and the exception is
            // rethrown with its stack intact. On success, the state is queried again and published
            // as ConnectionEstablished, and the last argument is true only when that state is not
            // null.
            AuthState authState;
            try
            {
                Service.AuthenticateMcService();
            }
            catch (FaultException<AuthenticationFault> ex)
            {
                _authState = ex.Detail.AuthState;
                throw;
            }

            authState = Service.GetMcAuthenticationState();

            NotifyConnectionStateChange(new ConnectionState(ConnectionStateEventType.ConnectionEstablished, authState, IsMcOnline, authState != null));
        }
        
        public string UploadAttachment(Stream uploadStream, MailAttachment metadata)
        {
            UploadAttachmentMessage message = new UploadAttachmentMessage
            {
                UploadStream = uploadStream, 
                Attachment = metadata
            };

            string token;

            // The reply header below is read while this call context is still open, right after
            // the upload call it belongs to.
            using(CreatedStreamsCallContext())
            {
                ServiceStreams.UploadAttachment(message);

                // The service returns the attachment token in the "evraniaId" reply header rather
                // than as a return value. The token is also written onto the caller's metadata
                // object.
                token = OperationContext.Current.IncomingMessageHeaders.GetHeader<string>("evraniaId", "ns");

                message.Attachment.Token = token;
            }

            // The same token is also stored on the metadata object, so callers can use either one.
            return token;
        }
        
        /// <summary>
        /// Gets the current <see cref="AuthState"/>.
        /// May be <c>null</c> if <see cref="AuthenticateMcService"/> has not yet been called or has faulted.
        /// </summary>
        public AuthState AuthState
        {
            get { return _authState; }
        }
        
        private readonly string _workspaceId;
        private readonly string _padea;
        private readonly bool _isCachedExchangeMode;
        /// <summary>
        /// This changes only in NotifyConnectionStateChange and in the fault path of
        /// AuthenticateMcService.
        /// </summary>
        private AuthState _authState;
        public event EventHandler<ConnectionState> ConnectionStateChanged;
        public event EventHandler<AutoSsoRequestEventArgs> AutoSsoRequested;
        public event EventHandler<ContinuityStateChangedEventArgs> ContinuityStateChanged;
        public event EventHandler<CapabilitiesChangedEventArgs> CapabilitiesChanged;
        public event EventHandler<ServiceExceptionEventArgsBase> ExceptionOccurred;
        public event EventHandler<NotificationEventArgs> Notification;
        /// <summary>
        /// Set only by the constructor and by the NotifyConnectionStateChanged callback when the
        /// service reports a different cloud status.
        /// </summary>
        public bool IsMcOnline { get; private set; }
    }
}
