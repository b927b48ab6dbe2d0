namespace Evrania.Services.Common
{
	/// <summary>
	/// An object with a unique key (compared by <see cref="ObjectKeyComparer{TKey,TValue}"/>).
	/// </summary>
	/// <typeparam name="T">The type of the key.</typeparam>
	public interface IHasKey<T>
	{
		T Key { get; }
	}
}
