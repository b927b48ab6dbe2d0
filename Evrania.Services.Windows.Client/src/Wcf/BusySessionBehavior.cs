using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Evrania.Services.Windows.Interfaces;

namespace Evrania.Services.Windows.Client.Wcf
{
    /// <summary>
    /// Message inspector that tracks the OutlookServiceClient.
    /// </summary>
    class BusySessionInspector : IClientMessageInspector
    {
        public BusySessionInspector(IServiceReporting service)
        {
            if (service == null)
                throw new ArgumentNullException("service");

            _service = service;
        }

        #region Implementation of IClientMessageInspector

        public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, System.ServiceModel.IClientChannel channel)
        {
            // A request without a ReplyTo header is treated as one-way and not counted, since no
            // reply will arrive to balance the count.
            bool oneWay = (request.Headers.ReplyTo == null); 

            // Increment here is paired with Decrement in AfterReceiveReply through the correlation
            // state; for a fault reply the interceptor decrements when the fault is thrown.
            if (!oneWay && !request.IsFault)
            {
                _service.Increment();
                return true;
            }
            
            return null;
        }

        public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
        {
                if (correlationState != null && !reply.IsFault)
                    _service.Decrement();
        }
        #endregion

        private readonly IServiceReporting _service;
        
    }

    /// <summary>
    /// An <see cref="IEndpointBehavior" />that supports proper session through Idle/Busy transition tracking
    /// by correlating and tracking request/reply messages.
    /// </summary>
    class BusySessionBehavior : IEndpointBehavior
    {
        readonly BusySessionInspector _inspector;

        /// <summary>
        /// One inspector instance is shared by every channel this behavior is applied to.
        /// </summary>
        public BusySessionBehavior(IServiceReporting serviceReporting)
        {
            if (serviceReporting == null)
                throw new ArgumentNullException("serviceReporting");

            _inspector = new BusySessionInspector(serviceReporting);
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
