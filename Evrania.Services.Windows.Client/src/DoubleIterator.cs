using System;
using System.Collections;
using System.Collections.Generic;

namespace Evrania.Services.Windows.Client
{
	/// <summary>
	/// Walks two sequences in step and yields pairs; it is its own enumerator, so it can be
	/// enumerated only once and GetEnumerator never restarts it.
	/// </summary>
	public class DoubleIterator<F, S> : IEnumerable<KeyValuePair<F, S>>, IEnumerator<KeyValuePair<F, S>>
	{
		public DoubleIterator(IEnumerable<F> first, IEnumerable<S> second)
		{
			if (first == null)
			{
				throw new ArgumentNullException("first");
			}
			if (second == null)
			{
				throw new ArgumentNullException("second");
			}

			// Enumerators are taken here, so changes to the source sequences after construction
			// may invalidate them.
			_first = first.GetEnumerator();
			_second = second.GetEnumerator();
		}

		public IEnumerator<KeyValuePair<F, S>> GetEnumerator()
		{
			return this;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this;
		}

		#region IEnumerator<KeyValuePair<F, S>> Members

		public KeyValuePair<F, S> Current
		{
			get
			{
				return new KeyValuePair<F, S>(_first.Current, _second.Current);
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			_first.Dispose();
			_second.Dispose();
		}

		#endregion
		#region IEnumerator Members

		object IEnumerator.Current
		{
			get
			{
				return new KeyValuePair<F, S>(_first.Current, _second.Current);
			}
		}

		public bool MoveNext()
		{
			// Stops at the shorter sequence; when the first ends, the second is never advanced, so
			// extra items on either side are silently dropped.
			return _first.MoveNext() && _second.MoveNext();
		}

		/// <summary>
		/// Reset on enumerators produced by iterator blocks throws NotSupportedException.
		/// </summary>
		public void Reset()
		{
			_first.Reset();
			_second.Reset();
		}
		#endregion

		#region Fields
		IEnumerator<F> _first;
		IEnumerator<S> _second;
		#endregion
	}
}
