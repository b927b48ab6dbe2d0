using System.Collections;
using System.Collections.Generic;
using System;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// Table untyped enumerable converter.
	/// </summary>
	/// <typeparam name="TTarget">Target type.</typeparam>
	public class ConverterEnumerator<TTarget> : ConverterEnumeratorBase<TTarget>
	{
		private Converter<object, TTarget> _converter;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source enumerator.</param>
		/// <param name="converter">Item converter.</param>
		public ConverterEnumerator(IEnumerable source, Converter<object, TTarget> converter) : base(source)
		{
			// The converter is checked after the base constructor has already called GetEnumerator
			// on the source.
			if (converter == null)
				throw new ArgumentNullException("converter");

			_converter = converter;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source eenumerator.</param>
		/// <param name="converter">Item converter.</param>
		public ConverterEnumerator(IEnumerator source, Converter<object, TTarget> converter) : base(source)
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
			// The converter runs on every read of Current, so reading Current twice converts the
			// same item twice.
			get { return _converter(CurrentSourceValue); }
		}
	}
}
