using System.Collections;
using System.Collections.Generic;
using System;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// Base implementation for <see langword="IEnumerable{T}"/> and <see langword="IEnumerator{T}"/>.
	/// </summary>
	/// <typeparam name="T">Item type.</typeparam>
	public abstract class EnumeratorBase<T> : IEnumerable<T>, IEnumerator<T>
	{
		/// <summary>
		/// Current enumeration item.
		/// </summary>
		protected abstract T Current { get; }

		/// <summary>
		/// Moves to the next enumeration item, returning false if there are no more items.
		/// </summary>
		/// <returns></returns>
		protected abstract bool MoveNext();

		/// <summary>
		/// Resets the enumerator.
		/// </summary>
		protected abstract void Reset();

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		protected virtual void Dispose()
		{
		}

		/// <summary>
		/// GetEnumerator returns this instance, so a second foreach continues from where the first
		/// stopped instead of starting over.
		/// </summary>
		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return this;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this;
		}

		/// <summary>
		/// The interface members are explicit and forward to the protected abstract ones, so
		/// subclasses implement only those.
		/// </summary>
		T IEnumerator<T>.Current
		{
			get { return Current; }
		}

		object IEnumerator.Current
		{
			get { return Current; }
		}

		bool IEnumerator.MoveNext()
		{
			return MoveNext();
		}

		void IEnumerator.Reset()
		{
			Reset();
		}

		/// <summary>
		/// Disposing through IDisposable reaches the virtual Dispose, so subclasses can release
		/// their sources.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose();
		}
	} 
}
