using System;
using System.Collections;
using System.Collections.Generic;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Iterates two enumerables together.
	/// </summary>
	/// <typeparam name="F">First enumerable type.</typeparam>
	/// <typeparam name="S">Second enumerable type.</typeparam>
	public class DoubleIterator<F, S> : IEnumerable<KeyValuePair<F, S>>, IEnumerator<KeyValuePair<F, S>>
	{
		/// <summary>
		/// This type is its own enumerator, so it can be walked only once; GetEnumerator does not
		/// start a fresh pass.
		/// </summary>
		private IEnumerator<F> _first;
		private IEnumerator<S> _second;

		/// <summary>
		/// Constructor for DoubleIterator.
		/// </summary>
		/// <param name="first">First enumerable.</param>
		/// <param name="second">Second enumerable.</param>
		public DoubleIterator(IEnumerable<F> first, IEnumerable<S> second)
		{
			// Both enumerators are created here, at construction, rather than when enumeration
			// starts.
			if (first == null)
				throw new ArgumentNullException("first");
			if (second == null)
				throw new ArgumentNullException("second");

			_first = first.GetEnumerator();
			_second = second.GetEnumerator();
		}

		/// <summary>
		/// GetEnumerator implementation for IEnumerable.
		/// </summary>
		/// <returns>IEnumerator instance.</returns>
		public IEnumerator<KeyValuePair<F, S>> GetEnumerator()
		{
			return this;
		}

		/// <summary>
		/// GetEnumerator implementation for IEnumerable.
		/// </summary>
		/// <returns>IEnumerator instance.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this;
		}

		/// <summary>
		/// IEnumerator Current implementation.
		/// </summary>
		public KeyValuePair<F, S> Current
		{
			get {
				return new KeyValuePair<F, S>(_first.Current, _second.Current);
		}
		}

		/// <summary>
		/// IEnumerator Dispose implementation.
		/// </summary>
		public void Dispose()
		{
			_first.Dispose();
			_second.Dispose();
		}

		/// <summary>
		/// IEnumerator Current implementation.
		/// </summary>
		object IEnumerator.Current
		{
			get {
				return new KeyValuePair<F, S>(_first.Current, _second.Current);
		}
		}

		/// <summary>
		/// IEnumerator MoveNext implementation.
		/// </summary>
		public bool MoveNext()
		{
			// Enumeration stops at the shorter sequence. When the first sequence runs out, the
			// second one is not advanced.
			return _first.MoveNext() && _second.MoveNext();
		}

		/// <summary>
		/// IEnumerator Reset implementation.
		/// </summary>
		public void Reset()
		{
			// Reset is passed on to both sources, and many enumerators throw NotSupportedException
			// from it.
			_first.Reset();
			_second.Reset();
		}
	}
}
