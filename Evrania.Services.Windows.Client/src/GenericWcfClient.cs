using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using Castle.DynamicProxy;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces;

namespace Evrania.Services.Windows.Client
{
	/// <summary>
	/// Extends generic WCF client with standard logging 
	/// </summary>
	/// <typeparam name="TChannel">WCF service contract this client talks to</typeparam>
	/// <typeparam name="TCallback">WCF callback contract this client implements in order to be accepted by the service</typeparam>
	public class GenericWcfClient<TChannel, TStreamsChannel, TCallback> where TChannel : class where TStreamsChannel : class where TCallback : class
	{
		/// <summary>
		/// Constant kept alongside the impersonation level and depth limit used by the bindings.
		/// </summary>
		private const bool WatchDisconnects = true;

		private const TokenImpersonationLevel ImpersonationLevel = TokenImpersonationLevel.Impersonation;
		/// <summary>
		/// Caps XML nesting depth of received messages on the main binding; deeper messages are
		/// rejected by the reader.
		/// </summary>
		private const int MaxClientNodeDepth = 1024;

		/// <summary>
		/// Creates WCF client
		/// </summary>
		/// <param name="serviceUris">List of service endpoints that are probed in order until connection is established.</param>
		/// <param name="streamServiceUris">List of service endpoints for stream access that are probed in order until connection is established.</param>
		protected GenericWcfClient(IEnumerable<string> serviceUris, IEnumerable<string> streamServiceUris)
		{
			if (serviceUris == null)
			{
				throw new ArgumentNullException("serviceUris");
			}
			if (streamServiceUris == null)
			{
				throw new ArgumentNullException("streamServiceUris");
			}

			_serviceUris = serviceUris.ToList();
			if (_serviceUris.Count == 0)
			{
				throw new ArgumentException("service needs at least one endpoint");
			}

			_streamServiceUris = streamServiceUris.ToList();
			if (_streamServiceUris.Count == 0)
			{
				throw new ArgumentException("streaming service needs at least one endpoint");
			}

			// Endpoints are used as pairs by position, so both lists must have the same length.
			if (_serviceUris.Count != _streamServiceUris.Count)
			{
				throw new ArgumentException(
					string.Format("number of service endpoint must be equal to the number of service streaming endpoints ({0} != {1})", _serviceUris.Count, _streamServiceUris.Count));
			}

			if (log.IsDebugEnabled)
			{
				foreach (string serviceUri in _serviceUris)
				{
					log.Debug("endpoint: {0}", new object[] { serviceUri });
				}
				foreach (string streamServiceUri in _streamServiceUris)
				{
					log.Debug("streaming endpoint: {0}", new object[] { streamServiceUri });
				}
			}
		}

		/// <summary>
		/// Must be called before Service or ServiceStreams, since it builds the channel factories;
		/// behaviors are added to both factories.
		/// </summary>
		protected void Initialize(TCallback callbackInstance, params IEndpointBehavior[] behaviors)
		{
			if (callbackInstance == null)
			{
				throw new ArgumentNullException("callbackInstance");
			}

			_callback = callbackInstance;

			if (behaviors != null)
			{
				_behaviors = behaviors.ToList();
			}

			CreateFactories();
		}

		/// <summary>
		/// Raised when connection with the service is restored.
		/// </summary>
		protected event EventHandler ConnectionRestored;
		/// <summary>
		/// Raised when client is disconnected from the service.
		/// </summary>
		protected event EventHandler Disconnected;
		/// <summary>
		/// Raised whenever BusyChanged is called
		/// </summary>
		public event EventHandler<ClientBusyEventArgs> BusyChanged;
		/// <summary>
		/// Raised whenever Error is called
		/// </summary>
		public event EventHandler<ErrorEventArgs> Error;

		/// <summary>
		/// Reports service activity and errors
		/// </summary>
		protected IServiceReporting ServiceReporter
		{
			get
			{
				// Created once on first use and shared by every interceptor made afterwards.
				return _service ?? (_service = new ServiceReporting(this));
			}
		}

		/// <summary>
		/// Returns the underlying unwrapped proxy
		/// </summary>
		internal IContextChannel UnwrappedProxy
		{
			get
			{
				return _unwrappedProxy;
			}
		}

		/// <summary>
		/// Creates WCF call call context for subsequent calls.
		/// Call it in using(...) {} so call context is discarded void.
		/// It ensures that the subsequent calls know the address of the origin.
		/// </summary>
		/// <returns>call context</returns>
		public GenericCallContext CreateCallContext()
		{
			return new GenericCallContext(_unwrappedProxy);
		}

		/// <summary>
		/// Creates WCF call call context for subsequent calls.
		/// Call it in using(...) {} so call context is discarded void.
		/// It ensures that the subsequent calls know the address of the origin.
		/// </summary>
		/// <returns>call context</returns>
		public GenericCallContext CreatedStreamsCallContext()
		{
			return new GenericCallContext(_unwrappedStreamsProxy);
		}

		/// <summary>
		/// Instance of WCF service
		/// </summary>
		public TChannel Service
		{
			get
			{
				if (_channel == null)
				{
					CreateService();
					// Accessing Service creates both channels, so ServiceStreams becomes non-null
					// at the same time.
					DoPing();
				}

				return _channel;
			}
		}

		public TStreamsChannel ServiceStreams
		{
			get
			{
				if (_channelStreams == null)
				{
					CreateService();
					DoPing();
				}

				return _channelStreams;
			}
		}

		public bool IsOpen
		{
			get
			{
				IContextChannel contextService = _channel as IContextChannel;
				return contextService != null && contextService.State == CommunicationState.Opened;
			}
		}

		public DateTime? ConnectedSince
		{
			get { return _connectedSince; }
		}

		public DateTime? DisconnectedOn
		{
			get { return _disconnectedOn; }
		}
		#region Private methods

		/// <summary>
		/// Wraps created service instance with interceptor
		/// </summary>
		/// <typeparam name="T">Contract of instance to be wrapped with interceptor</typeparam>
		/// <param name="original">Service instance created by channel factory</param>
		/// <returns>Service instance wrapped in interceptor</returns>
		private T WrapCreatedService<T>(object original) where T : class
		{
			// The proxy also exposes the communication interfaces, so casting the wrapped channel
			// to IContextChannel still works.
			return _proxygen.CreateInterfaceProxyWithTargetInterface(typeof(T), new Type[] { typeof(ICommunicationObject), typeof(IContextChannel), typeof(IClientChannel) }, original,
				new GenericWcfInterceptor(ServiceReporter)) as T;
		}

		/// <summary>
		/// Uses the first pair whose main endpoint opens; the streaming endpoint is never probed
		/// and is assumed to live beside it.
		/// </summary>
		private void ChooseRunningEndpoints(out string serviceUri, out string streamingServiceUri)
		{
			string newServiceUri = null;
			streamingServiceUri = null;
			serviceUri = newServiceUri;

			// first pass: probe endpoints for connection
			foreach (KeyValuePair<string, string> pair in new DoubleIterator<string, string>(_serviceUris, _streamServiceUris))
			{
				string sUri = pair.Key;
				string sStreamUri = pair.Value;

				if (ProbeEndpoint(sUri))
				{
					_lastSuccessfulServiceUri = serviceUri = sUri;
					_lastSuccessfulStreamingServiceUri = streamingServiceUri = sStreamUri;
					break;
				}
			}

			// second pass: if none found available, use the last successful one
			if (serviceUri == null || streamingServiceUri == null)
			{
				serviceUri = _lastSuccessfulServiceUri;
				streamingServiceUri = _lastSuccessfulStreamingServiceUri;
			}

			if (serviceUri == null || streamingServiceUri == null)
			{
				throw new InvalidOperationException("no valid endpoints found");
			}
		}

		private void CreateFactories()
		{
			NetNamedPipeBinding binding = new NetNamedPipeBinding
			{
				ReceiveTimeout = Globals.IpcConnectionTimeout,
				SendTimeout = Globals.IpcConnectionTimeout,
				ReaderQuotas = { MaxArrayLength = int.MaxValue, MaxStringContentLength = int.MaxValue, MaxDepth = MaxClientNodeDepth },
				MaxReceivedMessageSize = int.MaxValue
			};

			// Streamed transfer needs its own binding and factory; this factory has no callback
			// instance and is not duplex.
			NetNamedPipeBinding streamsBinding = new NetNamedPipeBinding
			{
				ReceiveTimeout = Globals.IpcConnectionTimeout,
				SendTimeout = Globals.IpcConnectionTimeout,
				MaxReceivedMessageSize = int.MaxValue,
				TransferMode = TransferMode.Streamed
			};

			_factory = new DuplexChannelFactory<TChannel>(new InstanceContext(_callback), binding);
			_streamsFactory = new ChannelFactory<TStreamsChannel>(streamsBinding);

			if (_behaviors != null)
			{
				foreach (var b in _behaviors)
				{
					_factory.Endpoint.Behaviors.Add(b);
					_streamsFactory.Endpoint.Behaviors.Add(b);
				}
			}
		}

		private bool ProbeEndpoint(string uri)
		{
			TChannel service = _factory.CreateChannel(new EndpointAddress(uri));
			ICommunicationObject comm = service as ICommunicationObject;
			if (comm != null)
			{
				try
				{
					comm.Open();
					return true;
				}
				catch (EndpointNotFoundException)
				{
					// do nothing, this is what we test for
					// logging this exception would be too verbose (goes five times for each endpoint)
				}
				finally
				{
					// Closing a faulted channel throws, so only non-faulted probe channels are
					// closed.
					if (comm.State != CommunicationState.Faulted)
					{
						comm.Close();
					}
				}
			}

			return false;
		}

		private void CreateService()
		{
			string serviceUri;
			string streamingServiceUri;
			ChooseRunningEndpoints(out serviceUri, out streamingServiceUri);
			TChannel service = _factory.CreateChannel(new EndpointAddress(serviceUri));
			TStreamsChannel streamsService = _streamsFactory.CreateChannel(new EndpointAddress(streamingServiceUri));

			// Recorded before the null check, so a failed creation still updates the connection
			// time.
			_connectedSince = DateTime.Now;

			if (service == null)
			{
				throw new ApplicationException("null channel?");
			}

			ICommunicationObject comm = service as ICommunicationObject;
			if (comm != null)
			{
				// Only the main channel is watched; a fault on the streaming channel does not
				// trigger reconnect.
				comm.Faulted += CommChannelFaulted;
				comm.Closed += CommChannelClosed;
			}

			_disposed = false;

			// Pings every 60 seconds, starting 60 seconds after creation; ping failures are
			// swallowed.
			_keepAliveTimer = new Timer(KeepAliveTick, null, 60 * 1000, 60 * 1000);

			_unwrappedProxy = service as IContextChannel;
			_unwrappedStreamsProxy = streamsService as IContextChannel;
			_channel = WrapCreatedService<TChannel>(service);
			_channelStreams = WrapCreatedService<TStreamsChannel>(streamsService);
		}

		protected virtual void DoPing()
		{
		}

		private void KeepAliveTick(object state)
		{
			try
			{
				DoPing();
			}
			catch (Exception)
			{
				// do nothing
			}
		}

		private void WatchReconnectTick(object state)
		{
			try
			{
				DoPing();
				// Reached only when the ping succeeded, so the reconnect timer stops after the
				// first good ping.
				_reconnectTimer.Dispose();
				_reconnectTimer = null;

				// ConnectionRestored fires only after a Disconnected or as the first event, never
				// twice in a row.
				if (_lastConnectionEvent == null || _lastConnectionEvent == false)
				{
					if (ConnectionRestored != null)
					{
						_lastConnectionEvent = true;
						ConnectionRestored(this, new EventArgs());
					}
				}
			}
			catch (Exception exc)
			{
				log.Debug("service not available", exc);
			}
		}

		private void CommChannelClosed(object sender, EventArgs e)
		{
			// Closing or faulting disposes with watch set, which keeps the factories and starts
			// reconnect polling.
			Dispose(true);
		}

		private void CommChannelFaulted(object sender, EventArgs e)
		{
			Dispose(true);
		}

		private void DisposeChannel()
		{
			if (_keepAliveTimer != null)
			{
				_keepAliveTimer.Dispose();
				_keepAliveTimer = null;
			}

			if (_reconnectTimer != null)
			{
				_reconnectTimer.Dispose();
				_reconnectTimer = null;
			}

			if (_channel != null)
			{
				IContextChannel channelObject = _channel as IContextChannel;
				if (channelObject != null)
				{
					if (channelObject.State != CommunicationState.Faulted)
					{
						try
						{
							channelObject.Close();
							// Abort after Close releases anything Close left behind.
							channelObject.Abort();
						}
						catch (Exception exc)
						{
							log.Warn("there was an error disposing communication channel", exc);
						}
						channelObject.Closed -= CommChannelClosed;
						channelObject.Faulted -= CommChannelFaulted;
					}

					_channel = default(TChannel);
					_channelStreams = default(TStreamsChannel);
				}

				_disconnectedOn = DateTime.Now;

				// Mirrors the restore logic so Disconnected is not raised twice without a restore
				// in between.
				if (_lastConnectionEvent == null || _lastConnectionEvent == true)
				{
					if (Disconnected != null)
					{
						_lastConnectionEvent = false;
						Disconnected(this, new EventArgs());
					}
				}
			}
		}

		/// <summary>
		/// Allows an object to try to free resources and perform other cleanup operations before it is reclaimed by garbage collection.
		/// </summary>
		protected virtual void Dispose(bool watch)
		{
			// The flag is checked outside the lock, so two threads can both pass it; CreateService
			// clears it again for the next channel.
			if (!_disposed || !watch)
			{
				_disposed = true;

				lock (this)
				{
					DisposeChannel();

					// Factories are torn down only on an explicit Dispose, since reconnect needs
					// them to make new channels.
					if (!watch && _factory != null)
					{
						try
						{
							try
							{
								_factory.Close();
								_factory.Abort();
							}
							catch (CommunicationObjectFaultedException)
							{
								// do nothing
							}
							try
							{
								_streamsFactory.Close();
								_streamsFactory.Abort();
							}
							catch (CommunicationObjectFaultedException)
							{
								// do nothing
							}
						}
						catch (Exception exc)
						{
							log.Warn("there was an error disposing communication factory", exc);
						}
						_factory = null;
						_streamsFactory = null;
					}

					if (watch && _reconnectTimer == null)
					{
						// Polls every 5 seconds until a ping succeeds.
						_reconnectTimer = new Timer(WatchReconnectTick, null, 5 * 1000, 5 * 1000);
					}
				}
			}
		}

		/// <summary>
		/// Allows an object to try to free resources and perform other cleanup operations before it is reclaimed by garbage collection.
		/// </summary>
		public void Dispose()
		{
			Dispose(false);
		}


		#endregion
		#region ServiceReporting internal class
		private class ServiceReporting : IServiceReporting
		{
			public ServiceReporting(GenericWcfClient<TChannel, TStreamsChannel, TCallback> host)
			{
				_host = host;
			}

			private void ThrowBusy(bool isBusy)
			{
				if (_host.BusyChanged != null)
				{
					_host.BusyChanged(_host, new ClientBusyEventArgs(isBusy));
				}
			}

			/// <summary>
			/// The zero check and increment are not one atomic step, so concurrent callers can
			/// raise busy more than once.
			/// </summary>
			public void Increment()
			{
				if (_refs == 0)
				{
					ThrowBusy(true);
				}
				Interlocked.Increment(ref _refs);
			}

			public void Decrement()
			{
				// Never goes below zero, so extra decrements just re-raise the idle event.
				if (_refs > 0)
				{
					Interlocked.Decrement(ref _refs);
				}
				if (_refs == 0)
				{
					ThrowBusy(false);
				}
			}

			public void GeneralError(Exception ex)
			{
				if (_host.Error != null)
				{
					_host.Error(_host, new ErrorEventArgs(ex));
				}
			}

			private readonly GenericWcfClient<TChannel, TStreamsChannel, TCallback> _host;
			private int _refs;
		}
		#endregion

		#region Attributes
		private readonly ProxyGenerator _proxygen = new ProxyGenerator();
		private DuplexChannelFactory<TChannel> _factory;
		private ChannelFactory<TStreamsChannel> _streamsFactory;
		private readonly List<string> _serviceUris;
		private readonly List<string> _streamServiceUris;
		private Timer _keepAliveTimer;
		private Timer _reconnectTimer;
		private DateTime? _connectedSince;
		private DateTime? _disconnectedOn;
		private TChannel _channel;
		private TStreamsChannel _channelStreams;
		private IContextChannel _unwrappedProxy;
		private IContextChannel _unwrappedStreamsProxy;
		private TCallback _callback;
		private List<IEndpointBehavior> _behaviors;

		private ServiceReporting _service;
		private bool _disposed;
		private bool? _lastConnectionEvent;
		private string _lastSuccessfulServiceUri;
		private string _lastSuccessfulStreamingServiceUri;

		protected readonly ILog log = LogFactory.GetLogger<TChannel>();

		#endregion
	}

	/// <summary>
	/// Interceptor that reports WCF errors to the underlying host
	/// </summary>
	internal class GenericWcfInterceptor : IInterceptor
	{
		public GenericWcfInterceptor(IServiceReporting serviceReporting)
		{
			if (serviceReporting == null)
			{
				throw new ArgumentNullException("serviceReporting");
			}
			_serviceReporting = serviceReporting;
		}

		#region Implementation of IInterceptor

		public void Intercept(IInvocation invocation)
		{
			try
			{
				invocation.Proceed();
			}
			catch (EndpointNotFoundException)
			{
				// Endpoint-not-found is rethrown without raising Error, since disconnects are
				// handled by reconnect logic.
				_serviceReporting.Decrement();
				throw;
			}
			catch (Exception ex)
			{
				_serviceReporting.Decrement();
				_serviceReporting.GeneralError(ex);
				throw;
			}
		}

		#endregion
		
		private readonly IServiceReporting _serviceReporting;
	}
}
