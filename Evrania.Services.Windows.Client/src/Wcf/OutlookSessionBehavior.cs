using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Evrania.Services.Windows.Interfaces;

namespace Evrania.Services.Windows.Client.Wcf
{
    /// <summary>
    /// Constructs an Outlook session by tracking the OutlookServiceClient.
    /// </summary>
    class OutlookSessionInspector : IClientMessageInspector
    {
        public OutlookSessionInspector(string workspaceId, string padea, bool isCachedExchangeMode, bool isInDomain, int clientProcessId)
        {
            if (workspaceId == null)
                throw new ArgumentNullException("workspaceId");

            if (padea == null)
                throw new ArgumentNullException("padea");
            
            _workspaceId = workspaceId;
            _padea = padea;
            _isCachedExchangeMode = isCachedExchangeMode;
            _isInDomain = isInDomain;
            _clientProcessId = clientProcessId;
        }

        #region Implementation of IClientMessageInspector

        public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, System.ServiceModel.IClientChannel channel)
        {
            // A fresh request id is generated per outgoing message; all other headers are fixed
            // for the client's lifetime.
            MessageHeader MsgIdHeader = MessageHeader.CreateHeader("mcs-request-id", "ns", Guid.NewGuid().ToString());
            
            MessageHeader WsHeader = MessageHeader.CreateHeader("mcs-workspace-id", "ns", _workspaceId);
            MessageHeader PadeaHeader = MessageHeader.CreateHeader("mcs-padea", "ns", _padea);
            // Booleans are sent as bool.ToString, "True" or "False", and the process id as decimal
            // text, e.g. 4120 becomes "4120".
            MessageHeader IsCemHeader = MessageHeader.CreateHeader("mcs-iscem", "ns", _isCachedExchangeMode.ToString());
            MessageHeader IsInDomainHeader = MessageHeader.CreateHeader("mcs-indomain", "ns", _isInDomain.ToString());
            MessageHeader ProcIdHeader = MessageHeader.CreateHeader("mcs-process-id", "ns", _clientProcessId.ToString());
            
            // Headers are added to every request, including one-way calls; they share the "ns"
            // namespace also used for the reply token header.
            request.Headers.Add(MsgIdHeader);

            request.Headers.Add(WsHeader);
            request.Headers.Add(PadeaHeader);
            request.Headers.Add(IsCemHeader);
            request.Headers.Add(IsInDomainHeader);
            request.Headers.Add(ProcIdHeader);

            return null;
        }

        public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
        {
            
        }
        #endregion

        readonly string _workspaceId;
        readonly string _padea;
        readonly bool _isCachedExchangeMode;
        readonly bool _isInDomain;
        readonly int _clientProcessId;
    }

    class OutlookSessionBehavior : IEndpointBehavior
    {
        readonly OutlookSessionInspector _inspector;

        public OutlookSessionBehavior(string workspaceId, string padea, bool isCachedExchangeMode,
                                      bool isInDomain, int clientProcessId)
        {
            _inspector = new OutlookSessionInspector(workspaceId, padea, isCachedExchangeMode, isInDomain, clientProcessId);
        }

        #region Implementation of IEndpointBehavior

        /// <summary>Implement to confirm that the endpoint meets some intended criteria.</summary>
        /// <param name="endpoint">The endpoint to validate.</param>
        public void Validate(ServiceEndpoint endpoint)
        {
            
        }

        /// <summary>Implement to pass data at runtime to bindings to support custom behavior.</summary>
        /// <param name="endpoint">The endpoint to modify.</param>
        /// <param name="bindingParameters">The objects that binding elements require to support the behavior.</param>
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
            
        }

        /// <summary>Implements a modification or extension of the service across an endpoint.</summary>
        /// <param name="endpoint">The endpoint that exposes the contract.</param>
        /// <param name="endpointDispatcher">The endpoint dispatcher to be modified or extended.</param>
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            
        }

        /// <summary>Implements a modification or extension of the client across an endpoint.</summary>
        /// <param name="endpoint">The endpoint that is to be customized.</param>
        /// <param name="clientRuntime">The client runtime to be customized.</param>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(_inspector);
        }
        #endregion

    }
}
