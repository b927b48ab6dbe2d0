using System.Collections.Generic;
using System;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// Table enumerable converter.
	/// </summary>
	/// <typeparam name="TSource">Source type</typeparam>
	/// <typeparam name="TTarget">Target type.</typeparam>
	public class ConverterEnumerator<TSource, TTarget> : ConverterEnumeratorBase<TSource, TTarget>
	{
		private Converter<TSource, TTarget> _converter;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerable.</param>
		/// <param name="converter">Item converter.</param>
		public ConverterEnumerator(IEnumerable<TSource> source, Converter<TSource, TTarget> converter) : base(source)
		{
			// The base constructor runs first, so the source enumerator already exists when this
			// check throws.
			if (converter == null)
				throw new ArgumentNullException("converter");

			_converter = converter;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator.</param>
		/// <param name="converter">Item converter.</param>
		public ConverterEnumerator(IEnumerator<TSource> source, Converter<TSource, TTarget> converter) : base(source)
		{
			if (converter == null)
				throw new ArgumentNullException("converter");

			_converter = converter;
		}

		/// <summary>
		/// Current enumeration item.
		/// </summary>
		protected override TTarget Current
		{
			// The converter runs on each read of Current; a converter with side effects runs once
			// per read.
			get { return _converter(CurrentSourceValue); }
		}
	}
}
