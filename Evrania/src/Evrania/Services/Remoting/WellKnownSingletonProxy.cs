using System;
using System.Runtime.Remoting;

namespace Evrania.Services.Remoting
{
	/// <summary>
	/// Base of a well-known remoting singleton that hands every call on to one local instance:
	/// remoting creates the proxy type itself, and the proxy reaches the instance through
	/// <see cref="Instance"/>.
	/// </summary>
	/// <typeparam name="TInterface">The interface the proxy serves.</typeparam>
	public abstract class WellKnownSingletonProxy<TInterface> : MarshalByRefObject
		where TInterface : class
	{
		private static TInterface _instance;

		/// <summary>
		/// The instance the calls are handed on to.
		/// </summary>
		protected static TInterface Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Sets the instance and registers <typeparamref name="TProxy"/> as the well-known singleton at <paramref name="uri"/>.
		/// </summary>
		public static void Connect<TProxy>(TInterface instance, string uri)
			where TProxy : WellKnownSingletonProxy<TInterface>, TInterface, new()
		{
			_instance = instance;
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(TProxy), uri, WellKnownObjectMode.Singleton);
		}
	}
}
