namespace Evrania.Services.Generic
{
	/// <summary>
	/// Creates the <see cref="INullable{T}"/> instances of <see cref="GenericNullable{T}"/>; one
	/// implementation for value types and one for reference types.
	/// </summary>
	/// <typeparam name="T">Type of the contained value.</typeparam>
	public interface INullableFactory<T>
	{
		bool IsNull(T value);

		INullable<T> CreateNull();

		INullable<T> Create(T value);
	}
}
