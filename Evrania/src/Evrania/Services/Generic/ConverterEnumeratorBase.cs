using System;
using System.Collections.Generic;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// This class is used to wrapper enumerable objects converting to an other.
	/// </summary>
	/// <typeparam name="TSource">Source type.</typeparam>
	/// <typeparam name="TTarget">Target type.</typeparam>
	public abstract class ConverterEnumeratorBase<TSource, TTarget> : EnumeratorBase<TTarget>
	{
		/// <summary>
		/// A generic IEnumerator is always IDisposable, so Dispose can call it directly.
		/// </summary>
		private IEnumerator<TSource> _source;

		/// <summary>
		/// Current enumeration item.
		/// </summary>
		protected abstract override TTarget Current { get; }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerable.</param>
		protected ConverterEnumeratorBase(IEnumerable<TSource> source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			// The enumerator is created at construction, so a second pass needs a new instance.
			_source = source.GetEnumerator();
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator.</param>
		protected ConverterEnumeratorBase(IEnumerator<TSource> source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			// The caller's enumerator is used from its current position, and Dispose disposes it
			// too.
			_source = source;
		}

		/// <summary>
		/// Current enumeration source object.
		/// </summary>
		protected TSource CurrentSourceValue
		{
			get { return _source.Current; }
		}

		/// <summary>
		/// Moves to the next enumeration item, returning false if there are no more items.
		/// </summary>
		/// <returns></returns>
		protected override bool MoveNext()
		{
			return _source.MoveNext();
		}

		/// <summary>
		/// Resets the enumerator.
		/// </summary>
		protected override void Reset()
		{
			_source.Reset();
		}

		/// <summary>
		/// Disposes this instance and its source enumerator.
		/// </summary>
		protected override void Dispose()
		{
			// This disposes a caller-supplied enumerator as well; the caller should not use it
			// afterwards.
			_source.Dispose();
		}
	}
}
