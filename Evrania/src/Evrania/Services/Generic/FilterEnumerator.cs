using System.Collections.Generic;
using System;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// Filters an enumerable by a predicate.
	/// </summary>
	/// <typeparam name="T">Item type.</typeparam>
	public class FilterEnumerator<T> : WrapperEnumeratorBase<T>
	{
		private Predicate<T> _filter;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerable</param>
		/// <param name="filter">Filter predicate.</param>
		public FilterEnumerator(IEnumerable<T> source, Predicate<T> filter) : base(source)
		{
			// A null filter lets every item through.
			_filter = filter;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator</param>
		/// <param name="filter">Filter predicate.</param>
		public FilterEnumerator(IEnumerator<T> source, Predicate<T> filter) : base(source)
		{
			_filter = filter;
		}

		/// <summary>
		/// Moves to the next enumeration item, returning false if there are no more items.
		/// </summary>
		/// <returns></returns>
		protected override bool MoveNext()
		{
			// Items are skipped until one passes the filter or the source ends, so one MoveNext
			// can advance the source many times.
			while (base.MoveNext())
			{
				if (_filter == null || _filter(Current))
					return true;
			}
			return false;
		}
	}
}
