using System.Collections.Generic;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// This class is usedto wrapper enumerable objects.
	/// </summary>
	/// <typeparam name="T">Item type.</typeparam>
	public abstract class WrapperEnumeratorBase<T> : ConverterEnumeratorBase<T, T>
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator.</param>
		protected WrapperEnumeratorBase(IEnumerable<T> source) : base(source)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator.</param>
		protected WrapperEnumeratorBase(IEnumerator<T> source) : base(source)
		{
		}

		/// <summary>
		/// Current enumeration item.
		/// </summary>
		protected override T Current
		{
			// Items pass through unchanged; subclasses override MoveNext to skip or stop.
			get { return CurrentSourceValue; }
		}
	}
}
