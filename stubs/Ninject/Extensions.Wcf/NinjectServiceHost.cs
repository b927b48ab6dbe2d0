// Stand-in for Ninject.Extensions.Wcf's NinjectServiceHost (Ninject.Extensions.Wcf): a ServiceHost whose service
// instances the kernel in KernelContainer builds, so service classes get constructor injection
// (027 InjectionModule.BindWcfService: `new NinjectServiceHost(typeof(TImplementation))`).
namespace Ninject.Extensions.Wcf
{
    using System;
    using System.Collections.ObjectModel;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    public class NinjectServiceHost : ServiceHost
    {
        public NinjectServiceHost(Type serviceType)
            : base(serviceType)
        {
            Description.Behaviors.Add(new NinjectServiceBehavior());
        }
    }

    /// <summary>
    /// Gives every service endpoint an instance provider that asks the kernel.
    /// </summary>
    internal class NinjectServiceBehavior : IServiceBehavior
    {
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                var channelDispatcher = channelDispatcherBase as ChannelDispatcher;
                if (channelDispatcher == null)
                {
                    continue;
                }
                foreach (EndpointDispatcher endpoint in channelDispatcher.Endpoints)
                {
                    if (!endpoint.IsSystemEndpoint)
                    {
                        endpoint.DispatchRuntime.InstanceProvider = new NinjectInstanceProvider(serviceDescription.ServiceType);
                    }
                }
            }
        }
    }

    internal class NinjectInstanceProvider : IInstanceProvider
    {
        private readonly Type _serviceType;

        public NinjectInstanceProvider(Type serviceType)
        {
            _serviceType = serviceType;
        }

        public object GetInstance(InstanceContext instanceContext)
        {
            return GetInstance(instanceContext, null);
        }

        public object GetInstance(InstanceContext instanceContext, Message message)
        {
            return KernelContainer.Kernel.Resolve(_serviceType, null);
        }

        public void ReleaseInstance(InstanceContext instanceContext, object instance)
        {
            var disposable = instance as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
