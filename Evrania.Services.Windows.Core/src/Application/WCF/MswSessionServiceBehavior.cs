using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;
using Ninject;

namespace Evrania.Services.Windows.Core.Application.WCF
{
    /// <summary>
    /// Gives every call of a service the client's session: the add-in (005 OutlookSessionInspector)
    /// sends the mcs-* headers with each message, and this behaviour turns them into a
    /// <see cref="ClientSessionId"/> and makes an <see cref="MswContext"/> for it current while the
    /// kernel builds the service instance and while each operation runs.
    /// </summary>
    internal class MswSessionServiceBehavior : IServiceBehavior
    {
        private const string HeaderNamespace = "ns";
        private const string WorkspaceIdHeader = "mcs-workspace-id";
        private const string PadeaHeader = "mcs-padea";
        private const string IsInDomainHeader = "mcs-indomain";
        private const string ProcessIdHeader = "mcs-process-id";

        private static readonly ILog _log = LogFactory.GetLogger(typeof(MswSessionServiceBehavior));

        private readonly IKernel _kernel;

        public MswSessionServiceBehavior(IKernel kernel)
        {
            _kernel = kernel;
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Wraps each endpoint's instance provider and adds a call-context initializer to each of
        /// its operations.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            var initializer = new SessionCallContextInitializer();
            foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                var channelDispatcher = channelDispatcherBase as ChannelDispatcher;
                if (channelDispatcher == null)
                {
                    continue;
                }

                foreach (EndpointDispatcher endpoint in channelDispatcher.Endpoints)
                {
                    if (endpoint.IsSystemEndpoint)
                    {
                        continue;
                    }

                    var runtime = endpoint.DispatchRuntime;
                    runtime.InstanceProvider = new SessionInstanceProvider(runtime.InstanceProvider, _kernel, serviceDescription.ServiceType);
                    foreach (DispatchOperation operation in runtime.Operations)
                    {
                        operation.CallContextInitializers.Add(initializer);
                    }
                }
            }
        }

        /// <summary>
        /// The session the message's mcs-* headers name; the OS user is the caller's Windows
        /// identity. Null when the message carries no session headers.
        /// </summary>
        internal static MswContext CreateContext(MessageHeaders headers)
        {
            if (headers == null || headers.FindHeader(PadeaHeader, HeaderNamespace) < 0)
            {
                return null;
            }

            var workspaceId = ReadHeader(headers, WorkspaceIdHeader);
            var padea = ReadHeader(headers, PadeaHeader);
            int processId;
            int.TryParse(ReadHeader(headers, ProcessIdHeader), out processId);

            var context = new MswContext(ClientSessionId.Create(CallerUserName(), workspaceId, padea, processId));
            bool isInDomain;
            if (bool.TryParse(ReadHeader(headers, IsInDomainHeader), out isInDomain))
            {
                context.IsInDomain = isInDomain;
            }
            return context;
        }

        private static string ReadHeader(MessageHeaders headers, string name)
        {
            var index = headers.FindHeader(name, HeaderNamespace);
            return index < 0 ? null : headers.GetHeader<string>(index);
        }

        private static string CallerUserName()
        {
            var security = ServiceSecurityContext.Current;
            if (security != null && security.WindowsIdentity != null && !string.IsNullOrEmpty(security.WindowsIdentity.Name))
            {
                return security.WindowsIdentity.Name;
            }
            return Environment.UserName;
        }

        /// <summary>
        /// Builds the service instance (through the host's own provider, else the kernel) with the
        /// session of the message that opened the instance current.
        /// </summary>
        private class SessionInstanceProvider : IInstanceProvider
        {
            private readonly IInstanceProvider _inner;
            private readonly IKernel _kernel;
            private readonly Type _serviceType;

            public SessionInstanceProvider(IInstanceProvider inner, IKernel kernel, Type serviceType)
            {
                _inner = inner;
                _kernel = kernel;
                _serviceType = serviceType;
            }

            public object GetInstance(InstanceContext instanceContext)
            {
                return GetInstance(instanceContext, null);
            }

            public object GetInstance(InstanceContext instanceContext, Message message)
            {
                var context = message == null ? null : CreateContext(message.Headers);
                try
                {
                    if (_inner != null)
                    {
                        return message == null ? _inner.GetInstance(instanceContext) : _inner.GetInstance(instanceContext, message);
                    }
                    return _kernel.Get(_serviceType);
                }
                finally
                {
                    if (context != null)
                    {
                        context.Dispose();
                    }
                }
            }

            public void ReleaseInstance(InstanceContext instanceContext, object instance)
            {
                if (_inner != null)
                {
                    _inner.ReleaseInstance(instanceContext, instance);
                }
                else
                {
                    var disposable = instance as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Makes the call's session current for the operation and restores the thread afterwards.
        /// </summary>
        private class SessionCallContextInitializer : ICallContextInitializer
        {
            public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
            {
                var context = CreateContext(message.Headers);
                if (context == null && _log.IsDebugEnabled)
                {
                    _log.Debug("{0}: call {1} carries no session headers", "MSW", message.Headers.Action);
                }
                return context;
            }

            public void AfterInvoke(object correlationState)
            {
                var context = correlationState as MswContext;
                if (context != null)
                {
                    context.Dispose();
                }
            }
        }
    }
}
