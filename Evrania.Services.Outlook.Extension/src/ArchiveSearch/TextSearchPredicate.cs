namespace Evrania.Services.Outlook.Extension.ArchiveSearch
{
    /// <summary>
    /// Contains text predicate types.
    /// </summary>
    public enum TextSearchPredicate
    {
        /// <summary>
        /// Instructs to search messages that contain exact text.
        /// </summary>
        ContainsExact,

        /// <summary>
        /// Instructs to search messages that contain any from text.
        /// </summary>
        ContainsAny,

        /// <summary>
        /// Instructs to search messages that contain all from text.
        /// </summary>
        ContainsAll,
    }
}
