using System.Collections.Generic;
using Evrania.Services.Common;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// Table cast converter.
	/// </summary>
	/// <typeparam name="TSource">Source type</typeparam>
	/// <typeparam name="TTarget">Target type.</typeparam>
	public class CastEnum<TSource, TTarget> : ConverterEnumeratorBase<TSource, TTarget>
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerable.</param>
		public CastEnum(IEnumerable<TSource> source) : base(source)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator.</param>
		public CastEnum(IEnumerator<TSource> source) : base(source)
		{
		}

		/// <summary>
		/// Current enumeration item.
		/// </summary>
		protected override TTarget Current
		{
			// Conversion happens each time Current is read, not once per item, so the work repeats
			// if Current is read twice.
			get { return GenericUtils.Cast<TSource, TTarget>(CurrentSourceValue); }
		}
	}
}
