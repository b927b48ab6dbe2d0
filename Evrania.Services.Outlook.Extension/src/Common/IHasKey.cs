namespace Evrania.Services.Outlook.Extension.Common
{
    /// <summary>
    /// Defines a unique key.
    /// </summary>
    /// <typeparam name="T">
    /// The type of unique key.
    /// </typeparam>
    public interface IHasKey<T>
    {
        /// <summary>
        /// Gets a unique key.
        /// </summary>
        /// <returns>
        /// The unique key.
        /// </returns>
        T Key { get; }
    }
}
