using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using Evrania.Services.Remoting;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Helper utility class to work with remoting.
	/// </summary>
	public static class RemotingUtils
	{
		/// <summary>
		/// Registers the IPC server channel.
		/// </summary>
		public static IChannelReceiver RegisterIpcServerChannel( string portName )
		{
			IpcServerChannel ipcChannel = FindIpcChannelByPortName( portName );
			if ( ipcChannel == null )
			{
				IDictionary ipcProps = new Hashtable();

				ipcProps[ "portName" ] = portName;
				ipcProps[ "typeFilterLevel" ] = "Low";
				ipcProps[ "exclusiveAddressUse" ] = false;
				ipcProps[ "authorizedGroup" ] = "users";

				BinaryServerFormatterSinkProvider sinkProvider = new BinaryServerFormatterSinkProvider( ipcProps, null );

				ipcChannel = new IpcServerChannel( ipcProps, sinkProvider );
				ChannelServices.RegisterChannel( ipcChannel, false );
			}

			return ipcChannel;
		}

		/// <summary>
		/// Unregisters the IPC server channel.
		/// </summary>
		public static void UnregisterIpcServerChannel( string portName )
		{
			IpcServerChannel ipcChannel = FindIpcChannelByPortName( portName );
			if ( ipcChannel != null )
			{
				ChannelServices.UnregisterChannel( ipcChannel );
			}
		}

		/// <summary>
		/// Finds the registered IPC server channel by its port name.
		/// </summary>
		/// <returns>The IPC channel object if found, otherwise null.</returns>
		private static IpcServerChannel FindIpcChannelByPortName( string portName )
		{
			IpcServerChannel ipcChannel = null;
			string ipcChannelUrl = "ipc://" + portName;

			foreach ( IChannel channel in ChannelServices.RegisteredChannels )
			{
				ipcChannel = channel as IpcServerChannel;
				if ( ipcChannel != null )
				{
					if ( ipcChannel.GetChannelUri() == ipcChannelUrl )
					{
						return ipcChannel;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Registers the remote singleton object.
		/// </summary>
		public static void RegisterSingleton< TSingleton >( TSingleton instance, string uri )
			where TSingleton : MarshalByRefObject
		{
			Singleton< TSingleton >.Connect( instance, uri );
		}

		/// <summary>
		/// Unregisters the remote singleton object.
		/// </summary>
		public static void UnregisterSingleton< TSingleton >()
			where TSingleton : MarshalByRefObject
		{
			Singleton< TSingleton >.Disconnect();
		}

		/// <summary>
		/// Registers the wellknown remote singleton object.
		/// </summary>
		public static void RegisterWellKnownSingleton< TSingleton >( string uri )
			where TSingleton : MarshalByRefObject, new()
		{
			RemotingConfiguration.RegisterWellKnownServiceType(
				typeof ( TSingleton ), uri, WellKnownObjectMode.Singleton );
		}

		/// <summary>
		/// Registers the wellknown remote singleton object.
		/// </summary>
		public static void RegisterWellKnownSingleton< TProxy, TInterface >( TInterface instance, string uri )
			where TProxy : WellKnownSingletonProxy< TInterface >, TInterface, new()
			where TInterface : class
		{
			WellKnownSingletonProxy< TInterface >.Connect< TProxy >( instance, uri );
		}

		private static class Singleton< T >
			where T : MarshalByRefObject
		{
			private static T _instance;
			private static ObjRef _reference;

			public static void Connect( T instance, string uri )
			{
				_instance = instance;
				// obtain an objref, that will enable the singleton object to be used by a remote,
				// independent object
				_reference = RemotingServices.Marshal( instance, uri );
			}

			public static void Disconnect()
			{
				if ( _instance != null )
				{
					try
					{
						RemotingServices.Disconnect( _instance );
					}
					finally
					{
						_reference = null;
						_instance = default( T );
					}
				}
			}
		}
	}
}
