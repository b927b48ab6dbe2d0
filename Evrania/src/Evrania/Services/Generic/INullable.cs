namespace Evrania.Services.Generic
{
	/// <summary>
	/// A value that may be absent, for reference and value types alike (see <see cref="GenericNullable{T}"/>).
	/// </summary>
	/// <typeparam name="T">Type of the contained value.</typeparam>
	public interface INullable<T>
	{
		/// <summary>
		/// Gets a value indicating whether the instance holds a value.
		/// </summary>
		bool HasValue { get; }

		/// <summary>
		/// Gets the contained value.
		/// </summary>
		T Value { get; }
	}
}
