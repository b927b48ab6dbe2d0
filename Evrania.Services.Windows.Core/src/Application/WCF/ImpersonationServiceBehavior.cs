/*
 * Makes a WCF service run its operations under each caller's Windows identity. When applied to a
 * service, ApplyDispatchBehavior installs this same instance as a message inspector on every
 * endpoint and marks every operation as requiring impersonation. AfterReceiveRequest then runs
 * before each operation and rejects any request whose caller has no Windows identity. The
 * remaining interface members are empty.
 */
using System.Collections.ObjectModel;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Evrania.Services.Windows.Core.Application.WCF
{
	/// <summary>
	/// Enables impersonation of WCF clients on a service
	/// </summary>
	internal class ImpersonationServiceBehavior : System.Attribute, IServiceBehavior, IDispatchMessageInspector
	{
		public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
		{ }

		public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
										 Collection<ServiceEndpoint> endpoints,
										 BindingParameterCollection bindingParameters)
		{ }

		/// <summary>
		/// Runs once while the host is opening, so the inspector and impersonation setting cover
		/// every endpoint and operation present at that point.
		/// </summary>
		public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
		{
			foreach (var channelDispatcherBase in serviceHostBase.ChannelDispatchers)
			{
				foreach (var endpointDispatcherBase in ((ChannelDispatcher) channelDispatcherBase).Endpoints)
				{
					endpointDispatcherBase.DispatchRuntime.MessageInspectors.Add(this);
					foreach (var dispatchOperation in endpointDispatcherBase.DispatchRuntime.Operations)
					{
						dispatchOperation.Impersonation = ImpersonationOption.Required; // ImpersonationOption.Allowed did not work on XP, 2003 
					}
				}
			}
		}

		/// <exception cref="System.InvalidOperationException"></exception>
		public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
		{
			// Throwing here fails the incoming call before the operation executes.
			var id = ServiceSecurityContext.Current.WindowsIdentity;
			if (id == null)
			{
				throw new System.InvalidOperationException("The caller cannot be mapped to a WindowsIdentity");

			}

			var currentId = WindowsIdentity.GetCurrent();
			if (currentId == null || id.User != currentId.User)
			{
				var ignore = id.ImpersonationLevel;
			}

			// No correlation state is needed, since BeforeSendReply does nothing with it.
			return null;
		}

		public void BeforeSendReply(ref Message reply, object correlationState)
		{ }
	}
}
