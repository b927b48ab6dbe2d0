using System.Collections;
using System.Collections.Generic;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// Table untyped enumerable converter.
	/// </summary>
	/// <typeparam name="T">Target type.</typeparam>
	public class CastEnumerator<T> : ConverterEnumeratorBase<T>
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator.</param>
		public CastEnumerator(IEnumerable source) : base(source)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator.</param>
		public CastEnumerator(IEnumerator source) : base(source)
		{
		}

		/// <summary>
		/// Current enumeration item.
		/// </summary>
		protected override T Current
		{
			// A plain cast throws InvalidCastException on the first item that is not a T. A null
			// item also throws when T is a non-nullable value type.
			get { return (T)CurrentSourceValue; }
		}
	}
}
