namespace Evrania.Services.Generic
{
	/// <summary>
	/// Nullable class for reference types.
	/// </summary>
	/// <typeparam name="T">Reference type to be nullable.</typeparam>
	public class NullableReference<T> : GenericNullable<T> where T : class
	{
		private readonly T _value;

		/// <summary>
		/// Constructor without parameters to create null instances.
		/// </summary>
		public NullableReference()
		{
			_value = null;
		}

		/// <summary>
		/// Constuctor with a value.
		/// </summary>
		/// <param name="value">Value to be contained in this instance.</param>
		public NullableReference(T value)
		{
			_value = value;
		}

		/// <summary>
		/// Gets a value indicating whether the current instance has a valid value of its underlying type. 
		/// </summary>
		public override bool HasValue
		{
			// An instance built with a null value has no value, the same as one from the empty
			// constructor.
			get { return _value != null; }
		}

		/// <summary>
		/// Gets the value of the current GenericNullable value. Throws an exception if HasValue is false.
		/// </summary>
		public override T Value
		{
			// This returns null when there is no value, instead of throwing.
			get { return _value; }
		}


		/// <summary>
		/// Created only through reflection in GenericNullable.CreateFactory.
		/// </summary>
		internal class Factory : INullableFactory<T>
		{
			public bool IsNull(T value)
			{
				return value == null;
			}

			public INullable<T> CreateNull()
			{
				return new NullableReference<T>();
			}

			public INullable<T> Create(T value)
			{
				return new NullableReference<T>(value);
			}
		}
	}
}
