using System;
using System.ServiceModel;

namespace Evrania.Services.Windows.Client
{
	/// <summary>
	/// Represents WCF call context
	/// </summary>
	public class GenericCallContext : IDisposable
	{
		/// <summary>
		/// Creates WCF call context from underlying WCF channel
		/// </summary>
		/// <param name="contextChannel"></param>
		internal GenericCallContext(IContextChannel contextChannel)
		{
			// Opening an OperationContextScope makes this channel's context current for the
			// calling thread until Dispose.
			if (contextChannel == null)
			{
				throw new ArgumentNullException("contextChannel");
			}

			_wcfScope = new OperationContextScope(contextChannel);
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// Disposing twice is harmless because the scope is cleared after the first dispose.
			if (_wcfScope != null)
			{
				// Scopes must be disposed on the thread that created them and in reverse order of
				// creation.
				_wcfScope.Dispose();
				_wcfScope = null;
			}
		}

		#region Fields
		private OperationContextScope _wcfScope;
		#endregion
	}
}
