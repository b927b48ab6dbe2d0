using System;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// Implements a generic nullable class. This class is very similar to Nullable{T} structure.
	/// This class does not force T to be a value type as Nullable{T} dows.
	/// </summary>
	/// <typeparam name="T">Type to be nullable.</typeparam>
	public class GenericNullable<T> : INullable<T>
	{
		/// <summary>
		/// Empty constructor.
		/// </summary>
		protected GenericNullable()
		{
		}

		/// <summary>
		/// Returns a null instance.
		/// </summary>
		public static INullable<T> Null
		{
			get { return _null; }
		}

		/// <summary>
		/// Determines whether a specified value should be considered as a null value.
		/// </summary>
		/// <param name="value">The value to determine if it should be considered as null value.</param>
		public static bool IsNull(T value)
		{
			// For value types IsNull always returns false, so only reference types can be null
			// here.
			return _factory.IsNull(value);
		}

		/// <summary>
		/// Returns an instance of GenericNullable that contains a specified value.
		/// </summary>
		/// <param name="value">Value to be contained in the returned instance.</param>
		public static INullable<T> From(T value)
		{
			// A null reference gives the shared Null instance, never a new object.
			if (!_factory.IsNull(value))
				return _factory.Create(value);
			return _null;
		}

		/// <summary>
		/// Used by a program to create a new instance of nullable with a specified value.
		/// </summary>
		/// <param name="value">The value to contain.</param>
		/// <returns></returns>
		public static INullable<T> CreateNew(T value)
		{
			// Unlike From, this always creates a new instance, even for a null value.
			return _factory.Create(value);
		}

		private static INullableFactory<T> CreateFactory()
		{
			// The factory is chosen by reflection, because a generic argument with no constraint
			// cannot be passed straight to types that require class or struct.
			Type factoryType = typeof(T).IsValueType
					? typeof(NullableValue<>.Factory)
					: typeof(NullableReference<>.Factory);

			Type type = factoryType.MakeGenericType(new Type[] { typeof(T) }); 
			return (INullableFactory<T>)Activator.CreateInstance(type);
		}

		/// <summary>
		/// _factory is declared before _null, and static initializers run in text order, so _null
		/// can use the factory. Swapping these two lines makes _null fail with a
		/// NullReferenceException.
		/// </summary>
		private static readonly INullableFactory<T> _factory = CreateFactory();
		private static readonly INullable<T> _null = _factory.CreateNull();

		/// <summary>
		/// Gets a value indicating whether the current instance has a valid value of its underlying type. 
		/// </summary>
		public virtual bool HasValue
		{
			// The base instance means "no value"; subclasses override both members.
			get { return false; }
		}

		/// <summary>
		/// Gets the value of the current GenericNullable value. Throws an exception if HasValue is false.
		/// </summary>
		public virtual T Value
		{
			get { throw new InvalidOperationException(); }
		}
	}
}
