using System.Collections.Generic;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// Table trycast untyped enumerable converter.
	/// </summary>
	/// <typeparam name="T">Target type.</typeparam>
	public class TryCastEnumerator<T> : ConverterEnumeratorBase<T> where T : class
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator.</param>
		public TryCastEnumerator(System.Collections.IEnumerable source) : base(source)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator.</param>
		public TryCastEnumerator(System.Collections.IEnumerator source) : base(source)
		{
		}

		/// <summary>
		/// Current enumeration item.
		/// </summary>
		protected override T Current
		{
			// Items that are not a T come back as null rather than being skipped, so the result
			// can hold nulls.
			get { return CurrentSourceValue as T; }
		}
	}
}
