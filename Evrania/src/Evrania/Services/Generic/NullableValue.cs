using System;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// Nullable class for value types.
	/// </summary>
	/// <typeparam name="T">Value type to be nullable.</typeparam>
	public class NullableValue<T> : GenericNullable<T> where T : struct 
	{
		private readonly Nullable<T> _value;

		/// <summary>
		/// Constructor without parameters to craete null instances.
		/// </summary>
		public NullableValue()
		{
			// The empty constructor is the only way, apart from passing a null Nullable<T>, to get
			// an instance without a value.
			_value = null;
		}

		/// <summary>
		/// Constructor with a value.
		/// </summary>
		/// <param name="value">Value to be contained in thie instance.</param>
		public NullableValue(T value)
		{
			_value = new Nullable<T>(value);
		}

		/// <summary>
		/// Constructor with a value.
		/// </summary>
		/// <param name="value">Value to be contained in thie instance.</param>
		public NullableValue(Nullable<T> value)
		{
			_value = value;
		}

		/// <summary>
		/// Gets a value indicating whether the current instance has a valid value of its underlying type. 
		/// </summary>
		public override bool HasValue
		{
			get { return _value.HasValue; }
		}

		/// <summary>
		/// Gets the value of the current GenericNullable value. Throws an exception if HasValue is false.
		/// </summary>
		public override T Value
		{
			// Nullable<T>.Value throws InvalidOperationException when there is no value.
			get { return _value.Value; }
		}


		internal class Factory : INullableFactory<T>
		{
			public bool IsNull(T value)
			{
				// A value type is never null, so From always wraps the value.
				return false;
			}

			public INullable<T> CreateNull()
			{
				return new NullableValue<T>();
			}

			public INullable<T> Create(T value)
			{
				return new NullableValue<T>(value);
			}
		}
	}
}
