namespace Evrania.Services.Outlook.Extension.Common
{
    /// <summary>
    /// Supplies match flags to IsSubsetOf method.
    /// </summary>
    public enum ContainsMatch
    {
        /// <summary>
        /// Instructs to match all items.
        /// </summary>
        All,

        /// <summary>
        /// Instructs to match any items.
        /// </summary>
        Any,

        AnyCaseInsensitive
    }
}
