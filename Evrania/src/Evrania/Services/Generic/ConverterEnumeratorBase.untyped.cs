using System.Collections;
using System.Collections.Generic;
using System;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// This class is used to wrapper non-typed enumeratuble objects converting to a typed objects.
	/// </summary>
	/// <typeparam name="TTarget">Target type.</typeparam>
	public abstract class ConverterEnumeratorBase<TTarget> : EnumeratorBase<TTarget>
	{
		/// <summary>
		/// The source enumerator is taken once at construction, so each instance is a single pass
		/// over the source.
		/// </summary>
		private IEnumerator _source;

		/// <summary>
		/// Current enumeration item.
		/// </summary>
		protected abstract override TTarget Current { get; }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator.</param>
		protected ConverterEnumeratorBase(IEnumerable source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			// GetEnumerator is called immediately, so a lazy source starts here rather than on the
			// first MoveNext.
			_source = source.GetEnumerator();
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator.</param>
		protected ConverterEnumeratorBase(IEnumerator source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			// The caller's enumerator is used as it is, in its current position, and is disposed
			// with this instance.
			_source = source;
		}

		/// <summary>
		/// Current enumeration source object.
		/// </summary>
		protected object CurrentSourceValue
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
		/// Disposes this instance and its source enumerator if it supports IDisposable.
		/// </summary>
		protected override void Dispose()
		{
			// A non-generic IEnumerator need not be disposable, so it is disposed only when it
			// implements IDisposable.
			IDisposable disposable = _source as IDisposable;
			if (disposable != null)
				disposable.Dispose();
		}
	}
}
