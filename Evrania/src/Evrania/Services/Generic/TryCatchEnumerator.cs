using System.Collections.Generic;
using System;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// Provides a way to catch exceptions raised while enumerating objects.
	/// </summary>
	/// <typeparam name="T">Item type.</typeparam>
	public class TryCatchEnumerator<T> : EnumeratorBase<T>
	{
		/// <summary>
		/// The current item is cached at MoveNext, so reading Current never calls into the source
		/// and cannot throw.
		/// </summary>
		private T _current;
		private IEnumerable<T> _enumerable;
		private IEnumerator<T> _enumerator;
		private Predicate<Exception> _exceptionFilter;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="enumerable">Enumerable to enumerate.</param>
		/// <param name="exceptionFilter">Exception filter to analyze in catch clause.</param>
		public TryCatchEnumerator(IEnumerable<T> enumerable, Predicate<Exception> exceptionFilter)
		{
			if (enumerable == null)
				throw new ArgumentNullException("enumerable");

			// The enumerable is enumerated only at the first MoveNext, so an exception thrown by
			// GetEnumerator is caught as well.
			_enumerable = enumerable;
			_exceptionFilter = exceptionFilter;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="enumerator">Enumerator to enumerate.</param>
		/// <param name="exceptionFilter">Exception filter to analyze in catch clause.</param>
		public TryCatchEnumerator(IEnumerator<T> enumerator, Predicate<Exception> exceptionFilter)
		{
			if (enumerator == null)
				throw new ArgumentNullException("enumerator");

			_enumerator = enumerator;
			_exceptionFilter = exceptionFilter;
		}

		/// <summary>
		/// Current enumeration item.
		/// </summary>
		protected override T Current
		{
			get { return _current; }
		}

		/// <summary>
		/// Moves to the next enumeration item, returning false if there are no more items.
		/// </summary>
		/// <returns></returns>
		protected override bool MoveNext()
		{
			try
			{
				if (_enumerator == null)
					_enumerator = _enumerable.GetEnumerator();

				// Exceptions from both GetEnumerator and MoveNext reach the catch below.
				if (_enumerator.MoveNext())
				{
					_current = _enumerator.Current;
					return true;
				}
			}
			catch (Exception e)
			{
				// A matching exception ends the enumeration quietly, as if the source had run out;
				// any other exception is rethrown with its stack trace kept.
				if (_exceptionFilter != null && _exceptionFilter(e))
					return false;
				throw;
			}
			return false;
		}

		/// <summary>
		/// Resets the enumerator.
		/// </summary>
		protected override void Reset()
		{
			// Before the first MoveNext there is no enumerator yet, so Reset does nothing.
			if (_enumerator != null)
				_enumerator.Reset();
		}

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		protected override void Dispose()
		{
			// An enumerator that was never created needs no disposal.
			if (_enumerator != null)
				_enumerator.Dispose();
		}
	}
}
